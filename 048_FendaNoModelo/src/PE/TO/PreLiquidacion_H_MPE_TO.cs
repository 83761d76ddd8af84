/*
 * Liquidation header identified by a prestacion and a consecutive number. Its three dates and its
 * motive code are nullable and stay null when absent.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PreLiquidacion_H_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
        public decimal? CODPRELIQUIDACION_H_MOTIVO { get; set; }
    }
}
