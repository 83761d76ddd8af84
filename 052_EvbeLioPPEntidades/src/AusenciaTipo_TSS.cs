/*
 * Lists an absence type by decimal code, with its AUSENCIATIPO name and a string ACTIVA flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class AusenciaTipo_TSS
    {
        public decimal CODAUSENCIATIPO { get; set; }
        public String AUSENCIATIPO { get; set; }
        public String ACTIVA { get; set; }
    }
}
