/*
 * Keyed by type and procedure codes, with three ON... string switches and no logic.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class PresOTOnOffCtrl_MPE_TO
    {
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODTIPOTRAMITE { get; set; }
        public string ONLIQUIDACION { get; set; }
        public string ONRESPUESTA { get; set; }
        public string ONACTO { get; set; }
    }
}
