/*
 * Login user control for the EL site. It reads the entity from the "Ent" request parameter, builds
 * that entity's database connection (CrearConexion) and signs the user in by one of several paths:
 * a redirect from the remembered entity cookie, the LDAP header when ActivoLDAP is "S", an
 * encrypted SSO token, the employee form (btnAceptar) or the external-user form (btnIngresarUE).
 * Both buttons first pass a reCAPTCHA v3 check unless the Captcha setting is "N". Each successful
 * path stores Certificado, Usuario and EsUsuarioExterno in the session and ends with
 * FormsAuthentication.RedirectFromLoginPage. The Certificado and Motor fields are rebuilt on every
 * request, and each method that uses Motor relies on CrearConexion or the LDAP block having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using EvbeLio.EL.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Specialized;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;

namespace EvbeLio.EL
{
    /// <summary>
    /// Abstract code-behind for the .ascx markup; ASP.NET fills the protected control fields from
    /// the markup controls that carry the same IDs.
    /// </summary>
    public abstract class DatoDigitalVisualizarUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtClave;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Label lblUsuario;

        protected System.Web.UI.WebControls.Label lblEtiquetaAsociar;
        protected System.Web.UI.WebControls.Label lblEtiquetaAsociarTitulo;

        protected System.Web.UI.WebControls.TextBox txtUsuario;
        /// <summary>
        /// Hidden and HTML inputs of the external-user form; ProcesarIngresoUE reads their Value,
        /// and the identification type, employee code and reason fields go through
        /// Convert.ToDecimal, so they must hold numbers.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtMotivoAccesoUE;
        protected System.Web.UI.HtmlControls.HtmlInputHidden txtTipoIdentificacionUE;
        protected System.Web.UI.HtmlControls.HtmlInputText txtIdentificacionUE;
        protected System.Web.UI.HtmlControls.HtmlInputText txtCodEmpleadoUE;
        protected System.Web.UI.HtmlControls.HtmlInputPassword txtClaveUE;
        protected System.Web.UI.WebControls.Button btnIngresarUE;
        /// <summary>
        /// Shown only on the first load and only when the CCAFP_ONOFF setting is "S"; hidden
        /// otherwise.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl containerCheckboxAFP;
        /// <summary>
        /// Takes the entity logo from ~/img/{Ent}.jpg.
        /// </summary>
        protected System.Web.UI.WebControls.Image ImgLogoEntidad;
        #region Campos/Propiedades

        /// <summary>
        /// Value of the Captcha app setting; only the exact text "N" skips the check, so any other
        /// value, or a missing key (null), turns the check on.
        /// </summary>
        protected string sCaptchaEnabled = "";
        /// <summary>
        /// Third argument of Motor.Seguridad.ValidaEmpleado; nothing in this class sets it to true.
        /// </summary>
        bool bCambiar = false;

        #endregion
        #region [region] Eventos

        protected DatoDigitalVisualizarUC()
        {

        }

        #region Eventos Pagina/Controles

        /// <summary>
        /// Rebuilt per request by CrearConexion or the LDAP block; Motor wraps Certificado, and on
        /// success Certificado is stored in Session["Certificado"].
        /// </summary>
        private Certificado Certificado;
        private Motor Motor;

        string sEntidad = "";

        /// <summary>
        /// Connection values filled either by CrearConexion or by the LDAP block; sClaveBD is
        /// decrypted with cl twice, once from the app setting and again after Seguridad.Conexion
        /// replaces it with the entity's own value.
        /// </summary>
        string cl, sEnt, sUsuario, sCadenaConexion, sUsuarioBD, sClaveBD, sValidar;
        protected string ReCaptchaLlavePublica;  // Pública
        /// <summary>
        /// Static so that the static ValidateCaptcha can read it, which means every instance in the
        /// process shares it; ReCaptchaLlavePublica starts null on each new control instance, so
        /// both keys are read again on every load.
        /// </summary>
        private static string ReCaptchaLlavePrivada;  // Privada (solo servidor)
        /// <summary>
        /// One text for every case in which IdentificarEmpleado finds no employee for the typed
        /// login.
        /// </summary>
        private const string MENSAJE_ERROR_AUTH = "Usuario o Clave incorrectos";

        /// <summary>
        /// Numeric codes from app settings, cast to EnumTipoBD and EnumProveedorBD when Certificado
        /// is built.
        /// </summary>
        int iTipoBD, iProveedorBD;
        private System.Configuration.AppSettingsReader configurationAppSettings;

        /// <summary>
        /// Runs the automatic paths in order (cookie redirect, label setup, LDAP, password message,
        /// token), then the first-load AFP switch; the LDAP and token paths finish with a redirect
        /// when they succeed.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            sCaptchaEnabled = System.Configuration.ConfigurationManager.AppSettings["Captcha"];
            if (string.IsNullOrWhiteSpace(ReCaptchaLlavePublica))
            {
                ReCaptchaLlavePublica = System.Configuration.ConfigurationManager.AppSettings["ReCaptchaLlavePublica"];
                ReCaptchaLlavePrivada = System.Configuration.ConfigurationManager.AppSettings["ReCaptchaLlavePrivada"];
            }

            configurationAppSettings = new System.Configuration.AppSettingsReader();

            #region Autologin via cookie
            String strEntidad = null;

            HttpCookie httpCookie = Request.Cookies["HELEntidad"];
            // Remembered entity: when the request has no Ent but the HELEntidad cookie (written on
            // every successful login) holds a value, the user is sent to Ingresar.aspx?Ent=value;
            // the one-argument Response.Redirect ends the response, so nothing below runs for that
            // request.
            if (
                String.IsNullOrWhiteSpace(this.Page.Request.Params["Ent"])
                && httpCookie != null
                && !String.IsNullOrWhiteSpace(httpCookie.Value)
                )
            {
                strEntidad = httpCookie.Value;
                Response.Redirect("Ingresar.aspx?Ent=" + strEntidad);
            }
            #endregion

            #region Ingreso Normal

            if (!string.IsNullOrWhiteSpace(this.Page.Request.Params["Ent"]))
            {
                // The entity code drives the logo, the connection lookup in CrearConexion and the
                // entity check of the SSO token.
                sEnt = this.Page.Request.Params["Ent"];

                ImgLogoEntidad.ImageUrl = this.Page.ResolveUrl("~/img/" + sEnt + ".jpg");

                // This local hides the field of the same name; "1" means CrearConexion failed and
                // has already written the reason to lblMensaje.
                string sValidar = CrearConexion();
                if (sValidar != "1")
                {
                    try
                    {
                        // Emptied first so a failure in the reads below leaves it blank only until
                        // the catch sets "Documento".
                        lblUsuario.Text = string.Empty; //No mostrar error
                        
                        using (SeguridadBD utilidades = new SeguridadBD(Motor))
                        {
                            // Security setting 14 says what the user types in the login box; here
                            // it defaults to "D", while ProcesarIngreso reads the same setting
                            // with default "C". Example: a stored "P" shows "Código Pensionado";
                            // an unknown code shows "Documento".
                            switch (utilidades.LeerConfiguracionSeguridad(14, "D"))
                            {
                                case "D":
                                    lblUsuario.Text = "Documento";
                                    break;
                                case "C":
                                    lblUsuario.Text = "Código Empleado";
                                    break;
                                case "A":
                                    lblUsuario.Text = "Usuario";
                                    break;
                                case "P":
                                    lblUsuario.Text = "Código Pensionado";
                                    break;
                                default:
                                    lblUsuario.Text = "Documento";
                                    break;
                            }
                        }
                       

                        // Setting 6425 equal to "S" marks a pensioner installation; the same
                        // setting fills Session["EsUsuarioPensionado"] at login.
                        EnumTipoEntidadUsuarioExterno entidad = Motor.LeerConfiguracion(6425, "N") == "S" ? EnumTipoEntidadUsuarioExterno.Pensionado : EnumTipoEntidadUsuarioExterno.Empleado;
                        if (entidad == EnumTipoEntidadUsuarioExterno.Pensionado)
                        {
                            lblEtiquetaAsociar.Text = "Pensionado";
                            lblEtiquetaAsociarTitulo.Text = "Pensionado"; 
                            txtCodEmpleadoUE.Attributes["placeholder"] = "Identificacion del Pensionado";
                            txtCodEmpleadoUE.Attributes["placeholder"] = "Identificacion del Pensionado";
                        }


                    }
                    catch (Exception excepcion)
                    {
                        lblUsuario.Text = "Documento";
                    }
                }
            }
            else
                sEnt = " la Entidad";

            //Integracion LDAP (SSO)
            this.Page.Session["IdUsuario"] = "";
            // Integrated login flag; GetValue throws when the ActivoLDAP key is absent, and the
            // catch leaves the flag false.
            bool Activido = false;

            try
            {
                Activido = (configurationAppSettings.GetValue("ActivoLDAP", typeof(System.String)).ToString() == "S");
            }
            catch
            {
                //No existe el Key ActivoLDAP
            }

            if (Activido)
            {
                try
                {
                    String OrOsso = Request.ServerVariables["HTTP_OSSO_USER_DN"];
                    this.Page.Session["ReferenciaLDAP"] = Request.ServerVariables["HTTP_REFERER"];

                    String[] Partes = OrOsso.Split(',');
                    String[] Usuario = Partes[0].Split('=');
                    String[] Datos = Usuario[1].Split('@');
                    String[] Datos1 = Datos[1].Split('.');

                    sEntidad = Datos1[0];
                    // The comparison ignores case, so an entity of "Humano" also maps the user to
                    // "humano".
                    if (sEntidad.ToLower() == "humano")
                        sUsuario = "humano";
                    else
                        sUsuario = Usuario[1];

                    String Usuario1 = Usuario[1];
                    // Same reads as in CrearConexion, but the entity comes from the header instead
                    // of the Ent parameter.
                    sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(System.String)).ToString();
                    sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(System.String)).ToString();
                    cl = "CLAVE_DESENCRIPTADO_PLACEHOLDER";
                    sClaveBD = SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(System.String)).ToString(), cl);
                    iTipoBD = Int32.Parse(configurationAppSettings.GetValue("TipoBD", typeof(System.Int32)).ToString());
                    iProveedorBD = Int32.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(System.Int32)).ToString());

                    Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEntidad, Request.UserHostAddress, this.GetIPAddress(), this.GetIPClient(), 1);
                    Motor = new Motor(Certificado);

                    //Conexion a Base de Datos
                    sValidar = Motor.Seguridad.Conexion(sEntidad, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);
                    // An empty result means the entity was found; the ref values now hold its
                    // connection data, whose password is decrypted again before Certificado is
                    // reconfigured and Motor rebuilt.
                    if (sValidar == "")
                    {
                        sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);
                        Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);
                        Motor = new Motor(Certificado);

                        String Argumento = "";
                        using (ValidaUsuarioLdapBD ValidarLDAP = new ValidaUsuarioLdapBD(this.Motor))
                        {
                            // EmpleadoLDAP maps the full LDAP user name to the employee login; an
                            // empty result turns into the "El Empleado No Existe" message.
                            Argumento = ValidarLDAP.EmpleadoLDAP(Usuario1);
                        }

                        if (Argumento == "")
                            sValidar = "El Empleado No Existe";

                        if (sValidar == "")
                        {
                            // Argument false makes the forms-auth cookie last only for the browser
                            // session; RedirectFromLoginPage then sends the user to the return URL
                            // or the default page.
                            this.Certificado.Usuario = Argumento;
                            this.Page.Session["Certificado"] = this.Certificado;

                            Session["IdUsuario"] = Usuario[1].ToString();
                            Session["Usuario"] = Argumento;
                            Session["EsUsuarioExterno"] = false;

                            System.Web.Security.FormsAuthentication.RedirectFromLoginPage(Argumento.ToString(), false);
                        }
                        else
                        {
                            lblMensaje.Text = "Autenticacion integrada activada<BR>" + sValidar;
                        }
                    }
                }
                catch (Exception error)
                {
                    // Any failure in the integrated login is logged, a plain text reply is written
                    // and Response.End stops the page.
                    UtilHG.EventoCatch(error);
                    Response.Write("Error intentando SSO.");
                    Response.End();
                }
            }
            #endregion
            #region Auto Login

            // Set elsewhere after a password change: "R" shows "actualizada" and any other value
            // "asignada"; it is cleared so the alert shows once.
            if (Session["MensajeClave"] != null)
            {
                Response.Write(@"<script>alert('La contraseña ha sido " + (Session["MensajeClave"].Equals("R") ? "actualizada" : "asignada") + " correctamente')</script>");
                Session["MensajeClave"] = null;
            }

            #region AutoLogin por token

            // Token login needs Ent, because the Motor it reads was built by CrearConexion in the
            // Ent branch above.
            if (!string.IsNullOrWhiteSpace(this.Page.Request.Params["Ent"]))
            {
                // Setting 6500 equal to "S" enables token login; when it is off, a token that is
                // present only produces a message.
                string activoSSO = Motor.LeerConfiguracion(6500, "N");
                if (activoSSO.Equals("S") && !string.IsNullOrWhiteSpace(this.Page.Request.Params["token"]))
                {
                    string token = this.Page.Request.Params["token"];
                    // The token is decrypted, then Base64-decoded to UTF-8 JSON read as
                    // UsuarioSSO_MH; a malformed token throws here, and Page_Load has no catch
                    // around it.
                    string tokenDesencriptado = Encriptar.Desencripta(token);
                    bool ingresarUsuario = false;

                    byte[] bytes = Convert.FromBase64String(tokenDesencriptado);
                    UsuarioSSO_MH usuarioSSO = JsonConvert.DeserializeObject<UsuarioSSO_MH>(Encoding.UTF8.GetString(bytes));

                    // documento must parse as a decimal, since it is the employee code checked and
                    // stored as the user.
                    decimal codigoUsuario = decimal.Parse(usuarioSSO.documento);
                    // SingleSignOnPrc writes the entity and the day of issue (dd-MM-yyyy) into the token: it holds for both only
                    if (usuarioSSO.entidad == sEnt && usuarioSSO.fecha == DateTime.Now.ToString("dd-MM-yyyy"))
                        using (EmpleadoPrc empleado = new EmpleadoPrc(Motor))
                            ingresarUsuario = empleado.ValidarEmpleadoSSO(codigoUsuario);

                    if (ingresarUsuario)
                    {
                        this.Certificado.Usuario = codigoUsuario.ToString();
                        this.Page.Session["Certificado"] = this.Certificado;
                        Session["Usuario"] = codigoUsuario.ToString();
                        Session["EsUsuarioExterno"] = false;

                        using (EmpleadoBD empleadoBD = new EmpleadoBD(Motor))
                        {
                            // Display name is NOMBRE1 plus NOMBRE2 when present, lower-cased.
                            // Example: "ANA" and "MARIA" give "ana maria"; a blank NOMBRE2 gives
                            // "ana".
                            Empleado_MPP entidad = empleadoBD.SeleccionarModelo(codigoUsuario);
                            Session["UsuarioNombre"] = (entidad.NOMBRE1 + (!string.IsNullOrWhiteSpace(entidad.NOMBRE2) ? $" {entidad.NOMBRE2}" : string.Empty)).ToLower();
                        }

                        // The culture is cloned and its patterns stored for later pages. Example:
                        // "dd/MM/yyyy" and "hh:mm tt" give FormatoFechaHora "dd/MM/yyyy hh:mm tt".
                        System.Globalization.CultureInfo formatoFecha = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
                        Session["Formato"] = formatoFecha.DateTimeFormat.ShortDatePattern;
                        Session["FormatoFechaHora"] = Session["Formato"] + " " + formatoFecha.DateTimeFormat.ShortTimePattern;
                        // Expiry DateTime.MaxValue keeps the entity cookie that drives the
                        // redirect at the top of Page_Load.
                        HttpCookie cookieLogin = new HttpCookie("HELEntidad", this.Motor.Certificado.Entidad);
                        cookieLogin.Expires = DateTime.MaxValue;
                        System.Web.HttpContext.Current.Response.Cookies.Add(cookieLogin);
                        System.Web.Security.FormsAuthentication.RedirectFromLoginPage(codigoUsuario.ToString(), false);
                    }
                    else
                    {
                        lblMensaje.Text = "Usuario no tiene activado el acceso por SSO";
                    }
                }
                else
                {
                    // A token came in while setting 6500 is not "S".
                    if (!string.IsNullOrWhiteSpace(this.Page.Request.Params["token"]))
                    {
                       
                       lblMensaje.Text = "Token no valido, el ingreso por SSO no activado";
                    }
                }
            }
            #endregion


            #endregion

            if (!IsPostBack)
            {
                if (!string.IsNullOrWhiteSpace(this.Page.Request.Params["Ent"]))
                {
                    // Hidden by default; LeerConfiguracion2 reads the setting by its text key, and
                    // only "S" shows the block.
                    containerCheckboxAFP.Visible = false;

                    //Comprueba si la parametrizacion de la consolidacion global esta activa
                    string LECCIONONLINEAFP = Motor.LeerConfiguracion2("CCAFP_ONOFF", "N");

                    if (LECCIONONLINEAFP == "S")
                    { 
                        containerCheckboxAFP.Visible = true;
                    }


                }
            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the Load and Click handlers are
        /// attached before those events fire.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Each button renders as a plain button whose client script runs first; with
        /// UseSubmitBehavior false ASP.NET appends its postback call after OnClientClick, so
        /// onButtonClick returning false stops the postback.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            btnAceptar.UseSubmitBehavior = false;
            btnAceptar.OnClientClick = String.Format("return onButtonClick('{0}', '{1}');", btnAceptar.ClientID, btnAceptar.UniqueID);

            btnIngresarUE.UseSubmitBehavior = false;
            btnIngresarUE.OnClientClick = String.Format("return onButtonClick('{0}', '{1}');", btnIngresarUE.ClientID, btnIngresarUE.UniqueID);
        }

        #endregion

        #region Web Form Designer generated code

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.btnIngresarUE.Click += new System.EventHandler(this.btnIngresarUE_Click);
        }
        #endregion
        
        /// <summary>
        /// Pulsación del botón btnAceptar
        /// </summary>
        /// <param name="sender">lo que produjo la de la pulsacion del botón</param>
        /// <param name="e">Argumento del evento</param>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Employee login: the captcha check, when it is on, must pass before ProcesarIngreso
            // runs.
            lblMensaje.ForeColor = System.Drawing.Color.Red;
            bool valid = false;


            if(sCaptchaEnabled == "N")
            {
                ProcesarIngreso();
            }
            else
            {
                try
                {
                    
                    // reCAPTCHA token posted by the client script; Request.Form looks keys up
                    // without regard to case.
                    string token = Request.Form["g-Recaptcha-Response"];
                    float minScore;
                    try
                    {
                        // Parsed with the invariant culture, so "0.7" works on any server culture.
                        // A missing key (null), text such as "0,7", or a value outside 0 to 1 such
                        // as "1.5" all fall back to 0.5.
                        minScore = float.Parse(System.Configuration.ConfigurationManager.AppSettings["CaptchaMinScore"],
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture);
                        if (minScore < 0f || minScore > 1f)
                            minScore = 0.5f;
                    }
                    catch
                    {
                        minScore = 0.5f;
                    }
                    // Must match the action the client sent with the token; ValidateCaptcha
                    // compares the two without regard to case.
                    var action = "login";
                    var secretKey = ReCaptchaLlavePrivada;

                    var result = ValidateCaptcha(token, action, minScore);
                    valid = result.IsValid;
                    if (!result.IsValid)
                    {
                        lblMensaje.Text = $"Validación de Seguridad fallida: {result.Reason}";
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // After an exception valid stays false, so the last else below replaces
                    // ex.Message with the generic text.
                    UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }

                if(valid)
                    ProcesarIngreso();
                else
                    lblMensaje.Text = "La validación de seguridad no es válida";
            }

        }

        /// <summary>
        /// Runs after the captcha: connects, turns the typed login into an employee code, checks
        /// the password, then fills the session, cookie and audit trail and redirects.
        /// </summary>
        private void ProcesarIngreso()
        {
            // CrearConexion returns "" on success and "1" on failure, having set lblMensaje in
            // that case.
            string sValidar = CrearConexion();
            if (sValidar != "1")
            {
                string sResultado;
                decimal vlrNumero;

                try
                {
                    String LoginUsuario = this.txtUsuario.Text;
                    String TipoIntroUsuario;

                    using (SeguridadBD utilidades = new SeguridadBD(Motor))
                    {
                        // Security setting 14 with default "C" tells IdentificarEmpleado how to
                        // read the login (document, code, user, pensioner); it returns the
                        // employee code as text, or "" when nothing matches.
                        TipoIntroUsuario = utilidades.LeerConfiguracionSeguridad(14, "C"); //codigo configuracion de tipo de usuario
                    }

                    //Se procesa la autenticación del usuario
                    using (ValidaUsuarioLdapBD ValidarUsuario = new ValidaUsuarioLdapBD(this.Motor))
                    {
                        sResultado = ValidarUsuario.IdentificarEmpleado(LoginUsuario, TipoIntroUsuario);

                        if (sResultado != "")
                            vlrNumero = decimal.Parse(sResultado);
                        else
                        {
                            this.lblMensaje.Text = MENSAJE_ERROR_AUTH;
                            return;
                        }
                    }
                }
                catch (Exception error)
                {
                    this.lblMensaje.Text = "Error al Identificar al Empleado." + error.Message;
                    return;
                }

                try
                {
                    // The typed password is encrypted with Motor.Seguridad.Encriptar before the
                    // check; an empty result means success, and any other text is shown to the
                    // user as is.
                    sResultado = Motor.Seguridad.ValidaEmpleado(vlrNumero, Motor.Seguridad.Encriptar(txtClave.Text), bCambiar, false);
                    if (sResultado == "")
                    {
                        this.Certificado.Usuario = vlrNumero.ToString();
                        this.Page.Session["Certificado"] = this.Certificado;
                        Session["Usuario"] = vlrNumero.ToString();
                        Session["EsUsuarioExterno"] = false;

                        using (EmpleadoBD empleadoBD = new EmpleadoBD(Motor))
                        {
                            Empleado_MPP entidad = empleadoBD.SeleccionarModelo(vlrNumero);
                           
                            // The short name holds the first names only, and the full name adds
                            // the surnames that are not blank, all lower case. Example: "ANA", "",
                            // "RUIZ", "PAZ" give "ana" and "ana ruiz paz".
                            Session["UsuarioNombre"] = (entidad.NOMBRE1 + (!string.IsNullOrWhiteSpace(entidad.NOMBRE2) ? $" {entidad.NOMBRE2}" : string.Empty)).ToLower();
                            Session["UsuarioNombreCompleto"] = (entidad.NOMBRE1 + (!string.IsNullOrWhiteSpace(entidad.NOMBRE2) ? $" {entidad.NOMBRE2}" : string.Empty)
                            + (!string.IsNullOrWhiteSpace(entidad.APELLIDO1) ? $" {entidad.APELLIDO1}" : string.Empty)
                            + (!string.IsNullOrWhiteSpace(entidad.APELLIDO2) ? $" {entidad.APELLIDO2}" : string.Empty)).ToLower();
                        }

                        System.Globalization.CultureInfo formatoFecha = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
                        Session["Formato"] = formatoFecha.DateTimeFormat.ShortDatePattern;
                        Session["FormatoFechaHora"] = Session["Formato"] + " " + formatoFecha.DateTimeFormat.ShortTimePattern;
                        // Same setting 6425 that switches the labels to pensioner in Page_Load.
                        Session["EsUsuarioPensionado"] = Motor.LeerConfiguracion(6425, "N") == "S";

                        HttpCookie cookieLogin = new HttpCookie("HELEntidad", this.Motor.Certificado.Entidad);
                        cookieLogin.Expires = DateTime.MaxValue;
                        System.Web.HttpContext.Current.Response.Cookies.Add(cookieLogin);

                        //Auditoria
                        var parametros = Motor.Auditoria.SerializarObjetoJson(new { CodigoEmpleado = vlrNumero });

                        // Audit trail under module "EL", action "IniciarSesion", with the employee
                        // code serialized as JSON.
                        Motor.Auditoria.Pista("EL", "IniciarSesion", "S", parametros);


                        System.Web.Security.FormsAuthentication.RedirectFromLoginPage(vlrNumero.ToString(), false);
                    }
                    else
                    {
                        this.lblMensaje.Text = sResultado;
                    }
                }
                catch (Exception excepcion)
                {
                    // Errors from the password check or the session setup are shown as their
                    // message, and no redirect happens.
                    this.lblMensaje.Text = excepcion.Message;

                }
            }
        }

        /// <summary>
        /// Función para validar el captcha desde el servidor y extraer el score
        /// </summary>
        public static CaptchaValidationResult ValidateCaptcha(string token, string expectedAction, float threshold = 0.5f)
        {
            // The result starts invalid, and each check that fails returns at once with a
            // user-facing Reason.
            var result = new CaptchaValidationResult { IsValid = false, Reason = null };

            // A blank token fails without any network call.
            if (string.IsNullOrWhiteSpace(token))
            {
                result.Reason = "No logramos completar la verificación de seguridad. Por favor, inténtalo otra vez.";
                return result;
            }

            try
            {
                // Posts secret and response as form fields to the reCAPTCHA siteverify endpoint
                // and reads the JSON reply into RecaptchaV3Response.
                using (var wc = new WebClient())
                {
                    // Recomendado: HTTPS
                    var url = "https://www.google.com/recaptcha/api/siteverify";

                    var values = new NameValueCollection();
                    values["secret"] = ReCaptchaLlavePrivada;
                    values["response"] = token;

                    // POST x-www-form-urlencoded
                    var responseBytes = wc.UploadValues(url, "POST", values);
                    var json = Encoding.UTF8.GetString(responseBytes);

                    var data = JsonConvert.DeserializeObject<RecaptchaV3Response>(json);

                    if (data == null)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }

                    // success false means the service rejected the token or the secret.
                    if (!data.success)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }

                    // Extra: validar que el action corresponde (anti-replay)
                    if (!string.Equals(data.action, expectedAction, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Reason = "No se pudo completar la acción.Intenta nuevamente.";
                        return result;
                    }

                    // v3: usar score
                    if (data.score < threshold)
                    {
                        result.Reason ="No pudimos confirmar la verificación. Asegúrate de no usar bloqueadores y vuelve a intentar";
                        return result;
                    }
                    // Only a reply that passes all three checks reaches this line.
                    result.IsValid = true; result.Reason = "OK";
                    return result;
                }
            }
            catch (TaskCanceledException)
            {
                result.Reason = "La verificación tardó más de lo esperado. Inténtalo nuevamente.";
                return result;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a network error from the POST, returns its message
                // prefixed with "Excepción: ".
                result.Reason = "Excepción: " + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// Connects in two steps: Certificado is first built from the app settings and the Ent
        /// value, then Seguridad.Conexion looks the entity up and overwrites the ref connection
        /// values; those are decrypted, applied with Reconfigurar, and Motor is built again. It
        /// returns "" on success and "1" on any failure, with the message in lblMensaje.
        /// </summary>
        private String CrearConexion()
        {
            try
            {
                System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();

                sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(System.String)).ToString();
                sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(System.String)).ToString();
                cl = "CLAVE_DESENCRIPTADO_PLACEHOLDER";
                sClaveBD = SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(System.String)).ToString(), cl);
                iTipoBD = Int32.Parse(configurationAppSettings.GetValue("TipoBD", typeof(System.Int32)).ToString());
                iProveedorBD = Int32.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(System.Int32)).ToString());

                // The client address is passed three ways: Request.UserHostAddress, the
                // forwarded-aware GetIPAddress and GetIPClient.
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEnt, Request.UserHostAddress, this.GetIPAddress(), this.GetIPClient(), 1);
                Motor = new Motor(Certificado);

                //Conexion a Base de Datos
                sValidar = Motor.Seguridad.Conexion(sEnt, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);
                if (sValidar != "")
                {
                    lblMensaje.Text = sValidar;
                    return "1";
                }

                sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);
                Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);
                Motor = new Motor(Certificado);
                return "";
            }
            catch (Exception excepcion)
            {
                lblMensaje.Text = excepcion.Message;
                return "1";
            }
        }

        protected string GetIPAddress()
        {
            var iPAddress = System.Web.HttpContext.Current;
            string clientIPAddress = iPAddress.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (!String.IsNullOrEmpty(clientIPAddress))
            {
                string[] clientIPAddresses = clientIPAddress.Split(',');
                if (clientIPAddresses.Length > 0)
                {
                    return clientIPAddresses[0];
                }
            }

            return iPAddress.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Reads the same value as Request.UserHostAddress, through HttpContext.Current.
        /// </summary>
        protected string GetIPClient()
        {
            return System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
        }

        #region Datos Digitales
        /// <summary>
        /// Same captcha flow as btnAceptar_Click, leading to the external-user login.
        /// </summary>
        protected void btnIngresarUE_Click(object sender, System.EventArgs e)
        {
            lblMensaje.ForeColor = System.Drawing.Color.Red;
            bool valid = false;
            if (sCaptchaEnabled == "N")
            {
                ProcesarIngresoUE();
            }
            else
            {
                try
                {

                    string token = Request.Form["g-Recaptcha-Response"];
                    float minScore;
                    try
                    {
                        minScore = float.Parse(System.Configuration.ConfigurationManager.AppSettings["CaptchaMinScore"],
                        System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture);
                        if (minScore < 0f || minScore > 1f)
                            minScore = 0.5f;
                    }
                    catch
                    {
                        minScore = 0.5f;
                    }
                    var action = "login";
                    var secretKey = ReCaptchaLlavePrivada;

                    var result = ValidateCaptcha(token, action, minScore);
                    valid = result.IsValid;
                    if (!result.IsValid)
                    {
                        lblMensaje.Text = $"Validación de Seguridad fallida: {result.Reason}";
                        return;
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }

                if (valid)
                    ProcesarIngresoUE();
                else
                    lblMensaje.Text = "La validación de seguridad no es válida";
            }
        }

        /// <summary>
        /// External-user login: validates the form, stores the external user, its employee link,
        /// the access reason and the allowed actions in the session, marks Certificado as external,
        /// then writes the cookie and audit trail and redirects; any exception only sets
        /// lblMensaje.
        /// </summary>
        private void ProcesarIngresoUE()
        {
            try
            {
                String sValidar = CrearConexion();
                if (String.IsNullOrWhiteSpace(sValidar))
                {
                    using (UsuarioExternoPrc UsuarioExtProc = new UsuarioExternoPrc(Motor))
                    {
                        // ValidarIngreso takes identification type, number, employee code,
                        // password and reason, and returns the code that becomes the session user.
                        decimal codUsuario = UsuarioExtProc.ValidarIngreso(txtTipoIdentificacionUE.Value, txtIdentificacionUE.Value, txtCodEmpleadoUE.Value, txtClaveUE.Value, txtMotivoAccesoUE.Value);
                        this.Session["Usuario"] = codUsuario.ToString();
                        this.Session["EsUsuarioExterno"] = true;
                        // The external user is looked up by identification type and number; its
                        // employee link also uses the employee code and the reason, and the
                        // session key "MovitoAcceso" is spelled as written.
                        UsuarioExterno_MH usuarioExt = UsuarioExtProc.Seleccionar(Convert.ToDecimal(txtTipoIdentificacionUE.Value), txtIdentificacionUE.Value);
                        this.Session["UsuarioExterno"] = usuarioExt;

                        UsuarioExternoEmpleado_MH usuarioEmp = UsuarioExtProc.SeleccionarEmpleado(Convert.ToDecimal(txtTipoIdentificacionUE.Value), txtIdentificacionUE.Value, Convert.ToDecimal(txtCodEmpleadoUE.Value),
                            Convert.ToDecimal(txtMotivoAccesoUE.Value));
                        this.Session["UsuarioExternoEmpleado"] = usuarioEmp;
                        this.Session["MovitoAcceso"] = (EnumMotivoAcceso)usuarioEmp.CODMOTIVOACCESO;
                        // The allowed actions come from the access reason of that employee link.
                        this.Session["AccionesAutorizadas"] = AccionesAutorizadasExternos((EnumMotivoAcceso)usuarioEmp.CODMOTIVOACCESO);

                        // Both the session Certificado and Motor.Certificado get the external flag
                        // and info, so the audit trail below runs with them set.
                        this.Certificado.Usuario = codUsuario.ToString();
                        this.Certificado.EsUsuarioExterno = true;
                        UsuarioExternoInfo_M infoUsuario = ObtenerUsuarioExternoInfo(usuarioExt);
                        this.Certificado.UsuarioExterno = infoUsuario;

                        this.Session["Certificado"] = this.Certificado;
                        
                        Motor.Certificado.EsUsuarioExterno = true;
                        Motor.Certificado.UsuarioExterno = infoUsuario;

                        using (EmpleadoBD empleadoBD = new EmpleadoBD(Motor))
                        {
                            // The display name joins the external user's first names with the
                            // employee's. Example: "LUIS" with "ANA MARIA" gives "luis (Docente:
                            // ana maria)".
                            Empleado_MPP entidad = empleadoBD.SeleccionarModelo(codUsuario);
                            string usuarioExterno = (usuarioExt.NOMBRE1 + (!string.IsNullOrWhiteSpace(usuarioExt.NOMBRE2) ? $" {usuarioExt.NOMBRE2}" : string.Empty)).ToLower();
                            string usuarioInterno = (entidad.NOMBRE1 + (!string.IsNullOrWhiteSpace(entidad.NOMBRE2) ? $" {entidad.NOMBRE2}" : string.Empty)).ToLower();                            
                            this.Session["UsuarioNombre"] = string.Format("{0} (Docente: {1})", usuarioExterno, usuarioInterno);
                        }

                        System.Globalization.CultureInfo formatoFecha = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
                        this.Session["Formato"] = formatoFecha.DateTimeFormat.ShortDatePattern;
                        this.Session["FormatoFechaHora"] = this.Session["Formato"] + " " + formatoFecha.DateTimeFormat.ShortTimePattern;

                        HttpCookie cookieLogin = new HttpCookie("HELEntidad", this.Motor.Certificado.Entidad);
                        cookieLogin.Expires = DateTime.MaxValue;
                        System.Web.HttpContext.Current.Response.Cookies.Add(cookieLogin);

                        //Auditoria
                        var parametros = Motor.Auditoria.SerializarObjetoJson(new { CodigoUsuario = codUsuario });

                        Motor.Auditoria.Pista("EL", "IniciarSesion", "S", parametros);


                        System.Web.Security.FormsAuthentication.RedirectFromLoginPage(codUsuario.ToString(), false);
                    }
                }
                else
                    throw new ApplicationException(sValidar);
            }
            catch (Exception error)
            {
                this.lblMensaje.Text = error.Message;
            }
        }

        /// <summary>
        /// Copies the document fields and the e-mail into the info object held by Certificado.
        /// </summary>
        private UsuarioExternoInfo_M ObtenerUsuarioExternoInfo(UsuarioExterno_MH usuarioExterno)
        {
            UsuarioExternoInfo_M usuarioExternoInfo = new UsuarioExternoInfo_M();

            usuarioExternoInfo.CodTipoDocumento = usuarioExterno.CODTIPODOCUMENTO;
            usuarioExternoInfo.NumeroDocumento = usuarioExterno.NUMERODOCUMENTO;
            // Blank parts leave double spaces, which are collapsed and trimmed. Example: "ANA",
            // null, "RUIZ", "" format to "ANA  RUIZ " and end as "ANA RUIZ".
            usuarioExternoInfo.NombreCompleto = string.Format("{0} {1} {2} {3}", usuarioExterno.NOMBRE1, usuarioExterno.NOMBRE2, usuarioExterno.APELLIDO1, usuarioExterno.APELLIDO2).Replace("  ", " ").Trim();
            usuarioExternoInfo.Email = usuarioExterno.EMAIL;
            return usuarioExternoInfo;
        }

      
        /// <summary>
        /// Maps each access row for the reason to a controller, action and control triple kept in
        /// Session["AccionesAutorizadas"].
        /// </summary>
        private List<AccionAutorizada_M> AccionesAutorizadasExternos(EnumMotivoAcceso motivo)
        {
            using (EVROLIN.HG.Proceso.UsuarioExternoPrc UsuarioExtPrc = new EVROLIN.HG.Proceso.UsuarioExternoPrc(Motor))
            {
                List<UsuarioExternoAcceso_MH> accesos = UsuarioExtPrc.SeleccionarAccesos((decimal)motivo);
                return accesos.Select(x => new AccionAutorizada_M { Controlador = x.CONTROLADOR, Accion = x.ACCION, IdControl = x.CONTROL }).ToList();
            }
        }
        #endregion

        #endregion

        #region Funciones Recaptchav3
        /// <summary>
        /// Result of ValidateCaptcha; Reason holds the text shown after "Validación de Seguridad
        /// fallida:" or "OK" on success.
        /// </summary>
        public sealed class CaptchaValidationResult
        {
            public bool IsValid { get; set; }
            public string Reason { get; set; }
        }
        /// <summary>
        /// Shape of the siteverify JSON reply; the properties are matched by name when Json.NET
        /// deserializes it.
        /// </summary>
        public sealed class RecaptchaV3Response
        {
            public bool success { get; set; }
            public DateTime? challenge_ts { get; set; }
            public string hostname { get; set; }

            // v3
            public float score { get; set; }
            public string action { get; set; }

            public List<string> error_codes { get; set; }
        }
        #endregion
    }

    #region Login SSO
    /// <summary>
    /// Payload of the SSO token: entidad must equal Ent, fecha must equal today as dd-MM-yyyy, and
    /// documento must parse as the decimal employee code.
    /// </summary>
    public class UsuarioSSO_MH
    {
        public String entidad { get; set; }
        public String documento { get; set; }
        public String correo { get; set; }
        public String fecha { get; set; }
    }
    #endregion
}
