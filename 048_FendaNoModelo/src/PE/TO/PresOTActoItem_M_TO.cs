/*
 * List entry whose PresOTActo is typed PresOTActo_MPE, not PresOTActo_MPE_TO.
 * FechaHoraAceptaTerminos is nullable.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PresOTActoItem_M_TO
	{
		public decimal CodPresOTActo { get; set; }
		public PresOTActo_MPE PresOTActo { get; set; }
		public string Paso { get; set; }
		public string EsPasoFinal { get; set; }
		public string Estado { get; set; }
		public DateTime? FechaHoraAceptaTerminos { get; set; }
	}
}
