/*
 * Runs GalbedexAuthorizationHandler once per case against a GET request routed to area PE,
 * controller Tutela, action Filtro. The user's roles are put in session as a JSON list under
 * RolUsuarioLista. A granted request leaves no PermisoLista in session. A denied one leaves there
 * the comma-separated permission names that were tried.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security.Claims;
using FendaNo.Web.Authorization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    public class GalbedexAuthorizationHandlerTests
    {
        /// <summary>
        /// In-memory ISession: values live in the dictionary for the life of one test, and
        /// CommitAsync and LoadAsync do nothing, so the handler's session reads and writes need no
        /// session store.
        /// </summary>
        private sealed class SesionMemoria : ISession
        {
            private readonly Dictionary<string, byte[]> _datos = new Dictionary<string, byte[]>();
            public bool IsAvailable => true;
            public string Id => "prueba";
            public IEnumerable<string> Keys => _datos.Keys;
            public void Clear() => _datos.Clear();
            public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public void Remove(string key) => _datos.Remove(key);
            public void Set(string key, byte[] value) => _datos[key] = value;
            public bool TryGetValue(string key, [NotNullWhen(true)] out byte[] value) => _datos.TryGetValue(key, out value);
        }

        private static async Task<(AuthorizationHandlerContext contexto, HttpContext http)> Evaluar(string rolesJson)
        {
            var http = new DefaultHttpContext { Session = new SesionMemoria() };
            http.Request.Method = "GET";
            http.Request.RouteValues["area"] = "PE";
            http.Request.RouteValues["controller"] = "Tutela";
            http.Request.RouteValues["action"] = "Filtro";
            // A null rolesJson leaves the key unset, the case of a session that holds no roles at
            // all.
            if (rolesJson != null) http.Session.SetString("RolUsuarioLista", rolesJson);
            var requisito = new GalbedexAuthorizationRequirement();
            // The identity has an authentication type, so the principal counts as authenticated;
            // the cases differ only in the session roles.
            var contexto = new AuthorizationHandlerContext(new[] { requisito }, new ClaimsPrincipal(new ClaimsIdentity("Cookies")), null);
            await new GalbedexAuthorizationHandler(new HttpContextAccessor { HttpContext = http }).HandleAsync(contexto);
            return (contexto, http);
        }

        [Fact]
        public async Task Rol_de_la_sesion_da_acceso()
        {
            // A role naming just Area.Controller is enough for any action of that controller.
            var (contexto, http) = await Evaluar("[\"PE.Tutela\"]");
            Assert.True(contexto.HasSucceeded);
            Assert.Null(http.Session.GetString("PermisoLista"));
        }

        // Denied: the permissions tried are left in session for /Home/AccesoDenegado.
        [Theory]
        [InlineData("[\"FM.Pago\"]")]
        [InlineData(null)]
        public async Task Sin_rol_niega_y_deja_los_permisos_en_sesion(string rolesJson)
        {
            var (contexto, http) = await Evaluar(rolesJson);
            Assert.False(contexto.HasSucceeded);
            // The names go from Area.Controller down to Area.Controller.Action.METHOD, each a form
            // of role that the check accepts; they are the same whether the roles were wrong or
            // absent.
            Assert.Equal("PE.Tutela,PE.Tutela.Filtro,PE.Tutela.Filtro.GET", http.Session.GetString("PermisoLista"));
        }
    }
}
