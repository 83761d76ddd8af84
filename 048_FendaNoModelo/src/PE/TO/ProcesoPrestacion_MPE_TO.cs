/*
 * Step-progress row keyed by CODPROCESOPRESTACION for a CODPRESTACIONECONOMICA rather than a
 * CODPRESTACION: FECHA reads DateTime.MinValue when unset, while FECHAMODIFICACION may be null.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPrestacion_MPE_TO
    {
		public decimal CODPROCESOPRESTACION { get; set; }
		public decimal CODPRESTACIONECONOMICA { get; set; }
		public decimal CODPROCESOPASO { get; set; }
		public decimal CODESTADOPASO { get; set; }
		public DateTime FECHA { get; set; }
		public string USUARIO { get; set; }
		public DateTime? FECHAMODIFICACION { get; set; }
		public string USUARIOMODIFICACION { get; set; }
		public decimal CODESTADOPRESTACION { get; set; }
	}
}
