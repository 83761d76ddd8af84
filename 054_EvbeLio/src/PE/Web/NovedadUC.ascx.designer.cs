namespace EvbeLio.PE.Web
{
    public partial class NovedadUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodFactor;

        protected global::System.Web.UI.WebControls.Button btnFactor;

        protected global::System.Web.UI.WebControls.TextBox txtFactor;

        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;

        protected global::System.Web.UI.WebControls.Button btnEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtFecha;

        protected global::System.Web.UI.WebControls.TextBox txtValor;

        protected global::System.Web.UI.WebControls.TextBox txtConsecutivo;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
