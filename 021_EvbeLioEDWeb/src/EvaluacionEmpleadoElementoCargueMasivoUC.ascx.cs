/*
 * A web user control that bulk-loads employee evaluation element data from an uploaded delimited
 * text file, and that downloads both a guide file and a return file of rejected records. The Init
 * handler builds a Motor from the session certificate and shares it with the description lookups,
 * the process object and the database object. Page_Load checks the anti-forgery token on postback,
 * registers client scripts and reads the server path from configuration. It also derives sCaso
 * from the radio buttons again on every request. btnCargar_Click saves the upload, runs the load
 * and splits the result into counts and a return path. That path is kept in ViewState for
 * lkbRetorno, and both downloads end in Descargar.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;

using EvbeLio.ED.Proceso;


namespace EvbeLio.ED.Web
{
    /// <summary>
    /// Derives from IUserControl and overrides its Configuracion and Eliminar members at the end of
    /// the class.
    /// </summary>
    public class EvaluacionEmpleadoElementoCargueMasivoUC : IUserControl
    {

        #region Controles

        protected Button btnCargar;
        protected Label lblMensajes;
        /// <summary>
        /// The uploaded source file, read through PostedFile in btnCargar_Click.
        /// </summary>
        protected HtmlInputFile inFile;
        /// <summary>
        /// Values "1" to "4" pick a fixed separator and "5" means the custom separator typed in
        /// txtSeparador.
        /// </summary>
        protected DropDownList ddlSeparador;
        protected TextBox txtSeparador;
        /// <summary>
        /// Holds the server path of the return file from the last load, also copied into ViewState.
        /// </summary>
        protected TextBox txtRetorno;
        protected LinkButton lkbRetorno;
        protected TextBox txtErroneos;
        protected TextBox txtAceptados;
        protected TextBox txtProcesados;
        protected Panel pnlResultados;
        protected TextBox txtServer;
        protected RadioButton rdbCalificar;
        protected RadioButton rdbConcertar;
        protected LinkButton lkbAbrirGuia;
        protected TextBox txtCodEvaluacion;
        protected Button btnCodEvaluacion;
        protected TextBox txtEvaluacion;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;

        #endregion
        #region Variables

        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

        /// <summary>
        /// Created anew on every request in the Init handler, because fields do not survive
        /// postbacks.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Not kept in ViewState: "U" when rdbCalificar is checked, "I" when rdbConcertar is
        /// checked, and null if neither is, recomputed each request.
        /// </summary>
        string sCaso;
            
        #endregion
        #region Page_Load

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, since the first GET of the page has
                // nothing to validate.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but rethrowing stops the rest of Page_Load and sends the
                // exception up to the page.
                throw;
            }

            Page.RegisterStartupScript("ConfirmarImportar", Scripts.ConfirmarImportar());

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The search buttons open client-side lookups that fill the code box and the matching
            // description box.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodEvaluacion.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionConPostBackIl("", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));

            string sPath;

            AppSettingsReader configurationAppSettings = new AppSettingsReader();
            // AppSettingsReader.GetValue throws when the PathArchivos key is missing from
            // configuration.
            sPath = configurationAppSettings.GetValue("PathArchivos", typeof(string)).ToString();

            txtServer.Text = sPath.ToString();

            // Both checks run, so with neither radio checked sCaso stays null when passed to the
            // load or guide calls.
            if (rdbCalificar.Checked) sCaso = "U";
            if (rdbConcertar.Checked) sCaso = "I";
        }            

        protected override void OnInit(EventArgs e)
        {
        
            // Handlers are attached before base.OnInit raises Init, so the Init handler runs and
            // Motor exists before Load and any control events.
            InitializeComponent();
            
            base.OnInit(e);
            
        }        
        
        private void InitializeComponent()
        {
            this.rdbCalificar.CheckedChanged += new System.EventHandler(this.rdbCalificar_CheckedChanged);
            this.rdbConcertar.CheckedChanged += new System.EventHandler(this.rdbConcertar_CheckedChanged);
            this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.lkbAbrirGuia.Click += new System.EventHandler(this.lkbAbrirGuia_Click);
            this.ddlSeparador.SelectedIndexChanged += new System.EventHandler(this.ddlSeparador_SelectedIndexChanged);
            this.btnCargar.Click += new EventHandler(this.btnCargar_Click);
            this.lkbRetorno.Click += new System.EventHandler(this.lkbRetorno_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EvaluacionEmpleadoElementoCargueMasivoUC_Init);
        }    

        #endregion
        #region btnCargar_Click

        private void btnCargar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            EvaluacionEmpleadoElementoCargueMasivoPrc Prc = new EvaluacionEmpleadoElementoCargueMasivoPrc(Motor);
            EvaluacionEmpleadoElementoCargueMasivoBD BD = new EvaluacionEmpleadoElementoCargueMasivoBD(Motor);

            try
            {
                // A refusal arrives as ApplicationException, which is logged and shown and ends
                // the handler before any file is saved.
                Motor.Seguridad.Permiso("EDCargueMasivo", "E");
            }
            catch (ApplicationException ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
                return;
            }

            string sArchivofte;

            string sCaracterSep = ",";

            // An empty Value means no file was chosen in the browser.
            if (inFile.Value == "")
            {
                lblMensajes.Text = "Error: debe ingresar un Archivo fuente para cargar.";
                return;
            }
            // int.Parse throws if the selected value is not numeric, and option 5 needs a
            // non-empty custom separator.
            if (int.Parse(ddlSeparador.SelectedValue.ToString()) == 5 && txtSeparador.Text == "")
            {
                lblMensajes.Text = "Debe especificar un Separador para el archivo a importar.";
                return;
            }

            // Any value outside "1" to "5" keeps the default comma.
            switch (ddlSeparador.SelectedValue.ToString())
            {
                case "1": sCaracterSep = ","; break;
                case "2": sCaracterSep = ";"; break;
                case "3": sCaracterSep = " "; break;
                case "4": sCaracterSep = "\t"; break; //tabulador
                case "5": sCaracterSep = txtSeparador.Text; break;
            }

            // Raises the request time limit to 600 seconds, since processing a large file can be
            // slow.
            Server.ScriptTimeout = 600;

            if (inFile.PostedFile != null)
            {
                try
                {
                    //Parse the path from the file posted to get simply the file name
                    //and ignore the rest (security concerns)
                    int iUltimaPosicion1 = inFile.PostedFile.FileName.LastIndexOf('\\') + 1;
                    // Uses whichever slash comes last, so "C:\dir\datos.csv" gives 6+1=7 against
                    // -1+1=0 and keeps "datos.csv" from index 7.
                    int iUltimaPosicion2 = inFile.PostedFile.FileName.LastIndexOf('/') + 1;

                    if (iUltimaPosicion2 > iUltimaPosicion1)
                        iUltimaPosicion1 = iUltimaPosicion2;

                    Motor.Auditoria.Pista("ED", "Cargue Masivo", "E", "Inicio importacion");

                    // The name is the timestamp plus the certificate entity, "_", the original
                    // file name and ".txt", so "datos.csv" ends up as "...datos.csv.txt" inside
                    // the Archivos folder.
                    sArchivofte = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + System.DateTime.Now.ToString("yyyyMMhhmmssffff") + Motor.Certificado.Entidad + "_" + inFile.PostedFile.FileName.Substring(iUltimaPosicion1) + ".txt";

                    //Now save the file
                    inFile.PostedFile.SaveAs(sArchivofte);

                    //Notify the user that the file was saved successfully                    
                    lblMensajes.Text = "Su archivo ha sido cargado en : <b>" + sArchivofte + "</b><br>Tamaño: " + inFile.PostedFile.ContentLength.ToString() + " bytes.";

                    //procesar archivo //
                    string sRetorno = Prc.EjecutarCargueMasivo(sArchivofte, sCaracterSep, sCaso);

                    // Runs right after the load, so observations are updated from the rows that
                    // were just loaded.
                    BD.ActualizarObservaciones();

                    // llenar cuadros de texto //
                    string[] arRetorno = sRetorno.Split(char.Parse("&"));
                    txtProcesados.Text = arRetorno.GetValue(0).ToString();
                    txtAceptados.Text = arRetorno.GetValue(1).ToString();
                    txtErroneos.Text = arRetorno.GetValue(2).ToString();
                    txtRetorno.Text = arRetorno.GetValue(3).ToString();
                    // Stored so that lkbRetorno_Click, on a later postback, can still find the
                    // return file.
                    ViewState["ArchivoRetorno"] = txtRetorno.Text;
                    
                    Motor.Auditoria.Pista("ED", "EDCargueMasivo", "E", sRetorno);

                    pnlResultados.Visible = true;
                    // The return link is enabled only when the error count is above zero, and
                    // decimal.Parse throws on a non-numeric count.
                    if (decimal.Parse(txtErroneos.Text) > decimal.Zero) lkbRetorno.Enabled = true;
                    lblMensajes.Text = "El archivo de Cargue Masivo de Evaluación fue procesado, por favor revise resultados en el archivo de retorno si hay registros erroneos";
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }    
        #endregion
        #region Inicializar Vista
        
        private void EvaluacionEmpleadoElementoCargueMasivoUC_Init(object sender, EventArgs e)
        {
            // The certificate comes from Session["Certificado"], which a login step must already
            // have set.
            Motor = new Motor(((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]));

            // Asks for confirmation on the client before the upload is posted.
            btnCargar.Attributes.Add("onclick", Scripts.ConfimarImportarIl());

            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
        }

        #endregion
        #region Descargar

        /// <summary>
        /// Streams a server file to the browser as a plain-text attachment in 10000-byte chunks,
        /// then ends the response.
        /// </summary>
        private void Descargar(string sArchivo)
        {
            // Clears the search fields first.
            Limpiar();

            System.IO.Stream iStream = null;
            byte[] dBuffer = new Byte[10000];
            int iLength;
            long dFileLength;

            string sFuente = sArchivo;
            string sNombre = Path.GetFileName(sFuente);

            try
            {
                iStream = new System.IO.FileStream(sFuente, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                dFileLength = iStream.Length;
                Response.ContentType = "text/plain";
                // Only the bare file name is sent in the header, never the server folder.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + sNombre);
                Response.AppendHeader("Content-Length", dFileLength.ToString());

                // The loop counts the remaining bytes down by each chunk actually read, so a
                // 25000-byte file takes three passes of 10000, 10000 and 5000 bytes.
                while (dFileLength > 0)
                {
                    if (Response.IsClientConnected)
                    {
                        iLength = iStream.Read(dBuffer, 0, 10000);
                        Response.OutputStream.Write(dBuffer, 0, iLength);
                        Response.Flush();
                        dBuffer = new Byte[10000];
                        dFileLength = dFileLength - iLength;
                    }
                    else
                    {
                        // Setting -1 ends the loop once the client disconnects, without reading
                        // any more of the file.
                        dFileLength = -1;
                    }
                }
            }

            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                Response.Write("Error : " + ex.Message);
            }
            finally
            {
                if (iStream != null)
                {
                    iStream.Close();
                }
            }

            Response.OutputStream.Flush();
            // Response.End stops all further page processing, so code after a Descargar call in a
            // caller does not run.
            Response.End();
        }
        #endregion
        #region ddlSeparador_SelectedIndexChanged

        /// <summary>
        /// Shows the custom separator box only when option 5 is selected.
        /// </summary>
        private void ddlSeparador_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtSeparador.Visible = false;
            if (int.Parse(ddlSeparador.SelectedValue.ToString()) == 5) txtSeparador.Visible = true;
        }

        #endregion
        #region lkbRetorno_Click

        private void lkbRetorno_Click(object sender, EventArgs e)
        {
            string sArchivoRetorno = ViewState["ArchivoRetorno"] as string;
            // Returns without a download when no load has stored a path in ViewState yet.
            if (string.IsNullOrEmpty(sArchivoRetorno)) return;
            Descargar(sArchivoRetorno);              
        }

        #endregion
        #region rdbCalificar_CheckedChanged
        
        private void rdbCalificar_CheckedChanged(object sender, EventArgs e)
        {
            if (rdbCalificar.Checked) sCaso = "U";
        }
        #endregion
        #region rdbConcertar_CheckedChanged
        
        private void rdbConcertar_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps sCaso in step with the radio for the rest of this request, just as Page_Load
            // does.
            if (rdbConcertar.Checked) sCaso = "I";
        }

        #endregion
        #region lkbAbrirGuia_Click

        /// <summary>
        /// Builds a guide file for the chosen case, filtered by evaluation and employee codes that
        /// may each be blank or numeric, and downloads it.
        /// </summary>
        private void lkbAbrirGuia_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            string sArchivofte;

            EvaluacionEmpleadoElementoCargueMasivoBD BD = new EvaluacionEmpleadoElementoCargueMasivoBD(Motor);
            string sArchivoRetorno = "";            

            // A blank code passes as "no filter", and a non-blank code must be numeric.
            if (txtCodEvaluacion.Text == "" || (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text)))
            {
                if (txtCodEmpleado.Text == "" || (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)))
                {
                    try
                    {
                        // Only a path prefix is built here, and AbrirArchivoGuia receives it and
                        // returns the full path of the file it wrote.
                        sArchivofte = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + System.DateTime.Now.ToString("yyyyMMhhmmssffff") + Motor.Certificado.Entidad + "_";

                        sArchivoRetorno = BD.AbrirArchivoGuia(sCaso, txtCodEvaluacion.Text, txtCodEmpleado.Text, sArchivofte);
                        Descargar(sArchivoRetorno);
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = ex.Message;
                    }
                }
                else lblMensajes.Text = "El Código de Empleado debe ser Nulo o Válido";
            }
            else lblMensajes.Text = "El Código de Evaluación debe ser Nulo o Válido";

        }

        #endregion
        #region Limpiar

        /// <summary>
        /// Resets the evaluation and employee codes and their descriptions.
        /// </summary>
        private void Limpiar()
        {
            txtCodEvaluacion.Text = "";
            txtCodEmpleado.Text = "";
            txtEvaluacion.Text = "";
            txtEmpleado.Text = "";
        }

        #endregion
        #region txtCodEvaluacion_TextChanged
        
        private void txtCodEvaluacion_TextChanged(object sender, EventArgs e)
        {
            string DescripcionEvaluacion = "";
            // The lookup runs only for a non-empty numeric code, so "abc" never reaches the
            // database.
            if (txtCodEvaluacion.Text != "" && Validar.EsNumero(txtCodEvaluacion.Text)) DescripcionEvaluacion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);

            lblMensajes.Text = ""; txtEvaluacion.Text = ""; string Error = "";
            // Blank and non-numeric codes both get "no es válido", while a numeric code with no
            // description, such as "123", gets "no existe".
            if (txtCodEvaluacion.Text == "" || !Validar.EsNumero(txtCodEvaluacion.Text)) Error = "El Código de la Evaluación no es válido";
            if (Error == "" && txtCodEvaluacion.Text != "")
            {
                if (DescripcionEvaluacion == "")
                    Error = "La Evaluación no existe";
                else
                    txtEvaluacion.Text = DescripcionEvaluacion;
            }

         	lblMensajes.Text = Error;
        }
        #endregion
        #region txtCodEmpleado_TextChanged

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string Error = "";
            string DescripcionEmpleado = "";
            // Same rules as the evaluation code: the description is fetched only for a non-empty
            // numeric employee code.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) DescripcionEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            lblMensajes.Text = ""; txtEmpleado.Text = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) Error = "El Código del Empleado no es válido";
            if (Error == "" && txtCodEmpleado.Text != "")
            {
                if (DescripcionEmpleado == "")
                    Error = "El Empleado no existe";
                else
                    txtEmpleado.Text = DescripcionEmpleado;
            }
            // An empty Error clears the label after a successful lookup.
            lblMensajes.Text = Error;
        }
 
        #endregion
        #region metodos IusControl
        public override void Configuracion()
        {
            // Tells the host that this control takes no part in navigation.
            NoImplementaNavegacion();
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
	#endregion

    }
}
