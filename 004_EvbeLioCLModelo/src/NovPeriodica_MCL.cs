/*
 * Carries one record of uppercase-named fields with a required FECHAINI and an optional FECHAFIN.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class NovPeriodica_MCL
    {
        public decimal NUMVINCULACION { get; set; }
        public DateTime FECHAINI { get; set; }
        public string CODCONCEPTO { get; set; }
        /// <summary>
        /// FECHAFIN is nullable, so a null stays distinct from DateTime.MinValue, the default that
        /// FECHAINI and FECHARADICACION take when unset.
        /// </summary>
        public DateTime? FECHAFIN { get; set; }
        public decimal VALOR { get; set; }
        public decimal ORIGEN { get; set; }
        public decimal DETORIGEN { get; set; }
        /// <summary>
        /// VALORTOTAL and VALORACUMULADO are nullable, unlike VALOR, which defaults to zero.
        /// </summary>
        public decimal? VALORTOTAL { get; set; }
        public decimal? VALORACUMULADO { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public string ESTADO { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public decimal? SECUENCIANOVPERIODICA { get; set; }
        public string OBS { get; set; }
        public DateTime FECHARADICACION { get; set; }
        public string INTERVENIDO { get; set; }
        public string CODIGOPROCESO { get; set; }
        public decimal? CODTERCEROINTERVENCION { get; set; }
    }
}
