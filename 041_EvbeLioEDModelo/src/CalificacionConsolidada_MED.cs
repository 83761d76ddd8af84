/*
 * Upper-case record whose three fields CalificacionConsolidadaViewModel's constructor copies into
 * matching properties.
 */
namespace EvbeLio.ED.Modelo
{
    public class CalificacionConsolidada_MED
    {
        public decimal CODCALIFICACIONCONSOLIDADA { get; set; }
        public string CALIFICACIONCONSOLIDADA { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
