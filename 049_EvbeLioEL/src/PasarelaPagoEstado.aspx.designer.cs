namespace EvbeLio.EL
{
    public partial class PasarelaPagoEstado
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
