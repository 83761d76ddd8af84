namespace FendaNo.Modelo.HG.TO
{
    /// <summary>
    /// Codes are sparse: 39 to 62, then 72, 73, 97 and 100. Any other number fails Enum.IsDefined.
    /// </summary>
    public enum EnumMotivoEscalamiento_TO
    {
        /// <remarks>
        /// Valor para cambios en la temporalidad del area #0004
        /// </remarks>
         
        ActualizacionDatosBasicos = 39,
        /// <summary>
        /// Blank lines group the runs: Nombramiento 40 to 42, Posesion 43 to 45, Retiro 46 to 52,
        /// then 53 to 59 and AA 60 to 62.
        /// </summary>
        CambioFechaNombramiento = 40,
        CambioAANombramiento = 41,
        CambioNumeroNombramiento = 42,

        CambioPosesionFecha = 43,
        CambioAAPosesion = 44,
        CambioNumeroPosesion = 45,

        CambioCausalRetiro = 46,
        CambioFechaLiqRetiro = 47,
        CambioFechaRetiro = 48,
        CambioFechaAARetiro = 49,
        CambioAARetiro = 50,
        CambioNumeroAARetiro = 51,
        CambioRetiroNoConfirmado = 52,

        CambioFechaInicial = 53,
        CambioTipoContrato = 54,
        CambioNovedad = 55,
        CambioSituacionLaboral = 56,
        CambioCargo= 57,
        CambioEncargo = 58,
        CambioGrado = 59,

        CambioAA = 60,
        CambioFechaActo = 61,
        CambioNumeroAA = 62,

        ActualizacionVinculacion = 72,
        /// <remarks>
        /// Valor para cambios en la temporalidad del area #0004
        /// </remarks>
         
        ActualizacionVinculacionDet = 73,

        ActualizacionAusencia = 97,

        /// <remarks>
        /// Valor para cambios en la temporalidad del area #0004
        /// </remarks>
        ActualizacionOrigenVinculacion = 100
    }
}
