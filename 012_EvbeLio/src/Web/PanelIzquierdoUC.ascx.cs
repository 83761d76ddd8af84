/*
 * Builds the left-hand panel of a page: two nested navigation menus and a two-column status table.
 * It also shows and clears any pending session message before rendering. Page_Load loads each menu
 * table once per session, under Session["HG_USUARIO_MENU"] and Session["HG_USUARIO_MENU_PROCESO"].
 * MostrarMenuWeb then turns each table into nested ul/li links by matching each row's parent code.
 * The current menu code comes from the IdMenu or IDMM request parameter and decides which item
 * gets the "activo" class. The status table also writes the culture's date and date-time patterns
 * into the session keys Formato and FormatoFechaHora.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Text.RegularExpressions;
using System.Data;

namespace EvbeLio.Web
{
    public abstract class PanelIzquierdoUC : System.Web.Mvc.ViewUserControl
    {
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Table htbEstado;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuPrincipal;
        protected System.Web.UI.HtmlControls.HtmlGenericControl MenuPrincipalProceso;

        /// <summary>
        /// Menu code used when loading the menus from the database. It is IdMenu when present,
        /// otherwise the first two characters of IDMM, otherwise empty.
        /// </summary>
        private string sIdMenuSeleccionado = string.Empty;
        /// <summary>
        /// Set to true when the current menu code matches a level-0 row whose EsPadre is "N" in
        /// either menu table; the second check can set it but never clears a match from the first.
        /// </summary>
        bool bEsMenuSelecPrincipal = false;
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // A new Motor is built on every load from the Certificado kept in session, and every
            // database call in this control goes through it.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"]));
            if (Request.Params["IdMenu"] == null)
            {
                sIdMenuSeleccionado = "";
            // Length > 1 guarantees Substring(0, 2) cannot throw. For IDMM "VT05" the selected
            // code becomes "VT", while a one-character IDMM leaves it empty.
            if (Request.Params["IDMM"] != null && !string.IsNullOrWhiteSpace(Request.Params["IDMM"].ToString()) && Request.Params["IDMM"].ToString().Length > 1) sIdMenuSeleccionado = Request.Params["IDMM"].ToString().Substring(0, 2);
            }
            else sIdMenuSeleccionado = Request.Params["IdMenu"];

            var GenMenu = new HtmlGenericControl("ul");
            GenMenu.Attributes.Add("class", "menu-principal nav");
            EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable dtMenu = Session["HG_USUARIO_MENU"] as EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable;
            // The menu is read from the database only when the session has no cached table. So
            // sIdMenuSeleccionado affects only the first load of the session, and later requests
            // reuse the cached rows whatever IdMenu or IDMM they carry.
            if (dtMenu == null)
            {                
                MenuWebBD  obj;
                obj = new MenuWebBD(Motor);
                dtMenu = new EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable();
                // The false flag here and true in the second load are the only difference between
                // the two menu loads; the results are cached under separate session keys.
                obj.CargarDatos2(sIdMenuSeleccionado, false);
                dtMenu = (EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable)obj.DataSource;
                Session["HG_USUARIO_MENU"] = dtMenu;                
            }
            // Finds the row for the current code ignoring case, preferring IdMenu over IDMM;
            // FirstOrDefault gives null when nothing matches, which the next line guards.
            var menu = dtMenu.Where(x => string.Compare(x.CodMenuWeb, (Request.Params["IdMenu"] != null ? Request.Params["IdMenu"] : Request.Params["IDMM"]), true) == 0).FirstOrDefault();
            if (menu != null && menu.Nivel == 0 && string.Compare(menu.EsPadre, "N", true) == 0) bEsMenuSelecPrincipal = true;
            // Passing null as the parent code makes the first level the rows whose CodMenuWebPadre
            // compares equal to null; recursion then hangs each child under its parent's li.
            MostrarMenuWeb(null, GenMenu, dtMenu, true);
            MenuPrincipal.Controls.Add(GenMenu);

            var GenMenuProceso = new HtmlGenericControl("ul");
            GenMenuProceso.Attributes.Add("class", "menu-principal nav");
            EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable dtMenuProceso = Session["HG_USUARIO_MENU_PROCESO"] as EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable;
            if (dtMenuProceso == null)
            {
                MenuWebBD obj;
                obj = new MenuWebBD(Motor);
                dtMenuProceso = new EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable();
                obj.CargarDatos2(sIdMenuSeleccionado, true);
                dtMenuProceso = (EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable)obj.DataSource;
                Session["HG_USUARIO_MENU_PROCESO"] = dtMenuProceso;
            }
            var menuProceso = dtMenuProceso.Where(x => string.Compare(x.CodMenuWeb, (Request.Params["IdMenu"] != null ? Request.Params["IdMenu"] : Request.Params["IDMM"]), true) == 0).FirstOrDefault();
            if (menuProceso != null && menuProceso.Nivel == 0 && string.Compare(menuProceso.EsPadre, "N", true) == 0) bEsMenuSelecPrincipal = true;
            MostrarMenuWeb(null, GenMenuProceso, dtMenuProceso, true);
            MenuPrincipalProceso.Controls.Add(GenMenuProceso);


            TableRow tr = new TableRow();
            TableCell tc = new TableCell();
            TableCell tc1 = new TableCell();

            // Each status row is a label cell plus a value cell. The date pattern row also stores
            // the pattern in Session["Formato"], which the time row reads.
            tc.Text = "FmtFecha";
            tc1.Text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            Session["Formato"] = tc1.Text.ToString();
            tr.Cells.Add(tc);
            tr.Cells.Add(tc1);
            htbEstado.Rows.Add(tr);

            tr = new TableRow();
            tc = new TableCell();
            tc1 = new TableCell();

            tc.Text = "FmtHora";
            tc1.Text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // Joins the two patterns with a space; under en-US this gives "M/d/yyyy h:mm tt".
            Session["FormatoFechaHora"] = Session["Formato"]?.ToString() + " " + tc1.Text.ToString();
            tr.Cells.Add(tc);
            tr.Cells.Add(tc1);
            htbEstado.Rows.Add(tr);



            // The decimal-separator row is added only when this configuration lookup returns "S".
            if (Motor.LeerConfiguracion(1064, "N") == "S")
            {
               

                tr = new TableRow();
                tc = new TableCell();
                tc1 = new TableCell();
                var CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;

                tc.Text = "Decimal";
                tc1.Text = CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                tr.Cells.Add(tc);
                tr.Cells.Add(tc1);
                htbEstado.Rows.Add(tr);


            }


            tr = new TableRow();
            tc = new TableCell();
            tc1 = new TableCell();
            tc.Text = "Usuario";
            // Looks up the user's description in USUARIO_TH. Single quotes in the user name are
            // doubled so it stays inside the SQL string literal, and a null user name becomes an
            // empty string.
            tc1.Text = Motor.LeerEscalar("DESCRIPCIONUSUARIO", "USUARIO_TH", "Usuario= '" + (Motor.Certificado.Usuario ?? string.Empty).Replace("'", "''") + "'", Motor.Certificado.Usuario).ToString();
            tr.Cells.Add(tc);
            tr.Cells.Add(tc1);
            htbEstado.Rows.Add(tr);

            // The Entidad, Cliente and Servidor rows appear only when this security setting
            // returns "S". The Entidad row is also skipped when the certificate's Entidad is
            // empty.
            if (Motor.Seguridad.LeerConfiguracionSeguridad(9, "N") == "S")
            {
                if (Motor.Certificado.Entidad != "")
                {
                    tr = new TableRow();
                    tc = new TableCell();
                    tc1 = new TableCell();

                    tc.Text = "Entidad";
                    tc1.Text = Motor.Certificado.Entidad;
                    tr.Cells.Add(tc);
                    tr.Cells.Add(tc1);
                    htbEstado.Rows.Add(tr);
                }
                tr = new TableRow();
                tc = new TableCell();
                tc1 = new TableCell();
                tc.Text = "Cliente";
                tc1.Text = Motor.Certificado.Maquina;
                tr.Cells.Add(tc);
                tr.Cells.Add(tc1);
                htbEstado.Rows.Add(tr);

                tr = new TableRow();
                tc = new TableCell();
                tc1 = new TableCell();
                tc.Text = "Servidor";
                tc1.Text = System.Web.HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"].ToString();
                tr.Cells.Add(tc);
                tr.Cells.Add(tc1);
                htbEstado.Rows.Add(tr);

            }

            tr = new TableRow();
            tc = new TableCell();
            tc1 = new TableCell();
            // The last row puts the current time in the label cell and the current date in the
            // value cell, both in the current culture's short formats.
            tc.Text = DateTime.Now.ToShortTimeString();
            tc1.Text = DateTime.Now.ToShortDateString();
            tr.Cells.Add(tc);
            tr.Cells.Add(tc1);
            htbEstado.Rows.Add(tr);

        }

        protected override void OnInit(EventArgs e)
        {
            // Wires Page_Load and the PreRender handler before the base Init runs, so both are
            // attached before the Load and PreRender stages.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new System.EventHandler(this.PanelIzquierdoUC_PreRender);
        }

        /// <summary>
        /// Appends to MenuPadre one li per row whose CodMenuWebPadre equals CodMenuWeb, ignoring
        /// case. It then recurses with that row's own code to build its submenu. Each call scans
        /// every row of MenuOpciones, so a row lands in the list of its parent.
        /// </summary>
        public void MostrarMenuWeb(string CodMenuWeb, HtmlGenericControl MenuPadre, EVROLIN.HG.BD.MenuWebDs.MenuWeb_THDataTable MenuOpciones, bool esPrimerNivel)
        {
            foreach (EVROLIN.HG.BD.MenuWebDs.MenuWeb_THRow Fila in MenuOpciones.Rows)
            {
                if (Fila.CodMenuWeb == "TL")
                    Console.WriteLine("Aquí");

                if (string.Compare(CodMenuWeb, Fila.CodMenuWebPadre, true) == 0)
                {
                    HtmlGenericControl GenMenu = new HtmlGenericControl("li");

                    HtmlGenericControl linkDos = new HtmlGenericControl("a");
                    HtmlGenericControl i = new HtmlGenericControl("i");
                    linkDos.ID = Fila["CodMenuWeb"].ToString();
                    // The application path prefix is dropped when the site runs at the root,
                    // avoiding a double slash, and the query separator depends on whether Url
                    // already has a "?". Example: ApplicationPath "/app", Url "Ped.aspx?x=1" and
                    // code "VT05" give "/app/Ped.aspx?x=1&IDMM=VT05&Modo=I".
                    linkDos.Attributes.Add("href", (Request.ApplicationPath.Equals("/") ? string.Empty : Request.ApplicationPath) + "/" + Fila["Url"].ToString() + (Fila["Url"].ToString().Contains("?") ? "&" : "?") + "IDMM=" + Fila.CodMenuWeb + "&Modo=I");

                    linkDos.Attributes.Add("title", Fila["Tip"].ToString());
                    // Setting InnerText replaces the anchor's children with HTML-encoded text, so
                    // the icon added below is appended after the text.
                    linkDos.InnerText = Fila["MenuWeb"].ToString();
                    // Removes each ">" pair, with any whitespace between them, from the caption:
                    // "Ventas >> Informe" becomes "Ventas  Informe".
                    linkDos.InnerText = Regex.Replace(linkDos.InnerText, @">\s*>", string.Empty);
                    linkDos.Attributes.Add("data-id", Fila.CodMenuWeb);

                    if (!Fila.IsICONONull() && !string.IsNullOrWhiteSpace(Fila.ICONO))
                    {
                        i.Attributes.Add("class", "hg-menu-icono " + Fila.ICONO);
                        linkDos.Controls.Add(i);
                    }
                    
                    // IDMM takes precedence over IdMenu when marking the active item, and this
                    // match is case-sensitive, unlike the lookup in Page_Load.
                    if (Request.Params["IDMM"] != null)
                    {
                        if (Fila.CodMenuWeb.Equals(Request.Params["IDMM"].ToString() )) GenMenu.Attributes.Add("class", "activo");
                    }
                    else
                        if (Request.Params["IdMenu"] != null)
                    {
                        if (Fila.CodMenuWeb.Equals(Request.Params["IdMenu"].ToString())) GenMenu.Attributes.Add("class", "activo");
                    }

                    GenMenu.Controls.Add(linkDos);

                    HtmlGenericControl GenMenuDos = new HtmlGenericControl("ul");

                    GenMenuDos.Attributes.Add("class", "nav");

                    // The child list is filled before the arrow icons are added. The icons depend
                    // only on EsPadre being "S", not on whether any children were found.
                    MostrarMenuWeb(Fila.CodMenuWeb, GenMenuDos, MenuOpciones, false);
                    if (Fila.EsPadre != null && Fila.EsPadre.Equals("S"))
                    {
                        HtmlGenericControl clsAbrir = new HtmlGenericControl("i");
                        HtmlGenericControl clsCerrar = new HtmlGenericControl("i");

                        clsAbrir.Attributes.Add("class", "fa fa-angle-right");
                        clsCerrar.Attributes.Add("class", "fa fa-angle-down");

                        linkDos.Controls.Add(clsAbrir);
                        linkDos.Controls.Add(clsCerrar);

                    }
                    // An empty child ul is not attached, so leaf items render without a nested
                    // list.
                    if (GenMenuDos.Controls.Count > 0) GenMenu.Controls.Add(GenMenuDos);
                    MenuPadre.Controls.Add(GenMenu);


                }


            }

        }
        /// <summary>
        /// Builds a flat list from a fresh database load on every call, with no session cache.
        /// Links use the raw Url without the application path or the Modo parameter. Rows are cast
        /// to MenuWeb_THRow, so DataSource must hold that typed table.
        /// </summary>
        public void MostrarMenu(string CodMenuWeb, HtmlGenericControl MenuPadre)
        {
            MenuWebBD obj;
            obj = new MenuWebBD(Motor);
            obj.CargarDatos2(CodMenuWeb, false);
            DataTable Dt = obj.DataSource;

            foreach (EVROLIN.HG.BD.MenuWebDs.MenuWeb_THRow Fila in Dt.Rows)
            {
                HtmlGenericControl GenMenu = new HtmlGenericControl("li");

                HtmlGenericControl link = new HtmlGenericControl("a");
                link.ID = Fila["CodMenuWeb"].ToString();
                link.Attributes.Add("href", Fila["Url"].ToString() + (Fila["Url"].ToString().Contains("?") ? "&" : "?") + "IDMM=" + Fila.CodMenuWeb);
                link.Attributes.Add("title", Fila["Tip"].ToString());
                link.InnerText = Fila["MenuWeb"].ToString();
                link.InnerText = Regex.Replace(link.InnerText, @">\s*>", string.Empty);

                // Same active-item rule as MostrarMenuWeb: IDMM first, then IdMenu, compared
                // case-sensitively.
                if (Request.Params["IDMM"] != null)
                {
                    if ((string)Fila.CodMenuWeb == Request.Params["IDMM"].ToString()) GenMenu.Attributes.Add("class", "activo");
                }
                else
                    if (Request.Params["IdMenu"] != null)
                {
                    if ((string)Fila.CodMenuWeb == Request.Params["IdMenu"].ToString()) GenMenu.Attributes.Add("class", "activo");
                }

                GenMenu.Controls.Add(link);

                HtmlGenericControl GenMenuDos = new HtmlGenericControl("ul");

                GenMenuDos.Attributes.Add("class", "nav");


                if (GenMenuDos.Controls.Count > 0)
                {
                    HtmlGenericControl contIcon = new HtmlGenericControl("i");
                    HtmlGenericControl contIconDos = new HtmlGenericControl("i");

                    contIcon.Attributes.Add("class", "fa fa-angle-right");
                    contIconDos.Attributes.Add("class", "fa fa-angle-down");
                    link.Controls.Add(contIcon);
                    link.Controls.Add(contIconDos);
                    GenMenu.Controls.Add(GenMenuDos);
                }
                MenuPadre.Controls.Add(GenMenu);


            }

        }



        /// <summary>
        /// Shows the message object stored in Session["Mensaje"] at most once. The key is cleared
        /// after the attempt, whether the display succeeded or failed.
        /// </summary>
        private void PanelIzquierdoUC_PreRender(object sender, EventArgs e)
        {
            try
            {
                if (Page.Session["Mensaje"] != null)
                {
                    lblMensaje.Text = ((EVROLIN.HG.Web.Mensaje)Page.Session["Mensaje"]).InfoMensaje;
                }

            }
            catch (ApplicationException ex)
            {
                // Both handlers report the failure through UtilHGPrc.EventoCatch with Motor and
                // put its result after a fixed prefix in the label.
                lblMensaje.Text = "Mensaje no mostrado. " + UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }
            catch (Exception ex)
            {
                lblMensaje.Text = "Mensaje no mostrado. " + UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }
            Page.Session["Mensaje"] = null;

        }

    }


}
