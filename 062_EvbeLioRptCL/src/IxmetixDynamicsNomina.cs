/*
 * Builds a semicolon-separated text file of payroll accounting lines for one payroll run and
 * stores it against a report request. Inicializar must run first: it keeps the request XML, the
 * request code and two flags, and records the starting status. Ejecutar then opens a connection
 * and runs two queries, a detail query and a bank-group summary query, writing each row through
 * the shared HerramientasReportes writer. It then finishes the file and inserts it.
 * ResultadoParametro supplies the payroll code, a trailing text field and the file date from the
 * request XML, while PeticionBD records progress, completion or any exception on the request.
 */
using System;
using System.Data;

using System.Data.OleDb;
using System.Text;
using System.Xml;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class IxmetixDynamicsNomina : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writer shared by both queries in Ejecutar: it is started before the first row, receives
        /// every line and is finished before the file is inserted.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar; the finally block checks it again and
        /// closes it if it is still open.
        /// </summary>
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request code given to Inicializar; every status change made in Ejecutar is recorded
        /// against it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each built line is replaced by the result of ReemplazarCaracteresEspeciales
        /// before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Request XML read by ResultadoParametro; it stays empty until Inicializar runs.
        /// </summary>
        private string sParamXML = "";
             
        /// <summary>
        /// Creates the writer, request-status and report helpers on the given engine; the request
        /// details arrive later through Inicializar.
        /// </summary>
        public IxmetixDynamicsNomina(Motor MotorBD) : base (MotorBD)
		{
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
		}

        /// <summary>
        /// Ignores its argument and runs Ejecutar(), giving the work an entry point that takes a
        /// single object parameter.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole export in one pass. An exception from either query, the writer or the
        /// insert is caught and stored as the request's error state with its full text, and the
        /// connection is then closed.
        /// </summary>
        public void Ejecutar()
        {
            string Extension = "TXT"; 
            string sTipoNomina = "IxmetixDinamycsNomina"; 
            string ArchivoStream = "LIQUIDACION_TCL";
            // Row counter shared by both queries, so the numbering and the progress messages
            // continue from the detail rows into the summary rows.
            decimal iRegistro = 0;
            Encoding sEncoding = Encoding.Default;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call; the file is started with
                    // sTipoNomina, ArchivoStream, bArchivoBase and the system default encoding.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoNomina, ArchivoStream, bArchivoBase, sEncoding);

                    StringBuilder sb = new StringBuilder();
                    string sSeparador = ";";

                    using (IDbCommand cm = Motor.CrearCommand(cnBD))
                    {
                        string CMDTMP = "FINDDINANOMINA";

                        // Detail query for the payroll code in parameter 0. A liquidation row
                        // becomes a journal line of type '1' when its concept is in collection
                        // FINDDINANOMINA and its account mapping has SECUENCIA equal to the
                        // collection's SIGNO. A negative value flips the account nature and is
                        // made positive, so CUENTATIPO 'D' with VALOR -150 gives nature 'C' and
                        // 150. CODCONCEPTO is the budget account only when one exists and the
                        // value is not negative. The area and program dimensions are filled only
                        // for accounts starting with '5'. The third-party dimension falls back to
                        // the employee code.
                        cm.CommandText = "SELECT " + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(2).ToString())) + ", " +
                                         "CODCONCEPTO, CODCUENTA, CUENTA, DIVISA, NATURALEZA,"+
                                         "PERFILCONTABLE, TAXGROUP, TAXITEMGROUP, TAXCODE, TIPOLINEADIARIO,"+
                                         "SUM(VALOR), DIMENSIONAREA, DIMENSIONCENCOSTO, DIMENSIONPROGRAMA, DIMENSIONTERCERO FROM" +
                                        "(SELECT " +
                                        "L.FECHANOMINA," +
                                        "(CASE WHEN EXISTS (SELECT 'X' FROM CUENTAPRESUPUESTAL_TCL CP WHERE CP.CODCUENTAPRESUPUESTAL=CU.CODCUENTA AND L.VALOR >= 0)"+
                                            "THEN (SELECT CUENTAPRESUPUESTAL FROM CUENTAPRESUPUESTAL_TCL CP2 WHERE CP2.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)" +
                                            "ELSE '' END" +
                                        ") CODCONCEPTO," +
                                        "CU.CODCUENTA," +
                                        "C.CONCEPTO CUENTA," +
                                        "'COP' DIVISA," +
                                        "(CASE WHEN L.VALOR < 0 THEN (CASE WHEN CU.CUENTATIPO = 'D' THEN 'C' ELSE 'D' END) ELSE CU.CUENTATIPO END) NATURALEZA," +
                                        "'' PERFILCONTABLE," +
                                        "'' TAXGROUP," +
                                        "'' TAXITEMGROUP," +
                                        "''TAXCODE," +
                                        "'1' TIPOLINEADIARIO," +
                                        "ABS(L.VALOR) VALOR," +
                                        "(CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' " +
										"				THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END) DIMENSIONAREA," +
                                        "CE.CODALTERNO DIMENSIONCENCOSTO," +
                                        "(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND " +
										"		AD2.CODENTRADA=CE.CODALTERNO AND SUBSTR(CU.CODCUENTA,1,1) = '5')" +
										"		THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CE.CODALTERNO) ELSE '' END) DIMENSIONPROGRAMA," +
                                        "(CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO' AND " +
										"		AD2.CODENTRADA=CU.CODCUENTA) THEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE" +
										"		" + Motor.Sql.ConvChar("L.CODEMPLEADO") + " END) DIMENSIONTERCERO" +
                                        " FROM" +
                                        " LIQUIDACION_TCL L" +
                                        " INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='FINDDINANOMINA' AND CC.CODCONCEPTO = L.CODCONCEPTO" +
                                        " INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO" +
                                        " INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA" +
                                        " INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO " +
                                        " INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO" +
                                        " LEFT JOIN TERCEROS_TCL TE ON TE.CODTERCERO=C.CODTERCERO" +
                                        " LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1" +
                                        " WHERE L.CODNOMINA=" + Motor.CrearParam(cm, "Liquidacion", ResultadoParametro(0)) + " AND CC.SIGNO = CU.SECUENCIA) " +
                                        " GROUP BY FECHANOMINA, CODCONCEPTO, CODCUENTA, CUENTA, DIVISA, NATURALEZA," +
                                        "         PERFILCONTABLE, TAXGROUP, TAXITEMGROUP, TAXCODE, TIPOLINEADIARIO,"+ 
                                        "         DIMENSIONAREA, DIMENSIONCENCOSTO, DIMENSIONPROGRAMA, DIMENSIONTERCERO";
                        // The outer SELECT sums the amounts of inner rows that agree on the
                        // payroll date and on every other column. Column 0 is always the date from
                        // parameter 2, so groups from different payroll dates still carry the same
                        // written date.
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // The builder is reused across rows, so it is emptied first.
                                sb.Clear();

                                iRegistro += 1;
                                // Status is updated on rows 1, 500, 1000 and so on, so a run of
                                // 1,200 rows reports at 1, 500 and 1000.
                                if (iRegistro == 1 || iRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Proceso), "En Proceso Detalle - Fila: " + iRegistro.ToString());

                                // Column 0 is parsed with the current culture and written as
                                // day/month/year; each field is followed by a semicolon.
                                sb.Append(DateTime.Parse(dr.GetValue(0).ToString()).ToString("dd/MM/yyyy") + sSeparador);
                                sb.Append(dr.GetValue(1).ToString() + sSeparador);
                                sb.Append(dr.GetValue(2).ToString() + sSeparador);
                                sb.Append(dr.GetValue(3).ToString() + sSeparador);
                                sb.Append(dr.GetValue(4).ToString() + sSeparador);
                                sb.Append(dr.GetValue(5).ToString() + sSeparador);
                                sb.Append(dr.GetValue(6).ToString() + sSeparador);
                                sb.Append(dr.GetValue(7).ToString() + sSeparador);
                                sb.Append(dr.GetValue(8).ToString() + sSeparador);
                                sb.Append(dr.GetValue(9).ToString() + sSeparador);
                                sb.Append(dr.GetValue(10).ToString() + sSeparador); //VALOR
                                // Index 11 is SUM(VALOR); index 10 is the journal line type.
                                sb.Append(dr.GetValue(11).ToString() + sSeparador);
                                sb.Append(dr.GetValue(12).ToString() + sSeparador);
                                sb.Append(dr.GetValue(13).ToString() + sSeparador);
                                sb.Append(dr.GetValue(14).ToString() + sSeparador);
                                sb.Append(dr.GetValue(15).ToString() + sSeparador);
                                // Parameter 1 closes the line with no trailing separator, giving
                                // 17 fields; ResultadoParametro parses the request XML again for
                                // it on every row.
                                sb.Append(ResultadoParametro(1).ToString());
                                
                                // Replacement runs on the finished line, including the parameter 1
                                // text.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // GenerarNodoGuia receives the reader positioned on the current
                                // row, before the line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false);
                            }
                        }

                            // Summary query: it produces one credit line of type '3' per payroll
                            // date, company NIT and bank group, only for bank groups listed under
                            // alias FINDDINABANCONETO. It keeps the same concept and
                            // SIGNO/SECUENCIA filters as the detail query. VALOR adds
                            // debit-account amounts and subtracts the rest, so debits of 1000 and
                            // credits of 200 give 800. It is not passed through ABS, so a net
                            // negative keeps its sign. The account and third-party columns hold
                            // the company NIT, and the cost center is the fixed '260'.
                            cm.CommandText = "SELECT " + Motor.Sql.Fecha(DateTime.Parse(ResultadoParametro(2).ToString())) + "," +
                            "'' CODCONCEPTO," + 
                            "EP.NITEMPRESA CODCUENTA," + 
                            "'NÓMINA '" + Motor.Sql.Concat() + "LB.CODNOMINA CUENTA," +                        
                            "'COP' DIVISA," +
                            "'C' NATURALEZA," +
                            "'' PERFILCONTABLE," +
                            "'' TAXGROUP," +

                            "'' TAXITEMGROUP," +
                            "''TAXCODE," +
                            "'3' TIPOLINEADIARIO, " +
                            "SUM(CASE WHEN CU.CUENTATIPO = 'D' THEN L.VALOR ELSE -L.VALOR END) VALOR," +
                            "'' DIMENSIONAREA," +
                            "'260' DIMENSIONCENCOSTO," +
                            "'' DIMENSIONPROGRAMA," +
                            "EP.NITEMPRESA DIMENSIONTERCERO," +
                            "BG.CODBANCOGRUPO" +
                            " FROM" +
                            " LIQUIDACION_TCL L" +
                            " INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='FINDDINANOMINA' AND CC.CODCONCEPTO = L.CODCONCEPTO"+
                            " INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO" +
                            " INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA" +
                            " INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO " +
                            " INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO"+
                            " INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA"+
                            " LEFT JOIN TERCEROS_TCL TE ON TE.CODTERCERO=C.CODTERCERO" +
                            " LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1" +
                            " LEFT JOIN BANCOGRUPODET_TCL BG ON LB.CODBANCO = BG.CODBANCO " +
                            " WHERE L.CODNOMINA = " + Motor.CrearParam(cm, "Liquidacion", ResultadoParametro(0)) +
                            " AND BG.CODBANCOGRUPO IN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'FINDDINABANCONETO')"+
                            " AND CC.SIGNO = CU.SECUENCIA"+
                            " group by L.FECHANOMINA, '', EP.NITEMPRESA, 'NÓMINA '" + Motor.Sql.Concat() + "LB.CODNOMINA, 'COP', 'C', " +
                            "'', '', '', '', '3', " +
                            "'', '260', '',EP.NITEMPRESA,BG.CODBANCOGRUPO " +
                            "";

                            // The first reader is already closed by its using block before cm runs
                            // again, since both readers use the same connection.
                            using (IDataReader dr = cm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    sb.Clear();

                                    iRegistro += 1;
                                    if (iRegistro == 1 || iRegistro % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Proceso), "En Proceso Detalle - Fila: " + iRegistro.ToString());

                                    // Only columns 0 to 15 are written; column 16, the bank group,
                                    // is selected but not placed into the line.
                                    sb.Append(DateTime.Parse(dr.GetValue(0).ToString()).ToString("dd/MM/yyyy") + sSeparador);
                                    sb.Append(dr.GetValue(1).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(2).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(3).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(4).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(5).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(6).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(7).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(8).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(9).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(10).ToString() + sSeparador); //VALOR
                                    sb.Append(dr.GetValue(11).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(12).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(13).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(14).ToString() + sSeparador);
                                    sb.Append(dr.GetValue(15).ToString() + sSeparador);
                                    sb.Append(ResultadoParametro(1).ToString());

                                    if (bCterEspeciales)
                                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sb, true, false);


                                }
                            }
                    }

                    // The writer must be finished before InsertarArchivoPlano, which stores the
                    // file under CodPeticion with the TXT extension.
                    bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Proceso), "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Proceso), "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, Extension);

                    // Terminado is set only after the insert returns without throwing.
                    bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Terminado), "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // The full exception text, including the stack trace, becomes the request's status
                // message.
                bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Error), ex.ToString());
            }

            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar, which reads every value stored here.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one from the constructor before the first status is
            // written.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, (enumPeticionEstado.Proceso), "Iniciando...");
        }

        /// <summary>
        /// Returns the parameter at zero-based position iIndex under PeticionReporte/Params. It is
        /// a DateTime when TipoDato is 'F', otherwise the raw Valor text. Ejecutar uses index 0 for
        /// the payroll code, index 1 for the last field of each line and index 2 for the file date.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodigo;
            object sValor;
            string sTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is read. If it is missing, or Params is
            // missing, the returned null makes the next call throw. If iIndex is past the last
            // Param, the same happens at the Cod lookup. Ejecutar records these exceptions as an
            // error.
            XmlNode oNodoPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];

            XmlNode oNodoParam = oNodoPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodigo = decimal.Parse(oNodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = oNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date text must match yyyy/MM/dd exactly or FormatException is thrown; with a null
            // provider the '/' stands for the current culture's date separator.
            if (sTipoDato == "F") sValor = DateTime.ParseExact(oNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValor = oNodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return sValor;
        }
    }
}
