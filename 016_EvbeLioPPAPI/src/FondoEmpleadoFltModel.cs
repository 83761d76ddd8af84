/*
 * Optional range of two employee values, each capped at 50 characters, plus a novelty type and a
 * start and end date as strings. The dd/MM/yyyy defaults are metadata and do not set the dates.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class FondoEmpleadoFltModel
    {
        [MaxLength(50)]
        public String EmpleadoInicial { get; set; }
        [MaxLength(50)]
        public String EmpleadoFinal { get; set; }
        [MaxLength(50)]
        public String NovedadTipo { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }
    }
}
