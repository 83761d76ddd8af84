namespace EvbeLio.SS.Web
{
    public partial class EntidadProgramaSaludFltUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtEntidadProgramaSalud;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
    }
}
