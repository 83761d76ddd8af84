/*
 * Maintains one family-member record of an employee in an ASP.NET Web Forms user control: it fills
 * the lookup lists, loads a stored record or a portability candidate, lets the user edit it and
 * saves it through FamiliarBD and FamiliarPrc. OnInit wires the events, and the Init handler
 * builds the shared Motor from the session certificate before Load runs, so every data object here
 * can use it. Page_Load binds the lists on the first request, then loads the stored row in mode
 * "U" or the session candidate in mode "I". Most field changes re-run Prepagada to enable or
 * disable the prepaid-plan box, and btnAceptar_Click validates everything into one message before
 * it inserts or updates.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Derives from IUserControl, which supplies Modo, Page, IsPostBack, ConfigurarBotones and
    /// RedireccionDesdeCRUD and lets this class override Configuracion and Eliminar. State between
    /// requests lives only in the server controls and hidden fields. Plain fields such as sModo,
    /// Motor and BENEFICIOSPREPAGADA are rebuilt on every request, so nothing stored in them
    /// survives a postback.
    /// </summary>
    public class FamiliarUC : EVROLIN.HG.Web.IUserControl
    {
        #region Definicion de Variables Globales
        /// <summary>
        /// Copied from the inherited Modo at the start of every Load. btnAceptar_Click inserts when
        /// it is "I", updates when it is "U" and shows a missing-parameter message for any other
        /// value. Page_Load also uses it to choose between loading a stored record and preloading a
        /// portability candidate.
        /// </summary>
        private string sModo;
        private string sIdMenu;
        /// <summary>
        /// Receives the consecutive number for a new record during an insert. It is one more than
        /// the value returned by RetornarConsecutivo, or one more than the number loaded from the
        /// portability record, and it is written back into txtConsecutivo before Insertar reads it.
        /// </summary>
        private decimal dConsecutivo;
        #endregion
        /// <summary>
        /// Collects validation text in btnAceptar_Click. Each failing check overwrites it rather
        /// than appending, so it ends holding the last failure. An empty string is the only state
        /// that lets the insert or update run.
        /// </summary>
        public string sMensaje = string.Empty;

        #region Controles
        /// <summary>
        /// These controls are declared as protected fields so the page framework can assign the
        /// controls with the same IDs from the markup to them. A field renamed here but not in the
        /// markup stays null, and the first member access on it throws.
        /// </summary>
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodParentesco;
        protected DropDownList ddlTipoDocumento;
        protected TextBox txtNumDoc;
        protected DropDownList ddlGrupoSanguineo;
        protected TextBox txtCodCiudadNacimiento;
        protected Button btnCodCiudadNacimiento;
        protected TextBox txtCiudadNacimiento;
        protected TextBox txtCodCiudadResidencia;
        protected Button btnCodCiudadResidencia;
        protected TextBox txtCiudadResidencia;
        protected TextBox txtDireccion;
        protected TextBox txtFechaNacimiento;
        protected TextBox txtTelefono;
        protected TextBox txtEMail;
        protected CheckBox chkDependencia;
        protected CheckBox chkSubsidio;
        protected Button btnAceptar;
        protected TextBox txtConsecutivo;
        protected Label lblMensajes;
        protected TextBox txtNombre2;
        protected TextBox txtNombre1;
        protected TextBox txtApellido2;
        protected TextBox txtApellido1;
        protected TextBox Textbox1;
        protected Button Button1;
        protected TextBox Textbox2;
        protected TextBox txtCodConceptoUPC;
        protected Button btnConceptoUPC;
        protected TextBox txtConceptoUPC;
        /// <summary>
        /// hdCodEmpleado and hdConsecutivo keep the key of the record being edited across
        /// postbacks. Page_Load fills them from the query string in mode "U", and Eliminar deletes
        /// only when both hold text.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdConsecutivo;
        protected TextBox txtContactoEmergencia;
        protected Panel pnlMensajeEncabezado;
        /// <summary>
        /// Holds "1" when the form was preloaded from the portability session object.
        /// btnAceptar_Click reads it to keep the loaded consecutive number instead of asking
        /// RetornarConsecutivo, and to show pnlMensajePie instead of redirecting after the insert.
        /// </summary>
        protected HiddenField hdEsPortabilidad;
        protected Panel pnlMensajePie;
        protected DropDownList ddlTipoViaPrincipal;
        protected DropDownList ddlLiteralViaPrincipal;
        protected DropDownList ddlLiteralPrefijo;
        protected DropDownList ddlLiteralViaSecundaria;
        protected DropDownList ddlLiteralSufijo;
        protected DropDownList ddlPrefijo;
        protected DropDownList ddlSufijo;
        protected DropDownList ddlOrientacionViaPrincipal;
        protected DropDownList ddlOrientacionViaSecundaria;
        protected TextBox txtNumTipoViaPrincipal;
        protected TextBox txtNumViaSecundaria;
        protected TextBox txtComplemento;
        protected TextBox txtNumPlaca;
        /// <summary>
        /// Hidden field that holds the address read from the stored row by the database loader.
        /// LlenarTXTDireccion puts its value in front of every address it composes, so the field's
        /// content carries across postbacks into each rebuilt address.
        /// </summary>
        protected HiddenField sDireccion;
        protected CheckBox chkContactoEmergencia;
        protected Label lblDireccion;
        protected Label lblTelefono;
        protected Label lblCorreoElectronico;
        protected DropDownList ddlTipoDiscapacidad;
        protected DropDownList ddlGradoDiscapacidad;
        protected TextBox txtCondicionEspecial;
        protected Button btnCodPrepagada;
        protected TextBox txtCodPrepagada;
        protected TextBox txtPrepagada;
        protected CheckBox chkPrepagada;
        protected TextBox txtPrepagadaFechaIni;
        protected TextBox txtPrepagadaFechaFin;
        protected TextBox txtDepTributarioFechaIni;
        protected TextBox txtDepTributarioFechaFin;
        protected CheckBox CheckDepTributario;
        protected Label lblDepTributarioFechaFin;
        protected Label lblDepTributarioFechaIni;
        #endregion Controles

        /// <summary>
        /// Holds "S" or "N" for the prepaid-plan benefit. Prepagada and the disability handlers
        /// assign it while they evaluate the rules. Because it is a plain field, it starts null on
        /// each request, and btnAceptar_Click assigns it from chkPrepagada just before it passes it
        /// to Insertar or Actualizar.
        /// </summary>
        private object BENEFICIOSPREPAGADA;
        /// <summary>
        /// Database context that FamiliarUC_Init creates and that every ClasesGeneralesBD,
        /// FamiliarBD, FamiliarPrc and LsSel object in this class receives. Any code that runs
        /// before the Init handler would find it null.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        private FamiliarPrc FamiliarPrc;

        /// <summary>
        /// Runs after Init, so Motor already exists. It checks the anti-forgery token on postbacks
        /// and attaches the client-side search scripts on every request. It binds the lists and
        /// loads data only on the first request. At the end, on every request, it enables the
        /// tax-dependent dates or disables and clears them according to CheckDepTributario.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)//Page_Load
        {
            #region [Anti-XSRF: validar solo cuando hay POST con formulario]
            // The label text is set and the exception is rethrown, so a postback with a missing or
            // wrong token stops here. None of the list binding, loading or button handling that
            // follows runs for that request.
            try
            {
                // Validation runs on every postback.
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
            #endregion [Anti-XSRF: validar solo cuando hay POST con formulario]
            sModo = Modo;
            sIdMenu = Page.Request.Params["IdMenu"];

            // Each lookup button receives an onclick built from the client IDs of the two text
            // boxes that take the chosen code and description. The concept search gets
            // txtCodConceptoUPC for both targets and the filter Activo='S'.
            // txtCodConceptoUPC_TextChanged then fills the description on the server.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodCiudadNacimiento.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadNacimiento.ClientID, txtCiudadNacimiento.ClientID));
            btnCodCiudadResidencia.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudadResidencia.ClientID, txtCiudadResidencia.ClientID));
            btnConceptoUPC.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarPPJs.BuscarConceptoConPostBackIl("Activo='S'", txtCodConceptoUPC.ClientID, txtCodConceptoUPC.ClientID));
            btnCodPrepagada.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarMedicimaPrepagadaPostBack("", txtCodPrepagada.ClientID, txtPrepagada.ClientID));
            // The lists are bound only on the first request. On postbacks their items and the
            // user's selections return from the posted form and view state, and binding them again
            // here would replace those selections before the change handlers and btnAceptar_Click
            // read them.
            if (!Page.IsPostBack)
            {
                // Each LsSel object loads its rows through CargarDatos and then supplies the
                // DataSource and the names of the text and value fields that the list binds with.
                // The boolean flags are passed as they stand.
                TipoDocumentoLsSel oTipoDocumentoLsSel = new TipoDocumentoLsSel(Motor, false, false, false);
                oTipoDocumentoLsSel.CargarDatos();
                ddlTipoDocumento.DataSource = oTipoDocumentoLsSel.DataSource;
                ddlTipoDocumento.DataTextField = oTipoDocumentoLsSel.DataTextField;
                ddlTipoDocumento.DataValueField = oTipoDocumentoLsSel.DataValueField;
                ddlTipoDocumento.DataBind();
                // The relationship list supplies the value that Prepagada and the disability
                // handlers parse with decimal.Parse, and btnAceptar_Click saves it as a decimal,
                // so every item value must be numeric.
                ParentescoLsSel oParentescoLsSel = new ParentescoLsSel(Motor, false);
                oParentescoLsSel.CargarDatos();
                ddlCodParentesco.DataSource = oParentescoLsSel.DataSource;
                ddlCodParentesco.DataTextField = oParentescoLsSel.DataTextField;
                ddlCodParentesco.DataValueField = oParentescoLsSel.DataValueField;
                ddlCodParentesco.DataBind();

                // All address lists come from DireccionNomenclaturaLsSel, filtered by
                // GrupoNomenclatura and Activo='S'. The loader is created again for each group,
                // and one loaded group can feed several lists.
                var Filtro = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                DireccionNomenclaturaLsSel oDireccionNomenclaturaLsSel = new DireccionNomenclaturaLsSel(Motor, true, Filtro);
                oDireccionNomenclaturaLsSel.CargarDatos();
                ddlTipoViaPrincipal.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlTipoViaPrincipal.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlTipoViaPrincipal.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlTipoViaPrincipal.DataBind();

                //Dropdown DDLLITERALVIAPRICIPAL

                Filtro = " GrupoNomenclatura='LETRA' and Activo='S'";
                oDireccionNomenclaturaLsSel = new DireccionNomenclaturaLsSel(Motor, true, Filtro);
                oDireccionNomenclaturaLsSel.CargarDatos();
                ddlLiteralViaPrincipal.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlLiteralViaPrincipal.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlLiteralViaPrincipal.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlLiteralViaPrincipal.DataBind();
                // The three other literal lists reuse the LETRA source loaded just above, so all
                // four offer the same items. LlenarTXTDireccion reads each list's selected Value,
                // not its text, into the composed address.
                ddlLiteralPrefijo.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlLiteralPrefijo.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlLiteralPrefijo.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlLiteralPrefijo.DataBind();
                ddlLiteralViaSecundaria.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlLiteralViaSecundaria.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlLiteralViaSecundaria.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlLiteralViaSecundaria.DataBind();
                ddlLiteralSufijo.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlLiteralSufijo.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlLiteralSufijo.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlLiteralSufijo.DataBind();

                // Prefix and suffix get separate loads because they use different nomenclature
                // groups, PREFIJO and SUFIJO.
                Filtro = " GrupoNomenclatura='PREFIJO' and Activo='S'";//PrefijoLsSel
                oDireccionNomenclaturaLsSel = new DireccionNomenclaturaLsSel(Motor, true, Filtro);
                oDireccionNomenclaturaLsSel.CargarDatos();
                ddlPrefijo.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlPrefijo.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlPrefijo.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlPrefijo.DataBind();

                Filtro = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                oDireccionNomenclaturaLsSel = new DireccionNomenclaturaLsSel(Motor, true, Filtro);
                oDireccionNomenclaturaLsSel.CargarDatos();
                ddlSufijo.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlSufijo.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlSufijo.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlSufijo.DataBind();

                Filtro = " GrupoNomenclatura='ORIENTACION' and Activo='S'"; //OrientacionLsSel
                oDireccionNomenclaturaLsSel = new DireccionNomenclaturaLsSel(Motor, true, Filtro);
                oDireccionNomenclaturaLsSel.CargarDatos();
                ddlOrientacionViaPrincipal.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlOrientacionViaPrincipal.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlOrientacionViaPrincipal.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlOrientacionViaPrincipal.DataBind();

                // Both orientation lists share the ORIENTACION source loaded above, for the main
                // road and the secondary road.
                ddlOrientacionViaSecundaria.DataSource = oDireccionNomenclaturaLsSel.DataSource;
                ddlOrientacionViaSecundaria.DataTextField = oDireccionNomenclaturaLsSel.DataTextField;
                ddlOrientacionViaSecundaria.DataValueField = oDireccionNomenclaturaLsSel.DataValueField;
                ddlOrientacionViaSecundaria.DataBind();

                // The address box is disabled, so its text comes only from LlenarTXTDireccion,
                // which builds it from the parts, or from the two loaders that copy stored data
                // into it.
                txtDireccion.Enabled = false;
                // The using blocks dispose each disability loader after binding.
                // AgregarSeleccionar is set before CargarDatos runs. btnAceptar_Click, Prepagada
                // and the disability handlers treat an empty selected value in these two lists as
                // no disability chosen.
                using (var oTipoDiscapacidadLsSel = new TipoDiscapacidadLsSel(Motor, false, false, false, ""))
                {
                    oTipoDiscapacidadLsSel.AgregarSeleccionar = true;
                    oTipoDiscapacidadLsSel.CargarDatos();
                    ddlTipoDiscapacidad.DataSource = oTipoDiscapacidadLsSel.DataSource;
                    ddlTipoDiscapacidad.DataTextField = oTipoDiscapacidadLsSel.DataTextField;
                    ddlTipoDiscapacidad.DataValueField = oTipoDiscapacidadLsSel.DataValueField;
                    ddlTipoDiscapacidad.DataBind();
                }
                using (var oGradoDiscapacidadLsSel = new GradoDiscapacidadLsSel(Motor, false, false, false, ""))
                {
                    oGradoDiscapacidadLsSel.AgregarSeleccionar = true;
                    oGradoDiscapacidadLsSel.CargarDatos();
                    ddlGradoDiscapacidad.DataSource = oGradoDiscapacidadLsSel.DataSource;
                    ddlGradoDiscapacidad.DataTextField = oGradoDiscapacidadLsSel.DataTextField;
                    ddlGradoDiscapacidad.DataValueField = oGradoDiscapacidadLsSel.DataValueField;
                    ddlGradoDiscapacidad.DataBind();
                }

                // Edit mode takes the record key from the CodEmpleado and Consecutivo query
                // parameters and keeps it in the hidden fields for Eliminar. decimal.Parse
                // requires both parameters to be present and numeric before CargarDatos can run.
                if (sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdConsecutivo.Value = Page.Request.Params["Consecutivo"];
                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                    // The database loader fills txtPrepagada only when the stored row has a plan
                    // code, so the plan check box and its dates can be used only for records that
                    // already have a plan. This runs after CargarDatos and replaces the Enabled
                    // state that Prepagada set inside it.
                    if (!string.IsNullOrWhiteSpace(txtPrepagada.Text))
                    {
                        chkPrepagada.Enabled = true;
                        txtPrepagadaFechaIni.Enabled = true;
                        txtPrepagadaFechaFin.Enabled = true;
                    }
                    else
                    {
                        chkPrepagada.Enabled = false;
                        txtPrepagadaFechaIni.Enabled = false;
                        txtPrepagadaFechaFin.Enabled = false;
                    }
                }
                // Insert mode is matched without regard to case. Preloading happens only when the
                // referring URL contains "solicitud" in any case and the session holds a
                // PortabilidadE object that has an employee.
                if (string.Compare(sModo, "I", true) == 0)
                {
                    if (Request.UrlReferrer != null
                        && !string.IsNullOrWhiteSpace(Request.UrlReferrer.AbsoluteUri)
                        && Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud")
                        && Session["PPPortabilidadInfo"] != null)
                    {
                        var info = (Session["PPPortabilidadInfo"] as PortabilidadE);
                        if (info != null && info.Empleado != null)
                        {
                            hdEsPortabilidad.Value = "1";
                            pnlMensajeEncabezado.Visible = true;
                            // The Consecutivo query parameter chooses the family member from
                            // info.Familiar. When no member matches, FirstOrDefault yields null
                            // and the model loader returns without filling anything, but the
                            // portability flag and the header panel stay set.
                            CargarDatos(info.Familiar.FirstOrDefault(x => x.CONSECUTIVO == Convert.ToDecimal(Request.Params["Consecutivo"])));
                        }
                    }
                }
            }
            #region[Conversiones fecha inicial y fecha final dependiente tributario]

            // This block runs on every request, after any loading above. When the box is
            // unchecked, both date fields become read-only, disabled and empty. btnAceptar_Click
            // then sends DBNull for both dates, and any tax-dependent dates that a loader copied
            // in are dropped from view.
            if (CheckDepTributario.Checked)
            {
                txtDepTributarioFechaIni.ReadOnly = false;
                txtDepTributarioFechaFin.ReadOnly = false;
                txtDepTributarioFechaIni.Enabled = true;
                txtDepTributarioFechaFin.Enabled = true;
                lblDepTributarioFechaIni.CssClass = "FormaEtiqueta";
            }
            else
            {
                txtDepTributarioFechaIni.ReadOnly = true;
                txtDepTributarioFechaFin.ReadOnly = true;
                txtDepTributarioFechaIni.Enabled = false;
                txtDepTributarioFechaFin.Enabled = false;
                txtDepTributarioFechaIni.Text = "";
                txtDepTributarioFechaFin.Text = "";
                lblDepTributarioFechaIni.CssClass = "FormaEtiquetaOpcional";
                lblDepTributarioFechaFin.CssClass = "FormaEtiquetaOpcional";
            }
            #endregion
        }// Page_Load

        /// <summary>
        /// Init handler. It builds the Motor from the Certificado object stored in session. A
        /// session entry of another type makes the cast throw, and no database work on this control
        /// can then take place.
        /// </summary>
        private void FamiliarUC_Init(object sender, System.EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor(((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"])));
        }// FamiliarUC_Init
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises the Init
        /// event. If FamiliarUC_Init were attached after that call, it would miss the event and
        /// leave Motor null for the whole request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Attaches the server-side handlers to the controls. Load and Init are also subscribed
        /// here, so Page_Load and FamiliarUC_Init run only because of these subscriptions.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodCiudadNacimiento.TextChanged += new System.EventHandler(this.txtCodCiudadNacimiento_TextChanged);
            this.txtCodCiudadResidencia.TextChanged += new System.EventHandler(this.txtCodCiudadResidencia_TextChanged);
            this.txtCodConceptoUPC.TextChanged += new System.EventHandler(this.txtCodConceptoUPC_TextChanged);
            this.txtCodPrepagada.TextChanged += new System.EventHandler(this.txtCodPrepagada_TextChanged);
            this.txtPrepagada.TextChanged += new System.EventHandler(this.txtPrepagada_TextChanged);
            this.ddlCodParentesco.SelectedIndexChanged += new System.EventHandler(this.ddlCodParentesco_SelectedIndexChanged);
            this.chkDependencia.CheckedChanged += new System.EventHandler(this.chkDependencia_CheckedChanged);
            this.txtFechaNacimiento.TextChanged += new System.EventHandler(this.txtFechaNacimiento_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FamiliarUC_Init);
            this.ddlTipoDiscapacidad.SelectedIndexChanged += new System.EventHandler(this.ddlTipoDiscapacidad_SelectedIndexChanged);
            this.ddlGradoDiscapacidad.SelectedIndexChanged += new System.EventHandler(this.ddlGradoDiscapacidad_SelectedIndexChanged);
            this.txtCondicionEspecial.TextChanged += new System.EventHandler(this.txtCondicionEspecial_TextChanged);

        }
        private string sFormato = EVROLIN.HG.Comun.UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");

        /// <summary>
        /// Save handler. It validates the fields into sMensaje and turns blank optional fields into
        /// DBNull. When sMensaje stays empty, it inserts or updates within one FamiliarBD scope,
        /// then redirects or shows the portability footer. Errors raised while saving go through
        /// EventoCatch into lblMensajes instead of propagating.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            object vDireccion;
            object vTelefono;
            object vEMail;
            object vNombre2;
            object vApellido2;
            object vCodConceptoUPC;
            object vCodTipoDiscapacidad;
            object vCodGradoDiscapacidad;
            object vCodMedicinaPrepagada;
            object vFechaPrepagadaIni;
            object vFechaPrepagadaFin;
            object vFechaDepTributarioIni;
            object vFechaDepTributarioFin;
            // Read once at the start. It decides whether the consecutive number is taken from the
            // database or kept from the preloaded record, and where the user goes after the
            // insert.
            bool esPortabilidad = hdEsPortabilidad.Value.Equals("1");
            string pApellido = "";

            // Each check below is a separate if that overwrites sMensaje, so the user sees only
            // the last failing rule. For example, an empty birth date together with an empty
            // employee code shows only the employee-code message, because that check comes later.
            using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                sMensaje = string.Empty;
                if (txtFechaNacimiento.Text == "")
                    sMensaje = "La Fecha de Nacimiento no es válida";
                if (txtFechaNacimiento.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaNacimiento.Text))
                    sMensaje = "La Fecha de Nacimiento no es válida";
                DateTime fechaNacimiento;
                DateTime.TryParse(txtFechaNacimiento.Text, out fechaNacimiento);
                var edad = DateTime.Now.Year - fechaNacimiento.Year;

                if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadResidencia.Text))
                    sMensaje = "El Código de la Ciudad de Residencia no es válido";
                // A residence city must pass two tests. ValidaCiudad must return a name for the
                // code, and the description box must not be empty, so a code whose name lookup
                // never filled the box is refused too.
                if (!string.IsNullOrWhiteSpace(txtCodCiudadResidencia.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadResidencia.Text))
                {
                    if (oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text)) == "")
                        sMensaje = "El Codigo de la Ciudad de Residencia no esta registado";
                }
                if((!string.IsNullOrWhiteSpace(txtCodCiudadResidencia.Text) && string.IsNullOrWhiteSpace(txtCiudadResidencia.Text)))
                {
                    sMensaje = "El Codigo de la Ciudad de Residencia no esta registado";
                }
                if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadNacimiento.Text))
                    sMensaje = "El Código de la Ciudad de Nacimiento no es válido";

                // The birth city gets the same two tests. When the code is not numeric, the later
                // "no es permitido" message overwrites the earlier "no es válido" one.
                if (txtCodCiudadNacimiento.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadNacimiento.Text))
                {
                    if (oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text)) == "")
                        sMensaje = "El Codigo de la Ciudad de Nacimiento no esta registado";
                }
                if (txtCodCiudadNacimiento.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadNacimiento.Text))
                    sMensaje = "El Codigo del Lugar de Nacimiento no es permitido";

                if ((!string.IsNullOrWhiteSpace(txtCodCiudadNacimiento.Text) && (string.IsNullOrWhiteSpace(txtCiudadNacimiento.Text))))
                {
                    sMensaje = "El Codigo del Lugar de Nacimiento no es permitido";
                }
                // The first name and first surname are required and must not be numeric. The
                // second name and second surname are optional and are checked only when they hold
                // text.
                if ((txtNombre1.Text) =="")
                    sMensaje = "El Primer Nombre del Familiar no es válido.";

                if (!string.IsNullOrWhiteSpace(txtNombre1.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtNombre1.Text))
                    sMensaje = "El Primer Nombre del Familiar no es válido.";
                if (!string.IsNullOrWhiteSpace(txtNombre2.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtNombre2.Text))
                    sMensaje = "El Segundo  Nombre del Familiar no es válido.";
                if (string.IsNullOrWhiteSpace(txtApellido1.Text))
                    sMensaje = "El Primer Apellido del Familiar no es válido.";
                if (!string.IsNullOrWhiteSpace(txtApellido1.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtApellido1.Text))
                    sMensaje = "El Primer Apellido del Familiar no es válido.";
                if (!string.IsNullOrWhiteSpace(txtApellido2.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtApellido2.Text))
                    sMensaje = "El Segundo Apellido del Familiar no es válido.";
                // The document number must be present, numeric and greater than zero. For example,
                // "0" parses to 0 and is refused by the greater-than-zero test, whatever EsNumero
                // says about it.
                if (txtNumDoc.Text == "")
                    sMensaje = "El numero de Documento no es válido.";
                if (!string.IsNullOrWhiteSpace(txtNumDoc.Text) && !EVROLIN.HG.Comun.Validar.EsNumero(txtNumDoc.Text))
                    sMensaje = "El Número Identificación no es válido";
                decimal dNumDoc;
                if (decimal.TryParse(txtNumDoc.Text, out dNumDoc) && dNumDoc <= 0)
                    sMensaje = "El Número Identificación no es válido";
                // The employee code must be present, numeric and registered. When ValidaEmpleado
                // returns an empty name, the employee counts as not registered.
                if (txtCodEmpleado.Text == "")
                    sMensaje = "El Código Empleado no es válido";
                if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sMensaje = "El Código Empleado no es válido";
                if (!string.IsNullOrWhiteSpace(txtCodEmpleado.Text) && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                {
                    if (oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                        sMensaje = "El Empleado no esta registado";
                }
                // A concept code with an empty description means the lookup found nothing, so the
                // code is refused even if the user typed it by hand.
                if (!string.IsNullOrWhiteSpace(txtCodConceptoUPC.Text) && string.IsNullOrWhiteSpace(txtConceptoUPC.Text))
                    sMensaje = "El Concepto UPC no esta registrado";
                // Phone, e-mail and the plan dates are optional at this point and are checked only
                // when they hold text. The emergency-contact block further down makes phone,
                // e-mail and address mandatory.
                if (!string.IsNullOrWhiteSpace(txtTelefono.Text) && !EVROLIN.HG.Comun.Validar.EsNumero(txtTelefono.Text))
                    sMensaje = "El Telefono no es válido";
                if (!string.IsNullOrWhiteSpace(txtEMail.Text) && !EVROLIN.HG.Comun.Validar.EsEmail(txtEMail.Text))
                    sMensaje = "El Correo Electrónico no es válido";
                if (!string.IsNullOrWhiteSpace(txtPrepagadaFechaIni.Text) && !EVROLIN.HG.Comun.Validar.EsFecha(txtPrepagadaFechaIni.Text))
                    sMensaje = "La Fecha Inicial de Medicina Prepagada no es válida";
                if (!string.IsNullOrWhiteSpace(txtPrepagadaFechaFin.Text) && !EVROLIN.HG.Comun.Validar.EsFecha(txtPrepagadaFechaFin.Text))
                    sMensaje = "La Fecha Final de  Medicina Prepagada no es válida";
                if (CheckDepTributario.Checked)
                {
                    if (txtDepTributarioFechaIni.Text == "" && !EVROLIN.HG.Comun.Validar.EsFecha(txtDepTributarioFechaIni.Text))
                        sMensaje = "La Fecha Inicial del Dependiente Tributario no es válida";
                }
            }
            // The label shows the result of the first checks. The emergency-contact checks that
            // follow can still change sMensaje, and the final else branch writes the label again,
            // so those messages still reach the user.
            lblMensajes.Text = sMensaje;
            // Optional text fields become DBNull.Value when they are empty, so the data layer
            // receives a database null instead of an empty string. That is why these locals are
            // declared as object.
            if (txtDireccion.Text != "")
                vDireccion = txtDireccion.Text;
            else
                vDireccion = DBNull.Value; ;
            if (txtTelefono.Text != "")
                vTelefono = txtTelefono.Text;
            else
                vTelefono = DBNull.Value;
            if (txtEMail.Text != "")
                vEMail = txtEMail.Text;
            else
                vEMail = DBNull.Value;
            if (txtNombre2.Text != "")
                vNombre2 = txtNombre2.Text;
            else
                vNombre2 = DBNull.Value;
            if (txtApellido2.Text != "")
                vApellido2 = txtApellido2.Text;
            else
                vApellido2 = DBNull.Value;
            if (txtCodConceptoUPC.Text != "")
                vCodConceptoUPC = txtCodConceptoUPC.Text;
            else
                vCodConceptoUPC = DBNull.Value;

            #region Validaciones Contacto de emergencia
            // When the box is checked, address, phone and e-mail become mandatory. An address that
            // trims to "-" is what LlenarTXTDireccion builds when every part is empty, so it
            // counts as no address.
            if (chkContactoEmergencia.Checked)
            {
                if (string.IsNullOrWhiteSpace(txtDireccion.Text) || txtDireccion.Text.Trim().Equals("-"))
                    sMensaje = "El campo Dirección no es válido";
                if (string.IsNullOrWhiteSpace(txtTelefono.Text) || !EVROLIN.HG.Comun.Validar.EsNumero(txtTelefono.Text))
                    sMensaje = "El Telefono no es válido";
                if (string.IsNullOrWhiteSpace(txtEMail.Text) || !EVROLIN.HG.Comun.Validar.EsEmail(txtEMail.Text))
                    sMensaje = "El Correo Electrónico no es válido";
            }
            #endregion

            #region cambios condicion Discapacitados
            // An empty selected value means no disability type or grade was chosen, and it is sent
            // as DBNull. Any other value is passed as the raw list value.
            if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                vCodTipoDiscapacidad = ddlTipoDiscapacidad.SelectedItem.Value;
            else
                vCodTipoDiscapacidad = DBNull.Value;
            if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                vCodGradoDiscapacidad = ddlGradoDiscapacidad.SelectedItem.Value;
            else
                vCodGradoDiscapacidad = DBNull.Value;
            #endregion
            #region cambios Medicina Prepagada
            if (!(string.IsNullOrWhiteSpace(txtCodPrepagada.Text)))
                vCodMedicinaPrepagada = txtCodPrepagada.Text;
            else
                vCodMedicinaPrepagada = DBNull.Value;
            if (chkPrepagada.Checked)
                BENEFICIOSPREPAGADA = "S";
            else
                BENEFICIOSPREPAGADA = "N";
            // The plan dates and the tax-dependent dates are passed as raw text, with DBNull for
            // blank fields. They are not parsed here, so their format reaches the data layer as
            // the user typed it.
            if (!(string.IsNullOrWhiteSpace(txtPrepagadaFechaIni.Text)))
                vFechaPrepagadaIni = txtPrepagadaFechaIni.Text;
            else
                vFechaPrepagadaIni = DBNull.Value;
            if (!(string.IsNullOrWhiteSpace(txtPrepagadaFechaFin.Text)))
                vFechaPrepagadaFin = txtPrepagadaFechaFin.Text;
            else
                vFechaPrepagadaFin = DBNull.Value;
            #endregion
            #region
            
            if (!(string.IsNullOrWhiteSpace(txtDepTributarioFechaIni.Text)))
                vFechaDepTributarioIni = txtDepTributarioFechaIni.Text;
            else
                vFechaDepTributarioIni = DBNull.Value;
            if (!(string.IsNullOrWhiteSpace(txtDepTributarioFechaFin.Text)))
                vFechaDepTributarioFin = txtDepTributarioFechaFin.Text;
            else
                vFechaDepTributarioFin = DBNull.Value;
            #endregion
            // Nothing is written unless every check passed. The using block disposes FamiliarBD
            // whichever mode branch runs and also when an exception leaves it.
            if (sMensaje == "")
            {
                try
                {
                    using (FamiliarBD oFamiliarBD = new FamiliarBD(Motor))
                    {
                        if (sModo == "I")
                        {

                            // For a new tax dependent, FamiliarPrc's ActualizarFechafinAntDepenTri
                            // and then ValidacionFechasDepTributarioI run before the insert, both
                            // with the employee code and the start date. If either throws, the
                            // catch below shows the message and no row is inserted.
                            if (CheckDepTributario.Checked)
                            {
                                using (var oFamiliarPrc = new FamiliarPrc(Motor))
                                {
                                    oFamiliarPrc.ActualizarFechafinAntDepenTri(decimal.Parse(txtCodEmpleado.Text), vFechaDepTributarioIni);
                                    oFamiliarPrc.ValidacionFechasDepTributarioI(vFechaDepTributarioIni, vFechaDepTributarioFin, decimal.Parse(txtCodEmpleado.Text));
                                }
                            }
                            // Outside portability, RetornarConsecutivo supplies the current number
                            // for the employee. In portability, the number loaded from the session
                            // record is kept. Either way it is then increased by one: for example,
                            // "3" becomes 4, and an empty result starts the numbering at 1.
                            if (!esPortabilidad)
                                txtConsecutivo.Text = oFamiliarBD.RetornarConsecutivo(decimal.Parse(txtCodEmpleado.Text));
                            if (txtConsecutivo.Text == "")
                                txtConsecutivo.Text = "1";
                            else
                            {
                                dConsecutivo = decimal.Parse(txtConsecutivo.Text) + 1;
                                txtConsecutivo.Text = dConsecutivo.ToString();
                            }

                            // When txtContactoEmergencia holds "S" in any case and this record is
                            // marked as the contact, ActualizarContactoEmergencia is called with
                            // the employee code and "N" before this record is saved with "S".
                            if (txtContactoEmergencia.Text.Equals("S", StringComparison.OrdinalIgnoreCase) && chkContactoEmergencia.Checked)
                                oFamiliarBD.ActualizarContactoEmergencia(decimal.Parse(txtCodEmpleado.Text), "N");

                            // Joins the non-blank name parts with single spaces. For example,
                            // "ANA", "", "RUIZ" and "" give "ANA RUIZ".
                            pApellido = string.Join(" ", new[] { txtNombre1.Text, txtNombre2.Text, txtApellido1.Text, txtApellido2.Text }
                                .Where(s => !string.IsNullOrWhiteSpace(s)));

                            // The required numeric values are parsed inline, and any parse error
                            // is reported by the catch below. The subsidy, dependence and
                            // tax-dependent flags are sent as 1 or 0, and the contact flag as "S"
                            // or "N".
                            oFamiliarBD.Insertar
                                (decimal.Parse(txtCodEmpleado.Text)
                                , decimal.Parse(txtConsecutivo.Text)
                                , txtNumDoc.Text
                                , decimal.Parse(ddlTipoDocumento.SelectedItem.Value)
                                , pApellido
                                , EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaNacimiento.Text)
                                , chkSubsidio.Checked ? decimal.Parse("1") : decimal.Parse("0")
                                , chkDependencia.Checked ? decimal.Parse("1") : decimal.Parse("0")
                                , decimal.Parse(ddlCodParentesco.SelectedItem.Value)
                                , decimal.Parse(txtCodCiudadNacimiento.Text)
                                , vTelefono
                                , vDireccion
                                , ddlGrupoSanguineo.SelectedItem.Value
                                , decimal.Parse(txtCodCiudadResidencia.Text)
                                , vEMail
                                , txtNombre1.Text
                                , vNombre2
                                , txtApellido1.Text
                                , vApellido2
                                , vCodConceptoUPC
                                , chkContactoEmergencia.Checked ? "S" : "N"
                                , vCodGradoDiscapacidad
                                , vCodTipoDiscapacidad
                                , txtCondicionEspecial.Text
                                , vCodMedicinaPrepagada
                                , BENEFICIOSPREPAGADA
                                , vFechaPrepagadaIni
                                , vFechaPrepagadaFin
                                , CheckDepTributario.Checked ? decimal.Parse("1") : decimal.Parse("0"),
                                vFechaDepTributarioIni,
                                vFechaDepTributarioFin
                                );
                            // After the insert, a numeric CodPrestacionEconomica query parameter
                            // sends the user to the beneficiary control for that benefit.
                            // Portability stays on the page and shows pnlMensajePie. In every
                            // other case the default CRUD redirect runs.
                            if (EVROLIN.HG.Comun.Validar.EsNumero(Page.Request.Params["CodPrestacionEconomica"]))
                            {
                                var vCodPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=PEDCGL&IdControl=PE/BeneficiarioPrestacionUC&CodPrestacionEconomica=" + vCodPrestacionEconomica.ToString(), null, "S");
                            }
                            else if (esPortabilidad)
                            {
                                pnlMensajePie.Visible = true;
                            }
                            else
                                RedireccionDesdeCRUD(null);

                        }
                        else if (sModo == "U")
                        {
                            // Update mode applies the same emergency-contact reset.
                            // ValidacionFechasDepTributarioU then checks the tax-dependent dates
                            // with the employee code and this record's consecutive number before
                            // anything is written.
                            if (txtContactoEmergencia.Text.Equals("S", StringComparison.OrdinalIgnoreCase) && chkContactoEmergencia.Checked)
                                oFamiliarBD.ActualizarContactoEmergencia(decimal.Parse(txtCodEmpleado.Text), "N");
                            // Validar unicidad por el funcionario asociado para dependiente tributario
                            if (CheckDepTributario.Checked)
                            {
                                using (var oMensajePrc = new FamiliarPrc(Motor))
                                {
                                    oMensajePrc.ValidacionFechasDepTributarioU(vFechaDepTributarioIni, vFechaDepTributarioFin, decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtConsecutivo.Text));
                                }
                            }

                            pApellido = string.Join(" ", new[] { txtNombre1.Text, txtNombre2.Text, txtApellido1.Text, txtApellido2.Text }
                                .Where(s => !string.IsNullOrWhiteSpace(s)));

                            // The employee key comes from the CodEmpleado query parameter, not
                            // from the text box, which is read-only in this mode. The consecutive
                            // number comes from txtConsecutivo, which the database loader filled.
                            oFamiliarBD.Actualizar
                                (decimal.Parse(Page.Request.Params["CodEmpleado"])
                                , decimal.Parse(txtConsecutivo.Text)
                                , txtNumDoc.Text
                                , decimal.Parse(ddlTipoDocumento.SelectedItem.Value)
                                , pApellido
                                , EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaNacimiento.Text)
                                , chkSubsidio.Checked ? decimal.Parse("1") : decimal.Parse("0")
                                , chkDependencia.Checked ? decimal.Parse("1") : decimal.Parse("0")
                                , decimal.Parse(ddlCodParentesco.SelectedItem.Value)
                                , decimal.Parse(txtCodCiudadNacimiento.Text)
                                , vTelefono
                                , vDireccion
                                , ddlGrupoSanguineo.SelectedItem.Value
                                , decimal.Parse(txtCodCiudadResidencia.Text)
                                , vEMail
                                , txtNombre1.Text
                                , vNombre2
                                , txtApellido1.Text
                                , vApellido2
                                , vCodConceptoUPC
                                , chkContactoEmergencia.Checked ? "S" : "N"
                                , vCodGradoDiscapacidad
                                , vCodTipoDiscapacidad
                                , txtCondicionEspecial.Text
                                , vCodMedicinaPrepagada
                                , BENEFICIOSPREPAGADA
                                , vFechaPrepagadaIni
                                , vFechaPrepagadaFin
                                , CheckDepTributario.Checked ? decimal.Parse("1") : decimal.Parse("0"),
                                vFechaDepTributarioIni,
                                vFechaDepTributarioFin
                                );
                            RedireccionDesdeCRUD(null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }//Using
                }
                catch (ApplicationException ex)
                {
                    // ApplicationException and every other exception are handled the same way.
                    // EventoCatch receives the Motor, the exception, the module "PP" and the
                    // control name, and returns the text shown in the label.
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "FamiliarUC");
                }
                catch (System.Exception ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "FamiliarUC");
                }
            }
            else
            {
                lblMensajes.Text = sMensaje;
            }

        }// btnAceptar_Click

        #region botoneslupa
        /// <summary>
        /// Looks the employee up only when the code is non-empty and numeric, and shows the name.
        /// For example, "12a" gives the invalid-code message, and "999" without a match gives "El
        /// Empleado no existe". Finding the employee also enables the emergency-contact check box.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            string sMsg;
            using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    sEmpleado = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }

            // The name box and the message are cleared before the result is applied, so a failed
            // lookup never leaves the previous employee's name on screen.
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            sMsg = "";
                if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                        sMsg = "El Código del Empleado no es válido";
                if (sMsg == "" && txtCodEmpleado.Text != "")
                {
                    if (sEmpleado == "")
                        sMsg = "El Empleado no existe";
                    else
                    {
                        txtEmpleado.Text = sEmpleado;
                        chkContactoEmergencia.Enabled = true;
                    }
                }
            lblMensajes.Text = sMsg;
        }// txtCodEmpleado_TextChanged

        /// <summary>
        /// A non-numeric code gives the invalid-code message. An empty code skips the lookup, so
        /// sCiudad stays empty and the user sees "La Ciudad no está registrada" with the name
        /// cleared. Any other code shows the name that ValidaCiudad returns.
        /// </summary>
        private void txtCodCiudadNacimiento_TextChanged(object sender, System.EventArgs e)
        {
            string sCiudad = "";
            string sMsg = "";
            using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {

                if (txtCodCiudadNacimiento.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadNacimiento.Text))
                    sMsg = "El Código de la Ciudad no es válido";
                else
                {
                    if (txtCodCiudadNacimiento.Text != "")
                        sCiudad = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));


                    if (sCiudad == "")
                    {
                        sMsg = "La Ciudad no está registrada";
                        txtCiudadNacimiento.Text = "";
                    }
                    else
                        txtCiudadNacimiento.Text = sCiudad;
                }
                lblMensajes.Text = sMsg;
            }
        }// txtCodCiudadNacimiento_TextChanged

        /// <summary>
        /// The birth date feeds the age rules in Prepagada, so every change of the date evaluates
        /// the plan check box again.
        /// </summary>
        private void txtFechaNacimiento_TextChanged(object sender, System.EventArgs e)
        {
            Prepagada();
        }
        /// <summary>
        /// Applies the same lookup as the birth-city handler to the residence city and fills
        /// txtCiudadResidencia, which btnAceptar_Click later requires for any code entered.
        /// </summary>
        private void txtCodCiudadResidencia_TextChanged(object sender, System.EventArgs e)
        {
            string sCiudad = "";
            string sMsg = "";

            using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {

                if (txtCodCiudadResidencia.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudadResidencia.Text))
                    sMsg = "El Código de la Ciudad no es válido";
                else
                {
                    if (txtCodCiudadResidencia.Text != "")
                        sCiudad = oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));

                    if (sCiudad == "")
                    {
                        sMsg = "La Ciudad no está registrada";
                        txtCiudadResidencia.Text = "";
                    }
                    else
                        txtCiudadResidencia.Text = sCiudad;
                }
                lblMensajes.Text = sMsg;
            }
        }// txtCodCiudadResidencia_TextChanged

        #endregion botoneslupa

        /// <summary>
        /// Loads one stored record by employee and consecutive number into the form and locks the
        /// employee fields. Seleccionar fills FamiliarBD.DataSource, which is read here as the
        /// typed Familiar_TPP table. Any row count other than exactly one is shown and leaves the
        /// form unfilled. Errors are shown through EventoCatch instead of propagating to Page_Load.
        /// </summary>
        private void CargarDatos(decimal CodEmpleado, decimal Consecutivo)
        {
            try
            {
                using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    using (FamiliarBD oFamiliarBD = new FamiliarBD(Motor))
                    {
                        oFamiliarBD.Seleccionar(CodEmpleado, Consecutivo);
                        FamiliarDs.Familiar_TPPDataTable poDataTable = (FamiliarDs.Familiar_TPPDataTable)oFamiliarBD.DataSource;
                        if (poDataTable.Rows.Count == 1)
                        {
                            FamiliarDs.Familiar_TPPRow poRow =
                                (FamiliarDs.Familiar_TPPRow)poDataTable.Rows[0];

                            // The plan name is looked up first, so txtPrepagada is already filled
                            // when Page_Load decides whether to enable the plan controls.
                            if (!poRow.IsCodmedicinaPrepagadaNull())
                            {
                                using (FamiliarPrc oFamiliarPrc = new FamiliarPrc(Motor))
                                {
                                    txtPrepagada.Text = oFamiliarPrc.BuscarMedicimaPrepagada(poRow.CodmedicinaPrepagada);
                                }
                            }

                            // Locks the employee code and its search button, because the record's
                            // key must not change while it is edited. The update reads the key
                            // from the query string anyway.
                            txtCodEmpleado.Text = CodEmpleado.ToString();
                            txtConsecutivo.Text = Consecutivo.ToString();
                            txtCodEmpleado.ReadOnly = true;
                            btnCodEmpleado.Enabled = false;
                            txtEmpleado.Text = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(CodEmpleado.ToString()));
                            // IndexOf(FindByValue) gives -1 when the stored code is not among the
                            // list items. Assigning -1 clears the selection instead of throwing,
                            // so an unknown code leaves the list without a chosen value.
                            ddlCodParentesco.SelectedIndex = ddlCodParentesco.Items.IndexOf(
                                ddlCodParentesco.Items.FindByValue(poRow.CodParentesco.ToString()));
                            ddlTipoDocumento.SelectedIndex = ddlTipoDocumento.Items.IndexOf(
                                ddlTipoDocumento.Items.FindByValue(poRow.CodTipoDocumento.ToString()));
                            txtNumDoc.Text = poRow.NumDoc.ToString();
                            ddlGrupoSanguineo.SelectedIndex = ddlGrupoSanguineo.Items.IndexOf(
                                ddlGrupoSanguineo.Items.FindByValue(poRow.GrupoSanguineo.ToString()));
                            // Each city code is written to its text box first and then parsed back
                            // to look up the city name.
                            txtCodCiudadNacimiento.Text = poRow.CodCiudadNacimiento.ToString();
                            txtCiudadNacimiento.Text =
                                oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));
                            txtCodCiudadResidencia.Text = poRow.CodCiudadResidencia.ToString();
                            txtCiudadResidencia.Text =
                                oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
                            // The stored address goes into the visible box and into sDireccion.
                            // From then on, LlenarTXTDireccion places this stored text in front of
                            // any address it rebuilds.
                            if (!poRow.IsDireccionNull())
                            {
                                txtDireccion.Text = poRow.Direccion.ToString();
                                sDireccion.Value = poRow.Direccion.ToString();
                            }
                            if (!poRow.IsTelefonoNull())
                                txtTelefono.Text = poRow.Telefono.ToString();
                            // ToShortDateString formats the date with the server's current
                            // culture, and Prepagada later reads the same text back with
                            // Convert.ToDateTime.
                            txtFechaNacimiento.Text = poRow.FechaNacimiento.ToShortDateString();
                            if (!poRow.IsEMailNull())
                                txtEMail.Text = poRow.EMail.ToString();
                            // Both check boxes are cleared first and are checked only when the
                            // stored value is exactly "1".
                            chkDependencia.Checked = false;
                            chkSubsidio.Checked = false;
                            if (poRow.Dependencia == "1")
                                chkDependencia.Checked = true;
                            if (poRow.Subsidio == "1")
                                chkSubsidio.Checked = true;
                            if (!poRow.IsCodConceptoUPCNull())
                            {
                                txtCodConceptoUPC.Text = poRow.CodConceptoUPC.ToString();
                                txtConceptoUPC.Text = oFamiliarBD.ValidaConceptoUPC(txtCodConceptoUPC.Text.ToUpper());
                            }
                            btnCodEmpleado.Enabled = false;
                            txtNombre1.Text = poRow.Nombre1.ToString();
                            txtApellido1.Text = poRow.Apellido1.ToString();
                            if (!poRow.IsNombre2Null())
                                txtNombre2.Text = poRow.Nombre2.ToString();
                            if (!poRow.IsApellido2Null())
                                txtApellido2.Text = poRow.Apellido2.ToString();
                            chkContactoEmergencia.Enabled = true;
                            // A stored contact flag of "S" checks the box and switches the
                            // address, phone and e-mail labels to the mandatory style.
                            if (poRow.ContactoEmergencia == "S")
                            {
                                chkContactoEmergencia.Checked = true;
                                CambiarEstilos(chkContactoEmergencia.Checked);
                            }
                            if (!poRow.IsCodTipoDIscapacidadNull())
                                ddlTipoDiscapacidad.SelectedIndex = ddlTipoDiscapacidad.Items.IndexOf(
                                            ddlTipoDiscapacidad.Items.FindByValue(poRow.CodTipoDIscapacidad.ToString()));
                            if (!poRow.IsCodGradoDiscapacidadNull())
                                ddlGradoDiscapacidad.SelectedIndex = ddlGradoDiscapacidad.Items.IndexOf(
                                            ddlGradoDiscapacidad.Items.FindByValue(poRow.CodGradoDiscapacidad.ToString()));
                            if (!poRow.IsCondicionEspecialNull())
                                txtCondicionEspecial.Text = poRow.CondicionEspecial.ToString();
                            if (!poRow.IsCodmedicinaPrepagadaNull())
                                txtCodPrepagada.Text = poRow.CodmedicinaPrepagada.ToString();
                            // Prepagada runs before the check box is set from the row, so the rule
                            // sees the box as it stood before loading. The stored "S" or "N" then
                            // replaces whatever Checked value the rule left. The rule's Enabled
                            // result stays until Page_Load overrides it.
                            if (!poRow.IsBeneficiosPrepagadaNull())
                            {
                                if (poRow.BeneficiosPrepagada == "S")
                                {
                                    Prepagada();
                                    chkPrepagada.Checked = true;
                                }
                                else
                                if (poRow.BeneficiosPrepagada == "N")
                                {
                                    Prepagada();
                                    chkPrepagada.Checked = false;
                                }
                            }
                            if (!poRow.IsFechaIniBeneficiosPrepagadaNull())
                                txtPrepagadaFechaIni.Text = poRow.FechaIniBeneficiosPrepagada.ToShortDateString();
                            if (!poRow.IsFechaFinBeneficiosPrepagadaNull())
                                txtPrepagadaFechaFin.Text = poRow.FechaFinBeneficiosPrepagada.ToShortDateString();
                            //dependientetributario
                            if (!poRow.IsDepTributarioNull())
                                if (poRow.DepTributario == "1")
                                    CheckDepTributario.Checked = true;
                            // The tax-dependent dates are loaded after the flag. The final block
                            // of Page_Load keeps them only when CheckDepTributario ended up
                            // checked, and otherwise empties them.
                            if (!poRow.IsFechaIniDepTributarioNull())
                                txtDepTributarioFechaIni.Text = poRow.FechaIniDepTributario.ToShortDateString();
                            if (!poRow.IsFechaFinDepTributarioNull())
                                txtDepTributarioFechaFin.Text = poRow.FechaFinDepTributario.ToShortDateString();
                        }
                        else
                        {
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + poDataTable.Rows.Count.ToString();
                        }
                    }
                } //Using
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "FamiliarUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "FamiliarUC");
            }
        }// CargarDatos


        /// <summary>
        /// Switches the three contact labels between UtilUC.Obligatorio and UtilUC.Opcional. Only
        /// the appearance changes here; btnAceptar_Click enforces the requirement itself.
        /// </summary>
        private void CambiarEstilos(bool esObligatorio)
        {
            if (esObligatorio)
            {
                lblDireccion.CssClass = UtilUC.Obligatorio;
                lblTelefono.CssClass = UtilUC.Obligatorio;
                lblCorreoElectronico.CssClass = UtilUC.Obligatorio;
            }
            else
            {
                lblDireccion.CssClass = UtilUC.Opcional;
                lblTelefono.CssClass = UtilUC.Opcional;
                lblCorreoElectronico.CssClass = UtilUC.Opcional;
            }
        }


        /// <summary>
        /// Fills the form from a portability Familiar_MPP instead of a database row. Missing values
        /// are detected with IsNullOrWhiteSpace on each field or on its ToString() text. This
        /// loader has no try block, and it loads neither sDireccion nor the tax-dependent fields,
        /// so exceptions from the lookups reach Page_Load.
        /// </summary>
        private void CargarDatos(Familiar_MPP Modelo)
        {
            if (Modelo == null)
                return;

            using (var oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                using (FamiliarBD oFamiliarBD = new FamiliarBD(Motor))
                {
                    txtCodEmpleado.Text = Modelo.CODEMPLEADO.ToString();
                    txtConsecutivo.Text = Modelo.CONSECUTIVO.ToString();
                    txtCodEmpleado.ReadOnly = true;
                    btnCodEmpleado.Enabled = false;
                    // ValidaEmpleado and ValidaCiudad return the display names for the model's
                    // codes. As in the database loader, the city codes are written to their text
                    // boxes and parsed back.
                    txtEmpleado.Text = oClasesGeneralesBD.ValidaEmpleado(Modelo.CODEMPLEADO);
                    ddlCodParentesco.SelectedIndex = ddlCodParentesco.Items.IndexOf(
                        ddlCodParentesco.Items.FindByValue(Modelo.CODPARENTESCO.ToString()));
                    ddlTipoDocumento.SelectedIndex = ddlTipoDocumento.Items.IndexOf(
                        ddlTipoDocumento.Items.FindByValue(Modelo.CODTIPODOCUMENTO.ToString()));
                    txtNumDoc.Text = Modelo.NUMDOC.ToString();
                    ddlGrupoSanguineo.SelectedIndex = ddlGrupoSanguineo.Items.IndexOf(
                        ddlGrupoSanguineo.Items.FindByValue(Modelo.GRUPOSANGUINEO.ToString()));
                    txtCodCiudadNacimiento.Text = Modelo.CODCIUDADNACIMIENTO.ToString();
                    txtCiudadNacimiento.Text =
                        oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadNacimiento.Text));
                    txtCodCiudadResidencia.Text = Modelo.CODCIUDADRESIDENCIA.ToString();
                    txtCiudadResidencia.Text =
                        oClasesGeneralesBD.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
                    if (!String.IsNullOrWhiteSpace(Modelo.DIRECCION))
                        txtDireccion.Text = Modelo.DIRECCION.ToString();
                    if (!String.IsNullOrWhiteSpace(Modelo.TELEFONO))
                        txtTelefono.Text = Modelo.TELEFONO.ToString();
                    txtFechaNacimiento.Text = Modelo.FECHANACIMIENTO.ToShortDateString();
                    if (!String.IsNullOrWhiteSpace(Modelo.EMAIL))
                        txtEMail.Text = Modelo.EMAIL.ToString();
                    chkDependencia.Checked = false;
                    chkSubsidio.Checked = false;
                    if (Modelo.DEPENDENCIA == "1")
                        chkDependencia.Checked = true;
                    if (Modelo.SUBSIDIO == "1")
                        chkSubsidio.Checked = true;
                    // The concept code is looked up in upper case, as
                    // txtCodConceptoUPC_TextChanged does, so the description matches what a typed
                    // code would show.
                    if (!String.IsNullOrWhiteSpace(Modelo.CODCONCEPTOUPC))
                    {
                        txtCodConceptoUPC.Text = Modelo.CODCONCEPTOUPC.ToString();
                        txtConceptoUPC.Text = oFamiliarBD.ValidaConceptoUPC(txtCodConceptoUPC.Text.ToUpper());
                    }
                    btnCodEmpleado.Enabled = false;
                    txtNombre1.Text = Modelo.NOMBRE1.ToString();
                    txtApellido1.Text = Modelo.APELLIDO1.ToString();
                    if (!String.IsNullOrWhiteSpace(Modelo.NOMBRE2))
                        txtNombre2.Text = Modelo.NOMBRE2.ToString();
                    if (!String.IsNullOrWhiteSpace(Modelo.APELLIDO2))
                        txtApellido2.Text = Modelo.APELLIDO2.ToString();
                    chkContactoEmergencia.Enabled = true;
                    if (Modelo.CONTACTOEMERGENCIA == "S")
                    {
                        chkContactoEmergencia.Checked = true;
                        CambiarEstilos(chkContactoEmergencia.Checked);
                    }
                    if (!String.IsNullOrWhiteSpace(Modelo.CODTIPODISCAPACIDAD.ToString()))
                        ddlTipoDiscapacidad.SelectedIndex = ddlTipoDiscapacidad.Items.IndexOf(
                                    ddlTipoDiscapacidad.Items.FindByValue(Modelo.CODTIPODISCAPACIDAD.ToString()));
                    if (!String.IsNullOrWhiteSpace(Modelo.CODGRADODISCAPACIDAD.ToString()))
                        ddlGradoDiscapacidad.SelectedIndex = ddlGradoDiscapacidad.Items.IndexOf(
                                    ddlGradoDiscapacidad.Items.FindByValue(Modelo.CODGRADODISCAPACIDAD.ToString()));
                    if (!String.IsNullOrWhiteSpace(Modelo.CONDICIONESPECIAL))
                        txtCondicionEspecial.Text = Modelo.CONDICIONESPECIAL;
                    if (!String.IsNullOrWhiteSpace(Modelo.CODMEDICINAPREPAGADA.ToString()))
                        txtCodPrepagada.Text = Modelo.CODMEDICINAPREPAGADA.ToString();
                    // Follows the same order as the database loader: Prepagada runs first, and the
                    // model's "S" or "N" then sets the check box. Any other value leaves both the
                    // rule and the box untouched.
                    if(Modelo.BENEFICIOSPREPAGADA == "S")
                    {
                        Prepagada();
                        chkPrepagada.Checked = true;
                    }
                    else
                    if (Modelo.BENEFICIOSPREPAGADA == "N")
                    {
                        Prepagada();
                        chkPrepagada.Checked = false;
                    }
                    if (!string.IsNullOrWhiteSpace(Modelo.FECHAINIBENEFICIOSPREPAGADA.ToString()))
                        txtPrepagadaFechaIni.Text = Modelo.FECHAINIBENEFICIOSPREPAGADA.ToString();
                    if (!string.IsNullOrWhiteSpace(Modelo.FECHAFINBENEFICIOSPREPAGADA.ToString()))
                        txtPrepagadaFechaFin.Text = Modelo.FECHAFINBENEFICIOSPREPAGADA.ToString();

                }//Using
            }//Using
        }// CargarDatos
        /// <summary>
        /// Converts the typed concept code to upper case, writes it back and looks up its
        /// description. An empty code leaves the description as it was. btnAceptar_Click refuses a
        /// code whose description stays empty.
        /// </summary>
        private void txtCodConceptoUPC_TextChanged(object sender, System.EventArgs e)
        {
            string sConcepto = "";

            using (var oFamiliarBD = new FamiliarBD(Motor))
            {

                if (txtCodConceptoUPC.Text != "")
                {
                    sConcepto = txtCodConceptoUPC.Text;
                    txtCodConceptoUPC.Text = sConcepto.ToUpper();
                    sConcepto = oFamiliarBD.ValidaConceptoUPC(sConcepto.ToUpper());
                    txtConceptoUPC.Text = sConcepto;
                }
            }
        }// txtCodConceptoUPC_TextChanged

        #region Operaciones

        /// <summary>
        /// Passes true for all four flags of the inherited ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }// Configuracion
        #endregion Operaciones

        /// <summary>
        /// Every handler for an address part only rebuilds txtDireccion, so the composed text
        /// follows the current selections after each change.
        /// </summary>
        protected void txtNumTipoViaPrincipal_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        /// <summary>
        /// Builds the address from the selected values and texts, each followed by a space. " # "
        /// is added only when at least one secondary part (number, literals, suffix, plate,
        /// orientation or complement) is non-empty, and "-" always comes before the plate number.
        /// With every part empty, the result trims to "-". Each list needs at least one item for
        /// SelectedItem to exist.
        /// </summary>
        private void LlenarTXTDireccion()
        {
            txtDireccion.Text = ddlTipoViaPrincipal.SelectedItem.Value + ' '                          //Tipo de vía principal
                              + txtNumTipoViaPrincipal.Text + ' '                                     //Número de la vía principal
                              + ddlLiteralViaPrincipal.SelectedItem.Value + ' '                       //Literal de la vía principal
                              + ddlPrefijo.SelectedItem.Value + ' '                                   //Prefijo
                              + ddlLiteralPrefijo.SelectedItem.Value + ' '                            //Literal de prefijo
                              + ddlOrientacionViaPrincipal.SelectedItem.Value
                              + ((!string.IsNullOrEmpty(txtNumViaSecundaria.Text + ddlLiteralViaSecundaria.SelectedItem.Value + ddlSufijo.SelectedItem.Value +
                                                       ddlLiteralSufijo.SelectedItem.Value + txtNumPlaca.Text + ddlOrientacionViaSecundaria.SelectedItem.Value + txtComplemento.Text)) ? " # " : string.Empty) // Orientación de la vía principal
                              + txtNumViaSecundaria.Text + ' '                                        //Número de la vía secundaria
                              + ddlLiteralViaSecundaria.SelectedItem.Value + ' '                      //Literal de la vía secundaria
                              + ddlSufijo.SelectedItem.Value + ' '                                    //Sufijo
                              + ddlLiteralSufijo.SelectedItem.Value + ' '                             //Literal de sufijo
                              + '-' + ' '
                              + txtNumPlaca.Text + ' '                                                //Número de placa
                              + ddlOrientacionViaSecundaria.SelectedItem.Value + ' '                  //Orientacion de vía secundaria
                              + txtComplemento.Text;                                                  //Complemento  
            // Because the stored address is placed in front rather than replaced, in edit mode the
            // box shows the stored text followed directly by the newly composed address.
            txtDireccion.Text = sDireccion.Value + txtDireccion.Text;  // Para el envio de mensajes de novedad familiar, se esta recuperando información anterior
        }
        protected void ddlTipoViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlLiteralViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlLiteralPrefijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlOrientacionViaPrincipal_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void txtNumViaSecundaria_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlLiteralViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlLiteralSufijo_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void txtNumPlaca_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        protected void ddlOrientacionViaSecundaria_SelectedIndexChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
        }
        /// <summary>
        /// After the rebuild, an address that is only "-", the result when every part is empty, is
        /// cleared. Only a change of the complement runs this extra step.
        /// </summary>
        protected void txtComplemento_TextChanged(object sender, EventArgs e)
        {
            LlenarTXTDireccion();
            if(txtDireccion.Text.Trim().Equals("-"))
                txtDireccion.Text = string.Empty;
        }
        /// <summary>
        /// Resets every address part and the composed address; a SelectedIndex of -1 clears each
        /// list's selection. sDireccion is left unchanged, so the next rebuild still starts with
        /// the stored address.
        /// </summary>
        protected void btnLimpiar_Click(object sender, EventArgs e)
        {
            txtDireccion.Text = "";
            ddlTipoViaPrincipal.SelectedIndex = -1;
            txtNumTipoViaPrincipal.Text = "";
            ddlLiteralViaPrincipal.SelectedIndex = -1;
            ddlPrefijo.SelectedIndex = -1;
            ddlLiteralPrefijo.SelectedIndex = -1;
            ddlOrientacionViaPrincipal.SelectedIndex = -1;
            txtNumViaSecundaria.Text = "";
            ddlLiteralViaSecundaria.SelectedIndex = -1;
            ddlSufijo.SelectedIndex = -1;
            ddlLiteralSufijo.SelectedIndex = -1;
            txtNumPlaca.Text = "";
            ddlOrientacionViaSecundaria.SelectedIndex = -1;
            txtComplemento.Text = "";
        }

        #region [Mayusculas para el Nombre y Apellido del Familiar]
        /// <summary>
        /// Writes the first name back in upper case. The handlers for the second name and both
        /// surnames below follow the same pattern.
        /// </summary>
        protected void txtNombre1_TextChanged(object sender, EventArgs e)
        {
            string sConcepto = txtNombre1.Text;
            txtNombre1.Text = sConcepto.ToUpper();
            using (new ClasesGeneralesBD(Motor))
            {
                if (txtNombre1.Text != "")
                    sConcepto.ToUpper();
            }
        }// txtNombre1_TextChanged
        protected void txtNombre2_TextChanged(object sender, EventArgs e)
        {
            string sConcepto = txtNombre2.Text;
            txtNombre2.Text = sConcepto.ToUpper();
            using (new ClasesGeneralesBD(Motor))
            {
                if (txtNombre1.Text != "")
                    sConcepto.ToUpper();
            }
        }// txtNombre2_TextChanged
        protected void txtApellido1_TextChanged(object sender, EventArgs e)
        {
            string sConcepto = txtApellido1.Text;
            txtApellido1.Text = sConcepto.ToUpper();
            using (new ClasesGeneralesBD(Motor))
            {
                if (txtNombre1.Text != "")
                    sConcepto.ToUpper();
            }
        }// txtApellido1_TextChanged
        protected void txtApellido2_TextChanged(object sender, EventArgs e)
        {
            string sConcepto = txtApellido2.Text;
            txtApellido2.Text = sConcepto.ToUpper();
            using (new ClasesGeneralesBD(Motor))
            {
                if (txtNombre1.Text != "")
                    sConcepto.ToUpper();
            }
        }
        #endregion [Mayusculas para el Nombre y Apellido del Familiar]
        #region [Funciones Contacto de Emergencia]
        /// <summary>
        /// Changing the contact check box only restyles the labels. The mandatory checks themselves
        /// run in btnAceptar_Click.
        /// </summary>
        public void chkContactoEmergencia_CheckedChanged(object sender, EventArgs e)
        {
            CambiarEstilos(chkContactoEmergencia.Checked);
        }       
        #endregion
        #region [FUNCIONES MEDICINA PREPAGADA]
        /// <summary>
        /// Decides whether chkPrepagada is enabled, and sometimes unchecks it, from the
        /// relationship code, the birth date, the employee's marital-status code and the answers
        /// FamiliarPrc gives. A checked box splits on BuscarHijos. An unchecked box splits on
        /// marital-status codes 2 and 5, then 1, 3 and 4; any other code disables the box. Parse
        /// errors are not caught here.
        /// </summary>
        public void Prepagada()
        {
            DateTime Dfecha;
            decimal dCodEstadoCivil, dEdad;
            FamiliarPrc r = new FamiliarPrc(Motor);
            try
            {
                // An empty employee code uses marital status 0, which matches none of the
                // unchecked-box branches, so the box is disabled and unchecked. The checked-box
                // branches that call Convert.ToDecimal on the employee code need it to be numeric.
                if (!String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                {
                    dCodEstadoCivil = r.BuscarEstadoCivil(Convert.ToDecimal(txtCodEmpleado.Text));
                }
                else
                    dCodEstadoCivil = 0;
                if (chkPrepagada.Checked)
                {
                    // When BuscarHijos returns false, codes 1, 2, 9 and 10 are enabled only while
                    // BuscarHermanos gives fewer than 2, with a reminder about economic dependence
                    // when chkDependencia is clear; otherwise nothing changes. Codes 3 and 4
                    // follow the age rule, codes 5 and 6 are enabled, and any other code is
                    // disabled and unchecked.
                    if (!r.BuscarHijos(txtCodEmpleado.Text))
                    {
                        if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                        {
                            if (r.BuscarHermanos(txtCodEmpleado.Text) < 2)
                            {
                                chkPrepagada.Enabled = true;
                                if (!chkDependencia.Checked)
                                    lblMensajes.Text = "Es necesario Marcar Dependencia Economica siempre y cuando no tenga hijos beneficarios";
                                else
                                    lblMensajes.Text = string.Empty;
                            }
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                        {
                            if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                            {
                                // The age is the difference of calendar years only; months and
                                // days are ignored, so a person who has not yet had this year's
                                // birthday counts one year older. Convert.ToDateTime needs the
                                // birth date text to parse, or it throws to the caller.
                                Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                dEdad = DateTime.Now.Year - Dfecha.Year;
                                // The limit is Motor.LeerConfiguracion(6404, "25") converted to
                                // Int16, compared with <=. With a limit of 25, an age of 25 passes
                                // and 26 does not. Above the limit, the box stays enabled with "S"
                                // only when a disability type or grade is selected, and is
                                // otherwise disabled with "N".
                                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = false;
                                        BENEFICIOSPREPAGADA = "N";
                                    }
                                    lblMensajes.Text = string.Empty;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (chkPrepagada.Checked)
                                    {
                                        lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                            }
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 5 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 6)
                        {
                            chkPrepagada.Enabled = true;
                        }
                        else
                        {
                            chkPrepagada.Enabled = false;
                            chkPrepagada.Checked = false;
                        }
                    }
                    else
                    {
                        // When BuscarHijos returns true and TieneHermanos is true, codes 3 and 4
                        // are refused with a message. Codes 1 and 2 need economic dependence,
                        // codes 9 and 10 also enable both plan dates, codes 5 and 6 are enabled,
                        // and any other code is disabled and unchecked.
                        if (r.TieneHermanos(Convert.ToDecimal(txtCodEmpleado.Text)))
                        {
                            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                                lblMensajes.Text = "No es posible el ingreso por que ya existen hermanos con beneficio";
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                            {
                                chkPrepagada.Enabled = true;
                                if (!chkDependencia.Checked)
                                    lblMensajes.Text = "Es necesario Marcar Dependencia Economica siempre y cuando no tenga hijos beneficarios";
                                else
                                    lblMensajes.Text = string.Empty;
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                            {
                                chkPrepagada.Enabled = true;
                                txtPrepagadaFechaIni.Enabled = true;
                                txtPrepagadaFechaFin.Enabled = true;
                                if (!chkDependencia.Checked)
                                    lblMensajes.Text = "Es necesario Marcar Dependencia Economica";
                                else
                                    lblMensajes.Text = string.Empty;
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 5 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 6)
                            {
                                chkPrepagada.Enabled = true;
                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                        else
                        {
                            // When BuscarHijos returns true but there are no siblings, codes 3 and
                            // 4 use the age rule. Codes 9 and 10 are refused when
                            // BuscarHijosBeneficio is true and are otherwise enabled along with
                            // the plan dates. The remaining codes are handled as in the sibling
                            // branch.
                            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                    dEdad = DateTime.Now.Year - Dfecha.Year;
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                                
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                            {
                                chkPrepagada.Enabled = true;
                                if (!chkDependencia.Checked)
                                    lblMensajes.Text = "Es necesario Marcar Dependencia Economica siempre y cuando no tenga hijos beneficarios";
                                else
                                    lblMensajes.Text = string.Empty;
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                            {
                                if (r.BuscarHijosBeneficio(txtCodEmpleado.Text))
                                {
                                    chkPrepagada.Enabled = false;
                                    chkPrepagada.Checked = false;
                                    lblMensajes.Text = "No es posible el ingreso por que ya existen hijos con beneficio";
                                }
                                else
                                {
                                    chkPrepagada.Enabled = true;
                                    txtPrepagadaFechaIni.Enabled = true;
                                    txtPrepagadaFechaFin.Enabled = true;
                                    if (!chkDependencia.Checked)
                                        lblMensajes.Text = "Es necesario Marcar Dependencia Economica";
                                    else
                                        lblMensajes.Text = string.Empty;
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 5 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 6)
                            {
                                chkPrepagada.Enabled = true;
                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                    }
                }
                else
                {
                    // Unchecked box with marital status 2 or 5: with a birth date, codes 3 and 4
                    // follow the age rule, codes 5 and 6 are enabled, and every other code,
                    // including 1, 2, 9 and 10, is disabled and unchecked. Without a birth date,
                    // codes 3 and 4 are enabled with the message cleared, because the box is
                    // unchecked in this branch.
                    if (dCodEstadoCivil == 2 || dCodEstadoCivil == 5)
                    {
                        if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                        {
                            Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                            dEdad = DateTime.Now.Year - Dfecha.Year;
                            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 5)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 6)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                        else
                        {
                            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                    dEdad = DateTime.Now.Year - Dfecha.Year;
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                    dEdad = DateTime.Now.Year - Dfecha.Year;
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 5)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 6)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                    }
                    else   if(dCodEstadoCivil == 1 || dCodEstadoCivil == 4 || dCodEstadoCivil == 3 )
                    {
                        if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                        {
                            chkPrepagada.Enabled = true;
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1)
                        {
                            chkPrepagada.Enabled = true; 
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                        {
                            chkPrepagada.Enabled = true;
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3)
                        {
                            if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                            {
                                Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                dEdad = DateTime.Now.Year - Dfecha.Year;
                                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = false;
                                        BENEFICIOSPREPAGADA = "N";
                                    }
                                    lblMensajes.Text = string.Empty;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (chkPrepagada.Checked)
                                    {
                                        lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                            }
                        }
                        else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                        {
                            if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                            {
                                Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                dEdad = DateTime.Now.Year - Dfecha.Year;
                                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                    {
                                        chkPrepagada.Enabled = true;
                                        BENEFICIOSPREPAGADA = "S";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = false;
                                        BENEFICIOSPREPAGADA = "N";
                                    }
                                    lblMensajes.Text = string.Empty;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                                else
                                {
                                    if (chkPrepagada.Checked)
                                    {
                                        lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                    }
                                    else
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                            }
                        }
                        else
                        {
                            chkPrepagada.Enabled = false;
                            chkPrepagada.Checked = false;
                        }
                        // With siblings and TieneHermanosBeneficiario true, codes 9 and 10 stay
                        // enabled only while TieneHermanosCantidad is below 2; for example, a
                        // count of 2 disables the box, unchecks it and reports two siblings. Codes
                        // 3 and 4 are refused, codes 1 and 2 are enabled, and any other code is
                        // disabled.
                        if (r.TieneHermanos(Convert.ToDecimal(txtCodEmpleado.Text)))
                        {
                        if (r.TieneHermanosBeneficiario(Convert.ToDecimal(txtCodEmpleado.Text)))
                        {
                            if(decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                                { 
                                if (r.TieneHermanosCantidad(Convert.ToDecimal(txtCodEmpleado.Text)) < 2)
                                {
                                    chkPrepagada.Enabled = true;
                                }
                                else
                                {
                                    chkPrepagada.Enabled = false;
                                    chkPrepagada.Checked = false;
                                    lblMensajes.Text = "No es posible el ingreso por que ya existen 2 hermanos";
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3  || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                                lblMensajes.Text = "No es posible el ingreso por que ya existen hermanos con beneficio";
                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                        else
                        {
                                // Siblings, but none with the benefit: codes 1 and 2 are enabled,
                                // codes 3 and 4 follow the age rule, and every other code is
                                // disabled and unchecked. That includes codes 9 and 10, which the
                                // first pass had enabled.
                                if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1)
                                {
                                    chkPrepagada.Enabled = true;
                                }
                                else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                                {
                                    chkPrepagada.Enabled = true;
                                }
                                else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                                {

                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                            Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                            dEdad = DateTime.Now.Year - Dfecha.Year;
                                            if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                            {
                                                chkPrepagada.Enabled = true;
                                                lblMensajes.Text = string.Empty;
                                            }
                                            else
                                            {
                                                if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                                {
                                                    chkPrepagada.Enabled = true;
                                                    BENEFICIOSPREPAGADA = "S";
                                                }
                                                else
                                                if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                                {
                                                    chkPrepagada.Enabled = true;
                                                    BENEFICIOSPREPAGADA = "S";
                                                }
                                                else
                                                {
                                                    chkPrepagada.Enabled = false;
                                                    BENEFICIOSPREPAGADA = "N";
                                                }
                                                lblMensajes.Text = string.Empty;
                                            }
                                        }
                                    else
                                    {
                                        if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                        else
                                        {
                                            if (chkPrepagada.Checked)
                                            {
                                                lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                            }
                                            else
                                            {
                                                chkPrepagada.Enabled = true;
                                                lblMensajes.Text = string.Empty;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    chkPrepagada.Enabled = false;
                                    chkPrepagada.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            // No siblings: codes 3 and 4 follow the age rule and codes 1 and 2 are
                            // enabled. Codes 9 and 10 are refused when BuscarHijosBeneficio is
                            // true and enabled otherwise. Any other code is disabled and
                            // unchecked.
                            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                    dEdad = DateTime.Now.Year - Dfecha.Year;
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
                            {
                                if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                {
                                    Dfecha = Convert.ToDateTime(txtFechaNacimiento.Text);
                                    dEdad = DateTime.Now.Year - Dfecha.Year;
                                    if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                                        {
                                            chkPrepagada.Enabled = true;
                                            BENEFICIOSPREPAGADA = "S";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = false;
                                            BENEFICIOSPREPAGADA = "N";
                                        }
                                        lblMensajes.Text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrWhiteSpace(txtFechaNacimiento.Text))
                                    {
                                        chkPrepagada.Enabled = true;
                                        lblMensajes.Text = string.Empty;
                                    }
                                    else
                                    {
                                        if (chkPrepagada.Checked)
                                        {
                                            lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                                        }
                                        else
                                        {
                                            chkPrepagada.Enabled = true;
                                            lblMensajes.Text = string.Empty;
                                        }
                                    }
                                }
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 1)
                            {
                                chkPrepagada.Enabled = true;
                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 2)
                            {
                                chkPrepagada.Enabled = true;

                            }
                            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9  || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
                            {
                                if (r.BuscarHijosBeneficio(txtCodEmpleado.Text))
                                {
                                    chkPrepagada.Enabled = false;
                                    chkPrepagada.Checked = false;
                                    lblMensajes.Text = "No es posible el ingreso por que ya existen hijos con beneficio";
                                }
                                else
                                {
                                    chkPrepagada.Enabled = true;
                                    lblMensajes.Text = string.Empty;
                                }
                            }
                            else
                            {
                                chkPrepagada.Enabled = false;
                                chkPrepagada.Checked = false;
                            }
                        }
                    }
                    else
                    {
                        // Any other marital-status code, including 0 for an empty employee code,
                        // disables and unchecks the plan box.
                        chkPrepagada.Enabled = false;
                        chkPrepagada.Checked = false;
                    }
                }
            }
            finally
            {
                // The FamiliarPrc instance is disposed on every exit, including when a parse or
                // lookup throws.
                if (r != null)
                    r.Dispose();
            }
        }
        #endregion
        #region [CHECKED CHANGET MEDICINA PREPAGADA]
        /// <summary>
        /// Evaluates the rule again when the plan box is toggled. txtFechaNacimiento_TextChanged
        /// calls Prepagada once more with the same input.
        /// </summary>
        public void chkBeneficioPrepagada_CheckedChanged(object sender, EventArgs e)
        {
            Prepagada();
            txtFechaNacimiento_TextChanged(sender, e);
        }
        #endregion
        #region[TEXTCHANGET MEDICINA PREPAGADA]
        /// <summary>
        /// Looks up the plan name for the code and runs Prepagada again. An unknown or empty code
        /// first clears the name and both plan dates, so no dates remain for a plan that does not
        /// exist.
        /// </summary>
        protected void txtCodPrepagada_TextChanged(object sender, EventArgs e)
        {
            using (FamiliarPrc oFamiliarPrc = new FamiliarPrc(Motor))
            {
                string sMedicinaPrepagada = oFamiliarPrc.BuscarMedicimaPrepagada(txtCodPrepagada.Text);
                if (!string.IsNullOrWhiteSpace(sMedicinaPrepagada))
                {
                    txtPrepagada.Text = sMedicinaPrepagada;
                    Prepagada();
                }
                else
                {
                    txtPrepagada.Text = string.Empty;
                    txtPrepagadaFechaIni.Text = string.Empty;
                    txtPrepagadaFechaFin.Text = string.Empty;
                    Prepagada();
                }
            }
        }
        /// <summary>
        /// A plan name enables the plan dates and an empty one disables them. In both cases
        /// Prepagada has already run, so these Enabled settings replace any that it made for the
        /// date boxes.
        /// </summary>
        protected void txtPrepagada_TextChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtPrepagada.Text))
            {
                Prepagada();
                txtPrepagadaFechaIni.Enabled = true;
                txtPrepagadaFechaFin.Enabled = true;
            }
            else
            {
                Prepagada();
                txtPrepagadaFechaIni.Enabled = false;
                txtPrepagadaFechaFin.Enabled = false;
                txtPrepagadaFechaFin.Text = DateTime.Now.ToString();
            }
        }
        #endregion
        #region [SELECTEINDEX CHANGED]
        /// <summary>
        /// The relationship code selects every branch of Prepagada, so changing it evaluates the
        /// plan box again.
        /// </summary>
        protected void ddlCodParentesco_SelectedIndexChanged(object sender, EventArgs e)
        {
            Prepagada();
        }
        /// <summary>
        /// Economic dependence decides some of Prepagada's reminder messages, so toggling it
        /// evaluates the rule again.
        /// </summary>
        protected void chkDependencia_CheckedChanged(object sender, EventArgs e)
        {
            Prepagada();
        }
        #endregion
        #region [CORRECCION DE MEDICINA PREPAGADA CRITERIOS DE DISCAPACITADOS]
        /// <summary>
        /// Parentesco 9 and 10 within the configured age limit are disabled and unchecked. Above
        /// it, the box is enabled. Parentesco 3 and 4 are enabled with "S" when a disability type
        /// or grade is chosen or no plan code is entered, and disabled with "N" otherwise. Other
        /// codes change nothing. For 9 and 10 an empty or unreadable birth date only shows a
        /// message.
        /// </summary>
        protected void ddlTipoDiscapacidad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The relationship value must parse as a decimal, and each comparison parses it again.
            // The age is a calendar-year difference: with a limit of 25, a birth year 25 years
            // back gives 25 and disables the box, while 26 years back enables it.
            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
            {
                DateTime Dfecha;
                if (!DateTime.TryParse(txtFechaNacimiento.Text, out Dfecha))
                {
                    lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                    return;
                }
                decimal dEdad = DateTime.Now.Year - Dfecha.Year;
                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                {
                    chkPrepagada.Enabled = false;
                    chkPrepagada.Checked = false;
                    BENEFICIOSPREPAGADA = "N";
                }
                else
                    chkPrepagada.Enabled = true;
            }
            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
            {
                if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (string.IsNullOrWhiteSpace(txtCodPrepagada.Text))
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                {
                    chkPrepagada.Enabled = false;
                    BENEFICIOSPREPAGADA = "N";
                }
            }
        }
        /// <summary>
        /// Follows the disability-type handler, so changing the grade applies the same rule using
        /// the current values of both lists and the plan code.
        /// </summary>
        protected void ddlGradoDiscapacidad_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
            {
                DateTime Dfecha;
                if (!DateTime.TryParse(txtFechaNacimiento.Text, out Dfecha))
                {
                    lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                    return;
                }
                decimal dEdad = DateTime.Now.Year - Dfecha.Year;
                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                {
                    chkPrepagada.Enabled = false;
                    chkPrepagada.Checked = false;
                    BENEFICIOSPREPAGADA = "N";
                }
                else
                    chkPrepagada.Enabled = true;
            }
            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
            {
                if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (string.IsNullOrWhiteSpace(txtCodPrepagada.Text))
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                {
                    chkPrepagada.Enabled = false;
                    BENEFICIOSPREPAGADA = "N";
                }
            }
        }
        /// <summary>
        /// Applies the same rule again whenever the special-condition text changes, using the
        /// selected relationship, birth date, disability lists and plan code.
        /// </summary>
        protected void txtCondicionEspecial_TextChanged(object sender, EventArgs e)
        {
            if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 9 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 10)
            {
                DateTime Dfecha;
                if (!DateTime.TryParse(txtFechaNacimiento.Text, out Dfecha))
                {
                    lblMensajes.Text = "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada";
                    return;
                }
                decimal dEdad = DateTime.Now.Year - Dfecha.Year;
                if (dEdad <= Convert.ToInt16(Motor.LeerConfiguracion(6404, "25")))
                {
                    chkPrepagada.Enabled = false;
                    chkPrepagada.Checked = false;
                    BENEFICIOSPREPAGADA = "N";
                }
                else
                    chkPrepagada.Enabled = true;
            }
            else if (decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 3 || decimal.Parse(ddlCodParentesco.SelectedItem.Value) == 4)
            {
                if (ddlTipoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (ddlGradoDiscapacidad.SelectedItem.Value != "")
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                if (string.IsNullOrWhiteSpace(txtCodPrepagada.Text))
                {
                    chkPrepagada.Enabled = true;
                    BENEFICIOSPREPAGADA = "S";
                }
                else
                {
                    chkPrepagada.Enabled = false;
                    BENEFICIOSPREPAGADA = "N";
                }
            }
        }
        #endregion [CORRECCION DE MEDICINA PREPAGADA CRITERIOS DE DISCAPACITADOS]
        #region Eliminar

        /// <summary>
        /// Deletes through FamiliarPrc.Eliminar using the key kept in the hidden fields since the
        /// first load. When either field is empty, nothing is deleted but the redirect still runs.
        /// When the delete throws, the message is shown in lblMensajes and the redirect is skipped.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (FamiliarPrc oFamiliarPrc = new FamiliarPrc(Motor))
                {
                    if (hdCodEmpleado.Value != "" && hdConsecutivo.Value != "")
                        oFamiliarPrc.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdConsecutivo.Value));
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
        }
        #endregion Eliminar
    }// FamiliarUC
}// PP.Web
