/*
 * Lets a user create, edit or delete one tutor bank-account record keyed by an employee code and
 * an account number. Init builds the shared Motor from the session certificate, and every data and
 * process object here is built from it. Load sets the mode, checks the anti-forgery token on
 * postbacks and wires the lookup buttons. On first load it fills the three dropdowns, then either
 * loads the record named in the query string (mode "U") or pre-fills the employee (mode "I"). On
 * postback, the text-changed handlers resolve typed codes into names, and btnAceptar validates the
 * form and then inserts or updates according to the mode. Eliminar deletes using the key kept in
 * the hidden fields.
 */
namespace EvbeLio.PP.Web
{
    using System;
    using System.Web.UI;
    using System.Web.Helpers;
    using System.Web.Mvc;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Web;
    using EVROLIN.HG.Comun;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Proceso;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.Proceso;

    /// <summary>
    /// A fresh instance serves each request, so plain fields such as sModo and dCodEmpleado carry
    /// nothing over from the last request; only the server controls' posted and view-state values
    /// survive.
    /// </summary>
    public class InformacionBancariaTutorUC : IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        /// <summary>
        /// Copied from Modo on every Load; the code acts on "I" (insert) and "U" (update), and any
        /// other value makes btnAceptar show the missing-mode message instead of saving.
        /// </summary>
        private string sModo;
        private string sIdMenu;
        /// <summary>
        /// Set on the first update-mode load and again in btnAceptar from the employee text box
        /// just before saving.
        /// </summary>
        private decimal dCodEmpleado;
        /// <summary>
        /// Created in the Init handler; it must exist before any data access, so nothing here may
        /// query before Init has run.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Together with hdNumCuenta this holds the record key across postbacks; Eliminar acts only
        /// when both are non-empty.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodEmpleado;
        protected System.Web.UI.WebControls.HiddenField hdNumCuenta;
        protected System.Web.UI.WebControls.TextBox txtNombre1;
        protected System.Web.UI.WebControls.TextBox txtNombre2;
        protected System.Web.UI.WebControls.TextBox txtApellido1;
        protected System.Web.UI.WebControls.TextBox txtApellido2;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoDocumento;
        protected System.Web.UI.WebControls.TextBox txtCedulaTutor;
        protected System.Web.UI.WebControls.TextBox txtParentesco;
        protected System.Web.UI.WebControls.TextBox txtCodBanco;
        protected System.Web.UI.WebControls.Button btnCodBanco;
        protected System.Web.UI.WebControls.TextBox txtBanco;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.TextBox txtNumCuenta;
        protected System.Web.UI.WebControls.DropDownList ddlCodCuentaTipo;
        protected System.Web.UI.WebControls.Label lblFechaActoAdtivoTutor;
        protected System.Web.UI.WebControls.TextBox txtTutorFechaActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblTutorCodActoAdministrativo;
        protected System.Web.UI.WebControls.DropDownList ddlTutorCodActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblTutorNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtTutorNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// Passes four true flags to the base ConfigurarBotones.
        /// </summary>
        public override void Configuracion ()
        {
            this.ConfigurarBotones (true,true,true,true);
        }
        /// <summary>
        /// Refuses the delete when VerificacionDatos returns the same account number, for example
        /// "123" for hdNumCuenta "123"; any other return lets Borrar run. The refusal is thrown as
        /// an ApplicationException and surfaces through the catch below as the label message.
        /// </summary>
        public override void Eliminar (System.Collections.Generic.Dictionary<string,string> ParametrosReservados)
        {
            try
            {
                // Comparing with string.Empty is only an emptiness test; when either key is empty
                // the method does nothing and shows no message.
                if (!this.hdCodEmpleado.Value.Equals (string.Empty,StringComparison.OrdinalIgnoreCase) &&
                    !this.hdNumCuenta.Value.Equals (string.Empty,StringComparison.OrdinalIgnoreCase))
                {
                    using (InformacionBancariaTutorPrc Rn = new InformacionBancariaTutorPrc (this.Motor))
                    using (InformacionBancariaBD RnConsulta = new InformacionBancariaBD (this.Motor))
                    {
                        string datos = RnConsulta.VerificacionDatos(this.hdNumCuenta.Value);

                        if (datos == this.hdNumCuenta.Value)
                        {
                            throw new ApplicationException
                                ("No se puede eliminar, existen registros relacionados.");
                        }

                        // A non-numeric employee code in the hidden field makes decimal.Parse
                        // throw, which lands in the general catch.
                        Rn.Borrar (decimal.Parse (this.hdCodEmpleado.Value),
                                   this.hdNumCuenta.Value);

                        // The redirect happens only after Borrar returns, so a failed delete keeps
                        // the user on the page with the error text.
                        this.RedireccionDesdeCRUD (null,null,"S","D",null);
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                // Both catch blocks report through EventoCatch with module "PP" and the name
                // "InformacionBancariaUC", and they put its returned text in the message label.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                    this.Motor,
                    Ex,
                    "PP",
                    "InformacionBancariaUC"
                    );
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                    this.Motor,
                    Ex,
                    "PP",
                    "InformacionBancariaUC"
                    );
            }
        }
        protected void Page_Load (object sender,EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, because the first request posts no
                // token.
                if (IsPostBack)
                {
                    AntiForgery.Validate ();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // Rethrowing stops the request, so the rest of Load never runs for an invalid or
                // expired token.
                throw;
            }

            this.sModo = this.Modo;
            // sModo and sIdMenu are read again on every request because fields do not survive
            // between requests.
            this.sIdMenu = this.Page.Request.Params["IdMenu"];
            // Startup scripts are emitted per response, so they are registered on postbacks too.
            Page.RegisterStartupScript ("Buscar",BuscarJs.Buscar ());
            Page.RegisterStartupScript ("ConfirmarEliminar",Scripts.ConfirmarEliminar ());
            // Each lookup button gets the client IDs of its code box and its name box so the
            // client-side search can fill both.
            btnCodEmpleado.Attributes.Add ("onclick",BuscarJs.BuscarEmpleado01Il ("",this.txtCodEmpleado.ClientID,this.txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add ("onclick",BuscarJs.BuscarCiudadIl ("",this.txtCodCiudad.ClientID,this.txtCiudad.ClientID));
            btnCodBanco.Attributes.Add ("onclick",BuscarPPJs.BuscarBanco_THIl ("",this.txtCodBanco.ClientID,this.txtBanco.ClientID));
            // Binding only on the first load keeps the user's dropdown selections, because
            // rebinding on a postback would reset them.
            if (!Page.IsPostBack)
            {
                CuentaTipoLsSel LsSel = new CuentaTipoLsSel (this.Motor,false);
                LsSel.CargarDatos ();
                ddlCodCuentaTipo.DataSource = LsSel.DataSource;
                ddlCodCuentaTipo.DataTextField = LsSel.DataTextField;
                ddlCodCuentaTipo.DataValueField = LsSel.DataValueField;
                ddlCodCuentaTipo.DataBind ();
                ActoAdministrativoLsSel LsSelActoAdministrativo = new ActoAdministrativoLsSel(this.Motor,false);
                // btnAceptar later rejects a selected act-type item whose value is empty.
                LsSelActoAdministrativo.AgregarItemNinguno = true;
                LsSelActoAdministrativo.CargarDatos ();
                ddlTutorCodActoAdministrativo.DataSource = LsSelActoAdministrativo.DataSource;
                ddlTutorCodActoAdministrativo.DataTextField = LsSelActoAdministrativo.DataTextField;
                ddlTutorCodActoAdministrativo.DataValueField = LsSelActoAdministrativo.DataValueField;
                ddlTutorCodActoAdministrativo.DataBind ();

                TipoDocumentoLsSel LsSelDocumento = new TipoDocumentoLsSel(this.Motor, false,true,true);
                LsSelDocumento.CargarDatos();
                ddlCodTipoDocumento.DataSource = LsSelDocumento.DataSource;
                ddlCodTipoDocumento.DataTextField = LsSelDocumento.DataTextField;
                ddlCodTipoDocumento.DataValueField = LsSelDocumento.DataValueField;
                ddlCodTipoDocumento.DataBind();

                // The key comes from the query string into the hidden fields before CargarDatos
                // runs. The account number is then disabled because it is half of the record key.
                // A missing or non-numeric CodEmpleado makes decimal.Parse throw here, and Load
                // has no catch for it.
                if (this.sModo == "U")
                {
                    this.hdCodEmpleado.Value = this.Page.Request.Params["CodEmpleado"];
                    this.hdNumCuenta.Value = this.Page.Request.Params["NumCuenta"];
                    this.CargarDatos (decimal.Parse (this.hdCodEmpleado.Value),
                                      this.hdNumCuenta.Value);
                    dCodEmpleado = decimal.Parse (this.hdCodEmpleado.Value);
                    txtNumCuenta.Enabled = false;
                }
                // In insert mode the employee comes from the query string, and the name box is
                // built from the first employee row.
                if (this.sModo == "I")
                {
                    this.hdCodEmpleado.Value = this.Page.Request.Params["CodEmpleado"];
                    this.txtCodEmpleado.Text = this.Page.Request.Params["CodEmpleado"];
                    EmpleadoDs.Empleado_TPPDataTable Tabla;
                    using (EmpleadoBD Rn = new EmpleadoBD (this.Motor))
                    {
                        Rn.Seleccionar (decimal.Parse (this.txtCodEmpleado.Text));
                        Tabla = (EmpleadoDs.Empleado_TPPDataTable) Rn.DataSource;
                        if (Tabla != null)
                        {
                            // Null parts become empty strings but the separating spaces stay; for
                            // example "ANA", null, "RUIZ", "PAZ" gives "ANA  RUIZ PAZ".
                            this.txtEmpleado.Text =Tabla[0].Nombre1 + " " + (Tabla[0].IsNombre2Null() ? "" : Tabla[0].Nombre2) + " " +Tabla[0].Apellido1 + " " + (Tabla[0].IsApellido2Null() ? "" : Tabla[0].Apellido2);
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Builds the Motor that every handler and CargarDatos rely on.
        /// </summary>
        private void InformacionBancariaUC_Init(object sender,EventArgs e)
        {
            this.Motor = new Motor ((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        override protected void OnInit (EventArgs e)
        {
            // Handlers must be attached before base.OnInit raises Init; otherwise the Init handler
            // never runs and Motor stays null.
            this.InitializeComponent ();
            base.OnInit (e);
        }
        private void InitializeComponent ()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler (this.txtCodEmpleado_TextChanged);
            this.txtCodBanco.TextChanged += new System.EventHandler (this.txtCodBanco_TextChanged);
            this.txtCodCiudad.TextChanged += new System.EventHandler (this.txtCodCiudad_TextChanged);
            this.btnAceptar.Click += new System.EventHandler (this.btnAceptar_Click);
            this.Load += new System.EventHandler (this.Page_Load);
            this.Init += new System.EventHandler (this.InformacionBancariaUC_Init);
        }
        /// <summary>
        /// The validation chain stops at the first failure, so only one message shows; an empty
        /// employee code together with a bad bank code reports only the employee. Format checks
        /// come before the existence lookups, so decimal.Parse only sees text that EsNumero
        /// accepted. Only when every check passes does it insert or update according to sModo.
        /// </summary>
        private void btnAceptar_Click (object sender,EventArgs e)
        {
            string resul1 = string.Empty;

            using (ClasesGeneralesBD BD = new ClasesGeneralesBD (this.Motor))
            {
                if (this.txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodEmpleado.Text))
                {
                    resul1 = "El Código del Empleado no es válido";
                }
                else if (this.txtCodBanco.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodBanco.Text))
                {
                    resul1 = "El Código del Banco no es válido";;
                }
                else if (this.txtCodCiudad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodCiudad.Text))
                {
                    resul1 = "El Código de la Ciudad no es válido";
                }
                else if (this.txtNumCuenta.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtNumCuenta.Text))
                {
                    resul1 = "El Numero de Cuenta no es válido";
                }
                else if (this.txtCedulaTutor.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCedulaTutor.Text))
                {
                    resul1 = "El Numero de Cedula no es válido";
                }
                else if (this.txtFechaIni.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha (this.txtFechaIni.Text))
                {
                    resul1 = "La Fecha Inicial no es válida";
                }
                else if (this.txtFechaFin.Text != "" && !EVROLIN.HG.Comun.Validar.EsFecha (this.txtFechaFin.Text))
                {
                    resul1 = "La Fecha Final no es válida";
                }
                else if (this.txtCodEmpleado.Text != "" && BD.ValidaEmpleado (decimal.Parse (this.txtCodEmpleado.Text)) == "")
                {
                    resul1 = "El Empleado no existe";
                }
                else if (this.txtCodBanco.Text != "" && BD.ValidaBanco (decimal.Parse (this.txtCodBanco.Text)) == "")
                {
                    resul1 = "El Banco no existe";
                }
                else if (this.txtCodCiudad.Text != "" && BD.ValidaCiudad (decimal.Parse (this.txtCodCiudad.Text)) == "")
                {
                    resul1 = "La Ciudad no existe";
                }
                else if (String.IsNullOrEmpty (txtNombre1.Text))
                {
                    resul1 = "El primer nombre no es válido";
                }
                else if (String.IsNullOrEmpty (txtApellido1.Text))
                {
                    resul1 = "El primer apellido no es válido";
                }
                else if (String.IsNullOrEmpty (txtApellido2.Text))
                {
                    resul1 = "El segundo apellido no es válido";
                }
                else if (String.IsNullOrEmpty (txtParentesco.Text))
                {
                    resul1 = "El Parentesco no es válido";
                }
                else if (String.IsNullOrEmpty (txtTutorFechaActoAdministrativo.Text))
                {
                    resul1 = "La fecha de Acto Administrativo no es válida";
                }
                else if (String.IsNullOrEmpty(txtTutorNumeroActoAdministrativo.Text))
                {
                    resul1 = "El Numero Acto Administrativo no es válido";
                }
                else if (string.IsNullOrEmpty(this.ddlTutorCodActoAdministrativo.SelectedItem.Value))
                {
                    resul1 = "El Acto Administrativo no es válido";
                }
                else if (string.IsNullOrEmpty(this.ddlCodTipoDocumento.SelectedItem.Value))
                {
                    resul1 = "El Tipo de Documento no es válido";
                }
            }
            // This is computed even when validation failed. An empty end date becomes
            // DBNull.Value, so the process layer receives a database null rather than an empty
            // string.
            object FechaFin;
            if (this.txtFechaFin.Text != "")
            {
                FechaFin = this.txtFechaFin.Text;
            }
            else
            {
                FechaFin = DBNull.Value;
            }

            if (resul1 == "")
            {
                try
                {
                    using (InformacionBancariaTutorPrc Rn = new InformacionBancariaTutorPrc (this.Motor))
                    {
                        string Pagina = "Default.aspx?IdMenu=" + this.Request["IdMenu"] + "&IdControl=PP/InformacionBancariaFltUC&IDMM=PPHVIB&Modo=I";                                    
                        // The employee code is taken from the text box, overwriting the value set
                        // on the first update-mode load.
                        this.dCodEmpleado = decimal.Parse (this.txtCodEmpleado.Text);
                        if (this.sModo == "I")
                        {
                            Rn.Insertar (this.dCodEmpleado,
                                        this.txtNumCuenta.Text,
                                        this.txtCedulaTutor.Text,
                                        this.txtNombre1.Text,
                                        this.txtNombre2.Text,
                                        this.txtApellido1.Text,
                                        this.txtApellido2.Text,
                                        this.txtParentesco.Text,
                                        decimal.Parse (this.txtCodBanco.Text),
                                        decimal.Parse (this.txtCodCiudad.Text),
                                        Fecha.ParseFecha (this.txtFechaIni.Text),
                                        FechaFin,
                                        decimal.Parse (this.ddlCodCuentaTipo.SelectedItem.Value),
                                        decimal.Parse(this.ddlTutorCodActoAdministrativo.SelectedItem.Value),
                                        Fecha.ParseFecha(this.txtTutorFechaActoAdministrativo.Text),
                                        this.txtTutorNumeroActoAdministrativo.Text,
                                        decimal.Parse(ddlCodTipoDocumento.SelectedItem.Value));

                            // Redirects only after Insertar returns.
                            this.RedireccionDesdeCRUD (Pagina,null,"S",null,null);
                        }
                        else if (this.sModo == "U")
                        {
                            Rn.Actualizar (this.dCodEmpleado,
                                       this.txtNumCuenta.Text,
                                        this.txtCedulaTutor.Text,
                                        this.txtNombre1.Text,
                                        this.txtNombre2.Text,
                                        this.txtApellido1.Text,
                                        this.txtApellido2.Text,
                                        this.txtParentesco.Text,
                                        decimal.Parse (this.txtCodBanco.Text),
                                        decimal.Parse (this.txtCodCiudad.Text),
                                        Fecha.ParseFecha (this.txtFechaIni.Text),
                                        FechaFin,
                                        decimal.Parse (this.ddlCodCuentaTipo.SelectedItem.Value),
                                        decimal.Parse (this.ddlTutorCodActoAdministrativo.SelectedItem.Value),
                                        Fecha.ParseFecha (this.txtTutorFechaActoAdministrativo.Text),
                                        this.txtTutorNumeroActoAdministrativo.Text,
                                        decimal.Parse (ddlCodTipoDocumento.SelectedItem.Value)
                                        );

                            // Redirects only after Actualizar returns.
                            this.RedireccionDesdeCRUD (Pagina,null,"S",null,null);
                        }
                        else
                        {
                            // With no recognised mode, nothing is saved and only this message is
                            // shown.
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                    }
                }
                catch (ApplicationException Ex)
                {
                    // Failures from Insertar, Actualizar or any parse in their arguments are
                    // reported here, and the user stays on the form.
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                        this.Motor,
                        Ex,
                        "PP",
                        "InformacionBancariaUC"
                        );
                }
                catch (Exception Ex)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                        this.Motor,
                        Ex,
                        "PP",
                        "InformacionBancariaUC"
                        );
                }
            }
            else
            {
                // A validation failure shows its single message and saves nothing.
                lblMensajes.Text = resul1;
            }
        }

        /// <summary>
        /// Resolves the typed employee code to a name and reports bad or unknown codes. When
        /// configuration entry 6149 reads "A" in any case, it also fixes the start date from the
        /// employee's vinculación and locks the start-date box.
        /// </summary>
        private void txtCodEmpleado_TextChanged (object sender,EventArgs e)
        {
            string resul1 = string.Empty;
            // Re-enabling first means a lock set by a previous code is lifted whenever the code
            // changes.
            this.txtFechaIni.Enabled = true;
            using (ClasesGeneralesBD BD = new ClasesGeneralesBD (this.Motor))
            {
                if (this.txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodEmpleado.Text))
                {
                    resul1 = BD.ValidaEmpleado (decimal.Parse (this.txtCodEmpleado.Text));
                }
            }
            // The label and name are cleared before the checks so a stale name or message never
            // remains.
            lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            string resul = "";
            if (this.txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodEmpleado.Text))
            {
                resul = "El Código del Empleado no es válido";
            }
            // Existence is judged only for a well-formed code, and the code treats an empty lookup
            // result as not found.
            if (resul == "" && this.txtCodEmpleado.Text != "")
            {
                if (resul1 == "")
                {
                    resul = "El Empleado no existe";
                }
                else
                {
                    this.txtEmpleado.Text = resul1;
                    if (this.Motor.LeerConfiguracion(6149, "N").Equals("A",StringComparison.OrdinalIgnoreCase))
                    {
                        using (InformacionBancariaPrc RnInformacionBancariaPrc = new InformacionBancariaPrc (this.Motor))
                        {
                            // This starts at the DateTime default, which equals DateTime.MinValue.
                            // ValidarFechaInicial overwrites it only when a vinculación date
                            // exists; otherwise that default is what the box and the alert show.
                            DateTime FechaFin = new DateTime();
                            // The date returned by ExisteVinculacion is passed as the entry date.
                            ValidarFechaInicial(decimal.Parse(txtCodEmpleado.Text), RnInformacionBancariaPrc.ExisteVinculacion(decimal.Parse(this.txtCodEmpleado.Text)), ref FechaFin);
                            txtFechaIni.Text = FechaFin.ToShortDateString();
                            this.txtFechaIni.Enabled = false;
                            // The registered script alerts the user with the computed start date.
                            Page.RegisterStartupScript("Ventana", "<script> alert('La fecha inicial sera " + FechaFin.ToShortDateString() + ".'); </Script>");
                        }
                    }
                }
            }
            lblMensajes.Text = resul;
        }

        /// <summary>
        /// Picks ValidarFechaXVinculacion in insert mode and ValidarFechaXVinculacionActualiza for
        /// any other mode. FechaSalida is left unchanged when ExisteVinculacion returns
        /// DateTime.MinValue. sModo is already set because Load runs before postback change events.
        /// </summary>
        private void ValidarFechaInicial(decimal CodEmpleado, DateTime FechaEntrada, ref DateTime FechaSalida)
        {
            using (InformacionBancariaPrc RnInformacionBancariaPrc = new InformacionBancariaPrc(this.Motor))
            {
                if (sModo.Equals("I"))
                {
                    if (RnInformacionBancariaPrc.ExisteVinculacion(decimal.Parse(this.txtCodEmpleado.Text)) != DateTime.MinValue)
                        FechaSalida = RnInformacionBancariaPrc.ValidarFechaXVinculacion(decimal.Parse(txtCodEmpleado.Text), FechaEntrada);
                }
                else
                {
                    if (RnInformacionBancariaPrc.ExisteVinculacion(decimal.Parse(this.txtCodEmpleado.Text)) != DateTime.MinValue)
                        FechaSalida = RnInformacionBancariaPrc.ValidarFechaXVinculacionActualiza(decimal.Parse(txtCodEmpleado.Text), FechaEntrada);
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as the employee handler without the date logic. For example,
        /// "abc" gives "El Código del Banco no es válido", an unknown numeric code gives "El Banco
        /// no existe", and a found code puts the bank name in txtBanco and clears the label.
        /// </summary>
        private void txtCodBanco_TextChanged (object sender,EventArgs e)
        {
            string resul1 = "";
            using (ClasesGeneralesBD BD = new ClasesGeneralesBD (this.Motor))
            {
                if (this.txtCodBanco.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodBanco.Text))
                {
                    resul1 = BD.ValidaBanco (decimal.Parse (this.txtCodBanco.Text));
                }
            }
            // The label is cleared and then set at the end, so an empty result leaves no message.
            lblMensajes.Text = "";
            this.txtBanco.Text = "";
            string resul = "";
            if (this.txtCodBanco.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodBanco.Text))
            {
                resul = "El Código del Banco no es válido";
            }
            if (resul == "" && this.txtCodBanco.Text != "")
            {
                if (resul1 == "")
                {
                    resul = "El Banco no existe";
                }
                else
                {
                    this.txtBanco.Text = resul1;
                }
            }
            lblMensajes.Text = resul;
        }
        /// <summary>
        /// Follows the same validation and lookup pattern for the city code, filling txtCiudad with
        /// the name when it is found.
        /// </summary>
        private void txtCodCiudad_TextChanged (object sender,EventArgs e)
        {
            string resul1 = "";
            using (ClasesGeneralesBD BD = new ClasesGeneralesBD (this.Motor))
            {
                if (this.txtCodCiudad.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodCiudad.Text))
                {
                    resul1 = BD.ValidaCiudad (decimal.Parse (this.txtCodCiudad.Text));
                }
            }
            lblMensajes.Text = "";
            this.txtCiudad.Text = "";
            string resul = "";
            if (this.txtCodCiudad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero (this.txtCodCiudad.Text))
            {
                resul = "El Código de la Ciudad no es válido";
            }
            if (resul == "" && this.txtCodCiudad.Text != "")
            {
                if (resul1 == "")
                {
                    resul = "La Ciudad no existe";
                }
                else
                {
                    this.txtCiudad.Text = resul1;
                }
            }
            lblMensajes.Text = resul;
        }

        /// <summary>
        /// Fills the form only when the lookup returns exactly one row; zero rows leave the fields
        /// blank without a message. It locks the employee code box and its lookup button so the key
        /// cannot change in update mode. Errors are reported in the label rather than thrown.
        /// </summary>
        public void CargarDatos (decimal CodEmpleado,string NumCuenta)
        {
            try
            {
                using (ClasesGeneralesBD BD = new ClasesGeneralesBD (this.Motor))
                using (InformacionBancariaTutorBD Rn = new InformacionBancariaTutorBD(this.Motor))
                {
                    Rn.Seleccionar(CodEmpleado,NumCuenta);
                    InformacionBancariaTutorDs.InformacionBancariaTutor_TPPDataTable Datos = (InformacionBancariaTutorDs.InformacionBancariaTutor_TPPDataTable) Rn.DataSource;
                    if (Datos.Rows.Count == 1)
                    {
                        InformacionBancariaTutorDs.InformacionBancariaTutor_TPPRow Row = (InformacionBancariaTutorDs.InformacionBancariaTutor_TPPRow) Datos.Rows[0];
                        this.txtCodEmpleado.Text = CodEmpleado.ToString();
                        this.txtCodEmpleado.ReadOnly = true;
                        this.btnCodEmpleado.Enabled = false;
                        // Display names come from the same ValidaEmpleado, ValidaBanco and
                        // ValidaCiudad calls the text-changed handlers use.
                        this.txtEmpleado.Text = BD.ValidaEmpleado(CodEmpleado);
                        this.txtNombre1.Text = Row.Nombre1.ToString();
                        this.txtNombre2.Text = Row.IsNombre2Null() ? "" : Row.Nombre2.ToString();
                        this.txtApellido1.Text = Row.Apellido1.ToString();
                        this.txtApellido2.Text = Row.Apellido2.ToString();
                        // When no item has the stored value, FindByValue returns null, IndexOf
                        // gives -1, and setting SelectedIndex to -1 clears the selection.
                        this.ddlCodTipoDocumento.SelectedIndex = this.ddlCodTipoDocumento.Items.IndexOf(this.ddlCodTipoDocumento.Items.FindByValue(Row.CodTipoDocumento.ToString()));
                        this.txtCedulaTutor.Text = Row.CedulaTutor.ToString();
                        this.txtParentesco.Text = Row.Parentesco.ToString();
                        this.txtCodBanco.Text = Row.CodBanco.ToString();
                        this.txtBanco.Text = BD.ValidaBanco(decimal.Parse(this.txtCodBanco.Text));
                        this.txtTutorFechaActoAdministrativo.Text = Row.ActoAdministrativoFecha.ToShortDateString();
                        this.ddlTutorCodActoAdministrativo.SelectedIndex = this.ddlTutorCodActoAdministrativo.Items.IndexOf(this.ddlTutorCodActoAdministrativo.Items.FindByValue(Row.ActoAdministrativoTipo.ToString()));
                        this.txtTutorNumeroActoAdministrativo.Text = Row.ActoAdministrativoNumero.ToString();
                        this.txtCodCiudad.Text = Row.CodCiudad.ToString();
                        this.txtCiudad.Text = BD.ValidaCiudad(decimal.Parse(this.txtCodCiudad.Text));
                        this.txtNumCuenta.Text = Row.NumCuenta;
                        this.txtFechaIni.Text = Row.FechaInicio.ToShortDateString();
                        // A null end date leaves the box as it was, which is empty on the first
                        // load.
                        if (!Row.IsFechaFinNull())
                            this.txtFechaFin.Text = Row.FechaFin.ToShortDateString();
                        this.ddlCodCuentaTipo.SelectedIndex = this.ddlCodCuentaTipo.Items.IndexOf(this.ddlCodCuentaTipo.Items.FindByValue(Row.CodCuentaTipo.ToString()));
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                // Load errors are reported like the others, so the page still renders with
                // whatever fields were filled before the failure.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                    this.Motor,
                    Ex,
                    "PP",
                    "InformacionBancariaUC"
                    );
            }
            catch (Exception Ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch (
                    this.Motor,
                    Ex,
                    "PP",
                    "InformacionBancariaUC"
                    );
            }
        }
    }
}
