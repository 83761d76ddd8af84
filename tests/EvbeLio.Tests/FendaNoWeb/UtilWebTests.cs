/*
 * Exercises UtilWeb.ValidarPermiso and UtilWeb.ObtenerUrlPartes, and checks that compiled Razor
 * views sit in the web assembly at the paths MVC searches. The permission cases all target
 * PE/Tutela/Filtro over GET, except one on FM/Pago/EjecutarPago over POST. They vary either the
 * role list or a PermisoIgnorarLista claim. URL parsing is driven by a stub IUrlHelper that drops
 * a default Index action, as generated links do.
 */
using System.Reflection;
using System.Security.Claims;
using FendaNo.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Razor.Hosting;
using Microsoft.AspNetCore.Routing;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    public class UtilWebTests
    {
        // The rule behind the "GalbedexAuthorization" policy: Administrador passes everything;
        // otherwise a role named Area.Controller[.Action[.METHOD]] or just Controller (any case).
        [Theory]
        [InlineData("Administrador", true)]
        [InlineData("ADMINISTRADOR", true)]
        [InlineData("PE.Tutela", true)]
        [InlineData("pe.tutela.filtro", true)]
        [InlineData("PE.Tutela.Filtro.GET", true)]
        [InlineData("Tutela", true)]
        [InlineData("PE.Tutela.Editar", false)]
        [InlineData("FM.Tutela", false)]
        public void ValidarPermiso_por_rol(string rol, bool esperado)
        {
            // The principal carries no claims, so here the outcome varies only with the single
            // role given.
            var resultado = UtilWeb.ValidarPermiso(new ClaimsPrincipal(new ClaimsIdentity()), "PE", "Tutela", "Filtro", "GET", new List<string> { rol });
            Assert.Equal(esperado, resultado.TienePermiso);
        }

        [Fact]
        public void ValidarPermiso_sin_roles_niega_y_da_los_permisos_que_faltan()
        {
            // A null role list is accepted and denied; PermisoLista then names the three
            // permissions, from FM.Pago down to the HTTP method, that a role could have matched.
            var resultado = UtilWeb.ValidarPermiso(new ClaimsPrincipal(new ClaimsIdentity()), "FM", "Pago", "EjecutarPago", "POST", null);
            Assert.False(resultado.TienePermiso);
            Assert.Equal(new[] { "FM.Pago", "FM.Pago.EjecutarPago", "FM.Pago.EjecutarPago.POST" }, resultado.PermisoLista);
        }

        // PermisoIgnorar_MH rows come as a JSON claim; a blank field matches any value.
        [Theory]
        [InlineData("[{\"AREA\":\"PE\",\"CONTROLADOR\":\"Tutela\",\"ACCION\":\"Filtro\"}]", true)]
        [InlineData("[{\"AREA\":\"PE\",\"CONTROLADOR\":\"\",\"ACCION\":null}]", true)]
        [InlineData("[{\"AREA\":\"FM\",\"CONTROLADOR\":\"Tutela\",\"ACCION\":\"Filtro\"}]", false)]
        [InlineData("[{\"AREA\":\"PE\",\"CONTROLADOR\":\"Tutela\",\"ACCION\":\"Editar\"}]", false)]
        public void ValidarPermiso_con_permiso_ignorar(string permisoIgnorarJson, bool esperado)
        {
            // The role list holds only a role that matches nothing, so access depends on the
            // ignore rows alone. The first row matches exactly. The second has a blank controller
            // and a null action, so it matches anything under PE. The third differs in area and
            // the fourth in action.
            var usuario = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("PermisoIgnorarLista", permisoIgnorarJson) }, "Cookies"));
            var resultado = UtilWeb.ValidarPermiso(usuario, "PE", "Tutela", "Filtro", "GET", new List<string> { "OtroRol" });
            Assert.Equal(esperado, resultado.TienePermiso);
        }

        // An area controller's Index: the generated URL leaves the action out (/PE/Tutela), the parts are still area, controller and action.
        [Fact]
        public void ObtenerUrlPartes_de_la_accion_por_defecto_de_un_area()
        {
            // For the path "PE/Tutela/Index" the stub would generate "/PE/Tutela", yet Index is
            // still returned as the action part.
            var partes = UtilWeb.ObtenerUrlPartes("PE/Tutela/Index", new UrlSinAccionPorDefecto());
            Assert.Equal(("PE", "Tutela", "Index"), (partes.AreaName, partes.ControllerName, partes.ActionName));
        }

        /// <summary>
        /// Stub IUrlHelper. Action joins area, controller and action with slashes, leaving out
        /// empty parts and an action named Index. So PE, Tutela, Index gives /PE/Tutela, and
        /// controller Tutela, action Filtro with no area gives /Tutela/Filtro. The other members
        /// return fixed values.
        /// </summary>
        private sealed class UrlSinAccionPorDefecto : IUrlHelper
        {
            public ActionContext ActionContext => new ActionContext();
            public string Action(UrlActionContext contexto) =>
                "/" + string.Join("/", new[] { new RouteValueDictionary(contexto.Values)["area"]?.ToString(), contexto.Controller, contexto.Action == "Index" ? null : contexto.Action }.Where(x => !string.IsNullOrEmpty(x)));
            public string Content(string contentPath) => contentPath;
            public bool IsLocalUrl(string url) => true;
            public string Link(string routeName, object values) => null;
            public string RouteUrl(UrlRouteContext routeContext) => null;
        }

        // The sign-in screen and the home screens are compiled where MVC looks for them.
        [Theory]
        [InlineData("/Views/Seguridad/Login.cshtml")]
        [InlineData("/Views/Home/Index.cshtml")]
        [InlineData("/Views/Home/AccesoDenegado.cshtml")]
        [InlineData("/Views/Home/Error.cshtml")]
        [InlineData("/Areas/PE/Views/Fallo/RepartoFallo.cshtml")]
        [InlineData("/Areas/PE/Views/CronogramaBono/Filtro.cshtml")]
        [InlineData("/Areas/PE/Views/Shared/_PrestacionDocumentos.cshtml")]
        [InlineData("/Views/Shared/BuscarValidaciones.cshtml")]
        public void Vista_compilada_en_su_ruta(string ruta)
        {
            // Each RazorCompiledItemAttribute on the web assembly carries an app-rooted view path,
            // such as /Views/Home/Index.cshtml, as its Identifier.
            var vistas = typeof(UtilWeb).Assembly.GetCustomAttributes<RazorCompiledItemAttribute>().Select(x => x.Identifier);
            Assert.Contains(ruta, vistas);
        }
    }
}
