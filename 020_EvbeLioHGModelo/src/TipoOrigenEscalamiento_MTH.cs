/*
 * A plain pair of a decimal code and a text value, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TipoOrigenEscalamiento_MTH
    {
        public decimal CODTIPOORIGENESC { get; set; }
        public string TIPOORIGEN { get; set; }
    }
}
