/*
 * Holds NumVinculacion, VinculacionDet and a FechaIni to FechaFin span as plain values.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class LiquidacionBaseProceso
    {
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
    }
}
