/*
 * Reads and writes rows of EvaluacionEmpleado_TED, keyed by employee code and evaluation code. The
 * constructor opens one connection and prepares parameterized insert, update, delete and select
 * commands that are reused on every call. Each write or read first runs the Motor.Seguridad
 * checks, binds values by parameter name, runs the command through Motor, and then logs the key
 * and values text with Motor.Auditoria. Seleccionar fills a dataset read through DataSource, and
 * CargarFiltro fills a separate one read through DataSourceFiltro. Further helpers look up a
 * score's interpretation text, rewrite only ResultadoFinal, and read the stored CodIndicador.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using EVROLIN.HG.Comun;

namespace EvbeLio.ED.BD
{
	public class EvaluacionEmpleadoBD : EVROLIN.HG.BD.BaseBD 
	{
		#region	Atributos

		/// <summary>
		/// Dataset kept for the object's lifetime; Seleccionar loads its EvaluacionEmpleado_TED
		/// table, which DataSource returns.
		/// </summary>
		private EvaluacionEmpleadoDs	dsEvaluacionEmpleado;
		private IDbCommand				dcIns;  
		private IDbCommand				dcUpd; 
		private IDbCommand				dcDel; 
		private IDbCommand				dcSel; 
		/// <summary>
		/// Single connection shared by the four prepared commands and by the commands that
		/// CargarFiltro and ActualizarResultadoFinal create later.
		/// </summary>
		private IDbConnection			cnBD;
		private IDbDataAdapter			daDatos;

		#endregion  
		#region	Constructor
			
		public EvaluacionEmpleadoBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			dsEvaluacionEmpleado	= new EvaluacionEmpleadoDs();

			cnBD		= Motor.CrearConnection();
			dcIns		= Motor.CrearCommand(cnBD);
			dcUpd		= Motor.CrearCommand(cnBD);
			dcDel		= Motor.CrearCommand(cnBD);
			dcSel		= Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so Seleccionar only has to set dcSel's parameters before
			// loading through daDatos.
			daDatos		= Motor.CrearDataAdapter(dcSel);

			// The text CrearParam returns is spliced into the SQL, and ValorParam later sets the
			// value under the same name, so names must match between the two calls.
			dcIns.CommandText	= "Insert into EvaluacionEmpleado_TED(" +
									"CodEmpleado,CodEvaluacion,CodIndicador,CodEvaluador,PuntosFuertes,PuntosDebiles,Recomendaciones,RecursoReposicion,RecursoApelacion,ResultadoFinal" +
									") values(" +
									Motor.CrearParam(dcIns, "CodEmpleado") + "," +  
									Motor.CrearParam(dcIns, "CodEvaluacion") + "," +  
									Motor.CrearParam(dcIns, "CodIndicador") + "," +  
									Motor.CrearParam(dcIns, "CodEvaluador") + "," +  
									Motor.CrearParam(dcIns, "PuntosFuertes") + "," +  
									Motor.CrearParam(dcIns, "PuntosDebiles") + "," +  
									Motor.CrearParam(dcIns, "Recomendaciones") + "," +  
									Motor.CrearParam(dcIns, "RecursoReposicion") + "," +  
									Motor.CrearParam(dcIns, "RecursoApelacion") + "," +  
									Motor.CrearParam(dcIns, "ResultadoFinal") + 
									")";
			// Only the two key columns go in the where clause, and ResultadoFinal is not part of
			// this statement; ActualizarResultadoFinal changes that column separately.
			dcUpd.CommandText	= "Update EvaluacionEmpleado_TED set "  +
									"CodIndicador=" + Motor.CrearParam(dcUpd, "CodIndicador") + "," +  
									"CodEvaluador=" + Motor.CrearParam(dcUpd, "CodEvaluador") + "," +  
									"PuntosFuertes=" + Motor.CrearParam(dcUpd, "PuntosFuertes") + "," +  
									"PuntosDebiles=" + Motor.CrearParam(dcUpd, "PuntosDebiles") + "," +  
									"Recomendaciones=" + Motor.CrearParam(dcUpd, "Recomendaciones") + "," +  
									"RecursoReposicion=" + Motor.CrearParam(dcUpd, "RecursoReposicion") + "," +  
									"RecursoApelacion=" + Motor.CrearParam(dcUpd, "RecursoApelacion") + 
									" where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And " + 
									"CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion");
			dcDel.CommandText	= "Delete from EvaluacionEmpleado_TED " + 
									" where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And " + 
									"CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion");
			dcSel.CommandText	= "Select CodEmpleado,CodEvaluacion,CodIndicador,CodEvaluador,PuntosFuertes,PuntosDebiles,Recomendaciones,RecursoReposicion,RecursoApelacion,ResultadoFinal" + 
									" from EvaluacionEmpleado_TED " + 
									" where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion");
		}

		#endregion
		#region	Métodos

		/// <summary>
		/// Adds one evaluation row for an employee; the object parameters are passed to the command
		/// as given.
		/// </summary>
		public void Insertar(decimal CodEmpleado,decimal CodEvaluacion,string CodIndicador,decimal CodEvaluador,
							Object PuntosFuertes,Object PuntosDebiles,Object Recomendaciones,string RecursoReposicion,
							string RecursoApelacion,Object ResultadoFinal)
		{
			string       ValoresClave,ValoresNuevos;

			// Key and value text is built first so the audit entry can be written after the
			// insert; each argument is turned into text with ToString.
			ValoresClave	= " CodEmpleado=" + CodEmpleado.ToString() +
								" CodEvaluacion=" + CodEvaluacion.ToString();
			ValoresNuevos	= " CodIndicador=" + CodIndicador.ToString() + 
								" CodEvaluador=" + CodEvaluador.ToString() + 
								" PuntosFuertes=" + PuntosFuertes.ToString() + 
								" PuntosDebiles=" + PuntosDebiles.ToString() + 
								" Recomendaciones=" + Recomendaciones.ToString() + 
								" RecursoReposicion=" + RecursoReposicion.ToString() + 
								" RecursoApelacion=" + RecursoApelacion.ToString() + 
								" ResultadoFinal=" + ResultadoFinal.ToString();

			// Both permission checks come before any parameter is bound or the command is run.
			Motor.Seguridad.Permiso("EvaluacionEmpleado","I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcIns, "CodIndicador", CodIndicador);
			Motor.ValorParam(dcIns, "CodEvaluador", CodEvaluador);
			Motor.ValorParam(dcIns, "PuntosFuertes", PuntosFuertes);
			Motor.ValorParam(dcIns, "PuntosDebiles", PuntosDebiles);
			Motor.ValorParam(dcIns, "Recomendaciones", Recomendaciones);
			Motor.ValorParam(dcIns, "RecursoReposicion", RecursoReposicion);
			Motor.ValorParam(dcIns, "RecursoApelacion", RecursoApelacion);
			Motor.ValorParam(dcIns, "ResultadoFinal", ResultadoFinal);

			Motor.EjecutarNoQuery(dcIns);
 
			// Reached only once EjecutarNoQuery has returned, so the audit records the insert
			// after it has run.
			Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado", "I", ValoresClave + ValoresNuevos); 
		}

		/// <summary>
		/// Same flow as Insertar, but against dcUpd, which matches on CodEmpleado and
		/// CodEvaluacion.
		/// </summary>
		public void Actualizar(decimal CodEmpleado,decimal CodEvaluacion,string CodIndicador,decimal CodEvaluador,
							Object PuntosFuertes,Object PuntosDebiles,Object Recomendaciones,string RecursoReposicion,
							string RecursoApelacion,Object ResultadoFinal)
		{
			string       ValoresClave,ValoresNuevos;

			ValoresClave	= " CodEmpleado=" + CodEmpleado.ToString() +
								" CodEvaluacion=" + CodEvaluacion.ToString();
			// ResultadoFinal appears in the audit text even though dcUpd has no parameter for it.
			ValoresNuevos	= " CodIndicador=" + CodIndicador.ToString() + 
								" CodEvaluador=" + CodEvaluador.ToString() + 
								" PuntosFuertes=" + PuntosFuertes.ToString() + 
								" PuntosDebiles=" + PuntosDebiles.ToString() + 
								" Recomendaciones=" + Recomendaciones.ToString() + 
								" RecursoReposicion=" + RecursoReposicion.ToString() + 
								" RecursoApelacion=" + RecursoApelacion.ToString() + 
								" ResultadoFinal=" + ResultadoFinal.ToString();

			Motor.Seguridad.Permiso("EvaluacionEmpleado","U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcUpd, "CodIndicador", CodIndicador);
			Motor.ValorParam(dcUpd, "CodEvaluador", CodEvaluador);
			Motor.ValorParam(dcUpd, "PuntosFuertes", PuntosFuertes);
			Motor.ValorParam(dcUpd, "PuntosDebiles", PuntosDebiles);
			Motor.ValorParam(dcUpd, "Recomendaciones", Recomendaciones);
			Motor.ValorParam(dcUpd, "RecursoReposicion", RecursoReposicion);
			Motor.ValorParam(dcUpd, "RecursoApelacion", RecursoApelacion);

			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado", "U", ValoresClave + ValoresNuevos); 
		}

		/// <summary>
		/// Loads the row for one key pair into dsEvaluacionEmpleado; read the result through
		/// DataSource.
		/// </summary>
		public void Seleccionar(decimal CodEmpleado,decimal CodEvaluacion)
		{
			string       ValoresClave;

			ValoresClave	= " CodEmpleado=" + CodEmpleado.ToString() +
								" CodEvaluacion=" + CodEvaluacion.ToString();

			// Logged under the "S" action, the same code CargarFiltro checks.
			Motor.Seguridad.Permiso("EvaluacionEmpleado","S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);

			Motor.CargarDatos(dsEvaluacionEmpleado, daDatos, "EvaluacionEmpleado_TED");
				
			Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado", "S", ValoresClave); 
		}

		/// <summary>
		/// Deletes by the same key pair as dcUpd and dcSel.
		/// </summary>
		public void Borrar(decimal CodEmpleado,decimal CodEvaluacion)
		{
			string       ValoresClave;

			ValoresClave	= " CodEmpleado=" + CodEmpleado.ToString() +
								" CodEvaluacion=" + CodEvaluacion.ToString();

			Motor.Seguridad.Permiso("EvaluacionEmpleado","D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);

			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado", "D", ValoresClave); 
		}

		#endregion
		#region	Propiedades

		/// <summary>
		/// Returns the table filled by Seleccionar, read from the dataset by name.
		/// </summary>
		public DataTable DataSource 
		{
			get { return dsEvaluacionEmpleado.Tables["EvaluacionEmpleado_TED"]; }
		}

		#endregion

        #region Filtro
        #region	Atributos
        /// <summary>
        /// Created afresh by each CargarFiltro call; dsFiltro stays null until the first call, so
        /// DataSourceFiltro needs CargarFiltro to run first.
        /// </summary>
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        public DataSet dsFiltro;
        #endregion
        #region Métodos
        /// <summary>
        /// Reads summary rows from the EvaluacionEmpleado_VIED view; the filter values are written
        /// into the SQL text instead of being bound as parameters.
        /// </summary>
        public void CargarFiltro(decimal CodEmpleado, decimal CodEvaluacion)
        {
            string strSQL1, strSQL2 = "";

            Motor.Seguridad.Permiso("EvaluacionEmpleado","S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

            strSQL1 = "Select CodEmpleado, CodEvaluacion, Empleado, Evaluacion, Indicador, ResultadoFinal From EvaluacionEmpleado_VIED Where";

            strSQL2 = strSQL2 + " CodEmpleado=" + CodEmpleado.ToString();

            // The evaluation condition is skipped when the code prints as "0"; e.g. (12, 0) gives
            // " CodEmpleado=12", and (12, 5) adds " and  CodEvaluacion=5".
            if (CodEvaluacion.ToString() != "0")
                strSQL2 = strSQL2 + " and  CodEvaluacion=" + CodEvaluacion.ToString();
 
            // Each call replaces the previous command, dataset and adapter, still on the shared
            // connection.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = strSQL1 + strSQL2;

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
        }
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        #endregion
        #endregion

        #region Transacciones

        /// <summary>
        /// Returns the score followed by the interpretation whose range contains it, from
        /// EvaluacionInterpretacion_VIED.
        /// </summary>
        public string ObtenerResultadoFinal(decimal CodEvaluacion, decimal ResFinal)
        {
            string strSQL1, strSQL2, strInterpretacion;
            strSQL2 = "Select Interpretacion " +
                        "From EvaluacionInterpretacion_VIED " +
                        "Where CodEvaluacion=" + CodEvaluacion.ToString() + " and "
                        + ResFinal.ToString(CultureInfo.InvariantCulture) + " between RangoInferior and RangoSuperior";
            // "No disponible." is handed to LeerEscalar as the default for the read value, and the
            // result is converted to text.
            strSQL1 = Motor.LeerEscalar(strSQL2, "No disponible.").ToString();

            // Here the score uses the current culture, so with a comma culture the text reads like
            // "3,5 - " plus the interpretation.
            strInterpretacion = ResFinal.ToString() + " - " + strSQL1;

            return strInterpretacion;
        }

        /// <summary>
        /// Rewrites only ResultadoFinal for one key pair, with its own permission checks and audit
        /// entry.
        /// </summary>
        public void ActualizarResultadoFinal(decimal CodEmpleado, decimal CodEvaluacion, decimal Resultado)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleado","U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);

            // Built per call instead of kept as a field, which is why it is disposed after it
            // runs.
            IDbCommand dcUpdate = Motor.CrearCommand(cnBD);

            dcUpdate.CommandText = "Update EvaluacionEmpleado_TED set ResultadoFinal=" + Motor.CrearParam(dcUpdate, "ResultadoFinal") +
                " where CodEmpleado=" + Motor.CrearParam(dcUpdate, "CodEmpleado") +
                " And CodEvaluacion=" + Motor.CrearParam(dcUpdate, "CodEvaluacion");

            Motor.ValorParam(dcUpdate, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpdate, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpdate, "ResultadoFinal", Resultado);

            Motor.EjecutarNoQuery(dcUpdate);

            dcUpdate.Dispose();

            Motor.Auditoria.Pista(CodEmpleado, "ED", "EvaluacionEmpleado", "U",
                " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() +
                " ResultadoFinal=" + Resultado.ToString());
        }

        /// <summary>
        /// Gives the CodIndicador stored for one key pair as text, with "0" passed to LeerEscalar
        /// as the default.
        /// </summary>
        public string ObtenerIndicadorPadre(decimal CodEmpleado, decimal CodEvaluacion)
        {
            // Both codes are written into the SQL text directly, and no permission check runs
            // before this read.
            string strSQL1 = "Select CodIndicador from EvaluacionEmpleado_TED where CodEmpleado=" + CodEmpleado.ToString() +
                                " and CodEvaluacion=" + CodEvaluacion.ToString();
            string indicadorPadre = Motor.LeerEscalar(strSQL1, "0").ToString();

            return indicadorPadre;
        }

        #endregion


	}
}
