/*
 * Carries the criteria for a pension-request search and the rows it returns. Every criterion on
 * FiltroPensionViewModel_TO is nullable or a string, so each one can be left unset, and
 * FiltroLista holds one FiltroPensionItem_TO per result row.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE.TO
{
    public class FiltroPensionViewModel_TO
    {   
        /// <summary>
        /// Creates FiltroLista empty, so a new filter can be bound or enumerated before any rows
        /// are added; the setter can still replace it with null.
        /// </summary>
        public FiltroPensionViewModel_TO()
        {
            FiltroLista = new List<FiltroPensionItem_TO>();
        }

        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodAlertaTerminos { get; set; }
        public string TipoConsulta { get; set; }
        public decimal? CodTipoPension { get; set; }
        public List<FiltroPensionItem_TO> FiltroLista { get; set; }
    }

    public class FiltroPensionItem_TO
    {
        /// <summary>
        /// The codes in each row are non-nullable, so missing values read 0; the dates,
        /// OrdenEstado, OrdenTramite and CodTipoSolicitante are nullable.
        /// </summary>
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoTramitePension { get; set; }
        public decimal CodCertificacion { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public string TipoPrestacion { get; set; }
        public string TipoPension { get; set; }
        public string SubTipoPension { get; set; }
        public string TipotramitePension { get; set; }
        public string TipoTramite { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Estado { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoPrestacionPension { get; set; }
        /// <summary>
        /// OrdenEstado and OrdenTramite are nullable while OrdenTutela is not, so a LINQ OrderBy on
        /// either of the first two puts null values first.
        /// </summary>
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string UsuarioDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string NumeroRadicado { get; set; }
        public decimal SemanasCotizadas { get; set; }
        /// <summary>
        /// EsSolicitudSustanciacion is a string flag and is compared as text.
        /// </summary>
        public string EsSolicitudSustanciacion { get; set; }
        public decimal OrdenTutela { get; set; }
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
       
        /// <summary>
        /// In this row CodTipoSolicitante is nullable but CodTipoPension is not, whereas the filter
        /// class declares both as nullable.
        /// </summary>
        public decimal? CodTipoSolicitante { get; set; }
        public decimal CodTipoPension { get; set; }
    }
}
