namespace EvbeLio.PE.Web
{
    public partial class NovedadFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        protected global::System.Web.UI.WebControls.TextBox txtCodFactor;

        protected global::System.Web.UI.WebControls.Button btnFactor;

        protected global::System.Web.UI.WebControls.TextBox txtFactor;

        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;

        protected global::System.Web.UI.WebControls.Button btnEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtFecha;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;
    }
}
