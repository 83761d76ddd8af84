/*
 * Assigns debit and credit ledger accounts from CuentaConcepto_TCL to the Liquidacion_TCL rows of
 * one payroll in process state 'P', one row at a time. Callers first run Inicializar with the
 * request XML and request code, then Ejecutar, which reads the schema group, origin group and
 * payroll code from that XML through ResultadoParametro. Each pass counts the qualifying rows for
 * progress text, lists them, fetches each row's candidate accounts, picks one by cost center and
 * writes it on a second connection; the credit pass repeats the debit path. Status, progress and
 * errors go to the request through PeticionBD, and SQL text is built per engine through Motor.
 */
using System;
using System.Data;
using System.Xml;
using System.Data.SqlClient;

using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Keeps its connections, commands, scratch tables and chosen-account strings in fields that
    /// every method reads and overwrites, so an instance holds the state of one run at a time: dt,
    /// dti, sCuenta, sCuentac and daValoracion change on every row. BaseBD supplies Motor, and
    /// every connection, command, parameter placeholder and data load in the class is created
    /// through it.
    /// </summary>
    public class AplicarContablesV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Connection for the counting commands built in Ejecutar. Ejecutar assigns it a new
        /// connection from Motor at the start of each run, and that connection is disposed when the
        /// run's using block ends.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Write connection: the per-row update commands are created on it only in Actualizar and
        /// ActualizarCredito. Ejecutar opens it at the start of a run, reopens it before each write
        /// if it is closed, and closes it in its finally block.
        /// </summary>
        IDbConnection cnBD2;
        /// <summary>
        /// Status writer for the request; Inicializar replaces it, and every progress, completion
        /// and error message in the class goes through its CambiarEstado together with CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Code of the request whose status is reported; set by Inicializar.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// Clears both account columns for the payroll's qualifying rows; its text is filled in the
        /// constructor according to the database engine.
        /// </summary>
        IDbCommand dcUpdLiqCuentas;
        /// <summary>
        /// Set-based statement that assigns debit accounts; its text is filled in the constructor
        /// according to the database engine.
        /// </summary>
        IDbCommand dcUpdLiqDebito;
        /// <summary>
        /// Holds the debit counting command while Ejecutar builds and runs it; a new command is
        /// assigned to it on each run.
        /// </summary>
        IDbCommand dcUpdLiqDebito2CentroCosto;
        /// <summary>
        /// Holds the command of the current ObtenerDatosIndividualDebito or Actualizar call; each
        /// call assigns a new command here, so the field refers only to the latest one.
        /// </summary>
        IDbCommand dcUpdLiqDebito2CuentaConcepto;
        IDbCommand dcUpdLiqDebito2CuentaConcepto2;
        IDbCommand dcUpdLiqCredito;
        IDbCommand dcUpdLiqCredito2CentroCosto;
        /// <summary>
        /// Holds the command of the current ActualizarCredito call; ObtenerDatosIndividualCredito
        /// declares a local with the same name, so the field is not touched there.
        /// </summary>
        IDbCommand dcUpdLiqCredito2CuentaConcepto;
        IDbCommand dcUpdLiqCredito2CuentaConcepto2;

        IDbCommand dcValoracion;
        /// <summary>
        /// Adapter field shared by the four Obtener methods: each assigns a new adapter over its
        /// own command just before loading, so it always refers to the most recent query.
        /// </summary>
        IDbDataAdapter daValoracion;
        DataSet dsValoracion = new DataSet();

        IDbCommand dcUpdLiqDebito2;
        /// <summary>
        /// Readers for the single-row COUNT results in Ejecutar; each is closed by its using block
        /// right after the count has been read.
        /// </summary>
        IDataReader drDetalleDebito;
        IDataReader drDetalleCredito;

        /// <summary>
        /// Debit account chosen for the current liquidation row, with sCuentac playing the same
        /// role on the credit side. An empty string means no account was chosen, and then no update
        /// is issued for that row.
        /// </summary>
        string sCuenta = "";
        string sCuentac = "";

        /// <summary>
        /// Request parameter XML stored by Inicializar and parsed again by ResultadoParametro on
        /// every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// dt receives the row list from ObtenerDatosDebito or ObtenerDatosCredito and dti the
        /// candidate accounts of one row; Ejecutar assigns both before reading them, so the empty
        /// tables created here are replaced first.
        /// </summary>
        DataSet ds = new DataSet();
        DataTable dt = new DataTable();
        DataTable dti = new DataTable();


        /// <summary>
        /// Creates two connections, the status writer and the command objects on cnBD, then fills
        /// the text of the clear, debit and credit commands for the engine reported by
        /// Motor.Certificado.TipoBD. Only Oracle and SqlServer get SQL text. Exceptions are logged
        /// through UtilHG.EventoCatch and written as the request's Error status instead of being
        /// thrown, so a constructed instance does not show that this setup succeeded.
        /// </summary>
        public AplicarContablesV3(Motor MotorBD)
            : base(MotorBD)
        {
            try
            {
                cnBD = Motor.CrearConnection();
                cnBD2 = Motor.CrearConnection();
                bdPeticion = new PeticionBD(Motor);
                // Every command created here is bound to cnBD, the connection made two lines
                // above.
                dcUpdLiqCuentas = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito2CentroCosto = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito2CuentaConcepto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CentroCosto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CuentaConcepto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CuentaConcepto2 = Motor.CrearCommand(cnBD);

                switch (Motor.Certificado.TipoBD)
                {
                    case EnumTipoBD.Oracle:
                        #region Oracle
                        // Sets both account columns to null for rows of the payroll whose schema
                        // belongs to the schema group, whose origin belongs to the origin group,
                        // and whose payroll has a ProcesoLiquidacion_TCL row in state 'P'. ROWNUM
                        // = 1 only stops each EXISTS probe at its first match and does not change
                        // which rows qualify. CodNomina is created once with CrearParam and
                        // referenced the second time through NombreParam, so a single CodNomina
                        // value is bound.
                        dcUpdLiqCuentas.CommandText = @"
                            UPDATE Liquidacion_TCL L
                            SET L.CtaDebito = null, 
                                L.CtaCredito = null
                            WHERE   L.CODNOMINA = TO_CHAR(" + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina") + @") AND
                                    EXISTS (SELECT 1 
                                            FROM EsquemaGrupoDet_TCL DGE
                                            WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                  DGE.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo") + @" AND
                                                  ROWNUM = 1) AND 
                                    EXISTS (SELECT 1 
                                            FROM GrupoProcedenciaDet_TCL  DGP
                                            WHERE DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia") + @" AND
                                                  DGP.CodProcedencia = L.CodProcedencia AND
                                                  ROWNUM = 1) AND 
                                    EXISTS (SELECT 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
                                            WHERE Lb.CodNomina = l.CodNomina AND 
                                                  Lb.Estado='P' AND 
                                                  Lb.CodNomina= TO_CHAR(" + Motor.NombreParam("CodNomina") + @") AND
                                                  ROWNUM = 1)";
                        // CommandTimeout is measured in seconds, so each of these statements may
                        // run up to 1000 seconds before the provider cancels it.
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // The scalar subquery in SET picks the 'D' account whose concept and
                        // concept type equal the row's, and whose schema, third party, area and
                        // public flag either match or are null on the account. Cost centers match
                        // by prefix: the account center followed by '%' is a LIKE pattern, so
                        // center '10' fits row centers '10' and '1020' but not '2010'. The final
                        // EXISTS requires a debit account to exist for the row, so rows without
                        // one keep their value instead of receiving null from an empty subquery.
                        dcUpdLiqDebito.CommandText = @"
                            UPDATE Liquidacion_TCL L
                            SET L.CtaDebito =  (SELECT Cta.CodCuenta
                                                FROM CuentaConcepto_TCL Cta,
                                                     VinculacionDet_TPP CC
                                                WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                      CC.NumVinculacion= L.NumVinculacion AND 
                                                      CC.VinculacionDet= L.VinculacionDet AND 
                                                      Cta.CuentaTipo = 'D' AND 
                                                      (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                      (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                      (l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%' OR cta.codcentrocosto IS NULL ) AND 
                                                      (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                      (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero = l.CodTercero)))
                            WHERE L.CODNOMINA = TO_CHAR(" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + @") AND
                                  EXISTS (SELECT 1 
                                          FROM ProcesoLiquidacion_TCL Lb 
                                          WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado='P' AND 
                                                Lb.CodNomina=TO_CHAR(" + Motor.NombreParam("CodNomina") + @") AND
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1
                                          FROM EsquemaGrupoDet_TCL DGE
                                          WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito, "CodEsquemaGrupo") + @" AND
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1
                                          FROM GrupoProcedenciaDet_TCL DGP
                                          WHERE DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqDebito, "CodGrupoProcedencia") + @" AND 
                                                DGP.CodProcedencia = L.CodProcedencia AND
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1
                                          FROM CuentaConcepto_TCL Cta,
                                               VinculacionDet_TPP CC
                                          WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet= L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'D' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                ((cta.codcentrocosto = CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END) OR (cta.codcentrocosto IS NULL)
                                         ) AND 
                                  (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
                                                                             FROM Terceros_TCL t
                                                                             WHERE t.CodTercero=l.CodTercero)))";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        // Credit counterpart of the Oracle debit statement: it fills CtaCredito
                        // from accounts with CuentaTipo 'C', with the same payroll, group, prefix
                        // cost-center and public-flag conditions and the same closing EXISTS
                        // requirement.
                        dcUpdLiqCredito.CommandText = @"
                            UPDATE Liquidacion_TCL L
                            SET L.CtaCredito = (SELECT cta.CodCuenta
                                                FROM CuentaConcepto_TCL Cta,
                                                     VinculacionDet_TPP CC
                                                WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                      CC.NumVinculacion = L.NumVinculacion AND 
                                                      CC.VinculacionDet = L.VinculacionDet AND 
                                                      Cta.CuentaTipo = 'C' AND 
                                                      (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                      (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                      (l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%' OR cta.codcentrocosto IS NULL) AND 
                                                      (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                      (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero=l.CodTercero)))
                            WHERE L.CODNOMINA = TO_CHAR(" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + @") AND
                                  EXISTS (SELECT 1 
                                          FROM ProcesoLiquidacion_TCL Lb 
                                          WHERE Lb.CodNomina=l.CodNomina AND 
                                                Lb.Estado='P' AND 
                                                Lb.CodNomina = TO_CHAR(" + Motor.NombreParam("CodNomina") + @") AND 
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1 
                                          FROM EsquemaGrupoDet_TCL DGE
                                          WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito, "CodEsquemaGrupo") + @" AND 
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1 
                                          FROM GrupoProcedenciaDet_TCL  DGP 
                                          WHERE DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqCredito, "CodGrupoProcedencia") + @" AND 
                                                DGP.CodProcedencia = L.CodProcedencia AND
                                                ROWNUM = 1) AND 
                                  EXISTS (SELECT 1
                                          FROM CuentaConcepto_TCL Cta,
                                               VinculacionDet_TPP CC
                                          WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet = L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'C' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                ((cta.codcentrocosto = CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END ) OR (cta.codcentrocosto IS NULL)
                                         ) AND 
                                  (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
                                                                             FROM Terceros_TCL t
                                                                             WHERE t.CodTercero=l.CodTercero)))";
                        dcUpdLiqCredito.CommandTimeout = 1000;
                        #endregion
                        break;
                    case EnumTipoBD.SqlServer:
                        #region MSSQL
                        // SQL Server form of the clearing statement: a single EXISTS joins the
                        // schema-group and origin-group detail tables, and the payroll code is
                        // compared without TO_CHAR. TOP 1 inside EXISTS does not change its true
                        // or false result.
                        dcUpdLiqCuentas.CommandText = " Update liquidacion_tcl " +
                                                     " Set CtaDebito = null, CtaCredito = null " +
                                                     " where Exists(Select TOP 1 1 From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL DGP " +
                                                                   " where DGE.CodEsquema=liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia) " +
                                                     " and Exists (Select TOP 1 1 from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' " +
                                                     " and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina") + ")";
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // Uses SQL Server's UPDATE ... FROM form: liquidacion_tcl is joined to
                        // CuentaConcepto_TCL and VinculacionDet_TPP, and CtaDebito takes
                        // Cta.CodCuenta from the joined row, with the same payroll, schema-group
                        // and origin-group EXISTS filters as the Oracle text. When several account
                        // rows join to one liquidation row, SQL Server applies one of them and the
                        // one chosen is not specified.
                        dcUpdLiqDebito.CommandText = " Update liquidacion_tcl " +
                                                     " set CtaDebito=Cta.CodCuenta " +
                                                     " From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC " +
                                                     " where liquidacion_tcl.CodConcepto=Cta.CodConcepto and liquidacion_tcl.TipoConcepto=Cta.TipoConcepto and CC.NumVinculacion= liquidacion_tcl.NumVinculacion and " +
                                                           "CC.VinculacionDet= liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'D' and " +
                                                           "(Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) " +
                                                           "AND (   l.codcentrocosto LIKE cta.codcentrocosto "+Motor.Sql.Concat()+" '%'        OR cta.codcentrocosto IS NULL ) " +
                                                           "and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) and (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) " +
                                                           "And (Cta.EsPublica is NULL Or Cta.EsPublica = (" +
                                                               " Select t.Publica " +
                                                               " From Terceros_TCL t " +
                                                               " Where t.CodTercero=liquidacion_tcl.CodTercero)) " +
                                                     " and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + ") " +
                                                     " and Exists( Select * From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema " +
                                                                   " and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqDebito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        // Credit counterpart of the SQL Server debit statement, writing CtaCredito
                        // from joined accounts with CuentaTipo 'C'.
                        dcUpdLiqCredito.CommandText = " Update liquidacion_tcl " +
                                                      " set liquidacion_tcl.CtaCredito=cta.CodCuenta " +
                                                      " From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC " +
                                                      " where liquidacion_tcl.CodConcepto = Cta.CodConcepto and liquidacion_tcl.TipoConcepto = Cta.TipoConcepto and CC.NumVinculacion = liquidacion_tcl.NumVinculacion and " +
                                                            "CC.VinculacionDet = liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'C' and " +
                                                            "(Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) " +
                                                            "AND (   l.codcentrocosto LIKE cta.codcentrocosto "+Motor.Sql.Concat()+" '%'        OR cta.codcentrocosto IS NULL ) " +
                                                            "and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) and (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) " +
                                                            "And (Cta.EsPublica is NULL Or Cta.EsPublica = (" +
                                                                 " Select t.Publica " +
                                                                 " From Terceros_TCL t " +
                                                                 " Where t.CodTercero=liquidacion_tcl.CodTercero)) " +
                                                      " and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado='P' and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + ") " +
                                                      " and Exists( Select	* From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema " +
                                                                    " and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqCredito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqCredito.CommandTimeout = 1000;
                        #endregion
                        break;
                    // Engines other than Oracle and SqlServer get no SQL text; the request is
                    // marked as Error with a message saying the database engine is not
                    // implemented.
                    default:
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, "El motor de BD no ha sido implementado. Consulte con su proveedor de aplicativo");
                        break;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        } //-----> AplicarContablesV3

        /// <summary>
        /// When disposing is true, disposes cnBD and the clear, debit and credit commands; in
        /// either case those four references are then set to null. Only these four objects are
        /// handled here.
        /// </summary>
        public void DisposeObject(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcUpdLiqCuentas.Dispose();
                dcUpdLiqDebito.Dispose();
                dcUpdLiqCredito.Dispose();
            }
            cnBD = null;
            dcUpdLiqCuentas = null;
            dcUpdLiqDebito = null;
            dcUpdLiqCredito = null;
        } //-----> DisposeObject


        /// <summary>
        /// Must run before Ejecutar: it stores the parameter XML that ResultadoParametro parses and
        /// the request code that every status update uses, then builds a new PeticionBD and marks
        /// the request as in process with the message "Iniciando.".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {

            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando.");

        } //-----> Inicializar

        /// <summary>
        /// The argument is not read; having one object parameter lets this overload be passed
        /// wherever a one-argument callback such as System.Threading.WaitCallback is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        } //-----> Ejecutar

        /// <summary>
        /// Runs the debit pass and then the credit pass over the payroll given by request parameter
        /// 2, then marks the request Terminado. Any exception stops the run, is logged, and becomes
        /// the request's Error status with the exception text; rows already written by earlier
        /// calls are not rolled back here. The finally block closes both connections whatever the
        /// outcome.
        /// </summary>
        public void Ejecutar()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // This configuration value is compared with "S" in every generated query: when equal,
            // a row's effective cost center is codcentrocostoencargo if that is not null and
            // codcentrocosto otherwise; any other value uses codcentrocosto alone. The Obtener
            // methods read it again on each call.
            string sConfigCC = Motor.LeerConfiguracion(6052, "S");
            // dato1 and dato2 hold the debit and credit row counts as text and serve only as the
            // denominator in the progress messages.
            string dato1 =""; string dato2 = "";
            
            try
            {
                // cnBD now refers to a new connection that the using statement disposes when the
                // block ends, which is the connection the rest of the run uses for counting.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {

                    #region cuentas débito
                    cnBD.Open();
                    cnBD2.Open();
                    // Index 0 of the request parameters is the schema group and index 1 the origin
                    // group; these two values are passed to every per-row lookup, while the count
                    // and list queries read the XML again through ResultadoParametro.
                    object numeroesquema = ResultadoParametro(0); //CodEsquemaGrupo
                    object numeroprocedencia = ResultadoParametro(1); //CodGrupoProcedencia
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 3");

                    dcUpdLiqDebito2CuentaConcepto2 = Motor.CrearCommand(cnBD);
                    dcUpdLiqCredito2CuentaConcepto2 = Motor.CrearCommand(cnBD);
                    //cuento los registros de débito antes de aplicar los contables
                    using (IDbCommand dat1=dcUpdLiqDebito2CentroCosto = Motor.CrearCommand(cnBD))
                    {
                        // Counts the payroll rows that qualify for a debit account. Its WHERE
                        // clause is the same as in ObtenerDatosDebito, so with unchanged data it
                        // counts the rows the loop below will visit. TOP 1 is inserted only on
                        // SqlServer and ROWNUM = 1 only on Oracle, each ending an EXISTS probe at
                        // its first match. CodNomina goes through Motor.Sql.ConvChar in both
                        // references.
                        dcUpdLiqDebito2CentroCosto.CommandText = $@"
                                SELECT COUNT(1) 
                                FROM Liquidacion_TCL L
                                WHERE L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodNomina")) + $@" AND
                                      EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                             FROM EsquemaGrupoDet_TCL DGE,
                                                  GrupoProcedenciaDet_TCL  DGP
                                             WHERE  DGE.CodEsquema = L.CodEsquema AND 
                                                    DGE.CodEsquemaGrupo = "+ Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo") + $@" AND 
                                                    DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia") + $@" AND 
                                                    DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                              FROM ProcesoLiquidacion_TCL Lb 
                                              WHERE Lb.CodNomina = l.CodNomina AND 
                                                    Lb.Estado='P' AND 
                                                    Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + $@") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1
                                              FROM CuentaConcepto_TCL Cta, 
                                                   VinculacionDet_TPP CC
                                              WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                    CC.NumVinculacion= L.NumVinculacion AND 
                                                    CC.VinculacionDet= L.VinculacionDet AND 
                                                    Cta.CuentaTipo = 'D' AND 
                                                    (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                    (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                    (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                    (("+ (sConfigCC.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END " : "cc.codcentrocosto") + $@") LIKE cta.codcentrocosto " + Motor.Sql.Concat() + $@"'%'
                                                      OR (cta.codcentrocosto IS NULL)) AND 
                                                      (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@")
                                ";
                        // Parameter 0 is bound as CodEsquemaGrupo, 1 as CodGrupoProcedencia and 2
                        // as CodNomina, each read again from the request XML.
                        Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo", ResultadoParametro(0));
                        Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia", ResultadoParametro(1));
                        Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodNomina", ResultadoParametro(2));

                        // COUNT(1) without GROUP BY yields exactly one row, so the loop stores
                        // that single count as text; a count of 250 produces progress messages
                        // such as "Aplicando Cuentas Debito 3 de 250".
                        using (drDetalleDebito =dcUpdLiqDebito2CentroCosto.ExecuteReader())
                        {
                            while (drDetalleDebito.Read())
                            {
                                dato1 =drDetalleDebito.GetValue(0).ToString();
                            }
                            dcUpdLiqDebito2CentroCosto.Dispose();
                        }
                    }
                    //obtengo los datos de la liquidacion
                    dt = ObtenerDatosDebito();
                    // i numbers the visited rows from 1 for the progress message and advances
                    // whether or not an account is written for the row.
                    int i=0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        i++;
                        //obtengo el numvinculacion vinculacionDet, codconcepto,codnomina,tipoconcepto         
                        object numvinculacion = dr.ItemArray[0];
                        // These positions follow the SELECT list of ObtenerDatosDebito
                        // (numvinculacion, vinculaciondet, codconcepto, codnomina, tipoconcepto);
                        // changing that column order changes what each variable holds.
                        object vinculaciondet = dr.ItemArray[1];
                        object codconcepto = dr.ItemArray[2];
                        object codnomina = dr.ItemArray[3];
                        object tipoconcepto = dr.ItemArray[4];
                        //obtengo los datos de la cuenta debito por cada registro de la liquidacion
                        dti = ObtenerDatosIndividualDebito(numvinculacion, vinculaciondet, codconcepto, codnomina, tipoconcepto, numeroesquema, numeroprocedencia);
                        //Verifico que la cuenta del debito corresponda al centro de costo correcto i.e si es un lista con varias opciones o no                  
                        foreach (DataRow dr2 in dti.Rows)
                        {
                            // A single candidate is taken as is. With several, the first one whose
                            // CODCENTROCOSTO equals CENTROCOSTOREAL wins and ends the loop; if
                            // none is equal, each candidate overwrites sCuenta in turn and the
                            // last one returned stays. Example: for real center "1020", candidates
                            // with centers "10", "1020" and null give the "1020" account; for real
                            // center "1030" only "10" and null qualify, neither equals it, and
                            // since the query has no ORDER BY the database decides which comes
                            // last.
                            sCuenta = ""; 
                            if (dti.Rows.Count == 1)
                            {
                                sCuenta = dr2["CODCUENTA"].ToString();
                            }
                            else if (dr2["CODCENTROCOSTO"].ToString() == dr2["CENTROCOSTOREAL"].ToString())
                            {
                                sCuenta = dr2["CODCUENTA"].ToString();
                                break;
                            }
                            else if (dti.Rows.Count > 1)
                            {
                                sCuenta = dr2["CODCUENTA"].ToString();
                            }
                        }
                        //actualiza solo si la variable sCuenta tiene un valor 
                        if(sCuenta !="")
                        {
                            // The write runs on cnBD2, which is reopened here if it has been
                            // closed since the start of the run.
                            if(cnBD2.State == ConnectionState.Closed) cnBD2.Open();
                            // Writes the chosen account to the liquidation rows that share the
                            // payroll, vinculation, detail, concept and concept type of the
                            // current row.
                            Actualizar(sCuenta, codnomina.ToString(), numvinculacion, vinculaciondet, codconcepto, tipoconcepto);
                        }
                        // Sent for every visited row, including rows that got no account, so the
                        // number in the message counts rows visited rather than rows updated.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Debito " + (i).ToString() + " de " + dato1);
                    }
                    #endregion

                    #region cuentas crédito
                    //si la conexiopn está cerrada la abro
                    if (cnBD.State == ConnectionState.Closed) cnBD.Open();
                    //cuento los registros de crédito antes de aplicar los contables
                    using (IDbCommand dat2 = dcUpdLiqCredito2CentroCosto = Motor.CrearCommand(cnBD))
                    {
                        // Credit version of the count: the same WHERE clause as
                        // ObtenerDatosCredito, differing from the debit count only in CuentaTipo
                        // 'C'; its result feeds dato2.
                        dcUpdLiqCredito2CentroCosto.CommandText = $@"
                                SELECT COUNT(1) 
                                FROM Liquidacion_TCL L
                                WHERE L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(dcUpdLiqCredito2CentroCosto, "CodNomina")) + $@" AND
                                      EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                             FROM EsquemaGrupoDet_TCL DGE,
                                                  GrupoProcedenciaDet_TCL  DGP
                                             WHERE  DGE.CodEsquema = L.CodEsquema AND 
                                                    DGE.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqCredito2CentroCosto, "CodEsquemaGrupo") + $@" AND 
                                                    DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCredito2CentroCosto, "CodGrupoProcedencia") + $@" AND 
                                                    DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                              FROM ProcesoLiquidacion_TCL Lb 
                                              WHERE Lb.CodNomina = l.CodNomina AND 
                                                    Lb.Estado='P' AND 
                                                    Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + $@") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1
                                              FROM CuentaConcepto_TCL Cta, 
                                                   VinculacionDet_TPP CC
                                              WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                    CC.NumVinculacion= L.NumVinculacion AND 
                                                    CC.VinculacionDet= L.VinculacionDet AND 
                                                    Cta.CuentaTipo = 'C' AND 
                                                    (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                    (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                    (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                   (("+(sConfigCC.Equals("S")?"CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END":"cc.codcentrocosto")+") LIKE cta.codcentrocosto"+Motor.Sql.Concat()+$@"'%'
                                                      OR (cta.codcentrocosto IS NULL)) AND 
                                                      (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero=l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@")
                                ";
                        Motor.ValorParam(dcUpdLiqCredito2CentroCosto, "CodEsquemaGrupo", ResultadoParametro(0));
                        Motor.ValorParam(dcUpdLiqCredito2CentroCosto, "CodGrupoProcedencia", ResultadoParametro(1));
                        Motor.ValorParam(dcUpdLiqCredito2CentroCosto, "CodNomina", ResultadoParametro(2));

                        // As on the debit side, the single COUNT row is kept in dato2 as text for
                        // the credit progress messages.
                        using (drDetalleCredito = dcUpdLiqCredito2CentroCosto.ExecuteReader())
                        {
                            while (drDetalleCredito.Read())
                            {
                                dato2 = drDetalleCredito.GetValue(0).ToString();
                            }
                            dcUpdLiqCredito2CentroCosto.Dispose();
                        }
                    }
                    //Obtengo los datos de la liquidacion
                    dt = ObtenerDatosCredito();
                    // j starts again from zero so credit progress is numbered separately from the
                    // debit pass.
                    int j = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        j++;
                        //Obtengo el nummvinculacion vinculacionDet, codconcepto,codnomina,tipoconcepto
                        object numvinculacion = dr.ItemArray[0];
                        // Same column positions as the debit pass, taken from the SELECT list of
                        // ObtenerDatosCredito.
                        object vinculaciondet = dr.ItemArray[1];
                        object codconcepto = dr.ItemArray[2];
                        object codnomina = dr.ItemArray[3];
                        object tipoconcepto = dr.ItemArray[4];
                        //obtengo los datos de la cuenta credito por cada registro de la liquidacion
                        dti = ObtenerDatosIndividualCredito(numvinculacion, vinculaciondet, codconcepto, codnomina, tipoconcepto, numeroesquema, numeroprocedencia);
                        //Verifico que la cuenta del credito corresponda al centro de costo correcto i.e si es un lista con varias opciones o no                  
                        foreach (DataRow dr2 in dti.Rows)
                        {
                            // Same selection rule as the debit side, writing into sCuentac: one
                            // candidate is taken directly, an exact cost-center match wins and
                            // stops the loop, and otherwise the last candidate returned is kept.
                            sCuentac = "";
                            if (dti.Rows.Count == 1)
                            {
                                sCuentac = dr2["CODCUENTA"].ToString();
                            }
                            else if (dr2["CODCENTROCOSTO"].ToString() == dr2["CENTROCOSTOREAL"].ToString())
                            {
                                sCuentac = dr2["CODCUENTA"].ToString();
                                break;
                            }
                            else if (dti.Rows.Count > 1)
                            {
                                sCuentac = dr2["CODCUENTA"].ToString();
                            }
                        }//fin foreach cuentas consultadas
                        //actualiza solo si la variable sCuentac tiene un valor 
                        if (sCuentac != "")
                        {
                            if (cnBD2.State == ConnectionState.Closed) cnBD2.Open();
                            // Writes CtaCredito for the row's five keys through ActualizarCredito
                            // on cnBD2.
                            ActualizarCredito(sCuentac, codnomina.ToString(), numvinculacion, vinculaciondet, codconcepto, tipoconcepto);
                        }                        
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Credito " + (j).ToString() + " de " + dato2);
                    }//fin foreach obtengo los datos iniciales
                    #endregion
                    // Reached only when both passes finish without an exception; otherwise the
                    // catch below records Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");
                }//fin conexion
            }//fin try
            catch (Exception ex)
            {
                // ex.ToString includes the exception type, message and stack trace, all of which
                // become the status message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes whichever connections are still open so that an exception in the middle
                // of a pass does not leave them open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
                if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
            }
        }//fin ejecutar

        /// <summary>
        /// Writes one debit account: builds a new command on cnBD2, filters on the five keys of the
        /// liquidation row, and runs it through Motor.EjecutarNoQueryEnLote. cnBD2 must already be
        /// open, which Ejecutar ensures before each call. The statement text is the same for every
        /// engine; only the parameter placeholders come from Motor.CrearParam. If the keys match
        /// several rows, all of them receive the account.
        /// </summary>
        public void Actualizar(string cuenta, string codnomina, object numvinculacion, object vinculaciondet, object codconcepto, object tipoconcepto)
        {
            using (dcUpdLiqDebito2CuentaConcepto = Motor.CrearCommand(cnBD2))
            {
                dcUpdLiqDebito2CuentaConcepto.CommandText = $@"update liquidacion_tcl  set ctadebito=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "Cuenta") + "" +
                    @" where codnomina=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodNomina") + " and numvinculacion=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion") + " and vinculaciondet=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet") + 
                    @" and codconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto") + " and tipoconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto");
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "Cuenta", cuenta);
                // Concept and concept type go through Convert.ToString, which returns an empty
                // string for null, while the vinculation values are bound as the objects read from
                // the row list.
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodNomina", codnomina.ToString());
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion", numvinculacion);
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet", vinculaciondet);
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto", Convert.ToString(codconcepto));
                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto", Convert.ToString(tipoconcepto));

                Motor.EjecutarNoQueryEnLote(dcUpdLiqDebito2CuentaConcepto);
            }
            dcUpdLiqDebito2CuentaConcepto.Dispose();
        }//fin actualizar

        /// <summary>
        /// Lists the key columns of every payroll row that qualifies for a debit account, on its
        /// own short-lived connection separate from cnBD and cnBD2. Ejecutar reads the result by
        /// column position. The rows are loaded by Motor.CargarDatos into table "CuentasDebito" of
        /// a new DataSet, and the request status is set to "Aplicando Cuentas Contables 2" before
        /// the query runs.
        /// </summary>
        public DataTable ObtenerDatosDebito()
        {
            string sConfigCC = Motor.LeerConfiguracion(6052, "S");
            DataSet ds = new DataSet();
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dcUpdLiqDebito2CentroCosto = Motor.CrearCommand(cn))
                {
                    // A row qualifies when its payroll has a ProcesoLiquidacion_TCL row in state
                    // 'P', its schema is in the requested schema group and its origin in the
                    // origin group, and at least one debit account matches its concept and type,
                    // with schema, area and third party equal or null, a cost center that is a
                    // prefix of the row's effective center or null, and a public flag that is null
                    // or equal to the third party's Publica.
                    dcUpdLiqDebito2CentroCosto.CommandText = $@"
                            SELECT  l.numvinculacion,L.vinculaciondet,l.codconcepto,l.codnomina,l.tipoconcepto 
                            FROM  Liquidacion_TCL L
                            WHERE   L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodNomina")) + $@" AND
                                    EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM EsquemaGrupoDet_TCL DGE,
                                                GrupoProcedenciaDet_TCL  DGP
                                            WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo") + $@" AND 
                                                DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia") + $@" AND 
                                                DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@") AND 
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
                                            WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado = 'P' AND 
                                                Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + $@") AND
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM CuentaConcepto_TCL Cta, 
                                                VinculacionDet_TPP CC
                                            WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet= L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'D' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                (("+(sConfigCC.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END " : "cc.codcentrocosto")+") LIKE cta.codcentrocosto"+Motor.Sql.Concat()+$@"'%' 
                                                    OR (cta.codcentrocosto IS NULL)) AND 
                                                    (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                            FROM Terceros_TCL t
                                                                                            WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@")";
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 2");
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodNomina", ResultadoParametro(2));
                    // The connection is opened only for the load and closed right after it; if the
                    // load throws, the using blocks still dispose the command and connection.
                    cn.Open();
                    daValoracion = Motor.CrearDataAdapter(dcUpdLiqDebito2CentroCosto);
                    Motor.CargarDatos(ds, daValoracion, "CuentasDebito");
                    dcUpdLiqDebito2CentroCosto.Dispose();
                    cn.Close();
                }
            }
            return ds.Tables["CuentasDebito"];
        }//obtenerDatosDebito

        /// <summary>
        /// Returns every debit account that fits one liquidation row, identified by its five keys
        /// plus the requested schema group and origin group. Each result row carries CODCUENTA and
        /// the account's CODCENTROCOSTO next to CENTROCOSTOREAL, the row's effective cost center,
        /// which is what Ejecutar compares when several candidates come back. A new connection is
        /// opened per call, so the debit pass opens one connection for each listed row.
        /// </summary>
        public DataTable ObtenerDatosIndividualDebito(object numvinculacion, object vinculaciondet, object codconcepto, object codnomina, object tipoconcepto, object codesquema, object codprocedencia)
        {
            string sConfigCC = Motor.LeerConfiguracion(6052, "S");

            DataSet ds1 = new DataSet();
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (dcUpdLiqDebito2CuentaConcepto = Motor.CrearCommand(cn))
                {
                    // CENTROCOSTOREAL comes from a scalar subquery on vinculaciondet_tpp by
                    // vinculation and detail; with the configuration value "S" it is the charge
                    // center when present, else the regular center. Because several account rows
                    // can pass the prefix test, a real center "1020" can return accounts with
                    // centers null, "10" and "1020" together. The trailing EXISTS clauses repeat
                    // the payroll-state, group and account filters of the list query.
                    dcUpdLiqDebito2CuentaConcepto.CommandText = $@"SELECT CTA.CODCUENTA,CTA.CODESQUEMA,CTA.CODCONCEPTO,CTA.CODCENTROCOSTO, "+
                        "(SELECT "+(sConfigCC.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END": "codcentrocosto") +" CENTROCOSTOREAL FROM vinculaciondet_tpp "+
                        "WHERE numvinculacion=L.Numvinculacion AND vinculaciondet  =l.vinculaciondet) "+
                        "CENTROCOSTOREAL ,l.TIPOCONCEPTO as TIPOCONCEPTO FROM CuentaConcepto_TCL Cta, "+
                        "VinculacionDet_TPP CC, Liquidacion_tcl L "+
                        "WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto   = Cta.TipoConcepto) "+
                        "AND CC.NumVinculacion= L.NumVinculacion AND CC.VinculacionDet= L.VinculacionDet "+
                        "AND Cta.CuentaTipo   = 'D' AND (Cta.CodEsquema  = L.CodEsquema "+
                        " OR Cta.CodEsquema   IS NULL) "+
                        "AND ((SELECT " + (sConfigCC.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + " CENTROCOSTOREAL FROM vinculaciondet_tpp "+
                        "WHERE numvinculacion=L.Numvinculacion AND vinculaciondet  =l.vinculaciondet) LIKE cta.codcentrocosto "+Motor.Sql.Concat()+
                        " '%' OR cta.codcentrocosto IS NULL ) AND(Cta.CodArea = CC.CodAREA OR Cta.CodArea IS NULL) "+
                        "AND (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) "+
                        " AND (Cta.EsPublica IS NULL OR Cta.EsPublica=( SELECT t.Publica "+
                        " FROM Terceros_TCL t WHERE t.CodTercero=l.CodTercero )) AND L.numvinculacion=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion") + " AND L.vinculaciondet=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet") + " " +
                        "AND l.codconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto") + " AND l.tipoconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto") + " AND L.CODNOMINA = " + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodNomina") +
                        " and Exists (Select 'X' from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=l.CodNomina and Lb.Estado='P' "+
                        "and Lb.CodNomina=" + Motor.NombreParam("CodNomina") + ") "+
                        " and Exists( Select 'X' From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP "+
                        "where DGE.CodEsquema = L.CodEsquema "+
                        "and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia="+ Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodGrupoProcedencia") + " "+
                        "and DGP.CodProcedencia = L.CodProcedencia) "+
                        "and Exists( Select 'X' From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) "+
                        "and CC.NumVinculacion= L.NumVinculacion "+
                        " and CC.VinculacionDet= L.VinculacionDet and Cta.CuentaTipo = 'D' "+
                        "and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) "+
                        "AND (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) "+
                        "and (("+(sConfigCC.Equals("S")?"CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END": "cc.codcentrocosto")+") like cta.codcentrocosto "+Motor.Sql.Concat()+"'%' "+
                        " OR cta.codcentrocosto IS NULL ) "+
                        "And (Cta.EsPublica is NULL Or Cta.EsPublica = (Select t.Publica "+
                        "From Terceros_TCL t "+
                        "Where t.CodTercero=l.CodTercero)))";
                    // The schema group and origin group are bound exactly as Ejecutar passed them;
                    // concept, concept type and payroll are bound as strings.
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion", numvinculacion);
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet", vinculaciondet);
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto", Convert.ToString(codconcepto));
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto", Convert.ToString(tipoconcepto));
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodNomina", codnomina.ToString());
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodEsquemaGrupo", codesquema);
                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodGrupoProcedencia", codprocedencia);
                    // The DataSet is local, so each call returns a table from a new DataSet and
                    // the table previously held in dti is not altered.
                    cn.Open();
                    daValoracion = Motor.CrearDataAdapter(dcUpdLiqDebito2CuentaConcepto);
                    Motor.CargarDatos(ds1, daValoracion, "CuentasDebitoIndividual");
                    dcUpdLiqDebito2CuentaConcepto.Dispose();
                    cn.Close();
                }
            }
            return ds1.Tables["CuentasDebitoIndividual"];
        }//obtenerDatosIndividualDebito

        /// <summary>
        /// Credit counterpart of ObtenerDatosDebito: same key columns and filters with CuentaTipo
        /// 'C', loaded into table "CuentasCredito", and it also sets the "Aplicando Cuentas
        /// Contables 2" status.
        /// </summary>
        public DataTable ObtenerDatosCredito()
        {
            string sConfigCC = Motor.LeerConfiguracion(6052, "S");
            DataSet ds = new DataSet();
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dcUpdLiqDebito2CentroCosto = Motor.CrearCommand(cn))
                {
                    // Same WHERE clause as the credit count in Ejecutar, so the rows listed here
                    // are the ones that count measured.
                    dcUpdLiqDebito2CentroCosto.CommandText = $@"
                            SELECT  l.numvinculacion,L.vinculaciondet,l.codconcepto,l.codnomina,l.tipoconcepto 
                            FROM  Liquidacion_TCL L
                            WHERE   L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodNomina")) + $@" AND
                                    EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM EsquemaGrupoDet_TCL DGE,
                                                GrupoProcedenciaDet_TCL  DGP
                                            WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo") + $@" AND 
                                                DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia") + $@" AND 
                                                DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@") AND 
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
                                            WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado = 'P' AND 
                                                Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + $@") AND
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + $@" 1 
                                            FROM CuentaConcepto_TCL Cta, 
                                                VinculacionDet_TPP CC
                                            WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet= L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'C' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) AND 
                                                (("+(sConfigCC.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END" : "cc.codcentrocosto")+") LIKE cta.codcentrocosto"+Motor.Sql.Concat()+ "'%' " +
                                                    "OR (cta.codcentrocosto IS NULL)) AND " +
                                                "(Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica " +
                                                                                         "FROM Terceros_TCL t " +
                                                                                         "WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + $@")
                            ";
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 2");
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodEsquemaGrupo", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodGrupoProcedencia", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdLiqDebito2CentroCosto, "CodNomina", ResultadoParametro(2));
                    cn.Open();
                    daValoracion = Motor.CrearDataAdapter(dcUpdLiqDebito2CentroCosto);
                    Motor.CargarDatos(ds, daValoracion, "CuentasCredito");
                    dcUpdLiqDebito2CentroCosto.Dispose();
                    cn.Close();
                }
            }
            return ds.Tables["CuentasCredito"];
        }//obtenerDatosCredito

        /// <summary>
        /// Credit counterpart of ObtenerDatosIndividualDebito: returns the 'C' accounts that fit
        /// one liquidation row, with the same CODCUENTA, CODCENTROCOSTO and CENTROCOSTOREAL
        /// columns, loaded into "CuentasCreditoIndividual" on a new connection per call.
        /// </summary>
        public DataTable ObtenerDatosIndividualCredito(object numvinculacionc, object vinculaciondetc, object codconceptoc, object codnominac, object tipoconceptoc, object codesquema, object codprocedencia)
        {
            string sConfigCC = Motor.LeerConfiguracion(6052, "S");
    
            DataSet ds2 = new DataSet();
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dcUpdLiqCredito2CuentaConcepto = Motor.CrearCommand(cn))
                {
                    // Built like the debit lookup; the cost-center rules, the public-flag test and
                    // the EXISTS filters are the same, and only CuentaTipo differs.
                    dcUpdLiqCredito2CuentaConcepto.CommandText = $"SELECT CTA.CODCUENTA,CTA.CODESQUEMA,CTA.CODCONCEPTO,CTA.CODCENTROCOSTO,"+
                        "(SELECT "+(sConfigCC.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto")+" CENTROCOSTOREAL FROM vinculaciondet_tpp "+
                        "WHERE numvinculacion=L.Numvinculacion AND vinculaciondet  =l.vinculaciondet) "+
                        "CENTROCOSTOREAL ,l.TIPOCONCEPTO as TIPOCONCEPTO FROM CuentaConcepto_TCL Cta, "+
                        "VinculacionDet_TPP CC, Liquidacion_tcl L "+
                        "WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto   = Cta.TipoConcepto) "+
                        "AND CC.NumVinculacion= L.NumVinculacion AND CC.VinculacionDet= L.VinculacionDet "+
                        "AND Cta.CuentaTipo   = 'C' AND (Cta.CodEsquema  = L.CodEsquema "+
                        " OR Cta.CodEsquema   IS NULL) "+
                        "AND ((SELECT " + (sConfigCC.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + " CENTROCOSTOREAL FROM vinculaciondet_tpp "+
                        "WHERE numvinculacion=L.Numvinculacion AND vinculaciondet  =l.vinculaciondet) LIKE cta.codcentrocosto " + Motor.Sql.Concat() +
                        " '%' OR cta.codcentrocosto IS NULL ) AND(Cta.CodArea = CC.CodAREA OR Cta.CodArea IS NULL) "+
                        "AND (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) "+
                        " AND (Cta.EsPublica IS NULL OR Cta.EsPublica=( SELECT t.Publica "+
                        " FROM Terceros_TCL t WHERE t.CodTercero=l.CodTercero )) AND L.numvinculacion=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion") + " AND L.vinculaciondet=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet") + " " +
                        "AND l.codconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto") + " AND l.tipoconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto") + " AND L.CODNOMINA=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodNomina") +
                        " and Exists (Select 'X' from ProcesoLiquidacion_TCL Lb where Lb.CodNomina=l.CodNomina and Lb.Estado='P' " +
                        "and Lb.CodNomina="+Motor.NombreParam("CodNomina")+") "+
                        "and Exists( Select 'X' From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP "+
                        "where DGE.CodEsquema = L.CodEsquema "+
                        "and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia="+ Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodGrupoProcedencia") + " "+
                        "and DGP.CodProcedencia = L.CodProcedencia) "+
                        "and Exists( Select 'X' From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) "+
                        "and CC.NumVinculacion= L.NumVinculacion "+
                        " and CC.VinculacionDet= L.VinculacionDet and Cta.CuentaTipo = 'C' "+
                        "and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) "+
                        "AND (Cta.CODTERCERO = L.CODTERCERO or Cta.CODTERCERO is null) "+
                        "and (("+(sConfigCC.Equals("S")?"CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END":"cc.codcentrocosto")+") like cta.codcentrocosto "+Motor.Sql.Concat()+"'%' "+
                        "OR cta.codcentrocosto IS NULL ) "+
                        "And (Cta.EsPublica is NULL Or Cta.EsPublica = (Select t.Publica "+
                        "From Terceros_TCL t "+
                        "Where t.CodTercero=l.CodTercero)))";
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion", numvinculacionc);
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet", vinculaciondetc);
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto", Convert.ToString(codconceptoc));
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto", Convert.ToString(tipoconceptoc));
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodNomina", codnominac.ToString());
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodEsquemaGrupo", codesquema);
                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodGrupoProcedencia", codprocedencia);
                    cn.Open();
                    daValoracion = Motor.CrearDataAdapter(dcUpdLiqCredito2CuentaConcepto);
                    Motor.CargarDatos(ds2, daValoracion, "CuentasCreditoIndividual");
                    dcUpdLiqCredito2CuentaConcepto.Dispose();
                    cn.Close();
                }
            }
            return ds2.Tables["CuentasCreditoIndividual"];
        }//obtenerDatosIndividualCredito

        /// <summary>
        /// Writes one credit account into CtaCredito for the rows with the given five keys, using a
        /// new command on cnBD2 run through Motor.EjecutarNoQueryEnLote; cnBD2 must be open, as
        /// Ejecutar ensures before each call.
        /// </summary>
        public void ActualizarCredito(string cuenta, string codnomina, object numvinculacion, object vinculaciondet, object codconcepto, object tipoconcepto)
        {
            using (dcUpdLiqCredito2CuentaConcepto = Motor.CrearCommand(cnBD2))
            {
                dcUpdLiqCredito2CuentaConcepto.CommandText = $@"update liquidacion_tcl  set ctaCredito=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "Cuenta") + "" +
                    @" where codnomina=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodNomina") + " and numvinculacion=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion") + " and vinculaciondet=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet") +
                    @" and codconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto") + " and tipoconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto");
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "Cuenta", cuenta);
                // Bound the same way as in Actualizar: payroll as a string, the vinculation values
                // as passed, concept and concept type through Convert.ToString.
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodNomina", codnomina.ToString());
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion", numvinculacion);
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet", vinculaciondet);
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto", Convert.ToString(codconcepto));
                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto", Convert.ToString(tipoconcepto));
                Motor.EjecutarNoQueryEnLote(dcUpdLiqCredito2CuentaConcepto);
            }
            dcUpdLiqCredito2CuentaConcepto.Dispose();
        }//fin actualizar

        /// <summary>
        /// Reads request parameter iIndex from sParamXML: it takes the first PeticionReporte
        /// element, its Params child and the Param at that zero-based position, then returns Valor
        /// as a DateTime when TipoDato is "F" and as a string otherwise. The XML is parsed again on
        /// every call. Index 0 is used as the schema group, 1 as the origin group and 2 as the
        /// payroll code.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            object valor;
            decimal iCod;
            string sTipoDato;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            // XmlNodeList's indexer returns null for a position past the end, so a missing
            // PeticionReporte element or too few Param nodes surfaces as a NullReferenceException
            // on the next dereference.
            XmlNode PeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParam = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // decimal.Parse throws FormatException when Cod is not numeric, so a malformed Cod
            // fails the call whatever the TipoDato.
            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // With a null provider ParseExact uses the current culture, and '/' in the pattern
            // stands for that culture's date separator, so a culture whose separator is '-'
            // expects a four-digit year, month and day joined by '-'. Any other TipoDato returns
            // the inner text unchanged as a string.
            if (sTipoDato == "F") valor = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else valor = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return valor;
        }
    }
}//Fin clase AplicarContablesV3
