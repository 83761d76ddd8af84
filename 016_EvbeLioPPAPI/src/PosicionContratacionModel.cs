/*
 * Hiring position that pairs each code with its text for position, job, unit and state. Everything
 * is Required except the position name and the end date. Dates are strings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class PosicionContratacionModel
    {
        [Required]
        public String CODPOSICION { get; set; }
        /// <summary>
        /// Not Required, so only the position code must be present.
        /// </summary>
        public String POSICION { get; set; }
        [Required]
        public String CODCARGO { get; set; }
        [Required]
        public String CARGO { get; set; }
        [Required]
        public String CODDEPENDENCIA { get; set; }
        [Required]
        public String DEPENDENCIA { get; set; }
        [Required]
        public String CODESTADO { get; set; }
        [Required]
        public String ESTADO { get; set; }
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public String FECHAINI { get; set; }
        /// <summary>
        /// Optional, so an open position can omit its end date.
        /// </summary>
        public String FECHAFIN { get; set; }
    }
}
