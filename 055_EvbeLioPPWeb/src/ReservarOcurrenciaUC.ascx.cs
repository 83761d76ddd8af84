/*
 * Edit screen for reserving an occurrence, or for ending its reservation. OnInit reads the
 * occurrence code, an optional employee code and the menu id from the request. On the first load
 * CargueInicial fills the form, either from the stored reservation or, when the page is opened in
 * transfer mode (OrigenT and ModoTras present), from request values. Toggling chkReservar calls
 * CargarMotivos, which swaps the motive list and enables or disables the employee and date fields.
 * btnAceptar_Click validates, saves through CargoDepOcurrenciaPrc.ActualizarReserva, then closes
 * the popup or redirects to the filter screen.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.EO.Proceso;
    using EvbeLio.EO.Web;

    /// <summary>
    /// Clase ReservarOcurrenciaUC
    /// </summary>
    public class ReservarOcurrenciaUC : IUserControl
    {
        /// <summary>
        /// Built in OnInit from the session certificate; every process object in this control is
        /// created on it, so it must exist before Page_Load or any event handler runs.
        /// </summary>
        private Motor _motor;

        private ClasesGeneralesPrc _prcClasesGenerales;
        /// <summary>
        /// Stays 0 unless the CodOcurrencia request parameter is numeric; a value of 0 or less
        /// makes CargarDatos return early and Configuracion choose the navigation setup.
        /// </summary>
        private decimal _codOcurrencia;
        /// <summary>
        /// Set only in transfer mode; CargarDatos copies it into txtCodEmpleado.
        /// </summary>
        private decimal _CodEmpleado;

        /// <summary>
        /// Holds the IdMenu request parameter when it is non-empty, otherwise stays null.
        /// </summary>
        private string _idMenu;

        protected System.Web.UI.WebControls.TextBox txtCodOcurrencia;
        protected System.Web.UI.WebControls.TextBox txtOcurrencia;
        protected System.Web.UI.WebControls.CheckBox chkReservar;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtFecha;
        protected System.Web.UI.WebControls.DropDownList ddlMotivo;
        protected System.Web.UI.WebControls.TextBox txtObservaciones;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;

        public override void Configuracion()
        {
            // Button setup is used only when OnInit received a positive CodOcurrencia; a new or
            // unidentified record gets the navigation setup instead.
            if (_codOcurrencia > 0)
            {
                ConfigurarBotones(false, true, false, true);
            }
            else
            {
                ConfigurarNavegacion(false, false, (string)null, false, (string)null);
            }

            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, because the first GET has nothing to
                // validate. On failure the message is set and the exception is rethrown, so the
                // rest of Page_Load does not run.
                if (IsPostBack)
                {
                    // Validar token antiforgery
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Cleared on every request so an earlier message does not linger; control event
            // handlers run after Load and may set it again.
            lblMensajes.Text = string.Empty;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Wires the employee search so that the picked code and name are written into
            // txtCodEmpleado and txtEmpleado by their client ids.
            btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Data is loaded only on the first request; on postbacks the fields keep their posted
            // values, so the user's edits are not overwritten.
            if (!Page.IsPostBack)
            {
                CargueInicial();
            }
        }

        /// <summary>
        /// Inicia la página
        /// </summary>
        /// <param name="e">Evento</param>
        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);

            _prcClasesGenerales = new ClasesGeneralesPrc(_motor);

            // Non-numeric or missing values are ignored, leaving _codOcurrencia at 0.
            if (Validar.EsNumero(Page.Request.Params["CodOcurrencia"]))
            {
                _codOcurrencia = Convert.ToDecimal(Page.Request.Params["CodOcurrencia"]);
            }

            if (!string.IsNullOrEmpty(Page.Request.Params["OrigenT"]) && !string.IsNullOrEmpty(Page.Request.Params["ModoTras"]))
            {
                // A missing CodEmpleado converts to 0 here, because Convert.ToDecimal returns 0
                // for a null string.
                _CodEmpleado = Convert.ToDecimal(Page.Request.Params["CodEmpleado"]);
            }


            if (!string.IsNullOrEmpty(Page.Request.Params["IdMenu"]))
            {
                _idMenu = Page.Request.Params["IdMenu"];
            }

            base.OnInit(e);
        }

        /// <summary>
        /// Carga los motivos de acuerdo a la opción de reserva
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void chkReservar_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads the motive list for the new state; as a side effect it also clears any
                // employee and date already typed.
                CargarMotivos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo que Guarda los datos del usuario controla
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Throws ApplicationException on invalid input, which the catch below shows in
                // lblMensajes, so nothing is saved.
                ValidarFormulario();

                using (CargoDepOcurrenciaPrc prc = new CargoDepOcurrenciaPrc(_motor))
                {
                    // The motive is converted only after ValidarFormulario has rejected an empty
                    // selection; the employee and date go as raw text and are empty when ending a
                    // reservation, because CargarMotivos cleared them.
                    prc.ActualizarReserva(_codOcurrencia, chkReservar.Checked, txtCodEmpleado.Text, txtFecha.Text, Convert.ToDecimal(ddlMotivo.SelectedValue), txtObservaciones.Text);
                }

                // When OrigenT is present the page runs as a popup, so instead of navigating it
                // shows a confirmation and closes itself: the counter starts at 3 and is
                // decremented every 1000 ms, and the window closes when it reaches 0, about three
                // seconds later.
                if (!string.IsNullOrEmpty(Page.Request.Params["OrigenT"]))
                {
                    string script = @"
                                       var segundos = 3; // tiempo de espera antes de cerrar
                                       var mensaje = document.createElement('div');
                                       mensaje.innerHTML = 'Reserva guardada correctamente.<br/>La ventana se cerrará en <span id=""contador"">' + segundos + '</span> segundos.';
                                       mensaje.style.position = 'fixed';
                                       mensaje.style.top = '20px';
                                       mensaje.style.left = '50%';
                                       mensaje.style.transform = 'translateX(-50%)';
                                       mensaje.style.background = '#dff0d8';
                                       mensaje.style.padding = '10px 20px';
                                       mensaje.style.border = '1px solid #3c763d';
                                       mensaje.style.borderRadius = '5px';
                                       mensaje.style.color = '#3c763d';
                                       document.body.appendChild(mensaje);

                                       var intervalo = setInterval(function() {
                                           segundos--;
                                           document.getElementById('contador').innerText = segundos;
                                           if (segundos <= 0) {
                                               clearInterval(intervalo);
                                               window.close(); // cierra la ventana emergente
                                           }
                                       }, 1000);";
                    // The last argument true makes ScriptManager wrap the code in script tags
                    // itself.
                    ScriptManager.RegisterStartupScript(this, GetType(), "CerrarVentana", script, true);
                }
                else
                {
                    // Returns to the filter screen for reserved occurrences.
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PPRO&IdControl=PP/ReservarOcurrenciaFltUC&IDMM=PPRO&Modo=I", null);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Retorna el nombre de la persona a validar por código
        /// </summary>
        /// <param name="sender">Objeto que llama el evento</param>
        /// <param name="e">Evento</param>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so that an empty code, or a code that fails validation, does not
                // leave a stale name.
                txtEmpleado.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Metodo para realizar el CargueInicial de la página
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                // Errors during the first load, including a record that is not found, are shown in
                // lblMensajes instead of ending the request.
                CargarDatos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Método para cargar los datos de la ocurrencia
        /// </summary>
        private void CargarDatos()
        {
            // No occurrence was given, so the form starts blank.
            if (_codOcurrencia <= 0)
            {
                return;
            }


            using (CargoDepOcurrenciaPrc prc = new CargoDepOcurrenciaPrc(_motor))
            {
                // Loads the record into prc; Existe, EsReserva and the reservation properties read
                // below come from this call.
                prc.SeleccionarParaReserva(_codOcurrencia);

                if (prc.Existe)
                {
                    txtCodOcurrencia.Text = _codOcurrencia.ToString();
                    txtOcurrencia.Text = _prcClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");


                    // Transfer mode: the reservation is forced on, and the employee comes from the
                    // request rather than from the stored record.
                    if (!string.IsNullOrEmpty(Page.Request.Params["OrigenT"]) && !string.IsNullOrEmpty(Page.Request.Params["ModoTras"]))
                    {
                        chkReservar.Checked = true;
                        // Must run before txtCodEmpleado is filled at the next steps, because
                        // CargarMotivos clears the employee and date fields.
                        CargarMotivos();

                        // Obtengo Motivo de la reserva
                        var tipomovi = decimal.Parse(_motor.LeerAliasNumero("TRASLATIPOMOV", Page.Request.Params["Seleccion"].ToString(), "0").ToString());

                        txtCodEmpleado.Text = _CodEmpleado.ToString();
                        txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);

                        // Selects the motive whose value equals the number read from the
                        // TRASLATIPOMOV alias for the Seleccion parameter.
                        ddlMotivo.SelectedIndex = ddlMotivo.Items.IndexOf(ddlMotivo.Items.FindByValue(tipomovi.ToString()));
                    }
                    else
                    {

                        // Checked is set before CargarMotivos so that the matching motive list is
                        // loaded and the fields are enabled; the saved employee and date are
                        // filled afterwards because CargarMotivos clears them.
                        chkReservar.Checked = prc.EsReserva;
                        txtObservaciones.Text = prc.Observaciones;
                        CargarMotivos();

                        if (chkReservar.Checked)
                        {

                            if (!prc.IsCodEmpleadoReservaNull)
                            {
                                txtCodEmpleado.Text = prc.CodEmpleadoReserva.ToString();
                                txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                            }

                            if (!prc.IsFechaReservaNull)
                            {
                                txtFecha.Text = prc.FechaReserva.ToShortDateString();
                            }

                        }


                        // A motive of "0" is treated as none stored and leaves the list's default
                        // selection; for example 5 selects the item with value "5".
                        string motivo = prc.ObtenerMotivoOcurrencia(_codOcurrencia).ToString();

                        if (!motivo.Equals("0"))
                        {
                            ddlMotivo.SelectedValue = motivo;
                        }
                    }


                }
                else
                {
                    // CargueInicial catches this and shows the text, so the form stays empty.
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", _codOcurrencia));
                }
            }
        }

        /// <summary>
        /// Método que carga los motivos de reserva de ocurrencia o la finalización de la misma
        /// </summary>
        private void CargarMotivos()
        {
            // Runs on every toggle, so switching between reserving and ending a reservation
            // discards any employee and date already entered.
            txtCodEmpleado.Text = string.Empty;
            txtEmpleado.Text = string.Empty;
            txtFecha.Text = string.Empty;

            // Checked loads the reservation motives and enables the fields; unchecked loads the
            // motives for ending a reservation and disables the fields, which also skips their
            // checks in ValidarFormulario.
            if (chkReservar.Checked)
            {
                LsSel sq = new MotivoCambioOcurrenciaLsSel(_motor, EnumMotivoCambio.ReservaOcurrencia, false, true);
                UtilUC.CargarLista(ddlMotivo, sq);

                txtCodEmpleado.Enabled = true;
                txtEmpleado.Enabled = true;
                txtFecha.Enabled = true;
            }
            else
            {
                LsSel sq = new MotivoCambioOcurrenciaLsSel(_motor, EnumMotivoCambio.FinalizarReservaOcurrencia, false, true);
                UtilUC.CargarLista(ddlMotivo, sq);

                txtCodEmpleado.Enabled = false;
                txtEmpleado.Enabled = false;
                txtFecha.Enabled = false;
            }
        }

        /// <summary>
        /// Valida el formulario
        /// </summary>
        private void ValidarFormulario()
        {
            if (txtCodEmpleado.Enabled)
            {
                // The returned name is ignored here; the call is made only as the employee check.
                _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            }

            // A date is required only when its field is enabled, that is, when reserving.
            if (txtFecha.Enabled && !Validar.EsFecha(txtFecha.Text))
            {
                throw new ApplicationException("La fecha de reserva no es válida");
            }

            // A reason is required both when reserving and when ending a reservation.
            if (string.IsNullOrEmpty(ddlMotivo.SelectedValue))
            {
                throw new ApplicationException("Debe seleccionar un motivo válido");
            }
        }

        /// <summary>
        /// This screen does not delete records.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
