/*
 * Filters administrative employee evaluations and acts on individual rows. During Init the control
 * builds a Motor from the session certificate, and every later lookup, query and delete uses it;
 * Load then wires the lookup pop-ups and fills the motive list. A search turns the evaluation
 * code, employee code and motive into decimals and hands the resulting command to
 * FiltroEstandarUC1. That control's row event decides, row by row, whether delete and "Convertir"
 * are enabled. Edit and convert clicks put a Navegar object in session and redirect with the row's
 * evaluation, employee and sequence keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Diagnostics;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{
	/// <summary>
	/// Overrides Configuracion, Eliminar and Exportar of IUserControlFiltro; the grid, its delete
	/// button and its custom button belong to FiltroEstandarUC1.
	/// </summary>
	public class EvaluacionEmpleadoAdministrativoFltUC : IUserControlFiltro
	{
		protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;
		protected System.Web.UI.WebControls.Button btnCodEvaluacion;
		protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
		protected System.Web.UI.WebControls.Button btnCodEmpleado;
		protected System.Web.UI.WebControls.TextBox txtEmpleado;
		protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionMotivo;
		protected System.Web.UI.WebControls.Button btnBuscar;
		protected System.Web.UI.WebControls.LinkButton lkbNuevo;
		protected System.Web.UI.WebControls.Label lblMensajes;
		protected System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleado2Flt;

		/// <summary>
		/// Created once per request in FiltroAdmistrativo_Init, so no handler may use it before
		/// Init has run.
		/// </summary>
		private Motor Motor;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		protected System.Web.UI.WebControls.TextBox txtEvaluacion;
		private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
		protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

		#region "Manejo de Eventos"

		private void Page_Load(object sender, System.EventArgs e)
		{

			#region "Record Viewer"
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			// Limits the evaluation pop-up to codevaluacionclase = 1, the same condition
			// txtCodEvaluacion_TextChanged uses to validate a typed code.
			btnCodEvaluacion.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionIl(" codevaluacionclase = 1 ", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));
			this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			this.Page.RegisterStartupScript("ConfimarMensaje", Scripts.ConfirmarMensaje());
			#endregion

			// Load runs after Init, so this view name replaces the one set in
			// FiltroAdmistrativo_Init for the rest of the request.
			FiltroEstandarUC1.FiltroVistaManual = "EVALUACIONADMINISTRATIVO_VUED";

			// The motive list is bound only on the first request; on postbacks CargarDataGrid
			// reads whatever items and selection the page restored.
			if (!this.Page.IsPostBack)
			{
				var Actividad = new EvaluacionesLsSel(Motor, true);

				var EvaluacionesMotivo = new EvaluacionMotivoLsSel(Motor, true);
				EvaluacionesMotivo.CargarDatos();
				this.ddlCodEvaluacionMotivo.DataSource = EvaluacionesMotivo.DataSource;
				this.ddlCodEvaluacionMotivo.DataTextField = EvaluacionesMotivo.DataTextField;
				this.ddlCodEvaluacionMotivo.DataValueField = EvaluacionesMotivo.DataValueField;
				this.ddlCodEvaluacionMotivo.DataBind();
			}
		}

		#region "Web Form Designer generated code"
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent must come first: base.OnInit raises Init, and
			// FiltroAdmistrativo_Init (which creates Motor) only runs if it is already attached.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
			this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
			this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.FiltroAdmistrativo_Init);
		}
		#endregion
		private void FiltroAdmistrativo_Init(object sender, System.EventArgs e)
		{

			// The session entry "Certificado" is cast to Certificado; both description helpers
			// below share this Motor.
			this.Motor = new Motor(((Certificado)this.Page.Session["Certificado"]));
			this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
			this.bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(this.Motor);
			FiltroEstandarUC1.FiltroVistaManual = "EVALUACIONEMPLEADOADMINISTRATIVO_VUED";
		}
		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
			this.CargarDataGrid();
		}
		private void dgEvaluacionEmpleado2Flt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			if (this.Page.IsPostBack)
			{
				this.CargarDataGrid();
			}
		}
		private void CargarDataGrid()
		{
			try
			{

				using (var EvaluacionEmpleadoPrc1 = new EvaluacionPrc(Motor))
				{

					decimal gItemCodEvaluacion;
					decimal gItemCodEmpleado;
					decimal gItemCodEvaluacionMotivo;

					if (txtCodEvaluacion.Text != "" & EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluacion.Text))
					{
						gItemCodEvaluacion = Decimal.Parse(txtCodEvaluacion.Text);
					}
					else
					{
						gItemCodEvaluacion = 0;
					}

					if (txtCodEmpleado.Text != "" & EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
					{
						gItemCodEmpleado = Decimal.Parse(txtCodEmpleado.Text);
					}
					else
					{
						gItemCodEmpleado = 0;
					}

					if (this.ddlCodEvaluacionMotivo.Items.Count >= 1 && ddlCodEvaluacionMotivo.SelectedItem.Text != "(todo)")
					{
						gItemCodEvaluacionMotivo = Decimal.Parse(ddlCodEvaluacionMotivo.SelectedValue);
					}
					else
					{
						gItemCodEvaluacionMotivo = 0;
					}


					// The command is handed over inside the using block, before EvaluacionPrc is
					// disposed.
					FiltroEstandarUC1.CargarDatosCommand(EvaluacionEmpleadoPrc1.CargarFiltro(gItemCodEvaluacion, gItemCodEmpleado, gItemCodEvaluacionMotivo));

				}

				// Assumes FiltroRegilla is a GridView; column 2 is made visible before DataBind
				// raises FiltroEstandarUC1_Filtro_RowDataBound for each row.
				var gridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
				gridView.Columns[2].Visible = true;
				gridView.DataBind();
			}

			catch (Exception ex)
			{
				// Any failure, a parse or cast error included, is only written to debug output;
				// lblMensajes is left unchanged.
				System.Diagnostics.Debug.WriteLine(ex.ToString());
			}

		}
		private void lkbNuevo_Click(object sender, System.EventArgs e)
		{
			// Insert mode is stored with no return URL, unlike edit and convert, which pass the
			// current PathAndQuery.
			this.Session["Navegar"] = new Navegar(enumModoNavegar.ModoI);
			this.Response.Redirect("Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoAdministrativo&Modo=I");
		}
		private void dgEvaluacionEmpleado2Flt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataGrid cells 3, 4 and 5 hold evaluation code, employee code and sequence, the
			// three keys Borrar needs.
			string gItemCodEvaluacion = e.Item.Cells[3].Text;
			string gItemCodEmpleado = e.Item.Cells[4].Text;
			string gItemSecuencia = e.Item.Cells[5].Text;


			try
			{
				using (var EvaluacionEmpleado2BD1 = new EvaluacionEmpleado2BD(Motor))
				{
				EvaluacionEmpleado2BD1.Borrar(Decimal.Parse(gItemCodEvaluacion), Decimal.Parse(gItemCodEmpleado), Decimal.Parse(gItemSecuencia));
				// The grid reloads only if Borrar succeeds; a parse or delete error shows its
				// message instead.
				this.CargarDataGrid();
				}
			}

			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}
		private void dgEvaluacionEmpleado2Flt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			try
			{
				string gItemCodEvaluacion = e.Item.Cells[3].Text;
				string gItemCodEmpleado = e.Item.Cells[4].Text;
				string gItemSecuencia = e.Item.Cells[5].Text;
				string gItemTipo = e.Item.Cells[10].Text;

				// Runs before any navigation, so an exception from it or from parsing is reported
				// through UtilHGPrc.EventoCatch and no redirect happens.
				Motor.Seguridad.PermisoEmpleado(Decimal.Parse(gItemCodEmpleado));

				this.Session["Navegar"] = new Navegar( enumModoNavegar.ModoU,this.Request.Url.PathAndQuery);
				// The keys go into the query string exactly as the cells render them, cell 10 as
				// Tipo.
				this.Response.Redirect("Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleadoAdministrativo&Modo=U&CodEvaluacion=" + gItemCodEvaluacion + "&CodEmpleado=" + gItemCodEmpleado + "&Secuencia=" + gItemSecuencia + "&Tipo=" + gItemTipo);
			}

			catch (System.ApplicationException Ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "ED", "FiltroAdministrativo");
			}
			catch (Exception Ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "ED", "FiltroAdministrativo");
			}
		}
		/// <summary>
		/// Sets delete and "Convertir" per data row of the standard filter grid; header and footer
		/// rows are ignored.
		/// </summary>
		private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
		{
			if ((e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow))
			{

				int param1 = 0;
				var buttonConsultarPersonalizado = ((LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado));

				// Positions are resolved by reserved field name on every row, so these reads
				// follow the view's column order rather than fixed indexes.
				int posicioncodevaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
				int posicioncodempleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
				int posicionsecuencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIA");
				int posicioncalificacionfinal = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CALIFICACIONFINAL");
				int posicionfechainicial = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHAINICIAL");
				int posicionevaluacionmotivo = FiltroEstandarUC1.ObtenerPosicionCamposReservados("EVALUACIONMOTIVO");
				int posicionestado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
				int posicionestadoee = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADOEE");

				string codevaluacion = e.Row.Cells[posicioncodevaluacion].Text;
				string codempleado = e.Row.Cells[posicioncodempleado].Text;
				string secuencia = e.Row.Cells[posicionsecuencia].Text;
				string calificacionfinal = e.Row.Cells[posicioncalificacionfinal].Text;
				string fechaInicial = e.Row.Cells[posicionfechainicial].Text;
				string motivo = e.Row.Cells[posicionevaluacionmotivo].Text;
				string estado = e.Row.Cells[posicionestado].Text;
				string estadoEvaluacionEmpleado = e.Row.Cells[posicionestadoee].Text;

				var eliminar = ((Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID));
				// Delete starts disabled and is enabled only when ESTADO is "A" and ESTADOEE is
				// "V", both compared case-insensitively, so "a"/"v" also qualify.
				eliminar.Enabled = false;
				if (string.Compare(estado, "A", true) == 0 && string.Compare(estadoEvaluacionEmpleado, "V", true) == 0)
				{
					eliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
					eliminar.Enabled = true;
				}

				using (var EvaluacionEmpleadoCompromiso = new EvalEmpleadoCompromisoBD(Motor))
				{
					// Number of commitments for this evaluation, employee and sequence; conversion
					// requires it to be nonzero.
					param1 = EvaluacionEmpleadoCompromiso.GetNumerodeCompromisos(Convert.ToDecimal(codevaluacion), Convert.ToDecimal(codempleado), Convert.ToDecimal(secuencia));
				}

				//Se agrega esta validación #64849
				var fechaI = fechaInicial;
				// DateTime.Parse uses the current culture and throws on text it cannot read, which
				// would end the data binding.
				var resp = DateTime.Parse(fechaI.ToString());

				decimal seguimientoViejo;
				using (var evalPrc = new EvaluacionEmpleado2BD(Motor))
				{
					// A result equal to 1 opens the conversion branch below, whatever the start
					// year.
					seguimientoViejo = evalPrc.obtenerEstadoVersionAnterior(Convert.ToDecimal(codevaluacion));
				}

				#region Habilitar convertir
				buttonConsultarPersonalizado = ((LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado));
				buttonConsultarPersonalizado.Enabled = false;
				buttonConsultarPersonalizado.Text = "Convertir";
				// The button is reset on each row so that a row only gets the confirmation script
				// if it passes every check below.
				buttonConsultarPersonalizado.Attributes.Remove("onClick");

				int año = resp.Year;

				//#98404 mostrar convertir. justificacion:si el año de la evaluacion es menor a 2017 o el estado del módlo de evaluacion es el antiguo
				if (año < 2017 || (seguimientoViejo.Equals(1)))
				{
					// Example: start year before the cutoff, CALIFICACIONFINAL "0", two
					// commitments, motive "Anual", ESTADO "A", ESTADOEE "V" gives an enabled
					// button with a confirmation. A score of "85" or zero commitments leaves it
					// disabled.
					if (Convert.ToDecimal(calificacionfinal) == 0 && param1 != 0)
					{
						#region Motivo
						// Motive and states are trimmed and compared exactly, case and accents
						// included, against the three motive texts.
						if (((motivo.ToString().Trim() == "Anual") | (motivo.ToString().Trim() == "Semestral") | (motivo.ToString().Trim() == "Período de Prueba")) && ((estado.ToString().Trim() == "A") && (estadoEvaluacionEmpleado.ToString().Trim() == "V")))
						{

							buttonConsultarPersonalizado.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Convertir en Parcial la Evaluación seleccionada?"));
							buttonConsultarPersonalizado.Enabled = true;
							buttonConsultarPersonalizado.Text = "Convertir";
						}
						#endregion
					}
				}
				else
				{
					// Rows that meet neither the year nor the version condition keep the disabled
					// state set above.
					buttonConsultarPersonalizado.Enabled = false;
					buttonConsultarPersonalizado.Text = "Convertir";
				}
				#endregion
			}
		}

		/// <summary>
		/// DataGrid counterpart of the row logic above with fixed cells: 10 motive, 11 final score,
		/// 12 state, 13 employee evaluation state, 14 start date.
		/// </summary>
		private void dgEvaluacionEmpleado2Flt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			int param1 = 0;
			int numero = 0;
			if ((e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem))
			{
				//Inicio del cmdEliminar

				var cmdEliminar = ((LinkButton)e.Item.Cells[2].FindControl("cmdEliminar"));

				cmdEliminar.Enabled = false;
				// Unlike the GridView version, these state checks are case-sensitive and
				// untrimmed.
				if (((e.Item.Cells[12].Text == "A") && (e.Item.Cells[13].Text == "V")))
				{
					cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
					cmdEliminar.Enabled = true;
				}

				//fin del cmdEliminar

			}
			if ((e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem))
			{
				using (var evalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD(Motor))
				{
					param1 = evalEmpleadoCompromiso.GetNumerodeCompromisos(decimal.Parse(e.Item.Cells[3].Text), decimal.Parse(e.Item.Cells[4].Text), decimal.Parse(e.Item.Cells[5].Text));
				}
				var buttonConsultarPersonalizado = ((LinkButton)e.Item.Cells[3].FindControl("cmdConvertir"));

				buttonConsultarPersonalizado.Enabled = false;
				//Se agrega esta validación #64849
				var fechaI = e.Item.Cells[14].Text;
				var resp = DateTime.Parse(fechaI);
				//#98404
				decimal seguimientoViejo;
				using (var evalPrc = new EvaluacionEmpleado2BD(Motor))
				{
					seguimientoViejo = evalPrc.obtenerEstadoVersionAnterior(decimal.Parse(e.Item.Cells[3].Text));
				}

				int año = resp.Year;

				//#98404 mostrar convertir. justificacion:si el año de la evaluacion es menor a 2017 o el estado del módlo de evaluacion es el antiguo
				if (año < 2017 || (seguimientoViejo.Equals(1)))
				{
					// The single & evaluates both sides, so cell 11 is parsed even when there are
					// no commitments.
					if (decimal.Parse(e.Item.Cells[11].Text) == 0 & param1 != 0)
					{
						// Compared against "Periodo de Prueba" without an accent, so the motive
						// text must match this spelling here.
						if (((e.Item.Cells[10].Text.Trim() == "Anual") | (e.Item.Cells[10].Text.Trim() == "Semestral") | (e.Item.Cells[10].Text.Trim() == "Periodo de Prueba")) && ((e.Item.Cells[12].Text == "A") && (e.Item.Cells[13].Text == "V")))
						{

							buttonConsultarPersonalizado.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Convertir en Parcial la Evaluación seleccionada?"));
							buttonConsultarPersonalizado.Enabled = true;
						}
					}
				}
				else
				{
					buttonConsultarPersonalizado.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Fills the employee name from a numeric code, or reports why it cannot.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{

			string descripcion = "";

			using (ClasesGeneralesBD ClasesGeneralesBD1 = new EvbeLio.PP.BD.ClasesGeneralesBD(this.Motor))
			{
				// The lookup runs only for non-empty numeric text; otherwise descripcion stays "".
				if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
					descripcion = ClasesGeneralesBD1.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

			}
			lblMensajes.Text = "";
			txtEmpleado.Text = "";
			string Mensaje;
			Mensaje = "";

			// Non-numeric text gets the not-valid message, which also keeps the existence check
			// below from running.
			if (txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
				Mensaje = "El Código del Empleado no es válido";

			if (Mensaje == "" && txtCodEmpleado.Text != "")
			{
				// A numeric code whose lookup returned "" is reported as not existing; empty text
				// produces no message.
				if (descripcion == "")
				{
					Mensaje = "El Empleado no existe";
				}
				else
				{
					txtEmpleado.Text = descripcion;
				}
			}
			lblMensajes.Text = Mensaje;
		}

		/// <summary>
		/// Receives the clicked GridViewRow from FiltroEstandarUC1 and resolves the key columns by
		/// reserved name, as the row binding does.
		/// </summary>
		private void Filtro_BtnConsultarPersonalizado_Click(object sender, System.EventArgs e, System.Web.UI.WebControls.GridViewRow gridViewRow)
		{
			int posicioncodevaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
			int posicioncodempleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
			int posicionsecuencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIA");

			var gItemCodEvaluacion = gridViewRow.Cells[posicioncodevaluacion].Text;
			var gItemCodEmpleado = gridViewRow.Cells[posicioncodempleado].Text;
			var gItemSecuencia = gridViewRow.Cells[posicionsecuencia].Text;


			// The current PathAndQuery is stored with update mode before redirecting to
			// ConvertirEvaluacionUC with the three keys and HGA=E.
			this.Session["Navegar"] = new Navegar( enumModoNavegar.ModoU, this.Request.Url.PathAndQuery);
			this.Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/ConvertirEvaluacionUC&Modo=U&CodEvaluacion=" + gItemCodEvaluacion + "&CodEmpleado=" + gItemCodEmpleado + "&Secuencia=" + gItemSecuencia + "&HGA=E");

		}

		private void dgEvaluacionEmpleado2Flt_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Same redirect to the conversion control as the custom button, but it takes the keys
			// from fixed DataGrid cells 3 to 5.
			string gItemCodEvaluacion = e.Item.Cells[3].Text;
			string gItemCodEmpleado = e.Item.Cells[4].Text;
			string gItemSecuencia = e.Item.Cells[5].Text;

			this.Session["Navegar"] = new Navegar(enumModoNavegar.ModoU, this.Request.Url.PathAndQuery);
			this.Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/ConvertirEvaluacionUC&Modo=U&CodEvaluacion=" + gItemCodEvaluacion + "&CodEmpleado=" + gItemCodEmpleado + "&Secuencia=" + gItemSecuencia + "&HGA=E");
		}

		/// <summary>
		/// Unlike the employee handler, empty text here also produces the not-valid message.
		/// </summary>
		private void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
		{

			string nombre = "";
			string Mensaje;
			Mensaje = "";

			lblMensajes.Text = "";
			txtEvaluacion.Text = "";
			if (txtCodEvaluacion.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluacion.Text))
			{
				// Lookup is set up on Evaluacion_TED, keyed by CodEvaluacion, returning
				// Evaluacion, with the same class filter as the pop-up.
				this.bsBuscarDescripcionEvaluacion.Configurar("Evaluacion_TED", "CodEvaluacion", "Evaluacion", " codevaluacionclase =1");
				nombre = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
				if (nombre == "")
				{
					Mensaje = "La Evaluación no existe";
					txtEvaluacion.Text = "";
				}
				else
				{
					txtEvaluacion.Text = nombre;
					Mensaje = "";
				}
			}
			else
			{
				// Reached for empty or non-numeric text; the description box is cleared in both
				// cases.
				Mensaje = "El Código de la Evaluación no es válido";
				txtEvaluacion.Text = "";
			}
			lblMensajes.Text = Mensaje;


		}
        #endregion

        #region "Manejo de Metodos"
        public override void Configuracion()
        {
            // Passes true for all three of ConfigurarBotones' flags.
            this.ConfigurarBotones(true, true, true);
		}

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			// The indexer throws KeyNotFoundException if a key is absent, and these lines sit
			// outside the try, so that error propagates.
			var codEvaluacion = ParametrosReservados["CODEVALUACION"];
			var codEmpleado = ParametrosReservados["CODEMPLEADO"];
			var secuencia = ParametrosReservados["SECUENCIA"];

		    try
			{
				using (var evaluacionEmpleadoAdministrativo = new EvaluacionEmpleadoAdministrativoPrc(Motor))
				{
					// Parsing or deletion errors are caught below and their message is shown in
					// lblMensajes.
					evaluacionEmpleadoAdministrativo.Eliminar(decimal.Parse(codEvaluacion), decimal.Parse(codEmpleado), decimal.Parse(secuencia));
					CargarDataGrid();
				    // Called only after a successful delete and reload, with "S" and "D".
				    RedireccionDesdeCRUD(null, null, "S", "D");
				}
			}
			catch (System.Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}

		public override void Exportar()
		{
			// Export is delegated entirely to the standard filter control.
			FiltroEstandarUC1.Exportar();
		}
        #endregion
    }
}
