namespace EvbeLio.PE.Web
{
    public partial class FactorUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodFactor;

        protected global::System.Web.UI.WebControls.TextBox txtFactor;

        protected global::System.Web.UI.WebControls.DropDownList ddlFactorTipo;

        protected global::System.Web.UI.WebControls.DropDownList ddlOrden;

        protected global::System.Web.UI.WebControls.CheckBoxList chkMetodosCalculo;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
