/*
 * One row of a pension request listing, with codes, display texts, dates, ordering values and the
 * users involved, and no logic. The nullable dates and codes leave a value unset as null rather
 * than as zero or the minimum date.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class FiltroPensionItem
    {
      #region Propiedades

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
        /// OrdenEstado and OrdenTramite are nullable, so a row can lack either ordering value,
        /// while OrdenTutela below is not nullable and reads 0 when unset.
        /// </summary>
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string UsuarioDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string NumeroRadicado { get; set; }
        public decimal SemanasCotizadas { get; set; }
        /// <summary>
        /// EsSolicitudSustitucion and EsSolicitudMesadaHerederos hold text, not true/false values.
        /// </summary>
        public string EsSolicitudSustitucion { get; set; }
        public decimal OrdenTutela { get; set; }
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal CodTipoPension { get; set; }
        public string EsSolicitudMesadaHerederos { get; set; }
       
        public string RadicadoPor { get; set; }
        public string RadicadoPorNit { get; set; }
        /// <summary>
        /// CodPrestacionReversar is nullable, so a row with nothing to reverse keeps null;
        /// MensajeActivarReversar is separate text with no link to it in this code.
        /// </summary>
        public decimal? CodPrestacionReversar { get; set; }
        public string MensajeActivarReversar { get; set; }

        #endregion
    }
}
