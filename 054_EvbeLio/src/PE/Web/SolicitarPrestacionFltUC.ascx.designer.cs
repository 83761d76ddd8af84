namespace EvbeLio.PE.Web
{
    public partial class SolicitarPrestacionFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        protected global::System.Web.UI.WebControls.TextBox txtFechaSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRadicacionNURF;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroRadicacionNURF;
        protected global::System.Web.UI.WebControls.DropDownList ddlGenericoPrestacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlPrestacionPrincipal;
        protected global::System.Web.UI.WebControls.DropDownList ddlClasificacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstadoPrestacion;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
