/*
 * Entry keyed by CODTERCERO and CONSECUTIVO that keeps ACCION and the old and new values as text.
 * FECHA is non-nullable and defaults to DateTime.MinValue.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class TerceroAuditoria_MFM
    {
        public decimal CODTERCERO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string? ACCION { get; set; }
        public string? VALORNUEVO { get; set; }
        public string? VALORANTERIOR { get; set; }
        public DateTime FECHA { get; set; }
        public string? USUARIO { get; set; }
    }
}
