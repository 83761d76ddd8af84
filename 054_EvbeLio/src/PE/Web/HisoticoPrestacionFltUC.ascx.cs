/*
 * Searches the benefit history by an optional employee code and an optional entity code, and shows
 * the results in the standard filter control. OnInit creates the Motor and ClasesGeneralesPrc that
 * every handler uses. Page_Load checks the anti-forgery token on postbacks, registers the
 * confirmation and search scripts each time, and wires the lookup buttons on the first request
 * only. A search validates any code entered, then hands a command from HistoricoPrestacionPrc to
 * FiltroEstandarUC1. Grid edit and delete read the record code from the third cell, while the
 * Eliminar override reads it from the reserved parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Helpers;
using EVROLIN.HG.Proceso;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Web
{
    public partial class HistoricoPrestacionFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Both are built per request in OnInit and reused by every handler.
        /// </summary>
        Motor _motor;
        ClasesGeneralesPrc _prcClasesGenerales;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            lblMensajes.Text = string.Empty;

            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Only the lookup-button wiring is limited to the first request; the scripts above are
            // registered on every request.
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _prcClasesGenerales = new ClasesGeneralesPrc(_motor);

            base.OnInit(e);
        }

        private void CargueInicial()
        {
            try
            {
                // Each lookup button receives the client ids of the code box and the name box it
                // works with.
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));                
                btnEntidad.Attributes.Add("onclick", BuscarPEJs.BuscarEmpresaDirectorioIl(txtCodEntidad.ClientID, txtEntidad.ClientID));
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void ValidarFormulario()
        {
            // Empty codes skip validation and still reach CargarFiltro as empty strings. A code
            // that fails validation throws, and btnBuscar_Click then skips the search.
            if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            if (!string.IsNullOrEmpty(txtCodEntidad.Text))
                _prcClasesGenerales.ValidarEmpresaDirectorio(txtCodEntidad.Text);
        }

        private void CargarFiltro(int page = 0)
        {
            try
            {
                using (HistoricoPrestacionPrc prcHistoricoPrestacionPrc = new HistoricoPrestacionPrc(_motor))
                {
                    // The process class only builds the command; FiltroEstandarUC1 executes it and
                    // binds the results.
                    IDbCommand cmd = prcHistoricoPrestacionPrc.CargarFiltro(txtCodEmpleado.Text, txtCodEntidad.Text);
                    FiltroEstandarUC1.CargarDatosCommand(cmd);
                }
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
                // The name is cleared first so an empty or failing code leaves no stale name.
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                    txtEmpleado.Text = _prcClasesGenerales.ValidarEmpleado(txtCodEmpleado.Text);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodEntidad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEntidad.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEntidad.Text))
                    txtEntidad.Text = _prcClasesGenerales.ValidarEmpresaDirectorio(txtCodEntidad.Text);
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
                ValidarFormulario();
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // The navigation state is stored in session under the same insert-mode URL before
                // redirecting.
                Session["Navegar"] = new Navegar(enumModoNavegar.NAV, "Default.aspx?IdMenu=PEHP&IdControl=PE/HistoricoPrestacionUC&Modo=I");
                Response.Redirect("Default.aspx?IdMenu=PEHP&IdControl=PE/HistoricoPrestacionUC&Modo=I");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgNovedad_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // The record code is read from the third cell's text; non-numeric text throws and
                // the catch shows the message.
                decimal id = Convert.ToDecimal(e.Item.Cells[2].Text);
                using (HistoricoPrestacionPrc prcHistoricoPrestacionPrc = new HistoricoPrestacionPrc(_motor))
                {
                    prcHistoricoPrestacionPrc.Eliminar(id);
                }

                // The filter is reloaded so the deleted row disappears from the grid.
                CargarFiltro();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgNovedad_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                decimal id = Convert.ToDecimal(e.Item.Cells[2].Text);
                Response.Redirect("Default.aspx?IdMenu=PEHP&IdControl=PE/HistoricoPrestacionUC&Modo=U&CodHistoricoPrestacion=" + id.ToString());
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        protected void dgNovedad_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarFiltro(e.NewPageIndex);
        }

        protected void dgNovedad_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows carry the cmdEliminar button; header, footer and pager rows are
            // skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #region Manejo comandos usercontrol

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // A missing CODHISTORICOPRESTACION key throws and falls to the general catch
                // below.
                string id = ParametrosReservados["CODHISTORICOPRESTACION"];
                using (HistoricoPrestacionPrc prcHistoricoPrestacionPrc = new HistoricoPrestacionPrc(_motor))
                {
                    prcHistoricoPrestacionPrc.Eliminar(Convert.ToDecimal(id));
                }
            }
            catch (ApplicationException)
            {
                // Any ApplicationException from the delete is treated as a record that still has
                // associated rows. ValidarEliminar is set to false on the filter control and the
                // fixed message is shown.
                FiltroEstandarUC1.ValidarEliminar = false;
                lblMensajes.Text = "El histórico no se puede eliminar, tiene registros asociados.";
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(_motor, ex, "PE", "HistoricoPrestacionFltUC");
            }
        }

        public override void Exportar()
        {
            // The export is delegated entirely to the standard filter control.
            FiltroEstandarUC1.Exportar();
        }
        #endregion
    }
}
