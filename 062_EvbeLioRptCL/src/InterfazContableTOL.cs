/*
 * Builds the SQL text used to extract a payroll run in state 'P' for the flat accounting files.
 * Two master queries give one summary row per employee link, one for administrative staff and one
 * for teaching staff, and a detail query gives summed amounts per concept, account, third party
 * and cost centre. Every method reads the scheme group, origin group and run code from
 * ResultadoParametro(0), (1) and (2) and registers them on the command it receives through
 * Motor.CrearParam. The returned text refers to those parameters, so the caller has to run it on
 * that same command. The detail query also reads configuracion6344 and configuracion6345 as
 * cost-centre prefixes.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase para generar los archivos planos
    /// </summary>
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas1;
        HerramientasReportes prcHerramientas2;
        PeticionBD bdPeticion; 

        IDbConnection cnBD, cnBD2;
        UtilHG Funcion;
        UtilRptBD Util;
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Configuration text held on the instance. Within the methods here, only configuracion6344
        /// and configuracion6345 are read, and they serve as the two cost-centre prefixes of the
        /// detail query.
        /// </summary>
        string configuracion6344;
        string configuracion6345;
        string configuracion6346;
        string configuracion6347;
        string configuracion6348;
        string configuracion6349;
        string configuracion6350;
        string configuracion6351;
        string configuracion6359;
        string configuracion6360;
        string configuracion6364;
        string configuracion6365;

        #region Plancha

        /// <summary>
        /// Summary row per employee link for a run in state 'P'. It is limited to the scheme group
        /// from parameter 0, the origin group from parameter 1 and the run code from parameter 2.
        /// Both group values go through int.Parse, which throws on non-integer text. The summary
        /// view is inner-joined, so an employee with no row there, or whose summary origin is
        /// outside the group, is left out. Null sums come through as 0. CAMBIO is 'S' when the
        /// employee's change date is on or after the period end. The position type comes from the
        /// acting assignment when there is one, and otherwise from the regular position. When the
        /// run has more than one process detail row, CODPROCESO becomes 1 and PROCESO becomes
        /// 'Nomina'. With a single row they are the liquidation's own process. Joining the run's
        /// process details multiplies rows, and the GROUP BY folds them back to one row per
        /// employee link, process and origin, whose concept group a subquery reads.
        /// </summary>
        public string CommandTextMaestraAdministrativos(IDbCommand dcMaestraNomina)
        {
            // The three parameters are added to dcMaestraNomina as the text is concatenated; the
            // run code goes in as text, while both groups are parsed to int. The CODCONCEPTOGRUPO
            // subquery expects at most one concept group for the run, the liquidation's process
            // and its origin, and it yields null when there is none. The CODPROCESO and PROCESO
            // cases count every process detail row of the run, so a run with two detail rows
            // reports 1 and 'Nomina' for every employee, even one whose liquidation has a single
            // process.
            return @"SELECT	                                                    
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
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 1 ELSE LIQ.CODPROCESO
                         END CODPROCESO,
                        LIQ.CODCENTROCOSTO, 
                        (SELECT CG2.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD2       
                            LEFT JOIN CONCEPTOGRUPODET_TCL CG2 ON CG2.CODCONCEPTOGRUPO = PLD2.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI2 ON CGI2.CODCONCEPTOGRUPO = CG2.CODCONCEPTOGRUPO 
                            WHERE LB.CODNOMINA = PLD2.CODNOMINA and CGI2.CODPROCEDENCIA = LIQ.CODPROCEDENCIA AND LIQ.CODPROCESO = CGI2.CODPROCESO GROUP BY CG2.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,
	                    CAR.CODCARGOTIPO,
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE (SELECT PC.PROCESO from PROCESO_TCL PC WHERE PC.CODPROCESO = LIQ.CODPROCESO GROUP BY PC.PROCESO)
                         END PROCESO
                        FROM LIQUIDACION_TCL LIQ
                        INNER JOIN 	LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                        INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                        INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA  AND LB.ESTADO = 'P'	
                        INNER JOIN ESQUEMAGRUPODET_TCL E ON VID.CODESQUEMA = E.CODESQUEMA  AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(dcMaestraNomina, "Esquemas", int.Parse(ResultadoParametro(0).ToString())) + @"
                        LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
                        INNER JOIN SUMINGRESOSEGRESOSADMIN_VICL SIE ON LBA.CODNOMINA = SIE.CODNOMINA AND LBA.NUMVINCULACION = SIE.NUMVINCULACION
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = SIE.CODPROCEDENCIA AND LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcMaestraNomina, "Procedencias", int.Parse(ResultadoParametro(1).ToString())) + @"                                                        
                        INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON LB.CODNOMINA = PLD.CODNOMINA
                        INNER JOIN PROCESO_TCL PC ON LIQ.CODPROCESO = PC.CODPROCESO
                        INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
	                    INNER JOIN CARGO_TPP CAR ON CE.CODCARGO = CAR.CODCARGO
                        WHERE LIQ.CODNOMINA =  " + Motor.CrearParam(dcMaestraNomina, "Liquidacion", ResultadoParametro(2).ToString()) + @"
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
                        LIQ.CODPROCEDENCIA,
	                    CAR.CODCARGOTIPO, 
	                    PC.PROCESO,
                        LB.CODNOMINA
                    ORDER BY LBA.NUMVINCULACION ";
        }

        /// <summary>
        /// Builds the detail query, which gives one row per summed group of liquidation values in
        /// the run. The key is the collapsed cost centre, concept type, period end, process,
        /// account side, unit, expense, resource, concept, account, third party, concept class,
        /// origin and run. Unlike the master query, the scheme filter matches the liquidation's own
        /// scheme rather than the link detail's, and the origin group filters the liquidation rows
        /// directly. A row with no CUENTACONCEPTO_TCL entry of the same concept and type, whose
        /// account equals the row's credit account when the entry type is 'C' and its debit account
        /// otherwise, drops out.
        /// </summary>
        public string CommandTextDetalleAdministrativos(IDbCommand dcDetalleNomina)
        {
            // Each parameter is created with Motor.CrearParam at its first place in the text and
            // later referred to with Motor.NombreParam. 'Procedencias', 'Esquemas' and
            // 'Liquidacion' are all created inside the subqueries, ahead of the outer joins and
            // WHERE that reuse them. Rearranging the pieces should keep each CrearParam ahead of
            // the NombreParam uses of the same name.
            var strSql		= "";
            // The configured prefixes are pasted into the SQL as literals, so each single quote is
            // doubled to keep the value a single literal, and null becomes empty text. For
            // example, a prefix O'B is written as 'O''B', and its LIKE pattern as 'O''B%'.
            var strCentro6344 = (configuracion6344 ?? "").Replace("'", "''");
            // A cost centre maps to the first prefix it starts with, testing strCentro6344 before
            // strCentro6345; a centre that matches neither falls back to strCentro6344. With
            // prefixes A1 and A2, centre A1-07 gives A1, A2-03 gives A2, and B9 gives A1. The same
            // expression appears in the select list, in both sides of the salary-discount
            // subquery's match and in the GROUP BY, so all copies have to change together.
            var strCentro6345 = (configuracion6345 ?? "").Replace("'", "''");

            // TIPO turns concept type 'F' into 'I', and turns 'A' into 'P' when the concept is in
            // collection CONPROINTER; other types pass through unchanged. DESCUENTOSALARIAL is a
            // correlated sum over the whole run, limited to the same scheme and origin groups, of
            // the concepts in collection DESSALINTCON whose collapsed cost centre equals this
            // row's. Every row of one centre bucket therefore repeats the same total, which is
            // null when nothing matches. Origins 1 and 13 are kept as they are, and any other
            // origin is reported and grouped as 1.
            strSql = @"SELECT		   
	                0 ID_COM_ENTIDAD,
                    1 TIPO_NOMINA, --APLICAR REGLA
                    4 NUMVINCULACION,
                    3 CODPRESUPUESTO, --SEGUIR FORMULA
	                4 NIT_FUNCIONARIO, --SEGUIR FORMULA
	                CASE WHEN LIQ.TIPOCONCEPTO = 'F' THEN 'I'
                        WHEN LIQ.TIPOCONCEPTO = 'A' AND (SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONPROINTER'  AND CODCONCEPTO = LIQ.CODCONCEPTO) = 1 THEN 'P'  
                        ELSE  LIQ.TIPOCONCEPTO end TIPO, 
	                SUM(LIQ.VALOR) VALOR,
                    LBA.FECHAFIN FECHA,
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
                    CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6344 + @"%' THEN '" + strCentro6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6345 + @"%' THEN '" + strCentro6345 + @"' ELSE '" + strCentro6344 + @"' END CODCENTROCOSTO, 
                    (SELECT CG.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD       
                        LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON CGI.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalleNomina, "Procedencias", int.Parse(ResultadoParametro(1).ToString())) + @"
                        WHERE LB.CODNOMINA = PLD.CODNOMINA and LIQ.CODPROCESO = CGI.CODPROCESO GROUP BY CG.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,
	                CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE PC.PROCESO END PROCESO,
                    (select sum(l.valor) 
                            from Liquidacion_TCL l 
                            INNER JOIN 	LIQUIDACIONBASE_TCL LBS ON L.CODNOMINA = LBS.CODNOMINA AND L.NUMVINCULACION = LBS.NUMVINCULACION
                            INNER JOIN VINCULACIONDET_TPP VI ON LBS.NUMVINCULACION = VI.NUMVINCULACION AND LBS.VINCULACIONDET = VI.VINCULACIONDET
                            INNER JOIN PROCESOLIQUIDACION_TCL PL ON  PL.CODNOMINA = LBS.CODNOMINA  AND PL.ESTADO = 'P'	                  
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON VI.CODESQUEMA = EG.CODESQUEMA  AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalleNomina, "Esquemas", int.Parse(ResultadoParametro(0).ToString())) + @"
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                            INNER JOIN CONCEPTO_TCL CO  ON L.CODCONCEPTO = CO.CODCONCEPTO
                            where l.codnomina =  " + Motor.CrearParam(dcDetalleNomina, "Liquidacion", ResultadoParametro(2).ToString()) + @"
                            and l.codconcepto in (select cc.codconcepto from COLECCIONCONCEPTO_TCL cc where cc.codcoleccion = 'DESSALINTCON')
                            and CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6344 + @"%' THEN '" + strCentro6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6345 + @"%' THEN '" + strCentro6345 + @"' ELSE '" + strCentro6344 + @"' END
                            = CASE WHEN l.CODCENTROCOSTO LIKE '" + strCentro6344 + @"%' THEN '" + strCentro6344 + @"' WHEN l.CODCENTROCOSTO LIKE '" + strCentro6345 + @"%' THEN '" + strCentro6345 + @"' ELSE '" + strCentro6344 + @"' END) DESCUENTOSALARIAL,
                    LIQ.CODTERCERO,
                    CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end CODPROCEDENCIA
                    FROM LIQUIDACION_TCL LIQ INNER JOIN LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                        INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
		                INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA AND LB.ESTADO = 'P'	                  
		                INNER JOIN ESQUEMAGRUPODET_TCL E ON e.codesquema = liq.codesquema   AND E.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
		                LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
		                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                        /*INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON LB.CODNOMINA = PLD.CODNOMINA*/
                        INNER JOIN PROCESO_TCL PC ON LIQ.CODPROCESO = PC.CODPROCESO
                        /*LEFT JOIN CONCEPTOGRUPO_TCL CGI ON LIQ.CODPROCEDENCIA = CGI.CODPROCEDENCIA AND PC.CODPROCESO = CGI.CODPROCESO        
                        LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO AND CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO*/  	
		                INNER JOIN CONCEPTO_TCL C ON LIQ.CODCONCEPTO = C.CODCONCEPTO
		                LEFT JOIN TERCEROS_TCL T ON LIQ.CODTERCERO = T.CODTERCERO
		                INNER JOIN CUENTACONCEPTO_TCL CC ON LIQ.CODCONCEPTO = CC.CODCONCEPTO AND LIQ.TIPOCONCEPTO = CC.TIPOCONCEPTO   AND  CC.CODCUENTA = CASE WHEN CC.CUENTATIPO = 'C' THEN LIQ.CTACREDITO ELSE LIQ.CTADEBITO END    --AND E.CODESQUEMA = CC.CODESQUEMA
	                WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @"
	                GROUP BY	
	                 CASE WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6344 + @"%' THEN '" + strCentro6344 + @"' WHEN LIQ.CODCENTROCOSTO LIKE '" + strCentro6345 + @"%' THEN '" + strCentro6345 + @"' ELSE '" + strCentro6344 + @"' END, 
	                LIQ.TIPOCONCEPTO,
	                LBA.FECHAFIN,
	                LIQ.CODPROCESO, 
	                CC.CUENTATIPO,
                    liq.codunidad , 
	                liq.codgasto, 
	                liq.codrecurso,
	                LIQ.CODCONCEPTO,
	                CC.CODCUENTA, 
	                T.NIT,
	                T.TERCERO,
	                LIQ.CLASECONCEPTO,
	                CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end,
                    LB.CODNOMINA,
	                PC.PROCESO,
                    LIQ.CODTERCERO 
                    ORDER BY CASE WHEN TIPO = 'I' THEN 1
                                WHEN TIPO = 'D' THEN 2
                                WHEN TIPO = 'A' THEN 3
                                WHEN TIPO = 'P' THEN 4
                                ELSE 5 END ASC, case when LIQ.CLASECONCEPTO = 'VN' then 1 when LIQ.CLASECONCEPTO = 'RJ' then 2 else 3 end asc,7 DESC";

            // Rows come back ordered by TIPO as I, D, A, P and then any other type. Within each
            // type they run by concept class VN, then RJ, then the rest, and last by the seventh
            // column, VALOR, largest first.
            return strSql;
        }

        /// <summary>
        /// Master query for teaching staff, with the administrative output columns plus
        /// CODCOLECCION. The summary view is left-joined and matched only when its origin belongs
        /// to the origin group, so a link with no such summary row stays in the result with zero
        /// totals from the view. The origin group does not filter the liquidation rows themselves.
        /// CODCENTROCOSTO comes from the database function CONFIGURACION_FRH, called with 6358 for
        /// position type '2' and with 6357 otherwise, with Motor.Sql.Owner() put in front of the
        /// function name.
        /// </summary>
        public string CommandTextMaestraDocentes(IDbCommand dcMaestraNomina)
        {
            // The inner query groups by CCP.CODCOLECCION, so a link whose run mixes concepts in
            // collection SSFCONCEPTOIC with other concepts yields two rows. One has a null
            // CODCOLECCION and carries the view's totals. The other has SSFCONCEPTOIC, a
            // TOTAL_DEVENGADO equal to the sum of that link's values for those concepts in the
            // run, and a TOTAL_DESCUENTOS of 0. The inner grouping also splits rows by process and
            // origin, and the outer GROUP BY over every output column merges rows that end up
            // identical, such as two origins of one link.
            return @" SELECT TIPO_NOMINA, NUMVINCULACION,NIT_FUNCIONARIO,FECHA,NOM_FUNCIONARIO,CTA_CORRIENTE_F,COD_BANCO_F,NIT_BANCO,CAMBIO,TOTAL_DEVENGADO,TOTAL_DESCUENTOS,PROCESADO, DESCRIPCION,FECHA_PROCESO,ID_COM_ENTIDAD,USUARIO, CODPROCESO,CODCENTROCOSTO,CODCONCEPTOGRUPO, 
                        CODCARGOTIPO,CODCOLECCION,PROCESO
                    FROM (SELECT 0 TIPO_NOMINA, --APLICAR REGLA
                        LBA.NUMVINCULACION NUMVINCULACION,
                        EMP.CODEMPLEADO NIT_FUNCIONARIO,
                        LBA.FECHAFIN FECHA,
                        EV.EMPLEADO NOM_FUNCIONARIO,
                        LBA.NUMCUENTA CTA_CORRIENTE_F,
                        BAN.CODSUPERBANCARIA COD_BANCO_F,
                        BAN.BANCONIT NIT_BANCO,
                        (CASE WHEN EMP.FECHACAMBIO >= LBA.FECHAFIN THEN 'S' ELSE 'N' END) CAMBIO,
                        (CASE WHEN CCP.CODCOLECCION IS NULL THEN (CASE WHEN SIE.SUMAINGRESOS IS NULL THEN 0 ELSE SIE.SUMAINGRESOS END)
                            ELSE (
                            SELECT SUM(LIQS.VALOR) FROM LIQUIDACION_TCL LIQS WHERE 
                            LIQS.CODNOMINA = " + Motor.CrearParam(dcMaestraNomina, "Liquidacion", ResultadoParametro(2).ToString()) + @" AND
                            LIQS.NUMVINCULACION = LBA.NUMVINCULACION AND
                            LIQS.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL 
                                WHERE CODCOLECCION = 'SSFCONCEPTOIC')
                                ) END)  
                                TOTAL_DEVENGADO,
                        (CASE WHEN CCP.CODCOLECCION IS NULL THEN CASE WHEN SIE.SUMAEGRESOS IS NULL THEN 0 ELSE SIE.SUMAEGRESOS END ELSE 0 END) TOTAL_DESCUENTOS,
                        'N' PROCESADO, 
                        0 DESCRIPCION, --APLICAR REGLA
                        0 FECHA_PROCESO,
                        0 ID_COM_ENTIDAD,
                        NULL USUARIO, 
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 1 ELSE LIQ.CODPROCESO
                         END CODPROCESO,
                        (CASE WHEN CAR.CODCARGOTIPO = '2' THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6358) ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6357) END) CODCENTROCOSTO, 
                        (SELECT CG.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD       
                            LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                            WHERE LB.CODNOMINA = PLD.CODNOMINA and CGI.CODPROCEDENCIA = LIQ.CODPROCEDENCIA AND LIQ.CODPROCESO = CGI.CODPROCESO GROUP BY CG.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,
	                    CAR.CODCARGOTIPO,
	                    CCP.CODCOLECCION,
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE (SELECT PC.PROCESO from PROCESO_TCL PC WHERE PC.CODPROCESO = LIQ.CODPROCESO GROUP BY PC.PROCESO)
                         END PROCESO
                        FROM LIQUIDACION_TCL LIQ
                        INNER JOIN 	LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                        INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                        INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA  AND LB.ESTADO = 'P'	
                        INNER JOIN ESQUEMAGRUPODET_TCL E ON VID.CODESQUEMA = E.CODESQUEMA AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(dcMaestraNomina, "Esquemas", int.Parse(ResultadoParametro(0).ToString())) + @"
                        LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
                        LEFT JOIN SUMINGRESOSEGRESOSDOC_VICL SIE ON LBA.CODNOMINA = SIE.CODNOMINA AND LBA.NUMVINCULACION = SIE.NUMVINCULACION
                            AND EXISTS(SELECT 'X' FROM GRUPOPROCEDENCIADET_TCL P WHERE P.CODPROCEDENCIA = SIE.CODPROCEDENCIA AND P.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcMaestraNomina, "Procedencias", int.Parse(ResultadoParametro(1).ToString())) + @" )
                        INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
	                    INNER JOIN CARGO_TPP CAR ON CE.CODCARGO = CAR.CODCARGO
                        LEFT JOIN COLECCIONCONCEPTO_TCL CCP ON CCP.CODCOLECCION = 'SSFCONCEPTOIC' AND LIQ.CODCONCEPTO = CCP.CODCONCEPTO
                        WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @"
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
                        CAR.CODCARGOTIPO,
	                    CCP.CODCOLECCION,
                        LIQ.CODPROCESO,
                        LIQ.CODPROCEDENCIA,
                        LB.CODNOMINA)  F
                    GROUP BY
                    TIPO_NOMINA, NUMVINCULACION,NIT_FUNCIONARIO,FECHA,NOM_FUNCIONARIO,CTA_CORRIENTE_F,COD_BANCO_F,NIT_BANCO,CAMBIO,TOTAL_DEVENGADO,TOTAL_DESCUENTOS,PROCESADO, DESCRIPCION,FECHA_PROCESO,ID_COM_ENTIDAD,USUARIO, CODPROCESO,CODCENTROCOSTO,CODCONCEPTOGRUPO, 
                    CODCARGOTIPO,CODCOLECCION,PROCESO
                    order by NUMVINCULACION";
        }

        #endregion

    }
}
