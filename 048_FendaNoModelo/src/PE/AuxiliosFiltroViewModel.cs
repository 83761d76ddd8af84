/*
 * Carries the criteria of a claim search: nullable codes and dates that stay null until set, a
 * payment-assignment flag, user and schedule text, and FiltroLista for the result rows.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class AuxiliosFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }
        public decimal? Entidad { get; set; }
        public decimal? CodSubtipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string CodCronogramaTexto { get; set; }
        public bool FiltroAsignacionPago { get; set; }
        public string Usuario { get; set; }
        public string CodCronogramaTextoFiltro { get; set; }
        public decimal? CodCronogramaFiltro { get; set; }
        /// <summary>
        /// Initialized to an empty list, so unlike the nullable fields it is not null right after
        /// construction.
        /// </summary>
        public List<AuxiliosFiltroItem> FiltroLista { get; set; } = new();
        public DateTime? FechaIniProcesoSolicitud { get; set; }
        public DateTime? FechaFinProcesoSolicitud { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
    }
}
