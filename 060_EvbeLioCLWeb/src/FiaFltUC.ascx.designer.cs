namespace EvbeLio.CL.Web
{
    public partial class FiaFltUC
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodo;
        protected System.Web.UI.WebControls.DropDownList ddlMes;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipoPlanilla;
        protected System.Web.UI.WebControls.DropDownList ddlCodTipo;
        protected System.Web.UI.WebControls.DropDownList ddlCodModo;
        protected System.Web.UI.WebControls.DropDownList ddlCodEsquemaGrupo;
        protected System.Web.UI.WebControls.DropDownList ddlCodGrupoProcedencia;
        protected System.Web.UI.WebControls.DropDownList ddlCodEstado;
        protected System.Web.UI.WebControls.CheckBox chkPlanillaAdicional;
        protected System.Web.UI.WebControls.Panel pnlPeriodoProceso;
        protected System.Web.UI.WebControls.TextBox txtPeriodoFormulario;
        protected System.Web.UI.WebControls.TextBox txtPeriodoSecFormulario;
        protected System.Web.UI.WebControls.Button btnPeriodoSecFormulario;
        protected System.Web.UI.WebControls.Button btnGenerar;
        protected System.Web.UI.WebControls.Button btnAplicarEstado;
    }
}
