namespace EvbeLio.FM.Modelo
{
    public enum EnumFMPadreCotizanteTipoNovedad
    {
        /// <summary>
        /// Values 101 to 107 equal the matching parent members of EnumFMTipoNovedad.
        /// </summary>
        Afiliacion = 101, 
        ActualizacionDatos = 102, 
        TrasladoIPS =103,
        Retiro = 104, Reintegro = 105,
        CambioTipoAfiliacion = 106,
        CambioPadresCotizantesEntreCotizantes = 107,
        // nombres con que el EL (PadreCotizanteController) lee estos mismos cambios, y el cambio de un padre beneficiario a cotizante
        Actualizar = ActualizacionDatos,
        CambioPadresCotizantes = CambioPadresCotizantesEntreCotizantes,
        CambioDePadreBeneficiariosAPadreCotizantes = 108
    }
}
