/*
 * Inserts, edits and deletes one medical consultation. The Init handler builds a Motor from the
 * session's "Certificado" and an employee-name lookup. On every postback, Page_Load checks the
 * anti-forgery token and reads the mode ("I" insert, "U" update) from the request. On the first
 * request it fills the dropdowns and, in update mode, loads the record through CargarDatos. The
 * code boxes' TextChanged handlers fill in employee names, and btnAceptar_Click needs those names
 * to be present. The remit checkbox controls the list of the same employee's earlier
 * consultations, which are loaded on demand.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EvbeLio.SS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using static EvbeLio.SS.BD.ConsultaMedicaDs;

namespace EvbeLio.SS.Web
{
    public class ConsultaMedicaUC : IUserControl
    {
        private string sModo;
        private Motor Motor;

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleadoAutoriza;
        protected Button btnCodEmpleadoAutoriza;
        protected TextBox txtFecha;
        protected CheckBox chkRemitido;
        protected DropDownList ddlCodConsultaMedicaRemite;
        protected DropDownList ddlCodConsultaTipo;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodConsultaMotivo;
        protected TextBox txtEmpleadoAutoriza;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected TextBox txtCodConsultaMedica;
        protected Label lblMensajes;
        protected DropDownList ddlCodAreaMedica;

        protected TextBox txtImpresionDiagnostica;
        protected TextBox txtRegistroMedico;
        protected HiddenField hdCodConsultaMedica;

        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        /// <summary>
        /// Uses Motor and the lookup, which ConsultaMedicaUC_Init set during Init.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Chequea el anti-CSRF token
            try
            {
                // Valida los tokens de anti falsificación
                if (IsPostBack)
                {
                    // Only postbacks are checked, since the first GET has no submitted token to
                    // compare.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set before the rethrow, and the rethrow ends the request.
                throw;
            }

            // Read on every request, including postbacks, because Load runs before the click
            // events and btnAceptar_Click branches on sModo.
            sModo = this.Page.Request.Params["Modo"];

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            btnCodEmpleado.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            btnCodEmpleadoAutoriza.Attributes.Add("onclick", BuscarSSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleadoAutoriza.ClientID, txtEmpleadoAutoriza.ClientID));

            if (!this.Page.IsPostBack)
            {
                if (!this.Page.IsPostBack)
                {
                    // The false flag differs from the filter control, which passes true for the
                    // same loaders. The editor then treats an empty list as "nothing to select" in
                    // btnAceptar_Click.
                    AreaMedicaLsSel oAreaMedicaLsSel = new AreaMedicaLsSel(Motor, false);
                    oAreaMedicaLsSel.CargarDatos();
                    ddlCodAreaMedica.DataSource = oAreaMedicaLsSel.DataSource;
                    ddlCodAreaMedica.DataTextField = oAreaMedicaLsSel.DataTextField;
                    ddlCodAreaMedica.DataValueField = oAreaMedicaLsSel.DataValueField;
                    ddlCodAreaMedica.DataBind();

                    ConsultaTipoLsSel oConsultaTipoLsSel = new ConsultaTipoLsSel(Motor, false);
                    oConsultaTipoLsSel.CargarDatos();
                    ddlCodConsultaTipo.DataSource = oConsultaTipoLsSel.DataSource;
                    ddlCodConsultaTipo.DataTextField = oConsultaTipoLsSel.DataTextField;
                    ddlCodConsultaTipo.DataValueField = oConsultaTipoLsSel.DataValueField;
                    ddlCodConsultaTipo.DataBind();

                    ConsultaMotivoLsSel oConsultaMotivoLsSel = new ConsultaMotivoLsSel(Motor, false);
                    oConsultaMotivoLsSel.CargarDatos();
                    ddlCodConsultaMotivo.DataSource = oConsultaMotivoLsSel.DataSource;
                    ddlCodConsultaMotivo.DataTextField = oConsultaMotivoLsSel.DataTextField;
                    ddlCodConsultaMotivo.DataValueField = oConsultaMotivoLsSel.DataValueField;
                    ddlCodConsultaMotivo.DataBind();
                }

                // In update mode the key from the query string is kept in the hidden field, so
                // Eliminar can still use it on later postbacks. A missing or non-numeric key fails
                // in decimal.Parse here, outside any try.
                if (sModo == "U")
                {
                    hdCodConsultaMedica.Value = this.Page.Request.Params["CODCONSULTAMEDICA"];
                    CargarDatos(decimal.Parse(hdCodConsultaMedica.Value));
                }
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: esta llamada al método es requerida por el Diseñador de Web Forms.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodEmpleadoAutoriza.TextChanged += new EventHandler(this.txtCodEmpleadoAutoriza_TextChanged);
            this.chkRemitido.CheckedChanged += new EventHandler(this.chkRemitido_CheckedChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.ConsultaMedicaUC_Init);
        }
        #endregion

        /// <summary>
        /// Fills the form from the record whose key is dConsecutivo. The record is used only when
        /// exactly one row comes back, and any other count is reported with that count. Dropdown
        /// selections are matched by value, so they depend on the lists that Page_Load bound first.
        /// </summary>
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {

                using (var oConsultaMedicaBD = new ConsultaMedicaBD(Motor))  // Using
                {
                    oConsultaMedicaBD.Seleccionar(dConsecutivo);

                    var dtConsultaMedica = (ConsultaMedica_TSSDataTable)oConsultaMedicaBD.DataSource;

                    if (dtConsultaMedica.Rows.Count == 1)
                    {
                        var oConsultaMedicaRow = (ConsultaMedica_TSSRow)dtConsultaMedica.Rows[0];

                        txtCodConsultaMedica.Text = dConsecutivo.ToString();
                        ddlCodAreaMedica.SelectedIndex = ddlCodAreaMedica.Items.IndexOf(ddlCodAreaMedica.Items.FindByValue(oConsultaMedicaRow.CodAreaMedica.ToString()));
                        ddlCodConsultaTipo.SelectedIndex = ddlCodConsultaTipo.Items.IndexOf(ddlCodConsultaTipo.Items.FindByValue(oConsultaMedicaRow.CodConsultaTipo.ToString()));
                        txtCodEmpleado.Text = oConsultaMedicaRow.CodEmpleado.ToString();
                        // The stored codes are turned back into names with the same lookup as the
                        // TextChanged handlers. That keeps the name boxes non-empty, which
                        // btnAceptar_Click requires.
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtFecha.Text = oConsultaMedicaRow.Fecha.ToShortDateString();

                        if(!oConsultaMedicaRow.IsRegistroMedicoNull())txtRegistroMedico.Text = oConsultaMedicaRow.RegistroMedico.ToString();
                        if (!oConsultaMedicaRow.IsImpresionDiagnosticaNull()) txtImpresionDiagnostica.Text = oConsultaMedicaRow.ImpresionDiagnostica.ToString();

                        ddlCodConsultaMotivo.SelectedIndex = ddlCodConsultaMotivo.Items.IndexOf(ddlCodConsultaMotivo.Items.FindByValue(oConsultaMedicaRow.CodConsultaMotivo.ToString()));
                        txtCodEmpleadoAutoriza.Text = oConsultaMedicaRow.CodEmpleadoAutoriza.ToString();
                        txtEmpleadoAutoriza.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoAutoriza.Text);
                        // Remitido is stored as "S" or "N", and only "S" checks the box.
                        if (oConsultaMedicaRow.Remitido == "S") chkRemitido.Checked = true; else chkRemitido.Checked = false;

                        if (!oConsultaMedicaRow.IsCodConsultaMedicaRemiteNull())
                        {
                            // The remit list is bound only if it is still empty, which avoids
                            // rebinding it if chkRemitido_CheckedChanged already loaded it. It is
                            // enabled only when the record is marked as remitted.
                            if (ddlCodConsultaMedicaRemite.Items.Count <= 0)
                            {
                                if (chkRemitido.Checked) ddlCodConsultaMedicaRemite.Enabled = true;

                                ConsultaMedicaLsSel oConsultaMedicaLsSel = new ConsultaMedicaLsSel(Motor, true);
                                // Parsing and printing the code again gives a plain number in the
                                // condition. For example, "0123" becomes "CodEmpleado=123".
                                oConsultaMedicaLsSel.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
                                oConsultaMedicaLsSel.CargarDatos();
                                ddlCodConsultaMedicaRemite.DataSource = oConsultaMedicaLsSel.DataSource;
                                ddlCodConsultaMedicaRemite.DataTextField = oConsultaMedicaLsSel.DataTextField;
                                ddlCodConsultaMedicaRemite.DataValueField = oConsultaMedicaLsSel.DataValueField;
                                ddlCodConsultaMedicaRemite.DataBind();
                            }

                            // The stored source consultation is selected by value from that
                            // employee's list.
                            ddlCodConsultaMedicaRemite.SelectedIndex = ddlCodConsultaMedicaRemite.Items.IndexOf(ddlCodConsultaMedicaRemite.Items.FindByValue(oConsultaMedicaRow.CodConsultaMedicaRemite.ToString()));
                        }

                        if (!oConsultaMedicaRow.IsObsNull()) txtObs.Text = oConsultaMedicaRow.Obs.ToString() ?? "";

                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtConsultaMedica.Rows.Count.ToString();
                    }
                }  // Using
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void ConsultaMedicaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Checks the fields in a fixed else-if order, so only the first failure is shown. It then
        /// inserts or updates according to sModo and redirects on success. Optional fields that are
        /// left empty are sent as DBNull.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensajeError = "";
            object oCodConsultaMedicaRemite = DBNull.Value;
            object oObs = DBNull.Value;
            object oRegistroMedico = DBNull.Value;
            object oImpresionDiagnostica = DBNull.Value;

            if (ddlCodAreaMedica.Items.Count == 0) sMensajeError = "Debe seleccionar un área médica";
            else if (ddlCodConsultaTipo.Items.Count == 0) sMensajeError = "Debe seleccionar un tipo de consulta";
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajeError = "El Código del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "") sMensajeError = "El Empleado no esta registrado";
            else if (!Validar.EsFecha(txtFecha.Text)) sMensajeError = "La Fecha no es válida";
            else if (ddlCodConsultaMotivo.Items.Count == 0) sMensajeError = "Debe seleccionar un motivo de consulta"; 
            else if (txtCodEmpleadoAutoriza.Text == "" || !Validar.EsNumero(txtCodEmpleadoAutoriza.Text)) sMensajeError = "El Código del Empleado que autoriza no es válido";
            else if (txtCodEmpleadoAutoriza.Text != "" && txtEmpleadoAutoriza.Text == "") sMensajeError = "El Empleado que autoriza no esta registrado";
            else if (txtImpresionDiagnostica.Text.Length > 500) sMensajeError = "La longitud del texto en impresión diagnóstica es demasiado grande";
            else if (chkRemitido.Checked && (ddlCodConsultaMedicaRemite.Items.Count == 0 || ddlCodConsultaMedicaRemite.SelectedItem.Text == "(ninguno)"))
            {
                sMensajeError = "Debe escoger una consulta médica de la cual se remite el Empleado";
            }
            else if (txtObs.Text.Length > 500) sMensajeError = "La longitud del texto en observaciones es demasiado grande";

            if (sMensajeError == "")
            {
                var dCodConsultaMedica = (decimal)0;
                try
                {
                    using (var oConsultaMedicaBD = new ConsultaMedicaBD(Motor))  // Using
                    {
                        // When the box is unchecked, the remit value stays DBNull even if the
                        // dropdown still has a selection.
                        if (chkRemitido.Checked) oCodConsultaMedicaRemite = ddlCodConsultaMedicaRemite.SelectedItem.Value;
                        if (txtObs.Text != "") oObs = txtObs.Text;
                        if (txtRegistroMedico.Text != "") oRegistroMedico = txtRegistroMedico.Text;
                        if (txtImpresionDiagnostica.Text != "") oImpresionDiagnostica = txtImpresionDiagnostica.Text;

                        if (sModo == "I")
                        {
                            // The new key comes from the sequence "ConsultaMedica_TSS" through
                            // Motor, before the insert that uses it.
                            dCodConsultaMedica = decimal.Parse(Motor.ValorSecuencia("ConsultaMedica_TSS").ToString());
                            oConsultaMedicaBD.Insertar(dCodConsultaMedica, decimal.Parse(ddlCodAreaMedica.SelectedItem.Value), decimal.Parse(ddlCodConsultaTipo.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFecha.Text), decimal.Parse(ddlCodConsultaMotivo.SelectedItem.Value), decimal.Parse(txtCodEmpleadoAutoriza.Text), (chkRemitido.Checked ? "S" : "N"), oRegistroMedico, oCodConsultaMedicaRemite, oImpresionDiagnostica, oObs);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }  // if (sModo
                        else if (sModo == "U")
                        {
                            // In update mode the key is taken from txtCodConsultaMedica, which
                            // CargarDatos filled, and not from the hidden field.
                            dCodConsultaMedica = decimal.Parse(txtCodConsultaMedica.Text);
                            oConsultaMedicaBD.Actualizar(dCodConsultaMedica, decimal.Parse(ddlCodAreaMedica.SelectedItem.Value), decimal.Parse(ddlCodConsultaTipo.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), Fecha.ParseFecha(txtFecha.Text), decimal.Parse(ddlCodConsultaMotivo.SelectedItem.Value), decimal.Parse(txtCodEmpleadoAutoriza.Text), (chkRemitido.Checked ? "S" : "N"), oRegistroMedico, oCodConsultaMedicaRemite, oImpresionDiagnostica, oObs);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                    }  // Using
                }
                catch (Exception ex)
                {
                    // Any failure in parsing, taking the sequence value or writing is logged and
                    // shown, and there is no redirect.
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }  // if (sMensajeError==
            else
            {
                lblMensajes.Text = sMensajeError;
            }
        }

        /// <summary>
        /// Unlike the filter control, an empty code here counts as invalid, because the
        /// consultation needs an employee.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string sEmpleado = "";
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            // The name box is cleared before the result is applied, so a failed lookup always
            // leaves it blank and blocks btnAceptar_Click.
            txtEmpleado.Text = "";

            string sMensajeError = "";
            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajeError = "El Código del Empleado no es válido";

            if (sMensajeError == "")
            {
                if (txtCodEmpleado.Text != "")
                {
                    if (sEmpleado == "") sMensajeError = "El Empleado no existe";
                    else txtEmpleado.Text = sEmpleado;
                }
            }

            lblMensajes.Text = sMensajeError;

        }  // txtCodEmpleado_TextChanged

        /// <summary>
        /// Works like txtCodEmpleado_TextChanged, but for the authorizing employee and its own name
        /// box.
        /// </summary>
        private void txtCodEmpleadoAutoriza_TextChanged(object sender, EventArgs e)
		{
			string sEmpleado = "";
			if(txtCodEmpleadoAutoriza.Text != "" && Validar.EsNumero(txtCodEmpleadoAutoriza.Text)) sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoAutoriza.Text);
				
			lblMensajes.Text = "";
			txtEmpleadoAutoriza.Text = "";

			string sMensajeError="";
			// An empty or non-numeric code gives the error, and the lookup above was skipped for
			// it.
			if(txtCodEmpleadoAutoriza.Text == "" || !Validar.EsNumero(txtCodEmpleadoAutoriza.Text)) sMensajeError="El Código del Empleado no es válido";

			if(sMensajeError=="")
			{
				if (txtCodEmpleadoAutoriza.Text != "")
				{
					if(sEmpleado == "") sMensajeError="El Empleado no existe";
					else txtEmpleadoAutoriza.Text = sEmpleado;
				}
			}

			lblMensajes.Text = sMensajeError;

		}  // txtCodEmpleadoAutoriza_TextChanged

		/// <summary>
		/// Checking the box loads the current employee's consultations into the remit list, but
		/// only if the employee code is numeric. Otherwise the list stays as it was.
		/// </summary>
		private void chkRemitido_CheckedChanged(object sender, EventArgs e)
		{
            if (chkRemitido.Checked)
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    ddlCodConsultaMedicaRemite.Enabled = true;

                    ConsultaMedicaLsSel oConsultaMedicaLsSel = new ConsultaMedicaLsSel(Motor, true);
                    oConsultaMedicaLsSel.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
                    oConsultaMedicaLsSel.CargarDatos();
                    ddlCodConsultaMedicaRemite.DataSource = oConsultaMedicaLsSel.DataSource;
                    ddlCodConsultaMedicaRemite.DataTextField = oConsultaMedicaLsSel.DataTextField;
                    ddlCodConsultaMedicaRemite.DataValueField = oConsultaMedicaLsSel.DataValueField;
                    ddlCodConsultaMedicaRemite.DataBind();
                }  // if
            }  // if
            else
            {
                // Unchecking disables the list and moves it back to its first item, if it has any
                // items.
                ddlCodConsultaMedicaRemite.Enabled = false;
				if (ddlCodConsultaMedicaRemite.Items.Count > 0) ddlCodConsultaMedicaRemite.SelectedIndex = 0;
            }  // if
        }  // chkRemitido_CheckedChanged

        #region Metodos IUserControl

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Deletion needs a stored key, and in update mode Page_Load sets that key. With an
                // empty hidden field, nothing happens.
                if (!hdCodConsultaMedica.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (var oConsultaMedicaBD = new ConsultaMedicaBD(Motor))  // Using
                    {
                        oConsultaMedicaBD.Borrar(decimal.Parse(hdCodConsultaMedica.Value));
                        // The redirect is called inside the using block, after Borrar has
                        // succeeded.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

    }  // Class
}  // Namespace
