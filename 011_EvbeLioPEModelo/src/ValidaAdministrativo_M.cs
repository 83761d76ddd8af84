/*
 * Holds an employee code, an optional date range and a state text.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class ValidaAdministrativo_M
    {
        public decimal CodEmpleado { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Estado { get; set; }
    }
}
