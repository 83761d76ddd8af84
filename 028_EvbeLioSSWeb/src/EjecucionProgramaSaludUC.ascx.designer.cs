namespace EvbeLio.SS.Web
{
    public partial class EjecucionProgramaSaludUC
    {
        protected global::System.Web.UI.WebControls.TextBox txtCodEjecucionProgramaSalud;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoEntidad;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodProgramaSalud;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleadoResponsable;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleadoResponsable;
        protected global::System.Web.UI.WebControls.CheckBox chkParticipanNoAfiliados;
        protected global::System.Web.UI.WebControls.CheckBox chkParticipanBeneficiarios;
        protected global::System.Web.UI.WebControls.CheckBox chkParticipanAfiliados;
        protected global::System.Web.UI.WebControls.TextBox txtObs;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEntidadProgramaSalud;
        protected global::System.Web.UI.WebControls.Button btnNuevo;
        protected global::System.Web.UI.WebControls.DataGrid dgParticipanteFlt;
        protected global::System.Web.UI.WebControls.HiddenField hdCodEjecucionProgramaSalud;
        protected global::System.Web.UI.WebControls.HiddenField hdCodProgramaSalud;
    }
}
