/*
 * Runs the step of a payroll run (nómina) that assigns third parties (terceros) to the lines of
 * Liquidacion_TCL, and writes flat files listing data that blocks the step or lines left without a
 * third party. The constructor builds ten UPDATE commands on one shared connection. Inicializar
 * stores the XML parameters and the request code, and must run before Ejecutar. Ejecutar can first
 * call DatosErroneos to cancel on conflicting data, then binds the nómina, scheme group and origin
 * group from the XML into each command and runs them in a fixed order. It ends with
 * MostrarNoAplicados, and reports progress and the outcome through PeticionBD status changes.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Description: codigo para ejecutar el proceso de aplicar terceros de la Liquidacion
    ///                y mostrar los que quedaron sin aplicar
    /// </summary>
    public class AplicarTerceros : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Builds the flat files: DatosErroneos and MostrarNoAplicados each open a file on it,
        /// write lines and finish it, and Ejecutar then stores the finished file for the request
        /// with InsertarArchivoPlano.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// The single connection shared by every command in this class. It is created closed.
        /// DatosErroneos and MostrarNoAplicados open it and close it on their normal path, and the
        /// finally block of Ejecutar closes it if an exception left it open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created only in Inicializar, so Inicializar must be called before Ejecutar or any method
        /// that reports a status.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Used only to read the state of the nómina in DatosErroneos.
        /// </summary>
        private UtilRptBD Util;

        /// <summary>
        /// Request code passed to every status change and to InsertarArchivoPlano, so progress,
        /// results and files are all recorded against the same request.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Raw parameter XML kept as text. ResultadoParametro parses it again on every call, so a
        /// malformed document only fails when the first parameter is read inside Ejecutar.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Passed unchanged to every file initialisation and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// The ten update commands. Each text holds three parameters named Liquidacion, Esquemas
        /// and Procedencias, created by Motor.CrearParam. Ejecutar fills them from XML parameters
        /// 0, 1 and 2 just before running each command. Every text repeats the same scope filter:
        /// the line belongs to the nómina, its scheme is in the scheme group, its origin is in the
        /// origin group, and the payroll process is in state P or E.
        /// </summary>
        private IDbCommand dcUpdLiqTerceros;
        private IDbCommand dcUpdLiqCuotas;
        private IDbCommand dcUpdLiqHoras;
        private IDbCommand dcUpdTerFondosEmpresa;
        private IDbCommand dcUpdTerFondos;
        private IDbCommand dcUpdTerEmbargos;
        private IDbCommand dcUpdTerOtros;
        private IDbCommand dcUpdTerEmpresa;
        private IDbCommand dcUpdTerAnterior;
        private IDbCommand dcUpdTerEmbargosGALBEDEX;

        /// <summary>
        /// Only builds the command texts and does not open the connection. The texts for cuotas and
        /// employee funds depend on Motor.Certificado.TipoBD, so the engine must be known when the
        /// object is created.
        /// </summary>
        public AplicarTerceros(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // Both helpers are bound to the same Motor as the base class, so they work against the
            // same database as the commands below.
            prcHerramientas = new HerramientasReportes(Motor);
            Util            = new EVROLIN.HG.BD.UtilRptBD(Motor);

            #region Comandos de detalle
            // Any exception raised while building the commands is logged and reported against the
            // request instead of escaping the constructor.
            try
            {
                // Created but not opened. The commands below only take the connection as their
                // owner, and the connection is opened later by the validation and report methods.
                cnBD = Motor.CrearConnection();

                // All ten commands are attached to cnBD, so they share its open or closed state
                // and must not be used at the same time as a reader on another command.
                dcUpdLiqTerceros    = Motor.CrearCommand(cnBD);
                dcUpdLiqCuotas      = Motor.CrearCommand(cnBD);
                dcUpdLiqHoras       = Motor.CrearCommand(cnBD);
                dcUpdTerFondosEmpresa = Motor.CrearCommand(cnBD);
                dcUpdTerFondos      = Motor.CrearCommand(cnBD);
                dcUpdTerEmbargos    = Motor.CrearCommand(cnBD);
                dcUpdTerOtros       = Motor.CrearCommand(cnBD);
                dcUpdTerEmpresa     = Motor.CrearCommand(cnBD);
                dcUpdTerAnterior    = Motor.CrearCommand(cnBD);
                dcUpdTerEmbargosGALBEDEX= Motor.CrearCommand(cnBD);

                //Terceros
                #region Textos dcTerc
                dcUpdLiqTerceros.CommandText =
                    "UPDATE Liquidacion_TCL " +
                    "SET " +
                    "Liquidacion_TCL.CodTercero     = NULL, " +
                    "Liquidacion_TCL.CodTerceroAnt  = NULL, " +
                    "Liquidacion_TCL.ValorAcumulado = NULL, " +
                    "Liquidacion_TCL.ValorTotal     = NULL, " +
                    "Liquidacion_TCL.ValorNovPeriodica = NULL, " + 
                    "Liquidacion_TCL.ValorNovOcasional = NULL  " +
                    "WHERE " +
                    "Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdLiqTerceros, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('A', 'D', 'I', 'F', 'P') " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqTerceros, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqTerceros, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') )";
                #endregion
                // The statement above clears the third party, the previous third party and the
                // four value columns on every in-scope line of types A, D, I, F and P. It runs
                // first, so every later step starts from NULL. A line that no later step matches
                // keeps a NULL CodTercero, and if it is of type D or A it is then listed by
                // MostrarNoAplicados. The timeout of 3000 is in seconds, as for any IDbCommand,
                // and the same value is used for every command here.
                dcUpdLiqTerceros.CommandTimeout = 3000;

                //Cuotas
                #region Textos dcQuo
                switch (Motor.Certificado.TipoBD)
                {
                    // SQL Server accepts UPDATE ... FROM, so the values are taken by joining
                    // NovPeriodica_TCL directly. The same row choice is written for Oracle below
                    // as a row-valued subquery.
                    case EVROLIN.HG.BD.EnumTipoBD.SqlServer:
                        // Copies ValorAcumulado, ValorTotal and Valor from the periodic novelty
                        // into type D lines that have the same vinculación and concept. The
                        // novelty must have both totals set and must be active on the line's
                        // Fecha: FechaIni on or before it, and FechaFin on or after it or NULL.
                        // With an UPDATE ... FROM, a line that matches several novelties takes the
                        // values of one of them, and which one is not defined. The "cuotas
                        // cruzadas" check in DatosErroneos looks for exactly that case.
                        dcUpdLiqCuotas.CommandText =
                            "UPDATE Liquidacion_TCL " +
                            "SET Liquidacion_TCL.ValorAcumulado = n.ValorAcumulado, Liquidacion_TCL.ValorTotal = n.ValorTotal, Liquidacion_TCL.ValorNovPeriodica = n.Valor " +
                            "FROM NovPeriodica_TCL n " +
                            "WHERE n.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                            "AND n.CodConcepto = Liquidacion_TCL.CodConcepto " +
                            "AND n.ValorAcumulado IS NOT NULL " +
                            "AND n.ValorTotal IS NOT NULL " +
                            "AND n.FechaIni <= Liquidacion_TCL.Fecha " +
                            "AND (n.FechaFin >= Liquidacion_TCL.Fecha Or n.FechaFin is NULL) " +
                            "AND Liquidacion_TCL.CodNomina =  " + Motor.CrearParam(dcUpdLiqCuotas, "Liquidacion") + " " +
                            "AND Liquidacion_TCL.TipoConcepto IN ('D') " +
                            "AND EXISTS ( " +
                            "SELECT 'X' " +
                            "FROM " +
                            "EsquemaGrupoDet_TCL e, " +
                            "GrupoProcedenciaDet_TCL p, " +
                            "ProcesoLiquidacion_TCL pl " +
                            "WHERE " +
                            "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                            "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqCuotas, "Esquemas") + " " +
                            "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuotas, "Procedencias") + " " +
                            "AND pl.Estado IN ('P','E') ) " +
                            "AND EXISTS ( " +
                            "SELECT 'X' " +
                            "FROM " +
                            "NovPeriodica_TCL n " +
                            "WHERE " +
                            "n.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                            "AND n.CodConcepto = Liquidacion_TCL.CodConcepto " +
                            "AND n.ValorAcumulado IS NOT NULL " +
                            "AND n.ValorTotal IS NOT NULL " +
                            "AND n.FechaIni <= Liquidacion_TCL.Fecha " +
                            "AND (n.FechaFin >= Liquidacion_TCL.Fecha Or n.FechaFin is NULL) )";
                        dcUpdLiqCuotas.CommandTimeout = 3000;
                        break;

                    // Oracle has no UPDATE ... FROM, so the three columns are assigned together
                    // from one correlated subquery.
                    case EVROLIN.HG.BD.EnumTipoBD.Oracle:
                        // The second EXISTS limits the update to lines that have a matching
                        // novelty. Without it, every other in-scope D line would be written with
                        // NULLs from the empty subquery. If more than one novelty matches a line,
                        // the subquery returns several rows and Oracle raises an error, which
                        // stops Ejecutar with status Error. The "cuotas cruzadas" validation
                        // counts the same condition with "> 1" so that the run can be cancelled
                        // before this point.
                        dcUpdLiqCuotas.CommandText =
                            "UPDATE Liquidacion_TCL " +
                            "SET (Liquidacion_TCL.ValorAcumulado, Liquidacion_TCL.ValorTotal, Liquidacion_TCL.ValorNovPeriodica) = " +
                            "( " +
                            "SELECT " +
                            "n.ValorAcumulado, " +
                            "n.ValorTotal, " +
                            "n.Valor " +
                            "FROM " +
                            "NovPeriodica_TCL n " +
                            "WHERE " +
                            "n.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                            "AND n.CodConcepto = Liquidacion_TCL.CodConcepto " +
                            "AND n.ValorAcumulado IS NOT NULL " +
                            "AND n.ValorTotal IS NOT NULL " +
                            "AND n.FechaIni <= Liquidacion_TCL.Fecha " +
                            "AND (n.FechaFin >= Liquidacion_TCL.Fecha Or n.FechaFin is NULL) " +
                            ") " +
                            "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdLiqCuotas, "Liquidacion") + " " +
                            "AND Liquidacion_TCL.TipoConcepto IN ('D') " +
                            "AND EXISTS ( " +
                            "SELECT 'X' " +
                            "FROM " +
                            "EsquemaGrupoDet_TCL e, " +
                            "GrupoProcedenciaDet_TCL p, " +
                            "ProcesoLiquidacion_TCL pl " +
                            "WHERE " +
                            "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                            "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                            "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                            "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqCuotas, "Esquemas") + " " +
                            "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqCuotas, "Procedencias") + " " +
                            "AND pl.Estado IN ('P','E') ) " +
                            "AND EXISTS ( " +
                            "SELECT 'X' " +
                            "FROM " +
                            "NovPeriodica_TCL n " +
                            "WHERE " +
                            "n.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                            "AND n.CodConcepto = Liquidacion_TCL.CodConcepto " +
                            "AND n.ValorAcumulado IS NOT NULL " +
                            "AND n.ValorTotal IS NOT NULL " +
                            "AND n.FechaIni <= Liquidacion_TCL.Fecha " +
                            "AND (n.FechaFin >= Liquidacion_TCL.Fecha Or n.FechaFin is NULL) )";
                        dcUpdLiqCuotas.CommandTimeout = 3000;
                        break;

                    // Any engine other than SQL Server or Oracle throws here. The first catch
                    // below handles it, so the object is still created.
                    default:
                        throw new System.ApplicationException("El motor de BD no ha sido implementado. Consulte con su proveedor de aplicativo");
                }
                #endregion

                //Horas
                #region Textos dcHoras
                dcUpdLiqHoras.CommandText =
                       "UPDATE Liquidacion_TCL " +
                       "SET Liquidacion_TCL.ValorNovOcasional = ( " +
                       "SELECT " +
                       "SUM(n.Valor) " +
                       "FROM " +
                       "NovOcasional_TCL n , " +
                       "ColeccionConcepto_TCL cc " +
                       "WHERE " +
                       "n.NumVinculacion = Liquidacion_TCL.NumVinculacion" +
                       "  AND n.CodConcepto = Liquidacion_TCL.CodConcepto  " +
                       "AND n.ClaseConcepto = Liquidacion_TCL.ClaseConcepto " +
                       "AND n.CodConcepto = cc.CodConcepto " +
                       "AND cc.CodColeccion = 'CONCEPHE' " +
                       "AND n.FechaLiquidacion BETWEEN Liquidacion_TCL.FechaIni AND Liquidacion_TCL.Fecha" +    // Se cambia de acuerdo al TP: 61307
                       ") " +
                       "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdLiqHoras, "Liquidacion") + " " +
                       "AND Liquidacion_TCL.TipoConcepto IN ('I') " +
                       "AND (( Liquidacion_TCL.CODPROCEDENCIA = 31 and Liquidacion_TCL.ClaseConcepto IN ('RJ','RI')) OR ( Liquidacion_TCL.CODPROCEDENCIA <> 31  AND  Liquidacion_TCL.ClaseConcepto = 'VN')) " +
                       "AND EXISTS ( " +
                       "SELECT 'X' " +
                       "FROM " +
                       "EsquemaGrupoDet_TCL e, " +
                       "GrupoProcedenciaDet_TCL p, " +
                       "ProcesoLiquidacion_TCL pl " +
                       "WHERE " +
                       "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                       "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                       "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                       "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdLiqHoras, "Esquemas") + " " +
                       "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdLiqHoras, "Procedencias") + " " +
                       "AND pl.Estado IN ('P','E') ) " +
                    "AND EXISTS ( " +
                       "SELECT 'X' " +
                       "FROM " +
                       "NovOcasional_TCL n , " +
                       "ColeccionConcepto_TCL cc " +
                       "WHERE " +
                       "n.NumVinculacion = Liquidacion_TCL.NumVinculacion" +
                       "  AND n.CodConcepto = Liquidacion_TCL.CodConcepto  " +
                       "AND n.ClaseConcepto = Liquidacion_TCL.ClaseConcepto " +
                       "AND n.CodConcepto = cc.CodConcepto " +
                       "AND cc.CodColeccion = 'CONCEPHE' " +
                       "AND n.FechaLiquidacion BETWEEN Liquidacion_TCL.FechaIni AND Liquidacion_TCL.Fecha) ";  // Se cambia de acuerdo al TP: 61307
                dcUpdLiqHoras.CommandTimeout = 3000;
                #endregion

                //Inserta fondostercero
                #region Textos dcTerFondosEmpresa
                dcUpdTerFondosEmpresa.CommandText =
                    "UPDATE Liquidacion_TCL " +
                    "SET Liquidacion_TCL.CodTercero = ( " +
                    "SELECT fe.CodTercero " +
                    "FROM " +
                    "FondoEmpresa_TPP fe , " +
                    "Concepto_TCL c " +
                    "WHERE " +
                    "fe.TipoFondo = c.CodFondoTipo " +
                    "AND c.CodConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.TipoTercero = 'F' " +
                    "AND fe.FechaIni <= Liquidacion_TCL.Fecha " +
                    "AND (fe.FechaFin >= Liquidacion_TCL.Fecha or fe.FechaFin IS NULL) " +
                    "AND (fe.CodEsquema = Liquidacion_TCL.CodEsquema OR fe.CodEsquema IS NULL) " +
                    ") " +
                    "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerFondosEmpresa, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('A', 'D', 'I', 'F', 'P') " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerFondosEmpresa, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerFondosEmpresa, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') ) " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "FondoEmpresa_TPP fe, " +
                    "Concepto_TCL c " +
                    "WHERE " +
                    "fe.TipoFondo = c.CodFondoTipo " +
                    "AND c.CodConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.TipoTercero = 'F' " +
                    "AND fe.FechaIni <= Liquidacion_TCL.Fecha " +
                    "AND (fe.FechaFin >= Liquidacion_TCL.Fecha or fe.FechaFin IS NULL) " +
                    "AND (fe.CodEsquema = Liquidacion_TCL.CodEsquema OR fe.CodEsquema IS NULL) )";
                // The statement above gives a CodTercero to lines whose concept has TipoTercero F.
                // The value comes from FondoEmpresa_TPP, matched by fund type = the concept's
                // CodFondoTipo, a date range that covers the line's Fecha, and a scheme equal to
                // the line's or NULL. It is a scalar subquery, so two valid company funds for one
                // line make the statement fail. DatosErroneos' "FondoEmpresa cruzados" section
                // detects this, but only for lines of types A and D. The next step can overwrite
                // the value with the employee's own fund.
                dcUpdTerFondosEmpresa.CommandTimeout = 3000;
                #endregion

                #region Textos dcTerFondos
                // The two texts below apply the same rules. The non-Oracle text gets the month
                // bounds from DATEFROMPARTS and EOMONTH and puts NULL affiliation dates last with
                // a CASE. The Oracle text uses TRUNC(Fecha,'MM'), LAST_DAY and NULLS LAST.
                if (!Motor.Certificado.TipoBD.Equals(EVROLIN.HG.BD.EnumTipoBD.Oracle))
                {
                    // Looks up the employee's own fund: vinculación to CodEmpleado to
                    // FondoXEmpleado_TPP rows with the concept's fund type. For origins other than
                    // 13, an affiliation must be effective by Fecha and not disaffiliated before
                    // it. For origin 13, the ranked inner query picks one fund per line, the one
                    // with the latest FechaAfiliacion, with NULL dates last. Example: fund X
                    // disaffiliated mid-month and fund Y affiliated later that month with no end
                    // date both qualify, Y ranks 1, and the line gets Y. GROUP BY turns repeated
                    // rows of the same fund into one value. A line that the final EXISTS admits
                    // but for which the SET subquery finds no row is set to NULL.
                    dcUpdTerFondos.CommandText =
                       @"UPDATE Liquidacion_TCL
                        SET
                        Liquidacion_TCL.CodTercero = (
                         SELECT fe.CodFondo
                         FROM
                         Vinculacion_TPP v,
                         FondoXEmpleado_TPP fe,
                         Concepto_TCL c
                         WHERE
                         v.NumVinculacion = Liquidacion_TCL.NumVinculacion
                         AND fe.CodEmpleado = v.CodEmpleado
                         AND c.CodConcepto = Liquidacion_TCL.CodConcepto
                         AND c.TipoTercero = 'F'
                         AND c.CodFondoTipo = fe.CodFondoTipo                         
                        AND 
                          (            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA <> 13
                                AND FE.FECHAEFECTIVA <= LIQUIDACION_TCL.FECHA  
                                AND (
                                        FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA                        
                                        OR FE.FECHADESAFILIACION IS NULL
                                    )
                            )
                            OR            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA = 13
                                AND 
                                    FE.CODFONDO = (
                                    SELECT UV.CODFONDO
                                    FROM (
                                        SELECT 
                                              FE2.CODFONDO,
                                                ROW_NUMBER() OVER (
                                                    ORDER BY                
                                                        CASE WHEN FE2.FECHAAFILIACION IS NULL THEN 1 ELSE 0 END ASC,
                                                        FE2.FECHAAFILIACION DESC
                                                ) AS RN
                                        FROM 
                                            FONDOXEMPLEADO_TPP  FE2
                                            INNER JOIN VINCULACION_TPP  V2  ON V2.CODEMPLEADO  = FE2.CODEMPLEADO
                                            INNER JOIN CONCEPTO_TCL     C2  ON C2.CODFONDOTIPO = FE2.CODFONDOTIPO
                                        WHERE 
                                            V2.NUMVINCULACION       = V.NUMVINCULACION
                                            AND C2.CODCONCEPTO      = C.CODCONCEPTO
                                            AND C2.TIPOTERCERO      = C.TIPOTERCERO                          
                                             AND (
                                                    FE2.FECHADESAFILIACION IS NULL
                                                    OR
                                                    (
                                                        FE2.FECHADESAFILIACION IS NOT NULL
                                                        AND (
                                                                FE2.FECHAAFILIACION >= DATEFROMPARTS(YEAR(LIQUIDACION_TCL.FECHA), MONTH(LIQUIDACION_TCL.FECHA), 1)  
                                                                AND FE2.FECHAAFILIACION <= EOMONTH(LIQUIDACION_TCL.FECHA)                                           
                                                            )
                                                    )
                                                    OR
                                                    (
                                                        FE2.FECHADESAFILIACION >= DATEFROMPARTS(YEAR(LIQUIDACION_TCL.FECHA), MONTH(LIQUIDACION_TCL.FECHA), 1)
                                                        AND FE2.FECHADESAFILIACION <= EOMONTH(LIQUIDACION_TCL.FECHA)
                                                    )
                                                    OR
                                                    (
                                                        LIQUIDACION_TCL.FECHA >= FE2.FECHAAFILIACION
                                                        AND LIQUIDACION_TCL.FECHA <= FE2.FECHADESAFILIACION
                                                    )
                                                    OR
                                                    (
                                                        LIQUIDACION_TCL.FECHA > FE2.FECHADESAFILIACION 
                                                        AND
                                                        V2.RETIROFECHA > FE2.FECHADESAFILIACION
                                                    )                                                  
                                                    OR 
                                                    (
                                                    LIQUIDACION_TCL.FECHA > FE2.FECHADESAFILIACION 
                                                    )
                                                )
                                    ) uv
                                    WHERE uv.RN = 1
                                )   
                            )
                           )
                         GROUP BY FE.CODFONDO
                            )
                      WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerFondos, "Liquidacion") + @"                     
                      AND Liquidacion_TCL.TipoConcepto IN ('A', 'D', 'I', 'F', 'P')
                      AND EXISTS (
                       SELECT 'X'
                       FROM
                       EsquemaGrupoDet_TCL e,
                       GrupoProcedenciaDet_TCL p,
                       ProcesoLiquidacion_TCL pl
                       WHERE
                       e.CodEsquema = Liquidacion_TCL.CodEsquema
                       AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia
                       AND pl.CodNomina = Liquidacion_TCL.CodNomina
                       AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerFondos, "Esquemas") + @"
                       AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerFondos, "Procedencias") + @"
                       AND pl.Estado IN ('P','E')
                      )
                      AND EXISTS 
                      (
                        SELECT 'X'
                        FROM
                        Vinculacion_TPP v,
                        FondoXEmpleado_TPP fe,
                        Concepto_TCL c
                        WHERE
                        v.NumVinculacion = Liquidacion_TCL.NumVinculacion
                        AND fe.CodEmpleado = v.CodEmpleado
                        AND c.CodConcepto = Liquidacion_TCL.CodConcepto
                        AND c.TipoTercero = 'F'
                        AND c.CodFondoTipo = fe.CodFondoTipo
                        AND (            
                                        (
                                            LIQUIDACION_TCL.CODPROCEDENCIA <> 13
                                            AND FE.FECHAEFECTIVA <= LIQUIDACION_TCL.FECHA                  
                                            AND ((FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA ) OR FE.FECHADESAFILIACION IS NULL) 
                                        )
                                        OR            
                                        (
                                            LIQUIDACION_TCL.CODPROCEDENCIA = 13
                                            AND (
                                                    (
                                                        FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA 
                                                        OR 
                                                        V.RETIROFECHA = FE.FECHADESAFILIACION
                                                        OR 
                                                        LIQUIDACION_TCL.FECHA > FE.FECHADESAFILIACION                   
                                                    )
                                                    OR FE.FECHADESAFILIACION IS NULL
                                                    ) 
                                                )
                            )
                       )";
                }
                else
                {
                    // The same selection as the non-Oracle text. TRUNC(Fecha,'MM') and
                    // LAST_DAY(Fecha) bound the month of the line's Fecha, and NULLS LAST keeps
                    // affiliations with no date behind the dated ones in the ranking. ROW_NUMBER
                    // has no PARTITION, but the inner query is correlated to the outer vinculación
                    // and concept, so the ranking is done again for each line. Affiliations with
                    // the same date rank in an order the query does not fix.
                    dcUpdTerFondos.CommandText =
                       @"UPDATE Liquidacion_TCL
                        SET
                        Liquidacion_TCL.CodTercero = (
                         SELECT fe.CodFondo
                         FROM
                         Vinculacion_TPP v,
                         FondoXEmpleado_TPP fe,
                         Concepto_TCL c
                         WHERE
                         v.NumVinculacion = Liquidacion_TCL.NumVinculacion
                         AND fe.CodEmpleado = v.CodEmpleado
                         AND c.CodConcepto = Liquidacion_TCL.CodConcepto
                         AND c.TipoTercero = 'F'
                         AND c.CodFondoTipo = fe.CodFondoTipo                         
                        AND 
                          (            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA <> 13
                                AND FE.FECHAEFECTIVA <= LIQUIDACION_TCL.FECHA  
                                AND (
                                        FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA                        
                                        OR FE.FECHADESAFILIACION IS NULL
                                    )
                            )
                            OR            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA = 13
                                AND 
                                    FE.CODFONDO = 
                                              (
                                                SELECT UV.CODFONDO
                                                FROM (
                                                            SELECT 
                                                                FE2.CODFONDO
                                                                ,
                                                                ROW_NUMBER() OVER (
                                                                    ORDER BY FE2.FECHAAFILIACION DESC NULLS LAST
                                                                ) AS RN
                                                            FROM 
                                                                FONDOXEMPLEADO_TPP  FE2
                                                                INNER JOIN VINCULACION_TPP  V2  ON V2.CODEMPLEADO  = FE2.CODEMPLEADO
                                                                INNER JOIN CONCEPTO_TCL     C2  ON C2.CODFONDOTIPO = FE2.CODFONDOTIPO
                                                            WHERE 
                                                                V2.NUMVINCULACION       = V.NUMVINCULACION
                                                                AND C2.CODCONCEPTO      = C.CODCONCEPTO
                                                                AND C2.TIPOTERCERO      = C.TIPOTERCERO                          
                                                                 AND  
                                                                     (
                                                                        FE2.FECHADESAFILIACION IS  NULL                                       
                                                                       OR                           
                                                                       ( 
                                                                          FE2.FECHADESAFILIACION IS NOT  NULL     
                                                                          AND (
                                                                                FE2.FECHAAFILIACION >= TRUNC(LIQUIDACION_TCL.FECHA, 'MM') 
                                                                                AND  FE2.FECHAAFILIACION <= LAST_DAY(LIQUIDACION_TCL.FECHA)                                             
                                                                              )
                                                                        )
                                                                       OR 
                                                                       (
                                                                        FE2.FECHADESAFILIACION  >= TRUNC(LIQUIDACION_TCL.FECHA, 'MM') 
                                                                        AND  FE2.FECHADESAFILIACION <= LAST_DAY(LIQUIDACION_TCL.FECHA)                                               
                                                                       )
                                                                       OR  
                                                                       (
                                                                        LIQUIDACION_TCL.FECHA  >= FE2.FECHAAFILIACION 
                                                                        AND  LIQUIDACION_TCL.FECHA <= FE2.FECHADESAFILIACION                                                                       
                                                                       )                                   
                                                                       OR(
                                                                            LIQUIDACION_TCL.FECHA > FE2.FECHADESAFILIACION 
                                                                            AND
                                                                             V2.RETIROFECHA = FE2.FECHADESAFILIACION                                        
                                                                         )
                                                                      OR 
                                                                         (
                                                                         LIQUIDACION_TCL.FECHA > FE2.FECHADESAFILIACION 
                                                                         )
                                                                     )
                                                    ) uv
                                                WHERE uv.RN = 1
                                            )
                            )
                          )
                         GROUP BY FE.CODFONDO
                       )
                      WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerFondos, "Liquidacion") + @"                     
                      AND Liquidacion_TCL.TipoConcepto IN ('A', 'D', 'I', 'F', 'P')
                      AND EXISTS (
                       SELECT 'X'
                       FROM
                       EsquemaGrupoDet_TCL e,
                       GrupoProcedenciaDet_TCL p,
                       ProcesoLiquidacion_TCL pl
                       WHERE
                       e.CodEsquema = Liquidacion_TCL.CodEsquema
                       AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia
                       AND pl.CodNomina = Liquidacion_TCL.CodNomina
                       AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerFondos, "Esquemas") + @"
                       AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerFondos, "Procedencias") + @"
                       AND pl.Estado IN ('P','E')
                      )
                      AND EXISTS (
                       SELECT 'X'
                       FROM
                       Vinculacion_TPP v,
                       FondoXEmpleado_TPP fe,
                       Concepto_TCL c
                       WHERE
                       v.NumVinculacion = Liquidacion_TCL.NumVinculacion
                       AND fe.CodEmpleado = v.CodEmpleado
                       AND c.CodConcepto = Liquidacion_TCL.CodConcepto
                       AND c.TipoTercero = 'F'
                       AND c.CodFondoTipo = fe.CodFondoTipo
                       AND 
                        (            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA <> 13
                                AND FE.FECHAEFECTIVA <= LIQUIDACION_TCL.FECHA                  
                                AND ((FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA ) OR FE.FECHADESAFILIACION IS NULL) 
                            )
                            OR            
                            (
                                LIQUIDACION_TCL.CODPROCEDENCIA = 13
                                AND (
                                        ( FE.FECHADESAFILIACION >= LIQUIDACION_TCL.FECHA 
                                        OR 
                                        V.RETIROFECHA = FE.FECHADESAFILIACION
                                        OR 
                                        LIQUIDACION_TCL.FECHA > FE.FECHADESAFILIACION                   
                                        ) 
                                        OR FE.FECHADESAFILIACION IS NULL
                                    ) 
                                )
                        )
                      )";
                }
                #endregion
                // This single timeout line covers whichever of the two texts above was chosen.
                dcUpdTerFondos.CommandTimeout = 3000;

                //Inserta emabrgotercero
                #region Textos dcTerEmbargos
                dcUpdTerEmbargos.CommandText =
                    "UPDATE	Liquidacion_TCL " +
                    "SET Liquidacion_TCL.CodTercero = ( " +
                    "SELECT e.CodTercero " +
                    "FROM " +
                    "Embargo_TCL e , " +
                    "Concepto_TCL c , " +
                    "NovPeriodica_TCL np " +
                    "INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = Liquidacion_TCL.NumVinculacion " +
                    "WHERE " +
                    "np.DetOrigen = e.NumEmbargo " +
                    "AND e.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                    "AND e.NumVinculacion = NP.NumVinculacion " +
                    "AND c.codConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.codConcepto = np.CodConcepto " +
                    "AND np.Origen = 2  " +
                    "AND c.TipoTercero = 'J'  " +
                    "AND np.FechaIni <= Liquidacion_TCL.Fecha " +
                    "AND ((np.FechaFin >= Liquidacion_TCL.Fecha " +
                    " OR np.FechaFin >= V.RETIROFECHA) " +
                    "or np.FechaFin IS NULL ) " +
                    " ) " +
                    "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerEmbargos, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('D') " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina=Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerEmbargos, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerEmbargos, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') ) " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "Embargo_TCL e , " +
                    "Concepto_TCL c , " +
                    "NovPeriodica_TCL np " +
                    "INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = Liquidacion_TCL.NumVinculacion " +
                    "WHERE " +
                    "np.DetOrigen = e.NumEmbargo " +
                    "AND e.NumVinculacion = Liquidacion_TCL.NumVinculacion " +
                    "AND e.NumVinculacion = NP.NumVinculacion " +
                    "AND c.codConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.codConcepto = np.CodConcepto " +
                    "AND np.Origen = 2  " +
                    "AND c.TipoTercero = 'J'  " +
                    "AND np.FechaIni <= Liquidacion_TCL.Fecha " +
                    "AND  " +
                    "((NP.FECHAFIN >= LIQUIDACION_TCL.FECHA " +
                    " OR NP.FECHAFIN >= V.RETIROFECHA) " +
                    "OR NP.FECHAFIN IS NULL ) ) ";
                // The statement above sets CodTercero on type D lines whose concept has
                // TipoTercero J. It goes from the periodic novelty with Origen 2 (DetOrigen =
                // NumEmbargo) to the third party of the Embargo_TCL row for the same vinculación
                // and concept. The novelty must have started by the line's Fecha and must be
                // open-ended, end on or after Fecha, or end on or after the employee's
                // RetiroFecha. Example: retirement on day 10, novelty ending on day 20, line Fecha
                // on day 30: the novelty still matches through the retirement branch. Several
                // matching embargoes make the scalar subquery fail.
                dcUpdTerEmbargos.CommandTimeout = 3000;
                #endregion

                //inserta otrotercero
                #region Textos dcTerOtros
                dcUpdTerOtros.CommandText =
                    "UPDATE Liquidacion_TCL " +
                    "SET Liquidacion_TCL.CodTercero = ( " +
                    "SELECT c.CodTercero " +
                    "FROM " +
                    "Concepto_TCL c " +
                    "WHERE " +
                    "c.CodConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.TipoTercero = 'O' ) " +
                    "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerOtros, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('A', 'D','I', 'F', 'P') " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerOtros, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerOtros, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') ) " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "Concepto_TCL c " +
                    "WHERE " +
                    "c.CodConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.TipoTercero = 'O' )";
                // The statement above gives lines whose concept has TipoTercero O the CodTercero
                // stored on the concept itself. The EXISTS limits the update to those concepts, so
                // lines of other third-party types are not cleared by this step.
                dcUpdTerOtros.CommandTimeout = 3000;
                #endregion

                //inserta empresa tercero para los reintegros
                #region Textos dcTerEmpresa
                dcUpdTerEmpresa.CommandText =
                    "UPDATE Liquidacion_TCL " +
                    "SET Liquidacion_TCL.CodTercero = ( " +
                    "SELECT E.CodTercero " +
                    "FROM " +
                    "Empresa_TPP E " +
                    ") " +
                    "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerEmpresa, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('D') " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerEmpresa, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerEmpresa, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') ) "+
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "Concepto_TCL c " +
                    "WHERE " +
                    "c.CodConcepto = Liquidacion_TCL.CodConcepto " +
                    "AND c.TipoConcepto = 'I' )";
                dcUpdTerEmpresa.CommandTimeout = 3000;
                #endregion

                //asigna tercero anterior
                #region Textos dcTerAnterior
                dcUpdTerAnterior.CommandText =
                    "UPDATE Liquidacion_TCL " +
                    "SET Liquidacion_TCL.CodTerceroAnt = Liquidacion_TCL.CodTercero " +
                    "WHERE Liquidacion_TCL.CodNomina = " + Motor.CrearParam(dcUpdTerAnterior, "Liquidacion") + " " +
                    "AND Liquidacion_TCL.TipoConcepto IN ('A', 'D', 'I', 'F', 'P') " +
                    "AND Liquidacion_TCL.CodTercero IS NOT NULL " +
                    "AND EXISTS ( " +
                    "SELECT 'X' " +
                    "FROM " +
                    "EsquemaGrupoDet_TCL e, " +
                    "GrupoProcedenciaDet_TCL p, " +
                    "ProcesoLiquidacion_TCL pl " +
                    "WHERE " +
                    "e.CodEsquema = Liquidacion_TCL.CodEsquema " +
                    "AND p.CodProcedencia = Liquidacion_TCL.CodProcedencia " +
                    "AND pl.CodNomina = Liquidacion_TCL.CodNomina " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcUpdTerAnterior, "Esquemas") + " " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcUpdTerAnterior, "Procedencias") + " " +
                    "AND pl.Estado IN ('P','E') )";
                // The statement above copies CodTercero into CodTerceroAnt on every in-scope line
                // that has a third party. It runs after all assignment steps except the optional
                // GALBEDEX one, so CodTerceroAnt keeps the value from before GALBEDEX replaces it.
                dcUpdTerAnterior.CommandTimeout = 3000;
                #endregion

                //Inserta embargotercero
                #region Textos dcTerEmbargosGALBEDEX
                dcUpdTerEmbargosGALBEDEX.CommandText =
                    "UPDATE	LIQUIDACION_TCL SET LIQUIDACION_TCL.CODTERCERO = ( " +
                    @"SELECT E.CODTERCERO  
                      FROM NOVPERIODICA_TFM NP  
                      INNER JOIN EMBARGO_TFM E  
                      ON NP.DETORIGEN = E.CODEMBARGO  
                      WHERE NP.CODNOVPERIODICA = LIQUIDACION_TCL.SECUENCIANOVPERIODICA  
                      AND NP.CODORIGEN = 2  
                      AND E.CODTERCERO IS NOT NULL " +
                    ") " +
                    "WHERE LIQUIDACION_TCL.CODNOMINA = " + Motor.CrearParam(dcUpdTerEmbargosGALBEDEX, "Liquidacion") + " " +
                    "AND LIQUIDACION_TCL.SECUENCIANOVPERIODICA IS NOT NULL " +
                    "AND EXISTS ( " +
                    " SELECT * " +
                    " FROM ESQUEMAGRUPODET_TCL E " +
                    " , GRUPOPROCEDENCIADET_TCL P , PROCESOLIQUIDACION_TCL PL " +
                    " WHERE E.CODESQUEMA =LIQUIDACION_TCL.CODESQUEMA AND P.CODPROCEDENCIA =LIQUIDACION_TCL.CODPROCEDENCIA " +
                    " AND PL.CODNOMINA = LIQUIDACION_TCL.CODNOMINA   AND E.CODESQUEMAGRUPO =" +Motor.CrearParam(dcUpdTerEmbargosGALBEDEX, "Esquemas") + " " +
                    " AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcUpdTerEmbargosGALBEDEX, "Procedencias") + "  AND PL.ESTADO IN ('P','E') " +
                    " ) " +
                    " AND EXISTS ( " +
                    "SELECT E.CODTERCERO  " +
                    "FROM NOVPERIODICA_TFM NP " +
                    " INNER JOIN EMBARGO_TFM E ON NP.DETORIGEN = E.CODEMBARGO " +
                    "WHERE NP.CODNOVPERIODICA = LIQUIDACION_TCL.SECUENCIANOVPERIODICA " +
                    "AND NP.CODORIGEN = 2   AND E.CODTERCERO IS NOT NULL " +
                    ")";
                // The statement above is scoped by the line's SECUENCIANOVPERIODICA rather than by
                // concept type, so it touches lines of any TipoConcepto that carry that sequence.
                // It finds the NOVPERIODICA_TFM row with that code and CODORIGEN 2, then the
                // EMBARGO_TFM row whose CODEMBARGO equals its DETORIGEN, and takes that row's
                // CODTERCERO only when it is not NULL. Lines without such an embargo are left as
                // earlier steps set them.
                dcUpdTerEmbargosGALBEDEX.CommandTimeout = 3000;
                #endregion
            }

            #region Captura de excepciones
            catch (System.ApplicationException e)
            {
                // An ApplicationException, such as the unsupported-engine one above, is reported
                // with its message only. The general catch below reports e.ToString(), which
                // includes the stack trace.
                UtilHG.EventoCatch(e);                
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, e.Message);
                if (cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
            catch (System.Exception e)
            {
                UtilHG.EventoCatch(e);                
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, e.ToString());
                if (cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }  
            #endregion

            #endregion
        }

        /// <summary>
        /// With disposing true, the connection and all ten commands are disposed. The references
        /// are set to null in either case, so the object cannot run Ejecutar again after this call.
        /// </summary>
        public void DisposeObject(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcUpdLiqTerceros.Dispose();
                dcUpdLiqCuotas.Dispose();
                dcUpdLiqHoras.Dispose();
                dcUpdTerFondosEmpresa.Dispose();
                dcUpdTerFondos.Dispose();
                dcUpdTerEmbargos.Dispose();
                dcUpdTerOtros.Dispose();
                dcUpdTerEmpresa.Dispose();
                dcUpdTerAnterior.Dispose();
                dcUpdTerEmbargosGALBEDEX.Dispose();
            }
            cnBD = null;
            dcUpdLiqTerceros = null;
            dcUpdLiqCuotas = null;
            dcUpdLiqHoras = null;
            dcUpdTerFondosEmpresa = null;
            dcUpdTerFondos = null;
            dcUpdTerEmbargos = null;
            dcUpdTerOtros = null;
            dcUpdTerEmpresa = null;
            dcUpdTerAnterior = null;
            dcUpdTerEmbargosGALBEDEX = null;
        }

        /// <summary>
        /// Stores the call's inputs in fields and marks the request as in process. The XML is not
        /// checked here: ResultadoParametro parses it later, inside Ejecutar, where any error is
        /// caught and reported.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // PeticionBD is created here rather than in the constructor. That is why every method
            // that changes the request status depends on this call having happened first.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Lets the work be started where a method taking one object argument is expected. The
        /// argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole process: optional validation, the ordered updates, and the report of
        /// lines without a third party. Every outcome is written to the request status: cancelled
        /// and finished both end as Terminado, and exceptions end as Error.
        /// </summary>
        public void Ejecutar()
        {
            bool bErroneos = false;
           
            try
            {
                // Validation runs unless configuration 1015 holds a value other than S; the
                // default passed is S. When it is skipped, conflicting data reaches the scalar
                // subqueries below and can make an update fail instead.
                if (Motor.LeerConfiguracion(1015, "S") == "S")
                    bErroneos = DatosErroneos();

                #region Seccion de Control y errores
                // Only a true result from DatosErroneos skips the updates. The validation has
                // already written its error file at that point.
                if (!bErroneos)
                {
                    // Each ResultadoParametro call parses the XML again. Index 0 is bound as the
                    // nómina, 1 as the scheme group and 2 as the origin group, and the same three
                    // values are bound to every command below.
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Liquidacion");

                    //Aplicar terceros
                    Motor.ValorParam(dcUpdLiqTerceros, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdLiqTerceros, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdLiqTerceros, "Procedencias", ResultadoParametro(2));
                    // The reset must run before every assignment step, because each of those only
                    // writes the lines it matches and relies on the others being NULL.
                    Motor.EjecutarNoQuery(dcUpdLiqTerceros);

                    // The cuotas step runs unless configuration 1012 holds a value other than S;
                    // the default passed is S.
                    if (Motor.LeerConfiguracion(1012, "S") == "S")
                    {
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Cuotas de Novedades");

                        Motor.ValorParam(dcUpdLiqCuotas, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dcUpdLiqCuotas, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dcUpdLiqCuotas, "Procedencias", ResultadoParametro(2));
                        Motor.EjecutarNoQuery(dcUpdLiqCuotas);
                    }

                    // Overtime totals run on every execution, whatever the configuration values.
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Numero Horas Extras");

                    Motor.ValorParam(dcUpdLiqHoras, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdLiqHoras, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdLiqHoras, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdLiqHoras);

                    // The tercero steps run in this order, and each overwrites CodTercero on the
                    // lines it matches, so a line matched by several steps keeps the last value.
                    // An employee fund found next replaces a company fund set here, and the
                    // reintegro and GALBEDEX steps replace anything set before them.
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Fondos Empresa");

                    Motor.ValorParam(dcUpdTerFondosEmpresa, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerFondosEmpresa, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerFondosEmpresa, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerFondosEmpresa);

                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Fondos Empleado");

                    // The employee-fund step runs after the company-fund step, so on lines where
                    // both match, the employee's fund is the one kept.
                    Motor.ValorParam(dcUpdTerFondos, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerFondos, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerFondos, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerFondos);

                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Embargos");

                    // Embargo third parties are only set on type D lines, so other types keep the
                    // values set by the fund steps.
                    Motor.ValorParam(dcUpdTerEmbargos, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerEmbargos, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerEmbargos, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerEmbargos);

                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Otros Terceros");

                    Motor.ValorParam(dcUpdTerOtros, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerOtros, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerOtros, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerOtros);

                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Reintegros");

                    // The reintegro step replaces any earlier value on type D lines whose concept
                    // is of type I.
                    Motor.ValorParam(dcUpdTerEmpresa, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerEmpresa, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerEmpresa, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerEmpresa);

                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Tercero Anterior");

                    // The copy to CodTerceroAnt has to come after every step above and before the
                    // GALBEDEX step. Moving it would change which value is kept as the previous
                    // third party.
                    Motor.ValorParam(dcUpdTerAnterior, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(dcUpdTerAnterior, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(dcUpdTerAnterior, "Procedencias", ResultadoParametro(2));
                    Motor.EjecutarNoQuery(dcUpdTerAnterior);

                    // The GALBEDEX step runs only when configuration 6425 is set to S; the default
                    // passed is N.
                    if (Motor.LeerConfiguracion(6425, "N") == "S")
                    {
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Aplicando Terceros de Embargos GALBEDEX");

                        Motor.ValorParam(dcUpdTerEmbargosGALBEDEX, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dcUpdTerEmbargosGALBEDEX, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dcUpdTerEmbargosGALBEDEX, "Procedencias", ResultadoParametro(2));

                        Motor.EjecutarNoQuery(dcUpdTerEmbargosGALBEDEX);
                    }

                    // MostrarNoAplicados opens the connection again, writes the NoAplicados file
                    // and returns true when at least one line was listed.
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Verificando que le halla aplicado a todo el personal");
                    bool bLog = MostrarNoAplicados();

                    if (bLog)
                    {
                        // The file is stored only when it has content. In both branches the
                        // request ends as Terminado; the two differ only in the message.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Proceso Terminado. (Ver archivo de funcionarios sin aplicar)");
                    }
                    else
                    {
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Proceso Terminado");

                    }
                }
                else
                {
                    // Stores the ErroresControlados file written by DatosErroneos. The request is
                    // marked Terminado with a cancellation message, not Error, and no update has
                    // run.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Proceso Cancelado. (Ver archivo de errores)");
                }
            }
            catch (System.Exception e)
            {
                // Any failure, including a failing SQL statement or unreadable parameter XML,
                // leaves the request in state Error with the full exception text.
                UtilHG.EventoCatch(e);                
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Both reporting methods close the connection on their normal path. This close
                // covers exceptions that leave it open, and the early return in DatosErroneos when
                // the nómina is in the wrong state.
                if (cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
               
            #endregion
        }

        /// <summary>
        /// verifica si existen datos que no se pueden aplicar
        /// </summary>
        /// <returns></returns>
        public bool DatosErroneos()
        {
            // b becomes true once any section has written a row, and that becomes the result.
            // bPrim is reset for each section so that its title and column header are written
            // once, before its first row only.
            bool b = false;
            bool bPrim;
            string s = ",";
            // The file is started before any check, so even the nómina-state message goes into the
            // ErroresControlados file.
            prcHerramientas.inicializarGeneracionArchivo("ErroresControlados", "ErroresControlados", bArchivoBase);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Validando datos");

            // Opening an already open connection throws, so the connection must be closed on
            // entry. The constructor leaves it closed.
            cnBD.Open();

            // Parameter 0 is the nómina code, the same value bound as Liquidacion in every
            // command.
            string sNomina = this.ResultadoParametro(0).ToString();
            string sEstadoNomina = Util.NominaEstado(sNomina);
            StringBuilder sb;

            // Any state other than P or E cancels at once. The file holds a single line, and the
            // method returns true without closing the connection, which the finally block of
            // Ejecutar then closes.
            if (sEstadoNomina != "P" && sEstadoNomina != "E")
            {
                sb = new StringBuilder();
                sb.Append("El proceso de nomina " + sNomina + " NO se encuentra en estado P (EN PROCESO) o en estado E (EN SIMULACIÓN)");
                prcHerramientas.EscribirLinea(sb, true);
                prcHerramientas.TerminarGeneracionArchivo();
                return true;
            }

            #region cuotas cruzadas
            // Looks for type D lines that match more than one active periodic novelty with both
            // totals set. This is the same condition the cuotas update uses, so any vinculación
            // and concept listed here would make that update fail on Oracle or pick one novelty at
            // random on SQL Server.
            using (IDbCommand dcCuoCru = Motor.CrearCommand(cnBD))
            {
                dcCuoCru.CommandText =
                    "SELECT l.NumVinculacion, l.CodConcepto " +
                    "FROM Liquidacion_TCL l " +
                    "WHERE l.CodNomina = " + Motor.CrearParam(dcCuoCru, "Liquidacion") + " " +
                    "AND l.TipoConcepto IN ('D') " +
                    "AND EXISTS ( " +
                    " SELECT 'X' " +
                    "FROM EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p  " +
                    "WHERE  " +
                    "e.CodEsquema = l.CodEsquema  " +
                    "AND p.CodProcedencia = l.CodProcedencia  " +
                    "AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcCuoCru, "Esquemas") + "  " +
                    "AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcCuoCru, "Procedencias") + " ) " +
                    "AND ( " +
                    " SELECT COUNT(*) " +
                    " FROM NovPeriodica_TCL np " +
                    " WHERE " +
                    " np.NumVinculacion = l.NumVinculacion " +
                    " AND np.CodConcepto = l.CodConcepto " +
                    " AND np.ValorAcumulado IS NOT null " +
                    " AND np.ValorTotal IS NOT null " +
                    " AND np.FechaIni <= l.Fecha " +
                    " AND (np.FechaFin >= l.Fecha Or np.FechaFin is NULL) ) > 1";

                Motor.ValorParam(dcCuoCru, "Liquidacion", ResultadoParametro(0));
                Motor.ValorParam(dcCuoCru, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(dcCuoCru, "Procedencias", ResultadoParametro(2));

                // Each row becomes one CSV line. GetDecimal requires NumVinculacion to be numeric,
                // and GetString requires CodConcepto to be non-null text.
                using (IDataReader drCuoCru = dcCuoCru.ExecuteReader())
                {
                    bPrim = true;
                    while (drCuoCru.Read())
                    {
                        if (bPrim)
                        {
                            sb = new StringBuilder();
                            sb.Append("Informacion de NOVEDADES PERIODICAS (CUOTAS) con registros cruzados");
                            prcHerramientas.EscribirLinea(sb, true);
                            sb = new StringBuilder();
                            sb.Append("NUMVINCULACION" + s + "CODCONCEPTO");
                            prcHerramientas.EscribirLinea(sb, true);
                            bPrim = false;
                            b = true;
                        }
                        sb = new StringBuilder();
                        // The separator s is a comma, so a value that contains a comma would shift
                        // the columns of the file.
                        sb.Append(drCuoCru.GetDecimal(0).ToString() + s);
                        sb.Append(drCuoCru.GetString(1));
                        prcHerramientas.EscribirLinea(sb, true);
                    }
                }
            }
            #endregion

            #region FondoEmpresa cruzados
            // Lists fund types rather than lines: a type appears once if any A or D line in scope
            // has more than one FondoEmpresa_TPP row valid on its Fecha for its scheme or for all
            // schemes. This mirrors the condition of the company-fund update.
            using (IDbCommand dcTerFonEmpCru = Motor.CrearCommand(cnBD))
            {
                dcTerFonEmpCru.CommandText =
                    "SELECT ft.CodFondoTipo, ft.FondoTipo " +
                    "FROM FondoTipo_TPP ft " +
                    "WHERE EXISTS ( " +
                    " SELECT 'X' " +
                    " FROM " +
                    " Liquidacion_TCL l , " +
                    " Concepto_TCL c " +
                    " WHERE " +
                    " c.CodConcepto = l.CodConcepto " +
                    " AND c.TipoTercero = 'F' " +
                    " AND c.CodFondoTipo = ft.CodFondoTipo " +
                    " AND l.CodNomina = " + Motor.CrearParam(dcTerFonEmpCru, "Liquidacion") + " " +
                    " AND l.TipoConcepto IN ('A', 'D') " +
                    " AND EXISTS ( " +
                    "  SELECT 'X' " +
                    "  FROM  " +
                    "  EsquemaGrupoDet_TCL e, " +
                    "  GrupoProcedenciaDet_TCL p, " +
                    "  ProcesoLiquidacion_TCL pl " +
                    "  WHERE " +
                    "  e.CodEsquema = l.CodEsquema " +
                    "  AND p.CodProcedencia = l.CodProcedencia " +
                    "  AND pl.CodNomina = l.CodNomina " +
                    "  AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcTerFonEmpCru, "Esquemas") + " " +
                    "  AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcTerFonEmpCru, "Procedencias") + " " +
                    "  AND pl.Estado IN ('P','E') " +
                    " ) " +
                    " AND ( " +
                    "  SELECT COUNT(*) " +
                    "  FROM " +
                    "  FondoEmpresa_TPP fe " +
                    "  WHERE " +
                    "  fe.TipoFondo = c.CodFondoTipo " +
                    "  AND fe.FechaIni <= l.Fecha " +
                    "  AND (fe.FechaFin >= l.Fecha or fe.FechaFin IS NULL) " +
                    "  AND (fe.CodEsquema = l.CodEsquema OR fe.CodEsquema IS NULL) " +
                    " ) > 1 " +
                    ")";

                Motor.ValorParam(dcTerFonEmpCru, "Liquidacion", ResultadoParametro(0));
                Motor.ValorParam(dcTerFonEmpCru, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(dcTerFonEmpCru, "Procedencias", ResultadoParametro(2));

                using (IDataReader drTerFonEmpCru = dcTerFonEmpCru.ExecuteReader())
                {
                    bPrim = true;
                    while (drTerFonEmpCru.Read())
                    {
                        if (bPrim)
                        {
                            sb = new StringBuilder();
                            sb.Append("Informacion de FONDOS EMPRESA con registros cruzados");
                            prcHerramientas.EscribirLinea(sb, true);
                            sb = new StringBuilder();
                            sb.Append("CODFONDOTIPO" + s + "FONDOTIPO");
                            prcHerramientas.EscribirLinea(sb, true);
                            bPrim = false;
                            b = true;
                        }
                        sb = new StringBuilder();
                        sb.Append(drTerFonEmpCru.GetDecimal(0).ToString() + s);
                        sb.Append(drTerFonEmpCru.GetString(1));
                        prcHerramientas.EscribirLinea(sb, true);
                    }
                }
            }
            #endregion
            #region FondoEmpleado cruzados
            // Counts the employee's affiliations of the concept's fund type using the rule for
            // origins other than 13: effective by Fecha and not disaffiliated before it. It
            // applies that rule to lines of every origin. Each offending line is listed, so one
            // employee can appear once per concept and line.
            using (IDbCommand dcTerFonEmpCru = Motor.CrearCommand(cnBD))
            {
                dcTerFonEmpCru.CommandText =
                    "SELECT l.CodEmpleado, c.CodFondoTipo, c.CodConcepto "+
                    "FROM  Liquidacion_TCL l, Concepto_TCL c "+
                    "WHERE "+
                    "  c.CodConcepto = l.CodConcepto "+
                    "  AND l.CodNomina = "+ Motor.CrearParam(dcTerFonEmpCru, "Liquidacion")+" "+
                    "  AND l.TipoConcepto IN ('D', 'A') "+
                    "  AND c.TipoTercero = 'F' "+
                    " AND EXISTS ( "+
                    " SELECT 'X' "+
                    " FROM EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p "+
                    " WHERE "+
                    "  e.CodEsquema = l.CodEsquema "+
                    "  AND p.CodProcedencia = l.CodProcedencia "+
                    "  AND e.CodEsquemaGrupo = "+Motor.CrearParam(dcTerFonEmpCru, "Esquemas")+" "+
                    "  AND p.CodGrupoProcedencia = "+Motor.CrearParam(dcTerFonEmpCru, "Procedencias")+" " +
                    ") "+
                    "  AND ( "+
                    " SELECT COUNT(*) "+
                    " FROM "+
                    " Vinculacion_TPP v , FondoXEmpleado_TPP fe "+
                    " WHERE "+
                    " v.NumVinculacion = l.NumVinculacion "+
                    " AND fe.CodEmpleado = v.CodEmpleado "+
                    " AND fe.CodFondoTipo = c.CodFondoTipo "+
                    " AND fe.FechaEfectiva <= l.Fecha "+
                    " AND (fe.FechaDesaFiliacion >= l.Fecha OR fe.FechaDesaFiliacion IS null)"+
                    ") > 1";

                Motor.ValorParam(dcTerFonEmpCru, "Liquidacion", ResultadoParametro(0));
                Motor.ValorParam(dcTerFonEmpCru, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(dcTerFonEmpCru, "Procedencias", ResultadoParametro(2));

                using (IDataReader drTerFonEmpCru = dcTerFonEmpCru.ExecuteReader())
                {
                    bPrim = true;
                    while (drTerFonEmpCru.Read())
                    {
                        if (bPrim)
                        {
                            sb = new StringBuilder();
                            sb.Append("Informacion de FONDOS EMPLEADO con registros cruzados");
                            prcHerramientas.EscribirLinea(sb, true);
                            sb = new StringBuilder();
                            sb.Append("CODEMPLEADO" + s + "CODFONDOTIPO" + s + "CODCONCEPTO");
                            prcHerramientas.EscribirLinea(sb, true);
                            bPrim = false;
                            b = true;
                        }
                        sb = new StringBuilder();
                        sb.Append(drTerFonEmpCru.GetDecimal(0).ToString() + s);
                        // GetValue is used for CodFondoTipo so that a database NULL is accepted;
                        // DBNull.ToString() gives an empty string, which leaves an empty column.
                        sb.Append(drTerFonEmpCru.GetValue(1)?.ToString() + s);         
                        sb.Append(drTerFonEmpCru.GetString(2));
                        prcHerramientas.EscribirLinea(sb, true);
                    }
                }
            }
            #endregion
            #region Embargo cruzados
            // Looks for type D lines with TipoTercero J that match more than one active embargo
            // novelty (Origen 2, DetOrigen = NumEmbargo). Its date test does not include the
            // RetiroFecha branch used by the embargo update, so it counts novelties that are
            // active on the line's Fecha itself.
            using (IDbCommand dcTerEmbCru = Motor.CrearCommand(cnBD))
            {
                dcTerEmbCru.CommandText =
                    "SELECT l.NumVinculacion, l.CodConcepto " +
                    "FROM Liquidacion_TCL l, Concepto_TCL c " +
                    "WHERE c.CodConcepto = l.CodConcepto " +
                    "AND l.CodNomina = " + Motor.CrearParam(dcTerEmbCru, "Liquidacion") + " " +
                    "AND l.TipoConcepto IN ('D') " +
                    "AND c.TipoTercero = 'J' " +
                    "AND EXISTS ( " +
                    " SELECT 'X' " +
                    " FROM EsquemaGrupoDet_TCL e, GrupoProcedenciaDet_TCL p " +
                    " WHERE  " +
                    "  e.CodEsquema = l.CodEsquema " +
                    "  AND p.CodProcedencia = l.CodProcedencia " +
                    "  AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcTerEmbCru, "Esquemas") + " " +
                    "  AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcTerEmbCru, "Procedencias") + " " +

                    ") " +
                    "AND ( " +
                    " SELECT COUNT(*) " +
                    " FROM " +
                    " NovPeriodica_TCL np , Embargo_TCL e " +
                    " WHERE " +
                    " e.NumVinculacion = np.NumVinculacion " +
                    "  AND e.NumEmbargo = np.DetOrigen " +
                    "  AND np.NumVinculacion = l.NumVinculacion " +
                    "  AND np.CodConcepto = l.CodConcepto " +
                    "  AND np.Origen = 2 " +
                    "  AND np.FechaIni <= l.Fecha " +
                    "  AND (np.FechaFin >= l.Fecha Or np.FechaFin is NULL) " +

                    ") > 1";

                Motor.ValorParam(dcTerEmbCru, "Liquidacion", ResultadoParametro(0));
                Motor.ValorParam(dcTerEmbCru, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(dcTerEmbCru, "Procedencias", ResultadoParametro(2));

                using (IDataReader drTerEmbCru = dcTerEmbCru.ExecuteReader())
                {
                    bPrim = true;
                    while (drTerEmbCru.Read())
                    {
                        if (bPrim)
                        {
                            sb = new StringBuilder();
                            sb.Append("Informacion de NOVEDADES PERIODICAS (EMBARGOS) con registros cruzados");
                            prcHerramientas.EscribirLinea(sb, true);
                            sb = new StringBuilder();
                            sb.Append("NUMVINCULACION" + s + "CODCONCEPTO");
                            prcHerramientas.EscribirLinea(sb, true);
                            bPrim = false;
                            b = true;
                        }
                        sb = new StringBuilder();
                        sb.Append(drTerEmbCru.GetDecimal(0).ToString() + s);
                        sb.Append(drTerEmbCru.GetString(1));
                        prcHerramientas.EscribirLinea(sb, true);
                    }
                }
            }
            #endregion
            // On this path the connection is closed here, so MostrarNoAplicados can open it again
            // later in Ejecutar.
            if(cnBD.State==System.Data.ConnectionState.Open)
                cnBD.Close();
            // The file is finished even when no section wrote a row. Ejecutar stores it only when
            // the result is true.
            prcHerramientas.TerminarGeneracionArchivo();
            return b;
        }
        /// <summary>
        /// verifica si existen datos que no se pueden aplicar
        /// </summary>
        /// <returns></returns>
        public bool MostrarNoAplicados()
        {
            // b serves both as the result and as the flag that the column header has been written,
            // so the header is written once, before the first row.
            bool b = false;
            StringBuilder sb;
            string s = ",";
            // A second file, separate from ErroresControlados. Since the header is written only
            // when a row is found, an empty result leaves the file with no lines.
            prcHerramientas.inicializarGeneracionArchivo("NoAplicados", "NoAplicados", bArchivoBase);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Buscando registros no aplicados");

            // DatosErroneos closed the connection on its normal path, so this open does not meet
            // an already open connection.
            cnBD.Open();
            #region registros con tercero nulos
            using (IDbCommand dcTerNull = Motor.CrearCommand(cnBD))
            {
                // Lists lines of types D and A that still have no third party after all steps.
                // GROUP BY writes each vinculación and concept once, even when several lines share
                // them. Lines of types I, F and P are not checked.
                dcTerNull.CommandText =
                    "SELECT l.NumVinculacion, l.CodConcepto " +
                    "FROM " +
                    " Liquidacion_TCL l " +
                    "WHERE " +
                    " l.CodNomina = " + Motor.CrearParam(dcTerNull, "Liquidacion") + " " +
                    " AND l.TipoConcepto IN('D','A') " +
                    " AND l.CodTercero IS null " +
                    " AND EXISTS( " +
                    " SELECT 'X' FROM EsquemaGrupoDet_TCL e,GrupoProcedenciaDet_TCL p " +
                    " WHERE " +
                    " e.CodEsquema = l.CodEsquema " +
                    " AND p.CodProcedencia = l.CodProcedencia " +
                    " AND e.CodEsquemaGrupo = " + Motor.CrearParam(dcTerNull, "Esquemas") + " " +
                    " AND p.CodGrupoProcedencia = " + Motor.CrearParam(dcTerNull, "Procedencias") + " " +
                    " ) " +
                    "GROUP BY l.NumVinculacion, l.CodConcepto";
                Motor.ValorParam(dcTerNull, "Liquidacion", ResultadoParametro(0));
                Motor.ValorParam(dcTerNull, "Esquemas", ResultadoParametro(1));
                Motor.ValorParam(dcTerNull, "Procedencias", ResultadoParametro(2));

                using (IDataReader drTerNull = dcTerNull.ExecuteReader())
                {
                    while (drTerNull.Read())
                    {
                        if (!b)
                        {
                            sb = new StringBuilder();
                            sb.Append("VINCULACION" + s + "CONCEPTO");
                            // Special characters are replaced in both the header and the rows of
                            // this file. The ErroresControlados file does not get this
                            // replacement.
                            sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                            prcHerramientas.EscribirLinea(sb, true);
                            b = true;
                        }
                        sb = new StringBuilder();
                        sb.Append(drTerNull.GetDecimal(0).ToString() + s);
                        sb.Append(drTerNull.GetString(1));
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                        prcHerramientas.EscribirLinea(sb, true);
                    }
                }
            }
            #endregion
            if (cnBD.State == System.Data.ConnectionState.Open)
                cnBD.Close();
            prcHerramientas.TerminarGeneracionArchivo();
            return b;
        }
        /// <summary>
        /// Recupera el resultado del parametro indicado por el indice
        /// </summary>
        /// <param name="iIndex">Indice que indica el parametro que se desea recuperar del XML de parametros</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Reads one parameter from the request XML by position. Index 0 is the nómina, 1 the
            // scheme group and 2 the origin group, as Ejecutar binds them.
            decimal codParametro;
            object ResultadoParametro;
            string tipoDato;

            // The document is loaded on every call, so one Ejecutar run parses it dozens of times.
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);
            // Only the first PeticionReporte element is used. If there is none, or its Params
            // child is missing, the chained calls throw NullReferenceException.
            XmlNode PeticionReporte = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList returns null for an index past the end, so asking for a parameter that
            // is not present fails on the next line with NullReferenceException.
            XmlNode parametro = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be text that decimal.Parse accepts in the current culture, or a
            // FormatException stops the caller.
            codParametro = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);

            tipoDato = parametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F turns the value into a DateTime, parsed exactly as a four-digit year,
            // month and day; with a null provider the slash matches the current culture's date
            // separator. Every other type is returned as the raw text, so the nómina and group
            // codes reach ValorParam as strings.
            if (tipoDato == "F")
                ResultadoParametro = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ResultadoParametro = parametro.SelectSingleNode("Valor").InnerText.ToString();

            return ResultadoParametro;
        }
    }
}
