/*
 * Holds one record keyed by NUMVINCULACION and SECUENCIANOVPERIODICA, with a concept code, dates,
 * a string ESTADO, origin codes, amounts and administrative-act data. It has no behaviour, and its
 * field types decide how unset values read.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class NovPeriodica_MCL
    {
        public decimal NUMVINCULACION { get; set; }

        public string CODCONCEPTO { get; set; }

        /// <summary>
        /// FECHARADICACION and FECHAINI are non-nullable, so an unset value reads as
        /// DateTime.MinValue; the other dates here are nullable and stay null.
        /// </summary>
        public DateTime FECHARADICACION { get; set; }

        public DateTime FECHAINI { get; set; }

        public string ESTADO { get; set; }

        public decimal DETORIGEN { get; set; }

        public decimal ORIGEN { get; set; }

        public decimal VALOR { get; set; }

        public decimal SECUENCIANOVPERIODICA { get; set; }

        public string ACTOADMINISTRATIVONUMERO { get; set; }

        public string OBS { get; set; }

        public string INTERVENIDO { get; set; }

        public string CODIGOPROCESO { get; set; }

        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }

        public decimal? CODACTOADMINISTRATIVO { get; set; }

        public DateTime? FECHACREACION { get; set; }


        /// <summary>
        /// VALORACUMULADO and VALORTOTAL are nullable while VALOR is not. An unset running or total
        /// amount is null, but an unset VALOR reads as 0.
        /// </summary>
        public decimal? VALORACUMULADO { get; set; }

        public decimal? VALORTOTAL { get; set; }

        /// <summary>
        /// FECHAFIN may be null while FECHAINI always holds a value, and no ordering between them
        /// is enforced.
        /// </summary>
        public DateTime? FECHAFIN { get; set; }

        public decimal? CODTERCEROINTERVENCION { get; set; }

        public decimal? CODJUZGADO { get; set; }

        public string NUMERORADICADOTERMINACION { get; set; }

        public decimal? CODNOVEDAD { get; set; }
    }
}
