/*
 * Form for inserting or updating one grade record. The mode comes from the "Modo" request
 * parameter: "I" inserts and "U" updates. Init creates the Motor and the employee-name lookup.
 * Load reads the mode on every request, wires the employee and evaluator search buttons, and on
 * the first request fills the grade types and, in update mode, loads the record from the three key
 * parameters. An employee code change reloads that employee's evaluations, and an evaluator code
 * change fills the evaluator's name. Aceptar validates the form, then inserts under a new sequence
 * value or updates the record, and redirects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD;

namespace EvbeLio.ED.Web
{
	public class CalificacionEvaluacionUC : UserControl
	{
		/// <summary>
		/// Read again in Load on every request, because the Click handler that uses it runs after
		/// Load on a postback.
		/// </summary>
		private string sModo;
		protected DropDownList ddlCodEvaluacion;
		private Motor Motor;
		protected Button btnCodEmpleado;
		protected TextBox txtCodEmpleado;
		protected TextBox txtEmpleado;
		protected TextBox txtFecha;
		protected TextBox txtCodCalificacion;
		protected DropDownList ddlCodCalificacionEvalTipo;
		protected TextBox txtEvaluador;
		protected Button btnCodEvaluador;
		protected TextBox txtCodEvaluador;
		protected TextBox txtDiasCalificados;
		protected TextBox txtObs;
		protected TextBox txtCalificacionObjetivos;
		protected TextBox txtCalificacionIndicadores;
		protected Button btnAceptar;
		protected Label lblMensajes;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		private void Page_Load(object sender, EventArgs e)
		{
			// Request.Params searches the query string, form fields, cookies and server variables,
			// so the mode set in the redirect URL is found here.
			this.sModo = this.Page.Request.Params["Modo"];
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			this.btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
			this.btnCodEvaluador.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", this.txtCodEvaluador.ClientID, this.txtEvaluador.ClientID));
			if (!this.Page.IsPostBack)
			{
				// The flag is false here, whereas the filter control passes true for the same
				// list.
				var lsSel = new CalificacionEvaluacionTipoLsSel(this.Motor, false);
				lsSel.CargarDatos();
				this.ddlCodCalificacionEvalTipo.DataSource = lsSel.DataSource;
				this.ddlCodCalificacionEvalTipo.DataTextField = lsSel.DataTextField;
				this.ddlCodCalificacionEvalTipo.DataValueField = lsSel.DataValueField;
				this.ddlCodCalificacionEvalTipo.DataBind();
				if (this.sModo == "U")
				{
					// In update mode the record is loaded only on the first request; on later
					// postbacks the form keeps the values the user edited.
					this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodCalificacion"]));
				}
			}
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit (e);
		}

		private void InitializeComponent ()
		{
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodEvaluador.TextChanged += new System.EventHandler(this.txtCodEvaluador_TextChanged);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.CalificacionEvaluacionUC_Init);
		}

		private void btnAceptar_Click (object sender, EventArgs e)
		{
			string sMensaje = "";
			var calificacionEvaluacionBD = new CalificacionEvaluacionBD(this.Motor);
			// This chain stops at its first failing check. The evaluator check below is a separate
			// if, so an evaluator error replaces any employee, evaluation or date message, and
			// only one message is shown.
			if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
				sMensaje = "El Empleado no esta registrado";
			else if (this.ddlCodEvaluacion.Items.Count == 0)
				sMensaje = "Debe escoger una Evaluacion";
			else if (this.ddlCodCalificacionEvalTipo.Items.Count == 0)
				sMensaje = "Debe escoger un Tipo de Calificacion";
			else if (this.txtFecha.Text == "" || !Validar.EsFecha(this.txtFecha.Text))
				sMensaje = "La Fecha no es válida";
			if (this.txtCodEvaluador.Text == "" || !Validar.EsNumero(this.txtCodEvaluador.Text))
				sMensaje = "El Codigo del Evaluador no es válido";
			else if (this.txtCodEvaluador.Text != "" && this.txtEvaluador.Text == "")
				sMensaje = "El Evaluador no esta registrado";
			if (sMensaje == "")
			{
				decimal dSecuencia = 0m;
				try
				{
					if (this.sModo == "I")
					{
						// The value of the sequence "CalificacionEvaluacion_TED" is converted to
						// text and parsed as a decimal. It becomes the grade key of the new row;
						// in update mode that key is read from the locked txtCodCalificacion
						// instead.
						dSecuencia = decimal.Parse(this.Motor.ValorSecuencia("CalificacionEvaluacion_TED").ToString());
						
						calificacionEvaluacionBD.Insertar(
							decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), dSecuencia,
							decimal.Parse(ddlCodCalificacionEvalTipo.SelectedItem.Value), DateTime.Parse(txtFecha.Text), decimal.Parse(txtCodEvaluador.Text), txtObs.Text,
							txtCalificacionIndicadores.Text, txtCalificacionObjetivos.Text, txtDiasCalificados.Text);
						// After an insert the same control reopens in insert mode with a blank
						// form for the next record.
						Response.Redirect("Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionUC&Modo=I");
					}
					else if (this.sModo == "U")
					{
						calificacionEvaluacionBD.Actualizar(
							decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodCalificacion.Text),
							decimal.Parse(ddlCodCalificacionEvalTipo.SelectedItem.Value), DateTime.Parse(txtFecha.Text), decimal.Parse(txtCodEvaluador.Text), txtObs.Text,
							txtCalificacionIndicadores.Text, txtCalificacionObjetivos.Text, txtDiasCalificados.Text);
						// After an update the user goes back to the filter list.
						Response.Redirect("Default.aspx?IdMenu=EDEECE&IdControl=ED/CalificacionEvaluacionFltUC");
					}
					else
					{
						// Reached for any other value of Modo, including a missing one.
						this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
					}
				}
				catch (Exception ex) {
					this.lblMensajes.Text = ex.Message;
				}
			}
			else
			{
				this.lblMensajes.Text = sMensaje;
			}
		}

		/// <summary>
		/// Fills the form only when exactly one row matches the three keys; zero or several rows
		/// show the row count instead.
		/// </summary>
		private void CargarDatos (decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodCalificacion)
		{
			var calificacionEvaluacionBD = new CalificacionEvaluacionBD(this.Motor);
			try
			{
				calificacionEvaluacionBD.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodCalificacion);
				var calificacionEvaluacion_TEDDataTable = (CalificacionEvaluacionDs.CalificacionEvaluacion_TEDDataTable)calificacionEvaluacionBD.DataSource;
				if (calificacionEvaluacion_TEDDataTable.Rows.Count == 1)
				{
					var calificacionEvaluacion_TEDRow = (CalificacionEvaluacionDs.CalificacionEvaluacion_TEDRow)calificacionEvaluacion_TEDDataTable.Rows[0];
					this.txtCodEmpleado.Text = dCodEmpleado.ToString();
					// The evaluation list must be bound for this employee before the next line
					// looks up the evaluation value in it; in the other order FindByValue finds no
					// item and no evaluation is selected.
					this.CargaEvaluaciones();
					this.txtEmpleado.Text = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
					this.ddlCodEvaluacion.SelectedIndex = this.ddlCodEvaluacion.Items.IndexOf(this.ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
					this.txtCodCalificacion.Text = dCodCalificacion.ToString();
					this.ddlCodCalificacionEvalTipo.SelectedIndex = this.ddlCodCalificacionEvalTipo.Items.IndexOf(this.ddlCodCalificacionEvalTipo.Items.FindByValue(calificacionEvaluacion_TEDRow.CodCalificacionEvalTipo.ToString()));
					// ToShortDateString formats with the thread's current culture, the same
					// culture DateTime.Parse uses when the form is saved.
					this.txtFecha.Text = calificacionEvaluacion_TEDRow.Fecha.ToShortDateString();
					this.txtCodEvaluador.Text = calificacionEvaluacion_TEDRow.CodEvaluador.ToString();
					this.txtEvaluador.Text = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEvaluador.Text);
					// Obs is the only column tested for null here; when it is null the box keeps
					// its markup default.
					if (!calificacionEvaluacion_TEDRow.IsObsNull())
						this.txtObs.Text = calificacionEvaluacion_TEDRow.Obs;
					this.txtDiasCalificados.Text = calificacionEvaluacion_TEDRow.DiasCalificados.ToString();
					this.txtCalificacionIndicadores.Text = calificacionEvaluacion_TEDRow.CalificacionIndicadores.ToString();
					this.txtCalificacionObjetivos.Text = calificacionEvaluacion_TEDRow.CalificacionObjetivos.ToString();
					// The three key fields are locked so an update cannot change which record it
					// writes; Actualizar reads the keys back from them.
					this.txtCodEmpleado.ReadOnly = true;
					this.ddlCodEvaluacion.Enabled = false;
					this.txtCodCalificacion.ReadOnly = true;
				}
				else {
					this.lblMensajes.Text = "No se puede editar. Registros leidos=" + calificacionEvaluacion_TEDDataTable.Rows.Count.ToString();
				}
			}
			catch (Exception ex) {
				this.lblMensajes.Text = ex.Message;
			}
		}

		private void txtCodEmpleado_TextChanged (object sender, EventArgs e)
		{
			this.CargaEvaluaciones();
		}

		/// <summary>
		/// Shared by the employee TextChanged handler and CargarDatos. It always sets lblMensajes,
		/// so a successful load clears any older message.
		/// </summary>
		private void CargaEvaluaciones ()
		{
			string sMensaje = "";
			if (!Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			else
			{
				string valor = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
				if (valor == null)
				{
					sMensaje = "El Empleado no esta registrado";
					this.txtEmpleado.Text = "";
				}
				else
				{
					this.txtEmpleado.Text = valor;
					// Unlike the filter control, which passes true, this binds the list with the
					// flag set to false.
					var lsSel = new EvaluacionEmpleadoLsSel(this.Motor, false);
					lsSel.Condicion = "CodEmpleado=" + this.txtCodEmpleado.Text;
					lsSel.CargarDatos();
					this.ddlCodEvaluacion.DataSource = lsSel.DataSource;
					this.ddlCodEvaluacion.DataTextField = lsSel.DataTextField;
					this.ddlCodEvaluacion.DataValueField = lsSel.DataValueField;
					this.ddlCodEvaluacion.DataBind();
				}
			}
			this.lblMensajes.Text = sMensaje;
		}

		/// <summary>
		/// Only fills the evaluator's name; the evaluation list depends on the employee alone, not
		/// on the evaluator.
		/// </summary>
		private void txtCodEvaluador_TextChanged (object sender, EventArgs e)
		{
			string sMensaje = "";
			if (!Validar.EsNumero(this.txtCodEvaluador.Text))
				sMensaje = "El Codigo del Evaluador no es válido";
			else
			{
				string valor = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEvaluador.Text);
				if (valor == null)
				{
					sMensaje = "El Evaluador no esta registrado";
					this.txtEvaluador.Text = "";
				}
				else {
					this.txtEvaluador.Text = valor;
				}
			}
			this.lblMensajes.Text = sMensaje;
		}

		private void CalificacionEvaluacionUC_Init (object sender, EventArgs e)
		{
			this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
			this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
		}
	}
}
