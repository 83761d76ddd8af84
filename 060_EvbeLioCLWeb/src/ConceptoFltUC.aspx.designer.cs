namespace EvbeLio.CL.Web
{
    public partial class ConceptoFltUC
    {
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.DropDownList ddlTipoConcepto;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
        protected System.Web.UI.WebControls.TextBox txtNuevoCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtNuevoConcepto;
        protected System.Web.UI.WebControls.HiddenField hdnCodConceptoOriginal;
        protected System.Web.UI.WebControls.HiddenField hdnTriggerPostback;
    }
}
