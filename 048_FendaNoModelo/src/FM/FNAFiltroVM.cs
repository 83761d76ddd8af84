/*
 * Three optional filter values, CodFNA, NumeroDocumento and Periodo, with the matching FNA_M rows
 * held in FiltroLista.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class FNAFiltroVM
    {
        public decimal? CodFNA { get; set; }
        public decimal? NumeroDocumento { get; set; }
        public decimal? Periodo { get; set; }
        public List<FNA_M> FiltroLista { get; set; }
    }
}
