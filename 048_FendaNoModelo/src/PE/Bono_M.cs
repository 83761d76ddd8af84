/*
 * Flat record of one bono prestación as a whole: type, subtype and procedure codes with their
 * names, state, requester, dates, assigned user, pension fund contact data, bank account and
 * entity. Each code sits beside its display text, and nothing in this class keeps such a pair in
 * step, so whoever changes one must also set the other.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class Bono_M
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacionBono { get; set; }
        public string EstadoPrestacionBono { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        /// <summary>
        /// FechaStatus and FechaSolicitud are non-nullable and read DateTime.MinValue when never
        /// assigned, while FechaEstado and Fecharadicado are nullable.
        /// </summary>
        public DateTime FechaStatus { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public DateTime? FechaEstado { get; set; }
        public DateTime? Fecharadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string FondoPension { get; set; }
        /// <summary>
        /// CodFondoPension is a string, unlike most codes here, which are decimals.
        /// </summary>
        public string CodFondoPension { get; set; }
        public string NitFondo { get; set; }
        public string CorreoFondo { get; set; }
        /// <summary>
        /// The Confirmar properties pair with CorreoFondo and CelularFondo; no comparison between
        /// them happens in this class.
        /// </summary>
        public string CorreoFondoConfirmar { get; set; }
        public string CelularFondo { get; set; }
        public string CelularFondoConfirmar { get; set; }
        public string Empleado { get; set; }
        public string NumeroCuenta { get; set; }
        /// <summary>
        /// codBanco starts with a lowercase letter, so any mapper or binder that matches names
        /// case-sensitively needs this exact spelling.
        /// </summary>
        public decimal codBanco { get; set; }
        public string Banco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string CuentaTipo { get; set; }
        public decimal? CodCertificado { get; set; }
        /// <summary>
        /// FechaEntradaVigenciaEntidad and FechaInicioEmpleado are non-nullable, unlike
        /// CodCertificado, SemanasBono and CodEntidad.
        /// </summary>
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        public decimal? SemanasBono { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
        public string NombreEntidad { get; set; }
        public decimal? CodEntidad { get; set; }
        public string DireccionAFP { get; set; }



    }
}
