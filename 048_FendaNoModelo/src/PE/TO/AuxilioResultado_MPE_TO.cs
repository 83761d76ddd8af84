/*
 * Plain data holder. It has the same three members as AuxilioResultadoEntidad_MPE_TO, plus a
 * nullable CODREPORTE and five more string fields. Nothing here constrains the values of those
 * strings or links them to each other.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioResultado_MPE_TO
    {
        public decimal CODSUBTIPOPRESTACION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        /// <summary>
        /// Nullable, so a row can leave this empty, while the two decimal keys above read as 0 when
        /// unset.
        /// </summary>
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        public string ESRESOLUCION { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string FINALIZAPROCESO { get; set; }
        public string ESRECURSO { get; set; }
    }
}
