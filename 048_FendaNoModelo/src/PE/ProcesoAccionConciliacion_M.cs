/*
 * Pairs an optional next process step code with a conciliation state code.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoAccionConciliacion_M
    {
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
        public decimal CODESTADOCONCILIACION { get; set; }
    }
}
