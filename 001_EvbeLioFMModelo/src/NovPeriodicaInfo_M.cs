using FendaNo.Modelo.FM;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Novedad periódica con el embargo que la origina y el subtipo de ese embargo.
    /// </summary>
    public class NovPeriodicaInfo_M
    {
        public NovPeriodica_MFM NovPeriodica { get; set; }
        public Embargo_MFM Embargo { get; set; }
        public EmbargoSubTipo_MFM EmbargoSubTipo { get; set; }
    }
}
