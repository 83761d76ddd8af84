/*
 * Lets a user record the service time of the prestación identified by the CodPrestacionEconomica
 * request parameter. The control loads the prestación and shows or hides panels by its type. It
 * fills the vinculaciones grid either freshly from TiempoServicioPrc (btnCalcular) or from rows
 * saved earlier (Modo "U"), and derives total days, absences, service days, weeks (÷7) and years
 * (÷360) into text boxes. btnAceptar then validates those boxes and passes them to Insertar or
 * Actualizar before redirecting to GestionarPrestacionUC. OnInit must run first, since every
 * method relies on the motor and codPrestacionEconomica it sets. The text boxes are the state the
 * event handlers share across postbacks.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using VinculacionSeleccionada = FendaNo.Modelo.PE.TO.VinculacionSeleccionada_TO;

namespace EvbeLio.PE.Web
{
    /// <summary>
    /// A web user control, not a page: it reaches the request, session and response through Page,
    /// and overrides Configuracion and Eliminar from IUserControl.
    /// </summary>
    public class TiempoServicioUC : IUserControl
    {
        /// <summary>
        /// Built in OnInit from the session's Certificado and handed to every Prc object this
        /// control creates.
        /// </summary>
        private Motor motor;
        /// <summary>
        /// Set only when the Modo parameter is non-empty; "U" selects the update path in
        /// CargueInicial and btnAceptar_Click, and any other value selects insert.
        /// </summary>
        private string modo;
        private ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Stays 0 when CodPrestacionEconomica is absent, because it is only assigned when the
        /// parameter is non-empty.
        /// </summary>
        private decimal codPrestacionEconomica;
        /// <summary>
        /// Copied from the Modo parameter on every load without an emptiness check, and forwarded
        /// to RedireccionDesdeCRUD after a save.
        /// </summary>
        public string sModo;
        protected EncabezadoPrestacionUC ucEncabezado;
        protected System.Web.UI.WebControls.Panel pnlFechaCorte;
        protected TextBox txtFechaCorte;
        protected System.Web.UI.WebControls.Panel pnlEdadFechaStatus;
        protected TextBox txtEdad;
        protected TextBox txtFechaStatus;
        protected Button btnCalcular;
        protected DataGrid dgVinculaciones;
        protected DataGrid dgNovedades;
        protected TextBox txtTiempoTotal;
        protected TextBox txtTiempoAusencias;
        protected TextBox txtTiempoServicio;
        protected System.Web.UI.WebControls.Panel pnlTotalSemanas;
        protected TextBox txtTotalSemanas;
        protected TextBox txtTotalAnios;
        protected TextBox txtAjusteDias;
        protected CheckBox chkCargarVinculacionesGuardadas;
        protected Label lblObservaciones;
        protected TextBox txtObservaciones;
        protected LinkButton lknVolver;
        protected Button btnAceptar;
        protected Label lblMensajes;

        /// <summary>
        /// Step order matters. The anti-forgery check runs first, initial data loads only on the
        /// first request, and ValidarQueSePuedaGestionar runs last, only when the request can still
        /// be managed. Because that method sets Enabled and Visible on both buttons, its result is
        /// then what the page renders with.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks, because the first GET carries no form to
                // validate.
                if (IsPostBack) System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                // The exception is rethrown after the message is set, so the rest of Page_Load
                // does not run for a rejected request.
                throw;
            }
            // Messages are cleared on each request, so an error shown earlier does not linger into
            // the next response.
            sModo = Page.Request.Params["Modo"];
            lblMensajes.Text = string.Empty;
            // Controls keep their values in view state, so data is loaded only on the first
            // request and later postbacks work on what is already displayed.
            if (!Page.IsPostBack) CargueInicial();
            // This gate is checked before the finer state check; when it fails, the buttons are
            // hidden and ValidarQueSePuedaGestionar is never called.
            if (!prcClasesGenerales.PuedeGestionarPrestacion(codPrestacionEconomica))
            {
                lblMensajes.Text = string.Format("No es posible realizar cambios en la prestación económica {0} porque ya se encuentra en proceso de respuesta", codPrestacionEconomica);
                btnAceptar.Enabled = false;
                btnCalcular.Enabled = false;
                btnAceptar.Visible = false;
                btnCalcular.Visible = false;
            }
            else ValidarQueSePuedaGestionar();
        }

        /// <summary>
        /// Runs before Page_Load, so motor, prcClasesGenerales, modo and codPrestacionEconomica are
        /// ready for every later handler.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            if (!string.IsNullOrEmpty(Page.Request.Params["Modo"])) modo = Page.Request.Params["Modo"];
            // A non-numeric parameter makes Convert.ToDecimal throw during initialization, before
            // any handler runs.
            if (!string.IsNullOrEmpty(Page.Request.Params["CodPrestacionEconomica"])) codPrestacionEconomica = Convert.ToDecimal(Page.Request.Params["CodPrestacionEconomica"]);
            base.OnInit(e);
        }

        /// <summary>
        /// Any failure here is logged and shown in lblMensajes instead of being rethrown, so the
        /// control still renders with whatever was loaded before the error.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
                {
                    prcSolicitarPrestacion.Seleccionar(codPrestacionEconomica);
                    if (!prcSolicitarPrestacion.Existe)
                    {
                        throw new ApplicationException(string.Format("No fue posible encontrar un registro de prestación con código {0}", codPrestacionEconomica));
                    }
                    ucEncabezado.CargarDatos(motor, codPrestacionEconomica);
                    // Panel visibility must be set before the visibility tests below and before
                    // CargarDatos, which fills the cut date only when its panel is shown.
                    HabilitarPaneles(prcSolicitarPrestacion);
                    if (pnlEdadFechaStatus.Visible)
                    {
                        if (!prcSolicitarPrestacion.IsEdadNull) txtEdad.Text = prcSolicitarPrestacion.Edad.ToString();
                        // A prestación without FechaStatus shows its FechaSolicitud instead, so
                        // the field is never left empty when its panel is visible.
                        if (!prcSolicitarPrestacion.IsFechaStatusNull) txtFechaStatus.Text = prcSolicitarPrestacion.FechaStatus.ToShortDateString();
                        else txtFechaStatus.Text = prcSolicitarPrestacion.FechaSolicitud.ToShortDateString();
                    }
                    // The default cut date is 31 December of the previous year (a load in 2024
                    // shows 31/12/2023); in mode "U", CargarDatos may replace it with the saved
                    // date.
                    if (pnlFechaCorte.Visible) txtFechaCorte.Text = new DateTime(DateTime.Now.Year - 1, 12, 31).ToShortDateString();
                }
                // Novedades are loaded in both modes; saved times and vinculaciones are loaded
                // only when editing.
                CargarNovedades();
                if (modo.Equals("U"))
                {
                    CargarDatos();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void ValidarQueSePuedaGestionar()
        {
            try
            {
                using (var pPrc = new PrestacionEconomicaPrc(motor))
                {
                    // ValidarEstadoEfecto returns whether the "GESPREEJE" effect applies, and both
                    // buttons are enabled and shown exactly when it does.
                    bool habilitarControles = pPrc.ValidarEstadoEfecto(codPrestacionEconomica, "GESPREEJE");
                    btnCalcular.Enabled = habilitarControles;
                    btnAceptar.Enabled = habilitarControles;
                    btnCalcular.Visible = habilitarControles;
                    btnAceptar.Visible = habilitarControles;
                }
            }
            catch (Exception ex)
            {
                // When the check itself fails, both buttons are hidden as well as disabled.
                btnCalcular.Enabled = false; 
                btnAceptar.Enabled = false;
                btnCalcular.Visible = false;
                btnAceptar.Visible = false;
                UtilHG.EventoCatch(ex); lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Habilitar los paneles en la vista dependiento del tipo de prestación
        /// </summary>
        private void HabilitarPaneles(SolicitarPrestacionPrc prcSolicitarPrestacion)
        {
            // Each panel is shown according to AplicaPanel for this prestación type.
            pnlFechaCorte.Visible = prcClasesGenerales.AplicaPanel(prcSolicitarPrestacion.CodTipoPrestacion, Proceso.Panel.Fecha_Corte);
            pnlEdadFechaStatus.Visible = prcClasesGenerales.AplicaPanel(prcSolicitarPrestacion.CodTipoPrestacion, Proceso.Panel.Edad_Fecha_Status);
            pnlTotalSemanas.Visible = prcClasesGenerales.AplicaPanel(prcSolicitarPrestacion.CodTipoPrestacion, Proceso.Panel.Total_Semanas);
        }

        /// <summary>
        /// Throws when no saved record exists; CargueInicial catches the exception and shows its
        /// message.
        /// </summary>
        private void CargarDatos()
        {
            using (TiempoServicioPrc tiempoServicioPrc = new TiempoServicioPrc(motor))
            {
                tiempoServicioPrc.Seleccionar(codPrestacionEconomica);
                if (tiempoServicioPrc.Existe)
                {
                    if (pnlFechaCorte.Visible && !tiempoServicioPrc.IsFechaCorteNull) txtFechaCorte.Text = tiempoServicioPrc.FechaCorte.ToShortDateString();
                    // Marks the grid as holding saved rows, so dgVinculaciones_PageIndexChanged
                    // reloads saved rows instead of recomputing.
                    chkCargarVinculacionesGuardadas.Checked = Boolean.Parse("True");
                    CargarVinculacionesGuardadas();
                    txtTiempoTotal.Text = tiempoServicioPrc.TiempoTotal.ToString();
                    txtTiempoAusencias.Text = tiempoServicioPrc.TiempoAusencias.ToString();
                    txtTiempoServicio.Text = tiempoServicioPrc.TiempoServicio.ToString();
                    txtTotalSemanas.Text = tiempoServicioPrc.TotalSemanas.ToString();
                    // Years are recomputed from the saved service days, truncated: 7300 days give
                    // 7300/360 = 20.27, shown as 20. Weeks, by contrast, are taken as saved.
                    txtTotalAnios.Text = decimal.Truncate(Convert.ToDecimal(txtTiempoServicio.Text) / 360).ToString();
                    // The observations label becomes required only when an adjustment was saved,
                    // matching the rule in ValidarFormulario that an adjustment needs
                    // observations.
                    lblObservaciones.CssClass = "FormaEtiquetaOpcional";
                    if (!tiempoServicioPrc.IsAjusteDiasNull)
                    {
                        lblObservaciones.CssClass = "FormaEtiqueta";
                        txtAjusteDias.Text = tiempoServicioPrc.AjusteDias.ToString();
                    }
                    if (!tiempoServicioPrc.IsObservacionesNull) txtObservaciones.Text = tiempoServicioPrc.Observaciones;
                }
                else
                {
                    throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", codPrestacionEconomica));
                }
            }
        }

        /// <summary>
        /// The history is queried again on each call; only the page index changes between pages.
        /// </summary>
        private void CargarNovedades(int page = 0)
        {
            using (TiempoServicioPrc tiempoPrc = new TiempoServicioPrc(motor))
            {
                var lista = tiempoPrc.SeleccionarHistorial(codPrestacionEconomica);
                dgNovedades.CurrentPageIndex = page;
                dgNovedades.DataSource = lista;
                dgNovedades.DataBind();
            }
        }

        /// <summary>
        /// Recomputes everything from the source data and discards any totals currently displayed.
        /// </summary>
        private void CargarVinculaciones(int page = 0)
        {
            dgVinculaciones.DataSource = null;
            // Totals are blanked first, so an exception further down leaves empty boxes rather
            // than figures from an earlier calculation.
            txtTiempoTotal.Text = string.Empty;
            txtTiempoAusencias.Text = string.Empty;
            txtTiempoServicio.Text = string.Empty;
            txtTotalSemanas.Text = string.Empty;
            txtTotalAnios.Text = string.Empty;
            using (TiempoServicioPrc tiempoServicioPrc = new TiempoServicioPrc(motor))
            {
                // The state check for the "ACCHWGES" effect runs before any data is loaded.
                PrestacionEconomicaPrc.ValidarEstadoEfecto(motor, codPrestacionEconomica, "ACCHWGES", true);
                var lista = tiempoServicioPrc.CargarVinculacionesXEntidadHL(codPrestacionEconomica);
                // An empty result stops the load with a message, which also guarantees
                // CalcularTiempos a non-empty list.
                if (lista == null || !lista.Any()) throw new ApplicationException("No se encontro información en planta que se pueda cargar para el tipo de prestación solicitada por el docente");
                var dt = tiempoServicioPrc.ListaADataTable(lista);
                dgVinculaciones.CurrentPageIndex = page;
                dgVinculaciones.DataSource = dt.DefaultView;
                dgVinculaciones.DataBind();
                // Every bound row is checked and locked, so DataGridAList treats each displayed
                // row as selected.
                foreach (DataGridItem dataGridItem in dgVinculaciones.Items)
                {
                    var chkSeleccionar = ((CheckBox)dataGridItem.Cells[0].FindControl("chkSeleccionar"));
                    chkSeleccionar.Checked = true;
                    chkSeleccionar.Enabled  = false;
                }
                // The totals come from the normalized list, not from the rows shown in the grid.
                lista = tiempoServicioPrc.CargarVinculacionesNormalizadas(codPrestacionEconomica, lista);
                CalcularTiempos(lista);
            }
        }

        /// <summary>
        /// Fills the five total boxes from the normalized vinculaciones, adding the typed
        /// adjustment when it is numeric.
        /// </summary>
        private void CalcularTiempos(System.Collections.Generic.List<TiempoVinculacion> lista)
        {
            // Missing DIAS count as zero.
            var totalDias = lista.Sum(x => x.DIAS.GetValueOrDefault());
            // The extra day is considered only when no vinculación is open, that is, when every
            // entry has a FECHARETIRO.
            if (!lista.Any(x => !x.FECHARETIRO.HasValue))
            {
                var fechaRetiro = lista.Max(x => x.FECHARETIRO.Value);
                // A latest retiro on 31 December adds one day: 7199 summed days with a last retiro
                // of 31/12/2020 become 7200.
                if (fechaRetiro.Month == 12 && fechaRetiro.Day == 31) totalDias++;
            }
            var diasAusencias = lista.Sum(x => x.DIASAUSENCIAS.GetValueOrDefault());
            var diasServicio = totalDias - diasAusencias;
            // A blank or non-numeric adjustment is ignored. With total 7200, absences 30 and
            // adjustment 10, service is 7180; weeks are 7180/7 = 1025.7, shown as 1025, and years
            // are 7180/360 = 19.9, shown as 19.
            if (Validar.EsNumero(txtAjusteDias.Text)) diasServicio += Convert.ToDecimal(txtAjusteDias.Text);
            txtTiempoTotal.Text = totalDias.ToString();
            txtTiempoAusencias.Text = diasAusencias.ToString();
            txtTiempoServicio.Text = diasServicio.ToString();
            txtTotalSemanas.Text = decimal.Truncate(diasServicio / 7).ToString();
            txtTotalAnios.Text = decimal.Truncate(diasServicio / 360).ToString();
        }

        /// <summary>
        /// Rebinds the saved rows only; the totals are not touched, so the saved figures from
        /// CargarDatos stay on screen while paging.
        /// </summary>
        private void CargarVinculacionesGuardadas(int page = 0)
        {
            dgVinculaciones.DataSource = null;
            using (TiempoServicioPrc tiempoServicioPrc = new TiempoServicioPrc(motor))
            {
                var lista = tiempoServicioPrc.CargarVinculacionesGuardadas(codPrestacionEconomica);
                DataTable dt = tiempoServicioPrc.ListaADataTable(lista);
                dgVinculaciones.CurrentPageIndex = page;
                dgVinculaciones.DataSource = dt.DefaultView;
                dgVinculaciones.DataBind();
                foreach (DataGridItem dataGridItem in dgVinculaciones.Items)
                {
                    var chkSeleccionar = ((CheckBox)dataGridItem.Cells[0].FindControl("chkSeleccionar"));
                    chkSeleccionar.Checked = true;
                    chkSeleccionar.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Recalculates from the checked grid rows through TiempoServicioPrc.CalcularTiempos, which
        /// returns its three results through the ref arguments. The cut date and adjustment are
        /// passed as raw text.
        /// </summary>
        private void CargarTiempos()
        {
            using (TiempoServicioPrc tiempoPrc = new TiempoServicioPrc(motor))
            {
                var lista = DataGridAList();
                // With no row checked, nothing is computed and the boxes stay as the caller left
                // them (chkSeleccionar_CheckedChanged has just cleared them).
                if (lista.Count > 0)
                {
                    decimal tiempoTotal = 0, tiempoAusencias = 0, tiempoServicio = 0;
                    tiempoPrc.CalcularTiempos(lista,
                        txtFechaCorte.Text,
                        txtAjusteDias.Text,
                        ref tiempoTotal,
                        ref tiempoAusencias,
                        ref tiempoServicio);
                    txtTiempoTotal.Text = tiempoTotal.ToString();
                    txtTiempoAusencias.Text = tiempoAusencias.ToString();
                    txtTiempoServicio.Text = tiempoServicio.ToString();
                    // Weeks and years are derived here from the returned service days, truncated
                    // as in the other paths.
                    txtTotalSemanas.Text = decimal.Truncate((Convert.ToDecimal(txtTiempoServicio.Text)) / 7).ToString();
                    txtTotalAnios.Text = decimal.Truncate((Convert.ToDecimal(txtTiempoServicio.Text)) / 360).ToString();
                }
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure throws with its own message, which
        /// btnAceptar_Click displays.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!(dgVinculaciones.Items.Count > 0)) throw new ApplicationException("El empleado no cuenta con vinculaciones válidas para este tipo de prestación.");
            if (!Validar.EsNumero(txtTiempoTotal.Text)) throw new ApplicationException("La cantidad de tiempo total no es válida.");
            if (!Validar.EsNumero(txtTiempoAusencias.Text)) throw new ApplicationException("La cantidad de tiempo de ausencias no es válida.");
            if (!Validar.EsNumero(txtTiempoServicio.Text)) throw new ApplicationException("La cantidad de tiempo de servicio no es válida.");
            if (!string.IsNullOrEmpty(txtAjusteDias.Text) && !Validar.EsNumero(txtAjusteDias.Text)) throw new ApplicationException("La cantidad de días ajustados no es válida.");
            // Any adjustment text requires observations.
            if (!string.IsNullOrEmpty(txtAjusteDias.Text) && string.IsNullOrEmpty(txtObservaciones.Text)) throw new ApplicationException("Las observaciones no son válidas.");
            if (pnlFechaCorte.Visible && !Validar.EsFecha(txtFechaCorte.Text)) throw new ApplicationException("La fecha de corte no es válida.");
            if (pnlEdadFechaStatus.Visible && !Validar.EsFecha(txtFechaStatus.Text)) throw new ApplicationException("La fecha de status no es válida.");
            // The minimum is read through Configuracion for TiempoLaborMinimoPension, with "20"
            // passed as the second argument.
            decimal minimoTiempoServicio = Convert.ToDecimal(prcClasesGenerales.Configuracion(Config.TiempoLaborMinimoPension, "20"));
            // Applied only for types showing the weeks panel. It compares truncated years, so 19
            // displayed years fail a minimum of 20 even with 7180 days.
            if (pnlTotalSemanas.Visible && Convert.ToDecimal(txtTotalAnios.Text) < minimoTiempoServicio) throw new ApplicationException("El funcionario no cuenta con el tiempo mínimo requerido para solicitar la prestación.");
        }

        /// <summary>
        /// Builds the selection from the checked rows, reading fixed cell positions: 1 number, 3
        /// and 4 start and end dates, 5 and 6 nombramiento date and number, 7 and 8 posesión date
        /// and number, 9 origen, 10 entity. Changing the grid's column order requires changing
        /// these indexes.
        /// </summary>
        private System.Collections.Generic.List<VinculacionSeleccionada> DataGridAList()
        {
            var lista = new System.Collections.Generic.List<VinculacionSeleccionada>();
            foreach (DataGridItem dataGridItem in dgVinculaciones.Items)
            {
                var chkSeleccionar = ((CheckBox)dataGridItem.Cells[0].FindControl("chkSeleccionar"));
                if (chkSeleccionar.Checked)
                {
                    var vinculacionSeleccionada = new VinculacionSeleccionada
                    {
                        NumVinculacion = Decimal.Parse(dataGridItem.Cells[1].Text),
                        Origen = dataGridItem.Cells[9].Text,
                        FechaIni = Fecha.ParseFecha(dataGridItem.Cells[3].Text),
                        FechaFin = Fecha.ParseFecha(dataGridItem.Cells[4].Text),
                        CodEntidad = Decimal.Parse(dataGridItem.Cells[10].Text)
                    };
                    // Optional dates that fail Validar.EsFecha are stored as DBNull.Value rather
                    // than as a default date.
                    if (Validar.EsFecha(dataGridItem.Cells[5].Text)) vinculacionSeleccionada.NombramientoFecha = Fecha.ParseFecha(dataGridItem.Cells[5].Text); else vinculacionSeleccionada.NombramientoFecha = DBNull.Value;
                    // Empty cells render as "&nbsp;", which must be stripped before the blank
                    // test.
                    if (!string.IsNullOrWhiteSpace(dataGridItem.Cells[6].Text.Replace("&nbsp;", ""))) vinculacionSeleccionada.NombramientoNumero = dataGridItem.Cells[6].Text.Replace("&nbsp;", ""); else vinculacionSeleccionada.NombramientoNumero = DBNull.Value;
                    if (Validar.EsFecha(dataGridItem.Cells[7].Text)) vinculacionSeleccionada.PosesionFecha = Fecha.ParseFecha(dataGridItem.Cells[7].Text); else vinculacionSeleccionada.PosesionFecha = DBNull.Value;
                    if (!string.IsNullOrWhiteSpace(dataGridItem.Cells[8].Text.Replace("&nbsp;", ""))) vinculacionSeleccionada.PosesionNumero = dataGridItem.Cells[8].Text.Replace("&nbsp;", ""); else vinculacionSeleccionada.PosesionNumero = DBNull.Value;
                    lista.Add(vinculacionSeleccionada);
                }
            }
            return lista;
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                var lista = DataGridAList();
                // Checked after ValidarFormulario, which only requires that the grid has rows, not
                // that any is checked.
                if (lista.Count == 0) throw new ApplicationException("Debe seleccionar por lo menos una vinculación.");
                using (TiempoServicioPrc tiempoServicioPrc = new TiempoServicioPrc(motor))
                {
                    // The ACCHWGES state check is repeated right before writing, since the state
                    // may have changed since the grid was loaded.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(motor, codPrestacionEconomica, "ACCHWGES", true);
                    if (modo.Equals("U"))
                    {
                        // Editing passes the same values as Insertar, except that the text totals
                        // are not trimmed before conversion.
                        tiempoServicioPrc.Actualizar(codPrestacionEconomica,
                            txtFechaCorte.Text.Trim(),
                            Convert.ToDecimal(txtTiempoTotal.Text),
                            Convert.ToDecimal(txtTiempoAusencias.Text),
                            Convert.ToDecimal(txtTiempoServicio.Text),
                            Convert.ToDecimal(txtTotalSemanas.Text),
                            txtAjusteDias.Text.Trim(),
                            txtObservaciones.Text.Trim(),
                            lista,
                            txtEdad.Text, txtFechaStatus.Text);
                        String sModo = this.sModo;
                        // Both paths redirect to GestionarPrestacionUC in mode U for the same
                        // prestación, with "S" and the Modo read in Page_Load.
                        this.RedireccionDesdeCRUD("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString(), null, "S", sModo, null);
                    }
                    else
                    {
                        tiempoServicioPrc.Insertar(codPrestacionEconomica,
                            txtFechaCorte.Text.Trim(),
                            Convert.ToDecimal(txtTiempoTotal.Text.Trim()),
                            Convert.ToDecimal(txtTiempoAusencias.Text.Trim()),
                            Convert.ToDecimal(txtTiempoServicio.Text.Trim()),
                            Convert.ToDecimal(txtTotalSemanas.Text),
                            txtAjusteDias.Text.Trim(),
                            txtObservaciones.Text.Trim(),
                            lista,
                            txtEdad.Text, txtFechaStatus.Text);
                        String sModo = this.sModo;
                        this.RedireccionDesdeCRUD("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString(), null, "S", sModo, null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks hand the exception to UtilHGPrc.EventoCatch and show the text
                // it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "PE", "TiempoServicioUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(motor, ex, "PE", "TiempoServicioUC");
            }
        }

        /// <summary>
        /// Non-numeric adjustments are cleared. Service time is recomputed from the displayed total
        /// and absences, and weeks and years are recomputed from it.
        /// </summary>
        protected void txtAjusteDias_TextChanged(object sender, EventArgs e)
        { 
            try
            {
                // Totals that are not numeric are treated as zero instead of raising an error.
                decimal tiempoTotal = 0, tiempoAusencias = 0, ajusteDias = 0;
                if (Validar.EsNumero(txtTiempoTotal.Text)) tiempoTotal = Convert.ToDecimal(txtTiempoTotal.Text);
                if (Validar.EsNumero(txtTiempoAusencias.Text)) tiempoAusencias = Convert.ToDecimal(txtTiempoAusencias.Text);
                if (Validar.EsNumero(txtAjusteDias.Text))
                {
                    ajusteDias = Convert.ToDecimal(txtAjusteDias.Text);
                    lblObservaciones.CssClass = "FormaEtiqueta";
                }
                else 
                {
                    txtAjusteDias.Text = "";
                    lblObservaciones.CssClass = "FormaEtiquetaOpcional";
                }
                var tiempoServicio = tiempoTotal - tiempoAusencias + ajusteDias;
                // A result of zero or less blanks service, weeks and years. For example, total
                // 7200, absences 30 and adjustment -7200 give -30, so all three boxes are emptied.
                txtTiempoServicio.Text = tiempoServicio <= 0 ? "" : tiempoServicio.ToString();
                txtTotalSemanas.Text = tiempoServicio <= 0 ? "" : decimal.Truncate(tiempoServicio / 7).ToString();
                txtTotalAnios.Text = tiempoServicio <= 0 ? "" : decimal.Truncate(tiempoServicio / 360).ToString();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgVinculaciones_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                // The checkbox records which source filled the grid. When it is unchecked,
                // changing page runs CargarVinculaciones, which recomputes every total.
                if (chkCargarVinculacionesGuardadas.Checked) CargarVinculacionesGuardadas(e.NewPageIndex); else CargarVinculaciones(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgNovedades_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                // Rebinds the history at the requested page.
                CargarNovedades(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtFechaCorte_TextChanged(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnCalcular_Click(object sender, EventArgs e)
        {
            try
            {
                // Unchecking first makes later paging recompute from the source rather than reload
                // saved rows.
                chkCargarVinculacionesGuardadas.Checked = false;
                CargarVinculaciones();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void chkSeleccionar_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Totals are cleared before recalculating, so they stay empty when CargarTiempos
                // finds no checked row.
                txtTiempoTotal.Text = string.Empty;
                txtTiempoAusencias.Text = string.Empty;
                txtTiempoServicio.Text = string.Empty;
                txtTotalSemanas.Text = string.Empty;
                txtTotalAnios.Text = string.Empty;
                CargarTiempos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            // The third flag is false when Modo is "U" and true otherwise; the other three are
            // fixed.
            ConfigurarBotones(false, true, Page.Request.Params["Modo"].Equals("U") ? false : true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
        }

        protected void btnVolver_Click(object sender, EventArgs e)
        {
            // Returns to GestionarPrestacionUC for the same prestación without saving anything.
            Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }
        protected void lknVolver_Click(object sender, EventArgs e)
        {
            // Does the same as btnVolver_Click, for the link button.
            Response.Redirect("Default.aspx?IdMenu=PEDCGL&IdControl=PE/GestionarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString());
        }
    }
}
