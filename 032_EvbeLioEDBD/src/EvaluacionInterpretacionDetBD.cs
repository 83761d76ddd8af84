/*
 * Manages the detail rows of EvaluacionInterpretacionDet_TED, where each row ties a value range
 * from RangoInferior to RangoSuperior to an Interpretacion text under one
 * CodEvaluacionInterpretacion. Update, delete and select address a row by the pair
 * CodEvaluacionInterpretacion plus RangoInferior. The constructor prepares four commands on one
 * Motor connection, and every public method checks permission, binds parameters, executes, then
 * writes an audit entry keyed by CodEvaluacionInterpretacion.
 */
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
	public class EvaluacionInterpretacionDetBD : BaseBD
	{
		#region Campos
		/// <summary>
		/// Filled by Seleccionar under the table name EvaluacionInterpretacionDet_TED; it is of
		/// type EvaluacionInterpretacionDs, the same dataset type the header class uses.
		/// </summary>
		EvaluacionInterpretacionDs dsEvaluacionInterpretacionDet;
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

		public EvaluacionInterpretacionDetBD(Motor MotorBD) : base(MotorBD)
		{
			dsEvaluacionInterpretacionDet = new EvaluacionInterpretacionDs();

			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);

			daDatos = Motor.CrearDataAdapter(dcSel);

			// Nothing here compares RangoInferior with RangoSuperior, so a range whose lower bound
			// is above its upper bound, or one that overlaps another range of the same code, is
			// sent as given.
			dcIns.CommandText = "Insert into EvaluacionInterpretacionDet_TED(CodEvaluacionInterpretacion,"+
				"RangoInferior,RangoSuperior,Interpretacion) values("+
				Motor.CrearParam(dcIns, "CodEvaluacionInterpretacion")+","+
				Motor.CrearParam(dcIns, "RangoInferior")+","+
				Motor.CrearParam(dcIns, "RangoSuperior")+","+
				Motor.CrearParam(dcIns, "Interpretacion")+")";
			// RangoInferior is part of the WHERE key, so only RangoSuperior and Interpretacion
			// change; moving a lower bound takes Borrar then Insertar. Example: with row (5, 0,
			// 10, "Bajo"), Actualizar(5, 0, 20, "Medio") widens it to 0 to 20, while Actualizar(5,
			// 1, 20, "Medio") matches no row.
			dcUpd.CommandText = "Update EvaluacionInterpretacionDet_TED set "+
				"RangoSuperior="+Motor.CrearParam(dcUpd, "RangoSuperior")+","+
				"Interpretacion="+Motor.CrearParam(dcUpd, "Interpretacion")+
				" where CodEvaluacionInterpretacion="+Motor.CrearParam(dcUpd, "CodEvaluacionInterpretacion")+" And "+
				"RangoInferior="+Motor.CrearParam(dcUpd, "RangoInferior");

			dcDel.CommandText = "Delete from EvaluacionInterpretacionDet_TED " +
				" where CodEvaluacionInterpretacion="+Motor.CrearParam(dcDel, "CodEvaluacionInterpretacion")+" And "+
				"RangoInferior="+Motor.CrearParam(dcDel, "RangoInferior");
			dcSel.CommandText = "Select CodEvaluacionInterpretacion,RangoInferior,RangoSuperior,"+
				"Interpretacion from EvaluacionInterpretacionDet_TED ";
				// The WHERE clause is appended on its own line but always, so the select matches
				// only rows equal on both key parts, never every range of a code.
				dcSel.CommandText += " where CodEvaluacionInterpretacion="+
				Motor.CrearParam(dcSel, "CodEvaluacionInterpretacion")+" And "+ "RangoInferior="+
				Motor.CrearParam(dcSel, "RangoInferior");
		}
		#endregion
		#region Procedimientos Externos

		public void Insertar(decimal CodEvaluacionInterpretacion,decimal RangoInferior,decimal RangoSuperior,string Interpretacion)
		{
			// Decimals format with the current culture, so 2.5 may appear as 2.5 or 2,5 in the
			// audit text; a null Interpretacion throws here before the permission check.
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" RangoInferior="+RangoInferior.ToString()+" RangoSuperior="+RangoSuperior.ToString()+" Interpretacion="+Interpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacionDet","I");
			Motor.ValorParam(dcIns, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcIns, "RangoInferior", RangoInferior);
			Motor.ValorParam(dcIns, "RangoSuperior", RangoSuperior);
			Motor.ValorParam(dcIns, "Interpretacion", Interpretacion);
			Motor.EjecutarNoQuery(dcIns);
			// Reached only if the insert call returns, so a failing statement leaves no audit
			// entry from this method.
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacionDet","I",isParam);
		}

		public void Actualizar(decimal CodEvaluacionInterpretacion,decimal RangoInferior,decimal RangoSuperior,string Interpretacion)
		{
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" RangoInferior="+RangoInferior.ToString()+" RangoSuperior="+RangoSuperior.ToString()+" Interpretacion="+Interpretacion.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacionDet","U");
			Motor.ValorParam(dcUpd, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcUpd, "RangoInferior", RangoInferior);
			Motor.ValorParam(dcUpd, "RangoSuperior", RangoSuperior);
			Motor.ValorParam(dcUpd, "Interpretacion", Interpretacion);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacionDet","U",isParam);
		}

		public void Seleccionar(decimal CodEvaluacionInterpretacion,decimal RangoInferior)
		{
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" RangoInferior="+RangoInferior.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacionDet","S");
			Motor.ValorParam(dcSel, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcSel, "RangoInferior", RangoInferior);
			// Both key parameters must be bound before this fill, since daDatos runs dcSel exactly
			// as prepared in the constructor.
			Motor.CargarDatos(dsEvaluacionInterpretacionDet, daDatos, "EvaluacionInterpretacionDet_TED");
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacionDet","S",isParam);
		}

		public void Borrar(decimal CodEvaluacionInterpretacion,decimal RangoInferior)
		{
			// Example: Borrar(5, 0) audits " CodEvaluacionInterpretacion=5 RangoInferior=0" and
			// deletes only the range starting at 0 for code 5.
			string isParam = " CodEvaluacionInterpretacion="+CodEvaluacionInterpretacion.ToString()+" RangoInferior="+RangoInferior.ToString();
			Motor.Seguridad.Permiso("EvaluacionInterpretacionDet","D");
			Motor.ValorParam(dcDel, "CodEvaluacionInterpretacion", CodEvaluacionInterpretacion);
			Motor.ValorParam(dcDel, "RangoInferior", RangoInferior);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEvaluacionInterpretacion,"ED","EvaluacionInterpretacionDet","D",isParam);
		}
		#endregion
	}
}
