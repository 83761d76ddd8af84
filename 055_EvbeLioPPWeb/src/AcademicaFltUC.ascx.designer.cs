namespace EvbeLio.PP.Web
{
    public partial class AcademicaFltUC
    {
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodTipoEstudio;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodModalidadAcademica;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodAreaConocimiento;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodNivelEducacion;
        protected global::System.Web.UI.WebControls.TextBox txtPrograma;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
    }
}
