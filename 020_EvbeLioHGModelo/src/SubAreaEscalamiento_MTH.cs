/*
 * A plain record of a decimal code and two strings, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class SubAreaEscalamiento_MTH
    {
        public decimal CODSUBAREA { get; set; }
        public string SUBAREA { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
