/*
 * Confirms a payroll process. The user picks a payroll code, which is checked and its name filled
 * in, and a grid then lists that process's detail rows with readable labels. Accept checks the
 * input and the user's permission, then either runs the confirmation on a background thread or
 * stores it as a queued task, depending on a setting. The Motor is built from the session
 * certificate at Init, and every data call and error handler here uses it, so Init must run before
 * Load and the control events.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using Xml = EVROLIN.HG.Comun.Xml; // not System.Web.UI.WebControls.Xml

namespace EvbeLio.CL.Web {
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
	// User Control
	public class ConfirmacionUC : IUserControl {
		private void Page_Load(object sender, EventArgs e) {
			try {
				if (IsPostBack) {
					// Only postbacks carry a form to check; on failure the message is set and the
					// exception rethrown, so no handler runs.
					AntiForgery.Validate();
				}
			} catch (HttpAntiForgeryException) {
				lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
				throw;
			}

			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarMensaje());
			btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Esta seguro?"));
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			// The lookup lists payroll processes with Estado other than 'H', fills the code and
			// name boxes, and posts back.
			btnCodNomina.Attributes.Add("onclick", BuscarCLJs.BuscarNominaProcesoLiquidacionConPostBackIl(" Estado<>'H' "
				, txtCodNomina.ClientID, txtNomina.ClientID
				));

			if (!Page.IsPostBack) {
			}
		}

		private void ConfirmacionUC_Init(object sender, EventArgs e) {
			Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

		}

		protected override void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
            // Handlers are attached before base.OnInit raises Init, so ConfirmacionUC_Init runs
            // and builds the Motor.
            base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.txtCodNomina.TextChanged += new System.EventHandler(this.txtCodNomina_TextChanged);
			this.btnCodNomina.Click += new System.EventHandler(this.btnCodNomina_Click);
			this.txtNomina.TextChanged += new System.EventHandler(this.txtNomina_TextChanged);
			this.dgProcesoConfirmacionDet.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgProcesoConfirmacionDet_ItemDataBound);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.ConfirmacionUC_Init);

		}

		protected TextBox txtCodNomina;
		protected Button btnCodNomina;
		protected TextBox txtNomina;
		protected DataGrid dgProcesoConfirmacionDet;

		private HG.BD.Motor Motor;
		protected CheckBox chkVerificar;
		protected CheckBox chkCorrerFrecuencia;
		protected Button btnAceptar;
		protected Label lblMensajes;

		private void txtNomina_TextChanged(object sender, EventArgs e) {
			// Fires when the name box is filled; the query uses the code box, not the name.
			if (txtNomina.Text != "") CargarDataGrid();			
		}

		public void CargarDataGrid() {
			using (ConfirmacionNominaBD Datos =  new ConfirmacionNominaBD(Motor)) {
				Datos.SeleccionarProcesoLiquidacionDet(txtCodNomina.Text);
				dgProcesoConfirmacionDet.DataSource = Datos.DataSourceProcesoDet.DefaultView;
				dgProcesoConfirmacionDet.DataBind();
			}
		}		

		private void dgProcesoConfirmacionDet_ItemDataBound(object sender, DataGridItemEventArgs e) {
			// Header, footer and separator rows have no data cells to relabel.
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
				string CodProcesoValue = e.Item.Cells[0].Text;
				// Cells[0] holds the process code; codes 1, 2, 6 and 8 get a label in Cells[1],
				// and any other code leaves the cell as bound.
				switch (CodProcesoValue) { 
					case "1":
						e.Item.Cells[1].Text = "Nomina";
						// A row with code "1" stores 1m in the session under "CodProcedencia".
						Session["CodProcedencia"] = decimal.Parse(e.Item.Cells[0].Text);
						break;
					case "2" :
						e.Item.Cells[1].Text = "Cesantias";
						break;
					case "6":
						e.Item.Cells[1].Text = "Prima";
						break;
					case "8":
						e.Item.Cells[1].Text = "ReteFuente";
						break;
				}
			}
		}

		private decimal CodProcedencia;

		private void btnAceptar_Click(object sender, EventArgs e) {
			string MensajeEn = "";

			try {
				lblMensajes.Text = "";
				// Verification is checked first, so an unchecked box hides an empty payroll name.
				if (!chkVerificar.Checked)
					MensajeEn = "Primero debe verificar el proceso";
				else if (txtNomina.Text == "")
					MensajeEn = "La Nomina no es valida, no existe o no se encuentra en proceso";

				if (MensajeEn == "") {
					Motor.Seguridad.Permiso("ConfirmarNomina", "E");

					// Setting 121 defaults to "N"; any value but "S" picks the thread path.
					// Example: unset gives "N", so EsIndSimultaneo is true.
					bool EsIndSimultaneo = Motor.LeerConfiguracion(121, "N") != "S";
					if (EsIndSimultaneo) {
						long IdxProceso;
						ConfirmarNominaPrc ConfirmarNomina = new ConfirmarNominaPrc(Motor);
						IdxProceso = ConfirmarNomina.InicializarConfirmacionNomina(txtCodNomina.Text, chkCorrerFrecuencia.Checked);
						// Initialization runs on the request thread; only EjecutarConfirmacion
						// runs on the new thread, sharing the same ConfirmarNomina object.
						System.Threading.Thread HiloEjecucion = new System.Threading.Thread(new System.Threading.ThreadStart(ConfirmarNomina.EjecutarConfirmacion));
						HiloEjecucion.Start();
					} else { // es multiproceso se envia a encola , par que la ejecute
						string IdxObjeto = string.Format("Confirmacion de Nomina {0}", txtCodNomina.Text);
						ParamConfirmacion Parametros = new ParamConfirmacion(txtCodNomina.Text, chkCorrerFrecuencia.Checked);
						string DatosSerializados = Xml.Serializar(Parametros);
						using (ProcesoEstadoBD Datos = new ProcesoEstadoBD(Motor)) {
							// The task is stored with type "CF" and the parameters as XML.
							Datos.Insertar(IdxObjeto, "CF", DatosSerializados);
						}
					}
					// Both paths redirect to the process status page.
					RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I", null, "S", "E", null);
				} else
					lblMensajes.Text = MensajeEn;
			} catch (ApplicationException Excepcion) {
				// Both exception kinds are reported the same way through the shared handler.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "ConfirmacionUC");
			} catch (Exception Excepcion) {
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Excepcion, "CL", "ConfirmacionUC");
			}
		}

		private void txtCodNomina_TextChanged(object sender, EventArgs e) {
			string MensajeEn = "";
			string NominaCod = "";

			using (ClasesGeneralesBD Datos = new ClasesGeneralesBD(Motor)) {
				if (txtCodNomina.Text != "")
					NominaCod = Datos.ValidaCodNomina(txtCodNomina.Text);
			}

			// Both fields are cleared first, so an empty code leaves no name and no message.
			lblMensajes.Text = "";
			txtNomina.Text = "";

			if (txtCodNomina.Text != "") {
				if (NominaCod == "")
					MensajeEn = "Proceso de Nomina no existe o no esta en proceso";
				else
					txtNomina.Text = NominaCod;
			}
			lblMensajes.Text = MensajeEn;
		}

		/// <summary>
		/// The lookup runs in the client script set up in Page_Load.
		/// </summary>
		private void btnCodNomina_Click(object sender, System.EventArgs e) { }
		public override void Configuracion() {
			// This control offers no navigation.
			NoImplementaNavegacion();
			return;
		}

		public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados) {
		}
	}
}
