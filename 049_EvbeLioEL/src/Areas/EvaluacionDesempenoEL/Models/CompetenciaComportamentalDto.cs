/*
 * Plain transfer object whose settable properties have no checks or behavior.
 */
namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Models
{
    public class CompetenciaComportamentalDto
    {
        /// <summary>
        /// Nullable, unlike codAtr, which defaults to zero when unset; orden is likewise optional.
        /// </summary>
        public decimal? codCompetencia { get; set; }
        public decimal codAtr { get; set; }
        public string observacion { get; set; }
        public decimal? orden { get; set; }
        public string atrText { get; set; }
    }
}
