namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Reason for a periodic change (NovPeriodica_MFM.CODNOVEDADMOTIVO).
    /// </summary>
    public class NovedadMotivo_MFM
    {
        public decimal CODNOVEDADMOTIVO { get; set; }
    }
}
