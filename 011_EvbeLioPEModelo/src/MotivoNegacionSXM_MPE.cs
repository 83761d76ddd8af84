/*
 * Code-and-text pair with no logic; the code reads as zero when unset.
 */
namespace EvbeLio.PE.Modelo
{
    public class MotivoNegacionSXM_MPE
    {
        public decimal CODMOTIVONEGACION { get; set; }
        public string MOTIVONEGACION { get; set; }
    }
}
