/*
 * Holds a prestación type with its filing number and an optional filing date.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionReconocidaXAuxilio_TO
    {
        public string TipoPrestacion { get; set; }
        public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
    }
}
