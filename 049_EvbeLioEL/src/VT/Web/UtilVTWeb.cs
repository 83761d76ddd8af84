using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EvbeLio.VT.Web
{
    /// <summary>Helpers of the travel-allowance (viáticos) screens.</summary>
    public static class UtilVTWeb
    {
        /// <summary>Binds a drop-down or list box to the source, text column and value column the LsSel provides.</summary>
        public static void CargarLista(ListControl lista, LsSel l)
        {
            lista.DataSource = l.DataSource;
            lista.DataTextField = l.DataTextField;
            lista.DataValueField = l.DataValueField;
            lista.DataBind();
        }
    }
}
