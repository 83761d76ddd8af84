/*
 * Holds a position class: a two-character key CodCargoClase and a name of at most 30 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoClase_TPP
    {
        [Key]
        [MaxLength(2)]
        public string CodCargoClase { get; set; }
        [MaxLength(30)]
        public string CargoClase { get; set; }
    }
}
