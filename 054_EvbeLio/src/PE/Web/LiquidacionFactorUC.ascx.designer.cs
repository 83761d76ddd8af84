namespace EvbeLio.PE.Web
{
    public partial class LiquidacionFactorUC
    {
        protected global::EvbeLio.PE.Web.EncabezadoPrestacionUC ucEncabezado;
        protected global::System.Web.UI.WebControls.DropDownList ddlMetodoCalculo;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.Button btnCalcular;
        protected global::System.Web.UI.WebControls.LinkButton lkbVolver;
        protected global::System.Web.UI.WebControls.Button btnNomina;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.Panel pnlDetalle;
        protected global::System.Web.UI.WebControls.DataGrid dgDetalle;
        protected global::System.Web.UI.WebControls.Panel pnlDetalleXAnio;
        protected global::System.Web.UI.WebControls.DataGrid dgDetalleXAnio;
    }
}
