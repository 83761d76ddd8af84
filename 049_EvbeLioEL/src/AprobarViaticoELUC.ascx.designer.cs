namespace EvbeLio.EL
{
    public partial class AprobarViaticoELUC
    {
        protected global::AjaxControlToolkit.Accordion Accordion1;

        protected global::AjaxControlToolkit.AccordionPane AccordionPane1;

        protected global::EvbeLio.EL.SolicitudViaticoVerUC ucSolicitudViatico;

        protected global::AjaxControlToolkit.AccordionPane AccordionPane2;

        protected global::System.Web.UI.WebControls.RadioButtonList rbAprobarRechazar;

        protected global::System.Web.UI.WebControls.Label lblMotivoRechazo;

        protected global::System.Web.UI.WebControls.DropDownList ddlMotivoRechazo;

        protected global::System.Web.UI.WebControls.TextBox txtObservaciones;

        protected global::System.Web.UI.WebControls.Button btnAceptar;

        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
