using System.Collections.Generic;

namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Garnishment filter read by EmbargoBD.CargarFiltro; the results come back in ResultadoFiltro.
    /// </summary>
    public class EmbargoFiltro
    {
        public decimal? CodAfiliado { get; set; }
        public string NumDocumento { get; set; }
        public decimal? CodTercero { get; set; }
        public decimal? CodJuzgado { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal? Estado { get; set; }
        public List<EmbargoFiltroItem> ResultadoFiltro { get; set; }
        public string EsBDFOMAG { get; set; }
        public bool EsEsquemaPensionados { get; set; }
    }
}
