/*
 * Employee evaluation models. EvaluacionEmpleado3_MED mirrors a stored evaluation row with
 * uppercase, column-style properties. EvaluacionEmpleado3Filtro and
 * EvaluacionEmpleado3FiltroResultado carry grid search criteria and result rows.
 * EvaluacionEmpleado3ViewModel wraps the row with display text and change data.
 * EmpleadoInformacionLaboral returns an employee's job data with a validity flag and a message.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionEmpleado3_MED
    {
        public decimal CODEVALUACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal SECUENCIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        /// <summary>
        /// The motive and evaluator codes are nullable, so a row can lack them. FECHAINI, FECHAFIN
        /// and FECHACREACION are non-nullable and hold DateTime.MinValue when never set.
        /// </summary>
        public decimal? CODEVALUACIONMOTIVO { get; set; }
        public decimal? CODEVALUADOR { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
        public decimal CODEVALUACIONESTADO { get; set; }
        public DateTime FECHACREACION { get; set; }
        /// <summary>
        /// Unlike FECHACREACION, this date is nullable, so a missing modification date stays null
        /// instead of becoming DateTime.MinValue.
        /// </summary>
        public DateTime? FECHAMODIFICACION { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal? CODMOTIVOANULACION { get; set; }
        public string OBSERVACIONESANULACION { get; set; }
        /// <summary>
        /// The evaluator's cargo, grado and dependency are stored as text on the row itself, next
        /// to the nullable evaluator code.
        /// </summary>
        public string CARGOEVALUADOR { get; set; }
        public string GRADOEVALUADOR { get; set; }
        public string CODDEPENDENCIAEVALUADOR { get; set; }
        public string DEPENDENCIAEVALUADOR { get; set; }
    }

    // Dto para la Grilla
    public class EvaluacionEmpleado3Filtro
    {
        /// <summary>
        /// Each criterion is nullable or a string, so any of them can be left unset.
        /// </summary>
        public decimal? CodEvaluacion { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string EmpleadoF { get; set; }
        public decimal? CodEvaluador { get; set; }
        public string EvaluadorF { get; set; }
        public string EvaluacionF { get; set; }
        public decimal? CodEvaluacionEstado { get; set; }
    }

    // Dto para la Encabezado
    public class EvaluacionEmpleado3FiltroResultado
    {
        public decimal CodEvaluacion { get; set; }
        public string Evaluacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        /// <summary>
        /// Nullable like CODEVALUADOR on the row, so a result row can have no evaluator.
        /// </summary>
        public decimal? CodEvaluador { get; set; }
        public string Evaluador { get; set; }
        public decimal CodEvaluacionEstado { get; set; }
        public string EvaluacionEstado { get; set; }

        /// <summary>
        /// Together with CodEvaluacion and CodEmpleado, Secuencia gives the same three identifying
        /// fields that lead the row type.
        /// </summary>
        public decimal Secuencia { get; set; }
        public decimal CodEvaluacionClase { get; set; }
        public decimal CodEvaluacionTipo { get; set; }
    }

    //Modelo para la evaluacion
    public class EvaluacionEmpleado3ViewModel
    {
        /// <summary>
        /// The wrapped row is null unless assigned, because the view model does not create it.
        /// </summary>
        public EvaluacionEmpleado3_MED EvaluacionEmpleado3_MED { get; set; }

        /// <summary>
        /// Nullable, so an evaluation without a current evaluator can be represented.
        /// </summary>
        public decimal? CodEvaluadorActual { get; set; }
        public decimal CodMotivoCambio { get; set; }
        /// <summary>
        /// Non-nullable, so it reads DateTime.MinValue if never set.
        /// </summary>
        public DateTime FechaCambio { get; set; }

        public string Evaluacion { get; set; }
        public string Empleado { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public string EvaluacionMotivo { get; set; }
        public string Evaluador { get; set; }
        public string CargoEmpresaEvaluador { get; set; }
        public string GradoEvaluador { get; set; }
        public string CodDependenciaEvaluador { get; set; }
        public string DependenciaEvaluador { get; set; }
        public decimal CodEvaluacionEstado { get; set; }
        public string EvaluacionEstado { get; set; }
        public string ConsolidadoLaboral1 { get; set; }
        public string ConsolidadoLaboral2 { get; set; }
        public string ConsolidadoComportamental1 { get; set; }
        public string ConsolidadoComportamental2 { get; set; }
        public string HistorialCambios { get; set; }
    }

    //Infolaboral del empleado
    public class EmpleadoInformacionLaboral
    {
        public string Empleado { get; set; }   
        public decimal NumVinculacion { get; set; }
        public decimal VinculacionDet { get; set; }
        public string CargoEmpresa { get; set; }
        public string Grado { get; set; }
        public string Dependencia { get; set; }
        public string FechaIni { get; set; }
        public string FechaFin { get; set; } 
        public decimal CodEvaluacionMotivo { get; set; }
        public string EvaluacionMotivo { get; set; }

        /// <summary>
        /// Valido is an int flag read together with Mensaje. The values it takes are decided by
        /// whatever fills the object.
        /// </summary>
        public int Valido { get; set; }
        public string Mensaje { get; set; }
    }

}
