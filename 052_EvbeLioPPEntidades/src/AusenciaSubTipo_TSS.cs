/*
 * Describes an absence subtype nested under a CODAUSENCIATIPO, with its name, an ACTIVA flag, an
 * OPCIONES number, and the CODCONCEPTO and CODVINCULACIONNOVEDAD codes it carries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class AusenciaSubTipo_TSS
    {
        public decimal CODAUSENCIATIPO { get; set; }
        public decimal CODAUSENCIASUBTIPO { get; set; }
        public String AUSENCIASUBTIPO { get; set; }
        public String ACTIVA { get; set; }
        public decimal OPCIONES { get; set; }
        public String CODCONCEPTO { get; set; }
        public decimal CODVINCULACIONNOVEDAD { get; set; }
    }
}
