/*
 * Drives a search-and-list screen for employee evaluation records. The user narrows results by
 * evaluation code, employee code and evaluation reason, and the rows are loaded into
 * FiltroEstandarUC1 from a command built by EvaluacionEmpleado2BD.CargarFiltroII. The Init handler
 * builds the shared Motor from the session certificate before Load wires scripts and binds
 * lookups, and every database and process helper here is constructed with that same Motor. Row
 * binding turns the delete, annul and update buttons on or off from the row's state columns and
 * the evaluation's class and type. Click handlers act on the row's key columns and then reload the
 * grid with the current filter values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Collections.Generic;

namespace EvbeLio.ED.Web
{
    /// <summary>
    /// Overrides the Configuracion, Eliminar, Exportar and Descargar members of IUserControlFiltro,
    /// and adds its own Web Forms handlers for the search fields and both grid styles.
    /// </summary>
    public class EvaluacionEmpleado2FltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        #region ATRIBUTOS

        #region Controles del Web Forms

        protected Label lblMensajes;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected DropDownList ddlCodEvaluacionMotivo;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodEvaluacion;
        protected Button btnCodEvaluacion;
        protected TextBox txtEvaluacion;
        /// <summary>
        /// Embedded standard filter control: it owns the result GridView, the reserved-column
        /// position lookup, export, and the row button events that InitializeComponent subscribes
        /// to.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        #endregion

        #region CampodBusqueda

        #endregion

        #region Variables "Globales"

        /// <summary>
        /// Built per request in EvaluacionEmpleado2FltUC_Init from the session certificate and
        /// passed to every BD and Prc helper, so it must exist before Load or any postback event
        /// runs.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Code-to-description lookups used by the TextChanged handlers; both are created in the
        /// Init handler right after Motor, because their constructors take it.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

        #endregion

        #endregion

        #region EVENTOS

        #region IUserControlFiltro_Metodos

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// Keys come from the reserved-parameter dictionary; a missing key or non-numeric value
        /// throws into the catch below, as do failures of any database step.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            decimal CodEvaluacion, CodEmpleado, Secuencia, SecuenciaAnterior;
            string FechaIni, FechaFin, FechaFinPost;
            // Stays empty unless the record has an end date, which keeps the final date update
            // from running.
            FechaFinPost = "";

            try
            {
                CodEvaluacion = decimal.Parse(ParametrosReservados["CODEVALUACION"]);
                CodEmpleado = decimal.Parse(ParametrosReservados["CODEMPLEADO"]);
                Secuencia = decimal.Parse(ParametrosReservados["SECUENCIA"]);

                using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
                {
                    // Both dates are read before any deletion because the record they come from no
                    // longer exists after Borrar.
                    FechaIni = bd.GetFechaIni(CodEvaluacion, CodEmpleado, Secuencia);
                    FechaFin = bd.GetFechaFin(CodEvaluacion, CodEmpleado, Secuencia);

                    if (FechaFin != "")
                    {
                        // Finds the sequence of the same evaluation and employee that matches this
                        // record's end date, and its own end date becomes FechaFinPost.
                        SecuenciaAnterior = bd.GetSecuencia(CodEvaluacion, CodEmpleado, DateTime.Parse(FechaFin));
                        FechaFinPost = bd.GetFechaFin(CodEvaluacion, CodEmpleado, SecuenciaAnterior);
                    }

                    // Dependent data goes first, then the change reason, and the main record is
                    // deleted last.
                    bd.BorrarEnCascada(CodEvaluacion, CodEmpleado, Secuencia);
                    bd.EliminarMotivoCambio(CodEvaluacion, CodEmpleado, Secuencia);
                    bd.Borrar(CodEvaluacion, CodEmpleado, Secuencia);

                    // The dates of the remaining records are re-linked only when all three dates
                    // were found; a record with no end date skips this step entirely.
                    if (FechaIni != "" && FechaFin != "" && FechaFinPost != "")
                    {
                        bd.ActualizaFecha_Dias(CodEvaluacion, CodEmpleado, DateTime.Parse(FechaIni), DateTime.Parse(FechaFin), DateTime.Parse(FechaFinPost));
                    }

                    // Reloads with the current filter fields so the deleted row disappears from
                    // the grid.
                    CargarDataGrid();
                }
            }
            catch (Exception ex)
            {
                // Flags the failed delete to the filter control and shows the exception text in
                // place of any grid change.
                FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Exportar()
        {
            // Export is delegated entirely to the filter control, which holds the loaded data.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion

        #region Load Init
        /// <summary>
        /// Runs on every request, so the scripts, button handlers and view name are re-registered
        /// on postbacks as well as on first load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Colocar funciones java scripts a botones y eventos
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client-side employee search fills both the code box and the description box,
            // located by their rendered ClientIDs.
            btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // The SQL fragment excluding evaluation class 1 is the same one
            // txtCodEvaluacion_TextChanged passes to Configurar, so the popup and the typed lookup
            // accept the same evaluations.
            btnCodEvaluacion.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionIl(" codevaluacionclase not in(1)", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("ConfimarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());
            // The filter control must know its view name before CargarDataGrid asks it to load
            // data, so it is set on every request.
            FiltroEstandarUC1.FiltroVistaManual = "EVALUACIONEMPLEADO_VUED";

            // The reason list is bound only on the first request; on postbacks view state keeps
            // its items and the user's selection.
            if (!Page.IsPostBack)
            {
                EvaluacionMotivoLsSel evaluacionMotivoLsSel = new EvaluacionMotivoLsSel(Motor, true);
                evaluacionMotivoLsSel.CargarDatos();
                ddlCodEvaluacionMotivo.DataSource = evaluacionMotivoLsSel.DataSource;
                ddlCodEvaluacionMotivo.DataTextField = evaluacionMotivoLsSel.DataTextField;
                ddlCodEvaluacionMotivo.DataValueField = evaluacionMotivoLsSel.DataValueField;
                ddlCodEvaluacionMotivo.DataBind();
            }
        }
        #endregion

        #region Propios del Web Forms

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            CargarDataGrid();
        }

        /// <summary>
        /// Builds the three filter values from the form and hands the resulting command to the
        /// filter control; any exception ends up as text in lblMensajes.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                decimal CodEvaluacion, CodEmpleado, CodEvaluacionMotivo;
                using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
                {
                    // An empty or non-numeric code becomes 0: for example "15" gives 15, while ""
                    // or "abc" gives 0, and 0 is then passed to CargarFiltroII.
                    if (txtCodEvaluacion.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluacion.Text))
                        CodEvaluacion = decimal.Parse(txtCodEvaluacion.Text);
                    else CodEvaluacion = 0;

                    if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                        CodEmpleado = decimal.Parse(txtCodEmpleado.Text);
                    else CodEmpleado = 0;

                    // The item count guard keeps SelectedItem from being read on an empty list; a
                    // selected item with an empty value also yields 0.
                    if (ddlCodEvaluacionMotivo.Items.Count >= 1 && !ddlCodEvaluacionMotivo.SelectedItem.Value.Equals(0) && !ddlCodEvaluacionMotivo.SelectedItem.Value.Equals(""))
                        CodEvaluacionMotivo = decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value.ToString());
                    else CodEvaluacionMotivo = 0;

                    // The command is produced while bd is open and loaded by the filter control
                    // inside the same using block.
                    IDbCommand cmdTemporal = bd.CargarFiltroII(CodEvaluacion, CodEmpleado, CodEvaluacionMotivo);
                    FiltroEstandarUC1.CargarDatosCommand(cmdTemporal);
                    GridView _gridView = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    // Shows the columns of the custom consult button and the optional second
                    // button after every load; whether each row's button is enabled is decided in
                    // FiltroEstandarUC1_Filtro_RowDataBound.
                    _gridView.Columns[FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
                    _gridView.Columns[FiltroEstandarUC1.FiltroBtnOpcional2Index].Visible = true;
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=EDEE&IdControl=ED/EvaluacionEmpleado2UC&Modo=I");
        }

        /// <summary>
        /// Performs the same read-dates, delete and re-link steps as Eliminar, but takes its keys
        /// from fixed DataGrid cells and only reports errors, without setting ValidarEliminar.
        /// </summary>
        private void dgEvaluacionEmpleado2Flt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            decimal CodEvaluacion, CodEmpleado, Secuencia, SecuenciaAnterior;
            string FechaIni, FechaFin, FechaFinPost;
            FechaFinPost = "";
            try
            {
                // Cells 5, 6 and 7 hold evaluation code, employee code and sequence; these
                // DataGrid handlers use fixed positions, whereas the GridView handlers look
                // positions up by reserved column name.
                CodEvaluacion = decimal.Parse(e.Item.Cells[5].Text);
                CodEmpleado = decimal.Parse(e.Item.Cells[6].Text);
                Secuencia = decimal.Parse(e.Item.Cells[7].Text);

                using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
                {
                    FechaIni = bd.GetFechaIni(CodEvaluacion, CodEmpleado, Secuencia);
                    FechaFin = bd.GetFechaFin(CodEvaluacion, CodEmpleado, Secuencia);

                    if (FechaFin != "")
                    {
                        SecuenciaAnterior = bd.GetSecuencia(CodEvaluacion, CodEmpleado, DateTime.Parse(FechaFin));
                        FechaFinPost = bd.GetFechaFin(CodEvaluacion, CodEmpleado, SecuenciaAnterior);
                    }

                    bd.BorrarEnCascada(CodEvaluacion, CodEmpleado, Secuencia);
                    bd.EliminarMotivoCambio(CodEvaluacion, CodEmpleado, Secuencia);
                    bd.Borrar(CodEvaluacion, CodEmpleado, Secuencia);

                    if (FechaIni != "" && FechaFin != "" && FechaFinPost != "")
                    {
                        bd.ActualizaFecha_Dias(CodEvaluacion, CodEmpleado, DateTime.Parse(FechaIni), DateTime.Parse(FechaFin), DateTime.Parse(FechaFinPost));
                    }
                    CargarDataGrid();
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void dgEvaluacionEmpleado2Flt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                string CodEvaluacion = e.Item.Cells[5].Text;
                string CodEmpleado = e.Item.Cells[6].Text;
                string Secuencia = e.Item.Cells[7].Text;
                // The permission check runs before anything is stored or redirected; if it throws,
                // navigation does not happen and the message is shown instead.
                Motor.Seguridad.PermisoEmpleado(Decimal.Parse(CodEmpleado));

                // Saves the current path and query alongside modify mode so the edit screen can
                // return to this filtered list.
                Session["Navegar"] = new Navegar(enumModoNavegar.Modificar, Request.Url.PathAndQuery);
                Response.Redirect("Default.aspx?IdMenu=EDV2EE&IdControl=ED/EvaluacionEmpleado2UC&Modo=U&CodEvaluacion=" + CodEvaluacion + "&CodEmpleado=" + CodEmpleado + "&Secuencia=" + Secuencia);
            }
            catch (ApplicationException ex)
            {
                // Both catch branches format the error through UtilHGPrc.EventoCatch with the same
                // module and control names.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2FltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2FltUC");
            }
        }

        private void dgEvaluacionEmpleado2Flt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Only data rows carry keys and buttons; header, footer and pager items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btnEliminar = (LinkButton)e.Item.Cells[5].FindControl("cmdEliminar");
                // Delete starts disabled and is enabled with a confirm prompt only when cell 13 is
                // "A" or "R" and cell 14 is "V"; for example "A"/"V" enables it, while "A"/"X"
                // leaves it disabled.
                btnEliminar.Enabled = false;

                if ((e.Item.Cells[13].Text == "A" && e.Item.Cells[14].Text == "V") || (e.Item.Cells[13].Text == "R" && e.Item.Cells[14].Text == "V"))
                {
                    btnEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                    btnEliminar.Enabled = true;
                }
            }

            //Se valida si es anual para que pueda o no ser convertida en Semestral
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // The convert button is enabled only for a row of motive "Anual" in state "A" and
                // "V", when ObtieneCompetenciasCalificadas returns 0,
                // ObtieneCompetenciasExistentes returns more than 0 and
                // ObtieneEvaluacionesExistentes returns exactly 1.
                LinkButton btnConvertirEvaluacion = (LinkButton)e.Item.Cells[5].FindControl("cmdConvertir");
                btnConvertirEvaluacion.Enabled = false;

                decimal CodEvaluacion, CodEmpleado, Secuencia, valCalificados, valCompetencias, validaEvaluaciones;
                CodEvaluacion = decimal.Parse(e.Item.Cells[5].Text);
                CodEmpleado = decimal.Parse(e.Item.Cells[6].Text);
                Secuencia = decimal.Parse(e.Item.Cells[7].Text);

                if (e.Item.Cells[12].Text == "Anual" && e.Item.Cells[13].Text == "A" && e.Item.Cells[14].Text == "V")
                {
                    using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
                    {
                        valCompetencias = bd.ObtieneCompetenciasCalificadas(CodEvaluacion, CodEmpleado, Secuencia);
                        valCalificados = bd.ObtieneCompetenciasExistentes(CodEvaluacion, CodEmpleado, Secuencia);
                        validaEvaluaciones = bd.ObtieneEvaluacionesExistentes(CodEvaluacion, CodEmpleado);
                    }

                    if (valCompetencias == 0 && valCalificados > 0 && validaEvaluaciones == 1)
                    {                        
                        btnConvertirEvaluacion.Attributes.Add("onclick",EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("Desea Convertir en Semestral la Evaluación seleccionada?"));
                        btnConvertirEvaluacion.Enabled = true;
                    }
                }

                //Se valida si es horasemestral para que pueda ser Anulada
                using (EvaluacionPrc bd = new EvaluacionPrc(Motor))
                {
                    // Two lookups run per bound row; only class 2 combined with type 5 enables
                    // cells 3 and 4 and attaches confirm prompts, and any other pair disables both
                    // cells.
                    decimal valoralCodEvaluacionClase = bd.ObtenerCodEvaluacionClase(CodEvaluacion);
                    decimal valoralCodEvaluacionTipo = bd.ObtenerCodEvaluacionTipo(CodEvaluacion);

                    if (valoralCodEvaluacionClase == 2 && valoralCodEvaluacionTipo == 5)
                    {
                        LinkButton btnAnularEvaluacionPorHorasEvDesempeno = (LinkButton)e.Item.Cells[5].FindControl("cmdAnular");
                        btnAnularEvaluacionPorHorasEvDesempeno.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("¿Desea continuar con la anulación? esta acción no es reversible"));

                        // The same variable is reused for the update button, which gets its own
                        // irreversible-action prompt.
                        btnAnularEvaluacionPorHorasEvDesempeno = (LinkButton)e.Item.Cells[5].FindControl("cmdActualizar");
                        btnAnularEvaluacionPorHorasEvDesempeno.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("¿Desea continuar con la actualización? el proceso no es reversible"));

                        e.Item.Cells[3].Enabled = true;
                        e.Item.Cells[4].Enabled = true;
                    }
                    else
                    {
                        e.Item.Cells[3].Enabled = false;
                        e.Item.Cells[4].Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init;
        /// subscribing afterwards would mean EvaluacionEmpleado2FltUC_Init never runs and Motor
        /// stays null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Subscribes the three filter-control events, the text-change and button handlers, and the
        /// Load and Init handlers of this control.
        /// </summary>
        private void InitializeComponent()
        {
            this.FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
            this.FiltroEstandarUC1.Filtro_BtnOpcional2_Click += Filtro_BtnOpcional2_Click;

            this.txtCodEvaluacion.TextChanged += new System.EventHandler(this.txtCodEvaluacion_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EvaluacionEmpleado2FltUC_Init);
        }

        /// <summary>
        /// Controla los eventos en el momento de dar enlace de datos a la regilla
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry the key columns and buttons handled here.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Buttons are found by the IDs the filter control exposes; delete starts disabled
                // while consult is always enabled.
                Button btnEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);
                btnEliminar.Enabled = false;

                Button btnConsultar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarID);
                btnConsultar.Enabled = true;

                // Columns are located by reserved name rather than index, so this rule does not
                // depend on column order: delete is enabled only for ESTADO "A" or "R" together
                // with ESTADOEE "V".
                if ((e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO")].Text == "A"
                        && e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADOEE")].Text == "V")
                    || (e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO")].Text == "R"
                        && e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADOEE")].Text == "V"))
                {
                    btnEliminar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
                    btnEliminar.Enabled = true;
                }

                decimal CodEvaluacion, CodEmpleado, Secuencia, valCalificados, valCompetencias, validaEvaluaciones;
                // Each key cell is parsed with decimal.Parse; a non-numeric cell throws out of row
                // binding, since nothing here catches it.
                CodEvaluacion = decimal.Parse(e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION")].Text);
                CodEmpleado = decimal.Parse(e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO")].Text);
                Secuencia = decimal.Parse(e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIA")].Text);

                if (e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("EVALUACIONMOTIVO")].Text == "Anual" && e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO")].Text == "A" && e.Row.Cells[FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADOEE")].Text == "V")
                {
                    using (EvaluacionEmpleado2BD bd = new EvaluacionEmpleado2BD(Motor))
                    {
                        valCompetencias = bd.ObtieneCompetenciasCalificadas(CodEvaluacion, CodEmpleado, Secuencia);
                        valCalificados = bd.ObtieneCompetenciasExistentes(CodEvaluacion, CodEmpleado, Secuencia);
                        validaEvaluaciones = bd.ObtieneEvaluacionesExistentes(CodEvaluacion, CodEmpleado);
                    }
                }

                //Modifcar el label del boton
                LinkButton btnConsultarPersonalizado = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                // The generic custom-consult and optional buttons are relabelled on every row;
                // their clicks reach Filtro_BtnConsultarPersonalizado_Click and
                // Filtro_BtnOpcional2_Click.
                btnConsultarPersonalizado.Text = "Anular";

                LinkButton btnOpcional2 = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcional2ID);
                btnOpcional2.Text = "Actualizar";

                //Se valida si es horasemestral para que pueda ser Anulada
                using (EvaluacionPrc bd = new EvaluacionPrc(Motor))
                {
                    decimal valoralCodEvaluacionClase = bd.ObtenerCodEvaluacionClase(CodEvaluacion);
                    decimal valoralCodEvaluacionTipo = bd.ObtenerCodEvaluacionTipo(CodEvaluacion);

                    // This is the same class 2 and type 5 rule as the DataGrid binding; both
                    // buttons are enabled with confirm prompts for that pair and disabled for any
                    // other.
                    if (valoralCodEvaluacionClase == 2 && valoralCodEvaluacionTipo == 5)
                    {
                        btnConsultarPersonalizado.Enabled = true;
                        btnConsultarPersonalizado.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("¿Desea continuar con la anulación? esta acción no es reversible"));

                        btnOpcional2.Enabled = true;
                        btnOpcional2.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("¿Desea continuar con la actualización? el proceso no es reversible"));

                    }
                    else
                    {
                        btnConsultarPersonalizado.Enabled = false;
                        btnOpcional2.Enabled = false;
                    }
                }
            }
        }


        /// <summary>
        /// Receives the clicked row from the filter control, reads its three keys by reserved
        /// position, annuls that record, and reloads the grid after the process helper has been
        /// disposed.
        /// </summary>
        protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {

            try
            {
                using (EvaluacionEmpleado2Prc bd = new EvaluacionEmpleado2Prc(Motor))
                {
                    int posicionCodEvaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
                    int posicionCodEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
                    int posicionSecuencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIA");

                    decimal CodEvaluacion = decimal.Parse(gridViewRow.Cells[posicionCodEvaluacion].Text);
                    decimal CodEmpleado = decimal.Parse(gridViewRow.Cells[posicionCodEmpleado].Text);
                    decimal Secuencia = decimal.Parse(gridViewRow.Cells[posicionSecuencia].Text);
                    bd.AnularEvaluacionEmpleado(CodEvaluacion, CodEmpleado, Secuencia);

                }
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2FltUC");
            }
        }

        /// <summary>
        /// The update process needs only the evaluation and employee codes, not the sequence, and
        /// returns a message that is shown to the user as a browser alert.
        /// </summary>
        protected void Filtro_BtnOpcional2_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                int posicionCodEvaluacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEVALUACION");
                int posicionCodEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
                using (EvaluacionEmpleado2Prc bd = new EvaluacionEmpleado2Prc(Motor))
                {
                    decimal CodEvaluacion = decimal.Parse(gridViewRow.Cells[posicionCodEvaluacion].Text);
                    decimal CodEmpleado = decimal.Parse(gridViewRow.Cells[posicionCodEmpleado].Text);
                    var mensaje=bd.ActualizarDocentesAnual(CodEvaluacion,CodEmpleado);
                    // Each Environment.NewLine in the message becomes the two characters backslash
                    // and n, so a multi-line message stays one JavaScript string literal and the
                    // alert still shows separate lines.
                    string alerta = "<script> alert('" + mensaje.Replace(System.Environment.NewLine, "\\n") + "'); </Script>";
                    this.Page.RegisterStartupScript("Ventana", alerta);
                }
                CargarDataGrid();
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2FltUC");
            }
        }
        #endregion

        /// <summary>
        /// Rebinding is needed on every page change because the data is not kept between requests.
        /// </summary>
        private void dgEvaluacionEmpleado2Flt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                CargarDataGrid();
            }
        }

        /// <summary>
        /// Casts the session Certificado into a new Motor; the two lookup helpers are created after
        /// it because they are built with it.
        /// </summary>
        private void EvaluacionEmpleado2FltUC_Init(object sender, System.EventArgs e)
        {
            //Iniciar Clase Motor
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
        }

        /// <summary>
        /// Lookup happens only for numeric text, so non-numeric input such as "12a" leaves val
        /// empty and reports "El Empleado no existe", while an empty box clears the description
        /// with no message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string val = "";
            if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                val = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            //Actualizar Mensaje
            lblMensajes.Text = "";
            // The description is cleared first so a stale name never stays next to a changed code.
            txtEmpleado.Text = "";

            string msgError = "";

            //Finalmente validar y cargar mensaje
            if (msgError == "" && txtCodEmpleado.Text != "")
            {
                if (val == "")
                    msgError = "El Empleado no existe";
                else
                    txtEmpleado.Text = val;
            }

            lblMensajes.Text = msgError;
        }

        private void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
        {
            string val = "";
            if (txtCodEvaluacion.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluacion.Text))
            {
                // Points the lookup at the evaluation table, key and description columns, with the
                // same class restriction as the search popup.
                bsBuscarDescripcionEvaluacion.Configurar("Evaluacion_TED", "CodEvaluacion", "Evaluacion", " codevaluacionclase not in(1)");
                val = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);
            }
            //Actualizar Mensaje
            lblMensajes.Text = "";
            txtEvaluacion.Text = "";

            string msgError = "";

            //Finalmente validar y cargar mensaje
            if (msgError == "" && txtCodEvaluacion.Text != "")
            {
                // An empty lookup result for a non-empty code, whether unknown or non-numeric,
                // gives "La Evaluación no existe"; otherwise the description box is filled.
                if (val == "")
                    msgError = "La Evaluación no existe";
                else
                    txtEvaluacion.Text = val;
            }

            lblMensajes.Text = msgError;
        }

        /// <summary>
        /// The DataGrid cancel command leads to the ConvertirEvaluacion2UC screen for the row's
        /// three keys, saving the current URL so that screen can return here.
        /// </summary>
        private void dgEvaluacionEmpleado2Flt_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string CodEvaluacion = e.Item.Cells[5].Text;
            string CodEmpleado = e.Item.Cells[6].Text;
            string Secuencia = e.Item.Cells[7].Text;

            Session["Navegar"] = new Navegar(enumModoNavegar.Modificar, Request.Url.PathAndQuery);
            Response.Redirect("Default.aspx?IdMenu=EDV2EECE&IdControl=ED/ConvertirEvaluacion2UC&Modo=U&CodEvaluacion=" + CodEvaluacion + "&CodEmpleado=" + CodEmpleado + "&Secuencia=" + Secuencia);
        }

        /// <summary>
        /// Dispatches on CommandName: "Anular" annuls the record from cells 5 to 7, "Actualizar"
        /// runs the update for the evaluation and employee and alerts its message, and any other
        /// command only clears the message.
        /// </summary>
        private void DgEvaluacionEmpleado2Flt_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // Clears the label first so an earlier error does not remain after a command that
                // succeeds.
                lblMensajes.Text = string.Empty;

                using (EvaluacionEmpleado2Prc bd = new EvaluacionEmpleado2Prc(Motor))
                {
                    if (e.CommandName == "Anular")
                    {
                        // Convert.ToDecimal on the fixed cells throws on non-numeric text, which
                        // the catch below reports through EventoCatch.
                        decimal codEvaluacion = Convert.ToDecimal(e.Item.Cells[5].Text);
                        decimal codEmpleado = Convert.ToDecimal(e.Item.Cells[6].Text);
                        decimal secuencia = Convert.ToDecimal(e.Item.Cells[7].Text);
                        bd.AnularEvaluacionEmpleado(codEvaluacion, codEmpleado,secuencia);
                        CargarDataGrid();
                    }
                    else if (e.CommandName == "Actualizar")
                    {
                        decimal codEvaluacion = Convert.ToDecimal(e.Item.Cells[5].Text);
                        decimal codEmpleado = Convert.ToDecimal(e.Item.Cells[6].Text);
                        var mensaje=bd.ActualizarDocentesAnual(codEvaluacion,codEmpleado);
                        string alerta = "<script> alert('" + mensaje.Replace(System.Environment.NewLine, "\\n") + "'); </Script>";
                        this.Page.RegisterStartupScript("Ventana", alerta);
                        CargarDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "ED", "EvaluacionEmpleado2FltUC");
            }
        }

        #endregion

    }
}
