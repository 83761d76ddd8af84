/*
 * Flattened row whose members mirror RespuestaViewModel values, as the trailing notes show, mostly
 * as display strings instead of codes.
 */
using FendaNo.Modelo.AH;
using System;

namespace FendaNo.Modelo.FM
{
    public class RespuestaFiltroItem
    {
        // Propiedades de RespuestaViewModel
        public decimal CodEmpleado { get; set; }            // Docente
        public decimal CodPrestacionEconomica { get; set; }
        public string? NumeroRadicado { get; set; }         // NumeroNurf
        public DateTime? FechaRadicado { get; set; }        // FechaNurf
        public string? Docente { get; set; }
        public string? GenericoPrestacion { get; set; }     // CodTipoPrestacion.Tipoprestacion
        public string? PrestacionPrincipal { get; set; }    // CodTipoPrestacionPadre.TipoPrestacion
        /// <summary>
        /// Escalafon is a non-nullable decimal, like GradoEscalafon in RespuestaViewModel, so it
        /// copies across directly. CodEmpleado, by contrast, is non-nullable here but nullable
        /// there.
        /// </summary>
        public decimal Escalafon { get; set; }              // GradoEscalafon
        public string? Pension { get; set; }               // RegimenPension
        public string? Cesantias { get; set; }              // RegimenCesantias
        public string? Vinculacion { get; set; }            // TipoVinculacion.TipoVinculacion
        public string? SituaFiscal { get; set; }            // SituacionFiscal
    }
}
