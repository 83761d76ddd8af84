/*
 * Carries the filter values and result rows for running a reprocess. Nullable decimal codes narrow
 * the search, and FiltroLista holds ReprocesoItem rows, the same row type that
 * ReprocesoCronogramaFiltroViewModel uses.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EjecutarReprocesoFiltroViewModel
    {
        public Decimal? CodEntidad { get; set; }
        public Decimal? Entidad { get; set; }
        public Decimal? CodSubtipoPrestacion { get; set; }
        public Decimal? CodTipoTramite { get; set; }
        public Decimal? CodEstadoPrestacion { get; set; }
        public Decimal? CodTipoSolicitante { get; set; }
        public Decimal? CodEmpleado { get; set; }
        public String CodCronogramaTexto { get; set; }
        public Boolean FiltroAsignacionPago { get; set; }
        public String Usuario { get; set; }
        public String CodCronogramaTextoFiltro { get; set; }
        public Decimal? CodCronogramaFiltro { get; set; }
        public String CodCronogramaTextoFiltroReproceso { get; set; }
        public Decimal? CodCronogramaFiltroReproceso { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can iterate it without a null check unless someone
        /// assigns null.
        /// </summary>
        public List<ReprocesoItem> FiltroLista { get; set; } = new List<ReprocesoItem>();
    }
}
