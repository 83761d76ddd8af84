/*
 * Data class holding a VALOR under CODCONCEPTO for a NUMVINCULACION; its nullable
 * SECUENCIANOVPERIODICA matches the column carried by LiquidacionDet_MCL.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class NovPeriodica_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public Nullable<decimal> SECUENCIANOVPERIODICA { get; set; }
        public decimal VALOR { get; set; }
        public decimal ORIGEN { get; set; }
        public decimal DETORIGEN { get; set; }
        public string ESTADO { get; set; }
    }
}
