/*
 * Plain data holder for a concept added over a date range for one employee, with value and code as
 * strings, plus the entity and user that added it.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ConceptosAgregados
    {
        public DateTime FechaDesde { get; set; }
        public DateTime FechaHasta { get; set; }
        public string Concepto { get; set; }
        public string CodConcepto { get; set; }
        public string Valor { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Entidad { get; set; }
        public string Usuario { get; set; }
    }
}
