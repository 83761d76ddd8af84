/*
 * Describes a position with a ten-character key, name, creation date, grade, active flag,
 * classification codes and four free-text profile fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Entidades
{
    public class Cargo_TPP
    {
        [Key]
        [MaxLength(10)]
        public string CodCargo { get; set; }

        [MaxLength(50)]
        public string Cargo { get; set; }

        public DateTime? FechaCreacion { get; set; }

        [MaxLength(2)]
        public string CodCargoNivel { get; set; }

        /// <summary>
        /// CargoNivel and CargoClase are virtual navigation properties bound by name to
        /// CodCargoNivel and CodCargoClase, so EF proxies can load them on first access.
        /// </summary>
        [ForeignKey("CodCargoNivel")]
        public virtual CargoNivel_TPP CargoNivel { get; set; }

        [MaxLength(3)]
        public string Grado { get; set; }

        [MaxLength(1)]
        public String Activo { get; set; }

        [MaxLength(2)]
        public String CodCargoClase { get; set; }

        [ForeignKey("CodCargoClase")]
        public virtual CargoClase_TPP CargoClase { get; set; }

        /// <summary>
        /// CodCargoTipo has no navigation property here, so its CargoTipo_TPP row is looked up by
        /// code alone.
        /// </summary>
        [MaxLength(2)]
        public String CodCargoTipo { get; set; }

        [MaxLength(10)]
        public String CodCargoOficial { get; set; }

        [MaxLength(3)]
        public String CodCargoEstandar { get; set; } = "0";

        public string TipoRendicionCuentas { get; set; }

        public string ResumenCargoLaboral { get; set; }

        public string TituloObtener { get; set; }

        public string OrganismosGestionMunicipal { get; set; }
    }
}
