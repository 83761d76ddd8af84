/*
 * An error row tied to a CODPROCESOCONTINUO, with its own key, three free REFERENCIA strings and
 * the message text. FECHA is non-nullable and is DateTime.MinValue if never set.
 */
using System;

namespace EvbeLio.HG.Modelo
{
	public class ProcesoContinuoError_MH
	{
		#region Propiedades 
		public decimal CODPROCESOCONTINUOERROR { get; set; }
		public decimal CODPROCESOCONTINUO { get; set; }
		public string REFERENCIA1 { get; set; }
		public string REFERENCIA2 { get; set; }
		public string REFERENCIA3 { get; set; }
		public string MENSAJEERROR { get; set; }
		public DateTime FECHA { get; set; }
		#endregion
	}
}
