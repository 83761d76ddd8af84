/*
 * Summary of a prestación: type, subtype, state and radicado number as text, with a nullable date
 * and state code so an absent value reads null rather than 0.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class InformacionGeneral_TO
    {
        public string TipoPrestacion { get; set; }
        public string SubtipoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
    }
}
