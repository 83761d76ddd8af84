/*
 * One cesantía payment row keyed by binding, period and entity. It holds a value type code and an
 * amount, an optional DTF, optional report and interest-payment dates, and an optional payment
 * state and bank. It also carries account data, a schedule code and a text response.
 */
using System;
namespace EvbeLio.PP.Modelo
{
    public class PagoCesantia_MCL
    {
        public decimal CODPAGOCESANTIA { get; set; }

        public decimal PERIODO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal CODTIPOVALORCESANTIA { get; set; }

        /// <summary>
        /// VALOR and the other non-nullable decimals read 0 when unset, so an unset amount cannot
        /// be told apart from a zero payment.
        /// </summary>
        public decimal VALOR { get; set; }

        public decimal CODEMPLEADO { get; set; }

        public Nullable<decimal> DTF { get; set; }

        public Nullable<System.DateTime> FECHAREPORTE { get; set; }

        public Nullable<System.DateTime> FECHAPAGOINTERES { get; set; }

        public Nullable<decimal> CODESTADOPAGOCESANTIA { get; set; }

        public string TIPOCUENTA { get; set; }

        public Nullable<decimal> CODBANCO { get; set; }

        public string NUMCUENTA { get; set; }

        public string CODCRONOGRAMA { get; set; }

        public string RESPUESTAPAGO { get; set; }

    }
}
