using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

namespace EvbeLio.Web
{
    public partial class ArchivoVer : System.Web.UI.UserControl
    {
        /// <summary>
        /// Sends the stored file whose id comes in the "Archivo" parameter as the whole response.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                String sArchivoId = Page.Request.Params["Archivo"];
                using (EVROLIN.HG.BD.ArchivoBD BD = new EVROLIN.HG.BD.ArchivoBD(Motor))
                {
                    BD.Seleccionar(sArchivoId);
                    // This assumes Seleccionar returned at least one row. An unknown id throws,
                    // and the message goes to lblMensajes.
                    DataRow dr = BD.dsArchivo.Tables[0].Rows[0];
                    //se crea un arreglo del tipo bytes y se le asigna el valor del campo ArchivoDato
                    var arrBytes = (byte[])dr["ArchivoDato"];
                    //se crea un int32 y se le asigna el tamano del arreglo 
                    int iLenBytes = 0;
                    iLenBytes = arrBytes.Length;
                    //comenzar a escribir la respuesta
                    String sNombreArchivo = Server.MapPath("Archivos") + Path.DirectorySeparatorChar + Motor.Certificado.Entidad + "_" + dr["ArchivoNombre"].ToString();
                    String sDescarga = "";
                    Response.Clear();
                    // With buffering off, the bytes go straight out instead of being held in
                    // memory first.
                    Response.BufferOutput = false;
                    String[] arrArchivos = sNombreArchivo.Split(new char[] { '.' });
                    // PDFs are sent inline so the browser can display them. Every other type is
                    // marked as an attachment and downloaded.
                    if (arrArchivos[arrArchivos.Length - 1].ToUpper() != "PDF")
                        sDescarga = "attachment; ";
                    Response.AddHeader("Content-Disposition", sDescarga + "filename=" + Path.GetFileName(dr["ArchivoNombre"].ToString()));
                    //asignar el tipo de recurso
                    Response.ContentType = ContentTypeSegunFormato(arrArchivos[arrArchivos.Length - 1].ToString());
                    //Utiliza OutputStream(secuencia de salida) para escribir datos de saldida del archivo
                    Response.OutputStream.Write(arrBytes, 0, iLenBytes);
                    //Fuerza la sencuencia de salida a liberar, estableciendo un puntero en el buffer de salida
                    Response.OutputStream.Flush();
                    // Ending the response keeps page markup from being appended after the file
                    // bytes.
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Unknown extensions fall back to "application/" plus the extension in its original case,
        /// e.g. "zip" gives "application/zip" and "PDF" gives "application/PDF".
        /// </summary>
        private String ContentTypeSegunFormato(String Formato)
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
                default:
                    return "application/" + Formato;
            }
        }

        private void ArchivoVer_Init(object sender, EventArgs e)
        {
            // The Motor is created in Init so it exists before Page_Load reads the file.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }

        #region Web Form Designer generated code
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
            this.Load += new System.EventHandler(Page_Load);
            // 
			// ArchivoVer
			//             
            this.Init += new System.EventHandler(this.ArchivoVer_Init);
            
		}
        #endregion

       
    }
}
