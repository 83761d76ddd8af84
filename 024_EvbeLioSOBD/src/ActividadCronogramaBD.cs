/*
 * Data access for the ActividadCronograma_TSO table, its events in ActividadCronogramaEvento_TSO
 * and its material links in MaterialXActividad_TSO, all run through the injected Motor. Each write
 * follows the same sequence: open a transaction, check the permission, rebuild a reusable
 * command's text and parameters, execute, log an audit trail, commit, and on any exception roll
 * back and rethrow. Selection loads rows into a typed dataset that DataSource exposes.
 * CargarFiltro builds a standalone filter command, and the two Obtener methods read single scalar
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.SO.BD
{
    /// <summary>
    ///		Clase para acceder a la tabla ActividadCronograma_TSO.
    /// </summary>
    /// 
    public class ActividadCronogramaBD : BaseBD
    {
		
		/// <summary>
		///		Constructor sencillo de la clase ActividadCronogramaBD.
		/// </summary>
		public ActividadCronogramaBD(Motor motor) : base(motor) 
		{
			// Typed dataset that Seleccionar fills and the DataSource property exposes.
			dsActividadCronograma = new ActividadCronogramaDs();
			dsActividadCronogramaFlt = new ActividadCronogramaFltDs();
			// All commands created below share this one connection object.
			cnBD = Motor.CrearConnection();
		
			// Crear coleccion de comandos
			dcIns = Motor.CrearCommand(cnBD);
			// Kept separate from dcIns because ActualizarMateriales sets its text once and then
			// reassigns parameter values row by row.
			dcInsMaterial = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcDelMaterial = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so Seleccionar only needs to rewrite dcSel's text and
			// parameters before loading through it.
			daDatos = Motor.CrearDataAdapter(dcSel);
		
		}
		
		/// <summary>
		///		Método que permite seleccionar las filas que cumplan la condicion.
		///</summary>
		public void Seleccionar(decimal codActividad)
		{
			// The select permission is checked before any query text is built.
			Motor.Seguridad.Permiso("ActividadCronograma","S");
			
			// CrearParam receives the command, so parameters from an earlier call are cleared
			// first to avoid stale or duplicate entries on this reused command.
			dcSel.Parameters.Clear();
			dcSel.CommandText = "SELECT codactividad, codplansegsaltrabajo, codsubprograma, codprograma, "
				+ "actividad, codestadoactividad, costos, metodologia, ejecutante, eventosprogramados, "
                + "poblacion, indicador, observaciones, nombreejecutante FROM ActividadCronograma_TSO" 
				+ " WHERE codactividad = " + Motor.CrearParam(dcSel, "CodActividad", codActividad);
				
			// Loads the result into the "ActividadCronograma_TSO" table of the dataset, which
			// DataSource then returns.
			Motor.CargarDatos(dsActividadCronograma, daDatos, "ActividadCronograma_TSO");
			
			string key = string.Format("CodActividad={0}",codActividad);
			// The audit entry is written only after loading has returned without an exception.
			Motor.Auditoria.Pista("SO", "ActividadCronograma", "S", key);
		}
		
				/// <summary>
		///		Este método retorna un comando seleccionando los registros que cumplan con el filtro establecido.
		/// </summary>
		/// <param name="codPlanSegSalTrabajo">El código del plan de seguridad</param>
		/// <param name="codPrograma">El código del programa del plan de seguridad</param>
		/// <param name="codSubPrograma">El código del subprograma del plan de seguridad</param>
		/// <param name="codActividad">El código de la actividad del plan de seguridad</param>
		/// <param name="CodEmpresa">El código de la seccional</param>
		/// <returns>Comando</returns>
		public IDbCommand CargarFiltro(object codPlanSegSalTrabajo, object codPrograma, object codSubPrograma, object codActividad, object CodEmpresa)
		{
			Motor.Seguridad.Permiso("ActividadCronograma", "S");
			// Each call builds a new command rather than reusing a field, so the caller owns the
			// returned command.
			IDbCommand cmd = Motor.CrearCommand(cnBD);
			{
				// Only non-empty values add a condition. The first three arguments are compared
				// through ToString, so a null argument throws at that call and DBNull.Value (whose
				// text is empty) adds nothing.
				if (!codPlanSegSalTrabajo.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                    cmd.CommandText += " AND CODPLANSEGSALTRABAJO = " + Motor.CrearParam(cmd, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo.ToString());
                if (!codPrograma.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
					cmd.CommandText += " AND CODPROGRAMA = " + Motor.CrearParam(cmd, "CodPrograma", codPrograma);
				if (!codSubPrograma.ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
					cmd.CommandText += " AND CODSUBPROGRAMA = " + Motor.CrearParam(cmd, "CodSubPrograma", codSubPrograma);
				// Unlike the three codes above, the activity and company arguments are skipped
				// only when they are DBNull.Value, not when they are empty strings.
				if (codActividad != DBNull.Value)
					cmd.CommandText += " AND CodAct = " + Motor.CrearParam(cmd, "CodAct", codActividad);
				
				if (CodEmpresa != DBNull.Value)
				{
					// A value of -1 restricts the result to rows whose CODSECCIONAL is -1. Any
					// other value, for example 5, gives "CODSECCIONAL = -1 OR CODSECCIONAL = 5",
					// so rows marked -1 are always included alongside that company's rows.
					if (CodEmpresa.ToString() == "-1")
					cmd.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(cmd, "CodEmpresa", -1);
					else
					cmd.CommandText += " AND ((CODSECCIONAL = -1) OR (CODSECCIONAL = " + Motor.CrearParam(cmd, "CodEmpresa", CodEmpresa) + "))";
					
				}
				
					
				// The returned text holds only the accumulated conditions, each beginning with "
				// AND". It is empty when every argument was skipped.
				return cmd;
			}
			
		}
		/// <summary>
		///		Método específico para insertar registros en ActividadCronograma_TSO.
		/// </summary>
		public void Insertar(decimal codActividad, decimal codPlanSegSalTrabajo, decimal codSubPrograma, decimal codPrograma, string actividad, decimal codEstadoActividad, decimal costos, string metodologia, string ejecutante, decimal eventosprogramados, string poblacion, string indicador, string observaciones, string NombreEjecutante, decimal Seccional)
		{
			try
			{
				// The transaction is opened before the permission check, so a permission failure
				// also passes through the rollback path below.
				Motor.BeginTransaction();
				Motor.Seguridad.Permiso("ActividadCronograma","I");
				
				dcIns.Parameters.Clear();
				// Fifteen columns are inserted, including seccional, which Actualizar never
				// changes afterward.
				dcIns.CommandText = "INSERT INTO ActividadCronograma_TSO (codactividad, codplansegsaltrabajo, codsubprograma, codprograma, "
					+ "actividad, codestadoactividad, costos, metodologia, ejecutante, eventosprogramados, "
                    + "poblacion, indicador, observaciones, nombreejecutante,seccional) VALUES ("
					+ Motor.CrearParam(dcIns, "CodActividad", codActividad) + ", "
					+ Motor.CrearParam(dcIns, "CodPlanSegSalTrabajo", codPlanSegSalTrabajo) + ", "
					+ Motor.CrearParam(dcIns, "CodSubPrograma", codSubPrograma) + ", "
					+ Motor.CrearParam(dcIns, "CodPrograma", codPrograma) + ", "
					+ Motor.CrearParam(dcIns, "Actividad", actividad) + ", "
					+ Motor.CrearParam(dcIns, "CodEstadoActividad", codEstadoActividad) + ", "
					+ Motor.CrearParam(dcIns, "Costos", costos) + ", "
					+ Motor.CrearParam(dcIns, "Metodologia", metodologia) + ", "
					+ Motor.CrearParam(dcIns, "Ejecutante", ejecutante) + ", "
					+ Motor.CrearParam(dcIns, "EventosProgramados", eventosprogramados) + ", "
					+ Motor.CrearParam(dcIns, "Poblacion", poblacion) + ", "
					+ Motor.CrearParam(dcIns, "Indicador", indicador) + ", "
					+ Motor.CrearParam(dcIns, "Observaciones", observaciones) + ", "
					+ Motor.CrearParam(dcIns, "NombreEjecutante", NombreEjecutante) + ", "
					+ Motor.CrearParam(dcIns, "Seccional", Seccional) + ")";
					
				Motor.EjecutarNoQuery(dcIns);
					
				// The audit key records only the first eleven values, in the order of its format
				// placeholders.
				string key = string.Format ("CodActividad={0} CodPlanSegSalTrabajo={1} CodSubPrograma={2} Actividad={3} CodEstadoActividad={4} Costos={5} Metodologia={6} Ejecutante={7} EventosProgramados={8} Poblacion={9} Indicador={10}", 
					codActividad, codPlanSegSalTrabajo, codSubPrograma, actividad, codEstadoActividad, costos, metodologia, ejecutante, eventosprogramados, poblacion, indicador);
				Motor.Auditoria.Pista("SO", "ActividadCronograma", "I", key);
					
				Motor.CommitTransaction();
			}
			catch
			{
				// Rollback runs only when a transaction is still active, because the failure may
				// have happened after commit or before the transaction opened.
				if (Motor.TransaccionActiva)
				Motor.RollbackTransaction();
				// The bare throw rethrows the original exception with its stack trace intact after
				// cleanup.
				throw;
			}
		}
		
				/// <summary>
		///		Método específico para insertar registros en ActividadCronogramaEvento_TSO
		/// </summary>
		public void InsertarEvento(decimal codEvento, decimal codActividad, DateTime FechaInicio, DateTime FechaFin, decimal IntensidadHoraria, decimal PersonasProgramadas, object PersonasAsistentes, object CodSoporte, object CodSeccional)
		{
			try
			{
				Motor.BeginTransaction();
				Motor.Seguridad.Permiso("ActividadCronogramaEvento","I");
				
				// dcIns is shared with Insertar, so the command is fully rebuilt here, and its
				// parameters are cleared first.
				dcIns.Parameters.Clear();
				// PersonasAsistentes, CodSoporte and CodSeccional are typed as object so that
				// callers can pass DBNull.Value for missing values.
				dcIns.CommandText = "INSERT INTO ActividadCronogramaEvento_TSO (codEvento, codactividad, fechainicio, fechafin, "
				+ "intensidadhoraria, personasprogramadas, personasasistentes, codsoporte,seccional) VALUES ("
				+ Motor.CrearParam(dcIns, "codEvento", codEvento) + ", "
				+ Motor.CrearParam(dcIns, "codactividad", codActividad) + ", "
				+ Motor.CrearParam(dcIns, "fechainicio", FechaInicio) + ", "
				+ Motor.CrearParam(dcIns, "fechafin", FechaFin) + ", "
				+ Motor.CrearParam(dcIns, "intensidadhoraria", IntensidadHoraria) + ", "
				+ Motor.CrearParam(dcIns, "personasprogramadas", PersonasProgramadas) + ", "
				+ Motor.CrearParam(dcIns, "personasasistentes", PersonasAsistentes) + ", "
				+ Motor.CrearParam(dcIns, "codsoporte", CodSoporte) + ", "
				+ Motor.CrearParam(dcIns, "seccional", CodSeccional) + ")";
				
				Motor.EjecutarNoQuery(dcIns);
				
				string key = string.Format ("CodEvento = {0} CodActividad={1} FechaInicio={2} FechaFin={3} IntensidadHoraria={4} PersonasProgramadas={5} PersonasAsistentes={6} CodSoporte={7}", 
					codEvento, codActividad, FechaInicio, FechaFin, IntensidadHoraria, PersonasProgramadas, PersonasAsistentes, CodSoporte);
				Motor.Auditoria.Pista("SO", "ActividadCronogramaEvento", "I", key);
				
				Motor.CommitTransaction();
			}
			catch
			{
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				throw;
			}
		}
		
		/// <summary>
		///		Método encargado de actualizar registros en ActividadCronograma_TSO.
		/// </summary>
		public void Actualizar(decimal codActividad, string actividad, decimal codEstadoActividad, decimal costos, string metodologia, string ejecutante, decimal eventosprogramados, string poblacion, string indicador, string observaciones, string NombreEjecutante)
		{
			try
			{
				Motor.BeginTransaction();
				Motor.Seguridad.Permiso("ActividadCronograma","U");
	
				dcUpd.Parameters.Clear();
				// Only descriptive fields are updated. Plan, program, subprogram and seccional
				// keep the values written by Insertar, and the row is matched by codactividad
				// alone.
				dcUpd.CommandText = "UPDATE ActividadCronograma_TSO SET actividad = " + Motor.CrearParam(dcUpd, "Actividad", actividad) + ", " 
					+ " codestadoactividad = " + Motor.CrearParam(dcUpd, "CodEstadoActividad", codEstadoActividad) + ", " 
					+ " costos = " + Motor.CrearParam(dcUpd, "Costos", costos) + ", " 
					+ " metodologia = " + Motor.CrearParam(dcUpd, "Metodologia", metodologia) + ", " 
					+ " ejecutante = " + Motor.CrearParam(dcUpd, "Ejecutante", ejecutante) + ", " 
					+ " eventosprogramados = " + Motor.CrearParam(dcUpd, "EventosProgramados", eventosprogramados) + ", " 
					+ " poblacion = " + Motor.CrearParam(dcUpd, "Poblacion", poblacion) + ", " 
					+ " Indicador = " + Motor.CrearParam(dcUpd, "Indicador", indicador) + ", " 
					+ " Observaciones = " + Motor.CrearParam(dcUpd, "Observaciones", observaciones) + ", " 
					+ " nombreejecutante = " + Motor.CrearParam(dcUpd, "nombreejecutante", NombreEjecutante) + " WHERE codactividad = " + Motor.CrearParam(dcUpd, "CodActividad", codActividad);
					
				Motor.EjecutarNoQuery(dcUpd);
					
				string key = string.Format("CodActividad={0} Actividad={1} CodEstadoActividad={2} Costos={3} Metodologia={4} Ejecutante={5} EventosProgramados={6} Poblacion={7} Indicador={8}", 
					codActividad, actividad, codEstadoActividad, costos, metodologia, ejecutante,eventosprogramados, poblacion, indicador);
				Motor.Auditoria.Pista("SO", "ActividadCronograma", "U", key);
					
				Motor.CommitTransaction();
			}
			catch
			{
				if (Motor.TransaccionActiva)
				Motor.RollbackTransaction();
				throw;
			}
		}
		
		/// <summary>
		///		Método encargado de actualizar registros en ActividadCronogramaEvento_TSO.
		/// </summary>
		public void ActualizarEvento(decimal codEvento, DateTime FechaInicio, DateTime FechaFin, decimal IntensidadHoraria, decimal PersonasProgramadas, object PersonasAsistentes, object CodSoporte)
		{
			try
			{
				Motor.BeginTransaction();
				Motor.Seguridad.Permiso("ActividadCronogramaEvento","U");
				
				dcUpd.Parameters.Clear();
				// The event is located by codevento only. Its codactividad and seccional are left
				// unchanged.
				dcUpd.CommandText = "UPDATE ActividadCronogramaEvento_TSO SET FechaInicio = " + Motor.CrearParam(dcUpd, "FechaInicio", FechaInicio) + ", " 
					+ " FechaFin = " + Motor.CrearParam(dcUpd, "FechaFin", FechaFin) + ", " 
					+ " IntensidadHoraria = " + Motor.CrearParam(dcUpd, "IntensidadHoraria", IntensidadHoraria) + ", " 
					+ " PersonasProgramadas = " + Motor.CrearParam(dcUpd, "PersonasProgramadas", PersonasProgramadas) + ", " 
					+ " PersonasAsistentes = " + Motor.CrearParam(dcUpd, "PersonasAsistentes", PersonasAsistentes) + ", " 
					+ " CodSoporte = " + Motor.CrearParam(dcUpd, "CodSoporte", CodSoporte) 
					+ " WHERE codevento = " + Motor.CrearParam(dcUpd, "codevento", codEvento);
					
				Motor.EjecutarNoQuery(dcUpd);
					
				string key = string.Format("CodEvento = {0} FechaInicio={1} FechaFin={2} IntensidadHoraria={3} PersonasProgramadas={4} PersonasAsistentes={5} CodSoporte={6}", 
					codEvento, FechaInicio, FechaFin, IntensidadHoraria, PersonasProgramadas, PersonasAsistentes, CodSoporte);
				Motor.Auditoria.Pista("SO", "ActividadCronogramaEvento", "U", key);
					
				Motor.CommitTransaction();
			}
			catch
			{
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				throw;
			}
		}	
		
		/// <summary>
		/// Replaces an activity's material set in full: every existing link is deleted, then one
		/// row is inserted per dictionary key. The dictionary's string values are not used. This
		/// method opens no transaction and checks no permission of its own, so it runs inside
		/// whatever transaction the caller, such as Eliminar, has open.
		/// </summary>
		public string ActualizarMateriales(decimal codActividad, Dictionary<decimal, string> materiales)
		{
			dcDelMaterial.Parameters.Clear();
			dcDelMaterial.CommandText = "DELETE FROM MaterialXActividad_TSO WHERE codactividad = " 
				+ Motor.CrearParam(dcDelMaterial, "CodActividad", codActividad);
			// The delete always runs, so passing an empty dictionary simply clears the activity's
			// materials.
			Motor.EjecutarNoQuery(dcDelMaterial);

			string materialesAgregados = string.Empty;
			if (materiales.Count > 0)
			{
				// The text is built with value-less parameters. Their values are set for each row
				// in the loop.
				dcInsMaterial.CommandText = "INSERT INTO MaterialXActividad_TSO (codactividad, codmaterial) VALUES ("
					+ Motor.CrearParam(dcInsMaterial, "CodActividad") + ", " 
					+ Motor.CrearParam(dcInsMaterial, "CodMaterial") + ")";

				foreach (KeyValuePair<decimal, string> material in materiales)
				{
					Motor.ValorParam(dcInsMaterial, "CodActividad", codActividad);
					Motor.ValorParam(dcInsMaterial, "CodMaterial", material.Key);

					// One INSERT runs per material key.
					Motor.EjecutarNoQuery(dcInsMaterial);

					materialesAgregados = materialesAgregados + material.Key.ToString() + ", ";
				}
			}

			// Example: keys 3 and 7 accumulate "3, 7, ", and trimming trailing commas and spaces
			// returns "3, 7". An empty dictionary returns an empty string.
			return materialesAgregados.TrimEnd(new char[] { ',', ' ' });
		}

		/// <summary>
		///		Método encargado de eliminar registros de ActividadCronograma_TSO.
		/// </summary>
		public void Eliminar(decimal codActividad)
		{
			try
			{
				Motor.BeginTransaction();

				// Material links for the activity are removed first, between BeginTransaction and
				// Commit, so they go in the same unit as the activity delete.
				ActualizarMateriales(codActividad, new Dictionary<decimal, string>());

				// This permission check runs after the material delete has executed, but a failure
				// here still reaches the rollback below.
				Motor.Seguridad.Permiso("ActividadCronograma","D");
				
				dcDel.Parameters.Clear();
				dcDel.CommandText = "DELETE FROM ActividadCronograma_TSO WHERE codactividad = " 
					+ Motor.CrearParam(dcDel, "CodActividad", codActividad);
					
				Motor.EjecutarNoQuery(dcDel);
					
				string key = string.Format("CodActividad={0}",codActividad);
				Motor.Auditoria.Pista("SO", "ActividadCronograma", "D", key);
					
				Motor.CommitTransaction();
			}
			catch
			{
				if (Motor.TransaccionActiva)
				Motor.RollbackTransaction();
				throw;
			}
		}
		
		/// <summary>
		///		Método encargado de eliminar registros de ActividadCronogramaEvento_TSO.
		/// </summary>
		public void EliminarEvento(decimal codEvento)
		{
			try
			{
				// Only the single event row is deleted. The parent activity and its materials are
				// not touched.
				Motor.BeginTransaction();
				Motor.Seguridad.Permiso("ActividadCronogramaEvento","D");
				
				dcDel.Parameters.Clear();
				dcDel.CommandText = "DELETE FROM ActividadCronogramaEvento_TSO WHERE CodEvento = " 
					+ Motor.CrearParam(dcDel, "CodEvento", codEvento);
					
				Motor.EjecutarNoQuery(dcDel);
					
				string key = string.Format("CodEvento={0}", codEvento);
				Motor.Auditoria.Pista("SO", "ActividadCronogramaEvento", "D", key);
					
				Motor.CommitTransaction();
			}
			catch
			{
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				throw;
			}
		}
		
		public decimal ObtenerAvance(decimal codEstadoActividad)
		{
		    // The code's decimal text is embedded directly in the query instead of being added
		    // through CrearParam.
		    string query = "SELECT avance "+
				               "FROM EstadoActividad_TSO "+
							   "WHERE codEstadoActividad = "+codEstadoActividad.ToString();
		    // The scalar is converted to text and parsed back into a decimal.
		    decimal Avance = decimal.Parse(Motor.LeerEscalar(query, 0).ToString());
            return Avance;
		}
		
		public decimal ObtenerPorcentajeAvance(decimal codPlanSegSalTrabajo)
		{
			// Averages the avance of the plan's activities by joining each activity to its state.
			// For example, two activities whose states have avance 50 and 100 give 150 / 2 =
			// 75.00, rounded to two decimals.
			string query = "SELECT ROUND(SUM(ea.avance) / COUNT(*), 2) AS promedio"+
                           " FROM ActividadCronograma_TSO ac, EstadoActividad_TSO ea"+
						   " WHERE ea.codestadoactividad = ac.codestadoactividad"+
						   " AND ac.codPlanSegSalTrabajo = "+codPlanSegSalTrabajo.ToString();
			decimal promedio = decimal.Parse(Motor.LeerEscalar(query, 0).ToString());
			return promedio;
		}
		
		/// <summary>
		/// Returns the table filled by the most recent Seleccionar call.
		/// </summary>
		public DataTable DataSource
		{
			get { return dsActividadCronograma.Tables["ActividadCronograma_TSO"]; }
		}
		/// <summary>
		/// Returns the "Filtro" table of the filter dataset created in the constructor.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get { return dsActividadCronogramaFlt.Tables["Filtro"]; }
		}
				
		/// <summary>
		///		Metodo que libera memoria cuando no se estan usando los objetos
		///		de esta clase.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed resources (datasets, connection and the six commands) are disposed only when
			// disposing is true. The references are nulled in either case.
			if (disposing)
			{
				dsActividadCronograma.Dispose();
				dsActividadCronogramaFlt.Dispose();
				cnBD.Dispose();
				dcIns.Dispose();
				dcInsMaterial.Dispose();
				dcUpd.Dispose();
				dcSel.Dispose();
				dcDel.Dispose();
				dcDelMaterial.Dispose();
			}
				
			dsActividadCronograma = null;
			dsActividadCronogramaFlt = null;
			cnBD = null;
			dcIns = null;
			dcInsMaterial = null;
			dcUpd = null;
			dcSel = null;
			dcDel = null;
			dcDelMaterial = null;
				
			// The base class runs its own cleanup last, after this class's resources have been
			// released.
			base.Dispose(disposing);
		}

		private ActividadCronogramaDs dsActividadCronograma;
		private ActividadCronogramaFltDs dsActividadCronogramaFlt;
		private IDbConnection cnBD;
		private IDbCommand dcIns;
		private IDbCommand dcInsMaterial;
		private IDbCommand dcUpd;
		private IDbCommand dcSel;
		private IDbCommand dcDel;
		private IDbCommand dcDelMaterial;
		/// <summary>
		/// Adapter created in the constructor over dcSel and used by Seleccionar.
		/// </summary>
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
   }
}
