/*
 * Lists the grade records of one employee, optionally narrowed by evaluation and by grade type,
 * and lets the user delete a row, open it for editing or start a new record. Init builds the Motor
 * from the session certificate together with an employee-name lookup, and every later handler uses
 * both. Typing an employee code fills the name and reloads that employee's evaluations. Buscar
 * validates the code and binds the grid from its first page. Grid commands read the three key
 * cells of the clicked row, then either delete it and rebind or redirect to the edit control with
 * those keys.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
	public class CalificacionEvaluacionFltUC : UserControl
	{
		protected Button btnCodEmpleado;
		protected TextBox txtEmpleado;
		protected DropDownList ddlCodCalificacionEvalTipo;
		protected DropDownList ddlCodEvaluacion;
		protected Button btnBuscar;
		protected LinkButton lkbNuevo;
		protected Label lblMensajes;
		protected DataGrid dgCalificacionEvaluacionFlt;
		protected TextBox txtCodEmpleado;
		/// <summary>
		/// Set in the Init handler, which runs before Load and before any postback event handler,
		/// so those handlers can rely on it being present.
		/// </summary>
		private Motor Motor;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		private void Page_Load(object sender, EventArgs e)
		{
			// Registered on every request, postbacks included; the keys "Buscar" and
			// "ConfirmarEliminar" keep each script from being emitted twice.
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			// The grade-type list is bound only on the first request, so a postback does not
			// rebind it and reset the user's selection.
			if (!Page.IsPostBack)
			{
				// The flag passed here is true, whereas the edit control passes false for the same
				// list.
				var lsSel = new CalificacionEvaluacionTipoLsSel(Motor, true);
				lsSel.CargarDatos();
				ddlCodCalificacionEvalTipo.DataSource = lsSel.DataSource;
				ddlCodCalificacionEvalTipo.DataTextField = lsSel.DataTextField;
				ddlCodCalificacionEvalTipo.DataValueField = lsSel.DataValueField;
				ddlCodCalificacionEvalTipo.DataBind();
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			// InitializeComponent must run before base.OnInit so the Init handler is subscribed
			// before Init is raised; otherwise Motor would never be created.
			base.OnInit (e);
		}

		private void InitializeComponent ()
		{
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
			this.dgCalificacionEvaluacionFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacionFlt_EditCommand);
			this.dgCalificacionEvaluacionFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacionFlt_DeleteCommand);
			this.dgCalificacionEvaluacionFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCalificacionEvaluacionFlt_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.CalificacionEvaluacionFltUC_Init);
		}

		private void btnBuscar_Click (object sender, EventArgs e)
		{
			string sMensaje = "";
			// An empty name box means the earlier TextChanged lookup failed or never ran, so the
			// grid is bound only for a numeric code with a known name.
			if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
				sMensaje = "El Empleado no esta registrado";
			if (sMensaje == "")
			{
				// Returns to page 0 so a new result set that is shorter than the old one is not
				// shown from a page past its end.
				this.dgCalificacionEvaluacionFlt.CurrentPageIndex = 0;
				this.CargarDataGrid();
			}
			else
			{
				this.lblMensajes.Text = sMensaje;
			}
		}

		private void CargarDataGrid ()
		{
			var calificacionEvaluacionBD = new CalificacionEvaluacionBD(this.Motor);
			calificacionEvaluacionBD.CargarFiltro(decimal.Parse(this.txtCodEmpleado.Text), (
			   this.ddlCodEvaluacion.SelectedItem.Text == "(todo)") ? 0m : decimal.Parse(this.ddlCodEvaluacion.SelectedItem.Value)
			   , this.ddlCodCalificacionEvalTipo.SelectedItem.Text == "(todo)" ? 0m : decimal.Parse(this.ddlCodCalificacionEvalTipo.SelectedItem.Value)
				);
			this.dgCalificacionEvaluacionFlt.DataSource = calificacionEvaluacionBD.DataSourceFiltro;
			this.dgCalificacionEvaluacionFlt.DataBind();
		}

		private void lkbNuevo_Click (object sender, EventArgs e)
		{
			// Stores a Navegar entry in Session before redirecting, so the edit control opens in
			// insert mode (Modo=I).
			this.Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo, "Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionUC&Modo=I");
			Response.Redirect("Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionUC&Modo=I");
			
		}

		private void txtCodEmpleado_TextChanged (object sender, EventArgs e)
		{
			string sMensaje = "";
			if (!Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			else
			{
				// Valor returns null for an unknown code; the name box is then cleared so Buscar
				// rejects the code.
				string valor = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
				if (valor == null)
				{
					sMensaje = "El Empleado no esta registrado";
					this.txtEmpleado.Text = "";
				}
				else
				{
					this.txtEmpleado.Text = valor;
					var lsSel = new EvaluacionEmpleadoLsSel(this.Motor, true);
					// The condition is built from the raw text, but this line is reached only
					// after EsNumero has accepted it.
					lsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text;
					lsSel.CargarDatos();
					this.ddlCodEvaluacion.DataSource = lsSel.DataSource;
					this.ddlCodEvaluacion.DataTextField = lsSel.DataTextField;
					this.ddlCodEvaluacion.DataValueField = lsSel.DataValueField;
					this.ddlCodEvaluacion.DataBind();
				}
			}
			// Always overwritten, so a successful lookup clears any earlier message.
			this.lblMensajes.Text = sMensaje;
		}

		private void dgCalificacionEvaluacionFlt_DeleteCommand (object source, DataGridCommandEventArgs e)
		{
			var calificacionEvaluacionBD = new CalificacionEvaluacionBD(this.Motor);
			// Cells 2, 3 and 4 hold the employee, evaluation and grade codes, the same order the
			// edit command passes on; changing the grid columns breaks both commands.
			string s = e.Item.Cells[2].Text;
			string s2 = e.Item.Cells[3].Text;
			string s3 = e.Item.Cells[4].Text;
			try
			{
				// If Borrar throws, its message is shown and the grid is not rebound.
				calificacionEvaluacionBD.Borrar(decimal.Parse(s), decimal.Parse(s2), decimal.Parse(s3));
				this.CargarDataGrid();
			}
			catch (Exception ex) {
				this.lblMensajes.Text = ex.Message;
			}
		}

		private void dgCalificacionEvaluacionFlt_EditCommand (object source, DataGridCommandEventArgs e)
		{
			string s = e.Item.Cells[2].Text;
			string s2 = e.Item.Cells[3].Text;
			string s3 = e.Item.Cells[4].Text;
			// The stored Navegar entry points back to this filter control, while the redirect
			// opens the edit control in update mode with the row's three keys.
			this.Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo, "Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionFltUC");
			Response.Redirect("Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionUC&Modo=U&CodEmpleado=" + s + " &CodEvaluacion=" + s2 + " &CodCalificacion=" + s3);
		}

		private void CalificacionEvaluacionFltUC_Init (object sender, EventArgs e)
		{
			this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
			this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
		}

		private void dgCalificacionEvaluacionFlt_ItemDataBound (object sender, DataGridItemEventArgs e)
		{
			ListItemType itemType = e.Item.ItemType;
			// Only data rows carry the cmdEliminar button; header, footer and pager rows are
			// skipped.
			bool flag = itemType == ListItemType.Item || itemType == ListItemType.AlternatingItem;
			if (flag)
			{
				var linkButton = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
				linkButton.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
			}
		}

		private void btnCodEmpleado_Click (object sender, EventArgs e)
		{
			decimal dCodEmpleado;
			// A code that does not parse leaves the evaluation list as it is and shows no message.
			// Parsing uses the invariant culture, so "12.5" is read as twelve and a half.
			if (!decimal.TryParse(this.txtCodEmpleado.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out dCodEmpleado))
				return;
			var lsSel = new EvaluacionEmpleadoLsSel(this.Motor, true);
			// Formatting with the invariant culture puts a "." separator in the condition whatever
			// the server culture is.
			lsSel.Condicion = "CodEmpleado=" + dCodEmpleado.ToString(CultureInfo.InvariantCulture);
			lsSel.CargarDatos();
			this.ddlCodEvaluacion.DataSource = lsSel.DataSource;
			this.ddlCodEvaluacion.DataTextField = lsSel.DataTextField;
			this.ddlCodEvaluacion.DataValueField = lsSel.DataValueField;
			this.ddlCodEvaluacion.DataBind();
		}
	}
}
