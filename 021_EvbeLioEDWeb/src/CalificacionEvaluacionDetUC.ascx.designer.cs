namespace EvbeLio.ED.Web {
    public partial class CalificacionEvaluacionDetUC {
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlCodCalificacion;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.DataGrid dgCalificacion;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
    }
}
