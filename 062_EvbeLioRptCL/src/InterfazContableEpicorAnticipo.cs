/*
 * Builds a semicolon-separated accounting file from the payroll liquidation of one payroll run,
 * one journal line per account side, and stores it against a request. Inicializar must run first:
 * it loads the request parameters, the request-state updater and the file helper that Ejecutar
 * uses. Ejecutar writes a header, runs the query from ObtenerDatosContablesPorAnticipo, and sends
 * each row to PrepararLinea. PrepararLinea builds account codes with ObtenerSegmentosCuenta and
 * writes each line through Escribir. Ejecutar then adds a closing line that credits the summed
 * debits, finishes the file and saves it, reporting progress and errors on the request.
 */
#region
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
#endregion
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Built on the database base class for its Motor and used through IArchivosPLanos. Every run
    /// needs Inicializar before Ejecutar, because the request, the parameters and the file helper
    /// are only set there.
    /// </summary>
    public class InterfazContableEpicorAnticipo : BaseBD, IArchivosPLanos
    {
        #region Variables
        string sNombreClase;
        string sModulo;
        string sEspacioNombres;
        /// <summary>
        /// Request number; all progress, error and file-insert calls are keyed by it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, Escribir passes each data line through the helper's special-character
        /// replacement.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;
        PeticionBD bdPeticion;
        /// <summary>
        /// Parameters deserialized from the request XML. Ejecutar and the query read positions 0
        /// (payroll run), 1 (company) and 2 (concept collection).
        /// </summary>
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// File helper shared by every writing method, including PrepararLinea, which reads this
        /// field rather than taking it as a parameter.
        /// </summary>
        HerramientasReportes prcHerramientas;
        string sParamXML = "";
        #endregion

        public InterfazContableEpicorAnticipo(Motor MotorBD)
            : base(MotorBD)
        {
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // The module is the last two characters of the namespace; "EvbeLio.Rpt.CL"
            // gives "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// This overload takes an object so it can serve as a callback that receives a state
        /// argument. It ignores the argument.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta el proceso
        /// </summary>
        public void Ejecutar()
        {
            // The separator is passed into PrepararLinea, so the header, data lines and closing
            // line all use the same column delimiter.
            string cSeparador = ";";
            StringBuilder sbLinea = new StringBuilder();
            IDbCommand dcSel = null;
            IDataReader drDatos = null;
            // Sums Valor for every row that has a debit account. This includes rows that also have
            // a credit account, because those rows write both a debit line and a credit line.
            decimal iTotalDebito = 0;
            // Row counter, used only to throttle the progress messages.
            int i = 0;
            try
            {
                using (IDbConnection cnn = Motor.CrearConnection())
                {
                    dcSel = Motor.CrearCommand(cnn);

                    try
                    {
                        //Armo la consulta
                        ObtenerDatosContablesPorAnticipo(dcSel);

                        #region Obtengo los nombres de las columnas
                        // The helper must be initialized before the first EscribirLinea call. The
                        // header is written before the connection opens.
                        prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);

                        #endregion

                        // Eight column names joined by seven separators. Each data line and the
                        // closing line carry the same eight fields: 15 format slots, 8 values and
                        // 7 separators.
                        sbLinea = new StringBuilder("Company" + cSeparador +
                                                            "GLAccount" + cSeparador +
                                                            "TotDebit" + cSeparador +
                                                            "TotCredit" + cSeparador +
                                                            "GLJrnHed#Description" + cSeparador +
                                                            "GLJrnGrp#GroupID" + cSeparador +
                                                            "CommentText" + cSeparador +
                                                            "CodEmpleado");
                        // The header goes straight to the helper without the special-character
                        // replacement that Escribir applies to data lines.
                        prcHerramientas.EscribirLinea(sbLinea, true, false);
                        cnn.Open();
                        drDatos = Motor.EjecutarReader(dcSel);
                        // When there is no reader, no data or closing line is written. The file is
                        // still finished and inserted below with only its header.
                        if (drDatos != null)
                        {
                            // Company code from parameter 1, cut to 8 characters. A longer value
                            // such as "ABCDEFGHIJ" becomes "ABCDEFGH".
                            var Company = LimitarCaracteres((string)oPeticionReporte.ResultadoParametro(1), 8);
                            var GLJGroupID = "NOMINA";
                            while (drDatos.Read())
                            {
                                i++;
                                // Reports progress on the first row and then every 500th row (500,
                                // 1000, ...), so the request state is not updated for every
                                // record.
                                if (i == 1 || (i % 500) == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumVinculacion={0} ", drDatos["NumVinculacion"]));

                                sbLinea.Clear();
                                // PrepararLinea writes its own lines. The builder is cleared
                                // before each row because after a row with both accounts it still
                                // holds the credit line.
                                PrepararLinea(sbLinea, drDatos, Company, GLJGroupID, cSeparador);
                                if (drDatos["CtaDebito"] != DBNull.Value)
                                {
                                    // Valor is cast directly to decimal, so the column must come
                                    // back as decimal.
                                    iTotalDebito += (decimal)drDatos["Valor"];
                                };
                            }
                            sbLinea.Clear();
                            // The company tax id comes from the company with code 1. It becomes
                            // the last account segment and the last column of the closing line.
                            var NitEmpresa = (string)Motor.LeerEscalar(" Select NitEmpresa From Empresa_TPP Where CodEmpresa=1 ");
                            // The closing balancing line. Its account has the same shape that
                            // ObtenerSegmentosCuenta gives an account whose segments are empty:
                            // six characters, dash, last four, seven dashes, then the tax id. The
                            // debit is 0 and the credit is the debit total. decimal.ToInt32
                            // truncates the fraction, so 1250.75 becomes 1250, and it throws when
                            // the value is outside the int range.
                            sbLinea.AppendFormat("{0}{1}{2}{3}{4}{5}" +
                                "{6}{7}{8}{9}{10}{11}" +
                                "{12}{13}{14}",
                                Company, cSeparador,
                                LimitarCaracteres("23350595", 6) + "-" + SubstraerUltimosCaracteres("23350595", 4) + "-------" + NitEmpresa, cSeparador,
                                0, cSeparador,
                                decimal.ToInt32(iTotalDebito), cSeparador,
                                "NETO", cSeparador,
                                GLJGroupID, cSeparador,
                                0, cSeparador,
                                NitEmpresa);
                            // Goes through Escribir, so the special-character setting applies to
                            // it as it does to data lines.
                            Escribir(sbLinea, prcHerramientas);
                        }



                        // This order matters: the file is finished before it is inserted, and the
                        // request is marked Terminado only after the insert succeeds.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                    catch (ApplicationException e)
                    {
                        // Both handlers mark the request as Error with the message returned by the
                        // shared catch routine. The file is then neither finished nor inserted,
                        // and the exception does not reach the caller.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, e, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception e)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, e, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // Closes the connection before the using block disposes it. The command is
                        // disposed in the outer finally, which also runs when creating the
                        // connection or command fails.
                        if (cnn.State == ConnectionState.Open)
                            cnn.Close();
                    }
                }
            }
            finally 
            {
                if (dcSel != null)
                    dcSel.Dispose(); 
            }
        }

        /// <summary>
        /// Metodo detinado a dar las instrucciones de comienzo del proceso
        /// </summary>
        /// <param name="ParamXML">XML en cadena con los parametros del proceso</param>
        /// <param name="pCodPeticion">Número de la Petición que invoca el proceso</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Stores the run settings in the fields that Ejecutar and the writing methods read
            // later.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // The request is marked in process before the XML is parsed, so a failure while
            // parsing leaves it in that state.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            // Deserializes the XML into the parameter object whose positions are read by index
            // later.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            prcHerramientas = new HerramientasReportes(Motor);
        }

        /// <summary>
        /// Este metodo se encarga de escribir las lineas del objeto StringBuilder que se recibe como parametro
        /// </summary>
        public void Escribir(StringBuilder sbLinea, HerramientasReportes prcHerramientas)
        {
            // The replacement returns a new builder that is assigned only to the local parameter.
            // The caller's builder is left as it was, and the caller clears it anyway.
            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            prcHerramientas.EscribirLinea(sbLinea, true, false);
        }

        /// <summary>
        /// Se encarga de limitar los caracteres de una cadena
        /// </summary>
        /// <param name="value"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public string LimitarCaracteres(string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length > maxLength)
                {
                    return value.Substring(0, maxLength);
                }
            }
            return value;
        }
        /// <summary>
        /// Arma la consulta principal
        /// </summary>
        /// <param name="dcSel"></param>
        private void ObtenerDatosContablesPorAnticipo(IDbCommand dcSel)
        {
            // Sums liquidation values per employee link, debit and credit account, concept, cost
            // center, work city and extra info. The result is one row per combination. Rows with
            // neither account are left out. The order (link, debit account, credit account)
            // controls the order of lines in the file. The two left joins bring in the LINEA and
            // CANAL extra-info values, which are null when the employee has none.
            dcSel.CommandText = " Select V.NumVinculacion, L.CtaDebito, L.CtaCredito, E.NumDocumento, C.Concepto, sum(L.Valor) Valor, VD.CodCentroCosto," +
                                Motor.Sql.Owner() + " AliasNumero_FRTH('CIUDADEPICOR',VD.CodCiudadUbicacionLaboral) CodCiudadUbicacionLaboral, IAL.Valor LineaNegocioL, IAC.Valor LineaNegocioC " +
                                " From Liquidacion_TCL L " +
                                " Inner Join LiquidacionBase_TCL LB On L.CodNomina = LB.CodNomina And L.NumVinculacion = LB.NumVinculacion " +
                                " Inner Join VinculacionDet_TPP VD On VD.NumVinculacion = LB.Numvinculacion And VD.VinculacionDet = LB.VinculacionDet " +
                                " Inner Join Vinculacion_TPP V On VD.NumVinculacion = V.NumVinculacion " +
                                " Inner Join Empleado_TPP E On E.CodEmpleado = V.CodEmpleado " +
                                " Inner Join Concepto_TCL C On L.CodConcepto = C.CodConcepto " +
                                " Inner Join ColeccionConcepto_tcl CC On CC.CodConcepto = C.CodConcepto " +
                                " Inner Join Coleccion_TH Col On Col.CodColeccion = CC.CodColeccion " +
                                " Left Join InfoAdicional_TPP IAL On IAL.CodEmpleado = E.CodEmpleado And IAL.CodInfoAdicionalTipo ='LINEA' " +
                                " Left Join InfoAdicional_TPP IAC On IAC.CodEmpleado = E.CodEmpleado And IAC.CodInfoAdicionalTipo ='CANAL' " +
                                " Where LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") +
                                " And " +
                                " (L.CtaDebito Is Not Null Or L.CtaCredito Is Not Null) " +
                                " And " +
                                " Col.CodColeccion = " + Motor.CrearParam(dcSel, "CodColeccion") +
                                " Group By V.NumVinculacion,L.CtaDebito,L.CtaCredito,E.NumDocumento,C.Concepto, VD.CodCentroCosto, VD.CodCiudadUbicacionLaboral, IAL.Valor, IAC.Valor " +
                                " Order By V.NumVinculacion, L.CtaDebito,L.CtaCredito ";

            // Values are bound by the names created in CrearParam above, so a name in the query
            // text and in these calls must match.
            Motor.ValorParam(dcSel, "CodNomina", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSel, "CodColeccion", oPeticionReporte.ResultadoParametro(2));
            // The timeout is in seconds on IDbCommand, which gives a long query room to finish.
            dcSel.CommandTimeout = 1000;
        }

        /// <summary>
        /// Obtiene los segmentos de la cuenta
        /// </summary>
        /// <param name="drDatos"></param>
        /// <param name="sGLAccount"></param>
        /// <returns></returns>
        public string ObtenerSegmentosCuenta(IDataReader drDatos, string sGLAccount)
        {
            string sResultado = "";

            sResultado = LimitarCaracteres(sGLAccount, 6) + "-" + SubstraerUltimosCaracteres(sGLAccount, 4) + "-";
            string centroCosto = "";
            string lineaNegocioL = "";
            string lineaNegocioC = "";
            string Sucursal = "";
            // The check is on the first character of the account. Accounts starting with 1, 2 or 3
            // get no cost center, business line, channel or city segments.
            if (!sResultado.Substring(0, 1).Equals("1") && !sResultado.Substring(0, 1).Equals("2") && !sResultado.Substring(0, 1).Equals("3"))
            {
                centroCosto = drDatos["CodCentroCosto"].ToString();
                lineaNegocioL = drDatos["LineaNegocioL"].ToString();
                lineaNegocioC = drDatos["LineaNegocioC"].ToString();
                Sucursal = drDatos["CodCiudadUbicacionLaboral"].ToString();
            }
            // Null columns convert to empty strings through ToString, but NumDocumento is cast
            // directly to string.
            return sResultado + centroCosto + "-" + lineaNegocioL + "-" + lineaNegocioC + "-" + Sucursal + "---" + (string)drDatos["NumDocumento"];
        }
        /// <summary>
        /// Prepara la linea para escribir en el archivo
        /// </summary>
        /// <param name="sbLinea"></param>
        /// <param name="drDatos"></param>
        /// <param name="sCompany"></param>
        /// <param name="sGLJGroupID"></param>
        /// <param name="sSeparador"></param>
        public void PrepararLinea(StringBuilder sbLinea, IDataReader drDatos, string sCompany, string sGLJGroupID, string sSeparador)
        {
            // A row with both accounts writes two lines: the debit line and then the credit line,
            // each with its own account code. It calls the guide-node helper once for both.
            if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] != DBNull.Value)
            {
                sbLinea.AppendFormat("{0}{1}{2}{3}" +
                                     "{4}{5}{6}{7}" +
                                     "{8}{9}{10}{11}" +
                                     "{12}{13}{14}",
                                     sCompany, sSeparador,
                                     ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador,
                                     decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                     "0", sSeparador,
                                     LimitarCaracteres((string)drDatos["Concepto"],45), sSeparador,
                                     sGLJGroupID, sSeparador,
                                     "0", sSeparador,
                                     drDatos["NumDocumento"]);

                Escribir(sbLinea, prcHerramientas);

                sbLinea.Clear();
                sbLinea.AppendFormat("{0}{1}{2}{3}" +
                                     "{4}{5}{6}{7}" +
                                     "{8}{9}{10}{11}" +
                                     "{12}{13}{14}",
                                     sCompany, sSeparador,
                                     ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador,
                                     "0", sSeparador,
                                     decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                     LimitarCaracteres((string)drDatos["Concepto"],45), sSeparador,
                                     sGLJGroupID, sSeparador,
                                     "0", sSeparador,
                                     drDatos["NumDocumento"]);

                Escribir(sbLinea, prcHerramientas);
                // This branch writes its lines itself, so it does not reach the shared Escribir
                // call below.
                prcHerramientas.GenerarNodoGuia(drDatos);

            }
            else
            {
                // Debit only: one line, with Valor as the debit.
                if (drDatos["CtaDebito"] != DBNull.Value && drDatos["CtaCredito"] == DBNull.Value)
                {
                    sbLinea.AppendFormat("{0}{1}{2}{3}" +
                                         "{4}{5}{6}{7}" +
                                         "{8}{9}{10}{11}" +
                                         "{12}{13}{14}",
                                         sCompany, sSeparador,
                                         ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaDebito"]), sSeparador,
                                         decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                         "0", sSeparador,
                                         LimitarCaracteres((string)drDatos["Concepto"],45), sSeparador,
                                         sGLJGroupID, sSeparador,
                                         "0", sSeparador,
                                         drDatos["NumDocumento"]);
                    prcHerramientas.GenerarNodoGuia(drDatos);
                }
                else if (drDatos["CtaDebito"] == DBNull.Value && drDatos["CtaCredito"] != DBNull.Value)
                {
                    sbLinea.AppendFormat("{0}{1}{2}{3}" +
                                         "{4}{5}{6}{7}" +
                                         "{8}{9}{10}{11}" +
                                         "{12}{13}{14}",
                                         sCompany, sSeparador,
                                         ObtenerSegmentosCuenta(drDatos, (string)drDatos["CtaCredito"]), sSeparador,
                                         "0", sSeparador,
                                         decimal.ToInt32((decimal)drDatos["Valor"]), sSeparador,
                                         LimitarCaracteres((string)drDatos["Concepto"],45), sSeparador,
                                         sGLJGroupID, sSeparador,
                                         "0", sSeparador,
                                         drDatos["NumDocumento"]);
                    prcHerramientas.GenerarNodoGuia(drDatos);
                }
                else
                    sbLinea.Append(";;;;;;;");

                // Writes the single line built by whichever branch above ran.
                Escribir(sbLinea, prcHerramientas);
            }

        }

        /// <summary>
        /// Substrae un nro de caracteres a partir del fianl
        /// </summary>
        /// <param name="value"></param>
        /// <param name="cantidad"></param>
        /// <returns></returns>
        public string SubstraerUltimosCaracteres(string value, int cantidad)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length >= cantidad)
                {
                    return value.Substring(value.Length - cantidad);
                }
            }
            return value;
        }
    }
}
