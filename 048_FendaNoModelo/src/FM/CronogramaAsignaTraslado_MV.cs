using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Same shape as the bonus and Fallo filters. FiltroLista has no initializer and starts null.
    /// </summary>
    public class CronogramaFiltroTraslado_M
    {
        public string CodCronogramaFiltro { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Estado { get; set; }
        public string CodCronogramaAsignar { get; set; }
        public string CodNominaAsignar { get; set; }
        public List<CronogramaItemTraslado_M> FiltroLista { get; set; }
    }

    public class CronogramaItemTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string Cronograma { get; set; }
        public string Estado { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Entidad { get; set; }
    }

    /// <summary>
    /// A chosen row carries only request code, state and employee.
    /// </summary>
    public class CronogramaItemSeleccionadoTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public string Estado { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
