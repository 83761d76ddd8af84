/*
 * Step-progress row for one CODPRESTACION: FECHACREA is a non-nullable date that reads
 * DateTime.MinValue when unset, while FECHAMODIFICA is nullable, so a row can exist with no
 * modification date.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoPrestacionAuxilio_MPE_TO
    {
		public decimal CODPROCESOPRESTACION { get; set; }
		public decimal CODPRESTACION { get; set; }
		public decimal CODPROCESOPASO { get; set; }
		public decimal CODESTADOPASO { get; set; }
		public decimal CODESTADOPRESTACION { get; set; }
		public DateTime FECHACREA { get; set; }
		public string USUARIOCREA { get; set; }
		public DateTime? FECHAMODIFICA { get; set; }
		public string USUARIOMODIFICA { get; set; }
	}
}
