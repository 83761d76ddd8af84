/*
 * Two plain data carriers: ConcertacionFiltroVM pairs numeric keys with text fields and optional
 * dates, and ConcertacionAvanceVM holds two counts, a percentage and a flag.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class ConcertacionFiltroVM
    {
        public decimal CodEvaluacion { get; set; }
        public string EvaluacionF { get; set; }

        public decimal CodEmpleado { get; set; }
        public string EmpleadoF { get; set; }

        public decimal Secuencia { get; set; }

        public decimal CodEvaluador { get; set; }
        public string EvaluadorF { get; set; }

        public string EstadoFlujo { get; set; }

        /// <summary>
        /// Nullable dates let a range be absent, which stays distinct from DateTime.MinValue.
        /// </summary>
        public DateTime? FechaInicioEvaluacion { get; set; }
        public DateTime? FechaFinEvaluacion { get; set; }

        /// <summary>
        /// Unlike the other codes, CodConcertacion is nullable, so the model can carry no
        /// concertación code at all.
        /// </summary>
        public decimal? CodConcertacion { get; set; }
        public DateTime? FechaConcertacion { get; set; }
        public string Radicado { get; set; }

        public DateTime? FechaIniEvaluacionResultado { get; set; }
        public DateTime? FechaFinEvaluacionResultado { get; set; }
    }

    public class ConcertacionAvanceVM
    {
        public int CantidadLaborales { get; set; }
        public int CantidadComportamentales { get; set; }
        /// <summary>
        /// Porcentaje is an int, so any fractional share must be rounded or truncated by whoever
        /// fills it.
        /// </summary>
        public int Porcentaje { get; set; }
        public bool TieneConcertacion { get; set; }
    }
}
