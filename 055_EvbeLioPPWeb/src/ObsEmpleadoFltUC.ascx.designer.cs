namespace EvbeLio.PP.Web
{
	public partial class ObsEmpleadoFltUC
	{
		protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
		protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
		protected global::System.Web.UI.WebControls.TextBox txtObsEmpleadoFecha;
		protected global::System.Web.UI.WebControls.DropDownList ddlCodObsEmpleadoTipo;
		protected global::System.Web.UI.WebControls.TextBox txtCodEmpleadoResponsable;
		protected global::System.Web.UI.WebControls.Button btnCodEmpleadoResponsable;
		protected global::System.Web.UI.WebControls.TextBox txtEmpleadoResponsable;
		protected global::System.Web.UI.WebControls.Button btnBuscar;
		protected global::System.Web.UI.WebControls.Label lblMensajes;
		protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
		protected global::EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;
	}
}
