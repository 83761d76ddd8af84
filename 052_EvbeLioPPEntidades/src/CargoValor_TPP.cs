/*
 * Stores pay values of a position over a FechaIni to FechaFin period, each property mapped to an
 * upper-case column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class CargoValor_TPP
    {
        [Key]
        [Column("CODCARGO")]
        public String CodCargo { get; set; }
        [Column("FECHAINI")]
        public DateTime? FechaIni { get; set; }
        [Column("FECHAFIN")]
        public DateTime? FechaFin { get; set; }
        [Column("BASICO")]
        public decimal Basico { get; set; }
        [Column("BASICOANT")]
        public decimal BasicoAnt { get; set; }
        [Column("GRADO")]
        public String Grado { get; set; }
        [Column("CODESQUEMA")]
        public decimal CodeEsquema { get; set; }

        /// <summary>
        /// CodCargo is both the key and the foreign key, so each row matches one Cargo_TPP. A
        /// context also keeps one value row per position code.
        /// </summary>
        [ForeignKey("CodCargo")]
        public Cargo_TPP CargoTpp { get; set; }
    }
}
