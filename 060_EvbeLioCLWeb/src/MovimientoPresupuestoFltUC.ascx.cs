/*
 * Searches budget movements by budget, date, CDP number, operation, description and confirmation
 * state, and shows the results through FiltroEstandarUC1. The budget code is checked before the
 * search runs. From a result row, the user can open the movement's detail lines or its payroll
 * budget view; both read the row's reserved key columns, store a return target in Session and
 * redirect. Deleting from the grid requires the budget's state to permit it, and the grid is
 * reloaded afterwards. Motor is created in Init from the session certificate, and the filter
 * control's row events are wired there too.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System;
using System.Data;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
	/// <summary>
	/// Movimiento Presupuestal , movimientos que afectan el prepuesto existente aprobado en la nomina
	/// </summary>
	public class MovimientoPresupuestoFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Created in Init from the session certificate and used by every data-access object in
        /// this control.
        /// </summary>
        Motor Motor;

		private const int ELIMINAR = 1;
		private const int EDITAR = 2;
		private const int MOVIMIENTOS = 4;

        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected DropDownList ddlCodOperacionPresupuestal;
        protected TextBox txtNumeroCDP;
        protected TextBox txtFechaMovimiento;
        protected TextBox txtPresupuesto;
        protected Button btnCodPresupuesto;
        protected TextBox txtCodPresupuesto;
        protected Label lblMensajes;
        protected RadioButtonList rdbConfirmado;
        protected FiltroEstandarUC FiltroEstandarUC1;
        private OpcionesFiltroUC ucOpcionesFiltro;

		private void Page_Load(object sender, EventArgs e)
        {
			// Registered on every request so the confirmation and lookup helpers are present after
			// postbacks too.
			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Reattached on every request; the empty condition leaves the budget lookup
            // unrestricted, and it writes into the code and name boxes by ClientID.
            btnCodPresupuesto.Attributes.Add("onclick", BuscarCLJs.BuscarPresupuestoIl(
				"",
				txtCodPresupuesto.ClientID, txtPresupuesto.ClientID));
            
            // The operation list is loaded once; the dropdown keeps its items and selection across
            // postbacks.
            if (!Page.IsPostBack)
            {
                try
                {
                    OperacionPresupuestalLsSel lsOperacionPresupuestal = new OperacionPresupuestalLsSel(Motor, true);
					lsOperacionPresupuestal.CargarDatos();
					ddlCodOperacionPresupuestal.DataSource = lsOperacionPresupuestal.DataSource;
                    ddlCodOperacionPresupuestal.DataTextField = lsOperacionPresupuestal.DataTextField;
                    ddlCodOperacionPresupuestal.DataValueField = lsOperacionPresupuestal.DataValueField;
                    ddlCodOperacionPresupuestal.DataBind();
                }
				catch (ApplicationException ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
				}
				catch (Exception ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
				}
            }
        }

		private void MovimientoPresupuestoUC_Init(object sender, EventArgs e)
		{
			this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
			// Wired in Init so the handlers are attached before the filter control raises row and
			// button events during the postback.
			FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
			FiltroEstandarUC1.Filtro_BtnOpcional_Click += FiltroEstandarUC1_Filtro_BtnOpcional_Click;
			FiltroEstandarUC1.Filtro_BtnOpcional2_Click += FiltroEstandarUC1_Filtro_BtnOpcional2_Click;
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
            this.txtCodPresupuesto.TextChanged += new EventHandler(this.txtCodPresupuesto_TextChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.MovimientoPresupuestoUC_Init);
        }
		#endregion

		#region EVENTOS
        /// <summary>
        /// Validates the filters into one message and searches only when it stays empty. A blank
        /// budget code skips both budget checks, so searching across all budgets is allowed.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            string Retorno = "";
            lblMensajes.Text = "";
            try
            {
                using (PresupuestoDetBD PresupuestoDetBD = new PresupuestoDetBD(Motor))
                {
                    if (txtCodPresupuesto.Text != "" && !Validar.EsNumero(txtCodPresupuesto.Text))
                        Retorno = "El Codigo del Presupuesto no es valido";
                    else if (txtCodPresupuesto.Text != "" && PresupuestoDetBD.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text)) == "")
                        Retorno = "El presupuesto no existe";
                }

                // This chain overwrites any budget message: with code "abc" and date "xx", the
                // user sees the date message.
                if (txtFechaMovimiento.Text != "" && !Validar.EsFecha(txtFechaMovimiento.Text))
                    Retorno = "La Fecha del Movimiento no es valida";
                else if (ddlCodOperacionPresupuestal.Items.Count < 1)
                    Retorno = "Seleccione una Operacion Presupuestal";

                if (Retorno == "")
                {
                    CargarDataGrid();
                }
                else
                    lblMensajes.Text = Retorno;
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
			}
        }

        /// <summary>
        /// Builds the filter command and hands it to FiltroEstandarUC1 for execution and display.
        /// It has no catch of its own: btnBuscar_Click catches what it throws, but Eliminar does
        /// not.
        /// </summary>
        private void CargarDataGrid()
        {
            string spReservarConfirmado = "";
            // "%" is the "any" choice of the radio list and is sent as an empty string; any other
            // choice is passed as its value.
            if (rdbConfirmado.SelectedValue != "%")
                spReservarConfirmado = rdbConfirmado.SelectedValue;
            else
                spReservarConfirmado = "";

            using (MovimientoPresupuestoBD MovimientoPresupuestoBD = new MovimientoPresupuestoBD(Motor))
            {
				MovimientoPresupuestoBD.Seleccionar(0, 0);
                IDbCommand CommandFiltro = MovimientoPresupuestoBD.CargarFiltroII(
                    txtCodPresupuesto.Text,
                    "",
                    txtFechaMovimiento.Text,
                    txtNumeroCDP.Text,
                    ddlCodOperacionPresupuestal.SelectedValue,
                    txtDescripcion.Text,
                    spReservarConfirmado
                    );

                // The command is given to the filter control inside the using block, while
                // MovimientoPresupuestoBD is still open.
                FiltroEstandarUC1.CargarDatosCommand(CommandFiltro);
            }

            // Column 2 is hidden and columns 0, 1, 3 and 4 shown; DataBind follows so the
            // visibility applies to this render.
            var gridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
            gridView.Columns[0].Visible = true;
            gridView.Columns[1].Visible = true;
            gridView.Columns[2].Visible = false;
            gridView.Columns[3].Visible = true;
            gridView.Columns[4].Visible = true;
            gridView.DataBind();
        }

        /// <summary>
        /// A blank or non-numeric code leaves Retorno "" and shows "El Presupuesto no existe" with
        /// the name cleared; otherwise the name from ValidaPresupuesto is shown.
        /// </summary>
        private void txtCodPresupuesto_TextChanged(object sender, EventArgs e)
        {
            string Retorno = "";
            try
            {
                using (PresupuestoDetBD PresupuestoDetBD = new PresupuestoDetBD(Motor))
                {
                    if (txtCodPresupuesto.Text != "" && Validar.EsNumero(txtCodPresupuesto.Text))
                        Retorno = PresupuestoDetBD.ValidaPresupuesto(decimal.Parse(txtCodPresupuesto.Text));
                }
                lblMensajes.Text = "";
                txtPresupuesto.Text = "";
                string MensajeError = "";
                if (Retorno == "")
                    MensajeError = "El Presupuesto no existe";
                else
                    txtPresupuesto.Text = Retorno;

                lblMensajes.Text = MensajeError;
            }
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "MovimientoPresupuestoFltUC");
			}
        }

		/// <summary>
		/// For each data row, labels the two optional buttons, and enables the payroll-budget link
		/// only for rows whose operation code is exactly "4".
		/// </summary>
		private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				LinkButton cmdNavegar = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
				cmdNavegar.Text = "Presupuesto Nomina";

				
				// The reserved column is found by name, so the comparison uses the cell's rendered
				// text, for example "4" enables and "04" does not.
				int Reservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODOPERACIONPRESUPUESTAL");
				string CodOperacionPresupuestal = e.Row.Cells[Reservado].Text;
				if (CodOperacionPresupuestal == "4")
					cmdNavegar.Enabled = true;
				else
					cmdNavegar.Enabled = false;

				LinkButton Boton = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
				Boton.Text = "Detalle";
			}
		}

		/// <summary>
		/// Opens the detail control with the row's budget and movement keys as the CodPresupuesto
		/// and CodMovimientoPresupuesto query parameters that MovimientoPresupuestoDetUC reads.
		/// </summary>
		private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
		{
			int Reservado;
			Reservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESUPUESTO");
			string CodPresupuesto = gridViewRow.Cells[Reservado].Text;
			Reservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODMOVIMIENTOPRESUPUESTO");
			string CodMovimientoPresupuesto = gridViewRow.Cells[Reservado].Text;

			// Session is set before Response.Redirect, which ends the request, so the return
			// target to this filter is stored first.
			this.Session["Navegar"] = new Navegar(enumModoNavegar.Navegacion, "Default.aspx?IdMenu=CLPS&IdControl=CL/MovimientoPresupuestoFltUC");
			Response.Redirect("Default.aspx?IdMenu=CLPS&IdControl=CL/MovimientoPresupuestoDetUC" +
										 "&CodPresupuesto=" + CodPresupuesto +
										 "&CodMovimientoPresupuesto=" + CodMovimientoPresupuesto);
		}

		/// <summary>
		/// Opens the payroll budget control with the same two keys read from the row's reserved
		/// columns, plus the HGA parameter.
		/// </summary>
		private void FiltroEstandarUC1_Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
		{
			int Reservado;
			Reservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESUPUESTO");
			string CodPresupuesto = gridViewRow.Cells[Reservado].Text;
			Reservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODMOVIMIENTOPRESUPUESTO");
			string CodMovimientoPresupuesto = gridViewRow.Cells[Reservado].Text;

			this.Session["Navegar"] = new Navegar(enumModoNavegar.Navegacion, "Default.aspx?IdMenu=CLPS&IdControl=CL/MovimientoPresupuestoFltUC");
			Response.Redirect("Default.aspx?IdMenu=CLPSMV&IdControl=CL/PresupuestoNominaUC" +
										 "&CodPresupuesto=" + CodPresupuesto +
										 "&CodMovimientoPresupuesto=" + CodMovimientoPresupuesto +
										 "&HGA=C");
		}
		#endregion 

		#region implementaciones

		public override void Configuracion()
        {
			this.ConfigurarBotones(false, true, true);
		}

        /// <summary>
        /// Both keys must be present in ParametrosReservados; the Dictionary indexer throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            using (PresupuestoDetBD PresupuestoDetBD = new PresupuestoDetBD(Motor))
            {
                string spCodPresupuesto = ParametrosReservados["CODPRESUPUESTO"];
                string spCodMovimientoPresupuesto = ParametrosReservados["CODMOVIMIENTOPRESUPUESTO"];
                //validaciones
                if ((PresupuestoDetBD.OpcionEstadoPresupuesto(decimal.Parse(spCodPresupuesto)) & 1) != 1)
                {
                    string sScript;
                    sScript = "<script> alert('Este Movimiento no se puede eliminar, El Estado del Presupuesto no lo permite'); </script>";
                    Page.RegisterStartupScript("Ventana", sScript);
                }
                else
                {
                    using (MovimientoPresupuestoBD MovimientoPresupuestoBD = new MovimientoPresupuestoBD(Motor))
                    {
                        MovimientoPresupuestoBD.Borrar(decimal.Parse(spCodPresupuesto), decimal.Parse(spCodMovimientoPresupuesto));
                        // Reloads the grid so the deleted movement disappears; any exception from
                        // the delete or reload propagates to the caller.
                        CargarDataGrid();
                    }
                }
            }
        }

        public override void Exportar()
        {
			// Export is delegated entirely to the filter control, which holds the data it last
			// loaded.
			FiltroEstandarUC1.Exportar();
        }

		public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
		{
		}

		#endregion
	}
}
