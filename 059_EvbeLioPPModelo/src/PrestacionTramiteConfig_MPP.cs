/*
 * Pairs a benefit type code with a procedure type code and the text flag RETIROVINCULACIONACTUAL.
 */
namespace EvbeLio.PP.Modelo
{
    public class PrestacionTramiteConfig_MPP
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string RETIROVINCULACIONACTUAL { get; set; }
    }
}
