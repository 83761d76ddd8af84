/*
 * A plain pair of a decimal code and a text value, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class EstadoEscalamiento_MTH
    {
        public decimal CODESTADOESC { get; set; }
        public string ESTADOESCALAMIENTO { get; set; }
    }
}
