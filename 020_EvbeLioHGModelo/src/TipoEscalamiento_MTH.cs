/*
 * A plain pair of a decimal code and a text value, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TipoEscalamiento_MTH
    {
        public decimal CODTIPOESC { get; set; }
        public string TIPOESCALAMIENTO { get; set; }
    }
}
