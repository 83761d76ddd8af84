/*
 * Handles data access for depuration processes stored in an Oracle database. A process row in
 * DEPURACIONPROCESO_TPP is registered and edited first. IniciarProceso then copies qualifying
 * employees into DEPURACIONEMPLEADO_TPP and their dependencies into DEPURACIONDEPENDENCIA_TPP,
 * after which the per-field update methods record modified values, states and observations.
 * ReportarInconsistencias and ReportarRevision move a dependency forward and promote the process
 * once every dependency has caught up, and CerrarProceso closes both levels. All commands are
 * created on the one connection made in the constructor, and several command fields are shared
 * across calls, so methods that add parameters clear them before or after use.
 */
using System;
using EVROLIN.HG.BD;
using System.Web.Hosting;
using System.Data;
using EVROLIN.HG.Comun;
using System.Web;
using System.Data.OracleClient;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Every SQL text, placeholder, adapter, transaction and audit call below goes through Motor,
    /// which the constructor hands to BaseBD. The SQL dialect helpers (Sql.Fecha, Sql.Now,
    /// Sql.SiNulo, Sql.Cadena) therefore come from the engine supplied by the caller. The command
    /// fields are reused between calls. Their parameter sets must be kept consistent by each method
    /// that touches them.
    /// </summary>
    public class DepuracionPlantaBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Pairs a process column name with a yes/no flag. InsertarProceso and ActualizarProceso
        /// each turn one element into the value of the parameter named by _nombre in upper case.
        /// _nombre must therefore match a parameter created in the constructor, such as NOMBRE1,
        /// EMAIL or MOVIL.
        /// </summary>
        public struct CampoCl
        {
            /// <summary>
            /// Compared after ToUpper, so "Nombre1" and "NOMBRE1" address the same parameter, and
            /// the audit text shows the name exactly as the caller gave it.
            /// </summary>
            public string _nombre;
            /// <summary>
            /// Stored as 'S' when true and 'N' when false. true.ToString() gives "True", whose
            /// first letter T is replaced by S. false gives "False", whose F becomes N. Because
            /// only one character is kept, the two Replace calls can't interfere with each other.
            /// </summary>
            public bool _estado;
        }

        /// <summary>
        /// Each adapter field is reassigned by the query that uses it. A field therefore holds only
        /// the adapter built in the latest call of that query and keeps nothing from earlier calls.
        /// </summary>
        private IDbDataAdapter daProceso, daEmpleado, daCampoEstado, daFiltro;
        /// <summary>
        /// The filter methods assign a new instance here before filling it. A dataset returned by
        /// an earlier call is therefore a separate object and is not overwritten by the next filter
        /// call.
        /// </summary>
        private DepuracionFltDs dsFiltro;
        private DepuracionProcesoDs dsDepuracionProceso;

        /// <summary>
        /// Text and parameters are built once in the constructor, and InsertarProceso only assigns
        /// values by name. Any rename of a parameter must be made in both places.
        /// </summary>
        private IDbCommand dcInsertarProceso;
        /// <summary>
        /// Shared select command. ConsultarProceso and ValidadProceso rewrite its text on every
        /// call, so neither can rely on what the other left in CommandText.
        /// </summary>
        private IDbCommand dcConsultarProceso;
        /// <summary>
        /// Prebuilt like the insert. ActualizarProceso assigns every parameter, including the
        /// CODDEPURACIONPROCESO key that feeds the WHERE clause.
        /// </summary>
        private IDbCommand dcActualizarProceso;
        /// <summary>
        /// Shared by EliminarProceso and FechasEstablecidas, which each set their own text.
        /// EliminarProceso clears the parameters first.
        /// </summary>
        private IDbCommand dcEliminarProceso;
        /// <summary>
        /// Used only inside IniciarProceso's transaction, for the state change and the two inserts
        /// that start a process.
        /// </summary>
        private IDbCommand dcIniciarProceso;
        /// <summary>
        /// InsertarEmpleado clears and recreates all parameters of this command on each call,
        /// because its parameters are created together with their values.
        /// </summary>
        private IDbCommand dcInsertarEmpleado;
        /// <summary>
        /// Shared by the employee lookups. Some of them assign a new command to this field before
        /// use, so the object behind it changes over the life of the instance.
        /// </summary>
        private IDbCommand dcConsultarEmpleado;
        /// <summary>
        /// Shared by ActualizarEmpleado and the per-field update methods, which build text and
        /// parameters per call and clear the parameters after the statement runs.
        /// ActualizarEmpleadoEstado replaces the object with a fresh command.
        /// </summary>
        private IDbCommand dcActualizarEmpleado;
        /// <summary>
        /// Select command for the DepuracionCampoEstado_TPP catalogue read by CampoEstado. It has
        /// no parameters.
        /// </summary>
        private IDbCommand dcCampoEstado;
        /// <summary>
        /// Filter command. Each filter method either clears its parameters or assigns a new command
        /// to the field before it builds its text.
        /// </summary>
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Single connection created by the engine and passed to every command created in this
        /// class, both the fields and the short-lived commands inside methods.
        /// </summary>
        private IDbConnection cnBD;


        /// <summary>
        /// Creates the connection, the two datasets and all command fields. Only the process insert
        /// and update receive SQL here, with one parameter per column. Motor.CrearParam returns the
        /// placeholder text that is spliced into the statement at that position. The other commands
        /// get their text when a method uses them.
        /// </summary>
        public DepuracionPlantaBD(Motor MotorBD)
            : base(MotorBD)
        {
            //Conexión a la base de datos...
            cnBD = Motor.CrearConnection();
            dsFiltro = new DepuracionFltDs();
            dsDepuracionProceso = new DepuracionProcesoDs();
            // Created without text. Each filter method either sets the text itself or replaces
            // this command with a new one.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            //----------------------------------------
            //comandos de insersión de registros

            dcInsertarProceso = Motor.CrearCommand(cnBD);
            // Positional VALUES list: the nth placeholder fills the nth listed column. Adding a
            // column means adding it at the same position in both lists. The column spelled
            // CODTIPOpROCESO receives the CODTIPOPROCESO parameter, since Oracle folds unquoted
            // identifiers to upper case.
            dcInsertarProceso.CommandText =
      "Insert into DEPURACIONPROCESO_TPP (" +
      "CODDEPURACIONPROCESO,DEPURACIONPROCESO,FECHACORTE, FECHAINICIO,FECHAREPORTE,FECHAREVISION,FECHACIERRE, " +
      "ESTADO,NOMBRE1,NOMBRE2,APELLIDO1,APELLIDO2,NUMDOCUMENTO, " +
      "FECHANACIMIENTO,DIRECCIONRESIDENCIA,EMAIL,CODNIVELEDUCACION, " +
      "CODPROFESION,FECHAINGRESOEMPRESA,CODNIVELCONTRATACION, " +
      "CODCARGOEMPRESA,GRADO,CODSITUACIONLABORAL,CODNIVELDICTA, " +
      "CODAREAEDUCATIVA,CODAREAEDUCATIVATECNICA, " +
      "CODTIPOpROCESO,CORREOS,ESRESTRICTIVO,CODESTADOCIVIL,MENSAJEINICIAL,MENSAJERESTRICCION,TELEFONO,MOVIL)" +
      " values(" +
      Motor.CrearParam(dcInsertarProceso, "CODDEPURACIONPROCESO") + "," +
      Motor.CrearParam(dcInsertarProceso, "DEPURACIONPROCESO") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHACORTE") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHAINICIO") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHAREPORTE") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHAREVISION") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHACIERRE") + "," +
      Motor.CrearParam(dcInsertarProceso, "ESTADO") + "," +
      Motor.CrearParam(dcInsertarProceso, "NOMBRE1") + "," +
      Motor.CrearParam(dcInsertarProceso, "NOMBRE2") + "," +
      Motor.CrearParam(dcInsertarProceso, "APELLIDO1") + "," +
      Motor.CrearParam(dcInsertarProceso, "APELLIDO2") + "," +
      Motor.CrearParam(dcInsertarProceso, "NUMDOCUMENTO") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHANACIMIENTO") + "," +
      Motor.CrearParam(dcInsertarProceso, "DIRECCIONRESIDENCIA") + "," +
      Motor.CrearParam(dcInsertarProceso, "EMAIL") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODNIVELEDUCACION") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODPROFESION") + "," +
      Motor.CrearParam(dcInsertarProceso, "FECHAINGRESOEMPRESA") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODNIVELCONTRATACION") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODCARGOEMPRESA") + "," +
      Motor.CrearParam(dcInsertarProceso, "GRADO") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODSITUACIONLABORAL") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODNIVELDICTA") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODAREAEDUCATIVA") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODAREAEDUCATIVATECNICA") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODTIPOPROCESO") + "," +
      Motor.CrearParam(dcInsertarProceso, "CORREOS") + "," +
      Motor.CrearParam(dcInsertarProceso, "ESRESTRICTIVO") + "," +
      Motor.CrearParam(dcInsertarProceso, "CODESTADOCIVIL") + "," +
      Motor.CrearParam(dcInsertarProceso, "MENSAJEINICIAL") + "," +
      Motor.CrearParam(dcInsertarProceso, "MENSAJERESTRICCION") + "," +
      Motor.CrearParam(dcInsertarProceso, "TELEFONO") + "," +
      Motor.CrearParam(dcInsertarProceso, "MOVIL") +
      ")";

            //-----------------------------------------------------------------
            //Comandos de consulta de registros

            dcConsultarProceso = Motor.CrearCommand(cnBD);
            //------------------------------------------------------------------
            //comando para actualizar registros

            dcActualizarProceso = Motor.CrearCommand(cnBD);
            // Sets every column except the key. The key parameter is created last and appears only
            // in the WHERE clause, so one call changes the rows with that code and nothing else.
            // An unknown code updates no row and raises no error in this statement.
            dcActualizarProceso.CommandText =
      "UPDATE DEPURACIONPROCESO_TPP SET " +
      "DEPURACIONPROCESO =" + Motor.CrearParam(dcActualizarProceso, "DEPURACIONPROCESO") + "," +
      "FECHACORTE =" + Motor.CrearParam(dcActualizarProceso, "FECHACORTE") + "," +
      "FECHAINICIO =" + Motor.CrearParam(dcActualizarProceso, "FECHAINICIO") + "," +
      "FECHAREPORTE =" + Motor.CrearParam(dcActualizarProceso, "FECHAREPORTE") + "," +
      "FECHAREVISION =" + Motor.CrearParam(dcActualizarProceso, "FECHAREVISION") + "," +
      "FECHACIERRE =" + Motor.CrearParam(dcActualizarProceso, "FECHACIERRE") + "," +
      "ESTADO =" + Motor.CrearParam(dcActualizarProceso, "ESTADO") + "," +
      "NOMBRE1 =" + Motor.CrearParam(dcActualizarProceso, "NOMBRE1") + "," +
      "NOMBRE2 =" + Motor.CrearParam(dcActualizarProceso, "NOMBRE2") + "," +
      "APELLIDO1 =" + Motor.CrearParam(dcActualizarProceso, "APELLIDO1") + "," +
      "APELLIDO2 =" + Motor.CrearParam(dcActualizarProceso, "APELLIDO2") + "," +
      "NUMDOCUMENTO =" + Motor.CrearParam(dcActualizarProceso, "NUMDOCUMENTO") + "," +
      "FECHANACIMIENTO =" + Motor.CrearParam(dcActualizarProceso, "FECHANACIMIENTO") + "," +
      "DIRECCIONRESIDENCIA =" + Motor.CrearParam(dcActualizarProceso, "DIRECCIONRESIDENCIA") + "," +
      "EMAIL =" + Motor.CrearParam(dcActualizarProceso, "EMAIL") + "," +
      "CODNIVELEDUCACION =" + Motor.CrearParam(dcActualizarProceso, "CODNIVELEDUCACION") + "," +
      "CODPROFESION =" + Motor.CrearParam(dcActualizarProceso, "CODPROFESION") + "," +
      "FECHAINGRESOEMPRESA =" + Motor.CrearParam(dcActualizarProceso, "FECHAINGRESOEMPRESA") + "," +
      "CODNIVELCONTRATACION =" + Motor.CrearParam(dcActualizarProceso, "CODNIVELCONTRATACION") + "," +
      "CODCARGOEMPRESA =" + Motor.CrearParam(dcActualizarProceso, "CODCARGOEMPRESA") + "," +
      "GRADO =" + Motor.CrearParam(dcActualizarProceso, "GRADO") + "," +
      "CODSITUACIONLABORAL =" + Motor.CrearParam(dcActualizarProceso, "CODSITUACIONLABORAL") + "," +
      "CODNIVELDICTA =" + Motor.CrearParam(dcActualizarProceso, "CODNIVELDICTA") + "," +
      "CODAREAEDUCATIVA =" + Motor.CrearParam(dcActualizarProceso, "CODAREAEDUCATIVA") + "," +
      "CODAREAEDUCATIVATECNICA =" + Motor.CrearParam(dcActualizarProceso, "CODAREAEDUCATIVATECNICA") + "," +
      "CODTIPOPROCESO =" + Motor.CrearParam(dcActualizarProceso, "CODTIPOPROCESO") + "," +
      "CORREOS =" + Motor.CrearParam(dcActualizarProceso, "CORREOS") + "," +
      "ESRESTRICTIVO =" + Motor.CrearParam(dcActualizarProceso, "ESRESTRICTIVO") + "," +
      "CODESTADOCIVIL =" + Motor.CrearParam(dcActualizarProceso, "CODESTADOCIVIL") + "," +
      "MENSAJEINICIAL =" + Motor.CrearParam(dcActualizarProceso, "MENSAJEINICIAL") + "," +
      "MENSAJERESTRICCION =" + Motor.CrearParam(dcActualizarProceso, "MENSAJERESTRICCION") + "," +
      "TELEFONO =" + Motor.CrearParam(dcActualizarProceso, "TELEFONO") + "," +
      "MOVIL =" + Motor.CrearParam(dcActualizarProceso, "MOVIL") +
      " WHERE (CODDEPURACIONPROCESO =" + Motor.CrearParam(dcActualizarProceso, "CODDEPURACIONPROCESO") + ")";

            //--------------------------------------------------------------------------------
            //Comando para eliminar registros

            dcEliminarProceso = Motor.CrearCommand(cnBD);
            //------------------------------------------------------------------

            dcIniciarProceso = Motor.CrearCommand(cnBD);



            //comandos de insersión de registros

            dcInsertarEmpleado = Motor.CrearCommand(cnBD);

            //-----------------------------------------------------------------
            //Comandos de consulta de registros

            dcConsultarEmpleado = Motor.CrearCommand(cnBD);

            //------------------------------------------------------------------
            //comando para actualizar registros

            dcActualizarEmpleado = Motor.CrearCommand(cnBD);

            // Gets its text in CampoEstado. The constructor only attaches it to the shared
            // connection.
            dcCampoEstado = Motor.CrearCommand(cnBD);
        }

        /// <summary>
        /// With disposing true, releases the connection, both datasets and every command held in a
        /// field. The three references below are cleared in either case, and then the base class
        /// runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsFiltro.Dispose();
                dsDepuracionProceso.Dispose();
                dcSelFiltro.Dispose();
                dcInsertarProceso.Dispose();
                dcConsultarProceso.Dispose();
                dcActualizarProceso.Dispose();
                dcEliminarProceso.Dispose();
                dcIniciarProceso.Dispose();
                dcInsertarEmpleado.Dispose();
                dcConsultarEmpleado.Dispose();
                dcActualizarEmpleado.Dispose();
                dcCampoEstado.Dispose();
            }
            // Cleared even on the path where disposing is false, where the managed objects
            // themselves are not touched.
            cnBD = null;
            dsFiltro = null;
            dsDepuracionProceso = null;
            base.Dispose(disposing);
        }



        #region "Proceso"
        public void InsertarProceso(
                                    string codDepuracionProceso,
                                    string depuracionProceso,
                                    DateTime fechaCorte,
                                    string estado,
                                    string codTipoProceso,
                                    CampoCl[] Campos,
                                    string scorreos,
                                    string sEsRestrictivo,
                                    string sMensajeInicial,
                                    string sMensajeRestriccion)          
        {
            // The audit text lists the arguments plus one name = 'S' or 'N' pair per CampoCl. For
            // example, elements NOMBRE1 true and TELEFONO false add " NOMBRE1 = 'S' TELEFONO =
            // 'N'" before the process type, mails and messages.
            string sIdAuditoria = " codDepuracionProceso = " + codDepuracionProceso +
                                  ", depuracionProceso = " + depuracionProceso +
                                  ", fechaCorte = " + fechaCorte.ToShortDateString() +
                                  ", estado = " + estado;
            int i = 1;

            // Uses the same True/False to S/N conversion as the parameter loop below, so the audit
            // text and the stored flags agree for every element.
            foreach (CampoCl C in Campos)
            {
                sIdAuditoria += " " + C._nombre + " = '" + C._estado.ToString().Substring(0, 1).Replace("T", "S").Replace("F", "N") + "'";
                i++;
            }
            sIdAuditoria += " codTipoProceso = " + codTipoProceso;
            sIdAuditoria += ", correos = " + scorreos +
                            ", esrestricctivo = " + sEsRestrictivo +
                            ", MensajeInicial = " + sMensajeInicial +
                            ", MensajeRestriccion= " + sMensajeRestriccion;
            // Key, name and cut date are bound directly. The four milestone dates that follow
            // always start as null, because the schedule is set later through
            // ActualizarCronograma.
            Motor.ValorParam(dcInsertarProceso, "CODDEPURACIONPROCESO", codDepuracionProceso);
            Motor.ValorParam(dcInsertarProceso, "DEPURACIONPROCESO", depuracionProceso);
            Motor.ValorParam(dcInsertarProceso, "FECHACORTE", fechaCorte);
            Motor.ValorParam(dcInsertarProceso, "FECHAINICIO", DBNull.Value);
            Motor.ValorParam(dcInsertarProceso, "FECHAREPORTE", DBNull.Value);
            Motor.ValorParam(dcInsertarProceso, "FECHAREVISION", DBNull.Value);
            Motor.ValorParam(dcInsertarProceso, "FECHACIERRE", DBNull.Value);
            // Only the first character of estado is stored. "1" stays "1" and "10" becomes "1",
            // while an empty string makes Substring throw ArgumentOutOfRangeException before
            // anything is written.
            Motor.ValorParam(dcInsertarProceso, "ESTADO", estado.ToString().Substring(0, 1));
            // An empty mail list is stored as a database null rather than an empty string. A null
            // argument doesn't equal "" and is passed through as it is.
            if (scorreos != "")
                Motor.ValorParam(dcInsertarProceso, "CORREOS", scorreos);
            else
                Motor.ValorParam(dcInsertarProceso, "CORREOS", DBNull.Value);
            // Bound exactly as given, with no conversion such as the S/N mapping applied to the
            // Campos flags.
            Motor.ValorParam(dcInsertarProceso, "ESRESTRICTIVO", sEsRestrictivo);
            
            i = 1;
            // Upper-casing maps, for example, "Email" to the EMAIL parameter. Each element
            // overwrites that parameter's value, so with duplicate names the last element wins.
            // TELEFONO, MOVIL and the other per-field columns get a value here only when Campos
            // names them.
            foreach (CampoCl C in Campos)
            {
                Motor.ValorParam(dcInsertarProceso, C._nombre.ToString().ToUpper(), C._estado.ToString().Substring(0, 1).Replace("T", "S").Replace("F", "N"));
                i++;
            }
            // The process type is bound after the flags. Its position among the ValorParam calls
            // doesn't matter, because parameters are addressed by name.
            Motor.ValorParam(dcInsertarProceso, "CODTIPOPROCESO", codTipoProceso);
            // Empty opening and restriction messages become database nulls, matching the treatment
            // of the mail list above.
            if (sMensajeInicial != "")
                Motor.ValorParam(dcInsertarProceso, "MENSAJEINICIAL", sMensajeInicial);
            else
                Motor.ValorParam(dcInsertarProceso, "MENSAJEINICIAL", DBNull.Value);
            if (sMensajeRestriccion != "")
                Motor.ValorParam(dcInsertarProceso, "MENSAJERESTRICCION", sMensajeRestriccion);
            else
                Motor.ValorParam(dcInsertarProceso, "MENSAJERESTRICCION", DBNull.Value);

            // The insert runs outside any transaction. If it throws, the exception reaches the
            // caller and no audit entry is written.
            Motor.EjecutarNoQuery(dcInsertarProceso);
            // Audits with the certificate's user as a number. If Usuario isn't numeric,
            // decimal.Parse throws FormatException and the catch records the same entry through
            // the overload without a user. An exception from the first Pista call also lands in
            // that catch.
            try
            {
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "I", sIdAuditoria);
            }
            catch
            {
                Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "I", sIdAuditoria);
            }
        }

        /// <summary>
        /// Metodo para consultar un proceso de Depuracion
        /// </summary>
        /// <param name="CodDepuracionProceso"> identificador del proceso de Depuracion</param>
        /// <returns></returns>
        public DataSet ConsultarProceso(string CodDepuracionProceso)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso;

            // The text is rewritten on the shared command on every call. The code parameter is
            // declared as a string of size 6 through the typed CrearParam overload, and its value
            // is assigned on the next line.
            dcConsultarProceso.CommandText = "select * from DEPURACIONPROCESO_TPP where codDepuracionProceso =" + Motor.CrearParam(dcConsultarProceso, "codDepuracionProceso", System.Data.DbType.String, 6);
            Motor.ValorParam(dcConsultarProceso, "codDepuracionProceso", CodDepuracionProceso);

            // Fills a new DataSet, so each call returns its own table named DEPURACIONPROCESO_TPP.
            // The adapter is also kept in daProceso until the next call replaces it.
            daProceso = Motor.CrearDataAdapter(dcConsultarProceso);
            DataSet dsResultado = new DataSet();
            Motor.CargarDatos(dsResultado, daProceso, "DEPURACIONPROCESO_TPP", true);
            // Reads are audited with action "S", using the same numeric-user fallback as
            // InsertarProceso.
            try
            {
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "S", sIdAuditoria);
            }
            catch
            {
                Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "S", sIdAuditoria);
            }

            return dsResultado;
        }

        /// <summary>
        /// Metodo que consulta el estado de un proceso luego de la ejecución inicial
        /// </summary>
        /// <param name="CodDepuracionProceso">Código del proceso</param>
        /// <returns>0 = Registrado, 1 = Iniciado, 2 = Reportado, 3 = Revisado, 4 = Cerrado</returns>
        public int ConsultarEstadoProceso(string CodDepuracionProceso)
        {
            // A short-lived command that the using block disposes, so the shared command fields
            // are left untouched. The scalar is turned into text and parsed: a stored '3' comes
            // back as 3. A value int.Parse can't read throws FormatException.
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "select Estado from DEPURACIONPROCESO_TPP where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso);
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                return i;
            }

        }

        /// <summary>
        /// Returns the CODTIPOPROCESO of the given process as an integer, read the same way as
        /// ConsultarEstadoProceso. ValidarProcesosValidacion and ValidarEmpleadoEnProceso compare
        /// this column with 2, and ExisteProcesoDepuracion compares it with 1.
        /// </summary>
        public int ValidarTipoProceso(string CodDepuracionProceso)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "select codtipoproceso from DEPURACIONPROCESO_TPP where codDepuracionProceso = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso);
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                return i;
            }

        }




        /// <summary>
        /// Metodo que valida que se puede realizar en proceso de depuración de validación de información
        /// </summary>
        /// <returns>True = No existe ningún proceso de validación ; False = Si existe algún proceso de validación</returns>
        public bool ValidarProcesosValidacion()
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // Counts type-2 processes whose ESTADO isn't 4, the state labelled Cerrado in the
                // filter queries. The result is true only when every type-2 process is closed or
                // none exists. Example: a single type-2 process in state 1 gives a count of 1 and
                // false.
                dcConsulta.CommandText = "select COUNT(*) from DEPURACIONPROCESO_TPP where CODTIPOPROCESO = 2 AND ESTADO <> 4";
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                if (i == 0)
                    return true;
                else
                    return false;
                

            }

        }
        /// <summary>
        /// Metodo que consulta el estado del un proceso de depuración en una dependencia estableciendo si se puede realizar el reporte
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="CodDependencia">Identificador de la dependencia</param>
        /// <returns>0 = iniciado, 1 = reportado, 2 = revisado</returns>
        public int ConsultarEstadoDependencia(string CodDepuracionProceso, string CodDependencia)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // Reads the state of one process and dependency pair. This class writes 1 when
                // IniciarProceso creates the row, 2 in ReportarInconsistencias, 3 in
                // ReportarRevision and 4 in CerrarProceso.
                dcConsulta.CommandText = "select EstadoProceso from DEPURACIONDEPENDENCIA_TPP  where " +
                "CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia);
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                return i;
            }

        }

        /// <summary>
        /// Metodo que consulta el estado de un empleado en el proceso de depuración indicado
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="CodDependencia">Identificador de la dependencia</param>
        /// <param name="CodEmpleado">Identificador del empleado</param>
        /// <returns>0= Válido, 2= Inexistente, 4= Modificado, 1= Inconsistencia</returns>
        public int ConsultarEstadoEmpleado(string CodDepuracionProceso, string CodDependencia, string CodEmpleado)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // Reads INCONSISTENCIAREGISTRO for the employee's row in the process and
                // dependency. IniciarProceso seeds it with 0, and MarcarEmpleadoComoInexistente
                // sets it to 2.
                dcConsulta.CommandText = "select InconsistenciaRegistro from DEPURACIONEMPLEADO_TPP where " +
                "CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia) +
                " and CodEmpleado = " + Motor.CrearParam(dcConsulta, "CodEmpleado", CodEmpleado);
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                return i;
            }

        }


        /// <summary>
        /// Metodo que consulta el estado de un empleado en el proceso de depuración indicado
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="CodDependencia">Identificador de la dependencia</param>
        /// <param name="CodEmpleado">Identificador del empleado</param>
        /// <returns>0= Válido, 2= Inexistente, 4= Modificado, 1= Inconsistencia</returns>
        public int ConsultarEstadoEmpleado(string CodDepuracionProceso, string CodDependencia, string CodEmpleado, string TipoProceso)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                dcConsulta.CommandText = "";
                // Chooses the column by process kind. "D" reads INCONSISTENCIAREGISTRO, like the
                // three-argument overload. "V" reads the employee's ESTADO, which
                // ActualizarEmpleadoEstado and ActualizarEmpleado write.
                if (TipoProceso == "D")
                    dcConsulta.CommandText = "select InconsistenciaRegistro from DEPURACIONEMPLEADO_TPP where " +
                        "CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                        " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia) +
                        " and CodEmpleado = " + Motor.CrearParam(dcConsulta, "CodEmpleado", CodEmpleado);
                else if (TipoProceso == "V")
                    dcConsulta.CommandText = "select Estado from DEPURACIONEMPLEADO_TPP where " +
                        "CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                        " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia) +
                        " and CodEmpleado = " + Motor.CrearParam(dcConsulta, "CodEmpleado", CodEmpleado);
                // Parsed like the other scalar readers: the stored value becomes text and then an
                // int, so a non-numeric value throws FormatException.
                int i = int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
                return i;
            }

        }


        /// <summary>
        /// Metodo que actualiza el estado de un empleado en la depuración de validaciones
        /// </summary>
        /// <param name="CodDepuracionProceso"></param>
        /// <param name="CodDependencia"></param>
        /// <param name="CodEmpleado"></param>
        /// <param name="Estado">Nuevo estado   0 Corregido, 1 Validado</param>
        public void ActualizarEmpleadoEstado(string CodDepuracionProceso, string CodDependencia, string CodEmpleado, int Estado)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
   " CodDepuracionDependencia = " + CodDependencia +
   " CodEmpleado = " + CodEmpleado; ;


            // Assigns a new command to the shared field, so parameters left on the previous
            // command don't mix into this statement. The per-field update methods called
            // afterwards work on this new object.
            dcActualizarEmpleado = Motor.CrearCommand(cnBD);

            // Each placeholder is created together with its value. The ESTADO parameter receives
            // the int as given, and the key columns receive the three codes.
            dcActualizarEmpleado.CommandText = "Update DepuracionEmpleado_tpp set estado = " + Motor.CrearParam(dcActualizarEmpleado, "ESTADO", Estado) +
                " where " + " CodDepuracionProceso= " + Motor.CrearParam(dcActualizarEmpleado, "CODDEPURACIONPROCESO", CodDepuracionProceso) +
                " and CodDependencia= " + Motor.CrearParam(dcActualizarEmpleado, "CODDEPENDENCIA", CodDependencia) +
                " and CodEmpleado= " + Motor.CrearParam(dcActualizarEmpleado, "CODEMPLEADO", CodEmpleado);

            Motor.EjecutarNoQuery(dcActualizarEmpleado);

            try
            {
                // Audited under VALIDACIONINFORMACION rather than DEPURACIONEMPLEADO, with the
                // usual numeric-user fallback.
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "VALIDACIONINFORMACION", "U", sIdAuditoria);
            }
            catch
            {
                Motor.Auditoria.Pista("PP", "VALIDACIONINFORMACION", "U", sIdAuditoria);
            }
        }



        /// <summary>
        /// Metodo para actualizar un proceso de depuración
        /// </summary>
        /// <param name="CodDepuracionProceso">identificador de el proceso de depuración</param>
        /// <param name="DepuracionProceso">descripción del proceso de depuración</param>
        /// <param name="FechaCorte">fecha de corte del proceso de depuración</param>
        /// <param name="Estado">estado del proceso de depuración</param>
        public void ActualizarProceso(
                                    string codDepuracionProceso,
                                    string depuracionProceso,
                                    DateTime fechaCorte,
                                    string estado,
                                    string codTipoProceso,
                                    CampoCl[] Campos,
                                    string scorreos,
                                    string sEsRestrictivo,
                                    string sMensajeInicial,
                                    string sMensajeRestrictivo)
        {
            // The audit text uses the same layout as InsertarProceso, including one name = 'S' or
            // 'N' pair per CampoCl element.
            string sIdAuditoria = " codDepuracionProceso = " + codDepuracionProceso +
                                    " depuracionProceso = " + depuracionProceso +
                                    " fechaCorte = " + fechaCorte.ToShortDateString() +
                                    " estado = " + estado;

            int i = 1;
            foreach (CampoCl C in Campos)
            {
                sIdAuditoria += " " + C._nombre + " = '" + C._estado.ToString().Substring(0, 1).Replace("T", "S").Replace("F", "N") + "'";
                i++;
            }
            sIdAuditoria += ", CodTipoProceso = " + codTipoProceso;
            sIdAuditoria += ", Correos = " + scorreos + ", EsRestrictivo = " + sEsRestrictivo + ", MensajeInicial = " + sMensajeInicial + ", MensajeRestriccion = " + sMensajeRestrictivo;

            // An empty mail list becomes a database null, as on insert. Any other string,
            // including null, is kept as the value object.
            object oCadenaCorreos;
            if (scorreos == "")
                oCadenaCorreos = DBNull.Value;
            else
                oCadenaCorreos = scorreos;

            Motor.ValorParam(dcActualizarProceso, "DEPURACIONPROCESO", depuracionProceso);
            Motor.ValorParam(dcActualizarProceso, "FECHACORTE", fechaCorte);
            // The four schedule dates are reset to null on every update. Editing a process
            // therefore also clears any dates stored earlier by ActualizarCronograma, and
            // FechasEstablecidas returns false afterwards.
            Motor.ValorParam(dcActualizarProceso, "FECHAINICIO", DBNull.Value);
            Motor.ValorParam(dcActualizarProceso, "FECHAREPORTE", DBNull.Value);
            Motor.ValorParam(dcActualizarProceso, "FECHAREVISION", DBNull.Value);
            Motor.ValorParam(dcActualizarProceso, "FECHACIERRE", DBNull.Value);
            // Stores only the first character of estado, as on insert. An empty string throws
            // ArgumentOutOfRangeException before any parameter below is assigned.
            Motor.ValorParam(dcActualizarProceso, "ESTADO", estado.ToString().Substring(0, 1));
            Motor.ValorParam(dcActualizarProceso, "CORREOS", oCadenaCorreos);
            Motor.ValorParam(dcActualizarProceso, "ESRESTRICTIVO", sEsRestrictivo);
            i = 1;
            foreach (CampoCl C in Campos)
            {
                // Sets the per-field flags by upper-cased name. Columns not named in Campos are
                // not assigned in this call.
                Motor.ValorParam(dcActualizarProceso, C._nombre.ToString().ToUpper(), C._estado.ToString().Substring(0, 1).Replace("T", "S").Replace("F", "N"));
                i++;
            }
            Motor.ValorParam(dcActualizarProceso, "CODTIPOPROCESO", codTipoProceso);
            // Unlike InsertarProceso, the messages are bound as given, so an empty message is
            // stored as an empty string rather than a database null.
            Motor.ValorParam(dcActualizarProceso, "MENSAJEINICIAL", sMensajeInicial);
            Motor.ValorParam(dcActualizarProceso, "MENSAJERESTRICCION", sMensajeRestrictivo);
            // The key is bound last. It feeds only the WHERE clause of the prebuilt update, so it
            // selects the row and never changes.
            Motor.ValorParam(dcActualizarProceso, "CODDEPURACIONPROCESO", codDepuracionProceso);
            // Here the audit entry is recorded before the update runs, the reverse of
            // InsertarProceso's order. It is therefore written even if EjecutarNoQuery then
            // throws.
            try
            {
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
            }
            catch
            {
                Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
            }

            Motor.EjecutarNoQuery(dcActualizarProceso);
        }

        /// <summary>
        /// Actualiza las fechas del cronograma
        /// </summary>
        /// <param name="codDepuracionProceso">cod del cronograma</param>
        /// <param name="FechaInicio">Fecha de inicio efectivo</param>
        /// <param name="FechaReporte">Fecha de reporte efectivo</param>
        /// <param name="FechaRevision">Fecha de revision efectivo</param>
        /// <param name="FechaCierre">Fecha de cierre</param>
        public void ActualizarCronograma(string codDepuracionProceso, DateTime FechaInicio, DateTime FechaReporte, DateTime FechaRevision, DateTime FechaCierre)
        {
            // The local command has the same name as the field and hides dcActualizarProceso
            // inside this block. The prebuilt process update and its parameters are not touched,
            // and the using block disposes the local command.
            using (IDbCommand dcActualizarProceso = Motor.CrearCommand(cnBD))
            {
                string sIdAuditoria = " codDepuracionProceso = " + codDepuracionProceso +
                                        " FechaInicio = " + FechaInicio.ToShortDateString() +
                                        " FechaReporte = " + FechaReporte.ToShortDateString() +
                                        " FechaRevision = " + FechaRevision.ToShortDateString() +
                                        " FechaCierre = " + FechaCierre.ToShortDateString();

                // Each date placeholder is declared as DbType.Date with size 0, and the key
                // parameter is created with its value. The dates receive their values in the
                // statements below.
                dcActualizarProceso.CommandText =
            "update DepuracionProceso_TPP set " +
            "FechaInicio =" + Motor.CrearParam(dcActualizarProceso, "FechaInicio", DbType.Date, 0) + "," +
            "FechaReporte =" + Motor.CrearParam(dcActualizarProceso, "FechaReporte", DbType.Date, 0) + "," +
            "FechaRevision =" + Motor.CrearParam(dcActualizarProceso, "FechaRevision", DbType.Date, 0) + "," +
            "FechaCierre =" + Motor.CrearParam(dcActualizarProceso, "FechaCierre", DbType.Date, 0) +
            " where codDepuracionProceso =" + Motor.CrearParam(dcActualizarProceso, "CodDepuracionProceso", codDepuracionProceso);

                object sFechaInicio;

                if (FechaInicio.ToShortDateString() != "")
                    sFechaInicio = FechaInicio;
                else
                    sFechaInicio = DBNull.Value;

                Motor.ValorParam(dcActualizarProceso, "FechaInicio", sFechaInicio);

                if (FechaReporte.ToShortDateString() != "")
                    Motor.ValorParam(dcActualizarProceso, "FechaReporte", FechaReporte);
                else
                    Motor.ValorParam(dcActualizarProceso, "FechaReporte", DBNull.Value);

                if (FechaRevision.ToShortDateString() != "")
                    Motor.ValorParam(dcActualizarProceso, "FechaRevision", FechaRevision);
                else
                    Motor.ValorParam(dcActualizarProceso, "FechaRevision", DBNull.Value);

                if (FechaCierre.ToShortDateString() != "")
                    Motor.ValorParam(dcActualizarProceso, "FechaCierre", FechaCierre);
                else
                    Motor.ValorParam(dcActualizarProceso, "FechaCierre", DBNull.Value);

                // Runs the update and then audits with the numeric-user fallback. An exception
                // from the update skips the audit.
                Motor.EjecutarNoQuery(dcActualizarProceso);
                try
                {
                    Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
                }
                catch
                {
                    Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
                }
            }
        }

        /// <summary>
        /// Metodo para eliminar un proceso de depuración
        /// </summary>
        /// <param name="CodDepuracionProceso">identificador del proceso de depuración</param>
        public void EliminarProceso(string CodDepuracionProceso)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso;

            // Clears the parameters first because this command is shared with FechasEstablecidas,
            // which leaves its own CodDepuracionProceso parameter on it.
            dcEliminarProceso.Parameters.Clear();
            dcEliminarProceso.CommandText = "delete DEPURACIONPROCESO_TPP where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcEliminarProceso, "CodDepuracionProceso", CodDepuracionProceso);

            Motor.EjecutarNoQuery(dcEliminarProceso);
            try
            {
                // Uses the Pista overloads that take an extra empty argument before the audit
                // text, unlike the other calls in this class.
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "D", "", sIdAuditoria);
            }
            catch
            {
                Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "D", "", sIdAuditoria);
            }

        }

        /// <summary>
        /// Metodo para consultar un cronograma por el área
        /// </summary>
        /// <param name="CodDepuracionProceso"></param>
        /// <returns>La descripción del proceso con dicho el Id, si no existe la cadena es vacía.</returns>
        public String ValidadProceso(string CodDepuracionProceso)
        {
            // Both sides are upper-cased, so an argument "abc" finds a row stored as "ABC". A null
            // argument throws NullReferenceException at ToUpper.
            dcConsultarProceso.CommandText = "select DEPURACIONPROCESO from DEPURACIONPROCESO_TPP " +
                " where UPPER(CODDEPURACIONPROCESO) = " + Motor.CrearParam(dcConsultarProceso, "CodDepuracionProceso", CodDepuracionProceso.ToUpper());
            object Resultado = Motor.LeerEscalar(dcConsultarProceso);
            // A null result is returned as an empty string, and any other value is returned as its
            // text.
            if (Resultado == null)
                return "";
            else
                return Resultado.ToString();
        }

        /// <summary>
        /// Metodo que valida si las fechas del cronograma del proceso siguen siendo 0
        /// </summary>
        /// <param name="CodDepuracionProceso">Código del proceso</param>
        /// <returns>Verdadero si ya se establecieron, Falso si todavía está establecida en 0  </returns>
        public bool FechasEstablecidas(string CodDepuracionProceso)
        {
            // Counts rows that have this code and all four schedule dates set. The method returns
            // true only when the count's text is exactly "1", so a count of 0, or of 2 or more,
            // gives false.
            dcEliminarProceso.CommandText = "select count(CODDEPURACIONPROCESO) from DEPURACIONPROCESO_TPP where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcEliminarProceso,"CodDepuracionProceso",CodDepuracionProceso) 
                + " and FECHAINICIO is not null and FECHAREPORTE is not null and FECHAREVISION is not null and FECHACIERRE is not null";
            
            object Resultado = Motor.LeerEscalar(dcEliminarProceso);
            if (Resultado.ToString() == "1")
                return true;
            else
                return false;

        }


        /// <summary>
        /// Metodo para iniciar un proceso de depuracion en el establecimiento indicado
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="FechaCorte">Fecha de corte del proceso</param>
        public void IniciarProceso(string CodDepuracionProceso, DateTime FechaCorte)
        {

            // The state change and both inserts share one engine transaction. Any failure rolls
            // all three back and rethrows the exception to the caller.
            try
            {

                // Built inside the try block, so the audit text can only describe a process whose
                // start reached this point.
                string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
                    " FechaCorte = " + FechaCorte.ToShortDateString();


                Motor.BeginTransaction();

                // Parameters are cleared only here. The CodDepuracionProceso parameter created for
                // the first statement is reused by name through NombreParam in both inserts, so it
                // must survive between the three statements.
                dcIniciarProceso.Parameters.Clear();
                // State '1' marks the process as started, matching the Iniciado label used by the
                // filter queries.
                dcIniciarProceso.CommandText = "update DEPURACIONPROCESO_TPP set ESTADO = '1' where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcIniciarProceso, "CodDepuracionProceso", CodDepuracionProceso);
                Motor.EjecutarNoQuery(dcIniciarProceso);

                // Copies one snapshot row per qualifying employee without a column list, so the
                // order of the selected values must follow the column order of
                // DEPURACIONEMPLEADO_TPP. Each reviewed field appears as original, modified, state
                // '0' and a null observation, with the modified value starting equal to the
                // original. INCONSISTENCIAREGISTRO and ESTADO start at 0.
                dcIniciarProceso.CommandText = 
                    "insert into DEPURACIONEMPLEADO_TPP " +
                    " select distinct " +
                    Motor.NombreParam("CodDepuracionProceso") + " as CODDEPURACIONPROCESO," +
                    Motor.Sql.SiNulo("A.coddependenciagobierna", "B.CODDEPENDENCIA") + " as coddependencia, " + //La dependencia donde trabaja el docente
                    "B.codempleado, " +
                    "0, " +//Inconsistencia del registro
                    "null, null, " +//Observaciones de inconsistencias
                    
                    //Los nombres antiguos y modificados
                    "C.Nombre1,C.Nombre1,'0',null, " +
                    "C.Nombre2,C.Nombre2,'0',null, " +
                    "C.Apellido1,C.Apellido1,'0',null, " +
                    "C.Apellido2,C.Apellido2,'0',null, " +

                    "C.NUMDOCUMENTO,C.NUMDOCUMENTO,'0',null, " +
                    "C.FECHANACIMIENTO,C.FECHANACIMIENTO,'0',null, " +
                    "C.DIRECCION,C.DIRECCION,'0',null, " +

                    "C.EMAIL,C.EMAIL,'0',null, " +
                    "C.CODNIVELEDUCACION,C.CODNIVELEDUCACION,'0',null, " +
                    "C.CODPROFESION,C.CODPROFESION,'0',null, " +

                    "D.FECHAINGRESOEMPRESA,D.FECHAINGRESOEMPRESA,'0',null, " +
                    "B.CODNIVELCONTRATACION,B.CODNIVELCONTRATACION,'0',null, " +
                    "B.CODCARGOEMPRESA,B.CODCARGOEMPRESA,'0',null, " +


                    "B.GRADO,B.GRADO,'0',null, " +
                    "B.CODSITUACIONLABORAL,B.CODSITUACIONLABORAL,'0',null, " +

                    "B.CODNIVELDICTA,B.CODNIVELDICTA,'0',null, " +
                    "B.CODAREAEDUCATIVA,B.CODAREAEDUCATIVA,'0',null, " +
                    "B.CODAREAEDUCATIVATECNICA,B.CODAREAEDUCATIVATECNICA,'0',null, " +
                    "0, " + //Estado
                    "C.CODESTADOCIVIL,C.CODESTADOCIVIL,'0',null," +
                    "null, " +  //Fecha Reporte Estado
                    "C.Telefono, " +
                    "C.Movil," +
                    "null,null,null,null," +
                    "0,0 " +
                    "from DEPENDENCIAGOBIERNAXTIPO_VREO A inner join VINCULACIONDET_TPP B on A.coddependencia = B.coddependencia inner join EMPLEADO_TPP C on B.codempleado = C.codempleado " +
                    "inner join VINCULACION_TPP D on D.codempleado = C.codempleado " +
                    "where B.FECHAINI <= " + Motor.Sql.Fecha(FechaCorte) + " AND (B.FECHAFIN is null or B.FECHAFIN >=  " + Motor.Sql.Fecha(FechaCorte) + ") AND C.ACTIVO = 'S' AND B.TIPOREG IN (1, 2) AND D.CODVINCULACIONESTADO = 1 " +
                    "AND b.fechaini = (SELECT MAX (vd.fechaini) FROM vinculaciondet_tpp vd, vinculacion_tpp v " +
                        "WHERE vd.numvinculacion = v.numvinculacion AND v.codempleado = d.codempleado AND vd.fechaini IS NOT NULL AND vd.tiporeg IN (1, 2)) " +
                    "AND d.fechaingresoempresa = (SELECT MAX (vi.fechaingresoempresa) FROM vinculacion_tpp vi WHERE VI.codempleado = d.codempleado) " +
                    "order by B.codempleado";

                // Rows come from vinculation details in force on FechaCorte: started on or before
                // it, and either open or ending on or after it. The employee must be active, the
                // detail TIPOREG 1 or 2, and the vinculation state 1. Per employee, only the
                // detail with the latest start and the vinculation with the latest company entry
                // date qualify. SiNulo uses A's governing dependency when present and otherwise
                // the detail's own.
                Motor.EjecutarNoQuery(dcIniciarProceso);


                //Ahora registramos la depuración por dependencia (la dependencia que se consideró apta para revisar los registros) con el estado 0, viendo la información de todos los empleados


                string sQueryDependencias = "SELECT DISTINCT R.CODDEPENDENCIA FROM DEPENDENCIA_TEO R inner join VINCULACIONDET_TPP S on R.coddependencia = S.coddependencia inner join EMPLEADO_TPP T on S.codempleado = T.codempleado inner join VINCULACION_TPP U on U.codempleado = T.codempleado where S.FECHAINI <=  " + Motor.Sql.Fecha(FechaCorte) + " AND (S.FECHAFIN is null or S.FECHAFIN >=  " + Motor.Sql.Fecha(FechaCorte) + ") AND T.ACTIVO = 'S' AND S.TIPOREG = 2 AND U.CODVINCULACIONESTADO = 1";


                // Inserts one row per dependency found by sQueryDependencias, which keeps only
                // TIPOREG 2 details. The responsible employee is the first row found (ROWNUM = 1)
                // among TIPOREG 2 details in the dependency or its parent establishment whose
                // cargo maps to official cargo '1000'. When that subquery yields null,
                // Motor.LeerConfiguracion(1002, "1") supplies the value. Every row starts with
                // ESTADOPROCESO 1 and a null report date.
                dcIniciarProceso.CommandText =
                   "insert into DEPURACIONDEPENDENCIA_TPP " +
                   " SELECT " + Motor.NombreParam("CodDepuracionProceso") + " as CODDEPURACIONPROCESO, A.CODDEPENDENCIA, " +
                   "(CASE WHEN (SELECT B.CODEMPLEADO FROM VINCULACIONDET_TPP B WHERE B.CODCARGOEMPRESA IN " + 
                   "(select X.codcargoempresa from cargoempresa_tpp X , cargo_tpp Y where X.codcargo = Y.codcargo  AND " + 
                   " Y.CODCARGOOFICIAL = '1000') AND B.TIPOREG = 2 AND (B.CODDEPENDENCIA = A.CODDEPENDENCIA " +
                   "OR B.CODDEPENDENCIA = (SELECT CODESTABLECIMIENTOPADRE FROM ESTABLECIMIENTOEDUCATIVO_TEO EE WHERE EE.CODDEPENDENCIA = A.CODDEPENDENCIA) ) AND ROWNUM = 1) IS NULL THEN "
                   + Motor.LeerConfiguracion(1002, "1") + " ELSE (SELECT B.CODEMPLEADO FROM VINCULACIONDET_TPP B WHERE B.CODCARGOEMPRESA IN " + 
                   "(select X.codcargoempresa from cargoempresa_tpp X , cargo_tpp Y  where X.codcargo = Y.codcargo AND Y.CODCARGOOFICIAL = '1000') AND " +
                   "B.TIPOREG = 2 AND ( B.CODDEPENDENCIA = A.CODDEPENDENCIA OR B.CODDEPENDENCIA = (SELECT CODESTABLECIMIENTOPADRE FROM ESTABLECIMIENTOEDUCATIVO_TEO EE WHERE EE.CODDEPENDENCIA = A.CODDEPENDENCIA)) AND ROWNUM = 1) END) as " + 
                   "CODEMPLEADORESPONSABLE , 1 as ESTADOPROCESO, null as FECHAEFECTIVAREPORTE " +
                   "FROM (" + sQueryDependencias + " ) A, DEPENDENCIA_TEO C WHERE A.CODDEPENDENCIA = C.CODDEPENDENCIA";

                Motor.EjecutarNoQuery(dcIniciarProceso);


                // Commits before auditing, so the audit entry is recorded outside the transaction,
                // after the three statements are final.
                Motor.CommitTransaction();


                try
                {
                    Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESOINICIO", "I", sIdAuditoria);

                }
                catch
                {
                    Motor.Auditoria.Pista("PP", "DEPURACIONPROCESOINICIO", "I", sIdAuditoria);
                }


            }
            catch (Exception ex)
            {
                // Rolls back the state change and both inserts, then rethrows so the calling layer
                // receives the error.
                Motor.RollbackTransaction();
                throw ex; // Para que la capa de negocios se chifle de este error, para registrarlo y lo vea el cliente
            }

        }

        #endregion

        #region Empleado

        /// <summary>
        /// Metodo que valida si un empleado pasado por parámetro es responsable en un proceso de depuración
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <returns></returns>
        public int EsEmpleadoResponsable(string CodEmpleado)
        {
            using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
            {
                // Counts dependency rows, across all processes, whose responsible is this
                // employee. Zero means the employee is responsible for none.
                dcConsulta.CommandText = "select count(*) from DEPURACIONDEPENDENCIA_TPP where CODEMPLEADORESPONSABLE = " + Motor.CrearParam(dcConsulta, "CodEmpleado", CodEmpleado);

                return int.Parse(Motor.LeerEscalar(dcConsulta, (object)0).ToString());
            }
        }




        /// <summary>
        /// Metodo que repporta las inconsistencias de una dependencia en un procesode depuración
        /// </summary>
        /// <param name="CodDepuracionProceso">Id del proceso de depuración</param>
        /// <param name="CodDependencia">Id de la dependencia</param>
        public void ReportarInconsistencias(string CodDepuracionProceso, string CodDependencia)
        {
            try
            {

                // One transaction covers the dependency update, the conditional process update and
                // both audit calls.
                Motor.BeginTransaction();

                string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
                  " CodDependencia = " + CodDependencia;

                using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
                {
                    // Marks this dependency as reported (2) and stamps FECHAEFECTIVAREPORTE with
                    // the database's current time through Motor.Sql.Now.
                    dcConsulta.CommandText = "update DEPURACIONDEPENDENCIA_TPP set ESTADOPROCESO = '2' ,FECHAEFECTIVAREPORTE=" + Motor.Sql.Now() + " where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) + " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia);
                    Motor.EjecutarNoQuery(dcConsulta);

                    // Chooses the Pista overload by testing whether the user text is numeric,
                    // instead of catching a parse failure as the process methods do.
                    if (Validar.EsNumero(Motor.Certificado.Usuario))
                        Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);
                    else
                        Motor.Auditoria.Pista("PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);

                    //Si se reportaron todas las dependencias, se actualiza el estado del proceso en reportado
                    sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso;

                    dcConsulta.CommandText = "";
                    // Clearing the parameters lets the command be reused. The next statement
                    // creates CodDepuracionProceso again, and its subquery refers to that same
                    // parameter by name.
                    dcConsulta.Parameters.Clear();
                   // The process becomes 2 only when none of its dependencies has ESTADOPROCESO
                   // other than 2. Example: with dependencies at 2, 2 and 1, reporting the third
                   // makes the count 0 and the process becomes 2. While one is still at 1 nothing
                   // changes, and the audit below is still recorded.
                   dcConsulta.CommandText = "update DEPURACIONPROCESO_TPP set ESTADO = '2'  where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                        " and (select count(*) from DEPURACIONDEPENDENCIA_TPP where ESTADOPROCESO <> 2 and CODDEPURACIONPROCESO = " + Motor.NombreParam("CodDepuracionProceso") + ")= 0";
                    Motor.EjecutarNoQuery(dcConsulta);
                    if (Validar.EsNumero(Motor.Certificado.Usuario))
                        Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
                    else
                        Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "U", sIdAuditoria);

                    // Commits inside the using block after both updates and both audit entries.
                    // Any exception before this point rolls back both updates.
                    Motor.CommitTransaction();
               }
            }
            catch (Exception ex)
            {
                Motor.RollbackTransaction();
                throw ex; // Para que la capa de negocios se chifle de este error, para registrarlo y lo vea el cliente
            }



        }


        /// <summary>
        /// Metodo que aprueba el resultado de la depuración de la dependencia indicada
        /// </summary>
        /// <param name="CodDepuracionProceso">Id del proceso de depuración</param>
        /// <param name="CodDependencia">Id de la dependencia</param>
        public void ReportarRevision(string CodDepuracionProceso, string CodDependencia)
        {
            try
            {

                Motor.BeginTransaction();

                string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
                  " CodDependencia = " + CodDependencia + " Estado = 3";

                using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
                {
                    // Follows the same two-step pattern as ReportarInconsistencias with state 3
                    // and no date stamp: this dependency is marked revised, and the process
                    // follows only when every dependency is at 3.
                    dcConsulta.CommandText = "update DEPURACIONDEPENDENCIA_TPP set ESTADOPROCESO = '3'  where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) + " and CODDEPENDENCIA=" + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia);
                    Motor.EjecutarNoQuery(dcConsulta);
                    if (Validar.EsNumero(Motor.Certificado.Usuario))
                        Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);
                    else
                        Motor.Auditoria.Pista("PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);

                    //Si se reportaron todas las dependencias, se actualiza el estado del proceso en reportado
                    sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso + "Estado = 3";

                    dcConsulta.CommandText = "";
                    dcConsulta.Parameters.Clear();
                    // Example: dependencies at 3 and 2 give a count of 1, so the process stays
                    // where it is. Once the second one is revised, the count is 0 and the process
                    // becomes 3.
                    dcConsulta.CommandText = "update DEPURACIONPROCESO_TPP set ESTADO = '3'  where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) +
                        " and (select count(*) from DEPURACIONDEPENDENCIA_TPP where ESTADOPROCESO <> 3  AND CODDEPURACIONPROCESO = " + Motor.NombreParam("CodDepuracionProceso") + ") = 0";

                    Motor.EjecutarNoQuery(dcConsulta);
                    if (Validar.EsNumero(Motor.Certificado.Usuario))
                        Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
                    else
                        Motor.Auditoria.Pista("PP", "DEPURACIONPROCESO", "U", sIdAuditoria);


                    Motor.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                Motor.RollbackTransaction();
                throw ex; // Para que la capa de negocios se chifle de este error, para registrarlo y lo vea el cliente
            }


        }


        /// <summary>
        /// Cierra el proceso completo de depuracion
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuracion</param>
        public void CerrarProceso(string CodDepuracionProceso)
        {
            //se cambia el estado del proceso y de sus dependencias a 4 (cerrado)
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso + "Estado = 4";

           // Two separate statements run without a transaction, on a command disposed at the end:
           // the process row first, then every dependency row of that process.
           IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "update DEPURACIONPROCESO_TPP set ESTADO = '4' where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso);
            Motor.EjecutarNoQuery(dcConsulta);
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONPROCESO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);

            // Clearing the parameters leaves only the CodDepuracionProceso parameter that the next
            // statement creates.
            dcConsulta.CommandText =  "";
            dcConsulta.Parameters.Clear();
            // There is no dependency filter, so every dependency of the process becomes 4,
            // whatever state it was in.
            dcConsulta.CommandText = "update DEPURACIONDEPENDENCIA_TPP set ESTADOPROCESO = '4'  where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso);
            Motor.EjecutarNoQuery(dcConsulta);
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONDEPENDENCIA", "U", sIdAuditoria);
            
            dcConsulta.Dispose();
        }

        /// <summary>
        /// Metodo que marca al empleado como inexistente
        /// </summary>
        /// <param name="CodDepuracionProceso">Id del proceso de depuración</param>
        /// <param name="CodDependencia">Id de la dependencia</param>
        /// <param name="CodEmpleado">Id del empleado</param>
        public void MarcarEmpleadoComoInexistente(string CodDepuracionProceso, string CodDependencia, string CodEmpleado)
        {
            //se cambia la inconsistencia del registro a 2 (inexistente)
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso + " CodDependencia = " + CodDependencia + " CodEmpleado = " + CodEmpleado + " InconsistenciaRegistro = 2";

            // Sets INCONSISTENCIAREGISTRO to '2' for one employee row. The per-field states and
            // observations are left as they were.
            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "update DEPURACIONEMPLEADO_TPP set INCONSISTENCIAREGISTRO = '2'  where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) + " and CODDEPENDENCIA = " + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia) + " and CODEMPLEADO = " + Motor.CrearParam(dcConsulta, "CodEmpleado", CodEmpleado);
            Motor.EjecutarNoQuery(dcConsulta);
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);

            dcConsulta.Dispose();
        }

        /// <summary>
        /// Reassigns the responsible employee of one dependency within one process.
        /// EsEmpleadoResponsable and CargarFiltroGestionarProcesosEL read this column, so the
        /// change moves the dependency into the new employee's list.
        /// </summary>
        public void ActualizarEmpleadoResponsable(string CodDepuracionProceso, string CodDependencia, string CodEmpleadoResponsable)
        {

            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso + " CodDependencia = " + CodDependencia + " CodEmpleadoResponsable = " + CodEmpleadoResponsable;

            IDbCommand dcConsulta = Motor.CrearCommand(cnBD);
            dcConsulta.CommandText = "update DEPURACIONDEPENDENCIA_TPP set CODEMPLEADORESPONSABLE = " + Motor.CrearParam(dcConsulta, "CodEmpleadoResponsable", CodEmpleadoResponsable) + 
                " where CODDEPURACIONPROCESO = " + Motor.CrearParam(dcConsulta, "CodDepuracionProceso", CodDepuracionProceso) + 
                " and CODDEPENDENCIA = " + Motor.CrearParam(dcConsulta, "CodDependencia", CodDependencia);

            Motor.EjecutarNoQuery(dcConsulta);
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);

            dcConsulta.Dispose();
        }


        /// <summary>
        /// Metodo para consultar un Empleado por el area
        /// </summary>
        /// <param name="CodDepuracionProceso">Id del proceso de depuración</param>
        /// <param name="CodDependencia">Id de la dependencia</param>
        /// <param name="CodEmpleado">Id del empleado</param>
        /// <returns>The employee.</returns>
        public DepuracionEmpleadoDs ConsultarEmpleado(string CodDepuracionProceso, string CodDependencia, string CodEmpleado)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
                     " CodDependencia = " + CodDependencia +
                     " CodEmpleado = " + CodEmpleado;
            // Joins TIPOREG 2 vinculation details to add CODCIUDADUBICACIONLABORAL. DISTINCT
            // collapses rows repeated by several details with the same city, but an employee whose
            // details show two cities comes back twice, and one with no TIPOREG 2 detail doesn't
            // come back at all.
            dcConsultarEmpleado.CommandText = "SELECT DISTINCT A.*,B.CODCIUDADUBICACIONLABORAL  FROM DepuracionEmpleado_TPP A " +
                 ", VINCULACIONDET_TPP B   WHERE A.CODEMPLEADO = B.CODEMPLEADO " +
                " AND B.TIPOREG=2  AND A.CODDEPURACIONPROCESO ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodDepuracionProceso") +
                " AND A.CODDEPENDENCIA ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodDependencia") +
                " AND A.CODEMPLEADO ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado");
            // Values are assigned by name after the placeholders have been created in the text
            // above.
            Motor.ValorParam(dcConsultarEmpleado, "CodDepuracionProceso", CodDepuracionProceso);
            Motor.ValorParam(dcConsultarEmpleado, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado);

            // Loads into a new typed DepuracionEmpleadoDs under the table name
            // DepuracionEmpleado_TPP. The adapter stays in daEmpleado.
            daEmpleado = Motor.CrearDataAdapter(dcConsultarEmpleado);
            DepuracionEmpleadoDs dsResultado = new DepuracionEmpleadoDs();
            Motor.CargarDatos(dsResultado, daEmpleado, "DepuracionEmpleado_TPP");

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);
            return dsResultado;


        }

        /// <summary>
        /// Consultar a un empleado que pertenece a la vinculacion de primeras
        /// </summary>
        /// <param name="CodDepuracionProceso">Codigo de depuracion del proceso al que pertenece</param>
        /// <param name="CodDependencia">Codigo de la dependencia en la que agregara el empleado</param>
        /// <param name="CodEmpleado">Codigo del empleado que buscara si existe</param>
        /// <returns>DataTable con los datos del empleado buscado</returns>
        public DepuracionEmpleadoDs ConsultarEmpleadoNuevo(string CodDepuracionProceso, string CodDependencia, string CodEmpleado)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CodDepuracionProceso +
                     " CodDependencia = " + CodDependencia +

                     " CodEmpleado = " + CodEmpleado;
            // The same lookup as ConsultarEmpleado without the vinculation join, so a row added by
            // InsertarEmpleado is found even when the employee has no TIPOREG 2 detail.
            dcConsultarEmpleado.CommandText = "SELECT DISTINCT A.*  FROM DepuracionEmpleado_TPP A " +
                " WHERE A.CODDEPURACIONPROCESO ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodDepuracionProceso") +
                " AND A.CODDEPENDENCIA ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodDependencia") +
                " AND A.CODEMPLEADO ="
                + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado");
            Motor.ValorParam(dcConsultarEmpleado, "CodDepuracionProceso", CodDepuracionProceso);
            Motor.ValorParam(dcConsultarEmpleado, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado);

            daEmpleado = Motor.CrearDataAdapter(dcConsultarEmpleado);
            DepuracionEmpleadoDs dsResultado = new DepuracionEmpleadoDs();
            Motor.CargarDatos(dsResultado, daEmpleado, "DepuracionEmpleado_TPP");

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);
            return dsResultado;


        }


        /// <summary>
        /// Metodo para confirmar si un empleado es responsable en alguno de los procesos de depuración
        /// </summary>
        /// <param name="CodEmpleado">Id del empleado</param>
        /// <returns>The employee es reponsable.</returns>
        public bool ConsultarEmpleadoEsReponsable(string CodEmpleado)
        {
            string sIdAuditoria = " CodEmpleado = " + CodEmpleado;
            // Assigns a new command to the shared field, then counts the dependencies for which
            // the employee is responsible. This is the counterpart of EsEmpleadoResponsable that
            // returns a bool and writes an audit entry.
            dcConsultarEmpleado = Motor.CrearCommand(cnBD);
            dcConsultarEmpleado.CommandText = "select count(*) from DEPURACIONDEPENDENCIA_TPP where " +
                " CODEMPLEADORESPONSABLE = " + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado");
            Motor.ValorParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado);
            daEmpleado = Motor.CrearDataAdapter(dcConsultarEmpleado);
            DepuracionEmpleadoDs dsResultado = new DepuracionEmpleadoDs();

            int i = int.Parse(Motor.LeerEscalar(dcConsultarEmpleado, (object)0).ToString());

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "S", sIdAuditoria);

            // Any count above 0 gives true. For example, an employee responsible in two
            // dependencies yields 2 and true.
            if (i != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Metodo que valida si un empleado se encuentra en un proceso de depuración de datos
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <returns></returns>
        public bool ValidarEmpleadoEnProceso(string CodEmpleado)
        {
            // A local variable hides the field of the same name, so the shared employee command is
            // left untouched.
            IDbCommand dcConsultarEmpleado = Motor.CrearCommand(cnBD);
                // Counts this employee's snapshot rows in processes with ESTADO 1 (started) and
                // CODTIPOPROCESO 2, joined to the dependency row of the same process and
                // dependency.
                dcConsultarEmpleado.CommandText = "Select count(de.codempleado) from DepuracionEmpleado_TPP de, DepuracionProceso_tpp dp, DepuracionDependencia_tpp dd " +
                                            "Where de.coddepuracionproceso=dp.CodDepuracionProceso and de.coddependencia= DD.CODDEPENDENCIA and DP.CODDEPURACIONPROCESO = DD.CODDEPURACIONPROCESO and dp.estado = 1 and dp.codtipoproceso= 2 " +
                                            "and de.CodEmpleado= " + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado);

                // The count is parsed as an int, and any value other than 0 returns true.
                int i = int.Parse(Motor.LeerEscalar(dcConsultarEmpleado, (object)0).ToString()); 
                if (i != 0)
                    return true;

                return false;
        }

        /// <summary>
        /// Metodo que nos retorna la dependencia de un empleado que esta en la vinculacion de primeras
        /// </summary>
        /// <param name="CodEmpleado"> El codigo del empleado </param>
        /// <returns></returns>
        public String ObtenerCodDependenciaUsuario(decimal CodEmpleado)
        {
            IDbCommand dcConsultarEmpleado = Motor.CrearCommand(cnBD);
            // Reads the dependency from the employee's TIPOREG 2 vinculation detail. The code
            // parameter is created from the decimal argument.
            dcConsultarEmpleado.CommandText = "Select vd.coddependencia from Vinculaciondet_tpp vd " +
                                                "Where vd.CodEmpleado= " + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado) +
                                                " and vd.tiporeg = 2";
            // string.Empty is passed as the second argument of LeerEscalar, and the result is
            // returned as text through ToString.
            return Motor.LeerEscalar(dcConsultarEmpleado, string.Empty).ToString(); ;
        }

        /// <summary>
        /// Metodo para consultar si un empleado se encuentra en un proceso de depuración activo
        /// </summary>
        /// <param name="CodEmpleado">codigo del empleado</param>
        /// <returns>DataSet con el proceso, la dependencia y el empleado encontrados</returns>
        public DataSet ConsultarEmpleadoEnProceso(string CodEmpleado)
        {
            using (dcConsultarEmpleado = Motor.CrearCommand(cnBD))
            {
                // Lists process, dependency and employee codes for the employee's snapshot rows in
                // type-2 processes, joined to the matching dependency row.
                dcConsultarEmpleado.CommandText = "Select de.coddepuracionproceso, de.coddependencia, de.codempleado from DepuracionEmpleado_TPP de, DepuracionProceso_tpp dp, DepuracionDependencia_tpp dd " +
                            "Where de.coddepuracionproceso=dp.CodDepuracionProceso and de.coddependencia= DD.CODDEPENDENCIA and DP.CODDEPURACIONPROCESO = DD.CODDEPURACIONPROCESO and (dp.estado = 1 OR dp.coddepuracionestado = 2) and dp.codtipoproceso= 2 and de.CodEmpleado= " 
                            + Motor.CrearParam(dcConsultarEmpleado, "CodEmpleado", CodEmpleado);

                daEmpleado = Motor.CrearDataAdapter(dcConsultarEmpleado);
                DataSet dsResultado = new DataSet();
                Motor.CargarDatos(dsResultado, daEmpleado, "false");
                return dsResultado;


            }

        }


        /// <summary>
        /// Metodo para registrar un empleado en un establecimiento
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="INCONSISTENCIAREGISTRO">Estado del registro</param>
        /// <param name="NOMBRE1_M">nombre(modificado)</param>
        /// <param name="NOMBRE2_M">Segundo nombre(modificado)</param>
        /// <param name="APELLIDO1_M">Primer apellido(modificado)</param>
        /// <param name="APELLIDO2_M">Segundo apellido(modificado)</param>
        /// <param name="NUMDOCUMENTO_M">Número de documento(modificado)</param>
        /// <param name="FECHANACIMIENTO_M">Fecha de nacimiento(modificado)</param>
        /// <param name="DIRECCION_M">Dirección de residencia(modificado)</param>
        /// <param name="EMAIL_M">Correo electrónico(modificado)</param>
        /// <param name="CODNIVELEDUCACION_M">Nivel de educación(modificado)</param>
        /// <param name="CODPROFESION_M">Profesión(modificado)</param>
        /// <param name="FECHAINGRESOEMPRESA_M">Fecha de ingreso empresa(modificado)</param>
        /// <param name="CODNIVELCONTRATACION_M">Nivel de cntratación(modificado)</param>
        /// <param name="CODCARGOEMPRESA_M">Cargo(modificado)</param>
        /// <param name="GRADO_M">Grado(modificado)</param>
        /// <param name="CODSITUACIONLABORAL_M">Situación laboral(modificado)</param>
        /// <param name="CODNIVELDICTA_M">Nivel de dicta(modificado)</param>
        /// <param name="CODAREAEDUCATIVA_M">Área educativa(modificado)</param>
        /// <param name="CODAREAEDUCATIVATECNICA_M">Área educativa técnica(modifivado)</param>
        /// <param name="CODESTADOCIVIL_M">Estado Civil(Modificado)</param>
        public void InsertarEmpleado(
                                    string CODDEPURACIONPROCESO,
                                    string CODDEPENDENCIA,
                                    int CODEMPLEADO,
                                    string INCONSISTENCIAREGISTRO,
                                    string NOMBRE1_M,
                                    string NOMBRE2_M,
                                    string APELLIDO1_M,
                                    string APELLIDO2_M,
                                    string NUMDOCUMENTO_M,
                                    string FECHANACIMIENTO_M,
                                    string DIRECCION_M,
                                    string EMAIL_M,
                                    string CODNIVELEDUCACION_M,
                                    string CODPROFESION_M,
                                    string FECHAINGRESOEMPRESA_M,
                                    string CODNIVELCONTRATACION_M,
                                    string CODCARGOEMPRESA_M,
                                    string GRADO_M,
                                    string CODSITUACIONLABORAL_M,
                                    string CODNIVELDICTA_M,
                                    string CODAREAEDUCATIVA_M,
                                    string CODAREAEDUCATIVATECNICA_M,
                                    string CODESTADOCIVIL_M)

        {
            // The audit text records every argument in order. The employee code is converted with
            // ToString, and the date texts appear exactly as received.
            string sIdAuditoria = " CODDEPURACIONPROCESO = " + CODDEPURACIONPROCESO
                                   + " CODDEPENDENCIA = " + CODDEPENDENCIA
                                   + " CODEMPLEADO = " + CODEMPLEADO.ToString()
                                   + " INCONSISTENCIAREGISTRO = " + INCONSISTENCIAREGISTRO
                                   + " NOMBRE1_M = " + NOMBRE1_M
                                   + " NOMBRE2_M = " + NOMBRE2_M
                                   + " APELLIDO1_M = " + APELLIDO1_M
                                   + " APELLIDO2_M = " + APELLIDO2_M
                                   + " NUMDOCUMENTO_M = " + NUMDOCUMENTO_M
                                   + " FECHANACIMIENTO_M = " + FECHANACIMIENTO_M
                                   + " DIRECCION_M = " + DIRECCION_M
                                   + " EMAIL_M = " + EMAIL_M
                                   + " CODNIVELEDUCACION_M = " + CODNIVELEDUCACION_M
                                   + " CODPROFESION_M = " + CODPROFESION_M
                                   + " FECHAINGRESOEMPRESA_M = " + FECHAINGRESOEMPRESA_M
                                   + " CODNIVELCONTRATACION_M = " + CODNIVELCONTRATACION_M
                                   + " CODCARGOEMPRESA_M = " + CODCARGOEMPRESA_M
                                   + " GRADO_M = " + GRADO_M
                                   + " CODSITUACIONLABORAL_M = " + CODSITUACIONLABORAL_M
                                   + " CODNIVELDICTA_M = " + CODNIVELDICTA_M
                                   + " CODAREAEDUCATIVA_M = " + CODAREAEDUCATIVA_M
                                   + " CODAREAEDUCATIVATECNICA_M = " + CODAREAEDUCATIVATECNICA_M
                                   + " CODESTADOCIVIL_M = " + CODESTADOCIVIL_M;
            // Parameters are created together with their values in the text below, so the previous
            // call's parameters must be cleared first.
            dcInsertarEmpleado.Parameters.Clear();
            // Sets only the modified (_M) columns, the inconsistency code and estado civil's
            // original and state. CODESTADOCIVIL_O and CODESTADOCIVIL_ESTADO get the literal '0'.
            // The birth and entry date texts go through Fecha.ParseFecha unless empty, in which
            // case a database null is bound.
            dcInsertarEmpleado.CommandText =
      "INSERT INTO DEPURACIONEMPLEADO_TPP (" +
      "CODDEPURACIONPROCESO,CODDEPENDENCIA,CODEMPLEADO,INCONSISTENCIAREGISTRO,NOMBRE1_M,NOMBRE2_M,APELLIDO1_M,APELLIDO2_M,NUMDOCUMENTO_M,FECHANACIMIENTO_M,DIRECCION_M,EMAIL_M,CODNIVELEDUCACION_M,CODPROFESION_M,FECHAINGRESOEMPRESA_M,CODNIVELCONTRATACION_M,CODCARGOEMPRESA_M,GRADO_M,CODSITUACIONLABORAL_M,CODNIVELDICTA_M,CODAREAEDUCATIVA_M,CODAREAEDUCATIVATECNICA_M,CODESTADOCIVIL_O,CODESTADOCIVIL_M,CODESTADOCIVIL_ESTADO)" +
      " VALUES(" +
      Motor.CrearParam(dcInsertarEmpleado, "CODDEPURACIONPROCESO", CODDEPURACIONPROCESO) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODDEPENDENCIA", CODDEPENDENCIA) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODEMPLEADO", CODEMPLEADO.ToString()) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "INCONSISTENCIAREGISTRO", INCONSISTENCIAREGISTRO) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "NOMBRE1_M", NOMBRE1_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "NOMBRE2_M", NOMBRE2_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "APELLIDO1_M", APELLIDO1_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "APELLIDO2_M", APELLIDO2_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "NUMDOCUMENTO_M", NUMDOCUMENTO_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "FECHANACIMIENTO_M", FECHANACIMIENTO_M == "" ? (object)DBNull.Value : EVROLIN.HG.Comun.Fecha.ParseFecha(FECHANACIMIENTO_M)) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "DIRECCION_M", DIRECCION_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "EMAIL_M", EMAIL_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODNIVELEDUCACION_M", CODNIVELEDUCACION_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODPROFESION_M", CODPROFESION_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "FECHAINGRESOEMPRESA_M", FECHAINGRESOEMPRESA_M == "" ? (object)DBNull.Value : EVROLIN.HG.Comun.Fecha.ParseFecha(FECHAINGRESOEMPRESA_M)) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODNIVELCONTRATACION_M", CODNIVELCONTRATACION_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODCARGOEMPRESA_M", CODCARGOEMPRESA_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "GRADO_M", GRADO_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODSITUACIONLABORAL_M", CODSITUACIONLABORAL_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODNIVELDICTA_M", CODNIVELDICTA_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODAREAEDUCATIVA_M", CODAREAEDUCATIVA_M) + "," +
      Motor.CrearParam(dcInsertarEmpleado, "CODAREAEDUCATIVATECNICA_M", CODAREAEDUCATIVATECNICA_M) + "," +
      "'0'," +
      Motor.CrearParam(dcInsertarEmpleado, "CODESTADOCIVIL_M", CODESTADOCIVIL_M) + "," +
      "'0')";
            // Runs the insert and then audits with the EsNumero check. The audit is skipped when
            // the insert throws.
            Motor.EjecutarNoQuery(dcInsertarEmpleado);
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "I", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "I", sIdAuditoria);
        }



        /// <summary>
        /// Records the review outcome of one employee row: inconsistency code, the principal's
        /// observation, the inconsistency observation and state. All four are overwritten together.
        /// </summary>
        public void ActualizarEmpleado(
                                    string CODDEPURACIONPROCESO,
                                    string CODDEPENDENCIA,
                                    int CODEMPLEADO,
                                    int INCONSISTENCIAREGISTRO,
                                    string OBSERVACIONRECTOR,
                                    string OBSERVACIONINCONSISTENCIAS,
                                    int ESTADO)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                            + " ,CodDependencia = " + CODDEPENDENCIA
                            + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                            + " ,InconsistenciaRegistro = " + INCONSISTENCIAREGISTRO.ToString()

                            + " ,ObservacionRector = " + OBSERVACIONRECTOR
                            + " ,ObservacionInconsistencias = " + OBSERVACIONINCONSISTENCIAS
                            + " ,Estado = " + ESTADO.ToString();
            // INCONSISTENCIAREGISTRO is written into the text from the int. The two observations
            // use Oracle :name placeholders whose OracleParameter objects are added below as
            // VarChar of size 255, and ESTADO gets an engine placeholder.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "INCONSISTENCIAREGISTRO = " + INCONSISTENCIAREGISTRO.ToString() + "," +
  "OBSERVACIONRECTOR = :OBSERVACIONRECTOR," +
  "OBSERVACIONINCONSISTENCIAS = :OBSERVACIONINCONSISTENCIAS," +
  "ESTADO= " + Motor.CrearParam(dcActualizarEmpleado, "ESTADO");
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":OBSERVACIONRECTOR", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "OBSERVACIONRECTOR", OBSERVACIONRECTOR);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":OBSERVACIONINCONSISTENCIAS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "OBSERVACIONINCONSISTENCIAS", OBSERVACIONINCONSISTENCIAS);
            Motor.ValorParam(dcActualizarEmpleado, "ESTADO", ESTADO);
            // The WHERE clause is appended after the SET parameters exist. CODEMPLEADO is embedded
            // as a quoted literal, so 57 becomes '57'.
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            // Clears the parameters after the statement runs, so the next method using this shared
            // command starts with an empty set.
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }





        /// <summary>
        /// Metodo para actualizar el nombre del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="NOMBRE1_O">Nombre original</param>
        /// <param name="NOMBRE1_M">Nombre modificado</param>
        /// <param name="NOMBRE1_ESTADO">estado del campo</param>
        /// <param name="NOMBRE1_OBS">Observacion para nombre 1</param>
        public void ActualizarNombre1(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string NOMBRE1_O,
                                        string NOMBRE1_M,
                                        string NOMBRE1_ESTADO,
                                        string NOMBRE1_OBS)
        {
            string sIdAuditoria = " CODDEPURACIONPROCESO = " + CODDEPURACIONPROCESO
                                    + " ,CODDEPENDENCIA = " + CODDEPENDENCIA
                                    + " ,CODEMPLEADO = " + CODEMPLEADO.ToString()
                                    + " ,NOMBRE1_O = " + NOMBRE1_O
                                    + " ,NOMBRE1_M = " + NOMBRE1_M
                                    + " ,NOMBRE1_ESTADO = " + NOMBRE1_ESTADO
                                    + " ,NOMBRE1_OBS = " + NOMBRE1_OBS;
            // Writes only the modified name, its state and its observation. NOMBRE1_O appears in
            // the audit text only, so the original captured by IniciarProceso stays unchanged.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "NOMBRE1_M = :NOMBRE1_M," +
  "NOMBRE1_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Nombre1_Estado", NOMBRE1_ESTADO) + "," +
  "NOMBRE1_OBS = :NOMBRE1_OBS";
            // The value and the observation use Oracle :name placeholders added as VarChar
            // parameters of size 255, while the state uses an engine placeholder created with its
            // value.
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NOMBRE1_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NOMBRE1_M", NOMBRE1_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NOMBRE1_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NOMBRE1_OBS", NOMBRE1_OBS);
            // Appends the key filter. Process and dependency are parameters, and the employee code
            // is a quoted literal built from the int.
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            // Clears the parameters so the next update on the shared command doesn't inherit this
            // call's values.
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }


        /// <summary>
        /// Does the same as ActualizarNombre1 for the second given name: NOMBRE2_O is only audited,
        /// and the modified value, state and observation are written.
        /// </summary>
        public void ActualizarNombre2(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string NOMBRE2_O,
                                        string NOMBRE2_M,
                                        string NOMBRE2_ESTADO,
                                        string NOMBRE2_OBS)
        {
            string sIdAuditoria = " CODDEPURACIONPROCESO = " + CODDEPURACIONPROCESO
                                   + " ,CODDEPENDENCIA = " + CODDEPENDENCIA
                                   + " ,CODEMPLEADO = " + CODEMPLEADO.ToString()
                                   + " ,NOMBRE2_O = " + NOMBRE2_O
                                   + " ,NOMBRE2_M = " + NOMBRE2_M
                                   + " ,NOMBRE2_ESTADO = " + NOMBRE2_ESTADO
                                   + " ,NOMBRE2_OBS = " + NOMBRE2_OBS;
            // Mixes Oracle :name placeholders for the value and observation with an engine
            // placeholder for the state, exactly as for the first name.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "NOMBRE2_M = :NOMBRE2_M," +
  "NOMBRE2_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Nombre2_Estado", NOMBRE2_ESTADO) + "," +
  "NOMBRE2_OBS = :NOMBRE2_OBS";
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NOMBRE2_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NOMBRE2_M", NOMBRE2_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NOMBRE2_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NOMBRE2_OBS", NOMBRE2_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }


        /// <summary>
        /// Metodo para actualizar el apellido del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="Apellido1_O">Primer apellido original</param>
        /// <param name="Apellido1_M">Primer apellido modificado</param>
        /// <param name="Apellido1_ESTADO">estado del campo</param>
        /// <param name="Apellido1_OBS">observación</param>
        public void ActualizarApellido1(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string Apellido1_O,
                                        string Apellido1_M,
                                        string Apellido1_ESTADO,
                                        string Apellido1_OBS)
        {
            string sIdAuditoria = " CODDEPURACIONPROCESO = " + CODDEPURACIONPROCESO
                                  + " ,CODDEPENDENCIA = " + CODDEPENDENCIA
                                  + " ,CODEMPLEADO = " + CODEMPLEADO.ToString()
                                  + " ,APELLIDO1_O = " + Apellido1_O
                                  + " ,APELLIDO1_M = " + Apellido1_M
                                  + " ,APELLIDO1_ESTADO = " + Apellido1_ESTADO
                                  + " ,APELLIDO1_OBS = " + Apellido1_OBS;
            // Updates the first surname's modified value, state and observation. The original
            // argument is kept only in the audit text.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Apellido1_M = :Apellido1_M," +
  "Apellido1_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Apellido1_Estado", Apellido1_ESTADO) + "," +
  "Apellido1_OBS = :Apellido1_OBS";
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Apellido1_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Apellido1_M", Apellido1_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Apellido1_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Apellido1_OBS", Apellido1_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }


        /// <summary>
        /// Metodo para actualizar el apellido del empleado
        /// </summary>
        ///  <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="Apellido2_O">Segundo apellido original</param>
        /// <param name="Apellido2_M">Segundo apellido modificado</param>
        /// <param name="Apellido2_ESTADO">estado del campo</param>
        /// <param name="Apellido2_OBS">observación</param>
        public void ActualizarApellido2(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string Apellido2_O,
                                        string Apellido2_M,
                                        string Apellido2_ESTADO,
                                        string Apellido2_OBS)
        {
            string sIdAuditoria = " CODDEPURACIONPROCESO = " + CODDEPURACIONPROCESO
                                  + " ,CODDEPENDENCIA = " + CODDEPENDENCIA
                                  + " ,CODEMPLEADO = " + CODEMPLEADO.ToString()
                                  + " ,APELLIDO2_O = " + Apellido2_O
                                  + " ,APELLIDO2_M = " + Apellido2_M
                                  + " ,APELLIDO2_ESTADO = " + Apellido2_ESTADO
                                  + " ,APELLIDO2_OBS = " + Apellido2_OBS;
            // Updates the second surname's modified value, state and observation, following the
            // same pattern as the first surname.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Apellido2_M = :Apellido2_M," +
  "Apellido2_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Apellido2_Estado", Apellido2_ESTADO) + "," +
  "Apellido2_OBS = :Apellido2_OBS";
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Apellido2_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Apellido2_M", Apellido2_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Apellido2_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Apellido2_OBS", Apellido2_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Función que actualiza el dato del teléfono del empleado
        /// </summary>

        public void ActualizarTelefono(
                                             string CODDEPURACIONPROCESO,
                                             string CODDEPENDENCIA,
                                             int CODEMPLEADO,
                                             string Telefono_O,
                                             string Telefono_M,
                                             string Telefono_OBS,
                                             string Telefono_ESTADO)
        {
            // The argument order here puts the observation before the state, unlike the name and
            // document methods. Callers must pass Telefono_OBS sixth and Telefono_ESTADO seventh.
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                   + " ,CodDependencia = " + CODDEPENDENCIA
                                   + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                   + " ,Telefono_O = " + Telefono_O
                                   + " ,Telefono_M = " + Telefono_M
                                   + " ,Telefono_OBS = " + Telefono_OBS
                                   + " ,Telefono_ESTADO = " + Telefono_ESTADO;
            // Only the modified phone, its observation and its state are written. The original
            // phone stays as the snapshot captured it.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Telefono_M = :Telefono_M," +
  "Telefono_OBS = :Telefono_OBS," +
  "Telefono_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Telefono_Estado", Telefono_ESTADO);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Telefono_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Telefono_M", Telefono_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Telefono_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Telefono_OBS", Telefono_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }



        /// <summary>
        /// Función que actualiza el dato del móvil del empleado
        /// </summary>

        public void ActualizarMovil(
                                             string CODDEPURACIONPROCESO,
                                             string CODDEPENDENCIA,
                                             int CODEMPLEADO,
                                             string Movil_O,
                                             string Movil_M,
                                             string Movil_OBS,
                                             string Movil_ESTADO)
        {
            // Same argument order as ActualizarTelefono: observation sixth and state seventh.
            // Swapping them stores the state text as the observation.
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                   + " ,CodDependencia = " + CODDEPENDENCIA
                                   + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                   + " ,Movil_O = " + Movil_O
                                   + " ,Movil_M = " + Movil_M
                                   + " ,Movil_OBS = " + Movil_OBS
                                   + " ,Movil_ESTADO = " + Movil_ESTADO;
            // Writes the modified mobile number, its observation and its state. Movil_O goes to
            // the audit text only.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Movil_M = :Movil_M," +
  "Movil_OBS = :Movil_OBS," +
  "Movil_ESTADO= " + Motor.CrearParam(dcActualizarEmpleado, "Movil_Estado", Movil_ESTADO);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Movil_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Movil_M", Movil_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":Movil_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "Movil_OBS", Movil_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }


        /// <summary>
        /// Metodo para actualizar el identificador del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="NumDocumento_O">Documento de identificacion original</param>
        /// <param name="NumDocumento_M">Documento de identificacion modificado</param>
        /// <param name="NumDocumento_ESTADO">estado del campo</param>
        /// <param name="NumDocumento_OBS">observación</param>
        public void ActualizarNumDocumento(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string NumDocumento_O,
                                        string NumDocumento_M,
                                        string NumDocumento_ESTADO,
                                        string NumDocumento_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,NumDocumento_o = " + NumDocumento_O
                                  + " ,NumDocumento_M = " + NumDocumento_M
                                  + " ,NumDocumento_ESTADO = " + NumDocumento_ESTADO
                                  + " ,NumDocumento_OBS = " + NumDocumento_OBS;
            // Writes the modified document number, its state and observation. The original
            // document number stays untouched and appears only in the audit text.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "NumDocumento_M = :NumDocumento_M," +
  "NumDocumento_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "NumDocumento_Estado", NumDocumento_ESTADO) + "," +
  "NumDocumento_OBS = :NumDocumento_OBS";
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NumDocumento_M", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NumDocumento_M", NumDocumento_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":NumDocumento_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "NumDocumento_OBS", NumDocumento_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }



        /// <summary>
        /// Metodo para actualizar la fecha de nacimiento del funcionario
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="FechaNacimiento_O">Fecha de nacimiento original</param>
        /// <param name="FechaNacimiento_M">Fecha de nacimiento modificada</param>
        /// <param name="FechaNacimiento_ESTADO">estado del campo</param>
        /// <param name="FechaNacimiento_OBS">observación</param>
        public void ActualizarFechaNacimiento(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string FechaNacimiento_O,
                                        string FechaNacimiento_M,
                                        string FechaNacimiento_ESTADO,
                                        string FechaNacimiento_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,FechaNacimiento_O = " + FechaNacimiento_O
                                  + " ,FechaNacimiento_M = " + FechaNacimiento_M
                                  + " ,FechaNacimiento_ESTADO = " + FechaNacimiento_ESTADO
                                  + " ,FechaNacimiento_OBS = " + FechaNacimiento_OBS;
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "FechaNacimiento_M = :FechaNacimiento_M," +
  "FechaNacimiento_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "FechaNacimiento_Estado", FechaNacimiento_ESTADO) + "," +
  "FechaNacimiento_OBS = :FechaNacimiento_OBS";
            // The parameter is typed OracleType.DateTime. An empty text becomes a database null,
            // and any other text is assigned as a string for the provider to convert.
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":FechaNacimiento_M", OracleType.DateTime, 0, FechaNacimiento_M));//le digo que es de tipo fecha
            if (FechaNacimiento_M == "")
                Motor.ValorParam(dcActualizarEmpleado, "FechaNacimiento_M", DBNull.Value);
            else
                Motor.ValorParam(dcActualizarEmpleado, "FechaNacimiento_M", FechaNacimiento_M);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":FechaNacimiento_OBS", OracleType.VarChar, 255));
            Motor.ValorParam(dcActualizarEmpleado, "FechaNacimiento_OBS", FechaNacimiento_OBS);
            // The key filter is appended after the date and observation parameters exist, in the
            // same form as the other per-field methods.
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar la direccion del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="Direccion_O">Dirección original</param>
        /// <param name="Direccion_M">Dirección modificada</param>
        /// <param name="Direccion_ESTADO">estado del campo</param>
        /// <param name="Direccion_OBS">observación</param>
        public void ActualizarDireccion(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string Direccion_O,
                                        string Direccion_M,
                                        string Direccion_ESTADO,
                                        string Direccion_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,Direccion_O = " + Direccion_O
                                  + " ,Direccion_M = " + Direccion_M
                                  + " ,Direccion_ESTADO = " + Direccion_ESTADO
                                  + " ,Direccion_OBS = " + Direccion_OBS;
            // Unlike the name methods, the original value is written back as well, so Direccion_O
            // overwrites the address captured by IniciarProceso. All four values use engine
            // placeholders created with their values.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Direccion_O = " + Motor.CrearParam(dcActualizarEmpleado, "Direccion_O", Direccion_O) + "," +
  "Direccion_M = " + Motor.CrearParam(dcActualizarEmpleado, "Direccion_M", Direccion_M) + "," +
  "Direccion_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Direccion_Estado", Direccion_ESTADO) + "," +
  "Direccion_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "Direccion_Obs", Direccion_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el email del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="Email_O">Correo electrónico original</param>
        /// <param name="Email_M">Correo electrónico modificado</param>
        /// <param name="Email_ESTADO">estado del campo</param>
        /// <param name="Email_OBS">observación</param>
        public void ActualizarEmail(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string Email_O,
                                        string Email_M,
                                        string Email_ESTADO,
                                        string Email_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,Email_O = " + Email_O
                                  + " ,Email_M = " + Email_M
                                  + " ,Email_ESTADO = " + Email_ESTADO
                                  + " ,Email_OBS = " + Email_OBS;
            // Like the address, writes the original and modified e-mail together with the state
            // and observation, so both sides of the pair come from the caller.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Email_O = " + Motor.CrearParam(dcActualizarEmpleado, "Email_O", Email_O) + "," +
  "Email_M = " + Motor.CrearParam(dcActualizarEmpleado, "Email_M", Email_M) + "," +
  "Email_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Email_Estado", Email_ESTADO) + "," +
  "Email_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "Email_Obs", Email_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del nivel de educación del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodNivelEducacion_O"> nivel de educación original</param>
        /// <param name="CodNivelEducacion_M"> nivel de educación modificado</param>
        /// <param name="CodNivelEducacion_ESTADO">estado del campo</param>
        /// <param name="CodNivelEducacion_OBS">observación</param>
        public void ActualizarCodNivelEducacion(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodNivelEducacion_O,
                                        string CodNivelEducacion_M,
                                        string CodNivelEducacion_ESTADO,
                                        string CodNivelEducacion_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodNivelEducacion_O = " + CodNivelEducacion_O
                                  + " ,CodNivelEducacion_M = " + CodNivelEducacion_M
                                  + " ,CodNivelEducacion_ESTADO = " + CodNivelEducacion_ESTADO
                                  + " ,CodNivelEducacion_OBS = " + CodNivelEducacion_OBS;
            // Writes the original and modified education level codes, the state and the
            // observation, all as parameters created with their values.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodNivelEducacion_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelEducacion_O", CodNivelEducacion_O) + "," +
  "CodNivelEducacion_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelEducacion_M", CodNivelEducacion_M) + "," +
  "CodNivelEducacion_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelEducacion_Estado", CodNivelEducacion_ESTADO) + "," +
  "CodNivelEducacion_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelEducacion_Obs", CodNivelEducacion_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo de la profesion del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodProfesion_O">Profesion original</param>
        /// <param name="CodProfesion_M">Profesion modificada</param>
        /// <param name="CodProfesion_ESTADO">estado del campo</param>
        /// <param name="CodProfesion_OBS"></param>
        public void ActualizarCodProfesion(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodProfesion_O,
                                        string CodProfesion_M,
                                        string CodProfesion_ESTADO,
                                        string CodProfesion_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodProfesion_O = " + CodProfesion_O
                                  + " ,CodProfesion_M = " + CodProfesion_M
                                  + " ,CodProfesion_ESTADO = " + CodProfesion_ESTADO
                                  + " ,CodProfesion_OBS = " + CodProfesion_OBS;
            // Writes the original and modified profession codes plus state and observation. Both
            // code texts are bound as given.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodProfesion_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodProfesion_O", CodProfesion_O) + "," +
  "CodProfesion_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodProfesion_M", CodProfesion_M) + "," +
  "CodProfesion_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodProfesion_Estado", CodProfesion_ESTADO) + "," +
  "CodProfesion_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodProfesion_Obs", CodProfesion_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo de la fecha de ingreso a la empresa del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="FechaIngresoEmpresa_O"> fecha de ingreso en la empresa original</param>
        /// <param name="FechaIngresoEmpresa_M">fecha de ingreso en la empresa modificado</param>
        /// <param name="FechaIngresoEmpresa_ESTADO">estado del campo</param>
        /// <param name="FechaIngresoEmpresa_OBS">observación</param>
        public void ActualizarFechaIngresoEmpresa(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string FechaIngresoEmpresa_O,
                                        string FechaIngresoEmpresa_M,
                                        string FechaIngresoEmpresa_ESTADO,
                                        string FechaIngresoEmpresa_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,FechaIngresoEmpresa_O = " + FechaIngresoEmpresa_O
                                  + " ,FechaIngresoEmpresa_M = " + FechaIngresoEmpresa_M
                                  + " ,FechaIngresoEmpresa_ESTADO = " + FechaIngresoEmpresa_ESTADO
                                  + " ,FechaIngresoEmpresa_OBS = " + FechaIngresoEmpresa_OBS;
            // Both the original and the modified entry dates use Oracle :name placeholders typed
            // DateTime and added below, while state and observation use engine placeholders.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "FechaIngresoEmpresa_O = :FechaIngresoEmpresa_O," +
  "FechaIngresoEmpresa_M = :FechaIngresoEmpresa_M," +
  "FechaIngresoEmpresa_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "FechaIngresoEmpresa_Estado", FechaIngresoEmpresa_ESTADO) + "," +
  "FechaIngresoEmpresa_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "FechaIngresoEmpresa_Obs", FechaIngresoEmpresa_OBS);
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":FechaIngresoEmpresa_O", OracleType.DateTime, 0, FechaIngresoEmpresa_O));
            dcActualizarEmpleado.Parameters.Add(new OracleParameter(":FechaIngresoEmpresa_M", OracleType.DateTime, 0, FechaIngresoEmpresa_M));
            // Each date text is handled on its own: an empty text becomes a database null, and any
            // other text is assigned as given, so one date can be cleared while the other is set.
            if (FechaIngresoEmpresa_O == "")
                Motor.ValorParam(dcActualizarEmpleado, "FechaIngresoEmpresa_O", DBNull.Value);
            else
                Motor.ValorParam(dcActualizarEmpleado, "FechaIngresoEmpresa_O", FechaIngresoEmpresa_O);
            if (FechaIngresoEmpresa_M == "")
                Motor.ValorParam(dcActualizarEmpleado, "FechaIngresoEmpresa_M", DBNull.Value);
            else
                Motor.ValorParam(dcActualizarEmpleado, "FechaIngresoEmpresa_M", FechaIngresoEmpresa_M);

            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO.ToString() + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del nivel de contratación del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodNivelContratacion_O">nivel de contratacion original</param>
        /// <param name="CodNivelContratacion_M"> nivel de contratacion modificado</param>
        /// <param name="CodNivelContratacion_ESTADO">estado del campo</param>
        /// <param name="CodNivelContratacion_OBS">observación</param>
        public void ActualizarCodNivelContratacion(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodNivelContratacion_O,
                                        string CodNivelContratacion_M,
                                        string CodNivelContratacion_ESTADO,
                                        string CodNivelContratacion_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodNivelContratacion_O = " + CodNivelContratacion_O
                                  + " ,CodNivelContratacion_M = " + CodNivelContratacion_M
                                  + " ,CodNivelContratacion_ESTADO = " + CodNivelContratacion_ESTADO
                                  + " ,CodNivelContratacion_OBS = " + CodNivelContratacion_OBS;
            // Writes the original and modified contracting level, state and observation. The
            // employee code in the filter is quoted without an explicit ToString.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodNivelContratacion_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelContratacion_O", CodNivelContratacion_O) + "," +
  "CodNivelContratacion_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelContratacion_M", CodNivelContratacion_M) + "," +
  "CodNivelContratacion_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelContratacion_Estado", CodNivelContratacion_ESTADO) + "," +
  "CodNivelContratacion_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelContratacion_Obs", CodNivelContratacion_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del cargo del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodCargoEmpresa_O">cargo original</param>
        /// <param name="CodCargoEmpresa_M"> cargo modificado</param>
        /// <param name="CodCargoEmpresa_ESTADO">estado del campo</param>
        /// <param name="CodCargoEmpresa_OBS">observación</param>
        public void ActualizarCodCargoEmpresa(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodCargoEmpresa_O,
                                        string CodCargoEmpresa_M,
                                        string CodCargoEmpresa_ESTADO,
                                        string CodCargoEmpresa_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodCargoEmpresa_O = " + CodCargoEmpresa_O
                                  + " ,CodCargoEmpresa_M = " + CodCargoEmpresa_M
                                  + " ,CodCargoEmpresa_ESTADO = " + CodCargoEmpresa_ESTADO
                                  + " ,CodCargoEmpresa_OBS = " + CodCargoEmpresa_OBS;
            // Writes the original and modified cargo codes, state and observation, using the same
            // parameter pattern as the contracting level.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodCargoEmpresa_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodCargoEmpresa_O", CodCargoEmpresa_O) + "," +
  "CodCargoEmpresa_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodCargoEmpresa_M", CodCargoEmpresa_M) + "," +
  "CodCargoEmpresa_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodCargoEmpresa_Estado", CodCargoEmpresa_ESTADO) + "," +
  "CodCargoEmpresa_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodCargoEmpresa_Obs", CodCargoEmpresa_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del grado del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="Grado_O"> Grado original</param>
        /// <param name="Grado_M">Grado modificado</param>
        /// <param name="Grado_ESTADO">estado del campo</param>
        /// <param name="Grado_OBS">observación</param>
        public void ActualizarGrado(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string Grado_O,
                                        string Grado_M,
                                        string Grado_ESTADO,
                                        string Grado_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,Grado_O = " + Grado_O
                                  + " ,Grado_M = " + Grado_M
                                  + " ,Grado_ESTADO = " + Grado_ESTADO
                                  + " ,Grado_OBS = " + Grado_OBS;
            // Writes the original and modified grade, state and observation. Grades are handled as
            // text throughout.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "Grado_O = " + Motor.CrearParam(dcActualizarEmpleado, "Grado_O", Grado_O) + "," +
  "Grado_M = " + Motor.CrearParam(dcActualizarEmpleado, "Grado_M", Grado_M) + "," +
  "Grado_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "Grado_Estado", Grado_ESTADO) + "," +
  "Grado_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "Grado_Obs", Grado_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar la situacion laboral del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodSituacionLaboral_O">situacion laboral original</param>
        /// <param name="CodSituacionLaboral_M"> siutacion laboral modificada</param>
        /// <param name="CodSituacionLaboral_ESTADO">estado del campo</param>
        /// <param name="CodSituacionLaboral_OBS">observacion</param>
        public void ActualizarCodSituacionLaboral(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodSituacionLaboral_O,
                                        string CodSituacionLaboral_M,
                                        string CodSituacionLaboral_ESTADO,
                                        string CodSituacionLaboral_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodSituacionLaboral_O = " + CodSituacionLaboral_O
                                  + " ,CodSituacionLaboral_M = " + CodSituacionLaboral_M
                                  + " ,CodSituacionLaboral_ESTADO = " + CodSituacionLaboral_ESTADO
                                  + " ,CodSituacionLaboral_OBS = " + CodSituacionLaboral_OBS;
            // Writes the original and modified labour situation codes, state and observation.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodSituacionLaboral_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodSituacionLaboral_O", CodSituacionLaboral_O) + "," +
  "CodSituacionLaboral_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodSituacionLaboral_M", CodSituacionLaboral_M) + "," +
  "CodSituacionLaboral_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodSituacionLaboral_Estado", CodSituacionLaboral_ESTADO) + "," +
  "CodSituacionLaboral_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodSituacionLaboral_Obs", CodSituacionLaboral_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del nivel de la dicta del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodNivelDicta_O"> nivel de la dicta original</param>
        /// <param name="CodNivelDicta_M">nivel de la dicta modificado</param>
        /// <param name="CodNivelDicta_ESTADO">estado del campo</param>
        /// <param name="CodNivelDicta_OBS">observacion</param>
        public void ActualizarCodNivelDicta(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodNivelDicta_O,
                                        string CodNivelDicta_M,
                                        string CodNivelDicta_ESTADO,
                                        string CodNivelDicta_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodNivelDicta_O = " + CodNivelDicta_O
                                  + " ,CodNivelDicta_M = " + CodNivelDicta_M
                                  + " ,CodNivelDicta_ESTADO = " + CodNivelDicta_ESTADO
                                  + " ,CodNivelDicta_OBS = " + CodNivelDicta_OBS;
            // Writes the original and modified teaching level codes, state and observation.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodNivelDicta_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelDicta_O", CodNivelDicta_O) + "," +
  "CodNivelDicta_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelDicta_M", CodNivelDicta_M) + "," +
  "CodNivelDicta_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelDicta_Estado", CodNivelDicta_ESTADO) + "," +
  "CodNivelDicta_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodNivelDicta_Obs", CodNivelDicta_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();


            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el codigo del area educativa del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodAreaEducativa_O"> area educativa original</param>
        /// <param name="CodAreaEducativa_M">area educativa modificada</param>
        /// <param name="CodAreaEducativa_ESTADO">estado del campo</param>
        /// <param name="CodAreaEducativa_OBS">observacion</param>
        public void ActualizarCodAreaEducativa(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodAreaEducativa_O,
                                        string CodAreaEducativa_M,
                                        string CodAreaEducativa_ESTADO,
                                        string CodAreaEducativa_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodAreaEducativa_O = " + CodAreaEducativa_O
                                  + " ,CodAreaEducativa_M = " + CodAreaEducativa_M
                                  + " ,CodAreaEducativa_ESTADO = " + CodAreaEducativa_ESTADO
                                  + " ,CodAreaEducativa_OBS = " + CodAreaEducativa_OBS;
            // Writes the original and modified educational area codes, state and observation.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodAreaEducativa_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodAreaEducativa_O", CodAreaEducativa_O) + "," +
  "CodAreaEducativa_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodAreaEducativa_M", CodAreaEducativa_M) + "," +
  "CodAreaEducativa_ESTADO = " + Motor.CrearParam(dcActualizarEmpleado, "CodAreaEducativa_Estado", CodAreaEducativa_ESTADO) + "," +
  "CodAreaEducativa_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodAreaEducativa_Obs", CodAreaEducativa_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + ") AND (CODEMPLEADO = '" + CODEMPLEADO + "')";
            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();
            // Audits with the EsNumero check after the parameters have been cleared.
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el código del area educativa técnica del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodAreaEducativaTecnica_O"> area educativa tecnica original</param>
        /// <param name="CodAreaEducativaTecnica_M">area educativa tecnica modificada</param>
        /// <param name="CodAreaEducativaTecnica_ESTADO">estado del campo</param>
        /// <param name="CodAreaEducativaTecnica_OBS">observación</param>
        public void ActualizarCodAreaEducativaTecnica(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodAreaEducativaTecnica_O,
                                        string CodAreaEducativaTecnica_M,
                                        string CodAreaEducativaTecnica_ESTADO,
                                        string CodAreaEducativaTecnica_OBS)            //aqui se le envía una cadena.ToSring() ; en el otro método se le envia un object      
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodAreaEducativaTecnica_O = " + CodAreaEducativaTecnica_O
                                  + " ,CodAreaEducativaTecnica_M = " + CodAreaEducativaTecnica_M
                                  + " ,CodAreaEducativaTecnica_ESTADO = " + CodAreaEducativaTecnica_ESTADO
                                  + " ,CodAreaEducativaTecnica_OBS = " + CodAreaEducativaTecnica_OBS;

            // Builds the statement from quoted literals through Motor.Sql.Cadena instead of
            // parameters, so this overload adds no parameters to the shared command, and the
            // employee code is quoted as text too.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  "CodAreaEducativaTecnica_O = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_O) +
  ",CodAreaEducativaTecnica_M = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_M) +
  ",CodAreaEducativaTecnica_ESTADO = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_ESTADO) +
  ",CodAreaEducativaTecnica_OBS = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_OBS);
            dcActualizarEmpleado.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.Sql.Cadena(CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.Sql.Cadena(CODDEPENDENCIA) + ") AND (CODEMPLEADO = " + Motor.Sql.Cadena(CODEMPLEADO.ToString()) + ")";

            Motor.EjecutarNoQuery(dcActualizarEmpleado);

            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }

        /// <summary>
        /// Metodo para actualizar el código del area educativa técnica del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodAreaEducativaTecnica_O"> area educativa tecnica original</param>
        /// <param name="CodAreaEducativaTecnica_M">area educativa tecnica modificada</param>
        /// <param name="CodAreaEducativaTecnica_ESTADO">estado del campo</param>
        /// <param name="CodAreaEducativaTecnica_OBS">observación</param>
        public void ActualizarCodAreaEducativaTecnica(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodAreaEducativaTecnica_O,
                                        string CodAreaEducativaTecnica_M,
                                        string CodAreaEducativaTecnica_ESTADO,
                                        string CodAreaEducativaTecnica_OBS,
                                        object OtraAreaEducativaTecnica)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodAreaEducativaTecnica_O = " + CodAreaEducativaTecnica_O
                                  + " ,CodAreaEducativaTecnica_M = " + CodAreaEducativaTecnica_M
                                  + " ,CodAreaEducativaTecnica_ESTADO = " + CodAreaEducativaTecnica_ESTADO
                                  + " ,CodAreaEducativaTecnica_OBS = " + CodAreaEducativaTecnica_OBS
                                  + " ,OtraAreaEducativaTecnica = " + OtraAreaEducativaTecnica.ToString();

            // This overload runs on its own command, disposed by the using block, and leaves the
            // shared update command untouched.
            using (IDbCommand dcActualizarProceso = Motor.CrearCommand(cnBD))
            {
                dcActualizarProceso.CommandText =
                    "UPDATE DEPURACIONEMPLEADO_TPP SET " +
                    "  CodAreaEducativaTecnica_O = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_O) +
                    " ,CodAreaEducativaTecnica_M = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_M) +
                    " ,CodAreaEducativaTecnica_ESTADO = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_ESTADO) +
                    " ,CodAreaEducativaTecnica_OBS = " + Motor.Sql.Cadena(CodAreaEducativaTecnica_OBS);

                // The extra column is set only when OtraAreaEducativaTecnica is non-null. A null
                // value leaves the stored value as it was instead of clearing it.
                if (OtraAreaEducativaTecnica != null)
                    dcActualizarProceso.CommandText += " ,OtraAreaEducativaTecnica = " + Motor.Sql.Cadena(OtraAreaEducativaTecnica.ToString());
                // The employee code is embedded unquoted here, as a number, unlike the other
                // per-field methods.
                dcActualizarProceso.CommandText +=
    " WHERE (CODDEPURACIONPROCESO = " + Motor.Sql.Cadena(CODDEPURACIONPROCESO) + ") AND " +
    "(CODDEPENDENCIA = " + Motor.Sql.Cadena(CODDEPENDENCIA) + ") AND (CODEMPLEADO = " + CODEMPLEADO.ToString() + ")";
                Motor.EjecutarNoQuery(dcActualizarProceso);
                if (Validar.EsNumero(Motor.Certificado.Usuario))
                    Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
                else
                    Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            }
        }

        /// <summary>
        /// Metodo para actualizar el codigo del estado civil del empleado
        /// </summary>
        /// <param name="CODDEPURACIONPROCESO">Identificador del proceso de depuración</param>
        /// <param name="CODDEPENDENCIA">Identificador de la dependencia</param>
        /// <param name="CODEMPLEADO">Identificador del empleado</param>
        /// <param name="CodEstadoCivil_O"> estado civil original</param>
        /// <param name="CodEstadoCivil_M">estado civil modificado</param>
        /// <param name="CodEstadoCivil_ESTADO">estado del campo</param>
        /// <param name="CodEstadoCivil_OBS">observacion</param>
        public void ActualizarCodEstadoCivil(
                                        string CODDEPURACIONPROCESO,
                                        string CODDEPENDENCIA,
                                        int CODEMPLEADO,
                                        string CodEstadoCivil_O,
                                        string CodEstadoCivil_M,
                                        string CodEstadoCivil_ESTADO,
                                        string CodEstadoCivil_OBS)
        {
            string sIdAuditoria = " CodDepuracionProceso = " + CODDEPURACIONPROCESO
                                  + " ,CodDependencia = " + CODDEPENDENCIA
                                  + " ,CodEmpleado = " + CODEMPLEADO.ToString()
                                  + " ,CodEstadoCivil_O = " + CodEstadoCivil_O
                                  + " ,CodEstadoCivil_M = " + CodEstadoCivil_M
                                  + " ,CodEstadoCivil_Estado = " + CodEstadoCivil_ESTADO
                                  + " ,CodEstadoCivil_OBS = " + CodEstadoCivil_OBS;
            // The text includes the WHERE clause in one expression, with the state and observation
            // placeholders created alongside the values.
            dcActualizarEmpleado.CommandText =
  "UPDATE DEPURACIONEMPLEADO_TPP SET " +
  " CodEstadoCivil_O = " + Motor.CrearParam(dcActualizarEmpleado, "CodEstadoCivil_O", CodEstadoCivil_O) + "," +
  " CodEstadoCivil_M = " + Motor.CrearParam(dcActualizarEmpleado, "CodEstadoCivil_M", CodEstadoCivil_M) + "," +
  " CodEstadoCivil_Estado = " + Motor.CrearParam(dcActualizarEmpleado, "CodEstadoCivil_Estado", CodEstadoCivil_ESTADO) + "," +
  " CodEstadoCivil_OBS = " + Motor.CrearParam(dcActualizarEmpleado, "CodEstadoCivil_Obs", CodEstadoCivil_OBS) + " where " +
  "CODDEPURACIONPROCESO = " + Motor.CrearParam(dcActualizarEmpleado, "CodDepuracionProceso", CODDEPURACIONPROCESO) + " AND " +
  "CODDEPENDENCIA = " + Motor.CrearParam(dcActualizarEmpleado, "CodDependencia", CODDEPENDENCIA) + " AND " +
  "CODEMPLEADO = '" + CODEMPLEADO + "'";

            Motor.EjecutarNoQuery(dcActualizarEmpleado);
            dcActualizarEmpleado.Parameters.Clear();
            if (Validar.EsNumero(Motor.Certificado.Usuario))
                Motor.Auditoria.Pista(decimal.Parse(Motor.Certificado.Usuario), "PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
            else
                Motor.Auditoria.Pista("PP", "DEPURACIONEMPLEADO", "U", sIdAuditoria);
        }


        /// <summary>
        /// Consultar el filtro del campo estado
        /// </summary>
        /// <returns></returns>
        public DepuracionCampoEstadoDs CampoEstado()
        {

            // Reads the whole state catalogue ordered by its code, with no filter and no
            // parameters.
            dcCampoEstado.CommandText = "select * from DepuracionCampoEstado_TPP order by CODDEPURACIONCAMPOESTADO";

            daCampoEstado = Motor.CrearDataAdapter(dcCampoEstado);
            DepuracionCampoEstadoDs dsResultado = new DepuracionCampoEstadoDs();

            // Fills a new typed DepuracionCampoEstadoDs under the table name
            // DepuracionCampoEstado_TPP.
            Motor.CargarDatos(dsResultado, daCampoEstado, "DepuracionCampoEstado_TPP", true);
            return dsResultado;
        }

        /// <summary>
        /// Metodo para consultar registros que coincidan con el criterio de los filtros
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="DepuracionProceso">descripción del proceso</param>
        /// <param name="FechaCorte">fecha de corte del proceso</param>
        /// <param name="FechaInicio">fecha de inicio del proceso</param>
        /// <param name="Estado">estado del proceso</param>
        /// <returns></returns>
        public DepuracionFltDs CargarFiltroGestionarProcesos(string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string Estado)
        {
            // A fresh dataset per call, so a dataset returned by an earlier call is left as it
            // was.
            dsFiltro = new DepuracionFltDs();
            dcSelFiltro.Parameters.Clear();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // An empty code becomes "%", which LIKE matches against any code, so the code filter
            // is always present in the text.
            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";
            dcSelFiltro.CommandText = "Select codDepuracionProceso,depuracionProceso,estado,fechaCorte,fechaInicio From DepuracionProceso_TPP Where codDepuracionProceso like " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso);
            // The name is wrapped in "%" on both sides, so "abc" matches any name containing abc.
            if (DepuracionProceso != "")
                dcSelFiltro.CommandText += " and depuracionProceso like " + Motor.CrearParam(dcSelFiltro, "DepuracionProceso", "%" + DepuracionProceso + "%");
            // Dates are compared with LIKE against the literal produced by Motor.Sql.Fecha, not
            // through a parameter.
            if (FechaCorte != "")
                dcSelFiltro.CommandText += " and fechaCorte like " + Motor.Sql.Fecha(FechaCorte);
            if (FechaInicio != "")
                dcSelFiltro.CommandText += " and fechaInicio like " + Motor.Sql.Fecha(FechaInicio);
            // "%" means no state filter. Any other value, including an empty string, adds a LIKE
            // condition on estado.
            if (Estado != "%")
                dcSelFiltro.CommandText += " and estado like " + Motor.CrearParam(dcSelFiltro, "Estado", Estado);

            // Oracle assigns ROWNUM before ORDER BY, so this keeps at most 100 matching rows and
            // then sorts those by code.
            dcSelFiltro.CommandText += " and ROWNUM <= 100 ";
            dcSelFiltro.CommandText += " order by CODDEPURACIONPROCESO";

            try
            {
                // Fills the DEPURACIONPROCESO_TPP table of the new dataset, which is then
                // returned.
                Motor.CargarDatos(dsFiltro, daFiltro, "DEPURACIONPROCESO_TPP", true);
            }
            catch (Exception ex)
            { ex = ex; }
            return dsFiltro;
        }

        /// <summary>
        /// Builds, without executing, the select for the process grid: the key and cut-date
        /// columns, then the caller's Columnas text, with ordering from Orden or, when that is
        /// empty, by process code.
        /// </summary>
        public IDbCommand CargarFiltroGestionarProcesos(string Columnas, string Orden, string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string Estado)
        {
            using (IDbCommand dcComandoSQL = Motor.CrearCommand(cnBD))
            {
                if (CodDepuracionProceso == "")
                    CodDepuracionProceso = "%";
                // An empty code is turned into "%" first. DividirParaLike receives the value, the
                // column name and the command, and returns the condition text spliced into the
                // WHERE clause.
                dcComandoSQL.CommandText = "Select dp.codDepuracionProceso,dp.fechaCorte," + Columnas + " From DEPURACIONPROCESO_TPP dp, DEPURACIONTIPOPROCESO_TPP dt " +
                    "Where dp.codtipoproceso=dt.codtipoproceso and " + Motor.Sql.DividirParaLike(CodDepuracionProceso, "dp.codDepuracionProceso", dcComandoSQL);
                if (DepuracionProceso != "")
                    dcComandoSQL.CommandText += " and " + Motor.Sql.DividirParaLike(DepuracionProceso, "DepuracionProceso", dcComandoSQL);
                if (FechaCorte != "")
                {
                    // Date filters here are equalities on a DbType.Date parameter, whereas the
                    // dataset variants compare with LIKE against a Motor.Sql.Fecha literal.
                    dcComandoSQL.CommandText += " and dp.fechaCorte = " + Motor.CrearParam(dcComandoSQL, "FechaCorte", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcComandoSQL, "FechaCorte", FechaCorte);
                }

                if (FechaInicio != "")
                {
                    dcComandoSQL.CommandText += " and dp.fechaInicio = " + Motor.CrearParam(dcComandoSQL, "FechaInicio", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcComandoSQL, "FechaInicio", FechaInicio);
                }
                // "%" skips the state filter, and any other value is compared for equality through
                // a parameter.
                if (Estado != "%")
                    dcComandoSQL.CommandText += " and dp.estado = " + Motor.CrearParam(dcComandoSQL, "Estado", Estado);
                // Orden is spliced into the text as given. An empty string falls back to ordering
                // by dp.CODDEPURACIONPROCESO.
                if (Orden != "")
                    dcComandoSQL.CommandText += " Order By " + Orden;
                else
                    dcComandoSQL.CommandText += " Order By dp.CODDEPURACIONPROCESO";

                return dcComandoSQL;
            }
        }


        /// <summary>
        /// Metodo para consultar registros que coincidan con el criterio de los filtros
        /// </summary>
        /// <param name="CodDepuracionProceso">Identificador del proceso de depuración</param>
        /// <param name="DepuracionProceso">descripción del proceso</param>
        /// <param name="FechaCorte">fecha de corte del proceso</param>
        /// <param name="FechaInicio">fecha de inicio del proceso</param>
        /// <param name="Estado">estado del proceso</param>
        /// <returns></returns>
        public DataTable CargarFiltroGestionarProcesos2(string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string Estado, string CodTipoProceso)
        {
            // The text is built on the shared filter command after its parameters are cleared. The
            // result is then read into a new DataTable through CargarDatos.
            dsFiltro = new DepuracionFltDs();
            dcSelFiltro.Parameters.Clear();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";
            // Adds the type description from DEPURACIONTIPOPROCESO_TPP through the join on
            // codtipoproceso, so a process whose type is missing there is not listed.
            dcSelFiltro.CommandText = "Select dp.codDepuracionProceso,dp.depuracionProceso,dp.estado,dp.fechaCorte,dp.fechaInicio,dt.tipoproceso From DEPURACIONPROCESO_TPP dp, DEPURACIONTIPOPROCESO_TPP dt Where dp.codtipoproceso=dt.codtipoproceso and dp.codDepuracionProceso like " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso);
            if (DepuracionProceso != "")
                dcSelFiltro.CommandText += " and dp.depuracionProceso like " + Motor.CrearParam(dcSelFiltro, "DepuracionProceso", "%" + DepuracionProceso + "%");
            if (FechaCorte != "")
                dcSelFiltro.CommandText += " and dp.fechaCorte like " + Motor.Sql.Fecha(FechaCorte);
            if (FechaInicio != "")
                dcSelFiltro.CommandText += " and dp.fechaInicio like " + Motor.Sql.Fecha(FechaInicio);
            if (Estado != "%")
                dcSelFiltro.CommandText += " and dp.estado like " + Motor.CrearParam(dcSelFiltro, "Estado", Estado);
            // "%" skips the type filter, and any other value is compared for equality with
            // dt.codtipoproceso.
            if (CodTipoProceso != "%")
                dcSelFiltro.CommandText += " and dt.codtipoproceso = " + Motor.CrearParam(dcSelFiltro, "CodTipoProceso", CodTipoProceso);

            dcSelFiltro.CommandText += " order by CODDEPURACIONPROCESO";


            DataTable tbDatos = new DataTable();


            // Fills the DataTable directly from the command, and the table is returned.
            Motor.CargarDatos(tbDatos, dcSelFiltro, true);

            return tbDatos;
        }

        /// <summary>
        /// Builds the type-aware grid command: key, cut date, state code and state label, then the
        /// caller's columns, filtered and ordered like the DataTable variant.
        /// </summary>
        public IDbCommand CargarFiltroGestionarProcesos2(string Columnas, string Orden, string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string Estado, string CodTipoProceso)
        {
            using (IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                if (CodDepuracionProceso == "")
                    CodDepuracionProceso = "%";
                // The CASE maps state codes 0 to 4 to labels, next to the raw code aliased
                // CodEstado. Any other code gives a null label.
                dcSelFiltro.CommandText = "Select dp.codDepuracionProceso,dp.fechaCorte,dp.estado CodEstado,CASE WHEN DP.ESTADO = 0 THEN 'Resgistrado' " +
                    "WHEN DP.ESTADO = 1 THEN 'Iniciado' WHEN DP.ESTADO = 2 THEN 'Reportado' WHEN DP.ESTADO = 3 THEN 'Revisado' WHEN DP.ESTADO = 4 THEN 'Cerrado' end Estado," +
                    Columnas + " From DEPURACIONPROCESO_TPP dp, DEPURACIONTIPOPROCESO_TPP dt Where dp.codtipoproceso=dt.codtipoproceso and " +
                    Motor.Sql.DividirParaLike(CodDepuracionProceso, "dp.codDepuracionProceso", dcSelFiltro);
                if (DepuracionProceso != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(DepuracionProceso, "dp.depuracionProceso", dcSelFiltro);
                if (FechaCorte != "")
                {
                    dcSelFiltro.CommandText += " and dp.fechaCorte = " + Motor.CrearParam(dcSelFiltro, "FechaCorte", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaCorte", FechaCorte);
                }
                if (FechaInicio != "")
                {
                    dcSelFiltro.CommandText += " and dp.fechaInicio = " + Motor.CrearParam(dcSelFiltro, "FechaInicio", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaInicio", FechaInicio);
                }
                if (Estado != "%")
                    dcSelFiltro.CommandText += " and dp.estado = " + Motor.CrearParam(dcSelFiltro, "Estado", Estado);
                if (CodTipoProceso != "%")
                    dcSelFiltro.CommandText += " and dt.codtipoproceso = " + Motor.CrearParam(dcSelFiltro, "CodTipoProceso", CodTipoProceso);
                // Without Orden, rows are sorted by process code.
                if (Orden != "")
                    dcSelFiltro.CommandText += " Order By " + Orden;
                else
                    dcSelFiltro.CommandText += " Order By CODDEPURACIONPROCESO";
                return dcSelFiltro;
            }
        }
        /// <summary>
        /// Datable para llenar el grid con procesos de depuración filtrados por criterios en la tabla de detalles de proceso
        /// </summary>
        /// <param name="CodEmpleadoResponsable">Código del empleado responsable de la depuración en el proceso</param>
        /// <param name="CodDependencia">código de la dependencia</param>
        /// <param name="CodDepuracionProceso">código del proceso</param>
        /// <param name="DepuracionProceso">descripción del proceso</param>
        /// <param name="FechaCorte">fecha de corte del proceso</param>
        /// <param name="FechaInicio">fecha de inicio del proceso</param>
        /// <param name="Estado">estado del proceso</param>
        /// <returns>Datatable</returns>
        public DepuracionFltDs CargarFiltroGestionarProcesosEL(string CodEmpleadoResponsable, string CodDependencia, string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string Estado)
        {
            // The dataset is replaced and the parameters cleared, as in the other filter methods
            // that fill DepuracionFltDs.
            dsFiltro = new DepuracionFltDs();
            dcSelFiltro.Parameters.Clear();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";

            // Returns only dependency rows whose responsible is CodEmpleadoResponsable, joined
            // with dependencia_teo to add codalterno and the dependency name. The code match
            // ignores case because both sides are upper-cased.
            dcSelFiltro.CommandText = "Select A.CODDEPURACIONPROCESO,A.DEPURACIONPROCESO,B.ESTADOPROCESO AS ESTADO,A.FECHACORTE,A.FECHAINICIO,B.CODDEPENDENCIA,t.codalterno, t.dependencia From DEPURACIONPROCESO_TPP A inner join DEPURACIONDEPENDENCIA_TPP B on A.CODDEPURACIONPROCESO = B.CODDEPURACIONPROCESO,dependencia_teo t Where UPPER(A.CODDEPURACIONPROCESO) like " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso.ToUpper()) + " and B.CODEMPLEADORESPONSABLE = " + Motor.CrearParam(dcSelFiltro, "CodEmpleadoResponsable", CodEmpleadoResponsable) + " and t.coddependencia = b.coddependencia ";
            //Para que solo salgan resultados donde el responsable es el que está consultando...


            if (DepuracionProceso != "")
                dcSelFiltro.CommandText += " and A.DEPURACIONPROCESO like " + Motor.CrearParam(dcSelFiltro, "DepuracionProceso", "%" + DepuracionProceso + "%");
            // Here dates are compared with LIKE against string parameters, unlike the
            // Motor.Sql.Fecha literals used by the other dataset filters.
            if (FechaCorte != "")
                dcSelFiltro.CommandText += " and A.FECHACORTE like " + Motor.CrearParam(dcSelFiltro, "FechaCorte", FechaCorte);
            if (FechaInicio != "")
                dcSelFiltro.CommandText += " and A.FECHAINICIO like " + Motor.CrearParam(dcSelFiltro, "FechaInicio", FechaInicio);

            // With a state filter, rows at 0 and 4 are also excluded, so asking for "4" returns
            // nothing. Without one, only state 0 is excluded and rows at 4 still appear.
            if (Estado != "")
            {
                dcSelFiltro.CommandText += " and B.ESTADOPROCESO like " + Motor.CrearParam(dcSelFiltro, "Estado", Estado) + " and B.ESTADOPROCESO <> '0' and B.ESTADOPROCESO <> '4'";
                //De esta forma no se mostrarán los procesos que todavía no pueden realizar la depuración porque el ministerio no los ha habilitado
                // y los procesos que ya se hayan cerrado
            }
            else
            {
                //El valor 0, que equivale a registro, no se debe mostrar, y no se están especificando filtros, por esto lo ponemos, aparte del 4.
                dcSelFiltro.CommandText += " and B.ESTADOPROCESO <> '0'";
            }
            // The dependency code is matched with LIKE, so the caller may pass "%" patterns.
            if (CodDependencia != "")
                dcSelFiltro.CommandText += " and B.CODDEPENDENCIA like " + Motor.CrearParam(dcSelFiltro, "CodDependencia", CodDependencia);



            // Sorts by process and then dependency, so each process's dependencies stay together.
            dcSelFiltro.CommandText += " order by A.CODDEPURACIONPROCESO,B.CODDEPENDENCIA";

            try
            {
                // Fills the DEPURACIONPROCESO_TPP table of the new dataset.
                Motor.CargarDatos(dsFiltro, daFiltro, "DEPURACIONPROCESO_TPP", true);
            }
            catch (Exception ex)
            { ex = ex; }
            return dsFiltro;
        }

        /// <summary>
        /// Metodo para consultar las fechas del cronograma
        /// </summary>
        /// <param name="CodDepuracionProceso"></param>
        /// <param name="DepuracionProceso"></param>
        /// <param name="FechaCorte"></param>
        /// <returns>si tienen éxito retorna una Datatable del cronograma</returns>
        public DataTable CargarFiltroGestionarCronograma(string CodDepuracionProceso, string DepuracionProceso, string FechaCorte)
        {
            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";
            // Replaces the shared filter command with a new one, so no parameters from earlier
            // calls carry over.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            string sConsulta = "Select codDepuracionProceso,fechaCorte,depuracionProceso,ESTADO From DepuracionProceso_TPP Where codDepuracionProceso like " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso);
            if (DepuracionProceso != "")
                sConsulta += " and depuracionProceso like " + Motor.CrearParam(dcSelFiltro, "DepuracionProceso", "%" + DepuracionProceso + "%");
            // The cut date is compared with LIKE against a Motor.Sql.Fecha literal.
            if (FechaCorte != "")
                sConsulta += " and fechaCorte like " + Motor.Sql.Fecha(FechaCorte);
            sConsulta += " order by codDepuracionProceso";

            dsFiltro = new DepuracionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The text is assigned after the adapter has been made from this command object, and
            // the fill below runs with this text.
            dcSelFiltro.CommandText = sConsulta;
            Motor.CargarDatos(dsFiltro, daFiltro, "FILTRO", true);

            // Returns only the FILTRO table of the new dataset.
            return dsFiltro.Tables["FILTRO"];
        }


        /// <summary>
        /// Builds the schedule grid command with a state label column and the caller's columns. The
        /// new command is also kept in the shared field.
        /// </summary>
        public IDbCommand CargarFiltroGestionarCronograma(string Columnas, string Orden, string CodDepuracionProceso, string DepuracionProceso, string FechaCorte)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodDepuracionProceso == "")
                    CodDepuracionProceso = "%";
                dcSelFiltro.CommandText = "Select codDepuracionProceso,ESTADO codestado,CASE WHEN ESTADO = 0 THEN 'Resgistrado' " +
                    "WHEN ESTADO = 1 THEN 'Iniciado' " +
                    "WHEN ESTADO = 2 THEN 'Reportado' " +
                    "WHEN ESTADO = 3 THEN 'Revisado' " +
                    "WHEN ESTADO = 4 THEN 'Cerrado' end Estado," +
                    Columnas + " From DepuracionProceso_TPP Where " + Motor.Sql.DividirParaLike(CodDepuracionProceso, "CodDepuracionProceso", dcSelFiltro);
                if (DepuracionProceso != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(DepuracionProceso, "DepuracionProceso", dcSelFiltro);
                if (FechaCorte != "")
                {
                    // The cut date is an equality on a DbType.Date parameter, assigned from the
                    // string argument.
                    dcSelFiltro.CommandText += " and fechaCorte = " + Motor.CrearParam(dcSelFiltro, "FechaCorte", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaCorte", FechaCorte);

                }
                if (Orden != "")
                    dcSelFiltro.CommandText += " Order By " + Orden;
                else
                    dcSelFiltro.CommandText += " order by codDepuracionProceso";

                return dcSelFiltro;
            }
        }

        /// <summary>
        /// Lists snapshot employee rows joined to their process, filtered by each non-empty
        /// argument. InconsistenciaRegistro and Estado use "%" to mean no filter.
        /// </summary>
        public DataTable CargarFiltroRevisarInconsistencias(string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string CodDependencia, string CodAlterno,
                                                            string CodEmpleado, string Nombre1, string Apellido1, string InconsistenciaRegistro, string Estado,string NumDoc)
        {
            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // When INCONSISTENCIAREGISTRO is 3, the modified names are shown under the _O aliases,
            // and otherwise the originals. Example: a row with code 3, NOMBRE1_O 'X' and NOMBRE1_M
            // 'Y' shows 'Y' in NOMBRE1_O.
            string sConsulta = "Select  A.CODDEPURACIONPROCESO, A.DEPURACIONPROCESO, " +
"A.FECHACORTE, A.FECHAINICIO, B.CODDEPENDENCIA, B.INCONSISTENCIAREGISTRO, B.CODEMPLEADO, B.NUMDOCUMENTO_O, " +
"CASE B.INCONSISTENCIAREGISTRO WHEN 3 THEN B.NOMBRE1_M ELSE B.NOMBRE1_O END AS NOMBRE1_O, " + 
" CASE B.INCONSISTENCIAREGISTRO WHEN 3 THEN B.NOMBRE2_M ELSE B.NOMBRE2_O END AS NOMBRE2_O, " + 
" CASE B.INCONSISTENCIAREGISTRO WHEN 3 THEN B.APELLIDO1_M ELSE B.APELLIDO1_O END AS APELLIDO1_O, " + 
" CASE B.INCONSISTENCIAREGISTRO WHEN 3 THEN B.APELLIDO2_M ELSE B.APELLIDO2_O END AS APELLIDO2_O, " + 
" B.ESTADO " + 
"from DepuracionProceso_TPP A inner join DEPURACIONEMPLEADO_TPP B on A.CODDEPURACIONPROCESO = B.CODDEPURACIONPROCESO Where A.codDepuracionProceso like  " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso);
            
            if (DepuracionProceso != "")
                sConsulta += " and A.DEPURACIONPROCESO like " + Motor.CrearParam(dcSelFiltro, "DepuracionProceso", "%" + DepuracionProceso + "%");
            if (FechaCorte != "")
                sConsulta += " and A.FECHACORTE like " + Motor.Sql.Fecha(FechaCorte);
            if (FechaInicio != "")
                sConsulta += " and A.FECHAINICIO like " + Motor.Sql.Fecha(FechaInicio);
            if (CodDependencia != "")
                sConsulta += " and B.CODDEPENDENCIA like " + Motor.CrearParam(dcSelFiltro, "CodDependencia", CodDependencia);
            // Matches dependencies through their alternate code, using a LIKE subquery on
            // dependencia_TEO.
            if (CodAlterno != "")
                sConsulta += " and B.CODDEPENDENCIA in (select DEP.CodDependencia from dependencia_TEO DEP where DEP.codAlterno like " + Motor.CrearParam(dcSelFiltro, "CodAlterno", CodAlterno) + ")";
            if (CodEmpleado != "")
                sConsulta += " and B.CODEMPLEADO like " + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
            // Name filters are upper-cased and matched with LIKE without added wildcards, so
            // partial matches need "%" in the argument. The filter reads the stored original even
            // when the displayed name is the modified one.
            if (Nombre1 != "")
                sConsulta += " and B.NOMBRE1_O like " + Motor.CrearParam(dcSelFiltro, "Nombre1", Nombre1.ToUpper());
            if (Apellido1 != "")
                sConsulta += " and B.APELLIDO1_O like " + Motor.CrearParam(dcSelFiltro, "Apellido1", Apellido1.ToUpper());
            if (InconsistenciaRegistro != "%")
                sConsulta += " and B.INCONSISTENCIAREGISTRO like " + Motor.CrearParam(dcSelFiltro, "InconsistenciaRegistro", InconsistenciaRegistro);
            // The state is compared for equality, unlike the LIKE conditions used for the other
            // codes.
            if(Estado != "%")
                sConsulta += " and B.ESTADO = " + Motor.CrearParam(dcSelFiltro, "Estado", Estado);
            if(NumDoc != "")
                sConsulta += " and B.NUMDOCUMENTO_O like " + Motor.CrearParam(dcSelFiltro, "NumDoc", NumDoc);

            // Sorts by process and then employee code.
            sConsulta += " order by A.CODDEPURACIONPROCESO,B.CODEMPLEADO";

            dsFiltro = new DepuracionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            dcSelFiltro.CommandText = sConsulta;
            Motor.CargarDatos(dsFiltro, daFiltro, "FILTRO", true);

            return dsFiltro.Tables["FILTRO"];

        }

        /// <summary>
        /// Builds the inconsistency grid command: process, dependency and employee keys, then the
        /// caller's columns, with the same filters expressed through DividirParaLike and typed date
        /// parameters.
        /// </summary>
        public IDbCommand CargarFiltroRevisarInconsistencias(string Columnas, string Orden, string CodDepuracionProceso, string DepuracionProceso, string FechaCorte, string FechaInicio, string CodDependencia, string CodAlterno,
                                                                    string CodEmpleado, string Nombre1, string Apellido1, string InconsistenciaRegistro, string Estado, string NumDoc)
        {
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                if (CodDepuracionProceso == "")
                    CodDepuracionProceso = "%";
                dcSelFiltro.CommandText = "Select A.CODDEPURACIONPROCESO,B.CODDEPENDENCIA,B.CODEMPLEADO," + Columnas + " from " +
    "DepuracionProceso_TPP A inner join DEPURACIONEMPLEADO_TPP B on A.CODDEPURACIONPROCESO = B.CODDEPURACIONPROCESO Where " +
    Motor.Sql.DividirParaLike(CodDepuracionProceso, "A.codDepuracionProceso", dcSelFiltro);

                if (DepuracionProceso != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(DepuracionProceso, "A.DEPURACIONPROCESO", dcSelFiltro);
                if (FechaCorte != "")
                {
                    dcSelFiltro.CommandText += " and A.FECHACORTE = " + Motor.CrearParam(dcSelFiltro, "FechaCorte", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaCorte", FechaCorte);
                }
                if (FechaInicio != "")
                {
                    dcSelFiltro.CommandText += " and A.FECHAINICIO = " + Motor.CrearParam(dcSelFiltro, "FechaInicio", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaInicio", FechaInicio);
                }
                if (CodDependencia != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(CodDependencia, "B.CODDEPENDENCIA", dcSelFiltro);
                if (CodAlterno != "")
                    dcSelFiltro.CommandText += " and B.CODDEPENDENCIA in (select DEP.CodDependencia from dependencia_TEO DEP where " +
                        Motor.Sql.DividirParaLike(CodAlterno, "DEP.codAlterno", dcSelFiltro) +
                        " ) ";
                // Converts the numeric employee code to text with ConvChar and compares it for
                // equality with the argument.
                if (CodEmpleado != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.ConvChar("B.CODEMPLEADO") + " = " + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado);
                if (Nombre1 != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(Nombre1, "B.NOMBRE1_O", dcSelFiltro);
                if (Apellido1 != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(Apellido1, "B.APELLIDO1_O", dcSelFiltro);
                if (InconsistenciaRegistro != "%")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(InconsistenciaRegistro, "B.INCONSISTENCIAREGISTRO", dcSelFiltro);
                if (Estado != "%")
                    dcSelFiltro.CommandText += " and B.ESTADO = " + Motor.CrearParam(dcSelFiltro, "Estado", Estado);
                // The document number must match exactly here, whereas the DataTable variant uses
                // LIKE.
                if (NumDoc != "")
                    dcSelFiltro.CommandText += " and B.NUMDOCUMENTO_O = " + Motor.CrearParam(dcSelFiltro, "NumDoc", NumDoc);
                if (Orden != "")
                    dcSelFiltro.CommandText += " Order By " + Orden;
                else
                    dcSelFiltro.CommandText += " Order By A.CODDEPURACIONPROCESO,B.CODEMPLEADO";
                return dcSelFiltro;
            }
        }

        /// <summary>
        /// Lists the dependencies of the matching processes with responsible, report date and
        /// state. The left join keeps dependencies that have no DEPENDENCIA_TEO row, with a null
        /// name.
        /// </summary>
        public DepuracionFltDs CargarFiltroDependenciasPorProceso(String CodDepuracionProceso, String FechaCorte, String FechaCierre, String CodDependencia, String EstadoProceso)
        {
            if (CodDepuracionProceso == "")
                CodDepuracionProceso = "%";
            dcSelFiltro = Motor.CrearCommand(cnBD);
            string sConsulta = "Select  A.CODDEPURACIONPROCESO, A.FECHACORTE, A.FECHACIERRE, B.CODDEPENDENCIA, " +
            "B.CODEMPLEADORESPONSABLE, B.FECHAEFECTIVAREPORTE, B.ESTADOPROCESO, C.DEPENDENCIA " +
            " from DepuracionProceso_TPP A inner join DEPURACIONDEPENDENCIA_TPP B on A.codDepuracionProceso = B.codDepuracionProceso left join DEPENDENCIA_TEO C on B.CODDEPENDENCIA = C.CODDEPENDENCIA Where A.codDepuracionProceso like  " + Motor.CrearParam(dcSelFiltro, "CodDepuracionProceso", CodDepuracionProceso);

            if (FechaCorte != "")
                sConsulta += " and A.FECHACORTE like " + Motor.Sql.Fecha(FechaCorte);
            if (FechaCierre != "")
                sConsulta += " and A.FECHACIERRE like " + Motor.Sql.Fecha(FechaCierre);
            if (CodDependencia != "")
                sConsulta += " and B.CODDEPENDENCIA like " + Motor.CrearParam(dcSelFiltro, "CodDependencia", CodDependencia);
            // "%" skips the state filter, and any other value is matched with LIKE on
            // ESTADOPROCESO.
            if(EstadoProceso != "%")
                sConsulta += " and B.ESTADOPROCESO like " + Motor.CrearParam(dcSelFiltro, "EstadoProceso", EstadoProceso);
            
            sConsulta += " order by A.CODDEPURACIONPROCESO";

            dsFiltro = new DepuracionFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            dcSelFiltro.CommandText = sConsulta;
            // Fills the DEPENDENCIASPORPROCESO table of the new dataset and returns the whole
            // dataset.
            Motor.CargarDatos(dsFiltro, daFiltro, "DEPENDENCIASPORPROCESO", true);

            return dsFiltro;
        }

        /// <summary>
        /// Builds the dependency grid command with a state label, the caller's columns and typed
        /// date filters, ordered by Orden or by process code.
        /// </summary>
        public IDbCommand CargarFiltroDependenciasPorProceso(String Columnas, String Orden, String CodDepuracionProceso, String FechaCorte, String FechaCierre, String CodDependencia, String EstadoProceso)
        {
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                if (CodDepuracionProceso == "")
                    CodDepuracionProceso = "%";
                // The same CASE labelling as the process grids, applied to the dependency's
                // ESTADOPROCESO, with the raw value aliased CODESTADOPROCESO.
                dcSelFiltro.CommandText = "Select  A.CODDEPURACIONPROCESO, B.ESTADOPROCESO CODESTADOPROCESO,CASE WHEN B.ESTADOPROCESO = 0 THEN 'Resgistrado' " +
                        "WHEN B.ESTADOPROCESO = 1 THEN 'Iniciado' " +
                        "WHEN B.ESTADOPROCESO = 2 THEN 'Reportado' " +
                        "WHEN B.ESTADOPROCESO = 3 THEN 'Revisado' " +
                        "WHEN B.ESTADOPROCESO = 4 THEN 'Cerrado' end EstadoProceso," +
                        Columnas + " from DepuracionProceso_TPP A inner join DEPURACIONDEPENDENCIA_TPP B on A.codDepuracionProceso = B.codDepuracionProceso " +
                        "left join DEPENDENCIA_TEO C on B.CODDEPENDENCIA = C.CODDEPENDENCIA Where " +
                    Motor.Sql.DividirParaLike(CodDepuracionProceso, "A.codDepuracionProceso", dcSelFiltro);
                if (FechaCorte != "")
                {
                    dcSelFiltro.CommandText += " and A.FECHACORTE = " + Motor.CrearParam(dcSelFiltro, "FechaCorte", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaCorte", FechaCorte);
                }
                if (FechaCierre != "")
                {
                    dcSelFiltro.CommandText += " and A.FECHACIERRE = " + Motor.CrearParam(dcSelFiltro, "FechaCierre", System.Data.DbType.Date, 0);
                    Motor.ValorParam(dcSelFiltro, "FechaCierre", FechaCierre);
                }

                if (CodDependencia != "")
                    dcSelFiltro.CommandText += " and " + Motor.Sql.DividirParaLike(CodDependencia, "B.CODDEPENDENCIA", dcSelFiltro);
                if (EstadoProceso != "%")
                    dcSelFiltro.CommandText += " and B.ESTADOPROCESO =" + Motor.CrearParam(dcSelFiltro, "EstadoProceso", EstadoProceso);

                if (Orden != "")
                    dcSelFiltro.CommandText += " Order By " + Orden;
                else
                    dcSelFiltro.CommandText += " Order By A.CODDEPURACIONPROCESO";
                return dcSelFiltro;
            }

        }

        /// <summary>
        /// Metodo para consultar si existe algún proceso de depuración pendiente (que ya se haya iniciado y que no se ha cerrado)
        /// </summary>
        /// <returns>String</returns>
        public string ExisteProcesoDepuracion()
        {
            // Returns the code of a started type-1 process. The query is passed to LeerEscalar as
            // text, with "" as its second argument, and the result is converted with ToString.
            string sQuery = "Select CodDepuracionProceso from DepuracionProceso_tpp where Estado = 1 and CodTipoProceso= 1"; //1 = Iniciado; 4=Cerrado ; 1 Proceso de cambio de planta
            return Motor.LeerEscalar(sQuery, "").ToString();
        }

        #endregion




    }



}
