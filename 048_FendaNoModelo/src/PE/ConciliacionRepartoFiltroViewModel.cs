/*
 * Holds entity and employee filters with the matching conciliation rows; the list starts empty, so
 * it can be enumerated before any search runs.
 */
using FendaNo.Modelo.Particular.PE;

namespace FendaNo.Modelo.PE
{
    public class ConciliacionRepartoFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? CodEmpleado { get; set; }

        #region Buscar
        public List<ConciliacionFiltroItem> FiltroLista { get; set; } = new List<ConciliacionFiltroItem>();
        #endregion
    }
}
