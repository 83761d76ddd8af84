/*
 * Bundles one NovPeriodica_MFM, one Embargo_MFM and one NovedadLiquidada_M.
 */
namespace FendaNo.Modelo.FM
{
    public class NovEmbargo_M
    {
        public NovPeriodica_MFM NovPeriodica { get; set; }
        public Embargo_MFM Embargo { get; set; }
        public NovedadLiquidada_M NovedadLiquidada { get; set; }
    }
}
