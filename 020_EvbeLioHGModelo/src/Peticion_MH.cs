/*
 * Holds a request code, the PETICION text and a PARAMXML string.
 */
namespace EvbeLio.HG.Modelo
{
    public class Peticion_MH
	{
        public decimal CODPETICION { get; set; }
        public string PETICION { get; set; }
        public string PARAMXML { get; set; }
    }
}
