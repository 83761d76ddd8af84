namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// ID de configuación de la BD
    /// </summary>
    public enum EnumConfiguracion
    {
        /// <summary>
        /// The number itself is used as the configuration ID, so renumbering changes which entry is
        /// meant.
        /// </summary>
        LiquidacionFactorTotal = 6153,
        MenuNovedadesGALBEDEX = 6154,
        MenuPrestaciones = 6155,
        MenuPrestacionesSolicitarValidarEmpleado = 6156,
        FactorValorPrestacion = 6157,
        FactorValorPago = 6158
    }
}
