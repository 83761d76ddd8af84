namespace EvbeLio.PE.Web
{
    public partial class NominasHistoricasFltUC
    {
        protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        protected global::System.Web.UI.WebControls.TextBox txtCodConcepto;

        protected global::System.Web.UI.WebControls.Button btnConcepto;

        protected global::System.Web.UI.WebControls.TextBox txtConcepto;

        protected global::System.Web.UI.WebControls.TextBox txtAnio;

        protected global::System.Web.UI.WebControls.DropDownList ddlMes;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblCantidadNominasAtras;

        protected global::System.Web.UI.WebControls.DropDownList ddlCantidaNominasAtras;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.Button btnVolver;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
