namespace EvbeLio.EL
{

    public partial class LegalizacionViaticoELUC
    {
        protected global::AjaxControlToolkit.CalendarExtender CaltxtFecha;
        protected global::AjaxControlToolkit.Accordion Accordion1;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane1;
        protected SolicitudViaticoVerUC ucSolicitudViatico;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane2;
        protected global::System.Web.UI.WebControls.TextBox txtFecha;
        protected global::System.Web.UI.WebControls.TextBox txtValor;
        protected global::System.Web.UI.WebControls.Label lblValorReintegro;
        protected global::System.Web.UI.WebControls.TextBox txtValorReintegro;
        protected global::System.Web.UI.WebControls.TextBox txtVlrTerrestre;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.TextBox txtAcIndex;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane3;
        protected global::System.Web.UI.WebControls.DropDownList ddlDocumento;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile flArchivo;
        protected global::System.Web.UI.WebControls.Button btnAgregar;
        protected global::System.Web.UI.WebControls.DataGrid dgDocumentos;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
