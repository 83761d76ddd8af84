/*
 * Search screen for scale values. On first load it fills the master scale list; Buscar builds a
 * filter command from the typed text and the chosen scale, and FiltroEstandarUC1 loads and shows
 * the results. Nuevo stores an insert navigation in the session and redirects to the scale value
 * edit control in mode "I". Eliminar deletes a row by the key taken from the reserved parameters,
 * and Exportar hands off to the embedded filter control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;
using EvbeLio.SS.Proceso;


namespace EvbeLio.SS.Web
{
	public class EscalaValoresFltUC : IUserControlFiltro
	{
		protected TextBox txtEscalaValores;
		protected DropDownList ddlCodMaestroEscala;
		protected Button btnBuscar;
		protected LinkButton lkbNuevo;
		protected Label lblMensajes;
        /// <summary>
        /// Created in EscalaValoresFltUC_Init from the session "Certificado" and used by every data
        /// call on this screen.
        /// </summary>
        private  Motor Motor;
		protected FiltroEstandarUC FiltroEstandarUC1;

		#region "Init"

		private void Page_Load(object sender, System.EventArgs e)
		{
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			if (!Page.IsPostBack)
			{
				// The true argument is passed to the list loader here, while the edit control
				// passes false.
				MaestroEscalaLsSel lsCodMaestroEscala = new MaestroEscalaLsSel(Motor, true);
				lsCodMaestroEscala.CargarDatos();
				ddlCodMaestroEscala.DataSource = lsCodMaestroEscala.DataSource;
				ddlCodMaestroEscala.DataTextField = lsCodMaestroEscala.DataTextField;
				ddlCodMaestroEscala.DataValueField = lsCodMaestroEscala.DataValueField;
				ddlCodMaestroEscala.DataBind();
			}
		}

		protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			// Handlers are subscribed before base.OnInit raises Init, so Motor exists before
			// Page_Load.
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			btnBuscar.Click += btnBuscar_Click;
			lkbNuevo.Click += lkbNuevo_Click;
			Load += Page_Load;
			Init += EscalaValoresFltUC_Init;
		}

		private void EscalaValoresFltUC_Init(object sender, System.EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}
		#endregion

		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
			string sMensaje;
			sMensaje = "";
			lblMensajes.Text = "";

			if (sMensaje == "")
				CargarDataGrid();
			else
				lblMensajes.Text = sMensaje;
		}

		private void CargarDataGrid()
		{
			try
			{
				using (EscalaValoresPrc ORT = new EscalaValoresPrc(Motor))
				{            
					IDbCommand cmdTmp;
					cmdTmp = ORT.CargarFiltro(txtEscalaValores.Text.Trim(), ddlCodMaestroEscala.SelectedItem.Text == "(todo)" ? "" : ddlCodMaestroEscala.SelectedItem.Value);
					// The command is handed to FiltroEstandarUC1, which runs it and binds the
					// results grid.
					FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
				}
			}
			catch (Exception Ex)
			{
				EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
				lblMensajes.Text = Ex.Message;
			}
		}

		private void lkbNuevo_Click(object sender, EventArgs e)
		{
			//Navegar el Modo Insertar
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Insertar);
			// The query string opens the scale value edit control in mode "I", matching the insert
			// navigation stored in the session.
			Response.Redirect("Default.aspx?IdMenu=" + "SSEV" + "&IdControl=" + "SS/EscalaValoresUC" + "&Modo=" + "I");
		}
	
		#region "IUserControlFiltro"
		public override void Configuracion()
		{
			ConfigurarBotones(bImplementaNuevo: true);
		}

		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			// The key is read outside the try block, so a missing "CODESCALAVALORES" entry throws
			// KeyNotFoundException instead of showing a message.
			string strTempId = ParametrosReservados["CODESCALAVALORES"];
			try
			{
				using (EscalaValoresBD eB = new EscalaValoresBD(Motor))
				{
					eB.Borrar(decimal.Parse(strTempId));
				}
			}
			catch (Exception Ex)
			{
				EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
				lblMensajes.Text = Ex.Message;
			}
		}

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion
    }
}
