/*
 * Reads and writes rows of EvaluacionInterpretacion_TED through four parameterized commands that
 * are built once in the constructor and reused on every call. Each public method follows the same
 * sequence: build an audit text from its arguments, ask Motor.Seguridad for the operation's letter
 * (I, U, S or D), bind values to the prepared command, run it through Motor, then record the call
 * with Motor.Auditoria.Pista. All commands share one connection obtained from Motor, and update,
 * delete and select address a row by CodEvaluacionInterpretacion.
 */
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
	public class EvaluacionInterpretacionBD : BaseBD
	{
		#region Campos
		EvaluacionInterpretacionDs dsEvaluacionInterpretacion;
		#endregion

		#region Variables
		IDbCommand dcIns, dcUpd, dcDel, dcSel;
		IDbConnection cnBD;
		IDbDataAdapter daDatos;

		IDbCommand dcSelFiltro;
		IDbDataAdapter daFiltro;
		public DataSet dsFiltro;

		#endregion
		#region Procedimientos Internos

		public EvaluacionInterpretacionBD(Motor MotorBD) : base(MotorBD)
		{
			dsEvaluacionInterpretacion = new EvaluacionInterpretacionDs();

			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);

			// The adapter is tied to dcSel, so Seleccionar fills through the select command after
			// binding its key.
			daDatos = Motor.CrearDataAdapter(dcSel);

			// Each CrearParam call returns the placeholder text spliced into the SQL, so values
			// never enter the statement string; ValorParam later binds values to these same names.
			dcIns.CommandText = "Insert into EvaluacionInterpretacion_TED(CodEvaluacion,"+
				"CodEvaluacionInterpretacion,EvaluacionInterpretacion) values("+
				Motor.CrearParam(dcIns, "CodEvaluacion")+","+
				Motor.CrearParam(dcIns, "CodEvaluacionInterpretacion")+","+
				Motor.CrearParam(dcIns, "EvaluacionInterpretacion")+")";
			// CodEvaluacionInterpretacion appears only in the WHERE clause, so Actualizar can move
			// a row to another CodEvaluacion or change its text but never changes its own key.
			dcUpd.CommandText = "Update EvaluacionInterpretacion_TED set CodEvaluacion="+Motor.CrearParam(dcUpd, "CodEvaluacion")+","+
				"EvaluacionInterpretacion="+Motor.CrearParam(dcUpd, "EvaluacionInterpretacion")+
				" where CodEvaluacionInterpretacion="+Motor.CrearParam(dcUpd, "CodEvaluacionInterpretacion");

			dcDel.CommandText = "Delete from EvaluacionInterpretacion_TED " +
				" where CodEvaluacionInterpretacion="+Motor.CrearParam(dcDel, "CodEvaluacionInterpretacion");
			dcSel.CommandText = "Select CodEvaluacion,CodEvaluacionInterpretacion,EvaluacionInterpretacion"+
				" from EvaluacionInterpretacion_TED "+
				" where CodEvaluacionInterpretacion="+Motor.CrearParam(dcSel, "CodEvaluacionInterpretacion");
		}
		#endregion
		#region Procedimientos Externos

		public void Insertar(decimal CodEvaluacion,decimal CodEvaluacionInterpretacion,string EvaluacionInterpretacion)
		{
			// Built before the permission check, so a null EvaluacionInterpretacion throws here
			// from ToString. Example: (3, 12, "Alto") gives " CodEvaluacion=3
			// CodEvaluacionInterpretacion=12 EvaluacionInterpretacion=Alto".
			string isParam = " CodEvaluacion="+CodEvaluacion.ToString()+" CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" EvaluacionInterpretacion="+EvaluacionInterpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacion","I");
			Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcIns, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcIns, "EvaluacionInterpretacion", EvaluacionInterpretacion);
			Motor.EjecutarNoQuery(dcIns);
			// Reached only if the insert call returns; here the audit is keyed by CodEvaluacion,
			// while Seleccionar and Borrar key it by CodEvaluacionInterpretacion.
			Motor.Auditoria.Pista(CodEvaluacion,"ED","EvaluacionInterpretacion","I",isParam);
		}

		public void Actualizar(decimal CodEvaluacion,decimal CodEvaluacionInterpretacion,string EvaluacionInterpretacion)
		{
			string isParam = " CodEvaluacion="+CodEvaluacion.ToString()+" CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" EvaluacionInterpretacion="+EvaluacionInterpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacion","U");
			Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcUpd, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcUpd, "EvaluacionInterpretacion", EvaluacionInterpretacion);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista(CodEvaluacion,"ED","EvaluacionInterpretacion","U",isParam);
		}

		public void Seleccionar(decimal CodEvaluacionInterpretacion)
		{
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacion","S");
			Motor.ValorParam(dcSel, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			// Loads into the private dataset under the table name EvaluacionInterpretacion_TED,
			// using the key bound just above.
			Motor.CargarDatos(dsEvaluacionInterpretacion, daDatos, "EvaluacionInterpretacion_TED");
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacion","S",isParam);
		}

		public void Borrar(decimal CodEvaluacionInterpretacion)
		{
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacion","D");
			Motor.ValorParam(dcDel, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacion","D",isParam);
		}
		#endregion
	}
}
