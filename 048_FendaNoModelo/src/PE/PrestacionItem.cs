/*
 * Holds one benefit row as a flat set of settable properties with no behavior;
 * SolicitudTutelaViewModel keeps a list of these in Prestaciones.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PrestacionItem
    {
        public decimal CodPrestacion { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string NumeroRadicado { get; set; }
        public string TipoPrestacion { get; set; }
        /// <summary>
        /// ValorPagado is a string, not a number, so any arithmetic on it needs parsing first.
        /// </summary>
        public string ValorPagado { get; set; }
        public DateTime? FechaPago { get; set; }
        public string EstadoPrestacion { get; set; }
        public string SubtipoPrestacion { get; set; }
        public string NumeroResolucion { get; set; }
        public DateTime? FechaAA { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public string TipoTramite { get; set; }
        public string TipoNovedad { get; set; }
        public string Tipo { get; set; }
    }
}
