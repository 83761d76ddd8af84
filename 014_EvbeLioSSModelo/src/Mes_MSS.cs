/*
 * Data class with a decimal CODMES and its MES text.
 */
namespace EvbeLio.SS.Modelo
{
    public class Mes_MSS
    {
        public decimal CODMES { get; set; }
        public string MES { get; set; }
    }
}
