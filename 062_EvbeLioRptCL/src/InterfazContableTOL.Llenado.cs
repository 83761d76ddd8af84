/*
 * Copies an open payroll liquidation into the MNOMINATOL master table and the DNOMINATOL detail
 * table, one INSERT per source row, and reports progress on the current request through
 * bdPeticion.CambiarEstado. LlenarTablas opens two connections: cnBD streams a SELECT through a
 * data reader while cnBD2 carries the parameterized INSERTs, so rows are written while the reader
 * is still open. The esquema argument selects one of two branches, 1 or 5, and each branch runs a
 * master query and then a detail query; any other value inserts nothing. Both branches build a
 * TIPO_NOMINA code from the row's date, process name and configuration values. The esquema group,
 * procedence group and liquidation code come from ResultadoParametro(0), (1) and (2), and any
 * exception is logged and moves the request to the Error state.
 */
using System;
using System.Text;
using System.Data;


using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data.Common;
using EvbeLio.Rpt.CL;
using SpreadsheetLight;
// using EVROLIN.HG.Modelo; (no part declares this namespace)



namespace EvbeLio.Rpt.CL
{
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Fills the master and detail tables for the liquidation named by ResultadoParametro(2).
        /// Only esquema 1 and esquema 5 have branches; for any other value the connections are
        /// opened, both prcHerramientas objects are initialized, and the method returns with the
        /// request still in Proceso under the "Insertando en Tabla Maestra..." message. The method
        /// returns nothing, and failures are reported only through the request state set in the
        /// catch block.
        /// </summary>
        public void LlenarTablas(int esquema)
        {
            // cmd and cmdd are the INSERT commands bound to cnBD2; cmdComando and cmddr, declared
            // below, are the SELECT commands bound to cnBD. Each pair is created and disposed
            // inside its branch's using blocks.
            IDbCommand cmd, cmdd;
            // Both names hold the same text and are passed only to inicializarGeneracionArchivo
            // below.
            string nombre = "InterfazContableV3";
            string nombre2 = "InterfazContableV3";
            // Separator appended after every VALUES entry except the last, which is closed with
            // ")" instead.
            string coma = ",";
            // Counts master rows read so progress can be reported; it starts at zero and only one
            // branch runs per call, so the first master row always reports as row 1.
            long contador = 0;
            // Shared builders for the master and detail INSERT text; each is cleared at the start
            // of every row, so a row never carries over text from the previous one.
            StringBuilder SqlValuesM = new StringBuilder();
            StringBuilder SqlValuesD = new StringBuilder();

            IDbCommand cmdComando;
            IDataReader drRegistro;
            IDbCommand cmddr;
            IDataReader drResultado;

            // Counts detail rows for progress reporting; it is reset to zero again just before
            // each detail reader opens.
            long CuentaRegistrosD = 0;

            //EJECUTAR EL PROCESO
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");
            // Everything that touches the database is inside this try, so a failure in any query,
            // parse or insert ends the whole run. No transaction is opened in this method, so rows
            // inserted before the failure are not undone here.
            try
            {
                // cnBD is the reading connection and cnBD2 the writing one; keeping the INSERTs
                // off the connection that owns the open data reader lets each row be inserted
                // while reading continues. Both connections are disposed when the block ends,
                // including on exceptions.
                using (cnBD = Motor.CrearConnection())
                using (cnBD2 = Motor.CrearConnection())
                {
                    // Only cnBD is opened here; cnBD2 is handed to the insert commands and used
                    // through Motor.EjecutarNoQuery.
                    cnBD.Open();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");

                    // Both helpers are initialized with the same two names and bArchivoBase before
                    // any query runs.
                    prcHerramientas1.inicializarGeneracionArchivo(nombre, nombre2, bArchivoBase);
                    prcHerramientas2.inicializarGeneracionArchivo(nombre, nombre2, bArchivoBase);
                    // Branch for esquema 1. Its master SELECT comes from
                    // CommandTextMaestraAdministrativos, and its detail SELECT normalizes cost
                    // centres to one of the two configured prefixes configuracion6344 or
                    // configuracion6345.
                    if (esquema == 1)
                    {
                        // The INSERT command is created once for the whole loop on cnBD2 and
                        // reused for every row; its parameters are cleared per row.
                        using (cmd = Motor.CrearCommand(cnBD2)) {
                        using (cmdComando = Motor.CrearCommand()) {
                        // The master SELECT text is produced by CommandTextMaestraAdministrativos,
                        // which receives the same command object that will run it.
                        cmdComando.CommandText = CommandTextMaestraAdministrativos(cmdComando);

                        // The reader runs on cnBD while the INSERTs below run on cnBD2.
                        cmdComando.Connection = cnBD;
                        // Rows are consumed one at a time and each one becomes exactly one
                        // MNOMINATOL row; nothing is buffered.
                        using (drRegistro = cmdComando.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                            while (drRegistro.Read())
                            {
                                // Progress is written on the first row and on every 500th row
                                // after it, so rows 1, 500, 1000 and so on update the request
                                // message, which keeps status writes low on large runs.
                                contador++;
                                if (contador==1 || contador%500==0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En obteniendo Maestra - Fila: " + contador.ToString() );

                                // SqlValuesL accumulates the TIPO_NOMINA code for this row: the
                                // year, then a two-digit month or an alias number, then a prefix
                                // value from configuration.
                                StringBuilder SqlValuesL = new StringBuilder();
                                // Values are read by column position in the master SELECT:
                                // position 20 is the process name, 18 the class used for alias
                                // lookup, and 17 the text tested against the two configured
                                // prefixes. The upper-casing makes the "NOMINA" and "RETROACTIVO"
                                // comparisons case-insensitive.
                                string procesoL = drRegistro.GetValue(20).ToString().ToUpper();
                                string clase = drRegistro.GetValue(18).ToString().ToUpper();
                                string bancoT = drRegistro.GetValue(17).ToString();
                                // Column 3 is parsed with the current culture; a null value
                                // becomes an empty string and DateTime.Parse throws, which ends
                                // the whole run through the catch block.
                                DateTime fechaNomina = DateTime.Parse(drRegistro.GetValue(3).ToString());
                                // TIPO_NOMINA always starts with the four-digit year of the
                                // payroll date.
                                SqlValuesL.Append(fechaNomina.Year.ToString());
                                // For a regular payroll the month is left-padded to two digits, so
                                // month 3 becomes "03" and month 11 stays "11".
                                if (procesoL == "NOMINA")
                                    SqlValuesL.Append(Funcion.LPad(fechaNomina.Month.ToString(), 2, '0'));
                                else
                                {
                                    // For retroactive runs the alias in group PROCINTCONTADMIN is
                                    // looked up with the process name itself; any other process
                                    // name is looked up with the class from column 18 instead.
                                    // "NA" is passed as the third argument in both lookups.
                                    if (procesoL == "RETROACTIVO")
                                    {
                                        SqlValuesL.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", procesoL, "NA"));
                                    }
                                    else {
                                        SqlValuesL.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", clase, "NA"));
                                    }

                                }
                                // The prefix value is appended depending on which configured text
                                // column 17 contains; configuracion6344 is tested first, so if
                                // both texts appear the first one wins. If neither appears,
                                // nothing is appended and the code ends after the month or alias
                                // part.
                                if (bancoT.Contains(configuracion6344))
                                    SqlValuesL.Append(configuracion6359);
                                else if (bancoT.Contains(configuracion6345))
                                    SqlValuesL.Append(configuracion6360);

                                // The builder and the parameter list are both reset per row.
                                // Without Parameters.Clear, CrearParam would add another
                                // TipoNomina, NumVinculacion and so on to the same command on
                                // every iteration.
                                SqlValuesM.Clear();
                                cmd.Parameters.Clear();
                                // The column order here must match the order of the values
                                // appended below: sixteen columns, with FECHA_NOMINA and
                                // FECHA_PROCESO written as TO_DATE literals and every other value
                                // bound as a parameter through Motor.CrearParam, whose return
                                // value is the placeholder text placed in the statement.
                                SqlValuesM.Append("INSERT INTO MNOMINATOL(TIPO_NOMINA,NUMVINCULACION,NIT_FUNCIONARIO,FECHA_NOMINA,NOM_FUNCIONARIO,CTA_CORRIENTE_F,COD_BANCO_F,NIT_BANCO,CAMBIO,TOTAL_DEVENGADO,TOTAL_DESCUENTOS,PROCESADO,DESCRIPCION,FECHA_PROCESO,ID_COM_ENTIDAD,USUARIO) VALUES (");
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TipoNomina", SqlValuesL.ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NumVinculacion", drRegistro.GetValue(1).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NitFuncionario", drRegistro.GetValue(2).ToString()) + coma);
                                // The payroll date is parsed again and reformatted as
                                // day/month/year, then embedded as a literal inside Oracle
                                // TO_DATE; only the date part is written, so any time of day in
                                // column 3 is dropped.
                                SqlValuesM.Append("TO_DATE('" + DateTime.Parse(drRegistro.GetValue(3).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);

                                SqlValuesM.Append(Motor.CrearParam(cmd, "NomFuncionario", drRegistro.GetValue(4).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "CtaCorriente", drRegistro.GetValue(5).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "CodBanco", drRegistro.GetValue(6).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NitBanco", drRegistro.GetValue(7).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Cambio", drRegistro.GetValue(8).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TotalDevengado", drRegistro.GetValue(9).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TotalDescuentos", drRegistro.GetValue(10).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Procesado", drRegistro.GetValue(11).ToString()) + coma);
                                // DESCRIPCION is the text "NOMINA " followed by the liquidation
                                // code from ResultadoParametro(2), the same value that filters the
                                // queries.
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Descripcion", "NOMINA " + ResultadoParametro(2)) + coma);
                                // FECHA_PROCESO is the machine's current local date at the moment
                                // each row is inserted, again with day precision only.
                                SqlValuesM.Append("TO_DATE('" + DateTime.Now.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "IdComEntidad", drRegistro.GetValue(14).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Usuario", drRegistro.GetValue(15).ToString()) + ")");
                                // The finished statement replaces the command text on every row;
                                // the command object, connection and timeout stay the same across
                                // iterations.
                                cmd.CommandText = SqlValuesM.ToString();
                                cmd.Connection = cnBD2;
                                // CommandTimeout is in seconds, so each insert may run up to 8000
                                // seconds before the provider aborts it.
                                cmd.CommandTimeout = 8000;
                                // One round trip per master row; on failure the exception leaves
                                // the loop and the readers and commands are disposed by their
                                // using blocks.
                                Motor.EjecutarNoQuery(cmd);
                            }
                        }
                        }//using cmdComando
                            // After the master loop the state is briefly set to Terminado, then
                            // moved back to Proceso when the detail phase starts just below.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maesta...");

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                        }//using cmd

                        // The detail phase starts only after the master reader and its command are
                        // disposed, so cnBD is free to run the detail SELECT.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                        // Detail INSERTs use a fresh command on cnBD2, reused for every detail row
                        // like cmd was for the master rows.
                        using (cmdd = Motor.CrearCommand(cnBD2)){
                        using (cmddr = Motor.CrearCommand()) {
                        cmddr.CommandText = @"SELECT DISTINCT	   
	                                                                0 ID_COM_ENTIDAD,
                                                                    1 TIPO_NOMINA, --APLICAR REGLA
                                                                    LIQ.NUMVINCULACION AS NUMVINCULACION,
                                                                    3 CODPRESUPUESTO, --SEGUIR FORMULA
	                                                                4 NIT_FUNCIONARIO, --SEGUIR FORMULA
	                                                                CASE WHEN LIQ.TIPOCONCEPTO = 'F' THEN 'I'
                                                                        WHEN LIQ.TIPOCONCEPTO = 'A' AND (SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONPROINTER'  AND CODCONCEPTO = LIQ.CODCONCEPTO) = 1 THEN 'P'  
                                                                        ELSE  LIQ.TIPOCONCEPTO end TIPO, 
	                                                                LIQ.VALOR VALOR,
                                                                    LIQ.FECHA FECHA,
	                                                                T.NIT NIT_TERCERO, 
	                                                                T.TERCERO NOM_TERCERO, 
	                                                                10 CENTRO_COSTOS, --SEGUIR FORMULA
	                                                                CC.CODCUENTA, 
	                                                                LIQ.CODCONCEPTO PAR_CTA,
	                                                                CC.CUENTATIPO DB_CR, 
	                                                                0 BASE_GRV,
	                                                                NULL VIGENCIA, 
	                                                                NULL NUM_CERTIFICADO,
	                                                                NULL NUM_COMPROMISO, 
	                                                                NULL NUM_ORDEN,
	                                                                liq.codunidad COD_UNIDAD, 
	                                                                liq.codgasto COD_GASTO, 
	                                                                liq.codrecurso COD_RECURSO,
	                                                                NULL NUM_COMP,
	                                                                LIQ.CLASECONCEPTO CLASECONCEPTO, 
	                                                                0 DIST_ING, 
	                                                                NULL USUARIO, 
                                                                    CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6344 + @"%' THEN '" + configuracion6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6345 + @"%' THEN '" + configuracion6345 + @"' ELSE '" + configuracion6344 + @"' END CODCENTROCOSTO, 
                                                                    CG.CODCONCEPTOGRUPO,
	                                                                PC.PROCESO,
                                                                    (select sum(l.valor) 
                                                                            from Liquidacion_TCL l 
                                                                            INNER JOIN 	LIQUIDACIONBASE_TCL LBS ON L.CODNOMINA = LBS.CODNOMINA AND L.NUMVINCULACION = LBS.NUMVINCULACION AND L.VINCULACIONDET = LBS.VINCULACIONDET
                                                                            INNER JOIN VINCULACIONDET_TPP VI ON LBS.NUMVINCULACION = VI.NUMVINCULACION AND LBS.VINCULACIONDET = VI.VINCULACIONDET
                                                                            INNER JOIN PROCESOLIQUIDACION_TCL PL ON  PL.CODNOMINA = LBS.CODNOMINA  AND PL.ESTADO = 'P'	                  
                                                                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON VI.CODESQUEMA = EG.CODESQUEMA  AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmddr, "Esquemas", int.Parse(ResultadoParametro(0).ToString()))+ @"
                                                                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmddr, "Procedencias", int.Parse(ResultadoParametro(1).ToString()))+ @"
                                                                            INNER JOIN CONCEPTO_TCL CO  ON L.CODCONCEPTO = CO.CODCONCEPTO
                                                                            where l.codnomina =  " + Motor.CrearParam(cmddr, "Liquidacion", ResultadoParametro(2).ToString())+ @"
                                                                            and l.codconcepto in (select cc.codconcepto from COLECCIONCONCEPTO_TCL cc where cc.codcoleccion = 'DESSALINTCON')
                                                                            and CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6344 + @"%' THEN '" + configuracion6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6345 + @"%' THEN '" + configuracion6345 + @"' ELSE '" + configuracion6344 + @"' END
                                                                            = CASE WHEN l.CODCENTROCOSTO LIKE '" + configuracion6344 + @"%' THEN '" + configuracion6344 + @"' WHEN l.CODCENTROCOSTO LIKE '" + configuracion6345 + @"%' THEN '" + configuracion6345 + @"' ELSE '" + configuracion6344 + @"' END) DESCUENTOSALARIAL,
                                                                    LIQ.CODTERCERO
                                                                    FROM LIQUIDACION_TCL LIQ
		                                                                INNER JOIN 	LIQUIDACIONBASE_TCL LBA 
			                                                                ON LIQ.CODNOMINA = LBA.CODNOMINA
			                                                                AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                                                                        INNER JOIN VINCULACIONDET_TPP VID
                                                                            ON LBA.NUMVINCULACION = VID.NUMVINCULACION
                                                                            AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                                                                        INNER JOIN EMPLEADO_TPP EMP
                                                                            ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                                                                        INNER JOIN EMPLEADO_VIPP EV
                                                                            ON EMP.CODEMPLEADO = EV.CODEMPLEADO
		                                                                INNER JOIN PROCESOLIQUIDACION_TCL LB
			                                                                ON  LBA.CODNOMINA = LB.CODNOMINA 
			                                                                AND LB.ESTADO = 'P'	                  
		                                                                INNER JOIN ESQUEMAGRUPODET_TCL E
			                                                                ON VID.CODESQUEMA = E.CODESQUEMA 
			                                                                AND E.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
		                                                                LEFT JOIN BANCO_TH BAN
                                                                            ON LBA.CODBANCO = BAN.CODBANCO
		                                                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD
			                                                                ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA
			                                                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                                                                        INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD
                                                                        ON LB.CODNOMINA = PLD.CODNOMINA
                                                                    INNER JOIN PROCESO_TCL PC
                                                                        ON LIQ.CODPROCESO = PC.CODPROCESO
                                                                    LEFT JOIN CONCEPTOGRUPO_TCL CGI
                                                                        ON LIQ.CODPROCEDENCIA = CGI.CODPROCEDENCIA
                                                                        AND PC.CODPROCESO = CGI.CODPROCESO        
                                                                    LEFT JOIN CONCEPTOGRUPODET_TCL CG
                                                                        ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                                                                        AND CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO  	
		                                                                INNER JOIN CONCEPTO_TCL C 
			                                                                ON LIQ.CODCONCEPTO = C.CODCONCEPTO
		                                                            LEFT JOIN TERCEROS_TCL T 
			                                                                ON LIQ.CODTERCERO = T.CODTERCERO
		                                                            INNER JOIN CUENTACONCEPTO_TCL CC
			                                                                ON LIQ.CODCONCEPTO = CC.CODCONCEPTO
                                                                            AND LIQ.TIPOCONCEPTO = CC.TIPOCONCEPTO
	                                                                WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @"
	                                                                GROUP BY	
	                                                                 CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6344 + @"%' THEN '" + configuracion6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + configuracion6345 + @"%' THEN '" + configuracion6345 + @"' ELSE '" + configuracion6344 + @"' END, 
	                                                                LIQ.TIPOCONCEPTO,
	                                                                LIQ.FECHA,
	                                                                LIQ.CODPROCESO, 
	                                                                CG.CODCONCEPTOGRUPO,
	                                                                CC.CUENTATIPO,
                                                                    liq.codunidad , 
	                                                                liq.codgasto, 
	                                                                liq.codrecurso,
	                                                                LIQ.CODCONCEPTO,
	                                                                CC.CODCUENTA, 
	                                                                T.NIT,
	                                                                T.TERCERO,
	                                                                LIQ.CLASECONCEPTO,
	                                                                LIQ.CODPROCEDENCIA,
	                                                                PC.PROCESO,
                                                                    LIQ.CODTERCERO,
                                                                    LIQ.NUMVINCULACION,
                                                                    LIQ.VALOR
                                                                    ORDER BY CASE WHEN TIPO = 'I' THEN 1
                                                                                WHEN TIPO = 'D' THEN 2
                                                                                WHEN TIPO = 'A' THEN 3
                                                                                WHEN TIPO = 'P' THEN 4
                                                                                ELSE 5 END ASC";
                        // The detail reader runs on cnBD, which no longer has an open reader at
                        // this point.
                        cmddr.Connection = cnBD;
                        // Resetting here makes the detail progress messages start again at row 1.
                        CuentaRegistrosD = 0;
                        using (drResultado = cmddr.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (drResultado.Read())
                            {
                                // Same reporting rule as the master loop: row 1 and every 500th
                                // row.
                                CuentaRegistrosD++;
                                if (CuentaRegistrosD==1 || CuentaRegistrosD%500==0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + CuentaRegistrosD.ToString());

                                string CtaDebito = string.Empty;
                                string CtaCredito = string.Empty;
                                string CtaPresupuestoD = string.Empty;
                                string CtaPresupuestoC = string.Empty;
                                StringBuilder SqlValuesT = new StringBuilder();
                                string sucursalT = string.Empty;
                                string vistaT = string.Empty;
                                string condicionDDDCicT = string.Empty;
                                // Columns are read by position in the SELECT above: 26 is the
                                // folded cost centre, 27 the concept group code and 28 the process
                                // name, upper-cased for the comparisons below.
                                string procesoT = drResultado.GetValue(26).ToString();
                                string clasebase = drResultado.GetValue(27).ToString();
                                string descMov = drResultado.GetValue(28).ToString().ToUpper();
                                // The detail date at column 7 is the liquidation line's FECHA; a
                                // null date makes DateTime.Parse throw and stops the run.
                                DateTime fechaNomina = DateTime.Parse(drResultado.GetValue(7).ToString());
                                SqlValuesT.Append(fechaNomina.Year.ToString());
                                // Same TIPO_NOMINA rule as the master rows: year, then two-digit
                                // month for "NOMINA", else an alias from PROCINTCONTADMIN keyed by
                                // the process name for "RETROACTIVO" or by the concept group
                                // otherwise.
                                if (descMov == "NOMINA")
                                    SqlValuesT.Append(Funcion.LPad(fechaNomina.Month.ToString(), 2, '0'));
                                else
                                {
                                    if (descMov == "RETROACTIVO")
                                    {
                                        SqlValuesT.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", descMov, "NA"));
                                    }
                                    else {
                                        SqlValuesT.Append(Motor.LeerAliasNumero("PROCINTCONTADMIN", clasebase, "NA"));
                                    }
                                    
                                }
                                    
                                // The folded cost centre in column 26 holds either the
                                // configuracion6344 text or the configuracion6345 text, so this
                                // test picks which prefix value is appended to TIPO_NOMINA and
                                // which set of configured accounts the row uses.
                                if (procesoT.Contains(configuracion6344))
                                {
                                    SqlValuesT.Append(configuracion6359);
                                    // For the first prefix, debit and credit come from
                                    // configuracion6346 and configuracion6348, and the value
                                    // written to CENTRO_COSTOS from configuracion6350.
                                    // CtaPresupuestoD receives the same value as CtaCredito.
                                    CtaDebito = configuracion6346;
                                    CtaPresupuestoD = configuracion6348;
                                    CtaCredito = configuracion6348;
                                    CtaPresupuestoC = configuracion6350;
                                }
                                else if (procesoT.Contains(configuracion6345))
                                {
                                    SqlValuesT.Append(configuracion6360);
                                    // For the second prefix the parallel values configuracion6347,
                                    // configuracion6349 and configuracion6351 are used in the same
                                    // roles. If neither branch applies, all four stay empty
                                    // strings and empty values are bound.
                                    CtaDebito = configuracion6347;
                                    CtaPresupuestoD = configuracion6349;
                                    CtaCredito = configuracion6349;
                                    CtaPresupuestoC = configuracion6351;
                                }

                                // As in the master loop, the builder and the parameter list are
                                // reset so each row's INSERT has exactly its own twenty-six
                                // parameters.
                                SqlValuesD.Clear();
                                cmdd.Parameters.Clear();
                                // Twenty-six columns in a fixed order; FECHA is the only value
                                // written as a TO_DATE literal, all others are bound parameters.
                                // The order of the appends below must follow this column list.
                                SqlValuesD.Append("INSERT INTO DNOMINATOL (ID_COM_ENTIDAD, TIPO_NOMINA, NUMVINCULACION, CODPRESUPUESTO, NIT_FUNCIONARIO, TIPO, VALOR, FECHA, NIT_TERCERO, NOM_TERCERO, CENTRO_COSTOS, COD_CTA, PAR_CTA, DB_CR, BASE_GRV, VIGENCIA, NUM_CERTIFICADO, NUM_COMPROMISO, NUM_ORDEN, COD_UNIDAD, COD_GASTO, COD_RECURSO, NUM_COMP, CLASECONCEPTO, DIST_ING, USUARIO) VALUES(");
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "IdComEntidad", drResultado.GetValue(0).ToString()) + coma);
                                // TIPO_NOMINA takes the code built for this row, not the
                                // placeholder value 1 that the query returns in column 1.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "TipoNomina", SqlValuesT.ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumVinculacion", drResultado.GetValue(2).ToString()) + coma);
                                // CODPRESUPUESTO receives CtaDebito and NIT_FUNCIONARIO receives
                                // CtaCredito, both from the configured accounts chosen above
                                // rather than from the query's placeholder columns 3 and 4.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodPresupuesto", CtaDebito) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NitFuncionario", CtaCredito) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Tipo", drResultado.GetValue(5).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Valor", drResultado.GetValue(6).ToString()) + coma);
                                // The date is formatted day/month/year and wrapped in TO_DATE,
                                // dropping the time of day.
                                SqlValuesD.Append("TO_DATE('" + DateTime.Parse(drResultado.GetValue(7).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NitTercero", drResultado.GetValue(8).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NomTercero", drResultado.GetValue(9).ToString()) + coma);
                                // CENTRO_COSTOS receives CtaPresupuestoC instead of the query's
                                // placeholder column 10.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CentroCostos", CtaPresupuestoC) + coma);
                                // The remaining values, CODCUENTA through USUARIO, are copied from
                                // columns 11 to 25 in order; NULL columns become empty strings
                                // through ToString.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodCta", drResultado.GetValue(11).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "ParCta", drResultado.GetValue(12).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "DbCr", drResultado.GetValue(13).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "BaseGrv", drResultado.GetValue(14).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Vigencia", drResultado.GetValue(15).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumCertificado", drResultado.GetValue(16).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumCompromiso", drResultado.GetValue(17).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumOrden", drResultado.GetValue(18).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodUnidad", drResultado.GetValue(19).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodGasto", drResultado.GetValue(20).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodRecurso", drResultado.GetValue(21).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumComp", drResultado.GetValue(22).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "ClaseConcepto", drResultado.GetValue(23).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "DistIng", drResultado.GetValue(24).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Usuario", drResultado.GetValue(25).ToString()) + ")");
                                // Connection and timeout are set again on every row, before the
                                // command text, with the same values as the other insert loops.
                                cmdd.Connection = cnBD2;
                                cmdd.CommandTimeout = 8000;
                                cmdd.CommandText = SqlValuesD.ToString();
                                // One round trip per detail row, executed while the detail reader
                                // on cnBD is still open.
                                Motor.EjecutarNoQuery(cmdd);
                            }
                        }
                        }//using cmddr
                            // After the detail loop the state passes through Proceso and then ends
                            // at Terminado, which is the final state of a successful esquema 1
                            // run.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                        }//using cmdd
                    }
                    else if (esquema == 5)
                    {
                        // Branch for esquema 5. Its queries read the employee's cargo type and
                        // membership of concept collection SSFCONCEPTOIC, and these drive both the
                        // TIPO_NOMINA suffix and the accounts used in the detail rows.
                        using (cmd = Motor.CrearCommand(cnBD2)) {
                        using (cmdComando = Motor.CrearCommand()) { 
                        // Master query for esquema 5. The position is resolved as CODENCARGO when
                        // present, else CODCARGOEMPRESA, and joined to its cargo type. The LEFT
                        // JOIN on collection SSFCONCEPTOIC leaves CODCOLECCION null for concepts
                        // outside it. Totals come from the income and expense view, restricted by
                        // EXISTS to the chosen procedence group, and missing totals become 0.
                        // Grouping includes CODCOLECCION and the cost centre, so one employee can
                        // yield several master rows.
                        cmdComando.CommandText = @"SELECT		                                                    
                                                        0 TIPO_NOMINA, --APLICAR REGLA
                                                        LBA.NUMVINCULACION NUMVINCULACION,
                                                        EMP.CODEMPLEADO NIT_FUNCIONARIO,
                                                        LBA.FECHAFIN FECHA,
                                                        EV.EMPLEADO NOM_FUNCIONARIO,
                                                        LBA.NUMCUENTA CTA_CORRIENTE_F,
                                                        BAN.CODSUPERBANCARIA COD_BANCO_F,
                                                        BAN.BANCONIT NIT_BANCO,
                                                        (CASE WHEN EMP.FECHACAMBIO >= LBA.FECHAFIN THEN 'S' ELSE 'N' END) CAMBIO,
                                                        (CASE WHEN SIE.SUMAINGRESOS IS NULL THEN 0 ELSE SIE.SUMAINGRESOS END) TOTAL_DEVENGADO,
                                                        (CASE WHEN SIE.SUMAEGRESOS IS NULL THEN 0 ELSE SIE.SUMAEGRESOS END) TOTAL_DESCUENTOS,
                                                        'N' PROCESADO, 
                                                        0 DESCRIPCION, --APLICAR REGLA
                                                        0 FECHA_PROCESO,
                                                        0 ID_COM_ENTIDAD,
                                                        NULL USUARIO, 
                                                        LIQ.CODPROCESO,
                                                        LIQ.CODCENTROCOSTO, 
                                                        CG.CODCONCEPTOGRUPO,
	                                                    CAR.CODCARGOTIPO,
	                                                    CCP.CODCOLECCION,
                                                        PC.PROCESO
                                                        FROM LIQUIDACION_TCL LIQ
                                                        INNER JOIN 	LIQUIDACIONBASE_TCL LBA 
                                                            ON LIQ.CODNOMINA = LBA.CODNOMINA
                                                            AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                                                        INNER JOIN VINCULACIONDET_TPP VID
                                                            ON LBA.NUMVINCULACION = VID.NUMVINCULACION
                                                            AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                                                        INNER JOIN EMPLEADO_TPP EMP
                                                            ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                                                        INNER JOIN EMPLEADO_VIPP EV
                                                            ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                                                        INNER JOIN PROCESOLIQUIDACION_TCL LB
                                                            ON  LBA.CODNOMINA = LB.CODNOMINA 
                                                            AND LB.ESTADO = 'P'	
                                                        INNER JOIN ESQUEMAGRUPODET_TCL E
                                                            ON VID.CODESQUEMA = E.CODESQUEMA 
                                                            AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdComando, "Esquemas", int.Parse(ResultadoParametro(0).ToString()))+ @"
                                                        LEFT JOIN BANCO_TH BAN
                                                            ON LBA.CODBANCO = BAN.CODBANCO
                                                        LEFT JOIN SUMINGRESOSEGRESOSDOC_VICL SIE
                                                            ON LBA.CODNOMINA = SIE.CODNOMINA
                                                            AND LBA.NUMVINCULACION = SIE.NUMVINCULACION
                                                            AND EXISTS(SELECT 'X' FROM GRUPOPROCEDENCIADET_TCL P WHERE P.CODPROCEDENCIA = SIE.CODPROCEDENCIA AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmdComando, "Procedencias", int.Parse(ResultadoParametro(1).ToString()))+ @" )
                                                        INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD
                                                            ON LB.CODNOMINA = PLD.CODNOMINA
                                                        INNER JOIN PROCESO_TCL PC
                                                            ON LIQ.CODPROCESO = PC.CODPROCESO
                                                        LEFT JOIN CONCEPTOGRUPO_TCL CGI
                                                            ON LIQ.CODPROCEDENCIA = CGI.CODPROCEDENCIA
                                                            AND PC.CODPROCESO = CGI.CODPROCESO        
                                                        LEFT JOIN CONCEPTOGRUPODET_TCL CG
                                                            ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                                                            AND CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO  
                                                        INNER JOIN CARGOEMPRESA_TPP CE
		                                                    ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
	                                                    INNER JOIN CARGO_TPP CAR
		                                                    ON CE.CODCARGO = CAR.CODCARGO
                                                        LEFT JOIN COLECCIONCONCEPTO_TCL CCP
		                                                    ON CCP.CODCOLECCION = 'SSFCONCEPTOIC'
		                                                    AND LIQ.CODCONCEPTO = CCP.CODCONCEPTO
                                                        WHERE LIQ.CODNOMINA =  " + Motor.CrearParam(cmdComando,"Liquidacion",ResultadoParametro(2).ToString())+ @"
                                                        GROUP BY
                                                        LBA.NUMVINCULACION,
                                                        EMP.CODEMPLEADO,
                                                        LBA.FECHAFIN,
                                                        EV.EMPLEADO,
                                                        LBA.NUMCUENTA,
                                                        BAN.CODSUPERBANCARIA,
                                                        BAN.BANCONIT,
                                                        EMP.FECHACAMBIO,
                                                        SIE.SUMAINGRESOS, 
                                                        SIE.SUMAEGRESOS,
                                                        LIQ.CODPROCESO,
                                                        LIQ.CODCENTROCOSTO, 
                                                        CG.CODCONCEPTOGRUPO,
	                                                    CAR.CODCARGOTIPO,
	                                                    CCP.CODCOLECCION,
                                                        PC.PROCESO";

                        // The reader runs on cnBD while the master INSERTs below run on cnBD2.
                        cmdComando.Connection = cnBD;
                        using (drRegistro = cmdComando.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Maestra...");
                            while (drRegistro.Read())
                            {
                                contador++;
                                if (contador==1 || contador%500==0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Maestra - Fila: " + contador.ToString() );

                                
                                StringBuilder SqlValuesL = new StringBuilder();
                                // By position in the SELECT above: 18 is the concept group code,
                                // 21 the process name, 17 the cost centre, 19 the cargo type and
                                // 20 the SSFCONCEPTOIC collection code. Upper-casing the two that
                                // take part in comparisons and lookups makes them
                                // case-insensitive.
                                string procesoL = drRegistro.GetValue(18).ToString().ToUpper();
                                string clase = drRegistro.GetValue(21).ToString().ToUpper();
                                string bancoT = drRegistro.GetValue(17).ToString();
                                DateTime fechaNomina = DateTime.Parse(drRegistro.GetValue(3).ToString());
                                // cargoT feeds the DDDCIC alias lookup and codcolT decides the
                                // final suffix; codcolT is empty when the LEFT JOIN found no
                                // collection row.
                                string cargoT = drRegistro.GetValue(19).ToString();
                                string codcolT = drRegistro.GetValue(20).ToString();

                                SqlValuesL.Append(fechaNomina.Year.ToString());
                                // Here the process name is held in clase and compared with
                                // "NOMINA" and "RETROACTIVO". Retroactive runs look up
                                // PROCINTCONTDOC by the process name and any other process by the
                                // concept group in procesoL.
                                if (clase == "NOMINA")
                                    SqlValuesL.Append(Funcion.LPad(fechaNomina.Month.ToString(), 2, '0'));
                                else
                                {
                                    if (clase == "RETROACTIVO")
                                    {
                                        SqlValuesL.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", clase, "NA"));
                                    }
                                    else{
                                        SqlValuesL.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", procesoL, "NA"));
                                    }
                                        
                                }
                                // Unlike esquema 1, the code gets the DDDCIC alias of the cargo
                                // type after the month or alias part, and then a suffix from
                                // configuration entry 6361 or 6362.
                                SqlValuesL.Append(Motor.LeerAliasNumero("DDDCIC", cargoT, "NA"));
                                // Rows whose concept is outside SSFCONCEPTOIC take configuration
                                // 6361 (passed "1" as its second argument); rows inside it take
                                // 6362 (passed "2").
                                if (string.IsNullOrEmpty(codcolT))
                                    SqlValuesL.Append(Motor.LeerConfiguracion(6361, "1"));
                                else
                                    SqlValuesL.Append(Motor.LeerConfiguracion(6362, "2"));

                                // Reset per row so parameter names are not duplicated on the
                                // reused command.
                                SqlValuesM.Clear();
                                cmd.Parameters.Clear();
                                SqlValuesM.Append("INSERT INTO MNOMINATOL(TIPO_NOMINA,NUMVINCULACION,NIT_FUNCIONARIO,FECHA_NOMINA,NOM_FUNCIONARIO,CTA_CORRIENTE_F,COD_BANCO_F,NIT_BANCO,CAMBIO,TOTAL_DEVENGADO,TOTAL_DESCUENTOS,PROCESADO,DESCRIPCION,FECHA_PROCESO,ID_COM_ENTIDAD,USUARIO) VALUES (");
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TipoNomina", SqlValuesL.ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NumVinculacion", drRegistro.GetValue(1).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NitFuncionario", drRegistro.GetValue(2).ToString()) + coma);
                                SqlValuesM.Append("TO_DATE('" + DateTime.Parse(drRegistro.GetValue(3).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);

                                // In this branch the employee name has apostrophes, commas and
                                // acute accents replaced by spaces before it is bound.
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NomFuncionario", drRegistro.GetValue(4).ToString().Replace("'" ," ").Replace("," ," ").Replace("´" ," ")) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "CtaCorriente", drRegistro.GetValue(5).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "CodBanco", drRegistro.GetValue(6).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "NitBanco", drRegistro.GetValue(7).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Cambio", drRegistro.GetValue(8).ToString()) + coma);
                                // Devengado and descuentos are copied only for rows outside
                                // SSFCONCEPTOIC; rows inside the collection get "0" for both, so a
                                // collection row does not repeat the totals already carried by the
                                // employee's other master row.
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TotalDevengado", (string.IsNullOrEmpty(codcolT) ? drRegistro.GetValue(9) : "0").ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "TotalDescuentos", (string.IsNullOrEmpty(codcolT) ? drRegistro.GetValue(10) : "0").ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Procesado", drRegistro.GetValue(11).ToString()) + coma);
                                // DESCRIPCION and FECHA_PROCESO follow the same rule as in esquema
                                // 1: "NOMINA " plus the liquidation code, and today's date.
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Descripcion", "NOMINA " + ResultadoParametro(2)) + coma);
                                SqlValuesM.Append("TO_DATE('" + DateTime.Now.ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "IdComEntidad", drRegistro.GetValue(14).ToString()) + coma);
                                SqlValuesM.Append(Motor.CrearParam(cmd, "Usuario", drRegistro.GetValue(15).ToString()) + ")");
                                cmd.CommandText = SqlValuesM.ToString();
                                cmd.Connection = cnBD2;
                                cmd.CommandTimeout = 8000;
                                Motor.EjecutarNoQuery(cmd);
                            }
                        }
                        }//using cmdComando
                            // As in esquema 1, the state is set to Terminado after the master
                            // phase and returned to Proceso when the detail phase begins.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                        }// using cmd

                        // The master reader and command are disposed by now, so cnBD can run the
                        // detail SELECT.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Detalle...");
                        using (cmdd = Motor.CrearCommand(cnBD2)){
                        using (cmddr = Motor.CrearCommand()) {
                        // Detail query for esquema 5. TIPO and ordering match esquema 1, but the
                        // cost centre is used raw instead of folded. The query adds the cargo
                        // type, concept code and SSFCONCEPTOIC membership, and DESCUENTOSALARIAL
                        // here sums concepts of collection DESSALINTCONDOC on the same raw cost
                        // centre. The parameters are created in the subquery and reused by name in
                        // the outer query, as in esquema 1.
                        cmddr.CommandText = @"SELECT DISTINCT
                                                        0 ID_COM_ENTIDAD,
                                                        1 TIPO_NOMINA, --APLICAR REGLA
                                                        LIQ.NUMVINCULACION AS NUMVINCULACION,--SEGUIR FORMULA
                                                        3 CODPRESUPUESTO, --SEGUIR FORMULA
	                                                    4 NIT_FUNCIONARIO, --SEGUIR FORMULA
	                                                    CASE WHEN LIQ.TIPOCONCEPTO = 'F' THEN 'I'
                                                            WHEN LIQ.TIPOCONCEPTO = 'A' AND (SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONPROINTER'  AND CODCONCEPTO = LIQ.CODCONCEPTO) = 1 THEN 'P'  
                                                        ELSE  LIQ.TIPOCONCEPTO end TIPO, 
	                                                    LIQ.VALOR VALOR,
                                                        LIQ.FECHA FECHA,
	                                                    T.NIT NIT_TERCERO, 
	                                                    T.TERCERO NOM_TERCERO, 
	                                                    10 CENTRO_COSTOS, --SEGUIR FORMULA
	                                                    CC.CODCUENTA, 
	                                                    LIQ.CODCONCEPTO PAR_CTA,
	                                                    CC.CUENTATIPO DB_CR, 
	                                                    0 BASE_GRV,
	                                                    NULL VIGENCIA, 
	                                                    NULL NUM_CERTIFICADO,
	                                                    NULL NUM_COMPROMISO, 
	                                                    NULL NUM_ORDEN,
	                                                    liq.codunidad COD_UNIDAD, 
	                                                    liq.codgasto COD_GASTO, 
	                                                    liq.codrecurso COD_RECURSO, 
	                                                    NULL NUM_COMP,
	                                                    LIQ.CLASECONCEPTO CLASECONCEPTO, 
	                                                    0 DIST_ING, 
	                                                    NULL USUARIO, 
                                                        LIQ.CODCENTROCOSTO, 
                                                        CAR.CODCARGOTIPO,
                                                        LIQ.CODCONCEPTO,
	                                                    CCP.CODCONCEPTO,
                                                        PC.PROCESO,
                                                        CG.CODCONCEPTOGRUPO,
                                                        (select sum(l.valor) 
                                                                from Liquidacion_TCL l 
                                                                INNER JOIN 	LIQUIDACIONBASE_TCL LBS ON L.CODNOMINA = LBS.CODNOMINA AND L.NUMVINCULACION = LBS.NUMVINCULACION AND L.VINCULACIONDET = LBS.VINCULACIONDET
                                                                INNER JOIN VINCULACIONDET_TPP VI ON LBS.NUMVINCULACION = VI.NUMVINCULACION AND LBS.VINCULACIONDET = VI.VINCULACIONDET
                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON  PL.CODNOMINA = LBS.CODNOMINA  AND PL.ESTADO = 'P'	                  
                                                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON VI.CODESQUEMA = EG.CODESQUEMA  AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmddr, "Esquemas", int.Parse(ResultadoParametro(0).ToString()))+ @"
                                                                INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmddr, "Procedencias", int.Parse(ResultadoParametro(1).ToString()))+ @"
                                                                INNER JOIN CONCEPTO_TCL CO  ON L.CODCONCEPTO = CO.CODCONCEPTO
                                                                where l.codnomina =  " + Motor.CrearParam(cmddr, "Liquidacion", ResultadoParametro(2).ToString())+ @"
                                                                and l.codconcepto in (select cc.codconcepto from COLECCIONCONCEPTO_TCL cc where cc.codcoleccion = 'DESSALINTCONDOC')
                                                                and LIQ.CODCENTROCOSTO = l.CODCENTROCOSTO) DESCUENTOSALARIAL,
                                                            LIQ.CODTERCERO
                                                        FROM LIQUIDACION_TCL LIQ
		                                                    INNER JOIN 	LIQUIDACIONBASE_TCL LBA 
			                                                    ON LIQ.CODNOMINA = LBA.CODNOMINA
			                                                    AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                                                            INNER JOIN VINCULACIONDET_TPP VID
                                                                ON LBA.NUMVINCULACION = VID.NUMVINCULACION
                                                                AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                                                            INNER JOIN EMPLEADO_TPP EMP
                                                                ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                                                            INNER JOIN EMPLEADO_VIPP EV
                                                                ON EMP.CODEMPLEADO = EV.CODEMPLEADO
		                                                    INNER JOIN PROCESOLIQUIDACION_TCL LB
			                                                    ON  LBA.CODNOMINA = LB.CODNOMINA 
			                                                    AND LB.ESTADO = 'P'	
		                                                    INNER JOIN ESQUEMAGRUPODET_TCL E
			                                                    ON VID.CODESQUEMA = E.CODESQUEMA 
			                                                    AND E.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
		                                                    LEFT JOIN BANCO_TH BAN
                                                                ON LBA.CODBANCO = BAN.CODBANCO
		                                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD
			                                                    ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA
			                                                    AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                                                            INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD
                                                                ON LB.CODNOMINA = PLD.CODNOMINA
                                                            INNER JOIN PROCESO_TCL PC
                                                                ON LIQ.CODPROCESO = PC.CODPROCESO
                                                            LEFT JOIN CONCEPTOGRUPO_TCL CGI
                                                                ON LIQ.CODPROCEDENCIA = CGI.CODPROCEDENCIA
                                                                AND PC.CODPROCESO = CGI.CODPROCESO        
                                                            LEFT JOIN CONCEPTOGRUPODET_TCL CG
                                                                ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                                                                AND CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO  
		                                                    INNER JOIN CONCEPTO_TCL C 
			                                                    ON LIQ.CODCONCEPTO = C.CODCONCEPTO
		                                                    LEFT JOIN TERCEROS_TCL T 
			                                                    ON LIQ.CODTERCERO = T.CODTERCERO			                        
		                                                    INNER JOIN CUENTACONCEPTO_TCL CC
			                                                    ON LIQ.CODCONCEPTO = CC.CODCONCEPTO
                                                                AND LIQ.TIPOCONCEPTO = CC.TIPOCONCEPTO
                                                            INNER JOIN CARGOEMPRESA_TPP CE
		                                                        ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
	                                                        INNER JOIN CARGO_TPP CAR
		                                                        ON CE.CODCARGO = CAR.CODCARGO
                                                            LEFT JOIN COLECCIONCONCEPTO_TCL CCP
		                                                        ON CCP.CODCOLECCION = 'SSFCONCEPTOIC'
		                                                        AND LIQ.CODCONCEPTO = CCP.CODCONCEPTO
	                                                    WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @"
	                                                    GROUP BY	
	                                                     LIQ.CODCENTROCOSTO, 
	                                                      LIQ.TIPOCONCEPTO,
	                                                        LIQ.FECHA,
	                                                        LIQ.CODPROCESO, 
	                                                        CG.CODCONCEPTOGRUPO,
	                                                        CC.CUENTATIPO,
                                                            liq.codunidad , 
	                                                        liq.codgasto, 
	                                                        liq.codrecurso,
	                                                        LIQ.CODCONCEPTO,
                                                            LIQ.NUMVINCULACION,
	                                                        CC.CODCUENTA, 
                                                            CAR.CODCARGOTIPO,
                                                            CCP.CODCONCEPTO,
	                                                        T.NIT,
	                                                        T.TERCERO,
	                                                        LIQ.CLASECONCEPTO,
	                                                        LIQ.CODPROCEDENCIA,
	                                                        PC.PROCESO,
                                                            LIQ.CODTERCERO,
                                                            LIQ.VALOR
                                                        ORDER BY CASE WHEN TIPO = 'I' THEN 1
                                                            WHEN TIPO = 'D' THEN 2
                                                            WHEN TIPO = 'A' THEN 3
                                                            WHEN TIPO = 'P' THEN 4
                                                            ELSE 5 END ASC";
                        // Runs on cnBD; resetting the counter restarts detail progress at row 1.
                        cmddr.Connection = cnBD;
                        CuentaRegistrosD = 0;
                        using (drResultado = cmddr.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Detalle...");
                            while (drResultado.Read())
                            {
                                CuentaRegistrosD++;
                                // Progress is reported on row 1 and every 500th row, the same as
                                // the other loops.
                                if (CuentaRegistrosD == 1 || (CuentaRegistrosD % 500) == 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + CuentaRegistrosD.ToString());
                                }
                                string CtaDebito = string.Empty;
                                string CtaCredito = string.Empty;
                                string CtaPresupuestoD = string.Empty;
                                string CtaPresupuestoC = string.Empty;
                                StringBuilder SqlValuesT = new StringBuilder();
                                // By position in this SELECT: 30 is the process name, 31 the
                                // concept group, 27 the cargo type and 29 the SSFCONCEPTOIC
                                // concept code, which is empty when the concept is outside the
                                // collection.
                                string procesoT = drResultado.GetValue(30).ToString().ToUpper();
                                string clase = drResultado.GetValue(31).ToString().ToUpper();
                                DateTime fechaNomina = DateTime.Parse(drResultado.GetValue(7).ToString());
                                string cargoT = drResultado.GetValue(27).ToString();
                                string clasevinculacionT = drResultado.GetValue(29).ToString();
                                // TIPO_NOMINA starts with the year, then a two-digit month for
                                // "NOMINA", or a PROCINTCONTDOC alias keyed by the process name
                                // for "RETROACTIVO" or by the concept group otherwise.
                                SqlValuesT.Append(fechaNomina.Year.ToString());
                                if (procesoT == "NOMINA")
                                    SqlValuesT.Append(Funcion.LPad(fechaNomina.Month.ToString(), 2, '0'));
                                else
                                {
                                    if (procesoT == "RETROACTIVO")
                                    {
                                        SqlValuesT.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", procesoT, "NA"));
                                    }
                                    else{
                                        SqlValuesT.Append(Motor.LeerAliasNumero("PROCINTCONTDOC", clase, "NA"));
                                    }
                                        
                                }
                                // Then the DDDCIC alias of the cargo type is appended, matching
                                // the master row's code for the same cargo type.
                                SqlValuesT.Append(Motor.LeerAliasNumero("DDDCIC", cargoT, "NA"));
                                // The cargo type chooses the account set: "2" reads configuration
                                // entries 6354, 6356 and 6358, and "1" reads 6353, 6355 and 6357,
                                // with "CP" passed as the second argument in each call. Any other
                                // cargo type leaves all four values empty.
                                if (cargoT == "2")
                                {
                                    CtaDebito = Motor.LeerConfiguracion(6354, "CP");
                                    CtaCredito = Motor.LeerConfiguracion(6356, "CP");
                                    CtaPresupuestoD = Motor.LeerConfiguracion(6356, "CP");
                                    CtaPresupuestoC = Motor.LeerConfiguracion(6358, "CP");

                                }
                                else if (cargoT == "1")
                                {
                                    CtaDebito = Motor.LeerConfiguracion(6353, "CP");
                                    CtaCredito = Motor.LeerConfiguracion(6355, "CP");
                                    CtaPresupuestoD = Motor.LeerConfiguracion(6355, "CP");
                                    CtaPresupuestoC = Motor.LeerConfiguracion(6357, "CP");
                                }
                                // Suffix rule shared with the master rows: no SSFCONCEPTOIC match
                                // takes entry 6361, a match takes entry 6362.
                                if (string.IsNullOrEmpty(clasevinculacionT))
                                    SqlValuesT.Append(Motor.LeerConfiguracion(6361, "1"));
                                else
                                    SqlValuesT.Append(Motor.LeerConfiguracion(6362, "2"));

                                // Builder and parameters are reset so the reused detail command
                                // binds only this row's values.
                                SqlValuesD.Clear();
                                cmdd.Parameters.Clear();
                                SqlValuesD.Append("INSERT INTO DNOMINATOL (ID_COM_ENTIDAD, TIPO_NOMINA, NUMVINCULACION, CODPRESUPUESTO, NIT_FUNCIONARIO, TIPO, VALOR, FECHA, NIT_TERCERO, NOM_TERCERO, CENTRO_COSTOS, COD_CTA, PAR_CTA, DB_CR, BASE_GRV, VIGENCIA, NUM_CERTIFICADO, NUM_COMPROMISO, NUM_ORDEN, COD_UNIDAD, COD_GASTO, COD_RECURSO, NUM_COMP, CLASECONCEPTO, DIST_ING, USUARIO) VALUES(");
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "IdComEntidad", drResultado.GetValue(0).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "TipoNomina", SqlValuesT.ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumVinculacion", drResultado.GetValue(2).ToString()) + coma);
                                // CODPRESUPUESTO gets CtaDebito. NIT_FUNCIONARIO gets
                                // CtaPresupuestoD, which here is read from the same configuration
                                // entry as CtaCredito.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodPresupuesto", CtaDebito) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NitFuncionario", CtaPresupuestoD) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Tipo", drResultado.GetValue(5).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Valor", drResultado.GetValue(6).ToString()) + coma);
                                // Column 7 is parsed again and written as a day/month/year TO_DATE
                                // literal.
                                SqlValuesD.Append("TO_DATE('" + DateTime.Parse(drResultado.GetValue(7).ToString()).ToString("dd/MM/yyyy") + "', 'DD/MM/YYYY hh24:mi:ss')" + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NitTercero", drResultado.GetValue(8).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NomTercero", drResultado.GetValue(9).ToString()) + coma);
                                // CENTRO_COSTOS gets CtaPresupuestoC; the columns after it are
                                // copied from query positions 11 to 25 as in esquema 1.
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CentroCostos", CtaPresupuestoC) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodCta", drResultado.GetValue(11).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "ParCta", drResultado.GetValue(12).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "DbCr", drResultado.GetValue(13).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "BaseGrv", drResultado.GetValue(14).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Vigencia", drResultado.GetValue(15).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumCertificado", drResultado.GetValue(16).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumCompromiso", drResultado.GetValue(17).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumOrden", drResultado.GetValue(18).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodUnidad", drResultado.GetValue(19).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodGasto", drResultado.GetValue(20).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "CodRecurso", drResultado.GetValue(21).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "NumComp", drResultado.GetValue(22).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "ClaseConcepto", drResultado.GetValue(23).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "DistIng", drResultado.GetValue(24).ToString()) + coma);
                                SqlValuesD.Append(Motor.CrearParam(cmdd, "Usuario", drResultado.GetValue(25).ToString()) + ")");
                                cmdd.Connection = cnBD2;
                                cmdd.CommandTimeout = 8000;
                                cmdd.CommandText = SqlValuesD.ToString();
                                // One INSERT per detail row on cnBD2, while the reader on cnBD
                                // stays open.
                                Motor.EjecutarNoQuery(cmdd);
                            }
                        }
                        }//using cmddr
                            // A successful esquema 5 run ends in Terminado, after passing through
                            // Proceso once more.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando en Tabla Maestra...");

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Insercion de Tablas Terminado");
                        }//using cmdd
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether SQL, parsing, alias lookup or configuration lookup, is
                // first passed to UtilHG.EventoCatch. The request then moves to Error with the
                // full exception text, stack trace included, as its message, and the exception is
                // not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }
    }
}
