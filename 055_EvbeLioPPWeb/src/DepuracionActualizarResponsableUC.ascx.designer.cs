namespace EvbeLio.PP.Web
{
    public partial class DepuracionActualizarResponsableUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodDepuracionProceso;

        protected global::System.Web.UI.WebControls.Button btnDepuracionProceso;

        protected global::System.Web.UI.WebControls.TextBox txtDepuracionProceso;

        protected global::System.Web.UI.WebControls.TextBox txtCodDependencia;

        protected global::System.Web.UI.WebControls.Button btnDependencia;

        protected global::System.Web.UI.WebControls.TextBox txtDependencia;

        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleadoNuevo;

        protected global::System.Web.UI.WebControls.Button btnEmpleadoNuevo;

        protected global::System.Web.UI.WebControls.TextBox txtEmpleadoNuevo;

        protected global::System.Web.UI.WebControls.CheckBox chkActualizarEnCascada;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
