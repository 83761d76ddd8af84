/*
 * Holds a recognised benefit's type, filing number and optional filing date.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionReconocidaXAuxilio
    {
        public string TipoPrestacion { get; set; }
           public string NumRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
    }
}
