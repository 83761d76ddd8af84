/*
 * Builds a semicolon-separated flat text file of accounting lines from payroll liquidation data,
 * and tracks the progress of a report request while doing so. Inicializar stores the request XML
 * and marks the request as in process. Ejecutar then reads six positional parameters from that
 * XML, opens a connection, prepares the file through HerramientasReportes and calls Detalle.
 * Detalle picks one of three grouped SQL queries by report type and writes one padded line per
 * result row. For report type 1, EscribirNeto runs before each detail line and once after the last
 * one, keeps per-document totals in shared fields and inserts a NETO line whenever the document
 * number changes. The file is finished and attached only when at least one row was read, and the
 * request always ends in the Terminado or Error state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Interface contable 
    /// </summary>
    public class InterfazContableSAPV2 : BaseBD, IArchivosPLanos
    {

        #region Declaraciones

        private string sNombreClase = "InterfazContableSAPV2";
        private string sModulo = "InterfazContableSAPV2";
        private string sEspacioNombres = "";

        /// <summary>
        /// Starting position handed to Detalle and from there to every EscribirLinea call.
        /// </summary>
        public long Posicion = 0;

        private string sParamXML = "";
       
        /// <summary>
        /// Request identifier set by Inicializar; every state change in this class is recorded
        /// against it, and the finished file is attached to it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, EscribirLinea runs each line through ReemplazarCaracteresEspeciales before
        /// writing it.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed to the file helper both when generation starts and when the finished file is
        /// inserted.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Shared line buffer created in Ejecutar and reused for every detail line and every NETO
        /// line. Each builder step clears it first, and Ejecutar must create it before Detalle or
        /// EscribirNeto use it.
        /// </summary>
        private StringBuilder sbLinea;
        /// <summary>
        /// Field delimiter appended after every column, including the last one, so each written
        /// line ends with the separator.
        /// </summary>
        public string sSeparador = ";";
        /// <summary>
        /// Records the request states: Proceso at the start and at each progress step, then
        /// Terminado or Error at the end.
        /// </summary>
        private PeticionBD bdPeticion;
        private EVROLIN.HG.Comun.PeticionReporte oPeticionReporte;
        /// <summary>
        /// Count of detail rows read so far. Detalle increments it only after EscribirNeto has run
        /// for the row, which lets EscribirNeto treat zero as the first row. It also paces the
        /// progress messages, and Ejecutar uses it to decide whether the file is finished and
        /// attached.
        /// </summary>
        decimal dFila = 0;

        /// <summary>
        /// File helper that starts, writes, finishes and attaches the flat file. EspaciosReservados
        /// also uses it to overwrite text at guide positions.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Connection, commands and readers are held in fields because Detalle and EscribirNeto
        /// share them: the NETO lines pass drDetalle, the reader opened in Detalle, to
        /// EscribirLinea.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;

        /// <summary>
        /// Funcion supplies the RPad call used to size every column of every line.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Group keys for the type 1 net totals. Both hold the NUMDOCUMENTO value (Posicion17), not
        /// another column. sCodEmpleadoAnterior is the key of the group being totalled;
        /// sCodEmpleado is the key of the row just read.
        /// </summary>
        private string sCodEmpleadoAnterior = string.Empty;
        private string sCodEmpleado = string.Empty;
        private string sTipoConcepto = string.Empty;
        private string sTipoConceptoAnterior = string.Empty;

        public string[] lineaAnterior = new string[19];

        #region Variable Detalle 

        /// <summary>
        /// Values of the current result row, in output column order. Column 1 is configuration 6204
        /// with default "1", column 2 is the running line counter and column 12 is the sRef1
        /// parameter. The remaining columns are result columns 0 to 13 in turn. EscribirNeto reads
        /// these values to build the totals and the closing NETO line.
        /// </summary>
        private string Posicion1;
        private string Posicion2;
        private string Posicion3;
        private string Posicion4;
        private string Posicion5;
        private string Posicion6;
        private string Posicion7;
        private string Posicion8;
        private string Posicion9;
        private string Posicion10;
        private string Posicion11;
        private string Posicion12;
        private string Posicion13;
        private string Posicion14;
        private string Posicion15;
        private string Posicion16;
        private string Posicion17;
        #endregion

        #region Variable Reserva

        /// <summary>
        /// Copy of the Posicion values of the latest row in the group being totalled. It is used to
        /// write that group's NETO line once a row with a different document number arrives.
        /// Columns 5 to 7 are never copied, because a NETO line puts a blank, the net amount and
        /// the word NETO there. temp17 also serves as the key of the copied row.
        /// </summary>
        private string temp1;
        private string temp2;
        private string temp3;
        private string temp4;
        private string temp5;
        private string temp6;
        private string temp7;
        private string temp8;
        private string temp9;
        private string temp10;
        private string temp11;
        private string temp12;
        private string temp13;
        private string temp14;
        private string temp15;
        private string temp16;
        private string temp17 = string.Empty;
        #endregion


        /// <summary>
        /// Running sum of the debit column (Posicion5) for the current document group; the NETO
        /// line shows this value minus iNetoDeduccion.
        /// </summary>
        private decimal iNetoIngresos;
        /// <summary>
        /// Running sum of the credit column (Posicion6) for the current document group.
        /// </summary>
        private decimal iNetoDeduccion;

        #endregion

        /// <summary>
        /// Builds the helpers on the database engine passed to the base class. Inicializar must
        /// still be called before Ejecutar, because the parameters and the request code come from
        /// there.
        /// </summary>
        public InterfazContableSAPV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Stores the request data that Ejecutar and ResultadoParametro read later. Ejecutar
        /// depends on ParamXML being set here: with the initial empty string, LoadXml throws before
        /// any work starts.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion,bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD made in the constructor with a new one on the same engine,
            // just before the first state change.
            bdPeticion = new PeticionBD(Motor);            
            // Marks the request as in process before any parameter is parsed or any data is read.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param at zero-based position iIndex under
        /// PeticionReporte/Params. The whole XML is parsed again on every call. A TipoDato of "F"
        /// yields a DateTime; any other type yields the raw Valor text. An index past the last
        /// Param makes the list indexer return null, and the following SelectSingleNode then throws
        /// NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is used. If the document has none, the
            // indexer returns null and the next line throws.
            XmlNode xnPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnParametro = xnPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or decimal.Parse throws for every parameter. The
            // returned value does not include it.
            iCod = decimal.Parse(xnParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = xnParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // The comparison is exact and case-sensitive, so "f" takes the text branch. ParseExact
            // with a null provider uses the current culture, where "/" in the pattern stands for
            // that culture's date separator.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xnParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xnParametro.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }

        /// <summary>
        /// Ejecuta la interface contable SAP V2
        /// </summary>
        public void Ejecutar(object o)
        {
            // The object argument is not read. This overload only gives the run a one-argument
            // signature, like the one thread and thread-pool callbacks take, and delegates to
            // Ejecutar().
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole export. It reads the parameters, opens the connection, starts the file,
        /// fills it through Detalle, then finishes and attaches the file and sets the final request
        /// state. Ejecutar always leaves the request in Terminado or Error, unless parameter
        /// parsing fails first.
        /// </summary>
        public void Ejecutar()
        {
            string sComando = "InterfazContableSAPV2";
            string sDetalle = "InterfazContableSAPV2";
            
            // Parameters are read by position, so the request XML must list them in this order:
            // initial and final payroll code, scheme group, origin group, report type, reference
            // text. These reads sit outside the try block, so a missing or non-numeric value
            // throws to the caller without setting the request to Error.
            decimal iLiquidacionInicial = decimal.Parse(ResultadoParametro(0).ToString());
            decimal iLiquidacionFinal = decimal.Parse(ResultadoParametro(1).ToString());
            decimal iCodEsquema = decimal.Parse(ResultadoParametro(2).ToString());
            decimal iCodProcedencia = decimal.Parse(ResultadoParametro(3).ToString());
            decimal iTipoReporte = decimal.Parse(ResultadoParametro(4).ToString());
            // sRef1 is written unchanged into column 12 of every line, detail and NETO alike.
            string sRef1 = ResultadoParametro(5).ToString();           

            // The using block disposes the connection at its end; the finally inside closes it
            // first if it is still open.
            using (cnBD = Motor.CrearConnection())
            {
                 
                //Se establece un comando para generar el archivo.
                prcHerramientas.inicializarGeneracionArchivo(sComando, sDetalle, bArchivoBase);

                //Se establece el String Builder.
                sbLinea = new StringBuilder();

                // Any exception from Detalle lands in the catch and ends the request in the Error
                // state with the exception text. This includes SQL failures and amount parsing in
                // EscribirNeto.
                try
                {
                    //Abrimos la conexión.
                    cnBD.Open();

                    //Ejecutamos el detalle
                    Detalle(cnBD, Posicion, iLiquidacionInicial, iLiquidacionFinal, iCodEsquema, iCodProcedencia,iTipoReporte,  sRef1,  sSeparador);

                    //Terminamos la generación del archivo
                    if (dFila > 0)
                    {
                        // Reached only when Detalle read at least one row. With zero rows no file
                        // is finished or attached, yet the request is still marked Terminado
                        // below.
                        prcHerramientas.TerminarGeneracionArchivo();
                        //Se inserta el archivo generado en la cuenta.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }
                    
                    //Se cambia el estado de la petición.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception e)
                {
                    // The error goes to the shared handler first, then onto the request, so the
                    // caller sees the failure in the request state rather than as a thrown
                    // exception.
                    UtilHG.EventoCatch(e);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
                }
                finally
                {
                    //Cerramos la conexión.
                    if (cnBD.State == ConnectionState.Open)
                        cnBD.Close();
                }
                
            }
        }
        #region Funciones

        /// <summary>
        /// Recibe la línea y la grab en el documento con un paso de línea 
        /// Parámetro1: StringBuilder sbLinea
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            // The helper's result replaces only the local sbLinea reference; the field of the same
            // name keeps pointing at the original builder.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            // The reader is handed to GenerarNodoGuia before the line is written. Detalle passes
            // its open detail reader for both detail lines and NETO lines.
            prcHerramientas.GenerarNodoGuia(dr);
            // Detalle always calls with SaltoLineaFinal true and LLenarReserva false, so every
            // line ends with a line break.
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        /// <summary>
        /// Recibe el número de la opción que se necesita para proceder
        /// Parámetro 1: Número de la opcion
        /// Parámetro 2: id que es pocicion en el guía
        /// Parámetro 3: Cadena que número que ira en el archivo plano
        /// Parámetro 4: El ancho para rellenar
        /// </summary>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            // Overwrites the text at guide position id with a zero-padded value exactly Posicion
            // characters wide. Any option other than 1 or 2 does nothing.
            switch (opcion)
            {
                case 1:
                    // Option 1: Cadena must parse as a decimal. Its fraction is dropped, the
                    // integer is left-padded with zeros to Posicion characters and, if longer, cut
                    // to its first Posicion characters. With width 6, "1234.99" gives "001234" and
                    // "12345678" gives "123456".
                    prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;

                case 2:
                    // Option 2 pads the text as given, without parsing it. With width 5, "42"
                    // becomes "00042"; a longer text keeps only its first five characters.
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;

            }
        }
        #endregion

        #region Detalle

        /// <summary>
        /// Picks the query for iTipoReporte, binds the four filter values and streams the grouped
        /// rows into the file. Each row is first copied into the Posicion fields and passed to
        /// EscribirNeto, then written as a detail line of 17 padded columns. After the reader is
        /// exhausted, EscribirNeto runs once more with LineaFinal true. The cnBD and sSeparador
        /// parameters shadow the fields of the same names.
        /// </summary>
        public void Detalle(IDbConnection cnBD, long Posicion, decimal iLiquidacionInicial, decimal iLiquidacionFinal,  decimal iCodEsquema, decimal iCodProcedencia, decimal iTipoReporte, string sRef1, string sSeparador) 
        {
            
            // Zero-based line counter written in column 2. It advances once per detail row only,
            // so a NETO line carries the counter of a detail row.
            Int32 temp = 0;


            #region Concepto

            // All three queries have the same shape. An inner SELECT builds one row per
            // liquidation entry with account, short name, debit and credit text, memo, cost and
            // project codes and third-party data. An outer SELECT groups identical attribute sets
            // and sums debit and credit. The command is disposed at the end of this block.
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                #region Validaciones
                if (iTipoReporte == 1)
                {
                    //==================NORMAL CONTABLE====================
                    dcDetalle.CommandText =
                    #region ==================SQL====================
                    @"  
                                    SELECT 
                                        CODCUENTA, SHORTNAME, SUM(VALORDEBITO), SUM(VALORCREDITO), LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                                    FROM 
                                    (
                                    SELECT
                                        CT.CODCUENTA,
                                       CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',CT.CODCUENTA) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" ELSE
                                                    CT.CODCUENTA
                                    END SHORTNAME,
                                    " +Motor.Sql.TruncNumeric2("CASE 	WHEN L.TIPOCONCEPTO = 'I'  THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+  @" AS VALORDEBITO,	                                
                                    "+Motor.Sql.TruncNumeric2("CASE 	WHEN L.TIPOCONCEPTO = 'D'  THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+ @" AS VALORCREDITO,
                                    C.CONCEPTO LINEMEMO,
                                    CASE
                                        WHEN CC.CODAREA IS NOT NULL THEN
                                             CTC.CODALTERNO
                                        ELSE
                                            ''
                                    END PROFITCODE,
                                    I.VALOR OCRCODE2,
                                    II.VALOR OCRCODE3,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO) IS NOT NULL THEN
                                             " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END PROJECT,
                                    CASE
                                        WHEN L.CODTERCERO IS NOT NULL THEN
                                            'PN'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("T.NIT") +@"
                                        ELSE
                                            'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" 
                                    END U_HBT_TERCERO,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"THEN
                                              " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END U_HBT_IMPUESTO,
                                     " +Motor.Sql.TruncNumeric2(@"CASE
                                            WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"THEN
                                                (
                                                    (SELECT   " + Motor.Sql.ConvChar("SUM(L1.VALOR)")+ @" 
                                                           FROM  LIQUIDACION_TCL L1 
                                                        WHERE
                                                             L1.CODNOMINA = L.CODNOMINA 
                                                            AND L1.CODEMPLEADO = E.CODEMPLEADO
                                                            AND L1.CODCONCEPTO=" +Motor.Sql.Owner()+ @" CONFIGURACION_FRH(6210)
                                                       )
                                                )
                                            ELSE
                                                '0'
                                        END")+  @" U_HBT_BASE,

                                    "+Motor.Sql.TruncNumeric2(@"CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTTARRET', L.CODCONCEPTO)" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                            " +Motor.Sql.ConvChar("L.VALOR")+ @"
                                        ELSE
                                            '0'
                                    END")+  @" U_HBT_TARRET,
                                    E.NUMDOCUMENTO
                                    FROM
                                     LIQUIDACION_TCL L
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                                                        AND V.VINCULACIONDET = L.VINCULACIONDET
                                                                       
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                    INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                    INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND I.CODINFOADICIONALTIPO = 'SAOC2'
                                    LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND II.CODINFOADICIONALTIPO = 'SAOC3'
                                    INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                                                                        AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                    INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA


                                WHERE 
                                1 = 1   
                                AND (L.CTACREDITO IS NOT NULL OR L.CTADEBITO IS NOT NULL)
                                AND L.CODNOMINA BETWEEN  " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String)) + @" AND " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String)) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalle, "ESQUEMA") + @"
                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalle, "PROCEDENCIA") + @" AND L.TIPOCONCEPTO IN( 'I', 'D') " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE CC.CODCENTROCOSTO END = CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE L.CODCENTROCOSTO END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE CC.CODESQUEMA END = CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE L.CODESQUEMA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE CC.CODAREA END = CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE V.CODAREA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? @"ORDER BY L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO" : " ") + @"
                             )H
                            GROUP BY 
                            CODCUENTA, SHORTNAME,  LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                            ORDER BY 
                            NUMDOCUMENTO DESC";
                    #endregion
                }
                // Type 2 covers concept type P and is a UNION of two halves over the same joins.
                // The first half keeps entries whose debit account is the matched account and
                // reports their value as debit. The second half keeps entries whose credit account
                // matches and reports the value as credit. The second half refers to the
                // parameters through NombreParam, so each of the four names is created only once
                // on this command. UNION also removes rows that come out identical in both halves.
                if (iTipoReporte == 2)
                {// Reporte Provision
                    // The final ORDER BY sorts the combined result by document number descending,
                    // then memo text, so debit and credit rows of one document stay together.
                    dcDetalle.CommandText =
                    #region ==================SQL====================
                    @"
                            SELECT 
                                CODCUENTA, SHORTNAME, SUM(VALORDEBITO), SUM(VALORCREDITO), LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                                    FROM 
                                    (
                                    SELECT
                                        CT.CODCUENTA,
                                       CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',CT.CODCUENTA) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" ELSE
                                                    CT.CODCUENTA
                                    END SHORTNAME,
                                   " +Motor.Sql.TruncNumeric2("CASE 	WHEN   L.CTADEBITO IS NOT NULL  THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+  @" AS VALORDEBITO,	                                
                                   "+Motor.Sql.TruncNumeric2("CASE 	WHEN   L.CTACREDITO IS NOT NULL THEN  '0' ELSE '0' END")+  @" AS VALORCREDITO,
                                    C.CONCEPTO LINEMEMO,
                                    CASE
                                        WHEN CC.CODAREA IS NOT NULL THEN
                                             CTC.CODALTERNO
                                        ELSE
                                            ''
                                    END PROFITCODE,
                                    I.VALOR OCRCODE2,
                                    II.VALOR OCRCODE3,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO) IS NOT NULL THEN
                                             " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END PROJECT,
                                    CASE
                                        WHEN L.CODTERCERO IS NOT NULL THEN
                                            'PN'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("T.NIT") +@"
                                        ELSE
                                            'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" 
                                    END U_HBT_TERCERO,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @" THEN
                                              " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END U_HBT_IMPUESTO,
                                     " +Motor.Sql.TruncNumeric2(@"CASE
                                            WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                                (
                                                    (SELECT   " + Motor.Sql.ConvChar("SUM(L1.VALOR)")+ @" 
                                                           FROM  LIQUIDACION_TCL L1 
                                                        WHERE
                                                             L1.CODNOMINA = L.CODNOMINA 
                                                            AND L1.CODEMPLEADO = E.CODEMPLEADO
                                                            AND L1.CODCONCEPTO=" +Motor.Sql.Owner()+ @" CONFIGURACION_FRH(6210)
                                                       )
                                                )
                                            ELSE
                                                '0'
                                        END")+  @" U_HBT_BASE,

                                    "+Motor.Sql.TruncNumeric2(@"CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTTARRET', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                            " +Motor.Sql.ConvChar("L.VALOR")+ @"
                                        ELSE
                                            '0'
                                    END")+  @" U_HBT_TARRET,
                                    E.NUMDOCUMENTO
                                    FROM
                                      LIQUIDACION_TCL L
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                                                        AND V.VINCULACIONDET = L.VINCULACIONDET
                                                                       
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                    INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                    INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND I.CODINFOADICIONALTIPO = 'SAOC2'
                                    LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND II.CODINFOADICIONALTIPO = 'SAOC3'
                                    INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                                                                        AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                    INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA

                                WHERE 
                                1 = 1   
                                AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                AND L.CODNOMINA BETWEEN  " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String)) + @" AND " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String)) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalle, "ESQUEMA") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalle, "PROCEDENCIA") + @"
                                AND L.TIPOCONCEPTO IN('P') 
                               	AND L.CTADEBITO=CT.CODCUENTA" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE CC.CODCENTROCOSTO END = CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE L.CODCENTROCOSTO END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE CC.CODESQUEMA END = CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE L.CODESQUEMA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE CC.CODAREA END = CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE V.CODAREA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? @"ORDER BY L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO" : " ") + @"
                             )D
                            GROUP BY 
                            CODCUENTA, SHORTNAME,  LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                            
                         UNION 
                             
                             SELECT 
                                CODCUENTA, SHORTNAME, SUM(VALORDEBITO), SUM(VALORCREDITO), LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                                    FROM 
                                    (
                                    SELECT
                                        CT.CODCUENTA,
                                       CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',CT.CODCUENTA) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" ELSE
                                                    CT.CODCUENTA
                                    END SHORTNAME,
                                   " +Motor.Sql.TruncNumeric2("CASE 	WHEN   L.CTADEBITO IS NOT NULL  THEN  '0' ELSE '0' END")+  @" AS VALORDEBITO,	                                
                                   "+Motor.Sql.TruncNumeric2("CASE 	WHEN   L.CTACREDITO IS NOT NULL THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+  @" AS VALORCREDITO,
                                    C.CONCEPTO LINEMEMO,
                                    CASE
                                        WHEN CC.CODAREA IS NOT NULL THEN
                                             CTC.CODALTERNO
                                        ELSE
                                            ''
                                    END PROFITCODE,
                                    I.VALOR OCRCODE2,
                                    II.VALOR OCRCODE3,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO) IS NOT NULL THEN
                                             " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END PROJECT,
                                    CASE
                                        WHEN L.CODTERCERO IS NOT NULL THEN
                                            'PN'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("T.NIT") +@"
                                        ELSE
                                            'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" 
                                    END U_HBT_TERCERO,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @" THEN
                                              " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END U_HBT_IMPUESTO,
                                     " +Motor.Sql.TruncNumeric2(@"CASE
                                            WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                                (
                                                    (SELECT   " + Motor.Sql.ConvChar("SUM(L1.VALOR)")+ @" 
                                                           FROM  LIQUIDACION_TCL L1 
                                                        WHERE
                                                             L1.CODNOMINA = L.CODNOMINA 
                                                            AND L1.CODEMPLEADO = E.CODEMPLEADO
                                                            AND L1.CODCONCEPTO=" +Motor.Sql.Owner()+ @" CONFIGURACION_FRH(6210)
                                                       )
                                                )
                                            ELSE
                                                '0'
                                        END")+  @" U_HBT_BASE,

                                    "+Motor.Sql.TruncNumeric2(@"CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTTARRET', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                            " +Motor.Sql.ConvChar("L.VALOR")+ @"
                                        ELSE
                                            '0'
                                    END")+  @" U_HBT_TARRET,
                                    E.NUMDOCUMENTO
                                    FROM
                                      LIQUIDACION_TCL L
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                                                        AND V.VINCULACIONDET = L.VINCULACIONDET
                                                                       
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                    INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                    INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND I.CODINFOADICIONALTIPO = 'SAOC2'
                                    LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND II.CODINFOADICIONALTIPO = 'SAOC3'
                                    INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                                                                        AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                    INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA

                                WHERE 
                                1 = 1   
                                AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                AND L.CODNOMINA BETWEEN  " +Motor.Sql.ConvChar(Motor.NombreParam("CODNOMINAINICIAL")) + @" AND " + Motor.Sql.ConvChar(Motor.NombreParam("CODNOMINAFINAL")) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMA") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("PROCEDENCIA") + @"
                                AND L.TIPOCONCEPTO IN('P') 
                               	and L.CTACREDITO = CT.CODCUENTA" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE CC.CODCENTROCOSTO END = CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE L.CODCENTROCOSTO END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE CC.CODESQUEMA END = CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE L.CODESQUEMA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE CC.CODAREA END = CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE V.CODAREA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? @"ORDER BY L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO" : " ") + @"
                             )C
                            GROUP BY 
                            CODCUENTA, SHORTNAME,  LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO

                            ORDER BY 
                            NUMDOCUMENTO DESC , LINEMEMO";
                    #endregion
                }
                // Type 3 has the same two-half UNION structure as type 2, but selects concept type
                // A. The debit half matches on CTADEBITO and the credit half on CTACREDITO, and
                // each half zeroes the other amount column.
                if (iTipoReporte == 3)
                {// Reporte Anticipo
                    // As in type 2, only the debit half creates the parameters, and the credit
                    // half refers to them by name through NombreParam.
                    dcDetalle.CommandText =
                    #region ==================SQL====================
                    @"
                           SELECT 
                                        CODCUENTA, SHORTNAME, SUM(VALORDEBITO), SUM(VALORCREDITO), LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                                    FROM 
                                    (
                                    SELECT
                                        CT.CODCUENTA,
                                       CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',CT.CODCUENTA) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" ELSE
                                                    CT.CODCUENTA
                                    END SHORTNAME,
                                    " +Motor.Sql.TruncNumeric2("CASE 	WHEN  L.CTADEBITO IS NOT NULL   THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+  @" AS VALORDEBITO,	                                
                                    "+Motor.Sql.TruncNumeric2("CASE 	WHEN  L.CTACREDITO IS NOT NULL  THEN '0' ELSE '0' END")+  @" AS VALORCREDITO,
                                    C.CONCEPTO LINEMEMO,
                                    CASE
                                        WHEN CC.CODAREA IS NOT NULL THEN
                                            CTC.CODALTERNO
                                        ELSE
                                            ''
                                    END PROFITCODE,
                                    I.VALOR OCRCODE2,
                                    II.VALOR OCRCODE3,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO) IS NOT NULL THEN
                                             " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END PROJECT,
                                    CASE
                                        WHEN L.CODTERCERO IS NOT NULL THEN
                                            'PN'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("T.NIT") +@"
                                        ELSE
                                            'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" 
                                    END U_HBT_TERCERO,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                              " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END U_HBT_IMPUESTO,
                                    " +Motor.Sql.TruncNumeric2(@"CASE
                                            WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                                (
                                                    (SELECT   " + Motor.Sql.ConvChar("SUM(L1.VALOR)")+ @" 
                                                           FROM  LIQUIDACION_TCL L1 
                                                        WHERE
                                                             L1.CODNOMINA = L.CODNOMINA 
                                                            AND L1.CODEMPLEADO = E.CODEMPLEADO
                                                            AND L1.CODCONCEPTO=" +Motor.Sql.Owner()+ @" CONFIGURACION_FRH(6210)
                                                       )
                                                )
                                            ELSE
                                                ''
                                        END ")+  @" U_HBT_BASE,
                                    "+Motor.Sql.TruncNumeric2(@"CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTTARRET', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                            " +Motor.Sql.ConvChar("L.VALOR")+ @"
                                        ELSE
                                            '0'
                                    END ")+  @" U_HBT_TARRET,
               	                    E.NUMDOCUMENTO
                                    FROM 
                                        LIQUIDACION_TCL L
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                                                        AND V.VINCULACIONDET = L.VINCULACIONDET
                                                                       
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                    INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                    INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND I.CODINFOADICIONALTIPO = 'SAOC2'
                                    LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND II.CODINFOADICIONALTIPO = 'SAOC3'
                                    INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                                                                        AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                    INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA
                                WHERE 
                                1 = 1   
                               AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                AND L.CODNOMINA BETWEEN  " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String)) + @" AND " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String)) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(dcDetalle, "ESQUEMA") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dcDetalle, "PROCEDENCIA") + @" AND L.TIPOCONCEPTO IN('A')
                                AND L.CTADEBITO=CT.CODCUENTA " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE CC.CODCENTROCOSTO END = CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE L.CODCENTROCOSTO END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE CC.CODESQUEMA END = CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE L.CODESQUEMA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE CC.CODAREA END = CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE V.CODAREA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? @"ORDER BY L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO" : " ") + @"
                             )D
                            GROUP BY 
                            CODCUENTA, SHORTNAME,  LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO

                          UNION 
                                             SELECT 
                                        CODCUENTA, SHORTNAME, SUM(VALORDEBITO), SUM(VALORCREDITO), LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO
                                    FROM 
                                    (
                                    SELECT
                                        CT.CODCUENTA,
                                       CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',CT.CODCUENTA) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPCUENTAASOCIADAS2',L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN  'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" ELSE
                                                    CT.CODCUENTA
                                    END SHORTNAME,
                                    " +Motor.Sql.TruncNumeric2("CASE 	WHEN  L.CTADEBITO IS NOT NULL   THEN '0' ELSE '0' END")+  @" AS VALORDEBITO,	                                
                                    "+Motor.Sql.TruncNumeric2("CASE 	WHEN  L.CTACREDITO IS NOT NULL  THEN " + Motor.Sql.ConvChar("L.VALOR") + " ELSE '0' END")+  @" AS VALORCREDITO,
                                    C.CONCEPTO LINEMEMO,
                                    CASE
                                        WHEN CC.CODAREA IS NOT NULL THEN
                                            CTC.CODALTERNO
                                        ELSE
                                            ''
                                    END PROFITCODE,
                                    I.VALOR OCRCODE2,
                                    II.VALOR OCRCODE3,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO) IS NOT NULL THEN
                                             " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPPROJEC2', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END PROJECT,
                                    CASE
                                        WHEN L.CODTERCERO IS NOT NULL THEN
                                            'PN'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("T.NIT") +@"
                                        ELSE
                                            'E'" +Motor.Sql.Concat()+ Motor.Sql.ConvChar("E.NUMDOCUMENTO") +@" 
                                    END U_HBT_TERCERO,
                                    CASE
                                        WHEN  " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                              " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO)
                                        ELSE
                                            ''
                                    END U_HBT_IMPUESTO,
                                    " +Motor.Sql.TruncNumeric2(@"CASE
                                            WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTIMPUESTO', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                                (
                                                    (SELECT   " + Motor.Sql.ConvChar("SUM(L1.VALOR)")+ @" 
                                                           FROM  LIQUIDACION_TCL L1 
                                                        WHERE
                                                             L1.CODNOMINA = L.CODNOMINA 
                                                            AND L1.CODEMPLEADO = E.CODEMPLEADO
                                                            AND L1.CODCONCEPTO=" +Motor.Sql.Owner()+ @" CONFIGURACION_FRH(6210)
                                                       )
                                                )
                                            ELSE
                                                ''
                                        END ")+  @" U_HBT_BASE,
                                    "+Motor.Sql.TruncNumeric2(@"CASE
                                        WHEN " +Motor.Sql.Owner()+ @"ALIASNUMERO_FRH('SAPHBTTARRET', L.CODCONCEPTO) " + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? " IS NOT NULL " : " != '' ") + @"  THEN
                                            " +Motor.Sql.ConvChar("L.VALOR")+ @"
                                        ELSE
                                            '0'
                                    END ")+  @" U_HBT_TARRET,
               	                    E.NUMDOCUMENTO
                                    FROM 
                                        LIQUIDACION_TCL L
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = L.CODEMPLEADO
                                    LEFT JOIN TERCEROS_TCL T ON L.CODTERCERO = T.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP V ON V.NUMVINCULACION = L.NUMVINCULACION
                                                                        AND V.VINCULACIONDET = L.VINCULACIONDET
                                                                       
                                    INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                    INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                    INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                    LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND I.CODINFOADICIONALTIPO = 'SAOC2'
                                    LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO
                                                                        AND II.CODINFOADICIONALTIPO = 'SAOC3'
                                    INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = L.CODCONCEPTO
                                                                        AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                    INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA
                                WHERE 
                                1 = 1   
                               AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                AND L.CODNOMINA BETWEEN  " +Motor.Sql.ConvChar(Motor.NombreParam("CODNOMINAINICIAL")) + @" AND " + Motor.Sql.ConvChar(Motor.NombreParam("CODNOMINAFINAL")) + @"
                                AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMA") + @"
                                AND GPR.CODGRUPOPROCEDENCIA = " + Motor.NombreParam("PROCEDENCIA") + @" AND L.TIPOCONCEPTO IN('A')
                                AND L.CTACREDITO = CT.CODCUENTA" + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE CC.CODCENTROCOSTO END = CASE WHEN CC.CODCENTROCOSTO IS NULL THEN '1' ELSE L.CODCENTROCOSTO END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE CC.CODESQUEMA END = CASE WHEN CC.CODESQUEMA IS NULL THEN 1 ELSE L.CODESQUEMA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? "AND CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE CC.CODAREA END = CASE WHEN CC.CODAREA IS NULL THEN 1 ELSE V.CODAREA END " : " ") + (Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.OracleClient) ? @"ORDER BY L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO" : " ") + @"
                             )C
                            GROUP BY 
                            CODCUENTA, SHORTNAME,  LINEMEMO, PROFITCODE, OCRCODE2, OCRCODE3, PROJECT, U_HBT_TERCERO, U_HBT_IMPUESTO, U_HBT_BASE, U_HBT_TARRET, NUMDOCUMENTO


                            ORDER BY 
                            NUMDOCUMENTO DESC, LINEMEMO";

                    #endregion
                }

                #endregion

                // Binds the four filter values by name; these names must match the ones used while
                // the chosen query text was built above. For a report type other than 1, 2 or 3,
                // no query text is assigned and no parameters are created.
                Motor.ValorParam(dcDetalle, "CODNOMINAINICIAL", iLiquidacionInicial);
                Motor.ValorParam(dcDetalle, "CODNOMINAFINAL", iLiquidacionFinal);
                Motor.ValorParam(dcDetalle, "ESQUEMA", iCodEsquema);
                Motor.ValorParam(dcDetalle, "PROCEDENCIA", iCodProcedencia);
 
                // The reader is stored in a field and disposed by this using block. The closing
                // EscribirNeto call sits inside the block, so drDetalle is not yet disposed when
                // it is passed on.
                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    // Result columns are read by ordinal, in select order: 0 CODCUENTA, 1
                    // SHORTNAME, 2 summed debit, 3 summed credit, 4 LINEMEMO, 5 PROFITCODE, 6
                    // OCRCODE2, 7 OCRCODE3, 8 PROJECT, 9 U_HBT_TERCERO, 10 U_HBT_IMPUESTO, 11
                    // U_HBT_BASE, 12 U_HBT_TARRET, 13 NUMDOCUMENTO.
                    while (drDetalle.Read())
                    {
                        #region Datos A guardar en variables para evaluar si es necesario
                        // Configuration 6204, with default "1", is read here for the NETO template
                        // and read again below for the detail line itself.
                        Posicion1 = Motor.LeerConfiguracion(6204, @"1");
                        // temp still holds this row's counter, because it is incremented only
                        // after the detail line is written.
                        Posicion2 = temp.ToString();
                        Posicion3 = drDetalle.GetValue(0).ToString();
                        Posicion4 = drDetalle.GetValue(1).ToString();
                        Posicion5 = drDetalle.GetValue(2).ToString();
                        Posicion6 = drDetalle.GetValue(3).ToString();
                        Posicion7 = drDetalle.GetValue(4).ToString();
                        Posicion8 = drDetalle.GetValue(5).ToString();
                        Posicion9 = drDetalle.GetValue(6).ToString();
                        Posicion10 = drDetalle.GetValue(7).ToString();
                        Posicion11 = drDetalle.GetValue(8).ToString();
                        // Column 12 is the request's sRef1 text, the same on every line.
                        Posicion12 = sRef1;
                        Posicion13 = drDetalle.GetValue(9).ToString();
                        Posicion14 = drDetalle.GetValue(10).ToString();
                        Posicion15 = drDetalle.GetValue(11).ToString();
                        Posicion16 = drDetalle.GetValue(12).ToString();
                        // Document number, which EscribirNeto uses as the grouping key.
                        Posicion17 = drDetalle.GetValue(13).ToString();
                        // Must run before dFila is incremented: on the first row dFila is still
                        // zero, and that is how EscribirNeto opens the first group. For type 1 it
                        // may write the previous group's NETO line, so that line lands ahead of
                        // this row's detail line.
                        EscribirNeto(false);
                        #endregion

                        #region Construrcción de String

                        // Cleared here because EscribirNeto may just have used the same builder
                        // for a NETO line.
                        sbLinea.Clear();
                        dFila++;
                        // Progress is reported on row 1 and then on rows 500, 1000, 1500 and so
                        // on, not on every row.
                        if (dFila == 1 || dFila % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                        // Column widths in order are 4, 6, 15, 15, 40, 40, 50, 8, 8, 8, 8, 100,
                        // 15, 40, 40, 40 and 20, each followed by the separator.
                        sbLinea.Append(Funcion.RPad(Motor.LeerConfiguracion(6204, @"1"), 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(temp.ToString(), 6, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(0).ToString(), 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(1).ToString(), 15, ' ') + sSeparador);
                        // A summed debit whose text is exactly "0" is written as an empty field;
                        // any other text, such as "0.00", is kept. For example, a credit-only row
                        // with debit "0" and credit "250000" gets a blank debit column and 250000
                        // in the credit column.
                        sbLinea.Append(Funcion.RPad((drDetalle.GetValue(2).ToString() == "0" ? "" : drDetalle.GetValue(2).ToString()), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad((drDetalle.GetValue(3).ToString() == "0" ? "" : drDetalle.GetValue(3).ToString()), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(4).ToString(), 50, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(5).ToString(), 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(6).ToString(), 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(7).ToString(), 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(8).ToString(), 8, ' ') + sSeparador);
                        // The request's reference text fills the widest column, 100 characters.
                        sbLinea.Append(Funcion.RPad(sRef1, 100, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(9).ToString(), 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(10).ToString(), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(11).ToString(), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(12).ToString(), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(13).ToString(), 20, ' ') + sSeparador);
                                      
                        // Writes the detail line through EscribirLinea, which ends it with a line
                        // break; the current row's reader goes along with it.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);

                        // The counter advances only after the write, so the first detail line
                        // carries 0, the second 1, and so on.
                        temp++;
                    #endregion
                    }
                    // Runs once more after the last row to write the pending group's NETO line.
                    // For an empty result dFila is still zero, so this call only resets group
                    // state and writes no line.
                    EscribirNeto(true);
                }
            }

            #endregion
        }
        /// <summary>
        /// Keeps per-document net totals for report type 1 only; other types return without doing
        /// anything. With LineaFinal false it runs before each detail line. The first row opens a
        /// group, a row with the same document number adds to it, and a row with a different number
        /// writes the finished group's NETO line from the temp copies and starts a new group. With
        /// LineaFinal true it writes the last group's NETO line from the current Posicion values.
        /// </summary>
        public void EscribirNeto(bool LineaFinal)
        {
            // The report type is read from the XML again on every call, so the request parameters
            // are re-parsed for every detail row.
            decimal iTipoReporte = decimal.Parse(ResultadoParametro(4).ToString());

            if (iTipoReporte == 1)
            {
                // dFila is zero only on the first row, or on the final call when no row was read,
                // because Detalle increments it after this call returns.
                if (dFila == 0)
                {
                    // Both keys start equal, so the next row with the same document number takes
                    // the accumulate branch.
                    sCodEmpleadoAnterior = Posicion17;
                    sCodEmpleado = Posicion17;
                    #region LLenado Variables Reservadas

                    // Copies columns 1 to 4 and 8 to 17 of this row as the template for this
                    // group's NETO line.
                    temp1 = Posicion1;
                    temp2 = Posicion2;
                    temp3 = Posicion3;
                    temp4 = Posicion4;
                    temp8 = Posicion8;
                    temp9 = Posicion9;
                    temp10 = Posicion10;
                    temp11 = Posicion11;
                    temp12 = Posicion12;
                    temp13 = Posicion13;
                    temp14 = Posicion14;
                    temp15 = Posicion15;
                    temp16 = Posicion16;
                    temp17 = Posicion17;
                    #endregion

                    // Blank amounts are skipped. Any other text must parse as a decimal in the
                    // current culture, or decimal.Parse throws and the run ends in Error.
                    if (!string.IsNullOrWhiteSpace(Posicion5))
                        iNetoIngresos += decimal.Parse(Posicion5);
                    if (!string.IsNullOrWhiteSpace(Posicion6))
                        iNetoDeduccion += decimal.Parse(Posicion6);
                }
                else
                {
                    // Key of the row just read, compared with the open group's key below.
                    sCodEmpleado = Posicion17;
                    // Final call: the Posicion fields still hold the last row read, which belongs
                    // to the open group, so they serve as the NETO template here instead of the
                    // temp copies.
                    if (LineaFinal)
                    {
                        sbLinea.Clear();
                        sbLinea.Append(Funcion.RPad(Posicion1, 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion2, 6, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion3, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion4, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("", 40, ' ') + sSeparador);
                        // Column 6 carries the net, ingresos minus deducciones, and is blank when
                        // that text is exactly "0". Column 5 is left empty and column 7 holds the
                        // word NETO. Example: debits of 1000 and 500 with a credit of 300 give
                        // 1200.
                        sbLinea.Append(Funcion.RPad(((iNetoIngresos - iNetoDeduccion)).ToString() == "0" ? "" : ((iNetoIngresos - iNetoDeduccion)).ToString(), 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("NETO", 50, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion8, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion9, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion10, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion11, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion12, 100, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion13, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion14, 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion15, 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion16, 40, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion17, 20, ' ') + sSeparador);
                        
                        // Written with the same flags as a detail line, after the last detail line
                        // of the file.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);

                    }
                    else
                    {
                        // Same document number as the open group: this row's amounts are added and
                        // the template is refreshed. Trace for rows A, A, B: row 1 opened A with
                        // debit 1000. Row 2 (A, debit 500) lands here, giving ingresos 1500. Row 3
                        // (B) takes the else branch, writes A's NETO line with 1500 minus
                        // deducciones, then starts B's totals from row 3's own amounts.
                        if (sCodEmpleadoAnterior == sCodEmpleado)
                        {

                            // Accumulated exactly as on the first row; blank amounts add nothing.
                            if (!string.IsNullOrWhiteSpace(Posicion5))
                                iNetoIngresos += decimal.Parse(Posicion5);
                            if (!string.IsNullOrWhiteSpace(Posicion6))
                                iNetoDeduccion += decimal.Parse(Posicion6);

                            #region LLenado Variables Reservadas
                            temp1 = Posicion1;
                            temp2 = Posicion2;
                            temp3 = Posicion3;
                            temp4 = Posicion4;
                           
                            temp8 = Posicion8;
                            temp9 = Posicion9;
                            temp10 = Posicion10;
                            temp11 = Posicion11;
                            temp12 = Posicion12;
                            temp13 = Posicion13;
                            temp14 = Posicion14;
                            temp15 = Posicion15;
                            temp16 = Posicion16;
                            temp17 = Posicion17;
                            #endregion
                        }
                        else
                        {
                            // Document number changed. The template still describes the previous
                            // group, so that group's NETO line is built from the temp values and
                            // written before the new row's detail line.
                            sbLinea.Clear();
                            sbLinea.Append(Funcion.RPad(temp1, 4, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp2, 4, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp3, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp4, 15, ' ') + sSeparador);

                            sbLinea.Append(Funcion.RPad("", 40, ' ') + sSeparador);
                            // Same net rule as the final NETO line: the difference of the two
                            // running sums, left blank when its text is exactly "0".
                            sbLinea.Append(Funcion.RPad(((iNetoIngresos - iNetoDeduccion)).ToString() == "0" ? "" : ((iNetoIngresos - iNetoDeduccion)).ToString(), 40, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad("NETO", 50, ' ') + sSeparador);

                            sbLinea.Append(Funcion.RPad(temp8, 8, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp9, 8, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp10, 8, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp11, 8, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp12, 100, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp13, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp14, 40, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp15, 40, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp16, 40, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(temp17, 20, ' ') + sSeparador);

                            
                            // Totals restart from the current row, which is the first row of the
                            // new group, so its amounts are not lost.
                            iNetoIngresos = 0;
                            iNetoDeduccion = 0;
                            if (!string.IsNullOrWhiteSpace(Posicion5))
                                iNetoIngresos += decimal.Parse(Posicion5);
                            if (!string.IsNullOrWhiteSpace(Posicion6))
                                iNetoDeduccion += decimal.Parse(Posicion6);

                            // The new row's key becomes the group key. temp17 still holds the old
                            // key, so the check below refreshes the template for the new group.
                            sCodEmpleadoAnterior = sCodEmpleado;
                            EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
                        }

                        // True right after a group change, because temp17 lags one group behind.
                        // In the same-document branch temp17 was just set to the current key, so
                        // the check is false there.
                        if (sCodEmpleadoAnterior != temp17)
                        {
                            
                            #region LLenado Variables Reservadas

                            temp1 = Posicion1;
                            temp2 = Posicion2;
                            temp3 = Posicion3;
                            temp4 = Posicion4;
                            temp8 = Posicion8;
                            temp9 = Posicion9;
                            temp10 = Posicion10;
                            temp11 = Posicion11;
                            temp12 = Posicion12;
                            temp13 = Posicion13;
                            temp14 = Posicion14;
                            temp15 = Posicion15;
                            temp16 = Posicion16;
                            temp17 = Posicion17;
                            #endregion
                        }
                    }
                }
            }
            
        }
        #endregion
    }
}
