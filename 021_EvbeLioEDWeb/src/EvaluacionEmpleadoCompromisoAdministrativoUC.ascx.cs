/*
 * Lets a user create (Modo "I") or edit (Modo "U") one compromise of an employee inside an
 * evaluation and sequence, and manage the evidences attached to it. Page_Load reads the
 * evaluation, employee, sequence and compromise codes from the query string, fetches the
 * evaluation date, and uses its year to choose one of two rule sets: before 2011 or from 2011
 * onward. It then fills the evaluation, compromise-type and attribute dropdowns, and in update
 * mode loads the stored compromise and its evidence grid. btnAceptar_Click runs ValidaDatos, then
 * the year-specific score checks and the goal-date range check. It then inserts or updates through
 * EvalEmpleadoCompromisoBD and redirects to the filter control. Every data object receives the
 * Motor built in the Init handler, so the handler wiring in OnInit must happen before Load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.Web 
{
    /// <summary>
    /// The control plugs into the host through EVROLIN.HG.Web.IUserControl, which supplies Page
    /// access, RedireccionDesdeCRUD, MostrarMensajes and the Configuracion override used at the
    /// bottom of the class.
    /// </summary>
    public class EvaluacionEmpleadoCompromisoAdministrativoUC : EVROLIN.HG.Web.IUserControl
    {
        #region Variables globales

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtSecuencia;
        protected DropDownList ddlCodEvaluacion;
        protected DropDownList ddlCodAtributoTipo;
        protected DropDownList ddlCodAtributo;
        protected TextBox txtCompromisoEditado;
        protected TextBox txtMeta;
        protected TextBox txtFechaMeta;
        protected TextBox txtCriterio;
        protected TextBox txtPuntaje;
        protected TextBox txtCalificacion;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Button btnEvidencia;
        protected Label lblEvidencia;
        protected DataGrid dgEvaluacionEmpleadoCompromisoEvidencia;
        /// <summary>
        /// A second attribute dropdown declared by the markup; nothing in this class reads or binds
        /// it.
        /// </summary>
        protected DropDownList ddlCodAtributo1;
        protected Label lblCriterios;
        /// <summary>
        /// Holds the puntaje loaded by CargarDatos, so that btnAceptar_Click can subtract this
        /// compromise's old value from the stored totals before adding the new one.
        /// </summary>
        protected TextBox txtPuntajeAnt;
        /// <summary>
        /// Holds the calificación loaded by CargarDatos; it is used like txtPuntajeAnt, when the
        /// evaluation-wide calificación sum is rebuilt.
        /// </summary>
        protected TextBox txtCalificacionAnt;

        /// <summary>
        /// Created in the Init handler with the shared Motor and used to turn an employee code into
        /// the name shown in txtEmpleado.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// sModo ("I" or "U") and sEstado come from the query string on every request. sTipoE is
        /// passed along in every redirect as EVALUACIONMOTIVO. sCompromiso is written by
        /// Get_Compromiso.
        /// </summary>
        private string sModo, sEstado, sCompromiso, sTipoE;
        /// <summary>
        /// Despite its prefix this is a DateTime: the evaluation date read in Page_Load on every
        /// request, including postbacks.
        /// </summary>
        DateTime sFecha;
        /// <summary>
        /// Year of the evaluation date. It selects the rule set: below 2011 uses
        /// ValidaCalificacionLimite, and 2011 or later uses the integer and sum-to-100 checks in
        /// btnAceptar_Click.
        /// </summary>
        int iAnoFecha;
        private decimal dCalificacionAcumulada;
        /// <summary>
        /// Set in btnAceptar_Click to the evaluation's stored puntaje total minus this compromise's
        /// previous puntaje.
        /// </summary>
        private decimal dPuntajeAcumulado;

        #endregion

        #region Eventos

        /// <summary>
        /// Built in the Init handler from the session certificate and handed to every BD and
        /// list-selector object in the class, so it must exist before Page_Load runs.
        /// </summary>
        Motor Motor;

        /// <summary>
        /// Runs on every request. The antiforgery check, the query parameters, the script
        /// registration and the evaluation date are refreshed each time. The dropdowns and the
        /// record are loaded only on the first GET and then survive postbacks through view state.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Validación de seguridad de solicitudes
            try
            {
                // Only postbacks carry a form token to validate; the first GET renders the page
                // that will contain it.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The message is set, but the exception is rethrown, so the request still ends in
                // the error pipeline rather than rendering the control.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // These fields are not kept in view state, so they must be re-read from the query
            // string on every request, postbacks included.
            sModo = Page.Request.Params["Modo"];
            sEstado = Page.Request.Params["Estado"];
            sTipoE = Page.Request.Params["EVALUACIONMOTIVO"];
            // An evaluation in state "H" can be viewed but not saved, because the only save path
            // is btnAceptar.
            if (sEstado == "H")
            {
                btnAceptar.Enabled = false;
            }

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The client-side search writes the chosen code and name straight into these two
            // textboxes by their ClientIDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Runs on every request, not only the first, because iAnoFecha is a plain field that
            // would otherwise be 0 on postback and send btnAceptar_Click down the pre-2011 rules.
            // A missing or non-numeric CodEvaluacion throws here.
            using (EvaluacionEmpleado2BD evem2DB = new EvaluacionEmpleado2BD(Motor))
            {
                sFecha = Convert.ToDateTime(evem2DB.ObtenerFechaEvaluacion(decimal.Parse(Page.Request.Params["CodEvaluacion"])));
            }
            iAnoFecha = sFecha.Year;

            if (!Page.IsPostBack)
            {
                // Parsing normalises the code, so "0045" becomes "45". This matches the
                // decimal-based values bound into the dropdowns and queries. A missing parameter
                // throws.
                txtCodEmpleado.Text = decimal.Parse(Page.Request.Params["CodEmpleado"]).ToString() ?? "";
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                // The evaluation list is bound first and only then positioned on the requested
                // evaluation. If the value is absent, FindByValue returns null, IndexOf gives -1
                // and the selection is cleared.
                CargaEvaluacionesEmpleado();
                ddlCodEvaluacion.SelectedIndex = (ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(Page.Request.Params["CodEvaluacion"])));

                txtSecuencia.Text = decimal.Parse(Page.Request.Params["Secuencia"]).ToString() ?? "";

                // For evaluations dated 2011 or later, the type list is loaded with the key 3
                // passed to CompromisoTipoLsSel. The criterion field is hidden and pre-filled with
                // "No Aplica" so that ValidaDatos' required-criterion check still passes.
                if (iAnoFecha >= 2011)
                {
                    decimal claveTipoCompromiso = 3;
                    CompromisoTipoLsSel compTipoDB = new CompromisoTipoLsSel(Motor, false, claveTipoCompromiso);
                    compTipoDB.CargarDatos();
                    ddlCodAtributoTipo.DataSource = compTipoDB.DataSource;
                    ddlCodAtributoTipo.DataTextField = compTipoDB.DataTextField;
                    ddlCodAtributoTipo.DataValueField = compTipoDB.DataValueField;
                    ddlCodAtributoTipo.DataBind();

                    // Must come after the type dropdown is bound, because CargaAtributos reads
                    // ddlCodAtributoTipo.SelectedItem to decide which attributes to load.
                    CargaAtributos();
                    txtCriterio.Text = "No Aplica";
                    lblCriterios.Visible = false;
                    txtCriterio.Visible = false;
                }
                else
                {
                    // Older evaluations list types without the key filter and keep the criterion
                    // field visible, so the user must type one.
                    CompromisoTipoLsSel compTipoDB = new CompromisoTipoLsSel(Motor, false);
                    compTipoDB.CargarDatos();
                    ddlCodAtributoTipo.DataSource = compTipoDB.DataSource;
                    ddlCodAtributoTipo.DataTextField = compTipoDB.DataTextField;
                    ddlCodAtributoTipo.DataValueField = compTipoDB.DataValueField;
                    ddlCodAtributoTipo.DataBind();

                    CargaAtributos();
                    lblCriterios.Visible = true;
                    txtCriterio.Visible = true;
                }

                // Only an existing compromise can own evidences, so the evidence label, button and
                // grid are revealed just in update mode. In insert mode there is no compromise
                // code yet.
                if (sModo == "U")
                {
                    string sCodEvaluacion = Page.Request.Params["CodEvaluacion"];
                    string sCodEmpleado = Page.Request.Params["CodEmpleado"];
                    string sSecuencia = Page.Request.Params["Secuencia"];
                    string sCodCompromiso = Page.Request.Params["dCodCompromiso"];


                    // Both calls parse the four query values themselves. A missing dCodCompromiso
                    // throws here, outside the try blocks inside CargarDatos and
                    // CargarDataGridEvidencia.
                    CargarDatos(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodCompromiso));
                    CargarDataGridEvidencia(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodCompromiso));
                    lblEvidencia.Visible = true;
                    btnEvidencia.Visible = true;
                    dgEvaluacionEmpleadoCompromisoEvidencia.Visible = true;

                }

            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init.
        /// Reversing them would attach EvaluacionEmpleadoAtributoUC_Init too late, and Motor would
        /// stay null for Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            ddlCodAtributoTipo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAtributoTipo_SelectedIndexChanged);
            ddlCodAtributo.SelectedIndexChanged += new System.EventHandler(this.ddlCodAtributo_SelectedIndexChanged);
            btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            btnEvidencia.Click += new System.EventHandler(this.btnEvidencia_Click);
            dgEvaluacionEmpleadoCompromisoEvidencia.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand);
            dgEvaluacionEmpleadoCompromisoEvidencia.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand);
            dgEvaluacionEmpleadoCompromisoEvidencia.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgEvaluacionEmpleadoCompromisoEvidencia_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionEmpleadoAtributoUC_Init);
        }

        #endregion


        /// <summary>
        /// Cells 2 to 6 of the clicked row hold evaluation, employee, sequence, compromise and
        /// evidence codes in that order, so the grid's column layout in the markup must keep these
        /// positions.
        /// </summary>
        private void dgEvaluacionEmpleadoCompromisoEvidencia_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodCompromiso = e.Item.Cells[5].Text;
            string sCodEvidencia = e.Item.Cells[6].Text;
            try
            {
                // Eliminar la evidencia.
                using (EvalEmpleadoEvidencia evid = new EvalEmpleadoEvidencia(Motor))
                {
                    // Borrar returns the number of rows removed. Only exactly 1 counts as success;
                    // 0 or more than 1 both give the "NO se ha borrado" message.
                    int ej = evid.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodCompromiso), decimal.Parse(sCodEvidencia));
                    if (ej == 1)
                    {
                        MostrarMensajes("Se ha borrado con éxito la evidencia" + sCodEvidencia, EVROLIN.HG.Comun.ExcepcionTipo.Informativa);
                    }
                    else
                    {
                        MostrarMensajes("NO se ha borrado la evidencia" + sCodEvidencia, EVROLIN.HG.Comun.ExcepcionTipo.Informativa);
                    }
                    // The grid is rebound whatever the delete outcome, so the page shows the
                    // current evidences; the return leaves before the catch blocks.
                    CargarDataGridEvidencia(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodCompromiso));
                    return;
                }
            }

            catch (ApplicationException eApp)
            {
                // An ApplicationException shows only its Message; any other exception shows its
                // full ToString, including the stack trace. This split repeats in every handler of
                // the class.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);
                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);
                lblMensajes.Text = ey.ToString();
            }

        }


        /// <summary>
        /// Reads the same five key cells as the delete handler and opens the evidence control in
        /// update mode for that evidence.
        /// </summary>
        private void dgEvaluacionEmpleadoCompromisoEvidencia_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string sCodEvaluacion = e.Item.Cells[2].Text;
            string sCodEmpleado = e.Item.Cells[3].Text;
            string sSecuencia = e.Item.Cells[4].Text;
            string sCodCompromiso = e.Item.Cells[5].Text;
            string sCodEvidencia = e.Item.Cells[6].Text;

            // The current PathAndQuery is stored with Navegar in "entrar" mode, so the evidence
            // control has a return address back to this compromise.
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.entrar, Request.Url.PathAndQuery);
            // Parameter names here are prefixed (sCodEvaluacion, sCodigoCompromiso, sModo) because
            // that is what the evidence control reads. Response.Redirect ends the current
            // response, so nothing after it runs.
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoEvidenciaUC&sCodEvaluacion=" + sCodEvaluacion + "&sCodEmpleado=" + sCodEmpleado + "&sSecuencia=" + sSecuencia + "&sCodigoCompromiso=" + sCodCompromiso + "&sModo=U&sCodigoEvidencia=" + sCodEvidencia + "&EVALUACIONMOTIVO=" + sTipoE);
        }

        /// <summary>
        /// Header, footer and separator rows have no delete link, so only Item and AlternatingItem
        /// rows are touched; the cast would fail if cmdEliminar were missing from a data row.
        /// </summary>
        private void dgEvaluacionEmpleadoCompromisoEvidencia_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item | e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                // Adds a client-side confirmation to each delete link, so DeleteCommand posts back
                // only after the user accepts.
                cmdEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                cmdEliminar.Enabled = true;
            }

        }

        /// <summary>
        /// Fills the form from the one stored compromise matching the four keys. It is called only
        /// from Page_Load in update mode, after the type dropdown has been bound.
        /// </summary>
        private void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodCompromiso)
        {
            try
            {
                EvaluacionEmpleadoCompromisoFiltroDs.filtroDataTable dt;
                using (EvalEmpleadoCompromisoBD evalComp = new EvalEmpleadoCompromisoBD(Motor))
                {
                    // Note the argument order here: evaluation, employee, compromise, sequence. It
                    // differs from this method's own parameter order.
                    evalComp.SeleccionarFiltro(dCodEvaluacion, dCodEmpleado, dCodCompromiso, dSecuencia);
                    dt = (EvaluacionEmpleadoCompromisoFiltroDs.filtroDataTable)evalComp.GetDataSourceFiltro;
                }

                // Exactly one row is required. Zero rows, or an ambiguous match of several, shows
                // the not-found message and disables saving, leaving the form at its defaults.
                if (dt.Rows.Count == 1)
                {
                    EvaluacionEmpleadoCompromisoFiltroDs.filtroRow dr = (EvaluacionEmpleadoCompromisoFiltroDs.filtroRow)dt.Rows[0];

                    txtCodEmpleado.Text = dr.CODEMPLEADO.ToString();
                    // The type must be selected before CargaAtributos runs, since that call
                    // rebinds ddlCodAtributo with the attributes of the selected type; only then
                    // can the stored attribute be selected.
                    ddlCodAtributoTipo.SelectedIndex = ddlCodAtributoTipo.Items.IndexOf(ddlCodAtributoTipo.Items.FindByValue(dr.CODCOMPROMISOTIPO.ToString()));
                    CargaAtributos();

                    // If the type has no attributes, CargaAtributos has emptied the list and there
                    // is nothing to select.
                    if (ddlCodAtributo.Items.Count >= 1)
                    {
                        ddlCodAtributo.SelectedIndex = ddlCodAtributo.Items.IndexOf(ddlCodAtributo.Items.FindByValue(dr.CODATRIBUTO.ToString()));

                    }

                    txtCompromisoEditado.Text = dr.COMPROMISO.ToString();
                    txtMeta.Text = dr.META.ToString();
                    // ToShortDateString uses the server culture; ValidaDatos later re-checks this
                    // text with EsFecha and DateTime.Parse reads it back on save.
                    txtFechaMeta.Text = dr.FECHAMETA.ToShortDateString();

                    // HabilitaCalificaciones may force both score boxes to "0" for a
                    // non-calificable type. Running it before the next two lines lets the stored
                    // values replace that 0 in the form.
                    HabilitaCalificaciones();

                    txtCalificacion.Text = dr.CALIFICACION.ToString();
                    txtPuntaje.Text = dr.PUNTAJE.ToString();
                    // Snapshots of the loaded scores. btnAceptar_Click subtracts them from the
                    // stored totals. For example, a stored sum of 70 that includes this
                    // compromise's 20 gives 50 for the others.
                    txtCalificacionAnt.Text = txtCalificacion.Text;
                    txtPuntajeAnt.Text = txtPuntaje.Text;

                    txtCriterio.Text = dr.CRITERIOS.ToString();
                }
                else
                {
                    lblMensajes.Text = "No se ha encontrado información sobre el compromiso";
                    btnAceptar.Enabled = false;
                }
            }
            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);
                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);
                lblMensajes.Text = ey.ToString();
            }

        }

        /// <summary>
        /// The Motor depends on the "Certificado" stored in session. If it is absent, the cast
        /// yields null and the Motor is built with no certificate.
        /// </summary>
        private void EvaluacionEmpleadoAtributoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }


        /// <summary>
        /// Save path. It validates the form, then applies either the pre-2011 limit rules or the
        /// 2011+ integer and sum-to-100 rules. It checks the goal date against the evaluation's
        /// period and finally inserts or updates. Every failure writes lblMensajes and leaves the
        /// page on screen.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            // Both flags must end true for anything to be written: bCalificacionValida covers the
            // score rules and bLancalificacionValidas the range checks.
            bool bCalificacionValida = false, bLancalificacionValidas = false;
            decimal dSumaCalificacionControlInterno;
            dSumaCalificacionControlInterno = 0;

            try
            {
                // ValidaDatos writes its own message and returns false on the first problem, so
                // nothing below runs for an incomplete form.
                if (ValidaDatos())
                {
                    if (iAnoFecha < 2011)
                    {
                        // Before 2011 the whole score decision is delegated to
                        // ValidaCalificacionLimite, which also sets the message; the range flag is
                        // simply set true.
                        bCalificacionValida = ValidaCalificacionLimite();
                        bLancalificacionValidas = true;
                    }
                    else
                    {
                        // From 2011 both scores must be whole numbers: "12.5" or "" makes
                        // int.Parse throw. That is rethrown as a plain Exception, so the outer
                        // catch shows its ToString.
                        try
                        {
                            int isNumeric = int.Parse(txtPuntaje.Text);
                            int isNumeric2 = int.Parse(txtCalificacion.Text);
                        }
                        catch (Exception)
                        {
                            throw new Exception("Los campos puntaje y calificación deben ser enteros");
                        }

                        using (EvalEmpleadoCompromisoBD ev = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            // The calificación total is taken per evaluation and employee, without
                            // the sequence, minus this compromise's previous value. For example, a
                            // total of 70 less an old 20 leaves 50, so a new calificación of 40
                            // gives 90 and passes, while 60 gives 110 and fails below.
                            dSumaCalificacionControlInterno = ev.Get_MaximaCalificacionSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"])) - decimal.Parse(txtCalificacionAnt.Text);
                            // The puntaje total, unlike the calificación total, is scoped to the
                            // sequence as well, and this compromise's old puntaje is removed from
                            // it in the same way.
                            dPuntajeAcumulado = ev.Get_MaximaPuntajeSecuencia(decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["Secuencia"])) - decimal.Parse(txtPuntajeAnt.Text);
                        }

                        string sCal = "";
                        using (EvalEmpleadoCompromisoBD ev = new EvalEmpleadoCompromisoBD(Motor))
                        {
                            // Get_EsCalificable returns "S" for types that take scores and "N" for
                            // those that do not. This check compares with exact case, while the
                            // other methods also accept "s".
                            sCal = ev.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                        }

                        // && binds tighter than ||, so this reads (0 < puntaje ≤ 100) or a
                        // non-calificable type. For example, puntaje 0 passes only when sCal is
                        // "N"; puntaje 101 fails for either type.
                        if (decimal.Parse(txtPuntaje.Text) > 0 && (decimal.Parse(txtPuntaje.Text) <= 100) || sCal == "N")
                        {

                            bCalificacionValida = true;
                            bLancalificacionValidas = true;
                        }
                        else
                        {
                            lblMensajes.Text = "El Puntaje no es válido. Verifique";
                            bLancalificacionValidas = false;
                        }

                        // Each later check that fails overwrites lblMensajes, so when several
                        // rules fail only the last one's message is shown, but any failure clears
                        // the flag.
                        if (txtCalificacion.Text != "" && (decimal.Parse(txtCalificacion.Text) < 0 || decimal.Parse(txtCalificacion.Text) > 100) && sCal == "S")
                        {
                            lblMensajes.Text = "La Calificación no es válida. Verifique";
                            bLancalificacionValidas = false;
                        }
                        // Applies to both types. For example, calificación 60 with puntaje 50
                        // fails.
                        if (decimal.Parse(txtCalificacion.Text) > decimal.Parse(txtPuntaje.Text))
                        {
                            lblMensajes.Text = "La Calificación no puede ser superior al puntaje";
                            bLancalificacionValidas = false;
                        }

                        // The new calificación plus the other compromises' calificaciones may not
                        // exceed 100 for the evaluation.
                        if ((decimal.Parse(txtCalificacion.Text) + dSumaCalificacionControlInterno) > 100)
                        {
                            bCalificacionValida = false;
                            lblMensajes.Text = "La Suma de todas las Calificaciones de la Evaluación es superior a 100. Verifique";
                            bLancalificacionValidas = false;
                        }

                        // The same 100 ceiling for puntaje, using the sequence-scoped total
                        // computed above.
                        if ((decimal.Parse(txtPuntaje.Text) + dPuntajeAcumulado) > 100)
                        {
                            bCalificacionValida = false;
                            lblMensajes.Text = "La Suma de todos los Puntajes de la Evaluación es superior a 100. Verifique";
                            bLancalificacionValidas = false;

                        }

                    }

                    // Both flags are required. On the pre-2011 path the second flag is already
                    // true, so only ValidaCalificacionLimite's result decides.
                    if (bCalificacionValida & bLancalificacionValidas)
                    {
                        // Si pasa la validación 
                        bool bFechaMetaValida = false;

                        using (EvaluacionBD eva = new EvaluacionBD(Motor))
                        {
                            // The goal date typed by the user must fall inside the selected
                            // evaluation's period; the text is passed as entered and interpreted
                            // by EvaluacionBD.
                            bFechaMetaValida = eva.ValidaFechaBetweenEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), txtFechaMeta.Text);
                        }

                        if (bFechaMetaValida)
                        {
                            // Starts true, so a compromise saved with calificación 0 skips the
                            // evidence count and is written directly.
                            bool bTodoOK = true;
                            using (EvalEmpleadoCompromisoBD evalComp = new EvalEmpleadoCompromisoBD(Motor))
                            {

                                if (sModo == "I")
                                {
                                    // Contador para el compromiso
                                    decimal iCodigoCompromiso = decimal.Parse(evalComp.Get_CodigoCompromiso(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text.ToString()))
                                        .ToString());
                                    // An empty result means neither an attribute list nor edited
                                    // text was available. Get_Compromiso has then set the message,
                                    // and nothing is inserted.
                                    string sCompromiso = Get_Compromiso();
                                    if (sCompromiso != "")
                                    {
                                        // "N" when the compromise text equals the selected type's
                                        // own text, otherwise "S"; this flag is stored with the
                                        // compromise.
                                        string sEsEstandar = ValidaSiEsEstandar(sCompromiso);

                                        decimal dCodigoCompromiso;
                                        dCodigoCompromiso = decimal.Parse(Get_CodigoCompromiso().ToString());

                                        // Evidences are required only when a positive calificación
                                        // is being saved; a calificación of 0 needs none.
                                        if (decimal.Parse(txtCalificacion.Text.ToString()) > 0)
                                        {
                                            using (EvalEmpleadoEvidencia evidencia = new EvalEmpleadoEvidencia(Motor))
                                            {
                                                int num = 0;

                                                num = evidencia.GetNumeroEvidencias
                                                    (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                        decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), iCodigoCompromiso);

                                                // With no evidences the insert is blocked and the
                                                // message explains why.
                                                if (num <= 0)
                                                {
                                                    lblMensajes.Text = "No se han encontrado evidencias para el compromiso";
                                                    bTodoOK = false;
                                                }
                                                else { bTodoOK = true; }

                                            }

                                            // For 2011+ evaluations the accumulated calificación
                                            // for this compromise, plus the new one, must stay
                                            // within the puntaje. For example, 30 plus 25 is 55,
                                            // which exceeds a puntaje of 50, and the thrown
                                            // ApplicationException surfaces as the message.
                                            if (iAnoFecha >= 2011)
                                            {
                                                using (EvalEmpleadoCompromisoBD evalCompA = new EvalEmpleadoCompromisoBD(Motor))
                                                {
                                                    dSumaCalificacionControlInterno = evalCompA.ObtenerCalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedValue),
                                                  decimal.Parse(txtCodEmpleado.Text), iCodigoCompromiso, decimal.Parse(txtSecuencia.Text));
                                                    // es siempre indiferente del tipo de compromiso.
                                                    if ((dSumaCalificacionControlInterno + decimal.Parse(txtCalificacion.Text) > decimal.Parse(txtPuntaje.Text)))
                                                        throw new ApplicationException("La calificación supera el valor del puntaje asignado");
                                                }

                                            }
                                        }
                                        // Reached with bTodoOK false only when the evidence count
                                        // above was 0.
                                        if (bTodoOK)
                                        {


                                            // Insertar takes the values in this fixed order, with
                                            // the literal "observaciones" as the last argument. A
                                            // return of 1 means exactly one row was written.
                                            int iValor = evalComp.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                                decimal.Parse(txtCodEmpleado.Text.ToString()),
                                                                decimal.Parse(txtSecuencia.Text.ToString()),
                                                                iCodigoCompromiso,
                                                                decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                                decimal.Parse(ddlCodAtributo.SelectedValue.ToString()),
                                                                sCompromiso,
                                                                sEsEstandar,
                                                                txtMeta.Text,
                                                                DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                                txtCriterio.Text,
                                                                decimal.Parse(txtPuntaje.Text.ToString()),
                                                                decimal.Parse(txtCalificacion.Text.ToString()),
                                                                "observaciones");

                                            // On success, control returns to the employee's
                                            // compromise filter list in update mode for the same
                                            // evaluation, employee and sequence; sModo tells
                                            // RedireccionDesdeCRUD which operation finished.
                                            if (iValor == 1)
                                            {
                                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&EVALUACIONMOTIVO=" + sTipoE + "&Secuencia=" + txtSecuencia.Text.ToString(), null, "S", sModo);
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "No se ha insertado el compromiso";
                                            }
                                        }
                                    }

                                }

                                // A separate if rather than else: in insert mode sModo is "I", so
                                // this block is skipped, and any other mode value writes nothing.
                                if (sModo == "U")
                                {
                                    // Se requiere que el compromisos al cual se le quiere actualizar la calificación tenga por lo menos una evidencia
                                    if (decimal.Parse(txtCalificacion.Text.ToString()) > 0)
                                    {
                                        using (EvalEmpleadoEvidencia evid = new EvalEmpleadoEvidencia(Motor))
                                        {
                                            int num = 0;
                                            num = evid.GetNumeroEvidencias
                                                (decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text),
                                                    decimal.Parse(Page.Request.Params["dCodCompromiso"]));

                                            if (num <= 0)
                                            {
                                                lblMensajes.Text = "No se han encontrado evidencias para el compromiso";
                                                bTodoOK = false;
                                            }
                                            else { bTodoOK = true; }
                                        }
                                    }

                                    if (bTodoOK)
                                    {
                                        // In update mode the compromise code comes from the query
                                        // string, not from Get_CodigoCompromiso, so the stored key
                                        // never changes on edit.
                                        decimal iCodigoCompromiso = decimal.Parse(Page.Request.Params["dCodCompromiso"]);
                                        string sCompromiso = Get_Compromiso();

                                        // The 2011+ update repeats the
                                        // accumulated-calificación-versus-puntaje rule from the
                                        // insert path before writing.
                                        if (iAnoFecha >= 2011)
                                        {
                                            using (EvalEmpleadoCompromisoBD evalCompA = new EvalEmpleadoCompromisoBD(Motor))
                                            {
                                                dSumaCalificacionControlInterno = evalCompA.ObtenerCalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedValue),
                                              decimal.Parse(txtCodEmpleado.Text), iCodigoCompromiso, decimal.Parse(txtSecuencia.Text));
                                                // es siempre indiferente del tipo de compromiso.
                                                if ((dSumaCalificacionControlInterno + decimal.Parse(txtCalificacion.Text) > decimal.Parse(txtPuntaje.Text)))
                                                    throw new ApplicationException("La calificación supera el valor del puntaje asignado");

                                                // Recomputed from the current form, so changing the
                                                // text or the type on edit can change whether the
                                                // compromise counts as standard.
                                                string sEsEstandarA = ValidaSiEsEstandar(sCompromiso);

                                                // Update runs through the outer evalComp, not
                                                // evalCompA; both share the same Motor.
                                                int iValorA = evalComp.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                decimal.Parse(txtCodEmpleado.Text.ToString()),
                                                decimal.Parse(txtSecuencia.Text.ToString()),
                                                iCodigoCompromiso,
                                                decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()),
                                                sCompromiso,
                                                sEsEstandarA,
                                                txtMeta.Text,
                                                DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                txtCriterio.Text,
                                                decimal.Parse(txtPuntaje.Text.ToString()),
                                                decimal.Parse(txtCalificacion.Text.ToString()));

                                                if (iValorA == 1)
                                                {
                                                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&EVALUACIONMOTIVO=" + sTipoE + "&Secuencia=" + txtSecuencia.Text.ToString(), null, "S", sModo);
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "No se ha Actualizado el compromiso";
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // Pre-2011 update: ValidaCalificacionLimite has
                                            // already approved the scores, so only the standard
                                            // flag is recomputed before writing.
                                            string sEsEstandar = ValidaSiEsEstandar(sCompromiso);

                                            decimal dCodigoCompromiso;
                                            dCodigoCompromiso = decimal.Parse(Get_CodigoCompromiso().ToString());

                                            int iValor = evalComp.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()),
                                                    decimal.Parse(txtCodEmpleado.Text.ToString()),
                                                    decimal.Parse(txtSecuencia.Text.ToString()),
                                                    iCodigoCompromiso,
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()),
                                                    decimal.Parse(ddlCodAtributo.SelectedItem.Value.ToString()),
                                                    sCompromiso,
                                                    sEsEstandar,
                                                    txtMeta.Text,
                                                    DateTime.Parse(txtFechaMeta.Text.ToString()),
                                                    txtCriterio.Text,
                                                    decimal.Parse(txtPuntaje.Text.ToString()),
                                                    decimal.Parse(txtCalificacion.Text.ToString()));

                                            if (iValor == 1)
                                            {
                                                RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&Modo=U&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&CodEmpleado=" + txtCodEmpleado.Text.ToString() + "&EVALUACIONMOTIVO=" + sTipoE + "&Secuencia=" + txtSecuencia.Text.ToString(), null, "S", sModo);
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "No se ha Actualizado el compromiso";
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        else
                        {
                            // Shown when ValidaFechaBetweenEvaluacion rejects the goal date;
                            // nothing has been written at this point.
                            lblMensajes.Text = "La fecha de la meta no se encuentra dentro de la fecha Inicial y de Cierre de la evaluación.";
                        }
                    }


                }

            }
            catch (ApplicationException eApp)
            {
                // Catches the ApplicationException raised by the accumulated-calificación checks
                // as well as any BD error; the message replaces any earlier validation text.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
            }
        }

        /// <summary>
        /// Compares against the selected type's display text, not the attribute's. For example, if
        /// the compromise text exactly matches the type's name, it is "N" (not standard); any other
        /// text gives "S".
        /// </summary>
        public string ValidaSiEsEstandar(string compromiso)
        {
            if (ddlCodAtributoTipo.SelectedItem.Text == compromiso)
            {
                return "N";
            }
            else
            {
                return "S";
            }
        }

        /// <summary>
        /// Returns 0 when the attribute list is empty; otherwise it returns the selected type's
        /// value parsed as int, so a non-integer value throws.
        /// </summary>
        public int Get_CodigoCompromiso()
        {
            int iCodigo = 0;

            if (ddlCodAtributo.Items.Count == 0)
            {
                iCodigo = 0;
            }
            else
            {
                iCodigo = int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString());
            }

            return iCodigo;
        }

        /// <summary>
        /// Chooses the compromise text in this priority: typed text in txtCompromisoEditado wins,
        /// whether or not attributes exist; the selected attribute's text is used only when nothing
        /// was typed. When neither exists, the method returns "" with an error message.
        /// </summary>
        public string Get_Compromiso()
        {
            if (ddlCodAtributo.Items.Count == 0 && txtCompromisoEditado.Text == "") 
            {
                //Error
                sCompromiso = "";
                lblMensajes.Text = "No se encontraron compromisos para el tipo de compromiso, ni se ha editado un compromiso en particular";
            }
            else if (ddlCodAtributo.Items.Count == 0 && txtCompromisoEditado.Text != "")
            {
                // Administrativo
                sCompromiso = txtCompromisoEditado.Text;
            }
            else if (ddlCodAtributo.Items.Count != 0 && txtCompromisoEditado.Text != "")
            {
                // Administrativo
                sCompromiso = txtCompromisoEditado.Text;
            }
            else if (ddlCodAtributo.Items.Count != 0 && txtCompromisoEditado.Text == "")
            {
                //Estandar
                sCompromiso = ddlCodAtributo.SelectedItem.ToString();
            }

            // The four conditions above cover every combination, so sCompromiso is always set
            // here. Text longer than 254 characters is cut to 254 and written back to the textbox.
            // For example, 300 characters become the first 254, though ValidaDatos accepts up to
            // 500.
            if (sCompromiso.Length > 254)
            {
                sCompromiso = sCompromiso.Substring(0, 254);
                txtCompromisoEditado.Text = sCompromiso;
            }

            return sCompromiso;
        }

        /// <summary>
        /// A new type means a new attribute list and possibly different score editability, both
        /// handled inside CargaAtributos.
        /// </summary>
        private void ddlCodAtributoTipo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            CargaAtributos();
        }

        /// <summary>
        /// The name lookup runs only for a non-empty numeric code. The checks then decide the
        /// message: "abc" gives the invalid-code message, a numeric code with no match gives "El
        /// Empleado no existe", and a match shows the name and reloads that employee's evaluations.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";

            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sDescripcion = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            // The name and message are cleared first, so a failed lookup never leaves a previous
            // employee's name on screen.
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sEvaluacion = "";

            if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sEvaluacion = "El Código del Empleado no es válido";

            if (sEvaluacion == "" && txtCodEmpleado.Text != "")
            {
                if (sDescripcion == "") sEvaluacion = "El Empleado no existe";
                else
                {
                    txtEmpleado.Text = sDescripcion;
                    CargaEvaluacionesEmpleado();
                }

            }

            lblMensajes.Text = sEvaluacion;
        }

        /// <summary>
        /// Rebinds the evaluation dropdown with the employee's evaluations. Both callers reach this
        /// only with a numeric code, either parsed in Page_Load or checked with EsNumero, because
        /// the code is concatenated into the selector's condition.
        /// </summary>
        private void CargaEvaluacionesEmpleado()
        {
            EvaluacionLsSel evaLsSel = new EvaluacionLsSel(Motor, false);
            evaLsSel.Condicion = "CodEmpleado=" + txtCodEmpleado.Text;
            evaLsSel.CargarDatos();
            ddlCodEvaluacion.DataSource = evaLsSel.DataSource;
            ddlCodEvaluacion.DataTextField = evaLsSel.DataTextField;
            ddlCodEvaluacion.DataValueField = evaLsSel.DataValueField;
            ddlCodEvaluacion.DataBind();
        }

        /// <summary>
        /// Refreshes score editability for the selected type, then rebinds the attribute list.
        /// Callers must bind ddlCodAtributoTipo first, since SelectedItem is read without a null
        /// check; the catch blocks turn any failure into a message.
        /// </summary>
        private void CargaAtributos()
        {
            try
            {
                HabilitaCalificaciones();

                string sCodEmpleadoCargoEmpresa = "";
                string sCodEmpleadoCargo = "";
                // The employee's cargo codes are read only when an employee is shown and at least
                // one evaluation is listed, since both inputs come from those controls.
                if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "")
                {
                    if (ddlCodEvaluacion.Items.Count != 0)
                    {
                        using (EvaluacionEmpleado2BD ev2 = new EvaluacionEmpleado2BD(Motor))
                        {
                            sCodEmpleadoCargoEmpresa = ev2.LeeCodCargoEmpresa
                              (decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
                            sCodEmpleadoCargo = ev2.LeeCodCargo(sCodEmpleadoCargoEmpresa);
                        }
                    }
                }

                EvaluacionDesempeno evalDes = new EvaluacionDesempeno(Motor);
                // Get_AtributosCompromiso returns a value placed inside an SQL IN (...) list, so
                // it is expected to be a comma-separated list of attribute type codes for the
                // selected type.
                string CodAtrib = evalDes.Get_AtributosCompromiso(int.Parse(ddlCodAtributoTipo.SelectedItem.Value));

                AtributoCompromisoLsSel atrib = new AtributoCompromisoLsSel(Motor, false);

                // An empty code list means the type has no attributes. The combo is then emptied,
                // so that Get_Compromiso and Get_CodigoCompromiso see zero items.
                if (CodAtrib.Length >= 1)
                {

                    atrib.Condicion = " CodAtributoTipo in (" + CodAtrib + ")";
                    atrib.CargarDatos();
                    ddlCodAtributo.DataSource = atrib.DataSource;
                    ddlCodAtributo.DataTextField = atrib.DataTextField;
                    ddlCodAtributo.DataValueField = atrib.DataValueField;
                    ddlCodAtributo.DataBind();
                }
                else
                {
                    LimpiaCombo();
                }

            }
            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
            }
        }

        //Valida el puntaje y la calificación contra el puntaje límite
        public bool ValidaCalificacionLimite()
        {
            // Used only by pre-2011 evaluations. Checks run in a fixed order: calificable type,
            // configured limit, puntaje within the limit, puntaje above 0, calificación within
            // puntaje, and puntaje within the remaining maximum. The first failure sets the
            // message and returns false.
            try
            {
                //verifica si el tipo de compromiso seleccionado es calificable
                string sCalificable = "";
                using (EvalEmpleadoCompromisoBD evalCompCali = new EvalEmpleadoCompromisoBD(Motor))
                {
                    sCalificable = evalCompCali.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                }

                // Accepts both "S" and "s" as calificable, unlike the 2011+ branch of
                // btnAceptar_Click.
                if (sCalificable == "S" | sCalificable == "s")
                {
                    //Opción de calificación para el tipo seleccionado
                    decimal dCalificacionLimite; 
                    dCalificacionLimite = 0;

                    using (EvalEmpleadoCompromisoBD evalCalLim = new EvalEmpleadoCompromisoBD(Motor))
                    {
                        // The limit is per compromise type, read from the selected type's value.
                        dCalificacionLimite = decimal.Parse(evalCalLim.Get_CalificaionLimite(int.Parse(ddlCodAtributoTipo.SelectedValue)).ToString());
                    }
                    //Si la calificación límite es 0, no se ha parametrizado la calificación límite para el tipo que sea, impidiendo la creación del compromiso
                    if (dCalificacionLimite == 0)
                    {
                        lblMensajes.Text = "No se encuentra parametrizado el límite Superior de calificación para el compromiso. Imposible insertar";
                        return false;
                    }

                    //Compara la calificación y el puntaje dado contra la calificación límite
                    decimal iCali, iPun, iCaliT, iCaliMaxima, iPuntajeCompromiso, dCodCompromiso; 
                    iCali = decimal.Parse(txtCalificacion.Text);
                    iPun = decimal.Parse(txtPuntaje.Text);

                    // For example, with a limit of 40 a puntaje of 45 is rejected here, even
                    // though the message speaks of the calificación.
                    if (iPun <= dCalificacionLimite)
                    {
                        if (iPun > 0)
                        {
                            if (iCali <= iPun)
                            {
                                //buscar las calificaciones ingresadas

                                using (EvalEmpleadoCompromisoBD evalCalfAcumulada = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    // The calificación already recorded for this evaluation,
                                    // employee and sequence feeds GetCalificacionMaxima, which
                                    // returns the highest puntaje still allowed.
                                    iCaliT = evalCalfAcumulada.GetCalificacionControlInterno(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                      decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()));
                                }

                                //Calificaccion máxima
                                using (EvalEmpleadoCompromisoBD evalCalfMax = new EvalEmpleadoCompromisoBD(Motor))
                                {
                                    iCaliMaxima = evalCalfMax.GetCalificacionMaxima(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                      decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()), iCaliT);
                                }
                                //Si es actualización hay que obtener el puntaje sumandolo haci se puede volver a editar
                                if (sModo == "U")
                                {

                                    // When editing, this compromise's own stored puntaje is added
                                    // back to the allowance so it is not counted against itself.
                                    // For example, a remaining 10 plus a stored 30 lets 30 be
                                    // saved again.
                                    dCodCompromiso = decimal.Parse(Page.Request.Params["dCodCompromiso"]);
                                    using (EvalEmpleadoCompromisoBD evalActPuntaje = new EvalEmpleadoCompromisoBD(Motor))
                                    {
                                        iPuntajeCompromiso = evalActPuntaje.GetPuntajeCompromiso(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),
                                          decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text.ToString()), dCodCompromiso);
                                    }

                                    // Both branches give the same sum; in either case the
                                    // allowance becomes the remaining maximum plus this
                                    // compromise's stored puntaje.
                                    if (iCaliMaxima == 0)
                                    {
                                        iCaliMaxima = iPuntajeCompromiso;
                                    }
                                    else
                                    {
                                        iCaliMaxima = iCaliMaxima + iPuntajeCompromiso;
                                    }
                                }

                                // For example, with an allowance of 40, a puntaje of 40 passes and
                                // 41 is rejected with the allowance shown in the message.
                                if (iPun <= iCaliMaxima)
                                {
                                    return true;
                                }
                                else
                                {
                                    lblMensajes.Text = "El puntaje supera el puntaje máximo. El máximo puntaje puede pude ser menor o igual a : " + iCaliMaxima.ToString();
                                    return false;
                                }

                            }
                            else
                            {
                                lblMensajes.Text = "La calificación no pude ser mayor al puntaje";
                                return false;

                            }

                        }
                        else
                        {
                            lblMensajes.Text = "El puntaje, no puede ser inferior menor o igual a 0";
                            return false;
                        }

                    }
                    else
                    {
                        lblMensajes.Text = "La calificación supera el límite de " + dCalificacionLimite.ToString() + " establecido, para el compromiso";
                        return false;
                    }




                }
                else
                {
                    // A non-calificable type accepts only 0 for both scores; any other value is
                    // rejected with an explanation.
                    decimal calif;
                    decimal puntaje;
                    calif = decimal.Parse(txtCalificacion.Text);
                    puntaje = decimal.Parse(txtPuntaje.Text);

                    if (calif == 0 & puntaje == 0)
                    {
                        return true;
                    }
                    else
                    {
                        lblMensajes.Text = "Es un compromiso NO, calificable. No se permite calificación diferente a 0";
                        return false;
                    }
                }

            }//fin valida calificacion

            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
                return false;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
                return false;
            }
        }

        /// <summary>
        /// Makes both score boxes editable for calificable types ("S" or "s"). For any other type
        /// it forces both to "0" and read-only, so the validation rules for non-calificable
        /// compromises see zeros.
        /// </summary>
        public void HabilitaCalificaciones()
        {
            try
            {
                string sCalificable = "";
                EvaluacionDesempeno eval = new EvaluacionDesempeno(Motor);

                using (EvalEmpleadoCompromisoBD evalComp = new EvalEmpleadoCompromisoBD(Motor))
                {
                    sCalificable = evalComp.Get_EsCalificable(int.Parse(ddlCodAtributoTipo.SelectedItem.Value.ToString()));
                    if (sCalificable == "S" | sCalificable == "s")
                    {
                        txtCalificacion.ReadOnly = false;
                        txtPuntaje.ReadOnly = false;

                    }
                    else
                    {
                        txtCalificacion.Text = "0";
                        txtCalificacion.ReadOnly = true;
                        txtPuntaje.Text = "0";
                        txtPuntaje.ReadOnly = true;
                    }

                    return;
                }

            }
            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
            }

        }

        /// <summary>
        /// Recomputes the accumulated values for the selected evaluation, employee and sequence and
        /// stores them with ActualizaValoresUnidad. The puntaje sum is taken per compromise type,
        /// while the calificación sum is taken per attribute.
        /// </summary>
        private void ActualizacionAutomatica()
        {
            // Valido que el empleado tenga una lista de calificaciones en cada uno de los elementos del compromiso
            decimal dPuntajeAcumulado;
            // These locals shadow the class fields of the same names, so the fields are left
            // untouched.
            dPuntajeAcumulado = 0;
            decimal dCalificacionAcumulada;
            dCalificacionAcumulada = 0;

            using (EvaluacionEmpleadoElementoBD data = new EvaluacionEmpleadoElementoBD(Motor))
            {

                dPuntajeAcumulado = data.PuntajeAcumulado(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text),
                                        decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value));

                dCalificacionAcumulada = data.CalificacionAcumulada(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text),
                                            decimal.Parse(ddlCodAtributo.SelectedItem.Value));


                data.ActualizaValoresUnidad(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text), decimal.Parse(ddlCodAtributo.SelectedItem.Value),
                                                    decimal.Parse(ddlCodAtributoTipo.SelectedItem.Value), dPuntajeAcumulado, dCalificacionAcumulada);
            }

        }

        /// <summary>
        /// Opens the attribute-evaluation control in insert mode for the same employee, sequence
        /// and evaluation, carrying the Estado flag along so a closed evaluation stays read-only
        /// there.
        /// </summary>
        private void btnNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.nuevo);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&Secuencia=" + txtSecuencia.Text + "&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString() + "&Estado=" + sEstado);

        }

        /// <summary>
        /// Checks the fields in a fixed order: employee code, type list, compromise text, goal,
        /// goal date, criterion, calificación and puntaje. The first failure writes its message and
        /// returns false. The three texts may be at most 500 characters, and both scores only need
        /// to pass EsNumero here.
        /// </summary>
        public bool ValidaDatos()
        {
            try
            {

                if (txtCodEmpleado.Text != "")
                {
                    if (ddlCodAtributoTipo.Items.Count != 0)
                    {
                        if (txtCompromisoEditado.Text != "")
                        {
                            if (txtCompromisoEditado.Text.Length <= 500)
                            {
                                if (txtMeta.Text != "")
                                {
                                    if (txtMeta.Text.Length <= 500)
                                    {
                                        if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaMeta.Text))
                                        {
                                            if (txtCriterio.Text != "")
                                            {
                                                if (txtCriterio.Text.Length <= 500)
                                                {
                                                    //valida calificación número
                                                    if (EVROLIN.HG.Comun.Validar.EsNumero(txtCalificacion.Text))
                                                    {
                                                        //valida puntaje número
                                                        if (EVROLIN.HG.Comun.Validar.EsNumero(txtPuntaje.Text))
                                                        {
                                                            return true;
                                                        }
                                                        else
                                                        {
                                                            lblMensajes.Text = "El puntaje no es válido";
                                                            return false;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblMensajes.Text = "La Calificación no es valida. La calificación máxima es 100";
                                                        return false;
                                                    }
                                                }
                                                else
                                                {
                                                    lblMensajes.Text = "La longitud del criterio es mayor a 500 caracteres";
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                lblMensajes.Text = "El campo Criterio es requerido";
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            lblMensajes.Text = "La fecha establecida para la Meta no es válida";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        lblMensajes.Text = "La Longitud de la meta excede los 500 caracteres";
                                        return false;
                                    }

                                }
                                else
                                {
                                    lblMensajes.Text = "El campo Meta es requerido";
                                    return false;
                                }
                            }
                            else
                            {
                                lblMensajes.Text = "La Longitud del compromiso excede los 500 caracteres";
                                return false;
                            }
                        }
                        else
                        {
                            lblMensajes.Text = "El campo Compromiso es requerido";
                            return false;
                        }


                    }
                    else //dropdownlist atributotipo 
                    {
                        lblMensajes.Text = "Debe seleccionar un tipo de compromiso";
                        return false;
                    }

                }
                else
                {
                    lblMensajes.Text = "Código de empleado no válido";
                    return false;
                }


            }
            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
                return false;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
                return false;
            }

        }

        /// <summary>
        /// Removes the attributes from the last index down to 0. Walking backwards keeps every
        /// remaining index valid while items are removed.
        /// </summary>
        public void LimpiaCombo()
        {
            int iCantidadItems = ddlCodAtributo.Items.Count;
            try
            {
                if (iCantidadItems != 0)
                {
                    for (int i = iCantidadItems - 1; i >= 0; i--)
                    {
                        ddlCodAtributo.Items.RemoveAt(i);
                    }
                }
            }
            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;

            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
            }
        }

        /// <summary>
        /// Binds the evidence grid to the evidences of one compromise. Called after loading in
        /// update mode and after each delete, so the grid reflects the database.
        /// </summary>
        public void CargarDataGridEvidencia(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dSecuencia, decimal dCodigoCompromiso)
        {
            try
            {
                using (EvalEmpleadoEvidencia evalid = new EvalEmpleadoEvidencia(Motor))
                {
                    evalid.Seleccionar(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodigoCompromiso);
                    // Binds through DefaultView, the DataView of the table returned by
                    // Seleccionar.
                    dgEvaluacionEmpleadoCompromisoEvidencia.DataSource = evalid.GetDataSource.DefaultView;
                    dgEvaluacionEmpleadoCompromisoEvidencia.DataBind();

                }

                return;
            }

            catch (ApplicationException eApp)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(eApp);

                lblMensajes.Text = eApp.Message;
            }
            catch (Exception ey)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ey);

                lblMensajes.Text = ey.ToString();
            }

        }

        /// <summary>
        /// Opens the evidence control in insert mode for this compromise. It relies on all four
        /// query parameters, which exist because the button is shown only in update mode.
        /// </summary>
        private void btnEvidencia_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.nuevo);
            Response.Redirect("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoEvidenciaUC&sCodEvaluacion=" + Page.Request.Params["CodEvaluacion"].ToString() + "&sCodEmpleado=" + Page.Request.Params["CodEmpleado"].ToString() + "&sSecuencia=" + Page.Request.Params["Secuencia"].ToString() + "&sCodigoCompromiso=" + Page.Request.Params["dCodCompromiso"].ToString() + "&sModo=I&EVALUACIONMOTIVO=" + sTipoE);

        }

        private void ddlCodAtributo_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Tells the host frame which navigation and toolbar buttons to show for this control;
        /// ConfigurarNavegacion and ConfigurarBotones take these boolean flags in positional order.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarNavegacion(true, true, null, true);
            ConfigurarBotones(false, true, false, true);
        }

    }
}
