/*
 * Builds a semicolon-separated payroll journal file for one payroll run and stores it as the
 * output of a report request. Inicializar must run first: it records the request, deserializes its
 * parameters and creates the status and file helpers that Ejecutar dereferences. Ejecutar runs one
 * query whose rows are ordered by NumVinculacion. For each row it writes one or two debit/credit
 * lines through PrepararLinea, builds account strings through ObtenerSegmentosCuenta, and when
 * NumVinculacion changes it writes a net balancing line. Progress, completion and any error are
 * reported as status changes on the request.
 */
using EVROLIN.HG.BD;
using System.Data;
using System;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using System.Text;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL {
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies connections, commands,
    /// parameters and configuration values for every database call here.
    /// </summary>
    public class InterfazContableEpicorConsolidado : EVROLIN.HG.BD.BaseBD, IArchivosPLanos {

        private string sParamXML = "";
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Identifies the request whose state is updated from "Iniciando..." through Proceso to
        /// Terminado or Error.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, Escribir passes every detail line through ReemplazarCaracteresEspeciales
        /// before writing it.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request parameters: ResultadoParametro(0) is bound as CodNomina, and
        /// ResultadoParametro(1) becomes the Company column.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;
        public InterfazContableEpicorConsolidado(Motor MotorBD)
            : base(MotorBD) {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Takes the last two characters of the namespace, so "EvbeLio.Rpt.CL" yields "CL";
            // this module code is passed to error logging.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }
        /// <summary>
        /// Overload taking an object argument; the argument is ignored and the work is delegated to
        /// the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o) {
            Ejecutar();
        }

        /// <summary>
        /// The control-break key: rows are grouped by this value, relying on the query's Order By
        /// NumVinculacion.
        /// </summary>
        private string DatosRegActual(IDataReader drDatos) {
            return drDatos["NumVinculacion"].ToString();
        }

        public void Ejecutar() {
            // Column separator used by the header, the detail lines and the net line.
            string c = ";";
            using (System.Data.IDbConnection dbConexion = Motor.CrearConnection()) {
                using (System.Data.IDbCommand dbComando = Motor.CrearCommand(dbConexion)) {
                    try {
                        ObtenerDatosContables(dbComando);
                        // The file must be started before the header is written, and it is
                        // finished only after every row has been consumed.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", (bool)bArchivoBase);
                        // The header goes straight to EscribirLinea, so it skips the
                        // special-character replacement that Escribir applies to the other lines.
                        StringBuilder sbLinea = new StringBuilder("Company" + c + "GLAccount" + c + "TotDebit" + c + "TotCredit" + c + "GLJrnHed#Description" + c + "GLJrnGrp#GroupID" + c + "CommentText" + c + "CodEmpleado");
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        StringBuilder link = new StringBuilder();
                        string CommentText = "NOMINA";
                        // Company is cut to at most 8 characters by LimitarCaracteres; a shorter
                        // or empty value is left unchanged.
                        string Company = LimitarCaracteres((string)oPeticionReporte.ResultadoParametro(1), 8);
                        dbConexion.Open();
                        using (System.Data.IDataReader drDatos = Motor.EjecutarReader(dbComando)) {
                            // If the query returns no rows, only the header is written, but the
                            // file is still finished and inserted below.
                            if (drDatos.Read()) {
                                string datoPrevio = "";
                                string datoActual = DatosRegActual(drDatos);
                                Boolean EOF = false;
                                long ret = 0;
                                Decimal neto = 0;
                                Decimal Retencion = 0;
                                // Each pass handles the current row, then reads the next one
                                // ahead, so the end of a NumVinculacion group can be found before
                                // the next group is processed.
                                while (!EOF) {
                                    ret = ret + 1;
                                    // A status update is sent every 1000 rows, for example at rows
                                    // 1000 and 2000, so long runs show progress.
                                    if (ret == 0 || ret % 1000 == 0) {
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumVinculacion={0} ", drDatos["NumVinculacion"]));
                                    }
                                    sbLinea.Clear();
                                    link.Clear();
                                    string valorRetencion = "0";
                                    // For RTFSA rows, the sum of the base concept
                                    // (CodConceptoBase) for the same payroll and vinculación is
                                    // looked up and passed on as a string.
                                    if (drDatos["CodConcepto"].ToString().Equals("RTFSA")) {
                                        valorRetencion = ObtenerValorPorCodConcepto((decimal)drDatos["NumVinculacion"], (string)oPeticionReporte.ResultadoParametro(0), drDatos["CodConceptoBase"].ToString()).ToString();
                                    }
                                    // The arguments map by position: CommentText ("NOMINA") fills
                                    // the sGLJGroupID parameter, valorRetencion fills
                                    // sCommentText, and c is the separator.
                                    PrepararLinea(sbLinea, drDatos, Company, CommentText, valorRetencion, c);
                                    // Income (I) and deduction (D) values accumulate for the
                                    // current NumVinculacion and feed the net line once the group
                                    // ends.
                                    if (drDatos["TipoConcepto"].ToString().Equals("I")) neto = neto + (decimal)drDatos["Valor"];
                                    if (drDatos["TipoConcepto"].ToString().Equals("D")) Retencion = Retencion + (decimal)drDatos["Valor"];
                                    // link is cleared on every row, so it holds the NumDocumento
                                    // of the last row processed in the group.
                                    link.Append(drDatos["NumDocumento"].ToString());
                                    datoPrevio = datoActual;
                                    // The next row is read only after the current row's values
                                    // have been used, because Read moves the reader off the
                                    // current row.
                                    if (drDatos.Read()) {
                                        datoActual = DatosRegActual(drDatos);
                                    } else {
                                        // At end of data, an empty key forces the final group to
                                        // close so its net line is still written.
                                        datoActual = "";
                                        EOF = true;
                                    }
                                    if (datoActual != datoPrevio) {
                                        // Decimal.ToInt32 truncates toward zero, so a net of 0.6
                                        // gives 0 and no line. For example, 1,500,000 of income
                                        // and 200,000 of deductions produce a credit of 1300000.
                                        if (Decimal.ToInt32(neto - Retencion) != 0) {
                                            string DescripcionNeto = Motor.LeerConfiguracion(6221, "Valor Neto");
                                            // With configuration absent, the account becomes
                                            // "25050501-------" followed by the group's
                                            // NumDocumento.
                                            string SegmentosContraNeto = Motor.LeerConfiguracion(6223, "25050501-------");
                                            sbLinea.Clear();
                                            // Column order: Company, account, TotDebit "0",
                                            // TotCredit equal to the net, description, "NOMINA"
                                            // under GroupID, "0" under CommentText, and link under
                                            // CodEmpleado.
                                            sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}", Company, c, SegmentosContraNeto + link, c, "0", c, Decimal.ToInt32(neto - Retencion), c, DescripcionNeto, c, CommentText, c, "0", c, link);
                                            Escribir(sbLinea, prcHerramientas);
                                        }
                                        // The totals are reset only at a group boundary, so they
                                        // cover every row that shares one NumVinculacion.
                                        neto = 0;
                                        Retencion = 0;
                                    }
                                }
                            }
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            // Saves the finished file as a "txt" attachment of the request,
                            // choosing the target from bArchivoBase.
                            prcHerramientas.InsertarArchivoPlano((bool)bArchivoBase, CodPeticion, "txt", null);
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    } catch (ApplicationException exApp) {
                        // ApplicationException derives from System.Exception, so both handlers do
                        // the same work: log the event and move the request to Error with the
                        // returned message.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, (System.Exception)exApp, this.sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                    } catch (System.Exception exApp) {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, exApp, this.sModulo, this.sEspacioNombres + "." + this.sNombreClase));
                    } finally {
                        // The connection is closed here whether the run succeeds or fails, before
                        // the using blocks dispose it.
                        if (dbConexion.State == ConnectionState.Open) dbConexion.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Must be called before Ejecutar: the bdPeticion, oPeticionReporte and prcHerramientas
        /// objects that Ejecutar uses are created only here.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // The XML parameter string is deserialized into a PeticionReporte, which is the source
            // of the payroll code and the company value.
            oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas = new HerramientasReportes(Motor);
        }

        public void Escribir(StringBuilder sbLinea, HerramientasReportes prcHerramientas) {
            // Only the local reference is replaced, so the caller's builder keeps its original
            // text.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }
        public string LimitarCaracteres(string value, int maxLength) {
            // Null or empty strings, and strings already within maxLength, are returned as they
            // are; a 50-character concept with maxLength 45 keeps its first 45 characters.
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength) {
                return value.Substring(0, maxLength);
            }
            return value;
        }

        private void ObtenerDatosContables(System.Data.IDbCommand dcSel) {
            // Two grouped SELECTs are joined by UNION. The first covers concepts other than APESD
            // and APEPE and takes the cost center from the liquidation row. The second covers only
            // those two and takes it from VinculacionDet. UNION also removes duplicate rows.
            dcSel.CommandText = " Select V.NumVinculacion, L.CtaDebito, L.CtaCredito, L.CodCentroCosto,"
             + Motor.Sql.Owner() + " AliasNumero_FRTH('CIUDADEPICOR',VD.CodCiudadUbicacionLaboral) CodCiudadUbicacionLaboral, "
             + " E.NumDocumento, T.Nit NitTercero, C.Concepto, sum(L.Valor) Valor, IAL.Valor LineaNegocioL, IAC.Valor LineaNegocioC, L.CodConcepto, L.CodConceptoBase, L.TipoConcepto "
             + " From Liquidacion_TCL L "
             + " Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion "
             + " Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet "
             + " Inner Join Vinculacion_TPP V On VD.NumVinculacion = V.NumVinculacion "
             + " Inner Join Empleado_TPP E On E.CodEmpleado = V.CodEmpleado "
             + " Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto "
             + " Left Join Terceros_TCL T On L.CodTercero = T.CodTercero "
             + " Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = E.CodEmpleado and IAL.CodInfoAdicionalTipo ='LINEA' "
             + " Left Join InfoAdicional_TPP IAC On IAC.CodEmpleado = E.CodEmpleado and IAC.CodInfoAdicionalTipo ='CANAL' "
             + " Where LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina")
             + " And "
             + " L.TipoConcepto in ('I','D') And "
             + " (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null) "
             + " And L.CodConcepto Not In ('APESD','APEPE') "
             + " Group By V.NumVinculacion,L.CtaDebito,L.CtaCredito,L.CodCentroCosto,VD.CodCiudadUbicacionLaboral,E.NumDocumento,T.Nit ,C.Concepto, IAL.Valor, IAC.Valor, L.CodConcepto, L.CodConceptoBase, L.TipoConcepto "
             + " Union "
             + " Select V.NumVinculacion, L.CtaDebito, L.CtaCredito, VD.CodCentroCosto,"
             + Motor.Sql.Owner() + " AliasNumero_FRTH('CIUDADEPICOR',VD.CodCiudadUbicacionLaboral) CodCiudadUbicacionLaboral, "
             + " E.NumDocumento, T.Nit NitTercero, C.Concepto, sum(L.Valor) Valor, IAL.Valor LineaNegocioL, IAC.Valor LineaNegocioC, L.CodConcepto, L.CodConceptoBase, L.TipoConcepto "
             + " From Liquidacion_TCL L "
             + " Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion "
             + " Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet "
             + " Inner Join Vinculacion_TPP V On VD.NumVinculacion = V.NumVinculacion "
             + " Inner Join Empleado_TPP E On E.CodEmpleado = V.CodEmpleado "
             + " Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto "
             + " Left Join Terceros_TCL T On L.CodTercero = T.CodTercero "
             + " Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = E.CodEmpleado and IAL.CodInfoAdicionalTipo ='LINEA' "
             + " Left Join InfoAdicional_TPP IAC On IAC.CodEmpleado = E.CodEmpleado and IAC.CodInfoAdicionalTipo ='CANAL' "
             + " Where LB.CodNomina = " + Motor.NombreParam("CodNomina")
             + " And "
             + " L.TipoConcepto in ('I','D') And "
             + " (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null) "
             + " And L.CodConcepto In ('APESD','APEPE') "
             + " Group By V.NumVinculacion,L.CtaDebito,L.CtaCredito,VD.CodCentroCosto,VD.CodCiudadUbicacionLaboral,E.NumDocumento,T.Nit ,C.Concepto, IAL.Valor, IAC.Valor, L.CodConcepto, L.CodConceptoBase, L.TipoConcepto "
             + " Order By NumVinculacion ";
            // The parameter is created once by CrearParam in the first SELECT; the second SELECT
            // refers to it by name through NombreParam, so this one value serves both.
            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            // Timeout of 2000 seconds, allowing for the aggregation over a whole payroll.
            dcSel.CommandTimeout = 2000;
        }

        /// <summary>
        /// Builds the GL account string as account-cc-line-channel-city---third party. Accounts
        /// starting with 1, 2 or 3 leave the middle segments empty, so "25050501" gives
        /// "25050501-------" plus the sixth segment.
        /// </summary>
        public string ObtenerSegmentosCuenta(System.Data.IDataReader drDatos, string sGLAccount) {
            string seg1 = "";
            seg1 = sGLAccount + "-";
            string seg2 = "";
            string seg3 = "";
            string seg4 = "";
            string seg5 = "";

            // seg1 always ends with "-", so even an empty account has a first character here; "-"
            // is not 1, 2 or 3, and the segments are filled.
            if (!seg1.Substring(0, 1).Equals("1") && !seg1.Substring(0, 1).Equals("2") && !seg1.Substring(0, 1).Equals("3")) {
                seg2 = drDatos["CodCentroCosto"].ToString();
                seg3 = drDatos["LineaNegocioL"].ToString();
                seg4 = drDatos["LineaNegocioC"].ToString();
                seg5 = drDatos["CodCiudadUbicacionLaboral"].ToString();
            }

            // Sixth segment: income without a NIT uses NumDocumento; income with a NIT uses the
            // NIT; a deduction without a NIT stays empty; a deduction with a NIT depends on the
            // collection lookup below.
            string seg6 = "";
            if (drDatos["NitTercero"] == DBNull.Value && drDatos["TipoConcepto"].ToString().Equals("I"))
                seg6 = drDatos["NumDocumento"].ToString();
            else {
                if (drDatos["NitTercero"] != DBNull.Value && drDatos["TipoConcepto"].ToString().Equals("I"))
                    seg6 = drDatos["NitTercero"].ToString();
                else {
                    if (drDatos["NitTercero"] == DBNull.Value && drDatos["TipoConcepto"].ToString().Equals("D"))
                        seg6 = "";
                    else {
                        if (drDatos["NitTercero"] != DBNull.Value && drDatos["TipoConcepto"].ToString().Equals("D")) {
                            using (System.Data.IDbConnection dbConexion = Motor.CrearConnection()) {
                                using (System.Data.IDbCommand dcConcepto = Motor.CrearCommand(dbConexion)) {
                                    // Counts whether the concept belongs to collection
                                    // EPICORDEDUC. If it does not, the NIT is used; if it does,
                                    // the employee's NumDocumento is used. This runs on its own
                                    // connection, once per qualifying row.
                                    dcConcepto.CommandText = " Select Count(*) "
                                    + " From ColeccionConcepto_TCL "
                                    + " Where CodColeccion = 'EPICORDEDUC' And "
                                    + " CodConcepto = " + Motor.CrearParam(dcConcepto, "CodConcepto");
                                    Motor.ValorParam(dcConcepto, "CodConcepto", (string)drDatos["CodConcepto"].ToString());
                                    decimal exist = decimal.Parse(Motor.LeerEscalar(dcConcepto, 0).ToString());
                                    if (exist == Decimal.Zero)
                                        seg6 = drDatos["NitTercero"].ToString();
                                    else
                                        seg6 = drDatos["NumDocumento"].ToString();
                                    dbConexion.Close();
                                }
                            }
                        }
                    }
                }
            }
            // Five separators join the first five segments and three separate the city from the
            // sixth, giving 7 dashes between segments in total plus the dash already in seg1.
            return seg1 + seg2 + "-" + seg3 + "-" + seg4 + "-" + seg5 + "---" + seg6;
        }

        /// <summary>
        /// Only sets the SQL text and creates the three parameters; the caller must assign their
        /// values before running it.
        /// </summary>
        private void ObtenerValorConceptoBaseRealDeRetencion(System.Data.IDbCommand dcConcepto) {
            dcConcepto.CommandText = " Select sum(L.Valor) Valor "
           + " From Liquidacion_TCL L "
           + " Where L.CodNomina = " + Motor.CrearParam(dcConcepto, "CodNomina")
           + " And "
           + " L.CodConcepto = " + Motor.CrearParam(dcConcepto, "CodConcepto")
           + " And "
           + " L.NumVinculacion = " + Motor.CrearParam(dcConcepto, "NumVinculacion");
        }
        /// <summary>
        /// Returns the summed Valor of one concept for one payroll and one vinculación by parsing
        /// the text of the scalar result.
        /// </summary>
        public Decimal ObtenerValorPorCodConcepto(Decimal numVinculacion, string codNomina, string codConcepto) {
            decimal result = 0;
            using (System.Data.IDbConnection dbConexion = Motor.CrearConnection()) {
                using (System.Data.IDbCommand dcConcepto = Motor.CrearCommand(dbConexion)) {
                    ObtenerValorConceptoBaseRealDeRetencion(dcConcepto);
                    Motor.ValorParam(dcConcepto, "NumVinculacion", numVinculacion);
                    Motor.ValorParam(dcConcepto, "CodNomina", codNomina);
                    Motor.ValorParam(dcConcepto, "CodConcepto", codConcepto);
                    result = decimal.Parse(Motor.LeerEscalar(dcConcepto, 0).ToString());
                    dbConexion.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Writes detail lines for one row. With both accounts present it writes a debit line and
        /// then a credit line, each for the full Valor. With one account present it writes a single
        /// line on that side. With neither, it writes seven separators.
        /// </summary>
        public void PrepararLinea(StringBuilder sbLinea, IDataReader drDatos, string sCompany, string sGLJGroupID, string sCommentText, string sSeparador) {
            if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] != DBNull.Value) {
                // Column order matches the header: Company, GLAccount, debit, credit, concept
                // limited to 45 characters, group, comment, NumDocumento.
                sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                                     sCompany, sSeparador,
                                     ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador,
                                     Decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                     "0", sSeparador,
                                     LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador,
                                     sGLJGroupID, sSeparador,
                                     sCommentText, sSeparador,
                                     drDatos["NumDocumento"]
                                     );
                Escribir(sbLinea, prcHerramientas);
                // A new builder is used for the credit line, so the caller's sbLinea still holds
                // the debit text. This branch writes both lines itself and does not reach the
                // shared Escribir below.
                sbLinea = new StringBuilder();
                sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                                      sCompany, sSeparador,
                                      ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador,
                                      "0", sSeparador,
                                      Decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                      LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador,
                                      sGLJGroupID, sSeparador,
                                      sCommentText, sSeparador,
                                      drDatos["NumDocumento"]
                                      );
                Escribir(sbLinea, prcHerramientas);
                // The guide node is generated once per row, after both lines have been written.
                prcHerramientas.GenerarNodoGuia(drDatos);
            } else {
                if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] == DBNull.Value) {
                    sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                                       sCompany, sSeparador,
                                       ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador,
                                       Decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                       "0", sSeparador,
                                       LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador,
                                       sGLJGroupID, sSeparador,
                                       sCommentText, sSeparador,
                                       drDatos["NumDocumento"]
                                       );
                    prcHerramientas.GenerarNodoGuia(drDatos);
                } else {
                    if (drDatos["CtaDebito"] == DBNull.Value && drDatos["CtaCredito"] != DBNull.Value) {
                        sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                                      sCompany, sSeparador,
                                      ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador,
                                      "0", sSeparador,
                                      Decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                      LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador,
                                      sGLJGroupID, sSeparador,
                                      sCommentText, sSeparador,
                                      drDatos["NumDocumento"]
                                      );
                        prcHerramientas.GenerarNodoGuia(drDatos);
                    } else
                        sbLinea.Append(";;;;;;;");

                }
                // Shared write for the single-account branches and for the separator-only line.
                Escribir(sbLinea, prcHerramientas);
            }
        }

        /// <summary>
        /// Returns the last cantidad characters, for example "123456" with 4 gives "3456"; null,
        /// empty or shorter strings are returned unchanged.
        /// </summary>
        public string SubstraerUltimosCaracteres(string value, int cantidad) {
            if (!string.IsNullOrEmpty(value) && value.Length >= cantidad) {
                return value.Substring(value.Length - cantidad);
            }
            return value;
        }
    }
}
