/*
 * Maps a company-specific position keyed by CodCargoEmpresa, tied by CodCargo to a general
 * position, with a name and a decimal cost.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoEmpresa_TPP
    {
        [Key]
        [MaxLength(10)]
        public string CodCargoEmpresa { get; set; }
        [MaxLength(10)]
        public string CodCargo { get; set; }
        [MaxLength(50)]
        public string CargoEmpresa { get; set; }
        public Decimal Costo { get; set; }
        /// <summary>
        /// Defaults to "N" on a new instance.
        /// </summary>
        [MaxLength(1)]
        public String EsJefeInmediato { get; set; }= "N";



    }
}
