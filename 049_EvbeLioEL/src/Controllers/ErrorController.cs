/*
 * Serves the shared "Error" view for the General error action.
 */
using System.Web.Mvc;

namespace EvbeLio.EL.Controllers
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
