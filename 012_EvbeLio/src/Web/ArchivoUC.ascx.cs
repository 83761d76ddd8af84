/*
 * Upload screen. On every load it shows the PathArchivos app setting and sets the file input's
 * accepted extensions from Motor's main configuration. On Aceptar it checks the upload and saves
 * it to a temporary file under Archivos. It then reads the file back into bytes, inserts them with
 * a new sequence key, the name, the upper-case format, a timestamp, the notes and the database
 * user, deletes the temporary file and redirects. Motor is built in Init, so it exists when Load
 * reads the configuration.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using System.IO;
using EVROLIN.HG.Proceso;
using System.Data.OleDb;

namespace EvbeLio.Web
    {
    public class ArchivoUC : EVROLIN.HG.Web.IUserControl
        {
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.HtmlControls.HtmlInputFile inFile;
        protected System.Web.UI.WebControls.TextBox txtserver;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Built from the session certificate in ArchivoUC_Init and shared by the configuration
        /// read, the sequence, the insert and the error logger.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
            {
            string ruta;
            // Read on every request; AppSettingsReader.GetValue throws if the PathArchivos key is
            // missing.
            System.Configuration.AppSettingsReader direcc = new AppSettingsReader();
            ruta = direcc.GetValue("PathArchivos", typeof(string)).ToString();
            txtserver.Text = ruta.ToString();

            // Load runs before the click handler on a postback, so btnAceptar_Click checks the
            // extension against this same list.
            inFile.Accept = Motor.LeerConfiguracionPrincipal(22,".txt,.csv,.xls");

            }

        private void ArchivoUC_Init(object sender, System.EventArgs e)
            {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            }

        #region "Código generado por el Diseñador de Web Forms"
        protected override void OnInit(EventArgs e)
            {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
            }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ArchivoUC_Init);

            }

        #endregion Código generado por el Diseñador de Web Forms



        /// <summary>
        /// Each check that fails sets wrkMensaje, and only an empty wrkMensaje lets the save go
        /// ahead; the size limit is 2,000,000 bytes.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
            {
            String wrkMensaje = "";
            try
                {
                if (inFile.Value == "")
                    wrkMensaje = "Error: debe ingresar un Archivo fuente para cargar.";
                else if (inFile.PostedFile.ContentLength == 0)
                    wrkMensaje = lblMensajes.Text = "El Archivo Seleccionado no contiene Datos";
                else if (inFile.PostedFile.ContentLength > 2000000)
                    wrkMensaje = lblMensajes.Text = "El tamaño del archivo debe ser menor a 2Mb";

                string extension = System.IO.Path.GetExtension(inFile.PostedFile.FileName);

                // GetExtension keeps the dot, so "datos.CSV" gives ".CSV", which matches a " .csv"
                // entry after Trim with the case ignored; a name without an extension gives "" and
                // is rejected.
                if (extension == "" || !inFile.Accept.Split(',').Any(a => a.Trim().Equals(extension, StringComparison.OrdinalIgnoreCase)))
                    {
                    //Si la extension del archivo no esta permitida
                    wrkMensaje = "Error: la extension del archivo no esta permitida.";
                    lblMensajes.Text = "Error: la extension del archivo no esta permitida.";
                    return;
                    }

                if (wrkMensaje == "")
                    {
                    // Empty notes become DBNull, so the column is stored as NULL rather than an
                    // empty string.
                    object objObservacion = System.DBNull.Value; ;
                    if (txtObs.Text != "") objObservacion = txtObs.Text;

                    //Extrae el nombre del archivo
                    int less, less1;
                    // The client may send a full path with either separator. The later of the last
                    // '\' and the last '/', plus one, marks where the name starts. For example
                    // "C:\docs\a.txt" gives 8, so the name is "a.txt". With no separator both
                    // values are 0 and the whole name is kept.
                    less = inFile.PostedFile.FileName.LastIndexOf(@"\") + 1;
                    less1 = inFile.PostedFile.FileName.LastIndexOf(@"/") + 1;
                    if (less1 > less) less = less1;
                    // The temporary path is a timestamp, the certificate's Entidad, "_" and the
                    // bare name under the mapped Archivos folder, so same-named uploads from other
                    // entities or times get different files.
                    string archivo = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + System.DateTime.Now.ToString("yyyyMMhhmmss") + Motor.Certificado.Entidad + "_" + (inFile.PostedFile.FileName.Substring(less));

                    // Copia el Archivo a la carpeta de Trabajo
                    inFile.PostedFile.SaveAs(archivo);

                    //Extrae el formato del Archivo
                    char[] WrkSplitter = { '.' };
                    string[] WrkSplitStr;
                    WrkSplitStr = inFile.PostedFile.FileName.Split(WrkSplitter);
                    // The format is the text after the last '.', so "a.b.csv" gives "csv", stored
                    // upper-cased as "CSV".
                    string strformato = WrkSplitStr[WrkSplitStr.Length - 1];

                    //Toma el archivo en la carpeta y lo asigna a la variable inData
                    System.IO.FileStream inFile1;
                    byte[] arrayArchivo;
                    // The saved temporary file is reopened read-only to load its bytes for the
                    // insert.
                    inFile1 = new System.IO.FileStream(archivo, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    arrayArchivo = new byte[inFile1.Length + 1];
                    inFile1.Read(arrayArchivo, 0, Convert.ToInt32(inFile1.Length + 1));

                    using (ArchivoBD archivobd = new ArchivoBD(Motor))
                        {
                        // The key comes from the "Archivo_TH" sequence, parsed as a decimal; the
                        // stored name has no path, and the last two arguments are passed as
                        // DBNull.
                        archivobd.Insertar(
                            decimal.Parse(Motor.ValorSecuencia("Archivo_TH").ToString())
                            , inFile.PostedFile.FileName.Substring(less), arrayArchivo, strformato.ToUpper(), System.DateTime.Now, objObservacion, Motor.Certificado.UsuarioBD.ToString(), System.DBNull.Value, System.DBNull.Value);
                        }

                    // Cierra el archivo y borra el temporal
                    inFile1.Close();
                    // This is reached only if the insert succeeded; an exception above jumps to
                    // the catch blocks and skips the cleanup.
                    if (File.Exists(archivo))
                        {
                        File.Delete(archivo);
                        }
                    // "S" is passed only after the insert and cleanup have finished.
                    this.RedireccionDesdeCRUD(null, null, "S");//Redireccionamos si CRUD fue exitoso
                    }
                }
            catch (System.ApplicationException ex)
                {
                // Both exception types go to the same logger, and its text is shown in
                // lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoUC");
                }
            catch (System.Exception ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoUC");
                }

            }

        public override void Configuracion()
            {
            this.ConfigurarBotones(true, true, true, true);
            }

        }
    }
