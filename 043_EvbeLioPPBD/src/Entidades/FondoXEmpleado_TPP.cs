/*
 * Plain row linking an employee to a fund by CODFONDO and CODFONDOTIPO, with NOVEDADTIPO and three
 * dates.
 */
using System;

namespace EvbeLio.PP.BD.Entidades
{
    public class FondoXEmpleado_TPP
    {
        public string TERCERO { get; set; }
        public int NOVEDADTIPO { get; set; }
        public string FONDOTIPO { get; set; }
        /// <summary>
        /// These dates are not nullable, so any left unset read as DateTime.MinValue.
        /// </summary>
        public DateTime FECHAEFECTIVA { get; set; }
        public DateTime FECHADESAFILIACION { get; set; }
        public DateTime FECHAAFILIACION { get; set; }
        public string EMPLEADO { get; set; }
        public int CODFONDOTIPO { get; set; }
        public int CODFONDO { get; set; }
        public int CODEMPLEADO { get; set; }
    }
}
