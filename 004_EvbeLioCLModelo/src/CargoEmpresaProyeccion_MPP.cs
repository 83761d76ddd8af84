/*
 * Five auto-properties. COSTO is the only non-string member and defaults to 0.
 */
using System;

namespace EvbeLio.CL.Modelo
{
	public class CargoEmpresaProyeccion_MPP
	{
		public String CODCARGOEMPRESA
		{ get; set; }

		public String CODCARGO
		{ get; set; }

		public String CARGOEMPRESA
		{ get; set; }

		public decimal COSTO
		{ get; set; }

		public String ESJEFEINMEDIATO
		{ get; set; }
	}
}
