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
        CambioPadresCotizantesEntreCotizantes = 107
    }
}
