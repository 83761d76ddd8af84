/*
 * Pairs CODESTADOACTO with its ESTADOACTO name, plus LISTAR, a flag stored as a string.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EstadoActo_MPE_TO
    {
        public decimal CODESTADOACTO { get; set; }
        public string ESTADOACTO { get; set; }
        public string LISTAR { get; set; }

        public EstadoActo_MPE_TO()
        {
        }
    }
}
