/*
 * Search model that holds nullable filter criteria and the FiltroLista rows of FiltroItem_TO.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM.TO
{
    public class FiltroViewModel_TO
    {
        /// <summary>
        /// Starts as an empty list, so an instance that never receives results still yields a list
        /// to iterate rather than null.
        /// </summary>
        public List<FiltroItem_TO> FiltroLista { get; set; } = new List<FiltroItem_TO>();

        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        /// <summary>
        /// The start and end dates are independent nullables; nothing orders them, so either bound
        /// may be left open.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodAlertaTerminos { get; set; }
        public string? TipoConsulta { get; set; }
    }
    /// <summary>
    /// One result row. Strings without the nullable mark still start null, and FechaSolicitud,
    /// FechaVencida and FechaRespuesta may be null.
    /// </summary>
    public class FiltroItem_TO
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Estado { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// OrdenEstado and OrdenTramite are optional decimals, beside the non-nullable
        /// CodEstadoPrestacion and CodTipoTramite.
        /// </summary>
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string? UsuarioCertificado { get; set; }
        public string? UsuarioDocumentos { get; set; }
    }
}
