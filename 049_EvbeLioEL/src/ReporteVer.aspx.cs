/*
 * Streams a stored report file to the browser for the logged-in user. Init sends the user to the
 * login page when the session has no certificate, and otherwise builds the query engine. Load
 * checks that the requested CodPeticion belongs to that user before sending anything. With a
 * TipoArchivo parameter the file is sent in the requested format with a suffixed name; without
 * one, the stored file and its stored format are used. Unhandled errors are traced in detail, and
 * only a short header is written to the response.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Configuration;
using EVROLIN.HG.BD;
using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    /// <summary>
    /// Descripción breve de ReporteVer.
    /// </summary>
    public class ReporteVer : System.Web.UI.Page
    {
        private EVROLIN.HG.BD.Motor Motor;

        #region Codigo generado por el Diseñador de Web Forms
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// Humano_Init is attached only there.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: El Diseñador de Web Forms necesita esta llamada.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {    
            this.Error += new System.EventHandler(this.Humano_Error);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Humano_Init);
        }
        #endregion

        #region MÉTODOS DE EVENTOS

        private void Humano_Error(object sender, System.EventArgs e)
        {
            // Details go to the trace with HTML-encoded parts. The client receives only the
            // generic header, and ClearError keeps the default error page from showing.
            Exception objErr = Server.GetLastError().GetBaseException();
            string err = "<b>Error. </b><hr><br><br>" +
                "<b>Error en: </b>" + HttpUtility.HtmlEncode(Request.Url.ToString()) +
                "<br><b>Mensaje: </b>" + HttpUtility.HtmlEncode(objErr.Message.ToString()) +
                "<br><b>Pila de seguimiento:</b><br>" + HttpUtility.HtmlEncode(objErr.StackTrace.ToString());

            System.Diagnostics.Trace.TraceError(err.ToString());
            Response.Write("<b>Error. </b><hr><br><br>");
            Server.ClearError();
        }

        private void Humano_Init(object sender, EventArgs e)
        {
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]); 
        }

        private void Page_Load(object sender, System.EventArgs e)
        {
            using (EvbeLio.EL.BD.ReporteELBD objreporteEL = new EvbeLio.EL.BD.ReporteELBD(Motor))
            {
                string Usuario = Motor.Certificado.Usuario;
                // CodPeticion is parsed as a decimal for the ownership check and again as a long
                // for sending, so it must be a whole number within long range.
                decimal CodPeticion = decimal.Parse(Page.Request.Params["CodPeticion"]);
                // Nothing is streamed unless the request belongs to the current user.
                if (objreporteEL.ExistePeticionUsuario(Usuario, CodPeticion))
                {
                    if (Page.Request.Params["CodPeticion"] != null)
                        if (Page.Request.Params["TipoArchivo"] != null)
                        {
                            // Formato must be present whenever TipoArchivo is, since its ToString
                            // is called directly.
                            EnviarArchivoFormato(long.Parse(Page.Request.Params["CodPeticion"]), Page.Request.Params["TipoArchivo"].ToString(), Page.Request.Params["Formato"].ToString());
                        }
                        else
                        {
                            EnviarArchivo(long.Parse(Page.Request.Params["CodPeticion"]));
                        }
                }
                else
                {
                    Response.Write("Acceso NO Permitido");
                }
            }
        }

        #endregion

        #region Metodos propios

        /// <summary>
        /// Retorna el content type por formato
        /// </summary>
        /// <param name="Formato"></param>
        /// <returns></returns>
        private string ContentTypeSegunFormato(string Formato)
        {
            // Unlisted formats map to application/ plus the raw value, so PDF gives
            // application/PDF.
            switch (Formato)
            {
                case "HTML":
                    return "text/html";
                case "TXT":
                    return "text/plain";
                case "DOC":
                    return "application/msword";
                default:
                    return "application/" + Formato;
            }
        }

        private void EnviarArchivo(long CodPeticion)
        {
            string Formato, NombreArchivo;
            string attachment = "";
            EVROLIN.HG.BD.PeticionBD objPetX = new EVROLIN.HG.BD.PeticionBD(Motor);

            //Recupera el nombre del archivo se reemplazan todos los espacios por "_" porque causan error para ese navegador
            NombreArchivo = objPetX.LeerPeticion(CodPeticion).Replace(' ', '_').Replace(",", "_");
            Formato = objPetX.LeerFormatoArchivo(CodPeticion);
            // Only PDF is sent without "attachment;", so it can open in the browser. Every other
            // format is offered as a download.
            if (Formato.ToUpper() != "PDF")
                attachment = "attachment; ";

            Response.Clear();
            // A 3600-second limit with unbuffered output lets large files stream straight from
            // LeerArchivo to the client.
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;
            Response.ContentType = ContentTypeSegunFormato(Formato);
            // For example, a request name of "Nomina Marzo, 2" with format XLS becomes
            // filename=Nomina_Marzo__2.XLS.
            Response.AddHeader("Content-Disposition", attachment + " filename=" + NombreArchivo + "." + Formato);
            objPetX.LeerArchivo(Response.OutputStream, CodPeticion);
            // Ends the request so no page markup is appended to the file.
            Response.End();
        }

        private void EnviarArchivoFormato(long CodPeticion, string TipoArchivo, string Formato)
        {
            string attachment = "";
            string NombreArchivo;
            EVROLIN.HG.BD.PeticionBD objPetX = new EVROLIN.HG.BD.PeticionBD(Motor);

            // Only spaces are replaced here. The name is quoted in the header, with TipoArchivo
            // appended before the extension.
            NombreArchivo = objPetX.LeerPeticion(CodPeticion).Replace(' ', '_');
            if (Formato.ToUpper() != "PDF")
                attachment = "attachment; ";

            Response.Clear();
            Server.ScriptTimeout = 3600;
            Response.BufferOutput = false;
            Response.ContentType = ContentTypeSegunFormato(Formato);
            Response.AddHeader("Content-Disposition", attachment + "filename=\"" + NombreArchivo + "_" + TipoArchivo + "." + Formato + "\"");
            objPetX.LeerArchivoFormato(Response.OutputStream, CodPeticion, TipoArchivo);
            Response.OutputStream.Flush();
            Response.End();
        }

        #endregion
    }
}
