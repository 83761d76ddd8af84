/*
 * Holds executed hours for one programación detail and vinculación, with start, end and
 * registration date-times, observations, and reprogrammed and finished flags.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;


namespace EvbeLio.PP.Modelo
{
    public class ProgHorasEjecutadas_MPP
    {
		public decimal CODPROGHORAEJECUTADA { get; set; }
		public decimal CODPROGRAMACION { get; set; }
		public decimal CODPROGRAMACIONDET { get; set; }
		public decimal NUMVINCULACION { get; set; }
		public decimal VINCULACIONDET { get; set; }
		public decimal HORASEJECUTADAS { get; set; }
		public DateTime FECHAHORAINI { get; set; }
		public DateTime FECHAHORAFIN { get; set; }
		public DateTime FECHAREGISTRO { get; set; }
		public string OBSERVACIONES { get; set; }
		public string REPROGRAMADO { get; set; }
		public string ESFINALIZADO { get; set; }
		/// <summary>
		/// NotMapped tells Entity Framework to leave CODEMPLEADO out of the table mapping. It is
		/// carried in memory but neither loaded nor saved.
		/// </summary>
		[NotMapped]
		public decimal CODEMPLEADO { get; set; }

    }
}
