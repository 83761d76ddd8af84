/*
 * Shows and edits the detail lines of one budget movement, keyed by the CodPresupuesto and
 * CodMovimientoPresupuesto request parameters. On the first request it fills the header boxes from
 * the movement and loads the units that have detail rows for this budget. It then cascades into
 * the funding sources and the account lookup, and binds the grid of existing lines. Later
 * postbacks take the budget key from txtCodPresupuesto and the movement key from the request
 * again. btnAgregar opens the entry panel, btnAceptar validates and inserts a line, and the grid's
 * delete command removes one, with both rebinding the grid. Motor is built in Init from the
 * session certificate and is used by every data call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Detalles de los rubros involucrados del movimiento presupuestal
    /// </summary>
    public class MovimientoPresupuestoDetUC : IUserControl
    {
        /// <summary>
        /// Built in Init from the session certificate and passed to every data-access and list
        /// object here, so it must exist before Load runs.
        /// </summary>
        Motor Motor;

		private const int BORRAR = 1;
		private const int EDITAR = 2;
		private const int MOVIMIENTOS = 4;

        protected Label lblMensajes;
        protected TextBox txtPresupuesto;
        protected TextBox txtCodPresupuesto;
        protected TextBox txtNumeroCDP;
        protected TextBox txtOperacionPresupuestal;
        protected TextBox txtFechaMovimiento;
        protected TextBox txtDescripcion;
        protected TextBox txtValorRubro;
        protected Panel pnlNvoDetalle;
        protected DropDownList ddlCodUnidadPresupuestal;
        protected DropDownList ddlCodFuentePresupuestal;
        protected TextBox txtCodCuentaPresupuestal;
        protected Button btnCodCuentaPresupuestal;
        protected TextBox txtCuentaPresupuestal;
        protected Button btnAceptar;
        protected TextBox txtValor;
        protected DataGrid dgMovimientoPresupuestoDet;
        protected Button btnAgregar;

		string sModo;
        /// <summary>
        /// The control instance is rebuilt on every request, so this value is read again from the
        /// request on the first load and inside CargarDataGrid rather than kept between postbacks.
        /// </summary>
        string sCodMovimientoPresupuesto;

        /// <summary>
        /// Every postback is checked for the antiforgery token. On failure the message is set and
        /// the exception is rethrown, so the rest of the request does not run.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Registered on every request, postbacks included, so the delete confirmation and
            // lookup helpers are present on each rendered page.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

			sModo = Page.Request.Params["Modo"];

            if (!Page.IsPostBack)
            {
                try
                {
                    sCodMovimientoPresupuesto = Page.Request.Params["CodMovimientoPresupuesto"];
                    // A parameter absent from the request reads as null, which is not equal to ""
                    // and so passes this test; decimal.Parse then throws and the catch below shows
                    // the message.
                    if (Page.Request.Params["CodPresupuesto"] != "" && sCodMovimientoPresupuesto != "")
                        CargarDatosMovimiento(decimal.Parse(Page.Request.Params["CodPresupuesto"]),
                            decimal.Parse(Page.Request.Params["CodMovimientoPresupuesto"].ToString()));

                    UnidadPresupuestalLsSel lsUnidadPresupuestal = new UnidadPresupuestalLsSel(Motor, false);
					// SQL EXISTS over PresupuestoDet_TCL correlated on the unit list's alias UP,
					// so only units with at least one detail row for this budget are offered; the
					// budget code is formatted through Motor.Sql.Numero before concatenation.
					lsUnidadPresupuestal.Condicion = ("exists(select * from PresupuestoDet_TCL PD " +
                        "Where PD.CodUnidadPresupuestal=UP.CodUnidadPresupuestal And PD.CodPresupuesto=" +
						Motor.Sql.Numero(Page.Request.Params["CodPresupuesto"]) + ")");
					lsUnidadPresupuestal.CargarDatos();
					ddlCodUnidadPresupuestal.DataSource = lsUnidadPresupuestal.DataSource;
                    ddlCodUnidadPresupuestal.DataTextField = lsUnidadPresupuestal.DataTextField;
                    ddlCodUnidadPresupuestal.DataValueField = lsUnidadPresupuestal.DataValueField;
                    ddlCodUnidadPresupuestal.DataBind();

                    // Must follow the unit binding, because the funding sources are filtered on
                    // the selected unit. Through ddlCodFuentePresupuestal_SelectedIndexChanged it
                    // also points the account lookup at this budget's accounts for the unit and
                    // source, so it must follow CargarDatosMovimiento too.
                    CargarFuentes();
                    // Reads txtCodPresupuesto, so it must run after CargarDatosMovimiento has
                    // filled that box.
                    CargarDataGrid();

					
                }
				catch (ApplicationException ex)
				{
					// Both catches pass the exception to UtilHGPrc.EventoCatch and show the text
					// it returns, so no exception leaves the first-load block.
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
				}
				catch (Exception ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
				}
            }

        }

        private void MovimientoPresupuestoUC_Init(object sender, EventArgs e)
        {
			// Init runs before Load, so Motor is ready for Page_Load and every event handler that
			// follows.
			this.Motor = new Motor((Certificado)(Page.Session["Certificado"]));
		}

        #region Web Form Designer generated code

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlCodUnidadPresupuestal.SelectedIndexChanged += new EventHandler(this.ddlCodUnidadPresupuestal_SelectedIndexChanged);
            this.ddlCodFuentePresupuestal.SelectedIndexChanged += new EventHandler(this.ddlCodFuentePresupuestal_SelectedIndexChanged);
            this.txtCodCuentaPresupuestal.TextChanged += new EventHandler(this.txtCodCuentaPresupuestal_TextChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.btnAgregar.Click += new EventHandler(this.btnAgregar_Click);
            this.dgMovimientoPresupuestoDet.DeleteCommand += new DataGridCommandEventHandler(this.dgMovimientoPresupuestoDet_DeleteCommand);
            this.dgMovimientoPresupuestoDet.ItemDataBound += new DataGridItemEventHandler(this.dgMovimientoPresupuestoDet_ItemDataBound);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.MovimientoPresupuestoUC_Init);

        }
        #endregion
        #region procedimientos de eventos
        /// <summary>
        /// Loads the movement through CargarFiltro with only the two keys set and reads the first
        /// row of table "Filtro" by position: column 3 as the date, 4 as the CDP number, 6 as the
        /// operation and 7 as the description. If the filter yields no row, Rows[0] throws and the
        /// message is shown. The budget code written to txtCodPresupuesto is the one every later
        /// postback reads.
        /// </summary>
        private void CargarDatosMovimiento(decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        {
            try
            {
                using (MovimientoPresupuestoBD MovimientoPresupuestoBD = new MovimientoPresupuestoBD(Motor))
                {   
                    MovimientoPresupuestoBD.CargarFiltro(
                        CodPresupuesto.ToString(),
                        CodMovimientoPresupuesto.ToString(),
                        "",
                        "",
                        "",
                        "",
                        ""
                        );
                    txtCodPresupuesto.Text = CodPresupuesto.ToString();
                    // The stored value is parsed and re-rendered in the current culture's short
                    // date form, dropping any time part.
                    txtFechaMovimiento.Text = DateTime.Parse(MovimientoPresupuestoBD.DataSourceFiltro.DataSet.Tables["Filtro"].Rows[0].ItemArray[3].ToString()).ToShortDateString();
                    txtNumeroCDP.Text = MovimientoPresupuestoBD.DataSourceFiltro.DataSet.Tables["Filtro"].Rows[0].ItemArray[4].ToString();
                    txtOperacionPresupuestal.Text = MovimientoPresupuestoBD.DataSourceFiltro.DataSet.Tables["Filtro"].Rows[0].ItemArray[6].ToString();
                    txtDescripcion.Text = MovimientoPresupuestoBD.DataSourceFiltro.DataSet.Tables["Filtro"].Rows[0].ItemArray[7].ToString();
                }
                using (PresupuestoDetBD PresupuestoDetBD = new PresupuestoDetBD(Motor))
                {
                    // Whatever ValidaPresupuesto returns for the code becomes the budget text
                    // shown beside it.
                    txtPresupuesto.Text = PresupuestoDetBD.ValidaPresupuesto(CodPresupuesto);
                }
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
        }
        /// <summary>
        /// Rebinds the grid from CargarVista using the budget in txtCodPresupuesto and the movement
        /// from the request; called on first load and after every insert or delete so the grid
        /// matches the database.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                using (MovimientoPresupuestoDetBD MovimientoPresupuestoDetBD = new MovimientoPresupuestoDetBD(Motor))
                {
                    sCodMovimientoPresupuesto = Page.Request.Params["CodMovimientoPresupuesto"];
                    MovimientoPresupuestoDetBD.CargarVista(txtCodPresupuesto.Text, sCodMovimientoPresupuesto);
                    dgMovimientoPresupuestoDet.DataSource = MovimientoPresupuestoDetBD.DataSourceVista.DefaultView;
                    dgMovimientoPresupuestoDet.DataBind();
                }
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
        }
        /// <summary>
        /// btnAceptar_Click restores this state only after a successful insert.
        /// </summary>
        private void btnAgregar_Click(object sender, EventArgs e)
        {
            pnlNvoDetalle.Visible = true;
            btnAgregar.Visible = false;
        }
        /// <summary>
        /// Builds one validation message in Retorno, and inserts only when it stays empty;
        /// otherwise the message is shown and nothing is written.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string Retorno = "";
            lblMensajes.Text = "";
            try
            {
                using (MovimientoPresupuestoDetBD MovimientoPresupuestoDetBD = new MovimientoPresupuestoDetBD(Motor))
                {
                    // An empty code short-circuits the ||, so the database check runs only for
                    // typed codes; an empty result from it means the account was not accepted for
                    // this budget.
                    if (txtCodCuentaPresupuestal.Text == "" || MovimientoPresupuestoDetBD.ValidaCuentaPresupuestal(txtCodCuentaPresupuestal.Text, decimal.Parse(txtCodPresupuesto.Text)) == "")
                        Retorno = "Se Requiere una Cuenta Presupuestal";
                }

                // This chain overwrites any account message, so the later checks win: with no
                // account and txtValor "abc", the user sees "Valor no valido", not the account
                // message.
                if (ddlCodUnidadPresupuestal.Items.Count < 1)
                    Retorno = "Seleccione una Unidad Presupuestal";
                else if (ddlCodFuentePresupuestal.Items.Count < 1)
                    Retorno = "Seleccione una Fuente Presupuestal";
                else if (txtValor.Text == "" || !Validar.EsNumero(txtValor.Text))
                    Retorno = "Valor no valido";

                if (Retorno == "")
                {
                    using (MovimientoPresupuestoDetBD MovimientoPresupuestoDetBD = new MovimientoPresupuestoDetBD(Motor))
                    {
                        // The unit and source come from the dropdowns, the account from the typed
                        // code, and the amount from txtValor, already checked by Validar.EsNumero.
                        MovimientoPresupuestoDetBD.Insertar(decimal.Parse(txtCodPresupuesto.Text),
                            ddlCodUnidadPresupuestal.SelectedValue,
                            ddlCodFuentePresupuestal.SelectedValue,
                            txtCodCuentaPresupuestal.Text,
                            decimal.Parse(Page.Request.Params["CodMovimientoPresupuesto"]),
                            decimal.Parse(txtValor.Text)
                            );

                        // The panel closes only after Insertar returns; if it throws, the catch
                        // runs and the panel stays open with the entered values.
                        pnlNvoDetalle.Visible = false;
                        btnAgregar.Visible = true;

                        MostrarMensajes("El registro se creó correctamente.", ExcepcionTipo.Informacion);
                        CargarDataGrid();
                    }
                }
                else
                    lblMensajes.Text = Retorno;
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
        }
        /// <summary>
        /// Rebinds the sources to those with detail rows for this budget and the unit now selected,
        /// then resets the account lookup and fields. Called on first load and whenever the unit
        /// changes.
        /// </summary>
        private void CargarFuentes()
        {
			FuentePresupuestalLsSel lsFuentePresupuestal = new FuentePresupuestalLsSel(Motor, false);
			lsFuentePresupuestal.Condicion = "exists(select * from PresupuestoDet_TCL PD "  +
				"Where PD.CodPresupuesto=" + Motor.Sql.Numero(Page.Request.Params["CodPresupuesto"]) +
				" And PD.CodUnidadPresupuestal=" + Motor.Sql.Cadena(ddlCodUnidadPresupuestal.SelectedValue) +
				" And PD.CodFuentePresupuestal=FP.CodFuentePresupuestal)";
			lsFuentePresupuestal.CargarDatos();
            ddlCodFuentePresupuestal.DataSource = lsFuentePresupuestal.DataSource;
            ddlCodFuentePresupuestal.DataTextField = lsFuentePresupuestal.DataTextField;
            ddlCodFuentePresupuestal.DataValueField = lsFuentePresupuestal.DataValueField;
            ddlCodFuentePresupuestal.DataBind();
			// Clearing the attributes removes the old account lookup onclick, which is then
			// rebuilt for the new unit and source. The entered account is cleared because it may
			// not belong to the new unit.
			btnCodCuentaPresupuestal.Attributes.Clear();
			// DataBind does not raise SelectedIndexChanged, so the handler is called directly to
			// attach the lookup for the first source now selected.
			ddlCodFuentePresupuestal_SelectedIndexChanged(this, EventArgs.Empty);

			txtCodCuentaPresupuestal.Text = "";
            txtCuentaPresupuestal.Text = "";
        }
        private void ddlCodUnidadPresupuestal_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargarFuentes();
        }
        /// <summary>
        /// Shows the account name for the typed code, or an error when the code is blank or
        /// unknown, since Retorno then stays "". It passes only the code, while btnAceptar_Click
        /// checks the account through MovimientoPresupuestoDetBD together with the budget code.
        /// </summary>
        private void txtCodCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {
            string Retorno = "";
            lblMensajes.Text = "";
            txtCuentaPresupuestal.Text = "";
            string MensajeError="";
            try
            {
                using (PresupuestoDetBD PresupuestoDetBD = new PresupuestoDetBD(Motor))
                {
                    if (txtCodCuentaPresupuestal.Text != "")
                        Retorno = PresupuestoDetBD.ValidaCuentaPresupuestal(txtCodCuentaPresupuestal.Text);
                }
                if (Retorno == "")
                    MensajeError = "Cuenta Presupuestal no valida";
                else
                    txtCuentaPresupuestal.Text = Retorno;

                lblMensajes.Text = MensajeError;
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
        }
        /// <summary>
        /// Attaches the account lookup restricted by EXISTS to accounts with a detail row for this
        /// budget, unit and source; the lookup writes back into the code and name boxes by
        /// ClientID. The budget comes from txtCodPresupuesto, which is filled before CargarFuentes
        /// first calls this.
        /// </summary>
        private void ddlCodFuentePresupuestal_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnCodCuentaPresupuestal.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl(
                "exists(select * from PresupuestoDet_TCL PD " +
                " Where PD.CodPresupuesto=" + Motor.Sql.Numero(txtCodPresupuesto.Text) +
                " And PD.CodUnidadPresupuestal=" + Motor.Sql.Cadena(ddlCodUnidadPresupuestal.SelectedValue) +
                " And PD.CodFuentePresupuestal=" + Motor.Sql.Cadena(ddlCodFuentePresupuestal.SelectedValue) +
                " And PD.CodCuentaPresupuestal=CP.CodCuentaPresupuestal)", txtCodCuentaPresupuestal.ClientID,
                txtCuentaPresupuestal.ClientID));
        }
        /// <summary>
        /// The line's keys are the text of cells 1 to 3, passed by position, so the grid's column
        /// order must match what Borrar expects. The budget comes from the text box and the
        /// movement from the request.
        /// </summary>
        private void dgMovimientoPresupuestoDet_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
			try
            {
                using (MovimientoPresupuestoDetBD MovimientoPresupuestoDetBD = new MovimientoPresupuestoDetBD(Motor))
                {
                    MovimientoPresupuestoDetBD.Borrar(decimal.Parse(txtCodPresupuesto.Text),
                        e.Item.Cells[1].Text,
                        e.Item.Cells[2].Text,
                        e.Item.Cells[3].Text,
                        decimal.Parse(Page.Request.Params["CodMovimientoPresupuesto"])
                        );
                    MostrarMensajes("El registro se eliminó correctamente.", ExcepcionTipo.Informacion);
                    // Rebinding after the delete removes the row from the display.
                    CargarDataGrid();
                }
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoDetUC");
			}
        }
        private void dgMovimientoPresupuestoDet_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data and alternating rows carry the delete link; header, footer and pager rows
            // are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                //Adicionar calllbacks
                var cmdEliminar = (LinkButton)e.Item.Cells[3].FindControl("cmdEliminar");
                // Expects a LinkButton with ID cmdEliminar in cell 3; the cast of a missing
                // control gives null, and the next call throws.
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        #endregion
        #region implementacionia

        public override void Configuracion()
        {
			this.NoImplementaNavegacion();
		}

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
