namespace EvbeLio.CL.Web
{
    public partial class IncrementoUC
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlCodIncrementoTipo;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEsquema;
        protected global::System.Web.UI.WebControls.HiddenField hdCodIncremento;
        protected global::System.Web.UI.WebControls.HiddenField hdEstado;
        protected global::System.Web.UI.WebControls.TextBox txtIncremento;
        protected global::System.Web.UI.WebControls.Label lblValor;
        protected global::System.Web.UI.WebControls.TextBox txtValor;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoValor;
        protected global::System.Web.UI.WebControls.Label lblValorBase;
        protected global::System.Web.UI.WebControls.TextBox txtValorBase;
        protected global::System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFinal;
        protected global::System.Web.UI.WebControls.Panel pnlEsquema;
        protected global::System.Web.UI.WebControls.Label lblCodEsquema;
        protected global::System.Web.UI.WebControls.TextBox txtObservaciones;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
