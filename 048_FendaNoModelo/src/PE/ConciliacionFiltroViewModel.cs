
/*
 * Carries conciliation search criteria, all nullable so each can be left unset, together with the
 * matching rows.
 */
namespace FendaNo.Modelo.PE
{
    public class ConciliacionFiltroViewModel
    {
        public decimal? CodConciliacion { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEstadoSolicitud { get; set; }
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }

        #region Buscar
        /// <summary>
        /// Starts as an empty list, so a view can enumerate it before any search runs.
        /// </summary>
        public IEnumerable<ConciliacionFiltroItem> FiltroLista { get; set; } = new List<ConciliacionFiltroItem>();
        #endregion
    }
}
