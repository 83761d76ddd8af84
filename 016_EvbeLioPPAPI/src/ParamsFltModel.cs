/*
 * Every field is Required and capped at 10 characters, so both entity bounds and both dates must
 * be sent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class ParamsFltModel
    {
        [Required]
        [MaxLength(10)]
        public String EntidadInicial { get; set; }
        [Required]
        [MaxLength(10)]
        public String EntidadFinal { get; set; }
        /// <summary>
        /// Ten characters fits dd/MM/yyyy exactly: 2+1+2+1+4 = 10, so a longer date string fails
        /// MaxLength.
        /// </summary>
        [Required]
        [MaxLength(10)]
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [Required]
        [MaxLength(10)]
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }

    }
}
