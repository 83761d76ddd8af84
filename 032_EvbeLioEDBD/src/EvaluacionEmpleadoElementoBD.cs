/*
 * Gives data access to the per-element rows of an employee evaluation in
 * EvaluacionEmpleadoElemento_TED, keyed by evaluation, employee, sequence, attribute and element
 * codes. The constructor builds one connection and four parameterized commands. Insertar,
 * Actualizar, Borrar and Seleccionar reuse these commands: each fills values through
 * Motor.ValorParam, checks table and employee permissions before executing, and writes an audit
 * entry after the statement runs. Seleccionar fills a dataset that DataSource exposes, while
 * CargarFiltro fills a separate filter dataset read through DataSourceFiltro. The remaining
 * methods run scalar queries or updates that look up limits and codes, total or count scores, or
 * rewrite them across this table and related attribute tables.
 */
using System;
using System.Data;
using System.Diagnostics;
using EVROLIN.HG.BD;


namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Every database call goes through the Motor inherited from BaseBD, which creates the
    /// connection, commands, parameters and adapters and executes them, so this class only composes
    /// SQL and supplies values.
    /// </summary>
    public class EvaluacionEmpleadoElementoBD : BaseBD
    {
		//Declaración de DataSet
        private EvaluacionEmpleadoElementoDs dsEvaluacionEmpleadoElemento;

		//Declaración de Comandos,Conexión,ADAData
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Single connection shared by the four prepared commands and by every command created
		/// later in the helper methods.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter whose select command is dcSel, so loading through it runs the key lookup with
		/// whatever values Seleccionar last assigned.
		/// </summary>
		private IDbDataAdapter daDatos;

		//Datos del filtro
		private IDbCommand dcSelFiltro;
		/// <summary>
		/// The filter command, adapter and dataset are recreated on each CargarFiltro call rather
		/// than in the constructor, because the WHERE clause changes with the arguments.
		/// </summary>
		private IDbDataAdapter daFiltro;
		private EvaluacionEmpleadoElementoFltDs dsFiltro;		

        /// <summary>
        /// Creates each reusable object once; the parameter names used while building the SQL here
        /// are the same names later passed to Motor.ValorParam, which is how values reach their
        /// placeholders.
        /// </summary>
        public EvaluacionEmpleadoElementoBD(Motor MotorBD) : base(MotorBD)
        {
            //Creación del DataSet
			dsEvaluacionEmpleadoElemento = new EvaluacionEmpleadoElementoDs();

			//Creación de la Conexión,Comandos y Adaptador
			cnBD = Motor.CrearConnection();
			// All four commands are bound to the same connection, so they share it for the
			// lifetime of this object.
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);

			//Instrucción SQL de insertar
			dcIns.CommandText = @"Insert into EvaluacionEmpleadoElemento_TED(CodElemento,Elemento,CodEvaluacion,CodEmpleado, Secuencia,CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,Calificacion,Observaciones,CalificacionPonderada) values(" + Motor.CrearParam(dcIns,"CodElemento") + "," + Motor.CrearParam(dcIns,"Elemento") + "," + Motor.CrearParam(dcIns,"CodEvaluacion") + "," + Motor.CrearParam(dcIns,"CodEmpleado") + "," + Motor.CrearParam(dcIns,"Secuencia") + "," + Motor.CrearParam(dcIns,"CodAtributo") + "," + Motor.CrearParam(dcIns,"Meta") + "," + Motor.CrearParam(dcIns,"FechaLimite",DbType.Date,0) + "," + Motor.CrearParam(dcIns,"Criterios") + "," + Motor.CrearParam(dcIns,"Evidencias") + "," + Motor.CrearParam(dcIns,"Puntaje") + "," + Motor.CrearParam(dcIns,"Calificacion") + "," + Motor.CrearParam(dcIns,"Observaciones") + "," + Motor.CrearParam(dcIns,"CalificacionPonderada") + ")";

			//Instrucción SQL de Actualizar
			dcUpd.CommandText = @"Update EvaluacionEmpleadoElemento_TED set Elemento=" + Motor.CrearParam(dcUpd,"Elemento") + ",Meta=" + Motor.CrearParam(dcUpd,"Meta") + ",FechaLimite=" + Motor.CrearParam(dcUpd,"FechaLimite",DbType.Date,0) + ",Criterios=" + Motor.CrearParam(dcUpd,"Criterios") + ",Evidencias=" + Motor.CrearParam(dcUpd,"Evidencias") + ",Puntaje=" + Motor.CrearParam(dcUpd,"Puntaje") + ",Calificacion=" + Motor.CrearParam(dcUpd,"Calificacion") + ",Observaciones=" + Motor.CrearParam(dcUpd,"Observaciones") + ",CalificacionPonderada=" + Motor.CrearParam(dcUpd,"CalificacionPonderada") + " where CodEvaluacion=" + Motor.CrearParam(dcUpd,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpd,"Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcUpd,"CodAtributo") + " and CodElemento=" + Motor.CrearParam(dcUpd,"CodElemento");

			//Instrucción SQL de Borrar
			dcDel.CommandText = @"Delete from EvaluacionEmpleadoElemento_TED  where CodEvaluacion=" + Motor.CrearParam(dcDel,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcDel,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcDel,"Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcDel,"CodAtributo") + " and CodElemento=" + Motor.CrearParam(dcDel,"CodElemento");

			//Instrucción SQL de Seleccionar
			dcSel.CommandText = @"Select CodElemento,Elemento,CodEvaluacion,CodEmpleado, Secuencia,CodAtributo,Meta,FechaLimite,Criterios,Evidencias,Puntaje,Calificacion,Observaciones from EvaluacionEmpleadoElemento_TED  where CodEvaluacion=" + Motor.CrearParam(dcSel,"CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcSel,"CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcSel,"Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcSel,"CodAtributo") + " and CodElemento=" + Motor.CrearParam(dcSel,"CodElemento");

        }
        
        /// <summary>
        /// Releases the connection, dataset and the four prepared commands only when disposing is
        /// true; the fields are cleared in both cases, and the base class gets its own cleanup
        /// last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) 
            {
				cnBD.Dispose();
				dsEvaluacionEmpleadoElemento.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
            }  
            
            cnBD = null;
            dsEvaluacionEmpleadoElemento = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
		
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Inserts one element row; the argument order follows the column order of the INSERT, with
        /// CodElemento first, unlike Actualizar, which takes the key codes first.
        /// </summary>
        public void Insertar(decimal CodElemento,string Elemento,decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,string Meta,DateTime FechaLimite,string Criterios,string Evidencias,decimal Puntaje,decimal Calificacion,string Observaciones, decimal CalificacionPonderada)
        {
			// The audit text is built before the permission checks, and calling ToString on the
			// string arguments means a null Elemento, Meta, Criterios, Evidencias or Observaciones
			// throws here, before anything is checked or written. Example: CodElemento 3 and
			// Elemento "Meta A" start the text as " CodElemento=3 Elemento=Meta A".
			string sDatosParametros=" CodElemento=" + CodElemento.ToString() + " Elemento=" + Elemento.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " Meta=" + Meta.ToString() + " FechaLimite=" + FechaLimite.ToString() + " Criterios=" + Criterios.ToString() + " Evidencias=" + Evidencias.ToString() + " Puntaje=" + Puntaje.ToString() + " Calificacion=" + Calificacion.ToString() + " Observaciones=" + Observaciones.ToString() + " CalificaionPonderada=" + CalificacionPonderada.ToString() ;
    			// The table-level permission for action "I" is checked, then the permission on the
    			// specific employee; if either check throws, no parameter is set and nothing is
    			// executed.
    			Motor.Seguridad.Permiso("EvaluacionEmpleadoElemento","I");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		
			// Each value goes to the parameter of the same name registered in the constructor;
			// decimals and the DateTime are passed as their own types here, whereas
			// ActualizaValoresUnidad passes text.
			Motor.ValorParam(dcIns,"CodElemento",CodElemento);
			Motor.ValorParam(dcIns,"Elemento",Elemento);
			Motor.ValorParam(dcIns,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcIns,"Secuencia",Secuencia);
			Motor.ValorParam(dcIns,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcIns,"Meta",Meta);
			Motor.ValorParam(dcIns,"FechaLimite",FechaLimite);
			Motor.ValorParam(dcIns,"Criterios",Criterios);
			Motor.ValorParam(dcIns,"Evidencias",Evidencias);
			Motor.ValorParam(dcIns,"Puntaje",Puntaje);
			Motor.ValorParam(dcIns,"Calificacion",Calificacion);
			Motor.ValorParam(dcIns,"Observaciones",Observaciones);
			Motor.ValorParam(dcIns, "CalificacionPonderada", CalificacionPonderada);
			// Executes the insert; only if this returns normally does the audit trail below record
			// it under the element code with action "I".
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista(CodElemento,"ED","EvaluacionEmpleadoElemento","I", sDatosParametros);
		}

        /// <summary>
        /// Updates the non-key columns of one element row, located by all five key codes in the
        /// WHERE clause; the key values themselves cannot be changed through this method.
        /// </summary>
        public void Actualizar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,decimal CodElemento,string Elemento,string Meta,DateTime FechaLimite,string Criterios,string Evidencias,decimal Puntaje,decimal Calificacion,string Observaciones, decimal CalificacionPonderada)
        {
			string sDatosParametros=" CodElemento=" + CodElemento.ToString() + " Elemento=" + Elemento.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " Meta=" + Meta.ToString() + " FechaLimite=" + FechaLimite.ToString() + " Criterios=" + Criterios.ToString() + " Evidencias=" + Evidencias.ToString() + " Puntaje=" + Puntaje.ToString() + " Calificacion=" + Calificacion.ToString() + " Observaciones=" + Observaciones.ToString() + " CalificaionPonderada=" + CalificacionPonderada.ToString() ;
	    	Motor.Seguridad.Permiso("EvaluacionEmpleadoElemento","U");	
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		
			Motor.ValorParam(dcUpd,"CodElemento",CodElemento);
			Motor.ValorParam(dcUpd,"Elemento",Elemento);
			Motor.ValorParam(dcUpd,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcUpd,"Secuencia",Secuencia);
			Motor.ValorParam(dcUpd,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcUpd,"Meta",Meta);
			Motor.ValorParam(dcUpd,"FechaLimite",FechaLimite);
			Motor.ValorParam(dcUpd,"Criterios",Criterios);
			Motor.ValorParam(dcUpd,"Evidencias",Evidencias);
			Motor.ValorParam(dcUpd,"Puntaje",Puntaje);
			Motor.ValorParam(dcUpd,"Calificacion",Calificacion);
			Motor.ValorParam(dcUpd,"Observaciones",Observaciones);
			Motor.ValorParam(dcUpd, "CalificacionPonderada", CalificacionPonderada);
			Motor.EjecutarNoQuery(dcUpd);
			// The audit entry is written with action "U" after the update runs, keyed by the
			// element code like the insert.
			Motor.Auditoria.Pista(CodElemento,"ED","EvaluacionEmpleadoElemento","U", sDatosParametros);
		}

        /// <summary>
        /// Loads the rows matching all five key codes into the shared dataset after the "S"
        /// permission checks; callers read the result through DataSource.
        /// </summary>
        public void Seleccionar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,decimal CodElemento)
        {
			string sDatosParametros=" CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " CodElemento=" + CodElemento.ToString() ;
    			Motor.Seguridad.Permiso("EvaluacionEmpleadoElemento","S");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		
			Motor.ValorParam(dcSel,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcSel,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcSel,"Secuencia",Secuencia);
			Motor.ValorParam(dcSel,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcSel,"CodElemento",CodElemento);
			// Motor.CargarDatos runs dcSel through daDatos into the EvaluacionEmpleadoElemento_TED
			// table of the shared dataset, the same table name that DataSource returns.
			Motor.CargarDatos(dsEvaluacionEmpleadoElemento,daDatos,"EvaluacionEmpleadoElemento_TED");
			Motor.Auditoria.Pista(CodElemento,"ED","EvaluacionEmpleadoElemento","S", sDatosParametros);
        }
        /// <summary>
        /// Deletes the row matching the five key codes after the "D" permission checks, then audits
        /// the deletion; because the audit follows execution, a delete that throws leaves no trail
        /// entry.
        /// </summary>
        public void Borrar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,decimal CodElemento)
        {
			string sDatosParametros=" CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " CodElemento=" + CodElemento.ToString() ;
    			Motor.Seguridad.Permiso("EvaluacionEmpleadoElemento", "D");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
		
			Motor.ValorParam(dcDel,"CodEvaluacion",CodEvaluacion);
			Motor.ValorParam(dcDel,"CodEmpleado",CodEmpleado);
			Motor.ValorParam(dcDel,"Secuencia",Secuencia);
			Motor.ValorParam(dcDel,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcDel,"CodElemento",CodElemento);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodElemento, "ED", "EvaluacionEmpleadoElemento", "D", sDatosParametros);
        }
        
        //Source
        public DataTable DataSource
        {
            // Returns the table that Seleccionar fills, read by name from the shared dataset.
            get { return dsEvaluacionEmpleadoElemento.Tables["EvaluacionEmpleadoElemento_TED"]; }
        }
    
		/// <summary>
		/// Builds an ad hoc SELECT over the element table with one condition for each filter
		/// argument whose text is not empty, then loads the result into a fresh filter dataset. The
		/// Object parameters let a caller pass an empty string to omit a condition. Unlike the
		/// prepared commands, only the table permission "S" is checked here, with no employee
		/// check.
		/// </summary>
		public void CargarFiltro(Object CodEvaluacion,Object CodEmpleado,decimal Secuencia,Object CodAtributo)
		{
				
			// sConector starts as " Where " and becomes " And " after the first condition, so the
			// keyword appears once. Example: CodEvaluacion 5, CodEmpleado "" and CodAtributo 2
			// yield Where on CodEvaluacion, then And on Secuencia, then And on CodAtributo,
			// skipping CodEmpleado, with each number formatted by Motor.Sql.Numero.
			string strSelect , strWhere="", sConector=" Where ";
			Motor.Seguridad.Permiso("EvaluacionEmpleadoElemento", "S");

			strSelect = "Select CodElemento, Elemento, Meta, FechaLimite, Puntaje, Calificacion From EvaluacionEmpleadoElemento_TED";

			// The comparison uses the ToString text, so an empty string omits the condition, while
			// a null argument throws here.
			if (CodEvaluacion.ToString() != "")
			{
				strWhere += sConector + "CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
				sConector = " And ";
			}
			if (CodEmpleado.ToString() != "")
			{
				strWhere += sConector + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
				sConector = " And ";
			}
			// Secuencia is a decimal, whose text is never empty, so this condition is added on
			// every call.
			if (Secuencia.ToString() != "")
			{
				strWhere += sConector + "Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
				sConector = " And ";
			}
			if (CodAtributo.ToString() != "")
			{
				strWhere += sConector + "CodAtributo=" + Motor.Sql.Numero(CodAtributo.ToString());
				sConector = " And ";
			}
			
			// A new command, dataset and adapter are created for each call, all on the shared
			// connection.
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new EvaluacionEmpleadoElementoFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

			dcSelFiltro.CommandText = strSelect + strWhere;
			// The rows land in a table named "Filtro", the name DataSourceFiltro reads.
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}
		
		/// <summary>
		/// Reads the "Filtro" table from the dataset of the most recent CargarFiltro call; dsFiltro
		/// is null until the first call, so reading this before then throws a
		/// NullReferenceException.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get {return dsFiltro.Tables["Filtro"];}
		}

        /// <summary>
        /// Proposes the next element code within one evaluation, employee, sequence and attribute
        /// as the current maximum plus one. Example: existing codes 1, 2 and 4 give 5, so gaps are
        /// not reused.
        /// </summary>
        public decimal SiguienteElemento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {
            string strSelect = "Select max(CodElemento)  From EvaluacionEmpleadoElemento_TED Where CodEvaluacion=" + CodEvaluacion.ToString() + " and CodEmpleado=" + CodEmpleado.ToString() + " and Secuencia=" + Secuencia.ToString() + " and CodAtributo=" + CodAtributo.ToString();

            // LeerEscalar is given "0" as the fallback value; when it returns that fallback, the
            // code proposed is 1.
            string sSigElemento = Motor.LeerEscalar(strSelect, "0").ToString();
            return (decimal.Parse(sSigElemento) + 1);
        }

        /// <summary>
        /// Looks up the upper limit configured for an attribute type in CalificacionLimite_TED.
        /// </summary>
        public decimal PuntajeLimite(decimal CodAtributoTipo)
        {
            string strSelect = "Select LimiteSuperior  From CalificacionLimite_TED Where CodAtributoTipo=" + CodAtributoTipo.ToString();

            string sPuntajeLimite = Motor.LeerEscalar(strSelect, "").ToString();
            // An empty result, which is the fallback given to LeerEscalar, becomes 0; any other
            // text must parse as a decimal, or decimal.Parse throws. Example: "20" returns 20.
            if (sPuntajeLimite == "")
                return 0;
            else
                return decimal.Parse(sPuntajeLimite);
        }

        /// <summary>
        /// Finds the group an attribute belongs to in atributo_teo, returning 0 when the lookup
        /// yields the empty fallback; the result has the type of group code that PuntajeLimiteGrupo
        /// and PuntajeTotalXAtributoGrupo take.
        /// </summary>
        public decimal GetCodigoAtributoGrupo(decimal CodAtributo)
        {
            string strSelect = "Select CodAtributoGrupo  From atributo_teo Where CodAtributo=" + CodAtributo.ToString();

            string sAtributoGrupo = Motor.LeerEscalar(strSelect, "").ToString();
            if (sAtributoGrupo == "")
                return 0;
            else
                return decimal.Parse(sAtributoGrupo);
        }

        /// <summary>
        /// Follows the same lookup pattern as PuntajeLimite, but keyed by attribute group in
        /// CalificacionLimite3_TED, with 0 for an empty result.
        /// </summary>
        public decimal PuntajeLimiteGrupo(decimal CodAtributoGrupo)
        {
            string strSelect = "Select LimiteSuperior  From CalificacionLimite3_TED Where CodAtributoGrupo=" + CodAtributoGrupo.ToString();

            string sResultado = Motor.LeerEscalar(strSelect, "").ToString();
            if (sResultado == "")
                return 0;
            else
                return decimal.Parse(sResultado);
        }

        /// <summary>
        /// Sums Puntaje over every element of one evaluation, employee and sequence, across all
        /// attributes. Unlike the totals below, it formats numbers with Motor.Sql.Numero and passes
        /// the integer 0 as the fallback before parsing the returned text.
        /// </summary>
        public decimal PuntajeTotal(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia)
        {
            string strSql = "Select sum(a.Puntaje) as Acumulado from EvaluacionEmpleadoElemento_TED a Where a.CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion) + " and a.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado)
                + " and a.Secuencia=" + Motor.Sql.Numero(Secuencia);
            decimal decTotal = decimal.Parse(Motor.LeerEscalar(strSql, 0).ToString());
            return decTotal;
        }

        /// <summary>
        /// Sums element Puntaje for one evaluation, employee and sequence, restricted to attributes
        /// of the given type. The join to EvaluacionEmpleadoAtributo_TED matches on all four shared
        /// key columns, so each element row pairs with the attribute row sharing those values, and
        /// the type filter is applied through that row.
        /// </summary>
        public decimal PuntajeTotalXAtributoTipo(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia,decimal CodAtributoTipo)
        {
            string strSelect = "Select sum(a.Puntaje) as Acumulado from EvaluacionEmpleadoElemento_TED a, EvaluacionEmpleadoAtributo_TED b Where a.CodEvaluacion=b.CodEvaluacion and a.CodEmpleado=b.CodEmpleado and a.Secuencia=b.Secuencia and a.CodAtributo=b.CodAtributo and a.CodEvaluacion=" + CodEvaluacion.ToString() + " and a.CodEmpleado=" + CodEmpleado.ToString() + " and a.Secuencia=" + Secuencia.ToString() + " and b.CodAtributoTipo=" + CodAtributoTipo.ToString();

            string sPuntaje = Motor.LeerEscalar(strSelect, "").ToString();
            if (sPuntaje == "")
                return 0;
            else
                return decimal.Parse(sPuntaje);
        }


        /// <summary>
        /// Gives the same kind of total, but selects attributes by their CODATRIBUTOGRUPO in
        /// atributo_teo; this join is on the attribute code only.
        /// </summary>
        public decimal PuntajeTotalXAtributoGrupo(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributoGrupo)
        {
            string strSelect = "select sum(a.puntaje) as  acumulado  from evaluacionempleadoelemento_ted a, atributo_teo b where a.CODATRIBUTO = b.CODATRIBUTO " +
                "  and a.CODEVALUACION = " + CodEvaluacion.ToString() + " and a.CODEMPLEADO = " + CodEmpleado.ToString() + " and a.SECUENCIA = " + Secuencia.ToString() + 
                " and b.CODATRIBUTOGRUPO = " + CodAtributoGrupo.ToString();

            string sPuntaje = Motor.LeerEscalar(strSelect, "").ToString();
            if (sPuntaje == "")
                return 0;
            else
                return decimal.Parse(sPuntaje);
        }

        /// <summary>
        /// Sums element Puntaje for a single attribute of one evaluation, employee and sequence,
        /// using the same four-column join as PuntajeTotalXAtributoTipo and filtering on the
        /// attribute row's code.
        /// </summary>
        public decimal PuntajeAcumulado(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {
            string strSelect = "Select sum(a.Puntaje) as Acumulado from EvaluacionEmpleadoElemento_TED a, EvaluacionEmpleadoAtributo_TED b Where a.CodEvaluacion=b.CodEvaluacion and a.CodEmpleado=b.CodEmpleado and a.Secuencia=b.Secuencia and a.CodAtributo=b.CodAtributo and a.CodEvaluacion=" + CodEvaluacion.ToString() + " and a.CodEmpleado=" + CodEmpleado.ToString() + " and a.Secuencia=" + Secuencia.ToString() + " and b.CodAtributo=" + CodAtributo.ToString();

            string sPuntaje = Motor.LeerEscalar(strSelect, "").ToString();
            if (sPuntaje == "")
                return 0;
            else
                return decimal.Parse(sPuntaje);
        }

        /// <summary>
        /// Sums Calificacion directly from the element table for one attribute, with no join; an
        /// empty result gives 0.
        /// </summary>
        public decimal CalificacionAcumulada(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {
            string strSelect = "Select sum(Calificacion) as Acumulado from EvaluacionEmpleadoElemento_TED Where CodEvaluacion=" + CodEvaluacion.ToString() + " and CodEmpleado=" + CodEmpleado.ToString() + " and Secuencia=" + Secuencia.ToString() + " and CodAtributo=" + CodAtributo.ToString();

            string sPuntaje = Motor.LeerEscalar(strSelect, "").ToString();
            if (sPuntaje == "")
                return 0;
            else
                return decimal.Parse(sPuntaje);
        }

        /// <summary>
        /// Counts element rows with a calificacion of 0 under rows of EvaluacionEmpleado2_TED for
        /// the same evaluation and employee whose fechaini is before FechaIni. Any exception,
        /// including a parse failure, is written to debug output, and the method returns 0.
        /// </summary>
        public int CalificacionesAnteriores(decimal CodEvaluacion,decimal CodEmpleado,string FechaIni)
        {
            int Res = 0;
            try
            {
                // The element and header rows are joined on evaluation, employee and sequence, and
                // Motor.Sql.Fecha formats the FechaIni text for the date comparison.
                string strSql = "select count(*) from EvaluacionEmpleado2_TED e,EvaluacionEmpleadoElemento_ted ee where ee.CodEvaluacion=e.CodEvaluacion And ee.codempleado=e.codempleado and ee.secuencia=e.secuencia and e.codevaluacion=" + CodEvaluacion.ToString()
                    + " and e.fechaini < " + Motor.Sql.Fecha(FechaIni) + " and e.codempleado = " + CodEmpleado.ToString() + " and ee.calificacion=0";

                Res = int.Parse(Motor.LeerEscalar(strSql, 0).ToString());
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
            return Res;
        }

        /// <summary>
        /// Writes a Puntaje and a Calificacion onto one row of EvaluacionEmpleadoAtributo_TED,
        /// located by evaluation, employee, sequence and attribute. Two separate UPDATE statements
        /// run in order, each on its own short-lived command on the shared connection, and numbers
        /// are passed to Motor.ValorParam as text.
        /// </summary>
        public void ActualizaValoresUnidad(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo, decimal CodAtributoTipo, decimal Puntaje, decimal Calificacion)
        {
            IDbCommand dcUpdPuntaje = Motor.CrearCommand(cnBD);
            dcUpdPuntaje.CommandText = @"Update EvaluacionEmpleadoAtributo_TED set Puntaje=" + Motor.CrearParam(dcUpdPuntaje,"Puntaje") + " where CodEvaluacion=" + Motor.CrearParam(dcUpdPuntaje, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpdPuntaje, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpdPuntaje, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcUpdPuntaje, "CodAtributo");
			Motor.ValorParam(dcUpdPuntaje,"CodEvaluacion",CodEvaluacion.ToString());
			Motor.ValorParam(dcUpdPuntaje,"CodEmpleado",CodEmpleado.ToString());
			Motor.ValorParam(dcUpdPuntaje,"Secuencia",Secuencia.ToString());
			Motor.ValorParam(dcUpdPuntaje,"CodAtributo",CodAtributo.ToString());
			Motor.ValorParam(dcUpdPuntaje,"Puntaje",Puntaje.ToString());
			Motor.EjecutarNoQuery(dcUpdPuntaje);
            dcUpdPuntaje.Dispose();

            // The second update repeats the same key condition; if the first statement throws,
            // this one is never reached.
            IDbCommand dcUpdCalifivacion = Motor.CrearCommand(cnBD);
            dcUpdCalifivacion.CommandText = @"Update EvaluacionEmpleadoAtributo_TED set Calificacion=" + Motor.CrearParam(dcUpdCalifivacion,"Calificacion") + " where CodEvaluacion=" + Motor.CrearParam(dcUpdCalifivacion, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpdCalifivacion, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpdCalifivacion, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcUpdCalifivacion, "CodAtributo");
			Motor.ValorParam(dcUpdCalifivacion,"CodEvaluacion",CodEvaluacion.ToString());
			Motor.ValorParam(dcUpdCalifivacion,"CodEmpleado",CodEmpleado.ToString());
			Motor.ValorParam(dcUpdCalifivacion,"Secuencia",Secuencia.ToString());
			Motor.ValorParam(dcUpdCalifivacion,"CodAtributo",CodAtributo.ToString());
			Motor.ValorParam(dcUpdCalifivacion,"Calificacion",Calificacion.ToString());
			Motor.EjecutarNoQuery(dcUpdCalifivacion);
            dcUpdCalifivacion.Dispose();
        }

        /// <summary>
        /// Sums the attribute-level calificacion, not the element-level one, over joined element
        /// and attribute rows for one attribute type. Because the join yields one row per element,
        /// an attribute's calificacion is counted once per element: an attribute scored 4 with
        /// three elements adds 12.
        /// </summary>
        public decimal CalificacionTotalXAtributoTipo(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributoTipo)
        {
            decimal buf;
            using (IDbCommand dcSelect = Motor.CrearCommand(cnBD))
            {
                // Unlike the string-built totals above, this query binds its values as parameters
                // through Motor.CrearParam and Motor.ValorParam.
                dcSelect.CommandText = " Select sum(a.calificacion) as Acumulado " +
                                            " from EvaluacionEmpleadoElemento_TED e, EvaluacionEmpleadoAtributo_TED a " +
                                            " Where e.CodEvaluacion = a.CodEvaluacion and e.CodEmpleado = a.CodEmpleado " +
                                            " and e.Secuencia = a.Secuencia and e.CodAtributo = a.CodAtributo " +
                                            " and e.CodEvaluacion = " + Motor.CrearParam(dcSelect, "CodEvaluacion") + 
                                            " and e.CodEmpleado = " + Motor.CrearParam(dcSelect, "CodEmpleado") + 
                                            " and e.Secuencia = " + Motor.CrearParam(dcSelect, "Secuencia") + 
                                            " and a.CodAtributoTipo = " + Motor.CrearParam(dcSelect, "CodAtributoTipo");

                Motor.ValorParam(dcSelect, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(dcSelect, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(dcSelect, "Secuencia", Secuencia.ToString());
                Motor.ValorParam(dcSelect, "CodAtributoTipo", CodAtributoTipo.ToString());

                // The integer 0 is the fallback handed to LeerEscalar before parsing, and the
                // using block disposes dcSelect once the scalar has been read.
                buf = decimal.Parse(Motor.LeerEscalar(dcSelect, 0).ToString());
            }
            return buf;
        }

        /// <summary>
        /// Counts joined element and attribute rows for one evaluation, employee, sequence and
        /// attribute type, giving the number of elements under attributes of that type.
        /// </summary>
        public decimal CompetenciasEvaluadasXAtributoTipo(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributoTipo)
        {
            decimal buf;
            using (IDbCommand dcSelect = Motor.CrearCommand(cnBD))
            {
                // Uses the same join and parameters as CalificacionTotalXAtributoTipo, with
                // count(*) in place of the sum.
                dcSelect.CommandText = " Select count(*) as Conteo " +
                                            " from EvaluacionEmpleadoElemento_TED e, EvaluacionEmpleadoAtributo_TED a " +
                                            " Where e.CodEvaluacion = a.CodEvaluacion and e.CodEmpleado = a.CodEmpleado " +
                                            " and e.Secuencia = a.Secuencia and e.CodAtributo = a.CodAtributo " +
                                            " and e.CodEvaluacion = " + Motor.CrearParam(dcSelect, "CodEvaluacion") +
                                            " and e.CodEmpleado = " + Motor.CrearParam(dcSelect, "CodEmpleado") +
                                            " and e.Secuencia = " + Motor.CrearParam(dcSelect, "Secuencia") +
                                            " and a.CodAtributoTipo = " + Motor.CrearParam(dcSelect, "CodAtributoTipo");

                Motor.ValorParam(dcSelect, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(dcSelect, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(dcSelect, "Secuencia", Secuencia.ToString());
                Motor.ValorParam(dcSelect, "CodAtributoTipo", CodAtributoTipo.ToString());
                Motor.EjecutarNoQuery(dcSelect);
                dcSelect.Dispose();

                buf = decimal.Parse(Motor.LeerEscalar(dcSelect, 0).ToString());
            }
            return buf;
        }

        /// <summary>
        /// Sets the same CalificacionPonderada on every element row whose attribute has the given
        /// type, for one evaluation, employee and sequence.
        /// </summary>
        public void ActualizaCalificacionPonderada(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributoTipo, decimal CalificacionPonderada)
        {
            IDbCommand dcUpdate = Motor.CrearCommand(cnBD);

            // The UPDATE targets a join subquery rather than a table, so the database must accept
            // updates through such a view; only the element column is written, since the subquery
            // selects e.calificacionponderada alone.
            dcUpdate.CommandText = " Update (select e.calificacionponderada " + 
                "from evaluacionempleadoelemento_ted e , evaluacionempleadoatributo_ted a " +
                " where  e.codevaluacion = a.codevaluacion and e.codempleado = a.codempleado " + 
                " and e.secuencia = a.secuencia and e.codatributo = a.codatributo " +
                "  and e.codevaluacion = " + Motor.CrearParam(dcUpdate, "CodEvaluacion") +
            " and e.codempleado = " + Motor.CrearParam(dcUpdate, "CodEmpleado") +
            " and e.secuencia = " + Motor.CrearParam(dcUpdate, "Secuencia") + 
            " and a.codatributotipo = " + Motor.CrearParam(dcUpdate, "CodAtributoTipo") +
            ") set CalificacionPonderada = " + Motor.CrearParam(dcUpdate, "CalificacionPonderada");

            Motor.ValorParam(dcUpdate, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpdate, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpdate, "Secuencia", Secuencia);
            Motor.ValorParam(dcUpdate, "CodAtributoTipo", CodAtributoTipo);
            Motor.ValorParam(dcUpdate, "CalificacionPonderada", CalificacionPonderada );
            Motor.EjecutarNoQuery(dcUpdate);
            dcUpdate.Dispose();
        }

        /// <summary>
        /// Returns how many element rows exist for an evaluation and employee under one attribute
        /// code, across all sequences; 0 means none. The value passed as CodAtributoTipo is matched
        /// against the CODATRIBUTO column.
        /// </summary>
        public decimal ExisteElemento(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributoTipo)
        {
            using (IDbCommand dcSelect = Motor.CrearCommand(cnBD))
            {
                dcSelect.CommandText = @" SELECT 
                                                            COUNT(*) 
                                                        FROM 
                                                            EvaluacionEmpleadoElemento_TED 
                                                        WHERE 
                                                            CODEVALUACION=" + Motor.CrearParam(dcSelect, "CodEvaluacion") +
                                                        @"
                                                        AND CODEMPLEADO=" + Motor.CrearParam(dcSelect, "CodEmpleado") +
                                                        @"
                                                        AND CODATRIBUTO=" + Motor.CrearParam(dcSelect, "CodAtributoTipo");

                Motor.ValorParam(dcSelect, "CodEvaluacion", CodEvaluacion.ToString());
                Motor.ValorParam(dcSelect, "CodEmpleado", CodEmpleado.ToString());
                Motor.ValorParam(dcSelect, "CodAtributoTipo", CodAtributoTipo.ToString());
                // Convert.ToDecimal turns the count returned by LeerEscalar into the result, with
                // 0 given as the fallback.
                return Convert.ToDecimal(Motor.LeerEscalar(dcSelect, 0));
            }
        }
    }
}
