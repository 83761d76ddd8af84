/*
 * A plain record of two decimal codes and three strings that carries data only and sets no
 * defaults or checks.
 */
namespace EvbeLio.HG.Modelo
{
   public class Funcionalidad_MH
    {
        public decimal CODFUNCIONALIDAD { get; set; }
        public string FUNCIONALIDAD { get; set; }
        public decimal CODREPOSITORIO { get; set; }
        public string AGREGARCUMPLE { get; set; }
        public string ACTIVARDOCUMENTOS { get; set; }

    }
}
