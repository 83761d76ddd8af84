/*
 * Filters recorded vacation periods by vinculacion, state, settlement date, start date and type,
 * and shows the matches in a paged grid whose rows can be edited or deleted. The Init handler
 * builds a Motor from the session certificate, and every database class is then created with that
 * Motor and disposed at the end of its call. Typing an employee code fills the employee name and
 * the vinculacion list, and the selected vinculacion drives each search through CargarDataGrid.
 * Edit and delete take their keys from grid cells 2 and 4, then either redirect to the edit
 * control or delete the rows and reload the grid.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Web
{
    public partial class VacacionesTomadasFltUC : System.Web.UI.UserControl
    {
        protected DropDownList ddlEstado;
        protected TextBox txtFechaLiquidacion;
        protected TextBox txtFechaIni;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;
        protected Button btnBuscar;
        protected DropDownList ddlTipo;
        protected DataGrid dgVacacionesTomadasFlt;
        protected TextBox txtEmpleado;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        /// <summary>
        /// Shared database engine for every handler; it is null until the Init handler runs.
        /// </summary>
        protected TextBox txtCodEmpleado;Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The search button runs client script that writes into the code and name boxes and
            // then posts back, which raises txtCodEmpleado_TextChanged.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }
		#region Código generado por el Diseñador de Web Forms
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that the Init handler is already
			// attached when the base raises Init, and so Motor exists before Load and the postback
			// events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    

            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgVacacionesTomadasFlt.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgVacacionesTomadasFlt_PageIndexChanged);
            this.dgVacacionesTomadasFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgVacacionesTomadasFlt_EditCommand);
            this.dgVacacionesTomadasFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgVacacionesTomadasFlt_DeleteCommand);
            this.dgVacacionesTomadasFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgVacacionesTomadasFlt_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesTomadasFltUC_Init);

		}
		#endregion

        public void CargarDataGrid()
        {
            using (VacacionesTomadasBD vbd = new VacacionesTomadasBD(Motor))
            {
                vbd.CargarFiltro(ddlVinculacion.SelectedValue,
                                 (ddlEstado.SelectedItem.Text == "(todo)" ? "" : ddlEstado.SelectedItem.Value),
                                 txtFechaLiquidacion.Text,
                                 txtFechaIni.Text,
                                 (ddlTipo.SelectedItem.Text == "(todo)" ? "" : ddlTipo.SelectedItem.Text));
                // The grid binds to the default view of the filter table, so paging reads the row
                // set that CargarFiltro just loaded.
                dgVacacionesTomadasFlt.DataSource = vbd.DataSourceFiltro.DefaultView;
                dgVacacionesTomadasFlt.DataBind();
            }
        }

        private void VacacionesTomadasFltUC_Init(object sender, EventArgs e)
        {
            // The certificate must already be in the session, because every later database call
            // uses this Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {

            // Clearing the label first means that only an error from this search is shown.
            lblMensajes.Text = "";
            try
            {
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void dgVacacionesTomadasFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {

            try
            {
                string NumVinculacion;
                string Proceso;
                using (VacacionesTomadasBD vtbd = new VacacionesTomadasBD(Motor))
                {
                    // Cell 2 holds the vinculacion number and cell 4 holds the process. If either
                    // text is not numeric, decimal.Parse throws, and the catch shows the message
                    // instead of redirecting.
                    NumVinculacion = e.Item.Cells[2].Text;
                    Proceso = e.Item.Cells[4].Text;

                    vtbd.Seleccionar(decimal.Parse(NumVinculacion), decimal.Parse(Proceso));
                    // The update-mode navigation state stores this filter's URL so the edit
                    // control can return to it.
                    Session["Navegar"] = new Navegar(enumModoNavegar.ComenzarANavegarModoActualizar, "Default.aspx?IdMenu=CLNVVC&IdControl=CL/VacacionesTomadasFltUC");
                    Response.Redirect("Default.aspx?IdMenu=CLNVVC&IdControl=CL/VacacionesTomadasUC&Modo=U&NumVinculacion=" + NumVinculacion + "&Proceso=" + Proceso);
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

        }

        /// <summary>
        /// Deletes dependent rows before the header: first the occasional novelties from this
        /// origin, then the detail rows, then the vacation record itself. Each step has its own
        /// database object, and the first failure stops the remaining steps.
        /// </summary>
        private void dgVacacionesTomadasFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string NumVinculacion = e.Item.Cells[2].Text;
            string Proceso = e.Item.Cells[4].Text;
            try
            {
                using (NovOcasionalBD nob = new NovOcasionalBD(Motor))
                {
                    nob.BorrarNovedadesOrigen(decimal.Parse(NumVinculacion), 
                                              "", 
                                              3, 
                                              decimal.Parse(Proceso));
                }
                using (VacacionesTomadasDetBD vdbd = new VacacionesTomadasDetBD(Motor))
                {
                    vdbd.BorrarDetalle(decimal.Parse(NumVinculacion), decimal.Parse(Proceso));
                }
                using (VacacionesTomadasBD vbd = new VacacionesTomadasBD(Motor))
                {
                    vbd.Borrar(decimal.Parse(NumVinculacion), decimal.Parse(Proceso));
                }
                // Reloading with the current filters removes the deleted row from the grid.
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void dgVacacionesTomadasFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows are handled, which skips the header, footer and pager rows. The
            // delete link is disabled for an inactive vinculacion; otherwise it gets a client-side
            // confirmation.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[3].FindControl("cmdEliminar");
                using (UtilCLBD ubd = new UtilCLBD(Motor))
                {
                    if (!ubd.VinculacionActiva(Decimal.Parse(e.Item.Cells[2].Text)))
                        cmdEliminar.Enabled = false;
                    else
                        cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                }
            }
        }

        private void dgVacacionesTomadasFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // The DataGrid does not keep its data source between requests, so the grid is bound
            // again after the new page index is set.
            if (Page.IsPostBack)
            {
                dgVacacionesTomadasFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
			// Insert mode starts navigation without a return URL, unlike the edit path.
			Session["Navegar"] =
				new Navegar(enumModoNavegar.ComenzarANavegarModoPrimero);
            Response.Redirect("Default.aspx?IdMenu=CLNVVC&IdControl=CL/VacacionesTomadasUC&Modo=I");
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string Valida;
            // The message, the name and the vinculacion list are all cleared first, so a rejected
            // code never leaves the previous employee's data on screen.
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            ddlVinculacion.Items.Clear();
            string msj = "";
            using (ClasesGeneralesBD cgbd = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {

                    // A non-empty result is the employee name; an empty result means the employee
                    // was not found.
                    Valida = cgbd.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (Valida != "")
                    {
                        txtEmpleado.Text = Valida;
                        VinculacionesLsSel2 vLs = new VinculacionesLsSel2(Motor, false, Int64.Parse(txtCodEmpleado.Text));
                        vLs.CargarDatos();
                        ddlVinculacion.DataSource = vLs.DataSource;
                        ddlVinculacion.DataTextField = vLs.DataTextField;
                        ddlVinculacion.DataValueField = vLs.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                        msj = "El Empleado no existe";
                }
                else
                {
                    msj = "El Código del Empleado no es válido";
                }
            }
            // This message only appears when validation passed but the employee has no
            // vinculaciones to list.
            if (msj == "" && ddlVinculacion.Items.Count == 0)
            {
                msj = "No existe vinculacion para este empleado";
            }
            (lblMensajes).Text = msj;
        }
    }
}
