namespace EvbeLio.CL.Web
{
    public partial class EsquemaUC
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.HiddenField hdCodEsquema;
        protected System.Web.UI.WebControls.TextBox txtEsquema;
        protected System.Web.UI.WebControls.DropDownList ddlTipoEsquema;
        protected System.Web.UI.WebControls.Button btnAceptar;
    }
}
