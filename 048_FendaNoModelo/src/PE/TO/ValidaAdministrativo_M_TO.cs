/*
 * Holds an employee code with an optional date range and a status string.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class ValidaAdministrativo_M_TO
    {
        public decimal CodEmpleado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Estado { get; set; }
    }
}
