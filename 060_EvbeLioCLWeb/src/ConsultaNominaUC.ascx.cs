/*
 * A web user control for searching payroll liquidation results. The user filters by period, month,
 * liquidation process, employee and employment link, concept, concept type, origin group, scheme
 * group, dates and, where pension schemes apply, user, concept group and pensioner state. The
 * results appear in a paged grid with totals, and the same filters can be exported as a request.
 * Control passes from Init, which builds Motor, to Load, which validates the post and fills the
 * lists on first load, and then to the change and click handlers. Those handlers cascade period
 * and month into the process list and the employee code into the link list, and refresh the
 * employee info panel. ConsultaNomina computes the income and deduction totals and the value
 * column before DataBind, and ItemDataBound reads those shared fields to format cells and build
 * the footer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.Rpt.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using ClasesGeneralesBD = EvbeLio.CL.BD.ClasesGeneralesBD; // CL and PP (043) both have one
using VinculacionesLsSel2 = EvbeLio.CL.BD.VinculacionesLsSel2; // CL and PP (043) both have one

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Holds no data between requests apart from what the controls keep in view state. The total
    /// and format fields below are filled during a single request, first by ConsultaNomina and then
    /// by the grid's ItemDataBound.
    /// </summary>
    public class ConsultaNominaUC : IUserControl
    {
        /// <summary>
        /// Paged result grid. ItemDataBound formats its value column and writes the totals into its
        /// footer and, for "I,D" queries, into the last two rows of the page.
        /// </summary>
        protected DataGrid dgConsultaNomina;
        protected Label lblEncabezado;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected TextBox txtConcepto;
        protected DropDownList ddlCodGrupoProcedencia;
        protected DropDownList ddlTipoConcepto;
        protected Button btnActualizar;
        protected Button btnExportar;
        protected Label lblMensajes;
        protected DropDownList ddlPeriodo;
        protected DropDownList ddlProcesoLiquidacion;
        protected DropDownList ddlMes;
        protected DropDownList ddlGrupoEsquema;
        protected DropDownList ddlVinculacion;
        protected DropDownList ddlAgrupacion;
        protected Panel pnlInfoNomina;
        protected Panel pnlEncargo;
        protected Panel pnlGradoEncargo;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaIni;
        protected Label lblFechaIni;
        protected Label lblFechaFin;
        protected TextBox txtEmpleado;
        protected TextBox txtLineas;
        protected Panel pnlDependenciaCentroCostoEncargo;
        protected Label lblDependenciaEncargo;
        protected Label lblCentroCostoEncargo;
        /// <summary>
        /// Built in ConsultaNominaUC_Init from the session certificate. Every list load, query,
        /// configuration read and permission check in this control goes through it.
        /// </summary>
        private Motor Motor;
        protected Label lblVinculacion;
        protected Label lblVinculacionDet;
        protected Label lblRangoFecha;
        protected Label lblDiasLaborados;
        protected Label lblCargo;
        protected Label lblNombreCargo;
        protected Label lblGrado;
        protected Label lblNombreGrado;
        protected Label lblNivelContratacion;
        protected Label lblNombreNivelContratacion;
        protected Label lblBasico;
        protected Label lblNombreBasico;
        protected Label lblDependencia;
        protected Label lblNombreDependencia;
        protected Label lblCiudadUbicacion;
        protected Label lblNombreCiudadUbicacion;
        protected Label lblSituacionLaboral;
        protected Label lblNombreSituacionLaboral;
        protected Label lblCentroCosto;
        protected Label lblNombreCentroCosto;
        protected Label lblEncargo;
        protected Label lblNombreEncargo;
        protected Label lblGradoEncargo;
        protected Label lblNombreGradoEncargo;
        protected Label lblProcedimientoRetencion;
        protected Label lblNombreProcedimientoRetencion;
        protected Label lblNombrePorcentajeRetencion;
        protected Label lblPorcentajeRetencion;
        protected Label lblNombreCapacidad;
        protected Label lblCapacidad;
        protected Label lblBanco;
        protected Label lblNombreBanco;
        protected Label lblCuenta;
        protected Label lblNombreCuenta;
        protected Panel pnlFiltroPensionados;
        protected TextBox txtUsuario;
        protected Button btnUsuario;
        protected TextBox txtUsuarioDes;
        protected TextBox txtCodConceptoGrupo;
        protected Button btnConceptoGrupo;
        protected TextBox txtConceptoGrupo;
        protected DropDownList ddlEstadoPensionado;
        /// <summary>
        /// Replaced with a new LiquidacionBD each time CargarPanelInfoNomina loads the info panel.
        /// </summary>
        public LiquidacionBD bdLiq;

        #region "Eventos Pagina"

        /// <summary>
        /// Runs after Init, so Motor already exists, and before any change or click handler of a
        /// postback. That order matters for the message label, which is cleared at the end.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Validación Anti-CSRF
                if (IsPostBack)
                {
                    // On postbacks, the anti-forgery token sent with the form must match its
                    // cookie. Otherwise Validate throws HttpAntiForgeryException.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception is then rethrown, so for a failed post
                // nothing below it and no event handler runs.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Registers the shared search script once under the key "Buscar". The onclick handlers
            // attached below call into it.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client-side search writes the chosen code and description into the boxes named
            // by these client ids. The employee variant also posts back, so the server-side
            // handlers can react.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
            // List items and selections persist in view state across postbacks, so the lists are
            // bound only on the first load.
            if (!this.Page.IsPostBack)
            {
                ddlPeriodo.Items.Clear();
                ProcesoLiquidacionPeriodoLsSel lsPeriodo = new ProcesoLiquidacionPeriodoLsSel(Motor, true);
                lsPeriodo.CargarDatos();
                ddlPeriodo.DataSource = lsPeriodo.DataSource;
                ddlPeriodo.DataTextField = lsPeriodo.DataTextField;
                ddlPeriodo.DataValueField = lsPeriodo.DataValueField;
                ddlPeriodo.DataBind();

                GrupoProcedenciaLsSel lsProcedencia = new GrupoProcedenciaLsSel(Motor, true);
                lsProcedencia.CargarDatos();
                ddlCodGrupoProcedencia.DataSource = lsProcedencia.DataSource;
                ddlCodGrupoProcedencia.DataTextField = lsProcedencia.DataTextField;
                ddlCodGrupoProcedencia.DataValueField = lsProcedencia.DataValueField;
                ddlCodGrupoProcedencia.DataBind();

                GrupoEsquemaLsSel lsGEsquema = new GrupoEsquemaLsSel(Motor, true);
                lsGEsquema.CargarDatos();
                ddlGrupoEsquema.DataSource = lsGEsquema.DataSource;
                ddlGrupoEsquema.DataTextField = lsGEsquema.DataTextField;
                ddlGrupoEsquema.DataValueField = lsGEsquema.DataValueField;
                ddlGrupoEsquema.DataBind();

                // The process list key is the selected period value followed by the selected month
                // value. The period and month lists must therefore have a selection before this
                // point.
                ProcesoLiquidacionLsSel2 lsPL = new ProcesoLiquidacionLsSel2(Motor, true, ddlPeriodo.SelectedItem.Value.ToString() + ddlMes.SelectedItem.Value.ToString());
                lsPL.CargarDatos();
                ddlProcesoLiquidacion.DataSource = lsPL.DataSource;
                ddlProcesoLiquidacion.DataTextField = lsPL.DataTextField;
                ddlProcesoLiquidacion.DataValueField = lsPL.DataValueField;
                ddlProcesoLiquidacion.DataBind();


                TipoConceptoLsSel lsTipoConcepto = new TipoConceptoLsSel(Motor, true);
                lsTipoConcepto.CargarDatos();
                ddlTipoConcepto.DataSource = lsTipoConcepto.DataSource;
                ddlTipoConcepto.DataTextField = lsTipoConcepto.DataTextField;
                ddlTipoConcepto.DataValueField = lsTipoConcepto.DataValueField;
                ddlTipoConcepto.DataBind();

                if (ddlProcesoLiquidacion.SelectedItem.Text == "(todo)" && Motor.LeerConfiguracion(1027, "S") == "S")
                {
                    txtFechaIni.Visible = true;
                    txtFechaFin.Visible = true;
                    lblFechaIni.Visible = true;
                    lblFechaFin.Visible = true;
                }
                else
                {
                    txtFechaIni.Visible = false;
                    txtFechaFin.Visible = false;
                    lblFechaIni.Visible = false;
                    lblFechaFin.Visible = false;
                }



                // The grouping codes D, C and E decide which columns ConsultaNomina reads for
                // totals and which footer cell ItemDataBound writes to.
                ListItem li = new ListItem("Detalles", "D");
                ddlAgrupacion.Items.Add(li);
                li = new ListItem("Total Concepto", "C");
                ddlAgrupacion.Items.Add(li);
                // Session["EtiquetaEmpleado"] must be set. Calling ToString on a missing entry
                // throws NullReferenceException.
                li = new ListItem("Total " + Session["EtiquetaEmpleado"].ToString(), "E");
                ddlAgrupacion.Items.Add(li);
            }
            // Called on every request, not only the first. The pension search buttons get their
            // onclick again each time, while the pensioner state list is loaded only on first
            // load.
            ControlesPensionados(IsPostBack);
            // Postback handlers run after Load, so clearing the message here removes the previous
            // request's text but keeps whatever a handler sets now.
            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent must come before base.OnInit. base.OnInit raises Init, and
            // ConsultaNominaUC_Init only runs if it is already attached. Without that, Motor would
            // be null in Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }
        /// <summary>
        /// Attaches each filter, button and grid event to its handler, together with Load and Init.
        /// A handler not attached here never runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlPeriodo.SelectedIndexChanged += new System.EventHandler(this.ddlPeriodo_SelectedIndexChanged);
            this.ddlMes.SelectedIndexChanged += new System.EventHandler(this.ddlMes_SelectedIndexChanged);
            this.ddlProcesoLiquidacion.SelectedIndexChanged += new System.EventHandler(this.ddlProcesoLiquidacion_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
            this.ddlVinculacion.SelectedIndexChanged += new System.EventHandler(this.ddlVinculacion_SelectedIndexChanged);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnActualizar.Click += new System.EventHandler(this.btnActualizar_Click);
            this.btnExportar.Click += new System.EventHandler(this.btnExportar_Click);
            this.dgConsultaNomina.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgConsultaNomina_PageIndexChanged);
            this.dgConsultaNomina.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgConsultaNomina_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConsultaNominaUC_Init);
            this.txtUsuario.TextChanged += new System.EventHandler(this.txtUsuario_TextChanged);
            this.txtCodConceptoGrupo.TextChanged += new System.EventHandler(this.txtCodConceptoGrupo_TextChanged);

        }

        private void ConsultaNominaUC_Init(object sender, EventArgs e)
        {
            // The certificate is read from session on every request, so this control depends on
            // the session still holding it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }


        /// <summary>
        /// Does nothing unless PensionLiquidacionPrc reports a pension scheme. In that case the
        /// user and concept group searches are wired up. On first load the pensioner state list is
        /// also filled and the pension filter panel is shown. That visibility then carries over on
        /// postbacks through view state.
        /// </summary>
        public void ControlesPensionados(bool isPostBack)
        {
            if (PensionLiquidacionPrc.EsEsquemaPensionado(Motor))
            {
                btnUsuario.Attributes.Add("onclick", BuscarJs.BuscarUsuarioIl("", txtUsuario.ClientID, txtUsuarioDes.ClientID));
                btnConceptoGrupo.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoGrupoIl("", txtCodConceptoGrupo.ClientID, txtConceptoGrupo.ClientID));
                if (!isPostBack)
                {
                    LsSel lsPosee = new EstadoPensionadoLsSel(Motor, true);
                    lsPosee.CargarDatos();
                    ddlEstadoPensionado.DataSource = lsPosee.DataSource;
                    ddlEstadoPensionado.DataTextField = lsPosee.DataTextField;
                    ddlEstadoPensionado.DataValueField = lsPosee.DataValueField;
                    ddlEstadoPensionado.DataBind();
                    pnlFiltroPensionados.Visible = true;
                }
            }
        }

        #endregion
        #region Eventos Filtros

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {

            //Si los filtros de Vinculación y de Periodo Liquidación están seleccionados, pintamos el panel puesto que.
            //Cada que se cambie la vinculación el panel se repinta y en caso de que se cambie un filtro como periodo liquidación el panel permanece.
            //Pues en ese caso no se está cambiando la Vinculación.

            if (Validar.EsNumero(txtCodEmpleado.Text))
            {
                // Uses the CL VinculacionesLsSel2 selected by the alias at the top. EsNumero is
                // checked first, so the text is numeric before Convert.ToInt64 runs.
                VinculacionesLsSel2 lsVin = new VinculacionesLsSel2(Motor, false, Convert.ToInt64(txtCodEmpleado.Text));
                lsVin.CargarDatos();
                ddlVinculacion.DataSource = lsVin.DataSource;
                ddlVinculacion.DataTextField = lsVin.DataTextField;
                ddlVinculacion.DataValueField = lsVin.DataValueField;
                ddlVinculacion.DataBind();
            }
            else
            {
                // With a non-numeric or empty code the link list is emptied. Its SelectedIndex
                // then becomes -1, which sends the check below into the branch that hides the
                // panel.
                ddlVinculacion.Items.Clear();
            }

            // The panel needs both a process and a link. The labels are cleared first so values
            // from the previous link do not remain when the new load fills only some fields.
            if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
            {
                BorraEtiquetasPanelNomina();
                CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
            }
            else
            {
                BorraEtiquetasPanelNomina();
                pnlInfoNomina.Visible = false;
            }
        }

        /// <summary>
        /// Turns the typed concept code into its description, or into the message "El Concepto no
        /// existe". ConsultaNomina later treats a non-empty code with an empty description as
        /// invalid, so this handler must run before a query.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sCodigo;
                string sRta = "";
                string sConcepto = "";
                sCodigo = txtCodConcepto.Text;
                // The box is upper-cased before validation, so the lookup and the later query both
                // see the upper-case code.
                txtCodConcepto.Text = sCodigo.ToUpper();
                using (ClasesGeneralesBD svValidaConcepto = new ClasesGeneralesBD(Motor))
                {
                    // An empty code skips the lookup. Both the description and the message then
                    // end up empty.
                    if (txtCodConcepto.Text != "")
                        sConcepto = svValidaConcepto.ValidaConcepto(sCodigo.ToUpper());
                }
                lblMensajes.Text = "";
                txtConcepto.Text = "";
                if (txtCodConcepto.Text != "")
                {
                    if (sConcepto == "")
                        sRta = "El Concepto no existe";
                    else
                        txtConcepto.Text = sConcepto;
                }
                lblMensajes.Text = sRta;
            }
            catch (Exception ex)
            {
                // Any failure in the lookup is reported through UtilHGPrc.EventoCatch, and its
                // returned text is shown in place of the result.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConsultaNominaUC");
            }
        }

        /// <summary>
        /// Same pattern as the concept check, but the user code is passed unchanged, without
        /// upper-casing. The description box filled here is what ConsultaNomina checks to accept a
        /// user filter.
        /// </summary>
        private void txtUsuario_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sRta = "";
                string sUsuario = "";
               
                using (ClasesGeneralesBD svValidaUsuario = new ClasesGeneralesBD(Motor))
                {
                    if (txtUsuario.Text != "")
                        sUsuario = svValidaUsuario.ValidaUsuario(txtUsuario.Text);
                }
                lblMensajes.Text = "";
                txtUsuarioDes.Text = "";
                if (txtUsuario.Text != "")
                {
                    if (sUsuario == "")
                        sRta = "El usuario no existe";
                    else
                        txtUsuarioDes.Text = sUsuario;
                }
                lblMensajes.Text = sRta;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConsultaNominaUC");
            }
        }

        /// <summary>
        /// Upper-cases and validates the concept group code through ValidaConceptoGrupo. Its
        /// description box plays the same role in ConsultaNomina as the concept description does.
        /// </summary>
        private void txtCodConceptoGrupo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sCodigo;
                string sRta = "";
                string sConcepto = "";
                sCodigo = txtCodConceptoGrupo.Text;
                txtCodConceptoGrupo.Text = sCodigo.ToUpper();
                using (ClasesGeneralesBD svValidaConcepto = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodConceptoGrupo.Text != "")
                        sConcepto = svValidaConcepto.ValidaConceptoGrupo(sCodigo.ToUpper());
                }
                lblMensajes.Text = "";
                txtConceptoGrupo.Text = "";
                if (txtCodConceptoGrupo.Text != "")
                {
                    if (sConcepto == "")
                        sRta = "El concepto grupo no existe";
                    else
                        txtConceptoGrupo.Text = sConcepto;
                }
                lblMensajes.Text = sRta;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConsultaNominaUC");
            }
        }

        /// <summary>
        /// Runs the query for the current filters from the first page and then refreshes the info
        /// panel for the selected process and link.
        /// </summary>
        private void btnActualizar_Click(object sender, EventArgs e)
        {

            try
            {
                // The permission check comes before any query. An exception it raises is caught
                // below and its message is shown.
                Motor.Seguridad.Permiso("Liquidacion", "S");
                // Resets paging so a new filter combination starts on page one. Otherwise the old
                // page index could point past the new result.
                dgConsultaNomina.CurrentPageIndex = 0;
                ConsultaNomina();
                if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
                {
                    CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
                }
                else
                {
                    BorraEtiquetasPanelNomina();
                    pnlInfoNomina.Visible = false;
                }
            }
            catch (ApplicationException oEx)
            {
                UtilHG.EventoCatch(oEx);
                lblMensajes.Text = oEx.Message;
            }
            catch (Exception oEx)
            {
                UtilHG.EventoCatch(oEx);
                lblMensajes.Text = oEx.Message;
            }
        }

        /// <summary>
        /// Builds the same query as ConsultaNomina, with the same argument expressions, and runs
        /// none of ConsultaNomina's input checks. It hands the SQL text left in svClases.dSql to
        /// GenerarExportar. The id returned is shown to the user as the request holding the export.
        /// </summary>
        private void btnExportar_Click(object sender, EventArgs e)
        {
            try
            {
                long iId = 0;
                UtilHGBD svUtilHGBD = new UtilHGBD(Motor);
                using (ExportarFiltroPrc svExportarFiltro = new ExportarFiltroPrc(Motor))
                {
                    using (ClasesGeneralesBD svClases = new ClasesGeneralesBD(Motor))
                    {
                        using (var PP = new VinculacionPrc(Motor))
                        {
                            bool esProyectada;
                            using (var pensionLiquidacionPrc = new PensionLiquidacionPrc(Motor))
                            {
                                // Whether the payroll is a projected pension payroll depends on
                                // the selected process and link. It is computed before the query
                                // because it is passed as the last argument.
                                esProyectada = pensionLiquidacionPrc.EsNominaProyectadaPensionados(ddlProcesoLiquidacion.SelectedItem.Value, ddlVinculacion.SelectedValue);
                            }
                            svClases.ConsultaNomina(ddlAgrupacion.SelectedValue, ddlPeriodo.SelectedItem.Text + (ddlMes.SelectedValue == "(todo)" ? "" : ddlMes.SelectedValue), txtCodConcepto.Text, ddlProcesoLiquidacion.SelectedItem.Value,
                                ddlVinculacion.SelectedValue, (ddlTipoConcepto.SelectedValue == "(todo)" ? "" : ddlTipoConcepto.SelectedValue), ddlCodGrupoProcedencia.SelectedValue, ddlGrupoEsquema.SelectedValue,
                                ref this.iColValor, txtFechaIni.Text, txtFechaFin.Text, txtUsuario.Text, txtCodConceptoGrupo.Text, ddlEstadoPensionado.SelectedValue, esProyectada);
                        }
                        // A null dSql is replaced with an empty string, so GenerarExportar always
                        // receives a string.
                        iId = svExportarFiltro.GenerarExportar("Filtro Consulta Nomina", UtilHG.sModulo, svClases.dSql ?? "");
                        MostrarMensajes("Se creó la petición " + iId.ToString() + " en donde encontrará la información exportada.", ExcepcionTipo.Mensaje);
                    }
                }
            }
            catch (ApplicationException oEx)
            {
                UtilHG.EventoCatch(oEx);
                lblMensajes.Text = oEx.Message;
            }
            catch (Exception oEx)
            {
                UtilHG.EventoCatch(oEx);
                lblMensajes.Text = oEx.Message;
            }
        }
        #endregion
        #region "Consultas"

        /// <summary>
        /// Validates the filters, runs the query, adds up income and deductions over the whole
        /// result and binds the grid. Only the first failing check in the else-if chain sets the
        /// message, but the date checks that follow can overwrite it. The query runs only when no
        /// message was set.
        /// </summary>
        private void ConsultaNomina()
        {
            string sMensaje = "";
            // Rows per page come from txtLineas and must lie between 1 and 300. For example "abc"
            // or "500" becomes 30, and "50" stays 50. The value actually used is written back to
            // the box.
            int iLineas = 30;

            if (!Validar.EsNumero(txtLineas.Text))
                iLineas = 30;
            else
                iLineas = int.Parse(txtLineas.Text);

            if (iLineas <= 0 | iLineas > 300)
                iLineas = 30;

            txtLineas.Text = iLineas.ToString();

            using (ClasesGeneralesBD svValidaConsulta = new ClasesGeneralesBD(Motor))
            {
                if (!Validar.EsNumeroBlanco(txtCodEmpleado.Text))
                    sMensaje = "El Código del Empleado no es válido";
                else
                if (txtCodEmpleado.Text != "" && ddlVinculacion.SelectedValue == "")
                    sMensaje = "La Vinculacion no es valida";
                else
                if (txtCodConcepto.Text != "" && txtConcepto.Text == "")
                    sMensaje = "El Código del Concepto no es válido";
                else
                if (txtUsuario.Text != "" && txtUsuarioDes.Text == "")
                    sMensaje = "El Usuario seleccionado no es válido";
                else
                if (txtCodConceptoGrupo.Text != "" && txtConceptoGrupo.Text == "")
                    sMensaje = "El Código del Concepto no es válido";


                if (ddlPeriodo.SelectedItem.Text == "(todo)" && Motor.LeerConfiguracion(1027, "S") == "S")
                {
                    if (txtFechaIni.Text != "" && txtFechaFin.Text != "")
                    {
                        if (Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaFin.Text))
                        {
                            // An end date equal to the start date is also rejected, because the
                            // test is <= and not <.
                            if (DateTime.Parse(txtFechaFin.Text) <= DateTime.Parse(txtFechaIni.Text))
                            {
                                sMensaje = "La Fecha Final NO puede ser menor a la Fecha Inicial";
                            }


                            // In date range mode a link is required. Since this check runs after
                            // the date order check, its message takes priority when both fail.
                            if (ddlVinculacion.SelectedValue == "")
                            {
                                sMensaje = "Debe selecionar una Vinculacion";
                            }
                        }
                    }
                    else
                    {
                        // Reached when at least one date box is empty. The checks run in order, so
                        // a missing or bad start date is reported before anything about the end
                        // date.
                        if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                            sMensaje = "La Fecha Inicial NO es valida";
                        else
                        if (txtFechaIni.Text != "" && txtFechaFin.Text == "")
                            sMensaje = "La Fecha Final NO es valida";
                        else
                        if (txtFechaFin.Text != "" && txtFechaIni.Text == "")
                            sMensaje = "Formato de Fecha Inicial NO valido";
                        else
                        if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
                            sMensaje = "Formato de Fecha Final NO valido";

                    }

                }
                else
                {
                    // The single & evaluates both comparisons. The message appears only when both
                    // the process and the link are empty.
                    if (ddlProcesoLiquidacion.SelectedValue == "" & ddlVinculacion.SelectedValue == "")
                    {
                        sMensaje = "Debe selecionar un Proceso Liquidacion o una Vinculacion";
                    }
                }
                if (sMensaje == "")
                {
                    try
                    {
                        bool esProyectada;
                        using (var pensionLiquidacionPrc = new PensionLiquidacionPrc(Motor))
                        {
                            esProyectada = pensionLiquidacionPrc.EsNominaProyectadaPensionados(ddlProcesoLiquidacion.SelectedItem.Value, ddlVinculacion.SelectedValue);
                        }

                        dgConsultaNomina.DataSource = svValidaConsulta.ConsultaNomina(ddlAgrupacion.SelectedValue, ddlPeriodo.SelectedItem.Text + (ddlMes.SelectedValue == "(todo)" ? "" : ddlMes.SelectedValue), txtCodConcepto.Text, ddlProcesoLiquidacion.SelectedItem.Value,
                                ddlVinculacion.SelectedValue, (ddlTipoConcepto.SelectedValue == "(todo)" ? "" : ddlTipoConcepto.SelectedValue), ddlCodGrupoProcedencia.SelectedValue, ddlGrupoEsquema.SelectedValue,
                                ref this.iColValor, txtFechaIni.Text, txtFechaFin.Text, txtUsuario.Text, txtCodConceptoGrupo.Text, ddlEstadoPensionado.SelectedValue, esProyectada);
                        // Only the income total is reset here. Income and deductions are both
                        // accumulated over every row of the DataTable, not just the current page,
                        // so the footer shows totals for the whole result.
                        this.dTotalIngresos = 0;
                        foreach (DataRow dr in ((DataTable)dgConsultaNomina.DataSource).Rows)
                        {
                            // Totals are computed only for the "I,D" concept type. For any other
                            // type both stay zero and the footer shows the plain page total
                            // instead.
                            if (ddlTipoConcepto.SelectedValue.ToString() == "I,D")
                            {
                                switch (ddlAgrupacion.SelectedValue.ToString())
                                {
                                    // Detail rows carry the type in column 2 and the value in
                                    // column 6. An empty value cell is skipped, because
                                    // decimal.Parse would throw on "".
                                    case "D":
                                        {
                                            if (dr[6].ToString() != "")
                                            {
                                                this.dTotal = decimal.Parse(dr[6].ToString());
                                                if (dr[2].ToString() == "I")
                                                {
                                                    this.dTotalIngresos = this.dTotalIngresos + this.dTotal;
                                                }
                                                if (dr[2].ToString() == "D")
                                                {
                                                    // Deductions are kept negative, so the net equals
                                                    // income plus deductions. For example, income rows
                                                    // of 1000 and a deduction row of 300 give -300 here.
                                                    // The footer then shows 300 as deductions and 700 as
                                                    // the net.
                                                    this.dTotalDeducciones = this.dTotalDeducciones - this.dTotal;
                                                }
                                            }
                                            break;
                                        }
                                    // Concept totals carry the type in column 0 and the value in
                                    // column 4.
                                    case "C":
                                        {
                                            if (dr[4].ToString() != "")
                                            {
                                                this.dTotal = decimal.Parse(dr[4].ToString());
                                                if (dr[0].ToString() == "I")
                                                {
                                                    this.dTotalIngresos = this.dTotalIngresos + this.dTotal;
                                                }
                                                if (dr[0].ToString() == "D")
                                                {
                                                    this.dTotalDeducciones = this.dTotalDeducciones - this.dTotal;
                                                }
                                            }
                                            break;
                                        }
                                    // Employee totals carry the type in column 2 and the value in
                                    // column 4, the same value column as concept totals.
                                    case "E":
                                        {
                                            if (dr[4].ToString() != "")
                                            {
                                                this.dTotal = decimal.Parse(dr[4].ToString());
                                                if (dr[2].ToString() == "I")
                                                {
                                                    this.dTotalIngresos = this.dTotalIngresos + this.dTotal;
                                                }
                                                if (dr[2].ToString() == "D")
                                                {
                                                    this.dTotalDeducciones = this.dTotalDeducciones - this.dTotal;
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        // The export button is shown only when the query returned rows, so an
                        // export is offered only after a query with results.
                        if (((DataTable)dgConsultaNomina.DataSource).Rows.Count > 0)
                            btnExportar.Visible = true;
                        else
                            btnExportar.Visible = false;
                        // The page size must be set before DataBind, which is when the grid slices
                        // the DataTable into the current page.
                        dgConsultaNomina.PageSize = iLineas;
                        // dTotal was used as scratch space in the loop above. It is reset before
                        // DataBind because ItemDataBound adds the values of the current page into
                        // it for the "Total:" footer.
                        this.dTotal = 0;
                        dgConsultaNomina.DataBind();
                    }

                    catch (Exception ex)
                    {
                        // A query or parsing failure shows its message and leaves the grid as it
                        // was.
                        lblMensajes.Text = ex.Message;
                    }
                }
                else
                    lblMensajes.Text = sMensaje;
            }
        }

        /// <summary>
        /// The grid does not keep its data source across posts. After switching pages the query
        /// runs again with the same filters and the new index.
        /// </summary>
        private void dgConsultaNomina_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                dgConsultaNomina.CurrentPageIndex = e.NewPageIndex;
                ConsultaNomina();
            }
        }

        private void cargarProcesoLiquidacion()
        {
            ProcesoLiquidacionLsSel2 lsPL = new ProcesoLiquidacionLsSel2(Motor, true, ddlPeriodo.SelectedValue + (ddlMes.SelectedValue == "(todo)" ? "" : ddlMes.SelectedValue));
            lsPL.CargarDatos();
            ddlProcesoLiquidacion.DataSource = lsPL.DataSource;
            ddlProcesoLiquidacion.DataTextField = lsPL.DataTextField;
            ddlProcesoLiquidacion.DataValueField = lsPL.DataValueField;
            ddlProcesoLiquidacion.DataBind();
        }

        /// <summary>
        /// After the process list is reloaded, the selection may have changed. The panel is
        /// refreshed or hidden to match the new process and link.
        /// </summary>
        private void ddlMes_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargarProcesoLiquidacion();
            if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
            {

                CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
            }
            else
            {
                BorraEtiquetasPanelNomina();
                pnlInfoNomina.Visible = false;

            }

        }

        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
            // Uses a link list that carries state, rather than the plain list used when the code
            // text changes. A code that is not a number loads no links.
            if (!Validar.EsNumero(txtCodEmpleado.Text))
                return;
            VinculacionesEstadoLsSel lsVinculacionEstado = new VinculacionesEstadoLsSel(Motor, false, long.Parse(txtCodEmpleado.Text));
            lsVinculacionEstado.CargarDatos();
            // Replaces whatever the text-changed handler bound. Unlike that handler, it does not
            // refresh or hide the info panel.
            ddlVinculacion.DataSource = lsVinculacionEstado.DataSource;
            ddlVinculacion.DataTextField = lsVinculacionEstado.DataTextField;
            ddlVinculacion.DataValueField = lsVinculacionEstado.DataValueField;
            ddlVinculacion.DataBind();



        }

        /// <summary>
        /// The dates are cleared because a period change makes the earlier range irrelevant.
        /// Processes are reloaded for the new period before the panel refresh reads the selected
        /// process.
        /// </summary>
        private void ddlPeriodo_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargarProcesoLiquidacion();
            this.txtFechaIni.Text = "";
            this.txtFechaFin.Text = "";
            if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
            {
                CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
            }
            else
            {
                BorraEtiquetasPanelNomina();
                pnlInfoNomina.Visible = false;

            }


            if (ddlPeriodo.SelectedItem.Text != "(todo)")
            {
                txtFechaIni.Visible = false;
                txtFechaFin.Visible = false;
                lblFechaIni.Visible = false;
                lblFechaFin.Visible = false;
            }
            else
            {
                if (Motor.LeerConfiguracion(1027, "S") == "S")
                {
                    txtFechaIni.Visible = true;
                    txtFechaFin.Visible = true;
                    lblFechaIni.Visible = true;
                    lblFechaFin.Visible = true;
                }
            }
        }

        #endregion
        #region "Funciones Panel Información de Nomina"
        /// <summary>
        /// Método que se encarga de borrar todas las etiquetas del panel de información nomina
        /// </summary>
        private void BorraEtiquetasPanelNomina()
        {
            // Only the Text values are cleared. Visibility is reset separately by
            // RestringirControles, and lblDependenciaEncargo and lblCentroCostoEncargo keep their
            // text.
            lblVinculacion.Text = String.Empty;
            lblVinculacionDet.Text = String.Empty;
            lblRangoFecha.Text = String.Empty;
            lblDiasLaborados.Text = String.Empty;
            lblCargo.Text = String.Empty;
            lblGrado.Text = String.Empty;
            lblNivelContratacion.Text = String.Empty;
            lblBasico.Text = String.Empty;
            lblDependencia.Text = String.Empty;
            lblCentroCosto.Text = String.Empty;
            lblCiudadUbicacion.Text = String.Empty;
            lblSituacionLaboral.Text = String.Empty;
            lblEncargo.Text = String.Empty;
            lblGradoEncargo.Text = String.Empty;
            lblBanco.Text = String.Empty;
            lblCuenta.Text = String.Empty;
            lblCapacidad.Text = String.Empty;
            lblPorcentajeRetencion.Text = String.Empty;
            lblProcedimientoRetencion.Text = String.Empty;
        }

        /// <summary>
        /// Fills and shows the info panel for one process code and link number, or hides it. The
        /// panel is always hidden when configuration 1018 is not "S". Any exception during loading
        /// clears the labels, hides the panel and shows the message.
        /// </summary>
        private void CargarPanelInfoNomina(string CodNomina, decimal NumVinculacion)
        {
            if (Motor.LeerConfiguracion(1018, "S") == "S")
            {
                try
                {
                    if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
                    {
                        // The first entry of the process list hides the panel instead of loading
                        // data.
                        if (ddlProcesoLiquidacion.SelectedIndex == 0)
                        {
                            BorraEtiquetasPanelNomina();
                            pnlInfoNomina.Visible = false;
                        }
                        else
                        {
                            Motor.Seguridad.Permiso("Liquidacion", "S");
                            bdLiq = new LiquidacionBD(Motor);

                            // A result of 0 means the link has no detail record for this process.
                            // In that case the panel is hidden and the user is told there is no
                            // base liquidation data.
                            decimal VinculacionDet = bdLiq.ObtenerVinculacionDet(CodNomina, NumVinculacion);
                            if (VinculacionDet != 0)
                            {
                                CargarDatos(NumVinculacion, VinculacionDet);
                                pnlInfoNomina.Visible = true;
                            }
                            else
                            {
                                lblMensajes.Text = "La Vinculacion no tiene informacion en Liquidacion Base";
                                BorraEtiquetasPanelNomina();
                                pnlInfoNomina.Visible = false;
                            }
                        }
                    }
                }
                catch (ApplicationException oEx)
                {
                    UtilHG.EventoCatch(oEx);
                    lblMensajes.Text = oEx.Message;
                    BorraEtiquetasPanelNomina();
                    pnlInfoNomina.Visible = false;
                }
                catch (Exception oEx)
                {
                    UtilHG.EventoCatch(oEx);
                    lblMensajes.Text = oEx.Message;
                    BorraEtiquetasPanelNomina();
                    pnlInfoNomina.Visible = false;
                }
            }
            else
            {
                pnlInfoNomina.Visible = false;
            }

        }

        /// <summary>
        /// Reads the detail row for the link and fills the link, detail and date range labels. It
        /// then passes the row to ValidarVisualizacionCampos for the rest of the panel. Nothing is
        /// filled unless exactly one row comes back.
        /// </summary>
        private void CargarDatos(decimal NumVinculacion, decimal VinculacionDet)
        {
            string sFechaFin = "";
            string sFechaIni = "";

            try
            {
                using (VinculacionDetBD obj = new VinculacionDetBD(Motor))
                {
                    obj.Seleccionar(NumVinculacion, VinculacionDet);
                    VinculacionDetDs.VinculacionDet_TPPDataTable dtDatos = (VinculacionDetDs.VinculacionDet_TPPDataTable)obj.DataSource;

                    if (dtDatos.Rows.Count == 1)
                    {
                        VinculacionDetDs.VinculacionDet_TPPRow DR = (VinculacionDetDs.VinculacionDet_TPPRow)dtDatos.Rows[0];

                        // A missing start date shows as "En Blanco". A missing end date after a
                        // known start shows as "Abierto", meaning an open range.
                        if (DR.IsFechaIniNull() && DR.IsFechaFinNull())
                        {
                            sFechaIni = "En Blanco";
                            sFechaFin = "En Blanco";
                        }
                        else
                        {
                            if (DR.IsFechaIniNull())
                            {
                                sFechaIni = "En Blanco";
                                sFechaFin = DateTime.Parse(DR.FechaFin.ToString()).ToShortDateString();
                            }
                            else if (DR.IsFechaFinNull())
                            {
                                sFechaIni = DateTime.Parse(DR.FechaIni.ToString()).ToShortDateString();
                                sFechaFin = "Abierto";
                            }
                            else
                            {
                                sFechaIni = DateTime.Parse(DR.FechaIni.ToString()).ToShortDateString();
                                sFechaFin = DateTime.Parse(DR.FechaFin.ToString()).ToShortDateString();
                            }
                        }

                        lblVinculacion.Text = string.Format("{0}", NumVinculacion);
                        lblVinculacionDet.Text = string.Format("{0}", VinculacionDet);
                        // Both values are already strings, so they appear as ToShortDateString
                        // produced them for the current culture, joined by " - ".
                        lblRangoFecha.Text = string.Format("{0:MM/dd/yyyy} - {1}", sFechaIni, sFechaFin);

                        ValidarVisualizacionCampos(DR);



                    }
                }
            }
            catch
            {
                // Any failure is replaced by an ApplicationException with a fixed text.
                // CargarPanelInfoNomina's ApplicationException catch shows that text and hides the
                // panel. The original exception's message is not passed on.
                throw new ApplicationException(string.Format("Error al momento de obtener los registros de vinculacionDet_TPP"));
            }
        }

        /// <summary>
        /// Shows only the panel fields whose ids appear in the configured list and, for most of
        /// them, only when the payroll row has a value. If SeleccionarInformacionNomina returns
        /// null, nothing here changes and earlier visibility stays as it was.
        /// </summary>
        public void ValidarVisualizacionCampos(VinculacionDetDs.VinculacionDet_TPPRow drDatos)
        {
            List<decimal> Campos = new List<decimal>();

            LiquidacionDs.InformacionNominaRow drDatosNomina;

            using (LiquidacionBD obj = new LiquidacionBD(Motor))
            {
                // The allowed field ids are read from the first column of each row. An id missing
                // from that list keeps its label pair hidden.
                DataTable x = obj.ObtenerCamposVisualizacion();

                foreach (DataRow dr in x.Rows)
                    Campos.Add(Decimal.Parse(dr[0].ToString()));
            }

            // The payroll info row is looked up by link, detail, selected process and the cost
            // center, dependency, contract level and position codes from the detail row.
            drDatosNomina = new EvaluadorProPrc(Motor, null, null).SeleccionarInformacionNomina(drDatos.NumVinculacion, drDatos.VinculacionDet, ddlProcesoLiquidacion.SelectedValue.ToString(), drDatos.CodCentroCosto, drDatos.CodDependencia, drDatos.CodNivelContratacion, drDatos.CodCargoEmpresa);

            if(drDatosNomina != null)
            {
                // Days worked are shown whenever present and do not depend on the configured ids.
                if (!drDatosNomina.IsDiasLaboradosNull())
                    lblDiasLaborados.Text = drDatosNomina.DiasLaborados.ToString();

                // Hides every optional label pair first, so only the fields allowed below end up
                // visible.
                RestringirControles();

                if (Campos.Contains(5))
                    if (!drDatosNomina.IsCargoEmpresaNull())
                    {
                        lblCargo.Text = drDatosNomina.CargoEmpresa.ToString();
                        lblNombreCargo.Visible = true;
                        lblCargo.Visible = true;
                    }

                // Grade (6) and base salary (8) come from the detail row, not the payroll row, and
                // have no null check.
                if (Campos.Contains(6))
                {
                    lblGrado.Text = drDatos.Grado.ToString();
                    lblNombreGrado.Visible = true;
                    lblGrado.Visible = true;
                }

                if (Campos.Contains(7))
                    if (!drDatosNomina.IsNivelContratacionNull())
                    {
                        lblNivelContratacion.Text = drDatosNomina.NivelContratacion.ToString();
                        lblNombreNivelContratacion.Visible = true;
                        lblNivelContratacion.Visible = true;
                    }

                if (Campos.Contains(8))
                {
                    // "##,##0.00" always shows two decimals. For example 1234.5 becomes "1,234.50"
                    // with a comma as the group separator.
                    lblBasico.Text = drDatos.Basico.ToString("##,##0.00");
                    lblNombreBasico.Visible = true;
                    lblBasico.Visible = true;
                }

                if (Campos.Contains(9))
                    if (!drDatosNomina.IsDependenciaNull())
                    {
                        lblDependencia.Text = drDatosNomina.Dependencia.ToString();
                        lblNombreDependencia.Visible = true;
                        lblDependencia.Visible = true;
                    }

                if (Campos.Contains(10))
                    if (!drDatosNomina.IsCiudadUbicacionLaboralNull())
                    {
                        lblCiudadUbicacion.Text = drDatosNomina.CiudadUbicacionLaboral.ToString();
                        lblNombreCiudadUbicacion.Visible = true;
                        lblCiudadUbicacion.Visible = true;
                    }

                if (Campos.Contains(11))
                    if (!drDatosNomina.IsSituacionLaboralNull())
                    {
                        lblSituacionLaboral.Text = drDatosNomina.SituacionLaboral.ToString();
                        lblNombreSituacionLaboral.Visible = true;
                        lblSituacionLaboral.Visible = true;
                    }

                if (Campos.Contains(12))
                    if (!drDatosNomina.IsCentroCostoNull())
                    {
                        lblCentroCosto.Text = drDatosNomina.CentroCosto.ToString();
                        lblNombreCentroCosto.Visible = true;
                        lblCentroCosto.Visible = true;
                    }

                // Id 13 also shows the assignment panel and the dependency and cost center panel.
                // It fills their assignment dependency and cost center texts when those are
                // present.
                if (Campos.Contains(13))
                    if (!drDatosNomina.IsEncargoNull())
                    {
                        lblEncargo.Text = drDatosNomina.Encargo.ToString();
                        lblNombreEncargo.Visible = true;
                        lblEncargo.Visible = true;
                        pnlEncargo.Visible = true;
                        pnlDependenciaCentroCostoEncargo.Visible = true;
                        if (!drDatosNomina.IsDependenciaEncargoNull()) lblDependenciaEncargo.Text = drDatosNomina.DependenciaEncargo ?? "";
                        if (!drDatosNomina.IsCentroCostoEncargoNull()) lblCentroCostoEncargo.Text = drDatosNomina.CentroCostoEncargo ?? "";
                    }

                // Id 14 depends on a null check on the detail row rather than on the payroll row.
                if (Campos.Contains(14))
                    if (!drDatos.IsGradoEncargoNull())
                    {
                        lblGradoEncargo.Text = drDatos.GradoEncargo.ToString();
                        lblNombreGradoEncargo.Visible = true;
                        lblGradoEncargo.Visible = true;
                        pnlGradoEncargo.Visible = true;
                    }

                if (Campos.Contains(15))
                    if (!drDatosNomina.IsProcedimientoRetencionNull())
                    {
                        lblProcedimientoRetencion.Text = drDatosNomina.ProcedimientoRetencion.ToString();
                        lblNombreProcedimientoRetencion.Visible = true;
                        lblProcedimientoRetencion.Visible = true;
                    }

                if (Campos.Contains(16))
                    if (!drDatosNomina.IsPorcentajeRetencionNull())
                    {
                        lblPorcentajeRetencion.Text = drDatosNomina.PorcentajeRetencion.ToString();
                        lblNombrePorcentajeRetencion.Text = "Porcentaje Retención";
                        lblNombrePorcentajeRetencion.Visible = true;
                        lblPorcentajeRetencion.Visible = true;
                    }

                if (Campos.Contains(17))
                    if (!drDatosNomina.IsCupoDisponibleNull())
                    {
                        lblNombreCapacidad.Text = drDatosNomina.NombreCapacidad.ToString();

                        using (EvaluadorProPrc svEvaluador = new EvaluadorProPrc(Motor, null, null))
                        {
                            // With configuration 6048 at "N", which is also its default, a
                            // capacity of zero or less is shown as "0". For example -150.5 shows
                            // as "0", while any other setting shows it as "-150.50".
                            if (Motor.LeerConfiguracion(6048, "N").Equals("N"))
                            {
                                if (drDatosNomina.CupoDisponible > 0)
                                    lblCapacidad.Text = drDatosNomina.CupoDisponible.ToString("##,##0.00");
                                else
                                    lblCapacidad.Text = "0";
                            }
                            else
                                lblCapacidad.Text = drDatosNomina.CupoDisponible.ToString("##,##0.00");
                            lblNombreCapacidad.Visible = true;
                            lblCapacidad.Visible = true;
                        }
                    }

                if (Campos.Contains(18))
                    if (!drDatosNomina.IsBancoNull())
                    {
                        lblBanco.Text = drDatosNomina.Banco.ToString();
                        lblNombreBanco.Visible = true;
                        lblBanco.Visible = true;
                    }

                // The account shows only when both the number and the type are present, in the
                // form "number (type)".
                if (Campos.Contains(19))
                    if (!drDatosNomina.IsCuentaTipoNull() && !drDatosNomina.IsNumCuentaNull())
                    {
                        lblCuenta.Text = drDatosNomina.NumCuenta.ToString() + " (" + drDatosNomina.CuentaTipo.ToString() + ")";
                        lblNombreCuenta.Visible = true;
                        lblCuenta.Visible = true;
                    }
            }
        }

        /// <summary>
        /// Hides every optional label pair, the assignment and grade panels and the dependency and
        /// cost center panel. Callers then make visible only what applies.
        /// </summary>
        public void RestringirControles()
        {
            lblNombreCargo.Visible = false;
            lblCargo.Visible = false;

            lblNombreGrado.Visible = false;
            lblGrado.Visible = false;

            lblNombreNivelContratacion.Visible = false;
            lblNivelContratacion.Visible = false;

            lblNombreBasico.Visible = false;
            lblBasico.Visible = false;

            lblNombreDependencia.Visible = false;
            lblDependencia.Visible = false;

            lblNombreCiudadUbicacion.Visible = false;
            lblCiudadUbicacion.Visible = false;

            lblNombreSituacionLaboral.Visible = false;
            lblSituacionLaboral.Visible = false;

            lblNombreCentroCosto.Visible = false;
            lblCentroCosto.Visible = false;

            lblNombreEncargo.Visible = false;
            pnlEncargo.Visible = false;
            lblEncargo.Visible = false;

            lblNombreGradoEncargo.Visible = false;
            pnlGradoEncargo.Visible = false;
            lblGradoEncargo.Visible = false;

            lblNombreProcedimientoRetencion.Visible = false;
            lblProcedimientoRetencion.Visible = false;

            lblNombrePorcentajeRetencion.Visible = false;
            lblPorcentajeRetencion.Visible = false;

            lblNombreCapacidad.Visible = false;
            lblCapacidad.Visible = false;

            lblNombreBanco.Visible = false;
            lblBanco.Visible = false;

            lblNombreCuenta.Visible = false;
            lblCuenta.Visible = false;

            pnlDependenciaCentroCostoEncargo.Visible = false;
        }


        /// <summary>
        /// Reads the single city name for the given code through Motor.LeerEscalar with "" as the
        /// fallback value. The code is formatted into the SQL text with ToString.
        /// </summary>
        public string ValidaCiudad(decimal CodCiudad)
        {
            string sqlSentencia;
            string sCiudad = "";
            sqlSentencia = "Select Ciudad from Ciudad_TH where CodCiudad=" + CodCiudad.ToString();
            sCiudad = (string)Motor.LeerEscalar(sqlSentencia, "");
            return sCiudad;
        }

        /// <summary>
        /// Appends longitudDecimales zeros to sFormato. For example "0." with 2 becomes "0.00", and
        /// 0 leaves it unchanged. A negative count makes PadRight throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void FormatoValores(int longitudDecimales, ref string sFormato)
        {
            String sLongitudDecimales = "";
            sFormato = sFormato + sLongitudDecimales.PadRight(longitudDecimales, '0');
        }
        #endregion
        #region "Funciones del Datagrid"
        /// <summary>
        /// Runs once for each grid item on the current page and then for the footer. Items add
        /// their value to dTotal and are reformatted. The footer then writes either the income,
        /// deduction and net totals from ConsultaNomina or the plain page sum.
        /// </summary>
        private void dgConsultaNomina_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            int tipoEtiquetaTotales = 0;
            // The pattern shows up to eight decimals and drops trailing zeros. For example
            // 1234.5000 becomes "1,234.5".
            sFormato = "##,###0.########";
            using (ClasesGeneralesBD svDatoLiquidacion = new ClasesGeneralesBD(Motor))
            {
                switch (e.Item.ItemType)
                {
                    case ListItemType.Item:
                    case ListItemType.AlternatingItem:
                        {
                            // Empty value cells are skipped both for the page sum and for
                            // formatting. decimal.Parse on the rendered text would not accept
                            // "&nbsp;".
                            if (e.Item.Cells[iColValor].Text.ToString() != "&nbsp;")
                                this.dTotal = this.dTotal + decimal.Parse(e.Item.Cells[iColValor].Text);
                            if (e.Item.Cells[iColValor].Text.ToString() != "&nbsp;")
                            {
                                switch (ddlAgrupacion.SelectedValue.ToString())
                                {
                                    case "D":
                                        tipoEtiquetaTotales = 3;
                                        break;
                                    default:
                                        tipoEtiquetaTotales = 1;
                                        break;

                                }
                                this.sFormato = "##,###0.########";
                                // The cell is parsed and reformatted in place, so the text the
                                // footer later reads from items is already formatted.
                                e.Item.Cells[iColValor].Text = decimal.Parse(e.Item.Cells[iColValor].Text).ToString(this.sFormato);
                                e.Item.Cells[iColValor].Attributes.Add("align", "right");
                            }
                            break;
                        }
                    case ListItemType.Footer:
                        {
                            e.Item.Cells[1].Attributes.Add("align", "right");
                            e.Item.Cells[this.iColValor].Attributes.Add("align", "right");
                            // Items.Count covers only the items on the current page.
                            int gridLength = int.Parse(dgConsultaNomina.Items.Count.ToString());
                            // Relabels the last two items of the page as the income and deduction
                            // total rows. It only does so when the query is filtered to "I,D" and
                            // the next-to-last item has an empty second cell ("&nbsp;" is what the
                            // grid renders for an empty value). Items holds only the current page,
                            // so this needs at least two items on the page being rendered.
                            if (ddlTipoConcepto.SelectedValue.ToString() == "I,D" && gridLength >= 2 && dgConsultaNomina.Items[gridLength - 2].Cells[1].Text == "&nbsp;")
                            {
                                switch (ddlAgrupacion.SelectedValue.ToString())
                                {

                                    case "D":
                                        tipoEtiquetaTotales = 6;
                                        break;
                                    default:
                                        tipoEtiquetaTotales = 4;
                                        break;
                                }
                                // Income uses the same grouping-dependent value column as
                                // ConsultaNomina: 6 for details and 4 for the other groupings.
                                dgConsultaNomina.Items[gridLength - 2].Cells[1].Text = "Total Ingresos:";
                                dgConsultaNomina.Items[gridLength - 2].Cells[1].Attributes.Add("align", "right");
                                dgConsultaNomina.Items[gridLength - 2].Cells[tipoEtiquetaTotales].Text = this.dTotalIngresos.ToString(sFormato);
                                dgConsultaNomina.Items[gridLength - 2].Cells[tipoEtiquetaTotales].Attributes.Add("align", "right");
                                dgConsultaNomina.Items[gridLength - 1].Cells[1].Text = "Total Deducciones:";
                                dgConsultaNomina.Items[gridLength - 1].Cells[1].Attributes.Add("align", "right");
                                // Deductions were stored as negative, so they are negated for
                                // display. Adding them to income in the footer gives the net.
                                dgConsultaNomina.Items[gridLength - 1].Cells[tipoEtiquetaTotales].Text = (this.dTotalDeducciones * -1).ToString(sFormato);
                                dgConsultaNomina.Items[gridLength - 1].Cells[tipoEtiquetaTotales].Attributes.Add("align", "right");
                                if (ddlTipoConcepto.SelectedValue.ToString() == "I,D")
                                {
                                    e.Item.Cells[1].Text = "Total Neto:";
                                    e.Item.Cells[this.iColValor].Text = (this.dTotalIngresos + this.dTotalDeducciones).ToString(sFormato);
                                }
                            }
                            else
                            {
                                // Otherwise the footer shows dTotal, which is the sum of the
                                // values on the current page only, not of the whole result.
                                e.Item.Cells[1].Text = "Total:";
                                e.Item.Cells[this.iColValor].Text = this.dTotal.ToString(sFormato);
                            }

                            break;
                        }
                }
            }
        }
        #endregion

        /// <summary>
        /// A process change keeps the link, so the panel is reloaded for the new process, or hidden
        /// when either list has no selection.
        /// </summary>
        private void ddlProcesoLiquidacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
            {
                CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
            }
            else
            {
                BorraEtiquetasPanelNomina();
                pnlInfoNomina.Visible = false;

            }
        }

        /// <summary>
        /// A link change is the usual trigger for a full repaint of the panel, as described in the
        /// comment in the employee code handler.
        /// </summary>
        private void ddlVinculacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlProcesoLiquidacion.SelectedIndex != -1 && ddlVinculacion.SelectedIndex != -1)
            {
                CargarPanelInfoNomina(ddlProcesoLiquidacion.SelectedValue, Convert.ToDecimal(ddlVinculacion.SelectedValue));
            }
            else
            {
                BorraEtiquetasPanelNomina();
                pnlInfoNomina.Visible = false;

            }
        }
        public override void Configuracion()
        {
            // Overrides the base hook by calling NoImplementaNavegacion.
            NoImplementaNavegacion();
        }

        /// <summary>
        /// Empty override, so a removal request has no effect in this control.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Serves as scratch space in the ConsultaNomina totals loop. It is reset there before
        /// DataBind and then holds the running sum of the current page's values for the "Total:"
        /// footer.
        /// </summary>
        private decimal dTotal = 0;
        /// <summary>
        /// Income total over all rows of the last query, used only when the concept type is "I,D".
        /// </summary>
        private decimal dTotalIngresos = 0;
        /// <summary>
        /// Deduction total, accumulated as a negative number so that the net is income plus this
        /// value.
        /// </summary>
        private decimal dTotalDeducciones = 0;
        /// <summary>
        /// The grid column holding the value. It is passed by ref to ConsultaNomina on
        /// ClasesGeneralesBD and read by ItemDataBound to parse, format and sum the cells.
        /// </summary>
        private int iColValor = 0;
        private int iRedondeoValor = 0;
        private int iRedondeoValorVac = 0;
        /// <summary>
        /// The numeric format used for item cells and footer totals. It is set at the start of each
        /// ItemDataBound call.
        /// </summary>
        private string sFormato = "";

    }
}
