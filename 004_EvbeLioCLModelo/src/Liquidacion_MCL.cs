/*
 * Holds one wide row that joins a value record with its employee, classification, third parties,
 * budget references, accounts, reference to another row, and audit data. All of it is settable
 * properties with no logic.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Liquidacion_MCL
    {
        #region atributos
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        /// <summary>
        /// FECHA, FECHANOMINA, FECHAINI and FECHALIQUIDACION are all non-nullable, so any left
        /// unset read as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FECHA { get; set; }
        public decimal CODPROCEDENCIA { get; set; }
        public string CODNOMINA { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string CLASECONCEPTO { get; set; }
        public string TIPOCONCEPTO { get; set; }
        public decimal CODPROCESO { get; set; }
        /// <summary>
        /// VALOR and VALORINI are both required decimals. The nullable values below, such as
        /// VALORNOVOCASIONAL and VALORBASE, read null when absent, so summing them needs a null
        /// check.
        /// </summary>
        public decimal VALOR { get; set; }
        public decimal VALORINI { get; set; }
        public DateTime FECHANOMINA { get; set; }
        public DateTime FECHAINI { get; set; }
        public string ESTADO { get; set; }
        public Nullable<decimal> CODTERCERO { get; set; }
        /// <summary>
        /// Same type as CODTERCERO, so both can be held at once and compared.
        /// </summary>
        public Nullable<decimal> CODTERCEROANT { get; set; }
        public Nullable<decimal> VALORNOVOCASIONAL { get; set; }
        public Nullable<decimal> VALORNOVPERIODICA { get; set; }
        public Nullable<decimal> REFERENCIANOVEDAD { get; set; }
        public Nullable<decimal> VALORTOTAL { get; set; }
        public Nullable<decimal> VALORACUMULADO { get; set; }
        /// <summary>
        /// Account codes are text, so their format is not checked here.
        /// </summary>
        public string CTADEBITO { get; set; }
        public string CTACREDITO { get; set; }
        public Nullable<decimal> VIGENCIA { get; set; }
        public Nullable<decimal> NUMCERTIFICADO { get; set; }
        public Nullable<decimal> NUMCOMPROMISO { get; set; }
        public Nullable<decimal> NUMORDEN { get; set; }
        public string CODUNIDAD { get; set; }
        public string CODRECURSO { get; set; }
        public string CODGASTO { get; set; }
        public Nullable<decimal> VALORBASE { get; set; }
        /// <summary>
        /// NOMINAREF and SECUENCIAREF mirror the types of CODNOMINA and SECUENCIA, except that the
        /// sequence is nullable so a row can have no reference.
        /// </summary>
        public string NOMINAREF { get; set; }
        public Nullable<decimal> SECUENCIAREF { get; set; }
        public string CLAVELIQUIDACION { get; set; }
        public DateTime FECHALIQUIDACION { get; set; }
        public string USUARIO { get; set; }
        public Nullable<decimal> SECUENCIANOVPERIODICA { get; set; }
        public Nullable<decimal> SECUENCIANOVOCASIONAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public decimal CODESQUEMA { get; set; }
        public Nullable<decimal> CODPRESUPUESTOTIPO { get; set; }
        public string CODCONCEPTOBASE { get; set; }
        #endregion
    }
}
