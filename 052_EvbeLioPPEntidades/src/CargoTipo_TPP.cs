/*
 * Holds a position type: a two-character CodCargoTipo key and a name of at most 30 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoTipo_TPP
    {
        [Key]
        [MaxLength(2)]
        public string CodCargoTipo { get; set; }
        [MaxLength(30)]
        public string CargoTipo { get; set; }
    }
}
