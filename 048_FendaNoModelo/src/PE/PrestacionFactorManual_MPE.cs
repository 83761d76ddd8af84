/*
 * Stores a manually set factor value for a benefit. It keeps the reason, the operation type and
 * optional value, grouping and calculation types, plus concept, collection, date range and
 * percentage.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionFactorManual_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public string CODFACTOR { get; set; }
        public decimal VALOR { get; set; }
        public string MOTIVO { get; set; }
        public decimal CODFACTORMANUALTIPOOPERACION { get; set; }
        public decimal? CODFACTORMANUALTIPOVALOR { get; set; }
        public decimal? CODFACTORMANUALTIPOAGRUPACION { get; set; }
        public decimal? CODFACTORMANUALTIPOCALCULO { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CODCOLECCION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        /// <summary>
        /// APLICARPORCENTAJE is text and PORCENTAJE is a nullable number; this class does not tie
        /// one to the other.
        /// </summary>
        public string APLICARPORCENTAJE { get; set; }
        public decimal? PORCENTAJE { get; set; }
    }
}
