namespace EvbeLio.EL
{
    public partial class PrestacionEconomicaELFltUC
    {
        protected global::AjaxControlToolkit.CalendarExtender ctxtFechaSolicitud;
        protected global::AjaxControlToolkit.CalendarExtender ctxtFechaRadicacionNURF;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRadicacionNURF;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroRadicacionNURF;
        protected global::System.Web.UI.WebControls.DropDownList ddlGenericoPrestacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrestacionPrincipal;
        protected global::System.Web.UI.WebControls.DropDownList ddlClasificacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoPrestacion;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.DataGrid dgSolicitarPrestacion;
    }
}
