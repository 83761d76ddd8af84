/*
 * Lets the signed-in employee review and edit family-member records for one process and
 * dependency, and mark the family-information validation step as done. The first request reads the
 * process and dependency codes from the query string, fills the header boxes and binds the paged
 * family grid. Edit and new actions swap the grid for a panel of input user controls, one per
 * column definition. The column list is kept in view state so that each postback can rebuild those
 * controls before events run. Accept reads the reported values back from the controls, saves them
 * through DepuracionEmpleadoPrc and redirects to reload the page.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

using UtilUC = EvbeLio.EO.Web.UtilUC;
namespace EvbeLio.EL
{
    /// <summary>
    /// Family-information step screen; every data call opens its own DepuracionEmpleadoPrc over the
    /// shared _motor and disposes it once the call returns.
    /// </summary>
    public class ValidacionInformacionFamiliarUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Built in OnInit from the session certificate, so it is ready before Page_Load and every
        /// event handler.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Numeric user code taken from the certificate; also used as the employee code, because
        /// CargueInicial copies it into txtCodEmpleado.
        /// </summary>
        private decimal _usuario;
        /// <summary>
        /// Working copy of the column definitions, shared by CargarColumnas (which fills it) and
        /// btnAceptar_Click (which updates and saves it); a field reset on each request, so its
        /// contents do not survive a postback.
        /// </summary>
        private List<DepuracionColumna> _temp = new List<DepuracionColumna>();

        protected Label lblTitulo;
        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected TextBox txtCodDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected Panel pnlGrid;
        protected LinkButton lkbNuevo;
        protected DataGrid dgFamiliar;
        protected Button btnCambiarEstado;
        protected Button btnVolver;
        protected Panel pnlColumnasDinamicas;
        protected Panel pnlColumnas;
        protected Button btnAceptar;
        protected Button btnCancelar;
        protected TextBox txtConsecutivo;
        protected TextBox txtConsecutivoRef;
        protected Label lblMensajes;

        /// <summary>
        /// Column definitions for the open edit panel, persisted in view state so
        /// InicializarColumnas can rebuild the same controls on postback.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                // If nothing has been stored yet, an empty list comes back and nothing is saved,
                // so a caller must assign the property for changes to persist.
                if (ViewState["DepuracionColumnasValidar"] != null)
                    return (List<DepuracionColumna>)ViewState["DepuracionColumnasValidar"];

                return new List<DepuracionColumna>();
            }
            set
            {
                ViewState["DepuracionColumnasValidar"] = value;
            }
        }

        /// <summary>
        /// Dynamic controls are rebuilt on every postback here, before click handlers run, so that
        /// the values the user typed can be read back through FindControl.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());
            // Cleared on every request so that only errors raised during this request are shown.
            lblMensajes.Text = string.Empty;

            // First load fills everything from the query string; a postback only recreates the
            // dynamic column controls.
            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        /// <summary>
        /// The session certificate must be present and of type Certificado; the cast does not allow
        /// for anything else.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);
            base.OnInit(e);
        }

        /// <summary>
        /// Start-up sequence: header codes and names, then the grid, then the step and state checks
        /// that decide what stays enabled.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                // The employee is always the signed-in user; no employee code is read from the
                // query string.
                txtCodEmpleado.Text = _usuario.ToString();

                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                {
                    // Each Validar call returns the display text for the matching code box.
                    txtProceso.Text = clasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = clasesGeneralesPrc.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, true);
                }

                CargarFamiliares();
                pnlColumnasDinamicas.Visible = false;

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // Loads the employee's record for this process and dependency; the
                    // CodDepuracionEstadoEmp check below reads its result.
                    depuracionEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);

                    List<PasoValidacion> pasoValidacions = depuracionEmpleadoPrc.ObtenerEmpleadoPasosValidacion(txtCodProceso.Text, _usuario);
                    // The confirm dialog is wired only while the family-information step exists
                    // and is not yet executed; otherwise the button is disabled, so the step
                    // cannot be sent twice from this screen.
                    if (pasoValidacions.Any(x => x.CodPasoValidacion == (decimal)EnumPasoValidacion.InformacionFamiliar && !x.Ejecutado))
                        btnCambiarEstado.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se cambiará el estado del paso a EJECUTADO ¿Desea continuar?"));
                    else
                        btnCambiarEstado.Enabled = false;

                    // Any state other than EnEdicion makes the screen read-only. btnAceptar being
                    // disabled then acts as the flag that InicializarColumnas checks on later
                    // postbacks.
                    if (depuracionEmpleadoPrc.CodDepuracionEstadoEmp != (decimal)EnumDepuracionEstadoEmp.EnEdicion)
                    {
                        UtilUC.HabilitarDeshabilitarControles(Controls, false);
                        btnAceptar.Enabled = false;
                        btnAceptar.Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Binds one page of family rows; the default of 0 goes back to the first page, which is
        /// what initial load and delete use.
        /// </summary>
        private void CargarFamiliares(int page = 0)
        {
            try
            {
                // The page index is set before binding so the grid renders the requested page of
                // the new data source.
                dgFamiliar.CurrentPageIndex = page;

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    dgFamiliar.DataSource = depuracionEmpleadoPrc.CargarFiltroFamiliar(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                    dgFamiliar.DataBind();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Appends one control per column to pnlColumnas in list order and stores the list in view
        /// state. When cargarValorReportado is true, "A" prefills the reported field with
        /// ValorActual and any other code uses ValorReportado; when false, the reported field is
        /// left empty.
        /// </summary>
        private void CargarColumnas(List<DepuracionColumna> depuracionColumnas, bool cargarValorReportado, string columnaValorReportado)
        {
            _temp = new List<DepuracionColumna>();

            foreach (DepuracionColumna depuracionColumna in depuracionColumnas)
            {
                // Example: a row not created here opens with "A", so a column whose current value
                // is "X" starts with reported value "X" for the user to change.
                string valorReportado = !cargarValorReportado ? string.Empty : (columnaValorReportado == "A" ? depuracionColumna.ValorActual : depuracionColumna.ValorReportado);
                CargarControl(depuracionColumna, cargarValorReportado, valorReportado);

                _temp.Add(depuracionColumna); ;
            }

            // Assigning through the property is what writes the list into view state for the next
            // postback.
            DepuracionColumnas = _temp;
        }

        /// <summary>
        /// Recreates the controls from view state at the same positions, inserting at index i. The
        /// reported value is not set here, so it is not overwritten with an empty string.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                int i = 0;
                foreach (DepuracionColumna depuracionColumna in DepuracionColumnas)
                {
                    CargarControl(depuracionColumna, false, string.Empty, i);
                    i += 1;
                }

                // Recreated controls start out enabled, so a read-only screen, marked by
                // btnAceptar being disabled, is locked again on each postback.
                if (!btnAceptar.Enabled)
                    UtilUC.HabilitarDeshabilitarControles(Controls, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Builds one user control for a column, chosen by its control type; a type not listed adds
        /// nothing. The control's ID is the column code, which btnAceptar_Click relies on to find
        /// it again. Mandatory columns get the "FormaEtiqueta" CSS class and optional ones
        /// "FormaEtiquetaOpcional". An index of -1 appends the control; any other index inserts at
        /// that position.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, bool cargarValorReportado, string valorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    DepuracionControles.TextoUC textoUC = (DepuracionControles.TextoUC)LoadControl("~/DepuracionControles/TextoUC.ascx");
                    textoUC.Configurar(depuracionColumna.MostrarActual);
                    textoUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    textoUC.Label = depuracionColumna.Etiqueta;
                    textoUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    textoUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        textoUC.TextReportado = valorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(textoUC);
                    else
                        pnlColumnas.Controls.AddAt(index, textoUC);
                    break;

                case EnumDepuracionColumnaControl.Fecha:
                    DepuracionControles.FechaUC fechaUC = (DepuracionControles.FechaUC)LoadControl("~/DepuracionControles/FechaUC.ascx");
                    fechaUC.Configurar(depuracionColumna.MostrarActual);
                    fechaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    fechaUC.Label = depuracionColumna.Etiqueta;
                    fechaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    fechaUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        fechaUC.TextReportado = valorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(fechaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, fechaUC);
                    break;

                case EnumDepuracionColumnaControl.Lista:
                    // Lists also receive the table, ID column and description column from
                    // ColumnaControl, which they need for their options.
                    DepuracionControles.ListaUC listaUC = (DepuracionControles.ListaUC)LoadControl("~/DepuracionControles/ListaUC.ascx");
                    listaUC.Configurar(depuracionColumna.MostrarActual);
                    listaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    listaUC.Label = depuracionColumna.Etiqueta;
                    listaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    listaUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    listaUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    listaUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    listaUC.ValueActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        listaUC.ValueReportado = valorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(listaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, listaUC);
                    break;

                case EnumDepuracionColumnaControl.Boton:
                    // The button control gets its table and column settings before Configurar,
                    // unlike the other cases.
                    DepuracionControles.BotonUC botonUC = (DepuracionControles.BotonUC)LoadControl("~/DepuracionControles/BotonUC.ascx");
                    botonUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    botonUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    botonUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    botonUC.Configurar(depuracionColumna.MostrarActual);
                    botonUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    botonUC.Label = depuracionColumna.Etiqueta;
                    botonUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    botonUC.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        botonUC.TextReportado = valorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(botonUC);
                    else
                        pnlColumnas.Controls.AddAt(index, botonUC);
                    break;

                case EnumDepuracionColumnaControl.CheckBox:
                    DepuracionControles.CheckUC checkUC = (DepuracionControles.CheckUC)LoadControl("~/DepuracionControles/CheckUC.ascx");
                    checkUC.Configurar(depuracionColumna.MostrarActual);
                    checkUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    checkUC.Label = depuracionColumna.Etiqueta;
                    checkUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    checkUC.CheckActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        checkUC.CheckReportado = valorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(checkUC);
                    else
                        pnlColumnas.Controls.AddAt(index, checkUC);
                    break;
            }
        }

        /// <summary>
        /// Copies each reported value from its control into the column list, saves the record, then
        /// redirects so the page reloads with fresh data.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // actualizar valores reportados

                _temp = DepuracionColumnas;
                foreach (DepuracionColumna depuracionColumna in _temp)
                {
                    // The lookup uses the same ID CargarControl assigned, the column code; a
                    // column with no control is skipped and keeps its previous ValorReportado.
                    System.Web.UI.Control control = pnlColumnas.FindControl(depuracionColumna.CodDepuracionColumna.ToString());
                    if (control != null)
                    {
                        // Matching is done on the runtime class name of the loaded .ascx; a
                        // control whose type name is not listed is left unread.
                        switch (control.GetType().Name)
                        {
                            case "depuracioncontroles_textouc_ascx":
                                depuracionColumna.ValorReportado = ((DepuracionControles.TextoUC)control).TextReportado.Trim();
                                break;

                            // Date and button controls also supply a Resultado value, which is
                            // stored on the column alongside the text.
                            case "depuracioncontroles_fechauc_ascx":
                                depuracionColumna.ValorReportado = ((DepuracionControles.FechaUC)control).TextReportado.Trim();
                                depuracionColumna.Resultado = ((DepuracionControles.FechaUC)control).Resultado;
                                break;

                            case "depuracioncontroles_listauc_ascx":
                                depuracionColumna.ValorReportado = ((DepuracionControles.ListaUC)control).ValueReportado;
                                break;

                            case "depuracioncontroles_botonuc_ascx":
                                depuracionColumna.ValorReportado = ((DepuracionControles.BotonUC)control).TextReportado.Trim();
                                depuracionColumna.Resultado = ((DepuracionControles.BotonUC)control).Resultado;
                                break;

                            case "depuracioncontroles_checkuc_ascx":
                                depuracionColumna.ValorReportado = ((DepuracionControles.CheckUC)control).CheckReportado;
                                break;
                        }
                    }
                }

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // txtConsecutivo is "0" for a new record (set in lkbNuevo_Click) or the grid
                    // row's consecutivo when editing; txtConsecutivoRef is empty unless the edited
                    // row held a numeric reference.
                    depuracionEmpleadoPrc.EditarFamiliar(txtCodProceso.Text, txtCodDependencia.Text, _usuario.ToString(), txtConsecutivo.Text, _temp, txtConsecutivoRef.Text);
                }

                // The redirect carries the process and dependency codes again so that
                // CargueInicial can rebuild the screen from the query string.
                string cadenaBorrar = string.Format("&CodProceso={0}&CodDependencia={1}", txtCodProceso.Text, txtCodDependencia.Text);
                Session["Navegar"] = new Navegar(enumModoNavegar.Redirect, string.Format("Default.aspx?IdControl=ValidacionInformacionFamiliarUC{0}", cadenaBorrar));
                Response.Redirect(string.Format("Default.aspx?IdControl=ValidacionInformacionFamiliarUC{0}", cadenaBorrar));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Grid columns are read by position: 2 is the employee record code, 3 the consecutivo, 4
        /// the reference consecutivo and 5 a 0/1 created flag. Any change to the grid's column
        /// order breaks this handler, DeleteCommand and ItemDataBound.
        /// </summary>
        protected void dgFamiliar_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal codDepuracionEmp = Convert.ToDecimal(e.Item.Cells[2].Text);
                decimal consecutivo = Convert.ToDecimal(e.Item.Cells[3].Text);
                string consecutivoRef = e.Item.Cells[4].Text.ToString();
                // The flag is parsed as an integer first, so "1" gives true and "0" gives false;
                // text that is not a number throws and is reported in lblMensajes.
                bool esCreado = Convert.ToBoolean((Convert.ToInt32(e.Item.Cells[5].Text)));

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    List<DepuracionColumna> depuracionColumnas;
                    if (!esCreado && Validar.EsNumero(consecutivoRef))
                        // para el caso en que abre un registro que modifico(sin columnas dinamicas, es un editado pero consecutivo referencia menor a 0 y  ya existe en columnas dinamicas creado)
                        depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasFamiliar(codDepuracionEmp, Convert.ToDecimal(consecutivoRef));
                    else
                        depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasFamiliarEditado(txtCodProceso.Text, codDepuracionEmp, consecutivo);

                    // Rows not created here show the current value as the starting reported value;
                    // created rows show what was previously reported.
                    string columnaValorReportado = !esCreado ? "A" : "R";
                    // Clearing first drops the controls that InicializarColumnas rebuilt for the
                    // previous record, so duplicate IDs are not added.
                    pnlColumnas.Controls.Clear();
                    CargarColumnas(depuracionColumnas, true, columnaValorReportado);
                }

                txtConsecutivo.Text = consecutivo.ToString();
                txtConsecutivoRef.Text = string.Empty;
                // Only a numeric reference is carried forward to the save; any other cell text
                // leaves the box empty.
                if (Validar.EsNumero(consecutivoRef))
                    txtConsecutivoRef.Text = consecutivoRef;

                // Swaps the grid for the edit panel; btnCancelar_Click swaps them back.
                pnlColumnasDinamicas.Visible = true;
                pnlGrid.Visible = false;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgFamiliar_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            try
            {
                CargarFamiliares(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Opens an empty form from the column definitions for a new family member, with no
        /// reported values prefilled.
        /// </summary>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    List<DepuracionColumna> depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasFamiliarNuevo();
                    pnlColumnas.Controls.Clear();
                    CargarColumnas(depuracionColumnas, false, string.Empty);
                }
                // A consecutivo of "0" is what btnAceptar_Click sends for a record that did not
                // come from the grid.
                txtConsecutivo.Text = "0";
                txtConsecutivoRef.Text = string.Empty;
                pnlColumnasDinamicas.Visible = true;
                pnlGrid.Visible = false;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Only toggles visibility; the column list stays in view state, so the controls are still
        /// rebuilt on later postbacks until an edit or new action replaces them.
        /// </summary>
        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                pnlColumnasDinamicas.Visible = false;
                pnlGrid.Visible = true;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Deletion is limited to rows created here that have no numeric reference, the same test
        /// ItemDataBound uses to enable the link; for other rows nothing is deleted and the grid is
        /// simply reloaded on page 0.
        /// </summary>
        protected void dgFamiliar_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal codDepuracionEmp = Convert.ToDecimal(e.Item.Cells[2].Text);
                decimal consecutivo = Convert.ToDecimal(e.Item.Cells[3].Text);
                string consecutivoRef = e.Item.Cells[4].Text.ToString();
                bool esCreado = Convert.ToBoolean((Convert.ToInt32(e.Item.Cells[5].Text)));

                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    if (esCreado && !Validar.EsNumero(consecutivoRef))
                        depuracionEmpleadoPrc.EliminarFamiliarColumna(txtCodProceso.Text, txtCodDependencia.Text, codDepuracionEmp, consecutivo);
                }

                CargarFamiliares();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Header, footer and pager rows are skipped because their cells hold no record data.
        /// </summary>
        protected void dgFamiliar_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string consecutivoRef = e.Item.Cells[4].Text.ToString();
                bool esCreado = Convert.ToBoolean((Convert.ToInt32(e.Item.Cells[5].Text)));

                LinkButton linkButton = (LinkButton)e.Item.Cells[2].FindControl("lkbEliminar");
                // Example: created flag "1" and a blank reference gives a confirmable delete link;
                // flag "0" or a numeric reference gives a disabled link.
                if (esCreado && !Validar.EsNumero(consecutivoRef))
                    linkButton.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                else
                    linkButton.Enabled = false;
            }
        }

        /// <summary>
        /// Returns to the ValidacionInformacion2UC screen, recording the same target in
        /// Session["Navegar"] before redirecting.
        /// </summary>
        protected void btnVolver_Click(object sender, EventArgs e)
        {
            try
            {
                Session["Navegar"] = new Navegar(enumModoNavegar.Redirect, "Default.aspx?IdControl=ValidacionInformacion2UC");
                Response.Redirect("Default.aspx?IdControl=ValidacionInformacion2UC");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Marks the family-information step as executed for this process and user, then removes
        /// the confirm dialog and disables the button, so the page shows the new state without a
        /// reload.
        /// </summary>
        protected void btnCambiarEstado_Click(object sender, EventArgs e)
        {
            try
            {
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    depuracionEmpleadoPrc.ActualizarEmpleadoPasoValidacion(txtCodProceso.Text, _usuario.ToString(), EnumPasoValidacion.InformacionFamiliar);
                }
                btnCambiarEstado.Attributes.Remove("onclick");
                btnCambiarEstado.Enabled = false;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
