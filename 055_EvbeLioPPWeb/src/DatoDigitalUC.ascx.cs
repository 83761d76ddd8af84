namespace EvbeLio.PP.Web
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using EvbeLio.PP.BD;
    using System.Data.SqlClient;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.Proceso;
    using EVROLIN.HG.BD;

    /// <summary>
    ///		Control que carga un archivo digital o un nuevo folio para un empleado.
    /// </summary>
    public class DatoDigitalUC : System.Web.UI.UserControl
    {

        #region "Campos"
        protected  System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected  System.Web.UI.WebControls.Button btnCodEmpleado;
        protected  System.Web.UI.WebControls.Label lblMensajes;
        protected  System.Web.UI.HtmlControls.HtmlInputFile Archivo;
        protected  System.Web.UI.WebControls.TextBox txtNombreEmpleado;
        protected  System.Web.UI.WebControls.Button btnNuevoFolio;
        protected  System.Web.UI.WebControls.Button btnNuevoArchivo;

        /// <summary>
        /// Es la ruta.
        /// </summary>
        protected string _sRuta;
        /// <summary>
        /// Es la base de datos.
        /// </summary>
        private Motor Motor;

        #endregion

        #region "Eventos"

        /// <summary>
        /// Es el evento load de la pagina.
        /// </summary>
        /// <param name="sender">sEl objeto que envia.</param>
        /// <param name="e">El objeto e es EventArgs.</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The trailing backslash lets the temporary GUID file name be appended directly to the
            // folder path.
            _sRuta = Server.MapPath(UtilHGWeb.LeerConfiguracion("PathReportes")) + @"\";
            // The search script is registered on every request because the button's onclick
            // calls it after postbacks too.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            if (!IsPostBack)
            {
                // The value may be a number or the text stored by the list screen. A missing
                // session value converts to 0.
                decimal CodEmpleado = Convert.ToDecimal(Session["CodEmpleado"]);

                // The search button handler is registered only on the first request, not on
                // postbacks.
                btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtNombreEmpleado.ClientID));
                if (CodEmpleado != 0)
                {
                    txtCodEmpleado.Text = CodEmpleado.ToString();
                    CargarEmpleado();
                }

                // A new folio needs an existing document and an employee. Both come from the
                // "NuevoFolio" command on the list screen.
                btnNuevoFolio.Enabled = Convert.ToDecimal(Session["CodDatoDigital"]) != 0 && CodEmpleado != 0;
                if (btnNuevoFolio.Enabled)
                    btnNuevoFolio.ToolTip = "Activo";
                else
                    btnNuevoFolio.ToolTip = "Inactivo";
        }
        }

        #endregion

        #region Codigo generado por el Diseñador de Web Forms
        /// <summary>
        /// Metodo necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del metodo con el editor de código.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Metodo necesario para admitir el Diseñador, se puede modificar
        ///		el contenido del metodo con el editor de codigo.
        /// </summary>
        private void InitializeComponent()
        {    
            this.btnNuevoArchivo.Click += new System.EventHandler(this.btnNuevoArchivo_Click);
            this.btnNuevoFolio.Click += new System.EventHandler(this.btnNuevoFolio_Click);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            Motor = new Motor((Certificado) Page.Session["Certificado"]);  
        }
        #endregion

        #region "Metodos"

        /// <summary>
        /// Es el evento click del boto nuevo archivo.
        /// </summary>
        /// <param name="sender">El objeto que envia.</param>
        /// <param name="e">El objeto e es EventArgs.</param>
        private void btnNuevoArchivo_Click(object sender, EventArgs e)
        {
            if (Validar())
            {
                Guardar(false);
                // After the first save, Session["CodDatoDigital"] holds the new document, so
                // further pages can be added to it as folios.
                btnNuevoFolio.Enabled = true;
                Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "I");
            }
        }

        /// <summary>
        /// Es el evento textchanged del textEmpleado.
        /// </summary>
        /// <param name="sender">El objeto que envia.</param>
        /// <param name="e">El objeto e es EventArgs.</param>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            CargarEmpleado();
        }

        /// <summary>
        /// Es el metodo que valida el codigo del empleado y carga su nombre.
        /// </summary>
        private void CargarEmpleado()
        {
            string sNombreEmpleado = "";
            string sMensaje;

            using (ClasesGeneralesBD cgBD = new ClasesGeneralesBD(Motor))
            {

                if ((this.txtCodEmpleado.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                    sNombreEmpleado = cgBD.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            this.txtNombreEmpleado.Text = "";
            sMensaje = "";
            if ((this.txtCodEmpleado.Text != "") && (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Código del Empleado no es válido";
            if ((sMensaje == "") && (this.txtCodEmpleado.Text != ""))
            {
                if (sNombreEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                    this.txtNombreEmpleado.Text = sNombreEmpleado;
            }
            lblMensajes.Text = sMensaje;
        }
        #endregion

        #region Validaciones

        /// <summary>
        /// Es el metodo que valida el formato de los controles web.
        /// </summary>
        /// <returns>Devuelve si es valido.</returns>
        private bool Validar()
        {
            lblMensajes.Text = "";
            // Archivo.Value is checked first so that PostedFile is only read when a file was
            // chosen. The limit is 2,000,000 bytes. A file error and a missing-code error can both
            // appear in the message.
            if (Archivo.Value == "")
                lblMensajes.Text = "Error: debe ingresar un Archivo fuente para cargar.";
            else if (Archivo.PostedFile.ContentLength == 0)
                lblMensajes.Text = "El Archivo Seleccionado no contiene Datos.";
            else if (Archivo.PostedFile.ContentLength > 2000000)
                lblMensajes.Text = "El tamaño del archivo debe ser menor a 2Mb.";

            if (txtCodEmpleado.Text == "")
                lblMensajes.Text += " Se requiere el codigo del empleado.";
            else if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                lblMensajes.Text += " El Código del Empleado no es válido.";
            return lblMensajes.Text == "";
        }    
        #endregion

        #region "Handlers"

        /// <summary>
        /// Es el metodo que guarda
        /// </summary>
        /// <param name="EsNuevoFolio">tipo bool</param>
        private void Guardar(bool EsNuevoFolio)
        {
            FileStream fs; //esto lo necesitamos porque sólo tenemos la ruta del archivo.

            byte[] datospdf; //Por medio de este vector de bits se leerá el archivo
            string sNombreArchivoAGuardar = Path.GetFileName(Archivo.PostedFile.FileName);
            // The GUID in "N" format is 32 hex digits without dashes. This keeps simultaneous
            // uploads from overwriting each other, and the original name is saved separately.
            string sGuardarEnArchivo = _sRuta + Guid.NewGuid().ToString("N");

            // guarda inicialmente en el servidor el archivo que recibe
            Archivo.PostedFile.SaveAs(sGuardarEnArchivo);
            fs = new FileStream(sGuardarEnArchivo, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            //Aqui lee el archivo
            datospdf = new byte[fs.Length];
            // The file is at most 2,000,000 bytes after Validar, so the length fits in an Int32
            // and the buffer matches the file size.
            fs.Read(datospdf, 0, Convert.ToInt32(fs.Length));

            // guarda el registro
            using (Archivo archivo = new Archivo(Motor))
            {
                // For a new folio, the current CodDatoDigital is passed so the page is attached to
                // it. The returned code replaces the value in session.
                Session["CodDatoDigital"] = archivo.InsertarDatoDigital(Convert.ToDecimal(txtCodEmpleado.Text), datospdf, sNombreArchivoAGuardar, Convert.ToDecimal(Session["CodDatoDigital"]), EsNuevoFolio);
            }
            // The stream is closed before the delete because Windows will not delete a file that
            // is still open.
            fs.Close();

            // elimina el archivo en caso de que exista
            if (File.Exists(sGuardarEnArchivo))
                File.Delete(sGuardarEnArchivo);
        }

        #endregion

        private void btnNuevoFolio_Click(object sender, EventArgs e)
        {

            if (Validar())
            {
                Guardar(true);
                Session["Mensaje"] = new Mensaje("Folio Dato Digital Empleado", "I");
            }
        }

        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
           
        }

        private void txtNombreEmpleado_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
