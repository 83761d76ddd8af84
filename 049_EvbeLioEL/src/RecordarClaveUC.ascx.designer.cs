namespace EvbeLio.EL
{
    public partial class RecordarClaveUC
    {
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Button btnRegresar;
        protected global::System.Web.UI.WebControls.TextBox txtClave1;
        protected global::System.Web.UI.WebControls.TextBox txtClave2;
        protected global::System.Web.UI.WebControls.Label lblMensaje;
        protected global::System.Web.UI.WebControls.Label lblTitulo;
        protected global::System.Web.UI.WebControls.Image ImgLogoEntidad;
    }
}
