/*
 * Edits a stored travel-allowance request chosen by the CodSolicitudViatico query parameter, then
 * saves the edited request through SolicitudViaticoPrc.Insertar, passing that code along. OnInit
 * builds the Motor from the session certificate and both processors around it, so every later step
 * can use them. Page_Load then reads the codes on every request and fills the form only on the
 * first request. Unsaved origin/destination legs and allowance types live only in the rows of
 * their GridViews. GridViewToList and GridViewTipoViaticoToList rebuild them from DataKeys on each
 * postback, and each edit rebinds them. Per-line and total amounts are recalculated from the last
 * leg's destination and the start date whenever those inputs change.
 */
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.VT.Proceso;
using EvbeLio.VT.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL
{
    public partial class ModificarViaticoUC : System.Web.UI.UserControl
    {
        #region "Atributos"

        /// <summary>
        /// Stateful request processor: Seleccionar fills its request fields and Existe, and
        /// CargarDatosEmpleado fills its employee fields, so what it exposes depends on which of
        /// these ran last on this request.
        /// </summary>
        private SolicitudViaticoPrc prcSolicitudViatico;
        /// <summary>
        /// Supplies configuration values (key plus a default used when unset), list data, label
        /// text, option flags and the access check.
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// Built in OnInit from the session certificate. It is shared by both processors and by the
        /// UtilHGBD created in ValidarNumeroMemorando; its Certificado.Usuario is also the employee
        /// code.
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Parsed from the query string on every request in AsignarParametros; it keeps the decimal
        /// default 0 when the parameter is absent or empty.
        /// </summary>
        private decimal codSolicitudViatico;
        /// <summary>
        /// Taken from the certificate's user on every request; used for data loads, the tipo de
        /// solicitud lookup and day-value calculation.
        /// </summary>
        private decimal codEmpleado;

        #endregion "Atributos"

        /// <summary>
        /// Runs after OnInit, so the processors already exist. AsignarParametros must come before
        /// CargueInicial, which loads everything keyed by the two codes.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            // Client-side length limits on keypress; ValidarFormulario separately enforces 500 and
            // 400 characters on the server.
            txtObjetoGastoOtro.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(499));
            txtObservaciones.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(399));
            // Cleared on each request so that only a failure from the current postback is shown.
            lblMensajes.Text = string.Empty;
            // Set on every request because the processor is recreated with the control each time.
            prcSolicitudViatico.EsHumanoEL = true;
            // Runs on postbacks too, since the fields do not survive between requests and event
            // handlers need both codes.
            AsignarParametros();
            // On postbacks the controls keep their values and grid rows from view state, so
            // reloading here would discard the user's edits.
            if (!IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // The processors must exist before Page_Load and before any postback event handler,
            // which is why they are created here ahead of base.OnInit.
            motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            prcSolicitudViatico = new SolicitudViaticoPrc(motor);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            base.OnInit(e);
        }

        #region "Métodos"

        /// <summary>
        /// Failures are caught and shown in lblMensajes rather than rethrown. If the user code is
        /// not numeric, the request code is never parsed and stays 0.
        /// </summary>
        private void AsignarParametros()
        {
            try
            {
                codEmpleado = Convert.ToDecimal(motor.Certificado.Usuario);
                if (!string.IsNullOrEmpty(Page.Request.Params["CodSolicitudViatico"]))
                    codSolicitudViatico = Convert.ToDecimal(Page.Request.Params["CodSolicitudViatico"]);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The order matters. Access is checked before anything is loaded. Lists are filled before
        /// CargarDatos selects stored values in them. Employee data fills txtBasico, the contract
        /// fields and the work city, which later calculations read. The first exception stops the
        /// remaining steps, and only its message is shown.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                ValidarAcceso();
                CargarListas();
                CargarDatosEmpleado(codEmpleado);
                CargarDatos();
                // A historical record is locked unless the EditarHistorico setting is something
                // other than "N"; an unset setting counts as "N". Otherwise the mode rules apply
                // without reloading, because CargarDatos has just run.
                if (prcSolicitudViatico.EsHistorico && prcClasesGenerales.Configuracion(Config.EditarHistorico, "N") == "N")
                {
                    // Disables every editable control, including nested panels, and the alert
                    // tells the user why.
                    DeshabilitarControles(Controls, false);
                    Page.RegisterStartupScript("Ventana", "<script> alert('Este registro no se puede editar, el viático es historico'); </script>");
                }
                else
                    ValidarModoSolicitud(false);
                // Each panel is shown when its setting is "S" or unset, because "S" is the
                // default.
                pnlInfoEmpleado.Visible = prcClasesGenerales.Configuracion(Config.VerInfoEmpVTSolicitud, "S") == "S";
                pnlTipoRubro.Visible = prcClasesGenerales.Configuracion(Config.VTSolicitudPiden, "S") == "S";
                pnlGastosReconocidos.Visible = prcClasesGenerales.Configuracion(Config.ViaticoGastoPregunta, "S") == "S";
                // When day value and total are not tied (setting not "1"), the day field is hidden
                // and forced to "0". That lets the numeric check in ValidarFormulario pass and
                // sends 0 to Insertar.
                if (prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1") != "1")
                {
                    lblValorDia.Visible = false;
                    txtValorDia.Visible = false;
                    txtValorDia.Text = "0";
                }
                // Both sections start on their add-button panels with the entry panels hidden.
                GestionarPanelesOrigenDestino(true);
                GestionarPanelesTipoViatico(true);
                lblObjetoGasto.Text = prcClasesGenerales.ObtenerEtiqueta("VTSolicitudObjetoGasto", "Objeto Gasto");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Called on first load, on every mode change (through ValidarModoSolicitud) and before
        /// saving, so permission is checked again at each of these points.
        /// </summary>
        private void ValidarAcceso()
        {
            if (!prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico, Convert.ToDecimal(motor.Certificado.Usuario), false))
                throw new ApplicationException(string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico));
        }

        /// <summary>
        /// Sets Enabled on TextBox, DropDownList, Button, ListBox, LinkButton and GridView
        /// children, and recurses only into Panel children. Controls inside other container types
        /// are not reached. Passing true enables instead of disabling, which ValidarModoSolicitud
        /// relies on.
        /// </summary>
        public void DeshabilitarControles(ControlCollection controls, bool habilitar = false)
        {
            foreach (var ctrl in controls)
            {
                // The exact type comparison means subclasses of these controls are not matched.
                if (ctrl.GetType() == typeof(TextBox))
                    ((TextBox)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(DropDownList))
                    ((DropDownList)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(Button))
                    ((Button)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(ListBox))
                    ((ListBox)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(LinkButton))
                    ((LinkButton)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(GridView))
                    ((GridView)ctrl).Enabled = habilitar;
                else if (ctrl.GetType() == typeof(Panel))
                    DeshabilitarControles(((Panel)ctrl).Controls, habilitar);
            }
        }

        /// <summary>
        /// Disables everything and then re-enables the fields allowed for the selected mode. With
        /// cargarDatos true (the default, used when the mode dropdown changes), access is checked
        /// again and the stored record is reloaded first, so unsaved edits are dropped. A mode
        /// value other than "A", "P" or "M" leaves only the accept button and the mode dropdown
        /// enabled.
        /// </summary>
        private void ValidarModoSolicitud(bool cargarDatos = true)
        {
            if (cargarDatos)
            {
                ValidarAcceso();
                CargarDatos();
            }
            DeshabilitarControles(Controls, false);
            // Re-enabled after the blanket disable so the user can still save or switch modes.
            btnAceptar.Enabled = true;
            ddlModoSolicitud.Enabled = true;
            switch (ddlModoSolicitud.SelectedValue)
            {
                // Mode "A" opens only the allowance-type section, total, route and observations,
                // and clears the type grid, total and observations, so types must be re-added.
                case "A":
                    DeshabilitarControles(pnlAgregarTipoViatico.Controls, true);
                    DeshabilitarControles(pnlTipoViatico.Controls, true);
                    txtTotalViatico.Enabled = true;
                    txtRutaTerrestre.Enabled = true;
                    txtObservaciones.Enabled = true;
                    // Binding an empty list empties the grid, and the grid rows are the only
                    // working copy of the types.
                    gvTipoViatico.DataSource = new List<SolicitudTipoViatico>();
                    gvTipoViatico.DataBind();
                    // With the grid now empty, no row carries the route flag, so the route field
                    // is hidden and cleared.
                    HabilitarRutaTerrestre();
                    txtTotalViatico.Text = string.Empty;
                    txtObservaciones.Text = string.Empty;
                    break;

                // Mode "P" opens the dates, memorandum, days, day value, total and observations,
                // and clears all of them along with the type grid.
                case "P":
                    txtFechaIni.Enabled = true;
                    ddlHoraIni.Enabled = true;
                    ddlMinutosIni.Enabled = true;
                    txtFechaFin.Enabled = true;
                    ddlHoraFin.Enabled = true;
                    ddlMinutosFin.Enabled = true;
                    txtNumeroMemorando.Enabled = true;
                    txtNumeroDias.Enabled = true;
                    txtValorDia.Enabled = true;
                    txtTotalViatico.Enabled = true;
                    txtObservaciones.Enabled = true;
                    txtFechaIni.Text = string.Empty;
                    // "0" matches the first key that CargarTiempo binds, shown as "00".
                    ddlHoraIni.SelectedValue = "0";
                    ddlMinutosIni.SelectedValue = "0";
                    txtFechaFin.Text = string.Empty;
                    ddlHoraFin.SelectedValue = "0";
                    ddlMinutosFin.SelectedValue = "0";
                    // Re-evaluates memorandum visibility now that the start date has been cleared.
                    ValidarNumeroMemorando();
                    txtNumeroDias.Text = string.Empty;
                    txtValorDia.Text = string.Empty;
                    gvTipoViatico.DataSource = new List<SolicitudTipoViatico>();
                    gvTipoViatico.DataBind();
                    HabilitarRutaTerrestre();
                    txtTotalViatico.Text = string.Empty;
                    txtObservaciones.Text = string.Empty;
                    break;

                // Mode "M" enables almost every field and clears nothing, so the loaded values
                // remain editable.
                case "M":
                    DeshabilitarControles(pnlAgregarOrigenDestino.Controls, true);
                    DeshabilitarControles(pnlOrigenDestino.Controls, true);
                    ddlObjetoGasto.Enabled = true;
                    txtObjetoGastoOtro.Enabled = true;
                    txtFechaIni.Enabled = true;
                    ddlHoraIni.Enabled = true;
                    ddlMinutosIni.Enabled = true;
                    txtFechaFin.Enabled = true;
                    ddlHoraFin.Enabled = true;
                    ddlMinutosFin.Enabled = true;
                    txtNumeroDias.Enabled = true;
                    txtNumeroMemorando.Enabled = true;
                    DeshabilitarControles(pnlAgregarTipoViatico.Controls, true);
                    DeshabilitarControles(pnlTipoViatico.Controls, true);
                    DeshabilitarControles(pnlTipoRubro.Controls, true);
                    txtRutaTerrestre.Enabled = true;
                    txtValorDia.Enabled = true;
                    txtTotalViatico.Enabled = true;
                    lstGasto.Enabled = true;
                    lstGastoAsignado.Enabled = true;
                    txtObservaciones.Enabled = true;
                    btnAdicionar.Enabled = true;
                    btnEliminar.Enabled = true;
                    txtObservaciones.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Copies the request loaded by Seleccionar into the form, or throws when Existe is false.
        /// Later steps depend on earlier ones: the "other" text needs its visibility set first, CDP
        /// visibility needs the tipo de rubro selection, memorandum visibility needs the start
        /// date, and route visibility needs the type grid.
        /// </summary>
        private void CargarDatos()
        {
            prcSolicitudViatico.Seleccionar(codSolicitudViatico);
            if (prcSolicitudViatico.Existe)
            {
                ddlTipoSolicitud.SelectedValue = prcSolicitudViatico.TipoSolicitud;
                // Needs CargarListas to have filled the dropdowns, because a value is being
                // selected among their items.
                ddlObjetoGasto.SelectedValue = prcSolicitudViatico.CodObjetoGasto.ToString();
                HabilitarObjetoGastoOtro();
                // The stored free text is shown only when the selected objeto gasto is the
                // configured "other" value and the stored text is not null.
                if (txtObjetoGastoOtro.Visible)
                    if (!prcSolicitudViatico.IsObjetoGastoOtroNull)
                        txtObjetoGastoOtro.Text = prcSolicitudViatico.ObjetoGastoOtro;
                txtFechaIni.Text = prcSolicitudViatico.FechaIni.ToShortDateString();
                // Hours and minutes are selected by their unpadded integer text, matching the keys
                // bound by CargarTiempo. For example, 09:05 selects "9" and "5".
                ddlHoraIni.SelectedValue = prcSolicitudViatico.FechaIni.Hour.ToString();
                ddlMinutosIni.SelectedValue = prcSolicitudViatico.FechaIni.Minute.ToString();
                txtFechaFin.Text = prcSolicitudViatico.FechaFin.ToShortDateString();
                ddlHoraFin.SelectedValue = prcSolicitudViatico.FechaFin.Hour.ToString();
                ddlMinutosFin.SelectedValue = prcSolicitudViatico.FechaFin.Minute.ToString();
                txtNumeroDias.Text = prcSolicitudViatico.NumeroDias.ToString();
                // The rubro dropdown is only meaningful when VTSolicitudPiden is "S", so it is
                // left untouched otherwise.
                if (prcClasesGenerales.Configuracion(Config.VTSolicitudPiden, "S") == "S")
                    ddlTipoRubro.SelectedValue = prcSolicitudViatico.CodTipoRubro.ToString();
                txtRutaTerrestre.Text = prcSolicitudViatico.RutaTerrestre;
                txtValorDia.Text = prcSolicitudViatico.ValorDia.ToString();
                txtTotalViatico.Text = prcSolicitudViatico.TotalViatico.ToString();
                CargarGastosAsignados();
                if (!prcSolicitudViatico.IsNumeroCDPNull)
                    txtNumeroCDP.Text = prcSolicitudViatico.NumeroCDP;
                // Runs after the rubro selection and the stored CDP number are set, because
                // visibility depends on the selected rubro.
                ValidarNumeroCDP();
                if (!prcSolicitudViatico.IsNumeroMemorandoNull)
                    txtNumeroMemorando.Text = prcSolicitudViatico.NumeroMemorando;
                // Runs after txtFechaIni is filled, because visibility depends on whether the
                // start date is a non-working day.
                ValidarNumeroMemorando();
                if (!prcSolicitudViatico.IsObservacionesNull)
                    txtObservaciones.Text = prcSolicitudViatico.Observaciones;
                CargarOrigenDestino();
                CargarTipoViatico();
                // Route visibility is derived from the type grid just bound by CargarTipoViatico.
                HabilitarRutaTerrestre();
            }
            else
                throw new ApplicationException("No se puede editar. No se encontro el registro con identificador " + codSolicitudViatico);
        }

        /// <summary>
        /// Fills the employee fields as read-only and throws when the processor reports no current
        /// record. The contract or salary layout chosen here matters later: CalcularValorDia reads
        /// lblFechaIniContrato.Visible as its honorarios flag.
        /// </summary>
        private void CargarDatosEmpleado(decimal codEmpleado)
        {
            prcSolicitudViatico.CargarDatosEmpleado(codEmpleado);
            if (!prcSolicitudViatico.ExisteEmpleado)
                throw new ApplicationException("El empleado seleccionado no tiene un registro actual válido");
            txtCodEmpleado.Text = codEmpleado.ToString();
            txtCodEmpleado.Enabled = false;
            txtEmpleado.Text = prcSolicitudViatico.Empleado;
            txtEmpleado.Enabled = false;
            txtFechaNacimiento.Text = prcSolicitudViatico.FechaNacimiento.ToShortDateString();
            txtFechaNacimiento.Enabled = false;
            if (!prcSolicitudViatico.IsMovilNull)
                txtNumeroCelular.Text = prcSolicitudViatico.Movil;
            txtNumeroCelular.Enabled = false;
            txtCargo.Text = prcSolicitudViatico.Cargo;
            txtCargo.Enabled = false;
            txtGrado.Text = prcSolicitudViatico.Grado;
            txtGrado.Enabled = false;
            txtDependencia.Text = prcSolicitudViatico.Dependencia;
            txtDependencia.Enabled = false;
            txtBasico.Text = prcSolicitudViatico.Basico.ToString();
            txtBasico.Enabled = false;
            // A null contract number shows the basic pay as "Salario" and hides the contract
            // fields. Otherwise it is labelled "Honorarios" and the contract dates and number are
            // shown.
            if (prcSolicitudViatico.IsNumeroContratoNull)
            {
                lblBasico.Text = "Salario";
                lblFechaIniContrato.Visible = false;
                txtFechaIniContrato.Visible = false;
                lblFechaFinContrato.Visible = false;
                txtFechaFinContrato.Visible = false;
                lblNumeroContrato.Visible = false;
                txtNumeroContrato.Visible = false;
            }
            else
            {
                lblBasico.Text = "Honorarios";
                lblFechaIniContrato.Visible = true;
                txtFechaIniContrato.Visible = true;
                txtFechaIniContrato.Text = prcSolicitudViatico.FechaIniContrato.ToShortDateString();
                lblFechaFinContrato.Visible = true;
                txtFechaFinContrato.Visible = true;
                txtFechaFinContrato.Text = prcSolicitudViatico.FechaFinContrato.ToShortDateString();
                lblNumeroContrato.Visible = true;
                txtNumeroContrato.Visible = true;
                txtNumeroContrato.Text = prcSolicitudViatico.NumeroContrato;
            }
            txtFechaIniContrato.Enabled = false;
            txtFechaFinContrato.Enabled = false;
            txtNumeroContrato.Enabled = false;
            txtCentroCosto.Text = prcSolicitudViatico.CentroCosto;
            txtCentroCosto.Enabled = false;
            // Not disabled like the others. AsignarCiudadDefecto reads this value as the default
            // origin city for the first leg.
            txtCodCiudadUbicacionLaboral.Text = prcSolicitudViatico.CodCiudadUbicacionLaboral.ToString();
        }

        /// <summary>
        /// Emptied first so that unparseable dates leave no day count, which ValidarFormulario then
        /// rejects. ObtenerDias also receives whether the mode is "P".
        /// </summary>
        private void CalcularDias()
        {
            txtNumeroDias.Text = string.Empty;
            if (Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaFin.Text))
                txtNumeroDias.Text = prcSolicitudViatico.ObtenerDias(Fecha.ParseFecha(txtFechaIni.Text), Fecha.ParseFecha(txtFechaFin.Text), ddlModoSolicitud.SelectedValue.Equals("P")).ToString();
        }

        /// <summary>
        /// Sends the raw day-value and day-count text, the current type rows and the mode to
        /// CalcularTotalViatico. A zero result leaves the total empty instead of showing 0.
        /// </summary>
        private void CalcularValorTotal()
        {
            txtTotalViatico.Text = string.Empty;
            List<SolicitudTipoViatico> tiposViatico = GridViewTipoViaticoToList();
            decimal total = prcSolicitudViatico.CalcularTotalViatico(txtValorDia.Text, txtNumeroDias.Text, tiposViatico, ddlModoSolicitud.SelectedValue);
            if (total != 0)
                txtTotalViatico.Text = total.ToString();
        }

        /// <summary>
        /// Fills all dropdowns before any stored value is selected. The mode defaults to "M" when
        /// that option exists. Objeto gasto defaults to the ValorPorDefectoObjetoGasto setting when
        /// it is numeric, otherwise to the empty item. One country list feeds both origin and
        /// destination, and the time lists get 24 hours and 60 minutes.
        /// </summary>
        private void CargarListas()
        {
            LsSel ls;

            ls = prcClasesGenerales.CargarModoSolicitud("'N'", false, false, false);
            UtilVTWeb.CargarLista(ddlModoSolicitud, ls);
            // The lookup prevents selecting a value that is not in the list.
            if (ddlModoSolicitud.Items.FindByValue("M") != null)
                ddlModoSolicitud.SelectedValue = "M";

            ls = prcClasesGenerales.CargarListaObjetoGasto(false, true, false);
            UtilVTWeb.CargarLista(ddlObjetoGasto, ls);
            string codObjetoGasto = prcClasesGenerales.Configuracion(Config.ValorPorDefectoObjetoGasto, "");
            if (Validar.EsNumero(codObjetoGasto))
                ddlObjetoGasto.SelectedValue = codObjetoGasto;
            else
                ddlObjetoGasto.SelectedValue = string.Empty;
            // Visibility of the "other" text must follow the default just selected.
            HabilitarObjetoGastoOtro();

            ls = prcClasesGenerales.CargarListaTipoRubro(false, true, false);
            UtilVTWeb.CargarLista(ddlTipoRubro, ls);

            ls = prcClasesGenerales.CargarListaGasto(false, false, false);
            UtilVTWeb.CargarLista(lstGasto, ls);

            ls = prcClasesGenerales.CargarListaPais(false, true, false);
            UtilVTWeb.CargarLista(ddlPaisOrigen, ls);
            UtilVTWeb.CargarLista(ddlPaisDestino, ls);

            CargarTiempo(ddlHoraIni, 24);
            CargarTiempo(ddlHoraFin, 24);
            CargarTiempo(ddlMinutosIni, 60);
            CargarTiempo(ddlMinutosFin, 60);

            ls = prcClasesGenerales.CargarListaTipoViatico(false, true, false);
            UtilVTWeb.CargarLista(ddlTipoViatico, ls);
            // Subtypes depend on the selected tipo de viático, so they load after that list.
            CargarSubTipoViatico();
        }

        /// <summary>
        /// Binds keys 0 to cantidad−1, with text padded to two digits. For example, cantidad 24
        /// gives values "0".."23" shown as "00".."23". The dictionary's KeyValuePair items supply
        /// the Key and Value fields.
        /// </summary>
        private void CargarTiempo(DropDownList ddl, int cantidad)
        {
            Dictionary<int, string> items = new Dictionary<int, string>();
            for (int i = 0; i < cantidad; i++)
                items.Add(i, i.ToString().PadLeft(2, '0'));
            ddl.DataSource = items;
            ddl.DataTextField = "Value";
            ddl.DataValueField = "Key";
            ddl.DataBind();
        }

        /// <summary>
        /// Clears departments and reloads them for a numeric country, then cascades to the cities.
        /// When the country is not numeric, departments stay empty and the city list is left as it
        /// was.
        /// </summary>
        private void CargarListaDepartamento(DropDownList ddlPais, DropDownList ddlDepartamento, DropDownList ddlCiudad)
        {
            LsSel ls;

            ddlDepartamento.Items.Clear();
            if (Validar.EsNumero(ddlPais.SelectedValue))
            {
                ls = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, true, false);
                UtilVTWeb.CargarLista(ddlDepartamento, ls);
                CargarListaCiudad(ddlDepartamento, ddlCiudad);
            }
        }

        /// <summary>
        /// Clears the cities and reloads them only when the selected department is numeric.
        /// </summary>
        private void CargarListaCiudad(DropDownList ddlDepartamento, DropDownList ddlCiudad)
        {
            LsSel ls;

            ddlCiudad.Items.Clear();
            if (Validar.EsNumero(ddlDepartamento.SelectedValue))
            {
                ls = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, true, false);
                UtilVTWeb.CargarLista(ddlCiudad, ls);
            }
        }

        /// <summary>
        /// Cleared before loading, so the list holds only the expenses stored for this request.
        /// </summary>
        private void CargarGastosAsignados()
        {
            lstGastoAsignado.Items.Clear();

            LsSel ls;
            ls = prcClasesGenerales.CargarListaViaticoGasto(codSolicitudViatico, false, false, false);
            UtilVTWeb.CargarLista(lstGastoAsignado, ls);
        }

        /// <summary>
        /// The "other" free-text field appears only when the selected value equals the
        /// ConsecutivoOtroObjetoGasto setting as a string, "99" when unset. For example, selecting
        /// "99" with no setting shows it.
        /// </summary>
        private void HabilitarObjetoGastoOtro()
        {
            if (ddlObjetoGasto.SelectedValue.Equals(prcClasesGenerales.Configuracion(Config.ConsecutivoOtroObjetoGasto, "99")))
            {
                lblObjetoGastoOtro.Visible = true;
                txtObjetoGastoOtro.Visible = true;
            }
            else
            {
                lblObjetoGastoOtro.Visible = false;
                txtObjetoGastoOtro.Visible = false;
            }
        }

        /// <summary>
        /// Throws on the first rule that fails, and the caller shows the message. Optional fields
        /// are required only while visible, so visibility set by the other methods decides what is
        /// checked. Start and end are compared with hour and minute included, and equal times pass.
        /// For example, the same day from 10:00 to 09:30 fails.
        /// </summary>
        private void ValidarFormulario()
        {
            if (string.IsNullOrEmpty(txtEmpleado.Text))
                throw new ApplicationException("El empleado seleccionado no tiene un registro actual válido");

            // The grid rows are the working list of legs, so an empty grid means no legs.
            if (gvOrigenDestino.Rows.Count == 0)
                throw new ApplicationException("Debe cargar por lo menos un origen/destino");
            if (!Validar.EsNumero(ddlObjetoGasto.SelectedValue))
                throw new ApplicationException("El tipo de objeto gasto no es válido");
            if (txtObjetoGastoOtro.Visible && string.IsNullOrEmpty(txtObjetoGastoOtro.Text.Trim()))
                throw new ApplicationException("El objeto gasto otro no es válido");
            if (txtObjetoGastoOtro.Visible && txtObjetoGastoOtro.Text.Length > 500)
                throw new ApplicationException("El objeto gasto otro supera la cantidad de caracteres valida (500)");
            if (!Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial (Desde) no es válida");
            if (!Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final (Hasta) no es válida");

            // Fecha.ParseFecha is safe to call here because both dates passed EsFecha just above.
            DateTime fechaIni = Fecha.ParseFecha(txtFechaIni.Text);
            DateTime hrMinIni = new DateTime(fechaIni.Year, fechaIni.Month, fechaIni.Day, Convert.ToInt32(ddlHoraIni.SelectedValue), Convert.ToInt32(ddlMinutosIni.SelectedValue), 0);
            DateTime fechaFin = Fecha.ParseFecha(txtFechaFin.Text);
            DateTime hrMinFin = new DateTime(fechaFin.Year, fechaFin.Month, fechaFin.Day, Convert.ToInt32(ddlHoraFin.SelectedValue), Convert.ToInt32(ddlMinutosFin.SelectedValue), 0);
            if (hrMinIni > hrMinFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la final");

            if (!Validar.EsNumero(txtNumeroDias.Text))
                throw new ApplicationException("El número de días no es válido");
            // Only mode "P" may be saved without allowance types.
            if (!ddlModoSolicitud.SelectedValue.Equals("P") && gvTipoViatico.Rows.Count == 0)
                throw new ApplicationException("Debe cargar por lo menos un tipo viático");
            if (prcClasesGenerales.Configuracion(Config.VTSolicitudPiden, "S") == "S" && !Validar.EsNumero(ddlTipoRubro.SelectedValue))
                throw new ApplicationException("El tipo de rubro no es válido");
            // The route is required only while visible, which HabilitarRutaTerrestre allows only
            // when a type row carries the route flag.
            if (txtRutaTerrestre.Visible && string.IsNullOrEmpty(txtRutaTerrestre.Text.Trim()))
                throw new ApplicationException("La ruta terrestre no es válida");
            if (!Validar.EsNumero(txtValorDia.Text))
                throw new ApplicationException("El valor del día no es válido");
            // When day value and total are tied (setting "1"), a day value of zero is rejected.
            // Both "0" and "0.00" convert to 0.
            if (prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1") == "1" && System.Convert.ToDouble(txtValorDia.Text) == 0)
                throw new ApplicationException("El valor del día no es válido");
            if (!Validar.EsNumero(txtTotalViatico.Text))
                throw new ApplicationException("El total del viático no es válido");
            if (prcClasesGenerales.Configuracion(Config.ViaticoGastoPregunta, "S") == "S" && lstGastoAsignado.Items.Count.Equals(0))
                throw new ApplicationException("Debe asignar por lo menos un gasto");
            if (txtObservaciones.Text.Length > 400)
                throw new ApplicationException("Las observaciones superan la cantidad de caracteres valida (400)");
        }

        /// <summary>
        /// Recomputed only when the VlrDiaIgualVlrTotal setting is "1". It uses the destination of
        /// the last leg, mapped to its department and then its country, where -1 means not found.
        /// It also uses the basic pay, the honorarios flag, the employee and the start date. The
        /// field is emptied first, so a missing input leaves it blank.
        /// </summary>
        private void CalcularValorDia()
        {
            if (prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1") == "1")
            {
                txtValorDia.Text = string.Empty;
                List<OrigenDestino> origenDestino = GridViewToList();
                if (origenDestino.Count > 0)
                {
                    decimal codCiudadDestino = origenDestino.Last().CodCiudadDestino;
                    decimal codDepartamentoDestino = prcClasesGenerales.ObtenerCodDepartamentoXCodCiudad(codCiudadDestino);
                    decimal codPaisDestino = prcClasesGenerales.ObtenerCodPaisXCodDepartamento(codDepartamentoDestino);
                    // Only the country lookup is checked against -1; the department result is
                    // passed on as it came back.
                    if (!codPaisDestino.Equals(-1) && Validar.EsNumero(txtBasico.Text) && Validar.EsFecha(txtFechaIni.Text))
                    {
                        // Contract employees are recognised by the contract-date label that
                        // CargarDatosEmpleado made visible.
                        bool honorarios = lblFechaIniContrato.Visible;
                        txtValorDia.Text = prcSolicitudViatico.ObtenerValorViaticoDia(codPaisDestino, Convert.ToDecimal(txtBasico.Text), honorarios, codEmpleado, Fecha.ParseFecha(txtFechaIni.Text)).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Recalcula el valor existente, el valor del día y, según la configuración, el valor total
        /// </summary>
        private void RecalcularValores()
        {
            // The order matters. The grid row values are refreshed first, and the day value
            // second, because CalcularValorTotal reads both the grid and txtValorDia.
            CalcularViaticoValorExistente();
            CalcularValorDia();
            if (prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1") == "1")
                CalcularValorTotal();
        }

        /// <summary>
        /// With VTSolicitudPiden "S", the CDP field appears only when the selected rubro equals the
        /// ConsecutivoTipoRubroCDP setting ("0" when unset), and a non-numeric setting throws. For
        /// example, a setting of "3" with rubro "3" shows it. A hidden CDP is saved as an empty
        /// string.
        /// </summary>
        private void ValidarNumeroCDP()
        {
            if (prcClasesGenerales.Configuracion(Config.VTSolicitudPiden, "S") == "S")
            {
                string codTipoRubroCDP = prcClasesGenerales.Configuracion(Config.ConsecutivoTipoRubroCDP, "0");
                if (!Validar.EsNumero(codTipoRubroCDP))
                    throw new ApplicationException("La configuración que define el tipo de rubro correspondiente a CDP no es válida");
                if (ddlTipoRubro.SelectedValue.Equals(codTipoRubroCDP))
                {
                    lblNumeroCDP.Visible = true;
                    txtNumeroCDP.Visible = true;
                }
                else
                {
                    lblNumeroCDP.Visible = false;
                    txtNumeroCDP.Visible = false;
                }
            }
            else
            {
                lblNumeroCDP.Visible = false;
                txtNumeroCDP.Visible = false;
            }
        }

        /// <summary>
        /// Hidden first, then shown only when ViaticoMemoPregunta is "S" and the start date is a
        /// non-working day in the employee's calendar. The employee data is reloaded into the
        /// processor each time to get NumVinculacion for the calendar lookup. A hidden memorandum
        /// number is saved as an empty string.
        /// </summary>
        private void ValidarNumeroMemorando()
        {
            lblNumeroMemorando.Visible = false;
            txtNumeroMemorando.Visible = false;
            bool preguntarMemorando = prcClasesGenerales.Configuracion(Config.ViaticoMemoPregunta, "S") == "S";
            if (Validar.EsFecha(txtFechaIni.Text) & preguntarMemorando)
            {
                UtilHGBD ut = new UtilHGBD(motor);
                prcSolicitudViatico.CargarDatosEmpleado(codEmpleado);
                int codCalendario = ut.CodCalendario(prcSolicitudViatico.NumVinculacion);
                bool noHabil = ut.EsNoHabil(codCalendario, Fecha.ParseFecha(txtFechaIni.Text));
                if (noHabil)
                {
                    lblNumeroMemorando.Visible = true;
                    txtNumeroMemorando.Visible = true;
                }
            }
        }

        #endregion "Métodos"

        #region "Eventos"

        /// <summary>
        /// On a non-numeric selection the message is shown and the "other" field keeps its previous
        /// visibility.
        /// </summary>
        protected void ddlObjetoGasto_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsNumero(ddlObjetoGasto.SelectedValue))
                    throw new ApplicationException("El tipo de objeto gasto no es válido");
                HabilitarObjetoGastoOtro();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The start date drives the tipo de solicitud, the day count, the day value, the existing
        /// type values and memorandum visibility, so all of them are refreshed here. The finally
        /// block keeps ddlTipoSolicitud disabled whether or not a step fails.
        /// </summary>
        protected void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("La fecha inicial no es válida");
                ddlTipoSolicitud.Enabled = true;
                ddlTipoSolicitud.SelectedValue = prcSolicitudViatico.ObtenerTipoSolicitud(codEmpleado, Fecha.ParseFecha(txtFechaIni.Text));
                CalcularDias();
                RecalcularValores();
                ValidarNumeroMemorando();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            finally
            {
                ddlTipoSolicitud.Enabled = false;
            }
        }

        /// <summary>
        /// Only the day count and, when tied, the total are refreshed. The day value and type
        /// values depend on the start date, not the end date.
        /// </summary>
        protected void txtFechaFin_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsFecha(txtFechaFin.Text))
                    throw new ApplicationException("La fecha final no es válida");
                CalcularDias();
                if (prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1") == "1")
                    CalcularValorTotal();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Copies each selected expense into the assigned list as a new item, so the source list
        /// keeps it. ListItemCollection.Contains compares text and value, which skips expenses
        /// already assigned.
        /// </summary>
        protected void btnAdicionar_Click(object sender, EventArgs e)
        {
            try
            {
                ListItem li;
                foreach (ListItem item in lstGasto.Items)
                    if (item.Selected)
                    {
                        li = new ListItem(item.Text, item.Value);
                        if (!lstGastoAsignado.Items.Contains(li))
                            lstGastoAsignado.Items.Add(li);
                    }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Selected items are collected first, because removing them inside the loop would change
        /// the collection being enumerated. Remove matches by text and value. The dictionary is
        /// keyed by value, which btnAdicionar keeps unique for the same text.
        /// </summary>
        protected void btnEliminar_Click(object sender, EventArgs e)
        {
            try
            {
                Dictionary<string, string> remover = new Dictionary<string, string>();
                foreach (ListItem item in lstGastoAsignado.Items)
                {
                    if (item.Selected)
                        remover.Add(item.Value, item.Text);
                }
                foreach (KeyValuePair<string, string> i in remover)
                    lstGastoAsignado.Items.Remove(new ListItem(i.Value, i.Key));
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Checks access and validates again, then gathers the form into Insertar's arguments
        /// together with the request code. Hidden optional fields are sent as empty strings and a
        /// hidden route as "No aplica". Rubro "9" is sent when VTSolicitudPiden is not "S". On
        /// success it stores navigation state in session and redirects to the request list with a
        /// message flag.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarAcceso();
                ValidarFormulario();
                List<decimal> codGastos = new List<decimal>();
                foreach (ListItem item in lstGastoAsignado.Items)
                    codGastos.Add(decimal.Parse(item.Value));
                string objetoGastoOtro = (txtObjetoGastoOtro.Visible ? txtObjetoGastoOtro.Text.Trim() : string.Empty);
                string numeroCDP = (txtNumeroCDP.Visible ? txtNumeroCDP.Text.Trim() : string.Empty);
                string numeroMemorando = (txtNumeroMemorando.Visible ? txtNumeroMemorando.Text.Trim() : string.Empty);
                string rutaTerrestre = (txtRutaTerrestre.Visible ? txtRutaTerrestre.Text.Trim() : "No aplica");
                string codTipoRubro = "9";
                if (prcClasesGenerales.Configuracion(Config.VTSolicitudPiden, "S") == "S")
                    codTipoRubro = ddlTipoRubro.SelectedValue;
                // The legs and types are read from the grids, the only place unsaved edits are
                // kept.
                var origenDestino = GridViewToList();
                var tiposViatico = GridViewTipoViaticoToList();

                // The same date-and-time composition that ValidarFormulario has already checked,
                // so start is not after end.
                DateTime fechaIni = Fecha.ParseFecha(txtFechaIni.Text);
                DateTime hrMinIni = new DateTime(fechaIni.Year, fechaIni.Month, fechaIni.Day, Convert.ToInt32(ddlHoraIni.SelectedValue), Convert.ToInt32(ddlMinutosIni.SelectedValue), 0);
                DateTime fechaFin = Fecha.ParseFecha(txtFechaFin.Text);
                DateTime hrMinFin = new DateTime(fechaFin.Year, fechaFin.Month, fechaFin.Day, Convert.ToInt32(ddlHoraFin.SelectedValue), Convert.ToInt32(ddlMinutosFin.SelectedValue), 0);

                prcSolicitudViatico.Insertar(Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlObjetoGasto.SelectedValue), objetoGastoOtro, hrMinIni, hrMinFin, Convert.ToDecimal(txtNumeroDias.Text), Convert.ToDecimal(codTipoRubro), rutaTerrestre, Convert.ToDecimal(txtValorDia.Text), Convert.ToDecimal(txtTotalViatico.Text), ddlTipoSolicitud.SelectedValue, ddlModoSolicitud.SelectedValue, codGastos, numeroCDP, numeroMemorando, codSolicitudViatico.ToString(), origenDestino, tiposViatico, txtObservaciones.Text.Trim());
                // Records a navigation mode with the current path and query in session before
                // leaving the page.
                Session["Navegar"] = new Navegar(enumModoNavegar.ModificarControlY, Request.Url.PathAndQuery);
                Response.Redirect("Default.aspx?IdControl=SolicitudViaticoFltUC&MostrarMensaje=S");
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlModoSolicitud_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Uses the default cargarDatos true, so access is checked again and the stored
                // record is reloaded before the new mode's fields are enabled and cleared.
                ValidarModoSolicitud();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlTipoRubro_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty rubro shows a message and leaves CDP visibility unchanged.
                if (string.IsNullOrEmpty(ddlTipoRubro.SelectedValue))
                    throw new ApplicationException("El tipo de rubro no es válido");
                ValidarNumeroCDP();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion "Eventos"

        #region "Control Origen/Destino"

        /// <summary>
        /// Switches between the add-button panel and the leg entry panel and hides the accept
        /// button while entering. GestionarPanelesTipoViatico also sets btnAceptar.Visible, so
        /// whichever ran last decides it.
        /// </summary>
        private void GestionarPanelesOrigenDestino(bool agregarOrigenDestino)
        {
            pnlAgregarOrigenDestino.Visible = agregarOrigenDestino;
            pnlOrigenDestino.Visible = !agregarOrigenDestino;
            btnAceptar.Visible = agregarOrigenDestino;
        }

        /// <summary>
        /// Preselects the employee's work city, with its department and country. When the
        /// department lookup returns -1 nothing changes. When the department is found but the
        /// country returns -1, departments load for the currently selected country and cities for
        /// the department selected after that load.
        /// </summary>
        private void AsignarCiudadDefecto(DropDownList ddlPais, DropDownList ddlDepartamento, DropDownList ddlCiudad)
        {
            LsSel ls;

            // A non-numeric work city throws here, and the calling handler shows the message.
            decimal codCiudad = Convert.ToDecimal(txtCodCiudadUbicacionLaboral.Text);
            decimal codDepartamento = prcClasesGenerales.ObtenerCodDepartamentoXCodCiudad(codCiudad);
            if (codDepartamento != -1)
            {
                decimal codPais = prcClasesGenerales.ObtenerCodPaisXCodDepartamento(codDepartamento);
                if (codPais != -1)
                {
                    ddlPais.SelectedValue = codPais.ToString();
                    ls = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, false, false);
                    UtilVTWeb.CargarLista(ddlDepartamento, ls);
                    ddlDepartamento.SelectedValue = codDepartamento.ToString();
                    ls = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, false, false);
                    UtilVTWeb.CargarLista(ddlCiudad, ls);
                    ddlCiudad.SelectedValue = codCiudad.ToString();
                }
                else
                {
                    ls = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, false, false);
                    UtilVTWeb.CargarLista(ddlDepartamento, ls);
                    ls = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, false, false);
                    UtilVTWeb.CargarLista(ddlCiudad, ls);
                }
            }
        }

        /// <summary>
        /// Binds the stored legs; GridViewToList later rebuilds them from the grid's DataKeys.
        /// </summary>
        private void CargarOrigenDestino()
        {
            gvOrigenDestino.DataSource = prcSolicitudViatico.CargarOrigenDestino(codSolicitudViatico);
            gvOrigenDestino.DataBind();
        }

        /// <summary>
        /// The first leg's origin defaults to the employee's work city. Later legs and every
        /// destination reset to country "1" with its departments and cities, and then the entry
        /// panel opens.
        /// </summary>
        protected void btnOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                List<OrigenDestino> origenDestino = GridViewToList();
                if (origenDestino.Count == 0)
                    AsignarCiudadDefecto(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
                else
                {
                    ddlPaisOrigen.SelectedValue = "1";
                    CargarListaDepartamento(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
                }
                ddlPaisDestino.SelectedValue = "1";
                CargarListaDepartamento(ddlPaisDestino, ddlDepartamentoDestino, ddlCiudadDestino);
                GestionarPanelesOrigenDestino(false);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Adds a leg after requiring numeric, distinct origin and destination cities, rebinds the
        /// grid and closes the entry panel. Values are recalculated because the last leg's
        /// destination drives the day value and type values. For example, after legs A→B and B→C, C
        /// is the destination used.
        /// </summary>
        protected void btnAgregarOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsNumero(ddlCiudadOrigen.SelectedValue))
                    throw new ApplicationException("La ciudad de origen no es válida");
                if (!Validar.EsNumero(ddlCiudadDestino.SelectedValue))
                    throw new ApplicationException("La ciudad de destino no es válida");
                if (ddlCiudadOrigen.SelectedValue == ddlCiudadDestino.SelectedValue)
                    throw new ApplicationException("La ciudad de origen debe ser diferente a la ciudad de destino");
                List<OrigenDestino> origenDestino = GridViewToList();
                origenDestino.Add(new OrigenDestino { CodCiudadOrigen = Convert.ToDecimal(ddlCiudadOrigen.SelectedValue), CiudadOrigen = (ddlCiudadOrigen.SelectedItem.Text), CodCiudadDestino = Convert.ToDecimal(ddlCiudadDestino.SelectedValue), CiudadDestino = ddlCiudadDestino.SelectedItem.Text });
                gvOrigenDestino.DataSource = origenDestino;
                gvOrigenDestino.DataBind();
                GestionarPanelesOrigenDestino(true);
                RecalcularValores();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// CommandArgument is the row index; it is used to read that row's city pair. The first leg
        /// with the same pair is removed, which is an identical row if the pair repeats. The values
        /// are then recalculated for the new last destination.
        /// </summary>
        protected void gvOrigenDestino_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Eliminar")
                {
                    int index = Convert.ToInt32(e.CommandArgument);
                    decimal codCiudadOrigen = Convert.ToDecimal(gvOrigenDestino.DataKeys[index]["codciudadorigen"]);
                    decimal codCiudadDestino = Convert.ToDecimal(gvOrigenDestino.DataKeys[index]["codciudaddestino"]);
                    List<OrigenDestino> origenDestino = GridViewToList();
                    OrigenDestino item = origenDestino.Where(x => x.CodCiudadOrigen == codCiudadOrigen && x.CodCiudadDestino == codCiudadDestino).FirstOrDefault();
                    origenDestino.Remove(item);
                    gvOrigenDestino.DataSource = origenDestino;
                    gvOrigenDestino.DataBind();
                    RecalcularValores();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlPaisOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarListaDepartamento(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlDepartamentoOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarListaCiudad(ddlDepartamentoOrigen, ddlCiudadOrigen);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlPaisDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarListaDepartamento(ddlPaisDestino, ddlDepartamentoDestino, ddlCiudadDestino);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlDepartamentoDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarListaCiudad(ddlDepartamentoDestino, ddlCiudadDestino);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the unsaved legs from the grid's DataKeys row by row, in grid order, so Last()
        /// is the final leg. An empty grid gives an empty list.
        /// </summary>
        private List<OrigenDestino> GridViewToList()
        {
            List<OrigenDestino> origenDestino = new List<OrigenDestino>();
            if (gvOrigenDestino.Rows.Count > 0)
            {
                for (int i = 0; i < gvOrigenDestino.Rows.Count; i++)
                {
                    origenDestino.Add(new OrigenDestino
                    {
                        CodCiudadOrigen = Convert.ToDecimal(gvOrigenDestino.DataKeys[i]["codciudadorigen"]),
                        CiudadOrigen = gvOrigenDestino.DataKeys[i]["ciudadorigen"].ToString(),
                        CodCiudadDestino = Convert.ToDecimal(gvOrigenDestino.DataKeys[i]["codciudaddestino"]),
                        CiudadDestino = gvOrigenDestino.DataKeys[i]["ciudaddestino"].ToString()
                    });
                }
            }

            return origenDestino;
        }

        #endregion "Control Origen/Destino"

        #region "Control Tipo Viatico"

        /// <summary>
        /// Switches between the type add-button panel and the type entry panel, and also sets
        /// btnAceptar.Visible as GestionarPanelesOrigenDestino does.
        /// </summary>
        private void GestionarPanelesTipoViatico(bool agregarTipoViatico)
        {
            pnlAgregarTipoViatico.Visible = agregarTipoViatico;
            pnlTipoViatico.Visible = !agregarTipoViatico;
            btnAceptar.Visible = agregarTipoViatico;
        }

        private void CargarTipoViatico()
        {
            gvTipoViatico.DataSource = prcSolicitudViatico.CargarTipoViatico(codSolicitudViatico);
            gvTipoViatico.DataBind();
        }

        /// <summary>
        /// A valid start date and at least one leg are required, because type values are computed
        /// from both. The add button is disabled first, and CargarCamposTipoViatico enables it
        /// again at its end unless it throws.
        /// </summary>
        protected void btnTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("Debe seleccionar una fecha inicial antes de agregar tipos de viático");
                List<OrigenDestino> origenDestino = GridViewToList();
                if (origenDestino.Count == 0)
                    throw new ApplicationException("Debe seleccionar un origen/destino antes de agregar tipos de viático");
                ddlTipoViatico.SelectedValue = string.Empty;
                ddlSubTipoViatico.SelectedValue = string.Empty;
                btnAgregarTipoViatico.Enabled = false;
                GestionarPanelesTipoViatico(false);
                CargarCamposTipoViatico();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Removes the first row with the clicked row's type code, which btnAgregarTipoViatico
        /// keeps unique. Then it recomputes the total and route visibility, since the removed row
        /// may have carried the route flag.
        /// </summary>
        protected void gvTipoViatico_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Eliminar")
                {
                    int index = Convert.ToInt32(e.CommandArgument);
                    decimal codTipoViatico = Convert.ToDecimal(gvTipoViatico.DataKeys[index]["codtipoviatico"]);
                    List<SolicitudTipoViatico> tiposViatico = GridViewTipoViaticoToList();
                    SolicitudTipoViatico item = tiposViatico.Where(x => x.CodTipoViatico == codTipoViatico).FirstOrDefault();
                    tiposViatico.Remove(item);
                    gvTipoViatico.DataSource = tiposViatico;
                    gvTipoViatico.DataBind();
                    CalcularValorTotal();
                    HabilitarRutaTerrestre();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlTipoViatico_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloading subtypes also resets the value fields through CargarCamposTipoViatico.
                CargarSubTipoViatico();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlSubTipoViatico_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                CargarCamposTipoViatico();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtTVCantidad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularTotal();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtTVValor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularTotal();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Validates the subtype and each visible field; valor adicional may be left empty. A
        /// subtype already in the grid is rejected. Then the new row is appended. A control's
        /// Visible reads false while its parent panel is hidden, so these checks follow the panels
        /// set by CargarCamposTipoViatico.
        /// </summary>
        protected void btnAgregarTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsNumero(ddlSubTipoViatico.SelectedValue))
                    throw new ApplicationException("El tipo de viático no es válido");
                if (txtTVCantidad.Visible && !Validar.EsNumero(txtTVCantidad.Text))
                    throw new ApplicationException("La cantidad no es válida");
                if (txtTVValor.Visible && !Validar.EsNumero(txtTVValor.Text))
                    throw new ApplicationException("El valor no es válido");
                if (txtTVValorAdicional.Visible && !string.IsNullOrEmpty(txtTVValorAdicional.Text) && !Validar.EsNumero(txtTVValorAdicional.Text))
                    throw new ApplicationException("El valor adicional no es válido");
                List<SolicitudTipoViatico> tiposViatico = GridViewTipoViaticoToList();
                // Duplicate check by subtype code, which also makes single-row removal by code
                // unambiguous.
                if (tiposViatico.Where(x => x.CodTipoViatico == Convert.ToDecimal(ddlSubTipoViatico.SelectedValue)).Any())
                    throw new ApplicationException("Este tipo de viático ya fue agregado");
                SolicitudTipoViatico item = new SolicitudTipoViatico();
                item.CodTipoViatico = Convert.ToDecimal(ddlSubTipoViatico.SelectedValue);
                // The row label is built as "tipo/subtipo" from the two dropdown texts.
                item.TipoViatico = ddlTipoViatico.SelectedItem.Text + "/" + ddlSubTipoViatico.SelectedItem.Text;
                decimal valor;
                // Fields that CargarCamposTipoViatico blanked, or text that does not parse, are
                // stored as null.
                if (decimal.TryParse(txtTVCantidad.Text, out valor))
                    item.Cantidad = valor;
                else
                    item.Cantidad = null;
                if (decimal.TryParse(txtTVValor.Text, out valor))
                    item.Valor = valor;
                else
                    item.Valor = null;
                // SoloIda is null when the single-trip question was not shown for this subtype.
                if (chkVTSoloIda.Visible)
                    item.SoloIda = chkVTSoloIda.Checked;
                else
                    item.SoloIda = null;
                if (decimal.TryParse(txtTVValorAdicional.Text, out valor))
                    item.ValorAdicional = valor;
                else
                    item.ValorAdicional = null;
                if (decimal.TryParse(txtTVTotal.Text, out valor))
                    item.Total = valor;
                else
                    item.Total = null;
                tiposViatico.Add(item);
                gvTipoViatico.DataSource = tiposViatico;
                gvTipoViatico.DataBind();
                GestionarPanelesTipoViatico(true);
                CalcularValorTotal();
                HabilitarRutaTerrestre();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the type rows from DataKeys. Each optional field becomes null when
        /// IntentarDecimal returns the -1 sentinel, so a stored value of -1 also reads as null.
        /// soloida is read as an integer and converted to bool, so 0 gives false and 1 gives true.
        /// </summary>
        private List<SolicitudTipoViatico> GridViewTipoViaticoToList()
        {
            List<SolicitudTipoViatico> tiposViatico = new List<SolicitudTipoViatico>();
            if (gvTipoViatico.Rows.Count > 0)
            {
                SolicitudTipoViatico item;
                for (int i = 0; i < gvTipoViatico.Rows.Count; i++)
                {
                    item = new SolicitudTipoViatico();
                    item.CodTipoViatico = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["codtipoviatico"]);
                    item.TipoViatico = gvTipoViatico.DataKeys[i]["tipoviatico"].ToString();
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["cantidad"], -1) != -1) 
                        item.Cantidad = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["cantidad"]);
                    else item.Cantidad = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valor"], -1) != -1) 
                        item.Valor = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valor"]);
                    else item.Valor = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["soloida"], -1) != -1)
                        item.SoloIda = Convert.ToBoolean(Convert.ToInt32(gvTipoViatico.DataKeys[i]["soloida"]));
                    else item.SoloIda = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valoradicional"], -1) != -1)
                        item.ValorAdicional = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valoradicional"]);
                    else item.ValorAdicional = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["total"], -1) != -1)
                        item.Total = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["total"]);
                    else item.Total = null;
                    tiposViatico.Add(item);
                }
            }
            return tiposViatico;
        }

        /// <summary>
        /// Clears the subtypes and reloads them only for a numeric tipo; only then are the value
        /// fields refreshed.
        /// </summary>
        private void CargarSubTipoViatico()
        {
            LsSel ls;

            ddlSubTipoViatico.Items.Clear();
            if (Validar.EsNumero(ddlTipoViatico.SelectedValue))
            {
                ls = prcClasesGenerales.CargarListaSubTipoViatico(Convert.ToDecimal(ddlTipoViatico.SelectedValue), false, true, false);
                UtilVTWeb.CargarLista(ddlSubTipoViatico, ls);
                CargarCamposTipoViatico();
            }
        }

        /// <summary>
        /// Hides and blanks every entry field, then shows the ones whose option bits are set for
        /// the subtype. SoloIda defaults to checked, which means single trip. It starts unchecked
        /// only when the subtype asks, and that doubles the computed value. The add button is
        /// enabled at the end in every case.
        /// </summary>
        private void CargarCamposTipoViatico()
        {
            pnlTVCantidad.Visible = false;
            txtTVCantidad.Text = string.Empty;
            pnlTVValor.Visible = false;
            txtTVValor.Text = string.Empty;
            chkVTSoloIda.Visible = false;
            chkVTSoloIda.Checked = true;
            pnlTVValorAdicional.Visible = false;
            txtTVValorAdicional.Text = string.Empty;
            pnlTVTotal.Visible = false;
            txtTVTotal.Text = string.Empty;

            if (Validar.EsNumero(ddlSubTipoViatico.SelectedValue))
            {
                int opciones = prcClasesGenerales.ObtenerOpcionesTipoViatico(Convert.ToDecimal(ddlSubTipoViatico.SelectedValue));
                if ((opciones & (int)EnumOpcionSubTipoViatico.MuestraCantidad) == (int)EnumOpcionSubTipoViatico.MuestraCantidad) pnlTVCantidad.Visible = true;
                // The single-trip question is shown only when the value field is also shown.
                if ((opciones & (int)EnumOpcionSubTipoViatico.MuestraValor) == (int)EnumOpcionSubTipoViatico.MuestraValor)
                {
                    pnlTVValor.Visible = true;
                    if ((opciones & (int)EnumOpcionSubTipoViatico.PreguntaSoloIda) == (int)EnumOpcionSubTipoViatico.PreguntaSoloIda)
                    {
                        chkVTSoloIda.Visible = true;
                        chkVTSoloIda.Checked = false;
                    }
                }
                if ((opciones & (int)EnumOpcionSubTipoViatico.MuestraValorAdi) == (int)EnumOpcionSubTipoViatico.MuestraValorAdi) pnlTVValorAdicional.Visible = true;
                if ((opciones & (int)EnumOpcionSubTipoViatico.MuestraTotal) == (int)EnumOpcionSubTipoViatico.MuestraTotal) pnlTVTotal.Visible = true;

                // With day value tied to total and mode "A", the value is forced to 0 and locked.
                // Otherwise a computed value above 0 is locked and a 0 stays editable for manual
                // entry.
                string vlrDiaIgualTotal = prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1");
                if (vlrDiaIgualTotal == "1" && ddlModoSolicitud.SelectedValue == "A")
                {
                    txtTVValor.Text = "0";
                    txtTVValor.ReadOnly = true;
                }
                else if (pnlTVValor.Visible)
                {
                    // For example, a base of 75.25 with the box unchecked becomes 150.5 and rounds
                    // to 151.
                    txtTVValor.Text = CalcularViaticoValor(ddlSubTipoViatico.SelectedValue, chkVTSoloIda.Checked).ToString();
                    if (Convert.ToDecimal(txtTVValor.Text) > 0)
                        txtTVValor.ReadOnly = true;
                    else
                        txtTVValor.ReadOnly = false;
                }
                // txtTVTotal.Visible follows pnlTVTotal, so the total is computed only when that
                // panel is shown.
                if (txtTVTotal.Visible)
                    CalcularTotal();
            }
            btnAgregarTipoViatico.Enabled = true;
        }

        /// <summary>
        /// Refreshes only the first grid row whose subtype has the route flag, recomputing its
        /// Valor from the current start date and last destination, or 0 under tied settings in mode
        /// "A". Total is recalculated only if it had a value, as Cantidad × Valor + ValorAdicional
        /// with fallbacks 1, 0 and 0. For example, 2 × 100 + 30 gives 230. The grid is rebound to
        /// keep the change.
        /// </summary>
        private void CalcularViaticoValorExistente()
        {
            List<SolicitudTipoViatico> tiposViatico = GridViewTipoViaticoToList();
            SolicitudTipoViatico entity = tiposViatico.Where(x => (prcClasesGenerales.ObtenerOpcionesTipoViatico(x.CodTipoViatico) & (int)EnumOpcionSubTipoViatico.PuedeVerRutaTerrestre) == (int)EnumOpcionSubTipoViatico.PuedeVerRutaTerrestre).FirstOrDefault();
            if (entity != null)
            {
                string vlrDiaIgualTotal = prcClasesGenerales.Configuracion(Config.VlrDiaIgualVlrTotal, "1");
                if (vlrDiaIgualTotal == "1" && ddlModoSolicitud.SelectedValue == "A")
                {
                    if (entity.Valor.HasValue)
                        entity.Valor = 0;
                }
                else if (entity.Valor.HasValue)
                    entity.Valor = CalcularViaticoValor(entity.CodTipoViatico.ToString(), entity.SoloIda ?? true);
                if (entity.Total.HasValue)
                    entity.Total = (prcSolicitudViatico.IntentarDecimal(entity.Cantidad, 1) * prcSolicitudViatico.IntentarDecimal(entity.Valor, 0)) + prcSolicitudViatico.IntentarDecimal(entity.ValorAdicional, 0);
                gvTipoViatico.DataSource = tiposViatico;
                gvTipoViatico.DataBind();
            }
        }

        /// <summary>
        /// Returns 0 unless the subtype is numeric, the start date is valid and at least one leg
        /// exists. The base value uses the last leg's destination. A round trip doubles it and
        /// rounds to a whole number away from zero, while a single trip is returned unrounded.
        /// </summary>
        private decimal CalcularViaticoValor(string subTipoViatico, bool soloIda)
        {
            decimal valor = 0;
            if (Validar.EsNumero(subTipoViatico) && Validar.EsFecha(txtFechaIni.Text))
            {
                List<OrigenDestino> origenDestino = GridViewToList();
                if (origenDestino.Count > 0)
                {
                    decimal codCiudadDestino = origenDestino.Last().CodCiudadDestino;
                    valor = prcSolicitudViatico.ObtenerValorTipoViatico(Convert.ToDecimal(subTipoViatico), Fecha.ParseFecha(txtFechaIni.Text), codCiudadDestino);
                    if (!soloIda)
                        valor = decimal.Round(valor * 2, 0, MidpointRounding.AwayFromZero);
                }
            }
            return valor;
        }

        /// <summary>
        /// A hidden quantity counts as 1 and a non-numeric extra value as 0. The total is set only
        /// when quantity and value are numeric and the total is visible, and stays blank otherwise.
        /// For example, 3 × 40 + 15 gives 135.
        /// </summary>
        private void CalcularTotal()
        {
            txtTVTotal.Text = string.Empty;
            string cant = txtTVCantidad.Text;
            if (!txtTVCantidad.Visible)
                cant = "1";
            decimal valAdi = Validar.EsNumero(txtTVValorAdicional.Text) ? Convert.ToDecimal(txtTVValorAdicional.Text) : 0;
            if (Validar.EsNumero(cant) && Validar.EsNumero(txtTVValor.Text) && txtTVTotal.Visible)
                txtTVTotal.Text = ((Convert.ToDecimal(cant) * Convert.ToDecimal(txtTVValor.Text)) + valAdi).ToString();
        }

        protected void btnCancelarOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling just returns to the add-button panel; the grid is untouched.
                GestionarPanelesOrigenDestino(true);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnCancelarTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                GestionarPanelesTipoViatico(true);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// The route is shown when any type row's subtype has the route flag. Otherwise it is
        /// hidden and emptied, and btnAceptar then saves "No aplica".
        /// </summary>
        private void HabilitarRutaTerrestre()
        {
            List<SolicitudTipoViatico> tiposViatico = GridViewTipoViaticoToList();
            bool puedeVerRutaTerrestre = tiposViatico.Where(x => (prcClasesGenerales.ObtenerOpcionesTipoViatico(x.CodTipoViatico) & (int)EnumOpcionSubTipoViatico.PuedeVerRutaTerrestre) == (int)EnumOpcionSubTipoViatico.PuedeVerRutaTerrestre).Any();
            lblRutaTerrestre.Visible = puedeVerRutaTerrestre;
            txtRutaTerrestre.Visible = puedeVerRutaTerrestre;
            if (!puedeVerRutaTerrestre)
                txtRutaTerrestre.Text = string.Empty;
        }

        protected void txtTVValorAdicional_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularTotal();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Works on the current value text, not a fresh lookup: a non-numeric value becomes 0,
        /// unchecking doubles it and checking halves it, with each step rounded to a whole number
        /// away from zero. For example, 75.5 goes to 151 and back to 76.
        /// </summary>
        protected void chkVTSoloIda_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsNumero(txtTVValor.Text))
                    txtTVValor.Text = "0";
                if (!chkVTSoloIda.Checked)
                    txtTVValor.Text = decimal.Round(Convert.ToDecimal(txtTVValor.Text) * 2, 0, MidpointRounding.AwayFromZero).ToString();
                else
                    txtTVValor.Text = decimal.Round(Convert.ToDecimal(txtTVValor.Text) / 2, 0, MidpointRounding.AwayFromZero).ToString();
                if (txtTVTotal.Visible)
                    CalcularTotal();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion "Control Tipo Viatico"
    }
}
