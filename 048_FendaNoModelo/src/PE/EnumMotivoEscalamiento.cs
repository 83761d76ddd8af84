namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Holds only 39, the same number as in the HG.TO version.
    /// </summary>
    public enum EnumMotivoEscalamiento
    {
        /// <remarks>
        /// Same code as HG.TO's ActualizacionAusencia (guessed)
        /// </remarks>
        Ausencias = 97,
        /// <remarks>
        /// Valor para cambios en la temporalidad del area #0004
        /// </remarks>

        ActualizacionDatosBasicos = 39,
        ActualizacionDatos = 40,
        CambioenelcampoFError = 41,
        xCambioValorNomina = 42,
        ActualizacionInformacionEmpleado = 43
    }
}
