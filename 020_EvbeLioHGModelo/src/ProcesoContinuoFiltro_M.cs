/*
 * Wraps a list that pairs each ProcesoContinuo_MH with its UltimoError string. FiltroLista starts
 * as null.
 */
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
    public class ProcesoContinuoFiltro_M
    {
        public List<ProcesoContinuoFiltroItem_M> FiltroLista { get; set; }
    }
    public class ProcesoContinuoFiltroItem_M
    {
        public ProcesoContinuo_MH ProcesoContinuo { get; set; }
        public string UltimoError { get; set; }
    }
}
