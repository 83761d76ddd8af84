namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoEvidenciaUC
    {
        protected global::System.Web.UI.WebControls.Button btnVolver;
        protected global::System.Web.UI.WebControls.TextBox txtCodEvaluacion;
        protected global::System.Web.UI.WebControls.Button btnCodEvaluacion;
        protected global::System.Web.UI.WebControls.TextBox txtEvaluacion;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEvidencia;
        protected global::System.Web.UI.WebControls.Panel pnlLugarEvidenciaObservaciones;
        protected global::System.Web.UI.WebControls.TextBox txtLugarEvidencia;
        protected global::System.Web.UI.WebControls.TextBox txtObservaciones;
        protected global::System.Web.UI.WebControls.TextBox txtCodAporta;
        protected global::System.Web.UI.WebControls.Button btnAporta;
        protected global::System.Web.UI.WebControls.TextBox txtAporta;
        protected global::System.Web.UI.WebControls.TextBox txtCodTipo;
        protected global::System.Web.UI.WebControls.Button btnCodTipo;
        protected global::System.Web.UI.WebControls.TextBox txtTipo;
        protected global::System.Web.UI.WebControls.TextBox txtFechaInclusion;
        protected global::System.Web.UI.WebControls.Label lblContinuarInsertando;
        protected global::System.Web.UI.WebControls.CheckBox chkContinuarInsertando;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleadoCompromisoEvidencia;
    }
}
