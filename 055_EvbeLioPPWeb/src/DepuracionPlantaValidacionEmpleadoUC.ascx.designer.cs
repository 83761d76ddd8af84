namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaValidacionEmpleadoUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodProceso;
        protected global::System.Web.UI.WebControls.TextBox txtProceso;
        protected global::System.Web.UI.WebControls.TextBox txtCodDependencia;
        protected global::System.Web.UI.WebControls.TextBox txtDependencia;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoFuncionario;
        protected global::System.Web.UI.WebControls.Panel pnlColumnasPersonal;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblEmpleado;
        protected global::System.Web.UI.WebControls.Panel pnlGridFamiliar;
        protected global::System.Web.UI.WebControls.DataGrid dgFamiliar;
        protected global::System.Web.UI.WebControls.Panel pnlFamiliar;
        protected global::System.Web.UI.WebControls.Panel pnlColumnasFamiliar;
        protected global::System.Web.UI.WebControls.Button btnVolverFamiliar;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblFamiliar;
        protected global::System.Web.UI.WebControls.Panel pnlColumnasLaboralActual;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblLaboralActual;
        protected global::System.Web.UI.WebControls.Panel pnlGridLaboralHistoria;
        protected global::System.Web.UI.WebControls.DataGrid dgLaboralHistoria;
        protected global::System.Web.UI.WebControls.Panel pnlLaboralHistoria;
        protected global::System.Web.UI.WebControls.Panel pnlColumnasLaboralHistoria;
        protected global::System.Web.UI.WebControls.Button btnVolverLaboralHistoria;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblLaboralHistoria;
        protected global::System.Web.UI.WebControls.TextBox txtObservacionesFuncionario;
        protected global::System.Web.UI.WebControls.TextBox txtObservacionesEntidad;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoEntidad;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.TextBox txtidTAB;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
