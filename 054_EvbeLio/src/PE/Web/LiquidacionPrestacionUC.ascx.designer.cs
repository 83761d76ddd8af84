namespace EvbeLio.PE.Web
{
    public partial class LiquidacionPrestacionUC
    {
        protected global::EvbeLio.PE.Web.EncabezadoPrestacionUC ucEncabezado;
        protected global::System.Web.UI.WebControls.DataGrid dgFactores;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Button btnVolvet;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
