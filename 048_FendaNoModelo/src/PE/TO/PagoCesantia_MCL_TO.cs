/*
 * Holds one CODPAGOCESANTIA record: period, NUMVINCULACION, entity, value type, VALOR and employee
 * are required decimals, while DTF, both dates, the payment state and the bank code are nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PagoCesantia_MCL_TO
    {
        public decimal CODPAGOCESANTIA { get; set; }
        public decimal PERIODO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODTIPOVALORCESANTIA { get; set; }
        public decimal VALOR { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal? DTF { get; set; }
        public DateTime? FECHAREPORTE { get; set; }
        public DateTime? FECHAPAGOINTERES { get; set; }
        public decimal? CODESTADOPAGOCESANTIA { get; set; }
        /// <summary>
        /// Account type, account number, schedule code and payment response are strings that stay
        /// null until set.
        /// </summary>
        public string TIPOCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string NUMCUENTA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public string RESPUESTAPAGO { get; set; }
    }
}
