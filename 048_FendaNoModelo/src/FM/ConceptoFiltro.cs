/*
 * Filter for concepts by code, type, Activo text and entity, with the matching rows in
 * ResultadoFiltro.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class ConceptoFiltro
    {
        public string CodConcepto { get; set; }
        public string TipoConcepto { get; set; }
        public string Activo { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }

        public List<ConceptoFiltroItem> ResultadoFiltro { get; set; }

        /// <summary>
        /// Starts ResultadoFiltro empty instead of null.
        /// </summary>
        public ConceptoFiltro()
        {
            ResultadoFiltro = new List<ConceptoFiltroItem>();

        }
    }
}
