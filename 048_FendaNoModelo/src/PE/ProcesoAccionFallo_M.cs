/*
 * Holds a next-step code, nullable so that there can be none, with a state code, and separately a
 * user paired with a count.
 */
namespace FendaNo.Modelo.PE
{
    public class ProcesoAccionFallo_M
    {
        public decimal? CODPROCESOPASOSIGUIENTE { get; set; }

        public decimal CODESTADOFALLO { get; set; }
    }

    public class UsuarioAsignarFallo_M
    {
        public string Usuario { get; set; }
        public decimal Cantidad { get; set; }
    }
    
}
