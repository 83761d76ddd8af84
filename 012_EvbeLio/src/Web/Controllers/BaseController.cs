/*
 * Gives controllers a base that requires authorization and builds a database engine from the
 * session's certificate on first use. Requests without a certificate are redirected to the default
 * page. Result messages are copied from TempData into ViewBag before each action, and unhandled
 * exceptions also end in that redirect.
 */
using EVROLIN.HG.Comun;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.Web.Controllers
{
    [Authorize]
    public class BaseController : Controller
    {
        /// <summary>
        /// Instancia de BD
        /// </summary>
        private EVROLIN.HG.BD.Motor motor;
        /// <summary>
        /// Instancia de BD
        /// </summary>
        protected EVROLIN.HG.BD.Motor Motor
        {
            get
            {
                // The engine is built lazily, once per controller instance, and stays null while
                // the session holds no certificate, which the action filter below treats as not
                // logged in.
                if (motor == null && Session["Certificado"] != null)
                {
                    motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
                }
                return motor;
            }
        }

        protected const int MENSAJE_EXITOSO = 1;
        protected const int MENSAJE_INFO = 2;
        protected const int MENSAJE_ADVERTENCIA = 3;
        protected const int MENSAJE_ERROR = 4;

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Setting Result here cancels the action, but the message copying below still runs.
            if (Motor == null)
                filterContext.Result = new RedirectResult("~/Default.aspx");

            if (TempData["MENSAJE_RESULTADO_TIPO"] != null)
            {
                ViewBag.MENSAJE_RESULTADO_TIPO = TempData["MENSAJE_RESULTADO_TIPO"];
            }
            if (TempData["MENSAJE_RESULTADO_TEXTO"] != null)
            {
                ViewBag.MENSAJE_RESULTADO_TEXTO = TempData["MENSAJE_RESULTADO_TEXTO"];
            }
        }

        protected override void OnException(ExceptionContext filterContext)
        {
            base.OnException(filterContext);
            // Only exceptions that no earlier handler has marked as handled are swallowed and
            // turned into the redirect.
            if (!filterContext.ExceptionHandled)
            {
                filterContext.Result = new RedirectResult("~/Default.aspx");
                filterContext.ExceptionHandled = true;
            }
        }


        public PartialViewResult MensajeValidacion()
        {
            return PartialView("~/Views/Base/MensajeValidacion.cshtml");
        }
    }
}
