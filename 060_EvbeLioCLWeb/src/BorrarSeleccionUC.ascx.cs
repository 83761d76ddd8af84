/*
 * A user control for building a list of codes to delete, grouped by a category picked in
 * ddlOpcion, and returning the ticked codes as one comma-separated string. OnInit wires the
 * handlers, and the Init handler then builds Motor from the session certificate, which every
 * lookup and list loader needs. On each load the control checks the antiforgery token on postbacks
 * and attaches the search-button script for the current category; it fills the category list only
 * on the first request. Picking a category either binds a full checkable list (Esquema, Sucursal)
 * or clears the list for manual entry. In manual entry, each code typed in is looked up and added
 * as a ticked item.
 */
using System;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Web
{
    public class BorrarSeleccionUC : EVROLIN.HG.Web.IUserControl
    {
        protected DropDownList ddlOpcion;
        protected TextBox txtCodigo;
        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected HiddenField hdTipo;
        protected CheckBoxList clbDatos;

        /// <summary>
        /// Null until BorrarSeleccionUC_Init runs, so it must not be used before the Init stage.
        /// </summary>
        private Motor Motor; //Clases que realizan transacciones contra la BD
        /// <summary>
        /// Load de la pagina actual
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Valida la validacion antiforgery para evitar CSRF. Se realiza en try catch para manejar la excepcion en caso que se presente
            try
            {
                // Validation runs on every postback. A failed check is rethrown, so the request
                // fails instead of going on.
                if (IsPostBack)
                {
                    // Runs only on postbacks, because the first GET has no form token to check.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // Rethrown as is, so a failed token check ends the request before the script
                // wiring and lookups below run.
                throw;
            }

            //Registra la función javascript para poder hacer el POSTBack de la página filtro
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            //Dependiendo de la opcion de busqueda registra el llamado a la funcion javascript de buscar
            switch (ddlOpcion.SelectedValue)
            {
                // The onclick script is attached again on every load for the category currently
                // selected. Esquema, Sucursal and "0" get none, because their items come from a
                // bound list and not from a search.
                case "Empleado":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarEmpleadoConPostBackIl(string.Empty, this.txtCodigo.ClientID, this.txtDescripcion.ClientID));
                    break;
                case "CentroCosto":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCentroCostoConPostBackIl(string.Empty, this.txtCodigo.ClientID, this.txtDescripcion.ClientID));
                    break;
                case "Detalle":
                    // The search for Detalle is scoped by Session["BorrarCodNomina"], which falls
                    // back to "0" when missing, and it passes "P" and Motor the same way the
                    // txtCodigo_TextChanged lookup does.
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarProcesoLiquidacionDetConPostBackIl(Session["BorrarCodNomina"] == null ? "0" : Session["BorrarCodNomina"].ToString(), this.txtCodigo.ClientID, this.txtDescripcion.ClientID, "P", Motor));
                    break;
                case "Cargo":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCargoPostBackIl(string.Empty, this.txtCodigo.ClientID, this.txtDescripcion.ClientID));
                    break;
            }

            if (!IsPostBack)
            {
                // On postbacks the items are not added again, so the dropdown keeps what it had
                // and holds no duplicate entries.
                CargarSeleccion();
            }
        }

        protected override void OnInit(System.EventArgs e)
        {
            // Handlers are subscribed before base.OnInit raises the Init event, so
            // BorrarSeleccionUC_Init still runs and Motor gets created.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
			//Eventos a los que reacciona la página actual
			this.ddlOpcion.SelectedIndexChanged += new System.EventHandler(this.ddlOpcion_SelectedIndexChanged);
			this.txtCodigo.TextChanged += new System.EventHandler(this.txtCodigo_TextChanged);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.BorrarSeleccionUC_Init);
		}

        /// <summary>
        /// Evento Init de la página actual
        /// </summary>
        private void BorrarSeleccionUC_Init(object sender, System.EventArgs e)
        {
            //Se inician las variables requeridas para esta página
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        /// <summary>
        /// Carga la lista de posibilidades a seleccionar
        /// </summary>
        private void CargarSeleccion()
        {
            ddlOpcion.Items.Add(new ListItem("(seleccionar)", "0"));
            // Requires Session["EtiquetaEmpleado"] to be set; calling ToString on a missing entry
            // throws.
            ddlOpcion.Items.Add(new ListItem(Session["EtiquetaEmpleado"].ToString(), "Empleado"));
            ddlOpcion.Items.Add(new ListItem("Esquema", "Esquema"));
            ddlOpcion.Items.Add(new ListItem("Detalle", "Detalle"));
            ddlOpcion.Items.Add(new ListItem("CentroCosto", "CentroCosto"));
            ddlOpcion.Items.Add(new ListItem("Sucursal", "Sucursal"));
            ddlOpcion.Items.Add(new ListItem("Cargo", "Cargo"));
        }

        /// <summary>
        /// Evento que permite habilitar o deshabilitar el botón de buscar.
        /// Además carga el clbDatos con la lista correspondiente de acuerdo a la opción seleccionada en el dropdownlist
        /// </summary>
        private void ddlOpcion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Resets the state first, so a Detalle lock set by txtCodigo_TextChanged (button
            // disabled, code read-only) is lifted when the category changes.
            btnBuscar.Enabled = true;
            txtCodigo.ReadOnly = false;
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    // Only the Empleado case clears hdTipo; the other cases leave it as it was.
                    hdTipo.Value = "";
                    break;
                case "Esquema":
                    // For Esquema and Sucursal the full list is bound and the search is disabled,
                    // so the user only ticks items.
                    EsquemaLsSel oEsquemaLsSel = new EsquemaLsSel(Motor, false);
                    oEsquemaLsSel.CargarDatos();
                    this.clbDatos.DataSource = oEsquemaLsSel.DataSource;
                    this.clbDatos.DataTextField = oEsquemaLsSel.DataTextField;
                    this.clbDatos.DataValueField = oEsquemaLsSel.DataValueField;
                    this.clbDatos.DataBind();
                    btnBuscar.Enabled = false;
                    break;
                case "Detalle":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    break;
                case "CentroCosto":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    break;
                case "Sucursal":
                    SucursalLsSel oSucursalLsSel = new SucursalLsSel(Motor, false);
                    oSucursalLsSel.CargarDatos();
                    this.clbDatos.DataSource = oSucursalLsSel.DataSource;
                    this.clbDatos.DataTextField = oSucursalLsSel.DataTextField;
                    this.clbDatos.DataValueField = oSucursalLsSel.DataValueField;
                    this.clbDatos.DataBind();
                    btnBuscar.Enabled = false;
                    break;
                case "Cargo":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    break;
                // Covers "(seleccionar)": the list is cleared, but the button stays enabled from
                // the reset above.
                default:
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    break;
            }
            // The code box always follows the button, so typing is possible only where a search is
            // possible.
            txtCodigo.Enabled = btnBuscar.Enabled;
        }

        private void txtCodigo_TextChanged(object sender, System.EventArgs e)
        {
            // Cleared first, so a failed lookup, or a category without a lookup, leaves it empty
            // and nothing gets added below.
            txtDescripcion.Text = "";
            using (ClasesGeneralesBD clsBD = new ClasesGeneralesBD(Motor))
            {
                #region Modulo RRHH
                // Empleado codes must be numeric before decimal.Parse is called; the other
                // categories only need a non-empty code.
                if (ddlOpcion.SelectedValue == "Empleado")
                    if (Validar.EsNumero(txtCodigo.Text))
                        txtDescripcion.Text = clsBD.ValidaEmpleado(decimal.Parse(txtCodigo.Text));
                if (ddlOpcion.SelectedValue == "Detalle")
                    if (txtCodigo.Text != "")
                        txtDescripcion.Text = clsBD.ValidaProceso(txtCodigo.Text, Session["BorrarCodNomina"] == null ? "0" : Session["BorrarCodNomina"].ToString(), "P");
                if (ddlOpcion.SelectedValue == "CentroCosto")
                    if (txtCodigo.Text != "")
                        txtDescripcion.Text = clsBD.ValidaCentroCosto(txtCodigo.Text);
                if (ddlOpcion.SelectedValue == "Cargo")
                    if (txtCodigo.Text != "")
                        txtDescripcion.Text = clsBD.ValidaCargo(txtCodigo.Text);
                #endregion
            }

            if (txtDescripcion.Text != "")
            {
                // The description is appended to the code for the visible text, and the value
                // keeps the bare code; for example, code "12" with description "X" gives text "12
                // X" and value "12". Nothing checks for an existing item, so the same code entered
                // twice is added twice.
                ListItem oListItem = new ListItem(txtCodigo.Text + " " + txtDescripcion.Text, txtCodigo.Text);
                oListItem.Selected = true;
                this.clbDatos.Items.Add(oListItem);
                txtCodigo.Text = "";

                // After one item is added, Detalle locks further entry, so that category ends up
                // with a single item.
                if (ddlOpcion.SelectedValue == "Detalle")
                {
                    btnBuscar.Enabled = false;
                    this.txtCodigo.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Retorna la opcion seleccionada
        /// </summary>
        public string Opcion
        {
            get { return ddlOpcion.SelectedValue; }
        }

        /// <summary>
        /// Retorna la lista seleccionada delimitada por ,
        /// </summary>
        public string Lista
        {
            get
            {
                // CentroCosto and Cargo values are quoted: ticked items 10 and 20 give
                // "'10','20'", and give "10,20" in other categories.
                bool Comilla = false;
                if (ddlOpcion.SelectedValue == "CentroCosto" || ddlOpcion.SelectedValue == "Cargo")
                    Comilla = true;

                string Lista = string.Empty;
                foreach (ListItem i in clbDatos.Items)
                {
                    if (i.Selected)
                    {
                        if (!Comilla)
                            Lista += i.Value + ",";
                        else
                            Lista += "'" + i.Value + "',";
                    }
                }
                // Drops the trailing comma; with nothing ticked the result is an empty string.
                if (Lista.Length > 0)
                    Lista = Lista.Substring(0, Lista.Length - 1);
                return Lista;
            }
        }

        /// <summary>
        /// Permite seleccionar todos o deseleccionar todos
        /// </summary>
        /// <param name="Valor">Valor booleano True selecciona</param>
        public void Seleccionar(bool Valor)
        {
            // Affects every item, including items the user added by hand.
            foreach (ListItem o in clbDatos.Items)
                o.Selected = Valor;
        }

        #region IUserControl Miembros
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true, true);
            base.NoImplementaNavegacion();
        }
        #endregion
    }
}
