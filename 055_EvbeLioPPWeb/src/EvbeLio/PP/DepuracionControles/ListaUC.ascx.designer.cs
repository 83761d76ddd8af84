namespace EvbeLio.PP.DepuracionControles
{
    public partial class ListaUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtResultado;
        protected global::System.Web.UI.WebControls.CheckBox chkMostrarActual;
        protected global::System.Web.UI.WebControls.Panel pnlActualReportado;
        protected global::System.Web.UI.WebControls.Label lblActual;
        protected global::System.Web.UI.WebControls.DropDownList ddlActual;
        protected global::System.Web.UI.WebControls.Label lblReportadoAR;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportadoAR;
        protected global::System.Web.UI.WebControls.Panel pnlReportado;
        protected global::System.Web.UI.WebControls.Label lblReportadoR;
        protected global::System.Web.UI.WebControls.DropDownList ddlReportadoR;
    }
}
