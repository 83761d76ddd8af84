/*
 * Records the vacation periods an employee takes. It also reopens a saved record so that only its
 * administrative act, observation and reliquidation flag can be changed. In insert mode the user
 * enters an employee code and picks a vinculación. A grid then lists the periods the employee can
 * take, with days in time and in money. CalcularFechas chains the dates of the checked rows, and
 * btnAceptar_Click validates them, buffers them in a VacacionesTomadas2Prc and inserts them inside
 * Motor transactions. In update mode (query Modo=U with NUMVINCULACION, PROCESO and PERIODO)
 * CargarDatos fills and locks the form and shows the related novedades. Motor is created in Init
 * before Load. The Modo parameter, the bEditar flag and the session key "valiargrid" steer which
 * checks and grid resets run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CLModelo = EvbeLio.CL.Modelo;
using CLBD = EvbeLio.CL.BD;
using CLProceso = EvbeLio.CL.Proceso;
using HGBD = EVROLIN.HG.BD;
using HGComun = EVROLIN.HG.Comun;
using HGProceso = EVROLIN.HG.Proceso;
using HGWeb = EVROLIN.HG.Web;
using PPBD = EvbeLio.PP.BD;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// User control for the vacation form, derived from HGWeb.IUserControl, whose Configuracion and
    /// Eliminar members it overrides. ASP.NET creates a new instance for every request, so none of
    /// the private fields below carry over between postbacks; only control state and Session do.
    /// </summary>
    public class VacacionesTomadas2UC : HGWeb.IUserControl
    {
        /// <summary>
        /// Protected control fields are bound by ASP.NET to the markup controls with the same ID;
        /// the code only reads and writes their properties.
        /// </summary>
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        /// <summary>
        /// Grid of periods. Code reads its cells by position: 1 is the period passed to the process
        /// layer, 2 the days allowed, 3 the type text, 6/7 the time start and end, 8/9 the money
        /// start and end, 10 the calendar class, 11/12 the stored time and money days. Its template
        /// holds chkTomar, txtTiempo and txtDinero.
        /// </summary>
        protected DataGrid dgVacaciones;
        protected TextBox txtFechaIni;
        protected Button btnCalcular;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaRetorno;
        protected TextBox txtFechaLiquidacion;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected TextBox txtObservaciones;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected Label lblTituloGrid;
        protected Label lblMensajeGrid;
        protected TextBox txtEmpleado;
        protected DataGrid dgVacacionesDisfrutadas;
        protected Panel pnlDisfrutadas;
        protected Panel pnlNovPeriodicas;
        protected DataGrid dgNovPeriodicas;
        protected Panel pnlNovOcasional;
        protected DataGrid dgNovOcasional;
        protected CheckBox chkDesligar;
        protected CheckBox chkEsReliq;
        /// <summary>
        /// The three hidden fields are filled from the query string on the first load of an update
        /// request.
        /// </summary>
        protected HiddenField hdNumvinculacion;
        protected HiddenField hdProceso;
        protected HiddenField hdPeriodo;

        /// <summary>
        /// Database engine built in VacacionesTomadasUC_Init from the session certificate; every
        /// query, configuration read and transaction in this control goes through it.
        /// </summary>
        HGBD.Motor Motor;
        /// <summary>
        /// Set only by CargarDatos when a saved record loads. While true, AccionesGrid leaves the
        /// grid and its labels alone, so the rows just bound are not wiped when CargarDatos calls
        /// txtCodEmpleado_TextChanged. Being a per-instance field, it is false again on every
        /// postback.
        /// </summary>
        bool bEditar = false;
        /// <summary>
        /// Value of the "Modo" request parameter, read on each Load; the code tests it against "I"
        /// (insert) and "U" (update).
        /// </summary>
        String sModo;
        /// <summary>
        /// Set on every Load by DeshabilitarLiquidacionTiempo from configuration key 6463.
        /// ValidacionesGrid reads it to decide whether money days are allowed when chkDesligar is
        /// checked.
        /// </summary>
        bool blnActivarLiquidacionTiempoDinero;
        /// <summary>
        /// Holds the stored DESLIGAR flag only while CargarDatos rebinds the grid.
        /// dgVacaciones_ItemDataBound reads it during that bind, and CargarDatos then sets it back
        /// to false.
        /// </summary>
        bool blnDesligar;

        /// <summary>
        /// Runs on every request after Init has created Motor. It validates the anti-forgery token
        /// on postbacks, reads the mode and resets the panels. It binds the act list only on the
        /// first load, and loads a saved record when the query string carries all three keys. Event
        /// handlers such as btnAceptar_Click run after it, so they see sModo and
        /// blnActivarLiquidacionTiempoDinero already set.
        /// </summary>
        void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // A missing or mismatched token throws HttpAntiForgeryException. The catch
                    // sets the expiry message and rethrows, so the request does not reach the
                    // control's event handlers.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Read on every request, including postbacks, so every handler that tests sModo
            // depends on the Modo parameter still being in the request.
            sModo = Page.Request.Params["Modo"];

            // The key "Buscar" makes the page register this search script block once, even if Load
            // registers it again.
            Page.RegisterStartupScript("Buscar", HGWeb.BuscarJs.Buscar());

            //Boton de enlace a la busqueda de Empleados
            btnCodEmpleado.Attributes.Add("onclick", HGWeb.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Both novedad panels are hidden on every request. Only CargarNovPeriodicas and
            // CargarNovOcasional show them, and those run only from CargarDatos on the first load,
            // so any postback hides them again.
            pnlNovPeriodicas.Visible = false;
            pnlNovOcasional.Visible = false;
            // Must run before any event handler, because ValidacionesGrid reads the flag it sets
            // and the flag is not kept between requests.
            DeshabilitarLiquidacionTiempo();
            HGBD.UtilHGBD myUtilHGBD = new HGBD.UtilHGBD(Motor);
            if (!Page.IsPostBack)
            {
                // The act list is bound only on the first load and then kept by view state. It has
                // to be bound before CargarDatos, which selects the stored act by value.
                CLBD.ActoAdministrativoLsSel mActoAdministrativoLsSel =
                    new CLBD.ActoAdministrativoLsSel(Motor, false);
                mActoAdministrativoLsSel.CargarDatos();
                ddlCodActoAdministrativo.DataSource = mActoAdministrativoLsSel.DataSource;
                ddlCodActoAdministrativo.DataTextField = mActoAdministrativoLsSel.DataTextField;
                ddlCodActoAdministrativo.DataValueField = mActoAdministrativoLsSel.DataValueField;
                ddlCodActoAdministrativo.DataBind();

                // A saved record is loaded only when NUMVINCULACION, PROCESO and PERIODO are all
                // present; with any of them absent the form starts empty.
                if (Page.Request["NUMVINCULACION"] != null && Page.Request["PROCESO"] != null
                    && Page.Request["PERIODO"] != null)
                {
                    hdNumvinculacion.Value = Page.Request["NUMVINCULACION"];
                    hdProceso.Value = Page.Request["PROCESO"];
                    hdPeriodo.Value = Page.Request["PERIODO"];
                    CargarDatos(Page.Request["NUMVINCULACION"],
                        Page.Request["PROCESO"], Page.Request["PERIODO"]);
                }
            }

            // The reliquidation checkbox is made visible only when configuration keys 6505 and
            // 6569 both read "S" in any letter case; each defaults to "N". Nothing here hides it
            // otherwise.
            if (Motor.LeerConfiguracion(6505, "N").ToUpper().Equals("S") &&
                Motor.LeerConfiguracion(6569, "N").ToUpper().Equals("S"))
                chkEsReliq.Visible = true;

            // Update mode disables the key inputs on every request, not just the first, so
            // postbacks cannot unlock them.
            if (sModo == "U")
            {
                ValidarCamposParaActualizar();
            }
        }

        /// <summary>
        /// Disables the employee, date, search and grid controls; it checks no values.
        /// </summary>
        void ValidarCamposParaActualizar()
        {
            txtCodEmpleado.Enabled = false;
            txtFechaIni.Enabled = false;
            txtFechaFin.Enabled = false;
            txtFechaLiquidacion.Enabled = false;
            txtFechaRetorno.Enabled = false;
            btnCodEmpleado.Enabled = false;
            dgVacaciones.Enabled = false;
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit because base.OnInit raises the Init event.
        /// That event is handled by VacacionesTomadasUC_Init, so the handler must be attached first
        /// or Motor would never be created.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///        Método necesario para admitir el Diseñador. No se puede modificar
        ///        el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.ddlVinculacion.SelectedIndexChanged += new EventHandler(this.ddlVinculacion_SelectedIndexChanged);
            this.dgVacaciones.ItemDataBound += new DataGridItemEventHandler(this.dgVacaciones_ItemDataBound);
            this.dgNovPeriodicas.EditCommand += new DataGridCommandEventHandler(this.dgNovPeriodicas_EditCommand);
            this.dgNovOcasional.EditCommand += new DataGridCommandEventHandler(this.dgNovOcasional_EditCommand);
            this.dgVacacionesDisfrutadas.ItemDataBound += new DataGridItemEventHandler(this.dgVacacionesDisfrutadas_ItemDataBound);
            this.dgVacacionesDisfrutadas.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgVacacionesDisfrutadas_PageIndexChanged);
            this.txtFechaIni.TextChanged += new EventHandler(this.txtFechaIni_TextChanged);
            this.btnCalcular.Click += new EventHandler(this.btnCalcular_Click);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.VacacionesTomadasUC_Init);
        }

        /// <summary>
        /// Builds Motor from the "Certificado" session entry, cast to HGBD.Certificado. Every later
        /// database call on this request uses this instance.
        /// </summary>
        private void VacacionesTomadasUC_Init(object sender, EventArgs e)
        {
            Motor = new HGBD.Motor((HGBD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Fills the form from a saved record in this order: header fields, vinculación list,
        /// stored DESLIGAR flag, the period grid for the process and period, periodic novedades
        /// (only when detail rows exist), occasional novedades, then locks the inputs. A missing
        /// record raises an ApplicationException. Every exception is turned into a message in
        /// lblMensajes after rolling back any open transaction.
        /// </summary>
        void CargarDatos(String NumVinculacion, String Proceso, String Periodo)
        {
            //Información General
            try
            {
                using (CLProceso.VacacionesTomadas2Prc myVacacionesTomadas2Prc = new CLProceso.VacacionesTomadas2Prc(Motor))
                {
                    // A null table means no record, which takes the else branch and throws;
                    // otherwise only the first row is used.
                    DataTable vDataTable = myVacacionesTomadas2Prc.CargarVacacionesTomadas(NumVinculacion, Proceso);
                    if (vDataTable != null)
                    {
                        //Marcamos la variable global para que no se carguen datos nuevos para el gridview de vacaciones en la carga inicial
                        bEditar = true;

                        txtCodEmpleado.Text = vDataTable.Rows[0]["CODEMPLEADO"].ToString();

                        // Each stored date is parsed from its string form and shown in the session
                        // "Formato" pattern, so the session must hold that key.
                        txtFechaIni.Text = DateTime.Parse(vDataTable.Rows[0]["FECHAINI"].ToString()).ToString(Session["Formato"].ToString());
                        txtFechaFin.Text = DateTime.Parse(vDataTable.Rows[0]["FECHAFIN"].ToString()).ToString(Session["Formato"].ToString());
                        txtFechaLiquidacion.Text = DateTime.Parse(vDataTable.Rows[0]["FECHALIQUIDACION"].ToString()).ToString(Session["Formato"].ToString());
                        txtFechaRetorno.Text = DateTime.Parse(vDataTable.Rows[0]["FECHARETORNO"].ToString()).ToString(Session["Formato"].ToString());

                        ddlCodActoAdministrativo.SelectedValue = vDataTable.Rows[0]["CODACTOADMINISTRATIVO"].ToString();
                        // The act date is optional: a DBNull value leaves the textbox empty
                        // instead of being parsed.
                        txtActoAdministrativoFecha.Text = vDataTable.Rows[0]["ACTOADMINISTRATIVOFECHA"] != DBNull.Value
                            ? DateTime.Parse(vDataTable.Rows[0]["ACTOADMINISTRATIVOFECHA"].ToString())
                                .ToString(Session["Formato"].ToString())
                            : String.Empty;
                        txtActoAdministrativoNumero.Text = vDataTable.Rows[0]["ACTOADMINISTRATIVONUMERO"].ToString();

                        txtObservaciones.Text = vDataTable.Rows[0]["OBSERVACIONES"].ToString();

                        //Cargamos los datos de Vinculaciones del CI
                        txtCodEmpleado_TextChanged(null, null);
                        // Set before the grid rebind so dgVacaciones_ItemDataBound can tell that
                        // DESLIGAR was stored as "S" and keep chkDesligar checked, even on rows
                        // with zero time days.
                        blnDesligar = vDataTable.Rows[0]["DESLIGAR"].Equals("S");
                        if (vDataTable.Rows[0]["DESLIGAR"] != null && vDataTable.Rows[0]["DESLIGAR"] != DBNull.Value && blnDesligar)
                            chkDesligar.Checked = true;

                        //Información de los diferentes dias que se estan actualizando
                        CargarVacacionesDerechoXProceso(Decimal.Parse(NumVinculacion),
                            Decimal.Parse(Proceso), Decimal.Parse(Periodo));

                        //Datos de las novedades del empleado en la configuración
                        using (CLBD.VacacionesTomadasDetBD myVacacionesTomadasDetBD =
                            new CLBD.VacacionesTomadasDetBD(Motor))
                        {
                            // The detail rows for this vinculación, process and period only decide
                            // whether periodic novedades are shown; DateTime.MinValue is passed as
                            // the start-date filter.
                            myVacacionesTomadasDetBD.Seleccionar(Decimal.Parse(NumVinculacion),
                                Decimal.Parse(Proceso), Decimal.Parse(Periodo));
                            CLBD.VacacionesTomadasDetDs.VacacionesTomadasDet_TCLDataTable vVacacionesTomadasDetDataTable =
                                myVacacionesTomadasDetBD.DataSource as CLBD.VacacionesTomadasDetDs.VacacionesTomadasDet_TCLDataTable;
                            //Cargar Novedades pertinentes
                            if (vVacacionesTomadasDetDataTable.Rows.Count > 0)
                            {
                                CLBD.VacacionesTomadasDetDs.VacacionesTomadasDet_TCLRow vRow =
                                    vVacacionesTomadasDetDataTable.Rows[0] as CLBD.VacacionesTomadasDetDs.VacacionesTomadasDet_TCLRow;
                                CargarNovPeriodicas(Decimal.Parse(NumVinculacion),
                                    Decimal.Parse(Proceso), DateTime.MinValue);
                            }
                        }
                        // Occasional novedades are loaded for the vinculación and process whether
                        // or not detail rows exist.
                        CargarNovOcasional(Decimal.Parse(NumVinculacion),
                            Decimal.Parse(Proceso));

                        // Locks the inputs the record fixes. Only the act fields, observations and
                        // the reliquidation choice stay editable.
                        txtCodEmpleado.Enabled = false;
                        ddlVinculacion.Enabled = false;
                        txtFechaIni.Enabled = false;
                        btnCalcular.Enabled = false;
                        txtFechaFin.Enabled = false;
                        txtFechaRetorno.Enabled = false;
                        txtFechaLiquidacion.Enabled = false;
                        chkDesligar.Enabled = false;
                        // Reset only after the grid bind has used it, so later binds in this
                        // request treat DESLIGAR as not stored.
                        blnDesligar = false;
                        chkEsReliq.Enabled = false;
                    }
                    else
                        throw new ApplicationException("Información de vacaciones no encontrada");
                }

                // After the form is filled, a nonzero result from NovOcasionalBD.Seleccionar for
                // this vinculación, the start date, the liquidation date and 3 pre-checks
                // chkEsReliq. The dates are converted from the text just written to the textboxes.
                if (!String.IsNullOrWhiteSpace(txtFechaIni.Text) && !String.IsNullOrWhiteSpace(txtFechaLiquidacion.Text))
                {
                    decimal PermitirNegativo = 0;

                    using (var myNovBD = new CLBD.NovOcasionalBD(Motor))
                    {
                        PermitirNegativo = myNovBD.Seleccionar(Decimal.Parse(NumVinculacion), Convert.ToDateTime(txtFechaIni.Text)
                            , Convert.ToDateTime(txtFechaLiquidacion.Text), 3);
                        if (PermitirNegativo != 0) chkEsReliq.Checked = true;
                    }
                }

            }
            catch (ApplicationException myArgument)
            {
                // Any failure while loading rolls back an open transaction and shows the message
                // built by EventoCatch instead of propagating.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "VacacionesTomadas2UC");
            }
            catch (Exception myException)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "VacacionesTomadas2UC");
            }
        }

        /// <summary>
        /// Saves the form. The checked grid rows are scanned in order and their time and money days
        /// are buffered in a VacacionesTomadas2Prc. In insert mode, whenever the type text changes
        /// between checked rows, the group before it is inserted in its own transaction. After the
        /// loop the liquidation date must match the cronogram date returned by ValidarCronograma
        /// before the last group is inserted. In update mode only the observation, act data and
        /// reliquidation novedad are written. All failures roll back and show a message.
        /// </summary>
        void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                decimal vDias = 0;
                decimal vDiasMaximos = 0;
                decimal vDiasDinero = 0;
                decimal vDiasTomados = 0;
                DateTime vFechaInicial = new DateTime();
                DateTime vFechaFinal = new DateTime();
                DateTime vFechaRetorno = new DateTime();
                String vTipoVacacion = String.Empty;
                String vUltimoPeriodo = String.Empty;
                Boolean vPrimeraVuelta = true;
                // DBNull defaults let empty optional inputs reach the database as nulls; each is
                // replaced only when its input has a value.
                Object vCodActoAdministrativo = DBNull.Value;
                Object vActoAdministrativoFecha = DBNull.Value;
                Object vActoAdministrativoNumero = DBNull.Value;
                Object Observacion = DBNull.Value;
                if (Modo == "I")
                {
                    ValidarCamposObligatorios();
                }
                if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                    vCodActoAdministrativo = Decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                if (txtActoAdministrativoFecha.Text != "" || HGComun.Validar.EsFecha(txtActoAdministrativoFecha.Text))
                    vActoAdministrativoFecha = DateTime.Parse(txtActoAdministrativoFecha.Text);
                if (txtActoAdministrativoNumero.Text != "")
                    vActoAdministrativoNumero = txtActoAdministrativoNumero.Text;
                if (txtObservaciones.Text != "")
                    Observacion = txtObservaciones.Text;

                CLProceso.VacacionesTomadas2Prc myVacacionesTomadas2Prc =
                    new CLProceso.VacacionesTomadas2Prc(Motor);

                try
                {
                    // Clears whatever the process object has buffered. It is cleared again after
                    // each intermediate insert, so every EjecutarInsercion sees only its own group
                    // of rows.
                    myVacacionesTomadas2Prc.LimpiarVacaciones();
                    // When the vinculación has accumulated periods, the session flag "valiargrid"
                    // is set to "1" inside the loop. In insert mode that makes ValidacionesGrid
                    // run for each row.
                    Decimal TotalAcumulados = myVacacionesTomadas2Prc.TotalPeriodosAcumulados(Convert.ToDecimal(ddlVinculacion.SelectedValue));

                    foreach (DataGridItem vDataGridItem in dgVacaciones.Items)
                    {
                        //Para que Program_CL no me salte a multiples variables de control en la DLL
                        if (!vPrimeraVuelta && vUltimoPeriodo != vDataGridItem.Cells[3].Text.ToUpper())
                        {
                            vDiasMaximos = vDias;
                            vDias = 0;
                        }
                        vDias++;
                        CheckBox vCheckBox = (CheckBox)vDataGridItem.FindControl("chkTomar");
                        if (TotalAcumulados > 0)
                            HttpContext.Current.Session["valiargrid"] = "1";
                        // ValidacionesGrid scans the whole grid, so calling it inside the loop
                        // repeats the same checks once per row; the first failing rule aborts the
                        // save before any insert.
                        if (HttpContext.Current.Session["valiargrid"].ToString() == "1" && Modo == "I")
                            ValidacionesGrid();

                        // Unchecked rows only advance the day counter; nothing from them is
                        // buffered or inserted.
                        if (vCheckBox.Checked)
                        {
                            TextBox vTextBoxTiempo = (TextBox)vDataGridItem.FindControl("txtTiempo");
                            TextBox vTextBoxDinero = (TextBox)vDataGridItem.FindControl("txtDinero");
                            // Both day boxes are parsed as decimals; text that does not parse
                            // throws and ends in the general catch.
                            Decimal vTiempo = Decimal.Parse(vTextBoxTiempo.Text);
                            Decimal vDinero = Decimal.Parse(vTextBoxDinero.Text);
                            //Cargar Fecha de Liquidación
                            if (vPrimeraVuelta)
                            {
                                if (vTiempo > 0 || (vTiempo > 0 && vDinero > 0))
                                {
                                    vFechaRetorno = DateTime.Parse(vDataGridItem.Cells[6].Text);
                                }
                                else if (vDinero > 0)
                                {
                                    vFechaRetorno = DateTime.Parse(vDataGridItem.Cells[8].Text);
                                }
                            }
                            //Para que Program_CL no me salte a multiples variables de control en la DLL
                            if (!vPrimeraVuelta && vUltimoPeriodo != vDataGridItem.Cells[3].Text.ToUpper())
                            {
                                //Sólo funciona hacer la inserción cuando se acava de asignar el periodo
                                //pues estamos en la iteración del siguiente registro
                                if (sModo == "I" && vDiasTomados > 0)
                                {
                                    DateTime vFechaR = new DateTime();
                                    myVacacionesTomadas2Prc.PeriodosDerecho = vDiasMaximos;
                                    myVacacionesTomadas2Prc.PeriodosTomados = vDiasTomados;
                                    // With configuration key 1103 equal to "S", the return date is
                                    // the next business day after the group's final date on the
                                    // vinculación's calendar; otherwise it equals the final date.
                                    if (Motor.LeerConfiguracion(1103, "N") == "S")
                                        vFechaR = myVacacionesTomadas2Prc.FechaHabilSiguiente(
                                            myVacacionesTomadas2Prc.ObtenerCodCalendario(Decimal.Parse(ddlVinculacion.SelectedValue)),
                                            vFechaFinal);
                                    else
                                        vFechaR = vFechaFinal;

                                    //Insertamos
                                    Motor.BeginTransaction();
                                    // The group is inserted with vFechaInicial and vFechaFinal as
                                    // left by its last checked row. When that row had money days,
                                    // they are the money dates, since the money branch overwrites
                                    // the time dates.
                                    Decimal vCodigo = myVacacionesTomadas2Prc.EjecutarInsercion(
                                        Decimal.Parse(ddlVinculacion.SelectedValue), vFechaInicial, vFechaFinal, vFechaR,
                                        DateTime.Parse(txtFechaLiquidacion.Text), vTipoVacacion, vCodActoAdministrativo,
                                        vActoAdministrativoFecha, vActoAdministrativoNumero, chkDesligar.Checked ? "S" : "N",Observacion,null);
                                    //Confirmar
                                    Motor.CommitTransaction();

                                    //Borramos información de lo de este periodo
                                    myVacacionesTomadas2Prc.LimpiarVacaciones();
                                    vDiasTomados = 0;
                                }
                                else
                                    throw new ApplicationException("No ha seleccionado ningun periodo válido.");
                            }

                            //Variables de control para la Data Layer
                            if (String.Compare("INTERRUPCIÓN", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0)
                                vTipoVacacion = "I";
                            else if (String.Compare("APLAZAMIENTO", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0)
                                vTipoVacacion = "T";
                            else if (String.Compare("DERECHO", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0)
                                vTipoVacacion = "D";
                            //Acumulamos vacaciones tomadas
                            vDiasTomados++;
                            // The time portion uses the dates CalcularFechas wrote into cells 6
                            // and 7, so those dates must be calculated before saving. For calendar
                            // class "C" or "D", the interruption days are the time days minus the
                            // non-business days in the range; for example, 15 days with 4
                            // non-business days gives 11. Other classes use DiferenciaDiasHabiles
                            // over the range.
                            if (vTiempo > 0)
                            {
                                vFechaInicial = DateTime.Parse(vDataGridItem.Cells[6].Text);
                                vFechaFinal = DateTime.Parse(vDataGridItem.Cells[7].Text);
                                Decimal DiasInterruptores = 0;
                                using (HGBD.UtilHGBD myUtilHGBD = new HGBD.UtilHGBD(Motor))
                                {
                                    if (vDataGridItem.Cells[10].Text == "C")
                                        DiasInterruptores = vTiempo - myUtilHGBD.DiasNoHabiles(1, vFechaInicial, vFechaFinal);
                                    else if (vDataGridItem.Cells[10].Text == "D")
                                        DiasInterruptores = vTiempo - myUtilHGBD.DiasNoHabiles(1, vFechaInicial, vFechaFinal);
                                    else
                                        DiasInterruptores = myUtilHGBD.DiferenciaDiasHabiles(1, vFechaInicial, vFechaFinal);
                                }
                                // Buffers the time portion for the row's period (cell 1) with kind
                                // "T" and the computed interruption days.
                                myVacacionesTomadas2Prc.CargarVacaciones(Decimal.Parse(vDataGridItem.Cells[1].Text),
                                    vFechaInicial, vFechaFinal, vTiempo, "T", DiasInterruptores);
                            }
                            // Buffers the money portion with kind "D" and zero interruption days,
                            // using the money dates from cells 8 and 9.
                            if (vDinero > 0)
                            {
                                vFechaInicial = DateTime.Parse(vDataGridItem.Cells[8].Text);
                                vFechaFinal = DateTime.Parse(vDataGridItem.Cells[9].Text);
                                myVacacionesTomadas2Prc.CargarVacaciones(Decimal.Parse(vDataGridItem.Cells[1].Text),
                                    vFechaInicial, vFechaFinal, vDinero, "D", 0);
                            }
                            //Variable de control para no realizar ciertas acciones fuera del barrido en el CheckBoxList
                            vUltimoPeriodo = vDataGridItem.Cells[3].Text.ToUpper();
                            vPrimeraVuelta = false;
                        }
                    }

                    // Reuses vFechaFinal as the out value of ValidarCronograma, so the last
                    // group's final date is no longer available after this call.
                    myVacacionesTomadas2Prc.ValidarCronograma(Decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaLiquidacion.Text)
                        ,out vFechaFinal);

                    int i = 1;

                    // In insert mode a liquidation date that differs from the cronogram date
                    // registers a browser alert naming that date and clears i. Nothing more is
                    // inserted, though groups already committed inside the loop stay saved. In
                    // update mode the mismatch is ignored.
                    if (vFechaFinal != DateTime.Parse(txtFechaLiquidacion.Text))
                    {
                        if (sModo == "I")
                        {
                            String vScript = "<script> alert('No hay un cronograma vigente para este tipo de novedad. Fecha liquidación invalida. Debe ingresar una fecha igual o mayor a "
                                + vFechaFinal.ToShortDateString() + "'); </script>";

                            this.Page.RegisterStartupScript("Ventana", vScript);
                            i = 0;
                        }
                    }

                    if (i == 1)
                    {
                        // The last group is inserted with the header textboxes' start, end, return
                        // and liquidation dates, and with the type code of the last checked row.
                        if (sModo == "I")
                        {
                            myVacacionesTomadas2Prc.PeriodosDerecho = vDiasMaximos;
                            myVacacionesTomadas2Prc.PeriodosTomados = vDiasTomados;
                            Motor.BeginTransaction();
                            Decimal vCodigo = myVacacionesTomadas2Prc.EjecutarInsercion(
     Decimal.Parse(ddlVinculacion.SelectedValue), DateTime.Parse(txtFechaIni.Text), DateTime.Parse(txtFechaFin.Text),
     DateTime.Parse(txtFechaRetorno.Text), DateTime.Parse(txtFechaLiquidacion.Text), vTipoVacacion, vCodActoAdministrativo,
     vActoAdministrativoFecha, vActoAdministrativoNumero, chkDesligar.Checked ? "S" : "N",Observacion,null);

                            // The reliquidation novedad is written in the same transaction as the
                            // vacation. Its end and liquidation dates are both the liquidation
                            // date, so a failure in either write rolls back both.
                            if (chkEsReliq.Checked) myVacacionesTomadas2Prc.InsertarNovedadReliq(new CLModelo.NovReliquidacion_MCL()
                            {
                                NUMVINCULACION = decimal.Parse(ddlVinculacion.SelectedItem.Value),
                                FECHAINI = DateTime.Parse(txtFechaIni.Text),
                                FECHAFIN = DateTime.Parse(txtFechaLiquidacion.Text),
                                FECHALIQUIDACION = DateTime.Parse(txtFechaLiquidacion.Text)
                            });

                            Motor.CommitTransaction();
                            MostrarMensajes("El registro se creó correctamente.", HGComun.ExcepcionTipo.Informacion);
                            RedireccionDesdeCRUD();
                        }
                        else if (Modo == "U")
                        {
                            // The period counters are set here too, but the update calls below
                            // pass only the vinculación, process, observation and act data.
                            myVacacionesTomadas2Prc.PeriodosDerecho = vDiasMaximos;
                            myVacacionesTomadas2Prc.PeriodosTomados = vDiasTomados;
                            Motor.BeginTransaction();
                            // Update mode reads PROCESO and NUMVINCULACION from the query string,
                            // so both must still be present on this postback. The observation
                            // update keys on the same vinculación.
                            myVacacionesTomadas2Prc.ActualizarObservacion(Decimal.Parse(Page.Request["NUMVINCULACION"]), Page.Request["PROCESO"].ToString(), Observacion);
                            myVacacionesTomadas2Prc.EjecutarActualizacionEspecifica(Convert.ToDecimal(Page.Request["NUMVINCULACION"]),
                                Convert.ToDecimal(Page.Request["PROCESO"]), vCodActoAdministrativo, vActoAdministrativoFecha, vActoAdministrativoNumero);

                            // A checked reliquidation box inserts the novedad again; an unchecked
                            // one deletes the novedad keyed by the vinculación, with the
                            // liquidation date as its start date.
                            if (chkEsReliq.Checked) myVacacionesTomadas2Prc.InsertarNovedadReliq(new CLModelo.NovReliquidacion_MCL()
                            {
                                NUMVINCULACION = decimal.Parse(Page.Request["NUMVINCULACION"]),
                                FECHAINI = DateTime.Parse(txtFechaIni.Text),
                                FECHAFIN = DateTime.Parse(txtFechaLiquidacion.Text),
                                FECHALIQUIDACION = DateTime.Parse(txtFechaLiquidacion.Text)
                            });
                            else
                                myVacacionesTomadas2Prc.BorrarNovReliquidacion(new CLModelo.NovReliquidacion_MCL()
                                {
                                    NUMVINCULACION = decimal.Parse(Page.Request["NUMVINCULACION"]),
                                    FECHAINI = Convert.ToDateTime(txtFechaLiquidacion.Text)
                                });

                            Motor.CommitTransaction();
                            MostrarMensajes("El registro se actualizó correctamente.", HGComun.ExcepcionTipo.Informacion);
                            RedireccionDesdeCRUD();
                        }
                    }
                }
                finally
                {
                    // The process object is disposed whether the save succeeds or throws, before
                    // the outer catch handles the error.
                    myVacacionesTomadas2Prc.Dispose();
                }
            }
            catch (ApplicationException myArgument)
            {
                // An exception inside a Begin/Commit pair leaves the transaction open, so it is
                // rolled back here before the message is shown.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "VacacionesTomadas2UC");
            }
            catch (Exception myException)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "VacacionesTomadas2UC");
            }
        }

        /// <summary>
        /// Checks insert-mode inputs in a fixed order and throws an ApplicationException at the
        /// first failure. The three act fields are required only when
        /// EsObligatorio("CLVacDisfrute") returns true.
        /// </summary>
        void ValidarCamposObligatorios()
        {
            Boolean vEsObligatoria;

            using (HGBD.UtilHGBD myUtilHGBD = new HGBD.UtilHGBD(Motor))
            {
                vEsObligatoria = myUtilHGBD.EsObligatorio("CLVacDisfrute");
            }

            if (txtCodEmpleado.Text == "" || !HGComun.Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El codigo de Empleado no es valido");
            if (ddlVinculacion.SelectedValue == "")
                throw new ApplicationException("No tiene seleccionada una Vinculacion valida");
            // An empty grid means no periods were loaded for the vinculación, so nothing could be
            // saved.
            if (dgVacaciones.Items.Count == 0)
                throw new ApplicationException("No tiene vacaciones con derecho a tomar cargadas");
            if (txtFechaIni.Text == "" || !HGComun.Validar.EsFecha(txtFechaIni.Text))
                throw new ApplicationException("La fecha inicial no es valida");
            if (txtFechaFin.Text == "" || !HGComun.Validar.EsFecha(txtFechaFin.Text))
                throw new ApplicationException("La fecha final no es valida");
            if (txtFechaRetorno.Text == "" || !HGComun.Validar.EsFecha(txtFechaRetorno.Text))
                throw new ApplicationException("La fecha de retorno no es valida");
            if (txtFechaLiquidacion.Text == "" || !HGComun.Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La fecha de liquidacion no es valida");
            if (vEsObligatoria && (txtActoAdministrativoFecha.Text == "" || !HGComun.Validar.EsFecha(txtActoAdministrativoFecha.Text)))
                throw new ApplicationException("La fecha del acto administrativo no es válida");
            if (vEsObligatoria && ddlCodActoAdministrativo.SelectedItem.Value == "")
                throw new ApplicationException("El acto administrativo no es valido");
            if (vEsObligatoria && txtActoAdministrativoNumero.Text == "")
                throw new ApplicationException("El numero de acto administrativo no es valido");
        }

        /// <summary>
        /// Reloads everything that depends on the employee code. It runs on text change and also
        /// directly from CargarDatos with null arguments. It clears the vinculación list and grid,
        /// rebinds the list (its first item becomes the selection) and sets the situación laboral
        /// confirmation. In insert mode it also loads the grid and sets the session validation
        /// flag.
        /// </summary>
        void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";

                ddlVinculacion.Items.Clear();
                AccionesGrid(1);

                // The check runs after the list and grid have been cleared, so an invalid code
                // leaves both empty along with the message.
                if (!HGComun.Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El número de Empleado no es válido");
                CLBD.VinculacionesLsSel2 myVinculacionesLsSel = new CLBD.VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                myVinculacionesLsSel.CargarDatos();
                ddlVinculacion.DataSource = myVinculacionesLsSel.DataSource;
                ddlVinculacion.DataTextField = myVinculacionesLsSel.DataTextField;
                ddlVinculacion.DataValueField = myVinculacionesLsSel.DataValueField;
                ddlVinculacion.DataBind();
                //Mosrtramos los datos principales del Empleado
                using (PPBD.VinculacionDetBD myVinculacionDetBD = new PPBD.VinculacionDetBD(Motor))
                {
                    // An empty selection after binding means the employee has no vinculaciones.
                    if (ddlVinculacion.SelectedValue == "")
                        throw new ApplicationException("El Empleado no existe o no tiene Vinculaciones ingresadas");
                    Object vSituacionLaboral = myVinculacionDetBD.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                        Convert.ToDecimal(myVinculacionDetBD.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                    // Configuration key 6009 holds a comma-separated list of situación laboral
                    // codes, default "0". Each entry is trimmed and compared as a decimal, so a
                    // non-numeric entry throws and ends in the catch.
                    String[] vSituaciones = Motor.LeerConfiguracion(6009, "0").Split(',');
                    // When configuration key 6375 is "S" in insert mode, the vacations already
                    // enjoyed for the vinculación are shown as well.
                    if (Motor.LeerConfiguracion(6375, "N") == "S" && sModo == "I")
                    {
                        CargarDatosVacacionesDisfrutadas(Convert.ToDecimal(ddlVinculacion.SelectedValue));
                    }
                    // A match installs a client confirmation on btnAceptar and ends the loop by
                    // pushing i to the length. A non-match clears it, so the final state reflects
                    // whether any listed code matched. Example: with "2, 5" and situation 5, entry
                    // "2" clears the confirmation and entry "5" sets it.
                    for (Int32 i = 0; i < vSituaciones.Length; i++)
                    {
                        if (Convert.ToDecimal(vSituacionLaboral) == Convert.ToDecimal(vSituaciones[i].Trim()))
                        {
                            btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es "
                                + myVinculacionDetBD.DescripcionSituacionLaboral((Decimal)vSituacionLaboral)
                                + ". ¿Desea ingresar la informacion?', 'warning');";
                            i = vSituaciones.Length;
                        }
                        else
                        {
                            btnAceptar.OnClientClick = "";
                        }
                    }
                }
                if (sModo.Equals("I"))
                {
                    // The grid is loaded only in insert mode. In update mode CargarDatos binds the
                    // rows of the saved process instead.
                    CargarVacacionesDerecho();
                    HttpContext.Current.Session["valiargrid"] = "1";
                }
            }
            catch (ApplicationException myArgument)
            {
                // On any failure the grid and its labels are reset again, so a partial load is not
                // left on screen.
                AccionesGrid(1);
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "VacacionesTomadas2UC");
            }
            catch (Exception myException)
            {
                AccionesGrid(1);
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "VacacionesTomadas2UC");
            }
        }

        /// <summary>
        /// Loads the periods the selected vinculación can take. In insert mode the vinculación must
        /// be active. The grid is bound to an empty string first, which yields no rows and clears
        /// the previous items. It is then bound to the periods, which fires
        /// dgVacaciones_ItemDataBound for each row. Finally the labels are set for the empty or
        /// non-empty case.
        /// </summary>
        void CargarVacacionesDerecho()
        {
            using (CLBD.VacacionesTomadas2BD myVacacionesTomadas2BD = new CLBD.VacacionesTomadas2BD(Motor))
            {
                if (sModo.Equals("I") && !myVacacionesTomadas2BD.EsVinculacionActiva(Decimal.Parse(ddlVinculacion.SelectedValue)))
                    throw new ApplicationException("La Vinculación debe estar Activa");
                dgVacaciones.Visible = true;
                dgVacaciones.DataSource = "";
                dgVacaciones.DataBind();
                myVacacionesTomadas2BD.CargarVacacionesAplazadasyPorDerecho(Decimal.Parse(ddlVinculacion.SelectedValue), false);
                dgVacaciones.DataSource = myVacacionesTomadas2BD.DataSourceVacacionesDerecho.DefaultView;
                dgVacaciones.DataBind();
                if (dgVacaciones.Items.Count == 0)
                    AccionesGrid(2); //No hay vacaciones para tomar
                else
                    AccionesGrid(3); //Hay vacaciones para tomar
            }
        }

        /// <summary>
        /// Update-mode counterpart of CargarVacacionesDerecho. It binds the rows the process layer
        /// returns for the given vinculación, process and period, and skips the active-vinculación
        /// check.
        /// </summary>
        void CargarVacacionesDerechoXProceso(Decimal NumVinculacion, Decimal Proceso, Decimal Periodo)
        {
            using (CLBD.VacacionesTomadas2BD myVacacionesTomadas2BD = new CLBD.VacacionesTomadas2BD(Motor))
            {
            }
            using (CLProceso.VacacionesTomadas2Prc myVacacionesTomadas2Prc = new CLProceso.VacacionesTomadas2Prc(Motor))
            {

                dgVacaciones.Visible = true;
                dgVacaciones.DataSource = "";
                dgVacaciones.DataBind();
                DataTable vDatatable = new DataTable();
                vDatatable = myVacacionesTomadas2Prc.CargarVacacionesDerechoXProceso(NumVinculacion, Proceso, Periodo);

                dgVacaciones.DataSource = vDatatable;
                dgVacaciones.DataBind();

                if (dgVacaciones.Items.Count == 0)
                    AccionesGrid(2); //No hay vacaciones para tomar
                else
                    AccionesGrid(3); //Hay vacaciones para tomar
            }
        }

        /// <summary>
        /// Shows the panel and binds the periodic novedades from two origin filters, 3 and 14, for
        /// the same vinculación, process and start date. DataTable.Merge adds the second result to
        /// the first table, combining rows that share a primary key if the table defines one.
        /// </summary>
        void CargarNovPeriodicas(Decimal NumVinculacion, Decimal Proceso, DateTime FechaIni)
        {
            pnlNovPeriodicas.Visible = true;
            DataTable vDatatable = new DataTable();
            using (CLBD.NovPeriodicaBD myNovPeriodicaBD = new CLBD.NovPeriodicaBD(Motor))
            {
                myNovPeriodicaBD.CargarFiltroOrigen((Object)NumVinculacion, (Object)3m, (Object)Proceso, FechaIni);
                vDatatable = myNovPeriodicaBD.DataSourceFiltro;
                myNovPeriodicaBD.CargarFiltroOrigen((Object)NumVinculacion, (Object)14m, (Object)Proceso, FechaIni);
                vDatatable.Merge(myNovPeriodicaBD.DataSourceFiltro);
                dgNovPeriodicas.DataSource = vDatatable;
                dgNovPeriodicas.DataBind();
            }
        }

        /// <summary>
        /// Shows the panel and binds the occasional novedades with origin 3 for the vinculación and
        /// process.
        /// </summary>
        void CargarNovOcasional(Decimal NumVinculacion, Decimal Proceso)
        {
            pnlNovOcasional.Visible = true;
            using (CLBD.NovOcasionalBD myNovOcasionalBD = new CLBD.NovOcasionalBD(Motor))
            {
                myNovOcasionalBD.CargarFiltroOrigen((Object)NumVinculacion, (Object)3m, (Object)Proceso);
                dgNovOcasional.DataSource = myNovOcasionalBD.DataSourceFiltro;
                dgNovOcasional.DataBind();
            }
        }

        /// <summary>
        /// Sets the grid state: case 1 clears and hides it with empty labels, case 2 clears it and
        /// shows the "no periods" message, case 3 shows the title. While a saved record is loading
        /// (bEditar), it only hides the grid message and keeps the bound rows.
        /// </summary>
        void AccionesGrid(Int32 Caso)
        {
            if (!bEditar)
            {
                switch (Caso)
                {
                    case 1:
                        if (dgVacaciones.Visible)
                        {
                            dgVacaciones.DataSource = "";
                            dgVacaciones.DataBind();
                            dgVacaciones.Visible = false;
                        }
                        lblTituloGrid.Text = "";
                        lblMensajeGrid.Text = "";
                        break;
                    case 2:
                        lblTituloGrid.Text = "";
                        lblMensajeGrid.Text = "La vinculacion seleccionada no tiene ningun periodo de vacaciones que pueda tomar";
                        if (dgVacaciones.Visible)
                        {
                            dgVacaciones.DataSource = "";
                            dgVacaciones.DataBind();
                            dgVacaciones.Visible = false;
                        }
                        break;
                    case 3:
                        lblMensajeGrid.Text = "";
                        lblTituloGrid.Text = "Vacaciones a Disfrutar";
                        break;
                }
            }
            else
            {
                lblMensajeGrid.Visible = false;
            }
        }

        /// <summary>
        /// Clears the end and return dates first, so a failed calculation leaves them empty rather
        /// than stale; errors become a message.
        /// </summary>
        void btnCalcular_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtFechaFin.Text = "";
                txtFechaRetorno.Text = "";
                CalcularFechas();
            }
            catch (ApplicationException myArgument)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "VacacionesTomadas2UC");
            }
            catch (Exception myException)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "VacacionesTomadas2UC");
            }
        }

        /// <summary>
        /// Chains the checked rows' dates from the start date. The time days of each row start
        /// where the previous portion ended. With configuration key 1103 equal to "S" (default here
        /// "S"), the money days follow the same chain; otherwise money rows get a single date and
        /// do not advance it. The end and return textboxes come from the last computed end.
        /// </summary>
        void CalcularFechas()
        {
            CLProceso.VacacionesTomadas2Prc myVacacionesTomadas2Prc =
                new CLProceso.VacacionesTomadas2Prc(Motor);

            try
            {
                if (txtFechaIni.Text != "" && HGComun.Validar.EsFecha(txtFechaIni.Text))
                {
                    // When the session flag is "1", the selected rows are validated before any
                    // dates are written.
                    if (HttpContext.Current.Session["valiargrid"].ToString() == "1")
                        ValidacionesGrid();

                    Int32 vCalendario = myVacacionesTomadas2Prc.ObtenerCodCalendario(
                        Decimal.Parse(ddlVinculacion.SelectedValue));
                    DateTime vFechaInicial = DateTime.Parse(txtFechaIni.Text);
                    DateTime vFechaFinal = vFechaInicial;
                    Boolean vHayVacaciones = false;
                    foreach (DataGridItem vDataGridItem in dgVacaciones.Items)
                    {
                        CheckBox vCheckBox = (CheckBox)vDataGridItem.FindControl("chkTomar");
                        if (vCheckBox.Checked)
                        {
                            TextBox vTextBoxTiempo = (TextBox)vDataGridItem.FindControl("txtTiempo");
                            TextBox vTextBoxDinero = (TextBox)vDataGridItem.FindControl("txtDinero");
                            Decimal vTiempo = Decimal.Parse(vTextBoxTiempo.Text);
                            Decimal vDinero = Decimal.Parse(vTextBoxDinero.Text);
                            String vClaseCalendario = vDataGridItem.Cells[10].Text;
                            if (vTiempo > 0)
                            {
                                vHayVacaciones = true;
                                // Interruption rows always count calendar days for their end date;
                                // other rows use the calendar class in cell 10. Example with class
                                // "C": 15 days from day S end on S+14, and the next portion starts
                                // on S+15. Class "D" uses the Fecha 30-day helpers, and any other
                                // class uses business days on the vinculación's calendar.
                                if (String.Compare("INTERRUPCIÓN", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0)
                                    vFechaFinal = vFechaInicial.AddDays((Double)vTiempo - 1);
                                else
                                {
                                    if (vClaseCalendario == "C")
                                        vFechaFinal = vFechaInicial.AddDays((Double)vTiempo - 1);
                                    else if (vClaseCalendario == "D")
                                        vFechaFinal = HGComun.Fecha.SumaDias30(vFechaInicial, (Int32)vTiempo);
                                    else
                                        vFechaFinal = myVacacionesTomadas2Prc.SumaDiasHabiles(vCalendario, vFechaInicial, vTiempo);
                                }
                                vDataGridItem.Cells[6].Text = vFechaInicial.ToShortDateString();
                                vDataGridItem.Cells[7].Text = vFechaFinal.ToShortDateString();
                                // The next start depends only on the calendar class, including for
                                // interruption rows: the following calendar day, the next day by
                                // the 30-day helper, or the next business day.
                                if (vClaseCalendario == "C")
                                    vFechaInicial = vFechaFinal.AddDays(1);
                                else if (vClaseCalendario == "D")
                                    vFechaInicial = HGComun.Fecha.SiguienteDiaMeses30(vFechaFinal);
                                else
                                    vFechaInicial = myVacacionesTomadas2Prc.FechaHabilSiguiente(vCalendario, vFechaFinal);
                            }
                            if (vDinero > 0)
                            {
                                // With the key at "S", money days consume dates exactly like time
                                // days and move the chain forward.
                                if (Motor.LeerConfiguracion(1103, "S") == "S")
                                {
                                    if (vClaseCalendario == "C")
                                        vFechaFinal = vFechaInicial.AddDays((Double)vDinero - 1);
                                    else if (vClaseCalendario == "D")
                                        vFechaFinal = HGComun.Fecha.SumaDias30(vFechaInicial, (Int32)vDinero);
                                    else
                                        vFechaFinal = myVacacionesTomadas2Prc.SumaDiasHabiles(vCalendario, vFechaInicial, vDinero);
                                    vDataGridItem.Cells[8].Text = vFechaInicial.ToShortDateString();
                                    vDataGridItem.Cells[9].Text = vFechaFinal.ToShortDateString();
                                    if (vClaseCalendario == "C")
                                        vFechaInicial = vFechaFinal.AddDays(1);
                                    else if (vClaseCalendario == "D")
                                        vFechaInicial = HGComun.Fecha.SiguienteDiaMeses30(vFechaFinal);
                                    else
                                        vFechaInicial = myVacacionesTomadas2Prc.FechaHabilSiguiente(vCalendario, vFechaFinal);
                                }
                                else
                                {
                                    // Otherwise money days are given no span: start and end both
                                    // show the current start date, and the chain does not move.
                                    vDataGridItem.Cells[8].Text = vFechaInicial.ToShortDateString();
                                    vDataGridItem.Cells[9].Text = vFechaInicial.ToShortDateString();
                                }
                            }
                        }
                    }
                    txtFechaFin.Text = vFechaFinal.ToShortDateString();
                    // The return date is the next business day after the last end when any row had
                    // time days or key 1103 is "S"; a money-only selection without that setting
                    // returns on the end date itself.
                    if (vHayVacaciones || Motor.LeerConfiguracion(1103, "N") == "S")
                        txtFechaRetorno.Text = myVacacionesTomadas2Prc.FechaHabilSiguiente(vCalendario, vFechaFinal).ToShortDateString();
                    else
                        txtFechaRetorno.Text = txtFechaFin.Text;
                }
                else
                    throw new ApplicationException("La fecha inicial no es Valida");
            }
            finally
            {
                myVacacionesTomadas2Prc.Dispose();
            }
        }

        /// <summary>
        /// Enforces the selection rules for the grid. Each checked row needs numeric, non-negative
        /// time and money days whose sum is between 1 and the row's allowed days (cell 2). Periods
        /// must be taken in grid order with no gaps. A row can be checked only if every earlier
        /// checked row used all its allowed days. Money days are refused when chkDesligar is
        /// checked unless blnActivarLiquidacionTiempoDinero is set. Outside update mode at least
        /// one row must be checked.
        /// </summary>
        void ValidacionesGrid()
        {
            Decimal vDias = 0, vDiasMax = 0;
            Decimal vDiasTiempo;
            Decimal vDiasDinero;
            Decimal vDiasDisfrutados;
            Boolean vTieneXPeriodo = true;
            Boolean vPrimeraOtroPeriodo = true;
            foreach (DataGridItem vDataGridItem in dgVacaciones.Items)
            {
                CheckBox vCheckBox = (CheckBox)vDataGridItem.FindControl("chkTomar");
                vDiasMax = Decimal.Parse(vDataGridItem.Cells[2].Text);
                // With configuration key 6277 equal to "N", unchecked INTERRUPCIÓN and
                // APLAZAMIENTO rows are skipped, so leaving them out does not break the order rule
                // for later rows.
                if (String.Compare(Motor.LeerConfiguracion(6277, "N"), "N", true) == 0
                    && (String.Compare("INTERRUPCIÓN", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0
                    || String.Compare("APLAZAMIENTO", vDataGridItem.Cells[3].Text.ToUpper(), true) == 0))
                {
                    if (!vCheckBox.Checked)
                        continue;
                }
                if (vCheckBox.Checked)
                {
                    vDias++;
                    TextBox vTextBoxTiempo = (TextBox)vDataGridItem.FindControl("txtTiempo");
                    TextBox vTextBoxDinero = (TextBox)vDataGridItem.FindControl("txtDinero");
                    // vTieneXPeriodo turns false at the first unchecked row that is not skipped,
                    // so any later checked row means a gap in the ascending order.
                    if (!vTieneXPeriodo)
                        throw new ApplicationException("Los periodos se deben tomar en estricto orden ascendente");
                    if (!vPrimeraOtroPeriodo)
                        throw new ApplicationException("Para poder tomar dias de este periodo, los anteriores debe haberlos tomado completos. Periodo " + vDataGridItem.Cells[1].Text);
                    if (vTextBoxTiempo.Text == ""
                        || vTextBoxDinero.Text == "")
                        throw new ApplicationException("Los campos de dias no pueden ser vacios para los periodos seleccionados. Periodo " + vDataGridItem.Cells[1].Text);
                    if (!HGComun.Validar.EsNumero(vTextBoxTiempo.Text))
                        throw new ApplicationException("El campo de dias en tiempo del periodo " + vDataGridItem.Cells[1].Text + " es invalido");
                    vDiasTiempo = Decimal.Parse(vTextBoxTiempo.Text);
                    if (vDiasTiempo < 0)
                        throw new ApplicationException("El campo de dias en tiempo del periodo " + vDataGridItem.Cells[1].Text + " no puede ser negativo");
                    if (!HGComun.Validar.EsNumero(vTextBoxDinero.Text))
                        throw new ApplicationException("El campo de dias en Dinero del periodo " + vDataGridItem.Cells[1].Text + " es invalido");
                    vDiasDinero = Decimal.Parse(vTextBoxDinero.Text);
                    if (vDiasDinero < 0)
                        throw new ApplicationException("El campo de dias en dinero del periodo " + vDataGridItem.Cells[1].Text + " no puede ser negativo");
                    if (vDiasTiempo + vDiasDinero == 0)
                        throw new ApplicationException("Debe por lo menos tomar un dia de vacaciones para el periodo " + vDataGridItem.Cells[1].Text);
                    if (vDiasTiempo + vDiasDinero > vDiasMax)
                        throw new ApplicationException("La sumatoria de dias es mayor a la permitida para el periodo " + vDataGridItem.Cells[1].Text);
                    if (vDiasDinero > 0 && chkDesligar.Checked && !blnActivarLiquidacionTiempoDinero)
                        throw new ApplicationException("No se permite tomar dias en Dinero en un proceso Independiente");
                    // A row is complete only when its time and money days equal the allowed days.
                    // Example: 15 allowed, 10 time and 0 money, leaves it false, so the next
                    // checked row throws.
                    vPrimeraOtroPeriodo = (vDiasTiempo + vDiasDinero == vDiasMax);
                }
                else
                    vTieneXPeriodo = false;
            }
            // Update mode accepts no checked rows because its grid controls are disabled and the
            // saved rows are not re-taken.
            if (vDias == 0 && sModo != "U")
                throw new ApplicationException("No se ha escogido ningun periodo");
        }

        /// <summary>
        /// Recomputes everything that depends on the start date. The end and return dates are
        /// cleared first, and an empty start stops there. The process layer derives the liquidation
        /// date from the vinculación and start date; DateTime.MinValue means none was found and
        /// leaves the textbox empty. The grid and end dates are then recalculated.
        /// </summary>
        void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtFechaFin.Text = "";
                txtFechaRetorno.Text = "";
                DateTime vFechaLiquidacion = DateTime.MinValue;
                if (String.IsNullOrWhiteSpace(txtFechaIni.Text))
                    return;
                using (CLProceso.VacacionesTomadas2Prc myVacacionesTomadas2Prc =
                    new CLProceso.VacacionesTomadas2Prc(Motor))
                {
                    vFechaLiquidacion = myVacacionesTomadas2Prc.FeclaLiquidacion(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                        Convert.ToDateTime(txtFechaIni.Text));
                }
                if (vFechaLiquidacion != DateTime.MinValue)
                    txtFechaLiquidacion.Text = vFechaLiquidacion.ToShortDateString();
                else
                    txtFechaLiquidacion.Text = "";
                CalcularFechas();
            }
            catch (ApplicationException myArgument)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "VacacionesTomadas2UC");
            }
            catch (Exception myException)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "VacacionesTomadas2UC");
            }
        }

        /// <summary>
        /// Sets the day boxes as each grid row binds. In insert mode the time box starts at the
        /// row's full allowed days, and interruption rows have both boxes locked. In other modes
        /// the boxes show the stored days (cells 11 and 12, else 0) and every control is disabled.
        /// </summary>
        void dgVacaciones_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                if (sModo.Equals("I"))
                {
                    Decimal vDiasPeriodo = Decimal.Parse(e.Item.Cells[2].Text);
                    TextBox vTextBoxTiempo = (TextBox)e.Item.FindControl("txtTiempo");
                    TextBox vTextBoxDinero = (TextBox)e.Item.FindControl("txtDinero");
                    vTextBoxTiempo.Text = vDiasPeriodo.ToString();
                    if (String.Compare("INTERRUPCIÓN", e.Item.Cells[3].Text.ToUpper(), true) == 0)
                    {
                        vTextBoxTiempo.Enabled = false;
                        vTextBoxDinero.Enabled = false;
                    }
                }
                else
                {
                    TextBox vTextBoxTiempo = (TextBox)e.Item.FindControl("txtTiempo");
                    TextBox vTextBoxDinero = (TextBox)e.Item.FindControl("txtDinero");
                    CheckBox vCheckBox = (CheckBox)e.Item.FindControl("chkTomar");
                    vTextBoxTiempo.Text = "0";
                    vTextBoxDinero.Text = "0";
                    // DataGrid renders an empty value as &nbsp;, so only a numeric stored value
                    // replaces the 0 default.
                    if (!e.Item.Cells[11].Text.Equals("&nbsp;") && HGComun.Validar.EsNumero(e.Item.Cells[11].Text))
                    {
                        vTextBoxTiempo.Text = e.Item.Cells[11].Text;
                    }
                    if (!e.Item.Cells[12].Text.Equals("&nbsp;") && HGComun.Validar.EsNumero(e.Item.Cells[12].Text))
                    {
                        vTextBoxDinero.Text = e.Item.Cells[12].Text;
                    }
                    // An unchecked stored DESLIGAR means a row with zero time days clears
                    // chkDesligar. During CargarDatos blnDesligar is true when DESLIGAR was stored
                    // as "S", so the box stays checked.
                    if (vTextBoxTiempo.Text.Equals("0") && chkDesligar.Checked && !blnDesligar)
                        chkDesligar.Checked = false;
                    vCheckBox.Enabled = false;
                    vTextBoxTiempo.Enabled = false;
                    vTextBoxDinero.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A new vinculación invalidates every date, so they are cleared before the grid reloads.
        /// The situación laboral confirmation on btnAceptar is recomputed the same way as in
        /// txtCodEmpleado_TextChanged.
        /// </summary>
        void ddlVinculacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFechaIni.Text = "";
            lblMensajes.Text = "";
            txtFechaFin.Text = "";
            txtFechaLiquidacion.Text = "";
            txtFechaRetorno.Text = "";
            try
            {
                CargarVacacionesDerecho();
                using (PPBD.VinculacionDetBD myVinculacionDetBD = new PPBD.VinculacionDetBD(Motor))
                {
                    Object vSituacionLaboral = myVinculacionDetBD.CodSituacionLaboral(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                        Convert.ToDecimal(myVinculacionDetBD.BuscarVinculacionDetActual(Convert.ToDecimal(ddlVinculacion.SelectedValue))));
                    String[] vSituaciones = Motor.LeerConfiguracion(6009, "0").Split(',');
                    for (Int32 i = 0; i < vSituaciones.Length; i++)
                    {
                        if (Convert.ToDecimal(vSituacionLaboral) == Convert.ToDecimal(vSituaciones[i].Trim()))
                        {
                            btnAceptar.OnClientClick = "return MensajeAlerta(this, event, 'Precaucion', 'Recuerde que la situacion laboral es "
                                + myVinculacionDetBD.DescripcionSituacionLaboral((Decimal)vSituacionLaboral)
                                + ". ¿Desea ingresar la informacion?', 'warning');";
                            i = vSituaciones.Length;
                        }
                        else
                        {
                            btnAceptar.OnClientClick = "";
                        }
                    }
                }
            }
            catch (ApplicationException myArgument)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "TomarVaciones2UC");
            }
            catch (Exception myException)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "TomarVaciones2UC");
            }
        }

        /// <summary>
        /// Opens the periodic novedad editor in update mode for the clicked row. The vinculación
        /// (cell 1), concept (cell 3) and sequence (cell 8) go in the query string with origin 3
        /// and detail origin 0.
        /// </summary>
        void dgNovPeriodicas_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                String vNumVinculacion;
                String vCodConcepto;
                String vSecuenciaNovOcasional;
                using (CLBD.NovPeriodicaBD myNovPeriodicaBD = new CLBD.NovPeriodicaBD(Motor))
                {
                    vNumVinculacion = e.Item.Cells[1].Text;
                    vCodConcepto = e.Item.Cells[3].Text;
                    vSecuenciaNovOcasional = e.Item.Cells[8].Text;
                    Response.Redirect(String.Format("Default.aspx?IdMenu=CLNVPR&IdControl=CL/NovPeriodicaUC&IDMM=CLNVPRS&Modo=U&NUMVINCULACION={0}&CODCONCEPTO={1}&SECUENCIANOVPERIODICA={2}&ORIGEN={3}&DETORIGEN={4}&HGA=C",
                        vNumVinculacion,
                        vCodConcepto,
                        vSecuenciaNovOcasional,
                        3,
                        0));
                }
            }
            catch (ApplicationException myArgument)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "TomarVaciones2UC");
            }
            catch (Exception myException)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "TomarVaciones2UC");
            }
        }

        /// <summary>
        /// Opens the occasional novedad editor for the clicked row. The row is first looked up by
        /// vinculación, concept, class, liquidation date and sequence to read its reference
        /// vinculación; a DBNull reference is sent as 0. The lookup must return at least one row,
        /// since the first row is read unconditionally.
        /// </summary>
        void dgNovOcasional_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                String vNumVinculacion;
                String vCodConcepto;
                String vClaseConcepto;
                String vFechaLiquidacion;
                String vSecuenciaNovOcasional;
                using (CLBD.NovOcasionalBD myNovOcasionalBD = new CLBD.NovOcasionalBD(Motor))
                {
                    vNumVinculacion = e.Item.Cells[1].Text;
                    vCodConcepto = e.Item.Cells[3].Text;
                    vClaseConcepto = e.Item.Cells[5].Text;
                    vFechaLiquidacion = e.Item.Cells[6].Text;
                    vSecuenciaNovOcasional = e.Item.Cells[9].Text;
                    myNovOcasionalBD.Seleccionar(Decimal.Parse(vNumVinculacion), vCodConcepto, vClaseConcepto,
                        HGComun.Fecha.ParseFecha(vFechaLiquidacion), Decimal.Parse(vSecuenciaNovOcasional));
                    DataTable dt = myNovOcasionalBD.DataSource;
                    Object NumVinculacionReferencia = dt.Rows[0]["NumVinculacionReferencia"];
                    Decimal NumeroVinculacionRef = Decimal.Parse(NumVinculacionReferencia == System.DBNull.Value ? "0" : NumVinculacionReferencia.ToString());
                    Response.Redirect(String.Format("Default.aspx?IdMenu=CLNVOC&IdControl=CL/NovOcasionalUC&Modo=U&NUMVINCULACION={0}&CODCONCEPTO={1}&SECUENCIANOVOCASIONAL={2}&ORIGEN={3}&ClaseConcepto={4}&FechaLiquidacion={5}&DetOrigen={6}&NumVinculacionReferencia={7}&HGA=C",
                        vNumVinculacion,
                        vCodConcepto,
                        vSecuenciaNovOcasional,
                        3,
                        vClaseConcepto,
                        vFechaLiquidacion,
                        0,
                        NumeroVinculacionRef));
                }
            }
            catch (ApplicationException myArgument)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myArgument, "CL",
                    "TomarVaciones2UC");
            }
            catch (Exception myException)
            {
                lblMensajes.Text = HGProceso.UtilHGPrc.EventoCatch(Motor, myException, "CL",
                    "TomarVaciones2UC");
            }
        }

        /// <summary>
        /// Configures the host's buttons through ConfigurarBotones with the four flags shown.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
        }

        public override void Eliminar(Dictionary<string, String> ParametrosReservados)
        {
        }

        /// <summary>
        /// Rewrites the four date cells of each data row in the session "Formato" pattern; each
        /// cell must hold text that DateTime.Parse accepts.
        /// </summary>
        void dgVacacionesDisfrutadas_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem)
            {
                e.Item.Cells[2].Text = DateTime.Parse(e.Item.Cells[2].Text).ToString(Session["Formato"].ToString());
                e.Item.Cells[3].Text = DateTime.Parse(e.Item.Cells[3].Text).ToString(Session["Formato"].ToString());
                e.Item.Cells[5].Text = DateTime.Parse(e.Item.Cells[5].Text).ToString(Session["Formato"].ToString());
                e.Item.Cells[6].Text = DateTime.Parse(e.Item.Cells[6].Text).ToString(Session["Formato"].ToString());
            }
        }

        /// <summary>
        /// DataGrid paging keeps no data between requests, so after moving to the new page the list
        /// is queried and bound again for the selected vinculación.
        /// </summary>
        void dgVacacionesDisfrutadas_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgVacacionesDisfrutadas.CurrentPageIndex = e.NewPageIndex;
            CargarDatosVacacionesDisfrutadas(Decimal.Parse(ddlVinculacion.SelectedValue));
        }

        /// <summary>
        /// Binds the vacations already enjoyed by the vinculación; the panel is shown only when the
        /// query returns at least one row.
        /// </summary>
        void CargarDatosVacacionesDisfrutadas(Decimal NumVinculacion)
        {
            using (ELProceso.InformeVacacionesPrc myInformeVacacionesPrc = new ELProceso.InformeVacacionesPrc(Motor))
            {
                DataTable vDatatable = myInformeVacacionesPrc.CargarDatos(NumVinculacion, 1);
                if (vDatatable != null)
                {
                    if (vDatatable.Rows.Count > 0)
                    {
                        dgVacacionesDisfrutadas.DataSource = vDatatable.DefaultView;
                        dgVacacionesDisfrutadas.DataBind();
                        pnlDisfrutadas.Visible = true;
                    }
                    else
                        pnlDisfrutadas.Visible = false;
                }
                else
                    pnlDisfrutadas.Visible = false;
            }
        }
        /// <summary>
        /// Runs on every Load. It stores the liquidation hint in the session "msgLiquidacion" entry
        /// and sets blnActivarLiquidacionTiempoDinero from configuration key 6463 (default "N").
        /// When the key is "S", money days are allowed with chkDesligar and the hint is replaced by
        /// the time-and-money text.
        /// </summary>
        void DeshabilitarLiquidacionTiempo()
        {
            Page.Session["msgLiquidacion"] = "Activar para liquidar vacaciones en tiempo en un proceso independiente de la nómina (No aplica para vacaciones en dinero.)";
            blnActivarLiquidacionTiempoDinero = Motor.LeerConfiguracion(6463, "N") == "S" ? true : false;
            if (blnActivarLiquidacionTiempoDinero)
            {
                Page.Session["msgLiquidacion"] = "Activarr para liquidar vacaciones en tiempo y/o Dinero en un proceso independiente de la nómina.";
            }
        }
    }
}
