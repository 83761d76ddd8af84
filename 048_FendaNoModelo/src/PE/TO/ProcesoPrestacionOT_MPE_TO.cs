/*
 * Step-progress row for one CODPRESTACION: FECHA is a non-nullable date that reads
 * DateTime.MinValue when unset, while FECHAMODIFICACION may be null.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPrestacionOT_MPE_TO
    {
		public decimal CODPROCESOPRESTACION { get; set; }
		public decimal CODPRESTACION { get; set; }
		public decimal CODPROCESOPASO { get; set; }
		public decimal CODESTADOPASO { get; set; }
		public DateTime FECHA { get; set; }
		public string USUARIO { get; set; }
		public DateTime? FECHAMODIFICACION { get; set; }
		public string USUARIOMODIFICACION { get; set; }
		public decimal CODESTADOPRESTACION { get; set; }
	}
}
