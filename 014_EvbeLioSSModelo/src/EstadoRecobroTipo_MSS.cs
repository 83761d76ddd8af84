/*
 * Data class with its own code and text plus a CODESTADORECOBRO reference.
 */
namespace EvbeLio.SS.Modelo
{
    public class EstadoRecobroTipo_MSS
    {
        public decimal CODESTADORECOBROTIPO { get; set; }
        public string ESTADORECOBROTIPO { get; set; }
        public decimal CODESTADORECOBRO { get; set; }
    }
}
