using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using System.Web.UI.WebControls;

namespace EvbeLio.EO.Web
{
    public class CargoDependenciaUC : IUserControl
    {
        #region Definicion de Campos

        public const int C_PLANTA_VIABILIZADA = 5;

        /// <summary>
        /// Created together with Motor in CargoDependenciaUC_Init. It supplies dependency paths,
        /// the cargo level, and the checks for functions, employees and occurrences used throughout
        /// the control.
        /// </summary>
        private Proceso.ClasesGeneralesPrc prcClasesGenerales = null;

        /// <summary>
        /// Built once per request in the Init handler from the session certificate. Every data and
        /// process object in this control receives it, so no handler may run before
        /// CargoDependenciaUC_Init.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio. Its answer decides both how the act labels are
        /// styled and whether btnAceptar_Click requires the act code, date and number.
        /// </summary>
        private const string sCodObligatorioActoAdm = "EOCargoDepcia";

        #endregion Definicion de Campos

        #region Definicion de Variables

        /// <summary>
        /// Parsed from the Consecutivo parameter on every load. Cargar_Estructura replaces it with
        /// the stored value, and the value is passed as the third key part to every
        /// CargoDependencia and occurrence call.
        /// </summary>
        private decimal dConsecutivo;
        /// <summary>
        /// Mode from the request: "I" inserts and "U" loads and updates. btnAceptar_Click shows a
        /// message for any other value, and Configuracion derives the delete button from it.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Dependency code from the Codigo parameter. Cargar_Estructura overwrites it with the
        /// stored row's value, and it keys the save, the occurrence queries and the return URLs.
        /// </summary>
        private string sCodDependencia;
        /// <summary>
        /// Position code taken straight from the Empresa parameter. The occurrence insert, the
        /// existing-occurrence link and the cargo level use this value rather than the editable
        /// txtCargoEmpresa text.
        /// </summary>
        private string sCodCargoEmpresa;
        private string sConsecutivo;
        /// <summary>
        /// sDependencia, sNivel and sEsTotal are passed through unchanged into the return and
        /// navigation URLs that btnAceptar_Click and Configuracion build.
        /// </summary>
        private string sDependencia;
        private string sNivel;
        private string sEsTotal;

        #endregion Definicion de Variables

        #region Definicion de Controles

        protected TextBox txtCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtDescripcion;
        protected DropDownList ddlDedicacionLaboral;
        protected TextBox txtOcurrencia;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected TextBox txtObservaciones;
        protected CheckBox chkCerrarAnterior;
        protected Button btnAceptar;
        protected TextBox txtFechaInicial;
        protected TextBox txtFechaFinal;
        protected Label lblActoAdministrativo;
        protected Label lblFechaActoAdministrativo;
        protected Label lblNumeroActoAdministrativo;
        protected Label lblMensajes;
        protected Panel pnlFiltroOcurrencias;
        protected DataGrid dgCargoDependenciaEnfasis;
        protected Panel pnlLinkAgregarOcurrencia;
        protected LinkButton lkbAgregarOcurrencia;
        protected Panel pnlControlOcurrenciaEnfasis;
        protected Button btnAgregar;
        protected TextBox txtCodOcurrencia;
        protected TextBox txtModoOcurrencia;
        protected CheckBox chkMostrarEliminadas;
        protected Button btnCancelarOcurrencia;
        protected DropDownList ddlPlantaViabilizadaTipo;
        protected Panel pnlOcurrenciaExistente;
        protected TextBox txtCodDependenciaExistente;
        protected TextBox txtDependenciaExistente;
        protected TextBox txtCodOcurrenciaExistente;
        protected HiddenField hdBloquearBarra;
        protected Panel pnlDocentesDirectivosDocentes;
        protected DropDownList ddlJornada;
        protected DropDownList ddlNivelDicta;
        protected DropDownList ddlProyecto;
        protected TextBox txtPerfil;
        protected Panel pnlAdministrativos;
        protected DropDownList ddlGrado;
        protected TextBox txtNivelJerarquico;
        protected TextBox txtCodFuncion;
        protected Button btnFuncion;
        protected TextBox txtFuncion;
        protected TextBox txtDependencia;
        protected CheckBox chkEsReserva;
        protected Panel pnlReserva;
        protected TextBox txtCodEmpleadoReserva;
        protected Button btnEmpleadoReserva;
        protected TextBox txtEmpleadoReserva;
        protected TextBox txtFechaReserva;
        protected TextBox txtOcurrenciaAnterior;
        protected DropDownList ddlMotivoCambio;
        protected TextBox txtObservacionesCambio;

        #endregion Definicion de Controles

        /// <summary>
        /// True when the UsarCargosXDependencia configuration value is "S". After a save, and in
        /// Configuracion, it sends navigation to Estructura2UC instead of EstructurasUC.
        /// </summary>
        private bool bActivarArbol;
        /// <summary>
        /// True when the EstructuraOcurrenciaCargo configuration value is "S". It switches on the
        /// occurrence section, makes txtOcurrencia read-only, skips the limit check and makes the
        /// save use txtOcurrenciaAnterior.
        /// </summary>
        private bool activaDetalleOcurrencias;

        protected override void OnInit(EventArgs e)
        {
            // Handlers must be attached before base.OnInit raises Init, or CargoDependenciaUC_Init
            // would never run and Motor would stay null when Page_Load starts.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCargoEmpresa.TextChanged += new System.EventHandler(this.txtCargoEmpresa_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CargoDependenciaUC_Init);
        }

        /// <summary>
        /// Runs on every request. On postbacks it checks the anti-forgery token, then reads the
        /// request parameters and the two configuration flags that the event handlers need. Lists
        /// are filled and the record is loaded only on the first, non-postback request.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // On a postback, AntiForgery.Validate checks the token submitted with the form
                    // against its cookie. A missing or mismatched token raises
                    // HttpAntiForgeryException.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set first and the exception is then rethrown, so the request
                // still fails. Nothing after this point runs for a rejected postback.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // These fields are not kept in view state. They are read again from the request on
            // every load, including postbacks, and the event handlers rely on them being set here.
            sCodDependencia = Page.Request.Params["Codigo"];
            sCodCargoEmpresa = Page.Request.Params["Empresa"];
            sModo = Page.Request.Params["Modo"];
            sConsecutivo = Page.Request.Params["Consecutivo"];
            dConsecutivo = decimal.Parse(sConsecutivo);
            sDependencia = Page.Request.Params["Dependencia"];
            sNivel = Page.Request.Params["Nivel"];
            sEsTotal = Page.Request.Params["EsTotal"];


            // Attaches the client-side search to the lookup button. The search writes the chosen
            // position code and its description into txtCargoEmpresa and txtDescripcion.
            btnCodCargoEmpresa.Attributes.Add("onclick", BuscarEOJs.BuscarEmpresa_TEOIl("", txtCargoEmpresa.ClientID, txtDescripcion.ClientID));

            // Both flags are read on every request, not only the first, because the click handlers
            // and Configuracion branch on them during postbacks. A missing value defaults to "N",
            // which turns the flag off.
            bActivarArbol = this.Motor.LeerConfiguracion((int)enumParametrosConfiguracion.UsarCargosXDependencia, "N") == "S";
            activaDetalleOcurrencias = this.Motor.LeerConfiguracion((int)enumParametrosConfiguracion.EstructuraOcurrenciaCargo, "N").Equals("S");
            if (!Page.IsPostBack)
            {
                // Decides whether the act labels use the required or the optional style, matching
                // the check btnAceptar_Click applies on save.
                ObligaActosAdministratrivosEtiqueta();


                // The same path lookup is done twice, once for the text and once for the tooltip,
                // so a long path can still be read in full on hover.
                txtDependencia.Text = prcClasesGenerales.ObtenerDependenciaPath(sCodDependencia);
                txtDependencia.ToolTip = prcClasesGenerales.ObtenerDependenciaPath(sCodDependencia);

                DedicacionLaboralLsSel ls = new DedicacionLaboralLsSel(Motor, false);
                ls.CargarDatos();
                ddlDedicacionLaboral.DataSource = ls.DataSource;
                ddlDedicacionLaboral.DataTextField = ls.DataTextField;
                ddlDedicacionLaboral.DataValueField = ls.DataValueField;
                ddlDedicacionLaboral.DataBind();

                ActoAdministrativoLsSel lsactoAdm = new ActoAdministrativoLsSel(Motor, true);
                lsactoAdm.CargarDatos();
                ddlCodActoAdministrativo.DataSource = lsactoAdm.DataSource;
                ddlCodActoAdministrativo.DataTextField = lsactoAdm.DataTextField;
                ddlCodActoAdministrativo.DataValueField = lsactoAdm.DataValueField;
                ddlCodActoAdministrativo.DataBind();
                
                // Hides the occurrence list and its links at first.
                // CargueInicialDetalleOcurrencias shows them again later, only in U mode with
                // occurrence detail enabled.
                DetalleOcurrencias(false);

                // New records start with an occurrence count of "0". U loads the stored record.
                // For any other mode the form is left empty, and the save later reports the
                // missing mode.
                if (sModo == "I")
                    txtOcurrencia.Text = "0";
                else if (sModo == "U")
                    Cargar_Estructura(sCodDependencia, dConsecutivo);

                // Keeps the count as it was when the form loaded. With occurrence detail on, the
                // save sends this value instead of txtOcurrencia, whose text CargarOcurrencias
                // keeps replacing with the live count.
                txtOcurrenciaAnterior.Text = txtOcurrencia.Text;

                txtOcurrencia.ReadOnly = false;
                // In detail mode the count comes from the occurrence rows, so direct editing is
                // turned off. Otherwise the field stays editable.
                if (activaDetalleOcurrencias)
                    this.txtOcurrencia.ReadOnly = true;
            }
        }

        private void ObligaActosAdministratrivosEtiqueta()
        {
            UtilHGBD utilhgbd = new UtilHGBD(Motor);
            bool esObligatorioActoAdm = utilhgbd.EsObligatorio(sCodObligatorioActoAdm);

            if (esObligatorioActoAdm)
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
        /// Loads the CargoDependencia row for the dependency, sCodCargoEmpresa and the given
        /// consecutive into the form. It also refreshes sCodDependencia and dConsecutivo from the
        /// row. Anything other than exactly one row raises an ApplicationException, which the catch
        /// blocks below turn into a message in lblMensajes.
        /// </summary>
        public void Cargar_Estructura(string Codigo, decimal Consecutivo)
        {
            try
            {
                CargoDependenciaDS.CargoDependencia_TEODataTable tableCarDep;
                CargoDependenciaDS.CargoDependencia_TEORow rowCarDep;

                using (CargoDependenciaBD myCargoDependenciaBD = new CargoDependenciaBD(Motor))
                {
                    // The position part of the key is the Empresa request value, not a parameter
                    // of this method.
                    myCargoDependenciaBD.Seleccionar(Codigo, sCodCargoEmpresa, Consecutivo);
                    tableCarDep = ((CargoDependenciaDS.CargoDependencia_TEODataTable)myCargoDependenciaBD.DataSource);

                    if (tableCarDep.Rows.Count == 1)
                    {
                        rowCarDep = (CargoDependenciaDS.CargoDependencia_TEORow)tableCarDep.Rows[0];

                        sCodDependencia = rowCarDep.CodDependencia.ToString();
                        txtCargoEmpresa.Text = rowCarDep.CodCargoEmpresa.ToString();
                        // The description comes from ValidaCargo, the same lookup
                        // txtCargoEmpresa_TextChanged uses when the code is typed.
                        txtDescripcion.Text = myCargoDependenciaBD.ValidaCargo(txtCargoEmpresa.Text.ToString());
                        dConsecutivo = System.Convert.ToDecimal(rowCarDep.Consecutivo.ToString());
                        txtOcurrencia.Text = rowCarDep.OcurrenciaCargo.ToString();
                        ddlDedicacionLaboral.SelectedValue = rowCarDep.CodDedicacionLaboral.ToString();
                        txtFechaInicial.Text = rowCarDep.FechaIni.ToShortDateString();
                        // Nullable columns are copied only when present. Otherwise their controls
                        // keep whatever they held, so the save later sends DBNull for them.
                        if (!rowCarDep.IsFechaFinNull()) txtFechaFinal.Text = rowCarDep.FechaFin.ToShortDateString();
                        if (!rowCarDep.IsCodActoAdministrativoNull()) ddlCodActoAdministrativo.SelectedValue = rowCarDep.CodActoAdministrativo.ToString();
                        if (!rowCarDep.IsActoAdministrativoFechaNull()) txtActoAdministrativoFecha.Text = rowCarDep.ActoAdministrativoFecha.ToShortDateString();
                        if (!rowCarDep.IsActoAdministrativoNumeroNull()) txtActoAdministrativoNumero.Text = rowCarDep.ActoAdministrativoNumero.ToString();
                        if (!rowCarDep.IsObsNull()) txtObservaciones.Text = rowCarDep.Obs.ToString();

                        if (activaDetalleOcurrencias)
                        {
                            // Registers the max-length helper script and attaches it, with 249 as
                            // the argument, to the profile box's keypress event.
                            Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
                            txtPerfil.Attributes.Add("onkeypress", Scripts.ControlMaxLengthIl(249));

                            // ObtenerCodCargoTipo returns comma-separated text. Only the first
                            // part, the cargo type code, is needed to pick which occurrence panel
                            // to show.
                            string codCargoTipo = myCargoDependenciaBD.ObtenerCodCargoTipo(txtCargoEmpresa.Text).Split(',')[0];
                            CargueInicialDetalleOcurrencias(codCargoTipo);

                        }
                    }
                    else
                        throw new System.ApplicationException("No se puede editar. Registros leidos=" + tableCarDep.Rows.Count.ToString());
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Prepares the occurrence section for one cargo type. It wires the employee and function
        /// lookups, fills the planta type list, and shows either the teaching panel or the
        /// administrative panel with its lists. It ends by showing the occurrence list and loading
        /// it, which also resets txtOcurrencia to the current count.
        /// </summary>
        private void CargueInicialDetalleOcurrencias(string codCargoTipo)
        {
            string codigoCargosDocentes = Motor.LeerConfiguracion((int)enumParametrosConfiguracion.CodigosCargosDocentes, "0");
            // Wrapping both the list and the code in commas matches whole entries only. For
            // example, with a list of "3,7,12" and code "1", ",3,7,12," does not contain ",1,",
            // whereas a bare "3,7,12".Contains("1") would be true. When the setting is missing,
            // the default list is "0".
            bool valoresDocentesDirectivos = ("," + codigoCargosDocentes + ",").Contains("," + codCargoTipo + ",");

            string codigoCargosAdministrativos = Motor.LeerConfiguracion((int)enumParametrosConfiguracion.CodigosCargosAdministrativos, "0");
            bool valoresAdministrativos = ("," + codigoCargosAdministrativos + ",").Contains("," + codCargoTipo + ",");

            this.btnEmpleadoReserva.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleadoReserva.ClientID, txtEmpleadoReserva.ClientID));
            this.btnFuncion.Attributes.Add("onclick", BuscarEOJs.BuscarFuncion_TEOIl(string.Empty, txtCodFuncion.ClientID, txtFuncion.ClientID));

            PlantaViabilizadaTipoLsSel lsPlantaViabilizadaTipo = new PlantaViabilizadaTipoLsSel(Motor, false, true);
            UtilUC.CargarLista(ddlPlantaViabilizadaTipo, lsPlantaViabilizadaTipo);

            // The teaching list is checked first. A code found in both lists therefore gets the
            // teaching panel, and a code found in neither leaves both panels as the markup set
            // them.
            if (valoresDocentesDirectivos)
            {
                this.pnlDocentesDirectivosDocentes.Visible = true;
                this.pnlAdministrativos.Visible = false;

                TurnoLsSel lsJornada = new TurnoLsSel(Motor, false, true);
                UtilUC.CargarLista(ddlJornada, lsJornada);

                NivelDictaLsSel lsNivelDicta = new NivelDictaLsSel(Motor, false, true);
                UtilUC.CargarLista(ddlNivelDicta, lsNivelDicta);

                ProyectoLsSel lsProyecto = new ProyectoLsSel(Motor, false, true);
                UtilUC.CargarLista(ddlProyecto, lsProyecto);
            }
            else if (valoresAdministrativos)
            {
                this.pnlDocentesDirectivosDocentes.Visible = false;
                this.pnlAdministrativos.Visible = true;

                // The grade list is filtered by the position, the parsed start date and the raw
                // end-date text, so it reflects the record's validity period as loaded.
                GradoLsSel lsGrado = new GradoLsSel(txtCargoEmpresa.Text, Fecha.ParseFecha(txtFechaInicial.Text), txtFechaFinal.Text, Motor,
                    false, true);
                UtilUC.CargarLista(ddlGrado, lsGrado);

                txtNivelJerarquico.Text = prcClasesGenerales.ObtenerCargoNivel(sCodCargoEmpresa);
            }

            HabilitarFiltroOcurrencias();
            CargarOcurrencias();
        }

        /// <summary>
        /// Saves the main CargoDependencia record. It validates the input, can check the
        /// approved-occurrence limit, and then inserts or updates only when the dependency is
        /// active, redirecting to the right screen afterwards. A validation failure either throws
        /// ApplicationException, which the outer catch shows, or writes to lblMensajes, which stops
        /// the save below.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Optional columns start as DBNull and are replaced only when their inputs hold valid
            // values, so blank or invalid optional fields are stored as nulls.
            object FechaFin = System.DBNull.Value;
            object ActoAdministrativoFecha = System.DBNull.Value;
            object CodActoAdministrativo = System.DBNull.Value;
            object ActoAdministrativoNumero = System.DBNull.Value;
            object Obs = System.DBNull.Value;

            UtilHGBD utilhgbd = new UtilHGBD(Motor);
            var seguridadBD = new SeguridadBD(Motor);
            bool esObligatorioActoAdm = utilhgbd.EsObligatorio(sCodObligatorioActoAdm);
            // The entity comes from the session and is used only to look up the approved
            // occurrence limit for the cargo type.
            var entidad = Session["Entidad"].ToString();
            try
            {
                // The label is cleared first because it doubles as the soft-validation flag: any
                // message written below stops the save at the lblMensajes check.
                lblMensajes.Text = "";
                var plantaAprobada = 0m;
                var ocurrenciaActual = 0m;
                if (txtFechaInicial.Text == "")
                    throw new System.ApplicationException("Debe Digitar La Fecha Inicial");
                if (!Validar.EsFecha(txtFechaInicial.Text))
                    throw new System.ApplicationException("La Fecha Inicial no es válida");
                if (txtFechaFinal.Text != "")
                {
                    if (!Validar.EsFecha(txtFechaFinal.Text))
                        throw new System.ApplicationException("La Fecha Final no es válida");
                }
                if (txtCargoEmpresa.Text == "")
                {
                    throw new System.ApplicationException("Debe seleccionar un Cargo Activo");
                }
                if (!Validar.EsNumero(txtCargoEmpresa.Text))
                    throw new System.ApplicationException("Debe seleccionar un Cargo Válido");
                if (System.Convert.ToDecimal(txtCargoEmpresa.Text) < 0)
                    throw new System.ApplicationException("Debe seleccionar un Cargo Válido");
                // An empty count only sets a message instead of throwing, so the later checks
                // still run. A non-empty count must be a non-negative number.
                if (txtOcurrencia.Text == "")
                {
                    lblMensajes.Text = "Debe digitar la Ocurrencia";
                }
                else
                {

                    if (!Validar.EsNumero(txtOcurrencia.Text))
                        throw new System.ApplicationException("Debe digitar una Ocurrencia Válida");
                    if (System.Convert.ToDecimal(txtOcurrencia.Text) < 0)
                        throw new System.ApplicationException("Debe digitar una Ocurrencia Válida");

                }
                // When the RestriccionTablaDependenciaVsCargo setting is anything other than "N",
                // the position must be one allowed for this dependency. A failure sets a message,
                // which stops the save.
                if (Motor.LeerConfiguracionPrincipal((int)enumParametrosConfiguracion.RestriccionTablaDependenciaVsCargo, "N") != "N")
                {
                    using (var cargoDependenciaBD = new CargoDependenciaBD(Motor))
                    {
                        var existe = cargoDependenciaBD.ValidarCargosDeDependencias(sCodDependencia, txtCargoEmpresa.Text);
                        if (!existe)
                        {
                            lblMensajes.Text = "El Cargo no es válido para esta Dependencia";
                        }
                    }
                }
                // Only the first missing act field is reported. All three checks are skipped when
                // the act is optional.
                if (esObligatorioActoAdm && ddlCodActoAdministrativo.SelectedItem.Value == "")
                    lblMensajes.Text = "El acto administrativo no es válido";
                else if (esObligatorioActoAdm && txtActoAdministrativoFecha.Text == "")
                    lblMensajes.Text = "Fecha Acto Administrativo no es válida";
                else if (esObligatorioActoAdm && txtActoAdministrativoNumero.Text == "")
                    lblMensajes.Text = "Numero Acto Administrativo no es válido";

                // Persistence runs only if no check above left a message.
                if (lblMensajes.Text == "")
                {
                    CargoDependenciaBD myCargoDependenciaBD = new CargoDependenciaBD(Motor);
                    try
                    {
                        // Values are converted only when they parse. An invalid end or act date
                        // that got past the earlier checks stays DBNull instead of failing the
                        // conversion.
                        if (Validar.EsFecha(txtFechaFinal.Text))
                            FechaFin = Fecha.ParseFecha(txtFechaFinal.Text);
                        if (Validar.EsFecha(txtActoAdministrativoFecha.Text))
                            ActoAdministrativoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
                        if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                            CodActoAdministrativo = ddlCodActoAdministrativo.SelectedItem.Value;
                        if (Validar.EsNumero(txtActoAdministrativoNumero.Text))
                            ActoAdministrativoNumero = decimal.Parse(txtActoAdministrativoNumero.Text);
                        if (txtObservaciones.Text != "")
                            Obs = txtObservaciones.Text;

                        // The limit check runs only when occurrence detail is off and the security
                        // setting AprobadoPermitirExceder reads "S", which is also its default.
                        if (!activaDetalleOcurrencias && seguridadBD.LeerConfiguracionSeguridad((int)enumParametrosConfiguracion.AprobadoPermitirExceder, "S") == "S")
                        {
                            //Validar el limite de ocurrencia
                            string codTipoOcurrencia = myCargoDependenciaBD.ObtenerCodCargoTipo(txtCargoEmpresa.Text);
                            string[] arrCarDepInfo = codTipoOcurrencia.Split(',');

                            // Index 0 is the cargo type code and index 1 is its description, which
                            // appears in the alert.
                            var codCargoTipo = arrCarDepInfo[0];
                            var cargoTipoDescripcion = arrCarDepInfo[1];
                            // With no cargo type code, both the limit and the current count stay
                            // 0.
                            if (codCargoTipo != "")
                            {
                                plantaAprobada = myCargoDependenciaBD.Ocurrencialimite(codCargoTipo, entidad);
                                ocurrenciaActual = myCargoDependenciaBD.OcurrenciaActual(sCodDependencia, codCargoTipo, txtCargoEmpresa.Text);
                            }

                            // Rejects the save when the entered count plus the dependency's
                            // current count exceeds the approved limit. For example, a limit of 10
                            // with 8 current and 3 entered gives 10 < 11, which is rejected, while
                            // 2 entered gives 10 < 10, which is accepted. With no cargo type the
                            // limit is 0, so any entry above 0 is rejected.
                            if (plantaAprobada < decimal.Parse(txtOcurrencia.Text) + ocurrenciaActual)
                            {
                                // Both texts are run through JavaScriptStringEncode so that quotes
                                // or line breaks in the descriptions cannot break the alert's
                                // string literal. The alert is registered before the exception, so
                                // it still shows on the returned page.
                                string msgAlert = string.Format("<script> alert('La ocurrencia ingresada, para el cargo: {0}, hace que se exceda la planta aprobada, que es de: {1}, para el " +
                                "tipo de cargo: {2}'); </script>",
                                    System.Web.HttpUtility.JavaScriptStringEncode(this.txtDescripcion.Text), plantaAprobada,
                                    System.Web.HttpUtility.JavaScriptStringEncode(cargoTipoDescripcion));
                                Page.RegisterStartupScript("Ventana", msgAlert);
                                throw new System.ApplicationException("La ocurrencia ingresada supera la planta viabilizada");
                            }
                        }

                        // In detail mode the stored count is the one captured at first load in
                        // txtOcurrenciaAnterior, because the read-only txtOcurrencia is rewritten
                        // from the occurrence rows.
                        var ocurrencia = System.Convert.ToDecimal(txtOcurrencia.Text);

                        if (this.activaDetalleOcurrencias)
                            ocurrencia = System.Convert.ToDecimal(txtOcurrenciaAnterior.Text);

                        using (var estructuraPrc = new EOProceso.EstructuraPrc(Motor))
                        {
                            // An inactive dependency skips both insert and update and redirects
                            // back to the structure screen with a warning.
                            if (estructuraPrc.EstaActivo(sCodDependencia))
                            {
                                if (sModo == "I")
                                {
                                    // The start date goes through Convert.ToDateTime, while the
                                    // optional dates use Fecha.ParseFecha. The start date was
                                    // already checked with Validar.EsFecha above.
                                    myCargoDependenciaBD.Insertar(sCodDependencia, txtCargoEmpresa.Text,
                                        dConsecutivo, ocurrencia, System.Convert.ToDecimal(ddlDedicacionLaboral.SelectedItem.Value),
                                        System.Convert.ToDateTime(txtFechaInicial.Text), FechaFin, Obs, CodActoAdministrativo,
                                        ActoAdministrativoFecha, ActoAdministrativoNumero);

                                    // After an insert in detail mode, the user is sent back to
                                    // this same control in U mode for the new record, so
                                    // occurrences can be added to it. Session["Navegar"] holds the
                                    // entry that NavegarControl and the back navigation use.
                                    if (this.activaDetalleOcurrencias)
                                    {
                                        NavegarControl.Ejecutar(this, "Cargo Dependencia", sModo);
                                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESCA&IdControl=EO/CargoDependenciaUC&Modo=U&Codigo=" + sCodDependencia + "&Empresa=" + txtCargoEmpresa.Text + "&Consecutivo=" + sConsecutivo + "&Dependencia=" + sDependencia + "&Nivel=" + sNivel + "&EsTotal=" + sEsTotal);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=U&Codigo=" + sCodDependencia + "&Empresa=" + txtCargoEmpresa.Text + "&Consecutivo=" + sConsecutivo + "&Dependencia=" + sDependencia + "&Nivel=" + sNivel + "&EsTotal=" + sEsTotal, null, "S", sModo);
                                    }
                                    else if (this.bActivarArbol)
                                    {
                                        NavegarControl.Ejecutar(this, "Cargo Dependencia", sModo);
                                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sDependencia + "&NomCarga=" + sDependencia + "&Nivel=1&EsTotal=" + sEsTotal);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sEsTotal + "&CodDependenciaActual=" + sCodDependencia, null, "S", sModo);
                                    }
                                    else
                                    {
                                        NavegarControl.Ejecutar(this, "Cargo Dependencia", sModo);
                                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sDependencia + "&NomCarga=" + sDependencia + "&Nivel=1&EsTotal=" + sEsTotal);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sCodDependencia + "&NomCarga=" + sDependencia + "&Nivel=" + sNivel + "&EsTotal=" + sEsTotal, null, "S", sModo);
                                    }
                                }
                                else if (sModo == "U")
                                {
                                    myCargoDependenciaBD.Actualizar(sCodDependencia, txtCargoEmpresa.Text,
                                        dConsecutivo, ocurrencia,
                                        System.Convert.ToDecimal(ddlDedicacionLaboral.SelectedItem.Value), System.Convert.ToDateTime(txtFechaInicial.Text),
                                        FechaFin, Obs, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);

                                    if (this.bActivarArbol)
                                    {
                                        NavegarControl.Ejecutar(this, "Cargo Dependencia", sModo);
                                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sDependencia + "&NomCarga=" + sDependencia + "&Nivel=1&EsTotal=" + sEsTotal);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sEsTotal + "&CodDependenciaActual=" + sCodDependencia, null, "S", sModo);
                                    }
                                    else
                                    {
                                        NavegarControl.Ejecutar(this, "Cargo Dependencia", sModo);
                                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sDependencia + "&NomCarga=" + sDependencia + "&Nivel=1&EsTotal=" + sEsTotal);
                                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sCodDependencia + "&NomCarga=" + sDependencia + "&Nivel=" + sNivel + "&EsTotal=" + sEsTotal, null, "S", sModo);
                                    }
                                }
                                else
                                    lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";

                            }
                            else
                            {
                                if (bActivarArbol)
                                {
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sEsTotal + "&CodDependenciaActual=" + sCodDependencia, "La dependencia seleccionada se encuentra inactiva", "W", null);
                                }
                                else
                                {
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" + sCodDependencia + "&NomCarga=" + sDependencia + "&Nivel=" + sNivel + "&EsTotal=" + sEsTotal, "La dependencia seleccionada se encuentra inactiva", "W", null);
                                }

                            }

                        }
                    }

                    finally
                    {
                        // Runs whether the save succeeds or throws, so the CargoDependenciaBD
                        // opened for the save is always disposed.
                        if (myCargoDependenciaBD != null)
                            myCargoDependenciaBD.Dispose();
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor,ex,"EO", "CargoDependenciaUC");

            }
        }

        /// <summary>
        /// Runs during Init, before Page_Load, so Motor and prcClasesGenerales exist for every
        /// later handler. The certificate is read from the session on every request.
        /// </summary>
        private void CargoDependenciaUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new Proceso.ClasesGeneralesPrc(Motor);
        }

        /// <summary>
        /// Fires on postback after the position code changes. It looks up the description and shows
        /// a message when the code is blank or no description is found; otherwise it fills
        /// txtDescripcion.
        /// </summary>
        private void txtCargoEmpresa_TextChanged(object sender, System.EventArgs e)
        {
            string strDescripcion = "";

            using (CargoDependenciaBD myCD = new CargoDependenciaBD(Motor))
            {
                // A blank code skips the database lookup and leaves the description empty.
                if (txtCargoEmpresa.Text != "")
                    strDescripcion = myCD.ValidaCargo(txtCargoEmpresa.Text.ToString());
            }

            lblMensajes.Text = "";
            txtDescripcion.Text = "";

            string strMensaje = "";

            if (txtCargoEmpresa.Text == "")
                strMensaje = "El Código del Cargo no es válido";

            // An empty description from ValidaCargo is treated as "position not found".
            if ((strMensaje == "") && (txtCargoEmpresa.Text != ""))
                if (strDescripcion == "")
                    strMensaje = "El Cargo no existe";
                else
                    txtDescripcion.Text = strDescripcion;

            lblMensajes.Text = strMensaje;
        }

        #region EO - Ocurrencias por cargo

        /// <summary>
        /// Evento del dataGrid de ocurrencias que se laza cuando se hace clic en Editar
        /// </summary>
        protected void dgCargoDependenciaEnfasis_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // Opens the occurrence panel in update mode for the clicked row. The row's fourth cell
            // holds the occurrence code. HabilitarAgregarOcurrencia has to run before
            // CargarOcurrencia, because it clears the fields that the load then fills.
            try
            {
                lblMensajes.Text = String.Empty;
                txtModoOcurrencia.Text = "U";
                txtCodOcurrencia.Text = e.Item.Cells[3].Text;
                HabilitarAgregarOcurrencia();
                // The motive list is rebuilt for the modification kind, which btnAgregar_Click
                // later requires a numeric choice from.
                MotivoCambioOcurrenciaLsSel lsMotivoCambioOcurrencia = new MotivoCambioOcurrenciaLsSel(Motor, EnumMotivoCambio.Modificacion, false, true);
                UtilUC.CargarLista(ddlMotivoCambio, lsMotivoCambioOcurrencia);
                CargarOcurrencia(Convert.ToDecimal(txtCodOcurrencia.Text));
                btnAgregar.Text = "Guardar";
                // Locks the main record fields while an occurrence is being edited, and
                // hdBloquearBarra = "1" makes Configuracion disable the save and list toolbar
                // buttons.
                BloquearCampos();
                hdBloquearBarra.Value = "1";
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Makes the main CargoDependencia fields read-only or disabled while an occurrence panel
        /// is open. HabilitarrCampos undoes the same set of controls.
        /// </summary>
        public void BloquearCampos()
        {
            txtDependencia.ReadOnly = true;
            txtCargoEmpresa.ReadOnly = true;
            btnCodCargoEmpresa.Enabled = false;
            ddlDedicacionLaboral.Enabled = false;
            txtOcurrencia.ReadOnly = true;
            txtFechaInicial.Enabled = false;
            txtFechaFinal.Enabled = false;
            ddlCodActoAdministrativo.Enabled = false;
            txtActoAdministrativoFecha.Enabled = false;
            txtActoAdministrativoNumero.ReadOnly = true;
            txtObservaciones.ReadOnly = true;

        }

        /// <summary>
        /// Returns each control locked by BloquearCampos to an editable state. It is called after
        /// an occurrence save or cancel.
        /// </summary>
        public void HabilitarrCampos()
        {
            txtDependencia.ReadOnly = false;
            txtCargoEmpresa.ReadOnly = false;
            btnCodCargoEmpresa.Enabled = true;
            ddlDedicacionLaboral.Enabled = true;
            txtOcurrencia.ReadOnly = false;
            txtFechaInicial.Enabled = true;
            txtFechaFinal.Enabled = true;
            ddlCodActoAdministrativo.Enabled = true;
            txtActoAdministrativoFecha.Enabled = true;
            txtActoAdministrativoNumero.ReadOnly = false;
            txtObservaciones.ReadOnly = false;

        }

        /// <summary>
        /// Carga el datagrid de ocurrencias
        /// </summary>
        protected void dgCargoDependenciaEnfasis_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // The handler reloads the requested page. CargarOcurrencias sets CurrentPageIndex
            // before binding, so the grid shows that page.
            lblMensajes.Text = String.Empty;
            if (IsPostBack)
                CargarOcurrencias(e.NewPageIndex);
        }

        /// <summary>
        /// Opens the occurrence panel in insert mode with a blank code. Grade and planta type are
        /// re-enabled because CargarOcurrencia disables them when an existing occurrence is opened.
        /// </summary>
        protected void lkbAgregarOcurrencia_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = String.Empty;
                txtModoOcurrencia.Text = "I";
                txtCodOcurrencia.Text = String.Empty;
                HabilitarAgregarOcurrencia();
                ddlGrado.Enabled = true;
                ddlPlantaViabilizadaTipo.Enabled = true;
                // Insert mode offers the motives of the ingreso kind.
                MotivoCambioOcurrenciaLsSel lsMotivoCambioOcurrencia = new MotivoCambioOcurrenciaLsSel(Motor, EnumMotivoCambio.Ingreso, false, true);
                UtilUC.CargarLista(ddlMotivoCambio, lsMotivoCambioOcurrencia);
                btnAgregar.Text = "Agregar";
                hdBloquearBarra.Value = "1";
                BloquearCampos();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento del control para Agregar la ocurrencia
        /// </summary>
        protected void btnAgregar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = String.Empty;
                // Throws ApplicationException on the first invalid field, so nothing is sent to
                // CargoDepOcurrenciaPrc when validation fails.
                ValidarFormulario();
                using (var cargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(Motor))
                {
                    if (txtModoOcurrencia.Text.Equals("U"))
                    {
                        cargoDepOcurrenciaPrc.Actualizar(
                            Convert.ToDecimal(txtCodOcurrencia.Text),
                            Convert.ToDecimal(ddlPlantaViabilizadaTipo.SelectedValue),
                            ddlJornada.SelectedValue,
                            ddlNivelDicta.SelectedValue,
                            txtPerfil.Text,
                            ddlProyecto.SelectedValue,
                            ddlGrado.SelectedValue,
                            txtCodFuncion.Text,
                            chkEsReserva.Checked,
                            txtCodEmpleadoReserva.Text,
                            txtFechaReserva.Text,
                            Convert.ToDecimal(ddlMotivoCambio.SelectedValue),
                            txtObservacionesCambio.Text.Trim());
                        MostrarMensajes("La información se guardó correctamente.", ExcepcionTipo.Correcto);
                    }
                    else if (txtModoOcurrencia.Text.Equals("I"))
                    {

                        // Insert uses sCodCargoEmpresa from the request rather than
                        // txtCargoEmpresa, together with the dependency and consecutive fields set
                        // by Page_Load and Cargar_Estructura.
                        cargoDepOcurrenciaPrc.Insertar(
                            sCodDependencia,
                            sCodCargoEmpresa,
                            dConsecutivo,
                            Convert.ToDecimal(ddlPlantaViabilizadaTipo.SelectedValue),
                            ddlJornada.SelectedValue,
                            ddlNivelDicta.SelectedValue,
                            txtPerfil.Text,
                            ddlProyecto.SelectedValue,
                            ddlGrado.SelectedValue,
                            txtCodFuncion.Text,
                            chkEsReserva.Checked,
                            txtCodEmpleadoReserva.Text,
                            txtFechaReserva.Text,
                            Convert.ToDecimal(ddlMotivoCambio.SelectedValue),
                            txtObservacionesCambio.Text.Trim());
                        MostrarMensajes("La información se guardó correctamente.", ExcepcionTipo.Correcto);
                    }
                    else if (txtModoOcurrencia.Text.Equals("D"))
                    {
                        cargoDepOcurrenciaPrc.Eliminar(
                            Convert.ToDecimal(txtCodOcurrencia.Text),
                            Convert.ToDecimal(ddlMotivoCambio.SelectedValue),
                            txtObservacionesCambio.Text.Trim());
                        MostrarMensajes("La Ocurrencia fue eliminada correctamente.", ExcepcionTipo.Correcto);
                    }
                    else
                        throw new ApplicationException("Modo desconocido. Consulte con su proveedor.");
                }
                // Reloading also rewrites txtOcurrencia with the new occurrence count.
                HabilitarFiltroOcurrencias();
                CargarOcurrencias();
                hdBloquearBarra.Value = "0";

                HabilitarrCampos();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento del control para mostrar las ocurrencias eliminadas
        /// </summary>
        protected void chkMostrarEliminadas_CheckedChanged(object sender, EventArgs e)
        {
            // Reloads the grid from page 0 so the listing follows the new state of
            // chkMostrarEliminadas.
            try
            {
                lblMensajes.Text = String.Empty;
                CargarOcurrencias();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento que se lanza al cancelar agregar o modificar la ocurrencia
        /// </summary>
        protected void btnCancelarOcurrencia_Click(object sender, EventArgs e)
        {
            // Drops the open occurrence edit without saving. It clears the fields, shows the list
            // again, and unlocks the toolbar and the main fields.
            try
            {
                lblMensajes.Text = String.Empty;
                HabilitarFiltroOcurrencias();
                CargarOcurrencias();
                hdBloquearBarra.Value = "0";

                HabilitarrCampos();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento para mostrar el panel de agregar ocurrencia existente
        /// </summary>
        protected void lkbAgregarExistente_Click(object sender, EventArgs e)
        {
            // Shows only the panel for attaching an occurrence that already exists, and locks the
            // main fields and the toolbar while it is open.
            try
            {
                lblMensajes.Text = String.Empty;
                HabilitarAgregarOcurrenciaExistente();
                BloquearCampos();
                hdBloquearBarra.Value = "1";
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento para agregar la ocurrencia existente
        /// </summary>
        protected void btnAgregarExistente_Click(object sender, EventArgs e)
        {
            // Validates the existing occurrence code and its dependency, then moves that
            // occurrence under the current dependency, position and consecutive through
            // ActualizarExistente, and reloads the list.
            try
            {
                lblMensajes.Text = String.Empty;
                ValidarFormularioOcurrenciaExistente();
                using (var cargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(Motor))
                {
                    cargoDepOcurrenciaPrc.ActualizarExistente(
                        Convert.ToDecimal(txtCodOcurrenciaExistente.Text),
                        sCodDependencia,
                        sCodCargoEmpresa,
                        dConsecutivo);
                    MostrarMensajes("La ocurrencia se agregó correctamente.", ExcepcionTipo.Correcto);
                }
                HabilitarFiltroOcurrencias();
                CargarOcurrencias();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento para cancelar la adición de la ocurrencia existente
        /// </summary>
        protected void btnCancelarExistente_Click(object sender, EventArgs e)
        {
            // Same reset as btnCancelarOcurrencia_Click, applied to the existing-occurrence panel.
            try
            {
                lblMensajes.Text = String.Empty;
                HabilitarFiltroOcurrencias();
                CargarOcurrencias();
                hdBloquearBarra.Value = "0";

                HabilitarrCampos();
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento para obtener la descripción cuando se ingresa el Id de ocurrencia existente
        /// </summary>
        protected void txtCodOcurrenciaExistente_TextChanged(object sender, EventArgs e)
        {
            // Both result fields are cleared first, so a blank or failing lookup never leaves data
            // from an earlier code. The dependency code comes from the occurrence code, and the
            // dependency path comes from that dependency code.
            try
            {
                lblMensajes.Text = String.Empty;
                txtCodDependenciaExistente.Text = String.Empty;
                txtDependenciaExistente.Text = String.Empty;
                if (!String.IsNullOrEmpty(txtCodOcurrenciaExistente.Text))
                {
                    txtCodDependenciaExistente.Text = prcClasesGenerales.ValidarOcurrenciaDependencia(txtCodOcurrenciaExistente.Text, "ocurrencia");
                    txtDependenciaExistente.Text = prcClasesGenerales.ObtenerDependenciaPath(txtCodDependenciaExistente.Text);
                }

            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Validaciones al hacer clic en Guardar
        /// </summary>
        private void ValidarFormulario()
        {
            if (!Validar.EsNumero(ddlPlantaViabilizadaTipo.SelectedValue))
                throw new ApplicationException("El tipo de planta viabilizada no es válido");
            if (pnlDocentesDirectivosDocentes.Visible)
            {
                if (String.IsNullOrEmpty(ddlJornada.SelectedValue))
                    throw new ApplicationException("La jornada no es válida");
                if (String.IsNullOrEmpty(ddlNivelDicta.SelectedValue))
                    throw new ApplicationException("El nivel de enseñanza no es válido");
                if (String.IsNullOrEmpty(ddlProyecto.SelectedValue))
                    throw new ApplicationException("El proyecto no es válido");
            }
            else if (pnlAdministrativos.Visible)
            {
                if (String.IsNullOrEmpty(ddlGrado.SelectedValue))
                    throw new ApplicationException("El grado no es válido");
                // The function code is passed to prcClasesGenerales for its check. Any
                // ApplicationException it raises propagates to the caller's catch.
                prcClasesGenerales.ValidarFuncion(txtCodFuncion.Text);
            }

            // Reserve data is checked only while pnlReserva is shown, that is, while chkEsReserva
            // is ticked.
            if (pnlReserva.Visible)
            {
                prcClasesGenerales.ValidarEmpleado(txtCodEmpleadoReserva.Text);
                if (!Validar.EsFecha(txtFechaReserva.Text))
                    throw new ApplicationException("La fecha de reserva no es válida");
            }

            // Every mode, including delete, needs a numeric motive, because btnAgregar_Click
            // converts it with Convert.ToDecimal.
            if (!Validar.EsNumero(ddlMotivoCambio.SelectedValue))
                throw new ApplicationException("Debe seleccionar el motivo por el cual se esta modificando la ocurrencia");
        }

        /// <summary>
        /// Validaciones de los campos código de ocurrencia y código de dependencia existente
        /// </summary>
        private void ValidarFormularioOcurrenciaExistente()
        {
            prcClasesGenerales.ValidarOcurrencia(txtCodOcurrenciaExistente.Text, "ocurrencia");
            prcClasesGenerales.ValidarDependencia(txtCodDependenciaExistente.Text);
        }

        /// <summary>
        /// Evento del dataGrid de ocurrencias que se laza cuando se hace clic en Eliminar la ocurrencia
        /// </summary>
        protected void dgCargoDependenciaEnfasis_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // Delete reuses the occurrence panel so that a motive and remarks can be recorded. The
            // record is only removed when btnAgregar_Click runs in mode D.
            try
            {
                lblMensajes.Text = String.Empty;
                txtModoOcurrencia.Text = "D";
                txtCodOcurrencia.Text = e.Item.Cells[3].Text;
                HabilitarAgregarOcurrencia();
                MotivoCambioOcurrenciaLsSel lsMotivoCambioOcurrencia = new MotivoCambioOcurrenciaLsSel(Motor, EnumMotivoCambio.Eliminacion, false, true);
                UtilUC.CargarLista(ddlMotivoCambio, lsMotivoCambioOcurrencia);
                CargarOcurrencia(Convert.ToDecimal(txtCodOcurrencia.Text));
                btnAgregar.Text = "Eliminar";
                BloquearCampos();
                hdBloquearBarra.Value = "1";
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento del dataGrid de ocurrencias que se laza cuando se hace DataBouind
        /// </summary>
        protected void dgCargoDependenciaEnfasis_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows are handled; header, footer and pager rows are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The delete link sits in the third cell and the status text in the fifth. Rows
                // whose status reads "Eliminada" get a disabled delete link.
                LinkButton Eliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");

                if (e.Item.Cells[4].Text.Equals("Eliminada"))
                    Eliminar.Enabled = false;
            }
        }

        /// <summary>
        /// Evento de cambiar el código del empleado de reserva
        /// </summary>
        protected void txtCodEmpleadoReserva_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name field is cleared first, so an invalid or blank code never leaves a
                // previous employee's name.
                lblMensajes.Text = String.Empty;
                txtEmpleadoReserva.Text = String.Empty;
                if (!String.IsNullOrEmpty(txtCodEmpleadoReserva.Text))
                    txtEmpleadoReserva.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleadoReserva.Text);
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Evento de cambiar el estado del checkbox Es reserva
        /// </summary>
        protected void chkEsReserva_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the checkbox clears all reserve fields and shows or hides pnlReserva. It
            // also reloads the motive list with the reserva kind when ticked or the modification
            // kind when unticked.
            lblMensajes.Text = String.Empty;
            txtCodEmpleadoReserva.Text = String.Empty;
            txtEmpleadoReserva.Text = String.Empty;
            txtFechaReserva.Text = String.Empty;
            pnlReserva.Visible = chkEsReserva.Checked;
            if (chkEsReserva.Checked)
            {
                MotivoCambioOcurrenciaLsSel lsMotivoCambioOcurrencia = new MotivoCambioOcurrenciaLsSel(Motor, EnumMotivoCambio.Reserva, false, true);
                UtilUC.CargarLista(ddlMotivoCambio, lsMotivoCambioOcurrencia);
            }
            else
            {
                MotivoCambioOcurrenciaLsSel lsMotivoCambioOcurrencia = new MotivoCambioOcurrenciaLsSel(Motor, EnumMotivoCambio.Modificacion, false, true);
                UtilUC.CargarLista(ddlMotivoCambio, lsMotivoCambioOcurrencia);
            }
        }

        /// <summary>
        /// Evento que cambia el código de la función
        /// </summary>
        protected void txtCodFuncion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same pattern as the employee lookup: clear the name, then fill it from
                // ValidarFuncion only when a code was entered.
                lblMensajes.Text = String.Empty;
                txtFuncion.Text = String.Empty;
                if (!String.IsNullOrEmpty(txtCodFuncion.Text))
                    txtFuncion.Text = prcClasesGenerales.ValidarFuncion(txtCodFuncion.Text);
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Cargar las ocurrencias
        /// </summary>
        private void CargarOcurrencias(int page = 0)
        {
            // Binds the chosen page of the occurrence grid for the current dependency, position
            // and consecutive, optionally including deleted rows. It then overwrites txtOcurrencia
            // with the occurrence count.
            using (var cargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(Motor))
            {
                dgCargoDependenciaEnfasis.CurrentPageIndex = page;
                // The position here is the current txtCargoEmpresa text, not sCodCargoEmpresa.
                cargoDepOcurrenciaPrc.CargarFiltro(sCodDependencia, txtCargoEmpresa.Text, dConsecutivo, chkMostrarEliminadas.Checked);
                dgCargoDependenciaEnfasis.DataSource = cargoDepOcurrenciaPrc.Filtro;
                dgCargoDependenciaEnfasis.DataBind();

                txtOcurrencia.Text = cargoDepOcurrenciaPrc.CantidadOcurrencias(sCodDependencia, txtCargoEmpresa.Text, dConsecutivo).ToString();
            }
        }

        /// <summary>
        /// Cargar ocurrencia
        /// </summary>
        private void CargarOcurrencia(decimal codOcurrencia)
        {
            using (var cargoDepOcurrenciaPrc = new CargoDepOcurrenciaPrc(Motor))
            {
                cargoDepOcurrenciaPrc.Seleccionar(codOcurrencia);
                if (cargoDepOcurrenciaPrc.Existe)
                {
                    ddlPlantaViabilizadaTipo.SelectedValue = cargoDepOcurrenciaPrc.CodPlantaViabilizadaTipo.ToString();
                    ddlPlantaViabilizadaTipo.Enabled = false;
                    // Only the visible panel's fields are filled. Null columns leave the cleared
                    // values from LimpiarValoresOcurrencia in place.
                    if (pnlDocentesDirectivosDocentes.Visible)
                    {
                        if (!cargoDepOcurrenciaPrc.IsCodTurnoNull)
                            ddlJornada.SelectedValue = cargoDepOcurrenciaPrc.CodTurno.ToString();
                        if (!cargoDepOcurrenciaPrc.IsCodNivelDictaNull)
                            ddlNivelDicta.SelectedValue = cargoDepOcurrenciaPrc.CodNivelDicta.ToString();
                        if (!cargoDepOcurrenciaPrc.IsCodProyectoNull)
                            ddlProyecto.SelectedValue = cargoDepOcurrenciaPrc.CodProyecto.ToString();
                        if (!cargoDepOcurrenciaPrc.IsPerfilNull)
                            txtPerfil.Text = cargoDepOcurrenciaPrc.Perfil;
                    }
                    else if (pnlAdministrativos.Visible)
                    {
                        if (!cargoDepOcurrenciaPrc.IsGradoNull)
                            ddlGrado.SelectedValue = cargoDepOcurrenciaPrc.Grado;
                        ddlGrado.Enabled = false;
                        if (!cargoDepOcurrenciaPrc.IsCodFuncionNull)
                        {
                            txtCodFuncion.Text = cargoDepOcurrenciaPrc.CodFuncion.ToString();
                            txtFuncion.Text = prcClasesGenerales.ValidarFuncion(txtCodFuncion.Text);
                        }
                    }

                    chkEsReserva.Checked = cargoDepOcurrenciaPrc.EsReserva;
                    if (chkEsReserva.Checked)
                    {
                        pnlReserva.Visible = true;
                        if (!cargoDepOcurrenciaPrc.IsCodEmpleadoReservaNull)
                        {
                            txtCodEmpleadoReserva.Text = cargoDepOcurrenciaPrc.CodEmpleadoReserva.ToString();
                            txtEmpleadoReserva.Text = prcClasesGenerales.ValidarEmpleado(txtCodEmpleadoReserva.Text);
                        }
                        if (!cargoDepOcurrenciaPrc.IsFechaReservaNull)
                            txtFechaReserva.Text = cargoDepOcurrenciaPrc.FechaReserva.ToShortDateString();
                    }
                    else
                        pnlReserva.Visible = false;

                    EnumEstadoOcurrencia estado;
                    using (var ocurrenciaHistoriaPrc = new OcurrenciaHistoriaPrc(Motor))
                    {
                        // The state is taken from the occurrence history as of the current time.
                        estado = ocurrenciaHistoriaPrc.ObtenerEstadoOcurrencia(codOcurrencia, DateTime.Now);
                    }

                    // A deleted occurrence is shown read-only: every control in the panel is
                    // disabled, then the cancel button is re-enabled as the only way out.
                    if (estado.Equals(EnumEstadoOcurrencia.Eliminada))
                    {
                        UtilUC.HabilitarDeshabilitarControles(pnlControlOcurrenciaEnfasis.Controls, false);
                        btnCancelarOcurrencia.Enabled = true;
                    }
                    else
                    {
                        string codEstSoloLectura = Motor.LeerConfiguracion((int) enumParametrosConfiguracion.EOEstadosSoloLecturaOcurrencia, "0");

                        // The state's integer value is matched as a whole comma-separated entry.
                        // For example, a setting of "2,4" and state value 4 give ",2,4,"
                        // containing ",4,". When the state is in the list, the reserve checkbox is
                        // shown and pnlReserva's controls are enabled; otherwise both are hidden
                        // or disabled.
                        if (("," + codEstSoloLectura + ",").Contains($",{(int) estado:D},"))
                        {
                            chkEsReserva.Visible = true;
                            UtilUC.HabilitarDeshabilitarControles(pnlReserva.Controls, true);
                        }
                        else
                        {
                            chkEsReserva.Visible = false;
                            UtilUC.HabilitarDeshabilitarControles(pnlReserva.Controls, false);
                        }
                    }
                }
                else
                    throw new ApplicationException($"No se puede editar. No se encontró el registro con identificador {codOcurrencia}");
            }
        }

        /// <summary>
        /// Evento para mostrar el historial de la ocurrencia
        /// </summary>
        protected void dgCargoDependenciaEnfasis_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                string codOcurrencia = e.Item.Cells[3].Text;
                Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, Request.Url.PathAndQuery);
                Response.Redirect(
                    ("Default.aspx?IdMenu=EOHO&IdControl=EO/OcurrenciaHistoriaDetalleFltUC&CodOcurrencia=" + codOcurrencia));
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "CargoDependenciaUC");
            }
        }

        /// <summary>
        /// Limpiar los campos de agregar o modificar una ocurrencia
        /// </summary>
        private void LimpiarValoresOcurrencia()
        {
            ddlJornada.SelectedValue = String.Empty;
            ddlNivelDicta.SelectedValue = String.Empty;
            ddlProyecto.SelectedValue = String.Empty;
            ddlGrado.SelectedValue = String.Empty;
            txtCodFuncion.Text = String.Empty;
            txtFuncion.Text = String.Empty;
            ddlPlantaViabilizadaTipo.SelectedValue = String.Empty;
            txtPerfil.Text = String.Empty;
            ddlMotivoCambio.SelectedValue = String.Empty;
            txtObservacionesCambio.Text = String.Empty;
            txtCodDependenciaExistente.Text = String.Empty;
            txtCodOcurrenciaExistente.Text = String.Empty;
        }

        /// <summary>
        /// Controles a mostrar al agregar una ocurrencia
        /// </summary>
        private void HabilitarAgregarOcurrencia()
        {
            LimpiarValoresOcurrencia();
            pnlFiltroOcurrencias.Visible = false;
            pnlLinkAgregarOcurrencia.Visible = false;
            pnlControlOcurrenciaEnfasis.Visible = true;
            UtilUC.HabilitarDeshabilitarControles(pnlControlOcurrenciaEnfasis.Controls, true);
            // The reserve section starts unchecked and hidden. CargarOcurrencia turns it back on
            // when the loaded occurrence is a reserve.
            chkEsReserva.Checked = false;
            pnlReserva.Visible = false;
            pnlOcurrenciaExistente.Visible = false;
        }

        /// <summary>
        /// Controles a mostrar al agregar una ocurrencia existente
        /// </summary>
        private void HabilitarAgregarOcurrenciaExistente()
        {
            LimpiarValoresOcurrencia();
            pnlFiltroOcurrencias.Visible = false;
            pnlLinkAgregarOcurrencia.Visible = false;
            pnlControlOcurrenciaEnfasis.Visible = false;
            pnlOcurrenciaExistente.Visible = true;
        }

        /// <summary>
        /// Controles a mostrar al listar las ocurrencias
        /// </summary>
        private void HabilitarFiltroOcurrencias()
        {
            LimpiarValoresOcurrencia();
            pnlFiltroOcurrencias.Visible = true;
            pnlLinkAgregarOcurrencia.Visible = true;
            pnlControlOcurrenciaEnfasis.Visible = false;
            pnlOcurrenciaExistente.Visible = false;
        }

        #endregion

        /// <summary>
        /// Like HabilitarFiltroOcurrencias, but the list and add link follow the argument.
        /// Page_Load calls it with false so the occurrence section starts hidden.
        /// </summary>
        private void DetalleOcurrencias(bool mostrar)
        {
            LimpiarValoresOcurrencia();
            pnlFiltroOcurrencias.Visible = mostrar;
            pnlLinkAgregarOcurrencia.Visible = mostrar;
            pnlControlOcurrenciaEnfasis.Visible = false;
            pnlOcurrenciaExistente.Visible = false;
        }

        /// <summary>
        /// Sets the toolbar and the back link for the host page. The new button is always off, the
        /// delete button is off in U mode, and save and list are off while hdBloquearBarra is null
        /// or "1", that is, while an occurrence panel is open.
        /// </summary>
        public override void Configuracion()
        {
            bool btnNuevo = false;
            bool btnEliminar = (sModo == "U" ? false : true);
            bool btnGuardar = (hdBloquearBarra.Value == null || hdBloquearBarra.Value.Equals("1") ? false : true);
            bool btnListado = (hdBloquearBarra.Value == null || hdBloquearBarra.Value.Equals("1") ? false : true);

            ConfigurarBotones(btnNuevo, btnGuardar, btnEliminar, btnListado);

            // The back link points to the tree structure screen when bActivarArbol is set and to
            // the plain structure screen otherwise. Each link is built from request values and
            // current control text.
            if (bActivarArbol)
                ConfigurarNavegacion(true, true, "Default.aspx?IdMenu=EOES&IdControl=EO/Estructura2UC&Modo=U&CodCarga=" + sCodCargoEmpresa + "&NomCarga=" + txtDescripcion.Text + "&Nivel=" + sNivel + "&EsTotal=" + sCodCargoEmpresa);
            else
                ConfigurarNavegacion(true, true, "Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U&CodCarga=" +
                    sEsTotal + "&NomCarga=" + txtDependencia.Text + "&Nivel=" + sNivel + "&EsTotal=" +  sEsTotal);
        }

    }
}
