/*
 * Holds a position level keyed by a two-character CodCargoNivel, which Cargo_TPP carries, with a
 * name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoNivel_TPP
    {
        [Key]
        [MaxLength(2)]
        public string CodCargoNivel { get; set; }
        [MaxLength(50)]
        public string CargoNivel { get; set; }

    }
}
