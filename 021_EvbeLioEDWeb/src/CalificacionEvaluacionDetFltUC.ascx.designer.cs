namespace EvbeLio.ED.Web {
    public partial class CalificacionEvaluacionDetFltUC {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlCodIndicador;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.DataGrid dgCalificacionEvaluacionDetFlt;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.DropDownList ddlCodCalificacion;
    }
}
