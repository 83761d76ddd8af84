/*
 * Delivery screen for a single employee. Changing the employee code looks up the employee, binds
 * their links, then binds the delivery processes of the link selected after that binding. The load
 * button validates the employee, checks permissions, binds dgElementos for the chosen link and
 * process, and reveals the date box and apply button. The apply button writes the entered date for
 * every checked element row and rebinds the grid. Every postback first passes an anti-forgery
 * check in Load, and Motor, created in the Init handler from the session certificate, serves all
 * database calls.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.PP.BD;

    public abstract class EntregarDotacionUC : IUserControl
    {
        private string sModo;
        protected DropDownList ddlCodDotacionEntrega;
        protected Label lblMensajes;
        protected Label lblFechadeEntrega;
        protected Button btnCargar;
        protected DataGrid dgElementos;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtFechaEntrega;
        protected Button btnAplicar;
        protected TextBox txtEmpleado;
        protected DropDownList ddlVinculacion;

        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            // Validar anti-forgery en cada postback
            try
            {
                // Only postbacks are validated; the first request posts no form, so there is
                // nothing to check.
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // Sesión expirada o solicitud inválida.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after setting the label, so the request still fails and the rest of
                // Load and the event handlers do not run for it.
                throw;
            }

            sModo = base.Modo;

            //Declarando un script inicial
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }

        /// <summary>
        /// InitializeComponent runs first so the Init handler that creates Motor is attached before
        /// base.OnInit raises Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCargar.Click += new System.EventHandler(this.btnCargar_Click);
            this.btnAplicar.Click += new System.EventHandler(this.btnAplicar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EntregarDotacionUC_Init);
        }

        /// <summary>
        /// Reads DataSource from a new EntregarDotacionBD. With exactly one row it fills and locks
        /// the employee fields and selects that row's delivery process; otherwise it only reports
        /// the row count. Any exception shows its raw Message.
        /// </summary>
        private void CargarDatos(decimal CodEmpleado, decimal CodDotacionEntrega)
        {
            try
            {
                using (var EntregarDotacionBD = new EntregarDotacionBD(Motor))
                {
                    var Datos = (EntregarDotacionDs.DotacionEntrega_TPPDataTable)EntregarDotacionBD.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        var DotacionEntregaRow = (EntregarDotacionDs.DotacionEntrega_TPPRow)Datos.Rows[0];
                        this.txtCodEmpleado.Text = CodEmpleado.ToString();
                        this.txtCodEmpleado.ReadOnly = true;
                        this.txtEmpleado.Text = EntregarDotacionBD.ValidarEmpleado(decimal.Parse(CodEmpleado.ToString()));
                        this.txtEmpleado.ReadOnly = true;
                        this.ddlCodDotacionEntrega.SelectedIndex = this.ddlCodDotacionEntrega.Items.IndexOf(this.ddlCodDotacionEntrega.Items.FindByValue(DotacionEntregaRow.CodDotacionEntrega.ToString()));
                        this.ddlCodDotacionEntrega.Enabled = false;
                        this.btnCodEmpleado.Enabled = false;
                    }
                    else
                    {
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + Datos.Rows.Count.ToString();
                    }
                    
                }
            }
            catch (Exception ex)
            {
               this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Any code change first hides the grid, date and apply controls and blanks the name, so a
        /// new load is needed before anything can be applied.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            var NombreyCedula = "";
            var Mensaje = "";
            txtEmpleado.Text = "";
            dgElementos.Visible = false;
            btnAplicar.Visible = false;
            txtFechaEntrega.Visible = false;
            lblFechadeEntrega.Visible = false;
            using (var ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {

                    NombreyCedula = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (NombreyCedula != "")
                    {
                        // Runs only after ValidaEmpleado returned a non-empty name, so the link
                        // query is made only for an existing employee.
                        VinculacionesLsSel2 vinculacionesLsSel = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));

                        vinculacionesLsSel.CargarDatos();
                        ddlVinculacion.DataSource = vinculacionesLsSel.DataSource;
                        ddlVinculacion.DataTextField = vinculacionesLsSel.DataTextField;
                        ddlVinculacion.DataValueField = vinculacionesLsSel.DataValueField;
                        ddlVinculacion.DataBind();
                        if (ddlVinculacion.Items.Count > 0)
                        {
                            // Right after DataBind, SelectedValue is the first link's value, so
                            // processes are loaded for that link; long.Parse throws if the value
                            // is not an integer. When there are no links, the process list keeps
                            // its previous items.
                            DotacionEntregaDetLsSel dotacionEntregaDetLsSel = new DotacionEntregaDetLsSel(Motor, false, long.Parse(ddlVinculacion.SelectedValue.ToString()));
                            dotacionEntregaDetLsSel.CargarDatos();
                            ddlCodDotacionEntrega.DataSource = dotacionEntregaDetLsSel.DataSource;
                            ddlCodDotacionEntrega.DataTextField = dotacionEntregaDetLsSel.DataTextField;
                            ddlCodDotacionEntrega.DataValueField = dotacionEntregaDetLsSel.DataValueField;
                            ddlCodDotacionEntrega.DataBind();
                        }
                        else
                            Mensaje = "No existe vinculacion para este empleado";
                    }
                    else
                        Mensaje = "El Empleado no existe";
                }
                else
                {
                    Mensaje = "El Código del Empleado no es válido";
                }

                // The label is written only when there is a message, so an earlier text remains
                // after a successful lookup.
                if (Mensaje != "")
                    lblMensajes.Text = Mensaje;
            }
        }

        private void EntregarDotacionUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void CargarDataGrid()
        {
            using (EntregarDotacionBD entregarDotacionBD = new EntregarDotacionBD(Motor))
            {
                entregarDotacionBD.CargarFiltro(ddlVinculacion.SelectedValue, (ddlCodDotacionEntrega.SelectedItem.Value == "(todo)" ? "" : ddlCodDotacionEntrega.SelectedItem.Value), false);
                dgElementos.DataSource = entregarDotacionBD.DataSourceFiltro.DefaultView;
                dgElementos.DataBind();
            }
        }

        /// <summary>
        /// Checks run in order. An invalid code stops ValidarEmpleado from being reached, so
        /// decimal.Parse only sees numeric text, and a null result means the employee is not
        /// registered. The empty-process check runs last and overwrites any earlier message.
        /// </summary>
        private void btnCargar_Click(object sender, EventArgs e)
        {
            using (EntregarDotacionBD EntregarDotacionBD = new EntregarDotacionBD(Motor))
            {
                string Mensaje = "";
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    Mensaje = "El Codigo del Empleado no es Valido.";
                if (Mensaje == "" && EntregarDotacionBD.ValidarEmpleado(decimal.Parse(txtCodEmpleado.Text)) == null)
                    Mensaje = "El Empleado no esta registado";
                if (ddlCodDotacionEntrega.Items.Count < 1)
                    Mensaje = "El Empleado no tiene Procesos de Entrega";
                lblMensajes.Text = Mensaje;
                if (Mensaje == "")
                {
                    try
                    {
                        // Checks the general "S" permission on "DotacionEntrega", then the
                        // permission for this specific employee; anything either check throws is
                        // caught and shown.
                        Motor.Seguridad.Permiso("DotacionEntrega", "S");
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        // Resets the grid to its first page so the new result is not shown on a
                        // page index left from earlier results.
                        dgElementos.CurrentPageIndex = 0;
                        this.CargarDataGrid();
                        btnAplicar.Visible = true;
                        dgElementos.Visible = true;
                        lblFechadeEntrega.Visible = true;
                        txtFechaEntrega.Visible = true;
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionUC.");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionUC.");
                    }
                }
            }
        }

        /// <summary>
        /// The date must be non-empty and pass Validar.EsFecha. The employee permission check and
        /// the code parse happen before the try, so exceptions there are not caught by this method.
        /// </summary>
        private void btnAplicar_Click(object sender, System.EventArgs e)
        {
            var Mensaje = "";
            lblMensajes.Text = "";
            if (txtFechaEntrega.Text == "")
                Mensaje = "La Fecha de Entrega no es válida";
            if (txtFechaEntrega.Text != "")
            {
                if (!Validar.EsFecha(txtFechaEntrega.Text))
                {
                    Mensaje = "La Fecha de Entrega no es válida";
                }
            }
            if (Mensaje == "")
            {
                Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));
                using (EntregarDotacionBD EntregarDotacionBD = new EntregarDotacionBD(Motor))
                {

                    try
                    {
                        decimal CodVinculacion;
                        decimal CodDotacionElemento;
                        decimal CodDotacionEntrega;

                        DateTime Fecha = DateTime.Parse(this.txtFechaEntrega.Text.ToString());
                        CodDotacionEntrega = decimal.Parse(this.ddlCodDotacionEntrega.SelectedItem.Value == "(todo)" ? "0" : this.ddlCodDotacionEntrega.SelectedItem.Value);
                        CodVinculacion = decimal.Parse(this.ddlVinculacion.SelectedValue.ToString());
                        System.Web.UI.WebControls.CheckBox CheckBox = new System.Web.UI.WebControls.CheckBox();
                        // Walks the rows of the grid's current binding. For each row whose
                        // chkElemento is checked, cell 0 holds the element code; for example, rows
                        // 0 and 2 checked give two Actualizar calls.
                        for (int i = 0; i < dgElementos.Items.Count; i++)
                        {
                            if (((CheckBox)dgElementos.Items[i].FindControl("chkElemento")).Checked)
                            {
                                CodDotacionElemento = decimal.Parse(this.dgElementos.Items[i].Cells[0].Text);
                                EntregarDotacionBD.Actualizar(CodVinculacion, CodDotacionEntrega, CodDotacionElemento, Fecha);
                            }
                        }

                        MostrarMensajes("Se asignó correctamente el elemento.", ExcepcionTipo.Correcto);
                        // Besides the label, leaves a Mensaje object in session for the rest of
                        // the page flow to pick up.
                        Session["Mensaje"] = new Mensaje("Entregar Dotacion", "E");
                        btnAplicar.Visible = true;
                        dgElementos.Visible = true;
                        // Rebinds from the database so the grid shows the state after the updates.
                        CargarDataGrid();
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionUC.");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EntregarDotacionUC.");
                    }

                }
            }
            else
                lblMensajes.Text = Mensaje;
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true, false);
        }
    }
}
