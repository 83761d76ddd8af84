using System.Collections.Generic;
using FendaNo.Modelo.FM;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Novedades periódicas y embargos liquidados de una persona.
    /// </summary>
    public class PrestacionNovPeriodica_M
    {
        public List<NovEmbargo_M> NovEmbargoLiquidadoLista { get; set; }
        public List<NovPeriodica_MFM> NovPeriodicaLista { get; set; }
        public List<NovPeriodicaInfo_M> NovPeriodicaInfoLista { get; set; }
    }
}
