/*
 * Holds the period dates and TiempoLaborado as text. No field is [Required], so any may be null
 * even though the parent requires the object itself.
 */
using System.ComponentModel.DataAnnotations;

namespace EVROLIN.HG.Comun.Entidades
{
    public class PeriodoInputDto
    {
        public string FechaIngreso { get; set; }
        public string FechaRetiro { get; set; }
        public string FechaLiquidacionInicio { get; set; }
        public string FechaLiquidacionFin { get; set; }
        public string TiempoLaborado { get; set; }
        public string FechaGen { get; set; }
    }
}
