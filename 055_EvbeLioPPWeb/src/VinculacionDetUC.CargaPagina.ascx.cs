/*
 * Prepares the employment-link detail form on every request. Postbacks first pass an anti-forgery
 * check. Request parameters, and an optional protected "data" payload, are then copied into
 * session variables and into the fields sModo, sOrigen, sTipoInsercion, dNumVinculacion and
 * dVinculacionDet. Later steps read those fields, so the order of the steps matters. Configuration
 * flags then show, hide or lock controls, and the lookup buttons get their client-side search
 * scripts. On the first load, drop-downs are filled and fields are prefilled along separate paths
 * for mode ("I" or "U"), insertion type (0 or 1), origin ("1", "2", "10", nombramiento or encargo)
 * and portability. A NullReferenceException or ArgumentNullException anywhere in the main block
 * sets bFormularioDisponible to false instead of surfacing the error.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.GE.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.TL.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;
using VinculacionLsSel = EvbeLio.PP.BD.VinculacionLsSel;
using NivelDictaLsSel = EvbeLio.PP.BD.NivelDictaLsSel;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        #region Eventos

        #region Principal

        /// <summary>
        /// Runs for first loads and postbacks alike. Only the block guarded by !Page.IsPostBack
        /// fills drop-downs and prefills values; everything else repeats on each request.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // The anti-forgery check applies only to postbacks, since a first GET has no posted
            // token to compare.
            try
            {
                if (IsPostBack)
                {
                    //ValidateRequestHeader
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set and the exception rethrown, so none of the setup below runs
                // for a request that fails the token check.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            try
            {
                // The label keeps its text across postbacks, so it is cleared here; a message from
                // an earlier request would otherwise stay on screen.
                lblMensajes.Text = "";
                sModo = Modo;
                // Request.Params searches the query string, form, cookies and server variables,
                // and yields null for a missing key. A missing TipoInsercion reaches decimal.Parse
                // on the first load (for example the check before the novelty drop-down is set),
                // throws ArgumentNullException there, and the form ends up marked unavailable. The
                // exception is an HGA value of "C", which defaults it to "0" further down.
                sTipoInsercion = Page.Request.Params["TipoInsercion"];
                sOrigen = Page.Request.Params["Origen"];
                oDetOrigen = Page.Request.Params["DetOrigen"];
                oDetOrigen2 = Page.Request.Params["DetOrigen2"];
                if (!string.IsNullOrWhiteSpace(Page.Request.Params["OrigenN"]))
                    sOrigenNombramiento = Page.Request.Params["OrigenN"];
                // The encargo path. The token is URL-decoded, then unprotected with MachineKey
                // under the purpose string given. A payload protected under a different purpose
                // fails to unprotect, and that exception is not one of the two caught at the end
                // of the method.
                if (!string.IsNullOrWhiteSpace(Page.Request.Params["data"]))
                {
                    sOrigenEncargo = "S";
                    string querystringData = Request.QueryString["data"];
                    byte[] protectedData = HttpServerUtility.UrlTokenDecode(querystringData);
                    byte[] jsonBytes = MachineKey.Unprotect(protectedData, "CicloDatosPurpose");
                    string json = System.Text.Encoding.UTF8.GetString(jsonBytes);
                    // The JSON becomes a dynamic Json.NET object. Indexing a missing key gives
                    // null, so the ToString calls below throw NullReferenceException, and the form
                    // is marked unavailable.
                    var user = JsonConvert.DeserializeObject<dynamic>(json);

                    Session["CodEmpleado"] = user["CodEmpleado"].ToString();
                    Session["NumVinculacion"] = user["NumVinculacion"].ToString();
                    Session["VinculacionDet"] = user["VinculacionDet"].ToString();
                    Session["FechaInicial"] = user["FechaInicio"].ToString();
                    // A FechaFin that prints as the default DateTime (prefix "01/01/0001") is
                    // stored as an empty string. The encargo branch further down then leaves
                    // txtFechaFinal blank instead of parsing it.
                    Session["FechaFinal"] = user["FechaFin"].ToString().StartsWith("01/01/0001") ? "" : user["FechaFin"].ToString();
                    // Both ingreso dates are reset so values from earlier requests in the same
                    // session are not reused. They can be refilled below from valid request dates.
                    Session["FechaIngresoEmpresa"] = "";
                    Session["FechaIngresoNomina"] = "";
                    Session["CodDependenciaEncargo"] = user["CodDependencia"].ToString();
                    Session["CodEncargo"] = user["CodCargoEmpresa"].ToString();
                    Session["CodOcurrenciaEncargo"] = user["CodOcurrencia"].ToString();
                    Session["CodEmpleadoRef"] = user["CodEmpleadoOcurrencia"].ToString();
                    Session["CodEstadoOcurrencia"] = user["CodEstadoOcurrencia"].ToString();

                    // The return ends Page_Load here, so when the last record is unconfirmed no
                    // controls are wired and no lists are filled on this request.
                    using (VinculacionDetBD vlBD = new VinculacionDetBD(Motor))
                    {
                        if (!vlBD.VerificaNoConfirmado(decimal.Parse(Session["NumVinculacion"].ToString())))
                        {
                            lblMensajes.Text = "No puede insertar un nuevo Registro. El último registro es No Confirmado";
                            return;
                        }
                    }

                }

                // Set true only on the portability path. It suppresses the confirmation prompt on
                // btnAceptar and keeps the button enabled for inactive links.
                var permiteRegistroAdministrativo = false;
                if (string.Compare(sModo, "I", true) == 0)
                {
                    // Portability is detected only in insert mode, when the referrer URL contains
                    // "solicitud" and the session holds a PortabilidadE with an Empleado.
                    if (Request.UrlReferrer != null && !string.IsNullOrWhiteSpace(Request.UrlReferrer.AbsoluteUri)
                        && Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud") && Session["PPPortabilidadInfo"] != null)
                    {
                        var portabilidadInfo = Session["PPPortabilidadInfo"] as PortabilidadE;
                        if (portabilidadInfo != null && portabilidadInfo.Empleado != null)
                        {
                            // The hidden field posts back with the form. Later requests, whose
                            // referrer no longer matches, can therefore recover the flag in the
                            // next step.
                            hdEsPortabilidad.Value = "1";
                            permiteRegistroAdministrativo = true;
                        }
                    }
                }

                if (!permiteRegistroAdministrativo)
                    permiteRegistroAdministrativo = hdEsPortabilidad.Value.Equals("1");

                // These request values run after the payload step, so they override any session
                // values the payload wrote.
                if (!string.IsNullOrWhiteSpace(Request.Params["CodEmpleado"]))
                    Session["CodEmpleado"] = Request.Params["CodEmpleado"];

                if (!string.IsNullOrWhiteSpace(Request.Params["NumVinculacion"]))
                {
                    Session["NumVinculacion"] = Request.Params["NumVinculacion"];
                    // Unlike VinculacionDet below, this value is parsed without a prior Validar
                    // check.
                    dNumVinculacion = decimal.Parse(Request.Params["NumVinculacion"].ToString());
                }

                // A date is stored only when EsFecha accepts it. Otherwise the session keeps its
                // previous value, which after the payload step is an empty string.
                if (!string.IsNullOrWhiteSpace(Request.Params["FechaIngresoEmpresa"]) && Validar.EsFecha(Request.Params["FechaIngresoEmpresa"]))
                    Session["FechaIngresoEmpresa"] = Fecha.ParseFecha(Request.Params["FechaIngresoEmpresa"]);
                if (!string.IsNullOrWhiteSpace(Request.Params["FechaIngresoNomina"]) && Validar.EsFecha(Request.Params["FechaIngresoNomina"]))
                    Session["FechaIngresoNomina"] = Fecha.ParseFecha(Request.Params["FechaIngresoNomina"]);
                if (!string.IsNullOrWhiteSpace(Request.Params["VinculacionDet"]) && Validar.EsNumero(Request.Params["VinculacionDet"]))
                    Session["VinculacionDet"] = Request.Params["VinculacionDet"];

                // With HGA equal to "C" (case-insensitive), a missing TipoInsercion becomes "0"
                // and a missing Origen becomes "1". Values that were supplied are left as they
                // are.
                if (string.IsNullOrWhiteSpace(sTipoInsercion) && string.Compare(Request.Params["HGA"], "C", true) == 0)
                    sTipoInsercion = "0";

                if (string.IsNullOrWhiteSpace(sOrigen) && string.Compare(Request.Params["HGA"], "C", true) == 0)
                    sOrigen = "1";

                // The portability flag comes either from this request or from the posted hidden
                // field. The ids are parsed straight from the request and stored in session as
                // decimals. Later reads go through ToString before decimal.Parse, so either stored
                // form works.
                if (string.Compare(hdEsPortabilidad.Value, "1", true) == 0)
                {
                    dNumVinculacion = decimal.Parse(Request.Params["NumVinculacion"]);
                    Session["NumVinculacion"] = dNumVinculacion;
                    Session["VinculacionDet"] = decimal.Parse(Request.Params["VinculacionDet"]);

                    var portabilidadInfo = Session["PPPortabilidadInfo"] as PortabilidadE;
                    if (portabilidadInfo != null && portabilidadInfo.Empleado != null)
                    {
                        Session["CodEmpleado"] = portabilidadInfo.Empleado.CODEMPLEADO;
                        txtCodEmpleado.Text = portabilidadInfo.Empleado.CODEMPLEADO.ToString();
                        using (ClasesGeneralesBD ogeneralesBD = new ClasesGeneralesBD(Motor))
                        {
                            txtEmpleado.Text = ogeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        }
                        // The vinculación list is filtered to the single link being handled. For
                        // example, number 25 gives the filter " Numvinculacion = 25".
                        cargarDDLVinculacion(new VinculacionLsSel(Motor, false), " Numvinculacion = " + dNumVinculacion.ToString());
                    }
                }
                else
                {
                    // Outside portability, the link number falls back to the session. That value
                    // may come from the payload, from this request or from an earlier request.
                    if (Session["NumVinculacion"] != null)
                        dNumVinculacion = decimal.Parse(Session["NumVinculacion"].ToString());
                }


                sIgnorarCronograma = Motor.LeerConfiguracion(1219, "N").ToString();

                // isAutoFillOcurrence is read again on the first load, where it decides whether
                // the ocurrencia-driven fields are locked.
                isAutoFillOcurrence = Motor.LeerConfiguracion(6543, "N").Equals("S");
                // The reliquidation checkbox is shown only when both flags are "S". Otherwise its
                // visibility is not changed here.
                if (Motor.LeerConfiguracion(6505, "N").ToUpper().Equals("S") && Motor.LeerConfiguracion(6570, "N").ToUpper().Equals("S"))
                    chkReliq.Visible = true;

                if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                    chkProrroga.Visible = true;
                else
                    chkProrroga.Visible = false;

                // This step sits outside the first-load block, so it runs on postbacks too
                // whenever the request still carries Basico. Because of the && order,
                // sTipoInsercion is parsed only after flag 6538 is "S".
                if (Motor.LeerConfiguracion(6538, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(decimal.Zero)
                    && !string.IsNullOrWhiteSpace(Request.Params["Basico"]))
                    txtBasico.Text = Request.Params["Basico"].ToString();


                // The session value is parsed only after the existence check succeeds. Otherwise
                // dVinculacionDet keeps its current value.
                if (ExisteVariableSesion("VinculacionDet"))
                {
                    dVinculacionDet = decimal.Parse(Session["VinculacionDet"].ToString());
                }

                // These startup scripts provide the client functions that the onclick handlers
                // attached below call.
                Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
                Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
                // Each lookup button opens a search that writes the chosen code and description
                // into the two textboxes whose client ids are passed.
                btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                btnCodCargoEmpresa.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
                btnCodCentroCosto.Attributes.Add("onclick", BuscarPPJs.BuscarCentroCosto_TPPIl("", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
                btnCodEncargo.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresaConPostBackIl("", txtCodEncargo.ClientID, txtEncargo.ClientID));
                btnCodCiudadUbicacionLaboral.Attributes.Add("onclick", BuscarPPJs.BuscarCiudadExt(txtCodCiudadUbicacionLaboral.ClientID, txtCiudadUbicacionLaboral.ClientID));
                btnCodPosicion.Attributes.Add("onclick", BuscarPPJs.BuscarPosicion(txtCodPosicion.ClientID, txtPosicion.ClientID));
                btnRefCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtRefCodEmpleado.ClientID, txtRefEmpleado.ClientID));
                btnCentroCostoEncargo.Attributes.Add("onclick", BuscarPPJs.BuscarCentroCosto_TPPIl("", txtCodCentroCostoEncargo.ClientID, txtCentroCostoEncargo.ClientID));
                btnCodCargoEmpresaModal.Attributes.Add("onclick", BuscarPPJs.BuscarCargoEmpresaConPostBackIl("", txtCodCargoEmpresaModal.ClientID, txtCargoEmpresaModal.ClientID));

                // The confirmation text reads Session["EtiquetaEmpleado"]. If that key is absent,
                // ToString throws NullReferenceException and the form is marked unavailable.
                if (!permiteRegistroAdministrativo)
                    btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que si registró una novedad, debe liquidar nuevamente al " + Session["EtiquetaEmpleado"].ToString()));

                // Only the exact value "N" locks both basic-salary boxes; any other value makes
                // them editable.
                if (Motor.LeerConfiguracion(1017, "N") == "N")
                {
                    txtBasico.ReadOnly = true;
                    txtBasicoEncargo.ReadOnly = true;
                }
                else
                {
                    txtBasico.ReadOnly = false;
                    txtBasicoEncargo.ReadOnly = false;
                }

                // For origins "1" and "10", whatever DetOrigen and DetOrigen2 the request carried
                // is replaced with DBNull.Value.
                if (sOrigen == "1" || sOrigen == "10")
                {
                    oDetOrigen = DBNull.Value;
                    oDetOrigen2 = DBNull.Value;
                }
                // Each flag equal to "S" hides its block through OcultarSeccion. Label styling
                // further down is applied only when the same flag is exactly "N". A value that is
                // neither "S" nor "N" therefore neither hides the block nor restyles its label.
                string OcultarDedicacion = Motor.LeerConfiguracion2("OCUL_DEDIC_VIND", "N");
                string OcultarTurno = Motor.LeerConfiguracion2("OCUL_TURNO_VIND", "N");
                string OcultarGrupoRiesgo = Motor.LeerConfiguracion2("OCUL_GRIESGO_VIND", "N");
                string OcultarGrado = Motor.LeerConfiguracion2("OCUL_GRADO_VIND", "N");

                if (OcultarDedicacion == "S")
                    OcultarSeccion("bloque-dedicacion");
                if (OcultarTurno == "S")
                    OcultarSeccion("bloque-turno");
                if (OcultarGrupoRiesgo == "S")
                    OcultarSeccion("bloque-grupo-riesgo");
                if (OcultarGrado == "S")
                    OcultarSeccion("bloque-grado");

                // Everything in this block runs once, on the first load. Postbacks rely on view
                // state to keep the lists and values filled here.
                if (!Page.IsPostBack)
                {
                    // The four-argument overload of BuscarDependencia_TEOIl is used for
                    // non-historic records. For those records the education-level list is limited
                    // by hierarchy. For example, a returned hierarchy of 3 yields the filter "
                    // Jerarquia > = 3", and 0 means no filter.
                    if (chkHistorico.Checked)
                    {
                        btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID));
                        btnCodDependenciaModal.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependenciaModal.ClientID, txtDependenciaModal.ClientID));
                        btnDependenciaEncargo.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependenciaEncargo.ClientID, txtDependenciaEncargo.ClientID));
                        cargarDDLNivelEducacion(new NivelEducacionLsSel(Motor, false), null);
                    }
                    else
                    {
                        btnCodDependencia.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependencia.ClientID, txtDependencia.ClientID, ""));
                        btnCodDependenciaModal.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependenciaModal.ClientID, txtDependenciaModal.ClientID, ""));
                        btnDependenciaEncargo.Attributes.Add("onclick", BuscarPPJs.BuscarDependencia_TEOIl("", txtCodDependenciaEncargo.ClientID, txtDependenciaEncargo.ClientID, ""));
                        using (VinculacionDetPrc vdPrc = new VinculacionDetPrc(Motor))
                        {
                            decimal JerarquiaNivelEdu = vdPrc.ObtenerJerarquiaNivelEdu(dNumVinculacion, dVinculacionDet);
                            if (JerarquiaNivelEdu != 0)
                                cargarDDLNivelEducacion(new NivelEducacionLsSel(Motor, false), " Jerarquia > = " + JerarquiaNivelEdu.ToString());
                            else
                                cargarDDLNivelEducacion(new NivelEducacionLsSel(Motor, false), null);
                        }
                    }
                    //-- Dependencias Funciones 
                    if (Motor.LeerConfiguracion(6908, "N").Equals("S"))
                    {
                        //-- Panel para Dependencias Funciones
                        pnlAsignacionDependenciasFunciones.Visible = true;
                        // Assignments are loaded for dNumVinculacion as resolved above, which may
                        // be the session value or the portability value.
                        CargarDatosAsignacionDependencias(dNumVinculacion);
                    }
                    UtilHGBD us = new UtilHGBD(Motor);
                    ObligaActosAdministratrivosEtiqueta();

                    // The previous act number is cleared each time the form opens fresh.
                    Session["numActoAdministrativoAnt"] = "";
                    // EsObligatorio picks the mandatory or the optional label style. The style is
                    // applied only when the block is visible (flag "N").
                    bool obTur = us.EsObligatorio(sCodObligatorioTurno); if (OcultarTurno == "N") lblCodTurno.CssClass = (obTur) ? "FormaEtiqueta hg-etiqueta" : "FormaEtiquetaOpcional hg-etiqueta";
                    bool obDed = us.EsObligatorio(sCodObligatorioDedicacionLaboral); if (OcultarDedicacion == "N") lblCodDedicacionLaboral.CssClass = (obDed) ? "FormaEtiqueta hg-etiqueta" : "FormaEtiquetaOpcional hg-etiqueta";
                    bool obRie = us.EsObligatorio(sCodObligatorioGrupoRiesgo); if (OcultarGrupoRiesgo == "N") lblCodGrupoRiesgo.CssClass = (obRie) ? "FormaEtiqueta hg-etiqueta" : "FormaEtiquetaOpcional hg-etiqueta";

                    // A fresh form starts as not confirmed, with reliquidation marking off. The
                    // origin and encargo paths below can change both.
                    chkNoConfirmado.Checked = true;
                    ActivarMarcarReliquidacion(false);

                    initDDL();

                    // With ocurrencias applied, auto-fill on, insert mode and type 0, the fields
                    // that the ocurrencia supplies are disabled. The && order means sTipoInsercion
                    // is parsed only when the first three conditions hold.
                    chkAplicaOcurrencia.Checked = Motor.LeerConfiguracion(6020, "N").Equals("S");
                    if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
                    {
                        ddlCodAreaEducativa.Enabled = false;
                        ddlCodTurno.Enabled = false;
                        ddlCodArea.Enabled = false;
                        txtCodDependencia.Enabled = false;
                        btnCodDependencia.Enabled = false;
                        txtCodCargoEmpresa.Enabled = false;
                        btnCodCargoEmpresa.Enabled = false;
                        ddlGrado.Enabled = false;
                    }

                    cargarDDLAreaEducativa(new AreaEducativaLsSel(Motor, false));
                    cargarDDLAreaEducativaTecnica(new AreaEducativaTecnicaLsSel(Motor, false));
                    cargarDDLNivelDicta(new NivelDictaLsSel(Motor, false));

                    // When flag 1019 is "S", the novelty list is filtered by the iopc options
                    // value, for example "Opciones = 2".
                    if (Motor.LeerConfiguracion(1019, "N") == "S")
                        cargarDDLVinculacionNovedad(new VinculacionNovedadLsSel(Motor, false, "Opciones = " + iopc.ToString()));
                    else
                        cargarDDLVinculacionNovedad(new VinculacionNovedadLsSel(Motor, false));

                    //Actualización realizada para que el ñadmin realice vinculaciones desde la hoja de vida.
                    if (decimal.Parse(sTipoInsercion) == 0)
                    {
                        // In insert mode, novelty "1" is preselected. If it is not in the list,
                        // IndexOf returns -1 and the selection is cleared. The change handler is
                        // called by hand so its dependent setup runs without a user change. The
                        // list is then locked, except for origin "10".
                        if (sModo == "I") ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue("1"));
                        ddlCodVinculacionNovedad_SelectedIndexChanged(ddlCodVinculacionNovedad.SelectedItem, EventArgs.Empty);
                        ddlCodVinculacionNovedad.Enabled = false;

                        if (sOrigen == "10")
                            ddlCodVinculacionNovedad.Enabled = true;

                        using (VinculacionDetBD vlBD = new VinculacionDetBD(Motor))
                        {
                            // When ValidarRecLaboral reports a re-entry for the employee, the
                            // situación laboral list is reloaded with the re-entry option set to
                            // true, and its dependent controls are updated.
                            bool EsReingreso = vlBD.ValidarRecLaboral(decimal.Parse(Session["CodEmpleado"].ToString()));
                            if (EsReingreso)
                            {
                                cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, true));
                                TipoSituacionLaboral();
                            }
                        }

                        // The same prefill as at the top of the method, but gated on insert mode
                        // rather than insertion type. The FechaIni value feeds both the start date
                        // and the liquidation start date.
                        if (Motor.LeerConfiguracion(6538, "N").Equals("S") && sModo.Equals("I") && !string.IsNullOrWhiteSpace(Request.Params["Basico"]))
                            txtBasico.Text = Request.Params["Basico"].ToString();

                        if (Motor.LeerConfiguracion(6544, "N").Equals("S") && sModo.Equals("I") && !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                            txtFechaInicial.Text = Request.Params["FechaIni"].ToString();

                        if (Motor.LeerConfiguracion(6544, "N").Equals("S") && sModo.Equals("I") && !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                            txtFechaInicialLiq.Text = Request.Params["FechaIni"].ToString();
                    }
                    ValidaEducador();
                    using (VinculacionDetBD VDetBD = new VinculacionDetBD(Motor))
                    {
                        // An inactive link disables Aceptar unless the origin is "2" or "10" or
                        // the administrative registration applies. For origin "1", the next check
                        // re-enables it but forces the record to stay not confirmed. For example,
                        // origin "1" with an inactive link ends with Aceptar enabled and
                        // chkNoConfirmado checked and locked.
                        if (!VDetBD.VinculacionActiva(dNumVinculacion) && sOrigen != "2" && sOrigen != "10")
                        {
                            if (!permiteRegistroAdministrativo)
                                btnAceptar.Enabled = false;
                        }

                        if (!VDetBD.VinculacionActiva(dNumVinculacion) && sOrigen == "1")
                        {
                            btnAceptar.Enabled = true;
                            chkNoConfirmado.Checked = true;
                            chkNoConfirmado.Enabled = false;
                        }
                    }


                    // For these origins the employee and the link come from the session and cannot
                    // be changed. Session["CodEmpleado"] must hold a number here, or decimal.Parse
                    // fails.
                    if ((sOrigen == "1") || (sOrigen == "2") || (sOrigen == "10"))
                    {
                        txtCodEmpleado.Text = Session["CodEmpleado"].ToString();
                        using (ClasesGeneralesBD ogeneralesBD = new ClasesGeneralesBD(Motor))
                        {
                            txtEmpleado.Text = ogeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        }
                        txtCodEmpleado.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                        txtEmpleado.Enabled = false;
                        cargarDDLVinculacion(new VinculacionLsSel(Motor, false), " Numvinculacion = " + dNumVinculacion.ToString());
                        ddlNumVinculacion.Enabled = false;

                        if (sModo == "I")
                        {
                            if (string.IsNullOrEmpty(sOrigenNombramiento))
                            {
                                // Session["FechaIngresoEmpresa"] must exist at this point. If
                                // neither the payload nor a valid request date set it, in this or
                                // an earlier request, ToString throws NullReferenceException and
                                // the form is marked unavailable.
                                txtFechaInicial.Text = Session["FechaIngresoEmpresa"].ToString();
                                chkHistorico.Enabled = true;
                                chkHistorico.Checked = false;
                                string FechaIngresoNomina = Session["FechaIngresoNomina"].ToString();
                                if (FechaIngresoNomina != "")
                                    txtFechaInicialLiq.Text = Fecha.ParseFecha(FechaIngresoNomina).ToShortDateString();
                            }
                            // The administrative act is prefilled from the session nombramiento
                            // values when present. Otherwise it comes from the link's model, where
                            // number and date are filled only when both exist.
                            if (Motor.LeerConfiguracion(6424, "N") == "S")
                            {
                                if (Session["NombramientoNumero"] != null)
                                {
                                    string NombramientoFecha = Session["NombramientoFecha"].ToString();
                                    ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(Session["NombramientoCodActoAdmin"].ToString()));
                                    txtNumeroActoAdministrativo.Text = Session["NombramientoNumero"].ToString();
                                    if (NombramientoFecha != "")
                                        txtFechaActoAdministrativo.Text = Fecha.ParseFecha(NombramientoFecha).ToShortDateString();
                                }
                                else
                                {
                                    using (VinculacionPrc vinPrc = new VinculacionPrc(Motor))
                                    {
                                        Vinculacion_MPP vincMod = vinPrc.SeleccionarModelo(dNumVinculacion);
                                        ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(vincMod.NOMBRAMIENTOCODACTOADMIN.ToString()));

                                        if (!string.IsNullOrWhiteSpace(vincMod.NOMBRAMIENTONUMERO) && vincMod.NOMBRAMIENTOFECHA.HasValue)
                                        {
                                            txtNumeroActoAdministrativo.Text = vincMod.NOMBRAMIENTONUMERO;
                                            txtFechaActoAdministrativo.Text = vincMod.NOMBRAMIENTOFECHA.Value.ToShortDateString();
                                        }
                                    }
                                }

                                // The link type is read from DOCENTE_TPP for this link number.
                                // When one is found, it is selected and locked.
                                string codVinTipo = string.Empty;
                                using (ClasesGeneralesBD ogeneralesBD = new ClasesGeneralesBD(Motor))
                                {
                                    codVinTipo = ogeneralesBD.ObtenerDescripcion("DOCENTE_TPP", "NUMVINCULACION", dNumVinculacion.ToString(), "CODVINCULACIONTIPO", "");
                                }

                                if (!string.IsNullOrEmpty(codVinTipo))
                                {
                                    ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue(codVinTipo));
                                    ddlCodVinculacionTipo.Enabled = false;
                                }
                            }

                            if (Motor.LeerConfiguracion(6538, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(decimal.Zero)
                                && !string.IsNullOrWhiteSpace(Request.Params["Basico"]))
                                txtBasico.Text = Request.Params["Basico"].ToString();

                            if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(decimal.Zero)
                                && !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                                txtFechaInicial.Text = Request.Params["FechaIni"].ToString();

                            if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(decimal.Zero)
                                && !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                                txtFechaInicialLiq.Text = Request.Params["FechaIni"].ToString();

                            // Nombramiento origin with type 0. Every request key read with
                            // ToString here must be present, or NullReferenceException marks the
                            // form unavailable. Link type "5", dedication "1" and the fixed city
                            // code are set directly. Each field's change handler is invoked with
                            // null arguments so its dependent fields load as if the user had typed
                            // the value.
                            if (!string.IsNullOrEmpty(sOrigenNombramiento) && decimal.Parse(sTipoInsercion).Equals(decimal.Zero))
                            {
                                txtFechaInicial.Text = Request.Params["FechaIngresoEmpresa"].ToString();
                                var FechaIngresoNomina = Request.Params["FechaIngresoNomina"].ToString();
                                if (FechaIngresoNomina != "")
                                    txtFechaInicialLiq.Text = Fecha.ParseFecha(FechaIngresoNomina).ToShortDateString();
                                ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue("5"));
                                ddlCodVinculacionTipo.Enabled = false;
                                ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(ddlCodNivelEducacion.Items.FindByValue(Request.Params["CodNivelEducacion"]));
                                txtCodDependencia.Text = Request.Params["CodDependencia"].ToString();
                                txtCodDependencia_TextChanged(null, null);
                                ddlCodDedicacionLaboral.SelectedIndex = ddlCodDedicacionLaboral.Items.IndexOf(ddlCodDedicacionLaboral.Items.FindByValue("1"));
                                ddlCodDedicacionLaboral_SelectedIndexChanged(null, null);
                                txtCodCiudadUbicacionLaboral.Text = "11001";
                                ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue("1"));
                                using (ClasesGeneralesBD ogeneralesBD = new ClasesGeneralesBD(Motor))
                                {
                                    sCodCargoEmpresa = Request.Params["CodCargoEmpresa"].ToString();
                                    txtCargoEmpresa.Text = ogeneralesBD.ValidaCargoEmpresa(sCodCargoEmpresa, decimal.Zero);
                                    txtCodCargoEmpresa_TextChanged(txtCodCargoEmpresa, EventArgs.Empty);
                                    txtDependencia.Text = ogeneralesBD.ValidaDependencia(sCodDependencia);
                                    txtCiudadUbicacionLaboral.Text = ogeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                                }

                                txtCodOcurrencia.Text = Request.Params["CodOcurrencia"].ToString();
                                txtCodOcurrencia_TextChanged(null, null);
                            }
                        }
                        else
                        {
                            // In any mode other than "I", the historic flag is forced off and
                            // locked for these origins.
                            chkHistorico.Enabled = false;
                            chkHistorico.Checked = false;
                        }
                    }

                    // Insertion type 1 starts the new record from the existing detail identified
                    // by the session ids. CargarDatosInsertar receives the detail id first, then
                    // the link number.
                    if (decimal.Parse(sTipoInsercion) == 1)
                    {
                        dNumVinculacion = decimal.Parse(Session["NumVinculacion"].ToString());
                        dVinculacionDet = decimal.Parse(Session["VinculacionDet"].ToString());
                        CargarDatosInsertar(dVinculacionDet, dNumVinculacion);

                        // The encargo payload path. Dates from the session are parsed with
                        // DateTime.Parse, and each date's change handler is run so its dependent
                        // fields update.
                        if (sOrigenEncargo == "S")
                        {
                            pnlSituacionEncargo.Visible = true;

                            txtFechaInicial.Text = DateTime.Parse(Session["FechaInicial"].ToString()).ToShortDateString();
                            txtFechaInicial_TextChanged(txtFechaInicial, EventArgs.Empty);

                            txtFechaFinal.Text = string.IsNullOrEmpty(Session["FechaFinal"].ToString()) ? "" : DateTime.Parse(Session["FechaFinal"].ToString()).ToShortDateString();
                            txtFechaFinal_TextChanged(txtFechaFinal, EventArgs.Empty);

                            // Novelties are restricted to the configured list. For example, a
                            // value of "3,4" builds "CodVinculacionNovedad IN (3,4)", and the
                            // fallback "0" builds "IN (0)".
                            cargarDDLVinculacionNovedad(new VinculacionNovedadLsSel(Motor, false,
                                "CodVinculacionNovedad IN (" + Motor.LeerConfiguracion(6913, "0") + ")"));

                            cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value)));
                            try
                            {
                                // The alias maps the ocurrencia state to a situación laboral. A
                                // value missing from the list makes the SelectedValue assignment
                                // throw, and the catch leaves the list unselected instead.
                                ddlCodSituacionLaboral.SelectedValue =
                                    Motor.LeerAliasNumero("SITULABOCURRENC", Session["CodEstadoOcurrencia"].ToString(), "0");
                            }
                            catch
                            {
                                ddlCodSituacionLaboral.ClearSelection();
                            }

                            TipoSituacionLaboral();

                            // Encargo records start confirmed. The handler is invoked so controls
                            // tied to the checkbox follow the new state.
                            chkNoConfirmado.Checked = false;
                            chkNoConfirmado_CheckedChanged(chkNoConfirmado, EventArgs.Empty);
                        }

                        SeleccionarGrado(false);
                    }

                    // Update mode loads the stored record. The contracting-level list is reloaded
                    // for historic records before CargarDatos, so the loaded value can be
                    // selected.
                    if (sModo == "U")
                    {
                        dNumVinculacion = decimal.Parse(Session["NumVinculacion"].ToString());
                        dVinculacionDet = decimal.Parse(Session["VinculacionDet"].ToString());
                        using (VinculacionDetBD VDetBD = new VinculacionDetBD(Motor))
                        {

                            if (VDetBD.VerificarVinculacionDetHistorico(dNumVinculacion, dVinculacionDet))
                                cargarDDLNivelContratacion(false);
                        }

                        CargarDatos(dNumVinculacion, dVinculacionDet);

                        // Aceptar stays disabled when either start date came back empty. The
                        // hidden fields keep the ids for later postbacks.
                        if (txtFechaInicial.Text == "" || txtFechaInicialLiq.Text.ToString() == "")
                            btnAceptar.Enabled = false;
                        hdNumVinculacion.Value = dNumVinculacion.ToString();
                        hdVinculacionDet.Value = dVinculacionDet.ToString();
                    }

                    // Origin "2" in insert mode takes cargo, dependencia and work location from
                    // the session. The location must parse as a decimal for ValidaCiudad. The city
                    // controls are locked in every mode for this origin.
                    if (sOrigen == "2")
                    {
                        if (sModo == "I")
                        {
                            sCodCargoEmpresa = Session["CodCargoEmpresa"].ToString();
                            sCodDependencia = Session["CodDependencia"].ToString();
                            sCodLugarTrabajo = Session["CodLugarTrabajo"].ToString();
                            txtCodCargoEmpresa.Text = sCodCargoEmpresa;
                            txtCodDependencia.Text = sCodDependencia;
                            txtCodCiudadUbicacionLaboral.Text = sCodLugarTrabajo;
                            using (ClasesGeneralesBD ogeneralesBD = new ClasesGeneralesBD(Motor))
                            {
                                txtCargoEmpresa.Text = ogeneralesBD.ValidaCargoEmpresa(sCodCargoEmpresa, decimal.Zero);
                                txtCodCargoEmpresa_TextChanged(txtCodCargoEmpresa, EventArgs.Empty);
                                txtDependencia.Text = ogeneralesBD.ValidaDependencia(sCodDependencia);
                                txtCiudadUbicacionLaboral.Text = ogeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            }
                        }

                        if (sModo == "I" && sOrigen != "10")
                        {
                            ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue(Session["NovedadPlanta"].ToString()));
                            ddlCodVinculacionNovedad.Enabled = false;
                        }
                        txtCodCiudadUbicacionLaboral.Enabled = false;
                        txtCiudadUbicacionLaboral.Enabled = false;
                        btnCodCiudadUbicacionLaboral.Enabled = false;
                    }

                    if (sOrigen == "10")
                    {
                        if (sModo == "I")
                        {
                            // The configured level is round-tripped through decimal so it matches
                            // the item value format. For example, "04" becomes "4". If the value
                            // is not in the list, the selection is cleared.
                            decimal numNivelContratacion = decimal.Parse(Motor.LeerConfiguracion(1213, "4").ToString());
                            ddlCodNivelContratacion.SelectedIndex = ddlCodNivelContratacion.Items.IndexOf(ddlCodNivelContratacion.Items.FindByValue(numNivelContratacion.ToString()));
                            ddlCodNivelContratacion.Enabled = false;
                        }
                    }

                    if (string.Compare(hdEsPortabilidad.Value, "1", true) == 0)
                    {
                        var portabilidadInfo = Session["PPPortabilidadInfo"] as PortabilidadE;
                        if (portabilidadInfo != null && portabilidadInfo.Empleado != null)
                        {
                            pnlMensajeEncabezado.Visible = true;
                            // The record is taken from the portability data by matching both
                            // request ids. FirstOrDefault returns null when no entry matches.
                            CargarDatos(portabilidadInfo.VinculacionDet.FirstOrDefault(x => x.NUMVINCULACION == Convert.ToDecimal(Request.Params["NumVinculacion"])
                                && x.VINCULACIONDET == Convert.ToDecimal(Request.Params["VinculacionDet"])));
                        }
                    }

                    PrepararOcurrencia();

                    // The encargo labels are reset to their fixed captions, then the situación
                    // laboral dependent controls are refreshed after all the selections above.
                    lblCodDependenciaEncargo.Text = "Dependencia";
                    lblCodCentroCostoEncargo.Text = "Centro de Costo";
                    lblCodEncargo.Text = "Cargo";
                    lblGradoEncargo.Text = "Grado";
                    lblBasicoEncargo.Text = "Básico";
                    TipoSituacionLaboral();
                }

                // Runs on every request and copies the current situación laboral into
                // txtRefSitLabAnt. After a postback this is the value that was selected when that
                // request finished loading.
                if (ddlCodSituacionLaboral.SelectedItem != null && !string.IsNullOrWhiteSpace(ddlCodSituacionLaboral.SelectedItem.Value))
                    txtRefSitLabAnt.Text = ddlCodSituacionLaboral.SelectedItem.Value;

                //POSICIONES
                if (Motor.LeerConfiguracion(6500, "N") != "S")
                {
                    // Without positions, the position panel is hidden and the city column is
                    // widened. With positions, dependencia and cargo become read-only and lose
                    // their lookup buttons.
                    pnlPosicion.Visible = false;
                    idCiudadUbicacionLaboral.Attributes["class"] = "col-sm-9";
                }
                else
                {
                    idCiudadUbicacionLaboral.Attributes["class"] = "col-sm-3";
                    pnlPosicion.Visible = true;
                    txtCodDependencia.ReadOnly = true;
                    txtCodCargoEmpresa.ReadOnly = true;
                    btnCodDependencia.Visible = false;
                    btnCodCargoEmpresa.Visible = false;
                }

                using (EvbeLio.PP.Proceso.ClasesGeneralesPrc gralPrc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
                {
                    // The dependencia name is refreshed from its code on every request. Flag 6256
                    // equal to "N" (any case) uses the lookup that ignores the dependencia's
                    // current state. The else belongs to that inner check.
                    if (!string.IsNullOrWhiteSpace(txtCodDependencia.Text))
                        if (Motor.LeerConfiguracion(6256, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                            txtDependencia.Text = gralPrc.DarNombreDependenciaSinImportarEstadoActual(txtCodDependencia.Text);
                        else
                            txtDependencia.Text = gralPrc.DescripcionDependencia(txtCodDependencia.Text);
                }
                // The liquidation start date is editable for historic records. Otherwise it is
                // editable only when flag 6137 is "N". For example, a non-historic record with
                // 6137 set to "S" leaves it disabled.
                if (chkHistorico.Checked)
                    txtFechaInicialLiq.Enabled = true;
                else
                {
                    txtFechaInicialLiq.Enabled = false;
                    var pValor = Motor.LeerConfiguracion(6137, "N");
                    if (pValor.Equals("N", StringComparison.OrdinalIgnoreCase))
                        txtFechaInicialLiq.Enabled = true;
                }

                // The extension checks run only when the start date parses. EncargadoPorFecha sets
                // whether the box is enabled. EsProrroga can check it only when it is unchecked
                // and both codes parse.
                if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                {
                    using (VinculacionDetPrc vinDetPrc = new VinculacionDetPrc(Motor))
                    {
                        DateTime dFechaProrroga;
                        bool bFechaProrroga = DateTime.TryParse(txtFechaInicial.Text, out dFechaProrroga);
                        decimal dCodOcurrenciaProrroga, dCodEmpleadoProrroga;
                        if (!string.IsNullOrWhiteSpace(ddlNumVinculacion.SelectedValue) && bFechaProrroga)
                            chkProrroga.Enabled = vinDetPrc.EncargadoPorFecha(Convert.ToDecimal(ddlNumVinculacion.SelectedValue), dFechaProrroga);

                        if (!chkProrroga.Checked && bFechaProrroga && decimal.TryParse(txtCodOcurrencia.Text, out dCodOcurrenciaProrroga) && decimal.TryParse(txtCodEmpleado.Text, out dCodEmpleadoProrroga))
                            chkProrroga.Checked = vinDetPrc.EsProrroga(dCodOcurrenciaProrroga, dCodEmpleadoProrroga, dFechaProrroga);

                        //Obtengo los tipos de situaciones Laborales configurados por encargo.
                        var sitLaboral = Motor.LeerConfiguracion(9126, "0");
                        // The configured list is split on commas and trimmed. For example, "3, 7"
                        // gives "3" and "7". A selected situación in that list replaces the
                        // enabled state with the EncargadoPorTipoSituacionLaboral result.
                        var aListaSitLaboral = sitLaboral.Split(',').Select(x => x.Trim()).ToArray();

                        if (!string.IsNullOrWhiteSpace(ddlCodSituacionLaboral.SelectedValue) &&
                             aListaSitLaboral.Contains(ddlCodSituacionLaboral.SelectedValue.Trim()) && bFechaProrroga)
                            chkProrroga.Enabled = vinDetPrc.EncargadoPorTipoSituacionLaboral(Convert.ToDecimal(ddlNumVinculacion.SelectedValue), dFechaProrroga);
                    }
                }
            }
            catch (NullReferenceException)
            {
                // Only these two exception types are caught. They mark the form as unavailable
                // without setting a message, and any other exception propagates.
                bFormularioDisponible = false;
            }
            catch (ArgumentNullException)
            {
                bFormularioDisponible = false;
            }
        }

        #endregion

        #region Secundario

        #endregion


        #endregion
    }
}
