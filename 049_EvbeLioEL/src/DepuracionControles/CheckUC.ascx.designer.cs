// The controls of CheckUC.ascx that its code-behind uses (the designer file is not in the first commit;
// types as in the same control's markup in 055's EvbeLio/PP/DepuracionControles).
namespace EvbeLio.EL.DepuracionControles
{
    public partial class CheckUC
    {
        protected global::System.Web.UI.WebControls.CheckBox chkActual;
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected global::System.Web.UI.WebControls.Label lblReportadoAR;
        protected global::System.Web.UI.WebControls.Label lblReportadoR;
        protected global::System.Web.UI.WebControls.CheckBox chkReportadoAR;
        protected global::System.Web.UI.WebControls.CheckBox chkReportadoR;
        protected global::System.Web.UI.WebControls.Panel pnlActualReportado;
        protected global::System.Web.UI.WebControls.Panel pnlReportado;
    }
}
