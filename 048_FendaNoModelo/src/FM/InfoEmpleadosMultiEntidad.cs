/*
 * One CodEmpleado with a list of decimal entity codes that is null until assigned.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class InfoEmpleadosMultiEntidad
    {
        public decimal CodEmpleado { get; set; }
        public List<decimal> Entidades { get; set; } 
    }
}
