// The controls of ListaUC.ascx that its code-behind uses (the designer file is not in the first commit;
// types as in the same control's markup in 055's EvbeLio/PP/DepuracionControles).
namespace EvbeLio.EL.DepuracionControles
{
    public partial class ListaUC
    {
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected global::System.Web.UI.WebControls.Label lblReportadoAR;
        protected global::System.Web.UI.WebControls.Label lblReportadoR;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportadoAR;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportadoR;
        protected global::System.Web.UI.WebControls.DropDownList ddlActual;
        protected global::System.Web.UI.WebControls.Panel pnlActualReportado;
        protected global::System.Web.UI.WebControls.Panel pnlReportado;
        protected global::System.Web.UI.WebControls.TextBox txtResultado;
    }
}
