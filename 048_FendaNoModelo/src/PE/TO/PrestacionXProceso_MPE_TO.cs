/*
 * Three-code link from a CODTIPOPRESTACION and CODTIPOTRAMITE pair to a CODPROCESO.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionXProceso_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public decimal CODPROCESO { get; set; }
    }
}
