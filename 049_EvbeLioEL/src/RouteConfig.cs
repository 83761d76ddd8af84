/*
 * Sets the MVC routes. Requests for .axd handlers skip routing. Two prefixed routes serve
 * controllers under ED/EvaluacionDesempenoEL/ and GALBEDEX/, and a catch-all route defaults to
 * Dotacion/Index. Routes match in registration order, so the prefixed routes must stay ahead of
 * the catch-all.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace EvbeLio.EL
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // Neither prefixed route has a default controller, so the URL must name one; for
            // example, GALBEDEX/Foo reaches Foo's Index action.
            routes.MapRoute(
                 name: "EvaluacionDesempenoEL_default2",
                 url: "ED/EvaluacionDesempenoEL/{controller}/{action}/{id}",
                 defaults: new { action = "Index", id = UrlParameter.Optional }
             );

            routes.MapRoute(
                 name: "GALBEDEX_default2",
                 url: "GALBEDEX/{controller}/{action}/{id}",
                 defaults: new { action = "Index", id = UrlParameter.Optional }
             );

            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Dotacion", action = "Index", id = UrlParameter.Optional },
                // EL's own controllers first: the referenced EvbeLio.Web.dll also holds a HomeController (Humano.Controllers)
                namespaces: new[] { "EvbeLio.EL.Controllers" }
            );

        }
    }
}
