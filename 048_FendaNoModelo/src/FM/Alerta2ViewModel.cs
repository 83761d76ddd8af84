/*
 * A summary line per alert with its record count, and a detail holder for that alert's rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
	public class Alerta2ViewModel
	{
		public decimal CodAlerta { get; set; }
		public string Alerta { get; set; }
		public decimal CantidadRegistros { get; set; }
	}

	public class AlertaDetalle
	{
		public decimal CodAlerta { get; set; }
		public string Alerta { get; set; }
		
		/// <summary>
		/// Rows are column-name to value maps, so each alert can bring its own columns.
		/// </summary>
		public List<IDictionary<string, object>> Detalle { get; set; }
	}
}
