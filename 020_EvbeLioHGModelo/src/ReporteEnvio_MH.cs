/*
 * A plain record of two decimal codes and a text field, with no behaviour.
 */
namespace EvbeLio.HG.Modelo
{
   public class ReporteEnvio_MH
    {
        public decimal CODREPORTE { get; set; }
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
    }
}
