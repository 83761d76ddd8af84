namespace EvbeLio.EL
{
    public partial class RecordarClave
    {
        protected global::System.Web.UI.WebControls.Label lblTitulo;
        protected global::System.Web.UI.WebControls.Label lblInstrucciones;
        protected global::System.Web.UI.WebControls.Label lblMensaje;
        protected global::System.Web.UI.WebControls.Image imgEntidad;
    }
}
