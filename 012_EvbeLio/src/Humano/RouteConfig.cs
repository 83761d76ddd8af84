/*
 * Sets up routing: .axd requests are skipped, attribute routes are mapped first, then one
 * convention route whose first segment is a module code.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Humano
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.MapMvcAttributeRoutes();
            // codmoduloUI has no default, so "/Home/About" maps to module Home, controller About
            // and action Index.
            routes.MapRoute(
                name: "Default",
                url: "{codmoduloUI}/{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
