/*
 * A user control with no behavior of its own: OnInit wires an empty Page_Load handler to Load
 * before calling base.OnInit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.Web
{
    public abstract class PanelInferiorUC : System.Web.UI.UserControl
    {
        private void Page_Load(object sender, EventArgs e)
        {

        }
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }


        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }



    }
}
