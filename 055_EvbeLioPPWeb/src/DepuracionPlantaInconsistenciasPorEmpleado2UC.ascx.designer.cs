namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaInconsistenciasPorEmpleado2UC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodProceso;

        protected global::System.Web.UI.WebControls.TextBox txtProceso;

        protected global::System.Web.UI.WebControls.TextBox txtCodDependencia;

        protected global::System.Web.UI.WebControls.TextBox txtDependencia;

        protected global::System.Web.UI.WebControls.Panel Depuracion;

        protected global::System.Web.UI.WebControls.TextBox txtCodDependenciaReportado;

        protected global::System.Web.UI.WebControls.TextBox txtDependenciaReportada;

        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;

        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;

        protected global::System.Web.UI.WebControls.Panel pnlColumnas;

        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoDepuracion;

        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoFinal;

        protected global::System.Web.UI.WebControls.Panel pnlInfoInexistente;

        protected global::System.Web.UI.WebControls.DropDownList ddlMotivo;

        protected global::System.Web.UI.WebControls.Panel pnlOtros;

        protected global::System.Web.UI.WebControls.TextBox txtOtros;

        protected global::System.Web.UI.WebControls.TextBox txtObservacionEntidad;

        protected global::System.Web.UI.WebControls.TextBox txtObservacionRector;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
