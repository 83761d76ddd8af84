/*
 * Lets an employee set a new password through a token link, or signs the user in through single
 * sign-on instead. On each load the Ent and Id parameters are read and a connection for the entity
 * is built. When ActivoLDAP is "S", the SSO user header is parsed to find the employee, fill the
 * session and redirect through forms authentication. ValidarToken then titles the page by the
 * token's process type. btnAceptar_Click rebuilds the connection, checks the token row, its expiry
 * and the new password, stores the encrypted password, deactivates the token and redirects to the
 * login page built by ObtenerURL.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    ///		Reinicio de clave por parte del empleado
    /// </summary>
    public abstract partial class RecordarClaveUC : System.Web.UI.UserControl
    {
        #region Atributos

        /// <summary>
        /// CrearConexion rebuilds Certificado and Motor for sEnt, and the SSO branch rebuilds them
        /// for the entity parsed from the header. The control instance lives for one request, so
        /// these values do not carry over to the next postback.
        /// </summary>
        Certificado Certificado;
        Motor Motor;

        string cl;
        /// <summary>
        /// sEnt is the entity code from the Ent parameter. sToken is the Id parameter used to look
        /// up the password request.
        /// </summary>
        string sEnt, sToken;
        DateTime dFechaIni, dFechaFin;
        string sUsuario;
        string sEntidad = "";
        string sCadenaConexion;
        string sUsuarioBD;
        string sClaveBD;
        string sValidar = "";
        int iTipoBD;
        int iProveedorBD;
        /// <summary>
        /// Set to true only after both the new password and the request state are saved. It decides
        /// whether btnAceptar_Click stores the message and redirects.
        /// </summary>
        bool bCambio = false;
        #endregion Atributos
        System.Configuration.AppSettingsReader configurationAppSettings;

        #region Eventos

        /// <summary>
        /// Eventos
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Created here because the SSO branch reads ActivoLDAP and the connection settings
            // through this field.
            configurationAppSettings = new System.Configuration.AppSettingsReader();
            //Cargar datos para exploracion de empresa
            if (Page.Request.Params["Ent"] != null)
            {
                sEnt = Page.Request.Params["Ent"];
                // The token and the logo are taken only when Ent is present. The logo path is the
                // entity code plus .jpg under ~/img.
                sToken = Page.Request.Params["Id"];
                //cargar logo
                ImgLogoEntidad.ImageUrl = Page.ResolveUrl("~/img/" + sEnt + ".jpg");

                // Builds Certificado and Motor for sEnt. On failure lblMensaje shows the reason
                // and the result is "1".
                string CrearConex = CrearConexion();

            }
            else
                sEnt = " la Entidad";


            bool bValidarLDAP;
            //Obtener valor de la variable de autenticacion desde web.config de consola
            bValidarLDAP = false;

            try
            {
                // If ActivoLDAP is missing or unreadable, GetValue throws and the empty catch
                // leaves SSO off. Only the exact value "S" turns SSO on.
                bValidarLDAP = configurationAppSettings.GetValue("ActivoLDAP", typeof(string)).ToString() == "S";
            }
            catch { }
            //estableser variables de sesion
            Page.Session["IdUsuario"] = "";
            // Session["IdUsuario"] was just reset to "" so it is filled only by a successful SSO
            // login.
            if (bValidarLDAP)
            {
                #region SSO

                try
                {

                    //Capturar datos de SSO
                    string sUsuario_DN;
                    sUsuario_DN = Request.ServerVariables["HTTP_OSSO_USER_DN"];
                    this.Page.Session["ReferenciaLDAP"] = Request.ServerVariables["HTTP_REFERER"];
                    string[] sPartesUsuario = sUsuario_DN.Split(',');
                    //Obtener entidad a la que pertenece y datos del empleado
                    string[] sDatosEmpleado = (sPartesUsuario[0].Split('='));
                    string[] sDatosEntidad = sDatosEmpleado[1].Split('@');
                    string[] sEntidadAux = sDatosEntidad[1].Split('.');
                    sEntidad = sEntidadAux[0];

                    // The entity name is lowercased before the comparison. For "humano" the user
                    // is the fixed text "humano"; for any other entity it is the full value after
                    // "=".
                    if (sEntidad.ToLower() == "humano")
                        sUsuario = "humano";
                    else
                        sUsuario = sDatosEmpleado[1];//variable sea cedula, id login para busqueda en ldap

                    // EmpleadoLDAP looks up this full value after "=", whatever sUsuario became.
                    string sUsERP = sDatosEmpleado[1];

                    #region LDAP

                    #region Cargar certificado para operar la validacion

                    // Same two-stage setup as CrearConexion, but for sEntidad taken from the
                    // header instead of the Ent parameter.
                    sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(string)).ToString();
                    sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(string)).ToString();

                    cl = "CLAVE_CIFRADO_AQUI";
                    sClaveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(string)).ToString(), cl);


                    iTipoBD = int.Parse(configurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
                    iProveedorBD = int.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());

                    Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEntidad, Request.UserHostAddress, GetIPAddress(), GetIPClient(), 1);
                    Motor = new Motor(Certificado);

                    //Cargar parametros de conexion
                    sValidar = Motor.Seguridad.Conexion(sEntidad,
                    ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD,
                    ref iProveedorBD);

                    // Processing continues only when Conexion returns an empty string. The ClaveBD
                    // it returned is encrypted, so it is decrypted before Reconfigurar.
                    if (sValidar == "")
                    {
                        sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);


                        //Reconfigurar conexiones
                        Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);

                        // crear certificado
                        Motor = new Motor(Certificado);
                        #endregion

                        #region Validacion


                        // datos de la entidad
                        string sEmpleado = "";
                        using (ValidaUsuarioLdapBD ValbBD = new ValidaUsuarioLdapBD(Motor))
                            sEmpleado = ValbBD.EmpleadoLDAP(sUsERP);

                        // An empty result from EmpleadoLDAP is treated as an unknown employee.
                        if(sEmpleado == "")
                            sValidar = "El Empleado No Existe";

                        if (sValidar == "")
                        {
                            // The certificate now carries the employee and is stored in
                            // Session["Certificado"] before RedirectFromLoginPage. With false,
                            // that call issues a non-persistent forms-authentication cookie for
                            // this name.
                            Certificado.Usuario = sEmpleado;
                            
                            //Imprimir el certificado en session
                            Session["Certificado"] = Certificado;
                            Session["IdUsuario"] = sDatosEmpleado[1].ToString();
                            Session["Usuario"] = sEmpleado;
                            System.Web.Security.FormsAuthentication.RedirectFromLoginPage(sEmpleado.ToString(), false);
                        }
                        else
                        {
                            lblMensaje.Text = "Autenticacion integrada activada" + "<BR>" + sValidar;
                        }
                        #endregion




                        #endregion
                    }
                }
                catch (Exception Ex)
                {
                    UtilHG.EventoCatch(Ex);
                    // User and entity are HTML-encoded before they are written. Response.End stops
                    // the page, so ValidarToken and the form do not run after an SSO error.
                    Response.Write(Server.HtmlEncode(sUsuario) + "-" + Server.HtmlEncode(sEntidad) + "\nError intentando SSO.");
                    Response.End();
                }
                #endregion
            }


            //Activar token obtenido en el correo
            ValidarToken(sToken);

        }//

        /// <summary>
        /// Metodo Init
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit runs after InitializeComponent has attached the Load and Click handlers,
            // so they are in place when those events are raised.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }


        /// <summary>
        /// Carga el certificado en environment
        /// </summary>
        private string CrearConexion()
        {
            // Returns "" when the connection is ready and "1" on any failure. Both failure paths
            // set lblMensaje, and callers compare the result against "1".
            try
            {
                System.Configuration.AppSettingsReader ConfigurationAppSettings = new System.Configuration.AppSettingsReader();

                sCadenaConexion = ConfigurationAppSettings.GetValue("CadenaConexion", typeof(string)).ToString();
                sUsuarioBD = ConfigurationAppSettings.GetValue("UsuarioBD", typeof(string)).ToString();
                cl = "CLAVE_CIFRADO_AQUI";
                // cl decrypts the web.config password. The same key later decrypts the entity
                // password returned by Conexion.
                sClaveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(ConfigurationAppSettings.GetValue("ClaveBD", typeof(string)).ToString(), cl);

                iTipoBD = int.Parse(ConfigurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
                iProveedorBD = int.Parse(ConfigurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());


                // crear el certificado con los datos minimos
                Certificado = new Certificado(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, sEnt, Request.UserHostAddress, GetIPAddress(), GetIPClient(), 1);
                // crear el motor
                Motor = new Motor(Certificado);

                //Cargar parametros de conexion
                sValidar = Motor.Seguridad.Conexion(sEnt,
                ref sCadenaConexion, ref sUsuarioBD, ref sClaveBD, ref iTipoBD,
                ref iProveedorBD);

                // A non-empty Conexion result is an error text for the entity. It is shown as-is
                // and no reconfiguration happens.
                if (sValidar != "")
                {
                    lblMensaje.Text = sValidar;
                    return "1";
                }


                // This decryption must come after Conexion, because Conexion replaces sClaveBD
                // with the entity's encrypted value.
                sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);


                //Reconfigurar conexiones
                Certificado.Reconfigurar(sUsuarioBD, sClaveBD, sCadenaConexion, (EnumProveedorBD)iProveedorBD, (EnumTipoBD)iTipoBD, 1);

                // renovar el motor para que tome los valores configurados
                Motor = new Motor(Certificado);

                return "";

            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
                return "1";
            }



        }

        /// <summary>
        /// Carga la IP
        /// </summary>
        /// <returns></returns>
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

            return context.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Carga la IP
        /// </summary>
        /// <returns></returns>
        protected string GetIPClient()
        {
            string sEquipo;

            sEquipo = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();

            return sEquipo;
        }



        /// <summary>
        ///		Validar ingreso y cambiar clave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnAceptar_Click(object sender, System.EventArgs e)
        {

            // The connection is built again before the change. A result of "1" means lblMensaje
            // already holds the reason, and nothing else runs.
            string CrearConex = CrearConexion();
            if (CrearConex != "1")
            {
                try
                {
                    // Both boxes must be non-empty and equal. Otherwise the else branch throws the
                    // mismatch message, which is shown in lblMensaje.
                    if (txtClave1.Text != "" && txtClave1.Text == txtClave2.Text)
                    {
                        string sClaveNueva;
                        decimal iCodEmpleado,iSecuencia;

                        SolicitudClavePrc solicitudClavePrc = new SolicitudClavePrc(Motor);

                        try
                        {
                            // The token row decides everything below. A null row gives "No se ha
                            // encontrado informacion.", and ACTIVO "N" or a null TIPOPROCESO gives
                            // the already-changed message.
                            EVROLIN.HG.BD.SolicitudRecuperarClaveDs.SOLICITUDRECUPERARCLAVE_THRow dr = solicitudClavePrc.SeleccionarToken(sToken);
                            string sMensajeClave = string.Empty;

                            if (dr != null && bCambio==false)
                            {
                                if (dr.ACTIVO != "N" && dr.IsTIPOPROCESONull() == false)
                                {
                                    sMensajeClave = dr.TIPOPROCESO;
                                    iCodEmpleado = dr.CODEMPLEADO;
                                    iSecuencia = dr.SECUENCIA;
                                    dFechaFin = dr.FECHAFIN;

                                    // Only process type "R" has an expiry. For example, with
                                    // FECHAFIN at 10:00 and the clock at 10:05 the change is
                                    // refused, while type "A" is accepted at any time.
                                    if ((dr.TIPOPROCESO.Equals("R")))
                                        if (DateTime.Now > dFechaFin)
                                            throw new ApplicationException("El tiempo de vigencia de este proceso ha vencido. Vuelva a generar la solicitud de cambio.");

                                    #region Encriptar clave

                                    CambioClaveBD cambioClave = new CambioClaveBD(Motor);
                                    // A null, empty or whitespace message means the new password
                                    // passed ValidaClaveNueva. Any other text is thrown and shown.
                                    string sMensaje = cambioClave.ValidaClaveNueva(txtClave1.Text, txtClave2.Text);

                                    if (string.IsNullOrWhiteSpace(sMensaje))
                                    {
                                        // The password is encrypted through Motor.Seguridad before
                                        // storage. The employee's password is written first, then
                                        // the request is set to "N", so the token is consumed only
                                        // after the new password is stored.
                                        sClaveNueva = Motor.Seguridad.Encriptar(txtClave1.Text);
                                        //Actualizar clave del usuario en la entidad correspondiente
                                        solicitudClavePrc.ActualizarEmpleado(iCodEmpleado, sClaveNueva);
                                        //Actualizar estado de la solicitud para no permitir cambio posterior, usando authtoken
                                        solicitudClavePrc.ActualizarEstadoSolicitud(iSecuencia, sToken, "N");

                                        bCambio = true;
                                    }
                                    else
                                        throw new ApplicationException(sMensaje);
                                    #endregion
                                }
                                else
                                    throw new ApplicationException("El cambio de contraseña se hizo anteriormente.");
                            }
                            else
                                throw new ApplicationException("No se ha encontrado informacion.");

                            // Session["MensajeClave"] carries TIPOPROCESO to the login page that
                            // ObtenerURL points to.
                            if (bCambio)
                            {
                                Session["MensajeClave"] = sMensajeClave;
                                Response.Redirect(ObtenerURL());
                            }
                        }
                        finally
                        {
                            // The processor is disposed whether the change succeeds or throws.
                            if (solicitudClavePrc != null)
                                ((IDisposable)solicitudClavePrc).Dispose();
                        }

                    }
                    else
                    {
                        throw new ApplicationException("Las contraseñas son diferentes o falta ingresar la clave. Confirme la informacion suministrada");

                    }
                }
                catch (ApplicationException ex)
                {
                    // ApplicationException carries the user-facing messages thrown above. Both
                    // catch blocks log through EventoCatch and show the message.
                    UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }
            }
        }


        /// <summary>
        ///     Valida que el codigo o Token campo no vacio
        ///     Valida si el codigo existe
        ///     Carga datos del usuario
        /// </summary>
        /// <returns></returns>
        public void ValidarToken(string Token)
        {

            // Called at the end of every Page_Load, postbacks included. It reads the same token
            // row as btnAceptar_Click: "R" and "A" set the heading, other types leave it
            // unchanged, and a missing row sets the not-found message.
            using (SolicitudClavePrc solicitudClavePrc = new SolicitudClavePrc(Motor))
            {
                EVROLIN.HG.BD.SolicitudRecuperarClaveDs.SOLICITUDRECUPERARCLAVE_THRow dr = solicitudClavePrc.SeleccionarToken(Token);

                if (dr != null)
                {
                    if (!dr.IsTIPOPROCESONull())
                    {
                        //Restablecer & ASSIGN calves no diligenciadas a lado cliente
                        if (dr.TIPOPROCESO.Equals("R")) lblTitulo.Text = "Restablecer contraseña";
                        if (dr.TIPOPROCESO.Equals("A")) lblTitulo.Text = "Asignación de Clave";
                    }
                }
                else
                    lblMensaje.Text = "No se ha encontrado informacion.";
            }
        }

        /// <summary>
        /// obtiene la url para redireccionar a la pagina de inicio despues de editar la clave
        /// </summary> 
        public string ObtenerURL()

        {
            string BaseURLHumanoEL = "";
            string URL1 = string.Empty;
            Uri UrlFinal1 = null;

            // A configured UrlBaseHumanoEL takes precedence, with one trailing slash removed.
            // Otherwise the base is rebuilt from the current request.
            if (System.Configuration.ConfigurationManager.AppSettings["UrlBaseHumanoEL"] != null && !string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["UrlBaseHumanoEL"].ToString()))
            {
                URL1 = System.Configuration.ConfigurationManager.AppSettings["UrlBaseHumanoEL"].ToString();
                if (URL1.EndsWith("/")) URL1 = URL1.Remove(URL1.Length - 1);
                UrlFinal1 = new Uri(URL1);
            }
            else
            {
                string pathAndQuery1 = System.Web.HttpContext.Current.Request.Url.PathAndQuery;
                string currentUrl1 = System.Web.HttpContext.Current.Request.Url.AbsoluteUri.Replace(pathAndQuery1, "/");
                Uri currentUri1 = new Uri(currentUrl1);
                string relativeUrl1 = System.Web.HttpContext.Current.Request.ApplicationPath;
                UrlFinal1 = new Uri(currentUri1, relativeUrl1);

            }//Fin Else 

            BaseURLHumanoEL = UrlFinal1 + "/Ingresar.aspx?Ent=" + sEnt;
            
            return BaseURLHumanoEL;
        }

        #endregion Eventos
    }
}
