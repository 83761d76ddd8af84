/*
 * A plain record of a decimal code and two strings, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class Repositorio_MH
    {
        public decimal CODREPOSITORIO { get; set; }
        public string REPOSITORIO { get; set; }
        public string DATOS { get; set; }
    }
}
