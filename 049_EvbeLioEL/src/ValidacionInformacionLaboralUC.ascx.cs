/*
 * Lets the signed-in employee review rows in a data grid, edit one row's columns as dynamically
 * loaded user controls, save the reported values and, optionally, mark a validation step as
 * executed. On first load it fills the header fields from the query string and the session
 * certificate, binds the grid, and makes the form read-only when the employee's state code is not
 * 1. Choosing a row fetches a column list, builds one child control per column in pnlColumnas, and
 * stores the list in ViewState. Dynamically added controls are not recreated by ASP.NET, so every
 * later postback rebuilds them from that ViewState copy during Page_Load, before button events
 * fire. That lets btnAceptar_Click read the entered values back by control ID and pass them to
 * DepuracionEmpleadoPrc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.EL.DepuracionControles;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;

using UtilUC = EvbeLio.EO.Web.UtilUC;
namespace EvbeLio.EL
{
    public class ValidacionInformacionLaboralUC : System.Web.UI.UserControl
    {
        #region Objetos

        /// <summary>
        /// Built in OnInit from the session certificate and used by every Prc helper, so it exists
        /// before Page_Load and all event handlers.
        /// </summary>
        private Motor _motor;

        /// <summary>
        /// Employee code taken from the certificate's Usuario. It is shown in txtCodEmpleado and
        /// passed as the employee to every data call.
        /// </summary>
        private decimal _usuario;

        /// <summary>
        /// Scratch list. CargarColumnas fills it before storing it in ViewState, and
        /// btnAceptar_Click reloads it from ViewState to collect the edited values. It keeps
        /// nothing between requests by itself.
        /// </summary>
        private List<DepuracionColumna> _temp = new List<DepuracionColumna>();

        #endregion

        #region Controles

        protected System.Web.UI.WebControls.Label lblTitulo;
        protected System.Web.UI.WebControls.TextBox txtCodProceso;
        protected System.Web.UI.WebControls.TextBox txtProceso;
        protected System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected System.Web.UI.WebControls.TextBox txtDependencia;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Panel pnlGrid;
        protected System.Web.UI.WebControls.DataGrid dgLaboral;
        protected System.Web.UI.WebControls.Button btnVolver;
        protected System.Web.UI.WebControls.Button btnCambiarEstado;
        protected System.Web.UI.WebControls.Panel pnlColumnasDinamicas;
        protected System.Web.UI.WebControls.Panel pnlColumnas;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Button btnCancelar;
        protected System.Web.UI.WebControls.TextBox txtConsecutivo;
        protected System.Web.UI.WebControls.TextBox txtNumVinculacionRef;
        protected System.Web.UI.WebControls.TextBox txtVinculacionDetRef;
        protected System.Web.UI.WebControls.Label lblMensajes;

        #endregion

        #region Propiedades

        /// <summary>
        /// Column list persisted in ViewState so the dynamic controls can be rebuilt on postback.
        /// When nothing is stored, the getter returns a new empty list rather than null. Adding to
        /// that empty list saves nothing unless the list is assigned back.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get
            {
                if (ViewState["DepuracionColumnasValidar"] != null)
                    return (List<DepuracionColumna>)ViewState["DepuracionColumnasValidar"];

                return new List<DepuracionColumna>();
            }
            set { ViewState["DepuracionColumnasValidar"] = value; }
        }

        #endregion

        #region Página y Controles

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, postbacks included, under a fixed key, so the page
            // emits the script once.
            this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

            // Cleared on each request so an earlier error message does not linger. The catch
            // blocks below set it again.
            lblMensajes.Text = string.Empty;

            // The first load reads the query string and binds data. Postbacks instead recreate the
            // dynamic column controls, which must exist again before handlers such as
            // btnAceptar_Click look for them.
            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            // If Usuario does not convert to a decimal, Convert.ToDecimal throws here, outside any
            // try/catch.
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);

            base.OnInit(e);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Runs only on the first request. It fills the header fields, binds the grid, hides the
        /// edit panel, and decides whether the state-change button and the rest of the form stay
        /// usable.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                btnCambiarEstado.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se cambiará el estado del paso a EJECUTADO ¿Desea continuar?"));

                // The process and dependency codes come from the query string. The employee code
                // is the signed-in user, not a request parameter.
                txtCodProceso.Text = Page.Request.Params["CodProceso"];
                txtCodDependencia.Text = Page.Request.Params["CodDependencia"];
                txtCodEmpleado.Text = _usuario.ToString();

                // Each lookup's result becomes the descriptive text beside its code field, and the
                // helper is disposed right after the three lookups.
                using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(_motor))
                {
                    txtProceso.Text = prc.ValidarDepuracionProceso(txtCodProceso.Text);
                    txtDependencia.Text = prc.ValidarDependencia(txtCodDependencia.Text);
                    txtEmpleado.Text = prc.ValidarEmpleado(txtCodEmpleado.Text, true);
                }

                CargarVinculacionDetHistoria();

                // The edit panel stays hidden until a grid row's edit command fills it.
                pnlColumnasDinamicas.Visible = false;

                using (DepuracionEmpleadoPrc prc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // Loads the employee record for this process and dependency.
                    // CodDepuracionEstadoEmp, checked below, is read from it.
                    prc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);

                    List<PasoValidacion> pasoValidaciones = prc.ObtenerEmpleadoPasosValidacion(txtCodProceso.Text, _usuario);

                    // The button stays enabled only when the ValidacionLaboralDependencia step is
                    // listed and not yet executed. If the step is missing or already executed, the
                    // button is disabled.
                    if (pasoValidaciones.Any(x => x.CodPasoValidacion == (decimal)EnumPasoValidacion.ValidacionLaboralDependencia && x.Ejecutado == false))
                        btnCambiarEstado.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Se cambiará el estado del paso a EJECUTADO ¿Desea continuar?"));
                    else
                        btnCambiarEstado.Enabled = false;

                    // Any state code other than 1 makes the whole control read-only and also hides
                    // btnAceptar. InicializarColumnas later checks btnAceptar.Enabled to keep the
                    // rebuilt controls disabled.
                    if (prc.CodDepuracionEstadoEmp != 1)
                    {
                        UtilUC.HabilitarDeshabilitarControles(Controls, false);
                        btnAceptar.Enabled = false;
                        btnAceptar.Visible = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and shown in lblMensajes instead of propagating, so the page
                // still renders.
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        /// <summary>
        /// Binds the grid to the history rows of the current process and employee, starting at the
        /// given zero-based page. It is called on first load, on paging and after a save.
        /// </summary>
        private void CargarVinculacionDetHistoria(int page = 0)
        {
            try
            {
                // The page index is set before DataBind so the grid renders that page of the
                // freshly bound source.
                dgLaboral.CurrentPageIndex = page;

                using (DepuracionEmpleadoPrc prc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // txtCodEmpleado must hold a decimal. CargueInicial fills it from _usuario,
                    // and the textbox keeps the value across postbacks.
                    dgLaboral.DataSource = prc.CargarFiltroVinculacionDetHistoria(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                    dgLaboral.DataBind();
                }
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        /// <summary>
        /// Builds one control per column, appending each to pnlColumnas, then saves the list to
        /// ViewState so later postbacks can rebuild the same controls.
        /// </summary>
        private void CargarColumnas(List<DepuracionColumna> depuracionColumnas, bool cargarValorReportado, string columnaValorReportado)
        {
            _temp = new List<DepuracionColumna>();

            foreach (DepuracionColumna depuracionColumna in depuracionColumnas)
            {
                // Example: a column with ValorActual "X" and ValorReportado "Y" gets "X" when the
                // flag is "A" and "Y" for any other flag. It gets nothing when
                // cargarValorReportado is false.
                string valorReportado = (cargarValorReportado) ? (columnaValorReportado == "A" ? depuracionColumna.ValorActual : depuracionColumna.ValorReportado) : string.Empty;
                CargarControl(depuracionColumna, cargarValorReportado, valorReportado);

                _temp.Add(depuracionColumna);
            }

            // Saved after the loop, so ViewState holds every column passed in, in order, including
            // any whose control kind adds no control.
            DepuracionColumnas = _temp;
        }

        /// <summary>
        /// Called on every postback to recreate the dynamic controls from ViewState with the same
        /// IDs, so ASP.NET can restore their posted values. Reported values are not set here; they
        /// return from post data.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                int index = 0;

                // index counts only the controls actually added, so each rebuilt control goes in
                // at the next position ahead of any controls already in the panel. Example:
                // columns Texto, an unmatched kind, then Fecha go to positions 0, none and 1.
                foreach (DepuracionColumna depuracionColumna in DepuracionColumnas)
                {
                    int totalControles = pnlColumnas.Controls.Count;
                    CargarControl(depuracionColumna, false, string.Empty, index);
                    if (pnlColumnas.Controls.Count > totalControles)
                        index += 1;
                }

                // btnAceptar.Enabled is false when CargueInicial made the form read-only.
                // Disabling again here covers the controls just recreated.
                if (!btnAceptar.Enabled)
                    UtilUC.HabilitarDeshabilitarControles(Controls, false);
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                lblMensajes.Text = e.Message;
            }
        }

        /// <summary>
        /// Loads the .ascx for the column's control kind and sets its ID, label, label CSS class
        /// (by EsObligatoria) and current value. The reported value is set only when requested. An
        /// index of -1 appends; any other index inserts at that position. A kind that matches no
        /// case adds nothing.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, bool cargarValorReportado, string valorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    TextoUC textoControl = (TextoUC)LoadControl(@"~/DepuracionControles/TextoUC.ascx");
                    textoControl.Configurar(depuracionColumna.MostrarActual);
                    // The column code becomes the control ID so btnAceptar_Click can find the
                    // control with FindControl. Two columns with the same code would get the same
                    // ID.
                    textoControl.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    textoControl.Label = depuracionColumna.Etiqueta;
                    textoControl.LabelCssClass = (depuracionColumna.EsObligatoria) ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    textoControl.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        textoControl.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(textoControl);
                    else
                        pnlColumnas.Controls.AddAt(index, textoControl);

                    break;
                case EnumDepuracionColumnaControl.Fecha:
                    FechaUC fechaControl = (FechaUC)LoadControl(@"~/DepuracionControles/FechaUC.ascx");
                    fechaControl.Configurar(depuracionColumna.MostrarActual);
                    fechaControl.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    fechaControl.Label = depuracionColumna.Etiqueta;
                    fechaControl.LabelCssClass = (depuracionColumna.EsObligatoria) ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    fechaControl.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        fechaControl.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(fechaControl);
                    else
                        pnlColumnas.Controls.AddAt(index, fechaControl);

                    break;
                case EnumDepuracionColumnaControl.Lista:
                    ListaUC listaControl = (ListaUC)LoadControl(@"~/DepuracionControles/ListaUC.ascx");
                    listaControl.Configurar(depuracionColumna.MostrarActual);
                    listaControl.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    listaControl.Label = depuracionColumna.Etiqueta;
                    listaControl.LabelCssClass = (depuracionColumna.EsObligatoria) ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    // A list control also receives the table name and the ID and description
                    // column names from ColumnaControl.
                    listaControl.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    listaControl.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    listaControl.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    listaControl.ValueActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        listaControl.ValueReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(listaControl);
                    else
                        pnlColumnas.Controls.AddAt(index, listaControl);

                    break;
                case EnumDepuracionColumnaControl.Boton:
                    BotonUC botonControl = (BotonUC)LoadControl(@"~/DepuracionControles/BotonUC.ascx");
                    // For the button kind, the table and column names are assigned before
                    // Configurar runs.
                    botonControl.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    botonControl.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    botonControl.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    botonControl.Configurar(depuracionColumna.MostrarActual);
                    botonControl.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    botonControl.Label = depuracionColumna.Etiqueta;
                    botonControl.LabelCssClass = (depuracionColumna.EsObligatoria) ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    botonControl.TextActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        botonControl.TextReportado = valorReportado;

                    if (index == -1)
                        pnlColumnas.Controls.Add(botonControl);
                    else
                        pnlColumnas.Controls.AddAt(index, botonControl);

                    break;
            }
        }

        #endregion

        #region Eventos del control

        /// <summary>
        /// Reads the row's keys from fixed cell positions. Cells 4 and 3 must be numeric, or an
        /// ApplicationException message is shown and nothing changes. A row flagged 0 loads columns
        /// by those two numbers and prefills reported values from ValorActual. A row flagged 1
        /// loads the previously edited columns by process, employee and consecutive, and prefills
        /// them from ValorReportado.
        /// </summary>
        protected void dgLaboral_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            try
            {
                decimal consecutivo = Convert.ToDecimal(e.Item.Cells[1].Text);
                // The cell text is parsed as an integer first, so "0" gives false and any non-zero
                // number gives true.
                bool historico = Convert.ToBoolean(Convert.ToInt32(e.Item.Cells[2].Text));

                if (!Validar.EsNumero(e.Item.Cells[4].Text))
                    throw new ApplicationException("El numero de vinculación no es válido");
                decimal numVinculacion = Convert.ToDecimal(e.Item.Cells[4].Text);

                if (!Validar.EsNumero(e.Item.Cells[3].Text))
                    throw new ApplicationException("El numero de vinculación detalle no es válido");
                decimal vinculacionDet = Convert.ToDecimal(e.Item.Cells[3].Text);

                using (DepuracionEmpleadoPrc prc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    List<DepuracionColumna> depuracionColumnas;

                    if (!historico)
                        depuracionColumnas = prc.ObtenerColumnasVinculacionDetHistoria(numVinculacion, vinculacionDet);
                    else
                        depuracionColumnas = prc.ObtenerColumnasVinculacionDetHistoriaEditado(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text), consecutivo);

                    string columnaReportado = (!historico) ? "A" : "R";

                    // Controls from any earlier edit are removed before the new set is built, so
                    // old and new IDs do not mix.
                    pnlColumnas.Controls.Clear();
                    CargarColumnas(depuracionColumnas, true, columnaReportado);
                }

                // These keys are kept in textboxes, which persist across postbacks, so
                // btnAceptar_Click can send them with the save.
                txtConsecutivo.Text = consecutivo.ToString();
                txtNumVinculacionRef.Text = numVinculacion.ToString();
                txtVinculacionDetRef.Text = vinculacionDet.ToString();

                // Swaps the grid for the edit panel. btnAceptar_Click and btnCancelar_Click swap
                // them back.
                pnlColumnasDinamicas.Visible = true;
                pnlGrid.Visible = false;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgLaboral_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            try
            {
                // The DataGrid shows the new page only after this explicit rebind.
                CargarVinculacionDetHistoria(e.NewPageIndex);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnVolver_Click(object sender, EventArgs e)
        {
            try
            {
                // The Navegar entry is stored in session before the redirect, so the target page
                // can read it.
                Session["Navegar"] = new Navegar(enumModoNavegar.Reload, "Default.aspx?IdControl=ValidacionInformacion2UC");
                Response.Redirect("Default.aspx?IdControl=ValidacionInformacion2UC");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Copies each edited value back into the ViewState column list and saves the list with the
        /// stored keys. It then returns to a refreshed grid and disables btnCambiarEstado.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // The list comes from ViewState. Its items are changed in place and then passed to
                // the save call.
                _temp = DepuracionColumnas;

                foreach (DepuracionColumna column in _temp)
                {
                    // The lookup by column code matches the ID set in CargarControl. A column
                    // without a matching control keeps its previous values.
                    Control control = pnlColumnas.FindControl(column.CodDepuracionColumna.ToString());

                    if (control != null)
                    {
                        // Matches the type names ASP.NET gives the compiled .ascx classes, and a
                        // control of any other type is skipped. The list value is copied
                        // untrimmed, while the date and button kinds also copy Resultado.
                        switch (control.GetType().Name)
                        {
                            case "depuracioncontroles_textouc_ascx":
                                column.ValorReportado = ((TextoUC)control).TextReportado.Trim();
                                break;
                            case "depuracioncontroles_fechauc_ascx":
                                column.ValorReportado = ((FechaUC)control).TextReportado.Trim();
                                column.Resultado = ((FechaUC)control).Resultado;
                                break;
                            case "depuracioncontroles_listauc_ascx":
                                column.ValorReportado = ((ListaUC)control).ValueReportado;
                                break;
                            case "depuracioncontroles_botonuc_ascx":
                                column.ValorReportado = ((BotonUC)control).TextReportado.Trim();
                                column.Resultado = ((BotonUC)control).Resultado;
                                break;
                        }
                    }
                }

                using (DepuracionEmpleadoPrc prcEmpleado = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // All keys come from the textboxes that dgLaboral_EditCommand filled.
                    prcEmpleado.EditarVinculacionDetHistoria(txtCodProceso.Text, txtCodDependencia.Text, _usuario.ToString(), txtConsecutivo.Text, _temp, txtNumVinculacionRef.Text, txtVinculacionDetRef.Text);
                }

                pnlColumnasDinamicas.Visible = false;
                pnlGrid.Visible = true;
                CargarVinculacionDetHistoria();

                // After a successful save, the state-change button loses its confirm script and
                // stays disabled for the rest of this page's postbacks.
                if (btnCambiarEstado.Enabled)
                {
                    btnCambiarEstado.Attributes.Remove("onclick");
                    btnCambiarEstado.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnCancelar_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the panels are swapped. The ViewState list remains and is rebuilt on the
                // next postback.
                pnlColumnasDinamicas.Visible = false;
                pnlGrid.Visible = true;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void btnCambiarEstado_Click(object sender, EventArgs e)
        {
            try
            {
                using (DepuracionEmpleadoPrc prc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // Marks the ValidacionLaboralDependencia step for this process and user.
                    // Disabling the button afterwards keeps it from being clicked again until the
                    // page loads fresh.
                    prc.ActualizarEmpleadoPasoValidacion(txtCodProceso.Text, _usuario.ToString(), EnumPasoValidacion.ValidacionLaboralDependencia);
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

        #endregion
    }
}
