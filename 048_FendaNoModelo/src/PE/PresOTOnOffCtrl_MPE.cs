/*
 * Holds ONLIQUIDACION, ONRESPUESTA and ONACTO as strings for each CODTIPOPRESTACION and
 * CODTIPOTRAMITE pair.
 */
namespace FendaNo.Modelo.PE
{
    public class PresOTOnOffCtrl_MPE
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string ONLIQUIDACION { get; set; }
        public string ONRESPUESTA { get; set; }
        public string ONACTO { get; set; }
    }
}
