/*
 * Builds an Excel workbook of payroll payments from a database query, attaches it to a report
 * request, and updates that request's status along the way. Inicializar must run first: it stores
 * the request code and the parameter XML, and ResultadoParametro parses that XML again on every
 * call to supply the query filters. Ejecutar opens a connection and lays out a logo and header
 * rows. It then picks one of two queries from the parameter at index 8: net pay per employee
 * account, or amounts paid to third parties grouped by NIT. It writes one row per result starting
 * at row 10, adds a total row and saves; any exception marks the request as Error with the
 * exception text.
 */
#region USING
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Xml;
using System.Data;
#endregion

using SpreadsheetLight.Drawing;
using SpreadsheetLight;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Runs as an IArchivosPLanos generator over a Motor supplied to BaseBD. The caller sets the
    /// run up with Inicializar, then starts it with either Ejecutar overload.
    /// </summary>
    public class ArchivoPagoNominaTerceroExcel : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Supplies the output file name from the tag and file type, finishes generation after the
        /// save, and attaches the saved file to the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Holds the connection assigned in Ejecutar's using statement. The finally block reads it
        /// again so it can close the connection if it is still open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes status and progress messages for CodPeticion. The constructor creates it, and
        /// Inicializar replaces it with a new instance over the same Motor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Holds the raw parameter XML stored by Inicializar. ResultadoParametro loads it on each
        /// call, so Ejecutar needs Inicializar to have stored well-formed XML first.
        /// </summary>
        private String sParamXML = "";
        /// <summary>
        /// Identifies the request whose status each CambiarEstado call updates and to which
        /// InsertarArchivo attaches the file.
        /// </summary>
        private Int64 CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Stored by Inicializar and passed unchanged to InsertarArchivo when the file is
        /// registered.
        /// </summary>
        private bool bArchivoBase;
        private UtilHG Funcion;
        /// <summary>
        /// Accumulates the NETO of every written row. After the loop it is written into column 7 of
        /// the total row.
        /// </summary>
        decimal dTotalNeto = 0;

        /// <summary>
        /// Constructor del Archivo
        /// </summary>
        public ArchivoPagoNominaTerceroExcel(Motor MotorBD) : base(MotorBD)
        {
            // Every helper is built on the same Motor the base class received, so status updates
            // and queries go to the same database.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion     = new UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs the whole generation synchronously through the
        /// parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Procesa la generacion del archivo
        /// </summary>
        /// 
        public void Ejecutar()
        {
            // Passes this tag to inicializarGeneracionArchivo, which uses it to produce the output
            // file name.
            String sTAG = "ArchivoPagoNominaTerceroExcel";
            string sPath = string.Empty;
            string sNombreEntidad = string.Empty;
            // Counts data rows read. It drives the progress messages, fills the No. REGISTRO
            // column and decides whether the file gets registered. It stays 0 when the query
            // returns nothing.
            decimal NumeroFila = 0;
            try
            {
                System.Configuration.AppSettingsReader appSettingsReader = new System.Configuration.AppSettingsReader();
                // Reads the logo folder from the PathImg application setting. A missing key makes
                // AppSettingsReader throw, which ends the run in the catch block with Error
                // status.
                sPath = appSettingsReader.GetValue("PathImg", typeof(string)).ToString();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                // The using statement disposes the connection when the block ends. The finally
                // block below only closes it if it is still open at that point.
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();
                // Reads the entity name from EMPRESA_TPP. It is shown as the "Entidad:" caption in
                // cell C3.
                sNombreEntidad =((object) Motor.LeerEscalar("SELECT EMPRESA FROM EMPRESA_TPP","")).ToString();
                // Gets the xlsx file name that the workbook is opened from and saved to.
                String sNombreArchivo = prcHerramientas.inicializarGeneracionArchivo(sTAG, enumTipoArchivo.xlsx);
               
                // The logo file is the PathImg folder, a backslash, the certificate's entity name
                // and ".jpg". For example, folder X and entity E give X\E.jpg.
                SLPicture picture = new SLPicture(sPath + @"\" + Motor.Certificado.Entidad + ".jpg");
                // Opens the workbook from the generated name with the sheet "Datos" selected.
                // Every SetCellValue below writes to that sheet.
                SLDocument oDocumento = new SLDocument(sNombreArchivo, "Datos");
                picture.SetPosition(0, 0);
                
                // The derecha style only sets bold font. It is applied to the caption rows 3, 7
                // and 9 and later to the total row.
                SLStyle derecha = oDocumento.CreateStyle();
                derecha.Font.Bold = true;
               

                // Decimales shows thousands separators and two decimals and is applied to the
                // value column 7. Enteros uses format "0" and is applied to columns 1 and 2.
                SLStyle Decimales = oDocumento.CreateStyle();
                SLStyle Enteros = oDocumento.CreateStyle();
                Decimales.FormatCode = "#,##0.00";
                Enteros.FormatCode = "0";
                // The logo is scaled to 160 by 100 pixels and anchored at the sheet's top-left
                // before it is inserted.
                picture.ResizeInPixels(160, 100);
                oDocumento.InsertPicture(picture);
                oDocumento.SetCellValue(3, 3, "Entidad:" + sNombreEntidad);
                oDocumento.SetCellValue(7, 1, "DATOS DE LOS PAGOS");
                // Row 9 holds the seven column headers in the same order the loop writes each data
                // row: sequence, identification, identification type, account, account type, bank
                // code, amount.
                oDocumento.SetCellValue(9, 1, "No. REGISTRO");
                oDocumento.SetCellValue(9, 2, "IDENTIFICACION");
                oDocumento.SetCellValue(9, 3, "TIPO DE IDENTIFICACION");
                oDocumento.SetCellValue(9, 4, "PRODUCTO DESTINO");
                oDocumento.SetCellValue(9, 5, "TIPO DE PRODUCTO");
                oDocumento.SetCellValue(9, 6, "CODIGO DEL BANCO");
                oDocumento.SetCellValue(9, 7, "VALOR DEL TRASLADO");
                oDocumento.SetRowStyle(3, derecha);
                oDocumento.SetRowStyle(7, derecha);
                oDocumento.SetRowStyle(9, derecha);


                // Data starts on row 10, just below the header row 9. iFila moves down one row per
                // record, and after the loop it points at the total row.
                Int32 iFila = 10;
              
                // The command is disposed at the end of this block, after the reader has been
                // consumed and the workbook saved.
                using (var cm = Motor.CrearCommand(cnBD))
                {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso...");
                 
                    // The parameter at index 8 selects the query. When it converts to the decimal
                    // 1, the employee-account query runs; any other number runs the third-party
                    // query. A value that cannot convert throws and the run ends with Error
                    // status.
                    if (Convert.ToDecimal(ResultadoParametro(8)).Equals(1))
                    {
                        // Nets each employee's income ('I') against deductions ('D'), only for
                        // settlement bases that have a bank and an account type, filtered by
                        // payroll, source group and employee range. For example, 1000 of income
                        // and 200 of deductions give TOTAL 800, returned as NETO. The lateral
                        // subquery picks the employee's detail row with the latest FECHAINI that
                        // overlaps the base period. That row supplies the cost center and schema,
                        // which must match the cost center prefix and the schema group. The outer
                        // GROUP BY collapses duplicates that the VD2 join can produce.
                        cm.CommandText = $@"
                                                            SELECT 
                                                             NUMDOCUMENTO,
                                                             CODBANCO,
                                                            TIPODOCUMENTO,
                                                             NUMCUENTA,
                                                             TIPOCUENTA,
                                                            TOTAL NETO

                                                         FROM (
                                                         
                                                        SELECT                                                                                                                                                                       B.CODSUPERBANCARIA CODBANCO,                                                                                                                                
                                                             E.NUMDOCUMENTO,                                                                                                                                                    
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPODOCT111120',E.CODTIPODOCUMENTO) TIPODOCUMENTO,                                                            
                                                            LB.NUMCUENTA,
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPOCUENTA111120',LB.TIPOCUENTA) as TIPOCUENTA,                                                              
                                                            VD.CODEMPLEADO,
                                                            LB.FECHAINI,
                                                            LB.FECHAFIN,
                                                             SUM(l.VALOR * CASE L.TIPOCONCEPTO WHEN 'D' THEN -1 ELSE 1 END) TOTAL                                                                                                                    
                                                                                                               
	                                                     	FROM EMPLEADO_TPP  E	                                                     	                                                     	
	                                                     		INNER JOIN VINCULACION_TPP  V 
	                                                     			ON E.CODEMPLEADO = V.CODEMPLEADO
	                                                     		INNER JOIN VINCULACIONDET_TPP  VD
	                                                     			ON V.NUMVINCULACION = VD.NUMVINCULACION	                                                     			
	                                                     		INNER JOIN LIQUIDACIONBASE_TCL  LB 
	                                                     			ON VD.NUMVINCULACION = LB.NUMVINCULACION 
	                                                     			AND LB.CODBANCO IS NOT NULL
	                                                     			AND LB.TIPOCUENTA IS NOT null 
	                                                     		INNER JOIN LIQUIDACION_TCL  L
	                                                     			ON LB.NUMVINCULACION = L.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
	                                                     			AND LB.CODNOMINA = L.CODNOMINA
	                                                     		AND L.TIPOCONCEPTO IN('I','D')	                                                     		                                                                                                                            	                                                                                                         	                                                     		                                                     			                                                     		
	                                                     		INNER JOIN GRUPOPROCEDENCIADET_TCL  PP
	                                                     			ON L.CODPROCEDENCIA = PP.CODPROCEDENCIA
	                                                     			AND PP.CODGRUPOPROCEDENCIA =  {Motor.CrearParam(cm, "Procedencias")}                                                            
                                                                LEFT JOIN TERCEROS_TCL TE 
                                                                  ON TE.CODTERCERO = L.CODTERCERO 
                                                                  AND TE.CODTERCERO BETWEEN {Motor.CrearParam(cm, "TerceroIni")} AND {Motor.CrearParam(cm, "TerceroFin")}
                                                                LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                                                 WHERE
                                                                    LB.CODNOMINA = {Motor.CrearParam(cm, "Liquidacion")}
                                                                AND  V.CODEMPLEADO BETWEEN {Motor.CrearParam(cm, "EmpleadoIni", ResultadoParametro(6))} AND {Motor.CrearParam(cm, "EmpleadoFin", ResultadoParametro(7))}

                                                                 GROUP BY                                     
                                                             B.CODSUPERBANCARIA,                                                               
                                                            E.NUMDOCUMENTO,
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPODOCT111120',E.CODTIPODOCUMENTO) ,                                                            
                                                            LB.NUMCUENTA,
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPOCUENTA111120',LB.TIPOCUENTA) ,                                                            
                                                            VD.CODEMPLEADO,
                                                            LB.FECHAINI,
                                                            LB.FECHAFIN
                                                            )  BC
                                                                {(Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " CROSS JOIN LATERAL " : "CROSS APPLY")} (
                                                                      SELECT {Motor.Sql.Top(1)}
                                                                          VD1.CODCENTROCOSTO,
                                                                          VD1.CODESQUEMA
                                                                      FROM   VINCULACIONDET_TPP VD1
                                                                      WHERE  VD1.CODEMPLEADO = BC.CODEMPLEADO
                                                                      AND (
                                                                            VD1.FECHAINI IS NOT NULL 
                                                                            AND
                                                                            VD1.FECHAINI BETWEEN BC.FECHAINI AND BC.FECHAFIN
                                                                            OR
                                                                            VD1.FECHAFIN BETWEEN BC.FECHAINI AND BC.FECHAFIN
                                                                            OR 
                                                                            BC.FECHAINI BETWEEN VD1.FECHAINI AND VD1.FECHAFIN
                                                                            OR 
                                                                            BC.FECHAFIN BETWEEN VD1.FECHAINI AND VD1.FECHAFIN
                                                                            OR 
                                                                            (
                                                                                VD1.FECHAFIN IS NULL AND VD1.FECHAINI <= BC.FECHAFIN
                                                                            )
                                                                          )
                                                                      ORDER BY VD1.FECHAINI DESC
                                                                      {(Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FETCH FIRST 1 ROW ONLY " : " ") }
                                                                  ) UV  
                                                                  
                                                                  INNER JOIN VINCULACIONDET_TPP    VD2 ON BC.CODEMPLEADO    = VD2.CODEMPLEADO
                                                                                                       AND VD2.CODCENTROCOSTO  LIKE CONCAT({Motor.CrearParam(cm,"CentroCosto")},'%')
                                                                                                       AND VD2.CODCENTROCOSTO  = UV.CODCENTROCOSTO  
                                                                  
                                                                  INNER JOIN ESQUEMAGRUPODET_TCL   EGD ON EGD.CODESQUEMA       = UV.CODESQUEMA     
                                                                                                       AND EGD.CODESQUEMAGRUPO = {Motor.CrearParam(cm,"Esquemas")}
                                                                  
                                                                  INNER JOIN ESQUEMAGRUPO_TCL      EG  ON EGD.CODESQUEMAGRUPO  = EG.CODESQUEMAGRUPO 
                                                                 		                                                        
                                                        GROUP BY                                                         
                                                            NUMDOCUMENTO,
                                                            CODBANCO,
                                                            TIPODOCUMENTO,
                                                            NUMCUENTA,
                                                            TIPOCUENTA  ,
                                                            BC.FECHAINI,
                                                            BC.FECHAFIN,
                                                            TOTAL
	                                                    ORDER BY 
                                                            {Motor.Sql.ConvNumber("NUMDOCUMENTO")} ASC";
                    }
                    else
                    {
                      
                        // Both dialects build TERCEROS_ESPECIALES by splitting the comma-separated
                        // CONFIGURACION of the configuration row with code 9449 into numeric
                        // codes, so "5, 12,40" yields 5, 12 and 40. Oracle uses REGEXP_SUBSTR with
                        // CONNECT BY. The other dialect uses STRING_SPLIT and keeps only pieces
                        // that ISNUMERIC accepts.
                        if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                            cm.CommandText = @"WITH TERCEROS_ESPECIALES AS (    
                                                                SELECT TO_NUMBER(TRIM(VALOR)) AS CODTERCERO
                                                                FROM (
                                                                    SELECT TRIM(REGEXP_SUBSTR(CONFIGURACION, '[^,]+', 1, LEVEL)) AS VALOR
                                                                    FROM (
                                                                        SELECT CONFIGURACION 
                                                                        FROM CONFIGURACION_TH
                                                                        WHERE CODCONFIGURACION = 9449
                                                                    )
                                                                    CONNECT BY LEVEL <= REGEXP_COUNT(CONFIGURACION, '[^,]+')
                                                                )
                                                                WHERE VALOR IS NOT NULL
                                                            )";
                        else
                            cm.CommandText = @"WITH TERCEROS_ESPECIALES AS (    
                                                            SELECT CAST(TRIM(value) AS BIGINT) AS CODTERCERO
                                                            FROM CONFIGURACION_TH
                                                            CROSS APPLY STRING_SPLIT(CONFIGURACION, ',')
                                                            WHERE CODCONFIGURACION = 9449
                                                              AND ISNUMERIC(TRIM(value)) = 1  
                                                        )";


                        // Sums amounts that carry a third party and whose concept is not in the
                        // TERCONCEPT collection, negating class 'RI'. A value of 50 with class
                        // 'RI' counts as -50. The bank comes from the third party, not the
                        // employee. When the third party is in TERCEROS_ESPECIALES, NIT is
                        // replaced by the NIT of third party 999, while document type and account
                        // still come from the original third party. The outer query then adds the
                        // totals of all employees per NIT, type, account and bank, so 300 and 200
                        // owed to the same third party become one row with NETO 500.
                        cm.CommandText += $@"                                                            
                                                       SELECT 
                                                        NIT NUMDOCUMENTO,
                                                        TIPODOCUMENTOTERCERO TIPODOCUMENTO,
                                                        NUMCUENTATERCERO NUMCUENTA,
                                                        TIPOCUENTATERCERO TIPOCUENTA,
                                                        CODBANCO,
                                                        SUM(TOTAL) NETO 
                                                        FROM (
                                                        SELECT 
                                                             NUMDOCUMENTO,                                                        
                                                            TIPODOCUMENTO,
                                                            NUMCUENTA,
                                                            TIPOCUENTA, 
                                                            TIPODOCUMENTOTERCERO,
                                                            NUMCUENTATERCERO,
                                                            TIPOCUENTATERCERO,
                                                            CODBANCO,
                                                            NIT,
                                                            TOTAL  

                                                         FROM (
                                                         
                                                       SELECT                                                                                                                                                                               
                                                            B.CODSUPERBANCARIA CODBANCO,                                                               
                                                            E.NUMDOCUMENTO,
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPODOCT111120',E.CODTIPODOCUMENTO) TIPODOCUMENTO,                                                            
                                                            LB.NUMCUENTA,
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPOCUENTA111120',LB.TIPOCUENTA) as TIPOCUENTA ,  
                                                            VD.CODEMPLEADO,                                                            
                                                            LB.FECHAINI,
                                                            LB.FECHAFIN,                                                               
                                                            CASE WHEN (TEX.CODTERCERO) IS NOT NULL THEN (TE1.NIT)  ELSE TE.NIT END AS NIT,                                                         
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPODOCT111120',  TE.TIPODOCUMENTO)          TIPODOCUMENTOTERCERO,                                                                    
                                                            TE.NUMCUENTA                                                       NUMCUENTATERCERO,
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPOCUENTA111120', TE.CUENTATIPO)           AS TIPOCUENTATERCERO,                                                                                                                                                                                                        
                                                            SUM(L.VALOR * CASE L.CLASECONCEPTO WHEN 'RI' THEN -1 ELSE 1 END) TOTAL   
	                                                     	FROM EMPLEADO_TPP  E	                                                     	                                                     	
	                                                     		INNER JOIN VINCULACION_TPP  V 
	                                                     			ON E.CODEMPLEADO = V.CODEMPLEADO
	                                                     		INNER JOIN VINCULACIONDET_TPP  VD
	                                                     			ON V.NUMVINCULACION = VD.NUMVINCULACION	                                                     			
	                                                     		INNER JOIN LIQUIDACIONBASE_TCL  LB 
	                                                     			ON VD.NUMVINCULACION = LB.NUMVINCULACION 	                                                     			
	                                                     		INNER JOIN LIQUIDACION_TCL  L
	                                                     			ON LB.NUMVINCULACION = L.NUMVINCULACION AND L.VINCULACIONDET = VD.VINCULACIONDET
	                                                     			AND LB.CODNOMINA = L.CODNOMINA
	                                                     		AND L.TIPOCONCEPTO IN('I','D')	                                                     		                                                                                                                            	                                                                                                         	                                                     		                                                     			                                                     		
	                                                     		INNER JOIN GRUPOPROCEDENCIADET_TCL  PP
	                                                     			ON L.CODPROCEDENCIA = PP.CODPROCEDENCIA
	                                                     			AND PP.CODGRUPOPROCEDENCIA =  {Motor.CrearParam(cm, "Procedencias")}                                                            
                                                                INNER JOIN TERCEROS_TCL TE 
                                                                  ON TE.CODTERCERO = L.CODTERCERO 
                                                                  AND TE.CODTERCERO BETWEEN {Motor.CrearParam(cm, "TerceroIni")} AND {Motor.CrearParam(cm, "TerceroFin")}
                                                                INNER JOIN BANCO_TH B ON B.CODBANCO = TE.CODBANCO
                                                                LEFT  JOIN TERCEROS_ESPECIALES   TEX ON TEX.CODTERCERO          = TE.CODTERCERO
                                                                LEFT JOIN TERCEROS_TCL TE1 ON TE1.CODTERCERO = 999
                                                                 WHERE
                                                                    LB.CODNOMINA = {Motor.CrearParam(cm, "Liquidacion")}
                                                                AND L.CODTERCERO   IS NOT NULL   
                                                                AND NOT EXISTS (
                                                                    SELECT 1 
                                                                    FROM   COLECCIONCONCEPTO_TCL CC                                                                
                                                                    WHERE  CC.CODCOLECCION = 'TERCONCEPT' 
                                                                    AND    CC.CODCONCEPTO  = L.CODCONCEPTO
                                                                )
                                                                 GROUP BY                                     
                                                            B.CODSUPERBANCARIA ,                                                               
                                                            E.NUMDOCUMENTO,
                                                            {Motor.Sql.Owner()} ALIASNUMERO_FRTH('TIPODOCT111120',E.CODTIPODOCUMENTO),                                                            
                                                            LB.NUMCUENTA,
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPOCUENTA111120',LB.TIPOCUENTA) ,  
                                                            VD.CODEMPLEADO,                                                            
                                                            LB.FECHAINI,
                                                            LB.FECHAFIN,                                                               
                                                            CASE WHEN (TEX.CODTERCERO) IS NOT NULL THEN (TE1.NIT)  ELSE TE.NIT END,                                                         
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPODOCT111120',  TE.TIPODOCUMENTO),                                                                    
                                                            TE.NUMCUENTA, 
                                                            {Motor.Sql.Owner()}ALIASNUMERO_FRTH('TIPOCUENTA111120', TE.CUENTATIPO)   
                                                            )  BC
                                                                {(Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " CROSS JOIN LATERAL " : "CROSS APPLY")} (
                                                                      SELECT {Motor.Sql.Top(1)}
                                                                          VD1.CODCENTROCOSTO,
                                                                          VD1.CODESQUEMA
                                                                      FROM   VINCULACIONDET_TPP VD1
                                                                      WHERE  VD1.CODEMPLEADO = BC.CODEMPLEADO
                                                                      AND (
                                                                            VD1.FECHAINI IS NOT NULL 
                                                                            AND
                                                                            VD1.FECHAINI BETWEEN BC.FECHAINI AND BC.FECHAFIN
                                                                            OR
                                                                            VD1.FECHAFIN BETWEEN BC.FECHAINI AND BC.FECHAFIN
                                                                            OR 
                                                                            BC.FECHAINI BETWEEN VD1.FECHAINI AND VD1.FECHAFIN
                                                                            OR 
                                                                            BC.FECHAFIN BETWEEN VD1.FECHAINI AND VD1.FECHAFIN
                                                                            OR 
                                                                            (
                                                                                VD1.FECHAFIN IS NULL AND VD1.FECHAINI <= BC.FECHAFIN
                                                                            )
                                                                          )
                                                                      ORDER BY VD1.FECHAINI DESC
                                                                      {(Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FETCH FIRST 1 ROW ONLY " : " ")}
                                                                  ) UV  
                                                                  
                                                                  INNER JOIN VINCULACIONDET_TPP    VD2 ON BC.CODEMPLEADO    = VD2.CODEMPLEADO
                                                                                                       AND VD2.CODCENTROCOSTO  LIKE CONCAT({Motor.CrearParam(cm,"CentroCosto")},'%')
                                                                                                       AND VD2.CODCENTROCOSTO  = UV.CODCENTROCOSTO  
                                                                  
                                                                  INNER JOIN ESQUEMAGRUPODET_TCL   EGD ON EGD.CODESQUEMA       = UV.CODESQUEMA     
                                                                                                       AND EGD.CODESQUEMAGRUPO = {Motor.CrearParam(cm,"Esquemas")}
                                                                  
                                                                  INNER JOIN ESQUEMAGRUPO_TCL      EG  ON EGD.CODESQUEMAGRUPO  = EG.CODESQUEMAGRUPO 
                                                                 		                                                        
                                                        GROUP BY                                                         
                                                                NUMDOCUMENTO,
                                                                CODBANCO,
                                                                TIPODOCUMENTO,
                                                                NUMCUENTA,
                                                                TIPOCUENTA  ,
                                                                BC.FECHAINI,
                                                                BC.FECHAFIN,
                                                                NIT,
                                                                TIPOCUENTATERCERO,
                                                                NUMCUENTATERCERO,
                                                                TIPODOCUMENTOTERCERO,
                                                                TOTAL	                                              
                                                                             )T     
                                                                                GROUP BY
                                                                                 NIT ,
                                                                                TIPODOCUMENTOTERCERO ,
                                                                                NUMCUENTATERCERO ,
                                                                                TIPOCUENTATERCERO ,
                                                                                CODBANCO
                                                                        ORDER BY NIT ASC";
                    }

                    // Sets values on the placeholders that CrearParam created inside the query
                    // text, so the text must be built before these calls. Indexes 0 to 5 hold
                    // payroll, schema group, source group, cost center prefix and the third-party
                    // range. Indexes 6 and 7 are bound when the employee-account text is created.
                    Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(0));
                    Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                    Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                    Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(3));
                    Motor.ValorParam(cm, "TerceroIni", ResultadoParametro(4));
                    Motor.ValorParam(cm, "TerceroFin", ResultadoParametro(5));
                    // CommandTimeout is in seconds, so the query may run for up to 10000 seconds
                    // before the provider times out.
                    cm.CommandTimeout = 10000;
                   

                    // Both queries return the same column names (NUMDOCUMENTO, TIPODOCUMENTO,
                    // NUMCUENTA, TIPOCUENTA, CODBANCO, NETO), so one reading loop serves either
                    // branch.
                    using (IDataReader dr = cm.ExecuteReader())
                    {

                        
                        while (dr.Read())
                        {
                            // Resets to column 1 for each record. Every SetCellValue then moves it
                            // one column right, so a record fills columns 1 to 7.
                            Int32 iColumna = 1;

                            NumeroFila++;
                            // Updates the status on the first row and on every 500th row, for
                            // example rows 1, 500 and 1000, so long runs report progress without a
                            // database write per row.
                            if (NumeroFila == 1 || NumeroFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + NumeroFila.ToString());




                            // The first cell is the running sequence number, so the data rows are
                            // numbered 1, 2, 3 in the order the query returns them.
                            oDocumento.SetCellValue(iFila, iColumna++, Math.Truncate(Decimal.Parse(NumeroFila.ToString())));
                            // A numeric document number is written as a number; one with letters
                            // is written as text.
                            decimal dNumDocumento;
                            if (Decimal.TryParse((dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO"))).ToString(), out dNumDocumento))
                                oDocumento.SetCellValue(iFila, iColumna++, Math.Truncate(dNumDocumento));
                            else
                                oDocumento.SetCellValue(iFila, iColumna++, (dr.GetValue(dr.GetOrdinal("NUMDOCUMENTO"))).ToString());
                            
                            // These four fields are written as text. A database NULL arrives as
                            // DBNull, whose string form is empty, so it leaves an empty text cell.
                            oDocumento.SetCellValue(iFila, iColumna++, (dr.GetValue(dr.GetOrdinal("TIPODOCUMENTO"))).ToString());
                            oDocumento.SetCellValue(iFila, iColumna++, (dr.GetValue(dr.GetOrdinal("NUMCUENTA"))).ToString());
                            oDocumento.SetCellValue(iFila, iColumna++, (dr.GetValue(dr.GetOrdinal("TIPOCUENTA"))).ToString());
                            oDocumento.SetCellValue(iFila, iColumna++, (dr.GetValue(dr.GetOrdinal("CODBANCO"))).ToString());
                            // The cell holds the net with its cents, the same value the total adds.
                            // Rows of 100.60 and 200.70 therefore show 100.60 and 200.70, and the
                            // total shows 301.30.
                            oDocumento.SetCellValue(iFila, iColumna++, Decimal.Parse((dr.GetValue(dr.GetOrdinal("NETO"))).ToString()));


                            dTotalNeto += Decimal.Parse((dr.GetValue(dr.GetOrdinal("NETO"))).ToString()) ;
                            iFila++;
                        }


                        // The total row comes directly after the last record. With three records
                        // on rows 10 to 12 it lands on row 13; with none it lands on row 10, just
                        // under the headers.
                        oDocumento.SetCellValue(iFila, 5, "TOTAL : ") ;
                        oDocumento.SetCellValue(iFila, 7, dTotalNeto) ;
                        oDocumento.SetRowStyle(iFila, derecha);
                        // Column styles are applied after all values are written. Column 7 gets
                        // the two-decimal format, and columns 1 and 2 get the integer format,
                        // which does not change text identifications stored as strings.
                        oDocumento.SetColumnStyle(7, Decimales);
                        oDocumento.SetColumnStyle(1, 2, Enteros);
                        // Column widths are fitted to the final contents of columns 1 to 7, so
                        // this runs only after the total row exists.
                        oDocumento.AutoFitColumn(1, 7);

                    }

                    // Writes the workbook under the name it was opened with. This happens even
                    // when no rows were read.
                    oDocumento.Save();
                }

               
                // Generation is finished before the optional registration and the final status
                // change.
                prcHerramientas.TerminarGeneracionArchivo();
                //pono esta condición ya que el cliente cuando NO hay informacion, no quiere que se genere archivo en blanco
                if (NumeroFila > 0)
                {
                    // Attaches the saved file to the request, passing the base-file flag stored by
                    // Inicializar.
                    prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, sNombreArchivo);
                }
                // The request becomes Terminado whether or not a file was attached, so a run with
                // no rows still ends as finished.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure from the settings read, the query, the parameter parsing or the
                // workbook ends up here. The request then records Error with the full exception
                // text, and no file is attached.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes the connection only when the field was set and is still open, so a
                // failure before the connection was created does not cause a second error here.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }


        
        /// <summary>
        /// Inicializa el proceso de generación del Archivo
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {


            // Must run before Ejecutar. It stores the parameter XML, the request code and the two
            // flags, then sets a fresh PeticionBD and marks the request as starting.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        /// <summary>
        /// Permite leer el xml de parámetros y retorna el resultado del parámetro seleccionado por el iIndex starting 0
        /// </summary>
        /// <param name="iIndex">indice del parámetro del reporte iniciando por 0</param>
        /// <returns>Valor asociado al parámetro del reporte</returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal lCod;
            object sValor;
            string sTipoDato;
            // The XML is loaded again on every call, so each ResultadoParametro call in Ejecutar
            // parses the whole document once more.
            XmlDocument xmlParamsreporte = new XmlDocument();
            xmlParamsreporte.LoadXml(sParamXML);
            // Uses the first PeticionReporte element, then takes the Param at the zero-based index
            // among the Param nodes under its Params child. An index beyond the list yields no
            // node, and reading its children then throws.
            XmlNode Params = xmlParamsreporte.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Param = Params.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a number, otherwise Decimal.Parse throws before the value is read.
            lCod = Decimal.Parse(Param.SelectSingleNode("Cod").InnerText);
            sTipoDato = Param.SelectSingleNode("TipoDato").InnerText.ToString();
            
                // TipoDato "F" marks a date. Its Valor must match year/month/day with slashes
                // exactly, or ParseExact throws. Every other type is returned as the raw Valor
                // text.
                if (sTipoDato == "F")
                    sValor = DateTime.ParseExact(Param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                else
                    sValor = Param.SelectSingleNode("Valor").InnerText.ToString();
           
                // Returns either a DateTime or a string. Callers pass it straight into query
                // parameters or convert it themselves, as the branch test does with
                // Convert.ToDecimal.
                return sValor;

        }

    }
}
