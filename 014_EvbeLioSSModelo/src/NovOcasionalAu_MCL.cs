/*
 * Data class for one row holding a VALOR under CODCONCEPTO and CLASECONCEPTO for a NUMVINCULACION,
 * identified by SECUENCIANOVOCASIONAL.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class NovOcasionalAu_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CLASECONCEPTO { get; set; }
        /// <summary>
        /// FECHALIQUIDACION, FECHAOCURRENCIA and FECHACREACION are non-nullable, so code building a
        /// new row must set them or they hold DateTime.MinValue.
        /// </summary>
        public System.DateTime FECHALIQUIDACION { get; set; }
        public System.DateTime FECHAOCURRENCIA { get; set; }
        public string ESTADO { get; set; }
        public decimal VALOR { get; set; }
        public decimal ORIGEN { get; set; }
        public decimal DETORIGEN { get; set; }
        public System.DateTime FECHACREACION { get; set; }
        /// <summary>
        /// ACTOADMINISTRATIVONUMERO is text here, while NovRetroactivoA_MCL stores the same column
        /// as a nullable decimal.
        /// </summary>
        public Nullable<decimal> CODACTOADMINISTRATIVO { get; set; }
        public Nullable<System.DateTime> ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public Nullable<System.DateTime> TMPFECHAREAJ { get; set; }
        public string TMPCODNOMINA { get; set; }
        public decimal SECUENCIANOVOCASIONAL { get; set; }
        public string OBS { get; set; }
        public Nullable<decimal> NUMVINCULACIONREFERENCIA { get; set; }
        public string CODDEPENDENCIAREF { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// TIENEREFERENCIA and ESRELIQUIDACION are text flags, not bools.
        /// </summary>
        public string TIENEREFERENCIA { get; set; }
        public Nullable<decimal> CODTURNOLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        /// <summary>
        /// CODAREA is text here, but Area_MSS holds CODAREA as a decimal, so matching the two needs
        /// a conversion.
        /// </summary>
        public string CODAREA { get; set; }
        public string ESRELIQUIDACION { get; set; }
    }
}
