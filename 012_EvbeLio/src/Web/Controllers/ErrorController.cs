/*
 * Renders the shared "Error" view for the General action, with no model.
 */
using System.Web.Mvc;

namespace EvbeLio.Web.Controllers
{
    public class ErrorController : Controller
    {
        // GET: Error
        public ActionResult General()
        {
            return View("Error");
        }
    }
}
