/*
 * A web filter control that finds one employee's vinculación detail records and shows them in the
 * grid of an embedded FiltroEstandarUC, from which records can be opened for insertion or deleted.
 * Init builds the shared Motor from the session certificate and hooks the child grid's row-binding
 * and optional-button events. Load fills the lookup dropdowns on the first request and hides
 * sections the configuration turns off. Typing an employee code fills ddlVinculacion. Buscar
 * validates the codes, then CargarDataGrid queries with every filter value and decides whether the
 * create link shows. The create link, the per-row Insert button and the Eliminar override act on
 * the chosen records, the first two by storing keys in Session and redirecting to the detail
 * editor.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.EO.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EOModelo = EvbeLio.EO.Modelo;
using TurnoLsSel = EvbeLio.PP.BD.TurnoLsSel;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Filter control plugged into the host through IUserControlFiltro; the host calls the
    /// Configuracion, Eliminar and Exportar overrides, while the remaining work happens in page and
    /// child-grid events.
    /// </summary>
    public class VinculacionDetFltUC : IUserControlFiltro
    {
        protected Label lblMensajes;
        protected TextBox txtCentroCosto;
        protected Button btnCodCentroCosto;
        protected TextBox txtCodCentroCosto;
        protected TextBox txtDependencia;
        protected Button btnCodDependencia;
        protected TextBox txtCodDependencia;
        protected DropDownList ddlCodVinculacionTipo;
        protected DropDownList ddlCodArea;
        protected DropDownList ddlCodGrupoRiesgo;
        protected DropDownList ddlCodTurno;
        protected DropDownList ddlCodFrecuencia;
        protected DropDownList ddlCodNivelContratacion;
        protected DropDownList ddlCodEsquema;
        protected DropDownList ddlCodVinculacionNovedad;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected Button btnBuscar;
        protected CheckBox chkInactivos;
        private string sModo;
        protected LinkButton lkbCrearDetalle;
        protected DropDownList ddlCodDedicacionLaboral;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        protected CheckBox chkHistorico;
        protected CheckBox chkRetroactivos;

        /// <summary>
        /// Built in the Init handler and handed to every BD, process and lookup object, so no
        /// handler may run before Init has set it.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Child control found by the ID "FiltroEstandarUC1"; it owns the grid, the sort settings,
        /// the per-row optional and delete buttons and the reserved-field positions used to read
        /// key cells.
        /// </summary>
        private FiltroEstandarUC _filtroEstandarUC;

        /// <summary>
        /// Runs on every request. Scripts and onclick attributes are registered each time because
        /// startup script registrations are not kept between requests, while the dropdowns are
        /// bound only on the first request because view state keeps their items and rebinding on a
        /// postback would reset the user's selections.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            sModo = Modo;


            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button opens a search that writes the chosen code and its description
            // into the text boxes named by their ClientIDs; the code box then raises its
            // TextChanged handler on the next postback.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCentroCosto.Attributes.Add("onclick", BuscarPPJs.BuscarCentroCosto_TPPIl("", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
            btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));
            // Every setting defaults to "N", so a section stays visible unless its key is set to
            // exactly "S".
            string ocutrDedicacion = Motor.LeerConfiguracion2("OCUL_DEDIC_VIND", "N");
            string ocutTurno = Motor.LeerConfiguracion2("OCUL_TURNO_VIND", "N");
            string ocutGriesgo = Motor.LeerConfiguracion2("OCUL_GRIESGO_VIND", "N");

            if (ocutrDedicacion == "S") OcultarSeccion("bloque-dedicacion-filtro");
            if (ocutTurno == "S") OcultarSeccion("bloque-turno-filtro");
            if (ocutGriesgo == "S") OcultarSeccion("bloque-grupo-riesgo-filtro");


            if (!Page.IsPostBack)
            {
                // Each lookup follows the same steps: build with Motor, load, copy source and
                // field names, then bind. CargarDataGrid later reads SelectedItem.Value from each
                // of these lists, so each must end up with at least one item; an empty list gives
                // a null SelectedItem and the search fails.
                EsquemaLsSel esquemaLsSel = new EsquemaLsSel(Motor, true);
                esquemaLsSel.CargarDatos();
                ddlCodEsquema.DataSource = esquemaLsSel.DataSource;
                ddlCodEsquema.DataTextField = esquemaLsSel.DataTextField;
                ddlCodEsquema.DataValueField = esquemaLsSel.DataValueField;
                ddlCodEsquema.DataBind();

                NivelContratacionLsSel nivelContratacionLsSel = new NivelContratacionLsSel(Motor, true);
                nivelContratacionLsSel.CargarDatos();
                ddlCodNivelContratacion.DataSource = nivelContratacionLsSel.DataSource;
                ddlCodNivelContratacion.DataTextField = nivelContratacionLsSel.DataTextField;
                ddlCodNivelContratacion.DataValueField = nivelContratacionLsSel.DataValueField;
                ddlCodNivelContratacion.DataBind();

                FrecuenciaLsSel frecuenciaLsSel = new FrecuenciaLsSel(Motor, true);
                frecuenciaLsSel.CargarDatos();
                ddlCodFrecuencia.DataSource = frecuenciaLsSel.DataSource;
                ddlCodFrecuencia.DataTextField = frecuenciaLsSel.DataTextField;
                ddlCodFrecuencia.DataValueField = frecuenciaLsSel.DataValueField;
                ddlCodFrecuencia.DataBind();

                DedicacionLaboralLsSel dedicacionLaboralLsSel = new DedicacionLaboralLsSel(Motor, true);
                dedicacionLaboralLsSel.CargarDatos();
                ddlCodDedicacionLaboral.DataSource = dedicacionLaboralLsSel.DataSource;
                ddlCodDedicacionLaboral.DataTextField = dedicacionLaboralLsSel.DataTextField;
                ddlCodDedicacionLaboral.DataValueField = dedicacionLaboralLsSel.DataValueField;
                ddlCodDedicacionLaboral.DataBind();

                TurnoLsSel turnoLsSel = new TurnoLsSel(Motor, true);
                turnoLsSel.CargarDatos();
                ddlCodTurno.DataSource = turnoLsSel.DataSource;
                ddlCodTurno.DataTextField = turnoLsSel.DataTextField;
                ddlCodTurno.DataValueField = turnoLsSel.DataValueField;
                ddlCodTurno.DataBind();

                GrupoRiesgoLsSel grupoRiesgoLsSel = new GrupoRiesgoLsSel(Motor, true);
                grupoRiesgoLsSel.CargarDatos();
                ddlCodGrupoRiesgo.DataSource = grupoRiesgoLsSel.DataSource;
                ddlCodGrupoRiesgo.DataTextField = grupoRiesgoLsSel.DataTextField;
                ddlCodGrupoRiesgo.DataValueField = grupoRiesgoLsSel.DataValueField;
                ddlCodGrupoRiesgo.DataBind();



                VinculacionNovedadLsSel NovedadLsSel = new VinculacionNovedadLsSel(Motor, true);
                NovedadLsSel.CargarDatos();
                ddlCodVinculacionNovedad.DataSource = NovedadLsSel.DataSource;
                ddlCodVinculacionNovedad.DataTextField = NovedadLsSel.DataTextField;
                ddlCodVinculacionNovedad.DataValueField = NovedadLsSel.DataValueField;
                ddlCodVinculacionNovedad.DataBind();

                AreaLsSel areaLsSel = new AreaLsSel(Motor, true);
                areaLsSel.CargarDatos();
                ddlCodArea.DataSource = areaLsSel.DataSource;
                ddlCodArea.DataTextField = areaLsSel.DataTextField;
                ddlCodArea.DataValueField = areaLsSel.DataValueField;
                ddlCodArea.DataBind();

                VinculacionTipoLsSel vinculacionTipoLsSel = new VinculacionTipoLsSel(Motor, true);
                vinculacionTipoLsSel.CargarDatos();
                ddlCodVinculacionTipo.DataSource = vinculacionTipoLsSel.DataSource;
                ddlCodVinculacionTipo.DataTextField = vinculacionTipoLsSel.DataTextField;
                ddlCodVinculacionTipo.DataValueField = vinculacionTipoLsSel.DataValueField;
                ddlCodVinculacionTipo.DataBind();
            }
            // Cleared during Load, which runs before postback event handlers, so any message those
            // handlers set is the one that gets rendered.
            lblMensajes.Text = "";
        }



        /// <summary>
        /// Runs before Load because OnInit subscribes it. The cast of FindControl yields null if
        /// the child ID changes, and the next line then throws NullReferenceException.
        /// </summary>
        private void VinculacionDetFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
            // Both child events are subscribed on every request, since event subscriptions are not
            // kept between requests; without them row binding and the Insert button would do
            // nothing.
            _filtroEstandarUC.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(_filtroEstandarUC_Filtro_RowDataBound);

            _filtroEstandarUC.Filtro_BtnOpcional_Click += new Action<object, EventArgs, GridViewRow>(_filtroEstandarUC_Filtro_BtnOpcional_Click);
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and the
        /// Init handler is only subscribed inside InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.txtCodCentroCosto.TextChanged += new System.EventHandler(this.txtCodCentroCosto_TextChanged);
            this.lkbCrearDetalle.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);           
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VinculacionDetFltUC_Init);
        }


        /// <summary>
        /// Fires on postback when the employee code changed. It requires a numeric code, treats a
        /// non-empty ValidaEmpleado result as "exists", then loads that employee's vinculaciones
        /// into ddlVinculacion. Every failure, thrown here or by the data layer, ends in the catch,
        /// which shows the message and empties both the dropdown and the grid, so results for a
        /// previous employee do not remain visible. Example: "12a" fails EsNumero, so "El Código
        /// del Empleado no es válido" is shown and the grid is cleared.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sOk = "";
            try
            {
                using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        sMensaje = clasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        if (sMensaje != "")
                        {
                            VinculacionesLsSel2 vinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                            vinculaciones.CargarDatos();
                            ddlVinculacion.DataSource = vinculaciones.DataSource;
                            ddlVinculacion.DataTextField = vinculaciones.DataTextField;
                            ddlVinculacion.DataValueField = vinculaciones.DataValueField;
                            ddlVinculacion.DataBind();

                        }
                        else
                        {
                            throw new System.ApplicationException("El Empleado no existe");
                        }

                    }
                    else
                    {
                        throw new System.ApplicationException("El Código del Empleado no es válido");
                    }
                }

                // Checked after the binding, so an employee who exists but has no vinculación rows
                // is still rejected.
                if (ddlVinculacion.Items.Count == 0)
                {
                    throw new System.ApplicationException("No existe vinculacion para este empleado");
                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;

                // Once this runs the dropdown has no items, so later SelectedValue reads return an
                // empty string and the decimal.Parse calls in Buscar and the create link throw
                // into their catch blocks.
                ddlVinculacion.DataBind();
                ddlVinculacion.Items.Clear();
                ddlVinculacion.DataSource = null;

                // Binding a null source leaves the child grid with no rows.
                GridView GridFiltro = (GridView)_filtroEstandarUC.FiltroRegilla;
                GridFiltro.DataSource = null;
                GridFiltro.DataBind();

            }
        }

        /// <summary>
        /// ValidaDependencia returns the dependency name, or an empty string when the code does not
        /// exist. An empty code skips the query and just clears the name and the message. Example:
        /// an unknown code leaves the name box empty and shows "La Dependencia no existe".
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            string sMensajeDep = "";
            using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodDependencia.Text != "")
                    sMensajeDep = clasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text);
            }
            lblMensajes.Text = "";
            txtDependencia.Text = "";
            string sOk = "";
            if (txtCodDependencia.Text != "")
            {
                if (sMensajeDep == "")
                    sOk = "La Dependencia no existe";
                else
                    txtDependencia.Text = sMensajeDep;
            }
            lblMensajes.Text = sOk;
        }
        /// <summary>
        /// Same pattern as the dependency handler: a non-empty result is the cost-center name, an
        /// empty result means not found, and an empty code clears everything without a query.
        /// </summary>
        private void txtCodCentroCosto_TextChanged(object sender, System.EventArgs e)
        {
            string sMensajeCC = "";
            using ( ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD( Motor ) )
            {
                if (txtCodCentroCosto.Text != "")
                    sMensajeCC = clasesGeneralesBD.ValidaCentroCosto(txtCodCentroCosto.Text);
            }
            lblMensajes.Text = "";
            txtCentroCosto.Text = "";
            string sOk = "";
            if (txtCodCentroCosto.Text != "")
            {
                if (sMensajeCC == "")
                    sOk = "El Centro de Costo no existe";
                else
                    txtCentroCosto.Text = sMensajeCC;
            }
            lblMensajes.Text = sOk;
        }
        /// <summary>
        /// Hides the create link first, so only the rules below can make it visible again. The
        /// validation chain stops at the first failure. The numeric check must come first because
        /// the later branches call decimal.Parse on the code. Dependency and cost center are only
        /// checked when filled in, so leaving them blank is allowed.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            lkbCrearDetalle.Visible = false;
            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {

                    if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                        sMensaje = "El Código del Empleado no es válido";
                    else if (txtCodEmpleado.Text != "" && clasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                        sMensaje = "El Empleado no existe";
                    else if (txtCodEmpleado.Text != "" && vinculacionDetBD.VerificaEmpleadoVinculacion(decimal.Parse(txtCodEmpleado.Text)) == "")
                        sMensaje = "El Empleado no tiene registro en Vinculación";
                    else if (txtCodDependencia.Text != "" && clasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text) == "")
                        sMensaje = "La Dependencia no existe";
                    else if (txtCodCentroCosto.Text != "" && clasesGeneralesBD.ValidaCentroCosto(txtCodCentroCosto.Text) == "")
                        sMensaje = "El Centro de Costo no existe";
                }
                if (sMensaje == "")
                {
                    try
                    {
                        // The same starting sort expression is used again after a delete, so both
                        // paths show the grid in the same order.
                        CargarDataGrid(" Case FechaIni when null then FechaIniLiq else FechaIni end");

                        // With no rows, the link is offered only when the selected vinculación
                        // passes one of the two status checks and has no detail record yet. An
                        // empty dropdown makes decimal.Parse throw, which the catches below
                        // report.
                        if ((_filtroEstandarUC.FiltroRegilla as GridView).Rows.Count == 0)
                        {
                            using (VinculacionBD vinculaBD = new VinculacionBD(Motor))
                            {
                                if (vinculacionDetBD.VinculacionActivaNoConfiramada(decimal.Parse(ddlVinculacion.SelectedValue)) ||
                                    vinculaBD.ValidarVinculacionHistorica(decimal.Parse(ddlVinculacion.SelectedValue)))
                                {
                                    if (vinculacionDetBD.ExistenRegVinculacionDet(decimal.Parse(ddlVinculacion.SelectedValue)))
                                        lkbCrearDetalle.Visible = false;
                                    else
                                        lkbCrearDetalle.Visible = true;
                                }
                            }

                        }
                        else
                        {
                            // With rows, the first check sets the link from the employee's detail
                            // status. The following check can only hide it again, so an existing
                            // detail for the selected vinculación always wins.
                            if (vinculacionDetBD.VerificaEmpleadoVinculacionDet(decimal.Parse(txtCodEmpleado.Text)) == "")
                                lkbCrearDetalle.Visible = false;
                            else
                                lkbCrearDetalle.Visible = true;
                            if (ddlVinculacion != null && (!ddlVinculacion.SelectedValue.Equals(string.Empty)))//valido que haya una vinculacion seleccionada
                            {
                                //valida que no exista un registro para el detallefecha para el nro de vinculacion ingresado (con el fin de que no cree un nuevo vinculacion detalle si ya existe uno creado en el mismo dia)
                                if (vinculacionDetBD.ExistenRegVinculacionDet(decimal.Parse(ddlVinculacion.SelectedValue)))
                                    lkbCrearDetalle.Visible = false;

                            }
                        }
                    }
                    catch (System.ApplicationException Ex)
                    {
                        // Both catch blocks send the exception through EventoCatch with the same
                        // module and control name, and its returned text is what the user sees.
                        lblMensajes.Text =   UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));
                       
                    }
                    catch (Exception Ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));

                    }
                }
                else
                    lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// Public, so OrdenardataGrid and Eliminar can reload with it as well. Every filter value
        /// goes to CargarFiltroII: dropdown values as strings, the inactive checkbox as 0 or 1, and
        /// the history and retroactive checkboxes as booleans. The direction is always "ascending",
        /// so sorting the same column again does not reverse the order.
        /// </summary>
        public void CargarDataGrid(string expOrden)
        {
            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                IDbCommand comTemp = vinculacionDetBD.CargarFiltroII(
                    ddlVinculacion.SelectedValue, ddlCodEsquema.SelectedItem.Value, ddlCodDedicacionLaboral.SelectedItem.Value, ddlCodNivelContratacion.SelectedItem.Value, ddlCodFrecuencia.SelectedItem.Value,
                    ddlCodTurno.SelectedItem.Value, ddlCodGrupoRiesgo.SelectedItem.Value, ddlCodArea.SelectedItem.Value, ddlCodVinculacionNovedad.SelectedItem.Value, ddlCodVinculacionTipo.SelectedItem.Value,
                    txtCodDependencia.Text, txtCodCentroCosto.Text, chkInactivos.Checked == false ? 0 : 1, chkHistorico.Checked, chkRetroactivos.Checked);
                // The order is set on the child before CargarDatosCommand so that this load uses
                // it.
                _filtroEstandarUC.FiltroCampoOrden = expOrden;
                _filtroEstandarUC.FiltroCampoOrdenDireccion = "ascending";
                _filtroEstandarUC.CargarDatosCommand(comTemp);
                GridView gv = (GridView)_filtroEstandarUC.FiltroRegilla;
                // Makes the optional-button column visible after every load; RowDataBound then
                // labels that button "Insertar" in each row.
                gv.Columns[_filtroEstandarUC.FiltroBtnOpcionalIndex].Visible = true;
            }
        }
        /// <summary>
        /// Stores the employee and vinculación in Session for the detail editor and a Pop
        /// navigation pointing back to this filter. When setting 6538 is not "S", it redirects at
        /// once with TipoInsercion=0. Otherwise the employee must have a pensionado record, whose
        /// current amount and the last detail start date are added to the editor URL.
        /// </summary>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            Session["CodEmpleado"] = txtCodEmpleado.Text;
            Session["NumVinculacion"] = ddlVinculacion.SelectedValue.ToString();
            Session["FechaIngresoEmpresa"] = "";
            Session["FechaIngresoNomina"] = "";
            Session["Navegar"] = new Navegar(enumModoNavegar.Pop, "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC");
            if(Motor.LeerConfiguracion(6538, "N").Equals("S")){
            #region CASOS PENSIONADOS - TRAE BASICO ACTUAL DEL EMPLEADO 
                try
                {
                    string basico = string.Empty;
                    using (PensionadoBD pensionadoBD = new PensionadoBD(Motor)){
                        string pensionado = pensionadoBD.ExistePensionado(
                            decimal.Parse(txtCodEmpleado.Text),
                            decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                        // An empty ExistePensionado result stops the flow with a message and no
                        // redirect, even though the Session values above are already set.
                        if (pensionado.Equals(""))
                            throw new System.ApplicationException("NO existe registro en Pensionado para el Pensionado " + decimal.Parse(txtCodEmpleado.Text));
                        basico = pensionadoBD.SeleccionarMesadaActualEmpleado(
                            decimal.Parse(txtCodEmpleado.Text),
                            decimal.Parse(ddlVinculacion.SelectedValue.ToString()));
                    }
                    #region CASOS DONDE LA MESADA SE CREA CON FECHA DEL ULTIMO REGISTRO VINCULACIONDET
                    // When 6538 is "S" but 6544 is not, this branch ends without a redirect, and
                    // the user stays on the filter with only the Session values set.
                    if (Motor.LeerConfiguracion(6544, "N").Equals("S"))
                    {
                        using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                        {
                            string adicionales = string.Empty;
                            DateTime fechadet = vinculacionDetBD.ObtenerFechaIniNov(
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(ddlVinculacion.SelectedValue.ToString()));

                            // Basico is appended only when a value was found, and FechaIni only
                            // when ObtenerFechaIniNov returns something other than
                            // DateTime.MinValue. ToShortDateString follows the current culture.
                            // Example: a basico of "1500000" with a MinValue date gives a URL
                            // ending in "&Basico=1500000" and no FechaIni.
                            if (basico.Equals(string.Empty))
                            {
                                adicionales = "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1";
                            }
                            else
                            {
                                adicionales = "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1&Basico="
                                    + basico + (fechadet != DateTime.MinValue ? "&FechaIni=" + fechadet.ToShortDateString() : "");
                            }

                            Response.Redirect(adicionales);
                        }
                    }
                    #endregion
                }
                catch (System.ApplicationException Ex){
                    lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));
                }
                catch (Exception Ex){
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));
                }
                #endregion
            }else
                Response.Redirect("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=0&Origen=1");
        }

        /// <summary>
        /// Handles the per-row Insert button. It reads the employee, vinculación and detail numbers
        /// from the cells at the child's reserved-field positions. It continues only when
        /// VerificaNoConfirmado returns true; in that case it also stores VinculacionDet and
        /// redirects with TipoInsercion=1 instead of the 0 used by the create link. PermisoEmpleado
        /// runs after the Session writes and before the redirect.
        /// </summary>
        private void _filtroEstandarUC_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                string pCodEmpleado;
                string pVinculacionDet;
                string pNumVinculacion;

                using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    int pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("CODEMPLEADO");
                    pCodEmpleado = gridViewRow.Cells[pos].Text;
                    pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("NUMVINCULACION");
                    pNumVinculacion = gridViewRow.Cells[pos].Text;
                    pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("VINCULACIONDET");
                    pVinculacionDet = gridViewRow.Cells[pos].Text;

                    if (vinculacionDetBD.VerificaNoConfirmado(decimal.Parse(pNumVinculacion)))
                    {
                        Session["CodEmpleado"] = pCodEmpleado;
                        Session["NumVinculacion"] = pNumVinculacion;
                        Session["FechaIngresoEmpresa"] = "";
                        Session["FechaIngresoNomina"] = "";
                        Session["VinculacionDet"] = pVinculacionDet;
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(pCodEmpleado));
                        Session["Navegar"] = new Navegar(enumModoNavegar.Pop, "Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetFltUC");
                        Response.Redirect("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionDetUC&Modo=I&TipoInsercion=1&Origen=1");
                    }
                    else
                        lblMensajes.Text = "No puede insertar un nuevo Registro. El último registro es No Confirmado";
                }
            }
            catch (System.ApplicationException Ex)
            {
                lblMensajes.Text =  UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", nameof(VinculacionDetFltUC));
            }

        }
        /// <summary>
        /// Reloads with the sort expression from the DataGrid sort event, using every current
        /// filter value again.
        /// </summary>
        public void OrdenardataGrid(object sender, DataGridSortCommandEventArgs e)
        {
            CargarDataGrid(e.SortExpression);
        }

        /// <summary>
        /// Returns without checking for origin "6" and for record types 3 and 4. Every other case
        /// asks for the schedule state of the HumanoPagos news type and throws its message as an
        /// ApplicationException when ObtenerEstado is false.
        /// </summary>
        private void VerificarCronograma(string Origen, decimal TipoReg)
        {
            using (UtilHGBD utilHGBD = new UtilHGBD(Motor))
            {
                if (Origen == "6") return;
                else if (TipoReg == 3m) return;
                else if (TipoReg == 4m) return;

                EstadoCronograma estado = (EstadoCronograma)utilHGBD.CronogramaNovedad(EVROLIN.HG.BD.enumNovedadTipo.HumanoPagos);
                if (!estado.ObtenerEstado())
                    throw new System.ApplicationException(estado.ObtenerMensaje().ToString());
            }
        }

        /// <summary>
        /// Handles data rows only; header and footer rows are skipped. The optional button is
        /// always shown as "Insertar" but is enabled only when the FECHAINI cell parses as a date,
        /// so a row with no start date cannot be inserted from. The delete button is disabled when
        /// ValidarBorrarReg rejects the row. A new VinculacionDetBD is created for every bound row.
        /// </summary>
        private void _filtroEstandarUC_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                int pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("NUMVINCULACION");
                string pNumVinculacion = e.Row.Cells[pos].Text;
                pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("VINCULACIONDET");
                string pVinculacionDet = e.Row.Cells[pos].Text;

                // Cast directly, so if the child template lacks a control with that ID the cast
                // gives null and setting Visible throws.
                LinkButton btn = (LinkButton)e.Row.FindControl(_filtroEstandarUC.FiltroBotonOpcionalID);

                btn.Visible = true;
                btn.Text = "Insertar";
                pos = _filtroEstandarUC.ObtenerPosicionCamposReservados("FECHAINI");
                if (Validar.EsFecha(e.Row.Cells[pos].Text)) btn.Enabled = true;
                else btn.Enabled = false;

                using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    Button btnEliminar = (Button)e.Row.FindControl(_filtroEstandarUC.FiltroBotonEliminarID);
                    if (!vinculacionDetBD.ValidarBorrarReg(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet)))
                        btnEliminar.Enabled = false;
                }
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }


        /// <summary>
        /// Receives the reserved values of the chosen row and checks the employee permission before
        /// reading anything else. The condition groups as (origen not "6" and not "8") or TipoReg
        /// 4. Example: origen "6" with TipoReg 4 takes the plain delete, while origen "6" with
        /// TipoReg 1 takes the historic branch. On success it shows a message and reloads with the
        /// default order.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            string pCodEmpleado;
            string pVinculacionDet;
            string pNumVinculacion;
            string pFechaIni;
            string pFechaFin;

            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                pCodEmpleado = ParametrosReservados["CODEMPLEADO"];
                pNumVinculacion = ParametrosReservados["NUMVINCULACION"];
                pVinculacionDet = ParametrosReservados["VINCULACIONDET"];
                Motor.Seguridad.PermisoEmpleado(decimal.Parse(pCodEmpleado));
                string origen = vinculacionDetBD.ObtenerOrigen(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet));
                decimal TipoReg = vinculacionDetBD.ObtenerTipoReg(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet));
                if (origen != "6" && origen != "8" || TipoReg == 4m)
                {
                    #region Historico Concepto
                    // The history cleanup, and the event-occurrence cleanup when 9107 is also "S",
                    // run before Borrar because ObtenerFechaIni reads the date from the row that
                    // Borrar removes. Type 4 records skip this cleanup.
                    if (Motor.LeerConfiguracion(6020, "N").Equals("S") && !TipoReg.Equals(4m))
                    {
                        object FechaIni = vinculacionDetBD.ObtenerFechaIni(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet));
                        using (OcurrenciaHistoriaPrc objProceso = new OcurrenciaHistoriaPrc(Motor))
                        {
                            objProceso.GestionarEliminar(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet), FechaIni);
                        }
                        #region INTEGRACION EVENTO OCURRENCIA
                        if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                        {
                            using (EOProceso.CaracteristicaOcurrenciaPrc CaracOcurrePrc = new EOProceso.CaracteristicaOcurrenciaPrc(Motor))
                            {
                                CaracOcurrePrc.Eliminar(
                                    new EOModelo.CaracteristicaOcurrencia_MEO() { FECHAINICIAL = Convert.ToDateTime(FechaIni) },
                                    0, 0);
                            }
                        }
                        #endregion
                    }
                    #endregion
                    vinculacionDetBD.Borrar(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet));
                }
                else
                {
                    // A historic record is removed only when ValidarBorrarHistorico allows it,
                    // using the FECHAINI and FECHAFIN reserved values parsed by Fecha.ParseFecha.
                    // When it is refused, the method returns before the success message and
                    // without reloading the grid.
                    if (vinculacionDetBD.ValidarBorrarHistorico(decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet)))
                    {
                        pFechaIni = ParametrosReservados["FECHAINI"];
                        pFechaFin = ParametrosReservados["FECHAFIN"];
                        vinculacionDetBD.BorrarHistorico(
                            decimal.Parse(pNumVinculacion), decimal.Parse(pVinculacionDet), Fecha.ParseFecha(pFechaIni), Fecha.ParseFecha(pFechaFin));
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede eleminar este registro. posee registros historicos dependientes";
                        return;
                    }
                }

                lblMensajes.Text = "Registro Eliminado";
                CargarDataGrid(" Case FechaIni when null then FechaIniLiq else FechaIni end");
            }
        }

        /// <summary>
        /// Export is delegated to the child control, which holds the loaded grid data.
        /// </summary>
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

        /// <summary>
        /// Hides the element with the given id in the browser. The script waits for
        /// DOMContentLoaded so the element exists even if it renders after the script. The key
        /// includes the id, so each section gets its own registration, and registering the same id
        /// twice in one request adds the script once. This three-argument overload does not add
        /// script tags, which is why the string contains its own. If no element has that id,
        /// getElementById returns null and the script fails in the browser.
        /// </summary>
        private void OcultarSeccion(string elementoId)
        {
            string script = $@"
            <script>
                document.addEventListener('DOMContentLoaded', function() {{
                    document.getElementById('{elementoId}').style.display = 'none';
                }});
            </script>";

            // Registra el script en la página
            Page.ClientScript.RegisterStartupScript(this.GetType(), "HideSectionScript_" + elementoId, script);
        }
    }
}
