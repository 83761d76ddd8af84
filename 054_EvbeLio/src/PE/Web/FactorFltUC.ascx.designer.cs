namespace EvbeLio.PE.Web
{
    public partial class FactorFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        protected global::System.Web.UI.WebControls.TextBox txtCodFactor;

        protected global::System.Web.UI.WebControls.TextBox txtFactor;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
