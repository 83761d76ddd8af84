/*
 * View data. Its scalar members match PRESTACIONACTO, NUMEROACTO, CODESTADOACTO, NOMBRE,
 * NOMBREORIGINAL and RUTA in PrestacionActo_MPE_TO. Nothing here copies between them. Its three
 * lists start null.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionActoEditarViewModel_TO
	{
		public decimal CodPrestacionEconomica { get; set; }
		public string PrestacionActo { get; set; }
		public string NumeroActo { get; set; }
		public decimal CodEstadoActo { get; set; }
		public string Nombre { get; set; }
		public string NombreOriginal { get; set; }
		public string Ruta { get; set; }
		public List<PrestacionActo_MPE_TO> PrestacionActoLista { get; set; }
		public List<PrestacionActoPeticion_M_TO> PrestacionActoPeticion { get; set; }
		public List<EstadoActo_MPE_TO> EstadoActoLista { get; set; }
	}
}
