namespace EvbeLio.Web
{
    public partial class ArchivoVer
    {
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
