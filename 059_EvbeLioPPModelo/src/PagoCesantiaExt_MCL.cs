/*
 * One severance payment row, used as the source type in MapearPP.PagoCesantiaMap. It holds period,
 * vinculación, entity, value type, amount, employee, optional DTF and dates, payment state, bank
 * account data, schedule code, payment response and a consecutive number.
 */
namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Equivalente a la tabla PAGOCESANTIA
    /// </summary>
    public class PagoCesantiaExt_MCL
    {
        public decimal CODPAGOCESANTIA { get; set; }
        public decimal PERIODO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODTIPOVALORCESANTIA { get; set; }
        public decimal VALOR { get; set; }
        public decimal CODEMPLEADO { get; set; }
        /// <summary>
        /// The nullable fields stay null when unset, while VALOR and the other plain decimals fall
        /// back to 0.
        /// </summary>
        public decimal? DTF { get; set; }
        public System.DateTime? FECHAREPORTE { get; set; }
        public System.DateTime? FECHAPAGOINTERES { get; set; }
        public decimal? CODESTADOPAGOCESANTIA { get; set; }
        public string TIPOCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string NUMCUENTA { get; set; }
        public string CODCRONOGRAMA { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public decimal CONSECUTIVO { get; set; }
    }
}
