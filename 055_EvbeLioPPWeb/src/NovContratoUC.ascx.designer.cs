namespace EvbeLio.PP.Web
{
    public partial class NovContratoUC
    {
        protected global::System.Web.UI.WebControls.HiddenField hdNumVinculacion;
        protected global::System.Web.UI.WebControls.HiddenField hdCodConcepto;
        protected global::System.Web.UI.WebControls.HiddenField hdClase;
        protected global::System.Web.UI.WebControls.HiddenField hdSecuencia;
        protected global::System.Web.UI.WebControls.HiddenField hdEstado;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected global::System.Web.UI.WebControls.CheckBoxList chkRequisitosPago;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.TextBox txtValorTotal;
        protected global::System.Web.UI.WebControls.Label Label2;
        protected global::System.Web.UI.WebControls.TextBox txtValorAcumulado;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.TextBox txtValorDisponible;
        protected global::System.Web.UI.WebControls.TextBox txtFechaOcurrencia;
        protected global::System.Web.UI.WebControls.TextBox txtFechaLiquidacion;
        protected global::System.Web.UI.WebControls.TextBox txtValor;
        protected global::System.Web.UI.WebControls.TextBox txtObs;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
