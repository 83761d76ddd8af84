namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoRecursoUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipo;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroRadicacion;
        protected global::System.Web.UI.WebControls.TextBox txtSecuencia;
        protected global::System.Web.UI.WebControls.TextBox txtCodCiudadRadicacion;
        protected global::System.Web.UI.WebControls.Button btnCodCiudadRadicacion;
        protected global::System.Web.UI.WebControls.TextBox txtCiudadRadicacion;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRadicacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlResultado;
        protected global::System.Web.UI.WebControls.TextBox txtCodCiudadResultado;
        protected global::System.Web.UI.WebControls.Button btnCodCiudadResultado;
        protected global::System.Web.UI.WebControls.TextBox txtCiudadResultado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected global::System.Web.UI.WebControls.TextBox txtFechaActoAdministrativo;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroActoAdministrativo;
        protected global::System.Web.UI.WebControls.TextBox txtDecision;
        protected global::System.Web.UI.WebControls.Panel pnlFechaDecisionMotivacion;
        protected global::System.Web.UI.WebControls.TextBox txtFechaDecision;
        protected global::System.Web.UI.WebControls.TextBox txtMotivacion;
        protected global::System.Web.UI.WebControls.CheckBox chkContinuarInsertando;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
