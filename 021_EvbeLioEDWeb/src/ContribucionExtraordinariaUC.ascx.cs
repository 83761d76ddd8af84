/*
 * Form for inserting or updating an extraordinary-contribution record keyed by evaluation,
 * employee and sequence. The mode comes from the "Modo" request parameter. On the first request
 * Load fills the evaluation list with no condition and, in update mode, loads the record from the
 * three key parameters. Changing the employee code looks up the name and rebinds the evaluation
 * list to that employee's evaluations. Aceptar validates the form, then inserts under a new
 * sequence value or updates the record, and redirects to the URL that NavegarControl.Ejecutar
 * returns.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.ED.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web
{
	public class ContribucionExtraordinariaUC : UserControl
	{
		protected TextBox txtSecuencia;
		protected TextBox txtEvidencia;
		protected TextBox txtPuntaje;
		protected TextBox txtValorMaximo;
		protected Button btnAceptar;
		protected TextBox txtEmpleado;
		protected Button btnCodEmpleado;
		protected TextBox txtCodEmpleado;
		protected DropDownList ddlCodEvaluacion;
		protected TextBox txtContribucionExtraordinaria;
		private string sModo;
		protected Label lblMensajes;
		private Motor Motor;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		private void Page_Load(object sender, EventArgs e)
		{
			this.sModo = this.Page.Request.Params["Modo"];
			this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
			if (!this.Page.IsPostBack)
			{
				// No Condicion is set here, so on the first request the list is loaded unfiltered;
				// a later change to the employee code narrows it.
				var lsSel = new EvaluacionLsSel(this.Motor, false);
				lsSel.CargarDatos();
				this.ddlCodEvaluacion.DataSource = lsSel.DataSource;
				this.ddlCodEvaluacion.DataTextField = lsSel.DataTextField;
				this.ddlCodEvaluacion.DataValueField = lsSel.DataValueField;
				this.ddlCodEvaluacion.DataBind();
				if (this.sModo == "U")
				{
					// The key order is evaluation, employee, sequence, which is not the order the
					// grade controls use, so the parameters are passed by name into this order.
					this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]));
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
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.ContribucionExtraordinariaUC_Init);
		}

		private void ContribucionExtraordinariaUC_Init (object sender, EventArgs e)
		{
			this.Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
			this.bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(this.Motor);
		}

		/// <summary>
		/// Fills the form only when exactly one row matches; otherwise it shows how many rows were
		/// read.
		/// </summary>
		private void CargarDatos (decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia)
		{
			var contribucionExtraordinariaBD = new ContribucionExtraordinariaBD(this.Motor);
			try
			{
				contribucionExtraordinariaBD.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia);
				var contribucionExtraordinaria_TEDDataTable = (ContribucionExtraordinariaDs.ContribucionExtraordinaria_TEDDataTable)contribucionExtraordinariaBD.DataSource;
				if (contribucionExtraordinaria_TEDDataTable.Rows.Count == 1)
				{
					var contribucionExtraordinaria_TEDRow = (ContribucionExtraordinariaDs.ContribucionExtraordinaria_TEDRow)contribucionExtraordinaria_TEDDataTable.Rows[0];
					this.txtCodEmpleado.Text = dCodEmpleado.ToString();
					this.txtEmpleado.Text = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
					// The key fields are disabled once a record is loaded, so the update writes
					// back to the same record it read.
					this.txtCodEmpleado.Enabled = false;
					this.ddlCodEvaluacion.SelectedIndex = this.ddlCodEvaluacion.Items.IndexOf(this.ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
					this.ddlCodEvaluacion.Enabled = false;
					// Holds the sequence key that Actualizar parses on save.
					this.txtSecuencia.Text = dSecuencia.ToString();
					this.txtContribucionExtraordinaria.Text = contribucionExtraordinaria_TEDRow.ContribucionExtraordinaria.ToString();
					this.txtEvidencia.Text = contribucionExtraordinaria_TEDRow.Evidencia.ToString();
					this.txtValorMaximo.Text = contribucionExtraordinaria_TEDRow.ValorMaximo.ToString();
					this.txtPuntaje.Text = contribucionExtraordinaria_TEDRow.Puntaje.ToString();
				}
				else {
					this.lblMensajes.Text = "No se puede editar. Registros leidos=" + contribucionExtraordinaria_TEDDataTable.Rows.Count.ToString();
				}
			}
			catch (Exception ex) {
				this.lblMensajes.Text = ex.Message;
			}
		}

		private void btnAceptar_Click (object sender, EventArgs e)
		{
			var contribucionExtraordinariaBD = new ContribucionExtraordinariaBD(this.Motor);
			string sMensaje = "";
			// The first failing check decides the message. Evidencia is never checked, and
			// ContribucionExtraordinaria only has to be non-empty.
			if (this.ddlCodEvaluacion.Items.Count == 0)
				sMensaje = "Debe escoger una Evaluacion";
			else if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			else if (this.txtCodEmpleado.Text != "" && this.txtEmpleado.Text == "")
				sMensaje = "El Empleado no esta registrado";
			else if (this.txtContribucionExtraordinaria.Text == "")
				sMensaje = "Debe indicar la Contribucion Extraordinaria";
			else if (!Validar.EsNumero(this.txtValorMaximo.Text))
				sMensaje = "El Valor Maximo es Requerido";
			else if (!Validar.EsNumero(this.txtPuntaje.Text))
				sMensaje = "El Puntaje es Requerido";
			if (sMensaje == "")
			{
				decimal dSecuencia = 0m;
				try
				{
					if (this.sModo == "I")
					{
						// The value of the sequence "Evaluacion_TED" becomes the sequence key of
						// the new row.
						dSecuencia = decimal.Parse(this.Motor.ValorSecuencia("Evaluacion_TED").ToString());
						contribucionExtraordinariaBD.Insertar(
							decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
							decimal.Parse(txtCodEmpleado.Text),
							dSecuencia,
							txtContribucionExtraordinaria.Text,
							txtEvidencia.Text,
							decimal.Parse(txtPuntaje.Text),
							decimal.Parse(txtValorMaximo.Text)
							);
						// The target URL comes from NavegarControl.Ejecutar, given this control,
						// the name "ContribucionExtraordinaria" and the current mode.
						this.Response.Redirect(NavegarControl.Ejecutar(this, "ContribucionExtraordinaria", sModo));
					}
					else if (this.sModo == "U")
					{
						contribucionExtraordinariaBD.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
							decimal.Parse(txtCodEmpleado.Text),
							decimal.Parse(txtSecuencia.Text),
							txtContribucionExtraordinaria.Text,
							txtEvidencia.Text,
							decimal.Parse(txtPuntaje.Text),
							decimal.Parse(txtValorMaximo.Text)
							);
						this.Response.Redirect(NavegarControl.Ejecutar(this, "ContribucionExtraordinaria", sModo));
					}
					else
					{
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

		private void txtCodEmpleado_TextChanged (object sender, EventArgs e)
		{
			// The lookup runs only for a non-empty numeric code; otherwise valor stays "".
			string valor = "";
			if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
				valor = this.bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
			this.lblMensajes.Text = "";
			// The message and the name are cleared first, so a rejected code never leaves the
			// previous employee's name in place.
			this.txtEmpleado.Text = "";
			string sMensaje = "";
			if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
				sMensaje = "El Codigo del Empleado no es válido";
			if (sMensaje == "" && this.txtCodEmpleado.Text != "")
			{
				// IsNullOrEmpty treats a null from Valor and the "" left by a skipped lookup the
				// same way, and both give "El Empleado no existe".
				if (string.IsNullOrEmpty(valor))
					sMensaje = "El Empleado no existe";
				else
				{
					this.txtEmpleado.Text = valor;
					var lsSel = new EvaluacionLsSel(this.Motor, false);
					// Rebinding with this condition replaces the unfiltered list from the first
					// load with this employee's evaluations.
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
	}
}
