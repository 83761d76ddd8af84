/*
 * Runs the sign-in form of a Web Forms user control. On load it reads app settings and, when
 * MultiConexion is "S", resolves an entity's database connection from an "Ent" request value or an
 * "Entidad" cookie. On the accept click it may first check a reCAPTCHA v3 token, then
 * authenticates the user through LDAP or through database checks with a failed-attempt counter.
 * CrearConexion and ProcesarIngreso both build a Certificado from configuration, let
 * Motor.Seguridad.Conexion replace it with entity-specific connection data and rebuild Motor, so
 * Motor always reflects the last connection built. A successful sign-in fills the session, writes
 * the entity cookie and redirects through FormsAuthentication.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.AH.BD;       
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
using System.Configuration.Assemblies;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Proceso;
using System.Net.Http;
using System.Collections.Generic;

namespace EvbeLio.Web
{
	/// <summary>
	/// Web Forms creates a new instance of this control on each request. Instance fields such as
	/// sUsuario, sValidar, Motor and Certificado therefore start over on every postback and must be
	/// recomputed before use. The static ReCaptchaLlavePrivada is the exception and is shared by
	/// all requests.
	/// </summary>
	public abstract class IngresarUC : System.Web.UI.UserControl
	{
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtClave;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.TextBox txtUsuario;
        protected System.Web.UI.WebControls.Panel pnlEntidad;
        protected System.Web.UI.WebControls.TextBox txtEntidad;
        /// <summary>
        /// This panel's visibility picks the step. Hidden means a normal sign-in. Visible means the
        /// user was told to change the password, and the next submit goes through
        /// ValidarCambioClave.
        /// </summary>
        protected System.Web.UI.WebControls.Panel pnlCambioClave;
        protected System.Web.UI.WebControls.TextBox txtClaveNueva;
        protected System.Web.UI.WebControls.TextBox txtConfirmarClave;
        protected System.Web.UI.WebControls.CheckBox chkAceptarTerminosYCondiciones;
        protected System.Web.UI.WebControls.Literal ltlTerminosYCondiciones;
        protected System.Web.UI.WebControls.Literal ltlMensaje1;
        /// <summary>
        /// Only "S" turns on multi-entity mode, which shows pnlEntidad and resolves the connection
        /// per entity. Page_Load reloads it from the MultiConexion setting on every request.
        /// </summary>
        private string sMultiConexion = "";
        private string sUsuario;
        private string sCadenaConexion;
        private string sUsuarioBD;
        private string sClaveBD;
        private string sSeguridadIntegrada;
        /// <summary>
        /// An empty string means success. Any other value is a message to show. It is filled by
        /// Seguridad.Conexion or Seguridad.ValidaUsuario.
        /// </summary>
        private string sValidar;
        /// <summary>
        /// Holds the message from Seguridad.ValidaClave. Empty means the password was accepted.
        /// </summary>
        private string sValidarClave;
        private string sValidarEstado;
        /// <summary>
        /// Key passed to SeguridadBD.Encriptar and Desencriptar. It is reassigned just before each
        /// use.
        /// </summary>
        private string cl;
        
        /// <summary>
        /// Entity code taken from txtEntidad in ProcesarIngreso in multi-entity mode. It stays
        /// empty otherwise. It goes into the session and is prefixed to the forms-authentication
        /// user name.
        /// </summary>
        private string sEntidad = "";
        /// <summary>
        /// Entity code used by CrearConexion. It is set from the request value, the cookie or
        /// txtEntidad before each call.
        /// </summary>
        private string sEnt;
        /// <summary>
        /// Shared by the empty-user, empty-password and wrong-password paths, so the message does
        /// not say which of them failed.
        /// </summary>
        private const string MENSAJE_ERROR_AUTH = "Usuario o Clave incorrectos";
        private int iTipoBD;
        private int iProveedorBD;
        private Certificado Certificado;
        private Motor Motor;
        private SeguridadBD oSeguridad;
        /// <summary>
        /// Codes read through LeerConfiguracionSeguridad: 7 gives the days a password stays valid
        /// (default 90), 8 the maximum failed attempts (default 3), 27 the "S"/"N" LDAP switch and
        /// 29 the LDAP path and domain joined by ';'.
        /// </summary>
        public const int C_CAMBIO_CLAVE = 7;
        public const int C_INTENTOS_FALLIDOS = 8;
        public const int C_ACTIVACION_LDAP = 27;
        public const int C_PATH_DOMINIO_LDAP = 29;
        /// <summary>
        /// Only "N" skips the captcha. Any other value, including null for a missing setting, makes
        /// btnAceptar_Click require a token.
        /// </summary>
        protected string sCaptchaEnabled = "";

        /// <summary>
        /// Runs on every request, postbacks included, before the button and TextChanged handlers.
        /// That is why configurationAppSettings, which those handlers use for TiempoEspera and
        /// EtiquetaEmpleado, is created here.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
		{
            sCaptchaEnabled = ConfigurationManager.AppSettings["Captcha"];
            // ReCaptchaLlavePublica is an instance field, so it is empty on each new instance and
            // both keys are read again every request. The private key is written into a static
            // shared across requests.
            if (string.IsNullOrWhiteSpace(ReCaptchaLlavePublica))
            {
                ReCaptchaLlavePublica = System.Configuration.ConfigurationManager.AppSettings["ReCaptchaLlavePublica"];
                ReCaptchaLlavePrivada = System.Configuration.ConfigurationManager.AppSettings["ReCaptchaLlavePrivada"];
            }
            // AppSettingsReader.GetValue throws InvalidOperationException when a key is missing,
            // so a missing MultiConexion setting fails the whole load.
            configurationAppSettings = new System.Configuration.AppSettingsReader();
            sMultiConexion = configurationAppSettings.GetValue("MultiConexion", typeof(System.String)).ToString();

            // Later txtUsuario.Focus calls move focus to the user box once an entity is known.
            txtEntidad.Focus();
            if (sMultiConexion == "S")
            {
                pnlEntidad.Visible = true;
                // Entity preloading happens only on the first GET. On postbacks the entity comes
                // through txtEntidad_TextChanged or ProcesarIngreso.
                if (!this.Page.IsPostBack)
                {
                    // Request.Params merges query string, form, cookies and server variables, so
                    // "Ent" may come from any of them.
                    if (this.Page.Request.Params["Ent"] != null)
                    {
                        txtEntidad.Text = this.Page.Request.Params["Ent"];
                        sEnt = this.Page.Request.Params["Ent"];

                        txtUsuario.Focus();
                        // The return value is ignored. Success or failure is read from sValidar,
                        // and exception text has already been written to lblMensaje by
                        // CrearConexion.
                        String slr = CrearConexion();
                        if (!string.IsNullOrWhiteSpace(sValidar))
                            lblMensaje.Text = sValidar;
                        else
                            MostrarMensaje();
                    }
                    else
                    {

                        // The cookie is written on successful sign-in with a five-day expiry, so a
                        // returning user gets the entity prefilled.
                        HttpCookie myCookie = Request.Cookies["Entidad"];
                        if (myCookie != null)
                        {
                            txtEntidad.Text = myCookie.Value;
                            txtUsuario.Focus();
                            sEnt = txtEntidad.Text;
                            String slr = CrearConexion();
                            if (!string.IsNullOrWhiteSpace(sValidar))
                                lblMensaje.Text = sValidar;
                            else
                                MostrarMensaje();
                        }
                    }
                    
                }
            }
            else
                pnlEntidad.Visible = false;
        }

		#region Código generado por el Diseñador de Web Forms
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load, Click and TextChanged
		/// handlers are attached before the lifecycle raises those events.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: esta llamada es necesaria para el Diseñador de Web Forms ASP.NET.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.txtEntidad.TextChanged += new System.EventHandler(this.txtEntidad_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            txtEntidad.Attributes.Add("placeholder", "Entidad");
            txtUsuario.Attributes.Add("placeholder", "Usuario");
            txtClave.Attributes.Add("placeholder", "Contraseña");
        }
		#endregion

        /// <summary>
        /// Resolves the connection for the entity in sEnt in two steps. First it builds a
        /// Certificado and Motor from the application's own connection settings. Then
        /// Seguridad.Conexion overwrites the five connection values by ref with those of the
        /// entity. Returns "" on success and "1" on failure, with the message in lblMensaje, though
        /// callers read sValidar instead.
        /// </summary>
        private string CrearConexion()
        {
            try
            {

                System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();
                sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(System.String)).ToString();
                sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(System.String)).ToString();
                cl = "<clave-cifrado>";
                // The configured database password is stored encrypted and is decrypted with cl
                // before use.
                sClaveBD = SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(System.String)).ToString(), cl);
                iTipoBD = int.Parse(configurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
                iProveedorBD = int.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());
                Certificado = new EVROLIN.HG.BD.Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEnt, Request.UserHostAddress, GetIPAddress(), GetIPClient(), 1);

                Motor = new EVROLIN.HG.BD.Motor(Certificado);
                // A non-empty result is an error message for the entity, for example an unknown
                // code. The ref values are only trusted when it is empty.
                sValidar = Motor.Seguridad.Conexion(sEnt, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);
                if (sValidar != "")
                {
                    lblMensaje.Text = sValidar;
                    return "1";
                }
                // The password returned by ref is decrypted with the same key as the configured
                // one before the certificate is reconfigured.
                sClaveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(sClaveBD, cl);
                Certificado.Reconfigurar(sUsuarioBD,sClaveBD,sCadenaConexion,(EnumProveedorBD)iProveedorBD,(EnumTipoBD)iTipoBD,1);
                // Motor is rebuilt on the reconfigured certificate, so later queries such as those
                // in MostrarMensaje run against the entity's database.
                Motor = new EVROLIN.HG.BD.Motor(Certificado);
                return "";

            }
            catch (Exception ex)
            {
                // sValidar is not updated here, so callers that test it see whatever it held
                // before this call.
                lblMensaje.Text = ex.Message;
                return "1";
            }
        }
        protected string GetIPAddress()
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            string ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                string[] addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Same value as Request.UserHostAddress, the direct peer address. It is passed to
        /// Certificado next to the forwarded address.
        /// </summary>
        protected string GetIPClient()
        {
            return System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
        }
        /// <summary>
        /// Reads configuration 6123 (default "N") through Motor, so CrearConexion must have built
        /// Motor first. The comparison ignores case, so "s" also turns on the terms checkbox. When
        /// the stored texts are empty, the checkbox falls back to a fixed caption and the policy
        /// literal stays as it was.
        /// </summary>
        private void MostrarMensaje()
        {
            string sAceptarTerminos = Motor.LeerConfiguracion(6123, "N");
            if (string.Compare(sAceptarTerminos, "S", true) == 0)
            {
                chkAceptarTerminosYCondiciones.Visible = true;
                string sTerminos = Motor.LeerEscalar("SELECT ETIQUETA FROM ETIQUETA_TH WHERE CODETIQUETA = 'IngresoTerminosYCondiciones'", string.Empty).ToString();
                string sPolitica = Motor.LeerEscalar("SELECT ETIQUETA FROM ETIQUETA_TH WHERE CODETIQUETA = 'IngresoPoliticaDatosPersonales'", string.Empty).ToString();
                if (!string.IsNullOrWhiteSpace(sTerminos))
                {
                    ltlTerminosYCondiciones.Visible = true;
                    ltlTerminosYCondiciones.Text = sTerminos;
                }
                else
                    chkAceptarTerminosYCondiciones.Text = "Acepto términos y condiciones";
                if (!string.IsNullOrWhiteSpace(sPolitica))
                {
                    ltlMensaje1.Visible = true;
                    ltlMensaje1.Text = sPolitica;
                }
            }
            else
            {
                chkAceptarTerminosYCondiciones.Visible = false;
            }
        }

        /// <summary>
        /// Raised on a postback when the entity text changed, after Page_Load. It resolves the
        /// connection for the new entity and shows its terms. An empty entity only sets a message
        /// and leaves sEnt unchanged.
        /// </summary>
        public void txtEntidad_TextChanged(object sendet, System.EventArgs e)
        {
            try
            {
                if (txtEntidad.Text != "")
                {
                    sEnt = txtEntidad.Text;
                    String r = CrearConexion();
                    if (!string.IsNullOrWhiteSpace(sValidar))
                        lblMensaje.Text = sValidar;
                    else
                    {
                        MostrarMensaje();
                        txtUsuario.Focus();
                    }
                }
                else
                {
                    lblMensaje.Text = "Entidad no valida";
                }
            }
            catch (Exception ex)
            {
                
                this.lblMensaje.Text = ex.Message;
            }
        }

        /// <summary>
        /// Second step of a forced password change, reached from ProcesarIngreso when
        /// pnlCambioClave is visible. The first four checks throw ApplicationException, which
        /// ProcesarIngreso catches, delays and shows. Pattern failures and a wrong current password
        /// only set lblMensaje. sCambiar is passed through unchanged to ActualizarClave.
        /// </summary>
        public void ValidarCambioClave(string sCambiar)
        {
            lblMensaje.Text = "";
            if (txtClaveNueva.Text == "") throw new ApplicationException("Debe ingresar clave nueva");
            if (txtConfirmarClave.Text == "") throw new ApplicationException("Debe ingresar confirmar nueva clave");
            if (txtClaveNueva.Text != txtConfirmarClave.Text) throw new ApplicationException("Los campos Clave Nueva y Confirmar Nueva Clave son diferentes");
            if (txtClaveNueva.Text == txtClave.Text) throw new ApplicationException("La Clave Actual y la Nueva Clave deben ser diferentes");
            if (txtClaveNueva.Text != "")
            {
                using (UtilHGPrc oUtilHGPrc = new UtilHGPrc(Motor))
                {
                    try
                    {
                        // Validates the new password against the pattern identified by the
                        // AH/USUA/CLAVE/1 code.
                        oUtilHGPrc.PatronValidar(UtilHGPrc.CrearCodClavePatron("AH", "USUA", "CLAVE", "1"), txtClaveNueva.Text);
                    }
                    catch (Exception ex)
                    {
                        EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                        // Shows only the text after the first ")." in the message. For "x (y). Too
                        // short" the label gets " Too short", leading space included.
                        lblMensaje.Text = ex.Message.Substring(ex.Message.IndexOf(").") + 2);
                    }
                }
            }
            // An empty label means the pattern check passed. Any message set above stops the
            // change here.
            if (lblMensaje.Text == "")
            {
                try
                {
                    using (UsuarioBD oUsuario = new UsuarioBD(Motor))
                    {
                        Certificado.Usuario = sUsuario;
                        cl = "<clave-cifrado>";

                        oUsuario.Seleccionar(sUsuario);
                        UsuarioDs.Usuario_THRow row = (UsuarioDs.Usuario_THRow)oUsuario.DataSource.Rows[0];
                        // The stored password is decrypted and compared with the current-password
                        // box. A mismatch stops before anything is written.
                        if (EVROLIN.HG.BD.SeguridadBD.Desencriptar(row.Clave, cl) != txtClave.Text)
                        {
                            lblMensaje.Text = "Clave actual no es correcta";
                            return;
                        }

                        DateTime dFecha = DateTime.Now;
                        // The new password is encrypted with the same key and saved with sCambiar
                        // and the current date and time.
                        oUsuario.ActualizarClave(Motor.Certificado.Usuario, EVROLIN.HG.BD.SeguridadBD.Encriptar(txtClaveNueva.Text, cl), sCambiar, dFecha);

                    // Both strings were set earlier in the same ProcesarIngreso call. Only when
                    // both are empty is the session filled and the user redirected.
                    if (sValidar == "" && sValidarClave == "")
                    {
                        Motor.Auditoria.Pista("HG", "IniciarSesion","S","Usuario="+sUsuario);
                        Page.Session["Certificado"] = Certificado;
                        Page.Session["Entidad"] = this.sEntidad;
                        Page.Session["EtiquetaEmpleado"] = String.IsNullOrWhiteSpace(configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString()) ? "Empleado" : configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString();
                        
                        ConfigurarEtiquetas();
                        HttpCookie myCookie = new HttpCookie("Entidad", txtEntidad.Text);
                        myCookie.Expires = System.DateTime.Now.AddDays(5);
                        Response.Cookies.Add(myCookie);
                        // The authentication ticket name is the entity followed by the user. For
                        // entity "E1" and user "ana" it is "E1ana". In single-entity mode it is
                        // just the user.
                        FormsAuthentication.RedirectFromLoginPage(sEntidad + sUsuario, false);

                        oUsuario.ActualizarEstadoCambioClave(txtUsuario.Text);
                    }
                    else
                    {
                        // Failure path: waits TiempoEspera milliseconds before showing sValidar
                        // and logging audit event 17.
                        System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                        lblMensaje.Text = sValidar;
                        this.Motor.Auditoria.Pista("HG", 17, sValidar);
                    }

                    }

                    
                }
                catch (Exception ex)
                {

                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensaje.Text = ex.Message;
                }
            }

        }

        /// <summary>
        /// Stores only today's date, formatted as a short date in the current culture. The
        /// failed-attempt logic later parses it back and compares it with today's date.
        /// </summary>
        public void ActualizarFechaUltimoAcceso()
        {
            string soloFecha = System.DateTime.Now.ToShortDateString();
            using (EvbeLio.AH.BD.UsuarioBD oUsuarioBD = new EvbeLio.AH.BD.UsuarioBD(this.Motor))
            {
                oUsuarioBD.ActualizarFechaUltimoAcceso(txtUsuario.Text, soloFecha);
            }
        }

        /// <summary>
        /// Writes the failed-attempt count for the user in txtUsuario. ProcesarIngreso passes 0 to
        /// reset it after a correct password.
        /// </summary>
        public void ActualizarContador(int iContadorFallidos)
        {
            
            using (EvbeLio.AH.BD.UsuarioBD oUsuarioBD = new EvbeLio.AH.BD.UsuarioBD(this.Motor))
            {
                    oUsuarioBD.ActualizarContador(txtUsuario.Text, iContadorFallidos);

            }
        }

        /// <summary>
        /// When the captcha is on, ProcesarIngreso runs only after ValidateCaptcha succeeds. An
        /// invalid token shows its specific reason and returns.
        /// </summary>
        protected void btnAceptar_Click(object sender, System.EventArgs e)
        {
            bool right = false;

            if (sCaptchaEnabled == "N")
            {
                ProcesarIngreso();
            }
            else
            {
                // If anything here throws, the exception text is shown but right stays false. The
                // final else then overwrites that text with the generic message.
                try
                {
                    string token = Request.Form["g-Recaptcha-Response"];

                    float CaptchaMinScore;
                    try
                    {
                        // Parsing uses the invariant culture and Float style, without thousands
                        // separators. "0.7" gives 0.7, while "0,7", a missing value or an
                        // out-of-range "1.5" all fall back to 0.5.
                        CaptchaMinScore = float.Parse(
                            ConfigurationManager.AppSettings["CaptchaMinScore"],
                            System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture
                        );
                        if (CaptchaMinScore < 0f || CaptchaMinScore > 1f) CaptchaMinScore = 0.5f;
                    }
                    catch { CaptchaMinScore = 0.5f; }

                    // Debe coincidir con el action usado en frontend y backend
                    const string CaptchaAction = "login";

                    // secreto en appSettings
                    string _captchaSecretKey = ReCaptchaLlavePrivada;

                    // ValidateCaptcha does not throw. It reports failure through IsValid and
                    // Reason.
                    var validation = ValidateCaptcha(token, CaptchaAction, CaptchaMinScore);
                    right = validation.IsValid;
                    if (!validation.IsValid)
                    {
                        lblMensaje.Text = "Validación de Seguridad fallida: " + validation.Reason;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensaje.Text = ex.Message;
                }
                if (right)
                {
                    ProcesarIngreso();
                }
                else
                {
                    this.lblMensaje.Text = "La validación de seguridad no es válida";
                }
            }
        }

        /// <summary>
        /// Main sign-in sequence. It checks the terms box and that entity, user and password are
        /// present. It builds Certificado and Motor from configuration and resolves the entity
        /// connection. It then authenticates by LDAP or by database and handles failed-attempt
        /// counting, blocking, a forced password change and, on success, session, cookie and
        /// redirect. Errors are thrown as exceptions so the catches at the end add the TiempoEspera
        /// delay and show the message.
        /// </summary>
        private void ProcesarIngreso()
        {
            // The checkbox is visible only when MostrarMensaje enabled terms acceptance for the
            // entity.
            if (chkAceptarTerminosYCondiciones != null && chkAceptarTerminosYCondiciones.Visible && !chkAceptarTerminosYCondiciones.Checked)
            {
                lblMensaje.Text = "Debe aceptar términos y condiciones para poder ingresar.";
                return;
            }
            bool bEntrar = false;
            try
            {
                if (sMultiConexion == "S")
                {
                    sEntidad = this.txtEntidad.Text;

                    if (this.txtEntidad.Text.Trim() == "")
                    {
                        System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                        lblMensaje.Text = "Codigo de entidad no valido";
                        return;
                    }
                }

                if (this.txtUsuario.Text.Trim() == "")
                {
                    System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                    lblMensaje.Text = MENSAJE_ERROR_AUTH;
                    return;
                }
                if (this.txtClave.Text.Trim() == "")
                {
                    lblMensaje.Text = MENSAJE_ERROR_AUTH;
                    // Emits a startup script that puts focus back on the password box.
                    string sSale = "<script language=javascript> document.all('" + txtClave.ClientID + "').focus() </script>";
                    this.Page.RegisterStartupScript("focus", sSale);


                    System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                    return;
                }


                sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(System.String)).ToString();
                // SeguridadIntegrada defaults to "N". With any other value, the database user and
                // password are not read from configuration and keep their field values.
                sSeguridadIntegrada = EVROLIN.HG.Comun.UtilHG.LeerAppSettings("SeguridadIntegrada", "N");
                cl = "<clave-cifrado>";
                if (sSeguridadIntegrada == "N")
                {
                    sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(System.String)).ToString();
                    sClaveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(System.String)).ToString(), cl);
                }
                iTipoBD = int.Parse(configurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
                iProveedorBD = int.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());
                // Unlike CrearConexion, this constructor also receives the integrated-security
                // flag. sEntidad is empty in single-entity mode.
                Certificado = new EVROLIN.HG.BD.Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEntidad, Request.UserHostAddress, sSeguridadIntegrada, GetIPAddress(), GetIPClient(), 1);
                Motor = new EVROLIN.HG.BD.Motor(Certificado);
                if (sMultiConexion == "S")
                {
                    // Same two-step entity resolution as CrearConexion. A non-empty sValidar ends
                    // the attempt after the delay.
                    sValidar = Motor.Seguridad.Conexion(sEntidad, ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD, ref iProveedorBD);
                    if (sValidar != "")
                    {
                        System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                        lblMensaje.Text = sValidar;
                        return;
                    }
                    sClaveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(sClaveBD, cl);
                    Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);
                    Motor = new EVROLIN.HG.BD.Motor(Certificado);
                }
                sUsuario = this.txtUsuario.Text;

                oSeguridad = new SeguridadBD(Motor);
                bool esLdap = false;
                // The LDAP switch must equal "S" exactly. This comparison is case-sensitive.
                if (oSeguridad.LeerConfiguracionSeguridad(C_ACTIVACION_LDAP, "N").Equals("S"))
                {
                    string valor = oSeguridad.LeerConfiguracionSeguridad(C_PATH_DOMINIO_LDAP, "LDAP://203.0.113.10;dominio.example");
                    // The setting holds path and domain separated by ';'. "A;B" gives path A and
                    // domain B.
                    string[] ValoresProcesados = valor.Split(';');

                    // Acceso a los valores
                    string sLdapPath = ValoresProcesados[0];
                    string sDominio = ValoresProcesados[1];
                    EVROLIN.HG.Comun.AutenticacionLDAP oAutenticacionProcessor = new EVROLIN.HG.Comun.AutenticacionLDAP(sLdapPath);
                    // esLdap records whether directory verification succeeded. It decides which of
                    // the two blocks below runs.
                    if (esLdap = oAutenticacionProcessor.VerificaAutenticacion(sDominio, this.sUsuario, txtClave.Text))
                    {
                        // An active directory user with no local human user is created locally
                        // with the directory password encrypted and flags "N", "N", "A". An
                        // existing one accepted by ValidaUsuarioLdap is marked active instead.
                        if (!oAutenticacionProcessor.InactivoUsuarioLDAP() && !Motor.Seguridad.ExisteUsuarioHumano(txtUsuario.Text))
                        {
                            using (UsuarioBD oUsuarioBD = new UsuarioBD(Motor))
                            {
                                cl = "<clave-cifrado>";
                                oUsuarioBD.InsertarUsuarioLdap(sUsuario, sUsuario, EVROLIN.HG.BD.SeguridadBD.Encriptar(txtClave.Text, cl), "N", "N", "A");
                            }
                        }
                        else
                        {
                            if (!oAutenticacionProcessor.InactivoUsuarioLDAP() && Motor.Seguridad.ValidaUsuarioLdap(txtUsuario.Text))
                            {
                                using (UsuarioBD oUsuarioBD = new UsuarioBD(Motor))
                                {
                                    oUsuarioBD.ActualizarActivoLdap(sUsuario);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Database path: the user's state is updated before validation. ValidaUsuario
                    // may rewrite sUsuario by ref, and each call returns a message that is empty
                    // on success.
                    using (UsuarioBD oUsuariobd = new UsuarioBD(Motor))
                    {
                        oUsuariobd.ActualizarEstado(txtUsuario.Text);
                    }
                    sValidar = Motor.Seguridad.ValidaUsuario(ref sUsuario, txtClave.Text, ref bEntrar);
                    sValidarClave = Motor.Seguridad.ValidaClave(ref sUsuario, txtClave.Text);
                }
                if (!esLdap)
                {
                    // Non-LDAP outcome. Counters and dates read by DatosUsuario decide between
                    // failure counting, blocking, a forced password change and sign-in.
                    int iContadorFallidos = 0;
                    int iMaxIntentosFailidos;
                    decimal dContFallidosActual;
                    dContFallidosActual = 0;
                    object oFechaCambioClave = System.DBNull.Value;
                    object oUltimoAcceso = System.DBNull.Value;
                    string sCambiar = "N";
                    string sEstado = "A";
                    oSeguridad = new SeguridadBD(Motor);

                    if (sValidar != "")
                    {
                        throw new System.ApplicationException(sValidar);
                    }
                    using (UsuarioBD oUsuario = new UsuarioBD(Motor))
                    {
                        // Fills sCambiar, the last password-change date, the last access date, the
                        // state and the current failed count. Null dates arrive as DBNull.
                        oUsuario.DatosUsuario(txtUsuario.Text, ref sCambiar, ref oFechaCambioClave, ref oUltimoAcceso, ref sEstado, ref dContFallidosActual);
                    }
                    // State "B" means blocked. It is refused before the password result is looked
                    // at.
                    if (sEstado == "B")
                    {
                        throw new System.ApplicationException("Usuario Bloqueado, comuniquese con el Administrador del Sistema");
                    }
                    // Wrong password. Every path in this block throws. With no last access, the
                    // count becomes stored+1 and today is saved. With a last access today, the
                    // count rises and is compared with the maximum. With any other day, the count
                    // rises and the date is updated, without the block check.
                    if (sValidarClave != "")
                    {
                        UsuarioBD oUsuario = new UsuarioBD(Motor);
                        try
                        {
                            iMaxIntentosFailidos = System.Convert.ToInt32(oSeguridad.LeerConfiguracionSeguridad(C_INTENTOS_FALLIDOS, "3"));

                            if (oUltimoAcceso == System.DBNull.Value)
                            {
                                iContadorFallidos = System.Convert.ToInt32(dContFallidosActual + 1);
                                ActualizarFechaUltimoAcceso();
                                ActualizarContador(iContadorFallidos);
                                throw new System.ApplicationException(MENSAJE_ERROR_AUTH);
                            }

                            System.DateTime dUltimoAcceso = System.DateTime.Parse(oUltimoAcceso.ToString());
                            // Works because the stored value holds only a date. Both sides parse
                            // to midnight, so a match means the last failure was today.
                            if (dUltimoAcceso == System.DateTime.Parse(System.DateTime.Now.ToShortDateString()))
                            {
                                iContadorFallidos = System.Convert.ToInt32(dContFallidosActual + 1);
                                ActualizarContador(iContadorFallidos);
                                // With the default maximum of 3 and a stored count of 2 from
                                // today, the new count is 3. Since 3 >= 3, the user is set to "B".
                                if (iContadorFallidos >= iMaxIntentosFailidos)//BLOQUEAR USUARIO
                                {
                                    oUsuario.ActualizarEstadoUsuario(txtUsuario.Text, "B");
                                    throw new System.ApplicationException("Usuario Bloqueado, comuniquese con el Administrador del Sistema");
                                }
                                throw new System.ApplicationException(MENSAJE_ERROR_AUTH);

                            }
                            else
                            {
                                iContadorFallidos = System.Convert.ToInt32(dContFallidosActual + 1);
                                ActualizarFechaUltimoAcceso();
                                ActualizarContador(iContadorFallidos);
                                throw new System.ApplicationException(MENSAJE_ERROR_AUTH);
                            }
                        }
                        finally
                        {
                            // Disposed in finally because every path in the try throws.
                            if (oUsuario != null) oUsuario.Dispose();
                        }
                    }
                    // At this point both validation strings are empty, because each non-empty case
                    // above has thrown.
                    if (sValidar == "" || sValidarClave == "")
                    {
                        lblMensaje.Text = "";
                        // A correct password resets the failed-attempt counter.
                        ActualizarContador(0);
                        EvbeLio.AH.BD.UsuarioBD oUsuario = new EvbeLio.AH.BD.UsuarioBD(Motor);
                        try
                        {
                            int iMaxiDiasVigenciaClave = System.Convert.ToInt32(oSeguridad.LeerConfiguracionSeguridad(C_CAMBIO_CLAVE, "90"));

                            // A visible panel means this submit carries the new password fields.
                            if (pnlCambioClave.Visible)
                            {
                                ValidarCambioClave(sCambiar);
                            }
                            else
                            {
                                // The condition is true whenever sCambiar is "S". The panel is
                                // then shown and sign-in waits for the next submit, handled at
                                // 618.
                                if ((oFechaCambioClave == System.DBNull.Value && (pnlCambioClave.Visible == false)
                                    && (sCambiar == "S")) || sCambiar == "S")
                                {

                                    pnlCambioClave.Visible = true;
                                }
                                else
                                {
                                    if (oFechaCambioClave != System.DBNull.Value && (pnlCambioClave.Visible == false) && (sCambiar == "S"))
                                    {
                                        System.DateTime dFechaCambioClave = System.DateTime.Parse(oFechaCambioClave.ToString()).AddDays(iMaxiDiasVigenciaClave);
                                        if ((System.DateTime.Now >= dFechaCambioClave) && (sCambiar == "S"))
                                        {
                                            pnlCambioClave.Visible = true;
                                        }
                                        else
                                        {
                                            if (sValidar == "")
                                            {
                                                Certificado.Usuario = sUsuario;
                                                var jsonUser = Motor.Auditoria.SerializarObjetoJson(new { Usuario = sUsuario });
                                                Motor.Auditoria.Pista("HG", "IniciarSesion", "S", jsonUser);
                                                Page.Session["Certificado"] = Certificado;
                                                Page.Session["Entidad"] = this.sEntidad;
                                                Page.Session["EtiquetaEmpleado"] = String.IsNullOrWhiteSpace(configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString()) ? "Empleado" : configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString();
                                                ConfigurarEtiquetas();
                                                FormsAuthentication.RedirectFromLoginPage(sEntidad + sUsuario, false);
                                            }
                                            else
                                            {
                                                System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                                                lblMensaje.Text = sValidar;
                                                this.Motor.Auditoria.Pista("HG", 17, sValidar);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Reached when sCambiar is not "S" and the panel was
                                        // hidden. This is the normal successful sign-in.
                                        if (sValidar == "" && sValidarClave == "")
                                        {
                                            Certificado.Usuario = sUsuario;
                                            var jsonUser = Motor.Auditoria.SerializarObjetoJson(new { Usuario = sUsuario });
                                            Motor.Auditoria.Pista("HG", "IniciarSesion", "S", jsonUser);
                                            Page.Session["Certificado"] = Certificado;
                                            Page.Session["Entidad"] = this.sEntidad;
                                            Page.Session["EtiquetaEmpleado"] = String.IsNullOrWhiteSpace(configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString()) ? "Empleado" : configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString();

                                            ConfigurarEtiquetas();
                                            // Remembers the entity for five days. Page_Load reads
                                            // it back to prefill the entity and resolve its
                                            // connection.
                                            HttpCookie myCookie = new HttpCookie("Entidad", txtEntidad.Text);
                                            myCookie.Expires = System.DateTime.Now.AddDays(5);
                                            Response.Cookies.Add(myCookie);
                                            // Both calls issue a non-persistent ticket named
                                            // entity plus user. The second one also redirects to
                                            // the return URL.
                                            FormsAuthentication.SetAuthCookie(sEntidad + sUsuario, false);
                                            FormsAuthentication.RedirectFromLoginPage(sEntidad + sUsuario, false);

                                        }
                                        else
                                        {
                                            System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));
                                            lblMensaje.Text = sValidar;
                                            this.Motor.Auditoria.Pista("HG", 17, sValidar);
                                        }
                                    }
                                }
                            }
                        }
                        finally
                        {
                            if (oUsuario != null) oUsuario.Dispose();
                        }
                    }
                }
                else
                {
                    // LDAP success path. Only the blocked state is checked here. No failed-attempt
                    // counter or password-change rule applies before the session is filled and the
                    // user redirected.
                    string sCambiarLdap = "N";
                    string sEstadoLdap = "A";
                    object oFechaCambioLdap = System.DBNull.Value;
                    object oUltimoAccesoLdap = System.DBNull.Value;
                    decimal dContFallidosLdap = 0;
                    using (UsuarioBD oUsuario = new UsuarioBD(Motor))
                    {
                        oUsuario.DatosUsuario(txtUsuario.Text, ref sCambiarLdap, ref oFechaCambioLdap, ref oUltimoAccesoLdap, ref sEstadoLdap, ref dContFallidosLdap);
                    }
                    if (sEstadoLdap == "B")
                    {
                        throw new System.ApplicationException("Usuario Bloqueado, comuniquese con el Administrador del Sistema");
                    }
                    Certificado.Usuario = sUsuario;
                    var jsonUser = Motor.Auditoria.SerializarObjetoJson(new { Usuario = sUsuario });
                    Motor.Auditoria.Pista("HG", "IniciarSesion", "S", jsonUser);
                    Page.Session["Certificado"] = Certificado;
                    Page.Session["Entidad"] = this.sEntidad;
                    Page.Session["EtiquetaEmpleado"] = String.IsNullOrWhiteSpace(configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString()) ? "Empleado" : configurationAppSettings.GetValue("EtiquetaEmpleado", typeof(System.String)).ToString();

                    ConfigurarEtiquetas();
                    HttpCookie myCookie = new HttpCookie("Entidad", txtEntidad.Text);
                    myCookie.Expires = System.DateTime.Now.AddDays(5);
                    Response.Cookies.Add(myCookie);
                    FormsAuthentication.SetAuthCookie(sEntidad + sUsuario, false);
                    FormsAuthentication.RedirectFromLoginPage(sEntidad + sUsuario, false);
                }
            }
            catch (System.ApplicationException eApp)
            {
                // Validation failures thrown as ApplicationException are delayed by TiempoEspera,
                // logged and shown as they are.
                System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));

                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);
                lblMensaje.Text = eApp.Message;
            }
            catch (System.Exception e)
            {
                // Any other error gets the same delay, logging and display.
                System.Threading.Thread.Sleep(int.Parse(configurationAppSettings.GetValue("TiempoEspera", typeof(int)).ToString()));

                EVROLIN.HG.Comun.UtilHG.EventoCatch(e);
                lblMensaje.Text = e.Message;
            }
        }

        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        /// <summary>
        /// Outcome of ValidateCaptcha. Reason holds user-facing text on failure and "OK" on
        /// success.
        /// </summary>
        public sealed class CaptchaValidationResult
        {
            public bool IsValid { get; set; }
            public string Reason { get; set; }
        }

        /// <summary>
        /// Created in Page_Load and used later in the same request for TiempoEspera and
        /// EtiquetaEmpleado.
        /// </summary>
        private System.Configuration.AppSettingsReader configurationAppSettings;

        protected string ReCaptchaLlavePublica;

        /// <summary>
        /// Static, so it is shared by every instance and request. ValidateCaptcha is static and
        /// reads it, so it depends on a Page_Load having set it in this process.
        /// </summary>
        private static string ReCaptchaLlavePrivada;
        /// <summary>
        /// Target for the JSON verification response. Only success, action and score are checked.
        /// </summary>
        public sealed class RecaptchaV3Response
        {
            public bool success { get; set; }
            public DateTime? challenge_ts { get; set; }
            public string hostname { get; set; }
            public float score { get; set; }
            public string action { get; set; }
            public List<string> error_codes { get; set; }
        }
        /// <summary>
        /// Posts the secret and token form-encoded to the verification endpoint and accepts the
        /// token only if success is true, the action matches and the score reaches the threshold.
        /// With threshold 0.5, a score of 0.4 is rejected and 0.5 passes, because only a lower
        /// score fails. Network and parse errors come back as an invalid result with the exception
        /// text.
        /// </summary>
        public static CaptchaValidationResult ValidateCaptcha(string token, string expectedAction, float threshold = 0.5f)
        {
            var result = new CaptchaValidationResult { IsValid = false, Reason = null };
            // An empty or missing token fails without contacting the service.
            if (string.IsNullOrWhiteSpace(token))
            {
                result.Reason = "No logramos completar la verificación de seguridad. Por favor, inténtalo otra vez.";
                return result;
            }

            try
            {
                // WebClient.UploadValues envía application/x-www-form-urlencoded
                using (var client = new System.Net.WebClient())
                {
                    const string VerifyUrl = "https://www.google.com/recaptcha/api/siteverify";
                    var data = new System.Collections.Specialized.NameValueCollection();
                    data["secret"] = ReCaptchaLlavePrivada;
                    data["response"] = token;
                    byte[] resp = client.UploadValues(VerifyUrl, "POST", data);
                    string respString = System.Text.Encoding.UTF8.GetString(resp);

                    var recaptchaResult = Newtonsoft.Json.JsonConvert.DeserializeObject<RecaptchaV3Response>(respString);

                    if (recaptchaResult == null)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }
                    if (!recaptchaResult.success)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }
                    // The action ignores case. For the login form, "LOGIN" also matches "login".
                    if (!string.Equals(recaptchaResult.action, expectedAction, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Reason = "No se pudo completar la acción.Intenta nuevamente.";
                        return result;
                    }
                    if (recaptchaResult.score < threshold)
                    {
                        result.Reason = "No pudimos confirmar la verificación. Asegúrate de no usar bloqueadores y vuelve a intentar";                        
                        return result;
                    }
                    result.IsValid = true;
                    result.Reason = "OK";
                    return result;
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                result.Reason = "La verificación tardó más de lo esperado. Inténtalo nuevamente.";
                return result;
            }
            catch (Exception exx)
            {
                result.Reason = "Excepción: " + exx.Message;
                return result;
            }
        }

        /// <summary>
        /// Replaces the session's employee label with the entity's PPEMPEmpleado label, using the
        /// current session value as the default. Callers must set Session["EtiquetaEmpleado"]
        /// first, or the ToString call throws.
        /// </summary>
        private void ConfigurarEtiquetas()
        {
            HttpContext.Current.Session["EtiquetaEmpleado"] = this.Motor.LeerEtiqueta("PPEMPEmpleado", HttpContext.Current.Session["EtiquetaEmpleado"].ToString());
        }

    }
}
