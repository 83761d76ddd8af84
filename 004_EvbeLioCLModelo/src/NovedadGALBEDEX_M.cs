using EvbeLio.FM.Modelo;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// Groups a periodic item with its garnishment and subtype. The two accumulated totals are
    /// nullable, so null stays distinct from zero.
    /// </summary>
    public class NovedadGALBEDEX_M
    {
        /// <summary>
        /// Objeto de novedades GALBEDEX
        /// </summary>
        public NovPeriodica_MFM Novedad { get; set; }

        /// <summary>
        /// Objeto de embargos GALBEDEX
        /// </summary>
        public Embargo_MFM Embargo { get; set; }

        /// <summary>
        /// Objeto subtipo embargo GALBEDEX
        /// </summary>
        public EmbargoSubTipo_MFM EmbargoSubTipo { get; set; }

        /// <summary>
        /// Valor acumulado mensual de la novedad del empleado en general
        /// </summary>
        public decimal? ValorAcumuladoVinculacion { get; set; }

        /// <summary>
        /// Valor acumulado mensual de la novedad del empleado en todas sus vinculaciones
        /// </summary>
        public decimal? ValorAcumuladoTotal { get; set; }
    }
}
