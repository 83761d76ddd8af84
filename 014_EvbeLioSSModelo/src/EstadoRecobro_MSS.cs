/*
 * Data class with a decimal CODESTADORECOBRO and its text.
 */
namespace EvbeLio.SS.Modelo
{
    public class EstadoRecobro_MSS
    {
        public decimal CODESTADORECOBRO { get; set; }
        public string ESTADORECOBRO { get; set; }
    }
}
