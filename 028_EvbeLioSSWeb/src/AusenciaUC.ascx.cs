using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using EvbeLio.SS.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ActoAdministrativoLsSel = EvbeLio.SS.BD.ActoAdministrativoLsSel;
using VinculacionesLsSel2 = EvbeLio.SS.BD.VinculacionesLsSel2;

namespace EvbeLio.SS.Web
{
    /// <summary>
    /// The base type supplies Configuracion and Eliminar as overrides and the RedireccionDesdeCRUD,
    /// ConfigurarBotones, ConfigurarNavegacion and MostrarMensajes helpers this control calls after
    /// a save, a delete or a failed schedule check.
    /// </summary>
    public class AusenciaUC : EVROLIN.HG.Web.IUserControl
    {
        #region CONTROLES

        protected TextBox txtEmpleado;
        protected DropDownList ddlVinculacion;
        protected Button btnCodEmpleado;
        protected TextBox txtCodEmpleado;
        protected DropDownList ddlCodAusenciaSubTipo;
        protected DropDownList ddlCodAusenciaTipo;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaInicio;
        protected DropDownList ddlEsProrroga;
        protected TextBox txtCodTipoDiagnostico;
        protected Button BtnTipoDiagnostico;
        protected TextBox txtRegistroMedico;
        protected TextBox txtFechaSolicitudPermiso;
        protected TextBox txtMotivo;
        protected Button btnAceptar;
        /// <summary>
        /// The calendar-day and business-day labels and boxes are shown for day-based subtypes and
        /// hidden for hour-based ones. The hour label and box do the reverse, and
        /// ManejoOpcionesInterfaz switches between the two sets.
        /// </summary>
        protected Label lblDiasCalendario;
        protected TextBox txtDiasCalendario;
        protected Label lblDiasHabiles;
        protected TextBox txtDiasHabiles;
        protected Label lblHoras;
        protected TextBox txtHoras;
        /// <summary>
        /// Holds the sequence of the loaded absence. In mode U it is parsed back into dCodSecuencia
        /// and used as the key passed to Actualizar.
        /// </summary>
        protected TextBox txtSecuenciaAusencia;
        /// <summary>
        /// Holds the vinculación detail number read from the record. Actualizar and Anular parse
        /// it, so it must contain a number in modes U and A.
        /// </summary>
        protected TextBox txtVinculacionDet;
        protected Panel pnlDiagnostico;
        protected Panel pnlMotivo;
        protected Panel pnlReferencia;
        /// <summary>
        /// Holds the sequence of the absence this one extends when EsProrroga is "S". Its change
        /// handler resolves the sequence into txtAusencia and recomputes txtTotalDias.
        /// </summary>
        protected TextBox txtProrrogaSecuencia;
        protected Button BtnRefEscalafonSolicitud;
        protected TextBox txtAusencia;
        protected TextBox txtObs;
        protected Panel pnlActoAdministrativo;
        protected Label lblActoAdministrativo;
        protected Label lblFechaActoAdministrativo;
        protected Label lblNumeroActoAdministrativo;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtFechaActoAdministrativo;
        protected TextBox txtNumeroActoAdministrativo;
        protected Button btnCalcular;
        protected TextBox txtTipoDiagnostico;
        protected TextBox txtNumeroIncapacidad;
        protected Label lblMensajes;
        protected TextBox txtFechaOcurrencia;
        /// <summary>
        /// Carries the record state code that btnAceptar_Click saves: N when unconfirmed, H when
        /// historic, R otherwise, as set by the checkbox handlers below. Any other code stays as
        /// loaded from the record.
        /// </summary>
        protected TextBox txtEstado;
        protected CheckBox chkNoConfirmado;
        /// <summary>
        /// A checked historic box makes btnAceptar_Click skip the schedule check, the
        /// confirmed-schedule date comparison and the pay-frequency check.
        /// </summary>
        protected CheckBox chkHistorico;
        /// <summary>
        /// When checked, saving also writes a reliquidation entry and deleting removes it, and
        /// typing a start date no longer snaps it to the liquidation date.
        /// </summary>
        protected CheckBox chkReliq;
        protected DropDownList ddlCodSituacionLaboral;
        protected DropDownList ddlCodAusenciaEstado;
        /// <summary>
        /// Reference to another absence sequence. In mode A an empty stored reference is filled
        /// with the record's own sequence, and in mode U it drives ExisteAusenciaReferenciaUpdate.
        /// </summary>
        protected TextBox txtCodAusenciaRef;
        protected Label lblCodAusenciaRef;
        protected Label lblTotaldias;
        protected TextBox txtFechaTranscripcion;
        /// <summary>
        /// Running total of calendar days across a chain of extensions. It is visible only while
        /// EsProrroga is "S" and is filled by btnCalcular_Click and
        /// txtProrrogaSecuencia_TextChanged.
        /// </summary>
        protected TextBox txtTotalDias;
        protected Label lblFechaTranscripcion;
        /// <summary>
        /// Derived end of the occurrence period. It holds occurrence plus hours in hour mode, or
        /// occurrence plus calendar days minus one in day mode, as computed by
        /// txtFechaOcurrencia_TextChanged.
        /// </summary>
        protected TextBox txtFechaFinOcurrencia;
        /// <summary>
        /// These hidden fields keep the record keys from the query string across postbacks.
        /// Eliminar refuses to act unless all four of the first ones are non-empty, and type and
        /// subtype are filled only when those query parameters are present.
        /// </summary>
        protected HiddenField hdNumVinculacion;
        protected HiddenField hdSecuenciaAusencia;
        protected HiddenField hdCodAusenciaTipo;
        protected HiddenField hdCodAusenciaSubTipo;
        protected HiddenField hdFechaOcurrencia;
        protected Label lblOcurrencia;
        /// <summary>
        /// Both flags are posted back to the page and set together. They are set to "1" when the
        /// issuing entity is the "Otra ¿Cuál?" option and to "0" otherwise.
        /// </summary>
        protected HiddenField hdMostrarOtraEntidad;
        protected HiddenField hdOcultarEntidad;
        protected TextBox txtCodCiudadExpedicion;
        protected Button btnCodCiudadExpedicion;
        protected TextBox txtCiudadExpedicion;
        protected TextBox txtCodEntidadDeSalud;
        protected Button btnCodEntidadDeSalud;
        protected TextBox txtEntidadDeSalud;
        protected TextBox txtOtraEntidad;
        protected DropDownList ddlCodEntiedadExpide;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        #endregion

        #region DECLARACIÓN DE VARIABLES

        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio. It decides both the label style in
        /// ObligatorioEtiqueta and whether btnAceptar_Click requires an occurrence date.
        /// </summary>
        const string sCodObligatorioOcurrencia = "SSAusOcurrencia";

        private EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// Rebuilt each time the subtype list is reloaded, on first load and on every type change.
        /// </summary>
        private EvbeLio.SS.BD.AusenciaSubTipoLsSel lsAusenciaSubTipo;
        /// <summary>
        /// Set only in Eliminar, as the sum of the liquidation and reliquidation checks. Any
        /// non-zero total blocks the delete.
        /// </summary>
        private int validar = 0;
        /// <summary>
        /// Created in AusenciaUC_Init and used for every query, lookup list and transaction on this
        /// control. It lives for one request only.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// The Modo query value read on each Page_Load. btnAceptar_Click branches on it, so a
        /// postback without Modo ends in the "Falta parametro Modo" exception.
        /// </summary>
        private string sModo;
        private decimal dCodSecuencia;
        /// <summary>
        /// Default state written when txtEstado is empty at save time. It is overwritten by the
        /// text box when that box has a value.
        /// </summary>
        private object oEstado = "R";
        /// <summary>
        /// Set by ValidaFechaVacacionesCruzadas in btnCalcular_Click and btnAceptar_Click. It is
        /// true when the new absence may interrupt vacations, and in insert mode it triggers the
        /// interruption write and is passed to Insertar.
        /// </summary>
        private bool bInterrumpir = false;
        #endregion

        #region EVENTOS

        /// <summary>
        /// Runs on every request after AusenciaUC_Init has created Motor. Lists are bound and the
        /// record is loaded only on the first GET, while scripts and lookup button handlers are
        /// registered on every request.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // On postbacks the anti-forgery token is checked first. A failure writes a message
                // and rethrows, so the request ends with the exception instead of continuing.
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
            // Clears messages left from the previous postback so that a handler running later in
            // this request starts with an empty label.
            lblMensajes.Text = "";
            Page.RegisterStartupScript("EncabezadoAjaxJs", AjaxJs.Encabezado());
            Page.RegisterStartupScript("PieAjaxJs", AjaxJs.Pie());
            sModo = Page.Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button opens a client search that writes the chosen code and description
            // into the paired text boxes. The employee search also posts back, which fires
            // txtCodEmpleado_TextChanged.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            BtnTipoDiagnostico.Attributes.Add("onclick", BuscarJs.BuscarDiagnosticoTipoIl("", txtCodTipoDiagnostico.ClientID, txtTipoDiagnostico.ClientID));
            btnCodCiudadExpedicion.Attributes.Add("onclick", BuscarJs.BuscarCiudadExt(txtCodCiudadExpedicion.ClientID, txtCiudadExpedicion.ClientID));
            btnCodEntidadDeSalud.Attributes.Add("onclick", BuscarJs.BuscarEntidadSalud(txtCodEntidadDeSalud.ClientID, txtEntidadDeSalud.ClientID));
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

            if (!Page.IsPostBack)
            {
                // First-GET setup: label style first, then the lists bound in dependency order.
                // Subtypes must follow types because the subtype query takes the currently
                // selected type value.
                ObligatorioEtiqueta();

                //-----------ACTO ADMINISTRATIVO, confecciono el listSelector para ddlActoAdministrativo--------------------
                ActoAdministrativoLsSel lsActoAdministrativo = new ActoAdministrativoLsSel(Motor, true);
                lsActoAdministrativo.CargarDatos();
                ddlCodActoAdministrativo.DataSource = lsActoAdministrativo.DataSource;
                ddlCodActoAdministrativo.DataTextField = lsActoAdministrativo.DataTextField;
                ddlCodActoAdministrativo.DataValueField = lsActoAdministrativo.DataValueField;
                ddlCodActoAdministrativo.DataBind();
                //--------------------CARGO LOS TIPOS DE AUSENCIA----------------------------------------------
                EvbeLio.SS.BD.AusenciaTipoLsSel lsAusenciaTipo = new EvbeLio.SS.BD.AusenciaTipoLsSel(Motor, false,"S");
                lsAusenciaTipo.AgregarSeleccionar = true;
                lsAusenciaTipo.CargarDatos();
                ddlCodAusenciaTipo.DataSource = lsAusenciaTipo.DataSource;
                ddlCodAusenciaTipo.DataTextField = lsAusenciaTipo.DataTextField;
                ddlCodAusenciaTipo.DataValueField = lsAusenciaTipo.DataValueField;
                ddlCodAusenciaTipo.DataBind();
                //--------------------CARGO LOS SUB TIPOS DE AUSENCIA----------------------------------------------
                lsAusenciaSubTipo = new EvbeLio.SS.BD.AusenciaSubTipoLsSel(Motor, false,"S", ddlCodAusenciaTipo.SelectedItem.Value);
                lsAusenciaSubTipo.AgregarSeleccionar = true;
                lsAusenciaSubTipo.CargarDatos();
                ddlCodAusenciaSubTipo.DataSource = lsAusenciaSubTipo.DataSource;
                ddlCodAusenciaSubTipo.DataTextField = lsAusenciaSubTipo.DataTextField;
                ddlCodAusenciaSubTipo.DataValueField = lsAusenciaSubTipo.DataValueField;
                ddlCodAusenciaSubTipo.DataBind();
                //--------------------CARGO LOS ESTADOS DE AUSENCIA----------------------------------------------
                EvbeLio.SS.BD.AusenciaEstadoLsSel lsAusenciaEstado = new EvbeLio.SS.BD.AusenciaEstadoLsSel(Motor, false);
                lsAusenciaEstado.CargarDatos();
                ddlCodAusenciaEstado.DataSource = lsAusenciaEstado.DataSource;
                ddlCodAusenciaEstado.DataTextField = lsAusenciaEstado.DataTextField;
                ddlCodAusenciaEstado.DataValueField = lsAusenciaEstado.DataValueField;
                ddlCodAusenciaEstado.DataBind();
                // Cargar Entidad Expide
                EvbeLio.SS.BD.EntidadExpideLsSel lsEntidadExpide = new EvbeLio.SS.BD.EntidadExpideLsSel(Motor, false,"S");
                lsEntidadExpide.AgregarSeleccionar = true;
                lsEntidadExpide.CargarDatos();
                ddlCodEntiedadExpide.DataSource = lsEntidadExpide.DataSource;
                ddlCodEntiedadExpide.DataTextField = lsEntidadExpide.DataTextField;
                ddlCodEntiedadExpide.DataValueField = lsEntidadExpide.DataValueField;
                ddlCodEntiedadExpide.DataBind();

                // Runs only after both type and subtype lists are bound, because it reads their
                // selected values to decide which panels are enabled.
                ManejoOpcionesInterfaz();

                // Edit and confirm modes reload the stored record. NumVinculacion and
                // SecuenciaAusencia must be present and numeric here, since decimal.Parse sits
                // outside any catch in this method.
                if (sModo == "U" || sModo == "A")
                {
                    hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];
                    hdSecuenciaAusencia.Value = Page.Request.Params["SecuenciaAusencia"];

                    CargarDatos(decimal.Parse(hdNumVinculacion.Value), decimal.Parse(hdSecuenciaAusencia.Value), sModo);

                    // Optional keys copied into hidden fields for Eliminar. Without them the
                    // delete precondition in Eliminar fails and nothing is removed.
                    if (Page.Request.Params["CodAusenciaTipo"] != null)
                        hdCodAusenciaTipo.Value = Page.Request.Params["CodAusenciaTipo"];
                    if (Page.Request.Params["CodAusenciaSubTipo"] != null)
                        hdCodAusenciaSubTipo.Value = Page.Request.Params["CodAusenciaSubTipo"];
                    if (Page.Request.Params["FECHAOCURRENCIA"] != null)
                        hdFechaOcurrencia.Value = Page.Request.Params["FECHAOCURRENCIA"];

                    using (AusenciaPrc Ausencia = new AusenciaPrc(Motor))
                    {
                        // When an occurrence date is supplied, NovReq is asked about this
                        // vinculación and date. A true result pre-checks the reliquidation box so
                        // that a save or delete also handles the reliquidation entry.
                        if (Page.Request.Params["FECHAOCURRENCIA"] != null)
                        {
                            if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                                if (Ausencia.NovReq(Convert.ToDecimal(hdNumVinculacion.Value), Convert.ToDateTime(hdFechaOcurrencia.Value), DateTime.MinValue))
                                    chkReliq.Checked = true;
                        }
                    }
                }
                // The reliquidation box is made visible here only when both configuration entries
                // 6505 and 6571 read "S", compared after upper-casing.
                if (Motor.LeerConfiguracion(6505, "N").ToUpper() == "S" && Motor.LeerConfiguracion(6571, "N").ToUpper() == "S")
                    chkReliq.Visible = true;
            }

            // Runs on every request. Business days are blanked whenever start, end or calendar
            // days is missing, so a stale value never survives after one of its inputs was
            // cleared.
            if (string.IsNullOrEmpty(txtFechaInicio.Text) || string.IsNullOrEmpty(txtFechaFin.Text) || string.IsNullOrEmpty(txtDiasCalendario.Text))
            {
                txtDiasHabiles.Text = "";
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init.
        /// Attaching the handlers first lets AusenciaUC_Init create Motor before Load, which
        /// Page_Load depends on.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Attaches the server-side change handlers. Controls wired here to TextChanged or
        /// SelectedIndexChanged only raise them on the next postback after the value changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlVinculacion.TextChanged += new System.EventHandler(this.ddlVinculacion_TextChanged);
            this.txtCodCiudadExpedicion.TextChanged += new System.EventHandler(this.txtCodCiudadExpedicion_TextChanged);
            this.txtCodEntidadDeSalud.TextChanged += new System.EventHandler(this.txtCodEntidadDeSalud_TextChanged);
            this.ddlCodEntiedadExpide.SelectedIndexChanged += new System.EventHandler(this.ddlCodEntiedadExpide_SelectedIndexChanged);
            this.ddlCodAusenciaTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAusenciaTipo_SelectedIndexChanged);
            this.ddlCodAusenciaSubTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAusenciaSubTipo_SelectedIndexChanged);
            this.btnCalcular.Click += new System.EventHandler(this.btnCalcular_Click);
            this.txtDiasCalendario.TextChanged += new System.EventHandler(this.txtDiasCalendario_TextChanged);
            this.txtHoras.TextChanged += new System.EventHandler(this.txtHoras_TextChanged);
            this.txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            this.ddlEsProrroga.SelectedIndexChanged += new System.EventHandler(this.ddlEsProrroga_SelectedIndexChanged);
            this.chkNoConfirmado.CheckedChanged += new System.EventHandler(this.chkNoConfirmado_CheckedChanged);
            this.txtProrrogaSecuencia.TextChanged += new System.EventHandler(this.txtProrrogaSecuencia_TextChanged);
            this.txtCodTipoDiagnostico.TextChanged += new System.EventHandler(this.txtCodTipoDiagnostico_TextChanged);
            this.txtFechaInicio.TextChanged += new System.EventHandler(this.txtFechaInicio_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.chkReliq.CheckedChanged += new System.EventHandler(this.chkReliq_CheckedChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.AusenciaUC_Init);
        }

        #endregion

        #region FUNCIONES


        /// <summary>
        /// Recomputes the confirmation shown by the save button whenever another vinculación is
        /// picked. The current detail record of the vinculación gives its labor situation, which is
        /// compared against configuration 6009.
        /// </summary>
        public void ddlVinculacion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                {
                    var situacionLaboral = vinculacionDetBD.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                        Convert.ToDecimal(vinculacionDetBD.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                    // Configuration 6009 is read as a comma-separated list of situation codes,
                    // defaulting to "0". Example: with list "3, 5" and situation 5, item 0 clears
                    // the confirmation, item 1 matches, sets the warning and stops the loop.
                    string[] por = Motor.LeerConfiguracion(6009, "0").Split(',');
                    for (int i = 0; i < por.Length; i++)
                    {
                        if (Convert.ToDecimal(situacionLaboral) == Convert.ToDecimal(por[i].Trim()))
                        {
                            btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es "
                                + vinculacionDetBD.DescripcionSituacionLaboral((decimal)situacionLaboral) + ". ¿Desea ingresar la informacion?', 'warning');";
                            // Setting i to the array length ends the loop after a match. Without
                            // it, a later non-matching item would clear the warning again.
                            i = por.Length;
                        }
                        else
                        {
                            btnAceptar.OnClientClick = "";
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Fills the form from the single stored absence and then locks fields by mode. Order
        /// matters: dependent lists are rebound through their change handlers before values are
        /// selected, and ManejoOpcionesInterfaz runs before the dates are written because it may
        /// blank them.
        /// </summary>
        private void CargarDatos(decimal NumVinculacion, decimal SecuenciaAusencia, string sModo)
        {
            try
            {
                using (AusenciaBD Ausencia = new AusenciaBD(Motor))
                {
                    Ausencia.Seleccionar(NumVinculacion, SecuenciaAusencia);
                    AusenciaDs.Ausencia_TSSDataTable dt = (AusenciaDs.Ausencia_TSSDataTable)Ausencia.DataSource;
                    // Exactly one row is expected. Zero or several rows raise an
                    // ApplicationException, and the catch below shows it as "No se puede editar"
                    // with the row count.
                    if (dt.Rows.Count == 1)
                    {
                        AusenciaDs.Ausencia_TSSRow dr = (AusenciaDs.Ausencia_TSSRow)dt.Rows[0];
                        txtCodEmpleado.Text = dr.CodEmpleado.ToString();
                        // Calling the handler directly binds the employee's vinculaciones so that
                        // FindByValue on the next line has items to search.
                        txtCodEmpleado_TextChanged(txtCodEmpleado.Text, EventArgs.Empty); // para que traiga lavinculación del Empleado
                        ddlVinculacion.SelectedIndex = ddlVinculacion.Items.IndexOf(ddlVinculacion.Items.FindByValue(dr.NumVinculacion.ToString()));
                        ddlCodAusenciaTipo.SelectedIndex = ddlCodAusenciaTipo.Items.IndexOf(ddlCodAusenciaTipo.Items.FindByValue(dr.CodAusenciaTipo.ToString()));
                        // Rebinds subtypes for the stored type before the stored subtype is
                        // selected. Without this call the subtype list would still hold the
                        // default type's items.
                        ddlCodAusenciaTipo_SelectedIndexChanged(ddlCodAusenciaTipo.SelectedItem, EventArgs.Empty); // para que traiga la subtipoausencia
                        ddlCodAusenciaSubTipo.SelectedIndex = ddlCodAusenciaSubTipo.Items.IndexOf(ddlCodAusenciaSubTipo.Items.FindByValue(dr.CodAusenciaSubTipo.ToString()));
                        //Manejo interfaz****************
                        string horasAusenciasubTipo = Ausencia.horasAusenciaSubTipo(dr.CodAusenciaTipo, dr.CodAusenciaSubTipo);
                        // Placed before the date writes because in hour mode it blanks start, end,
                        // occurrence and day fields. Writing them first would lose them.
                        ManejoOpcionesInterfaz();
                        decimal valor = 0m;
                        // Hour subtypes keep the time with format "g" and show hours with two
                        // decimals. Day subtypes keep only the short date and truncate the day
                        // counts, so a stored 15.00 shows as "15".
                        if (horasAusenciasubTipo == "S")
                        {
                            txtFechaInicio.Text = string.Format("{0:g}", dr.FechaInicio);
                            txtFechaFin.Text = string.Format("{0:g}", dr.FechaFin);
                            valor = decimal.Parse(dr.Horas.ToString());
                            txtHoras.Text = valor.ToString("F2");
                        }
                        else
                        {
                            txtFechaInicio.Text = dr.FechaInicio.ToShortDateString();
                            txtFechaFin.Text = dr.FechaFin.ToShortDateString();
                            valor = decimal.Parse(dr.DiasCalendario.ToString());
                            txtDiasCalendario.Text = Math.Truncate(valor).ToString();
                            valor = decimal.Parse(dr.DiasHabiles.ToString());
                            txtDiasHabiles.Text = Math.Truncate(valor).ToString();
                        }

                        ddlEsProrroga.SelectedIndex = ddlEsProrroga.Items.IndexOf(ddlEsProrroga.Items.FindByValue(dr.EsProrroga.ToString()));
                        txtSecuenciaAusencia.Text = dr.SecuenciaAusencia.ToString();
                        txtVinculacionDet.Text = dr.VinculacionDet.ToString();
                        ddlCodAusenciaEstado.SelectedIndex = ddlCodAusenciaEstado.Items.IndexOf(ddlCodAusenciaEstado.Items.FindByValue(dr.CodAusenciaEstado.ToString()));
                        // A missing reference is left empty in mode U. In mode A it defaults to
                        // the record's own sequence, so the confirm or annul call refers back to
                        // this absence.
                        if (!dr.IsCodAusenciaRefNull())
                            txtCodAusenciaRef.Text = dr.CodAusenciaRef.ToString();
                        else if (sModo == "A")
                            txtCodAusenciaRef.Text = dr.SecuenciaAusencia.ToString();
                        if (!dr.IsFechaTranscripcionNull())
                            txtFechaTranscripcion.Text = dr.FechaTranscripcion.ToShortDateString();
                        if (!dr.IsCodDiagnosticoTipoNull())
                        {
                            txtCodTipoDiagnostico.Text = dr.CodDiagnosticoTipo.ToString();
                            // Called directly so that the diagnosis description is looked up and
                            // shown next to the stored code.
                            txtCodTipoDiagnostico_TextChanged(txtCodTipoDiagnostico.Text, EventArgs.Empty);
                        }
                        if (!dr.IsRegistroMedicoNull()) txtRegistroMedico.Text = dr.RegistroMedico.ToString();
                        if (!dr.IsFechaSolicitudPermisoNull()) txtFechaSolicitudPermiso.Text = dr.FechaSolicitudPermiso.ToShortDateString();
                        if (!dr.IsMotivoPermisoNull()) txtMotivo.Text = dr.MotivoPermiso.ToString();
                        if (!dr.IsFechaActoAdministrativoNull()) txtFechaActoAdministrativo.Text = dr.FechaActoAdministrativo.ToShortDateString();
                        if (!dr.IsNumeroActoAdministrativoNull()) txtNumeroActoAdministrativo.Text = dr.NumeroActoAdministrativo;
                        if (!dr.IsNumeroIncapacidadNull()) txtNumeroIncapacidad.Text = dr.NumeroIncapacidad.ToString();
                        if (!dr.IsCodActoAdministrativoNull())
                            ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(dr.CodActoAdministrativo.ToString()));
                        if (!dr.IsProrrogaSecuenciaNull())
                        {
                            txtProrrogaSecuencia.Text = dr.ProrrogaSecuencia.ToString();
                            // Fills the referenced absence description from Ausencia_VISS using
                            // this vinculación and the extension sequence. LeerEscalar falls back
                            // to "" when nothing is returned.
                            txtAusencia.Text = Motor.LeerEscalar("SELECT Ausencia FROM Ausencia_VISS WHERE NumVinculacion = " + NumVinculacion.ToString() + " AND SecuenciaAusencia = " + decimal.Parse(txtProrrogaSecuencia.Text).ToString(), "").ToString();
                        }

                        if (!dr.IsEstadoNull())
                        {
                            txtEstado.Text = dr.Estado;
                            // State N maps to the unconfirmed box. State H disables saving
                            // altogether and marks the historic box, which later skips the
                            // schedule and frequency checks.
                            if (dr.Estado == "N")
                                chkNoConfirmado.Checked = true;
                            if (dr.Estado == "H")
                            {
                                lblMensajes.Text = "No se puede Editar la novedad. Novedad con Estado Histórico";
                                btnAceptar.Enabled = false;
                                chkHistorico.Checked = true;
                            }
                        }
                        if (!dr.IsFechaOcurrenciaNull())
                        {
                            if (horasAusenciasubTipo == "S")
                                txtFechaOcurrencia.Text = string.Format("{0:g}", dr.FechaOcurrencia);
                            else
                                txtFechaOcurrencia.Text = dr.FechaOcurrencia.ToShortDateString();
                            // Derives txtFechaFinOcurrencia from the occurrence date just written
                            // and the hours or calendar days filled above. That is why this call
                            // comes after those fields are set.
                            txtFechaOcurrencia_TextChanged(horasAusenciasubTipo == "S" ? true : false);
                        }
                        // The reference search is filtered by the now-selected vinculación, type
                        // and subtype. The same filter is rebuilt when the extension choice
                        // changes.
                        BtnRefEscalafonSolicitud.Attributes.Add("onclick",
                            BuscarJs.BuscarRefAusenciaConPostBackIl(" NumVinculacion=" + ddlVinculacion.SelectedItem.Value +
                            " and AusenciaTipo=" + ddlCodAusenciaTipo.SelectedItem.Value +
                            " and AusenciaSubTipo=" + ddlCodAusenciaSubTipo.SelectedItem.Value, txtProrrogaSecuencia.ClientID, txtAusencia.ClientID));
                        if (!dr.IsObsNull()) txtObs.Text = dr.Obs.ToString();
                        //Ciudad de Expedicion
                        if (!dr.IsCodCiudadEntidadNull())
                        {
                            txtCodCiudadExpedicion.Text = Convert.ToString(dr.CodCiudadEntidad);
                            // Both code boxes are followed by their change handlers so that city
                            // and health entity descriptions appear next to the stored codes.
                            txtCodCiudadExpedicion_TextChanged(txtCodCiudadExpedicion.Text, EventArgs.Empty);
                        }
                        // EPS que nos envía el Empleado
                        if (!dr.IsCodEntidadNull())
                        {
                            txtCodEntidadDeSalud.Text = Convert.ToString(dr.CodEntidad);
                            txtCodEntidadDeSalud_TextChanged(txtCodEntidadDeSalud.Text, EventArgs.Empty);
                        }
                        //Entidad Expide
                        if (!dr.IsCodTipoEntidadExpideNull())
                        {
                            // The issuing-entity list is selected by position equal to the stored
                            // code, unlike the other lists here, which are selected by value.
                            ddlCodEntiedadExpide.SelectedIndex = (int)dr.CodTipoEntidadExpide;
                            // Logica para ver si se habilita campo nueva entidad
                            if (ddlCodEntiedadExpide.SelectedItem.Text == "Otra ¿Cuál?")
                            {
                                txtOtraEntidad.Text = dr.OtraEntidad;
                                hdOcultarEntidad.Value = Motor.LeerConfiguracion(0, "1");
                                hdMostrarOtraEntidad.Value = Motor.LeerConfiguracion(0, "1");
                            }
                            else
                            {
                                hdOcultarEntidad.Value = Motor.LeerConfiguracion(0, "0");
                                hdMostrarOtraEntidad.Value = Motor.LeerConfiguracion(0, "0");
                            }
                        }
                        // Employee, vinculación and type cannot be changed after loading in either
                        // mode.
                        txtCodEmpleado.Enabled = false;
                        ddlVinculacion.Enabled = false;
                        btnCodEmpleado.Enabled = false;
                        ddlCodAusenciaTipo.Enabled = false;
                        // Mode U freezes dates, amounts, subtype and extension fields. A record in
                        // state A additionally freezes every remaining input and the save button.
                        if (sModo == "U")
                        {
                            txtFechaInicio.Enabled = false;
                            txtFechaFin.Enabled = false;
                            txtFechaOcurrencia.Enabled = false;
                            txtDiasCalendario.Enabled = false;
                            txtHoras.Enabled = false;
                            ddlCodAusenciaSubTipo.Enabled = false;
                            btnCalcular.Enabled = false;
                            ddlEsProrroga.Enabled = false;
                            ddlCodSituacionLaboral.Enabled = false;
                            txtDiasHabiles.Enabled = false;
                            if (txtEstado.Text == "A")
                            {
                                btnCalcular.Enabled = false;
                                txtFechaOcurrencia.Enabled = false;
                                ddlEsProrroga.Enabled = false;
                                ddlCodSituacionLaboral.Enabled = false;
                                chkNoConfirmado.Enabled = false;
                                txtProrrogaSecuencia.Enabled = false;
                                BtnRefEscalafonSolicitud.Enabled = false;
                                txtAusencia.Enabled = false;
                                txtCodTipoDiagnostico.Enabled = false;
                                BtnTipoDiagnostico.Enabled = false;
                                txtTipoDiagnostico.Enabled = false;
                                txtRegistroMedico.Enabled = false;
                                txtNumeroIncapacidad.Enabled = false;
                                txtFechaSolicitudPermiso.Enabled = false;
                                txtMotivo.Enabled = false;
                                ddlCodActoAdministrativo.Enabled = false;
                                txtFechaActoAdministrativo.Enabled = false;
                                txtNumeroActoAdministrativo.Enabled = false;
                                txtObs.Enabled = false;
                                txtFechaTranscripcion.Enabled = false;
                                btnAceptar.Enabled = false;
                            }
                        }
                        else //sModo=="A" Confirmar o Anular
                        {
                            // Mode A stores "subtype|start|end" in the session. btnAceptar_Click
                            // compares it with the posted values to decide whether the record
                            // changed, then reopens those fields for editing.
                            string sCambio = ddlCodAusenciaSubTipo.SelectedValue + "|" + txtFechaInicio.Text + "|" + txtFechaFin.Text;
                            Session["Cambio"] = sCambio;
                            txtFechaInicio.Enabled = true;
                            txtFechaFin.Enabled = true;
                            txtFechaOcurrencia.Enabled = true;
                            txtDiasCalendario.Enabled = true;
                            txtHoras.Enabled = true;
                            ddlCodAusenciaSubTipo.Enabled = true;
                            btnCalcular.Enabled = true;
                            ddlEsProrroga.Enabled = true;
                            ddlCodSituacionLaboral.Enabled = true;
                            txtDiasHabiles.Enabled = true;
                        }
                    }
                    else
                    {
                        throw (new ApplicationException("No se puede editar. Registros leidos=" + dt.Rows.Count.ToString()));
                    }
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Runs during Init, before Page_Load. It builds the Motor that every later query and
        /// transaction uses from the session certificate, then the employee description lookup that
        /// shares it.
        /// </summary>
        private void AusenciaUC_Init(object sender, System.EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Validates the typed employee code, binds that employee's vinculaciones and sets the
        /// save-button warning for the labor situation. Any failure ends in a message in
        /// lblMensajes.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                string sDescripcion = "";
                lblMensajes.Text = "";
                txtEmpleado.Text = "";
                string sMsje = "";
                // A non-numeric or empty code goes straight to the "no es válido" exception and
                // leaves the previous vinculación list untouched.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    // A non-empty description from the lookup is used only as proof that the
                    // employee exists.
                    if (sDescripcion != "")
                    {
                        VinculacionesLsSel2 lsVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        lsVinculaciones.CargarDatos();
                        ddlVinculacion.DataSource = lsVinculaciones.DataSource;
                        ddlVinculacion.DataTextField = lsVinculaciones.DataTextField;
                        ddlVinculacion.DataValueField = lsVinculaciones.DataValueField;
                        ddlVinculacion.DataBind();

                        try
                        {
                            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                            {
                                // Same check as ddlVinculacion_TextChanged, applied to the
                                // vinculación selected right after binding, which is the first one
                                // in the list.
                                var situacionLaboral = vinculacionDetBD.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                                    Convert.ToDecimal(vinculacionDetBD.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                                string[] por = Motor.LeerConfiguracion(6009, "0").Split(',');
                                for (int i = 0; i < por.Length; i++)
                                {
                                    if (Convert.ToDecimal(situacionLaboral) == Convert.ToDecimal(por[i].Trim()))
                                    {
                                        btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es "
                                            + vinculacionDetBD.DescripcionSituacionLaboral((decimal)situacionLaboral) + ". ¿Desea ingresar la informacion?', 'warning');";
                                        i = por.Length;
                                    }
                                    else
                                    {
                                        btnAceptar.OnClientClick = "";
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else throw (new ApplicationException("El Empleado no existe"));
                }
                else
                {
                    throw (new ApplicationException("El Código del Empleado no es válido"));
                }
                lblMensajes.Text = sMsje;
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Reloads subtypes for the chosen type, then reapplies the panel rules for the first
        /// subtype of the new list.
        /// </summary>
        private void ddlCodAusenciaTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                lsAusenciaSubTipo = new EvbeLio.SS.BD.AusenciaSubTipoLsSel(Motor, false, "S", ddlCodAusenciaTipo.SelectedItem.Value);
                lsAusenciaSubTipo.AgregarSeleccionar = true;
                lsAusenciaSubTipo.CargarDatos();
                ddlCodAusenciaSubTipo.DataSource = lsAusenciaSubTipo.DataSource;
                ddlCodAusenciaSubTipo.DataTextField = lsAusenciaSubTipo.DataTextField;
                ddlCodAusenciaSubTipo.DataValueField = lsAusenciaSubTipo.DataValueField;
                ddlCodAusenciaSubTipo.DataBind();
                ManejoOpcionesInterfaz();
            }

            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Switches both hidden flags for the "Otra ¿Cuál?" option and clears the free-text entity
        /// and health entity code on every change. A previous choice cannot leak into the save.
        /// </summary>
        private void ddlCodEntiedadExpide_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (ddlCodEntiedadExpide.SelectedItem.Text == "Otra ¿Cuál?")
                {
                    hdMostrarOtraEntidad.Value = Motor.LeerConfiguracion(0, "1");
                    hdOcultarEntidad.Value = Motor.LeerConfiguracion(0, "1");
                }
                else
                {
                    hdMostrarOtraEntidad.Value = Motor.LeerConfiguracion(0, "0");
                    hdOcultarEntidad.Value = Motor.LeerConfiguracion(0, "0");
                }
                txtOtraEntidad.Text = string.Empty;
                txtCodEntidadDeSalud.Text = string.Empty;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Validates the form and saves according to sModo. Optional values start as DBNull.Value
        /// so that empty inputs reach the database as nulls. Validation messages go to lblMensajes
        /// without saving, while checks that throw roll back any open transaction in the outer
        /// catch.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMsje = "";
            string[] sCambio;
            object oCodProrroga = DBNull.Value;
            object sRegistroMedico = DBNull.Value;
            object dFechaSolicitudPermiso = DBNull.Value;
            object sMotivo = DBNull.Value;
            object dFechaFin = DBNull.Value;
            object oNumeroIncapacidad = DBNull.Value;
            object sObs = DBNull.Value;
            object codActoAdministrativo = DBNull.Value;
            object sDireccionResidenciaTemporal = DBNull.Value;
            object dFechaTranscripcio = DBNull.Value;
            object fechaActoAdministrativo = DBNull.Value;
            object numeroActoAdministrativo = DBNull.Value;
            object OCodSituacionLaboral = DBNull.Value;
            object sMunicipioDesplazado = DBNull.Value;
            object sCorregimiento = DBNull.Value;
            object sResguardo = DBNull.Value;
            int iOpcionesAusenciaSubTipo;
            string sEsHorasAusenciaSubTipo;
            object oCodAusenciaRef = DBNull.Value;
            object sFechaOcurrencia = DBNull.Value;
            object codEntidadExpide = DBNull.Value;
            object codTipoEntidadExpide = DBNull.Value;
            object codCiudadEntidad = DBNull.Value;
            object codEntidad = DBNull.Value;
            object otraEntidad = DBNull.Value;
           
            
            try
            {
                // An empty value here is the placeholder item that AgregarSeleccionar adds.
                // Without a real type and subtype the option lookups below could not parse them.
                if (ddlCodAusenciaTipo.SelectedValue.Equals(string.Empty))
                    throw (new ApplicationException("Ausencia Tipo no válido."));
                if (ddlCodAusenciaSubTipo.SelectedValue.Equals(string.Empty))
                    throw (new ApplicationException("Ausencia Subtipo no válido."));

                using (AusenciaPrc Ausencia = new AusenciaPrc(Motor))
                {
                    // The subtype's option bits are read once: bit 1 allows extensions, 2 requires
                    // the administrative act, 8 enables diagnosis, 16 enables the permission
                    // request, 32 enables calendar days. EsHoras selects hour-based or day-based
                    // validation.
                    iOpcionesAusenciaSubTipo = (int)Ausencia.OpcionesAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue),
                        decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));
                    sEsHorasAusenciaSubTipo = Ausencia.EsHorasAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));
                }
                UtilHGBD Util = new UtilHGBD(Motor);
                bool esOblig = Util.EsObligatorio(sCodObligatorioOcurrencia);
                // The checks are separate if-chains, so a later failing chain overwrites an
                // earlier message. Example: empty employee code and empty calendar days end with
                // the calendar-days message only.
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    sMsje = "El Código del Empleado no es válido";
                else if (txtFechaInicio.Text == "")
                    sMsje = "Se requiere de una Fecha Inicial";
                else if (txtFechaFin.Text == "")
                    sMsje = "Se requiere de una Fecha Fin";
                // Hour subtypes validate dates as date-time and require hours. Day subtypes
                // require both day counts and validate plain dates. Either way the occurrence date
                // becomes required when EsObligatorio is true.
                if (sEsHorasAusenciaSubTipo == "S")
                {
                    if (txtHoras.Text == "")
                        sMsje = "Se debe ingresar Horas";
                    else if (!Validar.EsNumero(txtHoras.Text))
                        sMsje = "El Número de Horas no es válido";
                    else if (txtFechaOcurrencia.Text != "" && !Validar.EsFechaHora(txtFechaOcurrencia.Text))
                        sMsje = "La Fecha de Ocurrencia NO es válida";
                    else if (esOblig && txtFechaOcurrencia.Text == "")
                        sMsje = "Se debe ingresar una Fecha de Ocurrencia";
                    else if (txtFechaInicio.Text != "" && !Validar.EsFechaHora(txtFechaInicio.Text))
                        sMsje = "La Fecha Inicio no es válida";
                    else if (txtFechaFin.Text != "" && !Validar.EsFechaHora(txtFechaFin.Text))
                        sMsje = "La Fecha Final no es válida";
                }
                else
                {
                    if (txtDiasCalendario.Text == "")
                        sMsje = "Debe ingresar el Número de Dias calendario";
                    else if (txtDiasHabiles.Text == "")
                        sMsje = "Debe ingresar el Número de Dias Habiles";
                    else if (!Validar.EsNumero(txtDiasCalendario.Text))
                        sMsje = "El Número de Dias calendario no es válido";
                    else if (!Validar.EsNumero(txtDiasHabiles.Text))
                        sMsje = "El Número de Dias habiles no es válido";
                    else if (txtFechaOcurrencia.Text != "" && !Validar.EsFecha(txtFechaOcurrencia.Text))
                        sMsje = "La Fecha de Ocurrencia NO es válida";
                    else if (esOblig && txtFechaOcurrencia.Text == "")
                        sMsje = "Se debe ingresar una Fecha de Ocurrencia";
                    else if (txtFechaInicio.Text != "" && !Validar.EsFecha(txtFechaInicio.Text))
                        sMsje = "La Fecha Inicio no es válida";
                    else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                        sMsje = "La Fecha Final no es válida";
                }

                if (txtFechaTranscripcion.Text != "" && !Validar.EsFecha(txtFechaTranscripcion.Text))
                    sMsje = "La Fecha de Transcripcion NO es válida";
                else if (txtFechaSolicitudPermiso.Text != "" && !Validar.EsFecha(txtFechaSolicitudPermiso.Text))
                    sMsje = "La Fecha solicitud no es válida";
                else if (ddlVinculacion.Items.Count == 0)
                    sMsje = "Error . Este empleado no posee ninguna vinculacion a planta.";

                // These optional codes are parsed without validation. A non-numeric value throws
                // FormatException, which the outer catch reports.
                if (txtCodCiudadExpedicion.Text != "")
                    codCiudadEntidad = decimal.Parse(txtCodCiudadExpedicion.Text);
                if (txtCodEntidadDeSalud.Text != "")
                    codEntidad = decimal.Parse(txtCodEntidadDeSalud.Text);
                if (!string.IsNullOrWhiteSpace(txtOtraEntidad.Text))
                    otraEntidad = txtOtraEntidad.Text;
                // A non-blank issuing-entity value stores both the visible text and the value. The
                // placeholder leaves both as DBNull.
                if (!string.IsNullOrWhiteSpace(ddlCodEntiedadExpide.SelectedItem.Value))
                {
                    codEntidadExpide = ddlCodEntiedadExpide.SelectedItem.Text;
                    codTipoEntidadExpide = ddlCodEntiedadExpide.SelectedValue;
                }

                // With option bit 2 the administrative act, its date and its number become
                // required and are captured here for the save.
                if ((iOpcionesAusenciaSubTipo & 2) == 2)
                {
                    if (ddlCodActoAdministrativo.SelectedItem.Value == "") sMsje = "Se requiere el Acto Administrativo";
                    else codActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    if (txtFechaActoAdministrativo.Text == "" && !Validar.EsFecha(txtFechaActoAdministrativo.Text))
                        sMsje = "La Fecha del Acto Administrativo NO es Valida";
                    else fechaActoAdministrativo = DateTime.Parse(txtFechaActoAdministrativo.Text).ToShortDateString();
                    if (txtNumeroActoAdministrativo.Text == "") sMsje = "El Numero del Acto Administrativo NO es Valido";
                    else numeroActoAdministrativo = txtNumeroActoAdministrativo.Text;
                }
                // When the diagnosis panel is enabled the diagnosis code is required. It is
                // carried to the save in sDireccionResidenciaTemporal, which sits in that argument
                // position of Insertar, Actualizar and Anular.
                if (pnlDiagnostico.Enabled)
                {
                    if (txtCodTipoDiagnostico.Text == "") sMsje = "El Codigo de Diagnostico NO es Valido";
                    else sDireccionResidenciaTemporal = txtCodTipoDiagnostico.Text;
                    if (txtCodTipoDiagnostico.Text != "") sDireccionResidenciaTemporal = txtCodTipoDiagnostico.Text;
                }
                // Configuration 6454 is compared with Contains against the type value, a substring
                // test and not an equality test. For matching types the occurrence date must not
                // fall after the end of the current pay frequency, unless the frequency code is 0.
                var codAusencIncapacidad = Motor.LeerConfiguracion(6454, "0");
                if (ddlCodAusenciaTipo.SelectedValue.Contains(codAusencIncapacidad))
                {
                    using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                    {
                        var numVinculacionDet = clasesGenerales.VinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                        var codFrecuenciaPago = clasesGenerales.ObtenerCodFrecuencia(decimal.Parse(ddlVinculacion.SelectedItem.Value), numVinculacionDet);
                        if (codFrecuenciaPago != 0)
                        {
                            if (Fecha.ParseFecha(txtFechaOcurrencia.Text) > DateTime.Parse(clasesGenerales.FechaFinFrecuencia_TCL(codFrecuenciaPago)))
                                sMsje = "La fecha inicio ocurrencia es mayor a la frecuencia de pago";
                        }
                    }
                }

                // An extension must point to the absence it extends.
                if (ddlEsProrroga.SelectedItem.Value == "S")
                {
                    if (txtProrrogaSecuencia.Text == "") sMsje = "El campo de referencia a prorroga NO es valido";
                }

                // The save path runs only when no validation message was set. Otherwise the last
                // message is shown and nothing is written.
                if (sMsje == "")
                {
                    if (txtRegistroMedico.Text != "") sRegistroMedico = txtRegistroMedico.Text;
                    if (txtFechaSolicitudPermiso.Text != "") dFechaSolicitudPermiso = txtFechaSolicitudPermiso.Text;
                    if (txtProrrogaSecuencia.Text != "") oCodProrroga = txtProrrogaSecuencia.Text;
                    if (txtObs.Text != "") sObs = txtObs.Text;
                    if (txtNumeroIncapacidad.Text != "") oNumeroIncapacidad = txtNumeroIncapacidad.Text;
                    if (txtMotivo.Text != "") sMotivo = txtMotivo.Text;
                    if (txtFechaFin.Text != "") dFechaFin = txtFechaFin.Text;                    
                    if (txtFechaOcurrencia.Text != "") sFechaOcurrencia = txtFechaOcurrencia.Text;
                    if (txtFechaTranscripcion.Text != "") dFechaTranscripcio = txtFechaTranscripcion.Text;
                    if (txtEstado.Text != "") oEstado = txtEstado.Text;
                    if (ddlCodActoAdministrativo.SelectedItem.Value != "") codActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                    if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text))
                        fechaActoAdministrativo = DateTime.Parse(txtFechaActoAdministrativo.Text).ToShortDateString();
                    if (txtNumeroActoAdministrativo.Text != "") numeroActoAdministrativo = txtNumeroActoAdministrativo.Text;
                    if (ddlCodSituacionLaboral.SelectedValue != "") OCodSituacionLaboral = decimal.Parse(ddlCodSituacionLaboral.SelectedValue);
                    // Replaces the text end date copied above with a parsed DateTime, as date-time
                    // for hour subtypes and as a plain date otherwise. Later checks receive this
                    // typed value.
                    if (txtFechaFin.Text == "") dFechaFin = DBNull.Value; else dFechaFin = sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaFin.Text) : Fecha.ParseFecha(txtFechaFin.Text);
                    if (txtCodAusenciaRef.Text != "") oCodAusenciaRef = decimal.Parse(txtCodAusenciaRef.Text);

                    // Created outside a using block so that every branch below, including early
                    // returns, reaches the finally that disposes it.
                    AusenciaPrc prcAusencia = new AusenciaPrc(Motor);
                    try
                    {
                        // The schedule check fills fechaCronograma with the schedule's start date.
                        // For historic records it is skipped and the date stays DateTime.MinValue.
                        DateTime fechaCronograma = DateTime.MinValue;
                        if (!chkHistorico.Checked)
                            prcAusencia.ValidarCronograma(decimal.Parse(ddlVinculacion.SelectedItem.Value), DateTime.Parse(txtFechaInicio.Text), out fechaCronograma);
                        if (sModo == "I")
                        {
                            // Insert requires the start date to equal the schedule date exactly.
                            // The alert is shown and the method returns before any transaction
                            // begins.
                            if (!chkHistorico.Checked && fechaCronograma != DateTime.Parse(txtFechaInicio.Text))
                            {
                                MostrarMensajes("No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + fechaCronograma.ToShortDateString(), ExcepcionTipo.Alerta);
                                return;
                            }
                            // Unconfirmed entries skip the retirement, overlap, vacation and
                            // pay-frequency checks. The overlap check through
                            // validarAusenciaCruzada still runs.
                            if (!chkNoConfirmado.Checked)
                            {
                                SeEncuentraNovedadesCruzadas(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                    sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaInicio.Text) : Fecha.ParseFecha(txtFechaInicio.Text),
                                    dFechaFin,
                                    sFechaOcurrencia,
                                    sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasCalendario.Text),
                                    sModo);
                              
                                // Vacation overlap is checked over the occurrence span: occurrence
                                // plus calendar days minus one, or just the occurrence instant for
                                // hour subtypes. Example: occurrence on the 10th with 3 days
                                // checks the 10th to the 12th. A true result means the vacations
                                // will be interrupted.
                                bInterrumpir = ValidaFechaVacacionesCruzadas(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                    sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaOcurrencia.Text) : Fecha.ParseFecha(txtFechaOcurrencia.Text),
                                    sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaOcurrencia.Text): DateTime.Parse(txtFechaOcurrencia.Text).AddDays(int.Parse(txtDiasCalendario.Text) - 1));
                                    
                                if((!chkHistorico.Checked) && !chkReliq.Checked)
                                    ValidarFrecuenciaPago(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaInicio.Text) : Fecha.ParseFecha(txtFechaInicio.Text),
                                        dFechaFin);
                            }
                            prcAusencia.validarAusenciaCruzada(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaInicio.Text) : DateTime.Parse(txtFechaInicio.Text),
                                sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaFin.Text) : DateTime.Parse(txtFechaFin.Text), sModo);

                            // True only when the occurrence differs from the start and the saved
                            // end differs from the occurrence's derived end. Example: start 1st,
                            // end 5th, occurrence 3rd with 3 days gives end 5th and no check; 5
                            // days gives the 7th and triggers it.
                            bool fechaDifente = (sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaOcurrencia.Text) : Fecha.ParseFecha(txtFechaOcurrencia.Text))
                                 != (sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaInicio.Text) : Fecha.ParseFecha(txtFechaInicio.Text))
                                          ?
                                          DateTime.Parse(dFechaFin.ToString()) != (sEsHorasAusenciaSubTipo == "S" ? DateTime.Parse(txtFechaFinOcurrencia.Text) : DateTime.Parse(txtFechaOcurrencia.Text).AddDays(int.Parse(txtDiasCalendario.Text) - 1))
                                          :
                                          false;
                            if (fechaDifente)
                            {
                                using (VacacionesTomadas2Prc vacacionTomarPRC = new VacacionesTomadas2Prc(Motor))
                                {
                                    using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                                    {
                                        var numVinculacionDet = clasesGenerales.VinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                        var codFrecuenciaPago = clasesGenerales.ObtenerCodFrecuencia(decimal.Parse(ddlVinculacion.SelectedItem.Value), numVinculacionDet);
                                        // An interruption may not begin before the start of the
                                        // current pay frequency. Existing vacations in liquidation
                                        // that cross the start to end span also block the save.
                                        if (bInterrumpir && DateTime.Parse(txtFechaOcurrencia.Text) < DateTime.Parse(clasesGenerales.FechaIniFrecuencia_TCL(codFrecuenciaPago)))
                                            throw new ApplicationException("No se puede interrumpir vacaciones con fecha de ocurrencia menor a la frecuencia de pago");
                                    }
                                    if (vacacionTomarPRC.ExisteVacacionesQueCruzan(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        sEsHorasAusenciaSubTipo == "S" ? Fecha.ParseFechaHora(txtFechaInicio.Text) : Fecha.ParseFecha(txtFechaInicio.Text), DateTime.Parse(dFechaFin.ToString())))
                                        throw new ApplicationException("La fecha inicial y final se cruzan una novedad de vacaciones en liquidación.");
                                }
                            }

                            decimal model;

                            // Every write below, from the interruption to the overtime
                            // distribution, happens in this transaction. The outer catch rolls it
                            // back on any exception.
                            Motor.BeginTransaction();
                            if (bInterrumpir)
                            {
                                using (VacacionesInterrumpidasPrc vacInterrumpir = new VacacionesInterrumpidasPrc(Motor))
                                {
                                    // Loads the vacation processes that the occurrence span would
                                    // interrupt. The last flag is true when the new absence is an
                                    // extension.
                                    List<VacacionesTomadasE> listaProcesosInterrumpidos = vacInterrumpir.cargartomarvacaciones(DateTime.Parse(txtFechaOcurrencia.Text),
                                        DateTime.Parse(txtFechaFinOcurrencia.Text),
                                        decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        decimal.Zero, decimal.Zero, true, decimal.Zero, "", ddlEsProrroga.SelectedItem.Value == "S" ? true : false);
                                    decimal sumaDiasCalendario = 0, sumaDiasCalendario2 = 0;
                                    DateTime fechaIniInterrupcion = default(DateTime), fechaIniProceso = default(DateTime);
                                    bool esPrimerProceso = true;
                                    // Only lists with more than two processes are checked for
                                    // repeats. HashSet.Add returns false on a second copy of a
                                    // period, which stops the interruption.
                                    if (listaProcesosInterrumpidos.Count > 2)
                                    {
                                        HashSet<decimal> periodos = new HashSet<decimal>();
                                        foreach (var union in listaProcesosInterrumpidos)
                                        {
                                            if (!periodos.Add(union.PERIODO))
                                                throw new ApplicationException("No es posible interrumpir dos procesos con el mismo periodo");
                                        }
                                    }
                                    foreach (var datosVac in listaProcesosInterrumpidos)
                                    {
                                        using (VacacionesTomadas2Prc vacacionesTomar = new VacacionesTomadas2Prc(Motor))
                                        {
                                            var ausenciastotales = vacacionesTomar.CargarVacacionesDerechoXProceso(decimal.Parse(ddlVinculacion.SelectedItem.Value), datosVac.PROCESO, datosVac.PERIODO);

                                            for (int k = 0; k < ausenciastotales.Rows.Count; k++)
                                            {
                                                // Interruption and process start dates are taken
                                                // from the first process only. esPrimerProceso turns
                                                // false after that process's rows.
                                                if (esPrimerProceso)
                                                {
                                                    fechaIniInterrupcion = datosVac.FECHAINIINTERRUPCION;
                                                    fechaIniProceso = datosVac.FECHAINI;
                                                }
                                                // Converts each row's days to calendar days by type.
                                                // H counts the calendar span from process start to
                                                // that many business days later, plus one. D adds
                                                // days on a 30-day basis from fechaCronograma and
                                                // measures from the process start. Other types add
                                                // DIASTIEMPO as is. sumaDiasCalendario2 adds the
                                                // process DIAS for each row.
                                                if (datosVac.DIASTIPO == "H")
                                                {
                                                    sumaDiasCalendario = sumaDiasCalendario + Fecha.DateDiff("D", fechaIniProceso,
                                                        Util.SumaDiasHabiles(1, fechaIniProceso, Convert.ToInt32(ausenciastotales.Rows[k]["DIASTIEMPO"]))) + 1;
                                                }
                                                else if (datosVac.DIASTIPO == "D")
                                                {
                                                    sumaDiasCalendario = sumaDiasCalendario + Fecha.DateDiff("D", fechaIniProceso,
                                                        Fecha.SumaDias30(fechaCronograma, Convert.ToInt32(ausenciastotales.Rows[k]["DIASTIEMPO"])));
                                                }
                                                else
                                                    sumaDiasCalendario = sumaDiasCalendario + Convert.ToDecimal(ausenciastotales.Rows[k]["DIASTIEMPO"]);
                                                sumaDiasCalendario2 = sumaDiasCalendario2 + datosVac.DIAS;
                                            }
                                        }

                                        esPrimerProceso = false;
                                    }

                                    // Blocks interrupting a whole period. Example: both sums 15,
                                    // 15 or more requested calendar days and an interruption
                                    // starting on the process start all match the first condition,
                                    // so the user is pointed to a postponement.
                                    if ((sumaDiasCalendario == sumaDiasCalendario2 && decimal.Parse(txtDiasCalendario.Text) >= sumaDiasCalendario && fechaIniInterrupcion == fechaIniProceso) ||
                                        (sumaDiasCalendario2 >= sumaDiasCalendario && DateTime.Parse(txtFechaOcurrencia.Text) < fechaIniProceso))
                                        throw (new ApplicationException("No es posible realizar la interrupción de un periodo completo, Validar la opción de Aplazamiento"));

                                    // The labor situation is parsed from its text form. DBNull
                                    // gives an empty string that decimal.Parse rejects, so a
                                    // situation must be selected when vacations are interrupted.
                                    vacInterrumpir.Insertar(new VacacionesInterrumpidas_MCL
                                    {
                                        NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        CODAUSENCIASUBTIPO = decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value),
                                    },
                                        listaProcesosInterrumpidos,
                                        decimal.Parse(ddlCodAusenciaTipo.SelectedItem.Value),
                                        codActoAdministrativo,
                                        fechaActoAdministrativo,
                                        numeroActoAdministrativo,
                                        DateTime.Parse(sFechaOcurrencia.ToString()),
                                        DateTime.Parse(txtFechaFinOcurrencia.Text),
                                        true,
                                        decimal.Parse(OCodSituacionLaboral.ToString()),
                                        oEstado.ToString(),
                                        ddlEsProrroga.SelectedItem.Value == "S" ? true : false,
                                        DateTime.Parse(sFechaOcurrencia.ToString()),
                                        DateTime.Parse(txtFechaFinOcurrencia.Text),
                                        "",
                                        false,
                                        decimal.Parse(txtDiasHabiles.Text));
                                }
                            }

                            // The returned number is the new absence's key and is later passed to
                            // DescuentoDominical. Hour subtypes save zero day counts, day subtypes
                            // save zero hours.
                            model = prcAusencia.Insertar(
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(ddlCodAusenciaTipo.SelectedItem.Value),
                                decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value),
                                DateTime.Parse(txtFechaInicio.Text),
                                DateTime.Parse(txtFechaFin.Text),
                                sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasCalendario.Text),
                                sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasHabiles.Text),
                                decimal.Parse(ddlCodAusenciaEstado.SelectedItem.Value),
                                ddlEsProrroga.SelectedItem.Value,
                                oCodProrroga,
                                sDireccionResidenciaTemporal,
                                sRegistroMedico,
                                dFechaSolicitudPermiso,
                                sMotivo,
                                codActoAdministrativo,
                                fechaActoAdministrativo,
                                numeroActoAdministrativo,
                                decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                sMunicipioDesplazado,
                                Motor.Certificado.Usuario,
                                sCorregimiento,
                                sResguardo,
                                sObs,
                                oNumeroIncapacidad,
                                sFechaOcurrencia,
                                oEstado,
                                OCodSituacionLaboral,
                                oCodAusenciaRef,
                                sModo,
                                dFechaTranscripcio,
                                false,
                                codCiudadEntidad,
                                codEntidad,
                                otraEntidad,
                                codTipoEntidadExpide,
                                null,
                                
                                false,
                                bInterrumpir,
                                sEsHorasAusenciaSubTipo == "S" ? decimal.Parse(txtHoras.Text) : decimal.Zero);

                            // The reliquidation runs from the occurrence date to the end of the
                            // current pay frequency. Without a frequency code it runs to the last
                            // day of the occurrence month: the first of the month, plus one month,
                            // minus one day, which is the 30th for a 30-day month.
                            if (chkReliq.Checked)
                            {
                                using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                                {
                                    var numVinculacionDet = clasesGenerales.VinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                    var codFrecuenciaPago = clasesGenerales.ObtenerCodFrecuencia(decimal.Parse(ddlVinculacion.SelectedItem.Value), numVinculacionDet);
                                    DateTime fechaFin = default(DateTime);
                                    if (codFrecuenciaPago != 0)
                                        fechaFin = DateTime.Parse(clasesGenerales.FechaFinFrecuencia_TCL(codFrecuenciaPago));
                                    
                                    if (fechaFin == default(DateTime))
                                    {
                                        fechaFin = new DateTime(Convert.ToDateTime(sFechaOcurrencia).Year, Convert.ToDateTime(sFechaOcurrencia).Month, 1).AddMonths(1).AddDays(-1);                                      
                                    }
                                    prcAusencia.InsertarNovedadReliq(new NovReliquidacion_MCL
                                    {
                                        NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                        FECHAINI = Convert.ToDateTime(sFechaOcurrencia),
                                        FECHAFIN = fechaFin,
                                        FECHALIQUIDACION= fechaFin
                                    });
                                }
                            }

                            // Runs before the commit so that the overtime distribution is part of
                            // the same transaction as the absence.
                            RegistrarDistribucionHoras(prcAusencia, codActoAdministrativo, fechaActoAdministrativo, numeroActoAdministrativo);
                            // With configuration 9104 set to "S", the Sunday discount is computed
                            // over the occurrence span for the absence just inserted.
                            if (Motor.LeerConfiguracion(9104, "N").Equals("S"))
                                prcAusencia.DescuentoDominical(Convert.ToDateTime(sFechaOcurrencia), Convert.ToDateTime(txtFechaFinOcurrencia.Text),
                                    decimal.Parse(ddlVinculacion.SelectedItem.Value), model);
                            Motor.CommitTransaction();
                            RedireccionDesdeCRUD("Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaFltUC&IDMM=SSAU&Modo=I", null, "S", "I");
                        }
                        else
                        {
                            // Update repeats the crossing and frequency checks. It always parses
                            // the dates as plain dates here, whatever the subtype.
                            if (sModo == "U")
                            {
                                if (!chkNoConfirmado.Checked)
                                {
                                    SeEncuentraNovedadesCruzadas(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                       Fecha.ParseFecha(txtFechaInicio.Text),
                                       dFechaFin,
                                       sFechaOcurrencia, sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasCalendario.Text), sModo);

                                    if (!chkHistorico.Checked)
                                        ValidarFrecuenciaPago(decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                            Fecha.ParseFecha(txtFechaInicio.Text),
                                            dFechaFin);
                                }
                                decimal oCodAusenciaSecuenciaRef = default(decimal);
                                if (txtCodAusenciaRef.Text != "")
                                    oCodAusenciaSecuenciaRef = decimal.Parse(txtCodAusenciaRef.Text.ToString());

                                // When the record references another absence, the schedule date
                                // comparison below is skipped and the result is passed to
                                // Actualizar.
                                bool esAusenciaRev = prcAusencia.ExisteAusenciaReferenciaUpdate(decimal.Parse(txtCodEmpleado.Text.ToString()),
                                    decimal.Parse(txtSecuenciaAusencia.Text.ToString()), oCodAusenciaSecuenciaRef);

                                if (!chkHistorico.Checked && fechaCronograma != DateTime.Parse(txtFechaInicio.Text) && !esAusenciaRev)
                                {
                                    MostrarMensajes("No hay un cronograma vigente para este tipo de novedad. Fecha inicial invalida. Debe ingresar una fecha igual o mayor a " + fechaCronograma.ToShortDateString(), ExcepcionTipo.Alerta);
                                    return;
                                }
                                // Day subtypes leave hours empty. "0" lets the decimal.Parse in
                                // the Actualizar call succeed.
                                if (string.IsNullOrWhiteSpace(txtHoras.Text)) txtHoras.Text = "0";

                                Motor.BeginTransaction();
                                dCodSecuencia = decimal.Parse(txtSecuenciaAusencia.Text);
                                prcAusencia.Actualizar(
                                    decimal.Parse(txtCodEmpleado.Text),

                                    dCodSecuencia,

                                    decimal.Parse(ddlCodAusenciaTipo.SelectedItem.Value),

                                    decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value),

                                    DateTime.Parse(txtFechaInicio.Text),

                                    DateTime.Parse(txtFechaFin.Text),

                                    sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasCalendario.Text),

                                    sEsHorasAusenciaSubTipo == "S" ? decimal.Zero : decimal.Parse(txtDiasHabiles.Text),

                                    decimal.Parse(ddlCodAusenciaEstado.SelectedItem.Value),

                                    ddlEsProrroga.SelectedItem.Value,

                                    oCodProrroga,
                                    sDireccionResidenciaTemporal,
                                    sRegistroMedico,
                                    dFechaSolicitudPermiso,
                                    sMotivo,
                                    codActoAdministrativo,
                                    fechaActoAdministrativo,
                                    numeroActoAdministrativo,
                                    decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                    decimal.Parse(txtVinculacionDet.Text),
                                    sMunicipioDesplazado,
                                    Motor.Certificado.Usuario,
                                    sCorregimiento,
                                    sResguardo,
                                    sObs,
                                    oNumeroIncapacidad,
                                    sFechaOcurrencia,
                                    oEstado,
                                    oCodAusenciaRef,
                                    dFechaTranscripcio,
                                    esAusenciaRev,
                                    codCiudadEntidad,
                                    codEntidad,
                                    otraEntidad,
                                    codTipoEntidadExpide,
                                    decimal.Parse(txtHoras.Text));

                                if (chkReliq.Checked)
                                {
                                    using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                                    {
                                        var numVinculacionDet = clasesGenerales.VinculacionDetActual(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                        var codFrecuenciaPago = clasesGenerales.ObtenerCodFrecuencia(decimal.Parse(ddlVinculacion.SelectedItem.Value), numVinculacionDet);
                                        DateTime fechaFin = default(DateTime);
                                        if (codFrecuenciaPago != 0)
                                            fechaFin = DateTime.Parse(clasesGenerales.FechaFinFrecuencia_TCL(codFrecuenciaPago));

                                        if (fechaFin == default(DateTime))
                                        {
                                            fechaFin = new DateTime(Convert.ToDateTime(sFechaOcurrencia).Year, Convert.ToDateTime(sFechaOcurrencia).Month, 1).AddMonths(1).AddDays(-1);
                                        }
                                        prcAusencia.InsertarNovedadReliq(new NovReliquidacion_MCL
                                        {
                                            NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                            FECHAINI = Convert.ToDateTime(sFechaOcurrencia),
                                            FECHAFIN = fechaFin,
                                            FECHALIQUIDACION = fechaFin
                                        });
                                    }
                                }

                                Motor.CommitTransaction();
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaFltUC&IDMM=SSAU&Modo=I", null, "S", "U");
                            }
                            else if (sModo == "A")
                            {
                                if (!chkNoConfirmado.Checked)
                                {
                                    if (!chkHistorico.Checked)
                                        ValidarFrecuenciaPago(decimal.Parse(ddlVinculacion.SelectedItem.Value), Fecha.ParseFecha(txtFechaInicio.Text),
                                            dFechaFin);
                                }
                                // The session value must exist, or ToString throws and the outer
                                // catch reports it. An empty string is treated as "||" so that the
                                // three-part comparison still works.
                                string cambio = Session["Cambio"].ToString();
                                if (!string.IsNullOrEmpty(cambio))
                                    sCambio = cambio.Split('|');
                                else
                                {
                                    cambio = "||";
                                    sCambio = cambio.Split('|');
                                }
                                // cambio becomes "S" when subtype, start or end differs from the
                                // loaded values. Otherwise it keeps the stored "subtype|start|end"
                                // text as it is passed to Anular.
                                if ((sCambio[0] != ddlCodAusenciaSubTipo.SelectedValue) || (sCambio[1] != txtFechaInicio.Text) || (sCambio[2] != txtFechaFin.Text))
                                    cambio = "S";
                                
                                Motor.BeginTransaction();

                                // Both day counts are parsed unconditionally in this call, so they
                                // must hold numbers when confirming or annulling.
                                prcAusencia.Anular(
                                    decimal.Parse(txtCodEmpleado.Text),

                                    decimal.Parse(ddlCodAusenciaTipo.SelectedItem.Value),

                                    decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value),

                                    DateTime.Parse(txtFechaInicio.Text),

                                    DateTime.Parse(txtFechaFin.Text),

                                    decimal.Parse(txtDiasCalendario.Text),

                                    decimal.Parse(txtDiasHabiles.Text),

                                    decimal.Parse(ddlCodAusenciaEstado.SelectedItem.Value),

                                    ddlEsProrroga.SelectedItem.Value,

                                    oCodProrroga,
                                    sDireccionResidenciaTemporal,
                                    sRegistroMedico,
                                    dFechaSolicitudPermiso,
                                    sMotivo,
                                    codActoAdministrativo,
                                    fechaActoAdministrativo,
                                    numeroActoAdministrativo,
                                    decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                    decimal.Parse(txtVinculacionDet.Text),
                                    sMunicipioDesplazado,
                                    Motor.Certificado.Usuario,
                                    sCorregimiento,
                                    sResguardo,
                                    sObs,
                                    oNumeroIncapacidad,
                                    sFechaOcurrencia,
                                    oEstado,
                                    oCodAusenciaRef,
                                    sModo,
                                    OCodSituacionLaboral,
                                    cambio,
                                    dFechaTranscripcio);

                                Motor.CommitTransaction();
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaFltUC&IDMM=SSAU&Modo=I", null, "S", "U");
                            }
                            else throw (new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa"));
                        }
                    }
                    finally
                    {
                        // Disposes the process object on every path out of the save, including the
                        // early returns after the schedule alert.
                        if (prcAusencia != null) ((IDisposable)prcAusencia).Dispose();
                    }
                }
                else lblMensajes.Text = sMsje;
            }
            catch (Exception Ex)
            {
                // Rolls back only when a transaction is open. Validation failures thrown before
                // BeginTransaction just show their message.
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Recomputes the end of the occurrence and is called directly, not wired as an event. It
        /// always clears the old end first, so a failure leaves it empty with a message.
        /// </summary>
        private void txtFechaOcurrencia_TextChanged(bool horas)
        {
            try
            {
                txtFechaFinOcurrencia.Text = "";
                if (horas)
                {
                    if (!txtFechaOcurrencia.Text.Equals(string.Empty) && Validar.EsFechaHora(txtFechaOcurrencia.Text))
                    {
                        if (!txtHoras.Text.Equals(string.Empty) && Validar.EsNumero(txtHoras.Text))
                        {
                            // Hours become whole minutes. Example: 1.5 hours gives 90 minutes, so
                            // an 08:00 occurrence ends at 09:30.
                            int minutos = (int)Math.Round((Convert.ToDouble(txtHoras.Text) * 60));
                            var time = TimeSpan.FromMinutes(minutos);
                            txtFechaFinOcurrencia.Text = string.Format("{0:g}", DateTime.Parse(txtFechaOcurrencia.Text).Add(time));
                        }
                        else
                            throw (new ApplicationException("Horas no valido."));
                    }
                    else
                        throw (new ApplicationException("Fecha Ocurrencia no valida."));
                }
                else
                {
                    if (!txtFechaOcurrencia.Text.Equals(string.Empty) && Validar.EsFecha(txtFechaOcurrencia.Text))
                    {
                        if (!txtDiasCalendario.Text.Equals(string.Empty) && Validar.EsNumero(txtDiasCalendario.Text))
                        {
                            // The occurrence day counts as day one. Example: the 10th with 3
                            // calendar days ends on the 12th.
                            txtFechaFinOcurrencia.Text = DateTime.Parse(txtFechaOcurrencia.Text).AddDays(int.Parse(txtDiasCalendario.Text) - 1).ToShortDateString();
                            
                        }
                        else
                            throw (new ApplicationException("Dias Calendario no valido."));
                    }
                    else
                        throw (new ApplicationException("Fecha Ocurrencia no valida."));
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Rebuilds the reference search filter for the current selection and reapplies panel
        /// rules, which enable or disable the reference fields from the new choice.
        /// </summary>
        private void ddlEsProrroga_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BtnRefEscalafonSolicitud.Attributes.Add("onclick", BuscarJs.BuscarRefAusenciaConPostBackIl(" NumVinculacion=" + ddlVinculacion.SelectedItem.Value +
                " and AusenciaTipo=" + ddlCodAusenciaTipo.SelectedItem.Value +
                " and AusenciaSubTipo=" + ddlCodAusenciaSubTipo.SelectedItem.Value, txtProrrogaSecuencia.ClientID, txtAusencia.ClientID));
            ManejoOpcionesInterfaz();

            // An extension needs a vinculación to refer to. Without one an alert is registered,
            // the choice is reset to N and the panel rules are applied again.
            if (ddlEsProrroga.SelectedItem.Value == "S" && ddlVinculacion.Items.Count == 0)
            {
                string script = "<script> alert('" + "No puede ser prorroga sin una Vinculacion, por favor revise estos datos." + "' ); </Script>";
                Page.RegisterStartupScript("Ventana", script);
                ddlEsProrroga.SelectedIndex = ddlEsProrroga.Items.IndexOf(ddlEsProrroga.Items.FindByValue("N"));
                ManejoOpcionesInterfaz();
            }

            if (ddlEsProrroga.SelectedValue == "S")
            {
                lblTotaldias.Visible = true;
                txtTotalDias.Visible = true;
            }
            else
            {
                lblTotaldias.Visible = false;
                txtTotalDias.Visible = false;
            }
        }

        /// <summary>
        /// Replaces a typed start date with the date from FeclaLiquidacion for this vinculación,
        /// unless the reliquidation box is checked or start or vinculación is empty.
        /// DateTime.MinValue from the lookup leaves the text unchanged.
        /// </summary>
        private void txtFechaInicio_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!chkReliq.Checked)
                {
                    DateTime fecha = DateTime.MinValue;
                    if (string.IsNullOrWhiteSpace(txtFechaInicio.Text) || string.IsNullOrEmpty(ddlVinculacion.SelectedValue)) return;
                    using (AusenciaPrc objPrc = new AusenciaPrc(Motor))
                    {
                        fecha = objPrc.FeclaLiquidacion(Convert.ToDecimal(ddlVinculacion.SelectedValue), Convert.ToDateTime(txtFechaInicio.Text));
                        if (fecha != DateTime.MinValue)
                        {
                            int iOpciones = (int)objPrc.OpcionesAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));
                            if (objPrc.EsHorasAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue)) == "S")
                            {
                                // Hour subtypes keep the typed time of day. When the returned date
                                // differs, that time is added to it. Example: a typed 08:00 start
                                // yields the returned date at 08:00.
                                if (fecha != Convert.ToDateTime(txtFechaInicio.Text))
                                {
                                    var hora = Convert.ToDateTime(txtFechaInicio.Text).TimeOfDay;
                                    txtFechaInicio.Text = string.Format("{0:g}", fecha.Add(hora));
                                }
                                else
                                    txtFechaInicio.Text = string.Format("{0:g}", fecha);
                            }
                            else
                            txtFechaInicio.Text = fecha.ToShortDateString();
                        }
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "SS", "AusenciaUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "SS", "AusenciaUC");
            }
        }

        private void txtCodTipoDiagnostico_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                string sDescripcion = "";
                lblMensajes.Text = "";
                txtTipoDiagnostico.Text = "";
                string sMsje = "";
                string sss = txtCodTipoDiagnostico.Text;
                // The code is upper-cased before lookup and written back to the box, so the stored
                // code always uses capitals.
                txtCodTipoDiagnostico.Text = sss.ToUpper();
                if (txtCodTipoDiagnostico.Text != "")
                {
                    BuscarDescripcionDiagnosticoTipo bsBuscarDescripcion = new BuscarDescripcionDiagnosticoTipo(Motor);
                    sDescripcion = bsBuscarDescripcion.Valor(txtCodTipoDiagnostico.Text);
                    if (sDescripcion != "")
                    {
                        txtTipoDiagnostico.Text = sDescripcion;
                    }
                    else sMsje = "El codigo de diagnostico no existe";
                }
                else
                {
                    sMsje = "El codigo de diagnostico no es válido";
                }
                lblMensajes.Text = sMsje;
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Applies the selected subtype's settings to the form. Disabling a section also clears its
        /// text, and switching to hour mode blanks every date and day field, so it must run before
        /// values are filled in.
        /// </summary>
        private void ManejoOpcionesInterfaz()
        {

            int opciones = 0;
            string EsHoras = "N";
            try
            {
                using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                {
                    // An empty subtype list is an error only when Modo is present and not I. On
                    // insert the form just stays in its default state.
                    if (ddlCodAusenciaSubTipo.Items.Count == 0)  
                    {
                        if (Page.Request["Modo"] != null && Page.Request["Modo"] != "I")
                            throw (new ApplicationException("La Ausencia Tipo no contiene Ausencia Subtipo relacionada"));
                    }
                    else
                    {
                        // The placeholder subtype has an empty value and leaves options at 0 and
                        // EsHoras at "N", which disables and clears every optional section below.
                        if (ddlCodAusenciaSubTipo.SelectedValue != string.Empty)
                        {
                            opciones = (int)prcAusencia.OpcionesAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));
                            EsHoras = prcAusencia.EsHorasAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));
                        }
                    }
                }

                if ((opciones & 2) == 2)
                {
                    lblActoAdministrativo.CssClass = "FormaEtiqueta";
                    lblFechaActoAdministrativo.CssClass = "FormaEtiqueta";
                    lblNumeroActoAdministrativo.CssClass = "FormaEtiqueta";
                }
                else
                {
                    lblActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                    lblFechaActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                    lblNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                }

                if ((opciones & 8) == 8)
                {
                    pnlDiagnostico.Enabled = true;
                    txtCodTipoDiagnostico.Enabled = true;
                    BtnTipoDiagnostico.Enabled = true;
                    txtTipoDiagnostico.Enabled = true;
                    txtRegistroMedico.Enabled = true;
                    txtNumeroIncapacidad.Enabled = true;
                }
                else
                {
                    pnlDiagnostico.Enabled = false;
                    txtCodTipoDiagnostico.Enabled = false;
                    txtCodTipoDiagnostico.Text = "";
                    BtnTipoDiagnostico.Enabled = false;
                    txtTipoDiagnostico.Enabled = false;
                    txtTipoDiagnostico.Text = "";
                    txtRegistroMedico.Enabled = false;
                    txtRegistroMedico.Text = "";
                    txtNumeroIncapacidad.Enabled = false;
                    txtNumeroIncapacidad.Text = "";
                }

                // Bit 1 allows extensions. Without it the extension choice is forced to N and the
                // reference fields are cleared and locked.
                if ((opciones & 1) == 1)
                {
                    ddlEsProrroga.Enabled = true;
                    if (ddlEsProrroga.SelectedItem.Value == "S")
                    {
                        BtnRefEscalafonSolicitud.Enabled = true;
                        txtProrrogaSecuencia.Enabled = true;
                        txtAusencia.Enabled = true;
                        pnlReferencia.Enabled = true;
                    }
                    else
                    {
                        BtnRefEscalafonSolicitud.Enabled = false;
                        txtProrrogaSecuencia.Enabled = false;
                        txtAusencia.Enabled = false;
                        pnlReferencia.Enabled = false;
                    }
                }
                else
                {
                    BtnRefEscalafonSolicitud.Enabled = false;
                    txtProrrogaSecuencia.Text = "";
                    txtProrrogaSecuencia.Enabled = false;
                    txtAusencia.Text = "";
                    txtAusencia.Enabled = false;
                    ddlEsProrroga.SelectedIndex = ddlEsProrroga.Items.IndexOf(ddlEsProrroga.Items.FindByValue("N"));
                    ddlEsProrroga.Enabled = false;
                    pnlReferencia.Enabled = false;
                }

                if ((opciones & 16) == 16)
                {
                    pnlMotivo.Enabled = true;
                    txtFechaSolicitudPermiso.Enabled = true;
                    txtMotivo.Enabled = true;
                }
                else
                {
                    pnlMotivo.Enabled = false;
                    txtFechaSolicitudPermiso.Enabled = false;
                    txtFechaSolicitudPermiso.Text = "";
                    txtMotivo.Enabled = false;
                    txtMotivo.Text = "";
                }

                // Issuing entity, city and health entity are editable only for type value "1".
                // Other types lock them and clear their descriptions and the free-text entity.
                if (ddlCodAusenciaTipo.SelectedValue == "1")
                {
                    ddlCodEntiedadExpide.Enabled = true;
                    txtCodCiudadExpedicion.Enabled = true;
                    txtCodEntidadDeSalud.Enabled = true;
                }
                else
                {
                    ddlCodEntiedadExpide.Enabled = false;
                    txtCodCiudadExpedicion.Enabled = false;
                    txtCodEntidadDeSalud.Enabled = false;
                    txtEntidadDeSalud.Text = "";
                    txtCiudadExpedicion.Text = "";
                    txtOtraEntidad.Text = "";
                }

                // Bit 32 only enables calendar days. Nothing in this method disables them when the
                // bit is off.
                if ((opciones & 32) == 32)
                    txtDiasCalendario.Enabled = true;

                OpcionesSituacionLaboral();
                // Hour mode swaps the day boxes for the hours box and switches the four date boxes
                // to the date-time picker class. Day mode does the reverse and clears only hours.
                if (EsHoras == "S")
                {
                    lblDiasCalendario.Visible = false;
                    txtDiasCalendario.Visible = false;
                    lblDiasHabiles.Visible = false;
                    txtDiasHabiles.Visible = false;
                    lblHoras.Visible = true;
                    txtHoras.Visible = true;
                    txtHoras.Enabled = true;
                    txtFechaInicio.CssClass = "form-control hg-fechahora-selector";
                    txtFechaFin.CssClass = "form-control hg-fechahora-selector"; ;
                    txtFechaOcurrencia.CssClass = "form-control hg-fechahora-selector";
                    txtFechaFinOcurrencia.CssClass = "form-control hg-fechahora-selector";
                    txtFechaInicio.Text = "";
                    txtFechaFin.Text = "";
                    txtFechaOcurrencia.Text = "";
                    txtFechaFinOcurrencia.Text = "";
                    txtDiasCalendario.Text = "";
                    txtDiasHabiles.Text = "";
                }
                else
                {
                    lblDiasCalendario.Visible = true;
                    txtDiasCalendario.Visible = true;
                    lblDiasHabiles.Visible = true;
                    txtDiasHabiles.Visible = true;
                    lblHoras.Visible = false;
                    txtHoras.Visible = false;
                    txtHoras.Text = "";
                    txtFechaInicio.CssClass = "form-control hg-fecha-selector";
                    txtFechaFin.CssClass = "form-control hg-fecha-selector"; ;
                    txtFechaOcurrencia.CssClass = "form-control hg-fecha-selector";
                    txtFechaFinOcurrencia.CssClass = "form-control hg-fecha-selector";
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Throws on the first conflict found: a retirement after the end date, or at the start or
        /// occurrence date when there is no end, then another labor-situation novelty in the span,
        /// then another absence covering the occurrence span.
        /// </summary>
        private void SeEncuentraNovedadesCruzadas(decimal NumVinculacion, DateTime FechaIni, object FechaFin, object FechaOcurrencia, decimal DiasCalendario, string Modo)
        {
            object numVinculacionDet = DBNull.Value;
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                {
                    // FechaFin arrives as DBNull or a DateTime. DBNull gives an empty string,
                    // which selects the start and occurrence checks instead.
                    if (!string.IsNullOrWhiteSpace(FechaFin.ToString()))
                    {
                        if (clasesGenerales.ExisteCausaRetiro2(NumVinculacion, DateTime.Parse(FechaFin.ToString())))
                            throw (new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " +
                                prcAusencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString()));
                    }
                    else
                    {
                        if (clasesGenerales.ExisteCausaRetiro2(NumVinculacion, FechaIni))
                            throw (new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " +
                                prcAusencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString()));
                        if (!string.IsNullOrWhiteSpace(FechaOcurrencia.ToString()))
                        {
                            if (clasesGenerales.ExisteCausaRetiro2(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString())))
                                throw (new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " +
                                    prcAusencia.ObtenerFechaRetiro(NumVinculacion).ToShortDateString()));
                        }
                    }
                }
                if (clasesGenerales.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaIni, FechaFin))
                    throw (new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en otra novedad en estas fechas"));
                // Skipped for hour subtypes, which pass zero calendar days. The last argument is
                // true only in insert mode.
                if (!string.IsNullOrWhiteSpace(FechaOcurrencia.ToString()) && DiasCalendario > 0)
                {
                    if (clasesGenerales.ExisteNovedadVinculacion(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString()), 
                        DateTime.Parse(FechaOcurrencia.ToString()).AddDays(int.Parse(DiasCalendario.ToString()) - 1), Modo.Equals("I") ? true : false))
                    {
                        throw (new ApplicationException("No se puede ingresar este tipo de  Novedad. El Funcionario se encuentra en una novedad de Ausencias"));
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a start date before the beginning of the current pay frequency of the
        /// vinculación's current detail. A frequency code of 0 skips the check.
        /// </summary>
        public void ValidarFrecuenciaPago(decimal NumVinculacion, DateTime FechaIni, object FechaFin)
        {
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                var numVinculacionDet = clasesGenerales.VinculacionDetActual(NumVinculacion);
                var codFrecuenciaPago = clasesGenerales.ObtenerCodFrecuencia(NumVinculacion, numVinculacionDet);

                if (codFrecuenciaPago != 0)
                {
                    if (FechaIni < DateTime.Parse(clasesGenerales.FechaIniFrecuencia_TCL(codFrecuenciaPago)))
                        throw (new ApplicationException("No se puede ingresar este tipo de  Novedad. La fecha inicial es menor a la frecuencia de pago"));
                }
            }
        }
        /// <summary>
        /// Returns true when the span falls in vacations and MotivoPermitido allows the selected
        /// subtype, so the caller will interrupt them. A non-permitted subtype throws. No overlap
        /// returns false.
        /// </summary>
        public bool ValidaFechaVacacionesCruzadas(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
            {
                if (prcAusencia.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
                {
                    if (prcAusencia.MotivoPermitido(Convert.ToDecimal(ddlCodAusenciaSubTipo.SelectedValue)))
                        return true;
                    throw (new ApplicationException("No se puede ingresar este tipo de  Novedad. El Empleado se encuentra en vacaciones"));
                }
                else return false;
            }
        }

        /// <summary>
        /// Binds labor situations for the subtype's linked novelty code. A code of 0 sets
        /// DataSource to null without DataBind, so the list is only disabled.
        /// </summary>
        private void OpcionesSituacionLaboral()
        {
            decimal codVinculacionNovedad = 0;
            using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
            {
                if (ddlCodAusenciaSubTipo.SelectedValue != string.Empty)
                    codVinculacionNovedad = prcAusencia.CodVinculacionNovedadAusenciaSubTipo(
                        decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));

            }

            if (codVinculacionNovedad != 0)
            {
                ddlCodSituacionLaboral.Enabled = true;
                SituacionLaboralLsSel lsSituacionLaboral = new SituacionLaboralLsSel(Motor, false, codVinculacionNovedad);
                lsSituacionLaboral.CargarDatos();
                ddlCodSituacionLaboral.DataSource = lsSituacionLaboral.DataSource;
                ddlCodSituacionLaboral.DataTextField = lsSituacionLaboral.DataTextField;
                ddlCodSituacionLaboral.DataValueField = lsSituacionLaboral.DataValueField;
                ddlCodSituacionLaboral.DataBind();
            }
            else
            {
                ddlCodSituacionLaboral.DataSource = null;
                ddlCodSituacionLaboral.Enabled = false;
            }
        }

        private void ddlCodAusenciaSubTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ManejoOpcionesInterfaz();
        }

        /// <summary>
        /// Clears the end date so that the next Calcular sees only calendar days and derives the
        /// end from them.
        /// </summary>
        private void txtDiasCalendario_TextChanged(object sender, EventArgs e)
        {
            txtFechaFin.Text = "";
        }
        /// <summary>
        /// Clears both end dates so that Calcular and the occurrence step recompute them from the
        /// new hours.
        /// </summary>
        private void txtHoras_TextChanged(object sender, EventArgs e)
        {
            txtFechaFin.Text = "";
            txtFechaFinOcurrencia.Text = "";
        }
        /// <summary>
        /// Completes whichever of end date and amount is missing. Calculation runs only when
        /// exactly one of the two is filled; with both or neither filled the step is skipped, and
        /// neither-filled ends in an error below.
        /// </summary>
        private void btnCalcular_Click(object sender, EventArgs e)
        {
            DateTime dFechaInicio, dFechaFinal;
            decimal ValorEntero = 1;
            decimal DiasCalendario = 0;
            decimal DiasNoHabiles;
            decimal DiasHabiles;
            decimal valor = 0;
            try
            {
                using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                {
                    string EsHoras = prcAusencia.EsHorasAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue),
                        decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue));

                    if (EsHoras == "S")
                    {
                        if ((txtFechaFin.Text != "" && txtHoras.Text == "") || (txtFechaFin.Text == "" && txtHoras.Text != ""))
                        {
                            UtilHGBD Utilidad = new UtilHGBD(Motor);
                            if (!Validar.EsFechaHora(txtFechaInicio.Text)) throw (new ApplicationException("La Fecha inicio NO es valida"));
                            else if (txtFechaFin.Text != "" && !Validar.EsFechaHora(txtFechaFin.Text)) throw (new ApplicationException("La Fecha final NO es valida"));
                            else if (txtHoras.Text != "" && !Validar.EsNumero(txtHoras.Text)) throw (new ApplicationException("Las horas NO son validos"));
                            else if (txtFechaOcurrencia.Text == "") throw (new ApplicationException("Fecha Ocurrencia no valida."));
                            if (txtFechaFin.Text != "")
                            {
                                // Hour absences must start and end on the same day and may not end
                                // before they start.
                                if (DateTime.Parse(txtFechaInicio.Text) > DateTime.Parse(txtFechaFin.Text)) throw (new ApplicationException("La Fecha de inicio NO puede ser mayor a la fecha final"));
                                else if (DateTime.Parse(txtFechaInicio.Text).ToShortDateString() != DateTime.Parse(txtFechaFin.Text).ToShortDateString()) throw (new ApplicationException("La Fecha Final NO debe ser mayor a la Fecha Inicial"));
                            }
                            dFechaInicio = Fecha.ParseFechaHora(txtFechaInicio.Text);
                            if (txtFechaFin.Text != "" && txtHoras.Text == "")
                            {
                                dFechaFinal = Fecha.ParseFechaHora(txtFechaFin.Text);
                                TimeSpan difFechas;
                                difFechas = dFechaFinal - dFechaInicio;
                                // Example: 08:00 to 10:30 gives 2.50 hours. Going the other way,
                                // 2.5 hours is 150 minutes and gives an end of 10:30.
                                valor = (decimal)difFechas.TotalHours;
                                txtHoras.Text = valor.ToString("F2");
                            }
                            else if (txtHoras.Text != "")
                            {
                                valor = decimal.Parse(txtHoras.Text);
                                int minutos = (int)Math.Round( valor * 60);
                                var time = TimeSpan.FromMinutes(minutos);
                                dFechaFinal = dFechaInicio.Add(time);
                                txtFechaFin.Text = string.Format("{0:g}", dFechaFinal);
                            }
                        }
                    }
                    else
                    {
                        if ((txtFechaFin.Text != "" && txtDiasCalendario.Text == "") || (txtFechaFin.Text == "" && txtDiasCalendario.Text != ""))
                        {
                            UtilHGBD Utilidad = new UtilHGBD(Motor);
                            if (!Validar.EsFecha(txtFechaInicio.Text)) throw (new ApplicationException("La Fecha inicio NO es valida"));
                            else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text)) throw (new ApplicationException("La Fecha final NO es valida"));
                            else if (txtDiasCalendario.Text != "" && !Validar.EsNumero(txtDiasCalendario.Text)) throw (new ApplicationException("Los dias calendario NO son validos"));
                            else if (txtFechaOcurrencia.Text == "") throw (new ApplicationException("Fecha Ocurrencia no valida."));
                            if (txtFechaFin.Text != "")
                            {
                                if (DateTime.Parse(txtFechaInicio.Text) > DateTime.Parse(txtFechaFin.Text)) throw (new ApplicationException("La Fecha de inicio NO puede ser mayor a la fecha final"));                               
                            }
                            dFechaInicio = DateTime.Parse(txtFechaInicio.Text);
                            if (txtFechaFin.Text != "" && txtDiasCalendario.Text == "")
                            {
                                dFechaFinal = DateTime.Parse(txtFechaFin.Text);
                                // The start day is counted, so a Monday to Sunday range gives 7
                                // calendar days. Business days are calendar days minus what
                                // DiasNoHabiles returns for the same range.
                                DiasCalendario = Fecha.DateDiff("D", dFechaInicio, dFechaFinal) + 1;
                                DiasNoHabiles = Utilidad.DiasNoHabiles(ValorEntero, dFechaInicio, dFechaFinal);
                                DiasHabiles = DiasCalendario - DiasNoHabiles;

                                txtDiasCalendario.Text = DiasCalendario.ToString();
                                txtDiasHabiles.Text = DiasHabiles.ToString();
                            }
                            else if (txtDiasCalendario.Text != "")
                            {
                                DiasCalendario = decimal.Parse(txtDiasCalendario.Text);
                                dFechaFinal = dFechaInicio.AddDays((double)DiasCalendario - 1);
                                DiasNoHabiles = Utilidad.DiasNoHabiles(ValorEntero, dFechaInicio, dFechaFinal);
                                DiasHabiles = DiasCalendario - DiasNoHabiles;

                                txtFechaFin.Text = dFechaFinal.ToShortDateString();
                                txtDiasHabiles.Text = DiasHabiles.ToString();
                            }
                        }
                    }

                    // The occurrence end is derived after the main dates are settled, and the
                    // occurrence date remains required.
                    txtFechaOcurrencia_TextChanged(EsHoras == "S" ? true : false);
                    if (txtFechaOcurrencia.Text == "") throw (new ApplicationException("Fecha Ocurrencia no valida."));
                    if (EsHoras == "S")
                    {
                        if (txtFechaFin.Text == "" && txtHoras.Text == "")
                            throw (new ApplicationException("Las Horas NO son validas."));
                    }
                    else if (txtFechaFin.Text == "" && txtDiasCalendario.Text == "")
                        throw (new ApplicationException("Los dias calendario NO son validos."));
                    
                    if (EsHoras != "S")
                    {
                        // Only day subtypes check vacation overlap here. A possible interruption
                        // adds a client confirmation to the save button, otherwise that
                        // confirmation is removed.
                        bInterrumpir = ValidaFechaVacacionesCruzadas(decimal.Parse(ddlVinculacion.SelectedItem.Value), Fecha.ParseFecha(txtFechaOcurrencia.Text),
                            DateTime.Parse(txtFechaOcurrencia.Text).AddDays(int.Parse(txtDiasCalendario.Text) - 1));

                        if (bInterrumpir)
                            btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl(" El ingreso de esta novedad interrumpe las vacaciones del Empleado, ¿desea continuar con el proceso?, recuerde que es irreversible."));
                        else btnAceptar.Attributes.Remove("onclick");

                        // The extension total adds the local DiasCalendario, which stays 0 when
                        // neither calculation branch ran in this click.
                        if (ddlEsProrroga.SelectedItem.Value== "S" && !string.IsNullOrEmpty(txtProrrogaSecuencia.Text))
                            txtTotalDias.Text = (prcAusencia.TotalDiasCalendario(Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(txtProrrogaSecuencia.Text)) + DiasCalendario).ToString();
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }
        private void txtProrrogaSecuencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (AusenciaBD Ausencia = new AusenciaBD(Motor))
                {
                    string sDescripcion = "";
                    lblMensajes.Text = "";
                    string sMsje = "";
                    // Needs both a reference and a numeric employee code. The description lookup
                    // uses the selected vinculación and the referenced sequence.
                    if (txtProrrogaSecuencia.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        sDescripcion = Ausencia.ReferenciaAusencia(
                            decimal.Parse(ddlVinculacion.SelectedItem.Value), decimal.Parse(txtProrrogaSecuencia.Text));
                        if (sDescripcion != "")
                        {
                            txtAusencia.Text = sDescripcion;
                        }
                        else
                        {
                            txtAusencia.Text = "";
                            throw (new ApplicationException("La Referencia NO existe"));
                        }

                        if (ddlEsProrroga.SelectedItem.Value == "S")
                        {
                            using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                            {
                                // The total adds the chain's stored calendar days to this entry's
                                // days, so txtDiasCalendario must already hold a number.
                                txtTotalDias.Text = (prcAusencia.TotalDiasCalendario(Convert.ToDecimal(txtCodEmpleado.Text),
                                    Convert.ToDecimal(txtProrrogaSecuencia.Text)) + Convert.ToDecimal(txtDiasCalendario.Text)).ToString();
                            }
                        }
                    }
                    else
                    {
                        txtAusencia.Text = "";
                        throw (new ApplicationException("La Referencia NO es valida"));
                    }
                    lblMensajes.Text = sMsje;
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Unchecking returns the state to R, which discards any earlier H or other state in the
        /// box.
        /// </summary>
        private void chkNoConfirmado_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkNoConfirmado.Checked)
                txtEstado.Text = "N";
            else
                txtEstado.Text = "R";
        }

        /// <summary>
        /// Clears every date when reliquidation is toggled, because the checkbox changes whether
        /// start dates snap to the liquidation date.
        /// </summary>
        private void chkReliq_CheckedChanged(object sender, EventArgs e)
        {
            txtFechaInicio.Text = "";
            txtFechaFin.Text = "";
            txtFechaOcurrencia.Text = "";
            txtFechaFinOcurrencia.Text = "";
        }

        private void ObligatorioEtiqueta()
        {
            EVROLIN.HG.BD.UtilHGBD Util = new EVROLIN.HG.BD.UtilHGBD(Motor);
            bool esOblig = Util.EsObligatorio(sCodObligatorioOcurrencia);
            if (esOblig)
            {
                lblOcurrencia.CssClass = "FormaEtiqueta";
            }
            else
            {
                lblOcurrencia.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// Historic forces unconfirmed off and locks it, setting state H. Clearing it restores R
        /// and re-enables the box with it checked.
        /// </summary>
        protected void chkHistorico_CheckedChanged(object sender, EventArgs e)
        {
            if (chkHistorico.Checked)
            {
                chkNoConfirmado.Enabled = chkNoConfirmado.Checked = false;
                txtEstado.Text = "H";
            }
            else
            {
                chkNoConfirmado.Enabled = chkNoConfirmado.Checked = true;
                txtEstado.Text = "R";
            }
        }

        /// <summary>
        /// Chooses the button layout for modes A and U. HGA equal to "A", compared
        /// case-insensitively, marks the navigation as a consultation.
        /// </summary>
        public override void Configuracion()
        {
            if (Request.Params["Modo"] == "A" )
                ConfigurarBotones(false, true, true, true);
            else if (Request.Params["Modo"] == "U" )
                ConfigurarBotones(true, true, true, true);
            bool EsConsultaNavegacion;

            if (string.Compare(Page.Request["HGA"], "A", true) != 0)
                EsConsultaNavegacion = false;
            else
                EsConsultaNavegacion = true;

            ConfigurarNavegacion(EsConsultaNavegacion, true, null, true, null);
        }

        /// <summary>
        /// Deletes the absence identified by the hidden keys unless it has been liquidated or
        /// reliquidated. Missing keys end silently without a message or transaction.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                        !hdSecuenciaAusencia.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                        !hdCodAusenciaTipo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) &&
                        !hdCodAusenciaSubTipo.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    Motor.BeginTransaction();
                    using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                    {
                        // Both check results are added together. Any non-zero total keeps the
                        // record and only shows a message, and the transaction is still committed
                        // without writes.
                        validar = prcAusencia.validarLiquidacion(decimal.Parse(hdNumVinculacion.Value),
                                decimal.Parse(hdSecuenciaAusencia.Value));

                        validar = validar + prcAusencia.ValidarReLiquidacion(decimal.Parse(hdNumVinculacion.Value));

                        if (validar != 0)
                        {
                            lblMensajes.Text = "La ausencia se encuentra liquidada y no es posible borrar el registro";
                        }
                        else
                        {
                            prcAusencia.Borrar(
                                decimal.Parse(hdNumVinculacion.Value),
                                decimal.Parse(hdSecuenciaAusencia.Value),
                                decimal.Parse(hdCodAusenciaTipo.Value),
                                decimal.Parse(hdCodAusenciaSubTipo.Value),
                                hdFechaOcurrencia.Value.ToString());
                            // Removes the reliquidation entry keyed by the vinculación and the
                            // occurrence date, which mirrors the entry added on save.
                            if(chkReliq.Checked)
                                prcAusencia.BorrarNovReliquidacion(new NovReliquidacion_MCL
                                {
                                    NUMVINCULACION = decimal.Parse(hdNumVinculacion.Value),
                                    FECHAINI = Convert.ToDateTime(hdFechaOcurrencia.Value)
                                });
                            RedireccionDesdeCRUD(null, null, "S", "D");
                        }
                    }
                    Motor.CommitTransaction();
                }
            }
            catch (ApplicationException Ex)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = Ex.Message;
            }
        }
        /// <summary>
        /// Clears the amount that conflicts with a typed end date so that Calcular derives it
        /// again. For hour subtypes it also enforces the same-day rule.
        /// </summary>
        private void txtFechaFin_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (AusenciaPrc prcAusencia = new AusenciaPrc(Motor))
                {
                    if (!string.IsNullOrWhiteSpace(txtFechaFin.Text) && !string.IsNullOrWhiteSpace(ddlCodAusenciaTipo.SelectedValue) && !string.IsNullOrWhiteSpace(ddlCodAusenciaSubTipo.SelectedValue))
                        if (prcAusencia.EsHorasAusenciaSubTipo(decimal.Parse(ddlCodAusenciaTipo.SelectedValue), decimal.Parse(ddlCodAusenciaSubTipo.SelectedValue)) == "S")
                        {
                            txtHoras.Text = "";
                            if (Convert.ToDateTime(txtFechaInicio.Text).ToShortDateString() != Convert.ToDateTime(txtFechaFin.Text).ToShortDateString())
                                throw (new ApplicationException("La Fecha Final NO debe ser mayor a la Fecha Inicial"));
                        }
                        else
                            txtDiasCalendario.Text = "";
                }
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// The lookup runs before the boxes are cleared. A missing description after a valid
        /// numeric code reports that the city does not exist.
        /// </summary>
        protected void txtCodCiudadExpedicion_TextChanged(object sender, EventArgs e)
        {
            string sMsje = "";
            string sDescripcion = "";
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCiudadExpedicion.Text != "" && Validar.EsNumero(txtCodCiudadExpedicion.Text))
                    sDescripcion = clasesGenerales.ValidaCiudad((Convert.ToDecimal(txtCodCiudadExpedicion.Text)));
            }
            lblMensajes.Text = "";
            txtCiudadExpedicion.Text = "";

            sMsje = "";
            if (txtCodCiudadExpedicion.Text == "" || !Validar.EsNumero(txtCodCiudadExpedicion.Text))
                sMsje = "El Código del Lugar de Expedición  no es válido";

            if (sMsje == "" && txtCodCiudadExpedicion.Text != "")
            {
                if (sDescripcion == "") sMsje = "El Lugar de Expedición no existe";
                else txtCiudadExpedicion.Text = sDescripcion;

            }
            lblMensajes.Text = sMsje;
        }

        /// <summary>
        /// Mirrors the city lookup for the health entity code.
        /// </summary>
        protected void txtCodEntidadDeSalud_TextChanged(object sender, EventArgs e)
        {
            string sMsje = "";
            string sDescripcion = "";
            using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEntidadDeSalud.Text != "" && Validar.EsNumero(txtCodEntidadDeSalud.Text))
                    sDescripcion = clasesGenerales.ValidaEntidadSalud((Convert.ToDecimal(txtCodEntidadDeSalud.Text)));
            }
            lblMensajes.Text = "";
            txtEntidadDeSalud.Text = "";

            sMsje = "";
            if (txtCodEntidadDeSalud.Text == "" || !Validar.EsNumero(txtCodEntidadDeSalud.Text))
                sMsje = "El Código de la Entidad de Salud  no es válido";

            if (sMsje == "" && txtCodEntidadDeSalud.Text != "")
            {
                if (sDescripcion == "") sMsje = "La Entidad de Salud no existe";
                else txtEntidadDeSalud.Text = sDescripcion;

            }
            lblMensajes.Text = sMsje;
        }

        /// <summary>
        /// Registers overtime hours for the absence, run inside the save transaction. It needs
        /// configuration 6519 set to "S", a subtype with overtime settings, a schema with
        /// configuration and a non-zero homologous subtype.
        /// </summary>
        private void RegistrarDistribucionHoras(AusenciaPrc prcAusencia, object oCodActoAdministrativo, object oFechaActoAdministrativo, object oNumeroActoAdministrativo)
        {
            if (Motor.LeerConfiguracion(6519, "N") == "S")
            {
                if (prcAusencia.TieneConfiguracionHoraextrasPorSubtipoAusencia(decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value)))
                {
                    decimal topeDias = prcAusencia.ObtenerTopeDiasSubTipoAusecia(decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value));
                    decimal diasHabiles = 0;
                    DateTime fechaFin;
                    if (!string.IsNullOrWhiteSpace(txtFechaOcurrencia.Text))
                    {
                        // Business days are counted over the occurrence span of calendar days.
                        // Without an occurrence date they stay 0 and nothing is registered.
                        fechaFin = Convert.ToDateTime(txtFechaOcurrencia.Text).AddDays(int.Parse(txtDiasCalendario.Text) - 1);

                        using (DistribucionBolsaHoraExtraPrc bolsahoraextraPrc = new DistribucionBolsaHoraExtraPrc(Motor))
                        {
                            diasHabiles = bolsahoraextraPrc.DiasHabilesHorasExtra(DateTime.Parse(txtFechaOcurrencia.Text), fechaFin, 1);
                        }
                    }

                    // Only spans with 1 to topeDias business days are distributed. Longer absences
                    // are skipped entirely.
                    if (diasHabiles <= topeDias && diasHabiles > 0)
                    {
                        using (DistribucionBolsaHoraExtraPrc bolsahoraextraPrc = new DistribucionBolsaHoraExtraPrc(Motor))
                        {
                            NuevoDistribucionBolsaHoraExtraViewModel Distribucion = new NuevoDistribucionBolsaHoraExtraViewModel();
                            string cod_Dependencia = string.Empty;
                            decimal vinculacionDet = 0, codEsquema = 0, horassap = 0, horassapausencia = 0;
                            using (VinculacionDetBD vinculacionDetBD = new VinculacionDetBD(Motor))
                            {
                                vinculacionDet = vinculacionDetBD.ObtenerVinculacionDetalle(decimal.Parse(ddlVinculacion.SelectedItem.Value));
                                cod_Dependencia = vinculacionDetBD.CodDependencia(decimal.Parse(ddlVinculacion.SelectedItem.Value), vinculacionDet, DateTime.MinValue);
                                codEsquema = vinculacionDetBD.ObtenerCodEsquema(decimal.Parse(ddlVinculacion.SelectedItem.Value), vinculacionDet);
                            }

                            if (bolsahoraextraPrc.TieneConfiguracionCodEsquema(codEsquema))
                            {
                                decimal Codsubtipohora = prcAusencia.ObtenerHomologoSubTipoAusencia_STHorasExtra(decimal.Parse(ddlCodAusenciaSubTipo.SelectedItem.Value));
                                if (Codsubtipohora != 0)
                                {
                                    horassap = bolsahoraextraPrc.ObtenerHorasEsquema(codEsquema);
                                    horassapausencia = diasHabiles * horassap;
                                    Distribucion.Numvinculacion = decimal.Parse(ddlVinculacion.SelectedItem.Value);
                                    Distribucion.VINCULACIONDEt = vinculacionDet;
                                    Distribucion.Codtipohora = 2;//Hora extras en Ausencias SS
                                    Distribucion.Codsubtipohora = Codsubtipohora;
                                    Distribucion.CodDependencia = cod_Dependencia;
                                    Distribucion.Distribucionbolsahoraextra = ddlCodAusenciaSubTipo.SelectedItem.Text;
                                    Distribucion.Fechaini = Convert.ToDateTime(txtFechaOcurrencia.Text);
                                    Distribucion.Fechafin = Convert.ToDateTime(txtFechaFinOcurrencia.Text);
                                    // Hours equal business days times the schema's daily hours,
                                    // rounded down. Example: 3 days at 7.5 hours gives 22.5,
                                    // stored as 22.
                                    Distribucion.Cantidad = Math.Floor(horassapausencia);

                                    // The act values arrive as DBNull when unset. DBNull.ToString
                                    // gives "", so those properties are left unset.
                                    if (oCodActoAdministrativo.ToString() != "")
                                        Distribucion.Codactoadministrativo = int.Parse(oCodActoAdministrativo.ToString());
                                    if (oFechaActoAdministrativo.ToString() != "")
                                        Distribucion.Fechaactoadministrativo = DateTime.Parse(oFechaActoAdministrativo.ToString());
                                    if (oNumeroActoAdministrativo.ToString() != "")
                                        Distribucion.Numeroactoadministrativo = oNumeroActoAdministrativo.ToString();

                                    bolsahoraextraPrc.Insertar(Distribucion);
                                }
                            }
                        }
                    }
                }

            }
        }
        #endregion
    }
}
