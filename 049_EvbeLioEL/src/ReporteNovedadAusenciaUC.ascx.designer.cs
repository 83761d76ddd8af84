namespace EvbeLio.EL
{
    public partial class ReporteNovedadAusenciaUC
    {
        protected global::AjaxControlToolkit.CalendarExtender CaltxtFechaIni;
        protected global::AjaxControlToolkit.CalendarExtender CaltxtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtCodSolicitudViatico;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoSolicitud;
        protected global::System.Web.UI.WebControls.DropDownList ddlModoSolicitud;
        protected global::System.Web.UI.WebControls.Label lblSolicitudViaticoRef;
        protected global::System.Web.UI.WebControls.TextBox txtCodSolicitudViaticoRef;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtFechaNacimiento;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroCelular;
        protected global::System.Web.UI.WebControls.TextBox txtCargo;
        protected global::System.Web.UI.WebControls.TextBox txtGrado;
        protected global::System.Web.UI.WebControls.TextBox txtDependencia;
        protected global::System.Web.UI.WebControls.Label lblFechaIniContrato;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIniContrato;
        protected global::System.Web.UI.WebControls.Label lblFechaFinContrato;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFinContrato;
        protected global::System.Web.UI.WebControls.Label lblNumeroContrato;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroContrato;
        protected global::System.Web.UI.WebControls.Label lblBasico;
        protected global::System.Web.UI.WebControls.TextBox txtBasico;
        protected global::System.Web.UI.WebControls.DropDownList ddlPais;
        protected global::System.Web.UI.WebControls.Label lblDepartamento;
        protected global::System.Web.UI.WebControls.DropDownList ddlDepartamento;
        protected global::System.Web.UI.WebControls.Label lblCiudad;
        protected global::System.Web.UI.WebControls.DropDownList ddlCiudad;
        protected global::System.Web.UI.WebControls.DropDownList ddlObjetoGasto;
        protected global::System.Web.UI.WebControls.Label lblObjetoGastoOtro;
        protected global::System.Web.UI.WebControls.TextBox txtObjetoGastoOtro;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroDias;
        protected global::System.Web.UI.WebControls.Label lblNumeroMemorando;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroMemorando;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoTransporte;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoRubro;
        protected global::System.Web.UI.WebControls.Label lblNumeroCDP;
        protected global::System.Web.UI.WebControls.TextBox txtNumeroCDP;
        protected global::System.Web.UI.WebControls.TextBox txtRutaTerrestre;
        protected global::System.Web.UI.WebControls.TextBox txtValorTerrestre;
        protected global::System.Web.UI.WebControls.TextBox txtValorDia;
        protected global::System.Web.UI.WebControls.TextBox txtTotalViatico;
        protected global::System.Web.UI.WebControls.ListBox lstGasto;
        protected global::System.Web.UI.WebControls.Button btnAdicionar;
        protected global::System.Web.UI.WebControls.Button btnEliminar;
        protected global::System.Web.UI.WebControls.ListBox lstGastoAsignado;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
