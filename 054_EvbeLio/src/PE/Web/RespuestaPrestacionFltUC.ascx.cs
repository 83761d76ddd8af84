/*
 * Code-behind for a search filter over benefit responses. On the first request it fills four
 * dropdowns. On search it checks the date and employee fields, then gives the shared standard
 * filter grid a database command built from the trimmed inputs. Each grid row's action link is
 * relabeled "Responder" and sends the user to the response editor. _motor and the general-classes
 * process built on it are created in OnInit, so they exist before Page_Load and the event handlers
 * use them. Navigation uses mode "U" when a response already exists for the chosen record and "I"
 * otherwise.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Data.Odbc;

namespace EvbeLio.PE.Web
{
    public partial class RespuestaPrestacionFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Built once per request from the session certificate. Every process object created here
        /// receives it.
        /// </summary>
        Motor _motor;
        ClasesGeneralesPrc _prcClasesGenerales;

        #region Eventos

        /// <summary>
        /// Runs on every request. It clears old messages and rebinds the employee lookup script,
        /// but fills the lists only on the first load so postbacks keep the user's selections.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensajes.Text = String.Empty;
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The script gets the client IDs of the code box and the name box, so it can target
            // those two inputs in the browser.
            btnEmpleado.Attributes.Add("onclick", BuscarPEJs.BuscarEmpleadoDocenteIl(_motor, this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // Session["Certificado"] is cast directly. If the entry is missing, null is what
            // reaches Motor.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _prcClasesGenerales = new ClasesGeneralesPrc(_motor);

            base.OnInit(e);

            // Subscribes to the filter grid's events after base.OnInit, so the handlers are
            // attached before any postback events fire.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;
            FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
        }
  
        /// <summary>
        /// Only data rows carry the option link button. Header and footer rows are skipped so
        /// FindControl is never asked for a link they lack.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //Load de datos
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Se obtiene el Linknutton de la columna de opciones para Cambiarte le texto
                var linkButton = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                linkButton.Text = "Responder";
            }
        }

        #endregion

        #region Métodos

        private void CargueInicial()
        {
            try
            {
                // The generic type list is filled first because the principal list below depends
                // on its selected value.
                LsSel lsSel = _prcClasesGenerales.CargarListaTipoPrestacionSolicitud(-1, false, true, false);
                UtilUC.CargarLista(ddlGenericoPrestacion, lsSel);

                // If the generic list has no selected value, -1 is passed instead. For example, a
                // selected value of "3" loads the principal types for 3.
                lsSel = _prcClasesGenerales.CargarListaTipoPrestacion(String.IsNullOrWhiteSpace(ddlGenericoPrestacion.SelectedValue) ? -1 : Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), true, false, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, lsSel);

                lsSel = _prcClasesGenerales.CargarListaClasificacion(true, false, false);
                UtilUC.CargarLista(ddlClasificacion, lsSel);

                lsSel = _prcClasesGenerales.CargarListaEstadoPrestacion(true, false, false);
                UtilUC.CargarLista(ddlEstadoPrestacion, lsSel);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown in the label instead of propagating, so the page
                // still renders.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Every field is optional. Only non-empty text is checked, and the first failure throws an
        /// ApplicationException whose message btnBuscar_Click shows.
        /// </summary>
        private void ValidarFormulario()
        {
            if (!String.IsNullOrEmpty(txtFechaSolicitud.Text.Trim()))
                if (!Validar.EsFecha(txtFechaSolicitud.Text.Trim()))
                    throw new ApplicationException("La fecha de solicitud no es válida.");

            if (!String.IsNullOrEmpty(txtFechaRadicacion.Text.Trim()))
                if (!Validar.EsFecha(txtFechaRadicacion.Text.Trim()))
                    throw new ApplicationException("La fecha de radicación no es válida.");

            if (!String.IsNullOrEmpty(txtCodEmpleado.Text.Trim()))
                _prcClasesGenerales.ValidarEmpleadoDocente(txtCodEmpleado.Text);
        }

        private void CargarFiltro(int page = 0)
        {
            try
            {
                using (RespuestaPrestacionPrc prcRespuestaPrestacion = new RespuestaPrestacionPrc(_motor))
                {
                    // Text boxes are trimmed, while dropdown values are passed exactly as
                    // selected.
                    IDbCommand DbCommand = prcRespuestaPrestacion.CargarFiltro(txtFechaSolicitud.Text.Trim(),
                                                                                txtNumeroSolicitud.Text.Trim(),
                                                                                txtFechaRadicacion.Text.Trim(),
                                                                                txtNumeroRadicacion.Text.Trim(),
                                                                                ddlGenericoPrestacion.SelectedValue,
                                                                                ddlPrestacionPrincipal.SelectedValue,
                                                                                ddlClasificacion.SelectedValue,
                                                                                txtCodEmpleado.Text.Trim(),
                                                                                ddlEstadoPrestacion.SelectedValue);

                    // Sort order the filter grid applies to the command's rows; the last key is
                    // descending.
                    FiltroEstandarUC1.FiltroCampoOrden = "ORDEN1, ORDEN2, ORDEN3, ORDEN4 DESC";

                    FiltroEstandarUC1.CargarDatosCommand(DbCommand);

                    //Campos ocultos
                    var regilla = (GridView)FiltroEstandarUC1.FiltroRegilla;
                    // Columns 0 and 1 are hidden and column 2 shown before DataBind, so the
                    // rendered grid reflects these settings.
                    regilla.Columns[0].Visible = false;
                    regilla.Columns[1].Visible = false;

                    regilla.Columns[2].Visible = true;

                    regilla.DataBind();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgRespuestaPrestacion_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Responder")
            {
                // The record code is read from cell 1 by fixed position. Text that is not numeric
                // makes Convert.ToDecimal throw.
                decimal CodPrestacionEconomica = Convert.ToDecimal(e.Item.Cells[1].Text);

                string modoNavegar = "I";
                using (RespuestaPrestacionPrc prcRespuestaPrestacion = new RespuestaPrestacionPrc(_motor))
                {
                    // Looks up an existing response for this record. If one exists, the editor
                    // opens in update mode instead of insert mode.
                    prcRespuestaPrestacion.Seleccionar(CodPrestacionEconomica);
                    if (prcRespuestaPrestacion.Existe)
                        modoNavegar = "U";
                }
               
                // The same target URL is stored in Session["Navegar"] and then used for the
                // redirect.
                Session["Navegar"] = new Navegar(enumModoNavegar.Administrativo, $"Default.aspx?IdMenu=PEDCRP&IdControl=PE/RespuestaPrestacionUC&Modo={modoNavegar}&CodPrestacionEconomica={CodPrestacionEconomica}");
                Response.Redirect($"Default.aspx?IdMenu=PEDCRP&IdControl=PE/RespuestaPrestacionUC&Modo={modoNavegar}&CodPrestacionEconomica={CodPrestacionEconomica}");
            }
        }

        #endregion

        #region Eventos Controles

        private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            // The code column is found by its reserved field name instead of a fixed index, so
            // hiding or reordering columns does not change which cell is read.
            int indice = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODPRESTACIONECONOMICA");

            var CodPrestacionEconomica = gridViewRow.Cells[indice].Text;

            string modoNavegar = "I";
            using (RespuestaPrestacionPrc prcRespuestaPrestacion = new RespuestaPrestacionPrc(_motor))
            {
                prcRespuestaPrestacion.Seleccionar(Convert.ToDecimal(CodPrestacionEconomica));
                if (prcRespuestaPrestacion.Existe)
                    modoNavegar = "U";
            }

            // Same navigation as the DataGrid handler, with HGA=N added to both the stored URL and
            // the redirect.
            Session["Navegar"] = new Navegar(enumModoNavegar.Administrativo, $"Default.aspx?IdMenu=PEDCRP&IdControl=PE/RespuestaPrestacionUC&Modo={modoNavegar}&CodPrestacionEconomica={CodPrestacionEconomica}&HGA=N");
            Response.Redirect($"Default.aspx?IdMenu=PEDCRP&IdControl=PE/RespuestaPrestacionUC&Modo={modoNavegar}&CodPrestacionEconomica={CodPrestacionEconomica}&HGA=N");

        }

        protected void dgRespuestaPrestacion_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Reloads the grid only on a postback, passing the requested page index.
            if (Page.IsPostBack)
            {
                CargarFiltro(e.NewPageIndex);
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The name is cleared first, so a blank code, or a validation that throws, leaves
                // no stale name behind.
                this.txtEmpleado.Text = String.Empty;

                if (!String.IsNullOrEmpty(this.txtCodEmpleado.Text))
                    this.txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleadoDocente(this.txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void ddlGenericoPrestacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloads the principal types for the newly chosen generic type, replacing the
                // earlier options.
                LsSel lsSel = _prcClasesGenerales.CargarListaTipoPrestacion(Convert.ToDecimal(ddlGenericoPrestacion.SelectedValue), true, false, false);
                UtilUC.CargarLista(ddlPrestacionPrincipal, lsSel);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #region IUserControlFiltro

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, false);
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs before loading, so a bad date stops the search before any
                // command is built. The error message goes to the label.
                ValidarFormulario();
                CargarFiltro();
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
