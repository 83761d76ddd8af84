/*
 * Binds any LsSel list to a DropDownList by copying its data source, text field and value field,
 * then calling DataBind.
 */
namespace EvbeLio.ED.Web
{
	#region

    using System.Web.UI.WebControls;

    using EVROLIN.HG.BD;

	#endregion

	public static class UtilUC
    {
        public static void CargarLista(DropDownList ddl, LsSel lsSel)
        {
            ddl.DataSource = lsSel.DataSource;
            ddl.DataTextField = lsSel.DataTextField;
            ddl.DataValueField = lsSel.DataValueField;
            ddl.DataBind();
        }
    }
}
