/*
 * Builds the SQL for the detail rows of a payroll accounting interface taken from one liquidation,
 * and sets up the helper objects the class uses in its constructor. CommandTextDetalleDocentes
 * adds three named parameters to the command it receives. It returns text that unions three
 * grouped sets (debit rows, credit rows, and rows rolled up through the CONCEPTOSCFSSF list), then
 * relabels, filters and sorts them in an outer query. Each parameter is created once, in the first
 * branch, and the later branches refer to it by name through Motor.NombreParam, so the text
 * belongs with that same command. Rows come back ordered by TIPOCONCEPTO rank I, D, A, P, then
 * others, then by VALOR descending, then by class VN, RJ, then others.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.Rpt.HG;
using System.Linq;
using System.Collections.Generic;
// using EvbeLio.HG.Comun; (no part declares this namespace)
using System.Xml.Linq;
using System.Xml.XPath;
using EVROLIN.HG.Comun;
using EvbeLio.Rpt.CL;
using EVROLIN.HG.Proceso;
using System.Data.OleDb;
using SpreadsheetLight;
using EvbeLio.HG.Modelo;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace EvbeLio.Rpt.CL
{
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        #region Propiedades y Variables

        /// <summary>
        /// All three branches apply the same row rules. They keep only liquidations whose process
        /// row has ESTADO 'P', links whose scheme is in the Esquemas group, and concepts whose
        /// source is in the Procedencias group. They drop concepts in the INTCONEXCD collection and
        /// class RI. The job position comes from CODENCARGO when it is set, otherwise from
        /// CODCARGOEMPRESA. Cargo type '2' takes its cost centre from configuration 6358 and every
        /// other type from 6357. PROCESO reads 'Nomina' when the payroll has more than one process
        /// detail row; otherwise it is the process name.
        /// </summary>
        public string CommandTextDetalleDocentes(IDbCommand dcDetalleNomina)
        {
            // Configuration 6920 is split on commas with no trimming. For example, "A,B" gives two
            // entries, while "A, B" gives "A" and " B", and the second keeps its leading space
            // once quoted below.
            string[] configuracionCodProcedencias = Motor.LeerConfiguracion(6920, "").Split(',');

            // Each entry is wrapped in single quotes and any quote inside it is doubled, so
            // "A,O'B" becomes 'A','O''B'. That list is the set of collections in the outer NOT
            // EXISTS, which removes a class RI row when its concept belongs to any of them. The
            // outer query also drops every concept in DESSALINTCONDOC. Those amounts reach the
            // result only through the DESCUENTOSALARIAL column of the third branch.
            var sCodProcedencias = configuracionCodProcedencias.Length > 0 ? String.Join(",", configuracionCodProcedencias.Select(x => "'" + x.Replace("'", "''") + "'")) : "''";

            // ResultadoParametro(0) and (1) go through int.Parse while this string is built, so a
            // non-numeric value throws FormatException before any text is returned. Branches one
            // and two sum LIQ.VALOR on CTADEBITO as 'D' and on CTACREDITO as 'C', and they skip
            // concepts listed in VALOR2 to VALOR4 of CONCEPTOSCFSSF. Branch three takes only
            // concepts matching VALOR4, reports them under VALOR2, and scales each value by VALOR5
            // percent. For example, 150000 with VALOR5 40 adds ROUND(150000*40/100,0) = 60000,
            // while a null VALOR5 keeps 150000. UNION, not UNION ALL, merges rows that are equal
            // in every column.
            return @"
                SELECT
                ID_COM_ENTIDAD,
                TIPO_NOMINA,
                NUMVINCULACION,
                CODPRESUPUESTO,
                NIT_FUNCIONARIO,
                CASE WHEN TIPOCONCEPTO = 'F' THEN 'I' WHEN TIPOCONCEPTO = 'A' AND (SELECT 1 FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONPROINTER'  AND CODCONCEPTO = X.CODCONCEPTO) = 1 THEN 'P'  ELSE  TIPOCONCEPTO end TIPOTIPO,
                VALOR,
                FECHA,
                NIT_TERCERO,
                NOM_TERCERO,
                CENTRO_COSTOS,
                CODCUENTA,
                PAR_CTA,
                DB_CR,
                BASE_GRV,
                VIGENCIA,
                NUM_CERTIFICADO,
                NUM_COMPROMISO,
                NUM_ORDEN,
                COD_UNIDAD,
                COD_GASTO,
                COD_RECURSO,
                NUM_COMP,
                CLASECONCEPTO,
                DIST_ING,
                USUARIO,
                CODCENTROCOSTO,
                CODCARGOTIPO,
                CODCONCEPTO,
                CODCONCEPTOCOLECCION,
                PROCESO,
                CODCONCEPTOGRUPO,
                DESCUENTOSALARIAL,
                CODTERCERO,
                CODPROCEDENCIA
                FROM(

                    SELECT		   
                        0 ID_COM_ENTIDAD,
                        1 TIPO_NOMINA, --APLICAR REGLA
                        2 NUMVINCULACION,--SEGUIR FORMULA
                        3 CODPRESUPUESTO, --SEGUIR FORMULA
                        4 NIT_FUNCIONARIO, --SEGUIR FORMULA
                        LIQ.TIPOCONCEPTO,
                        SUM(LIQ.VALOR) VALOR,
                        LBA.FECHAFIN FECHA,
                        T.NIT NIT_TERCERO, 
                        T.TERCERO NOM_TERCERO, 
                        10 CENTRO_COSTOS, --SEGUIR FORMULA
                        LIQ.CTADEBITO CODCUENTA,
                        LIQ.CODCONCEPTO PAR_CTA,
                        'D' DB_CR,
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
                        (CASE WHEN CAR.CODCARGOTIPO = '2' THEN " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6358) ELSE " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6357) END) CODCENTROCOSTO, 
                        CAR.CODCARGOTIPO,
                        LIQ.CODCONCEPTO,
                        CCP.CODCONCEPTO CODCONCEPTOCOLECCION,
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE PC.PROCESO END PROCESO,
                        (SELECT CG.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD       
                            LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON CGI.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalleNomina, "Procedencias", int.Parse(ResultadoParametro(1).ToString())) + @"
                            WHERE LB.CODNOMINA = PLD.CODNOMINA and LIQ.CODPROCESO = CGI.CODPROCESO GROUP BY CG.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,
                        0 DESCUENTOSALARIAL,
                        LIQ.CODTERCERO,
                        CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end CODPROCEDENCIA
                        FROM LIQUIDACION_TCL LIQ
                        INNER JOIN 	LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                        INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                        INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA AND LB.ESTADO = 'P'	
                        INNER JOIN ESQUEMAGRUPODET_TCL E ON VID.CODESQUEMA = E.CODESQUEMA AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalleNomina, "Esquemas", int.Parse(ResultadoParametro(0).ToString())) + @"
                        LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                        INNER JOIN PROCESO_TCL PC ON LIQ.CODPROCESO = PC.CODPROCESO
                        INNER JOIN CONCEPTO_TCL C ON LIQ.CODCONCEPTO = C.CODCONCEPTO
                        LEFT JOIN TERCEROS_TCL T ON LIQ.CODTERCERO = T.CODTERCERO			                        
                        INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                        INNER JOIN CARGO_TPP CAR ON CE.CODCARGO = CAR.CODCARGO
                        LEFT JOIN COLECCIONCONCEPTO_TCL CCP ON CCP.CODCOLECCION IN ('CSFCONCEPTOIC','SSFCONCEPTOIC') AND LIQ.CODCONCEPTO = CCP.CODCONCEPTO
                        LEFT JOIN (
                            SELECT DISTINCT VALOR2 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                            UNION
                            SELECT DISTINCT VALOR3 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                            UNION
                            SELECT DISTINCT VALOR4 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                        ) LV ON LV.CODCONCEPTO = LIQ.CODCONCEPTO
                        WHERE LIQ.CODNOMINA =  " + Motor.CrearParam(dcDetalleNomina, "Liquidacion", ResultadoParametro(2).ToString()) + @" AND LV.CODCONCEPTO IS NULL
                        AND LIQ.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'INTCONEXCD')
                        AND LIQ.CTADEBITO IS NOT NULL
                        AND LIQ.CLASECONCEPTO<>'RI'
                        GROUP BY	
                         PC.PROCESO,
                         LIQ.TIPOCONCEPTO,
                           LBA.FECHAFIN,
                           LIQ.CODPROCESO, 
                           liq.codunidad, 
                           liq.codgasto, 
                           liq.codrecurso,
                           LIQ.CODCONCEPTO,
                           LIQ.CTADEBITO,
                           CAR.CODCARGOTIPO,
                           CCP.CODCONCEPTO,
                           T.NIT,
                           T.TERCERO,
                           LIQ.CLASECONCEPTO,
                           CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end,
                           LB.CODNOMINA,
                           LIQ.CODTERCERO


                        UNION


                    SELECT		   
                        0 ID_COM_ENTIDAD,
                        1 TIPO_NOMINA, --APLICAR REGLA
                        2 NUMVINCULACION,--SEGUIR FORMULA
                        3 CODPRESUPUESTO, --SEGUIR FORMULA
                        4 NIT_FUNCIONARIO, --SEGUIR FORMULA
                        LIQ.TIPOCONCEPTO,
                        SUM(LIQ.VALOR) VALOR,
                        LBA.FECHAFIN FECHA,
                        T.NIT NIT_TERCERO, 
                        T.TERCERO NOM_TERCERO, 
                        10 CENTRO_COSTOS, --SEGUIR FORMULA
                        LIQ.CTACREDITO CODCUENTA,
                        LIQ.CODCONCEPTO PAR_CTA,
                        'C' DB_CR,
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
                        (CASE WHEN CAR.CODCARGOTIPO = '2' THEN " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6358) ELSE " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6357) END) CODCENTROCOSTO, 
                        CAR.CODCARGOTIPO,
                        LIQ.CODCONCEPTO,
                        CCP.CODCONCEPTO CODCONCEPTOCOLECCION,
                        CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE PC.PROCESO END PROCESO,
                        (SELECT CG.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD       
                            LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON CGI.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                            WHERE LB.CODNOMINA = PLD.CODNOMINA and LIQ.CODPROCESO = CGI.CODPROCESO GROUP BY CG.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,
                        0 DESCUENTOSALARIAL,
                        LIQ.CODTERCERO,
                        CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end CODPROCEDENCIA
                        FROM LIQUIDACION_TCL LIQ
                        INNER JOIN 	LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                        INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                        INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                        INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA AND LB.ESTADO = 'P'	
                        INNER JOIN ESQUEMAGRUPODET_TCL E ON VID.CODESQUEMA = E.CODESQUEMA AND E.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
                        LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
                        INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                        INNER JOIN PROCESO_TCL PC ON LIQ.CODPROCESO = PC.CODPROCESO
                        INNER JOIN CONCEPTO_TCL C ON LIQ.CODCONCEPTO = C.CODCONCEPTO
                        LEFT JOIN TERCEROS_TCL T ON LIQ.CODTERCERO = T.CODTERCERO			                        
                        INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                        INNER JOIN CARGO_TPP CAR ON CE.CODCARGO = CAR.CODCARGO
                        LEFT JOIN COLECCIONCONCEPTO_TCL CCP ON CCP.CODCOLECCION IN ('SSFCONCEPTOIC') AND LIQ.CODCONCEPTO = CCP.CODCONCEPTO
                        LEFT JOIN (
                            SELECT DISTINCT VALOR2 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                            UNION
                            SELECT DISTINCT VALOR3 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                            UNION
                            SELECT DISTINCT VALOR4 CODCONCEPTO FROM LISTAVALOR_TH LV WHERE CODLISTAVALOR = 'CONCEPTOSCFSSF'
                        ) LV ON LV.CODCONCEPTO = LIQ.CODCONCEPTO
                        WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @" AND LV.CODCONCEPTO IS NULL
                        AND LIQ.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'INTCONEXCD')
                        AND LIQ.CTACREDITO IS NOT NULL
                        AND LIQ.CLASECONCEPTO<>'RI'
                        GROUP BY	
                         PC.PROCESO,
                         LIQ.TIPOCONCEPTO,
                           LBA.FECHAFIN,
                           LIQ.CODPROCESO, 
                           liq.codunidad, 
                           liq.codgasto, 
                           liq.codrecurso,
                           LIQ.CODCONCEPTO,
                           LIQ.CTACREDITO,
                           CAR.CODCARGOTIPO,
                           CCP.CODCONCEPTO,
                           T.NIT,
                           T.TERCERO,
                           LIQ.CLASECONCEPTO,
                           CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end,
                           LB.CODNOMINA,
                           LIQ.CODTERCERO
           
                        UNION
                        
                        --Agrupación de conceptos con y sin situación de fondos

                        SELECT		   
                            0 ID_COM_ENTIDAD,
                            1 TIPO_NOMINA, --APLICAR REGLA
                            2 NUMVINCULACION,--SEGUIR FORMULA
                            3 CODPRESUPUESTO, --SEGUIR FORMULA
                            4 NIT_FUNCIONARIO, --SEGUIR FORMULA
                            LIQ.TIPOCONCEPTO,
                            SUM(CASE WHEN LV.VALOR5 IS NOT NULL THEN ROUND(LIQ.VALOR * (" + Motor.Sql.ConvNumber("LV.VALOR5") + @"/100),0) ELSE LIQ.VALOR END) VALOR,
                            LBA.FECHAFIN FECHA,
                            T.NIT NIT_TERCERO, 
                            T.TERCERO NOM_TERCERO, 
                            10 CENTRO_COSTOS, --SEGUIR FORMULA
                            CASE WHEN(LIQ.CTADEBITO IS NOT NULL) THEN LIQ.CTADEBITO WHEN (LIQ.CTACREDITO IS NOT NULL) THEN LIQ.CTACREDITO END CODCUENTA,
                            LV.VALOR2 PAR_CTA,
                            CASE WHEN(LIQ.CTADEBITO IS NOT NULL) THEN 'D' WHEN (LIQ.CTACREDITO IS NOT NULL) THEN 'C' END DB_CR,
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
                            (CASE WHEN CAR.CODCARGOTIPO = '2' THEN " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6358) ELSE " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6357) END) CODCENTROCOSTO, 
                            CAR.CODCARGOTIPO,
                            LV.VALOR2 CODCONCEPTO,
                            CCP.CODCONCEPTO CODCONCEPTOCOLECCION,
                            CASE WHEN (SELECT count(CODPROCESO) PROCESO FROM PROCESOLIQUIDACIONDET_TCL PLD where LB.CODNOMINA = PLD.CODNOMINA) > 1 THEN 'Nomina' ELSE PC.PROCESO
                                END PROCESO,
                            (SELECT CG.CODCONCEPTOGRUPO FROM PROCESOLIQUIDACIONDET_TCL PLD       
                                LEFT JOIN CONCEPTOGRUPODET_TCL CG ON CG.CODCONCEPTOGRUPO = PLD.CODCONCEPTOGRUPO inner JOIN CONCEPTOGRUPO_TCL CGI ON CGI.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON CGI.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                                WHERE LB.CODNOMINA = PLD.CODNOMINA and LIQ.CODPROCESO = CGI.CODPROCESO GROUP BY CG.CODCONCEPTOGRUPO) CODCONCEPTOGRUPO,

                            CASE WHEN " + Motor.Sql.Owner() + @" CONFIGURACION_FRH(6365) = LV.VALOR2 THEN
                            (SELECT " + Motor.Sql.SiNulo("SUM(l.VALOR)", "0") + @"
                                FROM Liquidacion_TCL l 
                                INNER JOIN 	LIQUIDACIONBASE_TCL LBS ON L.CODNOMINA = LBS.CODNOMINA AND L.NUMVINCULACION = LBS.NUMVINCULACION
                                INNER JOIN VINCULACIONDET_TPP VI ON LBS.NUMVINCULACION = VI.NUMVINCULACION AND LBS.VINCULACIONDET = VI.VINCULACIONDET
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON  PL.CODNOMINA = LBS.CODNOMINA  AND PL.ESTADO = 'P'	                  
                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON VI.CODESQUEMA = EG.CODESQUEMA  AND EG.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON L.CODPROCEDENCIA = GP.CODPROCEDENCIA AND GP.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"                 
                                INNER JOIN CARGOEMPRESA_TPP CE_SUB ON (CASE WHEN VI.CODENCARGO IS NOT NULL THEN VI.CODENCARGO ELSE VI.CODCARGOEMPRESA END) = CE_SUB.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP CAR_SUB ON CE_SUB.CODCARGO = CAR_SUB.CODCARGO
                                WHERE l.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                AND l.CODCONCEPTO in (SELECT cc.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL cc WHERE cc.CODCOLECCION = 'DESSALINTCONDOC')    
                                AND CAR_SUB.CODCARGOTIPO = CAR.CODCARGOTIPO
                            ) ELSE 0 END DESCUENTOSALARIAL,
                                LIQ.CODTERCERO,
                                CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end CODPROCEDENCIA
                            FROM LIQUIDACION_TCL LIQ
                                INNER JOIN 	LIQUIDACIONBASE_TCL LBA ON LIQ.CODNOMINA = LBA.CODNOMINA AND LIQ.NUMVINCULACION = LBA.NUMVINCULACION
                                INNER JOIN VINCULACIONDET_TPP VID ON LBA.NUMVINCULACION = VID.NUMVINCULACION AND LBA.VINCULACIONDET = VID.VINCULACIONDET
                                INNER JOIN EMPLEADO_TPP EMP ON VID.CODEMPLEADO = EMP.CODEMPLEADO
                                INNER JOIN EMPLEADO_VIPP EV ON EMP.CODEMPLEADO = EV.CODEMPLEADO
                                INNER JOIN PROCESOLIQUIDACION_TCL LB ON  LBA.CODNOMINA = LB.CODNOMINA AND LB.ESTADO = 'P'	
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VID.CODESQUEMA = E.CODESQUEMA AND E.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + @"
                                LEFT JOIN BANCO_TH BAN ON LBA.CODBANCO = BAN.CODBANCO
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON LIQ.CODPROCEDENCIA = GPD.CODPROCEDENCIA AND GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Procedencias") + @"
                                INNER JOIN PROCESO_TCL PC ON LIQ.CODPROCESO = PC.CODPROCESO
                                INNER JOIN CONCEPTO_TCL C ON LIQ.CODCONCEPTO = C.CODCONCEPTO
                                LEFT JOIN TERCEROS_TCL T ON LIQ.CODTERCERO = T.CODTERCERO			                        
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VID.CODENCARGO IS NOT NULL THEN VID.CODENCARGO ELSE VID.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP CAR ON CE.CODCARGO = CAR.CODCARGO
                                INNER JOIN LISTAVALOR_TH LV ON LV.CODLISTAVALOR = 'CONCEPTOSCFSSF' AND LIQ.CODCONCEPTO = LV.VALOR4
                                LEFT JOIN COLECCIONCONCEPTO_TCL CCP ON CCP.CODCOLECCION = 'SSFCONCEPTOIC' AND LV.VALOR2 = CCP.CODCONCEPTO
            
                            WHERE LIQ.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + @" 
                            AND LIQ.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'INTCONEXCD') 
                            AND (LIQ.CLASECONCEPTO <> 'RI' AND LIQ.TIPOCONCEPTO <> 'D')
                            GROUP BY	
                              PC.PROCESO,
                              LIQ.TIPOCONCEPTO,
                                LBA.FECHAFIN,
                                LIQ.CODPROCESO, 
                                CASE WHEN(LIQ.CTADEBITO IS NOT NULL) THEN 'D' WHEN (LIQ.CTACREDITO IS NOT NULL) THEN 'C' END,
                                liq.codunidad, 
                                liq.codgasto, 
                                liq.codrecurso,
                                LV.VALOR2,
                                CASE WHEN(LIQ.CTADEBITO IS NOT NULL) THEN LIQ.CTADEBITO WHEN (LIQ.CTACREDITO IS NOT NULL) THEN LIQ.CTACREDITO END,
                                CAR.CODCARGOTIPO,
                                CCP.CODCONCEPTO,
                                T.NIT,
                                T.TERCERO,
                                LIQ.CLASECONCEPTO,
                                CASE WHEN LIQ.CODPROCEDENCIA IN (1,13) then LIQ.CODPROCEDENCIA else 1 end,
                                LB.CODNOMINA,
                                LIQ.CODTERCERO    
        
                ) X 
                WHERE CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION IN ('DESSALINTCONDOC')) 
                AND NOT EXISTS (
                    SELECT 1
                    FROM COLECCIONCONCEPTO_TCL CC2
                    WHERE CC2.CODCOLECCION IN (" + sCodProcedencias + @") AND CC2.CODCONCEPTO = X.CODCONCEPTO AND X.CLASECONCEPTO = 'RI'
                )
                ORDER BY 
                CASE WHEN TIPOCONCEPTO = 'I' THEN 1
                    WHEN TIPOCONCEPTO = 'D' THEN 2
                    WHEN TIPOCONCEPTO = 'A' THEN 3
                    WHEN TIPOCONCEPTO = 'P' THEN 4
                    ELSE 5 END ASC, 7 DESC,case when CLASECONCEPTO = 'VN' then 1 when CLASECONCEPTO = 'RJ' then 2 else 3 end asc,7 DESC
                    ";
        }



        /// <summary>
        /// Starts as an empty string, not null, on each new instance.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Created empty on each instance, so items can be added without first creating the list.
        /// </summary>
        List<AliasNumero> aliasNumerosFondos = new List<AliasNumero>();
        /// <summary>
        /// A separate list object from aliasNumerosFondos, also created empty on each instance, so
        /// filling one never changes the other.
        /// </summary>
        List<AliasNumero> aliasNumerosFondosPatrono = new List<AliasNumero>();
        /// <summary>
        /// Created empty on each instance like the two lists above, so it can be read or added to
        /// before anything else assigns it.
        /// </summary>
        List<ColeccionConcepto> conceptosReajustesExcluir = new List<ColeccionConcepto>();


        #endregion

        /// <summary>
        /// MotorBD goes to the BaseBD constructor, which runs before this body. The body then
        /// creates each helper, passing Motor to every one except UtilHG.
        /// </summary>
        public InterfazContableTOL(Motor MotorBD) : base(MotorBD)
        {
            // Two distinct HerramientasReportes objects are built over the same Motor, so any
            // instance state one keeps is not shared with the other.
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            // UtilHG is the only helper created here without Motor.
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
    }
}
