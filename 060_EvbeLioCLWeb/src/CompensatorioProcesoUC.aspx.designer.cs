namespace EvbeLio.CL.Web
{
    public partial class CompensatorioProcesoUC
    {
        protected System.Web.UI.WebControls.DropDownList ddlAnio;
        protected System.Web.UI.WebControls.DropDownList ddlMes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
    }
}
