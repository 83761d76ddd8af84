/*
 * Describes one auxilio request for liquidation. Process, type, subtype and trámite each appear as
 * a decimal code, most paired with their text. It also carries status, dates, applicant name and
 * document, salary history and optional amounts.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class SolicitudAuxilioLiquidacion_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodProcesoPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }
        public decimal CodProcesoPaso { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        /// <summary>
        /// The event, birth, dictamen and filing dates are nullable, while FechaEstado is required
        /// and defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? FechaOcurrenciaEvento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public decimal? Edad { get; set; }
        public DateTime? Fechadictamen { get; set; }
        public DateTime FechaEstado { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        /// <summary>
        /// HistoriaSalarial is a single string, not a list of HistoriaSalarialAuxilioView_M_TO
        /// rows.
        /// </summary>
        public string HistoriaSalarial { get; set; }
        /// <summary>
        /// ValorGastos, CodCausaFallecimiento and DisminucionCapLab are nullable, so null marks a
        /// value not given.
        /// </summary>
        public decimal? ValorGastos { get; set; }
        public decimal? CodCausaFallecimiento { get; set; }
        public decimal? DisminucionCapLab { get; set; }
    }
}
