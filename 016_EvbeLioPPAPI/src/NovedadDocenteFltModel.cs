/*
 * Optional entity range capped at 50 characters, a novelty date range as strings, and an Employee
 * value with no length cap.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class NovedadDocenteFltModel
    {
        [MaxLength(50)]
        public String EntidadInicial { get; set; }
        [MaxLength(50)]
        public String EntidadFinal { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaNovedadInicio { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaNovedadFinal { get; set; }
        /// <summary>
        /// Unlike the other fields, it has no MaxLength, so any length is accepted.
        /// </summary>
        public String Empleado { get; set; }
    }
}
