/*
 * Records one ACCION with VALORACTUAL and VALORANTERIOR as strings, plus a required FECHA and a
 * USUARIO.
 */
using System;

namespace EvbeLio.FM.Modelo
{
	public class EmpleadoActualizacion_MPP
	{
		public decimal CODEMPLEADOACTUALIZACION{ get; set; }
		public decimal CODEMPLEADO{ get; set; }
		public string ACCION{ get; set; }
		public string VALORACTUAL{ get; set; }
		public string VALORANTERIOR{ get; set; }
		public DateTime FECHA{ get; set; }
		public string USUARIO{ get; set; }
	}
}
