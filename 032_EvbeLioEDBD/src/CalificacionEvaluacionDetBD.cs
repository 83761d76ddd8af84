/*
 * Reads and writes CalificacionEvaluacionDet_TED, the per-indicator detail lines of a rating, and
 * offers lookups that sum those lines and read score ranges of a rating method. As with the header
 * class, the constructor prepares four parameterised commands on one connection and each public
 * write checks permissions, sets parameters, executes and then audits. Update and delete are keyed
 * by four columns, adding the text CodIndicador, while Seleccionar uses only the first three, so
 * it loads every indicator line of one rating. CargarFiltro builds a joined query into dsFiltro
 * for DataSourceFiltro. Three LsSel subclasses only pass fixed view and column names to their
 * base.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
	public class CalificacionEvaluacionDetBD : BaseBD
	{
		/// <summary>
		/// Filled by Seleccionar and exposed by DataSource; the same instance is reused across
		/// calls.
		/// </summary>
		private CalificacionEvaluacionDetDs dsCalificacionEvaluacionDet;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Replaced on every CargarFiltro call and null before the first one, which
		/// DataSourceFiltro depends on.
		/// </summary>
		public DataSet dsFiltro;

		public CalificacionEvaluacionDetBD(Motor MotorBD) : base(MotorBD)
		{
			dsCalificacionEvaluacionDet = new CalificacionEvaluacionDetDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// CodNivelCalificacion, the observation fields and Limitaciones are object parameters,
			// so callers may pass values other than numbers or text for them.
			dcIns.CommandText = "Insert into CalificacionEvaluacionDet_TED(CodEmpleado,CodEvaluacion,CodCalificacion,CodIndicador,CodNivelCalificacion,Calificacion,ObsDestacar,ObsMejorar,Limitaciones) values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodCalificacion") + "," + Motor.CrearParam(dcIns, "CodIndicador") + "," + Motor.CrearParam(dcIns, "CodNivelCalificacion") + "," + Motor.CrearParam(dcIns, "Calificacion") + "," + Motor.CrearParam(dcIns, "ObsDestacar") + "," + Motor.CrearParam(dcIns, "ObsMejorar") + "," + Motor.CrearParam(dcIns, "Limitaciones") + ")";
			dcUpd.CommandText = "Update CalificacionEvaluacionDet_TED set CodNivelCalificacion=" + Motor.CrearParam(dcUpd, "CodNivelCalificacion") + ",Calificacion=" + Motor.CrearParam(dcUpd, "Calificacion") + ",ObsDestacar=" + Motor.CrearParam(dcUpd, "ObsDestacar") + ",ObsMejorar=" + Motor.CrearParam(dcUpd, "ObsMejorar") + ",Limitaciones=" + Motor.CrearParam(dcUpd, "Limitaciones") + " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcUpd, "CodCalificacion") + " And CodIndicador=" + Motor.CrearParam(dcUpd, "CodIndicador");
			dcDel.CommandText = "Delete from CalificacionEvaluacionDet_TED  where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcDel, "CodCalificacion") + " And CodIndicador=" + Motor.CrearParam(dcDel, "CodIndicador");
			// The select leaves out CodIndicador from its key, so it returns all indicator lines
			// of the rating.
			dcSel.CommandText = "Select CodEmpleado,CodEvaluacion,CodCalificacion,CodIndicador,CodNivelCalificacion,Calificacion,ObsDestacar,ObsMejorar,Limitaciones from CalificacionEvaluacionDet_TED  where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") + " And CodCalificacion=" + Motor.CrearParam(dcSel, "CodCalificacion");
		}

		public void Insertar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, String CodIndicador, object CodNivelCalificacion, Decimal Calificacion, object ObsDestacar, object ObsMejorar, object Limitaciones)
		{
			// The audit text is built first from every argument, in the same order as the columns.
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString() + " CodIndicador=" + CodIndicador.ToString() + " CodNivelCalificacion=" + CodNivelCalificacion.ToString() + " Calificacion=" + Calificacion.ToString() + " ObsDestacar=" + ObsDestacar.ToString() + " ObsMejorar=" + ObsMejorar.ToString() + " Limitaciones=" + Limitaciones.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacionDet", "I");
			// Here CodEmpleado is set before the employee permission check; no statement runs
			// until EjecutarNoQuery, after both checks.
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcIns, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dcIns, "CodIndicador", CodIndicador);
			Motor.ValorParam(dcIns, "CodNivelCalificacion", CodNivelCalificacion);
			Motor.ValorParam(dcIns, "Calificacion", Calificacion);
			Motor.ValorParam(dcIns, "ObsDestacar", ObsDestacar);
			Motor.ValorParam(dcIns, "ObsMejorar", ObsMejorar);
			Motor.ValorParam(dcIns, "Limitaciones", Limitaciones);

			Motor.EjecutarNoQuery(dcIns);

			// Written only after the insert returns, so an insert that throws leaves no audit
			// entry.
			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacionDet", "I", Datos);
		}

		public void Actualizar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, String CodIndicador, object CodNivelCalificacion, Decimal Calificacion, object ObsDestacar, object ObsMejorar, object Limitaciones)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString() + " CodIndicador=" + CodIndicador.ToString() + " CodNivelCalificacion=" + CodNivelCalificacion.ToString() + " Calificacion=" + Calificacion.ToString() + " ObsDestacar=" + ObsDestacar.ToString() + " ObsMejorar=" + ObsMejorar.ToString() + " Limitaciones=" + Limitaciones.ToString();

			// Only the non-key columns are updated; all four key columns select the line.
			Motor.Seguridad.Permiso("CalificacionEvaluacionDet", "U");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcUpd, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dcUpd, "CodIndicador", CodIndicador);
			Motor.ValorParam(dcUpd, "CodNivelCalificacion", CodNivelCalificacion);
			Motor.ValorParam(dcUpd, "Calificacion", Calificacion);
			Motor.ValorParam(dcUpd, "ObsDestacar", ObsDestacar);
			Motor.ValorParam(dcUpd, "ObsMejorar", ObsMejorar);
			Motor.ValorParam(dcUpd, "Limitaciones", Limitaciones);

			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacionDet", "U", Datos);
		}

		public void Seleccionar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacionDet", "S");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		               	
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcSel, "CodCalificacion", CodCalificacion);

			Motor.CargarDatos(dsCalificacionEvaluacionDet, daDatos, "CalificacionEvaluacionDet_TED");

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacionDet", "S", Datos);
		}

		/// <summary>
		/// Removes a single indicator line; CodIndicador is required because the delete matches all
		/// four key columns.
		/// </summary>
		public void Borrar(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, String CodIndicador)
		{
			string Datos = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodCalificacion=" + CodCalificacion.ToString() + " CodIndicador=" + CodIndicador.ToString();

			Motor.Seguridad.Permiso("CalificacionEvaluacionDet", "D");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcDel, "CodCalificacion", CodCalificacion);
			Motor.ValorParam(dcDel, "CodIndicador", CodIndicador);

			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "CalificacionEvaluacionDet", "D", Datos);
		}

		/// <summary>
		/// Lists detail lines joined to employee, evaluation, rating, indicator and level names,
		/// always for one employee; zero numeric codes and an empty CodIndicador each leave their
		/// filter out.
		/// </summary>
		public void CargarFiltro(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion, String CodIndicador)
		{
			Motor.Seguridad.Permiso("CalificacionEvaluacionDet", "S");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			string cmd;
			string cmdWhere = "";
			
			// CED.Calificacion is aliased as ValCalificacion so it does not clash with
			// VC.Calificacion in the result table.
			cmd = "Select E.CodEmpleado, EV.CodEvaluacion, VC.CodCalificacion, I.CodIndicador, E.Empleado, EV.Evaluacion, VC.Calificacion, I.Indicador, NC.NivelCalificacion, CED.Calificacion ValCalificacion " +
			      "From CalificacionEvaluacionDet_TED CED, CalificacionEvaluacion_VIED VC, Evaluacion_TED EV, Empleado_VIPP E, NivelCalificacion_TED NC, Indicador_TED I " +
			      "Where CED.CodEvaluacion=EV.CodEvaluacion and CED.CodCalificacion = VC.CodCalificacion and CED.CodIndicador  = I.CodIndicador and CED.CodNivelCalificacion = NC.CodNivelCalificacion and CED.CodEmpleado = E.CodEmpleado";
			
			// The command must exist before the filters are built, because the CodIndicador filter
			// attaches its parameter to it.
			dcSelFiltro = Motor.CrearCommand(cnBD); 

			cmdWhere = cmdWhere + " and CED.CodEmpleado=" + CodEmpleado.ToString();
			if (CodEvaluacion.ToString() != "0") 
				cmdWhere = cmdWhere + " and  CED.CodEvaluacion=" + CodEvaluacion.ToString();
			if (CodCalificacion.ToString() != "0")
				cmdWhere = cmdWhere + " and  CED.CodCalificacion=" + CodCalificacion.ToString();
		 	// CodIndicador is text, so it is bound as a parameter, while the numeric codes are
		 	// written into the SQL as digits; for example, "IND01" adds "and CED.CodIndicador="
		 	// plus that parameter's placeholder.
		 	if (CodIndicador.ToString() != "")
			{
				cmdWhere = cmdWhere + " and  CED.CodIndicador=" + Motor.CrearParam(dcSelFiltro, "CodIndicador");
				Motor.ValorParam(dcSelFiltro, "CodIndicador", CodIndicador);
			}
		
			dsFiltro = new CalificacionEvaluacionDetFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

			// The final SQL is set only after all filters, including the optional parameter, have
			// been added.
			dcSelFiltro.CommandText = cmd + cmdWhere;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");

		}

		public DataTable DataSourceFiltro {
			get{return dsFiltro.Tables["Filtro"];}
		}

		public DataTable DataSource {
			get{return dsCalificacionEvaluacionDet.Tables["CalificacionEvaluacionDet_TED"];}
		}
		
		/// <summary>
		/// Sums Calificacion over every indicator line of one rating; for example, lines scored 20,
		/// 30 and 25 return 75. An empty text result gives 0 instead of a parse failure.
		/// </summary>
		public Decimal CalificacionIndicadores(Decimal CodEmpleado, Decimal CodEvaluacion, Decimal CodCalificacion)
		{
			string cmd;
			string cmdWhere = "";
			
			cmd = "Select SUM(Calificacion) CalificacionIndicadores From CalificacionEvaluacionDet_TED Where ";
			
			cmdWhere = cmdWhere + " CodEmpleado=" + CodEmpleado.ToString() + 
					      " and CodEvaluacion=" + CodEvaluacion.ToString() +
					      " and CodCalificacion=" + CodCalificacion.ToString();
			
			string result = Motor.LeerEscalar(cmd + cmdWhere).ToString();
			if (result == "")
				return 0;
			else
				return Decimal.Parse(result);		
		}
		
		/// <summary>
		/// Reads one bound of a rating method's range for a level: Tipo "I" selects ValorIni and
		/// "S" selects ValorFin. For example, method 2, level 3 and "S" returns that row's
		/// ValorFin.
		/// </summary>
		public Decimal RangoMetodoCalificacion(Decimal CodMetodo, Decimal CodNivelCalificacion, String Tipo)
		{
			string cmd="";
			string cmdWhere="";
			
			if (Tipo == "I")
				cmd = "Select ValorIni Valor From MetodoCalificacionValor_TED Where";
			else if (Tipo == "S")
				cmd = "Select ValorFin Valor From MetodoCalificacionValor_TED Where";
					
			cmdWhere = cmdWhere + " CodMetodoCalificacion=" + CodMetodo.ToString() +
					      " and CodNivelCalificacion=" + CodNivelCalificacion.ToString();
			
			// An empty string is passed to LeerEscalar as the fallback, so an empty result is
			// turned into 0 below.
			string result = Motor.LeerEscalar(cmd + cmdWhere,"").ToString();
			if (result == "")
				return 0;
			else
				return Decimal.Parse(result);		
		}
	}
	
    	/// <summary>
    	/// Passes exactly the same view and columns as EvaluacionEmpleadoLsSel in the header file.
    	/// </summary>
    	public class CalificacionEvaluacionLsSel: LsSel
	{		
		public CalificacionEvaluacionLsSel(Motor MotorBD, bool AgregarItemTodo)
		:base(MotorBD, "EvaluacionesEmpleado_VIED", "CodEvaluacion", "Evaluacion", false)
		{	
			this.AgregarItemTodo = AgregarItemTodo;		     
		}
	}
    	
    	/// <summary>
    	/// Only supplies NivelCalificacion_VIED with CodNivelCalificacion and NivelCalificacion to
    	/// LsSel.
    	/// </summary>
    	public class NivelCalificacionLsSel: LsSel
	{		
		public NivelCalificacionLsSel(Motor MotorBD, bool AgregarItemTodo)
		:base(MotorBD, "NivelCalificacion_VIED", "CodNivelCalificacion", "NivelCalificacion", false)
		{	
			this.AgregarItemTodo = AgregarItemTodo;		     
		}
	}
    	
    	/// <summary>
    	/// Only supplies CalificacionEvaluacion_VIED with CodCalificacion and Calificacion to
    	/// LsSel.
    	/// </summary>
    	public class CalificacionEvaluacionEmpleadoLsSel: LsSel
	{		
		public CalificacionEvaluacionEmpleadoLsSel(Motor MotorBD, bool AgregarItemTodo)
		:base(MotorBD, "CalificacionEvaluacion_VIED", "CodCalificacion", "Calificacion", false)
		{	
			this.AgregarItemTodo = AgregarItemTodo;		     
		}
	}
}
