/*
 * Declares two classes, neither named after the file. RetroactivoVinculacion has the same members
 * as ReliquidacionVinculacion except CodEmpleado.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class ReliquidacionVinculacion
    {
        public decimal NumVinculacion { get; set; }
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// FechaIni and FechaFin are non-nullable in both classes, so unset dates read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal CodVinculacionEstado { get; set; }
    }

    public class RetroactivoVinculacion
    {
        public decimal NumVinculacion { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public decimal CodVinculacionEstado { get; set; }
    }
}
