/*
 * Sends the site root on to ~/Default.aspx and serves About and Contact pages, each with a fixed
 * ViewBag message.
 */
using System.Web.Mvc;

namespace EvbeLio.EL.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            // With endResponse true the response ends here, so the View() below is never sent.
            Response.Redirect("~/Default.aspx", true);
            return View();
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
    }
}
