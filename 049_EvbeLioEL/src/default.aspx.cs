/*
 * Acts as the module's main page. It either hosts the user control named by the IdControl request
 * parameter or shows the start panel. From the start panel it may send the user to a pending
 * information-validation control or show a donation message. _default_Init builds Motor and sEnt
 * from the session certificate, and Page_Load and the other methods rely on both. Before
 * LoadControl, Page_Load checks IdControl against an external user's authorized actions and
 * against characters invalid in file names. Donation texts are read once per session and cached in
 * Session. A button builds a single sign-on URL and redirects the user to it.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public class _default : System.Web.UI.Page
    {
        protected Panel pnlMenuFormulario;
        protected Panel pnlCargaUserControl;
        protected Panel pnlFormulario;
        protected Panel pnlInicio;
        protected Image imgEntidad;
        protected HiddenField hdDonacionMostrar;
        protected Literal ltlDonacionTitulo;
        protected Literal ltlDonacionMensaje;
        protected Literal ltlDonacionMensaje2GraciasTitulo;
        protected Literal ltlDonacionMensaje2Gracias;
        protected Image imgDonacion;
        protected Button btnDonacionAceptar;
        protected Button btnDonacionCancelar;
        protected Button btnRetornoSingleSignOn;

        /// <summary>
        /// Built in _default_Init from Session["Certificado"]; it stays null when the session has
        /// no certificate.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Entity code as text, used to build the logo and donation image file names.
        /// </summary>
        private string sEnt;

        private void Page_Load(object sender, EventArgs e)
        {
            sEnt = Motor.Certificado.Entidad.ToString();

            // For example, entity 5 gives the logo path Img/5.jpg.
            imgEntidad.ImageUrl = "Img/" + sEnt + ".jpg";

            // Validar Usuario Externo
            if (Session["EsUsuarioExterno"] != null
                && (bool)Session["EsUsuarioExterno"])
            {
                // For external users, IdControl must equal the IdControl of some entry in
                // Session["AccionesAutorizadas"], or they are sent back to the start page. Other
                // users skip this list check.
                if (this.Page.Request.Params["IdControl"] != null
                    && !((List<AccionAutorizada_M>)Session["AccionesAutorizadas"]).Any(x => x.IdControl == this.Page.Request.Params["IdControl"]))
                {
                    Response.Redirect("Default.aspx");
                    return;
                }
            }
            // The value becomes part of the path passed to LoadControl, so any character invalid
            // in file names, such as '/' in "../X", leads to a redirect instead.
            if (this.Page.Request.Params["IdControl"] != null
                && this.Page.Request.Params["IdControl"].IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                Response.Redirect("Default.aspx");
                return;
            }
            if (this.Page.Request.Params["IdControl"] != null)
            {
                pnlMenuFormulario.Visible = true;
                pnlFormulario.Visible = true;

                pnlInicio.Visible = false;

                // The control is added on every request, including postbacks, so its events and
                // view state can be restored.
                CargarUserControl(this.Page.Request.Params["IdControl"]);
                // The comparison ignores case; the donation message is also checked when this
                // control is shown.
                if (string.Compare(this.Page.Request.Params["IdControl"], "ValidacionInformacion2UC", true) == 0)
                    VerificarDonacion();
            }
            else
            {
                pnlMenuFormulario.Visible = false;
                pnlFormulario.Visible = false;

                pnlInicio.Visible = true;

                // 1. Verificar que el ultimo proceso de validacion de informacion este incompleto (pendiente)
                using (DepuracionPlantaProcesoPrc o = new DepuracionPlantaProcesoPrc(Motor, true, Convert.ToDecimal(Session["Usuario"])))
                {
                    // An empty dictionary means this user has no started validation process;
                    // otherwise both keys are read.
                    Dictionary<string, string> proceso = o.ObtenerProcesoValidacionIniciado(Convert.ToDecimal(Session["Usuario"]));
                    if (proceso.Count > 0)
                    {
                        string CodDepuracionProceso = proceso["CodDepuracionProceso"];
                        string CodDependencia = proceso["CodDependencia"];

                        // 2. Verificar si el empleado no haya confirmado la informacion (estado pendiente)
                        bool TieneConfirmacionPendiente = false;

                        using (DepuracionEmpleadoPrc o2 = new DepuracionEmpleadoPrc(Motor, true, Convert.ToDecimal(Session["Usuario"])))
                        {
                            o2.SeleccionarSimple(CodDepuracionProceso, CodDependencia, Convert.ToDecimal(Session["Usuario"]));
                            // Only state code 1 counts as pending.
                            TieneConfirmacionPendiente = o2.CodDepuracionEstadoEmp == 1;
                        }

                        // 3. Si el empleado no ha confirmado la informacion, tenga permiso de ver el control y confirmar
                        if (TieneConfirmacionPendiente)
                        {                            
                            // An external user who lacks authorization for
                            // ValidacionInformacion2UC is not redirected there. Otherwise the
                            // IdControl check above would bounce them back to Default.aspx, which
                            // would redirect them again in a loop.
                            if (Session["EsUsuarioExterno"] != null
                                && (bool)Session["EsUsuarioExterno"])
                                TieneConfirmacionPendiente = ((List<AccionAutorizada_M>)Session["AccionesAutorizadas"]).Any(x => x.IdControl == "ValidacionInformacion2UC");
                        }

                        if (TieneConfirmacionPendiente)
                        {
                            // The new request takes the IdControl branch, which loads the control
                            // and calls VerificarDonacion there.
                            Response.Redirect("Default.aspx?IdControl=ValidacionInformacion2UC");
                            return;
                        }
                    }
                }

                // Reached when nothing is pending, so the start panel may show the donation
                // message.
                VerificarDonacion();
            }

            // Configuration 6500 must be exactly "S", case-sensitive, to keep the return button
            // visible; the default "N" hides it.
            string habilitaSingleSignOn = Motor.LeerConfiguracion(6500, "N");

            //Esconder el botón de volver a SingleSignOnPrc
            if (!habilitaSingleSignOn.Equals("S"))
            {
                btnRetornoSingleSignOn.Visible = false; 
            }

        }
        /// <summary>
        /// Verificar si se muestra el mensaje de donacion al iniciar sesion.
        /// </summary>
        public void VerificarDonacion()
        {
            // Configuration 6241 is compared to "S" ignoring case, with "N" as default. If the
            // check fails, hdDonacionMostrar is left unchanged.
            string Donacion_activa = Motor.LeerConfiguracion(6241, "N");
            if (string.Compare(Donacion_activa, "S", true) == 0)
            {
                // The employee needs a current vinculación code above zero that is active for the
                // cargo types in configuration 6245. If either check fails, the method returns
                // without setting hdDonacionMostrar.
                decimal CodVinculacion = 0;
                using (EvbeLio.CL.BD.UtilCLBD bd = new EvbeLio.CL.BD.UtilCLBD(Motor))
                    CodVinculacion = bd.ObtieneVinculacionActual2(Convert.ToDecimal(Motor.Certificado.Usuario));

                // 0. Debe tener una vinculacion activa
                if (CodVinculacion <= 0)
                    return;
                using (VinculacionDetBD o = new VinculacionDetBD(Motor))
                {
                    bool EsVinculacionActiva = o.EsVinculacionActivaCargoTipo(CodVinculacion, Motor.LeerConfiguracion(6245, string.Empty));
                    if (!EsVinculacionActiva)
                        return;
                }
                // 1. Verificar si ya vio el mensaje
                string v = "S";
                using (EmpleadoAccionPrc o = new EmpleadoAccionPrc(Motor))
                {
                    EmpleadoAccion_MTH Accion = o.Seleccionar(new EmpleadoAccion_MTH
                    {
                        CODEMPLEADO = Convert.ToDecimal(Motor.Certificado.Usuario),
                        CODACCION = "DONACION_MOSTRAR_MENSAJE"
                    });
                    // With no stored action the message is shown; otherwise the stored ACCION
                    // decides, and only exact "S" shows it, while anything else sets "N".
                    v = Accion == null ? "S" : Accion.ACCION;
                }

                if (v.Equals("S"))
                {
                    // 2. Mostrar el mensaje de donacion
                    hdDonacionMostrar.Value = "S";
                    // Each text uses the Session copy when present. Otherwise it reads ETIQUETA_TH
                    // by CODETIQUETA, falls back to "Mensaje informativo", and stores the result
                    // in Session within the same expression, so each key is read at most once per
                    // session.
                    ltlDonacionTitulo.Text = Session["ELDonacion_Titulo"] == null ? (Session["ELDonacion_Titulo"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_Titulo"), "Mensaje informativo")).ToString() : Session["ELDonacion_Titulo"].ToString();
                    ltlDonacionMensaje.Text = Session["ELDonacion_Mensaje"] == null ? (Session["ELDonacion_Mensaje"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_Mensaje"), "Mensaje informativo")).ToString() : Session["ELDonacion_Mensaje"].ToString();
                    
                    btnDonacionAceptar.Text = Session["ELDonacion_BtnAceptar"] == null ? (Session["ELDonacion_BtnAceptar"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_BtnAceptar"), "Mensaje informativo")).ToString() : Session["ELDonacion_BtnAceptar"].ToString();
                    btnDonacionCancelar.Text = Session["ELDonacion_BtnCancelar"] == null ? (Session["ELDonacion_BtnCancelar"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_BtnCancelar"), "Mensaje informativo")).ToString() : Session["ELDonacion_BtnCancelar"].ToString();
                    ltlDonacionMensaje2GraciasTitulo.Text = Session["ELDonacion_MensajeAgradecimientoTitulo"] == null ? (Session["ELDonacion_MensajeAgradecimientoTitulo"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_MensajeAgradecimientoTitulo"), "Mensaje informativo")).ToString() : Session["ELDonacion_MensajeAgradecimientoTitulo"].ToString();
                    ltlDonacionMensaje2Gracias.Text = Session["ELDonacion_MensajeAgradecimiento"] == null ? (Session["ELDonacion_MensajeAgradecimiento"] = Motor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + Motor.Sql.Cadena("ELDonacion_MensajeAgradecimiento"), "Mensaje informativo")).ToString() : Session["ELDonacion_MensajeAgradecimiento"].ToString();

                    try
                    {
                        // Image lookup order is <entity>.png, then <entity>.jpg, then Default.png.
                        // The v query value, today's date as yyyyMMdd, changes daily, so browsers
                        // refetch the image at most once a day.
                        string pathImg = Server.MapPath("~") + "Img\\MensajeIngreso\\" + sEnt;
                        if (System.IO.File.Exists(pathImg + ".png"))
                            imgDonacion.ImageUrl = "Img/MensajeIngreso/" + sEnt + ".png?v=" + DateTime.Now.ToString("yyyyMMdd");
                        else if (System.IO.File.Exists(pathImg + ".jpg"))
                            imgDonacion.ImageUrl = "Img/MensajeIngreso/" + sEnt + ".jpg?v=" + DateTime.Now.ToString("yyyyMMdd");
                        else
                            imgDonacion.ImageUrl = "Img/MensajeIngreso/Default.png?v=" + DateTime.Now.ToString("yyyyMMdd");
                    }
                    catch (Exception)
                    {
                        // Any file-system exception falls back to the default image.
                        imgDonacion.ImageUrl = "Img/MensajeIngreso/Default.png?v=" + DateTime.Now.ToString("yyyyMMdd");
                    }
                }
                else
                    hdDonacionMostrar.Value = "N";
            }
        }

        public void CargarUserControl(string IDControl)
        {
            // IDControl is used as a relative .ascx path; for example, "DatosLibranzaUC" loads
            // DatosLibranzaUC.ascx.
            pnlCargaUserControl.Controls.Add(LoadControl(IDControl + ".ascx"));
        }

        protected override void OnInit(EventArgs e)
        {
            // Without a certificate the user is signed out and sent to the login page before any
            // handler is wired.
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();
                FormsAuthentication.RedirectToLoginPage();
                Response.End();
            }

            InitializeComponent();

            base.OnInit(e);
        }

        /// <summary>
        /// Registers Page_Load and _default_Init. Because this runs in OnInit before base.OnInit
        /// raises Init, _default_Init fires in the same request.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(_default_Init);
        }

        private void _default_Init(object sender, EventArgs e)
        {
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();

                //Verificar si está habilitado
                string habilitaSingleSignOn = Motor.LeerConfiguracion(6500, "N");

                //Redireccionar a la pagina inicial del Talento
                if (!habilitaSingleSignOn.Equals("S"))
                {
                    Response.Redirect("https://inicio.example");
                }
            }
            else
            {
                // Sets Motor and sEnt here so Page_Load can use them.
                Motor = new Motor((Certificado)Session["Certificado"]);
                sEnt = Motor.Certificado.Entidad.ToString();
            }
            
        }
        protected void btnRetornoSingleSignOn_Click1(object sender, EventArgs e)
        {
            string noDocumento = string.Empty;
            string EmailCorporativo = string.Empty;
            string urlSSO = string.Empty;

            using (ValidaUsuarioLdapBD re = new ValidaUsuarioLdapBD(Motor))
            {
                // The session user value serves as the document number for the corporate email
                // lookup.
                noDocumento = Session["Usuario"].ToString();
                EmailCorporativo = re.ObtenerEmailEmpleado(noDocumento);
            }


            using (SingleSignOnPrc o = new SingleSignOnPrc(Motor))
            {
                // The returned URL, built from the document number and email, is where the user is
                // then redirected.
                urlSSO = o.GeneracionUrlSingleSignOnUsuario(noDocumento, EmailCorporativo);
            }

            Response.Redirect(urlSSO);
        }
    }
}
