/*
 * Registers the "Certificacion" MVC area's URL routes. Requests for
 * Certificacion/ValidacionInformacion go to a controller in another namespace, and every other
 * path in the area goes to the generic controller/action/id pattern.
 */
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.Certificacion
{
    public class CertificacionAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Certificacion";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // Certificacion/ValidacionInformacion (BonoPensional's and TrasladoAporte's certificate consult) is EvbeLio.PE.Web's
            // ValidacionInformacionCerController (Consultar?codProcesoCertificacion).
            context.MapRoute(
                "Certificacion_ValidacionInformacion",
                "Certificacion/ValidacionInformacion/{action}/{id}",
                new { controller = "ValidacionInformacionCer", action = "Index", id = UrlParameter.Optional },
                new[] { "EvbeLio.PE.Web.Controllers" }
            );
            // This route is registered after the specific one because routes are matched in order.
            // If it came first, Certificacion/ValidacionInformacion would match here and look for
            // a controller named ValidacionInformacion instead of ValidacionInformacionCer.
            context.MapRoute(
                "Certificacion_default",
                "Certificacion/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
