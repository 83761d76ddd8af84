/*
 * Reads and writes an employee's evaluation evidence rows in EVALEVIDENCIAEMPLEADO_TED through the
 * Motor object passed to the constructor. The insert, update and delete commands get their SQL and
 * parameter placeholders once, in the constructor. Insertar, Actualizar and Borrar then only
 * assign values, execute, and write an audit trail entry. The two query methods instead rebuild
 * the shared select command on every call and load a fresh DataSet, which the Datos property
 * exposes.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
	public class EvaluacionEvidencias2BD : BaseBD
	{
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		/// <summary>
		/// Seleccionar and ConsultarFechaIniFin share this command, and daDatos is bound to it, so
		/// the adapter runs whichever query text was assigned last.
		/// </summary>
		private IDbCommand dcSel;
		private IDbCommand dcDel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Replaced on every query call and null until the first one, so Datos must not be read
		/// before Seleccionar or ConsultarFechaIniFin has run.
		/// </summary>
		private DataSet dsDatos;

		/// <summary>
		/// All four commands share the single connection cnBD. The adapter is built over dcSel
		/// here, so it executes whatever text dcSel carries later.
		/// </summary>
		public EvaluacionEvidencias2BD(Motor MotorBD) : base( MotorBD)
		{
			cnBD = Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			daDatos=Motor.CrearDataAdapter(dcSel);
			dcIns.CommandText="insert into EVALEVIDENCIAEMPLEADO_TED (CODEVALUACION,CODEMPLEADO,SECUENCIA,CODEVIDENCIA,EVIDENCIA,CODEVIDENCIATIPO,DESCRIPCION,FECHAINCLUSION) VALUES ("+Motor.CrearParam(dcIns,"codevaluacion")+","+Motor.CrearParam(dcIns,"codempleado")+","+Motor.CrearParam(dcIns,"secuencia")+","+Motor.CrearParam(dcIns,"codevidencia")+","+Motor.CrearParam(dcIns,"evidencia")+","+Motor.CrearParam(dcIns,"codevidenciatipo")+","+Motor.CrearParam(dcIns,"descripcion")+","+Motor.CrearParam(dcIns,"fechainclusion")+")";
			// Only EVIDENCIA, DESCRIPCION and FECHAINCLUSION change. The row is found by
			// evaluation, employee and evidence code, so SECUENCIA and CODEVIDENCIATIPO keep their
			// inserted values.
			dcUpd.CommandText="UPDATE EVALEVIDENCIAEMPLEADO_TED set EVIDENCIA="+Motor.CrearParam(dcUpd,"evidencia")+",DESCRIPCION="+Motor.CrearParam(dcUpd,"descripcion")+",FECHAINCLUSION="+Motor.CrearParam(dcUpd,"fechainclusion")+" where codevaluacion="+Motor.CrearParam(dcUpd,"CodEvaluacion")+" and codempleado="+Motor.CrearParam(dcUpd,"CodEmpleado")+" and codevidencia="+Motor.CrearParam(dcUpd,"CodEvidencia");
			dcDel.CommandText="delete from EVALEVIDENCIAEMPLEADO_TED where codevaluacion="+Motor.CrearParam(dcDel,"codevaluacion")+" and codempleado="+Motor.CrearParam(dcDel,"codempleado")+" and codevidencia="+Motor.CrearParam(dcDel,"codevidencia");
		}

		/// <summary>
		/// The connection and the four commands are disposed only when disposing is true; the
		/// fields are set to null in either case before the base class does its own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{   
				cnBD.Dispose(); 
				dcIns.Dispose(); 
				dcUpd.Dispose(); 
				dcDel.Dispose();
				dcSel.Dispose(); 
			}
			cnBD = null;
			dcIns = null; 
			dcUpd = null; 
			dcDel=null;
			dcSel = null;

			base.Dispose(disposing);
		}
		public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodEvidencia, String Evidencia, decimal CodEvidenciaTipo, String Descripcion, DateTime FechaInclusion)
		{
			string strPista="";
			// The audit text is built before anything runs, so a null Evidencia or Descripcion
			// throws here and no row is inserted.
			strPista= " codevaluacion="+CodEvaluacion.ToString()+" codempleado="+ CodEmpleado.ToString()+" secuencia="+ Secuencia.ToString()+" codevidencia="+ CodEvidencia.ToString()+" evidencia="+ Evidencia.ToString()+" codevidenciatipo="+ CodEvidenciaTipo.ToString()+" descripcion="+ Descripcion.ToString()+" fechainclusion="+ FechaInclusion.ToString();
			Motor.ValorParam(dcIns,"codevaluacion",CodEvaluacion);
			Motor.ValorParam(dcIns,"codempleado",CodEmpleado);
			Motor.ValorParam(dcIns,"secuencia",Secuencia);
			Motor.ValorParam(dcIns,"codevidencia",CodEvidencia);
			Motor.ValorParam(dcIns,"evidencia",Evidencia);
			Motor.ValorParam(dcIns,"codevidenciatipo",CodEvidenciaTipo);
			Motor.ValorParam(dcIns,"descripcion",Descripcion);
			Motor.ValorParam(dcIns,"fechainclusion",FechaInclusion);
			Motor.EjecutarNoQuery(dcIns);
			// The audit entry is written only after EjecutarNoQuery returns, tagged with operation
			// code I.
			Motor.Auditoria.Pista(CodEmpleado,"EL","EvaluacionEvidencias2","I",strPista);
		}
		public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodEvidencia, String Evidencia, String Descripcion, DateTime FechaInclusion)
		{
			string strPista="";
			strPista= " CodEvaluacion="+CodEvaluacion.ToString()+" CodEmpleado="+ CodEmpleado.ToString()+" CodEvidencia="+ CodEvidencia.ToString()+" evidencia="+ Evidencia.ToString()+" descripcion="+ Descripcion.ToString()+" fechainclusion="+ FechaInclusion.ToString();
			Motor.ValorParam(dcUpd,"evidencia",Evidencia);
			Motor.ValorParam(dcUpd,"descripcion",Descripcion);
			Motor.ValorParam(dcUpd,"fechainclusion",FechaInclusion);
			Motor.ValorParam(dcUpd,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcUpd,"CodEvidencia",CodEvidencia);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista(CodEvidencia,"EL","EvaluacionEvidencias2","U",strPista);
		}
		public void Seleccionar(String Codevaluacion, String Codempleado, String CodEvidencia, String TipoEvidencia)
		{
			dsDatos=new DataSet();
			// Clears the parameters left on dcSel by an earlier query before the placeholders for
			// this one are created.
			dcSel.Parameters.Clear();
			String strSql= "select codevaluacion,CODEMPLEADO,CODEVIDENCIA,EVIDENCIA,DESCRIPCION,FECHAINCLUSION,CODEVIDENCIATIPO  from EVALEVIDENCIAEMPLEADO_TED where codempleado="+Motor.CrearParam(dcSel,"codempleado",Codempleado)+" and codevaluacion="+Motor.CrearParam(dcSel,"codevaluacion",Codevaluacion); 
			// A type of "0" or empty means no type filter. For example, TipoEvidencia "0" with
			// CodEvidencia "" leaves only the employee and evaluation conditions, while
			// TipoEvidencia "3" adds codevidenciatipo on that value.
			if (TipoEvidencia!="0" & TipoEvidencia!="")
				strSql=strSql+" and codevidenciatipo= "+Motor.CrearParam(dcSel,"codevidenciatipo",TipoEvidencia);
			if (CodEvidencia!="")
				strSql=strSql+" and codevidencia= "+Motor.CrearParam(dcSel,"codevidencia",CodEvidencia);
			dcSel.CommandText=strSql;
			// Fills a table named "Datos" in the new DataSet, which the Datos property then
			// returns.
			Motor.CargarDatos(dsDatos,daDatos,"Datos");
		}
		public void ConsultarFechaIniFin(String Codevaluacion, String Codempleado, String Secuencia)
		{
			dsDatos=new DataSet();
			dcSel.Parameters.Clear();
			// Follows the same pattern as Seleccionar but queries evaluacionempleado2_ved,
			// returning FECHAINI and FECHAFIN for one employee, evaluation and sequence.
			String strSql= "select FECHAINI,FECHAFIN from evaluacionempleado2_ved where codempleado="+Motor.CrearParam(dcSel,"codempleado",Codempleado)+" and codevaluacion="+Motor.CrearParam(dcSel,"codevaluacion",Codevaluacion)+ " and secuencia="+Motor.CrearParam(dcSel,"secuencia",Secuencia); 
			dcSel.CommandText=strSql;
			Motor.CargarDatos(dsDatos,daDatos,"Datos");
		}
		public String DescripcionEvidencia(String CodEvidencia)
		{
			String strSql;
			String Dato="";
			// The code is written into the SQL through Motor.Sql.Cadena, and only codevidencia
			// filters the rows, not the employee or evaluation.
			strSql = "select EVIDENCIA from EVALEVIDENCIAEMPLEADO_TED where codevidencia="+Motor.Sql.Cadena(CodEvidencia.ToString());
			Dato= Motor.LeerEscalar(strSql,0).ToString();
			return Dato;
		}
		public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodEvidencia)
		{
			string strPista="";
			strPista= " CodEvaluacion="+CodEvaluacion.ToString()+" CodEmpleado="+ CodEmpleado.ToString()+" CodEvidencia="+ CodEvidencia.ToString();
			Motor.ValorParam(dcDel,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcDel,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcDel,"CodEvidencia",CodEvidencia);
				
			// Removes the row matched by evaluation, employee and evidence code, then logs a D
			// audit entry with the same three values.
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEmpleado,"EL","EvaluacionEvidencias2","D",strPista);
		}
		/// <summary>
		/// Reflects whichever of Seleccionar or ConsultarFechaIniFin ran last, since both load into
		/// a table named Datos.
		/// </summary>
		public DataTable Datos {get {return dsDatos.Tables["Datos"];}}

	}

}
