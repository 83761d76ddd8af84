/*
 * Carries the same sixteen members as PagoCesantia_MCL_TO: period, NUMVINCULACION, entity, value
 * type, amount and employee, plus optional DTF, report and interest-payment dates, payment state,
 * bank details, schedule code and payment response.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PagoCesantiaExt_MCL_TO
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
        public string TIPOCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string NUMCUENTA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public string RESPUESTAPAGO { get; set; }
    }
}
