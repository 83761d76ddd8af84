/*
 * A plain record of a decimal code and two strings, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TipoDocumento_MTH
    {
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string OBSERVACIONES { get; set; }
    }
}
