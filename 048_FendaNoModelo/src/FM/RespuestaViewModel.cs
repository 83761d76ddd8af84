/*
 * Holds codes, NURF data, regime strings, the GALBEDEX result and act details; almost every member
 * is nullable.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class RespuestaViewModel
    {
        public decimal? CodSecretaria { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string? Empleado { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; } //PrestacionPrincipal
        public decimal? CodTipoPrestacion { get; set; }     //GenericoPrestacion
        public decimal? CodEstadoPrestacion { get; set; }
        public DateTime? FechaNURF { get; set; }
        /// <summary>
        /// GradoEscalafon, FechaNotifiacion and FechaActo are the non-nullable exceptions, so an
        /// unset instance reports 0 and DateTime.MinValue for them instead of null.
        /// </summary>
        public decimal GradoEscalafon { get; set; }
        public string? NumeroNURF { get; set; }
        public string? RegimenPension { get; set; }
        public string? RegimenCesantias { get; set; }
        /// <summary>
        /// TipoVinculacion is a nullable decimal code here, while RespuestaFiltroItem.Vinculacion
        /// is a string, so the value cannot be copied across as is.
        /// </summary>
        public decimal? TipoVinculacion { get; set; }
        public string? ConPasivo { get; set; }
        public string? SituacionFiscal { get; set; }
        public string? ResultadoSecretaria { get; set; }
        public string? ResultadoGalbedex { get; set; }
        public string? ObservacionGALBEDEX { get; set; }
        public DateTime FechaNotifiacion { get; set; }
        public string? TipoNotificacion { get; set; }
        public string? ActoAdministrativo { get; set; }
        public DateTime FechaActo { get; set; }
        public string? NumeroActo { get; set; }

    }
}
