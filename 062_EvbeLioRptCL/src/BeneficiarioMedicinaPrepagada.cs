#region Using

// Microsoft
using System;
using System.Data;
using System.Xml;
using System.Text;

// Localizacion
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Builds a semicolon-separated report of prepaid-medicine beneficiaries for one report
    /// request, and records the request's progress and outcome. A caller first runs Inicializar to
    /// store the request XML, the request code and the output flags, which also marks the request
    /// as in process. Ejecutar then reads the start date, end date and entity code from that XML,
    /// opens a connection, writes the column-name line through Encabezado and streams the query
    /// rows through Detalle. Both line writers share the sbLinea buffer and pass each finished line
    /// to the HerramientasReportes helper, which holds the file being generated. The row counter
    /// filled by Detalle decides whether the file is closed and stored as csv; the request then
    /// ends as finished or as error.
    /// </summary>
    public class BeneficiarioMedicinaPrepagada : BaseBD, IArchivosPLanos
    {

        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;

        /// <summary>
        /// Code of the report request whose state is changed through bdPeticion; set by Inicializar
        /// and used in every CambiarEstado call and when the file is stored.
        /// </summary>
        private long CodPeticion;

        /// <summary>
        /// When bCterEspeciales is true, every line goes through ReemplazarCaracteresEspeciales
        /// before it is written. bArchivoBase is passed on unchanged to the helper, both when
        /// generation starts and when the file is stored.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Single line buffer shared by Encabezado and Detalle; it is created in Ejecutar, so
        /// Encabezado and Detalle can only be called after Ejecutar has created it. Each writer
        /// clears it before building its own line.
        /// </summary>
        private StringBuilder sbLinea;

        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Helper that owns the output file: it starts generation, writes lines, replaces special
        /// characters, builds the guide node from a reader, finishes the file and stores it for the
        /// request.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// The connection, command and reader are kept in fields but are each assigned inside a
        /// using block, so they are disposed once their block ends and must not be used afterwards.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;

        /// <summary>
        /// Raw request XML stored by Inicializar; it stays empty until then, and ResultadoParametro
        /// parses it on every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Count of detail rows written, raised once per row by Detalle; Ejecutar only finishes and
        /// stores the file when it is above zero, and Detalle uses it to pace progress messages.
        /// </summary>
        private decimal dFila = 0;

        /// <summary>
        /// Line position passed to the helper for each detail line; it starts at zero.
        /// </summary>
        public long Posicion = 0;
        /// <summary>
        /// Column separator used for the header and detail lines; every column, including the last,
        /// is followed by it, so each line ends with a separator.
        /// </summary>
        public string sSeparador = ";";

        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Date format for every date column in the detail lines, read from the FormatoFechaCorto
        /// application setting with dd/MM/yyyy as the fallback, so day and month come out as two
        /// digits each.
        /// </summary>
        private string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");

        /// <summary>
        /// Builds the report helper, the request data access object and the utility objects on the
        /// same database engine that the base class receives.
        /// </summary>
        public BeneficiarioMedicinaPrepagada(Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(this.Motor);
            this.bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(this.Motor);
        }

        /// <summary>
        /// Must run before Ejecutar: it stores the request XML, request code and both flags, and
        /// Ejecutar cannot read its parameters while the XML is still empty. It then creates a
        /// fresh PeticionBD and sets the request to the in-process state with the text
        /// Iniciando..., so the request shows as started before any query runs.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Crear el objeto
            this.bdPeticion = new PeticionBD(this.Motor);

            // Estado de la Peticion
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the parameter at position iIndex, counted from zero, among the
        /// Param nodes under Params in the first PeticionReporte element. A TipoDato of F gives a
        /// DateTime parsed with the exact pattern yyyy/MM/dd; any other type gives the Valor text
        /// as a string. Example: TipoDato F with Valor 2024/01/31 yields that date, while TipoDato
        /// N with Valor 1 yields the string "1".
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCodParam;
            string sTipoDato;
            object objResultadoRetorno;
            XmlDocument XMLDocument = new XmlDocument();
            // The XML is parsed again on every call, so each parameter lookup pays the full parse;
            // an invalid or empty document throws here.
            XMLDocument.LoadXml(sParamXML);

            XmlNode xNodePeticion = XMLDocument.GetElementsByTagName("PeticionReporte")[0];
            // If there are fewer Param nodes than iIndex + 1, the list indexer gives null and the
            // following member access throws.
            XmlNode xNodeParamActual = xNodePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            //Parametros
            dCodParam = decimal.Parse(xNodeParamActual.SelectSingleNode("Cod").InnerText);
            // Cod must be numeric because decimal.Parse throws on any other text, even though only
            // TipoDato and Valor decide the returned value.
            sTipoDato = xNodeParamActual.SelectSingleNode("TipoDato").InnerText.ToString();
            // The comparison is exact and case-sensitive: only an uppercase F is treated as a
            // date, and the date text must match yyyy/MM/dd exactly or ParseExact throws.
            if (sTipoDato == "F")
                objResultadoRetorno = DateTime.ParseExact(xNodeParamActual.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objResultadoRetorno = xNodeParamActual.SelectSingleNode("Valor").InnerText.ToString();

            return (objResultadoRetorno);
        }

        /// <summary>
        /// Has the one-object-argument shape used by thread-start and thread-pool callbacks; the
        /// argument is ignored and the work is done by the method without parameters.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        #region Ejecutar

        /// <summary>
        /// Runs the whole report for the request set up by Inicializar. It writes the header, then
        /// the detail rows for the date range and entity, stores the file only if rows were
        /// written, and leaves the request as finished or, on any exception inside the try, as
        /// error with the exception text.
        /// </summary>
        public void Ejecutar()
        {
            // File name and file type passed to the helper when generation starts; the stored file
            // later gets the csv extension.
            const string sNombreArchivo = "BeneficiarioMedicinaPrepagada";
            const string sTipoArchivo = "LIQUIDACION_TCL";

            // Parameters 0 and 1 are the period bounds and parameter 2 is the entity code, so the
            // request XML needs at least three Param nodes in that order. A date parameter becomes
            // text here and is turned back into a DateTime by Convert.ToDateTime below, both in
            // the current culture. These reads run before the try block, so a failure here is not
            // turned into an error state by the catch below.
            string sFechaIni = ResultadoParametro(0).ToString();
            string sFechaFin = ResultadoParametro(1).ToString();
            // The entity code comes back as text and is converted to decimal; Detalle picks its
            // query from it, with 1, 2 or any other value.
            decimal dEntProceso = System.Convert.ToDecimal(ResultadoParametro(2).ToString());
            

            // The connection is assigned to the cnBD field and disposed when this block ends.
            using (cnBD = this.Motor.CrearConnection())
            {

                // File generation starts, with UTF-8 encoding, before the connection is opened,
                // and the shared line buffer is created here for Encabezado and Detalle.
                this.prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sTipoArchivo, bArchivoBase, Encoding.UTF8);
                sbLinea = new StringBuilder();

                try
                {
                    this.cnBD.Open();
                    
                    // The header line is written before any detail line and even if the query
                    // returns no rows.
                    this.Encabezado(cnBD, sSeparador);
                    this.Detalle(cnBD, this.Posicion, sSeparador, Convert.ToDateTime(sFechaIni), Convert.ToDateTime(sFechaFin), dEntProceso);

                    // With zero detail rows the file is neither finished nor stored, but the
                    // request is still marked as finished below.
                    if (this.dFila > 0)
                    {
                        this.prcHerramientas.TerminarGeneracionArchivo();
                        this.prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "csv");
                    }

                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    // The exception is passed to the shared handler and its full text is saved as
                    // the request's error message.
                    UtilHG.EventoCatch(ex);
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    // Closes the connection only if it is still open; the using block then
                    // disposes it as well.
                    if (this.cnBD.State == ConnectionState.Open) cnBD.Close();
                }
            }
        }

        /// <summary>
        /// Writes one detail line: special characters are replaced when the flag is on, a guide
        /// node is built from the current reader row when it has columns, and the helper writes the
        /// buffer with the given line-break and fill options. The position returned by the helper
        /// is assigned to the Posicion parameter, not to the Posicion field.
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, Boolean SaltoLineaFinal = true, Boolean LLenarReserva = true)
        {
            // Cambiar los Caracteres Especiales
            if (bCterEspeciales)
                sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // Guia
            if (dr.FieldCount > 0)
                this.prcHerramientas.GenerarNodoGuia(dr);

            // Ejecutar la funcion de la herramienta que imprime la linea
            Posicion = this.prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }

        #endregion

        #region Encabezado

        /// <summary>
        /// Writes the column-name line. It has 23 names, each followed by the separator, in the
        /// same order as the 23 values Detalle appends for every row, so a column added in one
        /// place must be added at the same position in the other. The header is written without a
        /// reader or position, so no guide node is built for it.
        /// </summary>
        public void Encabezado(IDbConnection cnBD, string sSeparador)
        {
            sbLinea.Clear();
            sbLinea.Append("ENTIDAD" + sSeparador);
            sbLinea.Append("TITULAR" + sSeparador);
            sbLinea.Append("NOM_TITULAR" + sSeparador);
            sbLinea.Append("ESTADOCIVIL" + sSeparador);
            sbLinea.Append("BEN_FINGRESO" + sSeparador);
            sbLinea.Append("BEN_FTERMINA" + sSeparador);
            sbLinea.Append("BEN_FRETIRO" + sSeparador);
            sbLinea.Append("CARGO" + sSeparador);
            sbLinea.Append("DOC_BENEFICIARIO" + sSeparador);
            sbLinea.Append("NOM_BENEFICIARIO" + sSeparador);
            sbLinea.Append("CENTRO DE COSTO" + sSeparador);
            sbLinea.Append("CONTRATO" + sSeparador);
            sbLinea.Append("FECHA DE NACIMIENTO" + sSeparador);
            sbLinea.Append("Edad" + sSeparador);
            sbLinea.Append("Parent" + sSeparador);
            sbLinea.Append("PORC_EMPLE" + sSeparador);
            sbLinea.Append("COSTO" + sSeparador);
            sbLinea.Append("PORC_BENEF" + sSeparador);
            sbLinea.Append("COSTOEMPRESA" + sSeparador);
            sbLinea.Append("IVA" + sSeparador);
            sbLinea.Append("COSTOINCURRE" + sSeparador);
            sbLinea.Append("FECHA_INI" + sSeparador);
            sbLinea.Append("FECHA_FIN" + sSeparador);

            // Cambiar los Caracteres Especiales
            if (bCterEspeciales)
                sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // Ejecutar la funcion de la herramienta que imprime la linea
            this.prcHerramientas.EscribirLinea(sbLinea, true, false);
        }

        #endregion

        #region Detalle

        /// <summary>
        /// Runs one query chosen by the entity code and turns each result row into a delimited line
        /// in the header's column order. Entity 1 reads only the first beneficiary table and entity
        /// 2 only the second; any other value reads both through UNION ALL. In every case a row is
        /// kept only for a binding in state 1 with detail record type 2, and only when its period
        /// start or its period end lies within the requested range, both ends included. Example:
        /// with a range from the 1st to the 31st, a period from the 25th to the next 10th is kept
        /// because its start falls inside.
        /// </summary>
        public void Detalle(IDbConnection cnBD, long Posicion, string sSeparador, DateTime PeriodoInicial, DateTime PeriodoFinal, decimal Entidad)
        {
            using (this.dcDetalle = this.Motor.CrearCommand(cnBD))
            {
                // Decimal equality, so only exactly 1 or 2 choose a single source; 0, 3 or 1.5 all
                // fall through to the combined query.
                if(Entidad.Equals(1))
                {
                    // Concat, ConvChar and SiNulo build the engine-specific SQL fragments, and
                    // SYSDATE or GETDATE() is chosen by checking whether the database type is
                    // Oracle. The CASE compares the SiNulo result on the family member's birth
                    // date with that current-time function; when they are equal it takes the
                    // employee's birth date instead. The subquery adds FROM DUAL only on Oracle.
                    // CrearParam adds the two date parameters to the command the first time they
                    // appear, and NombreParam reuses them by name afterwards.
                    this.dcDetalle.CommandText = "SELECT \r\n                                                'COLSANITAS - MEDICINA PREPAGADA' ENTIDAD,\r\n                                                C.NUMDOCUMENTOTITULAR ,\r\n                                                E.APELLIDO1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.APELLIDO2 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE2 NOMBRE,\r\n                                                AE.CODSALIDA ESTADOCIVIL ,\r\n                                                C.FECHAINGRESO BEN_FINGRESO,\r\n                                                fm.fechafinbeneficiosprepagada as BEN_FTERMINA,\r\n                                                v.retirofecha as BEN_FRETIRO,\r\n                                                CE.CARGOEMPRESA,\r\n                                                C.NUMDOCUMENTO DOCUMENTOBENEFICIARIO,\r\n                                                C.APELLIDOS " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " C.NOMBRE NOMBREBENEFICIARIO,\r\n                                                AD.CODSALIDA CODCENTROCOSTO, " + this.Motor.Sql.ConvChar("C.NUMEROFAMILIA") + " CONTRATO,\r\n                                                CASE WHEN " + this.Motor.Sql.SiNulo("FM.FECHANACIMIENTO", (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()")) + " = " + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()") + " THEN E.FECHANACIMIENTO ELSE FM.FECHANACIMIENTO END FECHANACIMIENTO, \r\n                                                C.EDAD, \r\n                                                C.PARENTESCO,\r\n                                                c.porcbenempleado PORC_EMPLE, \r\n                                                C.COSTOBENEMPLEADO COSTO,\r\n                                                c.porcbenpatrono PORC_BENEF,\r\n                                                C.COSTOBENPATRONO COSTOEMPRESA,\r\n                                                C.IVAPATRONO IVA,\r\n                                                (SELECT " + this.Motor.Sql.SiNulo("SUM(C.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(C.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(C.IVAPATRONO)", "0") + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM DUAL) COSTOINCURRE" : " )") + ",\r\n                                                C.PERIODOINICIAL FECHAINI,\r\n                                                C.PERIODOFINAL FECHAFIN\r\n                                                FROM COLSANITAS_TCL C\r\n                                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = C.NUMDOCUMENTOTITULAR\r\n                                                INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO \r\n                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION\r\n                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA =  VD.CODCARGOEMPRESA\r\n                                                LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'PREPCENTROC' AND AD.CODENTRADA = VD.CODCENTROCOSTO\r\n                                                LEFT JOIN ALIASNUMERODET_TH AE ON AE.CODALIASNUMERO = 'MEDESTASDOCIVIL' AND AE.CODENTRADA = " + this.Motor.Sql.ConvChar("E.CODESTADOCIVIL") + "\r\n                                                LEFT JOIN FAMILIAR_TPP FM ON FM.CODEMPLEADO = V.CODEMPLEADO AND C.NUMDOCUMENTO = FM.NUMDOC\r\n                                                WHERE \r\n                                                V.CODVINCULACIONESTADO = 1\r\n                                                AND VD.TIPOREG = 2\r\n                                                AND\r\n                                                    (C.PERIODOINICIAL BETWEEN " + this.Motor.CrearParam(this.dcDetalle, "FechaIni", PeriodoInicial) + " AND " + this.Motor.CrearParam(this.dcDetalle, "FechaFin", PeriodoFinal) + " OR\r\n                                                     C.PERIODOFINAL BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin") + " )";
                }
                else if (Entidad.Equals(2))
                {
                    // Same columns, joins and filters as the first source, but the entity label,
                    // document, name and card number come from the second beneficiary table, and
                    // BEN_FINGRESO is taken from its validity date.
                    this.dcDetalle.CommandText = " SELECT\r\n                                                'FAMISANAR - MEDICINA PREPAGADA' ENTIDAD,\r\n                                                FS.NUMDOCUMENTOTITULAR,\r\n                                                E.APELLIDO1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.APELLIDO2 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE2 NOMBRE,\r\n                                                AE.CODSALIDA ESTADOCIVIL ,\r\n                                                FS.FECHAVIGENCIA BEN_FINGRESO,\r\n                                                fm.fechafinbeneficiosprepagada as BEN_FTERMINA,\r\n                                                v.retirofecha as BEN_FRETIRO,\r\n                                                CE.CARGOEMPRESA,\r\n                                                FS.NUMDOCUMENTO DOCUMENTOBENEFICIARIO,\r\n                                                FS.NOMBREUSUARIO NOMBREBENEFICIARIO,\r\n                                                AD.CODSALIDA CODCENTROCOSTO,\r\n                                                FS.NUMCARNET CONTRATO,\r\n                                                CASE WHEN " + this.Motor.Sql.SiNulo("FM.FECHANACIMIENTO", (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()")) + " = " + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()") + " THEN E.FECHANACIMIENTO ELSE FM.FECHANACIMIENTO END FECHANACIMIENTO, \r\n                                                FS.EDAD,\r\n                                                FS.PARENTESCO,\r\n                                                FS.porcbenempleado PORC_EMPLE, \r\n                                                FS.COSTOBENEMPLEADO COSTO,\r\n                                                FS.porcbenpatrono PORC_BENEF,\r\n                                                FS.COSTOBENPATRONO COSTOEMPRESA,\r\n                                                FS.IVAPATRONO IVA,\r\n                                                (SELECT " + this.Motor.Sql.SiNulo("SUM(FS.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(FS.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(FS.IVAPATRONO)", "0") + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM DUAL) COSTOINCURRE" : " )") + ",\r\n                                                FS.PERIODOINICIAL FECHAINI,\r\n                                                FS.PERIODOFINAL FECHAFIN\r\n                                                FROM FAMISANAR_TCL FS\r\n                                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = FS.NUMDOCUMENTOTITULAR\r\n                                                INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO\r\n                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION\r\n                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA\r\n                                                LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'PREPCENTROC' AND AD.CODENTRADA = VD.CODCENTROCOSTO\r\n                                                LEFT JOIN ALIASNUMERODET_TH AE ON AE.CODALIASNUMERO = 'MEDESTASDOCIVIL' AND AE.CODENTRADA = " + this.Motor.Sql.ConvChar("E.CODESTADOCIVIL") + "\r\n                                                LEFT JOIN FAMILIAR_TPP FM ON FM.CODEMPLEADO = V.CODEMPLEADO AND FS.NUMDOCUMENTO = FM.NUMDOC\r\n                                                WHERE\r\n                                                V.CODVINCULACIONESTADO = 1\r\n                                                AND VD.TIPOREG = 2\r\n                                                 AND\r\n                                                    (FS.PERIODOINICIAL BETWEEN " + this.Motor.CrearParam(this.dcDetalle, "FechaIni", PeriodoInicial) + " AND " + this.Motor.CrearParam(this.dcDetalle, "FechaFin", PeriodoFinal) + " OR\r\n                                                     FS.PERIODOFINAL BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin") + " )";
                }
                else
                {
                    // Both source queries joined with UNION ALL, so rows are not merged or
                    // deduplicated between them. The date parameters are added to the command only
                    // once, in the first half; the second half refers to them by name with
                    // NombreParam only.
                    this.dcDetalle.CommandText = "SELECT \r\n                                                'COLSANITAS - MEDICINA PREPAGADA' ENTIDAD,\r\n                                                C.NUMDOCUMENTOTITULAR ,\r\n                                                E.APELLIDO1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.APELLIDO2 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE2 NOMBRE,\r\n                                                AE.CODSALIDA ESTADOCIVIL ,\r\n                                                C.FECHAINGRESO BEN_FINGRESO,\r\n                                                fm.fechafinbeneficiosprepagada as BEN_FTERMINA,\r\n                                                v.retirofecha as BEN_FRETIRO,\r\n                                                CE.CARGOEMPRESA,\r\n                                                C.NUMDOCUMENTO DOCUMENTOBENEFICIARIO,\r\n                                                C.APELLIDOS " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " C.NOMBRE NOMBREBENEFICIARIO,\r\n                                                AD.CODSALIDA CODCENTROCOSTO, " + this.Motor.Sql.ConvChar("C.NUMEROFAMILIA") + " CONTRATO,\r\n                                                CASE WHEN " + this.Motor.Sql.SiNulo("FM.FECHANACIMIENTO", (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()")) + " = " + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()") + " THEN E.FECHANACIMIENTO ELSE FM.FECHANACIMIENTO END FECHANACIMIENTO, \r\n                                                C.EDAD, \r\n                                                C.PARENTESCO,\r\n                                                c.porcbenempleado PORC_EMPLE, \r\n                                                C.COSTOBENEMPLEADO COSTO,\r\n                                                c.porcbenpatrono PORC_BENEF,\r\n                                                C.COSTOBENPATRONO COSTOEMPRESA,\r\n                                                C.IVAPATRONO IVA,\r\n                                                (SELECT " + this.Motor.Sql.SiNulo("SUM(C.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(C.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(C.IVAPATRONO)", "0") + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM DUAL) COSTOINCURRE" : " )") + ",\r\n                                                C.PERIODOINICIAL FECHAINI,\r\n                                                C.PERIODOFINAL FECHAFIN\r\n                                                FROM COLSANITAS_TCL C\r\n                                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = C.NUMDOCUMENTOTITULAR\r\n                                                INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO \r\n                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION\r\n                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA =  VD.CODCARGOEMPRESA\r\n                                                LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'PREPCENTROC' AND AD.CODENTRADA = VD.CODCENTROCOSTO\r\n                                                LEFT JOIN ALIASNUMERODET_TH AE ON AE.CODALIASNUMERO = 'MEDESTASDOCIVIL' AND AE.CODENTRADA = " + this.Motor.Sql.ConvChar("E.CODESTADOCIVIL") + "\r\n                                                LEFT JOIN FAMILIAR_TPP FM ON FM.CODEMPLEADO = V.CODEMPLEADO AND C.NUMDOCUMENTO = FM.NUMDOC\r\n                                                WHERE \r\n                                                V.CODVINCULACIONESTADO = 1\r\n                                                AND VD.TIPOREG = 2\r\n                                                AND\r\n                                                    (C.PERIODOINICIAL BETWEEN " + this.Motor.CrearParam(this.dcDetalle, "FechaIni", PeriodoInicial) + " AND " + this.Motor.CrearParam(this.dcDetalle, "FechaFin", PeriodoFinal) + " OR\r\n                                                     C.PERIODOFINAL BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin") + " )\r\n\r\n                                                UNION ALL \r\n\r\n                                                SELECT\r\n                                                'FAMISANAR - MEDICINA PREPAGADA' ENTIDAD,\r\n                                                FS.NUMDOCUMENTOTITULAR,\r\n                                                E.APELLIDO1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.APELLIDO2 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE1 " + this.Motor.Sql.Concat() + " ' ' " + this.Motor.Sql.Concat() + " E.NOMBRE2 NOMBRE,\r\n                                                AE.CODSALIDA ESTADOCIVIL ,\r\n                                                FS.FECHAVIGENCIA BEN_FINGRESO,\r\n                                                fm.fechafinbeneficiosprepagada as BEN_FTERMINA,\r\n                                                v.retirofecha as BEN_FRETIRO,\r\n                                                CE.CARGOEMPRESA,\r\n                                                FS.NUMDOCUMENTO DOCUMENTOBENEFICIARIO,\r\n                                                FS.NOMBREUSUARIO NOMBREBENEFICIARIO,\r\n                                                AD.CODSALIDA CODCENTROCOSTO,\r\n                                                FS.NUMCARNET CONTRATO,\r\n                                                CASE WHEN " + this.Motor.Sql.SiNulo("FM.FECHANACIMIENTO", (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()")) + " = " + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? "SYSDATE" : "GETDATE()") + " THEN E.FECHANACIMIENTO ELSE FM.FECHANACIMIENTO END FECHANACIMIENTO, \r\n                                                FS.EDAD,\r\n                                                FS.PARENTESCO,\r\n                                                FS.porcbenempleado PORC_EMPLE, \r\n                                                FS.COSTOBENEMPLEADO COSTO,\r\n                                                FS.porcbenpatrono PORC_BENEF,\r\n                                                FS.COSTOBENPATRONO COSTOEMPRESA,\r\n                                                FS.IVAPATRONO IVA,\r\n                                                (SELECT " + this.Motor.Sql.SiNulo("SUM(FS.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(FS.COSTOBENEMPLEADO)", "0") + " + " + this.Motor.Sql.SiNulo("SUM(FS.IVAPATRONO)", "0") + (this.Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM DUAL) COSTOINCURRE" : " )") + ",\r\n                                                FS.PERIODOINICIAL FECHAINI,\r\n                                                FS.PERIODOFINAL FECHAFIN\r\n                                                FROM FAMISANAR_TCL FS\r\n                                                INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = FS.NUMDOCUMENTOTITULAR\r\n                                                INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO\r\n                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = V.CODEMPLEADO AND VD.NUMVINCULACION = V.NUMVINCULACION\r\n                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA\r\n                                                LEFT JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'PREPCENTROC' AND AD.CODENTRADA = VD.CODCENTROCOSTO\r\n                                                LEFT JOIN ALIASNUMERODET_TH AE ON AE.CODALIASNUMERO = 'MEDESTASDOCIVIL' AND AE.CODENTRADA = " + this.Motor.Sql.ConvChar("E.CODESTADOCIVIL") + "             \r\n                                                LEFT JOIN FAMILIAR_TPP FM ON FM.CODEMPLEADO = V.CODEMPLEADO AND FS.NUMDOCUMENTO = FM.NUMDOC\r\n                                                WHERE\r\n                                                V.CODVINCULACIONESTADO = 1\r\n                                                AND VD.TIPOREG = 2\r\n                                                 AND\r\n                                                    (FS.PERIODOINICIAL BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin") + " OR\r\n                                                     FS.PERIODOFINAL BETWEEN " + this.Motor.NombreParam("FechaIni") + " AND " + this.Motor.NombreParam("FechaFin") + " )";
                }
                

                // The rows are read forward only, and each row is written as soon as it is read,
                // so the file grows while the query is still being read.
                using (this.drDetalle = this.dcDetalle.ExecuteReader())
                {
                    while (this.drDetalle.Read())
                    {

                        // The counter is raised before the line is written, so it is already 1 for
                        // the first row when the progress check below runs.
                        this.dFila += 1;

                        // Columns are read by alias through GetOrdinal, so each alias here must
                        // match the query's column aliases. A database null in a plain column
                        // yields an empty string because DBNull converts to an empty string.
                        this.sbLinea.Clear();
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("ENTIDAD")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("NUMDOCUMENTOTITULAR")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("NOMBRE")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("ESTADOCIVIL")).ToString() + sSeparador);
                        // Each date column is checked for null first, because GetDateTime cannot
                        // read a database null; a null date becomes an empty column and any other
                        // date is formatted with sFormato.
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("BEN_FINGRESO")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("BEN_FINGRESO")).ToString(this.sFormato)) + sSeparador);
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("BEN_FTERMINA")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("BEN_FTERMINA")).ToString(this.sFormato)) + sSeparador);
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("BEN_FRETIRO")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("BEN_FRETIRO")).ToString(this.sFormato)) + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("CARGOEMPRESA")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("DOCUMENTOBENEFICIARIO")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("NOMBREBENEFICIARIO")) + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("CODCENTROCOSTO")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("CONTRATO")).ToString() + sSeparador);
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("FECHANACIMIENTO")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("FECHANACIMIENTO")).ToString(this.sFormato)) + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("EDAD")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("PARENTESCO")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("PORC_EMPLE")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("COSTO")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("PORC_BENEF")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("COSTOEMPRESA")).ToString() + sSeparador);
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("IVA")).ToString() + sSeparador);
                        // COSTOINCURRE is read by its alias like the other columns, so the query
                        // must return a column with that exact name.
                        this.sbLinea.Append(this.drDetalle.GetValue(this.drDetalle.GetOrdinal("COSTOINCURRE")).ToString() + sSeparador);
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("FECHAINI")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("FECHAINI")).ToString(this.sFormato)) + sSeparador);
                        this.sbLinea.Append((this.drDetalle.IsDBNull(this.drDetalle.GetOrdinal("FECHAFIN")) ? "" : this.drDetalle.GetDateTime(this.drDetalle.GetOrdinal("FECHAFIN")).ToString(this.sFormato)) + sSeparador);
                        // Cambiar los Caracteres Especiales
                        if (this.bCterEspeciales)
                            this.sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(this.sbLinea);

                        // Ejecutar la funcion de la herramienta que imprime la linea
                        this.EscribirLinea(this.sbLinea, this.Posicion, this.drDetalle, true, false);

                        // Progress is saved on the first row and then on every 500th row, for
                        // example on rows 1, 500 and 1000, so the state table is not updated for
                        // every row.
                        if (this.dFila == 1 || (this.dFila % 500) == 0)
                            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + this.dFila);
                    }
                }
            }
        }

        #endregion
    }
}
