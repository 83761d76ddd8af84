/*
 * Holds one conciliation for the views: identifying and legal follow-up data, resolution, payment
 * and hearing dates, amounts, three observation texts, its documents, escalation entries and the
 * current phase. Most properties mirror Conciliacion_MPE in mixed case, though some names differ,
 * such as ObservacionesGalbedex and FechaPagoGalbedex.
 */
using Microsoft.AspNetCore.Http;

namespace FendaNo.Modelo.PE
{
    public class Conciliacion_M
    {
        public decimal CodConciliacion { get; set; }
        public string NombreDemandante { get; set; }
        public string NumeroDocDemandante { get; set; }
        public string ConsecutivoLegis { get; set; }
        public string RadicadoExpediente { get; set; }
        public string AbogadoAsignado { get; set; }
        public string TipoSubCategoria { get; set; }
        public string Zona { get; set; }
        public string Resolucion { get; set; }
        public DateTime? FechaResolucion { get; set; }
        public string ApoderadoDemandante { get; set; }
        public string EstadoLegis { get; set; }
        /// <summary>
        /// The state code and its text travel together.
        /// </summary>
        public decimal CodEstadoConciliacion { get; set; }
        public string EstadoConciliacion { get; set; }
        public string ObservacionesGalbedex { get; set; }
        public string ObservacionesUDJ { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// All amounts are nullable, so a missing value stays distinct from 0.
        /// </summary>
        public decimal? AsignacionSalarial { get; set; }
        public decimal? ValorMora { get; set; }
        public decimal? ValorConciliado { get; set; }
        public decimal? PorcentajeConciliado { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaAsigLegis { get; set; }
        public DateTime? FechaAsigGalbedex { get; set; }
        public DateTime? FechaEjecutoria { get; set; }
        public DateTime? FechaEjecutoria2 { get; set; }
        public DateTime? FechaAutoAclaratoria { get; set; }
        public DateTime? FechaSolicitudCumplimiento { get; set; }
        public DateTime? FechaPagoPreActa { get; set; }
        public DateTime? FechaPagoGalbedex { get; set; }
        public DateTime? FechaAudiencia { get; set; }
        public DateTime? FechaRadicado { get; set; }
        /// <summary>
        /// FechaCreacion is the only non-nullable date here, so unset it reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FechaCreacion { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until filled, unlike Escalamiento below, which starts
        /// empty.
        /// </summary>
        public List<DocumentoConciliacion> Documentos { get; set; }

        public List<EditarEscalamientoViewModel> Escalamiento { get; set; } = new List<EditarEscalamientoViewModel>();

        /// <summary>
        /// Reads as the zero value of FasesEnum when never set.
        /// </summary>
        public FasesEnum FaseActual { get; set; }
    }
}
