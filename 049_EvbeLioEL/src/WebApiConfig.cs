/*
 * Enables Web API attribute routes and CORS, then adds a convention route api/{controller}/{id}
 * whose id is optional.
 */
using System.Web.Http;

namespace EvbeLio.EL
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Rutas de API web
            config.MapHttpAttributeRoutes();
            // Called without arguments, this only turns on CORS support; policies come from
            // EnableCors attributes on controllers or actions.
            config.EnableCors();

            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
    }
}
