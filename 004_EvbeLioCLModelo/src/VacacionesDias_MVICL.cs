/*
 * Holds one record of decimal day counts, each defaulting to zero, plus a nullable
 * PROCESOINTERRUPCION.
 */
namespace EvbeLio.CL.Modelo
{
    public class VacacionesDias_MVICL
    {
        /// <summary>
        /// Since the counts cannot be null, an unset count looks the same as a real zero.
        /// </summary>
        public decimal DIASINTERRUMPIDOS { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal PERIODO { get; set; }
        public string DIASTIPO { get; set; }
        public decimal DIASDERECHO { get; set; }
        public decimal DIASTOMADOSTIEMPO { get; set; }
        public decimal DIASTOMADOSDINERO { get; set; }
        public decimal DIASTOMADOSAPTIEMPO { get; set; }
        public decimal DIASTOMADOSAPDINERO { get; set; }
        public decimal DIASAPLAZADOS { get; set; }
        /// <summary>
        /// This is the only nullable field, so a null here stays distinct from a zero process.
        /// </summary>
        public decimal? PROCESOINTERRUPCION { get; set; }
    }
}
