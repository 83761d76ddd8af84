/*
 * Code-behind of a filter user control that implements IUserControlFiltro; its only method,
 * Page_Load, is empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;

namespace EvbeLio.Web
{
    public partial class PeticionFltUC : System.Web.UI.UserControl, EVROLIN.HG.Web.IUserControlFiltro
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
