/*
 * Links an employee to a parent employee with a start date and a description, all Required. The
 * end date is optional. Dates travel as strings, and the dd/MM/yyyy default is only metadata.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class EquipoTrabajoModel
    {
        [Required]
        public String CODEMPLEADO { get; set; }
        [Required]
        public String CODEMPLEADOPADRE { get; set; }
        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public String FECHAINICIAL { get; set; }
        /// <summary>
        /// Optional, so an assignment can be created without an end.
        /// </summary>
        [DefaultValue("dd/MM/yyyy")]
        public String FECHAFIN { get; set; }
        [Required]
        public String DESCRIPCION { get; set; }
    }
}
