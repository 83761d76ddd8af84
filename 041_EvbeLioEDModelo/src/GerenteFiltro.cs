/*
 * Manager search models. GerenteFiltro holds nullable criteria, display text and the result list,
 * so one object carries both the form and its grid. GerenteFiltroResultado is one grid row.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class GerenteFiltro
    {
        public decimal? CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public string FechaIni { get; set; }
        public string FechaFin { get; set; }
        public string FechaCierre { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal? CodEvaluador { get; set; }
        public string Evaluador { get; set; }
        public decimal? CodEvaluacionEstado { get; set; }

        /// <summary>
        /// Not initialized, so it is null until a search assigns it.
        /// </summary>
        public List<GerenteFiltroResultado> GerenteFiltroResultadoLista { get; set; }

    }

    public class GerenteFiltroResultado
    {
        public decimal CodEvaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal Secuencia { get; set; }
        public string Empleado { get; set; }
        public decimal? CodEvaluador { get; set; }
        public string Evaluador { get; set; }
        public string EvaluacionEstado { get; set; }
        /// <summary>
        /// The improvement plan and role codes are nullable, so a row may lack either one.
        /// </summary>
        public decimal? CodEvaluacionPlanMejora { get; set; }
        public decimal? CodEvaluacionRol { get; set; }
    }
}
