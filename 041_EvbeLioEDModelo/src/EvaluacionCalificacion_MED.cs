/*
 * Upper-case header for one evaluation, employee and sequence: a nullable FECHASEGUIMIENTO range
 * and two observation texts numbered 1 and 2.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionCalificacion_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public DateTime? FECHASEGUIMIENTOINI { get; set; }
        public DateTime? FECHASEGUIMIENTOFIN { get; set; }
        public string OBSERVACIONES1 { get; set; }
        public string OBSERVACIONES2 { get; set; }

    }
}
