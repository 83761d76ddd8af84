/*
 * One acto state: a decimal code, display text and a LISTAR string marker.
 */
namespace FendaNo.Modelo.PE
{
    public class EstadoActo_MPE
    {
        public decimal CODESTADOACTO { get; set; }
        public string ESTADOACTO { get; set; }
        public string LISTAR { get; set; }
    }
}
