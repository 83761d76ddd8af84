/*
 * Reads and writes rows of CalificacionEvaluacion_TED, each one rating of an employee in an
 * evaluation, keyed by CodEmpleado, CodEvaluacion and CodCalificacion, and computes a day-weighted
 * final result from those rows. The constructor builds four parameterised commands on one
 * connection, and each is reused on every call. Insertar, Actualizar, Seleccionar and Borrar run
 * the permission checks, fill the command's parameters, execute it and then write an audit entry.
 * Seleccionar fills an internal dataset read through DataSource, while CargarFiltro builds a
 * joined query into dsFiltro for DataSourceFiltro. Two LsSel subclasses at the end only pass fixed
 * table and column names to their base.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
	public class CalificacionEvaluacionBD : BaseBD
	{
		/// <summary>
		/// Typed dataset that Seleccionar fills and DataSource reads; it lives as long as this
		/// object, so each Seleccionar loads into the same instance.
		/// </summary>
		private CalificacionEvaluacionDs dsCalificacionEvaluacion;
		/// <summary>
		/// The four commands below share cnBD and get their SQL once in the constructor; each call
		/// only overwrites their parameter values, so one instance should not run the same
		/// operation from two threads at once.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel, so filling through it runs the keyed select with whatever parameters
		/// Seleccionar last set.
		/// </summary>
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Rebuilt by every CargarFiltro call, together with daFiltro and dsFiltro.
		/// </summary>
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Holds the result of the last CargarFiltro; it stays null until that method runs, so
		/// DataSourceFiltro must not be read earlier.
		/// </summary>
		public DataSet dsFiltro;

		public CalificacionEvaluacionBD(Motor MotorBD) : base(MotorBD)
		{
			dsCalificacionEvaluacion = new CalificacionEvaluacionDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// The parameter named Evaluador feeds column CodEvaluador, and Fecha is typed as a
			// date; the setters below must use these same names.
			dcIns.CommandText = "Insert into CalificacionEvaluacion_TED(CodEmpleado,CodEvaluacion,CodCalificacion,CodCalificacionEvalTipo,Fecha,CodEvaluador,Obs,CalificacionIndicadores,CalificacionObjetivos,DiasCalificados) values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodCalificacion") + "," + Motor.CrearParam(dcIns, "CodCalificacionEvalTipo") + "," + Motor.CrearParam(dcIns, "Fecha", DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "Evaluador") + "," + Motor.CrearParam(dcIns, "Obs") + "," + Motor.CrearParam(dcIns, "CalificacionIndicadores") + "," + Motor.CrearParam(dcIns, "CalificacionObjetivos") + "," + Motor.CrearParam(dcIns, "DiasCalificados") + ")";
			// Only the non-key columns change; the three key columns pick the row to update.
			dcUpd.CommandText = "Update CalificacionEvaluacion_TED set CodCalificacionEvalTipo=" + Motor.CrearParam(dcUpd, "CodCalificacionEvalTipo") + ",Fecha=" + Motor.CrearParam(dcUpd, "Fecha", DbType.Date, 0) + ",CodEvaluador=" + Motor.CrearParam(dcUpd, "Evaluador") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + ",CalificacionIndicadores=" + Motor.CrearParam(dcUpd, "CalificacionIndicadores") + ",CalificacionObjetivos=" + Motor.CrearParam(dcUpd, "CalificacionObjetivos") + ",DiasCalificados=" + Motor.CrearParam(dcUpd, "DiasCalificados") + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcUpd, "CodCalificacion");
			dcDel.CommandText = "Delete from CalificacionEvaluacion_TED  where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcDel, "CodCalificacion");
			dcSel.CommandText = "Select CodEmpleado,CodEvaluacion,CodCalificacion,CodCalificacionEvalTipo,Fecha,CodEvaluador,Obs,CalificacionIndicadores,CalificacionObjetivos,DiasCalificados from CalificacionEvaluacion_TED  where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcSel, "CodCalificacion");
		}

		public void Insertar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, Decimal CodCalificacionEvalTipo, DateTime Fecha, Decimal Evaluador, object Obs, object CalificacionIndicadores, object CalificacionObjetivos, object DiasCalificados)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString() + " CodCalificacionEvalTipo=" + CodCalificacionEvalTipo.ToString() + " Fecha=" + Fecha.ToString() + " Evaluador=" + Evaluador.ToString() + " Obs=" + Obs.ToString() + " CalificacionIndicadores=" + CalificacionIndicadores.ToString() + " CalificacionObjetivos=" + CalificacionObjetivos.ToString() + " DiasCalificados=" + DiasCalificados.ToString();

			// The table permission and the employee permission are checked before any parameter is
			// set or the statement runs.
			Motor.Seguridad.Permiso("CalificacionEvaluacion", "I");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcIns, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dcIns, "CodCalificacionEvalTipo", CodCalificacionEvalTipo);
			Motor.ValorParam(dcIns, "Fecha", Fecha);
			Motor.ValorParam(dcIns, "Evaluador", Evaluador);
			Motor.ValorParam(dcIns, "Obs", Obs);
			Motor.ValorParam(dcIns, "CalificacionIndicadores", CalificacionIndicadores);
			Motor.ValorParam(dcIns, "CalificacionObjetivos", CalificacionObjetivos);
			Motor.ValorParam(dcIns, "DiasCalificados", DiasCalificados);

			// The audit entry comes after execution, so if execution throws, no entry is written.
			Motor.EjecutarNoQuery(dcIns);

			// Datos, built before the checks, records every argument as text for the audit trail.
			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacion", "I", Datos);
		}

		public void Actualizar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, Decimal CodCalificacionEvalTipo, DateTime Fecha, Decimal Evaluador, object Obs, object CalificacionIndicadores, object CalificacionObjetivos, object DiasCalificados)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString() + " CodCalificacionEvalTipo=" + CodCalificacionEvalTipo.ToString() + " Fecha=" + Fecha.ToString() + " Evaluador=" + Evaluador.ToString() + " Obs=" + Obs.ToString() + " CalificacionIndicadores=" + CalificacionIndicadores.ToString() + " CalificacionObjetivos=" + CalificacionObjetivos.ToString() + " DiasCalificados=" + DiasCalificados.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacion", "U");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcUpd, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dcUpd, "CodCalificacionEvalTipo", CodCalificacionEvalTipo);
			Motor.ValorParam(dcUpd, "Fecha", Fecha);
			Motor.ValorParam(dcUpd, "Evaluador", Evaluador);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.ValorParam(dcUpd, "CalificacionIndicadores", CalificacionIndicadores);
			Motor.ValorParam(dcUpd, "CalificacionObjetivos", CalificacionObjetivos);
			Motor.ValorParam(dcUpd, "DiasCalificados", DiasCalificados);

			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacion", "U", Datos);
		}

		/// <summary>
		/// Loads the row matching the three keys into the internal dataset; results are read
		/// through DataSource afterwards.
		/// </summary>
		public void Seleccionar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacion", "S");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		               	
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcSel, "CodCalificacion", CodCalificacion);

			Motor.CargarDatos(dsCalificacionEvaluacion, daDatos, "CalificacionEvaluacion_TED");

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacion", "S", Datos);
		}

		public void Borrar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacion", "D");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcDel, "CodCalificacion", CodCalificacion);

			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacion", "D", Datos);
		}

		/// <summary>
		/// Lists ratings joined with evaluation, employee and rating-type names, always filtered by
		/// employee; a zero CodEvaluacion or CodCalificacionEvalTipo means that filter is left out.
		/// </summary>
		public void CargarFiltro(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacionEvalTipo)
		{
			string cmd;
			string cmdWhere = "";

			// The base query ends with its join conditions, so every filter is appended beginning
			// with "and".
			cmd = "Select E.CodEmpleado, CE.CodEvaluacion, CodCalificacion, E.Empleado, Evaluacion, CalificacionEvalTipo, Fecha " +
			"From CalificacionEvaluacion_TED CE, Evaluacion_TED, Empleado_VIPP E, CalificacionEvaluacionTipo_TED CT " +
			"Where CE.CodEvaluacion = Evaluacion_TED.CodEvaluacion and CE.CodEmpleado = E.CodEmpleado and CE.CodCalificacionEvalTipo = CT.CodCalificacionEvalTipo";
			
			cmdWhere = cmdWhere + " and CE.CodEmpleado=" + CodEmpleado.ToString();
			// For example, CodEmpleado 7, CodEvaluacion 3 and type 0 adds "and CE.CodEmpleado=7
			// and CE.CodEvaluacion=3" and no type filter.
			if (CodEvaluacion.ToString() != "0") 
				cmdWhere = cmdWhere + " and  CE.CodEvaluacion=" + CodEvaluacion.ToString();
			if (CodCalificacionEvalTipo.ToString() != "0")
				cmdWhere = cmdWhere + " and  CE.CodCalificacionEvalTipo=" + CodCalificacionEvalTipo.ToString();

			// A new command, adapter and dataset are made on each call, so earlier filter results
			// are replaced, not merged.
			dcSelFiltro = Motor.CrearCommand(cnBD); 
			dsFiltro = new CalificacionEvaluacionFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

			dcSelFiltro.CommandText = cmd + cmdWhere;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
		}

		public DataTable DataSourceFiltro {
			get{return dsFiltro.Tables["Filtro"];}
		}

		/// <summary>
		/// Rows loaded by the last Seleccionar; empty until it has run.
		/// </summary>
		public DataTable DataSource {
			get{return dsCalificacionEvaluacion.Tables["CalificacionEvaluacion_TED"];}
		}
		
		/// <summary>
		/// Next key is the current highest CodCalificacion plus one, over all employees; with a
		/// highest value of 41 it returns 42, and a result of "0" from LeerEscalar gives 1.
		/// </summary>
		public Decimal CalcularCodCalificacion() 
		{
			string cmd = "Select max(CodCalificacion) from CalificacionEvaluacion_TED";
			
			string result = Motor.LeerEscalar(cmd, "0").ToString();
			return Decimal.Parse(result) + 1;
		}

		/// <summary>
		/// Total of DiasCalificados across all ratings of one employee in one evaluation;
		/// ObtenerResultadoFinal divides by this total.
		/// </summary>
		private Decimal ObtenerPeriodo(Decimal CodEmpleado, Decimal CodEvaluacion)
		{
			string cmd = "Select SUM(DiasCalificados) Periodo From CalificacionEvaluacion_TED " + 
					 "Where  CodEmpleado=" + CodEmpleado.ToString() + 
					 " and CodEvaluacion=" + CodEvaluacion.ToString();
			
			string result = Motor.LeerEscalar(cmd,"0").ToString();
			return Decimal.Parse(result);
		}
		
		/// <summary>
		/// Weights each rating by its days: 35% of the day-weighted mean of CalificacionIndicadores
		/// plus 65% of that of CalificacionObjetivos. A zero period returns 0 early, which also
		/// keeps the SQL from dividing by zero.
		/// </summary>
		public Decimal ObtenerResultadoFinal(Decimal CodEmpleado, Decimal CodEvaluacion)
		{
			string cmd;
			
			Decimal periodo = ObtenerPeriodo(CodEmpleado, CodEvaluacion);
			if (periodo == 0)
				return 0;	
			 
			// Example: indicators 80 over 20 days and 90 over 10 days give a period of 30 and a
			// mean of (1600+900)/30 = 83.33, times 0.35 = 29.17; objectives 70 and 100 over the
			// same days give 80, times 0.65 = 52, so the result is 81.17.
			cmd = "Select ((SUM((CalificacionIndicadores * DiasCalificados)/" + periodo.ToString() + "))*0.35) + " + 
			  "((SUM((CalificacionObjetivos * DiasCalificados)/" + periodo.ToString() + "))*0.65) ResultadoFinal " +
			  "From CalificacionEvaluacion_TED Where CodEmpleado=" + CodEmpleado.ToString() + 
			  " and CodEvaluacion=" + CodEvaluacion.ToString();
			
			string result = Motor.LeerEscalar(cmd,"0").ToString();
			return Decimal.Parse(result);
		}
		
		/// <summary>
		/// Sets only CalificacionIndicadores of one rating through a one-off command; unlike
		/// Actualizar, it runs no permission check and writes no audit entry.
		/// </summary>
		public void ActualizarCalificacionIndicadores(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, Decimal Indicadores)
		{
			IDbCommand dc = Motor.CrearCommand(cnBD);
			
			dc.CommandText = "Update CalificacionEvaluacion_TED set CalificacionIndicadores=" + Motor.CrearParam(dc, "CalificacionIndicadores") + " where CodEmpleado=" + Motor.CrearParam(dc, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dc, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dc, "CodCalificacion");
			Motor.ValorParam(dc, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dc, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dc, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dc, "CalificacionIndicadores", Indicadores);
			
			Motor.EjecutarNoQuery(dc);
			// The command is created per call, so it is disposed here rather than kept as a field.
			dc.Dispose();
		}
		
		/// <summary>
		/// Same pattern as ActualizarCalificacionIndicadores, for the CalificacionObjetivos column.
		/// </summary>
		public void ActualizarCalificacionObjetivos(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, Decimal Objetivos)
		{
		   	IDbCommand dc = Motor.CrearCommand(cnBD);
			
			dc.CommandText = "Update CalificacionEvaluacion_TED set CalificacionObjetivos=" + Motor.CrearParam(dc, "CalificacionObjetivos") + " where CodEmpleado=" + Motor.CrearParam(dc, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dc, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dc, "CodCalificacion");
			Motor.ValorParam(dc, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dc, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dc, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dc, "CalificacionObjetivos", Objetivos);
			
			Motor.EjecutarNoQuery(dc);
			dc.Dispose();
		}
	}
	
    	/// <summary>
    	/// Only passes the view EvaluacionesEmpleado_VIED, key column CodEvaluacion and text column
    	/// Evaluacion to LsSel, plus the caller's AgregarItemTodo flag.
    	/// </summary>
    	public class EvaluacionEmpleadoLsSel: LsSel
	{		
		public EvaluacionEmpleadoLsSel(Motor MotorBD, bool AgregarItemTodo)
		:base(MotorBD, "EvaluacionesEmpleado_VIED", "CodEvaluacion", "Evaluacion", false)
		{	
			this.AgregarItemTodo = AgregarItemTodo;		     
		}
	}
    	
    	/// <summary>
    	/// Same pattern over CalificacionEvaluacionTipo_TED with CodCalificacionEvalTipo and
    	/// CalificacionEvalTipo.
    	/// </summary>
    	public class CalificacionEvaluacionTipoLsSel: LsSel
	{		
		public CalificacionEvaluacionTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
		:base(MotorBD, "CalificacionEvaluacionTipo_TED", "CodCalificacionEvalTipo", "CalificacionEvalTipo", false)
		{	
			this.AgregarItemTodo = AgregarItemTodo;		     
		}
	}
}
