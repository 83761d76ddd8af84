/*
 * Builds a semicolon-separated flat file of accounting journal lines for one third party, based on
 * payroll liquidation data, and stores it against a report petition while reporting progress on
 * that petition. Inicializar must run first: it stores the parameter XML and petition code that
 * Ejecutar and ResultadoParametro read. Ejecutar picks a concept collection from parameter 0 and
 * runs two queries on one connection, writing every row of both through the shared
 * HerramientasReportes instance. The first query yields per-account detail lines; the second
 * yields summary lines per third-party NIT and payroll prefix. ResultadoParametro re-reads the XML
 * on every call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class IxmetixDynamicsTercerosV2 : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Shared file builder: it is initialized once, receives every line from both queries, and
        /// is then finished and inserted as the petition's file.
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still check and
        /// close it after an exception.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Petition whose state is updated throughout; it stays 0 until Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each built line is passed through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so both calls
        /// see the same flag.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Empty until Inicializar runs; ResultadoParametro then fails on LoadXml, and Ejecutar's
        /// catch marks the petition as Error.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers from the database engine; the PeticionBD made here is replaced by a
        /// new one in Inicializar.
        /// </summary>
        public IxmetixDynamicsTercerosV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameters read: 0 selects the concept collection, 1 the third party, 2 and 3 form a
        /// payroll code prefix, 4 an exact liquidation code, 5 a value appended to every line, 6
        /// the posting date. Errors are not rethrown; they end up in the petition state.
        /// </summary>
        public void Ejecutar()
        {
            string strNomMedio = "IxmetixDinamycsTerceros";
            string strNomArchivoOri = "LIQUIDACION_TCL";
            // Shared by both queries, so the row numbers in progress messages keep counting across
            // the second result set.
            decimal NumReg = 0;
            

            try
            {
                IDbCommand cmdBD;
                IDataReader drEmpleado;

                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();

                // Must precede any EscribirLinea call, because every row of both queries is
                // written through this same instance.
                prcHerramientas.inicializarGeneracionArchivo(strNomMedio, strNomArchivoOri, bArchivoBase, System.Text.Encoding.Default);
                StringBuilder sbLinea = new StringBuilder();
                // Each line has sixteen query columns, each followed by this separator, then
                // parameter 5 with no separator after it.
                string strSep = ";";
                string col = "";

                using (cmdBD = Motor.CrearCommand(cnBD))
                {
                    // Maps the codes "1" to "10" to a collection code, which is concatenated into
                    // both queries. Any other value leaves col empty, so the joins look for
                    // collection code ''.
                    switch (ResultadoParametro(0).ToString())
                    {
                        case "1":
                            //Embargados
                            col = "FINDDINAEMBARGOS";
                            break;
                        case "2":
                            //Aportes
                            col = "FINDDINAAPORTES";
                            break;
                        case "3":
                            //Sindicato
                            col = "FINDDINASINDICATO";
                            break;
                        case "4":
                            //Libranzas
                            col = "FINDDINALIBRANZAS";
                            break;
                        case "5":
                            //Fondo
                            col = "FINDDINAAFC";
                            break;
                        case "6":
                            //Medicina Prepagada
                            col = "FINDDINAPREPAGADA";
                            break;
                        case "7":
                            //FNA
                            col = "FINDDINAFNA";
                            break;
                        case "8":
                            //Prestaciones Sociales
                            col = "FINDDINAPRESTACIONES";
                            break;
                        case "9":
                            //Cotizaciones Seguridad Social
                            col = "FINDDINASEGSOCIAL";
                            break;
                        case "10":
                            //Cotizaciones a cxc
                            col = "FINDDINASEGSOCCAUSAC";
                            break;
                    }

                    // Detail query. The date comes from parameter 6, re-parsed from its string
                    // form. The CUENTACONCEPTO join matches the liquidation's scheme when an
                    // account row exists for it; otherwise it falls back to rows whose scheme is
                    // null or 0. For example, with L.CODESQUEMA 3 and no row for scheme 3, only
                    // rows with scheme null or 0 match. DIMENSIONAREA is filled only for accounts
                    // starting with '5'. DIMENSIONTERCERO falls back to the employee code.
                    cmdBD.CommandText = @"SELECT
                            " + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(6).ToString())) + @",
                            (CASE WHEN EXISTS (SELECT 'X' FROM CUENTAPRESUPUESTAL_TCL CP WHERE CP.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)
                                THEN (SELECT CUENTAPRESUPUESTAL FROM CUENTAPRESUPUESTAL_TCL CP2 WHERE CP2.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)
                                ELSE '' END
                            ) CODCONCEPTO,
                            CU.CODCUENTA,
                            C.CONCEPTO, --CO.CUENTACONTABLE CUENTA,
                            'COP' DIVISA,
                            CU.CUENTATIPO NATURALEZA,
                            '' PERFILCONTABLE,
                            '' TAXGROUP,
                            '' TAXITEMGROUP,
                            ''TAXCODE,
                            '1' TIPOLINEADIARIO,
                            SUM(L.VALOR)
                            ,(CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END) DIMENSIONAREA
                            ,CE.CODALTERNO DIMENSIONCENCOSTO
                            ,(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND AD2.CODENTRADA=CU.CODCUENTA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + @"CE.CODALTERNO)
                            THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CU.CODCUENTA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + @"CE.CODALTERNO) ELSE '' END) DIMENSIONPROGRAMA
                            ,(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO' AND AD2.CODENTRADA=CU.CODCUENTA)
                            THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE  " + Motor.Sql.ConvChar("L.CODEMPLEADO") + @" END) DIMENSIONTERCERO
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='" + col + @"' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO AND CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO
                                AND CU3.CODESQUEMA = L.CODESQUEMA) THEN CU.CODESQUEMA ELSE CASE WHEN CU.CODESQUEMA IS NULL THEN 0 ELSE CU.CODESQUEMA END END = CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO AND CU3.CODESQUEMA = L.CODESQUEMA) THEN L.CODESQUEMA ELSE 0 END
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=L.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 ";

                    // Prefix mode needs both parameter 2 other than "2000" and parameter 3 other
                    // than "00". For example, "2024" and "05" give LIKE '202405%'. If either holds
                    // its default, the exact code in parameter 4 is used instead.
                    if (ResultadoParametro(2).ToString() != "2000" && ResultadoParametro(3).ToString() != "00")
                    {
                        cmdBD.CommandText += "WHERE L.CODNOMINA like " + Motor.CrearParam(cmdBD, "Nomina", ResultadoParametro(2)?.ToString() + ResultadoParametro(3)?.ToString() + "%") + " AND ";
                    }
                    else
                    {
                        cmdBD.CommandText += "WHERE L.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", ResultadoParametro(4)) + " AND ";
                    }
                    // Keeps only account rows whose SECUENCIA equals the collection's SIGNO. Rows
                    // are grouped per concept, account and dimension values, so each output line
                    // carries a summed value.
                    cmdBD.CommandText += @"L.CODTERCERO = " + Motor.CrearParam(cmdBD, "Tercero", ResultadoParametro(1)) + @"
                            AND CC.SIGNO = CU.SECUENCIA
                            group by L.CODCONCEPTO, CU.CODCUENTA, C.CONCEPTO, 'COP', CU.CUENTATIPO, '', '', '', '', 
                            '1', (CASE WHEN ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' THEN ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END),
                            CE.CODALTERNO, (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND AD2.CODENTRADA=CU.CODCUENTA||'-'||CE.CODALTERNO)
                            THEN ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CU.CODCUENTA||'-'||CE.CODALTERNO) ELSE '' END), (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO'
                            AND AD2.CODENTRADA=CU.CODCUENTA) THEN ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE " + Motor.Sql.ConvChar("L.CODEMPLEADO") + @"  END)
                            ORDER BY L.CODCONCEPTO, CU.CUENTATIPO";

                    // Every column is read with GetValue(...).ToString(), so a database null
                    // becomes an empty field; column 0 must parse as a date or the whole run
                    // fails.
                    using (drEmpleado = cmdBD.ExecuteReader())
                    {
                        while (drEmpleado.Read())
                        {
                            sbLinea.Clear();

                            NumReg++;
                            // The petition is updated on the first row and on every 500th row, for
                            // example at rows 1, 500 and 1000, which limits database writes.
                            if (NumReg == 1 || NumReg % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumReg.ToString());

                            //Datos del Empleado
                            sbLinea.Append(DateTime.Parse(drEmpleado.GetValue(0).ToString()).ToString("dd/MM/yyyy") + strSep);
                            sbLinea.Append(drEmpleado.GetValue(1).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(2).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(3).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(4).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(5).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(6).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(7).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(8).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(9).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(10).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(11).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(12).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(13).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(14).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(15).ToString() + strSep);
                            // Closes the line with parameter 5 as the seventeenth field.
                            sbLinea.Append(ResultadoParametro(5).ToString());

                            // The method returns a builder that replaces sbLinea; later rows call
                            // Clear on whichever builder is current.
                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            // Receives the current reader row before the line is written.
                            prcHerramientas.GenerarNodoGuia(drEmpleado);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                    }

                    //Reg que afectan cuenta por pagar

                    cmdBD.CommandText = @"SELECT
                            " + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(6).ToString())) + @",
                            '' CODCONCEPTO,
                            TE.NIT CODCUENTA,
                            'NÓMINA '" + Motor.Sql.Concat() + @"SUBSTR(LB.CODNOMINA,1,6) CUENTA,
                            'COP' DIVISA,
                            'C' NATURALEZA,
                            '' PERFILCONTABLE,
                            '' TAXGROUP,
                            '' TAXITEMGROUP,
                            ''TAXCODE,
                            '3' TIPOLINEADIARIO, 
                            SUM(L.VALOR) VALOR,
                            '' DIMENSIONAREA,
                            " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINATERCEROS','" + col + @"') DIMENSIONCENCOSTO,
                            '' DIMENSIONPROGRAMA,
                            TE.NIT DIMENSIONTERCERO
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='" + col + @"' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO = L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO AND CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO
                                AND CU3.CODESQUEMA = L.CODESQUEMA) THEN CU.CODESQUEMA ELSE CASE WHEN CU.CODESQUEMA IS NULL THEN 0 ELSE CU.CODESQUEMA END END = CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO AND CU3.CODESQUEMA = L.CODESQUEMA) THEN L.CODESQUEMA ELSE 0 END
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                            INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=L.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1 ";

                    // Starts the WHERE of the second query, with the same period rule as the
                    // first. That query sums the collection's values into one line per third-party
                    // NIT and first six characters of the payroll code, with nature 'C', journal
                    // line type '3', and a cost center taken from the alias of the collection
                    // code.
                    if (ResultadoParametro(2).ToString() != "2000" && ResultadoParametro(3).ToString() != "00")
                    {
                        cmdBD.CommandText += "WHERE L.CODNOMINA like " + Motor.CrearParam(cmdBD, "Nomina", ResultadoParametro(2)?.ToString() + ResultadoParametro(3)?.ToString() + "%") + " AND ";
                    }
                    else
                    {
                        cmdBD.CommandText += "WHERE L.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion", ResultadoParametro(4)) + " AND ";
                    }
                    // Unlike the first query, there is no ORDER BY here, so these summary lines
                    // follow the detail lines in whatever order the database returns them.
                    cmdBD.CommandText += @"L.CODTERCERO = " + Motor.CrearParam(cmdBD, "Tercero", ResultadoParametro(1)) + @"
                            AND CC.SIGNO = CU.SECUENCIA
                            group by '', TE.NIT, 'NÓMINA '" + Motor.Sql.Concat() + @"SUBSTR(LB.CODNOMINA,1,6), 'COP', 'C', 
                            '', '', '', '', '3', 
                            '', '260', '',TE.NIT 
                            ";

                    // Lines from this reader are appended to the same file, after all the detail
                    // lines, using the same seventeen-field layout.
                    using (drEmpleado = cmdBD.ExecuteReader())
                    {
                        while (drEmpleado.Read())
                        {
                            sbLinea.Clear();

                            NumReg++;
                            if (NumReg == 1 || NumReg % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumReg.ToString());

                            //Datos del Empleado
                            sbLinea.Append(DateTime.Parse(drEmpleado.GetValue(0).ToString()).ToString("dd/MM/yyyy") + strSep);
                            sbLinea.Append(drEmpleado.GetValue(1).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(2).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(3).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(4).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(5).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(6).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(7).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(8).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(9).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(10).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(11).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(12).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(13).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(14).ToString() + strSep);
                            sbLinea.Append(drEmpleado.GetValue(15).ToString() + strSep);
                            sbLinea.Append(ResultadoParametro(5).ToString());

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            prcHerramientas.GenerarNodoGuia(drEmpleado);
                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                    }
                }

                // Generation is finished before the file is inserted with the petition code and
                // type "TXT"; only after both steps is the petition marked Terminado.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }//Fin del try
            catch (Exception ex)
            {
                // The exception is logged, and its full text becomes the petition's Error message.
                // If it happens mid-loop, the finish and insert steps are skipped.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on both success and failure; the check avoids closing a connection that
                // never opened.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }//Fin del metodo Ejecutar

        /// <summary>
        /// Must be called before Ejecutar. It stores the XML and the petition code, copies the two
        /// flags into the fields Ejecutar reads, and records the petition as "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the PeticionBD made in the constructor, then records the first state for
            // the now-known petition code.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }//Fin del metodo Inicializar

        /// <summary>
        /// Takes the first PeticionReporte element and returns the Param at the given zero-based
        /// position under its Params node. Type "F" gives a DateTime parsed from yyyy/MM/dd; any
        /// other type gives the raw text. For example, Valor "2024/05/31" with TipoDato "F" becomes
        /// 31 May 2024.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal codigo;
            object valor;
            string tipoDato;
            XmlDocument x = new XmlDocument();
            // The XML is parsed again on every call, so each ResultadoParametro call in a row loop
            // repeats the full parse.
            x.LoadXml(sParamXML);

            XmlNode nNode = x.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param yields a null node, and the next line then throws
            // NullReferenceException.
            XmlNode Parametro = nNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric, or decimal.Parse throws, even though the parsed value is not
            // returned.
            codigo = decimal.Parse(Parametro.SelectSingleNode("Cod").InnerText);
            tipoDato = Parametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // The comparison is case-sensitive and exact; "f" falls through to the string branch.
            if (tipoDato == "F")
                valor = DateTime.ParseExact(Parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valor = Parametro.SelectSingleNode("Valor").InnerText.ToString();
            return valor;
        }//Fin del metodo ResultadoParametro
    }//Fin de la clase IxmetixDynamicsTercerosV2 
}
