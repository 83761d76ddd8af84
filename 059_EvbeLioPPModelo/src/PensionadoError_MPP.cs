/*
 * Error record holding a decimal code with its source and message text.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionadoError_MPP
    {
        public decimal CODPENSIONADOERROR { get; set; }
        public string FUENTE { get; set; }
        public string MENSAJE { get; set; }
    }
}
