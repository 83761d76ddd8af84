/*
 * Shows an organisational structure and edits it. The structure is a menu of dependencies, drawn
 * as indented links in a table, plus the list of positions (cargos) of the selected dependency.
 * Every request reads its state from the query string (CodCarga, NomCarga, ConConsulta, Nivel,
 * EsTotal) into fields during Load. Each menu link points back to this same control, so moving
 * through the tree is a chain of new requests. Init builds the Motor from the session certificate
 * before Load, and every database and process object is created from that Motor. Insert and modify
 * actions redirect to DependenciaUC or CargoDependenciaUC; some first store a return URL in
 * Session["Navegar"]. When a handler does not redirect, it rebuilds the view through
 * CargarEstructura.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EOProceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.EO.BD;

namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Overrides the Configuracion and Eliminar hooks of IUserControl. Page, Session, Response,
    /// IsPostBack and RedireccionDesdeCRUD are used unqualified here, so they come from that base.
    /// </summary>
    public class EstructurasUC : IUserControl
    {
        #region Variables

        /// <summary>
        /// Created in EstructurasUC_Init from Session["Certificado"]. Page_Load and every handler
        /// need it, so it must exist before Load runs.
        /// </summary>
        private Motor Motor;
        protected LinkButton lnkInsertarCargo;
        protected LinkButton lnkInsertarDependencia;
        protected Label lblMensajes;
        protected LinkButton lnkEliminar;
        protected TreeView TreeView1;
        protected Table htbCategorias;
        protected LinkButton lnkModificarCargo;
        protected LinkButton lnkEliminarCargo;
        protected ListBox lstCargos;
        protected LinkButton lnkModificar;
        /// <summary>
        /// Set to "S" while the menu is drawn if a row's name equals sNomEstructura.
        /// lnkModificar_Click refuses to act while it is empty, so a dependency must have been
        /// highlighted on an earlier render.
        /// </summary>
        protected HiddenField hdMarcado;
        private TreeNode TreeNode = new TreeNode();
        /// <summary>
        /// These fields are refilled from the query string on every Load. None of them survives a
        /// postback on its own.
        /// </summary>
        private string sCodEstructura;
        private string sNomEstructura;
        private string sCodConsulta;
        /// <summary>
        /// Set only when the requested level is 0. It then holds the code of the last row read,
        /// because every row overwrites it.
        /// </summary>
        private string sPadre;
        /// <summary>
        /// Convert.ToDecimal returns 0 for a null string, so a request without Nivel is treated as
        /// level 0.
        /// </summary>
        private decimal dNivel;
        private string sEstructuraTotal;
        /// <summary>
        /// True only when configuration 1232 reads "S"; when the setting is absent the default "N"
        /// makes it false.
        /// </summary>
        private bool bActivarArbol;
        #endregion Variables

        #region Eventos

        /// <summary>
        /// Validation runs first, so a postback with a bad or expired anti-forgery token stops
        /// before any parameter is read or any handler runs.
        /// </summary>
        private void Page_Load(Object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The exception is rethrown after the message is set, so the request still fails
                // rather than carrying on.
                throw;
            }

            // Registers the confirmation script and hooks it to both delete links, so each delete
            // asks for confirmation in the browser before posting back.
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            lnkEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            lnkEliminarCargo.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());

            //Carga de parámetros
            sCodEstructura = Page.Request.Params["CodCarga"];
            sNomEstructura = Page.Request.Params["NomCarga"];
            sCodConsulta = Page.Request.Params["ConConsulta"];
            dNivel = Convert.ToDecimal(Page.Request.Params["Nivel"]);
            sEstructuraTotal = Page.Request.Params["EsTotal"];
            // Read on every request because several handlers choose their redirect or message path
            // by this flag.
            bActivarArbol = (Motor.LeerConfiguracion(1232, "N") == "S");

            // The menu is built only on the first GET. Handlers that stay on the page call
            // CargarEstructura themselves, because the dynamically added table rows are not
            // recreated on postback.
            if (!IsPostBack)
            {
                CargarEstructura();
            }
        }

        /// <summary>
        /// Handlers are attached before base.OnInit raises Init. That way EstructurasUC_Init,
        /// subscribed in InitializeComponent, runs and creates the Motor before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            lnkInsertarDependencia.Click += new EventHandler(this.lnkInsertarDependencia_Click);
            lnkInsertarCargo.Click += new EventHandler(this.lnkInsertarCargo_Click);
            lnkModificar.Click += new EventHandler(this.lnkModificar_Click);
            lnkModificarCargo.Click += new EventHandler(this.lnkModificarCargo_Click);
            lnkEliminar.Click += new EventHandler(this.lnkEliminar_Click);
            lnkEliminarCargo.Click += new EventHandler(this.lnkEliminarCargo_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(EstructurasUC_Init);
        }

        #endregion Eventos

        /// <summary>
        /// Nothing is drawn when CodCarga is missing, which leaves both the menu table and the
        /// position list empty.
        /// </summary>
        private void CargarEstructura()
        {
            if (sCodEstructura != null)
            {
                Cargar_Dependencias(sCodEstructura, dNivel);
                Cargar_Cargos(sCodEstructura);
            }
        }

        /// <summary>
        /// Loads rows for the given code and level through EstructuraBD.CargarDatos. It adds one
        /// table row with a link for each dependency that lies on the path of the current code and
        /// is at most one level deeper.
        /// </summary>
        public void Cargar_Dependencias(string CodigoDependencia, decimal Nivel)
        {
            string sRayas;
            int iPuntos;
            int nivelUN;

            using (var calendarioBD = new EstructuraBD(Motor))
            {
                calendarioBD.CargarDatos(CodigoDependencia, Nivel);

                foreach (DataRow Fila in calendarioBD.Menu.Rows)
                {
                    HyperLink linkMenu = new HyperLink();

                    if (Nivel == 0) sPadre = Fila["CodDependencia"].ToString();
                    linkMenu.ID = Fila["CodDependencia"].ToString();

                    // Redirects after a delete send an empty NomCarga, so the name is recovered
                    // from the row whose code equals CodCarga. That name is later used for
                    // highlighting.
                    if (sNomEstructura == "" && sCodEstructura == linkMenu.ID)
                        sNomEstructura = Fila["Dependencia"].ToString();

                    nivelUN = int.Parse(Fila["Nivel"].ToString());

                    // Rows more than one level below the requested level are skipped. For example,
                    // at Nivel 2 only rows of level 3 or less pass.
                    if (nivelUN <= Nivel + 1)
                    {
                        int lIndice = 0;
                        // Ancestor rows are kept when their code is a prefix of the current code,
                        // and same-level or child rows when the current code is a prefix of
                        // theirs. With current "0102" at level 2: "01" (level 1) passes, "02" does
                        // not, and "010203" (level 3) passes.
                        if (nivelUN < Nivel)
                        {
                            lIndice = CodigoDependencia.IndexOf(Fila["CodDependencia"].ToString());
                        }
                        else
                        {
                            lIndice = Fila["CodDependencia"].ToString().IndexOf(CodigoDependencia);
                        }

                        if (lIndice == 0)
                        {
                            // Indentation is one underscore per level below 1. Level 1 gets none,
                            // and level 3 gets "__" before the name.
                            sRayas = "";
                            if (nivelUN > 1)
                            {
                                for (iPuntos = 1; iPuntos <= nivelUN - 1; iPuntos++)
                                    sRayas += "_";
                            }

                            linkMenu.Text = sRayas + Fila["Dependencia"].ToString();

                            // The row whose name matches the current dependency is coloured Coral,
                            // and hdMarcado is set so that modification becomes possible.
                            if (sNomEstructura == Fila["Dependencia"].ToString())
                            {
                                linkMenu.ForeColor = Color.Coral;
                                hdMarcado.Value = "S";
                            }
                            else
                                linkMenu.ForeColor = Color.Black;

                            // The link reloads this control with the row's own code, name and
                            // level. EsTotal is carried along unchanged so the structure root is
                            // kept across navigation.
                            linkMenu.NavigateUrl = EVROLIN.HG.Web.UtilHGWeb.GetApplicationPath() +
                                "Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                                "&CodCarga=" + Fila["CodDependencia"].ToString() + "" +
                                "&NomCarga=" + Fila["Dependencia"].ToString() + "" +
                                "&Nivel=" + Fila["Nivel"].ToString() + "" +
                                "&EsTotal=" + sEstructuraTotal + "";

                            TableRow lRowMenu = new TableRow();
                            TableCell lCellMenu = new TableCell();

                            lCellMenu.Controls.Add(linkMenu);
                            lRowMenu.Cells.Add(lCellMenu);

                            htbCategorias.Rows.Add(lRowMenu);
                        }
                    }
                }
            }
        }

        private void CrearNodosDelPadre(decimal Nivel, TreeNode nodePadre)
        {
            using (var dependenciaBD = new EstructuraBD(Motor))
            {

                DataView filtros = new DataView(dependenciaBD.Menu);
                // Builds a filter such as "Nivel = 2" on the Nivel column, so the view holds only
                // the rows of that level.
                filtros.RowFilter = dependenciaBD.Menu.Columns["Nivel"].ColumnName + " = " + Nivel.ToString();

                foreach (DataRowView drv in filtros)
                {
                    TreeNode newItem = new TreeNode();
                    newItem.Text = drv["NombreNodo"].ToString().Trim();

                    if (nodePadre == null)
                    {
                        TreeView1.Nodes.Add(newItem);
                    }

                    CrearNodosDelPadre(int.Parse(drv["Nivel"].ToString()), newItem);
                }
            }
        }

        public void Cargar_Cargos(string CodigoDependencia)
        {
            // The list is cleared first so that repeated calls on postbacks do not append
            // duplicate positions.
            lstCargos.Items.Clear();

            using (var cargoDependenciaBD = new EstructuraBD(Motor))
            {
                cargoDependenciaBD.Cosultar_Cargo(CodigoDependencia);

                foreach (DataRow drownew in cargoDependenciaBD.DataSourceCargos.Rows)
                {
                    ListItem item = new ListItem();

                    // The value is code and consecutive joined by '-'; the delete and modify
                    // handlers split it back. For example, code "C10" with consecutive 2 gives
                    // value "C10-2" and text "C10 " plus the position name.
                    item.Value = drownew["CodCargoEmpresa"].ToString() + "-" +
                        drownew["Consecutivo"].ToString();
                    item.Text = drownew["CodCargoEmpresa"].ToString() + " " +
                        drownew["CargoEmpresa"].ToString();
                    lstCargos.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// A dependency can be inserted only under one that VerificaEsGrupo accepts as a group;
        /// otherwise a message is shown and the menu is rebuilt.
        /// </summary>
        private void lnkInsertarDependencia_Click(object sender, EventArgs e)
        {
            using (DependenciaBD myDependencia = new DependenciaBD(Motor))
            {
                if (myDependencia.VerificaEsGrupo(sCodEstructura))
                {
                    // The level is raised by one, so the new dependency is created one level below
                    // the current one. The stored return URL then reopens the structure at that
                    // deeper level.
                    dNivel = dNivel + 1;
                    if (bActivarArbol)
                    {
                        // Session["Navegar"] keeps the URL to come back to after DependenciaUC
                        // finishes. The redirect opens DependenciaUC in insert mode (Modo=I) with
                        // the current code as Codigo.
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U" +
                        "&CodCarga=" + sCodEstructura + "" +
                        "&NomCarga=" + sNomEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");

                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=I" +
                            "&Codigo=" + sCodEstructura + "" +
                            "&Nivel=" + dNivel.ToString() + "" +
                            "&EsTotal=" + sEstructuraTotal + "");
                    }
                    else
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U" +
                        "&CodCarga=" + sCodEstructura + "" +
                        "&NomCarga=" + sNomEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");

                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=I" +
                            "&Codigo=" + sCodEstructura + "" +
                            "&Nivel=" + dNivel.ToString() + "" +
                            "&EsTotal=" + sEstructuraTotal + "");
                    }
                }
                else
                {
                    lblMensajes.Text = "La Dependencia Padre no EsGrupo";
                    CargarEstructura();
                }

            }
        }

        /// <summary>
        /// Requires a highlighted dependency (hdMarcado not empty). Without one, the user is sent
        /// back to level 1 of the same dependency with the warning "W".
        /// </summary>
        private void lnkModificar_Click(object sender, EventArgs e)
        {
            if (hdMarcado.Value != null && !hdMarcado.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
            {
                // The redirect to DependenciaUC in update mode only happens above level 0. At
                // level 0, including a request with no Nivel, neither branch runs.
                if (dNivel > 0)
                {
                    if (bActivarArbol)
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U&HGA=E" +
                        "&CodCarga=" + sCodEstructura + "" +
                        "&NomCarga=" + sNomEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");

                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=U&HGA=E" +
                            "&Codigo=" + sCodEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");
                    }
                    else
                    {
                        Session["Navegar"] = new Navegar(enumModoNavegar.Especifico, "Default.aspx?IdMenu=EOESFE&IdControl=EO/EstructurasUC&Modo=U&HGA=E" +
                        "&CodCarga=" + sCodEstructura + "" +
                        "&NomCarga=" + sNomEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");

                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/DependenciaUC&Modo=U&HGA=E" +
                            "&Codigo=" + sCodEstructura + "" +
                        "&Nivel=" + dNivel.ToString() + "" +
                        "&EsTotal=" + sEstructuraTotal + "");
                    }
                }
            }
            else
            {
                RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                            "&CodCarga=" + sCodEstructura + "" +
                        "&NomCarga=" + sNomEstructura + "" +
                        "&Nivel=1" + "" +
                        "&EsTotal=" + sEstructuraTotal + "", "No se ha seleccionado una dependencia", "W");
            }
        }

        /// <summary>
        /// Deletes the current dependency. At level 1 the structure record with the same code is
        /// deleted too. Afterwards the user is sent to level 1 of the structure root, using EsTotal
        /// as CodCarga with an empty name.
        /// </summary>
        private void lnkEliminar_Click(object sender, EventArgs e)
        {
            try
            {
                using (DependenciaBD myDependencia = new DependenciaBD(Motor))
                {
                    myDependencia.Borrar(sCodEstructura);

                    if (dNivel == 1)
                    {
                        var estructBD = new EstructuraBD(Motor);
                        estructBD.Borrar(sCodEstructura);
                    }

                    if (bActivarArbol)
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                            "&CodCarga=" + sEstructuraTotal + "" +
                            "&NomCarga=" + "" + "" +
                            "&Nivel=1" + "" +
                            "&EsTotal=" + sEstructuraTotal + "", null, "S", "D");

                    else
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                            "&CodCarga=" + sEstructuraTotal + "" +
                            "&NomCarga=" + "" + "" +
                            "&Nivel=1" + "" +
                            "&EsTotal=" + sEstructuraTotal + "", null, "S", "D");
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches log the error through UtilHGPrc.EventoCatch and show the
                // returned text, so a failed delete keeps the user on this page.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructurasUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructurasUC");
            }
            // Rebuilds the menu and list for the case where no redirect took place, such as after
            // an error.
            CargarEstructura();
        }

        /// <summary>
        /// Runs from the Init event raised in OnInit, so the Motor is ready before Page_Load reads
        /// configuration through it.
        /// </summary>
        private void EstructurasUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor(((Certificado)(Page.Session["Certificado"])));
        }

        /// <summary>
        /// Positions can be added only to an active dependency. The redirect opens
        /// CargoDependenciaUC in insert mode with Consecutivo 0 and EsTotal as Empresa.
        /// </summary>
        private void lnkInsertarCargo_Click(object sender, EventArgs e)
        {
            using (var estructuraPrc = new EstructuraPrc(Motor))
            {
                if (estructuraPrc.EstaActivo(sCodEstructura))
                {
                    if (bActivarArbol)
                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=I" +
                            "&Codigo=" + sCodEstructura + "" +
                            "&Empresa=" + sEstructuraTotal + "" +
                            "&Consecutivo=" + "0" + "" +
                            "&Dependencia=" + sNomEstructura + "" +
                            "&Nivel=" + dNivel.ToString() + "" +
                            "&EsTotal=" + sEstructuraTotal + "" +
                            "&HGA=C");
                    else
                        Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=I" +
                           "&Codigo=" + sCodEstructura + "" +
                           "&Empresa=" + sEstructuraTotal + "" +
                           "&Consecutivo=" + "0" + "" +
                           "&Dependencia=" + sNomEstructura + "" +
                           "&Nivel=" + dNivel.ToString() + "" +
                           "&EsTotal=" + sEstructuraTotal + "" +
                           "&HGA=C");
                }
                else
                {
                    // For an inactive dependency, tree mode redirects to the structure root with a
                    // warning. Otherwise the message is shown in place and the view is rebuilt.
                    if (bActivarArbol)
                        RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                            "&CodCarga=" + sEstructuraTotal + "" +
                            "&NomCarga=" + "" + "" +
                            "&Nivel=1" + "" +
                            "&EsTotal=" + sEstructuraTotal + "", "La dependencia seleccionada se encuentra inactiva", "W");
                    else
                    {
                        lblMensajes.Text = "La dependencia seleccionada se encuentra inactiva";
                        lblMensajes.Visible = true;
                        CargarEstructura();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected position from the current dependency, but only while that
        /// dependency is active. Without a selection it only shows a message.
        /// </summary>
        private void lnkEliminarCargo_Click(object sender, EventArgs e)
        {
            string Cargo;
            char[] delimiter = new char[] { Convert.ToChar("-") };
            string[] split = new string[1];

            if (lstCargos.SelectedItem != null)
            {
                Cargo = lstCargos.SelectedItem.Value.ToString();
                // Splits the list value back into its parts: "C10-2" gives Cargo "C10" and
                // consecutive 2, which is parsed as a decimal for the delete.
                split = Cargo.Split(delimiter);
                Cargo = split[0];

                try
                {
                    using (var estructuraPrc = new EstructuraPrc(Motor))
                    {
                        if (estructuraPrc.EstaActivo(sCodEstructura))
                        {
                            using (var cargoDenBD = new CargoDependenciaBD(Motor))
                            {
                                cargoDenBD.Borrar(sCodEstructura, Cargo, Decimal.Parse(split[1]));
                                // Returns to the same dependency and level after the delete. When
                                // CodCarga is blank, EsTotal is used as the code instead.
                                if (bActivarArbol)
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                                        "&CodCarga=" + (!string.IsNullOrWhiteSpace(sCodEstructura) ? sCodEstructura : sEstructuraTotal) + "" +
                                        "&NomCarga=" + "" + "" +
                                        "&Nivel=" + dNivel.ToString() + "" +
                                        "&EsTotal=" + sEstructuraTotal + "", null, "S", "D");
                                else
                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                            "&CodCarga=" + (!string.IsNullOrWhiteSpace(sCodEstructura) ? sCodEstructura : sEstructuraTotal) + "" +
                            "&NomCarga=" + "" + "" +
                            "&Nivel=" + dNivel.ToString() + "" +
                            "&EsTotal=" + sEstructuraTotal + "", null, "S", "D");
                            }
                        }
                        else
                        {
                            // An inactive dependency keeps its positions. Tree mode redirects to
                            // the root with a warning; otherwise only the message is set.
                            if (bActivarArbol)
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EOES&IdControl=EO/EstructurasUC&Modo=U" +
                                    "&CodCarga=" + sEstructuraTotal + "" +
                                    "&NomCarga=" + "" + "" +
                                    "&Nivel=1" + "" +
                                    "&EsTotal=" + sEstructuraTotal + "", "La dependencia seleccionada se encuentra inactiva", "W");
                            else
                            {
                                lblMensajes.Text = "La dependencia seleccionada se encuentra inactiva";
                                lblMensajes.Visible = true;
                            }
                        }
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructurasUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "EstructurasUC");
                }
            }
            else
            {
                lblMensajes.Text = " Debe seleccionar un cargo ";
                lblMensajes.Visible = true;
            }
            // Rebuilds the view whenever no redirect happened, covering the missing-selection,
            // inactive and error paths.
            CargarEstructura();
        }

        /// <summary>
        /// Opens CargoDependenciaUC in update mode for the selected position. The position code
        /// goes in Empresa and the consecutive in Consecutivo, both taken from the
        /// "code-consecutive" list value.
        /// </summary>
        protected void lnkModificarCargo_Click(object sender, EventArgs e)
        {
            string Cargo;
            char[] delimiter = new char[] { Convert.ToChar("-") };
            string[] split = new string[1];

            using (var estructuraPrc = new EstructuraPrc(Motor))
            {
                if (lstCargos.SelectedItem != null)
                {
                    Cargo = lstCargos.SelectedItem.Value.ToString();
                    split = Cargo.Split(delimiter);
                    Cargo = split[0];

                    // Editing follows the same rule as inserting: the dependency must be active,
                    // or only a message is shown.
                    if (estructuraPrc.EstaActivo(sCodEstructura))
                    {
                        if (bActivarArbol)
                            Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=U&HGA=E" +
                                "&Codigo=" + sCodEstructura + "" +
                                "&Empresa=" + Cargo + "" +
                                "&Consecutivo=" + split[1] + "" +
                                "&Dependencia=" + sNomEstructura + "" +
                                "&Nivel=" + dNivel.ToString() + "" +
                                "&EsTotal=" + sEstructuraTotal + "");
                        else
                            Response.Redirect("Default.aspx?IdMenu=EOES&IdControl=EO/CargoDependenciaUC&Modo=U&HGA=E" +
                                "&Codigo=" + sCodEstructura + "" +
                                "&Empresa=" + Cargo + "" +
                                "&Consecutivo=" + split[1] + "" +
                                "&Dependencia=" + sNomEstructura + "" +
                                "&Nivel=" + dNivel.ToString() + "" +
                                "&EsTotal=" + sEstructuraTotal + "");
                    }
                    else
                    {
                        lblMensajes.Text = "La dependencia seleccionada se encuentra inactiva";
                        lblMensajes.Visible = true;
                    }
                }
                else
                {
                    lblMensajes.Text = " Debe seleccionar un cargo ";
                    lblMensajes.Visible = true;
                }
            }
            // Rebuilds the view for the paths that set a message instead of redirecting.
            CargarEstructura();
        }

        /// <summary>
        /// Base-class setup hook. It calls NoImplementaNavegacion first, then ConfigurarNavegacion
        /// with the flags shown.
        /// </summary>
        public override void Configuracion()
        {
            NoImplementaNavegacion();
            ConfigurarNavegacion(true, true, null, true, null);
        }

        /// <summary>
        /// Has no body; deletes in this control run from lnkEliminar_Click and
        /// lnkEliminarCargo_Click.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
