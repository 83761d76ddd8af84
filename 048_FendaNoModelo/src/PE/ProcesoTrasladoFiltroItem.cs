/*
 * Flat row describing one transfer request as listed by a search, with codes paired with their
 * display text, assigned users, dates and status strings; it only stores values and checks
 * nothing.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class ProcesoTrasladoFiltroItem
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
        /// The step and state codes are nullable, so a row can exist before any step or state is
        /// set.
        /// </summary>
        public decimal? CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        /// <summary>
        /// These four dates are nullable; FechaEntradaVigenciaEntidad and FechaInicioEmpleado below
        /// are not, and read as DateTime.MinValue when never assigned.
        /// </summary>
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
        /// Suspendido is text, not a bool, so tests on it compare strings.
        /// </summary>
        public string Suspendido { get; set; }
        public string NumeroRadicado { get; set; }
        public string Empleado { get; set; }
        public decimal? CodCertificado { get; set; }
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        public decimal? SemanasTraslado { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
        public string Entidad { get; set; }
    }
}
