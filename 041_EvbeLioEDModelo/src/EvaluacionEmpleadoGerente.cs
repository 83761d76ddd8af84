/*
 * Manager evaluation models. EvaluacionEmpleadoGerente groups an evaluation row, its role rows and
 * a comma-separated subordinate list. EvaluacionGerenteViewModel wraps that group with display
 * text and grades, and derives date strings from the nested row. EmpleadoInfoLaboral holds one
 * employee's job data, with codes beside the text.
 */
using System.Collections.Generic;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEmpleadoGerente
    {
        public EvaluacionEmpleado3_MED EvaluacionEmpleado3_MED { get; set; }
        public List<EvaluacionEmpleadoRol_MED> EvaluacionEmpleadoRolLista { get; set; }
        /// <summary>
        /// Subordinates travel as a single comma-separated string rather than a list, so consumers
        /// must split it.
        /// </summary>
        public string SubalternoListaSeparadaPorComa { get; set; }
    }

    public class EvaluacionGerenteViewModel
    {
        public EvaluacionEmpleadoGerente EvaluacionEmpleadoGerente { get; set; }
   
        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string Dependencia { get; set; }
        public string EvaluacionMotivo { get; set; }
        public string Evaluador { get; set; }
        public string EvaluacionEstado { get; set; }
        public string CalificacionCompromisosGerenciales { get; set; }
        public string CalificacionCompromisosComunes { get; set; }
        public string CalificacionValorAgregado { get; set; }
        public string CalificacionTotal { get; set; }
        public string Valoracion { get; set; }
        public string Par { get; set; }
        public string HistorialCambios { get; set; }
        /// <summary>
        /// Valido, DiasEvaluados and the two percentages are whole-number ints. The view model
        /// itself computes none of them.
        /// </summary>
        public int Valido { get; set; }
        public int DiasEvaluados { get; set; }
        public int PorcentajeGerenciales { get; set; }
        public int PorcentajeComunes { get; set; }

        /// <summary>
        /// Read-only. It returns the nested row's FECHAINI as a current-culture short date, or an
        /// empty string when either the wrapper or the row is null.
        /// </summary>
        public string FechaIni {
            get {
                if (this.EvaluacionEmpleadoGerente != null && this.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED != null)
                    return this.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED.FECHAINI.ToShortDateString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same null checks as FechaIni. Because FECHAFIN is non-nullable, a row that
        /// never set it shows DateTime.MinValue formatted, not an empty string.
        /// </summary>
        public string FechaFin
        {
            get
            {
                if (this.EvaluacionEmpleadoGerente != null && this.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED != null)
                    return this.EvaluacionEmpleadoGerente.EvaluacionEmpleado3_MED.FECHAFIN.ToShortDateString();
                else
                    return string.Empty;
            }
        }
    }

    /// <summary>
    /// Job data for one employee, keeping codes (employee, cargo, dependency) next to their display
    /// text.
    /// </summary>
    public class EmpleadoInfoLaboral
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string CodCargoEmpresa { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
    }
}
