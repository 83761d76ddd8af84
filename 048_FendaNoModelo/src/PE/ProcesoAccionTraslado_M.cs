/*
 * Holds an optional next step code and a required transfer-state code.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoAccionTraslado_M     
    {
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
        public decimal CODESTADOPRESTACIONTRASLADO { get; set; }
    }
}
