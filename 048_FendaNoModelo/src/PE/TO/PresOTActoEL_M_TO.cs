/*
 * Has the same members as PresOTActo_M_TO plus a Prestacion string. The list holds
 * PresOTActoItem_M_TO entries and is null until assigned.
 */
namespace FendaNo.Modelo.PE.TO
{
	public class PresOTActoEL_M_TO
	{
		public decimal CodPrestacion { get; set; }
		public decimal CodTipoPrestacion { get; set; }
		public string Prestacion { get; set; }
		public string TipoPrestacion { get; set; }
		public decimal CodTipoTramite { get; set; }
		public string TipoTramite { get; set; }
		public string Empleado { get; set; }
		public List<PresOTActoItem_M_TO> PresOTActoLista { get; set; }
	}
}
