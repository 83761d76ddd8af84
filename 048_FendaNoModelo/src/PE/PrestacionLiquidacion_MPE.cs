/*
 * Holds a benefit's liquidation date and its maximum payment dates for SED and FOMAG, all
 * optional.
 */
namespace FendaNo.Modelo.PE
{
    public class PrestacionLiquidacion_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
    }
}
