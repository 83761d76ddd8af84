/*
 * Search criteria and result rows: NovedadFiltro holds an optional affiliate, factor, state,
 * registration date range and name parts, and each NovedadFiltroItem joins a NovPeriodica_MFM with
 * its Afiliado_MFM and Factor_MFM plus a few codes and an authorization date.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class NovedadFiltro
    {
        public decimal? CodAfiliado { get; set; }
        public string CodFactor { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaInicialRegistro { get; set; }
        public DateTime? FechaFinalRegistro { get; set; }
        public string NumIdentificacion { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        /// <summary>
        /// ResultadoFiltro has no initializer, so it is null until a search assigns it.
        /// </summary>
        public List<NovedadFiltroItem> ResultadoFiltro { get; set; }
        public string EsBDFOMAG { get; set; }
    }

    public class NovedadFiltroItem
    {
        public NovPeriodica_MFM NovPeriodica_MFM { get; set; }
        public Afiliado_MFM Afiliado_MFM { get; set; }
        public Factor_MFM Factor_MFM { get; set; }
        public decimal AfiliadoCodigo { get; set; }
        public decimal UsuarioCodigo { get; set; }
        public decimal NovedadMotivoCodigo { get; set; }
        public DateTime? FechaAutoriazacion { get; set; }
    }
}
