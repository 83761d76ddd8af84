/*
 * Holds a nullable next-step code and a bono state code.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoAccionBono_M
    {
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }
        public decimal CODESTADOPRESTACIONBONO { get; set; } = 0;

    }
}
