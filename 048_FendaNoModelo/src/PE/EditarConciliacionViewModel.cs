/*
 * Gathers what the conciliation edit view needs: the keys, three role or permission flags, the
 * full and summary models and the process log.
 */
namespace FendaNo.Modelo.PE
{
    public class EditarConciliacionViewModel
    {
        public decimal CodConciliacion { get; set; }
        public decimal CodPrestacion { get; set; }
        public bool EsConsultor { get; set; }
        public bool EsCoordinador { get; set; }
        public bool TienePermisos { get; set; }

        #region Parejas
        public Conciliacion_M Conciliacion { get; set; }
        public ConciliacionInfo_M ConciliacionInfo { get; set; }
        #endregion

        /// <summary>
        /// Starts empty, so the log can be enumerated before it is filled.
        /// </summary>
        public List<LogProcesoConciliacion_MPE> LogProceso { get; set; } = new List<LogProcesoConciliacion_MPE>();

    }
}
