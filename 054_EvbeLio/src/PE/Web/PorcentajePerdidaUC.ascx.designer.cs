namespace EvbeLio.PE.Web
{
    public partial class PorcentajePerdidaUC
    {
        protected global::EvbeLio.PE.Web.EncabezadoPrestacionUC ucEncabezado;

        protected global::System.Web.UI.WebControls.TextBox txtValor;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
