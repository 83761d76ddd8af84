/*
 * One result row of a benefit search, flattening the employee's names, the applicant, type,
 * subtype and procedure with their labels, the current step and state, and assignment, term,
 * suspension, management and notification details. Step, state and term codes and the state and
 * assignment dates are nullable, so a request without them shows empty; the other codes default to
 * 0.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ProcesoAuxilioFiltroItem_TO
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
        public decimal? CodProcesoPaso { get; set; }
        public string ProcesoPaso { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public DateTime? FechaEstado { get; set; }
        public DateTime? FechaAsignado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string UsuarioValidacionDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }




        /// <summary>
        /// Termino is text while CodTermino is a nullable decimal; nothing in this class keeps the
        /// two in step.
        /// </summary>
        public string Termino { get; set; }
        public decimal? CodTermino { get; set; }
        /// <summary>
        /// Suspendido is a string rather than a bool, as is SolicitudAuxilio_M_TO.Suspendido.
        /// </summary>
        public string Suspendido { get; set; }



        /// <summary>
        /// Gestion is a non-nullable decimal, so a row without it reads 0, unlike the nullable step
        /// and state codes.
        /// </summary>
        public decimal Gestion { get; set; }
        public string EstadoNotificacion { get; set; }

        public string ActoFlujo { get; set; }

        public string RadicadoPorOficio { get; set; }
        public string RadicadoPorOficioNit { get; set; }
    }
}
