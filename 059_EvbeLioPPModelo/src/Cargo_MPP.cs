/*
 * Holds one position row: a string code and name, level, grade, active flag, class, type, official
 * and standard codes, and an optional creation date.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class Cargo_MPP
    {
        public string CODCARGO { get; set; }

        public string CARGO { get; set; }

        public DateTime? FECHACREACION { get; set; }

        public string CODCARGONIVEL { get; set; }

        public string GRADO { get; set; }

        /// <summary>
        /// ACTIVO is held as a string, not a bool.
        /// </summary>
        public string ACTIVO { get; set; }

        public string CODCARGOCLASE { get; set; }

        public string CODCARGOTIPO { get; set; }

        public string CODCARGOOFICIAL { get; set; }

        public string CODCARGOESTANDAR { get; set; }
    }
}
