/*
 * Builds a vacation ledger as a delimited file. It loads a list of payroll concepts and generates
 * SQL that spreads each concept's liquidated value across the vacation segments in the requested
 * employee and date ranges. It then writes one line per segment through HerramientasReportes.
 * Inicializar must run first, because it stores the request XML, request code and flags that
 * Ejecutar and ResultadoParametro read. Ejecutar opens a connection, writes a header and the data
 * rows, and closes the file. It then converts the file to XLSX with SpreadsheetLight or keeps it
 * as text, stores it against the request, and reports progress, completion or the caught exception
 * through PeticionBD.CambiarEstado.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using SpreadsheetLight;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Holds the state of one report run: the constructor and Inicializar fill the fields, and
    /// Ejecutar consumes them.
    /// </summary>
    public class LibroVacaciones_TCL : EVROLIN.HG.BD.BaseBD, IArchivosPLanos
    {
        #region Variables Globales

        /// <summary>
        /// Receives the output lines and later converts and stores the file. Ejecutar calls
        /// inicializarGeneracionArchivo before any EscribirLinea, and TerminarGeneracionArchivo
        /// after the last EscribirLinea.
        /// </summary>
        HerramientasReportes prcHerramientas;

        //global
        string sParamXML = "";
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection after
        /// the using block or after an exception.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Writes request status changes. Inicializar replaces the instance created by the
        /// constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request deserialized from the same XML. Only its Formato is read, to choose between XLSX
        /// and plain text output.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Request key passed with every status change and with the file insertion.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to both file insertion calls.
        /// </summary>
        private bool bArchivoBase;

        private UtilHG Funcion;

        #endregion


        /// <summary>
        /// Gives the helper objects the base class Motor, so report writing and status updates use
        /// the same database engine and provider.
        /// </summary>
        public LibroVacaciones_TCL(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(base.Motor);
            bdPeticion = new PeticionBD(base.Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Fits delegates that take one object argument. The argument is ignored and the
        /// parameterless overload does all the work.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();

        }

        /// <summary>
        /// Runs the whole report. Any exception is caught, logged and stored as the request's Error
        /// status instead of being rethrown, so a caller can only see a failure through the request
        /// state.
        /// </summary>
        public void Ejecutar()
        {
            // Every line is built with this separator, and TextToExcel splits columns on it as a
            // char. It must stay a single character, or char.Parse throws.
            string sSeparador = ";";
            // Counts data rows; used only for the progress messages.
            decimal iCont; iCont = decimal.Zero;
            string sFormatoFechaXLSX = "dd/MM/yyyy";

            try
            {
                // Read first. If Inicializar was not called, oPeticionReporte is null, this
                // throws, and the catch records the failure.
                string sFormato = oPeticionReporte.Formato;
                using (cnBD = base.Motor.CrearConnection())
                {
                    // Opens the output file before the header and rows are written to it.
                    prcHerramientas.inicializarGeneracionArchivo("LibroVacaciones_TCL", "LibroVacaciones_TCL", bArchivoBase);
                    cnBD.Open();


                    #region Variables
                    StringBuilder sbDatos;
                    #endregion

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        #region Consulta
                        // The pivot columns in the SQL, the header names and the values read from
                        // ordinal 12 onward all come from this list in the same order. Any change
                        // must keep the three aligned.
                        var conceptos = new List<(string cod, string nom, string tipo)>();
                        using (IDbCommand cmdCol = Motor.CrearCommand(cnBD))
                        {
                            // The SQL fixes the column order: type BN first, then B, T and D, and
                            // any other type last. Within a type, concepts are sorted by name, so
                            // every run yields the same column layout.
                            cmdCol.CommandText = @"
                                SELECT
                                    AD.CODENTRADA  AS CODCONCEPTO,
                                    C.CONCEPTO     AS CONCEPTO,
                                    AD.CODSALIDA   AS TIPO
                                FROM ALIASNUMERO_TH A
                                INNER JOIN ALIASNUMERODET_TH AD ON A.CODALIASNUMERO = AD.CODALIASNUMERO
                                INNER JOIN CONCEPTO_TCL C ON AD.CODENTRADA = C.CODCONCEPTO
                                WHERE A.CODALIASNUMERO = 'CONCLIBROVACTCL'
                                ORDER BY
                                    CASE AD.CODSALIDA
                                        WHEN 'BN' THEN 1
                                        WHEN 'B'  THEN 2
                                        WHEN 'T'  THEN 3
                                        WHEN 'D'  THEN 4
                                        ELSE 99
                                    END,
                                    C.CONCEPTO";

                            using (var r = cmdCol.ExecuteReader())
                            {
                                while (r.Read())
                                {
                                    // GetString throws on a NULL, so all three columns must be
                                    // non-null. A code with no CONCEPTO_TCL row is dropped by the
                                    // inner join and gets no column.
                                    conceptos.Add((
                                        r.GetString(0), // CODCONCEPTO
                                        r.GetString(1), // CONCEPTO
                                        r.GetString(2)  // TIPO: T, D, B, BN
                                    ));
                                }
                            }
                        }
                        #endregion

                        #region Armado del Reporte Base de Vacaciones
                        var sb = new StringBuilder();
                        // The parameters are created first so their placeholder text can be
                        // spliced into the SQL. Their values are set only after CommandText is
                        // assigned.
                        var emp = Motor.CrearParam(cmd, "EmpleadoIni");
                        var empf = Motor.CrearParam(cmd, "EmpleadoFin");
                        var fi = Motor.CrearParam(cmd, "FechaIni");
                        var ff = Motor.CrearParam(cmd, "FechaFin");
                        var cc = Motor.CrearParam(cmd, "CentroCosto");
                        var esq = Motor.CrearParam(cmd, "Esquemas");

                        // The provider's concatenation token. It appends '%' to the CentroCosto
                        // parameter in the LIKE conditions, so the value matches as a prefix of
                        // the centre cost.
                        var qf = Motor.Sql.Concat();

                        // 1. SEG agrupa y calcula el total de días del proceso completo (DIAS_TOTAL_PROCESO)
                        sb.AppendLine("WITH SEG AS (");
                        // SEG returns one row per taken-vacation segment. Each row holds the time
                        // (T) and money (D) days of the segment's period, plus window totals over
                        // every segment that shares NUMVINCULACION and CODNOMINA. Example: two
                        // segments with 4 and 6 time days both get DIAS_TOTAL_PROCESO_T = 10.
                        sb.AppendLine("    SELECT");
                        sb.AppendLine("        EM.EMPLEADO,");
                        sb.AppendLine("        TD.TIPODOCUMENTO,");
                        sb.AppendLine("        EM.NUMDOCUMENTO,");
                        sb.AppendLine("        V.FECHAINGRESOEMPRESA,");
                        sb.AppendLine("        V.CODEMPLEADO AS CODEMPLEADO,");
                        sb.AppendLine("        VCD.PERIODO,");
                        sb.AppendLine("        VCD.FECHAINI AS FECHAINIPERIODO,");
                        sb.AppendLine("        VCD.FECHAFIN AS FECHAFINPERIODO,");
                        sb.AppendLine("        VCD.DIAS     AS DIASDERECHO,");
                        sb.AppendLine("        VT.FECHAINI,");
                        sb.AppendLine("        VT.FECHAFIN,");
                        sb.AppendLine("        COALESCE(VTD.DIAS_T, 0) AS DIASHABILESTOMADOSTIEMPO,");
                        sb.AppendLine("        COALESCE(VTD.DIAS_D, 0) AS DIASHABILESTOMADOSDINERO,");
                        sb.AppendLine("        SUM(COALESCE(VTD.DIAS_T, 0)) OVER (PARTITION BY VT.NUMVINCULACION, X.CODNOMINA) AS DIAS_TOTAL_PROCESO_T,");
                        sb.AppendLine("        SUM(COALESCE(VTD.DIAS_D, 0)) OVER (PARTITION BY VT.NUMVINCULACION, X.CODNOMINA) AS DIAS_TOTAL_PROCESO_D,");
                        sb.AppendLine("        (COALESCE(VTD.DIAS_T, 0) + COALESCE(VTD.DIAS_D, 0)) AS DIAS_TRAMO,");
                        sb.AppendLine("        SUM(COALESCE(VTD.DIAS_T, 0) + COALESCE(VTD.DIAS_D, 0)) OVER (PARTITION BY VT.NUMVINCULACION, X.CODNOMINA) AS DIAS_TOTAL_PROCESO,");
                        sb.AppendLine("        VT.NUMVINCULACION,");
                        sb.AppendLine("        VT.PROCESO,");
                        sb.AppendLine("        VT.FECHALIQUIDACION");
                        sb.AppendLine("    FROM VACACIONESTOMADAS2_VICL VT");
                        sb.AppendLine("    LEFT JOIN (");
                        // VTD reduces the detail rows to one per NUMVINCULACION, PROCESO and
                        // PERIODO, and splits the days by TIPODISFRUTE. A NULL DIAS counts as 0.
                        sb.AppendLine("        SELECT");
                        sb.AppendLine("            NUMVINCULACION,");
                        sb.AppendLine("            PROCESO,");
                        sb.AppendLine("            PERIODO,");
                        sb.AppendLine("            SUM(CASE WHEN TIPODISFRUTE = 'T' THEN COALESCE(DIAS,0) ELSE 0 END) AS DIAS_T,");
                        sb.AppendLine("            SUM(CASE WHEN TIPODISFRUTE = 'D' THEN COALESCE(DIAS,0) ELSE 0 END) AS DIAS_D");
                        sb.AppendLine("        FROM VACACIONESTOMADASDET_TCL");
                        sb.AppendLine("        GROUP BY NUMVINCULACION, PROCESO, PERIODO");
                        sb.AppendLine("    ) VTD");
                        sb.AppendLine("        ON VTD.NUMVINCULACION = VT.NUMVINCULACION");
                        sb.AppendLine("       AND VTD.PROCESO        = VT.PROCESO");
                        sb.AppendLine("    INNER JOIN VACACIONESDERECHO_TCL VCD");
                        sb.AppendLine("        ON VCD.NUMVINCULACION = VT.NUMVINCULACION");
                        sb.AppendLine("       AND VCD.PERIODO        = VTD.PERIODO");
                        sb.AppendLine("    INNER JOIN VINCULACION_TPP V");
                        sb.AppendLine("        ON V.NUMVINCULACION = VT.NUMVINCULACION");
                        sb.AppendLine("    INNER JOIN EMPLEADO_VIPP EM");
                        sb.AppendLine("        ON EM.CODEMPLEADO = V.CODEMPLEADO");
                        sb.AppendLine("    INNER JOIN TIPODOCUMENTO_TPP TD");
                        sb.AppendLine("        ON TD.CODTIPODOCUMENTO = EM.CODTIPODOCUMENTO");
                        // Matches each segment to the liquidation period whose date range contains
                        // its FECHALIQUIDACION. That period's CODNOMINA is the second key of the
                        // window totals.
                        sb.AppendLine("    INNER JOIN PROCESOLIQUIDACIONDET_TCL X");
                        sb.AppendLine("        ON VT.FECHALIQUIDACION BETWEEN X.FECHAINI AND X.FECHAFIN");
                        sb.AppendLine("    WHERE");
                        // Both ranges are inclusive through BETWEEN. The date filter checks only
                        // the segment start date.
                        sb.AppendLine("        V.CODEMPLEADO BETWEEN " + emp + " AND " + empf);
                        sb.AppendLine("        AND VT.FECHAINI BETWEEN " + fi + " AND " + ff);
                        sb.AppendLine("        AND VT.ESTADO IN ('H','R')");
                        // Keeps a segment only if its liquidation period has at least one value
                        // posted for a concept in the CONCLIBROVACTCL list, with process codes 13,
                        // 20 and 21 excluded.
                        sb.AppendLine("        AND EXISTS (");
                        sb.AppendLine("            SELECT 1");
                        sb.AppendLine("            FROM LIQUIDACION_TCL LQ");
                        sb.AppendLine("            WHERE LQ.CODNOMINA = X.CODNOMINA");
                        sb.AppendLine("              AND LQ.NUMVINCULACION = VT.NUMVINCULACION");
                        sb.AppendLine("              AND LQ.CODPROCESO NOT IN (13, 20, 21)");
                        sb.AppendLine("              AND LQ.CODCONCEPTO IN (");
                        sb.AppendLine("                  SELECT AD.CODENTRADA");
                        sb.AppendLine("                  FROM ALIASNUMERO_TH A");
                        sb.AppendLine("                  INNER JOIN ALIASNUMERODET_TH AD ON A.CODALIASNUMERO = AD.CODALIASNUMERO");
                        sb.AppendLine("                  WHERE A.CODALIASNUMERO = 'CONCLIBROVACTCL'");
                        sb.AppendLine("              )");
                        sb.AppendLine("        )");
                        // Keeps only contracts that have a detail row whose centre cost starts
                        // with the CentroCosto value and whose scheme belongs to the Esquemas
                        // group.
                        sb.AppendLine("        AND EXISTS (");
                        sb.AppendLine("            SELECT 1");
                        sb.AppendLine("            FROM VINCULACIONDET_TPP VIN");
                        sb.AppendLine("            WHERE VIN.CODEMPLEADO    = V.CODEMPLEADO");
                        sb.AppendLine("              AND VIN.NUMVINCULACION = V.NUMVINCULACION");
                        sb.AppendLine("              AND VIN.CODCENTROCOSTO LIKE " + cc + " " + qf + " '%'");
                        sb.AppendLine("              AND EXISTS (");
                        sb.AppendLine("                  SELECT 1");
                        sb.AppendLine("                  FROM ESQUEMAGRUPODET_TCL E");
                        sb.AppendLine("                  WHERE E.CODESQUEMA      = VIN.CODESQUEMA");
                        sb.AppendLine("                    AND E.CODESQUEMAGRUPO = " + esq);
                        sb.AppendLine("              )");
                        sb.AppendLine("        )");
                        sb.AppendLine(")");

                        // 2. Select final con PIVOT dinámico liviano
                        if (conceptos.Count == 0)
                        {
                            // With no concepts there is nothing to pivot. This branch keeps the
                            // fixed columns but uses WHERE 1 = 0, so no rows come back and the
                            // file holds only the header ending in SIN_CONCEPTOS.
                            sb.AppendLine("SELECT");
                            sb.AppendLine("    S.EMPLEADO,");
                            sb.AppendLine("    S.TIPODOCUMENTO,");
                            sb.AppendLine("    S.NUMDOCUMENTO,");
                            sb.AppendLine("    S.FECHAINGRESOEMPRESA,");
                            sb.AppendLine("    S.PERIODO,");
                            sb.AppendLine("    S.FECHAINIPERIODO,");
                            sb.AppendLine("    S.FECHAFINPERIODO,");
                            sb.AppendLine("    S.DIASDERECHO,");
                            sb.AppendLine("    S.FECHAINI,");
                            sb.AppendLine("    S.FECHAFIN,");
                            sb.AppendLine("    S.DIASHABILESTOMADOSTIEMPO,");
                            sb.AppendLine("    S.DIASHABILESTOMADOSDINERO,");
                            sb.AppendLine("    0 AS SIN_CONCEPTOS");
                            sb.AppendLine("FROM SEG S");
                            sb.AppendLine("WHERE 1 = 0");
                        }
                        else
                        {
                            // The fixed columns occupy ordinals 0 to 11 in this order. The reader
                            // loop depends on that order and on the concepts starting at ordinal
                            // 12.
                            sb.AppendLine("SELECT");
                            sb.AppendLine("    S.EMPLEADO,");
                            sb.AppendLine("    S.TIPODOCUMENTO,");
                            sb.AppendLine("    S.NUMDOCUMENTO,");
                            sb.AppendLine("    S.FECHAINGRESOEMPRESA,");
                            sb.AppendLine("    S.PERIODO,");
                            sb.AppendLine("    S.FECHAINIPERIODO,");
                            sb.AppendLine("    S.FECHAFINPERIODO,");
                            sb.AppendLine("    S.DIASDERECHO,");
                            sb.AppendLine("    S.FECHAINI,");
                            sb.AppendLine("    S.FECHAFIN,");
                            sb.AppendLine("    S.DIASHABILESTOMADOSTIEMPO,");
                            sb.AppendLine("    S.DIASHABILESTOMADOSDINERO,");

                            // Definición del tipo de dato "Decimal" provisto por el Proveedor del motor (evita problemas de cast entre BDs y Framework)
                            string decType = "DECIMAL(18,6)";
                            // Providers other than Oracle and SQL Server keep the DECIMAL(18,6)
                            // default.
                            switch (Motor.Certificado.ProveedorBD)
                            {
                                case EVROLIN.HG.BD.EnumProveedorBD.OracleClient: decType = "NUMBER(18,6)"; break;
                                case EVROLIN.HG.BD.EnumProveedorBD.SqlClient: decType = "DECIMAL(18,6)"; break;
                            }
                            // Casting both operands keeps the day ratio fractional. With integer
                            // day counts, SQL Server would divide as integers and turn 5 / 10 into
                            // 0.
                            Func<string, string> cast = (expr) => $"CAST({expr} AS {decType})";
                            string zero = cast("0");

                            for (int i = 0; i < conceptos.Count; i++)
                            {
                                var c = conceptos[i];
                                // Single quotes are doubled because the code is embedded as a
                                // string literal in the CASE. The same escaped text also forms the
                                // column alias.
                                string codSql = c.cod.Replace("'", "''");
                                string alias = "CONC_" + codSql;
                                // A null or padded type is normalized first; an unknown type falls
                                // through to the default case.
                                string tipo = (c.tipo ?? "").Trim().ToUpperInvariant();

                                string expr;

                                switch (tipo)
                                {
                                    // Time concepts are prorated by the segment's share of the
                                    // process's time days. Example: VALOR 1000, 5 time days and
                                    // DIAS_TOTAL_PROCESO_T 10 give 1000 * (5 / 10) = 500. NULLIF
                                    // turns a zero total into NULL, so the product is NULL instead
                                    // of a division error.
                                    case "T":
                                        expr = $"{cast("LIQ.VALOR")} * (" +
                                               $"{cast("S.DIASHABILESTOMADOSTIEMPO")} / NULLIF(" +
                                               $"{cast("S.DIAS_TOTAL_PROCESO_T")}, {zero}))";
                                        break;

                                    // Same proration as T, but with the segment's money days over
                                    // the process's money total.
                                    case "D":
                                        expr = $"{cast("LIQ.VALOR")} * (" +
                                               $"{cast("S.DIASHABILESTOMADOSDINERO")} / NULLIF(" +
                                               $"{cast("S.DIAS_TOTAL_PROCESO_D")}, {zero}))";
                                        break;

                                    // Prorated by the segment's combined days over the combined
                                    // process total. Example: a segment with 3 time and 2 money
                                    // days, out of 20 in the process, gets a quarter of VALOR.
                                    case "B":
                                        expr = $"{cast("LIQ.VALOR")} * (" +
                                               $"{cast("S.DIAS_TRAMO")} / NULLIF(" +
                                               $"{cast("S.DIAS_TOTAL_PROCESO")}, {zero}))";
                                        break;

                                    // BN and any unrecognized type put the full VALOR on every
                                    // matching segment row, with no proration.
                                    case "BN":
                                    default:
                                        expr = $"{cast("LIQ.VALOR")}";
                                        break;
                                }

                                // Each concept becomes one summed column, and rows of other
                                // concepts add 0. SUM skips the NULLs produced by NULLIF, so a
                                // column whose only matches were NULL comes back NULL and is
                                // written as an empty field.
                                sb.Append("    SUM(CASE WHEN LIQ.CODCONCEPTO = '").Append(codSql)
                                  .Append("' THEN ").Append(expr).Append(" ELSE 0 END) AS ").Append(alias);
                                // The last column gets no comma, since FROM follows directly.
                                if (i < conceptos.Count - 1) sb.AppendLine(","); else sb.AppendLine();
                            }

                            sb.AppendLine("FROM SEG S");
                            // Joins every posted value of the contract. The conditions that follow
                            // narrow it to listed concepts, allowed processes, and a contract
                            // detail in the chosen centre cost and scheme group.
                            sb.AppendLine("INNER JOIN LIQUIDACION_TCL LIQ");
                            sb.AppendLine("    ON LIQ.NUMVINCULACION = S.NUMVINCULACION");
                            sb.AppendLine("   AND LIQ.CODPROCESO NOT IN (13, 20, 21)");
                            sb.AppendLine("   AND LIQ.CODCONCEPTO IN (");
                            sb.AppendLine("        SELECT AD.CODENTRADA");
                            sb.AppendLine("        FROM ALIASNUMERO_TH A");
                            sb.AppendLine("        INNER JOIN ALIASNUMERODET_TH AD ON A.CODALIASNUMERO = AD.CODALIASNUMERO");
                            sb.AppendLine("        WHERE A.CODALIASNUMERO = 'CONCLIBROVACTCL'");
                            sb.AppendLine("   )");
                            sb.AppendLine("   AND EXISTS (");
                            sb.AppendLine("        SELECT 1");
                            sb.AppendLine("        FROM VINCULACIONDET_TPP VIN");
                            sb.AppendLine("        WHERE VIN.CODEMPLEADO    = S.CODEMPLEADO");
                            sb.AppendLine("          AND VIN.NUMVINCULACION = S.NUMVINCULACION");
                            sb.AppendLine("          AND VIN.VINCULACIONDET = LIQ.VINCULACIONDET");
                            sb.AppendLine("          AND VIN.CODCENTROCOSTO LIKE " + cc + " " + qf + " '%'");
                            sb.AppendLine("          AND EXISTS (");
                            sb.AppendLine("              SELECT 1");
                            sb.AppendLine("              FROM ESQUEMAGRUPODET_TCL E");
                            sb.AppendLine("              WHERE E.CODESQUEMA      = VIN.CODESQUEMA");
                            sb.AppendLine("                AND E.CODESQUEMAGRUPO = " + esq);
                            sb.AppendLine("          )");
                            sb.AppendLine("   )");
                            // LIBA supplies the payroll's date range. Only values from a payroll
                            // whose range contains the segment's liquidation date are summed.
                            sb.AppendLine("INNER JOIN LIQUIDACIONBASE_TCL LIBA");
                            sb.AppendLine("    ON LIBA.NUMVINCULACION = LIQ.NUMVINCULACION");
                            sb.AppendLine("   AND LIBA.CODNOMINA      = LIQ.CODNOMINA");
                            sb.AppendLine("WHERE");
                            sb.AppendLine("    S.FECHALIQUIDACION BETWEEN LIBA.FECHAINI AND LIBA.FECHAFIN");
                            // Grouping on every SEG column keeps one output row per segment, with
                            // each concept's values summed into its own column.
                            sb.AppendLine("GROUP BY");
                            sb.AppendLine("    S.EMPLEADO, S.TIPODOCUMENTO, S.NUMDOCUMENTO, S.FECHAINGRESOEMPRESA,");
                            sb.AppendLine("    S.PERIODO, S.FECHAINIPERIODO, S.FECHAFINPERIODO, S.DIASDERECHO,");
                            sb.AppendLine("    S.FECHAINI, S.FECHAFIN,");
                            sb.AppendLine("    S.DIASHABILESTOMADOSTIEMPO, S.DIASHABILESTOMADOSDINERO,");
                            sb.AppendLine("    S.DIAS_TRAMO, S.DIAS_TOTAL_PROCESO_T, S.DIAS_TOTAL_PROCESO_D, S.DIAS_TOTAL_PROCESO,");
                            sb.AppendLine("    S.NUMVINCULACION, S.PROCESO");
                            // Sets the order of lines in the file: by employee, then process, then
                            // segment start date.
                            sb.AppendLine("ORDER BY");
                            sb.AppendLine("    S.EMPLEADO,");
                            sb.AppendLine("    S.PROCESO,");
                            sb.AppendLine("    S.FECHAINI");
                        }

                        cmd.CommandText = sb.ToString();

                        // Values are read by position from the request's Param list: 0 is the
                        // scheme group, 1 the centre cost, 2 and 3 the employee range, 4 and 5 the
                        // date range. Reordering the XML changes which filter gets which value.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "EmpleadoIni", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "EmpleadoFin", ResultadoParametro(3));
                        Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(4));
                        Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(5));

                        // IDbCommand measures this timeout in seconds.
                        cmd.CommandTimeout = 1000;
                        #endregion

                        #region Cabecera del reporte
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            #region Cabecera del reporte

                            // Encabezado estático inicial
                            sbDatos = new StringBuilder();
                            // The header order must match the twelve fixed ordinals read in the
                            // row loop.
                            sbDatos.Append("Empleado" + sSeparador);
                            sbDatos.Append("Tipo Documento" + sSeparador);
                            sbDatos.Append("Numero de Documento" + sSeparador);
                            sbDatos.Append("Fecha Ingreso Empresa" + sSeparador);
                            sbDatos.Append("Periodo" + sSeparador);
                            sbDatos.Append("Fecha Inicio Periodo" + sSeparador);
                            sbDatos.Append("Fecha Fin Periodo" + sSeparador);
                            sbDatos.Append("Dias Derecho" + sSeparador);
                            sbDatos.Append("Fecha Inicio Disfrute" + sSeparador);
                            sbDatos.Append("Fecha Fin Disfrute" + sSeparador);
                            sbDatos.Append("Días Tomados Tiempo" + sSeparador);
                            sbDatos.Append("Días Tomados Dinero" + sSeparador);

                            // Encabezados dinámicos de conceptos
                            if (conceptos.Count == 0)
                            {
                                sbDatos.Append("SIN_CONCEPTOS" + sSeparador);
                            }
                            else
                            {
                                // Concept display names, in the same order as the pivot columns.
                                foreach (var col in conceptos) sbDatos.Append(col.nom + sSeparador);
                            }

                            // The helper returns a StringBuilder that replaces sbDatos, so later
                            // appends and Clear act on the returned object.
                            if (bCterEspeciales) sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                            // The header line is written before any data row.
                            prcHerramientas.EscribirLinea(sbDatos, true, false, 0);
                            #endregion

                            #region Info Reporte
                            var nfi = new NumberFormatInfo(); nfi.NumberDecimalSeparator = ",";

                            while (dr.Read())
                            {
                                iCont++;

                                // Updates status on row 1 and on every 500th row (500, 1000, ...),
                                // which limits database writes on long runs.
                                if (iCont == 1 || (iCont % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                        "En Proceso Detalle - Fila: " + iCont.ToString());

                                // One builder is reused for every row. Each field, the last one
                                // included, is followed by the separator, so every line ends with
                                // ';'.
                                sbDatos.Clear();

                                // Identificación y fechas estáticas
                                sbDatos.Append(dr.GetValue(0)?.ToString() + sSeparador); // Empleado
                                sbDatos.Append(dr.GetValue(1)?.ToString() + sSeparador); // Tipo Documento
                                sbDatos.Append(dr.GetValue(2)?.ToString() + sSeparador); // Num Documento
                                // Dates are written as dd/MM/yyyy. GetDateTime needs a non-null
                                // value in each date column.
                                sbDatos.Append(dr.GetDateTime(3).ToString(sFormatoFechaXLSX) + sSeparador); // Fecha Ingreso Empresa
                                sbDatos.Append(dr.GetValue(4)?.ToString() + sSeparador); // Periodo
                                sbDatos.Append(dr.GetDateTime(5).ToString(sFormatoFechaXLSX) + sSeparador); // Fecha Inicio Periodo
                                sbDatos.Append(dr.GetDateTime(6).ToString(sFormatoFechaXLSX) + sSeparador); // Fecha Fin Periodo

                                decimal dDiasDerecho = 0;
                                // A NULL becomes 0. Numbers print with at most two decimals and a
                                // dot, whatever the culture: 15 prints "15", 1.25 prints "1.25"
                                // and 0.333333 prints "0.33".
                                if (!dr.IsDBNull(7)) dDiasDerecho = Convert.ToDecimal(dr.GetValue(7));
                                sbDatos.Append(dDiasDerecho.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + sSeparador); // Días de Derecho

                                sbDatos.Append(dr.GetDateTime(8).ToString(sFormatoFechaXLSX) + sSeparador); // Fecha Inicio Disfrute
                                sbDatos.Append(dr.GetDateTime(9).ToString(sFormatoFechaXLSX) + sSeparador); // Fecha Fin Disfrute

                                decimal dDiasHabilesTiempo = 0;
                                if (!dr.IsDBNull(10)) dDiasHabilesTiempo = Convert.ToDecimal(dr.GetValue(10));
                                sbDatos.Append(dDiasHabilesTiempo.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + sSeparador);

                                decimal dDiasHabilesDinero = 0;
                                if (!dr.IsDBNull(11)) dDiasHabilesDinero = Convert.ToDecimal(dr.GetValue(11));
                                sbDatos.Append(dDiasHabilesDinero.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + sSeparador);

                                // DATOS DINÁMICOS (PIVOT)
                                int colBase = 12;
                                int conceptosCount = conceptos.Count;

                                for (int i = 0; i < conceptosCount; i++)
                                {
                                    int colIndex = colBase + i;
                                    decimal val = 0;
                                    if (!dr.IsDBNull(colIndex))
                                        val = Convert.ToDecimal(dr.GetValue(colIndex));

                                    // Zero and NULL both give an empty field, so a concept with no
                                    // value for the segment leaves a blank cell.
                                    sbDatos.Append(val == 0 ? "" : val.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
                                    sbDatos.Append(sSeparador);
                                }

                                if (bCterEspeciales) sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                                prcHerramientas.EscribirLinea(sbDatos, true, false, 0);
                            }
                            #endregion
                        }
                        #endregion
                    }

                    // Runs after the reader and command are disposed. TerminarGeneracionArchivo
                    // comes before the conversion and the insertion that use the finished file.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    #region Insertando archivo en la base de datos
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Formato is upper-cased before the comparison, so any casing of XLSX selects
                    // the workbook. Any other value stores the text file.
                    if (sFormato.ToUpper() == "XLSX")
                    {
                        char cSeparador = char.Parse(sSeparador);

                        // Converts the delimited text into a workbook, splitting on the same
                        // separator used to build the lines.
                        string sArchivoXLSX = prcHerramientas.TextToExcel(cSeparador, "LibroVacaciones_TCL", "Datos");

                        SLDocument sl = new SLDocument(sArchivoXLSX);
                        // Autofits every used column, from the first up to the column count in the
                        // worksheet statistics.
                        int iColumnFin = sl.GetWorksheetStatistics().NumberOfColumns;
                        sl.AutoFitColumn(1, iColumnFin);

                        // Forzar columnas a texto
                        SLStyle stylePlanoExcel = sl.CreateStyle();
                        // "@" is the Excel text format. In SpreadsheetLight's 1-based numbering it
                        // applies to column 2 (Tipo Documento) and column 6 (Fecha Inicio
                        // Periodo).
                        stylePlanoExcel.FormatCode = "@";
                        sl.SetColumnStyle(2, stylePlanoExcel);
                        sl.SetColumnStyle(6, stylePlanoExcel);

                        // Saved over the same path, so InsertarArchivo stores the styled workbook.
                        sl.SaveAs(sArchivoXLSX);

                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sArchivoXLSX);
                    }
                    else
                    {
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    #endregion

                    // The request is marked Terminado only after the file is stored. A failure in
                    // any earlier step goes to the catch instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // Logs the exception and saves its full text as the request's Error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                //Cerrando la conexion
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the XML, request code and flags, builds
        /// oPeticionReporte from the same XML and marks the request as in process. Nothing here
        /// catches exceptions, so malformed XML throws to the caller.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {            
            sParamXML = ParamXML;

            //Parametros de la peticion
            this.CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            
            //Obteniendo Bases de Datos
            bdPeticion = new PeticionBD(base.Motor);

            oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Extraer parametro de xml
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            object objeto;

            // Takes the first PeticionReporte element and the Param at iIndex in its Params child.
            // An index beyond the list makes the indexer return null, and the next member access
            // throws.
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(sParamXML);

            XmlNode oPeticionReporte = xmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oParamsNode = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal under the current culture, or decimal.Parse throws.
            decCod = decimal.Parse(oParamsNode.SelectSingleNode("Cod").InnerText);
            string tipo = oParamsNode.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato F marks a date, parsed exactly as yyyy/MM/dd; a value in any other layout
            // throws. Any other type returns the Valor text as it is.
            if(tipo == "F")
                objeto = DateTime.ParseExact(oParamsNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objeto = oParamsNode.SelectSingleNode("Valor").InnerText.ToString();

            return objeto;
        }
    }
}
