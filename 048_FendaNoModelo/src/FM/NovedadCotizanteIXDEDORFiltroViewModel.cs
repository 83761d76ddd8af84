/*
 * Filter with a required CodEntidad and date range, optional CodEmpleado and CodNovedad, and a
 * list of results.
 */
using FendaNo.Modelo.Particular.FM;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class NovedadCotizanteIXDEDORFiltroViewModel
    {
        public decimal CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodNovedad { get; set; }
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        /// <summary>
        /// Starts as an empty list, so it can be iterated before any search; FechaIni and FechaFin
        /// default to DateTime.MinValue.
        /// </summary>
        public List<NovedadCotizanteIXDEDOR_MFM> NovCotizanteLista { get; set; } = new List<NovedadCotizanteIXDEDOR_MFM>();
    }
}
