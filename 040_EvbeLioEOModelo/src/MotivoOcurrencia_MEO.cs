/*
 * Pairs a decimal CODMOTIVOOCURRENCIA code with its MOTIVOOCURRENCIA text.
 */
namespace EvbeLio.EO.Modelo
{
    public class MotivoOcurrencia_MEO
    {
        public decimal CODMOTIVOOCURRENCIA { get; set; }
        public string MOTIVOOCURRENCIA { get; set; }
    }
}
