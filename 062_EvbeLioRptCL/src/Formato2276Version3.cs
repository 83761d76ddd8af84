/*
 * Builds two report outputs from payroll data. It reads request parameters from an XML string,
 * then runs one aggregated query per employee and legal entity over liquidation rows in the
 * CERTINGRET concept group, and turns each result row into a fixed-width Rentra record. The
 * records are serialized as XML in chunks of at most 5000, each chunk wrapped with a Cab header
 * inside a Mas root and stored as its own file. All records then go into one semicolon-separated
 * CSV with a header line. Inicializar must run before Ejecutar, because Ejecutar reads the
 * parameter XML that Inicializar stores, and Detalle writes through the buffer that Ejecutar
 * creates. Progress and final states are recorded against the request code through PeticionBD.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// The file and request helpers are built from the inherited Motor in the constructor.
    /// Request-specific values arrive later, through Inicializar.
    /// </summary>
    public class Formato2276Version3: BaseBD, IArchivosPLanos
    {
        #region Constructores
        string sNombreClase;
        string sModulo, sEspacioNombres;
        /// <summary>
        /// Parameter XML stored by Inicializar. ResultadoParametro parses it again on every call,
        /// so before Ejecutar runs it must hold a PeticionReporte element with a Params list. If it
        /// is left empty, LoadXml throws.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request code passed to every PeticionBD state change and to the calls that insert files.
        /// </summary>
        private long CodPeticion;
        private decimal dFila=0;
        /// <summary>
        /// bCterEspeciales switches special-character replacement in EscribirLinea. bArchivoBase is
        /// forwarded to every inicializarGeneracionArchivo call.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Start position handed to Detalle and EscribirLinea. Both take it by value, so neither
        /// writes a new value back into this field.
        /// </summary>
        public long Posicion = 0;
        /// <summary>
        /// Column separator for the CSV header and data lines. It is appended after every value,
        /// including the last, so each CSV line ends with one separator.
        /// </summary>
        public string sSeparador =";";
        /// <summary>
        /// Shared buffer. Ejecutar creates it, and Detalle fills and clears it for each XML chunk
        /// and each CSV line. Calling Detalle without Ejecutar first finds it null.
        /// </summary>
        System.Text.StringBuilder sbLinea;
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// File writer. Detalle replaces it with a fresh instance for each XML chunk and again for
        /// the CSV, so each output file has its own writer.
        /// </summary>
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Both are assigned by using statements in Detalle, so once Detalle returns they refer to
        /// disposed objects.
        /// </summary>
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private UtilHG Funcion;
        private EVROLIN.HG.BD.UtilRptBD Util;
        private decimal dValorTotal = 0;
        
        /// <summary>
        /// Short-date format read from application settings, defaulting to dd/MM/yyyy. Ejecutar
        /// declares a local of the same name that hides this field.
        /// </summary>
        string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
        /// <summary>
        /// Creates the report helper, request store and utility objects over the given Motor. No
        /// connection is opened here.
        /// </summary>
        public Formato2276Version3(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new EVROLIN.HG.BD.UtilRptBD(Motor);

        }
        #endregion


        /// <summary>
        /// Stores the values for a later Ejecutar call and marks the request as in process with the
        /// message Iniciando. bdPeticion is rebuilt here, so this and later state changes go
        /// through the new instance.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param at zero-based position iIndex under
        /// PeticionReporte/Params. The whole XML is reloaded on each call. A TipoDato of F yields a
        /// DateTime parsed exactly as yyyy/MM/dd, e.g. 2023/12/31; any other type yields the inner
        /// text as a string. If PeticionReporte is missing, or iIndex is past the last Param, the
        /// lookup returns null and the next member access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            oDoc.LoadXml(sParamXML);
            // Takes the first PeticionReporte element found anywhere in the document. Params must
            // be its direct child, since SelectSingleNode uses a relative path.
            System.Xml.XmlNode oPeticionReporte = oDoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode oParam = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, otherwise decimal.Parse throws a FormatException and
            // the whole call fails.
            decimal lCodParametro = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            object ValorRetornar;
            if (sTipoDato == "F")
                ValorRetornar = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorRetornar = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRetornar; 
        }
        /// <summary>
        /// Accepts an argument, ignores it and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation. It reads four parameters by position (0 period, 1 concept, 2
        /// send date, 3 send number), builds the base file name, opens a connection and hands
        /// everything to Detalle. Any exception from opening the connection or from Detalle,
        /// including SQL and parse errors, is logged and stored as the request's Error state. The
        /// inner finally then closes the connection and writes the Terminado state.
        /// </summary>
        public void Ejecutar()
        {
            // Prefix of the base file name. From here on, this local hides the date-format field
            // of the same name.
            string sFormato = "Dmuisca_";
            // Passed to Detalle as NombreTablaBase, which uses it as the table name for every file
            // writer.
            String sNombreArchivo = "LIQUIDACION_TCL";
            string formatoFinal = "0227604";
            // The period is treated as a year. Detalle converts it with Convert.ToInt32 for the
            // header dates and matches it as a prefix of CODNOMINA, so a value such as 2023 is
            // expected.
            string sPeriodo = ResultadoParametro(0).ToString();
            // The concept must be numeric. It is turned back into text and zero-padded to two
            // places, so 5 becomes 05.
            decimal sConcepto = Convert.ToDecimal(ResultadoParametro(1).ToString());
            // When parameter 2 has TipoDato F, ResultadoParametro returns a DateTime. Its ToString
            // text is parsed again here under the current culture.
            DateTime dtfechaEnvio = DateTime.Parse(ResultadoParametro(2).ToString());
            string xxxfechaEnvio = dtfechaEnvio.ToString("yyyy-MM-ddtHH:mm:ss");
            // The send number must be numeric. Detalle pads it to eight digits for the header and
            // the file names.
            decimal numeroEnvio = Convert.ToDecimal(ResultadoParametro(3).ToString());



            // Example: concept 5, period 2023 and send number 1 give Dmuisca_05022760420231. The
            // send number is not padded here, whereas the names built in Detalle pad it to eight
            // digits, giving Dmuisca_050227604202300000001.
            sFormato += Funcion.LPad(sConcepto.ToString(), 2, '0') + formatoFinal+sPeriodo + numeroEnvio.ToString();

            // The new connection goes into both the field and a local. The outer finally disposes
            // it even if inicializarGeneracionArchivo throws before the inner try is reached.
            IDbConnection cnBD = this.cnBD = Motor.CrearConnection();            
            try
            {
                // This call sits outside the inner catch. If it throws, the connection is disposed
                // and the exception leaves Ejecutar without an Error state being written.
                prcHerramientas.inicializarGeneracionArchivo(sFormato, sNombreArchivo, bArchivoBase, System.Text.Encoding.UTF8);
                sbLinea = new System.Text.StringBuilder();
                try
                {
                    // Open is inside the inner try, so a connection failure is recorded as the
                    // request's Error state.
                    cnBD.Open();
                    // The concept is passed as its unpadded text and the file name prefix as
                    // LIQUIDACION_TCL. Detalle pads the concept again wherever it needs two
                    // digits.
                    Detalle(cnBD, Posicion, sSeparador, sPeriodo, sConcepto.ToString(), numeroEnvio, xxxfechaEnvio,sNombreArchivo);                    
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    // The full exception text, stack trace included, is stored as the detail of
                    // the Error state.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    // Close is called only on an open connection, so a failed Open does not lead
                    // to a Close.
                    if (cnBD.State == System.Data.ConnectionState.Open)
                        cnBD.Close();
                    // This runs after the catch as well, so in both outcomes the last state
                    // written here is Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            finally
            {
                if (cnBD != null)
                    cnBD.Dispose();
            }
        }


        /// <summary>
        /// Escribi una linea en el archivo desde la fila que recibe en el datareader
        /// </summary>
        public void EscribirLinea(System.Text.StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            // When bCterEspeciales is set, the helper may return a different builder. That result
            // replaces only the local parameter, and it is the buffer the write below uses.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            // A reader with no columns skips the guide node, but the line is still written.
            if (dr.FieldCount > 0)
                prcHerramientas.GenerarNodoGuia(dr);
            // The position returned by the helper is stored in the by-value parameter, so the
            // caller's position does not change.
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        /// <summary>
        /// Queries the aggregated values, builds one Rentra per result row, then writes the XML
        /// chunks and finally the CSV. It expects sbLinea to exist, as set by Ejecutar, and cnBD to
        /// be open. NombreTablaBase is passed to each file writer as its table name. The sSeparador
        /// parameter hides the field of the same name.
        /// </summary>
        public void Detalle(IDbConnection cnBD, long Posicion, string sSeparador, string Periodo, string Concepto, decimal NumeroEnvio, string FechaEnvio, string NombreTablaBase)
        {
            // Configuration 6312, defaulting to 1, is copied unchanged into the entinfo value of
            // every record.
            string sPorcIva = Motor.LeerConfiguracion(6312, "1");
            // The value is trimmed and upper-cased, so " s " counts as S. Only S is embedded as
            // the literal 'S' and makes RETENCION add the C21 sum to the C09 sum; any other value
            // embeds 'N' and keeps only C09.
            var SumaIrBono_SumaIrDtoSalud = Motor.LeerConfiguracion(6352, "N").Trim().ToUpper(); //S suma, N no suma
            // Holds every record in memory, because both the XML chunks and the CSV are written
            // from it after the reader closes.
            List<Rentra> rlist = new List<Rentra>();
            // The using block disposes the command once all rows have been read; the reader gets
            // its own using further down.
            using (dcDetalle = Motor.CrearCommand(cnBD))
            { 
                // Each Cnn column of PIVCONCEPTO_TCL is a multiplier on L.VALOR, so a liquidation
                // row adds to a total only where its concept's column is non-zero. For example,
                // C01=1 with VALOR 1000 adds 1000 to SALARIOS. TOTALING adds the listed sums,
                // including C02, which has no column of its own. Document type and country codes
                // are mapped through ALIASNUMERO_FRTH lists. CODMUNICIPIO is a SubStr of the
                // residence city code with length argument 3, starting at 2 when the code text has
                // four characters and at 3 otherwise.
                dcDetalle.CommandText = @"SELECT 
                                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('TIPODOCFRTO2276',E.CODTIPODOCUMENTO) CODTIPODOCUMENTO,
                                                TD.TIPODOCUMENTO,
		                                        E.CODEMPLEADO, 
		                                        E.NUMDOCUMENTO,
		                                        E.APELLIDO1,
                                                E.APELLIDO2,
                                                E.NOMBRE1,
                                                E.NOMBRE2,
		                                        PJ.PERSONAJURIDICA,
		                                        E.DIRECCION,
		                                        PJ.TELEFONO,
		                                        PJ.NITPERSONAJURIDICA,
                                                PJ.DIGITOVERIFICACION,
                                                C.CODDEPARTAMENTO CODDEPARTAMENTO,
                                                C.CODCIUDAD CODCIUDAD,
                                                case when " + Motor.Sql.Length1(Motor.Sql.ConvChar("E.CODCIUDADRESIDENCIA")) + @"  = 4 then " + Motor.Sql.SubStr(Motor.Sql.ConvChar("E.CODCIUDADRESIDENCIA"), 2, "3") + @" else " + Motor.Sql.SubStr(Motor.Sql.ConvChar("E.CODCIUDADRESIDENCIA"), 3, "3") + @" end  CODMUNICIPIO,
                                                C.CIUDAD,
                                                DP.DEPARTAMENTO,
                                                E.DIRECCION,
                                                 " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('PAISFRTO2276',DP.CODPAIS) CODPAIS,
                                                SUM(C01*L.VALOR) SALARIOS, 
                                                SUM(C33*L.VALOR) IRPEME,
                                                SUM(C18*l.Valor) IRBONO,
                                                SUM(C34*L.VALOR) IREPAUVT,
                                                SUM(C12*L.VALOR) HONORARIOS,
                                                SUM(C13*L.VALOR) SERVICIOS,
                                                SUM(C14*L.VALOR) COMISIONES,
                                                SUM(C15*L.VALOR) PRESTACIONES, 
                                                SUM(C16*L.VALOR) VIATICOS,     
                                                SUM(C03*L.VALOR) GASTOSREP,
                                                SUM(C17*L.VALOR) ASOCIADOCOOP,
                                                SUM(C35*L.VALOR) IRAERCE,   
                                                SUM(C05*L.VALOR) OTROSING,
                                                SUM(C22*L.VALOR) CESANTIAS,                                                 
                                                SUM(C23*L.VALOR) IRCECFC,
                                                SUM(C37*L.VALOR) IRACETC,
                                                SUM(C04*L.VALOR) PENSIONES,                                                
                                                (SUM(C01*L.VALOR) + SUM(C33*l.Valor) + SUM(C34*l.Valor) + SUM(C35*l.Valor) + SUM(C18*l.Valor) + SUM(C12*L.VALOR) + SUM(C13*L.VALOR) + SUM(C14*L.VALOR) + SUM(C15*L.VALOR) + SUM(C16*L.VALOR) + SUM(C03*L.VALOR) + SUM(C17*L.VALOR) + SUM(C05*L.VALOR) + SUM(C02*L.VALOR) +  SUM(C04*L.VALOR) + SUM(C22*l.Valor) + SUM(C23*l.Valor) + SUM(C37*l.Valor)) TOTALING, 
                                                SUM(C10*L.VALOR) APOOBLSAL, 
                                                SUM(C06*L.VALOR) APORTESOBLIRRAIS,   
                                                SUM(C19*l.Valor)IRAVRAIS,
                                                SUM(C07*L.VALOR) APORTESVOL, 
                                                SUM(C11*L.VALOR) APORTESAFC,
                                                SUM(C26*L.VALOR) AVC,
                                                SUM(C08*L.VALOR) RENTAS,
                                                CASE WHEN '" + (SumaIrBono_SumaIrDtoSalud == "S" ? "S" : "N") + @"' = 'S' THEN SUM(C09*L.VALOR) + SUM(C21*L.VALOR) ELSE SUM(C09*L.VALOR) END RETENCION,                                                                         
                                                SUM(C40*L.VALOR) IRIVAMV,
                                                SUM(C41*L.VALOR) IRRTFIVA,
                                                SUM(C27*l.Valor) APOYOEDCUCACION ,
                                                SUM(C24*l.Valor) PALMAYOR41,
                                                SUM(C25*l.Valor) PALHASTA41,
                                                SUM(C42*L.VALOR) IRINLAP,";
                // Adds two correlated subqueries, tdocde and nitde, using provider-specific year
                // extraction and row limiting. Only the Oracle and SQL Server cases are handled.
                // These subqueries insert only the Periodo parameter name through NombreParam; its
                // value is bound later, when CrearParam builds the WHERE clause.
                switch (Motor.Certificado.ProveedorBD)
                {
                    case EnumProveedorBD.OracleClient:
                        // Both subqueries consider the employee's FAMILIAR_TPP rows with
                        // DEPTRIBUTARIO=1 whose dates cover the period. That means one of four
                        // cases: the start year equals the period; both dates are null; the start
                        // year is at or before the period with no end; or the range spans the
                        // period. The first row by descending key wins, where the key is the start
                        // date as a yyyyMMdd number, or CONSECUTIVO when the start is null.
                        // Example: starts 2021-03-01 and 2023-06-15 give keys 20210301 and
                        // 20230615, so the second wins, and a null start with CONSECUTIVO 3 ranks
                        // below both.
                        dcDetalle.CommandText += @"
                                                        (SELECT t.tipodocumento 
                                                        FROM FAMILIAR_TPP FA inner join TIPODOCUMENTO_TPP T ON t.codtipodocumento=fa.codtipodocumento
                                                        WHERE CODEMPLEADO=E.CODEMPLEADO AND FA.DEPTRIBUTARIO=1 
                                                        	AND (
                                                            (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') = " + Motor.NombreParam("Periodo") + @")
                                                            OR (FA.FECHAINIDEPTRIBUTARIO IS NULL AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                            			                    OR (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') <= " + Motor.NombreParam("Periodo") + @" AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                            OR (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') <= " + Motor.NombreParam("Periodo") + @"  AND TO_CHAR(FA.FECHAFINDEPTRIBUTARIO, 'YYYY') >= " + Motor.NombreParam("Periodo") + @" )           
                                                            ) 
                                                        ORDER BY CASE WHEN FA.FECHAINIDEPTRIBUTARIO IS NULL THEN FA.CONSECUTIVO ELSE TO_NUMBER(TO_CHAR(FA.FECHAINIDEPTRIBUTARIO,'YYYYMMDD')) END DESC FETCH FIRST 1 ROWS ONLY) tdocde,
                                                        
                                                        (SELECT NUMDOC FROM FAMILIAR_TPP FA
                                                        WHERE CODEMPLEADO=E.CODEMPLEADO AND DEPTRIBUTARIO=1 
                                                            AND (
                                                            (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') = " + Motor.NombreParam("Periodo") + @")
                                                            OR (FA.FECHAINIDEPTRIBUTARIO IS NULL AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                            			                    OR (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') <= " + Motor.NombreParam("Periodo") + @" AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                            OR (TO_CHAR(FA.FECHAINIDEPTRIBUTARIO, 'YYYY') <= " + Motor.NombreParam("Periodo") + @"  AND TO_CHAR(FA.FECHAFINDEPTRIBUTARIO, 'YYYY') >= " + Motor.NombreParam("Periodo") + @" )   
                                                            ) 
                                                        ORDER BY CASE WHEN FA.FECHAINIDEPTRIBUTARIO IS NULL THEN FA.CONSECUTIVO ELSE TO_NUMBER(TO_CHAR(FA.FECHAINIDEPTRIBUTARIO,'YYYYMMDD')) END DESC FETCH FIRST 1 ROWS ONLY) nitde";
                        break;

                    // SQL Server variant of the same selection. year() extracts the year, TOP 1
                    // keeps one row, and CONVERT with style 112 gives the yyyyMMdd text that is
                    // cast to INT for ordering.
                    case EnumProveedorBD.SqlClient:
                        dcDetalle.CommandText += @"
                                                        (SELECT TOP 1 t.tipodocumento 
                                                        FROM FAMILIAR_TPP FA inner join TIPODOCUMENTO_TPP T ON t.codtipodocumento=fa.codtipodocumento 
                                                        WHERE CODEMPLEADO=E.CODEMPLEADO AND FA.DEPTRIBUTARIO=1  
                                                        AND (
                                                        (year(FA.FECHAINIDEPTRIBUTARIO)  = " + Motor.NombreParam("Periodo") + @")
                                                        OR (FA.FECHAINIDEPTRIBUTARIO IS NULL AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                        OR (year(FA.FECHAINIDEPTRIBUTARIO) <= " + Motor.NombreParam("Periodo") + @" AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                        OR (year(FA.FECHAINIDEPTRIBUTARIO) <= " + Motor.NombreParam("Periodo") + @" AND year(FA.FECHAFINDEPTRIBUTARIO) >= " + Motor.NombreParam("Periodo") + @" )
                                                        )
                                                       ORDER BY CASE WHEN FA.FECHAINIDEPTRIBUTARIO IS NULL THEN FA.CONSECUTIVO ELSE CONVERT(INT, CONVERT(CHAR(8), FA.FECHAINIDEPTRIBUTARIO, 112))  END DESC) tdocde,
                                                       
                                                        (SELECT TOP 1 NUMDOC 
                                                        FROM FAMILIAR_TPP FA
                                                        WHERE CODEMPLEADO=E.CODEMPLEADO AND DEPTRIBUTARIO = 1 
                                                        AND (
                                                        (year(FA.FECHAINIDEPTRIBUTARIO)  = " + Motor.NombreParam("Periodo") + @")
                                                        OR (FA.FECHAINIDEPTRIBUTARIO IS NULL AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                        OR (year(FA.FECHAINIDEPTRIBUTARIO) <= " + Motor.NombreParam("Periodo") + @" AND FA.FECHAFINDEPTRIBUTARIO IS NULL)
                                                        OR (year(FA.FECHAINIDEPTRIBUTARIO) <= " + Motor.NombreParam("Periodo") + @" AND year(FA.FECHAFINDEPTRIBUTARIO) >= " + Motor.NombreParam("Periodo") + @" )
                                                        )
                                                       ORDER BY CASE WHEN FA.FECHAINIDEPTRIBUTARIO IS NULL THEN FA.CONSECUTIVO ELSE CONVERT(INT, CONVERT(CHAR(8), FA.FECHAINIDEPTRIBUTARIO, 112))  END DESC) nitde";
                        break;

                }            

                // Links each employee's contracts to their liquidation rows and concept pivot. The
                // LEFT JOIN maps a cost centre to a legal entity when the cost centre starts with
                // the CODENTRADA of a CIRCENTROCOSTOXPJ entry; with no match, legal entity 1 is
                // used. The derived table VD keeps the contract detail with the latest FECHAINI up
                // to December 31 of the period, among TIPOREG 1 and 2 and process 10 liquidations.
                // Only CERTINGRET concepts count, and only for nominas whose code starts with the
                // period, e.g. 2023 matches 202301.
                dcDetalle.CommandText += @" FROM EMPLEADO_TPP E
		                                        INNER JOIN VINCULACION_TPP V ON E.CODEMPLEADO = V.CODEMPLEADO
		                                        INNER JOIN LIQUIDACION_TCL L ON V.NUMVINCULACION = L.NUMVINCULACION
		                                        INNER JOIN PIVCONCEPTO_TCL PC ON L.CODCONCEPTO = PC.CODCONCEPTO
		                                        LEFT JOIN ALIASNUMERODET_TH AL ON AL.CODALIASNUMERO = 'CIRCENTROCOSTOXPJ' AND L.CODCENTROCOSTO LIKE AL.CODENTRADA " + Motor.Sql.Concat() + @" '%'
		                                        INNER JOIN PERSONAJURIDICA_TPP PJ ON PJ.CODPERSONAJURIDICA = (CASE WHEN AL.CODALIASNUMERO IS NULL THEN 1 ELSE " + Motor.Sql.ConvNumber("AL.CODSALIDA") + @" END)					
		                                        INNER JOIN (
						                                        SELECT V.NUMVINCULACION, VD.CODCENTROCOSTO, VD.CODESQUEMA, VD.CODCIUDADUBICACIONLABORAL
						                                        FROM VINCULACIONDET_TPP VD, VINCULACION_TPP V
						                                        WHERE                                                                 
			                                                        VD.NUMVINCULACION = V.NUMVINCULACION
			                                                    AND VD.FECHAINI IS NOT NULL
						                                        AND VD.TIPOREG  IN (1, 2)
						                                        AND VD.FECHAINI = (
						                                        SELECT MAX(VDE.FECHAINI)
						                                        FROM VINCULACIONDET_TPP VDE, VINCULACION_TPP VI, LIQUIDACION_TCL LT
						                                        WHERE VDE.NUMVINCULACION = VI.NUMVINCULACION
						                                        AND VI.NUMVINCULACION = LT.NUMVINCULACION
						                                        AND VDE.CODEMPLEADO = LT.CODEMPLEADO
						                                        AND VDE.CODESQUEMA = LT.CODESQUEMA
						                                        AND LT.CODPROCESO = 10
						                                        AND VDE.FECHAINI IS NOT NULL
						                                        AND VDE.TIPOREG IN (1,2)
						                                        AND VI.NUMVINCULACION = V.NUMVINCULACION
						                                        AND VDE.FECHAINI <= " + Motor.Sql.Fecha2(((Motor.NombreParam("Periodo") + Motor.Sql.Concat()) + "'/12/31'")) + @"
						                                        )
		                                        ) VD ON VD.NUMVINCULACION = V.NUMVINCULACION				
		                                        INNER JOIN CIUDAD_TH C ON E.CODCIUDADRESIDENCIA = C.CODCIUDAD
                                                INNER JOIN DEPARTAMENTO_TH DP ON DP.CODDEPARTAMENTO = C.CODDEPARTAMENTO
                                                INNER JOIN TIPODOCUMENTO_TPP TD ON TD.CODTIPODOCUMENTO = E.CODTIPODOCUMENTO
                                        WHERE 		                                                 
			                                       PC.PIVCONCEPTOGRUPO = 'CERTINGRET'
		                                        AND L.CODNOMINA LIKE " + Motor.CrearParam(dcDetalle, "Periodo", Periodo) + " " + Motor.Sql.Concat() + @" '%'
GROUP BY  	
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('TIPODOCFRTO2276',E.CODTIPODOCUMENTO),
			                                        E.CODEMPLEADO, 
			                                        E.NUMDOCUMENTO,
			                                        E.APELLIDO1,
			                                        E.APELLIDO2,
			                                        E.NOMBRE1,
			                                        E.NOMBRE2,
                                                    E.CODCIUDADRESIDENCIA,
			                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('CERTINGRETTIPODOC',E.CODTIPODOCUMENTO),
			                                        PJ.PERSONAJURIDICA,
			                                        E.DIRECCION,
			                                        PJ.TELEFONO,
			                                        PJ.NITPERSONAJURIDICA,
			                                        PJ.DIGITOVERIFICACION,
			                                        C.CODCIUDAD,
			                                        C.CIUDAD,
                                                    C.CODDEPARTAMENTO,
                                                    TD.TIPODOCUMENTO,
                                                    DP.DEPARTAMENTO,
                                                    E.DIRECCION,
                                                    " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('PAISFRTO2276',DP.CODPAIS)";
                // Returns one row per distinct set of GROUP BY values, which includes the legal
                // entity, so an employee paid under two legal entities produces two records. A
                // NULL sum turns into an empty string, and Decimal.Parse then throws. That ends
                // Detalle, and the exception reaches the catch in Ejecutar.
                using (drDetalle = dcDetalle.ExecuteReader())
                    while (drDetalle.Read())
                    {                       
                        // Every field is padded to a fixed width. The XML keeps the padding, and
                        // the CSV trims it off again. An empty or NULL CODTIPODOCUMENTO becomes
                        // "0", since DBNull converts to an empty string. Amounts are parsed, then
                        // truncated toward zero, e.g. 1234.99 gives "1234" and -5.7 gives "-5",
                        // then padded to 18. Dpto is padded with zeros to 2 ("5" becomes "05").
                        var rentra = new Rentra
                        {
                            Entinfo = sPorcIva,
                            Tdocb = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODTIPODOCUMENTO")).ToString().Equals(String.Empty) ? "0" : drDetalle.GetValue(drDetalle.GetOrdinal("CODTIPODOCUMENTO")).ToString(), 2, ' '),
                            Nitb = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NUMDOCUMENTO")).ToString(), 20, ' '),
                            Pap = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("APELLIDO1")).ToString().Trim(), 60, ' '),
                            Sap = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("APELLIDO2")).ToString().Trim(), 60, ' '),
                            Pno = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NOMBRE1")).ToString().Trim(), 60, ' '),
                            Ono = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("NOMBRE2")).ToString().Trim(), 60, ' '),                            
                            Dir = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("DIRECCION")).ToString().Trim(), 200, ' '),
                            Dpto = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODDEPARTAMENTO")).ToString().Trim(), 2, '0'),
                            Mun = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODMUNICIPIO")).ToString(), 3, '0'),
                            Pais = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("CODPAIS")).ToString(), 4, ' '),
                            Pasa = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("SALARIOS")).ToString())).ToString(), 18, ' '),                            
                            Paec = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRPEME")).ToString())).ToString(), 18, ' '),                            
                            vaex = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IREPAUVT")).ToString())).ToString(), 18, ' '),
                            Paho = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("HONORARIOS")).ToString())).ToString(), 18, ' '),
                            Pase = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("SERVICIOS")).ToString())).ToString(), 18, ' '),
                            Paco = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("COMISIONES")).ToString())).ToString(), 18, ' '),
                            Papre = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PRESTACIONES")).ToString())).ToString(), 18, ' '),
                            Pavia = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("VIATICOS")).ToString())).ToString(), 18, ' '),
                            Paga = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("GASTOSREP")).ToString())).ToString(), 18, ' '),
                            Patra = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("ASOCIADOCOOP")).ToString())).ToString(), 18, ' '),
                            vapo = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRAERCE")).ToString())).ToString(), 18, ' '),
                            Potro = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("OTROSING")).ToString())).ToString(), 18, ' '),
                            Cein = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("CESANTIAS")).ToString())).ToString(), 18, ' '),
                            ceco = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRCECFC")).ToString())).ToString(), 18, ' '),
                            auce = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRACETC")).ToString())).ToString(), 18, ' '),
                            Peju = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PENSIONES")).ToString())).ToString(), 18, ' '),
                            Tingbtp = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("TOTALING")).ToString())).ToString(), 18, ' '),
                            Apos = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APOOBLSAL")).ToString())).ToString(), 18, ' '),
                            Apof = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESOBLIRRAIS")).ToString())).ToString(), 18, ' '),
                            aprais = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRAVRAIS")).ToString())).ToString(), 18, ' '),
                            Apov = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESVOL")).ToString())).ToString(), 18, ' '),
                            Apafc = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("APORTESAFC")).ToString())).ToString(), 18, ' '),
                            Apavc = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("AVC")).ToString())).ToString(), 18, ' '),
                            Vare = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("RETENCION")).ToString())).ToString(), 18, ' '),
                            ivav = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRIVAMV")).ToString())).ToString(), 18, ' '),
                            rtiva = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRRTFIVA")).ToString())).ToString(), 18, ' '),
                            Pagahuvt = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("PALHASTA41")).ToString())).ToString(), 18, ' '),
                            vilap = Funcion.LPad(Decimal.Truncate(Decimal.Parse(drDetalle.GetValue(drDetalle.GetOrdinal("IRINLAP")).ToString())).ToString(), 18, ' '),
                            tdocde = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("tdocde")).ToString().Trim(), 60, ' '),
                            nitde = Funcion.LPad(drDetalle.GetValue(drDetalle.GetOrdinal("nitde")).ToString().Trim(), 60, ' '),
                            Identfc = Funcion.LPad(" ", 14, ' '),
                            Tdocpcc = Funcion.LPad(" ", 2, ' '),
                            Nitpcc = Funcion.LPad(" ", 20, ' '),
                        };
                        // Records keep the reader's order. The outer query has no ORDER BY, so row
                        // order in both files is whatever the database returns.
                        rlist.Add(rentra);
                    }

           
            }

            // Splits the records into lists of at most 5000. For example, 12,345 records give
            // lists of 5000, 5000 and 2345, which cuenta numbers 1 to 3. With no records the loop
            // does not run and no XML file is produced, but the CSV below is still written with
            // its header line.
            var splittedValues = SplitList(rlist, 5000).ToList();
            int cuenta = 0;
            foreach (var sublist in splittedValues)
            {
                cuenta++;

                // Header for each chunk: year padded to 4, concept to 2 zeros, format 02276,
                // version 04, and send number to 8 zeros (1 becomes 00000001). The dates are the
                // first and last day of the period year, e.g. 2023-01-01 and 2023-12-31; a
                // non-numeric period makes Convert.ToInt32 throw. CantReg counts only this chunk's
                // records.
                var emp = new Cab
                {
                    Ano = Funcion.LPad(Periodo, 4, ' '),
                    CodCpt = Funcion.LPad(Concepto, 2, '0'),
                    Formato = Funcion.LPad("2276", 5, '0'),
                    Version = Funcion.LPad("4", 2, '0'),
                    NumEnvio = Funcion.LPad(NumeroEnvio.ToString(), 8, '0'),
                    FecEnvio = FechaEnvio,                   
                    FecInicial = new DateTime(Convert.ToInt32(Periodo), 01, 01).ToString("yyyy-MM-dd"),
                    FecFinal = new DateTime(Convert.ToInt32(Periodo), 12, 31).ToString("yyyy-MM-dd"),
                    ValorTotal = string.Format("{0}", (long)sublist.Sum(y => Convert.ToDecimal(y.Tdocb))),
                    CantReg = sublist.Count.ToString(),
                };

                // Wraps the header and this chunk's records. NoNamespaceSchemaLocation and Xsi are
                // left null, and XmlSerializer writes no attribute for a null string.
                var mas_output = new Mas
                {
                    Cab = emp,
                    Rentra = sublist,
                };

                // The serializer is built for each chunk from the Mas type. Every Rentra property
                // becomes an attribute, and the padding is kept.
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(mas_output.GetType());
                string xml = string.Empty;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Serializes into memory and rewinds to position 0 so the reader sees the
                    // whole document, then reads it back as one string.
                    xmlSerializer.Serialize(memoryStream, mas_output);
                    memoryStream.Position = 0;
                    xml = new StreamReader(memoryStream).ReadToEnd();
                }
                // A fresh writer for each chunk. Every chunk's file uses the same base name, with
                // the send number padded to eight digits.
                prcHerramientas = new HerramientasReportes(Motor);
                prcHerramientas.inicializarGeneracionArchivo("Dmuisca_" + Funcion.LPad(Concepto, 2, '0') + "0227604" + Periodo + Funcion.LPad(NumeroEnvio.ToString(), 8, '0'), NombreTablaBase, bArchivoBase, System.Text.Encoding.UTF8);


                //Write XML file
                sbLinea.Append(xml);
                // The entire XML document goes out as one line, with the same true and false flags
                // the CSV lines use.
                prcHerramientas.EscribirLinea(sbLinea, true, false);
                // Empties the shared buffer so the next chunk, or the CSV header, starts clean.
                sbLinea.Clear();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // The file is finished here, before the request is updated and the file inserted
                // below.
                prcHerramientas.TerminarGeneracionArchivo();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                // Stores the padded file name on the request.
                bdPeticion.ActualizarPeticion(CodPeticion, "Dmuisca_" + Funcion.LPad(Concepto, 2, '0') + "0227604" + Periodo + Funcion.LPad(NumeroEnvio.ToString(), 8, '0'));
                // Inserts the finished file as type xml, tagged with the chunk number as text
                // ("1", "2" and so on) and BASE1.
                prcHerramientas.InsertarArchivoPlanoTipoArchivo(false, CodPeticion, "xml", cuenta.ToString(), "BASE1");
                // Each chunk ends by marking the request Terminado. The next chunk's messages set
                // it back to in process.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }

            //Write CSV file
            prcHerramientas = new HerramientasReportes(Motor);
            // A separate writer for the CSV, under the same base name as the XML chunks.
            prcHerramientas.inicializarGeneracionArchivo("Dmuisca_" + Funcion.LPad(Concepto, 2, '0') + "0227604" + Periodo + Funcion.LPad(NumeroEnvio.ToString(), 8, '0'), NombreTablaBase, bArchivoBase, System.Text.Encoding.UTF8);

            //Write Header
            sbLinea.Clear();
            // Header columns use the XML attribute names, in the same order as the values written
            // below; there are 44 in all. rfiva is the attribute name of the rtiva property. A new
            // column must be added at the same position in both lists.
            sbLinea.Append("entinfo" + sSeparador);
            sbLinea.Append("tdocb" + sSeparador);
            sbLinea.Append("nitb" + sSeparador);
            sbLinea.Append("pap" + sSeparador);
            sbLinea.Append("sap" + sSeparador);
            sbLinea.Append("pno" + sSeparador);
            sbLinea.Append("ono" + sSeparador);
            sbLinea.Append("dir" + sSeparador);
            sbLinea.Append("dpto" + sSeparador);
            sbLinea.Append("mun" + sSeparador);
            sbLinea.Append("pais" + sSeparador);

            sbLinea.Append("pasa" + sSeparador);
            sbLinea.Append("paec" + sSeparador);
            sbLinea.Append("vaex" + sSeparador);
            sbLinea.Append("paho" + sSeparador);
            sbLinea.Append("pase" + sSeparador);
            sbLinea.Append("paco" + sSeparador);
            sbLinea.Append("papre" + sSeparador);
            sbLinea.Append("pavia" + sSeparador);
            sbLinea.Append("paga" + sSeparador);
            sbLinea.Append("patra" + sSeparador);

            sbLinea.Append("vapo" + sSeparador);
            sbLinea.Append("potro" + sSeparador);
            sbLinea.Append("cein" + sSeparador);
            sbLinea.Append("ceco" + sSeparador);
            sbLinea.Append("auce" + sSeparador);
            sbLinea.Append("peju" + sSeparador);
            sbLinea.Append("tingbtp" + sSeparador);
            sbLinea.Append("apos" + sSeparador);
            sbLinea.Append("apof" + sSeparador);
            sbLinea.Append("aprais" + sSeparador);

            sbLinea.Append("apov" + sSeparador);
            sbLinea.Append("apafc" + sSeparador);
            sbLinea.Append("apavc" + sSeparador);
            sbLinea.Append("vare" + sSeparador);
            sbLinea.Append("ivav" + sSeparador);
            sbLinea.Append("rfiva" + sSeparador);
            sbLinea.Append("pagahuvt" + sSeparador);
            sbLinea.Append("vilap" + sSeparador);
            sbLinea.Append("tdocde" + sSeparador);
            sbLinea.Append("nitde" + sSeparador);

            sbLinea.Append("identfc" + sSeparador);
            sbLinea.Append("tdocpcc" + sSeparador);
            sbLinea.Append("nitpcc" + sSeparador);

            // Writes the header before any record, with the same flags the data lines use.
            prcHerramientas.EscribirLinea(sbLinea, true, false);
            //Write lines
            foreach (var line in rlist)
            {
                sbLinea.Clear();
                // Trim removes the fixed-width padding that the XML keeps, so "   1234" becomes
                // 1234. The blank Identfc, Tdocpcc and Nitpcc values become empty fields.
                sbLinea.Append(line.Entinfo.Trim() + sSeparador);
                sbLinea.Append(line.Tdocb.Trim() + sSeparador);
                sbLinea.Append(line.Nitb.Trim() + sSeparador);
                sbLinea.Append(line.Pap.Trim() + sSeparador);
                sbLinea.Append(line.Sap.Trim() + sSeparador);
                sbLinea.Append(line.Pno.Trim() + sSeparador);
                sbLinea.Append(line.Ono.Trim() + sSeparador);

                sbLinea.Append(line.Dir.Trim() + sSeparador);
                // Trim removes only whitespace, so Dpto and Mun keep their leading zeros: 05 and
                // 001 stay as they are.
                sbLinea.Append(line.Dpto.Trim() + sSeparador);
                sbLinea.Append(line.Mun.Trim() + sSeparador);
                sbLinea.Append(line.Pais.Trim() + sSeparador);

                sbLinea.Append(line.Pasa.Trim() + sSeparador);
                sbLinea.Append(line.Paec.Trim() + sSeparador);
                sbLinea.Append(line.vaex.Trim() + sSeparador);
                sbLinea.Append(line.Paho.Trim() + sSeparador);
                sbLinea.Append(line.Pase.Trim() + sSeparador);
                sbLinea.Append(line.Paco.Trim() + sSeparador);
                sbLinea.Append(line.Papre.Trim() + sSeparador);
                sbLinea.Append(line.Pavia.Trim() + sSeparador);

                sbLinea.Append(line.Paga.Trim() + sSeparador);
                sbLinea.Append(line.Patra.Trim() + sSeparador);

                sbLinea.Append(line.vapo.Trim() + sSeparador);
                sbLinea.Append(line.Potro.Trim() + sSeparador);
                sbLinea.Append(line.Cein.Trim() + sSeparador);
                sbLinea.Append(line.ceco.Trim() + sSeparador);
                sbLinea.Append(line.auce.Trim() + sSeparador);
                sbLinea.Append(line.Peju.Trim() + sSeparador);
                sbLinea.Append(line.Tingbtp.Trim() + sSeparador);

                sbLinea.Append(line.Apos.Trim() + sSeparador);
                sbLinea.Append(line.Apof.Trim() + sSeparador);
                sbLinea.Append(line.aprais.Trim() + sSeparador);

                sbLinea.Append(line.Apov.Trim() + sSeparador);
                sbLinea.Append(line.Apafc.Trim() + sSeparador);
                sbLinea.Append(line.Apavc.Trim() + sSeparador);
                sbLinea.Append(line.Vare.Trim() + sSeparador);
                sbLinea.Append(line.ivav.Trim() + sSeparador);
                sbLinea.Append(line.rtiva.Trim() + sSeparador);
                sbLinea.Append(line.Pagahuvt.Trim() + sSeparador);

                sbLinea.Append(line.vilap.Trim() + sSeparador);
                sbLinea.Append(line.tdocde.Trim() + sSeparador);
                sbLinea.Append(line.nitde.Trim() + sSeparador);

                sbLinea.Append(line.Identfc.Trim() + sSeparador);
                sbLinea.Append(line.Tdocpcc.Trim() + sSeparador);
                sbLinea.Append(line.Nitpcc.Trim() + sSeparador);

                // Each record becomes one line. The buffer was cleared at the top of the
                // iteration, so lines do not accumulate.
                prcHerramientas.EscribirLinea(sbLinea, true, false);
            }

            // The CSV is finished once, after every record, and then inserted with type CSV.
            prcHerramientas.TerminarGeneracionArchivo();
            prcHerramientas.InsertarArchivoPlano(false, CodPeticion, "CSV", null);
            // Final state written by Detalle. Ejecutar's finally writes Terminado again
            // afterwards.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");            
        }

        /// <summary>
        /// Yields consecutive slices of at most nSize items, in order. For example, 7 items with
        /// nSize 3 give slices of 3, 3 and 1, starting at 0, 3 and 6. GetRange returns shallow
        /// copies, so slices share element objects with the source list. Slices are produced lazily
        /// as the caller enumerates, and an empty list yields nothing. nSize must be positive: with
        /// 0, i never advances.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> locations, int nSize = 30)
        {
            for (int i = 0; i < locations.Count; i += nSize)
            {
                // Math.Min trims the last slice to the items that remain: for 7 items at i=6 it
                // takes 1.
                yield return locations.GetRange(i, Math.Min(nSize, locations.Count - i));
            }
        }

        #region Modelo Formato 2276

        /// <summary>
        /// Header element of each XML chunk. Its properties serialize as child elements in
        /// declaration order, all as preformatted strings. The XmlRoot name applies only when Cab
        /// is serialized on its own; inside Mas, the XmlElement name on the property is used.
        /// </summary>
        [XmlRoot(ElementName = "Cab")]
        public class Cab
        {

            [XmlElement(ElementName = "Ano")]
            public string Ano { get; set; }

            [XmlElement(ElementName = "CodCpt")]
            public string CodCpt { get; set; }

            [XmlElement(ElementName = "Formato")]
            public string Formato { get; set; }

            [XmlElement(ElementName = "Version")]
            public string Version { get; set; }

            [XmlElement(ElementName = "NumEnvio")]
            public string NumEnvio { get; set; }

            [XmlElement(ElementName = "FecEnvio")]
            public string FecEnvio { get; set; }

            [XmlElement(ElementName = "FecInicial")]
            public string FecInicial { get; set; }

            [XmlElement(ElementName = "FecFinal")]
            public string FecFinal { get; set; }

            [XmlElement(ElementName = "ValorTotal")]
            public string ValorTotal { get; set; }

            [XmlElement(ElementName = "CantReg")]
            public string CantReg { get; set; }
        }

        /// <summary>
        /// One record per result row, serialized as attributes of a rentra element, so values keep
        /// the padding Detalle applied. Output names come from the attributes, not the property
        /// names, which differ in case and, for rtiva, in spelling.
        /// </summary>
        [XmlRoot(ElementName = "rentra")]
        public class Rentra
        {

            [XmlAttribute(AttributeName = "entinfo")]
            public string Entinfo { get; set; }

            [XmlAttribute(AttributeName = "tdocb")]
            public string Tdocb { get; set; }

            [XmlAttribute(AttributeName = "nitb")]
            public string Nitb { get; set; }

            [XmlAttribute(AttributeName = "pap")]
            public string Pap { get; set; }

            [XmlAttribute(AttributeName = "sap")]
            public string Sap { get; set; }

            [XmlAttribute(AttributeName = "pno")]
            public string Pno { get; set; }

            [XmlAttribute(AttributeName = "ono")]
            public string Ono { get; set; }
            [XmlAttribute(AttributeName = "dir")]
            public string Dir { get; set; }
            [XmlAttribute(AttributeName = "dpto")]
            public string Dpto { get; set; }
            [XmlAttribute(AttributeName = "mun")]
            public string Mun { get; set; }
            [XmlAttribute(AttributeName = "pais")]
            public string Pais { get; set; }

            [XmlAttribute(AttributeName = "pasa")]
            public string Pasa { get; set; }
            [XmlAttribute(AttributeName = "paec")]
            public string Paec { get; set; }
            [XmlAttribute(AttributeName = "pabop")]
            public string pabop { get; set; }
            [XmlAttribute(AttributeName = "vaex")]
            public string vaex { get; set; }
            [XmlAttribute(AttributeName = "paho")]
            public string Paho { get; set; }
            [XmlAttribute(AttributeName = "pase")]
            public string Pase { get; set; }
            [XmlAttribute(AttributeName = "paco")]
            public string Paco { get; set; }
            [XmlAttribute(AttributeName = "papre")]
            public string Papre { get; set; }
            [XmlAttribute(AttributeName = "pavia")]
            public string Pavia { get; set; }
            [XmlAttribute(AttributeName = "paga")]
            public string Paga { get; set; }

            [XmlAttribute(AttributeName = "patra")]
            public string Patra { get; set; }
            [XmlAttribute(AttributeName = "vapo")]
            public string vapo { get; set; }
            [XmlAttribute(AttributeName = "potro")]
            public string Potro { get; set; }
            [XmlAttribute(AttributeName = "cein")]
            public string Cein { get; set; }
            [XmlAttribute(AttributeName = "ceco")]
            public string ceco { get; set; }
            [XmlAttribute(AttributeName = "auce")]
            public string auce { get; set; }
            [XmlAttribute(AttributeName = "peju")]
            public string Peju { get; set; }
            [XmlAttribute(AttributeName = "tingbtp")]
            public string Tingbtp { get; set; }
            [XmlAttribute(AttributeName = "apos")]
            public string Apos { get; set; }
            [XmlAttribute(AttributeName = "apof")]
            public string Apof { get; set; }
            [XmlAttribute(AttributeName = "aprais")]
            public string aprais { get; set; }

            [XmlAttribute(AttributeName = "apov")]
            public string Apov { get; set; }
            [XmlAttribute(AttributeName = "apafc")]
            public string Apafc { get; set; }
            [XmlAttribute(AttributeName = "apavc")]
            public string Apavc { get; set; }
            [XmlAttribute(AttributeName = "vare")]
            public string Vare { get; set; }
            [XmlAttribute(AttributeName = "ivav")]
            public string ivav { get; set; }
            /// <summary>
            /// The property is rtiva, but the attribute and the CSV header are both rfiva.
            /// </summary>
            [XmlAttribute(AttributeName = "rfiva")]
            public string rtiva { get; set; }
            [XmlAttribute(AttributeName = "pagahuvt")]
            public string Pagahuvt { get; set; }
            [XmlAttribute(AttributeName = "vilap")]
            public string vilap { get; set; }
            [XmlAttribute(AttributeName = "tdocde")]
            public string tdocde { get; set; }
            [XmlAttribute(AttributeName = "nitde")]
            public string nitde { get; set; }
            [XmlAttribute(AttributeName = "identfc")]
            public string Identfc { get; set; }
            [XmlAttribute(AttributeName = "tdocpcc")]
            public string Tdocpcc { get; set; }
            [XmlAttribute(AttributeName = "nitpcc")]
            public string Nitpcc { get; set; }
        }

        /// <summary>
        /// Document root mas: one Cab element, then one rentra element per record, directly under
        /// the root with no wrapping list element, because the List property carries XmlElement.
        /// </summary>
        [XmlRoot(ElementName = "mas")]
        public class Mas
        {

            [XmlElement(ElementName = "Cab")]
            public Cab Cab { get; set; }

            [XmlElement(ElementName = "rentra")]
            public List<Rentra> Rentra { get; set; }


            /// <summary>
            /// Schema-location attribute in the XML Schema instance namespace. When it is set, it
            /// serializes as an attribute in that namespace on the root.
            /// </summary>
            [XmlAttribute(AttributeName = "noNamespaceSchemaLocation", Namespace = "http://www.w3.org/2001/XMLSchema-instance")]
            public string NoNamespaceSchemaLocation { get; set; }

            [XmlAttribute(AttributeName = "xsi", Namespace = "http://www.w3.org/2000/xmlns/")]
            public string Xsi { get; set; }
        }



        #endregion



    }

}
