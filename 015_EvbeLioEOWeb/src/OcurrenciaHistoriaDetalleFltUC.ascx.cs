/*
 * User control that shows one occurrence's header data and its evolution history in a standard
 * filter grid. OnInit builds the Motor from the session certificate and reads CodOcurrencia from
 * the request before Page_Load runs, so both are ready when CargueInicial fills the header fields
 * on the first request. CargueInicial then calls CargarFiltro to bind the history. Postbacks,
 * including the accept button, rebind only the grid and do not reload the header fields. Errors go
 * through UtilHGPrc.EventoCatch, and the text it returns appears in lblMensajes.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.Proceso;

namespace EvbeLio.EO.Web
{
	public class OcurrenciaHistoriaDetalleFltUC : IUserControlFiltro
	{
		private Motor motor;
		protected FiltroEstandarUC FiltroEstandarUC1;

		/// <summary>
		/// Stays 0 when the request parameter is missing or not numeric, and CargueInicial then
		/// selects with 0.
		/// </summary>
		private decimal _CodOcurrencia;

		protected System.Web.UI.WebControls.TextBox txtCodOcurrencia;

		protected System.Web.UI.WebControls.TextBox txtCodDependencia;

		protected System.Web.UI.WebControls.TextBox txtDependencia;

		protected System.Web.UI.WebControls.TextBox txtCodCargoEmpresa;

		protected System.Web.UI.WebControls.TextBox txtCargoEmpresa;

		protected System.Web.UI.WebControls.Panel pnlGrado;

		protected System.Web.UI.WebControls.TextBox txtGrado;

		protected System.Web.UI.WebControls.Panel pnlReserva;

		protected System.Web.UI.WebControls.TextBox txtCodEmpleadoReserva;

		protected System.Web.UI.WebControls.TextBox txtEmpleadoReserva;

		protected System.Web.UI.WebControls.TextBox txtFechaReserva;

		protected System.Web.UI.WebControls.TextBox txtMotivoReserva;

		protected System.Web.UI.WebControls.TextBox txtCodEmpleadoTitular;

		protected System.Web.UI.WebControls.TextBox txtEmpleadoTitular;

		protected System.Web.UI.WebControls.TextBox txtCodEmpleadoCubrimiento;

		protected System.Web.UI.WebControls.TextBox txtEmpleadoCubrimiento;

		protected System.Web.UI.WebControls.Label lblMensajes;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Cleared on every request so a message from an earlier postback does not carry over.
			lblMensajes.Text = string.Empty;
			if (!Page.IsPostBack)
				CargueInicial();
		}

		protected override void OnInit(EventArgs e)
		{
			// Runs before Page_Load. The cast expects the session to hold a Certificado under this
			// key.
			motor = new Motor((Certificado)Page.Session["Certificado"]);
			if (Validar.EsNumero(Page.Request.Params["CodOcurrencia"]))
				_CodOcurrencia = Convert.ToDecimal(Page.Request.Params["CodOcurrencia"]);
			base.OnInit(e);
		}

		public void CargueInicial()
		{
			try
			{
				using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(motor))
				{
					using (CargoDepOcurrenciaPrc cargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(motor))
					{
						cargoDepOcurrenciaPrc.Seleccionar(_CodOcurrencia);
						// When nothing is found, this exception skips every field assignment and
						// the grid load, and its message ends up in lblMensajes.
						if (!cargoDepOcurrenciaPrc.Existe)
							throw new ApplicationException($"No se encontro una ocurrencia con identificador {_CodOcurrencia}");
						txtCodOcurrencia.Text = _CodOcurrencia.ToString();
						txtCodDependencia.Text = cargoDepOcurrenciaPrc.CodDependencia;
						txtDependencia.Text = clasesGeneralesPrc.ObtenerDependenciaPath(cargoDepOcurrenciaPrc.CodDependencia);
						txtCodCargoEmpresa.Text = cargoDepOcurrenciaPrc.CodCargoEmpresa;
						txtCargoEmpresa.Text = clasesGeneralesPrc.ValidarCargoEmpresa(cargoDepOcurrenciaPrc.CodCargoEmpresa);
						// Each panel is hidden first and shown only when its data exists, so an
						// occurrence with no grade and no reserve shows neither section.
						pnlGrado.Visible = false;
						if (!cargoDepOcurrenciaPrc.IsGradoNull)
						{
							pnlGrado.Visible = true;
							txtGrado.Text = cargoDepOcurrenciaPrc.Grado;
						}
						pnlReserva.Visible = false;
						if (cargoDepOcurrenciaPrc.EsReserva)
						{
							pnlReserva.Visible = true;
							txtCodEmpleadoReserva.Text = cargoDepOcurrenciaPrc.CodEmpleadoReserva.ToString();
							// The name is looked up from the code just written to the text box, so
							// the two fields match.
							txtEmpleadoReserva.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleadoReserva.Text);
							txtFechaReserva.Text = cargoDepOcurrenciaPrc.FechaReserva.ToShortDateString();
							txtMotivoReserva.Text = cargoDepOcurrenciaPrc.ObtenerMotivoReserva(_CodOcurrencia);
						}
						// A result of 0 or less leaves both titular boxes empty. The covering
						// employee below follows the same rule.
						decimal num = cargoDepOcurrenciaPrc.ObtenerCodEmpleadoTitular(_CodOcurrencia);
						if (num > 0m)
						{
							txtCodEmpleadoTitular.Text = num.ToString();
							txtEmpleadoTitular.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleadoTitular.Text);
						}
						decimal num2 = cargoDepOcurrenciaPrc.ObtenerCodEmpleadoCubrimiento(_CodOcurrencia);
						if (num2 > 0m)
						{
							txtCodEmpleadoCubrimiento.Text = num2.ToString();
							txtEmpleadoCubrimiento.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleadoCubrimiento.Text);
						}
					}
				}
				CargarFiltro();
			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
			catch (Exception ex2)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex2, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
		}

		/// <summary>
		/// Binds the command returned by CargarEvolucion to the standard filter, then hides its
		/// consult and delete columns so history rows show neither button.
		/// </summary>
		private void CargarFiltro(int page = 0)
		{
			try
			{
				using (OcurrenciaHistoriaPrc ocurrenciaHistoriaPrc = new OcurrenciaHistoriaPrc(motor))
				{
					FiltroEstandarUC1.CargarDatosCommand(ocurrenciaHistoriaPrc.CargarEvolucion(_CodOcurrencia));
					System.Web.UI.WebControls.GridView filtroRegilla = (System.Web.UI.WebControls.GridView)FiltroEstandarUC1.FiltroRegilla;
					filtroRegilla.Columns[FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
					filtroRegilla.Columns[FiltroEstandarUC1.FiltroBtnEliminarIndex].Visible = false;
				}
			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
			catch (Exception ex2)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex2, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
		}

		/// <summary>
		/// Rebinds only the history grid; the header fields keep the values from the first load.
		/// </summary>
		protected void btnAceptar_Click(object sender, EventArgs e)
		{
			try
			{
				CargarFiltro();
			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
			catch (Exception ex2)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex2, "EO", "OcurrenciaHistoriaDetalleFltUC");
			}
		}

		public override void Configuracion()
		{
			ConfigurarBotones(false, true, false);
		}

		public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
		{
		}

		public override void Descargar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
		{
		}

		/// <summary>
		/// Export is delegated to the embedded standard filter control.
		/// </summary>
		public override void Exportar()
		{
			FiltroEstandarUC1.Exportar();
		}
	}
}
