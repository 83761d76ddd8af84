/*
 * Plain data holder. NUMVINCULACION, FECHARESOLUCION and IDENTIFICADOR are nullable, so they can
 * be absent independently. CODVINCULACIONTIPO and CODTIPOPRESTACION read as 0 when unset, each
 * stored beside its text counterpart.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PensionSustitucion_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal? NUMVINCULACION { get; set; }
        public decimal CODVINCULACIONTIPO { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public string TIPOPRESTACION { get; set; }
        public string NUMERORESOLUCION { get; set; }
        public DateTime? FECHARESOLUCION { get; set; }
        public decimal? IDENTIFICADOR { get; set; }
    }
}
