namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaGestionarCronogramaUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodProcesoDeDepuracion;

        protected global::System.Web.UI.WebControls.TextBox txtDescripcionDelProcesoDeDepuracion;

        protected global::System.Web.UI.WebControls.TextBox txtFechaCorte;

        protected global::System.Web.UI.WebControls.TextBox txtFechaInicio;

        protected global::System.Web.UI.WebControls.TextBox txtFechaReporte;

        protected global::System.Web.UI.WebControls.TextBox txtFechaRevision;

        protected global::System.Web.UI.WebControls.TextBox txtFechaCierre;

        protected global::System.Web.UI.WebControls.RadioButtonList RadioButtonList1;

        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected global::System.Web.UI.WebControls.Button btnGuardar;

        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
    }
}
