/*
 * Reads and writes rows of INVENFERMEDADLABORAL_TSS, keyed by CODREGISTRO, and the child rows that
 * point to one of them through CODINVESTIGACION, all through the Motor database layer. The main
 * table uses insert, update, delete and select commands whose SQL is fixed in the constructor;
 * each call only binds new values to them. The child tables instead rebuild their SQL on each
 * call, on two shared commands: dcInsDatos for writes and dcSelFechas for reads. Writes check
 * permission, send the SQL, then record an audit entry. Loads check permission and fill a named
 * table of dsPrincipal, which the DataSource properties return.
 */
using System;
using System.Linq;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// BD para la entidad InvestigacionEnfermedadLaboral  
	/// </summary>
	public class InvestigacionEnfermedadLaboralBD : BaseBD
	{
		//Contiene el Dataset Tipado
		private InvestigacionEnfermedadLaboralDs dsPrincipal;

		// Comandos para la inserción y modificación en la base de datos
		private IDbCommand dcIns;
        /// <summary>
        /// Shared by every child-table insert and delete. Each of those methods clears its
        /// parameters and replaces its SQL before running it, so two of them must not run on this
        /// instance at the same time.
        /// </summary>
        private IDbCommand dcInsDatos;
		/// <summary>
		/// Update, delete and select commands for the main table. Their SQL and parameter names are
		/// fixed in the constructor, and only the bound values change between calls.
		/// </summary>
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
        /// <summary>
        /// Shared by every child-table load. daDatosFecha is built over this command, so the
        /// adapter runs whatever SQL and parameters were last put here when CargarDatos is called
        /// with it.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;

        /// <summary>
        /// One connection, created from Motor, is passed to every command built in the constructor
        /// and to each filter command from CargarFiltro, so all of them run on the same connection
        /// object.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel. Seleccionar fills the main table through it.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter over dcSelFechas. Every child load uses it to fill its own table in dsPrincipal.
        /// </summary>
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;
        /// <summary>
        /// Public DataSet read by DataSourceFiltro. This class creates no value for it, so that
        /// property sees only a dataset assigned from outside.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Builds the shared connection, the commands and the adapters, plus the fixed SQL of the
        /// main table. For each column, the two-argument Motor.CrearParam adds a parameter of that
        /// name to the command and returns the placeholder spliced into the SQL. The SQL text and
        /// the parameter list are therefore built in one pass and stay in step.
        /// </summary>
        public InvestigacionEnfermedadLaboralBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			// Typed dataset that receives every table this class loads. The DataSource properties
			// read from it.
			dsPrincipal = new InvestigacionEnfermedadLaboralDs();

            // The connection is created first because every CrearCommand call below takes it as an
            // argument.
            cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            // Each adapter wraps one select command and runs that command's current text. Changing
            // dcSelFechas.CommandText later therefore changes what daDatosFecha loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // The column list and the placeholder list are written in the same order. A new column
            // needs an entry at the same position in both, and a ValorParam call in Insertar with
            // the same parameter name, because values are bound by name.
            dcIns.CommandText = @"Insert into INVENFERMEDADLABORAL_TSS(CODREGISTRO, Seccional, FechaInvestigacion, NombreEmpresa, NITEmpresa, ActividadEconomica, CodigoCIIU, DireccionEmpresa, TelefonoEmpresa, CodCiudadEmpresa, CodEmpleado, JornadaTrabajo, TipoVinculacion, CodCiudad, CodEdificio, OtraEnfermedad, CualOtraEnfermedad, CodFondoTipoPrimera, CodFondoPrimera, ExpedienteCalificaPrimera, FechaCalificaPrimera, CodFondoTipoSegunda, CodFondoSegunda, ExpedienteCalificaSegunda, FechaCalificaSegunda, CalificaJuntaRgional, JuntaRegional, ExpedienteJuntaRegional, FechaJuntaRegional, CalificaJuntaNacional, ExpedienteJuntaNacional, FechaJuntaNacional, CodFondoTipoDefinitiva, CodFondoDefinitiva, FechaDefinitiva, FechaEstructuracion, CodFondoTipoPrimeraPCL, CodFondoPrimeraPCL, FechaCalificaPrimeraPCL, CalificaJuntaRgionalPCL, JuntaRegionalPCL, ExpedienteJuntaRegionalPCL, FechaJuntaRegionalPCL, CalificaJuntaNacionalPCL, ExpedienteJuntaNacionalPCL, FechaJuntaNacionalPCL, CodFondoTipoDefinitivaPCL, CodFondoDefinitivaPCL, PCLDefinitivo, FechaPCLDefinitivo, FechaUltimaEvaluacion, PuntajeE3, ControlEspecificoE3, EfectividadControlE3, Observacion, IdentificacionResponsabelSGSST, IdentificacionRepresentante, GeneraAccion, DireccionDespacho, TelefonoDespacho, ENFERMEDADHER, ARLCALIFICA) values(" + Motor.CrearParam(dcIns,"CODREGISTRO")+"," + Motor.CrearParam(dcIns,"Seccional")+"," + Motor.CrearParam(dcIns,"FechaInvestigacion")+"," + Motor.CrearParam(dcIns,"NombreEmpresa")+"," + Motor.CrearParam(dcIns,"NITEmpresa")+"," + Motor.CrearParam(dcIns,"ActividadEconomica")+"," + Motor.CrearParam(dcIns,"CodigoCIIU")+"," + Motor.CrearParam(dcIns,"DireccionEmpresa")+"," + Motor.CrearParam(dcIns,"TelefonoEmpresa")+"," + Motor.CrearParam(dcIns,"CodCiudadEmpresa")+"," + Motor.CrearParam(dcIns,"CodEmpleado")+"," + Motor.CrearParam(dcIns,"JornadaTrabajo")+"," + Motor.CrearParam(dcIns,"TipoVinculacion")+"," + Motor.CrearParam(dcIns,"CodCiudad")+"," + Motor.CrearParam(dcIns,"CodEdificio")+"," + Motor.CrearParam(dcIns,"OtraEnfermedad")+"," + Motor.CrearParam(dcIns,"CualOtraEnfermedad")+"," + Motor.CrearParam(dcIns,"CodFondoTipoPrimera")+"," + Motor.CrearParam(dcIns,"CodFondoPrimera")+"," + Motor.CrearParam(dcIns,"ExpedienteCalificaPrimera")+"," + Motor.CrearParam(dcIns,"FechaCalificaPrimera")+"," + Motor.CrearParam(dcIns,"CodFondoTipoSegunda")+"," + Motor.CrearParam(dcIns,"CodFondoSegunda")+"," + Motor.CrearParam(dcIns,"ExpedienteCalificaSegunda")+"," + Motor.CrearParam(dcIns,"FechaCalificaSegunda")+"," + Motor.CrearParam(dcIns,"CalificaJuntaRgional")+"," + Motor.CrearParam(dcIns,"JuntaRegional")+"," + Motor.CrearParam(dcIns,"ExpedienteJuntaRegional")+"," + Motor.CrearParam(dcIns,"FechaJuntaRegional")+"," + Motor.CrearParam(dcIns,"CalificaJuntaNacional")+"," + Motor.CrearParam(dcIns,"ExpedienteJuntaNacional")+"," + Motor.CrearParam(dcIns,"FechaJuntaNacional")+"," + Motor.CrearParam(dcIns,"CodFondoTipoDefinitiva")+"," + Motor.CrearParam(dcIns,"CodFondoDefinitiva")+"," + Motor.CrearParam(dcIns,"FechaDefinitiva")+"," + Motor.CrearParam(dcIns,"FechaEstructuracion")+"," + Motor.CrearParam(dcIns,"CodFondoTipoPrimeraPCL")+"," + Motor.CrearParam(dcIns,"CodFondoPrimeraPCL")+"," + Motor.CrearParam(dcIns,"FechaCalificaPrimeraPCL")+"," + Motor.CrearParam(dcIns,"CalificaJuntaRgionalPCL")+"," + Motor.CrearParam(dcIns,"JuntaRegionalPCL")+"," + Motor.CrearParam(dcIns,"ExpedienteJuntaRegionalPCL")+"," + Motor.CrearParam(dcIns,"FechaJuntaRegionalPCL")+"," + Motor.CrearParam(dcIns,"CalificaJuntaNacionalPCL")+"," + Motor.CrearParam(dcIns,"ExpedienteJuntaNacionalPCL")+"," + Motor.CrearParam(dcIns,"FechaJuntaNacionalPCL")+"," + Motor.CrearParam(dcIns,"CodFondoTipoDefinitivaPCL")+"," + Motor.CrearParam(dcIns,"CodFondoDefinitivaPCL")+"," + Motor.CrearParam(dcIns,"PCLDefinitivo")+"," + Motor.CrearParam(dcIns,"FechaPCLDefinitivo")+"," + Motor.CrearParam(dcIns,"FechaUltimaEvaluacion")+"," + Motor.CrearParam(dcIns,"PuntajeE3")+"," + Motor.CrearParam(dcIns,"ControlEspecificoE3")+"," + Motor.CrearParam(dcIns,"EfectividadControlE3")+"," + Motor.CrearParam(dcIns,"Observacion")+"," + Motor.CrearParam(dcIns,"IdentificacionResponsabelSGSST")+"," + Motor.CrearParam(dcIns,"IdentificacionRepresentante")+"," + Motor.CrearParam(dcIns,"GeneraAccion")+"," + Motor.CrearParam(dcIns,"DireccionDespacho")+"," + Motor.CrearParam(dcIns,"TelefonoDespacho") + "," + Motor.CrearParam(dcIns, "ENFERMEDADHER") + "," + Motor.CrearParam(dcIns, "ARLCALIFICA") + ")";

			// Sets every column except CODREGISTRO, which appears only in the WHERE clause. An
			// update therefore overwrites the whole row with the values passed to Actualizar,
			// including fields the caller did not mean to change.
			dcUpd.CommandText = @"Update INVENFERMEDADLABORAL_TSS set Seccional=" + Motor.CrearParam(dcUpd,"Seccional")+", FechaInvestigacion=" + Motor.CrearParam(dcUpd,"FechaInvestigacion")+", NombreEmpresa=" + Motor.CrearParam(dcUpd,"NombreEmpresa")+", NITEmpresa=" + Motor.CrearParam(dcUpd,"NITEmpresa")+", ActividadEconomica=" + Motor.CrearParam(dcUpd,"ActividadEconomica")+", CodigoCIIU=" + Motor.CrearParam(dcUpd,"CodigoCIIU")+", DireccionEmpresa=" + Motor.CrearParam(dcUpd,"DireccionEmpresa")+", TelefonoEmpresa=" + Motor.CrearParam(dcUpd,"TelefonoEmpresa")+", CodCiudadEmpresa=" + Motor.CrearParam(dcUpd,"CodCiudadEmpresa")+", CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado")+", JornadaTrabajo=" + Motor.CrearParam(dcUpd,"JornadaTrabajo")+", TipoVinculacion=" + Motor.CrearParam(dcUpd,"TipoVinculacion")+", CodCiudad=" + Motor.CrearParam(dcUpd,"CodCiudad")+", CodEdificio=" + Motor.CrearParam(dcUpd,"CodEdificio")+", OtraEnfermedad=" + Motor.CrearParam(dcUpd,"OtraEnfermedad")+", CualOtraEnfermedad=" + Motor.CrearParam(dcUpd,"CualOtraEnfermedad")+", CodFondoTipoPrimera=" + Motor.CrearParam(dcUpd,"CodFondoTipoPrimera")+", CodFondoPrimera =" + Motor.CrearParam(dcUpd,"CodFondoPrimera")+", ExpedienteCalificaPrimera =" + Motor.CrearParam(dcUpd,"ExpedienteCalificaPrimera")+", FechaCalificaPrimera=" + Motor.CrearParam(dcUpd,"FechaCalificaPrimera")+", CodFondoTipoSegunda=" + Motor.CrearParam(dcUpd,"CodFondoTipoSegunda")+", CodFondoSegunda=" + Motor.CrearParam(dcUpd,"CodFondoSegunda")+", ExpedienteCalificaSegunda=" + Motor.CrearParam(dcUpd,"ExpedienteCalificaSegunda")+", FechaCalificaSegunda=" + Motor.CrearParam(dcUpd,"FechaCalificaSegunda")+", CalificaJuntaRgional =" + Motor.CrearParam(dcUpd,"CalificaJuntaRgional")+", JuntaRegional =" + Motor.CrearParam(dcUpd,"JuntaRegional")+", ExpedienteJuntaRegional=" + Motor.CrearParam(dcUpd,"ExpedienteJuntaRegional")+", FechaJuntaRegional=" + Motor.CrearParam(dcUpd,"FechaJuntaRegional")+", CalificaJuntaNacional=" + Motor.CrearParam(dcUpd,"CalificaJuntaNacional")+", ExpedienteJuntaNacional=" + Motor.CrearParam(dcUpd,"ExpedienteJuntaNacional")+", FechaJuntaNacional=" + Motor.CrearParam(dcUpd,"FechaJuntaNacional")+", CodFondoTipoDefinitiva=" + Motor.CrearParam(dcUpd,"CodFondoTipoDefinitiva")+", CodFondoDefinitiva=" + Motor.CrearParam(dcUpd,"CodFondoDefinitiva")+", FechaDefinitiva=" + Motor.CrearParam(dcUpd,"FechaDefinitiva")+", FechaEstructuracion=" + Motor.CrearParam(dcUpd,"FechaEstructuracion")+", CodFondoTipoPrimeraPCL=" + Motor.CrearParam(dcUpd,"CodFondoTipoPrimeraPCL")+", CodFondoPrimeraPCL=" + Motor.CrearParam(dcUpd,"CodFondoPrimeraPCL")+", FechaCalificaPrimeraPCL=" + Motor.CrearParam(dcUpd,"FechaCalificaPrimeraPCL")+", CalificaJuntaRgionalPCL=" + Motor.CrearParam(dcUpd,"CalificaJuntaRgionalPCL")+", JuntaRegionalPCL=" + Motor.CrearParam(dcUpd,"JuntaRegionalPCL")+", ExpedienteJuntaRegionalPCL=" + Motor.CrearParam(dcUpd,"ExpedienteJuntaRegionalPCL")+", FechaJuntaRegionalPCL=" + Motor.CrearParam(dcUpd,"FechaJuntaRegionalPCL")+", CalificaJuntaNacionalPCL=" + Motor.CrearParam(dcUpd,"CalificaJuntaNacionalPCL")+", ExpedienteJuntaNacionalPCL=" + Motor.CrearParam(dcUpd,"ExpedienteJuntaNacionalPCL")+", FechaJuntaNacionalPCL=" + Motor.CrearParam(dcUpd,"FechaJuntaNacionalPCL")+", CodFondoTipoDefinitivaPCL=" + Motor.CrearParam(dcUpd,"CodFondoTipoDefinitivaPCL")+", CodFondoDefinitivaPCL=" + Motor.CrearParam(dcUpd,"CodFondoDefinitivaPCL")+", PCLDefinitivo=" + Motor.CrearParam(dcUpd,"PCLDefinitivo")+", FechaPCLDefinitivo=" + Motor.CrearParam(dcUpd,"FechaPCLDefinitivo")+", FechaUltimaEvaluacion=" + Motor.CrearParam(dcUpd,"FechaUltimaEvaluacion")+", PuntajeE3=" + Motor.CrearParam(dcUpd,"PuntajeE3")+", ControlEspecificoE3=" + Motor.CrearParam(dcUpd,"ControlEspecificoE3")+", EfectividadControlE3=" + Motor.CrearParam(dcUpd,"EfectividadControlE3")+", Observacion=" + Motor.CrearParam(dcUpd,"Observacion")+", IdentificacionResponsabelSGSST=" + Motor.CrearParam(dcUpd,"IdentificacionResponsabelSGSST")+", IdentificacionRepresentante=" + Motor.CrearParam(dcUpd,"IdentificacionRepresentante")+", GeneraAccion=" + Motor.CrearParam(dcUpd,"GeneraAccion")+", DireccionDespacho=" + Motor.CrearParam(dcUpd,"DireccionDespacho")+", TelefonoDespacho=" + Motor.CrearParam(dcUpd,"TelefonoDespacho") + ", ENFERMEDADHER=" + Motor.CrearParam(dcUpd, "ENFERMEDADHER") + ", ARLCALIFICA=" + Motor.CrearParam(dcUpd, "ARLCALIFICA") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd,"CODREGISTRO");
			
			// Removes only the row with this key from the main table. Rows in the child tables are
			// not touched by this command.
			dcDel.CommandText="Delete from INVENFERMEDADLABORAL_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel,"CODREGISTRO");

            // Returns the rows whose CODREGISTRO equals the bound value. The column list mirrors
            // the insert, so the loaded table has the same fields that Insertar and Actualizar
            // write.
            dcSel.CommandText= @"Select CODREGISTRO, Seccional, FechaInvestigacion, NombreEmpresa, NITEmpresa, ActividadEconomica, CodigoCIIU, DireccionEmpresa, TelefonoEmpresa, CodCiudadEmpresa, CodEmpleado, JornadaTrabajo, TipoVinculacion, CodCiudad, CodEdificio, OtraEnfermedad, CualOtraEnfermedad, CodFondoTipoPrimera, CodFondoPrimera , ExpedienteCalificaPrimera , FechaCalificaPrimera, CodFondoTipoSegunda, CodFondoSegunda, ExpedienteCalificaSegunda, FechaCalificaSegunda, CalificaJuntaRgional, JuntaRegional , ExpedienteJuntaRegional, FechaJuntaRegional, CalificaJuntaNacional, ExpedienteJuntaNacional, FechaJuntaNacional, CodFondoTipoDefinitiva, CodFondoDefinitiva, FechaDefinitiva, FechaEstructuracion, CodFondoTipoPrimeraPCL, CodFondoPrimeraPCL, FechaCalificaPrimeraPCL, CalificaJuntaRgionalPCL, JuntaRegionalPCL, ExpedienteJuntaRegionalPCL, FechaJuntaRegionalPCL, CalificaJuntaNacionalPCL, ExpedienteJuntaNacionalPCL, FechaJuntaNacionalPCL, CodFondoTipoDefinitivaPCL, CodFondoDefinitivaPCL, PCLDefinitivo, FechaPCLDefinitivo, FechaUltimaEvaluacion, PuntajeE3, ControlEspecificoE3, EfectividadControlE3, Observacion, IdentificacionResponsabelSGSST, IdentificacionRepresentante, GeneraAccion, DireccionDespacho, TelefonoDespacho, ENFERMEDADHER, ARLCALIFICA from INVENFERMEDADLABORAL_TSS  where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO");
		}

        #region Dispose

        /// <summary>
        /// When disposing is true, releases the connection, the dataset and the insert, update,
        /// delete and select commands listed below. On both paths it then clears those fields and
        /// calls the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disponer todas las variables
            if (disposing)
            {
                // Other managed objects are released only on the disposing path, as the standard
                // dispose pattern requires, because a finalizer must not touch other managed
                // objects.
                cnBD.Dispose();
                dsPrincipal.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();

            }
            
            // The fields are set to null on both paths, so a later call raises a
            // NullReferenceException instead of running a released command.
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;

            // The base class is called last, so its own cleanup runs after this class has released
            // its members.
            base.Dispose(disposing);
        }

        #endregion
 
        /// <summary>
        /// Adds one diagnosis row linked to an investigation. oCodigoGrupo is stored as
        /// CODINVESTIGACION and oCodigoRegistro as the row's own key, so the caller supplies both
        /// keys. Every argument is later turned into text with ToString for the audit entry, so a
        /// null argument throws after the insert has already run. Pass DBNull.Value for an empty
        /// field.
        /// </summary>
        public void InsertarDiagnostico(object oCodigoRegistro, object oCodigoGrupo, object oFecha, object oCodCie10, object ParteAfectada, object RegMedico, object NomMedico, object EnfermedadGenIncap, object NumeroIncap, object DiasIncap)
        {
            // The permission check runs before the shared command is touched or sent.
            Motor.Seguridad.Permiso("INVENFERMEDADLABDIAG_TSS ", "I");
            // Clear is needed because the three-argument CrearParam adds a new parameter on each
            // call. Without it, the parameters of the previous insert or delete on this shared
            // command would stay attached.
            dcInsDatos.Parameters.Clear();
            // Each CrearParam call both binds its value and returns its placeholder, so the VALUES
            // list matches the column list position by position.
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABDIAG_TSS (CODREGISTRO, CODINVESTIGACION, FECHA, CODCIE10, CODPARTEAFECTADA, CODREGISTROMEDICO, NOMBREMEDICO, ESENFERMEDADINC, NUMEROINCAP, DIASINCAP)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "FECHA", oFecha) + ", " + Motor.CrearParam(dcInsDatos, "CODCIE10", oCodCie10) + "," + Motor.CrearParam(dcInsDatos, "CODPARTEAFECTADA", ParteAfectada) + ", " + Motor.CrearParam(dcInsDatos, "CODREGISTROMEDICO", RegMedico) + ", " + Motor.CrearParam(dcInsDatos, "NOMBREMEDICO", NomMedico) + ", " + Motor.CrearParam(dcInsDatos, "ESENFERMEDADINC", EnfermedadGenIncap) + ", " + Motor.CrearParam(dcInsDatos, "NUMEROINCAP", NumeroIncap) + ", " + Motor.CrearParam(dcInsDatos, "DIASINCAP", DiasIncap) + ") ";
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text is built only after EjecutarNoQuery returns, so an insert that throws
            // leaves no audit entry.
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},FECHA={2},CODCIE10={3}, CODPARTEAFECTADA={4},  CODREGISTROMEDICO={5}, NOMBREMEDICO={6}, ESENFERMEDADINC{7}, NUMEROINCAP{8}, DIASINCAP{9}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oFecha.ToString(), oCodCie10.ToString(), ParteAfectada.ToString(), RegMedico.ToString(), NomMedico.ToString(), EnfermedadGenIncap.ToString(), NumeroIncap.ToString(), DiasIncap.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABDIAG_TSS ", "I", oValor);
        }

        /// <summary>
        /// Adds one monitoring row for an investigation. The value passed as oCodCie10 is written
        /// to the CodigoCIIU column. oFecha is a DateTime, so unlike the other arguments it cannot
        /// be null when its ToString runs for the audit text.
        /// </summary>
        public void InsertarMonitoreo(object oCodigoRegistro, object oCodigoGrupo, object oCodCie10, object MonitoreoTipo, object MonitoreoObs, DateTime oFecha)
        {
            Motor.Seguridad.Permiso("INVMONITOREOREALIZADO_TSS ", "I");
            // As in InsertarDiagnostico, the shared command must drop the parameters of its
            // previous use before new ones are added.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVMONITOREOREALIZADO_TSS (CODREGISTRO, CODINVESTIGACION, CodigoCIIU, MONITOREOTIPO, MONITOREOOBS, FECHAMONITOREO)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "CodigoCIIU", oCodCie10) + ", " + Motor.CrearParam(dcInsDatos, "MONITOREOTIPO", MonitoreoTipo)  + "," + Motor.CrearParam(dcInsDatos, "MONITOREOOBS", MonitoreoObs) + "," + Motor.CrearParam(dcInsDatos, "FECHAMONITOREO", oFecha) + ") ";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},CodigoCIIU={2},MONITOREOTIPO={3}, MONITOREOOBS={4}, FECHAMONITOREO={5}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oCodCie10.ToString(), MonitoreoTipo.ToString(), MonitoreoObs.ToString(), oFecha.ToString());
            Motor.Auditoria.Pista("SO", "INVMONITOREOREALIZADO_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the diagnoses of one investigation into the INVENFERMEDADLABDIAG_TSS table of
        /// dsPrincipal. It adds display columns from two lookup tables.
        /// </summary>
        public void CargarDiagnostico(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABDIAG_TSS", "S");
            // Clearing comes before the new text because CrearParam, inside the query string, adds
            // CODINVESTIGACION again on each load.
            dcSelFechas.Parameters.Clear();
            // The LEFT JOIN keeps a diagnosis whose code has no entry in DIAGNOSTICOTIPO_TCL, with
            // a null descripcion. The INNER JOIN drops any diagnosis whose CODPARTEAFECTADA has no
            // match in INVENFERMEDADLABPARAFECT_TSS, so such rows are absent from the loaded table
            // even though they exist. Aliases such as ParteCuerpo, RegistroMedico and EsEnfermedad
            // are the column names callers read from DataSourceDiagnostico.
            dcSelFechas.CommandText = @"SELECT t1.CODREGISTRO, t1.CODINVESTIGACION, t1.FECHA, t1.CODCIE10, t2.DIAGNOSTICOTIPO descripcion, t3.PARTEAFECTADA ParteCuerpo, t1.CODREGISTROMEDICO RegistroMedico, t1.NOMBREMEDICO NombreMedico, t1.ESENFERMEDADINC EsEnfermedad, t1.NUMEROINCAP NumeroIncap, t1.DIASINCAP DIASINCAP  from  INVENFERMEDADLABDIAG_TSS  t1 LEFT JOIN DIAGNOSTICOTIPO_TCL t2 ON (t1.CODCIE10 = t2.CODDIAGNOSTICOTIPO) INNER JOIN INVENFERMEDADLABPARAFECT_TSS T3 ON T3.CODPARTEAFECTADA = T1.CODPARTEAFECTADA
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            // The table name given here is the one DataSourceDiagnostico reads, so the two strings
            // must stay identical.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABDIAG_TSS");
        }

        /// <summary>
        /// Loads the monitoring rows of one investigation, with the type name taken from
        /// MONITOREOTIPO_TSS.
        /// </summary>
        public void CargarMonitoreo(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVMONITOREOREALIZADO_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // The INNER JOIN drops rows whose MONITOREOTIPO has no match in MONITOREOTIPO_TSS.
            // Grouping by all four selected columns collapses identical result rows: two joined
            // rows with the same CODREGISTRO, type name, observation and date appear once. The
            // observation column comes back under the alias Cúal.
            dcSelFechas.CommandText = @"SELECT t1.CODREGISTRO CODREGISTRO, t2.MONITOREO  Monitoreo, t1.MONITOREOOBS Cúal, t1.FECHAMONITOREO Fecha 
                                        from  INVMONITOREOREALIZADO_TSS  t1 
                                        INNER JOIN MONITOREOTIPO_TSS T2 ON T2.MONITOREOTIPO = t1.MONITOREOTIPO
                                        where t1.CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo) + @"
                                        group by t1.CODREGISTRO, t2.MONITOREO, t1.MONITOREOOBS, t1.FECHAMONITOREO";
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVMONITOREOREALIZADO_TSS");
        }


        /// <summary>
        /// Loads the health-condition exams of one employee with their recommendations. The filter
        /// is the employee code rather than an investigation key.
        /// </summary>
        public void CargarRecomendacion(decimal CodEmpleado)
        {
            Motor.Seguridad.Permiso("CONDICIONESSALUDRECO_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // Because of the LEFT JOIN, an exam with no recommendation yields one row with a null
            // Recomendaciones. An exam with three recommendations yields three rows that repeat
            // the same TipoExamen and FechaExamen.
            dcSelFechas.CommandText = @"SELECT T1.TIPOEXAMEN TipoExamen, T1.FECHAREALIZACIONEXAMEN FechaExamen, T2.RECOMENDACION Recomendaciones from  CONDICIONESSALUD_TSS  t1 
                                    LEFT JOIN CONDICIONESSALUDRECO_TSS T2 ON T2.CODCONDICION = T1.CODREGISTRO
                where T1.CODEMPLEADO = " + Motor.CrearParam(dcSelFechas, "CodEmpleado", CodEmpleado);
            // The rows are stored under the name CONDICIONESSALUDRECO_TSS even though the exam
            // columns come from CONDICIONESSALUD_TSS. DataSourcerRecomendaciones reads them back
            // under that name.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "CONDICIONESSALUDRECO_TSS");
        }

        /// <summary>
        /// Returns the table filled by CargarDiagnostico, or null if dsPrincipal holds no table of
        /// that name.
        /// </summary>
        public DataTable DataSourceDiagnostico
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABDIAG_TSS"];
            }
        }

        /// <summary>
        /// Returns the exam and recommendation rows loaded by CargarRecomendacion.
        /// </summary>
        public DataTable DataSourcerRecomendaciones
        {
            get 
            {
                return dsPrincipal.Tables["CONDICIONESSALUDRECO_tss"];
            }
        }

        /// <summary>
        /// Returns the rows loaded by CargarMonitoreo, with the columns CODREGISTRO, Monitoreo,
        /// Cúal and Fecha.
        /// </summary>
        public DataTable DataSourceMonitoreo
        {
            get
            {
                return dsPrincipal.Tables["INVMONITOREOREALIZADO_TSS"];
            }
        }

        /// <summary>
        /// Deletes one diagnosis row by its own CODREGISTRO, not by investigation, then audits the
        /// removed key. The delete runs on the shared dcInsDatos command.
        /// </summary>
        public void EliminarDiagnostico(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABDIAG_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABDIAG_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            // oCodRegistro.ToString() runs after the delete, so a null key throws at this point,
            // once the delete has already been sent.
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABDIAG_TSS ", "D", oValor);
        }

        /// <summary>
        /// Deletes one monitoring row by its CODREGISTRO, in the same order as the other Eliminar
        /// methods: permission check, delete, then audit.
        /// </summary>
        public void EliminarMonitoreo(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVMONITOREOREALIZADO_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVMONITOREOREALIZADO_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVMONITOREOREALIZADO_TSS ", "D", oValor);
        }

 
        /// <summary>
        /// Adds one hazard row holding a classification code, a description code and an additional
        /// code. CargarPeligro later resolves all three against the same lookup table.
        /// </summary>
        public void InsertarPeligro(Object oCodigoRegistro, Object oCodigoGrupo, Object oCodClasificacion, Object oCodDescripcion, Object oCodAdicional, Object oParteAfectada)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPEL_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALPEL_TSS (CODREGISTRO, CODINVESTIGACION, CODCLASIFICACION, CODDESCRIPCION, CODADICIONAL, PARTEAFECTADA)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "CODCLASIFICACION", oCodClasificacion) + ", " + Motor.CrearParam(dcInsDatos, "CODDESCRIPCION", oCodDescripcion) + ", " + Motor.CrearParam(dcInsDatos, "CODADICIONAL", oCodAdicional) + ", " + Motor.CrearParam(dcInsDatos, "PARTEAFECTADA", oParteAfectada) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},CODCLASIFICACION={2},CODDESCRIPCION={3},CODADICIONAL={4},PARTEAFECTADA={5}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oCodClasificacion.ToString(), oCodDescripcion.ToString(), oCodAdicional.ToString(), oParteAfectada.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALPEL_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the hazards of one investigation and resolves each of its three codes to the VALOR
        /// text of the lookup table.
        /// </summary>
        public void CargarPeligro(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPEL_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // CLASIFICACIONPELIGROSTIPO_TSS is joined three times, as t2, t3 and t4, once per
            // code, so PELIGRO, DESCRIPCION and ADICIONAL each get their own text. All three are
            // LEFT JOINs, so an unmatched code keeps the row with a null text. For the additional
            // code, an empty string becomes '0', and t4.CODCLASIFICACION is converted to character
            // so both sides compare as text. For example, CODADICIONAL '' is compared as '0'.
            dcSelFechas.CommandText = @"SELECT t1.CODREGISTRO, t1.CODINVESTIGACION, t1.CODCLASIFICACION, t2.VALOR PELIGRO, t1.CODDESCRIPCION, t3.VALOR DESCRIPCION, t1.CODADICIONAL, t4.VALOR ADICIONAL, t1.PARTEAFECTADA from  INVENFERMEDADLABORALPEL_TSS  t1
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t2 ON t1.CODCLASIFICACION = t2.CODCLASIFICACION 
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t3 ON t1.CODDESCRIPCION = t3.CODCLASIFICACION 
										LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t4 ON CASE WHEN t1.CODADICIONAL = '' THEN '0' ELSE t1.CODADICIONAL END = " + Motor.Sql.ConvChar("t4.CODCLASIFICACION") + @" 
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALPEL_TSS");
        }

        /// <summary>
        /// Returns the rows from CargarPeligro. The lookup texts sit in PELIGRO, DESCRIPCION and
        /// ADICIONAL beside their codes.
        /// </summary>
        public DataTable DataSourcePeligro
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALPEL_TSS"];
            }
        }

        /// <summary>
        /// Deletes one hazard row by its CODREGISTRO and records the removed key in the audit
        /// trail.
        /// </summary>
        public void EliminarPeligro(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPEL_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALPEL_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALPEL_TSS ", "D", oValor);
        }


        /// <summary>
        /// Loads the start and end dates of the employee's postings that match both the position
        /// and the dependency. All three string arguments are bound as parameters, and CodDespacho
        /// is compared with CODDEPENDENCIA.
        /// </summary>
        public void CargarInfoCargo(string CodCargo, string CodDespacho, string CodEmpleado)
        {
            Motor.Seguridad.Permiso("VINCULACIONDET_VIPP", "S");
            dcSelFechas.Parameters.Clear();
            // ORDER BY FECHAINI ASC puts the earliest posting first, so the first row of
            // DataSourceInfoCargo holds the oldest start date.
            dcSelFechas.CommandText = @"SELECT FECHAINI, FECHAFIN from  VINCULACIONDET_VIPP
                where CODEMPLEADO = " + Motor.CrearParam(dcSelFechas, "CODEMPLEADO", CodEmpleado) + " AND CODCARGO = " + Motor.CrearParam(dcSelFechas, "CODCARGO", CodCargo) + " AND CODDEPENDENCIA = " + Motor.CrearParam(dcSelFechas, "CODDEPENDENCIA", CodDespacho) + " ORDER BY FECHAINI ASC";
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "VINCULACIONDET_VIPP");
        }

        /// <summary>
        /// Returns the FECHAINI and FECHAFIN rows loaded by CargarInfoCargo, in ascending start
        /// order.
        /// </summary>
        public DataTable DataSourceInfoCargo
        {
            get
            {
                return dsPrincipal.Tables["VINCULACIONDET_VIPP"];
            }
        }

        /// <summary>
        /// Adds one row to INVENFERMEDADLABORALANTPRE_TSS for an investigation. It holds a company,
        /// a position, the time split into years and months, and one value per hazard column.
        /// </summary>
        public void InsertarAntecedenteAnterior(object oCodigoRegistro, object oCodigoGrupo, object oEmpresa, object oCargo, object oTiempoAno, object oTiempoMes, object oBiologico, object oFisico, object oQuimico, object oPsicosocial, object oBiomecanico, object oCondicionSeguridad, object oFenomenoNatural)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTPRE_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALANTPRE_TSS (CODREGISTRO, CODINVESTIGACION, EMPRESA, CARGO, TIEMPOANO, TIEMPOMES, BIOLOGICO, FISICO, QUIMICO, PSICOSOCIAL, BIOMECANICO, CONDICIONSEGURIDAD, FENOMENONATURAL)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "EMPRESA", oEmpresa) + ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ", " + Motor.CrearParam(dcInsDatos, "TIEMPOANO", oTiempoAno) + ", " + Motor.CrearParam(dcInsDatos, "TIEMPOMES", oTiempoMes) + ", " + Motor.CrearParam(dcInsDatos, "BIOLOGICO", oBiologico) + ", " + Motor.CrearParam(dcInsDatos, "FISICO", oFisico) + ", " + Motor.CrearParam(dcInsDatos, "QUIMICO", oQuimico) + ", " + Motor.CrearParam(dcInsDatos, "PSICOSOCIAL", oPsicosocial) + ", " + Motor.CrearParam(dcInsDatos, "BIOMECANICO", oBiomecanico) + ", " + Motor.CrearParam(dcInsDatos, "CONDICIONSEGURIDAD", oCondicionSeguridad) + ", " + Motor.CrearParam(dcInsDatos, "FENOMENONATURAL", oFenomenoNatural) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text lists all thirteen values in the same order as the insert columns, so
            // an audit entry can be matched to the row column by column.
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},EMPRESA={2},CARGO={3},TIEMPOANO={4},TIEMPOMES={5},BIOLOGICO={6},FISICO={7},QUIMICO={8},PSICOSOCIAL={9},BIOMECANICO={10},CONDICIONSEGURIDAD={11},FENOMENONATURAL={12}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oEmpresa.ToString(), oCargo.ToString(), oTiempoAno.ToString(), oTiempoMes.ToString(), oBiologico.ToString(), oFisico.ToString(), oQuimico.ToString(), oPsicosocial.ToString(), oBiomecanico.ToString(), oCondicionSeguridad.ToString(), oFenomenoNatural.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALANTPRE_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the INVENFERMEDADLABORALANTPRE_TSS rows of one investigation. The selected columns
        /// are exactly those InsertarAntecedenteAnterior writes.
        /// </summary>
        public void CargarAntecedenteAnterior(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTPRE_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINVESTIGACION, EMPRESA, CARGO, TIEMPOANO, TIEMPOMES, BIOLOGICO, FISICO, QUIMICO, PSICOSOCIAL, BIOMECANICO, CONDICIONSEGURIDAD, FENOMENONATURAL from  INVENFERMEDADLABORALANTPRE_TSS  t1
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALANTPRE_TSS");
        }

        /// <summary>
        /// Looks up the PARTEAFECTADA text for a code, passing string.Empty to LeerEscalar as the
        /// fallback value. Unlike the Cargar methods, it checks no permission and writes no audit
        /// entry. The code is embedded as a literal through Motor.Sql.Cadena instead of being bound
        /// as a parameter.
        /// </summary>
        public Object ObtenerParteAfectada(Object ParteAfectada)
        {
            string strSql = @"SELECT PARTEAFECTADA from  INVENFERMEDADLABPARAFECT_TSS  
                where CODPARTEAFECTADA =" + Motor.Sql.Cadena(ParteAfectada.ToString());
            
            // The scalar result is cast with (string), so the method returns a string typed as
            // Object.
            string FilaNumero = (string)Motor.LeerEscalar(strSql, string.Empty);
            return FilaNumero;
        }

        

        /// <summary>
        /// Returns the rows loaded by CargarAntecedenteAnterior.
        /// </summary>
        public DataTable DataSourceAntecedenteAnterior
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALANTPRE_TSS"];
            }
        }

        /// <summary>
        /// Deletes one row from INVENFERMEDADLABORALANTPRE_TSS by its CODREGISTRO, then records the
        /// key in the audit trail.
        /// </summary>
        public void EliminarAntecedenteAnterior(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTPRE_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALANTPRE_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALANTPRE_TSS ", "D", oValor);
        }


        /// <summary>
        /// Same shape as InsertarAntecedenteAnterior, but the row goes to
        /// INVENFERMEDADLABORALANTRAM_TSS and a DESPACHO value takes the place of EMPRESA.
        /// </summary>
        public void InsertarAntecedenteRama(object oCodigoRegistro, object oCodigoGrupo, object oDespacho, object oCargo, object oTiempoAno, object oTiempoMes, object oBiologico, object oFisico, object oQuimico, object oPsicosocial, object oBiomecanico, object oCondicionSeguridad, object oFenomenoNatural)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTRAM_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALANTRAM_TSS (CODREGISTRO, CODINVESTIGACION, DESPACHO, CARGO, TIEMPOANO, TIEMPOMES, BIOLOGICO, FISICO, QUIMICO, PSICOSOCIAL, BIOMECANICO, CONDICIONSEGURIDAD, FENOMENONATURAL)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "DESPACHO", oDespacho) + ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ", " + Motor.CrearParam(dcInsDatos, "TIEMPOANO", oTiempoAno) + ", " + Motor.CrearParam(dcInsDatos, "TIEMPOMES", oTiempoMes) + ", " + Motor.CrearParam(dcInsDatos, "BIOLOGICO", oBiologico) + ", " + Motor.CrearParam(dcInsDatos, "FISICO", oFisico) + ", " + Motor.CrearParam(dcInsDatos, "QUIMICO", oQuimico) + ", " + Motor.CrearParam(dcInsDatos, "PSICOSOCIAL", oPsicosocial) + ", " + Motor.CrearParam(dcInsDatos, "BIOMECANICO", oBiomecanico) + ", " + Motor.CrearParam(dcInsDatos, "CONDICIONSEGURIDAD", oCondicionSeguridad) + ", " + Motor.CrearParam(dcInsDatos, "FENOMENONATURAL", oFenomenoNatural) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},DESPACHO={2},CARGO={3},TIEMPOANO={4},TIEMPOMES={5},BIOLOGICO={6},FISICO={7},QUIMICO={8},PSICOSOCIAL={9},BIOMECANICO={10},CONDICIONSEGURIDAD={11},FENOMENONATURAL={12}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oDespacho.ToString(), oCargo.ToString(), oTiempoAno.ToString(), oTiempoMes.ToString(), oBiologico.ToString(), oFisico.ToString(), oQuimico.ToString(), oPsicosocial.ToString(), oBiomecanico.ToString(), oCondicionSeguridad.ToString(), oFenomenoNatural.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALANTRAM_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the rows written by InsertarAntecedenteRama for one investigation.
        /// </summary>
        public void CargarAntecedenteRama(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTRAM_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINVESTIGACION, DESPACHO, CARGO, TIEMPOANO, TIEMPOMES, BIOLOGICO, FISICO, QUIMICO, PSICOSOCIAL, BIOMECANICO, CONDICIONSEGURIDAD, FENOMENONATURAL from  INVENFERMEDADLABORALANTRAM_TSS  t1
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALANTRAM_TSS");
        }

        /// <summary>
        /// Returns the rows loaded by CargarAntecedenteRama.
        /// </summary>
        public DataTable DataSourceAntecedenteRama
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALANTRAM_TSS"];
            }
        }

        /// <summary>
        /// Deletes one row from INVENFERMEDADLABORALANTRAM_TSS by its CODREGISTRO and audits the
        /// removed key.
        /// </summary>
        public void EliminarAntecedenteRama(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALANTRAM_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALANTRAM_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALANTRAM_TSS ", "D", oValor);
        }








        /// <summary>
        /// Adds one row holding a problem, five answers PORQUE1 to PORQUE5, and a cause stored in
        /// the CAUSAL column. ObtenerPorqueCompleto later reads these columns back as one line of
        /// text.
        /// </summary>
        public void InsertarPorque(object oCodigoRegistro, object oCodigoGrupo, object oProblema, object oPorque1, object oPorque2, object oPorque3, object oPorque4, object oPorque5, object oCausa)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPORQUE_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALPORQUE_TSS (CODREGISTRO, CODINVESTIGACION, PROBLEMA, PORQUE1, PORQUE2, PORQUE3, PORQUE4, PORQUE5, CAUSAL)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "PROBLEMA", oProblema) + ", " + Motor.CrearParam(dcInsDatos, "PORQUE1", oPorque1) + ", " + Motor.CrearParam(dcInsDatos, "PORQUE2", oPorque2) + ", " + Motor.CrearParam(dcInsDatos, "PORQUE3", oPorque3) + ", " + Motor.CrearParam(dcInsDatos, "PORQUE4", oPorque4) + ", " + Motor.CrearParam(dcInsDatos, "PORQUE5", oPorque5) + ", " + Motor.CrearParam(dcInsDatos, "CAUSAL", oCausa) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},PROBLEMA={2},PORQUE1={3},PORQUE2={4},PORQUE3={5},PORQUE4={6},PORQUE5={7},CAUSAL={8}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oProblema.ToString(), oPorque1.ToString(), oPorque2.ToString(), oPorque3.ToString(), oPorque4.ToString(), oPorque5.ToString(), oCausa.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALPORQUE_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the INVENFERMEDADLABORALPORQUE_TSS rows of one investigation, with the same
        /// columns InsertarPorque writes.
        /// </summary>
        public void CargarPorque(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPORQUE_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINVESTIGACION, PROBLEMA, PORQUE1, PORQUE2, PORQUE3, PORQUE4, PORQUE5, CAUSAL from  INVENFERMEDADLABORALPORQUE_TSS  t1
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALPORQUE_TSS");
        }

        /// <summary>
        /// Returns the total days as text, converted with ToString from what LeerEscalar returns.
        /// CodIncap is written into the SQL as text rather than bound, and CodEmpleado is quoted
        /// through Motor.Sql.Cadena. Leaving CodEmpleado null drops the employee condition, so the
        /// absences of every employee with that incapacity number are summed together.
        /// </summary>
        public string CargarDiasIncap(decimal CodIncap, object CodEmpleado = null)
        {
            
            // Sums the calendar days of every absence with this incapacity number for the
            // employee (when one is given), plus the days of the extensions chained to each absence. The inner query
            // groups by absence sequence, so each inner row is one absence. DIAS1 is that
            // absence's own days. DIAS2 is the total of the rows whose PRORROGASECUENCIA points at
            // that absence's SECUENCIAAUSENCIA for the same employee. For example, an absence of
            // 10 days with extensions of 5 and 3 days gives DIAS1 = 10, DIAS2 = 8 and a result of
            // 18. The 1 = 1 condition always holds, so DIAS2 is always the extension total and the
            // ELSE branch never applies. SiNulo turns an absence with no extensions into 0 instead
            // of NULL. Both parts are converted to character and cast back to int before the outer
            // SUM adds them.
            string strFecha = @"SELECT 
			        SUM(cast(A.DIAS1 as int) + cast(A.DIAS2 as int)) DIAS
			        FROM (
			        SELECT  
			        " + Motor.Sql.ConvChar("cast(SUM(AU.DiasCalendario) AS INT)") + @"  DIAS1,
			        CASE WHEN 1 = 1 THEN " + Motor.Sql.ConvChar(@"(cast((SELECT " + Motor.Sql.SiNulo("(SUM(AU2.DIASCALENDARIO))", "0") + " FROM AUSENCIA_TSS AU2 WHERE AU2.PRORROGASECUENCIA = AU.SECUENCIAAUSENCIA AND AU2.CODEMPLEADO = AU.CODEMPLEADO)AS INT))") + "  ELSE " + Motor.Sql.ConvChar("0") + @" END DIAS2
			        from  AUSENCIA_TSS AU 
			        where AU.NUMEROINCAPACIDAD =" + CodIncap.ToString() + @"
			        " + (CodEmpleado != null ? "AND AU.CODEMPLEADO = " + Motor.Sql.Cadena(CodEmpleado.ToString()) : "") + @"
			        GROUP BY AU.SECUENCIAAUSENCIA, AU.CODEMPLEADO) A";

            // 0 is passed to LeerEscalar as the fallback value, and the scalar is turned into a
            // string for the caller.
            string oDias = Motor.LeerEscalar(strFecha, 0).ToString();
            return oDias;
        }

        /// <summary>
        /// Builds one line of text from the INVENFERMEDADLABORALPORQUE_TSS columns of an
        /// investigation. With PROBLEMA 'A', PORQUE1 to PORQUE5 'B' to 'F' and CAUSAL 'G', the
        /// result is 'Problema: A. Porque: B. Porque: C. Porque: D. Porque: E. Porque: F. Causal:
        /// G'.
        /// </summary>
        public string ObtenerPorqueCompleto(decimal oCodGrupo)
        {
            // Each label literal and column is joined with the concatenation operator that
            // Motor.Sql.Concat returns, so the operator comes from Motor rather than being written
            // here. oCodGrupo is written into the SQL as text rather than bound as a parameter.
            string strSql = @"SELECT 'Problema: ' " + Motor.Sql.Concat() + " PROBLEMA " + Motor.Sql.Concat() + "'. Porque: ' " + Motor.Sql.Concat() + " PORQUE1 " + Motor.Sql.Concat() + "'. Porque: ' " + Motor.Sql.Concat() + " PORQUE2 " + Motor.Sql.Concat() + "'. Porque: ' " + Motor.Sql.Concat() + " PORQUE3" + Motor.Sql.Concat() + "'. Porque: ' " + Motor.Sql.Concat() + " PORQUE4" + Motor.Sql.Concat() + "'. Porque: ' " + Motor.Sql.Concat() + " PORQUE5" + Motor.Sql.Concat() + "'. Causal: ' " + Motor.Sql.Concat() + @" CAUSAL from  INVENFERMEDADLABORALPORQUE_TSS  t1
					where CODINVESTIGACION = " + oCodGrupo.ToString();

            // LeerEscalar receives string.Empty as its fallback, and its result is cast to string.
            string FilaNumero = (string)Motor.LeerEscalar(strSql, string.Empty);
            return FilaNumero;
        }

        /// <summary>
        /// Reads NOMBREDOC from INVENFERMEDADLABORALMEDARC_TSS where CODINVESTIGACION equals the
        /// value passed as CodRegistro. No permission check or audit is made.
        /// </summary>
        public string ObtenerNombreDocumento(decimal CodRegistro)
        {
            string strSql = @"SELECT NOMBREDOC from INVENFERMEDADLABORALMEDARC_TSS  t1
					where CODINVESTIGACION = " + CodRegistro.ToString();

            string FilaNumero = (string)Motor.LeerEscalar(strSql, string.Empty);
            return FilaNumero;
        }

        /// <summary>
        /// Loads the document rows of one investigation, with their CODSOPORTE and NOMBREDOC.
        /// </summary>
        public void CargarDocumento(decimal oCodigoLista)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMEDARC_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODINVESTIGACION, CODSOPORTE, NOMBREDOC
				from  INVENFERMEDADLABORALMEDARC_TSS				
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodigoLista);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALMEDARC_TSS");
        }

        /// <summary>
        /// Deletes by CODINVESTIGACION, so one call removes every document row of that
        /// investigation. The other Eliminar methods delete a single row by CODREGISTRO.
        /// </summary>
        public void EliminarDocumento(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMEDARC_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALMEDARC_TSS  WHERE CODINVESTIGACION = " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODINVESTIGACION={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALMEDARC_TSS ", "D", oValor);
        }

        /// <summary>
        /// Returns the document rows loaded by CargarDocumento.
        /// </summary>
        public DataTable DataSourceDocumento
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALMEDARC_TSS"];
            }
        }

        /// <summary>
        /// Returns the rows loaded by CargarPorque.
        /// </summary>
        public DataTable DataSourcePorque
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALPORQUE_TSS"];
            }
        }

        /// <summary>
        /// Deletes one INVENFERMEDADLABORALPORQUE_TSS row by its CODREGISTRO and audits the removed
        /// key.
        /// </summary>
        public void EliminarPorque(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALPORQUE_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALPORQUE_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALPORQUE_TSS ", "D", oValor);
        }

        /// <summary>
        /// Adds one INVENFERMEDADLABORALMED_TSS row. It holds the control, the ELIMINACION,
        /// SUSTITUCION, INGENIERIA, ADMINISTRATIVO and EPP values, the implementation and
        /// verification dates with identification and name, and the EmpleadoRecibe, Tematica and
        /// Fecha arguments stored in EMPLEADOACC, EMPLETEMATICA and EMPLEFECHAMED.
        /// </summary>
        public void InsertarMedida(object oCodigoRegistro, object oCodigoGrupo, object oControl, object oControlNuevo, object oEliminacion, object oSustitucion, object oIngenieria, object oAdministrativo, object oEPP, object oFechaImplementacion, object oIdentificacionResponsable, object oNombreResponsable, object oFechaVerificacion, object oIdentificacionVerificacion, object oNombreVerificacion, Object EmpleadoRecibe, Object Tematica, Object Fecha)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMED_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALMED_TSS (CODREGISTRO, CODINVESTIGACION, CONTROL, CONTROLNUEVO, ELIMINACION, SUSTITUCION, INGENIERIA, ADMINISTRATIVO, EPP, FECHAIMPLEMENTACION, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, FECHAVERIFICACION, IDENTIFICACIONVERIFICACION, NOMBREVERIFICACION, EMPLEADOACC, EMPLETEMATICA, EMPLEFECHAMED)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "CONTROL", oControl) + ", " + Motor.CrearParam(dcInsDatos, "CONTROLNUEVO", oControlNuevo) + ", " + Motor.CrearParam(dcInsDatos, "ELIMINACION", oEliminacion) + ", " + Motor.CrearParam(dcInsDatos, "SUSTITUCION", oSustitucion) + ", " + Motor.CrearParam(dcInsDatos, "INGENIERIA", oIngenieria) + ", " + Motor.CrearParam(dcInsDatos, "ADMINISTRATIVO", oAdministrativo) + ", " + Motor.CrearParam(dcInsDatos, "EPP", oEPP) + ", " + Motor.CrearParam(dcInsDatos, "FECHAIMPLEMENTACION", oFechaImplementacion) + ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACIONRESPONSABLE", oIdentificacionResponsable) + ", " + Motor.CrearParam(dcInsDatos, "NOMBRERESPONSABLE", oNombreResponsable) + ", " + Motor.CrearParam(dcInsDatos, "FECHAVERIFICACION", oFechaVerificacion) + ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACIONVERIFICACION", oIdentificacionVerificacion) + ", " + Motor.CrearParam(dcInsDatos, "NOMBREVERIFICACION", oNombreVerificacion) + "," + Motor.CrearParam(dcInsDatos, "EMPLEADOACC", EmpleadoRecibe) + "," + Motor.CrearParam(dcInsDatos, "EMPLETEMATICA", Tematica) + "," + Motor.CrearParam(dcInsDatos, "EMPLEFECHAMED", Fecha) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            // The audit text holds twelve values, from CODREGISTRO to IDENTIFICACIONVERIFICACION,
            // without EPP or the two names. The last three arguments are inserted but do not
            // appear in it.
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},CONTROL={2},CONTROLNUEVO={3},ELIMINACION={4},SUSTITUCION={5},INGENIERIA={6},ADMINISTRATIVO={7},FECHAIMPLEMENTACION={8},IDENTIFICACIONRESPONSABLE={9}, FECHAVERIFICACION={10}, IDENTIFICACIONVERIFICACION={11}, ", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oControl.ToString(), oControlNuevo.ToString(), oEliminacion.ToString(), oSustitucion.ToString(), oIngenieria.ToString(), oAdministrativo.ToString(), oFechaImplementacion.ToString(), oIdentificacionResponsable.ToString(), oFechaVerificacion.ToString(), oIdentificacionVerificacion.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALMED_TSS ", "I", oValor);
        }

        /// <summary>
        /// Adds one document row stamped with DateTime.Now as FECHACARGA. The second argument,
        /// CodInfraestructura, fills the CODINVESTIGACION column, because values land by their
        /// position in the VALUES list whatever the parameter is named.
        /// </summary>
        public void InsertarDocumento(Object CodRegistro, Object CodInfraestructura, Object CodSoporte, Object NombreDoc)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMEDARC_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALMEDARC_TSS (CODREGISTRO, CODINVESTIGACION, FECHACARGA, CODSOPORTE, NOMBREDOC)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", CodRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINFRAESTRUCTURA", CodInfraestructura) + ", " + Motor.CrearParam(dcInsDatos, "FECHACARGA", DateTime.Now) + ", " + Motor.CrearParam(dcInsDatos, "CODSOPORTE", CodSoporte) + ", " + Motor.CrearParam(dcInsDatos, "NOMBREDOC", NombreDoc) + " )";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINFRAESTRUCTURA={1},FECHACARGA={2},CODSOPORTE={3},NOMBRE={4}", CodRegistro.ToString(), CodInfraestructura.ToString(), DateTime.Now.ToString(), CodSoporte.ToString(), NombreDoc.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALMEDARC_TSS ", "I", oValor);
        }


        /// <summary>
        /// Loads the INVENFERMEDADLABORALMED_TSS rows of one investigation, with every column
        /// InsertarMedida writes.
        /// </summary>
        public void CargarMedida(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMED_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINVESTIGACION, CONTROL, CONTROLNUEVO, ELIMINACION, SUSTITUCION, INGENIERIA, ADMINISTRATIVO, EPP, FECHAIMPLEMENTACION, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, FECHAVERIFICACION, IDENTIFICACIONVERIFICACION, NOMBREVERIFICACION, EMPLEADOACC, EMPLETEMATICA, EMPLEFECHAMED from  INVENFERMEDADLABORALMED_TSS  t1
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALMED_TSS");
        }

        /// <summary>
        /// Returns the rows loaded by CargarMedida.
        /// </summary>
        public DataTable DataSourceMedida
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALMED_TSS"];
            }
        }

        /// <summary>
        /// Deletes one INVENFERMEDADLABORALMED_TSS row by its CODREGISTRO and audits the removed
        /// key.
        /// </summary>
        public void EliminarMedida(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALMED_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALMED_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALMED_TSS ", "D", oValor);
        }

        /// <summary>
        /// Adds one investigator row with identification, name, position, profession, licence and
        /// date, linked through CODINVESTIGACION.
        /// </summary>
        public void InsertarInvestigador(object oCodigoRegistro, object oCodigoGrupo, object oIdentificacion, object oNombre, object oCargo, object oProfesion, object oLicencia, object oFecha)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALINV_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO INVENFERMEDADLABORALINV_TSS (CODREGISTRO, CODINVESTIGACION, IDENTIFICACION, NOMBRE, CARGO, PROFESION, LICENCIA, FECHA)  VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " + Motor.CrearParam(dcInsDatos, "CODINVESTIGACION", oCodigoGrupo) + ", " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIdentificacion) + ", " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNombre) + ", " + Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ", " + Motor.CrearParam(dcInsDatos, "PROFESION", oProfesion) + ", " + Motor.CrearParam(dcInsDatos, "LICENCIA", oLicencia) + ", " + Motor.CrearParam(dcInsDatos, "FECHA", oFecha) + ")";
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = String.Format("CODREGISTRO={0},CODINVESTIGACION={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4},PROFESION={5},LICENCIA={6},FECHA={7}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oIdentificacion.ToString(), oNombre.ToString(), oCargo.ToString(), oProfesion.ToString(), oLicencia.ToString(), oFecha.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALINV_TSS ", "I", oValor);
        }

        /// <summary>
        /// Loads the investigator rows of one investigation.
        /// </summary>
        public void CargarInvestigador(decimal oCodGrupo)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALINV_TSS", "S");
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = @"SELECT CODREGISTRO, CODINVESTIGACION, IDENTIFICACION, NOMBRE, CARGO, PROFESION, LICENCIA, FECHA from  INVENFERMEDADLABORALINV_TSS t1
                where CODINVESTIGACION = " + Motor.CrearParam(dcSelFechas, "CODINVESTIGACION", oCodGrupo);
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENFERMEDADLABORALINV_TSS");
        }

        /// <summary>
        /// Returns the rows loaded by CargarInvestigador.
        /// </summary>
        public DataTable DataSourceInvestigador
        {
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORALINV_TSS"];
            }
        }

        /// <summary>
        /// Deletes one investigator row by its CODREGISTRO and audits the removed key.
        /// </summary>
        public void EliminarInvestigador(Object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INVENFERMEDADLABORALINV_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INVENFERMEDADLABORALINV_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);
            Motor.EjecutarNoQuery(dcInsDatos);
            String oValor = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORALINV_TSS ", "D", oValor);
        }

        /// <summary>
		/// Insertar la entidad InvestigacionEnfermedadLaboral en la base de datos
		/// </summary>
		public void Insertar(object CODREGISTRO, object Seccional, object FechaInvestigacion, object NombreEmpresa, object NITEmpresa, object ActividadEconomica, object CodigoCIIU, object DireccionEmpresa, object TelefonoEmpresa, object CodCiudadEmpresa, object CodEmpleado, object JornadaTrabajo, object TipoVinculacion, object CodCiudad, object CodEdificio, object OtraEnfermedad, object CualOtraEnfermedad, object CodFondoTipoPrimera, object CodFondoPrimera, object ExpedienteCalificaPrimera, object FechaCalificaPrimera, object CodFondoTipoSegunda, object CodFondoSegunda, object ExpedienteCalificaSegunda, object FechaCalificaSegunda, object CalificaJuntaRgional, object JuntaRegional, object ExpedienteJuntaRegional, object FechaJuntaRegional, object CalificaJuntaNacional, object ExpedienteJuntaNacional, object FechaJuntaNacional, object CodFondoTipoDefinitiva, object CodFondoDefinitiva, object FechaDefinitiva, object FechaEstructuracion, object CodFondoTipoPrimeraPCL, object CodFondoPrimeraPCL, object FechaCalificaPrimeraPCL, object CalificaJuntaRgionalPCL, object JuntaRegionalPCL, object ExpedienteJuntaRegionalPCL, object FechaJuntaRegionalPCL, object CalificaJuntaNacionalPCL, object ExpedienteJuntaNacionalPCL, object FechaJuntaNacionalPCL, object CodFondoTipoDefinitivaPCL, object CodFondoDefinitivaPCL, object PCLDefinitivo, object FechaPCLDefinitivo, object FechaUltimaEvaluacion, object PuntajeE3, object ControlEspecificoE3, object EfectividadControlE3, Object Observacion, Object IdentificacionResponsabelSGSST, Object IdentificacionRepresentante, Object oGeneraAcccion, Object oDireccionDespacho, Object oTelefonoDespacho, Object EnfHeredada, Object ArlCalifica)
		{
            // The audit text is built first, before the permission check, by passing every
            // argument through ToString. A single null argument therefore throws here before any
            // SQL runs, while DBNull.Value turns into empty text and is accepted.
            string ValorAGuardar = " CODREGISTRO=" + CODREGISTRO.ToString() + " Seccional=" + Seccional.ToString() + " FechaInvestigacion=" + FechaInvestigacion.ToString() + " NombreEmpresa=" + NombreEmpresa.ToString() + " NITEmpresa=" + NITEmpresa.ToString() + " ActividadEconomica=" + ActividadEconomica.ToString() + " CodigoCIIU=" + CodigoCIIU.ToString() + " DireccionEmpresa=" + DireccionEmpresa.ToString() + " TelefonoEmpresa=" + TelefonoEmpresa.ToString() + " CodCiudadEmpresa=" + CodCiudadEmpresa.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " JornadaTrabajo=" + JornadaTrabajo.ToString() + " TipoVinculacion=" + TipoVinculacion.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEdificio=" + CodEdificio.ToString() + " OtraEnfermedad=" + OtraEnfermedad.ToString() + " CualOtraEnfermedad=" + CualOtraEnfermedad.ToString() + " CodFondoTipoPrimera=" + CodFondoTipoPrimera.ToString() + " CodFondoPrimera =" + CodFondoPrimera.ToString() + " ExpedienteCalificaPrimera =" + ExpedienteCalificaPrimera.ToString() + " FechaCalificaPrimera=" + FechaCalificaPrimera.ToString() + " CodFondoTipoSegunda=" + CodFondoTipoSegunda.ToString() + " CodFondoSegunda=" + CodFondoSegunda.ToString() + " ExpedienteCalificaSegunda=" + ExpedienteCalificaSegunda.ToString() + " FechaCalificaSegunda=" + FechaCalificaSegunda.ToString() + " CalificaJuntaRgional =" + CalificaJuntaRgional.ToString() + " JuntaRegional =" + JuntaRegional.ToString() + " ExpedienteJuntaRegional=" + ExpedienteJuntaRegional.ToString() + " FechaJuntaRegional=" + FechaJuntaRegional.ToString() + " CalificaJuntaNacional=" + CalificaJuntaNacional.ToString() + " ExpedienteJuntaNacional=" + ExpedienteJuntaNacional.ToString() + " FechaJuntaNacional=" + FechaJuntaNacional.ToString() + " CodFondoTipoDefinitiva=" + CodFondoTipoDefinitiva.ToString() + " CodFondoDefinitiva=" + CodFondoDefinitiva.ToString() + " FechaDefinitiva=" + FechaDefinitiva.ToString() + " FechaEstructuracion=" + FechaEstructuracion.ToString() + " CodFondoTipoPrimeraPCL=" + CodFondoTipoPrimeraPCL.ToString() + " CodFondoPrimeraPCL=" + CodFondoPrimeraPCL.ToString() + " FechaCalificaPrimeraPCL=" + FechaCalificaPrimeraPCL.ToString() + " CalificaJuntaRgionalPCL=" + CalificaJuntaRgionalPCL.ToString() + " JuntaRegionalPCL=" + JuntaRegionalPCL.ToString() + " ExpedienteJuntaRegionalPCL=" + ExpedienteJuntaRegionalPCL.ToString() + " FechaJuntaRegionalPCL=" + FechaJuntaRegionalPCL.ToString() + " CalificaJuntaNacionalPCL=" + CalificaJuntaNacionalPCL.ToString() + " ExpedienteJuntaNacionalPCL=" + ExpedienteJuntaNacionalPCL.ToString() + " FechaJuntaNacionalPCL=" + FechaJuntaNacionalPCL.ToString() + " CodFondoTipoDefinitivaPCL=" + CodFondoTipoDefinitivaPCL.ToString() + " CodFondoDefinitivaPCL=" + CodFondoDefinitivaPCL.ToString() + " PCLDefinitivo=" + PCLDefinitivo.ToString() + " FechaPCLDefinitivo=" + FechaPCLDefinitivo.ToString() + " FechaUltimaEvaluacion=" + FechaUltimaEvaluacion.ToString() + " PuntajeE3=" + PuntajeE3.ToString() + " ControlEspecificoE3=" + ControlEspecificoE3.ToString() + " EfectividadControlE3=" + EfectividadControlE3.ToString() + " Observacion=" + Observacion.ToString() + " IdentificacionResponsabelSGSST=" + IdentificacionResponsabelSGSST.ToString() + " IdentificacionRepresentante=" + IdentificacionRepresentante.ToString() + "ENFERMEDADHER=" + EnfHeredada.ToString() + " ARLCALIFICA=" + ArlCalifica.ToString() ;

            // Values are bound by name to the parameters the constructor created. These calls may
            // come in any order, but each name must match a name used in the insert text.
            Motor.Seguridad.Permiso("INVENFERMEDADLABORAL_TSS", "I");
			Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcIns, "Seccional", Seccional);
			Motor.ValorParam(dcIns, "FechaInvestigacion", FechaInvestigacion);
			Motor.ValorParam(dcIns, "NombreEmpresa", NombreEmpresa);
			Motor.ValorParam(dcIns, "NITEmpresa", NITEmpresa);
			Motor.ValorParam(dcIns, "ActividadEconomica", ActividadEconomica);
			Motor.ValorParam(dcIns, "CodigoCIIU", CodigoCIIU);
			Motor.ValorParam(dcIns, "DireccionEmpresa", DireccionEmpresa);
			Motor.ValorParam(dcIns, "TelefonoEmpresa", TelefonoEmpresa);
			Motor.ValorParam(dcIns, "CodCiudadEmpresa", CodCiudadEmpresa);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "JornadaTrabajo", JornadaTrabajo);
			Motor.ValorParam(dcIns, "TipoVinculacion", TipoVinculacion);
			Motor.ValorParam(dcIns, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcIns, "CodEdificio", CodEdificio);
			Motor.ValorParam(dcIns, "OtraEnfermedad", OtraEnfermedad);
			Motor.ValorParam(dcIns, "CualOtraEnfermedad", CualOtraEnfermedad);
			Motor.ValorParam(dcIns, "CodFondoTipoPrimera", CodFondoTipoPrimera);
			Motor.ValorParam(dcIns, "CodFondoPrimera", CodFondoPrimera);
			Motor.ValorParam(dcIns, "ExpedienteCalificaPrimera", ExpedienteCalificaPrimera);
			Motor.ValorParam(dcIns, "FechaCalificaPrimera", FechaCalificaPrimera);
			Motor.ValorParam(dcIns, "CodFondoTipoSegunda", CodFondoTipoSegunda);
			Motor.ValorParam(dcIns, "CodFondoSegunda", CodFondoSegunda);
			Motor.ValorParam(dcIns, "ExpedienteCalificaSegunda", ExpedienteCalificaSegunda);
			Motor.ValorParam(dcIns, "FechaCalificaSegunda", FechaCalificaSegunda);
			Motor.ValorParam(dcIns, "CalificaJuntaRgional", CalificaJuntaRgional);
			Motor.ValorParam(dcIns, "JuntaRegional", JuntaRegional);
			Motor.ValorParam(dcIns, "ExpedienteJuntaRegional", ExpedienteJuntaRegional);
			Motor.ValorParam(dcIns, "FechaJuntaRegional", FechaJuntaRegional);
			Motor.ValorParam(dcIns, "CalificaJuntaNacional", CalificaJuntaNacional);
			Motor.ValorParam(dcIns, "ExpedienteJuntaNacional", ExpedienteJuntaNacional);
			Motor.ValorParam(dcIns, "FechaJuntaNacional", FechaJuntaNacional);
			Motor.ValorParam(dcIns, "CodFondoTipoDefinitiva", CodFondoTipoDefinitiva);
			Motor.ValorParam(dcIns, "CodFondoDefinitiva", CodFondoDefinitiva);
			Motor.ValorParam(dcIns, "FechaDefinitiva", FechaDefinitiva);
			Motor.ValorParam(dcIns, "FechaEstructuracion", FechaEstructuracion);
			Motor.ValorParam(dcIns, "CodFondoTipoPrimeraPCL", CodFondoTipoPrimeraPCL);
			Motor.ValorParam(dcIns, "CodFondoPrimeraPCL", CodFondoPrimeraPCL);
			Motor.ValorParam(dcIns, "FechaCalificaPrimeraPCL", FechaCalificaPrimeraPCL);
			Motor.ValorParam(dcIns, "CalificaJuntaRgionalPCL", CalificaJuntaRgionalPCL);
			Motor.ValorParam(dcIns, "JuntaRegionalPCL", JuntaRegionalPCL);
			Motor.ValorParam(dcIns, "ExpedienteJuntaRegionalPCL", ExpedienteJuntaRegionalPCL);
			Motor.ValorParam(dcIns, "FechaJuntaRegionalPCL", FechaJuntaRegionalPCL);
			Motor.ValorParam(dcIns, "CalificaJuntaNacionalPCL", CalificaJuntaNacionalPCL);
			Motor.ValorParam(dcIns, "ExpedienteJuntaNacionalPCL", ExpedienteJuntaNacionalPCL);
			Motor.ValorParam(dcIns, "FechaJuntaNacionalPCL", FechaJuntaNacionalPCL);
			Motor.ValorParam(dcIns, "CodFondoTipoDefinitivaPCL", CodFondoTipoDefinitivaPCL);
			Motor.ValorParam(dcIns, "CodFondoDefinitivaPCL", CodFondoDefinitivaPCL);
			Motor.ValorParam(dcIns, "PCLDefinitivo", PCLDefinitivo);
			Motor.ValorParam(dcIns, "FechaPCLDefinitivo", FechaPCLDefinitivo);
			Motor.ValorParam(dcIns, "FechaUltimaEvaluacion", FechaUltimaEvaluacion);
			Motor.ValorParam(dcIns, "PuntajeE3", PuntajeE3);
			Motor.ValorParam(dcIns, "ControlEspecificoE3", ControlEspecificoE3);
			Motor.ValorParam(dcIns, "EfectividadControlE3", EfectividadControlE3);
			Motor.ValorParam(dcIns, "Observacion", Observacion);
			Motor.ValorParam(dcIns, "IdentificacionResponsabelSGSST", IdentificacionResponsabelSGSST);
			Motor.ValorParam(dcIns, "IdentificacionRepresentante", IdentificacionRepresentante);
			// Here the C# argument names differ from the parameter names: oGeneraAcccion,
			// oDireccionDespacho and oTelefonoDespacho feed GeneraAccion, DireccionDespacho and
			// TelefonoDespacho.
			Motor.ValorParam(dcIns, "GeneraAccion", oGeneraAcccion);
			Motor.ValorParam(dcIns, "DireccionDespacho", oDireccionDespacho);
			Motor.ValorParam(dcIns, "TelefonoDespacho", oTelefonoDespacho);
			
             // EnfHeredada and ArlCalifica feed ENFERMEDADHER and ARLCALIFICA, the last two
             // columns of the insert.
             Motor.ValorParam(dcIns, "ENFERMEDADHER", EnfHeredada);
            Motor.ValorParam(dcIns, "ARLCALIFICA", ArlCalifica);

            // The audit entry is written only after this returns, so an insert that throws is not
            // audited.
            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORAL_TSS", "I", ValorAGuardar);
        }

		/// <summary>
		/// Actualizar la entidad InvestigacionEnfermedadLaboral en la base de datos
		/// </summary>
		public void Actualizar(object CODREGISTRO, object Seccional, object FechaInvestigacion, object NombreEmpresa, object NITEmpresa, object ActividadEconomica, object CodigoCIIU, object DireccionEmpresa, object TelefonoEmpresa, object CodCiudadEmpresa, object CodEmpleado, object JornadaTrabajo, object TipoVinculacion, object CodCiudad, object CodEdificio, object OtraEnfermedad, object CualOtraEnfermedad, object CodFondoTipoPrimera, object CodFondoPrimera, object ExpedienteCalificaPrimera, object FechaCalificaPrimera, object CodFondoTipoSegunda, object CodFondoSegunda, object ExpedienteCalificaSegunda, object FechaCalificaSegunda, object CalificaJuntaRgional, object JuntaRegional, object ExpedienteJuntaRegional, object FechaJuntaRegional, object CalificaJuntaNacional, object ExpedienteJuntaNacional, object FechaJuntaNacional, object CodFondoTipoDefinitiva, object CodFondoDefinitiva, object FechaDefinitiva, object FechaEstructuracion, object CodFondoTipoPrimeraPCL, object CodFondoPrimeraPCL, object FechaCalificaPrimeraPCL, object CalificaJuntaRgionalPCL, object JuntaRegionalPCL, object ExpedienteJuntaRegionalPCL, object FechaJuntaRegionalPCL, object CalificaJuntaNacionalPCL, object ExpedienteJuntaNacionalPCL, object FechaJuntaNacionalPCL, object CodFondoTipoDefinitivaPCL, object CodFondoDefinitivaPCL, object PCLDefinitivo, object FechaPCLDefinitivo, object FechaUltimaEvaluacion, object PuntajeE3, object ControlEspecificoE3, object EfectividadControlE3, Object Observacion, Object IdentificacionResponsabelSGSST, Object IdentificacionRepresentante, Object oGeneraAcccion, Object oDireccionDespacho, Object oTelefonoDespacho, Object EnfHeredada, Object ArlCalifica)
		{
            // Same audit-first order as Insertar: a null argument throws before the permission
            // check and before the update is sent.
            string ValorAGuardar = " CODREGISTRO=" + CODREGISTRO.ToString() + " Seccional=" + Seccional.ToString() + " FechaInvestigacion=" + FechaInvestigacion.ToString() + " NombreEmpresa=" + NombreEmpresa.ToString() + " NITEmpresa=" + NITEmpresa.ToString() + " ActividadEconomica=" + ActividadEconomica.ToString() + " CodigoCIIU=" + CodigoCIIU.ToString() + " DireccionEmpresa=" + DireccionEmpresa.ToString() + " TelefonoEmpresa=" + TelefonoEmpresa.ToString() + " CodCiudadEmpresa=" + CodCiudadEmpresa.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " JornadaTrabajo=" + JornadaTrabajo.ToString() + " TipoVinculacion=" + TipoVinculacion.ToString() + " CodCiudad=" + CodCiudad.ToString() + " CodEdificio=" + CodEdificio.ToString() + " OtraEnfermedad=" + OtraEnfermedad.ToString() + " CualOtraEnfermedad=" + CualOtraEnfermedad.ToString() + " CodFondoTipoPrimera=" + CodFondoTipoPrimera.ToString() + " CodFondoPrimera =" + CodFondoPrimera.ToString() + " ExpedienteCalificaPrimera =" + ExpedienteCalificaPrimera.ToString() + " FechaCalificaPrimera=" + FechaCalificaPrimera.ToString() + " CodFondoTipoSegunda=" + CodFondoTipoSegunda.ToString() + " CodFondoSegunda=" + CodFondoSegunda.ToString() + " ExpedienteCalificaSegunda=" + ExpedienteCalificaSegunda.ToString() + " FechaCalificaSegunda=" + FechaCalificaSegunda.ToString() + " CalificaJuntaRgional =" + CalificaJuntaRgional.ToString() + " JuntaRegional =" + JuntaRegional.ToString() + " ExpedienteJuntaRegional=" + ExpedienteJuntaRegional.ToString() + " FechaJuntaRegional=" + FechaJuntaRegional.ToString() + " CalificaJuntaNacional=" + CalificaJuntaNacional.ToString() + " ExpedienteJuntaNacional=" + ExpedienteJuntaNacional.ToString() + " FechaJuntaNacional=" + FechaJuntaNacional.ToString() + " CodFondoTipoDefinitiva=" + CodFondoTipoDefinitiva.ToString() + " CodFondoDefinitiva=" + CodFondoDefinitiva.ToString() + " FechaDefinitiva=" + FechaDefinitiva.ToString() + " FechaEstructuracion=" + FechaEstructuracion.ToString() + " CodFondoTipoPrimeraPCL=" + CodFondoTipoPrimeraPCL.ToString() + " CodFondoPrimeraPCL=" + CodFondoPrimeraPCL.ToString() + " FechaCalificaPrimeraPCL=" + FechaCalificaPrimeraPCL.ToString() + " CalificaJuntaRgionalPCL=" + CalificaJuntaRgionalPCL.ToString() + " JuntaRegionalPCL=" + JuntaRegionalPCL.ToString() + " ExpedienteJuntaRegionalPCL=" + ExpedienteJuntaRegionalPCL.ToString() + " FechaJuntaRegionalPCL=" + FechaJuntaRegionalPCL.ToString() + " CalificaJuntaNacionalPCL=" + CalificaJuntaNacionalPCL.ToString() + " ExpedienteJuntaNacionalPCL=" + ExpedienteJuntaNacionalPCL.ToString() + " FechaJuntaNacionalPCL=" + FechaJuntaNacionalPCL.ToString() + " CodFondoTipoDefinitivaPCL=" + CodFondoTipoDefinitivaPCL.ToString() + " CodFondoDefinitivaPCL=" + CodFondoDefinitivaPCL.ToString() + " PCLDefinitivo=" + PCLDefinitivo.ToString() + " FechaPCLDefinitivo=" + FechaPCLDefinitivo.ToString() + " FechaUltimaEvaluacion=" + FechaUltimaEvaluacion.ToString() + " PuntajeE3=" + PuntajeE3.ToString() + " ControlEspecificoE3=" + ControlEspecificoE3.ToString() + " EfectividadControlE3=" + EfectividadControlE3.ToString() + " Observacion=" + Observacion.ToString() + " IdentificacionResponsabelSGSST=" + IdentificacionResponsabelSGSST.ToString() + " IdentificacionRepresentante=" + IdentificacionRepresentante.ToString() + "ENFERMEDADHER=" + EnfHeredada.ToString() + " ARLCALIFICA=" + ArlCalifica.ToString();

            // CODREGISTRO is bound like the other values but appears only in the WHERE clause,
            // where it selects the row to overwrite. If no row has that key, the update changes
            // nothing.
            Motor.Seguridad.Permiso("INVENFERMEDADLABORAL_TSS", "U");
			Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcUpd, "Seccional", Seccional);
			Motor.ValorParam(dcUpd, "FechaInvestigacion", FechaInvestigacion);
			Motor.ValorParam(dcUpd, "NombreEmpresa", NombreEmpresa);
			Motor.ValorParam(dcUpd, "NITEmpresa", NITEmpresa);
			Motor.ValorParam(dcUpd, "ActividadEconomica", ActividadEconomica);
			Motor.ValorParam(dcUpd, "CodigoCIIU", CodigoCIIU);
			Motor.ValorParam(dcUpd, "DireccionEmpresa", DireccionEmpresa);
			Motor.ValorParam(dcUpd, "TelefonoEmpresa", TelefonoEmpresa);
			Motor.ValorParam(dcUpd, "CodCiudadEmpresa", CodCiudadEmpresa);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "JornadaTrabajo", JornadaTrabajo);
			Motor.ValorParam(dcUpd, "TipoVinculacion", TipoVinculacion);
			Motor.ValorParam(dcUpd, "CodCiudad", CodCiudad);
			Motor.ValorParam(dcUpd, "CodEdificio", CodEdificio);
			Motor.ValorParam(dcUpd, "OtraEnfermedad", OtraEnfermedad);
			Motor.ValorParam(dcUpd, "CualOtraEnfermedad", CualOtraEnfermedad);
			Motor.ValorParam(dcUpd, "CodFondoTipoPrimera", CodFondoTipoPrimera);
			Motor.ValorParam(dcUpd, "CodFondoPrimera", CodFondoPrimera);
			Motor.ValorParam(dcUpd, "ExpedienteCalificaPrimera", ExpedienteCalificaPrimera);
			Motor.ValorParam(dcUpd, "FechaCalificaPrimera", FechaCalificaPrimera);
			Motor.ValorParam(dcUpd, "CodFondoTipoSegunda", CodFondoTipoSegunda);
			Motor.ValorParam(dcUpd, "CodFondoSegunda", CodFondoSegunda);
			Motor.ValorParam(dcUpd, "ExpedienteCalificaSegunda", ExpedienteCalificaSegunda);
			Motor.ValorParam(dcUpd, "FechaCalificaSegunda", FechaCalificaSegunda);
			Motor.ValorParam(dcUpd, "CalificaJuntaRgional", CalificaJuntaRgional);
			Motor.ValorParam(dcUpd, "JuntaRegional", JuntaRegional);
			Motor.ValorParam(dcUpd, "ExpedienteJuntaRegional", ExpedienteJuntaRegional);
			Motor.ValorParam(dcUpd, "FechaJuntaRegional", FechaJuntaRegional);
			Motor.ValorParam(dcUpd, "CalificaJuntaNacional", CalificaJuntaNacional);
			Motor.ValorParam(dcUpd, "ExpedienteJuntaNacional", ExpedienteJuntaNacional);
			Motor.ValorParam(dcUpd, "FechaJuntaNacional", FechaJuntaNacional);
			Motor.ValorParam(dcUpd, "CodFondoTipoDefinitiva", CodFondoTipoDefinitiva);
			Motor.ValorParam(dcUpd, "CodFondoDefinitiva", CodFondoDefinitiva);
			Motor.ValorParam(dcUpd, "FechaDefinitiva", FechaDefinitiva);
			Motor.ValorParam(dcUpd, "FechaEstructuracion", FechaEstructuracion);
			Motor.ValorParam(dcUpd, "CodFondoTipoPrimeraPCL", CodFondoTipoPrimeraPCL);
			Motor.ValorParam(dcUpd, "CodFondoPrimeraPCL", CodFondoPrimeraPCL);
			Motor.ValorParam(dcUpd, "FechaCalificaPrimeraPCL", FechaCalificaPrimeraPCL);
			Motor.ValorParam(dcUpd, "CalificaJuntaRgionalPCL", CalificaJuntaRgionalPCL);
			Motor.ValorParam(dcUpd, "JuntaRegionalPCL", JuntaRegionalPCL);
			Motor.ValorParam(dcUpd, "ExpedienteJuntaRegionalPCL", ExpedienteJuntaRegionalPCL);
			Motor.ValorParam(dcUpd, "FechaJuntaRegionalPCL", FechaJuntaRegionalPCL);
			Motor.ValorParam(dcUpd, "CalificaJuntaNacionalPCL", CalificaJuntaNacionalPCL);
			Motor.ValorParam(dcUpd, "ExpedienteJuntaNacionalPCL", ExpedienteJuntaNacionalPCL);
			Motor.ValorParam(dcUpd, "FechaJuntaNacionalPCL", FechaJuntaNacionalPCL);
			Motor.ValorParam(dcUpd, "CodFondoTipoDefinitivaPCL", CodFondoTipoDefinitivaPCL);
			Motor.ValorParam(dcUpd, "CodFondoDefinitivaPCL", CodFondoDefinitivaPCL);
			Motor.ValorParam(dcUpd, "PCLDefinitivo", PCLDefinitivo);
			Motor.ValorParam(dcUpd, "FechaPCLDefinitivo", FechaPCLDefinitivo);
			Motor.ValorParam(dcUpd, "FechaUltimaEvaluacion", FechaUltimaEvaluacion);
			Motor.ValorParam(dcUpd, "PuntajeE3", PuntajeE3);
			Motor.ValorParam(dcUpd, "ControlEspecificoE3", ControlEspecificoE3);
			Motor.ValorParam(dcUpd, "EfectividadControlE3", EfectividadControlE3);
			Motor.ValorParam(dcUpd, "Observacion", Observacion);
			Motor.ValorParam(dcUpd, "IdentificacionResponsabelSGSST", IdentificacionResponsabelSGSST);
			Motor.ValorParam(dcUpd, "IdentificacionRepresentante", IdentificacionRepresentante);
			Motor.ValorParam(dcUpd, "GeneraAccion", oGeneraAcccion);
			Motor.ValorParam(dcUpd, "DireccionDespacho", oDireccionDespacho);
			Motor.ValorParam(dcUpd, "TelefonoDespacho", oTelefonoDespacho);
            Motor.ValorParam(dcUpd, "ENFERMEDADHER", EnfHeredada);
            Motor.ValorParam(dcUpd, "ARLCALIFICA", ArlCalifica);

            // The number of affected rows is not read, so a key with no matching row still reaches
            // the audit entry below.
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORAL_TSS", "U", ValorAGuardar);
		}

		/// <summary>
		/// Cargar la entidad InvestigacionEnfermedadLaboral que cumpla con el filtro de la base de datos
		/// </summary>
		public void Seleccionar(decimal CodRegistro)
		{
			// Seleccionar is the only load in this class that also writes an audit entry, with
			// action S.
			string ValorAGuardar = " CodRegistro=" + CodRegistro.ToString();

            Motor.Seguridad.Permiso("INVENFERMEDADLABORAL_TSS", "S");
			// Rebinds the key on the fixed dcSel command. The rows then go into the
			// INVENFERMEDADLABORAL_TSS table that DataSource returns.
			Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);

            Motor.CargarDatos(dsPrincipal, daDatos, "INVENFERMEDADLABORAL_TSS");

			Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORAL_TSS", "S", ValorAGuardar);
		}




		/// <summary>
		/// Borrar la entidad InvestigacionEnfermedadLaboral en la base de datos
		/// </summary>
		public void Borrar(decimal CodRegistro)
		{
			string ValorAGuardar = " CodRegistro=" + CodRegistro.ToString();

            Motor.Seguridad.Permiso("INVENFERMEDADLABORAL_TSS", "D");
			// Only the main row is deleted. Child rows that point to it through CODINVESTIGACION
			// are not deleted by this method.
			Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);

            Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista("SO", "INVENFERMEDADLABORAL_TSS", "D", ValorAGuardar);
		}

        // Retornar el command generado por filtro
        public IDbCommand CargarFiltro(object CodEmpleado, object CodSeccional)
        {
            // A new command is created on every call, on the shared connection, and returned to
            // the caller. This class keeps no reference to it and does not dispose it.
            IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
            {
                // Each condition is added only when its value is not empty text, and each begins
                // with ' AND ', so the text can only follow an existing condition. With both
                // values empty, the command text stays empty. For example, CodEmpleado '' and
                // CodSeccional '3' give ' AND CODEMPRESA = ' followed by the placeholder. A null
                // argument throws on ToString.
                if (CodEmpleado.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", dcFiltro);
                // The seccional value is matched against CODEMPRESA as a bound parameter.
                if (CodSeccional.ToString() != "")
                    dcFiltro.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcFiltro, "CODEMPRESA", CodSeccional.ToString());
                return dcFiltro;
            }
        }

        /// <summary>
        /// Returns the Filtro table of whatever DataSet has been placed in the public dsFiltro
        /// field.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Retornar el DataSource del DataSet DataSet 
        /// </summary>
        public DataTable DataSource
        {
            // Returns the main table filled by Seleccionar, or null if dsPrincipal holds no table
            // of that name.
            get
            {
                return dsPrincipal.Tables["INVENFERMEDADLABORAL_TSS"];
            }
        }
    }
}
