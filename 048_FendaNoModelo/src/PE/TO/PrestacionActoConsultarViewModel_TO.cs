/*
 * View data holding an employee, a list of act requests and a list of act states. The lists start
 * null.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionActoConsultarViewModel_TO
	{
		public decimal CodPrestacionEconomica { get; set; }
		public Empleado_MPE Empleado { get; set; }
		public List<PrestacionActoPeticion_M_TO> PrestacionActoLista { get; set; }
		public List<EstadoActo_MPE> EstadoActoLista { get; set; }
	}
}
