/*
 * A plain record of two decimal codes and two strings; SECUENCIA and MES are kept as text.
 */
namespace EvbeLio.HG.Modelo
{
   public class SecuenciaPeticion_MH
    {
        public decimal CODREPORTE { get; set; }
        public string SECUENCIA { get; set; }
        public string MES { get; set; }
        public decimal CODPETICION { get; set; }
    }
}
