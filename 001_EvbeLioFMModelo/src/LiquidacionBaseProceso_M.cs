/*
 * Defines two row shapes that share NUMVINCULACION, CODNOMINA, FECHAINI and FECHAFIN. One adds
 * process codes and cronograma status fields; the other adds VINCULACIONDET and account fields.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class LiquidacionBaseProceso_MCL
    {
		public decimal NUMVINCULACION{ get; set; }
		public string CODNOMINA{ get; set; }
		public decimal CODPROCESOLIQUIDACIONDET{ get; set; }
		public decimal CODPROCESO{ get; set; }
		public DateTime FECHAINI{ get; set; }
		public DateTime FECHAFIN{ get; set; }
		public string CODCRONOGRAMATEXTO{ get; set; }
		public string ESTADOENCRONOGRAMA{ get; set; }
		/// <summary>
		/// Both cronograma dates are nullable, while FECHAINI and FECHAFIN in both classes are
		/// required and never checked for order.
		/// </summary>
		public Nullable<DateTime> FECHACRONOGRAMAASIGNADO{ get; set; }
		public Nullable<DateTime> FECHACRONOGRAMAREPORTADO{ get; set; }
		public string CAUSALRECHAZO{ get; set; }
    }

	public class LiquidacionBase_MCL
	{
		public decimal NUMVINCULACION{ get; set; }
		public string CODNOMINA{ get; set; }
		public decimal VINCULACIONDET{ get; set; }
		public DateTime FECHAINI{ get; set; }
		public DateTime FECHAFIN{ get; set; }
		public string TIPOCUENTA{ get; set; }
		/// <summary>
		/// CODBANCO and CODBANCOSUCURSAL are nullable, so a row can carry a NUMCUENTA without any
		/// bank code.
		/// </summary>
		public Nullable<decimal> CODBANCO{ get; set; }
		public string NUMCUENTA{ get; set; }
		public Nullable<decimal> CODBANCOSUCURSAL{ get; set; }
	}
}
