/*
 * A plain record of a decimal code, its text and two more decimal codes, with no checks.
 */
namespace EvbeLio.HG.Modelo
{
   public class MotivoEscalamiento_MTH
    {
        public decimal CODMOTIVOESC { get; set; }
        public string MOTIVOESCALAMIENTO { get; set; }
        public decimal CODTIPOTRAMITEESC { get; set; }
        public decimal CODSUBAREAESC { get; set; }
    }
}
