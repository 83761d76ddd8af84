namespace EvbeLio.PP.Web
{
    public partial class DepuracionPlantaUC
    {
        protected global::System.Web.UI.WebControls.HiddenField hdCodDepuracionProceso;
        protected global::System.Web.UI.WebControls.TextBox txtCodProceso;
        protected global::System.Web.UI.WebControls.TextBox txtDescripcion;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipoProceso;
        protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
        protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
        protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
        protected global::System.Web.UI.WebControls.TextBox txtFechaCorte;
        protected global::System.Web.UI.WebControls.TextBox txtFechaReporte;
        protected global::System.Web.UI.WebControls.TextBox txtFechaRevision;
        protected global::System.Web.UI.WebControls.Panel pnlBloquearComprobante;
        protected global::System.Web.UI.WebControls.CheckBox chkEsRestrictivo;
        protected global::System.Web.UI.WebControls.Panel pnlPasosValidacion;
        protected global::System.Web.UI.WebControls.CheckBox chkSeleccionaTodoPasos;
        protected global::System.Web.UI.WebControls.CheckBoxList chkListPasos;
        protected global::System.Web.UI.WebControls.Label lblCriterios;
        protected global::System.Web.UI.WebControls.Panel pnlInfoPersonal;
        protected global::System.Web.UI.WebControls.CheckBox chkSeleccionaTodoPersonal;
        protected global::System.Web.UI.WebControls.CheckBoxList chkListPersonal;
        protected global::System.Web.UI.WebControls.Panel pnlInfoLaboralActual;
        protected global::System.Web.UI.WebControls.CheckBox chkSeleccionaTodoLaboral;
        protected global::System.Web.UI.WebControls.CheckBoxList chkListLaboral;
        protected global::System.Web.UI.WebControls.Panel pnlInfoLaboralHistoria;
        protected global::System.Web.UI.WebControls.CheckBox chkSeleccionaTodoLaboralHistoria;
        protected global::System.Web.UI.WebControls.CheckBoxList chkListLaboralHistoria;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
    }
}
