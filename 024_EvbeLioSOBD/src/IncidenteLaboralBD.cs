/*
 * Gives data access to the IncidenteLaboral_TSO table: reading one incident into a typed dataset,
 * building a filter command, inserting, updating and deleting. Every command is created over the
 * single connection opened in the constructor, and the select command also feeds the data adapter,
 * so Seleccionar fills the table that DataSource then exposes. Seleccionar, CargarFiltro,
 * Insertar, Actualizar and Eliminar first check permission with Motor.Seguridad.Permiso. The four
 * methods that run SQL then record an audit trail through Motor.Auditoria.Pista once the SQL has
 * run. Eliminar wraps the removal of the incident and its linked analysis rows in one transaction.
 */
namespace EvbeLio.SO.BD
{
	using System;
	using System.Data;
	using EVROLIN.HG.BD;
	
	///<summary>
	///Clase de acceso a la base de datos que contiene los métodos para procesar la tabla IncidenteLaboral.
	///</summary>
	public class IncidenteLaboralBD : BaseBD
	{
		/// <summary>
		/// Typed dataset that Seleccionar fills and DataSource reads; it lives as long as this
		/// object, so each Seleccionar loads into the same table.
		/// </summary>
		private IncidenteLaboralDs dsIncidenteLaboral;
		private IncidenteLaboralFltDs dsIncidenteLaboralFlt;
		private IDbConnection cnBD;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcSel;
		private IDbCommand dcDel;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		
		/// <summary>
		/// All four commands share cnBD, and daDatos is bound to dcSel, so any text written to
		/// dcSel is what the adapter runs.
		/// </summary>
		public IncidenteLaboralBD(Motor motor) : base(motor)
		{
			dsIncidenteLaboral = new IncidenteLaboralDs();
			dsIncidenteLaboralFlt = new IncidenteLaboralFltDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
		}
		
		public void Seleccionar(decimal codIncidenteLaboral)
		{
			Motor.Seguridad.Permiso("IncidenteLaboral", "S");
			
			dcSel.Parameters.Clear();
			// The parameters are cleared before the text is rebuilt because dcSel is reused
			// between calls and each call adds the key parameter again.
			dcSel.CommandText = "SELECT codincidentelaboral, codcentrotrabajo, codzona, codtipoevento, fechaincidente" +
					", codempleado, fechafallecimiento, diasincapacidad, diasperdidos, codtipoenfermedad" +
					" FROM IncidenteLaboral_TSO" +
					" WHERE codincidentelaboral = " + Motor.CrearParam(dcSel, "CodIncidenteLaboral", codIncidenteLaboral);

			// The rows go into the "IncidenteLaboral_TSO" table of dsIncidenteLaboral through
			// daDatos, which runs the dcSel text set just above.
			Motor.CargarDatos(dsIncidenteLaboral, daDatos, "IncidenteLaboral_TSO");
			string Datos = string.Format("CodIncidenteLaboral={0}", codIncidenteLaboral);  
			Motor.Auditoria.Pista("SO", "IncidenteLaboral", "S", Datos);
		}

		/// <summary>
		/// Returns the command without running it, and the caller owns it. Each argument that is
		/// not DBNull.Value appends " AND column = parameter". For example, with only codZona and
		/// codEmpleado set, the text becomes " AND CODAREATRABAJO = p1 AND CODEMPLEADO = p2". With
		/// all four set to DBNull.Value, the text stays empty.
		/// </summary>
		public IDbCommand CargarFiltro(object codCentroTrabajo, object codZona, object codEmpleado, object codTipoEvento)
		{
			Motor.Seguridad.Permiso("IncidenteLaboral", "S");
			
			IDbCommand dc = Motor.CrearCommand(cnBD);
			{
				if (codCentroTrabajo != DBNull.Value) 
					dc.CommandText += " AND CODCENTROTRABAJO = " + Motor.CrearParam(dc, "CodCentroTrabajo", codCentroTrabajo);
				// The zone value is matched against the CODAREATRABAJO column.
				if (codZona != DBNull.Value) 
					dc.CommandText += " AND CODAREATRABAJO = " + Motor.CrearParam(dc, "CODAREATRABAJO", codZona);
				if (codEmpleado != DBNull.Value)
					dc.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dc, "CodEmpleado", codEmpleado);
				if (codTipoEvento != DBNull.Value)
					dc.CommandText += " AND CODTIPOEVENTO = " + Motor.CrearParam(dc, "CodTipoEvento", codTipoEvento); 
					
				return dc;
			}
		}

		public void Insertar(decimal codIncidenteLaboral, decimal codCentroTrabajo, string codZona, decimal codTipoEvento, DateTime fechaIncidente, decimal codEmpleado, object fechaFallecimiento, object diasIncapacidad, object diasPerdidos, decimal codTipoEnfermedad)
		{
			Motor.Seguridad.Permiso("IncidenteLaboral", "I");
			
			dcIns.Parameters.Clear();
			// The object arguments are passed to CrearParam as they are, so their parameter types
			// follow the runtime value given.
			dcIns.CommandText = "INSERT INTO IncidenteLaboral_TSO (codincidentelaboral, codcentrotrabajo, codzona, codtipoevento" +
				", fechaincidente, codempleado, fechafallecimiento, diasincapacidad, diasperdidos, codtipoenfermedad)" +
				" VALUES (" + 
				Motor.CrearParam(dcIns, "CodIncidenteLaboral", codIncidenteLaboral) + ", " + 
				Motor.CrearParam(dcIns, "CodCentroTrabajo", codCentroTrabajo) + ", " + 
				Motor.CrearParam(dcIns, "CodZona", codZona) + ", " + 
				Motor.CrearParam(dcIns, "CodTipoEvento", codTipoEvento) + ", " + 
				Motor.CrearParam(dcIns, "FechaIncidente", DbType.Date, 0) + ", " + 
				Motor.CrearParam(dcIns, "CodEmpleado", codEmpleado) + ", " + 
				Motor.CrearParam(dcIns, "FechaFallecimiento", fechaFallecimiento) + ", " + 
				Motor.CrearParam(dcIns, "DiasIncapacidad", diasIncapacidad) + ", " + 
				Motor.CrearParam(dcIns, "DiasPerdidos", diasPerdidos) + ", " + 
				Motor.CrearParam(dcIns, "CodTipoEnfermedad", codTipoEnfermedad) + ")";
				 
			// FechaIncidente was created as DbType.Date with no value, and it gets its value only
			// here, once the statement text is complete.
			Motor.ValorParam(dcIns, "FechaIncidente", fechaIncidente);
			Motor.EjecutarNoQuery(dcIns);
			// The incident date is logged as short date plus short time, so the audit line shows
			// both parts of the DateTime.
			string Datos = string.Format("CodIncidenteLaboral={0} CodCentroTrabajo={1} CodZona={2} CodTipoEvento={3} FechaIncidente={4} CodEmpleado={5} FechaFallecimiento={6} DiasIncapacidad={7} DiasPerdidos={8} CodTipoEnfermedad={9}", codIncidenteLaboral, codCentroTrabajo, codZona, codTipoEvento, fechaIncidente.ToShortDateString() + " " + fechaIncidente.ToShortTimeString(), codEmpleado, fechaFallecimiento, diasIncapacidad, diasPerdidos, codTipoEnfermedad); 
			Motor.Auditoria.Pista("SO", "IncidenteLaboral", "I", Datos); 
		}

		public void Actualizar(decimal codIncidenteLaboral, decimal codCentroTrabajo, string codZona, decimal codTipoEvento, DateTime fechaIncidente, decimal codEmpleado, object fechaFallecimiento, object diasIncapacidad, object diasPerdidos, decimal codTipoEnfermedad)
		{
			Motor.Seguridad.Permiso("IncidenteLaboral", "U");
			  
			dcUpd.Parameters.Clear();
			// Every column except the key is overwritten, so callers must pass the full current
			// record, not just the changed fields.
			dcUpd.CommandText = "UPDATE IncidenteLaboral_TSO" +
				" SET codcentrotrabajo = " + Motor.CrearParam(dcUpd, "CodCentroTrabajo", codCentroTrabajo) + 
				",  codzona = " + Motor.CrearParam(dcUpd, "CodZona", codZona) + 
				",  codtipoevento = " + Motor.CrearParam(dcUpd, "CodTipoEvento", codTipoEvento) + 
				",  fechaincidente = " + Motor.CrearParam(dcUpd, "FechaIncidente", DbType.Date, 0) + 
				",  codempleado = " + Motor.CrearParam(dcUpd, "CodEmpleado", codEmpleado) + 
				",  fechafallecimiento = " + Motor.CrearParam(dcUpd, "FechaFallecimiento", fechaFallecimiento) + 
				",  diasincapacidad = " + Motor.CrearParam(dcUpd, "DiasIncapacidad", diasIncapacidad) + 
				",  diasperdidos = " + Motor.CrearParam(dcUpd, "DiasPerdidos", diasPerdidos) + 
				",  codtipoenfermedad = " + Motor.CrearParam(dcUpd, "CodTipoEnfermedad", codTipoEnfermedad) +  
				" WHERE codincidentelaboral = " + Motor.CrearParam(dcUpd, "CodIncidenteLaboral", codIncidenteLaboral);
			  
			// As in Insertar, the date parameter is typed first and given its value afterwards.
			Motor.ValorParam(dcUpd, "FechaIncidente", fechaIncidente);
			Motor.EjecutarNoQuery(dcUpd);
			string Datos = string.Format("CodIncidenteLaboral={0} CodCentroTrabajo={1} CodZona={2} CodTipoEvento={3} FechaIncidente={4} CodEmpleado={5} FechaFallecimiento={6} DiasIncapacidad={7} DiasPerdidos={8} CodTipoEnfermedad={9}", codIncidenteLaboral, codCentroTrabajo, codZona, codTipoEvento, fechaIncidente.ToShortDateString() + " " + fechaIncidente.ToShortTimeString(), codEmpleado, fechaFallecimiento, diasIncapacidad, diasPerdidos, codTipoEnfermedad);  
			Motor.Auditoria.Pista("SO", "IncidenteLaboral", "U", Datos);			
		}

		public void Eliminar(decimal codIncidenteLaboral)
		{
			Motor.Seguridad.Permiso("IncidenteLaboral", "D");
			
			// The audit entry below runs only after a successful commit, so a failed delete leaves
			// no trail.
			try
			{
				// Comenzar transaccion.
				Motor.BeginTransaction();
				
				// Obtener el codAnalisisIncidente asociado al incidente.
				decimal codAnalisisIncidente = ObtenerCodAnalisisIncidente(codIncidenteLaboral);
				
				// ObtenerCodAnalisisIncidente returns decimal.MinValue when no analysis exists. In
				// that case the analysis deletes are skipped and only the incident row is removed.
				if (!codAnalisisIncidente.Equals(decimal.MinValue))
				{
					// Eliminar las causas del incidente.
					string Sql = "DELETE FROM AnalisisCausaIncidente_TSO WHERE codanalisisincidente = " + codAnalisisIncidente.ToString();
					// Rows that point to the analysis are deleted first, then the analysis, then
					// the incident, so each row goes before the row it refers to.
					Motor.EjecutarNoQuery(Sql);
					
					// Eliminar analisis del incidente.
					Sql = "DELETE FROM AnalisisIncidenteLaboral_TSO WHERE codanalisisincidente = " + codAnalisisIncidente.ToString();
					Motor.EjecutarNoQuery(Sql);
				}
				
				// Eliminar el incidente.
				dcDel.Parameters.Clear();
				dcDel.CommandText = "DELETE FROM IncidenteLaboral_TSO WHERE codincidentelaboral = " + Motor.CrearParam(dcDel, "CodIncidenteLaboral", codIncidenteLaboral);
				Motor.EjecutarNoQuery(dcDel);
				
				// Si todo salio bien hacer commit.
				Motor.CommitTransaction();
			}
			catch
			{
				// The rollback is run only while a transaction is open, so a failure from
				// BeginTransaction itself is rethrown without a rollback call.
				if (Motor.TransaccionActiva)
					Motor.RollbackTransaction();
				throw;
			}
			
			string Datos = string.Format("CodIncidenteLaboral={0}", codIncidenteLaboral); 
			Motor.Auditoria.Pista("SO", "IncidenteLaboral", "D", Datos);
		}
		
		/// <summary>
		/// Obtiene el codAnalisisIncidente asociado a un incidente.
		/// </summary>
		public decimal ObtenerCodAnalisisIncidente(decimal codIncidenteLaboral)
		{
			// The code is joined into the SQL as text, not as a parameter. No permission check is
			// made here, so Eliminar can call it under its own "D" check.
			string Sql = "SELECT codanalisisincidente FROM AnalisisIncidenteLaboral_TSO WHERE codincidentelaboral = " + codIncidenteLaboral.ToString();
			// LeerEscalar is given decimal.MinValue as its default, and that value serves as the
			// "no analysis" marker that Eliminar tests.
			return Convert.ToDecimal(Motor.LeerEscalar(Sql, decimal.MinValue));
		}

		public DataTable DataSource
		{
			get
			{
				// Holds rows only after Seleccionar has run.
				return dsIncidenteLaboral.Tables["IncidenteLaboral_TSO"];
			}
		}

		public DataTable DataSourceFiltro
		{
			get
			{
				return dsIncidenteLaboralFlt.Tables["Filtro"];
			}
		}

		/// <summary>
		/// Managed objects are disposed only when disposing is true, while the fields are set to
		/// null on both paths.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				dsIncidenteLaboral.Dispose();
				dsIncidenteLaboralFlt.Dispose();
				cnBD.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcSel.Dispose();
				dcDel.Dispose();
			}
			dsIncidenteLaboral = null;
			dsIncidenteLaboralFlt = null;
			cnBD = null;
			dcIns = null;
			dcUpd = null;
			dcSel = null;
			dcDel = null;
			base.Dispose (disposing);
		}
	}
}
