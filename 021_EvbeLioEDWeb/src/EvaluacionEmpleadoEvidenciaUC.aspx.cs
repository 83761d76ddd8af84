/*
 * A user control for creating, editing and deleting the evidence records tied to one commitment of
 * an employee's evaluation. On every request Page_Load builds a database engine from the session
 * certificate and the lookup helpers that turn codes into descriptions. It also wires the
 * client-side search buttons. On the first load it reads the record keys from the query string
 * and, in "U" mode, fills the form and the evidence grid. The code text boxes' change handlers
 * resolve each code into its paired description box and report problems in lblMensajes. btnAceptar
 * runs ValidaDatos, then inserts ("I") or updates ("U") the record and redirects back to the
 * commitment control. The grid's edit command reopens this control in "U" mode, and its delete
 * command removes a row and rebinds the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Diagnostics;

namespace EvbeLio.ED.Web
{
	/// <summary>
	/// ASP.NET creates a new instance of this control on each request, so the fields below hold
	/// values only for the current request and are not kept between postbacks.
	/// </summary>
	public class EvaluacionEmpleadoEvidenciaUC : EVROLIN.HG.Web.IUserControl
	{
		protected System.Web.UI.WebControls.TextBox txtTipo;
		protected System.Web.UI.WebControls.Button btnCodTipo;
		protected System.Web.UI.WebControls.TextBox txtCodTpo;
		protected System.Web.UI.WebControls.Button btnAporta;
		protected System.Web.UI.WebControls.TextBox txtCodAporta;
		protected System.Web.UI.WebControls.TextBox txtAporta;
		protected System.Web.UI.WebControls.TextBox txtEmpleado;
		protected System.Web.UI.WebControls.Button btnCodEmpleado;
		protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
		protected System.Web.UI.WebControls.Label lblMensajes;
		protected System.Web.UI.WebControls.Button btnCodEvaluacion;
		protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;
		protected System.Web.UI.WebControls.TextBox txtEvaluacion;
		
		/// <summary>
		/// The key parts of the record: evaluation, employee, sequence, commitment and evidence.
		/// Page_Load sets them only on the first load, and btnAceptar parses them again from the
		/// query string because a postback starts with them at zero.
		/// </summary>
		private decimal dCodEvaluacion;
		private decimal dCodEmpleado;
		private decimal dSecuencia;
		private decimal dCodigoCompromiso;
		private decimal dCodigoEvidencia;
		/// <summary>
		/// The mode from the query string on the first load: "U" loads an existing evidence record,
		/// and btnAceptar also recognises "I" for insert.
		/// </summary>
		private string sModo;
		private string mensaje;
		/// <summary>
		/// Read on every request and appended to each redirect URL, so the pages that follow
		/// receive the same EVALUACIONMOTIVO value.
		/// </summary>
		private string sTipoE;

		/// <summary>
		/// Built in Page_Load from the session certificate and passed to every lookup and
		/// data-access object this control creates.
		/// </summary>
		EVROLIN.HG.BD.Motor Motor;
		EVROLIN.HG.BD.BuscarDescripcion bsBuscarDescripcion;
		EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
		EVROLIN.HG.BD.BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
		EVROLIN.HG.BD.BuscarDescripcionEvaluacionEviAporta bsDescripcionEvaluacionEviAporta;
		protected System.Web.UI.WebControls.TextBox txtFechaInclusion;
		protected System.Web.UI.WebControls.Button btnAceptar;
		protected System.Web.UI.WebControls.TextBox txtEvidencia;
		protected System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleadoCompromisoEvidencia;
		EVROLIN.HG.BD.BuscarDescripcionEvaluacionEviTipo bsDescripcionEvaluacionEviTipo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// On postbacks the anti-forgery token is checked first. On failure the message is set
			// and the exception rethrown, so nothing else in Page_Load runs.
			try
			{
				if (IsPostBack)
				{System.Web.Helpers.AntiForgery.Validate();}
			}
			catch (System.Web.Mvc.HttpAntiForgeryException)
			{
				lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
				throw;
			}

			Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
			bsBuscarDescripcionEmpleado = new EVROLIN.HG.BD.BuscarDescripcionEmpleado(Motor);
			bsBuscarDescripcion = new EVROLIN.HG.BD.BuscarDescripcion(Motor);
			bsDescripcionEvaluacionEviAporta = new EVROLIN.HG.BD.BuscarDescripcionEvaluacionEviAporta(Motor);
			bsDescripcionEvaluacionEviTipo = new EVROLIN.HG.BD.BuscarDescripcionEvaluacionEviTipo(Motor);
			bsBuscarDescripcionEvaluacion = new EVROLIN.HG.BD.BuscarDescripcionEvaluacion(Motor);
			// Each search button gets an onclick script built from the client IDs of its code and
			// description text boxes. The script is how the search popup knows which pair of boxes
			// to fill.
			Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
			btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			btnCodEvaluacion.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionIl("", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));
			btnAporta.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEvaluacionEvidenciaAporta("", txtCodAporta.ClientID, txtAporta.ClientID));
			btnCodTipo.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEvaluacionEvidenciaTipo("", txtCodTpo.ClientID, txtTipo.ClientID));
			Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
			Page.RegisterStartupScript("ConfimarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());
			// Request.Params looks in the query string, form, cookies and server variables, so
			// this value can come from any of them.
			sTipoE = Page.Request.Params["EVALUACIONMOTIVO"];

			
			// All keys are read inside one try. A missing key makes QueryString return null and
			// ToString throw, and a non-numeric key makes decimal.Parse throw; both end in the
			// generic parameter error message. In modes other than "U" only the evaluation and
			// employee boxes are filled.
			if (!Page.IsPostBack)
			{
				try
				{
					dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
					dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
					dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
					dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
					sModo = Page.Request.QueryString["sModo"].ToString();
					txtCodEvaluacion.Text = dCodEvaluacion.ToString();
					txtCodEmpleado.Text = dCodEmpleado.ToString();
					txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
					txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);

					// Edit mode also needs sCodigoEvidencia. It fills the form from that record
					// and binds the grid of the commitment's evidences; in any other mode the grid
					// is not bound here.
					if (Page.Request.QueryString["sModo"].ToString() == "U")
					{
						dCodigoEvidencia = decimal.Parse(Page.Request.QueryString["sCodigoEvidencia"].ToString());
						CargarDatos(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso, dCodigoEvidencia);
						CargarDataGrid(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.WriteLine(ex.ToString());
					EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
					this.lblMensajes.Text = "Error con los parámetros de Entrada";
				}
			}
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
			this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtFechaInclusion.TextChanged += new System.EventHandler(this.txtFechaInclusion_TextChanged);
			this.txtCodAporta.TextChanged += new System.EventHandler(this.txtCodAporta_TextChanged);
			this.txtCodTpo.TextChanged += new System.EventHandler(this.txtCodTpo_TextChanged);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.dgEvaluacionEmpleadoCompromisoEvidencia.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand);
			this.dgEvaluacionEmpleadoCompromisoEvidencia.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand);
			this.dgEvaluacionEmpleadoCompromisoEvidencia.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		

		/// <summary>
		/// Reads the five key parts from cells 2 to 6 of the clicked row, so the grid's column
		/// order must keep those keys in those positions. Borrar returning 1 is treated as success,
		/// and any other count as failure. The grid is then rebound for the same evaluation,
		/// employee, sequence and commitment in both cases.
		/// </summary>
		private void dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//Cargar valores del datagrid                
			string sCodEvaluacion1 = e.Item.Cells[2].Text;
			string sCodEmpleado1 = e.Item.Cells[3].Text;
			string sSecuencia1 = e.Item.Cells[4].Text;
			string sCodigoCompromiso1 = e.Item.Cells[5].Text;
			string sCodigoEvidencia1 = e.Item.Cells[6].Text;
			try
			{
				//borrar registro
				using (EvbeLio.ED.BD.EvalEmpleadoEvidencia objenu = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(Motor))
				{
					int executeDelete = objenu.Borrar(decimal.Parse(sCodEvaluacion1), decimal.Parse(sCodEmpleado1), decimal.Parse(sSecuencia1), decimal.Parse(sCodigoCompromiso1), decimal.Parse(sCodigoEvidencia1));
					if (executeDelete == 1)
					{
						Mensaje("Se ha borrado con éxito la evidencia" + sCodigoEvidencia1);
					}
					else
					{
						Mensaje("NO se ha borrado la evidencia" + sCodigoEvidencia1);
					}
					CargarDataGrid(decimal.Parse(sCodEvaluacion1), decimal.Parse(sCodEmpleado1), decimal.Parse(sSecuencia1), decimal.Parse(sCodigoCompromiso1));
				}
			}
			catch (ApplicationException appex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(appex);
                this.lblMensajes.Text = appex.Message;
			}
			catch (Exception ex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.ToString();
			}
		}

		/// <summary>
		/// Saves a Navegar entry with the current path and query in session, so the edit page has a
		/// way back. It then redirects to this same control in "U" mode with the row's keys taken
		/// as cell text and added to the URL unchanged.
		/// </summary>
		private void dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//Cargar valores del datagrid                
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sCodigoCompromiso = e.Item.Cells[5].Text;
			string sCodigoEvidencia = e.Item.Cells[6].Text;

			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Editar, Request.Url.PathAndQuery);
			Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoEvidenciaUC&sCodEvaluacion=" + sCodEvaluacion + "&sCodEmpleado=" + sCodEmpleado + "&sSecuencia=" + sSecuencia + "&sCodigoCompromiso=" + sCodigoCompromiso + "&sModo=U&sCodigoEvidencia=" + sCodigoEvidencia + "&EVALUACIONMOTIVO=" + sTipoE);
		}

		/// <summary>
		/// Only data rows (Item and AlternatingItem) carry the cmdEliminar link; header and footer
		/// rows are skipped. Each link gets the delete-confirmation script as its onclick.
		/// </summary>
		private void dgEvaluacionEmpleadoCompromisoEvidencia_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				LinkButton btnCell = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
				btnCell.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
				btnCell.Enabled = true;
			}
		}

		/// <summary>
		/// Clears the description and message, then looks the code up only when it is non-empty and
		/// numeric; an empty lookup result counts as not found. ASP.NET raises change events before
		/// the button's Click in the same postback. So a code edited just before pressing Aceptar
		/// is resolved first, and ValidaDatos's check that txtAporta is non-empty reflects this
		/// lookup. For example, a numeric code with a stored description fills txtAporta, while
		/// "abc" leaves it empty and shows the invalid-code message.
		/// </summary>
		private void txtCodAporta_TextChanged(object sender, System.EventArgs e)
		{
			string sAporta = "";
			string mensaje = "";
			lblMensajes.Text = "";
			txtAporta.Text = "";
			if ((txtCodAporta.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodAporta.Text)))
			{
				sAporta = bsDescripcionEvaluacionEviAporta.Valor(txtCodAporta.Text);
			}
			else
			{
				mensaje = "El Código del Empleado no es válido";
				txtAporta.Text = "";
			}

			if ((mensaje == "") && (txtCodAporta.Text != ""))
			{
				if (sAporta == "")
					mensaje = "El Empleado no existe";
				else
					txtAporta.Text = sAporta;
			}
			lblMensajes.Text = mensaje;
		}

		/// <summary>
		/// Same pattern as the other code handlers: clear, look up when numeric, and report invalid
		/// or not found. Here it fills txtEvaluacion.
		/// </summary>
		private void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
		{
			string sEvaluacion = "";
			string mensaje = "";
			lblMensajes.Text = "";
			txtEvaluacion.Text = "";
			if ((txtCodEvaluacion.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluacion.Text)))
			{
				sEvaluacion = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
			}
			else
			{
				mensaje = "El Código de la Evaluación no es válido";
			}

			if ((mensaje == "") && (txtCodEvaluacion.Text != ""))
			{
				if (sEvaluacion == "")
					mensaje = "La Evaluación no existe";
				else
					txtEvaluacion.Text = sEvaluacion;
			}
			lblMensajes.Text = mensaje;
		}

		/// <summary>
		/// Unlike the other handlers, the lookup runs before the boxes are cleared, and validity is
		/// tested a second time to pick the message. The outcome is the same: an empty or
		/// non-numeric code gives the invalid message, and an unknown code gives the not-found
		/// message.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{
			string sEmpleado = "";
			string mensaje = "";
			if ((txtCodEmpleado.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
				sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
			lblMensajes.Text = "";
			txtEmpleado.Text = "";

			if ((txtCodEmpleado.Text == "") || (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)))
				mensaje = "El Código del Empleado no es válido";

			if ((mensaje == "") && (txtCodEmpleado.Text != ""))
			{
				if (sEmpleado == "")
					mensaje = "El Empleado no existe";
				else
					txtEmpleado.Text = sEmpleado;
			}
			lblMensajes.Text = mensaje;
		}

		/// <summary>
		/// Resolves the type code into txtTipo. ValidaDatos checks only the code for the type, not
		/// this description.
		/// </summary>
		private void txtCodTpo_TextChanged(object sender, System.EventArgs e)
		{
			string sTipo = "";
			string mensaje = "";
			lblMensajes.Text = "";
			txtTipo.Text = "";
			if ((txtCodTpo.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(txtCodTpo.Text)))
			{
				sTipo = bsDescripcionEvaluacionEviTipo.Valor(txtCodTpo.Text);
			}
			else
			{
				mensaje = "El Tipo no es válido";
				txtTipo.Text = "";
			}

			if ((mensaje == "") && (txtCodTpo.Text != ""))
			{
				if (sTipo == "")
					mensaje = "El Tipo no existe";
				else
					txtTipo.Text = sTipo;
			}
			lblMensajes.Text = mensaje;
		}

		/// <summary>
		/// Only reports an invalid date; a valid date leaves any earlier message in lblMensajes.
		/// </summary>
		private void txtFechaInclusion_TextChanged(object sender, System.EventArgs e)
		{
			if (txtFechaInclusion.Text != "")
			{
				bool FechaIni = ValidaFechaInclusion();
				if (FechaIni == false)
				{
					lblMensajes.Text = "Fecha de Inclusión Inválida";
				}
			}
		}

		/// <summary>
		/// The single &amp; also runs EsFecha when the text is empty; the result is the same as
		/// with &amp;&amp;, since an empty text already makes the condition false.
		/// </summary>
		public bool ValidaFechaInclusion()
		{

			if ((txtFechaInclusion.Text != "") & (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInclusion.Text)))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Nothing is saved unless ValidaDatos passes, and ValidaDatos has already put its own
		/// message in the label when it fails.
		/// </summary>
		private void btnAceptar_Click(object sender, System.EventArgs e)
		{
			if (ValidaDatos())
			{
				try
				{
					// The mode is read again from the query string. Values other than "I" and "U"
					// do nothing.
					if (Page.Request.QueryString["sModo"].ToString() == "I")
					{

						dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
						dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
						dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
						dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
						// The value from Get_CodigoEvidencia is turned into a string and parsed
						// back as a decimal. It becomes the evidence code of the inserted row, and
						// it is fetched on a separate data object before the insert.
						decimal countTodos;
						using (EvbeLio.ED.BD.EvalEmpleadoEvidencia objenu = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(Motor))
						{
							countTodos = decimal.Parse((objenu.Get_CodigoEvidencia(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso)).ToString());
						}
						int ins;
						using (EvbeLio.ED.BD.EvalEmpleadoEvidencia objenu = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(Motor))
						{
							// Evaluation and employee come from the text boxes, while sequence and
							// commitment come from the query string. The decimal and date parses
							// rely on ValidaDatos having checked those boxes.
							ins = objenu.Insertar(decimal.Parse(this.txtCodEvaluacion.Text), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString()), decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString()),
							countTodos, "", this.txtEvidencia.Text, "",
							  DateTime.Parse(this.txtFechaInclusion.Text), decimal.Parse(this.txtCodAporta.Text), decimal.Parse(this.txtCodTpo.Text));
						}

						// Only a count of exactly 1 redirects to the commitment control with a
						// success message and HGA=E. Otherwise the user stays here with a failure
						// message.
						if (ins == 1)
						{
							RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion=" + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString() + "&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" + dCodigoCompromiso.ToString() + "&HGA=E&EVALUACIONMOTIVO=" + sTipoE,
								"La evidencia se creó correctamente.", "S", sModo, null);
						}
						else
						{
							Mensaje("No ha insertado Correctamente la evidencia");
						}
					}

					else if (Page.Request.QueryString["sModo"].ToString() == "U")
					{
						dCodEvaluacion = decimal.Parse(Page.Request.QueryString["sCodEvaluacion"].ToString());
						dCodEmpleado = decimal.Parse(Page.Request.QueryString["sCodEmpleado"].ToString());
						dSecuencia = decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString());
						dCodigoCompromiso = decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString());
						decimal CodigoEviden;
						// The evidence code comes from the query string set by the grid's edit
						// command, so the update always targets the record that was opened.
						CodigoEviden = decimal.Parse(Page.Request.QueryString["sCodigoEvidencia"].ToString());
						int ins;
						using (EvbeLio.ED.BD.EvalEmpleadoEvidencia objenu = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(Motor))
						{
							ins = objenu.Actualizar(decimal.Parse(this.txtCodEvaluacion.Text), decimal.Parse(this.txtCodEmpleado.Text), decimal.Parse(Page.Request.QueryString["sSecuencia"].ToString()), decimal.Parse(Page.Request.QueryString["sCodigoCompromiso"].ToString()),
							CodigoEviden, "", this.txtEvidencia.Text, "",
							  DateTime.Parse(this.txtFechaInclusion.Text), decimal.Parse(this.txtCodAporta.Text), decimal.Parse(this.txtCodTpo.Text));
						}
						if (ins == 1)
						{
							RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion=" + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString() + "&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" + dCodigoCompromiso.ToString() + "&HGA=E&EVALUACIONMOTIVO=" + sTipoE,
								"La evidencia se actualizo correctamente.", "S", sModo, null);
						}
						else
						{
							Mensaje("No ha Actuailizado Correctamente la evidencia");
						}
						// Rebinds the grid for the same four keys after the update attempt.
						CargarDataGrid(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
					}
				}

				catch (ApplicationException appex){
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(appex);
                    this.lblMensajes.Text = appex.Message;
				}
				catch (Exception ex){
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.ToString();
				}
			}
		}

		/// <summary>
		/// The parameters take the place of the fields of the same names. The DefaultView is bound
		/// inside the using block, before the data object is disposed, and errors are shown in the
		/// label.
		/// </summary>
		public void CargarDataGrid(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso)
		{
			try
			{
				using (EvbeLio.ED.BD.EvalEmpleadoEvidencia tabla = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(this.Motor))
				{
					tabla.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
					
					dgEvaluacionEmpleadoCompromisoEvidencia.DataSource = tabla.GetDataSource.DefaultView;
					dgEvaluacionEmpleadoCompromisoEvidencia.DataBind();
				}
			}
			catch (ApplicationException appex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(appex);
                this.lblMensajes.Text = appex.Message;
			}
			catch (Exception ex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.ToString();
			}
		}

		/// <summary>
		/// The form is filled only when the filter returns exactly one row; zero or several rows
		/// give the "no data" message. Descriptions are looked up again from the loaded codes
		/// instead of being read from the row.
		/// </summary>
		public void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso, decimal dCodigoEvidencia)
		{
			System.Data.DataTable DT = new DataTable();
			try
			{
				EvbeLio.ED.BD.EvalEmpleadoEvidencia2Ds.EvalEmpleadoEvidenciaDataTable DTEnc;
				EvbeLio.ED.BD.EvalEmpleadoEvidencia2Ds.EvalEmpleadoEvidenciaRow DTRow;

				using (EvbeLio.ED.BD.EvalEmpleadoEvidencia objenu = new EvbeLio.ED.BD.EvalEmpleadoEvidencia(Motor))
				{
					objenu.SeleccionarFiltro(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso, dCodigoEvidencia);
					DTEnc = (EvbeLio.ED.BD.EvalEmpleadoEvidencia2Ds.EvalEmpleadoEvidenciaDataTable)objenu.GetDataSource;
				}
				if (DTEnc.Rows.Count == 1)
				{

					DTRow = (EvbeLio.ED.BD.EvalEmpleadoEvidencia2Ds.EvalEmpleadoEvidenciaRow)DTEnc.Rows[0];
					this.txtCodEvaluacion.Text = DTRow.CODEVALUACION.ToString();
					this.txtCodEmpleado.Text = DTRow.CODEMPLEADO.ToString();
					this.txtEvidencia.Text = DTRow.EVIDENCIA.ToString();
					// ToShortDateString uses the current culture, so the date is shown in the same
					// format that ValidaFechaInclusion and DateTime.Parse later read back.
					this.txtFechaInclusion.Text = DTRow.FECHAINCLUSION.ToShortDateString();
					this.txtCodAporta.Text = DTRow.CODEVIDENCIAAPORTA.ToString();
					this.txtCodTpo.Text = DTRow.CODEVIDENCIATIPO.ToString();
					this.txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
					this.txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(this.txtCodEvaluacion.Text);
					this.txtAporta.Text = bsDescripcionEvaluacionEviAporta.Valor(this.txtCodAporta.Text);
					this.txtTipo.Text = bsDescripcionEvaluacionEviTipo.Valor(this.txtCodTpo.Text);
				}
				else
				{
					Mensaje("No se encontraron datos de la evidencia");
				}
			}
			catch (ApplicationException appex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(appex);
                this.lblMensajes.Text = appex.Message;
			}
			catch (Exception ex){
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.ToString();
			}
		}

		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, each setting its own message.
		/// The order is: employee code, evaluation code, evidence text present and at most 254
		/// characters, inclusion date, aporta code with a resolved description, type code, and
		/// finally a database check of the date against the evaluation. Only full success clears
		/// the message and returns true.
		/// </summary>
		public bool ValidaDatos()
		{
			if ((this.txtCodEmpleado.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEmpleado.Text)))
			{
				if ((this.txtCodEvaluacion.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodEvaluacion.Text)))
				{
					if (this.txtEvidencia.Text != "")
					{
						if (this.txtEvidencia.Text.Length < 255)
						{
							if (ValidaFechaInclusion())
							{
								if (((this.txtCodAporta.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodAporta.Text))) && (this.txtAporta.Text != ""))
								{
									if (((this.txtCodTpo.Text != "") && (EVROLIN.HG.Comun.Validar.EsNumero(this.txtCodTpo.Text))) && (this.txtCodTpo.Text != ""))
                                    {
                                        // The date goes to the database check as the raw text box
                                        // value, not as a parsed DateTime.
                                        bool bte = false;
                                        using (EvbeLio.ED.BD.EvaluacionBD objenu = new EvbeLio.ED.BD.EvaluacionBD(Motor))
                                        {
                                            bte = objenu.ValidaFechaBetweenEvaluacion(decimal.Parse(this.txtCodEvaluacion.Text), this.txtFechaInclusion.Text);
                                        }

                                        if (bte)
                                        {
                                            Mensaje("");
                                            return true;
                                        }
                                        else
                                        {
                                            Mensaje("La fecha de inclusión de la evidencia no se encuentra dentro de la fecha inicial y de cierre de la evaluación.");
                                            return false;
                                        }
                                    }
									else
									{
										Mensaje("Verifique el código y descripción del campo Aporta");
										return false;
									}
								}
								else
								{
									Mensaje("Verifique el código y descripción del campo Aporta");
									return false;
								}
							}
							else
							{
								Mensaje("Verifique la fecha de inclusión");
								return false;
							}
						}
						else
						{
							Mensaje("El texto ingresado en el campo Evidencia es mayor a 50 caracteres");
							return false;
						}
					}
					else
					{
						Mensaje("El campo Evidencia es requerido");
						return false;
					}
				}
				else
				{
					Mensaje("Código de evaluación inválido");
					return false;
				}
			}
			else
			{
				Mensaje("Código de empleado inválido");
				return false;
			}
		}
		/// <summary>
		/// Passing an empty string clears the message label.
		/// </summary>
		public void Mensaje(string mensaje)
		{
			this.lblMensajes.Text = mensaje;
		}

		/// <summary>
		/// Overrides the base control's setup hook and forwards fixed flags to the base navigation
		/// and button configuration.
		/// </summary>
		public override void Configuracion()
		{
			ConfigurarNavegacion(true, true, null, true, null);
			ConfigurarBotones(false, true, false, true);
		}

		/// <summary>
		/// Left empty, so a delete requested through the base control does nothing. Deletes happen
		/// only through the grid's delete command.
		/// </summary>
		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
		}
	}
}
