using FendaNo.BD.Contexto;
using FendaNo.Web;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace EvbeLio.Tests.FendaNoWeb
{
    /// <summary>
    /// Starts FendaNo.Web through its own Program and Startup, with the part's appsettings.json
    /// (every server on 127.0.0.1; no database answers there).
    /// </summary>
    public class ArranqueTests
    {
        private static string[] Argumentos(params string[] extra)
        {
            // the file watchers of the settings and of the views poll instead of taking inotify instances (shared machine)
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            var argumentos = new List<string> { "--contentRoot", Path.Combine(raiz, "053_FendaNo", "src", "FendaNo", "Web"), "--urls", "http://127.0.0.1:0" };
            argumentos.AddRange(extra);
            return argumentos.ToArray();
        }

        // Sign-in: the POST reaches its first database call (the CAPTCHA setting) and the Login
        // view comes back with the program's own message; the GET has no catch around that read.
        [Fact]
        public async Task Login_llega_a_la_base_de_datos_y_muestra_el_mensaje_del_programa()
        {
            using var host = Program.CreateHostBuilder(Argumentos()).Build();
            await host.StartAsync();
            try
            {
                var direccion = host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
                using var cliente = new HttpClient { BaseAddress = new Uri(direccion) };

                var respuesta = await cliente.PostAsync("/Seguridad/Login", new FormUrlEncodedContent(new Dictionary<string, string> { ["USUARIO"] = "usuario", ["CLAVE"] = "clave" }));
                string html = await respuesta.Content.ReadAsStringAsync();
                Assert.Equal(200, (int)respuesta.StatusCode);
                Assert.Contains("validation-summary-errors", html);
                Assert.Contains("SQL Server", html);
                Assert.Contains("name=\"USUARIO\"", html);

                // the GET fails at that read; the error page (/Home/Error, under HomeController's [Authorize]) sends the
                // anonymous user back to the sign-in page
                using var sinRedireccion = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(direccion) };
                var error = await sinRedireccion.GetAsync("/Seguridad/Login");
                Assert.Equal(302, (int)error.StatusCode);
                Assert.StartsWith("http://127.0.0.1", error.Headers.Location!.ToString());
                Assert.Contains("/Seguridad/Login?ReturnUrl=%2FHome%2FError", error.Headers.Location!.ToString());
            }
            finally
            {
                await host.StopAsync();
            }
        }

        // ProveedorBD picks the provider of every context: 1 SQL Server, 3 Oracle (compatibility 19).
        [Theory]
        [InlineData("1", "Microsoft.EntityFrameworkCore.SqlServer")]
        [InlineData("3", "Oracle.EntityFrameworkCore")]
        public void ProveedorBD_elige_el_proveedor_de_los_contextos(string proveedor, string nombreProveedor)
        {
            using var host = Program.CreateHostBuilder(Argumentos("--Settings:ProveedorBD=" + proveedor)).Build();
            using var alcance = host.Services.CreateScope();
            // the contexts take AuditoriaInfo_M, which Startup builds from the current request
            alcance.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
            Assert.Equal(nombreProveedor, alcance.ServiceProvider.GetRequiredService<AHContexto>().Database.ProviderName);
            Assert.Equal(nombreProveedor, alcance.ServiceProvider.GetRequiredService<PEContexto>().Database.ProviderName);
        }

        [Fact]
        public void Otro_ProveedorBD_detiene_el_arranque()
        {
            var error = Assert.Throws<NotSupportedException>(() => Program.CreateHostBuilder(Argumentos("--Settings:ProveedorBD=2")).Build());
            Assert.Equal("Proveedor de BD no soportado", error.Message);
        }
    }
}
