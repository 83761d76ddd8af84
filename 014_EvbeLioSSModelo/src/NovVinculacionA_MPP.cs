/*
 * Data class for one FECHAINI to FECHAFIN range per NUMVINCULACION and SECUENCIANOVVINCULACION,
 * tagged with a CODVINCULACIONNOVEDAD and a CODSITUACIONLABORAL.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    public class NovVinculacionA_MPP
    {
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIANOVVINCULACION { get; set; }
        /// <summary>
        /// AusenciaSubTipo_MSS also carries this code, but there it is nullable.
        /// </summary>
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public Nullable<DateTime> ACTOADMINISTRATIVOFECHA { get; set; }
        public string ACTOADMINISTRATIVONUMERO { get; set; }
        public decimal ORIGEN { get; set; }
        public decimal DETORIGEN { get; set; }
        public string ESTADO { get; set; }
        public decimal CODSITUACIONLABORAL { get; set; }
    }
}
