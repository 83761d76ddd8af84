/*
 * Reads and writes NovPeriodica_TCL rows through Motor, keyed by NumVinculacion, CodConcepto and
 * SecuenciaNovPeriodica, with FechaIni added for updates. The constructor prepares reusable
 * commands on one shared connection. The insert, update, state and delete methods check
 * permissions through Motor.Seguridad, bind values into those commands, and reload the affected
 * row into an audit dataset so Motor.Auditoria.Pista receives JSON images of it. Other methods run
 * one-off queries for period overlap checks, concept lookups in CONCEPTO_TCL, filtered loads into
 * dsFiltro, and an undo log in Deshacer_TH whose stored SQL text can be run again later. Read
 * methods fill dsNovPeriodica, exposed as DataSource, while the write methods only load
 * dsNovPeriodicaAuditoria.
 */
namespace EvbeLio.CL.BD
{

	using System;
	using System.Data;
	using System.Linq;

	using HG = EVROLIN.HG.BD;
	using EVROLIN.HG.Comun;

	#region NovPeriodicaBD

	/// <summary>
	/// Motor comes from the HG.BaseBD base class, and every command here is created through it on
	/// the single connection cnBD. The two DataSets hold different loads. dsNovPeriodica backs
	/// DataSource for callers. dsNovPeriodicaAuditoria is refilled by each write method to capture
	/// audit images, so after a write it shows the row as reloaded, not a caller's earlier
	/// selection.
	/// </summary>
	public class NovPeriodicaBD : HG.BaseBD
	{
		/// <summary>
		/// Receives the rows of the non-audit Seleccionar overloads and is exposed through
		/// DataSource. No write method loads into it, so a caller's view stays as it was after an
		/// insert, update or delete.
		/// </summary>
		NovPeriodicaDs dsNovPeriodica;
		/// <summary>
		/// Public scratch set refilled by Seleccionar(..., true). Insertar, Actualizar,
		/// ActualizarEstado and Borrar read its NovPeriodica_TCL table right after that call to
		/// serialize audit JSON, so its contents reflect the last write-path load.
		/// </summary>
		public NovPeriodicaDs dsNovPeriodicaAuditoria;
		/// <summary>
		/// These commands get their SQL text once in the constructor, and the public methods only
		/// assign parameter values. Each name given to ValorParam must therefore match one
		/// registered there by CrearParam. Parameter values persist on a reused command between
		/// calls, which is why every Insertar and Actualizar overload sets all of them. dcSelFiltro
		/// is the exception: it is recreated in each CargarFiltroOrigen call.
		/// </summary>
		IDbCommand dcIns, dcInsDeshacer, dcUpd, dcUpdEstado, dcDel, dcSel, dcSelNovedadRetirado, dcSelFiltro, dcUpdPorAusencia;
		/// <summary>
		/// Shared by all commands of this instance. Only ObtenerConceptoAlternativoDisponible opens
		/// and closes it explicitly; the other methods never open it themselves.
		/// </summary>
		IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel. It fills dsNovPeriodica or dsNovPeriodicaAuditoria depending on
		/// which Seleccionar overload passes it to CargarDatos.
		/// </summary>
		IDbDataAdapter daDatos;
		/// <summary>
		/// daFiltro is replaced on every filter or undo load. daDatosNovPeriodica wraps
		/// dcSelNovedadRetirado for Seleccionar(NumVinculacion).
		/// </summary>
		IDbDataAdapter daFiltro, daDatosNovPeriodica;

		/// <summary>
		/// Origin codes are declared as decimal so they match the decimal Origen arguments
		/// directly. ON_INTERFAZ is the origin BorrarNovedadesSimuladas restricts to. The literal
		/// origins written into SQL below carry the same values as three of these constants: 4 in
		/// dcUpdPorAusencia (ON_INCAPACIDAD), 2 in the embargo query (ON_EMBARGOS) and 6 in
		/// BorrarNovedadesImportadas (ON_IMPORTACION).
		/// </summary>
		public const decimal ON_INTERFAZ = 1;
		public const decimal ON_EMBARGOS = 2;
		public const decimal ON_VACACIONES = 3;
		public const decimal ON_INCAPACIDAD = 4;
		public const decimal ON_OBSERVACIONES = 5;
		public const decimal ON_IMPORTACION = 6;
		public const decimal ON_CONTRATOS = 7;
		public const decimal ON_COMPENSATORIO = 8;
		public const decimal ON_RETROACTIVO = 9;
		public const decimal ON_PUNTOS = 10;
		public const decimal ON_CONTRATO = 11;
		public const decimal ON_INCAPACIDAD_HISTORICA = 12;
		public const decimal ON_VACACIONESINTERRUMPIDAS = 14;
		public const decimal ON_REINTEGROVACACIONESINTERRUMPIDAS = 16;
		public const decimal ON_PERIODOESCOLARIDAD = 20;

		/// <summary>
		/// CrearParam registers a parameter on a command and returns the placeholder text that is
		/// spliced into that command's SQL. Each text must therefore be built against the same
		/// command the parameter belongs to. Parameters created with DbType.Date are declared as
		/// dates explicitly.
		/// </summary>
		public NovPeriodicaBD(HG.Motor MotorBD) : base(MotorBD)
		{
			dsNovPeriodica = new NovPeriodicaDs();
			dsNovPeriodicaAuditoria = new NovPeriodicaDs();

			// One connection is created per instance, and every prepared command below is attached
			// to it.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDeshacer = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcUpdEstado = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter is bound to dcSel itself, so values assigned to dcSel's parameters apply
			// to the next CargarDatos through daDatos.
			daDatos = Motor.CrearDataAdapter(dcSel);

			dcSelNovedadRetirado = Motor.CrearCommand(cnBD);
			// A second adapter exists because Seleccionar(NumVinculacion) filters only by
			// vinculacion, while dcSel needs all three keys.
			daDatosNovPeriodica = Motor.CrearDataAdapter(dcSelNovedadRetirado);
            dcUpdPorAusencia = Motor.CrearCommand(cnBD);

            // Sets state 'A' on every row with Origen 4 for one vinculacion and DetOrigen. Neither
            // concept nor sequence is part of the filter, so one call can change several rows.
            // Only CambiarEstadoNovedad runs it.
            dcUpdPorAusencia.CommandText = " update NovPeriodica_TCL set Estado = 'A'" +
                                          " where Origen = 4 " +
                                          " and DetOrigen = " + Motor.CrearParam(dcUpdPorAusencia, "DetOrigen") +
                                          " and Numvinculacion = " + Motor.CrearParam(dcUpdPorAusencia, "Numvinculacion");
            
			// The column list and the VALUES list must stay in the same order. Each Insertar
			// overload assigns all 21 parameters, because a value left unset would keep whatever
			// the previous call bound. FechaCreacion is not inserted here; the select commands
			// only read it back.
			dcIns.CommandText = "Insert into NovPeriodica_TCL(NumVinculacion,CodConcepto,FechaIni,FechaFin,Valor,Origen,DetOrigen,ValorTotal,ValorAcumulado,Estado,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero, SecuenciaNovPeriodica, Obs, FechaRadicacion, Intervenido, CodigoProceso, CodTerceroIntervencion, CODJUZGADO, NUMERORADICADOTERMINACION) " +
				"VALUES (" + Motor.CrearParam(dcIns,"NumVinculacion") + "," + Motor.CrearParam(dcIns,"CodConcepto") + "," +
				Motor.CrearParam(dcIns,"FechaIni", DbType.Date, 0) + "," + Motor.CrearParam(dcIns,"FechaFin", DbType.Date, 0) +
				"," + Motor.CrearParam(dcIns,"Valor") + "," +
				Motor.CrearParam(dcIns,"Origen")+","+ Motor.CrearParam(dcIns,"DetOrigen")+","+ Motor.CrearParam(dcIns,"ValorTotal")+","+
				Motor.CrearParam(dcIns,"ValorAcumulado")+","+Motor.CrearParam(dcIns,"Estado")+","+Motor.CrearParam(dcIns, "CodActoAdministrativo")+
				"," +	Motor.CrearParam(dcIns,"ActoAdministrativoFecha", DbType.Date, 0) + "," + Motor.CrearParam(dcIns,"ActoAdministrativoNumero") + "," + 
				Motor.CrearParam(dcIns,"SecuenciaNovPeriodica") + "," + Motor.CrearParam(dcIns,"Obs") +
				","+ Motor.CrearParam(dcIns,"FechaRadicacion", DbType.Date, 0) + 
				","+ Motor.CrearParam(dcIns,"Intervenido") + 
				","+ Motor.CrearParam(dcIns,"CodigoProceso") + 
				","+ Motor.CrearParam(dcIns,"CodTerceroIntervencion") + 
				","+ Motor.CrearParam(dcIns, "CODJUZGADO") +
				","+ Motor.CrearParam(dcIns, "NUMERORADICADOTERMINACION") +
				")"; 

			// One undo log line. Proceso and Linea identify the entry, and Comando holds SQL text
			// that EjecutaComandoDeshacer can later run unchanged.
			dcInsDeshacer.CommandText = "Insert into Deshacer_th(Proceso,Linea,Comando) values(" +
									 Motor.CrearParam(dcInsDeshacer, "Proceso") + "," + Motor.CrearParam(dcInsDeshacer, "Linea") + "," + 
									 Motor.CrearParam(dcInsDeshacer, "Comando") + ")";

			// Matches on the four-part key NumVinculacion, CodConcepto, FechaIni and
			// SecuenciaNovPeriodica. FechaIni therefore cannot be changed through this command: a
			// different FechaIni simply matches no row, and the update affects nothing.
			dcUpd.CommandText = "Update NovPeriodica_TCL set FechaFin=" + Motor.CrearParam(dcUpd,"FechaFin", DbType.Date, 0) + ",Valor=" +
				Motor.CrearParam(dcUpd,"Valor") + 
				",Origen=" + Motor.CrearParam(dcUpd,"Origen") +
				",DetOrigen=" + Motor.CrearParam(dcUpd,"DetOrigen") +
				",ValorTotal=" + Motor.CrearParam(dcUpd,"ValorTotal") +
				",ValorAcumulado=" + Motor.CrearParam(dcUpd,"ValorAcumulado") +
				",Estado=" + Motor.CrearParam(dcUpd,"Estado")
				+ ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd,"CodActoAdministrativo")
				+ ",ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd,"ActoAdministrativoFecha", DbType.Date, 0)
				+ ",ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd,"ActoAdministrativoNumero") +
				",Obs=" + Motor.CrearParam(dcUpd,"Obs") +
				",Intervenido=" + Motor.CrearParam(dcUpd,"Intervenido") +
				",CodTerceroIntervencion=" + Motor.CrearParam(dcUpd,"CodTerceroIntervencion") +
				",CodigoProceso=" + Motor.CrearParam(dcUpd,"CodigoProceso") +
				",CODJUZGADO=" + Motor.CrearParam(dcUpd,"CODJUZGADO") +
				",NUMERORADICADOTERMINACION=" + Motor.CrearParam(dcUpd,"NUMERORADICADOTERMINACION") +
				" where NumVinculacion=" + Motor.CrearParam(dcUpd,"NumVinculacion") + " And CodConcepto=" + Motor.CrearParam(dcUpd,"CodConcepto") +
				" And FechaIni=" + Motor.CrearParam(dcUpd,"FechaIni", DbType.Date, 0) +
				" and SecuenciaNovPeriodica=" + Motor.CrearParam(dcUpd,"SecuenciaNovPeriodica");

			// Changes only Estado and FechaFin. The Estado <> 'H' guard leaves rows already in
			// state 'H' untouched even when the key matches.
			dcUpdEstado.CommandText = @"
                    UPDATE NovPeriodica_TCL 
                    SET Estado = " + Motor.CrearParam(dcUpdEstado, "Estado") + @",
                        FechaFin = " + Motor.CrearParam(dcUpdEstado, "FechaFin") + @"
                    WHERE NumVinculacion = " + Motor.CrearParam(dcUpdEstado,"NumVinculacion") + @"
                          AND CodConcepto = " + Motor.CrearParam(dcUpdEstado,"CodConcepto") + @"
                          AND FechaIni = " + Motor.CrearParam(dcUpdEstado,"FechaIni", DbType.Date, 0) + @"
                          AND SecuenciaNovPeriodica = " + Motor.CrearParam(dcUpdEstado,"SecuenciaNovPeriodica") + @"
                          AND Estado <> 'H'";

			// Deletes by NumVinculacion, CodConcepto and SecuenciaNovPeriodica without FechaIni.
			// dcSel uses the same three keys, which lets Borrar capture exactly the row it is
			// about to remove.
			dcDel.CommandText = "Delete from NovPeriodica_TCL  where NumVinculacion=" + Motor.CrearParam(dcDel,"NumVinculacion") +
				" And CodConcepto=" + Motor.CrearParam(dcDel, "CodConcepto") + " and SecuenciaNovPeriodica=" + Motor.CrearParam(dcDel,"SecuenciaNovPeriodica");

			// The three money columns are wrapped in the expression built by
			// Motor.Sql.TruncNumeric2 and aliased back to their own names, so the loaded table
			// keeps the usual column names. The filter is the same three-key filter as dcDel.
			dcSel.CommandText = "Select NumVinculacion,CodConcepto,FechaIni,FechaFin, " + Motor.Sql.TruncNumeric2("Valor") + " Valor,Origen,DetOrigen, " +
				Motor.Sql.TruncNumeric2("ValorTotal") + " ValorTotal, " + Motor.Sql.TruncNumeric2("ValorAcumulado") + " ValorAcumulado,FechaCreacion,Estado,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero, SecuenciaNovPeriodica, Obs," +
				"FechaRadicacion, Intervenido,CodTerceroIntervencion, CodigoProceso, CODJUZGADO, NUMERORADICADOTERMINACION" +
				" from NovPeriodica_TCL  where NumVinculacion=" + Motor.CrearParam(dcSel,"NumVinculacion") + " And CodConcepto=" + Motor.CrearParam(dcSel,"CodConcepto") +
				" and SecuenciaNovPeriodica=" + Motor.CrearParam(dcSel,"SecuenciaNovPeriodica");

			// Loads every row of one vinculacion whose ESTADO is not 'H'. The 1 = 1 lets each
			// following condition start with AND.
			dcSelNovedadRetirado.CommandText = @"Select NumVinculacion,CodConcepto,FechaIni,FechaFin,Valor,Origen,DetOrigen,ValorTotal,ValorAcumulado,FechaCreacion,Estado,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero, SecuenciaNovPeriodica, Obs,FechaRadicacion, Intervenido 
                    from NovPeriodica_TCL 
                    where 1 = 1
                    AND ESTADO != 'H'
                    AND NumVinculacion=" + Motor.CrearParam(dcSelNovedadRetirado, "NumVinculacion");
		}

		/// <summary>
		/// Runs dcUpdPorAusencia, then writes an audit trail whose text is built by hand from the
		/// arguments rather than from a reloaded row.
		/// </summary>
		public void CambiarEstadoNovedad(decimal NumVinculacion, decimal dOrigenDet)
		{
			// The parameter names keep the casing registered in the constructor
			// ("Numvinculacion"), so both places must change together.
			Motor.ValorParam(dcUpdPorAusencia,"Numvinculacion",NumVinculacion);
            Motor.ValorParam(dcUpdPorAusencia, "DetOrigen", dOrigenDet);            
            Motor.EjecutarNoQuery(dcUpdPorAusencia);

			// Example: NumVinculacion 125 and dOrigenDet 7 produce "Estado=A Origen=4
			// Numvinculacion=125 DetOrigen=7".
			string sdatos = "Estado=" + "A" + " Origen=" + 4 + " Numvinculacion=" + NumVinculacion.ToString() + " DetOrigen=" + dOrigenDet.ToString();
			Motor.Auditoria.Pista(NumVinculacion,"CL","NovPeriodica","U",sdatos);
        }

		/// <summary>
		/// Releases the connection, the main dataset and the prepared commands only when disposing
		/// is true. The references are cleared on both paths before the base class runs its own
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsNovPeriodica.Dispose();
				dcIns.Dispose();
				dcInsDeshacer.Dispose();
				dcUpd.Dispose();
				dcUpdEstado.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelNovedadRetirado.Dispose();
			}

			cnBD = null;
			dsNovPeriodica = null;
			dcIns = null;
			dcInsDeshacer = null;
			dcUpd = null;
			dcUpdEstado = null;
			dcDel = null;
			dcSel = null;
			dcSelNovedadRetirado = null;

			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Shortest insert overload. FechaRadicacion is stamped with DateTime.Now, and the
		/// intervention, process, court and termination columns are stored as DBNull. The
		/// permission checks for action "I" and for the vinculacion run before any value is bound.
		/// </summary>
		public void Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
			decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
			object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "I");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            // All 21 parameters are assigned, including the fixed DBNull ones, so nothing from a
            // previous insert through dcIns carries over.
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcIns, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
            Motor.ValorParam(dcIns, "Obs", oObs);
            Motor.ValorParam(dcIns, "FechaRadicacion", DateTime.Now);
            Motor.ValorParam(dcIns, "Intervenido", DBNull.Value);
            Motor.ValorParam(dcIns, "CodigoProceso", DBNull.Value);
            Motor.ValorParam(dcIns, "CodTerceroIntervencion", DBNull.Value);
            Motor.ValorParam(dcIns, "CODJUZGADO", DBNull.Value);
            Motor.ValorParam(dcIns, "NUMERORADICADOTERMINACION", DBNull.Value);
            Motor.EjecutarNoQuery(dcIns);

			// After the insert, the row is reloaded by its three keys into dsNovPeriodicaAuditoria
			// and serialized as the only JSON image of the audit entry. If Seleccionar skips the
			// load under an active OleDb transaction, the JSON reflects whatever that table held
			// before.
			Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
			Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "I", sdatos);
		}
		
		/// <summary>
		/// Same flow as the shorter overload, but the caller supplies FechaRadicacion and the
		/// intervention fields. CodActoAdministrativo must be non-null because ToString() is called
		/// on it. An empty string is turned into DBNull so the column stores NULL, and DBNull.Value
		/// itself passes through unchanged because its ToString() is empty.
		/// </summary>
		public void Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
			decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
			object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs, DateTime FechaRadicacion, object Intervenido, object CodTerceroIntervencion, object CodigoProceso)
		{
			if (CodActoAdministrativo.ToString()=="")
				CodActoAdministrativo=	DBNull.Value;

			Motor.Seguridad.Permiso("NovPeriodica", "I");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcIns, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
            Motor.ValorParam(dcIns, "Obs", oObs);
            Motor.ValorParam(dcIns, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcIns, "Intervenido", Intervenido);
            Motor.ValorParam(dcIns, "CodigoProceso", CodigoProceso);
            Motor.ValorParam(dcIns, "CodTerceroIntervencion", CodTerceroIntervencion);
            Motor.ValorParam(dcIns, "CODJUZGADO", DBNull.Value);
            Motor.ValorParam(dcIns, "NUMERORADICADOTERMINACION", DBNull.Value);
            Motor.EjecutarNoQuery(dcIns);

			Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
			Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "I", sdatos);
		}

        /// <summary>
        /// Full insert overload in which every column of dcIns comes from the caller, including
        /// court and termination number. Unlike the overload above, it does not turn an empty
        /// CodActoAdministrativo into DBNull, so an empty string is bound as is.
        /// </summary>
        public void Insertar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
           decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
           object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs, DateTime FechaRadicacion, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, object oCodJuzgado, object oNumeroRadicadoTerminacion)
        {
            Motor.Seguridad.Permiso("NovPeriodica", "I");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "Valor", Valor);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcIns, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcIns, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
            Motor.ValorParam(dcIns, "Obs", oObs);
            Motor.ValorParam(dcIns, "FechaRadicacion", FechaRadicacion);
            Motor.ValorParam(dcIns, "Intervenido", Intervenido);
            Motor.ValorParam(dcIns, "CodigoProceso", CodigoProceso); 
            Motor.ValorParam(dcIns, "CodTerceroIntervencion", CodTerceroIntervencion);
            Motor.ValorParam(dcIns, "CODJUZGADO", oCodJuzgado);
            Motor.ValorParam(dcIns, "NUMERORADICADOTERMINACION", oNumeroRadicadoTerminacion);            
            Motor.EjecutarNoQuery(dcIns);

            Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
            string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "I", sdatos);
        }

		/// <summary>
		/// Writes one undo line through dcInsDeshacer. It makes no permission check and writes no
		/// audit trail.
		/// </summary>
		public void InsDeshacer(decimal Proceso,decimal Linea,string Comando)
		{
			Motor.ValorParam(dcInsDeshacer,"Proceso",Proceso);
			Motor.ValorParam(dcInsDeshacer,"Linea",Linea);
			Motor.ValorParam(dcInsDeshacer,"Comando",Comando);
			Motor.EjecutarNoQuery(dcInsDeshacer);
        }

		/// <summary>
		/// An empty CodActoAdministrativo becomes DBNull, as in the insert overload. CODJUZGADO and
		/// NUMERORADICADOTERMINACION are always bound to DBNull, so calling this overload clears
		/// any values those columns held on the matched row.
		/// </summary>
		public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin, 
			decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
			object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs, object Intervenido, object CodTerceroIntervencion, object CodigoProceso)
		{
			if (CodActoAdministrativo.ToString()=="")
				CodActoAdministrativo= DBNull.Value;

			Motor.Seguridad.Permiso("NovPeriodica", "U");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Origen", Origen);
            Motor.ValorParam(dcUpd, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcUpd, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcUpd, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "SecuenciaNovPeriodica" , SecuenciaNovPeriodica);
            Motor.ValorParam(dcUpd, "Obs" , oObs);
            Motor.ValorParam(dcUpd, "Intervenido" , Intervenido);
            Motor.ValorParam(dcUpd, "CodigoProceso", CodigoProceso);
            Motor.ValorParam(dcUpd, "CodTerceroIntervencion" , CodTerceroIntervencion);
            Motor.ValorParam(dcUpd, "CODJUZGADO", DBNull.Value);
            Motor.ValorParam(dcUpd, "NUMERORADICADOTERMINACION", DBNull.Value);
			
			// The before image is taken after the parameters are bound but before dcUpd runs, so
			// it still shows the stored row.
			Seleccionar(NumVinculacion,CodConcepto,SecuenciaNovPeriodica,true);
			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

			// The update runs between the two reloads. Moving it above the first Seleccionar would
			// make both images show the new data.
			Motor.EjecutarNoQuery(dcUpd);

			Seleccionar(NumVinculacion,CodConcepto,SecuenciaNovPeriodica,true);
			string sdatos1 = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
			// Pista receives the new image first and the old one second.
			Motor.Auditoria.Pista(NumVinculacion,"CL","NovPeriodica","U",sdatos1,sdatos);
		}

		/// <summary>
		/// This variant binds DBNull to Intervenido, CodigoProceso, CodTerceroIntervencion,
		/// CODJUZGADO and NUMERORADICADOTERMINACION, so it clears all five columns on the matched
		/// row. It does not convert an empty CodActoAdministrativo to DBNull.
		/// </summary>
		public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin, 
			decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
			object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs, DateTime FechaRadicacion)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "U");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Origen", Origen);
            Motor.ValorParam(dcUpd, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcUpd, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcUpd, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
            Motor.ValorParam(dcUpd, "Obs", oObs);
            Motor.ValorParam(dcUpd , "FechaRadicacion" , FechaRadicacion);
            Motor.ValorParam(dcUpd, "Intervenido", DBNull.Value);
            Motor.ValorParam(dcUpd, "CodigoProceso", DBNull.Value);
            Motor.ValorParam(dcUpd, "CodTerceroIntervencion", DBNull.Value);
            Motor.ValorParam(dcUpd, "CODJUZGADO", DBNull.Value);
            Motor.ValorParam(dcUpd, "NUMERORADICADOTERMINACION", DBNull.Value);

			Seleccionar(NumVinculacion,CodConcepto,SecuenciaNovPeriodica,true);
			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

			Motor.EjecutarNoQuery(dcUpd);

			Seleccionar(NumVinculacion,CodConcepto,SecuenciaNovPeriodica,true);
			string sdatos1 = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
			Motor.Auditoria.Pista(NumVinculacion,"CL","NovPeriodica","U",sdatos1,sdatos);
		}

        /// <summary>
        /// Full update overload in which every SET column comes from the caller. It applies the
        /// same empty-to-DBNull rule for CodActoAdministrativo and the same before/update/after
        /// audit sequence as the shorter overloads.
        /// </summary>
        public void Actualizar(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin,
            decimal Valor, decimal Origen, decimal DetOrigen, object ValorTotal, object ValorAcumulado, string Estado,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, decimal SecuenciaNovPeriodica, object oObs, object Intervenido, object CodTerceroIntervencion, object CodigoProceso, object oCodJuzgado, object oNumeroRadicadoTerminacion)
        {
            if (CodActoAdministrativo.ToString() == "")
                CodActoAdministrativo = DBNull.Value;

            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "Valor", Valor);
            Motor.ValorParam(dcUpd, "Origen", Origen);
            Motor.ValorParam(dcUpd, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcUpd, "ValorTotal", ValorTotal);
            Motor.ValorParam(dcUpd, "ValorAcumulado", ValorAcumulado);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
            Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
            Motor.ValorParam(dcUpd, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);
            Motor.ValorParam(dcUpd, "Obs", oObs);
            Motor.ValorParam(dcUpd, "Intervenido", Intervenido);
            Motor.ValorParam(dcUpd, "CodigoProceso", CodigoProceso);
            Motor.ValorParam(dcUpd, "CodTerceroIntervencion", CodTerceroIntervencion);
            Motor.ValorParam(dcUpd, "CODJUZGADO", oCodJuzgado);
            Motor.ValorParam(dcUpd, "NUMERORADICADOTERMINACION", oNumeroRadicadoTerminacion);

            Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
            string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

            Motor.EjecutarNoQuery(dcUpd);

            Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
            string sdatos1 = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "U", sdatos1, sdatos);
        }

        /// <summary>
        /// Changes only Estado and FechaFin through dcUpdEstado. Because that command skips rows in
        /// state 'H', the before and after images are identical when the target row is in that
        /// state, and the audit entry is still written.
        /// </summary>
        public void ActualizarEstado(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, DateTime FechaFin, decimal SecuenciaNovPeriodica, string sEstado)
        {

            Motor.Seguridad.Permiso("NovPeriodica", "U");
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);

            Motor.ValorParam(dcUpdEstado, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpdEstado, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcUpdEstado, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpdEstado, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpdEstado, "Estado", sEstado);            
            Motor.ValorParam(dcUpdEstado, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);

            // Before image, taken while dcUpdEstado has not yet run.
            Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
            string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

            Motor.EjecutarNoQuery(dcUpdEstado);

            Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
            string sdatos1 = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);
            Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "U", sdatos1, sdatos);
        }

		/// <summary>
		/// Loads one row by its three keys into dsNovPeriodica, where it is seen through
		/// DataSource. It checks read permission first and writes a read trail holding the loaded
		/// table as JSON.
		/// </summary>
		public void Seleccionar(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "S");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcSel,"NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcSel,"CodConcepto", CodConcepto);
			Motor.ValorParam(dcSel,"SecuenciaNovPeriodica", SecuenciaNovPeriodica);
			// CargarDatos receives daDatos, so the dcSel values bound just above drive the query.
			Motor.CargarDatos(dsNovPeriodica, daDatos, "NovPeriodica_TCL");

			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodica.Tables["NovPeriodica_TCL"]);
			Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "S", sdatos);
		}

		/// <summary>
		/// Replaces DataSource with every row of the vinculacion that is not in state 'H'. Unlike
		/// the keyed overload, it writes no audit trail.
		/// </summary>
		public void Seleccionar(decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "S");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcSelNovedadRetirado, "NumVinculacion", NumVinculacion);
			
			Motor.CargarDatos(dsNovPeriodica, daDatosNovPeriodica, "NovPeriodica_TCL");
		}

        /// <summary>
        /// Para Auditoria
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodConcepto"></param>
        /// <param name="SecuenciaNovPeriodica"></param>
        public void Seleccionar(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica, bool esAuditoriaConsulta)
        {
            // The load runs for any provider other than Oledb, and for Oledb only while Motor
            // reports no active transaction. Under an open OleDb transaction the audit table is
            // not refreshed and keeps its previous rows. No permission check is made here; the
            // calling write methods perform their own beforehand.
            if (Motor.Certificado.ProveedorBD != HG.EnumProveedorBD.Oledb || Motor.Certificado.ProveedorBD == HG.EnumProveedorBD.Oledb && !Motor.TransaccionActiva)
            {
                Motor.ValorParam(dcSel,"NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSel,"CodConcepto", CodConcepto);
                Motor.ValorParam(dcSel,"SecuenciaNovPeriodica", SecuenciaNovPeriodica);
                // The target is dsNovPeriodicaAuditoria rather than dsNovPeriodica, so rows a
                // caller loaded into DataSource are not replaced by audit reads.
                Motor.CargarDatos(dsNovPeriodicaAuditoria, daDatos, "NovPeriodica_TCL");
            }
        }

		/// <summary>
		/// Loads into DataSource the rows of one vinculacion and concept that are active on
		/// FechaCruce: they start on or before it and end on or after it, or have no end. Example:
		/// a row from day 5 to day 20 matches a FechaCruce of day 12 but not day 21. The command is
		/// temporary and disposed on exit.
		/// </summary>
		public void Seleccionar(decimal NumVinculacion,string CodConcepto, DateTime FechaCruce)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "S");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			using (IDbCommand dc= Motor.CrearCommand(cnBD))
			{
                // FechaCruce is created once with CrearParam, and NombreParam refers to the same
                // parameter in the second comparison, so one value is bound.
                dc.CommandText = "Select NumVinculacion,CodConcepto,FechaIni,FechaFin,Valor,Origen,DetOrigen,ValorTotal,ValorAcumulado,FechaCreacion,Estado,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero, SecuenciaNovPeriodica, Obs from NovPeriodica_TCL "+
					" where NumVinculacion=" + Motor.CrearParam(dc,"NumVinculacion") + " And CodConcepto=" + Motor.CrearParam(dc,"CodConcepto") +
                    " and FechaIni<=" + Motor.CrearParam(dc, "FechaCruce", DbType.Date, 0) + " and (FechaFin>=" + Motor.NombreParam("FechaCruce") + " or FechaFin is null)";
				Motor.ValorParam(dc,"NumVinculacion", NumVinculacion);
				Motor.ValorParam(dc,"CodConcepto", CodConcepto);
				Motor.ValorParam(dc,"FechaCruce", FechaCruce);
				// this.DataSource is the NovPeriodica_TCL table of dsNovPeriodica, so this load
				// replaces what the other read overloads put there.
				Motor.CargarDatos(this.DataSource, dc);
			}
		}
		
		/// <summary>
		/// The row is captured before it is deleted. The trail passes an empty new image and the
		/// old JSON, so the audit entry holds the removed row's data.
		/// </summary>
		public void Borrar(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica)
		{
			Motor.Seguridad.Permiso("NovPeriodica", "D");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);

			Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcDel, "CodConcepto", CodConcepto);
			Motor.ValorParam(dcDel, "SecuenciaNovPeriodica", SecuenciaNovPeriodica);

			// The capture must come before dcDel runs; afterwards the three keys would find
			// nothing to serialize.
			Seleccionar(NumVinculacion, CodConcepto, SecuenciaNovPeriodica, true);
			string sdatos = Motor.Auditoria.SerializarJson(dsNovPeriodicaAuditoria.Tables["NovPeriodica_TCL"]);

			Motor.EjecutarNoQuery(dcDel);
			
			Motor.Auditoria.Pista(NumVinculacion, "CL", "NovPeriodica", "D", "", sdatos);
		}
		
		/// <summary>
		/// Reads the Vinculacion column for the given number, with "" passed as LeerEscalar's
		/// default. NumVinculacion is written into the SQL as its ToString() text rather than as a
		/// parameter.
		/// </summary>
		public string CargaVinculacion(decimal NumVinculacion)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "Select Vinculacion From Vinculacion_VIPP " +
					" Where NumVinculacion =" + NumVinculacion.ToString() + "";

				string sVinculacion= Motor.LeerEscalar(dc, "").ToString();
				return sVinculacion;
			};
		}
		
		/// <summary>
		/// Counts rows of the same vinculacion and concept whose period overlaps the candidate
		/// period. Modo "I" takes the start date from FechaIni; any other Modo takes it from
		/// DTFechaIni. The result is a count, so zero means no overlap.
		/// </summary>
		public decimal ContarNovPeriodica(decimal NumVinculacion,string Modo, string CodConcepto, string FechaIni,object FechaFin, string DTFechaIni)
		{
			String sCampoFecha;
			
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				if (Modo=="I")
					sCampoFecha =FechaIni;
				else
					sCampoFecha =DTFechaIni;

				// FechaFin is reassigned from the caller's value to a SQL fragment: a date
				// literal, or the word NULL when its text is empty (DBNull included). With NULL,
				// the comparison "NULL >= NP.FechaIni" is never true, so the second branch cannot
				// match, and the third branch matches through "NULL is null".
				if (FechaFin.ToString()!="")
					FechaFin=Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()));
				else
					FechaFin = "NULL";

				// The three OR branches are: the candidate start lies inside an existing period;
				// the candidate end lies inside one; an existing period starts within the
				// candidate range. Example with an existing row from day 10 to day 20: candidate
				// day 1 to 9 gives 0, candidate day 1 to 15 matches the second branch and gives 1,
				// and candidate day 1 with no end matches the third branch and gives 1.
				dc.CommandText = "Select count(*) From  NovPeriodica_TCL NP "+
					" Where NP.NumVinculacion = " + NumVinculacion.ToString() + " And NP.CodConcepto =  " + Motor.Sql.Cadena(CodConcepto) +
					" and ((" + Motor.Sql.Fecha(sCampoFecha) + " >= NP.FechaIni and (" + Motor.Sql.Fecha(sCampoFecha)  + " <= NP.FechaFin or NP.FechaFin is null)) or " +
					"(" + FechaFin + " >= NP.FechaIni and (" + FechaFin + " <= NP.FechaFin or NP.FechaFin is null))  " +
					"or (NP.FechaIni >= " + Motor.Sql.Fecha(sCampoFecha) + "  and (NP.FechaIni <=" + FechaFin + " or " + FechaFin + " is null)) )";

				// The scalar is converted to text and parsed as decimal, with 0 passed as
				// LeerEscalar's default.
				decimal cuenta = decimal.Parse(Motor.LeerEscalar(dc,0).ToString());
				return cuenta;
			};
		}

		/// <summary>
		/// Counts rows of that vinculacion and concept starting exactly on FechaIni, whatever their
		/// state or sequence.
		/// </summary>
		public decimal ContarNovPeriodicaIni(decimal NumVinculacion, string CodConcepto, DateTime FechaIni)
		{
			using (IDbCommand dc= Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "Select count(*) From  NovPeriodica_TCL " +
					" Where NumVinculacion = " + NumVinculacion.ToString() + " And CodConcepto =  " + Motor.Sql.Cadena(CodConcepto) +
					" And FechaIni = " + Motor.Sql.Fecha(FechaIni);

				decimal cuenta = decimal.Parse(Motor.LeerEscalar(dc).ToString());
				return cuenta;
			}
		}

		
		/// <summary>
		/// Returns true when a row of that vinculacion and concept is active on FechaIni and its
		/// state is not 'A'. For example, a row that starts on day 1 with no FechaFin covers any
		/// later FechaIni.
		/// </summary>
		public bool ExisteNovPeriodicaxFecha(decimal NumVinculacion, string CodConcepto, DateTime FechaIni)
		{
			decimal dCuenta=0;

			using (IDbCommand dc= Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "Select count(*) From  NovPeriodica_TCL " +
					" Where NumVinculacion = " + NumVinculacion.ToString() + " And CodConcepto =  " + Motor.Sql.Cadena(CodConcepto) +
                    " And FechaIni <= " + Motor.Sql.Fecha(FechaIni) + " And (FechaFin >=" + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null) AND ESTADO NOT IN('A')";
                
				dCuenta = decimal.Parse(Motor.LeerEscalar(dc).ToString());
			}
			// Any count above zero, including duplicates, gives true.
			if (dCuenta==0)
				return (false);
			else
				return (true);
		}

        /// <summary>
        /// Same active-on-date test, but it leaves out the row with the given sequence, so a row
        /// being edited does not collide with itself. This overload does not exclude state 'A'.
        /// </summary>
        public bool ExisteNovPeriodicaxFecha(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, decimal SecuenciaNovPeriodica)
        {
            decimal dCuenta = 0;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select count(*) From  NovPeriodica_TCL " +
                    " Where NumVinculacion = " + NumVinculacion.ToString() + " And CodConcepto =  " + Motor.Sql.Cadena(CodConcepto) +
                    " And SecuenciaNovPeriodica<>" + Motor.Sql.Numero(SecuenciaNovPeriodica) + " And FechaIni <= " + Motor.Sql.Fecha(FechaIni) + " And (FechaFin >=" + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null)";
                dCuenta = decimal.Parse(Motor.LeerEscalar(dc).ToString());
            }
            if (dCuenta == 0)
                return (false);
            else
                return (true);
        }

        /// <summary>
        /// Tells whether the candidate period collides with any existing row of the same
        /// vinculacion and concept, using the three cases marked in the SQL. It uses a new
        /// connection of its own rather than cnBD, disposed along with the command.
        /// </summary>
        public bool ExisteNovPeriodicaCruzada(decimal NumVinculacion, string CodConcepto, DateTime FechaIni, object FechaFin)
        {
            IDbCommand cmd; IDbConnection cn;

            string comando;

            // FechaFin must be DBNull or a boxed DateTime; any other type fails on the cast.
            // Example for CASO 2: a candidate from day 10 to 15 and an existing row from day 16
            // give 15 >= 16, which is false, so there is no collision. A DBNull end turns into the
            // literal null, "null IS null" is true, and the same existing row then collides.
            if (FechaFin == DBNull.Value)
                comando = "null";
            else
                comando = Motor.Sql.Fecha((DateTime)FechaFin);

            object valor;
            using (cn = Motor.CrearConnection())
            using (cmd = Motor.CrearCommand(cn))
            {
                cmd.CommandText = "SELECT 'X' FROM NovPeriodica_TCL WHERE NumVinculacion = "

                    + Motor.CrearParam(cmd, "NumVinculacion", NumVinculacion)
                    + " AND CodConcepto =  " + Motor.CrearParam(cmd, "CodConcepto", CodConcepto)

//CASO 0
//--la FechaIni de la novedad a insertar es igual a la FechaIni de una novedad existente
                + " AND ( "
                + " (FechaIni = " + Motor.CrearParam(cmd, "FechaIni", FechaIni) + ") "

//CASO 1
//--la novedad existente inicia antes de la FechaIni de la que quiero insertar y sigue vigente en esa fecha
                + " OR (FechaIni < " + Motor.NombreParam("FechaIni") + " AND (FechaFin >= " + Motor.NombreParam("FechaIni") + " OR FechaFin IS null)) "

//CASO 2
//--la novedad existente inicia despues de la FechaIni de la que quiero insertar y no despues de su FechaFin
                + " OR (" + Motor.NombreParam("FechaIni") + " < FechaIni AND (" + comando + " >= FechaIni OR " + comando + " IS null)) "
                + " ) ";

                // The query returns 'X' for each match. DBNull.Value is passed as the default, so
                // any other returned value means at least one colliding row.
                valor = Motor.LeerEscalar(cmd, DBNull.Value);
            }

            if (valor == DBNull.Value)
                return (false);
            else
                return (true);
        }

		/// <summary>
		/// Reads the earliest FechaIni in Frecuencia_TCL and parses its text with Fecha.ParseFecha;
		/// "" is the default handed to LeerEscalar.
		/// </summary>
		public DateTime FechaMinimaFrecuencia()
		{		
			string sql = "Select min(FechaIni) From Frecuencia_TCL";
			string fecha = Motor.LeerEscalar(sql, "").ToString();
			return Fecha.ParseFecha(fecha);

		}

		/// <summary>
		/// Returns the concept name only when the concept is active and has EsNovedad='S'; "" is
		/// the default. The cast requires the scalar to be a string.
		/// </summary>
		public string ValidaConceptoNovPeriodica (string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "Select Concepto From Concepto_TCL " +
					" Where CodConcepto =" + Motor.CrearParam(dc,"CodConcepto",CodConcepto)+
					" and Activo = 'S'  and EsNovedad='S'";
				return ((string)Motor.LeerEscalar(dc,""));
			}
		}

		/// <summary>
		/// Builds only a chain of " AND ..." conditions, starting from an empty text, so the result
		/// can only follow an existing WHERE condition. An empty argument skips its filter.
		/// Vinculacion, concept and state are bound as parameters. The dates are parsed,
		/// reformatted as short date strings and written as literals.
		/// </summary>
		public IDbCommand CargarFiltro(object NumVinculacion, object CodConcepto, object FechaIni, object FechaFin, object Estado)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				if (NumVinculacion.ToString() != "")
				dc.CommandText = dc.CommandText + " AND NUMVINCULACION = " + Motor.CrearParam(dc,"NUMVINCULACION",NumVinculacion.ToString());
				if (CodConcepto.ToString() != "")
				dc.CommandText = dc.CommandText + " AND CODCONCEPTO = " + Motor.CrearParam(dc,"CODCONCEPTO",CodConcepto.ToString());	
				// With both dates given, rows must start on or after FechaIni and end on or before
				// FechaFin. The next two blocks handle each date alone, so at most one of the
				// three date blocks applies.
				if (FechaIni.ToString() != "" && FechaFin.ToString() !="")
				{
					dc.CommandText = dc.CommandText + " AND FECHAINI >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString())
						+ " AND FECHAFIN <=" + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
				}
				if (FechaFin.ToString() != "" && FechaIni.ToString() == "")
				{
					dc.CommandText = dc.CommandText + " AND FECHAFIN <= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
				}
				if (FechaIni.ToString() != "" && FechaFin.ToString() == "")
				{
					dc.CommandText = dc.CommandText + " AND FECHAINI >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString());
				}
				if (Estado.ToString() != "(todo)")
				dc.CommandText = dc.CommandText + " AND ESTADO =" + Motor.CrearParam(dc,"ESTADO",Estado.ToString());
			return (dc);
			}
		}

		/// <summary>
		/// Filtro table of whichever dsFiltro was assigned last. dsFiltro is null until
		/// CargarFiltroOrigen or CargarDeshacer has run, so one of them must be called first.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get { return (this.dsFiltro.Tables["Filtro"]); }
		}

		/// <summary>
		/// Shared by the filter loads and CargarDeshacer. Each of them assigns a new
		/// NovPeriodicaFltDs, so the results of one load are gone once the other runs.
		/// </summary>
		public DataSet dsFiltro;
		/// <summary>
		/// Loads into the Filtro table the rows joined with Vinculacion_VIPP, taking the concept
		/// name from a correlated subquery. Each non-empty argument adds an equality filter written
		/// as a numeric literal. It checks the read permission but not PermisoVinculacion.
		/// </summary>
		public void CargarFiltroOrigen(object NumVinculacion, object Origen, object DetOrigen)
		{
			using (dcSelFiltro= Motor.CrearCommand(cnBD))
			{
				// A fresh dataset and adapter are made on every call, bound to the dcSelFiltro
				// just created.
				this.dsFiltro = new NovPeriodicaFltDs();
				this.daFiltro = Motor.CrearDataAdapter(this.dcSelFiltro);

				Motor.Seguridad.Permiso("NovPeriodica", "S");
				
				// Distinct in the subquery collapses repeated Concepto_TCL entries for a code into
				// one name.
				this.dcSelFiltro.CommandText = "Select  NP.NumVinculacion NumVinculacion, Vinculacion, NP.CodConcepto CodConcepto, (Select Distinct Concepto From Concepto_TCL C Where C.CodConcepto = NP.CodConcepto) Concepto, Valor, FechaIni, FechaFin, SecuenciaNovPeriodica " +
					"From Vinculacion_VIPP V, NovPeriodica_TCL NP Where NP.NumVinculacion = V.NumVinculacion";
				
				if (NumVinculacion.ToString() != "")
				this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.NumVinculacion =" + Motor.Sql.Numero(NumVinculacion.ToString());
			
				if (Origen.ToString() != "")
				this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.Origen =" + Motor.Sql.Numero(Origen.ToString());
				
				if (DetOrigen.ToString() != "")
				this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.DetOrigen =" + Motor.Sql.Numero(DetOrigen.ToString());				
				
				// The target is the Filtro table of the new dsFiltro, read back through
				// DataSourceFiltro.
				Motor.CargarDatos(this.dsFiltro,this.daFiltro,"Filtro",true);
			};
		}

        /// <summary>
        /// Same as the overload above, plus a date. When Fecha is later than DateTime.MinValue,
        /// only rows whose FECHAINI to FECHAFIN span contains it are kept. Because BETWEEN with a
        /// NULL FECHAFIN is not true, rows with no end are left out by this filter. Passing
        /// DateTime.MinValue skips the date filter.
        /// </summary>
        public void CargarFiltroOrigen(object NumVinculacion, object Origen, object DetOrigen, DateTime Fecha)
        {
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                this.dsFiltro = new NovPeriodicaFltDs();
                this.daFiltro = Motor.CrearDataAdapter(this.dcSelFiltro);

                Motor.Seguridad.Permiso("NovPeriodica", "S");

                this.dcSelFiltro.CommandText = "Select  NP.NumVinculacion NumVinculacion, Vinculacion, NP.CodConcepto CodConcepto, (Select Distinct Concepto From Concepto_TCL C Where C.CodConcepto = NP.CodConcepto) Concepto, Valor, FechaIni, FechaFin, SecuenciaNovPeriodica " +
					"From Vinculacion_VIPP V, NovPeriodica_TCL NP Where NP.NumVinculacion = V.NumVinculacion";

                if (NumVinculacion.ToString() != "")
                    this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.NumVinculacion =" + Motor.Sql.Numero(NumVinculacion.ToString());

                if (Origen.ToString() != "")
                    this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.Origen =" + Motor.Sql.Numero(Origen.ToString());

                if (DetOrigen.ToString() != "")
                    this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and NP.DetOrigen =" + Motor.Sql.Numero(DetOrigen.ToString());
                if (Fecha > DateTime.MinValue)
                {
                    this.dcSelFiltro.CommandText = this.dcSelFiltro.CommandText + " and " + Motor.Sql.Fecha(Fecha) + " BETWEEN NP.FECHAINI AND NP.FECHAFIN ";
                }
                Motor.CargarDatos(this.dsFiltro, this.daFiltro, "Filtro", true);
            };
        }

		/// <summary>
		/// Chooses the FechaIni or FechaFin column from sTipoFecha "I" or "F"; any other code
		/// returns "" without querying. The value comes from a row of that vinculacion and concept
		/// that is active on FechaIni.
		/// </summary>
		public string LeerFechaNovedad(decimal NumVinculacion, DateTime FechaIni, string CodConcepto, string sTipoFecha)
		{
			string sql;
			string sFecha="";

			if (sTipoFecha == "I")
				sFecha = "FechaIni";
			else
				if (sTipoFecha == "F")
					sFecha = "FechaFin";
			if (sFecha.ToString() != "")
			{
				sql = "Select " + sFecha.ToString() + " From  NovPeriodica_TCL " +
					" Where NumVinculacion = " + Motor.Sql.Numero(NumVinculacion) + " And CodConcepto =  " + Motor.Sql.Cadena(CodConcepto) +
					" And FechaIni <= " + Motor.Sql.Fecha(FechaIni) +
					" and (FechaFin>=" + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null)";

				// DBNull is the default passed in. That value, or a NULL FechaFin on an open row,
				// yields "". Otherwise the date is reformatted as a short date string.
				object fecha = Motor.LeerEscalar(sql, DBNull.Value);
				if (!(fecha == DBNull.Value))
					sFecha = DateTime.Parse(fecha.ToString()).ToShortDateString();
				else
					sFecha = "";
			}
			return sFecha;
		}

		/// <summary>
		/// Sets FechaFin on the row matched by the three keys and, when Observaciones is not empty,
		/// replaces OBS as well. An empty Observaciones leaves OBS as it was. Only the action
		/// permission is checked. The trail uses the Pista overload without NumVinculacion, with
		/// text built from the arguments before the update.
		/// </summary>
		public void Cerrar(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica, DateTime FechaFin, string Observaciones)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
                string sdatos = " NumVinculacion=" + NumVinculacion.ToString() + " CodConcepto=" + CodConcepto.ToString() + " FechaFin=" + FechaFin.ToString() + SecuenciaNovPeriodica.ToString();

				Motor.Seguridad.Permiso("NovPeriodica", "U");
				
				dc.CommandText="Update NovPeriodica_TCL set FechaFin=" + Motor.Sql.Fecha(FechaFin);

                // Only the observation text is bound as a parameter. FechaFin, vinculacion,
                // concept and sequence are written as literals.
                if (Observaciones != "")
                    dc.CommandText = dc.CommandText + " , OBS=" +  Motor.CrearParam(dc, "Observaciones", Observaciones);

				dc.CommandText = dc.CommandText+ " where Numvinculacion="+NumVinculacion.ToString()+" and CodConcepto="+Motor.Sql.Cadena(CodConcepto)+" and SecuenciaNovPeriodica="+SecuenciaNovPeriodica.ToString();
				
				Motor.EjecutarNoQuery(dc);
				Motor.Auditoria.Pista("CL","NovPeriodica","U", sdatos);
			};
		}

		/// <summary>
		/// Import step. The executed update closes any row of that vinculacion and concept that is
		/// active on FechaIni, setting its FechaFin to the day before FechaIniFrec; for example, a
		/// FechaIniFrec on day 16 gives FechaFin on day 15. The text sComando plus sFiltro, which
		/// sets FechaFin to sFechaFin or to null, is not run here. It is stored in Deshacer_TH
		/// under dProceso and dLinea.
		/// </summary>
		public void ImportarNovedad (decimal NumVinculacion, DateTime FechaIni, string CodConcepto, string sFechaFin, object FechaIniFrec, decimal dProceso, decimal dLinea)
		{
			string sComando, sFiltro;
			DateTime dFecha;

			using(IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				// An empty sFechaFin produces "FechaFin=null" in the stored text; otherwise the
				// date literal is built from the string.
				sComando = "Update NovPeriodica_TCL set FechaFin=";
				if (sFechaFin == "")
					sComando += "null";
				else
					sComando += Motor.Sql.Fecha(sFechaFin);

				sFiltro = " Where NumVinculacion = " + Motor.Sql.Numero(NumVinculacion) + " And CodConcepto =  " +Motor.Sql.Cadena(CodConcepto) +
					" And FechaIni <= " + Motor.Sql.Fecha(FechaIni) +
					" And ((FechaFin >=" + Motor.Sql.Fecha(FechaIni) + ")or ( FechaFin is Null))";

				// FechaIniFrec goes through ToString and Fecha.ParseFecha, so it may be any value
				// whose text that parser accepts.
				dFecha = Fecha.ParseFecha(FechaIniFrec.ToString()).AddDays(-1);
				dc.CommandText = "Update NovPeriodica_TCL set FechaFin=" + Motor.Sql.Fecha(dFecha.ToShortDateString()) + sFiltro;
				Motor.EjecutarNoQuery(dc);

				dc.CommandText = "Insert into Deshacer_TH (Proceso, Linea, Comando) values(" + Motor.Sql.Numero(dProceso) +
				", " + Motor.Sql.Numero(dLinea) + ", " + Motor.CrearParam(dc, "Proceso", DbType.String, 0) + ")";
				Motor.ValorParam(dc, "Proceso", sComando + sFiltro);
				Motor.EjecutarNoQuery(dc);
			}
		}

		/// <summary>
		/// Returns a typed table of rows in state 'R' with Origen 2 whose embargo, matched by
		/// NUMEMBARGO, is also in state 'R'. Each row is joined with its linked increment type and
		/// every active increment of that type, and only concepts whose unit is 'PESOS' are kept. A
		/// row linked to several increments appears once per increment, and the result is ordered
		/// by increment, then by vinculacion.
		/// </summary>
		public NovPeriodicaDs.EmbargoNovPeriodicaDataTable CargarNovEmbargosConIncremento()
		{
			Motor.Seguridad.Permiso("INCREMENTO_TCL", "S");

			NovPeriodicaDs.EmbargoNovPeriodicaDataTable dtbIncrementos = new NovPeriodicaDs.EmbargoNovPeriodicaDataTable();
			using (IDbCommand dcs = Motor.CrearCommand(cnBD))
			{
				dcs.CommandText = @"
                SELECT  NP.NUMVINCULACION, NP.FECHAINI, NP.CODCONCEPTO, NP.FECHAFIN, NP.VALOR, 
                        NP.ORIGEN, NP.DETORIGEN, NP.VALORTOTAL, NP.VALORACUMULADO, NP.FECHACREACION,
                        NP.ESTADO, NP.CODACTOADMINISTRATIVO, NP.ACTOADMINISTRATIVOFECHA,
                        NP.ACTOADMINISTRATIVONUMERO, NP.SECUENCIANOVPERIODICA, NP.OBS,
                        NP.FECHARADICACION, NP.INTERVENIDO, I.CODINCREMENTO, I.INCREMENTO, I.VALOR VALORINCREMENTO,
                        I.VALORBASE VALORBASEINCREMENTO, I.TIPOVALOR TIPOVALORINCREMENTO, 
                        I.FECHAINICIAL FECHAINICIALINCREMENTO, I.FECHAFINAL FECHAFINALINCREMENTO, IT.CODINCREMENTOTIPO, 
                        IT.VALORTIPO VALORTIPOINCREMENTO, I.CODESQUEMA, EI.VALOR VALORNOVEDADINCREMENTO
                FROM EMBARGO_TCL E
                INNER JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = E.NUMVINCULACION AND
                                                  NP.DETORIGEN = E.NUMEMBARGO AND
                                                  NP.ORIGEN = 2
                INNER JOIN EMBARGOINCREMENTO_TCL EI ON EI.NUMVINCULACION = E.NUMVINCULACION AND
                                                       EI.NUMEMBARGO = E.NUMEMBARGO
                INNER JOIN INCREMENTOTIPO_TCL IT ON IT.CODINCREMENTOTIPO = EI.CODINCREMENTOTIPO
                INNER JOIN INCREMENTO_TCL I ON I.CODINCREMENTOTIPO = IT.CODINCREMENTOTIPO
                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = NP.CODCONCEPTO
                WHERE NP.ESTADO = 'R' AND
                      I.ESTADO = 'A' AND
                      E.ESTADO = 'R' AND
                      C.CODUNIDADNOVEDAD = 'PESOS'
                ORDER BY I.CODINCREMENTO, NP.NUMVINCULACION";
				// Loads straight into the new typed table rather than into either instance
				// dataset, so DataSource is unaffected.
				Motor.CargarDatos(dtbIncrementos, dcs, false);
				return dtbIncrementos;
			}
		}

		/// <summary>
		/// Deletes every row of the vinculacion created from one Origen and DetOrigen pair, with no
		/// permission check and no audit trail.
		/// </summary>
		public void BorrarNovedadesOrigen(decimal NumVinculacion, decimal Origen, decimal DetOrigen)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "Delete from NovPeriodica_TCL " +
					"Where NumVinculacion =" + Motor.CrearParam(dc,"NumVinculacion") + 
					" and Origen =" + Motor.CrearParam(dc,"Origen") + 
					" and DetOrigen =" + Motor.CrearParam(dc,"DetOrigen");

				Motor.ValorParam(dc,"NumVinculacion",NumVinculacion);
				Motor.ValorParam(dc,"Origen",Origen);
				Motor.ValorParam(dc,"DetOrigen",DetOrigen);
				Motor.EjecutarNoQuery(dc);
			}
	 	}

		/// <summary>
		/// The query yields the text 'true' when a matching row exists. "false" is the default, and
		/// bool.Parse turns either text into the result.
		/// </summary>
		public bool ExisteNovPeriodicaxEstado(decimal NumVinculacion, decimal Origen, decimal DetOrigen, string Estado)
		{
			
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT 'true' FROM NovPeriodica_TCL " +
				"WHERE NumVinculacion = " + Motor.CrearParam(dc,"NumVinculacion" , NumVinculacion) + 
                " AND Origen = " +  Motor.CrearParam(dc,"Origen" , Origen) + 
                " AND DetOrigen = " +  Motor.CrearParam(dc,"DetOrigen" , DetOrigen) + 
				" AND Estado = " +  Motor.CrearParam(dc,"Estado" , Estado);

				bool novedad= bool.Parse(Motor.LeerEscalar(dc,"false").ToString());
				return (novedad);
			}
		}

		/// <summary>
		/// Returns true when the concept has TipoConcepto 'D' and its DescuentoLibranzaTipo is not
		/// 'N'. A NULL DescuentoLibranzaTipo fails the &lt;&gt; comparison, so such a concept
		/// returns false.
		/// </summary>
		public bool EsConceptoLibranza(string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT 'true' FROM CONCEPTO_TCL WHERE CodConcepto = " + Motor.CrearParam(dc,"CodConcepto" , CodConcepto)+ " And TipoConcepto = 'D' AND DescuentoLibranzaTipo <> 'N'";
				bool esLibranza = bool.Parse(Motor.LeerEscalar(dc,"false").ToString());
				return (esLibranza);
			}
		}

		/// <summary>
		/// Table filled by the non-audit Seleccionar overloads.
		/// </summary>
		public DataTable DataSource
		{
			get
			{
				return (this.dsNovPeriodica.Tables["NovPeriodica_TCL"]);
			}
		}

		/// <summary>
		/// Removes imported rows in state 'R' with Origen 6 whose DetOrigen equals the process
		/// number. The permission checked is the one named NovOcasional, for action "D".
		/// </summary>
		public void BorrarNovedadesImportadas(decimal dProceso)
		{
			Motor.Seguridad.Permiso("NovOcasional", "D");
			
			IDbCommand dcd = Motor.CrearCommand(cnBD);

			dcd.CommandText = "Delete from NovPeriodica_TCL  Where Estado = 'R' and Origen =6 and DetOrigen =" + Motor.Sql.Numero(dProceso.ToString());
			
			Motor.EjecutarNoQuery(dcd);
			dcd.Dispose();
		}

		/// <summary>
		/// Temporary command for CargarDeshacer, disposed at the end of each call.
		/// </summary>
		IDbCommand dcDeshacer;

		/// <summary>
		/// Loads the undo lines of one process into the Deshacer table of a fresh dsFiltro, ordered
		/// by Linea descending so the highest-numbered line comes first. DataSourceDeshacer exposes
		/// those rows, EjecutaComandoDeshacer runs one Comando text, and BorrarDeshacer removes the
		/// process's lines.
		/// </summary>
		public void CargarDeshacer(decimal dProceso)
		{
			dcDeshacer = Motor.CrearCommand(cnBD);

			dcDeshacer.CommandText = "Select Proceso, Linea, Comando From Deshacer_TH Where Proceso = "
				+ Motor.Sql.Numero(dProceso.ToString()) + " order by Linea desc";

			this.dsFiltro = new NovPeriodicaFltDs();
			this.daFiltro = Motor.CrearDataAdapter(this.dcDeshacer);
			Motor.CargarDatos(this.dsFiltro,this.daFiltro,"Deshacer",true);
			this.dcDeshacer.Dispose();
			this.dsFiltro.Dispose();
		}
		
		/// <summary>
		/// Deletes every undo line of the process, written as a numeric literal, with no permission
		/// check.
		/// </summary>
		public void BorrarDeshacer(decimal dProceso)
		{
			IDbCommand dc = Motor.CrearCommand(cnBD);
			dc.CommandText = "Delete From Deshacer_TH Where Proceso = " + Motor.Sql.Numero(dProceso.ToString());
			Motor.EjecutarNoQuery(dc);
			dc.Dispose();
		}

		/// <summary>
		/// Deshacer table of the last dsFiltro, filled only by CargarDeshacer.
		/// </summary>
		public DataTable DataSourceDeshacer
		{
			get
			{
				return (this.dsFiltro.Tables["Deshacer"]);
			}
		}

		/// <summary>
		/// Runs the given SQL text unchanged on the shared connection, without parameters, in the
		/// same form as the text stored in Deshacer_TH's Comando column.
		/// </summary>
		public void EjecutaComandoDeshacer(string sComando)
		{
			IDbCommand dc = Motor.CrearCommand(cnBD);

			dc.CommandText = sComando.ToString();
			Motor.EjecutarNoQuery(dc);

			dc.Dispose();
		}

		/// <summary>
		/// Returns the Valor of the first row the database hands back for the vinculacion, with no
		/// concept, state or date filter. With DBNull as the default, no match gives "" through
		/// DBNull's ToString.
		/// </summary>
		public string leervalor(decimal numvinculacion)
		{
			string sql;
			
			sql = "Select valor From  NovPeriodica_TCL " +
				" Where NumVinculacion = " + numvinculacion.ToString()
				;

			object dvalor = Motor.LeerEscalar(sql, DBNull.Value);

			return dvalor.ToString();
		}

		/// <summary>
		/// Returns the state of the row matched by the three keys, or "" when there is none.
		/// </summary>
		public string Estado(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT Estado FROM NovPeriodica_TCL " +
				"WHERE NumVinculacion = " + Motor.CrearParam(dc,"NumVinculacion" , NumVinculacion) + 
				" AND CodConcepto = " +  Motor.CrearParam(dc,"CodConcepto" , CodConcepto) + 
				" AND SecuenciaNovPeriodica = " +  Motor.CrearParam(dc,"SecuenciaNovPeriodica" , SecuenciaNovPeriodica);
				return Motor.LeerEscalar(dc,"").ToString();
			}
		}

		/// <summary>
		/// Returns FechaIni of the row matched by the three keys. When there is no row, the
		/// DateTime passed as LeerEscalar's default comes back, so callers must compare against
		/// that value rather than null.
		/// </summary>
		public DateTime ObtenerFechaIni(decimal NumVinculacion, string CodConcepto, decimal SecuenciaNovPeriodica)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT FechaIni FROM NovPeriodica_TCL " +
				"WHERE NumVinculacion = " + Motor.CrearParam(dc,"NumVinculacion" , NumVinculacion) + 
				" AND CodConcepto = " +  Motor.CrearParam(dc,"CodConcepto" , CodConcepto) + 
				" AND SecuenciaNovPeriodica = " +  Motor.CrearParam(dc,"SecuenciaNovPeriodica" , SecuenciaNovPeriodica);

				return (DateTime)(Motor.LeerEscalar(dc,new DateTime(1900,1,1)));
			}
		}

		/// <summary>
		/// Sums Valor over rows whose concept has TIPOCONCEPTO 'D' and whose FECHAINI lies in the
		/// given range, both ends included through BETWEEN, for one vinculacion. 0 is passed as
		/// LeerEscalar's default before the decimal parse.
		/// </summary>
		public decimal ObtenerValorAcumuladoMes(decimal dNumVinculacion, object FechaIniFrec, object FechaFinFrec)
		{
			decimal dValor = 0;

			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = @"SELECT SUM(NP.VALOR)
                                FROM NOVPERIODICA_TCL NP
                                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO =NP.CODCONCEPTO AND C.TIPOCONCEPTO ='D' " +
					@"WHERE 1=1
                                AND NP.FECHAINI BETWEEN " + Motor.CrearParam(dc, "FrecuenciaIni") + " AND " + Motor.CrearParam(dc, "FrecuenciaFin") + @"
                                AND NP.NUMVINCULACION = " + Motor.CrearParam(dc, "NumVinculacion");
				Motor.ValorParam(dc, "NumVinculacion", dNumVinculacion);
				Motor.ValorParam(dc, "FrecuenciaIni", FechaIniFrec);
				Motor.ValorParam(dc, "FrecuenciaFin", FechaFinFrec);
				dValor = decimal.Parse(Motor.LeerEscalar(dc, 0).ToString());
			};
			return dValor;

		}
		/// <summary>
		/// Looks at the period before the given one. The window runs from FechaIniFrec minus one
		/// month to the day before FechaIniFrec, and rows are matched by FECHAFIN instead of
		/// FECHAINI. Example: a FechaIniFrec on the 16th gives a window from the 16th of the
		/// previous month to the 15th of the same month.
		/// </summary>
		public decimal ObtenerValorAcumuladoMesPositivas(decimal dNumVinculacion, object FechaIniFrec, object FechaFinFrec)
		{
			decimal dValor = 0;
			DateTime dFechaIniAux = ((DateTime)FechaIniFrec);
			// FechaFinFrec must be a DateTime for this cast to succeed, but its value is replaced
			// two lines below and takes no part in the query.
			DateTime dFechaFinAux = ((DateTime)FechaFinFrec);

			dFechaIniAux = dFechaIniAux.AddMonths(-1);
			// The window end is derived from FechaIniFrec's text, parsed again, minus one day.
			dFechaFinAux= DateTime.Parse(FechaIniFrec.ToString()).AddDays(-1);

			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = @"SELECT SUM(NP.VALOR)
                                    FROM NOVPERIODICA_TCL NP
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO =NP.CODCONCEPTO AND C.TIPOCONCEPTO ='D' 
                                    WHERE 1=1
                                    AND NP.FECHAFIN BETWEEN " + Motor.CrearParam(dc, "FrecuenciaIni") + " AND " + Motor.CrearParam(dc, "FrecuenciaFin") + @" 
                                    AND NP.NUMVINCULACION = " + Motor.CrearParam(dc, "NumVinculacion");
                                                                                                     
				Motor.ValorParam(dc, "NumVinculacion", dNumVinculacion);
				Motor.ValorParam(dc, "FrecuenciaIni", dFechaIniAux);
				Motor.ValorParam(dc, "FrecuenciaFin", dFechaFinAux);
				dValor = decimal.Parse(Motor.LeerEscalar(dc, 0).ToString());
			};
			
			return dValor;

		}

		/// <summary>
		/// Returns the concept's CODTERCEROINTERVENCION when the concept is active, with "" as the
		/// default.
		/// </summary>
		public string ValidarConceptoTerceroIntervencion(string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT CODTERCEROINTERVENCION FROM CONCEPTO_TCL WHERE CODCONCEPTO=" + Motor.CrearParam(dc, "CodConcepto") + " AND ACTIVO='S'";
				Motor.ValorParam(dc, "CodConcepto", CodConcepto);
				return Motor.LeerEscalar(dc, "").ToString();
			}
		}
		/// <summary>
		/// Returns CODTERCEROINTERVENCION and CODIGOPROCESO of the active concept as a DataTable,
		/// which has no rows when the concept is missing or inactive.
		/// </summary>
		public DataTable ObtenerDatosIntervencion(string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT CODTERCEROINTERVENCION, CODIGOPROCESO FROM CONCEPTO_TCL WHERE CODCONCEPTO=" + Motor.CrearParam(dc, "CodConcepto") + " AND ACTIVO='S'";
				Motor.ValorParam(dc, "CodConcepto", CodConcepto);
				return Motor.CargarDatos(dc);
			}
		}
		/// <summary>
		/// Returns the concept's INTERVENIDO value as text when the concept is active, with "" as
		/// the default.
		/// </summary>
		public string EsIntervenido(string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT INTERVENIDO FROM CONCEPTO_TCL WHERE CODCONCEPTO=" + Motor.CrearParam(dc, "CodConcepto") + " AND ACTIVO='S'";
				Motor.ValorParam(dc, "CodConcepto", CodConcepto);
				return Motor.LeerEscalar(dc, "").ToString();
			}
		}
		
		/// <summary>
		/// Writes to CONCEPTO_TCL, not to NovPeriodica_TCL, with no permission check and no audit
		/// trail. No ACTIVO filter applies, so inactive concepts are updated too.
		/// </summary>
		public void ActualizarConceptoIntervenido(string CodConcepto, object CodTerceroIntervencion)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "UPDATE CONCEPTO_TCL SET CODTERCEROINTERVENCION = " + Motor.CrearParam(dc, "CodTerceroIntervencion") +
												" WHERE CODCONCEPTO=" + Motor.CrearParam(dc, "CodConcepto");
				Motor.ValorParam(dc, "CodConcepto", CodConcepto);
				Motor.ValorParam(dc, "CodTerceroIntervencion", CodTerceroIntervencion);
				Motor.EjecutarNoQuery(dc);
			}
		}

		/// <summary>
		/// Returns true only when the concept belongs to collection 'CONCEPTOLIB'.
		/// </summary>
		public bool ValidarConceptoLibranza(string CodConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='CONCEPTOLIB' AND " +
				"CODCONCEPTO=" + Motor.CrearParam(dc,"CodConcepto",CodConcepto);
				// The parameter already received its value in CrearParam; this assigns the same
				// value again.
				Motor.ValorParam(dc,"CodConcepto", CodConcepto);
				string sValidacionLibranza = Motor.LeerEscalar(dc,"0").ToString();

				// A missing row gives the default "0", so only the literal 1 from the query yields
				// true.
				if (sValidacionLibranza.Equals("1")) {return true;}
				return false;
			}
		}

		/// <summary>
		/// Returns true when a row with that vinculacion, Origen and DetOrigen exists. The query
		/// returns 1 for any match, and 0 is the default when nothing matches, so several matches
		/// still read as 1.
		/// </summary>
		public bool ValidarNovedadesPeriodicas(decimal NumVinculacion, decimal Origen, decimal DetOrigen)
		{
			decimal dCantidad;

			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT 1 FROM NOVPERIODICA_TCL NVP WHERE NVP.NUMVINCULACION = " + Motor.CrearParam(dc,"NUMVINCULACION" , NumVinculacion) +
				" AND NVP.ORIGEN = " + Motor.CrearParam(dc,"ORIGEN",Origen) + 
                " AND NVP.DETORIGEN = " + Motor.CrearParam(dc,"DETORIGEN",DetOrigen);
				dCantidad = Convert.ToDecimal(Motor.LeerEscalar(dc,0).ToString());
			}

			if (dCantidad== 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

        /// <summary>
        /// Same existence test, but by NumVinculacion, CodConcepto and SecuenciaNovPeriodica.
        /// </summary>
        public bool ValidarNovedadesPeriodicas2(decimal NumVinculacion, string sCodConcepto, decimal dSecuenciaNovPeriodica)
        {
            decimal dCantidad;

            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "SELECT 1 FROM NOVPERIODICA_TCL NVP WHERE NVP.NUMVINCULACION = " + Motor.CrearParam(dc, "NUMVINCULACION", NumVinculacion) +
                " AND NVP.CODCONCEPTO = " + Motor.CrearParam(dc, "CODCONCEPTO", sCodConcepto) +
                " AND NVP.SECUENCIANOVPERIODICA = " + Motor.CrearParam(dc, "SECUENCIANOVPERIODICA", dSecuenciaNovPeriodica);
                dCantidad = Convert.ToDecimal(Motor.LeerEscalar(dc, 0).ToString());
            }

            if (dCantidad == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Returns the concept's TIPOCONCEPTO, or "" when the concept does not exist.
		/// </summary>
		public string ObtenerTipoConcepto(string codConcepto)
		{
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT TIPOCONCEPTO FROM CONCEPTO_TCL WHERE CODCONCEPTO = " + Motor.CrearParam(dc, "codConcepto", codConcepto);
				return Motor.LeerEscalar(dc, "").ToString();
			}
		}

		/// <summary>
		///  Devuelve True si ya existe una novedad de la misma vinculacion, mismo concepto y la fecha esta dentro de la vigencia de la novedad
		///  Devuelve False si no existe una novedad de la vinculacion y concepto vigente en la fecha dada
		/// </summary>
		/// <param name="numVinculacion"></param>
		/// <param name="codConcepto"></param>
		/// <param name="fecha"></param>
		/// <returns></returns>
		public bool ExisteNovedad(decimal numVinculacion, string codConcepto, DateTime fecha)
		{
			string texto;

			// The query returns '1' per matching row and "0" is the default, so only the text "1"
			// makes the method return true.
			using (IDbCommand dc = Motor.CrearCommand(cnBD))
			{
				dc.CommandText = "SELECT '1' EXISTE FROM NOVPERIODICA_TCL NP " +
					"WHERE NUMVINCULACION = " + Motor.CrearParam(dc, "numVinculacion", numVinculacion)
					+ " AND CODCONCEPTO = " + Motor.CrearParam(dc, "codConcepto", codConcepto)
					+ " " +
					"AND FECHAINI <= " + Motor.CrearParam(dc, "fecha", fecha) + " " +
					"AND (FECHAFIN IS NULL OR FECHAFIN >= " + Motor.NombreParam("fecha") + ")"
					;

				texto = Motor.LeerEscalar(dc, "0").ToString();
			};

			return texto == "1";
		}

		/// <summary>
		/// Obtener el concepto alternativo de ingreso disponible (segun el subjuego) para una Vinculacion dada, a partir de: Un concepto de ingreso requerido y una fecha determinada.
		/// Opcionalmente se puede considerar un rango de fechas (único caso en donde el rango de fechas del concepto alternativo sobrepasa el rango de fechas del requerido)
		/// Devuelve el Codconcepto alternativo si se encontró uno disponible.
		/// Devuelve String.Empty si no existen conceptos alternativos y null si todos están ocupados en el rango (subjuego)
		/// </summary>
		/// <param name="numVinculacion"></param>
		/// <param name="codConcepto"></param>
		/// <param name="fechaIni"></param>
		/// <param name="fechaFin"></param>
		/// <returns></returns>
		public string ObtenerConceptoAlternativoDisponible(decimal numVinculacion, string codConcepto, DateTime fechaIni, DateTime? fechaFin)
		{
			// Collects the candidate codes and the codes already in use, then compares the two
			// lists in memory.
			var codConceptoListaTematica = new System.Collections.Generic.List<string>();
			var codConceptoOcupadoLista = new System.Collections.Generic.List<string>();
			var codConceptoDisponible = string.Empty;

			try
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnBD))
				{
					//Se obtiene la lista de códigos de Conceptos de ingreso que inician con el código del concepto dado
					cmd.CommandText = "SELECT C.CODCONCEPTO FROM CONCEPTO_TCL C " +
						"WHERE C.CODCONCEPTO LIKE " + Motor.CrearParam(cmd, "codConcepto", codConcepto) + " " + Motor.Sql.Concat() + " '_%'";

					// cnBD is opened by hand because a data reader needs an open connection. It
					// stays open for the second reader and is closed in finally on every path,
					// including the early return and any exception.
					this.cnBD.Open();

					using (var rdr = Motor.CrearDataReader(cmd))
					{
						while (rdr.Read())
							codConceptoListaTematica.Add(rdr.GetString(0));
					}
				}

				// With no candidate codes the method ends here; finally still closes the
				// connection.
				if (!codConceptoListaTematica.Any()) return string.Empty;


				//Obtener la lista de códigos de Conceptos que ya se encuentran Ocupados en el rango dado:
				using (IDbCommand cmd = Motor.CrearCommand(cnBD))
				{
					// Candidates count as in use when they have a row not in state 'A' that
					// overlaps the requested range. Without fechaFin, any such row that ends on or
					// after fechaIni or has no end counts.
					cmd.CommandText = "SELECT NP.CODCONCEPTO FROM NOVPERIODICA_TCL NP " +
						"WHERE NP.NUMVINCULACION = " + Motor.CrearParam(cmd, "numVinculacion", numVinculacion)
							+ " AND NP.ESTADO NOT IN ('A') "
						+ "AND NP.CODCONCEPTO LIKE " + Motor.CrearParam(cmd, "codConcepto", codConcepto) + " " + Motor.Sql.Concat() + " '_%'"
						;

					// fechaFin bounds the start of existing rows only when it is given; a null
					// fechaFin leaves their start unbounded.
					if (fechaFin != null)
						cmd.CommandText += " AND NP.FECHAINI <= " + Motor.CrearParam(cmd, "fechaFin", fechaFin.Value);

					cmd.CommandText += " AND (NP.FECHAFIN IS NULL OR NP.FECHAFIN >= " + Motor.CrearParam(cmd, "fechaIni", fechaIni) + ")";

					using (var rdr = Motor.CrearDataReader(cmd))
					{
						while (rdr.Read())
							codConceptoOcupadoLista.Add(rdr.GetString(0));
					}
				}

				//Verificar la presencia de (1er Conceptos alternativo que se encuentre libre)
				codConceptoDisponible = (from l
										 in codConceptoListaTematica
										 where !codConceptoOcupadoLista.Any(x => x == l)
										 select l)
										.ToList()
										.OrderBy(x => x)
										.FirstOrDefault();


				// Returns the first free code in ascending string order, or null when every
				// candidate is in use. Example: for codConcepto "100", the pattern '_%' requires
				// at least one more character, so "100" itself is not a candidate. With candidates
				// "1001", "1002" and "1003" and "1001" in use, the result is "1002".
				return codConceptoDisponible;
			}
			catch
			{
				throw;
			}
			finally
			{
				// The connection is closed only if it is open.
				if (this.cnBD.State.Equals(ConnectionState.Open))
					this.cnBD.Close();
			}
		}

		/// <summary>
		/// Borra las novedades periodicas en estado E (Simulado)
		/// </summary>
		/// <param name="NumVinculacion"></param>
		public bool BorrarNovedadesSimuladas(decimal NumVinculacion, DateTime FechaInicio, string CodConcepto)
		{
			// Counts rows in state 'E' with Origen ON_INTERFAZ, narrowed by whichever filters are
			// given, then deletes with the same conditions only when the count is above zero. The
			// return value says whether the delete ran. NumVinculacion 0, an empty CodConcepto and
			// DateTime.MinValue each mean no filter. Example: 0, "" and a date delete those rows
			// for every vinculacion and concept starting on that date.
			using (IDbCommand dcd = Motor.CrearCommand(cnBD))
			using(IDbCommand dc =  Motor.CrearCommand(cnBD))
            {
                decimal Existe = 0;

                // ON_INTERFAZ is concatenated as text, so the literal "Origen=1" goes into the
                // SQL.
                dc.CommandText = "Select count(*) From NOVPERIODICA_TCL WHERE Estado = 'E' " + " and Origen=" + ON_INTERFAZ;

                if (NumVinculacion != 0)
                {
                    dc.CommandText += " and NumVinculacion =" + Motor.CrearParam(dc, "NumVinculacion");
                    Motor.ValorParam(dc, "NumVinculacion", NumVinculacion);
                }

                if (CodConcepto != "")
                {
                    dc.CommandText += " and CodConcepto =" + Motor.CrearParam(dc, "CodConcepto");
                    Motor.ValorParam(dc, "CodConcepto", CodConcepto);
                }

                if (FechaInicio != DateTime.MinValue)
                {
                    dc.CommandText += " and FechaIni =" + Motor.CrearParam(dc, "FechaIni");
                    Motor.ValorParam(dc, "FechaIni", FechaInicio);
                }

                Existe = Convert.ToDecimal(Motor.LeerEscalar(dc, 0));

				if(Existe > 0)
				{
					// The delete conditions mirror the count conditions clause for clause, so it
					// removes exactly the rows that were counted.
					dcd.CommandText = "Delete from NOVPERIODICA_TCL Where ESTADO = 'E' " + " and Origen=" + ON_INTERFAZ;

                        if (NumVinculacion != 0)
                        {
                            dcd.CommandText += " and NumVinculacion =" + Motor.CrearParam(dcd, "NumVinculacion");
                            Motor.ValorParam(dcd, "NumVinculacion", NumVinculacion);
                        }

                        if (CodConcepto != "")
                        {
                            dcd.CommandText += " and CodConcepto =" + Motor.CrearParam(dcd, "CodConcepto");
                            Motor.ValorParam(dcd, "CodConcepto", CodConcepto);
                        }

                        if (FechaInicio != DateTime.MinValue)
                        {
                            dcd.CommandText += " and FechaIni =" + Motor.CrearParam(dcd, "FechaIni");
                            Motor.ValorParam(dcd, "FechaIni", FechaInicio);
                        }

					Motor.EjecutarNoQuery(dcd);
                    dcd.Dispose();
                    dc.Dispose();
					return true;
				}

				dc.Dispose();
				return false;

            }
        }
		
		#region Retroactivo

		/// <summary>
		/// Counts rows in liquidacion_tcl for the vinculacion and concept that have estado 'H' and
		/// a FECHAINI on or after the FechaIni of the NovPeriodica_TCL row in state 'R' with the
		/// given sequence. If no such row exists, the subquery yields NULL, no comparison is true,
		/// the count is zero and the result is false.
		/// </summary>
		public bool validarLiquidacionHistoriConfirmado(decimal NumVinculacion,string CodConcepto, decimal Secuencia)
		{
			decimal dCuenta=0;

			using (IDbCommand dcd= Motor.CrearCommand(cnBD))
			{
				// NumVinculacion and Secuencia are written as literals. CodConcepto is bound once
				// and reused in the subquery through NombreParam.
				dcd.CommandText = @"
                                    SELECT COUNT(*) FROM liquidacion_tcl WHERE numvinculacion = " + NumVinculacion.ToString() + @"
                                    and codconcepto=" + Motor.CrearParam(dcd, "CodConcepto", CodConcepto) + @" and estado='H' AND FECHAINI >= (SELECT FECHAINI FROM novperiodica_tcl WHERE numvinculacion = " + NumVinculacion.ToString() + @"
                                   and codconcepto=" + Motor.NombreParam("CodConcepto") + @" AND ESTADO='R' and SECUENCIANOVPERIODICA=" + Secuencia.ToString() + @")
                                    ";

				dCuenta = decimal.Parse(Motor.LeerEscalar(dcd).ToString());
			}
			// Any count above zero gives true.
			if (dCuenta==0)
				return (false);
			else
				return (true);
		}
		#endregion
	}
		
	#endregion
	
}
