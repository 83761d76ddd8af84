/*
 * Header record for one CODPRESTACION linking an employee and an entity, with a creation date and
 * two RADICADOPOROFICIO strings.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class Prestacion_MPE_TO
    {
		public decimal CODPRESTACION { get; set; }
		public decimal CODEMPLEADO { get; set; }
		public decimal CODENTIDAD { get; set; }
		public DateTime FECHACREACION { get; set; }
		public string RADICADOPOROFICIO { get; set; }
		public string RADICADOPOROFICIONIT { get; set; }
    }
}
