/*
 * A search screen for benefit requests, built around the embedded FiltroEstandarUC1 grid. OnInit
 * builds one Motor from the session certificate and a shared ClasesGeneralesPrc, then wires the
 * filter control's events; Page_Load fills the dropdowns only on first load. A search validates
 * the fields, then passes their values to SolicitarPrestacionPrc.CargarFiltro, and the returned
 * command is loaded into the filter grid. Row actions redirect to Default.aspx with query
 * parameters for the new, edit or evolution screens, and deletion runs through the Eliminar
 * override keyed on CODPRESTACIONECONOMICA. Each handler logs failures through UtilHG.EventoCatch
 * and shows the message in lblMensajes.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using System.Data;

namespace EvbeLio.PE.Web
{
    public partial class SolicitarPrestacionFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Built in OnInit. Every process object in this control is created with it, so it must
        /// exist before Page_Load or any handler runs.
        /// </summary>
        private Motor motor;
        /// <summary>
        /// Shared helper over the same motor, used for the list loads and for employee validation.
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request so a message from an earlier postback doesn't linger; the
            // catch blocks below set it again.
            lblMensajes.Text = string.Empty;

            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The lookup script gets the client IDs of both the code box and the name box, so the
            // picker can fill them on the client.
            btnEmpleado.Attributes.Add("onclick", BuscarPEJs.BuscarEmpleadoDocenteIl(motor, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Lists are filled only on first load; on postbacks they come back from view state and
            // the user's selections are kept.
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load and before postback event handlers, so motor and the
            // helper are ready for both.
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            // Wiring runs on every request, so the filter control's events reach this control on
            // postbacks too.
            InitializeComponent();

            base.OnInit(e);		
        }

        private void CargueInicial()
        {
            try
            {
                // The generic list is loaded first because the main-type list below is filtered by
                // its selected value.
                LsSel _lsSel = prcClasesGenerales.CargarListaTipoPrestacion(-1, false, true, false);
                UtilUC.CargarLista(ddlGenericoPrestacion,_lsSel);

                // Uses whatever value is selected after the previous load. If it isn't numeric,
                // Convert throws and the remaining lists stay unloaded.
                _lsSel = prcClasesGenerales.CargarListaTipoPrestacion(Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), true, false, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, _lsSel);

                _lsSel = prcClasesGenerales.CargarListaClasificacion(true, false, false);
                UtilUC.CargarLista(ddlClasificacion,  _lsSel);

                _lsSel = prcClasesGenerales.CargarListaEstadoPrestacion(true, false, false);
                UtilUC.CargarLista(ddlEstadoPrestacion, _lsSel);

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }        

        private void InitializeComponent()
        {
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new Action<object, EventArgs,GridViewRow>(Filtro_BtnConsultarPersonalizado_Click);
            FiltroEstandarUC1.Filtro_RowDataBound += new Action<object,GridViewRowEventArgs>(FiltroEstandarUC1_Filtro_RowDataBound);
        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows hold the custom button; header and footer rows are skipped.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The button's ID comes from the filter control. Its caption reflects the click
                // handler, which opens the evolution screen.
                LinkButton btnEvolucion = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                btnEvolucion.Text = "Evolución";
            }
        }
        #region Eventos del control
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect(@"Default.aspx?IdMenu=PEDCSP&IdControl=PE/SolicitarPrestacionUC&Modo=I");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Each check throws ApplicationException with its own message, so CargarFiltro
                // runs only when every check passes.
                ValidarFormulario();
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        private void ValidarFormulario()
        {

            // Dates are optional and are checked only when not blank.
            if (!string.IsNullOrEmpty(txtFechaSolicitud.Text.Trim()))
                if (!Validar.EsFecha(txtFechaSolicitud.Text.Trim()))
                    throw new ApplicationException("La fecha de solicitud no es válida");

            if (!string.IsNullOrEmpty(txtFechaRadicacionNURF.Text.Trim()))
                if (!Validar.EsFecha(txtFechaRadicacionNURF.Text.Trim()))
                    throw new ApplicationException("La fecha de radicación NURF no es válida");

            // The generic type is mandatory. "abc" fails here; "0" passes this check but is
            // rejected by the next one.
            if (!(Validar.EsNumero(ddlGenericoPrestacion.SelectedValue)))
                throw new ApplicationException("El generico de la prestación no es válido");

            if (Validar.EsNumero(ddlGenericoPrestacion.SelectedValue))
                if (Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue) == 0)
                    throw new ApplicationException("El generico de la prestación no es válido");

            // Optional; the name this call returns is not used here, unlike in
            // txtCodEmpleado_TextChanged.
            if (!string.IsNullOrEmpty(txtCodEmpleado.Text.Trim()))
                prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
        }
        /// <summary>
        /// Text fields are trimmed, dropdown values pass as they are, and the generic value is
        /// converted to decimal because ValidarFormulario has already checked it.
        /// </summary>
        private void CargarFiltro(int page=0)
        {
            try
            {
                // The process object is disposed once the command has been handed to the filter
                // control.
                using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
                {
                    IDbCommand cmdDatos = prcSolicitarPrestacion.CargarFiltro(
                        txtFechaSolicitud.Text.Trim(),
                        txtNumeroSolicitud.Text.Trim(),
                        txtFechaRadicacionNURF.Text.Trim(),
                        txtNumeroRadicacionNURF.Text.Trim(),
                        Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue),
                        ddlPrestacionPrincipal.SelectedValue,
                        ddlClasificacion.SelectedValue,
                        txtCodEmpleado.Text.Trim(),
                        ddlEstadoPrestacion.SelectedValue
                    );


                    FiltroEstandarUC1.CargarDatosCommand(cmdDatos);

                    GridView _FiltroRegilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    // Column 2 is made visible before the rebind so the next bind shows it.
                    _FiltroRegilla.Columns[2].Visible = true;

                    _FiltroRegilla.DataBind();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }


        /// <summary>
        /// Deletes by the key read from cell 3, then reloads the results so the removed row
        /// disappears.
        /// </summary>
        protected void dgSolicitarPrestacion_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal codPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);

                using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
                {
                    prcSolicitarPrestacion.Eliminar(codPrestacionEconomica);
                }
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void dgSolicitarPrestacion_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal codPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);
                // The same screen as for new records, opened in Modo=U with the row's key.
                Response.Redirect(@"Default.aspx?IdMenu=PEDCSP&IdControl=PE/SolicitarPrestacionUC&Modo=U&CodPrestacionEconomica=" + codPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void dgSolicitarPrestacion_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only item and alternating rows carry the delete link; header, footer and pager rows
            // are skipped.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                // Attaches a client-side confirmation to the delete link.
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }
        protected void dgSolicitarPrestacion_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }
        protected void dgSolicitarPrestacion_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // The cancel command is used to open the evolution screen for this row's key.
                decimal codPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[3].Text);

                Response.Redirect(@"Default.aspx?IdMenu=PEDCSP&IdControl=PE/EvolucionPrestacionUC&CodPrestacionEconomica="
                    + codPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            try
            {
                // The key column is found by its reserved name, unlike the DataGrid handlers,
                // which read cell 3 directly.
                int posReservado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");
                string codPrestacionEconomica = gridViewRow.Cells[posReservado].Text;

                Response.Redirect(@"Default.aspx?IdMenu=PEDCSP&IdControl=PE/EvolucionPrestacionUC&CodPrestacionEconomica="
                    + codPrestacionEconomica.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so an emptied or rejected code doesn't leave the previous name
                // showing.
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                    txtEmpleado.Text = prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        protected void ddlGenericoPrestacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try{
                // Reloads the dependent main-type list each time the generic type changes.
                LsSel _lsSel = prcClasesGenerales.CargarListaTipoPrestacion(Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), true, false, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, _lsSel);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region FiltroBase
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        /// <summary>
        /// The filter control supplies the selected row's reserved values. If
        /// CODPRESTACIONECONOMICA is absent, the dictionary indexer throws and the general catch
        /// handles it.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                string codPrestacionEconomica = ParametrosReservados["CODPRESTACIONECONOMICA"];

                using (SolicitarPrestacionPrc prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor))
                {
                    prcSolicitarPrestacion.Eliminar(Convert.ToDecimal(codPrestacionEconomica));
                }
            }
            catch (ApplicationException)
            {
                // Any ApplicationException from the process is shown as "has related records": the
                // delete is flagged invalid and the exception's own text is dropped.
                FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = "La solicitud no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                // Other failures are logged with module "PE" and this control's name, and the text
                // the logger returns is shown.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(motor, ex, "PE", "SolicitarPrestacionFltUC");
            }
        }

        public override void Exportar()
        {
            // Exporting is handed entirely to the filter control.
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// Left empty, so the download action does nothing here.
        /// </summary>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
        #endregion
    }
}
