namespace EvbeLio.EL
{
    public partial class ConsultaReferenciaDocumentoUC
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form2;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnScrollX;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnScrollY;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.TextBox txtNumReferencia;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.GridView dgPeticiones;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label lblMensaje;
    }
}
