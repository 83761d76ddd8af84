namespace EVROLIN.HG.Web
{
    public partial class FiltroEstandarUC
    {
        protected global::System.Web.UI.WebControls.Label lblMensajes;

        protected global::System.Web.UI.WebControls.HiddenField HG_FiltroEstandarAmpliado;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl panelExpandible;

        protected global::System.Web.UI.WebControls.GridView gvFiltro;

        protected global::System.Web.UI.WebControls.Panel pnlMensajeFiltro;
    }
}
