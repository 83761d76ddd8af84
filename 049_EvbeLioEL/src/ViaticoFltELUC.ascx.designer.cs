namespace EvbeLio.EL
{
    public partial class ViaticoFltELUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodSolicitudViatico;

        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;

        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;

        protected global::System.Web.UI.WebControls.DropDownList ddlTipoRubro;

        protected global::System.Web.UI.WebControls.TextBox txtCodDependencia;

        protected global::System.Web.UI.WebControls.TextBox txtDependencia;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnDependencia;

        protected global::System.Web.UI.WebControls.DropDownList ddlProcesoTarea;

        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;

        protected global::System.Web.UI.WebControls.DropDownList ddlVigencia;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected global::System.Web.UI.WebControls.DataGrid dgViatico;
    }
}
