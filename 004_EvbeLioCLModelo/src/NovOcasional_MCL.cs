/*
 * Carries one record of uppercase-named fields, mostly plain values with some nullable ones, and
 * has no behavior of its own.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class NovOcasional_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public string CODCONCEPTO { get; set; }
        public string CLASECONCEPTO { get; set; }
        /// <summary>
        /// FECHALIQUIDACION, FECHAOCURRENCIA and FECHACREACION are not nullable and default to
        /// DateTime.MinValue if never assigned.
        /// </summary>
        public DateTime FECHALIQUIDACION { get; set; }
        public DateTime FECHAOCURRENCIA { get; set; }
        public string ESTADO { get; set; }
        /// <summary>
        /// VALOR, ORIGEN and DETORIGEN default to zero when unset, so an unset value looks the same
        /// as a real zero.
        /// </summary>
        public decimal VALOR { get; set; }
        public decimal ORIGEN { get; set; }
        public decimal DETORIGEN { get; set; }
        public DateTime FECHACREACION { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public DateTime? TMPFECHAREAJ { get; set; }
        public string TMPCODNOMINA { get; set; }
        public decimal SECUENCIANOVOCASIONAL { get; set; }
        public string OBS { get; set; }
        public decimal? NUMVINCULACIONREFERENCIA { get; set; }
        public string CODDEPENDENCIAREF { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// TIENEREFERENCIA and ESRELIQUIDACION are strings, not bool, so whoever fills them decides
        /// which values are accepted.
        /// </summary>
        public string TIENEREFERENCIA { get; set; }
        public decimal? CODTURNOLABORAL { get; set; }
        public string CODCENTROCOSTO { get; set; }
        public string CODAREA { get; set; }
        public string ESRELIQUIDACION { get; set; }
    }
}
