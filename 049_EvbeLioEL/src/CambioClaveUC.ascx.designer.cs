namespace EvbeLio.EL
{
    public partial class CambioClaveUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtClaveActual;

        protected global::System.Web.UI.WebControls.TextBox txtClaveNueva;

        protected global::System.Web.UI.WebControls.TextBox txtConfirmarClave;

        protected global::System.Web.UI.WebControls.Label lblMensaje;

        protected global::System.Web.UI.WebControls.Button btnAceptar;
    }
}
