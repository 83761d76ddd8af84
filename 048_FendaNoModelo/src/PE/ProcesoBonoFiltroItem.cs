/*
 * One row of the bono process listing, with the name parts, requester, type, subtype and
 * procedure, current step and state, dates, assigned users per stage, term and filing number. It
 * also carries a combined Empleado text next to the four name parts, and nothing here keeps them
 * in step.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ProcesoBonoFiltroItem
    {
        
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        /// <summary>
        /// The step, state and term codes are nullable, so rows without them can still be filled.
        /// </summary>
        public decimal? CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public DateTime? FechaEstado { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public DateTime? FechaAsignado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string UsuarioValidacionDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string Termino { get; set; }
        public decimal? CodTermino { get; set; }
        /// <summary>
        /// Suspendido is a string, not a bool.
        /// </summary>
        public string Suspendido { get; set; }
        public string NumeroRadicado { get; set; }
        public string Empleado { get; set; }

        public decimal? CodCertificado { get; set; }
        /// <summary>
        /// FechaEntradaVigenciaEntidad and FechaInicioEmpleado are non-nullable and read
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        public decimal? SemanasBono { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
        public string Entidad { get; set; }   
    }
}
