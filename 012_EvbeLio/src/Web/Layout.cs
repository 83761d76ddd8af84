/*
 * Loads a user control into pnlUserControl. Its virtual path comes from the model's Url property,
 * read by reflection, so any model type that exposes Url can drive the layout.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace EvbeLio.Web
{
    public class Layout : System.Web.Mvc.ViewUserControl
    {
        protected HtmlForm HumanoLayout;

        protected Panel pnlUserControl;

        protected void Page_Load(object sender, EventArgs e)
        {
            Type type = this.Model.GetType();
            System.Reflection.PropertyInfo prop = type.GetProperty("Url");
            var url = prop.GetValue(this.Model);

            pnlUserControl.Controls.Add(LoadControl(url.ToString()));
        }
    }


}
