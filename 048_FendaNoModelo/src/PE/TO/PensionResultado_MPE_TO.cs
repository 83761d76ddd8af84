/*
 * Has the same members as AuxilioResultado_MPE_TO, with CODTIPOPENSION in place of
 * CODSUBTIPOPRESTACION. It carries a nullable CODREPORTE and five free string fields that nothing
 * here validates.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionResultado_MPE_TO
    {
        public decimal CODTIPOPENSION { get; set; }
        public decimal CODPRESTACIONRESULTADO { get; set; }
        public decimal? CODREPORTE { get; set; }
        public string NUMERACIONAUTOMATICA { get; set; }
        public string ESRESOLUCION { get; set; }
        public string ESACLARATORIA { get; set; }
        public string ESREVOCATORIA { get; set; }
        public string FINALIZAPROCESO { get; set; }
        public string ESRECURSO { get; set; }
    }
}
