/*
 * Manages the NORMOGRAMA_TSS table and three child tables linked to it by CODDOCUMENTO: dates,
 * change controls and external documents. The constructor builds one shared connection, fixed
 * insert, update, delete and select commands for the main table, and data adapters over the select
 * commands. The main-table methods only fill parameter values, while the child-table methods
 * rewrite the text and parameters of dcInsDatos, dcSelFechas or dcSelCC on every call. Most
 * methods first check a permission through Motor.Seguridad.Permiso, then run through Motor, and
 * every write then logs an audit entry through Motor.Auditoria.Pista. Loaded rows go into
 * dsNormograma and are read back through the DataSource properties, so a Seleccionar or Cargar
 * call has to run before its property is read.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Clase para el manejo de la tabla NORMOGRAMA_TSS.<br></br>
	/// Notas: <br></br>
	/// - Requiere las clases: NormogramaDs.
	/// </summary>
    public class NormogramaBD : BaseBD
	{
		// Declaraciones
		/// <summary>
		/// Data Set de la tabla NORMOGRAMA_TSS.
		/// </summary>
        private NormogramaDs dsNormograma;
        /// <summary>
        /// The main-table commands keep the text set in the constructor and get only new values.
        /// dcInsDatos, dcSelFechas and dcSelCC get new text and new parameters on each use, so
        /// calls that share one of them on the same instance must not run at the same time.
        /// </summary>
        private IDbCommand dcIns, dcInsDatos, dcUpd, dcDel, dcSel, dcSelFechas, dcSelCC, dcSelGeneral, dcSelFiltro;
        private IDbConnection cnBD;
        /// <summary>
        /// Each adapter created in the constructor wraps one select command. Whatever text and
        /// parameters that command holds when Motor.CargarDatos runs decide what gets loaded.
        /// </summary>
        private IDbDataAdapter daDatos, daDatosFecha, daDatosCC, daFiltro, daSelGeneral;
        /// <summary>
        /// DataSourceFiltro reads this DataSet. This file gives it no value, so it stays null until
        /// it is assigned from outside.
        /// </summary>
        public DataSet dsFiltro;

        public NormogramaBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsNormograma = new NormogramaDs();
            // The select commands below, and the command CargarFiltro builds, all use this one
            // connection object, so disposing it in Dispose affects all of them.
            cnBD = Motor.CrearConnection();

            // The SQL set after these lines uses Motor.CrearParam to add each named parameter to
            // its command and to return the placeholder text put into the statement. Insertar,
            // Actualizar, Seleccionar and Borrar later set values only by those names, so a
            // renamed parameter must change in both places.
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            // Adapters are bound to the command objects, not to their text. This lets
            // CargarFechas, CargarCC and CargarDocumentoExterno replace the text later and still
            // load through the same adapter.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // Insertar
            dcIns.CommandText = "Insert into NORMOGRAMA_TSS(CODDOCUMENTO, TIPOPROCESO, TIPODOCUMENTO, CODIGO, NOMBRE, ESTADO, " +
                " ORGANOAPRUEBA, ACCESO, VERSIONACTUAL, VIGENTEDESDE, FECHAEXPEDICION, ENTIDADEXPIDE, SITIOCONSULTA, " +
                " OBSERVACIONES, ESTADOREGISTRO, FECHAACTUALIZACION, OBLIGATORIO) values(" +
                Motor.CrearParam(dcIns, "CODDOCUMENTO") + "," + Motor.CrearParam(dcIns, "TIPOPROCESO") + "," + Motor.CrearParam(dcIns, "TIPODOCUMENTO") + "," + 
                Motor.CrearParam(dcIns, "CODIGO") + "," + Motor.CrearParam(dcIns, "NOMBRE") + "," + Motor.CrearParam(dcIns, "ESTADO") + "," + 
                Motor.CrearParam(dcIns, "ORGANOAPRUEBA") + "," + Motor.CrearParam(dcIns, "ACCESO") + "," + Motor.CrearParam(dcIns, "VERSIONACTUAL") + "," + 
                Motor.CrearParam(dcIns, "VIGENTEDESDE") + "," + Motor.CrearParam(dcIns, "FECHAEXPEDICION") + "," + Motor.CrearParam(dcIns, "ENTIDADEXPIDE") + "," + 
                Motor.CrearParam(dcIns, "SITIOCONSULTA") + "," + Motor.CrearParam(dcIns, "OBSERVACIONES") + "," + Motor.CrearParam(dcIns, "ESTADOREGISTRO") + "," + 
                Motor.CrearParam(dcIns, "FECHAACTUALIZACION") + "," + Motor.CrearParam(dcIns, "OBLIGATORIO") + ")";

            // Actualizar
            dcUpd.CommandText = "Update NORMOGRAMA_TSS set TIPOPROCESO=" + Motor.CrearParam(dcUpd, "TIPOPROCESO") + ", TIPODOCUMENTO=" + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") + ", CODIGO=" + 
                Motor.CrearParam(dcUpd, "CODIGO") + ", NOMBRE=" + Motor.CrearParam(dcUpd, "NOMBRE") + ", ESTADO=" + Motor.CrearParam(dcUpd, "ESTADO") + ", ORGANOAPRUEBA=" + 
                Motor.CrearParam(dcUpd, "ORGANOAPRUEBA") + ", VERSIONACTUAL=" + Motor.CrearParam(dcUpd, "VERSIONACTUAL") + ", ACCESO=" + Motor.CrearParam(dcUpd, "ACCESO") + ", VIGENTEDESDE=" + 
                Motor.CrearParam(dcUpd, "VIGENTEDESDE") + ", FECHAEXPEDICION=" + Motor.CrearParam(dcUpd, "FECHAEXPEDICION") + ", ENTIDADEXPIDE=" + Motor.CrearParam(dcUpd, "ENTIDADEXPIDE") + ", SITIOCONSULTA=" + 
                Motor.CrearParam(dcUpd, "SITIOCONSULTA") + ", OBSERVACIONES=" + Motor.CrearParam(dcUpd, "OBSERVACIONES") + ", ESTADOREGISTRO=" + Motor.CrearParam(dcUpd, "ESTADOREGISTRO") + ", FECHAACTUALIZACION=" + 
                Motor.CrearParam(dcUpd, "FECHAACTUALIZACION") + ", OBLIGATORIO=" + Motor.CrearParam(dcUpd, "OBLIGATORIO") + " where CODDOCUMENTO=" + Motor.CrearParam(dcUpd, "CODDOCUMENTO");

            // Eliminar
            dcDel.CommandText = "Delete from NORMOGRAMA_TSS " + " where CODDOCUMENTO=" + Motor.CrearParam(dcDel, "CODDOCUMENTO");

            // Seleccionar
            dcSel.CommandText = "Select CODDOCUMENTO, TIPOPROCESO, TIPODOCUMENTO, CODIGO, NOMBRE, ESTADO, ORGANOAPRUEBA, ACCESO, VERSIONACTUAL, " +
                " VIGENTEDESDE, FECHAEXPEDICION, ENTIDADEXPIDE, SITIOCONSULTA, OBSERVACIONES, ESTADOREGISTRO, FECHAACTUALIZACION, OBLIGATORIO " +
                "from NORMOGRAMA_TSS " + " where CODDOCUMENTO=" + Motor.CrearParam(dcSel, "CODDOCUMENTO");
        }

        /// <summary>
        /// Standard dispose pattern: managed objects are released only when disposing is true, as
        /// from an explicit Dispose call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Se liberan los recursos
                cnBD.Dispose();
                dsNormograma.Dispose();
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            // The references are cleared whether or not disposing is true, and base cleanup runs
            // last, after this class's own fields.
            cnBD = null;
            dsNormograma = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Adds one date row for a document. The permission check, the command build, the execution
        /// and the audit entry run in that order, so a failed permission or a failed insert leaves
        /// no audit entry.
        /// </summary>
        public void InsertarFecha(Object oCODFECHA, Object oCODDOCUMENTO, Object oFECHA, Object oOBSERVACION)
        {
            Motor.Seguridad.Permiso("NORMOGRAMAFECHA_TSS ", "I");

            // dcInsDatos is shared by six methods. Clearing it drops placeholders left from the
            // previous statement, so the parameter set matches the text built next.
            dcInsDatos.Parameters.Clear();
            // Convert.ToDateTime runs while the text is being built. A string it can't parse
            // throws a FormatException before anything reaches the database, and a null value
            // becomes DateTime.MinValue.
            dcInsDatos.CommandText = "INSERT INTO NORMOGRAMAFECHA_TSS (CODFECHA, CODDOCUMENTO, FECHA, OBSERVACION) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos,"CODFECHA", oCODFECHA) + ", " + Motor.CrearParam(dcInsDatos,"CODDOCUMENTO", oCODDOCUMENTO) + ", " + Motor.CrearParam(dcInsDatos,"FECHA", Convert.ToDateTime(oFECHA)) + ", " + Motor.CrearParam(dcInsDatos,"OBSERVACION", oOBSERVACION) + ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            // The audit string is built only after the insert succeeds, using each argument's
            // ToString form.
            String sVlrs = String.Format("CODFECHA=={0},CODDOCUMENTO={1},FECHA={2}", oCODFECHA.ToString(), oCODDOCUMENTO.ToString(), oFECHA.ToString());
            Motor.Auditoria.Pista("SO", "NORMOGRAMAFECHA_TSS ", "I", sVlrs);
        }

        /// <summary>
        /// Adds a change-control row, where VERSION, JUSTIFICACION, RESPONSABLE and SOPORTE are
        /// passed as given. The permission check, insert and audit entry run in the same order as
        /// in InsertarFecha.
        /// </summary>
        public void InsertarControlCambio(Object oCODCONTROL, Object oCODDOCUMENTO, Object oVERSION, Object oFECHA, Object oJUSTIFICACION, Object oRESPONSABLE, Object oSOPORTE)
        {
            Motor.Seguridad.Permiso("NORMOGRAMACC_TSS ", "I");

            dcInsDatos.Parameters.Clear();
            // Each CrearParam call both names a parameter carrying its value and returns the
            // placeholder, so the column list and the VALUES list must stay in the same order.
            dcInsDatos.CommandText = "INSERT INTO NORMOGRAMACC_TSS (CODCONTROL, CODDOCUMENTO, VERSION, FECHA, JUSTIFICACION, RESPONSABLE, SOPORTE) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos,"CODCONTROL", oCODCONTROL) + ", " + Motor.CrearParam(dcInsDatos,"CODDOCUMENTO", oCODDOCUMENTO) + ", " + Motor.CrearParam(dcInsDatos,"VERSION", oVERSION) + ", " + Motor.CrearParam(dcInsDatos,"FECHA", Convert.ToDateTime(oFECHA)) + ", " + Motor.CrearParam(dcInsDatos,"JUSTIFICACION", oJUSTIFICACION) + ", " + Motor.CrearParam(dcInsDatos,"RESPONSABLE", oRESPONSABLE) + ", " + Motor.CrearParam(dcInsDatos,"SOPORTE", oSOPORTE) + ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            // Every argument, including the optional-looking SOPORTE, is converted with ToString,
            // so each one must be non-null for the audit step.
            String sVlrs = String.Format("CODCONTROL=={0},CODDOCUMENTO={1},VERSION={2},FECHA={3},JUSTIFICACION={4},RESPONSABLE={5},SOPORTE={6}", oCODCONTROL.ToString(), oCODDOCUMENTO.ToString(), oVERSION.ToString(), oFECHA.ToString(), oJUSTIFICACION.ToString(), oRESPONSABLE.ToString(), oSOPORTE.ToString());
            Motor.Auditoria.Pista("SO", "NORMOGRAMACC_TSS ", "I", sVlrs);
        }

        /// <summary>
        /// Adds an external-document row for CODDOCUMENTO, using the same reset, build, execute and
        /// audit steps as the other child inserts.
        /// </summary>
        public void InsertarDocumentoExterno(Object oCODREGISTRO, Object oCODDOCUMENTO, Object oDESCRIPCION, Object oFECHA, Object oSOPORTE)
        {
            Motor.Seguridad.Permiso("NORMOGRAMAEXT_TSS ", "I");

            dcInsDatos.Parameters.Clear();
            // Only FECHA is converted before it is bound. DESCRIPCION and SOPORTE go to the
            // database as the objects they are.
            dcInsDatos.CommandText = "INSERT INTO NORMOGRAMAEXT_TSS (CODREGISTRO, CODDOCUMENTO, DESCRIPCION, FECHA, SOPORTE) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos,"CODREGISTRO", oCODREGISTRO) + ", " + Motor.CrearParam(dcInsDatos,"CODDOCUMENTO", oCODDOCUMENTO) + ", " + Motor.CrearParam(dcInsDatos,"DESCRIPCION", oDESCRIPCION) + ", " + Motor.CrearParam(dcInsDatos,"FECHA", Convert.ToDateTime(oFECHA)) + ", " + Motor.CrearParam(dcInsDatos,"SOPORTE", oSOPORTE) + ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            String sVlrs = String.Format("CODREGISTRO={0},CODDOCUMENTO={1},DESCRIPCION={2},FECHA={3},SOPORTE={4}", oCODREGISTRO.ToString(), oCODDOCUMENTO.ToString(), oDESCRIPCION.ToString(), oFECHA.ToString(), oSOPORTE.ToString());
            Motor.Auditoria.Pista("SO", "NORMOGRAMAEXT_TSS ", "I", sVlrs);
        }
        /// <summary>
        /// Metodo para insertar.
        /// </summary>
        /// <param name="CodDocumento">Objeto del campo CODDOCUMENTO del tipo Decimal.</param>
        /// <param name="TipoProceso">Objeto del campo TIPOPROCESO del tipo Decimal.</param>
        /// <param name="TipoDocumento">Objeto del campo TIPODOCUMENTO del tipo Decimal.</param>
        /// <param name="Codigo">Objeto del campo CODIGO del tipo String.</param>
        /// <param name="Nombre">Objeto del campo NOMBRE del tipo String.</param>
        /// <param name="Estado">Objeto del campo ESTADO del tipo String.</param>
        /// <param name="OrganoAprueba">Objeto del campo ORGANOAPRUEBA del tipo String.</param>
        /// <param name="Acceso">Objeto del campo ACCESO del tipo String.</param>
        /// <param name="VersionActual">Objeto del campo VERSIONACTUAL del tipo String.</param>
        /// <param name="VigenteDesde">Objeto del campo VIGENTEDESDE del tipo DateTime.</param>
        /// <param name="FechaExpedicion">Objeto del campo FECHAEXPEDICION del tipo DateTime.</param>
        /// <param name="EntidadExpide">Objeto del campo ENTIDADEXPIDE del tipo String.</param>
        /// <param name="SitioConsulta">Objeto del campo SITIOCONSULTA del tipo String.</param>
        /// <param name="Observaciones">Objeto del campo OBSERVACIONES del tipo String.</param>
        /// <param name="EstadoRegistro">Objeto del campo ESTADOREGISTRO del tipo String.</param>
		/// <param name="Obligatorio">Objeto del campo OBLIGATORIO del tipo Boolean.</param>
        /// <remarks>La fecha de actualizacion se calcula en el método.</remarks>
        public void Insertar(Object CodDocumento, Object TipoProceso, Object TipoDocumento, Object Codigo, Object Nombre, Object Estado, Object OrganoAprueba, Object Acceso, Object VersionActual, Object VigenteDesde, Object FechaExpedicion, Object EntidadExpide, Object SitioConsulta, Object Observaciones, Object EstadoRegistro, Object Obligatorio)
        {
            // The audit text is built before the permission check. A null argument therefore
            // throws a NullReferenceException here, before any permission or database work. A
            // DBNull argument turns into an empty value in the text.
            String sVlrs = " CodDocumento=" + CodDocumento.ToString() + " TipoProceso=" + TipoProceso.ToString() + " TipoDocumento=" + TipoDocumento.ToString() + " Codigo=" + Codigo.ToString() + " Nombre=" + Nombre.ToString() + " Estado=" + Estado.ToString() + " OrganoAprueba=" + OrganoAprueba.ToString() + " Acceso=" + Acceso.ToString() + " VersionActual=" + VersionActual.ToString() + " VigenteDesde=" + VigenteDesde.ToString() + " FechaExpedicion=" + FechaExpedicion.ToString() + " EntidadExpide=" + EntidadExpide.ToString() + " SitioConsulta=" + SitioConsulta.ToString() + " Observaciones=" + Observaciones.ToString() + " EstadoRegistro=" + EstadoRegistro.ToString() + " Obligatorio=" + Obligatorio.ToString();

            // A missing insert permission stops the method here, and no parameter is touched.
            Motor.Seguridad.Permiso("NORMOGRAMA", "I");

            // These names must match the ones the constructor gave CrearParam for dcIns. Every
            // value is set again on each call, so nothing is left over from an earlier insert.
            Motor.ValorParam(dcIns, "CODDOCUMENTO", CodDocumento);
            Motor.ValorParam(dcIns, "TIPOPROCESO", TipoProceso);
            Motor.ValorParam(dcIns, "TIPODOCUMENTO", TipoDocumento);
            Motor.ValorParam(dcIns, "CODIGO", Codigo);
            Motor.ValorParam(dcIns, "NOMBRE", Nombre);
            Motor.ValorParam(dcIns, "ESTADO", Estado);
            Motor.ValorParam(dcIns, "ORGANOAPRUEBA", OrganoAprueba);
            Motor.ValorParam(dcIns, "ACCESO", Acceso);
            Motor.ValorParam(dcIns, "VERSIONACTUAL", VersionActual);
            Motor.ValorParam(dcIns, "VIGENTEDESDE", VigenteDesde);
            Motor.ValorParam(dcIns, "FECHAEXPEDICION", FechaExpedicion);
            Motor.ValorParam(dcIns, "ENTIDADEXPIDE", EntidadExpide);
            Motor.ValorParam(dcIns, "SITIOCONSULTA", SitioConsulta);
            Motor.ValorParam(dcIns, "OBSERVACIONES", Observaciones);
            Motor.ValorParam(dcIns, "ESTADOREGISTRO", EstadoRegistro);
            // The caller doesn't supply FECHAACTUALIZACION; it is taken from the local clock at
            // the moment of the call.
            Motor.ValorParam(dcIns, "FECHAACTUALIZACION", DateTime.Now);
            Motor.ValorParam(dcIns, "OBLIGATORIO", Obligatorio);
            // The audit entry is written only if the insert returns without an exception.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SO", "NORMOGRAMA", "I", sVlrs);
        }

        /// <summary>
        /// Metodo para actualizar.
        /// </summary>
        /// <param name="CodDocumento">Objeto del campo CODDOCUMENTO del tipo Decimal.</param>
        /// <param name="TipoProceso">Objeto del campo TIPOPROCESO del tipo Decimal.</param>
        /// <param name="TipoDocumento">Objeto del campo TIPODOCUMENTO del tipo Decimal.</param>
        /// <param name="Codigo">Objeto del campo CODIGO del tipo String.</param>
        /// <param name="Nombre">Objeto del campo NOMBRE del tipo String.</param>
        /// <param name="Estado">Objeto del campo ESTADO del tipo String.</param>
        /// <param name="OrganoAprueba">Objeto del campo ORGANOAPRUEBA del tipo String.</param>
        /// <param name="Acceso">Objeto del campo ACCESO del tipo String.</param>
        /// <param name="VersionActual">Objeto del campo VERSIONACTUAL del tipo String.</param>
        /// <param name="VigenteDesde">Objeto del campo VIGENTEDESDE del tipo DateTime.</param>
        /// <param name="FechaExpedicion">Objeto del campo FECHAEXPEDICION del tipo DateTime.</param>
        /// <param name="EntidadExpide">Objeto del campo ENTIDADEXPIDE del tipo String.</param>
        /// <param name="SitioConsulta">Objeto del campo SITIOCONSULTA del tipo String.</param>
        /// <param name="Observaciones">Objeto del campo OBSERVACIONES del tipo String.</param>
        /// <param name="EstadoRegistro">Objeto del campo ESTADOREGISTRO del tipo String.</param>
		/// <param name="Obligatorio">Objeto del campo OBLIGATORIO del tipo Boolean.</param>
        /// <remarks> La fecha de actualizacion se calcula en el método.</remarks>
        public void Actualizar(Object CodDocumento, Object TipoProceso, Object TipoDocumento, Object Codigo, Object Nombre, Object Estado, Object OrganoAprueba, Object Acceso, Object VersionActual, Object VigenteDesde, Object FechaExpedicion, Object EntidadExpide, Object SitioConsulta, Object Observaciones, Object EstadoRegistro, Object Obligatorio)
        {
            // As in Insertar, every argument goes through ToString before the permission check, so
            // a null argument fails before any database work.
            String sVlrs = " CodDocumento=" + CodDocumento.ToString() + " TipoProceso=" + TipoProceso.ToString() + " TipoDocumento=" + TipoDocumento.ToString() + " Codigo=" + Codigo.ToString() + " Nombre=" + Nombre.ToString() + " Estado=" + Estado.ToString() + " OrganoAprueba=" + OrganoAprueba.ToString() + " Acceso=" + Acceso.ToString() + " VersionActual=" + VersionActual.ToString() + " VigenteDesde=" + VigenteDesde.ToString() + " FechaExpedicion=" + FechaExpedicion.ToString() + " EntidadExpide=" + EntidadExpide.ToString() + " SitioConsulta=" + SitioConsulta.ToString() + " Observaciones=" + Observaciones.ToString() + " EstadoRegistro=" + EstadoRegistro.ToString() + " Obligatorio=" + Obligatorio.ToString();

            Motor.Seguridad.Permiso("NORMOGRAMA", "U");

            // CODDOCUMENTO feeds only the WHERE clause of the constructor's update, so it picks
            // the row to change and the key itself is never changed. A code with no matching row
            // updates nothing.
            Motor.ValorParam(dcUpd, "CODDOCUMENTO", CodDocumento);
            Motor.ValorParam(dcUpd, "TIPOPROCESO", TipoProceso);
            Motor.ValorParam(dcUpd, "TIPODOCUMENTO", TipoDocumento);
            Motor.ValorParam(dcUpd, "CODIGO", Codigo);
            Motor.ValorParam(dcUpd, "NOMBRE", Nombre);
            Motor.ValorParam(dcUpd, "ESTADO", Estado);
            Motor.ValorParam(dcUpd, "ORGANOAPRUEBA", OrganoAprueba);
            Motor.ValorParam(dcUpd, "ACCESO", Acceso);
            Motor.ValorParam(dcUpd, "VERSIONACTUAL", VersionActual);
            Motor.ValorParam(dcUpd, "VIGENTEDESDE", VigenteDesde);
            Motor.ValorParam(dcUpd, "FECHAEXPEDICION", FechaExpedicion);
            Motor.ValorParam(dcUpd, "ENTIDADEXPIDE", EntidadExpide);
            Motor.ValorParam(dcUpd, "SITIOCONSULTA", SitioConsulta);
            Motor.ValorParam(dcUpd, "OBSERVACIONES", Observaciones);
            Motor.ValorParam(dcUpd, "ESTADOREGISTRO", EstadoRegistro);
            // Every update stamps the current local time, in the same way as Insertar.
            Motor.ValorParam(dcUpd, "FECHAACTUALIZACION", DateTime.Now);
            Motor.ValorParam(dcUpd, "OBLIGATORIO", Obligatorio);

            // All sixteen supplied columns are overwritten. A caller changing one field still has
            // to pass the current values of all the others.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "NORMOGRAMA", "U", sVlrs);
        }

        /// <summary>
        /// Metodo para consultar.
        /// </summary>
        /// <param name="CodDocumento">Objeto del campo CODDOCUMENTO del tipo Decimal.</param>
        public void Seleccionar(decimal CodDocumento)
        {
            // A decimal can't be null, so building the audit text can't fail here.
            String sVlrs = " CodDocumento=" + CodDocumento.ToString();

            Motor.Seguridad.Permiso("NORMOGRAMA", "S");
            // Fills the key placeholder of the constructor's dcSel. daDatos wraps that command, so
            // the load below uses this value.
            Motor.ValorParam(dcSel, "CodDocumento", CodDocumento);
            // Rows land in the NORMOGRAMA_TSS table of dsNormograma, which the DataSource property
            // returns.
            Motor.CargarDatos(dsNormograma, daDatos, "NORMOGRAMA_TSS");
            Motor.Auditoria.Pista("SO", "NORMOGRAMA", "S", sVlrs);
        }

        /// <summary>
        /// Metodo para borrar.
        /// </summary>
        /// <param name="CodDocumento">Objeto del campo CODDOCUMENTO del tipo Decimal.</param>
        public void Borrar(decimal CodDocumento)
        {
            // The audit text is built first but written only after the delete runs.
            String sVlrs = " CodDocumento=" + CodDocumento.ToString();

            Motor.Seguridad.Permiso("NORMOGRAMA", "D");
            // Sets the key placeholder of the constructor's delete command. The statement removes
            // only rows with this exact CODDOCUMENTO; the child tables are not touched here.
            Motor.ValorParam(dcDel, "CodDocumento", CodDocumento);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "NORMOGRAMA", "D", sVlrs);
        }

        /// <summary>
        /// Builds a filter command from up to five criteria and returns it to the caller, who owns
        /// it. The local dcSel hides the field of the same name, so the constructor's select
        /// command is not changed.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodDocumento, Object TipoProceso, Object TipoDocumento, Object Estado, Object Acceso)
        {
            IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {

                // A criterion counts as given when its ToString is not empty, so DBNull.Value and
                // "" both skip it, and a null argument throws. For example, with only Estado
                // given, the text is " AND " followed by what DividirParaLike returns for ESTADO.
                if (CodDocumento.ToString() != "") dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(CodDocumento.ToString(), "CodDocumento", dcSel);
                if (TipoProceso.ToString() != "") dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(TipoProceso.ToString(), "TIPOPROCESO", dcSel);
                if (TipoDocumento.ToString() != "") dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(TipoDocumento.ToString(), "TIPODOCUMENTO", dcSel);
                if (Estado.ToString() != "") dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(Estado.ToString(), "ESTADO", dcSel);
                if (Acceso.ToString() != "") dcSel.CommandText = dcSel.CommandText + " AND " + Motor.Sql.DividirParaLike(Acceso.ToString(), "ACCESO", dcSel);
                return dcSel;
            }
        }

        /// <summary>
        /// Metodo para obtener la fuente de datos del filtro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                // Reads the Filtro table of dsFiltro. The DataTableCollection indexer returns null
                // when no table has that name.
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Metodo para obtene la fuente de datos.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                // This table holds whatever the last Seleccionar call loaded.
                return dsNormograma.Tables["NORMOGRAMA_TSS"];
            }
        }

        /// <summary>
        /// Returns the NOMBRE of one document without a permission check or an audit entry.
        /// </summary>
        public String Documento(decimal CodDocumento)
        {
            // The key is written into the SQL as its decimal text rather than as a parameter. For
            // example, 12 gives "... where CodDocumento=12".
            String sSql = "Select Nombre From NORMOGRAMA_TSS where CodDocumento=" + CodDocumento.ToString();
            String sRet;
            // The cast needs Motor.LeerEscalar to hand back a string or null for this query.
            sRet = (String)Motor.LeerEscalar(sSql, "");
            return sRet;
        }

		
		/// <summary>
		/// Loads the date rows of one document into the NORMOGRAMAFECHA_TSS table of dsNormograma.
		/// No audit entry is written for this read.
		/// </summary>
		public void CargarFechas(String oCODDOCUMENTO)
		{
			Motor.Seguridad.Permiso("NORMOGRAMAFECHA_TSS", "S");
			// The command text is rebuilt on every call, so the old parameters are cleared first.
			// Otherwise a second CODDOCUMENTO placeholder would pile up on the command.
			dcSelFechas.Parameters.Clear();
			dcSelFechas.CommandText = "SELECT CODFECHA, CODDOCUMENTO, FECHA, OBSERVACION  from  NORMOGRAMAFECHA_TSS  t1  \r\n                where CODDOCUMENTO = " + Motor.CrearParam(dcSelFechas,"CODDOCUMENTO", oCODDOCUMENTO);
			// daDatosFecha wraps dcSelFechas, so it runs the text that was just set.
			Motor.CargarDatos(dsNormograma, daDatosFecha, "NORMOGRAMAFECHA_TSS");
		}
		
		/// <summary>
		/// Loads the change-control rows of one document, together with the full name of the
		/// responsible employee taken from EMPLEADO_TPP.
		/// </summary>
		public void CargarCC(String oCODDOCUMENTO)
		{
			Motor.Seguridad.Permiso("NORMOGRAMACC_TSS", "S");

            dcSelCC.Parameters.Clear();
            // The select list ends with a comma, so the name expression appended next becomes its
            // last column.
            dcSelCC.CommandText = "SELECT CODCONTROL, CODDOCUMENTO, VERSION, FECHA, JUSTIFICACION, RESPONSABLE, SOPORTE,";

            // SQL Server joins strings with +, while the other branch uses the standard ||
            // operator. The choice follows the database type in Motor.Certificado.
            if (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer)
            {
                // COALESCE turns a missing second name or second surname into an empty string, so
                // the whole expression doesn't become null. For example, NOMBRE1 "X", NOMBRE2
                // null, APELLIDO1 "Y" and APELLIDO2 null give "X  Y ".
                dcSelCC.CommandText += "t2.NOMBRE1 + ' ' + COALESCE(t2.NOMBRE2, '') + ' ' + t2.APELLIDO1 + ' ' + COALESCE(t2.APELLIDO2, '') as NombreResponsable";
            }
            else {
                dcSelCC.CommandText += "t2.NOMBRE1 || ' ' || COALESCE(t2.NOMBRE2, '') || ' ' || t2.APELLIDO1 || ' ' || COALESCE(t2.APELLIDO2, '') as NombreResponsable";
            }

            // The comma join with t1.RESPONSABLE = t2.CODEMPLEADO acts as an inner join. A control
            // row whose RESPONSABLE has no employee row is left out of the result.
            dcSelCC.CommandText += " from NORMOGRAMACC_TSS t1,EMPLEADO_TPP t2 WHERE t1.RESPONSABLE = t2.CODEMPLEADO AND CODDOCUMENTO = " + Motor.CrearParam(dcSelCC, "CODDOCUMENTO", oCODDOCUMENTO);

            // The rows go to the NORMOGRAMACC_TSS table, which DataSourceCC returns.
            Motor.CargarDatos(dsNormograma, daDatosCC, "NORMOGRAMACC_TSS");
		}

        /// <summary>
        /// Loads the external-document rows of one document through the same command and adapter
        /// that CargarCC uses, but into a different table of dsNormograma.
        /// </summary>
        public void CargarDocumentoExterno(String oCODDOCUMENTO)
        {
            Motor.Seguridad.Permiso("NORMOGRAMAEXT_TSS", "S");
			// dcSelCC is rewritten here, so after this call it holds this query until the next
			// CargarCC call rebuilds it.
			dcSelCC.Parameters.Clear();
			dcSelCC.CommandText = "SELECT CODREGISTRO, CODDOCUMENTO, DESCRIPCION, FECHA, SOPORTE from  NORMOGRAMAEXT_TSS  WHERE    \r\n                CODDOCUMENTO = " + Motor.CrearParam(dcSelCC,"CODDOCUMENTO", oCODDOCUMENTO);
			// daDatosCC runs whatever text dcSelCC holds, and here it fills NORMOGRAMAEXT_TSS.
			Motor.CargarDatos(dsNormograma, daDatosCC, "NORMOGRAMAEXT_TSS");
        }

		/// <summary>
        /// Metodo para obtener la fuente de datos de Fechas.
        /// </summary>
        public DataTable DataSourceFechas
        {
            get
            {
                // This table is filled by CargarFechas and holds the dates of the last document
                // loaded.
                return dsNormograma.Tables["NORMOGRAMAFECHA_TSS"];
            }
        }
		
		/// <summary>
        /// Metodo para obtener la fuente de datos de CC.
        /// </summary>
        public DataTable DataSourceCC
        {
            get
            {
                // This table is filled by CargarCC and includes the computed NombreResponsable
                // column.
                return dsNormograma.Tables["NORMOGRAMACC_TSS"];
            }
        }

        /// <summary>
        /// Metodo para obtener la fuente de datos de Documento Externo.
        /// </summary>
        public DataTable DataSourceDocumentoExterno
        {
            get
            {
                // This table is filled by CargarDocumentoExterno.
                return dsNormograma.Tables["NORMOGRAMAEXT_TSS"];
            }
        }
		
	     /// <summary>
	     /// Deletes one date row by its own code, CODFECHA, not by the document.
	     /// </summary>
	     public void EliminarFecha(object oCodFecha)
		{
		    Motor.Seguridad.Permiso("NORMOGRAMAFECHA_TSS ", "D");
			
			// ELIMINAR
			 dcInsDatos.Parameters.Clear();
			 // Reuses dcInsDatos, so its parameters are cleared first and only CODFECHA remains.
			 dcInsDatos.CommandText = "DELETE FROM NORMOGRAMAFECHA_TSS  WHERE CODFECHA = " + Motor.CrearParam(dcInsDatos,"CODFECHA", oCodFecha);
			
			Motor.EjecutarNoQuery(dcInsDatos);
			
			// The audit entry follows the delete, so a failed delete is not logged.
			String sVlrs = String.Format("CODFECHA={0}", oCodFecha.ToString());
			Motor.Auditoria.Pista("SO", "NORMOGRAMAFECHA_TSS ", "D", sVlrs);
		}

        /// <summary>
        /// Deletes one external-document row by CODREGISTRO, with the same clear, execute and audit
        /// steps as EliminarFecha.
        /// </summary>
        public void EliminarDocumentoExterno(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("NORMOGRAMAEXT_TSS ", "D");

            // ELIMINAR
            dcInsDatos.Parameters.Clear();
            // Only the single row whose CODREGISTRO matches is removed. A code with no match
            // deletes nothing.
            dcInsDatos.CommandText = "DELETE FROM NORMOGRAMAEXT_TSS  WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);

            Motor.EjecutarNoQuery(dcInsDatos);

            String sVlrs = String.Format("CODREGISTRO={0}", oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "NORMOGRAMAEXT_TSS ", "D", sVlrs);
        }
		
		/// <summary>
		/// Deletes one change-control row by CODCONTROL through the shared dcInsDatos command.
		/// </summary>
		public void EliminarControl(object oCodCC)
		{
		    Motor.Seguridad.Permiso("NORMOGRAMACC_TSS ", "D");
			
			// ELIMINAR
			 dcInsDatos.Parameters.Clear();
			 // The WHERE clause uses CODCONTROL, the key that InsertarControlCambio wrote.
			 dcInsDatos.CommandText = "DELETE FROM NORMOGRAMACC_TSS  WHERE CODCONTROL = " + Motor.CrearParam(dcInsDatos,"CODCONTROL", oCodCC);
			
			Motor.EjecutarNoQuery(dcInsDatos);
			
			String sVlrs = String.Format("CODCONTROL={0}", oCodCC.ToString());
			// The audit entry records only the deleted control code under the NORMOGRAMACC_TSS
			// name.
			Motor.Auditoria.Pista("SO", "NORMOGRAMACC_TSS ", "D", sVlrs);
		}
    }
}
