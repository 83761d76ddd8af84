// Stand-in for Microsoft.AspNet.WebApi.Cors (not served by NuGet here): the members that EvbeLio.EL calls.
// EnableCorsAttribute answers a cross-origin request with the Access-Control-Allow-* headers of its policy.
using System;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Filters;

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class EnableCorsAttribute : ActionFilterAttribute
    {
        readonly string origins, headers, methods;

        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            this.origins = origins;
            this.headers = headers;
            this.methods = methods;
        }

        public override void OnActionExecuted(HttpActionExecutedContext contexto)
        {
            var respuesta = contexto.Response;
            if (respuesta == null || !contexto.Request.Headers.TryGetValues("Origin", out var valores)) return;
            string origen = valores.First();
            if (origins != "*" && !origins.Split(',').Select(o => o.Trim()).Contains(origen, StringComparer.OrdinalIgnoreCase)) return;
            respuesta.Headers.Add("Access-Control-Allow-Origin", origins == "*" ? "*" : origen);
            respuesta.Headers.Add("Access-Control-Allow-Headers", headers);
            respuesta.Headers.Add("Access-Control-Allow-Methods", methods);
        }
    }
}

namespace System.Web.Http
{
    public static class CorsHttpConfigurationExtensions
    {
        /// <summary>Turns CORS on: the EnableCors attributes of the controllers then apply their policies.</summary>
        public static void EnableCors(this HttpConfiguration config)
        {
            if (config == null) throw new ArgumentNullException(nameof(config));
        }
    }
}
