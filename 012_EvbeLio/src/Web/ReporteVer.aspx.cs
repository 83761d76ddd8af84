/*
 * Sends a stored report or an employee file to the browser, either as a download or shown inline.
 * On Init, the session certificate is checked: without it the user is signed out and redirected,
 * and with it a Motor is built that every data helper here is created with. Page_Load reads the
 * request parameters and picks one of three paths: a request code with a file type, a request code
 * alone, or employee, digital-data and folio codes. The request paths either write the file bytes
 * straight into the response (the SinLiCommandLine method) or hand the request to EnvioArchivo
 * using the configured method. Failures end with a fixed permission message, and unhandled page
 * errors are shown as an HTML-encoded report.
 */
namespace EvbeLio.Web {
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Web;
    using System.Diagnostics;

    /// <summary>
    /// Envía un archivo binario a la aplicación cliente
    /// </summary>
    public class ReporteVer : Page {
        /// <summary>
        /// Created from the session certificate in Humano_Init and passed to every PeticionBD and
        /// Archivo helper.
        /// </summary>
        private Motor Motor;

        protected override void OnInit(EventArgs e) {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent runs first so that Humano_Init is already subscribed when
            // base.OnInit raises the Init event.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Error += new EventHandler(this.Humano_Error);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(this.Humano_Init);
        }

        /// <summary>
        /// Writes the request URL, the base exception's message and its stack trace, each
        /// HTML-encoded, then clears the error so ASP.NET does not render its own error page.
        /// </summary>
        private void Humano_Error(object sender, System.EventArgs e) {
            System.Exception Ex = Server.GetLastError().GetBaseException();
            System.String strError = "<b>Error. </b><hr><br><br>" +
              "<b>Error en: </b>" + HttpUtility.HtmlEncode(Request.Url.ToString()) + "<br>" +
              "<b>Mensaje: </b>" + HttpUtility.HtmlEncode(Ex.Message.ToString()) + "<br>" +
              "<b>Pila de seguimiento:</b><br>" + HttpUtility.HtmlEncode(Ex.StackTrace.ToString());
            Response.Write(strError.ToString());
            Server.ClearError();
        }

        private void Humano_Init(object sender, System.EventArgs e) {
            if (Session["Certificado"] == null) {
                System.Web.Security.FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            } else
                Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void Page_Load(object sender, System.EventArgs e) {
            // When TipoArchivo is present, Formato must be present as well. A non-numeric
            // CodPeticion makes long.Parse throw. On the employee path, a missing code becomes 0,
            // because Convert.ToDecimal of a null string returns 0.
            if (this.Page.Request.Params["CodPeticion"] != null) {
                if (this.Page.Request.Params["TipoArchivo"] != null) 
                    EnviarArchivoFormato(long.Parse(this.Page.Request.Params["CodPeticion"]), this.Page.Request.Params["TipoArchivo"].ToString(), this.Page.Request.Params["Formato"].ToString());
                else 
                    EnviarArchivo(long.Parse(this.Page.Request.Params["CodPeticion"]));
            } else
                EnviarArchivo(Convert.ToDecimal(this.Page.Request.Params["CodEmpleado"]), Convert.ToDecimal(this.Page.Request.Params["CodDatoDigital"]), Convert.ToDecimal(this.Page.Request.Params["Folio"]));
        }

        private void EnviarArchivo(long CodPeticion) {
            EVROLIN.HG.Web.enumMetodoEnvio iOpcion;
            string sArchivo = "";
            string sPeticion = "";

            PeticionBD bdPeticion = new PeticionBD(this.Motor);
            // An empty name means no readable request, and the code answers with the error message
            // before sending anything.
            sPeticion = ObtenerNombreArchivoPersonalizado(CodPeticion);           

            sArchivo = bdPeticion.LeerFormatoArchivo(CodPeticion);
            EVROLIN.HG.Web.EnvioArchivo Envio = new EnvioArchivo(this.Page, bdPeticion);
            if (sPeticion == "")
                EnviarError();
            else {
                // The number comes from configuration entry 135 and is cast to the sending-method
                // enum; SinLiCommandLine selects the direct streaming in EnvioAnterior.
                iOpcion = (EVROLIN.HG.Web.enumMetodoEnvio)this.MetodoEnvio();
                if ((iOpcion.Equals(EVROLIN.HG.Web.enumMetodoEnvio.SinLiCommandLine)))
                    this.EnvioAnterior(bdPeticion, sArchivo, sPeticion, CodPeticion);
                else {
                    try {
                        Envio.MetodoEnvio = iOpcion;
                        Envio.Envio(CodPeticion, sPeticion, sArchivo, "");
                    }
                    catch (ApplicationException aE) {
                        // Only ApplicationException is handled here; any other exception reaches
                        // Humano_Error.
                        Debug.WriteLine(aE.InnerException);
                        EnviarError();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the request name, with spaces turned into underscores, unless the request has a
        /// report code whose ARCPERDES alias is "S". In that case the name is the ARCPERINI prefix
        /// (the report code by default), then the current yyyyMMdd date, then the ARCPERADI text,
        /// then "_" and the sequence. For example, prefix "R7", extra "X" and sequence "03" give
        /// "R7", the eight date digits, and "X_03".
        /// </summary>
        private string ObtenerNombreArchivoPersonalizado(long codPeticion) {
            using (var bdPeticion = new PeticionBD(this.Motor)) {
                var codReporte = bdPeticion.ObtenerCodReporte(codPeticion);
                if (codReporte == null)
                    return bdPeticion.LeerPeticion(codPeticion).Replace(' ', '_');

                var archivoGeneraVerSimple =
                    this.Motor.LeerAliasNumero("ARCPERDES", codReporte, "N") == "S";

                if (!archivoGeneraVerSimple)
                    return bdPeticion.LeerPeticion(codPeticion).Replace(' ', '_');

                var inicio = this.Motor.LeerAliasNumero("ARCPERINI", codReporte, codReporte);
                var fecha = DateTime.Now.ToString("yyyyMMdd");
                var adicional = this.Motor.LeerAliasNumero("ARCPERADI", codReporte, "");
                var secuencia = this.CalcularSecuencia(codPeticion, codReporte);

                return string.Concat(inicio, fecha, adicional, "_", secuencia);
            }
        }

        /// <summary>
        /// Keeps one stored sequence row per report code and returns the number as two digits. With
        /// no row (CODPETICION 0), it inserts one owned by this request and returns "01". If the
        /// same request asks again, it gets its stored number back, so the name stays the same on
        /// repeat downloads. A new month restarts the count at 1. Otherwise the count goes up by
        /// one: a stored "4" becomes "5" and the method returns "05".
        /// </summary>
        private string CalcularSecuencia(long codPeticion, string codReporte) {
            using (PeticionBD bdPeticion = new PeticionBD(this.Motor)) {
                var secuenciaActual = bdPeticion.ObtenerSecuenciaPeticion(codReporte);
                if (secuenciaActual.CODPETICION == 0) {
                    secuenciaActual.CODPETICION = (decimal)codPeticion;
                    bdPeticion.InsertarSecuenciaPeticion(secuenciaActual);
                    return "01";
                }

                if (secuenciaActual.CODPETICION == codPeticion) {
                    // The "00" format pads to two digits, so a stored "7" returns "07"; values
                    // above 99 keep all their digits.
                    return decimal.Parse(secuenciaActual.SECUENCIA).ToString("00");
                }
                if (secuenciaActual.MES != DateTime.Now.ToString("MM")) {
                    secuenciaActual.MES = DateTime.Now.ToString("MM");
                    secuenciaActual.SECUENCIA = "1";
                    secuenciaActual.CODPETICION = (decimal)codPeticion;
                    bdPeticion.ActualizarSecuenciaPeticion(secuenciaActual);
                    return "01";
                }

                decimal secuencia = decimal.Parse(secuenciaActual.SECUENCIA) + decimal.One;
                // The number is stored with invariant culture so decimal.Parse reads it back the
                // same way.
                secuenciaActual.SECUENCIA = secuencia.ToString(System.Globalization.CultureInfo.InvariantCulture);
                secuenciaActual.CODPETICION = (decimal)codPeticion;
                bdPeticion.ActualizarSecuenciaPeticion(secuenciaActual);
                return secuencia.ToString("00");
            }
        }

        /// <summary>
        /// Same flow as EnviarArchivo(long), but the name always comes from the request itself and
        /// the file is chosen by sTipoArchivo, with sFormato as its extension.
        /// </summary>
        private void EnviarArchivoFormato(long CodPeticion, string sTipoArchivo, string sFormato) {
            EVROLIN.HG.Web.enumMetodoEnvio iOpcion;
            string sPeticion = "";

            PeticionBD bdPeticion = new PeticionBD(this.Motor);
            EnvioArchivo Envio = new EnvioArchivo(this.Page, bdPeticion);
            sPeticion = bdPeticion.LeerPeticion(CodPeticion).Replace(' ', '_');

            if (sPeticion == "")
                EnviarError();
            else {
                iOpcion = (EVROLIN.HG.Web.enumMetodoEnvio)this.MetodoEnvio();
                if ((iOpcion.Equals(EVROLIN.HG.Web.enumMetodoEnvio.SinLiCommandLine)))
                    EnvioAnteriorFormato(bdPeticion, sFormato, sPeticion, CodPeticion, sTipoArchivo);
                else {
                    try {
                        Envio.MetodoEnvio = iOpcion;
                        Envio.Envio(CodPeticion, sPeticion, sFormato, sTipoArchivo);
                    }
                    catch (ApplicationException aE) {
                        Debug.WriteLine(aE.InnerException);
                        EnviarError();
                    }
                }
            }
        }

        /// <summary>
        /// Employee files have no stored request, so Envio gets no PeticionBD, and the
        /// SinLiCommandLine method is replaced with Servicio.
        /// </summary>
        private void EnviarArchivo(decimal CodEmpleado, decimal CodDatoDigital, decimal Folio) {
            EVROLIN.HG.Web.enumMetodoEnvio iOpcion;
            EnvioArchivo Envio = new EnvioArchivo(this.Page, null);
            iOpcion = (EVROLIN.HG.Web.enumMetodoEnvio)this.MetodoEnvio();
            if (iOpcion == EVROLIN.HG.Web.enumMetodoEnvio.SinLiCommandLine)
                iOpcion = EVROLIN.HG.Web.enumMetodoEnvio.Servicio;
            try {
                using (EvbeLio.PP.Proceso.Archivo ArchivoEmpleado = new EvbeLio.PP.Proceso.Archivo(this.Motor)) {
                    string sArchivo = ArchivoEmpleado.ObtenerNombreArchivo(CodEmpleado, CodDatoDigital, Folio);
                    // The file is first written to disk under the mapped PathReportes folder, then
                    // sent from that path.
                    string sPath = this.Page.Server.MapPath(UtilHGWeb.LeerConfiguracion("PathReportes")) + "\\" + sArchivo;
                    ArchivoEmpleado.CrearArchivoEmpleado(CodEmpleado, CodDatoDigital, Folio, sPath);
                    Envio.MetodoEnvio = iOpcion;
                    Envio.EnviarArchivo(sArchivo, sPath);
                }
            }
            catch (System.Threading.ThreadAbortException tEx) {
                Debug.WriteLine(tEx.Message);
            }
            catch (Exception ex) {
                Debug.WriteLine(ex.Message);
                EnviarError();
            }

        }

        /// <summary>
        /// For any format other than PDF, the "attachment" disposition makes the browser download
        /// the file; a PDF is shown inline. Turning buffering off and allowing a 3600-second
        /// timeout lets large files stream while they are read.
        /// </summary>
        private void EnvioAnterior(PeticionBD bdPeticion, string sFormato, string sPeticion, long CodPeticion) {
            string sInicioNombre = "";

            if (sFormato.ToUpper() != "PDF")
                sInicioNombre = "attachment; ";

            Response.Clear();
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;
            Response.ContentType = EVROLIN.HG.Web.UtilHGWeb.ContentTypeSegunFormato(sFormato);
            Response.AddHeader("Content-Disposition", sInicioNombre + " filename=\"" + sPeticion + "." + sFormato + "\"");

            bdPeticion.LeerArchivo(Response.OutputStream, CodPeticion);

            Response.OutputStream.Flush();
            Response.Flush();
            // Ending the response stops the rest of the page from writing after the file bytes.
            Response.End();
        }

        private void EnvioAnteriorFormato(PeticionBD bdPeticion, string sFormato, string sPeticion, long CodPeticion, string sTipoArchivo) {
            string sInicioNombre = "";

            if (sFormato.ToUpper() != "PDF")
                sInicioNombre = "attachment; ";

            Response.Clear();
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;

            // The file type is added to the name, so request "Ventas" with type "DET" and format
            // "xls" is sent as Ventas_DET.xls.
            Response.AddHeader("Content-Disposition", sInicioNombre + " filename=\"" + sPeticion + "_" + sTipoArchivo + "." + sFormato + "\"");
            Response.ContentType = EVROLIN.HG.Web.UtilHGWeb.ContentTypeSegunFormato(sFormato);
            bdPeticion.LeerArchivoFormato(Response.OutputStream, CodPeticion, sTipoArchivo);
            Response.OutputStream.Flush();
            Response.Flush();
            Response.End();
        }

        private int MetodoEnvio() {
            int iOpcion;
            string sOpcion = this.Motor.LeerConfiguracion(135, "1");
            // A non-numeric configuration value makes Convert.ToInt16 throw; if the entry is
            // missing, its default "1" is used.
            iOpcion = (int)Convert.ToInt16(sOpcion.Trim());
            return iOpcion;
        }

        /// <summary>
        /// The same message is given whether the file does not exist or the user may not see it.
        /// </summary>
        private void EnviarError() {
            Response.Clear();
            Response.Write("No tiene permiso para ver archivo o no existe");
            Response.End();
        }
    }
}
