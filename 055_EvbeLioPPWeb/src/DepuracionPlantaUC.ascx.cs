/*
 * Drives an ASP.NET form for creating, editing and deleting a depuration process and choosing
 * which validation steps and data columns it covers. OnInit builds the per-request Motor and reads
 * the mode and process code; on the first load, CargueInicial fills the drop-downs and checkbox
 * lists, loads the stored record in "U" mode, and then applies the process type's option bits to
 * show or hide panels. Later postbacks re-run that visibility logic from the type drop-down, the
 * step list and the select-all boxes. Saving gathers checked items only from visible panels and
 * passes them to Insertar or Actualizar according to the mode.
 */
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaUC : IUserControl
    {
        /// <summary>
        /// Built fresh in OnInit from the session certificate on every request, so it is ready
        /// before Page_Load and every handler that opens a process object with it.
        /// </summary>
        private Motor _motor;
        /// <summary>
        /// Copied from base.Modo only when that is non-empty; otherwise it stays null, and then
        /// CargueInicial loads no record and btnAceptar_Click rejects the save.
        /// </summary>
        private string _modo;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every postback must pass the anti-forgery check before any handler runs; the first
            // GET is not checked.
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                // The message is set and the exception rethrown, so the request fails and the rest
                // of Page_Load is skipped.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // The message label is cleared on every accepted request, so only errors raised in
            // this round trip are shown.
            lblMensajes.Text = string.Empty;
            if (!Page.IsPostBack) CargueInicial();
        }
        /// <summary>
        /// OnInit runs before Page_Load, so the engine, mode and process code are in place before
        /// CargueInicial or any event handler uses them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this._motor = new Motor((Certificado)Page.Session["Certificado"]);
            if (!string.IsNullOrEmpty(base.Modo)) _modo = base.Modo;
            // The process code comes from the query or form parameter; when it is absent, the
            // hidden field keeps whatever value it already had.
            if (!string.IsNullOrEmpty(Page.Request.Params["CodDepuracionProceso"])) hdCodDepuracionProceso.Value = Page.Request.Params["CodDepuracionProceso"];
            base.OnInit(e);
        }
        /// <summary>
        /// Runs only on the first GET; list contents and selections then persist across postbacks
        /// through the controls' own state.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                // One ClasesGeneralesPrc is shared by the drop-downs and every per-item
                // ObtenerOpciones lookup in the list loaders, and the using block disposes it once
                // they finish.
                using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(_motor))
                {
                    LsSel ls = prcClasesGenerales.CargarListaDepuracionTipo(false, true, false);
                    UtilUC.CargarLista(ddlTipoProceso, ls);
                    ls = prcClasesGenerales.CargarListaDepuracionEstado(false, false, false);
                    UtilUC.CargarLista(ddlEstado, ls);
                    using (DepuracionPlantaProcesoPrc prcDepuracionPlantaProceso = new DepuracionPlantaProcesoPrc(_motor))
                    {
                        CargarListaPasos(prcDepuracionPlantaProceso, prcClasesGenerales);
                        List<DepuracionColumna> listaColumnas = prcDepuracionPlantaProceso.ObtenerColumnas( EnumDepuracionColumnaObjeto.PERSONAL);
                        CargarListaColumnas(chkListPersonal, listaColumnas, prcClasesGenerales);
                        listaColumnas = prcDepuracionPlantaProceso.ObtenerColumnas( EnumDepuracionColumnaObjeto.LABORALACTUAL);
                        // Two column groups go into the same chkListLaboral control: the contract
                        // columns are appended after the current-employment columns.
                        CargarListaColumnas(chkListLaboral, listaColumnas, prcClasesGenerales);
                        listaColumnas = prcDepuracionPlantaProceso.ObtenerColumnas( EnumDepuracionColumnaObjeto.LABORALACTUALCONTRATO);
                        CargarListaColumnas(chkListLaboral, listaColumnas, prcClasesGenerales);
                        listaColumnas = prcDepuracionPlantaProceso.ObtenerColumnas( EnumDepuracionColumnaObjeto.HISTORIALABORAL);
                        CargarListaColumnas(chkListLaboralHistoria, listaColumnas, prcClasesGenerales);
                    }
                }
                // Stored values must be loaded before GestionarCamposTipoProceso, because panel
                // visibility depends on the selected process type and the checked steps.
                if (_modo == "U") CargarDatos();
                else
                    if (_modo == "I") ddlEstado.SelectedValue = "1";
                // The user never chooses the state; it is disabled in every mode.
                ddlEstado.Enabled = false;
                GestionarCamposTipoProceso();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex); lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Adds one item per column, with Etiqueta as text and the numeric code as value, and runs
        /// one options lookup per column.
        /// </summary>
        private void CargarListaColumnas(System.Web.UI.WebControls.CheckBoxList chkList, List<DepuracionColumna> columnas, ClasesGeneralesPrc clasesGeneralesPrc)
        {
            foreach (DepuracionColumna depuracionColumna in columnas)
            {
                ListItem item = new ListItem(depuracionColumna.Etiqueta, depuracionColumna.CodDepuracionColumna.ToString());
                int opciones = clasesGeneralesPrc.ObtenerOpciones("DepuracionColumna_TPP", "coddepuracioncolumna", depuracionColumna.CodDepuracionColumna, "opciones");
                // Columns whose options have bit 0x01 set are pre-checked and disabled, so the
                // user cannot clear them and select-all skips them. For example, opciones 3 sets
                // bit 0x01 and locks the item, while opciones 2 leaves it free.
                if ((opciones & 0x01) == 0x01)
                {
                    item.Selected = true;
                    item.Enabled = false;
                }
                chkList.Items.Add(item);
            }
        }
        /// <summary>
        /// Builds the step list from the code-to-name dictionary, locking steps with bit 0x01 the
        /// same way as the column lists.
        /// </summary>
        private void CargarListaPasos(DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc, ClasesGeneralesPrc clasesGeneralesPrc)
        {
            Dictionary<decimal, string> pasos = depuracionPlantaProcesoPrc.ObtenerPasos();
            foreach (var paso in pasos)
            {
                ListItem item = new ListItem(paso.Value, paso.Key.ToString());
                int opciones = clasesGeneralesPrc.ObtenerOpciones("PasoValidacion_TPP", "codpasovalidacion", paso.Key, "opciones");
                if ((opciones & 0x01) == 0x01)
                {
                    item.Selected = true;
                    item.Enabled = false;
                }
                chkListPasos.Items.Add(item);
            }
        }
        /// <summary>
        /// Copies the stored record into the form using the code in the hidden field, then checks
        /// its saved columns and steps.
        /// </summary>
        private void CargarDatos()
        {
            using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
            {
                depuracionPlantaProcesoPrc.Seleccionar(hdCodDepuracionProceso.Value);
                if (depuracionPlantaProcesoPrc.Existe)
                {
                    txtCodProceso.Text = depuracionPlantaProcesoPrc.CodDepuracionProceso;
                    txtDescripcion.Text = depuracionPlantaProcesoPrc.DepuracionProceso;
                    ddlTipoProceso.SelectedValue = UtilUC.DecimalAText(depuracionPlantaProcesoPrc.CodTipoProceso);
                    txtFechaIni.Text = UtilUC.FechaAText(depuracionPlantaProcesoPrc.FechaInicio);
                    txtFechaFin.Text = UtilUC.FechaAText(depuracionPlantaProcesoPrc.FechaCierre);
                    txtFechaCorte.Text = UtilUC.FechaAText(depuracionPlantaProcesoPrc.FechaCorte);
                    txtFechaReporte.Text = UtilUC.FechaAText(depuracionPlantaProcesoPrc.FechaReporte);
                    txtFechaRevision.Text = UtilUC.FechaAText(depuracionPlantaProcesoPrc.FechaRevision);
                    chkEsRestrictivo.Checked = UtilUC.StringAText(depuracionPlantaProcesoPrc.EsRestrictivo) == "S" ? true : false;
                    ddlEstado.SelectedValue = UtilUC.DecimalAText(depuracionPlantaProcesoPrc.CodDepuracionEstado);
                    MarcarColumnasSeleccionadas(depuracionPlantaProcesoPrc);
                    MarcarPasosSeleccionados(depuracionPlantaProcesoPrc);
                    // Only state "1" can still be edited, and even then the code is locked. Any
                    // other state disables every control and hides the save button, leaving the
                    // form read-only.
                    if (ddlEstado.SelectedValue == "1") txtCodProceso.Enabled = false;
                    else
                    {
                        UtilUC.HabilitarDeshabilitarControles(this.Controls, false);
                        btnAceptar.Visible = false;
                    }
                }
                else
                    throw new ApplicationException(string.Format("No se puede editar el proceso de depuración. No se encontro el registro con identificador {0}",
                        hdCodDepuracionProceso.Value));
            }
        }
        /// <summary>
        /// Each saved code is looked for in the personal, current-employment and history lists in
        /// that order; the first match is checked and the search stops, and a code found in none is
        /// ignored.
        /// </summary>
        private void MarcarColumnasSeleccionadas(DepuracionPlantaProcesoPrc prcDepuracionPlantaProceso)
        {
            List<decimal> seleccionadas = prcDepuracionPlantaProceso.ObtenerColumnasMarcadas(hdCodDepuracionProceso.Value);
            foreach (decimal codColumna in seleccionadas)
            {
                ListItem listItem = chkListPersonal.Items.FindByValue(codColumna.ToString());
                if (listItem != null)
                {
                    listItem.Selected = true;
                    continue;
                }
                listItem = chkListLaboral.Items.FindByValue(codColumna.ToString());
                if (listItem != null)
                {
                    listItem.Selected = true;
                    continue;
                }
                listItem = chkListLaboralHistoria.Items.FindByValue(codColumna.ToString());
                if (listItem != null)
                {
                    listItem.Selected = true;
                    continue;
                }
            }
        }
        /// <summary>
        /// Checks saved steps in chkListPasos, ignoring any code that is no longer in the list.
        /// </summary>
        private void MarcarPasosSeleccionados(DepuracionPlantaProcesoPrc prcDepuracionPlantaProceso)
        {
            List<decimal> seleccionadas = prcDepuracionPlantaProceso.ObtenerPasosMarcados(hdCodDepuracionProceso.Value);
            foreach (decimal codPaso in seleccionadas)
            {
                ListItem listItem = chkListPasos.Items.FindByValue(codPaso.ToString());
                if (listItem != null)
                {
                    listItem.Selected = true;
                    continue;
                }
            }
        }
        /// <summary>
        /// Items are collected only from visible panels, so checked items in a hidden panel are
        /// dropped from the save. Each item gets the object name tied to its list, and
        /// chkListLaboral gives one name to both groups loaded into it.
        /// </summary>
        private List<DepuracionColumna> ObtenerColumnasSeleccionadas()
        {
            List<DepuracionColumna> columnas = new List<DepuracionColumna>();
            if (pnlInfoPersonal.Visible)
            {
                foreach (ListItem item in chkListPersonal.Items)
                    if (item.Selected)
                        columnas.Add(new DepuracionColumna
                        {
                            CodDepuracionColumna = Convert.ToDecimal(item.Value),
                            Objeto = "EMPLEADO"
                        });
            }
            if (pnlInfoLaboralActual.Visible)
            {
                foreach (ListItem item in chkListLaboral.Items)
                    if (item.Selected)
                        columnas.Add(new DepuracionColumna
                        {
                            CodDepuracionColumna = Convert.ToDecimal(item.Value),
                            Objeto = "VINCULACIONDET"
                        });
            }
            if (pnlInfoLaboralHistoria.Visible)
            {
                foreach (ListItem item in chkListLaboralHistoria.Items)
                    if (item.Selected)
                        columnas.Add(new DepuracionColumna
                        {
                            CodDepuracionColumna = Convert.ToDecimal(item.Value),
                            Objeto = "VINCULACIONDETHISTORIA"
                        });
            }
            return columnas;
        }
        /// <summary>
        /// Returns no steps when the step panel is hidden, even if items in it are checked.
        /// </summary>
        private List<decimal> ObtenerPasosSeleccionados()
        {
            List<decimal> pasos = new List<decimal>();
            if (pnlPasosValidacion.Visible)
            {
                foreach (ListItem item in chkListPasos.Items)
                    if (item.Selected)
                        pasos.Add(Convert.ToDecimal(item.Value));
            }
            return pasos;
        }
        /// <summary>
        /// Sets panel visibility from the option bits of the selected process type. For example,
        /// opciones 5 (0x01 and 0x04) shows the lock panel and the step panel and lets ValidarPasos
        /// pick the column panels. Opciones 2 unchecks and hides the restrictive option, hides the
        /// steps, and shows the personal and current-employment columns but not history.
        /// </summary>
        private void GestionarCamposTipoProceso()
        {
            // A non-numeric selection, such as an empty placeholder, hides the criteria label and
            // all column panels without querying options.
            if (Validar.EsNumero(ddlTipoProceso.SelectedValue))
            {
                using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                {
                    int opciones = depuracionPlantaProcesoPrc.ObtenerOpcionesTipoProceso(Convert.ToDecimal(ddlTipoProceso.SelectedValue));
                    if ((opciones & 0x01) == 0x01) pnlBloquearComprobante.Visible = true;
                    else
                    {
                        // The restrictive flag is cleared as well as hidden, so a hidden checkbox
                        // cannot carry a true value into the save.
                        chkEsRestrictivo.Checked = false;
                        pnlBloquearComprobante.Visible = false;
                    }
                    if ((opciones & 0x04) == 0x04)
                    {
                        pnlPasosValidacion.Visible = true;
                        // With steps enabled, the column panels follow the checked steps instead
                        // of the fixed layout in the else branch.
                        ValidarPasos();
                    }
                    else
                    {
                        pnlPasosValidacion.Visible = false;
                        lblCriterios.Visible = true;
                        pnlInfoPersonal.Visible = true;
                        pnlInfoLaboralActual.Visible = true;
                        pnlInfoLaboralHistoria.Visible = false;
                    }
                }
            }
            else
            {
                lblCriterios.Visible = false;
                pnlInfoPersonal.Visible = false;
                pnlInfoLaboralActual.Visible = false;
                pnlInfoLaboralHistoria.Visible = false;
            }
        }
        protected void ddlTipoProceso_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GestionarCamposTipoProceso();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void chkSeleccionaTodo_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                MarcarDesmarcarCampos((CheckBox)sender);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex); lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// The action is chosen from the sender's ID, so one handler serves all four select-all
        /// boxes; an unknown ID does nothing.
        /// </summary>
        void MarcarDesmarcarCampos(CheckBox lista)
        {
            switch (lista.ID)
            {
                case "chkSeleccionaTodoPersonal":
                    foreach (ListItem item in chkListPersonal.Items)
                        if (item.Enabled) item.Selected = lista.Checked;
                    break;
                case "chkSeleccionaTodoLaboral":
                    foreach (ListItem item in chkListLaboral.Items)
                        if (item.Enabled) item.Selected = lista.Checked;
                    break;
                case "chkSeleccionaTodoLaboralHistoria":
                    foreach (ListItem item in chkListLaboralHistoria.Items)
                        if (item.Enabled) item.Selected = lista.Checked;
                    break;
                case "chkSeleccionaTodoPasos":
                    foreach (ListItem item in chkListPasos.Items)
                        if (item.Enabled) item.Selected = lista.Checked;
                    // Changing all steps changes which column panels apply, so visibility is
                    // recomputed.
                    ValidarPasos();
                    break;
            }
        }
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                List<DepuracionColumna> columnasSeleccionadas = ObtenerColumnasSeleccionadas();
                // The flag is "S" when column 43 is selected, or when column 40 is selected and
                // configuration 6553 reads "S"; if that setting is missing it counts as "N". Only
                // columns from visible panels count.
                string verCriterios = columnasSeleccionadas.Find(x => x.CodDepuracionColumna.Equals(43)) != null
                    || (columnasSeleccionadas.Find(x => x.CodDepuracionColumna.Equals(40)) != null
                    && _motor.LeerConfiguracion(6553, "N").Equals("S"))
                    ? "S" : "N";
                List<decimal> pasosSeleccionados = ObtenerPasosSeleccionados();
                using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                {
                    if (_modo == "I")
                    {
                        // Insert and update take the same arguments; the process code and
                        // description are trimmed, while the date texts are passed exactly as
                        // typed.
                        depuracionPlantaProcesoPrc.Insertar(txtCodProceso.Text.Trim(), txtDescripcion.Text.Trim(), txtFechaCorte.Text, txtFechaIni.Text, txtFechaReporte.Text
                            , txtFechaRevision.Text, txtFechaFin.Text, ddlTipoProceso.SelectedValue, false, string.Empty, chkEsRestrictivo.Checked
                            , string.Empty, string.Empty, ddlEstado.SelectedValue, columnasSeleccionadas, pasosSeleccionados, verCriterios);
                    }
                    else
                        if (_modo == "U")
                    {
                        depuracionPlantaProcesoPrc.Actualizar(txtCodProceso.Text.Trim(), txtDescripcion.Text.Trim(), txtFechaCorte.Text, txtFechaIni.Text, txtFechaReporte.Text
                               , txtFechaRevision.Text, txtFechaFin.Text, ddlTipoProceso.SelectedValue, false, string.Empty, chkEsRestrictivo.Checked
                               , string.Empty, string.Empty, ddlEstado.SelectedValue, columnasSeleccionadas, pasosSeleccionados, verCriterios);
                    }
                    else
                            throw new ApplicationException("Modo desconocido");
                    // The redirect runs only after a successful save; any exception skips it and
                    // leaves the user on the form with the message.
                    RedireccionDesdeCRUD(null, null, "S", null, null);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void chkListPasos_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                ValidarPasos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        /// <summary>
        /// Shows a column panel when at least one checked step has that panel's bit. For example,
        /// one step with opciones 6 (0x02 and 0x04) and another with 8 show all three panels, and
        /// with no step checked all panels and the criteria label are hidden.
        /// </summary>
        private void ValidarPasos()
        {
            using (ClasesGeneralesPrc prcClasesGenerales = new ClasesGeneralesPrc(_motor))
            {
                int opciones;
                bool verPersonal = false, verLaboralActual = false, verLaboralHistoria = false;
                foreach (ListItem item in chkListPasos.Items)
                {
                    if (item.Selected)
                    {
                        // One options lookup runs for each checked step on every call.
                        opciones = prcClasesGenerales.ObtenerOpciones("PasoValidacion_TPP", "codpasovalidacion", Convert.ToDecimal(item.Value), "opciones");
                        if ((opciones & 0x02) == 0x02) verPersonal = true;
                        if ((opciones & 0x04) == 0x04) verLaboralActual = true;
                        if ((opciones & 0x08) == 0x08) verLaboralHistoria = true;
                    }
                }
                pnlInfoPersonal.Visible = verPersonal;
                pnlInfoLaboralActual.Visible = verLaboralActual;
                pnlInfoLaboralHistoria.Visible = verLaboralHistoria;
                // The criteria label appears exactly when at least one column panel is visible.
                if ((pnlInfoPersonal.Visible || pnlInfoLaboralActual.Visible) || pnlInfoLaboralHistoria.Visible)
                    lblCriterios.Visible = true;
                else
                    lblCriterios.Visible = false;
            }
        }
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // With no process code loaded there is nothing to delete, so the call does nothing
                // and does not redirect.
                if (!hdCodDepuracionProceso.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (DepuracionPlantaProcesoPrc depuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(_motor))
                    {
                        depuracionPlantaProcesoPrc.Eliminar(hdCodDepuracionProceso.Value);
                    }
                    // The "D" argument is passed only after deletion; after a save it is null.
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
