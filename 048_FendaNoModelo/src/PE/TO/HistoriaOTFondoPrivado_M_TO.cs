/*
 * Data holder with the same date, day, week, salary and ESPREVIO fields as
 * PresOTFondoPrivado_MPE_TO, in mixed-case names. It adds FondoPrivado and SemanasStr.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class HistoriaOTFondoPrivado_M_TO
	{
		public decimal CodPensionFondoPrivado { get; set; }
		public decimal CodPrestacion { get; set; }
		public decimal CodFondoPrivado { get; set; }
		public DateTime FechaIni { get; set; }
		public DateTime FechaFin { get; set; }
		public decimal Dias { get; set; }
		public string FondoPrivado { get; set; }
		public decimal? Semanas { get; set; }
		public decimal? Salario { get; set; }
		public decimal? DiasDivididos { get; set; }
		public string SemanasStr { get; set; }
		public string EsPrevio { get; set; }
		/// <summary>
		/// Typed bool here, while PresOTFondoPrivado_MPE_TO holds ORDENADOPORFALLO as a string; no
		/// conversion between the two is defined in this class.
		/// </summary>
		public bool OrdenadoPorFallo { get; set; }
	}
}
