using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso.ClienteHttp;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EvbeLio.Tests.PEFMAPI
{
    /// <summary>
    /// EvbeLio.PE.API and EvbeLio.FM.API on .NET 10: the net48 Motor they build per request, and their Startups.
    /// No SQL Server listens on 127.0.0.1: every job stops at its first database call.
    /// </summary>
    public class ArranquePEFMTests
    {
        /// <summary>
        /// Loopback on port 1433 with a three-second connect timeout, so each failed connection
        /// ends quickly.
        /// </summary>
        private const string Cadena = "Data Source=127.0.0.1,1433;Connect Timeout=3";

        /// <summary>
        /// Walks the whole InnerException chain looking for a SocketException whose code is
        /// ConnectionRefused; failing that, it accepts only an outer SqlException, not one found
        /// deeper in the chain.
        /// </summary>
        private static bool ConexionRechazada(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return true;
            return ex is System.Data.SqlClient.SqlException;
        }

        [Fact]
        public void Motor_se_crea_en_net10_y_reporta_el_servidor_ausente()
        {
            var certificado = new Certificado("humano", "", Cadena, EnumProveedorBD.SqlClient, EnumTipoBD.SqlServer,
                "humano", "localhost", "N", "127.0.0.1", "127.0.0.1");

            var motor = new Motor(certificado);

            // This call has to open a connection, so the absent server surfaces here rather than
            // at construction.
            Exception ex = Assert.ThrowsAny<Exception>(() => motor.LeerConfiguracion2("ABC123", ""));
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        // The request scope as the Startup builds it for a caller whose token carries the connection fields that the
        // clients send to log in (PrestacionEconomicaPrc.ObtenerToken, ClienteApiGALBEDEX.ObtenerTokenFM).
        private static IServiceScope Peticion(Action<IServiceCollection> configurar)
        {
            // configurar fills this fresh collection with the Startup's registrations, which must
            // include IHttpContextAccessor or the GetRequiredService call below throws.
            var servicios = new ServiceCollection();
            configurar(servicios);
            // A scope lets scoped registrations resolve once per request, as they would under the
            // running host.
            IServiceScope alcance = servicios.BuildServiceProvider().CreateScope();
            var usuario = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim("CadenaConexion", Cadena), new Claim("UsuarioBD", "humano"), new Claim("ClaveBD", ""),
                new Claim("ProveedorBD", "1"), new Claim("TipoBD", "1"), new Claim("Entidad", "1"), new Claim("Usuario", "humano")
            }, "Bearer"));
            // Assigned before any service is resolved from the scope, so services that read the
            // caller's claims find this user; the claims repeat the connection fields of Cadena
            // with user "humano" and an empty password.
            alcance.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = usuario };
            return alcance;
        }

        /// <summary>
        /// Only the keys the Startups read here: a JWT signing key and SeguridadIntegrada set to N.
        /// </summary>
        private static IConfiguration Configuracion() => new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
        {
            ["Jwt:Key"] = "clave-de-prueba-de-al-menos-32-caracteres", ["SeguridadIntegrada"] = "N"
        }).Build();

        [Fact]
        public async Task PE_Util_Validar_con_el_token_del_cliente_llega_a_la_BD_y_responde_error_ADO()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.PE.API.Startup(Configuracion()).ConfigureServices(s));

            var util = peticion.ServiceProvider.GetRequiredService<EvbeLio.PE.Interfaces.ServiciosEntidad.IUtilService>();
            // The call fails inside the service and comes back as a response with Estado false and
            // one "Error ADO.NET: " message, not as an exception.
            EvbeLio.PE.Interfaces.IResponseService respuesta = await util.Validar();

            Assert.False(respuesta.Estado);
            Assert.StartsWith("Error ADO.NET: ", Assert.Single(respuesta.Errores));
        }

        [Fact]
        public void FM_Contexto_de_la_peticion_toma_la_conexion_del_token()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.FM.API.Startup(Configuracion()).ConfigureServices(s));

            // Resolved per request from the token's claims; an empty Error and the "humano" user
            // show that the claims were read.
            var contexto = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Negocio.Contexto>();

            Assert.Equal("", contexto.Error);
            Assert.Equal("humano", contexto.Certificado.Usuario);
            // The Motor held by the context points at the same absent server.
            Exception ex = Assert.ThrowsAny<Exception>(() => contexto.Motor.LeerConfiguracion2("ABC123", ""));
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        [Fact]
        public async Task FM_Escalamiento_CargarFiltro_llega_a_la_BD_y_devuelve_el_error()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.FM.API.Startup(Configuracion()).ConfigureServices(s));

            var escalamiento = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Interfaces.ServiciosEntidad.IEscalamientoService>();
            EvbeLio.FM.Interfaces.IResponseService respuesta = await escalamiento.CargarFiltro(new FendaNo.Modelo.PE.FiltroEscalamientoViewModel { TipoConsulta = "G" });

            Assert.False(respuesta.Estado);
            // EF6 opens the connection for the filter query: the program's own message for the missing server.
            Assert.StartsWith("The underlying provider failed on Open", Assert.Single(respuesta.Errores));
        }

        [Fact]
        public async Task FM_ProcesoNovedad_filtro_llega_a_la_BD_y_devuelve_el_error()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.FM.API.Startup(Configuracion()).ConfigureServices(s));

            var procesos = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Interfaces.ServiciosEntidad.IProcesoNovedadService>();
            EvbeLio.FM.Interfaces.IResponseService respuesta = await procesos.CargarProcesoNovedadFiltro(new EvbeLio.FM.Modelo.ProcesoNovedadFiltroViewModel { CodTipoDocumento = 1, NumeroDocumento = "10412" });

            Assert.False(respuesta.Estado);
            Assert.StartsWith("The underlying provider failed on Open", Assert.Single(respuesta.Errores));
        }

        [Fact]
        public async Task PE_Pension_UltimaAfiliacion_llega_al_contexto_EF_y_devuelve_el_error()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.PE.API.Startup(Configuracion()).ConfigureServices(s));

            var pension = peticion.ServiceProvider.GetRequiredService<EvbeLio.PE.Interfaces.ServiciosEntidad.IPensionService>();
            EvbeLio.PE.Interfaces.IResponseService respuesta = await pension.UltimaAfiliacion(new FendaNo.Modelo.PE.TO.UltimaAfiliacionRequest_TO { CodTipoDocumento = 1, NumeroDocumento = "10412" });

            Assert.False(respuesta.Estado);
            // PEPrestacionContexto's models carry Oracle column types (NUMBER): on the SQL Server settings the model stops there.
            Assert.Equal("The store type 'NUMBER' could not be found in the SqlServer provider manifest", Assert.Single(respuesta.Errores));
        }

        [Fact]
        public async Task FM_Util_Validar_llega_a_la_BD_y_devuelve_el_error()
        {
            using IServiceScope peticion = Peticion(s => new EvbeLio.FM.API.Startup(Configuracion()).ConfigureServices(s));

            var util = peticion.ServiceProvider.GetRequiredService<EvbeLio.FM.Interfaces.ServiciosEntidad.IUtilService>();
            EvbeLio.FM.Interfaces.IResponseService respuesta = await util.Validar();

            Assert.False(respuesta.Estado);
            Assert.StartsWith("Error ADO.NET: ", Assert.Single(respuesta.Errores));
        }

        // The API as its Program starts it, on a free port of 127.0.0.1: it signs in with the body that its clients send
        // (ClienteApiGALBEDEX.ObtenerTokenFM, PrestacionEconomicaPrc.ObtenerToken) and posts each route with that token.
        private static async Task<List<(HttpStatusCode estado, string cuerpo)>> ConSuToken(IWebHostBuilder programa, params string[] rutas)
        {
            // A process-wide variable read by the file providers, which then poll for
            // configuration file changes instead of using OS notifications; it stays set for every
            // later test in the process.
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            // Port 0 lets the OS pick a free port; the real address is only known after start and
            // is read from IServerAddressesFeature.
            IWebHost host = programa.UseUrls("http://127.0.0.1:0")
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["Jwt:Key"] = "clave-de-prueba-de-al-menos-32-caracteres", ["Jwt:Expired"] = "60", ["SeguridadIntegrada"] = "N"
                }))
                .Build();
            await host.StartAsync();
            try
            {
                // The first bound address is used as the base address, so routes are posted as
                // relative paths.
                using var cliente = new HttpClient { BaseAddress = new Uri(host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First()) };
                // The same connection fields that Peticion puts in the claims, sent in the body
                // the clients use to sign in.
                var entrada = new GenerarTokenEntradaFM { CadenaConexion = Cadena, UsuarioBD = "humano", ClaveBD = "", ProveedorBD = "1", TipoBD = "1", Usuario = "humano", Entidad = "1" };
                HttpResponseMessage ingreso = await cliente.PostAsync("/api/Autenticacion/V1/GenerarToken", new StringContent(JsonSerializer.Serialize(entrada), Encoding.UTF8, "application/json"));
                JsonElement token = JsonDocument.Parse(await ingreso.Content.ReadAsStringAsync()).RootElement;
                // Jwt:Expired is "60" and expires_in comes back as 3600, so the setting is read in
                // minutes and reported in seconds.
                Assert.Equal(3600, token.GetProperty("expires_in").GetInt32());

                // The token goes into the default headers, so every route posted below carries it.
                cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.GetProperty("access_token").GetString());
                var respuestas = new List<(HttpStatusCode, string)>();
                foreach (string ruta in rutas)
                {
                    // Each route gets an empty JSON object, so the body is not null, binding fills
                    // in defaults and the action goes on to the database.
                    HttpResponseMessage respuesta = await cliente.PostAsync(ruta, new StringContent("{}", Encoding.UTF8, "application/json"));
                    respuestas.Add((respuesta.StatusCode, await respuesta.Content.ReadAsStringAsync()));
                }
                return respuestas;
            }
            finally
            {
                // Runs even when an assertion above fails, so the host and its port are released.
                await host.StopAsync();
            }
        }

        [Fact]
        public async Task PE_el_token_de_su_ingreso_lleva_el_cronograma_a_la_BD()
        {
            // One route gives exactly one response, which must be a 400 whose body holds the SQL
            // Server connection message.
            var (estado, cuerpo) = Assert.Single(await ConSuToken(EvbeLio.PE.API.Program.CreateWebHostBuilder(new string[0]), "/api/Cronograma/V1/AsignarPagoPrestacion"));

            Assert.Equal(HttpStatusCode.BadRequest, estado);
            Assert.Contains("Could not open a connection to SQL Server", cuerpo);
        }

        [Fact]
        public async Task FM_el_token_de_su_ingreso_lleva_ProcesoGALBEDEX_a_la_BD()
        {
            // Both routes go through one sign-in and one host run, sharing the same token.
            var respuestas = await ConSuToken(EvbeLio.FM.API.Program.CreateWebHostBuilder(new string[0]),
                "/api/ProcesoGALBEDEX/V1/InicializarConsultaArchivo", "/api/ProcesoGALBEDEX/V1/SincronizarDatosAccion");

            Assert.All(respuestas, r =>
            {
                Assert.Equal(HttpStatusCode.BadRequest, r.estado);
                Assert.Contains("Could not open a connection to SQL Server", r.cuerpo);
            });
        }
    }
}
