/*
 * Step-progress row for one CODPRESTACION, keyed by CODPROCESOPRESTACIONPENSION: FECHA reads
 * DateTime.MinValue when unset, while FECHAMODIFICACION may be null.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPrestacionPension_MPE_TO
    {
		public decimal CODPROCESOPRESTACIONPENSION { get; set; }
		public decimal CODPRESTACION { get; set; }
		public decimal CODPROCESOPASOPENSION { get; set; }
		public decimal CODESTADOPASO { get; set; }
		public DateTime FECHA { get; set; }
		public string USUARIO { get; set; }
		public DateTime? FECHAMODIFICACION { get; set; }
		public string USUARIOMODIFICACION { get; set; }
		public decimal CODESTADOPRESTACIONPENSION { get; set; }
	}
}
