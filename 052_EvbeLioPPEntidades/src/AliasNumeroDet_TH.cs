/*
 * Maps a row keyed by the string CODALIASNUMERO to a pair of CODENTRADA and CODSALIDA codes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Entidades
{
    public class AliasNumeroDet_TH
    {
        [Key]
        public String CODALIASNUMERO { get; set; }

        public String CODENTRADA { get; set; }

        public String CODSALIDA { get; set; }
    }
}
