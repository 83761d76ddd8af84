// The controls of BotonUC.ascx that its code-behind uses (the designer file is not in the first commit;
// types as in the same control's markup in 055's EvbeLio/PP/DepuracionControles).
namespace EvbeLio.EL.DepuracionControles
{
    public partial class BotonUC
    {
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected global::System.Web.UI.WebControls.Label lblReportadoAR;
        protected global::System.Web.UI.WebControls.Label lblReportadoR;
        protected global::System.Web.UI.WebControls.TextBox txtCodReportadoAR;
        protected global::System.Web.UI.WebControls.TextBox txtCodReportadoR;
        protected global::System.Web.UI.WebControls.TextBox txtDesReportadoAR;
        protected global::System.Web.UI.WebControls.TextBox txtDesReportadoR;
        protected global::System.Web.UI.WebControls.TextBox txtCodActual;
        protected global::System.Web.UI.WebControls.TextBox txtDesActual;
        protected global::System.Web.UI.WebControls.TextBox txtResultado;
        protected global::System.Web.UI.WebControls.Button btnReportadoAR;
        protected global::System.Web.UI.WebControls.Button btnReportadoR;
        protected global::System.Web.UI.WebControls.Panel pnlActualReportado;
        protected global::System.Web.UI.WebControls.Panel pnlReportado;
    }
}
