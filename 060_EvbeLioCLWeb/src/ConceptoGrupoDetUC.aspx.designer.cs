namespace EvbeLio.CL.Web
{
    public partial class ConceptoGrupoDetUC
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.CheckBoxList chklstConceptoGrupo;
        protected System.Web.UI.WebControls.Button btnAceptar;
    }
}
