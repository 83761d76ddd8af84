/*
 * Set of optional fields describing a company position, each string capped by MaxLength when
 * data-annotation validation runs. Activo holds at most one character. FechaCreacion is a nullable
 * DateTime, so an absent date stays null instead of becoming DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class CargoEmpresaFltModel
    {

        [MaxLength(50)]
        public String CargoEmpresa { get; set; }
        [MaxLength(50)]
        public String Cargo { get; set; }
        /// <summary>
        /// Left null when no creation date is supplied, so the date can be told apart from one that
        /// was set.
        /// </summary>
        public Nullable<DateTime> FechaCreacion { get; set; }
        [MaxLength(50)]
        public String CargoNivel { get; set; }
        [MaxLength(3)]
        public string Grado { get; set; }
        [MaxLength(1)]
        public String Activo { get; set; }
        [MaxLength(30)]
        public String CargoClase { get; set; }
        [MaxLength(30)]
        public String CargoTipo { get; set; }
        [MaxLength(10)]
        public String CodCargoOficial { get; set; }
        [MaxLength(50)]
        public String CargoEstandar { get; set; }

    }
}
