/*
 * Creates or edits one dependency record inside an organizational structure. Modo "I" inserts and
 * Modo "U" updates, and each request reads Modo, Codigo, Nivel and EsTotal from its parameters.
 * The Init handler builds Motor from the session certificate, and Load needs it to read
 * configuration. On first load, Load fills the type and administrative-act lists and then calls
 * CargarDependencia (update) or Cargar_Estructura (insert), which store level and structure in
 * ViewState so postbacks without those parameters can recover them. On Aceptar, checks write into
 * lblMensajes and a later failing check overwrites an earlier one; only an empty message lets
 * Insertar or Actualizar run and redirect. Session keys under "IntegracionDUE" drive a side path
 * that prefills and locks fields and marks a transaction once the save succeeds.
 */
namespace EvbeLio.EO.Web {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.Web;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using EVROLIN.HG.BD;
    using EvbeLio.EO.BD;
    using EvbeLio.EO.Proceso;

    /// <summary>
    /// Page state lives in the fields below. They are rebuilt on every request from request
    /// parameters, ViewState or loaded rows, because the control instance does not survive between
    /// requests.
    /// </summary>
    public class DependenciaUC : IUserControl
    {
        /// <summary>
        /// Created per request in DependenciaUC_Init. Every configuration read, label lookup and
        /// data class in this control uses it, so it must exist before Page_Load runs.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Key passed to EsObligatorio to decide whether the administrative act list, date and
        /// number are required, both for label styling and for the save checks.
        /// </summary>
        const string sCodObligatorioActoAdm = "EODependencia";
        /// <summary>
        /// Key passed to EsObligatorio to decide whether the alternate code is required for types
        /// where EsEstablecimientooSede is true.
        /// </summary>
        const string sObligatorioCodAlterno = "EOCodAlterno";
        /// <summary>
        /// sModo selects the insert ("I") or update ("U") branches. In update, sCodigo is the
        /// record loaded by CargarDependencia; in insert, Cargar_Estructura copies it into the
        /// parent code box. sNivel must parse as a number wherever it is used.
        /// </summary>
        string sCodigo, sModo, sNivel;
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtObs;
        protected CheckBox chkEsGrupo;
        protected TextBox txtActoAdministrativoNumero;
        protected TextBox txtActoAdministrativoFecha;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtCodAlterno;
        protected TextBox txtCodigoPadre;
        protected TextBox txtCodigoDependencia;
        protected TextBox txtDescripcion;
        protected Label lblArbolFormato;
        protected DropDownList ddlTipo;
        protected TextBox txtFechaInicial, txtFechaFinal;
        protected CheckBox chkEsActiva;
        /// <summary>
        /// The CssClass of these labels switches between FormaEtiqueta and FormaEtiquetaOpcional to
        /// mark a field as required or optional. The text of lblCodAlterno also goes into the
        /// ValidarCodAlterno error message.
        /// </summary>
        protected Label lblActoAdministrativo, lblFechaActoAdministrativo, lblNumeroActoAdministrativo, lblCodAlterno;
        /// <summary>
        /// Hidden in update mode, so the parent code cannot be changed after creation.
        /// </summary>
        protected Panel pnlCodigoPadre;
        /// <summary>
        /// Comes from the EsTotal parameter, or from ViewState on postbacks without it.
        /// CargarDependencia overwrites it with the stored record's structure.
        /// </summary>
        string sCodEstructura;
        /// <summary>
        /// True when configuration ModoDependencia is "S". It selects Estructura2UC (the structure
        /// root) rather than EstructurasUC (the saved dependency) as the redirect and
        /// back-navigation target.
        /// </summary>
        bool bActivarArbol;
        /// <summary>
        /// Active flag as it stood after first load, carried across postbacks in ViewState. On save
        /// it is compared with the checkbox to tell whether the user changed the active state.
        /// </summary>
        bool eraActiva;

        #region Eventos

        /// <summary>
        /// Runs on every request. It checks antiforgery, reloads parameters, populates controls on
        /// the first request only, then restores ViewState fallbacks and recomputes the code length
        /// limit.
        /// </summary>
        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Antiforgery is validated on every postback; a failed check sets the message and
                // rethrows, so the request still ends in error.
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

            // Parameters are read on every request, postbacks included; a missing Nivel or EsTotal
            // is filled from ViewState further down.
            sModo = Page.Request.Params["Modo"];
            sCodigo = Page.Request.Params["Codigo"];
            sNivel = Page.Request.Params["Nivel"];
            sCodEstructura = Page.Request.Params["EsTotal"];
            // Reads the ModoDependencia entry with "N" as the default, so the flag is false unless
            // the setting is exactly "S".
            bActivarArbol = Motor.LeerConfiguracion((int)CEO.Configuracion.ModoDependencia, "N") == "S";
            // The search script is registered on every request, including postbacks.
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            if (!Page.IsPostBack)
            {
                // Styles the administrative act labels before any data loads, so they show as
                // required or optional from the first render.
                ObligaActosAdministratrivosEtiqueta();

                // The type list is filtered only when all of these hold: the integration session
                // key exists and is not "S", the mode is insert, and configuration
                // DUEDependenciaFuente is "N". In every other case it loads unfiltered.
                DependenciaLsSel oDependencia = new DependenciaLsSel(Motor, false);

                // DUE - Fuente Inicio

                if (Session["IntegracionDUE"] != null) {

                    if (Session["IntegracionDUE"].ToString() != "S") {

                        if (sModo == "I") {

                            if (Motor.LeerConfiguracion((int)CEO.Configuracion.DUEDependenciaFuente, "N") == "N")
                                oDependencia.Condicion = "Opciones Not In (1,4)";

                        }

                    }

                }

                // DUE - Fuente Fin

                oDependencia.CargarDatos();
                // Binds the type list from the loader's own source and field names, so the list
                // values are the numeric type codes that later calls Decimal.Parse.
                ddlTipo.DataSource = oDependencia.DataSource;
                ddlTipo.DataTextField = oDependencia.DataTextField;
                ddlTipo.DataValueField = oDependencia.DataValueField;
                ddlTipo.DataBind();

                // The act list comes from the same kind of loader as the type list. An empty
                // selected value means "no act", which the save path sends as DBNull.
                ActoAdministrativoLsSel oAA = new ActoAdministrativoLsSel(Motor, true);
                oAA.CargarDatos();
                ddlCodActoAdministrativo.DataSource = oAA.DataSource;
                ddlCodActoAdministrativo.DataTextField = oAA.DataTextField;
                ddlCodActoAdministrativo.DataValueField = oAA.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                // Styles the alternate code label for the first listed type. The type list must
                // hold at least one item with a numeric value, or SelectedItem or Decimal.Parse
                // fails here.
                EsEstablecimientooSede(Decimal.Parse(ddlTipo.SelectedItem.Value));

                // Update mode loads the stored record first, so the lock-down below works on
                // values that are already filled in.
                if (sModo == "U")
                {
                    CargarDependencia();

                    // DUE - Init

                    if (Motor.LeerConfiguracion((int)CEO.Configuracion.DUEMostrarInfo, "N") == "S") {

                        if (Session["IntegracionDUE"] != null) {

                            if (Session["IntegracionDUE"].ToString() == "U") {

                                // When DUEMostrarInfo is "S" and the session key is "U", the
                                // fields fed by the integration are locked and the act date and
                                // number are cleared, even if CargarDependencia had just filled
                                // them.
                                chkEsActiva.Enabled = false;
                                ddlTipo.Enabled = false;
                                txtCodAlterno.Enabled = false;
                                txtDescripcion.Enabled = false;
                                txtFechaInicial.Enabled = false; 
                                txtFechaFinal.Enabled = false;
                                txtActoAdministrativoFecha.Text = "";
                                txtActoAdministrativoNumero.Text = "";
                               

                            }


                        }

                    }

                    // DUE - End
                }

                if (sModo == "I")
                {
                    // Insert mode takes the structure's default dates and act values, and the
                    // parent code from sCodigo.
                    Cargar_Estructura(sCodEstructura);

                    // DUE - Init

                    if (Session["IntegracionDUE"] != null) {

                        if (Session["IntegracionDUE"].ToString() == "S") {

                            // When the session key is "S", the values are copied from session
                            // keys. SelectedValue must match an item in the type list. The key is
                            // then changed to "G", so the prefill happens once and
                            // btnAceptar_Click knows to mark the transaction after inserting.
                            chkEsActiva.Checked = true;
                            ddlTipo.SelectedValue = Session["CodDependenciaTipo"].ToString();
                            txtCodAlterno.Text = Session["CodAlterno"].ToString();
                            txtDescripcion.Text = Session["Nombre"].ToString();
                            txtFechaInicial.Text = Session["Fecha"].ToString();
                            Session["IntegracionDUE"] = "G";
                            chkEsActiva.Enabled = false;
                            ddlTipo.Enabled = false;
                            txtCodAlterno.Enabled = false;
                            txtDescripcion.Enabled = false;
                            txtFechaInicial.Enabled = false;
                            txtActoAdministrativoFecha.Text = "";
                            txtActoAdministrativoNumero.Text = "";

                        }

                    }

                    // DUE - End

                }
                // Captured after all loading and session prefill, so the stored value matches what
                // the user first sees.
                eraActiva = chkEsActiva.Checked;
                this.ViewState["EraActiva"] = eraActiva;
            }
            else if (this.ViewState["EraActiva"] != null)
                eraActiva = (bool)this.ViewState["EraActiva"];

            // Falls back to the level that CargarDependencia saved in ViewState when the request
            // has no Nivel parameter.
            if (sNivel == null)
                sNivel = this.ViewState["Nivel"].ToString();

            if (sCodEstructura == null)
                sCodEstructura = this.ViewState["Estructura"].ToString();

            // The full code is the parent code plus the child code, limited to 35 characters. For
            // example, parent "0102" (4 chars) gives a limit of 31; a parent of 35 or more
            // characters disables the box and shows the message.
            txtCodigoDependencia.MaxLength = 35 - txtCodigoPadre.Text.Length;
            if (txtCodigoDependencia.MaxLength <= 0)
            {
                txtCodigoDependencia.Enabled = false;
                lblMensajes.Text = "Se ha superado la longitud permitida en el Código";
            }
        }

        /// <summary>
        /// InitializeComponent must subscribe the Init handler before base.OnInit raises the Init
        /// event; otherwise DependenciaUC_Init would never run and Motor would stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Wires the Aceptar click, Load and Init handlers. The type list handler is not attached
        /// here.
        /// </summary>
        void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.DependenciaUC_Init);
        }

        /// <summary>
        /// Validates the form, then inserts or updates through DependenciaBD and redirects. The
        /// message label doubles as the error flag: any non-empty text blocks the save. Exceptions
        /// from the data layer are turned into a label message by the catches at the end.
        /// </summary>
        void btnAceptar_Click(object sender, EventArgs e)
        {
            // Optional columns default to DBNull.Value, so blank inputs are stored as database
            // nulls rather than empty strings or zero.
            object dFechaFin = DBNull.Value, dActoAdministrativoFecha = DBNull.Value;
            object dCodActoAdministrativo = DBNull.Value, dObs = DBNull.Value, dCodAlterno = DBNull.Value;
            object dActoAdministrativoNumero = DBNull.Value;
            decimal dArbolFormato, dTemp, dLongHasta;

            EVROLIN.HG.BD.UtilHGBD oUtil = new UtilHGBD(Motor);
            // Read once, before validation, and used for the three act checks below.
            bool obligaActosAdministrativos = oUtil.EsObligatorio(sCodObligatorioActoAdm);

            try
            {
                // Both data objects are disposed when the block ends, including when an exception
                // jumps to the catches.
                using (DependenciaBD oDependencia = new DependenciaBD(Motor))

                using (ClasesGeneralesBD ocg = new ClasesGeneralesBD(Motor))

                {
                    // Reset before the checks. Each check overwrites the label, so only the last
                    // failing check's message is shown.
                    lblMensajes.Text = "";

                    if (txtCodigoDependencia.Text == "")
                        lblMensajes.Text = "Debe digitar un codigo Valido";
                    if (txtDescripcion.Text == "")
                        lblMensajes.Text = "Debe digitar una Descripcion para la dependencia";
                    if (txtFechaInicial.Text == "")
                    {
                        lblMensajes.Text = "Debe digitar una Fecha Inicial Valida";
                    }
                    else
                    {
                        if (!Validar.EsFecha(txtFechaInicial.Text))
                            lblMensajes.Text = "Debe digitar una Fecha Inicial Valida";
                    }
                    if (txtFechaFinal.Text != "")
                    {
                        if (!Validar.EsFecha(txtFechaFinal.Text))
                            lblMensajes.Text = "Debe digitar una Final Inicial Valida";
                    }
                    // Runs whenever the final date parses, even if the initial date failed above.
                    // An unparseable initial date makes DateTime.Parse throw here, and the general
                    // catch reports it.
                    if (Validar.EsFecha(txtFechaFinal.Text))
                    {
                        if (DateTime.Parse(txtFechaFinal.Text) < DateTime.Parse(txtFechaInicial.Text))
                            lblMensajes.Text = "La Fecha Final no puede ser menor a la Fecha Inicial";
                    }
                    // The else-if chain reports only the first missing act field, and only when
                    // acts are required.
                    if (obligaActosAdministrativos && ddlCodActoAdministrativo.SelectedItem.Value == "")
                        lblMensajes.Text = "El acto administrativo no es valido";
                    else if (obligaActosAdministrativos && txtActoAdministrativoFecha.Text == "")
                        lblMensajes.Text = "Fecha Acto Administrativo no es valida";
                    else if (obligaActosAdministrativos && txtActoAdministrativoNumero.Text == "")
                        lblMensajes.Text = "Numero Acto Administrativo no es valido";

                    // Non-empty optional texts replace their DBNull default here, before any save.
                    if (txtObs.Text != "")
                        dObs = txtObs.Text;
                    if (txtCodAlterno.Text != "")
                        dCodAlterno = txtCodAlterno.Text;
                    if (txtActoAdministrativoNumero.Text != "")
                        dActoAdministrativoNumero = txtActoAdministrativoNumero.Text;

                    // Throws ApplicationException when the type needs a required alternate code
                    // that is blank. The catch below shows it, and nothing after this point runs.
                    ValidarCodAlterno(Decimal.Parse(ddlTipo.SelectedItem.Value));
                    // The parent and length checks run only when there is no message yet and the
                    // level is not 1; level 1 has no parent code to check.
                    if (lblMensajes.Text == "" && Decimal.Parse(sNivel) != 1)
                    {
                        if (Decimal.Parse(sNivel) != 1 && ocg.CalculaNivelDependencia(txtCodigoPadre.Text) == "")
                            lblMensajes.Text = "No se encuentran datos de dependencia padre";
                        else
                        {
                            // The new child sits one level below its parent. For example, a parent
                            // at level 2 gives dTemp 3, which selects the tree-format entry and
                            // its code length for level 3.
                            dTemp = Decimal.Parse(ocg.CalculaNivelDependencia(txtCodigoPadre.Text)) + 1;
                            if (ocg.CalculaCodArbolFormato(txtCodigoPadre.Text, dTemp) == "")
                                lblMensajes.Text = "No se encuentran datos de árbol formato de estructura";
                            else
                            {
                                dArbolFormato = Decimal.Parse(ocg.CalculaCodArbolFormato(txtCodigoPadre.Text, dTemp));
                                dLongHasta = Decimal.Parse(ocg.CalculaLongArbolFormato(dArbolFormato, dTemp));
                                // In insert mode the typed child code must match the level's
                                // length exactly. For example, dLongHasta 2 with "015" gives "La
                                // Longitud debe ser 2". After that, the full code (parent + child)
                                // must not already exist.
                                if (sModo == "I" && dLongHasta != txtCodigoDependencia.Text.Length)
                                    lblMensajes.Text = "Código Dependencia no válido. La Longitud debe ser " + dLongHasta.ToString();
                                else if (sModo == "I" && !oDependencia.ValidaDependencia(txtCodigoPadre.Text + txtCodigoDependencia.Text))
                                    lblMensajes.Text = "El Código Dependencia ya esta asignado";
                            }
                        }
                    }

                    // Runs even when an earlier message is set. If principal entry 18 is set and
                    // the chosen type is not that value, and entry 17 is "S" (case-insensitive),
                    // the alternate code must be unique within the structure.
                    if (Motor.LeerConfiguracionPrincipal(18, "N") != "N"
                        && !ddlTipo.SelectedItem.Value.Equals(Motor.LeerConfiguracionPrincipal(18, "N")))
                    {
                        if (0 == string.Compare(Motor.LeerConfiguracionPrincipal(17, "N"), "S", true))
                        {
                            if (oDependencia.VerificaExisteCodigoAlterno(sCodEstructura, txtCodigoDependencia.Text, txtCodAlterno.Text))
                            {
                                lblMensajes.Text = "El codigo DANE ya se encuentra registrado en esta Estructura";
                            }
                        }

                    }
                    // When principal entry 15 is set, the VALDEPLONG alias decides which types
                    // need an alternate code. CodEntrada returns the type when it is listed, and
                    // CodSalida gives the exact length. A blank code usually ends with the length
                    // message, because that check runs second and overwrites the first.
                    if (Motor.LeerConfiguracionPrincipal(15, "N") != "N"
                        )
                    {
                        if (ddlTipo.SelectedItem.Value.Equals(oDependencia.BuscarEnAlias("VALDEPLONG", ddlTipo.SelectedItem.Value, "", "CodEntrada")))
                        {

                            if (txtCodAlterno.Text.Equals(""))
                                lblMensajes.Text = "El Codigo DANE es obligatorio para esta dependencia";
                            if (txtCodAlterno.Text.Length != int.Parse(oDependencia.BuscarEnAlias("VALDEPLONG", ddlTipo.SelectedItem.Value, "", "CodSalida")))
                                lblMensajes.Text = "La Longitud del codigo DANE ingresado debe ser " + int.Parse(oDependencia.BuscarEnAlias("VALDEPLONG", ddlTipo.SelectedItem.Value, "", "CodSalida")).ToString();


                        }
                    }

                    // Only reached with no message from any check above; this is the single gate
                    // in front of the database writes.
                    if (lblMensajes.Text == "")
                    {
                        
                        if (Validar.EsFecha(txtFechaFinal.Text))
                            dFechaFin = Fecha.ParseFecha(txtFechaFinal.Text);
                        if (Validar.EsFecha(txtActoAdministrativoFecha.Text))
                            dActoAdministrativoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                        // An empty act selection stays DBNull; any other selection must parse as a
                        // decimal code.
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                            dCodActoAdministrativo = Decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                        // Insert stores the concatenated parent + child code. Its last argument is
                        // always DBNull.Value.
                        if (sModo == "I")
                        {
                                oDependencia.Insertar(txtCodigoPadre.Text + txtCodigoDependencia.Text, txtDescripcion.Text,
                                    txtCodigoPadre.Text, Convert.ToDecimal(sNivel), chkEsGrupo.Checked ? "S" : "N", sCodEstructura,
                                    Convert.ToDecimal(ddlTipo.SelectedItem.Value), (chkEsActiva.Checked) ? "S" : "N",
                                    Convert.ToDateTime(txtFechaInicial.Text), dFechaFin, dObs, dCodActoAdministrativo,
                                    dActoAdministrativoFecha, dActoAdministrativoNumero, dCodAlterno, DBNull.Value);


                                // DUE - Init

                                if (Session["IntegracionDUE"] != null) {

                                    // "G" means the record came from the integration prefill. The
                                    // transaction from session CodTransaccion is marked "P", and
                                    // the key is set to "N" so the next save does not mark it
                                    // again.
                                    if (Session["IntegracionDUE"].ToString() == "G") {

                                        using (IntegracionDUEPrc oIntegracion = new IntegracionDUEPrc(Motor)){
 
                                            oIntegracion.Actualizar((decimal.Parse(Session["CodTransaccion"].ToString())), "P");

                                            Session["IntegracionDUE"] = "N";


                                        }

                                    }


                                }

                                // DUE - End

                                if (bActivarArbol)
                                {
                                    // After a save, NavegarControl.Ejecutar runs before each
                                    // redirect. In tree mode the target is the structure;
                                    // otherwise it is the new dependency's full code.
                                    NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                   "El registro se creó correctamente.", "S", sModo);
                                }
                                else
                                {
                                    NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" + "&CodCarga=" + this.txtCodigoPadre.Text+this.txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                   "El registro se creó correctamente.", "S", sModo);
                                }
                        }
                        else if (sModo == "U")
                        {
                            // An empty parent code marks a top-level record. This branch runs the
                            // active-link check and redirects, and calls no Actualizar.
                            if (txtCodigoPadre.Text == "")
                            {
                                // Blocks the change when the dependency has active linked
                                // dependencies and the active flag differs from its first-load
                                // value. For example, eraActiva true, box unchecked and active
                                // links give the "registros relacionados" message.
                                bool controlVisualizar = (oDependencia.ValidaVinculacionDependenciasActivas(txtCodigoDependencia.Text) && eraActiva != chkEsActiva.Checked);
                                if (!controlVisualizar)
                                {
                                    if (bActivarArbol)
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                       "El registro se guardó correctamente.", "S", sModo);
                                    }
                                    else
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                       "El registro se guardó correctamente.", "S", sModo);
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "No se puede realizar esta acción, existen registros relacionados";
                                }
                            }
                            else
                            {
                                bool controlVisualizar = (oDependencia.ValidaVinculacionDependenciasActivas(txtCodigoDependencia.Text) && eraActiva != chkEsActiva.Checked);
                                if (!controlVisualizar)
                                {
                                    // Update passes txtCodigoDependencia as it stands, because
                                    // CargarDependencia filled it from the stored record and
                                    // disabled it.
                                    oDependencia.Actualizar(txtCodigoDependencia.Text, txtDescripcion.Text,
                                        txtCodigoPadre.Text, Convert.ToDecimal(sNivel), chkEsGrupo.Checked ? "S" : "N", sCodEstructura,
                                        Convert.ToDecimal(ddlTipo.SelectedItem.Value), (chkEsActiva.Checked) ? "S" : "N",
                                        Convert.ToDateTime(txtFechaInicial.Text), dFechaFin, dObs, dCodActoAdministrativo,
                                        dActoAdministrativoFecha, dActoAdministrativoNumero, dCodAlterno);

                                    if (bActivarArbol)
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                       "El registro se guardó correctamente.", "S", sModo);
                                    }
                                    else
                                    {
                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                       "El registro se guardó correctamente.", "S", sModo);
                                    }
                                }
                                else
                                {
                                    lblMensajes.Text = "No se puede realizar esta acción, existen registros relacionados";
                                }
                            }

                            // DUE - Init

                            if (Motor.LeerConfiguracion((int)CEO.Configuracion.DUEMostrarInfo, "N") == "S" && Session["IntegracionDUE"] != null) {

                                if (Session["IntegracionDUE"].ToString() == "U") {

                                    // Integration updates ("U") reset the key to "N", set session
                                    // Navegar to the integration screen and send the user back
                                    // there, with no success message.
                                    Session["IntegracionDUE"] = "N";
                                    Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOID&IdControl=EO/IntegracionDUEUC");

                                   
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOID&IdControl=EO/IntegracionDUEUC",
                                   null, "S", sModo);
                                } else {

                                    if (lblMensajes.Text == "") {

                                        if (bActivarArbol) {

                                            NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                           null, "S", sModo);
                                        } else {

                                            // Repeats the active-link check and update from above.
                                            // The final redirect is issued whether or not the
                                            // update ran.
                                            bool controlVisualizar = (oDependencia.ValidaVinculacionDependenciasActivas(txtCodigoDependencia.Text) && eraActiva != chkEsActiva.Checked);
                                            if (!controlVisualizar) {
                                                oDependencia.Actualizar(txtCodigoDependencia.Text, txtDescripcion.Text,
                                                    txtCodigoPadre.Text, Convert.ToDecimal(sNivel), chkEsGrupo.Checked ? "S" : "N", sCodEstructura,
                                                    Convert.ToDecimal(ddlTipo.SelectedItem.Value), (chkEsActiva.Checked) ? "S" : "N",
                                                    Convert.ToDateTime(txtFechaInicial.Text), dFechaFin, dObs, dCodActoAdministrativo,
                                                    dActoAdministrativoFecha, dActoAdministrativoNumero, dCodAlterno);
                                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                               null, "S", sModo);
                                            } else {
                                                lblMensajes.Text = "No se puede realizar esta acción, existen registros relacionados";
                                            }
                                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                               null, "S", sModo);

                                        }

                                    }


                                }

                            } else {

                                if (lblMensajes.Text == "") {

                                    // Same flow as the branch above, used when DUEMostrarInfo is
                                    // not "S" or the integration key is absent, and again only
                                    // when the label is empty.
                                    if (bActivarArbol) {

                                        NavegarControl.Ejecutar(this, "Dependencia", sModo);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                       null, "S", sModo);
                                    } else {

                                        bool controlVisualizar = (oDependencia.ValidaVinculacionDependenciasActivas(txtCodigoDependencia.Text) && eraActiva != chkEsActiva.Checked);
                                        if (!controlVisualizar) {
                                            oDependencia.Actualizar(txtCodigoDependencia.Text, txtDescripcion.Text,
                                                txtCodigoPadre.Text, Convert.ToDecimal(sNivel), chkEsGrupo.Checked ? "S" : "N", sCodEstructura,
                                                Convert.ToDecimal(ddlTipo.SelectedItem.Value), (chkEsActiva.Checked) ? "S" : "N",
                                                Convert.ToDateTime(txtFechaInicial.Text), dFechaFin, dObs, dCodActoAdministrativo,
                                                dActoAdministrativoFecha, dActoAdministrativoNumero, dCodAlterno);
                                            RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                           null, "S", sModo);
                                        } else {
                                            lblMensajes.Text = "No se puede realizar esta acción, existen registros relacionados";
                                        }
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + txtCodigoDependencia.Text + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodEstructura,
                                           null, "S", sModo);

                                    }

                                }


                            }

                            // DUE - End

                        }
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Business and general exceptions are both passed to EventoCatch with module "EO"
                // and this control's name, and its returned text is shown to the user.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Loads the record named by sCodigo into the form for editing. Exactly one row must come
        /// back; any other count leaves the form empty and reports the count. Page_Load calls this
        /// only on first load in update mode.
        /// </summary>
        public void CargarDependencia()
        {
            using (DependenciaBD dependencia = new DependenciaBD(Motor))
            {
                dependencia.Seleccionar(sCodigo);
                DependenciaDS.Dependencia_TEODataTable vDependencia = (DependenciaDS.Dependencia_TEODataTable)dependencia.DataSource;
                if (vDependencia.Rows.Count == 1)
                {
                    lblArbolFormato.Text = dependencia.LeerArbolFormato(sCodEstructura);
                    DependenciaDS.Dependencia_TEORow vRow = (DependenciaDS.Dependencia_TEORow)vDependencia.Rows[0];
                    // Uses the level from the request before it is replaced by the stored level:
                    // level 1 ticks the group box, and deeper levels show the parent code.
                    if (int.Parse(sNivel) == 1)
                        chkEsGrupo.Checked = true;
                    if (int.Parse(sNivel) > 1)
                        txtCodigoPadre.Text = vRow.CodPadre.ToString();
                    // The code and parent cannot be edited in update mode. The code shown is the
                    // stored one, which Actualizar then uses as the key.
                    pnlCodigoPadre.Visible = false;
                    txtCodigoDependencia.Enabled = false;
                    txtCodigoDependencia.Text = vRow.CodDependencia;
                    txtDescripcion.Text = vRow.Dependencia;
                    sNivel = vRow.Nivel.ToString();
                    if (vRow.EsGrupo == "S")
                        chkEsGrupo.Checked = true;
                    sCodEstructura = vRow.CodEstructura;
                    // The stored type must exist in the bound list. The alternate code label is
                    // then restyled for that type.
                    ddlTipo.SelectedValue = vRow.CodDependenciaTipo.ToString();
                    EsEstablecimientooSede(Decimal.Parse(vRow.CodDependenciaTipo.ToString()));
                    // Checkboxes are only ever set to true here; they rely on starting unchecked
                    // on first load.
                    if (vRow.Activa == "S")
                        chkEsActiva.Checked = true;
                    // Dates are shown with ToShortDateString, so they follow the server culture;
                    // Validar.EsFecha and DateTime.Parse must accept the same format on save.
                    txtFechaInicial.Text = vRow.FechaIni.ToShortDateString();
                    if (!vRow.IsFechaFinNull())
                        txtFechaFinal.Text = vRow.FechaFin.ToShortDateString();
                    if (!vRow.IsCodAlternoNull())
                        txtCodAlterno.Text = vRow.CodAlterno;
                    if (!vRow.IsCodActoAdministrativoNull())
                        ddlCodActoAdministrativo.SelectedValue = vRow.CodActoAdministrativo.ToString();
                    if (!vRow.IsActoAdministrativoFechaNull())
                        txtActoAdministrativoFecha.Text = vRow.ActoAdministrativoFecha.ToShortDateString();
                    if (!vRow.IsActoAdministrativoNumeroNull())
                        txtActoAdministrativoNumero.Text = vRow.ActoAdministrativoNumero;
                    if (!vRow.IsObsNull())
                        txtObs.Text = vRow.Obs;
                    sNivel = vRow.Nivel.ToString();
                    sCodEstructura = vRow.CodEstructura;
                    // Saved so postbacks that carry no Nivel or EsTotal parameter still have the
                    // record's level and structure in Page_Load.
                    this.ViewState["Nivel"] = sNivel;
                    this.ViewState["Estructura"] = sCodEstructura;
                }
                else lblMensajes.Text = "No se puede editar. Registros leidos=" + vDependencia.Rows.Count.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Builds Motor from the "Certificado" session entry on every request, before Load runs.
        /// </summary>
        void DependenciaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Prefills an insert from the structure's own row. It reads fields by position: column 2
        /// gives the tree format, and columns 5 to 9 give initial date, final date, act code, act
        /// date and act number. Each field is copied only when it is not DBNull.
        /// </summary>
        public void Cargar_Estructura(string Codigo)
        {
            DataTable table;
            DataRow row;
            using (EstructuraBD estructura = new EstructuraBD(Motor))
            {
                estructura.Seleccionar(Codigo);
                table = estructura.DataSourceEstructura;
                // Exactly one structure row is required; otherwise the form keeps its defaults and
                // the row count is reported.
                if (table.Rows.Count == 1)
                {
                    row = table.Rows[0];
                    // In insert mode the Codigo parameter is the parent code, so the new code will
                    // start with it.
                    txtCodigoPadre.Text = sCodigo;
                    DependenciaBD oDependencia = new DependenciaBD(Motor);
                    lblArbolFormato.Text = oDependencia.ConsultarArbolFormato((row.ItemArray[2]).ToString());
                    if (row.ItemArray[5] == System.DBNull.Value)
                    {
                    }
                    else
                        txtFechaInicial.Text = Convert.ToDateTime(row.ItemArray[5].ToString()).ToShortDateString();
                    if (row.ItemArray[6] == System.DBNull.Value)
                    {
                    }
                    else
                        txtFechaFinal.Text = Convert.ToDateTime(row.ItemArray[6].ToString()).ToShortDateString();
                    if (row.ItemArray[7] == System.DBNull.Value)
                    {
                    }
                    else
                        ddlCodActoAdministrativo.SelectedValue = row.ItemArray[7].ToString();
                    if (row.ItemArray[8] == System.DBNull.Value)
                    {
                    }
                    else
                        txtActoAdministrativoFecha.Text = Convert.ToDateTime(row.ItemArray[8].ToString()).ToShortDateString();
                    if (row.ItemArray[9] == System.DBNull.Value)
                    {
                    }
                    else
                        txtActoAdministrativoNumero.Text = row.ItemArray[9].ToString();
                }
                else lblMensajes.Text = "No se puede editar. Registros leidos=" + table.Rows.Count.ToString();
            }
        }

        /// <summary>
        /// Restyles the alternate code label for the new type. When the type equals principal entry
        /// 18, the code is copied from the parent and locked; any other type clears the box and
        /// unlocks it, which discards whatever the user typed.
        /// </summary>
        protected void ddlTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            EsEstablecimientooSede(Decimal.Parse(ddlTipo.SelectedItem.Value));
            if (Motor.LeerConfiguracionPrincipal(18, "N") != "N" &&
                ddlTipo.SelectedItem.Value.Equals(Motor.LeerConfiguracionPrincipal(18, "N")))
            {
                using (DependenciaBD oDependencia = new DependenciaBD(Motor))
                {
                    txtCodAlterno.Text = oDependencia.LeerCodigoAlterno(txtCodigoPadre.Text);

                    txtCodAlterno.Enabled = false;
                }
            }
            else
            {
                txtCodAlterno.Text = "";
                txtCodAlterno.Enabled = true;
            }
        }

        /// <summary>
        /// Throws ApplicationException with the label's current text when EsEstablecimientooSede is
        /// true for the type, EOCodAlterno is required and the box is blank. The save handler's
        /// catch shows the message.
        /// </summary>
        public void ValidarCodAlterno(decimal CodDependenciaTipo)
        {
            EVROLIN.HG.BD.UtilHGBD oUtil = new UtilHGBD(Motor);
            using (DependenciaBD oDependencia = new DependenciaBD(Motor))
            {
                if (oDependencia.EsEstablecimientooSede(CodDependenciaTipo))
                {
                    if (oUtil.EsObligatorio(sObligatorioCodAlterno) && txtCodAlterno.Text == "")
                        throw new ApplicationException("Se requiere " + lblCodAlterno.Text);
                }
            }
        }

        /// <summary>
        /// Chooses the alternate code label styling: true goes to ObligaCodAlterno, false applies
        /// the optional style through ObtenerEtiqueta.
        /// </summary>
        public void EsEstablecimientooSede(decimal dCodDependenciaTipo)
        {
            using (DependenciaBD oDependencia = new DependenciaBD(Motor))
            {
                if (oDependencia.EsEstablecimientooSede(dCodDependenciaTipo))
                    ObligaCodAlterno();
                else
                    ObtenerEtiqueta(false, "EODependenciaCodAlterno");
            }
        }

        #region Vistas
        /// <summary>
        /// The third button flag is true only outside update mode. The back link always uses
        /// Nivel=1 and goes to the same screen family that bActivarArbol picks for redirects.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, (sModo == "U" ? false : true), true);
            if (bActivarArbol)
                ConfigurarNavegacion(true, true, "Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga="
                    + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=1&EsTotal=" + sCodEstructura, true);
            else
                ConfigurarNavegacion(true, true, "Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga="
                    + sCodEstructura + "&NomCarga=" + txtDescripcion.Text + "&Nivel=1&EsTotal=" + sCodEstructura, true);
        }

        /// <summary>
        /// Matches the required-or-optional styling to the same EODependencia rule that
        /// btnAceptar_Click enforces.
        /// </summary>
        private void ObligaActosAdministratrivosEtiqueta()
        {
            EVROLIN.HG.BD.UtilHGBD oUtil = new UtilHGBD(Motor);
            bool Obliga = oUtil.EsObligatorio(sCodObligatorioActoAdm);
            if (Obliga)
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
        }

        /// <summary>
        /// Changes the label only when the code is required; otherwise it keeps its earlier text
        /// and style. Errors are shown in the message label and not passed to the caller.
        /// </summary>
        private void ObligaCodAlterno()
        {
            try
            {
                EVROLIN.HG.BD.UtilHGBD oUtil = new UtilHGBD(Motor);

                bool Obliga = oUtil.EsObligatorio(sObligatorioCodAlterno);
                if (Obliga)
                {
                    ObtenerEtiqueta(Obliga, "EODependenciaCodAlterno");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "DependenciaUC");
            }
        }

        /// <summary>
        /// Sets the alternate code label's text and style from the label catalogue. When the lookup
        /// returns an empty string, the label keeps its text and style.
        /// </summary>
        public void ObtenerEtiqueta(bool ObligaCodAlterno, string CodEtiqueta)
        {
            string sEtiqueta;

            EVROLIN.HG.BD.UtilHGBD oUtil = new UtilHGBD(Motor);
            sEtiqueta = oUtil.ObtenerEtiqueta(CodEtiqueta);
            if (sEtiqueta != "")
            {
                lblCodAlterno.Text = sEtiqueta;
                if (ObligaCodAlterno)
                    lblCodAlterno.CssClass = "FormaEtiqueta";
                else
                    lblCodAlterno.CssClass = "FormaEtiquetaOpcional";
            }
        }
        #endregion
    }
}
