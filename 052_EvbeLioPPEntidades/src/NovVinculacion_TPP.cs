using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class NovVinculacion_TPP
    {
        /// <summary>
        /// NUMVINCULACION alone is the key and SECUENCIANOVVINCULACION is left out, so rows sharing
        /// NUMVINCULACION are one entity to the context.
        /// </summary>
        [Key]
        public decimal NUMVINCULACION { get; set; }
        public decimal SECUENCIANOVVINCULACION { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public String ACTOADMINISTRATIVONUMERO { get; set; }
        public decimal? ORIGEN { get; set; }
        public decimal? DETORIGEN { get; set; }
        public String ESTADO { get; set; }
        public decimal CodSituacionLaboral { get; set; }
    }
}
