/*
 * Holds filter inputs by entity and employee together with the resulting rows.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class BonoRepartoFiltroViewModel
    {

        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// FiltroLista is created empty, so a fresh instance can be enumerated without a null
        /// check.
        /// </summary>
        public List<BonosFiltroItem> FiltroLista { get; set; } = new List<BonosFiltroItem>();

    }
}
