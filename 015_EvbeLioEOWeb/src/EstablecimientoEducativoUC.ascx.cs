/*
 * Edits one education establishment record, keyed by the CodDependencia query value, inside a CRUD
 * host whose Modo query value selects insert ("I") or update ("U"). On the first request Page_Load
 * binds the jornada and caracterizacion lists and, in update mode, copies each stored field into
 * the form; on later postbacks it checks the anti-forgery token and restores EraDificilAcceso from
 * ViewState. The TextChanged handlers look up the dependency, parent establishment and city names
 * and report problems in lblMensajes, while the checkbox and type handlers show or hide the
 * hard-to-reach dates and category. btnAceptar_Click validates the whole form, then saves through
 * EstablecimientoEducativoPrc, choosing the insert or update call and the VALORGRUPO call from the
 * old and new hard-to-reach flags, and redirects. Eliminar deletes the record only when it has no
 * VALORGRUPO data, and every database object shares the Motor built from the session certificate
 * during Init.
 */
namespace EvbeLio.EO.Web
{
    using System;
    using System.Web;
    using EvbeLio.EO.BD;
    using EvbeLio.EO.Proceso;
    using EvbeLio.PP.BD;
    using ClasesGeneralesBD = EvbeLio.EO.BD.ClasesGeneralesBD;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.Web;
    using System.Collections.Generic;
    /// <summary>
    /// Code-behind of the establishment user control; besides its own event handlers it overrides
    /// Configuracion and Eliminar and calls ConfigurarBotones and RedireccionDesdeCRUD from its
    /// base type, so the CRUD host drives deletion and the toolbar while saving happens in
    /// btnAceptar_Click.
    /// </summary>
    public class EstablecimientoEducativoUC : IUserControl
    {
        #region Atributos y Metodos de la clase.

        #region Controles

        /// <summary>
        /// Server controls declared in the markup; ASP.NET assigns these protected fields by
        /// matching their IDs, so renaming a field here needs the same ID in the markup.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.Button btnCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.DropDownList ddlTipoDependencia;
        protected System.Web.UI.WebControls.Label lblEstablecimiento;
        protected System.Web.UI.WebControls.TextBox txtCodEstablecimiento;
        /// <summary>
        /// Start and end of the hard-to-reach period; they are shown only while the period applies
        /// and are parsed with Convert.ToDateTime when the form is saved.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.TextBox txtFechaFinal;
        /// <summary>
        /// The hard-to-reach flag; its new state is compared with EraDificilAcceso both for the
        /// field layout and for choosing the update path.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkDificilAcceso;
        protected System.Web.UI.WebControls.Button btnCodEstablecimiento;
        protected System.Web.UI.WebControls.TextBox txtEstablecimiento;
        protected System.Web.UI.WebControls.DropDownList ddlZona;
        protected System.Web.UI.WebControls.TextBox txtDireccion;
        protected System.Web.UI.WebControls.TextBox txtTelefono;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.TextBox txtDireccionWeb;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Label lblNombramientoFecha;
        protected System.Web.UI.WebControls.Label lblNombramientoCodActoAdmin;
        protected System.Web.UI.WebControls.DropDownList ddlCalendario;
        protected System.Web.UI.WebControls.DropDownList ddlJornada;
        protected System.Web.UI.WebControls.Label lblResguardo;
        protected System.Web.UI.WebControls.Label lblFechaInicial;
        protected System.Web.UI.WebControls.Label lblFechaFinal;
        protected System.Web.UI.WebControls.Label lblEtnoEducacion;
        protected System.Web.UI.WebControls.Label lblEducacionEspecial;
        protected System.Web.UI.WebControls.Label lblCategoria;
        protected System.Web.UI.WebControls.Label lblCaracterizacion;
        protected System.Web.UI.WebControls.DropDownList ddlResguardo;
        protected System.Web.UI.WebControls.DropDownList ddlEtnoEducacion;
        /// <summary>
        /// Category of the hard-to-reach period; required while the box is checked and hidden when
        /// it is not.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCategoria;
        protected System.Web.UI.WebControls.DropDownList ddlEducacionEspecial;
        protected System.Web.UI.WebControls.DropDownList ddlCaracterizacion;
        protected System.Web.UI.WebControls.Button btnAceptar;
        /// <summary>
        /// Single message area shared by all handlers; each TextChanged handler clears it and then
        /// writes its own result, so only the latest message is shown.
        /// </summary>
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtNumeroIntegrantes;
        /// <summary>
        /// Holds the parent-establishment fields; Page_Load shows it when the type value is "S",
        /// and the type handler shows it when the selected text is "Sede".
        /// </summary>
        protected System.Web.UI.WebControls.Panel pnlEstablecimiento;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;

        #endregion

        #region Atributos

        /// <summary>
        /// Key of the record being edited, read from the query string on every request and passed
        /// to every ObtenerCampo call and to Eliminar.
        /// </summary>
        private string sIdentificador = string.Empty;

        #endregion

        #region Eventos

        /// <summary>
        /// Runs on every request in this order: token check on postbacks, startup script and lookup
        /// buttons, record key, restored flag, and then the first-request loading.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a form token to check; a first request has nothing to
                // validate.
                if (this.IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set and the exception is rethrown, so the request ends in the
                // exception instead of continuing with form data that failed the token check.
                this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            /// <summary>
            /// Carga la funcion que muestra la forma Buscar
            /// </summary>
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // Each lookup button gets a client-side onclick that opens the search form and writes
            // the chosen code and name into the two text boxes identified by their ClientID; when
            // the form next posts back, the matching TextChanged handler validates a changed code
            // on the server.
            this.btnCodDependencia.Attributes.Add("onclick", BuscarEOJs.BuscarDependencia_TEOIl("", this.txtCodDependencia.ClientID, this.txtDependencia.ClientID, ""));
            // The parent lookup passes Dependencia_TEO, CodDependencia and Dependencia to BuscarIl
            // and fills the parent code and name boxes.
            this.btnCodEstablecimiento.Attributes.Add("onclick", BuscarJs.BuscarIl("Dependencia_TEO", "CodDependencia", "Dependencia", "", this.txtCodEstablecimiento.ClientID, this.txtEstablecimiento.ClientID));
            this.btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", this.txtCodCiudad.ClientID, this.txtCiudad.ClientID));

            // Request returns null when the query value is missing, and sIdentificador then stays
            // null for the lookups and for Eliminar.
            sIdentificador = Request["CodDependencia"];
            // EraDificilAcceso is a plain field that starts false on each request, so on postbacks
            // it is restored from ViewState; in insert mode, or when DIFICILACCESO was empty,
            // nothing was stored and it stays false. Example: a record loaded with "S" stores
            // true, so a later Aceptar postback still sees true after the box is unchecked.
            if (this.Page.IsPostBack && ViewState["EraDificilAcceso"] != null)
                EraDificilAcceso = (bool)ViewState["EraDificilAcceso"];

            // List binding and record loading happen only on the first request; on postbacks the
            // controls keep their items and values through ViewState, and reloading here would
            // overwrite the user's edits.
            if (!this.Page.IsPostBack)
            {
                // Both lists are bound before the record values are assigned further down, so
                // ddlJornada and ddlCaracterizacion already hold the items that the later
                // SelectedValue assignments must match.
                EvbeLio.EO.BD.JornadaLsSel Jornada = new EvbeLio.EO.BD.JornadaLsSel(Motor, true);
                Jornada.AgregarSeleccionar = true;
                Jornada.CargarDatos();
                this.ddlJornada.DataSource = Jornada.DataSource;
                ddlJornada.DataTextField = Jornada.DataTextField;
                ddlJornada.DataValueField = Jornada.DataValueField;
                this.ddlJornada.DataBind();

                EvbeLio.EO.BD.CaracterizacionLSSel Caracterizacion = new EvbeLio.EO.BD.CaracterizacionLSSel(Motor, true);
                Caracterizacion.AgregarSeleccionar = true;
                Caracterizacion.CargarDatos();
                this.ddlCaracterizacion.DataSource = Caracterizacion.DataSource;
                ddlCaracterizacion.DataTextField = Caracterizacion.DataTextField;
                ddlCaracterizacion.DataValueField = Caracterizacion.DataValueField;
                this.ddlCaracterizacion.DataBind();

                // Only update mode loads stored data; in insert mode the form starts empty apart
                // from the bound lists.
                if (Request["Modo"] == "U")
                {

                    // Each field is read with its own ObtenerCampo, ObtenerCampoDecimal,
                    // ObtenerCampoFecha or ObtenerCampoNumerico call, keyed by column name and
                    // sIdentificador, and several fields are read twice: once to test for empty
                    // and once to assign.
                    using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
                    {
                        this.txtCodDependencia.Text = EstablecimientoBD.ObtenerCampo("CODDEPENDENCIA", sIdentificador);
                        if (this.txtCodDependencia.Text != "")
                        {
                            this.txtDependencia.Text = EstablecimientoBD.ValidaDependencia(this.txtCodDependencia.Text);
                        }
                        // The dependency code is the key the record was opened with, so the code
                        // and its name are locked in update mode.
                        this.txtCodDependencia.Enabled = false;
                        this.txtDependencia.Enabled = false;

                        // Empty stored values are skipped, so the list keeps its default item
                        // instead of being set to a value it may not contain.
                        if (EstablecimientoBD.ObtenerCampo("TIPO", sIdentificador) != "")
                        {
                            ddlTipoDependencia.SelectedValue = EstablecimientoBD.ObtenerCampo("TIPO", sIdentificador);
                        }

                        // A stored city of 0 is shown as an empty box, which also skips the name
                        // lookup below; any other value is shown as its decimal text, for example
                        // 5001 becomes "5001".
                        this.txtCodCiudad.Text = EstablecimientoBD.ObtenerCampoDecimal("CODCIUDAD", sIdentificador) == 0 ? "" : EstablecimientoBD.ObtenerCampoDecimal("CODCIUDAD", sIdentificador).ToString();
                        if (this.txtCodCiudad.Text != "")
                        {
                            using (ClasesGeneralesBD ClaseGeneralesBD = new ClasesGeneralesBD(Motor))
                            {
                                // The text here came from a decimal's ToString in the same
                                // request, so parsing it back succeeds.
                                this.txtCiudad.Text = ClaseGeneralesBD.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));
                            }
                        }
                        this.txtCiudad.Enabled = false;
                        
                        // Only "S" marks the record as hard-to-reach, and any other non-empty
                        // value counts as not. An empty value sets neither the checkbox nor
                        // ViewState, which leaves the checkbox at its markup default and
                        // EraDificilAcceso false.
                        if (EstablecimientoBD.ObtenerCampo("DIFICILACCESO", sIdentificador) != "")
                        {
                            string DificilAcceso = EstablecimientoBD.ObtenerCampo("DIFICILACCESO", sIdentificador);
                            if (DificilAcceso.Equals("S"))
                            {
                                this.chkDificilAcceso.Checked = true;
                                EraDificilAcceso = true;
                                // Stored so that btnAceptar_Click and
                                // chkDificilAcceso_CheckedChanged, on later postbacks, can compare
                                // the new checkbox state with the one loaded here.
                                ViewState["EraDificilAcceso"] = true;
                                // Dates are rendered in the current culture's short format, and
                                // Convert.ToDateTime in btnAceptar_Click parses with the current
                                // culture too, so the values round-trip as long as the culture
                                // stays the same between requests.
                                this.txtFechaInicial.Text = EstablecimientoBD.ObtenerCampoFecha("FECHAINI", sIdentificador).ToShortDateString();
                                this.txtFechaFinal.Text = EstablecimientoBD.ObtenerCampoFecha("FECHAFIN", sIdentificador).ToShortDateString();
                                this.ddlCategoria.SelectedValue = EstablecimientoBD.ObtenerCampo("CATEGORIA", sIdentificador);
                            }
                            else
                            {
                                this.chkDificilAcceso.Checked = false;
                                EraDificilAcceso = false;
                                ViewState["EraDificilAcceso"] = false;
                            }
                        }
                        
                        // Field visibility follows the checkbox state just set from the record.
                        if (this.chkDificilAcceso.Checked)
                        {
                            this.lblFechaInicial.Visible = true;
                            this.lblFechaFinal.Visible = true;
                            this.txtFechaInicial.Visible = true;
                            this.txtFechaFinal.Visible = true;
                            // The start date of an existing hard-to-reach period is locked and
                            // only the end date stays editable, which matches btnAceptar_Click
                            // requiring an end date when a period is closed.
                            this.txtFechaInicial.Enabled = false;
                            this.ddlCategoria.Visible = true;
                            this.lblCategoria.Visible = true;
                        }
                        else
                        {
                            this.lblFechaInicial.Visible = false;
                            this.lblFechaFinal.Visible = false;
                            this.txtFechaInicial.Visible = false;
                            this.txtFechaFinal.Visible = false;
                            // Hidden date boxes are also cleared, so stale text cannot reach the
                            // date checks in btnAceptar_Click.
                            this.txtFechaInicial.Text = "";
                            this.txtFechaFinal.Text = "";
                            this.ddlCategoria.Visible = false;
                            this.lblCategoria.Visible = false;
                        }

                        // Parent fields are shown and loaded only for type "S"; for other types
                        // the panel keeps its markup visibility and the stored parent code is not
                        // read.
                        if (ddlTipoDependencia.SelectedValue == "S")
                        {
                            this.pnlEstablecimiento.Visible = true;
                            this.chkDificilAcceso.Visible = true;
                            this.txtCodEstablecimiento.Text = EstablecimientoBD.ObtenerCampo("CODESTABLECIMIENTOPADRE", sIdentificador);
                            if (txtCodEstablecimiento.Text != "")
                            {
                                // The parent name is looked up with both the parent code and this
                                // record's dependency code, the same pair that
                                // txtCodEstablecimiento_TextChanged and btnAceptar_Click use.
                                this.txtEstablecimiento.Text = EstablecimientoBD.ValidaEstablecimiento(this.txtCodEstablecimiento.Text, this.txtCodDependencia.Text);
                            }
                        }

                        // Shown even when zero, unlike the city code: a stored 0 appears as "0".
                        this.txtNumeroIntegrantes.Text = EstablecimientoBD.ObtenerCampoDecimal("NUMEROINTEGRANTES", sIdentificador).ToString();
                        if (EstablecimientoBD.ObtenerCampo("ZONA", sIdentificador) != "")
                        {
                            ddlZona.SelectedValue = EstablecimientoBD.ObtenerCampo("ZONA", sIdentificador);
                        }
                        this.txtDireccion.Text = EstablecimientoBD.ObtenerCampo("DIRECCION", sIdentificador);
                        this.txtTelefono.Text = EstablecimientoBD.ObtenerCampo("TELEFONO", sIdentificador);
                        if (EstablecimientoBD.ObtenerCampo("ESTADO", sIdentificador) != "")
                        {
                            ddlEstado.SelectedValue = EstablecimientoBD.ObtenerCampo("ESTADO", sIdentificador);
                        }
                        // For calendario, resguardo, etnia and MANEJADISCAPACITADOS an empty
                        // stored value selects the item whose value is a single space, so each of
                        // these lists relies on having such an item.
                        if (EstablecimientoBD.ObtenerCampo("CALENDARIO", sIdentificador) == "")
                        {
                            ddlCalendario.SelectedValue = " ";
                        }
                        else
                        {
                            ddlCalendario.SelectedValue = EstablecimientoBD.ObtenerCampo("CALENDARIO", sIdentificador);
                        }
                        // Jornada is stored as a decimal and selected by its text, so the list
                        // values must be the same digits; for example, 2 selects the item with
                        // value "2", and a stored 0 selects "0".
                        ddlJornada.SelectedValue = Convert.ToString(EstablecimientoBD.ObtenerCampoDecimal("JORNADA", sIdentificador));
                        if (EstablecimientoBD.ObtenerCampo("RESGUARDO", sIdentificador) == "")
                        {
                            ddlResguardo.SelectedValue = " ";
                        }
                        else
                        {
                            ddlResguardo.SelectedValue = EstablecimientoBD.ObtenerCampo("RESGUARDO", sIdentificador);
                        }
                        if (EstablecimientoBD.ObtenerCampo("ETNIA", sIdentificador) == "")
                        {
                            ddlEtnoEducacion.SelectedValue = " ";
                        }
                        else
                        {
                            ddlEtnoEducacion.SelectedValue = EstablecimientoBD.ObtenerCampo("ETNIA", sIdentificador);
                        }
                        if (EstablecimientoBD.ObtenerCampo("MANEJADISCAPACITADOS", sIdentificador) == "")
                        {
                            ddlEducacionEspecial.SelectedValue = " ";
                        }
                        else
                        {
                            ddlEducacionEspecial.SelectedValue = EstablecimientoBD.ObtenerCampo("MANEJADISCAPACITADOS", sIdentificador);
                        }

                        // A caracterizacion of 0 selects the item with an empty value; any other
                        // number is converted to text to match the bound values.
                        if (EstablecimientoBD.ObtenerCampoNumerico("CODCARACTERIZACION", sIdentificador) == 0)
                        {
                            ddlCaracterizacion.SelectedValue = "";
                        }
                        else
                        {
                            ddlCaracterizacion.SelectedValue = Convert.ToString(EstablecimientoBD.ObtenerCampoNumerico("CODCARACTERIZACION", sIdentificador));
                        }
                        // Email and web address are copied as read, and the empty branches only
                        // make the empty case explicit.
                        if (EstablecimientoBD.ObtenerCampo("EMAIL", sIdentificador) == "")
                        {
                            txtEmail.Text = "";
                        }
                        else
                        {
                            txtEmail.Text = EstablecimientoBD.ObtenerCampo("EMAIL", sIdentificador);
                        }

                        if (EstablecimientoBD.ObtenerCampo("DIRECCIONWEB", sIdentificador) == "")
                        {
                            txtDireccionWeb.Text = "";
                        }
                        else
                        {
                            txtDireccionWeb.Text = EstablecimientoBD.ObtenerCampo("DIRECCIONWEB", sIdentificador);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Whether the loaded record was hard-to-reach ("S"). It is set in Page_Load on the
        /// first request and kept in ViewState, so later postback handlers of the same page
        /// read it to choose which save path and which field layout apply.
        /// </summary>
        protected bool EraDificilAcceso;
        /// <summary>
        /// Database session object created in Init from the session certificate and passed to every
        /// BD, Prc and UtilHGPrc call; it is null until EstablecimientoEducativoUC_Init runs.
        /// </summary>
        private Motor Motor;

        protected void EstablecimientoEducativoUC_Init(object sender, EventArgs e)
        {
            // The cast throws if the session holds an object of another type; a missing entry
            // passes null to the Motor constructor.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Handlers are wired before base.OnInit raises Init, so EstablecimientoEducativoUC_Init
        /// runs in this same Init phase and Motor exists before Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Connects server events to the handlers below; Page_Load and the Init handler are
        /// attached here explicitly, so removing one of these lines stops that handler from
        /// running.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkDificilAcceso.CheckedChanged += new EventHandler(chkDificilAcceso_CheckedChanged);
            this.txtCodDependencia.TextChanged += new EventHandler(txtCodDependencia_TextChanged);
            this.ddlTipoDependencia.SelectedIndexChanged += new EventHandler(ddlTipoDependencia_SelectedIndexChanged);
            this.txtCodEstablecimiento.TextChanged += new EventHandler(txtCodEstablecimiento_TextChanged);
            this.txtCodCiudad.TextChanged += new EventHandler(txtCodCiudad_TextChanged);
            this.btnAceptar.Click += new EventHandler(btnAceptar_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(EstablecimientoEducativoUC_Init);
        }

        /// <summary>
        /// Runs on a postback in which the dependency code text changed. It looks up the name
        /// first, then clears the message and name and rebuilds them: an empty code gives the
        /// invalid-code message, a code with no match gives "La Dependencia no existe", and a match
        /// fills txtDependencia. Example: if ValidaDependencia returns "" for the entered code, the
        /// name stays empty and the not-exists message is shown.
        /// </summary>
        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            string sDependencia = "";
            string sMensajeError;

            using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
            {
                // The lookup is skipped for an empty code, which leaves sDependencia empty.
                if (this.txtCodDependencia.Text != "") sDependencia = EstablecimientoBD.ValidaDependencia(this.txtCodDependencia.Text);
            }
            this.lblMensajes.Text = "";
            this.txtDependencia.Text = "";
            sMensajeError = "";
            if (this.txtCodDependencia.Text == "")
                sMensajeError = "El Código de Dependencia no es válido";
            if (sMensajeError == "" && this.txtCodDependencia.Text != "")
            {
                if (sDependencia == "") sMensajeError = "La Dependencia no existe";
                else
                    this.txtDependencia.Text = sDependencia;
            }
            // Always written, so an empty string clears an earlier error once the code is valid.
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Shows the parent panel only when the selected text is "Sede"; any other type hides it
        /// and clears the parent code and name, the dates and the category, and unchecks the
        /// hard-to-reach box, so a later save sees these values empty or unchecked.
        /// </summary>
        protected void ddlTipoDependencia_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlTipoDependencia.SelectedItem.Text == "Sede")
            {
                this.pnlEstablecimiento.Visible = true;
            }
            else
            {
                this.chkDificilAcceso.Checked = false;
                this.pnlEstablecimiento.Visible = false;
                this.txtCodEstablecimiento.Text = "";
                this.txtEstablecimiento.Text = "";
                this.txtFechaInicial.Text = "";
                this.txtFechaFinal.Text = "";
                // Requires ddlCategoria to contain an item with an empty value.
                this.ddlCategoria.SelectedValue = "";
            }
        }

        /// <summary>
        /// Chooses the date and category layout from the new checkbox state and EraDificilAcceso.
        /// Checked shows every field with the required style; unchecked on a record that was not
        /// hard-to-reach hides and clears them with the optional style; unchecked on a record that
        /// was hard-to-reach keeps both dates visible but hides the category.
        /// </summary>
        protected void chkDificilAcceso_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkDificilAcceso.Checked)
            {
                this.lblFechaInicial.Visible = true;
                this.lblFechaFinal.Visible = true;
                this.txtFechaInicial.Visible = true;
                this.txtFechaFinal.Visible = true;
                this.ddlCategoria.Visible = true;
                this.lblCategoria.Visible = true;

                // FormaEtiqueta styles the labels as required, and FormaEtiquetaOpcional is used
                // when the fields are hidden.
                this.lblFechaInicial.CssClass = "FormaEtiqueta";
                this.lblFechaFinal.CssClass = "FormaEtiqueta";
                this.lblCategoria.CssClass = "FormaEtiqueta";
            }
            else if (this.chkDificilAcceso.Checked == false && EraDificilAcceso == false)
            {
                this.lblFechaInicial.Visible = false;
                this.lblFechaFinal.Visible = false;
                this.txtFechaInicial.Visible = false;
                this.txtFechaFinal.Visible = false;
                this.txtFechaInicial.Text = "";
                this.txtFechaFinal.Text = "";
                this.ddlCategoria.Visible = false;
                this.lblCategoria.Visible = false;

                this.lblFechaInicial.CssClass = "FormaEtiquetaOpcional";
                this.lblFechaFinal.CssClass = "FormaEtiquetaOpcional";
                this.lblCategoria.CssClass = "FormaEtiquetaOpcional";
            }
            else if (EraDificilAcceso == true && this.chkDificilAcceso.Checked == false)
            {
                this.lblFechaInicial.Visible = true;
                this.lblFechaFinal.Visible = true;
                this.ddlCategoria.Visible = false;
                this.lblCategoria.Visible = false;
                this.txtFechaInicial.Visible = true;
                this.txtFechaFinal.Visible = true;

                this.lblFechaInicial.CssClass = "FormaEtiqueta";
                this.lblFechaFinal.CssClass = "FormaEtiqueta";
                this.lblCategoria.CssClass = "FormaEtiqueta";
            }
            else
            {
                this.lblFechaInicial.Visible = false;
                this.lblFechaFinal.Visible = false;
                this.ddlCategoria.Visible = false;
                this.lblCategoria.Visible = false;
                this.txtFechaInicial.Visible = false;
                this.txtFechaFinal.Visible = false;

                this.lblFechaInicial.CssClass = "FormaEtiquetaOpcional";
                this.lblFechaFinal.CssClass = "FormaEtiquetaOpcional";
                this.lblCategoria.CssClass = "FormaEtiquetaOpcional";
            }
        }

        /// <summary>
        /// Validates the parent establishment code against this record's dependency code. The
        /// lookup runs only when both codes are present; if the dependency code is empty,
        /// sEstablecimiento stays empty and a non-empty parent code is reported as "El
        /// establecimiento no existe".
        /// </summary>
        protected void txtCodEstablecimiento_TextChanged(object sender, EventArgs e)
        {
            string sEstablecimiento = "";
            string sMensajeError;

            using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
            {
                if (this.txtCodEstablecimiento.Text != "" && this.txtCodDependencia.Text != "") sEstablecimiento = EstablecimientoBD.ValidaEstablecimiento(this.txtCodEstablecimiento.Text, this.txtCodDependencia.Text);
            }
            this.lblMensajes.Text = "";
            // The name box is set to the lookup result before the checks, so it is empty whenever
            // a not-exists error is shown.
            this.txtEstablecimiento.Text = sEstablecimiento;
            sMensajeError = "";
            
            if (this.txtCodEstablecimiento.Text == "")
                sMensajeError = "El Código de Establecimiento no es válido";
            if (sMensajeError == "" && this.txtCodEstablecimiento.Text != "")
            {
                if (sEstablecimiento == "") 
                    sMensajeError = "El establecimiento no existe";
                else
                    this.txtEstablecimiento.Text = sEstablecimiento;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Validates the city code. The lookup runs only for non-empty numeric text, which keeps
        /// Decimal.Parse from throwing; empty or non-numeric text gives the invalid-code message, a
        /// numeric code with no name gives "La Ciudad no existe", and a match fills txtCiudad.
        /// Example: "12a" fails Validar.EsNumero, skips the lookup and shows the invalid-code
        /// message.
        /// </summary>
        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string sCiudad = "";
            string sMensajeError;

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (this.txtCodCiudad.Text != "" && Validar.EsNumero(this.txtCodCiudad.Text)) sCiudad = ClasesGeneralesBD.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudad.Text = "";
            sMensajeError = "";

            if (this.txtCodCiudad.Text == "" || !Validar.EsNumero(this.txtCodCiudad.Text))
                sMensajeError = "El Código de la Ciudad no es válido";
            if (sMensajeError == "" && this.txtCodCiudad.Text != "")
            {
                if (sCiudad == "") 
                    sMensajeError = "La Ciudad no existe";
                else
                    this.txtCiudad.Text = sCiudad;
            }
            this.lblMensajes.Text = sMensajeError;
        }

        /// <summary>
        /// Saves the form. The checks run in order, and the first failure throws an
        /// ApplicationException whose text reaches lblMensajes through the catch blocks; the insert
        /// and update calls come only after every check has passed. The write then depends on Modo
        /// and on the old and new hard-to-reach flags.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Required fields are the dependency code, zone, state, type and jornada; each
                // list check reads SelectedItem.Value, so an item with an empty value counts as
                // not chosen.
                if (this.txtCodDependencia.Text == "")
                    throw new ApplicationException("Debe digitar un Codigo de Dependencia");

                if (this.ddlZona.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una zona");

                if (this.ddlEstado.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar un Estado");

                if (this.ddlTipoDependencia.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar un Tipo de Dependencia");

                if (this.ddlJornada.SelectedItem.Value == "")
                    throw new ApplicationException("Debe seleccionar una Jornada");

                // A type value of "S" also needs a parent code.
                if (this.ddlTipoDependencia.SelectedValue == "S" && this.txtCodEstablecimiento.Text == "")
                    throw new ApplicationException("Debe digitar un Codigo de Establecimiento Padre");
                
                // Assigned just before the save calls that use it.
                decimal dJornada;

                using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    // The city code is optional, but if one is given it must name an existing
                    // city. It is parsed here without a numeric check, so non-numeric text raises
                    // a FormatException, which reaches the general catch below instead of the
                    // ApplicationException catch.
                    if (this.txtCodCiudad.Text != "" && ClasesGeneralesBD.ValidaCiudad(Decimal.Parse(this.txtCodCiudad.Text)) == "")
                        throw new ApplicationException("La Ciudad no existe");
                }
                
                // With the box checked, both dates and a category are required.
                if (this.chkDificilAcceso.Checked == true)
                {
                    if (this.txtFechaInicial.Text.Equals(""))
                        throw new ApplicationException("Debe seleccionar una Fecha Inicio para Dificil Acceso");
                    if (this.txtFechaFinal.Text.Equals(""))
                        throw new ApplicationException("Debe seleccionar una Fecha Fin para Dificil Acceso");
                    if (this.ddlCategoria.SelectedItem.Value == "")
                        throw new ApplicationException("Debe seleccionar una categoria");
                }

                // Unchecking a record that was hard-to-reach still needs an end date, which closes
                // the existing period in the update path below.
                if (this.chkDificilAcceso.Checked == false && EraDificilAcceso == true)
                {
                    if (this.txtFechaFinal.Text.Equals(""))
                        throw new ApplicationException("Debe seleccionar una Fecha Fin para Dificil Acceso");
                }

                // A given parent code is looked up again, and the name box is refreshed from the
                // result.
                if (this.txtCodEstablecimiento.Text != "")
                {
                    string sEstablecimiento = "";
                    using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
                    {
                        if (this.txtCodEstablecimiento.Text != "" && this.txtCodDependencia.Text != "")
                        {
                            sEstablecimiento = EstablecimientoBD.ValidaEstablecimiento(this.txtCodEstablecimiento.Text, this.txtCodDependencia.Text);
                            this.txtEstablecimiento.Text = sEstablecimiento;
                        }
                        else
                            throw new ApplicationException("Debe digitar un Codigo de Establecimiento Valido");
                    }
                }

                // Date format is checked only while the box is checked; when a record that was
                // hard-to-reach is unchecked, the end date is checked above only for presence.
                if (this.chkDificilAcceso.Checked == true && !Validar.EsFecha(this.txtFechaInicial.Text))
                    throw new ApplicationException("la Fecha Inicial no es Valida");
                if (this.chkDificilAcceso.Checked == true && !Validar.EsFecha(this.txtFechaFinal.Text))
                    throw new ApplicationException("la Fecha Final no es Valida");
                string sYear;
                DateTime dDate;
                int iResult;
                using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
                {
                    // sYear holds the CodDependencia query value. In update mode for a record that
                    // was not hard-to-reach, with a valid end date and
                    // ComprobarUltimaFechaValorGrupo returning true, the new start must not fall
                    // before the latest stored FECHAFIN. Example: a stored end on the 10th of a
                    // month and a new start on the 5th give Compare < 0 and the error, while a
                    // start on the 10th or later passes.
                    sYear = Request["CodDependencia"];
                    if (this.Page.Request["Modo"] == "U" && EraDificilAcceso == false && Validar.EsFecha(this.txtFechaFinal.Text) && EstablecimientoBD.ComprobarUltimaFechaValorGrupo("FECHAFIN", sYear))
                    {
                        dDate = EstablecimientoBD.ObtenerUltimaFechaValorGrupo("FECHAFIN", sYear);
                        iResult = System.DateTime.Compare(Convert.ToDateTime(this.txtFechaInicial.Text), dDate);
                        if (iResult < 0)//la FechaInicial esta antes de la FechaFinal
                            throw new ApplicationException("La nueva Fecha Inicial es menor a la antigua Fecha Final");
                    }
                }

                // An end date before the start date is rejected, and equal dates pass because
                // Compare returns 0. Example: a start on the 20th and an end on the 15th give a
                // negative result and the error.
                if (this.chkDificilAcceso.Checked == true && DateTime.Compare(Convert.ToDateTime(this.txtFechaFinal.Text), Convert.ToDateTime(this.txtFechaInicial.Text)) < 0)
                    throw new ApplicationException("La Fecha Final no puede ser menor a la Fecha Inicial");

                if (this.txtCodDependencia.Text != "")
                {
                    using (EstablecimientoEducativoBD EstablecimientoBD = new EstablecimientoEducativoBD(Motor))
                    {
                        // An empty result from ValidaDependenciaActiva is treated as an inactive
                        // dependency and blocks the save.
                        if (this.txtCodDependencia.Text != "" && EstablecimientoBD.ValidaDependenciaActiva(this.txtCodDependencia.Text) == "")
                            throw new ApplicationException("El Estado de la Dependencia seleccionada es inactiva, verifique la información");
                    }
                }
                // The Prc object created here performs the inserts and updates, and the remaining
                // field checks run inside this block before any of those calls.
                using (EstablecimientoEducativoPrc EstablecimientoBD = new EstablecimientoEducativoPrc(Motor))
                {
                    
                    // Non-Sede types are saved with a single space as the parent code, which
                    // overwrites the box; this comparison uses the item text, while the checks
                    // above use the value "S".
                    if (this.ddlTipoDependencia.SelectedItem.Text != "Sede")
                        this.txtCodEstablecimiento.Text = " ";
                    // An empty jornada value maps to 0; any other value is parsed as a decimal.
                    if (this.ddlJornada.SelectedValue == "")
                        dJornada = 0;
                    else
                        dJornada = Convert.ToDecimal(this.ddlJornada.SelectedValue);
                    // A blank address or phone is saved as a single space instead of an empty
                    // string, and a non-blank phone must pass Validar.EsNumero.
                    if (this.txtDireccion.Text == " " || this.txtDireccion.Text == "")
                        this.txtDireccion.Text = " ";
                    if (this.txtTelefono.Text == " " || this.txtTelefono.Text == "")
                        this.txtTelefono.Text = " ";
                    else
                    {
                        if (this.txtTelefono.Text != " " && !Validar.EsNumero(this.txtTelefono.Text))
                            throw new ApplicationException("El Telefono NO es valido");
                    }

                    // A blank count becomes "0" so that the Decimal.Parse in each save call
                    // succeeds; otherwise the text must be numeric.
                    if (this.txtNumeroIntegrantes.Text == "")
                        this.txtNumeroIntegrantes.Text = "0";
                    else
                    {
                        if (!Validar.EsNumero(this.txtNumeroIntegrantes.Text))
                            throw new ApplicationException("El Numero de integrantes NO es valido");
                    }

                    // The stored flag is "S" when the box is checked and "N" otherwise; it is
                    // compared with EraDificilAcceso to pick the update path.
                    string DificilAcceso = "N";
                    if (this.chkDificilAcceso.Checked)
                        DificilAcceso = "S";

                    // An empty email or web address is allowed and skips its pattern.
                    if (!string.IsNullOrEmpty(this.txtEmail.Text))
                    {
                        string email = this.txtEmail.Text;
                        bool isValidEmail = System.Text.RegularExpressions.Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                        if (!isValidEmail)
                            throw new ApplicationException("El Email ingresado NO es valido");
                    }

                    if (!string.IsNullOrEmpty(this.txtDireccionWeb.Text))
                    {
                        string direccion = this.txtDireccionWeb.Text;

                        bool isValidDireccion = System.Text.RegularExpressions.Regex.IsMatch(direccion, @"^([\w\-]+\.)+[\w\-]+(\/[\w\-._~:/?#[\]@!$&'()*+,;=]*)?$");
                        if (!isValidDireccion)
                            throw new ApplicationException("La Direccion Web ingresada NO es valida");
                    }

                    // Insert mode. With the box checked, the establishment is inserted with its
                    // dates and category and InsertarValorGrupo then records the period; otherwise
                    // the shorter overload is used and InsertarValorGrupo is not called. In both
                    // calls an empty city or caracterizacion is passed as 0.
                    if (this.Page.Request["Modo"] == "I")
                    {
                        if (DificilAcceso.Equals("S"))
                        {
                            EstablecimientoBD.InsertarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                   this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                   Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                   this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                   this.ddlCalendario.SelectedValue,
                                                                   dJornada, this.ddlResguardo.SelectedValue,
                                                                   this.ddlEtnoEducacion.SelectedValue,
                                                                   this.ddlEducacionEspecial.SelectedValue,
                                                                   DificilAcceso, Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue, this.txtEmail.Text, this.txtDireccionWeb.Text, decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse(this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));
                            EstablecimientoBD.InsertarValorGrupo(this.txtCodDependencia.Text,
                                                                   Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue);
                        }
                        else
                        {
                            EstablecimientoBD.InsertarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                    this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                    Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                    this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                    this.ddlCalendario.SelectedValue,
                                                                    dJornada, this.ddlResguardo.SelectedValue,
                                                                    this.ddlEtnoEducacion.SelectedValue,
                                                                    this.ddlEducacionEspecial.SelectedValue,
                                                                    DificilAcceso, this.txtEmail.Text, this.txtDireccionWeb.Text, decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse( this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));
                        }
                        // Navegar is stored in the session before RedireccionDesdeCRUD, which
                        // receives "S" and the request's Modo.
                        this.Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOEE&IdControl=EO/EstablecimientoEducativoUC");
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEE0&IdControl=EO/EstablecimientoEducativoFltUc&IDMM=EOEE&Modo=I", null, "S", Request["Modo"], null);
                    }

                    // Update mode picks one of four paths from the new flag and EraDificilAcceso,
                    // so the right path runs only if Page_Load restored EraDificilAcceso from
                    // ViewState.
                    if (this.Page.Request["Modo"] == "U")
                    {
                        this.lblCaracterizacion.Text = "AQUI: " + this.ddlCaracterizacion.SelectedValue;

                        if (DificilAcceso.Equals("S") && EraDificilAcceso == true)// queda en S y ya estaba en S
                        {
                            // The existing period is updated: ModificarEstablecimiento gets the
                            // form dates and category, and ModificarValorGrupoFechaFin is called
                            // with the same values.
                            EstablecimientoBD.ModificarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                   this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                   Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                   this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                   this.ddlCalendario.SelectedValue,
                                                                   dJornada, this.ddlResguardo.SelectedValue,
                                                                   this.ddlEtnoEducacion.SelectedValue,
                                                                   this.ddlEducacionEspecial.SelectedValue,
                                                                   DificilAcceso, Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text), this.ddlCategoria.SelectedValue,
                                                                   this.txtEmail.Text, this.txtDireccionWeb.Text, decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse(this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));

                            EstablecimientoBD.ModificarValorGrupoFechaFin(this.txtCodDependencia.Text,
                                                                   Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue);

                        }                        
                        else if (DificilAcceso.Equals("N") && EraDificilAcceso == true)//modifico a N y estaba en S
                        {
                            // Closing the period: the establishment receives new DateTime()
                            // values, which are DateTime.MinValue, and DBNull.Value.ToString(), an
                            // empty string, as the category. ModificarValorGrupoFechaFin then
                            // receives the form dates and whatever ddlCategoria holds, even though
                            // the category is hidden in this state.
                            EstablecimientoBD.ModificarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                    this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                    Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                    this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                    this.ddlCalendario.SelectedValue,
                                                                    dJornada, this.ddlResguardo.SelectedValue,
                                                                    this.ddlEtnoEducacion.SelectedValue,
                                                                    this.ddlEducacionEspecial.SelectedValue,
                                                                    DificilAcceso, new DateTime(), new DateTime(), DBNull.Value.ToString(),
                                                                    this.txtEmail.Text, this.txtDireccionWeb.Text, decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse(this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));

                            EstablecimientoBD.ModificarValorGrupoFechaFin(this.txtCodDependencia.Text,
                                                                   Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue);
                        }
                        else if (DificilAcceso.Equals("N") && EraDificilAcceso == false)//modifico y ya estaba en N
                        {
                            // No hard-to-reach data before or after the edit, so the overload
                            // without dates is used and no VALORGRUPO method is called.
                            EstablecimientoBD.ModificarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                    this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                    Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                    this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                    this.ddlCalendario.SelectedValue,
                                                                    dJornada, this.ddlResguardo.SelectedValue,
                                                                    this.ddlEtnoEducacion.SelectedValue,
                                                                    this.ddlEducacionEspecial.SelectedValue,
                                                                    DificilAcceso, this.txtEmail.Text, this.txtDireccionWeb.Text, decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse(this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));

                        }
                        else if (DificilAcceso.Equals("S") && EraDificilAcceso == false)//modifico de N a S es nuevo
                        {
                            // A new period starts: the establishment is updated with its dates and
                            // category, and InsertarValorGrupo adds the period, as in insert mode.
                            EstablecimientoBD.ModificarEstablecimiento(this.txtCodDependencia.Text, this.ddlTipoDependencia.SelectedValue,
                                                                   this.txtCodEstablecimiento.Text, this.ddlZona.SelectedValue,
                                                                   Decimal.Parse(this.txtNumeroIntegrantes.Text), this.txtDireccion.Text,
                                                                   this.txtTelefono.Text, this.ddlEstado.SelectedValue,
                                                                   this.ddlCalendario.SelectedValue,
                                                                   dJornada, this.ddlResguardo.SelectedValue,
                                                                   this.ddlEtnoEducacion.SelectedValue,
                                                                   this.ddlEducacionEspecial.SelectedValue,
                                                                   DificilAcceso, Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue, this.txtEmail.Text, this.txtDireccionWeb.Text,
                                                                    decimal.Parse(this.txtCodCiudad.Text == "" ? "0" : this.txtCodCiudad.Text), decimal.Parse(this.ddlCaracterizacion.SelectedValue == "" ? "0" : this.ddlCaracterizacion.SelectedValue));
                            EstablecimientoBD.InsertarValorGrupo(this.txtCodDependencia.Text,
                                                                   Convert.ToDateTime(this.txtFechaInicial.Text),
                                                                   Convert.ToDateTime(this.txtFechaFinal.Text),
                                                                   this.ddlCategoria.SelectedValue);
                        }
                        // After any update the Navegar target is the filter control, whereas the
                        // insert path above targets this control.
                        this.Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOEE&IdControl=EO/EstablecimientoEducativoFltUc");
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEE0&IdControl=EO/EstablecimientoEducativoFltUc&IDMM=EOEE&Modo=I", null, "S", Request["Modo"], null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Check failures and unexpected errors both go through UtilHGPrc.EventoCatch with
                // module "EO" and this control's name, and the returned text is shown in
                // lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoUC");
            }
        }

        #endregion

        #region Metodos
        /// <summary>
        /// Prepara los botones de la forma de acuerdo
        /// al usuario y a los privilegios que el posee
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }


        /// <summary>
        /// Elimina el registro
        /// </summary>
        /// <param name="ParametrosReservados">Lista de parametros que el CRUD anviara a los eventos
        /// inicializar, eliminar, insertar, terminar, cargar, modificar, actualizar</param>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                using (EstablecimientoEducativoPrc EstablecimientoBD = new EstablecimientoEducativoPrc(Motor))
                {
                    // Deletion goes ahead only when ObtenerCampoValorGrupo returns an empty string
                    // for ELEMENTO and sIdentificador; otherwise the ApplicationException below
                    // reports that VALORGRUPO data exists. On success the host is redirected with
                    // "D" as the mode.
                    if (EstablecimientoBD.ObtenerCampoValorGrupo("ELEMENTO", sIdentificador).Equals(""))
                    {
                        EstablecimientoBD.Eliminar(sIdentificador);
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOEE0&IdControl=EO/EstablecimientoEducativoFltUc&IDMM=EOEE&Modo=I", null, "S", "D", null);
                    }
                    else
                    {
                        throw new ApplicationException("El establecimiento tiene datos creados en la tabla VALORGRUPO");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both exception kinds are reported the same way as in btnAceptar_Click, so a
                // blocked delete shows its message and leaves the record in place.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstablecimientoEducativoUC");
            }
        }
        #endregion

        #endregion
    }
}
