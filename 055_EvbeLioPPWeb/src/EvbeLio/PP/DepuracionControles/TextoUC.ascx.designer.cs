namespace EvbeLio.PP.DepuracionControles
{
    public partial class TextoUC
    {
        protected global::System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected global::System.Web.UI.WebControls.Panel pnlActualReportado;
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.TextBox txtActual;
        protected global::System.Web.UI.WebControls.Label lblReportadoAR;
        protected global::System.Web.UI.WebControls.TextBox txtReportadoAR;
        protected global::System.Web.UI.WebControls.Panel pnlReportado;
        protected global::System.Web.UI.WebControls.Label lblReportadoR;
        protected global::System.Web.UI.WebControls.TextBox txtReportadoR;
    }
}
