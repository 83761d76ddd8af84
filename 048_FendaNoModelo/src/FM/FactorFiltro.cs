/*
 * Filter values for factors, a CodFactor string, a CodFactorTipo and two flags, together with the
 * matching FactorFiltroItem_M rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class FactorFiltro
    {
        public string CodFactor { get; set; }
        public decimal CodFactorTipo { get; set; }
        public string AplicaPecSantias { get; set; }
        public string AplicaIntCesantias { get; set; }
        public List<FactorFiltroItem_M> ResultadoFiltro { get; set; }
        /// <summary>
        /// ResultadoFiltro starts as an empty list, so iterating an unfilled filter yields nothing
        /// instead of failing on null.
        /// </summary>
        public FactorFiltro() {
            ResultadoFiltro = new List<FactorFiltroItem_M>();
        }
    }
}
