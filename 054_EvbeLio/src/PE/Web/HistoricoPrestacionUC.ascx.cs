/*
 * Lets a user create or edit one service-history record for an employee: the employee and the
 * employing entity, the entry and exit dates, the appointment and possession dates and numbers,
 * and the total and absence times. OnInit builds the shared Motor and reads Modo and
 * CodHistoricoPrestacion from the request before any load or event runs. On the first load, Modo
 * "U" fills the form from the stored record. Each TextChanged handler clears the derived boxes and
 * recomputes them, so worked time always follows total minus absences. btnAceptar_Click validates
 * everything, then inserts or updates according to _modo.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using System;
using System.Web.Mvc;
using Comun = EVROLIN.HG.Comun;

namespace EvbeLio.PE.Web
{
    public partial class HistoricoPrestacionUC : IUserControl
    {
        /// <summary>
        /// Built in OnInit from the session certificate and shared by every process object this
        /// control creates, so it must exist before Page_Load or any event handler runs.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Set only when the request carries Modo. "U" means edit an existing record;
        /// btnAceptar_Click treats any other value as an insert.
        /// </summary>
        private string _modo;
        /// <summary>
        /// Stays 0 when the request has no CodHistoricoPrestacion. CargarDatos and the update path
        /// use it as the record key.
        /// </summary>
        private decimal _codHistoricoPrestacion;
        private Proceso.ClasesGeneralesPrc _prcClasesGenerales;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Validates the anti-forgery token only on postbacks, because the first GET has no
                // form token yet. On failure the message is set and the exception is rethrown, so
                // the request stops before any handler runs.
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Cleared on every load that passes the token check, so a message shows only for the
            // request that raised it.
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            if (!Page.IsPostBack)
            {
                // Loads only on the first request. On postbacks the values come back from view
                // state, and reloading them would overwrite the user's edits.
                CargueInicial();
            }
        }

        /// <summary>
        /// Runs before Page_Load. That is why the Motor, the helper process and the request values
        /// are ready for CargueInicial and for every event handler.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //Cargar certificado
            Certificado certificado = (Certificado)Page.Session["Certificado"];
            _motor = new Motor(certificado);
            _prcClasesGenerales = new Proceso.ClasesGeneralesPrc(_motor);

            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"]))
                _modo = Page.Request.Params["Modo"];

            if (!string.IsNullOrEmpty(Page.Request.Params["CodHistoricoPrestacion"]))
                _codHistoricoPrestacion = Convert.ToDecimal(Page.Request.Params["CodHistoricoPrestacion"]);

            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // Wires the client-side search buttons so they write the chosen code and its name
                // into the paired text boxes.
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                btnEntidad.Attributes.Add("onclick", BuscarPEJs.BuscarEmpresaDirectorioIl(txtCodEntidad.ClientID, txtEntidad.ClientID));
                
                // Relies on Modo having been read in OnInit. Without it _modo is null, this call
                // throws, and the catch shows the message instead of the form.
                if (_modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Fills the form from the stored record. The name boxes are filled by passing the codes
        /// back through the ValidarEmpleado and ValidarEmpresaDirectorio lookups, whose return
        /// value is the text shown. If no record matches, it throws, and CargueInicial's catch
        /// shows the text.
        /// </summary>
        private void CargarDatos()
        {
            using (Proceso.HistoricoPrestacionPrc prc = new Proceso.HistoricoPrestacionPrc(_motor))
            {
                prc.Seleccionar(_codHistoricoPrestacion);
                if (prc.Existe)
                {
                    txtCodEmpleado.Text = prc.CodEmpleado.ToString();
                    txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                    txtFechaIngreso.Text = prc.FechaIngreso.ToShortDateString();
                    txtFechaRetiro.Text = prc.FechaRetiro.ToShortDateString();
                    txtNombramientoFecha.Text = prc.NombramientoFecha.ToShortDateString();
                    txtNombramientoNumero.Text = prc.NombramientoNumero;
                    txtPosesionFecha.Text = prc.PosesionFecha.ToShortDateString();
                    txtPosesionNumero.Text = prc.PosesionNumero;
                    txtCodEntidad.Text = prc.CodEmpresa.ToString();
                    txtEntidad.Text = _prcClasesGenerales.ValidarEmpresaDirectorio(txtCodEntidad.Text);
                    txtTiempoTotal.Text = prc.TiempoTotal.ToString();
                    txtTiempoAusencias.Text = prc.TiempoAusencias.ToString();
                    // Worked time is never read from storage; it is derived here. For example, a
                    // total of 720 and absences of 30 show 690.
                    txtTiempoLaborado.Text = decimal.Subtract(prc.TiempoTotal, prc.TiempoAusencias).ToString();
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", _codHistoricoPrestacion));
            }
        }

        /// <summary>
        /// Throws an ApplicationException at the first rule that fails, so the user sees one
        /// message at a time. The lookups at the start and in the middle are called only for the
        /// exceptions they may raise; their return values are ignored.
        /// </summary>
        private void ValidarFormulario()
        {
            _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);

            if (!Comun.Validar.EsFecha(txtFechaIngreso.Text))
                throw new ApplicationException("La fecha de ingreso no es válida.");

            if (!Comun.Validar.EsFecha(txtFechaRetiro.Text))
                throw new ApplicationException("La fecha de retiro no es válida.");

            if (!Comun.Validar.EsFecha(txtNombramientoFecha.Text))
                throw new ApplicationException("La fecha de nombramiento no es válida.");

            if (string.IsNullOrEmpty(txtNombramientoNumero.Text))
                throw new ApplicationException("El número de nombramiento no es válido.");

            if (!Comun.Validar.EsFecha(txtPosesionFecha.Text))
                throw new ApplicationException("La fecha de posesión no es válida.");

            if (string.IsNullOrEmpty(txtPosesionNumero.Text))
                throw new ApplicationException("El número de posesión no es válido");

            _prcClasesGenerales.ValidarEmpresaDirectorio(txtCodEntidad.Text);

            if (!Comun.Validar.EsNumero(txtTiempoTotal.Text))
                throw new ApplicationException("El tiempo total no es válido.");

            if (!Comun.Validar.EsNumero(txtTiempoAusencias.Text))
                throw new ApplicationException("El tiempo de ausencias no es válido.");

            // Both values have already passed EsNumero, so the conversions run only on text that
            // was accepted as a number. For example, a total of 10 with absences of 12 is
            // rejected.
            if (Convert.ToDecimal(txtTiempoTotal.Text) < Convert.ToDecimal(txtTiempoAusencias.Text))
                throw new ApplicationException("El tiempo total no puede ser menor al tiempo de ausencias.");

            if (!Comun.Validar.EsNumero(txtTiempoLaborado.Text))
                throw new ApplicationException("El tiempo laborado no es válido.");

            if (!string.IsNullOrWhiteSpace(txtTiempoAusencias.Text) && Convert.ToDecimal(txtTiempoAusencias.Text) < 0)
                throw new ApplicationException("El tiempo de ausencias no puede ser negativo.");
        }

        /// <summary>
        /// Recomputes only when both dates parse. The total becomes the value
        /// Comun.Fecha.DiferenciaDias returns for entry and exit, and worked time follows from it.
        /// </summary>
        private void CalcularTiempoTotal()
        {
            if (Comun.Validar.EsFecha(txtFechaIngreso.Text) && Comun.Validar.EsFecha(txtFechaRetiro.Text))
            {
                txtTiempoTotal.Text = Comun.Fecha.DiferenciaDias(
                    Comun.Fecha.ParseFecha(txtFechaIngreso.Text),
                    Comun.Fecha.ParseFecha(txtFechaRetiro.Text)).ToString();
                CalcularTiempoLaborado();
            }
        }

        private void CalcularTiempoLaborado()
        {
            // Needs both boxes to be numeric. Otherwise the worked-time box keeps whatever the
            // calling handler left in it, which is empty after any date or absence change.
            if (Comun.Validar.EsNumero(txtTiempoTotal.Text) && Comun.Validar.EsNumero(txtTiempoAusencias.Text))
            {
                txtTiempoLaborado.Text = decimal.Subtract(Convert.ToDecimal(txtTiempoTotal.Text), Convert.ToDecimal(txtTiempoAusencias.Text)).ToString();
            }
        }

        /// <summary>
        /// Clears the name first, so an empty code or a failed lookup never leaves the old
        /// employee's name next to a new code.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                    txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtFechaIngreso_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The derived boxes are cleared before validation, so a bad or empty entry date
                // leaves no stale total or worked time behind.
                txtTiempoTotal.Text = string.Empty;
                txtTiempoLaborado.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtFechaIngreso.Text))
                {
                    if (!Comun.Validar.EsFecha(txtFechaIngreso.Text))
                        throw new ApplicationException("La fecha de ingreso no es válida.");
                    CalcularTiempoTotal();
                }
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtFechaRetiro_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same reset as the entry-date handler. Either date changing invalidates the total
                // and the worked time.
                txtTiempoTotal.Text = string.Empty;
                txtTiempoLaborado.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtFechaRetiro.Text))
                {
                    if (!Comun.Validar.EsFecha(txtFechaRetiro.Text))
                        throw new ApplicationException("La fecha de retiro no es válida.");
                    CalcularTiempoTotal();
                }
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEntidad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Empties the entity name before the lookup, so a failed or empty code never shows
                // another entity's name.
                txtEntidad.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEntidad.Text))
                    txtEntidad.Text = _prcClasesGenerales.ValidarEmpresaDirectorio(txtCodEntidad.Text);
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtTiempoAusencias_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Only worked time depends on absences, so the total is kept and just the
                // difference is recomputed.
                txtTiempoLaborado.Text = string.Empty;

                if (!string.IsNullOrEmpty(txtTiempoAusencias.Text))
                {
                    if (!Comun.Validar.EsNumero(txtTiempoAusencias.Text))
                        throw new ApplicationException("El tiempo de ausencias no es válido.");
                    CalcularTiempoLaborado();
                }
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Validates the form first, so every Convert and ParseFecha below runs on input that
        /// already passed the checks. Only total and absences are sent; worked time is left out
        /// because it is derived.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                using (Proceso.HistoricoPrestacionPrc prc = new Proceso.HistoricoPrestacionPrc(_motor))
                {
                    // Under "U" the existing record is updated by key, and navigation returns to
                    // the filter screen. Otherwise a new record is inserted, and navigation points
                    // back to this control in insert mode.
                    if (_modo.Equals("U"))
                    {
                        prc.Actualizar(_codHistoricoPrestacion,
                            Convert.ToDecimal(txtCodEmpleado.Text),
                            Comun.Fecha.ParseFecha(txtFechaIngreso.Text),
                            Comun.Fecha.ParseFecha(txtFechaRetiro.Text),
                            Comun.Fecha.ParseFecha(txtNombramientoFecha.Text),
                            txtNombramientoNumero.Text,
                            Comun.Fecha.ParseFecha(txtPosesionFecha.Text),
                            txtPosesionNumero.Text,
                            Convert.ToDecimal(txtCodEntidad.Text),
                            Convert.ToDecimal(txtTiempoTotal.Text),
                            Convert.ToDecimal(txtTiempoAusencias.Text));

                        // The Navegar entry is stored in the session before RedireccionDesdeCRUD
                        // is called with mode "S".
                        Session["Navegar"] = new Navegar(enumModoNavegar.Volver, "Default.aspx?IdMenu=PEHP&IdControl=PE/HistoricoPrestacionFltUC");
                        RedireccionDesdeCRUD(null, null, "S", _modo);
                    }
                    else
                    {
                        prc.Insertar(
                            Convert.ToDecimal(txtCodEmpleado.Text),
                            Comun.Fecha.ParseFecha(txtFechaIngreso.Text),
                            Comun.Fecha.ParseFecha(txtFechaRetiro.Text),
                            Comun.Fecha.ParseFecha(txtNombramientoFecha.Text),
                            txtNombramientoNumero.Text,
                            Comun.Fecha.ParseFecha(txtPosesionFecha.Text),
                            txtPosesionNumero.Text,
                            Convert.ToDecimal(txtCodEntidad.Text),
                            Convert.ToDecimal(txtTiempoTotal.Text),
                            Convert.ToDecimal(txtTiempoAusencias.Text));

                        Session["Navegar"] = new Navegar(enumModoNavegar.Volver, "Default.aspx?IdMenu=PEHP&IdControl=PE/HistoricoPrestacionUC&Modo=I");
                        RedireccionDesdeCRUD(null, null, "S", _modo);
                    }
                }
                // The final target comes from NavegarControl.Ejecutar for this control,
                // "HistoricoPrestacion" and the current mode.
                Response.Redirect(NavegarControl.Ejecutar(this, "HistoricoPrestacion", _modo));
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Reads the key from the request rather than from _codHistoricoPrestacion. Request.Params
        /// looks names up without regard to case, so this matches CodHistoricoPrestacion as well.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string codHistoricoPrestacion = Page.Request.Params["CODHISTORICOPRESTACION"];
                using (Proceso.HistoricoPrestacionPrc prc = new Proceso.HistoricoPrestacionPrc(_motor))
                {
                    prc.Eliminar(Convert.ToDecimal(codHistoricoPrestacion));
                    RedireccionDesdeCRUD(null, null, "S", "D");
                }
            }
            catch (ApplicationException)
            {
                // Any ApplicationException from the delete is shown as the associated-records
                // message, whatever its own text says. All other exceptions are reported through
                // the HG process helper, whose return value becomes the message.
                lblMensajes.Text = "El histórico no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "PE", "HistoricoPrestacionFltUC");
            }

        }
    }
}
