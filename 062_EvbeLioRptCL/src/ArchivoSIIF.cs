/*
 * Builds a semicolon-separated flat text file for one payroll run in one of three layouts, chosen
 * by request parameter 4, and records the request's progress and final state through PeticionBD.
 * Inicializar stores the request XML and flags. Ejecutar then reads its parameters through
 * ResultadoParametro, runs the query for the chosen layout, formats each row into a line and hands
 * it to HerramientasReportes, which writes the file and stores it against the request. Layout 1
 * rewrites EmpleadoSecuencia_TH with one number per employee, and layouts 2 and 3 join that table,
 * so they only list employees numbered by an earlier layout-1 run. Exceptions thrown inside
 * Ejecutar are caught, logged and stored as the request's error state.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos. The Motor given to the constructor goes to BaseBD, and the
    /// inherited Motor creates the helpers, connections and commands used here.
    /// </summary>
    public class ArchivoSIIF : BaseBD, IArchivosPLanos
    {
        #region [Variables]
        /// <summary>
        /// File writer shared by all layouts: Ejecutar starts generation on it, passes each line
        /// through it and finally has it store the finished file for the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Ejecutar's using block assigns a fresh connection here, and its finally block closes
        /// whatever this field holds if it is still open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes the request's state and message; Inicializar replaces the constructor's instance
        /// with a new one.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Prepared in the constructor with two named parameters; layout 1 sets them and runs it
        /// once for each new employee.
        /// </summary>
        private IDbCommand dcInsEmpleadoSecuencia;
        /// <summary>
        /// Has no WHERE clause, so it deletes every row of EmpleadoSecuencia_TH; layout 1 runs it
        /// before numbering so no number from an earlier run survives.
        /// </summary>
        private IDbCommand dcDelEmpleadoSecuencia;
        #endregion
        #region [Inicialización de variables]
        /// <summary>
        /// Request identifier set by Inicializar; every state change in Ejecutar is written against
        /// it.
        /// </summary>
        private long CodPeticion = 0;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// Passed both when file generation starts and when the finished file is stored.
        /// </summary>
        private bool bArchivoBase = false;
        /// <summary>
        /// Request XML that ResultadoParametro parses again on every call.
        /// </summary>
        private string sParamXML = "";
        #endregion
        #region [Function GetData]
        /// <summary>
        /// Builds the two EmpleadoSecuencia_TH commands once so layout 1 can reuse them for every
        /// employee; the insert placeholders come from Motor.CrearParam.
        /// </summary>
        public ArchivoSIIF(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();

            dcInsEmpleadoSecuencia = Motor.CrearCommand(cnBD);
            dcDelEmpleadoSecuencia = Motor.CrearCommand(cnBD);
           
            dcDelEmpleadoSecuencia.CommandText = "Delete From EmpleadoSecuencia_TH ";  
            // No column list is given, so EmpleadoSecuencia_TH must have exactly two columns in
            // the order employee code, then sequence.
            dcInsEmpleadoSecuencia.CommandText = "Insert Into EmpleadoSecuencia_TH values ("
                                                    + Motor.CrearParam(dcInsEmpleadoSecuencia, "CodEmpleado") + ","
                                                    + Motor.CrearParam(dcInsEmpleadoSecuencia, "Secuencia") + ")";
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Marks the request in process, opens a connection, starts the file and reads the layout
        /// number from parameter 4. It runs at most one of the three layout blocks, then finishes
        /// and stores the file and marks the request finished. A layout number other than 1, 2 or 3
        /// runs no block, so the file is finished and stored with no detail lines. A non-numeric
        /// value makes Int32.Parse throw, and the request ends in error.
        /// </summary>
        public void Ejecutar()
        {
            string sCodigoGenerador = "ArchivoSIIF";
            string sCodigoInterfaz = "ArchivoSIIF";
            string sSeparadorCampo;
            string sCadenaConcepto;

            // Guide counter threaded through EscribirLinea: each call receives the current value
            // and returns the one used for the next line.
            long lCuentaGuia = 0;
            // Rows read so far; used only to decide when to post a progress message.
            decimal iRegistros;
            // Truncated amounts of the current row; layout 1 fills all three, layout 2 only
            // cuantia and layout 3 only retenida.
            decimal cuantia;
            decimal acup;
            decimal retenida;
            // Employee code of the previous layout-1 row, compared with the current row to decide
            // whether a new number starts.
            decimal lCodEmpleado = 0;
            int FormatoGeneracion=0;
            // Last number handed out; 0 means no row has been numbered yet.
            int Secuencia = 0;

            sSeparadorCampo = ";";
            sCadenaConcepto = "";
            iRegistros = 0;

            // One builder reused for every line; each loop clears it first, so nothing from the
            // previous row carries into the next.
            System.Text.StringBuilder sLinea = new StringBuilder();
                      
            try
            {
                // Every state message uses CodPeticion, so Inicializar must have run before this.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Started before any layout block, so each EscribirLinea call falls between
                    // this call and TerminarGeneracionArchivo.
                    prcHerramientas.inicializarGeneracionArchivo(sCodigoGenerador, sCodigoInterfaz, bArchivoBase);

                    // Parameter 4 is used twice: it picks the layout block here and is also bound
                    // as Informacion, whose SQL condition (= 1, = 2 or = 3) lets only the matching
                    // query return rows.
                    FormatoGeneracion = Int32.Parse(ResultadoParametro(4).ToString());

                    if (FormatoGeneracion == 1)
                    {
                        // Clears all stored numbers before the query, so the table ends up holding
                        // only this run's numbering.
                        Motor.EjecutarNoQuery(dcDelEmpleadoSecuencia);
                        using (IDbCommand dcPeticion = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Returns one row per employee and bank account, with ingresos and
                            // egresos summed and neto as their difference. The payroll comes from
                            // parameter 0. The cost centre is matched with LIKE, so parameter 3
                            // may carry wildcards. The esquema group (1) and procedencia group (2)
                            // are checked in EXISTS, and the area must fall between parameters 6
                            // and 7, both ends included. ORDER BY codempleado keeps each
                            // employee's rows adjacent, which the numbering below needs.
                            dcPeticion.CommandText = " SELECT " +
                                                     "   e.codempleado, " +
                                                         Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFTIPODOC',e.CodTipoDocumento) AS TipoDoc, "+
                                                     "  e.numdocumento, "+
                                                     "  'AC' AS MedioPago ,  "+
                                                     "  '01' AS TipoEntidad, " +
                                                     "  b.banconit, " +
                                                           Motor.Sql.Owner() + " " +"AliasNumero_FRTH('SIIFTIPOCUEN',lb.tipocuenta) AS TipoCuenta,  " +
                                                     "  lb.numcuenta, " +
                                                     "  SUM(s.SUMaingresos) AS ingresos, " +
                                                     "  SUM(s.SUMaegresos)  AS deducciones, " +
                                                     "  SUM(s.SUMaingresos)-SUM(s.SUMaegresos) AS neto " +
                                                     " FROM " +
                                                     "  empleado_tpp e, " +
                                                     "  banco_th b,  " +
                                                     "  SUMIngresosEgresos_VICL s, " +
                                                     "  liquidacionbase_tcl lb, " +
                                                     "  vinculaciondet_tpp vd " +
                                                     " WHERE " +
                                                     "  lb.codbanco = b.codbanco " +
                                                     "  AND s.numvinculacion = lb.numvinculacion  " +
                                                     "  AND s.codnomina = lb.codnomina " +
                                                     "  AND " + Motor.CrearParam(dcPeticion, "Informacion") + "= 1" +
                                                     "  AND lb.codnomina = " + Motor.CrearParam(dcPeticion, "Liquidacion") + " " +
                                                     "  AND vd.codempleado = e.codempleado " +
                                                     "  AND vd.numvinculacion = lb.numvinculacion " +
                                                     "  AND vd.vinculaciondet = lb.vinculaciondet " +
                                                     "  AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcPeticion, "CentroCosto") + "" +
                                                     "  AND EXISTS( " +
                                                     "  SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                                     "  WHERE eg.CodEsquema = vd.CodEsquema" +
                                                     "  AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcPeticion, "Esquemas") +
                                                     "  AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcPeticion, "Procedencias") + "" +
                                                     "  AND s.codprocedencia = gp.codprocedencia " +
                                                     "   ) and vd.codarea Between " + Motor.CrearParam(dcPeticion, "AreaIni") + " And " + Motor.CrearParam(dcPeticion, "AreaFin") + "" +
                                                     "  GROUP BY " +
                                                     "  e.codempleado, " +
                                                     Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFTIPODOC',e.CodTipoDocumento), "+
                                                     "  e.numdocumento, " +
                                                     "  b.banconit, " +
                                                       Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFTIPOCUEN',lb.tipocuenta), " +
                                                     "  lb.numcuenta " +
                                                     "  ORDER BY e.codempleado";
                            // Timeout is in seconds, for this long aggregate query.
                            dcPeticion.CommandTimeout = 1000;
                            // Parameter indexes shared by all three layouts: 0 payroll, 1 esquema
                            // group, 2 procedencia group, 3 cost-centre pattern, 4 layout number,
                            // 6 and 7 area bounds.
                            Motor.ValorParam(dcPeticion, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcPeticion, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcPeticion, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcPeticion, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcPeticion, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcPeticion, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcPeticion, "AreaFin", ResultadoParametro(7));
                           
                            dcPeticion.CommandTimeout = 1000;
                            using (IDataReader dr = dcPeticion.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    iRegistros += 1;

                                    // Progress is posted on the first row and on every 500th row
                                    // (1, 500, 1000, ...), so large runs update the state rarely.
                                    if (iRegistros == 1 || iRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                    sLinea.Clear();

                                    // Amounts pass through ToString and decimal.Parse. A NULL sum
                                    // comes back as DBNull, whose text is empty, so Parse throws
                                    // and the request ends in error.
                                    cuantia = decimal.Parse(dr.GetValue(8).ToString());
                                    // Truncate drops the fraction toward zero without rounding:
                                    // 1234.99 becomes 1234 and -7.5 becomes -7. With the fixed
                                    // ",00" added below, the field prints as 1234,00.
                                    cuantia = decimal.Truncate(cuantia);

                                    acup = decimal.Parse(dr.GetValue(9).ToString());
                                    acup = decimal.Truncate(acup);

                                    retenida = decimal.Parse(dr.GetValue(10).ToString());
                                    retenida = decimal.Truncate(retenida);

                                    if (FormatoGeneracion == 1)
                                    {
                                        // Counts employees from 1 in employee-code order; rows of
                                        // the same employee share one number. Each number is
                                        // stored per employee so that layouts 2 and 3 print the
                                        // same number on their lines.
                                        bool bNuevoEmpleado = Secuencia == 0 || dr.GetDecimal(0) != lCodEmpleado;
                                        // Trace: employee codes 10, 10, 12 in row order give
                                        // numbers 1, 1, 2; the first row counts as new because
                                        // Secuencia is still 0.
                                        if (bNuevoEmpleado) Secuencia = Secuencia + 1;
                                        sLinea.Append(Secuencia.ToString() + sSeparadorCampo);
                                        // Fields 1 to 7 are copied as text in query order:
                                        // document type alias, document number, the fixed AC and
                                        // 01, bank NIT, account type alias and account number.
                                        sLinea.Append(dr.GetValue(1).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(2).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(3).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(4).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(5).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(6).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(7).ToString() + sSeparadorCampo);
                                        // Income, deductions and net follow, each as a whole
                                        // number plus ",00", with no separator after the last
                                        // field.
                                        sLinea.Append(cuantia.ToString() + ",00" + sSeparadorCampo);
                                        sLinea.Append(acup.ToString() + ",00" + sSeparadorCampo);
                                        sLinea.Append(retenida.ToString() + ",00");

                                        // Stored after the line is built, so the next row is
                                        // compared with this one.
                                        lCodEmpleado = dr.GetDecimal(0);
                                        // Only the first row of each employee is stored, so
                                        // EmpleadoSecuencia_TH gets one row per employee even when
                                        // that employee has several bank accounts.
                                        if (bNuevoEmpleado)
                                        {
                                            // The employee code is bound as the text of the reader
                                            // value, while the number is bound as an int.
                                            Motor.ValorParam(dcInsEmpleadoSecuencia, "CodEmpleado", dr.GetValue(0).ToString());
                                            Motor.ValorParam(dcInsEmpleadoSecuencia, "Secuencia", Secuencia);
                                            Motor.EjecutarNoQuery(dcInsEmpleadoSecuencia);
                                        }
                                    }
                                    // Every layout writes the same way: the optional replacement
                                    // returns the builder that replaces sLinea, then a guide node
                                    // is built from the reader row, then the line is written.
                                    if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    lCuentaGuia = prcHerramientas.EscribirLinea(sLinea, true, false, lCuentaGuia);
                                }
                            }
                        }
                    }

                    // Lists income concepts charged to budget accounts, numbered with the values
                    // stored by layout 1; this block neither clears nor fills
                    // EmpleadoSecuencia_TH.
                    if (FormatoGeneracion == 2)
                    {
                        using (IDbCommand dcPeticion = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Returns one row per employee and budget account, summing
                            // liquidacion_tcl.valor for income concepts ('I') whose codgasto is
                            // not null. The inner join to empleadosecuencia_th drops any employee
                            // without a stored number. The Informacion = 2 condition returns
                            // nothing unless parameter 4 is 2.
                            dcPeticion.CommandText = " SELECT " +
                                                     "e.codempleado, " +
                                                     "c.codcuentapresupuestal AS conceptoorigen, " +
                                                     "SUM(l.valor) AS conceptovalor, " +
                                                     "s.secuencia " +
                                                     "FROM " +
                                                     "empleado_tpp e, " +
                                                     "liquidacionbase_tcl lb, " +
                                                     "cuentapresupuestal_tcl c, " +
                                                     "liquidacion_tcl l, " +
                                                     "vinculaciondet_tpp vd, " +
                                                     "empleadosecuencia_th s " +
                                                     "WHERE " +
                                                     "l.codnomina = lb.codnomina " +
                                                     "AND e.codempleado = l.codempleado " +
                                                     "AND lb.numvinculacion = l.numvinculacion " +
                                                     "AND c.codcuentapresupuestal = l.codgasto " +
                                                     "AND l.codgasto IS NOT NULL " +
                                                     "AND l.codnomina = " + Motor.CrearParam(dcPeticion, "Liquidacion") +
                                                     " AND " + Motor.CrearParam(dcPeticion, "Informacion") + " = 2" +
                                                     " AND vd.codempleado = e.codempleado " +
                                                     "AND vd.numvinculacion = l.numvinculacion " +
                                                     "AND vd.numvinculacion = lb.numvinculacion " +
                                                     "AND vd.vinculaciondet = l.vinculaciondet " +
                                                     "AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcPeticion, "CentroCosto") + "" +
                                                     " AND EXISTS( " +
                                                     "SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                                     "WHERE eg.CodEsquema = vd.CodEsquema" +
                                                     " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcPeticion, "Esquemas") +
                                                     " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcPeticion, "Procedencias") +
                                                     " AND l.codprocedencia = gp.codprocedencia " +
                                                     " ) and s.codempleado = vd.codempleado and l.tipoconcepto= 'I'" +
                                                     " and vd.codarea Between " + Motor.CrearParam(dcPeticion, "AreaIni") + " And " + Motor.CrearParam(dcPeticion, "AreaFin") + "" +
                                                     " GROUP BY " +
                                                     "e.codempleado, " +
                                                     "c.codcuentapresupuestal, " +
                                                     "e.numdocumento, " +
                                                     "s.secuencia " +
                                                     "ORDER BY e.codempleado";

                            dcPeticion.CommandTimeout = 1000;
                            Motor.ValorParam(dcPeticion, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcPeticion, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcPeticion, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcPeticion, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcPeticion, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcPeticion, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcPeticion, "AreaFin", ResultadoParametro(7));

                            dcPeticion.CommandTimeout = 1000;
                            // Parameter 5 is read once, outside the row loop, and written as the
                            // second field of every layout-2 line.
                            sCadenaConcepto = ResultadoParametro(5).ToString();
                            using (IDataReader dr = dcPeticion.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    iRegistros += 1;

                                    if (iRegistros == 1 || iRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                    sLinea.Clear();

                                    // Only the summed value is used here, truncated as in layout
                                    // 1.
                                    cuantia = decimal.Parse(dr.GetValue(2).ToString());
                                    cuantia = decimal.Truncate(cuantia);

                                    if (FormatoGeneracion == 2)
                                    {
                                        // Line fields: stored number, the parameter 5 text, the
                                        // budget account code with every dot removed (2.1.3
                                        // becomes 213), and the truncated value with ",00".
                                        sLinea.Append(dr.GetValue(3).ToString() + sSeparadorCampo);
                                        sLinea.Append(sCadenaConcepto + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(1).ToString().Replace(".", "") + sSeparadorCampo);
                                        sLinea.Append(cuantia.ToString() + ",00");
                                    }

                                    if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    lCuentaGuia = prcHerramientas.EscribirLinea(sLinea, true, false, lCuentaGuia);
                                }
                            }
                        }
                    }

                    // Lists deductions per employee, deduction code and third party, also numbered
                    // from EmpleadoSecuencia_TH.
                    if (FormatoGeneracion == 3)
                    {
                        using (IDbCommand dcPeticion = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            // Deduction concepts ('D') are translated with the SIIFDEDUCPUB alias
                            // list when the third party's publica flag is 'S', and with
                            // SIIFDEDUCPRIV otherwise. The same CASE appears in GROUP BY, so each
                            // translated code forms its own group. The join drops employees
                            // without a stored number, and Informacion = 3 limits results to this
                            // layout.
                            dcPeticion.CommandText = "SELECT " +
                                                     " e.codempleado, " +
                                                     " case when t.publica='S' then " +
                                                         Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " +
                                                         Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end AS codigoDeduc, "+
                                                     " SUM(L.VALOR) AS DEDUCVALOR, " +
                                                     " '01' AS tipoTercero, " +
                                                     " t.nit, " +
                                                     " t.codtercero, " +
                                                     " s.secuencia " +
                                                     "FROM " +
                                                     " empleado_tpp e , " +
                                                     " liquidacion_tcl l, " +
                                                     " vinculaciondet_tpp vd , " +
                                                     " terceros_tcl t, " +
                                                     " empleadosecuencia_th s " +
                                                     " WHERE " +
                                                     " e.codempleado = l.codempleado " +
                                                     " AND l.codnomina = " + Motor.CrearParam(dcPeticion, "Liquidacion") +
                                                     " AND l.tipoconcepto = 'D' " +
                                                     " AND " + Motor.CrearParam(dcPeticion, "Informacion") + " = 3" +
                                                     " AND t.codtercero = l.codtercero " +
                                                     " AND vd.codempleado = e.codempleado " +
                                                     " AND vd.numvinculacion = l.numvinculacion " +
                                                     " AND vd.vinculaciondet = l.vinculaciondet " +
                                                     " AND vd.CodCentroCosto LIKE " + Motor.CrearParam(dcPeticion, "CentroCosto") +
                                                     " AND EXISTS( " +
                                                     " SELECT 'X' FROM EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp " +
                                                     " WHERE eg.CodEsquema = vd.CodEsquema" +
                                                     " AND eg.CodEsquemaGrupo = " + Motor.CrearParam(dcPeticion, "Esquemas") +
                                                     " AND gp.CodGrupoProcedencia = " + Motor.CrearParam(dcPeticion, "Procedencias") +
                                                     " AND l.codprocedencia = gp.codprocedencia " +
                                                     " ) and s.codempleado = vd.codempleado and vd.codarea Between " + Motor.CrearParam(dcPeticion, "AreaIni") + " And " + Motor.CrearParam(dcPeticion, "AreaFin") + "" +
                                                     " GROUP BY " +
                                                     " e.codempleado, " +
                                                     " case when t.publica='S' then " +
                                                     Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFDEDUCPUB',l.codconcepto) else " +
                                                     Motor.Sql.Owner() + " " + "AliasNumero_FRTH('SIIFDEDUCPRIV',l.codconcepto) end, " +
                                                     " t.nit, " +
                                                     " t.codtercero, " +
                                                     " e.numdocumento, " +
                                                     " s.secuencia " +
                                                     "ORDER BY e.codempleado";

                            dcPeticion.CommandTimeout = 1000;
                            Motor.ValorParam(dcPeticion, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(dcPeticion, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(dcPeticion, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(dcPeticion, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(dcPeticion, "Informacion", ResultadoParametro(4));
                            Motor.ValorParam(dcPeticion, "AreaIni", ResultadoParametro(6));
                            Motor.ValorParam(dcPeticion, "AreaFin", ResultadoParametro(7));

                            dcPeticion.CommandTimeout = 1000;
                            using (IDataReader dr = dcPeticion.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    iRegistros += 1;

                                    if (iRegistros == 1 || iRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,
                                            "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                    // Column 2 holds the summed deduction, truncated like the
                                    // other amounts.
                                    retenida = decimal.Parse(dr.GetValue(2).ToString());
                                    retenida = decimal.Truncate(retenida);

                                    sLinea.Clear();
                                    if (FormatoGeneracion == 3)
                                    {
                                        // Line fields: stored number (column 6), deduction code,
                                        // value with ",00", the fixed 01 third-party type and the
                                        // third party's NIT; codtercero is selected for grouping
                                        // but is not written.
                                        sLinea.Append(dr.GetValue(6).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(1).ToString() + sSeparadorCampo);
                                        sLinea.Append(retenida.ToString() + ",00" + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(3).ToString() + sSeparadorCampo);
                                        sLinea.Append(dr.GetValue(4).ToString());
                                    }
                                    if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    lCuentaGuia = prcHerramientas.EscribirLinea(sLinea, true, false, lCuentaGuia);
                                }
                            }
                        }
                    }
                    // Runs after whichever layout block executed, or after none, so the file is
                    // always finished and stored before the request is marked finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, becomes the request's status
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the field's connection if it is still open on the way out, whether or not
                // an exception occurred.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        #endregion

        #region [Inicialización de la petición]
        /// <summary>
        /// Must run before Ejecutar. It stores the request XML and the request code that every
        /// parameter read and state change relies on, plus the two flags Ejecutar passes on when
        /// writing lines and storing the file.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the constructor's instance, and the request is marked in
            // process at once, before Ejecutar marks it again.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the iIndex-th Param element (0-based, in document order) under the
        /// Params child of the first PeticionReporte element. Values typed F come back as a
        /// DateTime; every other type comes back as the raw string, which callers parse or bind
        /// themselves. An index past the last Param yields a null node, and the next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal inIndex;
            object oValor;
            string type;

            //carga el parametro del resultado
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode xmlRoot = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParams = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, otherwise the call throws.
            inIndex = decimal.Parse(xmlParams.SelectSingleNode("Cod").InnerText);
            type = xmlParams.SelectSingleNode("TipoDato").InnerText.ToString();

            // The comparison is exact and case-sensitive, so only an upper-case F yields a
            // DateTime, and its text must match yyyy/MM/dd exactly.
            if (type == "F")//si es fecha convierte el elemento en fecha
                oValor = DateTime.ParseExact(xmlParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParams.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;

        }
        #endregion
    }
}
