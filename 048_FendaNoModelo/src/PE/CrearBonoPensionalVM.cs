/*
 * Gathers the inputs for creating a bond request: employee, type, procedure and applicant codes,
 * state and dates, filing number, pension fund, and bank account data.
 */
namespace FendaNo.Modelo.PE
{
    public class CrearBonoPensionalVM
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodPrestacion { get; set; }
        public decimal CodEstadoPrestacionBono { get; set; }
        public decimal CodSolicitante { get; set; }

        public string Solicitante { get; set; }

        /// <summary>
        /// Every DateTime in this class is non-nullable, so any date left unset arrives as
        /// DateTime.MinValue rather than null. Only CodCertificado and SemanasBono can be null.
        /// </summary>
        public DateTime FechaStatus { get; set; }
        public DateTime FechaSolicitud { get; set; }
        public DateTime FechaEstado { get; set; }
        public DateTime Fecharadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string UsuarioAsignado { get; set; }
        public string FondoPension { get; set; }
        /// <summary>
        /// CodFondoPension and CodCuentaTipo are strings while codBanco is a decimal, so these
        /// codes are matched by text and by number respectively.
        /// </summary>
        public string CodFondoPension { get; set; }

        public string Empleado { get; set; }
        public string NumeroCuenta { get; set; }
        public decimal codBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        public decimal? CodCertificado { get; set; }
        public DateTime FechaEntradaVigenciaEntidad { get; set; }
        public decimal? SemanasBono { get; set; }
        public DateTime FechaInicioEmpleado { get; set; }
    }
}
