// Stand-in for AjaxControlToolkit (not served here): a calendar pop-up bound to a text box, and an accordion of panes,
// as plain server controls with the members EL's user controls use; the client-side behaviour is not reproduced.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
    }

    public class Accordion : WebControl
    {
        public int SelectedIndex { get; set; }
    }

    public class AccordionPane : WebControl
    {
    }
}
