/*
 * One log row keyed by a long rather than a decimal, with request, response and state strings and
 * a DateTime.
 */
using System;

namespace EvbeLio.HG.Modelo
{
	public class ProcesoApiLogs_TIH
	{
		#region Propiedades 
		public long CODPROCESO { get; set; }
		public string PETICION { get; set; }
		public string RESPUESTA { get; set; }
		public string ESTADO { get; set; }
		public DateTime FECHA { get; set; }
		#endregion
	}
}
