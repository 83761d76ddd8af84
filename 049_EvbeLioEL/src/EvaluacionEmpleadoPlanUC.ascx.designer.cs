namespace EvbeLio.EL
{
    public partial class EvaluacionEmpleadoPlanUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtEvaluacion;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlGrupo;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipo;
        protected global::System.Web.UI.WebControls.DropDownList ddlAtributo;
        protected global::System.Web.UI.WebControls.TextBox txtPuntajeAtributo;
        protected global::System.Web.UI.WebControls.TextBox txtFechaElaboracion;
        protected global::System.Web.UI.WebControls.TextBox txtAcciones;
        protected global::System.Web.UI.WebControls.Button btnGuardar;
        protected global::System.Web.UI.WebControls.Button btnEliminar;
        protected global::System.Web.UI.WebControls.Button btnVolver;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
