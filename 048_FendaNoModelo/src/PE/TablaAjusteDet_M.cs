/*
 * Three shapes of one detail row. TablaAjusteDet_M adds a FactorStr string and a Modo string to
 * the numeric fields. TablaAjusteDetFiltro_M holds an optional Periodo and Mes plus a list of
 * TablaAjusteDetItem_M, and the item type keeps only the four numeric fields.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class TablaAjusteDet_M
    {
        public decimal CodTablaAjuste { get; set; }
        public decimal Periodo { get; set; }
        public decimal Mes { get; set; }
        public decimal Factor { get; set; }
        public string FactorStr { get; set; }
        public string Modo { get; set; }
    }

    public class TablaAjusteDetFiltro_M
    {
        public decimal? Periodo { get; set; }
        public decimal? Mes { get; set; }
        public List<TablaAjusteDetItem_M> FiltroLista { get; set; }
    }

    public class TablaAjusteDetItem_M
    {
        public decimal CodTablaAjuste { get; set; }
        public decimal Periodo { get; set; }
        public decimal Mes { get; set; }
        public decimal Factor { get; set; }
    }
}
