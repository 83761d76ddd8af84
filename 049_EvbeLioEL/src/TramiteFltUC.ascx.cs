/*
 * Lists the signed-in employee's incapacity or transfer procedures, filtered by type, and lets the
 * user create, edit, delete or follow one. TramiteFltUC_Init builds Motor from the session
 * certificate during Init, before Page_Load or any handler reads Motor.Certificado.Usuario. The
 * first load fills the type list, shows the employee's own code and name, and stores the current
 * dependency. Choosing a type picks the filter panel, loads its sub-list and, for incapacities,
 * may open a search limited to the user's dependency. The search button and paging fill the grid
 * through CargarDataGrid. Grid commands redirect or delete rows, and errors are written to
 * lblMensajes through UtilHGPrc.EventoCatch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.TR.BD;
using EvbeLio.TR.Proceso;

namespace EvbeLio.EL
{
    public class TramiteFltUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Shared by every data and process class in the control; it is set only in
        /// TramiteFltUC_Init and is null until the Init event has run.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Holds the dependency code of the employee's latest detail under the current vinculación,
        /// written by CargarVinculacion on the first load.
        /// </summary>
        protected HiddenField txtCodDependencia;
        protected DropDownList ddlCodTramiteTipo;
        /// <summary>
        /// Shown only while the incapacity type is selected; pnlTraslados is shown only for the
        /// transfer type.
        /// </summary>
        protected Panel pnlIncapacidades;
        protected DropDownList ddlAusenciaSubTipo;
        protected Panel pnlTraslados;
        protected DropDownList ddlCodTrasladoTipo;
        protected TextBox txtRadicadoNumero;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DataGrid dgTramiteFlt;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensajes;

        /// <summary>
        /// InitializeComponent has to run before base.OnInit, because it subscribes
        /// TramiteFltUC_Init to Init and base.OnInit is what raises Init; in the other order Motor
        /// would stay null.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ddlCodTramiteTipo.SelectedIndexChanged += new EventHandler(this.ddlCodTramiteTipo_SelectedIndexChanged);
            this.dgTramiteFlt.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgTramiteFlt_PageIndexChanged);
            this.btnBuscar.Click += new EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(this.lkbNuevo_Click);
            this.Init += new EventHandler(this.TramiteFltUC_Init);
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Startup scripts are not kept across postbacks, so the search script is registered
            // again on every request.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Only the first request sets up the lists and the employee; postbacks keep these
            // values through view state.
            if (!Page.IsPostBack)
            {
                // The certificate user name serves as the employee code, so it must parse as a
                // decimal or CargarVinculacion's argument throws.
                txtCodEmpleado.Text = Motor.Certificado.Usuario;
                txtCodEmpleado_TextChanged(null, null);

                CargarTramiteTipo();
                CargarVinculacion(decimal.Parse(Motor.Certificado.Usuario));
            }
        }

        /// <summary>
        /// Each change of type resets the employee filter to the signed-in user, locks it and
        /// empties the grid, so no rows from the previous type remain on screen.
        /// </summary>
        public void ddlCodTramiteTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.txtCodEmpleado.Text = Motor.Certificado.Usuario;
            this.txtCodEmpleado_TextChanged(null, null);
            this.txtCodEmpleado.Enabled = false;
            this.btnCodEmpleado.Enabled = false;
            this.txtEmpleado.Enabled = false;
            this.dgTramiteFlt.DataSource = null;
            this.dgTramiteFlt.DataBind();

            // Values that match neither procedure type fall through to an alert asking the user to
            // choose one.
            switch (long.Parse(this.ddlCodTramiteTipo.SelectedValue))
            {
                case (long)EnumTramiteTipo.Incapacidad:
                    using (TramitePrc P = new TramitePrc(this.Motor))
                    {
                        string CodDependencia = this.DependenciaActual();
                        // A non-zero result from EsJefe for the current dependency unlocks the
                        // employee filter; otherwise the user can search only their own
                        // procedures.
                        if (!P.EsJefe(CodDependencia, 1).Equals(0))
                        {
                            // The search button gets a lookup filter limited to employees with a
                            // detail row of TIPOREG 2 whose dependency code starts with the
                            // current one, so dependency "01" also matches "0102". Single quotes
                            // in the code are doubled so it stays inside the SQL string literal.
                            this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoXDependenciaConPostBackIl(" EXISTS (SELECT 1 FROM EMPLEADO_VIPP E " +
                                                                                                                                " INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO=E.CODEMPLEADO" +
                                                                                                                                " WHERE 1=1 AND VD.TIPOREG=2 " +
                                                                                                                                " AND E.CODEMPLEADO=EV.CODEMPLEADO AND VD.CODDEPENDENCIA LIKE CONCAT('" + CodDependencia.Replace("'", "''") + "','%'))",
                                                                                                                                this.txtCodEmpleado.ClientID,
                                                                                                                                this.txtEmpleado.ClientID)
                                                                                        );
                            this.txtCodEmpleado.Enabled = true;
                            this.btnCodEmpleado.Enabled = true;
                        }
                    }

                    // The absence sub-types load whether or not the user is a boss, so the
                    // incapacity panel always has its list.
                    CargarAusencias();
                    pnlIncapacidades.Visible = true;
                    pnlTraslados.Visible = false;
                    break;
                case (long)EnumTramiteTipo.Traslado:
                    CargarTraslados();
                    pnlIncapacidades.Visible = false;
                    pnlTraslados.Visible = true;
                    break;
                default:
                    string ScriptValidacion = "<script> alert('Debe seleccionar un tipo de tramite.'); </Script>";
                    Page.RegisterStartupScript("Ventana", ScriptValidacion);
                    break;
            }
        }

        /// <summary>
        /// Requires the session to hold a Certificado under "Certificado"; every later read of
        /// Motor.Certificado depends on it.
        /// </summary>
        private void TramiteFltUC_Init(object sender, System.EventArgs e)
        {
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Starts a new procedure of the selected type, but only for an employee that
        /// ValidarEstadoEmpleado accepts.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The create-mode navigation state and an empty attachment list are put in the
                // session before redirecting, so the creation page starts with no files carried
                // over from earlier work.
                this.Session["Navegar"] = new Navegar(enumModoNavegar.Crear);
                this.Session["Archivos"] = new List<DatoDigitalXTramiteDs.DATODIGITALXTRAMITE_TTRRow>();

                using (TramitePrc P = new TramitePrc(this.Motor))
                {
                    if (P.ValidarEstadoEmpleado(decimal.Parse(Motor.Certificado.Usuario)))
                    {
                        switch ((long.Parse(this.ddlCodTramiteTipo.SelectedValue)))
                        {
                            case (long)EnumTramiteTipo.Incapacidad:
                                // Incapacities are created in TramiteIncapacidadUC hosted by
                                // Default.aspx in mode I, while transfers go to the
                                // Tramite/Traslado/Crear route; both pass Origen=1.
                                Response.Redirect("Default.aspx?IdControl=TramiteIncapacidadUC&TipoTramite=" + ddlCodTramiteTipo.SelectedValue + "&Modo=I&Origen=1");
                                break;
                            case (long)EnumTramiteTipo.Traslado:
                                Response.Redirect("Tramite/Traslado/Crear?TipoTramite=" + this.ddlCodTramiteTipo.SelectedValue + "&Origen=1");
                                break;
                            default:
                                {
                                    string ScriptValidacion = "<script> alert('Debe seleccionar un tipo de tramite a crear.'); </Script>";
                                    this.Page.RegisterStartupScript("Ventana", ScriptValidacion);
                                    return;
                                }
                        }
                    }
                    else
                    {
                        // This exception is caught below and shown in lblMensajes, so a rejected
                        // employee sees the message instead of being redirected.
                        throw new ApplicationException("Acceso no permitido, empleado desvinculado de la entidad.");
                    }
                }
            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// A new search drops the filter and error state of the previous one.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.lblMensajes.Text = "";
                // Returning to the first page keeps an old page index from pointing past the end
                // of a shorter new result.
                dgTramiteFlt.CurrentPageIndex = 0;
                CargarDataGrid();
            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// Builds the grid data from the current filter controls, and is shared by search, paging
        /// and delete. For a type that matches neither case it shows an alert and returns without
        /// rebinding, so the grid keeps its previous rows.
        /// </summary>
        public void CargarDataGrid()
        {
            DataTable Datos = new DataTable();

            using (TramitePrc p = new TramitePrc(Motor))
            {
                switch (long.Parse(ddlCodTramiteTipo.SelectedValue))
                {
                    case (long)EnumTramiteTipo.Incapacidad:
                        // A boss sees the incapacities of the current dependency; anyone else
                        // passes an empty dependency and is filtered by the employee code only.
                        // ObtenerDependencia shows its own errors and returns an empty string, so
                        // a lookup failure leaves a message in lblMensajes.
                        if (!p.EsJefe(this.ObtenerDependencia(Decimal.Parse(Motor.Certificado.Usuario)), 1).Equals(0))
                            Datos = p.FiltrarIncapacidadXHEL(this.ddlCodTramiteTipo.SelectedValue, this.ddlAusenciaSubTipo.SelectedValue, this.txtCodEmpleado.Text, false, this.DependenciaActual());
                        else
                            Datos = p.FiltrarIncapacidadXHEL(this.ddlCodTramiteTipo.SelectedValue, this.ddlAusenciaSubTipo.SelectedValue, this.txtCodEmpleado.Text, false, string.Empty);

                        this.dgTramiteFlt.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-4-hide column-5-hide column-6-hide";
                        // The result must contain DIAS and TRAMITEESTADO columns. The columns are
                        // renamed so they carry their accents, and a missing column would give a
                        // null column and a NullReferenceException.
                        Datos.Columns["DIAS"].ColumnName = "DÍAS";
                        Datos.Columns["TRAMITEESTADO"].ColumnName = "TRÁMITEESTADO";

                        break;
                    case (long)EnumTramiteTipo.Traslado:
                        // The employee code and transfer type are parsed as decimals, so an empty
                        // or non-numeric employee text throws here and the caller's handler shows
                        // the error.
                        Datos = p.FiltrarTrasladoXHEL(Decimal.Parse(ddlCodTramiteTipo.SelectedValue),
                                                      Decimal.Parse(ddlCodTrasladoTipo.SelectedValue),
                                                      Decimal.Parse(txtCodEmpleado.Text), txtRadicadoNumero.Text,
                                                      false, "", false, Decimal.Zero, Decimal.Zero, 0, 0);

                        this.dgTramiteFlt.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover column-4-hide column-5-hide column-6-hide";
                        Datos.Columns["TRAMITEPASO"].ColumnName = "TRÁMITEPASO";

                        break;
                    default:
                        string ScriptValidacion = "<script> alert('Debe seleccionar un tipo de tramite a crear.'); </Script>";
                        Page.RegisterStartupScript("Ventana", ScriptValidacion);
                        return;
                }
            }

            // Binding the default view lets the grid page over the whole table; the grid's page
            // index picks the rows that are shown.
            dgTramiteFlt.DataSource = Datos.DefaultView;
            dgTramiteFlt.DataBind();
        }

        /// <summary>
        /// Finds the employee's dependency in three steps: the highest current vinculación (-1
        /// means none), then its last detail (0 means none), then the dependency of that pair. Any
        /// failure is written to lblMensajes and an empty string is returned instead of an
        /// exception.
        /// </summary>
        private string ObtenerDependencia(decimal CodEmpleado)
        {
            string CodDependencia = "";
            try
            {
                decimal CodVinculacion, CodVinculacionDetActual;

                using (VinculacionBD d = new VinculacionBD(Motor))
                {
                    CodVinculacion = d.ObtieneMaximaVinculacionActual(CodEmpleado);
                    if (CodVinculacion == -1)
                    {
                        throw new ApplicationException("El empleado no tiene una vinculacion activa.");
                    }
                }

                using (VinculacionDetBD d = new VinculacionDetBD(Motor))
                {
                    CodVinculacionDetActual = d.ObtenerVinculacionDetUltima(CodVinculacion);
                    if (CodVinculacionDetActual == 0) { throw new ApplicationException("El empleado no tiene detalle activo"); }

                    using (TramitePrc p = new TramitePrc(Motor))
                    {
                        CodDependencia = p.ObtenerDependencia(CodVinculacion, CodVinculacionDetActual);
                    }
                }

            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "IncapacidadesUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "IncapacidadesUC");
            }
            return CodDependencia;
        }

        /// <summary>
        /// Follows the same vinculación and detail chain for the signed-in user but reads the code
        /// through VinculacionDetBD. It returns an empty string when either step finds nothing,
        /// without showing a message.
        /// </summary>
        private string DependenciaActual()
        {
            decimal CodEmpleado = decimal.Parse(Motor.Certificado.Usuario);
            decimal CodVinculacion, CodVinculacionDetActual;

            using (VinculacionBD d = new VinculacionBD(Motor))
            {
                CodVinculacion = d.ObtieneMaximaVinculacionActual(CodEmpleado);
            }
            if (CodVinculacion == -1) { return string.Empty; }

            using (VinculacionDetBD d = new VinculacionDetBD(Motor))
            {
                CodVinculacionDetActual = d.ObtenerVinculacionDetUltima(CodVinculacion);
                if (CodVinculacionDetActual == 0) { return string.Empty; }

                return d.CodDependencia(CodVinculacion, CodVinculacionDetActual, DateTime.MinValue);
            }
        }

        /// <summary>
        /// Stores the employee's current dependency in the hidden field, then fixes the employee
        /// filter to this employee and locks it. If the vinculación or detail is missing, the
        /// exception skips the whole block, so the hidden field and the locking are left unchanged.
        /// </summary>
        private void CargarVinculacion(decimal CodEmpleado)
        {
            try
            {
                decimal CodVinculacion, CodVinculacionDetActual;

                using (VinculacionBD d = new VinculacionBD(Motor))
                {
                    CodVinculacion = d.ObtieneMaximaVinculacionActual(CodEmpleado);
                    if (CodVinculacion == -1)
                    {
                        throw new ApplicationException("El empleado no tiene una vinculacion activa.");
                    }
                }

                using (VinculacionDetBD d = new VinculacionDetBD(Motor))
                {
                    CodVinculacionDetActual = d.ObtenerVinculacionDetUltima(CodVinculacion);
                    if (CodVinculacionDetActual == 0) { throw new ApplicationException("El empleado no tiene detalle activo"); }

                    this.txtCodDependencia.Value = d.CodDependencia(CodVinculacion, CodVinculacionDetActual, DateTime.MinValue);
                }


                // The name lookup runs again for the code just set, so txtEmpleado matches
                // txtCodEmpleado.
                this.txtCodEmpleado.Text = CodEmpleado.ToString();
                this.txtCodEmpleado_TextChanged(null, null);
                this.txtCodEmpleado.Enabled = false;
                this.btnCodEmpleado.Enabled = false;
                this.txtEmpleado.Enabled = false;
            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// Reads the row by cell position: cell 3 holds the procedure code, cell 4 its state and
        /// cell 5 its current state, so the grid columns must keep this order.
        /// </summary>
        protected void dgTramiteFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {

                using (TramitePrc P = new TramitePrc(this.Motor))
                {
                    if (P.ValidarEstadoEmpleado(decimal.Parse(Motor.Certificado.Usuario)))
                    {
                        decimal CodTramiteEstado = decimal.Parse(e.Item.Cells[4].Text);
                        decimal CodTramiteActual = decimal.Parse(e.Item.Cells[5].Text);
                        string CodTramite = e.Item.Cells[3].Text;
                        TramiteDS.TRAMITE_TTRRow r = TramitePrc.Tramite();
                        switch ((long.Parse(this.ddlCodTramiteTipo.SelectedValue)))
                        {
                            case (long)EnumTramiteTipo.Incapacidad:
                                // An incapacity can be deleted only while cell 4 equals 1; the row
                                // sent to Eliminar then carries state 0.
                                if (CodTramiteEstado == 1)
                                {
                                    r.CODTRAMITE = decimal.Parse(CodTramite);
                                    r.CODTRAMITEESTADO = 0;
                                }
                                else
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El tramite se encuentra en proceso.'); </Script>");
                                    return;
                                }

                                break;
                            case (long)EnumTramiteTipo.Traslado:
                                // A transfer can be withdrawn only while its current state is
                                // Solicitud. The decimal is turned back into a long to compare it
                                // with the enum, so "3" becomes 3.
                                if (long.Parse(CodTramiteActual.ToString()) == (long)EnumTramiteEstado.Solicitud)
                                {
                                    r.CODTRAMITE = decimal.Parse(CodTramite);
                                    r.CODTRAMITEESTADO = (long)EnumTramiteEstado.FinalRechazado;
                                    r.CODTRAMITETIPO = (long)EnumTramiteTipo.Traslado;

                                    using (TramiteTrasladoPrc P1 = new TramiteTrasladoPrc(this.Motor))
                                    {
                                        // Before the delete, the transfer's history gets an entry
                                        // moving it from Solicitud to FinalRechazado, with the
                                        // state name from ObtenerEstado passed twice.
                                        P1.RegistrarEvolucion(r.CODTRAMITE, r.CODTRAMITEESTADO, P.ObtenerEstado(r.CODTRAMITEESTADO, r.CODTRAMITETIPO), P.ObtenerEstado(r.CODTRAMITEESTADO, r.CODTRAMITETIPO), (long)EnumTramiteEstado.Solicitud, -1, "");
                                    }
                                }
                                else
                                {
                                    Page.RegisterStartupScript("Ventana", "<script> alert('El tramite se encuentra en proceso.'); </Script>");
                                    return;
                                }

                                break;
                            // For any other type the row from TramitePrc.Tramite() goes to
                            // Eliminar without a code or state being set.
                            default:
                                break;
                        }

                        P.Eliminar(r);

                        // The grid is reloaded with the same filters, so the deleted or rejected
                        // row no longer shows as it did.
                        CargarDataGrid();
                    }
                    else
                    {
                        throw new ApplicationException("Acceso no permitido, empleado desvinculado de la entidad.");
                    }
                }

            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// Edits the procedure in cell 3 once ValidarEstadoEmpleado accepts the employee.
        /// Incapacities also store an edit-mode navigation state with a return address before
        /// redirecting; transfers go straight to their edit route.
        /// </summary>
        protected void dgTramiteFlt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                using (TramitePrc P = new TramitePrc(this.Motor))
                {
                    if (P.ValidarEstadoEmpleado(decimal.Parse(Motor.Certificado.Usuario)))
                    {
                        string CodTramite = e.Item.Cells[3].Text;
                        switch ((long.Parse(this.ddlCodTramiteTipo.SelectedValue)))
                        {
                            case (long)EnumTramiteTipo.Incapacidad:
                                this.Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=&Modo=U&TipoTramite=" + this.ddlCodTramiteTipo.SelectedValue + "&CodTramite=" + CodTramite + "&Origen=1");
                                Response.Redirect("Default.aspx?IdControl=TramiteIncapacidadUC&Modo=U&TipoTramite=" + ddlCodTramiteTipo.SelectedValue + "&CodTramite=" + CodTramite + "&Origen=1");

                                break;
                            case (long)EnumTramiteTipo.Traslado:
                                Response.Redirect("Tramite/Traslado/Editar?TipoTramite=" + this.ddlCodTramiteTipo.SelectedValue + "&CodTramite=" + CodTramite + "&Origen=" + 1);
                                break;
                            default:
                                this.Page.RegisterStartupScript("Ventana", "<script> alert('Debe seleccionar un tipo de tramite.'); </Script>");
                                break;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Acceso no permitido, empleado desvinculado de la entidad.");
                    }
                }

            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// The DataGrid raises ItemCommand for every command button, including Edit and Delete; the
        /// name check limits this handler to the Evolucion command.
        /// </summary>
        public void dgTramiteFlt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                if (e.CommandName.Equals("Evolucion"))
                {
                    string CodTramite = e.Item.Cells[3].Text;
                    // The navigation state stores the same address the redirect opens, so the
                    // evolution page can send the user back to this procedure.
                    this.Session["Navegar"] = new Navegar(enumModoNavegar.Editar, "Default.aspx?IdControl=TramiteEvolucionUC&TipoTramite=" + ddlCodTramiteTipo.SelectedValue + "&CodTramite=" + CodTramite ?? "");
                    Response.Redirect("Default.aspx?IdControl=TramiteEvolucionUC&TipoTramite=" + ddlCodTramiteTipo.SelectedValue + "&CodTramite=" + CodTramite ?? "");
                }
            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// Moves to the requested page and rebuilds the data from the current filter values,
        /// because the grid does not keep its data source between requests.
        /// </summary>
        private void dgTramiteFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                this.dgTramiteFlt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        /// <summary>
        /// Called directly with null arguments after the code is set in code. An empty or
        /// non-numeric code, or a code that ValidaEmpleado maps to an empty name, becomes a message
        /// in lblMensajes, and txtEmpleado keeps its old text.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                String _empleado = "";

                using (ClasesGeneralesBD t = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        _empleado = t.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        if (_empleado != "")
                        {
                            txtEmpleado.Text = _empleado;
                        }
                        else
                        {
                            throw new ApplicationException("El Empleado no existe.");
                        }
                    }
                    else
                    {
                        throw new ApplicationException("El Código del Empleado no es válido");
                    }
                }
            }
            catch (ApplicationException H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
            catch (Exception H)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, H, "EL", "TramiteFltUC");
            }
        }

        /// <summary>
        /// Fills the type list from TramiteTipoLsSel and adds a "0" item labelled "Seleccione una
        /// opción", so a type must be chosen on purpose.
        /// </summary>
        private void CargarTramiteTipo()
        {
            using (TramitePrc P = new TramitePrc(Motor))
            {
                TramiteTipoLsSel L = P.TramiteTipo(Motor);
                L.CargarDatos();
                L.AgregarItem("0", "Seleccione una opción", 0);
                ddlCodTramiteTipo.DataSource = L.DataSource;
                ddlCodTramiteTipo.DataTextField = L.DataTextField;
                ddlCodTramiteTipo.DataValueField = L.DataValueField;
                ddlCodTramiteTipo.DataBind();
            }
        }

        /// <summary>
        /// Fills the absence sub-type list the same way, with its own "0" item; that value is
        /// passed unchanged to FiltrarIncapacidadXHEL.
        /// </summary>
        private void CargarAusencias()
        {
            using (TramiteIncapacidadPrc P = new TramiteIncapacidadPrc(Motor))
            {
                AuseciasSubTipoLsSel L = P.AusenciaSubTipo(Motor);
                L.CargarDatos();
                L.AgregarItem("0", "Seleccione una opción", 0);
                ddlAusenciaSubTipo.DataSource = L.DataSource;
                ddlAusenciaSubTipo.DataTextField = L.DataTextField;
                ddlAusenciaSubTipo.DataValueField = L.DataValueField;
                ddlAusenciaSubTipo.DataBind();
            }
        }

        private void CargarTraslados()
        {
            using (TramiteTrasladoPrc P = new TramiteTrasladoPrc(Motor))
            {
                // CopyToDataTable throws InvalidOperationException when the sequence has no rows,
                // so at least one transfer type must exist. The list shows TRASLADOTIPO and posts
                // CODTRASLADOTIPO, which CargarDataGrid parses as a decimal.
                DataTable Lista = P.ObtenerTrasladoTipo().CopyToDataTable();
                ddlCodTrasladoTipo.DataSource = Lista;
                ddlCodTrasladoTipo.DataTextField = "TRASLADOTIPO";
                ddlCodTrasladoTipo.DataValueField = "CODTRASLADOTIPO";
                ddlCodTrasladoTipo.DataBind();
            }
        }
    }
}
