/*
 * Describes a standard position with a three-character key and a name, classified by class, type
 * and level codes of two characters each.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoEstandar_TPP
    {
        [Key]
        [MaxLength(3)]
        public string CodCargoEstandar { get; set; }
        [MaxLength(50)]
        public string CargoEstandar { get; set; }
        [MaxLength(2)]
        [ForeignKey("CargoClase_TPP")]
        public String CodCargoClase { get; set; }

        [MaxLength(2)]
        [ForeignKey("CargoTipo_TPP")]
        public String CodCargoTipo { get; set; }

        /// <summary>
        /// Starts as "0" on a new instance, so it is not null unless set so.
        /// </summary>
        [MaxLength(2)]
        [ForeignKey("CargoNivel_TPP")]
        public String CodCargoNivel { get; set; } = "0";

    }
}
