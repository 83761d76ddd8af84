/*
 * Employee code plus a date range, with each date string capped at 10 characters.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class EmpleadoReritoFltModel
    {
        /// <summary>
        /// Nullable, so leaving out the employee code gives null rather than 0.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// Ten characters fits dd/MM/yyyy exactly: 2+1+2+1+4 = 10.
        /// </summary>
        [MaxLength(10)]
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [MaxLength(10)]
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }
    }
}
