namespace EvbeLio.PE.Web
{
    public partial class GestionarPrestacionUC
    {
        protected EncabezadoPrestacionUC ucEncabezado;
        protected global::System.Web.UI.WebControls.TextBox txtEstadoPrestacion;
        protected global::System.Web.UI.WebControls.Label lblResultadoDallara;
        protected global::System.Web.UI.WebControls.TextBox txtResultadoDallara;
        protected global::System.Web.UI.WebControls.TextBox txtObservacionGALBEDEX;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIngreso;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRetiro;
        protected global::System.Web.UI.WebControls.TextBox txtTotalPeriodo;
        protected global::System.Web.UI.WebControls.TextBox txtTotalSalarioBase;
        protected global::System.Web.UI.WebControls.Panel pnlUsuarioAsignado;
        protected global::System.Web.UI.WebControls.TextBox txtCodUsuarioAsignado;
        protected global::System.Web.UI.WebControls.Button btnUsuarioAsignado;
        protected global::System.Web.UI.WebControls.TextBox txtUsuarioAsignado;
        protected global::System.Web.UI.WebControls.Button btnGuardar;
        protected global::System.Web.UI.WebControls.Panel pnlValidacionDocumentacion;
        protected global::System.Web.UI.WebControls.LinkButton lnkValidacionDocumentacion;
        protected global::System.Web.UI.WebControls.Panel pnlGestion;
        protected global::System.Web.UI.WebControls.LinkButton lnkHistoriaSalarial;
        protected global::System.Web.UI.WebControls.LinkButton lnkInsertarDescuentos;
        protected global::System.Web.UI.WebControls.LinkButton lnkConsultarCesantias;
        protected global::System.Web.UI.WebControls.LinkButton lnkInsertarTiempoServicio;
        protected global::System.Web.UI.WebControls.LinkButton lnkInsertarFactorSalarial;
        protected global::System.Web.UI.WebControls.LinkButton lnkRespuesta;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
