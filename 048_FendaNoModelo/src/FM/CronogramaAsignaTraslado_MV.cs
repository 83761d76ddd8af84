/*
 * Shapes the filter and result rows for assigning cronogramas in the Traslado flow, plus the key
 * fields of a selected row. The filter adds search fields such as Cedula, NroFud,
 * NumeroPrestacion, Mes and Año, and each result row carries the same fields back.
 */
using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class CronogramaFiltroTraslado_M
    {
        public string CodCronogramaFiltro { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Estado { get; set; }
        public string CodCronogramaAsignar { get; set; }
        public string CodNominaAsignar { get; set; }
        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<CronogramaItemTraslado_M> FiltroLista { get; set; }
        public string Cedula { get; set; }
        public string NroFud { get; set; }
        public string NombreCompleto { get; set; }
        public string NumeroPrestacion { get; set; }
        /// <summary>
        /// Non-nullable, so an unset CodTipoPrestacion, CodOficina, Mes or Año is 0, and an unset
        /// Pagado or Devuelto is false; a reader cannot tell unset from 0 or false.
        /// </summary>
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodOficina { get; set; }
        public int Mes { get; set; }
        public int Año { get; set; }
        public bool Pagado { get; set; }
        public bool Devuelto { get; set; }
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
        public string Cedula { get; set; }
        public string NroFud { get; set; }
        public string NombreCompleto { get; set; }
        public string NumeroPrestacion { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public decimal CodOficina { get; set; }
        public int Mes { get; set; }
        public int Año { get; set; }
        /// <summary>
        /// CODESTADOPAGO is an int, unlike the decimal codes elsewhere in the row.
        /// </summary>
        public int CODESTADOPAGO { get; set; }
    }

    public class CronogramaItemSeleccionadoTraslado_M
    {
        public decimal CodPrestacion { get; set; }
        public string Estado { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
