/*
 * Builds a search form over occurrence history and shows the matching rows in a paged grid. On the
 * first request it fills the drop-downs and list boxes from catalog lists, labels the four
 * dependency levels from alias configuration and shows or hides panels by configuration keys.
 * Text-changed handlers check each typed code and fill in its description. Search checks the form,
 * joins multi-selections into comma-separated strings and asks OcurrenciaHistoriaPrc for a
 * command, which the options filter control runs into the grid. OnInit must run before Page_Load,
 * because it creates the Motor and finds the options control that every later step uses.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EVROLIN.HG.Web;
using EvbeLio.EO.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Filter user control that plugs into the IUserControlFiltro base: the base's Configuracion
    /// hook is overridden at the end, and inherited members such as Page, Session and Response are
    /// used throughout.
    /// </summary>
    public class OcurrenciaHistoriaFltUC : IUserControlFiltro
    {
        #region Variables

        /// <summary>
        /// Shared by every handler: built once per request in OnInit from the session certificate
        /// and passed to each process, list and validation call.
        /// </summary>
        Motor Motor;
        String idMenu;
        /// <summary>
        /// Typed view of the opcionesFiltroUC control, found in OnInit; it supplies the chosen
        /// columns and order and runs the final query into the grid.
        /// </summary>
        private OpcionesFiltroUC ucOpcionesFiltro;

        #endregion

        #region Controles

        protected DropDownList ddlCargoTipo;
        protected TextBox txtFechaCorte;
        protected DropDownList ddlEstadoOcurrencia;
        protected TextBox txtCodOcurrencia;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected TextBox txtCodDependencia;
        protected Button btnDependencia;
        protected TextBox txtDependencia;
        protected Panel pnlNivelDependencias;
        protected Label lblDependenciaNivel1;
        protected ListBox lstDependenciaTipoNivel1;
        protected Label lblDependenciaNivel2;
        protected TextBox txtCodDependenciaNivel2;
        protected Button btnDependenciaNivel2;
        protected TextBox txtDependenciaNivel2;
        protected Panel pnlSede;
        protected Label lblDependenciaNivel3;
        protected TextBox txtCodDependenciaNivel3;
        protected Button btnDependenciaNivel3;
        protected TextBox txtDependenciaNivel3;
        protected Panel pnlInfoDocentes;
        protected Label lblDependenciaNivel4;
        protected ListBox lstDependenciaTipoNivel4;
        protected ListBox lstProyecto;
        protected ListBox lstTurno;
        protected ListBox lstNivelDicta;
        protected Panel pnlInfoAdministrativos;
        protected DropDownList ddlGrado;
        protected ListBox lstCargoNivel;
        protected ListBox lstFuncion;
        protected DropDownList ddlReservada;
        protected DropDownList ddlOcupacionFutura;
        protected Panel pnlEstadoVaciones;
        protected DropDownList ddlVacTempProrroga;
        protected DropDownList ddlVacDefContinuidad;
        protected Panel pnlCamposOcultos;
        /// <summary>
        /// The four hidden option text boxes keep each level's numeric option value across
        /// postbacks, because they are filled only on the first request but are read again later by
        /// the level 2 and 3 checks.
        /// </summary>
        protected TextBox txtOpcionesDependenciaNivel1;
        protected TextBox txtOpcionesDependenciaNivel2;
        protected TextBox txtOpcionesDependenciaNivel3;
        protected TextBox txtOpcionesDependenciaNivel4;
        /// <summary>
        /// Declared as a plain UserControl; OnInit looks it up by ID and casts it to
        /// OpcionesFiltroUC to reach its filter members.
        /// </summary>
        protected UserControl opcionesFiltroUC;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DataGrid dgOcurrenciaHistoria;

        #endregion

        #region Page_Load

        /// <summary>
        /// Runs on every request, after OnInit has set up Motor and ucOpcionesFiltro.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears the message on every request so an earlier error does not stay visible after
            // the next postback.
            lblMensajes.Text = string.Empty;

            // The script and the filter code are set on each request, not only the first, so both
            // are still in place after a postback.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            ucOpcionesFiltro.CodFiltro = "OCURRENCIAHISTORIAFLTUC";

            // Button wiring and list loading happen only on the first request; later requests
            // depend on the controls keeping their items and attributes between postbacks.
            if (!Page.IsPostBack)
            {
                // BOTONES DE BUSQUEDA
                btnCargoEmpresa.Attributes.Add("onclick", BuscarEOJs.BuscarCodigoCargoEmpresaIl(
                    string.Empty, txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));

                // The general dependency lookup gets empty strings as its filter arguments, unlike
                // the level 2 and 3 buttons, which get an option filter in
                // ConfigurarBotonDependencia.
                btnDependencia.Attributes.Add("onclick", BuscarEOJs.BuscarDependencia_TEOIl(
                    string.Empty, txtCodDependencia.ClientID, txtDependencia.ClientID, string.Empty));

                CargueInicial();
            }
        }

        #endregion

        #region OnInit

        /// <summary>
        /// Creates the shared Motor and looks up the options control before base initialization and
        /// before Page_Load, which uses both.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // The Motor is built from the certificate kept in session under "Certificado"; every
            // process and list call in this control goes through it.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            ucOpcionesFiltro = (OpcionesFiltroUC)FindControl("opcionesFiltroUC");

            idMenu = Page.Request.Params["IdMenu"];

            base.OnInit(e);
        }

        #endregion

        #region Funciones

        /// <summary>
        /// Fills every list, sets the default cut-off date and chooses which panels are visible.
        /// Any exception, including one from ConfigurarCamposDependencia, is shown in lblMensajes
        /// and not thrown again.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                // Defaults the cut-off date to today in the server's short date format;
                // ValidarFormulario later requires this text to parse as a date.
                txtFechaCorte.Text = DateTime.Now.ToShortDateString();

                using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                {
                    // TIPO DE CARGO
                    LsSel lsSel = prcClasesGenerales.CargarListaCargoTipo(false, false, false);
                    UtilUC.CargarLista(ddlCargoTipo, lsSel);

                    // ESTADO DE LA OCURRENCIA
                    lsSel = prcClasesGenerales.CargarListaEstadoVacantes(true, false, false);
                    UtilUC.CargarLista(ddlEstadoOcurrencia, lsSel);

                    // PROYECTO
                    lsSel = new ProyectoLsSel(Motor, false, false);
                    UtilUC.CargarLista(lstProyecto, lsSel);

                    // TURNO
                    lsSel = new TurnoLsSel(Motor, false, false);
                    UtilUC.CargarLista(lstTurno, lsSel);

                    // CARGO NIVEL
                    lsSel = prcClasesGenerales.CargarListaCargoNivel(false, false, false);
                    UtilUC.CargarLista(lstCargoNivel, lsSel);

                    // GRADO
                    lsSel = new GradoLsSel(txtCodCargoEmpresa.Text, DateTime.Now, string.Empty, Motor, true, false);
                    UtilUC.CargarLista(ddlGrado, lsSel);

                    // HORAS NIVEL IMPARTE
                    lsSel = new NivelDictaLsSel(Motor, false, false);
                    UtilUC.CargarLista(lstNivelDicta, lsSel);

                    // FUNCION
                    lsSel = prcClasesGenerales.CargarListaFuncion(false, false, false);
                    UtilUC.CargarLista(lstFuncion, lsSel);

                    // Runs before the panel visibility is set, so if a level's option value is not
                    // numeric the throw skips the panel lines below and the panels keep their
                    // markup visibility.
                    ConfigurarCamposDependencia(prcClasesGenerales);

                    // Configuration key 6224 (default "N") picks the layout: with "S" only the
                    // administrative panel shows; with anything else the dependency levels and the
                    // teaching panel show. The sede panel is hidden in both cases.
                    if (Motor.LeerConfiguracion(6224, "N") == "S")
                    {
                        pnlNivelDependencias.Visible = false;
                        pnlSede.Visible = false;
                        pnlInfoDocentes.Visible = false;
                        pnlInfoAdministrativos.Visible = true;
                    }
                    else
                    {
                        pnlNivelDependencias.Visible = true;
                        pnlSede.Visible = false;
                        pnlInfoDocentes.Visible = true;
                        pnlInfoAdministrativos.Visible = false;
                    }

                    // The vacancy status panel is only ever turned on here, when key 8119 is "S";
                    // otherwise it keeps the visibility set in the markup.
                    if (Motor.LeerConfiguracion(8119, "N") == "S")
                    {
                        pnlEstadoVaciones.Visible = true;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// For each level, reads a label from alias group "OCUHISFILVACETI" and an option number
        /// from "OCUHISFILVACOPC". Levels 1 and 4 become list boxes of dependency types for that
        /// option number. Levels 2 and 3 become lookup buttons filtered by it.
        /// </summary>
        private void ConfigurarCamposDependencia(ClasesGeneralesPrc prcClasesGenerales)
        {
            lblDependenciaNivel1.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "1");
            lblDependenciaNivel2.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "2");
            lblDependenciaNivel3.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "3");
            lblDependenciaNivel4.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACETI", "4");

            txtOpcionesDependenciaNivel1.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "1");
            txtOpcionesDependenciaNivel2.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "2");
            txtOpcionesDependenciaNivel3.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "3");
            txtOpcionesDependenciaNivel4.Text = prcClasesGenerales.ObtenerCodSalidaAliasNumero("OCUHISFILVACOPC", "4");

            // DEPENDENCIA NIVEL 1         
            if (!Validar.EsNumero(txtOpcionesDependenciaNivel1.Text))
                throw new ApplicationException("El valor de opciones no es numerico. Revise la configuración de alias numero");
            // The numeric check just above must pass before Convert.ToInt32 runs. A non-numeric
            // value throws ApplicationException, so level 4 and the level 2 and 3 buttons are left
            // unconfigured.
            LsSel LsSel = prcClasesGenerales.CargarListaDependenciaTipo(Convert.ToInt32(txtOpcionesDependenciaNivel1.Text), false, false, false);
            UtilUC.CargarLista(lstDependenciaTipoNivel1, LsSel);

            // DEPENDENCIA NIVEL 4 
            if (!Validar.EsNumero(txtOpcionesDependenciaNivel4.Text))
                throw new ApplicationException("El valor de opciones no es numerico. Revise la configuración de alias numero");
            LsSel = prcClasesGenerales.CargarListaDependenciaTipo(Convert.ToInt32(txtOpcionesDependenciaNivel4.Text), false, false, false);
            UtilUC.CargarLista(lstDependenciaTipoNivel4, LsSel);

            // The level 2 and 3 option values are checked for being numeric inside
            // ConfigurarBotonDependencia, before the button is wired.
            ConfigurarBotonDependencia(btnDependenciaNivel2, txtCodDependenciaNivel2, txtDependenciaNivel2, txtOpcionesDependenciaNivel2.Text);
            ConfigurarBotonDependencia(btnDependenciaNivel3, txtCodDependenciaNivel3, txtDependenciaNivel3, txtOpcionesDependenciaNivel3.Text);
        }

        /// <summary>
        /// Sets a button's onclick to open a dependency lookup that writes the picked code and
        /// description into the given text boxes, limited to dependencies matching the option bits.
        /// </summary>
        private void ConfigurarBotonDependencia(Button boton, TextBox txtValor, TextBox txtDescripcion, string opciones)
        {
            if (!Validar.EsNumero(opciones))
                throw new ApplicationException("El valor de opciones no es numerico. Revise la configuración de alias numero");

            // Throws ApplicationException before this line if the option text is not numeric, so
            // the conversion only sees numeric text.
            int opcionesNumero = Convert.ToInt32(opciones);
            string filtrosSql = string.Empty;
            // The bit filter is built only for SQL Server. For any other database type filtrosSql
            // stays empty and the lookup gets no option restriction from here.
            if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer))
                filtrosSql += string.Format("{0} = {1}", Motor.Sql.BitAnd("dt.opciones", opcionesNumero), opcionesNumero);

            boton.Attributes.Add("onclick", BuscarEOJs.BuscarDependenciaXOpciones_TEOIl(filtrosSql, txtValor.ClientID, txtDescripcion.ClientID));
        }

        /// <summary>
        /// Swaps between the teaching and administrative panels by cargo type. When key 6224 is "S"
        /// the layout is fixed to the administrative panel and nothing changes.
        /// </summary>
        protected void ddlCargoTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (Motor.LeerConfiguracion(6224, "N") == "S") { }
                else
                {
                    // Cargo type "1" shows the teaching panel; any other value, including an empty
                    // one, shows the administrative panel.
                    if (ddlCargoTipo.SelectedValue.Equals("1"))
                    {
                        pnlInfoDocentes.Visible = true;
                        pnlInfoAdministrativos.Visible = false;

                        // Clears the selections in the panel being hidden, because CargarFiltro
                        // reads every list whether or not it is visible, and a hidden selection
                        // would still filter the search.
                        ddlGrado.SelectedValue = string.Empty;
                        lstCargoNivel.ClearSelection();
                        lstFuncion.ClearSelection();
                    }
                    else
                    {
                        pnlInfoDocentes.Visible = false;
                        pnlInfoAdministrativos.Visible = true;

                        // Clears the teaching-panel selections for the same reason when the
                        // administrative panel takes over.
                        lstDependenciaTipoNivel4.ClearSelection();
                        lstProyecto.ClearSelection();
                        lstTurno.ClearSelection();
                        lstNivelDicta.ClearSelection();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Stops at the first failed check by throwing. The cut-off date is the only required
        /// field; each code is checked only when it is filled. Exceptions go up to btnBuscar_Click,
        /// which shows them and skips the search.
        /// </summary>
        private void ValidarFormulario()
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
            {
                // FECHA CORTE
                if (!Validar.EsFecha(txtFechaCorte.Text))
                    throw new ApplicationException("Debe seleccionar una fecha de corte válida");

                // CODIGO DE OCURRENCIA
                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                    prcClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");

                // CARGO EMPRESA
                if (!string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
                    prcClasesGenerales.ValidarCargoEmpresa(txtCodCargoEmpresa.Text);

                // DEPENDENCIA
                if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                    prcClasesGenerales.ValidarDependencia(txtCodDependencia.Text);

                // DEPENDENCIA 2
                if (!string.IsNullOrEmpty(txtCodDependenciaNivel2.Text))
                    prcClasesGenerales.ValidarDependenciaXOpciones(txtCodDependenciaNivel2.Text, Convert.ToInt32(txtOpcionesDependenciaNivel2.Text));

                // DEPENDENCIA 3
                if (!string.IsNullOrEmpty(txtCodDependenciaNivel3.Text))
                    prcClasesGenerales.ValidarDependenciaXOpciones(txtCodDependenciaNivel3.Text, Convert.ToInt32(txtOpcionesDependenciaNivel3.Text));
            }
        }

        /// <summary>
        /// Does nothing when the options control has no column selection. Otherwise it gathers
        /// every filter value, builds the command and loads the requested grid page; errors go to
        /// lblMensajes.
        /// </summary>
        private void CargarFiltro(int page = 0)
        {
            try
            {
                if (ucOpcionesFiltro.Columnas != null)
                {
                    using (OcurrenciaHistoriaPrc prcAdquisicion = new OcurrenciaHistoriaPrc(Motor))
                    {
                        // DEPENDENCIA TIPO NIVEL 1
                        string dependenciaTipoNivel1 = string.Join(
                            ",",
                            lstDependenciaTipoNivel1.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        // DEPENDENCIA TIPO NIVEL 4
                        string dependenciaTipoNivel4 = string.Join(
                            ",",
                            lstDependenciaTipoNivel4.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        // TURNO
                        string turno = string.Join(
                            ",",
                            lstTurno.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        // PROYECTO
                        string proyecto = string.Join(
                            ",",
                            lstProyecto.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        // NIVEL DICTA
                        string nivelDicta = string.Join(
                            ",",
                            lstNivelDicta.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        // CARGO NIVEL
                        string cargoNivel = string.Join(",",
                            lstCargoNivel.Items.Cast<ListItem>().Where(i => i.Selected)
                            .Select(i => Motor.Sql.Cadena(i.Value.ToString())));

                        // FUNCION
                        string funcion = string.Join(
                            ",",
                            lstFuncion.Items.Cast<ListItem>().Where(i => i.Selected).Select(i => i.Value));

                        IDbCommand comando;
                        // Key 8119 equal to "N" uses CargarFiltro. Any other value uses
                        // CampoEstado, which also receives the two vacancy status drop-downs shown
                        // in pnlEstadoVaciones.
                        if (Motor.LeerConfiguracion(8119, "N") == "N")
                        {
                            comando = prcAdquisicion.CargarFiltro(
                                ucOpcionesFiltro.Columnas,
                                ucOpcionesFiltro.Orden,
                                ddlCargoTipo.SelectedValue,
                                Fecha.ParseFecha(txtFechaCorte.Text),
                                ddlEstadoOcurrencia.SelectedValue,
                                txtCodOcurrencia.Text,
                                txtCodCargoEmpresa.Text,
                                txtCodDependencia.Text,
                                dependenciaTipoNivel1,
                                txtCodDependenciaNivel2.Text,
                                txtCodDependenciaNivel3.Text,
                                dependenciaTipoNivel4,
                                proyecto,
                                turno,
                                cargoNivel,
                                ddlGrado.SelectedValue,
                                nivelDicta,
                                funcion,
                                ddlReservada.SelectedValue,
                                ddlOcupacionFutura.SelectedValue);
                        }
                        else
                        {
                            comando = prcAdquisicion.CampoEstado(
                                ucOpcionesFiltro.Columnas,
                                ucOpcionesFiltro.Orden,
                                ddlCargoTipo.SelectedValue,
                                Fecha.ParseFecha(txtFechaCorte.Text),
                                ddlEstadoOcurrencia.SelectedValue,
                                txtCodOcurrencia.Text,
                                txtCodCargoEmpresa.Text,
                                txtCodDependencia.Text,
                                dependenciaTipoNivel1,
                                txtCodDependenciaNivel2.Text,
                                txtCodDependenciaNivel3.Text,
                                dependenciaTipoNivel4,
                                proyecto,
                                turno,
                                cargoNivel,
                                ddlGrado.SelectedValue,
                                nivelDicta,
                                funcion,
                                ddlReservada.SelectedValue,
                                ddlOcupacionFutura.SelectedValue,
                                ddlVacTempProrroga.SelectedValue,
                                ddlVacDefContinuidad.SelectedValue);
                        }

                        // The page index is set before the grid is loaded so the requested page is
                        // shown; a new search passes 0 to start from the first page.
                        dgOcurrenciaHistoria.CurrentPageIndex = page;
                        ucOpcionesFiltro.CargarGrid(comando, dgOcurrenciaHistoria);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        } 

        #endregion

        #region Cambio de valor en textbox

        /// <summary>
        /// Checks a typed occurrence code right away. This field has no description box, so only a
        /// failure is visible, through lblMensajes.
        /// </summary>
        protected void txtCodOcurrencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                {
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                    {
                        prcClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Clears the description and the grade list first, so an empty code or a failed check
        /// leaves both empty and no grades from the old cargo remain.
        /// </summary>
        protected void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtCargoEmpresa.Text = string.Empty;
                ddlGrado.Items.Clear();
                if (!string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
                {
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                    {
                        txtCargoEmpresa.Text = prcClasesGenerales.ValidarCargoEmpresa(txtCodCargoEmpresa.Text);
                    }

                    // Reloads grades for the new cargo only after the cargo check has passed and
                    // returned its description.
                    LsSel LsSel = new GradoLsSel(txtCodCargoEmpresa.Text, DateTime.Now, string.Empty, Motor, true, false);
                    UtilUC.CargarLista(ddlGrado, LsSel);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Same pattern as the cargo handler: clear the description, then check the level 2 code
        /// against its stored option number and show the name it returns.
        /// </summary>
        protected void txtCodDependenciaNivel2_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtDependenciaNivel2.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodDependenciaNivel2.Text))
                {
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                    {
                        txtDependenciaNivel2.Text = prcClasesGenerales.ValidarDependenciaXOpciones(txtCodDependenciaNivel2.Text, Convert.ToInt32(txtOpcionesDependenciaNivel2.Text));
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Level 3 counterpart of the level 2 handler, using the level 3 option number.
        /// </summary>
        protected void txtCodDependenciaNivel3_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtDependenciaNivel3.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodDependenciaNivel3.Text))
                {
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                    {
                        txtDependenciaNivel3.Text = prcClasesGenerales.ValidarDependenciaXOpciones(txtCodDependenciaNivel3.Text, Convert.ToInt32(txtOpcionesDependenciaNivel3.Text));
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        #endregion

        #region Buscar

        /// <summary>
        /// Validation runs first so that a bad date or code stops the search; the search always
        /// starts at page 0.
        /// </summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                CargarFiltro(0);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        /// <summary>
        /// Clears the description, then fills it from the dependency check only when a code is
        /// typed; an unknown code leaves it empty and shows the error.
        /// </summary>
        protected void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtDependencia.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                {
                    using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(Motor))
                    {
                        txtDependencia.Text = prcClasesGenerales.ValidarDependencia(txtCodDependencia.Text);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "OcurrenciaHistoriaFltUC");
            }
        }

        #endregion

        #region DataGrid

        /// <summary>
        /// Opens the detail view for the clicked row. The occurrence code is read from the row's
        /// second cell, so that column must hold numeric text for Convert.ToDecimal.
        /// </summary>
        protected void dgOcurrenciaHistoria_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                Decimal codOcurrencia = Convert.ToDecimal(e.Item.Cells[1].Text);

                // Stores the current path and query in session as a Navegar before redirecting, so
                // the detail view has a return address.
                Session["Navegar"] = new Navegar(enumModoNavegar.Especifico,
                    Request.Url.PathAndQuery);
                Response.Redirect(string.Format(
                    "Default.aspx?IdMenu=EOHO&IdControl=EO/OcurrenciaHistoriaDetalleFltUC&CodOcurrencia={0}",
                    codOcurrencia));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Reruns the current filter for the new page. ValidarFormulario is not called here, so it
        /// uses whatever filter values the controls hold.
        /// </summary>
        protected void dgOcurrenciaHistoria_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }

        #endregion

        #region Configuracion de botones

        /// <summary>
        /// Overrides the base filter hook and passes false for all three ConfigurarBotones
        /// arguments.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, false, false);
        }

        #endregion
    }
}
