/*
 * Builds a semicolon-separated payment file for one payroll request. Parameters come from the
 * request XML by position. One SQL query joins each employee's summed INGRESOS and EGRESOS per
 * bank account with that employee's latest work-location detail up to a month-end cut-off. Each
 * result row becomes one line in one of three layouts, picked by parameter 8. Inicializar must run
 * before Ejecutar, because Ejecutar reads the XML, request code and flags that Inicializar stores.
 * HerramientasReportes opens the file, writes it row by row, closes it and stores it as TXT, while
 * PeticionBD records progress, completion or the exception text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using static EVROLIN.HG.BD.BaseBD;

namespace EvbeLio.Rpt.CL
{
    public class DallaraDispersionFondosArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: opened in Ejecutar before the query, fed one line per row, then
        /// closed and stored.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still reach the connection after
        /// the using block has ended or failed.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Request code under which every status change and the stored file are recorded; it stays
        /// zero until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each finished line passes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Request XML read by ResultadoParametro; it holds no XML until Inicializar runs, so every
        /// parameter read fails before then.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// All helpers share the same Motor, so status updates, alias lookups and the file store
        /// use one database engine.
        /// </summary>
        public DallaraDispersionFondosArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sPeticion = "DallaraDispersionFondosArchivo";
            string sTitulo = "DallaraDispersionFondosArchivo";
            string sSeparador = ";";
            string sCodComunicado = "";
            string sDescComunicado = "";
            decimal count = 0;
            decimal dTotalPagar = 0;
            try
            {
                // Parameter 0 is used both as the payroll code in the query and as the source of
                // the cut-off month: characters 1–4 are parsed as the year and 5–6 as the month,
                // so a value shorter than six characters or not numeric there throws and the run
                // ends in Error.
                int iAno = int.Parse(ResultadoParametro(0).ToString().Substring(0, 4));
                int iMes = int.Parse(ResultadoParametro(0).ToString().Substring(4, 2));
                // DaysInMonth gives the last day of that month, for example day 29 when the month
                // is 02 in a leap year, so every detail row starting within the month passes the
                // FechaIni <= FechaCorte test.
                DateTime dFechaCorte = new DateTime(iAno, iMes, DateTime.DaysInMonth(iAno, iMes));

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sPeticion, sTitulo, bArchivoBase);

                    // Layout selector: 1, 2 and 3 each build a different line, and any other value
                    // leaves the line empty, though it is still written.
                    int iOpcion = int.Parse(ResultadoParametro(8).ToString());

                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");

                        // SU sums INGRESOS and EGRESOS per employee and bank account for the
                        // payroll, limited to the procedencia group and bank group parameters. UB
                        // keeps, per employee, the detail row with the greatest FechaIni among
                        // TipoReg 1 or 2 on or before the cut-off, within the cost-center pattern
                        // and scheme group. An employee with several accounts therefore yields
                        // several rows.
                        cmdConsulta.CommandText = " SELECT E.NUMDOCUMENTO, E.CODTIPODOCUMENTO, EV.APELLIDO1, EV.APELLIDO2, EV.NOMBRE1, EV.NOMBRE2, E.DIRECCION, E.TELEFONO, UB.CODDEPARTAMENTO, UB.CODCIUDAD, UB.CIUDAD, UB.CODPAIS, SU.CODSUPERBANCARIA, SU.TIPOCUENTA, SU.NUMCUENTA, SU.INGRESOS, SU.EGRESOS, SU.FECHAFIN, UB.codesquema, UB.Codcargoempresa FROM (  SELECT  SIE.CODEMPLEADO,  SUM(SIE.SUMAINGRESOS) INGRESOS,  SUM(SIE.SUMAEGRESOS) EGRESOS,  b.codsuperbancaria,  lb.tipocuenta,  lb.numcuenta,  lb.fechafin  FROM sumingresosegresos_vicl SIE, LiquidacionBase_TCL lb, Banco_TH b  where SIE.codnomina = " + Motor.CrearParam(cmdConsulta, "Liquidacion") + "  AND SIE.codnomina = lb.codnomina  AND SIE.numvinculacion = lb.numvinculacion  AND b.codbanco = lb.codbanco  AND Exists (   Select 'X'   From   GrupoProcedenciaDet_TCL gp,   BancoGrupoDet_TCL be   WHERE gp.CodProcedencia = SIE.CodProcedencia   AND be.CodBanco = lb.CodBanco   AND gp.CodGrupoProcedencia = " + Motor.CrearParam(cmdConsulta, "Procedencias") + "   AND be.CodBancoGrupo = " + Motor.CrearParam(cmdConsulta, "BancoGrupo") + "  )  GROUP BY SIE.CODEMPLEADO, b.codsuperbancaria, lb.tipocuenta, lb.numcuenta, lb.fechafin ) SU, (  SELECT V.CODEMPLEADO, C.CODDEPARTAMENTO, C.CODCIUDAD, c.ciudad,VD.FECHAINI,d.codpais,vd.codesquema,vd.Codcargoempresa  FROM VINCULACIONDET_TPP VD, CIUDAD_TH C, Vinculacion_TPP v,departamento_th d  WHERE VD.NumVinculacion = V.NUMVINCULACION   AND vd.codcentrocosto LIKE " + Motor.CrearParam(cmdConsulta, "CentroCosto") + "  AND C.CODCIUDAD = VD.CODCIUDADUBICACIONLABORAL  AND vd.FechaIni IS NOT null  and d.coddepartamento = c.coddepartamento  AND VD.FECHAINI = (   SELECT MAX(VD1.FECHAINI) FROM VINCULACIONDET_TPP VD1, Vinculacion_TPP v1   WHERE VD1.NumVinculacion = V1.NUMVINCULACION   AND v1.CodEmpleado = v.CodEmpleado   AND vd1.TipoReg IN (1, 2)   AND vd1.FechaIni <= " + Motor.CrearParam(cmdConsulta, "FechaCorte", DbType.DateTime, 0) + "  )  AND Exists (   Select 'X'   From   EsquemaGrupoDet_TCL eg   Where eg.CodEsquema=vd.CodEsquema   AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdConsulta, "Esquemas") + "  ) ) UB, EMPLEADO_TPP E, EMPLEADO_VIPP EV WHERE EV.CODEMPLEADO = E.CODEMPLEADO AND SU.CODEMPLEADO = E.CODEMPLEADO AND UB.CODEMPLEADO = SU.CODEMPLEADO";

                        // Values bind by the names given to CrearParam in the text above; index 3
                        // feeds a LIKE, so wildcards in the cost-center parameter widen the match.
                        Motor.ValorParam(cmdConsulta, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdConsulta, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsulta, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmdConsulta, "CentroCosto", ResultadoParametro(3));
                        Motor.ValorParam(cmdConsulta, "BancoGrupo", ResultadoParametro(4));
                        Motor.ValorParam(cmdConsulta, "FechaCorte", dFechaCorte);

                        using (IDataReader dr = cmdConsulta.ExecuteReader())
                        {
                            // Read once before the loop because each ResultadoParametro call
                            // reloads and reparses the whole XML.
                            sCodComunicado = ResultadoParametro(5).ToString();
                            sDescComunicado = ResultadoParametro(6).ToString();
                            // Parameter 7 is parsed as a date, even when it arrives as a DateTime
                            // of type F and is turned back into text, and is then written as
                            // dd/MM/yyyy in every line; an unparseable value throws before any
                            // line is written.
                            string sTipoProceso = DateTime.Parse(ResultadoParametro(7).ToString()).ToString("dd/MM/yyyy");
                            StringBuilder sbLinea;
                            string sTipoIdentificacion, sCodDepartamento, sCelular, sCodigoCiudad, sCodBanco,sDireccion,sTelefono;

                            while (dr.Read())
                            {
                                count++;
                                // Progress is reported on the first row and then on every 500th
                                // row (500, 1000, …), keeping status writes low on large runs.
                                if (count == 1 || count % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + count);

                                // By position in the SELECT list, these hold APELLIDO2 (3),
                                // NOMBRE2 (5), DIRECCION (6), TELEFONO (7), CODSUPERBANCARIA (12),
                                // TIPOCUENTA (13) and NUMCUENTA (14); Nvl turns a database null
                                // into an empty string. Follow the indices, not the variable
                                // names, when moving fields.
                                sTipoIdentificacion = (Funcion.Nvl(dr, 3, "")).ToString();
                                sCodDepartamento = (Funcion.Nvl(dr, 5, "")).ToString();
                                sDireccion = (Funcion.Nvl(dr, 6, "")).ToString();
                                sTelefono = (Funcion.Nvl(dr, 7, "")).ToString();
                                sCodBanco = (Funcion.Nvl(dr, 12, "")).ToString();
                                sCodigoCiudad = (Funcion.Nvl(dr, 13, "")).ToString();
                                sCelular = (Funcion.Nvl(dr, 14, "")).ToString();
                                sbLinea = new StringBuilder();
                                // A phone value that Validar.EsNumero rejects is blanked, so that
                                // field is left empty in all layouts.
                                if (!Validar.EsNumero(sTelefono)) sTelefono = "";

                                // Net amount is INGRESOS minus EGRESOS, for example 1500000 −
                                // 200000 = 1300000. A NULL sum gives an empty string that
                                // decimal.Parse rejects, ending the whole run in Error.
                                dTotalPagar = (decimal.Parse(dr.GetValue(15).ToString()) - decimal.Parse(dr.GetValue(16).ToString()));

                                if (iOpcion == 1)
                                {
                                    // Layout 1 starts with a fixed 2 and ends with the date field
                                    // without a trailing separator; its text fields are cut to 20
                                    // or 100 characters through Funcion.Substr.
                                    sbLinea.Append("2" + sSeparador);
                                    sbLinea.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                    sbLinea.Append(Util.AliasNumero("FIDUTIPODOC", dr.GetValue(1).ToString(), "CC") + sSeparador);
                                    sbLinea.Append(Funcion.Substr(dr.GetValue(2).ToString(), 1, 20) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sTipoIdentificacion, 1, 20) + sSeparador);
                                    sbLinea.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sCodDepartamento, 1, 20) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sDireccion, 1, 100) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sTelefono, 1, 20) + sSeparador);
                                    sbLinea.Append("57" + sSeparador);
                                    sbLinea.Append(dr.GetValue(8)?.ToString() + sSeparador);
                                    sbLinea.Append(Funcion.Substr(dr.GetValue(9).ToString(), -3) + sSeparador);
                                    sbLinea.Append(sCodComunicado + sSeparador);
                                    sbLinea.Append(Funcion.LPad(sCodBanco, 2, '0') + sSeparador);
                                    // Appending only the separator leaves one deliberately empty
                                    // column between the bank code and the account type.
                                    sbLinea.Append(sSeparador);
                                    // The array pairs TIPOCUENTA value 1 with A and 2 with C, and
                                    // ends with the value itself.
                                    sbLinea.Append(Funcion.Decode(sCodigoCiudad, new object[] { "1", "A", "2", "C", sCodigoCiudad})?.ToString() + sSeparador);
                                    // PadLeft zero-fills the account number to at least 9
                                    // characters, for example 12345 becomes 000012345; longer
                                    // numbers are unchanged and an empty number stays empty.
                                    sbLinea.Append((sCelular.Equals("") ? "" : sCelular.PadLeft(9, '0')) + sSeparador);
                                    sbLinea.Append(dTotalPagar.ToString() + sSeparador);
                                    sbLinea.Append(sDescComunicado + sSeparador);
                                    sbLinea.Append(sTipoProceso);
                                }

                                if (iOpcion == 2)
                                {
                                    // Layout 2 writes the raw values without truncation or
                                    // padding, adds CIUDAD (10), maps account types 1 and 2 to CH
                                    // and CC, and appends scheme and position aliases from columns
                                    // 18 and 19. Unlike layouts 1 and 3, it ends with a trailing
                                    // separator.
                                    sbLinea.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                    sbLinea.Append(Util.AliasNumero("PREVTIPODOC", dr.GetValue(1).ToString()) + sSeparador);
                                    sbLinea.Append(dr.GetValue(2)?.ToString() + sSeparador);
                                    sbLinea.Append(sTipoIdentificacion + sSeparador);
                                    sbLinea.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                    sbLinea.Append(sCodDepartamento + sSeparador);
                                    sbLinea.Append(sDireccion + sSeparador);
                                    sbLinea.Append(sTelefono + sSeparador);
                                    sbLinea.Append("57" + sSeparador);
                                    sbLinea.Append(dr.GetValue(8)?.ToString() + sSeparador);
                                    sbLinea.Append(dr.GetValue(9)?.ToString() + sSeparador);
                                    sbLinea.Append(dr.GetValue(10)?.ToString() + sSeparador);
                                    sbLinea.Append(sCodBanco + sSeparador);
                                    sbLinea.Append(Funcion.Decode(sCodigoCiudad, new object[] { "1", "CH", "2", "CC", sCodigoCiudad}) + sSeparador);
                                    sbLinea.Append((sCelular.Equals("") ? "" : sCelular) + sSeparador);
                                    sbLinea.Append(dTotalPagar.ToString() + sSeparador);
                                    sbLinea.Append(sDescComunicado + sSeparador);
                                    sbLinea.Append(sTipoProceso + sSeparador);
                                    sbLinea.Append(Util.AliasNumero("PREVESQDOC", dr.GetValue(18).ToString()) + sSeparador);
                                    sbLinea.Append("RS" + sSeparador);
                                    sbLinea.Append("N" + sSeparador);
                                    sbLinea.Append(Util.AliasNumero("CARGOFIDUPRE", dr.GetValue(19).ToString()) + sSeparador);
                                }
                                if (iOpcion == 3)
                                {
                                    // Layout 3 matches layout 1 except for the account-type
                                    // column, which is looked up under FIDUTIPOCUENTA with the raw
                                    // TIPOCUENTA value passed as the last argument.
                                    sbLinea.Append("2" + sSeparador);
                                    sbLinea.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                    sbLinea.Append(Util.AliasNumero("FIDUTIPODOC", dr.GetValue(1).ToString(), "CC") + sSeparador);
                                    sbLinea.Append(Funcion.Substr(dr.GetValue(2).ToString(), 1, 20) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sTipoIdentificacion, 1, 20) + sSeparador);
                                    sbLinea.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sCodDepartamento, 1, 20) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sDireccion, 1, 100) + sSeparador);
                                    sbLinea.Append(Funcion.Substr(sTelefono, 1, 20) + sSeparador);
                                    sbLinea.Append("57" + sSeparador);
                                    sbLinea.Append(dr.GetValue(8)?.ToString() + sSeparador);
                                    sbLinea.Append(Funcion.Substr(dr.GetValue(9).ToString(), -3) + sSeparador);
                                    sbLinea.Append(sCodComunicado + sSeparador);
                                    sbLinea.Append(Funcion.LPad(sCodBanco, 2, '0') + sSeparador);
                                    sbLinea.Append(sSeparador);
                                    sbLinea.Append(Util.AliasNumero("FIDUTIPOCUENTA", sCodigoCiudad, sCodigoCiudad) + sSeparador);
                                    sbLinea.Append((sCelular.Equals("") ? "" : sCelular.PadLeft(9, '0')) + sSeparador);
                                    sbLinea.Append(dTotalPagar.ToString() + sSeparador);
                                    sbLinea.Append(sDescComunicado + sSeparador);
                                    sbLinea.Append(sTipoProceso);
                                }
                                // Replacement runs on the finished line, so fixed fields and
                                // separators pass through it too.
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                // Called while the reader is still on the current row, before that
                                // row's line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea);
                            }
                        }
                    }

                    // Reached only when every row succeeded; after any exception the file is
                    // neither finished nor stored, and the request is left in Error.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including XML, parse and SQL errors, is recorded as the full
                // exception text and is not rethrown, so the caller sees no exception.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The null check covers failures before a connection was ever created, such as a
                // bad parameter 0.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Stores the request inputs for Ejecutar and replaces the PeticionBD built in the
        /// constructor; Ejecutar sets the same Iniciando status again when it starts.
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
        /// Reloads sParamXML on every call, takes the first PeticionReporte element, its Params
        /// child and the zero-based Param at iIndex. TipoDato F gives a DateTime parsed exactly as
        /// yyyy/MM/dd, and any other type gives the Valor text. An index past the last Param makes
        /// the node list return null, so the next line throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValorParametro;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            XmlNode xNode = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xParams = xNode.SelectSingleNode("Params");
            XmlNode xParam = xParams.SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValorParametro = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParametro = xParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValorParametro;
        }
    }
}
