/*
 * Starts the API in-process through Program.CreateHostBuilder, once per test class through the Api
 * fixture, with in-memory settings layered over its own. It signs in at startup and keeps the
 * Bearer token on a shared HttpClient. The tests then call routes over real HTTP: anonymous and
 * unauthorized calls, services that must reach their first database call (which fails and comes
 * back as 400 with the SQL Server error), and the PrestacionOT dispatch on its method number.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using EvbeLio.GALBEDEX.API;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    /// <summary>
    /// EvbeLio.GALBEDEX.API as its Program starts it (generic host + Startup, all 19 services registered), on a free
    /// port of 127.0.0.1 with the SQL Server settings of its appsettings.json; no server listens there.
    /// </summary>
    public class ArranqueGALBEDEXTests : IClassFixture<ArranqueGALBEDEXTests.Api>
    {
        /// <summary>
        /// xUnit runs InitializeAsync before the first test and DisposeAsync after the last, so
        /// every test shares one host, one port and one token.
        /// </summary>
        public class Api : IAsyncLifetime
        {
            private IHost _host;
            public HttpClient Cliente { get; private set; }
            public string Token { get; private set; }

            public async Task InitializeAsync()
            {
                // Makes the host's configuration file providers poll for changes instead of using
                // native file-system notifications; it is set before the builder runs.
                Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
                // Connect Timeout=1 makes each database call fail after about one second, and the
                // same string feeds all three connection-string keys, so every database path fails
                // the same way.
                const string cadena = "Server=127.0.0.1,1433;Database=HUMANO;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
                // urls with port 0 lets Kestrel pick a free port; the in-memory collection is
                // added after the app's own sources, so its keys win over those in
                // appsettings.json.
                _host = Program.CreateHostBuilder(new string[0])
                    .ConfigureHostConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string> { ["urls"] = "http://127.0.0.1:0" }))
                    .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                    {
                        ["Jwt:Key"] = "clave-de-prueba-del-api-galbedex-de-al-menos-32-caracteres",
                        ["Jwt:Subject"] = "HumanoGALBEDEX", ["Jwt:Issuer"] = "http://127.0.0.1", ["Jwt:Audience"] = "http://127.0.0.1", ["Jwt:Expire"] = "60", ["Jwt:Password"] = "humano",
                        ["Swagger:Carpeta"] = "", ["Swagger:Title"] = "Humano GALBEDEX", ["Swagger:Version"] = "v1",
                        ["Settings:ProveedorBD"] = "1",
                        ["Settings:ClienteHttpConfig:PollyConfig:IntentosMaximos"] = "1", ["Settings:ClienteHttpConfig:PollyConfig:TiempoEspera"] = "1",
                        ["ConnectionStrings:ConnectionStringGeneral"] = cadena, ["ConnectionStrings:ConnectionStringFM"] = cadena, ["ConnectionStrings:ConnectionStringPen"] = cadena,
                        ["ConnectionStrings:GeneralClave"] = "", ["ConnectionStrings:FMClave"] = "", ["ConnectionStrings:PensionadoClave"] = "",
                    }))
                    .Build();
                await _host.StartAsync();
                string direccion = _host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
                Cliente = new HttpClient { BaseAddress = new Uri(direccion) };

                // The password matches Jwt:Password above; LoginTests shows any other password
                // gives 400, which would fail the whole class here.
                HttpResponseMessage login = await Cliente.PostAsync("/api/Login/Login", Json(new { UserName = "humano", Password = "humano" }));
                Assert.Equal(HttpStatusCode.OK, login.StatusCode);
                // GetProperty is case-sensitive, so this relies on the API writing the property as
                // Token.
                Token = JsonDocument.Parse(await login.Content.ReadAsStringAsync()).RootElement.GetProperty("Token").GetString();
                Cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            }

            public async Task DisposeAsync()
            {
                Cliente?.Dispose();
                await _host.StopAsync();
                _host.Dispose();
            }
        }

        private readonly Api _api;

        public ArranqueGALBEDEXTests(Api api) => _api = api;

        private static StringContent Json(object cuerpo) => new StringContent(JsonSerializer.Serialize(cuerpo), Encoding.UTF8, "application/json");

        [Fact]
        public async Task El_programa_arranca_responde_la_version_y_entrega_token()
        {
            // Same address but no Authorization header, to see what answers without a token.
            var sinToken = new HttpClient { BaseAddress = _api.Cliente.BaseAddress };
            string version = await sinToken.GetStringAsync("/api/Login/ObtenerVersion");

            Assert.Contains("2021.05.06.02", version);
            // A compact JWT begins with the base64url of its JSON header, so it starts with ey.
            Assert.StartsWith("ey", _api.Token);
            // Without the header the protected route answers 401, so the Bearer check is active.
            Assert.Equal(HttpStatusCode.Unauthorized, (await sinToken.PostAsync("/api/Util/Validar", Json(new { }))).StatusCode);
        }

        // The services that came in with the payment reprocess chain (002 FM/ReprocesoPrc and the processes that
        // wait on it), each run from its route to its first database call, which the API reports as a 400.
        [Theory]
        [InlineData("CronogramaOT/Filtro")]
        [InlineData("Embargo/Filtro")]
        [InlineData("RespuestaOT/EditarRespuesta")]
        [InlineData("ConsultaPrestacion/Filtro")]
        [InlineData("Expediente/Filtro")]
        public async Task Servicio_unido_llega_a_la_BD_y_responde_400_con_el_error_del_servidor(string accion)
        {
            HttpResponseMessage respuesta = await _api.Cliente.PostAsync("/api/" + accion, Json(new { }));

            Assert.Equal(HttpStatusCode.BadRequest, respuesta.StatusCode);
            // The body carries the text of the failed connection, which tells a database failure
            // apart from other 400 answers.
            Assert.Contains("SQL Server", await respuesta.Content.ReadAsStringAsync());
        }

        // Expediente/PrestacionOT dispatches on PresOTApiMetodo: the OT names (2 = CargarDocumentosOT) reach
        // PrestacionOTPrc and its database; an unknown number is refused by the service itself.
        [Theory]
        [InlineData(2, "SQL Server")]
        [InlineData(0, "Método desconocido")]
        public async Task Expediente_PrestacionOT_despacha_por_metodo(int metodo, string error)
        {
            // Both cases send the same body; only PresOTApiMetodo decides which branch answers.
            HttpResponseMessage respuesta = await _api.Cliente.PostAsync("/api/Expediente/PrestacionOT", Json(new
            {
                PresOTApiMetodo = metodo,
                CargarDocumentosOTRequest = new { CodPrestacion = 1, CodTipoPrestacionPadre = 1, CodTipoPrestacion = 1, CodTipoTramite = 1 }
            }));

            Assert.Equal(HttpStatusCode.BadRequest, respuesta.StatusCode);
            Assert.Contains(error, await respuesta.Content.ReadAsStringAsync());
        }
    }
}
