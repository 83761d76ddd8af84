/*
 * Holds a relationship kind whose key matches Familiar_TPP.CODPARENTESCO, with its name and a SEXO
 * string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Parentesco_TPP
    {
        [Key]
        public decimal CODPARENTESCO { get; set; }
        public string PARENTESCO { get; set; }
        public string SEXO { get; set; }
    }
}
