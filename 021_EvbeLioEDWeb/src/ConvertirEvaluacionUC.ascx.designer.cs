namespace EvbeLio.ED.Web
{
    public partial class ConvertirEvaluacionUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected global::System.Web.UI.WebControls.TextBox txtSecuencia;
        protected global::System.Web.UI.WebControls.TextBox txtEstadoEval;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipo;
        protected global::System.Web.UI.WebControls.TextBox txtFechaCorte;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacionMotivo;
        protected global::System.Web.UI.WebControls.Label lblTipo;
        protected global::System.Web.UI.WebControls.Label lblFechaCorte;
        protected global::System.Web.UI.WebControls.Label lblMotivo;
        protected global::System.Web.UI.WebControls.Label lblFechaIni;
        protected global::System.Web.UI.WebControls.Label lblFechaFin;
        protected global::System.Web.UI.WebControls.Label lblDias;
        protected global::System.Web.UI.WebControls.Label lblEstado;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtDias;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
    }
}
