/*
 * Maps a row that pairs a string key CODALIASNUMERO with its ALIASNUMERO text.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Entidades
{
    public class AliasNumero_TH
    {
        [Key]
        public string CODALIASNUMERO { get; set; }

        public string ALIASNUMERO { get; set; }
    }
}
