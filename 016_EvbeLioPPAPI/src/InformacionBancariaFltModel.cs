/*
 * Optional employee range, each value capped at 50 characters, with a start and end date as
 * strings whose dd/MM/yyyy default is metadata only.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class InformacionBancariaFltModel
    {
        [MaxLength(50)]
        public String EmpleadoInicial { get; set; }
        [MaxLength(50)]
        public String EmpleadoFinal { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }
    }
}
