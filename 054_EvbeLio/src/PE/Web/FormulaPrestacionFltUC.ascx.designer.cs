namespace EvbeLio.PE.Web
{
    public partial class FormulaPrestacionFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        protected global::System.Web.UI.WebControls.TextBox txtCodFactor;

        protected global::System.Web.UI.WebControls.Button btnFactor;

        protected global::System.Web.UI.WebControls.TextBox txtFactor;

        protected global::System.Web.UI.WebControls.DropDownList ddlPrestacionPrincipal;

        protected global::System.Web.UI.WebControls.DropDownList ddlTipoFuncionario;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;
    }
}
