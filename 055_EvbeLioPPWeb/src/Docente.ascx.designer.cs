namespace EvbeLio.PP.Web
{
    public partial class DocenteUC
    {
        protected global::System.Web.UI.WebControls.HiddenField hdNumVinculacion;
        protected global::System.Web.UI.WebControls.Panel pnlMensajeEncabezado;
        protected global::System.Web.UI.WebControls.HiddenField hdEsPortabilidad;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.Button btnEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected global::System.Web.UI.WebControls.Panel pnlNuevosCampos;
        protected global::System.Web.UI.WebControls.DropDownList ddlEsFallo;
        protected global::System.Web.UI.WebControls.DropDownList ddlNormaVinculacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegimenPensiones;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegimenCesantiasFMG;
        protected global::System.Web.UI.WebControls.DropDownList ddlConPasivoFMG;
        protected global::System.Web.UI.WebControls.DropDownList ddlTipovinculacion;
        protected global::System.Web.UI.WebControls.DropDownList ddlSituadoFiscal;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegimenPension;
        protected global::System.Web.UI.WebControls.DropDownList ddlRegimenCesantia;
        protected global::System.Web.UI.WebControls.DropDownList ddlConPasivo;
        protected global::System.Web.UI.WebControls.TextBox txtCesantiasPagadas;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.Panel pnlMensajePie;
    }
}
