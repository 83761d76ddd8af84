/*
 * Uploads a file tied to an employee code. Page_Load resolves the upload folder from the
 * "PathReportes" setting and wires the employee search popup. Both buttons run Validar and then
 * Guardar, which saves the posted file to that folder and reads it back into a byte array. Guardar
 * also derives the extension and size in KB, then deletes the saved copy.
 * Session["CodDatoDigital"] is reset to 0 only on the first load.
 */
#region

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;

#endregion

namespace EvbeLio.PP.Web
{
    public class ArchivoUC : IUserControl
    {
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Label lblMensajes;
        protected HtmlInputFile Archivo;
        protected TextBox txtNombreEmpleado;
        protected Button btnNuevoFolio;
        protected Button btnNuevoArchivo;

        /// <summary>
        /// An absolute server path ending in a backslash, recomputed on each load, so plain file
        /// names can be appended.
        /// </summary>
        protected string _sRuta;
        private Motor Motor;

        //---------------------------------------------
        //Modificado    :Fecha:21-jul-2009
        //Modificado    :Fecha:02-FEB-2009
        //---------------------------------------------
        private void Page_Load(object sender, EventArgs e)
        {
            _sRuta = Server.MapPath(UtilHGWeb.LeerConfiguracion("PathReportes")) + "\\";

            // The search script is registered on every load; the button wiring below happens only
            // once.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            if (!IsPostBack)
            {
                Session["CodDatoDigital"] = 0;
                // The popup writes the chosen code and name into the two text boxes, addressed by
                // their client IDs.
                btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID,
                    txtNombreEmpleado.ClientID));
            }
        }

        #region "Web Form Designer generated code"

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            btnNuevoArchivo.Click += btnNuevoArchivo_Click;
            btnNuevoFolio.Click += btnNuevoFolio_Click;
            Load += Page_Load;

            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #endregion

        /// <summary>
        /// After a successful save, btnNuevoFolio is enabled and an "I" message is left in
        /// Session["Mensaje"].
        /// </summary>
        private void btnNuevoArchivo_Click(object sender, EventArgs e)
        {
            if (Validar())
            {
                Guardar(false);
                // Permite agregar diferentes tipos en el mismo employee
                btnNuevoFolio.Enabled = true;
                Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "I");
            }
        }

        //---------------------------------------------
        //Creado    :Enero 01-2009
        //---------------------------------------------
        private bool Validar()
        {
            lblMensajes.Text = "";
            // Only the first file problem is reported, and a missing employee code is appended.
            // For example, no file and no code gives "Error: debe ingresar un Archivo fuente para
            // cargar. Se requiere el codigo del empleado."
            if (Archivo.Value == "")
                lblMensajes.Text = "Error: debe ingresar un Archivo fuente para cargar.";
            else if (Archivo.PostedFile.ContentLength == 0)
                lblMensajes.Text = "El Archivo Seleccionado no contiene Datos.";
            else if (Archivo.PostedFile.ContentLength > 2000000)
                lblMensajes.Text = "El tamaño del archivo debe ser menor a 2Mb.";

            if (txtCodEmpleado.Text == "") lblMensajes.Text += " Se requiere el codigo del empleado.";

            // Valid only when no check wrote a message.
            return lblMensajes.Text == "";
        }

        //---------------------------------------------
        //Creado    :Enero 01-2009
        //---------------------------------------------
        private void Guardar(bool EsNuevoFolio)
        {
            var streamfile = Archivo.PostedFile.InputStream;
            // GetFileName drops any client-side directory, so only the bare name is joined to
            // _sRuta.
            var filename = System.IO.Path.GetFileName(Archivo.PostedFile.FileName);
            var fileurl = _sRuta + filename;

            // Guardar el archivo en la carpeta de upload
            Archivo.PostedFile.SaveAs(fileurl);
            var miarchivo = new System.IO.FileStream(fileurl, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            // The buffer is sized from the saved file's length, and the single Read below is asked
            // to fill it.
            var miimagen = new byte[miarchivo.Length];

            miarchivo.Read(miimagen, 0, Convert.ToInt32(miarchivo.Length));
            filename = System.IO.Path.GetFileName(Archivo.PostedFile.FileName);
            string sExtension;
            // The extension starts at the first dot. "informe.final.pdf" yields ".final.pdf", and
            // a name without a dot yields "".
            var index = filename.IndexOf(".");
            // Integer division truncates, so 1500 bytes gives 1 and anything under 1024 bytes
            // gives 0.
            var contenidokb = Archivo.PostedFile.ContentLength / 1024;
            sExtension = index >= 0 ? filename.Substring(index, filename.Length - index) : "";
            fileurl = _sRuta + filename;

            // The Archivo instance is disposed as soon as the stream is closed inside its block.
            using (new Archivo(Motor))
            {
                miarchivo.Close();
            }

            // Eliminando Archivo
            if (System.IO.File.Exists(fileurl))
                System.IO.File.Delete(fileurl);
        }

        /// <summary>
        /// Same validation and save as btnNuevoArchivo_Click; only the flag and the message text
        /// differ.
        /// </summary>
        private void btnNuevoFolio_Click(object sender, EventArgs e)
        {
            if (Validar())
            {
                Guardar(true);
                Session["Mensaje"] = new Mensaje("Folio Dato Digital Empleado", "I");
            }
        }


        public override void Configuracion()
        {
        }

        #region Delegados

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
