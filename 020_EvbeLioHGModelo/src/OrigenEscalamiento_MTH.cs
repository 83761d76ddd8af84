/*
 * A plain record of three decimal codes and one string that holds data only, without validation.
 */
namespace EvbeLio.HG.Modelo
{
   public class OrigenEscalamiento_MTH
    {
        public decimal CODORIGENESC { get; set; }
        public decimal CODESCALAMIENTO { get; set; }
        public decimal CODTIPOORIGEN { get; set; }
        public string REFERENCIA { get; set; }
    }
}
