/*
 * Builds two semicolon-separated flat files, one through the SAC writer and one through the CAC
 * writer, from a payroll liquidation's income ('I') and deduction ('D') rows, and reports progress
 * on a report petition. Inicializar stores the XML parameters and petition code, then Ejecutar
 * reads parameter 4 to pick a mode: 1 writes one summary line per employee and stores each
 * employee's sequence number in EmpleadoSecuencia_TH; 2 writes one line per income concept; 3
 * writes one line per deduction. Modes 2 and 3 inner-join EmpleadoSecuencia_TH, so they see only
 * employees numbered by an earlier mode 1 run. Running totals, the sequence counter and the line
 * buffers are fields shared by Ejecutar and the helper methods.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Data.SqlClient;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Counters and totals are fields set only at construction and not reset when Ejecutar starts,
    /// so a second Ejecutar on the same instance continues from the values the first one left.
    /// </summary>
    public class ArchivoSIIFV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// The SAC writer produces ArchivoSIIF_SAC, registered as BASE1, and the CAC writer
        /// produces ArchivoSIIF_CAC, registered as BASE2; each line goes to one of them, except the
        /// missing-income notice, which goes to both.
        /// </summary>
        HerramientasReportes prcHerramientasSAC;
        HerramientasReportes prcHerramientasCAC;
        /// <summary>
        /// cnBD carries the income query; Ejecutar replaces the constructor's connection with the
        /// one opened in its using block. cnBD2 carries the deduction query and is closed in
        /// Ejecutar's finally block.
        /// </summary>
        private IDbConnection cnBD;
        private IDbConnection cnBD2;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Parameters CodEmpleado and Secuencia are filled per employee in ValidarDeducciones just
        /// before each execution.
        /// </summary>
        private IDbCommand dcInsEmpleadoSecuencia;
        /// <summary>
        /// Its text has no WHERE clause, so executing it empties EmpleadoSecuencia_TH; mode 1 runs
        /// it before loading any data.
        /// </summary>
        private IDbCommand dcDelEmpleadoSecuencia;        
        /// <summary>
        /// Set by Inicializar; every status change in Ejecutar and the helpers targets this
        /// petition.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Reused line buffer: cleared after each write, and replaced by the builder
        /// ReemplazarCaracteresEspeciales returns when special-character replacement is on.
        /// </summary>
        private StringBuilder sbLinea1;
        private StringBuilder sbLinea2;
        /// <summary>
        /// Quoted, comma-terminated list of document numbers already handled, e.g. "'123','456',";
        /// Ejecutar closes it with '0' before using it in a DataTable NOT IN filter.
        /// </summary>
        public StringBuilder sbNumDoc;
        private IDbCommand dcDetalle2;
        private IDataReader drDetalle2;
        private IDbCommand dcDetalle3;
        /// <summary>
        /// Hold the full income and deduction results in modes 1 and 3, so the helpers can search
        /// the deductions per employee; mode 2 streams the income query with a reader instead.
        /// </summary>
        private DataTable DTING;
        private DataTable DTDED;

        //Variables para escribir
        private decimal dFila = 0;
        /// <summary>
        /// dFilaIng counts income rows read and only serves to skip the flush before the first row.
        /// dFila is the per-employee sequence number in modes 1 and 3 and the row counter for
        /// progress in mode 2.
        /// </summary>
        private decimal dFilaIng = 0;
        /// <summary>
        /// Income totals of the employee being accumulated, split by collection; zeroed after that
        /// employee's lines are written.
        /// </summary>
        private decimal dIngSAC = 0;
        private decimal dIngCAC = 0;
        private decimal dNeto = 0;
        private string sParamXML = "";        
        /// <summary>
        /// Document number of the employee group being accumulated; the helper methods read it from
        /// here rather than taking it as an argument.
        /// </summary>
        private string sEmpleadoAnterior = string.Empty;
        private string sEmpleadoIng = string.Empty;
        private string sSeparador = ";";
        /// <summary>
        /// Read from configuration 6072 (default "11") in the constructor and written unchanged
        /// into every summary line.
        /// </summary>
        private string sTipoCuentaXPagar = string.Empty;
        private string sCodEmpleado = string.Empty;
        /// <summary>
        /// Per-employee deduction totals for each file. ValidarDeducciones fills and zeroes both;
        /// ProcesarDeducciones only adds to and zeroes the SAC total.
        /// </summary>
        private decimal dValorDeduccionesSAC = 0;
        private decimal dValorDeduccionesCAC = 0;

        /// <summary>
        /// Creates both writers, both connections and the EmpleadoSecuencia_TH commands; no report
        /// parameters are read here, so Inicializar must still run before Ejecutar.
        /// </summary>
        public ArchivoSIIFV3(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientasSAC = new HerramientasReportes(Motor);
            prcHerramientasCAC = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);            
            cnBD = Motor.CrearConnection();
            cnBD2 = Motor.CrearConnection();
            dcInsEmpleadoSecuencia = Motor.CrearCommand(cnBD);
            dcDelEmpleadoSecuencia = Motor.CrearCommand(cnBD);            
            sbLinea1 = new StringBuilder();
            sbLinea2 = new StringBuilder();
            sbNumDoc = new StringBuilder();
            //INICIALIZACÍON DE VARIABLES PARA LOS INSERT
            dcDelEmpleadoSecuencia.CommandText = "Delete From EmpleadoSecuencia_TH ";
             
            // With no column list, values are inserted by position, so the command depends on
            // EmpleadoSecuencia_TH having CodEmpleado then Secuencia as its columns.
            dcInsEmpleadoSecuencia.CommandText = "Insert Into EmpleadoSecuencia_TH values ("
                                + Motor.CrearParam(dcInsEmpleadoSecuencia, "CodEmpleado")
                                + "," + Motor.CrearParam(dcInsEmpleadoSecuencia, "Secuencia")
                                + ")";
            //Obtenemos la configuracion para Tipo Cuenta por Pagar.
            sTipoCuentaXPagar = Motor.LeerConfiguracion(6072, "11");
        }
        /// <summary>
        /// Ejecutar proceso sobrecargado utilizado para la ejecucion en segundo plano
        /// </summary>
        /// <param name="o">Resultado de [Util.CrearParametrosXMLDesdeMemoria]</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; parameters come from what Inicializar stored.
            Ejecutar();
        }
        /// <summary>
        /// Ejecutar la generacion del rporte
        /// </summary>
        public void Ejecutar()
        {
            //DECLARACIÓN DE LAS VARIABLES PARA GENERAR EL ARCHIVO
            string sNombreArchivo = "ArchivoSIIF";
            // Both files share this reference and differ only by the "_SAC" and "_CAC" suffix
            // added to the name.
            string sReferenciaArchivo = "ArchivoSIIF";
            string sCodCajaCompensacion = "";
            // Threaded through EscribirLinea only in mode 2; all other writes pass 0.
            long iLinea = 0;
            int iOrigen = 0;

            // Any exception sets the petition to Cancelado with the exception text; the finally
            // block closes whichever connections are still open.
            try
            {
                //parametros PeticionReporte
                #region ARMAR ARCHIVO

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                                                

                // The new connection is disposed when the block ends; cnBD2 is opened alongside it
                // for the deduction command.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    cnBD2.Open();                    
                    // Both files are initialized before the mode is known, so every mode finishes
                    // and registers both, even one that got no lines.
                    prcHerramientasSAC.inicializarGeneracionArchivo(sNombreArchivo + "_SAC", sReferenciaArchivo, bArchivoBase);
                    prcHerramientasCAC.inicializarGeneracionArchivo(sNombreArchivo + "_CAC", sReferenciaArchivo, bArchivoBase);
                    //ResultadoParametro(4) - ORIGEN: 1: Normal // 2: Manual // 3: Normal + Manual
                    iOrigen = Int32.Parse(ResultadoParametro(4).ToString());
                    //INICIALIZAMOS EL COMMAND DEL DETALLE
                    #region DETALLE VARIOS
                    dcDetalle2 = Motor.CrearCommand(cnBD);
                    // Sums income values per employee, budget account, collection, sequence and
                    // bank account. Modes 1 and 2 take collections SIIFV3SAC and SIIFV3CAC, mode 3
                    // only SIIFV3SAC. Mode 1 LEFT-joins EmpleadoSecuencia_TH because it has just
                    // emptied it; other modes INNER-join it. Parameter 3 is a cost-center prefix
                    // matched with LIKE plus '%'. Ordering by NUMDOCUMENTO keeps each employee's
                    // rows together, which the grouping loops rely on.
                    dcDetalle2.CommandText = @"SELECT " +
                                                @"EV.NUMDOCUMENTO," +
                                                @"CP.CODCUENTAPRESUPUESTAL CONCEPTOORIGEN," +
                                                @"SUM(L.VALOR) CONCEPTOVALOR," +
                                                @"ES.SECUENCIA," +
                                                @"CC.CODCOLECCION," +
                                                @""+Motor.Sql.Owner()+"ALIASNUMERO_FRTH('SIIFTIPODOC', EV.CODTIPODOCUMENTO) CODTIPODOCUMENTO," +
                                                @"'AC' MEDIOPAGO," +
                                                @"'01' TIPOENTIDAD," +
                                                @"B.BANCONIT," +
                                                @""+Motor.Sql.Owner()+"ALIASNUMERO_FRTH('SIIFTIPOCUEN', LB.TIPOCUENTA) TIPOCUENTA," +
                                                @"LB.NUMCUENTA," +
                                                @"EV.CODEMPLEADO" +
                                                @" FROM " +
                                                @"LIQUIDACION_TCL L" +
                                                @" INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION" +
                                                @" LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO" +
                                                @" INNER JOIN EMPLEADO_VIPP EV ON EV.CODEMPLEADO = L.CODEMPLEADO" +
                                                @" INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET" +
                                                @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION IN("+ 
											(!iOrigen.Equals(3) ? "'SIIFV3CAC'," :string.Empty)
                                                +"'SIIFV3SAC') AND CC.CODCONCEPTO = L.CODCONCEPTO" +
                                                @" LEFT JOIN CUENTAPRESUPUESTAL_TCL CP ON CP.CODCUENTAPRESUPUESTAL = L.CODGASTO" +
                                                @" " + (iOrigen.Equals(1) ? "LEFT" : "INNER") + " JOIN EMPLEADOSECUENCIA_TH ES ON ES.CODEMPLEADO = L.CODEMPLEADO" +
                                                @" INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA" +
                                                @" INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = EGD.CODESQUEMAGRUPO" +
                                                @" INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA" +
                                                @" INNER JOIN GRUPOPROCEDENCIA_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA" +
                                                @" WHERE" +
                                                @" 1 = 1" +
                                                @" AND L.CODNOMINA =" + Motor.CrearParam(dcDetalle2, "Liquidacion", ResultadoParametro(0)) +
                                                @" AND EG.CODESQUEMAGRUPO =" + Motor.CrearParam(dcDetalle2, "Esquemas", ResultadoParametro(1)) +
                                                @" AND GP.CODGRUPOPROCEDENCIA =" + Motor.CrearParam(dcDetalle2, "Procedencias", ResultadoParametro(2)) +
                                                @" AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcDetalle2, "CentroCosto", ResultadoParametro(3)) + Motor.Sql.Concat() + @" '%'" +
                                                @" AND VD.CODAREA BETWEEN " + Motor.CrearParam(dcDetalle2, "AreaIni", ResultadoParametro(6)) + " AND " + Motor.CrearParam(dcDetalle2, "AreaFin", ResultadoParametro(7)) +
                                                @" AND L.TIPOCONCEPTO = 'I'" +
                                                @" GROUP BY" +                                            
                                                @"    EV.NUMDOCUMENTO," +
                                                @"    CP.CODCUENTAPRESUPUESTAL" +
                                                @"    ,ES.secuencia," +
                                                @"    CC.CODCOLECCION," +
                                                @"    B.BANCONIT," +
                                                @"    "+ Motor.Sql.Owner()+"ALIASNUMERO_FRTH('SIIFTIPOCUEN', LB.TIPOCUENTA) ," +
                                                @"    LB.NUMCUENTA," +
                                                @"    "+ Motor.Sql.Owner()+"ALIASNUMERO_FRTH('SIIFTIPODOC', EV.CODTIPODOCUMENTO) ," +
                                                @"    EV.CODEMPLEADO " +
                                                @" ORDER BY EV.NUMDOCUMENTO ASC, CC.CODCOLECCION DESC, CONCEPTOVALOR ASC";
                    // CommandTimeout is in seconds, so the query may run for up to 1000 seconds.
                    dcDetalle2.Connection = cnBD;
                    dcDetalle2.CommandTimeout = 1000;
                    // The deduction query picks CODIGODEDUC from the 'SIIFDEDUCPUB' or
                    // 'SIIFDEDUCPRIV' list by T.PUBLICA, flags RETENCION 1 for the concept in
                    // configuration 6071, and sums the values of the 6069 and 6070 concepts within
                    // each group as BASEGRAVABLE and TARIFA. Rows are ordered by employee and
                    // ascending value, the order in which deductions are fitted into SAC income.
                    dcDetalle3 = Motor.CrearCommand(cnBD2);
                    dcDetalle3.CommandText = @"SELECT " +
                                                            @"EV.NUMDOCUMENTO," +
                                                            @"(CASE WHEN T.PUBLICA = 'S' THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPUB',L.CODCONCEPTO) ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPRIV',L.CODCONCEPTO) END) CODIGODEDUC," +
                                                            @"'01' TIPOTERCERO," +
                                                            @"T.NIT," +
                                                            @"T.CODTERCERO,"+
                                                            @"SUM(L.VALOR) CONCEPTOVALOR," +
                                                            @"ES.SECUENCIA," +
                                                            @"(CASE WHEN L.CODCONCEPTO = '"+Motor.LeerConfiguracion(6071, "")+"' THEN 1 ELSE 0 END) RETENCION," +
                                                            @"SUM(CASE WHEN  L.CODCONCEPTO = '"+Motor.LeerConfiguracion(6069, "")+"' THEN (L.VALOR) ELSE 0 END) BASEGRAVABLE," +
                                                            @"SUM(CASE WHEN  L.CODCONCEPTO = '"+Motor.LeerConfiguracion(6070, "")+"' THEN (L.VALOR) ELSE 0 END) TARIFA" +
                                                            @" FROM " +
                                                            @"LIQUIDACION_TCL L" +
                                                            @" INNER JOIN EMPLEADO_VIPP EV ON EV.CODEMPLEADO=L.CODEMPLEADO" +
                                                            @" INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET" +
                                                            @" LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO=L.CODTERCERO" +
                                                            @" " + (iOrigen.Equals(1) ? "LEFT" : "INNER") + " JOIN EMPLEADOSECUENCIA_TH ES ON ES.CODEMPLEADO=L.CODEMPLEADO" +
                                                            @" INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA=L.CODESQUEMA" +
                                                            @" INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO=EGD.CODESQUEMAGRUPO" +
                                                            @" INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA=L.CODPROCEDENCIA" +
                                                            @" INNER JOIN GRUPOPROCEDENCIA_TCL GP ON GP.CODGRUPOPROCEDENCIA=GPD.CODGRUPOPROCEDENCIA" +
                                                            @" WHERE" +
                                                            @" 1=1" +                                                            
                                                            @" AND L.CODNOMINA=" + Motor.CrearParam(dcDetalle3, "Liquidacion", ResultadoParametro(0)) +
                                                            @" AND EG.CODESQUEMAGRUPO=" + Motor.CrearParam(dcDetalle3, "Esquemas", ResultadoParametro(1)) +
                                                            @" AND GP.CODGRUPOPROCEDENCIA=" + Motor.CrearParam(dcDetalle3, "Procedencias", ResultadoParametro(2)) +
                                                            @" AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcDetalle3, "CentroCosto", ResultadoParametro(3)) + Motor.Sql.Concat() + " '%'" +
                                                            @" AND VD.CODAREA BETWEEN " + Motor.CrearParam(dcDetalle3, "AreaIni", ResultadoParametro(6)) + " AND " + Motor.CrearParam(dcDetalle3, "AreaFin", ResultadoParametro(7)) +
                                                            @" AND L.TIPOCONCEPTO='D'" +
                                                            @" GROUP BY" +
                                                            @"    EV.NUMDOCUMENTO,"+
                                                            @"    (CASE WHEN T.PUBLICA = 'S' THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPUB',L.CODCONCEPTO) ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('SIIFDEDUCPRIV',L.CODCONCEPTO) END)," +
                                                            @"    T.NIT," +
                                                            @"    T.CODTERCERO," +
                                                            @"    ES.SECUENCIA," +
                                                            @"    (CASE WHEN L.CODCONCEPTO = '" + Motor.LeerConfiguracion(6071, "") + "' THEN 1 ELSE 0 END)" +
                                                            @" ORDER BY EV.NUMDOCUMENTO ASC, CONCEPTOVALOR ASC";
                    dcDetalle3.Connection = cnBD2;
                    dcDetalle3.CommandTimeout = 1000;
                    #endregion
                    //ENTRAMOS AL IF SEGUN SU ORIGEN
                    #region SWITCH DE CADA UNO DE LOS ORIGENES
                    if (iOrigen == 1)
                    {
                        //Buscamos las liquidaciones que no estan acumuladas y entramos a su detalle.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");                        
                        // The table is emptied before loading, so no employee keeps a sequence
                        // from an earlier run; new rows are inserted as each employee is flushed.
                        Motor.EjecutarNoQuery(dcDelEmpleadoSecuencia);
                        DTING = Motor.CargarDatos(dcDetalle2);
                        DTDED = Motor.CargarDatos(dcDetalle3);
                        string sTipoDoc = string.Empty;
                        string sMedioPago = string.Empty;
                        string sTipoDocEnt = string.Empty;
                        string sNumeroDocEnt = string.Empty;
                        string sTipoCuenta = string.Empty;
                        string sNumeroCuenta = string.Empty;

                        if (DTING.Rows.Count > 0)
                        {
                            foreach (DataRow dr in DTING.Rows)
                            {
                                #region EscribirDatosIngresos
                                // A change of document number flushes the previous employee. The
                                // bank and document locals are overwritten only after this call,
                                // so they still hold that employee's data: for rows A, A, B, the
                                // first B row writes A with A's account.
                                if (dFilaIng != 0 && !sEmpleadoAnterior.Equals(dr["NUMDOCUMENTO"].ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    ValidarDeducciones(sTipoDoc, sMedioPago, sTipoDocEnt, sNumeroDocEnt, sTipoCuenta, sNumeroCuenta);                                    
                                }                                
                                // Each row adds to one total by its collection: rows SAC 1200.50
                                // and CAC 300 give dIngSAC 1200.50 and dIngCAC 300.
                                dIngSAC += dr["CODCOLECCION"].ToString().Equals("SIIFV3SAC", StringComparison.OrdinalIgnoreCase) ? decimal.Parse(dr["CONCEPTOVALOR"].ToString()) : 0;
                                dIngCAC += dr["CODCOLECCION"].ToString().Equals("SIIFV3CAC", StringComparison.OrdinalIgnoreCase) ? decimal.Parse(dr["CONCEPTOVALOR"].ToString()) : 0;
                                sEmpleadoAnterior = dr["NUMDOCUMENTO"].ToString();
                                sCodEmpleado = dr["CODEMPLEADO"].ToString();
                                sTipoDoc = dr["CODTIPODOCUMENTO"].ToString();
                                sMedioPago = dr["MEDIOPAGO"].ToString();
                                sTipoDocEnt = dr["TIPOENTIDAD"].ToString();
                                sNumeroDocEnt = dr["BANCONIT"].ToString();
                                sTipoCuenta = dr["TIPOCUENTA"].ToString();
                                sNumeroCuenta = dr["NUMCUENTA"].ToString();
                            dFilaIng++;
                            }
                            // Flushes the last employee, whose group has no following row to
                            // trigger the change test.
                            ValidarDeducciones(sTipoDoc, sMedioPago, sTipoDocEnt, sNumeroDocEnt, sTipoCuenta, sNumeroCuenta);
                        }
                        // Closing with '0' turns the trailing comma into a valid IN list; with no
                        // employees handled, the list is just '0'.
                        sbNumDoc.Append("'" + 0 + "'");
                        //Preguntamos si tiene ingreso en colección SIIFV3SAC o SIIFV3CAC
                        try
                        {
                            // Takes the distinct deduction document numbers not handled above.
                            // CopyToDataTable throws when none remain, and the empty catch makes
                            // that the path for "no such employees".
                            DataTable dtEmpleadosSinDeduccion = DTDED.DefaultView.ToTable(true, "NUMDOCUMENTO").Select("NUMDOCUMENTO NOT IN (" + sbNumDoc.ToString() + ")").CopyToDataTable();
                            foreach (DataRow dr in dtEmpleadosSinDeduccion.Rows)
                            {
                                // These notices go to both files with no sequence number and no
                                // EmpleadoSecuencia_TH row.
                                EscribirLineaFaltante(dr["NUMDOCUMENTO"].ToString());
                            }
                        }
                        catch (Exception ex) { }
                        //Escribimos el ultimo
                        prcHerramientasSAC.EscribirLinea(new StringBuilder(), true, false, 0);
                        // The same closing call is made again after the mode branches, so modes 1
                        // and 3 make it twice per file.
                        prcHerramientasCAC.EscribirLinea(new StringBuilder(), true, false, 0);
                        #endregion
                    }
                    else if (iOrigen == 2)
                    {
                        #region LECTURA DE SQLDATAREADER
                        // Mode 2 reads rows as they arrive, by column position: 1 account, 2
                        // value, 3 sequence, 4 collection.
                        using (drDetalle2 = dcDetalle2.ExecuteReader())
                        {
                            // Parameter 5 is copied into every line of this mode.
                            sCodCajaCompensacion = ResultadoParametro(5).ToString();
                            while (drDetalle2.Read())
                            {
                                sbLinea1.Clear();
                                dFila = dFila + 1;
                                // The status is written only when the counter is 1 or a multiple
                                // of 500.
                                if (dFila == 1 || dFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                                //ESCRIBIR LÍNEA 1
                                dNeto = decimal.Parse(drDetalle2.GetValue(2).ToString());
                                // Truncate drops the decimals and ",00" is appended as text:
                                // 1234.99 becomes "1234,00".
                                dNeto = decimal.Truncate(dNeto);
                                // Layout is sequence;caja;account;value, with dots removed from
                                // the account: sequence 7 and account "2.1.01" give "7;" then the
                                // caja, then ";2101;1234,00".
                                sbLinea1.Append(drDetalle2.GetValue(3).ToString() + sSeparador);
                                sbLinea1.Append(sCodCajaCompensacion + sSeparador);
                                sbLinea1.Append(drDetalle2.GetValue(1).ToString().Replace(".","") + sSeparador);                                
                                sbLinea1.Append(dNeto.ToString() + ",00");
                                //ESCRIBIR LÍNEA
                                if (drDetalle2.GetValue(4).ToString().Equals("SIIFV3SAC", StringComparison.OrdinalIgnoreCase))
                                {
                                    //Reemplazamos Caracterres Especiales
                                    if (bCterEspeciales)
                                        sbLinea1 = prcHerramientasSAC.ReemplazarCaracteresEspeciales(sbLinea1);
                                    //ACTUALIZAMOS NODO GUIA                        
                                    prcHerramientasSAC.GenerarNodoGuia(drDetalle2);
                                    // GenerarNodoGuia receives the reader positioned on the
                                    // current row, before the next Read moves it.
                                    iLinea = prcHerramientasSAC.EscribirLinea(sbLinea1, true, false, iLinea);
                                }
                                else
                                {
                                    //Reemplazamos Caracterres Especiales
                                    if (bCterEspeciales)
                                        sbLinea1 = prcHerramientasCAC.ReemplazarCaracteresEspeciales(sbLinea1);
                                    //ACTUALIZAMOS NODO GUIA                        
                                    prcHerramientasCAC.GenerarNodoGuia(drDetalle2);
                                    iLinea = prcHerramientasCAC.EscribirLinea(sbLinea1, true, false, iLinea);
                                }
                            }
                        }
                        #endregion
                    }
                    else if (iOrigen == 3)
                    {
                        // Mode 3 loads both tables in full, like mode 1, but does not empty
                        // EmpleadoSecuencia_TH; its queries inner-join it.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                        DTING = Motor.CargarDatos(dcDetalle2);
                        DTDED = Motor.CargarDatos(dcDetalle3);
                        
                        #region ARMADO DE LÍNEAS
                        // Only SAC income is accumulated here, since the income query in this mode
                        // returns only the SIIFV3SAC collection.
                        foreach (DataRow dr in DTING.Rows)
                        {
                            #region ESCRIBIR LÍNEAS 1 y 2
                            //ESCRIBIR LINEAS 
                            if (dFilaIng != 0 && !sEmpleadoAnterior.Equals(dr["NUMDOCUMENTO"].ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                // Writes the previous employee's deduction lines, using the SAC
                                // income gathered for that employee.
                                ProcesarDeducciones();                               
                            }
                            dIngSAC += dr["CODCOLECCION"].ToString().Equals("SIIFV3SAC", StringComparison.OrdinalIgnoreCase) ? decimal.Parse(dr["CONCEPTOVALOR"].ToString()) : 0;
                            sEmpleadoAnterior = dr["NUMDOCUMENTO"].ToString();
                            sCodEmpleado = dr["CODEMPLEADO"].ToString();
                            dFilaIng++;
                            #endregion
                        }
                        // Flushes the last employee; if DTING had no rows this runs with an empty
                        // sEmpleadoAnterior.
                        ProcesarDeducciones();
                        sbNumDoc.Append("'" + 0 + "'");
                        //Preguntamos si tiene ingreso en colección SIIFV3SAC o SIIFV3CAC
                        try
                        {
                            // Employees with deductions but no SAC income are processed with
                            // whatever is left in dIngSAC; ProcesarDeducciones zeroes it after any
                            // employee with deductions, and at zero every positive deduction goes
                            // to CAC.
                            DataTable dtEmpleadosSinDeduccion = DTDED.DefaultView.ToTable(true, "NUMDOCUMENTO").Select("NUMDOCUMENTO NOT IN (" + sbNumDoc.ToString() + ")").CopyToDataTable();
                            foreach (DataRow dr in dtEmpleadosSinDeduccion.Rows)
                            {
                                sEmpleadoAnterior = dr["NUMDOCUMENTO"].ToString();
                                ProcesarDeducciones();
                            }
                        }
                        catch(Exception ex) { }
                        prcHerramientasSAC.EscribirLinea(new StringBuilder(), true, false, 0);
                        prcHerramientasCAC.EscribirLinea(new StringBuilder(), true, false, 0);
                        #endregion
                    }
                    #endregion                
                    
                    // Both writers get a closing call with an empty builder in every mode.
                    prcHerramientasSAC.EscribirLinea(new StringBuilder(), true, false, 0);
                    prcHerramientasCAC.EscribirLinea(new StringBuilder(), true, false, 0);
                    // Terminado is set before the files are closed and registered; if those steps
                    // throw, the catch changes the status to Cancelado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    //Cerramos el archivo y actualizamos la base de datos
                    prcHerramientasCAC.TerminarGeneracionArchivo();
                    // The CAC file is finished and registered as BASE2 before the SAC file as
                    // BASE1.
                    prcHerramientasCAC.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "txt", "_CAC", "BASE2");
                    prcHerramientasSAC.TerminarGeneracionArchivo();
                    prcHerramientasSAC.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "txt", "_SAC", "BASE1");

                    #endregion
                }
                
            }
            catch (Exception ex)
            {
                // The exception is logged before its full text is stored on the petition.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                // cnBD is checked for null before its state is read; cnBD2 is used without that
                // check.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
                if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
            }
        }
        /// <summary>
        /// Writes the summary lines for sEmpleadoAnterior, stores its sequence, then records it in
        /// sbNumDoc. Deductions fill SAC income first: with dIngSAC 1000 and ascending deductions
        /// 300, 400, 500, the first two fit (SAC 700) and 500 goes to CAC. When DTDED is null,
        /// nothing is written and only sbNumDoc changes.
        /// </summary>
        public void ValidarDeducciones(string TipoDoc, string MedioPago, string TipoDocEnt, string NumeroDocEnt, string TipoCuenta, string NumeroCuenta)
        {
            if (DTDED != null)
            {
                // The document number is upper-cased before comparing; an employee with no
                // deduction rows takes the else branch and gets summary lines with zero
                // deductions.
                if (DTDED.Select().ToList().Exists(row => row["NUMDOCUMENTO"].ToString().ToUpper() == sEmpleadoAnterior))
                {
                    //EscribirLineaIngreso por fila
                    dFila++;
                    // CopyToDataTable throws on an empty sequence, so this filter must match at
                    // least one of the rows the Exists test found.
                    DataTable dtDeducciones = DTDED.AsEnumerable().Where(x => x["NUMDOCUMENTO"].ToString() == sEmpleadoAnterior).CopyToDataTable();
                    foreach (DataRow dr in dtDeducciones.Rows)
                    {
                        //ESCRIBIR VALORES DE DEDUCCIONESSAC
                        if (decimal.Parse(dr["CONCEPTOVALOR"].ToString()) <= dIngSAC)
                        {
                            // A deduction goes to SAC only if it fits both alone and added to the
                            // SAC total so far; otherwise it goes to CAC whole, never split.
                            if ((dValorDeduccionesSAC + decimal.Parse(dr["CONCEPTOVALOR"].ToString())) <= dIngSAC)
                                dValorDeduccionesSAC += decimal.Parse(dr["CONCEPTOVALOR"].ToString());
                            else
                                dValorDeduccionesCAC += decimal.Parse(dr["CONCEPTOVALOR"].ToString());
                        }
                        else
                            dValorDeduccionesCAC += decimal.Parse(dr["CONCEPTOVALOR"].ToString());


                    }
                    // The totals are zeroed only after this call, because
                    // ElaborarLineasDatosGenerales reads them from the fields.
                    ElaborarLineasDatosGenerales(dFila, TipoDoc, sEmpleadoAnterior, MedioPago, TipoDocEnt, NumeroDocEnt, TipoCuenta, NumeroCuenta);
                    dValorDeduccionesSAC = 0;
                    dValorDeduccionesCAC = 0;
                    dIngSAC = 0;
                    dIngCAC = 0;
                    // The sequence just written is stored per employee code; modes 2 and 3 join on
                    // this table to number their lines.
                    Motor.ValorParam(dcInsEmpleadoSecuencia, "CodEmpleado", sCodEmpleado);
                    Motor.ValorParam(dcInsEmpleadoSecuencia, "Secuencia", dFila);
                    Motor.EjecutarNoQuery(dcInsEmpleadoSecuencia);
                }
                else
                {
                    //EscribirLineaIngreso por fila
                    dFila++;
                    ElaborarLineasDatosGenerales(dFila, TipoDoc, sEmpleadoAnterior, MedioPago, TipoDocEnt, NumeroDocEnt, TipoCuenta, NumeroCuenta);
                    dIngSAC = 0;
                    dIngCAC = 0;
                    Motor.ValorParam(dcInsEmpleadoSecuencia, "CodEmpleado", sCodEmpleado);
                    Motor.ValorParam(dcInsEmpleadoSecuencia, "Secuencia", dFila);
                    Motor.EjecutarNoQuery(dcInsEmpleadoSecuencia);

                }
            }
            // Appended in every case, including when DTDED is null.
            sbNumDoc.Append("'" + sEmpleadoAnterior + "',");
            
        }
        /// <summary>
        /// Writes one summary line to each file whose income total is positive; both lines carry
        /// the same Fila, so an employee keeps one sequence across the two files.
        /// </summary>
        public void ElaborarLineasDatosGenerales(decimal Fila, string TipoDoc, string NumeroDoc, string MedioPago, string TipoDocEnt, string NumeroDocEnt, string TipoCuenta, string NumeroCuenta)
        {
            // An employee with only CAC income gets no SAC line, and the reverse.
            if (dIngSAC > 0)
            {
                sbLinea1.Append(Fila.ToString() + sSeparador);
                sbLinea1.Append(TipoDoc + sSeparador);
                sbLinea1.Append(NumeroDoc + sSeparador);
                sbLinea1.Append(MedioPago + sSeparador);
                sbLinea1.Append(TipoDocEnt + sSeparador);
                sbLinea1.Append(NumeroDocEnt + sSeparador);
                sbLinea1.Append(TipoCuenta + sSeparador);
                sbLinea1.Append(NumeroCuenta + sSeparador);
                sbLinea1.Append(sTipoCuentaXPagar + sSeparador);
                // Amounts are truncated, not rounded, and printed with a literal ",00" suffix.
                sbLinea1.Append(decimal.Truncate(dIngSAC).ToString() + ",00" + sSeparador);
                sbLinea1.Append(decimal.Truncate(dValorDeduccionesSAC).ToString() + ",00" + sSeparador);
                // Net is truncated income minus truncated deductions: 1500.75 and 700.20 give
                // "800,00". A net of zero or below writes the text "Supera Ingresos" instead.
                sbLinea1.Append(((decimal.Truncate(dIngSAC) - decimal.Truncate(dValorDeduccionesSAC)) > 0 ? (decimal.Truncate(dIngSAC) - decimal.Truncate(dValorDeduccionesSAC)).ToString() + ",00" : "Supera Ingresos") + sSeparador);
                if (bCterEspeciales)
                    sbLinea1 = prcHerramientasSAC.ReemplazarCaracteresEspeciales(sbLinea1);
                prcHerramientasSAC.EscribirLinea(sbLinea1, true, false, 0);
            }
            if (dIngCAC > 0)
            {
                // The CAC line uses the same layout as the SAC line, with the CAC totals.
                sbLinea2.Append(Fila.ToString() + sSeparador);
                sbLinea2.Append(TipoDoc + sSeparador);
                sbLinea2.Append(NumeroDoc + sSeparador);
                sbLinea2.Append(MedioPago + sSeparador);
                sbLinea2.Append(TipoDocEnt + sSeparador);
                sbLinea2.Append(NumeroDocEnt + sSeparador);
                sbLinea2.Append(TipoCuenta + sSeparador);
                sbLinea2.Append(NumeroCuenta + sSeparador);
                sbLinea2.Append(sTipoCuentaXPagar + sSeparador);
                sbLinea2.Append(decimal.Truncate(dIngCAC).ToString() + ",00" + sSeparador);
                sbLinea2.Append(decimal.Truncate(dValorDeduccionesCAC).ToString() + ",00" + sSeparador);
                sbLinea2.Append(((decimal.Truncate(dIngCAC) - decimal.Truncate(dValorDeduccionesCAC)) > 0 ? (decimal.Truncate(dIngCAC) - decimal.Truncate(dValorDeduccionesCAC)).ToString() + ",00" : "Supera Ingresos") + sSeparador);
                if (bCterEspeciales)
                    sbLinea2 = prcHerramientasCAC.ReemplazarCaracteresEspeciales(sbLinea2);
                prcHerramientasCAC.EscribirLinea(sbLinea2, true, false, 0);
            }

            // Both buffers are cleared even when nothing was written, so the next employee starts
            // empty.
            sbLinea1.Clear();
            sbLinea2.Clear();
            
        }
        /// <summary>
        /// The same buffer is handed to both writers, so both files get the identical notice before
        /// it is cleared.
        /// </summary>
        public void EscribirLineaFaltante(string NumDocumento)
        {
            sbLinea1.Append("Empleado " + NumDocumento + " no tiene ingresos parametrizados.");            
            prcHerramientasSAC.EscribirLinea(sbLinea1, true, false, 0);
            prcHerramientasCAC.EscribirLinea(sbLinea1, true, false, 0);
            sbLinea1.Clear();
        }
        /// <summary>
        /// Mode 3 counterpart of ValidarDeducciones: the same SAC-first fitting rule, but each
        /// deduction becomes its own line and no summary or sequence row is written. DTDED is used
        /// without a null check, which holds because mode 3 loads it before calling.
        /// </summary>
        public void ProcesarDeducciones()
        {
            if (DTDED.Select().ToList().Exists(row => row["NUMDOCUMENTO"].ToString().ToUpper() == sEmpleadoAnterior))
            {
                //EscribirLineaIngreso por fila
                dFila++;
                DataTable dtDeducciones = DTDED.AsEnumerable().Where(x => x["NUMDOCUMENTO"].ToString() == sEmpleadoAnterior).CopyToDataTable();
                foreach (DataRow dr in dtDeducciones.Rows)
                {
                    //ESCRIBIR VALORES DE DEDUCCIONESSAC

                    if (decimal.Parse(dr["CONCEPTOVALOR"].ToString()) <= dIngSAC) 
                    {
                        if ((dValorDeduccionesSAC + decimal.Parse(dr["CONCEPTOVALOR"].ToString())) <= dIngSAC)
                        {
                            dValorDeduccionesSAC += decimal.Parse(dr["CONCEPTOVALOR"].ToString());
                            // Passing false routes the line to the SAC file; true routes it to
                            // CAC.
                            EscribirDeducciones(dr["SECUENCIA"].ToString(), dr["CODIGODEDUC"].ToString(), dr["RETENCION"].ToString(), dr["BASEGRAVABLE"].ToString(), dr["TARIFA"].ToString(), dr["CONCEPTOVALOR"].ToString(), dr["TIPOTERCERO"].ToString(), dr["NIT"].ToString(),false);
                        }
                        else
                        {
                            EscribirDeducciones(dr["SECUENCIA"].ToString(), dr["CODIGODEDUC"].ToString(), dr["RETENCION"].ToString(), dr["BASEGRAVABLE"].ToString(), dr["TARIFA"].ToString(), dr["CONCEPTOVALOR"].ToString(), dr["TIPOTERCERO"].ToString(), dr["NIT"].ToString(), true);
                        }
                    }
                    else
                    {
                        EscribirDeducciones(dr["SECUENCIA"].ToString(), dr["CODIGODEDUC"].ToString(), dr["RETENCION"].ToString(), dr["BASEGRAVABLE"].ToString(), dr["TARIFA"].ToString(), dr["CONCEPTOVALOR"].ToString(), dr["TIPOTERCERO"].ToString(), dr["NIT"].ToString(),true);
                    }
                }
                // dValorDeduccionesCAC is not used in this method, so only the SAC total and SAC
                // income are zeroed.
                dValorDeduccionesSAC = 0;                
                dIngSAC = 0;
            }
            sbNumDoc.Append("'"+ sEmpleadoAnterior + "',");
        }

        /// <summary>
        /// Writes one deduction line: sequence;code;base;rate;value;third-party type;NIT, with no
        /// trailing separator. Tipo true sends it to CAC, false to SAC.
        /// </summary>
        public void EscribirDeducciones(string Secuencia, string CodConceptoDescuento, string EsBase, string Base, string Tarifa, string Valor, string TipoDocBen, string NumeroDocBen, bool Tipo)
        {
            dNeto = decimal.Truncate(decimal.Parse(Valor));
            sbLinea1.Append(Secuencia + sSeparador);
            sbLinea1.Append(CodConceptoDescuento + sSeparador);
            // Base and rate are filled only for the retention row (RETENCION "1"); text exactly
            // "0" leaves the field empty, and other rows get two empty fields.
            if (EsBase.Equals("1"))
            {
                if (Base.Equals("0"))
                    sbLinea1.Append(sSeparador);
                else
                    sbLinea1.Append(Base + sSeparador);
                if (Tarifa.Equals("0"))
                    sbLinea1.Append(sSeparador);
                else
                    sbLinea1.Append(Tarifa + sSeparador);
            }
            else
            {
                sbLinea1.Append(sSeparador);
                sbLinea1.Append(sSeparador);
            }
            // As elsewhere, the value is truncated and given a literal ",00".
            sbLinea1.Append(dNeto.ToString() + ",00" +sSeparador);
            sbLinea1.Append(TipoDocBen + sSeparador);
            sbLinea1.Append(NumeroDocBen);
            if (Tipo)
            {
                if (bCterEspeciales)
                    sbLinea1 = prcHerramientasCAC.ReemplazarCaracteresEspeciales(sbLinea1);
                prcHerramientasCAC.EscribirLinea(sbLinea1, true, false, 0);
            }
            else
            {
                if (bCterEspeciales)
                    sbLinea1 = prcHerramientasSAC.ReemplazarCaracteresEspeciales(sbLinea1);
                prcHerramientasSAC.EscribirLinea(sbLinea1, true, false, 0);
            }

            // Cleared here because sbLinea1 is shared with the other writers of lines.
            sbLinea1.Clear();
        }

        /// <summary>
        /// Must run before Ejecutar: it supplies the XML that ResultadoParametro reads and the
        /// petition code every status call uses.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD created by the constructor before reporting the first
            // status.
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Obtener un valor del parametro del reporte
        /// </summary>
        /// <param name="iIndex">Indice del parametro deseado</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Returns parameter iIndex from the stored XML: dates as DateTime, anything else as
            // text that callers convert themselves. Indexes used: 0 liquidation, 1 scheme group, 2
            // procedencia group, 3 cost-center prefix, 4 mode, 5 caja, 6 and 7 area range.
            decimal iCod = 0;
            object oValor;
            string sTipoDato;
            XmlDocument xdResultado = new XmlDocument();
            // The XML is parsed again on every call; nothing is cached between calls.
            xdResultado.LoadXml(sParamXML);
            XmlNode peticion = xdResultado.GetElementsByTagName("PeticionReporte")[0];
            // iIndex is the zero-based position among Param nodes; past the last one the list
            // returns null and the next line throws NullReferenceException.
            XmlNode xnParam = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(xnParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xnParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type "F" is parsed with the exact pattern "yyyy/MM/dd" and a null provider, which
            // means the current culture.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xnParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xnParam.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }
    }
}
