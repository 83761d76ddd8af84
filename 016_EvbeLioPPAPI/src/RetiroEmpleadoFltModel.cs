/*
 * Employee retirement input: decimal employee and cause codes, plus the company start date and
 * retirement date as strings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class RetiroEmpleadoFltModel
    {
      
        /// <summary>
        /// Required on a non-nullable decimal never fails for an omitted value, which binds as 0.
        /// </summary>
        [Required]
        public Decimal CODEMPLEADO { get; set; }

        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public String FECHAINGRESOEMPRESA { get; set; }
        [Required]
         public Decimal CODCAUSARETIRO { get; set; }
        
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public String RETIROFECHA { get; set; }
    }
}
