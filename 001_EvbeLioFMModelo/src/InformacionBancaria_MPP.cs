/*
 * Holds one row of account data for a CODEMPLEADO, with a required FECHAINI and an optional
 * FECHAFIN. CUENTANOMINA is a required decimal while ERACUENTANOMINA is nullable, so only the
 * latter can express absence.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class InformacionBancaria_MPP
	{
		public decimal CODEMPLEADO{ get; set; }
		public string NUMCUENTA{ get; set; }
		public decimal CODBANCO{ get; set; }
		public DateTime FECHAINI{ get; set; }
		public Nullable<DateTime> FECHAFIN{ get; set; }
		public decimal CUENTANOMINA{ get; set; }
		public string CODCUENTATIPO{ get; set; }
		public decimal CODCIUDAD{ get; set; }
		public string CODSUCURSAL{ get; set; }
		public Nullable<DateTime> FECHACREACION{ get; set; }
		public Nullable<DateTime> FECHAMODIFICACION{ get; set; }
		public Nullable<decimal> ERACUENTANOMINA{ get; set; }
		public Nullable<decimal> CODBANCOSUCURSAL{ get; set; }
	}
}
