using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class NovVinculacion_TPP
    {
        /// <summary>
        /// NUMVINCULACION together with SECUENCIANOVVINCULACION form the key, so each row sharing
        /// NUMVINCULACION is its own entity to the context.
        /// </summary>
        [Key, Column(Order = 0)]
        public decimal NUMVINCULACION { get; set; }
        [Key, Column(Order = 1)]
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
