/*
 * Builds a spreadsheet of payment records for one payroll liquidation, one row per payee, and
 * attaches it to a report request. A caller first gives Inicializar the request code and an XML
 * parameter document, then calls Ejecutar. Ejecutar reads parameters by position through
 * ResultadoParametro, reads five values from CONFIGURACION_TH, and runs one of three queries
 * chosen by parameter 4: employees or pension representatives, third parties, or direct
 * garnishment claimants. Each result row becomes twenty cells on the Datos sheet of a file
 * prepared by HerramientasReportes. Progress, completion and errors are written as PeticionBD
 * status changes on the same request code.
 */
using System;
using System.Data;
using Newtonsoft.Json;
using System.Xml;

// using EVROLIN.HG.Comun.Elementos; (no part declares this namespace)
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// State set by Inicializar is read later by Ejecutar and ResultadoParametro, so an instance
    /// handles one request at a time and the two calls must happen in that order.
    /// </summary>
    public class ArchivoPagoFONECA : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Prepares the output file, closes it, and stores the finished file against the request;
        /// built in the constructor from the same Motor.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Kept as a field so the finally blocks of Ejecutar can release whatever connection was
        /// created, even when opening it fails.
        /// </summary>
        IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request whose status every CambiarEstado call updates; it is set only by Inicializar.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales = false;
        /// <summary>
        /// Passed unchanged to InsertarArchivo when the file has at least one row.
        /// </summary>
        private bool bArchivoBase = false;
        /// <summary>
        /// Raw parameter document; ResultadoParametro parses it again on every call, so Inicializar
        /// must fill it before Ejecutar runs.
        /// </summary>
        private string sParamXML = "";

        public ArchivoPagoFONECA(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);

            // Inicializar replaces this instance with a new one built from the same Motor.
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Overload for callers that start the run through a one-argument delegate; the argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Base name handed to inicializarGeneracionArchivo, which returns the path actually
            // written.
            string sNombreArchivo = "ArchivoPagoFONECA";
            // Counts rows written by whichever branch runs; it drives the progress messages and
            // decides whether the file is stored.
            decimal iNumeroRegistros = 0;

            try
            { 
                // Marked before the connection is created, so the request shows activity even if
                // the connection then fails.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                int pTipAplicacion;

                string sPrimerCampo;
                String pConcepto;
                string sConsulta;
                String pCodBancoMinimo;
                String pConcepto2;
                String pCodBancoMinimoP;
                String pCodigoDocFONECAINT;
                String pCodigoDocFONECATER;
                String pPadre;
                String pTercerosExcluidos;
                
                cnBD = Motor.CrearConnection();

                try
                {
                    cnBD.Open();

                    // SLDocument opens the prepared path on the Datos sheet; the branch that runs
                    // writes into it starting at row 1.
                    String sArchivo = prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, enumTipoArchivo.Datos);
                    SLDocument archivo = new SLDocument(sArchivo, "Datos");
                    int iRow = 1;
                    // Parameter 4 picks the payee set: 1 for employees or pension representatives,
                    // 2 for third parties, 3 for direct garnishments. Convert.ToInt32 throws on
                    // non-numeric text, which ends the run in the catch below.
                    pTipAplicacion = Convert.ToInt32(ResultadoParametro(4));
                    // Only pConcepto (6520), pCodBancoMinimo (6521), pCodBancoMinimoP (6522),
                    // pCodigoDocFONECATER (6523) and pTercerosExcluidos (6529) hold configuration
                    // values; sPrimerCampo, sConsulta, pConcepto2, pCodigoDocFONECAINT and pPadre
                    // only carry query text.
                    sPrimerCampo = "SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6520";
                    pConcepto= Motor.LeerEscalar(sPrimerCampo, "").ToString();
                    sConsulta = "SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6521";
                    pCodBancoMinimo= Motor.LeerEscalar(sConsulta, "").ToString();
                    pConcepto2 = "SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6522";
                    pCodBancoMinimoP= Motor.LeerEscalar(pConcepto2, "").ToString();
                    pCodigoDocFONECAINT = "SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6523";
                    pCodigoDocFONECATER= Motor.LeerEscalar(pCodigoDocFONECAINT, "").ToString();
                    pPadre= "SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6529";
                    // Pasted verbatim into the NOT IN list of branch 3, so it must read as a
                    // comma-separated SQL list of codes.
                    pTercerosExcluidos = Motor.LeerEscalar(pPadre, "0").ToString();
                    
                    if ( pTipAplicacion == 1)
                    {

                        // Each branch creates its own command on the connection that is already
                        // open and disposes it after saving the file.
                        using (IDbCommand comando = Motor.CrearCommand(cnBD))
                       
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");
                            // Produces one row per vinculación and payee. When a
                            // PENSIONADOREPRESENTANTE_TPP row exists, its document, names, bank
                            // and account replace the employee's, and INFORMACIONBANCARIA_TPP is
                            // joined only when no such row exists. VALOR and NETO both sum income
                            // (I) minus deductions (D): 900 in income and 150 in deductions give
                            // 750. Bank and department codes are padded to two digits, so '7'
                            // becomes '07'. A four- or five-digit city code keeps its last three
                            // digits ('05001' or '5001' become '001'); other lengths give NULL.
                            // Concepts in ARPAGFONECANOM are left out, and rows without an account
                            // are dropped.
                            comando.CommandText = @"SELECT * FROM
                                                (SELECT 
                                                CASE WHEN PE.NUMVINCULACION IS NULL THEN EM.NUMDOCUMENTO ELSE PE.NUMERODOCUMENTO END IDENTIFICACION,
                                                CASE WHEN PE.NUMVINCULACION IS NOT NULL THEN TIPE.CODSALIDA ELSE TI.CODSALIDA END TIPO,   
                                                CAST(SUM(CASE WHEN LIQ.TIPOCONCEPTO = 'I' THEN VALOR WHEN LIQ.TIPOCONCEPTO = 'D' THEN -VALOR ELSE 0 END) AS INT) VALOR,
                                                UPPER(CASE WHEN PE.NUMVINCULACION IS NULL THEN EM.APELLIDO1 ELSE PE.APELLIDO1 END) PRIMERAPELLIDO,
                                                UPPER(CASE WHEN PE.NUMVINCULACION IS NULL THEN EM.APELLIDO2 ELSE PE.APELLIDO2 END) SEGUNDOAPELLIDO,
                                                UPPER(CASE WHEN PE.NUMVINCULACION IS NULL THEN EM.NOMBRE1 ELSE PE.NOMBRE1 END) PRIMERNOMBRE,
                                                UPPER(CASE WHEN PE.NUMVINCULACION IS NULL THEN EM.NOMBRE2 ELSE PE.NOMBRE2 END) SEGUNDONOMBRE,
                                                UPPER(CASE WHEN EM.DIRECCION IS NULL THEN '0' ELSE EM.DIRECCION END) DIRECCION,
                                                CASE WHEN TELEFONO IS NULL THEN '0' ELSE TELEFONO END TELEFONO,  
                                                EM.CODPAISNACIONALIDAD PAIS,
                                                (SELECT CASE WHEN LENGTH(CIU.CODDEPARTAMENTO) = 1 THEN  '0' || CIU.CODDEPARTAMENTO ELSE CAST(CIU.CODDEPARTAMENTO AS CHAR(2)) END CODDEPARTAMENTO FROM VINCULACIONDET_TPP VDSUB INNER JOIN CIUDAD_TH CIU ON VDSUB.CODCIUDADUBICACIONLABORAL = CIU.CODCIUDAD WHERE VDSUB.NUMVINCULACION = VD.NUMVINCULACION AND VDSUB.TipoREG = 2 GROUP BY CIU.CODDEPARTAMENTO) DEPARTAMENTO, 
                                                (SELECT CASE WHEN LENGTH(CIU.CODCIUDAD) = 5 THEN SUBSTR(CIU.CODCIUDAD, 3, 5) WHEN LENGTH(CIU.CODCIUDAD) = 4 THEN SUBSTR(CIU.CODCIUDAD, 2, 4)END CODCIUDAD FROM VINCULACIONDET_TPP VDSUB INNER JOIN CIUDAD_TH CIU ON VDSUB.CODCIUDADUBICACIONLABORAL = CIU.CODCIUDAD WHERE VDSUB.NUMVINCULACION = VD.NUMVINCULACION AND VDSUB.TipoREG = 2 GROUP BY CIU.CODCIUDAD) CIUDAD, 
                                                CASE 
                                                WHEN PE.NUMVINCULACION IS NULL THEN(CASE WHEN LENGTH(BA.CODSUPERBANCARIA) = 1 THEN '0' || SUBSTR(BA.CODSUPERBANCARIA, 1, 1) ELSE CAST(BA.CODSUPERBANCARIA AS VARCHAR2(2))END)
                                                ELSE(CASE WHEN LENGTH(BAP.CODSUPERBANCARIA) = 1 THEN '0' || SUBSTR(BAP.CODSUPERBANCARIA, 1, 1) ELSE CAST(BAP.CODSUPERBANCARIA AS VARCHAR2(2))END) 
                                                END AS CODIGOBANCO,
                                                CASE WHEN PE.NUMVINCULACION IS NULL THEN TCINFO.CODSALIDA ELSE TCPE.CODSALIDA END TIPOCUENTA, 
                                                CASE WHEN PE.NUMVINCULACION IS NULL THEN INFO.NUMCUENTA ELSE PE.NUMCUENTA END NUMCUENTA,                                                
                                                 CAST(SUM(CASE WHEN LIQ.TIPOCONCEPTO = 'I' THEN VALOR WHEN LIQ.TIPOCONCEPTO = 'D' THEN -VALOR ELSE 0 END) AS INT) NETO,
                                               UPPER(PL.NOMINA) NOMBRE_NOMINA
                                                FROM EMPLEADO_TPP EM 
                                                INNER JOIN VINCULACIONDET_TPP VD ON EM.CODEMPLEADO = VD.CODEMPLEADO
                                                INNER JOIN LIQUIDACION_TCL LIQ ON VD.NUMVINCULACION = LIQ.NUMVINCULACION AND VD.VINCULACIONDET = LIQ.VINCULACIONDET
                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = LIQ.CODNOMINA
                                                LEFT JOIN ALIASNUMERODET_TH TI ON EM.CODTIPODOCUMENTO = TI.CODENTRADA AND TI.CODALIASNUMERO = 'TIPODOCFONECA'
                                                LEFT JOIN INFORMACIONBANCARIA_TPP INFO ON EM.CODEMPLEADO = INFO.CODEMPLEADO AND NOT EXISTS (SELECT 1 FROM PENSIONADOREPRESENTANTE_TPP PER WHERE PER.NUMVINCULACION = LIQ.NUMVINCULACION) 
                                                LEFT JOIN BANCO_TH BA ON BA.CODBANCO = INFO.CODBANCO 
                                                LEFT JOIN PENSIONADOREPRESENTANTE_TPP PE ON PE.NUMVINCULACION = LIQ.NUMVINCULACION
                                                LEFT JOIN BANCO_TH BAP ON BAP.CODBANCO = PE.CODBANCO
                                                LEFT JOIN ALIASNUMERODET_TH TIPE ON PE.CODTIPODOCUMENTO = TIPE.CODENTRADA AND TIPE.CODALIASNUMERO = 'TIPODOCFONECA'
                                                INNER JOIN CIUDAD_TH CI ON VD.CODCIUDADUBICACIONLABORAL = CI.CODCIUDAD 
                                                LEFT JOIN ALIASNUMERODET_TH TCPE ON PE.CODCUENTATIPO = TCPE.CODENTRADA AND TCPE.CODALIASNUMERO = 'TIPOCUENTAFONECA'
                                                LEFT JOIN ALIASNUMERODET_TH TCINFO ON INFO.CODCUENTATIPO = TCINFO.CODENTRADA AND TCINFO.CODALIASNUMERO = 'TIPOCUENTAFONECA'
                                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON(LIQ.CODESQUEMA = EG.CODESQUEMA)
                                                INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON(LIQ.CODPROCEDENCIA = GP.CODPROCEDENCIA)
                                                WHERE LIQ.CODNOMINA = "+  Motor.CrearParam(comando, "Liquidacion") +" AND EG.CODESQUEMAGRUPO = "+  Motor.CrearParam(comando, "Esquemas") +" AND LIQ.CODCENTROCOSTO LIKE "+  Motor.CrearParam(comando, "CentroCosto") +"  AND GP.CODGRUPOPROCEDENCIA = "+  Motor.CrearParam(comando, "Procedencias") + @"  AND LIQ.TIPOCONCEPTO IN('I','D')  AND (INFO.CUENTANOMINA = 1 OR PE.NUMCUENTA IS NOT NULL) AND LIQ.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='ARPAGFONECANOM')
                                                GROUP BY VD.NUMVINCULACION,PE.NUMVINCULACION,PE.NUMERODOCUMENTO,EM.NUMDOCUMENTO,TI.CODSALIDA,TIPE.CODSALIDA,
                                                EM.NOMBRE1,EM.NOMBRE2, EM.APELLIDO1,EM.APELLIDO2,PE.NOMBRE1,PE.NOMBRE2,PE.APELLIDO1,PE.APELLIDO2,  EM.DIRECCION,EM.TELEFONO,BA.CODSUPERBANCARIA,BAP.CODSUPERBANCARIA,TCINFO.CODSALIDA,TCPE.CODSALIDA, INFO.NUMCUENTA,PE.NUMCUENTA, PL.NOMINA,           
                                                EM.CODPAISNACIONALIDAD)Nomina WHERE Nomina.NUMCUENTA IS NOT NULL";
                                                
                    
                            // Values are bound to the names given to CrearParam in the text above.
                            // XML parameters 0 to 3 must be, in order, the nómina code, the scheme
                            // group, the procedencia group and the cost center.
                            Motor.ValorParam(comando, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(comando, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(comando, "Procedencias", ResultadoParametro(2));
                            // The cost center is compared with LIKE, so this value may carry SQL
                            // wildcards to cover several centers.
                            Motor.ValorParam(comando, "CentroCosto", ResultadoParametro(3));
                            
                            // CommandTimeout is in seconds, so the query may run for nearly three
                            // hours before it fails.
                            comando.CommandTimeout = 10000;

                            using (IDataReader drDatos = comando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    // Columns restart at 1 for each row, while iRow keeps counting
                                    // across the whole reader.
                                    int iColumn2 = 1;
                                    iNumeroRegistros++;

                                    // Status is written for the first row and then for every 500th
                                    // (500, 1000, ...), which keeps status updates few on large
                                    // payrolls.
                                    if (iNumeroRegistros == 1 || iNumeroRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iNumeroRegistros);

                                    // Each row has twenty cells: the 6520 value, reader columns 0
                                    // to 11 (document through city), the 6521 value, reader
                                    // columns 12 to 16 (bank, account type, account, net amount,
                                    // nómina name) and today's date.
                                    archivo.SetCellValue(iRow, iColumn2++, pConcepto);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(0).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(1).ToString());
                                    // A NULL amount reads as an empty string and is written as 0.
                                    // Any other text must parse as an int, and negative totals
                                    // parse as well.
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(2).ToString()) ? int.Parse(drDatos.GetValue(2).ToString()) : 0);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(3).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(4).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(5).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(6).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(7).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(8).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(9).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(10).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(11).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, pCodBancoMinimo);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(12).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(13).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(14).ToString());
                                    // The net amount gets the same NULL-to-0 handling as column 2
                                    // and is stored as a number, not text.
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(15).ToString()) ? int.Parse(drDatos.GetValue(15).ToString()) : 0);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(16).ToString());
                                    // Uses the date the file is generated, not a date from the
                                    // liquidation, written as day-month-year with dashes.
                                    archivo.SetCellValue(iRow, iColumn2++, DateTime.Today.ToString("dd-MM-yyyy"));
                                   
                                    iRow++;
                                }
                            }

                            // Saved inside the branch even when the reader returned no rows;
                            // whether the file is stored is decided later from iNumeroRegistros.
                            archivo.Save();
                        }
                    }
                    else if (pTipAplicacion== 2)
                    {
                        // Third-party branch, using the same connection, bindings and progress
                        // handling as branch 1.
                        using (IDbCommand comando = Motor.CrearCommand(cnBD))
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");
                            // Only deductions (D) are taken, where the concept's TIPOTERCERO is
                            // neither F nor J, the tercero's TIPO is not F, and the concept is
                            // outside ARPAGFONECATER. LIQ.CODCONCEPTO is part of the grouping, so
                            // a tercero owed through two concepts gets two rows. The tercero's
                            // single name fills both the first-surname and first-name columns,
                            // TIPO is the literal 'NIT', and the amount is the plain sum of VALOR.
                            // The inner join on CIUDAD_TH and the TER.TIPO test both drop
                            // liquidation rows that have no tercero.
                            comando.CommandText = @"SELECT 
                            TER.NIT NITTERCERO,
                            'NIT' TIPO, CAST(SUM(LIQ.VALOR) AS INT) VALOR, UPPER(TRIM(TER.TERCERO)) PRIMERAPELLIDO,
                            NULL SEGUNDOAPELLIDO, UPPER(TRIM(TER.TERCERO)) PRIMERNOMBRE,
                            NULL SEGUNDONOMBRE, 
                            UPPER(CASE WHEN TER.DIRECCION IS NULL THEN '0' ELSE TER.DIRECCION END) DIRECCION,
                            CASE WHEN TER.TELEFONO IS NULL THEN '0' ELSE TER.TELEFONO END TELEFONO,  
                            TER.CODPAIS PAIS,
                            CASE WHEN LENGTH(CI.CODDEPARTAMENTO) = 1 THEN  '0' || CI.CODDEPARTAMENTO ELSE CAST(CI.CODDEPARTAMENTO AS CHAR(2)) END DPTO, 
                            CASE WHEN LENGTH(TER.CODCIUDAD) = 5 THEN SUBSTR(TER.CODCIUDAD,3, 5) WHEN LENGTH(TER.CODCIUDAD) = 4 THEN SUBSTR(TER.CODCIUDAD,2, 4)END CIUDAD, 
                            CASE WHEN LENGTH(BA.CODSUPERBANCARIA) = 1 THEN '0' || SUBSTR(BA.CODSUPERBANCARIA,1, 1) ELSE CAST(BA.CODSUPERBANCARIA AS VARCHAR2 (2))END CODIGOBANCO,
                            TCTER.CODSALIDA TIPOCUENTA, 
                            TER.NUMCUENTA NOCUENTA,   
                            CAST(SUM(LIQ.VALOR) AS INT) AS VALOR_PAGAR, 
                            'PAGO TERCEROS ' || UPPER(PL.NOMINA) CONCEPTO
                            FROM LIQUIDACION_TCL LIQ
                            INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = LIQ.CODNOMINA
                            INNER JOIN CONCEPTO_TCL CO ON CO.CODCONCEPTO=LIQ.CODCONCEPTO
                            LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO = LIQ.CODTERCERO
                            LEFT JOIN BANCO_TH BA ON BA.CODBANCO = TER.CODBANCO  
                            INNER JOIN CIUDAD_TH CI ON TER.CODCIUDAD = CI.CODCIUDAD
                            LEFT JOIN ALIASNUMERODET_TH TCTER ON TER.CUENTATIPO = TCTER.CODENTRADA AND TCTER.CODALIASNUMERO = 'TIPOCUENTAFONECA'
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON(LIQ.CODESQUEMA = EG.CODESQUEMA)
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON(LIQ.CODPROCEDENCIA = GP.CODPROCEDENCIA)
                            WHERE LIQ.CODNOMINA = "+  Motor.CrearParam(comando, "Liquidacion") +"  AND EG.CODESQUEMAGRUPO = "+  Motor.CrearParam(comando, "Esquemas") +" AND LIQ.CODCENTROCOSTO LIKE "+  Motor.CrearParam(comando, "CentroCosto") +" AND GP.CODGRUPOPROCEDENCIA = "+  Motor.CrearParam(comando, "Procedencias") + @"  AND LIQ.TIPOCONCEPTO ='D' AND CO.TIPOTERCERO not in ('F','J') AND TER.TIPO <> 'F' AND LIQ.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='ARPAGFONECATER')
                            GROUP BY LIQ.CODCONCEPTO, TER.NIT, TER.TERCERO, TER.DIRECCION, TER.TELEFONO, TER.CODCIUDAD, BA.CODSUPERBANCARIA, TER.NUMCUENTA,  PL.NOMINA, TER.CODPAIS, CI.CODDEPARTAMENTO, TCTER.CODSALIDA";

            
                            // Same four bindings, in the same order, as in branch 1.
                            Motor.ValorParam(comando, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(comando, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(comando, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(comando, "CentroCosto", ResultadoParametro(3));

                            comando.CommandTimeout = 10000;

                            using (IDataReader drDatos = comando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    int iColumn2 = 1;
                                    iNumeroRegistros++;

                                    if (iNumeroRegistros == 1 || iNumeroRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iNumeroRegistros);

                                    // Same twenty-cell layout as branch 1; this query also returns
                                    // 17 columns in matching positions, with the 'PAGO TERCEROS'
                                    // text in the last one.
                                    archivo.SetCellValue(iRow, iColumn2++, pConcepto);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(0).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(1).ToString());
                                    // A NULL sum is written as 0, as in branch 1.
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(2).ToString()) ? int.Parse(drDatos.GetValue(2).ToString()) : 0);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(3).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(4).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(5).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(6).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(7).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(8).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(9).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(10).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(11).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, pCodBancoMinimo);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(12).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(13).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(14).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(15).ToString()) ? int.Parse(drDatos.GetValue(15).ToString()) : 0);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(16).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, DateTime.Today.ToString("dd-MM-yyyy"));

                                    iRow++;
                                }
                            }
                            archivo.Save();
                        }
                    }

                    else if (pTipAplicacion == 3)
                    {
                        // Direct garnishment branch; its query returns only 15 columns, so its
                        // cell layout differs from the other two.
                        using (IDbCommand comando = Motor.CrearCommand(cnBD))


                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");
                            // Covers garnishments paid straight to the claimant's account
                            // (ESCUENTADEMANDANTE = 'S'), taken from periodic novelties with
                            // ORIGEN 2 and ESTADO other than H that point to the embargo through
                            // DETORIGEN. Garnishments whose EMB.CODTERCERO appears in the 6529
                            // list are excluded. Country is the literal 57, and a city code of any
                            // other length falls back to '001'. The court tercero must exist and
                            // have a city in CIUDAD_TH, or the inner join drops the row.
                            comando.CommandText = @"SELECT
                            EMB.NUMDOCDEMANDANTE IDENTIFICACION,TI.CODSALIDA TIPO,CAST(SUM(LIQ.VALOR) AS INT) AS VALOR, 
                            SUBSTR(EMB.APELLIDOSDEMANDANTE,1,CASE WHEN INSTR(EMB.APELLIDOSDEMANDANTE,' ',-3,1)=0 THEN LENGTH(EMB.APELLIDOSDEMANDANTE) ELSE INSTR(EMB.APELLIDOSDEMANDANTE,' ',-3,1) END) AS PRIMERAPELLIDO,
                            CASE WHEN INSTR(EMB.APELLIDOSDEMANDANTE,' ',-3,1)=0 THEN NULL ELSE TRIM(SUBSTR(EMB.APELLIDOSDEMANDANTE,INSTR(EMB.APELLIDOSDEMANDANTE,' ',-3,1),LENGTH(EMB.APELLIDOSDEMANDANTE))) END AS SEGUNDOAPELLIDO,
                            SUBSTR(EMB.NOMBRESDEMANDANTE,1,CASE WHEN INSTR(EMB.NOMBRESDEMANDANTE,' ',-3,1)=0 THEN LENGTH(EMB.NOMBRESDEMANDANTE) ELSE INSTR(EMB.NOMBRESDEMANDANTE,' ',-3,1) END) AS PRIMERNOMBRE,
                            CASE WHEN INSTR(EMB.NOMBRESDEMANDANTE,' ',-3,1)=0 THEN NULL ELSE TRIM(SUBSTR(EMB.NOMBRESDEMANDANTE,INSTR(EMB.NOMBRESDEMANDANTE,' ',-3,1),LENGTH(EMB.NOMBRESDEMANDANTE))) END AS SEGUNDONOMBRE,
                            57 PAIS,
                            CASE WHEN LENGTH(CI.CODDEPARTAMENTO) = 1 THEN  '0' || CI.CODDEPARTAMENTO ELSE CAST(CI.CODDEPARTAMENTO AS CHAR(2)) END DPTO,
                            CASE WHEN LENGTH(TER.CODCIUDAD)= 5 THEN SUBSTR(TER.CODCIUDAD,3, 5) WHEN LENGTH(TER.CODCIUDAD) = 4 THEN SUBSTR(TER.CODCIUDAD,2, 4) ELSE '001' END CIUDAD,
                            CASE WHEN LENGTH(BA.CODSUPERBANCARIA)= 1 THEN '0'||SUBSTR(BA.CODSUPERBANCARIA,1,1) ELSE CAST(BA.CODSUPERBANCARIA AS VARCHAR2(2))END CODIGOBANCO,
                            TCEMB.CODSALIDA TIPOCUENTA,EMB.NUMEROCUENTA NOCUENTA,CAST(SUM(LIQ.VALOR) AS INT) AS VALOR_PAGAR,
                            'EMB DIRECTOS ' || UPPER(PL.NOMINA) CONCEPTO
                            FROM EMPLEADO_TPP EM 
                            INNER JOIN VINCULACIONDET_TPP VD ON EM.CODEMPLEADO = VD.CODEMPLEADO 
                            INNER JOIN LIQUIDACION_TCL LIQ ON VD.NUMVINCULACION = LIQ.NUMVINCULACION AND VD.VINCULACIONDET = LIQ.VINCULACIONDET 
                            INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = LIQ.CODNOMINA
                            INNER JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = LIQ.NUMVINCULACION
                            INNER JOIN NOVPERIODICA_TCL NOV ON NOV.NUMVINCULACION= LIQ.NUMVINCULACION AND NOV.CODCONCEPTO=LIQ.CODCONCEPTO AND NOV.DETORIGEN=EMB.NUMEMBARGO 
                            LEFT JOIN BANCO_TH BA ON BA.CODBANCO = EMB.CODBANCO 
                            LEFT JOIN ALIASNUMERODET_TH TI ON EMB.TIPODOC = TI.CODENTRADA AND TI.CODALIASNUMERO = 'TIPODOCFONECA'
                            LEFT JOIN TERCEROS_TCL TER ON TER.CODTERCERO=EMB.CODTERCEROJUZGADO 
                            INNER JOIN CIUDAD_TH CI ON TER.CODCIUDAD = CI.CODCIUDAD
                            LEFT JOIN ALIASNUMERODET_TH TCEMB ON EMB.TIPOCUENTA = TCEMB.CODENTRADA AND TCEMB.CODALIASNUMERO = 'TIPOCUENTAFONECA'
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON(LIQ.CODESQUEMA = EG.CODESQUEMA)
                            INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON(LIQ.CODPROCEDENCIA = GP.CODPROCEDENCIA)
                            WHERE LIQ.CODNOMINA = "+  Motor.CrearParam(comando, "Liquidacion") +" AND EG.CODESQUEMAGRUPO = "+  Motor.CrearParam(comando, "Esquemas") +" AND LIQ.CODCENTROCOSTO LIKE "+  Motor.CrearParam(comando, "CentroCosto") +" AND GP.CODGRUPOPROCEDENCIA = "+  Motor.CrearParam(comando, "Procedencias") + @" AND EMB.ESCUENTADEMANDANTE = 'S' AND NOV.ORIGEN = 2  AND NOV.ESTADO <> 'H'  
                            AND EMB.CODTERCERO NOT IN (" + pTercerosExcluidos + @")
                            GROUP BY EMB.NUMDOCDEMANDANTE,TI.CODSALIDA,EMB.APELLIDOSDEMANDANTE,EMB.NOMBRESDEMANDANTE,
                            TER.CODCIUDAD,CI.CODDEPARTAMENTO,BA.CODSUPERBANCARIA,EMB.NUMEROCUENTA,TCEMB.CODSALIDA,PL.NOMINA";
                       
                        
                            // Same bindings as the other branches; pTercerosExcluidos, unlike
                            // these, is part of the SQL text rather than a bound parameter.
                            Motor.ValorParam(comando, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(comando, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(comando, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(comando, "CentroCosto", ResultadoParametro(3));
                            comando.CommandTimeout = 10000;

                            using (IDataReader drDatos = comando.ExecuteReader())
                            {
                                while (drDatos.Read())
                                {
                                    int iColumn2 = 1;
                                    iNumeroRegistros++;

                                    if (iNumeroRegistros == 1 || iNumeroRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iNumeroRegistros);

                                    // Still twenty cells per row. The upper-cased 6522 value and
                                    // the 6523 value sit where branches 1 and 2 put address and
                                    // phone. Reader columns 7 to 9 give country, department and
                                    // city, and the 6521 value again comes just before the bank
                                    // code.
                                    archivo.SetCellValue(iRow, iColumn2++, pConcepto);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(0).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(1).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(2).ToString()) ? int.Parse(drDatos.GetValue(2).ToString()) : 0);
                                    // The query splits each surname and name field at the last
                                    // space found by searching backward from the third-to-last
                                    // character. 'GOMEZ PEREZ' gives 'GOMEZ ' and 'PEREZ', while a
                                    // single word stays whole with a NULL second part. ToUpper and
                                    // Trim here remove the trailing space and unify case.
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(3).ToString().ToUpper().Trim());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(4).ToString().ToUpper().Trim());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(5).ToString().ToUpper().Trim());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(6).ToString().ToUpper().Trim());
                                    archivo.SetCellValue(iRow, iColumn2++, pCodBancoMinimoP.ToUpper());
                                    archivo.SetCellValue(iRow, iColumn2++, pCodigoDocFONECATER);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(7).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(8).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(9).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, pCodBancoMinimo);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(10).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(11).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(12).ToString());
                                    // The amount to pay is reader column 13 here, because this
                                    // query has no address or phone columns.
                                    archivo.SetCellValue(iRow, iColumn2++, !String.IsNullOrWhiteSpace(drDatos.GetValue(13).ToString()) ? int.Parse(drDatos.GetValue(13).ToString()) : 0);
                                    archivo.SetCellValue(iRow, iColumn2++, drDatos.GetValue(14).ToString());
                                    archivo.SetCellValue(iRow, iColumn2++, DateTime.Today.ToString("dd-MM-yyyy"));
                                    iRow++;
                                }
                            }

                            archivo.Save();
                        }
                    }

                    // Reached for any value of parameter 4. With a value other than 1, 2 or 3, no
                    // query runs, no row is counted, and the request still ends as Terminado.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // The file is stored only when at least one row was written, so an empty run
                    // finishes without an attached file.
                    if (iNumeroRegistros > 0)
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sArchivo);
                   
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                finally
                {
                    // Disposes the connection even when a query, a parse or the spreadsheet
                    // throws, before the outer catch records the error.
                    if (cnBD != null)
                        cnBD.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a missing XML parameter, a non-numeric amount
                // or a bad date; the full exception text becomes the request's error status.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar: it stores the XML and request code that Ejecutar and
        /// ResultadoParametro read, builds a fresh PeticionBD, and marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML,long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the value of the iIndex-th Param element, counting from 0 in document order,
        /// under the Params node of the first PeticionReporte element. The whole document is parsed
        /// again on every call.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            XmlDocument xmlParametros = new XmlDocument();
            xmlParametros.LoadXml(sParamXML);

            XmlNode xmlNodoPeticion = xmlParametros.GetElementsByTagName("PeticionReporte")[0];
            XmlNodeList xmlListaParams = xmlNodoPeticion.SelectSingleNode("Params").SelectNodes("Param");
            // XmlNodeList returns null for an index past the end, so a missing parameter fails on
            // the next line with a NullReferenceException that Ejecutar catches.
            XmlNode xmlNodoParam = xmlListaParams[iIndex];

            decimal codParametro;
            // Cod must be numeric text, or decimal.Parse throws.
            codParametro = decimal.Parse(xmlNodoParam.SelectSingleNode("Cod").InnerText);

            object resultado;
            string tipoDato = xmlNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F yields a DateTime read as year, month and day. Because no format provider
            // is given, the '/' in the pattern means the current culture's date separator. Every
            // other type comes back as the raw Valor text, which is why Ejecutar converts
            // parameter 4 itself.
            if (tipoDato == "F")
                resultado = DateTime.ParseExact(xmlNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = xmlNodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return resultado;
            
        }
    }


}
