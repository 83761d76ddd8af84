/*
 * Holds the search criteria for a list of requests and the rows found. FiltroViewModel's filters
 * are all nullable, so null marks a filter as unset, and TipoConsulta is a free string.
 * FiltroLista starts as an empty list to be filled with FiltroItem rows. Each FiltroItem is one
 * row: codes, display texts, dates that may be absent, and two nullable ordering values.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    public class FiltroViewModel
    {
        public decimal? CodSolicitante { get; set; }

        /// <summary>
        /// Starts empty rather than null, so a view can enumerate it before any rows are added.
        /// </summary>
        public List<FiltroItem> FiltroLista { get; set; } = new List<FiltroItem>();

        public decimal? CodEmpleado { get; set; }

        public decimal? CodEstadoSolicitud { get; set; }

        /// <summary>
        /// FechaIniSolicitud and FechaFinSolicitud bound a date range; either one may be null,
        /// leaving that side open.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }

        public DateTime? FechaFinSolicitud { get; set; }

        public decimal? CodTipoSolicitante { get; set; }

        public decimal? CodAlertaTerminos { get; set; }

        public string TipoConsulta { get; set; }

    }

    public class FiltroItem
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal? CodEmpleado { get; set; }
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
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string UsuarioCertificado { get; set; }
        public string UsuarioDocumentos { get; set; }
        public string RadicadoPorOficio { get; set; }
        public string RadicadoPorOficioNit { get; set; }
        public string CertificacionIndependiente { get; set; }
        public decimal  CodCertificacion { get; set; }
    }
}
