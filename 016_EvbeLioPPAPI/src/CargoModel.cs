/*
 * Position record whose code, name, Activo flag and standard code are Required. Level, class and
 * type are referenced by short codes of at most two characters. FechaCreacion is carried as a
 * string, not a DateTime.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class CargoModel
    {
        [Required]
        [MaxLength(10)]
        public String CodCargo { get; set; }
        [Required]
        [MaxLength(50)]
        public String Cargo { get; set; }
        /// <summary>
        /// DefaultValueAttribute is only metadata, such as a hint for documentation tools: it does
        /// not assign the string, so the property stays null unless a value is sent.
        /// </summary>
        [DefaultValue("dd/MM/yyyy")]
        public string FechaCreacion { get; set; }
        [MaxLength(2)]
        public String CodCargoNivel { get; set; }
        [MaxLength(3)]
        public string Grado { get; set; }
        [Required]
        [MaxLength(1)]
        public String Activo { get; set; }
        [MaxLength(2)]
        public String CodCargoClase { get; set; }
        [MaxLength(2)]
        public String CodCargoTipo { get; set; }
        [MaxLength(10)]
        public String CodCargoOficial { get; set; }
        /// <summary>
        /// The "0" initializer stays in place when the client omits the field, so Required passes
        /// in that case.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public String CodCargoEstandar { get; set; } = "0";

    }
}
