/*
 * Holds one row of dates, codes and flags together with InformacionDocente, an object whose type
 * is imported under the alias Docente_MPP. Unlike the other properties, InformacionDocente is a
 * reference that stays null until set, and assigning it shares the same object rather than copying
 * it. RETIROCONFIRMADO is a string flag.
 */
using EvbeLio.PP.Modelo;
using System;
using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;

namespace EvbeLio.FM.Modelo
{
	public class EmpleadoEntidadActiva
	{
		public decimal NUMVINCULACION{ get; set; }
		public DateTime FECHAINGRESOEMPRESA{ get; set; }
		public Nullable<DateTime> RETIROFECHA{ get; set; }
		/// <summary>
		/// CODENTIDAD and CODEMPLEADO are nullable here, while NUMVINCULACION and
		/// FECHAINGRESOEMPRESA are required.
		/// </summary>
		public Nullable<decimal> CODENTIDAD{ get; set; }
		public decimal CODSITUACIONLABORAL{ get; set; }
		public string ENTIDAD{ get; set; }
		public Nullable<decimal> CODEMPLEADO{ get; set; }
		public Nullable<decimal> CODCONTINUIDADMOTIVO{ get; set; }
		public Nullable<DateTime> CONTINUIDADFECHA{ get; set; }
		public string CONTINUIDADEMPRESA{ get; set; }
		public Nullable<decimal> CODEMPRESACONTINUIDAD{ get; set; }
		public decimal CODNIVELCONTRATACION{ get; set; }
		public Nullable<DateTime> POSESIONFECHA{ get; set; }
		public DateTime FECHAINI{ get; set; }
		public Docente_MPP InformacionDocente { get; set; }
        public string RETIROCONFIRMADO { get; set; }
        public Nullable<decimal> CODCALENDARIO { get; set; }
        public Nullable<decimal> CODEMPRESA { get; set; }
	}
}
