/*
 * Lets the user build the set of records a run applies to: pick a selection kind in ddlOpcion,
 * then fill the checkbox list clbDatos. The list is filled from a loader class, by entering codes
 * one at a time with lookup, or from a range of contract end dates. Init must build Motor from the
 * session certificate before Load or any event handler runs, because every data and process class
 * used here receives it. The hosting page reads the outcome through the public properties; Lista
 * joins the checked values into one comma-separated string. PreRender rebinds clbDatos on every
 * request. Pensioner-scheme checks add options and show a group-splitting choice.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.Rpt.Proceso;
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Must be hosted in a page whose session holds a "Certificado" and an "EtiquetaEmpleado"
    /// value, since Init and the first Load read them without checks.
    /// </summary>
    public class LiquidarSeleccionUC : System.Web.UI.UserControl
    {
        protected DropDownList ddlOpcion;
        protected Button btnBuscar;
        protected TextBox txtDescripcion;
        protected Label lblMensajes;
        protected TextBox txtIniciarEn;
        protected CheckBoxList clbDatos;
        protected CheckBox chkErroneos;
        protected TextBox txtCodigo;
        protected CheckBox chkMarcarTodos;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected Panel pnlRetiro;
        protected Panel pnlNormal;
        protected Panel pnlDividirEnGrupos;
        protected Panel pnlDividirEnGruposDesde;
        protected Panel pnlDividirEnGruposHasta;
        protected DropDownList ddlDividirEnGrupos;
        protected TextBox txtDesde;
        protected TextBox txtHasta;
        /// <summary>
        /// Built once per request in LiquidarSeleccionUC_Init and passed to every data, process and
        /// error-reporting call in this control.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Posted data is loaded before Load, so the switch below sees the option chosen in this
        /// very postback and attaches the matching search script to btnBuscar; options with no case
        /// get no script.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks are checked; on a bad or missing token the message is set and the
                // exception is rethrown, so no handler below runs for that request.
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            lblMensajes.Text = "";
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Control para busqueda de Empleado
            switch (ddlOpcion.SelectedValue)
            {
                case "Empleado":
                    btnBuscar.Attributes.Add("onclick",
                                           BuscarCLJs.BuscarEmpleadoConPostBackIl("", txtCodigo.ClientID,
                                                                                  txtDescripcion.ClientID));
                    break;
                case "CentroCosto":
                    btnBuscar.Attributes.Add("onclick",
                                           BuscarCLJs.BuscarCentroCostoConPostBackIl("Activo='S'", txtCodigo.ClientID,
                                                                                  txtDescripcion.ClientID));
                    break;
                case "Cargo":
                    btnBuscar.Attributes.Add("onclick",
                                           BuscarCLJs.BuscarCargoPostBackIl("Activo='S'", txtCodigo.ClientID,
                                                                                  txtDescripcion.ClientID));
                    break;
                case "Usuario":
                    btnBuscar.Attributes.Add("onclick",
                                           BuscarJs.BuscarUsuarioConPostBackIl("", txtCodigo.ClientID,
                                                                                  txtDescripcion.ClientID));
                    break;
            }

            // Options and group items are added only on the first request; later requests rely on
            // the lists keeping their items across postbacks.
            if (!IsPostBack)
            {
                chkMarcarTodos.Visible = false;
                CargarSeleccion();
                ControlesPensionados();
            }
        }

        /// <summary>
        /// Item values ("Empleado", "CentroCosto", "Retiro", ...) are the strings every switch and
        /// comparison in this control tests, so renaming one here requires renaming it everywhere;
        /// only the first label is taken from session and fails if that entry is missing.
        /// </summary>
        private void CargarSeleccion()
        {
            ddlOpcion.Items.Add(new ListItem(Session["EtiquetaEmpleado"].ToString(), "Empleado"));
            ddlOpcion.Items.Add(new ListItem("Esquema", "Esquema"));
            ddlOpcion.Items.Add(new ListItem("CentroCosto", "CentroCosto"));
            ddlOpcion.Items.Add(new ListItem("Sucursal", "Sucursal"));
            ddlOpcion.Items.Add(new ListItem("Cargo", "Cargo"));
            ddlOpcion.Items.Add(new ListItem("Retiros", "Retiro"));
            ddlOpcion.Items.Add(new ListItem("Lista Empleado", "Lista"));
            // The two pensioner options are added only when the scheme check succeeds, so outside
            // that scheme they never reach the other handlers.
            if (PensionadoPrc.EsEsquemaPensionado(Motor))
            {
                ddlOpcion.Items.Add(new ListItem("Usuario", "Usuario"));
                ddlOpcion.Items.Add(new ListItem("Nuevos Pensionados", "NuevosPensionados"));
            }
        }

        /// <summary>
        /// In a pensioner scheme, shows the split panel and fills ddlDividirEnGrupos with "&lt;No
        /// dividir&gt;" (empty value) followed by the groups in ORDEN order; otherwise the panel
        /// stays as the markup left it.
        /// </summary>
        public void ControlesPensionados()
        {
            var blPensionado = PensionLiquidacionPrc.EsEsquemaPensionado(Motor);
            if (blPensionado)
            {
                pnlDividirEnGrupos.Visible = true;
                using (PensionLiquidacionPrc accion = new PensionLiquidacionPrc(Motor))
                {
                    List<GrupoDividirLiquidacion_MCL> grupos = accion.CargarGruposParaDividirLiquidacion();
                    ddlDividirEnGrupos.Items.Add(new ListItem("<No dividir>", ""));
                    // A null group list is treated as empty, leaving only "<No dividir>". The "#0"
                    // format writes CANTIDAD as a whole number with no separators, e.g. 250 gives
                    // "250" and 12.6 rounds to "13"; a CANTIDAD of -1 gives "-1", the value that
                    // opens the Desde/Hasta panels.
                    foreach (GrupoDividirLiquidacion_MCL oGrupo in grupos?.OrderBy(x => x.ORDEN).ToList() ?? new List<GrupoDividirLiquidacion_MCL>())
                        ddlDividirEnGrupos.Items.Add(new ListItem(oGrupo.DESCRIPCION, oGrupo.CANTIDAD.ToString("#0")));
                }
            }
        }
        /// <summary>
        /// Raw posted option value; the properties below return the control contents unvalidated,
        /// so the host must check numbers and dates itself.
        /// </summary>
        public string Opcion
        {
            get { return ddlOpcion.SelectedValue; }
        }
        public string IniciarEn
        {
            get { return txtIniciarEn.Text; }
        }
        public bool Erroneos
        {
            get { return chkErroneos.Checked; }
        }
        /// <summary>
        /// Hands out the checkbox itself so the host can read or change its state directly.
        /// </summary>
        public CheckBox SeleccionarTodos()
        {
            return chkMarcarTodos;
        }
        /// <summary>
        /// Empty when "&lt;No dividir&gt;" is chosen, otherwise the group's CANTIDAD text, "-1"
        /// meaning the custom Desde/Hasta range.
        /// </summary>
        public string DividirEnGrupos
        {
            get { return ddlDividirEnGrupos.SelectedValue; }
        }
        public string Desde
        {
            get { return txtDesde.Text; }
        }
        public string Hasta
        {
            get { return txtHasta.Text; }
        }
        /// <summary>
        /// Builds one string from the checked items in list order. For text kinds each value is
        /// wrapped in single quotes with inner quotes doubled: checked Cargo values A1 and O'B give
        /// "'A1','O''B'". Other kinds are joined as they are: Esquema values 10 and 20 give
        /// "10,20". The trailing comma is cut off, and nothing checked gives "". An item added
        /// twice appears twice.
        /// </summary>
        public string Lista
        {
            get
            {
                var blSiEsTexto = false;
                if (ddlOpcion.SelectedValue == "CentroCosto" || ddlOpcion.SelectedValue == "Cargo" || ddlOpcion.SelectedValue == "Usuario")
                    blSiEsTexto = true;

                string strList = "";
                foreach (ListItem item in clbDatos.Items)
                {
                    if (item.Selected)
                    {
                        if (!blSiEsTexto)
                            strList += item.Value + ",";
                        else
                            strList += "'" + item.Value.Replace("'", "''") + "',";
                    }
                }

                if (strList.Length > 0)
                    strList = strList.Substring(0, (strList.Length - 1));
                return strList;
            }
        }

        /// <summary>
        /// Sets every item in the list, checked or unchecked, to Valor.
        /// </summary>
        public void Seleccionar(bool Valor)
        {
            foreach (ListItem item in clbDatos.Items)
                item.Selected = Valor;
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent must run before base.OnInit, since base.OnInit raises Init and
        /// LiquidarSeleccionUC_Init has to be subscribed by then or Motor is never built.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlOpcion.SelectedIndexChanged += new System.EventHandler(this.ddlOpcion_SelectedIndexChanged);
            this.txtCodigo.TextChanged += new EventHandler(this.txtCodigo_TextChanged);
            this.txtFechaFin.TextChanged += new EventHandler(this.txtFechaFin_TextChanged);
            this.txtFechaIni.TextChanged += new EventHandler(this.txtFechaIni_TextChanged);
            this.clbDatos.SelectedIndexChanged += new EventHandler(this.clbDatos_SelectedIndexChanged);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.LiquidarSeleccionUC_Init);
            this.PreRender += new EventHandler(this.LiquidarSeleccionUC_PreRender);
            this.ddlDividirEnGrupos.SelectedIndexChanged += new EventHandler(this.ddlDividirEnGrupos_SelectedIndexChanged);
        }
        #endregion

        /// <summary>
        /// Each case sets the list source, whether codes can be typed or searched, whether "Iniciar
        /// en" and mark-all are usable, and which panel shows. Loader cases only assign DataSource
        /// and field names; the actual binding happens in PreRender. Code-entry cases clear the
        /// list so codes are added one by one. Properties a case doesn't touch keep their state
        /// from the previous option.
        /// </summary>
        private void ddlOpcion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                LsSel accionLs;

                switch (ddlOpcion.SelectedValue)
                {
                    case "Empleado":
                        btnBuscar.Enabled = true;
                        clbDatos.DataSource = null;
                        clbDatos.Items.Clear();
                        // For single-employee entry the start position is fixed at 1 and locked.
                        txtIniciarEn.Text = "1";
                        txtIniciarEn.Enabled = false;
                        chkMarcarTodos.Visible = false;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;

                    case "Esquema":
                        accionLs = new EsquemaLsSel(Motor, false);
                        accionLs.CargarDatos();
                        clbDatos.DataSource = accionLs.DataSource;
                        clbDatos.DataTextField = accionLs.DataTextField;
                        clbDatos.DataValueField = accionLs.DataValueField;
                        btnBuscar.Enabled = false;
                        txtIniciarEn.Enabled = true;
                        chkMarcarTodos.Visible = true;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;

                    case "CentroCosto":
                        txtIniciarEn.Enabled = true;
                        btnBuscar.Enabled = true;
                        clbDatos.DataSource = null;
                        clbDatos.Items.Clear();
                        chkMarcarTodos.Visible = true;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;

                    case "Sucursal":
                        txtIniciarEn.Enabled = true;
                        accionLs = new SucursalLsSel(Motor, false);
                        accionLs.CargarDatos();
                        clbDatos.DataSource = accionLs.DataSource;
                        clbDatos.DataTextField = accionLs.DataTextField;
                        clbDatos.DataValueField = accionLs.DataValueField;
                        btnBuscar.Enabled = false;
                        chkMarcarTodos.Visible = false;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;

                    case "Cargo":
                        txtIniciarEn.Enabled = true;
                        btnBuscar.Enabled = true;
                        clbDatos.DataSource = null;
                        clbDatos.Items.Clear();
                        chkMarcarTodos.Visible = false;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;

                    // Retiro leaves btnBuscar and txtIniciarEn as they were and fills the list
                    // right away from the frequency dates; an empty result throws and is shown by
                    // the catch below.
                    case "Retiro":
                        pnlRetiro.Visible = true;
                        pnlNormal.Visible = false;
                        clbDatos.DataSource = null;
                        clbDatos.Items.Clear();
                        CargarFechasFrecuencia();
                        break;

                    case "Usuario":
                        clbDatos.DataSource = null;
                        clbDatos.Items.Clear();
                        pnlNormal.Visible = true;
                        pnlRetiro.Visible = false;
                        btnBuscar.Enabled = true;
                        txtIniciarEn.Enabled = true;
                        chkMarcarTodos.Visible = false;
                        break;

                    case "NuevosPensionados":
                        accionLs = new EstadoPensionadoLsSel(Motor, false);
                        accionLs.CargarDatos();
                        clbDatos.DataSource = accionLs.DataSource;
                        clbDatos.DataTextField = accionLs.DataTextField;
                        clbDatos.DataValueField = accionLs.DataValueField;
                        btnBuscar.Enabled = false;
                        pnlNormal.Visible = true;
                        pnlRetiro.Visible = false;
                        break;
                    case "Lista":
                        accionLs = new ListaLiqLsSel(Motor, false);
                        accionLs.CargarDatos();
                        clbDatos.DataSource = accionLs.DataSource;
                        clbDatos.DataTextField = accionLs.DataTextField;
                        clbDatos.DataValueField = accionLs.DataValueField;
                        btnBuscar.Enabled = false;
                        txtIniciarEn.Enabled = true;
                        chkMarcarTodos.Visible = true;
                        pnlRetiro.Visible = false;
                        pnlNormal.Visible = true;
                        break;
                }
                // Code entry follows the search button, so a kind with no search also blocks
                // typing codes.
                txtCodigo.Enabled = btnBuscar.Enabled;

                // Runs after the switch so that, for "Usuario", the current user's item is added
                // to the list just cleared above.
                ControlUsuarioPensionados();
            }

            catch (ApplicationException ex)
            {
                // ApplicationException and other exceptions are both turned into a message by the
                // same call, so a failing load shows text rather than ending the request.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
        }

        /// <summary>
        /// In a pensioner scheme with "Usuario" chosen, puts the certificate's user into the code
        /// box and looks up its description. Users who aren't liquidation coordinators get the
        /// code, description and search locked, so they can only select themselves. A found user is
        /// added as a checked item and the code box is emptied, as in txtCodigo_TextChanged.
        /// </summary>
        private void ControlUsuarioPensionados()
        {
            var blPensionado = PensionLiquidacionPrc.EsEsquemaPensionado(Motor);
            if (blPensionado)
            {
                using (new PensionLiquidacionPrc(Motor))
                {
                    if (ddlOpcion.SelectedValue == "Usuario")
                    {
                        txtCodigo.Text = Motor.Certificado.Usuario;
                        using (ClasesGeneralesBD oBD = new ClasesGeneralesBD(Motor))
                        {
                            txtDescripcion.Text = oBD.ValidaUsuario(txtCodigo.Text);
                        }
                        if (!PensionLiquidacionPrc.EsCoordinadorLiquidacion(Motor))
                        {
                            txtCodigo.Enabled = false;
                            txtDescripcion.Enabled = false;
                            btnBuscar.Enabled = false;
                        }
                        if (txtDescripcion.Text != "")
                        {
                            ListItem item = new ListItem(txtCodigo.Text + " " + txtDescripcion.Text, txtCodigo.Text) {Selected = true
                            };
                            clbDatos.Items.Add(item);
                            txtCodigo.Text = "";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The session certificate is cast without a check; if it is missing, Motor gets a null
        /// certificate and later calls fail.
        /// </summary>
        private void LiquidarSeleccionUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region TextChange_y_Otros
        private void txtCodigo_TextChanged(object sender, System.EventArgs e)
        {
            // Validar si Existe Empleado
            // Cleared first, so a code that is not found never takes the previous description.
            txtDescripcion.Text = "";
            // Each kind has its own lookup: employee codes are looked up only when numeric and
            // parsed as decimal, while the other kinds are trimmed and skipped when blank. Kinds
            // with no lookup here leave the description empty, so nothing is added.
            using (ClasesGeneralesBD accion = new ClasesGeneralesBD(Motor))
            {
                if (this.ddlOpcion.SelectedValue == "Empleado")
                    if (Validar.EsNumero(txtCodigo.Text))
                        txtDescripcion.Text = accion.ValidaEmpleado(decimal.Parse(txtCodigo.Text));
                if (this.ddlOpcion.SelectedValue == "CentroCosto")
                    if (txtCodigo.Text.Trim() != "")
                        txtDescripcion.Text = accion.ValidaCentroCosto(txtCodigo.Text.Trim());
                if (this.ddlOpcion.SelectedValue == "Cargo")
                    if (txtCodigo.Text.Trim() != "")
                        txtDescripcion.Text = accion.ValidaCargo(txtCodigo.Text.Trim());
                if (this.ddlOpcion.SelectedValue == "Usuario")
                    if (txtCodigo.Text.Trim() != "")
                        txtDescripcion.Text = accion.ValidaUsuario(txtCodigo.Text.Trim());
            }

            // A found code becomes a checked item labelled "code description" whose value is the
            // code as typed; the box is emptied for the next entry. A code typed again is added
            // again.
            if (txtDescripcion.Text != "")
            {
                ListItem item = new ListItem(txtCodigo.Text + " " + txtDescripcion.Text, txtCodigo.Text) { Selected = true };
                clbDatos.Items.Add(item);
                txtCodigo.Text = "";
            }
        }

        /// <summary>
        /// The end date completes the range, so both dates must be present and the option must be
        /// Retiro before loading; format and order are checked in CargarEmpleadosRetiro.
        /// </summary>
        private void txtFechaFin_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (new ClasesGeneralesBD(Motor))
                {
                    if (ddlOpcion.SelectedValue != "Retiro")
                        throw new ApplicationException("Opción no válida para el tipo de selección");
                    if (string.IsNullOrWhiteSpace(txtFechaIni.Text))
                        throw new ApplicationException("Fecha Inicial no válida");
                    if (string.IsNullOrWhiteSpace(txtFechaFin.Text))
                        throw new ApplicationException("Fecha Final no válida");

                    CargarEmpleadosRetiro();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
        }

        /// <summary>
        /// Unlike the end-date handler, a blank end date is not an error here, so the user can fill
        /// the start date first; loading waits until both are present.
        /// </summary>
        private void txtFechaIni_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                using (new ClasesGeneralesBD(Motor))
                {
                    if (ddlOpcion.SelectedValue != "Retiro")
                        throw new ApplicationException("Opción no válida para el tipo de selección");
                    if (string.IsNullOrWhiteSpace(txtFechaIni.Text))
                        throw new ApplicationException("Fecha Inicial no válida");

                    if (!string.IsNullOrWhiteSpace(txtFechaFin.Text))
                        CargarEmpleadosRetiro();
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
        }

        /// <summary>
        /// Binds whatever DataSource the handlers set during this request. When it is null, as on
        /// plain postbacks or the code-entry kinds, binding leaves the existing and hand-added
        /// items in place.
        /// </summary>
        private void LiquidarSeleccionUC_PreRender(object sender, System.EventArgs e)
        {
            clbDatos.DataBind();
        }
        #endregion

        private void clbDatos_SelectedIndexChanged(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// Copies the mark-all state onto every item, whatever the selection kind.
        /// </summary>
        protected void chkMarcarTodos_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListItem item in clbDatos.Items)
            {
                item.Selected = chkMarcarTodos.Checked;
            }
        }

        // Funcion que carga los empleados de los contratos que tiene una fecha de terminacion dentro de la fecha final e inicial
        private void CargarEmpleadosRetiro()
        {
            // Both texts must be valid dates and the end may not precede the start; for example
            // start 31/01 and end 01/01 is rejected. Equal dates are accepted.
            if (!Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("Fecha Inicial no válida");
            if (!Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("Fecha Final no válida");
            DataTable dtbEmpleados;
            DateTime dFechaIni = Fecha.ParseFecha(txtFechaIni.Text);
            DateTime dFechaFin = Fecha.ParseFecha(txtFechaFin.Text);
            if (dFechaFin < dFechaIni)
                throw new ApplicationException("La Fecha Final es menor a la Fecha Inicial");

            using (LiquidarSeleccionPrc accion = new LiquidarSeleccionPrc(Motor))
            {
                // Mark-all is reset so a new list doesn't appear to be already fully checked.
                chkMarcarTodos.Checked = false;
                dtbEmpleados = accion.ObtenerEmpleados(dFechaIni, dFechaFin);
            }
            // Rows are shown as EMPLEADO with CODEMPLEADO as value, bound at once, with mark-all
            // enabled. No rows clears the list and throws; every caller catches it and shows the
            // message.
            if (dtbEmpleados.Rows.Count > 0)
            {
                clbDatos.DataTextField = "EMPLEADO";
                clbDatos.DataValueField = "CODEMPLEADO";
                clbDatos.DataSource = dtbEmpleados;
                clbDatos.DataBind();

                chkMarcarTodos.Enabled = true;

                chkMarcarTodos.Visible = true;
            }
            else
            {
                clbDatos.DataSource = null;
                clbDatos.Items.Clear();
                throw new ApplicationException("No existe información de retiros en las fechas ingresadas");
            }
        }

        // Carga las fechas del aviso de retiro según la frecuencia de la liquidación
        private void CargarFechasFrecuencia()
        {
            // The lookups with argument 1 return either a date or DBNull. The dates are written as
            // short date text, then read back and validated by CargarEmpleadosRetiro as if the
            // user had typed them.
            using (ClasesGeneralesBD accion = new ClasesGeneralesBD(Motor))
            {
                object oDato1 = accion.FechaIniFrecuencia_TCL(1);
                object oDato2 = accion.FechaFinFrecuencia_TCL(1);
                // When both lookups return DBNull, the date boxes keep their previous text and no
                // employees are loaded.
                if (!oDato1.Equals(DBNull.Value) || (!oDato2.Equals(DBNull.Value)))
                {
                    txtFechaIni.Text = ((DateTime)oDato1).ToShortDateString();
                    txtFechaFin.Text = ((DateTime)oDato2).ToShortDateString();
                    CargarEmpleadosRetiro();
                }
            }
        }

        /// <summary>
        /// Changing the group clears any typed range and message; the Desde/Hasta panels show only
        /// for the "-1" group and hide for every other choice, including "&lt;No dividir&gt;".
        /// </summary>
        private void ddlDividirEnGrupos_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtDesde.Text = "";
                txtHasta.Text = "";
                pnlDividirEnGruposDesde.Visible = ddlDividirEnGrupos.SelectedValue == "-1";
                pnlDividirEnGruposHasta.Visible = ddlDividirEnGrupos.SelectedValue == "-1";
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "LiquidarSeleccionUC");
            }
        }
    }
}
