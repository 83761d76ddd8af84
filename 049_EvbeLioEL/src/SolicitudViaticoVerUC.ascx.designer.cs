namespace EvbeLio.EL
{
    public partial class SolicitudViaticoVerUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtTipoSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtModoSolicitud;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.Panel pnlInfoEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtFechaNacimiento;
        protected global::System.Web.UI.WebControls.TextBox txtGrado;
        protected global::System.Web.UI.WebControls.Label lblBasico;
        protected global::System.Web.UI.WebControls.TextBox txtBasico;
        protected global::System.Web.UI.WebControls.TextBox txtDependencia;
        protected global::System.Web.UI.WebControls.TextBox txtCentroCosto;
        protected global::System.Web.UI.WebControls.TextBox txtCargo;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroCelular;
        protected global::System.Web.UI.WebControls.Label lblFechaIniContrato;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIniContrato;
        protected global::System.Web.UI.WebControls.Label lblFechaFinContrato;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFinContrato;
        protected global::System.Web.UI.WebControls.Label lblNumeroContrato;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroContrato;
        protected global::System.Web.UI.WebControls.Panel pnlAgregarOrigenDestino;
        protected global::System.Web.UI.WebControls.GridView gvOrigenDestino;
        protected global::System.Web.UI.WebControls.Label lblObjetoGasto;
        protected global::System.Web.UI.WebControls.TextBox txtObjetoGasto;
        protected global::System.Web.UI.WebControls.Label lblObjetoGastoOtro;
        protected global::System.Web.UI.WebControls.TextBox txtObjetoGastoOtro;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtHoraIni;
        protected global::System.Web.UI.WebControls.TextBox txtMinutosIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtHoraFin;
        protected global::System.Web.UI.WebControls.TextBox txtMinutosFin;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroDias;
        protected global::System.Web.UI.WebControls.Label lblNumeroMemorando;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroMemorando;
        protected global::System.Web.UI.WebControls.Panel pnlAgregarTipoViatico;
        protected global::System.Web.UI.WebControls.GridView gvTipoViatico;
        protected global::System.Web.UI.WebControls.Panel pnlTipoRubro;
        protected global::System.Web.UI.WebControls.TextBox txtTipoRubro;
        protected global::System.Web.UI.WebControls.Label lblNumeroCDP;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroCDP;
        protected global::System.Web.UI.WebControls.Label lblRutaTerrestre;
        protected global::System.Web.UI.WebControls.TextBox txtRutaTerrestre;
        protected global::System.Web.UI.WebControls.Label lblValorDia;
        protected global::System.Web.UI.WebControls.TextBox txtValorDia;
        protected global::System.Web.UI.WebControls.TextBox txtTotalViatico;
        protected global::System.Web.UI.WebControls.Panel pnlGastosReconocidos;
        protected global::System.Web.UI.WebControls.ListBox lstGastoAsignado;
        protected global::System.Web.UI.WebControls.TextBox txtObservaciones;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
