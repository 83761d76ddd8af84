/*
 * A decimal code and name with its CODEMBARGOTIPO, plus optional PRIORIDAD and PORCENTAJELIMITE
 * with no range checks.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class EmbargoSubTipo_MFM
	{
		public decimal CODEMBARGOSUBTIPO{ get; set; }
		public string EMBARGOSUBTIPO{ get; set; }
		public decimal CODEMBARGOTIPO{ get; set; }
		public Nullable<decimal> PRIORIDAD{ get; set; }
		public Nullable<decimal> PORCENTAJELIMITE{ get; set; }
	}
}
