/*
 * Runs a web user control for registering or editing a request for an economic benefit. The form
 * covers the benefit type, the employee, the requester, notification details, the checklist of
 * annexes and uploaded files. OnInit builds the Motor from the session certificate and reads Modo
 * and CodPrestacionEconomica from the request. Page_Load then checks the anti-forgery token on
 * postbacks, reloads the configuration flags and, on the first request only, fills the form
 * through CargueInicial. Change handlers keep dependent fields in step, such as benefit subtypes,
 * the motive panel, annexes and notification data. btnAceptar_Click validates the form and then
 * inserts or updates the request. Uploaded file codes collect in txtArchivos between postbacks so
 * an insert can link them.
 */
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using System.IO;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;


namespace EvbeLio.PE.Web
{
    public class SolicitarPrestacionUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Built in OnInit from the Certificado held in session, before Page_Load runs. Every
        /// processing object this control creates receives it.
        /// </summary>
        Motor motor;
        /// <summary>
        /// Shared helper for lists, configuration, lookups and permission checks. It is created in
        /// OnInit right after motor because it needs motor.
        /// </summary>
        ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// Holds "I" (insert) or "U" (update) from the Modo request parameter. It stays null when
        /// the parameter is missing, and then the modo.Equals call in CargueInicial throws, which
        /// its catch reports in lblMensajes.
        /// </summary>
        String modo;
        /// <summary>
        /// Read from the request on every OnInit, so it is not kept in view state. It stays 0 when
        /// the parameter is absent, which is the case for a new request.
        /// </summary>
        private Decimal codPrestacionEconomica;
        /// <summary>
        /// Set on every Page_Load from configuration (default "S"). When true, the request number
        /// and date fields are shown and required by ValidarFormulario.
        /// </summary>
        private bool cargueManualCamposSolicitud;
        /// <summary>
        /// Set on every Page_Load from configuration (default "S"). When true, the NURF number and
        /// date are required and their labels use the mandatory CSS class.
        /// </summary>
        private bool obligatoriosCamposNURF;

        /// <summary>
        /// Reset to "0" on each Page_Load, then set to "1" by handlers that work on annexes or
        /// files. Configuracion reads it to choose the button flags for the current request.
        /// </summary>
        protected HtmlInputHidden NomAnexo;
        protected Label lblTitulo;
        protected System.Web.UI.WebControls.Panel pnlSolicitud;
        protected Label lblFechaSolicitud;
        protected TextBox txtFechaSolicitud;
        protected Label lblNumeroSolicitud;
        protected TextBox txtNumeroSolicitud;
        protected Label lblFechaRadicacionNURF;
        protected TextBox txtFechaRadicacionNURF;
        protected Label lblNumeroRadicacionNURF;
        protected TextBox txtNumeroRadicacionNURF;
        protected DropDownList ddlGenericoPrestacion;
        protected DropDownList ddlPrestacionPrincipal;
        protected DropDownList ddlClasificacion;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtTipoVinculacion;
        protected TextBox txtRegimenPensiones;
        protected TextBox txtRegimenCesantias;
        protected TextBox txtConPasivo;
        protected TextBox txtSituadoFiscal;
        protected System.Web.UI.WebControls.Panel pnlMotivo;
        protected DropDownList ddlMotivoSolicitud;
        protected TextBox txtMontoSolicitado;
        protected DropDownList ddlTipoSolicitante;
        protected TextBox txtCodSolicitante;
        protected Button btnSolicitante;
        protected TextBox txtSolicitante;
        protected DropDownList ddlTipoTercero;
        protected DropDownList ddlLugarNotificacion;
        protected TextBox txtOtro;
        protected TextBox txtDireccion;
        protected TextBox txtTelefono;
        protected TextBox txtMovil;
        protected TextBox txtEmail;
        protected TextBox txtCodCiudad;
        protected Button btnCiudad;
        protected TextBox txtCiudad;
        protected TextBox txtCodPostal;
        protected TextBox txtObsDatosNotificacion;
        protected DropDownList ddlUsuarioAsignado;
        protected Label lblEstadoPrestacionLabel;
        protected TextBox txtEstadoPrestacion;
        protected LinkButton lkbAgregarAnexos;
        protected Button btnAceptar;
        protected System.Web.UI.WebControls.Panel pnlAnexos;
        protected CheckBox chkMarcarTodos;
        protected GridView gvAnexos;
        protected TextBox txtObservaciones;
        protected System.Web.UI.WebControls.Panel pnlArchivos;
        protected HtmlInputFile inArchivo;
        protected LinkButton lnkAgregarArchivo;
        /// <summary>
        /// Collects codes of uploaded files as "|code|" segments, for example "|5||9|".
        /// lnkAgregarArchivo_Click appends to it and the Eliminar row command removes from it.
        /// CargarArchivos and the insert in btnAceptar_Click turn it into "5,9".
        /// </summary>
        protected TextBox txtArchivos;
        protected GridView gvArchivos;
        protected Button btnGuardar;
        /// <summary>
        /// Set to "3" in CargueInicial. Nothing else in this control reads it.
        /// </summary>
        protected TextBox txtIDTipoSolicitanteTercero;
        /// <summary>
        /// Set to "3" in CargueInicial. ValidarFormulario compares the selected notification place
        /// with this value to decide whether txtOtro must be filled.
        /// </summary>
        protected TextBox txtIDLugarNotificacionOtro;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Validar que el token exista en el POST para tener seguridad
            // Si no se trata de un postback, entonces no requiere tanta seguridad.
            try
            {
                // On the first GET request there is no posted form or token, so validation runs
                // only on postbacks.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            // Si la validación falla, manejar el error controlado
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set before rethrowing, but the exception still propagates, so the
                // page does not continue past this point.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Clears any message left in view state from a previous postback, so only messages
            // from this request are shown.
            lblMensajes.Text = String.Empty;

            // Registers the client scripts for the search popups and the confirmation dialog on
            // every request. The onclick attributes below depend on them.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfimarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());

            // The employee search popup writes the chosen code and name into the client-side
            // inputs identified by these ClientIDs.
            btnEmpleado.Attributes.Add("onclick", BuscarPEJs.BuscarEmpleadoDocenteIl(motor, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCiudad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));

            // Cargar configuraciones iniciales
            cargueManualCamposSolicitud = prcClasesGenerales.Configuracion(Proceso.Config.CargueManualCamposSolicitud, "S").Equals("S");
            // Both flags live only in fields, so they are read again on every request before
            // CargueInicial and the event handlers use them.
            obligatoriosCamposNURF = prcClasesGenerales.Configuracion(Proceso.Config.ObligatoriosCamposNURF, "S").Equals("S");

            // The accepted extensions come from main configuration, with ".txt,.csv,.xls" as the
            // default. CargarArchivo later checks the uploaded extension against this same Accept
            // list.
            inArchivo.Accept = motor.LeerConfiguracionPrincipal(22, ".txt,.csv,.xls");
            // Event handlers run after Page_Load, so a handler that sets "1" overrides this reset
            // for the current request only.
            NomAnexo.Value = "0";

            // Controls keep their values through view state, so the lists and stored data are
            // loaded only on the first request.
            if (!Page.IsPostBack)
                CargueInicial();

            // This check runs on every request, postbacks included. A request that can no longer
            // be managed loses its accept, save and add-file actions, which are both disabled and
            // hidden.
            if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
            {
                lblMensajes.Text = String.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica);
                btnAceptar.Enabled = false;
                btnGuardar.Enabled = false;
                lnkAgregarArchivo.Enabled = false;

                btnAceptar.Visible = false;
                btnGuardar.Visible = false;
                lnkAgregarArchivo.Visible = false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The session must already hold a Certificado. Everything created afterward depends on
            // this Motor.
            motor = new Motor((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"]));
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            // Request.Params searches the query string, form, cookies and server variables. A
            // missing or empty value leaves modo at null.
            if (!String.IsNullOrEmpty(Page.Request.Params["Modo"]))
                modo = Page.Request.Params["Modo"];

            if (!String.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);

            // The fields above are set before base.OnInit runs, so they are ready by the time
            // Page_Load executes.
            base.OnInit(e);
        }

        /// <summary>
        /// Carga la información inicial de los controles del Form web.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                // The control starts on the request panel; the annex panel is only shown through
                // lkbAgregarAnexos_Click.
                pnlSolicitud.Visible = true;
                pnlAnexos.Visible = false;

                lblTitulo.Text = "Solicitar Prestación";

                // The confirmation prompt is attached on the first load. btnGuardar_Click keeps it
                // only while some annex row is still unchecked.
                btnAceptar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("No se han marcado todos los anexos obligatorios ¿Desea continuar con el guardado de la información?"));

                //configuración numero y fecha
                lblNumeroSolicitud.Visible = cargueManualCamposSolicitud;
                // The number and date inputs are hidden when manual loading is off. The NURF
                // TextChanged handlers check Visible before copying values into them.
                txtNumeroSolicitud.Visible = cargueManualCamposSolicitud;
                lblFechaSolicitud.Visible = cargueManualCamposSolicitud;
                txtFechaSolicitud.Visible = cargueManualCamposSolicitud;

                //configuración nurf y fecha
                lblNumeroRadicacionNURF.CssClass = obligatoriosCamposNURF ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                // Only the CSS class changes here. Whether the NURF fields are required is
                // enforced in ValidarFormulario.
                lblFechaRadicacionNURF.CssClass = obligatoriosCamposNURF ? "FormaEtiqueta" : "FormaEtiquetaOpcional";

                //configuración combos                
                LsSel listaGenerica = prcClasesGenerales.CargarListaTipoPrestacion(-1, false, true, false);
                // The first argument chooses which level of benefit types is listed: -1 for the
                // generic list and 0 for the principal list.
                // ddlGenericoPrestacion_SelectedIndexChanged later reloads the principal list
                // filtered by the chosen generic code.
                UtilUC.CargarLista(ddlGenericoPrestacion, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaTipoPrestacion(0, false, true, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaClasificacion(false, true, false);
                UtilUC.CargarLista(ddlClasificacion, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaTipoSolicitante(false, true, false);
                UtilUC.CargarLista(ddlTipoSolicitante, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaUsuarioAsignado(false, true, false);
                UtilUC.CargarLista(ddlUsuarioAsignado, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaMotivo(false, true, false);
                UtilUC.CargarLista(ddlMotivoSolicitud, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaTipoTercero(false, true, false);
                UtilUC.CargarLista(ddlTipoTercero, listaGenerica);

                listaGenerica = prcClasesGenerales.CargarListaLugarNotificacion(false, true, false);
                UtilUC.CargarLista(ddlLugarNotificacion, listaGenerica);

                // ValidarFormulario compares ddlLugarNotificacion against the value held in
                // txtIDLugarNotificacionOtro.
                txtIDTipoSolicitanteTercero.Text = 3.ToString();
                txtIDLugarNotificacionOtro.Text = 3.ToString();

                if (modo.Equals("I"))
                {
                    lblEstadoPrestacionLabel.Visible = false;
                    txtEstadoPrestacion.Visible = false;
                    // In insert mode the annexes follow the default principal selection, and the
                    // requester fields are set up for the default requester type.
                    CargarAnexoXTipoPrestacion();
                    ValidarTipoSolicitante(ddlTipoSolicitante.SelectedValue);
                }
                else if (modo.Equals("U"))
                {
                    lblEstadoPrestacionLabel.Visible = true;
                    txtEstadoPrestacion.Visible = true;
                    // Update mode fills every field from the stored request. CargarDatos throws
                    // when the record does not exist, and the catch below shows that message.
                    CargarDatos();
                }

                // Runs last, so the motive panel reflects the principal benefit selected above in
                // either mode.
                HabilitarMotivo();
            }
            catch (Exception ex)
            {
                // Any failure during the initial load is logged, and its message is shown instead
                // of letting the page fail.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Habilitar o deshabilitar motivo y monto según la prestación principal seleccionada.
        /// </summary>
        private void HabilitarMotivo()
        {
            // The motive panel appears only when the selected principal benefit has a numeric code
            // and the process layer reports that the Motivo panel applies to it.
            if (Validar.EsNumero(ddlPrestacionPrincipal.SelectedValue))
                pnlMotivo.Visible = prcClasesGenerales.AplicaPanel(Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue), Proceso.Panel.Motivo);
            else
            {
                pnlMotivo.Visible = false;
                // A non-numeric principal selection hides the panel and also clears the motive and
                // amount, so hidden values are not saved.
                ddlMotivoSolicitud.SelectedValue = string.Empty;
                txtMontoSolicitado.Text = string.Empty;
            }
        }

        /// <summary>
        /// Carga los anexos de acuerdo al tipo de prestación seleccionaa.
        /// </summary>
        private void CargarAnexoXTipoPrestacion()
        {
            // When neither branch below binds, DataBind is not called, so the grid keeps the rows
            // it rendered before.
            gvAnexos.DataSource = null;
            if (Validar.EsNumero(ddlPrestacionPrincipal.SelectedValue))
            {
                using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
                {
                    // When the motive panel is visible, annexes depend on both the benefit and the
                    // motive, and nothing is bound until a numeric motive is chosen.
                    if (pnlMotivo.Visible)
                    {
                        if (Validar.EsNumero(ddlMotivoSolicitud.SelectedValue))
                        {
                            gvAnexos.DataSource = prcSolicitudPrestaccion.ObtenerAnexoXTipoPrestacionYMotivo(Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue), Convert.ToDecimal(ddlMotivoSolicitud.SelectedValue));
                            gvAnexos.DataBind();
                        }
                    }
                    else
                    {
                        // Without a motive panel, the annex list depends only on the principal
                        // benefit type.
                        gvAnexos.DataSource = prcSolicitudPrestaccion.ObtenerAnexoXTipoPrestacion(Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue));
                        gvAnexos.DataBind();
                    }
                }
            }
        }

        /// <summary>
        /// Carga los datos de la prestación económica para modificar.
        /// </summary>
        private void CargarDatos()
        {
            using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
            {
                // Seleccionar loads the record into the process object, and Existe reports whether
                // it was found.
                prcSolicitudPrestaccion.Seleccionar(codPrestacionEconomica);
                if (prcSolicitudPrestaccion.Existe)
                {
                    txtNumeroSolicitud.Text = prcSolicitudPrestaccion.NumeroSolicitud;
                    txtFechaSolicitud.Text = prcSolicitudPrestaccion.FechaSolicitud.ToShortDateString();
                    // Nullable columns are checked before they are read, so an empty NURF leaves
                    // the text box blank.
                    if (!prcSolicitudPrestaccion.IsNumeroNURFNull) txtNumeroRadicacionNURF.Text = prcSolicitudPrestaccion.NumeroNURF;
                    if (!prcSolicitudPrestaccion.IsFechaNURFNull) txtFechaRadicacionNURF.Text = prcSolicitudPrestaccion.FechaNURF.ToShortDateString();

                    // The generic type must be selected first, because the principal list is then
                    // reloaded filtered by it. Only after that reload can the stored principal
                    // type be selected.
                    ddlGenericoPrestacion.SelectedValue = prcSolicitudPrestaccion.CodTipoPrestacionPadre.ToString();
                    LsSel listaGenerica = prcClasesGenerales.CargarListaTipoPrestacion(Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), false, false, false);
                    UtilUC.CargarLista(ddlPrestacionPrincipal, listaGenerica);
                    ddlPrestacionPrincipal.SelectedValue = prcSolicitudPrestaccion.CodTipoPrestacion.ToString();
                    ddlClasificacion.SelectedValue = prcSolicitudPrestaccion.CodClasificacion.ToString();
                    txtCodEmpleado.Text = prcSolicitudPrestaccion.CodEmpleado.ToString();
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                    // Fills the read-only employee details, such as tipo de vinculación and
                    // regímenes, for the stored employee.
                    CargarInfomacionDocente(Convert.ToDecimal(txtCodEmpleado.Text));
                    ddlTipoSolicitante.SelectedValue = prcSolicitudPrestaccion.CodTipoSolicitante.ToString();
                    // ValidarTipoSolicitante clears the requester code and name and may refill the
                    // notification fields. The stored values are therefore assigned after it, so
                    // they win.
                    ValidarTipoSolicitante(ddlTipoSolicitante.SelectedValue);
                    txtCodSolicitante.Text = prcSolicitudPrestaccion.CodSolicitante.ToString();
                    txtSolicitante.Text = prcSolicitudPrestaccion.Solicitante.ToString();

                    //Datos de notificación
                    ddlTipoTercero.SelectedValue = UtilUC.DecimalAText(prcSolicitudPrestaccion.CodTipoTercero);
                    ddlLugarNotificacion.SelectedValue = UtilUC.DecimalAText(prcSolicitudPrestaccion.CodLugarNotificacion);
                    txtDireccion.Text = UtilUC.StringAText(prcSolicitudPrestaccion.Direccion);
                    txtTelefono.Text = UtilUC.StringAText(prcSolicitudPrestaccion.Telefono);
                    txtMovil.Text = UtilUC.StringAText(prcSolicitudPrestaccion.Movil);
                    txtEmail.Text = UtilUC.StringAText(prcSolicitudPrestaccion.Email);
                    txtCodCiudad.Text = UtilUC.DecimalAText(prcSolicitudPrestaccion.CodCiudad);
                    // The return value is not used here, and txtCiudad is left as it stands.
                    prcClasesGenerales.ValidarCiudad(txtCodCiudad.Text);
                    txtCodPostal.Text = UtilUC.StringAText(prcSolicitudPrestaccion.CodPostal);
                    txtObsDatosNotificacion.Text = UtilUC.StringAText(prcSolicitudPrestaccion.ObsDatosNotificacion);
                    txtOtro.Text = UtilUC.StringAText(prcSolicitudPrestaccion.LugarNotificacionOtro);
                    //Fin datos de notificación.

                    txtEstadoPrestacion.Text = prcSolicitudPrestaccion.ObtenerEstadoActual(codPrestacionEconomica);
                    ddlUsuarioAsignado.SelectedValue = prcSolicitudPrestaccion.UsuarioAsignado;
                    if (!prcSolicitudPrestaccion.IsObservacionesNull) txtObservaciones.Text = prcSolicitudPrestaccion.Observaciones;
                    if (!prcSolicitudPrestaccion.IsCodMotivoSolicitudNull) ddlMotivoSolicitud.SelectedValue = prcSolicitudPrestaccion.CodMotivoSolicitud.ToString();
                    if (!prcSolicitudPrestaccion.IsMontoSolicitadoNull) txtMontoSolicitado.Text = prcSolicitudPrestaccion.MontoSolicitado.ToString();

                    // The annex grid must be bound before CargarAnexos, because CargarAnexos marks
                    // checkboxes on the rows that are already bound.
                    CargarAnexoXTipoPrestacion();
                    CargarAnexos(codPrestacionEconomica);
                    CargarArchivos();

                }
                else
                {
                    // Thrown when the request has no record. The catch in CargueInicial shows this
                    // message.
                    throw new ApplicationException(String.Format("No se puede editar. No se encontro el registro con identificador {0}", codPrestacionEconomica));
                }
            }
        }

        /// <summary>
        /// Carga la información del docente dado el código de empleado.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado</param>
        private void CargarInfomacionDocente(Decimal codEmpleado)
        {
            // The details are cleared first, so an employee without teacher information leaves
            // them empty instead of showing the previous employee's values.
            txtTipoVinculacion.Text = string.Empty;
            txtRegimenPensiones.Text = string.Empty;
            txtRegimenCesantias.Text = string.Empty;
            txtConPasivo.Text = string.Empty;
            txtSituadoFiscal.Text = string.Empty;

            using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
            {
                prcSolicitudPrestaccion.CargarInformacionDocente(codEmpleado);
                // The values are copied only when the process layer found teacher information for
                // this employee.
                if (prcSolicitudPrestaccion.ExisteInformacionDocente)
                {
                    txtTipoVinculacion.Text = prcSolicitudPrestaccion.ID_TipoVinculacion;
                    txtRegimenPensiones.Text = prcSolicitudPrestaccion.ID_RegimenPensiones;
                    txtRegimenCesantias.Text = prcSolicitudPrestaccion.ID_RegimenCesantias;
                    txtConPasivo.Text = prcSolicitudPrestaccion.ID_ConPasivo;
                    txtSituadoFiscal.Text = prcSolicitudPrestaccion.ID_SituadoFiscal;
                }
            }
        }

        /// <summary>
        /// Carga los anexos entregados por el afiliado dado el identificador de la prestación económica.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la prestación económica</param>
        private void CargarAnexos(Decimal codPrestacionEconomica)
        {
            if (Validar.EsNumero(ddlPrestacionPrincipal.SelectedValue))
            {
                using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
                {
                    // These are the annex codes already saved for this request. They are matched
                    // against each grid row's "codanexo" data key.
                    List<Decimal> anexosFormularios = prcSolicitudPrestaccion.ObtenerAnexos(codPrestacionEconomica);
                    foreach (GridViewRow row in gvAnexos.Rows)
                    {
                        // A row is checked when its key is in the saved list. Rows without a match
                        // keep their current checkbox state.
                        if (anexosFormularios.Exists(q => q.Equals(Convert.ToDecimal(gvAnexos.DataKeys[row.RowIndex]["codanexo"]))))
                        {
                            CheckBox chkRow = (CheckBox)row.FindControl("chk");
                            chkRow.Checked = true;
                        }
                    }
                    // Compares counts only. For example, 3 saved annexes and 3 grid rows check
                    // "mark all", while 2 saved and 3 rows leave it as it was.
                    if (anexosFormularios.Count == gvAnexos.Rows.Count) chkMarcarTodos.Checked = true;
                }
            }
        }

        /// <summary>
        /// Valida la información del formulario.
        /// </summary>
        private void ValidarFormulario()
        {
            // The checks run in order and throw an ApplicationException at the first failure.
            // btnAceptar_Click shows that single message.
            if (cargueManualCamposSolicitud && !Validar.EsFecha(txtFechaSolicitud.Text.Trim())) throw new ApplicationException("La fecha de solicitud no es válida.");

            if (cargueManualCamposSolicitud && string.IsNullOrEmpty(txtNumeroSolicitud.Text.Trim())) throw new ApplicationException("El número de solicitud no es válido.");

            if (obligatoriosCamposNURF && !Validar.EsFecha(txtFechaRadicacionNURF.Text.Trim())) throw new ApplicationException("La fecha de radicación NURF no es válida.");

            if (obligatoriosCamposNURF && string.IsNullOrEmpty(txtNumeroRadicacionNURF.Text.Trim())) throw new ApplicationException("El número de radicación NURF no es válido.");

            if (!Validar.EsNumero(ddlGenericoPrestacion.SelectedValue)) throw new ApplicationException("El genérico de la prestación no es válido.");

            if (!Validar.EsNumero(ddlPrestacionPrincipal.SelectedValue)) throw new ApplicationException("La prestación principal no es válida.");

            if (!Validar.EsNumero(ddlClasificacion.SelectedValue)) throw new ApplicationException("La clasificación no es válida.");

            // The return value is ignored. The call is made here for its validation of the
            // employee code.
            prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);

            // Motive and amount are required only while the motive panel is visible.
            // HabilitarMotivo clears them when it is hidden.
            if (pnlMotivo.Visible)
            {
                if (string.IsNullOrEmpty(ddlMotivoSolicitud.SelectedValue)) throw new ApplicationException("El motivo de la solicitud no es válido.");
                if (!Validar.EsNumero(txtMontoSolicitado.Text.Trim())) throw new ApplicationException("El monto solicitado no es válido.");
                // Only negative amounts are rejected here, so an amount of 0 passes this check.
                if (decimal.Parse(txtMontoSolicitado.Text.Trim()) < 0) throw new ApplicationException("El monto solicitado debe ser mayor a cero (0).");
            }

            if (string.IsNullOrEmpty(ddlUsuarioAsignado.SelectedValue)) throw new ApplicationException("El usuario asignado no es válido.");

            // The numeric check runs first, so the Convert.ToInt32 below only sees a numeric
            // value.
            if (!Validar.EsNumero(ddlTipoSolicitante.SelectedValue) || String.IsNullOrWhiteSpace(ddlTipoSolicitante.SelectedValue))
                throw new ApplicationException("El tipo de solicitante no es válido.");
            // Any numeric code is accepted by the cast. A value outside the three handled members
            // falls to default and gets no requester check.
            TipoSolicitanteEnum tipoSolicitante = (TipoSolicitanteEnum)Convert.ToInt32(ddlTipoSolicitante.SelectedValue);
            switch (tipoSolicitante)
            {
                case TipoSolicitanteEnum.Afiliado:
                    if (!Validar.EsNumero(txtCodSolicitante.Text) || string.IsNullOrEmpty(txtSolicitante.Text.Trim()))
                        throw new ApplicationException("El afiliado no es válido.");                    
                    break;
                case TipoSolicitanteEnum.Familiar:
                    // Familiar validation is left to the process layer, which receives both the
                    // employee code and the requester code.
                    prcClasesGenerales.ValidarFamiliar(txtCodEmpleado.Text, txtCodSolicitante.Text); 
                    break;
                case TipoSolicitanteEnum.Tercero:
                    if (!Validar.EsNumero(txtCodSolicitante.Text) || string.IsNullOrEmpty(txtSolicitante.Text.Trim()))
                        throw new ApplicationException("El tercero no es válido.");
                    // A third-party requester also needs a numeric third-party type.
                    if (!Validar.EsNumero(ddlTipoTercero.SelectedValue))
                        throw new ApplicationException("El tipo de tercero no es válido.");
                    break;
                default:
                    break;
            }

            //Validar datos de notificación
            if (!Validar.EsNumero(ddlLugarNotificacion.SelectedValue)) 
                throw new ApplicationException("El lugar de notificación no es válido.");
            // When the selected place equals the value stored in txtIDLugarNotificacionOtro, the
            // free-text field txtOtro must be filled.
            if (ddlLugarNotificacion.SelectedValue == txtIDLugarNotificacionOtro.Text && string.IsNullOrWhiteSpace(txtOtro.Text))
                throw new ApplicationException("El lugar de notificación (Otro) on es válido.");
            if (string.IsNullOrWhiteSpace(txtDireccion.Text)) 
                throw new ApplicationException("La dirección de notificación no es válida.");
            // Phone and mobile must both be present and numeric.
            if (string.IsNullOrWhiteSpace(txtTelefono.Text) || !Validar.EsNumero(txtTelefono.Text))
                throw new ApplicationException("El teléfono de notificación no es válido.");
            if (string.IsNullOrWhiteSpace(txtMovil.Text) || !Validar.EsNumero(txtMovil.Text))
                throw new ApplicationException("El móvil de notificación no es válido.");
            if (string.IsNullOrWhiteSpace(txtEmail.Text))
                throw new ApplicationException("El correo electrónico de notificación no es válido.");
            txtEmail.Text = txtEmail.Text.TrimStart('?', '.', ',', '|', ' ').TrimEnd('?', '.', ',', '|', ' ');
            try
            {
                // The MailAddress constructor throws a FormatException for a malformed address.
                // The object is built only for that check.
                MailAddress m = new MailAddress(txtEmail.Text);
            }
            catch (FormatException)
            {
                throw new ApplicationException("Correo no válido.");
            }
            
            // Runs last, after the email check. An invalid city code is reported only once
            // everything above has passed.
            prcClasesGenerales.ValidarCiudad(txtCodCiudad.Text);
        }

        /// <summary>
        /// Validar el tipo de solicitante seleccionado.
        /// </summary>
        /// <param name="codTipoSolicitante">Código del tipo de solicitante</param>
        private void ValidarTipoSolicitante(string codTipoSolicitante)
        {

            // Every call starts from a locked, empty state with no search handler. Each case below
            // then unlocks only what that requester type needs.
            txtCodSolicitante.ReadOnly = true;
            btnSolicitante.Enabled = false;
            txtSolicitante.ReadOnly = true;
            txtCodSolicitante.Text = string.Empty;
            txtSolicitante.Text = string.Empty;
            // The search popup's onclick is removed first, so a handler added for a previous
            // employee or type does not stay attached.
            btnSolicitante.Attributes.Remove("onclick");
            if (Validar.EsNumero(codTipoSolicitante))
            {
                TipoSolicitanteEnum tipoSolicitante = (TipoSolicitanteEnum)Convert.ToInt32(codTipoSolicitante);
                switch (tipoSolicitante)
                {
                    case TipoSolicitanteEnum.Afiliado:
                        if (!String.IsNullOrEmpty(txtCodEmpleado.Text))
                        {
                            // For this type the requester is the employee, so the employee's code
                            // and name are copied.
                            txtCodSolicitante.Text = txtCodEmpleado.Text;
                            txtSolicitante.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
                        }

                        // The place is set to "1" before loading notification data.
                        // CargarDatosNotificacionEmpleado only fills the fields when the place is
                        // "1".
                        ddlLugarNotificacion.SelectedValue = 1.ToString();
                        CargarDatosNotificacionEmpleado();
                        break;
                    case TipoSolicitanteEnum.Familiar:
                        if (!String.IsNullOrEmpty(txtCodEmpleado.Text))
                        {
                            // The requester inputs and the search button are unlocked only once an
                            // employee code exists, because the family search is limited to that
                            // employee.
                            txtCodSolicitante.ReadOnly = false;
                            btnSolicitante.Enabled = true;
                            txtSolicitante.ReadOnly = false;
                            // The search uses the current employee code. When the employee
                            // changes, txtCodEmpleado_TextChanged calls this method again to
                            // rebuild the handler.
                            btnSolicitante.Attributes.Add("onclick", BuscarPEJs.BuscarFamiliarConPostBackIl(motor, txtCodEmpleado.Text, txtCodSolicitante.ClientID, txtSolicitante.ClientID));
                        }

                        ddlLugarNotificacion.SelectedValue = 1.ToString();
                        CargarDatosNotificacionFamiliar();
                        break;
                    case TipoSolicitanteEnum.Tercero:
                        txtCodSolicitante.ReadOnly = false;
                        // Third-party requesters are typed in by hand, so the search button stays
                        // disabled.
                        btnSolicitante.Enabled = false;
                        txtSolicitante.ReadOnly = false;

                        // Notification fields are cleared because there is no stored address to
                        // copy for this type.
                        LimpiarDatosNotificacion();
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Captura el evento del clic del botón aceptar.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Any validation failure throws before anything is saved, and the
                // ApplicationException catch below shows its message.
                ValidarFormulario();

                // This state code is passed to both the insert and the update.
                Decimal estado = 2;
                // The checked annex codes are read from the grid before saving, and the same list
                // is sent to both the insert and the update.
                List<Decimal> anexos = ObtenerAnexosSeleccionados();

                using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
                {
                    if (modo.Equals("U"))
                    {
                        prcSolicitudPrestaccion.Actualizar(codPrestacionEconomica, txtNumeroSolicitud.Text.Trim(), txtFechaSolicitud.Text.Trim(), txtNumeroRadicacionNURF.Text.Trim(), txtFechaRadicacionNURF.Text.Trim(), Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue), Convert.ToDecimal(ddlClasificacion.SelectedValue), Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlTipoSolicitante.SelectedValue), Convert.ToDecimal(txtCodSolicitante.Text), txtSolicitante.Text.Trim(), ddlUsuarioAsignado.SelectedValue, txtObservaciones.Text.Trim(), estado, ddlMotivoSolicitud.SelectedValue, txtMontoSolicitado.Text, anexos, ddlTipoTercero.SelectedValue, ddlLugarNotificacion.SelectedValue, txtDireccion.Text, txtTelefono.Text, txtMovil.Text, txtEmail.Text, txtCodCiudad.Text, txtCodPostal.Text, txtObsDatosNotificacion.Text, txtOtro.Text);
                        // The navigation target is stored in session before RedireccionDesdeCRUD
                        // is called. After an update it points back to the filter control.
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Adicionar, "Default.aspx?IdMenu=PEDCSP&IdControl=PE/SolicitarPrestacionFltUC");
                        RedireccionDesdeCRUD(null, null, "S", modo, null);
                    }
                    else
                    {
                        // Turns "|5||9|" into "|5,9|" and then into "5,9", a comma-separated list
                        // of uploaded file codes to link to the new request.
                        string archivosSeleccionados = txtArchivos.Text.Replace("||", ",").Replace("|", string.Empty);

                        prcSolicitudPrestaccion.Insertar(txtNumeroSolicitud.Text.Trim(), txtFechaSolicitud.Text.Trim(), txtNumeroRadicacionNURF.Text.Trim(), txtFechaRadicacionNURF.Text.Trim(), Convert.ToDecimal(ddlPrestacionPrincipal.SelectedValue), Convert.ToDecimal(ddlClasificacion.SelectedValue), Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(ddlTipoSolicitante.SelectedValue), Convert.ToDecimal(txtCodSolicitante.Text), txtSolicitante.Text.Trim(), ddlUsuarioAsignado.SelectedValue, txtObservaciones.Text.Trim(), estado, ddlMotivoSolicitud.SelectedValue, txtMontoSolicitado.Text, anexos, archivosSeleccionados, ddlTipoTercero.SelectedValue, ddlLugarNotificacion.SelectedValue, txtDireccion.Text, txtTelefono.Text, txtMovil.Text, txtEmail.Text, txtCodCiudad.Text, txtCodPostal.Text, txtObsDatosNotificacion.Text, txtOtro.Text);
                        // After an insert the target reopens this control in insert mode, ready
                        // for a new request.
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Adicionar, "Default.aspx?IdMenu=PEDCSP&IdControl=PE/SolicitarPrestacionUC&Modo=I");
                        RedireccionDesdeCRUD(null, null, "S", modo, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catches log through UtilHGPrc.EventoCatch, and the text it returns is shown
                // as the message.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(motor, ex, "PE", "SolicitarPrestacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(motor, ex, "PE", "SolicitarPrestacionUC");
            }
        }

        /// <summary>
        /// Captura el evento del cambio del texto del campo fecha solicitud.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void txtFechaSolicitud_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Copies the request date into an empty NURF date. An existing NURF date is never
                // overwritten.
                if (!String.IsNullOrEmpty(txtFechaSolicitud.Text))
                {
                    if (string.IsNullOrEmpty(txtFechaRadicacionNURF.Text))
                        txtFechaRadicacionNURF.Text = txtFechaSolicitud.Text;
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Captura el evento del cambio del texto del campo fecha de radicación NURF.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void txtFechaRadicacionNURF_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(txtFechaRadicacionNURF.Text))
                {
                    //si fecha de solicitud existe y no esta llena, se llena con el valor de fecha nurf
                    if (txtFechaSolicitud.Visible && string.IsNullOrEmpty(txtFechaSolicitud.Text))
                        txtFechaSolicitud.Text = txtFechaRadicacionNURF.Text;
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Captura el evento del cambio del texto del campo número solicitud.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void txtNumeroSolicitud_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(txtNumeroSolicitud.Text))
                {
                    //si el numero nurf no esta diligenciado, entonces asignar el valor del numero de solicitud
                    if (string.IsNullOrEmpty(txtNumeroRadicacionNURF.Text))
                        txtNumeroRadicacionNURF.Text = txtNumeroSolicitud.Text;
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Captura el evento del cambio del texto del campo número de radicación NURF.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void txtNumeroRadicacionNURF_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(txtNumeroRadicacionNURF.Text))
                {
                    //si el numero de solicitud es visible y no esta diligenciado entonces asignar el mismo numero de la solicitud
                    if (txtNumeroSolicitud.Visible && string.IsNullOrEmpty(txtNumeroSolicitud.Text))
                        txtNumeroSolicitud.Text = txtNumeroRadicacionNURF.Text;
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodSolicitante_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name is cleared first, so a code change never leaves the previous
                // requester's name.
                txtSolicitante.Text = string.Empty;
                // Only the value "2" triggers a lookup, and it is the same value that
                // CargarDatosNotificacionFamiliar requires.
                if (ddlTipoSolicitante.SelectedValue == 2.ToString())
                {
                    if (!String.IsNullOrEmpty(txtCodSolicitante.Text))
                    {
                        // The text returned by ValidarFamiliar becomes the requester name.
                        // CargarDatosNotificacionFamiliar then reads the code before the first '|'
                        // of that text.
                        txtSolicitante.Text = prcClasesGenerales.ValidarFamiliar(txtCodEmpleado.Text, txtCodSolicitante.Text);
                        CargarDatosNotificacionFamiliar();
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so a failed lookup leaves no stale employee name.
                txtEmpleado.Text = string.Empty;

                if (!String.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    // ValidarEmpleadoDocente returns the displayed name. When it throws, the catch
                    // below shows the message and the details are not reloaded.
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
                    CargarInfomacionDocente(Convert.ToDecimal(txtCodEmpleado.Text));
                    // Reapplies the requester type, so requester and notification fields follow
                    // the new employee.
                    ValidarTipoSolicitante(ddlTipoSolicitante.SelectedValue);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnGuardar_Click(object sender, EventArgs e)
        {
            try
            {
                // Obtenemos la consulta de las filas que se encuentren marcadas o seleccionadas
                var chekedAnexos = from row in gvAnexos.Rows.Cast<GridViewRow>()
                                   where ((CheckBox)row.FindControl("chk")).Checked
                                   select row;

                // Obtenemos la lista de filas, donde cada fila corresponde a un anexo
                List<GridViewRow> listaAnexos = chekedAnexos.ToList<GridViewRow>();

                // When at least one row is unchecked, btnAceptar asks for confirmation before
                // saving. When all rows are checked, the prompt is removed.
                if (!listaAnexos.Count.Equals(gvAnexos.Rows.Count))
                    btnAceptar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("No se han marcado todos los anexos obligatorios ¿Desea continuar con el guardado de la información?"));
                else
                    btnAceptar.Attributes.Remove("onclick");

                // Returns from the annex panel to the main request panel.
                pnlSolicitud.Visible = true;
                pnlAnexos.Visible = false;
                lblTitulo.Text = "Solicitar Prestación";
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Obtiene los anexos seleccionados.
        /// </summary>
        /// <returns>Retorna la lista de anexos seleccionados</returns>
        private List<decimal> ObtenerAnexosSeleccionados()
        {
            // Returns an empty list when no row is checked or the grid has no rows.
            List<decimal> anexos = new List<decimal>();
            foreach (GridViewRow row in gvAnexos.Rows)
            {
                CheckBox chkRow = (CheckBox)row.FindControl("chk");
                if (chkRow.Checked)
                    anexos.Add(Convert.ToDecimal(gvAnexos.DataKeys[row.RowIndex]["codanexo"]));
            }
            return anexos;
        }

        /// <summary>
        /// Navegar hacia el panel de asociar anexos.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void lkbAgregarAnexos_Click(object sender, EventArgs e)
        {
            // Only panel visibility changes here. Checkbox states stay in view state until
            // btnGuardar_Click or btnAceptar_Click reads them.
            pnlSolicitud.Visible = false;
            pnlAnexos.Visible = true;
            lblTitulo.Text = "Anexos Solicitud";
            // Marks this request as annex work for Configuracion.
            NomAnexo.Value = "1";
        }

        protected void ddlPrestacionPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // HabilitarMotivo runs first because CargarAnexoXTipoPrestacion picks its query
                // from pnlMotivo.Visible.
                HabilitarMotivo();
                CargarAnexoXTipoPrestacion();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void lkbMarcar_Click(object sender, EventArgs e)
        {
            try
            {
                // Marks this request as annex work for Configuracion, then checks every row.
                NomAnexo.Value = "1";

                MarcarDesmarcarAnexos(true);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void lkbDesmarcar_Click(object sender, EventArgs e)
        {
            try
            {
                // Marks this request as annex work for Configuracion, then unchecks every row.
                NomAnexo.Value = "1";

                MarcarDesmarcarAnexos(false);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void MarcarDesmarcarAnexos(bool marcar)
        {
            // Sets every row's "chk" checkbox to the given value. The "mark all" checkbox itself
            // is not changed here.
            foreach (GridViewRow row in gvAnexos.Rows)
            {
                CheckBox chkRow = (CheckBox)row.FindControl("chk");
                chkRow.Checked = marcar;
            }
        }

        protected void ddlGenericoPrestacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A non-numeric generic selection leaves the principal list, motive panel and
                // annexes as they are.
                if (Validar.EsNumero(ddlGenericoPrestacion.SelectedValue))
                {
                    // Reloads the principal benefits filtered by the chosen generic code. The
                    // motive panel and annexes are then recomputed from the new principal
                    // selection.
                    LsSel listaGenerica = prcClasesGenerales.CargarListaTipoPrestacion(Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), false, false, false);
                    UtilUC.CargarLista(ddlPrestacionPrincipal, listaGenerica);
                    HabilitarMotivo();
                    CargarAnexoXTipoPrestacion();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Captura el evento del cambio de selección del tipo de solicitante.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void ddlTipoSolicitante_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Resets and reconfigures the requester and notification fields for the newly
                // selected type.
                ValidarTipoSolicitante(ddlTipoSolicitante.SelectedValue);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarArchivos()
        {
            gvArchivos.DataSource = null;
            using (ArchivoSolicitudPrc prcArchivoSolicitud = new ArchivoSolicitudPrc(motor))
            {
                List<ArchivoSolicitud> archivos;
                // In update mode the files come from the stored request. Otherwise they come from
                // the codes collected in txtArchivos during this insert.
                if (modo == "U")
                    archivos = prcArchivoSolicitud.ObtenerArchivos(codPrestacionEconomica);
                else
                {
                    // Same conversion as in btnAceptar_Click: "|5||9|" becomes "5,9". An empty
                    // result binds an empty list instead of querying.
                    string archivosSeleccionados = txtArchivos.Text.Replace("||", ",").Replace("|", string.Empty);
                    if (archivosSeleccionados != String.Empty)
                        archivos = prcArchivoSolicitud.ObtenerArchivos(archivosSeleccionados);
                    else
                        archivos = new List<ArchivoSolicitud>();
                }
                gvArchivos.DataSource = archivos;
                gvArchivos.DataBind();
            }
        }

        /// <summary>
        /// Agrega un nuevo archivo a la consulta de la solicitud
        /// </summary>
        /// <param name="sender">Objeto sobre el cual se genera el evento sender, por lo general es un botón</param>
        /// <param name="e">EventArgs</param>
        protected void lnkAgregarArchivo_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the finally block can delete the saved file even when a
            // later step fails.
            string rutaArchivoServidor = string.Empty;
            try
            {
                NomAnexo.Value = "1";
                if (!String.IsNullOrEmpty(inArchivo.Value))
                {
                    // CargarArchivo validates the upload and saves it to disk, returning the full
                    // server path.
                    rutaArchivoServidor = CargarArchivo();

                    string nombreArchivoServidor = Path.GetFileName(rutaArchivoServidor);
                    // Removes the prefix that CargarArchivo added. For Entidad "ABC" the prefix is
                    // 12 + 4 = 16 characters, so the name left after it is the client file name.
                    string nombreArchivo = nombreArchivoServidor.Substring("yyyyMMhhmmss".Length + (motor.Certificado.Entidad + "_").Length);

                    List<string> listaNombresArchivos = GridArchivosAListaNombres();

                    // Names are compared exactly against the names already listed in gvArchivos,
                    // so a name that differs only in letter case counts as new.
                    bool existeArchivo = listaNombresArchivos.Exists(x => x == nombreArchivo);
                    if (existeArchivo)
                        throw new ApplicationException("Ya tiene cargado un archivo con el mismo nombre.");

                    using (FileStream fs = new FileStream(rutaArchivoServidor, FileMode.Open, FileAccess.Read))
                    {
                        byte[] datosArchivo = new byte[(fs.Length) + 1];
                        fs.Read(datosArchivo, 0, Convert.ToInt32(fs.Length + 1));
                        using (ArchivoSolicitudPrc prcArchivos = new ArchivoSolicitudPrc(motor))
                        {
                            // In insert mode there is no request yet, so 0 is stored. The file is
                            // then tied to the request through the codes in txtArchivos when
                            // Insertar runs.
                            decimal aplicaICodPrestacionEconomica = modo == "I" ? 0 : codPrestacionEconomica;
                            decimal codArchivo = prcArchivos.Insertar(aplicaICodPrestacionEconomica, nombreArchivo, datosArchivo);
                            // The new code is appended in the "|code|" form that CargarArchivos
                            // and btnAceptar_Click parse.
                            txtArchivos.Text += string.Format("|{0}|", codArchivo);
                        }
                    }

                    // The grid is rebound so it shows the new file, and later duplicate checks see
                    // its name.
                    CargarArchivos();
                }                
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            finally
            {
                // The copy on disk is only a staging step before the bytes go to the database, so
                // it is removed on success and on failure alike.
                if (!String.IsNullOrEmpty(rutaArchivoServidor))
                {
                    //borrar archivo si existe
                    if (File.Exists(rutaArchivoServidor))
                        File.Delete(rutaArchivoServidor);
                }
            }
        }

        /// <summary>
        /// Carga el archivo en una ruta específica
        /// </summary>
        private string CargarArchivo()
        {
            // Empty uploads are rejected before anything is written to disk.
            if (inArchivo.PostedFile.ContentLength == 0)
                throw new ApplicationException("El archivo seleccionado no contiene datos.");

            // The limit is 2,000,000 bytes. A larger file is rejected before it is saved.
            if (inArchivo.PostedFile.ContentLength > 2000000)
                throw new ApplicationException("El tamaño del archivo debe ser menor a 2Mb.");

            //Obtener extensión del archivo
            string extensionArchivo = Path.GetExtension(inArchivo.PostedFile.FileName);
            // The extension is matched case-insensitively against each entry of the Accept list.
            // For example, ".CSV" matches ".csv", and a name without an extension is rejected.
            if (extensionArchivo == "" || !inArchivo.Accept.Split(',').Any(a => a.Trim().Equals(extensionArchivo, StringComparison.OrdinalIgnoreCase)))
                throw new ApplicationException("La extensión del archivo no esta permitida.");

            //Obtener el nombre del archivo
            int MyIndex1 = inArchivo.PostedFile.FileName.LastIndexOf('\\') + 1;
            int MyIndex2 = inArchivo.PostedFile.FileName.LastIndexOf('/') + 1;
            if (MyIndex2 > MyIndex1) MyIndex1 = MyIndex2;

            // The name starts with a timestamp and then the entity code and "_".
            // lnkAgregarArchivo_Click strips exactly that length to get the client name back.
            string FileName = Path.Combine(Server.MapPath("Archivos"), DateTime.Now.ToString("yyyyMMhhmmss") + motor.Certificado.Entidad + "_" + inArchivo.PostedFile.FileName.Substring(MyIndex1));
            inArchivo.PostedFile.SaveAs(FileName);

            return FileName;
        }

        /// <summary>
        /// Convierte los nombres de los archivos en una lista de nombres de archivos.
        /// </summary> 
        /// <returns>Retorna los nombres de los archivos</returns>
        private List<string> GridArchivosAListaNombres()
        {
            List<string> resultado = new List<string>();
            if (gvArchivos.Rows.Count > 0)
            {
                foreach (GridViewRow item in gvArchivos.Rows)
                {
                    // Names come from the "archivosolicitudnombre" data key, so gvArchivos must
                    // list that field in its DataKeyNames.
                    resultado.Add(gvArchivos.DataKeys[item.RowIndex]["archivosolicitudnombre"].ToString());
                }
            }
            return resultado;
        }

        protected void gvArchivos_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            try
            {
                if (e.CommandName == "Eliminar")
                {
                    // Deleting is allowed only while the request can still be managed. Otherwise
                    // the command does nothing.
                    if (prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
                    {
                        // The command argument is read as the row index and used to look up the
                        // file's data key.
                        int index = Convert.ToInt32(e.CommandArgument);
                        Decimal codigoArchivo = Convert.ToDecimal(gvArchivos.DataKeys[index]["codarchivosolicitud"]);
                        using (ArchivoSolicitudPrc prcArchivo = new ArchivoSolicitudPrc(motor))
                        {
                            prcArchivo.Eliminar(codigoArchivo);
                            MostrarMensajes("Archivo eliminado correctamente.", ExcepcionTipo.Info);
                            NomAnexo.Value = "1";
                            // Removes the "|code|" segment, so an insert that follows will not try
                            // to link the deleted file.
                            txtArchivos.Text = txtArchivos.Text.Replace(string.Format("|{0}|", codigoArchivo), string.Empty);
                        }
                        CargarArchivos();
                    }
                }
                else if (e.CommandName == "VerArchivo")
                {
                    int index = System.Convert.ToInt32(e.CommandArgument);
                    Decimal codArchivo = System.Convert.ToDecimal(gvArchivos.DataKeys[index]["codarchivosolicitud"]);
                    string nombreArchivo = gvArchivos.DataKeys[index]["archivosolicitudnombre"].ToString();

                    byte[] datosArchivo;

                    using (ArchivoSolicitudPrc prcArchivoSolicitud = new ArchivoSolicitudPrc(motor))
                    {
                        datosArchivo = prcArchivoSolicitud.ObtenerArchivo(codArchivo);
                    }

                    int longitudFormulario = 0;
                    // GetUpperBound(0) is the array length minus one. That value is used as the
                    // byte count in the write below.
                    longitudFormulario = datosArchivo.GetUpperBound(0);

                    // construimos y mapeamos el archivo
                    string rutaArchivo = System.IO.Path.Combine(Server.MapPath("Archivos"), motor.Certificado.Entidad + "_" + nombreArchivo);

                    string adjuntar = string.Empty;

                    string[] arrExtArchivo = rutaArchivo.Split('.');
                    // The format is the text after the last '.' in the path. For "acta.pdf" that
                    // is "pdf".
                    string formatoArchivo = arrExtArchivo[arrExtArchivo.Length - 1];

                    //solo si no es un PDF, se adjunta
                    if (formatoArchivo.ToUpper() != "PDF")
                        adjuntar = "attachment; ";

                    //limpiamos la referencia
                    Response.Clear();
                    // Output is not buffered, so the bytes stream directly to the client.
                    Response.BufferOutput = false;
                    Response.AddHeader("Content-Disposition", adjuntar + "filename=" + nombreArchivo);
                    Response.ContentType = ContentTypeSegunFormato(formatoArchivo);
                    Response.OutputStream.Write(datosArchivo, 0, longitudFormulario);
                    Response.OutputStream.Flush();
                    // Response.End stops the page, so no further page output is added after the
                    // file bytes.
                    Response.End();
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void gvArchivos_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Each data row's first cell must contain a LinkButton "lnkEliminar". It is
                // disabled when the request can no longer be managed, which matches the check in
                // gvArchivos_RowCommand.
                LinkButton lnkEliminar = (LinkButton)e.Row.Cells[0].FindControl("lnkEliminar");
                if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
                    lnkEliminar.Enabled = false;
            }
        }

        protected void ddlMotivoSolicitud_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The motive affects which annexes apply while the motive panel is shown.
                CargarAnexoXTipoPrestacion();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlLugarNotificacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Stored contact data is loaded only when the place is "1". Any other place, or a
                // non-numeric selection, clears the fields for manual entry.
                if (Validar.EsNumero(ddlLugarNotificacion.SelectedValue) && Validar.EsNumero(ddlTipoSolicitante.SelectedValue) && ddlLugarNotificacion.SelectedValue == 1.ToString())
                {
                    TipoSolicitanteEnum tipoSolicitante = (TipoSolicitanteEnum)Convert.ToInt32(ddlTipoSolicitante.SelectedValue);
                    if (tipoSolicitante == TipoSolicitanteEnum.Afiliado) CargarDatosNotificacionEmpleado();
                    else if (tipoSolicitante == TipoSolicitanteEnum.Familiar) CargarDatosNotificacionFamiliar();
                    else LimpiarDatosNotificacion();
                }
                else LimpiarDatosNotificacion();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name is cleared first, so an empty or failing code leaves no stale city
                // name.
                txtCiudad.Text = string.Empty;
                if (!String.IsNullOrEmpty(txtCodCiudad.Text))
                    txtCiudad.Text = prcClasesGenerales.ValidarCiudad(txtCodCiudad.Text);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void CargarDatosNotificacionEmpleado()
        {
            // Clearing first means that an unmet condition or a missing employee leaves every
            // notification field empty.
            LimpiarDatosNotificacion();
            // All three conditions must hold: the requester type is "1", the employee code is
            // numeric and the place is "1".
            if (ddlTipoSolicitante.SelectedValue == 1.ToString() && Validar.EsNumero(txtCodEmpleado.Text) && ddlLugarNotificacion.SelectedValue == 1.ToString())
            {
                using (EmpleadoPrc prcEmpleado = new EmpleadoPrc(motor))
                {
                    Empleado_MPP empleado = prcEmpleado.SeleccionarModelo(Convert.ToDecimal(txtCodEmpleado.Text));
                    if (empleado != null)
                    {
                        txtDireccion.Text = empleado.DIRECCION;
                        txtTelefono.Text = UtilUC.StringAText(empleado.TELEFONO);
                        txtMovil.Text = UtilUC.StringAText(empleado.MOVIL);
                        txtEmail.Text = UtilUC.StringAText(empleado.EMAIL);
                        // Postal code and observations stay empty because the employee model
                        // values are not copied into them.
                        txtCodCiudad.Text = empleado.CODCIUDADRESIDENCIA.ToString();
                        txtCiudad.Text = prcClasesGenerales.ValidarCiudad(txtCodCiudad.Text);
                    }
                }
            }
        }

        private void CargarDatosNotificacionFamiliar()
        {
            LimpiarDatosNotificacion();
            // Requires requester type "2", a numeric employee code, a non-empty requester text and
            // place "1".
            if (ddlTipoSolicitante.SelectedValue == 2.ToString() && Validar.EsNumero(txtCodEmpleado.Text) && !String.IsNullOrEmpty(txtSolicitante.Text) && ddlLugarNotificacion.SelectedValue == 1.ToString())
            {
                using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
                {
                    //formato esperado: código del familiar|nombre del familiar
                    string codigoFamiliar = txtSolicitante.Text.Split('|')[0];

                    // Convert.ToDecimal throws when the text before '|' is not numeric. The
                    // calling handlers catch that and show the message.
                    Familiar_MPP familiar = prcSolicitudPrestaccion.SeleccionarFamiliar(Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(codigoFamiliar));
                    if (familiar != null)
                    {
                        // The mobile field is not filled from the family member and stays empty
                        // after the clear above.
                        txtDireccion.Text = UtilUC.StringAText(familiar.DIRECCION);
                        txtTelefono.Text = UtilUC.StringAText(familiar.TELEFONO);
                        txtEmail.Text = UtilUC.StringAText(familiar.EMAIL);
                        txtCodCiudad.Text = familiar.CODCIUDADRESIDENCIA.ToString();
                        txtCiudad.Text = prcClasesGenerales.ValidarCiudad(txtCodCiudad.Text);
                    }
                }
            }
        }

        private void LimpiarDatosNotificacion()
        {
            // txtOtro and the dropdown selections are left as they are. Only the contact fields
            // are cleared.
            txtDireccion.Text = string.Empty;
            txtTelefono.Text = string.Empty;
            txtMovil.Text = string.Empty;
            txtEmail.Text = string.Empty;
            txtCodCiudad.Text = string.Empty;
            txtCiudad.Text = string.Empty;
            txtCodPostal.Text = string.Empty;
            txtObsDatosNotificacion.Text = string.Empty;
        }
        /// <summary>
        /// Obtiene el content type de un archivo
        /// </summary>
        /// <param name="Formato">Formato del archivo</param>
        /// <returns>Retorna el content type correspondiente</returns>
        private string ContentTypeSegunFormato(string Formato)
        {
            // Matching is case-insensitive because of ToUpper. For example, "jpg" and "JPG" both
            // give "image/jpeg".
            switch (Formato.ToUpper())
            {
                case "HTML":
                    return "text/html";
                case "TXT":
                    return "text/plain";
                case "DOC":
                    return "application/msword";
                case "XML":
                    return "text/xml";
                case "MPEG":
                    return "audio/mpeg";
                case "JPEG":
                    return "image/jpeg";
                case "PNG":
                    return "image/png";
                case "BMP":
                    return "image/png";
                case "JPG":
                    return "image/jpeg";
                case "GIF":
                    return "image/gif";
                default:
                    // Unlisted formats are appended as written. For example, "pdf" gives
                    // "application/pdf", and "xlsx" gives "application/xlsx".
                    return "application/" + Formato;
            }
        }

        public override void Configuracion()
        {
            // When NomAnexo is "1" on this request, the first and fourth flags are false.
            // Otherwise all four flags are true.
            ConfigurarBotones(NomAnexo.Value.Equals("1") ? false : true, true, true, NomAnexo.Value.Equals("1") ? false : true);
        }

        protected void chkMarcarTodos_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both branches mark the request as annex work. They differ only in whether all
                // rows are checked or unchecked.
                if (chkMarcarTodos.Checked)
                {
                    NomAnexo.Value = "1";
                    MarcarDesmarcarAnexos(true);
                }
                else
                {
                    NomAnexo.Value = "1";
                    MarcarDesmarcarAnexos(false);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The code is read again from the request instead of the field. An empty value
                // gives Convert.ToDecimal 0, and a non-numeric value goes to the generic catch.
                string CodPrestacionEconomica = Page.Request.Params["CodPrestacionEconomica"];
                using (SolicitarPrestacionPrc prcSolicitudPrestaccion = new SolicitarPrestacionPrc(motor))
                {
                    prcSolicitudPrestaccion.Eliminar(Convert.ToDecimal(CodPrestacionEconomica));
                }
            }
            catch (ApplicationException)
            {
                // Every ApplicationException from the delete is shown with this same fixed
                // message. The original exception text is not shown.
                lblMensajes.Text = "La solicitud no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(motor, ex, "PE", "SolicitarPrestacionFltUC");
            }
        }
    }
}
