namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Codes 1 to 24 cover general affiliate changes, and 101 to 107 are the PadreCotizante
    /// counterparts.
    /// </summary>
    public enum EnumFMTipoNovedad
    {
        Afiliacion = 1,
        Retiro = 2,
        Actualizacion = 3,
        Escolaridad = 4,
        TrasladoIPS = 5,
        Reintegro = 6,
        Continuidad = 7,
        Ing_y_Reing = 8,
        Traslados = 9,
        Ascenso_y_o_Reubicacion = 10,
        Licencia_No_Remunerada = 11,
        Comision_No_Remunerada = 12,
        Sanciones = 13,
        Suspension_Provisional = 14,
        Comision_Libre_Nom_y_Remocion = 15,
        Reubicacion_Por_Amenaza = 16,
        Reintegreo_por_Fallo_Judicial = 17,
        Traslado_por_Amenaza = 18,
        Retiro_Abandono_Cargo_Pend_Leg = 19,
        Retiro_del_Servicio = 20,
        Cambio_Beneficiarios_Entre_Cotizantes = 21,
        Cambio_Tipo_Afiliacion = 22,
        Proteccion_laboral = 23,
        Terminaicion_Proteccion_Laboral = 24,
        /// <summary>
        /// This group starts at 101, so general codes can grow up to 100 without colliding with it.
        /// </summary>
        Afiliacion_PadreCotizante = 101,
        Actualizar_PadreCotizante = 102,
        TrasladoIPS_PadreCotizante = 103,
        Retiro_PadreCotizante = 104,
        Reintegro_PadreCotizante = 105,
        CambioTipoAfiliacion_PadreCotizante = 106,
        CambioPadresCotizantes = 107,
        /// <summary>
        /// Read by NovedadPrc (changes sent to the insurer); codes in no file: the next numbers past the 25 to 38
        /// that the EvbeLio FM version of this enum gives to other changes.
        /// </summary>
        AfiliacionAdicional = 39,
        Beneficiario = 40,
        Reporte_de_No_Afiliacion = 41,
        ReporteFallecidosProteccionCotizante = 42,
        Cambio_de_Documento = 43,
        Protección_al_Cotizante = 44,
        Protección_por_fallecimiento = 45,
        /// <summary>
        /// Parent-cotizante changes PadreCotizantePrc sends to the insurer; codes in no file: the next free numbers.
        /// </summary>
        DESIGNANDOBENEFICIARIO = 46,
        ACTUALIZACIONDATOS = 47,
        RETIROBENEFICIARIO = 48,
        REINTEGROBENEFICIARIO = 49,
        TRASLADOIPS = 50,
        CAMBIODOCUMENTO = 51,
        CAMBIOTIPOBENEFICIARIO = 52
    }
}
