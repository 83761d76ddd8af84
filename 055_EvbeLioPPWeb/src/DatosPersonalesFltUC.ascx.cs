/*
 * Filters an employee's personal-data records by one of their linkages (vinculaciones). Motor is
 * created in Page_Init from the session certificate, and every data call below uses it. Entering
 * an employee code looks up the name and fills the linkage dropdown. Buscar then loads the grid
 * for the selected linkage, and Edit redirects to DatosPersonalesUC with the row's keys in the
 * query string. Eliminar, Exportar and Descargar throw NotSupportedException.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EvbeLio.PP.BD;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.Proceso;

    /// <summary>
    ///		Control que filtra los datos personales de un empleado por vinculacion.
    ///</summary>
    public class DatosPersonalesFltUC : IUserControlFiltro
    {
        #region "Campos"
        /// <summary>
        /// Es la base de datos.
        /// </summary>
        private Motor Motor;
        protected  System.Web.UI.WebControls.Label lblMensajes;
        protected  System.Web.UI.WebControls.DataGrid dgEmpleadoFlt;
        protected  System.Web.UI.WebControls.TextBox txtEmpleado;
        protected  System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected  System.Web.UI.WebControls.Button btnCodEmpleado;
        protected  System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected  System.Web.UI.WebControls.Button btnBuscar;
        #endregion

        #region "Eventos"
        /// <summary>
        /// Es el evento load de la pagina.
        /// </summary>
        /// <param name="sender">El objeto sender.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search button's onclick is rebuilt on each load from the client IDs of the code
            // and name boxes, so the script writes into those two boxes.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }

        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region "Metodos"
        /// <summary>
        /// Carga los datos en el DataGrid
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                using (EmpleadoBD EmpleadoBD = new EmpleadoBD(Motor))
                {
                    // Binding at page 0 first makes PageCount reflect the new data. The saved page
                    // is restored only while it still exists: a saved page 3 with 2 pages now
                    // stays on page 0.
                    int iPaginaActual;
                    iPaginaActual = dgEmpleadoFlt.CurrentPageIndex;
                    string CodEmpleado = "";

                    if (txtCodEmpleado.Text != "") 
                        CodEmpleado = txtCodEmpleado.Text;
                    // Only the selected linkage value filters the query; the employee code typed
                    // above does not reach CargarFiltroEmpleado.
                    EmpleadoBD.CargarFiltroEmpleado(ddlVinculacion.SelectedValue.ToString());
                    dgEmpleadoFlt.DataSource = EmpleadoBD.Datos;
                    dgEmpleadoFlt.CurrentPageIndex = 0;
                    dgEmpleadoFlt.DataBind();
                    if (iPaginaActual < dgEmpleadoFlt.PageCount)
                    {
                        dgEmpleadoFlt.CurrentPageIndex = iPaginaActual;
                        dgEmpleadoFlt.DataBind();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any data or binding error is shown as its raw message instead of propagating.
                lblMensajes.Text = ex.Message;
            }
        }

        #region Control de Eventos
        /// <summary>
        /// Es el evento del boton buscar.
        /// </summary>
        /// <param name="sender">El objeto que envia.</param>
        /// <param name="e">El objeto e es un EventArgs.</param>
        protected void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // The label may still hold a message from txtCodEmpleado_TextChanged, and any such
            // message blocks the search.
            string sMensaje = lblMensajes.Text; 
            // Each new search starts at the first page, so CargarDataGrid never restores a page
            // index from an earlier result.
            dgEmpleadoFlt.CurrentPageIndex = 0;
            if ((sMensaje == "") && (this.txtCodEmpleado.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
            {
                CargarDataGrid();
            }
            else
            {
                // This replaces whatever message blocked the search. For example, "El Empleado no
                // existe" becomes the invalid-code text.
                sMensaje = "El Código del Empleado no es válido";
            }

            lblMensajes.Text = sMensaje;
        }
        /// <summary>
        /// Es el evento EditCommand del DataGrid.
        /// </summary>
        /// <param name="source">El objeto que envia.</param>
        /// <param name="e">El objeto e es de tipo DataGridCommandEventArgs.</param>
        protected void dgEmpleadoFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Cells 1 to 3 hold the employee code, linkage number and linkage detail, in the
            // column order of the grid markup.
            string CodEmpleado = e.Item.Cells[1].Text;
            string NumVinculacion = e.Item.Cells[2].Text;
            string VinculacionDet = e.Item.Cells[3].Text;
            // The three cell texts go into the query string as they are, and DatosPersonalesUC
            // reads them from there.
            Response.Redirect("Default.aspx?IdMenu=PPED&IdControl=PP/DatosPersonalesUC&CodEmpleado=" + CodEmpleado + "&NumVinculacion=" + NumVinculacion + "&VinculacionDet=" + VinculacionDet);
        }

        #endregion

        /// <summary>
        /// Es el evento textchange del txtEmpleado.
        /// </summary>
        /// <param name="sender">El objeto que envia.</param>
        /// <param name="e">El objeto e es EventArgs.</param>
        protected void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sNombreEmpleado = "";
            string sMensaje;
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // The lookup runs only for a non-empty numeric code, so decimal.Parse below never
                // sees text that EsNumero rejects.
                if ((this.txtCodEmpleado.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                    sNombreEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
            }
            lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            sMensaje = "";
            if ((this.txtCodEmpleado.Text != "") && (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje = "El Código del Empleado no es válido";
            if ((sMensaje == "") && (this.txtCodEmpleado.Text != ""))
            {
                if (sNombreEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    this.txtEmpleado.Text = sNombreEmpleado;

                    // carga el combo de vinculaciones en relacion al Empleado
                    VinculacionesLsSel2 VinculacionesLsSel = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                    VinculacionesLsSel.CargarDatos();
                    ddlVinculacion.DataSource = VinculacionesLsSel.DataSource;
                    ddlVinculacion.DataTextField = VinculacionesLsSel.DataTextField;
                    ddlVinculacion.DataValueField = VinculacionesLsSel.DataValueField;
                    ddlVinculacion.DataBind();
                }
            }

            // no existe vinculaciones
            if (ddlVinculacion.Items.Count == 0 && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
            {
                // This check runs after the lookup and overrides "El Empleado no existe" whenever
                // the dropdown ends up empty for a numeric code.
                sMensaje = "No existe Vinculacion para este empleado";
            }
            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Es el evento pageIndexChanged del dgEmpleadoFlt.
        /// </summary>
        /// <param name="source">El objeto source.</param>
        /// <param name="e">DataGridPageChangedEventArgs</param>
        protected void dgEmpleadoFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The page index changes only on postbacks; the grid then reloads, and CargarDataGrid
            // keeps the new index if it is within PageCount.
            if (Page.IsPostBack)
            {
                dgEmpleadoFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }
        #endregion

        #region "Miembros de IUserControlFiltro"
        public override void Configuracion()
        {
          // The control calls ConfigurarBotones with three false values. The remaining interface
          // members throw NotSupportedException, so callers must not invoke them on this filter.
          ConfigurarBotones(false, false, false);
        }
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }

        public override void Exportar()
        {
            throw new NotSupportedException();
        }

        public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
