/*
 * Data class with a decimal code, its text and a text ACTIVA flag.
 */
namespace EvbeLio.SS.Modelo
{
    public class AusenciaTipo_MSS
    {
        public decimal CODAUSENCIATIPO { get; set; }
        public string AUSENCIATIPO { get; set; }
        public string ACTIVA { get; set; }
    }
}
