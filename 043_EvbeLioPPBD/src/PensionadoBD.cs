/*
 * Reads and writes rows of Pensionado_TPP and AUMENTOMESADA_TPP, and updates the BASICO column of
 * VINCULACIONDET_TPP, all through the shared Motor engine. The constructor builds every
 * parameterized command once, on a single connection. Each public write method checks a
 * permission, binds its values, runs one statement, and records an audit entry. Most of them first
 * serialize a JSON snapshot from dsPensionadoAuditoria before the statement runs and another after
 * it. The Seleccionar methods fill dsPensionado and log a select. The remaining lookups build
 * literal SQL with Motor.Sql.Numero and read a single scalar.
 */
using System;
using EVROLIN.HG.BD;
using System.Data;
using EvbeLio.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PP.BD.Contexto;

namespace EvbeLio.PP.BD
{
	public partial class PensionadoBD : BaseBD
	{
		private PEPrestacionContexto _contextop;
		/// <summary>
		/// Dataset that the public Seleccionar methods fill; callers read the selected pension rows
		/// from its Pensionado_TPP table.
		/// </summary>
		private PensionadoDS dsPensionado;
		/// <summary>
		/// Second dataset, used only for audit snapshots, so that loading before/after images never
		/// overwrites what dsPensionado holds for callers.
		/// </summary>
		private PensionadoDS dsPensionadoAuditoria;
		/// <summary>
		/// One connection shared by every command below; all statements of an instance run on it.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Commands are reused across calls, so values bound by one call stay on a command until
		/// the next call rebinds them.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcIns2;
		private IDbCommand dcUpd;
		private IDbCommand dcUpd2;
		private IDbCommand dcUpd3;
		private IDbCommand dcUpd4;
		private IDbCommand dcDel;
		private IDbCommand dcDel2;
		private IDbCommand dcSel;
		private IDbCommand dcSel1;
		private IDbCommand dcSel3;
		private IDbCommand dcSel4;
		/// <summary>
		/// Adapters pair with select commands as daDatos→dcSel, daDatos1→dcSel1, daDatos2→dcSel3,
		/// daDatos3→dcSel4; binding a select command's parameters is what steers the matching
		/// adapter.
		/// </summary>
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daDatos1;
		private IDbDataAdapter daDatos2;
		private IDbDataAdapter daDatos3;

		public PensionadoBD(Motor MotorBD) : base(MotorBD)
		{
			_contextop = new PEPrestacionContexto(Motor);
			dsPensionado = new PensionadoDS();
			dsPensionadoAuditoria = new PensionadoDS();
			// The connection must exist before the commands, because each command is created
			// against it.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcIns2 = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcUpd2 = Motor.CrearCommand(cnBD);
			dcUpd3 = Motor.CrearCommand(cnBD);

			dcUpd4 = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcDel2 = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSel1 = Motor.CrearCommand(cnBD);
			dcSel3 = Motor.CrearCommand(cnBD);
			dcSel4 = Motor.CrearCommand(cnBD);
			// Each adapter is built from a select command whose CommandText is set further down;
			// the text only has to be in place before CargarDatos runs.
			daDatos = Motor.CrearDataAdapter(dcSel);
			daDatos1 = Motor.CrearDataAdapter(dcSel1);
			daDatos2 = Motor.CrearDataAdapter(dcSel3);
			daDatos3 = Motor.CrearDataAdapter(dcSel4);
			//Inserciones
			dcIns.CommandText = "INSERT INTO Pensionado_tpp (CodEmpleado,NumVinculacion,CodPensionTipo,CodPensionadoTipo,EsCompartida,CodCausante,CodActoAdministrativo,FechaActoAdministrativo,NumActoAdministrativo,PORCENTAJE, VALORMESADAINICIAL, VALORINICIAL, VALORACTUAL, FECHASTATUS, RESOLUCION, FECHAEFECTIVIDAD, FECHAININOV) " +
			"VALUES (" + Motor.CrearParam(dcIns, "CodEmpleado") +
			"," + Motor.CrearParam(dcIns, "NumVinculacion") +
			"," + Motor.CrearParam(dcIns, "CodPensiontipo") +
			"," + Motor.CrearParam(dcIns, "CodPensionadoTipo") +
			"," + Motor.CrearParam(dcIns, "EsCompartida") +
			"," + Motor.CrearParam(dcIns, "CodCausante") +
			"," + Motor.CrearParam(dcIns, "CodActoAdministrativo") +
			"," + Motor.CrearParam(dcIns, "FechaActoAdministrativo", DbType.Date) +
			"," + Motor.CrearParam(dcIns, "NumActoadministrativo") +
			"," + Motor.CrearParam(dcIns, "Porcentaje") +
			"," + Motor.CrearParam(dcIns, "VALORMESADAINICIAL") +
			"," + Motor.CrearParam(dcIns, "VALORINICIAL") +
			"," + Motor.CrearParam(dcIns, "VALORACTUAL") +
			"," + Motor.CrearParam(dcIns, "FECHASTATUS") +
			"," + Motor.CrearParam(dcIns, "RESOLUCION") +
			"," + Motor.CrearParam(dcIns, "FECHAEFECTIVIDAD") +
			"," + Motor.CrearParam(dcIns, "FECHAININOV") + ")";
			// Column order in the INSERT lists matches the VALUES placeholders one for one; adding
			// a column means adding it in both places at the same position.
			dcIns2.CommandText = "INSERT INTO AUMENTOMESADA_TPP (CodEmpleado,Fecha,Periodo,Año,ValorAnterior,ValorActual,Observacion,FechaRetiro,DiasRetiro,Usuario,FechaModificacion,Porcentaje,Valor,AumentoTipo,NumVinculacion, AccionTipo, VinculacionDet) " +
				"VALUES (" + Motor.CrearParam(dcIns2, "CodEmpleado") +
				"," + Motor.CrearParam(dcIns2, "Fecha") +
				"," + Motor.CrearParam(dcIns2, "Periodo") +
				"," + Motor.CrearParam(dcIns2, "Año") +
				"," + Motor.CrearParam(dcIns2, "ValorAnterior") +
				"," + Motor.CrearParam(dcIns2, "ValorActual") +
				"," + Motor.CrearParam(dcIns2, "Observacion") +
				"," + Motor.CrearParam(dcIns2, "FechaRetiro", DbType.Date) +
				"," + Motor.CrearParam(dcIns2, "DiasRetiro") +
				"," + Motor.CrearParam(dcIns2, "Usuario") +
				"," + Motor.CrearParam(dcIns2, "FechaModificacion", DbType.Date) +
				"," + Motor.CrearParam(dcIns2, "Porcentaje") +
				"," + Motor.CrearParam(dcIns2, "Valor") +
				"," + Motor.CrearParam(dcIns2, "AumentoTipo") +
				"," + Motor.CrearParam(dcIns2, "NumVinculacion") +
				"," + Motor.CrearParam(dcIns2, "AccionTipo") +
				"," + Motor.CrearParam(dcIns2, "VinculacionDet") + ")";
			//Actualizaciones
			dcUpd.CommandText = "UPDATE Pensionado_tpp " +
			"SET NumVinculacion = " + Motor.CrearParam(dcUpd, "NumVinculacion") +
			",CodPensionTipo = " + Motor.CrearParam(dcUpd, "CodPensionTipo") +
			",CodPensionadoTipo = " + Motor.CrearParam(dcUpd, "CodPensionadoTipo") +
			",EsCompartida = " + Motor.CrearParam(dcUpd, "EsCompartida") +
			",CodCausante = " + Motor.CrearParam(dcUpd, "CodCausante") +
			",CodActoAdministrativo = " + Motor.CrearParam(dcUpd, "CodActoAdministrativo") +
			",FechaActoAdministrativo = " + Motor.CrearParam(dcUpd, "FechaActoAdministrativo") +
			",NumActoAdministrativo = " + Motor.CrearParam(dcUpd, "NumActoAdministrativo") +
			",PORCENTAJE = " + Motor.CrearParam(dcUpd, "Porcentaje") +
			",VALORMESADAINICIAL = " + Motor.CrearParam(dcUpd, "VALORMESADAINICIAL") +
			",VALORINICIAL = " + Motor.CrearParam(dcUpd, "VALORINICIAL") +
			",VALORACTUAL = " + Motor.CrearParam(dcUpd, "VALORACTUAL") +
			",FECHASTATUS = " + Motor.CrearParam(dcUpd, "FECHASTATUS") +
			",RESOLUCION = " + Motor.CrearParam(dcUpd, "RESOLUCION") +
			",FECHAEFECTIVIDAD = " + Motor.CrearParam(dcUpd, "FECHAEFECTIVIDAD") +
			",FECHAININOV = " + Motor.CrearParam(dcUpd, "FECHAININOV") +
			" WHERE  CodEmpleado = " + Motor.CrearParam(dcUpd, "CodEmpleado") +
			" AND NumVinculacion = " + Motor.NombreParam("NumVinculacion");
			// The WHERE clause uses NombreParam for NUMVINCULACION, VINCULACIONDET, VALORANTERIOR
			// and ACCIONTIPO, naming placeholders already created in the SET list. So each of
			// those single bound values both sets the column and selects the row: only a row whose
			// current ValorAnterior and AccionTipo equal the passed values is updated. The
			// Pensionado_tpp update just above does the same with NumVinculacion.
			dcUpd2.CommandText = "UPDATE AUMENTOMESADA_TPP SET CODEMPLEADO = " + Motor.CrearParam(dcUpd2, "CODEMPLEADO") + ",FECHA = " + Motor.CrearParam(dcUpd2, "FECHA") + ",PERIODO = " + Motor.CrearParam(dcUpd2, "PERIODO") + ",Año = " + Motor.CrearParam(dcUpd2, "Año") + ",VALORANTERIOR = " + Motor.CrearParam(dcUpd2, "VALORANTERIOR") + ",VALORACTUAL = " + Motor.CrearParam(dcUpd2, "VALORACTUAL") + ",OBSERVACION = " + Motor.CrearParam(dcUpd2, "OBSERVACION") + ",FECHARETIRO = " + Motor.CrearParam(dcUpd2, "FECHARETIRO") + ",DIASRETIRO = " + Motor.CrearParam(dcUpd2, "DIASRETIRO") + ",USUARIO = " + Motor.CrearParam(dcUpd2, "USUARIO") + ",FECHAMODIFICACION = " + Motor.CrearParam(dcUpd2, "FECHAMODIFICACION") + ",PORCENTAJE = " + Motor.CrearParam(dcUpd2, "PORCENTAJE") + ",VALOR = " + Motor.CrearParam(dcUpd2, "VALOR") + ",AUMENTOTIPO = " + Motor.CrearParam(dcUpd2, "AUMENTOTIPO") + ",NUMVINCULACION = " + Motor.CrearParam(dcUpd2, "NUMVINCULACION") + ",ACCIONTIPO = " + Motor.CrearParam(dcUpd2, "ACCIONTIPO") + ",VINCULACIONDET = " + Motor.CrearParam(dcUpd2, "VINCULACIONDET") + " WHERE  CODEMPLEADO = " + Motor.CrearParam(dcUpd2, "CODEMPLEADO") + " AND NUMVINCULACION = " + Motor.NombreParam("NUMVINCULACION") + " AND VINCULACIONDET= " + Motor.NombreParam("VINCULACIONDET") + " AND VALORANTERIOR= " + Motor.NombreParam("VALORANTERIOR") + " AND ACCIONTIPO= " + Motor.NombreParam("ACCIONTIPO");
			// Changes only BASICO on the VINCULACIONDET_TPP row identified by employee, pension
			// number and start date.
			dcUpd3.CommandText = "UPDATE VINCULACIONDET_TPP " +
			"SET BASICO = " + Motor.CrearParam(dcUpd3, "BASICO") +
			" WHERE  CODEMPLEADO = " + Motor.CrearParam(dcUpd3, "CODEMPLEADO") +
			" AND NUMVINCULACION = " + Motor.CrearParam(dcUpd3, "NUMVINCULACION") +
			" AND FECHAINI = " + Motor.CrearParam(dcUpd3, "FECHAINI");
			// Narrow update of VALORACTUAL alone, keyed by employee and pension number, for
			// callers that change only the current value.
			dcUpd4.CommandText = "UPDATE PENSIONADO_TPP " +
			"SET  VALORACTUAL = " + Motor.CrearParam(dcUpd4, "VALORACTUAL") +
			" WHERE  CODEMPLEADO = " + Motor.CrearParam(dcUpd4, "CODEMPLEADO") +
			" AND NUMVINCULACION = " + Motor.CrearParam(dcUpd4, "NUMVINCULACION");
			//Borrar
			dcDel.CommandText = "DELETE Pensionado_tpp WHERE  NumVinculacion = " + Motor.CrearParam(dcDel, "NumVinculacion"); 
			// Removes only the AUMENTOMESADA_TPP rows of one employee and pension that have the
			// given ACCIONTIPO; rows with another action type stay.
			dcDel2.CommandText =
				"DELETE AUMENTOMESADA_TPP WHERE  CODEMPLEADO = " + Motor.CrearParam(dcDel2, "CodEmpleado") +
				" AND NUMVINCULACION = " + Motor.CrearParam(dcDel2, "NumVinculacion") +
				" AND ACCIONTIPO = " + Motor.CrearParam(dcDel2, "ACCIONTIPO"); 
			//Seleccionar
			dcSel.CommandText = "SELECT CodEmpleado, NumVinculacion, CodPensionTipo, CodPensionadoTipo, EsCompartida, CodCausante, CodActoAdministrativo, FechaActoAdministrativo, NumActoAdministrativo, Porcentaje, ValorMesadaInicial,ValorInicial, ValorActual, FechaStatus, Resolucion, FechaEfectividad, FechaIniNov "+
			"FROM Pensionado_TPP "+
			"WHERE  NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion"); 
			// dcSel1 returns every pension of an employee, while dcSel3 narrows to one pension.
			// Both return fewer columns than dcSel, without Porcentaje, ValorInicial, ValorActual
			// or the status and date columns.
			dcSel1.CommandText = "SELECT CodEmpleado, NumVinculacion, CodPensionTipo, CodPensionadoTipo, EsCompartida, CodCausante, CodActoAdministrativo, FechaActoAdministrativo, NumActoAdministrativo, ValorMesadaInicial "+
			"FROM Pensionado_TPP "+
			"WHERE  CodEmpleado = " + Motor.CrearParam(dcSel1, "CodEmpleado"); 
			dcSel3.CommandText = "SELECT CodEmpleado, NumVinculacion, CodPensionTipo, CodPensionadoTipo, EsCompartida, CodCausante, CodActoAdministrativo, FechaActoAdministrativo, NumActoAdministrativo, ValorMesadaInicial "+
			"FROM Pensionado_TPP "+
			"WHERE  CodEmpleado = " + Motor.CrearParam(dcSel3, "CodEmpleado") +
			" AND NumVinculacion = " + Motor.CrearParam(dcSel3, "NumVinculacion");	
			// Loads all increase rows of one employee and pension; SeleccionarAumento feeds it
			// into the audit dataset.
			dcSel4.CommandText = "SELECT CodEmpleado, Fecha, Periodo, Año, ValorAnterior, ValorActual, Observacion, FechaRetiro, DiasRetiro, Usuario, FechaModificacion, Porcentaje, Valor, AumentoTipo, NumVinculacion, AccionTipo, VinculacionDet " +
			"FROM AUMENTOMESADA_TPP " +
			"WHERE  CodEmpleado = " + Motor.CrearParam(dcSel4, "CodEmpleado") +
			" AND NumVinculacion = " + Motor.CrearParam(dcSel4, "NumVinculacion");
		}

		/// <summary>
		/// Objects are disposed only when disposing is true, but the references are set to null in
		/// both cases before the base class finishes its own disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				dsPensionado.Dispose();
				cnBD.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcUpd2.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			dsPensionado = null;
			cnBD = null;
			dcIns = null;
			dcUpd = null;
			dcUpd2 = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Binds all seventeen values, runs the insert, and then calls Seleccionar(NumVinculacion,
		/// true) so that the Pensionado_TPP table of the audit dataset can be serialized. An insert
		/// has no before image, so Pista receives a single snapshot with action "I". The permission
		/// check comes first, before anything is bound or executed.
		/// </summary>
		public void Insertar(decimal CodEmpleado, decimal NumVinculacion, decimal CodPensionTipo, decimal CodPensionadoTipo, string EsCompartida, object CodCausante, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, string Porcentaje, object ValorMesadaInicial, object ValorInicial, object ValorActual, object FechaStatus, object Resolucion, object FechaEfectividad, object FechaIniNovedad)
		{
			Motor.Seguridad.Permiso("Pensionado", "I");
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcIns, "CodPensionTipo", CodPensionTipo);
			Motor.ValorParam(dcIns, "CodPensionadoTipo", CodPensionadoTipo);
			Motor.ValorParam(dcIns, "EsCompartida", EsCompartida);
			Motor.ValorParam(dcIns, "CodCausante", CodCausante);
			Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
			Motor.ValorParam(dcIns, "NumActoAdministrativo", NumeroActoAdministrativo);
			Motor.ValorParam(dcIns, "Porcentaje", Porcentaje);
			Motor.ValorParam(dcIns, "VALORMESADAINICIAL", ValorMesadaInicial);
			Motor.ValorParam(dcIns, "VALORINICIAL", ValorInicial);
			Motor.ValorParam(dcIns, "VALORACTUAL", ValorActual);
			Motor.ValorParam(dcIns, "FECHASTATUS", FechaStatus);
			Motor.ValorParam(dcIns, "RESOLUCION", Resolucion);
			Motor.ValorParam(dcIns, "FECHAEFECTIVIDAD", FechaEfectividad);
			Motor.ValorParam(dcIns, "FECHAININOV", FechaIniNovedad);
			Motor.EjecutarNoQuery(dcIns);
			// The reload must follow EjecutarNoQuery so that the serialized snapshot can include
			// the newly inserted row.
			Seleccionar(NumVinculacion, true);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);		
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "I", pista);
		}

		/// <summary>
		/// Inserts one AUMENTOMESADA_TPP row and logs it as an update ("U") of Pensionado. The
		/// increase rows after the insert are passed first, followed by a snapshot of the
		/// Pensionado_TPP audit table as it stood before the call.
		/// </summary>
		public void InsertarAumento(decimal CodEmpleado, object Fecha, object Periodo, object anio, decimal ValorAnterior, decimal ValorActual, object Observacion, object FechaRetiro, object DiasRetiro, string Usuario, object FechaModificacion, decimal Porcentaje, object Valor, object AumentoTipo, object NumVinculacion, object AccionTipo, object VinculacionDet)
		{
			Motor.Seguridad.Permiso("AumentoMesada", "I");
			Motor.ValorParam(dcIns2, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns2, "Fecha", Fecha);
			Motor.ValorParam(dcIns2, "Periodo", Periodo);
			Motor.ValorParam(dcIns2, "Año", anio);
			Motor.ValorParam(dcIns2, "ValorAnterior", ValorAnterior);
			Motor.ValorParam(dcIns2, "ValorActual", ValorActual);
			Motor.ValorParam(dcIns2, "Observacion", Observacion);
			Motor.ValorParam(dcIns2, "FechaRetiro", FechaRetiro);
			Motor.ValorParam(dcIns2, "DiasRetiro", DiasRetiro);
			Motor.ValorParam(dcIns2, "Usuario", Usuario);
			Motor.ValorParam(dcIns2, "FechaModificacion", FechaModificacion);
			Motor.ValorParam(dcIns2, "Porcentaje", Porcentaje);
			Motor.ValorParam(dcIns2, "Valor", Valor);
			Motor.ValorParam(dcIns2, "AumentoTipo", AumentoTipo);
			Motor.ValorParam(dcIns2, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcIns2, "AccionTipo", AccionTipo);
			Motor.ValorParam(dcIns2, "VinculacionDet", VinculacionDet);
			// This snapshot is taken from whatever the Pensionado_TPP audit table already holds;
			// nothing is reloaded before it.
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			Motor.EjecutarNoQuery(dcIns2);
			// If SeleccionarAumento skips loading (Oracle with an open transaction), pista2
			// serializes whatever the increase table held from an earlier load.
			SeleccionarAumento(CodEmpleado, NumVinculacion);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["AumentoMesada_tpp"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "U", pista2, pista);
		}

		/// <summary>
		/// Order matters here: load and serialize the increase rows, run the update, then load and
		/// serialize again. Pista receives the after image first and the before image second.
		/// Reversing the first load and EjecutarNoQuery would make both snapshots show the new
		/// values.
		/// </summary>
		public void ActualizarAumentoNovedad(decimal CodEmpleado, object Fecha, object Periodo, object anio, decimal ValorAnterior, decimal ValorActual, object Observacion, object FechaRetiro, object DiasRetiro, string Usuario, object FechaModificacion, decimal Porcentaje, object Valor, object AumentoTipo, object NumVinculacion, object AccionTipo, object VinculacionDet)
		{
			Motor.Seguridad.Permiso("AumentoMesada", "U");
			Motor.ValorParam(dcUpd2, "CODEMPLEADO", CodEmpleado);
			Motor.ValorParam(dcUpd2, "FECHA", Fecha);
			Motor.ValorParam(dcUpd2, "PERIODO", Periodo);
			Motor.ValorParam(dcUpd2, "AÑO", anio);
			Motor.ValorParam(dcUpd2, "VALORANTERIOR", ValorAnterior);
			Motor.ValorParam(dcUpd2, "VALORACTUAL", ValorActual);
			Motor.ValorParam(dcUpd2, "OBSERVACION", Observacion);
			Motor.ValorParam(dcUpd2, "FECHARETIRO", FechaRetiro);
			Motor.ValorParam(dcUpd2, "DIASRETIRO", DiasRetiro);
			Motor.ValorParam(dcUpd2, "USUARIO", Usuario);
			Motor.ValorParam(dcUpd2, "FECHAMODIFICACION", FechaModificacion);
			Motor.ValorParam(dcUpd2, "PORCENTAJE", Porcentaje);
			Motor.ValorParam(dcUpd2, "VALOR", Valor);
			Motor.ValorParam(dcUpd2, "AUMENTOTIPO", AumentoTipo);
			Motor.ValorParam(dcUpd2, "NUMVINCULACION", NumVinculacion);
			Motor.ValorParam(dcUpd2, "ACCIONTIPO", AccionTipo);
			Motor.ValorParam(dcUpd2, "VINCULACIONDET", VinculacionDet);			
			// The update parameters are already bound on dcUpd2; SeleccionarAumento uses dcSel4
			// and daDatos3, so reloading here leaves those bound values untouched.
			SeleccionarAumento(CodEmpleado, NumVinculacion);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["AumentoMesada_tpp"]);
			Motor.EjecutarNoQuery(dcUpd2);
			SeleccionarAumento(CodEmpleado, NumVinculacion);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["AumentoMesada_tpp"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "U", pista2, pista);
		}

		/// <summary>
		/// Follows the before/after pattern: bind, reload and serialize Pensionado_TPP, execute,
		/// then reload and serialize again. Because NumVinculacion both sets and matches the
		/// column, this method cannot move a pension to another number.
		/// </summary>
		public void Actualizar(decimal CodEmpleado, decimal NumVinculacion, decimal CodPensionTipo, decimal CodPensionadoTipo, string EsCompartida, object CodCausante, object CodActoAdministrativo, object FechaActoAdministrativo, object NumActoAdministrativo, string Porcentaje, object ValorMesadaInicial, object ValorInicial, object ValorActual, object FechaStatus, object Resolucion, object FechaEfectividad, object FechaIniNovedad)
		{
			Motor.Seguridad.Permiso("Pensionado", "U");
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcUpd, "CodPensionTipo", CodPensionTipo);
			Motor.ValorParam(dcUpd, "CodPensionadoTipo", CodPensionadoTipo);
			Motor.ValorParam(dcUpd, "EsCompartida", EsCompartida);
			Motor.ValorParam(dcUpd, "CodCausante", CodCausante);
			Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
			Motor.ValorParam(dcUpd, "NumActoAdministrativo", NumActoAdministrativo);
			Motor.ValorParam(dcUpd, "Porcentaje", Porcentaje);
			Motor.ValorParam(dcUpd, "VALORMESADAINICIAL", ValorMesadaInicial);
			Motor.ValorParam(dcUpd, "VALORINICIAL", ValorInicial);
			Motor.ValorParam(dcUpd, "VALORACTUAL", ValorActual);
			Motor.ValorParam(dcUpd, "FECHASTATUS", FechaStatus);
			Motor.ValorParam(dcUpd, "RESOLUCION", Resolucion);
			Motor.ValorParam(dcUpd, "FECHAEFECTIVIDAD", FechaEfectividad);
			Motor.ValorParam(dcUpd, "FECHAININOV", FechaIniNovedad);
			Seleccionar(NumVinculacion, true);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			// The before snapshot is serialized into pista before this executes; pista2 after it.
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(NumVinculacion, true);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "U", pista2, pista);
		}

		/// <summary>
		/// Updates BASICO on a VINCULACIONDET_TPP row. The audit snapshots are read from the
		/// VinculacionDet_TPP table of the audit dataset, around calls to
		/// Seleccionar(NumVinculacion, true).
		/// </summary>
		public void ActualizarCompartida(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaIni, decimal Basico)
		{
			Motor.Seguridad.Permiso("Pensionado", "U");
			Motor.ValorParam(dcUpd3, "BASICO", Basico);
			Motor.ValorParam(dcUpd3, "CODEMPLEADO", CodEmpleado);
			Motor.ValorParam(dcUpd3, "NUMVINCULACION", NumVinculacion);
			Motor.ValorParam(dcUpd3, "FECHAINI", FechaIni);
			Seleccionar(NumVinculacion, true);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["VinculacionDet_TPP"]);
			Motor.EjecutarNoQuery(dcUpd3);
			Seleccionar(NumVinculacion, true);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["VinculacionDet_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "U", pista2, pista);
		}

		/// <summary>
		/// Same before/after audit sequence as Actualizar, but it changes only VALORACTUAL through
		/// dcUpd4.
		/// </summary>
		public void ActualizarPensionadoValorActual(decimal CodEmpleado, decimal NumVinculacion, decimal ValorActual)
		{
			Motor.Seguridad.Permiso("Pensionado", "U");
			Motor.ValorParam(dcUpd4, "VALORACTUAL", ValorActual);
			Motor.ValorParam(dcUpd4, "CODEMPLEADO", CodEmpleado);
			Motor.ValorParam(dcUpd4, "NUMVINCULACION", NumVinculacion);
			Seleccionar(NumVinculacion, true);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			Motor.EjecutarNoQuery(dcUpd4);
			Seleccionar(NumVinculacion, true);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "U", pista2, pista);
		}

		/// <summary>
		/// Deletes by NumVinculacion alone, so every Pensionado_tpp row carrying that number is
		/// removed, whichever employee it belongs to.
		/// </summary>
		public void Borrar(decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("Pensionado", "D");
			Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
			// The snapshot has to be taken before the delete, because afterwards there is nothing
			// left to serialize.
			Seleccionar(NumVinculacion, true);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["Pensionado_TPP"]);
			Motor.EjecutarNoQuery(dcDel);
			// The audit key here is NumVinculacion rather than an employee code. The after slot is
			// an empty string, because the rows no longer exist.
			Motor.Auditoria.Pista(NumVinculacion, "PP", "Pensionado", "D", "", pista);
		}

		/// <summary>
		/// Deletes the increase rows of one action type and logs "D", with the remaining rows as
		/// the after image and the full prior set as the before image. Permission is checked
		/// against "Pensionado", not "AumentoMesada".
		/// </summary>
		public void EraseAumentoMesada(decimal CodEmpleado, decimal NumVinculacion, string AccionTipo)
		{
			Motor.Seguridad.Permiso("Pensionado", "D");
			Motor.ValorParam(dcDel2, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel2, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcDel2, "ACCIONTIPO", AccionTipo);
			SeleccionarAumento(CodEmpleado, NumVinculacion);
			string pista = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["AumentoMesada_tpp"]);
			Motor.EjecutarNoQuery(dcDel2);
			SeleccionarAumento(CodEmpleado, NumVinculacion);
			string pista2 = Motor.Auditoria.SerializarJson(dsPensionadoAuditoria.Tables["AumentoMesada_tpp"]);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "Pensionado", "D", pista2, pista);
		}

		/// <summary>
		/// Loads the increase rows of one pension into the audit dataset, under the same
		/// condition as Seleccionar(NumVinculacion, true).
		/// </summary>
		private void SeleccionarAumento(decimal CodEmpleado, object NumVinculacion)
		{
			// Loading is skipped only when the provider is OracleClient and a transaction is
			// active; any other provider, or Oracle without a transaction, loads. For example,
			// under Oracle inside a transaction the AumentoMesada_tpp table keeps its previous
			// contents.
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || !Motor.TransaccionActiva)
			{
				Motor.ValorParam(dcSel4, "CodEmpleado", CodEmpleado);
				Motor.ValorParam(dcSel4, "NumVinculacion", NumVinculacion);
				Motor.CargarDatos(dsPensionadoAuditoria, daDatos3, "AumentoMesada_tpp");
			}
		}

		/// <summary>
		/// Public read by pension number. It fills dsPensionado through dcSel with the full column
		/// list, then logs a select ("S") whose snapshot is the loaded table.
		/// </summary>
		public void Seleccionar(decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("Pensionado", "S");
			Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
			Motor.CargarDatos(dsPensionado, daDatos, "Pensionado_TPP");
			string pista = Motor.Auditoria.SerializarJson(dsPensionado.Tables["Pensionado_TPP"]);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "Pensionado", "S", pista);
		}

		/// <summary>
		/// Fills dsPensionado with all pensions of one employee, using the shorter dcSel1 column
		/// list; the audit key is the employee code.
		/// </summary>
		public void SeleccionarXEmpleado(decimal CodEmpleado)
		{
			Motor.Seguridad.Permiso("Pensionado", "S");
			Motor.ValorParam(dcSel1, "CodEmpleado", CodEmpleado);
			Motor.CargarDatos(dsPensionado, daDatos1, "Pensionado_TPP");
			string pista = Motor.Auditoria.SerializarJson(dsPensionado.Tables["Pensionado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "S", pista);
		}

		/// <summary>
		/// Same as SeleccionarXEmpleado, but restricted to one pension number through dcSel3.
		/// </summary>
		public void SeleccionarXVinculacion(decimal CodEmpleado, decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("Pensionado", "S");
			Motor.ValorParam(dcSel3, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel3, "NumVinculacion", NumVinculacion);
			Motor.CargarDatos(dsPensionado, daDatos2, "Pensionado_TPP");
			string pista = Motor.Auditoria.SerializarJson(dsPensionado.Tables["Pensionado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "Pensionado", "S", pista);			
		}

		/// <summary>
		/// Unlike the methods above, this and the following lookups neither check a permission nor
		/// write an audit entry. They embed the numbers into the SQL text with Motor.Sql.Numero,
		/// and NumVinculacion defaults to 0 when omitted.
		/// </summary>
		public string SeleccionarMesadaXEmpleado(decimal CodEmpleado, decimal NumVinculacion = 0)
		{
			string mensaje = string.Empty;
			string sql = string.Empty;
			sql = "SELECT ValorMesadaInicial FROM Pensionado_TPP WHERE  CodEmpleado = " + Motor.Sql.Numero(CodEmpleado) + " and NumVinculacion = " + Motor.Sql.Numero(NumVinculacion);
			// The scalar is converted with ToString, so the numeric ValorMesadaInicial is returned
			// as text.
			mensaje = Motor.LeerEscalar(sql, string.Empty).ToString();
			return mensaje;
		}

		/// <summary>
		/// Returns the ValorActual of the most recent increase row for the pension, or "0" when
		/// that value is negative.
		/// </summary>
		public string SeleccionarMesadaActualEmpleado(decimal CodEmpleado, decimal NumVinculacion= 0)
		{
			string mensaje = string.Empty;
			string sql = string.Empty;
            // The action type is chosen per pension: 'R' when ESCOMPARTIDA is 'S', otherwise 'I'.
            // The subquery keeps only the row with the latest FECHA for that employee, pension and
            // action type; rows tied on that date can all match.
            sql = " SELECT A.VALORACTUAl FROM AUMENTOMESADA_TPP A INNER JOIN PENSIONADO_TPP P ON P.CODEMPLEADO = A.CODEMPLEADO AND P.NUMVINCULACION = A.NUMVINCULACION " +
              " WHERE A.CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND A.NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion) +
              " AND A.ACCIONTIPO = CASE WHEN P.ESCOMPARTIDA = 'S' THEN 'R' ELSE 'I' END " +
              " AND A.FECHA = (SELECT MAX(B.FECHA) FROM AUMENTOMESADA_TPP B WHERE B.CODEMPLEADO = A.CODEMPLEADO AND B.NUMVINCULACION = A.NUMVINCULACION AND B.ACCIONTIPO = A.ACCIONTIPO)";
            mensaje = Motor.LeerEscalar(sql, string.Empty).ToString();
            // If the scalar text is not a valid number, decimal.Parse throws. For example,
            // "-15000" returns "0" and "1250000" is returned unchanged.
            return decimal.Parse(mensaje.ToString()) < 0 ? "0" : mensaje;
		}

		/// <summary>
		/// Returns the literal 'X' from the query when a Pensionado_TPP row matches both employee
		/// and pension number.
		/// </summary>
		public string ExistePensionado(decimal CodEmpleado,decimal NumVinculacion)
		{
			string mensaje = string.Empty;
			string sql = string.Empty;
			sql = "SELECT 'X' FROM Pensionado_TPP WHERE  CodEmpleado = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion);
			mensaje = Motor.LeerEscalar(sql, string.Empty).ToString();
			return mensaje;
		}

		/// <summary>
		/// Counts the increase rows of one employee and pension; true when at least one exists.
		/// </summary>
		public bool ExistenRegistrosMesada(decimal CodEmpleado, decimal NumVinculacion)
		{
			int Registros = 0;
			string sql = string.Empty;
			sql = "SELECT count(CodEmpleado) FROM AUMENTOMESADA_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion);
			Registros = int.Parse(Motor.LeerEscalar(sql, 0).ToString());
			return Registros > 0;
		}

		/// <summary>
		/// count(FECHAININOV) counts only non-null values, so the result is true only when a
		/// matching row actually has a FECHAININOV set, not merely when the row exists.
		/// </summary>
		public bool ExisteFechainiNovedad(decimal CodEmpleado, decimal NumVinculacion)
		{
			int Registros = 0;
			string sql = string.Empty;
			sql = "SELECT count(FECHAININOV) FROM PENSIONADO_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION = " + Motor.Sql.Numero(NumVinculacion);
			Registros = int.Parse(Motor.LeerEscalar(sql, 0).ToString());
			return Registros > 0;
		}

		/// <summary>
		/// Reads PROCESOINCREMENTO from VINCULACION_TPP for the employee and pension, returned as
		/// text.
		/// </summary>
		public string SeleccionarIncrementoTipo(decimal CodEmpleado, decimal NumVinculacion)
		{
			string IncrementoTipo = string.Empty;
			string sql = string.Empty;
			sql = "SELECT PROCESOINCREMENTO FROM VINCULACION_TPP WHERE  CODEMPLEADO = " + Motor.Sql.Numero(CodEmpleado) + " AND NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
			IncrementoTipo = Motor.LeerEscalar(sql, string.Empty).ToString();
			return IncrementoTipo;
		}

		/// <summary>
		/// Looks up ESCOMPARTIDA by pension number alone, without an employee code, and returns it
		/// as text. The same column decides between 'R' and 'I' rows in
		/// SeleccionarMesadaActualEmpleado.
		/// </summary>
		public string EsCompartida(decimal NumVinculacion)
		{
			string esComp = string.Empty;
			string sql = string.Empty;
			sql = "SELECT ESCOMPARTIDA FROM PENSIONADO_TPP WHERE  NUMVINCULACION =" + Motor.Sql.Numero(NumVinculacion);
			esComp = Motor.LeerEscalar(sql, string.Empty).ToString();
			return esComp;
		}
    }
}
