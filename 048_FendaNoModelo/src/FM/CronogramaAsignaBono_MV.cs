/*
 * Shapes a filter-and-select exchange for assigning cronogramas. CronogramaFiltroBono_M carries
 * the filter inputs, the cronograma and nomina codes to assign, and the matching rows.
 * CronogramaItemSeleccionadoBono_M carries only the key fields of a chosen row. The Fallo classes
 * declare the same members as the Bono classes, but as separate types.
 */
using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class CronogramaFiltroBono_M
    {
        public string CodCronogramaFiltro { get; set; }
        /// <summary>
        /// Nullable, so a filter can leave the employee unset rather than passing 0 as a code.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public string Estado { get; set; }
        public string CodCronogramaAsignar { get; set; }
        public string CodNominaAsignar { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until the code that fills the filter assigns a list.
        /// </summary>
        public List<CronogramaItemBono_M> FiltroLista { get; set; }
    }

    public class CronogramaItemBono_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string Cronograma { get; set; }
        public string Estado { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Entidad { get; set; }
    }

    public class CronogramaItemSeleccionadoBono_M
    {
        public decimal CodPrestacion { get; set; }
        public string Estado { get; set; }
        public decimal CodEmpleado { get; set; }
    }

    public class CronogramaFiltroFallo_M
    {
        public string CodCronogramaFiltro { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Estado { get; set; }
        public string CodCronogramaAsignar { get; set; }
        public string CodNominaAsignar { get; set; }
        /// <summary>
        /// Same as the Bono filter: this list is null until assigned.
        /// </summary>
        public List<CronogramaItemFallo_M> FiltroLista { get; set; }
    }

    public class CronogramaItemFallo_M
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string Cronograma { get; set; }
        public string Estado { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string Entidad { get; set; }
    }

    public class CronogramaItemSeleccionadoFallo_M
    {
        public decimal CodPrestacion { get; set; }
        public string Estado { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
