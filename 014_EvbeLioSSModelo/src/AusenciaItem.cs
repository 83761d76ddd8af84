/*
 * Data class carrying a decimal NumVinculacion and an optional start and end date.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class AusenciaItem
    {
        public decimal NumVinculacion { get; set; }
        public Nullable<System.DateTime> FechaIni { get; set; }
        public Nullable<System.DateTime> FechaFin { get; set; }

    }
}
