/*
 * Reads and writes contractor contract rows in CONTRATISTASINFO_TSS and their observation rows in
 * CONTRATISTASINFOOBS_TSS, and reads fund rows from FONDOXEMPLEADO_VUPP joined to TERCEROS_TCL.
 * The constructor opens one shared connection and builds fixed parameterized insert, update,
 * delete and select commands for contracts. Each public operation first calls
 * Motor.Seguridad.Permiso with a table name and an operation letter (I, U, S or D). Write
 * operations then run their statement and pass a NAME=value text to Motor.Auditoria.Pista. Read
 * operations load rows into the shared dsPrincipal dataset under a table name, and the DataSource
 * properties return that table. Observation and fund commands have their SQL rebuilt on every
 * call.
 */
namespace EvbeLio.SO.BD
{
    using System.Data;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    public class RegistroContratistasBD : BaseBD
    {
        /// <summary>
        /// Holds every table loaded by Seleccionar, CargarFondos and CargarObservaciones, each
        /// under its own name. The three DataSource properties all read from this one dataset, so
        /// results from different loads sit side by side.
        /// </summary>
        RegistroContratistasDs dsPrincipal;
        IDbCommand dcIns;
        /// <summary>
        /// Has no fixed text. InsertarObservacion and EliminarObservacion each clear its parameters
        /// and replace its SQL, so only the most recent call's statement is held here.
        /// </summary>
        IDbCommand dcInsDatos;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        /// <summary>
        /// Also has no fixed text. CargarFondos and CargarObservaciones each overwrite its SQL and
        /// parameters, and daDatosFecha runs whatever text was set last.
        /// </summary>
        IDbCommand dcSelFechas;
        IDbCommand dcSelCC;
        IDbCommand dcSelGeneral;
        IDbCommand dcSelFiltro;
        IDbConnection cnBD;
        /// <summary>
        /// Each adapter wraps one select command. Setting a value on dcSel changes what daDatos
        /// loads, and rewriting dcSelFechas changes what daDatosFecha loads.
        /// </summary>
        IDbDataAdapter daDatos;
        IDbDataAdapter daDatosFecha;
        IDbDataAdapter daDatosCC;
        IDbDataAdapter daFiltro;
        IDbDataAdapter daSelGeneral;
        /// <summary>
        /// All commands are created on the single connection cnBD. The insert, update, delete and
        /// select texts are fixed once here. Callers then only change parameter values, never the
        /// SQL.
        /// </summary>
        public RegistroContratistasBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsPrincipal = new RegistroContratistasDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
            // Lists 22 columns. The text returned by each Motor.CrearParam call is spliced in
            // where the value goes. Insertar later fills values by these same names through
            // Motor.ValorParam, so a column added here needs a matching ValorParam call there.
            dcIns.CommandText = "Insert into CONTRATISTASINFO_TSS(CODCONTRATO, CODEMPLEADO, FECHAINICIAL, FECHAFINAL, TIPOCONTRATO, NUMEROPROCESO, VALORCONTRATO, CODIGOACTIVIDAD, CODCARGO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, REQSEGSOC, CONSULTASEGSOC, REQEXAMED, CONSULTAEXAMED, REQSEGSAL, CONSULTASEGSAL, OBSERVACION, CODSOPORTE, IDCONTRATANTE, NOMCONTRATANTE) values(" + Motor.CrearParam(dcIns, "CODCONTRATO") + "," + Motor.CrearParam(dcIns, "CODEMPLEADO") + "," + Motor.CrearParam(dcIns, "FECHAINICIAL") + "," + Motor.CrearParam(dcIns, "FECHAFINAL") + "," + Motor.CrearParam(dcIns, "TIPOCONTRATO") + "," + Motor.CrearParam(dcIns, "NUMEROPROCESO") + "," + Motor.CrearParam(dcIns, "VALORCONTRATO") + "," + Motor.CrearParam(dcIns, "CODIGOACTIVIDAD") + "," + Motor.CrearParam(dcIns, "CODCARGO") + "," + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," + Motor.CrearParam(dcIns, "CODCIUDAD") + "," + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," + Motor.CrearParam(dcIns, "REQSEGSOC") + "," + Motor.CrearParam(dcIns, "CONSULTASEGSOC") + "," + Motor.CrearParam(dcIns, "REQEXAMED") + "," + Motor.CrearParam(dcIns, "CONSULTAEXAMED") + "," + Motor.CrearParam(dcIns, "REQSEGSAL") + "," + Motor.CrearParam(dcIns, "CONSULTASEGSAL") + "," + Motor.CrearParam(dcIns, "OBSERVACION") + "," + Motor.CrearParam(dcIns, "CODSOPORTE") + "," + Motor.CrearParam(dcIns, "IDCONTRATANTE") + "," + Motor.CrearParam(dcIns, "NOMCONTRATANTE") + ")";
            // Overwrites 21 columns of the row chosen by CODCONTRATO. The contract code itself
            // therefore cannot be changed through Actualizar. A code that matches no row leaves
            // the table unchanged.
            dcUpd.CommandText = "Update CONTRATISTASINFO_TSS set CODEMPLEADO=" + Motor.CrearParam(dcUpd, "CODEMPLEADO") + ", FECHAINICIAL=" + Motor.CrearParam(dcUpd, "FECHAINICIAL") + ", FECHAFINAL=" + Motor.CrearParam(dcUpd, "FECHAFINAL") + ", TIPOCONTRATO=" + Motor.CrearParam(dcUpd, "TIPOCONTRATO") + ", NUMEROPROCESO=" + Motor.CrearParam(dcUpd, "NUMEROPROCESO") + ", VALORCONTRATO=" + Motor.CrearParam(dcUpd, "VALORCONTRATO") + ", CODIGOACTIVIDAD=" + Motor.CrearParam(dcUpd, "CODIGOACTIVIDAD") + ", CODCARGO=" + Motor.CrearParam(dcUpd, "CODCARGO") + ", CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", REQSEGSOC=" + Motor.CrearParam(dcUpd, "REQSEGSOC") + ", CONSULTASEGSOC=" + Motor.CrearParam(dcUpd, "CONSULTASEGSOC") + ", REQEXAMED=" + Motor.CrearParam(dcUpd, "REQEXAMED") + ", CONSULTAEXAMED=" + Motor.CrearParam(dcUpd, "CONSULTAEXAMED") + ", REQSEGSAL=" + Motor.CrearParam(dcUpd, "REQSEGSAL") + ", CONSULTASEGSAL=" + Motor.CrearParam(dcUpd, "CONSULTASEGSAL") + ", OBSERVACION=" + Motor.CrearParam(dcUpd, "OBSERVACION") + ", CODSOPORTE=" + Motor.CrearParam(dcUpd, "CODSOPORTE") + ", IDCONTRATANTE=" + Motor.CrearParam(dcUpd, "IDCONTRATANTE") + ", NOMCONTRATANTE=" + Motor.CrearParam(dcUpd, "NOMCONTRATANTE") + " where CODCONTRATO=" + Motor.CrearParam(dcUpd, "CODCONTRATO");
            // Removes one contract row by its code. This statement does not touch rows in
            // CONTRATISTASINFOOBS_TSS.
            dcDel.CommandText = "Delete from CONTRATISTASINFO_TSS  where CODCONTRATO=" + Motor.CrearParam(dcDel, "CODCONTRATO");
            // Returns the same 22 columns that the insert writes, for a single contract code.
            dcSel.CommandText = "Select CODCONTRATO, CODEMPLEADO, FECHAINICIAL, FECHAFINAL, TIPOCONTRATO, NUMEROPROCESO, VALORCONTRATO, CODIGOACTIVIDAD, CODCARGO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, REQSEGSOC, CONSULTASEGSOC, REQEXAMED, CONSULTAEXAMED, REQSEGSAL, CONSULTASEGSAL, OBSERVACION, CODSOPORTE, IDCONTRATANTE, NOMCONTRATANTE from CONTRATISTASINFO_TSS  where CODCONTRATO=" + Motor.CrearParam(dcSel, "CODCONTRATO");
        }
        /// <summary>
        /// With disposing true, it releases the connection, the dataset and the commands listed.
        /// The fields are set to null in both cases, so any method called afterwards fails on a
        /// null field. The base class is disposed last.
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

        /// <summary>
        /// Unlike the contract methods, this builds its INSERT text on every call and passes each
        /// value straight to CrearParam instead of setting it later with ValorParam.
        /// </summary>
        public void InsertarObservacion(object oCodigoObservacion, object oCodContrato, object oTipoObservacion, object oTipoActo, object Acto, object oFechaInicial, object oFechaFinal, object oObservacion, object oCodSoporte)
        {
            Motor.Seguridad.Permiso("CONTRATISTASINFOOBS_TSS ", "I");
            // Clearing first drops the parameters left by an earlier InsertarObservacion or
            // EliminarObservacion call. The new statement then carries only the nine parameters
            // added below.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO CONTRATISTASINFOOBS_TSS (CODOBSERVACION, CODCONTRATO, TIPOOOBSERVACION, TIPOACTO, ACTO, " +
                    "FECHAINICIAL, FECHAFINAL, OBSERVACION, CODSOPORTE)  VALUES ("
                    + Motor.CrearParam(dcInsDatos, "CODOBSERVACION", oCodigoObservacion) + ", "
                    + Motor.CrearParam(dcInsDatos, "CODCONTRATO", oCodContrato) + ", "
                    + Motor.CrearParam(dcInsDatos, "TIPOOOBSERVACION", oTipoObservacion) + ", "
                    + Motor.CrearParam(dcInsDatos, "TIPOACTO", oTipoActo) + ", "
                    + Motor.CrearParam(dcInsDatos, "ACTO", Acto) + ", "
                    + Motor.CrearParam(dcInsDatos, "FECHAINICIAL", oFechaInicial) + ", "
                    + Motor.CrearParam(dcInsDatos, "FECHAFINAL", oFechaFinal) + ", "
                    + Motor.CrearParam(dcInsDatos, "OBSERVACION", oObservacion) + ", "
                    + Motor.CrearParam(dcInsDatos, "CODSOPORTE", oCodSoporte) + ")";
            // The insert runs before the audit text is built. The next line calls ToString on
            // every argument, and Pista receives a comma-separated NAME=value list.
            Motor.EjecutarNoQuery(dcInsDatos);
            string sXML = string.Format("CODOBSERVACION={0},CODCONTRATO={1},TIPOOOBSERVACION={2},TIPOACTO={3},ACTO={4},FECHAINICIAL={5},FECHAFINAL={6},OBSERVACION={7},CODSOPORTE={8}", oCodigoObservacion.ToString(), oCodContrato.ToString(), oTipoObservacion.ToString(), oTipoActo.ToString(), Acto.ToString(), oFechaInicial.ToString(), oFechaFinal.ToString(), oObservacion.ToString(), oCodSoporte.ToString());
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFOOBS_TSS ", "I", sXML);
        }
        public void Insertar(object CODCONTRATO, object CODEMPLEADO, object FECHAINICIAL, object FECHAFINAL, object TIPOCONTRATO, object NUMEROPROCESO, object VALORCONTRATO, object CODIGOACTIVIDAD, object CODCARGO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object REQSEGSOC, object CONSULTASEGSOC, object REQEXAMED, object CONSULTAEXAMED, object REQSEGSAL, object CONSULTASEGSAL, object OBSERVACION, object CODSOPORTE,object IDCONTRATANTE,object NOMCONTRATANTE)
        {
            // Built first by calling ToString on each argument, so a null argument throws before
            // the permission call or any database work. For example, CODCONTRATO 5 and CODEMPLEADO
            // 100 start the text as " CODCONTRATO=5 CODEMPLEADO=100".
            string sXML = " CODCONTRATO=" + CODCONTRATO.ToString() + " CODEMPLEADO=" + CODEMPLEADO.ToString() + " FECHAINICIAL=" + FECHAINICIAL.ToString() + " FECHAFINAL=" + FECHAFINAL.ToString() + " TIPOCONTRATO=" + TIPOCONTRATO.ToString() + " NUMEROPROCESO=" + NUMEROPROCESO.ToString() + " VALORCONTRATO=" + VALORCONTRATO.ToString() + " CODIGOACTIVIDAD=" + CODIGOACTIVIDAD.ToString() + " CODCARGO=" + CODCARGO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " REQSEGSOC=" + REQSEGSOC.ToString() + " CONSULTASEGSOC=" + CONSULTASEGSOC.ToString() + " REQEXAMED=" + REQEXAMED.ToString() + " CONSULTAEXAMED=" + CONSULTAEXAMED.ToString() + " REQSEGSAL=" + REQSEGSAL.ToString() + " CONSULTASEGSAL=" + CONSULTASEGSAL.ToString() + " OBSERVACION=" + OBSERVACION.ToString() + " CODSOPORTE=" + CODSOPORTE.ToString() + " IDCONTRATANTE=" + IDCONTRATANTE.ToString() + " NOMCONTRATANTE=" + NOMCONTRATANTE.ToString();
            // Permission for insert is requested only after the audit text exists and before any
            // parameter value is set.
            Motor.Seguridad.Permiso("CONTRATISTASINFO_TSS", "I");
            Motor.ValorParam(dcIns, "CODCONTRATO", CODCONTRATO);
            Motor.ValorParam(dcIns, "CODEMPLEADO", CODEMPLEADO);
            Motor.ValorParam(dcIns, "FECHAINICIAL", FECHAINICIAL);
            Motor.ValorParam(dcIns, "FECHAFINAL", FECHAFINAL);
            Motor.ValorParam(dcIns, "TIPOCONTRATO", TIPOCONTRATO);
            Motor.ValorParam(dcIns, "NUMEROPROCESO", NUMEROPROCESO);
            Motor.ValorParam(dcIns, "VALORCONTRATO", VALORCONTRATO);
            Motor.ValorParam(dcIns, "CODIGOACTIVIDAD", CODIGOACTIVIDAD);
            Motor.ValorParam(dcIns, "CODCARGO", CODCARGO);
            Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcIns, "REQSEGSOC", REQSEGSOC);
            Motor.ValorParam(dcIns, "CONSULTASEGSOC", CONSULTASEGSOC);
            Motor.ValorParam(dcIns, "REQEXAMED", REQEXAMED);
            Motor.ValorParam(dcIns, "CONSULTAEXAMED", CONSULTAEXAMED);
            Motor.ValorParam(dcIns, "REQSEGSAL", REQSEGSAL);
            Motor.ValorParam(dcIns, "CONSULTASEGSAL", CONSULTASEGSAL);
            Motor.ValorParam(dcIns, "OBSERVACION", OBSERVACION);
            Motor.ValorParam(dcIns, "CODSOPORTE", CODSOPORTE);
            Motor.ValorParam(dcIns, "IDCONTRATANTE", IDCONTRATANTE);
            Motor.ValorParam(dcIns, "NOMCONTRATANTE", NOMCONTRATANTE);

            // dcIns keeps its parameters between calls, so a value not set above would reuse the
            // previous call's value. All 22 are set on every call.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFO_TSS", "I", sXML);
        }
        /// <summary>
        /// Follows the same order as Insertar, using dcUpd and operation letter U. CODCONTRATO
        /// selects the row rather than being written.
        /// </summary>
        public void Actualizar(object CODCONTRATO, object CODEMPLEADO, object FECHAINICIAL, object FECHAFINAL, object TIPOCONTRATO, object NUMEROPROCESO, object VALORCONTRATO, object CODIGOACTIVIDAD, object CODCARGO, object CODSECCIONAL, object CODCIUDAD, object CODEDIFICIO, object REQSEGSOC, object CONSULTASEGSOC, object REQEXAMED, object CONSULTAEXAMED, object REQSEGSAL, object CONSULTASEGSAL, object OBSERVACION, object CODSOPORTE, object IDCONTRATANTE, object NOMCONTRATANTE)
        {
            // Builds the same space-separated NAME=value text as Insertar. Because ToString is
            // called on each argument, a null argument throws here before anything else runs.
            string sXML = ""
                + " CODCONTRATO=" + CODCONTRATO.ToString()
                + " CODEMPLEADO=" + CODEMPLEADO.ToString()
                + " FECHAINICIAL=" + FECHAINICIAL.ToString()
                + " FECHAFINAL=" + FECHAFINAL.ToString()
                + " TIPOCONTRATO=" + TIPOCONTRATO.ToString()
                + " NUMEROPROCESO=" + NUMEROPROCESO.ToString()
                + " VALORCONTRATO=" + VALORCONTRATO.ToString()
                + " CODIGOACTIVIDAD=" + CODIGOACTIVIDAD.ToString()
                + " CODCARGO=" + CODCARGO.ToString()
                + " CODSECCIONAL=" + CODSECCIONAL.ToString()
                + " CODCIUDAD=" + CODCIUDAD.ToString()
                + " CODEDIFICIO=" + CODEDIFICIO.ToString()
                + " REQSEGSOC=" + REQSEGSOC.ToString()
                + " CONSULTASEGSOC=" + CONSULTASEGSOC.ToString()
                + " REQEXAMED=" + REQEXAMED.ToString()
                + " CONSULTAEXAMED=" + CONSULTAEXAMED.ToString()
                + " REQSEGSAL=" + REQSEGSAL.ToString()
                + " CONSULTASEGSAL=" + CONSULTASEGSAL.ToString()
                + " OBSERVACION=" + OBSERVACION.ToString()
                + " CODSOPORTE=" + CODSOPORTE.ToString()
                + " IDCONTRATANTE=" + IDCONTRATANTE.ToString()
                + " NOMCONTRATANTE=" + NOMCONTRATANTE.ToString();
            Motor.Seguridad.Permiso("CONTRATISTASINFO_TSS", "U");
            Motor.ValorParam(dcUpd, "CODCONTRATO", CODCONTRATO);
            Motor.ValorParam(dcUpd, "CODEMPLEADO", CODEMPLEADO);
            Motor.ValorParam(dcUpd, "FECHAINICIAL", FECHAINICIAL);
            Motor.ValorParam(dcUpd, "FECHAFINAL", FECHAFINAL);
            Motor.ValorParam(dcUpd, "TIPOCONTRATO", TIPOCONTRATO);
            Motor.ValorParam(dcUpd, "NUMEROPROCESO", NUMEROPROCESO);
            Motor.ValorParam(dcUpd, "VALORCONTRATO", VALORCONTRATO);
            Motor.ValorParam(dcUpd, "CODIGOACTIVIDAD", CODIGOACTIVIDAD);
            Motor.ValorParam(dcUpd, "CODCARGO", CODCARGO);
            Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcUpd, "REQSEGSOC", REQSEGSOC);
            Motor.ValorParam(dcUpd, "CONSULTASEGSOC", CONSULTASEGSOC);
            Motor.ValorParam(dcUpd, "REQEXAMED", REQEXAMED);
            Motor.ValorParam(dcUpd, "CONSULTAEXAMED", CONSULTAEXAMED);
            Motor.ValorParam(dcUpd, "REQSEGSAL", REQSEGSAL);
            Motor.ValorParam(dcUpd, "CONSULTASEGSAL", CONSULTASEGSAL);
            Motor.ValorParam(dcUpd, "OBSERVACION", OBSERVACION);
            Motor.ValorParam(dcUpd, "CODSOPORTE", CODSOPORTE);
            Motor.ValorParam(dcUpd, "IDCONTRATANTE", IDCONTRATANTE);
            Motor.ValorParam(dcUpd, "NOMCONTRATANTE", NOMCONTRATANTE);

            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFO_TSS", "U", sXML);
        }
        /// <summary>
        /// Takes the key as a decimal and loads the matching contract into the table that
        /// DataSource returns.
        /// </summary>
        public void Seleccionar(decimal CodContrato)
        {
            string sXML = " CodContrato=" + CodContrato.ToString();
            Motor.Seguridad.Permiso("CONTRATISTASINFO_TSS", "S");
            Motor.ValorParam(dcSel, "CodContrato", CodContrato);
            // Runs dcSel through daDatos and places the rows in dsPrincipal under
            // CONTRATISTASINFO_TSS, the same name DataSource reads.
            Motor.CargarDatos(dsPrincipal, daDatos, "CONTRATISTASINFO_TSS");
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFO_TSS", "S", sXML);
        }
        /// <summary>
        /// Deletes one contract by its decimal code. The sequence is permission, then delete, then
        /// audit text with the key alone.
        /// </summary>
        public void Borrar(decimal CodContrato)
        {
            string sXML = " CodContrato=" + CodContrato.ToString();
            Motor.Seguridad.Permiso("CONTRATISTASINFO_TSS", "D");
            Motor.ValorParam(dcDel, "CodContrato", CodContrato);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFO_TSS", "D", sXML);
        }

        /// <summary>
        /// Creates a new command on the shared connection each time. It is not kept in any field,
        /// so the caller owns the returned command.
        /// </summary>
        public IDbCommand CargarFiltro(object CodEmpleado, object CodEmpresa)
        {
            IDbCommand oCmdC;
            oCmdC = Motor.CrearCommand(cnBD);
            {
                // Each argument whose ToString is empty adds no condition. When both are empty,
                // the returned command has empty text.
                if (CodEmpleado.ToString() != "")
                    oCmdC.CommandText += " AND " + (Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", oCmdC));

                // Every condition added starts with " AND ". For example, CodEmployee "" and
                // CodEmpresa "3" give only " AND CODSECCIONAL = <param>". The company value is
                // bound as its string form.
                if (CodEmpresa.ToString() != "")
                    oCmdC.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(oCmdC, "CODSECCIONAL", CodEmpresa.ToString());

                return oCmdC;
            }
        }

        /// <summary>
        /// Is not assigned anywhere in this class. A caller must set it before reading
        /// DataSourceFiltro.
        /// </summary>
        public System.Data.DataSet dsFiltro;
        public System.Data.DataTable DataSourceFiltro
        {
            // Returns the table named Filtro from dsFiltro. This needs dsFiltro to be non-null.
            get { return dsFiltro.Tables["Filtro"]; }
        }
        public System.Data.DataTable DataSource
        {
            get { return dsPrincipal.Tables["CONTRATISTASINFO_TSS"]; }
        }

        /// <summary>
        /// Loads fund rows for one employee, narrowed by up to three optional string filters.
        /// </summary>
        public void CargarFondos(decimal oCodEmpleado, string CodTipo, string Fondo, string NIT){
            Motor.Seguridad.Permiso("FONDOXEMPLEADO_VUPP", "S");
            // Drops parameters left by CargarObservaciones or an earlier call, because this
            // command is shared.
            dcSelFechas.Parameters.Clear();
            // Joins each fund row to TERCEROS_TCL by matching CODFONDO to CODTERCERO, so NIT can
            // be selected and filtered. The employee condition is always present.
            dcSelFechas.CommandText = "SELECT t1.CODEMPLEADO, t1.EMPLEADO, t1.CODFONDO, t1.TERCERO, t1.CODFONDOTIPO, t1.FONDOTIPO, t1.FECHAAFILIACION, t1.FECHADESAFILIACION, t1.FECHAEFECTIVA, t1.NOVEDADTIPO, t2.NIT " +
                @"from  FONDOXEMPLEADO_VUPP  t1, TERCEROS_TCL t2
                where t1.CODFONDO = t2.CODTERCERO AND  t1.CODEMPLEADO = " + Motor.CrearParam(dcSelFechas, "CODEMPLEADO", oCodEmpleado);
            // A filter is appended only for a non-empty string. For example, CodTipo "" with Fondo
            // "12" adds just " AND CODFONDO = <param>".
            if (CodTipo != "") 
                dcSelFechas.CommandText += " AND CODFONDOTIPO = " + Motor.CrearParam(dcSelFechas, "CODFONDOTIPO", CodTipo);
            if (Fondo != "") 
                dcSelFechas.CommandText += " AND CODFONDO = " + Motor.CrearParam(dcSelFechas, "CODFONDO", Fondo);
            if (NIT != "") 
                dcSelFechas.CommandText += " AND NIT = " + Motor.CrearParam(dcSelFechas, "NIT", NIT);
            // daDatosFecha wraps dcSelFechas, so it runs the text just built. The rows go to
            // FONDOXEMPLEADO_VUPP, the table DataSourceFondo reads.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "FONDOXEMPLEADO_VUPP");
        }

        public System.Data.DataTable DataSourceFondo{
            get { return dsPrincipal.Tables["FONDOXEMPLEADO_VUPP"]; }
        }

        /// <summary>
        /// Shares dcSelFechas and daDatosFecha with CargarFondos but loads into a different table
        /// name, so fund rows and observation rows can coexist in dsPrincipal.
        /// </summary>
        public void CargarObservaciones(decimal oCodContrato)
        {
            Motor.Seguridad.Permiso("CONTRATISTASINFOOBS_TSS", "S");
            // Clearing first prevents the fund query's parameters from being carried into this
            // statement.
            dcSelFechas.Parameters.Clear();
            dcSelFechas.CommandText = "SELECT CODOBSERVACION, CODCONTRATO, TIPOOOBSERVACION, TIPOACTO, ACTO, FECHAINICIAL, FECHAFINAL, OBSERVACION, CODSOPORTE " +
                @"from  CONTRATISTASINFOOBS_TSS  t1  
                where CODCONTRATO = " + Motor.CrearParam(dcSelFechas, "CODCONTRATO", oCodContrato);
            // Rows go to CONTRATISTASINFOOBS_TSS in dsPrincipal, the table DataSourceObservaciones
            // returns.
            Motor.CargarDatos(dsPrincipal, daDatosFecha, "CONTRATISTASINFOOBS_TSS");
        }

        public System.Data.DataTable DataSourceObservaciones
        {
            get { return dsPrincipal.Tables["CONTRATISTASINFOOBS_TSS"]; }
        }

        /// <summary>
        /// Deletes one observation by CODOBSERVACION using the shared dcInsDatos command. The SQL
        /// is replaced as in InsertarObservacion.
        /// </summary>
        public void EliminarObservacion(object oCodRegistro)
        {
            Motor.Seguridad.Permiso("CONTRATISTASINFOOBS_TSS ", "D");
            // Removes parameters left by InsertarObservacion, so the delete carries only its
            // single key parameter.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "DELETE FROM CONTRATISTASINFOOBS_TSS  WHERE CODOBSERVACION = " + Motor.CrearParam(dcInsDatos, "CODOBSERVACION", oCodRegistro);
            // The delete runs before the audit text is built, and the text holds only the
            // observation key.
            Motor.EjecutarNoQuery(dcInsDatos);
            string sXML = string.Format("CODOBSERVACION={0}" , oCodRegistro.ToString());
            Motor.Auditoria.Pista("SO", "CONTRATISTASINFOOBS_TSS ", "D", sXML);
        }
    }
}
