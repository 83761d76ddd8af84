/*
 * Reads and writes employee absence records in Ausencia_TSS. One instance prepares parameterized
 * insert, update, delete and select commands on a single shared connection. Its methods bind
 * values to those commands, run them, and load results into the dsAusencia dataset that the
 * DataSource properties expose. Insertar, Actualizar and Borrar check permissions through
 * Motor.Seguridad before touching data. Each pairs its command with a reload through the
 * three-argument Seleccionar so that Motor.Auditoria can record the row as JSON: after the insert,
 * before the delete, and both before and after the update. The remaining members are scalar
 * lookups on subtypes, employment details, periodic novelties and catalogs, most built on a fresh
 * command over the same connection and returning a fallback value when no row is found.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;
using System.Data.SqlClient;
using EvbeLio.HG.Modelo;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;

namespace EvbeLio.SS.BD
{
	/// <summary>
	/// BD de las Ausencias que tiene laempleado
	/// </summary>
	public class AusenciaBD: BaseBD
	{
		#region Atributos

		/// <summary>
		/// Holds the tables that Seleccionar and SeleccionarAusenciaRegla fill (Ausencia_TSS and
		/// AusenciaRegla). The write methods serialize its Ausencia_TSS table for their audit
		/// entries, so whatever was last loaded there is both what gets audited and what DataSource
		/// returns.
		/// </summary>
		private AusenciaDs dsAusencia;
		/// <summary>
		/// The insert, update, delete and select commands are built once in the constructor with
		/// named parameters and reused. Each call only rebinds values through Motor.ValorParam, so
		/// every parameter the command text names has to be set again on each call, or it would
		/// carry whatever value it held before.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
        /// <summary>
        /// Reads the active validation rules for an absence type and subtype; the adapter
        /// daDatosRegla wraps it and fills the AusenciaRegla table.
        /// </summary>
        private IDbCommand dcSelRegla;
        /// <summary>
        /// Created anew by each call to the six-argument CargarFiltro, together with dsFiltro and
        /// daFiltro; the constructor does not build it.
        /// </summary>
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Marks a row with Estado 'A' and records a reference code. It is keyed by employee and
        /// sequence rather than by vinculación like the other prepared commands.
        /// </summary>
        private IDbCommand dcUpdEstado;
        /// <summary>
        /// Single connection on which the constructor's commands and most lookup helpers are
        /// created; AusenciaProrroga, ObtenerConceptosAusencia and TotalDiasCal open connections of
        /// their own instead.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// These two adapters live as long as the instance, while daFiltro below is rebuilt on
        /// every six-argument CargarFiltro call.
        /// </summary>
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daDatosRegla;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Public dataset filled by the six-argument CargarFiltro and read back through
        /// DataSourceFiltro; it stays null until that method has run once.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Each of these ten values is a distinct power of two, from 1 up to 512, so several can be
        /// combined with | into one integer and tested one by one with &amp;. For example,
        /// T_REF_PRORROGA | T_REF_DIAGNOSTICO is 9, and 9 &amp; T_REF_PERMISO is 0.
        /// </summary>
        public const int T_REF_PRORROGA = 1;
        public const int T_REF_ACTOADMINISTRATIVO = 2;
        public const int T_REF_MANEJADECIMALES = 4;
        public const int T_REF_DIAGNOSTICO = 8;
        public const int T_REF_PERMISO = 16;
        public const int T_REF_NOVPERIODICA = 32;
        public const int T_REF_DINCA = 64;
        public const int T_REF_DACCT1 = 128;
        public const int T_REF_DIENF1 = 256;
        public const int T_REF_DENCC_DENCQ = 512;
		#endregion
		/// <summary>
		/// BD de las Ausencias que tiene laempleado
		/// </summary>
		public AusenciaBD(Motor MotorBD) : base(MotorBD)
		{
            // dsAusencia starts empty; only the selection methods fill its tables. The connection
            // is created before the commands bound to it, and each adapter after the command it
            // wraps.
            dsAusencia = new AusenciaDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelRegla = Motor.CrearCommand(cnBD);
            // Each adapter wraps its select command, so binding parameters on dcSel or dcSelRegla
            // is what decides the rows CargarDatos loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosRegla = Motor.CrearDataAdapter(dcSelRegla);
            dcUpdEstado = Motor.CrearCommand(cnBD);

            // The column list and the values list are matched by position, 36 entries each. The
            // twenty-first value is the database's current time from Motor.Sql.Now() for
            // FechaCreacion rather than a parameter. Adding a column therefore means adding a
            // value at the same position and a matching ValorParam call in Insertar.
            dcIns.CommandText=
                "Insert into Ausencia_TSS"+
                "(CodEmpleado, SecuenciaAusencia, CodAusenciaTipo, CodAusenciaSubTipo, FechaInicio, FechaFin, DiasCalendario, DiasHabiles, CodAusenciaEstado, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, NumVinculacion, VinculacionDet,FechaCreacion, FechaLiquidacion, Usuario,DiasCosto,CostoDiario,Obs,NumeroIncapacidad,FechaOcurrencia,Estado, CodAusenciaRef, FechaTranscripcion, codciudadentidad, codentidad, otraentidad,CodTipoEntidadExpide, Horas) "+ 
                "values("+
                Motor.CrearParam(dcIns, "CodEmpleado") + ","+
                Motor.CrearParam(dcIns, "SecuenciaAusencia") + "," +
                Motor.CrearParam(dcIns, "CodAusenciaTipo") + "," +
                Motor.CrearParam(dcIns, "CodAusenciaSubTipo") + "," +
                Motor.CrearParam(dcIns, "FechaInicio", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "DiasCalendario") + "," +
                Motor.CrearParam(dcIns, "DiasHabiles") + "," +
                Motor.CrearParam(dcIns, "CodAusenciaEstado") + "," +
                Motor.CrearParam(dcIns, "EsProrroga") + "," +
                Motor.CrearParam(dcIns, "ProrrogaSecuencia") + "," +
                Motor.CrearParam(dcIns, "CodDiagnosticoTipo") + "," +
                Motor.CrearParam(dcIns, "RegistroMedico") + "," +
                Motor.CrearParam(dcIns, "FechaSolicitudPermiso", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "MotivoPermiso") + "," +
                Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," +
                Motor.CrearParam(dcIns, "FechaActoAdministrativo", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + "," +
                Motor.CrearParam(dcIns, "NumVinculacion") + "," +
                Motor.CrearParam(dcIns, "VinculacionDet") + "," +
                Motor.Sql.Now() + "," +
                Motor.CrearParam(dcIns, "FechaLiquidacion", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "Usuario") + "," +
                Motor.CrearParam(dcIns, "DiasCosto") + "," + 
                Motor.CrearParam(dcIns, "CostoDiario") + "," + 
                Motor.CrearParam(dcIns, "Obs") + "," +
                Motor.CrearParam(dcIns, "NumeroIncapacidad") + "," + 
                Motor.CrearParam(dcIns, "FechaOcurrencia", DbType.Date) + "," +
                Motor.CrearParam(dcIns, "Estado") + "," + 
                Motor.CrearParam(dcIns, "CodAusenciaRef") + "," +
                Motor.CrearParam(dcIns, "FechaTranscripcion", DbType.Date) + "," + 
                Motor.CrearParam(dcIns, "CodCiudadEntidad")+ "," + 
                Motor.CrearParam(dcIns, "CodEntidad")+ "," + 
                Motor.CrearParam(dcIns, "OtraEntidad")+ "," + 
                Motor.CrearParam(dcIns, "CodTipoEntidadExpide") + "," + 
                Motor.CrearParam(dcIns, "Horas") + ")";

            // FechaModificacion always takes the server time, while FechaMonitoreo=FechaMonitoreo
            // leaves that column unchanged by default. Actualizar rewrites that exact fragment in
            // CommandText when a monitored change is detected, so its spelling and spacing here
            // must stay in step with the Replace calls there. CodEmpleado, CodAusenciaRef and
            // FechaCreacion are not set by this statement.
            dcUpd.CommandText=
                " Update Ausencia_TSS "+
                " set "+
                "   CodAusenciaTipo=" + Motor.CrearParam(dcUpd, "CodAusenciaTipo") + "," +
                "   CodAusenciaSubTipo=" + Motor.CrearParam(dcUpd, "CodAusenciaSubTipo") + "," +
                "   FechaInicio=" + Motor.CrearParam(dcUpd, "FechaInicio", DbType.Date) + "," +
                "   FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) + "," +
                "   DiasCalendario=" + Motor.CrearParam(dcUpd, "DiasCalendario") + "," +
                "   CodAusenciaEstado=" + Motor.CrearParam(dcUpd, "CodAusenciaEstado") + "," +
                "   DiasHabiles=" + Motor.CrearParam(dcUpd, "DiasHabiles") + "," +
                "   EsProrroga=" + Motor.CrearParam(dcUpd, "EsProrroga") + "," +
                "   ProrrogaSecuencia=" + Motor.CrearParam(dcUpd, "ProrrogaSecuencia") + "," +
                "   CodDiagnosticoTipo=" + Motor.CrearParam(dcUpd, "CodDiagnosticoTipo") + "," +
                "   RegistroMedico=" + Motor.CrearParam(dcUpd, "RegistroMedico") + "," +
                "   FechaSolicitudPermiso=" + Motor.CrearParam(dcUpd, "FechaSolicitudPermiso", DbType.Date) + "," +
                "   MotivoPermiso=" + Motor.CrearParam(dcUpd, "MotivoPermiso") + "," +
                "   CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + "," +
                "   FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo", DbType.Date) + "," +
                "   NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd, "NumeroActoAdministrativo") + "," +
                "   VinculacionDet=" + Motor.CrearParam(dcUpd, "VinculacionDet") + "," +
                "   FechaLiquidacion=" + Motor.CrearParam(dcUpd, "FechaLiquidacion", DbType.Date) + "," +
                "   Usuario=" + Motor.CrearParam(dcUpd, "Usuario") + "," +
                "   DiasCosto=" + Motor.CrearParam(dcUpd, "DiasCosto") + "," + 
                "   Obs=" + Motor.CrearParam(dcUpd, "Obs") + "," + 
                "   CostoDiario=" + Motor.CrearParam(dcUpd, "CostoDiario") + "," + 
                "   NumeroIncapacidad=" + Motor.CrearParam(dcUpd, "NumeroIncapacidad") + "," +
                "   FechaOcurrencia=" + Motor.CrearParam(dcUpd, "FechaOcurrencia", DbType.Date) + "," +
                "   Estado=" + Motor.CrearParam(dcUpd, "Estado") + "," +
                "   FechaTranscripcion=" + Motor.CrearParam(dcUpd, "FechaTranscripcion", DbType.Date) + "," +
                "   FechaModificacion=" + Motor.Sql.Now() + ", FechaMonitoreo=FechaMonitoreo, "+
                "   CodCiudadEntidad =" + Motor.CrearParam(dcUpd, "CodCiudadEntidad")+ "," +
                "   CodEntidad =" + Motor.CrearParam(dcUpd, "CodEntidad") + "," +
                "   OtraEntidad =" + Motor.CrearParam(dcUpd, "OtraEntidad")+ "," +
                "   CodTipoEntidadExpide =" + Motor.CrearParam(dcUpd, "CodTipoEntidadExpide") +"," +
                "   Horas =" + Motor.CrearParam(dcUpd, "Horas") +
                " WHERE NumVinculacion = " + Motor.CrearParam(dcUpd, "NumVinculacion") +
                " AND SecuenciaAusencia = " + Motor.CrearParam(dcUpd, "SecuenciaAusencia");


            // Deletes by the same pair of keys that the update and select use, vinculación and
            // sequence.
            dcDel.CommandText
                = " DELETE FROM Ausencia_TSS "+
                " WHERE NumVinculacion = " + Motor.CrearParam(dcDel, "NumVinculacion") +
                " AND SecuenciaAusencia = " + Motor.CrearParam(dcDel, "SecuenciaAusencia");
						
            // Reads from the AUSENCIA_VUSS view rather than the base table, with whatever hint
            // Motor.Sql.NoLock() supplies. The selected columns are what Seleccionar loads into
            // the Ausencia_TSS table, and therefore what the audit snapshots contain.
            dcSel.CommandText =
                "Select "+
                " CodEmpleado, " +
                " SecuenciaAusencia, " +
                " CodAusenciaTipo, " +
                " CodAusenciaSubTipo, " +
                " FechaInicio, " +
                " FechaFin, " +
                " DiasCalendario, " +
                " DiasHabiles, " +
                " CodAusenciaEstado, " +
                " EsProrroga, " +
                " ProrrogaSecuencia, " +
                " CodDiagnosticoTipo, " +
                " RegistroMedico, " +
                " FechaSolicitudPermiso, " +
                " MotivoPermiso, " +
                " CodActoAdministrativo, " +
                " FechaActoAdministrativo, " +
                " NumeroActoAdministrativo, " +
                " NumVinculacion, " +
                " VinculacionDet, " +
                " FechaLiquidacion, " +
                " Usuario, " +
                " DiasCosto, " +
                " CostoDiario, " +
                " Obs, " +
                " NumeroIncapacidad, " +
                " Estado, " +
                " FechaOcurrencia, " +
                " CodAusenciaRef, " +
                " FechaTranscripcion, "+
                " CODCIUDADENTIDAD, "+
                " CODENTIDAD, "+
                " OTRAENTIDAD," +
                " CODTIPOENTIDADEXPIDE, " +
                " HORAS " +
                " From AUSENCIA_VUSS " +
                Motor.Sql.NoLock() +
                " where  NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion") +
                " AND SecuenciaAusencia = " + Motor.CrearParam(dcSel, "SecuenciaAusencia");

            // Joins each absence rule to its validation rule definition and keeps only rows with
            // Activa='S', so inactive rules never reach DataSourceRegla.
            dcSelRegla.CommandText =
                "Select "+
                "       CodAusenciaTipo, "+
                "       CodAusenciaSubTipo, "+
                "       SecuenciaAusenciaRegla, "+
                "       Rv.CodReglaValidacion, "+
                "       Activa, "+
                "       Formula, "+
                "       PosFijo, " +
                "       MensajeError "+
                " From AusenciaRegla_TSS Ar,ReglaValidacion_TCL Rv " +
                " Where Ar.CodReglaValidacion=Rv.CodReglaValidacion and Activa='S' " +
                " and CodAusenciaTipo=" + Motor.CrearParam(dcSelRegla, "CodAusenciaTipo") +
                " and CodAusenciaSubTipo=" + Motor.CrearParam(dcSelRegla, "CodAusenciaSubTipo");

            // Estado is fixed to 'A' in the text; only the reference code and the employee and
            // sequence key are parameters. Both overlap checks, ExisteAusenciasxFecha and
            // ExisteAusenciasxFecha2, exclude rows in state 'A', so a row marked here no longer
            // counts there.
            dcUpdEstado.CommandText =
            " update Ausencia_TSS" +
            " set Estado = 'A',  CodAusenciaRef = " + Motor.CrearParam(dcUpdEstado, "CodAusenciaRef") +
            " where CodEmpleado = " + Motor.CrearParam(dcUpdEstado, "CodEmpleado") +
            " and SecuenciaAusencia = " + Motor.CrearParam(dcUpdEstado, "SecuenciaAusencia");
        }
		#region Metodos

		/// <summary>
		/// Libera de memoria las variables utilizadas
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The owned objects are disposed only on the explicit path (disposing true). The
			// references are cleared on both paths before the base class runs its own cleanup.
			if (disposing)
			{
				cnBD.Dispose();
                dsAusencia.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelRegla.Dispose();
			}
			cnBD = null;
            dsAusencia = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelRegla = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Inserta una nueva Ausencia
		/// </summary>
		public void Insertar(decimal 	CodEmpleado,
			decimal 	SecuenciaAusencia,
			decimal 	CodAusenciaTipo,
			decimal 	CodAusenciaSubTipo,
			DateTime 	FechaInicio,
			DateTime 	FechaFin,
			decimal 	DiasCalendario,
			decimal 	DiasHabiles,
			decimal 	CodAusenciaEstado,
			string 		EsProrroga,
			object 	ProrrogaSecuencia,
			object 	CodDiagnosticoTipo,
			object 	RegistroMedico,
			object 	FechaSolicitudPermiso,
			object 	MotivoPermiso,
			object 	CodActoAdministrativo,
			object 	FechaActoAdministrativo,
			object 	NumeroActoAdministrativo,
			decimal 	NumVinculacion,
			decimal 	VinculacionDet,
			object 	FechaLiquidacion,
			string 		Usuario,
			object		DiasCosto,
			object		CostoDiario,
			object		Obs,
			object		NumeroIncapacidad,
            object      FechaOcurrencia,
            object      Estado,
            object      oCodAusenciaRef,
            object      oFechaTranscripcion,
            decimal     Horas,
            object      codCiudadEntidad = null,
            object      codEntidad = null,
            object      otraEntidad = null,
            object      codTipoEntidadExpide = null
            )
		{
			// Permission checks come first, for the insert action and for this specific employee,
			// before any value is bound or executed.
			Motor.Seguridad.Permiso("Ausencia","I");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			// Values are bound by name to dcIns; each name must match the one given to
			// Motor.CrearParam in the constructor.
			Motor.ValorParam(dcIns, "CodEmpleado"	, CodEmpleado		);
			Motor.ValorParam(dcIns, "SecuenciaAusencia"	, SecuenciaAusencia		);
			Motor.ValorParam(dcIns, "CodAusenciaTipo"	, CodAusenciaTipo		);
			Motor.ValorParam(dcIns, "CodAusenciaSubTipo"	, CodAusenciaSubTipo		);
			Motor.ValorParam(dcIns, "FechaInicio"	, FechaInicio	);
			Motor.ValorParam(dcIns, "FechaFin"		, FechaFin	);
			Motor.ValorParam(dcIns, "DiasCalendario"	, DiasCalendario		);
			Motor.ValorParam(dcIns, "DiasHabiles"	, DiasHabiles		);
			Motor.ValorParam(dcIns, "CodAusenciaEstado"	, CodAusenciaEstado		);
			Motor.ValorParam(dcIns, "EsProrroga"	, EsProrroga		);
			Motor.ValorParam(dcIns, "ProrrogaSecuencia"	, ProrrogaSecuencia		);
			Motor.ValorParam(dcIns, "CodDiagnosticoTipo"	, CodDiagnosticoTipo		);
			Motor.ValorParam(dcIns, "RegistroMedico"	, RegistroMedico		);
			Motor.ValorParam(dcIns, "FechaSolicitudPermiso"	, FechaSolicitudPermiso		);
			Motor.ValorParam(dcIns, "MotivoPermiso"	, MotivoPermiso		);
			Motor.ValorParam(dcIns, "CodActoAdministrativo"	, CodActoAdministrativo		);
			Motor.ValorParam(dcIns, "FechaActoAdministrativo"	, FechaActoAdministrativo		);
			Motor.ValorParam(dcIns, "NumeroActoAdministrativo"	, NumeroActoAdministrativo		);
			Motor.ValorParam(dcIns, "NumVinculacion"	, NumVinculacion		);
			Motor.ValorParam(dcIns, "VinculacionDet"	, VinculacionDet		);

			Motor.ValorParam(dcIns, "FechaLiquidacion"	, FechaLiquidacion		);
			Motor.ValorParam(dcIns, "Usuario"	, Usuario		);
			Motor.ValorParam(dcIns, "DiasCosto"	, DiasCosto		);
			Motor.ValorParam(dcIns, "CostoDiario"	, CostoDiario		);
			Motor.ValorParam(dcIns, "Obs"	, Obs		);
			Motor.ValorParam(dcIns, "NumeroIncapacidad"	, NumeroIncapacidad		);
            Motor.ValorParam(dcIns, "FechaOcurrencia"	, FechaOcurrencia		);
            Motor.ValorParam(dcIns, "Estado"	, Estado		);
            Motor.ValorParam(dcIns, "CodAusenciaRef" , oCodAusenciaRef);
            Motor.ValorParam(dcIns, "FechaTranscripcion" , oFechaTranscripcion);
            // CodCiudadEntidad and CodEntidad fall back to database NULL when the caller passes
            // null or DBNull, which also covers the default of the optional arguments.
            if (codCiudadEntidad != null && !(codCiudadEntidad is DBNull))
                Motor.ValorParam(dcIns, "CodCiudadEntidad", codCiudadEntidad);
            else
                Motor.ValorParam(dcIns, "CodCiudadEntidad", DBNull.Value);
            if (codEntidad != null && !(codEntidad is DBNull))
                Motor.ValorParam(dcIns, "CodEntidad", codEntidad);
            else
                Motor.ValorParam(dcIns, "CodEntidad", DBNull.Value);
            // OtraEntidad and CodTipoEntidadExpide are checked more strictly: empty or
            // whitespace-only text is also stored as NULL. For example, an argument of "  "
            // becomes NULL here, whereas Actualizar writes it as given.
            if (!string.IsNullOrWhiteSpace(otraEntidad?.ToString()) && !(otraEntidad is DBNull))
                Motor.ValorParam(dcIns, "OtraEntidad", otraEntidad);
            else
                Motor.ValorParam(dcIns, "OtraEntidad", DBNull.Value);
            if (!string.IsNullOrWhiteSpace(codTipoEntidadExpide?.ToString()) && !(codTipoEntidadExpide is DBNull))
                Motor.ValorParam(dcIns, "CodTipoEntidadExpide", codTipoEntidadExpide);
            else
                Motor.ValorParam(dcIns, "CodTipoEntidadExpide", DBNull.Value);
            // Horas is a required decimal here, unlike in Actualizar, where it defaults to 0.
            Motor.ValorParam(dcIns, "Horas", Horas);

			// The insert runs before the reload below, so the audit snapshot is the stored row as
			// read back through dcSel.
			Motor.EjecutarNoQuery(dcIns);
			
			// The three-argument Seleccionar does no permission check or audit of its own, so the
			// read-back adds no select entry. It skips the load when the provider is SqlClient and
			// a transaction is active.
			Seleccionar(NumVinculacion, SecuenciaAusencia, true);
			string questionAuditSerialized = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);
			// The insert entry is keyed by CodEmpleado and carries only the after-image.
			Motor.Auditoria.Pista(CodEmpleado, "SS", "Ausencia", "I", questionAuditSerialized);
		}

        /// <summary>
        /// Assigns a new reference code to an absence and marks it 'A'. This overload writes a
        /// text-only audit line and takes no row snapshots.
        /// </summary>
        public void ActualizarEstado(decimal dCodEmpleado, decimal dSecuenciaAusencia)
        {
            Motor.Seguridad.Permiso("Ausencia", "U");
            Motor.Seguridad.PermisoEmpleado(dCodEmpleado);
            // The code comes from Motor.SecuenciaCodigo over Ausencia_TSS, keyed by this
            // employee's SecuenciaAusencia values. It is obtained before the update runs, so it
            // reflects the table before this row changes.
            decimal CodAusenciaNueva = Motor.SecuenciaCodigo("Ausencia_TSS", "CodEmpleado", "SecuenciaAusencia", dCodEmpleado);

            Motor.ValorParam(dcUpdEstado, "CodAusenciaRef", CodAusenciaNueva);
            Motor.ValorParam(dcUpdEstado, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(dcUpdEstado, "SecuenciaAusencia", dSecuenciaAusencia);

            Motor.EjecutarNoQuery(dcUpdEstado);
            // The audit text names the new state and the key values instead of a JSON image.
            Motor.Auditoria.Pista("SS", "Ausencia", "U", "Estado = A CodEmpleado = " + dCodEmpleado.ToString() + "SecuenciaAusencia = " + dSecuenciaAusencia.ToString());
        }

        /// <summary>
        /// Runs the same update as the two-argument overload but brackets it with before and after
        /// snapshots. numVinculacion is used only to reload the row through dcSel, while the update
        /// itself matches on employee and sequence. The caller must therefore pass the vinculación
        /// the row actually belongs to for the snapshots to show that row.
        /// </summary>
        public void ActualizarEstado(decimal dCodEmpleado, decimal dSecuenciaAusencia, decimal numVinculacion)
        {
            Motor.Seguridad.Permiso("Ausencia", "U");
            Motor.Seguridad.PermisoEmpleado(dCodEmpleado);
            decimal CodAusenciaNueva = Motor.SecuenciaCodigo("Ausencia_TSS", "CodEmpleado", "SecuenciaAusencia", dCodEmpleado);

            Motor.ValorParam(dcUpdEstado, "CodAusenciaRef", CodAusenciaNueva);
            Motor.ValorParam(dcUpdEstado, "CodEmpleado", dCodEmpleado);
            Motor.ValorParam(dcUpdEstado, "SecuenciaAusencia", dSecuenciaAusencia);

            // The parameters are already bound, but the command runs only after this before-image
            // has been serialized.
            Seleccionar(numVinculacion, dSecuenciaAusencia, true);
            string AuditoriaAntes = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);

            Motor.EjecutarNoQuery(dcUpdEstado);

            // Reloaded after the update, so the after-image shows Estado 'A' and the new
            // CodAusenciaRef.
            Seleccionar(numVinculacion, dSecuenciaAusencia, true);
            string AuditoriaDespues = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);

            // Audit receives the after-image first and the before-image second.
            Motor.Auditoria.Pista(dCodEmpleado, "SS", "Ausencia", "U", AuditoriaDespues, AuditoriaAntes);
        }

		/// <summary>
		/// Actualiza la Ausencia
		/// </summary>
		public void Actualizar(decimal 	CodEmpleado,
			decimal 	SecuenciaAusencia,
			decimal 	CodAusenciaTipo,
			decimal 	CodAusenciaSubTipo,
			DateTime 	FechaInicio,
			DateTime 	FechaFin,
			decimal 	DiasCalendario,
			decimal 	DiasHabiles,
			decimal 	CodAusenciaEstado,
			string 		EsProrroga,
			object 	ProrrogaSecuencia,
			object 	CodDiagnosticoTipo,
			object 	RegistroMedico,
			object 	FechaSolicitudPermiso,
			object 	MotivoPermiso,
			object 	CodActoAdministrativo,
			object 	FechaActoAdministrativo,
			object 	NumeroActoAdministrativo,
			decimal 	NumVinculacion,
			decimal	 	VinculacionDet,
			object 	FechaLiquidacion,
			string 		Usuario,
			object		DiasCosto,
			object		CostoDiario,
			object		Obs,
            object      NumeroIncapacidad,
            object      FechaOcurrencia,
            object      Estado,
            object      oFechaTranscripcion,
            object codCiudadEntidad = null,
            object codEntidad = null,
            object otraEntidad = null,
            object codTipoEntidadExpide = null, decimal Horas = 0)
		{
			// CodEmpleado is not a parameter of dcUpd. It serves only the permission check, the
			// escalation key and the audit entry, while the row is found by NumVinculacion and
			// SecuenciaAusencia.
			Motor.Seguridad.Permiso("Ausencia","U");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcUpd, "SecuenciaAusencia"	, 	SecuenciaAusencia		);
			Motor.ValorParam(dcUpd, "CodAusenciaTipo"	, 	CodAusenciaTipo		);
			Motor.ValorParam(dcUpd, "CodAusenciaSubTipo"	, 	CodAusenciaSubTipo		);
			Motor.ValorParam(dcUpd, "FechaInicio"	,		FechaInicio	);
			Motor.ValorParam(dcUpd, "FechaFin"	,		FechaFin	);
			Motor.ValorParam(dcUpd, "DiasCalendario"	, 	DiasCalendario		);
			Motor.ValorParam(dcUpd, "DiasHabiles"	, 	DiasHabiles		);
			Motor.ValorParam(dcUpd, "CodAusenciaEstado"	, 	CodAusenciaEstado		);
			Motor.ValorParam(dcUpd, "EsProrroga"	, 	EsProrroga		);
			Motor.ValorParam(dcUpd, "ProrrogaSecuencia"	, 	ProrrogaSecuencia		);
			Motor.ValorParam(dcUpd, "CodDiagnosticoTipo"	, 	CodDiagnosticoTipo		);
			Motor.ValorParam(dcUpd, "RegistroMedico"	, 	RegistroMedico		);
			Motor.ValorParam(dcUpd, "FechaSolicitudPermiso"	, 	FechaSolicitudPermiso		);
			Motor.ValorParam(dcUpd, "MotivoPermiso"	, 	MotivoPermiso		);
			Motor.ValorParam(dcUpd, "CodActoAdministrativo"	, 	CodActoAdministrativo		);
			Motor.ValorParam(dcUpd, "FechaActoAdministrativo"	, 	FechaActoAdministrativo		);
			Motor.ValorParam(dcUpd, "NumeroActoAdministrativo"	, 	NumeroActoAdministrativo		);
			Motor.ValorParam(dcUpd, "NumVinculacion"	, 	NumVinculacion		);
			Motor.ValorParam(dcUpd, "VinculacionDet"	, 	VinculacionDet		);
			Motor.ValorParam(dcUpd, "FechaLiquidacion"	, 	FechaLiquidacion		);
			Motor.ValorParam(dcUpd, "Usuario"	, 	Usuario		);
			Motor.ValorParam(dcUpd, "DiasCosto"	, 	DiasCosto		);
			Motor.ValorParam(dcUpd, "CostoDiario"	, 	CostoDiario		);
			Motor.ValorParam(dcUpd, "Obs"	, 	Obs		);
            Motor.ValorParam(dcUpd, "NumeroIncapacidad"	, 	NumeroIncapacidad		);
            Motor.ValorParam(dcUpd, "FechaOcurrencia", 	FechaOcurrencia		);
            Motor.ValorParam(dcUpd, "Estado", Estado		);
            Motor.ValorParam(dcUpd, "FechaTranscripcion" , oFechaTranscripcion);
            // Unlike in Insertar, OtraEntidad and CodTipoEntidadExpide are replaced by NULL here
            // only for null or DBNull; empty or whitespace text is written as it is.
            if (codCiudadEntidad != null && !(codCiudadEntidad is DBNull))
                Motor.ValorParam(dcUpd, "CodCiudadEntidad", codCiudadEntidad);
            else
                Motor.ValorParam(dcUpd, "CodCiudadEntidad", DBNull.Value);
            if (codEntidad != null && !(codEntidad is DBNull))
                Motor.ValorParam(dcUpd, "CodEntidad", codEntidad);
            else
                Motor.ValorParam(dcUpd, "CodEntidad", DBNull.Value);
            if (otraEntidad != null && !(otraEntidad is DBNull))
                Motor.ValorParam(dcUpd, "OtraEntidad", otraEntidad);
            else
                Motor.ValorParam(dcUpd, "OtraEntidad", DBNull.Value);
            if (codTipoEntidadExpide != null && !(codTipoEntidadExpide is DBNull))
                Motor.ValorParam(dcUpd, "CodTipoEntidadExpide", codTipoEntidadExpide);
            else
                Motor.ValorParam(dcUpd, "CodTipoEntidadExpide", DBNull.Value);
            // Horas defaults to 0 in the signature and is always in the SET list, so a caller that
            // omits it overwrites the stored hours with 0.
            Motor.ValorParam(dcUpd, "Horas", Horas);

			// The before-image is taken after binding but before the update runs. It feeds the
			// monitoring check, the escalation and the audit entry.
			Seleccionar(NumVinculacion, SecuenciaAusencia, true);
            string AuditoriaAntes = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);
            
            // dcUpd is reused between calls, so its text may still hold a previous call's
            // FechaMonitoreo=<now>; this Replace turns it back into FechaMonitoreo=FechaMonitoreo.
            // The next line does the inverse when Validar.EsCambioMonitoreo accepts the bound
            // command, the before-image and configuration entry 5108 (default empty). The two
            // replacements must stay exact inverses: " FechaMonitoreo=FechaMonitoreo, " becomes "
            // FechaMonitoreo=<now> , " and then returns to its original form.
            dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=" + Motor.Sql.Now() + " ", "FechaMonitoreo=FechaMonitoreo");
            if (Validar.EsCambioMonitoreo((System.Data.Common.DbCommand)dcUpd, AuditoriaAntes, Motor.LeerConfiguracion(5108, string.Empty)))
                dcUpd.CommandText = dcUpd.CommandText.Replace("FechaMonitoreo=FechaMonitoreo", "FechaMonitoreo=" + Motor.Sql.Now() + " ");

			// Runs with whichever FechaMonitoreo form was chosen above.
			Motor.EjecutarNoQuery(dcUpd);

            // The reload after the update supplies the after-image for the audit entry.
            Seleccionar(NumVinculacion, SecuenciaAusencia, true);
            string AuditoriaDespues = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);

            // The escalation helper is created per call and disposed when the block ends. It
            // receives the already executed dcUpd and the before-image, with the employee code and
            // absence sequence as text keys, areas SubsidioFamiliar and Vinculacion, motive
            // Ausencias and origin Ausencia.
            using (EscalamientoBD BD = new EscalamientoBD(Motor))
            {
                BD.CrearEscalamientoAutomatico(EnumAreaEscalamiento.SubsidioFamiliar, EnumAreaEscalamiento.Vinculacion, EnumMotivoEscalamiento.Ausencias,
                                                EnumTipoOrigenEscalamiento.Ausencia, new string[] { CodEmpleado.ToString(), SecuenciaAusencia.ToString() },
                                                AuditoriaAntes, dcUpd);
            }

            // The argument order is the same as in the three-argument ActualizarEstado:
            // after-image, then before-image.
            Motor.Auditoria.Pista(CodEmpleado, "SS", "Ausencia", "U", AuditoriaDespues, AuditoriaAntes);
		}
		/// <summary>
		/// Selecciona la Ausencia
		/// </summary>
		public void Seleccionar(decimal NumVinculacion, decimal SecuenciaAusencia)
		{
			// This is the caller-facing read. It checks the select permission and access to the
			// vinculación, loads the row, then records an audit entry containing the loaded rows.
			Motor.Seguridad.Permiso("Ausencia","S");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcSel, "NumVinculacion"	, NumVinculacion		);
			Motor.ValorParam(dcSel, "SecuenciaAusencia"	, SecuenciaAusencia		);

			// Fills the Ausencia_TSS table of dsAusencia through daDatos, whose select command is
			// dcSel with the two values just bound.
			Motor.CargarDatos(dsAusencia, daDatos, "Ausencia_TSS");
			
			string questionAuditSerialized = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);
			Motor.Auditoria.Pista(NumVinculacion, "SS", "Ausencia", "S", questionAuditSerialized);
		}

		/// <summary>
		/// Selecciona la Ausencia
		/// </summary>
		public void Seleccionar(decimal NumVinculacion, decimal SecuenciaAusencia, bool auditoriaConsulta)
		{
            // Loads unless the provider is SqlClient and a transaction is active: any other
            // provider always loads, and SqlClient loads only when no transaction is open.
            // auditoriaConsulta changes nothing, and there is no permission check or audit, so the
            // write methods' snapshots add no select entries.
            if (Motor.Certificado.ProveedorBD !=EnumProveedorBD.SqlClient ||
               (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel, "SecuenciaAusencia", SecuenciaAusencia);
                Motor.CargarDatos(dsAusencia, daDatos, "Ausencia_TSS");
            }
		}
        /// <summary>
        /// Loads the active rules for one type and subtype into the AusenciaRegla table, which
        /// DataSourceRegla reads. The audit text is built before the load and names only the two
        /// codes.
        /// </summary>
        public void SeleccionarAusenciaRegla(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            string questionAuditLog = " CodAusenciaTipo=" + CodAusenciaTipo.ToString() + " CodAusenciaSubTipo=" + CodAusenciaSubTipo.ToString();
            Motor.Seguridad.Permiso("AusenciaRegla", "S");
            Motor.ValorParam(dcSelRegla, "CodAusenciaTipo", CodAusenciaTipo);
            Motor.ValorParam(dcSelRegla, "CodAusenciaSubTipo", CodAusenciaSubTipo);
            Motor.CargarDatos(dsAusencia, daDatosRegla, "AusenciaRegla");
            Motor.Auditoria.Pista("SS", "AusenciaRegla", "S", questionAuditLog);
        }
		/// <summary>
		/// Borra la Ausencia
		/// </summary>
		public void Borrar(decimal NumVinculacion, decimal SecuenciaAusencia)
		{
			// The delete permission and access to the vinculación are checked before anything is
			// bound.
			Motor.Seguridad.Permiso("Ausencia","D");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcDel, "NumVinculacion"	, NumVinculacion		);
			Motor.ValorParam(dcDel, "SecuenciaAusencia"	, SecuenciaAusencia		);
			// The snapshot must be taken before the delete runs, because afterwards the row can no
			// longer be read back for the audit entry.
			Seleccionar(NumVinculacion, SecuenciaAusencia, true);
			string questionAuditLog = Motor.Auditoria.SerializarJson(dsAusencia.Tables["Ausencia_TSS"]);
			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista(NumVinculacion, "SS", "Ausencia", "D", questionAuditLog);
		}
		/// <summary>
		/// Verifica si ya el empleado tiene una ausencia con una fecha que le este entrando
		/// </summary>
		/// <param name="NumVinculacion">Vinculación del empleado</param>
		/// <param name="FechaIni">Fecha de inicio de la ausencia</param>
		/// <param name="FechaFin">Fecha de fin de la ausencia</param>
		/// <param name="SecuenciaAusencia">Secuencia de la ausencia</param>
		/// <returns>Verdadero si ya tiene ausencia en un rango de fechas</returns>
		public bool ExisteAusenciasxFecha(decimal NumVinculacion, string FechaIni, string FechaFin, decimal SecuenciaAusencia)
		{
            // Values are written into the SQL text rather than bound: the vinculación and sequence
            // as decimal text, and each date through Motor.Sql.Fecha. A row counts when either
            // given date lies between a stored FechaInicio and FechaFin. The absence with the
            // given sequence is ignored, so an edited absence does not match itself, and rows in
            // states 'N' or 'A' are ignored too.
            string cadena = " Select 1 From Ausencia_TSS where NumVinculacion = " + NumVinculacion.ToString() +
			                " and ( " + Motor.Sql.Fecha(FechaIni) + " between FechaInicio and FechaFin or " +
			                Motor.Sql.Fecha(FechaFin) + " between FechaInicio and FechaFin) " +
			                "and SecuenciaAusencia<>" + SecuenciaAusencia.ToString()+" AND ESTADO NOT IN('N','A')";
            // Any non-empty scalar text, such as the selected 1, means a matching row exists.
            string x = ((object) Motor.LeerEscalar(cadena, "")).ToString();
              if (x == "")
                return false;
            else
                return true;

		}

        /// <summary>
        /// Uses the usual interval overlap test: a stored range matches when it starts on or before
        /// the given end and ends on or after the given start. For example, a stored range from day
        /// 10 to day 12 matches a given range from day 5 to day 20, because 5 &lt;= 12 and 20 &gt;=
        /// 10. The same exclusions for the own sequence and states 'N' and 'A' apply.
        /// </summary>
        public bool ExisteAusenciasxFecha2(decimal NumVinculacion, string FechaIni, string FechaFin, decimal SecuenciaAusencia)
        {
            string cadena = "SELECT 1 " +
                            "FROM Ausencia_TSS " +
                            "WHERE numvinculacion = " + NumVinculacion.ToString() + " " +
                            "AND " + Motor.Sql.Fecha(FechaIni) + " <= fechafin " +
                            "AND " + Motor.Sql.Fecha(FechaFin) + " >= fechainicio " +
                            "AND secuenciaausencia <> " + SecuenciaAusencia.ToString() + " " +
                            "AND estado NOT IN ('N','A')";
            // The scalar is read the same way as in ExisteAusenciasxFecha: non-empty text means
            // true.
            string x = ((object)Motor.LeerEscalar(cadena, "")).ToString();
            if (x == "")
                return false;
            else
                return true;
        }

		/// <summary>
		/// Metodo para verificar si el empleado existe
		/// </summary>
		/// <param name="CodEmpleado">Codigo del empleado</param>
		/// <returns>True o False si existe o no</returns>
		public bool ValidarEmpleado(decimal CodEmpleado)
		{
			// Looks the employee up in the Empleado_VIPP view. With 0 as the fallback, a missing
			// employee parses to 0 and gives false, while the selected 1 gives true.
			string cadena = "Select 1 From Empleado_VIPP Where CodEmpleado=" + CodEmpleado.ToString();
			decimal x = decimal.Parse(((object) Motor.LeerEscalar(cadena, 0)).ToString());
			if (x == 0)
				return false;
			else
                return true;
		}
        /// <summary>
        /// Builds only a WHERE-clause tail. The returned command's text is a series of " AND ..."
        /// conditions with no SELECT, so the caller must prepend a query that already has a WHERE,
        /// and is responsible for disposing the command, which is created on cnBD. Only an argument
        /// equal to DBNull.Value skips its condition; a C# null is not skipped and reaches
        /// ToString. If every argument is DBNull.Value, the text stays empty.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodAusenciaEstado, object CodAusenciaTipo, object CodAusenciaSubtipo, object EsProrroga, object oNumVinculacion, object oFechaIni, object oFechaFin)
        {
            IDbCommand comando = null;
            comando = Motor.CrearCommand(cnBD);
            {
                #region Construcción de query con filtros

                if (!(CodEmpleado == DBNull.Value))
                {
                    // The employee and state filters are bound as parameters using the text form
                    // of the arguments.
                    comando.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(comando, "CODEMPLEADO", CodEmpleado.ToString());
                }
                if (!(CodAusenciaEstado == DBNull.Value))
                {
                    comando.CommandText += " AND ESTADO = " + Motor.CrearParam(comando, "ESTADO", CodAusenciaEstado.ToString());
                }
                // The type and subtype filters are also skipped when their text is empty.
                if (!(CodAusenciaTipo == DBNull.Value) && !CodAusenciaTipo.ToString().Equals(string.Empty))
                {
                    comando.CommandText += " AND CODAUSENCIATIPO = " + Motor.CrearParam(comando, "CODAUSENCIATIPO", CodAusenciaTipo.ToString());
                }
                if (!(CodAusenciaSubtipo == DBNull.Value) && !CodAusenciaSubtipo.ToString().Equals(string.Empty))
                {
                    comando.CommandText += " AND CODAUSENCIASUBTIPO = " + Motor.CrearParam(comando, "CODAUSENCIASUBTIPO", CodAusenciaSubtipo.ToString());
                }
                if (!(EsProrroga == DBNull.Value))
                {
                    comando.CommandText += " AND ESPRORROGA = " + Motor.CrearParam(comando, "ESPRORROGA", EsProrroga.ToString());
                }
                if (!(oNumVinculacion == DBNull.Value))
                {
                    comando.CommandText += " AND NUMVINCULACION = " + Motor.CrearParam(comando, "NUMVINCULACION", oNumVinculacion.ToString());
                }
                if (!(oFechaIni == DBNull.Value))
                {
                    // Dates are not parameters. Each is parsed by Fecha.ParseFecha, reformatted
                    // with ToShortDateString in the current culture, and turned into a literal by
                    // Motor.Sql.Fecha. FECHAINICIO >= start and FECHAFIN <= end keep only absences
                    // lying wholly inside the range. For example, a filter from day 1 to day 30
                    // keeps an absence from day 5 to day 10 but not one from day 25 to day 35.
                    comando.CommandText += " AND FECHAINICIO >= " + Motor.Sql.Fecha(Fecha.ParseFecha(oFechaIni.ToString()).ToShortDateString());
                }
                if (!(oFechaFin == DBNull.Value))
                {
                    comando.CommandText += " AND FECHAFIN <= " + Motor.Sql.Fecha(Fecha.ParseFecha(oFechaFin.ToString()).ToShortDateString());
                }
            }
            #endregion
            return comando;
        }
        /// <summary>
        /// Metodo para cargar los filtro de empleado
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        public void CargarFiltro(
            object CodEmpleado, 
            object CodAusenciaEstado, object CodAusenciaTipo, object CodAusenciaSubtipo,
            object EsProrroga, object NumVinculacion)
        {
            // Joins each absence to its state, type, subtype (matched on both type and subtype
            // codes) and employee, so an absence missing any of these related rows does not
            // appear. A filter is appended, as a bound parameter, only for each argument other
            // than DBNull.Value.
            string strBase;
            string strFiltros = "";

            strBase = "Select "+
                "Au.CodEmpleado, "+
                "Au.SecuenciaAusencia, "+
                "Ae.CodAusenciaEstado, "+
                "Ae.AusenciaEstado, "+
                "Ati.CodAusenciaTipo, "+
                "Ati.AusenciaTipo, "+
                "Ast.CodAusenciaSubtipo, "+
                "Ast.AusenciaSubtipo, "+
                "au.NumVinculacion, "+
                "E.Empleado, "+
                "au.FechaInicio, "+
                "au.Fechafin, "+
                "au.FechaOcurrencia, "+
                "au.EsProrroga, "+
                "au.Estado, "+
                "au.CodAusenciaRef " +
            "from Ausencia_TSS Au ,AusenciaEstado_TSS Ae, AusenciaTipo_TSS Ati," +
                "AusenciaSubTipo_TSS Ast, Empleado_VIPP E " +
            "Where Au.CodAusenciaEstado=Ae.CodAusenciaEstado and Au.CodAusenciaTipo=Ati.CodAusenciaTipo "+
                "and Ast.CodAusenciaTipo=Ati.CodAusenciaTipo and Au.CodAusenciaSubTipo=Ast.CodAusenciaSubTipo "+
                "and Au.CodEmpleado=E.CodEmpleado";

            // A new command, dataset and adapter are made on every call, replacing the dsFiltro
            // from any earlier call.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new AusenciaDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            if (!(CodEmpleado == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Au.CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            }
            if (!(CodAusenciaEstado == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Ae.CodAusenciaEstado=" + Motor.CrearParam(dcSelFiltro, "CodAusenciaEstado", CodAusenciaEstado);
            }
            if (!(CodAusenciaTipo == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Ati.CodAusenciaTipo=" + Motor.CrearParam(dcSelFiltro, "CodAusenciaTipo", CodAusenciaTipo);
            }
            if (!(CodAusenciaSubtipo == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Ast.CodAusenciaSubtipo=" + Motor.CrearParam(dcSelFiltro, "CodAusenciaSubtipo", CodAusenciaSubtipo);
            }
            if (!(EsProrroga == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Au.EsProrroga=" + Motor.CrearParam(dcSelFiltro, "EsProrroga", EsProrroga.ToString());
            }
            if (!(NumVinculacion == DBNull.Value))
            {
                strFiltros = strFiltros + " and  Au.NumVinculacion=" + Motor.CrearParam(dcSelFiltro, "NumVinculacion", NumVinculacion);
            }

            // "order by 2" refers to the second column in the select list, SecuenciaAusencia,
            // sorted descending; reordering the list changes the sort.
            dcSelFiltro.CommandText = strBase + strFiltros +
                                    " order by 2 desc";
            
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
            
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Busca la vinculaciondet Actual
        /// </summary>
        /// <param name="NumVinculacion">numero de vinculacion</param>
        /// <returns>numero de Ausencia</returns>
        public decimal BuscarVinculacionDetActual(decimal NumVinculacion)
        {
            // Takes the VinculacionDet of the row with TipoReg = 2 for this vinculación; with 0 as
            // the fallback, no such row yields 0.
            string cadena = "SELECT VinculacionDet FROM VinculacionDet_TPP "+
                            "WHERE NumVinculacion = " + NumVinculacion.ToString() + " AND TipoReg = 2";
            return decimal.Parse(((object)Motor.LeerEscalar(cadena, 0)).ToString());
        }
        
        // Metodo para obtener si genera ausencia
        public int OpcNovPeriodica(decimal CodAusenciaSubtipo)
        {
            // Keyed by the subtype code alone, unlike OpcionesAusenciaSubTipo, which also matches
            // the type and turns NULL into 0. The Opciones text must parse as an int.
            string cadena = "Select Opciones from AUSENCIASUBTIPO_TSS where CodAusenciaSubtipo=" + CodAusenciaSubtipo.ToString();

            int Resultado = int.Parse(((object)Motor.LeerEscalar(cadena, 0)).ToString());
            return Resultado;
        }
        // Metodo para obtener la configuracion de la ausencia si genera novedad y la tabla de vinculacionnovedad_tcl
        public int CodVinculacionNovedad(decimal CodAusenciaSubTipo)
        {
            // Uses the same lookup as OpcNovPeriodica and returns CodVinculacionNovedad parsed as
            // an int.
            string cadena = "Select CodVinculacionNovedad from AUSENCIASUBTIPO_TSS where CodAusenciaSubTipo=" + CodAusenciaSubTipo.ToString();

            int Resultado = int.Parse(((object)Motor.LeerEscalar(cadena, 0)).ToString());
            return Resultado;
        }

        public string TipoEntidadExpide(decimal CodTipoEntidadExpide)
        {
            // LeerEscalar is called here without a fallback, and the text of its result is
            // returned.
            string cadena = "SELECT TIPOENTIDADEXPIDE FROM TIPOENTIDADEXPIDE_TSS WHERE CodTipoEntidadExpide =" + CodTipoEntidadExpide.ToString();

            string Resultado = ((object)Motor.LeerEscalar(cadena)).ToString();
            return Resultado;
        }

        /// <summary>
        /// Metodo para obtener el concepto de AusenciaSubTipo
        /// </summary>
        /// <param name="CodAusenciaSubtipo"> Codigo del subtipo de la ausencia</param>
        /// <returns></returns>
        public string CodConcepto(decimal CodAusenciaSubtipo)
        {
            // Returns the concept code keyed by subtype only, with an empty string as the
            // fallback.
            string cadena = "Select CodConcepto from AUSENCIASUBTIPO_TSS where CodAusenciaSubtipo=" + CodAusenciaSubtipo.ToString();
             
            string Resultado = ((object)Motor.LeerEscalar(cadena, "")).ToString();
            return Resultado;
        }

        // Metodo para obtener la referencia de la ausencia
        public string ReferenciaAusencia(decimal NumVinculacion, decimal SecuenciaAusencia, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, string Prorroga)
        {
            // Reads the Ausencia column of the AusenciaIncapacidad_VIPP view for the full key of
            // vinculación, sequence, type and subtype; the tab characters in the text are only
            // whitespace.
            string cadena = "Select Ausencia from AusenciaIncapacidad_VIPP " +
                            "Where NumVinculacion = " + NumVinculacion.ToString() + " and " +
                            "\tSecuenciaAusencia = " + SecuenciaAusencia.ToString() + " and " +
                            "\tCodAusenciaTipo = " + CodAusenciaTipo.ToString() + " and " +
                            "\tCodAusenciaSubTipo= " + CodAusenciaSubTipo.ToString();

            string Resultado = ((object)Motor.LeerEscalar(cadena, "")).ToString();
            return Resultado;
        }

        /// <summary>
        /// Retorna vinculación de la ausencia
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="secuenciaAusencia">Secuencia de la Ausencia</param>
        /// <returns></returns>
        public decimal ObtenerVinculacionDet(decimal numVinculacion, decimal secuenciaAusencia)
        {
            // Unlike the string-built lookups above, this one binds both keys as parameters.
            // Convert.ToDecimal turns the scalar, or the 0 fallback, into the result.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT vinculaciondet FROM Ausencia_TSS " +
                                        "WHERE numvinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", numVinculacion) +
                                            " AND secuenciaausencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", secuenciaAusencia);

                return Convert.ToDecimal(Motor.LeerEscalar(Comando, 0));
            }
        }

        /// <summary>
        /// Retorna Descrición Motivo ausencia
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="secuenciaAusencia">Secuencia de la Ausencia</param>
        /// <returns></returns>
        public string ReferenciaAusencia(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            // Reads from the Ausencia_VISS view, a different source from the five-argument
            // overload, keyed by vinculación and sequence only.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT Ausencia FROM Ausencia_VISS " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND SecuenciaAusencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);

                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }       

        #endregion

        #region Propiedades
        /// <summary>
        /// Usable only after the six-argument CargarFiltro has run, since dsFiltro is assigned
        /// nowhere else.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        /// <summary>
        /// Holds the rows from the most recent load of the Ausencia_TSS table by either Seleccionar
        /// overload.
        /// </summary>
        public DataTable DataSource
		{
			get{	return dsAusencia.Tables["Ausencia_TSS"];	}
		}
        /// <summary>
        /// Holds the rules loaded by the most recent SeleccionarAusenciaRegla call.
        /// </summary>
        public DataTable DataSourceRegla
        {
            get { return dsAusencia.Tables["AusenciaRegla"]; }
        }
        #endregion

        /// <summary>
        /// Obtiene la información de la prorroga de la ausencia
        /// </summary>
        public decimal AusenciaProrroga(decimal NumVinculacion, decimal SecuenciaAusencia, ref bool EsProrroga, ref decimal SecuenciaProrroga)
        {
            // Opens its own connection instead of using cnBD and disposes it when the using block
            // ends. Results come out through the ref arguments and the return value. EsProrroga is
            // true only for the exact text 'S', SecuenciaProrroga becomes 0 when its column is
            // NULL, and the return value is DiasCalendario.
            try
            {
                using (IDbConnection ConexionBD = Motor.CrearConnection())
                {
                    ConexionBD.Open();

                    using (IDbCommand Comando = Motor.CrearCommand(ConexionBD))
                    {
                        Comando.CommandText = "SELECT EsProrroga, ProrrogaSecuencia, DiasCalendario " +
                                               "FROM Ausencia_TSS " +
                                               "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                                " AND SecuenciaAusencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);
                        using (IDataReader drDatos = Motor.CrearDataReader(Comando))
                        {
                            if (drDatos.Read())
                            {
                                if (drDatos.GetString(0) == "S")
                                    EsProrroga = true;
                                else
                                    EsProrroga = false;

                                if (drDatos.IsDBNull(1))
                                    SecuenciaProrroga = 0;
                                else
                                    SecuenciaProrroga = drDatos.GetDecimal(1);

                                // The return happens inside the nested using blocks, so the
                                // reader, command and connection are all disposed on the way out.
                                return drDatos.GetDecimal(2);
                            }
                            else
                                throw new ApplicationException("No se encuentran datos de la prorroga de la ausencia");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the ApplicationException above for a missing row, is
                // rethrown as a plain Exception carrying only the message. The original exception
                // type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Obtiene los conceptos con que fue liquidada la Ausencia
        /// </summary>
        public void ObtenerConceptosAusencia(decimal NumVinculacion, decimal SecuenciaAusencia, ref List<string> ConceptosProrroga)
        {
                // Collects the concept codes of periodic novelties whose Origen is 4 and whose
                // DetOrigen equals this absence's sequence in the same vinculación. The list is
                // passed by ref but never replaced. Codes are appended to whatever it already
                // holds, skipping any already present: a list holding A, given rows A, B, B, ends
                // as A, B.
                try
                {
                    using (IDbConnection ConexionBD = Motor.CrearConnection())
                    {
                        ConexionBD.Open();

                        using (IDbCommand Comando = Motor.CrearCommand(ConexionBD))
                        {
                            Comando.CommandText = @"SELECT
                                                NP.CODCONCEPTO
                                                FROM
                                                AUSENCIA_TSS AU
                                                INNER JOIN NOVPERIODICA_TCL NP " + Motor.Sql.NoLock() + @" ON NP.NUMVINCULACION=AU.NUMVINCULACION AND NP.ORIGEN=4 AND NP.DETORIGEN=AU.SECUENCIAAUSENCIA
                                                WHERE
                                                AU.NUMVINCULACION = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) + @"
                                                AND AU.SECUENCIAAUSENCIA = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);
                            using (IDataReader drDatos = Motor.CrearDataReader(Comando))
                            {
                                while (drDatos.Read())
                                {
                                    if (!ConceptosProrroga.Contains(drDatos.GetString(0)))
                                        ConceptosProrroga.Add(drDatos.GetString(0));
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Uses the same rewrap as AusenciaProrroga: only the message survives.
                    throw new Exception(ex.Message);
                }
        }

        /// <summary>
        /// Indica si la Ausencia es de prorroga
        /// </summary>
        public bool ExisteProrrogaAusencia(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            // Asks whether another absence of the vinculación extends this one. The given sequence
            // is compared with the ProrrogaSecuencia of rows flagged EsProrroga = 'S', not with
            // their own SecuenciaAusencia. DBNull is the fallback, so any returned value means
            // true.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT 'X' FROM Ausencia_TSS " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND EsProrroga = 'S'" +
                                            " AND ProrrogaSecuencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);
                object Resultado = Motor.LeerEscalar(Comando, DBNull.Value);

                if (Resultado != DBNull.Value)
                    return true;
                else
                    return false;
            }
        }
        
        /// <summary>
        /// Actualiza el Acto Administrativo de la Novedad Periodica
        /// </summary>
        public void ActualizarActoNovPeriodica(decimal NumVinculacion, decimal Origen, decimal DetOrigen,
                        object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero,
                        object Estado)
        {
            // Sets the administrative act fields and the state on every NovPeriodica_TCL row with
            // this vinculación, Origen and DetOrigen. The date parameter is created with
            // DbType.DateTime and no value, and its value is set separately below, while the other
            // parameters receive their values when created.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "UPDATE NovPeriodica_TCL " +
                                        "SET CodActoAdministrativo = " + Motor.CrearParam(Comando, "CodActoAdministrativo", CodActoAdministrativo) +
                                            ", ActoAdministrativoFecha = " + Motor.CrearParam(Comando, "ActoAdministrativoFecha", DbType.DateTime) +
                                            ", ActoAdministrativoNumero = " + Motor.CrearParam(Comando, "ActoAdministrativoNumero", ActoAdministrativoNumero) +
                                            ", ESTADO = " + Motor.CrearParam(Comando, "ESTADO", Estado) +
                                        " WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND Origen = " + Motor.CrearParam(Comando, "Origen", Origen) +
                                            " AND DetOrigen = " + Motor.CrearParam(Comando, "DetOrigen", DetOrigen);
                // Must come after the CommandText assignment, because the date parameter exists
                // only once CrearParam has run inside that expression.
                Motor.ValorParam(Comando, "ActoAdministrativoFecha", ActoAdministrativoFecha);

                Motor.EjecutarNoQuery(Comando);
            }
        }

        /// <summary>
        /// Actualiza el Acto Administrativo de la Novedad Periodica
        /// </summary>
        public void ActualizarActoNovVinculacion(decimal NumVinculacion, decimal Origen, decimal DetOrigen,
                        object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero,
                        object Estado)
        {
            // Runs the same update as ActualizarActoNovPeriodica against NovVinculacion_TPP,
            // including the separate binding of the typed date parameter.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "UPDATE NovVinculacion_TPP " +
                                        "SET CodActoAdministrativo = " + Motor.CrearParam(Comando, "CodActoAdministrativo", CodActoAdministrativo) +
                                            ", ActoAdministrativoFecha = " + Motor.CrearParam(Comando, "ActoAdministrativoFecha", DbType.DateTime) +
                                            ", ActoAdministrativoNumero = " + Motor.CrearParam(Comando, "ActoAdministrativoNumero", ActoAdministrativoNumero) +
                                            ", ESTADO = " + Motor.CrearParam(Comando, "ESTADO", Estado) +
                                        " WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND Origen = " + Motor.CrearParam(Comando, "Origen", Origen) +
                                            " AND DetOrigen = " + Motor.CrearParam(Comando, "DetOrigen", DetOrigen);
                Motor.ValorParam(Comando, "ActoAdministrativoFecha", ActoAdministrativoFecha);

                Motor.EjecutarNoQuery(Comando);
            }
        }

        /// <summary>
        /// Obtiene las opciones de proceso para las Ausencias
        /// </summary>
        public decimal OpcionesAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            // The CASE turns a NULL Opciones into 0 in SQL, and the 0 fallback covers a missing
            // row, so both cases return 0. The result is parsed as a decimal.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT CASE WHEN Opciones IS NULL THEN 0 ELSE Opciones END Opciones " +
                                        "FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                            " AND CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                return decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Obtiene la Configuración de la Vinculacion de la novedad para las Ausencias
        /// </summary>
        public decimal CodVinculacionNovedadAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            // Follows the same pattern for CodVinculacionNovedad: a NULL column and a missing row
            // both give 0.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT CASE WHEN CodVinculacionNovedad IS NULL THEN 0 ELSE CodVinculacionNovedad END CodVinculacionNovedad " +
                                        "FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                            " AND CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                return decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Obtiene el Código del Concepto para las Ausencias
        /// </summary>
        public string CodConceptoAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            // NULL becomes an empty string in SQL, and a missing row falls back to an empty
            // string, so the caller sees '' in both cases.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT CASE WHEN CodConcepto IS NULL THEN '' ELSE CodConcepto END CodConcepto " +
                                        "FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                            " AND CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                return Motor.LeerEscalar(Comando, "").ToString();
            }
        }

        /// <summary>
        /// Obtiene la Configuración de la Vinculacion de la novedad para las Ausencias
        /// </summary>
        public decimal VinculacionDet(decimal NumVinculacion, DateTime Fecha)
        {
            // Finds the detail row of type 1 or 2 in effect on Fecha: started on or before it and
            // not ended before it, where a NULL FechaFin means still open. Motor.NombreParam
            // reuses the single Fecha parameter in the second comparison instead of creating
            // another. A detail from day 1 with no end matches day 50, while one ending on day 40
            // does not. No match gives 0.
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT VinculacionDet FROM VinculacionDet_TPP " +
                                        "WHERE TipoReg IN (1, 2) " +
                                            "AND NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND FechaIni <= " + Motor.CrearParam(Comando, "Fecha", Fecha) +
                                            " AND (FechaFin >= " + Motor.NombreParam("Fecha") + " OR FechaFin IS NULL)";
                return decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Obtiene la fecha fin de la vigencia de la NOvedad Periodica según el vinculaciondet
        /// </summary>
        public DateTime NovPeriodicaFechaFin(decimal NumVinculacion, decimal DetOrigen)
        {
            object Resultado;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Takes the latest FechaFin among this vinculación's periodic novelties with
                // Origen 4 or 12 and the given DetOrigen. When nothing matches, the DBNull case
                // becomes an ApplicationException instead of a default date.
                Comando.CommandText = "SELECT MAX(FechaFin) FROM NovPeriodica_TCL " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND Origen IN (4, 12)" +
                                            " AND DetOrigen = " + Motor.CrearParam(Comando, "DetOrigen", DetOrigen);
                Resultado = Motor.LeerEscalar(Comando, DBNull.Value);
            }
            // The value is converted through its text with DateTime.Parse, so it depends on that
            // text being readable in the current culture.
            if (Resultado != DBNull.Value)
                return DateTime.Parse(Resultado.ToString());
            else
                throw new ApplicationException("La prorroga de la ausencia NO presenta novedades periodicas validas");
        }

        /// <summary>
        /// Obtiene el Esquema del VinculacionDet
        /// </summary>
        public decimal CodEsquema(decimal NumVinculacion, decimal VinculacionDet)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Returns the scheme code of one specific detail row; a missing row gives 0.
                Comando.CommandText = "SELECT CodEsquema FROM VinculacionDet_TPP " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND VinculacionDet = " + Motor.CrearParam(Comando, "VinculacionDet", VinculacionDet);
                return decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Indica si el servidor tiene la Novedad por caso de un integrante de flia.
        /// </summary>
        public bool TieneNovedadCaso(decimal NumVinculacion, DateTime Fecha)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // True when a 'CASO' novelty for the vinculación is in effect on Fecha, using the
                // same open-ended date window as VinculacionDet. Any other text, including the
                // empty fallback, gives false.
                Comando.CommandText = "SELECT 'TRUE' FROM NovPeriodica_TCL " +
                                        "WHERE CodConcepto = 'CASO'" +
                                            " AND NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                            " AND FechaIni <= " + Motor.CrearParam(Comando, "Fecha", Fecha) +
                                            " AND (FechaFin >= " + Motor.NombreParam("Fecha") + " OR FechaFin IS NULL)";
                if (Motor.LeerEscalar(Comando, "").ToString() == "TRUE")
                    return true;
                else
                    return false;

            }
            
        }

        /// <summary>
        /// Obtiene la secuencia maxima de la prorroga, en caso de tenerla
        /// </summary>
        public int DarMaxSecuenciaProrroga(decimal NumVinculacion, decimal CodAusenciaTipo,
            decimal CodAusenciaSubTipo)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Returns the highest SecuenciaAusencia in the Ausencia_VISS view for the
                // vinculación, compared against the view's AusenciaTipo and AusenciaSubTipo
                // columns. The result must parse as an int.
                Comando.CommandText = "SELECT Max(SecuenciaAusencia) " +
 " FROM Ausencia_VISS " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                           " AND AusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                            " AND AusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                return int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Obtiene el código para generar el cambio de estado del empleado
        /// </summary>
        public decimal DarCodSituacionLaboral(decimal CodVinculacionNovedad)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Takes the largest CodSituacionLaboral linked to the novelty configuration, so a
                // single value comes back even when several are linked.
                Comando.CommandText = "SELECT Max(CodSituacionLaboral) " +
                                        " FROM SituacionLaboralVincuNov_TPP " +
                                        "WHERE CodVinculacionNovedad = " + Motor.CrearParam(Comando, "CodVinculacionNovedad", CodVinculacionNovedad);
                return decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
        }

        /// <summary>
        /// Metodo para verificar si el Diagnostico tipo Existe
        /// </summary>
        public bool ExisteDiagnosticoTipo(string CodDiagnosticoTipo)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Existence is checked by count: any count above zero gives true, and the 0
                // fallback gives false. The following Existe methods use the same pattern on their
                // own catalog tables.
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM DiagnosticoTipo_TCL " +
                                        "WHERE CodDiagnosticoTipo = " + Motor.CrearParam(Comando, "CodDiagnosticoTipo", CodDiagnosticoTipo);
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }


        /// <summary>
        /// Metodo para verificar sí existe el tipo de ausencia
        /// </summary>
        public bool ExisteAusenciaTipo(decimal CodAusenciaTipo)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM AusenciaTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo);
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }

        /// <summary>
        /// Metodo para verificar si existe el CodAusenciaSubTipo y CodAusenciaTipo
        /// </summary>
        public bool ExisteAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Both the type code and the subtype code must match.
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                         " And CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                                        
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }

        /// <summary>
        /// Metodo para verificar activo de si existe el CodAusenciaSubTipo y CodAusenciaTipo
        /// </summary>
        public bool ExisteAusenciaSubTipoActiva(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                         " And CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                                        
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }

        /// <summary>
        /// Metodo para verificar sí existe el código de AusenciaEstado
        /// </summary>
        public bool ExisteAusenciaEstado(decimal CodAusenciaEstado)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM AusenciaEstado_TSS " +
                                        "WHERE CodAusenciaEstado = " + Motor.CrearParam(Comando, "CodAusenciaEstado", CodAusenciaEstado);
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }


        /// <summary>
        /// Metodo para verificar sí existe el Codigo "ActoAdninistrativo"
        /// </summary>
        public bool ExisteActoAdministrativo(decimal CodActoAdministrativo)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM ActoAdministrativo_TH " +
                                        "WHERE CodActoAdministrativo = " + Motor.CrearParam(Comando, "CodActoAdministrativo", CodActoAdministrativo);
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }

        /// <summary>
        /// Metodo para darme el codigo del AusenciaSubTipo por la secuencia de Prorroga
        /// </summary>
        public decimal DarCodAusenciaSubTipoPorSecuenciaProrroga(int SecuenciaProrroga,
            decimal NumVinculacion, decimal CodAusenciaTipo)
        {
            decimal Existe;
            Existe = 0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // SecuenciaProrroga is matched against SecuenciaAusencia, so this returns the
                // subtype of the absence whose own sequence equals it, within the given
                // vinculación and type. It returns 0 when there is none.
                Comando.CommandText = "SELECT CodAusenciaSubTipo " +
                                        " FROM Ausencia_TSS " +
                                        "WHERE NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                                         " AND CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                         " AND SecuenciaAusencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaProrroga);
                                        
                Existe = decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe;
        }

        public DateTime FechaFinAusencia(int SecuenciaProrroga,
            decimal NumVinculacion, decimal CodAusenciaTipo)
        {
            DateTime FechaFinAusencia;
            FechaFinAusencia = new DateTime();
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Uses the same key as the method above and returns FECHAFIN. With new DateTime()
                // as the fallback, a missing row returns DateTime.MinValue after the text round
                // trip through Convert.ToDateTime.
                Comando.CommandText = @"SELECT FECHAFIN 
                        FROM Ausencia_TSS 
                        WHERE
                     NumVinculacion = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) +
                @"     AND CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                @"     AND SecuenciaAusencia = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaProrroga);

                FechaFinAusencia = Convert.ToDateTime(Motor.LeerEscalar(Comando, new DateTime()).ToString());
            }
            return FechaFinAusencia;
        }


        /// <summary>
        /// Metodo para verificar sí existe una Ausencia referenciada
        /// </summary>
        public bool ExisteAusenciaReferencia(decimal CodEmpleado, decimal CodSecuenciaActual, decimal CodSecuenciaReferencia)
        {
            int Existe=0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // True when the employee's absence with the current sequence carries exactly the
                // given CodAusenciaRef, the column that ActualizarEstado fills.
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM AUSENCIA_TSS AU " +
                                        "WHERE AU.CODEMPLEADO = " + Motor.CrearParam(Comando, "CODEMPLEADO", CodEmpleado) +
                                         " AND AU.SECUENCIAAUSENCIA = " + Motor.CrearParam(Comando, "SECUENCIAAUSENCIA", CodSecuenciaActual) +
                                         " AND AU.CODAUSENCIAREF= " + Motor.CrearParam(Comando, "CODAUSENCIAREF", CodSecuenciaReferencia);
                                        
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe==0?false:true;
        }

        /// <summary>
        /// Obtiene el código para generar el cambio de estado del empleado
        /// </summary>
        public DateTime ObtenerFechaRetiro(decimal NumVinculacion)
        {
            object resultado = 0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Only a confirmed retirement (RetiroConfirmado = 'S') counts. When none is found,
                // the DBNull fallback is returned as DateTime.MinValue, the value callers can test
                // for.
                Comando.CommandText = "SELECT V.RETIROFECHA " +
                                        @" FROM
                                        VINCULACION_TPP V
                                        WHERE
                                        V.NUMVINCULACION =" + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) + @" AND RetiroConfirmado = 'S' ";
                resultado = Motor.LeerEscalar(Comando, DBNull.Value);
            }
            if (resultado != DBNull.Value)
                return DateTime.Parse(resultado.ToString());
            else
                return DateTime.MinValue;
        }

        public bool MotivoXInterrupcion(decimal CodAusenciaSubtipo)
        {
            // Reads configuration entry 6264 as text, with "0" as the default, and returns true
            // when the subtype code's text occurs in it, using String.Contains on the whole text.
            string Ids = Motor.LeerConfiguracion(6264, "0").ToString();
            if (Ids.Contains(CodAusenciaSubtipo.ToString()))
                return true;
            else
                return false;
        }

        /// <summary>
        /// METODO PARA OBTENER EL CODTRAMITE DE UNA AUSENCIA
        /// </summary>
        public decimal ObtenerCodTramite(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            decimal Resultado = 0;
            // The parent procedure types come from the TipoTramitePadreCargaDocumentos app
            // setting, with a built-in default list. The list is inserted directly into the IN
            // (...) clause, so the setting must be a comma-separated list of values valid in SQL.
            string TipoTramitePadre = UtilHG.LeerAppSettings("TipoTramitePadreCargaDocumentos", "1,6,11,14,25,29,35");
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Both branches express the same join, one for Oracle and one for other databases.
                // A procedure matches when the elements at indexes 5 and 6 of its Datos JSON array
                // hold, in yyyyMMdd form, the absence's FechaOcurrencia and that date plus
                // DiasCalendario minus one. For example, with DiasCalendario 3, index 6 is
                // compared with the occurrence date plus 2 days, the last day counted.
                if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                {
                    Comando.CommandText = @" SELECT CODTRAMITE
                                    FROM TRAMITE_TTL TRA
                                    INNER JOIN TIPOTRAMITE_TTL TT ON TRA.CODTIPOTRAMITE = TT.CODTIPOTRAMITE
                                    INNER JOIN AUSENCIA_TSS A ON TO_CHAR(A.FECHAOCURRENCIA,'yyyyMMdd') = TO_CHAR(ltrim(JSON_VALUE(Datos,'$[5].Valor')),'yyyyMMdd') 
                                    AND TO_CHAR(A.FECHAOCURRENCIA + (A.DIASCALENDARIO-1),'yyyyMMdd') = TO_CHAR( ltrim(JSON_VALUE(Datos,'$[6].Valor')),'yyyyMMdd') 
                                    WHERE TT.CODTIPOTRAMITEPADRE IN (" + TipoTramitePadre + ") AND A.NUMVINCULACION = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) + @"
                                    AND A.SECUENCIAAUSENCIA = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);
                }
                else
                {
                    // In this branch, FORMAT and DATEADD build the yyyyMMdd text, and the JSON
                    // values are trimmed on the left and compared as varchar.
                    Comando.CommandText = @" SELECT CODTRAMITE
                                    FROM TRAMITE_TTL TRA
                                    INNER JOIN TIPOTRAMITE_TTL TT ON TRA.CODTIPOTRAMITE = TT.CODTIPOTRAMITE
                                    INNER JOIN AUSENCIA_TSS A ON FORMAT(A.FECHAOCURRENCIA,'yyyyMMdd') = CONVERT(varchar, ltrim(JSON_VALUE(Datos,'$[5].Valor'))) 
                                    AND FORMAT(DATEADD(DAY,A.DIASCALENDARIO-1, A.FECHAOCURRENCIA),'yyyyMMdd') = CONVERT(varchar, ltrim(JSON_VALUE(Datos,'$[6].Valor'))) 
                                    WHERE TT.CODTIPOTRAMITEPADRE IN (" + TipoTramitePadre + ") AND A.NUMVINCULACION = " + Motor.CrearParam(Comando, "NumVinculacion", NumVinculacion) + @"
                                    AND A.SECUENCIAAUSENCIA = " + Motor.CrearParam(Comando, "SecuenciaAusencia", SecuenciaAusencia);
                }

                // No matching procedure yields the 0 fallback.
                Resultado = decimal.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Resultado;
        }

        /// <summary>
        /// Metodo para verificar si existe la configuracion de las horas extras
        /// </summary>
        public bool TieneConfiguracionHorasExtras(decimal CodSubTipoAusencia)
        {
            int Existe = 0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Looks in ALIASNUMERODET_TH under alias 'SUBTIPOAUSHEXT' for an entry whose
                // CodEntrada is the subtype; ObtenerTopeDiasSubTipoAusecia reads codsalida from
                // that same entry.
                Comando.CommandText = "SELECT Count(*) " +
                                        " FROM ALIASNUMERODET_TH " +
                                        "WHERE CODALIASNUMERO = 'SUBTIPOAUSHEXT' AND " +
                                         " CodEntrada = " + Motor.CrearParam(Comando, "CodEntrada", CodSubTipoAusencia);

                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe == 0 ? false : true;
        }

        /// <summary>
        /// Metodo para obtener el tope de dias de la ausencia
        /// </summary>
        public decimal ObtenerTopeDiasSubTipoAusecia(decimal CodSubTipoAusencia)
        {
            decimal Existe;
            Existe = 0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                Comando.CommandText = "SELECT codsalida " +
                                        " FROM ALIASNUMERODET_TH " +
                                        "WHERE CODALIASNUMERO = 'SUBTIPOAUSHEXT' AND " +
                                         " CodEntrada = " + Motor.CrearParam(Comando, "CodEntrada", CodSubTipoAusencia);

                // codsalida is parsed with int.Parse, so the stored text must be a whole number; a
                // missing entry gives 0.
                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe;
        }

        /// <summary>
        /// Metodo para obtener el codigo del subtipo de ausencia mapeado al tipo de ausencia por bolsa SUBTIPOAUSXBOLSA
        /// </summary>
        public decimal ObtenerHomologoSubTipoAusencia_STHorasExtra(decimal CodAusenciaSubtipo)
        {
            decimal Existe;
            Existe = 0;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Runs the same lookup under alias 'SUBTIPOAUSXBOLSAHEX' and returns the mapped
                // subtype code from codsalida, or 0 when there is no mapping. The text must also
                // parse as an int.
                Comando.CommandText = "SELECT codsalida " +
                                        " FROM ALIASNUMERODET_TH " +
                                        "WHERE CODALIASNUMERO = 'SUBTIPOAUSXBOLSAHEX' AND " +
                                         " CodEntrada = " + Motor.CrearParam(Comando, "CodEntrada", CodAusenciaSubtipo);

                Existe = int.Parse(Motor.LeerEscalar(Comando, 0).ToString());
            }
            return Existe;
        }


        /// <summary>
        /// Metodo para obtener la ultima fecha de ausencia del empleado
        /// </summary>
        public DateTime UltimaFechaAusencia(decimal Numvinculacion, DateTime FechaIni)
        {
            DateTime Resultado = DateTime.MinValue;
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // Returns the latest FECHAFIN among this vinculación's absences in state 'R' that
                // start on or after FechaIni. When none qualify, the DateTime.MinValue fallback
                // comes back through a text round trip.
                Comando.CommandText = @"SELECT 
                                          MAX(FECHAFIN) FECHAFIN
                                        FROM AUSENCIA_TSS
                                        WHERE 
                                            NUMVINCULACION = " + Motor.CrearParam(Comando, "Numvinculacion", Numvinculacion) + @" 
                                            AND FECHAINICIO >= " + Motor.CrearParam(Comando, "FechaIni", FechaIni) + @"
                                            AND ESTADO ='R'";

                Resultado = Convert.ToDateTime(Motor.LeerEscalar(Comando, DateTime.MinValue).ToString());
            }
            return Resultado;
        }

        /// <summary>
        /// Looks up one absence by employee and by sequence, matching the ProrrogaSecuencia
        /// argument against SECUENCIAAUSENCIA, and returns that row's DiasCalendario and
        /// ProrrogaSecuencia as a tuple.
        /// </summary>
        public  (decimal DiasCalReferencia,object ProrrogaSecuancia) TotalDiasCal(decimal CodEmpleado ,
            decimal ProrrogaSecuencia)
        {
            IDbCommand comando;
            decimal DiasCalReferencia = 0;
            // Stays DBNull.Value when no row matches. A NULL column becomes decimal 0, because the
            // conditional's int 0 converts to decimal; otherwise it holds the stored decimal.
            object prorrogaSecuencia = DBNull.Value;
            try
            {
                // The query runs on its own connection; the field cnBD is left untouched.
                using (IDbConnection conexion = Motor.CrearConnection())
                {
                    conexion.Open();
                    using (comando = Motor.CrearCommand(conexion))
                    {
                        comando.CommandText = @"SELECT DIASCALENDARIO, PRORROGASECUENCIA 
											FROM AUSENCIA_TSS 
											WHERE
											SECUENCIAAUSENCIA = " + Motor.CrearParam(comando, "ProrrogaSecuencia", ProrrogaSecuencia) + @" AND
											CODEMPLEADO = " + Motor.CrearParam(comando, "CodEmpleado", CodEmpleado);

                        // The reader comes straight from ExecuteReader rather than from
                        // Motor.CrearDataReader.
                        using (IDataReader drDatos = comando.ExecuteReader())
                        {
                            if (drDatos.Read())
                            {
                                // A NULL DiasCalendario is reported as 0, the same value a missing
                                // row leaves.
                                DiasCalReferencia = drDatos.IsDBNull(0) ? 0 : drDatos.GetDecimal(0);
                                prorrogaSecuencia = drDatos.IsDBNull(1) ? 0 : drDatos.GetDecimal(1);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown as a plain Exception that carries only the message.
                throw new Exception(ex.Message);
            }
            finally {
                // Closes the shared cnBD if it is open when the call ends, on success or failure,
                // although the query above ran on conexion.
                if (cnBD.State == ConnectionState.Open)
                {
                    cnBD.Close();
                }
            }
            return (DiasCalReferencia, prorrogaSecuencia);
        }

        public string horasAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            using (IDbCommand Comando = Motor.CrearCommand(cnBD))
            {
                // ESHORAS is changed from NULL to 'N' in SQL, but the fallback for a missing row
                // is the number 0. In that case the method returns the text "0" rather than "N".
                Comando.CommandText = "SELECT CASE WHEN ESHORAS IS NULL THEN 'N' ELSE ESHORAS END ESHORAS " +
                                        "FROM AusenciaSubTipo_TSS " +
                                        "WHERE CodAusenciaTipo = " + Motor.CrearParam(Comando, "CodAusenciaTipo", CodAusenciaTipo) +
                                            " AND CodAusenciaSubTipo = " + Motor.CrearParam(Comando, "CodAusenciaSubTipo", CodAusenciaSubTipo);
                return Motor.LeerEscalar(Comando, 0).ToString();
            }
        }
    }
}
