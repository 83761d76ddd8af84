/*
 * A plain record of three strings and one decimal code, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class TablaMaestraRegla_MH
    {
        public string TABLA { get; set; }
        public decimal CODTABLAMAESTRATIPOREGLA { get; set; }
        public string REGLA { get; set; }
        public string ACTIVA { get; set; }
    }
}
