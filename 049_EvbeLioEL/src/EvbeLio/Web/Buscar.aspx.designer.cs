namespace EvbeLio.Web
{
    public partial class Buscar
    {
        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.TextBox txtFiltro;

        protected global::System.Web.UI.WebControls.Button btnBuscar;

        protected global::System.Web.UI.WebControls.Button btnCerrar;

        protected global::System.Web.UI.WebControls.DataGrid dtgBuscar;
    }
}
