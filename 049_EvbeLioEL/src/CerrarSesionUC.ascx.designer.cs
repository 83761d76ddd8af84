namespace EvbeLio.EL
{
    public abstract partial class CerrarSesionUC
    {
        protected global::System.Web.UI.WebControls.Button btnCerrar;
    }
}
