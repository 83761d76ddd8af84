/*
 * Holds one dated entry for a NUMVINCULACION, numbered by SECUENCIANOVVINCULACION. It carries
 * CODVINCULACIONNOVEDAD and CODSITUACIONLABORAL codes, an optional end date and optional
 * administrative-act fields.
 */
using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    public class NovVinculacion_MPP
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIANOVVINCULACION { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        /// <summary>
        /// ORIGEN and DETORIGEN are nullable here but non-nullable in NovPeriodica_MCL, so copying
        /// them across needs a null check.
        /// </summary>
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public string ESTADO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
    }
}
