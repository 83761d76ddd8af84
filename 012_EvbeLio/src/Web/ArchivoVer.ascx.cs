using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.IO;

namespace EvbeLio.Web
    {
    /// <summary>
    /// Sends a stored file to the browser by the numeric Archivo query value, which comes from the
    /// 'Ver' link in ArchivoFltUC.
    /// </summary>
    public class ArchivoVer : System.Web.UI.UserControl
        {
        protected System.Web.UI.WebControls.Label lblMensajes;
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
            {
            try
                {
                // A missing or non-numeric value makes decimal.Parse throw, and the catch shows
                // the message.
                string seleccionado = (string)this.Page.Request.Params["Archivo"];
                using (ArchivoBD ArchivoBD = new ArchivoBD(Motor))
                    {
                    ArchivoBD.Seleccionar(decimal.Parse(seleccionado));
                    // Si encontró el registro inicializa el formulario con sus datos
                    DataRow Fila = ArchivoBD.dsArchivo.Tables[0].Rows[0];
                    byte[] Atributo = (byte[])Fila["ArchivoDato"];
                    int numBytes = 0;

                    numBytes = Atributo.GetUpperBound(0);
                    // This path is only used to take the extension. No file is written here.
                    string archivo = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + Motor.Certificado.Entidad + "_" + Fila["ArchivoNombre"].ToString();
                    string wrkCadena = "";
                    // Limpia el buffer de respuesta HTTP y elimina todo el encabezado HTTP.
                    Response.Clear();
                    // Obtiene o establece un valor que indica si debe almacenarse la salida en el búfer antes de enviarse al cliente.
                    // Establece el valor en false para realizar pruebas.

                    Response.BufferOutput = false;

                    char[] WrkSplitter = { '.' };
                    string[] WrkSplitStr;
                    WrkSplitStr = archivo.Split(WrkSplitter);
                    // PDF is sent without "attachment" so the browser can show it inline. Every
                    // other format is offered as a download.
                    if (WrkSplitStr[WrkSplitStr.Length - 1].ToUpper() != "PDF") wrkCadena = "attachment; ";

                    // Especificar que siempre quiere recibir este archivo como un fichero adjunto y especificar que se el nombre del archivo
                    Response.AddHeader("Content-Disposition", wrkCadena + " filename=\"" + System.IO.Path.GetFileName(Fila["ArchivoNombre"].ToString()) + "\"");

                    // Especificar el tipo de contenido
                    Response.ContentType = ContentTypeSegunFormato(WrkSplitStr[WrkSplitStr.Length - 1].ToString()); ;

                    // Escribe en el archivo actual con el número exacto de bytes almacenados en el array 'Image'.
                    Response.OutputStream.Write(Atributo, 0, numBytes);
                    Response.OutputStream.Flush();
                    // End stops the page here, so no control markup is appended after the file
                    // bytes.
                    Response.End();
                    }
                }
            catch (System.ApplicationException ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoVer");
                }
            catch (System.Exception ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoVer");
                }
            }


        /// <summary>
        /// Maps an uppercased extension to a MIME type. Unknown formats become "application/" plus
        /// the extension in its original case, for example "pdf" gives "application/pdf".
        /// </summary>
        private string ContentTypeSegunFormato(string Formato)
            {
            switch (Formato.ToUpper())
                {
                case "HTML":
                    return "text/html";
                case "TXT":
                    return "text/plain";
                case "DOC":
                    return "application/msword";
                case "XML":
                    return "text/xml";
                case "MPEG":
                    return "audio/mpeg";
                case "JPEG":
                    return "image/jpeg";
                case "PNG":
                    return "image/png";
                case "BMP":
                    return "image/png";
                case "JPG":
                    return "image/jpeg";
                case "GIF":
                    return "image/gif";
                case "CSV":
                    return "text/csv";
                default:
                    return "application/" + Formato;
                }
            }

        private void ArchivoVer_Init(object sender, System.EventArgs e)
            {
            // Built in Init so Page_Load already has a Motor.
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ArchivoVer_Init);

            }
        #endregion Código generado por el Diseñador de Web Forms


        }
    }
