/*
 * Filters by entity and employee, holding FalloFiltroItem results in a List that starts empty.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class FalloRepartoFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }

        public string Entidad { get; set; }

        public decimal? CodEmpleado { get; set; }

        public List<FalloFiltroItem> FiltroLista { get; set; } = new List<FalloFiltroItem>();
    }
}
