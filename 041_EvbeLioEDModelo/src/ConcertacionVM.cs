/*
 * View models for one concertación: ConcertacionVM carries header data, workflow stamps, agreement
 * flags and two child lists whose item types are CompromisoLaboralVM and
 * CompetenciaComportamentalVM. Both lists are created empty at construction, so callers can add or
 * enumerate without a null check unless they assign null themselves.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class ConcertacionVM
    {
        public decimal CodConcertacion { get; set; }
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal Secuencia { get; set; }
        public decimal CodEvaluador { get; set; }
        public string Evaluador { get; set; }
        public string Dependencia { get; set; }
        public string Estado { get; set; }
        public string EstadoFlujo { get; set; }
        /// <summary>
        /// Each workflow date is nullable and stays null until set.
        /// </summary>
        public DateTime? FechaCrea { get; set; }
        public DateTime? FechaConfirma { get; set; }
        public DateTime? FechaAprobacion { get; set; }
        public DateTime? FechaDevuelve { get; set; }
        public string UsuarioConfirma { get; set; }
        public string UsuarioAprobacion { get; set; }
        public string UsuarioDevuelve { get; set; }
        public string MotivoDevolucion { get; set; }
        public string Radicado { get; set; }

        /// <summary>
        /// These flags are independent booleans; nothing here keeps AmbosDeAcuerdo in step with
        /// EstaDeAcuerdoEvaluador and EstaDeAcuerdoEvaluado, so the code that fills the model must
        /// set it.
        /// </summary>
        public bool EstaDeAcuerdoEvaluador { get; set; }
        public bool EstaDeAcuerdoEvaluado { get; set; }
        public bool PuedeMarcarAcuerdo { get; set; }
        public bool PuedeRechazarPreConcertacion { get; set; }
        /// <summary>
        /// ModoUsuario is free text; no allowed values are defined in this model.
        /// </summary>
        public string ModoUsuario { get; set; }
        public bool AmbosDeAcuerdo { get; set; }

        public List<CompromisoLaboralVM> Compromisos { get; set; }
            = new List<CompromisoLaboralVM>();

        public List<CompetenciaComportamentalVM> Competencias { get; set; }
            = new List<CompetenciaComportamentalVM>();
    }

    public class CompromisoLaboralVM
    {
        public decimal CodMeta { get; set; }
        public string Meta { get; set; }

        public string Compromiso { get; set; }

        /// <summary>
        /// Peso is a decimal, so weights keep exact fractional values rather than binary
        /// floating-point approximations.
        /// </summary>
        public decimal Peso { get; set; }
    }

    public class CompetenciaComportamentalVM
    {
        public string Atributo { get; set; }
        public string Definicion { get; set; }

        public string Conducta { get; set; }
    }
}
