/*
 * Builds a set of selected codes for a collective-vacation process: the user picks a category in a
 * dropdown, then either types codes one at a time or ticks entries in a loaded catalog. Page_Load
 * checks the anti-forgery token on postbacks and reads the vacation code and case from the
 * request. It then wires the search button for the manual-entry categories and fills the dropdown
 * on the first request. The selection-change handler decides whether the checkbox list is loaded
 * from a catalog, cleared for typed codes, or replaced by an employee count. The code-change
 * handler looks up each typed code and appends it as a checked item, and Lista joins the checked
 * values for the caller. All database objects share the Motor built during Init from the session
 * certificate, so Init must run before any other handler.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.CL.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Web
{
    public class VacacionesColectivasSeleccionUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.DropDownList ddlOpcion;
        protected System.Web.UI.WebControls.TextBox txtCodigo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.TextBox txtDescripcion;
        protected System.Web.UI.WebControls.CheckBoxList clbDatos;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Label lblNombre;
        protected System.Web.UI.WebControls.CheckBox chkSeleccionaTodo;

        /// <summary>
        /// Count text returned by ContarEmpleado, kept public so the hosting page can read it after
        /// a group category is chosen.
        /// </summary>
        public string Conteo = string.Empty;
        /// <summary>
        /// Re-read on every request; if the parameter is absent, the ToString call throws, and if
        /// it is not numeric, Decimal.Parse throws.
        /// </summary>
        private decimal dCodVacacionesColectivas;
        /// <summary>
        /// Case taken from the query or form; the exact value "simulada" adds the employee-list
        /// category, and ContarEmpleado passes it through to the count.
        /// </summary>
        private string scaso;
        private Motor Motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Every postback is checked for the anti-forgery token.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The message is set, but rethrowing stops the rest of the load, so a request that
                // fails the token check never reaches the lookup or binding code.
                throw;
            }
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            lblMensajes.Text = String.Empty;
            // Must be read before any event handler runs, because the group categories pass this
            // value to ContarEmpleado.
            dCodVacacionesColectivas = Decimal.Parse(Page.Request.Params["CodVacacionesColectivas"].ToString());
            scaso = Page.Request.Params["Caso"]?.ToString();
            // Only the three categories that take typed codes get a client-side search handler on
            // the button; catalog and group categories leave the button disabled through the
            // selection-change handler.
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarEmpleadoConPostBackIl("", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
                case "CentroCosto":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCentroCostoConPostBackIl("", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
                case "Cargo":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCargoPostBackIl("", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
            }
            // The dropdown is filled only once; on postbacks its items come back from view state,
            // and filling it again would duplicate them. It depends on scaso having been read
            // above.
            if (!Page.IsPostBack)
            {
                LlenarDropdowlist();
            }
        }
        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent attaches the Init handler before base.OnInit raises Init, so
            // Motor is created in this same Init pass; swapping these two calls would leave Motor
            // null.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            ddlOpcion.SelectedIndexChanged += new System.EventHandler(ddlOpcion_SelectedIndexChanged);
            txtCodigo.TextChanged += new System.EventHandler(txtCodigo_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesColectivasSeleccionUC_Init);

        }

        private void VacacionesColectivasSeleccionUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"]));
        }


        private void ddlOpcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            // Each case falls into one of three patterns: manual entry clears the list and enables
            // search; a catalog category binds all rows and shows select-all; a group category
            // shows a count instead of a list.
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null; clbDatos.Items.Clear();
                    lblNombre.Visible = false;
                    break;
                case "Esquema":
                    txtCodigo.Text = string.Empty;
                    EvbeLio.CL.BD.EsquemaLsSel vEsquemaLsSel = new EvbeLio.CL.BD.EsquemaLsSel(Motor, false);
                    // The IN list is taken verbatim from a Motor configuration value read with key
                    // 141 and default "1", so only those scheme codes are offered.
                    vEsquemaLsSel.Condicion = ("CodEsquema IN (" + Motor.LeerConfiguracion(141, "1").ToString() + ")");
                    vEsquemaLsSel.CargarDatos();

                    clbDatos.DataSource = vEsquemaLsSel.DataSource;
                    clbDatos.DataTextField = vEsquemaLsSel.DataTextField;
                    clbDatos.DataValueField = vEsquemaLsSel.DataValueField;
                    clbDatos.DataBind();
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    lblNombre.Visible = false;
                    break;
                case "CentroCosto":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null; clbDatos.Items.Clear();
                    lblNombre.Visible = false;
                    break;
                case "Sucursal":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    EvbeLio.CL.BD.SucursalLsSel vSucursalLsSel = new EvbeLio.CL.BD.SucursalLsSel(Motor, false);
                    vSucursalLsSel.CargarDatos();
                    clbDatos.DataSource = vSucursalLsSel.DataSource;
                    clbDatos.DataTextField = vSucursalLsSel.DataTextField;
                    clbDatos.DataValueField = vSucursalLsSel.DataValueField;
                    clbDatos.DataBind();
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    lblNombre.Visible = false;
                    break;
                case "Cargo":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null; clbDatos.Items.Clear();
                    lblNombre.Visible = false;
                    break;
                case "CentroCostoP":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    btnBuscar.Enabled = false;
                    clbDatos.DataSource = null; clbDatos.Items.Clear();
                    // No list is built for groups; the label shows how many employees the group
                    // selection covers for the current vacation code.
                    ContarEmpleado("CentroCostoP", dCodVacacionesColectivas);
                    lblNombre.Visible = true;
                    break;
                case "Dependencia":
                    chkSeleccionaTodo.Visible = false;
                    txtCodigo.Text = string.Empty;
                    btnBuscar.Enabled = false;
                    clbDatos.DataSource = null; clbDatos.Items.Clear();
                    ContarEmpleado("Dependencia", dCodVacacionesColectivas);
                    lblNombre.Visible = true;
                    break;
                case "Lista":
                    txtCodigo.Text = string.Empty;
                    EVROLIN.HG.BD.LsSel vDepLsSel = new EVROLIN.HG.BD.ListaLiqLsSel(Motor, false);
                    vDepLsSel.CargarDatos();
                    clbDatos.DataSource = vDepLsSel.DataSource;
                    clbDatos.DataTextField = vDepLsSel.DataTextField;
                    clbDatos.DataValueField = vDepLsSel.DataValueField;
                    clbDatos.DataBind();
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    lblNombre.Visible = false;
                    break;
            }
            // Typing a code is allowed exactly when search is, so catalog and group categories
            // lock the code box.
            txtCodigo.Enabled = btnBuscar.Enabled;
        }
        private void txtCodigo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = String.Empty;
                // Cleared first, so only a successful lookup of this code fills the description.
                txtDescripcion.Text = String.Empty;
                string scodOpcion = string.Empty;
                if (!string.IsNullOrWhiteSpace(txtCodigo.Text))
                {
                    using (ClasesGeneralesBD clases = new ClasesGeneralesBD(Motor))
                    {
                        using (VacacionesColectivasBD VacaColectivasBD = new VacacionesColectivasBD(Motor))
                        {
                            // For employees, the description is filled only when the code is
                            // numeric and the employee is active; otherwise it stays empty and the
                            // else branch below explains why.
                            if (ddlOpcion.SelectedValue == "Empleado")
                            {
                                scodOpcion = "Empleado";
                                if (Validar.EsNumero(txtCodigo.Text))
                                {
                                    if (VacaColectivasBD.validarEmpleadoActivo(Decimal.Parse(txtCodigo.Text)))
                                        txtDescripcion.Text = clases.ValidaEmpleado(Decimal.Parse(txtCodigo.Text));
                                }
                            }
                            if (ddlOpcion.SelectedValue == "CentroCosto")
                            {
                                scodOpcion = "CentroCosto";
                                if (txtCodigo.Text != "")
                                    txtDescripcion.Text = clases.ValidaCentroCosto(txtCodigo.Text);
                                // Cost centers and positions report a missing code here, so the
                                // else branch is reached only for the employee category.
                                if (txtDescripcion.Text == "")
                                    throw new ApplicationException("El " + scodOpcion + " no existe.");
                            }

                            if (ddlOpcion.SelectedValue == "Cargo")
                            {
                                scodOpcion = "Cargo";
                                if (txtCodigo.Text != "")
                                    txtDescripcion.Text = clases.ValidaCargo(txtCodigo.Text);
                                if (txtDescripcion.Text == "")
                                    throw new ApplicationException("El " + scodOpcion + " no existe.");
                            }
                        }
                    }
                    if (txtDescripcion.Text != "")
                    {
                        ListItem item = new ListItem(txtCodigo.Text + " " + txtDescripcion.Text, txtCodigo.Text);
                        // ListItem equality compares both text and value, so the same code with
                        // the same description is not added twice; on a duplicate, the typed code
                        // stays in the box.
                        if (clbDatos.Items.Contains(item))
                            return;
                        // Appended items start checked, so Lista includes them without another
                        // click.
                        item.Selected = true;

                        clbDatos.Items.Add(item);
                        txtCodigo.Text = String.Empty;
                        txtDescripcion.Text = String.Empty;
                    }
                    else
                    {
                        using (VacacionesColectivasBD VacaColectivasBD = new VacacionesColectivasBD(Motor))
                        {
                            // A non-numeric code makes Decimal.Parse throw a FormatException,
                            // which the general catch turns into a message. Example: code 500
                            // exists but is inactive, giving the inactive message.
                            if (VacaColectivasBD.ValidarEmpleadoExiste(Decimal.Parse(txtCodigo.Text)))
                            {
                                if (!VacaColectivasBD.validarEmpleadoActivo(Decimal.Parse(txtCodigo.Text)))
                                    throw new ApplicationException("El " + scodOpcion + " se encuentra inactivo.");

                                // Reached when the employee is active but ValidaEmpleado returned
                                // no description, which is reported as a missing link for that
                                // employee.
                                if (VacaColectivasBD.validarEmpleadoActivo(Decimal.Parse(txtCodigo.Text)))
                                    throw new ApplicationException(" No existe vinculación para este " + scodOpcion);

                            }
                            else
                                throw new ApplicationException("El  " + scodOpcion + " no existe");
                        }
                    }
                }
                else
                {
                    txtCodigo.Text = string.Empty;
                }
            }
            catch (ApplicationException Ex)
            {
                // Both catch blocks route through the same logger with the same source names, so
                // validation errors and unexpected failures appear the same way in lblMensajes.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "CL", "VacacionesColectivasDetFltUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, Ex, "CL", "VacacionesColectivasDetFltUC");
            }
        }

        public string Opcion
        {
            get
            {
                return ddlOpcion.SelectedValue;
            }
        }
        /// <summary>
        /// Joins the checked values with commas, quoting text codes and doubling embedded single
        /// quotes. Example: employees 101 and 205 give "101,205", while cost centers A1 and O'B
        /// give "'A1','O''B'". With nothing checked, it returns an empty string.
        /// </summary>
        public string Lista
        {
            get
            {
                bool Verificardatos = false;
                if (ddlOpcion.SelectedValue == "CentroCosto" || ddlOpcion.SelectedValue == "Cargo")
                    Verificardatos = true;

                string strTablaDatos = "";
                foreach (ListItem item in clbDatos.Items)
                {
                    if (item.Selected)
                    {
                        if (!Verificardatos)
                            strTablaDatos = strTablaDatos + item.Value + ",";
                        else
                            strTablaDatos = strTablaDatos + "'" + item.Value.Replace("'", "''") + "',";
                    }
                }
                // Drops the trailing comma left by the loop; the length check keeps Substring from
                // being called on an empty string.
                if (strTablaDatos.Length > 0)
                    strTablaDatos = strTablaDatos.Substring(0, strTablaDatos.Length - 1);
                return strTablaDatos;
            }
        }



        /// <summary>
        /// Applies the same checked state to every item, both those loaded from a catalog and those
        /// added by typing.
        /// </summary>
        public void MarcarDesmarcarCampos(bool Valor)
        {
            foreach (ListItem item in clbDatos.Items)
                item.Selected = Valor;
        }
        protected void chkSeleccionaTodo_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                MarcarDesmarcarCampos(chkSeleccionaTodo.Checked);
            }
            catch (Exception Ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        public void Limpiar()
        {
            txtCodigo.Text = "";
            txtCodigo.Enabled = true;
            txtDescripcion.Text = "";
            // Setting SelectedValue in code does not raise SelectedIndexChanged, so the dependent
            // controls are reset by hand in the lines that follow.
            ddlOpcion.SelectedValue = "Empleado";
            clbDatos.DataSource = null;clbDatos.Items.Clear();

            chkSeleccionaTodo.Visible = false;
        }
        /// <summary>
        /// Uses the scaso field, not a parameter, so it gives the intended result only after
        /// Page_Load has read the request.
        /// </summary>
        public void ContarEmpleado(string Opcion, decimal dCodVacacionesColectivas)
        {
            using (EvbeLio.CL.Proceso.VacacionesColectivasPrc VacacionesCol = new VacacionesColectivasPrc(Motor))
            {
                Conteo = VacacionesCol.ContarEmpleadosFiltrados(Opcion, dCodVacacionesColectivas, scaso);
                lblNombre.Text = "El total de registro agregados es de " + Conteo + " ";
            }
        }

        public void LlenarDropdowlist()
        {
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Empleado", "Empleado"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Esquema", "Esquema"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("CentroCosto", "CentroCosto"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Sucursal", "Sucursal"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Cargo", "Cargo"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Grupo Centro Costo", "CentroCostoP"));
            ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Grupo Dependencia", "Dependencia"));
            // The comparison is case-sensitive, and a missing Caso parameter leaves scaso null, so
            // the list option is hidden.
            if (scaso == "simulada")
                ddlOpcion.Items.Add(new System.Web.UI.WebControls.ListItem("Lista Empleado", "Lista"));
        }
    }
}
