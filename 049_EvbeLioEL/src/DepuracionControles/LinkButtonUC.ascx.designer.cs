// The controls of LinkButtonUC.ascx that its code-behind uses (the designer file is not in the first commit;
// types as in the same control's markup in 055's EvbeLio/PP/DepuracionControles).
namespace EvbeLio.EL.DepuracionControles
{
    public partial class LinkButtonUC
    {
        protected global::System.Web.UI.WebControls.LinkButton lkb;
    }
}
