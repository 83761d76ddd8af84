/*
 * A plain record of a decimal code and two strings, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TipoDatoDigital_MH
    {
        public decimal CODTIPODATODIGITAL { get; set; }
        public string TIPODATODIGITAL { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
