/*
 * Writes audit-trail rows and reads them back. Every Pista overload fills the one insert command
 * prepared in the constructor and runs it against AuditoriaPro_TH. Seleccionar, Buscar and
 * CargarFiltro query those rows with fixed or optional filters. Before an insert, a module name is
 * turned into a code by ObtieneCodModuloAuditoria, which finds or creates the row in
 * MODULOAUDITORIA_TH and falls back to the in-memory name table only when that path throws. After
 * a successful insert, and only when the ACCADI_PISTA setting reads "S", some overloads check
 * active mail and event rules and pass work to CorreoBD or ProcesoEstadoBD. All commands share one
 * connection, and mail-rule results pass between methods through instance fields, so calls on one
 * instance depend on each other's state; PistaGALBEDEX writes to the separate AUDITORIA_TFM table.
 */
namespace EVROLIN.HG.BD
{
    using log4net;
    using Newtonsoft.Json;
    using EVROLIN.HG.Comun;
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Clase para el manejo de Datos de Auditoria
    /// </summary>
    public class AuditoriaBD : BaseBD
    {
        /// <summary>
        /// The single connection that every command in this class is created on. CorreoPorPista and
        /// EventoPorPista open and close it themselves around their readers, and Dispose releases
        /// it.
        /// </summary>
        private IDbConnection cnBD;                       // Conexi�n para Auditoria
        /// <summary>
        /// Built once in the constructor with eleven parameters and reused by every Pista overload.
        /// Each overload assigns all eleven values before executing it, so no value from an earlier
        /// call is carried into a later row.
        /// </summary>
        private IDbCommand dcIns;                         // Insertar Auditoria
        /// <summary>
        /// Created the first time Seleccionar runs. Its text and parameters are rebuilt on every
        /// call, so only the command object itself is reused.
        /// </summary>
        private IDbCommand dcSel;                         // Seleccionar datos de una auditoria por empleado - usuario - auditoria
        /// <summary>
        /// This field and the next two hold commands only while InsertarModuloAuditoria runs. Each
        /// one is disposed before that method returns, so after the call they refer to disposed
        /// objects and are not read again.
        /// </summary>
        private IDbCommand dcInsModAuditoria;
        private IDbCommand dcSelModAuditoria;
        private IDbCommand dcSelMaxModAuditoria;
        /// <summary>
        /// Mail-rule lookup prepared in the constructor. CorreoPorPista rebinds its three
        /// parameters on every call.
        /// </summary>
        private IDbCommand dcSelCorreo;
        /// <summary>
        /// Holds a command only inside Buscar's using block. That block disposes it once the data
        /// has been loaded.
        /// </summary>
        private IDbCommand dcSelFiltro;                   // Buscar Auditoria con Filtros
        /// <summary>
        /// Event-rule lookup prepared in the constructor. EventoPorPista rebinds its three
        /// parameters on every call.
        /// </summary>
        private IDbCommand dcSelEvento;
        /// <summary>
        /// Replaced on every Buscar call. It is still built on the command that Buscar disposes at
        /// the end of its using block.
        /// </summary>
        private IDbDataAdapter daFiltro;                  // Data adapter de Auditoria por filtro
        /// <summary>
        /// Replaced on every Buscar call, so it holds only the latest search. The Auditoria
        /// property reads from it and throws NullReferenceException if read before any Buscar call.
        /// </summary>
        private AuditoriaProDs dsAuditoriaPro;            // Dataset de la pista de auditoria por filtro
        /// <summary>
        /// A fresh table is assigned on each Seleccionar call, so earlier results are dropped
        /// rather than merged.
        /// </summary>
        private DataTable dtDatos;                        // Contiene las pistas de auditoria
        /// <summary>
        /// Matches the 2000-character size declared for the Detalle parameter in the insert. Longer
        /// text is cut to its first 2000 characters before binding: a 2500-character detail is
        /// stored as its first 2000 characters.
        /// </summary>
        private int MaxLongDetalle = 2000;                // Tama�o maximo campo Detalle
        /// <summary>
        /// Only the six-argument overload that takes CodEmpleado uses this limit. The five-argument
        /// string overload cuts ValorAnterior with MaxLongDetalle instead, which holds the same
        /// value.
        /// </summary>
        private int MaxLongValorAnterior = 2000;          // Tama�o maximo campo ValorAnterior
        /// <summary>
        /// Written by each Pista overload that takes a module name, just before binding. Three of
        /// those overloads read it again after the insert, for the exclusion test against the
        /// setting read with key 1195.
        /// </summary>
        private decimal CodModuloAuditoria;               // Codigo Modulo Auditoria

        /// <summary>
        /// This field and the next are filled by CorreoPorPista only when it finds a matching rule,
        /// and the caller reads them right afterwards. When no rule matches they keep their
        /// previous values, which callers do not read in that case.
        /// </summary>
        private string sRolCorreo = "";
        private string sCodCorreoPlantilla = "";

        /// <summary>
        /// Maps upper-case module names to numeric codes and is filled by CargarModuloAuditoria.
        /// ObtieneCodModuloAuditoria uses its value only as the fallback when the database path
        /// throws.
        /// </summary>
        private Dictionary<String, int> dictionary = new Dictionary<String, int>();

        /// <summary>Inicializa una nueva instancia de la clase <see cref="AuditoriaBD" />.</summary>
        /// <param name="MotorBD">Instancia del motor de acceso a datos.</param>
        public AuditoriaBD(Motor MotorBD)
            : base(MotorBD)
        {
            // Fills the name table before any command exists. The table is filled with
            // Dictionary.Add, so a second call on the same instance would throw ArgumentException
            // at the first name.
            CargarModuloAuditoria();

            // Every command created below is bound to this one connection.
            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            // The insert lists eleven columns. SECUENCIA, FECHA and USUARIOBD, which Seleccionar
            // and Buscar read back, are not among them. Accion is declared as a two-character ANSI
            // string, Detalle as 2000 and UsuarioAplicacion as 120; the other parameters are
            // created without a type or size. The text returned by each CrearParam call is spliced
            // in as that value's placeholder.
            this.dcIns.CommandText = "Insert Into AuditoriaPro_TH(" +
                                     "CodModulo, " +
                                     "CodModuloAuditoria, " +
                                     "Accion, " +
                                     "CodEmpleado, " +
                                     "Detalle, " +
                                     "CodAccionAuditoria, " +
                                     "Maquina, " +
                                     "UsuarioAplicacion, " +
                                     "ValorAnterior, " +
                                     "usuarioip, " +
                                     "UsuarioExterno) " +
                                     "Values (" +
                                     this.Motor.CrearParam(this.dcIns, "CodModulo") + "," +
                                     this.Motor.CrearParam(this.dcIns, "CodModuloAuditoria") + "," +
                                     this.Motor.CrearParam(this.dcIns, "Accion", DbType.AnsiString, 2) + "," +
                                     this.Motor.CrearParam(this.dcIns, "CodEmpleado") + "," +
                                     this.Motor.CrearParam(this.dcIns, "Detalle", DbType.AnsiString, 2000) + "," +
                                     this.Motor.CrearParam(this.dcIns, "CodAccionAuditoria") + "," +
                                     this.Motor.CrearParam(this.dcIns, "Maquina") + "," +
                                     this.Motor.CrearParam(this.dcIns, "UsuarioAplicacion", DbType.AnsiString, 120) + "," +
                                     this.Motor.CrearParam(this.dcIns, "ValorAnterior") + "," +
                                     this.Motor.CrearParam(this.dcIns, "UsuarioIP") + "," +
                                     this.Motor.CrearParam(this.dcIns, "UsuarioExterno") + ")";

            // Returns Rol and CodCorreoPlantilla for active rules (Activa='S') that match object,
            // detail and action. CorreoPorPista reads only the first row, so when several rules
            // match, the database's row order decides which one is used.
            this.dcSelCorreo = this.Motor.CrearCommand(this.cnBD);
            this.dcSelCorreo.CommandText = "Select Rol, CodCorreoPlantilla from CorreoPorPistaAuditoria_TH where Objeto=" + this.Motor.CrearParam(this.dcSelCorreo, "Objeto") + " and ObjetoDet=" + this.Motor.CrearParam(this.dcSelCorreo, "ObjetoDet") + " and Accion=" + this.Motor.CrearParam(this.dcSelCorreo, "Accion") + " And Activa='S'";

            this.dcSelEvento = this.Motor.CrearCommand(this.cnBD);
            // Selects a constant 1 for each active matching rule. EventoPorPista only checks
            // whether any row exists.
            this.dcSelEvento.CommandText = "Select 1 from EventoPorPistaAuditoria_TH where Objeto=" + this.Motor.CrearParam(this.dcSelEvento, "Objeto") + " and ObjetoDet=" + this.Motor.CrearParam(this.dcSelEvento, "ObjetoDet") + " and Accion=" + this.Motor.CrearParam(this.dcSelEvento, "Accion") + " And Activa='S'";
        }

        /// <summary>Libera los recursos utilizados por la instancia actual de la clase.</summary>
        /// <param name="disposing">Un valor que determina si <see langword="true" /> el m�todo llamado proviene de la clase <see cref="BaseBD.Dispose()" /> y <see langword="false" /> desde el finalizer (destructor).</param>
        protected override void Dispose(bool disposing)
        {
            // The connection and commands are disposed only on the explicit Dispose path. From a
            // finalizer they are just dropped, following the usual dispose pattern, because other
            // managed objects may already have been finalized.
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dcIns.Dispose();
                this.dcSelCorreo.Dispose();
                this.dcSelEvento.Dispose();
            }

            this.cnBD = null;
            this.dcIns = null;
            this.dcSelCorreo = null;

            // Base cleanup runs last, after this class has released its own resources.
            base.Dispose(disposing);
        }

        /// <summary>Cargar las pistas de auditoria con filtro y llena el data adapter correspondiente al filtro de auditoria</summary>
        /// <param name="Usuario">Usuario que realiza la consulta</param>
        /// <param name="CodEmpleado">Codigo Empleado de auditoria</param>
        /// <param name="FechaIni">Fecha de inicio a la que se busca la auditoria</param>
        /// <param name="FechaFin">Fecha fin para ver las pistas de auditoria</param>
        /// <param name="Accion">Accion</param>
        /// <param name="CodModulo">Modulo del cual se desea saber la pista de auditoria</param>
        public void Seleccionar(string Usuario, decimal CodEmpleado, DateTime FechaIni, DateTime FechaFin, string Accion, string CodModulo)
        {
            // The command is created on the shared connection the first time it is needed and kept
            // for later calls.
            if (this.dcSel == null) this.dcSel = this.Motor.CrearCommand(this.cnBD);
            // CrearParam registers new parameters on the command each time the text below is
            // built. Without this clear, a second call would add the six parameters again.
            this.dcSel.Parameters.Clear();
            // Unlike Buscar, every filter here is required. User, employee, date range, action and
            // module must all match, with BETWEEN including both end values, and the rows come
            // back highest SECUENCIA first.
            this.dcSel.CommandText = "" +
                "SELECT SECUENCIA, CODEMPLEADO, CODMODULO, CODMODULOAUDITORIA, ACCION, FECHA, USUARIOBD, USUARIOAPLICACION, DETALLE, VALORANTERIOR, MAQUINA " +
                "FROM AUDITORIAPRO_TH A LEFT JOIN MODULOAUDITORIA_TH M ON M.CODMODULOAUDITORIA = A.CODMODULOAUDITORIA WHERE 1 = 1   \r\n                " +
                "AND USUARIOBD = " + this.Motor.CrearParam(this.dcSel, "Usuario") + " \r\n                " +
                "AND CODEMPLEADO = " + this.Motor.CrearParam(this.dcSel, "CodEmpleado") + " \r\n                " +
                "AND FECHA BETWEEN" + this.Motor.CrearParam(this.dcSel, "FechaIni") + " AND " + this.Motor.CrearParam(this.dcSel, "FechaFin") + "\r\n                " +
                "AND ACCION = " + this.Motor.CrearParam(this.dcSel, "Accion") + " \r\n                " +
                "AND CODMODULO = " + this.Motor.CrearParam(this.dcSel, "CodModulo") + " ORDER BY SECUENCIA DESC";
            this.dtDatos = new DataTable();
            this.Motor.ValorParam(this.dcSel, "Usuario", Usuario);
            this.Motor.ValorParam(this.dcSel, "CodEmpleado", CodEmpleado);
            this.Motor.ValorParam(this.dcSel, "FechaIni", FechaIni);
            this.Motor.ValorParam(this.dcSel, "FechaFin", FechaFin);
            this.Motor.ValorParam(this.dcSel, "Accion", Accion);
            this.Motor.ValorParam(this.dcSel, "CodModulo", CodModulo);
            // Fills dtDatos through the engine using the bound command.
            this.Motor.CargarDatos(this.dtDatos, this.dcSel);
            // The read is itself audited through the engine's audit object, with four strings:
            // module "AH", module name "AuditoriaBD", action "S" and the returned rows serialised
            // as JSON for the detail.
            this.Motor.Auditoria.Pista("AH", "AuditoriaBD", "S", this.Motor.Auditoria.SerializarJson(this.dtDatos));
        }

        /// <summary>
        /// Instruccion sql que inserta en la tabla modulo auditoria
        /// </summary>
        /// <param name="ModuloAuditoria">Nombre modulo auditoria</param>
        /// <returns>Return codigo modulo auditoria</returns>
        public decimal InsertarModuloAuditoria(string ModuloAuditoria)
        {
            // Looks the name up exactly as received; the callers in this class pass it
            // upper-cased. A result of 0 is taken to mean that no such module row exists.
            this.dcSelModAuditoria = this.Motor.CrearCommand(this.cnBD);
            this.dcSelModAuditoria.CommandText = "SELECT CODMODULOAUDITORIA FROM MODULOAUDITORIA_TH WHERE MODULOAUDITORIA = " + this.Motor.CrearParam(this.dcSelModAuditoria, "ModuloAuditoria", ModuloAuditoria);
            decimal ModulosAuditoria = decimal.Parse(this.Motor.LeerEscalar(this.dcSelModAuditoria, 0).ToString());
            // The lookup command is disposed right away; the field is not used again in this call.
            this.dcSelModAuditoria.Dispose();
            // When the name is new, a code is derived and inserted. For example, if
            // MAX(CODMODULOAUDITORIA) is 540, the name is stored with 541 and 541 is returned.
            // When the name already exists, its stored code is returned without writing anything.
            if (ModulosAuditoria == 0)
            {
                using (this.dcSelMaxModAuditoria = this.Motor.CrearCommand(this.cnBD))
                {
                    // The new code is one above the current maximum in the table, not taken from a
                    // sequence.
                    this.dcSelMaxModAuditoria.CommandText = $"SELECT MAX(CODMODULOAUDITORIA) FROM MODULOAUDITORIA_TH";
                    decimal MaxModuloAuditoria = decimal.Parse(this.Motor.LeerEscalar(this.dcSelMaxModAuditoria, 0).ToString());

                    using (this.dcInsModAuditoria = this.Motor.CrearCommand(this.cnBD))
                    {
                        this.dcInsModAuditoria.CommandText = "INSERT INTO MODULOAUDITORIA_TH (CODMODULOAUDITORIA, MODULOAUDITORIA) VALUES ( " +
                            this.Motor.CrearParam(this.dcInsModAuditoria, "CodModuloAuditoria") + "," +
                            this.Motor.CrearParam(this.dcInsModAuditoria, "ModuloAuditoria") + ")";

                        // The same value, MaxModuloAuditoria + 1, is bound here and returned
                        // below, so the caller gets the code that was written without another
                        // read.
                        this.Motor.ValorParam(this.dcInsModAuditoria, "CodModuloAuditoria", MaxModuloAuditoria + 1);
                        this.Motor.ValorParam(this.dcInsModAuditoria, "ModuloAuditoria", ModuloAuditoria);
                        this.Motor.EjecutarNoQuery(this.dcInsModAuditoria);

                        return MaxModuloAuditoria + 1;
                    }
                }
            }
            else return ModulosAuditoria;
        }

        /// <summary>
        /// Busca la pista de la auditoria con eventos
        /// </summary>
        /// <param name="Usuario">Usuario que realizo la accion por eventos</param>
        /// <param name="CodEmpleado">Codigo del empleado asociado a la pista de auditoria</param>
        /// <param name="FechaIni">Fecha de inicio a la que se desea consultar la pista de auditoria</param>
        /// <param name="FechaFin">Fecha fin a la que se desea consultar la pista de auditoria</param>
        /// <param name="Accion">Nombre de la accion</param>
        /// <param name="CodModulo">Codigo del modulo al que se sede la consulta por auditoria</param>
        /// <param name="CodModuloAuditoria">Codigo de Modulo auditoria al que se sede la consulta</param>
        public void Buscar(string Usuario, string CodEmpleado, object FechaIni, object FechaFin, string Accion, string CodModulo, string CodModuloAuditoria)
        {
            // The using block disposes the command once the dataset is loaded. The adapter kept in
            // daFiltro still refers to it afterwards.
            using (this.dcSelFiltro = this.Motor.CrearCommand(this.cnBD))
            {
                // WHERE 1 = 1 lets each optional filter below be appended as " AND ..." without
                // tracking whether it is the first condition.
                this.dcSelFiltro.CommandText = "" +
                    "SELECT SECUENCIA, CODEMPLEADO, CODMODULO, M.CODMODULOAUDITORIA, M.MODULOAUDITORIA, ACCION, FECHA, USUARIOBD, USUARIOAPLICACION, " +
                    "DETALLE, VALORANTERIOR, MAQUINA, CODACCIONAUDITORIA FROM AUDITORIAPRO_TH A LEFT JOIN MODULOAUDITORIA_TH M ON " +
                    "M.CODMODULOAUDITORIA = A.CODMODULOAUDITORIA WHERE 1 = 1  ";

                if (Usuario.ToString() != "Todos" && Usuario.ToString() != "")
                {
                    this.dcSelFiltro.CommandText += " AND USUARIOAPLICACION =" + this.Motor.CrearParam(this.dcSelFiltro, "Usuario", Usuario.ToString());
                }

                if (CodEmpleado.ToString() != "")
                {
                    this.dcSelFiltro.CommandText += " AND CODEMPLEADO =" + this.Motor.CrearParam(this.dcSelFiltro, "CodEmpleado", CodEmpleado.ToString());
                }

                // DBNull.Value.ToString() returns an empty string, so the first test already skips
                // DBNull. Any other value must parse with DateTime.Parse under the current
                // culture, or a FormatException leaves the method. The time part is dropped and
                // FECHA is cut by TruncDate, so whole days are compared: a start value of 15:30
                // still includes rows from earlier that day.
                if (FechaIni.ToString() != "" && FechaIni != System.DBNull.Value)
                {
                    this.dcSelFiltro.CommandText += " AND " + this.Motor.Sql.TruncDate("FECHA") + " >= " + this.Motor.CrearParam(this.dcSelFiltro, "FechaIni", DateTime.Parse(FechaIni.ToString()).Date);
                }

                // Because both sides are compared as dates, rows from any time on the end day
                // match: the end day is included.
                if (FechaFin.ToString() != "" && FechaFin != System.DBNull.Value)
                {
                    this.dcSelFiltro.CommandText += " AND " + this.Motor.Sql.TruncDate("FECHA") + " <= " + this.Motor.CrearParam(this.dcSelFiltro, "FechaFin", DateTime.Parse(FechaFin.ToString()).Date);
                }

                // An empty action skips the filter; any other text must match ACCION exactly.
                if (Accion.ToString() != "")
                {
                    this.dcSelFiltro.CommandText += " AND ACCION =" + this.Motor.CrearParam(this.dcSelFiltro, "Accion", Accion.ToString());
                }

                if (CodModulo.ToString() != "Todos")
                {
                    this.dcSelFiltro.CommandText += " AND CODMODULO =" + this.Motor.CrearParam(this.dcSelFiltro, "CodModulo", CodModulo.ToString());
                }

                // Qualified with M. because both joined tables have this column. Filtering on the
                // LEFT JOINed table drops audit rows that have no module row.
                if (CodModuloAuditoria.ToString() != "Todos" && CodModuloAuditoria.ToString() != "")
                {
                    this.dcSelFiltro.CommandText += " AND M.CODMODULOAUDITORIA =" + this.Motor.CrearParam(this.dcSelFiltro, "CodModuloAuditoria", CodModuloAuditoria.ToString());
                }

                // Newest first by FECHA, unlike Seleccionar, which orders by SECUENCIA.
                this.dcSelFiltro.CommandText += " ORDER BY FECHA DESC ";

                // A new dataset on every call, so the Auditoria property sees only this search's
                // rows.
                this.dsAuditoriaPro = new AuditoriaProDs();
                this.daFiltro = this.Motor.CrearDataAdapter(this.dcSelFiltro);
                // The adapter fills the AUDITORIAPRO_TH table of the typed dataset, which is where
                // the Auditoria property looks for it.
                this.Motor.CargarDatos(this.dsAuditoriaPro, this.daFiltro, this.dsAuditoriaPro.AUDITORIAPRO_TH.TableName, true);
            }
        }

        /// <summary>
        /// Construye el comando con los filtros de la pista de auditoria
        /// </summary>
        /// <param name="Usuario">Usuario que realizo la accion</param>
        /// <param name="CodEmpleado">Codigo Empleado que realiza la accion</param>
        /// <param name="FechaIni">Fecha de inicio de la sesion </param>
        /// <param name="FechaFin">Fecha fin de la sesion</param>
        /// <param name="Accion">Accion a realizar</param>
        /// <param name="CodModulo">Codigo Modulo del que se realiza la pista de auditoria</param>
        /// <param name="CodModuloAuditoria">Nombre Modulo de auditoria</param>
        /// <returns>Retorna el comando con los filtros</returns>
        public IDbCommand CargarFiltro(string Usuario, string CodEmpleado, object FechaIni, object FechaFin, string Accion, string CodModulo, string CodModuloAuditoria)
        {
            // This local shadows the dcSel field. Nothing here disposes it, so ownership passes to
            // the caller, and it stays bound to the shared connection.
            IDbCommand dcSel;
            // The text starts empty and collects only " AND ..." fragments. The result is the tail
            // of a WHERE clause, not a full statement, and it stays empty when no filter applies.
            dcSel = this.Motor.CrearCommand(this.cnBD);
            {
                // The skip rules match Buscar's. Here the parameters are named after their
                // columns.
                if (Usuario.ToString() != "Todos" && Usuario.ToString() != "")
                {
                    dcSel.CommandText += " AND USUARIOAPLICACION =" + this.Motor.CrearParam(dcSel, "USUARIOAPLICACION", Usuario.ToString());
                }

                if (CodEmpleado.ToString() != "")
                {
                    dcSel.CommandText += " AND CODEMPLEADO =" + this.Motor.CrearParam(dcSel, "CODEMPLEADO", CodEmpleado.ToString());
                }

                // Dates are written into the text as literals, not bound as parameters. The first
                // ten characters of the value's text go through Fecha.ParseFecha, then through a
                // culture-dependent ToShortDateString, and then into Sql.Fecha. A value whose text
                // is shorter than ten characters makes Substring throw
                // ArgumentOutOfRangeException.
                if (FechaIni.ToString() != "" && FechaIni != System.DBNull.Value)
                {
                    dcSel.CommandText += " AND " + this.Motor.Sql.TruncDate("FECHA") + " >= " + this.Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaIni.ToString().Substring(0, 10)).ToShortDateString());
                }

                // Handled the same way as the start date, giving an inclusive end day against the
                // truncated FECHA column.
                if (FechaFin.ToString() != "" && FechaFin != System.DBNull.Value)
                {
                    dcSel.CommandText += " AND " + this.Motor.Sql.TruncDate("FECHA") + " <= " + this.Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(FechaFin.ToString().Substring(0, 10)).ToShortDateString());
                }

                if (Accion.ToString() != "")
                {
                    dcSel.CommandText += " AND ACCION =" + this.Motor.CrearParam(dcSel, "ACCION", Accion.ToString());
                }

                if (CodModulo.ToString() != "Todos")
                {
                    dcSel.CommandText += " AND CODMODULO =" + this.Motor.CrearParam(dcSel, "CODMODULO", CodModulo.ToString());
                }

                if (CodModuloAuditoria.ToString() != "Todos" && CodModuloAuditoria.ToString() != "")
                {
                    // The column name is not qualified here, unlike in Buscar. The statement this
                    // tail is appended to decides which table it refers to.
                    dcSel.CommandText += " AND CODMODULOAUDITORIA =" + this.Motor.CrearParam(dcSel, "CODMODULOAUDITORIA", CodModuloAuditoria.ToString());
                }
            }

            return dcSel;
        }

        /// <summary>
        /// Propiedad pista de auditoria
        /// </summary>
        public AuditoriaProDs.AUDITORIAPRO_THDataTable Auditoria
        {
            // Returns the typed table that the last Buscar call loaded. The as-cast yields null if
            // that table is missing from the dataset.
            get { return this.dsAuditoriaPro.Tables["AUDITORIAPRO_TH"] as AuditoriaProDs.AUDITORIAPRO_THDataTable; }
        }

        /// <summary>Pista de auditoria</summary>
        /// <param name="CodEmpleado">Numero del c�digo del empleado</param>
        /// <param name="CodModulo">C�digo del m�dulo</param>
        /// <param name="Accion">Acci�n</param>
        /// <param name="Detalle">Detalle de la pista</param>
        public void Pista(decimal CodEmpleado, string CodModulo, string ModuloAuditoria, string Accion, string Detalle)
        {
            string det;

            // Cuts the detail to 2000 characters for the column. The event dispatch further down
            // still receives the full, uncut Detalle. A null Detalle throws NullReferenceException
            // here, before anything is bound.
            if (Detalle.Length > this.MaxLongDetalle)
            {
                det = Detalle.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                det = Detalle;
            }

            // Resolves the employee before binding. If the number is not an employee code but
            // matches a vinculación number, that vinculación's employee code is stored instead.
            decimal codEmpl = this.ValidarCodEmpleado(CodEmpleado);

            // This can insert a new row into MODULOAUDITORIA_TH the first time a name is used, so
            // an audit call may register a module as a side effect. The name is upper-cased here,
            // while the event lookup later gets it exactly as the caller passed it.
            this.CodModuloAuditoria = this.ObtieneCodModuloAuditoria(ModuloAuditoria.ToUpper());

            // A code of 0 means the name could not be resolved, so the column gets NULL instead of
            // 0.
            if (this.CodModuloAuditoria != 0) this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", this.CodModuloAuditoria);
            else this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "Accion", Accion);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", codEmpl);

            this.Motor.ValorParam(this.dcIns, "Detalle", det);
            // This overload never records a numeric audit action code.
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", System.DBNull.Value);
            // Machine, user, IP and external user all come from Motor.Certificado, the session
            // identity, not from the arguments.
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);

            this.Motor.ValorParam(this.dcIns, "ValorAnterior", DBNull.Value);
            // A blank or whitespace-only IP is stored as NULL, not as an empty string.
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            // The external user is stored as JSON only when the session is flagged as external and
            // the object is present; otherwise the column is NULL.
            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            // Only the insert and the follow-up inside this block are wrapped. Failures during the
            // binding above, including those from ValidarCodEmpleado or the module lookup, surface
            // as thrown.
            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);

                // The follow-up runs after the insert and only when ACCADI_PISTA reads "S", so a
                // failed insert never triggers an event.
                bool parametroCorreoPorPistaActivo = this.Motor.LeerConfiguracion2EF("ACCADI_PISTA", "S") == "S";

                if (parametroCorreoPorPistaActivo)
                {
                    // The exclusion is a plain substring test on the setting's text: with a
                    // setting of "123", codes 1, 2, 3, 12, 23 and 123 all count as listed. This
                    // overload checks events only, not mail rules.
                    if (!this.Motor.LeerConfiguracion(1195, "").Contains(this.CodModuloAuditoria.ToString())) EjecutarEventoPorPista(CodModulo, ModuloAuditoria, Accion, Detalle);
                }
            }
            catch (Exception ex)
            {
                // Overwrites the session user name before rethrowing, so any later Pista on the
                // same certificate records "ErrorAuditoria" as UsuarioAplicacion. The new
                // exception carries only the original message text.
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }

        /// <summary>Pista de auditoria</summary>
        /// <param name="CodEmpleado">Numero del c�digo del empleado</param>
        /// <param name="CodModulo">C�digo del m�dulo</param>
        /// <param name="Accion">Acci�n</param>
        /// <param name="Detalle">Detalle de la pista</param>
        public void Pista(decimal CodEmpleado, string CodModulo, string ModuloAuditoria, string Accion, string Detalle, string ValorAnterior)
        {
            string det;

            // The same 2000-character cut as the other overloads; the full Detalle still goes to
            // the event dispatch.
            if (Detalle.Length > this.MaxLongDetalle)
            {
                det = Detalle.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                det = Detalle;
            }

            string Detvalor;

            // The previous value is cut to MaxLongValorAnterior. A null ValorAnterior throws
            // NullReferenceException here.
            if (ValorAnterior.Length > this.MaxLongValorAnterior)
            {
                Detvalor = ValorAnterior.Substring(0, this.MaxLongValorAnterior);
            }
            else
            {
                Detvalor = ValorAnterior;
            }

            // Employee and module resolution work as in the five-argument employee overload,
            // including the possible module-row insert.
            decimal codEmpl = this.ValidarCodEmpleado(CodEmpleado);

            this.CodModuloAuditoria = this.ObtieneCodModuloAuditoria(ModuloAuditoria.ToUpper());

            if (this.CodModuloAuditoria != 0) this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", this.CodModuloAuditoria);
            else this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "Accion", Accion);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", codEmpl);

            this.Motor.ValorParam(this.dcIns, "Detalle", det);
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);

            // The only difference from the overload above: ValorAnterior is stored instead of
            // NULL.
            this.Motor.ValorParam(this.dcIns, "ValorAnterior", Detvalor);
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);

                bool parametroCorreoPorPistaActivo = this.Motor.LeerConfiguracion2EF("ACCADI_PISTA", "S") == "S";

                if (parametroCorreoPorPistaActivo)
                {
                    // The same substring exclusion and events-only follow-up as the overload
                    // without a previous value.
                    if (!this.Motor.LeerConfiguracion(1195, "").Contains(this.CodModuloAuditoria.ToString())) EjecutarEventoPorPista(CodModulo, ModuloAuditoria, Accion, Detalle);
                }
            }
            catch (Exception ex)
            {
                // Marks the certificate user and rethrows, as in the other overloads.
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }

        /// <summary>
        /// Consulta si hay un correo configurado para la pista de auditoria
        /// </summary>
        /// <param name="Objeto">Modulo al cual se le desea hacer refencia en la auditoria</param>
        /// <param name="ObjetoDet">Modulo Auditoria</param>
        /// <param name="Accion">Accion que se desea realizar en la pista</param>
        /// <returns>Return True o False</returns>
        private bool CorreoPorPista(string Objeto, string ObjetoDet, string Accion)
        {
            // Besides the true or false result, this method leaves the matched role and template
            // in sRolCorreo and sCodCorreoPlantilla for the caller to read next.
            bool hayCorreo = false;

            this.Motor.ValorParam(this.dcSelCorreo, "Objeto", Objeto);
            this.Motor.ValorParam(this.dcSelCorreo, "ObjetoDet", ObjetoDet);
            this.Motor.ValorParam(this.dcSelCorreo, "Accion", Accion);

            // The connection is opened here and closed in the finally block, so it is closed again
            // even if reading throws.
            this.cnBD.Open();
            try
            {
                using (IDataReader drCorreo = this.Motor.CrearDataReader(this.dcSelCorreo))
                {
                    // Only the first matching rule is read; any further rows are ignored.
                    if (drCorreo.Read())
                    {
                        this.sRolCorreo = drCorreo["Rol"].ToString();
                        this.sCodCorreoPlantilla = drCorreo["CodCorreoPlantilla"].ToString();
                        hayCorreo = true;
                    }

                    drCorreo.Close();
                }
            }
            finally
            {
                this.cnBD.Close();
            }

            return hayCorreo;
        }

        /// <summary>
        /// Reports whether at least one active event rule matches object, detail and action. It
        /// uses the same open, read and close pattern as CorreoPorPista but stores nothing in
        /// fields.
        /// </summary>
        private bool EventoPorPista(string Objeto, string ObjetoDet, string Accion)
        {
            bool hayCorreo = false;

            this.Motor.ValorParam(this.dcSelEvento, "Objeto", Objeto);
            this.Motor.ValorParam(this.dcSelEvento, "ObjetoDet", ObjetoDet);
            this.Motor.ValorParam(this.dcSelEvento, "Accion", Accion);

            this.cnBD.Open();
            try
            {
                using (IDataReader drCorreo = this.Motor.CrearDataReader(this.dcSelEvento))
                {
                    if (drCorreo.Read())
                    {
                        hayCorreo = true;
                    }

                    drCorreo.Close();
                }
            }
            finally
            {
                this.cnBD.Close();
            }

            return hayCorreo;
        }

        /// <summary>Pista de auditoria</summary>
        /// <param name="CodModulo">C�digo del m�dulo</param>
        /// <param name="Detalle">Detalle de la pista</param>
        public void Pista(string CodModulo, int CodAccionAuditoria, string Detalle)
        {
            string det;

            // The same 2000-character cut; here nothing else uses the full text afterwards.
            if (Detalle.Length > this.MaxLongDetalle)
            {
                det = Detalle.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                det = Detalle;
            }

            // This overload identifies the action only by the numeric audit action code. Employee,
            // module code, Accion and ValorAnterior are all stored as NULL.
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Detalle", det);
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", CodAccionAuditoria);
            this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Accion", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            this.Motor.ValorParam(this.dcIns, "ValorAnterior", System.DBNull.Value);
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            // After the insert there is no mail or event follow-up, and the CodModuloAuditoria
            // field is left unchanged.
            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);
            }
            catch (Exception ex)
            {
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }

        /// <summary>
        /// Records a detail and a previous value with no employee. After the insert it checks mail
        /// rules first and event rules second.
        /// </summary>
        public void Pista(string CodModulo, string ModuloAuditoria, string Accion, string Detalle, string ValorAnterior)
        {
            string det;

            if (Detalle.Length > this.MaxLongDetalle)
            {
                det = Detalle.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                det = Detalle;
            }

            string valor;

            // ValorAnterior is cut with MaxLongDetalle here, which holds the same 2000 as
            // MaxLongValorAnterior.
            if (ValorAnterior.Length > this.MaxLongDetalle)
            {
                valor = ValorAnterior.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                valor = ValorAnterior;
            }

            // May insert a new module row; a result of 0 leads to a NULL column below.
            this.CodModuloAuditoria = this.ObtieneCodModuloAuditoria(ModuloAuditoria.ToUpper());

            if (this.CodModuloAuditoria != 0) this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", this.CodModuloAuditoria);
            else this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Accion", Accion);
            this.Motor.ValorParam(this.dcIns, "Detalle", det);
            this.Motor.ValorParam(this.dcIns, "ValorAnterior", valor);
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);

                bool parametroCorreoPorPistaActivo = this.Motor.LeerConfiguracion2EF("ACCADI_PISTA", "S") == "S";

                if (parametroCorreoPorPistaActivo)
                {
                    // The mail rule is matched with CodModulo as the object and ModuloAuditoria as
                    // the caller gave it. When a rule matches, CorreoBD queues a request using the
                    // role and template that CorreoPorPista just stored, together with the full
                    // Detalle. A failure there also becomes the SystemException below, after the
                    // audit row has already been written.
                    if (CorreoPorPista(CodModulo, ModuloAuditoria, Accion))
                    {
                        using (CorreoBD correo = new CorreoBD(this.Motor))
                        {
                            correo.InsertarCorreoSolicitudPista(this.sRolCorreo, this.sCodCorreoPlantilla, Detalle);
                        }
                    }

                    // The substring exclusion applies only to events; the mail check above is not
                    // affected by it.
                    if (!this.Motor.LeerConfiguracion(1195, "").Contains(this.CodModuloAuditoria.ToString())) EjecutarEventoPorPista(CodModulo, ModuloAuditoria, Accion, Detalle);
                }
            }
            catch (Exception ex)
            {
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }

        /// <summary>Pista de auditoria</summary>
        /// <param name="CodModulo">C�digo del m�dulo</param>
        /// <param name="Accion">Acci�n</param>
        /// <param name="Detalle">Detalle de la pista</param>
        public void Pista(string CodModulo, string ModuloAuditoria, string Accion, string Detalle)
        {
            string det;

            if (Detalle.Length > this.MaxLongDetalle)
            {
                det = Detalle.Substring(0, this.MaxLongDetalle);
            }
            else
            {
                det = Detalle;
            }

            this.CodModuloAuditoria = ObtieneCodModuloAuditoria(ModuloAuditoria.ToUpper());
            // Binds the module code as its string form, while the other overloads bind the decimal
            // itself.
            if (this.CodModuloAuditoria != 0) this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", this.CodModuloAuditoria.ToString());
            else this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Accion", Accion);
            this.Motor.ValorParam(this.dcIns, "Detalle", det);
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            this.Motor.ValorParam(this.dcIns, "ValorAnterior", System.DBNull.Value);
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);

                bool parametroCorreoPorPistaActivo = this.Motor.LeerConfiguracion2EF("ACCADI_PISTA", "S") == "S";

                if (parametroCorreoPorPistaActivo)
                {
                    // Here events are dispatched before the mail check, the reverse of the
                    // five-argument overload. If the event dispatch throws, the mail check never
                    // runs.
                    if (!this.Motor.LeerConfiguracion(1195, "").Contains(this.CodModuloAuditoria.ToString())) EjecutarEventoPorPista(CodModulo, ModuloAuditoria, Accion, Detalle);

                    //Validar si hay correo
                    if (CorreoPorPista(CodModulo, ModuloAuditoria, Accion))
                    {
                        using (CorreoBD correo = new CorreoBD(this.Motor))
                        {
                            correo.InsertarCorreoSolicitudPista(this.sRolCorreo, this.sCodCorreoPlantilla, Detalle);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }

        /// <summary>Pista de auditoria</summary>
        /// <param name="CodEmpleado">C�digo del empleado</param>
        /// <param name="CodModulo">C�digo del m�dulo</param>
        /// <param name="Accion">Acci�n</param>
        public void Pista(decimal CodEmpleado, string CodModulo, string ModuloAuditoria, string Accion)
        {
            // Resolves the employee as in the other employee overloads. This overload stores no
            // detail and runs no follow-up after the insert.
            decimal codEmpl = this.ValidarCodEmpleado(CodEmpleado);

            this.CodModuloAuditoria = this.ObtieneCodModuloAuditoria(ModuloAuditoria.ToUpper());


            if (this.CodModuloAuditoria != 0) this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", this.CodModuloAuditoria);
            else this.Motor.ValorParam(this.dcIns, "CodModuloAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "UsuarioAplicacion", this.Motor.Certificado.Usuario);
            this.Motor.ValorParam(this.dcIns, "CodModulo", CodModulo);
            this.Motor.ValorParam(this.dcIns, "CodEmpleado", codEmpl);
            // Detalle, audit action code and previous value are all stored as NULL.
            this.Motor.ValorParam(this.dcIns, "Detalle", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "CodAccionAuditoria", System.DBNull.Value);
            this.Motor.ValorParam(this.dcIns, "Accion", Accion);
            this.Motor.ValorParam(this.dcIns, "Maquina", this.Motor.Certificado.Maquina);
            this.Motor.ValorParam(this.dcIns, "ValorAnterior", System.DBNull.Value);
            if (!string.IsNullOrWhiteSpace(this.Motor.Certificado.UsuarioIP)) this.Motor.ValorParam(this.dcIns, "UsuarioIP", this.Motor.Certificado.UsuarioIP); else this.Motor.ValorParam(this.dcIns, "UsuarioIP", System.DBNull.Value);

            if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null) this.Motor.ValorParam(this.dcIns, "UsuarioExterno", this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno)); else this.Motor.ValorParam(this.dcIns, "UsuarioExterno", DBNull.Value);

            try
            {
                this.Motor.EjecutarNoQuery(this.dcIns);
            }
            catch (Exception ex)
            {
                this.Motor.Certificado.Usuario = "ErrorAuditoria";
                throw new SystemException("No se puede continuar. Error critico en pista auditoria. " + ex.Message);
            }
        }




        /// <summary>
        /// Metodo para serializar la pista de auditoria en Json para almacenar en tabla
        /// </summary>
        /// <param name="dt"></param>
        public string SerializarJson(System.Data.DataTable dt)
        {
            // A null table or one with no rows returns an empty string, not "[]". Otherwise
            // Json.NET writes the table as an array of row objects.
            string json = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
                json = JsonConvert.SerializeObject(dt);
            return json;
        }
        public string SerializarJson(System.Data.DataRow dt)
        {
            // A null row returns an empty string; anything else goes straight to Json.NET.
            string json = string.Empty;
            if (dt != null)
                json = JsonConvert.SerializeObject(dt);
            return json;
        }

        public string SerializarObjetoJson(object Objeto)
        {
            // A null object returns an empty string. The Pista overloads call this through
            // Motor.Auditoria to store the external user.
            string json = string.Empty;
            if (Objeto != null)
                json = JsonConvert.SerializeObject(Objeto);
            return json;
        }

        /// <summary>
        /// Metodo que ejecuta un evento por pista
        /// </summary>
        /// <param name="CodModulo">Codigo del modulo</param>
        /// <param name="ModuloAuditoria">El modulo a auditar</param>
        /// <param name="Accion">La accion ejecutada</param>
        /// <param name="Detalle">El detalle de la accion</param>
        public void EjecutarEventoPorPista(string CodModulo, string ModuloAuditoria, string Accion, string Detalle)
        {
            // Checks its own setting, EVEPIS_APLICA, read through LeerConfiguracion2. When reached
            // from Pista, both this setting and ACCADI_PISTA must read "S"; a direct call checks
            // only this one.
            bool parametroEventoAuditoriaActivo = this.Motor.LeerConfiguracion2("EVEPIS_APLICA", "S") == "S";
            if (parametroEventoAuditoriaActivo)
            {
                // The rule is matched on the module code, module name and action exactly as
                // received, without upper-casing.
                if (EventoPorPista(CodModulo, ModuloAuditoria, Accion))
                {
                    // The process-state helper is disposed once its single insert is done.
                    using (ProcesoEstadoBD procesoEstadoBD = new ProcesoEstadoBD(this.Motor))
                    {
                        // The message carries the full Detalle as its data plus a standard text
                        // built from the session entity, module code, module name and action.
                        ParamMensajeEventoAuditoria paramMensajeEventoAuditoria = new ParamMensajeEventoAuditoria();
                        paramMensajeEventoAuditoria.Data = Detalle;
                        paramMensajeEventoAuditoria.Mensaje = paramMensajeEventoAuditoria.MensajeTipoEstandar(this.Motor.Certificado.Entidad, CodModulo, ModuloAuditoria, Accion);

                        string mensajeProceso = string.Format("Mensaje Proceso Transaccional de Integraci�n = {0}, {1}", Accion, ModuloAuditoria);

                        // Stores the message XML-serialised as a process-state record with the
                        // code "MSGET" and a readable description naming the action and module.
                        procesoEstadoBD.Insertar(mensajeProceso, "MSGET", Xml.Serializar(paramMensajeEventoAuditoria));
                    }
                }
            }
        }

        /// <summary>
        /// The constructor calls this once. Because it uses Add, calling it again on the same
        /// instance throws ArgumentException at the first name.
        /// </summary>
        public void CargarModuloAuditoria()
        {
            // Codes run from 1 to 540 in entry order. A new entry needs a key that is not already
            // present, or Add throws and every AuditoriaBD construction fails. Lookups upper-case
            // their input and do not trim it, so a key can match only if it is written in upper
            // case with no extra spaces.
            this.dictionary.Add("ACADEMICA", 1);
            this.dictionary.Add("ACADEMICAVERIFICA", 2);
            this.dictionary.Add("ACADEMICAVERIFICACION_TPP", 3);
            this.dictionary.Add("ACCIONOBJETO_TH", 4);
            this.dictionary.Add("ACTOADMINISTRATIVO_TH", 5);
            this.dictionary.Add("ALERTA", 6);
            this.dictionary.Add("ALERTAOCURRENCIA", 7);
            this.dictionary.Add("ALERTASUSCRIPCION_TH", 8);
            this.dictionary.Add("ALIASNUMERODET_TH", 9);
            this.dictionary.Add("ANEXOTIPO_TGE", 10);
            this.dictionary.Add("ARBOLFORMATODET_TH", 11);
            this.dictionary.Add("ARBOLFORMATO_TH", 12);
            this.dictionary.Add("ARCHIVO", 13);
            this.dictionary.Add("ATRIBUTO", 14);
            this.dictionary.Add("AUSENCIA", 15);
            this.dictionary.Add("AUSENCIAREGLA", 16);
            this.dictionary.Add("AUSENCIASUBTIPO_TSS", 17);
            this.dictionary.Add("AUSENCIA_TSS", 18);
            this.dictionary.Add("BANCOSEMPRESA_TCL", 19);
            this.dictionary.Add("BANCO_TH", 20);
            this.dictionary.Add("BORRADO LIQUIDACION", 21);
            this.dictionary.Add("BORRADOLIQUIDACIONBASE", 22);
            this.dictionary.Add("BORRADOLIQUIDACIONBASEPROCESO", 23);
            this.dictionary.Add("BORRADOLIQUIDACIONMENSAJE", 24);
            this.dictionary.Add("CAMBIARESTADOFIA", 25);
            this.dictionary.Add("CARGODEPENDENCIA", 26);
            this.dictionary.Add("CARGODEPOCURRENCIA", 27);
            this.dictionary.Add("CARGOEMPRESA_TPP", 28);
            this.dictionary.Add("CARGO_TPP", 29);
            this.dictionary.Add("CARGOVALOR_TPP", 30);
            this.dictionary.Add("CAUSARETIRO_TPP", 31);
            this.dictionary.Add("CENTROCOSTO", 32);
            this.dictionary.Add("CENTROCOSTOTIPO_TPP", 33);
            this.dictionary.Add("CENTROCOSTO_TPP", 34);
            this.dictionary.Add("CESANTIASPROCESO2_PCL", 35);
            this.dictionary.Add("CIUDAD_TH", 36);
            this.dictionary.Add("CL", 37);
            this.dictionary.Add("CODESCALAFONRESULTADO", 38);
            this.dictionary.Add("COLECCIONCONCEPTO_TCL", 39);
            this.dictionary.Add("COLECCION_TH", 40);
            this.dictionary.Add("COMPENSATORIOCARGOEMPRESA", 41);
            this.dictionary.Add("COMPENSATORIOEMPLEADO", 42);
            this.dictionary.Add("COMPENSATORIOPRIORIDAD", 43);
            this.dictionary.Add("COMPENSATORIOPRIORIDAD_TCL", 44);
            this.dictionary.Add("COMPENSATORIOPROCESO", 45);
            this.dictionary.Add("COMPPAGO", 46);
            this.dictionary.Add("CONCEPTO", 47);
            this.dictionary.Add("CONCEPTOALIAS_TCL", 48);
            this.dictionary.Add("CONCEPTOGRUPODET", 49);
            this.dictionary.Add("CONCEPTO_TCL", 50);
            this.dictionary.Add("CONFIGURACION_TAH", 51);
            this.dictionary.Add("CONFIGURACION_TH", 52);
            this.dictionary.Add("CONFIRMARNOMINA", 53);
            this.dictionary.Add("CONSULTA", 54);
            this.dictionary.Add("CONSULTAMEDICA", 55);
            this.dictionary.Add("CONSULTA_TDC", 56);
            this.dictionary.Add("CONTINUIDADMOTIVO_TPP", 57);
            this.dictionary.Add("CONTRATO", 58);
            this.dictionary.Add("CORREO", 59);
            this.dictionary.Add("CRONOGRAMA", 60);
            this.dictionary.Add("CUENTACONCEPTO", 61);
            this.dictionary.Add("CUENTACONCEPTO_TCL", 62);
            this.dictionary.Add("CUENTACONTABLE", 63);
            this.dictionary.Add("CUENTASCONTABLES", 64);
            this.dictionary.Add("CUENTASCONTABLES_TCL", 65);
            this.dictionary.Add("DATODIGITALEMPLEADO", 66);
            this.dictionary.Add("DEPENDENCIA", 67);
            this.dictionary.Add("DEPENDENCIA_TEO", 68);
            this.dictionary.Add("DEPENDENCIATIPO_TEO", 69);
            this.dictionary.Add("DEPURACIONPROCESO", 70);
            this.dictionary.Add("DESAFILIAR", 71);
            this.dictionary.Add("DIAGNOSTICOTIPO_TCL", 72);
            this.dictionary.Add("DOTACIONENTREGA", 73);
            this.dictionary.Add("ELIMINARFIA", 74);
            this.dictionary.Add("EMBARGO", 75);
            this.dictionary.Add("EMBARGOINCREMENTO_TCL", 76);
            this.dictionary.Add("EMBARGO_TCL", 77);
            this.dictionary.Add("EMPLEADO", 78);
            this.dictionary.Add("EMPLEADO_TPP", 79);
            this.dictionary.Add("EMPRESA_TPP", 80);
            this.dictionary.Add("ESCALAFONCREDITO", 81);
            this.dictionary.Add("ESCALAFONCREDITO_TGE", 82);
            this.dictionary.Add("ESCALAFONHISTORIA", 83);
            this.dictionary.Add("ESCALAFONHISTORIA_TGE", 84);
            this.dictionary.Add("ESCALAFONRESULTADO", 85);
            this.dictionary.Add("ESCALAFONRESULTADO_TGE", 86);
            this.dictionary.Add("ESCALAFONSOLICITUD", 87);
            this.dictionary.Add("ESCALAFONSOLICITUD_TGE", 88);
            this.dictionary.Add("ESCALAFONTIEMPO", 89);
            this.dictionary.Add("ESCALAFONTIEMPODET", 90);
            this.dictionary.Add("ESCALAFONTIEMPODET_TGE", 91);
            this.dictionary.Add("ESCALAFONXOBRA", 92);
            this.dictionary.Add("ESCALAFONXOBRA_TGE", 93);
            this.dictionary.Add("ESQUEMA", 94);
            this.dictionary.Add("ESTRUCTURA", 95);
            this.dictionary.Add("ESTRUCTURA_TEO", 96);
            this.dictionary.Add("EVOLUCIONSOLICITUD", 97);
            this.dictionary.Add("EVOLUCIONSOLICITUD_TGE", 98);
            this.dictionary.Add("EXISTELIQUIDACIONDEF", 99);
            this.dictionary.Add("FAMILIAR", 100);
            this.dictionary.Add("FIADET_TCL", 101);
            this.dictionary.Add("FILTROCOLUMNA_TH", 102);
            this.dictionary.Add("FILTROORDEN_TH", 103);
            this.dictionary.Add("FIRMAGRUPODET_TH", 104);
            this.dictionary.Add("FIRMAGRUPO_TH", 105);
            this.dictionary.Add("FIRMA_TH", 106);
            this.dictionary.Add("FONDOEMPRESA_TPP", 107);
            this.dictionary.Add("FONDOXEMPLEADO", 108);
            this.dictionary.Add("FONDOXEMPLEADO_TPP", 109);
            this.dictionary.Add("FONDOXTIPO_TPP", 110);
            this.dictionary.Add("FORMULA", 111);
            this.dictionary.Add("FORMULAGRUPO", 112);
            this.dictionary.Add("FORMULA_TCL", 113);
            this.dictionary.Add("FRECUENCIA", 114);
            this.dictionary.Add("FRECUENCIA_TCL", 115);
            this.dictionary.Add("FUNCION", 116);
            this.dictionary.Add("FUNCION_TCL", 117);
            this.dictionary.Add("GENERARFIA", 118);
            this.dictionary.Add("HISTORIALABORAL", 119);
            this.dictionary.Add("IDIOMAEMPLEADO", 120);
            this.dictionary.Add("IMPNOVEDAD", 121);
            this.dictionary.Add("IMPORTACION", 122);
            this.dictionary.Add("INCREMENTOSGRUPOESQUEMA", 123);
            this.dictionary.Add("INCREMENTO_TCL", 124);
            this.dictionary.Add("INCREMENTOTIPO_TCL", 125);
            this.dictionary.Add("INFOADICIONAL", 126);
            this.dictionary.Add("INFORMACIONBANCARIA", 127);
            this.dictionary.Add("INFORMACIONBANCARIA_TPP", 128);
            this.dictionary.Add("INSERTARMENSAJEERROR", 129);
            this.dictionary.Add("INSTITUCION_TH", 130);
            this.dictionary.Add("LIQUIDACION", 131);
            this.dictionary.Add("LIQUIDACIONBASE", 132);
            this.dictionary.Add("LIQUIDACIONBASE_TCL", 133);
            this.dictionary.Add("LIQUIDACION_TCL", 134);
            this.dictionary.Add("LISTA", 135);
            this.dictionary.Add("LISTAVALOR_TH", 136);
            this.dictionary.Add("MANUALCARGO", 137);
            this.dictionary.Add("MEDIDATIEMPO_TPP", 138);
            this.dictionary.Add("MENUWEB_TH", 139);
            this.dictionary.Add("NIVELCONTRATACION_TPP", 140);
            this.dictionary.Add("NOVEDADPLANTAATRAZADA", 141);
            this.dictionary.Add("NOVINCAPACIDAD", 142);
            this.dictionary.Add("NOVOCASIONAL", 143);
            this.dictionary.Add("NOVOCASIONAL_TCL", 144);
            this.dictionary.Add("NOVPERIODICA", 145);
            this.dictionary.Add("NOVPERIODICA_TCL", 146);
            this.dictionary.Add("NOVRETROACTIVO", 147);
            this.dictionary.Add("NOVRETROACTIVO_TCL", 148);
            this.dictionary.Add("NOVVINCULACION", 149);
            this.dictionary.Add("NOVVINCULACION_TPP", 150);
            this.dictionary.Add("OBLIGATORIO_TH", 151);
            this.dictionary.Add("OBSEMPLEADO", 152);
            this.dictionary.Add("OBSEMPLEADOTIPO_TPP", 153);
            this.dictionary.Add("PARAM", 154);
            this.dictionary.Add("PARAMETROREPORTE_TH", 155);
            this.dictionary.Add("PERFILEMPLEADO", 156);
            this.dictionary.Add("PERIODOHORASEXTRAS", 157);
            this.dictionary.Add("PERSONAJURIDICA_TPP", 158);
            this.dictionary.Add("PETICION", 159);
            this.dictionary.Add("PETICIONARCHIVO", 160);
            this.dictionary.Add("PLANTAVIABILIZADATIPO_TH", 161);
            this.dictionary.Add("PLANTAVIABILIZADA2", 162);
            this.dictionary.Add("PLANTAVIACARGOEMPRESA", 163);
            this.dictionary.Add("PLANTAVIACARGOTIPO", 164);
            this.dictionary.Add("PROCESADO", 165);
            this.dictionary.Add("PROCESARREGPROYECTADOS", 166);
            this.dictionary.Add("PROCESO", 167);
            this.dictionary.Add("PROCESOADICIONAL_TCL", 168);
            this.dictionary.Add("PROCESOLIQUIDACION", 169);
            this.dictionary.Add("PROCESOLIQUIDACIONDET", 170);
            this.dictionary.Add("PROCESOLIQUIDACION_TCL", 171);
            this.dictionary.Add("PROCESO_TH", 172);
            this.dictionary.Add("PROYECTO_TEO", 173);
            this.dictionary.Add("RANGO_TCL", 174);
            this.dictionary.Add("REPORTEARCHIVO", 175);
            this.dictionary.Add("REPORTEPERSONALIZADOVERSION", 176);
            this.dictionary.Add("REPORTE_TH", 177);
            this.dictionary.Add("RESULTADORETENCION_TCL", 178);
            this.dictionary.Add("ROL", 179);
            this.dictionary.Add("ROLACCION", 180);
            this.dictionary.Add("SENTENCIA", 181);
            this.dictionary.Add("SITUACIONLABORAL_TPP", 182);
            this.dictionary.Add("SITUACIONLABORALVINCUNOV_TPP", 183);
            this.dictionary.Add("SOLICITUDXACADEMICA", 184);
            this.dictionary.Add("SOLICITUDXACADEMICA_TGE", 185);
            this.dictionary.Add("SOLICITUDXANEXO", 186);
            this.dictionary.Add("SOLICITUDXANEXO_TGE", 187);
            this.dictionary.Add("SUCURSAL_TPP", 188);
            this.dictionary.Add("TABLA", 189);
            this.dictionary.Add("TABLAMAESTRA", 190);
            this.dictionary.Add("TABLAMAESTRA_TH", 191);
            this.dictionary.Add("TERCEROS", 192);
            this.dictionary.Add("TERCEROS_TCL", 193);
            this.dictionary.Add("UNIDADPRESUPUESTAL_TCL", 194);
            this.dictionary.Add("USUARIO", 195);
            this.dictionary.Add("VACACIONESAPLAZADAS", 196);
            this.dictionary.Add("VACACIONESAPLAZADASDET", 197);
            this.dictionary.Add("VACACIONESDERECHO", 198);
            this.dictionary.Add("VACACIONESDERECHOPERIODO", 199);
            this.dictionary.Add("VACACIONESDERECHO_TCL", 200);
            this.dictionary.Add("VACACIONESMETODO_TCL", 201);
            this.dictionary.Add("VACACIONESTOMADAS", 202);
            this.dictionary.Add("VACACIONESTOMADASDET", 203);
            this.dictionary.Add("VACACIONESTOMADASDET_TCL", 204);
            this.dictionary.Add("VACACIONESTOMADAS_TCL", 205);
            this.dictionary.Add("VALIDACIONINFORMACION", 206);
            this.dictionary.Add("VALORGRUPO_TCL", 207);
            this.dictionary.Add("VARIABLE", 208);
            this.dictionary.Add("VARIABLEESQUEMA", 209);
            this.dictionary.Add("VERIFICACIONEMPLEADO", 210);
            this.dictionary.Add("VINCULACION", 211);
            this.dictionary.Add("VINCULACIONDET", 212);
            this.dictionary.Add("VINCULACIONDET_TPP", 213);
            this.dictionary.Add("VINCULACIONNOVEDAD_TPP", 214);
            this.dictionary.Add("VINCULACION_TPP", 215);
            this.dictionary.Add("INICIARSESION", 216);
            this.dictionary.Add("CONCEPTOGRUPODET_TCL", 217);
            this.dictionary.Add("ACTUALIZARCASCADA", 218);
            this.dictionary.Add("CAMBIOCODIGO", 219);
            this.dictionary.Add("INCREMENTOSCARGO", 220);
            this.dictionary.Add("DEPURACIONEMPLEADO", 221);
            this.dictionary.Add("EVALUACIOEMPLEADO2", 222);
            this.dictionary.Add("DEPURACIONDEPENDENCIA", 223);
            this.dictionary.Add("EVALUACIONEMPLEADO2", 224);
            this.dictionary.Add("EVALUACIONEMPLEADOATRIBUTO", 225);
            this.dictionary.Add("EVALUACIONEMPLEADOELEMENTO", 226);
            this.dictionary.Add("EVALUACION", 227);
            this.dictionary.Add("EVALUACIONEMPLEADO2_VED", 228);
            this.dictionary.Add("EVALUACIONEMPLEADOATRIBUTO_TED", 229);
            this.dictionary.Add("EVALEMPLEADOCUMPLIMIENTO_TED", 230);
            this.dictionary.Add("EVALEMPLEADOSEGUIMIENTO", 231);
            this.dictionary.Add("HABILITAPARALIBRANZAS", 232);
            this.dictionary.Add("CARGUE MASIVO", 233);
            this.dictionary.Add("EDCARGUEMASIVO", 234);
            this.dictionary.Add("EVALUACIONEVIDENCIAS2", 235);
            this.dictionary.Add("EVALUACIONCOMPROMISO", 236);
            this.dictionary.Add("EVALATRIBUTOEVIDENCIA_TED", 237);
            this.dictionary.Add("FIRMADIGITALGESTIONAR", 238);
            this.dictionary.Add("EVALUACIONEMPSEGUIMIENTOUC", 239);
            this.dictionary.Add("CARGODEPENDENCIA_TEO", 240);
            this.dictionary.Add("ENVIARFTP", 241);
            this.dictionary.Add("PROCESOACTIVO_TGP", 242);
            this.dictionary.Add("EVALUACIONEMPLEADO2_TED", 243);
            this.dictionary.Add("DATODIGITALXEMBARGO_TCL", 244);
            this.dictionary.Add("CURSOCAPACITACION", 245);
            this.dictionary.Add("INSCRIPCIONCURSOCAPACITACION", 246);
            this.dictionary.Add("ESTABLECIMIENTOEDUCATIVO", 247);
            this.dictionary.Add("PASARELAPAGO_TH", 248);
            this.dictionary.Add("ACTIVIDAD", 249);
            this.dictionary.Add("PROGRAMASALUD", 250);
            this.dictionary.Add("EJECUCIONPROGRAMASALUD", 251);
            this.dictionary.Add("PARTICIPANTEPROGRAMASALUD", 252);
            this.dictionary.Add("PETICION_TH", 253);
            this.dictionary.Add("ASPIRANTEXPROCESOSELECCION", 254);
            this.dictionary.Add("RESULTADOASPIRANTE", 255);
            this.dictionary.Add("CENTROTRABAJO", 256);
            this.dictionary.Add("COMITEXCENTRO", 257);
            this.dictionary.Add("ATRIBUTOCARGO", 258);
            this.dictionary.Add("ATRIBUTOCARGOEMPRESA", 259);
            this.dictionary.Add("PROCESOSELECCIONDET", 260);
            this.dictionary.Add("PRUEBAPROCESOSELECCION", 261);
            this.dictionary.Add("COMITEPARITARIO", 262);
            this.dictionary.Add("COMITEPARITARIODET", 263);
            this.dictionary.Add("DOCENTE_TPP", 264);
            this.dictionary.Add("PROCESOSELECCION", 265);
            this.dictionary.Add("EVALUACION_TED", 266);
            this.dictionary.Add("ASPIRANTEPREREQUISITO", 267);
            this.dictionary.Add("ACTIVIDADTIPO", 268);
            this.dictionary.Add("EVALUACIONEMPLEADOELEMENTO_TED", 269);
            this.dictionary.Add("EVALUACIONMODELO", 270);
            this.dictionary.Add("EQUIPO", 271);
            this.dictionary.Add("EVALUACIONMODELOATRIBUTO_TED", 272);
            this.dictionary.Add("ATRIBUTOCUMPLIMIENTO_TED", 273);
            this.dictionary.Add("DOTACION", 274);
            this.dictionary.Add("DOTACIONENTREGADET", 275);
            this.dictionary.Add("ENTREGARDOTACION", 276);
            this.dictionary.Add("ASPIRANTEXPROCESOSELECCION_TSP", 277);
            this.dictionary.Add("ESTADOSALUD", 278);
            this.dictionary.Add("PROCESOLIQUIDACIONDET_TCL", 279);
            this.dictionary.Add("LISTADET", 280);
            this.dictionary.Add("ASIGNAREVALUACION", 281);
            this.dictionary.Add("VARIABLEESQUEMA_TCL", 282);
            this.dictionary.Add("RESULTADORETENCION", 283);
            this.dictionary.Add("REVERSAREVALUACION", 284);
            this.dictionary.Add("ACTIVIDADARCHIVO", 285);
            this.dictionary.Add("PARTICIPANTE", 286);
            this.dictionary.Add("PREPENSION", 287);
            this.dictionary.Add("ACADEMICA_TPP", 288);
            this.dictionary.Add("EVALUACIONMODELOATRIBUTO", 289);
            this.dictionary.Add("CURSOCAPACITACIONARCHIVO", 290);
            this.dictionary.Add("GRADOASCENSO_TPP", 291);
            this.dictionary.Add("PROGRAMA", 292);
            this.dictionary.Add("ACTUALIZARCASCADA_TH", 293);
            this.dictionary.Add("INTEGRACIONDUE", 294);
            this.dictionary.Add("LIBRANZAPROCESO_TL", 295);
            this.dictionary.Add("SENTENCIA_TCL", 296);
            this.dictionary.Add("USUARIO_TH", 297);
            this.dictionary.Add("PROCESO_TCL", 298);
            this.dictionary.Add("ALIASFACTORES_TCL", 299);
            this.dictionary.Add("FIA_TCL", 300);
            this.dictionary.Add("PRESUPUESTOCONCEPTO_TCL", 301);
            this.dictionary.Add("REPORTESSELECCIONADOS", 302);
            this.dictionary.Add("ENTIDADESSELECCIONADAS", 303);
            this.dictionary.Add("CRONOGRAMA_TH", 304);
            this.dictionary.Add("COMPENSATORIODISFRUTE", 305);
            this.dictionary.Add("ESTABLECIMIENTOEDUCATIVO_TEO", 306);
            this.dictionary.Add("COSTEOPROCESO", 307);
            this.dictionary.Add("VALORGRUPO", 308);
            this.dictionary.Add("ANAMNESIS", 309);
            this.dictionary.Add("SUBPROGRAMA", 310);
            this.dictionary.Add("ENTIDADPROGRAMASALUD", 311);
            this.dictionary.Add("DOTACIONENTREGA_TPP", 312);
            this.dictionary.Add("REPORTE_TEL", 313);
            this.dictionary.Add("ESTABLECIMIENTOEDUCATIVOVALORGRUPO", 314);
            this.dictionary.Add("VACACIONESCOLECTIVAS", 315);
            this.dictionary.Add("EVALEMPLEADORECURSO", 316);
            this.dictionary.Add("CESANTIADET_TCL", 317);
            this.dictionary.Add("REFERENCIA", 318);
            this.dictionary.Add("GRUPORIESGO_TPP", 319);
            this.dictionary.Add("PANORAMA", 320);
            this.dictionary.Add("AREATRABAJO", 321);
            this.dictionary.Add("NOVINCAPACIDAD_TCL", 322);
            this.dictionary.Add("DOTACIONENTREGADET_TPP", 323);
            this.dictionary.Add("ESCALAVALORES", 324);
            this.dictionary.Add("LIBRANZA", 325);
            this.dictionary.Add("LIBRANZA_TL", 326);
            this.dictionary.Add("DISPONIBILIDADUSUARIO", 327);
            this.dictionary.Add("SOLICITUDESTADO_TH", 328);
            this.dictionary.Add("EVALEMPLEADOSEGUIMIENTO_TED", 329);
            this.dictionary.Add("GRUPOCONCEPTODET_TCL", 330);
            this.dictionary.Add("FIRMADIGITALUSUARIO", 331);
            this.dictionary.Add("PINCONVENIO", 332);
            this.dictionary.Add("PIN", 333);
            this.dictionary.Add("CUENTATIPO_TPP", 334);
            this.dictionary.Add("PINGRUPO", 335);
            this.dictionary.Add("PIN_TH", 336);
            this.dictionary.Add("BANCOGRUPODET_TCL", 337);
            this.dictionary.Add("PREPENSIONREQUISITO", 338);
            this.dictionary.Add("PLANSEGSALTRABAJO", 339);
            this.dictionary.Add("CUMPLIMIENTO_TED", 340);
            this.dictionary.Add("FIRMADIGITALGESTIONAR_TFD", 341);
            this.dictionary.Add("FIRMADIGITALPASO_TFD", 342);
            this.dictionary.Add("REPORTEMASIVO_TH", 343);
            this.dictionary.Add("REPORTEMASIVOPARAMETRO_TH", 344);
            this.dictionary.Add("REPORTEMASIVOEJECUCION_TH", 345);
            this.dictionary.Add("REPORTEMASIVOEJECUCIONDET_TH", 346);
            this.dictionary.Add("REPORTEMASIVOEJECUCIONPARAM_TH", 347);
            this.dictionary.Add("ATRIBUTO_TEO", 348);
            this.dictionary.Add("BANCOGRUPO_TCL", 349);
            this.dictionary.Add("TAREAEJECUCION", 350);
            this.dictionary.Add("CODEMPLEADO", 351);
            this.dictionary.Add("DEPURACIONPROCESOINICIO", 352);
            this.dictionary.Add("DEPURACIONPROCESO_TPP", 353);
            this.dictionary.Add("EMPRESADIRECTORIO_TH", 354);
            this.dictionary.Add("EVALUACIONESCALA_TED", 355);
            this.dictionary.Add("PROCESOTAREA_TVT", 356);
            this.dictionary.Add("PIVCONCEPTO_TCL", 357);
            this.dictionary.Add("GRUPOCONCEPTO_TCL", 358);
            this.dictionary.Add("ATRIBUTOGRUPO_TEO", 359);
            this.dictionary.Add("EVALEMPLEADOCOMPROMISO_TED", 360);
            this.dictionary.Add("INCIDENTELABORAL", 361);
            this.dictionary.Add("ACCION_TH", 362);
            this.dictionary.Add("ATRIBUTOTIPO_TEO", 363);
            this.dictionary.Add("EVALUACIONTIPOCRITERIO_TED", 364);
            this.dictionary.Add("CARGOVALOR", 365);
            this.dictionary.Add("INFOADICIONALTIPO_TPP", 366);
            this.dictionary.Add("GRUPOPROCEDENCIADET_TCL", 367);
            this.dictionary.Add("AUSENCIATIPO_TSS", 368);
            this.dictionary.Add("ROLACCION_TH", 369);
            this.dictionary.Add("PLANTAVIABILIZADA_TH", 370);
            this.dictionary.Add("VACACIONESMETODODET_TCL", 371);
            this.dictionary.Add("PENSIONTIPO_TH", 372);
            this.dictionary.Add("CERTIFICADOCUPO_TL", 373);
            this.dictionary.Add("ALERTA_TH", 374);
            this.dictionary.Add("TAREAPROCESO", 375);
            this.dictionary.Add("TAREACONECTOR", 376);
            this.dictionary.Add("ENTIDAD_TEO", 377);
            this.dictionary.Add("PP", 378);
            this.dictionary.Add("ACADEMICA-CURSOCAPACITACION", 379);
            this.dictionary.Add("LIQUIDACIONMENSAJE_TCL", 380);
            this.dictionary.Add("CURSOCAPACITACION_TBS", 381);
            this.dictionary.Add("TABLACOLUMNA_TDC", 382);
            this.dictionary.Add("CARGOGRADO_TPP", 383);
            this.dictionary.Add("PRESUPUESTO", 384);
            this.dictionary.Add("CURSOINSCRIPCION_TBS", 385);
            this.dictionary.Add("PROCESOSELECCIONDET_TSP", 386);
            this.dictionary.Add("ESCALAFONNEGADOPOR_TGE", 387);
            this.dictionary.Add(" REPORTE_TEL", 388);
            this.dictionary.Add("EVALEMPLEADORECURSO_TED", 389);
            this.dictionary.Add("LIQUIDACIONBASEPROCESO_TCL", 390);
            this.dictionary.Add("INSCRIPCION", 391);
            this.dictionary.Add("FIATOTALAFP_TCL", 392);
            this.dictionary.Add("FIATOTAL_TCL", 393);
            this.dictionary.Add("SELECCIONEXTERNA", 394);
            this.dictionary.Add("EMPLEADOXZONATRABAJO", 395);
            this.dictionary.Add("VALORACIONRIESGO", 396);
            this.dictionary.Add("EFECTOVALORACIONRIESGO", 397);
            this.dictionary.Add("CONTROLVALORACIONRIESGO", 398);
            this.dictionary.Add("PLANSEGSALTRABAJOXEMP", 399);
            this.dictionary.Add("PLANSEGSALTRABAJOXMET", 400);
            this.dictionary.Add("SUBPROGRAMAPLANSEGSAL_TSO", 401);
            this.dictionary.Add("PROGRAMAPLANSEGSAL_TSO", 402);
            this.dictionary.Add("ACTIVIDADCRONOGRAMA", 403);
            this.dictionary.Add("PLANSEGSALTRABAJO_TSO", 404);
            this.dictionary.Add("ANALISISINCIDENTELABORAL", 405);
            this.dictionary.Add("ANALISISCAUSAINCIDENTE", 406);
            this.dictionary.Add("RESULTADOINSPECCION", 407);
            this.dictionary.Add("DESTINOREPORTE_TH", 408);
            this.dictionary.Add("ETIQUETA_TH", 409);
            this.dictionary.Add("PETICIONPAGO_TH", 410);
            this.dictionary.Add("ACTIVIDADG_TBS", 411);
            this.dictionary.Add("REGIMENPENSION_TPP", 412);
            this.dictionary.Add("AREA_TPP", 413);
            this.dictionary.Add("LIQUIDARCARGO", 414);
            this.dictionary.Add("VINCULACIONTIPO_TPP", 415);
            this.dictionary.Add("ACCESOGRUPO_TH", 416);
            this.dictionary.Add("GRUPOPROCEDENCIA_TCL", 417);
            this.dictionary.Add("PRESUPUESTODET", 418);
            this.dictionary.Add("TABLAAJUSTEDET_TCL", 419);
            this.dictionary.Add("PRESUPUESTOTIPO_TCL", 420);
            this.dictionary.Add("ASIGNARTAREAXACTIVIDAD", 421);
            this.dictionary.Add("TAREAXACTIVIDAD_TSO", 422);
            this.dictionary.Add("ACTIVIDADXZONA_TSO", 423);
            this.dictionary.Add("EVALUACIONVALORACIONRIESGO", 424);
            this.dictionary.Add("INTERVENCIONVALORACIONRIESGO", 425);
            this.dictionary.Add("CONSECUENCIAVALORACIONRIESGO", 426);
            this.dictionary.Add("MEDIDAVALORACIONRIESGO", 427);
            this.dictionary.Add("EVALEMPLEADOEVIDENCIA_TED", 428);
            this.dictionary.Add("ACTIVIDADXZONA", 429);
            this.dictionary.Add("TAREAXACTIVIDAD", 430);
            this.dictionary.Add("CUENTAPRESUPUESTAL_TCL", 431);
            this.dictionary.Add("PARAMETROTIPO_TH", 432);
            this.dictionary.Add("DATODIGITALXACTIVIDAD", 433);
            this.dictionary.Add("TURNO_TPP", 434);
            this.dictionary.Add("USOPRESUPUESTOTIPO_TCL", 435);
            this.dictionary.Add("REPORTEARCHIVO_TH", 436);
            this.dictionary.Add("CONSULTA_TDC_PASOI", 437);
            this.dictionary.Add("CONSULTA_DETALLE_TDC", 438);
            this.dictionary.Add("CONSULTA_TDC_PASOII", 439);
            this.dictionary.Add("CONCEPTOGRUPO_TCL", 440);
            this.dictionary.Add("SUBPROGRAMAG_TBS", 441);
            this.dictionary.Add("ANEXO_TPE", 442);
            this.dictionary.Add("ANEXOXTIPOPRESTACION_TPE", 443);
            this.dictionary.Add("CLASIFICACION_TPE", 444);
            this.dictionary.Add("RESULTADOPRESTACION_TPE", 445);
            this.dictionary.Add("TIPOPRESTACION_TPE", 446);
            this.dictionary.Add("FACTOR", 447);
            this.dictionary.Add("FORMULAPRESTACION", 448);
            this.dictionary.Add("SOLICITARPRESTACION", 449);
            this.dictionary.Add("TIEMPOSERVICIO", 450);
            this.dictionary.Add("LIQUIDACIONFACTOR", 451);
            this.dictionary.Add("CONVENIO", 452);
            this.dictionary.Add("CODTAREA", 453);
            this.dictionary.Add("VIGIAXCENTROTRABAJO", 454);
            this.dictionary.Add("GRADO_TPP", 455);
            this.dictionary.Add("GRADOGRUPO_TPP", 456);
            this.dictionary.Add("PROCESOPRODUCTIVO_TSS", 457);
            this.dictionary.Add("RESPUESTAPRESTACION", 458);
            this.dictionary.Add("ESTADOACTIVIDAD_TSO", 459);
            this.dictionary.Add("TIPOENFERMEDAD_TSO", 460);
            this.dictionary.Add("MECANISMOACCIDENTE_TSO", 461);
            this.dictionary.Add("CONSECUENCIA_TSO", 462);
            this.dictionary.Add("TIPOINTERVENCION_TSO", 463);
            this.dictionary.Add("TIPOEVENTO_TSO", 464);
            this.dictionary.Add("ANALISISCAUSA_TSO", 465);
            this.dictionary.Add("CUANTIFICACIONRIESGO_TSO", 466);
            this.dictionary.Add("ESCALAFONTIEMPO_TGE", 467);
            this.dictionary.Add("ANALISISCAUSAINCIDENTE_TSO", 468);
            this.dictionary.Add("TIPOACCIDENTE_TSO", 469);
            this.dictionary.Add("ActividadTipoG_TBS", 470);
            this.dictionary.Add("CARGOCLASE_TPP", 471);
            this.dictionary.Add("DESCUENTOSPRESTACION", 472);
            this.dictionary.Add("TIPODESCUENTO_TPE", 473);
            this.dictionary.Add("LIQUIDACIONFACTORDETALLE_TPE", 474);
            this.dictionary.Add("ESTADOPRESTACION_TPE", 475);
            this.dictionary.Add("DEPURACIONDEPENDENCIA_TPP", 476);
            this.dictionary.Add("NOVEDAD", 477);
            this.dictionary.Add("HISTORICOPRESTACION", 478);
            this.dictionary.Add("MOTIVOSOLICITUD_TPE", 479);
            this.dictionary.Add("DATODIGITAL_TPP", 480);
            this.dictionary.Add("AREATRABAJO_TSS", 481);
            this.dictionary.Add("SECUENCIA_TH", 482);
            this.dictionary.Add("CENTROTRABAJO_TSS", 483);
            this.dictionary.Add("ALERTASUCRIPCION", 484);
            this.dictionary.Add("PATRONAPLICAR_TH", 485);
            this.dictionary.Add("ELEMENTODOTACION_TPP", 486);
            this.dictionary.Add("COMITEPARITARIO_TSS", 487);
            this.dictionary.Add("PANORAMAINTERPRETACION_TSS", 488);
            this.dictionary.Add("CUENTAPRESUPUESTAL", 489);
            this.dictionary.Add("INFOADICIONAL_TPP", 490);
            this.dictionary.Add("DOTACION_TPP", 491);
            this.dictionary.Add("PERFILEMPLEADO_TPP", 492);
            this.dictionary.Add("FAMILIAR_TPP", 493);
            this.dictionary.Add("BUSQUEDA_TH", 494);
            this.dictionary.Add("REGIMENCESANTIA_TPP", 495);
            this.dictionary.Add("PENSIONREQUISITO_TBS", 496);
            this.dictionary.Add("PREPENSIONESTADO_TBS", 497);
            this.dictionary.Add("DOCENTE", 498);
            this.dictionary.Add("SENTENCIAMETODO_TCL", 499);
            this.dictionary.Add("ALIASNUMERO_TH", 500);
            this.dictionary.Add("ROL_TH", 501);
            this.dictionary.Add("ACTIVIDADPANORAMA_TSS", 502);
            this.dictionary.Add("ESTADOPROCESOROL_TGE", 503);
            this.dictionary.Add("ESCALAFONCONFIGURACION_TGE", 504);
            this.dictionary.Add("TRASLADOMASIVO", 505);
            this.dictionary.Add("VACANTETRASLADOMASIVO", 506);
            this.dictionary.Add("SOLICITUDTRASLADOMASIVO", 507);
            this.dictionary.Add("SOLICITUDTRASLADOOPCION", 508);
            this.dictionary.Add("CARGETRASLADOS", 509);
            this.dictionary.Add("DEPURACIONPROCESOCOLUMNA", 510);
            this.dictionary.Add("DEPURACIONCOLUMNA_TPP", 511);
            this.dictionary.Add("DEPURACIONEMPLEADOCOLUMNA", 512);
            this.dictionary.Add("PENSIONREQUISITOTIPO_TBS", 513);
            this.dictionary.Add("MENRH.PARAMETROTIPO_TH", 514);
            this.dictionary.Add("VACACIONESCOLECTIVAS_TCL", 515);
            this.dictionary.Add("TABLARETENCION_TCL", 516);
            this.dictionary.Add("CALIFICACIONLIMITE4_TED", 517);
            this.dictionary.Add("FIATIPO_TCL", 518);
            this.dictionary.Add("NIVELDESARROLLO_TED", 519);
            this.dictionary.Add("ESTADOPROCESO_TGE", 520);
            this.dictionary.Add("CARGUEVANCANTES", 521);
            this.dictionary.Add("ASIGNARTRASLADO", 522);
            this.dictionary.Add("APLICARTRASLADOS", 523);
            this.dictionary.Add("VACACIONESAPLAZADASDET_TCL", 524);
            this.dictionary.Add("PROCESOPASOVALIDACION", 525);
            this.dictionary.Add("FAMILIARCOLUMNA", 526);
            this.dictionary.Add("FUNCIONPARAM", 527);
            this.dictionary.Add("PASOVALIDACION_TPP", 528);
            this.dictionary.Add("MOVIMIENTOPRESUPUESTO", 529);
            this.dictionary.Add("REGLAVALIDACION", 530);
            this.dictionary.Add("ACCESONIVEL_TH", 531);
            this.dictionary.Add("DIRECCION", 532);
            this.dictionary.Add("SOLICITUDCLAVE", 533);
            this.dictionary.Add("OCURRENCIAHISTORIA", 534);
            this.dictionary.Add("REPORTESXENTIDAD_TH", 535);
            this.dictionary.Add("PLANTAVIABILIZADA2_TAH", 536);
            this.dictionary.Add("PENSIONADO", 537);
            this.dictionary.Add("PLANTAVIACARGOTIPO_TAH", 538);
            this.dictionary.Add("HISTORICOLIQUIDACION", 539);
            this.dictionary.Add("INTEGRACIONCERPS", 540);
        }

        public decimal ObtieneCodModuloAuditoria(string ModuloAuditoria)
        {
            // The table value is read first but used only if the database path below throws.
            int CodModuloAuditoria = 0;

            // The name is upper-cased again here, so callers that forget to do it still hit
            // upper-case keys.
            if (this.dictionary.ContainsKey(ModuloAuditoria.ToUpperInvariant()))
                CodModuloAuditoria = this.dictionary[ModuloAuditoria.ToUpperInvariant()];

            try
            {
                // The database path finds or inserts the module, and its code wins over the table
                // value. For example, "EMPLEADO" gives whatever code the table row holds, or a new
                // max-plus-one code if the row is absent; the table value 78 is used only on
                // failure.
                decimal CodModuloAuditoriaReturn = InsertarModuloAuditoria(ModuloAuditoria.ToUpperInvariant());

                return CodModuloAuditoriaReturn;
            }
            catch (Exception)
            {
                // Any exception is swallowed. An unknown name with a failing database therefore
                // yields 0, which the Pista overloads store as NULL.
                return (decimal)CodModuloAuditoria;
            }
        }

        /// <returns>El c�digo de empleado</returns>
        private decimal ValidarCodEmpleado(decimal codEmpleado)
        {
            // The command is disposed when the using block ends, even if the read throws.
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                // One value is bound once and used twice: the second SELECT refers to the same
                // parameter by name. Rows are tagged 1 for a direct employee match and 2 for a
                // vinculación match, and ordering by that tag puts a direct match first.
                dcSel.CommandText = "SELECT codempleado, 1 orden FROM Empleado_TPP WHERE codEmpleado = " + this.Motor.CrearParam(dcSel, "codEmpleado", codEmpleado) +
                                " UNION SELECT codempleado, 2 orden FROM Vinculacion_TPP WHERE numvinculacion = " + this.Motor.NombreParam("codEmpleado") +
                                " ORDER BY orden";

                // LeerEscalar takes the first row, so a direct employee match wins. Otherwise a
                // vinculación number is turned into its employee: input 1234 with vinculación 1234
                // belonging to employee 987 gives 987. When neither matches, the result is what
                // LeerEscalar returns for an empty result with codEmpleado as its second argument.
                return Convert.ToDecimal(this.Motor.LeerEscalar(dcSel, codEmpleado));
            }
        }



        /// <summary>
        /// Metodo para insertar pista de auditoria GALBEDEX
        /// </summary>
        /// <param name="accion">Accion realizo en el GALBEDEX</param>
        /// <param name="objeto">Objeto del GALBEDEX</param>
        /// <param name="valor">Nuevo valor en el GALBEDEX</param>
        /// <param name="valorAnterior">Valor Anterior</param>
        public void PistaGALBEDEX(string accion, string objeto, string valor, object valorAnterior)
        {
            using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
            {
                // The new ID is one above the current maximum: with MAX(ID) 41 the row gets 42.
                // The string "0" is passed to LeerEscalar as its second argument.
                dcSel.CommandText = "SELECT MAX(ID) FROM AUDITORIA_TFM ";
                decimal iMaxCod = Convert.ToDecimal(this.Motor.LeerEscalar(dcSel, "0")) + 1;

                // The external user is stored as JSON only for flagged external sessions that
                // carry the object; otherwise the column gets DBNull.
                object usuExt;
                if (this.Motor.Certificado.EsUsuarioExterno && this.Motor.Certificado.UsuarioExterno != null)
                    usuExt = this.Motor.Auditoria.SerializarObjetoJson(this.Motor.Certificado.UsuarioExterno);
                else
                    usuExt = DBNull.Value;

                // The same command object is reused for the insert. Its parameters are cleared and
                // its text replaced as a whole.
                dcSel.Parameters.Clear();
                dcSel.CommandText = "" +
                    "INSERT INTO AUDITORIA_TFM (ID, ACCION, OBJETO, VALOR, VALORANTERIOR, FECHA, USUARIO, USUARIOEXTERNO) VALUES ( " +
                    this.Motor.CrearParam(dcSel, "ID", iMaxCod) + ", " +
                    this.Motor.CrearParam(dcSel, "ACCION", accion) + ", " +
                    this.Motor.CrearParam(dcSel, "OBJETO", objeto) + ", " +
                    this.Motor.CrearParam(dcSel, "VALOR", valor) + ", " +
                    this.Motor.CrearParam(dcSel, "VALORANTERIOR", valorAnterior) + ", " +
                    this.Motor.CrearParam(dcSel, "FECHA", DateTime.Now) + ", " +
                    this.Motor.CrearParam(dcSel, "USUARIO", this.Motor.Certificado.Usuario) + ", " +
                    this.Motor.CrearParam(dcSel, "USUARIOEXTERNO", usuExt) + ")";
                // No try/catch here: errors leave the method as thrown, the certificate user is
                // not changed, and no length limits are applied to valor or valorAnterior.
                this.Motor.EjecutarNoQuery(dcSel);
            }
        }
    }
}
