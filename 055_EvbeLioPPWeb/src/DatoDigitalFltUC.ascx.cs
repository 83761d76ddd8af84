namespace EvbeLio.PP.Web
{
    using System;
    using System.Drawing;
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
    ///		Control que filtra, muestra y elimina los datos digitales de un empleado.
    ///requiere Sesión(login)
    /// </summary>
    public class DatoDigitalFltUC : System.Web.UI.UserControl
    {
        #region "Campos"

        // extensiones de imagen que se muestran en la vista previa
        private string[] lstExtensiones = new string[] { ".ais", ".bmp", ".bw", ".cdr", ".cdt", ".cgm", ".cmx", ".cpt", ".dcx", ".dib", ".emf", ".gbr", ".gif", ".gih", ".ico", ".iff", ".ilbm", ".jfif", ".jif", ".jpe", ".jpeg", ".jpg", ".kdc", ".lmb", ".mac", ".pat", ".pcd", ".pct", ".pcx", ".pic", ".pict", ".png", ".pntg", ".pix", ".psd", ".psp", ".qti", ".qtif", ".rgb", ".rgba", ".rif", ".rle", ".sgi", ".tga", ".tif", ".tiff", ".wmf", ".xcf", ".JPG", ".JPEG" };

        protected  System.Web.UI.WebControls.Label lblMensajes;
        protected  System.Web.UI.WebControls.Button btnBuscar;
        protected  System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected  System.Web.UI.WebControls.DataGrid dgArchivoFlt;
        protected  System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected  System.Web.UI.WebControls.Button btnCodEmpleado;
        protected  System.Web.UI.WebControls.TextBox txtNombreEmpleado;
        protected  System.Web.UI.WebControls.Panel pnlImagenPrevia;
        protected  System.Web.UI.WebControls.Image imgVistaPrevia;
        protected  System.Web.UI.WebControls.Label lblNombre;
        protected  System.Web.UI.WebControls.HyperLink hlkDescargar;

        /// <summary>
        /// Es la base de datos.
        /// </summary>
        private Motor Motor;
        #endregion

        #region "Eventos"
        /// <summary>
        /// Es el evento load de la pagina.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Startup scripts are registered on every request, postbacks included, because only
            // scripts registered during the current request are written to the page.
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search button's client handler writes the chosen employee into the code and name
            // text boxes, located by their client IDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, txtNombreEmpleado.ClientID));
        }
        #endregion

        #region Codigo generado por el Diseñador de Web Forms
        private void ArchivoFltUC_Init(object sender, System.EventArgs e)
        {
            // Motor is built in Init from the logged-in session's certificate, so every later
            // event handler on this control uses it.
            Motor = new Motor((Certificado) Page.Session["Certificado"]);
        }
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
            this.txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);
            this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.dgArchivoFlt.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgArchivoFlt_ItemCommand);
            this.dgArchivoFlt.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgArchivoFlt_PageIndexChanged);
            this.dgArchivoFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgArchivoFlt_DeleteCommand);
            this.dgArchivoFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgArchivoFlt_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ArchivoFltUC_Init);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Es el evento del boton buscar.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            
            // Validar only checks that the code is not empty. A non-numeric code fails in
            // Convert.ToDecimal inside CargarDataGrid, and the catch shows that exception's
            // message.
            if (Validar())
            {
                try
                {
                    CargarDataGrid();
                }
                catch (Exception f)
                {
                    lblMensajes.Text = f.Message;
                }
            }
        }

        /// <summary>
        /// Carga los datos en el DataGrid.
        /// </summary>
        private void CargarDataGrid()
        {
            // With an empty code, 0 is passed to CargarFiltro and Session["CodEmpleado"] keeps its
            // previous value.
            decimal CodEmpleado =0;
            using (ArchivoBD ArchivoBD = new ArchivoBD(Motor))
            {
                if (txtCodEmpleado.Text.Trim() != "")
                {
                    CodEmpleado = Convert.ToDecimal(txtCodEmpleado.Text);
                    // Kept in session so the upload screens can open with this employee already
                    // filled in.
                    Session["CodEmpleado"] = CodEmpleado;
                }
                ViewState["CodEmpleadoGrid"] = CodEmpleado;

                // The DataSet must contain a table named "DatoDigital", or this line throws.
                dgArchivoFlt.DataSource = ArchivoBD.CargarFiltro(CodEmpleado).Tables["DatoDigital"].DefaultView;
                dgArchivoFlt.DataBind();
            }
        }

        /// <summary>
        /// Es el evento nuevo de tipo link boton.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // Zero in both keys makes DatosDigitalesUC open with no employee prefilled and start a
            // new document record.
            Session["CodEmpleado"] = 0;
            Session["CodDatoDigital"] = 0;
            Response.Redirect("Default.aspx?IdControl=PP/DatosDigitalesUC");
        }

        /// <summary>
        /// Es el evento deletecommand del dgArchivoFlt.
        /// </summary>
        /// <param name="source">El objeto source.</param>
        /// <param name="e">El objeto e es DataGridCommandEventArgs.</param>
        private void dgArchivoFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            using (Archivo Archivo = new Archivo(Motor))
            {
                // The employee is the code the grid was loaded with, kept in ViewState, not the
                // current text box value. Cell 2 is CodDatoDigital and cell 3 is
                // the folio.
                Archivo.Eliminar((decimal)ViewState["CodEmpleadoGrid"], Convert.ToDecimal(e.Item.Cells[2].Text), Convert.ToDecimal(e.Item.Cells[3].Text));
                CargarDataGrid();
                 // The message is stored only after the grid has been rebound without the deleted
                 // row.
                 Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "D");
            }
        }

        /// <summary>
        /// Es el evento itemCommand del dgArchivoFlt.
        /// </summary>
        /// <param name="source">El objeto source.</param>
        /// <param name="e">El objeto e es DataGridCommandEventArgs.</param>
        private void dgArchivoFlt_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Ver")
            {
                // extrae la extension del archivo
                string sExtension = e.Item.Cells[4].Text;
                string sExtensionFin;
                string sNombreArchivo;
                string sDir;
                int ind = sExtension.LastIndexOf(".");
                // The extension starts at the last dot. "contrato.JPG" gives ".JPG", and
                // "a.b.png" gives ".png". A name with no dot gives an empty extension, which
                // matches no entry and so is downloaded.
                sExtensionFin = ind >= 0 ? sExtension.Substring(ind, sExtension.Length - ind) : "";

                // lee si la extension es una imagen
                LeerLista(sExtensionFin, lstExtensiones);
                // The match is exact and case-sensitive. Only .JPG and .JPEG are also listed in
                // capitals, so ".PNG" goes to the download redirect.
                if (LeerLista(sExtensionFin, lstExtensiones))
                {
                    pnlImagenPrevia.Visible = true;
                    Archivo _Archivo = new Archivo(Motor);

                    try
                    {
                        // obtenemos el nombre del archivo en el servidor
                        sNombreArchivo = _Archivo.ObtenerNombreArchivo((decimal)ViewState["CodEmpleadoGrid"], Convert.ToDecimal(e.Item.Cells[2].Text), Convert.ToDecimal(e.Item.Cells[3].Text));
                        sDir = Server.MapPath(UtilHGWeb.LeerConfiguracion("PathReportes")) + sNombreArchivo;

                        //presenta en la imagen previa
                        // busca la imagen en el directorio de Reportes
                        imgVistaPrevia.ImageUrl = "../Reportes/" + sNombreArchivo;
                        lblNombre.Text = sNombreArchivo;

                        // The download link carries the same three keys as the redirect for
                        // non-image files.
                        hlkDescargar.NavigateUrl = "../ReporteVer.aspx?CodEmpleado=" + ViewState["CodEmpleadoGrid"] + "&CodDatoDigital=" + e.Item.Cells[2].Text + "&Folio=" + e.Item.Cells[3].Text;
                    }
                    finally
                    {
                        // The finally block disposes the Archivo even when the file-name lookup
                        // throws.
                        if (_Archivo != null) _Archivo.Dispose();
                    }
                }
                else
                {
                    // Files that are not images skip the preview. Response.Redirect ends this
                    // request.
                    Response.Redirect("ReporteVer.aspx?CodEmpleado=" + ViewState["CodEmpleadoGrid"] + "&CodDatoDigital=" + e.Item.Cells[2].Text + "&Folio=" + e.Item.Cells[3].Text);
                }
            }
            else if (e.CommandName == "NuevoFolio")
            {
                // Stored as text here. DatoDigitalUC reads it with Convert.ToDecimal, which
                // accepts both text and numbers.
                Session["CodEmpleado"] = ViewState["CodEmpleadoGrid"].ToString();
                // A nonzero CodDatoDigital together with an employee code is what enables the
                // new-folio button on DatoDigitalUC.
                Session["CodDatoDigital"] = Convert.ToDecimal(e.Item.Cells[2].Text);
                Response.Redirect("Default.aspx?IdControl=PP/DatoDigitalUC");
            }
            
        }
        

        /// <summary>
        /// Es el evento itemDataBound del dgArchivoFlt.
        /// </summary>
        /// <param name="sender">El objeto que envia.</param>
        /// <param name="e">El objeto e es DataGridItemEventArgs.</param>
        private void dgArchivoFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows carry the delete button. Header and footer rows would make the cast
            // below fail.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btn = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                btn.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        /// <summary>
        /// Es el evento pageIndexChanged del bgArchivoFlt.
        /// </summary>
        /// <param name="source">El objeto source.</param>
        /// <param name="e">El objeto e es un DataGridPageChangedEventArgs.</param>
        private void dgArchivoFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                // The new page index must be set before rebinding so that the DataGrid shows that
                // page.
                dgArchivoFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
            else
                dgArchivoFlt.CurrentPageIndex = 0;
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

            if (txtCodEmpleado.Text == "")
                lblMensajes.Text += " Se requiere el codigo del empleado.";

            return lblMensajes.Text == "";
        }

        #endregion

        #region "Metodo"
        /// <summary>
        /// lee si la extension indicada pertecene al listado
        /// </summary>
        /// <param name="dato">La extension a buscar</param>
        /// <param name="lstExtensiones">Lista de extensiones</param>
        /// <returns>bool</returns>
        private static bool LeerLista(string dato, string[] lstExtensiones)
        {
            //inicia a recorrer la lista
            for (int i = 0; i < lstExtensiones.Length; i++)
            {
                //si encuentra la extension retorna true
                //caso contrario false
                if (lstExtensiones[i] == dato)
                {
                    // The comparison is ordinal and case-sensitive, and the first match returns.
                    return true;
                }
            }
            //si recorrió toda la lista y no encontró nada
            //retorna false
            return false;
        }
        #endregion

        /// <summary>
        /// The code is checked as numeric before the database is queried. An empty code clears the
        /// name and shows no message. A non-numeric code shows "no es válido". An empty name from
        /// ValidaEmpleado is taken as an employee that does not exist.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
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

        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
        }
    }
}
