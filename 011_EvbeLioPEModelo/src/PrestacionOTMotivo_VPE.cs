/*
 * Describes one motivo together with its parent prestación type, prestación type and trámite type
 * codes.
 */
namespace EvbeLio.PE.Modelo
{
    public class PrestacionOTMotivo_VPE
    {
        public decimal CODMOTIVO { get; set; }
        public string MOTIVO { get; set; }
        public decimal CODTIPOPRESTACIONPADRE { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
    }
}
