/*
 * Flat record of one concertación: keys, Estado and EstadoFlujo texts, and paired date and user
 * stamps for create, modify, confirm, approve and return, plus separate agreement and radicado
 * values for the evaluator and evaluado sides.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionConcertacionItem
    {
        public decimal CodConcertacion { get; set; }
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Estado { get; set; }
        public string EstadoFlujo { get; set; }
        public DateTime? FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public DateTime? FechaModif { get; set; }
        public string UsuarioModif { get; set; }
        /// <summary>
        /// Each workflow step keeps a nullable date and a user string as separate fields; nothing
        /// here requires both to be set together.
        /// </summary>
        public DateTime? FechaConfirma { get; set; }
        public string UsuarioConfirma { get; set; }
        public DateTime? FechaAprobacion { get; set; }
        public string UsuarioAprobacion { get; set; }
        public DateTime? FechaDevuelve { get; set; }
        public string UsuarioDevuelve { get; set; }
        public string MotivoDevolucion { get; set; }
        public string Radicado { get; set; }

        /// <summary>
        /// Agreement is held as a string here, while ConcertacionVM exposes it as booleans, so a
        /// conversion is needed wherever one is filled from the other.
        /// </summary>
        public string AcuerdoEvaluador { get; set; }
        public DateTime? FechaAcuerdoEvaluador { get; set; }

        public string AcuerdoEvaluado { get; set; }
        public DateTime? FechaAcuerdoEvaluado { get; set; }

        /// <summary>
        /// Besides the single Radicado above, each side carries its own radicado, date and user.
        /// </summary>
        public string RadicadoEvaluador { get; set; }
        public DateTime? FechaRadicadoEvaluador { get; set; }
        public string UsuarioRadicadoEvaluador { get; set; }

        public string RadicadoEvaluado { get; set; }
        public DateTime? FechaRadicadoEvaluado { get; set; }
        public string UsuarioRadicadoEvaluado { get; set; }
    }
}
