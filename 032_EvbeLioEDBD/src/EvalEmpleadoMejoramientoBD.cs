/*
 * Reads and writes improvement plan rows in planmejoramiento_ted, keyed by evaluation, employee,
 * commitment, sequence and plan number. The constructor builds one prepared command per operation
 * on a single shared connection, with parameter placeholders spliced into the SQL text. Each
 * public data method fills its command's named parameters through ValorParam and hands the command
 * to Motor to run or load. Two lookups build their SQL as plain text at call time: one reads a
 * motive code from EVALUACIONEMPLEADO2_TED, and one computes the next plan number for a commitment
 * entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
	public class EvalEmpleadoMejoramientoBD : BaseBD
	{
		/// <summary>
		/// Typed dataset whose PLANMEJORAMIENTO_TED table is handed out by the
		/// GetDataSourceEvalEmpleadoMejoramientoCompromiso property.
		/// </summary>
		private EvalEmpleadoMejoramientoFiltroDs dsEvalEmpleadoMejoramientoFiltro;
		/// <summary>
		/// Each command is created once and reused. Every call overwrites the parameter values left
		/// by the previous call.
		/// </summary>
		private System.Data.IDbCommand dcIns;
		private System.Data.IDbCommand dcUpd;
		private System.Data.IDbCommand dcDel;
		/// <summary>
		/// Selects by four key columns, so it returns every plan number stored for one commitment
		/// entry.
		/// </summary>
		private System.Data.IDbCommand dcSel;
		/// <summary>
		/// Selects by the same four key columns plus CODPLANMEJORAMIENTO.
		/// </summary>
		private System.Data.IDbCommand dcSel2;
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// Adapter built over dcSel2.
		/// </summary>
		private System.Data.IDbDataAdapter daFiltro;
		System.Data.DataSet dsFiltro = new DataSet();
		/// <summary>
		/// Holds the value returned by EjecutarNoQuery for the most recent insert.
		/// </summary>
		private int resultado;

		/// <summary>
		/// The commands must exist before their CommandText is built. Each CrearParam call takes
		/// the command it belongs to and returns the placeholder text that is inserted into that
		/// command's SQL.
		/// </summary>
		public EvalEmpleadoMejoramientoBD(Motor MotorBD) : base(MotorBD)
		{
			dsEvalEmpleadoMejoramientoFiltro = new EvalEmpleadoMejoramientoFiltroDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSel2 = Motor.CrearCommand(cnBD);
			daFiltro = Motor.CrearDataAdapter(dcSel2);

			// The column list and the VALUES list follow the same order. FechaInclusion is
			// declared as DbType.Date, which carries a date without a time of day.
			dcIns.CommandText = " insert into planmejoramiento_ted (CODEVALUACION, CODCOMPROMISO, CODEMPLEADO, SECUENCIA, ASPECTOSACORREGIR, ACCIONMEJORAMIENTO, CODEVALUACIONMOTIVO, OBSERVACIONES, FECHAINCLUSION, CODPLANMEJORAMIENTO) values ( " +  Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodCompromiso") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "AspectosACorregir") + "," + Motor.CrearParam(dcIns, "AccionMejoramiento") + "," + Motor.CrearParam(dcIns, "CodEvaluacionMotivo") + "," + Motor.CrearParam(dcIns, "Observaciones") + "," + Motor.CrearParam(dcIns, "FechaInclusion", System.Data.DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "CodPlanMejoramiento") + ")";
			// Rewrites only the two text columns, OBSERVACIONES and FECHAINCLUSION.
			// CODEVALUACIONMOTIVO and the five key columns in the WHERE clause keep their stored
			// values.
			dcUpd.CommandText = "  update planmejoramiento_ted set  ASPECTOSACORREGIR = " + Motor.CrearParam(dcUpd, "AspectosACorregir") + ", ACCIONMEJORAMIENTO = " + Motor.CrearParam(dcUpd, "AccionMejoramiento") + ", OBSERVACIONES = " + Motor.CrearParam(dcUpd, "Observaciones") + ", FECHAINCLUSION = " + Motor.CrearParam(dcUpd, "FechaInclusion", System.Data.DbType.Date, 0) + " where  CODEVALUACION = " + Motor.CrearParam(dcUpd, "CodEvaluacion") + " and CODEMPLEADO= " + Motor.CrearParam(dcUpd, "CodEmpleado") + " and CODCOMPROMISO = " + Motor.CrearParam(dcUpd, "CodCompromiso") + " and SECUENCIA = " + Motor.CrearParam(dcUpd, "Secuencia") + " and CODPLANMEJORAMIENTO = " + Motor.CrearParam(dcUpd, "CodPlanMejoramiento");
			// Removes only the row that matches all five key columns, so other plans under the
			// same commitment entry stay in place.
			dcDel.CommandText = " delete planmejoramiento_ted where  CODEVALUACION = " + Motor.CrearParam(dcDel, "CodEvaluacion") + " and CODEMPLEADO= " + Motor.CrearParam(dcDel, "CodEmpleado") + " and CODCOMPROMISO = " + Motor.CrearParam(dcDel, "CodCompromiso") + " and SECUENCIA = " + Motor.CrearParam(dcDel, "Secuencia") + " and CODPLANMEJORAMIENTO = " + Motor.CrearParam(dcDel, "CodPlanMejoramiento");
			dcSel.CommandText = " select CODEVALUACION, CODEMPLEADO, CODCOMPROMISO, SECUENCIA, ASPECTOSACORREGIR, ACCIONMEJORAMIENTO, CODEVALUACIONMOTIVO, OBSERVACIONES, FECHAINCLUSION, CODPLANMEJORAMIENTO from planmejoramiento_ted where CODEVALUACION = " + Motor.CrearParam(dcSel, "CodEvaluacion") + " and CODEMPLEADO= " + Motor.CrearParam(dcSel, "CodEmpleado") + " and CODCOMPROMISO = " + Motor.CrearParam(dcSel, "CodCompromiso") + " and SECUENCIA = " + Motor.CrearParam(dcSel, "Secuencia");
			dcSel2.CommandText = " select CODEVALUACION, CODEMPLEADO, CODCOMPROMISO, SECUENCIA, ASPECTOSACORREGIR, ACCIONMEJORAMIENTO, CODEVALUACIONMOTIVO, OBSERVACIONES, FECHAINCLUSION, CODPLANMEJORAMIENTO from planmejoramiento_ted where CODEVALUACION = " + Motor.CrearParam(dcSel2, "CodEvaluacion") + " and CODEMPLEADO= " + Motor.CrearParam(dcSel2, "CodEmpleado") + " and CODCOMPROMISO = " + Motor.CrearParam(dcSel2, "CodCompromiso") + " and SECUENCIA = " + Motor.CrearParam(dcSel2, "Secuencia") + " and CODPLANMEJORAMIENTO = " + Motor.CrearParam(dcSel2, "CodPlanMejoramiento");
		}

		/// <summary>
		/// When disposing is true, the connection and the insert, update and delete commands are
		/// disposed. In both cases those four fields are set to null before the base class runs its
		/// own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{	
				cnBD.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();		
			}
			cnBD = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;				
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns every plan for the given evaluation, employee, commitment and sequence. For
		/// example, if plans 1, 2 and 3 are stored, all three rows come back.
		/// </summary>
		public System.Data.DataTable Seleccionar(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia)
		{
			Motor.ValorParam(dcSel, "CodEvaluacion", dCodEvaluacion);
			Motor.ValorParam(dcSel, "CodEmpleado", dCodEmpleado);
			Motor.ValorParam(dcSel, "CodCompromiso", dCodCompromiso);
			Motor.ValorParam(dcSel, "Secuencia", dSecuencia);
			return Motor.CargarDatos(dcSel);
		}

		/// <summary>
		/// Adds the plan number to the four keys used by Seleccionar, so the result is limited to
		/// that one plan.
		/// </summary>
		public System.Data.DataTable SeleccionarFiltro(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia, decimal dCodPlanMejoramiento)
		{
			Motor.ValorParam(dcSel2, "CodEvaluacion", dCodEvaluacion);
			Motor.ValorParam(dcSel2, "CodEmpleado", dCodEmpleado);
			Motor.ValorParam(dcSel2, "CodCompromiso", dCodCompromiso);
			Motor.ValorParam(dcSel2, "Secuencia", dSecuencia);
			Motor.ValorParam(dcSel2, "CodPlanMejoramiento", dCodPlanMejoramiento);
			return Motor.CargarDatos(dcSel2);
		}

		public System.Data.DataTable GetDataSourceEvalEmpleadoMejoramientoCompromiso
		{ 
			get
			{
				return dsEvalEmpleadoMejoramientoFiltro.Tables["PLANMEJORAMIENTO_TED"];
			}
		}

		/// <summary>
		/// All five values must match a stored row for anything to be deleted.
		/// </summary>
		public void Borrar(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia, decimal dCodPlanMejoramiento)
		{
			Motor.ValorParam(dcDel, "CodEvaluacion", dCodEvaluacion);
			Motor.ValorParam(dcDel, "CodEmpleado", dCodEmpleado);
			Motor.ValorParam(dcDel, "CodCompromiso", dCodCompromiso);
			Motor.ValorParam(dcDel, "Secuencia", dSecuencia);
			Motor.ValorParam(dcDel, "CodPlanMejoramiento", dCodPlanMejoramiento);
			Motor.EjecutarNoQuery(dcDel);
		}

		/// <summary>
		/// The caller supplies the plan number. Get_CodigoPlanMejoramiento gives the next unused
		/// one for the same evaluation, employee, sequence and commitment. Parameters are bound by
		/// name, so the order of the ValorParam calls does not need to match the column order.
		/// </summary>
		public void Insertar(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia, string sAspectosACorregir, string sAccionMejoramiento, decimal dCodEvaluacionMotivo, string sObservaciones, System.DateTime dtFechaInclusion, decimal dCodPlanMejoramiento)
		{
			Motor.ValorParam(dcIns, "CodEvaluacion", dCodEvaluacion);
			Motor.ValorParam(dcIns, "CodCompromiso", dCodCompromiso);
			Motor.ValorParam(dcIns, "CodEmpleado", dCodEmpleado);
			Motor.ValorParam(dcIns, "Secuencia", dSecuencia);
			Motor.ValorParam(dcIns, "AspectosACorregir", sAspectosACorregir);
			Motor.ValorParam(dcIns, "AccionMejoramiento", sAccionMejoramiento);
			Motor.ValorParam(dcIns, "CodEvaluacionMotivo", dCodEvaluacionMotivo);
			Motor.ValorParam(dcIns, "Observaciones", sObservaciones);
			Motor.ValorParam(dcIns, "FechaInclusion", dtFechaInclusion);
			Motor.ValorParam(dcIns, "CodPlanMejoramiento", dCodPlanMejoramiento);
			resultado = Motor.EjecutarNoQuery(dcIns);
		}

		/// <summary>
		/// Takes no motive code because the UPDATE statement leaves CODEVALUACIONMOTIVO unchanged.
		/// The five key values pick the row and the remaining values replace its contents.
		/// </summary>
		public void Actualizar(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia, string sAspectosACorregir, string sAccionMejoramiento,string sObservaciones, System.DateTime dtFechaInclusion, decimal dCodPlanMejoramiento)
		{
			Motor.ValorParam(dcUpd, "CodEvaluacion", dCodEvaluacion);
			Motor.ValorParam(dcUpd, "CodEmpleado", dCodEmpleado);
			Motor.ValorParam(dcUpd, "CodCompromiso", dCodCompromiso);
			Motor.ValorParam(dcUpd, "AspectosACorregir", sAspectosACorregir);
			Motor.ValorParam(dcUpd, "AccionMejoramiento", sAccionMejoramiento);
			Motor.ValorParam(dcUpd, "Observaciones", sObservaciones);
			Motor.ValorParam(dcUpd, "FechaInclusion", dtFechaInclusion);
			Motor.ValorParam(dcUpd, "Secuencia", dSecuencia);
			Motor.ValorParam(dcUpd, "CodPlanMejoramiento", dCodPlanMejoramiento);
			Motor.EjecutarNoQuery(dcUpd);
		}

		/// <summary>
		/// The key values are written directly into the SQL text with ToString instead of being
		/// bound as parameters. The scalar is turned into text and then parsed. For example, a
		/// stored 5 becomes "5" and then 5m. If the text is not a number, decimal.Parse throws a
		/// FormatException.
		/// </summary>
		public decimal Get_CodEvaluacionMotivo(decimal dCodEvalucion, decimal dCodEmpleado, decimal dSecuencia)
		{
			string sCommandText = "select CODEVALUACIONMOTIVO from EVALUACIONEMPLEADO2_TED where CODEVALUACION = " + dCodEvalucion.ToString() + " and CODEMPLEADO = " + dCodEmpleado.ToString() + " and SECUENCIA = " + dSecuencia.ToString();
			string value = Motor.LeerEscalar(sCommandText, 0).ToString();
			return decimal.Parse(value);
		}

		/// <summary>
		/// The parameters run evaluation, employee, sequence, commitment, which differs from the
		/// evaluation, employee, commitment, sequence order used by the other methods, so callers
		/// must pass them in this order.
		/// </summary>
		public int Get_CodigoPlanMejoramiento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodCompromiso)
		{
			// The next plan number is the highest plan number already stored for this evaluation,
			// employee, sequence and commitment, plus one. With plans 1, 2 and 3 it returns 4; with none it
			// returns 1. MAX skips rows whose CodPlanMejoramiento is null, so those rows are not
			// considered.
			string stComando = " select COALESCE(MAX(CodPlanMejoramiento), 0) + 1 " +
					    " from PlanMejoramiento_TED " +
					    " where  CodEvaluacion =    " + CodEvaluacion.ToString() +
					    " and CodEmpleado =  " + CodEmpleado.ToString() +
					    " and Secuencia =    " + Secuencia.ToString() +
					    " and CodCompromiso =" + CodCompromiso.ToString();
			// The number comes back as a scalar and is parsed as text into an int.
			int Retorno = int.Parse(Motor.LeerEscalar(stComando).ToString());
			// Any failure from int.Parse, such as a result too large for an int, propagates to the
			// caller.
			return Retorno;
		}
	}
}
