/*
 * Picks the target set for the retirement insert: an option type and a checked list of codes whose
 * checked values the parent reads through Opcion and Lista. Esquema, Sucursal and Lista load the
 * whole list from a query. Empleado, CentroCosto and Cargo start empty and grow one code at a time
 * as txtCodigo_TextChanged validates each typed or looked-up code and adds it already checked. The
 * data source set by an option change is bound in PreRender, after event handlers, and every
 * postback first passes an anti-forgery check. Limpiar returns the control to Empleado mode with
 * an empty list after the parent inserts.
 */
using System;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;


namespace EvbeLio.CL.Web
{
    public class RetiroVinculacionSimulacionSeleccionUC : System.Web.UI.UserControl
    {
        protected DropDownList ddlOpcion;
        protected TextBox txtCodigo;
        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected CheckBoxList clbDatos;
        protected Label lblMensajes;
        protected Label lblNombre;
        protected CheckBox chkSeleccionaTodo;

        int iContador1 = 0;
        int iContador2;
        /// <summary>
        /// Holds the count string from the last ContarEmpleado call and stays empty until that
        /// method runs.
        /// </summary>
        public string Conteo = string.Empty;
        /// <summary>
        /// Instancia que contiene la referencia a la base de datos.
        /// </summary>
        private Motor Motor;
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Checks the anti-forgery cookie and form token on every postback; a mismatch
                    // throws HttpAntiForgeryException.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrown after setting the label, so the rest of Page_Load does not run and the
                // exception leaves the control.
                throw;
            }
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            lblMensajes.Text = string.Empty; 
            
            // Runs on every load with the posted option; only the three lookup options get a
            // client-side onclick, with CentroCosto and Cargo lookups limited by the filter
            // "Activo='S'".
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarEmpleadoConPostBackIl("", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
                case "CentroCosto":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCentroCostoConPostBackIl("Activo='S'", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
                case "Cargo":
                    btnBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarCargoPostBackIl("Activo='S'", txtCodigo.ClientID, txtDescripcion.ClientID));
                    chkSeleccionaTodo.Visible = false;
                    lblNombre.Visible = false;
                    break;
            }

            // Options are added only on first load; view state keeps them, and adding them again
            // on each postback would duplicate every entry.
            if (!this.Page.IsPostBack)
            {
                LlenarDropdowlist();
            }
        }
        #region "Eventos Implícitos"

        /// <summary>
        /// Same ordering as the parent control: handlers, including Init and PreRender, are
        /// attached before base.OnInit raises Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        #endregion

        #region "Funcion Init"

        /// <summary>
        /// Metodo para inicializar los componentes.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlOpcion.SelectedIndexChanged += new System.EventHandler(this.ddlOpcion_SelectedIndexChanged);
            this.txtCodigo.TextChanged += new System.EventHandler(this.txtCodigo_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.RetiroVinculacionSimulacionSeleccionUC_Init);
            this.PreRender += new System.EventHandler(this.RetiroVinculacionSimulacionSeleccionUC_PreRender);
        }

        /// <summary>
        /// Encargado de Cargar Componentes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RetiroVinculacionSimulacionSeleccionUC_Init(object sender, EventArgs e)
        {
            // Built per request from the session certificate and used by every query in this
            // control.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
        }
        #endregion

        /// <summary>
        /// Referente al cambio de la opción seleccionada en ddlOpcion.
        /// </summary>
        private void ddlOpcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            LsSel consulta;
            // Lookup options (Empleado, CentroCosto, Cargo) enable typing and empty the list; list
            // options (Esquema, Sucursal, Lista) load all rows from a query and turn on
            // select-all. In both cases the data source is only set here and is bound in
            // PreRender.
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    btnBuscar.Enabled = true;

                    // Setting DataSource to null and clearing Items together drops codes added
                    // earlier, so the PreRender bind has nothing to reload.
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    chkSeleccionaTodo.Visible = false;
                    chkSeleccionaTodo.Checked = false;
                    break;
                case "Esquema":
                    consulta = new EsquemaLsSel(Motor, false);
                    consulta.CargarDatos();
                    clbDatos.DataSource = consulta.DataSource;
                    clbDatos.DataTextField = consulta.DataTextField;
                    clbDatos.DataValueField = consulta.DataValueField;
                    clbDatos.Visible = true;
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    break;
                case "CentroCosto":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    chkSeleccionaTodo.Visible = false;
                    chkSeleccionaTodo.Checked = false;
                    break;
                case "Sucursal":
                    consulta = new SucursalLsSel(Motor, false);
                    consulta.CargarDatos();
                    clbDatos.DataSource = consulta.DataSource;
                    clbDatos.DataTextField = consulta.DataTextField;
                    clbDatos.DataValueField = consulta.DataValueField;
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    break;
                case "Cargo":
                    btnBuscar.Enabled = true;
                    clbDatos.DataSource = null;
                    clbDatos.Items.Clear();
                    chkSeleccionaTodo.Visible = false;
                    chkSeleccionaTodo.Checked = false;
                    break;
                case "Lista":
                    consulta = new ListaLiqLsSel(Motor, false);
                    consulta.CargarDatos();
                    clbDatos.DataSource = consulta.DataSource;
                    clbDatos.DataTextField = consulta.DataTextField;
                    clbDatos.DataValueField = consulta.DataValueField;
                    btnBuscar.Enabled = false;
                    chkSeleccionaTodo.Visible = true;
                    chkSeleccionaTodo.Checked = false;
                    break;
            }
            // The code box is enabled exactly when the lookup button is, that is only for the
            // three lookup options.
            txtCodigo.Enabled = btnBuscar.Enabled;
        }

        /// <summary>
        /// Referente al evento Textchanged del txtCodigo.
        /// </summary>
        private void txtCodigo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = string.Empty;
                // Cleared first, so only a successful lookup of this code fills the description.
                txtDescripcion.Text = string.Empty;
                string sDescripcion = string.Empty;

                // A blank or whitespace-only code clears the box and adds nothing.
                if (txtCodigo.Text.Trim() != string.Empty)
                {
                    using (ClasesGeneralesBD clgen = new ClasesGeneralesBD(Motor))
                    using (VacacionesColectivasBD bdVCD = new VacacionesColectivasBD(Motor))
                    {
                        // An employee code is described only when it is numeric and the employee
                        // is active; otherwise the description stays empty and the else branch
                        // below explains why.
                        if (ddlOpcion.SelectedValue == "Empleado")
                        {
                            sDescripcion = "Empleado";
                            if (Validar.EsNumero(txtCodigo.Text))
                            {
                                if (bdVCD.validarEmpleadoActivo(decimal.Parse(txtCodigo.Text)))
                                    txtDescripcion.Text = clgen.ValidaEmpleado(decimal.Parse(txtCodigo.Text));
                            }
                        }
                        if (ddlOpcion.SelectedValue == "CentroCosto")
                            if (txtCodigo.Text.Trim() != "")
                                txtDescripcion.Text = clgen.ValidaCentroCosto(txtCodigo.Text.Trim());
                        if (ddlOpcion.SelectedValue == "Cargo")
                            if (txtCodigo.Text.Trim() != "")
                                txtDescripcion.Text = clgen.ValidaCargo(txtCodigo.Text.Trim());
                    }

                    // A non-empty description means the lookup for the current option succeeded.
                    if (txtDescripcion.Text != "")
                    {
                        // Item text is the code, a space and the description; the value is the
                        // bare code, which is what Lista returns.
                        ListItem item = new ListItem(txtCodigo.Text + " " + txtDescripcion.Text, txtCodigo.Text);
                        // ListItem equality compares both text and value, so re-entering the same
                        // code with the same description returns early and leaves the boxes
                        // filled.
                        if (clbDatos.Items.Contains(item)) return;
                        // Added already checked, so Lista includes it without a further click.
                        item.Selected = true;
                        clbDatos.Items.Add(item);
                        // The boxes are emptied so the next code can be entered straight away.
                        txtCodigo.Text = string.Empty;
                        txtDescripcion.Text = string.Empty;
                    }
                    else
                    {
                        using (VacacionesColectivasBD bdVCD = new VacacionesColectivasBD(Motor))
                        {
                            // The failure is explained in order: an unknown code, then an inactive
                            // employee, then an active employee without a vinculación.
                            if (bdVCD.ValidarEmpleadoExiste(decimal.Parse(txtCodigo.Text)))
                            {
                                if (!bdVCD.validarEmpleadoActivo(decimal.Parse(txtCodigo.Text)))
                                    throw new ApplicationException("El " + sDescripcion + " se encuentra inactivo.");
                                if (bdVCD.validarEmpleadoActivo(decimal.Parse(txtCodigo.Text)))
                                    throw new ApplicationException(" No existe vinculación para este " + sDescripcion);
                            }
                            else
                                throw new ApplicationException("El  " + sDescripcion + " no existe");
                        }
                    }
                }
                else
                {
                    txtCodigo.Text = string.Empty;
                }

            }
            catch (System.ApplicationException ae)
            {
                // Messages are formatted under the parent class name
                // "RetiroVinculacionSimulacionFltUC" rather than this control's name.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ae, "CL", "RetiroVinculacionSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "RetiroVinculacionSimulacionFltUC");
            }
        }

        /// <summary>
        /// Passed by the parent, together with Lista, to EmpleadosFiltradosVincRetiro.
        /// </summary>
        public string Opcion
        {
            get { return ddlOpcion.SelectedValue; }
        }

        /// <summary>
        /// Joins the checked values with commas, quoting each one only for CentroCosto and Cargo
        /// and doubling any single quote inside. For example, Esquema values 10 and 25 give 10,25,
        /// while Cargo values A1 and O'B give 'A1','O''B'. No checked items give an empty string.
        /// </summary>
        public string Lista
        {
            get
            {
                bool Texto = false;
                string Datos = "";
                if (ddlOpcion.SelectedValue == "CentroCosto" || ddlOpcion.SelectedValue == "Cargo")
                    Texto = true;

                foreach (ListItem Seleccionado in clbDatos.Items)
                {
                    if (Seleccionado.Selected)
                    {
                        if (!Texto)
                            Datos += Seleccionado.Value + ",";
                        else
                            Datos += "'" + Seleccionado.Value.Replace("'", "''") + "',";
                    }
                }

                // Removes the trailing comma left by the loop; the length check keeps Substring
                // from receiving -1 when nothing is checked.
                if (Datos.Length > 0)
                    Datos = Datos.Substring(0, Datos.Length - 1);
                return Datos;
            }
        }

        /// <summary>
        /// Marcar y Desmarcar en la opcion seleccionada todos los campos.
        /// </summary>
        /// <param name="Valor">true = Marcar/false = Desmarcar</param>
        public void MarcarDesmarcarCampos(bool Valor)
        {
            foreach (ListItem Item in clbDatos.Items)
                Item.Selected = Valor;
        }

        protected void chkSeleccionaTodo_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                MarcarDesmarcarCampos(chkSeleccionaTodo.Checked);
            }
            catch (Exception ex)
            {
                // The error is logged through UtilHG and its raw message is shown in the label.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Called by the parent after a successful insert; it returns the option to Empleado and
        /// re-enables the code box so it matches that mode.
        /// </summary>
        public void Limpiar()
        {
            txtCodigo.Text = "";
            txtCodigo.Enabled = true;
            txtDescripcion.Text = "";
            ddlOpcion.SelectedValue = "Empleado";
            clbDatos.DataSource = null;
            clbDatos.Items.Clear();
            chkSeleccionaTodo.Visible = false;
        }

        public void ContarEmpleado(string Opcion)
        {
            using (VacacionesColectivasPrc bdpro = new VacacionesColectivasPrc(Motor))
            {
                // The count string is kept in Conteo and also shown in lblNombre, which Page_Load
                // hides while a lookup option is selected.
                Conteo = bdpro.ContarEmpleadosFiltradosVincRetiroSimulacion(Opcion);
                lblNombre.Text = "El total de registro agregados es de " + Conteo + " ";
            }
        }

        public void LlenarDropdowlist()
        {
            // The first option's text comes from the "EtiquetaEmpleado" session entry, and
            // ToString throws if that entry is missing; the values are the keys the switch
            // statements test.
            ddlOpcion.Items.Add(new ListItem(Session["EtiquetaEmpleado"].ToString(), "Empleado"));
            ddlOpcion.Items.Add(new ListItem("Esquema", "Esquema"));
            ddlOpcion.Items.Add(new ListItem("CentroCosto", "CentroCosto"));
            ddlOpcion.Items.Add(new ListItem("Sucursal", "Sucursal"));
            ddlOpcion.Items.Add(new ListItem("Cargo", "Cargo"));
            ddlOpcion.Items.Add(new ListItem("Lista Empleado", "Lista"));
        }

        private void RetiroVinculacionSimulacionSeleccionUC_PreRender(object sender, EventArgs e)
        {
            // Binding here, after the event handlers, picks up any data source set by
            // ddlOpcion_SelectedIndexChanged in the same request. DataSource is not kept between
            // requests, so on other postbacks the bind has no source and the existing items,
            // including added codes, stay.
            clbDatos.DataBind();
        }
    }
}
