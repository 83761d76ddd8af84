namespace EvbeLio.PE.Web
{
    public partial class HistoricoPrestacionUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIngreso;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRetiro;
        protected global::System.Web.UI.WebControls.TextBox txtNombramientoFecha;
        protected global::System.Web.UI.WebControls.TextBox txtNombramientoNumero;
        protected global::System.Web.UI.WebControls.TextBox txtPosesionFecha;
        protected global::System.Web.UI.WebControls.TextBox txtPosesionNumero;
        protected global::System.Web.UI.WebControls.TextBox txtCodEntidad;
        protected global::System.Web.UI.WebControls.Button btnEntidad;
        protected global::System.Web.UI.WebControls.TextBox txtEntidad;
        protected global::System.Web.UI.WebControls.TextBox txtTiempoTotal;
        protected global::System.Web.UI.WebControls.TextBox txtTiempoAusencias;
        protected global::System.Web.UI.WebControls.TextBox txtTiempoLaborado;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
