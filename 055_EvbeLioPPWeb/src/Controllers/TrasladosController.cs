/*
 * A controller whose Index and GET-only Filtro actions each return their default view without a
 * model.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.PP.Web.Controllers
{
    public class TrasladosController : Controller
    {
        // GET: Traslados
        public ActionResult Index()
        {
            return View();
        }
        [HttpGet]
        public ActionResult Filtro()
        {
            return View();
        }
    
    }
}
