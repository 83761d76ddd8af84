/*
 * Data class for one detail row holding a VALOR per NUMVINCULACION, CODCONCEPTO and FECHA; FECHA
 * is required, so an unset value is DateTime.MinValue, and only SECUENCIANOVPERIODICA may be null.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class LiquidacionDet_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public System.DateTime FECHA { get; set; }
        public decimal CODPROCEDENCIA { get; set; }
        public string CODNOMINA { get; set; }
        public string CLASECONCEPTO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODPROCESO { get; set; }
        public decimal VALOR { get; set; }
        public string CODCONCEPTOBASE { get; set; }
        public Nullable<decimal> SECUENCIANOVPERIODICA { get; set; }
    }
}
