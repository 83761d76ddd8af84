/*
 * Filters cost centres for a list view. The user types a code or picks one with a client-side
 * lookup that fills the code and name boxes, then chooses active and zone filters. The search
 * button turns those choices into a database command that the standard filter control runs and
 * displays. Page_Init must build the shared Motor from the session certificate before any handler
 * runs, because every data and process object here is created from it. Errors from lookups and
 * searches become text in lblMensajes instead of being propagated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class CentroCostoFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected System.Web.UI.WebControls.TextBox txtCodCentroCosto;
        protected System.Web.UI.WebControls.Button btnCodCentroCosto;
        protected System.Web.UI.WebControls.TextBox txtCentroCosto;
        protected System.Web.UI.WebControls.DropDownList ddlActivo;
        protected System.Web.UI.WebControls.DropDownList ddlZona;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Built once per request in Page_Init. Every database and process object in this control
        /// is constructed with it, so all handlers depend on Page_Init having run first.
        /// </summary>
        private Motor Motor;

        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            this.Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            // Wires the lookup button to a client script and passes the rendered client IDs of the
            // code and name boxes as the targets the chosen values are written into.
            btnCodCentroCosto.Attributes.Add("onclick",
                           EVROLIN.HG.Web.BuscarPPJs.BuscarCentroCosto_TPPIl("",
                           txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
        }

        private void Page_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor(((Certificado)this.Page.Session["Certificado"]));
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Translates the dropdown selections into the codes the query expects and hands the
        /// resulting command to FiltroEstandarUC1, which loads its grid from it. Only the code box
        /// feeds the query; the name box does not.
        /// </summary>
        private void CargarDataGrid()
        {
            try
            {
                using (CentroCostoBD CBD = new CentroCostoBD(this.Motor))
                {
                    string _Activo;
                    // "Activo" becomes "S" and "Inactivo" becomes "N". Any other value, such as
                    // the all option, becomes an empty string.
                    if (ddlActivo.SelectedItem.Value.ToString() == "Activo")
                        _Activo = "S";
                    else if (ddlActivo.SelectedItem.Value.ToString() == "Inactivo")
                        _Activo = "N";
                    else
                        _Activo = "";

                    int _Zona;
                    // Zone is sent as 1 for "Urbana" and 2 for "Rural". Any other value becomes 0;
                    // for example, leaving the dropdown on its all option passes 0.
                    if (ddlZona.SelectedItem.Value.ToString() == "Urbana")
                        _Zona = 1;
                    else if (ddlZona.SelectedItem.Value.ToString() == "Rural")
                        _Zona = 2;
                    else
                        _Zona = 0;

                    IDbCommand lc = CBD.CargarFiltroCentroCosto(txtCodCentroCosto.Text, _Activo, _Zona);
                    FiltroEstandarUC1.CargarDatosCommand(lc);
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
        }

        #endregion 

        #region Métodos Públicos

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Deletes the row whose key arrives in the reserved parameters under "CODCENTROCOSTO"; if
        /// that key is absent, the dictionary indexer throws KeyNotFoundException. After the
        /// delete, the filter boxes and dropdowns are reset, so a later search starts from the
        /// unfiltered state.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            this.lblMensajes.Text = "";
            string _CodCentroCosto = ParametrosReservados["CODCENTROCOSTO"];

            using (CentroCostoPrc CePrc = new CentroCostoPrc(this.Motor))
            {
                CePrc.BorrarCentroCosto(_CodCentroCosto);
                txtCodCentroCosto.Text = "";
                txtCentroCosto.Text = "";
                ddlActivo.Text = "(Todos)";
                ddlZona.Text = "(Todos)";
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        #endregion 

        /// <summary>
        /// Runs the search with the current filter values, and any failure is shown in lblMensajes.
        /// </summary>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
        }

        /// <summary>
        /// Handles the code box postback. The name box is cleared first, then refilled from
        /// ValidaCentroCosto when the code is known. An empty code leaves both boxes empty and
        /// raises no error. A non-empty code whose lookup returns an empty string raises the
        /// not-found message, which is shown in lblMensajes.
        /// </summary>
        protected void txtCodCentroCosto_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtCentroCosto.Text = "";
                this.lblMensajes.Text = "";
                using (CentroCostoPrc CPl = new CentroCostoPrc(this.Motor))
                {
                    if (this.txtCodCentroCosto.Text != "")
                    {
                        if (this.txtCodCentroCosto.Text != "" && CPl.ValidaCentroCosto(this.txtCodCentroCosto.Text) != "")
                            this.txtCentroCosto.Text = CPl.ValidaCentroCosto(this.txtCodCentroCosto.Text);
                        else
                            throw new ApplicationException("El Centro de Costo Ingresado No Existe");
                    }

                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "CentroCostoFltUC");
            }
        }
    }
}
