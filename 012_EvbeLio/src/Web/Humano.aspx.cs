/*
 * Code-behind for a page that hosts dynamically loaded user controls around a shared frame of
 * logo, calendar summary, side menu and toolbar. Humano_Init runs first: without a session
 * certificate it signs out and redirects, otherwise it builds the Motor and either loads the
 * controls named by IdControl or redirects to a start page. Page_Load then uses that Motor to
 * cache settings and user data in Session, purge stored requests on a shared timer, and build the
 * schedule table. Humano_PreRender can inject a script that fills the employee code and posts
 * back, and Configuracion hands the loaded controls to the toolbar panel.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.AH.Proceso;
using System.IO;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Comun.Recursos; 


namespace EvbeLio.Web
{
    public class Humano : EVROLIN.HG.Web.IMasterPage
    {

        private DateTime dtTiempoInicio;

        protected Panel pnlUserControlEncabezado;
        protected Panel pnlCargaUserControl;
        protected PanelSuperiorUC pnlHerramientasFormulario;
        protected Label lblTiempoCarga;
        protected Label lblMsgCarga;
        protected HtmlGenericControl PageTitle;
        protected Panel pnlCargarUserControlFiltro;
        protected Label lblMsgCargaFiltro;
        protected Image imgLogo;
        protected Table htbContenidoCronograma;
        protected HtmlGenericControl hgMenuSuperiorCalendario;
        protected HiddenField HG_MenuLateral_Visible;
        protected Panel HG_MenuLateral;
        protected Panel HG_ContenedorPrincipal;
        protected Panel HG_Nota_Superior;
        protected HiddenField HG_MaximoValor_Fecha;

        private string sIdControl;
        /// <summary>
        /// Built in Humano_Init from the session certificate; every other handler and helper reads
        /// it, so they only work after Init has run.
        /// </summary>
        private Motor Motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            string sRetorno;
            PageTitle = new HtmlGenericControl();

            CargarLogo();

            AppSettingsReader oAppSettingsReader = new AppSettingsReader();
            try
            {
                // A missing AyudaUrl key makes GetValue throw, which is swallowed, so the help URL
                // in Session is then left as it was.
                Session["HGUrlAyuda"] = oAppSettingsReader.GetValue("AyudaUrl", typeof(System.String)).ToString();
            }
            catch { }

            if (PageTitle != null)
                if (Page.Request.Params["IdControl"] != null)
                    PageTitle.InnerText = "Humano-" + Page.Request.Params["IdControl"];

            // Configuration 1063 (default "IE") is searched for the current browser name; with the
            // default and a browser reported as "IE", IndexOf returns 0 and SmartNavigation is
            // turned on.
            sRetorno = this.Motor.LeerConfiguracion(1063, "IE");
            if (sRetorno.IndexOf(Request.Browser.Browser) >= 0)
                SmartNavigation = true;

            // Llenamos el Codigo del Empleado
            if (Page.IsPostBack)
                if (pnlCargaUserControl != null)
                {
                    // On postback, the first child of the load panel that contains a control with
                    // ID txtCodEmpleado supplies the employee code. Session keeps that code only
                    // for this request, because Humano_PreRender clears it again, so only code
                    // running between Load and the page's PreRender can read it.
                    TextBox txtCodEmpleado = null;
                    for (int i = 0; i < pnlCargaUserControl.Controls.Count; i++)
                    {
                        if (pnlCargaUserControl.Controls[i].HasControls())
                            txtCodEmpleado = (TextBox)pnlCargaUserControl.Controls[i].FindControl("txtCodEmpleado");
                        if (txtCodEmpleado != null)
                            break;
                    }
                    if (txtCodEmpleado != null)
                        if (!String.IsNullOrWhiteSpace(txtCodEmpleado.Text))
                            Session["CodEmpleadoGP"] = txtCodEmpleado.Text;
                }

            // Limpiar Tabla Peticiones
            try
            {
                // Stored requests are purged on a timer kept in Application state, which every
                // session shares. An empty, non-numeric or zero setting turns the purge off.
                string sMinutosLimpiar = System.Configuration.ConfigurationManager.AppSettings["TiempoMinutosLimpiarPeticiones"];
                int nMinutosLimpiar = 0;
                if ((!string.IsNullOrWhiteSpace(sMinutosLimpiar)) && int.TryParse(sMinutosLimpiar, out nMinutosLimpiar))
                {
                    // The first request only starts the clock, so the first purge waits a full
                    // interval; with a setting of "30", a request arriving 30 or more minutes
                    // after the stored time runs the purge.
                    if (Application["TiempoMinutosLimpiarPeticiones"] == null)
                        Application["TiempoMinutosLimpiarPeticiones"] = DateTime.Now;
                    if ((Application["TiempoMinutosLimpiarPeticiones"] != null) && (nMinutosLimpiar > 0))
                    {
                        DateTime TiempoMinutosLimpiarPeticiones = (DateTime)Application["TiempoMinutosLimpiarPeticiones"];
                        TimeSpan tsDif = DateTime.Now - TiempoMinutosLimpiarPeticiones;
                        if (tsDif.TotalMinutes >= nMinutosLimpiar)
                        {
                            // The timestamp is reset before the purge runs, so a purge that throws
                            // is not retried on every request; the surrounding catch discards the
                            // failure.
                            Application["TiempoMinutosLimpiarPeticiones"] = DateTime.Now;
                            using (PeticionBD oPeticionBD = new PeticionBD(this.Motor))
                            {
                                oPeticionBD.VerificarEliminar(this.Motor.Certificado.Entidad);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }


            // When configuration 1045 is "S", the calendar menu is shown and the table gets a bold
            // header row followed by one row per schedule record.
            if (this.Motor.LeerConfiguracion(1045, "N") == "S")
            {
                hgMenuSuperiorCalendario.Visible = true;

                using (CronogramaPrc oCronogramaPrc = new CronogramaPrc(this.Motor))
                {
                    DataTable dtNovedadTipo = oCronogramaPrc.SeleccionarCronogramaNovedadTipo();



                    TableRow trCronograma = new TableRow();
                    TableCell tdNovedad = new TableCell();
                    TableCell tdfechafin = new TableCell();
                    TableCell tdfrecuencia = new TableCell();

                    tdNovedad.Text = "<b>Novedad</b>";
                    tdfechafin.Text = "<b>Fecha Cierre</b>";
                    tdfrecuencia.Text = "<b>Frecuencia</b>";
                    trCronograma.Cells.Add(tdNovedad);
                    trCronograma.Cells.Add(tdfechafin);
                    // The frequency column is added only when configuration 9100 is "S", both in
                    // the header here and in each data row below, so every row keeps the same
                    // number of cells.
                    if (Motor.LeerConfiguracion(9100, "N") == "S")
                        trCronograma.Cells.Add(tdfrecuencia);
                    htbContenidoCronograma.Rows.Add(trCronograma);

                    foreach (DataRow dr in dtNovedadTipo.Rows)
                    {
                        // Only records whose CodCronogramaEstado reads "1" are listed; all others
                        // are skipped.
                        if (dr["CodCronogramaEstado"].ToString() == "1")
                        {
                            trCronograma = new TableRow();
                            tdNovedad = new TableCell();
                            tdfechafin = new TableCell();
                            tdfrecuencia = new TableCell();

                          
                            tdNovedad.Text  = dr["NovedadTipo"].ToString();
                            // Fechafin is parsed from its string form with the current culture and
                            // shown as a short date, so a value that does not parse throws out of
                            // Page_Load.
                            tdfechafin.Text = DateTime.Parse(dr["Fechafin"].ToString()).ToShortDateString();
                            trCronograma.Cells.Add(tdNovedad);
                            trCronograma.Cells.Add(tdfechafin);

                            if (Motor.LeerConfiguracion(9100, "N") == "S")
                            {
                                tdfrecuencia.Text = dr["frecuencia"].ToString();
                                trCronograma.Cells.Add(tdfrecuencia);
                            }
                          
                            htbContenidoCronograma.Rows.Add(trCronograma);
                            


                        }
                    }

                   


                }
            }
            else
            {
                hgMenuSuperiorCalendario.Visible = false;
                htbContenidoCronograma.Visible = false;
            }


            // The top note panel stays visible for any value of configuration 6238 other than "N".
            if (Motor.LeerConfiguracion(6238, "N").Equals("N"))
                HG_Nota_Superior.Visible = false;

            // The hidden field holds the side menu state posted by the client; "1"
            // (case-insensitive) gives the plain classes, and any other value, including empty on
            // a first request, adds "active" to both panels.
            if (string.Compare(HG_MenuLateral_Visible.Value, "1", true) == 0)
            {
                HG_MenuLateral.CssClass = "hg-lateral";
                HG_ContenedorPrincipal.CssClass = "hg-contenedor";
            }
            else
            {
                HG_MenuLateral.CssClass = "hg-lateral active";
                HG_ContenedorPrincipal.CssClass = "hg-contenedor active";
            }

            // Built once per session: a setting of "X" gives "X/Ingresar.aspx?Ent=" followed by
            // the certificate's entity. A missing key makes GetValue throw, and the value then
            // falls back to "Default.aspx".
            if (Session["UrlBaseHumanoEL"] == null)
            {
                try
                {
                    string sUrlBaseHumanoEL = oAppSettingsReader.GetValue("UrlBaseHumanoEL", typeof(System.String)).ToString();
                    Session["UrlBaseHumanoEL"] = sUrlBaseHumanoEL + "/Ingresar.aspx?Ent=" + this.Motor.Certificado.Entidad;
                }
                catch (Exception)
                {
                    Session["UrlBaseHumanoEL"] = "Default.aspx";
                }
            }
            // The user name, description and email are cached only when Usuario is absent from
            // Session; single quotes in the name are doubled before it is placed in the SQL
            // literal.
            if (Session["Usuario"] == null)
            {
                Session["Usuario"] = this.Motor.Certificado.Usuario;
                if (Session["UsuarioDescripcion"] == null)  Session["UsuarioDescripcion"] = this.Motor.LeerEscalar("SELECT DESCRIPCIONUSUARIO FROM USUARIO_TH WHERE 1 = 1 AND USUARIO = '" + Session["Usuario"]?.ToString().Replace("'", "''") + "' AND ESTADO = 'A'", "");
                if (Session["Email"] == null)               Session["Email"] = this.Motor.LeerEscalar("SELECT EMAIL FROM USUARIO_TH WHERE 1 = 1 AND USUARIO = '" + Session["Usuario"]?.ToString().Replace("'", "''") + "' AND ESTADO = 'A'", "");
            }
        }

        /// <summary>
        /// Resolves the main control and its FltUC counterpart from one identifier, checks menu
        /// permission for both, and then loads each .ascx that exists on disk into its panel.
        /// </summary>
        public void CargarUserControl(string IdControl)
        {

            // Validar y Cargar USER CONTROL
            if (IdControl == "") return;

            // "CL102FltUC" gives sIdUC "CL102UC" with sIdFilUC unchanged; "CL102UC" gives sIdFilUC
            // "CL102FltUC"; "Inicio" ends in neither, so only sIdUC is set and sIdFilUC stays
            // null.
            string sIdUC = null;
            // Cdigo si IdControl viene con "FLTUC" al final, Ej.: CL102FltUC
            string sIdFilUC = null;
            bool bExisteUC = true;
            bool bExisteFilUC = true;
            if (IdControl.ToUpper().EndsWith("FLTUC"))
            {
                sIdFilUC = IdControl;
                sIdUC = Regex.Replace(IdControl, "FltUC", "UC", RegexOptions.IgnoreCase);
            }
            else if (IdControl.ToUpper().EndsWith("UC"))
            {
                sIdUC = IdControl;
                sIdFilUC = Regex.Replace(IdControl, "UC$", "FltUC", RegexOptions.IgnoreCase);
            }
            else
            {
                sIdUC = IdControl;
            }

            // el control que abre una opcion del menu solo se carga si el menu del usuario la concede
            // (el nombre se compara como lo resuelve la carga: ./, .., // y \ no lo cambian)
            try
            {
                // The names are normalised the same way the later load resolves them, relative to
                // the application root with forward slashes, so "GP/../GP/XUC" is checked as
                // "GP/XUC". A null filter name stays null.
                string sRaiz = Path.GetFullPath(Server.MapPath("~") + Path.DirectorySeparatorChar);
                Func<string, string> fCanonico = s => s == null ? null : Path.GetFullPath(Path.Combine(sRaiz, s)).Replace(sRaiz, "").Replace('\\', '/');
                using (MenuWebBD oMenuWebBD = new MenuWebBD(this.Motor))
                    oMenuWebBD.PermisoControl(fCanonico(sIdUC), fCanonico(sIdFilUC));
            }
            catch (ApplicationException eExApp)
            {
                // Any exception from the permission step is shown in the load message and returns
                // early, so neither control gets loaded.
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eExApp, "HG", "Default");
                return;
            }
            catch (Exception eEx)
            {
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eEx, "HG", "Default");
                return;
            }

            try
            {
                lblMsgCarga.Text = "";
                // The existence check runs only when sIdUC compares at or after IdControl ignoring
                // case. For "CL102FltUC" it does ("U" follows "F"); when skipped, bExisteUC stays
                // true and the load is attempted, with any failure shown below.
                if (string.Compare(sIdUC, IdControl, true) >= 0)
                {
                    string existe = Path.Combine(Server.MapPath("~"), sIdUC) + ".ascx"; // archivo existe?.
                    bExisteUC = File.Exists(existe);
                }
                // A missing .ascx file is skipped silently, leaving the panel empty with no
                // message.
                if (bExisteUC)
                    pnlCargaUserControl.Controls.Add(LoadControl(sIdUC + ".ascx"));
            }
            catch (ApplicationException eExApp)
            {
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eExApp, "HG", "Default");
            }
            catch (Exception eEx)
            {
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eEx, "HG", "Default");
            }

            try
            {
                // The FltUC control is optional: it is looked for only when a name was derived,
                // and its errors go to the separate filter label.
                if (!String.IsNullOrWhiteSpace(sIdFilUC))
                {
                    lblMsgCargaFiltro.Text = "";
                    string existe = Path.Combine(Server.MapPath("~"), sIdFilUC) + ".ascx"; // archivo existe?.
                    bExisteFilUC = File.Exists(existe);
                    if (bExisteFilUC)
                        pnlCargarUserControlFiltro.Controls.Add(LoadControl(sIdFilUC + ".ascx"));
                }
            }
            catch (ApplicationException eExApp)
            {
                lblMsgCargaFiltro.Text = UtilHGPrc.EventoCatch(this.Motor, eExApp, "HG", "Default");
            }
            catch (Exception eEx)
            {
                lblMsgCargaFiltro.Text = UtilHGPrc.EventoCatch(this.Motor, eEx, "HG", "Default");
            }
        }

        /// <summary>
        /// Any exception raised inside the try block is shown through the same message label that
        /// CargarUserControl uses.
        /// </summary>
        public void CargarInfoHtml(string IdMenu)
        {
            try
            {
            }
            catch (ApplicationException eExApp)
            {
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eExApp, "HG", "Default");
            }
            catch (Exception eEx)
            {
                lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eEx, "HG", "Default");
            }
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must attach the handlers before base.OnInit raises Init,
            // otherwise Humano_Init would not run for this request.
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            Error += new System.EventHandler(Humano_Error);
            Load += new global::System.EventHandler(Page_Load);
            Init += new System.EventHandler(Humano_Init);
            this.PreRender += new System.EventHandler(Humano_PreRender);
        }

        /// <summary>
        /// Sends encoded details of the innermost exception straight to the response, then clears
        /// the error so ASP.NET does not go on to its own error handling.
        /// </summary>
        private void Humano_Error(object sender, EventArgs e)
        {
            Exception oException = Server.GetLastError().GetBaseException();
            string info = "<b>Error. </b><hr>";
            info += "<br><br><b>Error en: </b>" + HttpUtility.HtmlEncode(Request.Url.ToString());
            info += "<br><b>Mensaje: </b>" + HttpUtility.HtmlEncode(oException.Message.ToString());
            info += "<br><b>Pila de seguimiento:</b><br>" + HttpUtility.HtmlEncode(oException.StackTrace.ToString());
            if (oException.InnerException != null)
                info += "<br><b>Inner Mensaje: </b>" + HttpUtility.HtmlEncode(oException.InnerException.Message.ToString());

            Response.Write(info.ToString());
            Server.ClearError();
        }

        private void Humano_Init(object sender, EventArgs e)
        {
            dtTiempoInicio = DateTime.Now;

            // Si no existe sesión
            if (Session["Certificado"] == null)
            {
                FormsAuthentication.SignOut();
                // Response.Redirect ends the request here, so Page_Load, which needs Motor, does
                // not run without a certificate.
                this.Response.Redirect("Ingresar.aspx");
            }
            else
            {
                // Crear Objecto
                this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
                if (this.Page.Request.Params["IdControl"] != null)
                {
                    CargarUserControl(this.Page.Request.Params["IdControl"]);
                    // If the loaded controls did not put anything in the header panel, the GP
                    // process manager control is loaded there by default.
                    if (pnlUserControlEncabezado.Controls.Count <= 0)
                    {
                        try
                        {
                            pnlUserControlEncabezado.Controls.Add(LoadControl("GP/GestorProcesoUC.ascx"));
                        }
                        catch (Exception eEx)
                        {
                            lblMsgCarga.Text = UtilHGPrc.EventoCatch(this.Motor, eEx, "HG", "Default");
                        }
                    }
                }
                else
                {
                    // Without IdMenu, and unless HGA=Inicio is already present, the user goes to
                    // the start page from configuration 1047. Every other case lands on
                    // Default.aspx?IdControl=Inicio.
                    if ((this.Page.Request.Params["IdMenu"] == null) && (string.Compare(this.Page.Request.Params["HGA"], "Inicio", true) != 0))
                    {
                        sIdControl = this.Motor.LeerConfiguracion(1047, "");

                        if ((!String.IsNullOrWhiteSpace(sIdControl)) && (sIdControl.ToUpper().StartsWith("Default.aspx".ToUpper())))
                        {
                            // Appending the marker stops the next request from taking this branch
                            // again: "Default.aspx?IdMenu=5" becomes
                            // "Default.aspx?IdMenu=5&HGA=Inicio" and "Default.aspx" becomes
                            // "Default.aspx?HGA=Inicio".
                            if (!sIdControl.ToUpper().Contains("HGA=Inicio".ToUpper()))
                                sIdControl = sIdControl + (sIdControl.Contains("?") ? "&" : "?") + "HGA=Inicio";
                            Response.Redirect(sIdControl);
                        }
                        else
                            Response.Redirect("Default.aspx?IdControl=Inicio");
                    }
                    else
                        Response.Redirect("Default.aspx?IdControl=Inicio");
                }
            }
        }

        private void Humano_PreRender(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if ((Page.Request.Params.HasKeys()) && (Page.Request.Params["Modo"] != null))
                    if (string.Compare(Page.Request.Params["Modo"], "I", true) == 0)
                    {
                        TextBox txtCodEmpleado = null;
                        for (int i = 0; i < pnlCargaUserControl.Controls.Count; i++)
                        {
                            if (pnlCargaUserControl.Controls[i].HasControls())
                                txtCodEmpleado = (TextBox)pnlCargaUserControl.Controls[i].FindControl("txtCodEmpleado");
                            if (txtCodEmpleado != null)
                                break;
                        }
                        if ((Page.Request.Params.HasKeys()) && (Page.Request.Params["CodEmpleadoGP"] != null))
                            if (Page.Request.Params["CodEmpleadoGP"].ToString() != "0")
                            {
                                // Session keeps the Default.aspx address with IdMenu, IdControl
                                // and Modo, but only when both IdMenu and IdControl came with the
                                // request.
                                if (Page.Request.Params["IdMenu"] != null && Page.Request.Params["IdControl"] != null)
                                    Session["Navegar"] = new Navegar(enumModoNavegar.Registro, "Default.aspx?IdMenu=" + Page.Request.Params["IdMenu"].ToString() +
                                        "&IdControl=" + Page.Request.Params["IdControl"].ToString() +
                                        "&Modo=" + Page.Request.Params["Modo"].ToString());
                                if (txtCodEmpleado != null)
                                    Page.ClientScript.RegisterStartupScript(this.GetType(), "CodEmpleadoGP",
                                                                            "$(function() { $('#" + txtCodEmpleado.ClientID + "').val('" + HttpUtility.JavaScriptStringEncode(Page.Request.Params["CodEmpleadoGP"].ToString()) + "'); " +
                                        Page.ClientScript.GetPostBackEventReference(txtCodEmpleado, "") +
                                        "; });"
                                        , true);
                            }
                    }
            }

            // Cleared on every request, postback or not; see Page_Load for how long the value
            // lasts.
            Session["CodEmpleadoGP"] = null;
        }

        /// <summary>
        /// Shows Img/&lt;Entidad&gt;.jpg from the application root when that file exists, otherwise
        /// Img/LogoHumano.jpg.
        /// </summary>
        private void CargarLogo()
        {
            imgLogo.Visible = false;
            if (imgLogo != null)
            {
                try
                {
                    imgLogo.Visible = true;

                    // ResolveUrl("~") gives "/" at the site root and "/app" under a virtual
                    // directory; the slash is added so "/app" becomes "/app/" before "Img/" is
                    // appended.
                    string sPath = this.Page.ResolveUrl("~");
                    if (sPath.Length > 1 && !sPath.EndsWith("/"))
                        sPath += "/";

                    if (File.Exists(Path.Combine(Server.MapPath("~"), "Img", this.Motor.Certificado.Entidad + ".jpg")))
                    {
                        imgLogo.ImageUrl = sPath + "Img/" + this.Motor.Certificado.Entidad + ".jpg";
                    }
                    else
                    {
                        imgLogo.ImageUrl = sPath + "Img/LogoHumano.jpg";
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Does nothing unless the toolbar panel has child controls. The first IUserControl in the
        /// main panel and the first IUserControlFiltro in the filter panel are handed to the
        /// toolbar and configured before the toolbar configures itself, so Configurar sees both
        /// assignments.
        /// </summary>
        public override void Configuracion()
        {
            if (pnlHerramientasFormulario != null && pnlHerramientasFormulario.Controls.Count > 0)
            {
                for (int i = 0; i < pnlCargaUserControl.Controls.Count; i++)
                {
                    if (pnlCargaUserControl.Controls[i] is IUserControl)
                    {
                        pnlHerramientasFormulario.FormularioUC = (pnlCargaUserControl.Controls[i] as IUserControl);
                        pnlHerramientasFormulario.FormularioUC.Configuracion();
                        break;
                    }
                }

                for (int i = 0; i < pnlCargarUserControlFiltro.Controls.Count; i++)
                {
                    if (pnlCargarUserControlFiltro.Controls[i] is IUserControlFiltro)
                    {
                        pnlHerramientasFormulario.FormularioFltUC = (pnlCargarUserControlFiltro.Controls[i] as IUserControlFiltro);
                        pnlHerramientasFormulario.FormularioFltUC.Configuracion();
                        break;
                    }
                }

                // Configurar Controles Usuarios
                pnlHerramientasFormulario.Configurar();
            }
        }

    }
}
