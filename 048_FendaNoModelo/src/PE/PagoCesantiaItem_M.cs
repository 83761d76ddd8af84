/*
 * Holds per-period rows of cesantías and interest values with two totals, plus a second list of
 * PagoCesantia_MCL rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class PagoCesantia_M
    {
        /// <summary>
        /// The totals start at 0 and are not computed from the lists here, so whatever fills the
        /// lists must set them to match.
        /// </summary>
        public decimal TotalCesantias { get; set; } = 0;
        public decimal TotalIntereses { get; set; } = 0;
        public List<PagoCesantiaItem_M> PagoCesantiaLista { get; set; } = new List<PagoCesantiaItem_M>();
        public List<PagoCesantia_MCL> PagoCesantiaLista2 { get; set; } = new List<PagoCesantia_MCL>();
    }
    public class PagoCesantiaItem_M
    {
        public decimal Periodo { get; set; }
        public decimal ValorCesantias { get; set; }
        public decimal ValorIntereses { get; set; }
        public string Entidad { get; set; }
    }
}
