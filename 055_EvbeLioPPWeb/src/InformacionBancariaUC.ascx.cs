/*
 * Lets a user create, edit or delete one bank account record for an employee: employee, bank,
 * optional branch, city, account number, start and end dates, account type and a payroll flag. The
 * page mode decides the save path: "I" inserts, "U" loads an existing record from the CodEmpleado
 * and NumCuenta request parameters and later updates it. Each code text box does a server lookup
 * when its text changes and fills the matching name box. On save, the inputs are checked in a
 * fixed order before anything is written. A configuration flag can check the start date against
 * the employee's hire record, or fill that date in for the user.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Every handler uses the Motor built in the Init handler, so no handler can run before Init
    /// has fired.
    /// </summary>
    public class InformacionBancariaUC : IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodBanco;
        protected System.Web.UI.WebControls.Button btnCodBanco;
        protected System.Web.UI.WebControls.TextBox txtBanco;
        protected System.Web.UI.WebControls.TextBox txtCodSucursal;
        protected System.Web.UI.WebControls.Button btnCodSucursal;
        protected System.Web.UI.WebControls.TextBox txtSucursal;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.TextBox txtNumCuenta;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.DropDownList ddlCodCuentaTipo;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.CheckBox chkCuentaNomina;
        protected System.Web.UI.WebControls.HiddenField hdCodEmpleado;
        protected System.Web.UI.WebControls.HiddenField hdNumCuenta;

        /// <summary>
        /// The mode is copied from the base class on every load. It is not kept between requests on
        /// its own.
        /// </summary>
        string sModo;
        string sIdMenu;
        /// <summary>
        /// This is only a per-request value: Page_Load sets it on the first load in update mode,
        /// and btnAceptar_Click sets it again before saving.
        /// </summary>
        decimal dCodEmpleado;
        Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The anti-forgery token is checked on every postback. A failed check sets the
                // message and rethrows, so the page does no further work.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            sModo = Modo;
            sIdMenu = Page.Request.Params["IdMenu"];
            Page.RegisterStartupScript("ConfirmarImportar", Scripts.ConfirmarMensaje());
            // The confirmation text warns that payroll must be liquidated again. The session must
            // hold "EtiquetaEmpleado", or ToString throws on null.
            btnAceptar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que si cambio la cuenta de Nomina es necesario volver a liquidar al " + Session["EtiquetaEmpleado"].ToString()));

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il(
                "",
                txtCodEmpleado.ClientID,
                txtEmpleado.ClientID
                ));
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("",
                txtCodCiudad.ClientID,
                txtCiudad.ClientID));
            btnCodBanco.Attributes.Add("onclick", BuscarPPJs.BuscarBanco_THIl("",
                txtCodBanco.ClientID,
                txtBanco.ClientID));
            // The branch search gets the bank code as the server saw it when the page was
            // rendered. A bank typed after that only reaches the search after a postback.
            btnCodSucursal.Attributes.Add("onclick", BuscarJs.BuscarSucursal(txtCodBanco.Text,
                txtCodSucursal.ClientID,
                txtSucursal.ClientID));

            // The branch section is hidden unless the setting holds something other than "S". With
            // no value configured, the default "S" hides it.
            string sSucursal = Motor.LeerConfiguracion2("OCUL_SUCUR_INFB", "S");

            if (sSucursal == "S") OcultarSeccion("bloque-sucursal");

            // The account-type list and the existing record are loaded only on the first request.
            // On later postbacks view state keeps the values the user edited.
            if (!Page.IsPostBack)
            {
                CuentaTipoLsSel CuentaTipo = new CuentaTipoLsSel(Motor, false);
                CuentaTipo.CargarDatos();
                ddlCodCuentaTipo.DataSource = CuentaTipo.DataSource;
                ddlCodCuentaTipo.DataTextField = CuentaTipo.DataTextField;
                ddlCodCuentaTipo.DataValueField = CuentaTipo.DataValueField;
                ddlCodCuentaTipo.DataBind();

                if (sModo == "U")
                {
                    // The record key is stored in hidden fields so that Eliminar can still find it
                    // on later postbacks, after the query string is no longer read.
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdNumCuenta.Value = Page.Request.Params["NumCuenta"];
                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), hdNumCuenta.Value);
                    dCodEmpleado = decimal.Parse(hdCodEmpleado.Value);
                    // The account number is part of the record key, so it cannot be edited in
                    // update mode. Actualizar gets the original number from the request instead.
                    txtNumCuenta.Enabled = false;
                }
            }
            lblMensajes.Text = "";
        }

        private void InformacionBancariaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit. The Init handler is attached there, and
        /// base.OnInit is the call that raises Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new System.EventHandler(txtCodEmpleado_TextChanged);
            txtCodBanco.TextChanged += new System.EventHandler(txtCodBanco_TextChanged);
            txtCodSucursal.TextChanged += new System.EventHandler(txtCodSucursal_TextChanged);
            txtCodCiudad.TextChanged += new EventHandler(txtCodCiudad_TextChanged);
            btnAceptar.Click += new System.EventHandler(btnAceptar_Click);
            Load += new System.EventHandler(Page_Load);
            Init += new EventHandler(InformacionBancariaUC_Init);
        }

        /// <summary>
        /// Saves the form. It validates first, then checks the start date if configured, then
        /// checks for a duplicate account, then inserts or updates and redirects. On any failure it
        /// writes a message to lblMensajes and saves nothing.
        /// </summary>
        void btnAceptar_Click(object sender, EventArgs e)
        {
            string vMensaje = "";

            using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                // The else-if chain stops at the first failed rule. The existence lookups further
                // down run only once every code has passed its numeric check, so their
                // decimal.Parse calls get numeric text.
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    vMensaje = "El Código del Empleado no es válido";

                else if (txtCodBanco.Text == "" || !Validar.EsNumero(txtCodBanco.Text))
                    vMensaje = "El Código del Banco no es válido";

                else if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                    vMensaje = "El Código de la Ciudad no es válido";

                else if (txtNumCuenta.Text == "" || !Validar.EsNumero(txtNumCuenta.Text))
                    vMensaje = "El Numero de Cuenta no es válido";

                else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                    vMensaje = "La Fecha Inicial no es válida";

                else if (txtFechaFin.Text != "" && !Validar.EsFecha(txtFechaFin.Text))
                    vMensaje = "La Fecha Final no es válida";

                else if (txtCodSucursal.Text != "" && !Validar.EsNumero(txtCodSucursal.Text))
                    vMensaje = "El Código de la sucursal no es válido";

                else if (txtCodEmpleado.Text != "" && ClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                    vMensaje = "El Empleado no existe";

                else if (txtCodBanco.Text != "" && ClasesGenerales.ValidaBanco(decimal.Parse(txtCodBanco.Text)) == "")
                    vMensaje = "El Banco no existe";

                else if (txtCodCiudad.Text != "" && ClasesGenerales.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "")
                    vMensaje = "La Ciudad no existe";

                else if (txtCodSucursal.Text != "" && txtCodBanco.Text != "" && ClasesGenerales.ValidarBancoSucursal(decimal.Parse(txtCodSucursal.Text), decimal.Parse(txtCodBanco.Text)) == "")
                    vMensaje = "El código de la sucursal no existe o no tiene un vinculo con el banco seleccionado.";
            }

            // An empty end date is sent as DBNull, so the stored end date is null rather than an
            // empty string.
            object oFechaFin;
            if (txtFechaFin.Text != "")
                oFechaFin = txtFechaFin.Text;
            else
                oFechaFin = DBNull.Value;

            object oCodBancoSucursal;
            // The branch is optional: an empty or non-numeric code becomes DBNull. A non-numeric
            // code has already been rejected by the validation above.
            if (txtCodSucursal.Text != "" && Validar.EsNumero(txtCodSucursal.Text))
                oCodBancoSucursal = decimal.Parse(txtCodSucursal.Text);
            else
                oCodBancoSucursal = DBNull.Value;

            if (vMensaje == "")
                try
                {
                    using (InformacionBancariaPrc InformacionBancariaPrc = new InformacionBancariaPrc(Motor))
                    {
                        dCodEmpleado = decimal.Parse(txtCodEmpleado.Text);

                        // Setting 6149 set to "V" checks the start date when saving. For example,
                        // if the lookup gives 2020-03-01, a start date of 2020-02-15 raises an
                        // alert and the method returns before any write. If no employment link is
                        // found, FechaEntrada stays DateTime.MinValue and the comparison can never
                        // fail.
                        if (Motor.LeerConfiguracion(6149, "N").Equals("V", StringComparison.OrdinalIgnoreCase))
                        {
                            DateTime FechaEntrada = DateTime.MinValue;

                            ValidarFechaInicial(decimal.Parse(txtCodEmpleado.Text), DateTime.Parse(txtFechaIni.Text), ref FechaEntrada);

                            if (DateTime.Parse(txtFechaIni.Text) < FechaEntrada)
                            {
                                Page.RegisterStartupScript("Ventana", "<script> alert('la fecha inicial debe ser mayor o igual a " + FechaEntrada.ToShortDateString() + ".'); </Script>");
                                return;
                            }
                        }

                        if (sModo == "I")
                        {
                        // For an insert, the duplicate check uses an empty employee code. Account
                        // type "3" skips the duplicate rejection in both modes.
                        if (InformacionBancariaPrc.VerificarCuentaExistente("", txtNumCuenta.Text, txtCodBanco.Text) && !ddlCodCuentaTipo.SelectedItem.Value.Equals("3"))
                                lblMensajes.Text = "El numero de cuenta bancaria ya existe para esta entidad bancaria";
                            else
                            {
                                InformacionBancariaPrc.Insertar(dCodEmpleado,
                                    txtNumCuenta.Text,
                                    decimal.Parse(txtCodBanco.Text),
                                    Fecha.ParseFecha(txtFechaIni.Text),
                                    oFechaFin,
                                    chkCuentaNomina.Checked ? 1 : 0,
                                    ddlCodCuentaTipo.SelectedItem.Value,
                                    decimal.Parse(txtCodCiudad.Text),
                                    oCodBancoSucursal);
                                RedireccionDesdeCRUD();
                            }
                        }
                        else if (sModo == "U")
                        {
                        // For an update, the employee code is included in the duplicate check.
                        if (InformacionBancariaPrc.VerificarCuentaExistente(txtCodEmpleado.Text, txtNumCuenta.Text, txtCodBanco.Text) && !ddlCodCuentaTipo.SelectedItem.Value.Equals("3"))
                                lblMensajes.Text = "El numero de cuenta bancaria ya existe para esta entidad bancaria";
                            else
                            {
                                InformacionBancariaPrc.Actualizar(dCodEmpleado,
                                    Page.Request.Params["NumCuenta"],
                                    decimal.Parse(txtCodBanco.Text),
                                    Fecha.ParseFecha(txtFechaIni.Text),
                                    oFechaFin,
                                    chkCuentaNomina.Checked ? 1 : 0,
                                    ddlCodCuentaTipo.SelectedItem.Value,
                                    decimal.Parse(txtCodCiudad.Text),
                                    oCodBancoSucursal);
                                RedireccionDesdeCRUD();
                            }
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (ApplicationException ex)
                {
                    // Both handlers pass the exception to UtilHGPrc.EventoCatch and show the text
                    // it returns. A database or parse error therefore ends as a message and not as
                    // an unhandled error.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
                }
            else
                lblMensajes.Text = vMensaje;
        }

        /// <summary>
        /// Looks up the typed employee code and shows the name, or a message. With setting 6149 set
        /// to "A", it also fills the start date from the employee's employment link and locks the
        /// field.
        /// </summary>
        void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            string vEmpleado = "";

            // The start date is unlocked first, so a lock left by an earlier employee is cleared
            // before the new code is checked.
            txtFechaIni.Enabled = true;

            using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    vEmpleado = ClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }

            // The name and the message are cleared only after the lookup, so a failed or empty
            // code leaves both boxes blank.
            lblMensajes.Text = "";
            txtEmpleado.Text = "";

            string vMensaje = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                vMensaje = "El Código del Empleado no es válido";

            if (vMensaje == "" && txtCodEmpleado.Text != "")
                if (vEmpleado == "")
                    vMensaje = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = vEmpleado;

                    if (Motor.LeerConfiguracion(6149, "N").Equals("A", StringComparison.OrdinalIgnoreCase))
                    {
                        using (InformacionBancariaPrc InformacionBancariaPrc = new InformacionBancariaPrc(Motor))
                        {
                            DateTime FechaEntrada = DateTime.MinValue;

                            // Here the date passed in is the employment-link date itself.
                            // ValidarFechaInicial then replaces it with the validated start date.
                            ValidarFechaInicial(decimal.Parse(txtCodEmpleado.Text), InformacionBancariaPrc.ExisteVinculacion(decimal.Parse(txtCodEmpleado.Text)), ref FechaEntrada);

                            txtFechaIni.Text = FechaEntrada.ToShortDateString();
                            txtFechaIni.Enabled = false;

                            Page.RegisterStartupScript("Ventana", "<script> alert('La fecha inicial sera " + FechaEntrada.ToShortDateString() + ".'); </Script>");
                        }
                    }
                }

            lblMensajes.Text = vMensaje;
        }

        /// <summary>
        /// Sets FechaSalida only when the employee in txtCodEmpleado has an employment link.
        /// Otherwise FechaSalida keeps the value the caller passed in. Insert mode and any other
        /// mode call different validation routines on InformacionBancariaPrc.
        /// </summary>
        void ValidarFechaInicial(decimal CodEmpleado, DateTime FechaEntrada, ref DateTime FechaSalida)
        {
            using (InformacionBancariaPrc InformacionBancariaPrc = new InformacionBancariaPrc(Motor))
            {
                if (sModo.Equals("I"))
                {
                    if (InformacionBancariaPrc.ExisteVinculacion(decimal.Parse(txtCodEmpleado.Text)) != DateTime.MinValue)
                        FechaSalida = InformacionBancariaPrc.ValidarFechaXVinculacion(decimal.Parse(txtCodEmpleado.Text), FechaEntrada);
                }
                else
                {
                    if (InformacionBancariaPrc.ExisteVinculacion(decimal.Parse(txtCodEmpleado.Text)) != DateTime.MinValue)
                        FechaSalida = InformacionBancariaPrc.ValidarFechaXVinculacionActualiza(decimal.Parse(txtCodEmpleado.Text), FechaEntrada);
                }
            }
        }

        /// <summary>
        /// Same pattern as the employee handler: look up the code, clear the name and message, then
        /// show the bank name or an error.
        /// </summary>
        void txtCodBanco_TextChanged(object sender, EventArgs e)
        {
            string vBanco = "";

            using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodBanco.Text != "" && Validar.EsNumero(txtCodBanco.Text))
                    vBanco = ClasesGenerales.ValidaBanco(decimal.Parse(txtCodBanco.Text));
            }

            lblMensajes.Text = "";
            txtBanco.Text = "";

            string vMensaje = "";

            if (txtCodBanco.Text == "" || !Validar.EsNumero(txtCodBanco.Text))
                vMensaje = "El Código del Banco no es válido";

            if (vMensaje == "" && txtCodBanco.Text != "")
                if (vBanco == "")
                    vMensaje = "El Banco no existe";
                else
                    txtBanco.Text = vBanco;

            lblMensajes.Text = vMensaje;
        }

        /// <summary>
        /// A branch is looked up together with the bank, so a bank code must be present first. A
        /// branch that exists but belongs to another bank gives the same "not linked" message as
        /// one that does not exist.
        /// </summary>
        void txtCodSucursal_TextChanged(object sender, EventArgs e)
        {
            if (txtCodBanco.Text == "" || !Validar.EsNumero(txtCodBanco.Text))
                lblMensajes.Text = "Por favor dígite el código del banco en primera instancia.";
            else
            {
                string vSucursal = "";

                using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodSucursal.Text != "" && Validar.EsNumero(txtCodSucursal.Text))
                        vSucursal = ClasesGenerales.ValidarBancoSucursal(decimal.Parse(txtCodSucursal.Text), decimal.Parse(txtCodBanco.Text));
                }

                lblMensajes.Text = "";
                txtSucursal.Text = "";

                string vMensaje = "";

                if (txtCodSucursal.Text == "" || !Validar.EsNumero(txtCodSucursal.Text))
                    vMensaje = "El Código de la sucursal no es válido";

                if (vMensaje == "" && txtCodSucursal.Text != "")
                    if (vSucursal == "")
                        vMensaje = "La sucursal no existe o no esta vinculado con el banco seleccionado.";
                    else
                        txtSucursal.Text = vSucursal;

                lblMensajes.Text = vMensaje;
            }
        }

        /// <summary>
        /// Same lookup-and-fill pattern for the city code.
        /// </summary>
        void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string vCiudad = "";

            using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                    vCiudad = ClasesGenerales.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }

            lblMensajes.Text = "";
            txtCiudad.Text = "";

            string vMensaje = "";

            if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                vMensaje = "El Código de la Ciudad no es válido";

            if (vMensaje == "" && txtCodCiudad.Text != "")
                if (vCiudad == "")
                    vMensaje = "La Ciudad no existe";
                else
                    txtCiudad.Text = vCiudad;

            lblMensajes.Text = vMensaje;
        }

        /// <summary>
        /// Fills the form from the stored record, but only when exactly one row matches. With no
        /// match the form stays empty. The employee code and its search button are locked, so the
        /// record's owner cannot change in update mode.
        /// </summary>
        public void CargarDatos(decimal CodEmpleado, string NumCuenta)
        {
            try
            {
                using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    using (InformacionBancariaBD InformacionBancariaBD = new InformacionBancariaBD(Motor))
                    {
                        InformacionBancariaBD.Seleccionar(CodEmpleado, NumCuenta);

                        var lstDatos = (InformacionBancariaDs.InformacionBancaria_TPPDataTable)
                            InformacionBancariaBD.DataSource;

                        if (lstDatos.Rows.Count == 1)
                        {
                            var row = (InformacionBancariaDs.InformacionBancaria_TPPRow)lstDatos.Rows[0];
                            
                            txtCodEmpleado.Text = CodEmpleado.ToString();
                            txtCodEmpleado.ReadOnly = true;
                            btnCodEmpleado.Enabled = false;
                            txtEmpleado.Text = ClasesGenerales.ValidaEmpleado(CodEmpleado);

                            txtCodBanco.Text = row.CodBanco.ToString();
                            txtBanco.Text = ClasesGenerales.ValidaBanco(decimal.Parse(txtCodBanco.Text));

                            // The branch is optional in the stored record, so its name is looked
                            // up only when a branch code is present.
                            if(!row.IsCodBancoSucursalNull())
                            {
                                txtCodSucursal.Text = row.CodBancoSucursal.ToString();
                                txtSucursal.Text = ClasesGenerales.ValidarBancoSucursal(decimal.Parse(txtCodSucursal.Text), decimal.Parse(txtCodBanco.Text));
                            }
                            
                            txtCodCiudad.Text = row.CodCiudad.ToString();
                            txtCiudad.Text = ClasesGenerales.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
                            txtNumCuenta.Text = row.NumCuenta;
                            txtFechaIni.Text = row.FechaIni.ToShortDateString();
                            if (!row.IsFechaFinNull())
                                txtFechaFin.Text = row.FechaFin.ToShortDateString();
                            // If the stored account type is missing from the list, FindByValue
                            // returns null and IndexOf returns -1.
                            ddlCodCuentaTipo.SelectedIndex = ddlCodCuentaTipo.Items.IndexOf(ddlCodCuentaTipo.Items.FindByValue(row.CodCuentaTipo));
                            // The checkbox is only ever set to checked here. It starts unchecked
                            // on the first load, so any stored value other than 1 leaves it
                            // unchecked.
                            if (row.CuentaNomina == 1)
                                chkCuentaNomina.Checked = true;
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
            }
        }

        //Función para ocultar una sección por ID usando JavaScript
        private void OcultarSeccion(string elementoId)
        {
            // The script runs on DOMContentLoaded, so the element exists before its style is
            // changed.
            string script = @"
            <script>
                document.addEventListener('DOMContentLoaded', function() {
                    document.getElementById('" + elementoId + @"').style.display = 'none';
                });
            </script>";

            // The registration key includes the element id, so each hidden section gets its own
            // script. A second call with the same id is not added twice.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "HideSectionScript_" + elementoId, script);
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the loaded record. The hidden key fields are empty unless the page was opened in
        /// update mode, and in that case nothing is done.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                //Validar que no se pueda eliminar un registro en uso
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdNumCuenta.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (InformacionBancariaPrc InformacionBancariaPrc = new InformacionBancariaPrc(Motor))
                    {
                        using (InformacionBancariaBD InformacionBancariaBD = new InformacionBancariaBD(Motor))
                        {
                            // The code treats a returned value equal to the account number as
                            // proof that related records exist. When that happens it throws and
                            // does not delete.
                            string vMensaje = InformacionBancariaBD.VerificacionDatos(hdNumCuenta.Value);

                            if (vMensaje == hdNumCuenta.Value)
                                throw new ApplicationException("No se puede eliminar, existen registros relacionados.");
                            InformacionBancariaPrc.Borrar(decimal.Parse(hdCodEmpleado.Value), hdNumCuenta.Value);
                            RedireccionDesdeCRUD(Modo: "D");
                        }
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "InformacionBancariaUC");
            }
        }
    }
}
