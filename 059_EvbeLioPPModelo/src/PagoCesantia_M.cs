/*
 * Groups severance and interest totals with two lists: PagoCesantiaItem_M rows holding per-period
 * values, and PagoCesantia_MCL rows.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class PagoCesantia_M
    {
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or enumerate them
        /// without a check.
        /// </summary>
        public PagoCesantia_M()
        {
            PagoCesantiaLista = new List<PagoCesantiaItem_M>();
            PagoCesantiaLista2 = new List<PagoCesantia_MCL>();
        }

        public decimal TotalCesantias { get; set; }
        public decimal TotalIntereses { get; set; }
        public List<PagoCesantiaItem_M> PagoCesantiaLista { get; set; }
        public List<PagoCesantia_MCL> PagoCesantiaLista2 { get; set; }
    }

    public class PagoCesantiaItem_M
    {
        public decimal Periodo { get; set; }
        public decimal ValorCesantias { get; set; }
        public decimal ValorIntereses { get; set; }
    }
}
