/*
 * Update shape for a team assignment. Unlike the create model, FECHAFIN is Required here and
 * ESTADO is optional. There is no parent employee or start date.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class EquipoTrabajoUpdModel
    {
        [Required]
        public String CODEMPLEADO { get; set; }
        public String ESTADO { get; set; }

        [Required]
        [DefaultValue("dd/MM/yyyy")]
        public String FECHAFIN { get; set; }
        [Required]
        public String DESCRIPCION { get; set; }
    }
}
