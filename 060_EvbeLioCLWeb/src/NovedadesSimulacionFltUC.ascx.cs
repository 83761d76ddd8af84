/*
 * Adds simulated novedades in either a "periodica" or an "ocasional" mode for a chosen set of
 * employee vinculaciones, lists them in a standard filter grid, and deletes single rows or
 * restores them in bulk. Init builds the shared Motor from the session certificate and finds the
 * selection child control. Page_Load then copies Caso into scaso, and every later handler uses
 * scaso to pick labels, filter views, tables and process classes. Adding validates the entry
 * fields, asks VacacionesSimuladasBD for the employees that match the selection, and inserts one
 * row per employee inside one Motor transaction. Searching, adding, deleting and restoring all
 * reload the grid through CargarDataGrid, where EliminarBandera decides whether an empty result
 * counts as an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
    /// <summary>
    /// The members marked override show that IUserControlFiltro is a base class despite its prefix.
    /// Configuracion, Eliminar, Exportar and Descargar are the hooks this control fills in.
    /// </summary>
    public class NovedadesSimulacionFltUC : IUserControlFiltro
    {
        protected Button btnAgregar;
        protected Label lblMensajes;
        protected Label lblFechaInicial;
        protected Label lblFechaLiq;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaLiq;
        protected Button btnCodConcepto;
        protected TextBox txtCodConcepto;
        protected TextBox txtConcepto;
        protected Label lblUnidad;
        protected TextBox txtValor;
        protected DropDownList ddlClaseConcepto;
        protected Label lblClaseConcepto;
        protected Button btnBuscar;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Button btnRestaurar;
        protected DropDownList ddlVinculacion;
        protected TextBox txtEmpleado;
        protected Label lblFechaIniBuscar;
        protected Label lblFechaLiqBuscar;
        protected TextBox txtFechaIniBuscar;
        protected TextBox txtFechaLiqBuscar;
        protected Button btnCodConceptoBuscar;
        protected TextBox txtCodConceptoBuscar;
        protected TextBox txtConceptoBuscar;
        protected LinkButton lkbRestaurar;
        protected FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// When true, CargarDataGrid throws "No se han agregado ..." if the reloaded grid has no
        /// rows. Eliminar sets it to false so that deleting the last row does not report an error.
        /// Every other reload sets it back to true first.
        /// </summary>
        public bool EliminarBandera = true;
        /// <summary>
        /// Created once per request in NovedadesSimulacionFltUC_Init and passed to every BD and Prc
        /// object here. Because they share it, the transaction begun in AgregarVinculaciones spans
        /// their calls.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Supplies Opcion and Lista, the selection of employees that AgregarVinculaciones expands
        /// into rows. An empty Lista means nothing was chosen.
        /// </summary>
        private RetiroVinculacionSimulacionSeleccionUC ucRetiroVinculacionSimulacionSeleccionUC;
        private OpcionesFiltroUC ucOpcionesFiltro;
        /// <summary>
        /// A copy of Caso taken on each Page_Load. Only the values "periodica" and "ocasional" have
        /// branches, so any other value skips the mode-specific setup and inserts.
        /// </summary>
        private string scaso;
        private void Page_Load(object sender, EventArgs e)
        {
            // A startup script registered under the same key is emitted only once per page, so
            // repeating this on every load does not duplicate it.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The lookup buttons get their client onclick rebuilt on every request from the
            // current ClientIDs, so the popups write their results into the matching code and name
            // boxes.
            this.btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            this.btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", this.txtCodConcepto.ClientID, txtConcepto.ClientID));
            this.btnCodConceptoBuscar.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaIl("", this.txtCodConceptoBuscar.ClientID, txtConceptoBuscar.ClientID));
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            // The label keeps its text across postbacks in view state, so it is cleared here
            // before any event handler can set a new message.
            this.lblMensajes.Text = string.Empty;
            // Load runs before postback events such as Click and TextChanged, so scaso is set
            // before any handler below reads it.
            scaso = this.Caso;
            if (scaso == "periodica")
            {
                lblFechaInicial.Text = "Fecha Inicial";
                lblFechaIniBuscar.Text = "Fecha Inicial";
                ddlClaseConcepto.Visible = false;
                lblClaseConcepto.Visible = false;
                this.txtFechaLiq.Visible = false;
                this.lblFechaLiq.Visible = false;
                this.lblFechaLiqBuscar.Visible = false;
                this.txtFechaLiqBuscar.Visible = false;
                // In periodic mode the liquidation date and concept class are hidden, and the
                // filter control is pointed at the periodic view and filter names.
                this.FiltroEstandarUC1.FiltroVistaManual = "NOVPERIODICASIMULACION_VUCL";
                this.FiltroEstandarUC1.FiltroManual = "NOVPERIODICASIMULACIONFLTUC";
            }
            else if (scaso == "ocasional")
            {
                lblFechaInicial.Text = "Fecha Ocurrencia";
                lblFechaIniBuscar.Text = "Fecha Ocurrencia";
                ddlClaseConcepto.Visible = true;
                lblClaseConcepto.Visible = true;
                this.txtFechaLiq.Visible = true;
                this.lblFechaLiq.Visible = true;
                this.lblFechaLiqBuscar.Visible = true;
                this.txtFechaLiqBuscar.Visible = true;
                // Occasional mode shows the liquidation date and class fields, which Validaciones
                // then requires.
                this.FiltroEstandarUC1.FiltroVistaManual = "NOVOCASIONALSIMULACION_VUCL";
                this.FiltroEstandarUC1.FiltroManual = "NOVOCASIONALSIMULACIONFLTUC";
            }
        }
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            // InitializeComponent must run before base.OnInit, because base.OnInit raises Init.
            // Otherwise NovedadesSimulacionFltUC_Init would not yet be attached and Motor would
            // stay null.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.btnRestaurar.Click += new System.EventHandler(this.btnRestaurar_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.txtCodConceptoBuscar.TextChanged += new System.EventHandler(this.txtCodConceptoBuscar_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.NovedadesSimulacionFltUC_Init);
        }

        private void NovedadesSimulacionFltUC_Init(object sender, EventArgs e)
        {
            // The certificate is read from session state on each request, so a new Motor is
            // created per postback rather than kept between requests.
            this.Motor = new Motor((HG.BD.Certificado)this.Page.Session["Certificado"]);
            // Both child controls are located by ID among this control's children. The cast gives
            // null if no child has that ID.
            this.ucRetiroVinculacionSimulacionSeleccionUC = (RetiroVinculacionSimulacionSeleccionUC)this.FindControl("RetiroVinculacionSimulacionSeleccionUC");
            this.ucOpcionesFiltro = (OpcionesFiltroUC)this.FindControl("OpcionesFiltroUC");
        }
        #endregion

        #region Eventos

        private void btnAgregar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Validaciones throws ApplicationException on the first bad field. The catch below
                // turns it into the message shown in lblMensajes, so nothing is inserted.
                Validaciones();
                if (ucRetiroVinculacionSimulacionSeleccionUC.Lista != "")
                {
                    // A false result covers both an empty employee set and a failure caught inside
                    // AgregarVinculaciones. Either way the warning below is shown.
                    var respuesta = AgregarVinculaciones();
                    if (respuesta)
                    {
                        MostrarMensajes("Datos insertados correctamente.", ExcepcionTipo.Informacion);
                        EliminarBandera = true;
                        // Reloads the grid with the current search filters before the entry fields
                        // are cleared. If the filters exclude the new rows, the empty-grid
                        // exception replaces the success message.
                        CargarDataGrid();
                        ucRetiroVinculacionSimulacionSeleccionUC.Limpiar();
                        this.LimpiarFormulario();
                        // The restore confirmation is attached only after a successful add or
                        // search, so the user is warned that empty filters restore everything.
                        this.btnRestaurar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que al NO diligenciar algun dato de filtro, se restauran todas las novedades, ¿Desea Continuar?."));
                    }
                    else
                        MostrarMensajes("No hay datos para agregar o la información ya se encuentra cargada.", ExcepcionTipo.Advertencia);
                }
                else
                    MostrarMensajes("No ha seleccionado ninguna opcion", ExcepcionTipo.Advertencia);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC"); ;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC"); ;
            }
        }

        /// <summary>
        /// Expands the selection into employee rows and inserts one novedad per row. The result is
        /// true only when at least one row was found and the transaction was committed.
        /// </summary>
        private bool AgregarVinculaciones()
        {
            try
            {
                using (VacacionesSimuladasBD oVacacionesSimuladasBD = new VacacionesSimuladasBD(Motor))
                {
                    // An already active transaction is reused and not restarted, so these inserts
                    // join whatever transaction Motor already holds.
                    if (!Motor.TransaccionActiva)
                        Motor.BeginTransaction();
                    // The empty liquidation date becomes default(DateTime), as it always is in
                    // periodic mode where the field is hidden. In occasional mode Validaciones has
                    // already required a valid date there.
                    oVacacionesSimuladasBD.EmpleadosFiltradosNovedadesSimulacion(ucRetiroVinculacionSimulacionSeleccionUC.Opcion, ucRetiroVinculacionSimulacionSeleccionUC.Lista, Convert.ToDateTime(txtFechaIni.Text),
                      string.IsNullOrEmpty(txtFechaLiq.Text) ? default(DateTime) : Convert.ToDateTime(txtFechaLiq.Text), txtConcepto.Text, ddlClaseConcepto.SelectedValue, scaso);
                    var tablaEmpleados = (VacacionesSimuladasDs.EmpleadosFiltradosDataTable)oVacacionesSimuladasBD.TablaEmpleadosFiltrados;

                    // Each row triggers its own sequence lookup, schedule check and insert. For
                    // example, a selection that yields three vinculaciones produces three inserts
                    // before the single commit.
                    for (var i = 0; i < tablaEmpleados.Rows.Count; i++)
                    {
                        var fila = tablaEmpleados[i];
                        decimal secuencia;
                        if (scaso == "periodica")
                        {
                            using (NovPeriodicaBD oNovPeriodicaBD = new NovPeriodicaBD(Motor))
                            {
                                // In periodic mode the next SecuenciaNovPeriodica is computed per
                                // vinculacion and is also restricted to the entered concept code,
                                // so numbering runs separately per concept.
                                secuencia = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", fila.NumVinculacion, "CodConcepto=" + Motor.Sql.Cadena(txtCodConcepto.Text));

                                using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                                {
                                    // VerificarCronograma runs before the insert for the
                                    // vinculacion and start date. If it throws, the catch below
                                    // rolls back the whole batch.
                                    oNovPeriodicaPrc.VerificarCronograma("E", fila.NumVinculacion, Convert.ToDateTime(txtFechaIni.Text), true);
                                }

                                // txtValor and txtFechaIni were checked by Validaciones, so these
                                // conversions receive text that Validar accepted.
                                oNovPeriodicaBD.Insertar(fila.NumVinculacion, this.txtCodConcepto.Text, Convert.ToDateTime(this.txtFechaIni.Text), DBNull.Value,
                                Convert.ToDecimal(txtValor.Text), 1, 0, DBNull.Value, DBNull.Value, "E", DBNull.Value, DBNull.Value, DBNull.Value, secuencia, string.Empty, DateTime.Now, "N", DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
                            }
                        }
                        else if (scaso == "ocasional")
                        {
                            using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
                            {
                                // In occasional mode the sequence is scoped only by vinculacion,
                                // with no concept condition, unlike the periodic case.
                                secuencia = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", fila.NumVinculacion);

                                using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
                                {
                                    oNovOcasionalPrc.VerificarCronograma("E", fila.NumVinculacion, Convert.ToDateTime(txtFechaIni.Text), true);
                                }

                                // The occasional insert takes the selected concept class and the
                                // liquidation date, then the occurrence date.
                                oNovOcasionalBD.Insertar(fila.NumVinculacion, txtCodConcepto.Text, ddlClaseConcepto.SelectedValue, Convert.ToDateTime(txtFechaLiq.Text), Convert.ToDateTime(txtFechaIni.Text), "E"
                                    , Convert.ToDecimal(txtValor.Text), 1, 0, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", secuencia, string.Empty, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "N", DBNull.Value, DBNull.Value);
                            }
                        }
                    }

                    // The commit happens only when rows were found. For zero rows the method
                    // returns false straight away.
                    if (tablaEmpleados.Rows.Count > 0)
                    {
                        if (Motor.TransaccionActiva)
                            Motor.CommitTransaction();
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (ApplicationException ex)
            {
                // Any failure during selection, checks or inserts rolls back the transaction,
                // undoing all rows written in this batch through Motor. The message is then set
                // and false is returned.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC"); ;
                return false;
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC"); ;
                return false;
            }
        }

        /// <summary>
        /// Rebinds ddlVinculacion to the typed employee's vinculaciones. A blank code leaves the
        /// list empty, and CargarDataGrid then skips the vinculacion filter.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // The old items are removed first, so a failed lookup leaves no vinculacion from
                // the previous employee selected.
                ddlVinculacion.Items.Clear();
                this.LimpiarGrid();
                if (txtCodEmpleado.Text != "")
                {
                    // The numeric check runs before long.Parse, so non-numeric text becomes a
                    // readable message rather than a parse error.
                    if (!Validar.EsNumero(txtCodEmpleado.Text))
                        throw new ApplicationException("El número de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no es válido");

                    VinculacionesLsSel2 oVinculacionesLsSel2 = new VinculacionesLsSel2(this.Motor, false, long.Parse(txtCodEmpleado.Text));
                    oVinculacionesLsSel2.CargarDatos();
                    this.ddlVinculacion.DataSource = oVinculacionesLsSel2.DataSource;
                    this.ddlVinculacion.DataTextField = oVinculacionesLsSel2.DataTextField;
                    this.ddlVinculacion.DataValueField = oVinculacionesLsSel2.DataValueField;
                    this.ddlVinculacion.DataBind();
                    // After DataBind an empty list has no SelectedValue. That is how "employee
                    // missing or without vinculaciones" is detected.
                    if (this.ddlVinculacion.SelectedValue == "")
                        throw new ApplicationException("El " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " no existe o no tiene Vinculaciones ingresadas");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }

        private void LimpiarGrid()
        {
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Validates the optional search fields before the grid is loaded. CargarDataGrid
                // repeats the check itself.
                this.ValidarFormulario();
                // Set to true so that a search with no results is reported as an error message.
                this.EliminarBandera = true;
                this.CargarDataGrid();
                this.btnRestaurar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que al NO diligenciar algun dato de filtro, se restauran todas las novedades, ¿Desea Continuar?."));
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure. In both modes they need concept
        /// code and name, a numeric value and a valid start date. Occasional mode also needs a
        /// valid liquidation date no earlier than the occurrence date, and a concept class.
        /// </summary>
        private void Validaciones()
        {
            UtilHGBD oUtilHGBD = new UtilHGBD(Motor);
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // txtConcepto is filled by CargarConcepto when the code changes, so an empty name
                // means the code was never accepted.
                if (txtCodConcepto.Text == "" || txtConcepto.Text == "")
                    throw new ApplicationException("El Código del Concepto no es valido");
                if (!Validar.EsNumero(txtValor.Text))
                    throw new ApplicationException(lblUnidad.Text + " no válido.");
                if (string.IsNullOrEmpty(txtFechaIni.Text))
                    throw new ApplicationException("La Fecha " + (scaso == "periodica" ? "Inicial" : "Ocurrencia") + " no es válida");
                if (txtFechaIni.Text != "" && !Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("La Fecha " + (scaso == "periodica" ? "Inicial" : "Ocurrencia") + " no es válida");
                if (scaso == "ocasional")
                {
                    if (string.IsNullOrEmpty(txtFechaLiq.Text))
                        throw new ApplicationException("La Fecha Liquidación no es válida");
                    if (txtFechaLiq.Text != "" && !Validar.EsFecha(txtFechaLiq.Text))
                        throw new ApplicationException("La Fecha Liquidación no es válida");
                    // For example, an occurrence date later than the liquidation date is rejected
                    // here. Equal dates pass.
                    if (Convert.ToDateTime(txtFechaIni.Text) > Convert.ToDateTime(txtFechaLiq.Text))
                        throw new ApplicationException("La Fecha de Ocurrencia no puede ser mayor que la Fecha de Liquidacion");
                    if (ddlClaseConcepto.SelectedValue == "" || string.IsNullOrEmpty(ddlClaseConcepto.SelectedValue))
                        throw new ApplicationException("Clase Concepto no es valido");
                }
            }
        }

        /// <summary>
        /// Every search field is optional and is checked only when it has text. This guards the
        /// Parse calls in CargarDataGrid and btnRestaurar_Click.
        /// </summary>
        private void ValidarFormulario()
        {
            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El codigo de " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + " NO es valido");
            if (txtFechaLiqBuscar.Text != "" && !Validar.EsFecha(txtFechaLiqBuscar.Text))
                throw new ApplicationException("La fecha retiro liquidación buscar NO es valido");
            if (txtFechaIniBuscar.Text != "" && !Validar.EsFecha(txtFechaIniBuscar.Text))
                throw new ApplicationException("La fecha retiro buscar NO es valido");
        }

        /// <summary>
        /// Builds the search command from the optional filters, loads it into FiltroEstandarUC1 and
        /// binds the grid. Callers set EliminarBandera beforehand to decide whether an empty grid
        /// throws.
        /// </summary>
        private void CargarDataGrid()
        {
            lblMensajes.Text = "";
            // DBNull.Value stands for "no filter" in the command. Each filter is replaced only
            // when its search field has text.
            object oNumVinculacionDeBuscar = DBNull.Value;
            object oFechaInicioDeBuscar = DBNull.Value;
            object oFechaTerminacionDeBuscar = DBNull.Value;
            object oCodConceptoDeBuscar = DBNull.Value;
            ValidarFormulario();

            VacacionesColectivasPrc oVacacionesColectivasPrc;

            // The vinculacion filter applies only when an employee code is typed and the dropdown
            // has a selected item. A code with no vinculaciones therefore searches without that
            // filter.
            if (txtCodEmpleado.Text != "" && ddlVinculacion.SelectedItem != null)
                oNumVinculacionDeBuscar = decimal.Parse(ddlVinculacion.SelectedValue);
            if (txtFechaLiqBuscar.Text != "")
                oFechaTerminacionDeBuscar = DateTime.Parse(txtFechaLiqBuscar.Text);
            if (txtFechaIniBuscar.Text != "")
                oFechaInicioDeBuscar = DateTime.Parse(txtFechaIniBuscar.Text);
            if (txtCodConceptoBuscar.Text != "")
                oCodConceptoDeBuscar = txtCodConceptoBuscar.Text;
            using (oVacacionesColectivasPrc = new VacacionesColectivasPrc(Motor))
            {
                IDbCommand cmb;
                // scaso is passed on so the command targets periodic or occasional novedades.
                cmb = oVacacionesColectivasPrc.CargarFiltroNovedadesSimulacion(oNumVinculacionDeBuscar, oFechaInicioDeBuscar, oFechaTerminacionDeBuscar, oCodConceptoDeBuscar, this.scaso);
                this.FiltroEstandarUC1.CargarDatosCommand(cmb);
            }

            GridView grilla;
            grilla = (GridView)this.FiltroEstandarUC1.FiltroRegilla;
            // The first grid column is hidden before binding.
            grilla.Columns[0].Visible = false;
            grilla.DataBind();

            // For example, a search that matches nothing with EliminarBandera true throws. After
            // Eliminar sets it to false, the same empty grid passes quietly.
            if (EliminarBandera && grilla.Rows.Count == 0)
                throw new ApplicationException("No se han agregado " + UtilHG.LeerAppSettings("EtiquetaEmpleado", "Empleado") + ".");
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                decimal cellValue;
                int pos = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
                cellValue = decimal.Parse(e.Row.Cells[pos].Text);

                var botonEliminar = (Button)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonEliminarID);

            }
        }


        private void dgVacacionesColectivasDetFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                EliminarBandera = true;
                CargarDataGrid();
            }
        }


        /// <summary>
        /// Restores the simulated novedades that match the search fields, using the selected mode's
        /// Prc class, then reloads the grid.
        /// </summary>
        private void btnRestaurar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                // Unlike CargarDataGrid, unused filters are passed as 0, default(DateTime) or an
                // empty string rather than DBNull.Value.
                decimal codigo = 0;
                DateTime fechaInicial = default(DateTime), fechaLiq = default(DateTime);
                string concepto = string.Empty;
                this.ValidarFormulario();
                if (txtCodEmpleado.Text != "" && ddlVinculacion.SelectedItem != null)
                    codigo = decimal.Parse(ddlVinculacion.SelectedValue);
                if (txtFechaLiqBuscar.Text != "")
                    fechaLiq = DateTime.Parse(txtFechaLiqBuscar.Text);
                if (txtFechaIniBuscar.Text != "")
                    fechaInicial = DateTime.Parse(txtFechaIniBuscar.Text);
                if (txtCodConceptoBuscar.Text != "")
                    concepto = txtCodConceptoBuscar.Text;
                bool registroRestaurado = false;
                // Restoring is allowed only when the grid from the last load has rows. Otherwise
                // the warning is shown and an exception is raised.
                if (((GridView)FiltroEstandarUC1.FiltroRegilla).Rows.Count > 0)
                {
                    if (scaso == "ocasional")
                    {
                        using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
                            registroRestaurado = oNovOcasionalPrc.RestaurarNovOcasionalSimuladas(codigo, fechaInicial, fechaLiq, concepto);

                    }
                    else if (scaso == "periodica")
                    {
                        using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                            registroRestaurado = oNovPeriodicaPrc.RestaurarNovPeriodicaSimuladas(codigo, fechaInicial, concepto);
                    }
                    if (registroRestaurado)
                        RedireccionDesdeCRUD(null, "Se restauraron los registros correctamente.", "S", null);
                    else
                    {
                        this.MostrarMensajes("No hay registros para restaurar.", ExcepcionTipo.Advertencia);
                        // The warning is shown and an exception is also thrown, so the catch block
                        // writes EventoCatch's text into lblMensajes as well.
                        throw new ApplicationException("No hay registros para restaurar.");
                    }
                    EliminarBandera = true;
                    CargarDataGrid();

                }
                else
                {
                    this.MostrarMensajes("No hay registros para restaurar.", ExcepcionTipo.Advertencia);
                    throw new ApplicationException("No hay registros para restaurar.");
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }
        #endregion

        #region Implementacion Interfase
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, false);
        }

        /// <summary>
        /// Deletes one grid row identified by its reserved column values. A missing key makes the
        /// dictionary throw, which the general catch reports.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                lblMensajes.Text = "";
                string NumVinculacion = ParametrosReservados["NUMVINCULACION"];
                string CodConcepto = ParametrosReservados["CODCONCEPTO"];
                string SecuenciaNovPeriodica;
                // Only "ocasional" takes this branch. Every other scaso value, not just
                // "periodica", falls through to the periodic delete.
                if (scaso == "ocasional")
                {
                    SecuenciaNovPeriodica = ParametrosReservados["SECUENCIANOVOCASIONAL"];
                    string fechaOcurrencia = ParametrosReservados["FECHAOCURRENCIA"];
                    string ClaseConcepto = ParametrosReservados["CLASECONCEPTO"];

                    using (NovOcasionalPrc oNovOcasionalPrc = new NovOcasionalPrc(Motor))
                    {
                        // An occasional row is identified by vinculacion, concept, concept class
                        // and sequence.
                        oNovOcasionalPrc.Borrar(decimal.Parse(NumVinculacion), CodConcepto, ClaseConcepto, decimal.Parse(SecuenciaNovPeriodica.ToString()));
                    }
                }
                else
                {
                    SecuenciaNovPeriodica = ParametrosReservados["SECUENCIANOVPERIODICA"];
                    using (NovPeriodicaPrc oNovPeriodicaPrc = new NovPeriodicaPrc(Motor))
                    {
                        // A periodic row is identified by vinculacion, concept and sequence only.
                        oNovPeriodicaPrc.Borrar(decimal.Parse(NumVinculacion), CodConcepto, decimal.Parse(SecuenciaNovPeriodica));
                    }

                }
                // Cleared so that deleting the last visible row reloads an empty grid without
                // raising "No se han agregado".
                this.EliminarBandera = false;

                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }

        #endregion

        /// <summary>
        /// Normalises and checks the typed concept, then loads its unit, name and allowed classes.
        /// It also sets the confirmation text that Agregar shows for the current mode.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // If ValidarDatosConcepto throws, none of the steps below run, so unit, name and
                // class list keep their earlier values.
                txtCodConcepto.Text = ValidarDatosConcepto(txtCodConcepto.Text);

                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    // The unit text also serves as the field name in Validaciones' "no válido"
                    // message for txtValor.
                    lblUnidad.Text = oClasesGeneralesBD.CargaUnidades(txtCodConcepto.Text);
                }
                CargarConcepto();
                if (scaso == "periodica")
                    btnAgregar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que la fecha inicial debe ser mayor a la frecuencia actual, ¿Desea ingresar la informacion?."));
                else if (scaso == "ocasional")
                    btnAgregar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Recuerde que las fecha de ocurrencia y liquidación debe ser mayor a la frecuencia actual, ¿Desea ingresar la informacion?."));
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }

        private void txtCodConceptoBuscar_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same normalisation as the entry concept. The result is written back, and the
                // concept name is then loaded into txtConceptoBuscar.
                txtCodConceptoBuscar.Text = ValidarDatosConcepto(txtCodConceptoBuscar.Text);

                using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    lblUnidad.Text = oClasesGeneralesBD.CargaUnidades(txtCodConcepto.Text);
                }
                using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
                {
                    txtConceptoBuscar.Text = oNovOcasionalBD.ValidaConceptoNovOcasional(txtCodConceptoBuscar.Text);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "NovedadesSimulacionFltUC");
            }
        }

        /// <summary>
        /// Returns the code trimmed and upper-cased, for example " ab1 " becomes "AB1". It throws
        /// when the result is blank or ValidaConceptoNovOcasional returns blank text for it.
        /// </summary>
        private string ValidarDatosConcepto(string txtCodConcepto)
        {

            string txtCodConceptoBuscarfiltrado = txtCodConcepto.Trim().ToUpper();

            using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
            {
                using (ConceptoBD oConceptoBD = new ConceptoBD(Motor))
                {
                    txtCodConcepto = txtCodConceptoBuscarfiltrado;
                    // IsNullOrWhiteSpace is applied after Trim, so input made only of spaces is
                    // rejected here.
                    if (string.IsNullOrWhiteSpace(txtCodConceptoBuscarfiltrado))
                        throw new ApplicationException("El Concepto no es válido.");
                    if (string.IsNullOrWhiteSpace(oNovOcasionalBD.ValidaConceptoNovOcasional(txtCodConceptoBuscarfiltrado)))
                        throw new ApplicationException("El Concepto no existe o no se encuentra activo.");
                }
            }
            return txtCodConcepto;
        }
        /// <summary>
        /// Fills the concept name, and in occasional mode rebuilds the class dropdown from the
        /// concept's flags.
        /// </summary>
        private void CargarConcepto()
        {
            using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
            {
                this.txtConcepto.Text = oNovOcasionalBD.ValidaConceptoNovOcasional(txtCodConcepto.Text);
            }
            if (scaso == "ocasional")
            {
                // The list is cleared before rebuilding, so repeated concept changes do not stack
                // duplicate class entries.
                this.ddlClaseConcepto.Items.Clear();
                using (ConceptoBD oConceptoBD = new ConceptoBD(Motor))
                {
                    // "Normal" (VN) is always offered.
                    ListItem NORMAL = new ListItem("Normal", "VN");
                    ddlClaseConcepto.Items.Add(NORMAL);
                    // For example, a concept that is adjustable but not provisionable yields VN,
                    // RJ and RI. One that is only provisionable yields VN and PR.
                    if (oConceptoBD.EsAjustable(txtCodConcepto.Text) == "S")
                    {
                        ListItem REAJUSTE = new ListItem("Reajuste", "RJ");
                        ListItem REINTEGRO = new ListItem("Reintegro", "RI");
                        ddlClaseConcepto.Items.Add(REAJUSTE);
                        ddlClaseConcepto.Items.Add(REINTEGRO);
                    }
                    if (oConceptoBD.EsProvisionable(txtCodConcepto.Text) == "S")
                    {
                        ListItem PROVISION = new ListItem("Provision", "PR");
                        ddlClaseConcepto.Items.Add(PROVISION);
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the entry fields after a successful add. The search fields stay as they are,
        /// so later reloads keep the same filters.
        /// </summary>
        private void LimpiarFormulario()
        {
            txtCodConcepto.Text = string.Empty;
            txtValor.Text = string.Empty;
            txtConcepto.Text = string.Empty;
            txtFechaIni.Text = string.Empty;
            txtFechaLiq.Text = string.Empty;
            // ClearSelection keeps the class items built by CargarConcepto and only drops the
            // selection.
            ddlClaseConcepto.ClearSelection();
        }

        /// <summary>
        /// Export is delegated entirely to the standard filter control and its currently loaded
        /// data.
        /// </summary>
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }


        #region IUserControlFiltro Members


        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion
    }
}
