/*
 * Describes an organizational unit keyed by string CODDEPENDENCIA. It is placed in a tree by
 * CODPADRE, a code of the same string type, with NIVEL and a one-character ESGRUPO. It belongs to
 * a CODESTRUCTURA and may name a responsible employee.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Dependencia_TEO
    {
        
        [Key]
        public string CODDEPENDENCIA { get; set; }
        public string DEPENDENCIA { get; set; }
        public string CODPADRE { get; set; }
        public decimal NIVEL { get; set; }
        [MaxLength(1)]
        public String ESGRUPO { get; set; }
        public String CODESTRUCTURA { get; set; }
        public decimal CODDEPENDENCIATIPO { get; set; }
        public String ACTIVA { get; set; }
        /// <summary>
        /// FECHAINI cannot be null while FECHAFIN can, so an end date is optional.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public String OBS { get; set; }
        public decimal? CODACTOADMINISTRATIVO { get; set; }
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; }
        public String ACTOADMINISTRATIVONUMERO { get; set; }
        public String CODALTERNO { get; set; }
        public decimal? CODEMPLEADORESPONSABLE { get; set; }


    }
}
