namespace EvbeLio.CL.Web
{
    public partial class EsquemaFltUC
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEsquema;
        protected System.Web.UI.WebControls.TextBox txtEsquema;
        protected System.Web.UI.WebControls.DropDownList ddlTipoEsquema;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
    }
}
