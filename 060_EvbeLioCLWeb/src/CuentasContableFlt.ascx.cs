/*
 * Filters accounting accounts by code and shows them in the shared standard filter grid. Page_Init
 * builds Motor from the session certificate and locates the embedded filter as a typed
 * FiltroEstandarUC, which the search, delete and export paths use. The account code box resolves
 * its name on change. The search button loads a command built from that code into the filter.
 * DataGrid handlers reload the data on a page change and attach a delete confirmation script to
 * each row.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public partial class CuentasContableFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {

        private Motor Motor;
        /// <summary>
        /// Typed reference to FiltroEstandarUC1, needed because the designer field below is
        /// declared only as UserControl.
        /// </summary>
        private EVROLIN.HG.Web.FiltroEstandarUC _filtroEstandarUC;

        protected System.Web.UI.WebControls.TextBox txtCodCuenta;
        protected System.Web.UI.WebControls.Button btnCodCuenta;
        protected System.Web.UI.WebControls.TextBox txtCuentaContable;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;

        #region Web Form Designer generated code
        protected System.Web.UI.UserControl FiltroEstandarUC1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Opens a lookup over CUENTASCONTABLES_TCL that writes the chosen code and name into
            // the two boxes by client id.
            btnCodCuenta.Attributes.Add("onclick", BuscarJs.BuscarConPostBackIl("CUENTASCONTABLES_TCL", "CODCUENTA", "CUENTACONTABLE", "", txtCodCuenta.ClientID, txtCuentaContable.ClientID));

            if (!Page.IsPostBack)
            {
            }
        }

        /// <summary>
        /// Motor and the typed filter reference are set here, before any search, delete or export
        /// uses them.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            _filtroEstandarUC = (FiltroEstandarUC)FindControl("FiltroEstandarUC1");
        }
        #endregion

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            CargarDataGrid();
        }

        private void CargarDataGrid()
        {
            try
            {

                using (CuentasBD Cuentas = new CuentasBD(Motor))
                {
                    // The code is passed as typed, with no numeric check;
                    // CargarFiltroCuentaContable decides what an empty code returns.
                    IDbCommand cmd = Cuentas.CargarFiltroCuentaContable(txtCodCuenta.Text);
                    _filtroEstandarUC.CargarDatosCommand(cmd);
                }
            }
            catch (Exception ex)
            {
                // Load errors show their raw message instead of being rethrown.
                lblMensajes.Text = ex.Message;
            }
        }


        /// <summary>
        /// Unlike the editor control, this lookup makes no numeric check before ValidaCuenta.
        /// </summary>
        protected void txtCodCuenta_TextChanged(object sender, EventArgs e)
        {
            String Mensaje = "";
            string cadena = "";

            using (CuentasBD Validar = new CuentasBD(Motor))
            {
            if (txtCodCuenta.Text != "")
                cadena = Validar.ValidaCuenta(txtCodCuenta.Text);
            }
            lblMensajes.Text = "";
            txtCuentaContable.Text = "";
            Mensaje = "";

            if (Mensaje == "" && txtCodCuenta.Text != "")
            {
                if (cadena == "")
                    Mensaje = "La Cuenta Contable No Existe";
                else txtCuentaContable.Text = cadena;
            }

            lblMensajes.Text = Mensaje;
        }

        #region GRILLA


        /// <summary>
        /// Reloads the grid with the current code filter when the page changes.
        /// </summary>
        protected void dgCuentasContablesFlt_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                CargarDataGrid();
            }
        }

        protected void dgCuentasContablesFlt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {

        }

        protected void dgCuentasContablesFlt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only item and alternating rows carry the cmdEliminar link, which is looked up in
            // their first cell.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                LinkButton btnEliminar;
                btnEliminar = (LinkButton)e.Item.Cells[0].FindControl("cmdEliminar");
                // Adds a client-side confirmation before the delete postback.
                btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
            }
        }

        #endregion GRILLA

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Deletes by the CODCUENTA reserved parameter, which must be present, then reloads the
        /// grid while the CuentasBD is still open.
        /// </summary>
        public override void Eliminar(Dictionary<string, String> ParametrosReservados)
        {
            lblMensajes.Text = "";
            String CODCUENTA = ParametrosReservados["CODCUENTA"];
            using (CuentasBD Cuentas = new CuentasBD(Motor))
            {
                Cuentas.Borrar(CODCUENTA);
                CargarDataGrid();
            }
        }

        public override void Exportar()
        {
            // Export is delegated to the typed filter reference set in Page_Init.
            _filtroEstandarUC.Exportar();
        }


    }
}
