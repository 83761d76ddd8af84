/*
 * Provides the search filter for employee profiles: a user picks an employee code, an attribute
 * code and two list values, and the matching rows are shown in the embedded standard filter grid.
 * Init builds the shared Motor from the session certificate and finds the grid control, Load wires
 * the client-side lookup buttons and fills the two drop-down lists once, and later events validate
 * the codes through ClasesGeneralesBD before handing a query command to the grid. Delete and
 * export requests come back through the overrides and go to PerfilBD or the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
	public class PerfilFltUC : IUserControlFiltro
    {
		protected Label lblMensajes;
		protected DropDownList ddlCodPerfilVerificacion;
		protected DropDownList ddlCodPerfilNivelCalificacion;
		protected TextBox txtEmpleado;
		protected Button btnCodEmpleado;
		protected Button btnBuscar;
		protected TextBox txtCodEmpleado;
		private string sIdMenu;
		protected TextBox txtCodAtributo;
		protected Button btnCodAtributo;
		protected TextBox txtAtributo;
        private Motor Motor;
		/// <summary>
		/// Grid control found by the ID "FiltroEstandarUC1" in Init; CargarDataGrid and Exportar
		/// both depend on it being found.
		/// </summary>
		private FiltroEstandarUC _filtroEstandarUC;

		private void Page_Load(object sender, EventArgs e)
		{
			sIdMenu = Page.Request.Params["IdMenu"];

			// Registers the shared search and delete-confirmation scripts on every request, so the
			// onclick handlers attached below always have their functions available.
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			btnCodAtributo.Attributes.Add("onclick", BuscarPPJs.BuscarPerfilAtributo_TEOIl("", txtCodAtributo.ClientID, txtAtributo.ClientID));

			// The lists are filled only on the first request, because view state keeps their items
			// and the user's selection across postbacks.
			if (!Page.IsPostBack)
			{
			    PerfilNivelCalificacionLsSel PerfilNivelCalificacionLsSel = new PerfilNivelCalificacionLsSel(Motor, true);
                PerfilNivelCalificacionLsSel.CargarDatos();

                ddlCodPerfilNivelCalificacion.DataSource = PerfilNivelCalificacionLsSel.DataSource;
                ddlCodPerfilNivelCalificacion.DataTextField = PerfilNivelCalificacionLsSel.DataTextField;
                ddlCodPerfilNivelCalificacion.DataValueField = PerfilNivelCalificacionLsSel.DataValueField;
                ddlCodPerfilNivelCalificacion.DataBind();

			    PerfilVerificacionLsSel PerfilVerificacionLsSel = new PerfilVerificacionLsSel(Motor, true);
                PerfilVerificacionLsSel.CargarDatos();

                ddlCodPerfilVerificacion.DataSource = PerfilVerificacionLsSel.DataSource;
                ddlCodPerfilVerificacion.DataTextField = PerfilVerificacionLsSel.DataTextField;
                ddlCodPerfilVerificacion.DataValueField = PerfilVerificacionLsSel.DataValueField;
                ddlCodPerfilVerificacion.DataBind();
            }

            // Clears any message left from an earlier request; event handlers run after Load and
            // may set a new one.
            lblMensajes.Text = "";
		}

		void PerfilFltUC_Init(object sender, EventArgs e)
		{
			// Every database helper in this control is built from this Motor, so it must exist
			// before Load or any event handler runs.
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
			_filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
		}

        #region Web Form Designer generated code
        
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit because base.OnInit raises Init, and
            // PerfilFltUC_Init is only subscribed inside InitializeComponent.
            base.OnInit(e);
        }
        
		private void InitializeComponent()
		{    
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodAtributo.TextChanged += new System.EventHandler(this.txtCodAtributo_TextChanged);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.Load += new EventHandler(Page_Load);
			this.Init += new EventHandler(PerfilFltUC_Init);

		}
		#endregion

		/// <summary>
		/// Fills the employee name as soon as the code changes; an empty code is allowed here and
		/// just clears the name with no message, because the filter accepts a blank code.
		/// </summary>
		protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
		{
			String lsNombreEmpleado = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
			{
				// Looks up the name only for a non-empty numeric code, so decimal.Parse is never
				// given text it cannot read.
				if ((txtCodEmpleado.Text != "") && Validar.EsNumero(txtCodEmpleado.Text))
					lsNombreEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
			}
			lblMensajes.Text = "";

			txtEmpleado.Text = "";

			String sRet = "";
			if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
				sRet = "El Código del Empleado no es válido";
			// For example "abc" gives the invalid-code message, "123" with no match gives "El
			// Empleado no existe", and a matching code copies the name into txtEmpleado.
			if (sRet == "" && txtCodEmpleado.Text != "")
				if (lsNombreEmpleado == "")
					sRet = "El Empleado no existe";
				else
					txtEmpleado.Text = lsNombreEmpleado;
			lblMensajes.Text = sRet;
		}

		/// <summary>
		/// Works like the employee handler but for the attribute code, filling txtAtributo from
		/// ValidaPerfilAtributo.
		/// </summary>
		protected void txtCodAtributo_TextChanged(object sender, EventArgs e)
		{
			String lsNombreAtributo = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
			{
				if ((txtCodAtributo.Text != "") && Validar.EsNumero(txtCodAtributo.Text))
					lsNombreAtributo = ClasesGeneralesBD.ValidaPerfilAtributo(decimal.Parse(txtCodAtributo.Text));
			}
			lblMensajes.Text = "";

			txtAtributo.Text = "";

			String sRet = "";
			if (txtCodAtributo.Text != "" && !Validar.EsNumero(txtCodAtributo.Text))
				sRet = "El Código del Atributo no es valido";
			if (sRet == "" && txtCodAtributo.Text != "")
				if (lsNombreAtributo == "")
					sRet = "La Característica no existe";
				else
					txtAtributo.Text = lsNombreAtributo;
			lblMensajes.Text = sRet;
		}

		/// <summary>
		/// Checks run in order and only the first failure is shown: format of each code, then
		/// whether it exists, then that at least one of the two codes was given.
		/// </summary>
		private void btnBuscar_Click(object sender, EventArgs e)
		{
			String sRet = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
			{
				if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
					sRet = "El Código del Empleado no es válido";
				else if (txtCodAtributo.Text != "" && !Validar.EsNumero(txtCodAtributo.Text))
					sRet = "El Código de la Caracterítica no es válido";
				else if (txtCodEmpleado.Text != "" && ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
					sRet = "El Empleado no existe";
				else if (txtCodAtributo.Text != "" && ClasesGeneralesBD.ValidaPerfilAtributo(decimal.Parse(txtCodAtributo.Text)) == "")
					sRet = "El Atributo no existe";
				else if (txtCodEmpleado.Text == "" && txtCodAtributo.Text == "")
					sRet = "Es necesario un Codigo de Empleado o un Codigo de Atributo";
			}

			if (sRet == "")
			{
				try
				{
					// Seleccionar(0, 0) runs before the grid is loaded; the rows the user sees
					// come from the command built in CargarDataGrid.
					using (PerfilBD PerfilBD = new PerfilBD(Motor))
					{
						PerfilBD.Seleccionar(0, 0);
						CargarDataGrid();
					}
				}
				catch (System.ApplicationException ex)
				{
					// Both catch blocks handle errors the same way: EventoCatch gets the Motor,
					// the exception and the module and control names, and returns the text shown
					// to the user.
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilFltUC");
				}
				catch (Exception ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilFltUC");
				}
			}
			else
				lblMensajes.Text = sRet;
		}
		
		/// <summary>
		/// Builds the filter command from the raw text box values and the selected list values and
		/// passes it to the grid; it also runs after a delete so the grid shows what remains.
		/// </summary>
		public void CargarDataGrid()
		{
			using (PerfilBD PerfilBD = new PerfilBD(Motor))
            {
                // SelectedItem must not be null, which holds while each list has items bound on
                // the first load.
                IDbCommand SelectCommand = PerfilBD.CargarFiltroII(txtCodEmpleado.Text, txtCodAtributo.Text, ddlCodPerfilNivelCalificacion.SelectedItem.Value, ddlCodPerfilVerificacion.SelectedItem.Value);

				this._filtroEstandarUC.CargarDatosCommand(SelectCommand);
			}
		}
		public override void Configuracion()
		{
			base.ConfigurarBotones(false, true, true);
		}
		/// <summary>
		/// Key values come from the grid's reserved parameters; a missing "CODEMPLEADO" or
		/// "CODATRIBUTO" key or a non-numeric value throws here, since this method has no catch.
		/// </summary>
		public override void Eliminar(Dictionary<String, String> ParametrosReservados)
		{
			using (PerfilBD PerfilBD = new PerfilBD(Motor))
			{
				String CodEmpleado = ParametrosReservados["CODEMPLEADO"];
                String CodAtributo = ParametrosReservados["CODATRIBUTO"];
                PerfilBD.Borrar(decimal.Parse(CodEmpleado), decimal.Parse(CodAtributo));
                CargarDataGrid();
			}
		}
		public override void Exportar()
		{
			_filtroEstandarUC.Exportar();
		}
	}
}
