/*
 * Holds only strings except FECHACREACION. Nullable<DateTime> is the same type as DateTime?, so
 * that property stays null until set, and ACTIVO is a string flag.
 */
using System;

namespace EvbeLio.CL.Modelo
{
	public class CargoProyeccion_MPP
	{
		public String CODCARGO
		{ get; set; }

		public String CARGO
		{ get; set; }

		public Nullable<DateTime> FECHACREACION
		{ get; set; }

		public String CODCARGONIVEL
		{ get; set; }

		public String GRADO
		{ get; set; }

		public String ACTIVO
		{ get; set; }

		public String CODCARGOCLASE
		{ get; set; }

		public String CODCARGOTIPO
		{ get; set; }

		public String CODCARGOOFICIAL
		{ get; set; }

		public String CODCARGOESTANDAR
		{ get; set; }
	}
}
