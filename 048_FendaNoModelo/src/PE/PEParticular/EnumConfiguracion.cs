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
        LiquidacionFactorTotal = 6153
    }
}
