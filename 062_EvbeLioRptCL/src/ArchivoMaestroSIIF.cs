/*
 * Builds a SIIF payroll budget file from liquidation data, either as pipe-delimited text or as an
 * XLSX workbook. Inicializar must run first: it stores the request XML and request code and
 * deserializes the request. Ejecutar then picks one of three queries from request parameter 4
 * (masters, detail 2 or PAC), binds the common filters, and writes one pipe-separated line per
 * result row through HerramientasReportes. The finished file is attached to the request, and the
 * request's status row is updated at each stage, ending in Terminado or in Error with the
 * exception text.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Xml;
using SpreadsheetLight;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos, so the caller uses it in two steps: Inicializar with the request
    /// XML, then Ejecutar, which may be called directly or through the object overload.
    /// </summary>
    public class ArchivoMaestroSIIF : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File-writing helper: opens the output file, writes lines, converts text to Excel and
        /// stores the result against the request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Updates the status and progress message of the request identified by CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request deserialized in Inicializar; Ejecutar reads only its Formato to choose between
        /// XLSX and plain text.
        /// </summary>
        PeticionReporte oPeticionReporte;
        private IDbConnection cnBD;
        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on every call to read positional
        /// parameters.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Running row counter, incremented once per reader row. It becomes the consecutive number
        /// in option 1 and the detail consecutive in option 2.
        /// </summary>
        decimal dFila = decimal.Zero;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private Int64 CodPeticion;
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed to the helper when the file is started and when it is inserted into the request.
        /// </summary>
        private Boolean bArchivoBase;
        /// <summary>
        /// Every helper shares the engine from the base class, so all SQL and status updates go
        /// through the same database engine.
        /// </summary>
        public ArchivoMaestroSIIF(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            cnBD = Motor.CrearConnection();
        }
        #region IArchivosPLanos Members
        /// <summary>
        /// Must run before Ejecutar, because Ejecutar reads sParamXML, CodPeticion, the two flags
        /// and oPeticionReporte, which are set only here.
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // The request is turned into a PeticionReporte object here. Its Formato value later
            // decides whether headers are written and how values are formatted.
            bdPeticion = new PeticionBD(Motor);
            oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            // Marks the request as in process before any generation work starts.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// The object argument is ignored. This overload fits delegates that pass a state object,
        /// for example when the work is queued to a thread.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole generation. Any exception, including invalid parameters, is caught at the
        /// end, logged, and written to the request as Error status, so the method itself does not
        /// throw.
        /// </summary>
        public void Ejecutar()
        {
            string Nombre = "Archivo Maestro SIIF";
            string Tipo = "Archivo Maestro SIIF";
            // Used both as the field separator in every written line and, in char form, as the
            // delimiter for the text-to-Excel conversion, so it must stay a single character.
            string NombreColumna = "|";
            string sSQL = "";
            int iOpcion = 0;
            string lstCentroCosto = "";

            StringBuilder sbDatosXls = new StringBuilder();
            try
            {
                // Format of the output, compared without case: "XLSX" produces a workbook,
                // anything else a TXT file.
                String Resultado = oPeticionReporte.Formato;
                string strsplitmm = "";
                string strConcat = "";
                IDbConnection Connection;
                // A fresh connection is created for this run and kept in both variables. The inner
                // finally disposes it and the outer finally closes it if it is still open.
                Connection = cnBD = Motor.CrearConnection();
                try
                {
                    //Opciones del reporte 
                    //1 Generación Archivo Maestros
                    //2 Generación Archivo Detalle 2
                    //3 Generación Archivos PAC
                    iOpcion = int.Parse(ResultadoParametro(4).ToString());
                    // For option 3, parameter 5 (payment date) is read up front, so a missing
                    // parameter fails before any file is started. Any error reading it becomes the
                    // ApplicationException below.
                    try
                    {
                        if (iOpcion == 3) ResultadoParametro(5);
                    }
                    catch (Exception)
                    {
                        throw new ApplicationException("Para el reporte DETALLE 2 del campo Informacion, es obligatorio asignar Fecha Pago.");
                    }
                    // The connection is opened only after the parameter checks pass, and before
                    // the file is started and the status changes to "En Proceso".
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(Nombre, Tipo, bArchivoBase, Encoding.UTF8);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    // se lee la configuracion para obtener las unidades a las cuales affecta en cuenta superior
                    lstCentroCosto = Motor.LeerConfiguracion(9108, "0");
                    // Turns the comma list from configuration into a quoted SQL IN list: "A,B"
                    // becomes "'A','B'", and the default "0" becomes "'0'". It is used only by the
                    // option 2 query.
                    lstCentroCosto = "'" + lstCentroCosto.Replace(",", "','") + "'";

                    // Engine-specific concatenation operator, used to append '%' to bound values
                    // so that LIKE matches by prefix. For example, a centro costo of "01" matches
                    // codes such as "0105".
                    strConcat = Motor.Sql.Concat();
                    // Text output gets a literal ",00" after each rounded amount, while XLSX keeps
                    // the bare number. A total of 1234.56 is written as "1235,00" in TXT and
                    // "1235" in XLSX.
                    strsplitmm = Resultado.ToUpper() == "XLSX" ? "" : ",00";

                    // Each CrearParam call below puts a named placeholder into the SQL text. The
                    // ValorParam calls after the switch fill those placeholders by the same four
                    // names, so names must match exactly.
                    using (IDbCommand dcDetalle = Motor.CrearCommand(cnBD))
                    {
                        // Each option builds a different query. If parameter 4 is not 1, 2 or 3,
                        // sSQL stays empty.
                        if (iOpcion == 1)
                        {
                            //Generación Archivos Maestros
                            string sTexto = ResultadoParametro(6)?.ToString()?.Replace("'", "''");
                            // Returns one row per group of payroll, unit and list values,
                            // totalling value for income concepts of classes VN and RJ. The unit's
                            // CDP, ordering officer and issuer come from the
                            // UnidadPresupuestalMaestroSIIF value list, whose valor2 must prefix
                            // the payroll code. The free text from parameter 6 fills both
                            // TextoJustificado and UrlDescripcion; its single quotes are doubled
                            // so the literal stays valid SQL.
                            sSQL = "SELECT 1 AS Consecutivo, lv.valor3 AS Unidad, CURRENT_TIMESTAMP AS FechaRegistro, lv.valor4 AS NoCDP, " +
                                "SUM(l.valor) AS valor_total, " +
                                "(SELECT CODSALIDA FROM aliasnumerodet_th WHERE codaliasnumero = 'TIPODOCMAESTROSIIF') as TipoDocumento,  " +
                                "(SELECT NITEMPRESA FROM empresa_tpp) as NumDocumento, lv.valor5 AS Ordenador, 'AC' AS MedioPago, " +
                                "(SELECT CODSALIDA FROM aliasnumerodet_th WHERE codaliasnumero = 'TIPOCUEMAESTROSIIF') AS TipoCuentaBancaria, " +
                                "(SELECT cuenta FROM BANCOSEMPRESA_TCL) AS CuentaBancaria, " +
                                "(SELECT BANCONIT FROM BANCOSEMPRESA_TCL BE JOIN BANCO_TH B ON BE.CODBANCO = B.CODBANCO ) AS EntidadFinanciera, " +
                                "'" + sTexto + "' AS TextoJustificado, " +
                                "19 AS TipoDocSoporte, l.CODNOMINA AS NumeroDocSoporte, CURRENT_TIMESTAMP AS FechaSolicitud, lv.valor6 AS Expedidor, " +
                                "'' AS SinDatos1, '' AS SinDatos2, '' AS Notas, '' AS UrlDocumentoDigitalizado, '" + sTexto + "' AS UrlDescripcion " +
                                " FROM liquidacion_tcl  l INNER JOIN  LISTAVALOR_TH lv ON lv.valor1 = l.codunidad AND codlistavalor = 'UnidadPresupuestalMaestroSIIF' " +
                                "AND l.codnomina like lv.valor2 " + strConcat + " '%' INNER JOIN grupoprocedenciadet_tcl gp ON l.codprocedencia = gp.codprocedencia " +
                                "WHERE l.CODGASTO IS NOT NULL AND l.CODNOMINA = " + Motor.CrearParam(dcDetalle, "Liquidacion") + " AND " +
                                "l.codunidad = " + Motor.CrearParam(dcDetalle, "UnidadPresupuestal") + " AND gp.codgrupoprocedencia = " + Motor.CrearParam(dcDetalle, "Procedencias") +
                                " AND l.codcentrocosto LIKE " + Motor.CrearParam(dcDetalle, "CentroCosto") + strConcat + " '%' " +
                                "AND UPPER(l.tipoconcepto) = 'I' AND upper(l.claseconcepto) IN ('VN', 'RJ') GROUP BY l.CODNOMINA, l.codunidad, lv.valor3, lv.valor4, lv.valor5, lv.valor6 ";
                        }
                        else if (iOpcion == 2)
                        {
                            //Generación Archivos Detalle_2
                            sSQL = "select '1' as ConsecutivoMaestro, '1' as ConsecutivoDetalle, lv.valor7 as DependenciaAfectacionGastos, lp.codgasto as PosicionGastos, " +
                                "lv.valor8 as FuenteFinanciacion, lv.valor9 as RecursoPresupuestal, '01' as SituacionFondos, sum(lp.valor) as ValorPesos " +
                                "FROM ( " +
                                "select  l.codunidad, l.codnomina, " +
                                "case  " +
                                "when cp.codpadre is not null and l.codunidad IN (" + lstCentroCosto + ") then cp.codpadre else l.CODGASTO " +
                                "end as codgasto, " +
                                "sum(valor) as valor " +
                                "" +
                                "from  " +
                                "liquidacion_tcl l INNER JOIN cuentapresupuestal_tcl cp " +
                                "ON l.codgasto = cp.codcuentapresupuestal INNER JOIN grupoprocedenciadet_tcl gp " +
                                "ON l.codprocedencia = gp.codprocedencia " +
                                "WHERE  " +
                                "l.CODGASTO IS NOT NULL AND upper(l.claseconcepto) IN ('VN', 'RJ') AND UPPER(l.tipoconcepto) = 'I' AND " +
                                "l.CODNOMINA = " + Motor.CrearParam(dcDetalle, "Liquidacion") + " AND " +
                                "l.codunidad = " + Motor.CrearParam(dcDetalle, "UnidadPresupuestal") + " AND gp.codgrupoprocedencia = " + Motor.CrearParam(dcDetalle, "Procedencias") +
                                " AND l.codcentrocosto LIKE " + Motor.CrearParam(dcDetalle, "CentroCosto") + strConcat + " '%' " +
                                "GROUP BY  " +
                                "l.codnomina, l.codgasto, cp.codpadre, l.codunidad " +
                                ") lp INNER JOIN LISTAVALOR_TH lv ON lv.valor1 = lp.codunidad AND codlistavalor = 'UnidadPresupuestalMaestroSIIF' " +
                                "AND lp.codnomina like lv.valor2  " + strConcat + " '%' group by  " +
                                "lp.codgasto, lv.valor7,  lv.valor8,  lv.valor9 ";
                        }
                        else if (iOpcion == 3)
                        {
                            //Generación Archivos PAC
                            sSQL = "select  1 as ConsecutivoMaestro, " +
                                "1 as NumeroRegistros, valor3 as DependenciaAfectacionPAC, valor10 as PosicionCatalogoPAC, '" + ((DateTime)ResultadoParametro(5)).ToString("yyyy-MM-dd") +
                                "' as FechaProgramada, SUM(l.valor) as ValorPago, '05' as AtributoLinealPago " +
                                "from  LISTAVALOR_TH lv INNER JOIN liquidacion_tcl l ON lv.valor1 = l.codunidad AND codlistavalor = 'UnidadPresupuestalMaestroSIIF' " +
                                "AND l.codnomina like lv.valor2 " + strConcat + " '%' INNER JOIN grupoprocedenciadet_tcl gp ON l.codprocedencia = gp.codprocedencia " +
                                "WHERE  l.CODGASTO IS NOT NULL  AND l.CODNOMINA = " + Motor.CrearParam(dcDetalle, "Liquidacion") + " AND l.codunidad = " + Motor.CrearParam(dcDetalle, "UnidadPresupuestal") +
                                " AND gp.codgrupoprocedencia = " + Motor.CrearParam(dcDetalle, "Procedencias") +
                                " AND l.codcentrocosto LIKE " + Motor.CrearParam(dcDetalle, "CentroCosto") + strConcat + " '%' " +
                                "AND UPPER(l.tipoconcepto) = 'I' AND upper(l.claseconcepto) IN ('VN', 'RJ') " +
                                " GROUP BY l.codunidad, lv.valor3,  lv.valor10 ";
                        }
                        // Only assigned once one of the three branches has filled sSQL.
                        dcDetalle.CommandText = sSQL;

                        // Parameters 0 to 3 are the same filters for every option: liquidation,
                        // budget unit, procedence group and cost-centre prefix.
                        Motor.ValorParam(dcDetalle, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dcDetalle, "UnidadPresupuestal", ResultadoParametro(1));
                        Motor.ValorParam(dcDetalle, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(dcDetalle, "CentroCosto", ResultadoParametro(3));

                        using (IDataReader drDetalle = dcDetalle.ExecuteReader())
                        {
                            // Crea dinamicamente el texto con los nombres de las columnas, para el caso de XLSX se toma y se almacena en variable para pasar a XLSX
                            if (Resultado.ToUpper() == "XLSX" && iOpcion == 1)
                            {
                                // Twenty-two header fields, each ending in the separator, in the
                                // same order as the twenty-two fields written per row below.
                                sbDatosXls.Append("CONSECUTIVO" + NombreColumna);
                                sbDatosXls.Append("UNIDAD" + NombreColumna);
                                sbDatosXls.Append("FECHA DE REGISTRO" + NombreColumna);
                                sbDatosXls.Append("NO. CDP" + NombreColumna);
                                sbDatosXls.Append("VALOR TOTAL A COMPROMETER" + NombreColumna);
                                sbDatosXls.Append("TIPO DOCUMENTO" + NombreColumna);
                                sbDatosXls.Append("NO. DE DOCUMENTO" + NombreColumna);
                                sbDatosXls.Append("ORDENADOR" + NombreColumna);
                                sbDatosXls.Append("MEDIO DE PAGO" + NombreColumna);
                                sbDatosXls.Append("TIPO CUENTA BANCARIA" + NombreColumna);
                                sbDatosXls.Append("CUENTA BANCARIA" + NombreColumna);
                                sbDatosXls.Append("ENTIDAD FINANCIERA" + NombreColumna);
                                sbDatosXls.Append("TEXTO JUSTIFICADO" + NombreColumna);
                                sbDatosXls.Append("TIPO DOC SOPORTE" + NombreColumna);
                                sbDatosXls.Append("NÚMERO DOC SOPORTE" + NombreColumna);
                                sbDatosXls.Append("FECHA SOLICITUD" + NombreColumna);
                                sbDatosXls.Append("EXPEDIDOR" + NombreColumna);
                                // The two columns with no title are written as a bare separator,
                                // which keeps the column count aligned with the SinDatos fields of
                                // each row.
                                sbDatosXls.Append(NombreColumna ?? ""); // campo vacio sin nombre
                                sbDatosXls.Append(NombreColumna ?? ""); // campo vacio sin nombre
                                sbDatosXls.Append("NOTAS" + NombreColumna);
                                sbDatosXls.Append("URL DOCUMENTO DIGITALIZADO" + NombreColumna);
                                sbDatosXls.Append("URL DESCRIPCIÓN" + NombreColumna);
                                // Writes the header line. The builder is cleared at the top of
                                // each row iteration, so it is reused for data.
                                prcHerramientas.EscribirLinea(sbDatosXls, true, false, 0);
                            }
                            else if (Resultado.ToUpper() == "XLSX" && iOpcion == 2)
                            {
                                sbDatosXls.Append("CONSECUTIVO MAESTRO" + NombreColumna);
                                sbDatosXls.Append("CONSECUTIVO DETALLE" + NombreColumna);
                                sbDatosXls.Append("DEPENDENCIA DE AFECTACIÓN DE GASTOS" + NombreColumna);
                                sbDatosXls.Append("POSICIÓN DE GASTOS" + NombreColumna);
                                sbDatosXls.Append("FUENTE DE FINANCIACIÓN" + NombreColumna);
                                sbDatosXls.Append("RECURSO PRESUPUESTAL" + NombreColumna);
                                sbDatosXls.Append("SITUACIÓN DE FONDOS" + NombreColumna);
                                sbDatosXls.Append("VALOR EN PESOS" + NombreColumna);

                                prcHerramientas.EscribirLinea(sbDatosXls, true, false, 0);
                            }
                            else if (Resultado.ToUpper() == "XLSX" && iOpcion == 3)
                            {
                                sbDatosXls.Append("CONSECUTIVO MAESTRO" + NombreColumna);
                                sbDatosXls.Append("NÚMERO DE REGISTRO" + NombreColumna);
                                sbDatosXls.Append("DEPENDENCIA DE AFECTACIÓN DE PAC" + NombreColumna);
                                sbDatosXls.Append("POSICIÓN DEL CATÁLOGO DE PAC" + NombreColumna);
                                sbDatosXls.Append("FECHA PROGRAMADA" + NombreColumna);
                                sbDatosXls.Append("VALOR DEL PAGO" + NombreColumna);
                                sbDatosXls.Append("ATRIBUTOS LÍNEA DE PAGO" + NombreColumna);

                                prcHerramientas.EscribirLinea(sbDatosXls, true, false, 0);
                            }

                            // Every row updates the request status with the current row number, so
                            // progress can be seen while the reader is consumed.
                            while (drDetalle.Read())
                            {
                                sbDatosXls.Clear(); // Limpio el string para que tome los datos del detalle

                                dFila += decimal.One;
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                                if (iOpcion == 1)
                                {
                                    // The query's constant Consecutivo column (index 0) is
                                    // replaced by the running counter, so rows are numbered 1, 2,
                                    // 3.
                                    sbDatosXls.Append(dFila.ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(1)?.ToString() + NombreColumna); // Unidad
                                    // The date and total columns are cast directly. They must come
                                    // back from the provider as DateTime and decimal, otherwise
                                    // the cast throws and the request ends in Error.
                                    sbDatosXls.Append(((DateTime)drDetalle.GetValue(2)).ToString("yyyy-MM-dd") + NombreColumna);  // FechaRegistro
                                    sbDatosXls.Append(drDetalle.GetValue(3).ToString() + NombreColumna);    // NoCDP
                                    // ToString("0") rounds to a whole number before the optional
                                    // ",00" suffix is added.
                                    sbDatosXls.Append(((decimal)drDetalle.GetValue(4)).ToString("0") + strsplitmm + NombreColumna);    // Valor Total
                                    sbDatosXls.Append(drDetalle.GetValue(5).ToString() + NombreColumna);   // TipoDocumento
                                    sbDatosXls.Append(drDetalle.GetValue(6).ToString() + NombreColumna); // NumDocumento
                                    sbDatosXls.Append(drDetalle.GetValue(7).ToString() + NombreColumna);    // ORDENADOR
                                    sbDatosXls.Append(drDetalle.GetValue(8).ToString() + NombreColumna);                                                                                                      // MEDIO DE PAGO
                                    sbDatosXls.Append(drDetalle.GetValue(9).ToString() + NombreColumna);    // TipoCuentaBancaria
                                    sbDatosXls.Append(drDetalle.GetValue(10).ToString() + NombreColumna);     // CuentaBancaria
                                    sbDatosXls.Append(drDetalle.GetValue(11).ToString() + NombreColumna);       // EntidadFinanciera
                                    sbDatosXls.Append(drDetalle.GetValue(12).ToString() + NombreColumna);  // TextoJustificado
                                    sbDatosXls.Append(drDetalle.GetValue(13).ToString() + NombreColumna);   // TipoDocSoporte
                                    sbDatosXls.Append(drDetalle.GetValue(14).ToString() + NombreColumna); // NumeroDoc Soporte
                                    sbDatosXls.Append(((DateTime)drDetalle.GetValue(15)).ToString("yyyy-MM-dd") + NombreColumna); // FechaSolicitud
                                    sbDatosXls.Append(drDetalle.GetValue(16).ToString() + NombreColumna);  // Expedidor
                                    // Columns 17 to 20 are empty literals in the query, so only
                                    // separators are written for them. Column 21 (UrlDescripcion)
                                    // is read again below.
                                    sbDatosXls.Append(NombreColumna);   // campo SinDatos
                                    sbDatosXls.Append(NombreColumna);   // campo SinDatos 2
                                    sbDatosXls.Append(NombreColumna);   // Notas
                                    sbDatosXls.Append(NombreColumna);  // UrlDocumentoDigitalizado
                                    sbDatosXls.Append(drDetalle.GetValue(21).ToString() + NombreColumna); //URL DESCRIPCIÓN
                                }

                                // The query's two constant consecutive columns are ignored. The
                                // master consecutive is fixed at "1" and the detail consecutive
                                // takes the running row counter.
                                if (iOpcion == 2)
                                {
                                    sbDatosXls.Append("1" + NombreColumna); //Consecutivo Maestro: fijo en 1
                                    sbDatosXls.Append(dFila.ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(2)?.ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(3).ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(4).ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(5).ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(6).ToString() + NombreColumna);
                                    sbDatosXls.Append(((decimal)drDetalle.GetValue(7)).ToString("0") + strsplitmm + NombreColumna);
                                }
                                // Columns 0 and 1 of the PAC query are replaced by fixed "1"
                                // values. The programmed date (index 4) arrives already formatted
                                // as yyyy-MM-dd text from the query.
                                if (iOpcion == 3)
                                {
                                    sbDatosXls.Append("1" + NombreColumna); //Consecutivo Maestro: fijo en 1
                                    sbDatosXls.Append("1" + NombreColumna); //Consecutivo Detalle: fijo en 1
                                    sbDatosXls.Append(drDetalle.GetValue(2).ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(3).ToString() + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(4).ToString() + NombreColumna);
                                    sbDatosXls.Append(((decimal)drDetalle.GetValue(5)).ToString("0") + strsplitmm + NombreColumna);
                                    sbDatosXls.Append(drDetalle.GetValue(6).ToString() + NombreColumna);
                                }
                                // The helper returns the builder to use from here on. It is
                                // assigned back so that the line written, and the next Clear, use
                                // the replaced content.
                                if (bCterEspeciales) //reemplaza los caracteres especiales que vienen en el string
                                    sbDatosXls = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatosXls);

                                // Hands the current reader row to the helper before the line is
                                // written.
                                prcHerramientas.GenerarNodoGuia(drDetalle);

                                // Same call as for the header, so header and data lines go to the
                                // same output file.
                                prcHerramientas.EscribirLinea(sbDatosXls, true, false, 0);
                            }

                        }
                    }
                    // The text file is finished before conversion or insertion, and each step is
                    // recorded in the request status.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    if (Resultado.ToUpper() == "XLSX")
                    {
                        // Converts the single-character separator to the char the text-to-Excel
                        // conversion splits on.
                        Char cTipoDeco = char.Parse(NombreColumna);
                        // Builds a workbook from the generated pipe-delimited text and returns its
                        // path, which the following lines open, adjust and overwrite in place.
                        string txtToExcel = prcHerramientas.TextToExcel(cTipoDeco, "ArchivoMaestroSIIF", "Datos");

                        SLDocument sl = new SLDocument(txtToExcel);
                        // Auto-fits every used column, from 1 to the worksheet's column count.
                        int dc_num = sl.GetWorksheetStatistics().NumberOfColumns;
                        sl.AutoFitColumn(1, dc_num);
                        SLStyle styler = sl.CreateStyle();
                        // "@" is the Excel text number format. Applied to column 10, it stops its
                        // values from being read as numbers, for example losing leading zeros.
                        styler.FormatCode = "@";
                        sl.SetColumnStyle(10, styler);
                        sl.SaveAs(txtToExcel);
                        // The saved workbook at the same path is the file attached to the request.
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, txtToExcel);
                    }
                    else
                    {
                        // Non-XLSX output is stored as a TXT file.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }
                    // Terminado is set only after the file is inserted. Any earlier failure goes
                    // to the catch and leaves the request in Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                finally
                {
                    if (Connection != null) Connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                // Stores the full exception text, including the stack, as the request's error
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The outer finally runs even if the inner try was never entered.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        /// <summary>
        /// Reads the iIndex-th Param node (zero-based) under PeticionReporte/Params in document
        /// order. If TipoDato is "F", the Valor text is parsed as a DateTime in exact "yyyy/MM/dd"
        /// form; for example "2024/03/31" becomes a DateTime, while "31/03/2024" throws a
        /// FormatException. Any other type is returned as the raw string. A missing index or node
        /// throws, and the error reaches Ejecutar's handlers.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal icod;
            object iValor;
            string sTipo;
            XmlDocument document = new XmlDocument();
            document.LoadXml(sParamXML);
            XmlNode root = document.GetElementsByTagName("PeticionReporte")[0];
            XmlNode paramnode = (root.SelectSingleNode("Params")).SelectNodes("Param")[iIndex];
            icod = decimal.Parse(paramnode.SelectSingleNode("Cod").InnerText);
            sTipo = paramnode.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipo == "F")
                iValor = DateTime.ParseExact(paramnode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                iValor = paramnode.SelectSingleNode("Valor").InnerText.ToString();
            return iValor;
        }
        #endregion
    }
}
