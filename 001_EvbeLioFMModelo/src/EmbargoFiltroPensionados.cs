/*
 * Carries three optional filter codes and a result list of EmbargoFiltroItem, a type imported
 * under an alias.
 */
using System.Collections.Generic;
using EmbargoFiltroItem = FendaNo.Modelo.FM.EmbargoFiltroItem;

namespace EvbeLio.FM.Modelo
{
    public class EmbargoFiltroPensionados
    {
        public decimal? CodAfiliado { get; set; }
        public decimal? CodTercero { get; set; }
        public decimal? CodEmbargoEstado { get; set; }

        /// <summary>
        /// Not initialised, so it is null until assigned.
        /// </summary>
        public List<EmbargoFiltroItem> ResultadoFiltro { get; set; }
    }
}
