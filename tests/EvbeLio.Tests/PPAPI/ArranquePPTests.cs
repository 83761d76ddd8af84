/*
 * Runs the PP API in two ways. Host tests build it through Program.CreateWebHostBuilder with
 * in-memory settings on a port the OS picks, start it, and call Swagger, the token endpoints and
 * an authenticated route over HTTP. Each host test stops the host in a finally block. Controller
 * tests skip the host: they build a controller on a ServicioDePrueba fake and set canned
 * IResponseService answers by method name. They then check which action result or status code the
 * controller picks from the answer's state, row count and errors.
 */
using System.Net;
using System.Text;
using EvbeLio.PP.API;
using EvbeLio.PP.API.Controllers;
using EvbeLio.PP.API.Models;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Negocio;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Recursos;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace EvbeLio.Tests.PPAPI
{
    /// <summary>
    /// EvbeLio.PP.API as its Program starts it (WebHost + Startup, MVC without endpoint routing), on a free port of
    /// 127.0.0.1; and the controllers that came in with its Startup, on a service the test answers for.
    /// </summary>
    public class ArranquePPTests
    {
        /// <summary>
        /// Builds the canned answer through EstablecerRespuesta and then adds the errors, so the
        /// controllers read state, result, total and errors as if a real service had produced them.
        /// </summary>
        private static IResponseService Respuesta(bool estado, object resultado, int total, params string[] errores)
        {
            var r = new ResponseService();
            r.EstablecerRespuesta(estado, resultado, total);
            r.Errores.AddRange(errores);
            return r;
        }

        // A token of this API as GenerarTokenUsuario signs it (Jwt:SecretPassword of Programa), for the calls that want a caller.
        private static string TokenDeUsuario() => new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().WriteToken(
            new System.IdentityModel.Tokens.Jwt.JwtSecurityToken(claims: new[] { new System.Security.Claims.Claim("Usuario", "ana.perez") },
                expires: DateTime.UtcNow.AddMinutes(5), signingCredentials: new Microsoft.IdentityModel.Tokens.SigningCredentials(
                    new Microsoft.IdentityModel.Tokens.SymmetricSecurityKey(Encoding.UTF8.GetBytes("clave-de-prueba-del-api-pp-de-al-menos-32-caracteres")),
                    Microsoft.IdentityModel.Tokens.SecurityAlgorithms.HmacSha256)));

        /// <summary>
        /// Posts an empty JSON object to GenerarToken. A null portador leaves out the Authorization
        /// header, which is how the first host test gets its 401.
        /// </summary>
        private static HttpRequestMessage PedirToken(string portador)
        {
            var peticion = new HttpRequestMessage(HttpMethod.Post, "/api/Autenticacion/V1/GenerarToken") { Content = new StringContent("{}", Encoding.UTF8, "application/json") };
            if (portador != null)
                peticion.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", portador);
            return peticion;
        }

        private static IWebHost Programa()
        {
            // appsettings.json is watched by polling: the shared machine may have no inotify instance left.
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "true");
            // Port 0 asks the OS for a free port, so the real address is only known after
            // StartAsync.
            return Program.CreateWebHostBuilder(new string[0])
                .UseUrls("http://127.0.0.1:0")
                .ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["Jwt:Key"] = "clave-de-prueba-del-api-pp-de-al-menos-32-caracteres", ["Jwt:ApiKey"] = "apikey-de-prueba-del-api-pp",
                    ["Jwt:SecretPassword"] = "clave-de-prueba-del-api-pp-de-al-menos-32-caracteres",
                    ["Jwt:Subject"] = "HumanoPP", ["Jwt:Issuer"] = "http://127.0.0.1", ["Jwt:Audience"] = "http://127.0.0.1", ["Jwt:Expired"] = "60",
                    ["Test:CadenaConexion"] = "Data Source=127.0.0.1,1433;Connect Timeout=3", ["Test:UsuarioBD"] = "humano", ["Test:ClaveBD"] = "",
                    ["Test:ProveedorBD"] = "1", ["Test:TipoBD"] = "1", ["Test:Entidad"] = "1", ["Test:CodEmpresa"] = "1",
                    ["HumanoConfig:CadenaConexion"] = "Data Source=127.0.0.1,1433;Connect Timeout=3", ["HumanoConfig:UsuarioBD"] = "humano", ["HumanoConfig:ClaveBD"] = "",
                    ["HumanoConfig:ProveedorBD"] = "1", ["HumanoConfig:TipoBD"] = "1",
                    ["Swagger:Carpeta"] = "", ["Swagger:Title"] = "Humano PP", ["Swagger:Version"] = "v1",
                }))
                .Build();
        }

        [Fact]
        public async Task El_programa_arranca_lista_sus_rutas_en_Swagger_y_entrega_token()
        {
            IWebHost host = Programa();
            // The server must be running before its addresses can be read below.
            await host.StartAsync();
            try
            {
                // Reads the address the server actually bound to, which includes the port the OS
                // chose.
                string direccion = host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First();
                using var cliente = new HttpClient { BaseAddress = new Uri(direccion) };

                // The "v1" in the path matches the Swagger:Version setting.
                string swagger = await cliente.GetStringAsync("/swagger/v1/swagger.json");
                Assert.Contains("/api/Sicof/V1/Cargos/{CodCarg}", swagger);
                Assert.Contains("/api/VinculacionTramite/V1/InsertarTramite", swagger);
                Assert.Contains("/api/Presupuesto/V1/Obtener/{id}", swagger);

                // the token with the Test connection's claims goes only to a caller that sends a token of this API
                Assert.Equal(HttpStatusCode.Unauthorized, (await cliente.SendAsync(PedirToken(null))).StatusCode);
                // A token signed with the configured secret is the one case GenerarToken answers
                // with a token.
                HttpResponseMessage token = await cliente.SendAsync(PedirToken(TokenDeUsuario()));
                Assert.Equal(HttpStatusCode.OK, token.StatusCode);
                // A JWT begins with its base64url-encoded JSON header, and an encoded "{\"" always
                // starts with "ey".
                Assert.Contains("\"token\":\"ey", await token.Content.ReadAsStringAsync());
            }
            finally
            {
                // Stopping in finally releases the port and the host even when an assertion fails.
                await host.StopAsync();
            }
        }

        // The token of GenerarToken passes the program's own authentication ("iat" in Unix seconds): the call goes on
        // to the HumanoDbContext, which wants the CodConexion claim that only GenerarTokenUsuario writes (a 500).
        [Fact]
        public async Task El_token_de_GenerarToken_pasa_la_autenticacion_del_programa()
        {
            IWebHost host = Programa();
            await host.StartAsync();
            try
            {
                using var cliente = new HttpClient { BaseAddress = new Uri(host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First()) };
                HttpResponseMessage token = await cliente.SendAsync(PedirToken(TokenDeUsuario()));
                // Takes the raw token string from the "token" property of the JSON body.
                string valor = System.Text.Json.JsonDocument.Parse(await token.Content.ReadAsStringAsync()).RootElement.GetProperty("token").GetString();

                var peticion = new HttpRequestMessage(HttpMethod.Get, "/api/Cargo/V1/Obtener/7");
                peticion.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", valor);
                HttpResponseMessage cargo = await cliente.SendAsync(peticion);

                // A 500 rather than a 401 is the sign that authentication accepted the token and
                // the failure came later, inside the data layer.
                Assert.Equal(HttpStatusCode.InternalServerError, cargo.StatusCode);
            }
            finally
            {
                await host.StopAsync();
            }
        }

        // The payload of a JWT is read by anyone who holds it: GenerarToken's token carries no database connection, user or password.
        [Fact]
        public async Task El_token_de_GenerarToken_no_lleva_la_conexion_de_la_base_de_datos()
        {
            IWebHost host = Programa();
            await host.StartAsync();
            try
            {
                using var cliente = new HttpClient { BaseAddress = new Uri(host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First()) };
                HttpResponseMessage token = await cliente.SendAsync(PedirToken(TokenDeUsuario()));
                string valor = System.Text.Json.JsonDocument.Parse(await token.Content.ReadAsStringAsync()).RootElement.GetProperty("token").GetString();

                // ReadJwtToken decodes the payload without checking the signature, just as any
                // holder of the token could. Finding TipoBD shows the connection claims were
                // written, just not the three secret ones.
                var claims = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadJwtToken(valor).Claims.Select(c => c.Type).ToList();
                Assert.Contains("TipoBD", claims);
                Assert.DoesNotContain("CadenaConexion", claims);
                Assert.DoesNotContain("UsuarioBD", claims);
                Assert.DoesNotContain("ClaveBD", claims);
            }
            finally
            {
                await host.StopAsync();
            }
        }

        // GenerarTokenUsuario reads its ConexionModel from a JSON body ([ApiController]): the
        // configured keys reach the connection check (the missing database), wrong keys are refused before it.
        [Fact]
        public async Task GenerarTokenUsuario_lee_el_cuerpo_JSON_y_valida_las_claves()
        {
            IWebHost host = Programa();
            await host.StartAsync();
            try
            {
                // Taken from the running host, so these are the in-memory values set in Programa.
                var configuracion = (IConfiguration)host.Services.GetService(typeof(IConfiguration));
                using var cliente = new HttpClient { BaseAddress = new Uri(host.ServerFeatures.Get<IServerAddressesFeature>().Addresses.First()) };
                // The ApiKey is always the configured one; only Key changes, so the two calls
                // differ in one value.
                async Task<string> Ingresar(string clave) => await (await cliente.PostAsync("/api/Autenticacion/V1/GenerarTokenUsuario",
                    new StringContent(System.Text.Json.JsonSerializer.Serialize(new { CodigoConexion = "1", Usuario = "ana.perez", Clave = "x", Key = clave, ApiKey = configuracion["Jwt:ApiKey"] }),
                        Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

                // With the right keys, the call gets as far as the database and reports that it
                // could not connect.
                Assert.Contains("No se pudo conectar con base de datos principal", await Ingresar(configuracion["Jwt:Key"]));
                // With a wrong Key, the keys are refused before any connection is tried.
                Assert.Contains("Incorrecto KEY/APIKEY", await Ingresar("otra"));
            }
            finally
            {
                await host.StopAsync();
            }
        }

        // Presupuesto/Obtener: success with rows is 200, success with none is "not found", a failure is a 400 with the errors.
        [Theory]
        [InlineData(true, 1, 200)]
        [InlineData(true, 0, 404)]
        [InlineData(false, 0, 400)]
        public async Task Presupuesto_Obtener_responde_segun_el_estado_y_las_filas(bool estado, int total, int codigo)
        {
            // Respuestas is keyed by the service method's name; the controller receives the fake
            // service.
            var (servicio, control) = ServicioDePrueba<IPresupuestoSe>.Crear();
            // The result is null when there are no rows. For (true,1) the service returns
            // "presupuesto" with total 1, which gives 200. For (true,0) it returns null with total
            // 0, which gives 404. For (false,0) it gives 400. The "sin conexión" error is attached
            // in every case.
            control.Respuestas["Obtener"] = Respuesta(estado, total > 0 ? "presupuesto" : null, total, "sin conexión");

            // The cast works for all three cases because each result carries a body; 1m is the
            // decimal id.
            var salida = (ObjectResult)await new PresupuestoController(servicio).Obtener(1m);

            Assert.Equal(codigo, salida.StatusCode);
        }

        [Fact]
        public async Task VinculacionTramite_InsertarTramite_devuelve_los_errores_del_servicio_en_un_400()
        {
            var (servicio, control) = ServicioDePrueba<IVinculacionTramiteSe>.Crear();
            control.Respuestas["InsertarTramite"] = Respuesta(false, null, 0, "Trámite con código \"7\" no existe.", "otro");
            var controlador = new VinculacionTramiteController(servicio);

            var salida = await controlador.InsertarTramite(new TramiteRequest { CodTramite = 7m });

            Assert.IsType<BadRequestObjectResult>(salida);
            // The controller joins the service errors with commas into one ModelState entry under
            // "Error".
            Assert.Equal("Trámite con código \"7\" no existe.,otro", controlador.ModelState["Error"].Errors[0].ErrorMessage);
        }

        // The one Empleado job that needs no database: the fixed document date is read with the culture's short date
        // pattern (Validar.EsFecha), so it passes where days come first and is reported where months come first.
        [Theory]
        [InlineData("en-GB", "31/12/2023")]
        [InlineData("en-US", "La Fecha de Expedicion del documento no es válida 31/12/2023")]
        public void Empleado_PruebaFecha_valida_la_fecha_con_la_cultura_sin_base_de_datos(string cultura, string esperado)
        {
            // The current culture is saved and restored in finally, so the culture set here does
            // not leak into other tests that run on the same thread.
            var anterior = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo(cultura);
            try
            {
                // The options name no provider; the context is only needed to build EmpleadoSe.
                using var contexto = new HumanoDbContext(new DbContextOptionsBuilder<HumanoDbContext>().Options);
                // An empty configuration is enough for this action.
                var controlador = new EmpleadoController(new ConfigurationBuilder().Build(),
                    new EmpleadoSe(contexto, new ResponseService(), new ExceptionHandler(new LogService())));

                Assert.Equal(esperado, controlador.PruebaFecha());
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = anterior;
            }
        }

        [Fact]
        public async Task CargoEmpresa_Obtener_sin_resultado_es_404()
        {
            var (servicio, control) = ServicioDePrueba<ICargoEmpresaSe>.Crear();
            control.Respuestas["Obtener"] = Respuesta(false, null, 0);

            // A failed answer with no rows gives 404 here, whereas Presupuesto/Obtener turns a
            // failure into a 400.
            Assert.IsType<NotFoundObjectResult>(await new CargoEmpresaController(servicio).Obtener("01"));
        }

        [Fact]
        public async Task Sicof_Cargos_da_los_datos_del_servicio()
        {
            var (servicio, control) = ServicioDePrueba<ISicofSe>.Crear();
            control.Respuestas["Cargos"] = Respuesta(true, "cargos", 2);

            // The OkObjectResult type check fails the test if the controller chose any other
            // result.
            var salida = Assert.IsType<OkObjectResult>(await new SicofController(servicio).Cargos("PAR036"));

            // The body's "data" property is read through reflection, so the test does not depend
            // on the body's declared type.
            Assert.Equal("cargos", salida.Value.GetType().GetProperty("data").GetValue(salida.Value));
            // Llamados records each fake method called, so this also proves the controller called
            // Cargos exactly once and nothing else.
            Assert.Equal(new[] { "Cargos" }, control.Llamados);
        }
    }
}
