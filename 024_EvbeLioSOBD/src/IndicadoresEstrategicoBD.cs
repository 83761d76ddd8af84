/*
 * Provides database access for strategic indicator records and their two child tables of goals
 * (metas) and positions (cargos), sending every call through the Motor engine for permission
 * checks, execution and audit logging. The constructor creates one connection and builds the main
 * insert, update, delete and select statements once with named placeholders, so the main CRUD
 * methods only assign parameter values before running them. The goal and position methods instead
 * rebuild their SQL text on each call, on two shared commands: dcInsDatos for writes and
 * dcSelFechas for reads. Because of that sharing, one instance must not run these methods
 * concurrently. Read methods fill named tables in the shared dsPrincipal, and the DataSource
 * properties expose those tables afterward.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Holds one connection, a set of commands bound to it and one typed DataSet, all created in
    /// the constructor and released in Dispose.
    /// </summary>
    public class IndicadoresEstrategicoBD : BaseBD
    {
        #region Objetos
        /// <summary>
        /// Typed DataSet that receives every load, one table per database table name, read back
        /// through the DataSource properties.
        /// </summary>
        IndicadoresEstrategicoDs dsPrincipal;
        /// <summary>
        /// dcIns, dcUpd, dcDel and dcSel get fixed SQL in the constructor. dcInsDatos and
        /// dcSelFechas have their text and parameters replaced on every goal or position call.
        /// </summary>
        IDbCommand dcIns, dcInsDatos, dcUpd, dcDel, dcSel, dcSelFechas, dcSelCC, dcSelGeneral, dcSelFiltro;
        /// <summary>
        /// Every command of this instance is created on this single connection object.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Each adapter wraps one of the select commands, so changing that command's text changes
        /// what the adapter fills.
        /// </summary>
        IDbDataAdapter daDatos, daDatosFecha, daDatosCC, daFiltro, daSelGeneral;
        /// <summary>
        /// Public DataSet read by DataSourceFiltro. Nothing in this class assigns it, so it must be
        /// set from outside before that property is read.
        /// </summary>
        public DataSet dsFiltro;
        #endregion

        public IndicadoresEstrategicoBD(Motor MotorBD)
          : base(MotorBD)
        {
            dsPrincipal = new IndicadoresEstrategicoDs();
            // The connection is created here but not opened here; any opening is done inside
            // Motor.
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            // daDatosFecha is bound to dcSelFechas, so the goal and position loads reach the
            // database through this adapter after rewriting dcSelFechas.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // Motor.CrearParam adds a named parameter to dcIns and returns its placeholder text.
            // The statement is built once here, and each Insertar call only sets the values with
            // ValorParam.
            dcIns.CommandText = "Insert into " + "INDICADORESTRATEGICO_TSS(" + "CodRegistro, Anno, TipoIndicador, NombreIndicador, Definicion, Formula, Interpretacion, " +
            "FuenteInformacion, Periodicidad, UnidadMedida, FechaActualizacion, Accion, CodEmpresa, CantDocuObligatorio) values(" + Motor.CrearParam(dcIns, "CodRegistro") + "," +
            Motor.CrearParam(dcIns, "Anno") + "," + Motor.CrearParam(dcIns, "TipoIndicador") + "," + Motor.CrearParam(dcIns, "NombreIndicador") + "," +
            Motor.CrearParam(dcIns, "Definicion") + "," + Motor.CrearParam(dcIns, "Formula") + "," + Motor.CrearParam(dcIns, "Interpretacion") + "," +
            Motor.CrearParam(dcIns, "FuenteInformacion") + "," + Motor.CrearParam(dcIns, "Periodicidad") + "," + Motor.CrearParam(dcIns, "UnidadMedida") + "," +
            Motor.CrearParam(dcIns, "FechaActualizacion") + "," + Motor.CrearParam(dcIns, "Accion") + "," +  Motor.CrearParam(dcIns, "CodEmpresa") + "," +  Motor.CrearParam(dcIns, "CantDocuObligatorio") + ")";

            // The UPDATE rewrites every column except CodEmpresa, matched by record code, so a
            // record's company stays fixed after it is inserted.
            dcUpd.CommandText = "Update " + "INDICADORESTRATEGICO_TSS" +
            " set Anno=" + Motor.CrearParam(dcUpd, "Anno") + ", TipoIndicador=" + Motor.CrearParam(dcUpd, "TipoIndicador") + ", NombreIndicador=" + Motor.CrearParam(dcUpd, "NombreIndicador") +
            ", Definicion=" + Motor.CrearParam(dcUpd, "Definicion") + ", Formula=" + Motor.CrearParam(dcUpd, "Formula") + ", Interpretacion=" + Motor.CrearParam(dcUpd, "Interpretacion") +
            ", FuenteInformacion=" + Motor.CrearParam(dcUpd, "FuenteInformacion") + ", Periodicidad=" + Motor.CrearParam(dcUpd, "Periodicidad") + ", UnidadMedida=" + Motor.CrearParam(dcUpd, "UnidadMedida") +
            ", FechaActualizacion=" + Motor.CrearParam(dcUpd, "FechaActualizacion") + ", Accion=" + Motor.CrearParam(dcUpd, "Accion") +
            ", CantDocuObligatorio=" + Motor.CrearParam(dcUpd, "CantDocuObligatorio") + 
            " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");

            // Deletes a single indicator row by its record code. Rows in the goal and position
            // tables are not touched by this statement.
            dcDel.CommandText = "Delete from " + "INDICADORESTRATEGICO_TSS" +
            "  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");

            // Reads one indicator row by record code into the table that DataSource returns.
            // CodEmpresa is not selected.
            dcSel.CommandText = "Select CodRegistro, Anno, TipoIndicador, NombreIndicador, Definicion, Formula, Interpretacion, " +
            "FuenteInformacion, Periodicidad, UnidadMedida, FechaActualizacion, Accion, CantDocuObligatorio" +
            " from " + "INDICADORESTRATEGICO_TSS" +
            "  where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
        }

        /// <summary>
        /// Standard dispose pattern: managed objects are disposed only when disposing is true, but
        /// the references are nulled in both paths before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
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
            // Nulling the fields makes any later use of this instance fail with
            // NullReferenceException instead of touching a disposed object.
            cnBD = null;
            dsPrincipal = null;
            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;
            base.Dispose(disposing);
        }

        #region Metas
        /// <summary>
        /// Agrega una meta a la tabla de metas del indicador.
        /// </summary>
        public void InsertarMeta(object oCodigoRegistro, object oCodigoGrupo, object oPeriodo, object oMeta, object oResultado)
        {
            // The permission check runs before any SQL is built, so a denied call leaves the
            // shared command unchanged.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOMETA_TSS ", "I");

            //Sql Insert
            dcInsDatos.Parameters.Clear();
            // Parameters were cleared just above, so only the five values created here travel with
            // the statement. Without the clear, parameters left from the previous goal or position
            // call would accumulate on dcInsDatos.
            dcInsDatos.CommandText = "INSERT INTO INDICADORESTRATEGICOMETA_TSS (CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " +
                  Motor.CrearParam(dcInsDatos, "CODINDICADOR", oCodigoGrupo) + ", " +
                  Motor.CrearParam(dcInsDatos, "PERIODO", oPeriodo) + ", " +
                  Motor.CrearParam(dcInsDatos, "META", oMeta) + ", " +
                  Motor.CrearParam(dcInsDatos, "RESULTADO", oResultado) + ")";


            // The audit entry comes after execution, so it is written only if execution returns
            // normally.
            Motor.EjecutarNoQuery(dcInsDatos);

            // Every argument is converted with ToString, so a null argument throws here, after the
            // row has already been inserted but before the audit entry is written.
            string sInformacionTransaccion = string.Format("CODREGISTRO={0},CODINDICADOR={1},PERIODO={2},META={3},RESULTADO={4}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oPeriodo.ToString(), oMeta.ToString(), oResultado.ToString());

            // The audit entry records module "SO", the goal table, the operation code "I" and the
            // key=value list built just above.
            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICOMETA_TSS ", "I", sInformacionTransaccion);
        }

        /// <summary>
        /// Actualiza una meta de la tabla de metas del indicador.
        /// </summary>
        public void ActualizarMeta(object oCodigoRegistro,  object oPeriodo, object oMeta, object oResultado)
        {
            // Same order as the insert: permission, then a freshly rebuilt statement on
            // dcInsDatos, then execution, then audit.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOMETA_TSS ", "U");

            dcInsDatos.Parameters.Clear();
            // Only PERIODO, META and RESULTADO change. CODINDICADOR is left alone, so a goal
            // cannot be moved to another indicator through this method.
            dcInsDatos.CommandText = "UPDATE INDICADORESTRATEGICOMETA_TSS SET PERIODO = " + Motor.CrearParam(dcInsDatos, "PERIODO", oPeriodo) +
                ", META = " + Motor.CrearParam(dcInsDatos, "META", oMeta) +
                ", RESULTADO = " + Motor.CrearParam(dcInsDatos, "RESULTADO", oResultado) +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro);

            Motor.EjecutarNoQuery(dcInsDatos);

            string sInformacionTransaccion = string.Format("CODREGISTRO={0},PERIODO={1},META={2},RESULTADO={3}", oCodigoRegistro.ToString(), oPeriodo.ToString(), oMeta.ToString(), oResultado.ToString());

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICOMETA_TSS ", "U", sInformacionTransaccion);
        }


        /// <summary>
        /// Carga las metas de un indicador ordenadas por periodo.
        /// </summary>
        public void CargarMetas(decimal oCodGrupo)
        {
            // Reads need permission "S" on the goal table, the same code that Seleccionar uses for
            // the indicator table.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOMETA_TSS", "S");

            // dcSelFechas is shared with CargarMetaUnica and CargarCargo, so its parameters are
            // cleared and its text is replaced before each use.
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO from " +
                " INDICADORESTRATEGICOMETA_TSS t1" +
                " where CODINDICADOR = " + Motor.CrearParam(dcSelFechas, "CODINDICADOR", oCodGrupo);
          
            // ORDER BY is appended after the WHERE clause, so rows arrive sorted by period
            // ascending. Example: periods 3, 1, 2 load as 1, 2, 3.
            dcSelFechas.CommandText += " ORDER BY PERIODO ASC";

            // Fills the goal table of dsPrincipal through daDatosFecha, which runs the dcSelFechas
            // text set just above.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORESTRATEGICOMETA_TSS");
        }
        /// <summary>
        /// Carga una meta por su código de registro.
        /// </summary>
        public void CargarMetaUnica(decimal oCodMeta)
        {
            // Uses the same table name as CargarMetas, so DataSourceMeta returns the result of
            // whichever of the two loads ran last, as far as Motor.CargarDatos replaces rows.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOMETA_TSS", "S");

            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODINDICADOR, PERIODO, META, RESULTADO from " +
                " INDICADORESTRATEGICOMETA_TSS t1" +
                " where CODREGISTRO = " + Motor.CrearParam(dcSelFechas, "CODREGISTRO", oCodMeta);

            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORESTRATEGICOMETA_TSS");
        }
        /// <summary>
        /// Obtiene la tabla de metas del indicador.
        /// </summary>
        public DataTable DataSourceMeta
        {
            // Returns whatever the last goal load left in dsPrincipal.
            get { return dsPrincipal.Tables["INDICADORESTRATEGICOMETA_TSS"]; }
        }

        /// <summary>
        /// Elimina una meta de la tabla de metas del indicador.
        /// </summary>
        public void EliminarMeta(object oCodRegistro)
        {
            // Deletes exactly the goal rows whose CODREGISTRO matches, and no others.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOMETA_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INDICADORESTRATEGICOMETA_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);


            Motor.EjecutarNoQuery(dcInsDatos);

            string sInformacionTransaccion = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICOMETA_TSS ", "D", sInformacionTransaccion);
        }
        #endregion

        #region Cargos
        /// <summary>
        /// Agrega un cargo a la tabla de cargos del indicador.
        /// </summary>
        public void InsertarCargo(object oCodigoRegistro, object oCodigoGrupo, object oCodCargo, object oCargo)
        {
            // Position inserts follow the goal pattern on the same shared dcInsDatos command.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOCARGO_TSS ", "I");

            //Sql Insert
            dcInsDatos.Parameters.Clear();
            // The statement stores both CODCARGO and CARGO as given by the caller. No lookup or
            // check against another table happens here.
            dcInsDatos.CommandText = "INSERT INTO INDICADORESTRATEGICOCARGO_TSS (CODREGISTRO, CODINDICADOR, CODCARGO, CARGO) " +
                " VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro) + ", " +
                  Motor.CrearParam(dcInsDatos, "CODINDICADOR", oCodigoGrupo) + ", " +
                  Motor.CrearParam(dcInsDatos, "CODCARGO", oCodCargo) + ", " +
                  Motor.CrearParam(dcInsDatos, "CARGO", oCargo) + ")";


            Motor.EjecutarNoQuery(dcInsDatos);

            string sInformacionTransaccion = string.Format("CODREGISTRO={0},CODINDICADOR={1},CODCARGO={2},CARGO={3}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oCodCargo.ToString(), oCargo.ToString());

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICOCARGO_TSS ", "I", sInformacionTransaccion);
        }

       
        /// <summary>
        /// Carga los cargos de un indicador.
        /// </summary>
        public void CargarCargo(decimal oCodGrupo)
        {
            // Loads positions by indicator code through the same dcSelFechas and daDatosFecha pair
            // used for goals, but into its own named table.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOCARGO_TSS", "S");

            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODREGISTRO, CODINDICADOR, CODCARGO, CARGO from " +
                " INDICADORESTRATEGICOCARGO_TSS t1" +
                " where CODINDICADOR = " + Motor.CrearParam(dcSelFechas, "CODINDICADOR", oCodGrupo);

            // No ORDER BY is added, so the row order is whatever the database returns.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "INDICADORESTRATEGICOCARGO_TSS");
        }
        /// <summary>
        /// Obtiene la tabla de cargos del indicador.
        /// </summary>
        public DataTable DataSourceCargo
        {
            // Returns whatever the last CargarCargo call left in dsPrincipal.
            get { return dsPrincipal.Tables["INDICADORESTRATEGICOCARGO_TSS"]; }
        }

        /// <summary>
        /// Elimina un cargo de la tabla de cargos del indicador.
        /// </summary>
        public void EliminarCargo(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("INDICADORESTRATEGICOCARGO_TSS ", "D");

            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM INDICADORESTRATEGICOCARGO_TSS " +
                " WHERE CODREGISTRO = " + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodRegistro);


            Motor.EjecutarNoQuery(dcInsDatos);

            string sInformacionTransaccion = string.Format("CODREGISTRO={0}", oCodRegistro.ToString());

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICOCARGO_TSS ", "D", sInformacionTransaccion);
        }
        #endregion

        #region Operaciones CRUD

        /// <summary>Agrega un registro a la tabla de indicadores.</summary>
        public void Insertar(
            object CodRegistro, 
            object Anno, 
            object TipoIndicador, 
            object NombreIndicador, 
            object Definicion, 
            object Formula, 
            object Interpretacion, 
            object FuenteInformacion, 
            object Periodicidad, 
            object UnidadMedida, 
            object oAccion,
            object CodEmpresa,
            object CantDocuObligatorio)
        {
            // The audit text is built before the permission check. It lists every argument except
            // CodEmpresa, and a null argument throws here before anything runs.
            string sInformacionTransaccion = " CodRegistro=" + CodRegistro.ToString() +
                                               " Anno=" + Anno.ToString() +
                                               " TipoIndicador=" + TipoIndicador.ToString() +
                                               " NombreIndicador=" + NombreIndicador.ToString() +
                                               " Definicion=" + Definicion.ToString() +
                                               " Formula=" + Formula.ToString() +
                                               " Interpretacion=" + Interpretacion.ToString() +
                                               " FuenteInformacion=" + FuenteInformacion.ToString() +
                                               " Periodicidad=" + Periodicidad.ToString() +
                                               " UnidadMedida=" + UnidadMedida.ToString() +
                                               " Acccion=" + oAccion.ToString()+
                                               " CantDocuObligatorio=" + CantDocuObligatorio.ToString();

            // The check on the indicator table comes before any parameter value is assigned.
            Motor.Seguridad.Permiso("INDICADORESTRATEGICO_TSS", "I");

            Motor.ValorParam(dcIns, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcIns, "Anno", Anno);
            Motor.ValorParam(dcIns, "TipoIndicador", TipoIndicador);
            Motor.ValorParam(dcIns, "NombreIndicador", NombreIndicador);
            Motor.ValorParam(dcIns, "Definicion", Definicion);
            Motor.ValorParam(dcIns, "Formula", Formula);
            Motor.ValorParam(dcIns, "Interpretacion", Interpretacion);
            Motor.ValorParam(dcIns, "FuenteInformacion", FuenteInformacion);
            Motor.ValorParam(dcIns, "Periodicidad", Periodicidad);
            Motor.ValorParam(dcIns, "UnidadMedida", UnidadMedida);
            // The update date is not taken from the caller. It is the current local time of the
            // machine running this code.
            Motor.ValorParam(dcIns, "FechaActualizacion", DateTime.Now);
            Motor.ValorParam(dcIns, "CodEmpresa", CodEmpresa);
            Motor.ValorParam(dcIns, "Accion", oAccion);
            Motor.ValorParam(dcIns, "CantDocuObligatorio", CantDocuObligatorio);

            // Runs the prebuilt dcIns with the values just assigned. The parameter values stay on
            // the command until the next call overwrites them.
            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICO_TSS", "I", sInformacionTransaccion);
        }


        /// <summary>Actualiza un registro en la tabla de indicadores.</summary>
        public void Actualizar(
            object CodRegistro, 
            object Anno, 
            object TipoIndicador, 
            object NombreIndicador, 
            object Definicion, 
            object Formula, 
            object Interpretacion, 
            object FuenteInformacion, 
            object Periodicidad, 
            object UnidadMedida, 
            object oAccion,
            object CantDocuObligatorio)
        {
            // Like Insertar, the audit text is built first, so a null argument throws before the
            // permission check and the update.
            string sInformacionTransaccion = " CodRegistro=" + CodRegistro.ToString() +
                                               " Anno=" + Anno.ToString() +
                                               " TipoIndicador=" + TipoIndicador.ToString() +
                                               " NombreIndicador=" + NombreIndicador.ToString() +
                                               " Definicion=" + Definicion.ToString() +
                                               " Formula=" + Formula.ToString() +
                                               " Interpretacion=" + Interpretacion.ToString() +
                                               " FuenteInformacion=" + FuenteInformacion.ToString() +
                                               " Periodicidad=" + Periodicidad.ToString() +
                                               " UnidadMedida=" + UnidadMedida.ToString() +
                                               " Acccion=" + oAccion.ToString() +
                                               " CantDocuObligatorio=" + CantDocuObligatorio.ToString();

            Motor.Seguridad.Permiso("INDICADORESTRATEGICO_TSS", "U");

            // Values are looked up by parameter name on the prebuilt dcUpd. The WHERE placeholder
            // added in the constructor selects the row to update.
            Motor.ValorParam(dcUpd, "CodRegistro", CodRegistro);
            Motor.ValorParam(dcUpd, "Anno", Anno);
            Motor.ValorParam(dcUpd, "TipoIndicador", TipoIndicador);
            Motor.ValorParam(dcUpd, "NombreIndicador", NombreIndicador);
            Motor.ValorParam(dcUpd, "Definicion", Definicion);
            Motor.ValorParam(dcUpd, "Formula", Formula);
            Motor.ValorParam(dcUpd, "Interpretacion", Interpretacion);
            Motor.ValorParam(dcUpd, "FuenteInformacion", FuenteInformacion);
            Motor.ValorParam(dcUpd, "Periodicidad", Periodicidad);
            Motor.ValorParam(dcUpd, "UnidadMedida", UnidadMedida);
            // Each update stamps the current local time again, whatever the caller passes.
            Motor.ValorParam(dcUpd, "FechaActualizacion", DateTime.Now);
            Motor.ValorParam(dcUpd, "Accion", oAccion);
            Motor.ValorParam(dcUpd, "CantDocuObligatorio", CantDocuObligatorio);

            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICO_TSS", "U", sInformacionTransaccion);
        }


        /// <summary>Consulta un registro en la tabla de indicadores.</summary>
        public void Seleccionar(decimal CodRegistro)
        {
            // Even reads leave an audit entry, written after the data is loaded.
            string sInformacionTransaccion = " CodRegistro=" + CodRegistro.ToString();

            Motor.Seguridad.Permiso("INDICADORESTRATEGICO_TSS", "S");

            // Only the key value changes between calls, because dcSel and its text were fixed in
            // the constructor.
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);

            // Fills the table exposed by DataSource through daDatos, which wraps dcSel.
            Motor.CargarDatos(dsPrincipal, daDatos, "INDICADORESTRATEGICO_TSS");

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICO_TSS", "S", sInformacionTransaccion);
        }


        /// <summary>Elimina un registro de la tabla de indicadores.</summary>
        public void Borrar(decimal CodRegistro)
        {
            // The decimal key is converted for the audit text. A decimal cannot be null, so this
            // line cannot throw.
            string sInformacionTransaccion = " CodRegistro=" + CodRegistro.ToString();

            Motor.Seguridad.Permiso("INDICADORESTRATEGICO_TSS", "D");

            // Only the key is set before the prebuilt DELETE runs.
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);

            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("SO", "INDICADORESTRATEGICO_TSS", "D", sInformacionTransaccion);
        }

        /// <summary>
        /// Construye el comando con las condiciones de filtro de indicadores.
        /// </summary>

        public IDbCommand CargarFiltro(object Anno, object TipoIndicador, object NombreIndicador, object CodEmpresa)
        {
            // A new command is created on every call, on the same connection, and returned to the
            // caller, who then owns it and must dispose it.
            IDbCommand dcFiltro;

            // Each non-empty argument appends one condition that starts with " AND ", so the text
            // reads as a continuation of an existing WHERE clause. If all four arguments are
            // empty, nothing is appended.
            dcFiltro = Motor.CrearCommand(cnBD);
            {
                // DividirParaLike builds the ANNO condition text and registers its parameters on
                // dcFiltro. Example: Anno "2020" and an empty TipoIndicador add only the ANNO
                // condition.
                if (Anno.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Anno.ToString(), "ANNO", dcFiltro);

                if (TipoIndicador.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(TipoIndicador.ToString(), "TipoIndicador", dcFiltro);

                if (NombreIndicador.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(NombreIndicador.ToString(), "NombreIndicador", dcFiltro);

                 // The company matches by equality with one parameter, not by the LIKE-style split
                 // used for the other three fields.
                 if (CodEmpresa.ToString() != "")
                    dcFiltro.CommandText += " AND CodEmpresa = " + Motor.CrearParam(dcFiltro, "CodEmpresa", CodEmpresa.ToString());

                // Returns the command without running it. The caller supplies the SELECT and WHERE
                // that these conditions extend.
                return dcFiltro;
            }
        }
        #endregion
        /// <summary>
        /// Obtiene la tabla del filtro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            // Reads the "Filtro" table from dsFiltro, so it depends on dsFiltro having been
            // assigned and filled by other code.
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// Obtiene la tabla de indicadores.
        /// </summary>
        public DataTable DataSource
        {
            // Returns the indicator table that Seleccionar fills.
            get { return dsPrincipal.Tables["INDICADORESTRATEGICO_TSS"]; }
        }
    }
}
