/*
 * Data row with the same fields as HistoriaOTFondoPrivado_M_TO except FondoPrivado and SemanasStr.
 * SEMANAS, SALARIO and DIASDIVIDIDOS are nullable, while DIAS reads as 0 when unset.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTFondoPrivado_MPE_TO
    {
        public decimal CODPENSIONFONDOPRIVADO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal CODFONDOPRIVADO { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal DIAS { get; set; }
        public decimal? SEMANAS { get; set; }
        public decimal? SALARIO { get; set; }
        public decimal? DIASDIVIDIDOS { get; set; }
        public string ESPREVIO { get; set; }

        /// <summary>
        /// Kept as a string here; the matching HistoriaOTFondoPrivado_M_TO member is a bool.
        /// </summary>
        public string ORDENADOPORFALLO { get; set; }
    }
}
