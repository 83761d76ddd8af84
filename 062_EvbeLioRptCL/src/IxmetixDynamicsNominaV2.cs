/*
 * Builds a semicolon-separated flat text file of payroll accounting lines for one payroll run,
 * read from the liquidation tables. Inicializar stores the request XML, the request code and two
 * flags, and marks the request as in process. Ejecutar then opens a connection and runs a detail
 * query grouped by account and dimensions, followed by a net query per bank group. It writes each
 * row as one line through HerramientasReportes and stores the finished file against the request.
 * ResultadoParametro re-reads the stored XML to supply the payroll code (parameter 0) and a value
 * appended to every line (parameter 1), so Inicializar must run before Ejecutar.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EVROLIN.HG.Proceso;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    /*<Doc>
    <Descripcion>Generacion archivo plano prog para Ixmetix</Descripcion>
    <Historial>Marzo/2016</Historial>
    </Doc>*/

    public class IxmetixDynamicsNominaV2 : BaseBD, IArchivosPLanos
    {
        #region Conexión Y Clases Generales
        /// <summary>
        /// Drives the file lifecycle in the order Ejecutar uses it: start the file, write lines,
        /// finish it, then insert it for the request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar; the finally block also closes it if it is still
        /// open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created here and created again in Inicializar, so status updates use the instance built
        /// there.
        /// </summary>
        PeticionBD bdPeticion;
        private HG.Comun.UtilHG Funcion;
        private UtilRptBD Util;
        #endregion

        #region Atributos
        /// <summary>
        /// Request whose status every CambiarEstado call updates; it stays 0 until Inicializar sets
        /// it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Request parameters as XML text; ResultadoParametro parses it on every call, so it must
        /// hold valid XML before Ejecutar runs.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// When true, each finished line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so both steps see the same
        /// setting.
        /// </summary>
        private bool bArchivoBase;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds every helper on the Motor held by BaseBD, so all of them share the same database
        /// engine.
        /// </summary>
        public IxmetixDynamicsNominaV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #endregion

        #region IArchivosPLanos
        /// <summary>
        /// Interface entry point; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        public void Ejecutar()
        {
            string sNombreArchivo = "IxmetixDinamycsNomina";
            string sModulo = "LIQUIDACION_TCL";
            // Row counter shared by both queries, so the progress numbering of the net section
            // continues from the detail count.
            decimal cont = 0;

            try
            {
                using (this.cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Encoding.Default is the system's default code page, so the bytes written
                    // depend on the host machine.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sModulo, bArchivoBase, System.Text.Encoding.Default );
                    StringBuilder linea = new StringBuilder();

                    #region Comandos
                    using (IDbCommand cm = this.Motor.CrearCommand(cnBD))
                    {
                        string sCodFuente = "FINDDINANOMINA";


                        // Inner select yields one row per liquidation line whose concept is in
                        // collection FINDDINANOMINA and whose CC.SIGNO equals CU.SECUENCIA. A
                        // negative value flips the nature ('D' becomes 'C', anything else becomes
                        // 'D') and is written as ABS, so -1500 on a 'D' account becomes 'C' with
                        // 1500. The account row matching the liquidation's schema is used when one
                        // exists; otherwise only rows whose schema is null or 0 match. Area and
                        // program dimensions are filled only for accounts starting with '5'. The
                        // third-party dimension falls back to the employee code. The outer query
                        // sums rows that share every other column.
                        cm.CommandText = @" SELECT FECHANOMINA, CODCONCEPTO, CODCUENTA, CUENTA, DIVISA, NATURALEZA,
                               PERFILCONTABLE, TAXGROUP, TAXITEMGROUP, TAXCODE, TIPOLINEADIARIO,
                               SUM(VALOR), DIMENSIONAREA, DIMENSIONCENCOSTO, DIMENSIONPROGRAMA, DIMENSIONTERCERO FROM
                            (SELECT
                            L.FECHANOMINA,
                            (CASE WHEN EXISTS (SELECT 'X' FROM CUENTAPRESUPUESTAL_TCL CP WHERE CP.CODCUENTAPRESUPUESTAL=CU.CODCUENTA AND L.VALOR >= 0)
                                THEN (SELECT CUENTAPRESUPUESTAL FROM CUENTAPRESUPUESTAL_TCL CP2 WHERE CP2.CODCUENTAPRESUPUESTAL=CU.CODCUENTA)
                                ELSE '' END
                            ) CODCONCEPTO,
                            CU.CODCUENTA,
                            C.CONCEPTO CUENTA,
                            'COP' DIVISA,
                            (CASE WHEN L.VALOR < 0 THEN (CASE WHEN CU.CUENTATIPO = 'D' THEN 'C' ELSE 'D' END) ELSE CU.CUENTATIPO END) NATURALEZA,
                            '' PERFILCONTABLE,
                            '' TAXGROUP,
                            '' TAXITEMGROUP,
                            ''TAXCODE,
                            '1' TIPOLINEADIARIO,
                            ABS(L.VALOR) VALOR,
                            (CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) IS NOT NULL AND SUBSTR(CU.CODCUENTA,1,1) = '5' 
								THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENAREA',CE.CODCENTROCOSTO) ELSE '' END) DIMENSIONAREA,
                            CE.CODALTERNO DIMENSIONCENCOSTO,
                            (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENPROGRAM' AND
								AD2.CODENTRADA=CE.CODALTERNO AND SUBSTR(CU.CODCUENTA,1,1) = '5')
								THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENPROGRAM',CE.CODALTERNO) ELSE '' END) DIMENSIONPROGRAMA,
                            (CASE WHEN EXISTS (SELECT 'X' FROM ALIASNUMERODET_TH AD2 WHERE AD2.CODALIASNUMERO='FINDDINADIMENTERCERO' AND
								AD2.CODENTRADA=CU.CODCUENTA) THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRTH('FINDDINADIMENTERCERO',CU.CODCUENTA) ELSE
								" + Motor.Sql.ConvChar("L.CODEMPLEADO") + @" END) DIMENSIONTERCERO
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='FINDDINANOMINA' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO AND CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO
                                AND CU3.CODESQUEMA = L.CODESQUEMA) THEN CU.CODESQUEMA ELSE case when cu.codesquema is null then 0 else cu.codesquema end END = CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO AND CU3.CODESQUEMA = L.CODESQUEMA) THEN L.CODESQUEMA ELSE 0 END
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            LEFT JOIN TERCEROS_TCL TE ON TE.CODTERCERO=C.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1
                            WHERE L.CODNOMINA=" + Motor.CrearParam(cm, "Liquidacion", ResultadoParametro(0)) + @" AND CC.SIGNO = CU.SECUENCIA) 
                            GROUP BY FECHANOMINA, CODCONCEPTO, CODCUENTA, CUENTA, DIVISA, NATURALEZA,
                                    PERFILCONTABLE, TAXGROUP, TAXITEMGROUP, TAXCODE, TIPOLINEADIARIO,
                                    DIMENSIONAREA, DIMENSIONCENCOSTO, DIMENSIONPROGRAMA, DIMENSIONTERCERO";
                        // Columns are read by position 0–15, so the SELECT order above must stay
                        // in step with the Append calls below.
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            string sSeparador = ";";
                            while (dr.Read())
                            {
                                linea.Clear();
                                cont++;
                                // Progress is reported on the first row and then on rows 500, 1000
                                // and so on.
                                if (cont == 1 || (cont) % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont.ToString());

                                // The date text is parsed with the current culture and written as
                                // day/month/year.
                                linea.Append(((DateTime.Parse(dr.GetValue(0).ToString())).ToString("dd/MM/yyyy")) + sSeparador);
                                linea.Append((dr.GetValue(1).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(2).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(3).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(4).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(5).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(6).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(7).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(8).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(9).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(10).ToString()) + sSeparador);
                                // Index 11 is the summed value; its text follows the current
                                // culture's number format.
                                linea.Append((dr.GetValue(11).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(12).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(13).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(14).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(15).ToString()) + sSeparador);
                                // Seventeenth field with no trailing separator; this re-parses the
                                // request XML for every line written.
                                linea.Append(ResultadoParametro(1).ToString());

                                // The helper returns a builder that replaces linea, so later steps
                                // use the cleaned text.
                                if (this.bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                                // The guide node is built from the current reader row before the
                                // line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(linea, true);
                            }
                        }

                        #region Cuenta Neto
                        // Produces one credit line (type '3') per payroll date and bank group. Its
                        // account is the company tax id, and the text is 'NÓMINA ' joined to the
                        // payroll code. The value is the sum of values on 'D' accounts minus the
                        // values on all other accounts, with no ABS, so the amount can be
                        // negative. Only bank groups listed as outputs of alias FINDDINABANCONETO
                        // pass the WHERE clause, which also drops lines whose bank has no group
                        // despite the LEFT JOIN. CODBANCOGRUPO is the 17th column; it only splits
                        // the groups and is never written.
                        cm.CommandText = @"SELECT
                            L.FECHANOMINA,
                            '' CODCONCEPTO,
                            EP.NITEMPRESA CODCUENTA,
                            'NÓMINA '" + Motor.Sql.Concat() + @"LB.CODNOMINA CUENTA,
                            'COP' DIVISA,
                            'C' NATURALEZA,
                            '' PERFILCONTABLE,
                            '' TAXGROUP,
                            '' TAXITEMGROUP,
                            ''TAXCODE,
                            '3' TIPOLINEADIARIO, 
                            SUM(CASE WHEN CU.CUENTATIPO = 'D' THEN L.VALOR ELSE -L.VALOR END) VALOR,
                            '' DIMENSIONAREA,
                            '260' DIMENSIONCENCOSTO,
                            '' DIMENSIONPROGRAMA,
                            EP.NITEMPRESA DIMENSIONTERCERO,
                            BG.CODBANCOGRUPO
                            FROM
                            LIQUIDACION_TCL L
                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION='FINDDINANOMINA' AND CC.CODCONCEPTO = L.CODCONCEPTO
                            INNER JOIN CUENTACONCEPTO_TCL CU ON CU.CODCONCEPTO=L.CODCONCEPTO AND CU.TIPOCONCEPTO = L.TIPOCONCEPTO AND CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO
                                AND CU3.CODESQUEMA = L.CODESQUEMA) THEN CU.CODESQUEMA ELSE case when cu.codesquema is null then 0 else cu.codesquema end END = CASE WHEN EXISTS (SELECT 'X' FROM CUENTACONCEPTO_TCL CU3 WHERE CU3.CODCONCEPTO = L.CODCONCEPTO AND CU3.TIPOCONCEPTO = L.TIPOCONCEPTO AND CU3.CODESQUEMA = L.CODESQUEMA) THEN L.CODESQUEMA ELSE 0 END
                            INNER JOIN CUENTASCONTABLES_TCL CO ON CO.CODCUENTA=CU.CODCUENTA
                            INNER JOIN CENTROCOSTO_TPP CE ON CE.CODCENTROCOSTO=L.CODCENTROCOSTO 
                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                            INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                            LEFT JOIN TERCEROS_TCL TE ON TE.CODTERCERO=C.CODTERCERO
                            LEFT JOIN EMPRESA_TPP EP ON EP.CODEMPRESA = 1
                            LEFT JOIN BANCOGRUPODET_TCL BG ON LB.CODBANCO = BG.CODBANCO 
                            WHERE L.CODNOMINA = " + Motor.CrearParam(cm, "Liquidacion", ResultadoParametro(0)) + @"
                            AND BG.CODBANCOGRUPO IN (SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'FINDDINABANCONETO')
                            AND CC.SIGNO = CU.SECUENCIA
                            group by L.FECHANOMINA, '', EP.NITEMPRESA, 'NÓMINA '" + Motor.Sql.Concat() + @"LB.CODNOMINA, 'COP', 'C', 
                            '', '', '', '', '3', 
                            '', '260', '',EP.NITEMPRESA,BG.CODBANCOGRUPO 
                            ";

                        // Same line layout as the detail section, written to the same file after
                        // all detail lines.
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            string sSeparador = ";";
                            while (dr.Read())
                            {
                                linea.Clear();
                                cont++;
                                if (cont == 1 || (cont) % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + cont.ToString());

                                linea.Append(((DateTime.Parse(dr.GetValue(0).ToString())).ToString("dd/MM/yyyy")) + sSeparador);
                                linea.Append((dr.GetValue(1).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(2).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(3).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(4).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(5).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(6).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(7).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(8).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(9).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(10).ToString()) + sSeparador);
                                // Here index 11 is the signed net sum, so a minus sign can reach
                                // the file.
                                linea.Append((dr.GetValue(11).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(12).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(13).ToString()) + sSeparador);
                                linea.Append((dr.GetValue(14).ToString()) + sSeparador);
                                // Index 15 is the last written field; index 16, the bank group, is
                                // skipped.
                                linea.Append((dr.GetValue(15).ToString()) + sSeparador);
                                linea.Append(ResultadoParametro(1).ToString());

                                if (this.bCterEspeciales)
                                    linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(linea, true);
                            }
                        }
                        #endregion Cuenta Neto

                    }
                    #endregion

                    // The file is finished before it is inserted, and the request is marked
                    // Terminado only after the insert succeeds.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the full exception text is stored as the request's
                // Error status; the file is not inserted.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // On the normal path the using block has already disposed the connection; this
                // close covers failures raised after it was assigned.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores what Ejecutar needs and sets the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A fresh PeticionBD is created on the current Motor before the first status change.
            this.bdPeticion = new PeticionBD(this.Motor);
            this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }





        /// <summary>
        /// Resultado Parametro XML
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal CodParam;
            object Valor;
            string TipoDato;
            XmlDocument xmlDoc = new XmlDocument();
            // The whole XML is parsed again on every call, with no caching between calls.
            xmlDoc.LoadXml(sParamXML);
            // Uses only the first PeticionReporte element.
            XmlNode xmlPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // Takes the Param child at zero-based iIndex, so 0 is the payroll code and 1 the
            // per-line value; an index beyond the list gives null, and the next line then throws.
            XmlNode xmlParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            CodParam = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            TipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must match yyyy/MM/dd exactly and come back as a DateTime; any other
            // type returns the raw text.
            if (TipoDato == "F")
                Valor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();



            // The result is an object, so callers get either a DateTime or a string.
            return Valor;
        }
        #endregion

    }
}
