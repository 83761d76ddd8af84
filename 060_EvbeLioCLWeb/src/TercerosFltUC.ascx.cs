/*
 * Filters terceros by code, tipo and tipo persona and shows the result through the embedded
 * FiltroEstandarUC, which also handles export. Page_Init creates the Motor and locates that
 * control; Buscar, Eliminar and Exportar depend on both. Changing the code looks up the tercero
 * name. Eliminar deletes by the CODTERCERO key and reloads the grid.
 */
using System;
using System.Data;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    public class TercerosFltUC : IUserControlFiltro
    {
        Motor Motor;

        FiltroEstandarUC _filtroEstandarUC;

        protected TextBox txtCodTercero;
        protected Button btnCodTercero;
        protected TextBox txtTercero;
        protected DropDownList ddlTipo;
        protected DropDownList ddlTipoPersona;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected UserControl FiltroEstandarUC1;


        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client-side search fills both the code box and the name box.
            btnCodTercero.Attributes.Add("onclick", BuscarJs.BuscarTerceroConPostBackIl("", txtCodTercero.ClientID, txtTercero.ClientID));
        }

        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            // The cast assumes a FiltroEstandarUC with this ID exists inside the control;
            // CargarDataGrid and Exportar use it without a null check.
            _filtroEstandarUC = (FiltroEstandarUC)this.FindControl("FiltroEstandarUC1");
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            CargarDataGrid();
        }

        private void CargarDataGrid()
        {
            try
            {
                using (TercerosBD U = new TercerosBD(Motor))
                {
                    // The name box is not passed to the filter; only the code and the two list
                    // values are.
                    IDbCommand oCmd = U.CargarFiltro(txtCodTercero.Text, ddlTipo.SelectedItem.Value, ddlTipoPersona.SelectedItem.Value);
                    _filtroEstandarUC.CargarDatosCommand(oCmd);
                }
            }
            catch (Exception ex)
            {
                // Only the raw exception message is shown; nothing is logged here.
                lblMensajes.Text = ex.Message;
            }
        }

        protected void txtCodTercero_TextChanged(object sender, EventArgs e)
        {
            String strResultado = "";

            using (TercerosBD U = new TercerosBD(Motor))
            {
                // Text that is not a number is never looked up, so strResultado stays empty. For
                // example, "abc" gives "El Tercero no existe", while an empty code gives no error
                // and clears the name.
                if (txtCodTercero.Text != "" && Validar.EsNumero(txtCodTercero.Text))
                    strResultado = U.ValidaTercero(txtCodTercero.Text);
            }

            lblMensajes.Text = "";
            txtTercero.Text = "";

            String strError = "";

            if (strError == "" && txtCodTercero.Text != "")
            {
                if (strResultado == "")
                    strError = "El Tercero no existe";
                else
                    txtTercero.Text = strResultado;
            }
            lblMensajes.Text = strError;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            lblMensajes.Text = "";
            // The dictionary must contain "CODTERCERO" with a numeric value, otherwise lookup or
            // parsing throws.
            String CodTercero = ParametrosReservados["CODTERCERO"];

            using (TercerosBD U = new TercerosBD(Motor))
            {
                U.Borrar(decimal.Parse(CodTercero));
                // The grid is reloaded after the delete so the removed row disappears.
                CargarDataGrid();
            }
        }
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

    }

}
