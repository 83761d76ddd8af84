/*
 * Describes one result available for a CODTIPOPRESTACION and CODTIPOTRAMITE pair: an optional
 * report code, plus string fields that mark the kind of result and where it applies.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTResultado_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        /// <summary>
        /// All these markers are strings, not bools, so callers compare text rather than test a
        /// flag.
        /// </summary>
        public string ESRESOLUCION { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string FINALIZAPROCESO { get; set; }
        public string ESRECURSO { get; set; }
        public string APLICAASED { get; set; }
        public string APLICAAFOMAG { get; set; }
        public string ESACEPTACION { get; set; }
        public string ESNEGACION { get; set; }
    }
}
