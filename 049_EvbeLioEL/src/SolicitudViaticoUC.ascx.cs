/*
 * Serves a web form where the signed-in employee creates a travel allowance request or edits an
 * existing one, then saves it through SolicitudViaticoPrc.Insertar or Actualizar and redirects to
 * a listing control. OnInit builds one Motor from the session certificate and both process objects
 * on it, and Page_Load then reads the mode and codes from the request on every request, running
 * CargueInicial only on the first load. Unsaved travel legs and allowance types live only in the
 * two GridViews, and GridViewToList and GridViewTipoViaticoToList rebuild them from DataKeys on
 * every postback. Event handlers change those grids or the dates, then chain recalculations:
 * RecalcularValores or CalcularValorTotal for the form, and CalcularTotal inside the
 * allowance-type editor. Every handler catches its own exceptions, logs them through
 * UtilHG.EventoCatch and shows the message in lblMensajes instead of failing the page.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.VT.Proceso;
using EvbeLio.VT.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    /// <summary>
    /// Clase que representa la UC EL de solicitud de viatico
    /// </summary>
    public partial class SolicitudViaticoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Proceso Humano VT
        /// </summary>
        private SolicitudViaticoPrc prcSolicitudViatico;

        /// <summary>
        /// Proceso Humano VT
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// Modo: U / I
        /// </summary>
        private string modo; //U / I

        /// <summary>
        /// Motor de BD
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Código solicitud viatico
        /// </summary>
        private decimal codSolicitudViatico;

        /// <summary>
        /// Código empleado
        /// </summary>
        private decimal codEmpleado;

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The key-press limits passed to the client script are 499 and 399, one less than the
            // 500 and 400 character caps that ValidarFormulario enforces on the server for the
            // same two boxes.
            this.Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            txtObjetoGastoOtro.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(500 - 1));
            txtObservaciones.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(400 - 1));
            // Cleared on every request so the label only shows a message raised during the current
            // postback.
            lblMensajes.Text = string.Empty;
            // The process object is created anew in OnInit on each request, so this flag has to be
            // set again every time rather than only on first load.
            prcSolicitudViatico.EsHumanoEL = true;
            // The fields read here do not survive between requests, so they are refilled before
            // any event handler runs; the initial load runs once because the controls keep their
            // values across postbacks.
            AsignarParametros();
            if (!Page.IsPostBack) CargueInicial();
        }

        /// <summary>
        /// Inicializa página
        /// </summary>
        /// <param name="e">Argumentos</param>
        protected override void OnInit(EventArgs e)
        {
            // The Motor comes from the certificate stored in the session, and both process objects
            // share it, so every query in this control runs with the same user context.
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcSolicitudViatico = new SolicitudViaticoPrc(motor);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            // The fields are set up before the base call, so they are ready for Page_Load and for
            // every event handler that runs later in the request.
            base.OnInit(e);
        }

        /// <summary>
        /// Asignación de párametros de página
        /// </summary>
        private void AsignarParametros()
        {
            try
            {
                // Only "U" is tested for update behaviour; btnAceptar sends any other value down
                // the insert path, while ValidarFormulario applies its past-date rule only when
                // the value is exactly "I".
                modo = Page.Request.Params["Modo"];
                // The employee is always the signed-in user, whose certificate user name is read
                // as a decimal code, so the form never works on another employee's data.
                codEmpleado = Convert.ToDecimal(motor.Certificado.Usuario);
                // When the parameter is missing the field keeps its default of 0, which is the
                // case for a new request.
                if (!string.IsNullOrEmpty(Page.Request.Params["CodSolicitudViatico"]))
                    codSolicitudViatico = decimal.Parse(Page.Request.Params["CodSolicitudViatico"]);
            }
            catch (Exception eCatch)
            {
                // A bad parameter is logged and shown but does not stop the page; Page_Load still
                // goes on to CargueInicial.
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cargue inicial de datos
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                // The access check runs before anything is loaded, so a user who lacks permission
                // sees only the message and an empty form.
                if (modo.Equals("U") && !prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico, Convert.ToDecimal(motor.Certificado.Usuario)))
                    throw new ApplicationException(string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico));

                // The lists must be filled before CargarDatosEmpleado and CargarDatos assign
                // SelectedValue on them; a list without its items has nothing to select.
                CargarListas();
                // Employee data is loaded in both modes because later calculations read its
                // fields: txtBasico and the contract-field visibility in CalcularValorDia, and
                // txtCodCiudadUbicacionLaboral in AsignarCiudadDefecto.
                CargarDatosEmpleado(codEmpleado);

                if (modo.Equals("U"))
                {
                    // CargarDatos throws when the record is missing, which skips the rest of the
                    // setup and shows the message.
                    CargarDatos();
                    // A historic record is shown read-only: DeshabilitarControles switches off
                    // every input it reaches and a browser alert explains why, and the mode-based
                    // re-enabling further down is skipped.
                    if (prcSolicitudViatico.EsHistorico)
                    {
                        DeshabilitarControles(this.Controls, false);
                        this.Page.RegisterStartupScript("Ventana", "<script> " +
                                                                   "alert('Este registro no se puede editar, el viático es historico');" +
                                                                   "</script>");
                    }
                }

                // Type and mode are never edited directly; txtFechaIni_TextChanged sets the type
                // from the start date, and the mode keeps its loaded value ("N" for a new
                // request).
                ddlTipoSolicitud.Enabled = false;
                ddlModoSolicitud.Enabled = false;

                // These run after the dates and rubro have been loaded in update mode, so the
                // visibility of the CDP, memorandum and route fields matches the stored request.
                ValidarNumeroCDP();
                ValidarNumeroMemorando();
                HabilitarRutaTerrestre();

                // Each optional panel is visible only when its configuration entry returns "S".
                pnlInfoEmpleado.Visible = prcClasesGenerales.Configuracion(Config.InformacionEmpleadoViaticoActivo, "S") == "S";
                pnlTipoRubro.Visible = prcClasesGenerales.Configuracion(Config.TipoRubroViaticoActivo, "S") == "S";
                pnlGastosReconocidos.Visible = prcClasesGenerales.Configuracion(Config.FuncionalidadAdicionalGastosReconocidosActivo, "S") == "S";
                // When this setting is anything other than "1", the day value is hidden and set to
                // "0"; that still passes the numeric check in ValidarFormulario, whose zero check
                // applies only when the setting is "1".
                if (prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1") != "1")
                {
                    lblValorDia.Visible = false;
                    txtValorDia.Visible = false;
                    txtValorDia.Text = "0";
                }

                // Both sections start in their non-editing state, with the add panels visible and
                // the Save button shown.
                GestionarPanelesOrigenDestino(true);
                GestionarPanelesTipoViatico(true);

                // The label text comes from a configurable label, and "Objeto Gasto" is passed as
                // the second argument.
                lblObjetoGasto.Text = prcClasesGenerales.ObtenerEtiqueta("VTSolicitudObjetoGasto", "Objeto Gasto");

                // Mode-based enabling applies only to editable updates; new requests and historic
                // records never reach it.
                if (modo.Equals("U") && !prcSolicitudViatico.EsHistorico) HabilitarXModoSolicitud();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Deshabilitar Controles
        /// </summary>
        /// <param name="controls">controles</param>
        public void DeshabilitarControles(ControlCollection controls, bool habilitar = false)
        {
            // Types are matched exactly with GetType, so only these six control types change;
            // other controls such as check boxes and labels are left alone, and recursion only
            // goes into Panel children. Passing true re-enables the same controls, which
            // HabilitarXModoSolicitud does for chosen panels.
            foreach (var item in controls)
            {
                if (item.GetType() == typeof(TextBox))
                    ((TextBox)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(DropDownList))
                    ((DropDownList)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(Button))
                    ((Button)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(ListBox))
                    ((ListBox)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(LinkButton))
                    ((LinkButton)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(GridView))
                    ((GridView)(item)).Enabled = habilitar;

                else if (item.GetType() == typeof(Panel))
                    DeshabilitarControles(((Panel)(item)).Controls, habilitar);
            }
        }

        /// <summary>
        /// Carga los datos de solicitud viatico
        /// </summary>
        private void CargarDatos()
        {
            // Seleccionar loads the record into the process object, and Existe reports whether it
            // was found.
            prcSolicitudViatico.Seleccionar(codSolicitudViatico);
            if (prcSolicitudViatico.Existe)
            {
                ddlTipoSolicitud.SelectedValue = prcSolicitudViatico.TipoSolicitud;
                // The mode loaded here decides which fields HabilitarXModoSolicitud re-enables at
                // the end of CargueInicial.
                ddlModoSolicitud.SelectedValue = prcSolicitudViatico.ModoSolicitud;
                ddlObjetoGasto.SelectedValue = prcSolicitudViatico.CodObjetoGasto.ToString();
                // This must follow the object-of-expense selection, so the "other" box is visible
                // before the next line decides whether to fill it.
                HabilitarObjetoGastoOtro();
                if (txtObjetoGastoOtro.Visible && !prcSolicitudViatico.IsObjetoGastoOtroNull) txtObjetoGastoOtro.Text = prcSolicitudViatico.ObjetoGastoOtro;
                // Each stored date/time is split into a short-date text box plus hour and minute
                // lists; the lists use plain integers as values, so an hour of 9 selects value
                // "9", which is shown as "09".
                txtFechaIni.Text = prcSolicitudViatico.FechaIni.ToShortDateString();
                ddlHoraIni.SelectedValue = prcSolicitudViatico.FechaIni.Hour.ToString();
                ddlMinutosIni.SelectedValue = prcSolicitudViatico.FechaIni.Minute.ToString();
                txtFechaFin.Text = prcSolicitudViatico.FechaFin.ToShortDateString();
                ddlHoraFin.SelectedValue = prcSolicitudViatico.FechaFin.Hour.ToString();
                ddlMinutosFin.SelectedValue = prcSolicitudViatico.FechaFin.Minute.ToString();
                txtNumeroDias.Text = prcSolicitudViatico.NumeroDias.ToString();
                // The stored rubro overrides the default that CargarDatosEmpleado picked from the
                // employee's department, but only while the rubro feature is active.
                if (prcClasesGenerales.Configuracion(Config.TipoRubroViaticoActivo, "S") == "S")
                    ddlTipoRubro.SelectedValue = prcSolicitudViatico.CodTipoRubro.ToString();
                txtRutaTerrestre.Text = prcSolicitudViatico.RutaTerrestre;
                txtValorDia.Text = prcSolicitudViatico.ValorDia.ToString();
                txtTotalViatico.Text = prcSolicitudViatico.TotalViatico.ToString();
                // Assigned expenses are read from the database for this request code, replacing
                // anything in the list.
                CargarGastosAsignados();
                if (!prcSolicitudViatico.IsNumeroCDPNull) txtNumeroCDP.Text = prcSolicitudViatico.NumeroCDP;
                if (!prcSolicitudViatico.IsNumeroMemorandoNull) txtNumeroMemorando.Text = prcSolicitudViatico.NumeroMemorando;
                if (!prcSolicitudViatico.IsObservacionesNull) txtObservaciones.Text = prcSolicitudViatico.Observaciones;
                // Both grids are bound from the database here, and from then on their DataKeys
                // serve as the working lists that every later postback reads and rewrites.
                CargarOrigenDestino();
                CargarTipoViatico();
            }
            else
                throw new ApplicationException("No se puede editar. No se encontro el registro con identificador " + codSolicitudViatico);
        }

        /// <summary>
        /// Carga los datos del empleado
        /// </summary>
        /// <param name="codEmpleado">Codigo empleado</param>
        private void CargarDatosEmpleado(decimal codEmpleado)
        {
            // The process object loads the employee and sets ExisteEmpleado; a missing employee
            // aborts the whole initial load.
            prcSolicitudViatico.CargarDatosEmpleado(codEmpleado);
            if (!prcSolicitudViatico.ExisteEmpleado)
                throw new ApplicationException("El empleado seleccionado no tiene un registro actual válido");

            // Every employee field is shown read-only because it comes from the employee record
            // and the user does not type it.
            txtCodEmpleado.Text = codEmpleado.ToString();
            txtCodEmpleado.Enabled = false;
            txtEmpleado.Text = prcSolicitudViatico.Empleado;
            txtEmpleado.Enabled = false;
            txtFechaNacimiento.Text = prcSolicitudViatico.FechaNacimiento.ToShortDateString();
            txtFechaNacimiento.Enabled = false;
            if (!prcSolicitudViatico.IsMovilNull) txtNumeroCelular.Text = prcSolicitudViatico.Movil;
            txtNumeroCelular.Enabled = false;
            txtCargo.Text = prcSolicitudViatico.Cargo;
            txtCargo.Enabled = false;
            txtGrado.Text = prcSolicitudViatico.Grado;
            txtGrado.Enabled = false;
            txtDependencia.Text = prcSolicitudViatico.Dependencia;
            txtDependencia.Enabled = false;
            // A result of -1 means no rubro is tied to the employee's department, and the list
            // keeps its current selection.
            decimal codTipoRubro = prcSolicitudViatico.ObtenerTipoRubro(prcSolicitudViatico.CodDependencia);
            if (codTipoRubro != -1) ddlTipoRubro.SelectedValue = codTipoRubro.ToString();
            txtBasico.Text = prcSolicitudViatico.Basico.ToString();
            txtBasico.Enabled = false;
            // A null contract number switches the form between salaried and contract layouts;
            // CalcularValorDia later reads lblFechaIniContrato.Visible as its Honorarios flag, so
            // this branch also changes the day value calculation.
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
            // The contract fields are disabled after either branch, so they are never editable
            // even when they are visible.
            txtFechaIniContrato.Enabled = false;
            txtFechaFinContrato.Enabled = false;
            txtNumeroContrato.Enabled = false;
            txtCentroCosto.Text = prcSolicitudViatico.CentroCosto;
            txtCentroCosto.Enabled = false;
            // The work city code is kept in a text box so AsignarCiudadDefecto can read it on
            // later postbacks as the default origin.
            txtCodCiudadUbicacionLaboral.Text = prcSolicitudViatico.CodCiudadUbicacionLaboral.ToString();
        }

        /// <summary>
        /// Habilita controles según el modo de solicitud
        /// </summary>
        private void HabilitarXModoSolicitud()
        {
            // Mode "N" leaves the form as loaded; any other mode first disables every reachable
            // input and then re-enables a subset, with btnAceptar always turned back on so the
            // change can be saved.
            if (ddlModoSolicitud.SelectedValue.Equals("N")) return;

            DeshabilitarControles(this.Controls, false);
            btnAceptar.Enabled = true;
            switch (ddlModoSolicitud.SelectedValue)
            {
                // Mode "A" opens only the allowance-type panels, the total, the land route and the
                // observations.
                case "A":
                    DeshabilitarControles(pnlAgregarTipoViatico.Controls, true);
                    DeshabilitarControles(pnlTipoViatico.Controls, true);
                    txtTotalViatico.Enabled = true;
                    txtRutaTerrestre.Enabled = true;
                    txtObservaciones.Enabled = true;
                    break;
                // Mode "P" opens dates, times, memorandum, days, day value, total and
                // observations, and leaves the types and legs locked.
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
                    break;
                // Mode "M" opens the widest set: legs, object of expense, dates, rubro, types,
                // route, values and the expense lists. A mode that matches no case leaves only
                // btnAceptar enabled.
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
        /// Calcula los días de viéticos
        /// </summary>
        private void CalcularDias()
        {
            // Cleared first so that invalid dates leave the field empty, which ValidarFormulario
            // then rejects as a non-numeric day count.
            txtNumeroDias.Text = string.Empty;
            // Only the date parts are passed; the hour and minute lists play no part in the day
            // count.
            if (Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaFin.Text))
                txtNumeroDias.Text = prcSolicitudViatico.ObtenerDias(Fecha.ParseFecha(txtFechaIni.Text), Fecha.ParseFecha(txtFechaFin.Text)).ToString();
        }

        /// <summary>
        /// Calcula el valor total
        /// </summary>
        private void CalcularValorTotal()
        {
            // A result of 0 leaves the total empty, so saving then fails with the non-numeric
            // total message instead of storing zero.
            txtTotalViatico.Text = string.Empty;
            // The total is computed from the rows currently in the type grid, the day value, the
            // day count and the request mode.
            List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();
            decimal valor = prcSolicitudViatico.CalcularTotalViatico(txtValorDia.Text, txtNumeroDias.Text, lstSolicitudTipoViatico, ddlModoSolicitud.SelectedValue);
            if (valor != 0) txtTotalViatico.Text = valor.ToString();
        }

        /// <summary>
        /// Cargar las listas desplegables
        /// </summary>
        private void CargarListas()
        {
            // The mode list defaults to "N"; for a new request it stays there because the list is
            // disabled, and Insertar receives that value.
            LsSel lsDatos = prcClasesGenerales.CargarModoSolicitud();
            UtilVTWeb.CargarLista(ddlModoSolicitud, lsDatos);
            ddlModoSolicitud.SelectedValue = "N";

            lsDatos = prcClasesGenerales.CargarListaObjetoGasto(false, true);
            UtilVTWeb.CargarLista(ddlObjetoGasto, lsDatos);
            // The initial object of expense comes from configuration; a non-numeric setting
            // selects the item whose value is the empty string.
            string objetoGastoInicial = prcClasesGenerales.Configuracion(Config.ValorInicialObjetoGastoSolicitud, "");
            if (Validar.EsNumero(objetoGastoInicial)) ddlObjetoGasto.SelectedValue = objetoGastoInicial;
            else ddlObjetoGasto.SelectedValue = string.Empty;

            // Run after the initial selection so the "other" text box matches it from the first
            // render.
            HabilitarObjetoGastoOtro();

            lsDatos = prcClasesGenerales.CargarListaTipoRubro(false, true);
            UtilVTWeb.CargarLista(ddlTipoRubro, lsDatos);
            lsDatos = prcClasesGenerales.CargarListaGasto(false);
            UtilVTWeb.CargarLista(lstGasto, lsDatos);
            lsDatos = prcClasesGenerales.CargarListaPais(false, true);
            // Both country lists are bound to the same data.
            UtilVTWeb.CargarLista(ddlPaisOrigen, lsDatos);
            UtilVTWeb.CargarLista(ddlPaisDestino, lsDatos);
            // The hour lists get values 0 to 23 and the minute lists 0 to 59.
            CargarTiempo(ddlHoraIni, 24);
            CargarTiempo(ddlHoraFin, 24);
            CargarTiempo(ddlMinutosIni, 60);
            CargarTiempo(ddlMinutosFin, 60);
            lsDatos = prcClasesGenerales.CargarListaTipoViatico(false, true);
            UtilVTWeb.CargarLista(ddlTipoViatico, lsDatos);
            // The subtype list depends on the type just selected, so it is loaded last.
            CargarSubTipoViatico();
        }

        /// <summary>
        /// Cargar tiempo en dropdown list
        /// </summary>
        /// <param name="ddl">Dropdown list</param>
        /// <param name="cantidad">cantidad</param>
        private void CargarTiempo(DropDownList ddl, int cantidad)
        {
            // Binding a dictionary exposes each entry's Key and Value properties; with cantidad 24
            // the values are "0" to "23" and the texts "00" to "23", so value "7" is shown as
            // "07".
            Dictionary<int, string> dc = new Dictionary<int, string>();
            for (int i = 0; i < cantidad; i++)
                dc.Add(i, i.ToString().PadLeft(2, '0'));

            ddl.DataSource = dc;
            ddl.DataTextField = "Value";
            ddl.DataValueField = "Key";
            ddl.DataBind();
        }

        /// <summary>
        /// Carga lista departamento
        /// </summary>
        /// <param name="ddlPais">País</param>
        /// <param name="ddlDepartamento">Departamento</param>
        /// <param name="ddlCiudad">Ciudad</param>
        private void CargarListaDepartamento(DropDownList ddlPais, DropDownList ddlDepartamento, DropDownList ddlCiudad)
        {
            // When the country value is not numeric only the department list is emptied; otherwise
            // departments are reloaded and the cascade continues to cities for the first
            // department.
            ddlDepartamento.Items.Clear();
            if (Validar.EsNumero(ddlPais.SelectedValue))
            {
                LsSel lsDatos = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, true);
                UtilVTWeb.CargarLista(ddlDepartamento, lsDatos);
                CargarListaCiudad(ddlDepartamento, ddlCiudad);
            }
        }

        /// <summary>
        /// Carga lista ciudad
        /// </summary>
        /// <param name="ddlDepartamento">Departamento</param>
        /// <param name="ddlCiudad">Ciudad</param>
        private void CargarListaCiudad(DropDownList ddlDepartamento, DropDownList ddlCiudad)
        {
            // The city list is emptied and refilled only for a numeric department.
            ddlCiudad.Items.Clear();
            if (Validar.EsNumero(ddlDepartamento.SelectedValue))
            {
                LsSel lsDatos = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, true);
                UtilVTWeb.CargarLista(ddlCiudad, lsDatos);
            }
        }

        /// <summary>
        /// Carga los gastos asignados
        /// </summary>
        private void CargarGastosAsignados()
        {
            // Cleared before loading so that repeated loads do not duplicate entries.
            lstGastoAsignado.Items.Clear();
            LsSel lsDatos = prcClasesGenerales.CargarListaViaticoGasto(codSolicitudViatico);
            UtilVTWeb.CargarLista(lstGastoAsignado, lsDatos);
        }

        /// <summary>
        /// Habilitar objeto gasto otro
        /// </summary>
        private void HabilitarObjetoGastoOtro()
        {
            // The "other" text box appears only when the selected object of expense equals the
            // configured ObjetoGastoOtro value, with "99" passed as the second argument.
            if (ddlObjetoGasto.SelectedValue.Equals(prcClasesGenerales.Configuracion(Config.ObjetoGastoOtro, "99")))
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
        /// Se valida el formulario
        /// </summary>
        private void ValidarFormulario()
        {
            // Checks run in order and the first failure throws an ApplicationException, whose
            // message btnAceptar shows; nothing is saved unless every check passes.
            if (string.IsNullOrEmpty(txtEmpleado.Text))
                throw new ApplicationException("El empleado seleccionado no tiene un registro actual válido");

            // At least one travel leg must exist in the grid.
            if (gvOrigenDestino.Rows.Count == 0)
                throw new ApplicationException("Debe cargar por lo menos un origen/destino");

            if (!Validar.EsNumero(ddlObjetoGasto.SelectedValue))
                throw new ApplicationException("El tipo de objeto gasto no es válido");

            // The free-text field is required and capped at 500 characters, but only while it is
            // visible.
            if (txtObjetoGastoOtro.Visible && string.IsNullOrEmpty(txtObjetoGastoOtro.Text.Trim()))
                throw new ApplicationException("El objeto gasto otro no es válido");
            if (txtObjetoGastoOtro.Visible && txtObjetoGastoOtro.Text.Length > 500)
                throw new ApplicationException("El objeto gasto otro supera la cantidad de caracteres valida (500)");

            if (!Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial (Desde) no es válida");
            if (!Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final (Hasta) no es válida");

            // Date and time are combined, for example a start date with hour 14 and minute 30
            // gives 14:30 on that day; equal start and end times pass.
            DateTime fIni = Fecha.ParseFecha(txtFechaIni.Text);
            DateTime dIni = new DateTime(fIni.Year, fIni.Month, fIni.Day,
                                        Convert.ToInt32(ddlHoraIni.SelectedValue), Convert.ToInt32(ddlMinutosIni.SelectedValue), 0);
            DateTime fFin = Fecha.ParseFecha(txtFechaFin.Text);
            DateTime dFin = new DateTime(fFin.Year, fFin.Month, fFin.Day,
                                        Convert.ToInt32(ddlHoraFin.SelectedValue), Convert.ToInt32(ddlMinutosFin.SelectedValue), 0);
            if (dIni > dFin)
                throw new ApplicationException("La fecha inicial debe ser menor a la final");

            bool SolicitudesMismoDia;
            SolicitudesMismoDia = prcClasesGenerales.Configuracion(Config.SolicitudesMismoDia, "S") == "S";

            // For new requests with SolicitudesMismoDia set to "S", a start date of today plus one
            // day is tomorrow at midnight, which is later than now and passes, while yesterday
            // plus one day is today at midnight, which is earlier and is rejected.
            if (modo.Equals("I") && SolicitudesMismoDia)
                if (Fecha.ParseFecha(txtFechaIni.Text).AddDays(1) < DateTime.Now)
                    throw new ApplicationException("La fecha inicial no puede ser menor a la fecha actual");

            if (!Validar.EsNumero(txtNumeroDias.Text))
                throw new ApplicationException("El número de días no es válido");

            // Mode "P" may be saved without any allowance type; every other mode needs at least
            // one.
            if (!ddlModoSolicitud.SelectedValue.Equals("P") && gvTipoViatico.Rows.Count == 0)             
                throw new ApplicationException("Debe cargar por lo menos un tipo viático");

            if (prcClasesGenerales.Configuracion(Config.TipoRubroViaticoActivo, "S") == "S" && !Validar.EsNumero(ddlTipoRubro.SelectedValue))
                throw new ApplicationException("El tipo de rubro no es válido");

            // The route is required only while HabilitarRutaTerrestre shows it.
            if (txtRutaTerrestre.Visible && string.IsNullOrEmpty(txtRutaTerrestre.Text.Trim()))
                throw new ApplicationException("La ruta terrestre no es válida");

            if (!Validar.EsNumero(txtValorDia.Text))
                throw new ApplicationException("El valor del día no es válido");
            // A zero day value is rejected only when the setting is "1", which is also the setting
            // that makes CalcularValorDia compute it.
            if (prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1") == "1" && Convert.ToDouble(txtValorDia.Text) == 0)
                throw new ApplicationException("El valor del día no es válido");

            if (!Validar.EsNumero(txtTotalViatico.Text))
                throw new ApplicationException("El total del viático no es válido");

            // When the recognized-expenses feature is on, at least one assigned expense is
            // required.
            if (prcClasesGenerales.Configuracion(Config.FuncionalidadAdicionalGastosReconocidosActivo, "S") == "S" && lstGastoAsignado.Items.Count.Equals(0))
                throw new ApplicationException("Debe asignar por lo menos un gasto");

            // The CDP and memorandum numbers are required only while ValidarNumeroCDP and
            // ValidarNumeroMemorando show their fields.
            if (txtNumeroCDP.Visible && string.IsNullOrEmpty(txtNumeroCDP.Text.Trim()))
                throw new ApplicationException("El numero de CDP no es válido");

            if (txtNumeroMemorando.Visible && string.IsNullOrEmpty(txtNumeroMemorando.Text.Trim()))
                throw new ApplicationException("El numero de memorando no es válido");

            // Observations are capped at 400 characters, matching the client-side key-press limit
            // set in Page_Load.
            if (txtObservaciones.Text.Length > 400)
                throw new ApplicationException("Las observaciones superan la cantidad de caracteres valida (400)");

        }

        #region Valor día

        /// <summary>
        /// Calcula el valor del día
        /// </summary>
        private void CalcularValorDia()
        {
            // The day value is computed only when the setting is "1"; otherwise the field keeps
            // whatever it holds. It starts cleared, so missing inputs leave it empty.
            if (prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1") == "1")
            {
                txtValorDia.Text = string.Empty;
                List<OrigenDestino> lst = GridViewToList();
                if (lst.Count > 0)
                {
                    // The destination of the last leg in the grid is used, which is the one added
                    // most recently; its city is mapped to a department and then to a country,
                    // with -1 meaning not found.
                    decimal codCiudadDestino = lst.Last().CodCiudadDestino;
                    decimal codDepartamento = prcClasesGenerales.ObtenerCodDepartamentoXCodCiudad(codCiudadDestino);
                    decimal codPais = prcClasesGenerales.ObtenerCodPaisXCodDepartamento(codDepartamento);
                            if (!codPais.Equals(-1) && Validar.EsNumero(txtBasico.Text) && Validar.EsFecha(txtFechaIni.Text))
                            {
                                // Whether contract fields are visible marks the employee as paid
                                // by fees rather than salary, which changes the rate looked up.
                                bool Honorarios = lblFechaIniContrato.Visible;
                                txtValorDia.Text = prcSolicitudViatico.ObtenerValorViaticoDia(codPais, Convert.ToDecimal(txtBasico.Text), Honorarios, codEmpleado, Fecha.ParseFecha(txtFechaIni.Text)).ToString();
                            }
                }
            }
        }

        /// <summary>
        /// Recalcula el valor existente, el valor del día y, según la configuración, el valor total
        /// </summary>
        private void RecalcularValores()
        {
            // Order matters: existing type rows are repriced first, then the day value, and only
            // then the total, which reads both the repriced grid and the new day value.
            CalcularViaticoValorExistente();
            CalcularValorDia();
            if (prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1") == "1") CalcularValorTotal();
        }

        #endregion

        /// <summary>
        /// Valida el número de CDP
        /// </summary>
        private void ValidarNumeroCDP()
        {
            // The CDP field is shown only when the rubro feature is on and the selected rubro
            // equals the configured RubroHonorarios value; a non-numeric configuration value
            // throws.
            if (prcClasesGenerales.Configuracion(Config.TipoRubroViaticoActivo, "S") == "S")
            {
                string cdp = prcClasesGenerales.Configuracion(Config.RubroHonorarios, "0");
                if (!Validar.EsNumero(cdp))
                    throw new ApplicationException("La configuración que define el tipo de rubro correspondiente a CDP no es válida");
                if (ddlTipoRubro.SelectedValue.Equals(cdp))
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
        /// Valida si debe o no ingresar número memorando
        /// </summary>
        private void ValidarNumeroMemorando()
        {
            // Hidden by default and shown only when the start date is a non-working day on the
            // employee's calendar.
            lblNumeroMemorando.Visible = false;
            txtNumeroMemorando.Visible = false;
            bool SolicitudesMismoDia;
            SolicitudesMismoDia = prcClasesGenerales.Configuracion(Config.SolicitudesMismoDia, "S") == "S";
            if (Validar.EsFecha(txtFechaIni.Text) && SolicitudesMismoDia)
            {
                UtilHGBD h = new UtilHGBD(motor);
                // The employee is loaded again because the process object is recreated each
                // request and NumVinculacion is needed to find the employee's calendar.
                prcSolicitudViatico.CargarDatosEmpleado(codEmpleado);
                int calendario = h.CodCalendario(prcSolicitudViatico.NumVinculacion);
				bool esNoHabil = h.EsNoHabil(calendario, Fecha.ParseFecha(txtFechaIni.Text));
                if (esNoHabil)
                {
                    lblNumeroMemorando.Visible = true;
                    txtNumeroMemorando.Visible = true;
                }
            }
        }

        #region Eventos

        /// <summary>
        /// Cambio selección de objeto e gasto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlObjetoGasto_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric selection is rejected before the "other" box visibility is
                // updated.
                if (!Validar.EsNumero(ddlObjetoGasto.SelectedValue))
                    throw new ApplicationException("El tipo de objeto gasto no es válido");
                HabilitarObjetoGastoOtro();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio fecha inicial
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("La fecha inicial no es válida");

                // The type list is switched on only while its value is set, and the finally block
                // switches it off again even when an error occurs.
                ddlTipoSolicitud.Enabled = true;

                // The request type is derived from the employee and the start date, so it changes
                // whenever the start date changes.
                ddlTipoSolicitud.SelectedValue = prcSolicitudViatico.ObtenerTipoSolicitud(codEmpleado, Fecha.ParseFecha(txtFechaIni.Text));
                // Days come first because the total reads txtNumeroDias; RecalcularValores then
                // reprices the types and the day value, both of which depend on the start date.
                CalcularDias();
                RecalcularValores();

                // The memorandum requirement depends on whether the new start date is a working
                // day.
                ValidarNumeroMemorando();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
            finally
            {
                ddlTipoSolicitud.Enabled = false;
            }
        }

        /// <summary>
        /// Cambio de fecha final
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtFechaFin_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!Validar.EsFecha(txtFechaFin.Text))
                    throw new ApplicationException("La fecha final no es válida");

                CalcularDias();
                // A new end date changes only the day count and the total; the day value and type
                // prices depend on the start date and stay as they are.
                if (prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1") == "1") CalcularValorTotal();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de adicionar gasto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAdicionar_Click(object sender, EventArgs e)
        {
            try
            {
                // Only selected items are copied; ListItem equality compares text and value, so an
                // expense already assigned is not added twice.
                foreach (ListItem uItem in lstGasto.Items)
                {
                    if (uItem.Selected)
                    {
                        ListItem item = new ListItem(uItem.Text, uItem.Value);
                        if (!lstGastoAsignado.Items.Contains(item))
                            lstGastoAsignado.Items.Add(item);
                    }
                }
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de eliminar gasto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnEliminar_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected items are collected first and removed afterwards, because removing from
                // Items while enumerating it would break the loop.
                Dictionary<string, string> lstGastoRemover = new Dictionary<string, string>();
                foreach (ListItem uItem in lstGastoAsignado.Items)
                {
                    if (uItem.Selected)
                    {
                        lstGastoRemover.Add(uItem.Value, uItem.Text);
                    }
                }
                foreach (KeyValuePair<string, string> item in lstGastoRemover)
                {
                    // Removal builds a new ListItem and relies on ListItem equality by text and
                    // value to find the original.
                    lstGastoAsignado.Items.Remove(new ListItem(item.Value, item.Key));
                }
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de aceptar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Access is checked again on save, not only on the first load.
                if (modo.Equals("U") && !prcClasesGenerales.TieneAccesoASolicitudEL(codSolicitudViatico, Convert.ToDecimal(motor.Certificado.Usuario)))
                    throw new ApplicationException(string.Format("No tiene permiso para acceder a la solicitud {0}", codSolicitudViatico));

                ValidarFormulario();

                // Assigned expense codes are parsed from the list item values.
                List<decimal> lstCodGastoAsignado = new List<decimal>();
                foreach (ListItem uItem in lstGastoAsignado.Items)
                {
                    lstCodGastoAsignado.Add(decimal.Parse(uItem.Value));
                }

                // Hidden fields are sent as empty strings, except the land route, which is sent as
                // "No aplica".
                string objetoGastoOtro = txtObjetoGastoOtro.Visible ? txtObjetoGastoOtro.Text.Trim() : string.Empty;
                string numeroCDP = txtNumeroCDP.Visible ? txtNumeroCDP.Text.Trim() : string.Empty;
                string numeroMemorando = txtNumeroMemorando.Visible ? txtNumeroMemorando.Text.Trim() : string.Empty;
                string rutaTerrestre = txtRutaTerrestre.Visible ? txtRutaTerrestre.Text.Trim() : "No aplica";
                // The fixed rubro "9" is used whenever the rubro feature is off.
                string rubro = "9";
                if (prcClasesGenerales.Configuracion(Config.TipoRubroViaticoActivo, "S") == "S") rubro = ddlTipoRubro.SelectedValue;
                // Both grids are converted back to lists so the unsaved legs and types are saved
                // with the request.
                List<OrigenDestino> lstOrigenDestino = GridViewToList();
                List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();
                DateTime fIni = Fecha.ParseFecha(txtFechaIni.Text);
                DateTime dIni = new DateTime(fIni.Year, fIni.Month, fIni.Day,
                                            Convert.ToInt32(ddlHoraIni.SelectedValue), Convert.ToInt32(ddlMinutosIni.SelectedValue), 0);
                DateTime fFin = Fecha.ParseFecha(txtFechaFin.Text);
                DateTime dFin = new DateTime(fFin.Year, fFin.Month, fFin.Day,
                                            Convert.ToInt32(ddlHoraFin.SelectedValue), Convert.ToInt32(ddlMinutosFin.SelectedValue), 0);
                // Update passes the request code and no mode; insert passes the employee code, the
                // mode and an extra empty string, so the two calls take different argument lists.
                if (modo.Equals("U"))
                    prcSolicitudViatico.Actualizar(
                        codSolicitudViatico,
                        Convert.ToDecimal(ddlObjetoGasto.SelectedValue),
                        objetoGastoOtro,
                        dIni,
                        dFin,
                        Convert.ToDecimal(txtNumeroDias.Text),
                        Convert.ToDecimal(rubro),
                        rutaTerrestre,
                        Convert.ToDecimal(txtValorDia.Text),
                        Convert.ToDecimal(txtTotalViatico.Text),
                        ddlTipoSolicitud.SelectedValue,
                        lstCodGastoAsignado,
                        numeroCDP,
                        numeroMemorando,
                        lstOrigenDestino,
                        lstSolicitudTipoViatico,
                        txtObservaciones.Text.Trim()
                        );
                else
                    prcSolicitudViatico.Insertar(
                        codEmpleado,
                        Convert.ToDecimal(ddlObjetoGasto.SelectedValue),
                        objetoGastoOtro,
                        dIni,
                        dFin,
                        Convert.ToDecimal(txtNumeroDias.Text),
                        Convert.ToDecimal(rubro),
                        rutaTerrestre,
                        Convert.ToDecimal(txtValorDia.Text),
                        Convert.ToDecimal(txtTotalViatico.Text),
                        ddlTipoSolicitud.SelectedValue,
                        ddlModoSolicitud.SelectedValue,
                        lstCodGastoAsignado,
                        numeroCDP,
                        numeroMemorando,
                        string.Empty,
                        lstOrigenDestino,
                        lstSolicitudTipoViatico,
                        txtObservaciones.Text.Trim()
                        );
                // A Navegar object holding Regresar and this page's path and query is stored in
                // the session before leaving.
                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Regresar, Request.Url.PathAndQuery);

                // The redirect asks the listing control to show its message after a successful
                // save.
                Response.Redirect("Default.aspx?IdControl=SolicitudViaticoFltUC&MostrarMensaje=S");
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el tipo de rubro
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlTipoRubro_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty rubro selection is rejected before the CDP visibility is recalculated.
                if (string.IsNullOrEmpty(ddlTipoRubro.SelectedValue))
                    throw new ApplicationException("El tipo de rubro no es válido");

                ValidarNumeroCDP();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        #endregion

        #region Origen Destino

        /// <summary>
        /// Gestiona los paneles en el origen/destino
        /// </summary>
        /// <param name="agregarOrigenDestino">Agregar origen/destino</param>
        private void GestionarPanelesOrigenDestino(bool agregarOrigenDestino)
        {
            // Passing true shows the add panel and the Save button; passing false shows the leg
            // editor and hides Save, so a request cannot be saved halfway through an entry.
            pnlAgregarOrigenDestino.Visible = agregarOrigenDestino;
            pnlOrigenDestino.Visible = !agregarOrigenDestino;
            btnAceptar.Visible = agregarOrigenDestino;
        }

        /// <summary>
        /// Asigna la ciudad de origen a la ubicación laboral por defecto
        /// </summary>
        /// <param name="ddlPais">País</param>
        /// <param name="ddlDepartamento">Departamento</param>
        /// <param name="ddlCiudad">Ciudad</param>
        private void AsignarCiudadDefecto(
            DropDownList ddlPais,
            DropDownList ddlDepartamento,
            DropDownList ddlCiudad)
        {
            // The origin lists are preset to the employee's work city; -1 from either lookup means
            // not found, and when the department is not found nothing changes.
            decimal codCiudad = Convert.ToDecimal(txtCodCiudadUbicacionLaboral.Text);
            decimal codDepartamento = prcClasesGenerales.ObtenerCodDepartamentoXCodCiudad(codCiudad);
            if (codDepartamento != -1)
            {
                // When the country is found, each list is filled without its extra item and the
                // matching country, department and city are selected in turn.
                decimal codPais = prcClasesGenerales.ObtenerCodPaisXCodDepartamento(codDepartamento);
                if (codPais != -1)
                {
                    ddlPais.SelectedValue = codPais.ToString();
                    LsSel lsDatos = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, false);
                    UtilVTWeb.CargarLista(ddlDepartamento, lsDatos);
                    ddlDepartamento.SelectedValue = codDepartamento.ToString();
                    lsDatos = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, false);
                    UtilVTWeb.CargarLista(ddlCiudad, lsDatos);
                    ddlCiudad.SelectedValue = codCiudad.ToString();
                }
                else
                {
                    //Se crea la estructura n de paises
                    LsSel lsDatos = prcClasesGenerales.CargarListaDepartamento(Convert.ToDecimal(ddlPais.SelectedValue), false, false);
                    // When the country is not found, the departments of the currently selected
                    // country are loaded, then the cities of whichever department ends up
                    // selected.
                    UtilVTWeb.CargarLista(ddlDepartamento, lsDatos);

                    //Se crean las listas de ciudades si hay
                    lsDatos = prcClasesGenerales.CargarListaCiudad(Convert.ToDecimal(ddlDepartamento.SelectedValue), false, false);
                    UtilVTWeb.CargarLista(ddlCiudad, lsDatos);
                }
            }
        }

        /// <summary>
        /// Carga el origen/destino
        /// </summary>
        private void CargarOrigenDestino()
        {
            // Legs are loaded from the database for this request and bound, which fills the
            // DataKeys that GridViewToList reads back.
            gvOrigenDestino.DataSource = prcSolicitudViatico.CargarOrigenDestino(codSolicitudViatico);
            gvOrigenDestino.DataBind();
        }

        /// <summary>
        /// Cambio en el botón de agregar origen/destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAgregarOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                // Both cities must be numeric selections and must differ.
                if (!Validar.EsNumero(ddlCiudadOrigen.SelectedValue))
                    throw new ApplicationException("La ciudad de origen no es válida");
                if (!Validar.EsNumero(ddlCiudadDestino.SelectedValue))
                    throw new ApplicationException("La ciudad de destino no es válida");

                if (ddlCiudadOrigen.SelectedValue == ddlCiudadDestino.SelectedValue)
                    throw new ApplicationException("La ciudad de origen debe ser diferente a la ciudad de destino");

                List<OrigenDestino> lstOrigenDestino = GridViewToList();

                // Only an identical origin-and-destination pair counts as a duplicate, so city A
                // to B and city B to A can both be added.
                if (lstOrigenDestino.Where(x => x.CodCiudadOrigen == Convert.ToDecimal(ddlCiudadOrigen.SelectedValue) &&
                                                x.CodCiudadDestino == Convert.ToDecimal(ddlCiudadDestino.SelectedValue)).Any())
                    throw new ApplicationException("Este origen/destino ya fue agregado");

                // The new leg is appended to the end, which makes its destination the one that
                // CalcularValorDia and CalcularViaticoValor use.
                lstOrigenDestino.Add(new OrigenDestino()
                {
                    CodCiudadOrigen = Convert.ToDecimal(ddlCiudadOrigen.SelectedValue),
                    CiudadOrigen = ddlCiudadOrigen.SelectedItem.Text,
                    CodCiudadDestino = Convert.ToDecimal(ddlCiudadDestino.SelectedValue),
                    CiudadDestino = ddlCiudadDestino.SelectedItem.Text
                });

                // Rebinding to the list is the only store of the change; the four keys read by
                // GridViewToList must be present on each row.
                gvOrigenDestino.DataSource = lstOrigenDestino;
                gvOrigenDestino.DataBind();

                GestionarPanelesOrigenDestino(true);

                // The last destination may have changed, so the day value, the priced types and
                // the total are recalculated.
                RecalcularValores();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el row command de origen/destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvOrigenDestino_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Eliminar")
                {
                    // The command argument is the row index; the row's keys then locate the
                    // matching leg in the rebuilt list.
                    int index = Convert.ToInt32(e.CommandArgument);
                    decimal codCiudadOrigen = Convert.ToDecimal(gvOrigenDestino.DataKeys[index]["codciudadorigen"]);
                    decimal codCiudadDestino = Convert.ToDecimal(gvOrigenDestino.DataKeys[index]["codciudaddestino"]);

                    List<OrigenDestino> lstOrigenDestino = GridViewToList();
                    OrigenDestino itemParaBorrar = lstOrigenDestino.Where(x => x.CodCiudadOrigen == codCiudadOrigen && x.CodCiudadDestino == codCiudadDestino).FirstOrDefault();
                    // When nothing matches, FirstOrDefault returns null and Remove leaves the list
                    // unchanged.
                    lstOrigenDestino.Remove(itemParaBorrar);

                    gvOrigenDestino.DataSource = lstOrigenDestino;
                    gvOrigenDestino.DataBind();

                    // Removing a leg can change the last destination, so values are recalculated.
                    RecalcularValores();
                }
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en la selección de país origen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPaisOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the origin country reloads the origin departments and, through the
                // cascade, the origin cities.
                CargarListaDepartamento(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en la selección de departamento origen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlDepartamentoOrigen_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the origin department reloads only the origin cities.
                CargarListaCiudad(ddlDepartamentoOrigen, ddlCiudadOrigen);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en la selección del país destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPaisDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the destination country reloads the destination departments and cities.
                CargarListaDepartamento(ddlPaisDestino, ddlDepartamentoDestino, ddlCiudadDestino);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en la selección del departamento destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlDepartamentoDestino_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the destination department reloads only the destination cities.
                CargarListaCiudad(ddlDepartamentoDestino, ddlCiudadDestino);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Convierte el gridview de origen/destino en lista
        /// </summary>
        /// <returns>Lista</returns>
        private List<OrigenDestino> GridViewToList()
        {
            // Legs are rebuilt from the DataKeys, which the GridView keeps across postbacks; the
            // rows stay in grid order, so the last row is the most recent leg.
            List<OrigenDestino> lst = new List<OrigenDestino>();
            for (int i = 0; i < gvOrigenDestino.Rows.Count; i++)
            {
                lst.Add(new OrigenDestino()
                {
                    CodCiudadOrigen = Convert.ToDecimal(gvOrigenDestino.DataKeys[i]["codciudadorigen"]),
                    CiudadOrigen = gvOrigenDestino.DataKeys[i]["ciudadorigen"].ToString(),
                    CodCiudadDestino = Convert.ToDecimal(gvOrigenDestino.DataKeys[i]["codciudaddestino"]),
                    CiudadDestino = gvOrigenDestino.DataKeys[i]["ciudaddestino"].ToString()
                });
            }

            return lst;
        }

        #endregion

        #region Tipo viático

        /// <summary>
        /// Gestiona los paneles en el tipo de viático
        /// </summary>
        /// <param name="agregarTipoViatico">Agregar tipo de viático</param>
        private void GestionarPanelesTipoViatico(bool agregarTipoViatico)
        {
            // Same pattern as the legs: true shows the add panel and the Save button, false shows
            // the type editor and hides Save.
            pnlAgregarTipoViatico.Visible = agregarTipoViatico;
            pnlTipoViatico.Visible = !agregarTipoViatico;
            btnAceptar.Visible = agregarTipoViatico;
        }

        /// <summary>
        /// Carga el tipo de viático
        /// </summary>
        private void CargarTipoViatico()
        {
            // Allowance types are loaded from the database and bound, so their DataKeys become the
            // working list.
            gvTipoViatico.DataSource = prcSolicitudViatico.CargarTipoViatico(codSolicitudViatico);
            gvTipoViatico.DataBind();
        }

        /// <summary>
        /// Cambio en el botón de tipo viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                // Pricing needs both a start date and a last destination, so the editor opens only
                // once a start date and at least one leg exist.
                if (!Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("Debe seleccionar una fecha inicial antes de agregar tipos de viático");

                List<OrigenDestino> lstOrigenDestino = GridViewToList();
                if (lstOrigenDestino.Count == 0)
                    throw new ApplicationException("Debe seleccionar un origen/destino antes de agregar tipos de viático");

                // Both selections are reset to the empty item before the editor fields are
                // rebuilt.
                ddlTipoViatico.SelectedValue = string.Empty;
                ddlSubTipoViatico.SelectedValue = string.Empty;

                btnAgregarTipoViatico.Enabled = false;
                GestionarPanelesTipoViatico(false);
                CargarCamposTipoViatico();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el row command en tipo viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvTipoViatico_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Eliminar")
                {
                    // Rows are removed by type code, which btnAgregarTipoViatico keeps unique per
                    // grid.
                    int index = Convert.ToInt32(e.CommandArgument);
                    decimal codTipoViatico = Convert.ToDecimal(gvTipoViatico.DataKeys[index]["codtipoviatico"]);

                    List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();
                    SolicitudTipoViatico itemParaBorrar = lstSolicitudTipoViatico.Where(x => x.CodTipoViatico == codTipoViatico).FirstOrDefault();
                    lstSolicitudTipoViatico.Remove(itemParaBorrar);

                    gvTipoViatico.DataSource = lstSolicitudTipoViatico;
                    gvTipoViatico.DataBind();

                    // Removing a type changes the total and may hide the land route field.
                    CalcularValorTotal();
                    HabilitarRutaTerrestre();
                }
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de selección en tipo viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlTipoViatico_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A new type reloads the subtypes, which also rebuilds the editor fields.
                CargarSubTipoViatico();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de selección en subtipo de viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlSubTipoViatico_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Each subtype decides which editor fields appear and what their default price is.
                CargarCamposTipoViatico();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de texto en cantidad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtTVCantidad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The row total is recalculated whenever quantity, value or additional value
                // change.
                CalcularTotal();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio de texto en valor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtTVValor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CalcularTotal();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Click en botón agregar tipo viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAgregarTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                // Quantity and value are checked only while visible; the additional value may be
                // left empty.
                if (!Validar.EsNumero(ddlSubTipoViatico.SelectedValue))
                    throw new ApplicationException("El tipo de viático no es válido");
                if (txtTVCantidad.Visible && !Validar.EsNumero(txtTVCantidad.Text))
                    throw new ApplicationException("La cantidad no es válida");
                if (txtTVValor.Visible && !Validar.EsNumero(txtTVValor.Text))
                    throw new ApplicationException("El valor no es válido");
                if (txtTVValorAdicional.Visible && !string.IsNullOrEmpty(txtTVValorAdicional.Text) && !Validar.EsNumero(txtTVValorAdicional.Text))
                    throw new ApplicationException("El valor adicional no es válido");

                List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();

                // Each subtype code may appear only once in the grid.
                if (lstSolicitudTipoViatico.Where(x => x.CodTipoViatico == Convert.ToDecimal(ddlSubTipoViatico.SelectedValue)).Any())
                    throw new ApplicationException("Este tipo de viático ya fue agregado");

                SolicitudTipoViatico item = new SolicitudTipoViatico();
                item.CodTipoViatico = Convert.ToDecimal(ddlSubTipoViatico.SelectedValue);
                // The row text joins type and subtype with a slash, for example "Type/Subtype".
                item.TipoViatico = ddlTipoViatico.SelectedItem.Text + "/" + ddlSubTipoViatico.SelectedItem.Text;
                decimal tipo;
                // Fields that fail to parse, including the ones CargarCamposTipoViatico cleared
                // and hid, are stored as null; one-way is null when its check box is hidden.
                if (decimal.TryParse(txtTVCantidad.Text, out tipo)) item.Cantidad = tipo; else item.Cantidad = null;
                if (decimal.TryParse(txtTVValor.Text, out tipo)) item.Valor = tipo; else item.Valor = null;
                if (chkVTSoloIda.Visible) item.SoloIda = chkVTSoloIda.Checked; else item.SoloIda = null;
                if (decimal.TryParse(txtTVValorAdicional.Text, out tipo)) item.ValorAdicional = tipo; else item.ValorAdicional = null;
                // The total comes from the text box that CalcularTotal filled, not from a new
                // calculation.
                if (decimal.TryParse(txtTVTotal.Text, out tipo)) item.Total = tipo; else item.Total = null;

                lstSolicitudTipoViatico.Add(item);

                gvTipoViatico.DataSource = lstSolicitudTipoViatico;
                gvTipoViatico.DataBind();

                // Closing the editor brings back the add panel and the Save button.
                GestionarPanelesTipoViatico(true);

                CalcularValorTotal();
                HabilitarRutaTerrestre();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Convierte el gridview en lista
        /// </summary>
        /// <returns>Lista</returns>
        private List<SolicitudTipoViatico> GridViewTipoViaticoToList()
        {
            List<SolicitudTipoViatico> lst = new List<SolicitudTipoViatico>();
            if (gvTipoViatico.Rows.Count > 0)
            {
                SolicitudTipoViatico item;
                for (int i = 0; i < gvTipoViatico.Rows.Count; i++)
                {
                    item = new SolicitudTipoViatico();
                    item.CodTipoViatico = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["codtipoviatico"]);
                    item.TipoViatico = gvTipoViatico.DataKeys[i]["tipoviatico"].ToString();
                    // Each optional column is read through IntentarDecimal with -1 as the second
                    // argument, and the code treats a result of -1 as no value; one-way is stored
                    // as 0 or 1 and converted to a boolean.
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["cantidad"], -1) != -1)
                        item.Cantidad = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["cantidad"]); else item.Cantidad = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valor"], -1) != -1)
                        item.Valor = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valor"]); else item.Valor = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["soloida"], -1) != -1)
                        item.SoloIda = Convert.ToBoolean(Convert.ToInt32(gvTipoViatico.DataKeys[i]["soloida"])); else item.SoloIda = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valoradicional"], -1) != -1)
                        item.ValorAdicional = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valoradicional"]); else item.ValorAdicional = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["total"], -1) != -1)
                        item.Total = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["total"]); else item.Total = null;

                    lst.Add(item);
                }
            }

            return lst;
        }

        /// <summary>
        /// Carga los subtipos de viático
        /// </summary>
        private void CargarSubTipoViatico()
        {
            // Subtypes are emptied and reloaded only for a numeric type.
            ddlSubTipoViatico.Items.Clear();
            if (Validar.EsNumero(ddlTipoViatico.SelectedValue))
            {
                LsSel lsDatos = prcClasesGenerales.CargarListaSubTipoViatico(Convert.ToDecimal(ddlTipoViatico.SelectedValue), false, true);
                UtilVTWeb.CargarLista(ddlSubTipoViatico, lsDatos);
                CargarCamposTipoViatico();
            }
        }

        /// <summary>
        /// Carga los componendes de tipo de viático
        /// </summary>
        private void CargarCamposTipoViatico()
        {
            // Every optional field is hidden and emptied first, and one-way defaults to checked so
            // a hidden check box never doubles the price.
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
                // The subtype's option flags choose the fields: 1 shows quantity, 2 shows value,
                // 32 together with 2 shows the one-way box unchecked, 16 shows additional value, 4
                // shows total. For example 7 shows quantity, value and total, while 32 without 2
                // shows nothing.
                int opciones = prcClasesGenerales.ObtenerOpcionesTipoViatico(Convert.ToDecimal(ddlSubTipoViatico.SelectedValue));
                if ((opciones & 1) == 1) pnlTVCantidad.Visible = true;
                if ((opciones & 2) == 2)
                {
                    pnlTVValor.Visible = true;
                    if ((opciones & 32) == 32)
                    {
                        chkVTSoloIda.Visible = true;
                        chkVTSoloIda.Checked = false;
                    }
                }
                if ((opciones & 16) == 16) pnlTVValorAdicional.Visible = true;
                if ((opciones & 4) == 4) pnlTVTotal.Visible = true;
                string vtcPantallaAsc = prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1");
                // With setting "1" in mode "A" the value is fixed at 0 and read-only; otherwise a
                // visible value is priced, and stays read-only when positive but editable when the
                // lookup returns 0.
                if (vtcPantallaAsc == "1" && ddlModoSolicitud.SelectedValue == "A")
                {
                    txtTVValor.Text = "0";
                    txtTVValor.ReadOnly = true;
                }
                else
                {
                    if (pnlTVValor.Visible)
                    {
                        // An unchecked one-way box means round trip, so the looked-up price is
                        // doubled.
                        txtTVValor.Text = CalcularViaticoValor(ddlSubTipoViatico.SelectedValue, chkVTSoloIda.Checked).ToString();
                        if (Convert.ToDecimal(txtTVValor.Text) > 0)
                            txtTVValor.ReadOnly = true;
                        else
                            txtTVValor.ReadOnly = false;
                    }
                }
                // The total is refreshed right away, so the editor opens with a consistent row
                // total.
                if (txtTVTotal.Visible)
                    CalcularTotal();
            }
            // The add button is enabled even without a valid subtype; btnAgregarTipoViatico
            // rejects that case.
            btnAgregarTipoViatico.Enabled = true;
        }

        /// <summary>
        /// Calcula los tipos de viáticos anteriores
        /// </summary>
        private void CalcularViaticoValorExistente()
        {
            List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();
            // Only the first row whose options include flag 8 is repriced; any later rows with
            // that flag keep their values.
            var item = lstSolicitudTipoViatico.Where(x => (prcClasesGenerales.ObtenerOpcionesTipoViatico(x.CodTipoViatico) & 8) == 8).FirstOrDefault();
            if (item != null)
            {
                string vtcPantallaAsc = prcClasesGenerales.Configuracion(Config.SolicitudesValorViaticoCero, "1");
                if (vtcPantallaAsc == "1" && ddlModoSolicitud.SelectedValue == "A")
                {
                    // Value and total are overwritten only when they already hold a value, so null
                    // fields stay null.
                    if (item.Valor.HasValue) item.Valor = 0;
                }
                else
                {
                    // A null one-way flag counts as one-way; only an explicit false doubles the
                    // price.
                    if (item.Valor.HasValue) item.Valor = CalcularViaticoValor(item.CodTipoViatico.ToString(), !(item.SoloIda == false));
                }
                // The total is rebuilt as quantity times value plus additional value, with 1, 0
                // and 0 passed as fallbacks; for example 2 × 50 + 10 gives 110.
                if (item.Total.HasValue) item.Total = prcSolicitudViatico.IntentarDecimal(item.Cantidad, 1) * prcSolicitudViatico.IntentarDecimal(item.Valor, 0) + prcSolicitudViatico.IntentarDecimal(item.ValorAdicional, 0);

                // The grid is rebound so the repriced row replaces the old DataKeys.
                gvTipoViatico.DataSource = lstSolicitudTipoViatico;
                gvTipoViatico.DataBind();
            }
        }

        /// <summary>
        /// Calcula el valor del viático
        /// </summary>
        /// <param name="subTipoViatico">Código subtipo viático</param>
        /// <param name="soloIda">Solo ida</param>
        /// <returns>Valor</returns>
        private decimal CalcularViaticoValor(string subTipoViatico, bool soloIda)
        {
            // Returns 0 unless the subtype is numeric, the start date is valid and at least one
            // leg exists.
            decimal valorX = 0;
            if (Validar.EsNumero(subTipoViatico) && Validar.EsFecha(txtFechaIni.Text))
            {
                List<OrigenDestino> lstOrigenDestino = GridViewToList();
                if (lstOrigenDestino.Count > 0)
                {
                    decimal codCiudadDestino = lstOrigenDestino.Last().CodCiudadDestino;
                    valorX = prcSolicitudViatico.ObtenerValorTipoViatico(Convert.ToDecimal(subTipoViatico), Fecha.ParseFecha(txtFechaIni.Text), codCiudadDestino);
                    // The price is looked up by subtype, start date and last destination, then
                    // doubled for a round trip, so 40 becomes 80.
                    if (!soloIda) valorX = decimal.Multiply(valorX, new decimal(2));
                }
            }
            return valorX;
        }

        /// <summary>
        /// Calcula el total del tipo de viático
        /// </summary>
        private void CalcularTotal()
        {
            // The total stays empty when it is hidden or its inputs are not numeric.
            txtTVTotal.Text = string.Empty;
            string cantidad = txtTVCantidad.Text;
            // A hidden quantity counts as 1, so value 20 with additional value 5 gives 25; with
            // quantity 3 visible it gives 3 × 20 + 5 = 65.
            if (!txtTVCantidad.Visible) cantidad = "1";
            decimal valorAdicional = prcSolicitudViatico.IntentarDecimal(txtTVValorAdicional.Text, 0);
            if (txtTVTotal.Visible && Validar.EsNumero(cantidad) && Validar.EsNumero(txtTVValor.Text))
                txtTVTotal.Text = (Convert.ToDecimal(cantidad) * Convert.ToDecimal(txtTVValor.Text) + valorAdicional).ToString();
        }

        #endregion

        /// <summary>
        /// Cambio en el botón cancelar el origen de destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancelarOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling closes the leg editor without changing the grid.
                GestionarPanelesOrigenDestino(true);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el botón cancelar el tipo de viático
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancelarTipoViatico_Click(object sender, EventArgs e)
        {
            try
            {
                // Cancelling closes the type editor without changing the grid.
                GestionarPanelesTipoViatico(true);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Habilita el campo ruta terrestre
        /// </summary>
        private void HabilitarRutaTerrestre()
        {
            List<SolicitudTipoViatico> lstSolicitudTipoViatico = GridViewTipoViaticoToList();
            // The land route is needed when any type row has option flag 8.
            bool aplica = lstSolicitudTipoViatico.Where(x => (prcClasesGenerales.ObtenerOpcionesTipoViatico(x.CodTipoViatico) & 8) == 8).Any();
            lblRutaTerrestre.Visible = aplica;
            txtRutaTerrestre.Visible = aplica;
            // Hiding the route clears its text, so it starts empty if it is shown again; while
            // hidden, btnAceptar saves "No aplica".
            if (!aplica) txtRutaTerrestre.Text = string.Empty;
        }

        /// <summary>
        /// Cambio del texto en valor adicional
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtTVValorAdicional_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // A change to the additional value updates the row total.
                CalcularTotal();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el check de solo ida
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void chkVTSoloIda_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The current value is toggled rather than priced again: unchecking doubles it and
                // checking halves it, so 40 becomes 80 and then 40 again; text that is not numeric
                // becomes 0 first.
                if (!Validar.EsNumero(txtTVValor.Text)) txtTVValor.Text = "0";
                if (!chkVTSoloIda.Checked)
                    txtTVValor.Text = decimal.Multiply(Convert.ToDecimal(txtTVValor.Text), new decimal(2)).ToString();
                else
                    txtTVValor.Text = decimal.Divide(Convert.ToDecimal(txtTVValor.Text), new decimal(2)).ToString();
                // The row total follows the new value when it is shown.
                if (txtTVTotal.Visible) CalcularTotal();
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }

        /// <summary>
        /// Cambio en el botón agregar origen/destino
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOrigenDestino_Click(object sender, EventArgs e)
        {
            try
            {
                // The first leg starts at the employee's work city; later legs reset the origin
                // country to value "1" and reload its departments and cities.
                List<OrigenDestino> lst = GridViewToList();
                if (lst.Count == 0)
                    AsignarCiudadDefecto(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
                else
                {
                    ddlPaisOrigen.SelectedValue = "1";
                    CargarListaDepartamento(ddlPaisOrigen, ddlDepartamentoOrigen, ddlCiudadOrigen);
                }
                // The destination always starts at country value "1", with its departments and
                // cities reloaded.
                ddlPaisDestino.SelectedValue = "1";

                    CargarListaDepartamento(ddlPaisDestino, ddlDepartamentoDestino, ddlCiudadDestino);

                // Opening the editor hides the Save button until the leg is added or the entry is
                // cancelled.
                GestionarPanelesOrigenDestino(false);
            }
            catch (Exception eCatch)
            {
                UtilHG.EventoCatch(eCatch);
                lblMensajes.Text = eCatch.Message;
            }
        }
    }
}
