/*
 * Holds one detail row of a value for a concept and date. Every member has a same-named,
 * same-typed counterpart in Liquidacion_MCL.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class LiquidacionDet_MCL
    {
        #region atributos
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public DateTime FECHA { get; set; }
        public decimal CODPROCEDENCIA { get; set; }
        public string CODNOMINA { get; set; }
        public string CLASECONCEPTO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODPROCESO { get; set; }
        public decimal VALOR { get; set; }
        public string CODCONCEPTOBASE { get; set; }
        /// <summary>
        /// The only nullable member; the rest read 0, null or DateTime.MinValue when unset.
        /// </summary>
        public Nullable<decimal> SECUENCIANOVPERIODICA { get; set; }
        #endregion
    }
}
