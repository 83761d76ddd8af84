/*
 * Holds a retirement cause with a decimal key and its name. Its optional CODCAUSARETIROESTANDAR
 * code stays null when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CausaRetiro_TPP
    {
        [Key]
        public decimal CODCAUSARETIRO { get; set; }
        public String CAUSARETIRO { get; set; }
        public decimal? CODCAUSARETIROESTANDAR { get; set; }
    }


}
