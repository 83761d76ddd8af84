/*
 * Search criteria for pensioner activations and suspensions, each an optional code, plus a
 * MostrarConError flag. FiltroLista holds the result rows and starts null.
 */
using System.Collections.Generic;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoActivacionSuspensionFiltro_M
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoPensionado { get; set; }
        public decimal? CodTipoNovedad { get; set; }
        public decimal? CodPensionadoAccion { get; set; }
        public bool MostrarConError { get; set; }
        public List<PensionadoActivacionSuspensionItem_M> FiltroLista { get; set; }
    }
}
