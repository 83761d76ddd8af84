/*
 * Builds a fixed-width payment text file from payroll liquidation data. It writes one header
 * record of type "01" for each company debit-account row, then one detail record of type "02" for
 * each grouped third-party deduction, all through HerramientasReportes. Inicializar has to run
 * first, because Ejecutar reads the parameter XML, the request code and both flags that it stores.
 * Ejecutar fetches positional parameters through ResultadoParametro, runs the header and detail
 * queries on one connection, and counts records while totalling the truncated amounts. It then
 * overwrites two control fields with those figures, stores the file and sets the request to
 * Terminado, or to Error with the exception text.
 */
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using SpreadsheetLight;
using EVROLIN.HG.Comun;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using EvbeLio;
// using EvbeLio.HG.Modelo.Estructura; (no part declares this namespace)
using EvbeLio.Rpt;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Uses the inherited Motor for connections, commands, parameter binding, SQL concatenation
    /// syntax and configuration reads.
    /// </summary>
    public class ArchivoMaestroBancoPopularV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Shared by every step of Ejecutar: inicializarGeneracionArchivo is called before any
        /// EscribirLinea, and SobreEscribir and TerminarGeneracionArchivo only after the last line.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Kept as a field so that the finally block in Ejecutar can still reach the connection
        /// after an exception inside the using block.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar; it records the state of
        /// request CodPeticion (Proceso, Terminado or Error).
        /// </summary>
        private PeticionBD bdPeticion;

        private UtilHG Funcion;

        /// <summary>
        /// These four fields are set only by Inicializar. Until it runs, CodPeticion is 0,
        /// sParamXML is empty and both flags are false.
        /// </summary>
        private long CodPeticion;
        private String sParamXML = "";
        bool bCterEspeciales;
        bool bArchivoBase;

        public ArchivoMaestroBancoPopularV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();            
        }

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameter positions used here: 0 Liquidacion, 1 Esquemas, 2 Procedencias, 3 BancoDebito,
        /// 4 file date, 5 PersonaJuridica, 6 service code, 7 CentroCosto prefix, 8
        /// SecuenciaInterna. Any exception ends in the request's Error state and is not rethrown.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "ArchivoMaestroBancoPopularV2";
            string sLiquidacionBasename = "0";
            string nomina = "0";
            string sNombreProceso = "ArchivoMaestroBancoPopularV2";

            StringBuilder sbCadena;
            Int64 iNumeroRegistro = 0;

            DateTime fecha;
            decimal valor = 0;
            decimal valorTotal = 0;
            decimal cantidadRegistros = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Opens the output before any query so that header and detail lines go to the
                    // same file; bArchivoBase is passed through unchanged from Inicializar.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sNombreProceso, bArchivoBase);
                    #region Valor de parametros
                    string codigoServicio = ResultadoParametro(6).ToString();

                    // A parameter with TipoDato "F" comes back as a DateTime, so it is turned into
                    // text and parsed again with the current culture. Text that does not parse as
                    // a date sends the whole run to Error.
                    fecha = DateTime.Parse(ResultadoParametro(4).ToString());
                    #endregion

                    using (IDbCommand cmdCabecera = Motor.CrearCommand())
                    {
                        #region Armando Cabecera Archivo Maestro
                        // Prefixes the company account with '000' when tipocuenta is 'A' and with
                        // '110' otherwise. For example, type 'A' with cuenta 123456789 gives
                        // CuentaE3 '000123456789'. Only BancosEmpresa_TCL rows with CodEmpresa 1
                        // and the chosen debit bank are read.
                        cmdCabecera.CommandText = " Select Emp.PersonaJuridica as Empresa, (case bem.tipocuenta when 'C' then '110' when 'A' then '000'  else '110' end " + Motor.Sql.Concat() + " bem.cuenta) as CuentaE3, Emp.NitPersonaJuridica as Nit " +
                            " From  PersonaJuridica_TPP Emp, BancosEmpresa_TCL BEm " +
                            " Where BEm.CodEmpresa=1 and emp.codpersonajuridica=" + Motor.CrearParam(cmdCabecera, "PersonaJuridica") + " And BEm.CodBanco =" + Motor.CrearParam(cmdCabecera, "BancoDebito");

                        Motor.ValorParam(cmdCabecera, "BancoDebito", ResultadoParametro(3));
                        Motor.ValorParam(cmdCabecera, "PersonaJuridica", ResultadoParametro(5));
                        cmdCabecera.Connection = cnBD;

                        // Created once here; the detail loop below reuses it and clears it for
                        // each row.
                        sbCadena = new StringBuilder();

                        using (IDataReader drCabecera = cmdCabecera.ExecuteReader())
                        {
                            // Writes one header line for each returned row; when no row matches,
                            // the file gets no "01" record.
                            while (drCabecera.Read())
                            {
                                sbCadena.Clear();
                                sbCadena.Append("01");
                                sbCadena.Append(fecha.ToString("yyyyMMdd"));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(0).ToString(), 16, ' '));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(1).ToString(), 12, ' '));
                                sbCadena.Append(Funcion.RPad(drCabecera.GetValue(2).ToString(), 10, ' '));
                                // Six pipes, the same width as the six-character record count
                                // passed later to SobreEscribir(1, ...).
                                sbCadena.Append("|".PadLeft(6, '|'));
                                // A '0' followed by 17 pipes; the 17 pipes match the 17 characters
                                // (15 digits plus "00") passed later to SobreEscribir(2, ...).
                                sbCadena.Append(("0") + "|".PadLeft(17, '|'));
                                sbCadena.Append(" ".PadLeft(12, ' '));
                                sbCadena.Append(Funcion.RPad(codigoServicio, 10, ' '));
                                sbCadena.Append(" ".PadLeft(71, ' '));
                                sbCadena.Append("V ");
                                sbCadena.Append(" ".PadLeft(40, ' '));
                                // ReemplazarCaracteresEspeciales returns a builder that replaces
                                // sbCadena, so the reassignment is what makes the replaced text
                                // reach EscribirLinea.
                                if (bCterEspeciales)
                                    sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);

                                prcHerramientas.GenerarNodoGuia(drCabecera);
                                // The third argument is true here, for the header. The result is
                                // kept in iNumeroRegistro and passed into the next EscribirLinea
                                // call.
                                iNumeroRegistro = prcHerramientas.EscribirLinea(sbCadena, true, true, iNumeroRegistro);
                            }
                        }
                        #endregion
                    }

                    using (IDbCommand cmdDetalle = Motor.CrearCommand())
                    {
                        #region Armando Detalle del Archivo Maestro
                        // Sums deduction lines (TIPOCONCEPTO 'D', claseconcepto 'VN' or 'RJ') per
                        // third party and account for one payroll, scheme group and origin group.
                        // Cost centres match by prefix through the appended '%'. The LEFT JOIN on
                        // list 'POPUV2' puts the concept code into VALIDAR when that concept and
                        // third party are listed, otherwise ''. CUENTATIPO '1' becomes 'A', '2'
                        // becomes 'C', and anything else NULL.
                        cmdDetalle.CommandText = "SELECT COALESCE(LV.VALOR1,'') VALIDAR, \r\n                                                TC.NIT,\r\n                                                TC.TERCERO,\r\n                                                BC.CODACH,\r\n                                                CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END TIPOCUENTA,\r\n                                                TC.NUMCUENTA,\r\n                                                e.nitpersonajuridica,\r\n                                                e.personajuridica,\r\n                                                SUM(L.VALOR) VALOR\r\n                                                FROM\r\n                                                LIQUIDACIONBASE_TCL LB \r\n                                                    INNER JOIN LIQUIDACION_TCL L  ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION \r\n                                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = LB.VINCULACIONDET  \r\n                                                    INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VC ON VD.NUMVINCULACION = VC.NUMVINCULACION AND VD.VINCULACIONDET = VC.VINCULACIONDET\r\n                                                    INNER JOIN CONCEPTO_TCL CO ON (CO.CODCONCEPTO = L.CODCONCEPTO)\r\n                                                    INNER JOIN ESQUEMAGRUPODET_TCL EGD ON (L.CODESQUEMA = EGD.CODESQUEMA)\r\n                                                    INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON (L.CODPROCEDENCIA = GPD.CODPROCEDENCIA)\r\n                                                    LEFT JOIN TERCEROS_TCL TC ON TC.CODTERCERO = L.CODTERCERO\r\n                                                    LEFT JOIN BANCO_TH BC ON BC.CODBANCO = TC.CODBANCO\r\n                                                    LEFT JOIN LISTAVALOR_TH LV ON (LV.VALOR1 = L.CODCONCEPTO AND LV.VALOR2 = TC.CODTERCERO AND CODLISTAVALOR = 'POPUV2')\r\n                                                    , personajuridica_TPP e\r\n                                                    WHERE \r\n                                                    LB.CODNOMINA=" + Motor.CrearParam(cmdDetalle, "Liquidacion") + " \r\n                                                    AND L.claseconcepto IN('VN', 'RJ') \r\n                                                    AND L.TIPOCONCEPTO = 'D'\r\n                                                    AND e.codpersonajuridica = " + Motor.CrearParam(cmdDetalle, "PersonaJuridica") + " \r\n                                                    AND EGD.CodEsquemaGrupo = " + Motor.CrearParam(cmdDetalle, "Esquemas") + " \r\n                                                    AND L.CODCENTROCOSTO LIKE  " + Motor.CrearParam(cmdDetalle, "CentroCosto") + Motor.Sql.Concat() + "'%' \r\n                                                    AND GPD.CodGrupoProcedencia = " + Motor.CrearParam(cmdDetalle, "Procedencias") + " \r\n                                                    GROUP BY \r\n                                                    COALESCE(LV.VALOR1,''), \r\n                                                    TC.NIT,\r\n                                                    TC.TERCERO,\r\n                                                    BC.CODACH,\r\n                                                    CASE CUENTATIPO WHEN '1' THEN 'A' WHEN '2' THEN 'C' END,\r\n                                                    TC.NUMCUENTA,\r\n                                                    e.nitpersonajuridica,\r\n                                                    e.personajuridica";

                        Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdDetalle, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmdDetalle, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdDetalle, "PersonaJuridica", ResultadoParametro(5));
                        Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(7));
                        cmdDetalle.Connection = cnBD;

                        using (IDataReader drDetalle = cmdDetalle.ExecuteReader())
                        {
                            string SecuenciaInterna = ResultadoParametro(8).ToString();
                            while (drDetalle.Read())
                            {
                                // A row with a non-empty VALIDAR (listed in POPUV2) is skipped
                                // entirely: it adds nothing to the count, the total or the file.
                                string validar = drDetalle.GetValue(0).ToString();
                                if (validar == "")
                                {
                                    sbCadena.Clear();

                                    cantidadRegistros += 1;

                                    // Column 4 (TIPOCUENTA) goes into sLiquidacionBasename and
                                    // column 5 (NUMCUENTA) into nomina; Nvl supplies " " when
                                    // either is null.
                                    sLiquidacionBasename = Funcion.Nvl(drDetalle, 4, " ").ToString();
                                    nomina = Funcion.Nvl(drDetalle, 5, " ").ToString();
                                    valor = decimal.Parse(drDetalle.GetValue(8).ToString());
                                    // Cents are dropped before totalling. For example, 1500.90 and
                                    // 200.40 become 1500 and 200, giving a control total of 1700.
                                    valor = decimal.Truncate(valor);
                                    valorTotal += valor;

                                    sbCadena.Append("02");//ClaseRegistro
                                    sbCadena.Append(Funcion.RPad(drDetalle.GetValue(1).ToString(), 15, ' '));//Nit
                                    // Whole amount followed by "00" as cents, filled with '0' to
                                    // width 18: 1500 becomes "150000" and then
                                    // "000000000000150000".
                                    sbCadena.Append(Funcion.LPad(valor.ToString() + "00", 18, '0'));//ValorTotal
                                    sbCadena.Append(Funcion.RPad(drDetalle.GetValue(2).ToString().Trim().Trim(), 22, ' '));//Nombre
                                    // A null CODACH becomes "0", so the nine-character bank code
                                    // field comes out as zeros.
                                    sbCadena.Append(Funcion.LPad(Funcion.Nvl(drDetalle, 3, "0").ToString(), 9, '0'));// CodigoBanco

                                    // The pairs passed map 'A' or '1' to "32" and 'C' or '2' to
                                    // "22", with "32" as the trailing argument for any other
                                    // value, such as the " " from a null type.
                                    sbCadena.Append(Funcion.Decode(sLiquidacionBasename,
                                                                    "A", "32",
                                                                    "1", "32",
                                                                    "C", "22",
                                                                    "2", "22",
                                                                    "32"));//TipoCuentaDestino

                                    sbCadena.Append(Funcion.RPad(nomina, 17, ' '));//NumeroCuentaDestino
                                    sbCadena.Append(Funcion.RPad(drDetalle.GetValue(6).ToString(), 15, ' '));//CedulaPagador
                                    sbCadena.Append("  ");
                                    sbCadena.Append(Funcion.RPad(codigoServicio, 10, ' '));
                                    // SecuenciaInterna is read once from parameter 8 before the
                                    // loop, and the same value goes on every detail line.
                                    sbCadena.Append(Funcion.RPad(SecuenciaInterna, 53, ' '));//SecuenciaInterna
                                    sbCadena.Append("V ");
                                    sbCadena.Append(" ".PadLeft(40, ' '));


                                    if (bCterEspeciales)
                                        sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);
                                    prcHerramientas.GenerarNodoGuia(drDetalle);
                                    // The third argument is false here, unlike the header call.
                                    iNumeroRegistro = prcHerramientas.EscribirLinea(sbCadena, true, false, iNumeroRegistro);
                                }
                            }
                        }
                        #endregion
                    }

                    //#########SOBREESCRIBE REGISTRO CONTROL 1 ########//
                    prcHerramientas.SobreEscribir(1, cantidadRegistros.ToString().PadLeft(6, '0').Substring(0, 6));

                    //##########SOBREESCRIBE REGISTRO CONTROL 2#########//
                    prcHerramientas.SobreEscribir(2, valorTotal.ToString().PadLeft(15, '0').Substring(0, 15) + "00");

                    // Both control fields are already overwritten at this point, since the count
                    // and total are only known after the detail loop. For example, 42 records and
                    // 1700 give "000042" and "00000000000170000"; a count longer than six digits
                    // keeps only its first six.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Stores the finished file as TXT against CodPeticion before the request is
                    // marked Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then records the full exception text as the request's Error
                // state; Ejecutar does not rethrow.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // On a normal exit the using block has already disposed the connection; this
                // closes it only if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Ejecutar depends on this call. Without it sParamXML stays empty, the first
        /// ResultadoParametro throws while loading the XML, and the run ends in Error for request
        /// 0.
        /// </summary>
        public void Inicializar(String ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the whole XML again on every call and takes the iIndex-th Param under the first
        /// PeticionReporte/Params, so parameters are known by position only. An index past the last
        /// Param yields null and a NullReferenceException. A Cod that does not parse as a decimal
        /// also throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal cod;
            object variable;
            string tipoDato;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode nodo = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoparametros = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            cod = decimal.Parse(nodoparametros.SelectSingleNode("Cod").InnerText);
            tipoDato = nodoparametros.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date values must use the "yyyy/MM/dd" form; any other TipoDato returns the raw Valor
            // text as a string.
            if (tipoDato == "F")
                variable = DateTime.ParseExact(nodoparametros.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                variable = nodoparametros.SelectSingleNode("Valor").InnerText.ToString();

            return variable;
        }
    }
}
