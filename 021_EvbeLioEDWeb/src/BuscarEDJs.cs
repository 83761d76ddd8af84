/*
 * Builds the client-side lookup scripts for employee, evaluation, evidence, job position and
 * dependency pickers. Each method passes BuscarJs a table expression, a code column, a description
 * column, a SQL condition and the client ids of the code and description boxes. The BuscarIl
 * methods and the ConPostBack methods choose between the two BuscarJs variants. The returned
 * strings are attached to buttons as onclick handlers, as the user controls do.
 */
#region

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.BD;

#endregion

namespace EvbeLio.ED.Web
{
    public class BuscarEDJs
	{
		public static string BuscarEmpleado_VIPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("Empleado_VIPP", "CodEmpleado", "Empleado", Condicion, ObjCodigo, ObjDescripcion);
		}

		/// <summary>
		/// Lists the other active members of codEmpleado's team: et2 matches every row sharing
		/// et1's codempleadopadre, and the condition excludes codEmpleado itself. For example, if
		/// employees 5 and 7 both have parent 3, passing 5 returns 7.
		/// </summary>
		public static string BuscarEmpleadoEquipoIl(decimal codEmpleado, string ObjCodigo, string ObjDescripcion)
		{
			const string Tablas = "EquipoTrabajo_TEO et1" +
				" INNER JOIN EquipoTrabajo_TEO et2 ON et2.codempleadopadre = et1.codempleadopadre" +
				" INNER JOIN Empleado_VIPP e ON e.codempleado = et2.codempleado";

			string condicion = string.Format("et1.codempleado = {0}", codEmpleado) +
								" AND et1.estado = 'A' AND et2.codempleado <> et1.codempleado AND et2.estado = 'A'";

			return BuscarJs.BuscarIl(Tablas, "e.codempleado", "e.empleado", condicion, ObjCodigo, ObjDescripcion);
		}

        
		public static string BuscarEmpleadoXCodEvaluacionConPostBackIl(string codEvaluacion, string ObjCodigo, string ObjDescripcion)
		{
            // A non-numeric codEvaluacion is not rejected; it leaves 0, so the query filters on
            // ee.codevaluacion = 0.
            decimal dcodEvaluacion = 0;
		    if (Validar.EsNumero(codEvaluacion)) dcodEvaluacion  = System.Convert.ToDecimal(codEvaluacion);

			// Keeps evaluated employees whose state is anything other than 'A'.
			string condicion = string.Format("ee.codevaluacion = {0}", dcodEvaluacion ) +
			                                 		" AND ee.estado <> 'A'";
			const string Tablas =
				"Empleado_VIPP e" +
				" INNER JOIN EvaluacionEmpleado2_TED ee ON ee.codempleado = e.codempleado";

			return BuscarJs.BuscarConPostBackIl(Tablas, "e.codempleado", "e.empleado", condicion, ObjCodigo, ObjDescripcion);


		}

		public static string BuscarEvaluacionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("Evaluacion_TED", "codevaluacion", "evaluacion", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarEvaluacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarConPostBackIl("Evaluacion_TED", "codevaluacion", "evaluacion", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarEvaluacionEvidenciaAporta(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("EvidenciaAporta_TED", "CodEvidenciaAporta", "EvidenciaAporta", Condicion, ObjCodigo, ObjDescripcion);
		}

		public static string BuscarEvaluacionEvidenciaTipo(string Condicion, string ObjCodigo, string ObjDescripcion)
		{
			return BuscarJs.BuscarIl("EvidenciaTipo_TED", "CodEvidenciaTipo", "EvidenciaTipo", Condicion, ObjCodigo, ObjDescripcion);
		}

        public static string BuscarCargoEmpresaXManualConPostBack(Motor motor, string codManualCargo, string objCodigo, string objDescripcion)
		{
			string tablas= "CargoEmpresa_TPP ce";
			// EXISTS keeps positions with at least one attribute row in the given manual, and
			// lists each position once even if it has several such attributes. codManualCargo goes
			// through motor.Sql.Cadena before it is put into the SQL.
			string condicion =
				"EXISTS " +
				"( " +
				"SELECT 1 " +
				"FROM AtributoCargoEmpresa_TEO ace " +
				"WHERE codmanualcargo = "+ motor.Sql.Cadena(codManualCargo) +" " +
				"AND ace.codcargoempresa = ce.codcargoempresa" +
				")";

			const string campos = "ce.codcargoempresa";
			const string descripcion_dato = "ce.cargoempresa";

			return BuscarJs.BuscarConPostBackIl(tablas, campos, descripcion_dato, condicion, objCodigo, objDescripcion);
		}

		public static string BuscarDependenciaXEvaluacionConPostBackIl(string codEvaluacion, string ObjCodigo, string ObjDescripcion)
		{
			decimal dcodEvaluacion = 0;
			if (Validar.EsNumero(codEvaluacion)) dcodEvaluacion = System.Convert.ToDecimal(codEvaluacion);
			// The two LEFT JOINs match a dependency either as the establishment (eed1) or as the
			// sede (eed2) of the evaluation's employees.
			string tablas =
				"Dependencia_TEO d" +
				string.Format(" LEFT JOIN EvalEmpleadoDependencia2_VED eed1 ON eed1.codevaluacion = {0} AND eed1.codestablecimientoeducativo = d.coddependencia", dcodEvaluacion) +
				string.Format(" LEFT JOIN EvalEmpleadoDependencia2_VED eed2 ON eed2.codevaluacion = {0} AND eed2.codsede = d.coddependencia", dcodEvaluacion);

			// Keeps only dependencies matched by at least one of the two joins.
			const string condiciones = "(eed1.coddependencia IS NOT NULL OR eed2.coddependencia IS NOT NULL)";

			// DISTINCT removes repeats when a dependency matches several evaluation rows.
			const string campos = "DISTINCT d.coddependencia";
			const string descripcion_dato = "d.dependencia";

			return BuscarJs.BuscarConPostBackIl(tablas, campos, descripcion_dato, condiciones, ObjCodigo, ObjDescripcion);
		}
	} //Final de la clase   
} //Final del namespace
