/*
 * Wraps one link button, exposing its text and CSS class, and re-raises its click as UC_lkb_Click
 * with the user control as sender.
 */
using System;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class LinkButtonUC : System.Web.UI.UserControl
    {
        public string Text
        {
            get
            {
                return lkb.Text.Trim();
            }
            set
            {
                lkb.Text = value;
            }
        }

        public string CssClass
        {
            get
            {
                return lkb.CssClass;
            }
            set
            {
                lkb.CssClass = value;
            }
        }

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public event Action<object, EventArgs> UC_lkb_Click;

        protected void lkb_Click(object sender, EventArgs e)
        {
            // With no subscriber the click is simply ignored.
            if (UC_lkb_Click != null)
                UC_lkb_Click(this, e);
        }
    }
}
