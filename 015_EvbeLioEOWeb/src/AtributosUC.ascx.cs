/*
 * Assigns evaluation attributes either to a position (sEnvio "G") or to a company position at a
 * chosen level (sEnvio "P"), using request parameters, dropdown filters and two data grids.
 * Page_Load reads the parameters, sets up the lookup button and, on the first request, fills the
 * filter lists and the grid of already-assigned attributes. A search fills dgAtributo with
 * candidate attributes. btnAdicionar_Click inserts the checked candidates, each under a sequence
 * number taken from Motor.SecuenciaCodigo. btnEliminar_Click either deletes the checked assigned
 * rows or, when the configuration value is "S", writes closing dates and act data to them. Every
 * database call goes through the Motor that the Init handler builds from the session certificate,
 * so Init must run before any other handler.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web.UI.WebControls;
using System.Web.UI;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.EO.BD;
using System.Web;

namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Web Forms builds a new instance of the control on each request, so every field below starts
    /// fresh on each postback. Values that must survive a postback live in the controls' view
    /// state, not in these fields.
    /// </summary>
    public class AsignarAtributoUC : IUserControl
    {
        #region para la Forma
        /// <summary>
        /// Filled from the Modo request parameter on every load.
        /// </summary>
        public string sModo;
        public string sTipo;
        /// <summary>
        /// Taken from the CodCarga request parameter. It gives the first value of txtCodigoCargo,
        /// the text shown in the P-mode title, and the filter passed to the company-position lookup
        /// script.
        /// </summary>
        public string sCargo;
        /// <summary>
        /// Holds "G" or "P" and selects the branch in Page_Load, the add handler and the delete
        /// handler. Page_Load calls ToString on it, so the sEnvio parameter must be present in the
        /// request.
        /// </summary>
        private String sEnvio;
        /// <summary>
        /// Compared with "S" in the delete handler and with "N" in both ItemDataBound handlers. It
        /// is empty at the start of each request, so Page_Load reads it again every time before any
        /// grid is bound.
        /// </summary>
        string sConfiguracion = string.Empty;
        /// <summary>
        /// Page_Load sets this to 0 on every request. btnAdicionar_Click goes on only while it is 0
        /// and sets it to 1 after inserting, so the check passes once per click.
        /// </summary>
        int iVerificaIngreso = 0;
        #endregion

        #region Controles
        protected Label lblMensajes;
        protected DataGrid dgAtributosAsignados;
        protected DropDownList ddlManualCargo;
        protected DataGrid dgAtributo;
        protected Button btnBuscarAtributos;
        protected DropDownList ddlGrupo;
        protected DropDownList ddlTipo;
        protected DropDownList ddlCargoEmpresaNivel;
        protected TextBox txtAtributo;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected Button btnCodManualCargo;
        protected TextBox txtCodigo;
        protected TextBox txtCodigoCargo;
        protected Button btnCodigoCargo;
        protected Label lblTituloForma;
        protected Label lblCargo;
        protected TextBox txtDescripcion;
        protected Button btnAdicionar;
        protected TextBox txtPeso;
        protected Label lblPeso;
        protected Button btnEliminar;
        protected Label lblNivel;
        /// <summary>
        /// ddlCodActoAdmin1 and ddlCodActoAdmin2 (and the two txtObjActo fields) are class fields,
        /// but several methods point them at the control found in a grid row. After such a loop
        /// they refer to the last row visited.
        /// </summary>
        protected DropDownList ddlCodActoAdmin1;
        protected DropDownList ddlCodActoAdmin2;
        protected TextBox txtObjActo1;
        protected TextBox txtObjActo2;
        /// <summary>
        /// Created by AsignarAtributoUC_Init. Every BD and lookup object in this control receives
        /// it, so it must exist before Page_Load or any event handler runs.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        #endregion


        #region Eventos de la Forma

        /// <summary>
        /// Runs on each request after Init. It checks the anti-forgery token on postbacks, reads
        /// the configuration and the query parameters, and sets up the lookup button and labels for
        /// the current mode. On the first request only, it loads the dropdowns and the
        /// assigned-attributes grid.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // ESTO PERMITE ENVIAR LOS PARÁMETROS DE VALIDACIÓN
            try
            {
                if (IsPostBack)
                {
                    // The token is checked only on postbacks, because a first GET carries no
                    // posted token to compare.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set before the exception is rethrown. The rest of Page_Load
                // therefore does not run on a rejected request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // FIN BLOQUE ANTIFORMERYATTACK
            if(string.IsNullOrWhiteSpace(this.sConfiguracion)) this.sConfiguracion = this.Motor.LeerConfiguracion(6054, "N");
            this.lblMensajes.Text = "";

            // Request.Params searches the query string, form, cookies and server variables
            // together, so these values can come from any of them.
            this.sModo = this.Page.Request.Params["Modo"];

            this.sCargo = this.Page.Request.Params["CodCarga"];
            // QUE INDICA QUE LA ENTIDAD EN REFERENCIA PUEDE SER CARGO O EMPRESA O SEA QUE AL BOTON  btnCodigoCargo se la asigna un manejador de busqueda diferente
            this.sEnvio = this.Page.Request.Params["sEnvio"];

            // RegisterStartupScript adds the script block once under the key "Buscar", even if the
            // page is loaded several times.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            //--eo_atbtocrgo_fl.para buscar el codigo del cargo
            this.iVerificaIngreso = 0;
            // Both branches attach a client onclick script to btnCodigoCargo that writes the
            // chosen code into txtCodigoCargo and its description into txtDescripcion. The G
            // lookup passes an empty filter. The P lookup limits the results to CodCargo equal to
            // sCargo.
            if (this.sEnvio.ToString() == "G")
            {
                this.btnCodigoCargo.Attributes.Add("onclick", Web.BuscarEOJs.BuscarCodigoCargoIl("", this.txtCodigoCargo.ClientID, this.txtDescripcion.ClientID));
                this.lblTituloForma.Text = "Asignacion de Atributos a Cargo";
                this.lblCargo.Text = "Cargo";
                // The level list is hidden in G mode. BuscaAtributos uses its Visible flag to
                // decide whether a numeric level is required, so G searches skip that check.
                this.lblNivel.Visible = false;
                this.ddlCargoEmpresaNivel.Visible = false;
                              
            }
            else if (this.sEnvio.ToString() == "P")
            {
                //--eo_atbtoempreocrgo_fl.para buscar el codigo del cargo empresa
                this.btnCodigoCargo.Attributes.Add("onclick", Web.BuscarEOJs.BuscarCodigoCargoEmpresaIl(" CodCargo=" + this.sCargo, this.txtCodigoCargo.ClientID, this.txtDescripcion.ClientID));
                // sCargo comes from the request, so it is HTML-encoded before it is placed in the
                // label text.
                this.lblTituloForma.Text = "Asignacion de Atributos a Cargo Empresa de Cargo: " + HttpUtility.HtmlEncode(this.sCargo);
                this.lblCargo.Text = "Cargo Empresa";
                this.lblNivel.Visible = true;
                this.ddlCargoEmpresaNivel.Visible = true;

            }
           

            // Dropdown items and grid state are restored from view state on postbacks. Rebinding
            // them here only on the first request keeps the user's selections across postbacks.
            if (!Page.IsPostBack)
            {
                // PARA LIMPIAR LA ETIQUETA DE LOS MESAJES
                this.lblMensajes.Text = "";
                AtributoCargoBD oDatosTrasLado = new AtributoCargoBD(Motor);

                this.txtCodigoCargo.Text = this.sCargo;
                // The description is looked up from the request code together with the mode, so
                // the same code can resolve against a position or a company position.
                this.txtDescripcion.Text = oDatosTrasLado.ConsultarCargo(this.sCargo, this.sEnvio);

                // Each lookup object is loaded with CargarDatos and then supplies its own data
                // source and its text and value field names. The dropdown is bound with whatever
                // columns the lookup reports.
                TipoAcLsSel lsTipo = new TipoAcLsSel(this.Motor, true);
                lsTipo.CargarDatos();
                this.ddlTipo.DataSource = lsTipo.DataSource;
                this.ddlTipo.DataTextField = lsTipo.DataTextField;
                this.ddlTipo.DataValueField = lsTipo.DataValueField;
                this.ddlTipo.DataBind();

                GrupoAcLsSel lsGru = new GrupoAcLsSel(this.Motor, true);
                lsGru.CargarDatos();
                this.ddlGrupo.DataSource = lsGru.DataSource;
                this.ddlGrupo.DataTextField = lsGru.DataTextField;
                this.ddlGrupo.DataValueField = lsGru.DataValueField;
                this.ddlGrupo.DataBind();

                // The manual list is bound without the flag passed as true to the other lookups.
                // Later code checks whether this list is empty before reading its selection.
                ManualCargoAcLsSel lsMan = new ManualCargoAcLsSel(this.Motor, false);
                lsMan.CargarDatos();
                this.ddlManualCargo.DataSource = lsMan.DataSource;
                this.ddlManualCargo.DataTextField = lsMan.DataTextField;
                this.ddlManualCargo.DataValueField = lsMan.DataValueField;
                this.ddlManualCargo.DataBind();
                this.CargarCargoEmpresaNivel();

                // The assigned grid reads the selected manual and the selected level, so it is
                // loaded last, once both dropdowns are bound.
                this.CargarAtributosGuardados();
            }

        }

        /// <summary>
        /// InitializeComponent attaches AsignarAtributoUC_Init to Init before base.OnInit raises
        /// that event. Swapping the two lines would leave Motor null for the whole request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Llamada requerida por el diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        // Método necesario para admitir el Diseñador. No se puede modificar
        // el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodigoCargo.TextChanged += new EventHandler(this.txtCodigoCargo_TextChanged);
            this.ddlManualCargo.SelectedIndexChanged += new System.EventHandler(this.ddlManualCargo_SelectedIndexChanged);
            this.dgAtributosAsignados.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgAtributosAsignados_PageIndexChanged);
            this.dgAtributosAsignados.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributosAsignados_ItemDataBound);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.ddlGrupo.SelectedIndexChanged += new EventHandler(this.ddlGrupo_SelectedIndexChanged);
            this.btnBuscarAtributos.Click += new EventHandler(this.btnBuscarAtributos_Click);
            this.dgAtributo.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgAtributo_PageIndexChanged);
            this.dgAtributo.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgAtributo_ItemDataBound);
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            this.ddlCargoEmpresaNivel.SelectedIndexChanged += new System.EventHandler(this.ddlCargoEmpresaNivel_SelectedIndexChanged);
            this.Load += new System.EventHandler(Page_Load);
            this.Init += new System.EventHandler(this.AsignarAtributoUC_Init);
        }



        #endregion



        /// <summary>
        /// Changing the level changes which assignments belong to the company position, so the
        /// assigned grid is reloaded.
        /// </summary>
        private void ddlCargoEmpresaNivel_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CargarAtributosGuardados();
        }
        /// <summary>
        /// CARGAR DDL CARGO EMPRESA NIVEL DE UN CARGO
        /// </summary>
        private void CargarCargoEmpresaNivel()
        {
            // Loads the levels of the company position whose code is in txtCodigoCargo. The filter
            // is built as SQL text, and doubling each quote keeps the code inside the literal; for
            // example, O'X becomes CODCARGOEMPRESA = 'O''X'. An empty code box gives
            // CODCARGOEMPRESA = ''.
            CargoEmpresaNivel lsNivel = new CargoEmpresaNivel(this.Motor, false);
            lsNivel.Condicion = "CODCARGOEMPRESA = '" + this.txtCodigoCargo.Text.Replace("'", "''") + "'";
            lsNivel.CargarDatos();
            this.ddlCargoEmpresaNivel.DataSource = lsNivel.DataSource;
            this.ddlCargoEmpresaNivel.DataTextField = lsNivel.DataTextField;
            this.ddlCargoEmpresaNivel.DataValueField = lsNivel.DataValueField;
            this.ddlCargoEmpresaNivel.DataBind();

        }
        /// <summary>
        /// The candidate grid is not kept with data between requests, so moving to a new page
        /// stores the index and then runs the search again to rebind.
        /// </summary>
        private void dgAtributo_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {

                this.dgAtributo.CurrentPageIndex = e.NewPageIndex;
                this.BuscaAtributos();
            }
        }
        /// <summary>
        /// The same pattern applies to the assigned grid: store the new page index, then query and
        /// bind again.
        /// </summary>
        private void dgAtributosAsignados_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                this.dgAtributosAsignados.CurrentPageIndex = e.NewPageIndex;
                this.CargarAtributosGuardados();
            }

        }
        /// <summary>
        /// Binds the candidate grid and keeps the current page where possible. It binds once at
        /// page 0 so that PageCount reflects the new data, and then goes back to the old index only
        /// if that page still exists. For example, if the user was on index 2 and the new data has
        /// two pages, the grid stays on page 0. The act dropdowns in each row are filled
        /// afterwards.
        /// </summary>
        public void Mostrar_ListView(DataSet Datos)
        {

            int piIndex = 0;
            piIndex = dgAtributo.CurrentPageIndex;
            dgAtributo.CurrentPageIndex = 0;
            dgAtributo.DataSource = Datos;
            dgAtributo.DataBind();
            if (piIndex < dgAtributo.PageCount)
            {
                dgAtributo.CurrentPageIndex = piIndex;
                dgAtributo.DataBind();
            }
            this.CargarListaAtributos();
        }

        /// <summary>
        /// Runs the act lookup again for each row of the current page and binds it to that row's
        /// ddlCodActoAdmin2. A page of 10 rows therefore means 10 lookup loads. The class field
        /// holds the last row's dropdown when the loop ends.
        /// </summary>
        public void CargarListaAtributos()
        {
            for (int i = 0; i < this.dgAtributo.Items.Count; i++)
            {
                ddlCodActoAdmin2 = (DropDownList)dgAtributo.Items[i].FindControl("ddlCodActoAdmin2");

                EvbeLio.EO.BD.ActoAdministrativoLsSel lsActo = new EvbeLio.EO.BD.ActoAdministrativoLsSel(Motor, true);
                lsActo.CargarDatos();
                this.ddlCodActoAdmin2.DataSource = lsActo.DataSource;
                this.ddlCodActoAdmin2.DataTextField = lsActo.DataTextField;
                this.ddlCodActoAdmin2.DataValueField = lsActo.DataValueField;
                this.ddlCodActoAdmin2.DataBind();
            }

        }

        /// <summary>
        /// Queries the assignments for the current code, mode, manual and level, and binds them
        /// with the same page-keeping steps as Mostrar_ListView. The data object is disposed when
        /// the using block ends.
        /// </summary>
        public void CargarAtributosGuardados()
        {
            using (AtributoCargoBD oDatos = new AtributoCargoBD(this.Motor))
            {
                // When no manual exists, "0" is sent as the manual value, so the query still gets
                // a manual argument.
                String sManual = "0";
                int iPage = 0;
                iPage = dgAtributosAsignados.CurrentPageIndex;
                if (this.ddlManualCargo.Items.Count > 0)
                    sManual = this.ddlManualCargo.SelectedItem.Value;

                // The level's SelectedValue is passed in G mode too, where the level list is
                // hidden. It is an empty string if that list has no items.
                oDatos.ConsultarAtributosAsignados(this.txtCodigoCargo.Text, this.sEnvio, sManual, this.ddlCargoEmpresaNivel.SelectedValue);
                dgAtributosAsignados.DataSource = oDatos.Datos;
                dgAtributosAsignados.CurrentPageIndex = 0;
                dgAtributosAsignados.DataBind();

                if (iPage < this.dgAtributosAsignados.PageCount)
                {
                    dgAtributosAsignados.CurrentPageIndex = iPage;
                    dgAtributosAsignados.DataBind();
                }
            }
        }

        /// <summary>
        /// Searches for candidate attributes. Exactly one of the four branches below runs, chosen
        /// by whether the group value and the type value are empty: both empty, only type empty,
        /// only group empty, or neither. A non-empty value is parsed as a decimal. Any exception,
        /// including a parse failure, ends up as the text of lblMensajes.
        /// </summary>
        protected void BuscaAtributos()
        {
            try
            {
                // The level check applies only when the level list is visible, which is P mode. A
                // selected value such as "2" passes; an empty selection stops the search with a
                // message.
                if(this.ddlCargoEmpresaNivel.Visible){
                    decimal iNivel;
                    if(!decimal.TryParse(this.ddlCargoEmpresaNivel.SelectedValue,out iNivel))
                        throw new ApplicationException("Debe seleccionar un Nivel valido");
                }
                // The weight box is cleared on each search, so every add operation needs a new
                // weight typed after the latest search.
                this.txtPeso.Text = "";
                using (AtributoCargoBD oDatos = new AtributoCargoBD(this.Motor))
                {
                    oDatos.Seleccionar(0, " ", " ");
                    if (this.ddlGrupo.SelectedItem.Value == "" && this.ddlTipo.SelectedItem.Value == "")
                    {
                        // DropDownList.SelectedValue is an empty string when the list has no
                        // items. When items exist, the value is replaced with the selected item's
                        // value.
                        String sManual = this.ddlManualCargo.SelectedValue;
                        if (this.ddlManualCargo.Items.Count > 0)
                            sManual = this.ddlManualCargo.SelectedItem.Value;
                        oDatos.ConsultarAtributosTipoTodosGrupoTodos(this.txtCodigoCargo.Text, this.txtAtributo.Text.ToUpper(), this.txtCodigo.Text, this.sEnvio, this.ddlCargoEmpresaNivel.SelectedValue, sManual);
                        Mostrar_ListView(oDatos.dsDatos);
                        this.lblPeso.Visible = true;
                        this.txtPeso.Visible = true;
                        this.btnAdicionar.Visible = true;
                    }
                    if (this.ddlTipo.SelectedItem.Value == "" && this.ddlGrupo.SelectedItem.Value != "")
                    {
                        // For example, a group value of "3" with an empty type runs the query that
                        // covers all types within group 3. The weight entry and the add button are
                        // shown after each of the four queries.
                        oDatos.ConsultarAtributosTipoTodos(this.txtCodigoCargo.Text, decimal.Parse(this.ddlGrupo.SelectedItem.Value), this.txtAtributo.Text.ToUpper(), this.txtCodigo.Text, this.sEnvio, this.ddlCargoEmpresaNivel.SelectedValue, this.ddlManualCargo.SelectedValue);
                        Mostrar_ListView(oDatos.dsDatos);
                        this.lblPeso.Visible = true;
                        this.txtPeso.Visible = true;
                        this.btnAdicionar.Visible = true;
                    }
                    if (this.ddlTipo.SelectedItem.Value != "" && this.ddlGrupo.SelectedItem.Value == "")
                    {
                        oDatos.ConsultarAtributosGrupoTodos(this.txtCodigoCargo.Text, decimal.Parse(this.ddlTipo.SelectedItem.Value), this.txtAtributo.Text.ToUpper(), this.txtCodigo.Text, this.sEnvio, this.ddlCargoEmpresaNivel.SelectedValue, this.ddlManualCargo.SelectedValue);
                        Mostrar_ListView(oDatos.dsDatos);
                        this.lblPeso.Visible = true;
                        this.txtPeso.Visible = true;
                        this.btnAdicionar.Visible = true;
                    }
                    if (this.ddlTipo.SelectedItem.Value != "" && this.ddlGrupo.SelectedItem.Value != "")
                    {
                        oDatos.ConsultarAtributosTipoEspecificoGrupoEspecifico(this.txtCodigoCargo.Text, decimal.Parse(this.ddlTipo.SelectedItem.Value), decimal.Parse(this.ddlGrupo.SelectedItem.Value), this.txtAtributo.Text.ToUpper(), this.txtCodigo.Text, this.sEnvio, this.ddlCargoEmpresaNivel.SelectedValue, this.ddlManualCargo.SelectedValue);
                        Mostrar_ListView(oDatos.dsDatos);
                        this.lblPeso.Visible = true;
                        this.txtPeso.Visible = true;
                        this.btnAdicionar.Visible = true;
                    }
                }
            }
            catch (Exception f)
            {

                // Errors appear only in the message label and are not logged, unlike the add and
                // delete handlers.
                this.lblMensajes.Text = f.Message;

            }
        }


        private void btnBuscarAtributos_Click(object sender, EventArgs e)
        {
            this.BuscaAtributos();
        }

        /// <summary>
        /// Builds the data engine from the session entry "Certificado". If that entry is missing,
        /// the cast yields null and null is passed to the Motor constructor.
        /// </summary>
        private void AsignarAtributoUC_Init(object sender, EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void ddlManualCargo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.CargarAtributosGuardados();
        }

        /// <summary>
        /// Runs when the code box changes on a postback. The code is looked up only when it is
        /// non-empty and Validar.EsNumero accepts it. The description is cleared first and filled
        /// only when the lookup returns text. An empty code shows no message. Both the assigned
        /// grid and the level list are then refreshed for the new code.
        /// </summary>
        private void txtCodigoCargo_TextChanged(object sender, EventArgs e)
        {
            String sDatos = "";
            using (CargoDependenciaBD oCargoBD = new CargoDependenciaBD(this.Motor))
            {
                if (this.txtCodigoCargo.Text != "" && Validar.EsNumero(this.txtCodigoCargo.Text))
                    sDatos = oCargoBD.ValidaCargo(this.txtCodigoCargo.Text);
            }
            String sMensaje;
            this.lblMensajes.Text = "";
            this.txtDescripcion.Text = "";
            sMensaje = "";


            // This sets the first possible message: a non-empty code that is not numeric. If that
            // message is set, the existence check below is skipped, so only one message is ever
            // shown.
            if (this.txtCodigoCargo.Text != "" && !Validar.EsNumero(this.txtCodigoCargo.Text))
                sMensaje = "El Código del Cargo no es válido";
            if (sMensaje == "" && this.txtCodigoCargo.Text != "")
            {
                if (sDatos == "")
                {
                    sMensaje = "El Cargo no existe";
                }
                else
                {
                    this.txtDescripcion.Text = sDatos;
                }
            }

            // The assigned grid is reloaded before the level list is rebound, so the grid query
            // uses the level selection that was in place before the rebind.
            this.CargarAtributosGuardados();
            this.CargarCargoEmpresaNivel();


            this.lblMensajes.Text = sMensaje;
        }
        private void ddlGrupo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlGrupo.SelectedItem.Text == "(todo)")
            {
                TipoAcLsSel lsTipo = new TipoAcLsSel(this.Motor, true);
                lsTipo.CargarDatos();
                this.ddlTipo.DataSource = lsTipo.DataSource;
                this.ddlTipo.DataTextField = lsTipo.DataTextField;
                this.ddlTipo.DataValueField = lsTipo.DataValueField;
                this.ddlTipo.DataBind();

            }
            else
            {
                TipoAcLsSel lsTipo = new TipoAcLsSel(this.Motor, true, this.ddlGrupo.SelectedValue);
                lsTipo.CargarDatos();
                this.ddlTipo.DataSource = lsTipo.DataSource;
                this.ddlTipo.DataTextField = lsTipo.DataTextField;
                this.ddlTipo.DataValueField = lsTipo.DataValueField;
                this.ddlTipo.DataBind();

            }
        }
        /// <summary>
        /// Looks at every row of the assigned grid, not only the row that raised the event, and
        /// sets each row's editors from that row's own checkbox. The cell indexes 1 and 4 to 8 must
        /// match the grid template. Unchecking a row clears its end date and act date and number,
        /// but keeps the selected act and the object text.
        /// </summary>
        protected void chkAtributoAsignado_CheckedChanged(object sender, EventArgs e)
        {
            int iRow = dgAtributosAsignados.SelectedIndex;
            CheckBox chkAtributoAsignado;
            TextBox txtFechaFin;
            DropDownList ddlCodActoAdmin1;
            TextBox txtNumeroActoAdmin1;
            TextBox txtFechaActoAdmin1;
            TextBox txtObjActo1;

            //Primera Pasada a los Check Asignados
            foreach (DataGridItem Row in dgAtributosAsignados.Items)
            {
                chkAtributoAsignado = (CheckBox)Row.Cells[1].FindControl("chkAtributoAsignado");

                txtFechaFin = (TextBox)Row.Cells[4].FindControl("txtFechaFin");
                ddlCodActoAdmin1 = (DropDownList)Row.Cells[5].FindControl("ddlCodActoAdmin1");
                txtNumeroActoAdmin1 = (TextBox)Row.Cells[6].FindControl("txtNumeroActoAdmin1");
                txtFechaActoAdmin1 = (TextBox)Row.Cells[7].FindControl("txtFechaActoAdmin1");
                txtObjActo1 = (TextBox)Row.Cells[8].FindControl("txtObjActo1");

                if (chkAtributoAsignado.Checked)
                {
                    txtFechaFin.Enabled = true;
                    ddlCodActoAdmin1.Enabled = true;
                    txtFechaActoAdmin1.Enabled = true;
                    txtNumeroActoAdmin1.Enabled = true;
                    txtObjActo1.Enabled = true;
                }
                else
                {
                    txtFechaFin.Enabled = false;
                    txtFechaFin.Text = "";
                    txtFechaActoAdmin1.Text = "";
                    txtNumeroActoAdmin1.Text = "";
                    ddlCodActoAdmin1.Enabled = false;
                    txtFechaActoAdmin1.Enabled = false;
                    txtNumeroActoAdmin1.Enabled = false;
                    txtObjActo1.Enabled = false;

                }
            }

        }
        /// <summary>
        /// Looks at every candidate row. A checked "update" box turns on that row's start date and
        /// act fields, and disables and unchecks the plain-assign box. Unchecking turns the fields
        /// off, clears their text and enables the plain-assign box again.
        /// </summary>
        protected void chkActualizar_CheckedChanged(object sender, EventArgs e)
        {
            int iRow = dgAtributo.SelectedIndex;
            Object oFecha = System.DBNull.Value;
            Object oFechaActo = System.DBNull.Value;
            Object oNumeroActo = System.DBNull.Value;
            //Primera Pasada a los Check Aztualizar
            foreach (DataGridItem Row in dgAtributo.Items)
            {
                CheckBox chkActualizar = (CheckBox)Row.Cells[2].FindControl("chkActualizar");
                CheckBox chkAtributo = (CheckBox)Row.Cells[1].FindControl("chkAtributo");
                TextBox txtFechaIni = (TextBox)Row.Cells[3].FindControl("txtFechaIni");

                TextBox txtNumActoAdmin2 = (TextBox)Row.Cells[5].FindControl("txtNumActoAdmin2");
                TextBox txtFechaActoAdmin2 = (TextBox)Row.Cells[6].FindControl("txtFechaActoAdmin2");
                TextBox txtObjActo2 = (TextBox)Row.Cells[7].FindControl("txtObjActo2");
                DropDownList ddlCodActoAdmin2 = (DropDownList)Row.Cells[4].FindControl("ddlCodActoAdmin2");

                if (chkActualizar.Checked)
                {
                    txtFechaIni.Enabled = true;
                    txtFechaActoAdmin2.Enabled = true;
                    txtNumActoAdmin2.Enabled = true;
                    txtObjActo2.Enabled = true;
                    ddlCodActoAdmin2.Enabled = true;

                    chkAtributo.Enabled = false;
                    chkAtributo.Checked = false;
                }
                else
                {
                    txtFechaIni.Enabled = false;
                    txtFechaIni.Text = "";
                    ddlCodActoAdmin2.Enabled = false;

                    txtFechaActoAdmin2.Enabled = false;
                    txtNumActoAdmin2.Enabled = false;
                    txtObjActo2.Enabled = false;
                    chkAtributo.Enabled = true;

                    txtFechaActoAdmin2.Text = "";
                    txtNumActoAdmin2.Text = "";
                    txtObjActo2.Text = "";
                }
            }


        }
        /// <summary>
        /// The reverse rule: a checked plain-assign box disables and unchecks the "update" box.
        /// With chkActualizar_CheckedChanged, at most one of the two boxes stays checked in any
        /// row.
        /// </summary>
        protected void chkAtributo_CheckedChanged(object sender, EventArgs e)
        {
            int iRow = dgAtributo.SelectedIndex;
            Object oFecha = System.DBNull.Value;
            Object oFechaActo = System.DBNull.Value;
            Object oNumeroActo = System.DBNull.Value;
            //Primera Pasada a los Check Aztualizar
            foreach (DataGridItem Row in dgAtributo.Items)
            {
                CheckBox chkActualizar = (CheckBox)Row.Cells[2].FindControl("chkActualizar");
                CheckBox chkAtributo = (CheckBox)Row.Cells[1].FindControl("chkAtributo");
                TextBox txtFechaIni = (TextBox)Row.Cells[3].FindControl("txtFechaIni");
                this.ddlCodActoAdmin2 = (DropDownList)Row.Cells[4].FindControl("ddlCodActoAdmin2");

                if (chkAtributo.Checked)
                {
                    chkActualizar.Enabled = false;
                    chkActualizar.Checked = false;
                }
                else
                {
                    chkActualizar.Enabled = true;
                }
            }
        }
        /// <summary>
        /// Processes every checked row of the assigned grid. When sConfiguracion is "S", the rows
        /// are closed by writing an end date and act data. Otherwise, rows are deleted by key, and
        /// in P mode rows that have related evaluations are skipped. lsERO records whether any row
        /// was skipped. Any error is logged through UtilHG.EventoCatch and shown in the label. Rows
        /// handled before a throw stay handled.
        /// </summary>
        protected void btnEliminar_Click(object sender, EventArgs e)
        {
            bool lsERO = false;
            Decimal iSecuencia = 0;
            try
            {
                if (this.sConfiguracion.Equals("S"))
                {
                    #region Bloque de borrar con la recepcion de los datos adicionales
                    // The optional values start as DBNull so that empty inputs reach the database
                    // as NULL rather than as empty strings.
                    Object iFechaActualizacion = System.DBNull.Value;
                    Object iFechaActoCierre = System.DBNull.Value;
                    Object sNumeroActoCierre = System.DBNull.Value;
                    Object sCodActoAdmin = System.DBNull.Value;
                    Object sObjActo1 = System.DBNull.Value;
                    TextBox txtFechaIni;
                    TextBox txtNumeroActoAdmin1;
                    TextBox txtFechaActoAdmin1;
                   

                    using (AtributoCargoBD oAtributoCargoBD = new AtributoCargoBD(Motor))
                    {
                    if (this.sEnvio.ToString() == "G")
                    {
                        #region Cargo

                        for (int i = 0; i < this.dgAtributosAsignados.Items.Count; i++)
                        {
                            // The local variable named txtFechaIni holds the row's txtFechaFin
                            // box, which is the end date being written.
                            txtFechaIni = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtFechaFin");
                            ddlCodActoAdmin1 = (DropDownList)this.dgAtributosAsignados.Items[i].FindControl("ddlCodActoAdmin1");
                            txtFechaActoAdmin1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtFechaActoAdmin1");
                            txtNumeroActoAdmin1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtNumeroActoAdmin1");
                            txtObjActo1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtObjActo1");

                            if (((CheckBox)dgAtributosAsignados.Items[i].FindControl("chkAtributoAsignado")).Checked)
                            {
                                // Cell 9 holds the assignment sequence. An empty cell is rejected
                                // with a readable message before decimal.Parse would fail on it.
                                if (dgAtributosAsignados.Items[i].Cells[9].Text != null && dgAtributosAsignados.Items[i].Cells[9].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                                    throw new ApplicationException("Secuencia del atributo NO valida");

                                iSecuencia = decimal.Parse(dgAtributosAsignados.Items[i].Cells[9].Text);
                                // The optional values are reset for each checked row so an earlier
                                // row's act data does not carry into this one. The end date needs
                                // no reset because it is either assigned below or the loop throws.
                                iFechaActoCierre = System.DBNull.Value;
                                sNumeroActoCierre = System.DBNull.Value;
                                sObjActo1 = System.DBNull.Value;



                                // The end date is required. The act date and act number below are
                                // optional, but when they are filled in they must pass validation,
                                // or the whole operation stops at this row.
                                if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text))
                                {
                                    iFechaActualizacion = Fecha.ParseFecha(txtFechaIni.Text);
                                }
                                else
                                    throw new ApplicationException("Fecha Final NO valida");

                                if (txtFechaActoAdmin1.Text != "")
                                {
                                    if (Validar.EsFecha(txtFechaActoAdmin1.Text))
                                        iFechaActoCierre = Fecha.ParseFecha(txtFechaActoAdmin1.Text);
                                    else
                                        throw new ApplicationException("Fecha Acto Admistrativo Cierre NO valida");
                                }

                                if (txtNumeroActoAdmin1.Text != "")
                                {
                                    if (Validar.EsNumero(txtNumeroActoAdmin1.Text))
                                        sNumeroActoCierre = txtNumeroActoAdmin1.Text;
                                    else
                                        throw new ApplicationException("Numero Acto Admistrativo Cierre NO valido");
                                }

                                if (txtObjActo1.Text != "")
                                    sObjActo1 = txtObjActo1.Text;


                                Decimal TCodAtributo = decimal.Parse(dgAtributosAsignados.Items[i].Cells[0].Text);
                                sCodActoAdmin = ddlCodActoAdmin1.SelectedItem.Value;
                                // The key is made of the attribute code in cell 0, the code box,
                                // the selected manual and the sequence in cell 9, which is parsed
                                // again here.
                                oAtributoCargoBD.ActualizarDatosCargo(TCodAtributo, this.txtCodigoCargo.Text, this.ddlManualCargo.SelectedItem.Value, iFechaActualizacion, sCodActoAdmin, iFechaActoCierre, sNumeroActoCierre, sObjActo1, decimal.Parse(dgAtributosAsignados.Items[i].Cells[9].Text));

                            }
                            iSecuencia = 0;
                        }
                        // The assigned grid is reloaded to show the closed rows. The candidate
                        // grid is then rebound from the data object's dsDatos, which also refills
                        // each row's act dropdown.
                        this.CargarAtributosGuardados();
                        Mostrar_ListView(oAtributoCargoBD.dsDatos);
                        #endregion

                    }
                    else if (this.sEnvio.ToString() == "P")
                    {
                        #region Empresa
                        // The P branch uses the same per-row steps but has no empty-sequence
                        // check, so an empty cell 9 raises a FormatException from decimal.Parse.
                        // That exception is caught below and its message shown.
                        for (int i = 0; i < this.dgAtributosAsignados.Items.Count; i++)
                        {
                            txtFechaIni = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtFechaFin");
                            ddlCodActoAdmin1 = (DropDownList)this.dgAtributosAsignados.Items[i].FindControl("ddlCodActoAdmin1");
                            txtFechaActoAdmin1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtFechaActoAdmin1");
                            txtNumeroActoAdmin1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtNumeroActoAdmin1");
                            txtObjActo1 = (TextBox)this.dgAtributosAsignados.Items[i].FindControl("txtObjActo1");

                            if (((CheckBox)dgAtributosAsignados.Items[i].FindControl("chkAtributoAsignado")).Checked)
                            {
                                iFechaActoCierre = System.DBNull.Value;
                                sNumeroActoCierre = System.DBNull.Value;
                                sObjActo1 = System.DBNull.Value;
                                if (txtFechaIni.Text != "" && Validar.EsFecha(txtFechaIni.Text))
                                {
                                    iFechaActualizacion = Fecha.ParseFecha(txtFechaIni.Text);
                                }
                                else
                                    throw new ApplicationException("Fecha Final NO valida");

                                if (txtFechaActoAdmin1.Text != "")
                                {
                                    if (Validar.EsFecha(txtFechaActoAdmin1.Text))
                                        iFechaActoCierre = Fecha.ParseFecha(txtFechaActoAdmin1.Text);
                                    else
                                        throw new ApplicationException("Fecha Acto Admistrativo Cierre NO valida");
                                }

                                if (txtNumeroActoAdmin1.Text != "")
                                {
                                    if (Validar.EsNumero(txtNumeroActoAdmin1.Text))
                                        sNumeroActoCierre = txtNumeroActoAdmin1.Text;
                                    else
                                        throw new ApplicationException("Numero Acto Admistrativo Cierre NO valido");
                                }

                                if (txtObjActo1.Text != "")
                                    sObjActo1 = txtObjActo1.Text;

                                Decimal TCodAtributo = decimal.Parse(dgAtributosAsignados.Items[i].Cells[0].Text);
                                sCodActoAdmin = ddlCodActoAdmin1.SelectedItem.Value;
                                // The argument order differs from ActualizarDatosCargo: the
                                // sequence comes third, followed by the manual and then the level,
                                // which is converted from the level list.
                                oAtributoCargoBD.ActualizarDatosCargoEmpresa(
                                    TCodAtributo,
                                    this.txtCodigoCargo.Text,
                                    decimal.Parse(dgAtributosAsignados.Items[i].Cells[9].Text),
                                    this.ddlManualCargo.SelectedItem.Value,
                                    Convert.ToDecimal(ddlCargoEmpresaNivel.SelectedValue), 
                                    iFechaActualizacion, 
                                    sCodActoAdmin, 
                                    iFechaActoCierre, 
                                    sNumeroActoCierre,
                                    sObjActo1);

                            }
                        }
                        this.CargarAtributosGuardados();
                        Mostrar_ListView(oAtributoCargoBD.dsDatos);
                        // After a P-mode operation the weight entry and the add button are hidden
                        // until the next search shows them again.
                        this.lblPeso.Visible = false;
                        this.txtPeso.Visible = false;
                        this.btnAdicionar.Visible = false;

                        #endregion
                    }
                    }
                    #endregion
                }
                else
                {
                    #region Bloque de borrar solo con los datos de la llave
                    using (AtributoCargoBD oAtributoCargoBD = new AtributoCargoBD(Motor))
                    {
                        if (this.sEnvio.ToString() == "G")
                        {
                            #region Cargo
                            for (int iContador = 0; iContador < dgAtributosAsignados.Items.Count; iContador++)
                            {
                                // Only checked rows are deleted. The row's sequence and attribute
                                // code are combined with the code box and manual to form the
                                // delete key.
                                if (((CheckBox)dgAtributosAsignados.Items[iContador].FindControl("chkAtributoAsignado")).Checked)
                                {
                                    if (dgAtributosAsignados.Items[iContador].Cells[9].Text != null && dgAtributosAsignados.Items[iContador].Cells[9].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                                        throw new ApplicationException("Secuencia del atributo NO valida");
                                    iSecuencia = decimal.Parse(dgAtributosAsignados.Items[iContador].Cells[9].Text);
                                    
                                    Decimal iCodAtributo = decimal.Parse(dgAtributosAsignados.Items[iContador].Cells[0].Text);
                                    oAtributoCargoBD.Borrar(iCodAtributo, this.txtCodigoCargo.Text, this.ddlManualCargo.SelectedItem.Value, iSecuencia);
                                }
                                iSecuencia = 0;
                            }
                            this.CargarAtributosGuardados();
                            Mostrar_ListView(oAtributoCargoBD.dsDatos);

                            #endregion
                        }
                        else if (this.sEnvio.ToString() == "P")
                        {
                            #region Empresa
                            for (int iContador = 0; iContador < dgAtributosAsignados.Items.Count; iContador++)
                            {
                                if (((CheckBox)dgAtributosAsignados.Items[iContador].FindControl("chkAtributoAsignado")).Checked)
                                {
                                    if (dgAtributosAsignados.Items[iContador].Cells[9].Text != null && dgAtributosAsignados.Items[iContador].Cells[9].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                                        throw new ApplicationException("Secuencia del atributo NO valida");
                                    iSecuencia = decimal.Parse(dgAtributosAsignados.Items[iContador].Cells[9].Text);
                                    Decimal iCodAtributo = decimal.Parse(dgAtributosAsignados.Items[iContador].Cells[0].Text);
                                    //Validar si se termino publciar o no 
                                    if (oAtributoCargoBD.ExisteEvalucionEmpleadoXAtributo(iCodAtributo, Convert.ToDecimal(this.ddlManualCargo.SelectedItem.Value), Convert.ToDecimal(this.txtCodigoCargo.Text)) == false)
                                        oAtributoCargoBD.BorrarACE(iCodAtributo, this.txtCodigoCargo.Text, this.ddlManualCargo.SelectedItem.Value, Convert.ToDecimal(this.ddlCargoEmpresaNivel.SelectedValue), iSecuencia);
                                    else
                                        lsERO = true;
                                }
                                iSecuencia = 0;
                            }
                            this.CargarAtributosGuardados();
                            Mostrar_ListView(oAtributoCargoBD.dsDatos);
                            this.lblPeso.Visible = false;
                            this.txtPeso.Visible = false;
                            this.btnAdicionar.Visible = false;

                            // The error is raised only after every row has been processed and both
                            // grids refreshed. Rows that were free to delete stay deleted, and the
                            // message reports the skipped ones.
                            if (lsERO)
                                throw new ApplicationException("Existen elementos relacionados.");
                            #endregion
                        }
                    }
                    #endregion
                }
            }
            #region Errores

            catch (Exception f)
            {

                // The exception is passed to UtilHG.EventoCatch before its message is shown in the
                // label.
                UtilHG.EventoCatch(f);
                this.lblMensajes.Text = f.Message;

            }
            #endregion

        }
        /// <summary>
        /// Inserts the checked candidate rows for the current code and manual with the typed
        /// weight. A row with "update" checked carries a start date and act data; a plain-assign
        /// row sends NULLs. P mode also sends the selected level. Each insert gets a new sequence,
        /// and after the loop the search is run again. Any exception goes through
        /// UtilHGPrc.EventoCatch, and the text it returns is shown.
        /// </summary>
        protected void btnAdicionar_Click(object sender, EventArgs e)
        {

            TextBox txtFechaAdmin2;
            TextBox txtNumActoAdmin2;

            Object iFechaInicial = System.DBNull.Value;
            Object iFechaActoAdmin = System.DBNull.Value;
            Object sNumeroActoAdmin = System.DBNull.Value;
            Object sCodActoAdmin = System.DBNull.Value;
            Object sObjeto = System.DBNull.Value;
            String sMensaje = "";

            // The starting value 1 is replaced by a value from Motor.SecuenciaCodigo before each
            // insert.
            Decimal iSecuencia = 1;
            try
            {
                //---VALIDACION CARGO
                this.CargarAtributosGuardados();
                // A manual is needed because each insert and CondicionManualCargo read
                // ddlManualCargo.SelectedItem.
                if (this.ddlManualCargo.Items.Count < 1)
                    throw new ApplicationException("Es Necesario Crear un Manual de Cargo");

                // sMensaje is still empty here, and Page_Load has set iVerificaIngreso to 0, so
                // this block runs once per click. Setting the flag to 1 inside the loop does not
                // stop later rows.
                if (sMensaje == "" && this.iVerificaIngreso == 0)
                {
                    
                    // The weight must be numeric and from 1 to 100 inclusive: "1", "50" and "100"
                    // pass, while "0", "101" and an empty box throw. One weight applies to every
                    // row inserted in this click.
                    if (!(this.txtPeso.Text != "" && Validar.EsNumero(this.txtPeso.Text) && decimal.Parse(this.txtPeso.Text) >= 1 && decimal.Parse(this.txtPeso.Text) <= 100))
                         throw new ApplicationException("El Valor del Peso es entre 1 y 100");

                    using (AtributoCargoBD oAtributoCargoBD = new AtributoCargoBD(Motor))
                    {
                        if (this.sEnvio.ToString() == "G")
                        {
                            #region CARGO

                            for (int iContador = 0; iContador < dgAtributo.Items.Count; iContador++)
                            {
                                // Cell 0 of each candidate row holds the attribute code. It is
                                // parsed for every row, including rows with neither box checked.
                                Decimal iCodAtributo = decimal.Parse(dgAtributo.Items[iContador].Cells[0].Text);

                                if (((CheckBox)dgAtributo.Items[iContador].FindControl("chkActualizar")).Checked)
                                {
                                    #region Con Actualizacion
                                    iFechaActoAdmin = System.DBNull.Value;
                                    // No local txtFechaIni is declared in this method, so this
                                    // assigns the class field. The following checks on
                                    // this.txtFechaIni therefore read the same row's box.
                                    txtFechaIni = (TextBox)dgAtributo.Items[iContador].FindControl("txtFechaIni");
                                    txtFechaAdmin2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtFechaActoAdmin2");
                                    txtNumActoAdmin2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtNumActoAdmin2");
                                    txtObjActo2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtObjActo2");
                                    //validaciones datos del formulario
                                    ddlCodActoAdmin2 = (DropDownList)dgAtributo.Items[iContador].FindControl("ddlCodActoAdmin2");
                                    // A start date that is missing or invalid stops the operation.
                                    // Rows inserted earlier in this click stay inserted.
                                    if (txtFechaIni.Text != "" && Validar.EsFecha(this.txtFechaIni.Text))
                                        iFechaInicial = this.txtFechaIni.Text;
                                    else
                                    {
                                        throw new ApplicationException("Fecha Inicial Actualizacion NO Valida");
                                    }

                                    if (this.txtFechaIni.Text != "" && Validar.EsFecha(this.txtFechaIni.Text))
                                        iFechaInicial = this.txtFechaIni.Text;
                                    else if (!Validar.EsFecha(txtFechaAdmin2.Text))
                                        throw new ApplicationException("Fecha Acto Administrativo Actualizacion NO Valida");
                                    if (txtFechaAdmin2.Text != "" && Validar.EsFecha(txtFechaAdmin2.Text))
                                        iFechaActoAdmin = txtFechaAdmin2.Text;
                                    // A valid act number is stored. Non-empty text that is not
                                    // numeric throws. An empty box throws only if Validar.EsNumero
                                    // rejects empty text.
                                    if (txtNumActoAdmin2.Text != "" && Validar.EsNumero(txtNumActoAdmin2.Text))
                                        sNumeroActoAdmin = txtNumActoAdmin2.Text;
                                    else if (!Validar.EsNumero(txtNumActoAdmin2.Text))
                                    {
                                        throw new ApplicationException("Numero Acto Administrativo Actualizacion NO Valida");
                                    }
                                    // The object text is sent as typed, even when it is empty. The
                                    // dates are sent as the text the user entered, not as parsed
                                    // values.
                                    sObjeto = txtObjActo2.Text;
                                    sCodActoAdmin = ddlCodActoAdmin2.SelectedItem.Value;
                                    this.iVerificaIngreso = 1;
                                    // The sequence is requested just before each insert, for this
                                    // attribute code in the AtributoCargo_TEO table within the
                                    // selected manual, so two rows for the same attribute in one
                                    // click each get their own value.
                                    iSecuencia = Motor.SecuenciaCodigo("AtributoCargo_TEO", "CodAtributo", "Secuencia", iCodAtributo, this.CondicionManualCargo());
                                    oAtributoCargoBD.Insertar(iCodAtributo, this.txtCodigoCargo.Text, this.ddlManualCargo.SelectedItem.Value, iSecuencia, Convert.ToDecimal(this.txtPeso.Text), iFechaInicial, sCodActoAdmin, iFechaActoAdmin, sNumeroActoAdmin, sObjeto);
                                    #endregion

                                }

                                // The checkbox handlers keep this box and the "update" box from
                                // both being checked, so a row normally produces at most one
                                // insert.
                                if (((CheckBox)dgAtributo.Items[iContador].FindControl("chkAtributo")).Checked)
                                {
                                    #region Sin Actualizacion

                                    iSecuencia = Motor.SecuenciaCodigo("AtributoCargo_TEO", "CodAtributo", "Secuencia", iCodAtributo, this.CondicionManualCargo());
                                    this.iVerificaIngreso = 1;
                                    oAtributoCargoBD.Insertar(iCodAtributo, this.txtCodigoCargo.Text, this.ddlManualCargo.SelectedItem.Value, iSecuencia, Convert.ToDecimal(this.txtPeso.Text), System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, System.DBNull.Value);
                                    this.CargarAtributosGuardados();
                                    #endregion
                                }
                                // The assigned grid is reloaded after every candidate row, whether
                                // or not it was inserted, so it shows each new assignment as the
                                // loop goes on.
                                this.CargarAtributosGuardados();
                                this.iVerificaIngreso = 1;
                            }
                            #endregion
                        }
                        else if (this.sEnvio.ToString() == "P")
                        {
                            #region EMPRESA
                            // Unlike G mode, in P mode the start date, act date and act number are
                            // all required for an "update" row, and only the object text may be
                            // empty.
                            for (int iContador = 0; iContador < dgAtributo.Items.Count; iContador++)
                            {
                                Decimal iCodAtributo = decimal.Parse(dgAtributo.Items[iContador].Cells[0].Text);
                                if (((CheckBox)dgAtributo.Items[iContador].FindControl("chkActualizar")).Checked)
                                {
                                    #region Con Actualizacion
                                    sObjeto = System.DBNull.Value;

                                    txtFechaIni = (TextBox)dgAtributo.Items[iContador].FindControl("txtFechaIni");
                                    txtFechaAdmin2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtFechaActoAdmin2");
                                    txtNumActoAdmin2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtNumActoAdmin2");
                                    txtObjActo2 = (TextBox)dgAtributo.Items[iContador].FindControl("txtObjActo2");
                                    ddlCodActoAdmin2 = (DropDownList)dgAtributo.Items[iContador].FindControl("ddlCodActoAdmin2");
                                    //validaciones datos del formulario

                                    if (txtFechaIni.Text != "" && Validar.EsFecha(this.txtFechaIni.Text))
                                        iFechaInicial = this.txtFechaIni.Text;
                                    else
                                    {
                                        throw new ApplicationException("Fecha Inicial NO valida");
                                    }


                                    if (txtFechaAdmin2.Text != "" && Validar.EsFecha(txtFechaAdmin2.Text))
                                        iFechaActoAdmin = txtFechaAdmin2.Text;
                                    else
                                    {
                                        throw new ApplicationException("Fecha Acto Administrativo NO valida");
                                    }
                                    if (txtNumActoAdmin2.Text != "" && Validar.EsNumero(txtNumActoAdmin2.Text))
                                        sNumeroActoAdmin = txtNumActoAdmin2.Text;
                                    else
                                    {
                                        throw new ApplicationException("Numero Acto Administrativo NO valido");
                                    }
                                    if (txtObjActo2.Text != "")
                                    {
                                        sObjeto = txtObjActo2.Text;
                                    }
                                    sCodActoAdmin = ddlCodActoAdmin2.SelectedItem.Value;

                                    // The sequence comes from the AtributoCargoEmpresa_TEO table
                                    // but uses the same manual condition as G mode. The level from
                                    // the level list is converted and sent with each insert.
                                    iSecuencia = Motor.SecuenciaCodigo("AtributoCargoEmpresa_TEO", "CodAtributo", "Secuencia", iCodAtributo, this.CondicionManualCargo());
                                    oAtributoCargoBD.InsertarACE(iCodAtributo, this.txtCodigoCargo.Text, iSecuencia, this.ddlManualCargo.SelectedItem.Value, Convert.ToDecimal(this.txtPeso.Text), Convert.ToDecimal(this.ddlCargoEmpresaNivel.SelectedValue), iFechaInicial, sCodActoAdmin, iFechaActoAdmin, sNumeroActoAdmin, sObjeto);
                                    this.iVerificaIngreso = 1;
                                    // A Mensaje object is stored in the session under "Mensaje"
                                    // after each insert, and the label is cleared.
                                    this.Session["Mensaje"] = new Mensaje("Atributos en Cargos", "I");
                                    this.CargarAtributosGuardados();
                                    this.lblMensajes.Text = "";

                                    #endregion
                                }
                                if (((CheckBox)dgAtributo.Items[iContador].FindControl("chkAtributo")).Checked)
                                {
                                    #region Sin Actualizacion

                                    iSecuencia = Motor.SecuenciaCodigo("AtributoCargoEmpresa_TEO", "CodAtributo", "Secuencia", iCodAtributo, this.CondicionManualCargo());
                                    oAtributoCargoBD.InsertarACE(iCodAtributo, this.txtCodigoCargo.Text, iSecuencia, this.ddlManualCargo.SelectedItem.Value, Convert.ToDecimal(this.txtPeso.Text), Convert.ToDecimal(this.ddlCargoEmpresaNivel.SelectedValue), System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, System.DBNull.Value, System.DBNull.Value);
                                    this.iVerificaIngreso = 1;
                                    this.Session["Mensaje"] = new Mensaje("Atributos en Cargos", "I");
                                    this.CargarAtributosGuardados();
                                    this.lblMensajes.Text = "";
                                    #endregion
                                }
                            }
                            #endregion
                        }
                    }
                    // Running the search again rebinds the candidate grid. This clears every
                    // checkbox and the weight box, so the same rows are not submitted twice.
                    BuscaAtributos();
                }
            }
            catch (ApplicationException f)
            {

                // Both handlers pass the exception, the module code "EO" and the name "CargoFltUC"
                // to UtilHGPrc.EventoCatch and show the text it returns.
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "EO", "CargoFltUC");
            }
            catch (Exception f)
            {

                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, f, "EO", "CargoFltUC");
            }
        }

        /// <summary>
        /// For data rows only, binds the act lookup to the row's ddlCodActoAdmin1 in cell 4, with
        /// one lookup load per row. The column visibility below applies to header, footer and data
        /// rows with at least 9 cells, so the headers stay lined up with the data.
        /// </summary>
        protected void dgAtributosAsignados_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                this.ddlCodActoAdmin1 = (DropDownList)e.Item.Cells[4].FindControl("ddlCodActoAdmin1");
                EvbeLio.EO.BD.ActoAdministrativoLsSel lsActo = new EvbeLio.EO.BD.ActoAdministrativoLsSel(this.Motor, true);
                lsActo.CargarDatos();
                this.ddlCodActoAdmin1.DataSource = lsActo.DataSource;
                this.ddlCodActoAdmin1.DataTextField = lsActo.DataTextField;
                this.ddlCodActoAdmin1.DataValueField = lsActo.DataValueField;
                this.ddlCodActoAdmin1.DataBind();
            }
            if (e.Item.Cells.Count >= 9)
            {
                // With configuration "N", cells 4 to 8 are hidden and the grid width drops to 646.
                // Any other value, "S" included, shows them at a width of 1108.
                if (this.sConfiguracion.Equals("N"))
                {
                    this.dgAtributosAsignados.Width = 646;
                    e.Item.Cells[4].Visible = false;//tipo actualizacion
                    e.Item.Cells[5].Visible = false;//acto actualizacion
                    e.Item.Cells[6].Visible = false;//numero actualizacion
                    e.Item.Cells[7].Visible = false;//fecha actualizacion
                    e.Item.Cells[8].Visible = false;//objeto actualizacion
                }
                else
                {
                    this.dgAtributosAsignados.Width = 1108;
                    e.Item.Cells[4].Visible = true;//tipo actualizacion
                    e.Item.Cells[5].Visible = true;//acto actualizacion
                    e.Item.Cells[6].Visible = true;//numero actualizacion
                    e.Item.Cells[7].Visible = true;//fecha actualizacion
                    e.Item.Cells[8].Visible = true;//objeto actualizacion
                }
            }
        }
        /// <summary>
        /// Uses the same visibility rule for the candidate grid, except that it also hides cell 3,
        /// the start date, when the configuration is "N".
        /// </summary>
        protected void dgAtributo_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.Cells.Count >= 9)
            {

                if (this.sConfiguracion.Equals("N"))
                {
                    this.dgAtributo.Width = 646;
                    e.Item.Cells[3].Visible = false;//fecha de inicio
                    e.Item.Cells[4].Visible = false;//tipo actualizacion
                    e.Item.Cells[5].Visible = false;//acto actualizacion
                    e.Item.Cells[6].Visible = false;//numero actualizacion
                    e.Item.Cells[7].Visible = false;//fecha actualizacion
                    e.Item.Cells[8].Visible = false;//objeto actualizacion
                }
                else
                {
                    this.dgAtributo.Width = 1108;
                    e.Item.Cells[3].Visible = true;//fecha de inicio
                    e.Item.Cells[4].Visible = true;//tipo actualizacion
                    e.Item.Cells[5].Visible = true;//acto actualizacion
                    e.Item.Cells[6].Visible = true;//numero actualizacion
                    e.Item.Cells[7].Visible = true;//fecha actualizacion
                    e.Item.Cells[8].Visible = true;//objeto actualizacion
                }
            }
        }

        /// <summary>
        /// Builds the SQL condition used with SecuenciaCodigo. Converting the value to a decimal
        /// and formatting it with the invariant culture keeps the text numeric and
        /// culture-independent: a selected value of "12" gives "CodManualCargo =12". A non-numeric
        /// value throws a FormatException before any SQL is run.
        /// </summary>
        private string CondicionManualCargo()
        {
            decimal dManual = Convert.ToDecimal(this.ddlManualCargo.SelectedItem.Value);
            return "CodManualCargo =" + dManual.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Passes fixed flags to the inherited ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            this.ConfigurarBotones(false, true, true, false);
        }

        /// <summary>
        /// Deletion in this control is done through btnEliminar_Click. This override of the
        /// inherited Eliminar has an empty body.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
