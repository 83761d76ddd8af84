/*
 * Uploads a .txt or .csv file, saves it in the web server's Archivos folder and registers it
 * through ArchivosCargadosBD under a new code. It then passes the saved path and the chosen
 * separator to one of three processors, picked by the file type dropdown. The processor returns an
 * ampersand-separated summary whose four parts fill the processed, accepted, erroneous and return
 * boxes. The return value is kept in ViewState, so a later click on lkbRetorno can stream that
 * file back to the browser through Descargar. Page_Load rebuilds Motor from the session
 * certificate on every request and binds the type dropdown only on the first load.
 */
using System;
using System.Data;
using System.IO;
using System.Diagnostics;

using EVROLIN.HG.BD;
using EvbeLio.BS.BD;

using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.Web
{
    ///<summary>
    ///		Descripción breve de CargueArchivoInstitucion.
    ///</summary>
    public class CargueArchivoInstitucion : IUserControl
    {
        #region Controles del formulario
        protected System.Web.UI.WebControls.DropDownList ddlSeparador;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtProcesados;
        protected System.Web.UI.WebControls.TextBox txtAceptados;
        protected System.Web.UI.WebControls.TextBox txtErroneos;
        protected System.Web.UI.WebControls.LinkButton lkbRetorno;
        protected System.Web.UI.WebControls.TextBox txtRetorno;
        protected System.Web.UI.WebControls.Panel pnlResultados;
        protected System.Web.UI.HtmlControls.HtmlInputFile inFile;
        protected System.Web.UI.WebControls.DropDownList ddlTipoArchivo;
        #endregion

        #region Variables Privadas
        private ArchivosCargadosBD ArchivoC;
        private ArchivoInstitucionesBD ArchivoI;
        private NecesidadesDocentesBD C_necesidades;
        private ArchivoMatriculaBD ArchivoMatricula;
        private TipoArchivo TArchivo;
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Code obtained from ArchivosCargadosBD for the current upload; the same value goes into
        /// the registration row and into the processor call, tying processed records to that file.
        /// </summary>
        decimal CodArchivo = new Decimal();
        /// <summary>
        /// Holds the result of Insertar; the file is processed and results shown only when it
        /// equals 1.
        /// </summary>
        int rt = 0;
        private string Ruta;
        private string Nombre;
        private DateTime Fecha;      
        #endregion

        #region Eventos de la Page
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Rebuilt on every request from the "Certificado" session entry, because each BD
            // object created in this control receives it.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            TArchivo = new TipoArchivo(Motor, false);
            
            // Colocar aquí el código de inicialización del usuario Control
            if (!Page.IsPostBack)
            {
                // Binding only on the first load lets the dropdown keep its items and selection
                // across postbacks through view state.
                TArchivo.CargarDatos();
                ddlTipoArchivo.DataSource = TArchivo.DataSource;
                ddlTipoArchivo.DataTextField = TArchivo.DataTextField;
                ddlTipoArchivo.DataValueField = TArchivo.DataValueField;
                ddlTipoArchivo.DataBind();
            }
            
        }
        #endregion

        #region Codigo generado por el Diseñador de Web Forms
        ///		Método necesario para admitir el Diseñador. No se puede modificar 
        ///		el contenido del método con el editor de código.
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();

            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btn_consulta_Click);
            this.lkbRetorno.Click +=new EventHandler(this.lkbRetorno_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        private void btn_consulta_Click(object sender, System.EventArgs e)
        {
            // Gives the request up to 600 seconds, since saving and processing the file both
            // happen inside this one postback.
            Server.ScriptTimeout = 600;
            try
            {
                // verificar el tipo de archivo
                if (this.inFile.PostedFile != null)
                {
                    int I, J;
                    string[] Arregloresult;
                    string result ="";
                    I = this.inFile.PostedFile.FileName.LastIndexOf('\\') + 1;
                    J = this.inFile.PostedFile.FileName.LastIndexOf('/') + 1;
                    if (J > I) I = J;
                    // The extension is taken as the last four characters and compared
                    // case-sensitively, so "A.CSV" is rejected. A name shorter than four
                    // characters makes Substring throw, which ends in the generic error message.
                    String Extension = this.inFile.PostedFile.FileName.Substring(this.inFile.PostedFile.FileName.Length - 4, 4);
                    if (Extension == ".txt" | Extension == ".csv")
                    {
                        // The file is stored under its bare name, so the registered Ruta is this
                        // server-side path rather than the client path.
                        string Path = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + inFile.PostedFile.FileName.Substring(I);
                        // Guardar archivo en carpeta del Web Server
                        this.inFile.PostedFile.SaveAs(Path);
                        // Archivo de control de Registros Cargados
                        this.ArchivoC = new ArchivosCargadosBD(Motor);
                        this.CodArchivo = (decimal)ArchivoC.GetCodArchivo();
                        this.Nombre = inFile.PostedFile.FileName.Substring(I);
                        this.Ruta = Path;
                        this.Fecha = DateTime.Now;
                        // Ruta, Nombre and Fecha are captured before the file input is released;
                        // nothing later in this handler reads inFile.
                        this.inFile.Dispose();
                        this.inFile = null;
                        //Resultado Insertar
                        rt=ArchivoC.Insertar(CodArchivo,(decimal)int.Parse(ddlTipoArchivo.SelectedValue.ToString()), Nombre, Ruta, Fecha);
                        if (rt == 1)
                        {
                            #region Procesar Archivo
                            // Types "1", "2" and "3" each pick their processor; any other value
                            // leaves result empty.
                            if (ddlTipoArchivo.SelectedValue == "1")
                            {
                                this.C_necesidades = new NecesidadesDocentesBD(Motor);
                                result = C_necesidades.ProcesarArchivo(CodArchivo, Ruta, ddlSeparador.SelectedValue.ToString());
                            }
                            else if (ddlTipoArchivo.SelectedValue == "2")
                            {
                                this.ArchivoMatricula = new ArchivoMatriculaBD(Motor);
                                result = ArchivoMatricula.ProcesarArchivo(CodArchivo, Ruta, ddlSeparador.SelectedValue.ToString());
                            }
                            else if (ddlTipoArchivo.SelectedValue == "3")
                            {
                                this.ArchivoI = new ArchivoInstitucionesBD(Motor);
                                result = ArchivoI.ProcesarArchivo(CodArchivo, Ruta, ddlSeparador.SelectedValue.ToString());
                            }
                            #endregion
                            #region Mostrar resultados
                            // Expects at least four '&'-separated parts: processed, accepted,
                            // erroneous and return. Example: "10&8&2&x" shows 10, 8 and 2 and
                            // stores "x". Fewer parts, including the empty result of an unmatched
                            // type, make GetValue throw into the catch.
                            Arregloresult = result.Split(char.Parse("&"));
                            txtProcesados.Text = Arregloresult.GetValue(0).ToString();
                            txtAceptados.Text = Arregloresult.GetValue(1).ToString();
                            txtErroneos.Text = Arregloresult.GetValue(2).ToString();
                            txtRetorno.Text = Arregloresult.GetValue(3).ToString();
                            // Stored in ViewState because the text boxes are the only other
                            // carrier between requests; lkbRetorno_Click reads it back on the next
                            // postback.
                            ViewState["Retorno"] = txtRetorno.Text;
                            pnlResultados.Visible = true;
                            // The download link is offered only when the error count text is
                            // anything other than exactly "0".
                            if (txtErroneos.Text != "0")
                            {
                                lkbRetorno.Enabled = true;
                                lkbRetorno.Visible = true;
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "No es valida el tipo de archivo. Extensiones validas .txt y .csv";
                    }
                }
                else
                {
                    lblMensajes.Text = "No se ha seleccionado ningun archivo";
                }
            }
            catch (Exception oError)
            {
                // The exception goes to debug output and to UtilHG.EventoCatch, while the user
                // sees only a generic message.
                System.Diagnostics.Debug.WriteLine(oError.ToString());
                EVROLIN.HG.Comun.UtilHG.EventoCatch(oError);
                lblMensajes.Text = "Se produjo un error al cargar o procesar el archivo";
            }
        }

        private void lkbRetorno_Click(object sender, System.EventArgs e)
        {
            // The as cast yields null when no upload has stored a value, in which case the click
            // does nothing.
            string sRetorno = ViewState["Retorno"] as string;
            if (sRetorno != null)
            {
                Descargar(sRetorno);
            }
        }
        /// <summary>
        /// Sends the file at sArchivo as a text/plain attachment in chunks of at most 1,000,000
        /// bytes, flushing after each chunk, then ends the response.
        /// </summary>
        private void Descargar(string sArchivo)
        {
            Stream iStream = null;
            byte[] buffer = new Byte[1000000];
            int length;
            long dataToRead;
            string filepath = sArchivo;
            string filename = Path.GetFileName(filepath);
            try
            {
                // FileShare.Read lets other readers open the file while it is being sent.
                iStream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
                dataToRead = iStream.Length;
                Response.ContentType = "text/plain";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
                // Content-Length is taken from the file length before any bytes are written.
                Response.AppendHeader("Content-Length", dataToRead.ToString());
                while (dataToRead > 0)
                {
                    if (Response.IsClientConnected)
                    {
                        // Read may return fewer bytes than requested, so the loop subtracts the
                        // actual count. Example: a 2,500,000-byte file is sent as 1,000,000,
                        // 1,000,000 and 500,000 bytes.
                        length = iStream.Read(buffer, 0, 1000000);
                        Response.OutputStream.Write(buffer, 0, length);
                        Response.Flush();
                        buffer = new Byte[1000000];
                        dataToRead = dataToRead - length;
                    }
                    else
                    {
                        // Setting -1 leaves the loop at once when the client has disconnected.
                        dataToRead = -1;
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
                    //Close the file.
                    iStream.Close();
                }
            }
            Response.OutputStream.Flush();
            // Ends the request so that only the file bytes or the error text reach the client, and
            // none of the page's own markup.
            Response.End();
        }
        #region Implementacion Interface de Configuracion

        /// <summary>
        /// Aqui se configura el usercontrol
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        #endregion

    }
}
