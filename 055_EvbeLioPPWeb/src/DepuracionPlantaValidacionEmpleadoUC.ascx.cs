/*
 * Shows one employee's data-cleanup validation record, builds editors for columns whose current
 * and reported values differ, and saves the entity's response. On the first request CargueInicial
 * reads the process, dependency and employee codes, fills the lookups and state lists, builds the
 * employee and current-employment editors and binds the relatives and employment-history grids.
 * The columns that have editors are kept in ViewState through DepuracionColumnas, so
 * InicializarColumnas can recreate the same controls on each postback. Grid edit commands swap a
 * grid for a detail panel, and btnAceptar_Click saves the response and redirects to the
 * inconsistency filter screen.
 */
using EvbeLio.PP.DepuracionControles;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaValidacionEmpleadoUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Columns that currently have dynamic editors, kept in ViewState between requests so
        /// postbacks can rebuild the same controls; returns null when nothing has been stored yet.
        /// Because the list is stored in ViewState, it and its items must be serializable.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                if (ViewState["DepuracionColumnasValidar"] != null)
                    return (List<DepuracionColumna>)ViewState["DepuracionColumnasValidar"];
                else
                    return null;
            }
            set { ViewState["DepuracionColumnasValidar"] = value; }
        }

        /// <summary>
        /// Validates the anti-forgery token on every postback before any control is rebuilt or any
        /// event handler runs; a first request has no token to check. When validation fails, the
        /// message is set and the exception is rethrown, so the rest of the load is skipped. A
        /// first request loads everything from the database; a postback only recreates the dynamic
        /// editors so their posted values can be restored.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        /// <summary>
        /// Data engine for this request, built in OnInit from the Certificado kept in session;
        /// every processing class below is created over it.
        /// </summary>
        private EVROLIN.HG.BD.Motor _motor;
        /// <summary>
        /// Runs before Page_Load, so _motor is ready when CargueInicial, InicializarColumnas or any
        /// event handler uses it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        /// <summary>
        /// Loads the screen on the first request. The three codes come from Request.Params and are
        /// kept in text boxes, which is where the later postback handlers read them from. The
        /// employee code goes through Convert.ToDecimal, so a non-numeric code raises an exception
        /// that the catch reports in lblMensajes, and the rest of the screen is left unloaded.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];
                using (ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(_motor))
                {
                    txtProceso.Text = clasesGenerales.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = clasesGenerales.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = clasesGenerales.ValidarEmpleado(txtCodEmpleado.Text, true);
                    // Both state lists are filled before the stored state codes are assigned as
                    // SelectedValue further down, so those codes can match an item.
                    var x = clasesGenerales.CargarListaDepuracionEstadoEmpleado(4);
                    UtilUC.CargarLista(ddlEstadoFuncionario, x);
                    x = clasesGenerales.CargarListaDepuracionEstadoEmpleado(2, false, true);
                    UtilUC.CargarLista(ddlEstadoEntidad, x);
                }
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor))
                {
                    // Seleccionar loads the employee's record into the processing object, and its
                    // properties then fill the two state lists and the two observation boxes.
                    depuracionEmpleadoPrc.Seleccionar(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                    ddlEstadoFuncionario.SelectedValue = depuracionEmpleadoPrc.CodDepuracionEstadoEmp.ToString();
                    txtObservacionesFuncionario.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionRector);
                    txtObservacionesEntidad.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionInconsistencias);
                    ddlEstadoEntidad.SelectedValue = depuracionEmpleadoPrc.CodEstadoEmpFinal.ToString();
                    // Only columns whose reported value differs from the current one get an
                    // editor. For example, a column with ValorActual "A" and ValorReportado "A" is
                    // dropped, while "A" against "B" is kept.
                    var depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasValidarExistente(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                    CargarColumnas(depuracionColumnas.Where(x => x.ValorActual != x.ValorReportado).ToList());
                    CargarFamiliares(depuracionEmpleadoPrc);
                    CargarVinculacionDetHistoria(depuracionEmpleadoPrc);

                    // Si el proceso está terminado, entonces debe deshabilitar los controles y ocultar el botón Aceptar
                    using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                    {
                        depuracionPlantaProcesoPrc.SeleccionarSimple(txtCodProceso.Text);
                        if (depuracionPlantaProcesoPrc.CodDepuracionEstado == 5)
                        {
                            UtilUC.HabilitarDeshabilitarControles(Controls, false);
                            btnAceptar.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Working list shared by the three column loaders. Each loader resets it, adds the columns
        /// it turned into editors and then stores it into DepuracionColumnas.
        /// </summary>
        private List<DepuracionColumna> _temp = null;
        /// <summary>
        /// Builds editors for the employee and current-employment groups and replaces the whole
        /// stored list with the columns it used. Objeto is compared after ToUpperInvariant, so
        /// "Empleado" and "EMPLEADO" land in the same panel. Each group's label is shown only when
        /// that group has no columns. A column whose control kind matches no case in CargarControl
        /// still goes into the stored list, even though no editor is added for it.
        /// </summary>
        private void CargarColumnas(List<DepuracionColumna> depuracionColumnas)
        {
             _temp = new List<DepuracionColumna>();

            #region Columnas Grupo Empleado

            if (depuracionColumnas.Any(x => x.Objeto.ToUpperInvariant() == "EMPLEADO"))
            {
                foreach (var item in depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "EMPLEADO"))
                {
                    CargarControl(pnlColumnasPersonal, item, true, item.ValorReportado);
                    _temp.Add(item);
                }
                lblEmpleado.Visible = false;
            }
            else
                lblEmpleado.Visible = true;

            #endregion Columnas Grupo Empleado

            #region Columnas Grupo Laboral Actual

            if (depuracionColumnas.Any(x => x.Objeto.ToUpperInvariant() == "VINCULACIONDET"))
            {
                foreach (var item in depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "VINCULACIONDET"))
                {
                    CargarControl(pnlColumnasLaboralActual, item, true, item.ValorReportado);
                    _temp.Add(item);
                }
                lblLaboralActual.Visible = false;
            }
            else
                lblLaboralActual.Visible = true;

            #endregion Columnas Grupo Laboral Actual

            // Después de agregar los controles, se regraban las columnas temporales al ViewState
            DepuracionColumnas = _temp;
        }
        /// <summary>
        /// Replaces only the FAMILIAR part of the stored list and keeps the other groups. For
        /// example, a stored list of [EMPLEADO a, FAMILIAR f1] plus a new relative with columns f2
        /// and f3 gives [EMPLEADO a, f2, f3], so only the last edited relative is kept.
        /// </summary>
        private void CargarColumnasFamiliar(List<DepuracionColumna> depuracionColumnas)
        {
            _temp = DepuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() != "FAMILIAR").ToList();

            #region Columnas Grupo Familiar

            if (depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "FAMILIAR").Count() > 0)
            {
                foreach (var item in depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "FAMILIAR"))
                {
                    CargarControl(pnlColumnasFamiliar, item, true, item.ValorReportado);
                    _temp.Add(item);
                }
            }

            #endregion Columnas Grupo Familiar


            // Después de agregar los controles, se regraban las columnas temporales al ViewState
            DepuracionColumnas = _temp;
        }
        /// <summary>
        /// Same as CargarColumnasFamiliar, but for the VINCULACIONDETHISTORIA group shown in
        /// pnlColumnasLaboralHistoria.
        /// </summary>
        private void CargarColumnasLaboralHistoria(List<DepuracionColumna> depuracionColumnas)
        {
            _temp = DepuracionColumnas.Where( x => x.Objeto.ToUpperInvariant() != "VINCULACIONDETHISTORIA").ToList();

            #region Columnas Grupo Laboral Historias
            if (depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "VINCULACIONDETHISTORIA").Count() > 0)
            {
                foreach (var item in depuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "VINCULACIONDETHISTORIA"))
                {
                    CargarControl(pnlColumnasLaboralHistoria, item, true, item.ValorReportado);
                    _temp.Add(item);
                }
            }
            #endregion Columnas Grupo Laboral Historias

            // Después de agregar los controles, se regraban las columnas temporales al ViewState
            DepuracionColumnas = _temp;
        }
        /// <summary>
        /// On each postback, recreates the editors for the EMPLEADO and VINCULACIONDET columns from
        /// the stored list; editors for other groups are not recreated here. Dynamic controls must
        /// be re-added on every request with the same IDs and order for ASP.NET to restore their
        /// view state and posted values before event handlers read them.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                // Position counter for each panel. Editors are inserted at index 0, 1, 2 and so on
                // instead of appended, so they sit at the start of the panel in stored order; the
                // counter restarts at 0 for the second panel.
                int index = 0;

                #region Columnas Grupo Empleado
                foreach (var item in DepuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "EMPLEADO"))
                {
                    CargarControl(pnlColumnasPersonal, item, true, item.ValorReportado, index);
                    index++;
                }
                #endregion Columnas Grupo Empleado

                #region Columnas Grupo Laboral Actual
                index = 0;
                foreach (var item in DepuracionColumnas.Where(x => x.Objeto.ToUpperInvariant() == "VINCULACIONDET"))
                {
                    CargarControl(pnlColumnasLaboralActual, item, true, item.ValorReportado, index);
                    index++;
                }
                #endregion Columnas Grupo Laboral Actual
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Binds one page of the edited-relatives grid. CurrentPageIndex is set before DataBind so
        /// the requested page is rendered, and page defaults to 0 for the first load. With no rows,
        /// the grid panel is hidden and lblFamiliar is shown; with rows, only the label is hidden
        /// and the panel keeps its current visibility.
        /// </summary>
        private void CargarFamiliares(DepuracionEmpleadoPrc depuracionEmpleadoPrc, int page = 0)
        {
            try
            {
                dgFamiliar.CurrentPageIndex = page;
                dgFamiliar.DataSource = depuracionEmpleadoPrc.CargarFiltroFamiliarEditados(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                dgFamiliar.DataBind();

                if (dgFamiliar.Items.Count == 0)
                {
                    pnlGridFamiliar.Visible = false;
                    lblFamiliar.Visible = true;
                }
                else
                    lblFamiliar.Visible = false;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Same paging and empty-grid handling as CargarFamiliares, applied to the
        /// employment-history grid, its panel and its label.
        /// </summary>
        private void CargarVinculacionDetHistoria(DepuracionEmpleadoPrc depuracionEmpleadoPrc, int page = 0)
        {
            try
            {
                dgLaboralHistoria.CurrentPageIndex = page;
                dgLaboralHistoria.DataSource = depuracionEmpleadoPrc.CargarFiltroVinculacionDetHistoriaEditados(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                dgLaboralHistoria.DataBind();

                if (dgLaboralHistoria.Items.Count == 0)
                {
                    pnlGridLaboralHistoria.Visible = false;
                    lblLaboralHistoria.Visible = true;
                }
                else
                    lblLaboralHistoria.Visible = false;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Creates one editor user control for a column, chosen by ColumnaControl.Control, and adds
        /// it to the panel. The control ID is CodDepuracionColumna, which keeps it stable between
        /// requests. Mandatory columns get the FormaEtiqueta label class and optional ones get
        /// FormaEtiquetaOpcional. The reported value is applied only when cargarValorReportado is
        /// true, which every call in this file passes. An index of -1 appends; any other value
        /// inserts at that position. Unknown control kinds reach default and add nothing.
        /// </summary>
        private void CargarControl(Panel panel, DepuracionColumna depuracionColumna, bool cargarValorReportado, string valorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    var _textoUC = (TextoUC)LoadControl("~/PP/DepuracionControles/TextoUC.ascx");
                    _textoUC.Configurar(depuracionColumna.MostrarActual);
                    _textoUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    _textoUC.Label = depuracionColumna.Etiqueta;
                    _textoUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    _textoUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        _textoUC.TextReportado = valorReportado;
                    if (index == -1)
                        panel.Controls.Add(_textoUC);
                    else
                        panel.Controls.AddAt(index, _textoUC);                            
                    break;

                case EnumDepuracionColumnaControl.Fecha:
                    var _fechaUC = (FechaUC)LoadControl("~/PP/DepuracionControles/FechaUC.ascx");
                    _fechaUC.Configurar(depuracionColumna.MostrarActual);
                    _fechaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    _fechaUC.Label = depuracionColumna.Etiqueta;
                    _fechaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    _fechaUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        _fechaUC.TextReportado = valorReportado;
                    if (index == -1)
                        panel.Controls.Add(_fechaUC);
                    else
                        panel.Controls.AddAt(index, _fechaUC);
                    break;

                // The list editor also receives the lookup table name together with its ID and
                // description column names.
                case EnumDepuracionColumnaControl.Lista:
                    var _listaUC = (ListaUC)LoadControl("~/PP/DepuracionControles/ListaUC.ascx");
                    _listaUC.Configurar(depuracionColumna.MostrarActual);
                    _listaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    _listaUC.Label = depuracionColumna.Etiqueta;
                    _listaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    _listaUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    _listaUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    _listaUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    _listaUC.ValueActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        _listaUC.ValueReportado = valorReportado;
                    if (index == -1)
                        panel.Controls.Add(_listaUC);
                    else
                        panel.Controls.AddAt(index, _listaUC);
                    break;

                // Like the list editor, the button editor receives the lookup table and its column
                // names.
                case EnumDepuracionColumnaControl.Boton:
                    var _botonUC = (BotonUC)LoadControl("~/PP/DepuracionControles/BotonUC.ascx");
                    _botonUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    _botonUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    _botonUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    _botonUC.Configurar(depuracionColumna.MostrarActual);
                    _botonUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    _botonUC.Label = depuracionColumna.Etiqueta;
                    _botonUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    _botonUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        _botonUC.TextReportado = valorReportado;
                    if (index == -1)
                        panel.Controls.Add(_botonUC);
                    else
                        panel.Controls.AddAt(index, _botonUC);
                    break;
                // Check values travel as strings through CheckActual and CheckReportado, the same
                // strings held in ValorActual and ValorReportado.
                case EnumDepuracionColumnaControl.Check:
                    var _checkUC = (CheckUC)LoadControl("~/PP/DepuracionControles/CheckUC.ascx");
                    _checkUC.Configurar(depuracionColumna.MostrarActual);
                    _checkUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    _checkUC.Label = depuracionColumna.Etiqueta;
                    _checkUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    _checkUC.CheckActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        _checkUC.CheckReportado = valorReportado;
                    if (index == -1)
                        panel.Controls.Add(_checkUC);
                    else
                        panel.Controls.AddAt(index, _checkUC);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Each page change opens a new DepuracionEmpleadoPrc for the rebind and disposes of it
        /// afterwards; errors are reported in lblMensajes.
        /// </summary>
        protected void dgFamiliar_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                using (var _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor))
                {
                    CargarFamiliares(_depuracionEmpleadoPrc, e.NewPageIndex);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Opens the detail of one relative. The row key is read from the text of the grid's second
        /// cell and converted to decimal, so a non-numeric cell ends in the catch. The panel is
        /// cleared before loading so editors from a previously edited relative do not pile up, and
        /// then the grid is swapped for the detail panel.
        /// </summary>
        protected void dgFamiliar_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                var _codDepuracionEmpleadoFamiliar = Convert.ToDecimal(e.Item.Cells[1].Text);
                using (var _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor))
                {
                    var depuracionColumnas = _depuracionEmpleadoPrc.ObtenerColumnasFamiliarEditado(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text), _codDepuracionEmpleadoFamiliar);

                    pnlColumnasFamiliar.Controls.Clear();
                    CargarColumnasFamiliar(depuracionColumnas.Where(x => x.ValorActual != x.ValorReportado).ToList());
                }
                pnlFamiliar.Visible = true;
                pnlGridFamiliar.Visible = false;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            // Set outside the try, so the relatives tab is selected again even when loading
            // failed.
            txtidTAB.Text = "#paso-infofamiliar-tab";
        }

        /// <summary>
        /// Returns from the relative's detail to the grid without reloading it and keeps the
        /// relatives tab selected.
        /// </summary>
        protected void btnVolverFamiliar_Click(object sender, EventArgs e)
        {
            pnlFamiliar.Visible = false;
            pnlGridFamiliar.Visible = true;
            txtidTAB.Text = "#paso-infofamiliar-tab";
        }

        /// <summary>
        /// Same as dgFamiliar_PageIndexChanged, but for the employment-history grid.
        /// </summary>
        protected void dgLaboralHistoria_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                using (var _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor))
                {
                    CargarVinculacionDetHistoria(_depuracionEmpleadoPrc, e.NewPageIndex);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Same flow as dgFamiliar_EditCommand, but for an employment-history row; the key again
        /// comes from the grid's second cell.
        /// </summary>
        protected void dgLaboralHistoria_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                var _codVinculacionDetHistoria = Convert.ToDecimal(e.Item.Cells[1].Text);
                using (var _depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor))
                {
                    var depuracionColumnas = _depuracionEmpleadoPrc.ObtenerColumnasVinculacionDetHistoriaEditado(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text), _codVinculacionDetHistoria);
                    
                    pnlColumnasLaboralHistoria.Controls.Clear();
                    CargarColumnasLaboralHistoria(depuracionColumnas.Where(x => x.ValorActual != x.ValorReportado).ToList());
                }
                pnlLaboralHistoria.Visible = true;
                pnlGridLaboralHistoria.Visible = false;
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            txtidTAB.Text = "#paso-infolaboralhistoria-tab";
        }

        /// <summary>
        /// Mirror of btnVolverFamiliar_Click for the employment-history detail and tab.
        /// </summary>
        protected void btnVolverLaboralHistoria_Click(object sender, EventArgs e)
        {
            pnlLaboralHistoria.Visible = false;
            pnlGridLaboralHistoria.Visible = true;
            txtidTAB.Text = "#paso-infolaboralhistoria-tab";
        }

        /// <summary>
        /// Saves the entity's response and returns to the inconsistency filter screen. The
        /// validation is reported first, and then the process is read again only to get its type.
        /// That type travels in the return query string along with the process and dependency
        /// codes. For example, a type of 3 with process P1 and dependency D1 appends
        /// "&amp;CodTipoProceso=3&amp;CodProceso=P1&amp;CodDependencia=D1" to the target URL.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                using (var _depuracionEmpleado = new DepuracionEmpleadoPrc(_motor))
                {
                    // Marcar si el funcionario le dejó observación favorable o desfavorable
                    // Guardar campos editados (observaciones para actualizar o resolver) 
                    _depuracionEmpleado.ReportarValidacionEmpleado(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, txtObservacionesEntidad.Text, ddlEstadoEntidad.SelectedValue);
                }

                // Obtener el tipo del proceso
                decimal _codTipoProceso;
                using (DepuracionPlantaProcesoPrc _rDepuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                {
                    _rDepuracionPlantaProcesoPrc.SeleccionarSimple(txtCodProceso.Text);
                    _codTipoProceso = _rDepuracionPlantaProcesoPrc.CodTipoProceso;
                }

                // Determina el valor adicional del menú
                string _adicional = "&CodTipoProceso=" + _codTipoProceso + "&CodProceso=" + txtCodProceso.Text + "&CodDependencia=" + txtCodDependencia.Text;
                RedireccionDesdeCRUD("Default.aspx?IdMenu=PPDE&IdControl=PP/DepuracionPlantaRevisarInconsistenciasFltUC" + _adicional, null, "S", "U", null);

            }
            catch (Exception ex)
            {
                // On any failure no redirect happens; the message is shown and the entity-response
                // tab is selected again.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
                txtidTAB.Text = "#paso-respuestaentidad-tab";
            }
        }
        /// <summary>
        /// Configures the base control's buttons and navigation; the back link to the filter screen
        /// is resolved from the application root with ResolveUrl.
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, false, true);
            base.ConfigurarNavegacion(
                 false,
                 true,
                Page.ResolveUrl("~/Default.aspx?IdControl=PP/DepuracionPlantaRevisarInconsistenciasFltUC&IDMM=PPDPC&Modo=I"),
                 true);
        }

        /// <summary>
        /// Deletion is not offered from this screen, so any call throws NotSupportedException.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            throw new NotSupportedException();
        }
    }
}
