/*
 * Handles adding or editing one follow-up entry for an employee's evaluation: employee,
 * evaluation, sequence, date, type and observations. Page_Load builds the database engine from the
 * session certificate and reads Modo and Estado from the request. On first load it fills the form
 * from request parameters, and in mode "U" it loads the stored row and locks the key fields.
 * txtCodEmpleado_TextChanged re-resolves the employee name and reloads that employee's
 * evaluations. btnAceptar_Click checks the fields, calls ValidarDatos to test the date against the
 * evaluation's range, then inserts or updates and either clears the form or redirects back.
 */
using System;

namespace EvbeLio.EL
{
    public class EvaluacionEmpleadoSeguimientoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Taken from the request on every load: "I" inserts, "U" updates, and any other value
        /// makes btnAceptar_Click show a message instead of saving.
        /// </summary>
        private string sModo;
        /// <summary>
        /// When the request carries Estado "H", the accept button is disabled, so the form can be
        /// viewed but not saved.
        /// </summary>
        private string sEstado;

        /// <summary>
        /// Rebuilt in every Page_Load and passed to each data class used here, so event handlers
        /// depend on Page_Load having run first in the same request.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        private EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

        private decimal dCodEvaluacion;
        private decimal dCodEmpleado;
        private decimal dSecuencia; 

        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtFecha;
        protected System.Web.UI.WebControls.DropDownList ddlTipo;
        protected System.Web.UI.WebControls.TextBox txtSecuencia;
        protected System.Web.UI.WebControls.TextBox txtObservaciones;
        protected System.Web.UI.WebControls.CheckBox chkContinuarInsertando;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;   

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Created before the postback checks because event handlers such as btnAceptar_Click
            // run after Page_Load and use Motor.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);

            bsBuscarDescripcionEmpleado = new EVROLIN.HG.BD.BuscarDescripcionEmpleado(Motor);

            sModo = this.Page.Request.Params["Modo"];
            sEstado = this.Page.Request.Params["Estado"];
            if (sEstado == "H")
                btnAceptar.Enabled = false;
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            // The button's client click opens the employee search, which writes the code and name
            // into the two text boxes identified by their rendered ClientIDs.
            btnCodEmpleado.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Controls are filled from request parameters only on the first load; on postback the
            // user's edits stay in view state.
            if (!this.Page.IsPostBack)
            {
                // Parsing normalises the code, e.g. "0012" becomes "12". A missing or non-numeric
                // CodEmpleado throws here, outside any try.
                txtCodEmpleado.Text = decimal.Parse(this.Page.Request.Params["CodEmpleado"]).ToString() ?? "";
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

                // Must run after txtCodEmpleado is set, because the evaluation list is filtered by
                // the code read from that box.
                CargaEvaluacionesEmpleado();

                // If CodEvaluacion is not in the list, FindByValue returns null and IndexOf gives
                // -1, so no item is explicitly selected.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(this.Page.Request.Params["CodEvaluacion"]));

                txtSecuencia.Text = decimal.Parse(this.Page.Request.Params["Secuencia"]).ToString() ?? "";

                chkContinuarInsertando.Visible = true;

                // Update mode reloads the stored row and hides the continue checkbox, which
                // btnAceptar_Click only reads after an insert.
                if (sModo == "U")
                {
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["Secuencia"]), EVROLIN.HG.Comun.Fecha.ParseFecha(this.Page.Request.Params["Fecha"]), this.Page.Request.Params["Tipo"].ToString());
                    chkContinuarInsertando.Visible = false;
                }
            }
        }

        /// <summary>
        /// Selects by the full key, including date and type. The form is filled only when exactly
        /// one row comes back; zero or several rows show the count instead, and any exception's
        /// message goes to lblMensajes.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, DateTime dtmFecha, string sTipo)
        {
            try
            {
                using (EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD obj = new EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD(Motor))
                {
                    obj.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dtmFecha, sTipo);
                    EvbeLio.ED.BD.EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable TEDDataTable = (EvbeLio.ED.BD.EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDDataTable)obj.DataSource;

                    if (TEDDataTable.Rows.Count == 1)
                    {
                        EvbeLio.ED.BD.EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow TEDRow = (EvbeLio.ED.BD.EvalEmpleadoSeguimientoDs.EvalEmpleadoSeguimiento_TEDRow)TEDDataTable.Rows[0];

                        txtCodEmpleado.Text = dCodEmpleado.ToString() ?? "";
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false; // no se puede cambiar el codigo del empleado
                        // The list is reloaded for this employee before the saved evaluation is
                        // selected in it.
                        CargaEvaluacionesEmpleado();
                        txtSecuencia.Text = dSecuencia.ToString() ?? "";

                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        // Key fields are disabled here and below so an update keeps the key that
                        // was loaded.
                        ddlCodEvaluacion.Enabled = false;
                        txtFecha.Text = TEDRow.Fecha.ToShortDateString();
                        txtFecha.Enabled = false;
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(TEDRow.Tipo.ToString()));
                        ddlTipo.Enabled = false;
                        txtObservaciones.Text = TEDRow.Observaciones.ToString();
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leídos=" + TEDDataTable.Rows.Count.ToString();
                }
            }
            catch (Exception Ex)
            { lblMensajes.Text = Ex.Message; }
        }

        /// <summary>
        /// The name is looked up only for a non-empty numeric code. An invalid code only sets an
        /// error and leaves the evaluation list as it was; an unknown code reports that the
        /// employee does not exist; a found code shows the name and reloads the list.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sCodigo = "";
            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sCodigo = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string sMsjError = "";

            if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMsjError = "El Código del Empleado no es válido";

            if (sMsjError == "" && txtCodEmpleado.Text != "")
            {
                if (sCodigo == "")
                    sMsjError = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sCodigo;
                    CargaEvaluacionesEmpleado();
                }
            }

            lblMensajes.Text = sMsjError;
        }

        /// <summary>
        /// The checks form an else-if chain, so only the first failure is reported. For example,
        /// with all fields valid but no observations, only the observation message appears. The
        /// evaluation and type checks test whether the lists have items, not whether one is
        /// selected.
        /// </summary>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMsjError = "";

            if (ddlCodEvaluacion.Items.Count == 0)
                sMsjError = "Debe escoger una Evaluación";
            else
                if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMsjError = "El Código del Empleado no es válido";
            else
                    if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMsjError = "El Empleado no esta registrado";
            else
                        if (ddlTipo.Items.Count == 0)
                sMsjError = "Debe escoger un Tipo";
            else
                            if (txtFecha.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(txtFecha.Text))
                sMsjError = "La Fecha no es válida";
            else
                                if (txtObservaciones.Text == "")
                sMsjError = "Debe ingresar la Observación para Seguimiento.";

            if (sMsjError == "")
            {
                try
                {
                    // ValidarDatos aborts by throwing, so a date outside the evaluation range
                    // skips the database write and its message is shown by the catch below.
                    ValidarDatos();
                    // Read from the query string, not the form. A missing or non-numeric value
                    // throws, and the catch shows the message.
                    dCodEvaluacion = decimal.Parse(this.Page.Request.QueryString["CodEvaluacion"].ToString());
                    dCodEmpleado = decimal.Parse(this.Page.Request.QueryString["CodEmpleado"].ToString());
                    dSecuencia = decimal.Parse(this.Page.Request.QueryString["Secuencia"].ToString());


                    using (EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD obj = new EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // The key values saved come from the controls, not from the
                            // query-string fields parsed above.
                            obj.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);

                            // Continuing clears only date, type and observations, keeping
                            // employee, evaluation and sequence for the next entry.
                            if (chkContinuarInsertando.Checked)
                            {
                                txtFecha.Text = "";
                                // Picks the type item whose value is empty; if there is none,
                                // IndexOf gives -1.
                                ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(""));
                                txtObservaciones.Text = "";
                                chkContinuarInsertando.Checked = false;
                                lblMensajes.Text = "Datos guardados";
                            }
                            else if (!chkContinuarInsertando.Checked)
                            {
                                // vuelve a la pagina anterior
                                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.ControlActual, "Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&Secuencia="+txtSecuencia.Text.ToString());
                                // The Navegar object stored in session just before this names the
                                // per-employee evaluation control in mode U with the current keys;
                                // NavegarControl.Ejecutar produces the URL to redirect to.
                                this.Page.Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Seguimiento", sModo));
                            }
                        }
                        else if (sModo == "U")
                        {
                            // Same argument order as Insertar; the disabled key controls still
                            // hold the values loaded by CargarDatos.
                            obj.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFecha.Text), ddlTipo.SelectedItem.Value.ToString(), txtObservaciones.Text);
                            // vuelve a la pagina anterior
                            Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Seguimiento", sModo));
                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = Ex.Message;
                }
            }
            else lblMensajes.Text = sMsjError;
        }

        /// <summary>
        /// Builds a filter from the employee code. TryParse leaves 0 for text that is not numeric,
        /// giving "CodEmpleado=0". InvariantCulture keeps a point separator, e.g. 12.5 rather than
        /// "12,5" under a Spanish culture.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvbeLio.ED.BD.EvaluacionLsSel obj = new EvbeLio.ED.BD.EvaluacionLsSel(Motor, false);

            decimal dCodigo;
            decimal.TryParse(txtCodEmpleado.Text, out dCodigo);
            obj.Condicion = "CodEmpleado=" + dCodigo.ToString(System.Globalization.CultureInfo.InvariantCulture);
            obj.CargarDatos();

            ddlCodEvaluacion.DataSource = obj.DataSource;
            ddlCodEvaluacion.DataTextField = obj.DataTextField;
            ddlCodEvaluacion.DataValueField = obj.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// Throws with a user-facing message when a valid date lies outside the selected
        /// evaluation's start and end dates, as reported by EvaluacionBD.
        /// </summary>
        private void ValidarDatos()
        {
            if (txtFecha.Text != "")
            {
                if (!EVROLIN.HG.Comun.Validar.EsFecha(txtFecha.Text))
                    new System.Exception("La fecha inclusión no es válida");
                else
                {
                    if (ValidaFechaInclusion())
                    {
                        bool blnValida = false;
                        using (EvbeLio.ED.BD.EvaluacionBD obj = new EvbeLio.ED.BD.EvaluacionBD(Motor))
                        {
                            // The selected evaluation value is parsed to decimal; the date is
                            // passed as the raw text the user typed.
                            blnValida = obj.ValidaFechaBetweenEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedValue), txtFecha.Text);
                        }

                        if (!blnValida)
                        {
                            throw new System.Exception("La fecha de inclusión del seguimiento no se encuentra dentro de la fecha inicial y final de la evaluación.");
                        }
                    }
                    else
                    {
                        throw new System.Exception("Verifique la fecha de inclusión");
                    }
                }
            }
            else
            {
                new System.Exception("Debe ingresar una fecha inclusión");
            }
        }

        /// <summary>
        /// Returns true only for non-empty text that EsFecha accepts. The non-short-circuit &amp;
        /// means EsFecha is called even when the text is empty.
        /// </summary>
        public bool ValidaFechaInclusion()
        {
            if (txtFecha.Text != "" & EVROLIN.HG.Comun.Validar.EsFecha(txtFecha.Text))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
