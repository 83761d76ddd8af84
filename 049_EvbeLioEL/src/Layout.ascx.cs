/*
 * Hosts a view by reading the Model's "Url" property through reflection and loading the user
 * control at that path into pnlUserControl.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Web.Mvc;
    using System.Web.UI.WebControls;

    public class Layout : System.Web.Mvc.ViewUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlForm HumanoLayout;
        protected Panel pnlUserControl;

        protected void Page_Load(object sender, EventArgs e)
        {
            var modelType = Model.GetType();
            // If the model has no public "Url" property, GetProperty returns null and the next
            // line throws.
            var urlProperty = modelType.GetProperty("Url");
            this.pnlUserControl.Controls.Add(LoadControl(urlProperty.GetValue(Model).ToString())); // Carga la vista que tiene el modelo
        }
    }
}
