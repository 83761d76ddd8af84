/*
 * Liquidation header for a prestacion; each of its three dates is nullable and stays null until
 * set.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionLiquidacion_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public DateTime? FECHALIQUIDACION { get; set; }
        public DateTime? FECHAMAXIMOPAGOSED { get; set; }
        public DateTime? FECHAMAXIMOPAGOFOMAG { get; set; }
    }
}
