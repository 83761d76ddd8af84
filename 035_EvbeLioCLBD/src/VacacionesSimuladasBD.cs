/*
 * Reads and writes simulated vacation batches: a header row in VacacionesSimuladas_TCL, one detail
 * row per vinculacion in VacacionesSimuladasDet_TCL, and simulated retirements in
 * NOVRETIROSIMULACION_TCL. It also runs lookups against vacation rights, taken vacations and
 * employment records. Header operations reuse five commands that the constructor prepares once on
 * a shared connection. They check a permission through Motor.Seguridad, reload the header row into
 * TablaVacacionesSimuladas and pass JSON snapshots of that table to Motor.Auditoria. Every other
 * method builds a short-lived command on the same connection and does one of three things: reads a
 * scalar with a default for the empty case, fills one of the dataset's tables, or returns a fresh
 * DataTable. A detail row whose ProcesoTomadas and MensajeError are both null counts as pending,
 * and many filters and deletes depend on that state.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;

namespace EvbeLio.CL.BD
{
	/// <summary>
	/// Data-access class for simulated vacations, built on BaseBD and driven by the Motor it
	/// receives. The header commands and the typed dataset live as long as the instance, so header
	/// reads and writes share their parameter values and their loaded table.
	/// </summary>
	public class VacacionesSimuladasBD:BaseBD
	{
		/// <summary>
		/// One connection shared by every command in this class, including the per-call commands
		/// created in the methods below.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Insert command for the header table, prepared once; Insertar only binds its thirteen
		/// parameters by name before running it.
		/// </summary>
		private IDbCommand dcIns;
		/// <summary>
		/// Header select by CodVacacionesSimuladas. Both Seleccionar overloads rebind its single
		/// parameter and refill TablaVacacionesSimuladas with it; Insertar, Actualizar and Borrar
		/// call it to take audit snapshots.
		/// </summary>
		private IDbCommand dcSel;
		/// <summary>
		/// Header update keyed on CodVacacionesSimuladas; it writes every column except the key.
		/// </summary>
		private IDbCommand dcUpd;
		/// <summary>
		/// Deletes one header row by key; detail rows are removed separately by dcDelDet.
		/// </summary>
		private IDbCommand dcDel;
		/// <summary>
		/// Deletes every detail row of one header, used only by BorrarDet.
		/// </summary>
		private IDbCommand dcDelDet;
		/// <summary>
		/// Typed dataset holding the named tables exposed through the Tabla… properties; the select
		/// methods fill these tables in place.
		/// </summary>
		private VacacionesSimuladasDs dsVacacionesSimuladas;

		/// <summary>
		/// Creates the connection and commands through Motor and writes their SQL once. Each
		/// CrearParam call registers a named parameter on its command and returns the text spliced
		/// where the value goes. The methods later set values with ValorParam under the same names,
		/// so a name changed here must also change wherever it is bound.
		/// </summary>
		public VacacionesSimuladasBD (Motor MotorBD):base(MotorBD)
		{
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcDelDet = Motor.CrearCommand(cnBD);
			dsVacacionesSimuladas = new VacacionesSimuladasDs();

			// Column list and placeholder list must stay in the same order. Thirteen columns get
			// thirteen placeholders, each created on dcIns under the name Insertar binds.
			dcIns.CommandText = "INSERT INTO VacacionesSimuladas_TCL(CodVacacionesSimuladas, VacacionesSimuladas, FechaIni, FechaLiquidacion, DIASCALENDARIO, " +
								"Estado, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,FECHAFINAL,FECHARETORNO,DIASHABILES,OBSERVACION ) VALUES(" + 
								Motor.CrearParam(dcIns, "CodVacacionesSimuladas") + "," + Motor.CrearParam(dcIns, "VacacionesSimuladas") + "," + 
								Motor.CrearParam(dcIns, "FechaIni") + "," + Motor.CrearParam(dcIns, "FechaLiquidacion") + "," + Motor.CrearParam(dcIns, "DIASCALENDARIO") + "," +
								Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," +
								Motor.CrearParam(dcIns, "ActoAdministrativoFecha") + "," + Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + "," +
								Motor.CrearParam(dcIns, "FECHAFINAL") + "," + Motor.CrearParam(dcIns, "FECHARETORNO") + "," + 
								Motor.CrearParam(dcIns, "DIASHABILES") + "," + Motor.CrearParam(dcIns, "OBSERVACION") + ")";
			
			// Selects the same columns the insert writes, so the loaded row mirrors what Insertar
			// and Actualizar store.
			dcSel.CommandText = "SELECT CodVacacionesSimuladas, VacacionesSimuladas, FechaIni, FechaLiquidacion, DIASCALENDARIO, Estado, CodActoAdministrativo, " + 
							   "ActoAdministrativoFecha, ActoAdministrativoNumero,FECHAFINAL,FECHARETORNO,DIASHABILES,OBSERVACION FROM VacacionesSimuladas_TCL " + 
							   "WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcSel, "CodVacacionesSimuladas");
			
			// Sets every non-key column and keeps CodVacacionesSimuladas as the only WHERE
			// condition, so one call rewrites the whole header row.
			dcUpd.CommandText = "UPDATE VacacionesSimuladas_TCL SET VacacionesSimuladas = " + Motor.CrearParam(dcUpd, "VacacionesSimuladas") + ", FechaIni = " + Motor.CrearParam(dcUpd, "FechaIni") + ", " +
								"FechaLiquidacion = " + Motor.CrearParam(dcUpd, "FechaLiquidacion") + ", DIASCALENDARIO = " + Motor.CrearParam(dcUpd, "DIASCALENDARIO") + ", " +
								"Estado = " + Motor.CrearParam(dcUpd, "Estado") + ", CodActoAdministrativo = " + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ", " +
								"ActoAdministrativoFecha = " + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") + ", ActoAdministrativoNumero = " + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + ", " +
								"FECHAFINAL = " + Motor.CrearParam(dcUpd, "FECHAFINAL") + ", FECHARETORNO = " + Motor.CrearParam(dcUpd, "FECHARETORNO") + ", " +
								"DIASHABILES = " + Motor.CrearParam(dcUpd, "DIASHABILES") + ", OBSERVACION = " + Motor.CrearParam(dcUpd, "OBSERVACION") + " " +
								"WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcUpd, "CodVacacionesSimuladas");
			
			dcDel.CommandText = "DELETE FROM VacacionesSimuladas_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcDel, "CodVacacionesSimuladas");
			dcDelDet.CommandText = "DELETE FROM VacacionesSimuladasDet_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcDelDet, "CodVacacionesSimuladas");
		}

		/// <summary>
		/// With disposing true, it disposes the connection, all five prepared commands and the
		/// dataset. The fields are set to null in either case, so the instance must not be used
		/// after this.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose(); dcIns.Dispose(); dcSel.Dispose(); dcUpd.Dispose(); dcDel.Dispose(); dcDelDet.Dispose(); dsVacacionesSimuladas.Dispose();
			}
			cnBD = null; dcIns = null; dcSel = null; dcUpd = null; dcDel = null; dcDelDet = null; 	dsVacacionesSimuladas = null;
			
			base.Dispose (disposing);
		}

		/// <summary>
		/// Inserts a header row. It checks the insert permission first, so a denied call binds and
		/// writes nothing. After the insert it reloads the row through the non-auditing Seleccionar
		/// overload, and the JSON audit snapshot shows what the database stored. Dias goes to the
		/// DIASCALENDARIO column.
		/// </summary>
		public void Insertar(decimal CodVacacionesSimuladas, string VacacionesSimuladas, DateTime FechaIni, DateTime FechaLiquidacion, decimal Dias, string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object FechaFinal, object FechaRetorno, object DiasHabiles, object Observacion)
		{
			Motor.Seguridad.Permiso("VacacionesSimuladas","I"); 
			Motor.ValorParam(dcIns,"CodVacacionesSimuladas", CodVacacionesSimuladas);
			Motor.ValorParam(dcIns,"VacacionesSimuladas", VacacionesSimuladas);
			Motor.ValorParam(dcIns,"FechaIni", FechaIni);
			Motor.ValorParam(dcIns,"FechaLiquidacion", FechaLiquidacion);
			Motor.ValorParam(dcIns,"DIASCALENDARIO", Dias);
			Motor.ValorParam(dcIns,"Estado", Estado);
			Motor.ValorParam(dcIns,"CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcIns,"ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcIns,"ActoAdministrativoNumero", ActoAdministrativoNumero);
			Motor.ValorParam(dcIns,"FECHAFINAL", FechaFinal);
			Motor.ValorParam(dcIns,"FECHARETORNO", FechaRetorno);
			Motor.ValorParam(dcIns,"DIASHABILES", DiasHabiles);
			Motor.ValorParam(dcIns,"OBSERVACION", Observacion);
			Motor.EjecutarNoQuery(dcIns);

			// Reloads the new row without a second permission check or audit entry. Under
			// OracleClient with an active transaction the reload is skipped, and the audit then
			// serializes whatever TablaVacacionesSimuladas already held.
			Seleccionar(CodVacacionesSimuladas,true);

			string xmlAuditoria = Motor.Auditoria.SerializarJson(TablaVacacionesSimuladas);
			Motor.Auditoria.Pista("CL","VacacionesSimuladas","I",xmlAuditoria);
		}

		/// <summary>
		/// Loads one header row into TablaVacacionesSimuladas after checking the select permission,
		/// then writes an audit entry with action "S" containing the loaded row as JSON.
		/// </summary>
		public void Seleccionar(decimal CodVacacionesSimuladas)
		{
			Motor.Seguridad.Permiso("VacacionesSimuladas","S");
			Motor.ValorParam(dcSel,"CodVacacionesSimuladas", CodVacacionesSimuladas);
			Motor.CargarDatos(TablaVacacionesSimuladas, dcSel, false);

			string xmlAuditoria = Motor.Auditoria.SerializarJson(TablaVacacionesSimuladas);
			Motor.Auditoria.Pista("CL","VacacionesSimuladas","S",xmlAuditoria);
		}

		/// <summary>
		/// Loads a header row with no permission check or audit, for internal reloads. The
		/// condition reduces to "skip only when the provider is OracleClient and a transaction is
		/// active". For example, SqlClient with a transaction loads, OracleClient without one
		/// loads, and OracleClient inside one leaves the table as it was.
		/// </summary>
		public void Seleccionar(decimal CodVacacionesSimuladas, bool auditoriaConsulta)
		{
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
				Motor.ValorParam(dcSel,"CodVacacionesSimuladas", CodVacacionesSimuladas);
				Motor.CargarDatos(TablaVacacionesSimuladas, dcSel, false);
			}
		}

		/// <summary>
		/// Updates a header row and audits it with before and after images. The parameters are
		/// bound on dcUpd first. The reload that follows uses dcSel, so it does not disturb them.
		/// </summary>
		public void Actualizar(decimal CodVacacionesSimuladas, string VacacionesSimuladas, DateTime FechaIni, DateTime FechaLiquidacion, decimal Dias, string Estado, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object FechaFinal, object FechaRetorno, object DiasHabiles, object Observacion)
		{
			Motor.Seguridad.Permiso("VacacionesSimuladas","U"); 
			Motor.ValorParam(dcUpd,"CodVacacionesSimuladas", CodVacacionesSimuladas);
			Motor.ValorParam(dcUpd,"VacacionesSimuladas", VacacionesSimuladas);
			Motor.ValorParam(dcUpd,"FechaIni", FechaIni);
			Motor.ValorParam(dcUpd,"FechaLiquidacion", FechaLiquidacion);
			Motor.ValorParam(dcUpd,"DIASCALENDARIO", Dias);
			Motor.ValorParam(dcUpd,"Estado", Estado);
			Motor.ValorParam(dcUpd,"CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcUpd,"ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcUpd,"ActoAdministrativoNumero", ActoAdministrativoNumero);
			Motor.ValorParam(dcUpd,"FECHAFINAL", FechaFinal);
			Motor.ValorParam(dcUpd,"FECHARETORNO", FechaRetorno);
			Motor.ValorParam(dcUpd,"DIASHABILES", DiasHabiles);
			Motor.ValorParam(dcUpd,"OBSERVACION", Observacion);
			
			Seleccionar(CodVacacionesSimuladas,true);

			// The "before" snapshot must be taken before EjecutarNoQuery; moving it after the
			// update would make both audit images identical.
			string xmlAuditoriaAnt = Motor.Auditoria.SerializarJson(TablaVacacionesSimuladas);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(CodVacacionesSimuladas,true);
			string xmlAuditoria = Motor.Auditoria.SerializarJson(TablaVacacionesSimuladas);

			// Pista takes the new image first and the previous image second, the same order
			// BorrarLista uses when it passes an empty new image.
			Motor.Auditoria.Pista("CL","VacacionesSimuladas","U",xmlAuditoria,xmlAuditoriaAnt);
		}

		/// <summary>
		/// Deletes a header row after checking the delete permission. The row is serialized before
		/// the delete because it can no longer be read afterward. Detail rows are not touched here;
		/// BorrarDet removes them.
		/// </summary>
		public void Borrar(decimal CodVacacionesSimuladas)
		{
			Motor.Seguridad.Permiso("VacacionesSimuladas","D");
			Motor.ValorParam(dcDel,"CodVacacionesSimuladas", CodVacacionesSimuladas);
			
			Seleccionar(CodVacacionesSimuladas,true);
			string xmlAuditoria = Motor.Auditoria.SerializarJson(TablaVacacionesSimuladas);

			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista("CL","VacacionesSimuladas","D",xmlAuditoria);
		}

		/// <summary>
		/// Removes all detail rows of a header. Unlike the header methods, it does no permission
		/// check and writes no audit entry.
		/// </summary>
		public void BorrarDet(decimal CodVacacionesSimuladas)
		{
			Motor.ValorParam(dcDelDet,"CodVacacionesSimuladas", CodVacacionesSimuladas);
			Motor.EjecutarNoQuery(dcDelDet);
		}

		/// <summary>
		/// The table properties look tables up by name in the typed dataset. DataTableCollection
		/// returns null for a name the dataset lacks, so a renamed table surfaces as null here.
		/// </summary>
		public DataTable TablaVacacionesSimuladas {get{return dsVacacionesSimuladas.Tables["VacacionesSimuladas"];}}
		public DataTable TablaVacacionesSimuladasDet {get{return dsVacacionesSimuladas.Tables["VacacionesSimuladasDet"];}}
		public DataTable TablaEmpleadosFiltrados {get{return dsVacacionesSimuladas.Tables["EmpleadosFiltrados"];}}
		public DataTable TablaEmpleadosAProcesar {get{return dsVacacionesSimuladas.Tables["EmpleadosAProcesar"];}}
		public DataTable TablaNovRetiroSimulacion { get { return dsVacacionesSimuladas.Tables["NovRetiroSimulacion"]; } }

		/// <summary>
		/// Reads one detail row into a new DataTable instead of the dataset. The three-argument
		/// CrearParam creates the parameter and sets its value in one step. InsertarLista and
		/// BorrarLista use this result as their audit image.
		/// </summary>
		public DataTable Seleccionar(decimal CodVacacionesSimuladas, decimal NumVinculacion)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT VCD.CODVACACIONESSIMULADAS, VCD.NUMVINCULACION, VCD.PROCESOTOMADAS, VCD.MENSAJEERROR FROM VACACIONESSIMULADASDET_TCL VCD" +
									" WHERE VCD.CODVACACIONESSIMULADAS=" + Motor.CrearParam(dcsel, "CODVACACIONESSIMULADAS", CodVacacionesSimuladas) + 
									" AND VCD.NUMVINCULACION=" + Motor.CrearParam(dcsel, "NUMVINCULACION", NumVinculacion);
				return Motor.CargarDatos(dcsel);
			}
		}

		/// <summary>
		/// Returns the simulated retirements of one vinculacion. The Desligar flag is written into
		/// the SQL as the literal 'S' or 'N' rather than bound, and the same S/N mapping is used
		/// when the rows are inserted.
		/// </summary>
		public DataTable SeleccionarNovRetiroSimulacion(decimal NumVinculacion, bool Desligar)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT NUMVINCULACION,CODCAUSARETIRO,RETIROFECHA,RETIROFECHALIQUIDACION,RETIRODESLIGAR," +
									"FECHACREACION,USUARIO FROM NOVRETIROSIMULACION_TCL" +
									" WHERE NUMVINCULACION=" + Motor.CrearParam(dcsel, "NUMVINCULACION", NumVinculacion) +
									" AND RETIRODESLIGAR = " + ((Desligar) ? "'S'" : "'N'");
				return Motor.CargarDatos(dcsel);
			}
		}

		/// <summary>
		/// Adds one employee's vinculacion to a simulation. Only the two key columns are written,
		/// so ProcesoTomadas and MensajeError are not set here. If they stay null, the row counts
		/// as pending in CargarFiltroDetalle (state "I") and in the pending deletes.
		/// </summary>
		public void InsertarLista(decimal CodVacacionesSimuladas, decimal NumVinculacion)
		{
			using(IDbCommand dcins = Motor.CrearCommand(cnBD))
			{
				dcins.CommandText = "INSERT INTO VacacionesSimuladasDet_TCL(CodVacacionesSimuladas, NumVinculacion) " +
									"VALUES(" + Motor.CrearParam(dcins,"CodVacacionesSimuladas",CodVacacionesSimuladas) + "," + 
									Motor.CrearParam(dcins,"NumVinculacion",NumVinculacion) + ")";
				Motor.EjecutarNoQuery(dcins);

				// Reads the inserted row back and records it under the vinculacion with action
				// "S", not "I".
				string xmlAuditoria = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesSimuladas,NumVinculacion));
				Motor.Auditoria.Pista(NumVinculacion,"CL","VACACIONESSIMULADAS","S", xmlAuditoria);
			}
		}

		/// <summary>
		/// Records one simulated retirement. It stamps the current local time as FechaCreacion and
		/// the certificate's user as USUARIO, and stores the RetiroDesligar flag as "S" or "N".
		/// </summary>
		public void InsertarListaVincRetiro(decimal NumVinculacion, decimal CodCausaRetiro, DateTime RetiroFecha, DateTime RetiroFechaLiq, bool RetiroDesligar)
		{
			using (IDbCommand dcins = Motor.CrearCommand(cnBD))
			{
				dcins.CommandText = "INSERT INTO NOVRETIROSIMULACION_TCL(NUMVINCULACION,CODCAUSARETIRO,RETIROFECHA,RETIROFECHALIQUIDACION,RETIRODESLIGAR," +
									"FECHACREACION,USUARIO) " +
									"VALUES(" + Motor.CrearParam(dcins, "NUMVINCULACION", NumVinculacion) + "," +
									Motor.CrearParam(dcins, "CODCAUSARETIRO", CodCausaRetiro) + "," +
									Motor.CrearParam(dcins, "RETIROFECHA", RetiroFecha) + "," +
									Motor.CrearParam(dcins, "RETIROFECHALIQUIDACION", RetiroFechaLiq) + "," +
									Motor.CrearParam(dcins, "RETIRODESLIGAR", RetiroDesligar ? "S" : "N") + "," +
									Motor.CrearParam(dcins, "FECHACREACION", DateTime.Now) + "," +
									Motor.CrearParam(dcins, "USUARIO", Motor.Certificado.Usuario) + ")";

				Motor.EjecutarNoQuery(dcins);

				// The audit image holds every row of this vinculacion with the same flag, not only
				// the row just inserted.
				string xmlAuditoria = Motor.Auditoria.SerializarJson(SeleccionarNovRetiroSimulacion(NumVinculacion,RetiroDesligar));
				Motor.Auditoria.Pista(NumVinculacion, "CL", "NOVRETIROSIMULACION", "S", xmlAuditoria);

			}
		}

		/// <summary>
		/// Removes one vinculacion from a simulation. The row is read before the delete so the
		/// audit can carry it as the previous image, with an empty string as the new image.
		/// </summary>
		public void BorrarLista(decimal CodVacacionesSimuladas, decimal NumVinculacion)
		{
			using(IDbCommand dcdel = Motor.CrearCommand(cnBD))
			{
				dcdel.CommandText = "DELETE FROM VacacionesSimuladasDet_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcdel,"CodVacacionesSimuladas",CodVacacionesSimuladas) + 
									" AND NumVinculacion = " + Motor.CrearParam(dcdel,"NumVinculacion",NumVinculacion);

				string xmlAuditoria = Motor.Auditoria.SerializarJson(Seleccionar(CodVacacionesSimuladas,NumVinculacion));
				Motor.EjecutarNoQuery(dcdel);
				Motor.Auditoria.Pista(NumVinculacion,"CL","VACACIONESSIMULADAS","D", "", xmlAuditoria);
			}
		}

		/// <summary>
		/// Removes the simulated retirements of one vinculacion with the given S/N flag. As in
		/// BorrarLista, the matching rows are serialized before the delete and logged as the
		/// previous image.
		/// </summary>
		public void BorrarListaVincRetSimulacion(decimal NumVinculacion, bool RetiroDesligar)
		{
			using (IDbCommand dcdel = Motor.CrearCommand(cnBD))
			{
				dcdel.CommandText = "DELETE FROM NOVRETIROSIMULACION_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcdel, "NumVinculacion",NumVinculacion) +
									" AND RetiroDesligar = " + Motor.CrearParam(dcdel, "RetiroDesligar",RetiroDesligar ? "S" : "N");

				string xmlAuditoria = Motor.Auditoria.SerializarJson(SeleccionarNovRetiroSimulacion(NumVinculacion, RetiroDesligar));
				Motor.EjecutarNoQuery(dcdel);
				Motor.Auditoria.Pista(NumVinculacion, "CL", "NOVRETIROSIMULACION", "D", "", xmlAuditoria);
			}
		}

		/// <summary>
		/// Reports whether a simulation still has pending detail rows, where both ProcesoTomadas
		/// and MensajeError are null. DISTINCT('true') yields one row when any exist. With no rows,
		/// LeerEscalar falls back to "false", and bool.Parse turns either text into the result.
		/// Example: two pending rows give a single 'true'; none give false.
		/// </summary>
		public bool ValidarEmpleadosIniciados(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
					dcsel.CommandText = @"SELECT  DISTINCT('true')  
	                                        FROM   vacacionesSimuladasdet_tcl VCD    
	                                        inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas
	                                        WHERE  
	                                        vcd.codvacacionesSimuladas= " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas) + @"
	                                        and vcd.procesotomadas is null
	                                        and vcd.mensajeerror is null";
					return bool.Parse(Motor.LeerEscalar(dcsel, "false").ToString());
			}
		}

		/// <summary>
		/// Deletes a simulation's pending detail rows, where both ProcesoTomadas and MensajeError
		/// are null. It returns true when it deleted and false when there was nothing to delete.
		/// Counting first means a zero count leaves the table untouched and writes no audit entry.
		/// </summary>
		public bool BorrarEmpleadosIniciado(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD), dcdel = Motor.CrearCommand(cnBD))
			{
				decimal cantRegistros = 0;
				dcsel.CommandText =	@"SELECT  count(vcd.numvinculacion)  
	                                        FROM   vacacionesSimuladasdet_tcl VCD    
	                                        inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas
	                                        WHERE  
	                                        vcd.codvacacionesSimuladas= " + Motor.CrearParam(dcsel,"CodVacacionesSimuladas",CodVacacionesSimuladas) + @"
	                                        and vcd.procesotomadas is null
	                                        and vcd.mensajeerror is null";
				cantRegistros = Convert.ToDecimal(Motor.LeerEscalar(dcsel, 0));

				if (cantRegistros > 0)
				{
					// The subquery repeats the placeholder with Motor.NombreParam rather than
					// creating a second parameter, so the value bound by CrearParam fills both
					// occurrences. The join to the header only keeps rows whose header exists.
					dcdel.CommandText = @"delete FROM VacacionesSimuladasDet_TCL
											WHERE
											codvacacionesSimuladas = " + Motor.CrearParam(dcdel,"CodVacacionesSimuladas",CodVacacionesSimuladas) + @"
											and numvinculacion in (
											SELECT vcd.numvinculacion
											FROM   vacacionesSimuladasdet_tcl VCD
											inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas = vcd.codvacacionesSimuladas
											WHERE
											vcd.codvacacionesSimuladas = " + Motor.NombreParam("CodVacacionesSimuladas") + @"
											and vcd.procesotomadas is null
											and vcd.mensajeerror is null)";
					Motor.EjecutarNoQuery(dcdel);
					// The audit text holds the SQL statement with its placeholders, not the bound
					// code.
					Motor.Auditoria.Pista("CL", "VACACIONESSIMULADAS", "D", "Compensacion y Laboral / Novedades / Vacaciones / Vacaciones Simuladas: " + dcdel.CommandText);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Does the same as BorrarEmpleadosIniciado without joining the header. It deletes the
		/// pending rows of the simulation, returns true when at least one was counted, and
		/// otherwise returns false with no delete or audit.
		/// </summary>
		public bool BorrarLista(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcdel = Motor.CrearCommand(cnBD), dcsel = Motor.CrearCommand(cnBD))
			{
				decimal cantRegistros = 0;
				dcsel.CommandText = "Select count(*) From VacacionesSimuladasDet_TCL Where ProcesoTomadas IS NULL AND MensajeError IS NULL AND CodVacacionesSimuladas=" + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas);
				cantRegistros = Convert.ToDecimal(Motor.LeerEscalar(dcsel, 0));

				if (cantRegistros > 0)
				{
					dcdel.CommandText = "DELETE FROM VacacionesSimuladasDet_TCL WHERE ProcesoTomadas IS NULL AND MensajeError IS NULL AND CodVacacionesSimuladas = " + Motor.CrearParam(dcdel, "CodVacacionesSimuladas", CodVacacionesSimuladas);
					Motor.EjecutarNoQuery(dcdel);
					Motor.Auditoria.Pista("CL", "VACACIONESSIMULADAS", "D", "Compensacion y Laboral / Simulacion / Novedades de Vacaciones: " + dcdel.CommandText);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Clears the whole NOVRETIROSIMULACION_TCL table for every vinculacion. It returns false
		/// without deleting or auditing when the table is already empty.
		/// </summary>
		public bool BorrarListaVincRetSimulacion()
		{
			using (IDbCommand dcdel = Motor.CrearCommand(cnBD), dcsel = Motor.CrearCommand(cnBD))
			{
				decimal cantRegistros = 0;
				dcsel.CommandText = "Select count(*) From NOVRETIROSIMULACION_TCL";
				cantRegistros = Convert.ToDecimal(Motor.LeerEscalar(dcsel, 0));

				if (cantRegistros > 0)
				{
					dcdel.CommandText = "DELETE FROM NOVRETIROSIMULACION_TCL";
					Motor.EjecutarNoQuery(dcdel);
					Motor.Auditoria.Pista("CL", "NOVRETIROSIMULACION", "D", "Compensacion y Laboral / Simulacion / Novedades Liquidacion Definitiva: " + dcdel.CommandText);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Runs the same count and full delete of NOVRETIROSIMULACION_TCL as
		/// BorrarListaVincRetSimulacion, with the same return values and audit text.
		/// </summary>
		public bool BorrarListaNovedadesSimulacion(object oNumVinculacion, object FechaIni, object FechaLiq, object CodConcepto)
		{
			using (IDbCommand dcdel = Motor.CrearCommand(cnBD), dcsel = Motor.CrearCommand(cnBD))
			{
				decimal cantRegistros = 0;
				dcsel.CommandText = "Select count(*) From NOVRETIROSIMULACION_TCL";
				cantRegistros = Convert.ToDecimal(Motor.LeerEscalar(dcsel, 0));

				if (cantRegistros > 0)
				{
					dcdel.CommandText = "DELETE FROM NOVRETIROSIMULACION_TCL";
					Motor.EjecutarNoQuery(dcdel);
					Motor.Auditoria.Pista("CL", "NOVRETIROSIMULACION", "D", "Compensacion y Laboral / Simulacion / Novedades Liquidacion Definitiva: " + dcdel.CommandText);
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Builds only a string of conditions, each beginning with " AND ", for appending to a
		/// header WHERE clause. An empty string skips its filter; with all five empty, the text
		/// stays as CrearCommand left it. Dates are parsed with Fecha.ParseFecha, turned into a
		/// short date string and rendered as a literal by Motor.Sql.Fecha. The code and Estado are
		/// bound as parameters. Example: FechaIni "" and Estado "A" add only " AND ESTADO = " plus
		/// the placeholder.
		/// </summary>
		public IDbCommand CargarFiltro(string CodVacacionesSimuladas, string FechaIni, string FechaFin, string FechaLiquidacion, string Estado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				if (CodVacacionesSimuladas != "") dcsel.CommandText = dcsel.CommandText + " AND CODVACACIONESSIMULADAS = " + Motor.CrearParam(dcsel, "CODVACACIONESSIMULADAS", CodVacacionesSimuladas);
				if (FechaIni != "") dcsel.CommandText = dcsel.CommandText + " AND FECHAINI >= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString());
				if (FechaFin != "") dcsel.CommandText = dcsel.CommandText + " AND FECHAFINAL <= " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
				if (FechaLiquidacion != "") dcsel.CommandText = dcsel.CommandText + " AND FECHALIQUIDACION = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaLiquidacion.ToString()).ToShortDateString());
				if (Estado != "") dcsel.CommandText = dcsel.CommandText + " AND ESTADO = " + Motor.CrearParam(dcsel, "ESTADO", Estado);
				return dcsel;
			}
		}

		/// <summary>
		/// Builds a full select over the VacacionesSimuladasDet_VICL view. Campos and Orden are
		/// spliced in as SQL text, so they must be valid column lists. CodEmpleado and Estado are
		/// skipped only when they are exactly DBNull.Value. Estado "I" means pending, "P" means
		/// processed and "E" means errored; any other value adds nothing.
		/// </summary>
		public IDbCommand CargarFiltroDetalle(string Campos, string Orden, decimal CodVacacionesSimuladas, object CodEmpleado, object Estado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT NumVinculacion," + Campos + " From VacacionesSimuladasDet_VICL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcsel,"CodVacacionesSimuladas",CodVacacionesSimuladas);
				if (CodEmpleado != DBNull.Value) dcsel.CommandText = dcsel.CommandText + " AND CodEmpleado = " + Motor.CrearParam(dcsel,"CodEmpleado",decimal.Parse(CodEmpleado.ToString()));
				if (Estado != DBNull.Value)
				{
					if(Estado.ToString() == "I") dcsel.CommandText = dcsel.CommandText + " AND ProcesoTomadas IS null AND MensajeError IS null";
					if(Estado.ToString() == "P") dcsel.CommandText = dcsel.CommandText + " AND ProcesoTomadas IS NOT null";
					if(Estado.ToString() == "E") dcsel.CommandText = dcsel.CommandText + " AND MensajeError IS NOT null";
				}
				if (Orden != "") dcsel.CommandText = dcsel.CommandText + " ORDER BY " + Orden;
				return dcsel;
			}
		}

		/// <summary>
		/// Returns only condition text, starting with the active filter CODVINCULACIONESTADO = 1. A
		/// code of zero or less omits the simulation filter, and the employee and state filters
		/// follow the same DBNull and I/P/E rules as the overload above.
		/// </summary>
		public IDbCommand CargarFiltroDetalle(decimal CodVacacionesSimuladas, object CodEmpleado, object Estado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = dcsel.CommandText + " AND CODVINCULACIONESTADO = 1";
				if (CodVacacionesSimuladas > 0) dcsel.CommandText = dcsel.CommandText + " AND CODVACACIONESSIMULADAS = " + Motor.CrearParam(dcsel,"CODVACACIONESSIMULADAS",CodVacacionesSimuladas);
				if (CodEmpleado != DBNull.Value) dcsel.CommandText = dcsel.CommandText + " AND CodEmpleado = " + Motor.CrearParam(dcsel,"CodEmpleado",decimal.Parse(CodEmpleado.ToString()));
				if (Estado != DBNull.Value)
				{
					if(Estado.ToString() == "I") dcsel.CommandText = dcsel.CommandText + " AND ProcesoTomadas IS null AND MensajeError IS null";
					if(Estado.ToString() == "P") dcsel.CommandText = dcsel.CommandText + " AND ProcesoTomadas IS NOT null";
					if(Estado.ToString() == "E") dcsel.CommandText = dcsel.CommandText + " AND MensajeError IS NOT null";
				}

				return dcsel;
			}
		}

		/// <summary>
		/// Returns " AND " conditions for retirement-simulation queries. Each argument equal to
		/// DBNull.Value is skipped. The two dates are rebuilt from their ToString text with
		/// DateTime.Parse under the current culture before being bound.
		/// </summary>
		public IDbCommand CargarFiltroVincRetiroSimulacion(object CodEmpleado, object FechaRetiro, object FechaRetiroLiq)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				if (CodEmpleado != DBNull.Value) dcsel.CommandText = dcsel.CommandText + " AND CodEmpleado = " + Motor.CrearParam(dcsel, "CodEmpleado", decimal.Parse(CodEmpleado.ToString()));
				if (FechaRetiro != DBNull.Value) dcsel.CommandText = dcsel.CommandText + " AND RetiroFecha = " + Motor.CrearParam(dcsel, "RetiroFecha", DateTime.Parse(FechaRetiro.ToString()));
				if (FechaRetiroLiq != DBNull.Value) dcsel.CommandText = dcsel.CommandText + " AND RetiroFechaLiq = " + Motor.CrearParam(dcsel, "RetiroFechaLiq", DateTime.Parse(FechaRetiroLiq.ToString()));	
				
				return dcsel;
			}
		}

		/// <summary>
		/// Returns " AND " conditions for simulated novelties. NumVinculacion and CodConcepto apply
		/// in every case. With sCaso "periodica", FechaIni filters FechaIni and FechaLiq is not
		/// used. With "ocasional", FechaIni filters FechaOcurrencia and FechaLiq filters
		/// FechaLiquidacion. Any other sCaso adds no date filter.
		/// </summary>
		public IDbCommand CargarFiltroNovedadesSimulacion(object NumVinculacion, object FechaIni, object FechaLiq, object CodConcepto, string sCaso)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				if (NumVinculacion != DBNull.Value)
					dcsel.CommandText = dcsel.CommandText + " AND NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", decimal.Parse(NumVinculacion.ToString()));

				if (CodConcepto != DBNull.Value)
					dcsel.CommandText = dcsel.CommandText + " AND CodConcepto = " + Motor.CrearParam(dcsel, "CodConcepto", CodConcepto.ToString());

				if(sCaso == "periodica")
				{
					if (FechaIni != DBNull.Value)
						dcsel.CommandText = dcsel.CommandText + " AND FechaIni = " + Motor.CrearParam(dcsel, "FechaIni", DateTime.Parse(FechaIni.ToString()));
				}
				else if (sCaso == "ocasional")
				{
					if (FechaIni != DBNull.Value)
						dcsel.CommandText = dcsel.CommandText + " AND FechaOcurrencia = " + Motor.CrearParam(dcsel, "FechaOcurrencia", DateTime.Parse(FechaIni.ToString()));
					if (FechaLiq != DBNull.Value)
						dcsel.CommandText = dcsel.CommandText + " AND FechaLiquidacion = " + Motor.CrearParam(dcsel, "FechaLiq", DateTime.Parse(FechaLiq.ToString()));
				}

				return dcsel;
			}
		}

		/// <summary>
		/// Returns the VacacionesSimuladas text of a header, or "" when the query yields nothing.
		/// </summary>
		public string VacacionesSimuladas(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = " SELECT VacacionesSimuladas FROM VacacionesSimuladas_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas);
				return Motor.LeerEscalar(dcsel, "").ToString();
			}
		}

		/// <summary>
		/// Deletes nothing. It returns true when a detail row of the vinculacion carries the given
		/// ProcesoTomadas under an existing header. The literal 'True' still parses because
		/// bool.Parse ignores case, and the fallback "false" covers no match.
		/// </summary>
		public bool Borrar(decimal NumVinculacion, decimal ProcesoTomadas)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"select 
	                                      'True' 
	                                    from vacacionesSimuladasdet_tcl vcd 
	                                    inner join vacacionesSimuladas_tcl vc on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas 
	                                    where  
	                                    vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + @"
	                                    and vcd.procesotomadas=" + Motor.CrearParam(dcsel, "procesotomadas", ProcesoTomadas); 
				return bool.Parse( Motor.LeerEscalar(dcsel, "false").ToString() );
			}
		}

		/// <summary>
		/// Returns a header's Estado, or "" when no header has the code.
		/// </summary>
		public string Estado(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = " SELECT Estado FROM VacacionesSimuladas_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas);
				return Motor.LeerEscalar(dcsel, "").ToString();
			}
		}

		/// <summary>
		/// True when the vinculacion appears in any simulation's detail under an existing header,
		/// whatever that simulation's state.
		/// </summary>
		public bool ValidarEmpleadoVacacionesColectiva(decimal NumVinculacion)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
					dcsel.CommandText = @"SELECT  'true' 
	                                        FROM   vacacionesSimuladasdet_tcl VCD    
	                                        inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas
	                                        WHERE   vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);
					return bool.Parse(Motor.LeerEscalar(dcsel, "false").ToString());
			}
		}

		/// <summary>
		/// Joins taken-vacation detail to vacation rights by vinculacion and Periodo. It is true
		/// when a period taken in process ProcesoTomadas has a right in the given Estado; otherwise
		/// it falls back to false.
		/// </summary>
		public bool ExistenVacacionesDerechoXEstado(decimal NumVinculacion, decimal ProcesoTomadas, string Estado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
                dcsel.CommandText = "SELECT 'true' FROM VacacionesTomadasDet_TCL vt, VacacionesDerecho_TCL vd " +
									"WHERE vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vt.Periodo " + 
									"AND vt.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + 
									" AND vt.Proceso = " + Motor.CrearParam(dcsel, "ProcesoTomadas", ProcesoTomadas) + 
									" AND vd.Estado = " + Motor.CrearParam(dcsel, "Estado", Estado);

				return bool.Parse(Motor.LeerEscalar(dcsel, "false").ToString());
			}
		}

		/// <summary>
		/// True when the vinculacion already belongs to another simulation in state 'I'. The code
		/// passed is excluded by splicing its decimal text into the SQL, so a simulation never
		/// conflicts with itself. VacacionesSimuladasEnProceso below does the same check for state
		/// 'P'.
		/// </summary>
		public bool VacacionesSimuladasEnIniciado(decimal NumVinculacion, decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"SELECT
	                                         'true'
	                                       FROM
	                                           vacacionesSimuladasdet_tcl VCD
	                                           inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas
	                                        WHERE
	                                          vc.estado='I'
	                                          AND vc.codvacacionesSimuladas <>" + CodVacacionesSimuladas.ToString() + @"
	                                          AND vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);

				return bool.Parse(Motor.LeerEscalar(dcsel, "false").ToString());
			}
		}


		public bool VacacionesSimuladasEnProceso(decimal NumVinculacion, decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"SELECT
	                                         'true'
	                                       FROM
	                                           vacacionesSimuladasdet_tcl VCD
	                                           inner join vacacionesSimuladas_tcl VC on vc.codvacacionesSimuladas=vcd.codvacacionesSimuladas
	                                        WHERE
	                                          vc.estado='P'
	                                         AND vc.codvacacionesSimuladas <>" + CodVacacionesSimuladas.ToString() + @"
	                                          AND vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);

				return bool.Parse(Motor.LeerEscalar(dcsel, "false").ToString());
			}
		}

		/// <summary>
		/// Returns the rights period used by a taken-vacation process, considering only rights with
		/// CodNomina and FechaFin both null. It falls back to 0 when no such period exists.
		/// </summary>
		public decimal PeriodoDerechoXProcesoTomadas(decimal NumVinculacion, decimal ProcesoTomadas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT vd.Periodo FROM VacacionesTomadasDet_TCL vt, VacacionesDerecho_TCL vd " + 
									"WHERE vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vt.Periodo " + 
									"AND vd.CodNomina IS NULL AND vd.FechaFin IS NULL " + 
									"AND vt.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) +
									" AND vt.Proceso = " + Motor.CrearParam(dcsel, "ProcesoTomadas", ProcesoTomadas);

				return decimal.Parse(Motor.LeerEscalar(dcsel, 0).ToString());
			}
		}

		/// <summary>
		/// Lists each distinct period and date range of a taken-vacation process. The GROUP BY
		/// collapses duplicate joined rows into one per combination.
		/// </summary>
		public DataTable PeriodosDerechoXProcesoTomadas(decimal NumVinculacion, decimal ProcesoTomadas)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
            {
                dcsel.CommandText = "SELECT  vd.Periodo,  vt.FechaIni, vt.FechaFin FROM VacacionesTomadasDet_TCL vt, VacacionesDerecho_TCL vd " +
									"WHERE vd.NumVinculacion = vt.NumVinculacion AND vd.Periodo = vt.Periodo " + 
									 "AND vt.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + 
									 " AND vt.Proceso = " + Motor.CrearParam(dcsel, "ProcesoTomadas", ProcesoTomadas) +
                                     " GROUP BY vd.Periodo, vt.FechaIni, vt.FechaFin"; 
				DataTable datadet = Motor.CargarDatos(dcsel);
				return datadet;			
			}
		}

		/// <summary>
		/// Deletes one vacation right by vinculacion and period, with no permission check or audit
		/// entry.
		/// </summary>
		public void BorrarVacacionesDerecho(decimal NumVinculacion, decimal Periodo)
		{
			using (IDbCommand dcdel = Motor.CrearCommand(cnBD))
			{
				dcdel.CommandText = "DELETE FROM VacacionesDerecho_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcdel, "NumVinculacion", NumVinculacion) + 
									" AND Periodo = " + Motor.CrearParam(dcdel, "Periodo", Periodo);

				Motor.EjecutarNoQuery(dcdel);
			}
		}

		/// <summary>
		/// Sets a header's state. The audit entry stores the UPDATE text with placeholders, so it
		/// does not show which state or code was written.
		/// </summary>
		public void ActualizarEstado(decimal CodVacacionesSimuladas, string Estado)
		{
			using (IDbCommand dcupd = Motor.CrearCommand(cnBD))
			{
				dcupd.CommandText = "UPDATE VacacionesSimuladas_TCL SET Estado = " + Motor.CrearParam(dcupd, "Estado", Estado) + 
									" WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcupd, "CodVacacionesSimuladas", CodVacacionesSimuladas);
				Motor.EjecutarNoQuery(dcupd);
				Motor.Auditoria.Pista("CL", "VACACIONESSIMULADAS", "U", "Compensacion y Laboral / Novedades / Vacaciones / Vacaciones Simuladas: " + dcupd.CommandText);
			}
		}

		/// <summary>
		/// Writes the error message of one detail row. Along with ProcesoTomadas it decides whether
		/// the row is pending, processed or errored in the filters and deletes above.
		/// </summary>
		public void ActualizarMensajeError(decimal CodVacacionesSimuladas, decimal NumVinculacion, object MensajeError)
		{
			using (IDbCommand dcupd = Motor.CrearCommand(cnBD))
			{
				dcupd.CommandText = "UPDATE VacacionesSimuladasDet_TCL SET MensajeError = " + Motor.CrearParam(dcupd, "MensajeError", MensajeError) +
									" WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcupd, "CodVacacionesSimuladas", CodVacacionesSimuladas) + 
									" AND NumVinculacion = " + Motor.CrearParam(dcupd, "NumVinculacion", NumVinculacion);
				Motor.EjecutarNoQuery(dcupd);
			}
		}

		/// <summary>
		/// Records the taken-vacation process created for one detail row. A non-null value removes
		/// the row from the pending set and from CargarParaProcesar.
		/// </summary>
		public void ActualizarProcesoTomadas(decimal CodVacacionesSimuladas, decimal NumVinculacion, object ProcesoTomadas)
		{
			using (IDbCommand dcupd = Motor.CrearCommand(cnBD))
			{
				dcupd.CommandText = "UPDATE VacacionesSimuladasDet_TCL SET ProcesoTomadas = " + Motor.CrearParam(dcupd, "ProcesoTomadas", ProcesoTomadas) +
									" WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcupd, "CodVacacionesSimuladas", CodVacacionesSimuladas) + 
									" AND NumVinculacion = " + Motor.CrearParam(dcupd, "NumVinculacion", NumVinculacion);
				Motor.EjecutarNoQuery(dcupd);
			}
		}

		/// <summary>
		/// Loads into TablaVacacionesSimuladasDet the detail rows that have a process or an error
		/// recorded, which are the rows that have a result to undo. Pending rows are left out.
		/// </summary>
		public void CargarReversar(decimal CodVacacionesSimuladas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT CodVacacionesSimuladas, NumVinculacion, ProcesoTomadas, MensajeError " + 
									"FROM VacacionesSimuladasDet_TCL WHERE (ProcesoTomadas IS NOT null OR MensajeError IS NOT null) " +
									"AND CodVacacionesSimuladas = " + Motor.CrearParam(dcsel,"CodVacacionesSimuladas",CodVacacionesSimuladas);
				Motor.CargarDatos(TablaVacacionesSimuladasDet,dcsel,false);
			}
		}

		/// <summary>
		/// Fills TablaEmpleadosFiltrados with candidate vinculaciones for a simulation. The base
		/// query keeps active vinculaciones with a TipoReg 2 detail that are not already in this
		/// simulation and whose CodEsquema is in configuration 141's value, default "1". The Opcion
		/// case adds one filter, and configuration 6427 equal to "S" excludes the cargos listed in
		/// 6428. Lista is spliced in as raw SQL, so it must be a comma-separated list such as
		/// "101,102". An unknown Opcion adds no filter.
		/// </summary>
		public void EmpleadosFiltrados(decimal CodVacacionesSimuladas, string Opcion, string Lista)
		{
			using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
			{
				 string sCodEsquemaEncargo = Motor.LeerConfiguracion(141, "1").ToString();
				 dcSel.CommandText = "SELECT v.NumVinculacion " +
				           "FROM Vinculacion_VIPP v, VinculacionDet_TPP vd " +
				           "WHERE vd.NumVinculacion = v.NumVinculacion " +
				           "AND v.CodVinculacionEstado = 1 " + // Activo

				           "AND vd.TipoReg = 2 " + // Registro en planta actual
				           
				           "AND NOT EXISTS ( " +
				           " SELECT 'X' FROM VacacionesSimuladasDet_TCL vc " +
				           " WHERE  vc.NumVinculacion = v.NumVinculacion " +
				           " AND vc.CodVacacionesSimuladas = " + Motor.CrearParam(dcSel,"CodVacacionesSimuladas",CodVacacionesSimuladas) +
				           " ) AND vd.CodEsquema IN (" + sCodEsquemaEncargo + ") ";
				switch(Opcion)
				{
					case "Empleado":
						dcSel.CommandText = dcSel.CommandText + " AND v.CodEmpleado IN (" + Lista + ")";
						break;
					case "Esquema":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodEsquema IN (" + Lista + ")";
						break;
					case "CentroCosto":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCentroCosto IN (" + Lista + ")";
						break;
					case "Cargo":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCargoEmpresa IN (" + Lista + ")";
						break;
					case "Sucursal":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodSucursal IN (" + Lista + ")";
						break;
					// CentroCostoP ignores Lista and takes cost centers from VALORGRUPO_TCL group
					// VACOLC. It matches the employee's own cost center when there is no encargo
					// one, and the encargo cost center otherwise. The group row's window must
					// contain both the simulation's start and its end. Example: a row valid 1
					// Jan–30 Jun covers a simulation from 10 Mar to 20 Mar but not one ending 5
					// Jul. NombreParam reuses the parameter created in the base query.
					case "CentroCostoP":
						dcSel.CommandText = dcSel.CommandText + " AND ((VD.CODCENTROCOSTO IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1,VACACIONESSIMULADAS_TCL VC1  WHERE VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLC' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + ")) AND VD.CodCentroCostoEncargo IS NULL) " +
									"OR (VD.CodCentroCostoEncargo  IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1,VACACIONESSIMULADAS_TCL VC1  WHERE VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLC' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "))))";
						break;
					// Same scheme as CentroCostoP, using group VACOLD and the employee's
					// dependency or encargo dependency.
					case "Dependencia":
						dcSel.CommandText = dcSel.CommandText + " AND ((VD.CODDEPENDENCIA IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1, VACACIONESSIMULADAS_TCL VC1 WHERE VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLD' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + ")) AND VD.CodDependenciaEncargo IS NULL) " +
									"OR (VD.CodDependenciaEncargo IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1, VACACIONESSIMULADAS_TCL VC1 WHERE VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLD' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + ")))) ";
						break;						
					case "GrupoEmpleados":
						dcSel.CommandText = dcSel.CommandText + " AND v.CodEmpleado IN (" + Lista + ")";
						break;
					case "Area":
						dcSel.CommandText = dcSel.CommandText + " AND VD.CODAREA IN(" + Lista + ")";
						break;
					case "Lista":
						dcSel.CommandText = dcSel.CommandText + " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
						break;
					default: dcSel.CommandText = dcSel.CommandText ?? ""; break;
				}

				// The exclusion list from configuration 6428 is spliced in unchanged and defaults
				// to "0" when the entry is missing.
				if (Motor.LeerConfiguracion(6427, "N") == "S")
				{
					string sCargoEncargoExcluir = Motor.LeerConfiguracion(6428, "0").ToString();
					dcSel.CommandText = dcSel.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + sCargoEncargoExcluir + ")";
				}
                
                // Grouping by NumVinculacion returns each vinculacion once even when several
                // TipoReg 2 detail rows match.
                dcSel.CommandText += " GROUP BY v.NumVinculacion";
				Motor.CargarDatos(TablaEmpleadosFiltrados, dcSel, false);
			}
		}

		/// <summary>
		/// Fills TablaEmpleadosFiltrados with candidates for simulated retirements. It skips any
		/// vinculacion already present in NOVRETIROSIMULACION_TCL, whatever its flag, and keeps
		/// those with no retirement date or one on or after FechaIni. The remaining rules match
		/// EmpleadosFiltrados, except that CentroCostoP, Dependencia and GrupoEmpleados are not
		/// offered and the base table is Vinculacion_TPP.
		/// </summary>
		public void EmpleadosFiltradosVincRetiro(string Opcion, string Lista, DateTime FechaIni, DateTime FechaFin)
		{
			using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
			{
				string sCodEsquemaEncargo = Motor.LeerConfiguracion(141, "1").ToString();
				dcSel.CommandText = "SELECT v.NumVinculacion " +
								"FROM Vinculacion_TPP v, VinculacionDet_TPP vd " +
								"WHERE vd.NumVinculacion = v.NumVinculacion " +
								"AND v.CodVinculacionEstado = 1 " + // Activo

								"AND vd.TipoReg = 2 " + // Registro en planta actual
						           
								"AND NOT EXISTS ( " +
								" SELECT 'X' FROM NOVRETIROSIMULACION_TCL n " +
								" WHERE  n.NumVinculacion = v.NumVinculacion " +
								" ) AND (v.retirofecha is null or v.retirofecha >= " + Motor.Sql.Fecha(FechaIni) + ") AND vd.CodEsquema IN (" + sCodEsquemaEncargo + ") ";

				switch(Opcion)
				{
					case "Empleado":
						dcSel.CommandText = dcSel.CommandText + " AND v.CodEmpleado IN (" + Lista + ")";
						break;
					case "Esquema":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodEsquema IN (" + Lista + ")";
						break;
					case "CentroCosto":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCentroCosto IN (" + Lista + ")";
						break;
					case "Cargo":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCargoEmpresa IN (" + Lista + ")";
						break;
					case "Sucursal":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodSucursal IN (" + Lista + ")";
						break;
					case "Area":
						dcSel.CommandText = dcSel.CommandText + " AND VD.CODAREA IN(" + Lista + ")";
						break;
					case "Lista":
						dcSel.CommandText = dcSel.CommandText + " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
						break;
					default: dcSel.CommandText = dcSel.CommandText ?? ""; break;
				}

				if (Motor.LeerConfiguracion(6427, "N") == "S")
				{
					string sCargoEncargoExcluir = Motor.LeerConfiguracion(6428, "0").ToString();
					dcSel.CommandText = dcSel.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + sCargoEncargoExcluir + ")";
				}
                
                dcSel.CommandText += " GROUP BY v.NumVinculacion";
				Motor.CargarDatos(TablaEmpleadosFiltrados, dcSel, false);
			}
		}

		/// <summary>
		/// Fills TablaEmpleadosAProcesar with every detail row of the simulation that has no
		/// ProcesoTomadas yet. Each row carries the header's dates, day counts and administrative
		/// act, so it can be processed without reading the header again. CodEmpleado of
		/// DBNull.Value or "0" keeps all employees. Estado "I" keeps rows without an error, "E"
		/// keeps errored rows, and any other value keeps both.
		/// </summary>
		public void CargarParaProcesar(decimal CodVacacionesSimuladas, object CodEmpleado, object Estado)
		{
			using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
			{
					dcSel.CommandText = @"SELECT
	                                 vcd.NumVinculacion,
	                                 vc.FechaIni,
	                                 vc.FechaFinal,
	                                 vc.FechaLiquidacion,
	                                 vc.DIASCALENDARIO,
	                                 vc.DiasHabiles,
	                                 vc.FechaRetorno,
	                                 vc.CodActoAdministrativo,
	                                 vc.ActoAdministrativoFecha,
	                                 vc.ActoAdministrativoNumero,
	                                 vcd.codvacacionesSimuladas
	                                 FROM
	                                 VacacionesSimuladasDet_TCL vcd
	                                 Inner Join VacacionesSimuladas_TCL vc on vcd.CodVacacionesSimuladas = vc.CodVacacionesSimuladas
	                                 Inner Join Vinculacion_TPP v on v.NumVinculacion = vcd.NumVinculacion
	                                 WHERE
	                                 vcd.ProcesoTomadas IS null
	                                 AND vc.CodVacacionesSimuladas = " + Motor.CrearParam(dcSel, "CodVacacionesSimuladas", CodVacacionesSimuladas);

					if (CodEmpleado != DBNull.Value)
						if (CodEmpleado.ToString() != "0")
							dcSel.CommandText = dcSel.CommandText + " AND v.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", decimal.Parse(CodEmpleado.ToString()));
					
					if (Estado != DBNull.Value)
					{
						if (Estado.ToString() == "I") dcSel.CommandText = dcSel.CommandText + " AND vcd.MensajeError IS null";
						if (Estado.ToString() == "E") dcSel.CommandText = dcSel.CommandText + " AND vcd.MensajeError IS NOT null";
					}

				Motor.CargarDatos(TablaEmpleadosAProcesar, dcSel, false);
			}
		}

		/// <summary>
		/// Returns the vinculacion's CodVacacionesMetodo, or 0 when nothing is found. The value
		/// passes through its text form and decimal.Parse.
		/// </summary>
		public decimal CodVacacionesMetodo(decimal NumVinculacion)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT CodVacacionesMetodo FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);

				return decimal.Parse(Motor.LeerEscalar(dcsel, 0).ToString());
			}
		}

		/// <summary>
		/// Returns the company start date, falling back to 1 January 1900 when nothing is found.
		/// The value is formatted and re-parsed with DateTime.Parse, both under the current
		/// culture.
		/// </summary>
		public DateTime FechaIngresoEmpresa(decimal NumVinculacion)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = "SELECT FechaIngresoEmpresa FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);

				return DateTime.Parse(Motor.LeerEscalar(dcsel, new DateTime(1900,1,1)).ToString());
			}
		}

        /// <summary>
        /// Returns the ProcesoTomadas of one detail row as an object, with DBNull.Value when no row
        /// or value comes back, so callers compare against DBNull rather than null.
        /// </summary>
        public object ProcesoTomadas(decimal CodVacacionesSimuladas, decimal NumVinculacion)
        {
            using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
            {
                dcsel.CommandText = " SELECT ProcesoTomadas FROM VacacionesSimuladasDet_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas) + " AND NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);
                return Motor.LeerEscalar(dcsel, DBNull.Value);
            }
        }

		/// <summary>
		/// Same as ProcesoTomadas above, for the MensajeError column.
		/// </summary>
		public object MensajeError(decimal CodVacacionesSimuladas, decimal NumVinculacion)
        {
            using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
            {
				dcsel.CommandText = " SELECT MensajeError FROM VacacionesSimuladasDet_TCL WHERE CodVacacionesSimuladas = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", CodVacacionesSimuladas) + " AND NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion);
                return Motor.LeerEscalar(dcsel, DBNull.Value);
            }
        }

		/// <summary>
		/// True when the vinculacion's RetiroFechaLiq is earlier than FechaIni. The parameter is
		/// first created with DbType.DateTime and then given its value through ValorParam, and the
		/// result falls back to false when no row matches.
		/// </summary>
		public bool EstaEnRetiroFechaLiq(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = " SELECT 'true' FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + 
				" AND RetiroFechaLiq < " + Motor.CrearParam(dcsel, "FechaIni", DbType.DateTime, 0);

				Motor.ValorParam(dcsel, "FechaIni", FechaIni);
				
				return bool.Parse(Motor.LeerEscalar(dcsel, false).ToString());
			}
		}

		/// <summary>
		/// Counts distinct active TipoReg 2 vinculaciones in the configured esquemas and returns
		/// the count as text, or "" when the query yields nothing. Only CentroCostoP and
		/// Dependencia add filters, using the same VALORGRUPO_TCL rules as EmpleadosFiltrados.
		/// Unlike that method, it does not exclude vinculaciones already in the simulation.
		/// </summary>
		public string ContarEmpleadosFiltrados(string Opcion, decimal dCodVacacionesSimuladas)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
            {
				string sCodEsquemaEncargo = Motor.LeerConfiguracion(141, "1").ToString();
                dcsel.CommandText = @"SELECT
                    COUNT(distinct v.NumVinculacion)
                    FROM
                    Vinculacion_VIPP v,
                    VinculacionDet_TPP vd
                    WHERE
                    vd.NumVinculacion = v.NumVinculacion
                    AND v.CodVinculacionEstado = 1
                    AND vd.TipoReg = 2 
                    AND vd.CodEsquema IN (" + sCodEsquemaEncargo + ")";
                    
                    switch (Opcion)
                    {
                        case "CentroCostoP":
                            // The first subquery creates the parameter with its value and the
                            // second only names it, so the single value fills both placeholders.
                            dcsel.CommandText = dcsel.CommandText + " AND ((VD.CODCENTROCOSTO IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1,VACACIONESSIMULADAS_TCL VC1  WHERE  1=1 AND VC1.CODVACACIONESSIMULADAS = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", dCodVacacionesSimuladas) + " AND VG1.GRUPO = 'VACOLC' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + ")) AND VD.CodCentroCostoEncargo IS NULL) " +
								"OR (VD.CODCENTROCOSTOENCARGO IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1,VACACIONESSIMULADAS_TCL VC1  WHERE  1=1 AND VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLC' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "))))";
                            break;
						case "Dependencia":
							dcsel.CommandText = dcsel.CommandText + " AND ((VD.CODDEPENDENCIA IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1, VACACIONESSIMULADAS_TCL VC1 WHERE  1=1 AND VC1.CODVACACIONESSIMULADAS = " + Motor.CrearParam(dcsel, "CodVacacionesSimuladas", dCodVacacionesSimuladas) + " AND VG1.GRUPO = 'VACOLD' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + ")) AND VD.CodDependenciaEncargo IS NULL) " +
								"OR (VD.CodDependenciaEncargo IN ((SELECT replace(vg1.elemento,' ','') as elemento FROM VALORGRUPO_TCL VG1, VACACIONESSIMULADAS_TCL VC1 WHERE  1=1 AND VC1.CODVACACIONESSIMULADAS = " + Motor.NombreParam("CodVacacionesSimuladas") + " AND VG1.GRUPO = 'VACOLD' AND vc1.fechaini BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "AND " + Motor.Sql.SiNulo("vc1.fechafinal", Motor.Sql.Now()) + " BETWEEN vg1.fechaini AND " + Motor.Sql.SiNulo("vg1.fechafin", "vc1.fechafinal") + "))))";
							break;
						default: dcsel.CommandText = dcsel.CommandText ?? ""; break;
                    }

					if (Motor.LeerConfiguracion(6427, "N") == "S")
					{
						string sCargoEncargoExcluir = Motor.LeerConfiguracion(6428, "0").ToString();
						dcsel.CommandText = dcsel.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + sCargoEncargoExcluir + ")";
					}
					return Motor.LeerEscalar(dcsel, "").ToString();
            }
		}

		/// <summary>
		/// Counts the candidates EmpleadosFiltradosVincRetiro could add: active TipoReg 2
		/// vinculaciones in the configured esquemas not yet in NOVRETIROSIMULACION_TCL. The "--"
		/// notes in the SQL each end at a line break, so the exclusion text appended after the last
		/// line is still part of the query.
		/// </summary>
		public string ContarEmpleadosFiltradosVincRetiro(string Opcion)
		{
			using(IDbCommand dcsel = Motor.CrearCommand(cnBD))
            {
				string sCodEsquemaEncargo = Motor.LeerConfiguracion(141, "1").ToString();
                dcsel.CommandText = @"SELECT
                    COUNT(distinct v.NumVinculacion)
                    FROM
                    Vinculacion_VIPP v,
                    VinculacionDet_TPP vd
                    WHERE
                    vd.NumVinculacion = v.NumVinculacion
                    AND v.CodVinculacionEstado = 1 -- Activo
                    AND vd.TipoReg = 2 -- Registro en planta actual
                    AND vd.CodEsquema IN (" + sCodEsquemaEncargo + @")
                    AND NOT EXISTS (SELECT * FROM NOVRETIROSIMULACION_TCL N WHERE N.NUMVINCULACION  = V.NUMVINCULACION)";

				if (Motor.LeerConfiguracion(6427, "N") == "S")
				{
					string sCargoEncargoExcluir = Motor.LeerConfiguracion(6428, "0").ToString();
					dcsel.CommandText = dcsel.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + sCargoEncargoExcluir + ")";
				}
                return Motor.LeerEscalar(dcsel, "").ToString();
            }
		}

		/// <summary>
		/// Returns one added to the largest fechafin in frecuencia_tcl, computed by the database,
		/// or DBNull.Value when nothing comes back.
		/// </summary>
		public object FechaMaximaFrecuencia()
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"select max(fechafin)+1 
	                                        from frecuencia_tcl ";
				return Motor.LeerEscalar(dcsel, DBNull.Value);
			}
		}

		/// <summary>
		/// True when any vinculacion detail row exists for the employee code. The parameter is
		/// named NumVinculacion but carries the employee code.
		/// </summary>
		public bool ValidarEmpleadoExiste(decimal Codempleado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
					dcsel.CommandText = @"
	                                        select 
	                                            DISTINCT('true') 
	                                        from vinculaciondet_tpp 
	                                        where 
	                                           1=1 
	                                            and codempleado=" + Motor.CrearParam(dcsel, "NumVinculacion", Codempleado);
					return bool.Parse(Motor.LeerEscalar(dcsel, false).ToString());
			}
		}

		/// <summary>
		/// Like ValidarEmpleadoExiste, but only TipoReg 2 detail rows count, so an employee who has
		/// only other record types yields false.
		/// </summary>
		public bool validarEmpleadoActivo(decimal Codempleado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
					dcsel.CommandText = @"
	                                        select 
	                                            DISTINCT('true') 
	                                        from 
	                                            vinculaciondet_tpp
	                                        where 
	                                            tiporeg=2 
	                                            and codempleado=" + Motor.CrearParam(dcsel, "NumVinculacion", Codempleado);
					return bool.Parse(Motor.LeerEscalar(dcsel, false).ToString());
			}
		}

		/// <summary>
		/// Returns the ProcesoTomadas of a detail row for the vinculacion whose header's
		/// liquidation date falls within FechaIni to FechaFin inclusive, where that taken-vacation
		/// process also exists with the given Estado. It falls back to 0 when none matches. The
		/// vinculacion is bound in the outer query and spliced as text in the subquery.
		/// </summary>
		public decimal ProcesoTomadasSimuladas(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string Estado)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"select 
	                                            vCD.PROCESOTOMADAS
	                                        from 
	                                            VacacionesSimuladasDet_TCL vcd
	                                            inner join VacacionesSimuladas_TCL vc on vc.CODVACACIONESSIMULADAS = vcd.CODVACACIONESSIMULADAS
	                                        where vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + " AND EXISTS (SELECT * FROM VacacionesTomadas_TCL vt where vt.NumVinculacion = " + NumVinculacion.ToString() + @" AND vt.proceso = vCD.PROCESOTOMADAS AND vt.Estado  = " + Motor.CrearParam(dcsel, "Estado", Estado) + ") AND (vc.fechaliquidacion >= " + Motor.CrearParam(dcsel,"FechaIni",DbType.DateTime,0) + "      AND vc.fechaliquidacion <= " + Motor.CrearParam(dcsel,"FechaFin",DbType.DateTime,0) + ")";

				Motor.ValorParam(dcsel,"FechaIni",FechaIni);
				Motor.ValorParam(dcsel,"FechaFin",FechaFin);

				return decimal.Parse(Motor.LeerEscalar(dcsel, 0).ToString());
			}
		}

		/// <summary>
		/// Same matching as ProcesoTomadasSimuladas without the state filter, returning the
		/// simulation's code instead of the process, or 0 when none matches.
		/// </summary>
		public decimal ObtenerCodProcesoSimuladasPorProcesoTomadas(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, decimal ProcesoTomadas)
		{
			using (IDbCommand dcsel = Motor.CrearCommand(cnBD))
			{
				dcsel.CommandText = @"select 
	                                            vc.codvacacionessimuladas
	                                        from 
	                                            VacacionesSimuladasDet_TCL vcd
	                                            inner join VacacionesSimuladas_TCL vc on vc.CODVACACIONESSIMULADAS = vcd.CODVACACIONESSIMULADAS
	                                        where vcd.NumVinculacion = " + Motor.CrearParam(dcsel, "NumVinculacion", NumVinculacion) + " AND EXISTS (SELECT * FROM VacacionesTomadas_TCL vt where vt.NumVinculacion = " + NumVinculacion.ToString() + @" AND vt.proceso = vCD.PROCESOTOMADAS) AND (vc.fechaliquidacion >= " + Motor.CrearParam(dcsel, "FechaIni", DbType.DateTime, 0) + "      AND vc.fechaliquidacion <= " + Motor.CrearParam(dcsel, "FechaFin", DbType.DateTime, 0) + ")";

				Motor.ValorParam(dcsel, "FechaIni", FechaIni);
				Motor.ValorParam(dcsel, "FechaFin", FechaFin);

				return decimal.Parse(Motor.LeerEscalar(dcsel, 0).ToString());
			}
		}

		/// <summary>
		/// Changes the state of one taken-vacation process, but only rows currently in state 'E'
		/// whose vinculacion exists in VINCULACION_TPP. Rows in any other state are left unchanged.
		/// The update permission is checked before any value is bound or executed, and the audit
		/// text records the vinculacion and new state.
		/// </summary>
		public void CambiarEstadoVacacionesTomadas_TCL(decimal NumVinculacion, string Estado, decimal ProcesoTomadas)
		{
			using (IDbCommand dcupd = Motor.CrearCommand(cnBD))
			{
				dcupd.CommandText = "UPDATE VacacionesTomadas_TCL set Estado=" + Motor.CrearParam(dcupd, "Estado") + " where NumVinculacion=" + Motor.CrearParam(dcupd, "NumVinculacion") + "  AND EXISTS(SELECT 1 FROM VINCULACION_TPP V WHERE V.NUMVINCULACION=VACACIONESTOMADAS_TCL.NUMVINCULACION) and Estado='E' and Proceso = " + Motor.CrearParam(dcupd, "Proceso");
				string strAuditoria = " NumVinculacion=" + NumVinculacion.ToString() + " Estado=" + Estado.ToString();
				
				Motor.Seguridad.Permiso("VacacionesTomadas", "U");
				Motor.ValorParam(dcupd, "NumVinculacion", NumVinculacion);
				Motor.ValorParam(dcupd, "Estado", Estado);
				Motor.ValorParam(dcupd, "Proceso", ProcesoTomadas);
				Motor.EjecutarNoQuery(dcupd);

				Motor.Auditoria.Pista("CL", "VacacionesTomadas_TCL", "U", strAuditoria);
			}
		}

		/// <summary>
		/// Fills TablaEmpleadosFiltrados with candidates for simulated novelties. Only 'ocasional'
		/// and 'periodica' set a base query. The ocasional case drops anyone with an 'E' occasional
		/// novelty of the same concept, class, occurrence date and liquidation date, and requires a
		/// company start date before both dates. The periodica case drops anyone with an 'E'
		/// periodic novelty of the same concept and FechaIni. Concept, class and dates are written
		/// as literals through Motor.Sql.Cadena and Motor.Sql.Fecha. Opcion and the cargo exclusion
		/// then work as in EmpleadosFiltradosVincRetiro.
		/// </summary>
		public void EmpleadosFiltradosNovedadesSimulacion(string Opcion, string Lista, DateTime FechaIni, DateTime FechaLiq, string CodConcepto, string ClaseConcepto, string scaso)
		{
			using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
			{
				string sCodEsquemaEncargo = Motor.LeerConfiguracion(141, "1").ToString();
				switch (scaso)
				{
					case "ocasional":
						dcSel.CommandText = "SELECT v.NumVinculacion " +
											"FROM Vinculacion_TPP v, VinculacionDet_TPP vd " +
											"WHERE vd.NumVinculacion = v.NumVinculacion " +
											"AND v.CodVinculacionEstado = 1 " + // Activo

											"AND vd.TipoReg = 2 " + // Registro en planta actual

											"AND NOT EXISTS ( " +
											" SELECT 'X' FROM NOVOCASIONAL_TCL n " +
											" WHERE n.NumVinculacion = v.NumVinculacion " +
											" And n.Estado = 'E' " +
											" And n.CodConcepto = " + Motor.Sql.Cadena(CodConcepto) +
											"  And n.FechaOcurrencia = " + Motor.Sql.Fecha(FechaIni) +
											"  And n.FechaLiquidacion = " + Motor.Sql.Fecha(FechaLiq) +
											"  And n.ClaseConcepto = " + Motor.Sql.Cadena(ClaseConcepto) +
											" ) AND (v.FechaIngresoEmpresa < " + Motor.Sql.Fecha(FechaIni) + ") AND (v.FechaIngresoEmpresa < " + Motor.Sql.Fecha(FechaLiq) + ") AND (v.retirofecha is null or v.retirofecha >= " + Motor.Sql.Fecha(FechaIni) + ") AND vd.CodEsquema IN (" + sCodEsquemaEncargo + ") ";
						break;
					case "periodica":
						dcSel.CommandText = "SELECT v.NumVinculacion " +
											"FROM Vinculacion_TPP v, VinculacionDet_TPP vd " +
											"WHERE vd.NumVinculacion = v.NumVinculacion " +
											"AND v.CodVinculacionEstado = 1 " + // Activo

											"AND vd.TipoReg = 2 " + // Registro en planta actual

											"AND NOT EXISTS ( " +
											" SELECT 'X' FROM NOVPERIODICA_TCL n " +
											" WHERE n.NumVinculacion = v.NumVinculacion " +
											" And n.Estado = 'E' " +
											" And n.CodConcepto = " + Motor.Sql.Cadena(CodConcepto) +
											"  And n.FechaIni = " + Motor.Sql.Fecha(FechaIni) +
											" ) AND (v.retirofecha is null or v.retirofecha >= " + Motor.Sql.Fecha(FechaIni) + ") AND vd.CodEsquema IN (" + sCodEsquemaEncargo + ") ";
						break;
				}

				switch (Opcion)
				{
					case "Empleado":
						dcSel.CommandText = dcSel.CommandText + " AND v.CodEmpleado IN (" + Lista + ")";
						break;
					case "Esquema":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodEsquema IN (" + Lista + ")";
						break;
					case "CentroCosto":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCentroCosto IN (" + Lista + ")";
						break;
					case "Cargo":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodCargoEmpresa IN (" + Lista + ")";
						break;
					case "Sucursal":
						dcSel.CommandText = dcSel.CommandText + " AND vd.CodSucursal IN (" + Lista + ")";
						break;
					case "Area":
						dcSel.CommandText = dcSel.CommandText + " AND VD.CODAREA IN(" + Lista + ")";
						break;
					case "Lista":
						dcSel.CommandText = dcSel.CommandText + " AND V.CODEMPLEADO IN (SELECT VALOR FROM LISTADET_TH WHERE CODLISTA IN (" + Lista + "))";
						break;
					default: dcSel.CommandText = dcSel.CommandText ?? ""; break;
				}

				if (Motor.LeerConfiguracion(6427, "N") == "S")
				{
					string sCargoEncargoExcluir = Motor.LeerConfiguracion(6428, "0").ToString();
					dcSel.CommandText = dcSel.CommandText + " AND VD.CODCARGOEMPRESA NOT IN (" + sCargoEncargoExcluir + ")";
				}
                
                // Grouping returns each vinculacion once even when several detail rows match the
                // filters.
                dcSel.CommandText += " GROUP BY v.NumVinculacion";
				Motor.CargarDatos(TablaEmpleadosFiltrados, dcSel, false);
			}
		}

	}
}
