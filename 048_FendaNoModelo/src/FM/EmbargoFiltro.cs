/*
 * Filter inputs, an optional CodAfiliado and a NumDocumento, together with the ResultadoFiltro
 * list of EmbargoFiltroItem rows, which is null until filled.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class EmbargoFiltro
    {
        public decimal? CodAfiliado { get; set; }
        public string NumDocumento { get; set; }
        public List<EmbargoFiltroItem> ResultadoFiltro { get; set; }
        public string EsBDFOMAG { get; set; }
        public bool EsEsquemaPensionados { get; set; }
    }
}
