/*
 * Code-behind for an ASP.NET user control that captures, edits and deletes periodic payroll
 * novelties for an employee's vinculación. Page_Load reads the mode ("I" insert, "U" update) and
 * the origin from the request and fills the form, through CargarDatos when updating. On each
 * postback, the TextChanged handlers look up employee, concept, third party and court data and set
 * what the user can see and edit. btnAceptar_Click runs form checks, then database checks
 * (employee, schedule, loan quota), then calls NovPeriodicaPrc to insert or update and redirects.
 * Motor and Util are created in the Init handler and every other method depends on them, so Init
 * must run before Load.
 */
namespace EvbeLio.CL.Web
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using EvbeLio.CL.BD;
    using EvbeLio.CL.Proceso;
    using EvbeLio.PP.BD;
    using ActoAdministrativoLsSel = EvbeLio.CL.BD.ActoAdministrativoLsSel; // CL and PP (043) both have one
    using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
    using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

    public class NovPeriodicaUC : IUserControl
    {
        /// <summary>
        /// Liquidation date computed by txtFechaIni_TextChanged; it starts at MinValue on each
        /// request and stays there unless configuration 9118 is "S". The value that survives to the
        /// save is the one kept in ViewState, not this field.
        /// </summary>
        private DateTime dtFechaliq = DateTime.MinValue;
        /// <summary>
        /// Format used to write the liquidation date into ViewState; btnAceptar_Click later parses
        /// that text back with Fecha.ParseFecha.
        /// </summary>
        string sFormato = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
        #region Controles
        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtConcepto;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtValor;
        protected TextBox txtValorTotal;
        protected TextBox txtValorAcumulado;
        protected TextBox txtCuotas;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected Label lblMensajes;
        protected TextBox txtFechaCreacion;
        protected Label lblUnidad;
        protected TextBox txtOrigen;
        protected TextBox txtDetOrigen;
        protected TextBox txtFecIni;
        protected CheckBox chkNoConfirmado;
        protected TextBox txtEstado;
        protected TextBox txtSecuenciaNovPeriodica;
        protected Button btnAceptar;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        protected TextBox txtObs;
        protected TextBox txtFechaRadicacion;
        protected Label lblObservaciones;
        protected CheckBox chkIntervenido;
        protected Panel pnlTerceroIntervencion;
        protected Panel pnlIntervencion;
        protected TextBox txtTerceroIntervencion;
        protected Button btnTerceroIntervencion;
        protected TextBox txtTerceroIntervencion2;
        protected Label lblCodigoProceso;
        protected TextBox txtCodigoProceso;
        protected HiddenField txtValorNovedadtmp;
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdCodConcepto;
        protected HiddenField hdSecuenciaNovPeriodica;
        protected HiddenField hdEstado;
        protected HiddenField hdCodConceptoInsolvencia;
        protected HiddenField hdEsEsquemaPensionado;
        protected HiddenField hdCodActoAdminJuzgado;
        protected HiddenField hdCodActoNumRadTerminacion;
        protected TextBox txtCodJuzgado;
        protected Button btnJuzgado;
        protected TextBox txtJuzgado;
        protected TextBox txtNumeroRadicadoTerminacion;
        #endregion
        #region Declaración Variables
        /// <summary>
        /// Mode from the request parameter "Modo"; "I" inserts and "U" updates in btnAceptar_Click,
        /// and any other value saves nothing.
        /// </summary>
        string sModo;
        /// <summary>
        /// Stored observations text; Page_Load clears it on every request and only CargarDatos
        /// fills it, which ValidarObservaciones then compares against.
        /// </summary>
        string sObservaciones;
        /// <summary>
        /// Shared UtilHGBD built in the Init handler on the same Motor; used for the
        /// mandatory-observations check.
        /// </summary>
        UtilHGBD Util;
        /// <summary>
        /// Database engine built from the session "Certificado" in the Init handler; every lookup,
        /// configuration read and save goes through it.
        /// </summary>
        EVROLIN.HG.BD.Motor Motor;
        #endregion
        #region Utilidades
        /// <summary>
        /// True only when the observations are non-empty and differ from sObservaciones. For
        /// example, with sObservaciones "A", the input "A" returns false and "A." returns true.
        /// </summary>
        public Boolean ValidarObservaciones(String Observaciones)
        {
            return Observaciones != "" && Observaciones != sObservaciones;
        }
        #endregion
        #region Esquema
        /// <summary>
        /// Result of validarLiquidacion in Eliminar; any non-zero value blocks the delete.
        /// </summary>
        int validar = 0;
        #endregion
        #region Normales
        /// <summary>
        /// Runs on every request after the Init handler, so Motor is already available. Postbacks
        /// are checked for an anti-forgery token first; on failure the message is set and the
        /// exception is rethrown, which stops the rest of the load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (this.IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Clears the message and the stored observations on every request, so both have to be
            // refilled in the same request if they are needed.
            lblMensajes.Text = "";
            sObservaciones = "";
            sModo = Page.Request.Params["Modo"];
            // The search scripts must be registered before the buttons below are wired, because
            // their onclick attributes call into them.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());// Registra el Script Buscar
            // Agrega atributos a los botones de buscar
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
            //Agrega evento para mostrar buscar concepto que estén disponibles para capturar novedad ocasional  
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
            // Each search button gets a client onclick that writes the chosen code and description
            // into the named textboxes; this is repeated on every request because attributes are
            // rebuilt per request.
            btnTerceroIntervencion.Attributes.Add("onclick", BuscarCLJs.BuscarTercerosIl("", txtTerceroIntervencion.ClientID, txtTerceroIntervencion2.ClientID));

            // Runs on every request, before the first-load block, so the pension-scheme hidden
            // fields hold the current configuration when btnAceptar_Click reads them.
            CargarControlesEsquemaPensionados(this.IsPostBack);

            // First-load only: fill lists, read request parameters, and load the record in update
            // mode.
            if (!this.IsPostBack)
            {
                // AgregarItemNinguno adds a "none" entry, so btnAceptar_Click can map an empty
                // selected value to DBNull.
                ActoAdministrativoLsSel loMc = new ActoAdministrativoLsSel(Motor, false);
                loMc.AgregarItemNinguno = true;
                loMc.CargarDatos();
                ddlCodActoAdministrativo.DataSource = loMc.DataSource;
                ddlCodActoAdministrativo.DataTextField = loMc.DataTextField;
                ddlCodActoAdministrativo.DataValueField = loMc.DataValueField;
                ddlCodActoAdministrativo.DataBind();
                //Capturar Origen para no permitir editar
                txtOrigen.Text = (this.Page.Request.Params["Origen"] == null ? "1" : this.Page.Request.Params["Origen"]).ToString();
                //Capturar DetOrigen para no permitir editar
                txtDetOrigen.Text = (this.Page.Request.Params["DetOrigen"] == null ? "0" : this.Page.Request.Params["DetOrigen"]).ToString();

                // Origin 2 in insert mode locks the not-confirmed checkbox, because the state is
                // then taken from the "Estado" request parameter when saving.
                if (decimal.Parse(txtOrigen.Text) == 2 && sModo == "I")
                    chkNoConfirmado.Enabled = false;

                // Same condition: the start date comes from Session["FechaEmbargo"], which must be
                // set, or ToString throws.
                if (decimal.Parse(txtOrigen.Text) == 2 && sModo == "I")
                    txtFechaIni.Text = Session["FechaEmbargo"].ToString();
                // Cargar de acuerdo si se llamó por parametros
                if (sModo == "I")
                {
                    // Insert from another origin arrives with a fixed vinculación: the employee
                    // code is derived from it, the list is loaded, and the employee controls are
                    // locked.
                    if (decimal.Parse(txtOrigen.Text) != 1)
                    {
                        // Must be present and numeric; decimal.Parse throws on null or on text.
                        string sNumVinculacion = this.Page.Request.Params["NumVinculacion"];
                        using (UtilHGBD vUtil = new UtilHGBD(Motor))
                        {
                            txtCodEmpleado.Text = vUtil.CodEmpleado(decimal.Parse(sNumVinculacion));
                        }
                        // CargarVinculaciones also selects the request's NumVinculacion in the
                        // list and may set the situation warning on btnAceptar. It is not wrapped
                        // in a try here, so "El empleado no existe" propagates out of Page_Load.
                        CargarVinculaciones();
                        txtCodEmpleado.ReadOnly = true;
                        ddlVinculacion.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                    }
                }
                // Update mode needs NumVinculacion, CodConcepto and SECUENCIANOVPERIODICA in the
                // request; they are copied to hidden fields so that Eliminar can use them on later
                // postbacks.
                if (sModo == "U")
                {
                    hdNumVinculacion.Value = this.Page.Request.Params["NumVinculacion"].ToString();
                    hdCodConcepto.Value = this.Page.Request.Params["CodConcepto"];
                    hdSecuenciaNovPeriodica.Value = this.Page.Request.Params["SECUENCIANOVPERIODICA"];
                    hdEstado.Value = this.Page.Request.Params["ESTADO"];
                    CargarDatos(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value, decimal.Parse(hdSecuenciaNovPeriodica.Value));
                }
                // Marks the observations label with the required style when configuration makes
                // CLObsNovedadPer mandatory; the actual enforcement is in btnAceptar_Click and
                // ValidarTamaniosCampos.
                if (Util.EsObligatorio("CLObsNovedadPer"))
                    lblObservaciones.CssClass = "FormaEtiqueta";

            }//Fin if IsPostBack
            // Only the value "N" (the default) hides the intervention controls; CargarDatos and
            // btnAceptar_Click load and save intervention data only when the value is "S".
            if (Motor.LeerConfiguracion(6079, "N") == "N")
            {
                pnlTerceroIntervencion.Visible = false;
                pnlIntervencion.Visible = false;
                chkIntervenido.Visible = false;
                txtTerceroIntervencion.Visible = false;
                txtTerceroIntervencion2.Visible = false;
                btnTerceroIntervencion.Visible = false;
                btnTerceroIntervencion.Enabled = false;
            }

        }
        /// <summary>
        /// Fires from base.OnInit, before Page_Load. It builds Motor from the session certificate
        /// and the shared Util from that Motor.
        /// </summary>
        private void NovPeriodicaUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            Util = new UtilHGBD(Motor);
        }
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit: the Init handler is attached there, and
        /// base.OnInit is what raises Init.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // Raises Init, which creates Motor; every handler after this point relies on it.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlVinculacion.TextChanged += new System.EventHandler(this.ddlVinculacion_TextChanged);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.txtFechaIni.TextChanged += new System.EventHandler(this.txtFechaIni_TextChanged);
            this.txtCuotas.TextChanged += new System.EventHandler(this.txtCuotas_TextChanged);
            this.chkNoConfirmado.CheckedChanged += new System.EventHandler(this.chkNoConfirmado_CheckedChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovPeriodicaUC_Init);
            this.txtTerceroIntervencion.TextChanged += new System.EventHandler(this.txtTerceroIntervencion_TextChanged);
            this.chkIntervenido.CheckedChanged += new System.EventHandler(this.chkIntervenido_CheckedChanged);
            this.txtCodJuzgado.TextChanged += new System.EventHandler(this.txtCodJuzgado_TextChanged);

        }
        #endregion
        /// <summary>
        /// Función que recupera la información del empleado
        /// </summary>
        public void ddlVinculacion_TextChanged(object sender, EventArgs e)
        {
            // Reads the selected vinculación's current labour situation and compares it with the
            // comma list in configuration 6009 (default "0"). For example, with "3, 7" and
            // situation 7, btnAceptar gets a confirm alert that names the situation. Any exception
            // is swallowed, so the button's script stays as it was.
            try
            {
                using (VinculacionDetBD loVd = new VinculacionDetBD(Motor))
                {
                    // Two lookups: first the current detail of the vinculación, then the situation
                    // code for that vinculación and detail.
                    object liSitLab = loVd.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue), Convert.ToDecimal(loVd.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                    string[] arr1 = Motor.LeerConfiguracion(6009, "0").Split(',');
                    for (int i = 0; i < arr1.Length; i++)
                    {
                        if (Convert.ToDecimal(liSitLab) == Convert.ToDecimal(arr1[i].Trim()))
                        {
                            btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es " + loVd.DescripcionSituacionLaboral((decimal)liSitLab) + ". ¿Desea ingresar la informacion?', 'warning');";
                            // Setting i to the length ends the loop on the first match, so a later
                            // non-matching entry cannot clear the alert; with no match the last
                            // pass leaves the script empty.
                            i = arr1.Length;
                        }
                        else
                        {
                            btnAceptar.OnClientClick = "";
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// When the start date changes, asks NovPeriodicaPrc for a liquidation date, but only if
        /// configuration 9118 is "S". If that date is set, btnAceptar warns with it and stores it
        /// in ViewState; otherwise the ViewState entry and the warning are cleared.
        /// </summary>
        public void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty date leaves the ViewState entry and the button script as they were.
                if (string.IsNullOrWhiteSpace(txtFechaIni.Text))
                    return;
                if (Motor.LeerConfiguracion(9118, "N").Trim().ToUpper() == "S")
                {
                    using (NovPeriodicaPrc NovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                    {
                        // Needs a numeric selected vinculación and a parseable date; a failure
                        // goes to the generic catch and shows the message from EventoCatch.
                        dtFechaliq = NovPeriodicaPrc.FeclaLiquidacion(Convert.ToDecimal(ddlVinculacion.SelectedValue), Convert.ToDateTime(txtFechaIni.Text));
                    }
                }
                if (dtFechaliq != DateTime.MinValue)
                {
                    btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Advertencia', 'La fecha liquidación será " + dtFechaliq.ToShortDateString() + "', 'warning');";
                    // Stored in sFormato text; btnAceptar_Click copies it into txtFechaIni before
                    // saving, so the saved start date becomes this liquidation date.
                    ViewState["dtFechaLiq"] = dtFechaliq.ToString(sFormato);
                }
                else
                {
                    ViewState["dtFechaLiq"] = null;
                    btnAceptar.OnClientClick = "";
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovOcasionalUC");
            }
        }
        /// <summary>
        /// Fills the form from the stored novelty identified by vinculación, concept and sequence,
        /// and locks the key fields (employee, vinculación, concept, start date). Any exception,
        /// including the intervention checks, is caught at the end and shown in lblMensajes, and
        /// the steps after the throw point are skipped.
        /// </summary>
        public void CargarDatos(decimal NumVinculacion, string CodConcepto, decimal CodSecuencia)
        {
            string cScript = "";
            try
            {
                NovPeriodicaDs.NovPeriodica_TCLDataTable dtNovPeriodica;
                using (NovPeriodicaPrc NovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                {
                    dtNovPeriodica = NovPeriodicaPrc.Seleccionar(NumVinculacion, CodConcepto, CodSecuencia);
                }
                // Assumes the lookup found a row; an empty table throws here and only the error
                // message is shown.
                NovPeriodicaDs.NovPeriodica_TCLRow drDato = (NovPeriodicaDs.NovPeriodica_TCLRow)dtNovPeriodica.Rows[0];
                using (UtilHGBD vUtil = new UtilHGBD(Motor))
                {
                    txtCodEmpleado.Text = vUtil.CodEmpleado(NumVinculacion);
                }
                // CargarVinculaciones binds the list and may set the situation warning; the
                // explicit selection after it makes sure the stored vinculación is selected.
                CargarVinculaciones();
                ddlVinculacion.SelectedValue = NumVinculacion.ToString();
                txtCodEmpleado.ReadOnly = true;
                ddlVinculacion.Enabled = false;
                btnCodEmpleado.Enabled = false;
                txtCodConcepto.Text = drDato.CodConcepto;
                using (NovPeriodicaBD NovPeriodicaBD = new NovPeriodicaBD(Motor))
                {
                    txtConcepto.Text = NovPeriodicaBD.ValidaConceptoNovPeriodica(txtCodConcepto.Text);
                }
                txtCodConcepto.ReadOnly = true;
                btnCodConcepto.Enabled = false;
                txtFechaIni.Text = drDato.FechaIni.ToShortDateString();
                txtFechaIni.ReadOnly = true;
                // txtFecIni keeps a copy of the loaded start date next to the read-only
                // txtFechaIni.
                txtFecIni.Text = drDato.FechaIni.ToShortDateString();
                if (!drDato.IsFechaFinNull())
                    txtFechaFin.Text = drDato.FechaFin.ToShortDateString();
                txtValor.Text = drDato.Valor.ToString();
                // The original value is kept in the hidden field so that, in update mode,
                // btnAceptar_Click re-runs the loan quota check only when the value has changed.
                txtValorNovedadtmp.Value = txtValor.Text;
                txtEstado.Text = drDato.Estado;
                // State "N" checks the not-confirmed box, "H" blocks saving with a message, and
                // "R" unchecks and locks the box; other states leave the box as rendered.
                if (drDato.Estado == "N")
                {
                    chkNoConfirmado.Checked = true;
                }
                if (drDato.Estado == "H")
                {
                    lblMensajes.Text = "No se puede Editar la novedad. Novedad con Estado Historico";
                    btnAceptar.Enabled = false;
                }
                if (drDato.Estado == "R")
                {
                    chkNoConfirmado.Checked = false;
                    chkNoConfirmado.Enabled = false;
                }
                if (!drDato.IsFechaCreacionNull())
                    txtFechaCreacion.Text = drDato.FechaCreacion.ToShortDateString();
                if (!drDato.IsValorTotalNull())
                    txtValorTotal.Text = drDato.ValorTotal.ToString();
                if (!drDato.IsValorAcumuladoNull())
                    txtValorAcumulado.Text = drDato.ValorAcumulado.ToString();
                // FindByValue returns null when the code is not in the list, IndexOf then gives
                // -1, and the selection is cleared instead of an exception being thrown.
                if (!drDato.IsCodActoAdministrativoNull())
                    this.ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(drDato.CodActoAdministrativo.ToString()));
                if (!drDato.IsActoAdministrativoFechaNull())
                    txtActoAdministrativoFecha.Text = drDato.ActoAdministrativoFecha.ToShortDateString();
                if (!drDato.IsActoAdministrativoNumeroNull())
                    txtActoAdministrativoNumero.Text = drDato.ActoAdministrativoNumero;
                if (!drDato.IsObsNull())
                {
                    txtObs.Text = drDato.Obs.ToString();
                    sObservaciones = drDato.Obs.ToString();
                }

                // Instalments are derived as total divided by value, rounded by Convert.ToInt64.
                // For example, total 1000 and value 300 give 3.33, shown as 3; a value of zero or
                // less shows "0".
                if (!drDato.IsValorTotalNull())
                {
                    if (drDato.Valor > 0)
                        txtCuotas.Text = Convert.ToInt64(drDato.ValorTotal / drDato.Valor).ToString();
                    else
                        txtCuotas.Text = "0";
                }
                txtOrigen.Text = drDato.Origen.ToString();
                txtDetOrigen.Text = drDato.DetOrigen.ToString();

                using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                {
                    lblUnidad.Text = vClases.CargaUnidades(drDato.CodConcepto);
                }
                txtSecuenciaNovPeriodica.Text = drDato.SecuenciaNovPeriodica.ToString();
                using (UtilCLBD vUtil = new UtilCLBD(Motor))
                {
                    // A vinculación that is no longer active disables saving, but the record is
                    // still displayed.
                    if (!vUtil.VinculacionActiva(decimal.Parse(ddlVinculacion.SelectedValue)))
                        btnAceptar.Enabled = false;
                }
                // Novelties from an origin other than 1 show a client alert unless the request
                // carries a non-zero DetOrigen.
                if (decimal.Parse(txtOrigen.Text) != 1 && decimal.Parse(this.Page.Request.Params["DetOrigen"] ?? "0") == 0)
                {
                    cScript = "<script> alert('Esta novedad se originó desde otro módulo, no se recomienda editarla por esta opción.'); </script>";
                    this.Page.RegisterStartupScript("Ventana", cScript);
                }

                // Intervention data is loaded only when configuration 6079 is "S". In both
                // branches below, a missing third-party code or process code throws, which ends
                // the load before the pension-scheme fields are filled.
                if (Motor.LeerConfiguracion(6079, "N") == "S")
                {
                    using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                    {
                        if (!drDato.IsIntervenidoNull())
                        {
                            if (drDato.Intervenido == "S")
                            {
                                chkIntervenido.Checked = true;
                                using (NovPeriodicaPrc prc = new NovPeriodicaPrc(Motor))
                                {
                                    // If the concept itself is marked as intervened, the third
                                    // party and process code are shown read-only; otherwise,
                                    // further down, the same data is shown editable.
                                    if (prc.EsIntervenido(CodConcepto).Equals("S"))
                                    {
                                        chkIntervenido.Checked = true;
                                        chkIntervenido.Enabled = false;
                                        txtTerceroIntervencion.ReadOnly = true;
                                        btnTerceroIntervencion.Enabled = false;
                                        btnTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion2.ReadOnly = true;
                                        pnlTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion2.Visible = true;
                                        txtCodigoProceso.Visible = true;
                                        txtCodigoProceso.Enabled = false;
                                        lblCodigoProceso.Visible = true;
                                        if (!drDato.IsCodTerceroIntervencionNull())
                                        {
                                            txtTerceroIntervencion.Text = drDato.CodTerceroIntervencion.ToString();
                                            // ValidaTercero returns the third party's name, and an
                                            // empty result is treated as "does not exist".
                                            String vNombreTercero = vClases.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                            if (vNombreTercero == "")
                                                throw new ApplicationException("El Tercero no existe");
                                            txtTerceroIntervencion2.Text = vNombreTercero;
                                        }
                                        else
                                            throw new ApplicationException("Error al cargar el Tercero Intervencion");
                                        if (!drDato.IsCodigoProcesoNull())
                                        {
                                            txtCodigoProceso.Text = drDato.CodigoProceso;
                                        }
                                        else
                                            throw new ApplicationException("Error al cargar el codigo proceso.");
                                    }
                                    else
                                    {
                                        if (!drDato.IsCodTerceroIntervencionNull())
                                        {
                                            txtTerceroIntervencion.Text = drDato.CodTerceroIntervencion.ToString();
                                            String vNombreTercero = vClases.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                            if (vNombreTercero == "")
                                                throw new ApplicationException("El Tercero no existe");
                                            txtTerceroIntervencion2.Text = vNombreTercero;
                                        }
                                        else
                                            throw new ApplicationException("Error al cargar el Tercero Intervencion");
                                        if (!drDato.IsCodigoProcesoNull())
                                        {
                                            txtCodigoProceso.Text = drDato.CodigoProceso;
                                        }
                                        else
                                            throw new ApplicationException("Error al cargar el codigo proceso.");

                                        chkIntervenido.Checked = true;
                                        chkIntervenido.Enabled = true;
                                        txtTerceroIntervencion.ReadOnly = false;
                                        btnTerceroIntervencion.Enabled = true;
                                        btnTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion2.ReadOnly = true;
                                        pnlTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion.Visible = true;
                                        txtTerceroIntervencion2.Visible = true;
                                        txtCodigoProceso.Visible = true;
                                        txtCodigoProceso.Enabled = true;
                                        lblCodigoProceso.Visible = true;

                                    }
                                }
                            }
                            else
                            {
                                // Intervenido present but not "S": the third-party fields are
                                // cleared.
                                txtTerceroIntervencion.Text = "";
                                txtTerceroIntervencion2.Text = "";
                            }
                        }
                    }
                }
                // Reached only when nothing above threw.
                CargarDatosEsquemaPensionados(drDato);

            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
            }
        }
        #endregion

        /// <summary>
        /// Saves the form. A chain of format checks produces a single message; only if that message
        /// stays empty does the method go on to database checks, intervention data, state,
        /// schedule, loan quota, and finally insert or update with a redirect. Errors from any of
        /// those later steps are shown through EventoCatch instead of propagating.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            String cMensajes = "";
            object pFechaFin, pValorTotal, pValorAcumulado, pCodActoAdministrativo, pActoAdministrativoFecha,
                    pActoAdministrativoNumero, pObs, hlIntervenido, vCodTerceroIntervencion, txtCodigoprocesoint;
            string cEstado;
            // Created outside the try so the finally block can dispose it on every path, including
            // the early return in update mode.
            NovPeriodicaPrc vNpPrc = new NovPeriodicaPrc(Motor);
            try
            {
                // In the else-if chain only the first failing check sets the message; the
                // independent checks after the chain can overwrite it.
                if (!(Validar.EsNumero(txtCodEmpleado.Text)
                    && ddlVinculacion.SelectedItem != null))
                {
                    cMensajes = "El codigo del empleado no es valido";
                }
                else if (txtCodConcepto.Text == "" | txtConcepto.Text == "")
                {
                    cMensajes = "El Código del Concepto no es valido";
                }
                else if (!Validar.EsFecha(txtFechaIni.Text))
                {
                    cMensajes = "La Fecha Inicial no es valida";
                }
                else if (!Validar.EsFechaBlanco(txtFechaFin.Text))
                {
                    cMensajes = "La Fecha Final no es valida";
                }
                else if (!Validar.EsNumero(txtValor.Text))
                {
                    cMensajes = "El Valor no es valido";
                }
                else if (!Validar.EsNumeroBlanco(txtValorTotal.Text))
                {
                    cMensajes = "El Valor Total no es valido";
                }
                else if (!Validar.EsNumeroBlanco(txtValorAcumulado.Text))
                {
                    cMensajes = "El Valor Acumulado no es valido";
                }
                else if (!Validar.EsFechaBlanco(txtActoAdministrativoFecha.Text))
                {
                    cMensajes = "La Fecha del Acto Administrativo no es valida";
                }

                // Independent of the chain: a required but empty observation replaces any earlier
                // message.
                if (Util.EsObligatorio("CLObsNovedadPer") == true)
                {
                    if (txtObs.Text == "" || txtObs.Text == null)
                        cMensajes = "El campo Observaciones no debe estar vacio.";
                }

                // A non-numeric vinculación value overrides every message set before it.
                if (!Validar.EsNumeroBlanco(ddlVinculacion.SelectedValue))
                {
                    cMensajes = "El codigo del empleado no es valido";
                }

                // A third party is required only when the intervened box is checked and the
                // concept has no configured third party, that is, when
                // ValidarConceptoTerceroIntervencion returns "".
                if (chkIntervenido.Checked == true && vNpPrc.ValidarConceptoTerceroIntervencion(txtCodConcepto.Text) == "")
                {
                    if (txtTerceroIntervencion.Text == "")
                        cMensajes = "El campo tercero no es valido";
                }
                // From here on, every empty optional input is passed as DBNull.Value, and every
                // filled one is parsed to its database type.
                if (cMensajes == "")
                {
                    if (txtFechaFin.Text != "")
                        pFechaFin = Fecha.ParseFecha(txtFechaFin.Text);
                    else
                        pFechaFin = DBNull.Value;
                    if (txtValorTotal.Text != "")
                        pValorTotal = decimal.Parse(txtValorTotal.Text);
                    else
                        pValorTotal = DBNull.Value;
                    if (txtValorAcumulado.Text != "")
                        pValorAcumulado = decimal.Parse(txtValorAcumulado.Text);
                    else
                        pValorAcumulado = DBNull.Value;
                    // The "none" item added in Page_Load maps to DBNull here.
                    if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                        pCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    else
                        pCodActoAdministrativo = DBNull.Value;
                    if (txtActoAdministrativoFecha.Text != "")
                        pActoAdministrativoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                    else
                        pActoAdministrativoFecha = DBNull.Value;
                    if (txtActoAdministrativoNumero.Text != "")
                        pActoAdministrativoNumero = txtActoAdministrativoNumero.Text;
                    else
                        pActoAdministrativoNumero = DBNull.Value;
                    if (txtObs.Text != "")
                        pObs = txtObs.Text;
                    else
                        pObs = DBNull.Value;

                    try
                    {
                        //para fecha de liquidación si es necesario
                        if (ViewState["dtFechaLiq"] != null)
                        {
                            txtFechaIni.Text = ViewState["dtFechaLiq"].ToString();
                            ViewState["dtFechaLiq"] = null;
                        }
                        // Throws when the selected act needs a court and the entered court code
                        // does not resolve.
                        ValidarCamposEsquemaPensionados();
                        // The employee must exist and have at least one active vinculación;
                        // otherwise an ApplicationException stops the save.
                        if (txtCodEmpleado.Text != "")
                        {
                            decimal vNumEmpleado = decimal.Parse(txtCodEmpleado.Text);
                            using (UtilCLBD vUtilCLBD = new UtilCLBD(Motor))
                            {
                                if (vUtilCLBD.ValidarEmpleado(vNumEmpleado))
                                {
                                    if (vUtilCLBD.ValidarVinculaciones(vNumEmpleado) == 0)
                                        throw new ApplicationException("Funcionario no cuenta con vinculacion activa.");
                                }
                                else
                                {
                                    throw new ApplicationException("Funcionario no existe en la base de datos.");
                                }
                            }
                        }

                        // Repeats the mandatory-observations rule as exceptions: text is required
                        // and limited to 1000 characters.
                        ValidarTamaniosCampos();
                        // Three outcomes for the intervention parameters: configuration 6079 is
                        // not "S" gives all DBNull; "S" with the box checked gives "S", a
                        // validated third-party code and a process code; "S" with the box
                        // unchecked gives "N" and DBNull for the other two.
                        if (Motor.LeerConfiguracion(6079, "N") == "S")
                        {

                            if (chkIntervenido.Checked == true)
                            {
                                hlIntervenido = "S";
                                if (txtTerceroIntervencion.Text == "" && vNpPrc.ValidarConceptoTerceroIntervencion(txtCodConcepto.Text) == "")
                                    throw new ApplicationException("Debe ingresar un tercero");
                                using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                                {
                                    // The third party must be numeric and resolve to a name, or
                                    // the save stops.
                                    if (Validar.EsNumero(txtTerceroIntervencion.Text))
                                    {
                                        String vNombreTercero = vClases.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                        if (vNombreTercero != "")
                                            vCodTerceroIntervencion = decimal.Parse(txtTerceroIntervencion.Text);
                                        else
                                            throw new ApplicationException("Tercero no existe");
                                    }
                                    else
                                        throw new ApplicationException("Tercero no valido");
                                }
                                //cambio 44426
                                if (!string.IsNullOrWhiteSpace(txtCodigoProceso.Text) && txtCodigoProceso.Text.Length >= 23)
                                {
                                    txtCodigoprocesoint = txtCodigoProceso.Text;
                                }
                                else
                                    throw new ApplicationException("El código de proceso debe tener mínimo 23 caracteres");
                                //Fin cambio     
                            }
                            else
                            {
                                hlIntervenido = "N";
                                txtCodigoprocesoint = DBNull.Value;
                                vCodTerceroIntervencion = DBNull.Value;
                            }
                        }
                        else
                        {
                            hlIntervenido = DBNull.Value;
                            vCodTerceroIntervencion = DBNull.Value;
                            txtCodigoprocesoint = DBNull.Value;
                        }
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        // A checked not-confirmed box gives state "N", otherwise "R"; origin 2 in
                        // insert mode takes the state from the request instead, which must then
                        // carry "Estado".
                        cEstado = chkNoConfirmado.Checked ? "N" : "R";

                        if (decimal.Parse(txtOrigen.Text) == 2 && sModo == "I")
                            cEstado = this.Page.Request.Params["Estado"].ToString();

                        //validación de cronogramas de novedades por fecha
                        DateTime fechaIni = DateTime.MinValue;
                        // ValidarCronograma returns the earliest allowed start date for this state
                        // and vinculación. When it differs from the entered date, only an alert is
                        // shown and nothing is saved.
                        vNpPrc.ValidarCronograma(cEstado, decimal.Parse(ddlVinculacion.SelectedValue), Fecha.ParseFecha(txtFechaIni.Text), out fechaIni);
                        if (fechaIni != DateTime.Parse(txtFechaIni.Text))
                        {
                            string cScript;
                            cScript = "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + fechaIni.ToShortDateString() + "'); </script>";
                            this.Page.RegisterStartupScript("Ventana", cScript);
                        }
                        else
                        {
                            //Validación de cupo máximo para libranzas CE
                            using (ConceptoBD vConceptoBD = new ConceptoBD(Motor))
                            {
                                // The loan quota check runs only when configuration 6078 is "S",
                                // the concept type is "D" and the concept is registered as a loan.
                                string vTipo = vConceptoBD.TipoConcepto(txtCodConcepto.Text);
                                if(Motor.LeerConfiguracion(6078, "N") == "S")
                                {
                                    if (vTipo == "D" && vNpPrc.ValidarConceptoLibranza(txtCodConcepto.Text))
                                    {
                                        using (UtilCLBD vUtilCLBD = new UtilCLBD(Motor))
                                        {
                                            object fechaInicioFre = vUtilCLBD.FechaInicioFrecuencia(decimal.Parse(ddlVinculacion.SelectedValue));
                                            object fechaFinFre = vUtilCLBD.FechaFinFrecuencia(decimal.Parse(ddlVinculacion.SelectedValue));

                                            // The month's accumulated deductions and accumulated
                                            // positive items are taken over the vinculación's
                                            // current frequency period.
                                            decimal vValorActual = decimal.Parse(txtValor.Text);
                                            decimal vValorAcumulado = vNpPrc.ObtenerValorAcumuladoMes(decimal.Parse(ddlVinculacion.SelectedValue), fechaInicioFre, fechaFinFre);
                                            decimal vValorAcumuladoPositivos = vNpPrc.ObtenerValorAcumuladoMesPositivas(decimal.Parse(ddlVinculacion.SelectedValue), fechaInicioFre, fechaFinFre);


                                            decimal vCupo = 0;

                                            // The quota is measured from day 1 of the month before
                                            // the period start up to the day before it. A start in
                                            // month 3 gives month 2 of the same year; a start in
                                            // month 1 gives month 12 of the previous year.
                                            vCupo = vUtilCLBD.ObtenerDiponibilidadCupo(decimal.Parse(ddlVinculacion.SelectedValue),
                                                new DateTime(((DateTime)fechaInicioFre).Month != 1 ? ((DateTime)fechaInicioFre).Year : ((DateTime)fechaInicioFre).AddYears(-1).Year, ((DateTime)fechaInicioFre).AddMonths(-1).Month, 1),
                                                ((DateTime)fechaInicioFre).AddDays(-1));
                                            // Insert always checks, and update checks only when
                                            // the value differs from the loaded one. For example,
                                            // accumulated 400 plus new 200 is 600, against quota
                                            // 500 plus positives 50, which is 550, so the check
                                            // throws "Cupo Excedido."
                                            if (sModo != "U")
                                            { if (vValorAcumulado + vValorActual > vCupo + vValorAcumuladoPositivos)
                                                    throw new ApplicationException("Cupo Excedido.");
                                            }
                                            else
                                            { if (txtValorNovedadtmp.Value != txtValor.Text)
                                                {
                                                    if (vValorAcumulado + vValorActual > vCupo + vValorAcumuladoPositivos)
                                                        throw new ApplicationException("Cupo Excedido.");
                                                }
                                            }
                                        }
                                    }
                                }
                                //Fin validación cupo máx libranza
                            }

                            // Insert passes the computed state cEstado, while update passes
                            // txtEstado, which the not-confirmed checkbox handler keeps in step.
                            if (sModo == "I")
                            {
                                vNpPrc.Insertar(decimal.Parse(ddlVinculacion.SelectedValue), txtCodConcepto.Text, Fecha.ParseFecha(txtFechaIni.Text),
                                    pFechaFin, decimal.Parse(txtValor.Text), decimal.Parse(txtOrigen.Text), decimal.Parse(txtDetOrigen.Text),
                                    pValorTotal, pValorAcumulado, cEstado, pCodActoAdministrativo, pActoAdministrativoFecha, pActoAdministrativoNumero, pObs, hlIntervenido, vCodTerceroIntervencion, txtCodigoprocesoint, hdEsEsquemaPensionado.Value, hdCodActoAdminJuzgado.Value, hdCodActoNumRadTerminacion.Value, txtCodJuzgado.Text, txtNumeroRadicadoTerminacion.Text);
                            }
                            else if (sModo == "U")
                            {
                                UtilHGBD vUtilHGBD = new UtilHGBD(Motor);

                                if (vUtilHGBD.EsObligatorio("CLObsNovedadPer") == true)
                                {
                                    // In update mode a required observation must be non-empty and
                                    // differ from sObservaciones; failure returns before saving,
                                    // and the finally block still disposes vNpPrc.
                                    if (ValidarObservaciones(txtObs.Text) == false)
                                    {
                                        lblMensajes.Text = "Observaciones no ingresadas o no ha descrito los ultimos cambios";
                                        return;
                                    }
                                }

                                // The sequence comes from the request query, not from the hidden
                                // field, so the update mode URL must still carry it on the
                                // postback.
                                decimal cSecNovPer = decimal.Parse(this.Page.Request.Params["SECUENCIANOVPERIODICA"]);
                                vNpPrc.Actualizar(decimal.Parse(ddlVinculacion.SelectedValue), txtCodConcepto.Text, Fecha.ParseFecha(txtFechaIni.Text),
                                    pFechaFin,
                                    decimal.Parse(txtValor.Text), decimal.Parse(txtOrigen.Text), decimal.Parse(txtDetOrigen.Text), pValorTotal, pValorAcumulado, txtEstado.Text, pCodActoAdministrativo,
                                    pActoAdministrativoFecha, pActoAdministrativoNumero, cSecNovPer, pObs, hlIntervenido,
                                    vCodTerceroIntervencion, txtCodigoprocesoint, hdEsEsquemaPensionado.Value, hdCodActoAdminJuzgado.Value, hdCodActoNumRadTerminacion.Value, txtCodJuzgado.Text, txtNumeroRadicadoTerminacion.Text);
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                            // After a save, origin 2 returns to the EmbargoFltUC filter and every
                            // other origin to the NovPeriodicaFltUC filter.
                            if (txtOrigen.Text.Equals(new decimal(2).ToString()))
                                this.RedireccionDesdeCRUD("Default.aspx?IdMenu=CLNVEM&IdControl=CL/EmbargoFltUC&IDMM=CLNVEMS&Modo=I", null, "S", sModo);
                            else
                                this.RedireccionDesdeCRUD("Default.aspx?IdMenu=CLNVPR&IdControl=CL/NovPeriodicaFltUC&IDMM=CLNVPRS&Modo=I", null, "S", sModo);
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
                    }
                    catch (Exception ex)
                    {
                        this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
                    }
                }
                else
                    lblMensajes.Text = cMensajes;
            }
            finally
            {
                if (vNpPrc != null)
                    vNpPrc.Dispose();
            }

        }
        /// <summary>
        /// When observations are mandatory, requires them to be non-empty and at most 1000
        /// characters; for example, 1001 characters throws. When they are not mandatory, nothing is
        /// checked.
        /// </summary>
        public void ValidarTamaniosCampos()
        {
            UtilHGBD vUtilHGBD = new UtilHGBD(Motor);

            if (vUtilHGBD.EsObligatorio("CLObsNovedadPer") == true)
            {
                if (txtObs.Text.ToString() != "")
                {
                    if (txtObs.Text.Length > 1000 || txtObs.Text.Length == 0)
                        throw new ApplicationException("Tamaño de Observaciones no valido.");
                }
                else
                    throw new ApplicationException("Observaciones no ingresadas o no ha descrito los ultimos cambios");
            }
            vUtilHGBD.Dispose();
        }
        /// <summary>
        /// Binds the vinculaciones of the employee code in txtCodEmpleado, but only if the code is
        /// numeric; a non-numeric code leaves the list untouched. It then selects the request's
        /// NumVinculacion if present and sets or clears the labour situation warning on btnAceptar.
        /// </summary>
        private void CargarVinculaciones()
        {
            if (Validar.EsNumero(txtCodEmpleado.Text))
            {
                VinculacionesLsSel2 loVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                loVinculaciones.CargarDatos();
                ddlVinculacion.DataSource = loVinculaciones.DataSource;
                ddlVinculacion.DataTextField = loVinculaciones.DataTextField;
                ddlVinculacion.DataValueField = loVinculaciones.DataValueField;
                ddlVinculacion.DataBind();

                if (this.Page.Request.Params["NumVinculacion"] != null)
                {
                    string NumVinculacion = this.Page.Request.Params["NumVinculacion"];
                    // Setting SelectedValue to a value not in the list throws, and the error
                    // reaches the caller.
                    ddlVinculacion.SelectedValue = NumVinculacion;
                }
                //Validación de mensaje al ingresar por empleado
                using (VinculacionDetBD vVinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    // An employee with no vinculaciones throws "El empleado no existe";
                    // txtCodEmpleado_TextChanged and CargarDatos catch it and show it, while
                    // Page_Load does not.
                    if (ddlVinculacion.Items.Count > 0)
                    {
                        object liSitLab = vVinculacionDetBD.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue), Convert.ToDecimal(vVinculacionDetBD.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                        string[] vTiposSitLab = Motor.LeerConfiguracion(6009, "0").Split(',');
                        for (int i = 0; i < vTiposSitLab.Length; i++)
                        {
                            if (Convert.ToDecimal(liSitLab) == Convert.ToDecimal(vTiposSitLab[i].Trim()))
                            {
                                btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es " + vVinculacionDetBD.DescripcionSituacionLaboral((decimal)liSitLab) + ". ¿Desea ingresar la informacion?', 'warning');";
                                // Same early stop as in ddlVinculacion_TextChanged: the first
                                // matching situation keeps its alert.
                                i = vTiposSitLab.Length;
                            }
                            else
                            {
                                btnAceptar.OnClientClick = "";
                            }
                        }
                    }
                    else throw new ApplicationException("El empleado no existe");
                }
                //Fin validación
            }
        }
        /// <summary>
        /// Keeps txtEstado in step with the checkbox, because the update path saves txtEstado.Text.
        /// </summary>
        private void chkNoConfirmado_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkNoConfirmado.Checked)
                txtEstado.Text = "N";
            else
                txtEstado.Text = "R";
        }
        /// <summary>
        /// Reloads the vinculaciones for the typed employee and shows any failure's message.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                CargarVinculaciones();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Normalises the concept code to upper case and validates it as an active periodic-novelty
        /// concept, then fills its name and unit and applies its intervention data.
        /// hdCodConceptoInsolvencia is reset to "N" first and becomes "S" only when the code equals
        /// configuration 6557; in that case the court search button is wired.
        /// </summary>
        protected void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            string NomConcepto = "";
            string vMensaje = "";
            hdCodConceptoInsolvencia.Value = "N";
            using (NovPeriodicaBD NovPeriodicaBD = new NovPeriodicaBD(Motor))
            {
                if (txtCodConcepto.Text != "")
                {
                    NomConcepto = txtCodConcepto.Text;
                    txtCodConcepto.Text = NomConcepto.ToUpper();
                    NomConcepto = NovPeriodicaBD.ValidaConceptoNovPeriodica(NomConcepto.ToUpper());
                }
                lblMensajes.Text = "";
                txtConcepto.Text = "";
                lblUnidad.Text = "";
                // An empty code gives the "not valid" message; a non-empty code whose lookup
                // returns "" gives the "does not exist or is not active" message.
                if (txtCodConcepto.Text == "")
                    vMensaje = "El Código del Concepto no es valido";
                if (vMensaje == "" && txtCodConcepto.Text != "")
                {
                    if (NomConcepto == "")
                        vMensaje = "El Concepto no existe o no es un Concepto Activo";
                    else
                    {
                        string codconceptoInsolv = Motor.LeerConfiguracion(6557, "");
                        if (Motor.LeerConfiguracion(6557, "") == txtCodConcepto.Text)
                        {
                            btnJuzgado.Attributes.Add("onclick", BuscarCLJs.BuscarJuzgadoIl(txtCodJuzgado.ClientID, txtJuzgado.ClientID, ""));
                            hdCodConceptoInsolvencia.Value = "S";

                        }

                        txtConcepto.Text = NomConcepto;

                        using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                        {
                            lblUnidad.Text = vClases.CargaUnidades(txtCodConcepto.Text);
                        }
                        // Can lock the intervention fields or clear them; it writes lblMensajes,
                        // and the assignment after it overwrites that with vMensaje.
                        CargarTerceroIntervencion(txtCodConcepto.Text);
                    }
                }
                lblMensajes.Text = vMensaje;
            }
        }

        /// <summary>
        /// Derives the total from value times instalments and resets the accumulated amount to "0".
        /// For example, value 250 and 4 instalments give 1000. Non-numeric instalments clear the
        /// total, and a non-numeric value leaves only a message.
        /// </summary>
        protected void txtCuotas_TextChanged(object sender, EventArgs e)
        {
            String cMensaje = "";
            Int64 liValorTotal = 0;
            if (Validar.EsNumero(txtCuotas.Text))
            {
                if (Validar.EsNumero(txtValor.Text))
                {
                    if (Validar.EsNumero(txtValor.Text))
                    {
                        // Int64.Parse requires whole numbers in both fields, so a value with
                        // decimals throws here.
                        liValorTotal = Int64.Parse(txtValor.Text) * Int64.Parse(txtCuotas.Text);
                        txtValorTotal.Text = liValorTotal.ToString();
                        txtValorAcumulado.Text = "0";
                    }
                    else
                        cMensaje = "Valor de cuotas no es valido";
                }
                else
                    cMensaje = "Para manejo de cuotas se requiere valor de novedad";
            }
            else
                txtValorTotal.Text = "";
            lblMensajes.Text = cMensaje;
        }

        /// <summary>
        /// If the concept is intervened, takes the first row of its intervention data, with column
        /// 0 as the third-party code and column 1 as the process code, and shows both locked. If it
        /// is not intervened, unchecks the box and runs chkIntervenido_CheckedChanged to clear and
        /// hide the fields. Problems are reported through lblMensajes rather than thrown.
        /// </summary>
        public void CargarTerceroIntervencion(String CodConcepto)
        {
            String vNombreTercero;
            String cMensaje = "";
            System.Data.DataTable dtTerceroIntervencion = null;
            using (NovPeriodicaPrc prc = new NovPeriodicaPrc(Motor))
            using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
            {
                if (prc.EsIntervenido(CodConcepto).Equals("S"))
                {
                    dtTerceroIntervencion = prc.ObtenerDatosIntervencion(CodConcepto);
                    if (dtTerceroIntervencion.Rows.Count > 0)
                    {
                        DataRow dr = dtTerceroIntervencion.Rows[0];
                        // An empty code, a non-numeric code or an unknown third party each leave a
                        // message and do not lock the controls.
                        if (dr[0].ToString() != "")
                        {
                            txtTerceroIntervencion.Text = dr[0].ToString();
                            if (Validar.EsNumero(txtTerceroIntervencion.Text))
                            {
                                vNombreTercero = vClases.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                                if (vNombreTercero == "")
                                    cMensaje = "El Tercero no existe";
                                else
                                {
                                    chkIntervenido.Checked = true;
                                    chkIntervenido.Enabled = false;
                                    txtTerceroIntervencion2.Text = vNombreTercero;
                                    txtTerceroIntervencion.ReadOnly = true;
                                    btnTerceroIntervencion.Enabled = false;
                                    btnTerceroIntervencion.Visible = true;
                                    txtTerceroIntervencion2.ReadOnly = true;
                                    pnlTerceroIntervencion.Visible = true;
                                    txtTerceroIntervencion.Visible = true;
                                    txtTerceroIntervencion2.Visible = true;


                                    // The third party stays shown and locked even when the process
                                    // code is empty; only a message marks that case.
                                    if (dr[1].ToString() != "")
                                    {
                                        txtCodigoProceso.Text = dr[1].ToString();
                                        txtCodigoProceso.Visible = true;
                                        txtCodigoProceso.Enabled = false;
                                        lblCodigoProceso.Visible = true;
                                    }
                                    else
                                        cMensaje = "Error al cargar codugo proceso";

                                }
                            }
                            else
                                cMensaje = "Tercero no válido.";
                        }
                        else
                            cMensaje = "No se encuantra tercero intervencion.";
                    }
                    else
                        cMensaje = "No se encuentra informacion del concepto intervenido.";
                }
                else
                {
                    chkIntervenido.Checked = false;
                    // Called directly with null arguments; the handler reads only the checkbox
                    // state.
                    chkIntervenido_CheckedChanged(null, null);
                }
            }
            lblMensajes.Text = cMensaje;
        }

        /// <summary>
        /// Resolves the typed third-party code to its name. An empty or non-numeric code, or an
        /// unknown third party, leaves a message, and on a failed lookup the previous name stays in
        /// place.
        /// </summary>
        public void txtTerceroIntervencion_TextChanged(object sender, System.EventArgs e)
        {
            string cMensaje = "";
            string vTextTercero = "";
            if (txtTerceroIntervencion.Text != "")
            {
                vTextTercero = "";
                using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                {
                    if (Validar.EsNumero(txtTerceroIntervencion.Text))
                    {
                        vTextTercero = vClases.ValidaTercero(decimal.Parse(txtTerceroIntervencion.Text));
                        if (vTextTercero == "")
                            cMensaje = "El Tercero no existe";
                        else
                            txtTerceroIntervencion2.Text = vTextTercero;
                    }
                    else
                        cMensaje = "Tercero no válido.";
                }
            }
            else
                cMensaje = "No se ha seleccionado tercero.";
            lblMensajes.Text = cMensaje;
        }

        /// <summary>
        /// Checked shows and enables the third-party and process code fields. Unchecked clears
        /// them, and since the text has just been cleared the hide block always runs, which also
        /// re-enables the checkbox.
        /// </summary>
        public void chkIntervenido_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkIntervenido.Checked)
            {
                pnlTerceroIntervencion.Visible = true;
                txtTerceroIntervencion.Visible = true;
                btnTerceroIntervencion.Visible = true;
                txtTerceroIntervencion2.Visible = true;
                txtTerceroIntervencion.Enabled = true;
                txtTerceroIntervencion.ReadOnly = false;
                btnTerceroIntervencion.Enabled = true;
                txtTerceroIntervencion2.Enabled = true;
                txtCodigoProceso.Visible = true;
                txtCodigoProceso.Enabled = true;
                lblCodigoProceso.Visible = true;
            }
            else
            {
                txtTerceroIntervencion.Text = "";
                txtTerceroIntervencion2.Text = "";
                txtCodigoProceso.Text = "";
                if (txtTerceroIntervencion.Text == "")
                {
                    pnlTerceroIntervencion.Visible = false;
                    txtTerceroIntervencion.Visible = false;
                    btnTerceroIntervencion.Visible = false;
                    txtTerceroIntervencion2.Visible = false;
                    lblCodigoProceso.Visible = false;
                    txtCodigoProceso.Visible = false;
                    chkIntervenido.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Método que configura el estado de los botones 
        /// de acuerdo con los permisos del mismo
        /// </summary>
        public override void Configuracion()
        {
            // Update mode with origin "3" configures the buttons with the first two flags off;
            // every other case turns all four on.
            if (string.Compare(sModo, "U", true) == 0 && string.Compare(txtOrigen.Text, "3", true) == 0)
                this.ConfigurarBotones(false, false, true, true);
            else
                this.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the novelty whose keys Page_Load stored in hidden fields in update mode; if any
        /// of them is empty, nothing happens and no message is shown. Deletion is refused when the
        /// stored state is "H", when confirmed historic liquidations exist, or when
        /// validarLiquidacion returns non-zero.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdCodConcepto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdSecuenciaNovPeriodica.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase)
                    && !hdEstado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // The historic check reads the stored state, not the one the request carried.
                    string sEstado;
                    // decimal.Parse on the hidden keys throws if they are not numeric; that error
                    // is shown through the generic catch.
                    using (NovPeriodicaBD vNovPeriodicaBD = new NovPeriodicaBD(Motor))
                        sEstado = vNovPeriodicaBD.Estado(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value, decimal.Parse(hdSecuenciaNovPeriodica.Value));
                    using (NovPeriodicaPrc vNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                    {
                        if (sEstado == "H")
                            lblMensajes.Text = "No se puede borrar la novedad. Novedad con Estado Historico";
                        else if (vNovPeriodicaPrc.validarLiquidacionHistoriConfirmado(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value, decimal.Parse(hdSecuenciaNovPeriodica.Value)))
                            lblMensajes.Text = "No se puede eliminar la novedad, ya tiene registros de liquidación históricos confirmados";
                        else
                        {
                            validar = vNovPeriodicaPrc.validarLiquidacion(decimal.Parse(hdNumVinculacion.Value), decimal.Parse(hdSecuenciaNovPeriodica.Value), hdCodConcepto.Value);
                            if (validar != 0)
                            {
                                lblMensajes.Text = "La ausencia se encuentra liquidada y no es posible borrar el registro";
                            }
                            else
                            {
                                // Redirects only after a successful delete; every refusal stays on
                                // the page with a message.
                                vNovPeriodicaPrc.Borrar(decimal.Parse(hdNumVinculacion.Value), hdCodConcepto.Value, decimal.Parse(hdSecuenciaNovPeriodica.Value));
                                this.RedireccionDesdeCRUD(null, null, "S", "D");
                            }
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovPeriodicaUC");
            }
        }


        #region Juzgado
        /// <summary>
        /// Copies configuration 6425 into a hidden field on every request. When it is "S", it also
        /// stores the list of act codes that need a court (default "11,12") and the configuration
        /// 6427 value (default "12"), and wires the court search button.
        /// </summary>
        private void CargarControlesEsquemaPensionados(bool isPostBack)
        {
            hdEsEsquemaPensionado.Value = Motor.LeerConfiguracion(6425, "N");
            if (hdEsEsquemaPensionado.Value == "S")
            {
                hdCodActoAdminJuzgado.Value = Motor.LeerConfiguracion(6426, "11,12");
                hdCodActoNumRadTerminacion.Value = Motor.LeerConfiguracion(6427, "12");
                btnJuzgado.Attributes.Add("onclick", BuscarCLJs.BuscarJuzgadoIl(txtCodJuzgado.ClientID, txtJuzgado.ClientID, ""));
            }
        }

        /// <summary>
        /// Fills the court code, its name and the termination filing number from the stored row,
        /// but only under the pension scheme; empty columns are skipped.
        /// </summary>
        private void CargarDatosEsquemaPensionados(NovPeriodicaDs.NovPeriodica_TCLRow drDato)
        {
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (!drDato.IsCODJUZGADONull())
                {
                    txtCodJuzgado.Text = drDato.CODJUZGADO.ToString();
                    using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                    {
                        txtJuzgado.Text = vClases.ValidarJuzgado(txtCodJuzgado.Text, false);
                    }
                }

                if (!drDato.IsNUMERORADICADOTERMINACIONNull())
                    txtNumeroRadicadoTerminacion.Text = drDato.NUMERORADICADOTERMINACION.ToString();

            }
        }

        /// <summary>
        /// Under the pension scheme, when the selected act appears in the comma list, a court code
        /// that is filled in must be numeric and have a resolved name; an empty code passes. The
        /// list entries are compared without trimming, so "11, 12" does not match "12".
        /// </summary>
        private void ValidarCamposEsquemaPensionados()
        {
            if (hdEsEsquemaPensionado.Value == "S")
            {
                if (hdCodActoAdminJuzgado.Value.Split(',').Contains(ddlCodActoAdministrativo.SelectedValue))
                {
                    if (!string.IsNullOrWhiteSpace(txtCodJuzgado.Text) &&
                        (!Validar.EsNumero(txtCodJuzgado.Text) || string.IsNullOrWhiteSpace(txtJuzgado.Text)))
                        throw new ApplicationException("El código del juzgado no es válido");
                }
            }
        }

        /// <summary>
        /// Clears the court name first, so a non-numeric code leaves it empty and
        /// ValidarCamposEsquemaPensionados then rejects the code on save; lookup errors are shown
        /// as the plain exception message.
        /// </summary>
        protected void txtCodJuzgado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtJuzgado.Text = "";
                if (Validar.EsNumero(txtCodJuzgado.Text))
                {
                    using (ClasesGeneralesBD vClases = new ClasesGeneralesBD(Motor))
                    {
                        txtJuzgado.Text = vClases.ValidarJuzgado(txtCodJuzgado.Text, true);
                    }
                }

            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

        }
        #endregion
    }
}
