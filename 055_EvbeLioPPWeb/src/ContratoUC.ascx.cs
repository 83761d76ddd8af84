/*
 * Lets a user create or edit a contract for one vinculación, chosen by the NumVinculacion query
 * value, with Modo "I" meaning insert and "U" meaning update. During Init a Motor is built from
 * the session certificate, and every data access object and error handler afterwards shares it.
 * Load checks the anti-forgery token on postbacks and attaches the client lookup and length
 * scripts on every request. On the first request only, it fills the dropdowns, then the employee,
 * and in update mode the stored contract. The Accept button validates the form, turns empty
 * optional boxes into DBNull, calls ContratoBD.Insertar or Actualizar and then redirects, while
 * failures are shown in lblMensaje through UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Derives from IUserControl, overriding Configuracion and Eliminar and using the base members
    /// RedireccionDesdeCRUD and ConfigurarBotones.
    /// </summary>
    public class ContratoUC : IUserControl
    {
        /// <summary>
        /// Set in ContratoUC_Init and passed to every ContratoBD, VinculacionBD, list loader and
        /// UtilHGPrc.EventoCatch call, so it must exist before Load runs; Init precedes Load in the
        /// page lifecycle.
        /// </summary>
        Motor Motor;
        protected Label lblNumeroCompromiso;
        protected Label lblFechaCompromiso;
        protected Label lblValorTotal;
        protected Label lblMensaje;
        protected Label lblCodigoUnidadPresupuestal;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtNumContrato;
        protected TextBox txtNumCDP;
        protected TextBox txtFechaCDP;
        protected TextBox txtNumeroCompromiso;
        protected TextBox txtFechaCompromiso;
        protected TextBox txtCodigoUnidadPresupuestal;
        protected TextBox txtUnidadPresupuestal;
        protected TextBox txtCodigoEntidadAseguradora;
        protected TextBox txtEntidadAseguradora;
        protected TextBox txtCodigoCuentaPresupuestal;
        protected TextBox txtCuentaPresupuestal;
        protected TextBox txtRegistro;
        protected TextBox txtObs;
        protected TextBox txtValorCuota;
        protected TextBox txtValorTotal;
        protected TextBox txtObjetoContrato;
        protected TextBox txtObligacionesEspecificas;
        protected TextBox txtObservaciones;
        protected TextBox txtNumRegPresupuestal;
        protected TextBox txtFechaRegPresupuestal;
        protected TextBox txtNumPoliza;
        protected TextBox txtFechaAproPoliza;
        protected TextBox txtValorContrato;
        protected Button btnAceptar;
        protected Button btnCodigoEntidadAseguradora;
        protected Button btnCodEmpleado;
        protected Button btnCodigoCuentaPresupuestal;
        protected DropDownList ddlTipoContrato;
        protected DropDownList ddlFuentePresupuestal;
        protected DropDownList ddlUnidadPresupuestal;
        protected DropDownList ddlRegimen;
        protected CheckBoxList chkRequisitosPago;
        protected DataGrid dgNovPeriodicaFlt;
        /// <summary>
        /// Read from the query string on every Load, and postback event handlers such as
        /// btnAceptar_Click run after Load, so it is set when they need it; only "I" and "U" lead
        /// to a database call.
        /// </summary>
        string sModo;
        private void Page_Load(object sender, EventArgs e)
        {
            // Guardian CSRF
            try
            {
                // Checked only on postbacks, because the first GET of the page carries no posted
                // token to validate.
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensaje.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set and the exception is rethrown, so the rest of Load does not
                // run and the request leaves through the error pipeline.
                throw;
            }

            // Cleared on every request so a message from an earlier postback, kept in view state,
            // does not stay on screen.
            lblMensaje.Text = "";

            decimal dNumVinculacion;
            // Runs outside any try block: a missing NumVinculacion makes ToString throw on null,
            // and non-numeric text makes decimal.Parse throw, and either one ends the request.
            dNumVinculacion = decimal.Parse(Page.Request["NumVinculacion"].ToString());
            sModo = Page.Request["Modo"].ToString();

            // Registered outside the first-load block so the lookup and length scripts are present
            // again after each postback.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button gets the client IDs of its code box and description box, so the
            // search writes both values back into that pair.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodigoCuentaPresupuestal.Attributes.Add("onclick", BuscarJs.BuscarCuentaPresupuestalConPostBackIl("", txtCodigoCuentaPresupuestal.ClientID, txtCuentaPresupuestal.ClientID));
            btnCodigoEntidadAseguradora.Attributes.Add("onclick", BuscarJs.BuscarEntidadAseguradoraConPostBackIl("", txtCodigoEntidadAseguradora.ClientID, txtEntidadAseguradora.ClientID));
            Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            // Client-side limits of 254, 999 and 1999 characters; ValidarFormulario separately
            // rejects text longer than 255, 1000 and 3000 characters on the server.
            txtObservaciones.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(254));
            txtObjetoContrato.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(999));
            txtObligacionesEspecificas.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(1999));

            // Dropdowns are bound before CargarDatos because it selects items with FindByValue,
            // which only works once the lists hold their items.
            if (!Page.IsPostBack)
            {
                TipoContratoLsSel tipoContratoLsSel = new TipoContratoLsSel(Motor);
                tipoContratoLsSel.CargarDatos();
                ddlTipoContrato.DataSource = tipoContratoLsSel.DataSource;
                ddlTipoContrato.DataTextField = tipoContratoLsSel.DataTextField;
                ddlTipoContrato.DataValueField = tipoContratoLsSel.DataValueField;
                ddlTipoContrato.DataBind();

                // Traer las fuentes presupuestales y asociarlas al control
                FuentePresupuestalLsSel fuentePresupuestalLsSel = new FuentePresupuestalLsSel(Motor, false);
                fuentePresupuestalLsSel.CargarDatos();
                ddlFuentePresupuestal.DataSource = fuentePresupuestalLsSel.DataSource;
                ddlFuentePresupuestal.DataTextField = fuentePresupuestalLsSel.DataTextField;
                ddlFuentePresupuestal.DataValueField = fuentePresupuestalLsSel.DataValueField;
                ddlFuentePresupuestal.DataBind();

                // Traer las unidades presupuestales y asociarlas al control
                UnidadPresupuestalLsSel unidadPresupuestalLsSel = new UnidadPresupuestalLsSel(Motor, false);
                unidadPresupuestalLsSel.CargarDatos();
                ddlUnidadPresupuestal.DataSource = unidadPresupuestalLsSel.DataSource;
                ddlUnidadPresupuestal.DataTextField = unidadPresupuestalLsSel.DataTextField;
                ddlUnidadPresupuestal.DataValueField = unidadPresupuestalLsSel.DataValueField;
                ddlUnidadPresupuestal.DataBind();

                // Bloquear control del número del contrato en caso de que esté editando el registro
                if (sModo == "U")
                    txtNumContrato.Enabled = false;

                // Cargar los datos del contatro actual
                CargarEmpleado(dNumVinculacion);
                // The employee loads in both modes, and the stored contract only in update mode;
                // insert mode starts from the empty form.
                if (sModo == "U") CargarDatos(dNumVinculacion);
            }
        }

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent attaches ContratoUC_Init before base.OnInit raises Init, so the
        /// handler runs and Motor exists by Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ContratoUC_Init);
        }

        #endregion

        private void ContratoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Reads the contract for the vinculación and requires exactly one row; with 0 rows, for
        /// example, it throws "No se puede editar. Registros leidos = 0", which is caught below and
        /// shown, leaving the form with its first-load defaults.
        /// </summary>
        private void CargarDatos(decimal NumVinculacion)
        {
            try
            {
                using (ContratoBD oContratoBD = new ContratoBD(Motor))
                {
                    oContratoBD.Seleccionar(NumVinculacion);
                    ContratoDs.ContratoDataTable dtContrato = (ContratoDs.ContratoDataTable)oContratoBD.DataSource;
                    if (dtContrato.Rows.Count == 1)
                    {
                        ContratoDs.ContratoRow drContrato = (ContratoDs.ContratoRow)dtContrato.Rows[0];

                        // FindByValue returns null when the stored code is not in the list,
                        // IndexOf then gives -1, and assigning -1 clears the selection instead of
                        // throwing.
                        ddlTipoContrato.SelectedIndex = ddlTipoContrato.Items.IndexOf(ddlTipoContrato.Items.FindByValue(drContrato.CodContratoTipo.ToString()));
                        txtNumContrato.Text = drContrato.NumContrato;
                        ddlRegimen.SelectedIndex = ddlRegimen.Items.IndexOf(ddlRegimen.Items.FindByValue(drContrato.RegimenEmpleado.ToString()));
                        // The stored total goes into txtValorContrato, the same box
                        // btnAceptar_Click parses as the contract value.
                        txtValorContrato.Text = drContrato.ValorTotal.ToString();
                        // Nullable columns are tested with their Is...Null methods, because typed
                        // DataRow getters throw when the column holds DBNull.
                        if (!drContrato.IsValorCuotaNull()) txtValorCuota.Text = drContrato.ValorCuota.ToString();
                        if (!drContrato.IsObjetoContratoNull()) txtObjetoContrato.Text = drContrato.ObjetoContrato.ToString();
                        if (!drContrato.IsObligacionesContratoNull()) txtObligacionesEspecificas.Text = drContrato.ObligacionesContrato.ToString();
                        if (!drContrato.IsObsNull()) txtObservaciones.Text = drContrato.Obs.ToString();
                        if (!drContrato.IsNumCDPNull()) txtNumCDP.Text = drContrato.NumCDP.ToString();
                        // Dates are written in the current culture's short date form;
                        // btnAceptar_Click reads them back with Fecha.ParseFecha.
                        if (!drContrato.IsFechaCDPNull()) txtFechaCDP.Text = drContrato.FechaCDP.ToShortDateString();

                        ddlUnidadPresupuestal.SelectedIndex = ddlUnidadPresupuestal.Items.IndexOf(ddlUnidadPresupuestal.Items.FindByValue(drContrato.CodUnidadPresupuestal.ToString()));
                        ddlFuentePresupuestal.SelectedIndex = ddlFuentePresupuestal.Items.IndexOf(ddlFuentePresupuestal.Items.FindByValue(drContrato.CodFuentePresupuestal.ToString()));
                        if (!drContrato.IsNumCDPNull()) txtNumCDP.Text = drContrato.NumCDP.ToString();
                        // The budget account code is read without a null test, and its description
                        // is fetched through the same ContratoBD instance.
                        txtCodigoCuentaPresupuestal.Text = drContrato.CodCuentaPresupuestal;
                        txtCuentaPresupuestal.Text = oContratoBD.ObtenerCuentaPresupuestal(drContrato.CodCuentaPresupuestal);

                        // The insurer is optional, so its description is only looked up when a
                        // code is stored.
                        if (!drContrato.IsCodEntidadAseguradoraNull())
                        {
                            txtCodigoEntidadAseguradora.Text = drContrato.CodEntidadAseguradora.ToString();
                            txtEntidadAseguradora.Text = oContratoBD.ObtenerEntidadAseguradora(drContrato.CodEntidadAseguradora);
                        }
                        if (!drContrato.IsNumPolizaNull()) txtNumPoliza.Text = drContrato.NumPoliza.ToString();
                        if (!drContrato.IsFechaAprobacionPolizaNull()) txtFechaAproPoliza.Text = drContrato.FechaAprobacionPoliza.ToShortDateString();
                        if (!drContrato.IsNumRegistroPresupuestalNull()) txtNumRegPresupuestal.Text = drContrato.NumRegistroPresupuestal.ToString();
                        if (!drContrato.IsFechaRegistroPresupuestalNull()) txtFechaRegPresupuestal.Text = drContrato.FechaRegistroPresupuestal.ToShortDateString();
                    }
                    else
                        throw new ApplicationException("No se puede editar. Registros leidos = " + dtContrato.Rows.Count.ToString());
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException carries the messages written for the user; both branches
                // hand the exception, with the module "PP" and the control name, to EventoCatch
                // and show its result.
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
        }

        /// <summary>
        /// The boxes are cleared first so they stay empty if the lookup fails. A CodEmpleado of 0
        /// or an empty Vinculacion string counts as not found. On success the employee controls are
        /// disabled so the contract stays bound to this vinculación.
        /// </summary>
        private void CargarEmpleado(decimal NumVinculacion)
        {
            txtCodEmpleado.Text = "";
            txtEmpleado.Text = "";
            try
            {
                using (VinculacionBD oVinculacionBD = new VinculacionBD(Motor))
                {
                    decimal CodEmpleado = oVinculacionBD.ObtenerCodEmpleado(NumVinculacion);
                    string Vinculacion = oVinculacionBD.ObtenerVinculacion(NumVinculacion);
                    if (CodEmpleado == 0)
                        throw new ApplicationException("El CodEmpleado con NumVinculacion " + NumVinculacion.ToString() + " NO existe");
                    if (Vinculacion == "")
                        throw new ApplicationException("La Vinculacion " + NumVinculacion.ToString() + " NO existe");

                    txtCodEmpleado.Text = CodEmpleado.ToString();
                    txtEmpleado.Text = Vinculacion;
                    txtCodEmpleado.Enabled = false;
                    btnCodEmpleado.Enabled = false;
                    txtEmpleado.Enabled = false;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
        }

        /// <summary>
        /// Optional values are held as object so each can carry either the typed text or
        /// DBNull.Value into Insertar or Actualizar.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            object oNull = System.DBNull.Value;
            object Observaciones, ObjetoContratoPpal;
            object FechaCDPCorrecta;
            object FechaAprobacionPoliza;
            object FechaRegistroPresupuestal, NumeroRegistroPresupuestal;
            object CodigoEntidadAseguradora;
            object dValorCuota;

            try
            {
                // Runs before any conversion, so the first broken rule stops the save before the
                // database is touched.
                ValidarFormulario();

                if (txtObservaciones.Text == "")
                    Observaciones = oNull;
                else
                    Observaciones = txtObservaciones.Text;

                if (txtObjetoContrato.Text == "")
                    ObjetoContratoPpal = oNull;
                else
                    ObjetoContratoPpal = txtObjetoContrato.Text;

                // Obligaciones is required only here, not in ValidarFormulario, so an empty value
                // is caught after the other checks have passed.
                if (txtObligacionesEspecificas.Text == "")
                    throw new ApplicationException("Las Obligaciones del Contrato NO son validas");

                // Tratamiento NumCDP y FechaCDP
                if (txtFechaCDP.Text != "")
                    FechaCDPCorrecta = Fecha.ParseFecha(txtFechaCDP.Text).ToShortDateString();
                else
                    FechaCDPCorrecta = System.DBNull.Value;

                if (txtFechaAproPoliza.Text != "")
                    FechaAprobacionPoliza = Fecha.ParseFecha(txtFechaAproPoliza.Text).ToShortDateString();
                else
                    FechaAprobacionPoliza = System.DBNull.Value;

                if (txtFechaRegPresupuestal.Text != "")
                    FechaRegistroPresupuestal = Fecha.ParseFecha(txtFechaRegPresupuestal.Text).ToShortDateString();
                else
                    FechaRegistroPresupuestal = System.DBNull.Value;

                // The registration number, insurer code and installment stay as the typed text;
                // only empty values become DBNull.
                if (txtNumRegPresupuestal.Text != "")
                    NumeroRegistroPresupuestal = txtNumRegPresupuestal.Text;
                else
                    NumeroRegistroPresupuestal = System.DBNull.Value;

                if (txtCodigoEntidadAseguradora.Text != "")
                    CodigoEntidadAseguradora = txtCodigoEntidadAseguradora.Text;
                else
                    CodigoEntidadAseguradora = System.DBNull.Value;
                if (txtValorCuota.Text != "")
                    dValorCuota = txtValorCuota.Text;
                else
                    dValorCuota = System.DBNull.Value;

                // Instancia y cargada de la datatable del filtro
                using (ContratoBD oContratoBD = new ContratoBD(Motor))
                {
                    if (sModo == "I")
                    {
                        // NumVinculacion is read again from the request. NumCDP and the contract
                        // value are parsed directly because they already passed Validar.EsNumero.
                        // txtNumPoliza.Text is passed even when empty. Insertar takes dValorCuota
                        // as its last argument.
                        oContratoBD.Insertar(decimal.Parse(Request["NumVinculacion"]), decimal.Parse(ddlTipoContrato.SelectedValue), txtNumContrato.Text, decimal.Parse(txtNumCDP.Text), FechaCDPCorrecta, decimal.Parse(txtValorContrato.Text), ddlUnidadPresupuestal.SelectedValue.ToString(), ddlFuentePresupuestal.SelectedValue.ToString(), txtCodigoCuentaPresupuestal.Text, Observaciones, ObjetoContratoPpal, txtObligacionesEspecificas.Text, ddlRegimen.SelectedValue, NumeroRegistroPresupuestal, FechaRegistroPresupuestal, FechaAprobacionPoliza, txtNumPoliza.Text, CodigoEntidadAseguradora, dValorCuota);
                        // After a successful insert the user returns to the vinculación filter
                        // page through the base redirect.
                        base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionFltUC", null, "S", null, null);
                    }
                    if (sModo == "U")
                    {
                        // Actualizar takes dValorCuota as its seventh argument, unlike Insertar,
                        // so keep the argument order when changing either call.
                        oContratoBD.Actualizar(decimal.Parse(Request["NumVinculacion"]), decimal.Parse(ddlTipoContrato.SelectedValue), txtNumContrato.Text, decimal.Parse(txtNumCDP.Text), FechaCDPCorrecta, decimal.Parse(txtValorContrato.Text), dValorCuota, ddlUnidadPresupuestal.SelectedValue.ToString(), ddlFuentePresupuestal.SelectedValue.ToString(), txtCodigoCuentaPresupuestal.Text, Observaciones, ObjetoContratoPpal, txtObligacionesEspecificas.Text, ddlRegimen.SelectedValue, NumeroRegistroPresupuestal, FechaRegistroPresupuestal, FechaAprobacionPoliza, txtNumPoliza.Text, CodigoEntidadAseguradora);
                        base.RedireccionDesdeCRUD("Default.aspx?IdMenu=PPVI&IdControl=PP/VinculacionFltUC", null, "S", null, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
        }

        /// <summary>
        /// Throws an ApplicationException at the first broken rule. The contract ceiling comes from
        /// configuration key 1136, and "99999999" is used when that key yields no value.
        /// </summary>
        private void ValidarFormulario()
        {
            decimal dValorMaximoContrato = decimal.Parse(Motor.LeerConfiguracion(1136, "99999999"));

            if (ddlTipoContrato.SelectedValue == "")
                throw new ApplicationException("Debe seleccionar un tipo de contrato");
            if (txtNumContrato.Text == "")
                throw new ApplicationException("El Numero de Contrato NO es valido");
            if (txtNumCDP.Text == "" || !Validar.EsNumero(txtNumCDP.Text))
                throw new ApplicationException("El Numero CDP NO es valido");
            if (txtFechaCDP.Text == "" || !Validar.EsFecha(txtFechaCDP.Text))
                throw new ApplicationException("La Fecha CDP NO es valida");
            if (txtCodigoCuentaPresupuestal.Text == "")
                throw new ApplicationException("El Codigo de la Cuenta Presupuestal NO es valido");

            // With the default ceiling, 100000000 is rejected and 99999999 passes. The installment
            // check sits in the same else-if chain, so it only runs when the contract value is
            // valid and within the ceiling; for example, an installment of 1200000 on a contract
            // of 1000000 is rejected.
            if (txtValorContrato.Text == "" || !Validar.EsNumero(txtValorContrato.Text))
                throw new ApplicationException("El Valor del Contrato NO es valido");
            else if (decimal.Parse(txtValorContrato.Text) > dValorMaximoContrato)
            {
                throw new ApplicationException("El Valor del Contrato supera el tope permitido");
            }
            else if (txtValorCuota.Text != "" && Validar.EsNumero(txtValorCuota.Text))
            {
                if (decimal.Parse(txtValorCuota.Text) > decimal.Parse(txtValorContrato.Text))
                    throw new ApplicationException("El Valor de la Cuota supera el Valor del Contrato");
            }

            // The optional checks form one else-if chain, so only the first failure is reported,
            // and the length limits are checked only when every optional number and date is well
            // formed; for example, 256 characters of observations are rejected.
            if (txtFechaRegPresupuestal.Text != "" && !Validar.EsFecha(txtFechaRegPresupuestal.Text))
                throw new ApplicationException("La Fecha de registro presupuestal NO es valida");
            else if (txtNumRegPresupuestal.Text != "" && !Validar.EsNumero(txtNumRegPresupuestal.Text))
                throw new ApplicationException("El Numero de registro presupuestal NO es valido");
            else if (txtNumPoliza.Text != "" && !Validar.EsNumero(txtNumPoliza.Text))
                throw new ApplicationException("El Numero de Poliza NO es valido");
            else if (txtFechaAproPoliza.Text != "" && !Validar.EsFecha(txtFechaAproPoliza.Text))
                throw new ApplicationException("La fecha de Poliza NO es valida");
            else if (txtObservaciones.Text.Length > 255)
            {
                throw new ApplicationException("El Campo Observaciones supera el tope de caracteres permitido");
            }
            else if (txtObjetoContrato.Text.Length > 1000)
            {
                throw new ApplicationException("El Campo Objeto Contrato supera el tope de caracteres permitido");
            }
            else if (txtObligacionesEspecificas.Text.Length > 3000)
            {
                throw new ApplicationException("El Campo Obligaciones Especificas supera el tope de caracteres permitido");
            }
        }
        /// <summary>
        /// Stores in session a Navegar that points to the occasional-novelty page, then redirects
        /// to the periodic-novelty page; both URLs carry Origen "11", the contract number as
        /// DetOrigen, and the vinculación.
        /// </summary>
        private void btnNuevaNovPeriodica_Click(object sender, EventArgs e)
        {
            string Vinculacion = Request["NumVinculacion"];
            string Contrato = txtNumContrato.Text;
            // The values are concatenated into the URL as typed, with no encoding.
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar, "Default.aspx?IdMenu=CLNVOC&IdControl=CL/NovOcasionalUC&Modo=I&Origen=" + 11m.ToString() + "&DetOrigen=" + Contrato + "&NumVinculacion=" + Vinculacion);
            Response.Redirect("Default.aspx?IdMenu=CLNVPR&IdControl=CL/NovPeriodicaUC&Modo=I&Origen=" + 11m.ToString() + "&DetOrigen=" + Contrato + "&NumVinculacion=" + Vinculacion);
        }

        /// <summary>
        /// A non-empty unit code fills its description; an empty code clears both boxes.
        /// </summary>
        private void txtCodigoUnidadPresupuestal_TextChanged(object sender, EventArgs e)
        {
            string Msg = "";
            using (ContratoBD oContratoBD = new ContratoBD(Motor))
            {
                if (txtCodigoUnidadPresupuestal.Text != "")
                    txtUnidadPresupuestal.Text = oContratoBD.ObtenerUnidadPresupuestal(txtCodigoUnidadPresupuestal.Text);
                else
                {
                    Msg = "La Unidad Presupuestal Digitada no Existe";
                    txtCodigoUnidadPresupuestal.Text = "";
                    txtUnidadPresupuestal.Text = "";
                }
            }

            if (Msg != "")
            {
            }
        }

        /// <summary>
        /// Binds the payment requirement checklist from RequisitoPagoLsSel, in the same way
        /// Page_Load binds the dropdowns.
        /// </summary>
        public void CargarRequisitosPago()
        {
            RequisitoPagoLsSel requisitoPagoLsSel = new RequisitoPagoLsSel(Motor);
            requisitoPagoLsSel.CargarDatos();
            chkRequisitosPago.DataSource = requisitoPagoLsSel.DataSource;
            chkRequisitosPago.DataTextField = requisitoPagoLsSel.DataTextField;
            chkRequisitosPago.DataValueField = requisitoPagoLsSel.DataValueField;
            chkRequisitosPago.DataBind();
        }
        /// <summary>
        /// A non-empty code fills the insurer description; an empty one clears both boxes and
        /// reports "La Entidad Aseguradora NO Existe" through lblMensaje.
        /// </summary>
        protected void txtCodigoEntidadAseguradora_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (ContratoBD oContratoBD = new ContratoBD(Motor))
                {
                    if (txtCodigoEntidadAseguradora.Text != "")
                        txtEntidadAseguradora.Text = oContratoBD.ObtenerEntidadAseguradora(txtCodigoEntidadAseguradora.Text);
                    else
                    {
                        txtCodigoEntidadAseguradora.Text = "";
                        txtEntidadAseguradora.Text = "";
                        throw new ApplicationException("La Entidad Aseguradora NO Existe");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
        }

        /// <summary>
        /// Same pattern as the insurer lookup, for the budget account code and its description.
        /// </summary>
        protected void txtCodigoCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (ContratoBD oContratoBD = new ContratoBD(Motor))
                {
                    if (txtCodigoCuentaPresupuestal.Text != "")
                        txtCuentaPresupuestal.Text = oContratoBD.ObtenerCuentaPresupuestal(txtCodigoCuentaPresupuestal.Text);
                    else
                    {
                        txtCodigoCuentaPresupuestal.Text = "";
                        txtCuentaPresupuestal.Text = "";
                        throw new ApplicationException("La Cuenta Presupuestal NO Existe");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ContratoUC");
            }
        }

        #region IUserControl Members

        /// <summary>
        /// When VerificarContratoVinculacion returns more than zero for this vinculación, the third
        /// flag passed to ConfigurarBotones is false, and otherwise it is true; the other three
        /// flags are fixed.
        /// </summary>
        public override void Configuracion()
        {
            bool Adiciones;
            using (ContratoBD contratoBD = new ContratoBD(Motor))
            {
                if (contratoBD.VerificarContratoVinculacion(decimal.Parse(Request["NumVinculacion"].ToString())) > 0)
                    Adiciones = true;
                else
                    Adiciones = false;
                ConfigurarBotones(false, true, !Adiciones, true);
            }
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
