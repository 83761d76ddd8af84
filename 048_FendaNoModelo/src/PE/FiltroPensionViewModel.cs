/*
 * Holds the criteria for a pension query in FiltroPensionViewModel, and the result rows as
 * FiltroPensionItem entries in its FiltroLista. The criteria are mostly nullable codes, a start
 * and end request date, and free-text strings. Each result row describes one prestación: its
 * codes, the names of the employee and requester, its dates, and its state and type text. The
 * constructor creates an empty FiltroLista, so a new instance can be added to at once.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class FiltroPensionViewModel
    {
        /// <summary>
        /// The criteria codes are decimal? so each one can stay null when the caller does not set
        /// it. A plain decimal would default to 0, and an unset code could not be told apart from
        /// an explicit zero.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodAlertaTerminos { get; set; }
        public string TipoConsulta { get; set; }
        public string Usuario { get; set; }
        public string UsuarioApi { get; set; }
        public decimal? CodTipoPension { get; set; }

        /// <summary>
        /// The constructor puts an empty list into FiltroLista. If null is assigned later, it stays
        /// null.
        /// </summary>
        public List<FiltroPensionItem> FiltroLista { get; set; }

        public FiltroPensionViewModel()
        {
            FiltroLista = new List<FiltroPensionItem>();
        }
        /// <summary>
        /// These properties come after the constructor but belong to the same class, and their
        /// position has no effect. Their string and decimal? types make them null on a new
        /// instance.
        /// </summary>
        public string EntidadAdministradoraAFP { get; set; }
        public string CuentaContrato { get; set; }
        public string GrupoPoblacional { get; set; }
        public string FormaPago { get; set; }
        public string Dependencia { get; set; }
        public string EntidadAdministradoraEPS { get; set; }
        public decimal? codPrestacionEconomica { get; set; }
        public string StipoTramite { get; set; }
        /// <summary>
        /// Unlike FiltroLista, this list is not created by the constructor, so it is null until a
        /// caller assigns it.
        /// </summary>
        public List<decimal> estadopensionado { get; set; }
        public string TipoPrestacion { get; set; }
        public string CasoEspecialPension { get; set; }
        public string ActivarReversar { get; set; }
    }

    public class FiltroPensionItem
    {
        /// <summary>
        /// The codes in a row are non-nullable decimals, so a row built without them carries 0.
        /// Only the decimal? and DateTime? members below can be null.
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
        public string SubTipoPension { get; set; }
        public string TipoTramite { get; set; }
        public string Observaciones { get; set; }
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRespuesta { get; set; }
        public string Estado { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoPrestacionPension { get; set; }
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string Usuario { get; set; }
        public string NumeroRadicado { get; set; }
        public decimal SemanasCotizadas { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
        public string ConsultaRNEC { get; set; }
        public decimal? CodEstadoDocumentoRNEC { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public decimal? CodPrestacionReversar { get; set; }
        public string RadicadoPor { get; set; }
        public string RadicadoPorNit { get; set; }
    }
}
