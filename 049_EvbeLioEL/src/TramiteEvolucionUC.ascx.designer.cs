namespace EvbeLio.EL
{
    public partial class TramiteEvolucionUC
    {
        protected global::System.Web.UI.WebControls.DataGrid dgEvolucion;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
