/*
 * DetalleCambioRol ties one evaluator code to a list of subordinate codes. GerenteEncabezado
 * carries a manager evaluation's header fields, all as strings.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class DetalleCambioRol
    {
        public string CodEvaluador { get; set; }
        /// <summary>
        /// Not initialized, so it is null until a caller assigns a list.
        /// </summary>
        public List<string> CodSubAlternos { get; set; }
    }

    public class GerenteEncabezado
    {
        public string CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        /// <summary>
        /// The dates are kept as text, so any parsing or comparison is left to the consumer.
        /// </summary>
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }
        public string CodEvaluador { get; set; }
        public string Evaluador { get; set; }
        public string EvaluacionEstado { get; set; }
        public string CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public string CargoEmpresa { get; set; }
        public string Dependencia { get; set; }
    }
}
