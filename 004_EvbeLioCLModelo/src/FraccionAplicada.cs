/*
 * Holds only a start and end date, with no Aplicada flag.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class FraccionAplicada
    {
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
    }
}
