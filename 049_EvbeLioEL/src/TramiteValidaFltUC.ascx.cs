/*
 * Lets a user who is a boss filter requests of type 1 (absences) or type 2 (transfers), list them
 * in a paged grid and open one for editing or to see its history. Every method uses the Motor
 * built in the Init handler from the session's Certificado. On first load the type list is filled
 * and the employee search button gets a client script whose SQL condition depends on configuration
 * 6161 and on the user's boss level. Choosing a type shows its filter panel and fills its lists,
 * Buscar and paging call CargarDataGrid, and grid commands redirect using the request code from
 * the row's third cell.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.TR.Proceso;
using EvbeLio.TR.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;

namespace EvbeLio.EL
{
    public class TramiteValidaFltUC : System.Web.UI.UserControl
    {
        Motor Motor;
        protected HiddenField txtOrigenXNivelJefe;
        protected DropDownList ddlCodTramiteTipo;
        protected Panel pnlIncapacidades;
        protected DropDownList ddlAusenciaSubTipo;
        protected Panel pnlTraslados;
        protected DropDownList ddlCodTrasladoTipo;
        protected DropDownList ddlCodTramiteEstado;
        protected TextBox txtRadicadoNumero;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DataGrid dgTramiteValidaFlt;
        protected Button btnBuscar;
        protected Label lblMensajes;

        #region Eventos
        protected override void OnInit(System.EventArgs e)
        {
            // Handlers are attached before base.OnInit because base.OnInit raises Init, so
            // TramiteFltUC_Init runs inside this call and Motor exists before any Load or postback
            // handler uses it.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlCodTramiteTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodTramiteTipo_SelectedIndexChanged);
            this.dgTramiteValidaFlt.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgTramiteValidaFlt_PageIndexChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Init += new System.EventHandler(TramiteFltUC_Init);
        }

        void TramiteFltUC_Init(object sender, EventArgs e)
        {
            // Motor is rebuilt on every request from the session; every later database call in
            // this control depends on it.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)(Page.Session["Certificado"]));
        }

        /// <summary>
        /// Evento que se realiza cuando carga la pagina
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
            // Registered on every load, postbacks included, so the search script is available on
            // each rendered page.
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            if (!Page.IsPostBack)
            {
                CargarTramiteTipo();
                using (TramitePrc prc = new TramitePrc(Motor, true))
                {
                    // When the configuration read returns "N", bosses are resolved through the
                    // governing-employee tables; otherwise through the user's dependency.
                    if (Motor.LeerConfiguracion(6161, "S").Equals("N"))
                    {
                        // The stored value drives the branch below: "0" shows the not-boss alert
                        // and leaves the search button without its script.
                        txtOrigenXNivelJefe.Value = prc.EsJefeXEmpleadoGobierna(Decimal.Parse(Motor.Certificado.Usuario)).ToString();
                        // Level "1" matches on CODEMPLEADOGOBIERNA and any other non-zero level on
                        // CODEMPLEADOGOBIERNA2; the subquery also admits the employee the user
                        // replaces, limited to one row with TOP 1 on SQL Server or ROWNUM=1 on
                        // Oracle. For user 123 at level 1 on SQL Server the condition ends " AND
                        // (EG.CODEMPLEADOGOBIERNA=123 OR EG.CODEMPLEADOGOBIERNA=(SELECT  TOP 1
                        // ER.CODEMPLEADO ...))".
                        if (txtOrigenXNivelJefe.Value != "0")
                            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoXDependenciaConPostBackIl(
                                " EXISTS (SELECT 1 FROM EMPLEADOGOBIERNA_TPP EG WHERE EG.TIPOPROCESO='T' AND EG.CODEMPLEADO=EV.CODEMPLEADO"
                                + (
                                    (txtOrigenXNivelJefe.Value == "1") ?
                                    (" AND (EG.CODEMPLEADOGOBIERNA=" + Motor.Certificado.Usuario + " OR EG.CODEMPLEADOGOBIERNA=(SELECT "
                                            + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlServer ? " TOP 1 " : string.Empty)
                                            + " ER.CODEMPLEADO FROM EMPLEADOREEMPLAZO_TPP ER WHERE ER.TIPOPROCESO='T' AND ER.CODEMPLEADOREEMPLAZO=" + Motor.Certificado.Usuario + " "
                                            + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1" : string.Empty) + "))")
                                    :
                                    (" AND (EG.CODEMPLEADOGOBIERNA2=" + Motor.Certificado.Usuario + " OR EG.CODEMPLEADOGOBIERNA2=(SELECT "
                                            + (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlServer ? " TOP 1 " : string.Empty)
                                            + " ER.CODEMPLEADO FROM EMPLEADOREEMPLAZO_TPP ER WHERE ER.TIPOPROCESO='T' AND ER.CODEMPLEADOREEMPLAZO2=" + Motor.Certificado.Usuario + " "
                                            + (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM=1" : string.Empty) + "))")
                                    )
                                + ")", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                        else
                            Page.RegisterStartupScript("Ventana", "<script> alert('Usuario no es jefe.'); </Script>");
                    }
                    else
                    {
                        // ObtenerDependencia is evaluated separately for each call here and below,
                        // each time querying the database again.
                        var EsJefe1 = prc.EsJefe(ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)), 1);
                        var EsJefe2 = prc.EsJefe(ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)), 2);
                        // The first non-zero result wins: EsJefe1=0 and EsJefe2=2 gives "2"; both
                        // zero gives "0".
                        txtOrigenXNivelJefe.Value = (EsJefe1 != 0 ? EsJefe1 : (EsJefe2 != 0 ? EsJefe2 : 0)).ToString();
                        // The condition limits the search to employees whose current detail
                        // dependency starts with the user's dependency code, through LIKE
                        // CONCAT(dependency,'%').
                        btnCodEmpleado.Attributes.Add(
                            "onclick",
                            EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoXDependenciaConPostBackIl(
                                " EXISTS (SELECT 1 FROM EMPLEADO_VIPP E INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO=E.CODEMPLEADO"
                                + " WHERE 1=1 AND VD.TIPOREG=2 AND E.CODEMPLEADO=EV.CODEMPLEADO AND VD.CODDEPENDENCIA LIKE CONCAT('" + ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)) + "','%'))",
                                txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                    }
                }
            }
        }

        /// <summary>
        /// Evento referente al boton buscar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBuscar_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Resetting to page 0 keeps a stale page index from exceeding the page count of
                // the new result, which would make DataBind fail.
                dgTramiteValidaFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                // Exceptions from CargarDataGrid, including the not-boss ApplicationException, end
                // up here as plain text in the label.
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Carga el datagrid del control segun los filtros dados
        /// </summary>
        public void CargarDataGrid()
        {
            // Starting from an empty table means branches that only show an alert still bind,
            // which clears the grid; the default case returns before binding and leaves the old
            // rows.
            DataTable dt = new DataTable();
            using (TramitePrc prc = new TramitePrc(Motor, true))
            {
                //Segun la opcion escogida llama al metodo que carga el datagrid, segun el codigo de tramite del empleado
                switch (Int64.Parse(ddlCodTramiteTipo.SelectedValue))
                {
                    case 1:
                        // Absences are filtered only when ValidarPaso accepts the arguments 1 and
                        // 2 for this type; otherwise only the inactive-step alert is shown.
                        if (prc.ValidarPaso(decimal.Parse(ddlCodTramiteTipo.SelectedValue), 1, 2))
                        {
                            dt = prc.FiltrarIncapacidadXHEL(ddlCodTramiteTipo.SelectedValue, ddlAusenciaSubTipo.SelectedValue, txtCodEmpleado.Text, true, ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)));
                            dgTramiteValidaFlt.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-3-hide column-4-hide";
                            // Renaming gives the bound table accented column names; if the result
                            // lacked DIAS or TRAMITEESTADO the indexer would return null and the
                            // rename would throw.
                            dt.Columns["DIAS"].ColumnName = "DÍAS";
                            dt.Columns["TRAMITEESTADO"].ColumnName = "TRÁMITEESTADO";
                        }
                        else
                            Page.RegisterStartupScript("Ventana", "<script> alert('El paso de Jefe no esta activo.'); </Script>");

                        break;
                    case 2:
                        // The level is computed once and reused for both configuration modes
                        // below.
                        string nivelJefe = ObtenerNivelJefe(prc);
                        if (Motor.LeerConfiguracion(6161, "S").Equals("N"))
                        {
                            if (nivelJefe.Equals("1"))
                            {
                                if (prc.ValidarPaso(decimal.Parse(ddlCodTramiteTipo.SelectedValue), 5, 6))
                                {
                                    // In this mode the filter gets false and an empty dependency,
                                    // the boss level 1, the user's code and the step 6 that
                                    // ValidarPaso just checked.
                                    dt = prc.FiltrarTrasladoXHEL(Decimal.Parse(ddlCodTramiteTipo.SelectedValue), ddlCodTrasladoTipo.SelectedValue, txtCodEmpleado.Text, txtRadicadoNumero.Text, false, "", true, 1, Decimal.Parse(Motor.Certificado.Usuario), 6, Decimal.Parse(ddlCodTramiteEstado.SelectedValue));
                                    dt.Columns["TRAMITEPASO"].ColumnName = "TRÁMITEPASO";
                                }
                                else
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El paso de Jefe 1 no esta activo.'); </Script>");
                                    // Response.Redirect ends the request, so nothing after it in
                                    // this method runs when the step is inactive.
                                    Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, "Default.aspx?IdControl=TramiteFltUC");
                                    Response.Redirect("Default.aspx?IdControl=TramiteFltUC");
                                }
                            }
                            else if (nivelJefe.Equals("2"))
                            {
                                // Level 2 uses step 7 both in the check and in the filter, in
                                // place of the 6 used for level 1.
                                if (prc.ValidarPaso(decimal.Parse(ddlCodTramiteTipo.SelectedValue), 5, 7))
                                    dt = prc.FiltrarTrasladoXHEL(Decimal.Parse(ddlCodTramiteTipo.SelectedValue), ddlCodTrasladoTipo.SelectedValue, txtCodEmpleado.Text, txtRadicadoNumero.Text, false, "", true, 2, Decimal.Parse(Motor.Certificado.Usuario), 7, Decimal.Parse(ddlCodTramiteEstado.SelectedValue));
                                else
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El paso de Jefe 2 no esta activo.'); </Script>");
                                    Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, "Default.aspx?IdControl=TramiteFltUC");
                                    Response.Redirect("Default.aspx?IdControl=TramiteFltUC");
                                }
                            }
                            else
                                throw new ApplicationException("El empleado no es jefe para validar traslados.");
                        }
                        else
                        {
                            if (nivelJefe.Equals("1"))
                            {
                                // The redirect inside ends the request, so the filter call after
                                // this block only runs when the step check passes.
                                if (!prc.ValidarPaso(decimal.Parse(ddlCodTramiteTipo.SelectedValue), 5, 6))
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El paso de Jefe 1 no esta activo.'); </Script>");
                                    Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, "Default.aspx?IdControl=TramiteFltUC");
                                    Response.Redirect("Default.aspx?IdControl=TramiteFltUC");
                                }
                                // In the dependency mode the filter gets true and the user's
                                // dependency string, with 0 for level and user code.
                                dt = prc.FiltrarTrasladoXHEL(Decimal.Parse(ddlCodTramiteTipo.SelectedValue), ddlCodTrasladoTipo.SelectedValue, txtCodEmpleado.Text, txtRadicadoNumero.Text, true, ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)), true, 0, 0, 6, Decimal.Parse(ddlCodTramiteEstado.SelectedValue));
                            }
                            else if (nivelJefe.Equals("2"))
                            {
                                if (!prc.ValidarPaso(decimal.Parse(ddlCodTramiteTipo.SelectedValue), 5, 7))
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El paso de Jefe 2 no esta activo.'); </Script>");
                                    Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, "Default.aspx?IdControl=TramiteFltUC");
                                    Response.Redirect("Default.aspx?IdControl=TramiteFltUC");
                                }
                                dt = prc.FiltrarTrasladoXHEL(Decimal.Parse(ddlCodTramiteTipo.SelectedValue), ddlCodTrasladoTipo.SelectedValue, txtCodEmpleado.Text, txtRadicadoNumero.Text, true, ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)), true, 0, 0, 7, Decimal.Parse(ddlCodTramiteEstado.SelectedValue));
                            }
                            else
                                throw new ApplicationException("El empleado no es jefe para validar traslados.");
                        }
                        dgTramiteValidaFlt.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-3-hide column-4-hide";
                        break;
                    default:
                        Page.RegisterStartupScript("Ventana", "<script> alert('Debe seleccionar un tipo de tramite.'); </Script>");
                        return;
                }

                // Binding the DefaultView lets the grid page through the whole table.
                dgTramiteValidaFlt.DataSource = dt.DefaultView;
                dgTramiteValidaFlt.DataBind();
            }
        }

        /// <summary>
        /// Obtiene la dependencia del jefe
        /// </summary>
        /// <param name="CodEmpleado">Codigo del empleado</param>
        /// <returns>Dependencia del jefe o string vacio</returns>
        private string ObtenerDependencia(Decimal CodEmpleado)
        {
            // Returned unchanged when any step fails, so callers get an empty string rather than
            // an exception.
            string dependencia = "";
            try
            {
                Decimal Codvinculacion;
                Decimal CodVinculacionDet;
                // Se obtiene la vinculacion del empleado
                using (VinculacionBD vincBD = new VinculacionBD(Motor))
                {
                    Codvinculacion = vincBD.ObtieneVinculacionActual(CodEmpleado);
                    // -1 from ObtenerVinculacionActual is treated as "no active vinculación".
                    if (Codvinculacion == -1)
                        throw new ApplicationException("El empleado no tiene una vinculacion activa.");
                }

                // Se obtiene detalle
                VinculacionDetBD vincDetBD = new VinculacionDetBD(Motor);
                try
                {
                    CodVinculacionDet = vincDetBD.ObtenerVinculacionDetUltima(Codvinculacion);
                    // A detail code of 0 is treated as "no active detail".
                    if (CodVinculacionDet == 0)
                        throw new ApplicationException("El empleado no tiene detalle activo");

                    using (TramitePrc prc = new TramitePrc(Motor, true))
                    {
                        dependencia = prc.ObtenerDependencia(Codvinculacion, CodVinculacionDet);
                    }
                }
                finally
                {
                    // The finally block disposes the detail object even when the check or lookup
                    // above throws.
                    if (vincDetBD != null)
                        vincDetBD.Dispose();
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks report through EventoCatch with the same tags and leave the
                // message in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "IncapacidadesUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EL", "IncapacidadesUC");
            }
            return dependencia;
        }

        /// <summary>
        /// Obtiene el nivel de jefe del usuario actual
        /// </summary>
        /// <param name="prc">Proceso de tramites</param>
        /// <returns>Nivel de jefe o "0" si no es jefe</returns>
        private string ObtenerNivelJefe(TramitePrc prc)
        {
            // Same rule as Page_Load: returns the governing-employee level, or the first non-zero
            // of EsJefe levels 1 and 2, or "0".
            if (Motor.LeerConfiguracion(6161, "S").Equals("N"))
                return prc.EsJefeXEmpleadoGobierna(Decimal.Parse(Motor.Certificado.Usuario)).ToString();
            var dependencia = ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario));
            var EsJefe1 = prc.EsJefe(dependencia, 1);
            var EsJefe2 = prc.EsJefe(dependencia, 2);
            return (EsJefe1 != 0 ? EsJefe1 : (EsJefe2 != 0 ? EsJefe2 : 0)).ToString();
        }

        /// <summary>
        /// Evento que se lanza cuando se le da en el link seleccionar un item del datagrid de validacion
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgTramiteValidaFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                // Se valida la existencia y estado del empleado
                using (TramitePrc prc = new TramitePrc(Motor, true))
                {
                    // Redirects happen only when ValidarEstadoEmpleado accepts the logged-in user;
                    // otherwise the access-denied message is thrown and shown.
                    if (prc.ValidarEstadoEmpleado(Decimal.Parse(Motor.Certificado.Usuario)))
                    {
                        // The third cell of the selected row holds the request code used in every
                        // redirect below.
                        string codTramite = e.Item.Cells[2].Text;

                        switch (Int64.Parse(ddlCodTramiteTipo.SelectedValue))
                        {
                            case 1:
                                // The target is also stored in Session["Navegar"] before
                                // redirecting, as the other Default.aspx redirects in this control
                                // do.
                                Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, ("Default.aspx?IdControl=TramiteIncapacidadUC&Modo=U&TipoTramite=" + ddlCodTramiteTipo.SelectedValue.ToString() + "&CodTramite=" + codTramite + "&Origen=2"));
                                Response.Redirect("Default.aspx?IdControl=TramiteIncapacidadUC&Modo=U&TipoTramite=" + ddlCodTramiteTipo.SelectedValue.ToString() + "&CodTramite=" + codTramite + "&Origen=2");
                                break;
                            case 2:
                                string nivelJefe = ObtenerNivelJefe(prc);
                                // Level 1 maps to Origen=2 and any other non-zero level to
                                // Origen=3; for example nivelJefe "2" yields Origen=3.
                                if (!Decimal.Parse(nivelJefe).Equals(0))
                                    Response.Redirect("Tramite/Traslado/Editar?TipoTramite=" + ddlCodTramiteTipo.SelectedValue.ToString() + "&CodTramite=" + codTramite + "&Origen=" + (Decimal.Parse(nivelJefe).Equals(1) ? 2 : 3));
                                else
                                    throw new ApplicationException("La persona no corresponde a un nivel de jefe");
                                break;
                            default:
                                //Si no muestra un msn
                                string csname = "Ventana";
                                string cstext = "<script> alert('Debe seleccionar un tipo de tramite.'); </Script>";
                                Page.RegisterStartupScript(csname, cstext);
                                return;
                        }
                    }
                    else
                        throw new ApplicationException("Acceso no permitido, empleado desvinculado de la entidad.");
                }
            }
            catch (Exception ex)
            {
                // The error is passed to UtilHG.EventoCatch before its message is shown in the
                // label.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Evento que se lanza cuando se realiza cambio en el datagrid de registros
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void dgTramiteValidaFlt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                // The grid keeps no data between requests, so the new page index is set and the
                // whole query is run again.
                dgTramiteValidaFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        public void dgTramiteFlt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                //Si se selecciono la opcion Evolucion
                if (e.CommandName.Equals("Evolucion"))
                {
                    // Only the "Evolucion" command is handled; any other command name does
                    // nothing.
                    string codTramite = e.Item.Cells[2].Text;
                    Session["Navegar"] = new Navegar(enumModoNavegar.HtmlRedirigir, "Default.aspx?IdControl=TramiteEvolucionUC&TipoTramite=" + ddlCodTramiteTipo.SelectedValue.ToString() + "&CodTramite=" + codTramite);
                    Response.Redirect("Default.aspx?IdControl=TramiteEvolucionUC&TipoTramite=" + ddlCodTramiteTipo.SelectedValue.ToString() + "&CodTramite=" + codTramite);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "TramiteFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "TramiteFltUC");
            }
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Evento que se realiza cuando Cambie el elemento seleccionado de la lista
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ddlCodTramiteTipo_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // The grid is cleared first so rows of the previous type never stay under the newly
            // chosen filters.
            dgTramiteValidaFlt.DataSource = null;
            dgTramiteValidaFlt.DataBind();
            //Se cargan el datagrid segun la opcion que se eligio
            switch (Int64.Parse(ddlCodTramiteTipo.SelectedValue))
            {
                case 1:
                    CargarAusencias();
                    pnlIncapacidades.Visible = true;
                    pnlTraslados.Visible = false;
                    break;

                case 2:
                    // Both lists are reloaded each time type 2 is chosen, so earlier selections in
                    // them are lost.
                    CargarTraslados();
                    CargarEstados();
                    pnlTraslados.Visible = true;
                    pnlIncapacidades.Visible = false;
                    break;

                default:
                    //Si no muestra un msn
                    string csname = "Ventana";
                    string cstext = "<script> alert('Debe seleccionar un tipo de tramite.'); </Script>";
                    Page.RegisterStartupScript(csname, cstext);
                    break;
            }
            // The employee search button is enabled whatever type was chosen, the placeholder
            // included.
            btnCodEmpleado.Enabled = true;
        }

        /// <summary>
        /// Carga los tipos de tramite
        /// </summary>
        private void CargarTramiteTipo()
        {
            using (TramitePrc prc = new TramitePrc(Motor, true))
            {
                TramiteTipoLsSel lsTiposTramite = prc.TramiteTipo(Motor);
                lsTiposTramite.CargarDatos();
                // The "0" item lets the default branches of the switches detect that no type was
                // chosen, since Int64.Parse("0") matches neither 1 nor 2.
                lsTiposTramite.AgregarItem("0", "Seleccione una opción", 0);
                this.ddlCodTramiteTipo.DataSource = lsTiposTramite.DataSource;
                this.ddlCodTramiteTipo.DataTextField = lsTiposTramite.DataTextField;
                this.ddlCodTramiteTipo.DataValueField = lsTiposTramite.DataValueField;
                this.ddlCodTramiteTipo.DataBind();
            }
        }

        /// <summary>
        /// Carga los subtipos de ausencia
        /// </summary>
        private void CargarAusencias()
        {
            using (TramiteIncapacidadPrc prc = new TramiteIncapacidadPrc(Motor, true))
            {
                AuseciasSubTipoLsSel lsSubTiposAusencia = prc.AusenciaSubTipo(Motor);
                lsSubTiposAusencia.CargarDatos();
                lsSubTiposAusencia.AgregarItem("0", "Seleccione una opción", 0);
                this.ddlAusenciaSubTipo.DataSource = lsSubTiposAusencia.DataSource;
                this.ddlAusenciaSubTipo.DataTextField = lsSubTiposAusencia.DataTextField;
                this.ddlAusenciaSubTipo.DataValueField = lsSubTiposAusencia.DataValueField;
                this.ddlAusenciaSubTipo.DataBind();
            }
        }

        private void CargarTraslados()
        {
            using (var prc = new TramiteTrasladoPrc(Motor, true))
            {
                // CopyToDataTable throws when the sequence has no rows, so an empty set of
                // transfer types raises an exception here; this list gets no placeholder item.
                var dt = prc.ObtenerTrasladoTipo().CopyToDataTable();
                ddlCodTrasladoTipo.DataSource = dt;
                ddlCodTrasladoTipo.DataTextField = "TRASLADOTIPO";
                ddlCodTrasladoTipo.DataValueField = "CODTRASLADOTIPO";
                ddlCodTrasladoTipo.DataBind();
            }
        }

        private void CargarEstados()
        {
            using (var prc = new TramiteTrasladoPrc(Motor, true))
            {
                var lsEstados = prc.Estado(Motor);
                // The state list is limited to the selected type, for example " CODTRAMITETIPO=2".
                lsEstados.Condicion = " CODTRAMITETIPO=" + Int64.Parse(ddlCodTramiteTipo.SelectedValue);
                lsEstados.CargarDatos();
                lsEstados.AgregarItem("0", "Seleccione una opción", 0);
                this.ddlCodTramiteEstado.DataSource = lsEstados.DataSource;
                this.ddlCodTramiteEstado.DataTextField = lsEstados.DataTextField;
                this.ddlCodTramiteEstado.DataValueField = lsEstados.DataValueField;
                this.ddlCodTramiteEstado.DataBind();
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The message is cleared first so only this validation's outcome is shown.
                lblMensajes.Text = string.Empty;
                var resultado = "";
                using (ClasesGeneralesBD clasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    // A code that is non-blank and passes Validar.EsNumero is looked up, and an
                    // empty name result counts as a nonexistent employee.
                    if (txtCodEmpleado.Text.Trim() != "" && Validar.EsNumero(txtCodEmpleado.Text.Trim()))
                    {
                        resultado = clasesGenerales.ValidaEmpleado(Decimal.Parse(txtCodEmpleado.Text));
                        if (resultado != "")
                            txtEmpleado.Text = resultado;
                        else
                        {
                            txtEmpleado.Text = string.Empty;
                            throw new ApplicationException("El Empleado no existe.");
                        }
                    }
                    else if (string.IsNullOrEmpty(txtCodEmpleado.Text))
                    {
                        txtEmpleado.Text = string.Empty;
                        CargarDataGrid();
                    }
                    else
                        throw new ApplicationException("El Código del Empleado no es válido");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "TramiteValidaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "EL", "TramiteValidaFltUC");
            }
        }
        #endregion
    }
}
