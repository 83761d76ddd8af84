/*
 * Holds one liquidation record for each CODPRESTACION and CONSECUTIVO pair. It has the same dates
 * as PrestacionLiquidacion_MPE, plus an optional motive code.
 */
namespace FendaNo.Modelo.PE
{
    public class PreLiquidacion_H_MPE
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODPRELIQUIDACION_H_MOTIVO { get; set; }
    }
}
