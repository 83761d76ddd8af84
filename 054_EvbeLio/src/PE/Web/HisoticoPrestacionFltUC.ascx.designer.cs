namespace EvbeLio.PE.Web
{
    public partial class HistoricoPrestacionFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtCodEntidad;
        protected global::System.Web.UI.WebControls.Button btnEntidad;
        protected global::System.Web.UI.WebControls.TextBox txtEntidad;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
