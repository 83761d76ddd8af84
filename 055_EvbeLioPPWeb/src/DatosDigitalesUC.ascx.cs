namespace EvbeLio.PP.Web
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using EVROLIN.HG.BD;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Proceso;
    using EVROLIN.HG.Web;

    /// <summary>
    ///		Control que carga los datos digitales de un empleado segun su tipo.
    /// </summary>
    public class DatosDigitalesUC : System.Web.UI.UserControl
    {
        #region "Campos"
        protected  System.Web.UI.WebControls.DropDownList ddlTipoDatoDigital;
        protected  System.Web.UI.WebControls.Button btnCodEmpleado;
        protected  System.Web.UI.WebControls.TextBox txtNombreEmpleado;
        protected  System.Web.UI.HtmlControls.HtmlInputFile Archivo;
        protected  System.Web.UI.WebControls.Button btnInsertarDatoDigital;
        /// <summary>
        /// Es la base de datos.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// This bit in the rule returned by OpcionDatoDigital marks a type that takes several
        /// folios. For example, a rule of 3 gives 3 &amp; 1 = 1.
        /// </summary>
        private const int T_REF_OPCIONES = 1;
        protected  System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Es la ruta.
        /// </summary>
        protected string _sRuta;
        protected  System.Web.UI.WebControls.TextBox txtCodEmpleado;
        /// <summary>
        /// These fields are reset on every request. The real state between clicks is kept in
        /// Session and reloaded in btnInsertarDatoDigital_Click.
        /// </summary>
        private int iContador = 0;
        private int iNumFolios = 0;
        #endregion

        #region "Eventos"
        /// <summary>
        /// Es el evento load de la pagina.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es EventArgs.</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            _sRuta = Server.MapPath(UtilHGWeb.LeerConfiguracion("PathReportes")) + @"\";

        // This runs on every request, postbacks included. On the first load, while Session holds a
        // nonzero code, the text box is set to it.
        decimal CodEmpleado = Convert.ToDecimal(Session["CodEmpleado"]);

        this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtNombreEmpleado.ClientID));
            if (CodEmpleado != 0 && !Page.IsPostBack)
        {
            txtCodEmpleado.Text = CodEmpleado.ToString();
            CargarEmpleado();
        }

        // The type list is filled only on the first load, and view state keeps its items and
        // selection on postbacks.
        if (!Page.IsPostBack)
            {
                DatoDigitalLsSel DatoDigitalLsSel = new DatoDigitalLsSel(Motor, false);
                DatoDigitalLsSel.CargarDatos();
                ddlTipoDatoDigital.DataSource = DatoDigitalLsSel.DataSource;
                ddlTipoDatoDigital.DataTextField = DatoDigitalLsSel.DataTextField;
                ddlTipoDatoDigital.DataValueField = DatoDigitalLsSel.DataValueField;
                ddlTipoDatoDigital.DataBind();

                // This sets the session flags for the type selected first, so that the insert
                // button finds them in Session.
                OpcionesDatoDigital();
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
            InitializeComponent();
            this.Load += new System.EventHandler(this.Page_Load);
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        ///		Metodo necesario para admitir el Diseñador, se puede modificar
        ///		el contenido del metodo con el editor de codigo.
        /// </summary>
        private void InitializeComponent()
        {    
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged_1);
            this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
            this.ddlTipoDatoDigital.SelectedIndexChanged += new System.EventHandler(this.ddlTipoDatoDigital_SelectedIndexChanged);
            this.btnInsertarDatoDigital.Click += new System.EventHandler(this.btnInsertarDatoDigital_Click);
            this.Load += new System.EventHandler(this.Page_Load);   
        }
        #endregion

        #region "Metodos"

        /// <summary>
        /// Es el evento textchanged del textEmpleado.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            CargarEmpleado();
        }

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
            if (Archivo.Value == "")
                lblMensajes.Text = "Error: debe ingresar un Archivo fuente para cargar.";
            else if (Archivo.PostedFile.ContentLength == 0)
                lblMensajes.Text = "El Archivo Seleccionado no contiene Datos.";
            else if (Archivo.PostedFile.ContentLength > 2000000)
                lblMensajes.Text = "El tamaño del archivo debe ser menor a 2Mb.";

            if (txtCodEmpleado.Text == "")
                lblMensajes.Text += " Se requiere el codigo del empleado.";
            else if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                lblMensajes.Text += " El Código del Empleado no es válido";

            return lblMensajes.Text == "";
        }
        #endregion

        #region "Handlers"
        /// <summary>
        /// Es el metodo que carga las opciones.
        /// </summary>
        private void ddlTipoDatoDigital_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpcionesDatoDigital();
        }

        /// <summary>
        /// Es el metodo que carga las opciones del DatoDigital.
        /// </summary>
        private void OpcionesDatoDigital()
        {
            int TipoRegla;
            using (EmpleadoBD _Empleado = new EmpleadoBD(Motor))
            {
                // The selected value is parsed as a decimal. If the list is empty, SelectedItem is
                // null and this line throws.
                TipoRegla = _Empleado.OpcionDatoDigital(decimal.Parse(ddlTipoDatoDigital.SelectedItem.Value));
                if ((TipoRegla & T_REF_OPCIONES) == T_REF_OPCIONES)
                {
                    // Choosing a type always starts the count again, so the next upload creates a
                    // new document record.
                    Session["iContador"] = 1;
                    Session["INumFolios"] = 0;
                }
                else
                {
                    Session["iContador"] = 0;
                    Session["INumFolios"] = 0;
                }
            }
        }
        /// <summary>
        /// Es el metodo que guarda
        /// </summary>
        /// <param name="EsNuevoFolio">tipo bool</param>
        private void Guardar(bool EsNuevoFolio)
        {
           

            FileStream fs; //esto lo necesitamos porque sólo tenemos la ruta del archivo.

            byte[] datospdf; //Por medio de este vector de bits se leerá el archivo
            string sNombreArchivoAGuardar = Path.GetFileName(Archivo.PostedFile.FileName);
            string sGuardarEnArchivo = _sRuta + Guid.NewGuid().ToString("N");
            
            // guarda inicialmente en el servidor el archivo que recibe
            Archivo.PostedFile.SaveAs(sGuardarEnArchivo);
            fs = new FileStream(sGuardarEnArchivo, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            //Aqui lee el archivo
            datospdf = new byte[fs.Length];
            fs.Read(datospdf, 0, Convert.ToInt32(fs.Length));
            
            // guarda el registro
            using (Archivo archivo = new Archivo(Motor))
            {
                // InsertarDatoDigital receives the employee, the file bytes, the original file
                // name and the current CodDatoDigital. The code it returns replaces the value in
                // session.
                Session["CodDatoDigital"] = archivo.InsertarDatoDigital(Convert.ToDecimal(txtCodEmpleado.Text), datospdf, sNombreArchivoAGuardar, Convert.ToDecimal(Session["CodDatoDigital"]), EsNuevoFolio);
            }
            fs.Close();

            // elimina el archivo en caso de que exista
            if (File.Exists(sGuardarEnArchivo))
                File.Delete(sGuardarEnArchivo);
        }

        /// <summary>
        /// Es el evento click del boton agregar datoDigital.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        private void btnInsertarDatoDigital_Click(object sender, System.EventArgs e)
        {
            // This needs OpcionesDatoDigital to have run in this session. If the key is missing,
            // ToString throws.
            iContador = Convert.ToInt32(Session["iContador"].ToString());
            iNumFolios = Convert.ToInt32(Session["iNumFolios"].ToString());

            if (Validar())
            {
                if (iContador == 1)
                {
                    // The first upload of a multi-folio type creates the document and stores its
                    // code. Later uploads are added to it as folios.
                    if (iNumFolios == 0)
                    {
                        Guardar(false);
                        Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "I");
                        iNumFolios = 1;
                        Session["iNumFolios"] = iNumFolios;
                    }
                    else
                    {
                        Guardar(true);
                        Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "I");
                    }
                }
                // Types without the multi-folio bit always create a new document record on each
                // upload.
                if (iContador == 0)
                {
                    Guardar(false);
                    Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "I");
                }
            }
        }


        #endregion

        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
           
        }

        private void txtCodEmpleado_TextChanged_1(object sender, EventArgs e)
        {
            CargarEmpleado();
        }
    }
}
