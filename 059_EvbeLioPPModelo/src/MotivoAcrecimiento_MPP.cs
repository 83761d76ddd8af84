/*
 * Names an acrecimiento reason, optionally linked to a retirement cause code.
 */
namespace EvbeLio.PP.Modelo
{
    public class MotivoAcrecimiento_MPP
    {

        public decimal CODMOTIVOACRECIMIENTO { get; set; }
        public string MOTIVOACRECIMIENTO { get; set; }
        public decimal? CODCAUSARETIRO { get; set; }
    }
}
