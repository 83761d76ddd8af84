/*
 * Drives the form that records the response for one PrestacionEconomica record, identified by the
 * CodPrestacionEconomica request parameter. OnInit runs first on every request: it builds the
 * shared Motor from the session certificate and reads Modo and the record code into fields that
 * every later method relies on. On the first load, Page_Load fills the lists, shows the header and
 * current state, loads the stored response when Modo is U and checks the processing-order rule. On
 * postbacks it first validates the anti-forgery token. btnAceptar_Click validates the form,
 * inserts or updates through RespuestaPrestacionPrc according to Modo, and redirects to
 * GestionarPrestacionUC; exceptions from loading or saving are caught and the text from
 * UtilHGPrc.EventoCatch is shown in lblMensajes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using Panel = System.Web.UI.WebControls.Panel;
using ConfiguracionEntrada = FendaNo.Modelo.PE.TO.ConfiguracionEntrada_TO;
using CoordinarPrestacion = FendaNo.Modelo.PE.TO.CoordinarPrestacion_TO;

namespace EvbeLio.PE.Web
{
    public class RespuestaPrestacionUC : IUserControl
    {
        #region CONTROLES

        /// <summary>
        /// Filled in CargarDatos with the PRESRESCONSI setting (default N), as ActivarResolutiva is
        /// with PRESRESRESOLU, so both carry a value only in update mode.
        /// </summary>
        protected TextBox ActivarConsiderativa;
        protected TextBox ActivarResolutiva;
        /// <summary>
        /// Receives the record code as text only when CargarDatos finds an existing response.
        /// </summary>
        protected TextBox CodPrestacionEconomica;
        protected EncabezadoPrestacionUC ucEncabezado;
        protected DropDownList ddlCodResultadoSecretaria;
        protected Panel pnlMotivo;
        protected TextBox txtMotivo;
        protected TextBox txtEstadoPrestacion;
        protected TextBox txtFechaNotificacion;
        protected DropDownList ddlTipoNotificacion;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected TextBox txtNumeroActoAdministrativo;
        protected Panel pnlObservacionActo;
        protected TextBox txtObservacionActo;
        protected TextBox txtFechaEnvioProyectoActo;
        protected TextBox txtFechaEnvioOrdenPago;
        protected TextBox txtFechaRechazadoSecretaria;
        protected DropDownList ddlCodActoAclaratorio;
        protected TextBox txtFechaActoAclaratorio;
        protected TextBox txtNumeroActoAclaratorio;
        protected Panel pnlMotivoAclaratoria;
        protected TextBox txtMotivoActoAclaratorio;
        protected Panel pnlObservacionActoAclaratorio;
        protected TextBox txtObservacionActoAclaratorio;
        protected DropDownList ddlCodActoRevocatoria;
        protected TextBox txtFechaActoRevocatoria;
        protected TextBox txtNumeroActoRevocatoria;
        protected Panel pnlMotivoRevocatoria;
        protected TextBox txtMotivoActoRevocatoria;
        protected Panel pnlObservacionActoRevocatoria;
        protected TextBox txtObservacionActoRevocatoria;
        protected DropDownList ddlCodActoRecurso;
        protected TextBox txtFechaActoRecurso;
        protected TextBox txtNumeroActoRecurso;
        protected Panel pnlMotivoRecurso;
        protected TextBox txtMotivoActoRecurso;
        protected Panel pnlObservacionActoRecurso;
        protected TextBox txtObservacionActoRecurso;
        protected TextBox txtFechaRecibidoActoAdministrativo;
        protected TextBox txtFechaOrdenPagoDevuelta;
        protected TextBox txtFechaPago;
        protected TextBox txtFechaEfectoFiscal;
        protected DropDownList ddlCodResultadoGalbedex;
        protected TextBox txtObservacionGALBEDEX;
        protected CheckBox chkActivarGestionar;
        protected Button btnAceptar;
        protected Label lblMensajes;

        #endregion

        #region PAGE

        /// <summary>
        /// Runs after OnInit, so _motor, _modo and _CodPrestacionEconomica are already set here and
        /// in every event handler that follows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Validation runs on every postback. An invalid, expired or missing token sets the
                // message and rethrows, so nothing below runs for that request.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // The label's text survives postbacks in view state, so it is cleared before any click
            // or change handler runs; otherwise an old error would stay on screen after a
            // successful action.
            lblMensajes.Text = string.Empty;
            // Startup scripts are not kept between requests, so the max-length script is
            // registered on every load, postbacks included.
            Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            // Lists and field values are set only on the first request. On postbacks the controls
            // restore them, along with the user's choices, from view state, and reloading here
            // would overwrite those choices.
            if (!Page.IsPostBack)
                CargueInicial();
        }
        #endregion

        #region INIT

        /// <summary>
        /// Created per request in OnInit and shared by every Prc object this control creates,
        /// including _prcClasesGenerales.
        /// </summary>
        private Motor _motor;

        private ClasesGeneralesPrc _prcClasesGenerales = null;

        /// <summary>
        /// Stays null when the Modo parameter is absent or empty. Only the value U selects update
        /// behaviour; any other value takes the insert path in btnAceptar_Click.
        /// </summary>
        private String _modo;

        /// <summary>
        /// Zero when the parameter is absent, which makes CargueInicial skip the header and
        /// current-state loads.
        /// </summary>
        private decimal _CodPrestacionEconomica;

        protected override void OnInit(EventArgs e)
        {
            // The session object is cast directly to Certificado, so a stored value of another
            // type throws InvalidCastException here.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _prcClasesGenerales = new ClasesGeneralesPrc(_motor);
            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"]))
                _modo = Page.Request.Params["Modo"];
            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"]))
                _CodPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);
            // The fields are set before base.OnInit raises the Init event, so Init handlers
            // already see them.
            base.OnInit(e);
        }
        #endregion
        /// <summary>
        /// Populates the form on the first request. All steps share one try block, so the first
        /// exception stops the remaining steps and is reported in lblMensajes through
        /// UtilHGPrc.EventoCatch.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                //ucEncabezado
                if (_CodPrestacionEconomica > 0)
                    ucEncabezado.CargarDatos(_motor, _CodPrestacionEconomica);
                LsSel ls;
                ls = _prcClasesGenerales.CargarListaResultadoSecretaria(false, true, false);
                UtilUC.CargarLista(ddlCodResultadoSecretaria, ls);
                ls = _prcClasesGenerales.CargarListaResultadoGalbedex(false, true, false);
                UtilUC.CargarLista(ddlCodResultadoGalbedex, ls);
                // The act list is fetched again for each of the four act dropdowns, one call per
                // control.
                ls = _prcClasesGenerales.CargarListaActoAdministrativo(false, false, true);
                UtilUC.CargarLista(ddlCodActoAdministrativo, ls);
                ls = _prcClasesGenerales.CargarListaActoAdministrativo(false, false, true);
                UtilUC.CargarLista(ddlCodActoAclaratorio, ls);
                ls = _prcClasesGenerales.CargarListaActoAdministrativo(false, false, true);
                UtilUC.CargarLista(ddlCodActoRevocatoria, ls);
                ls = _prcClasesGenerales.CargarListaActoAdministrativo(false, false, true);
                UtilUC.CargarLista(ddlCodActoRecurso, ls);
                ls = _prcClasesGenerales.CargarListaTipoNotificacion(false, false, true);
                UtilUC.CargarLista(ddlTipoNotificacion, ls);

                if (_CodPrestacionEconomica > 0)
                {
                    using (SolicitarPrestacionPrc prc = new SolicitarPrestacionPrc(_motor))
                    {
                        txtEstadoPrestacion.Text = prc.ObtenerEstadoActual(_CodPrestacionEconomica);
                    }
                }
                // Asignar a Pendiente por defecto
                ddlCodResultadoGalbedex.SelectedValue = "8";

                // U loads the stored response; with any other mode the form keeps the defaults set
                // above.
                if ("U".Equals(_modo))
                {
                    #region "Modificar"

                    CargarDatos();

                    #endregion
                }

                string configuracion;

                // When the setting is S, which is also the default passed here, the four act
                // number boxes become read-only so users cannot type those numbers.
                configuracion = PrestacionEconomicaPrc.ConfiguracionPrestacion(_motor, ConfiguracionEntrada.ActoAdministrativoNumeroAutomatico, "S");
                if (configuracion == "S")
                {
                    txtNumeroActoAdministrativo.ReadOnly = true;
                    txtNumeroActoAclaratorio.ReadOnly = true;
                    txtNumeroActoRevocatoria.ReadOnly = true;
                    txtNumeroActoRecurso.ReadOnly = true;
                }

                //Valida que la prestacion seleccionada tenga prioridad en el proceso de solicitud VS que los demas casos.
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(_motor))
                {
                    // Runs last, after the form is filled, so a failed check still leaves the data
                    // visible while the message is shown. ValidarFormulario repeats the same
                    // check, so saving is blocked as well.
                    Boolean bSwPrioridad = prcPrestacionEconomica.EsOrdenValido(this._CodPrestacionEconomica, CoordinarPrestacion.CoordinarObjeto, CoordinarPrestacion.AliasOrden, false);
                    if (!bSwPrioridad) throw new ApplicationException("Tiene prestaciones sin gestionar con mayor prioridad por orden de llegada o por tipo de trámite");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, ex, "PE", "RespuestaPrestacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, ex, "PE", "RespuestaPrestacionUC");
            }
        }

        /// <summary>
        /// Copies the stored response into the controls. Each nullable column is guarded by its
        /// EsXNulo flag, so a null leaves the control empty instead of showing a default value.
        /// Dates are written with ToShortDateString, which follows the current culture. A record
        /// that is not found raises ApplicationException, which CargueInicial reports.
        /// </summary>
        private void CargarDatos()
        {
            using (RespuestaPrestacionPrc prc = new RespuestaPrestacionPrc(_motor))
            {
                ActivarConsiderativa.Text = PrestacionEconomicaPrc.Configuracion2Valor(_motor, "PRESRESCONSI", "N");
                ActivarResolutiva.Text = PrestacionEconomicaPrc.Configuracion2Valor(_motor, "PRESRESRESOLU", "N");

                prc.Seleccionar(_CodPrestacionEconomica);
                if (prc.Existe)
                {
                    CodPrestacionEconomica.Text =_CodPrestacionEconomica.ToString();
                    // SelectedValue throws ArgumentOutOfRangeException when the stored code is not
                    // among the items loaded in CargueInicial, so the lists must be filled before
                    // this method runs.
                    ddlCodResultadoSecretaria.SelectedValue = prc.CodResultadoSecretaria.ToString();
                    ddlCodResultadoGalbedex.SelectedValue = prc.CodResultadoGalbedex.ToString();
                    if (!prc.EsMotivoNulo) txtMotivo.Text = prc.Motivo;
                    if (!prc.EsObservacionActoNulo) txtObservacionActo.Text = prc.ObservacionActo;
                    if (!prc.EsObservacionGALBEDEXNulo) txtObservacionGALBEDEX.Text = prc.ObservacionGALBEDEX;
                    if (!prc.EsFechaNotificacionNulo) txtFechaNotificacion.Text = prc.FechaNotificacion.ToShortDateString();
                    if (!prc.EsCodTipoNotificacionNulo) ddlTipoNotificacion.SelectedValue = prc.CodTipoNotificacion.ToString();
                    if (!prc.EsCodActoAdministrativoNulo) ddlCodActoAdministrativo.SelectedValue = prc.CodActoAdministrativo.ToString();
                    if (!prc.EsFechaActoAdministrativoNulo) txtFechaActoAdministrativo.Text = prc.FechaActoAdministrativo.ToShortDateString();
                    if (!prc.EsNumeroActoAdministrativoNulo) txtNumeroActoAdministrativo.Text = prc.NumeroActoAdministrativo;
                    if (!prc.EsCodActoAclaratorioNulo) ddlCodActoAclaratorio.SelectedValue = prc.CodActoAclaratorio.ToString();
                    if (!prc.EsFechaActoAclaratorioNulo) txtFechaActoAclaratorio.Text = prc.FechaActoAclaratorio.ToShortDateString();
                    if (!prc.EsNumeroActoAclaratorioNulo) txtNumeroActoAclaratorio.Text = prc.NumeroActoAclaratorio;
                    if (!prc.EsMotivoAclaratorioNulo) txtMotivoActoAclaratorio.Text = prc.MotivoAclaratorio;
                    if (!prc.EsObservacionActoAclaratorioNulo) txtObservacionActoAclaratorio.Text = prc.ObservacionActoAclaratorio;
                    if (!prc.EsCodActoRevocatoriaNulo) ddlCodActoRevocatoria.SelectedValue = prc.CodActoRevocatoria.ToString();
                    if (!prc.EsFechaActoRevocatoriaNulo) txtFechaActoRevocatoria.Text = prc.FechaActoRevocatoria.ToShortDateString();
                    if (!prc.EsNumeroActoRevocatoriaNulo) txtNumeroActoRevocatoria.Text = prc.NumeroActoRevocatoria;
                    if (!prc.EsMotivoRevocatoriaNulo) txtMotivoActoRevocatoria.Text = prc.MotivoRevocatoria;
                    if (!prc.EsObservacionActoRevocatoriaNulo) txtObservacionActoRevocatoria.Text = prc.ObservacionActoRevocatoria;
                    if (!prc.EsCodActoRecursoNulo) ddlCodActoRecurso.SelectedValue = prc.CodActoRecurso.ToString();
                    if (!prc.EsFechaActoRecursoNulo) txtFechaActoRecurso.Text = prc.FechaActoRecurso.ToShortDateString();
                    if (!prc.EsNumeroActoRecursoNulo) txtNumeroActoRecurso.Text = prc.NumeroActoRecurso;
                    if (!prc.EsMotivoRecursoNulo) txtMotivoActoRecurso.Text = prc.MotivoRecurso;
                    if (!prc.EsObservacionActoRecursoNulo) txtObservacionActoRecurso.Text = prc.ObservacionActoRecurso;
                    if (!prc.EsFechaEnvioProyectoActoNulo) txtFechaEnvioProyectoActo.Text = prc.FechaEnvioProyectoActo.ToShortDateString();
                    if (!prc.EsFechaEnvioOrdenPagoNulo) txtFechaEnvioOrdenPago.Text = prc.FechaEnvioOrdenPago.ToShortDateString();
                    if (!prc.EsFechaRechazadoSecretariaNulo) txtFechaRechazadoSecretaria.Text = prc.FechaRechazadoSecretaria.ToShortDateString();
                    if (!prc.EsFechaRecibidoHojaRevisionNulo) txtFechaRecibidoActoAdministrativo.Text = prc.FechaRecibidoHojaRevision.ToShortDateString();
                    if (!prc.EsFechaOrdenPagoDevueltaNulo) txtFechaOrdenPagoDevuelta.Text = prc.FechaOrdenPagoDevuelta.ToShortDateString();
                    if (!prc.EsFechaPagoNulo) txtFechaPago.Text = prc.FechaPago.ToShortDateString();
                    if (!prc.EsFechaEfectoFiscalNulo) txtFechaEfectoFiscal.Text = prc.FechaEfectoFiscal.ToShortDateString();
                    // ActivarGestionar goes through Convert.ToInt32 and then Convert.ToBoolean: 0
                    // gives false and any other number gives true, matching the 1/0 written in
                    // btnAceptar_Click.
                    chkActivarGestionar.Checked = Convert.ToBoolean(Convert.ToInt32(prc.ActivarGestionar));
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", _CodPrestacionEconomica));
                }
        }

        /// <summary>
        /// Shows the motive panel when the option flags of either selected result contain the bit
        /// value 4. The secretaría result is checked first, and the method returns on the first
        /// match. For example, flags 6 (binary 110) show the panel, while flags 3 (011) do not.
        /// When neither result matches, the motive text and its key handler are removed before the
        /// panel is hidden, so a hidden panel keeps no old motive.
        /// </summary>
        private void HabilitarDeshabilitarMotivo()
        {
            using (RespuestaPrestacionPrc prc = new RespuestaPrestacionPrc(_motor))
            {
                // Mostrar motivo cuando el estado de resultado secretaria, corresponde a un tipo de estado que requiere mostrar el motivo
                if (!string.IsNullOrWhiteSpace(ddlCodResultadoSecretaria.SelectedValue))
                {
                    int opEstado = prc.ObtenerOpcionesResultado(Convert.ToDecimal(ddlCodResultadoSecretaria.SelectedValue));
                    if ((opEstado & 4) == 4)
                    {
                        pnlMotivo.Visible = true;
                        // Limits typing to 199 characters through the script returned by
                        // ControlMaxLengthIl; the hide branch below removes this attribute again.
                        txtMotivo.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(199));
                        return;
                    }
                }

                // Mostrar motivo cuando el estado de resultado galbedex, corresponde a un tipo de estado que requiere mostrar el motivo
                if (!string.IsNullOrWhiteSpace(ddlCodResultadoGalbedex.SelectedValue))
                {
                    int opEstado = prc.ObtenerOpcionesResultado(Convert.ToDecimal(ddlCodResultadoGalbedex.SelectedValue));
                    if ((opEstado & 4) == 4)
                    {
                        pnlMotivo.Visible = true;
                        txtMotivo.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(199));
                        return;
                    }
                }

                // En cualquier otro caso Ocultar motivo
                txtMotivo.Text = string.Empty;
                txtMotivo.Attributes.Remove("onkeypress");
                pnlMotivo.Visible = false;
            }
        }

        /// <summary>
        /// Throws ApplicationException with a message for the first rule that fails, so the user
        /// sees one problem at a time. The priority check comes first. The two result codes must
        /// then be numeric, because btnAceptar_Click converts them with Convert.ToDecimal. An
        /// administrative act must be chosen, and each optional date is validated only when its box
        /// is not empty.
        /// </summary>
        private void ValidarFormulario()
        {
            //Valida que la prestacion seleccionada tenga prioridad en el proceso de solicitud VS que los demas casos.

            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(_motor))
            {
                Boolean bSwPrioridad = prcPrestacionEconomica.EsOrdenValido(this._CodPrestacionEconomica, CoordinarPrestacion.CoordinarObjeto, CoordinarPrestacion.AliasOrden, false);
                if (!bSwPrioridad) throw new ApplicationException("Tiene prestaciones sin gestionar con mayor prioridad por orden de llegada o por tipo de trámite");
            }

            if (!Validar.EsNumero(ddlCodResultadoSecretaria.SelectedValue)) throw new ApplicationException("El valor de RESULTADO SECRETARÍA no es válido.");
            if (!Validar.EsNumero(ddlCodResultadoGalbedex.SelectedValue)) throw new ApplicationException("El valor de RESULTADO GALBEDEX no es válido.");
            if (!string.IsNullOrEmpty(txtFechaNotificacion.Text))
                if (!Validar.EsFecha(txtFechaNotificacion.Text)) throw new ApplicationException("El valor de FECHA NOTIFICACIÓN no es válido.");
            // Of the four act dropdowns, only the main administrative act is required here; the
            // others may stay empty.
            if (string.IsNullOrEmpty(ddlCodActoAdministrativo.SelectedValue)) throw new ApplicationException("El Acto Administrativo asignado no es válido.");
            if (!string.IsNullOrEmpty(txtFechaActoAdministrativo.Text))
                if (!Validar.EsFecha(txtFechaActoAdministrativo.Text)) throw new ApplicationException("El valor de FECHA ACTO ADMINISTRATIVO no es válido.");
            if (!string.IsNullOrEmpty(txtFechaActoAclaratorio.Text))
                if (!Validar.EsFecha(txtFechaActoAclaratorio.Text)) throw new ApplicationException("El valor de FECHA ACTO ACLARATORIO no es válido.");
            if (!string.IsNullOrEmpty(txtFechaEnvioProyectoActo.Text))
                if (!Validar.EsFecha(txtFechaEnvioProyectoActo.Text)) throw new ApplicationException("El valor de FECHA ENVÍO PROYECTO ACTO no es válido.");
            if (!string.IsNullOrEmpty(txtFechaEnvioOrdenPago.Text))
                if (!Validar.EsFecha(txtFechaEnvioOrdenPago.Text)) throw new ApplicationException("El valor de FECHA ENVÍO ORDEN PAGO no es válido.");
            if (!string.IsNullOrEmpty(txtFechaRechazadoSecretaria.Text))
                if (!Validar.EsFecha(txtFechaRechazadoSecretaria.Text)) throw new ApplicationException("El valor de FECHA RECHAZADO SECRETARÍA no es válido.");
            if (!string.IsNullOrEmpty(txtFechaRecibidoActoAdministrativo.Text))
                if (!Validar.EsFecha(txtFechaRecibidoActoAdministrativo.Text)) throw new ApplicationException("El valor de FECHA RECIBIDO HOJA REVISIÓN no es válido.");
            if (!string.IsNullOrEmpty(txtFechaOrdenPagoDevuelta.Text))
                if (!Validar.EsFecha(txtFechaOrdenPagoDevuelta.Text)) throw new ApplicationException("El valor de FECHA ORDEN PAGO DEVUELTA no es válido.");
            if (!string.IsNullOrEmpty(txtFechaPago.Text))
                if (!Validar.EsFecha(txtFechaPago.Text)) throw new ApplicationException("El valor de FECHA PAGO no es válido.");
            if (!string.IsNullOrEmpty(txtFechaEfectoFiscal.Text))
                if (!Validar.EsFecha(txtFechaEfectoFiscal.Text)) throw new ApplicationException("El valor de FECHA EFECTO FISCAL no es válido.");
        }


        /// <summary>
        /// Selects in listaAdyacente the result that ObtenerAdyacenteXResultado pairs with
        /// codResultadoSeleccionado. A return of -1 leaves the list unchanged. The FindByValue
        /// check avoids the ArgumentOutOfRangeException that SelectedValue raises for a value not
        /// in the list, so a pairing absent from the list is ignored.
        /// </summary>
        private void CargarEstadoAdyacente(DropDownList listaAdyacente, decimal codResultadoSeleccionado)
        {
            using (RespuestaPrestacionPrc prc = new RespuestaPrestacionPrc(_motor))
            {
                decimal codResultadoAdyacente = prc.ObtenerAdyacenteXResultado(codResultadoSeleccionado);
                if (codResultadoAdyacente != -1)
                {
                    if (listaAdyacente.Items.FindByValue(codResultadoAdyacente.ToString()) != null)
                        listaAdyacente.SelectedValue = codResultadoAdyacente.ToString();
                }
            }
        }

        /// <summary>
        /// Saves in this order: ValidarFormulario, ValidarEstadoEfecto with ACCHWRES, Actualizar or
        /// Insertar, then the redirect. Any exception along that chain skips the remaining steps,
        /// including the redirect, and is reported in lblMensajes, so the user stays on the form
        /// with their input.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                using (RespuestaPrestacionPrc prc = new RespuestaPrestacionPrc(_motor))
                {
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(_motor, _CodPrestacionEconomica, "ACCHWRES", true);

                    // Stored as 1 or 0; CargarDatos reads it back through Convert.ToInt32.
                    int iActivarGestionar = chkActivarGestionar.Checked ? 1 : 0;
                    // Only U updates; null or any other mode inserts. Both calls take the same
                    // arguments in the same order, with most dates and codes passed as raw text,
                    // so a new field has to be added to both.
                    switch (_modo)
                    {
                        case "U":

                            #region "Modificar"
                            prc.Actualizar(_CodPrestacionEconomica,
                            Convert.ToDecimal(ddlCodResultadoSecretaria.SelectedValue),
                            Convert.ToDecimal(ddlCodResultadoGalbedex.SelectedValue),
                            txtMotivo.Text,
                            txtObservacionActo.Text,
                            txtObservacionGALBEDEX.Text,
                            txtFechaNotificacion.Text,
                            ddlCodActoAdministrativo.SelectedValue,
                            txtFechaActoAdministrativo.Text,
                            txtNumeroActoAdministrativo.Text,
                            ddlCodActoAclaratorio.SelectedValue,
                            txtFechaActoAclaratorio.Text,
                            txtNumeroActoAclaratorio.Text,
                            txtMotivoActoAclaratorio.Text,
                            txtObservacionActoAclaratorio.Text,
                            ddlCodActoRevocatoria.SelectedValue,
                            txtFechaActoRevocatoria.Text,
                            txtNumeroActoRevocatoria.Text,
                            txtMotivoActoRevocatoria.Text,
                            txtObservacionActoRevocatoria.Text,
                            ddlCodActoRecurso.SelectedValue,
                            txtFechaActoRecurso.Text,
                            txtNumeroActoRecurso.Text,
                            txtMotivoActoRecurso.Text,
                            txtObservacionActoRecurso.Text,
                            txtFechaEnvioProyectoActo.Text,
                            txtFechaEnvioOrdenPago.Text,
                            txtFechaRechazadoSecretaria.Text,
                            txtFechaRecibidoActoAdministrativo.Text,
                            txtFechaOrdenPagoDevuelta.Text,
                            txtFechaPago.Text,
                            iActivarGestionar,
                            ddlTipoNotificacion.SelectedValue,
                            txtFechaEfectoFiscal.Text
                            );
                            #endregion
                            break;
                        default:
                            #region "Insertar"
                            prc.Insertar(_CodPrestacionEconomica,
                            Convert.ToDecimal(ddlCodResultadoSecretaria.SelectedValue),
                            Convert.ToDecimal(ddlCodResultadoGalbedex.SelectedValue),
                            txtMotivo.Text,
                            txtObservacionActo.Text,
                            txtObservacionGALBEDEX.Text,
                            txtFechaNotificacion.Text,
                            ddlCodActoAdministrativo.SelectedValue,
                            txtFechaActoAdministrativo.Text,
                            txtNumeroActoAdministrativo.Text,
                            ddlCodActoAclaratorio.SelectedValue,
                            txtFechaActoAclaratorio.Text,
                            txtNumeroActoAclaratorio.Text,
                            txtMotivoActoAclaratorio.Text,
                            txtObservacionActoAclaratorio.Text,
                            ddlCodActoRevocatoria.SelectedValue,
                            txtFechaActoRevocatoria.Text,
                            txtNumeroActoRevocatoria.Text,
                            txtMotivoActoRevocatoria.Text,
                            txtObservacionActoRevocatoria.Text,
                            ddlCodActoRecurso.SelectedValue,
                            txtFechaActoRecurso.Text,
                            txtNumeroActoRecurso.Text,
                            txtMotivoActoRecurso.Text,
                            txtObservacionActoRecurso.Text,
                            txtFechaEnvioProyectoActo.Text,
                            txtFechaEnvioOrdenPago.Text,
                            txtFechaRechazadoSecretaria.Text,
                            txtFechaRecibidoActoAdministrativo.Text,
                            txtFechaOrdenPagoDevuelta.Text,
                            txtFechaPago.Text, iActivarGestionar,
                            ddlTipoNotificacion.SelectedValue,
                            txtFechaEfectoFiscal.Text);
                            #endregion
                            break;
                    }
                }

                String modo = _modo;

                // Reached only after a successful save. It opens GestionarPrestacionUC in update
                // mode for the same record code and passes the mode that was in effect when
                // saving.
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + _CodPrestacionEconomica.ToString(), null, "S", modo, null);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, ex, "PE", "RespuestaPrestacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, ex, "PE", "RespuestaPrestacionUC");
            }
        }

        protected void ddlCodResultadoSecretaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlCodResultadoGalbedex_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtFechaOrdenPagoDevuelta_TextChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Reads Modo straight from the request rather than from _modo. Both compare the same
        /// parameter to U, so the third flag is false in update mode and true otherwise.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, "U".Equals(Page.Request.Params["Modo"]) ? false : true, true);
        }
    }
}
