/*
 * Describes one row of a benefit list. Most coded values sit next to their display text, such as
 * CodTipoTramite with TipoTramite, CodEstadoPrestacion with EstadoPrestacion, CodTermino with
 * Termino and CodEntidad with Entidad. A screen can therefore show names while keeping the codes
 * for later actions.
 */
namespace FendaNo.Modelo.PE
{
    public class AuxiliosFiltroItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodAuxilioBeneficiario { get; set; }

        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string Beneficiario { get; set; }

        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }

        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }

        /// <summary>
        /// Unlike the codes above, CodEstadoPrestacion is nullable, so a row may carry no state.
        /// FechaEstado and FechaAsignado below are nullable as well.
        /// </summary>
        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }

        public DateTime? FechaEstado { get; set; }
        public DateTime? FechaAsignado { get; set; }

        public string UsuarioAsignado { get; set; }

        public string Termino { get; set; }
        public decimal? CodTermino { get; set; }

        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }

        public decimal? ValorPagado { get; set; }
        public DateTime? FechaPago { get; set; }



        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string MensajePago { get; set; }
        public decimal? CodTipoPago { get; set; }
        public decimal? Gestion { get; set; }
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
        public string ConsultaRNEC { get; set; }

        public decimal? CodEstadoDocRNEC { get; set; }
        public decimal CodTipoDocumento { get; set; }

        /// <summary>
        /// BeneficiarioSuspendido and UsuarioAsignadoInactivo are strings, not booleans, so callers
        /// compare their text values.
        /// </summary>
        public string BeneficiarioSuspendido { get; set; }

        public string UsuarioAsignadoInactivo { get; set; }

        public string Cronograma { get; set; }
    }
}
