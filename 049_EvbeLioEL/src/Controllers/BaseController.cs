/*
 * Serves as the base for authorized MVC controllers: it gives each action a Motor built from the
 * session's Certificado and redirects to Default.aspx when there is none. Before each action it
 * moves result messages from TempData into ViewBag and seeds the session date formats. Unhandled
 * exceptions also redirect to Default.aspx. MostrarMensajes turns an exception, or the messages
 * gathered in Mensajes, into one ExcepcionGeneral and stores it in TempData for the next view.
 */
using EvbeLio.EL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Controllers
{
    [Authorize]
    public class BaseController : Controller
    {
        protected const int MENSAJE_EXITOSO = 1;
        protected const int MENSAJE_INFO = 2;
        protected const int MENSAJE_ADVERTENCIA = 3;
        protected const int MENSAJE_ERROR = 4;

        /// <summary>
        /// Built at most once per controller instance; while the session has no Certificado it
        /// stays null, so each later read tries again.
        /// </summary>
        private Motor motor;
        protected Motor Motor
        {
            get
            {
                if (motor == null && Session["Certificado"] != null)
                {
                    motor = new Motor((Certificado)Session["Certificado"]);
                }
                return motor;
            }
        }

        private ExcepcionGeneral _Mensajes;
        protected ExcepcionGeneral Mensajes
        {
            get
            {
                if (_Mensajes == null) _Mensajes = new ExcepcionGeneral();
                // EsUI is set on every read, which tells MostrarMensajes not to merge this
                // collector into itself.
                _Mensajes.EsUI = true;
                return _Mensajes;
            }
        }

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Setting Result skips the action, but the TempData and format steps below still run.
            if (Motor == null)
                filterContext.Result = new RedirectResult("~/Default.aspx");

            // TempData values outlive a redirect, so a result set by the previous request reaches
            // this view through ViewBag.
            if (TempData["MENSAJE_RESULTADO_TIPO"] != null)
                ViewBag.MENSAJE_RESULTADO_TIPO = TempData["MENSAJE_RESULTADO_TIPO"];
            if (TempData["MENSAJE_RESULTADO_TEXTO"] != null)
                ViewBag.MENSAJE_RESULTADO_TEXTO = TempData["MENSAJE_RESULTADO_TEXTO"];

            // Se agregaron las variables de sesion de los formatos de fecha.
            if (Session["Formato"] == null)
                Session["Formato"] = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            // With ShortDatePattern "d/M/yyyy" and ShortTimePattern "h:mm tt", this stores
            // "d/M/yyyy h:mm tt".
            if (Session["FormatoFechaHora"] == null)
                Session["FormatoFechaHora"] = Session["Formato"] + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
        }

        protected override void OnException(ExceptionContext filterContext)
        {
            base.OnException(filterContext);
            if (!filterContext.ExceptionHandled)
            {
                filterContext.Result = new RedirectResult("~/Default.aspx");
                filterContext.ExceptionHandled = true;
            }
        }

        public PartialViewResult MensajeValidacion()
        {
            return PartialView("~/Views/Shared/MensajeValidacion.cshtml");
        }

        public JsonResult LeerConfiguracion(int CodConfiguracion, string ValorDefecto = "")
        {
            // Reads the field directly, because OnActionExecuting has already filled it through
            // the Motor property before any action runs.
            return Json(new { CodConfiguracion, Valor = motor.LeerConfiguracion(CodConfiguracion, ValorDefecto) });
        }

        protected void MostrarMensajes(Exception ex)
        {
            ExcepcionGeneral eg = null;

            if (ex != null)
            {
                // The type must match exactly, so subclasses of ExcepcionGeneral take the else
                // branch and are logged as a generic error.
                if (ex.GetType() == typeof(ExcepcionGeneral))
                {
                    eg = (ExcepcionGeneral)ex;

                    foreach (ExcepcionEntidad mensaje in eg.ObtenerMensajes())
                    {
                        // Only errors that have a Codigo become field-level ModelState errors, and
                        // they are flagged ErrorManejado.
                        if (mensaje.Tipo == ExcepcionTipo.Error && !string.IsNullOrWhiteSpace(mensaje.Codigo))
                        {
                            mensaje.ErrorManejado = true;
                            ModelState.AddModelError(mensaje.Codigo, mensaje.Mensaje);
                        }
                    }
                }
                else
                {
                    eg = new ExcepcionGeneral();

                    string Operacion = "HG";
                    string PaginaControlador = "General";

                    // For the path "/AB/Home/Index", the split gives ["", "AB", "Home", "Index"],
                    // so Operacion becomes "AB". For "/Home/Index", "Home" has four letters, so
                    // "HG" stays.
                    if (Request.Url.AbsolutePath != null && Request.Url.AbsolutePath.Split('/').Length > 1 && Request.Url.AbsolutePath.Split('/')[1].Length == 2)
                        Operacion = Request.Url.AbsolutePath.Split('/')[1];

                    if (RouteData.Values["controller"] != null && RouteData.Values["action"] != null)
                        PaginaControlador = RouteData.Values["controller"].ToString() + "/" + RouteData.Values["action"];

                    eg.Agregar(EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, Operacion, PaginaControlador), null, ExcepcionTipo.Error, null);
                }
            }

            // With no exception, the collected Mensajes are sent as they are. Otherwise they are
            // appended to a non-UI exception so that both sets reach the view.
            if (eg == null)
                eg = Mensajes;
            else
                if (!eg.EsUI)
            {
                List<ExcepcionEntidad> EGMens = Mensajes.ObtenerMensajes();
                foreach (ExcepcionEntidad entidad in EGMens)
                    eg.Agregar(entidad);
            }

            TempData["VALIDACION_MENSAJES"] = eg;
        }
    }
}
