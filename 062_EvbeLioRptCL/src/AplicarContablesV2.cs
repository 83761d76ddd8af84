/*
 * Assigns debit and credit accounting accounts to one payroll's rows in Liquidacion_TCL, limited
 * to a schema group and a procedencia group taken from a request's parameter XML, and reports
 * progress through PeticionBD status updates. The caller constructs the object, calls Inicializar
 * with the XML and the request code, then calls Ejecutar, which opens its own connection and runs
 * a debit phase followed by a credit phase. Each phase counts the qualifying rows, reads their
 * keys, runs a per-row query for candidate CuentaConcepto_TCL accounts, picks one account in C#,
 * buffers the picks as Detalle objects and only then issues one UPDATE per pick. The constructor
 * also prepares engine-specific bulk UPDATE texts for Oracle and SQL Server. Exceptions in the
 * constructor and in Ejecutar are logged through UtilHG.EventoCatch and written to the request as
 * the Error state.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos through the Inicializar and Ejecutar pair; connections, commands,
    /// parameters and engine-specific SQL fragments all come from Motor, which is handed to BaseBD,
    /// so the same code serves both Oracle and SQL Server.
    /// </summary>
    public class AplicarContablesV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// One pending account assignment: the five key columns of a Liquidacion_TCL row as read
        /// from the data reader, plus the chosen account code. The keys stay typed as object so the
        /// reader's values go back to the UPDATE parameters as read; only CodNomina, CodConcepto
        /// and TipoConcepto are turned into strings there.
        /// </summary>
        class Detalle
        {
            public object NumVinculacion { get; set; }
            public object VinculacionDet { get; set; }
            public object CodConcepto { get; set; }
            public object CodNomina { get; set; }
            public object TipoConcepto { get; set; }

            /// <summary>
            /// Never empty in a stored Detalle, because entries are created only when the selection
            /// loop produced a non-empty account code.
            /// </summary>
            public string Cuenta { get; set; }
        }

        #region variables
        /// <summary>
        /// Created in the constructor for the prepared commands, then replaced in Ejecutar by a
        /// fresh connection inside a using block; the finally block in Ejecutar and DisposeObject
        /// both act on whatever instance the field holds at that moment.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes request status and progress text; Inicializar replaces it with a new instance, so
        /// the constructor's instance only matters for status writes made during construction.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request code that every status change targets; only Inicializar assigns it, so until
        /// then it holds the default value of long.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Bulk UPDATE commands whose text is set per engine in the constructor: dcUpdLiqCuentas
        /// clears both account columns, while dcUpdLiqDebito and dcUpdLiqCredito each fill one
        /// column in a single statement.
        /// </summary>
        private IDbCommand dcUpdLiqCuentas;
        private IDbCommand dcUpdLiqDebito;
        private IDbCommand dcUpdLiqDebito2CentroCosto;
        /// <summary>
        /// Per-row candidate query for debit accounts; Ejecutar rebuilds its text and parameters
        /// for every liquidation row it reads.
        /// </summary>
        private IDbCommand dcUpdLiqDebito2CuentaConcepto;
        /// <summary>
        /// Per-pick UPDATE of ctadebito; Ejecutar creates it again on the run's connection and
        /// rebuilds it for each Detalle.
        /// </summary>
        private IDbCommand dcUpdLiqDebito2CuentaConcepto2;
        private IDbCommand dcUpdLiqCredito;
        private IDbCommand dcUpdLiqCredito2CentroCosto;
        /// <summary>
        /// Credit counterparts of the two per-row debit commands above, used the same way with
        /// CuentaTipo 'C' and the ctacredito column.
        /// </summary>
        private IDbCommand dcUpdLiqCredito2CuentaConcepto;
        private IDbCommand dcUpdLiqCredito2CuentaConcepto2;
        /// <summary>
        /// Holds at most one temporary table at a time (CuentaConcepto or CuentaConceptoCredito);
        /// the table is added before each per-row load and removed right after, because
        /// DataSet.Tables.Add throws DuplicateNameException when a table with that name is already
        /// present.
        /// </summary>
        private DataSet ds = new DataSet();
        private DataTable dt = new DataTable();

        /// <summary>
        /// Reader over the debit phase's liquidation keys; the loop reads through this field even
        /// though the using statement also names the same reader dr.
        /// </summary>
        private IDataReader drDetalleDebito;
        private IDataReader drDetalleCredito;
        /// <summary>
        /// Account picked for the current row in the debit loop (sCuenta) and the credit loop
        /// (sCuentac); each is reset before every row, so an empty value means no candidate
        /// produced an account.
        /// </summary>
        string sCuenta = "";
        string sCuentac = "";

        /// <summary>
        /// Request parameter document stored by Inicializar and parsed again by ResultadoParametro
        /// on every call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Creates the connection and the commands and, by engine type, the bulk UPDATE texts;
        /// nothing is opened or executed here. Exceptions are logged and turned into an Error
        /// status rather than rethrown, so the caller still receives an object when preparation
        /// failed.
        /// </summary>
        public AplicarContablesV2(Motor MotorBD) : base(MotorBD)
        {
            try
            {
                cnBD = Motor.CrearConnection();
                bdPeticion = new PeticionBD(Motor);
                dcUpdLiqCuentas = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito2CentroCosto = Motor.CrearCommand(cnBD);
                dcUpdLiqDebito2CuentaConcepto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CentroCosto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CuentaConcepto = Motor.CrearCommand(cnBD);
                dcUpdLiqCredito2CuentaConcepto2 = Motor.CrearCommand(cnBD);

                // Only Oracle and SqlServer receive SQL text; any other engine leaves the commands
                // without text and records an Error status. Inicializar has not run yet at this
                // point, so status writes from here go to CodPeticion's default value.
                switch (Motor.Certificado.TipoBD)
                {
                    case EnumTipoBD.Oracle:
                        // Clears CtaDebito and CtaCredito on the payroll's rows whose schema
                        // belongs to the CodEsquemaGrupo group, whose procedencia belongs to the
                        // CodGrupoProcedencia group, and whose payroll has a
                        // ProcesoLiquidacion_TCL row in state P or E. ROWNUM = 1 inside each
                        // EXISTS stops the subquery at its first match. The last EXISTS refers to
                        // the CodNomina placeholder through NombreParam instead of calling
                        // CrearParam a second time.
                        dcUpdLiqCuentas.CommandText =
                            @"
                            UPDATE Liquidacion_TCL L
							SET L.CtaDebito = null, 
                                L.CtaCredito = null
							WHERE   L.CODNOMINA = TO_CHAR("
                                + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina")
                                + @") AND
                                    EXISTS (SELECT 1 
                                            FROM EsquemaGrupoDet_TCL DGE
							                WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                  DGE.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo")
                                                  + @" AND
                                                  ROWNUM = 1) AND 
                                    EXISTS (SELECT 1 
                                            FROM GrupoProcedenciaDet_TCL  DGP
							                WHERE DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia")
                                                  + @" AND
							                      DGP.CodProcedencia = L.CodProcedencia AND
                                                  ROWNUM = 1) AND 
                                    EXISTS (SELECT 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
							                WHERE Lb.CodNomina = l.CodNomina AND 
                                                  Lb.Estado IN ('P','E') AND 
                                                  Lb.CodNomina= TO_CHAR(" + Motor.NombreParam("CodNomina") + @") AND
                                                  ROWNUM = 1)";
                        // IDbCommand.CommandTimeout is in seconds, so each bulk statement may run
                        // up to 1000 s, about 16.7 minutes, before the provider aborts it.
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // Sets CtaDebito from the CuentaTipo 'D' account that meets all of these:
                        // its concept and concept type equal the row's; its schema is the row's or
                        // null; its area is the vinculación detail's or null; its EsPublica is
                        // null or equals the third party's Publica; and its cost center is a
                        // prefix of the row's codcentrocosto, or null. The outer EXISTS blocks
                        // leave rows outside the payroll, schema group, procedencia group and P/E
                        // states untouched, and the last EXISTS compares the vinculación's
                        // encargo-or-regular cost center by equality. Because SET uses a scalar
                        // subquery, Oracle raises an error when more than one account fits a row.
                        dcUpdLiqDebito.CommandText =
                            @"
                            UPDATE Liquidacion_TCL L
							SET L.CtaDebito =  (SELECT Cta.CodCuenta
							                    FROM CuentaConcepto_TCL Cta,
							                         VinculacionDet_TPP CC
							                    WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                      CC.NumVinculacion= L.NumVinculacion AND 
                                                      CC.VinculacionDet= L.VinculacionDet AND 
                                                      Cta.CuentaTipo = 'D' AND 
                                                      (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                      (l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%' OR cta.codcentrocosto IS NULL ) AND 
                                                      (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                      (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
							                                                                     FROM Terceros_TCL t
							                                                                     WHERE t.CodTercero = l.CodTercero)))
							WHERE L.CODNOMINA = TO_CHAR(" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + @") AND
							      EXISTS (SELECT 1 
                                          FROM ProcesoLiquidacion_TCL Lb 
							              WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado IN ('P','E') AND 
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
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                ((cta.codcentrocosto = CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END) OR (cta.codcentrocosto IS NULL)
                                         ) AND 
                                  (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
							                                                 FROM Terceros_TCL t
							                                                 WHERE t.CodTercero=l.CodTercero)))";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        // Credit counterpart of the debit statement: the same filters with
                        // CuentaTipo 'C', writing CtaCredito. The prefix rule works the same way:
                        // an account cost center '10' becomes the pattern '10%' through
                        // Motor.Sql.Concat, so it matches a row cost center '1020' but not '2010',
                        // and a null account cost center matches every row.
                        dcUpdLiqCredito.CommandText =
                            @"
                            UPDATE Liquidacion_TCL L
							SET L.CtaCredito = (SELECT cta.CodCuenta
							                    FROM CuentaConcepto_TCL Cta,
							                         VinculacionDet_TPP CC
							                    WHERE (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) AND 
                                                      CC.NumVinculacion = L.NumVinculacion AND 
                                                      CC.VinculacionDet = L.VinculacionDet AND 
                                                      Cta.CuentaTipo = 'C' AND 
                                                      (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                      (l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%' OR cta.codcentrocosto IS NULL) AND 
                                                      (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                      (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
							                                                                     FROM Terceros_TCL t
							                                                                     WHERE t.CodTercero=l.CodTercero)))
							WHERE L.CODNOMINA = TO_CHAR(" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + @") AND
							      EXISTS (SELECT 1 
                                          FROM ProcesoLiquidacion_TCL Lb 
							              WHERE Lb.CodNomina=l.CodNomina AND 
                                                Lb.Estado IN ('P','E') AND 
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
                                                ((cta.codcentrocosto = CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END ) OR (cta.codcentrocosto IS NULL)
                                         ) AND 
                                  (Cta.EsPublica is NULL Or Cta.EsPublica = (SELECT t.Publica
							                                                 FROM Terceros_TCL t
							                                                 WHERE t.CodTercero=l.CodTercero)))";
                        dcUpdLiqCredito.CommandTimeout = 1000;
                        break;

                    // SQL Server texts use TOP 1 where Oracle uses ROWNUM, and they fill the
                    // account columns with UPDATE ... FROM joins instead of correlated SET
                    // subqueries.
                    case EnumTipoBD.SqlServer:
                        // Same clearing as the Oracle text, except that the schema-group and
                        // procedencia-group checks are merged into one EXISTS over both tables,
                        // and CodNomina is compared without a TO_CHAR wrapper.
                        dcUpdLiqCuentas.CommandText = @" Update liquidacion_tcl Set CtaDebito = null, CtaCredito = null where Exists(Select TOP 1 1 From EsquemaGrupoDet_TCL DGE,GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema=liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCuentas, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuentas, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia) and Exists (Select TOP 1 1 from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCuentas, "CodNomina") + ")";
                        dcUpdLiqCuentas.CommandTimeout = 1000;

                        // With UPDATE ... FROM, every matching CuentaConcepto_TCL and
                        // VinculacionDet_TPP combination joins to the liquidation row; when
                        // several combinations match, SQL Server applies one of them without
                        // raising an error, unlike the Oracle scalar subquery.
                        dcUpdLiqDebito.CommandText =
                            @" Update liquidacion_tcl set CtaDebito=Cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where liquidacion_tcl.CodConcepto=Cta.CodConcepto and liquidacion_tcl.TipoConcepto=Cta.TipoConcepto and CC.NumVinculacion= liquidacion_tcl.NumVinculacion and CC.VinculacionDet= liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'D' and (Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) AND (   l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%'        OR cta.codcentrocosto IS NULL ) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=liquidacion_tcl.CodTercero)) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqDebito, "CodNomina") + ") and Exists( Select * From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqDebito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqDebito.CommandTimeout = 1000;

                        // Credit version of the join update above, filtering on CuentaTipo 'C' and
                        // writing CtaCredito.
                        dcUpdLiqCredito.CommandText =
                            @" Update liquidacion_tcl set liquidacion_tcl.CtaCredito=cta.CodCuenta From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC where liquidacion_tcl.CodConcepto = Cta.CodConcepto and liquidacion_tcl.TipoConcepto = Cta.TipoConcepto and CC.NumVinculacion = liquidacion_tcl.NumVinculacion and CC.VinculacionDet = liquidacion_tcl.VinculacionDet and Cta.CuentaTipo = 'C' and (Cta.CodEsquema = liquidacion_tcl.CodEsquema or Cta.CodEsquema is null) AND (   l.codcentrocosto LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @" '%'        OR cta.codcentrocosto IS NULL ) and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) And (Cta.EsPublica is NULL Or Cta.EsPublica = (  Select t.Publica  From Terceros_TCL t  Where t.CodTercero=liquidacion_tcl.CodTercero)) and Exists (Select * from ProcesoLiquidacion_TCL Lb  where Lb.CodNomina=liquidacion_tcl.CodNomina and Lb.Estado IN ('P','E') and Lb.CodNomina=" + Motor.CrearParam(dcUpdLiqCredito, "CodNomina") + ") and Exists( Select	* From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL  DGP where DGE.CodEsquema = liquidacion_tcl.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia =" + Motor.CrearParam(dcUpdLiqCredito, "CodGrupoProcedencia") + " and DGP.CodProcedencia = liquidacion_tcl.CodProcedencia)";
                        dcUpdLiqCredito.CommandTimeout = 1000;
                        break;

                    default:
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, "El motor de BD no ha sido implementado. Consulte con su proveedor de aplicativo");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Construction failures are logged and recorded as an Error status with the full
                // exception text, and the exception is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Follows the dispose(bool) pattern. When disposing is true it disposes the connection and
        /// the three bulk commands; in both cases it then clears those four references.
        /// </summary>
        public void DisposeObject (bool disposing)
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
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Must run before Ejecutar: it stores the parameter XML that ResultadoParametro parses and
        /// the request code that every status change uses, then creates a fresh PeticionBD and
        /// marks the request as in process. Unlike the constructor and Ejecutar, it has no catch,
        /// so an exception from PeticionBD reaches the caller.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando.");
        }
        #endregion

        #region Ejecutar Generacion de Archivo.
        /// <summary>
        /// Overload whose single object parameter fits callbacks such as WaitCallback or
        /// ParameterizedThreadStart; the argument is ignored and all the work is done by
        /// Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the debit phase and then the credit phase on one connection and ends in Terminado,
        /// or in Error if anything throws. Each phase reads all of its candidate rows before it
        /// writes any update. Rows for which no account is chosen get no UPDATE, so their CtaDebito
        /// or CtaCredito keep whatever value they already had.
        /// </summary>
        public void Ejecutar()
        {
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Row totals from the two COUNT queries, kept as text only for the progress messages.
            string strTotalCtaD = "";
            string strTotalCtaC = "";
            try
            {
                // This new connection replaces the one made in the constructor; the using block
                // disposes it when it ends, including on an exception, before the finally block
                // runs.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Parameter 0 of the request XML is the schema group and parameter 1 the
                    // procedencia group. Both are read once here for the per-row queries, while
                    // the count and key queries below read them again, along with parameter 2, the
                    // payroll code, straight from the XML.
                    var CodEsquemaGrupo = ResultadoParametro(0);
                    var CodGrupoCla = ResultadoParametro(1);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 2");


                    // Configuration value read under key 6052, with "S" passed as the second
                    // argument. When it equals "S", cost-center matching uses
                    // codcentrocostoencargo when that column is not null and codcentrocosto
                    // otherwise; any other value makes every query below use codcentrocosto alone.
                    string ctaconcepto = Motor.LeerConfiguracion(6052, "S");
                    // The per-pick UPDATE commands are created here on the run's connection; only
                    // their text and parameter values change from one Detalle to the next.
                    dcUpdLiqDebito2CuentaConcepto2 = Motor.CrearCommand(cnBD);
                    dcUpdLiqCredito2CuentaConcepto2 = Motor.CrearCommand(cnBD);
                        // Debit phase: cmdCargarCalendario counts the qualifying rows for the
                        // progress total, cmd reads their keys, and the per-row query supplies
                        // candidate accounts for each key.
                        using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                        {
                            using (IDbCommand cmdCargarCalendario = Motor.CrearCommand(cnBD))
                            {
                                // Counts the payroll's rows that pass the same filters as the key
                                // query below: schema group together with procedencia group, a P
                                // or E process state, and at least one 'D' account whose concept,
                                // type, schema, area, cost-center prefix and EsPublica fit. TOP 1
                                // is spliced in for SQL Server and ROWNUM = 1 for Oracle, and only
                                // inside EXISTS, where one row decides the result. Keeping this
                                // text in step with the key query keeps the 'i of total' progress
                                // figures consistent.
                                cmdCargarCalendario.CommandText = @"
                                SELECT COUNT(1) 
                                FROM Liquidacion_TCL L
                                WHERE L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(cmdCargarCalendario, "CodNomina")) + @" AND
                                      EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                             FROM EsquemaGrupoDet_TCL DGE,
                                                  GrupoProcedenciaDet_TCL  DGP
                                             WHERE  DGE.CodEsquema = L.CodEsquema AND 
                                                    DGE.CodEsquemaGrupo = " + Motor.CrearParam(cmdCargarCalendario, "CodEsquemaGrupo") + @" AND 
                                                    DGP.CodGrupoProcedencia = " + Motor.CrearParam(cmdCargarCalendario, "CodGrupoProcedencia") + @" AND 
                                                    DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                              FROM ProcesoLiquidacion_TCL Lb 
                                              WHERE Lb.CodNomina = l.CodNomina AND 
                                                    Lb.Estado IN ('P','E') AND 
                                                    Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + @") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1
                                              FROM CuentaConcepto_TCL Cta, 
                                                   VinculacionDet_TPP CC
                                              WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                    CC.NumVinculacion= L.NumVinculacion AND 
                                                    CC.VinculacionDet= L.VinculacionDet AND 
                                                    Cta.CuentaTipo = 'D' AND 
                                                    (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                    (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                    ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END " : "cc.codcentrocosto") + @") LIKE cta.codcentrocosto " + Motor.Sql.Concat() + @"'%'
                                                      OR (cta.codcentrocosto IS NULL)) AND 
                                                      (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @")
                                ";
                                // Values are bound after CrearParam added the parameters while the
                                // text was being built; they are set by name, so their order here
                                // does not matter.
                                Motor.ValorParam(cmdCargarCalendario, "CodEsquemaGrupo", ResultadoParametro(0));
                                Motor.ValorParam(cmdCargarCalendario, "CodGrupoProcedencia", ResultadoParametro(1));
                                Motor.ValorParam(cmdCargarCalendario, "CodNomina", ResultadoParametro(2));

                                using (IDataReader drCargarCalendario = cmdCargarCalendario.ExecuteReader())
                                {
                                    // COUNT(1) returns exactly one row, so the loop runs once and
                                    // leaves the total as text, for example "1200".
                                    while (drCargarCalendario.Read())
                                    {
                                        strTotalCtaD = drCargarCalendario.GetValue(0).ToString();
                                    }
                                }
                            }

                            // Reads only the five key columns of each qualifying row. The cost
                            // center tested against the account's prefix is the vinculación's,
                            // with the encargo value first when ctaconcepto is "S". Payroll rows
                            // that fail any EXISTS are never read and so are never updated in this
                            // phase.
                            cmd.CommandText = @"
                            SELECT  l.numvinculacion,L.vinculaciondet,l.codconcepto,l.codnomina,l.tipoconcepto 
                            FROM  Liquidacion_TCL L
                            WHERE   L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(cmd, "CodNomina")) + @" AND
                                    EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM EsquemaGrupoDet_TCL DGE,
                                                GrupoProcedenciaDet_TCL  DGP
                                            WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "CodEsquemaGrupo") + @" AND 
                                                DGP.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "CodGrupoProcedencia") + @" AND 
                                                DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") AND 
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
                                            WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado IN ('P','E') AND 
                                                Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + @") AND
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM CuentaConcepto_TCL Cta, 
                                                VinculacionDet_TPP CC
                                            WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet= L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'D' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END " : "cc.codcentrocosto") + @") LIKE cta.codcentrocosto" + Motor.Sql.Concat() + @"'%' 
                                                    OR (cta.codcentrocosto IS NULL)) AND 
                                                    (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                            FROM Terceros_TCL t
                                                                                            WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @")
                            ";

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 2");
                            Motor.ValorParam(cmd, "CodEsquemaGrupo", ResultadoParametro(0));
                            Motor.ValorParam(cmd, "CodGrupoProcedencia", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(2));
                            // Gives the key query the same 1000-second limit as the bulk
                            // statements.
                            cmd.CommandTimeout = 1000;

                            // Picks are buffered here and written only after the reader is
                            // finished, so no UPDATE on Liquidacion_TCL runs while this SELECT
                            // over the same table is still being read.
                            var lDetalle = new List<Detalle>();

                            // dr and the drDetalleDebito field refer to the same reader; the using
                            // statement disposes it even if a per-row step throws.
                            using (IDataReader dr = drDetalleDebito = cmd.ExecuteReader())
                            {
                                while (drDetalleDebito.Read())
                                {
                                    // Values are kept exactly as the reader returns them, DBNull
                                    // included, and are reused both as parameters of the per-row
                                    // query and in the Detalle that later drives the UPDATE.
                                    var NumVinculacion = drDetalleDebito["numvinculacion"];
                                    var VinculacionDet = drDetalleDebito["vinculaciondet"];
                                    var CodConcepto = drDetalleDebito["codconcepto"];
                                    var CodNomina = drDetalleDebito["codnomina"];
                                    var TipoConcepto = drDetalleDebito["tipoconcepto"];

                                    // Rebuilt from scratch for every key row: Parameters.Clear
                                    // drops the previous row's parameters so each rebuild holds
                                    // only this row's. The query returns every 'D' account that
                                    // fits this exact row, with CENTROCOSTOREAL giving the
                                    // vinculación's effective cost center (encargo first when
                                    // ctaconcepto is "S") so the loop below can prefer an exact
                                    // cost-center match over a prefix match. The payroll code is
                                    // placed into the text through Motor.Sql.Cadena from the row's
                                    // own value instead of being bound as a parameter.
                                    dcUpdLiqDebito2CuentaConcepto.Parameters.Clear();
                                    dcUpdLiqDebito2CuentaConcepto.CommandText = "SELECT "
                                            + "CTA.CODCUENTA                                                                                            ,"
                                            + "CTA.CODESQUEMA                                                                                           ,"
                                            + "CTA.CODCONCEPTO                                                                                          ,"
                                            + "CTA.CODCENTROCOSTO                                                                                       ,"
                                            + "(SELECT " + (ctaconcepto.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + " "
                                            + "CENTROCOSTOREAL "
                                            + "FROM vinculaciondet_tpp " +
                                                       @" WHERE numvinculacion=L.Numvinculacion
                                                       AND vinculaciondet  =l.vinculaciondet)  CENTROCOSTOREAL " +
                                            @",
                                                           l.TIPOCONCEPTO 
                                                           as 
                                                           TIPOCONCEPTO 
                                                        FROM CuentaConcepto_TCL Cta, 
                                                           VinculacionDet_TPP CC,
                                                           Liquidacion_tcl L 
                                                        WHERE (L.CodConcepto   = Cta.CodConcepto 
                                                        AND L.TipoConcepto     = Cta.TipoConcepto) 
                                                        AND CC.NumVinculacion  = L.NumVinculacion 
                                                        AND CC.VinculacionDet  = L.VinculacionDet 
                                                        AND Cta.CuentaTipo     = 'D' 
                                                        AND (Cta.CodEsquema    = L.CodEsquema 
                                                        OR Cta.CodEsquema     IS NULL) 
                                                        AND ((SELECT " + (ctaconcepto.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + @" 
                                                        CENTROCOSTOREAL FROM vinculaciondet_tpp 
                                                        WHERE numvinculacion=L.Numvinculacion 
                                                        AND vinculaciondet  =l.vinculaciondet) 
                                                        LIKE cta.codcentrocosto  " + Motor.Sql.Concat() + " '%'" +
                                                  "        OR cta.codcentrocosto IS NULL ) " +
                                            "AND(Cta.CodArea   = CC.CodAREA OR Cta.CodArea IS NULL) " +
                                           @"AND (Cta.EsPublica IS NULL 
                                                           OR Cta.EsPublica=( 
                                                               SELECT t.Publica  
                                                               FROM Terceros_TCL t 
                                                              WHERE t.CodTercero=l.CodTercero ))
                                                              AND L.numvinculacion=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion") + " AND L.vinculaciondet=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet") + "         " +
                                            "AND l.codconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto") + " AND l.tipoconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto") + " " +
                                            "AND L.CODNOMINA = " + Motor.Sql.Cadena(CodNomina.ToString()) + " " +
                                            @"and Exists (Select 'X' 
                                                          from ProcesoLiquidacion_TCL Lb 
                                                          where Lb.CodNomina=l.CodNomina 
                                                          and Lb.Estado IN ('P','E') 
                                                          and Lb.CodNomina=" + Motor.Sql.Cadena(CodNomina.ToString()) + @") " +
                                            "and Exists( " +
                                            "Select 'X' " +
                                            "From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto, "CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) " +
                                            @"and Exists( 
                                                           Select 'X' 
                                                           From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC 
                                                           where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) 
                                                           and CC.NumVinculacion= L.NumVinculacion 
                                                           and CC.VinculacionDet= L.VinculacionDet 
                                                           and Cta.CuentaTipo = 'D' 
                                                           and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) 
                                                           and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) 
                                                           and ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END" : "cc.codcentrocosto") + @") 
                                                            like cta.codcentrocosto  " + Motor.Sql.Concat() + @"'%' 
                                                            OR cta.codcentrocosto IS NULL) 
                                                           And (Cta.EsPublica is NULL 
                                                           Or Cta.EsPublica = (Select t.Publica 
                                                           From Terceros_TCL t 
                                                           Where t.CodTercero=l.CodTercero)))";
                                    // CodEsquemaGrupo and CodGrupoCla come from request parameters
                                    // 0 and 1 read at the start of Ejecutar, not from the current
                                    // row.
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "NumVinculacion", NumVinculacion);
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "VinculacionDet", VinculacionDet);
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodConcepto", CodConcepto);
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "TipoConcepto", TipoConcepto);
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodEsquemaGrupo", CodEsquemaGrupo);
                                    Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto, "CodGrupoProcedencia", CodGrupoCla);

                                    // Adds the empty table under a fixed name; the Remove call
                                    // after the selection loop must run before the next row, or
                                    // this Add would meet a duplicate name.
                                    ds.Tables.Add("CuentaConcepto");

                                    // Loads the candidate accounts for this one liquidation row
                                    // into the fresh table.
                                    Motor.CargarDatos(ds.Tables["CuentaConcepto"], dcUpdLiqDebito2CuentaConcepto, false);


                                    // Chooses one account. With a single candidate, that one is
                                    // used; with several, the first whose CODCENTROCOSTO equals
                                    // CENTROCOSTOREAL wins and ends the loop, otherwise the last
                                    // candidate read is kept. Example: candidates A with '10' and
                                    // B with '1020' for a real cost center '1020' give B by exact
                                    // match; A with '10' and B with null for '1025' have no exact
                                    // match, so B, the last one, is kept. DBNull.ToString returns
                                    // an empty string, so a null CODCENTROCOSTO equals a null
                                    // CENTROCOSTOREAL.
                                    sCuenta = "";
                                    foreach (DataRow row in ds.Tables["CuentaConcepto"].Rows)
                                    {
                                        if (ds.Tables["CuentaConcepto"].Rows.Count == 1)
                                        {
                                            sCuenta = row["CODCUENTA"].ToString();
                                        }
                                        else
                                        {
                                            if (row["CODCENTROCOSTO"].ToString() == row["CENTROCOSTOREAL"].ToString())
                                            {
                                                sCuenta = row["CODCUENTA"].ToString();
                                                break;
                                            }
                                            else if (ds.Tables["CuentaConcepto"].Rows.Count > 1)
                                            {
                                                sCuenta = row["CODCUENTA"].ToString();
                                            }
                                        }
                                    }

                                    // Removing the table here lets the next row add a table with
                                    // the same name.
                                    ds.Tables.Remove("CuentaConcepto");

                                    // No candidates, or a chosen candidate whose CODCUENTA is null
                                    // or empty, leaves sCuenta empty, and the row is left out of
                                    // the updates.
                                    if (sCuenta != "")
                                    {
                                        lDetalle.Add(new Detalle() { NumVinculacion = NumVinculacion, VinculacionDet = VinculacionDet, CodConcepto = CodConcepto, CodNomina = CodNomina, TipoConcepto = TipoConcepto, Cuenta = sCuenta });
                                    }
                                }
                            }
                            drDetalleDebito.Close();

                            // Counts updates issued so far, only for the progress messages.
                            int i = 0;
                            foreach (Detalle detalle in lDetalle)
                            {
                                i++;
                                dcUpdLiqDebito2CuentaConcepto2.Parameters.Clear();
                                // Targets the row by payroll, vinculación, vinculación detail,
                                // concept and concept type, the five keys the reader returned; if
                                // those keys are shared by several rows in Liquidacion_TCL, every
                                // one of them receives the same account.
                                dcUpdLiqDebito2CuentaConcepto2.CommandText = "update liquidacion_tcl " +
                                                                            " set ctadebito=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "Cuenta") +
                                                                            " where codnomina= " + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "CodNomina") +
                                                                            " and numvinculacion=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "NumVinculacion") +
                                                                            " and vinculaciondet=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "VinculacionDet") +
                                                                            " and codconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "CodConcepto") +
                                                                            " and tipoconcepto=" + Motor.CrearParam(dcUpdLiqDebito2CuentaConcepto2, "TipoConcepto");
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "Cuenta", detalle.Cuenta);
                                // CodNomina, CodConcepto and TipoConcepto are bound as strings,
                                // while the two vinculación keys keep the reader's type.
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "CodNomina", detalle.CodNomina.ToString());
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "NumVinculacion", detalle.NumVinculacion);
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "VinculacionDet", detalle.VinculacionDet);
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "CodConcepto", detalle.CodConcepto.ToString());
                                Motor.ValorParam(dcUpdLiqDebito2CuentaConcepto2, "TipoConcepto", detalle.TipoConcepto.ToString());
                                // Called once per Detalle with the command's current text and
                                // values.
                                Motor.EjecutarNoQueryEnLote(dcUpdLiqDebito2CuentaConcepto2);

                                // Reports on the first update and on every 500th. With 1200 picks
                                // and a counted total of 1250, the messages read "1 of 1250", "500
                                // of 1250" and "1000 of 1250". The total counts qualifying rows,
                                // so it exceeds the number of updates when some rows received no
                                // account.
                                if (i == 1 || (i % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Debito " + i + " de " + strTotalCtaD);
                            }

                            // Drops the debit picks before the credit phase builds its own list.
                            lDetalle.Clear();
                            lDetalle = null;
                        }
                        // Makes sure the connection is open before the credit phase creates and
                        // runs its commands.
                        if (cnBD.State == ConnectionState.Closed)
                            cnBD.Open();
                        // Credit phase: the same three steps as the debit phase, with CuentaTipo
                        // 'C', the CuentaConceptoCredito table, sCuentac and the ctacredito
                        // column.
                        using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                        {
                            using (IDbCommand cmdCargarCalendario = Motor.CrearCommand(cnBD))
                            {
                                // Same count as in the debit phase, but requiring a fitting 'C'
                                // account; the result goes to strTotalCtaC.
                                cmdCargarCalendario.CommandText = @"
                                SELECT COUNT(1) 
                                FROM Liquidacion_TCL L
                                WHERE L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(cmdCargarCalendario, "CodNomina")) + @" AND
                                      EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                             FROM EsquemaGrupoDet_TCL DGE,
                                                  GrupoProcedenciaDet_TCL  DGP
                                             WHERE  DGE.CodEsquema = L.CodEsquema AND 
                                                    DGE.CodEsquemaGrupo = " + Motor.CrearParam(cmdCargarCalendario, "CodEsquemaGrupo") + @" AND 
                                                    DGP.CodGrupoProcedencia = " + Motor.CrearParam(cmdCargarCalendario, "CodGrupoProcedencia") + @" AND 
                                                    DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                              FROM ProcesoLiquidacion_TCL Lb 
                                              WHERE Lb.CodNomina = l.CodNomina AND 
                                                    Lb.Estado IN ('P','E') AND 
                                                    Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + @") AND 
                                      EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1
                                              FROM CuentaConcepto_TCL Cta, 
                                                   VinculacionDet_TPP CC
                                              WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                    CC.NumVinculacion= L.NumVinculacion AND 
                                                    CC.VinculacionDet= L.VinculacionDet AND 
                                                    Cta.CuentaTipo = 'C' AND 
                                                    (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                    (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                    ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END" : "cc.codcentrocosto") + @") LIKE cta.codcentrocosto" + Motor.Sql.Concat() + @"'%'
                                                      OR (cta.codcentrocosto IS NULL)) AND 
                                                      (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                                 FROM Terceros_TCL t
                                                                                                 WHERE t.CodTercero=l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @")
                                ";
                                Motor.ValorParam(cmdCargarCalendario, "CodEsquemaGrupo", ResultadoParametro(0));
                                Motor.ValorParam(cmdCargarCalendario, "CodGrupoProcedencia", ResultadoParametro(1));
                                Motor.ValorParam(cmdCargarCalendario, "CodNomina", ResultadoParametro(2));

                                using (IDataReader drCargarCalendario = cmdCargarCalendario.ExecuteReader())
                                {
                                    while (drCargarCalendario.Read())
                                    {
                                        strTotalCtaC = drCargarCalendario.GetValue(0).ToString();
                                    }
                                }
                            }

                            // Reads the keys of rows that have at least one fitting 'C' account. A
                            // row can qualify in one phase and not the other, so this run may give
                            // it only a debit account or only a credit account.
                            cmd.CommandText = @"
                            SELECT  l.numvinculacion,L.vinculaciondet,l.codconcepto,l.codnomina,l.tipoconcepto 
                            FROM  Liquidacion_TCL L
                            WHERE   L.CODNOMINA = " + Motor.Sql.ConvChar(Motor.CrearParam(cmd, "CodNomina")) + @" AND
                                    EXISTS(SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM EsquemaGrupoDet_TCL DGE,
                                                GrupoProcedenciaDet_TCL  DGP
                                            WHERE DGE.CodEsquema = L.CodEsquema AND 
                                                DGE.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "CodEsquemaGrupo") + @" AND 
                                                DGP.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "CodGrupoProcedencia") + @" AND 
                                                DGP.CodProcedencia = L.CodProcedencia " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @") AND 
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM ProcesoLiquidacion_TCL Lb 
                                            WHERE Lb.CodNomina = l.CodNomina AND 
                                                Lb.Estado IN ('P','E') AND 
                                                Lb.CodNomina = " + Motor.Sql.ConvChar(Motor.NombreParam("CodNomina")) + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? " AND ROWNUM = 1" : string.Empty) + @") AND
                                    EXISTS (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.SqlServer ? "TOP 1" : string.Empty) + @" 1 
                                            FROM CuentaConcepto_TCL Cta, 
                                                VinculacionDet_TPP CC
                                            WHERE (L.CodConcepto = Cta.CodConcepto AND L.TipoConcepto = Cta.TipoConcepto) AND 
                                                CC.NumVinculacion = L.NumVinculacion AND 
                                                CC.VinculacionDet= L.VinculacionDet AND 
                                                Cta.CuentaTipo = 'C' AND 
                                                (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) AND 
                                                (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) AND 
                                                ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END" : "cc.codcentrocosto") + @") LIKE cta.codcentrocosto" + Motor.Sql.Concat() + @"'%' 
                                                    OR (cta.codcentrocosto IS NULL)) AND 
                                                    (Cta.EsPublica IS NULL OR Cta.EsPublica = (SELECT t.Publica 
                                                                                            FROM Terceros_TCL t
                                                                                            WHERE t.CodTercero = l.CodTercero)) " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @")
                            ";
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Contables 2");
                            Motor.ValorParam(cmd, "CodEsquemaGrupo", ResultadoParametro(0));
                            Motor.ValorParam(cmd, "CodGrupoProcedencia", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(2));
                            cmd.CommandTimeout = 1000;

                            var lDetalle = new List<Detalle>();
                            // Here the field itself is the using variable, so the reader is
                            // disposed when this block ends.
                            using (drDetalleCredito = cmd.ExecuteReader())
                            {
                                while (drDetalleCredito.Read())
                                {
                                    var NumVinculacion = drDetalleCredito["numvinculacion"];
                                    var VinculacionDet = drDetalleCredito["vinculaciondet"];
                                    var CodConcepto = drDetalleCredito["codconcepto"];
                                    var CodNomina = drDetalleCredito["codnomina"];
                                    var TipoConcepto = drDetalleCredito["tipoconcepto"];
                                    // Rebuilt for each row exactly like the debit candidate query,
                                    // with CuentaTipo 'C'; Parameters.Clear again drops the
                                    // previous row's parameters first.
                                    dcUpdLiqCredito2CuentaConcepto.Parameters.Clear();
                                    dcUpdLiqCredito2CuentaConcepto.CommandText = "SELECT "
                                         + "CTA.CODCUENTA                                                                                            ,"
                                         + "CTA.CODESQUEMA                                                                                           ,"
                                         + "CTA.CODCONCEPTO                                                                                          ,"
                                         + "CTA.CODCENTROCOSTO                                                                                       ,"
                                         + "(SELECT " + (ctaconcepto.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + " "
                                         + "CENTROCOSTOREAL "
                                         + "FROM vinculaciondet_tpp " +
                                                    @" WHERE numvinculacion=L.Numvinculacion
                                                       AND vinculaciondet  =l.vinculaciondet)  CENTROCOSTOREAL " +
                                         @",
                                                           l.TIPOCONCEPTO 
                                                           as 
                                                           TIPOCONCEPTO 
                                                        FROM CuentaConcepto_TCL Cta, 
                                                           VinculacionDet_TPP CC,
                                                           Liquidacion_tcl L 
                                                        WHERE (L.CodConcepto   = Cta.CodConcepto 
                                                        AND L.TipoConcepto     = Cta.TipoConcepto) 
                                                        AND CC.NumVinculacion  = L.NumVinculacion 
                                                        AND CC.VinculacionDet  = L.VinculacionDet 
                                                        AND Cta.CuentaTipo     = 'C' 
                                                        AND (Cta.CodEsquema    = L.CodEsquema 
                                                        OR Cta.CodEsquema     IS NULL) 
                                                        AND ((SELECT " + (ctaconcepto.Equals("S") ? "CASE WHEN codcentrocostoencargo IS NULL THEN codcentrocosto ELSE codcentrocostoencargo END" : "codcentrocosto") + @" 
                                                        CENTROCOSTOREAL FROM vinculaciondet_tpp 
                                                        WHERE numvinculacion=L.Numvinculacion 
                                                        AND vinculaciondet  =l.vinculaciondet) 
                                                        LIKE cta.codcentrocosto  " + Motor.Sql.Concat() + " '%'" +
                                                  "        OR cta.codcentrocosto IS NULL ) " +
                                            "AND(Cta.CodArea   = CC.CodAREA OR Cta.CodArea IS NULL) " +
                                           @"AND (Cta.EsPublica IS NULL 
                                                           OR Cta.EsPublica=( 
                                                               SELECT t.Publica  
                                                               FROM Terceros_TCL t 
                                                              WHERE t.CodTercero=l.CodTercero ))
                                                              AND L.numvinculacion=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion") + " AND L.vinculaciondet=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet") + "         " +
                                            "AND l.codconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto") + " AND l.tipoconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto") + " " +
                                            "AND L.CODNOMINA=" + Motor.Sql.Cadena(CodNomina.ToString()) + " " +
                                            @"and Exists (Select 'X' 
                                                          from ProcesoLiquidacion_TCL Lb 
                                                          where Lb.CodNomina=l.CodNomina 
                                                          and Lb.Estado IN ('P','E') 
                                                          and Lb.CodNomina=" + Motor.Sql.Cadena(CodNomina.ToString()) + @") " +
                                            "and Exists( " +
                                            "Select 'X' " +
                                            "From EsquemaGrupoDet_TCL DGE, GrupoProcedenciaDet_TCL DGP where DGE.CodEsquema = L.CodEsquema and DGE.CodEsquemaGrupo=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodEsquemaGrupo") + " and DGP.CodGrupoProcedencia=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto, "CodGrupoProcedencia") + " and DGP.CodProcedencia = L.CodProcedencia) " +
                                            @"and Exists( 
                                                           Select 'X' 
                                                           From CuentaConcepto_TCL Cta, VinculacionDet_TPP CC 
                                                           where (L.CodConcepto = Cta.CodConcepto and L.TipoConcepto = Cta.TipoConcepto) 
                                                           and CC.NumVinculacion= L.NumVinculacion 
                                                           and CC.VinculacionDet= L.VinculacionDet 
                                                           and Cta.CuentaTipo = 'C' 
                                                           and (Cta.CodEsquema = L.CodEsquema or Cta.CodEsquema is null) 
                                                           and (Cta.CodArea = CC.CodAREA or Cta.CodArea is null) 
                                                           and ((" + (ctaconcepto.Equals("S") ? "CASE WHEN cc.codcentrocostoencargo IS NULL THEN cc.codcentrocosto ELSE cc.codcentrocostoencargo END" : "cc.codcentrocosto") + @") 
                                                            like cta.codcentrocosto " + Motor.Sql.Concat() + @"'%' 
                                                            OR cta.codcentrocosto IS NULL) 
                                                           And (Cta.EsPublica is NULL 
                                                           Or Cta.EsPublica = (Select t.Publica 
                                                           From Terceros_TCL t 
                                                           Where t.CodTercero=l.CodTercero)))";
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "NumVinculacion", NumVinculacion);
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "VinculacionDet", VinculacionDet);
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodConcepto", CodConcepto);
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "TipoConcepto", TipoConcepto);
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodEsquemaGrupo", CodEsquemaGrupo);
                                    Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto, "CodGrupoProcedencia", CodGrupoCla);
                                    // Uses a table name separate from the debit phase's; it is
                                    // added and removed around each load for the same
                                    // duplicate-name reason.
                                    ds.Tables.Add("CuentaConceptoCredito");

                                    Motor.CargarDatos(ds.Tables["CuentaConceptoCredito"], dcUpdLiqCredito2CuentaConcepto, false);


                                    // Same selection rule as the debit loop: a single candidate,
                                    // else the first exact cost-center match, else the last
                                    // candidate read.
                                    sCuentac = "";
                                    foreach (DataRow row in ds.Tables["CuentaConceptoCredito"].Rows)
                                    {
                                        if (ds.Tables["CuentaConceptoCredito"].Rows.Count == 1)
                                        {
                                            sCuentac = row["CODCUENTA"].ToString();
                                        }
                                        else
                                        {
                                            if (row["CODCENTROCOSTO"].ToString() == row["CENTROCOSTOREAL"].ToString())
                                            {
                                                sCuentac = row["CODCUENTA"].ToString();
                                                break;
                                            }
                                            else if (ds.Tables["CuentaConceptoCredito"].Rows.Count > 1)
                                            {
                                                sCuentac = row["CODCUENTA"].ToString();
                                            }
                                        }
                                    }

                                    ds.Tables.Remove("CuentaConceptoCredito");

                                    // An empty sCuentac means no usable credit account, so the row
                                    // gets no ctacredito update.
                                    if (sCuentac != "")
                                    {
                                        lDetalle.Add(new Detalle() { NumVinculacion = NumVinculacion, VinculacionDet = VinculacionDet, CodConcepto = CodConcepto, CodNomina = CodNomina, TipoConcepto = TipoConcepto, Cuenta = sCuentac });
                                    }
                                }
                            }

                            // Restarts the progress counter for the credit updates.
                            int i = 0;
                            foreach (Detalle detalle in lDetalle)
                            {
                                i++;
                                dcUpdLiqCredito2CuentaConcepto2.Parameters.Clear();
                                // Same five-key UPDATE as in the debit phase, writing ctacredito
                                // instead.
                                dcUpdLiqCredito2CuentaConcepto2.CommandText = "update liquidacion_tcl " +
                                                                            "set ctacredito=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "Cuenta") +
                                                                            " where codnomina=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "CodNomina") +
                                                                            " and numvinculacion=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "NumVinculacion") +
                                                                            " and vinculaciondet=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "VinculacionDet") +
                                                                            " and codconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "CodConcepto") +
                                                                            " and tipoconcepto=" + Motor.CrearParam(dcUpdLiqCredito2CuentaConcepto2, "TipoConcepto");
                                // Binding follows the debit phase: the two vinculación keys keep
                                // the reader's type and the other keys are bound as strings.
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "Cuenta", detalle.Cuenta);
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "CodNomina", detalle.CodNomina.ToString());
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "NumVinculacion", detalle.NumVinculacion);
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "VinculacionDet", detalle.VinculacionDet);
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "CodConcepto", detalle.CodConcepto.ToString());
                                Motor.ValorParam(dcUpdLiqCredito2CuentaConcepto2, "TipoConcepto", detalle.TipoConcepto.ToString());
                                Motor.EjecutarNoQueryEnLote(dcUpdLiqCredito2CuentaConcepto2);

                                // Same progress cadence as the debit phase, on the first update
                                // and every 500th, measured against strTotalCtaC.
                                if (i == 1 || (i % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Aplicando Cuentas Credito " + i + " de " + strTotalCtaC);
                            }

                            // Drops the credit picks once every UPDATE for them has been issued.
                            lDetalle.Clear();
                            lDetalle = null;
                        }

                        // Reached only when both phases finish without an exception; the Terminado
                        // status is written while the connection is still open.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Proceso Terminado");


                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing request parameter or a database error, is
                // logged and stored on the request as Error with the full exception text; it is
                // not rethrown, so callers learn the outcome only through the request status.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection held in cnBD if it is still open after success or failure.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Obtener el resultado parametro de a peticion  
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            // Parses sParamXML again on every call and returns the Valor of the Param at position
            // iIndex under PeticionReporte/Params: a DateTime when TipoDato is "F", a string
            // otherwise. Ejecutar uses positions 0, 1 and 2 for the schema group, the procedencia
            // group and the payroll code.
            decimal iPeticion;
            string TipoDato;
            object resul;
            XmlDocument xmlParam = new XmlDocument();

            xmlParam.LoadXml(sParamXML);
            // Uses the first PeticionReporte element anywhere in the document; if there is none,
            // the XmlNodeList indexer returns null and the next line throws
            // NullReferenceException.
            XmlNode xmlPeticionReporte = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param likewise yields null, so the Cod lookup below throws;
            // inside Ejecutar that ends in the Error status.
            XmlNode xmlParams = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];


            // Cod must parse as a decimal under the current culture, or decimal.Parse throws
            // FormatException.
            iPeticion = decimal.Parse(xmlParams.SelectSingleNode("Cod").InnerText);
            TipoDato = xmlParams.SelectSingleNode("TipoDato").InnerText.ToString();
            // The comparison is case-sensitive, so only an exact "F" selects date parsing. With a
            // null provider, ParseExact uses the current culture, where '/' in the pattern stands
            // for that culture's date separator; a value not in that form throws FormatException.
            if (TipoDato == "F")
                resul = DateTime.ParseExact(xmlParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resul = xmlParams.SelectSingleNode("Valor").InnerText.ToString();
            // Callers receive an object and pass it straight to Motor.ValorParam, so the bound
            // value is a DateTime or a string depending on TipoDato.
            return resul;
        }
        #endregion
    }
}
