/*
 * Decides the GalbedexAuthorizationRequirement for each request. It passes the user, the route's
 * area, controller and action, the HTTP method and the role list cached in session to
 * UtilWeb.ValidarPermiso. A denied check leaves the returned permission list in session under
 * PermisoLista.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using FendaNo.Web;
namespace FendaNo.Web.Authorization
{
    public class GalbedexAuthorizationHandler : AuthorizationHandler<GalbedexAuthorizationRequirement>   
    {
        private readonly IHttpContextAccessor _httpContextAccessor = null;

        public GalbedexAuthorizationHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, GalbedexAuthorizationRequirement requirement)
        {
            // Clears any list left by an earlier denial, so PermisoLista only ever describes the
            // current request.
            if (!string.IsNullOrWhiteSpace(_httpContextAccessor.HttpContext.Session.GetString("PermisoLista")))
                _httpContextAccessor.HttpContext.Session.Remove("PermisoLista");
            var routeValues = _httpContextAccessor.HttpContext.Request.RouteValues;
            // The area is optional and becomes an empty string for routes outside an area.
            var area = routeValues["area"]?.ToString() ?? "";
            var controller = routeValues["controller"].ToString();
            var action = routeValues["action"].ToString();
            var metodo = _httpContextAccessor.HttpContext.Request.Method ?? "";
            // Without RolUsuarioLista in session, the check runs with an empty role list.
            var rolUsuarioLista = _httpContextAccessor.HttpContext.Session.Keys.Any(x => x == "RolUsuarioLista") ?
                JsonConvert.DeserializeObject<List<string>>(_httpContextAccessor.HttpContext.Session.GetString("RolUsuarioLista")) :
                new List<string>();
            var resultadoValidacion = UtilWeb.ValidarPermiso(context.User, area, controller, action, metodo, rolUsuarioLista);
            if (resultadoValidacion.TienePermiso)
                context.Succeed(requirement);
            else
            {
                // Stored as one comma-joined string, because session values here are strings.
                _httpContextAccessor.HttpContext.Session.SetString("PermisoLista", string.Join(",", resultadoValidacion.PermisoLista));
                context.Fail();
            }
            return Task.CompletedTask;
        }
    }
}
