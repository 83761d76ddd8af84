/*
 * Reads and writes evaluator data for an employee evaluation through the command object shared by
 * this partial class. ObtenerDatosEvaluador finds the cargo and dependencia an employee had during
 * an evaluation's period. ActualizarEvaluador stores the jefe-inmediato and evaluador codes, cargo
 * and dependencia text on one EvaluacionEmpleado2_TED row. Each method clears the shared command's
 * parameters and replaces its text before running, so calls do not depend on what an earlier call
 * left in it.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    public partial class EvaluacionEmpleado2BD : BaseBD
    {
        /// <summary>
        /// Returns cargoempresa and dependencia from the employee's VinculacionDet_TPP row whose
        /// fechaini is the latest one starting on or before the evaluation's fechafin and ending on
        /// or after its fechaini, or open-ended. If several rows share that fechaini, all of them
        /// come back.
        /// </summary>
        public DataTable ObtenerDatosEvaluador(decimal codEmpleado, decimal codEvaluacion)
        {
            System.Data.DataTable dt = new System.Data.DataTable();
            command.Parameters.Clear();
            // Cargo uses codencargo when set, else codcargoempresa. Dependencia prefers the
            // encargo dependency, which is a LEFT JOIN and may be missing. Each dependency code is
            // first replaced by DependenciaGobiernaXTipo_FREO(code, 4) when that result is not
            // null. Evaluacion_TED is joined only to supply fechaini and fechafin for the period
            // test.
            command.CommandText = "SELECT ce.cargoempresa, " +
                " CASE WHEN de.dependencia IS NOT NULL THEN de.dependencia ELSE d.dependencia END dependencia " +
                " FROM VinculacionDet_TPP vd " +
                " INNER JOIN Vinculacion_TPP v ON v.numvinculacion = vd.numvinculacion" +                
                " INNER JOIN Evaluacion_TED e ON e.codevaluacion = " + codEvaluacion + 
                " INNER JOIN CargoEmpresa_TPP ce ON ce.codcargoempresa = CASE WHEN vd.codencargo IS NOT NULL THEN vd.codencargo ELSE vd.codcargoempresa END" +
                " INNER JOIN Dependencia_TEO d ON d.coddependencia = CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependencia, 4) ELSE vd.coddependencia END" +
                " LEFT JOIN Dependencia_TEO de ON de.coddependencia = CASE WHEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) IS NOT NULL THEN " + Motor.Sql.Owner() + "DependenciaGobiernaXTipo_FREO(vd.coddependenciaencargo, 4) ELSE vd.coddependenciaencargo END" +
                " WHERE v.codvinculacionestado = 1 AND vd.tiporeg IN (1, 2) AND vd.fechaini IS NOT NULL AND vd.fechaini = " +
                " ( " +
                "  SELECT MAX(vd2.fechaini) FROM VinculacionDet_TPP vd2 " +
                "  WHERE vd2.codempleado = vd.codempleado " +
                "  AND vd2.fechaini <= e.fechafin " +
                "  AND (vd2.fechafin >= e.fechaini OR vd2.fechafin IS NULL) " +
                " )" +
                " AND vd.codempleado = " + codEmpleado + "";           
            Motor.CargarDatos(dt, command);

            return dt;
        }

        /// <summary>
        /// Overwrites the six jefe-inmediato and evaluador columns of the row keyed by
        /// codevaluacion, codempleado and secuencia. Text values pass through Motor.Sql.Cadena, and
        /// the decimal codes are concatenated into the statement as they are.
        /// </summary>
        public void ActualizarEvaluador(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codJefeInmediato, string cargoJefeInmediato,
                                       string dependenciaJefeInmediato, decimal codEvaluador, string cargoEvaluador, string dependenciaEvaluador)
        {
            // Any parameters left by an earlier use of the shared command are removed, since this
            // statement uses none.
            command.Parameters.Clear();

            command.CommandText = "UPDATE EvaluacionEmpleado2_TED SET" +
                                    " codempleadojefeinmediato = " + codJefeInmediato + 
                                    ", empleojefeinmediato = " + Motor.Sql.Cadena(cargoJefeInmediato) + 
                                    ", areajefeinmediato = " + Motor.Sql.Cadena(dependenciaJefeInmediato) + 
                                    ", codempleadoevaluador = " + codEvaluador + 
                                    ", empleoevaluador = " + Motor.Sql.Cadena(cargoEvaluador) + 
                                    ", areaevaluador = " + Motor.Sql.Cadena(dependenciaEvaluador) +
                                    " WHERE codevaluacion = " + codEvaluacion +
                                    " AND codempleado = " + codEmpleado +
                                    " AND secuencia = " + secuencia;
            Motor.EjecutarNoQuery(command);
        }
    }
}
