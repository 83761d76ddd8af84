
/*
 * Combines the request criteria with extra filters on state, type and employee identification
 * number, plus the result rows.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionFiltro_M
    {
        public decimal? CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodPrestacionEconomica { get; set; }

        #region Detalle
        /// <summary>
        /// Not initialised, so it stays null until a search fills it.
        /// </summary>
        public List<ConsultaPrestacionFiltroItem> FiltroLista { get; set; }
        #endregion
        public decimal? codEstadoPrestacion { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public string NumeroIdentificacionEmpleado { get; set; }
    }
}
