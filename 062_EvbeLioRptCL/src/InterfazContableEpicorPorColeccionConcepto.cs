/*
 * Builds a semicolon-separated accounting export from payroll settlement rows for one payroll and
 * one concept collection, and stores it as a flat file for a report request. Inicializar must run
 * first: it stores the request code and options, deserializes the request parameters from XML, and
 * creates the request-state and file-writing helpers that Ejecutar uses. Ejecutar sets up the
 * query, writes a header, and turns each grouped row into one or two lines through PrepararLinea,
 * which builds account strings with ObtenerSegmentosCuenta and writes through Escribir. Progress,
 * completion and errors are recorded as state changes on the request.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;


using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL {
    public class InterfazContableEpicorPorColeccionConcepto : BaseBD, IArchivosPLanos {
        string sNombreClase;
        string sModulo;
        string sEspacioNombres;

        string sParamXML = "";
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;
        PeticionBD bdPeticion;
        /// <summary>
        /// Request parameters read by position: index 0 is the payroll code, 1 the company and 2
        /// the concept collection.
        /// </summary>
        PeticionReporte oPeticionReporte;
        HerramientasReportes prcHerramientas;

        public InterfazContableEpicorPorColeccionConcepto(Motor MotorBD)
            : base(MotorBD) {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module is the last two characters of the namespace, so "EvbeLio.Rpt.CL" gives
            // "CL"; it is passed to the error handler in Ejecutar.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o) {
            Ejecutar();
        }// Ejecutar
        public void Ejecutar() {
            string PuntoComa = ";";
            StringBuilder sbLinea = new StringBuilder();
            StringBuilder sbColumna = new StringBuilder();
            IDataReader drDatos;
            using (IDbConnection conn = Motor.CrearConnection())
            using (IDbCommand dcSel = Motor.CrearCommand(conn)) {
                try {
                    // The command is built on conn and configured here, before the connection is
                    // opened further down.
                    ObtenerDatosContablesPorConcepto(dcSel);

                    // File generation must be initialized before the header line is written.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                    sbColumna = new StringBuilder("Company" + PuntoComa + "GLAccount" + PuntoComa + "TotDebit" + PuntoComa +
                                                "TotCredit" + PuntoComa + "GLJrnHed#Description" + PuntoComa + "GLJrnGrp#GroupID" + PuntoComa +
                                                "CommentText" + PuntoComa + "CodEmpleado");

                    // The header is written directly, not through Escribir, so special-character
                    // replacement never applies to it.
                    prcHerramientas.EscribirLinea(sbColumna, true);

                    conn.Open();

                    drDatos = Motor.EjecutarReader(dcSel);
                    int nLeidos = 0;
                    if (drDatos != null) {
                        // The company is cut to 8 characters, so "ABCDEFGHIJ" becomes "ABCDEFGH".
                        string sCompany = LimitarCaracteres((string)oPeticionReporte.ResultadoParametro(1), 8);
                        string sGLJGroupID = "NOMINA";
                        
                        while (drDatos.Read()) {
                            nLeidos++;
                            // Progress is reported on row 1 and on every 500th row (500, 1000,
                            // ...) to limit state updates.
                            if (nLeidos == 1 || nLeidos % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumVinculacion={0} ", drDatos["NumVinculacion"]));

                            // Each row starts from an empty builder; PrepararLinea also clears it
                            // between the debit and credit lines of the same row.
                            sbLinea.Clear();

                            PrepararLinea(sbLinea, drDatos, sCompany, sGLJGroupID, PuntoComa);
                        }
                    }

                    // The file is finished before it is inserted, and the request is marked
                    // Terminado only after the insert succeeds.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (ApplicationException e) {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error,
                        UtilHGPrc.EventoCatch(Motor, e, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                catch (Exception e) {
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error,
                        UtilHGPrc.EventoCatch(Motor, e, sModulo, sEspacioNombres + "." + sNombreClase));
                }
                finally {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                }
            }
        }
        /// <summary>
        /// Must be called before Ejecutar, which relies on bdPeticion, oPeticionReporte and
        /// prcHerramientas created here.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas = new HerramientasReportes(Motor);
        }

        /// <summary>
        /// When bCterEspeciales is set, the builder returned by ReemplazarCaracteresEspeciales is
        /// what gets written; the reassignment changes only this local reference.
        /// </summary>
        public void Escribir(StringBuilder sbLinea, HerramientasReportes prcHerramientas) {

            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            prcHerramientas.EscribirLinea(sbLinea, true);
        }

        /// <summary>
        /// Null or empty strings are returned as they are; ("5105060012", 6) gives "510506".
        /// </summary>
        public string LimitarCaracteres(string value, int maxLength) {
            // Verificar si la cadena es nula o si su longitud ya es menor o igual al valor maxLength
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength) {
                // Retornar solo los primeros maxLength caracteres de la cadena
                return value.Substring(0, maxLength);
            }
            // Si no se cumplen las condiciones anteriores, simplemente retornar la cadena original.
            return value;
        }

        /// <summary>
        /// Sums Valor per employee link, debit and credit account, cost center, city, document,
        /// concept, business lines, concept code, third-party NIT and concept type, keeping only
        /// rows with at least one account and restricting to the requested payroll and collection.
        /// The left joins mean LineaNegocioL, LineaNegocioC and NitTercero may be null.
        /// </summary>
        private void ObtenerDatosContablesPorConcepto(IDbCommand dcSel) {
            dcSel.CommandText =
                   " Select V.NumVinculacion, L.CtaDebito, L.CtaCredito, VD.CodCentroCosto,"
                + Motor.Sql.Owner() + " AliasNumero_FRTH('CIUDADEPICOR',VD.CodCiudadUbicacionLaboral) CodCiudadUbicacionLaboral, E.NumDocumento, C.Concepto, sum(L.Valor) Valor, IAL.Valor LineaNegocioL, IAC.Valor LineaNegocioC, L.CodConcepto, T.Nit NitTercero, L.TipoConcepto "
                + " From Liquidacion_TCL L  "
                + "  Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion "
                + "  Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet "
                + "  Inner Join Vinculacion_TPP V On VD.NumVinculacion = V.NumVinculacion"
                + "  Inner Join Empleado_TPP E On E.CodEmpleado = V.CodEmpleado "
                + "  Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto "
                + "  Inner Join ColeccionConcepto_tcl CC On CC.CodConcepto = C.CodConcepto "
                + "  Inner Join Coleccion_TH Col On Col.CodColeccion = CC.CodColeccion "
                + "  Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = E.CodEmpleado And IAL.CodInfoAdicionalTipo ='LINEA' "
                + "  Left Join InfoAdicional_TPP IAC On IAC.CodEmpleado = E.CodEmpleado And IAC.CodInfoAdicionalTipo ='CANAL' "
                + "  Left Join Terceros_TCL T On L.CodTercero = T.CodTercero "
                + " Where LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina")
                + " And "
                + " (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null) "
                + " And "
                + " Col.CodColeccion = " + Motor.CrearParam(dcSel, "CodColeccion")
                + " Group By V.NumVinculacion,L.CtaDebito,L.CtaCredito,VD.CodCentroCosto,VD.CodCiudadUbicacionLaboral,E.NumDocumento,C.Concepto, IAL.Valor, IAC.Valor, L.codconcepto, T.Nit, L.TipoConcepto " +
                " Order By V.NumVinculacion, L.CtaDebito,L.CtaCredito ";

            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSel, "CodColeccion", oPeticionReporte.ResultadoParametro(2));

            // ADO.NET counts CommandTimeout in seconds.
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// The account is its first 6 characters plus its last 2, so "5105060012" becomes
        /// "51050612-". With cost center "CC1", lines "L1" and "C1" and city "11", the result is
        /// "51050612-CC1-L1-C1-11---" followed by the document. A balance account such as
        /// "1105050012" leaves those four segments empty: "11050512-", then six more hyphens and
        /// the document.
        /// </summary>
        public string ObtenerSegmentosCuenta(IDataReader drDatos, string sGLAccount) {
            string sCuenta = "";

            sCuenta = LimitarCaracteres(sGLAccount, 6) + SubstraerUltimosCaracteres(sGLAccount, 2) + "-";
            // 1 2 3 las cuentas de balance no necesitan nada adicional
            // 4           Gasto: Centro de Costo - Linea Neegocio Df - Linea Negocio Credito - Ciudad
            // 5           Gasto: Centro de Costo - Linea Neegocio Df - Linea Negocio Credito - Ciudad

            string sCentroCosto = "";
            string sLineaNegocioL = "";
            string sCiudad = "";
            string sLineaNegocioC = "";
            // Only the first character decides the case; any account not starting with 1, 2 or 3
            // gets the cost center, business lines and city.
            if (!sCuenta.Substring(0, 1).Equals("1") && !sCuenta.Substring(0, 1).Equals("2") && !sCuenta.Substring(0, 1).Equals("3")) {

                sCentroCosto = drDatos["CodCentroCosto"].ToString();
                sLineaNegocioL = drDatos["LineaNegocioL"].ToString();
                sLineaNegocioC = drDatos["LineaNegocioC"].ToString();
                sCiudad = drDatos["CodCiudadUbicacionLaboral"].ToString();
            }
            // For the collections EPICORPATRON and EPICORPARAF, the third-party NIT replaces the
            // employee document when the NIT is not null.
            string sconceptoPagoPorTercero = oPeticionReporte.ResultadoParametro(2).ToString();
            string sNumDocumento = (string)drDatos["NumDocumento"];

            if (sconceptoPagoPorTercero.Equals("EPICORPATRON") || sconceptoPagoPorTercero.Equals("EPICORPARAF")) {
                sNumDocumento = ((drDatos["NitTercero"] == DBNull.Value) ? drDatos["NumDocumento"].ToString() : drDatos["NitTercero"].ToString());
            }



            return sCuenta + sCentroCosto + "-" + sLineaNegocioL + "-" + sLineaNegocioC + "-" + sCiudad + "---" + sNumDocumento;
        }

        /// <summary>
        /// Lines follow the header order: company, account, debit, credit, concept (cut to 45
        /// characters), group, "0" as comment and the employee document. The last column always
        /// uses NumDocumento, even when the account string carries the NIT. Valor is cast from
        /// decimal to Int32, which drops the fraction, so 1234.75 becomes 1234.
        /// </summary>
        public void PrepararLinea(StringBuilder sbLinea, IDataReader drDatos, string sCompany, string sGLJGroupID, string sSeparador) {
            // With both accounts, a row yields two lines: Valor as debit on the debit account,
            // then as credit on the credit account. GenerarNodoGuia is called once for the row.
            if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] != DBNull.Value) {
                sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                        sCompany, sSeparador, ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador, ((Int32)(Decimal)drDatos["Valor"]), sSeparador,
                        "0", sSeparador, LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador, sGLJGroupID, sSeparador, "0", sSeparador, drDatos["NumDocumento"]);
                Escribir(sbLinea, prcHerramientas);

                // The builder still holds the debit line, which Escribir has already written.
                sbLinea.Clear();
                sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                        sCompany, sSeparador, ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador, "0", sSeparador,
                        ((Int32)(Decimal)drDatos["Valor"]), sSeparador, LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador, sGLJGroupID, sSeparador, "0", sSeparador, drDatos["NumDocumento"]);
                Escribir(sbLinea, prcHerramientas);

                prcHerramientas.GenerarNodoGuia(drDatos);

            } else {
                if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] == DBNull.Value) {
                    sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                        sCompany, sSeparador, ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador, ((Int32)(Decimal)drDatos["Valor"]), sSeparador,
                        "0", sSeparador, LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador, sGLJGroupID, sSeparador, "0", sSeparador, drDatos["NumDocumento"]);
                    prcHerramientas.GenerarNodoGuia(drDatos);

                } else if (drDatos["CtaDebito"] == DBNull.Value && drDatos["CtaCredito"] != DBNull.Value) {
                    sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}{13}{14}",
                        sCompany, sSeparador, ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador, "0", sSeparador,
                        ((Int32)(Decimal)drDatos["Valor"]), sSeparador, LimitarCaracteres((string)drDatos["Concepto"], 45), sSeparador, sGLJGroupID, sSeparador, "0", sSeparador, drDatos["NumDocumento"]);
                    prcHerramientas.GenerarNodoGuia(drDatos);
                } else {
                    // With neither account, an empty record of eight fields is written; the
                    // query's filter on the two accounts already excludes such rows.
                    sbLinea.Append(";;;;;;;");
                }

                // A single Escribir call serves both the one-account and the empty case.
                Escribir(sbLinea, prcHerramientas);

            }


        }

        /// <summary>
        /// Strings at least as long as cantidad give their tail, so ("5105060012", 2) gives "12";
        /// shorter, null or empty values are returned unchanged, so ("7", 2) gives "7".
        /// </summary>
        public string SubstraerUltimosCaracteres(string value, int cantidad) {
            // Verificar si la cadena es nula o si su longitud es menor al valor cantidad
            if (!string.IsNullOrEmpty(value) && value.Length >= cantidad) {
                // Retornar solo los ultimos cantidad caracteres de la cadena
                return value.Substring(value.Length - cantidad);
            }
            // Si no se cumplen las condiciones anteriores, simplemente retornar la cadena original.
            return value;
        }
    }
}
