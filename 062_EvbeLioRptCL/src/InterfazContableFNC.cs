/*
 * Builds a semicolon-separated accounting interface file from the liquidation rows of one payroll
 * run and stores it against a report request. A caller constructs the class with a Motor, then
 * calls Inicializar with the request XML, the request code and two flags, then calls Ejecutar. The
 * fields that Inicializar sets are the state Ejecutar reads. Ejecutar picks a SQL Server or an
 * Oracle query text, binds three values that ResultadoParametro reads by position from the XML,
 * streams the rows into HerramientasReportes one line at a time, and inserts the finished file as
 * CSV. Progress, completion and any exception are reported as PeticionBD state changes on the same
 * request code.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Timers;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase que ejecuta el reporte Alertas de Interfaz Contable
    /// </summary>
    public class InterfazContableFNC : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// File-writing helper built from the same Motor. Ejecutar starts a file with
        /// inicializarGeneracionArchivo, writes the header and one line per row through
        /// EscribirLinea, closes the file with TerminarGeneracionArchivo and then passes it to
        /// InsertarArchivoPlano, always in that order.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so that the finally block in Ejecutar can still
        /// reach it. The using statement in Ejecutar assigns it, and it stays null until the first
        /// run creates a connection.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Reports the request state (Proceso, Terminado or Error) with a message against
        /// CodPeticion. The constructor creates it and Inicializar replaces it with a fresh
        /// instance.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Request parameter XML stored by Inicializar. ResultadoParametro parses it again on every
        /// call, so before Ejecutar runs it must hold a PeticionReporte element with Params and
        /// Param children.
        /// </summary>
        String sParamXML = "";
        /// <summary>
        /// Request code passed to every CambiarEstado call and to InsertarArchivoPlano. It stays 0
        /// until Inicializar sets it.
        /// </summary>
        Int64 CodPeticion;
        /// <summary>
        /// When true, the header and every data line go through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to the call that starts the output file and to the call that inserts
        /// it, so both calls get the same value within one run.
        /// </summary>
        Boolean bArchivoBase;
        UtilHG Funcion;

        /// <summary>
        /// Hands MotorBD to BaseBD, whose Motor member is used to build the helpers here and, in
        /// Ejecutar, the connection, the command and the parameters.
        /// </summary>
        public InterfazContableFNC(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            // Inicializar replaces this instance. Creating it here means the field is not null
            // even when Ejecutar runs without Inicializar having been called.
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Overload with a single object parameter, a shape that fits delegates such as
        /// TimerCallback or WaitCallback. It ignores the argument and does the same work as the
        /// parameterless Ejecutar, so every input must already have been set through Inicializar.
        /// </summary>
        public void Ejecutar(System.Object o)
        {
            Ejecutar();
        }



        /// <summary>
        /// Metodo para extraer la información del reporte Interfaz Contable
        /// </summary>
        public void Ejecutar()
        {

            // Separator for the header and the data lines. Every field, the last one included, is
            // followed by it, so each written line holds eight fields and ends with a semicolon.
            string sSeparador = ";";
            // Count of rows read so far. It drives the progress messages, which are sent at the
            // first row and then at each multiple of 500.
            Decimal iContador = 0;
            string sFomatoFecha = "dd/MM/yyyy";

            // An exception from starting the file, connecting, reading the parameter XML, running
            // the query or writing lines is caught below, logged, and turned into an Error state
            // that carries the exception text. It does not propagate out of this block.
            try
            {
                //Crear conexion a la base de datos
                using (cnBD = Motor.CrearConnection())
                {
                // The output file is started before the connection is opened. Both name arguments
                // are InterfazContableFNC and the encoding is UTF-8. bArchivoBase is whatever
                // Inicializar stored, or false by default.
                prcHerramientas.inicializarGeneracionArchivo("InterfazContableFNC", "InterfazContableFNC", bArchivoBase, System.Text.Encoding.UTF8);

                // The connection must be open before ExecuteReader is called. The using block
                // disposes it at its end, and the finally block checks it again.
                cnBD.Open();

                //crear el commat
                IDbCommand cmBD;
                // The query is a single statement of six SELECTs joined by UNION. It is written
                // once for SQL Server (FORMAT with SYSDATETIME, EOMONTH, TOP 1) and once for
                // Oracle (TO_CHAR with SYSDATE, last_day, rownum = 1), and neither branch assigns
                // CommandText for any other provider. The first occurrence of each parameter name
                // is spliced in with CrearParam on this command and later occurrences with
                // NombreParam. Values are assigned by name only after the text is built.
                using (cmBD = Motor.CrearCommand(cnBD))
                {

                // Declared here and created once the reader is open. The six parts of the union,
                // in order: 1) income (I) and deduction (D) rows of the requested payroll; 2) and
                // 3) rows of concepts in collection PAGANTICONFNC taken from other payrolls of the
                // same month, emitted as mirror pairs, one line against CONFIGURACION_TH row 6501
                // and one against the concept account; 4) and 5) A and P concepts of the requested
                // payroll, as a debit-account line and a credit-account line; 6) one net line per
                // employee.
                StringBuilder sb;

                //crear los parámetros
                if (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient)
                    cmBD.CommandText = @"SELECT DISTINCT
                                                      format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                     CASE WHEN L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.FECHA in (SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.CrearParam(cmBD, "Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA) THEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) 
							   ELSE case when l.tipoconcepto = 'I'  THEN (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN L.CTADEBITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) ELSE CASE WHEN L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.FECHA in (SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA) THEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) ELSE (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN  L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) END end END AS CODCUENTA,                                                      
                                                     (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONCSINCCFINCOMERCIO') THEN '' ELSE CEN.CODALTERNO END END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION, 
                                                      C.CONCEPTO as CONCEPTO,    
										  CASE WHEN SUM(L.VALOR) < 0 THEN (CASE WHEN L.TIPOCONCEPTO = 'D' THEN 'D' ELSE 'C' END ) ELSE (CASE WHEN L.TIPOCONCEPTO = 'D' THEN 'C' ELSE 'D' END ) END TIPO_MOVIMIENTO,
										        (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))   VALOR,
                                                      CASE WHEN L.TIPOCONCEPTO = 'I' AND (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) 
                                                            ELSE CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' THEN CAST(TER.NIT AS VARCHAR(20)) ELSE  cast(L.codempleado as varchar) END END ELSE 
                                                      CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN  CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO))
                                                      ELSE CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'  
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(l.codempleado AS VARCHAR(20)) END END ELSE CASE WHEN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' OR L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND NOT EXISTS(SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA)
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(L.CODEMPLEADO AS VARCHAR(20))END END END AS TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmBD, "Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmBD, "CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                      LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
							  LEFT JOIN LIQUIDACION_TCL L5 ON L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = L.CODNOMINA AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.CODCONCEPTO = L.CODCONCEPTO AND L5.FECHA = L.FECHA
                                                      WHERE L.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                      AND L.TIPOCONCEPTO IN ('I','D')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, l.fechanomina, l.ctadebito, L.CTACREDITO, TER.NIT, L5.FECHA                                                 
                                                      union 
                                                      SELECT DISTINCT
                                                      format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                      CASE WHEN SUM(L.VALOR) < 0  THEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) ELSE (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN  L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) END AS CODCUENTA,  
									   (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION,  
                                                      C.CONCEPTO as CONCEPTO,
									  CASE WHEN  SUM(L.VALOR) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
									      (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))   VALOR,
										  (SELECT CAST(NIT AS VARCHAR) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA =" + Motor.NombreParam("Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
													  LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
                                                      WHERE l.fecha between CAST(SUBSTRING(" + Motor.NombreParam("Liquidacion") + @",1,6) + '01' AS DATETIME) and EOMONTH(CAST(SUBSTRING(" + Motor.NombreParam("Liquidacion") + @",1,6) + '01' AS DATETIME))
                                                      and  ( select TOP 1 ISNULL(l1.valor,0)
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      --and l.vinculaciondet = pVinculacionDet
                                                      and l1.codconcepto= L.CODCONCEPTO
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = L.CODNOMINA 
                                                      and l1.fecha > L.FECHANOMINA
                                                      and exists(
                                                      select * from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia                                                      
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" )
                                                        ) <> 0
                                                       AND L.TIPOCONCEPTO IN ('I','D')
                                                       AND L.CODNOMINA !=" + Motor.NombreParam("Liquidacion") + @"
                                                      and  EXISTS( select 'X'
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = " + Motor.NombreParam("Liquidacion") + @"
                                                      and exists(
                                                       select 'x' from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" ))
                                                      AND L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, TER.NIT, L.CTACREDITO
									union 
                                                      SELECT DISTINCT
                                                      format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                      CASE WHEN SUM(L.VALOR) < 0 THEN (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN  L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) ELSE (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) END  AS CODCUENTA,
                                                      (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION, 
                                                       C.CONCEPTO as CONCEPTO,
                                                       CASE WHEN  SUM(L.VALOR) < 0 THEN 'C' ELSE 'D' END AS TIPO_MOVIMIENTO,
                                                      CAST(SUM(L.VALOR) AS INT) VALOR,
                                                      CASE WHEN L.TIPOCONCEPTO = 'I' AND (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) 
                                                            ELSE CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' THEN CAST(TER.NIT AS VARCHAR(20)) ELSE  cast(L.codempleado as varchar) END END ELSE 
                                                      CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN  CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO))
                                                      ELSE CASE WHEN (SELECT cast(CODSALIDA as varchar) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'  
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(l.codempleado AS VARCHAR(20)) END END ELSE CASE WHEN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(L.CODEMPLEADO AS VARCHAR(20))END END END AS TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA =" + Motor.NombreParam("Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
							  LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
                                                      WHERE l.fecha between CAST(SUBSTRING(" + Motor.NombreParam("Liquidacion") + @",1,6) + '01' AS DATETIME) and EOMONTH(CAST(SUBSTRING(" + Motor.NombreParam("Liquidacion") + @",1,6) + '01' AS DATETIME))
                                                      and  (select TOP 1 ISNULL(l1.valor,0)
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      --and l.vinculaciondet = pVinculacionDet
                                                      and l1.codconcepto= L.CODCONCEPTO
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = L.CODNOMINA 
                                                      and l1.fecha > L.FECHANOMINA
                                                      and exists(
                                                       select * from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" )
                                                        ) <> 0
                                                       AND L.CODNOMINA !=" + Motor.NombreParam("Liquidacion") + @"
                                                      and  EXISTS( select 'X'
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = " + Motor.NombreParam("Liquidacion") + @"
                                                      and exists(
                                                       select 'x' from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" ))
                                                       AND L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC')
                                                       AND L.TIPOCONCEPTO IN ('I','D')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, TER.NIT, L.CTACREDITO
                                                       UNION
                                                      SELECT DISTINCT
                                                       format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                      l.CTADEBITO AS CODCUENTA,
                                                      (CASE WHEN L.CTADEBITO IS NOT NULL  AND SUM(L.VALOR) > 0 THEN CEN.CODALTERNO ELSE '109' END) AS CENTRO_COSTO,                                                                                                               
                                                      L.CODEMPLEADO AS IDENTIFICACION,
                                                      C.CONCEPTO AS CONCEPTO,
                                                      CASE WHEN  SUM(L.VALOR) < 0 THEN 'C' ELSE 'D' END AS TIPO_MOVIMIENTO,
                                                     (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))   VALOR,
                                                     CASE WHEN L.TIPOCONCEPTO = 'P' THEN CAST(L.CODEMPLEADO AS VARCHAR) ELSE (SELECT CAST(NIT AS VARCHAR) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) END AS TERCEROS,
                                                     L.CTADEBITO
                                                     FROM LIQUIDACION_TCL L                                                     
                                                     INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                     INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Codprocedencia") + @"
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                     LEFT JOIN TERCEROS_TCL TER ON L.CODTERCERO = TER.CODTERCERO
                                                     WHERE CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND L.TIPOCONCEPTO IN ('A', 'P')
									 GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, L.CTADEBITO, CEN.CODALTERNO
                                                     UNION 
                                                     SELECT DISTINCT
                                                     format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                     l.CTACREDITO  AS CODCUENTA,
                                                     (CASE WHEN L.CTACREDITO IS NOT NULL AND SUM(L.VALOR) > 0 THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,                                                     
                                                     L.CODEMPLEADO AS IDENTIFICACION ,
                                                     C.CONCEPTO AS CONCEPTO,
                                                     CASE WHEN  SUM(L.VALOR) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
                                                     (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))  VALOR,
                                                     CASE WHEN L.TIPOCONCEPTO = 'P' THEN CAST(L.CODEMPLEADO AS VARCHAR) ELSE (SELECT CAST(NIT AS VARCHAR) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) END AS TERCEROS,
                                                     L.CTACREDITO
                                                     FROM LIQUIDACION_TCL L
                                                     INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                     INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodProcedencia") + @" 
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @"  AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = L.CODCENTROCOSTO
                                                     LEFT JOIN TERCEROS_TCL TER ON L.CODTERCERO = TER.CODTERCERO
                                                     WHERE CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND L.TIPOCONCEPTO IN ('A', 'P')
									 GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, L.CTACREDITO, CEN.CODALTERNO
                                                     UNION   
                                                     SELECT
                                                     format(cast(SYSDATETIME() as date),'yyyyMMdd') FECHA,
                                                     (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6502) AS CUENTA_CONTABLE, 
                                                     '109' AS CENTRO_COSTO, 
                                                     L.CODEMPLEADO AS IDENTIFICACION, 
                                                     'NETO-Neto de Liquidación' AS CONCEPTO, 
                                                     CASE WHEN SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN VALOR WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR END) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
                                                       CAST(SUM(CASE 
                                                     	WHEN L.TIPOCONCEPTO = 'I' THEN VALOR 
                                                     	WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR
                                                     	END) * CASE WHEN SUM(CASE 
                                                     	WHEN L.TIPOCONCEPTO = 'I' THEN VALOR 
                                                     	WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR
                                                     	END) < 0  THEN -1 ELSE 1 END AS INT) AS VALOR, 
                                                    CAST(L.CODEMPLEADO AS VARCHAR) AS TERCERO,
                                                    NULL
                                                     FROM LIQUIDACION_TCL L
                                                     INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodProcedencia") + @" 
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO =  " + Motor.NombreParam("CodEsquema") + @"  AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     WHERE 1=1
                                                     AND CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND TIPOCONCEPTO IN ('I','D')
                                                     GROUP BY L.CODEMPLEADO";

                else if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
                    cmBD.CommandText = @"
                                                      SELECT DISTINCT
                                                      TO_CHAR(SYSDATE, 'yyyymmdd') FECHA,
                                                      CASE WHEN L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.FECHA in (SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.CrearParam(cmBD, "Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA) THEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) 
							   ELSE case when l.tipoconcepto = 'I'  THEN (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN L.CTADEBITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) ELSE CASE WHEN L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.FECHA in (SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA) THEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) ELSE (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) END end END AS CODCUENTA,  
                                                      (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'CONCSINCCFINCOMERCIO') THEN '' ELSE CEN.CODALTERNO END END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION, 
                                                      C.CONCEPTO as CONCEPTO,    
                                                      CASE WHEN SUM(L.VALOR) < 0 THEN (CASE WHEN L.TIPOCONCEPTO = 'D' THEN 'D' ELSE 'C' END ) ELSE (CASE WHEN L.TIPOCONCEPTO = 'D' THEN 'C' ELSE 'D' END ) END TIPO_MOVIMIENTO,
                                                    (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))   VALOR,
                                                          CASE WHEN L.TIPOCONCEPTO = 'I' AND (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) 
                                                                ELSE CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' THEN CAST(TER.NIT AS VARCHAR(20)) ELSE  TO_CHAR(L.codempleado) END END ELSE 
                                                          CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN  CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO))
                                                          ELSE CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'  
                                                          THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(l.codempleado AS VARCHAR(20)) END END ELSE CASE WHEN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' OR L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND NOT EXISTS(SELECT L5.FECHA FROM LIQUIDACION_TCL L5 WHERE L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @" AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.FECHA > L.FECHANOMINA GROUP BY L5.FECHA)
                                                          THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(L.CODEMPLEADO AS VARCHAR(20))END END END AS TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmBD, "Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.CrearParam(cmBD, "CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                      LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
                                                      LEFT JOIN LIQUIDACION_TCL L5 ON L5.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC') AND L5.CODNOMINA = L.CODNOMINA AND L5.CODEMPLEADO = L.CODEMPLEADO AND L5.CODCONCEPTO = L.CODCONCEPTO AND L5.FECHA = L.FECHA
                                                      WHERE L.CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                      AND L.TIPOCONCEPTO IN ('I','D')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, l.fechanomina, l.ctadebito, L.CTACREDITO, TER.NIT, L5.FECHA              
                                                      union 
                                                      SELECT DISTINCT
                                                      TO_CHAR(SYSDATE, 'yyyymmdd') FECHA,
                                                      CASE WHEN SUM(L.VALOR) < 0  THEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) ELSE (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN  L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) END AS CODCUENTA,  
                                                       (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION, 
                                                      C.CONCEPTO as CONCEPTO,
                                                      CASE WHEN  SUM(L.VALOR) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
                                                      CAST(SUM(L.VALOR) AS INT) VALOR,
                                                      (SELECT TO_CHAR(NIT) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA =" + Motor.NombreParam("Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                      LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
                                                      WHERE l.fecha between to_date(substr(" + Motor.NombreParam("Liquidacion") + @",1,6)||'01','yyyymmdd') and last_day(to_date(substr(" + Motor.NombreParam("Liquidacion") + @",1,6)||'01','yyyymmdd'))
                                                      and  ( select nvl(l1.valor,0)
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      --and l.vinculaciondet = pVinculacionDet
                                                      and l1.codconcepto= L.CODCONCEPTO
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = L.CODNOMINA 
                                                      and l1.fecha > L.FECHANOMINA
                                                      and exists(
                                                      select * from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia                                                      
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" )
                                                        and rownum = 1) <> 0
                                                      and  EXISTS( select 'X'
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = " + Motor.NombreParam("Liquidacion") + @"
                                                      and exists(
                                                       select 'x' from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" ))
                                                      AND L .CODNOMINA !=" + Motor.NombreParam("Liquidacion") + @"
                                                       AND L.TIPOCONCEPTO IN ('I','D')
                                                      AND L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, TER.NIT, L.CTACREDITO
                                                        union 
                                                      SELECT DISTINCT
                                                      TO_CHAR(SYSDATE, 'yyyymmdd') FECHA,
                                                      CASE WHEN SUM(L.VALOR) < 0 THEN (CASE WHEN (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO))IS NULL THEN  L.CTACREDITO ELSE (SELECT 
							  CODCUENTA 
							  FROM cuentaconcepto_tcl 
							  WHERE CODCONCEPTO IN (L.CODCONCEPTO)
						       AND (CODTERCERO = L.CODTERCERO)) END) ELSE (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6501) END  AS CODCUENTA,
                                                      (CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'COLCENCFNCINGYDED') THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,
                                                      L.CODEMPLEADO AS IDENTIFICACION, 
                                                       C.CONCEPTO as CONCEPTO,
                                                       CASE WHEN  SUM(L.VALOR) < 0 THEN 'C' ELSE 'D' END AS TIPO_MOVIMIENTO,
                                                      CAST(SUM(L.VALOR) AS INT) VALOR,
                                                      CASE WHEN L.TIPOCONCEPTO = 'I' AND (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO) ) 
                                                            ELSE CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT' THEN CAST(TER.NIT AS VARCHAR(20)) ELSE  TO_CHAR(L.codempleado) END END ELSE 
                                                      CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) != 'NIT' THEN  CASE WHEN L.CODCONCEPTO IN (SELECT CODENTRADA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) THEN (SELECT CAST(CODSALIDA AS VARCHAR(20)) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO))
                                                      ELSE CASE WHEN (SELECT TO_CHAR(CODSALIDA) FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'  
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(l.codempleado AS VARCHAR(20)) END END ELSE CASE WHEN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'COLCONCFNCINGYDED' AND CODENTRADA IN (L.CODCONCEPTO)) = 'NIT'
                                                      THEN (SELECT CAST(NIT AS VARCHAR(20)) FROM TERCEROS_TCL WHERE (CODTERCERO = L.CODTERCERO)) ELSE CAST(L.CODEMPLEADO AS VARCHAR(20))END END END AS TERCEROS,
                                                      NULL
                                                      FROM LIQUIDACION_TCL L
                                                      INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                      INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                      LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                      LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA =" + Motor.NombreParam("Codprocedencia") + @"
                                                      LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                      LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                      LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                      LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = FS.CODFONDO
                                                      LEFT JOIN TERCEROS_TCL TERD ON TERD.CODTERCERO = L.CODTERCERO
                                                      WHERE l.fecha between to_date(substr(" + Motor.NombreParam("Liquidacion") + @",1,6)||'01','yyyymmdd') and last_day(to_date(substr(" + Motor.NombreParam("Liquidacion") + @",1,6)||'01','yyyymmdd'))
                                                      and  ( select nvl(l1.valor,0)
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      --and l.vinculaciondet = pVinculacionDet
                                                      and l1.codconcepto= L.CODCONCEPTO
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = L.CODNOMINA 
                                                      and l1.fecha > L.FECHANOMINA
                                                      and exists(
                                                       select * from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" )
                                                        and rownum = 1) <> 0
                                                      and  EXISTS( select 'X'
                                                      from liquidacion_tcl l1
                                                      Where l1.numvinculacion = L.NUMVINCULACION
                                                      and l1.claseconcepto not in ('RI')
                                                      and l1.codnomina = " + Motor.NombreParam("Liquidacion") + @"
                                                      and exists(
                                                       select 'x' from grupoprocedenciadet_tcl p, esquemagrupodet_tcl es
                                                        where p.codprocedencia = l.codprocedencia
                                                        and es.codesquema = l.codesquema
                                                        and p.codgrupoprocedencia = " + Motor.NombreParam("Codprocedencia") + @"
                                                        and es.codesquemagrupo = " + Motor.NombreParam("CodEsquema") + @" ))
                                                      AND L .CODNOMINA !=" + Motor.NombreParam("Liquidacion") + @"
                                                       AND L.CODCONCEPTO IN (SELECT C2.CODCONCEPTO FROM COLECCIONCONCEPTO_TCL C2 WHERE C2.CODCOLECCION = 'PAGANTICONFNC')
                                                       AND L.TIPOCONCEPTO IN ('I','D')
                                                      GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, CEN.CODALTERNO, TER.NIT, L.CTACREDITO
                                                       UNION
                                                       SELECT DISTINCT
                                                      TO_CHAR(SYSDATE, 'yyyymmdd') FECHA,
                                                      (case when SUM(L.VALOR) < 0 then l.ctacredito else l.ctacredito end) AS CODCUENTA,
                                                      (CASE WHEN L.CTADEBITO IS NOT NULL  AND SUM(L.VALOR) > 0 THEN CEN.CODALTERNO ELSE '109' END) AS CENTRO_COSTO,                                                                                                               
                                                      L.CODEMPLEADO AS IDENTIFICACION,
                                                      C.CONCEPTO AS CONCEPTO,
                                                      CASE WHEN  SUM(L.VALOR) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
                                                     (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))   VALOR,
                                                     CASE WHEN L.TIPOCONCEPTO = 'P' THEN TO_CHAR(L.CODEMPLEADO) ELSE (SELECT TO_CHAR(NIT) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) END AS TERCEROS,
                                                     L.CTADEBITO
                                                     FROM LIQUIDACION_TCL L                                                     
                                                     INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                     --INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("Codprocedencia") + @"
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @" AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = (CASE WHEN VD.GRADOENCARGO IS NULL THEN VD.CODCENTROCOSTO ELSE VD.CODCENTROCOSTOENCARGO END)
                                                     LEFT JOIN TERCEROS_TCL TER ON L.CODTERCERO = TER.CODTERCERO
                                                     WHERE CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND L.TIPOCONCEPTO IN ('A', 'P')
									 GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, L.CTADEBITO, CEN.CODALTERNO, L.CTACREDITO
                                                     UNION 
                                                     SELECT DISTINCT
                                                     TO_CHAR(SYSDATE, 'yyyymmdd') FECHA,
                                                     (case when SUM(L.VALOR) < 0 then l.ctadebito else l.ctadebito end) AS CODCUENTA,
                                                     (CASE WHEN L.CTACREDITO IS NOT NULL AND SUM(L.VALOR) > 0 THEN '109' ELSE CEN.CODALTERNO END) AS CENTRO_COSTO,                                                     
                                                     L.CODEMPLEADO AS IDENTIFICACION ,
                                                     C.CONCEPTO AS CONCEPTO,
                                                     CASE WHEN  SUM(L.VALOR) < 0 THEN 'C' ELSE 'D' END AS TIPO_MOVIMIENTO,
                                                     (CAST(SUM(L.VALOR) * CASE WHEN SUM(L.VALOR) < 0 THEN -1 ELSE 1 END AS INT))  VALOR,
                                                     CASE WHEN L.TIPOCONCEPTO = 'P' THEN TO_CHAR(L.CODEMPLEADO) ELSE (SELECT TO_CHAR(NIT) FROM TERCEROS_TCL WHERE CODTERCERO = L.CODTERCERO) END AS TERCEROS,
                                                     L.CTACREDITO
                                                     FROM LIQUIDACION_TCL L
                                                     INNER JOIN CONCEPTO_TCL C ON L.CODCONCEPTO = C.CODCONCEPTO
                                                     --INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodProcedencia") + @" 
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO = " + Motor.NombreParam("CodEsquema") + @"  AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     LEFT JOIN CENTROCOSTO_TPP CEN ON CEN.CODCENTROCOSTO = L.CODCENTROCOSTO
                                                     LEFT JOIN TERCEROS_TCL TER ON L.CODTERCERO = TER.CODTERCERO
                                                     WHERE CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND L.TIPOCONCEPTO IN ('A', 'P')
									 GROUP BY L.CODEMPLEADO, L.CODCONCEPTO,L.CODTERCERO, L.TIPOCONCEPTO, C.CONCEPTO, L.FECHA, VD.GRADOENCARGO, VD.CODCENTROCOSTO, VD.CODCENTROCOSTOENCARGO, L.CTACREDITO, CEN.CODALTERNO, L.CTADEBITO
                                                     UNION   
                                                     SELECT  
                                                     TO_CHAR(SYSDATE, 'yyyymmdd') FECHA , 
                                                     (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6502) AS CUENTA_CONTABLE, 
                                                     '109' AS CENTRO_COSTO, 
                                                     L.CODEMPLEADO AS IDENTIFICACION, 
                                                     'NETO-Neto de Liquidación' AS CONCEPTO, 
                                                     CASE WHEN SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN VALOR WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR END) < 0 THEN 'D' ELSE 'C' END AS TIPO_MOVIMIENTO,
                                                       CAST(SUM(CASE 
                                                     	WHEN L.TIPOCONCEPTO = 'I' THEN VALOR 
                                                     	WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR
                                                     	END) * CASE WHEN SUM(CASE 
                                                     	WHEN L.TIPOCONCEPTO = 'I' THEN VALOR 
                                                     	WHEN L.TIPOCONCEPTO = 'D' THEN -VALOR
                                                     	END) < 0  THEN -1 ELSE 1 END AS INT) AS VALOR, 
                                                    TO_CHAR(L.CODEMPLEADO) AS TERCERO,
                                                    NULL
                                                     FROM LIQUIDACION_TCL L
                                                     INNER JOIN FONDOXEMPLEADO_TPP FS ON FS.CODEMPLEADO = L.CODEMPLEADO AND FS.CODFONDOTIPO=1 AND FS.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                     LEFT JOIN FONDOXEMPLEADO_TPP FP ON FP.CODEMPLEADO = L.CODEMPLEADO AND FP.CODFONDOTIPO=2 AND FP.FECHADESAFILIACION IS NULL
                                                     LEFT JOIN GRUPOPROCEDENCIA_TCL GPD ON GPD.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("CodProcedencia") + @" 
                                                     LEFT JOIN ESQUEMAGRUPODET_TCL ESD ON ESD.CODESQUEMAGRUPO =  " + Motor.NombreParam("CodEsquema") + @"  AND ESD.CODESQUEMA = VD.CODESQUEMA
                                                     LEFT JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA AND L.CODPROCEDENCIA = GP.CODPROCEDENCIA
                                                     WHERE 1=1
                                                     AND CODNOMINA = " + Motor.NombreParam("Liquidacion") + @"
                                                     AND TIPOCONCEPTO IN ('I','D')
                                                     GROUP BY L.CODEMPLEADO";

                // Position 0 of the request Params is the payroll code. Parts two and three also
                // take its first six characters, append '01' and cast the result to a date, so the
                // value must begin with a year and month in YYYYMM form. YYYYMM then gives
                // YYYYMM01 as the lower bound for L.FECHA and the last day of that month, from
                // EOMONTH or last_day, as the upper bound.
                Motor.ValorParam(cmBD, "Liquidacion", this.ResultadoParametro(0));
                // Position 1 is the esquema group code. It filters rows only in parts two and
                // three, where the outer row's CODESQUEMA must belong to this group. In every
                // other part it appears only inside LEFT JOIN conditions, which keep the row
                // whether or not it matches.
                Motor.ValorParam(cmBD, "CodEsquema", this.ResultadoParametro(1));
                // Position 2 is the procedencia group code and works the same way: in parts two
                // and three the outer row's CODPROCEDENCIA must be in the group. In those parts
                // there must also be a non-RI row with the same NUMVINCULACION in the requested
                // payroll, and a non-zero value on a row of the same payroll and concept dated
                // after FECHANOMINA. The three Param elements must appear in the XML in the order
                // these indexes expect.
                Motor.ValorParam(cmBD, "CodProcedencia", this.ResultadoParametro(2));

                // CommandTimeout is in seconds, so the statement may run for 1000 seconds (about
                // 16.7 minutes) before it is aborted and the catch block records an Error.
                cmBD.CommandTimeout = 1000;

                //ejecutar el lector
                IDataReader drDatos;
                // The union has no ORDER BY, so the rows reach the file in whatever order the
                // server returns them. UNION, unlike UNION ALL, drops rows that are equal in all
                // nine columns, so identical entries from different parts appear only once. The
                // reader and the command are disposed before the file is finished.
                using (drDatos = cmBD.ExecuteReader())
                {

                //crear encabezado
                sb = new StringBuilder();
                // Header labels are matched by position. FECHA receives column 0, which the query
                // fills from the server clock as yyyyMMdd text rather than from the liquidation
                // date.
                sb.Append("FECHA" + sSeparador);
                sb.Append("CUENTA CONTABLE" + sSeparador);
                // OFICINA receives CENTRO_COSTO, which is the CODALTERNO of the VINCULACIONDET_TPP
                // cost centre: CODCENTROCOSTOENCARGO when GRADOENCARGO is set, CODCENTROCOSTO
                // otherwise. The second A/P select joins on L.CODCENTROCOSTO instead. Concepts in
                // COLCENCFNCINGYDED get the literal '109', and in part one concepts in
                // CONCSINCCFINCOMERCIO get an empty string. A/P lines choose between '109' and
                // CODALTERNO from the account column and the sign of the sum, and the net line
                // uses '109'.
                sb.Append("OFICINA" + sSeparador);
                // BENEFICIARIO receives IDENTIFICACION, the employee code of the liquidation row.
                // On the net line it is the employee the sums were grouped by.
                sb.Append("BENEFICIARIO" + sSeparador);
                // DESCRIPCION receives the concept name from CONCEPTO_TCL. The per-employee net
                // line, which has no concept join, gets the literal 'NETO-Neto de Liquidación'.
                sb.Append("DESCRIPCION" + sSeparador);
                // TIPO DE MOVIMIENTO is 'D' or 'C'. In part one a positive sum gives 'D' for
                // income and 'C' for a deduction, and a negative sum swaps them: an income summing
                // 1,200,000 is 'D', a deduction summing 80,000 is 'C', and a deduction summing
                // -80,000 is 'D'. The net line is 'C' when income minus deductions is zero or more
                // and 'D' when it is negative. The two halves of each mirror pair, and of each A/P
                // pair, always carry opposite letters.
                sb.Append("TIPO DE MOVIMIENTO" + sSeparador);
                // VALOR is the grouped sum cast to an integer. It is multiplied by -1 when
                // negative so that the sign is carried by the movement type: a sum of -80,000 is
                // written as 80000. Some mirror selects cast the sum without that step and keep
                // its sign. The net line counts income as positive and deductions as negative:
                // incomes of 2,000,000 and 500,000 with deductions of 300,000 give 2200000 and
                // 'C'.
                sb.Append("VALOR" + sSeparador);
                // TERCERO is looked up in ALIASNUMERODET_TH under alias COLCONCFNCINGYDED, keyed
                // by concept. A mapped output other than 'NIT' is written as it is. A mapped 'NIT'
                // gives the TERCEROS_TCL NIT of the row's third party. With no mapping, part one
                // writes that NIT for PAGANTICONFNC concepts that have no later-dated row in the
                // payroll and the employee code otherwise, while the second mirror select writes
                // the employee code. A/P lines write the employee code for P and the third party's
                // NIT for A.
                sb.Append("TERCERO" + sSeparador);

                // ReemplazarCaracteresEspeciales returns a builder that replaces sb, so later
                // appends and Clear calls act on the returned instance.
                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                // The header is written through the same call, with the same arguments, as the
                // data lines, and it becomes the first line of the file.
                prcHerramientas.EscribirLinea(sb, true, false, 0L);

                System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                nfi.NumberDecimalSeparator = ",";
                // Rows are read one at a time and written at once, so no result set is held in
                // memory. An empty result still produces a file that holds only the header.
                while (drDatos.Read())
                {
                    // The counter is incremented before the check, so the first row counts as 1.
                    iContador += 1;
                    // Progress goes to the request at row 1 and at every multiple of 500. A result
                    // of 1,234 rows reports at rows 1, 500 and 1000, so the final count is not
                    // reported unless it is itself one of those.
                    if (iContador == 1 || iContador % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso,  "En Proceso Detalle - Fila: " + iContador.ToString());

                    // The builder is reused for every line, and clearing it keeps the previous
                    // row's fields out of this one.
                    sb.Clear();

                    // GetValue returns DBNull.Value for an SQL NULL, and DBNull's ToString is an
                    // empty string, so NULL columns become empty fields. The ?. only guards
                    // against a null reference. Column 0 is the yyyyMMdd date text.
                    sb.Append(drDatos.GetValue(0)?.ToString() + sSeparador);
                    // Account code. It is empty when neither the concept and third-party mapping,
                    // nor the fallback account column, nor the configuration row yields a value.
                    sb.Append(drDatos.GetValue(1)?.ToString() + sSeparador);
                    // Cost-centre code. An empty string from the CONCSINCCFINCOMERCIO case and a
                    // NULL from an unmatched cost-centre join both print as an empty field.
                    sb.Append(drDatos.GetValue(2)?.ToString() + sSeparador);
                    // Employee code, turned into text by the provider value's ToString.
                    sb.Append(drDatos.GetValue(3)?.ToString() + sSeparador);
                    // Concept name or the net-line literal, written as it is, with no quoting or
                    // escaping of the separator.
                    sb.Append(drDatos.GetValue(4)?.ToString() + sSeparador);
                    // Movement letter 'D' or 'C', exactly as the query computed it.
                    sb.Append(drDatos.GetValue(5)?.ToString() + sSeparador);
                    // An integer from the query, so its text has no decimal separator and does not
                    // depend on the current culture's number format.
                    sb.Append(drDatos.GetValue(6)?.ToString() + sSeparador);
                    // Third-party text. Like every field it is followed by the separator, which
                    // gives the trailing semicolon that matches the header.
                    sb.Append(drDatos.GetValue(7)?.ToString() + sSeparador);

                    // The same optional character replacement as the header, applied to each line
                    // before it is written.
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    // Writes the finished line. The builder is cleared and filled again on the
                    // next pass.
                    prcHerramientas.EscribirLinea(sb, true, false, 0L);
                }
                }
                }

                //Cerrar archivo
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // Runs after the reader and the command have been disposed but while the
                // connection's using block is still open. It closes out the file started before
                // the query.
                prcHerramientas.TerminarGeneracionArchivo();


                // Reported before the insert, so if InsertarArchivoPlano throws, this is the last
                // progress message before the Error state.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                // Stores the generated file against CodPeticion with type CSV, using the same
                // bArchivoBase that started the file. The last argument is passed as null.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                // Terminado is set only after the insert returns. Any exception before this point
                // skips it and ends in the Error state instead.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Hands the exception to UtilHG's static EventoCatch before the request state is
                // touched.
                UtilHG.EventoCatch(e);

                // The exception's ToString, stack trace included, becomes the request's state
                // message. If CambiarEstado itself throws here, that exception leaves Ejecutar
                // after the finally block has run.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            } finally
            {
                // By the time this runs, the using block has already disposed the connection on
                // both the normal path and the exception path. This closes the field's connection
                // only if it still reports Open, and skips it when the field is null because no
                // connection was ever created.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }


        }

        /// <summary>
        /// Stores the inputs that Ejecutar reads, so it must run first: the parameter XML, the
        /// request code and the two flags. It also creates a fresh PeticionBD and marks the request
        /// as in process with the message Iniciando..., so the request state changes as soon as
        /// this is called, before any query runs.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // The XML is only stored here. It is parsed later, once for each parameter that
            // Ejecutar binds.
            sParamXML = ParamXML;
            // This request code is used in every state change and in the file insert.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // Sets the flag Ejecutar checks before writing each line.
            bCterEspeciales = CterEspeciales;
            // Set once here and read by both the file start and the file insert.
            bArchivoBase = ArchivoBase;

            // Replaces the instance made by the constructor. Both are built from the same Motor.
            bdPeticion = new PeticionBD(Motor);
            // First state message of a run. Every later message from Ejecutar uses the same
            // CodPeticion.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the Param at position iIndex (0-based) under PeticionReporte/Params
        /// in sParamXML: a DateTime when its TipoDato is F, otherwise the text as a string. The XML
        /// is parsed again on every call, three times per run. A missing element, or an index past
        /// the last Param, yields a null node and then a NullReferenceException, which Ejecutar's
        /// catch turns into an Error state.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {


            XmlDocument xLeer = new XmlDocument();
            Decimal iId;
            Object oValor;
            string sTipoDato;

            // LoadXml throws XmlException when sParamXML is not well-formed XML, and that also
            // ends the run in the Error state.
            xLeer.LoadXml(sParamXML);

            // Takes the first PeticionReporte element anywhere in the document. The indexer
            // returns null when there is none, and the next step then fails.
            XmlNode xPeticion = xLeer.GetElementsByTagName("PeticionReporte")[0];
            // Params must be a direct child of PeticionReporte and each Param a direct child of
            // Params. The index counts Param elements in document order, so 0, 1 and 2 are the
            // first three.
            XmlNode xParametro = xPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // decimal.Parse uses the current culture and throws FormatException when Cod is
            // missing text or is not numeric, which fails the whole run.
            iId = decimal.Parse(xParametro.SelectSingleNode("Cod").InnerText);
            // TipoDato is compared with an exact, case-sensitive match below, so only an uppercase
            // F selects the date path.
            sTipoDato = xParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // ParseExact with a null provider uses the current culture, and the slash in
            // yyyy/MM/dd stands for that culture's date separator. The text must match the pattern
            // exactly or FormatException is thrown. Any other TipoDato returns Valor unchanged as
            // text, which is how the payroll code and the two group codes reach the query.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xParametro.SelectSingleNode("Valor").InnerText.ToString();

            // A boxed DateTime or a string, which Ejecutar passes straight to Motor.ValorParam.
            return oValor;
        }


    }


} //Fin del Namespace
