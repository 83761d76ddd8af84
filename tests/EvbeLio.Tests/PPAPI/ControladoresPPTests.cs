/*
 * Drives the PP API controllers through a DispatchProxy that implements a service interface. Each
 * test loads that method's reply by name into Respuestas, hands the proxy to the controller, and
 * reads Llamados to see which methods were reached. CargoController must map Estado, result and
 * count to 200, 404 or 400. EmpleadoController must build the SSO portal address from
 * configuration and the token reply. ExceptionHandler must word controlled and uncontrolled
 * exceptions.
 */
using System.Reflection;
using EvbeLio.PP.API;
using EvbeLio.PP.API.Controllers;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Recursos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace EvbeLio.Tests.PPAPI
{
    /// <summary>
    /// Servicio de prueba: cada método del contrato devuelve la respuesta que la prueba le asigna por nombre
    /// y anota que fue llamado.
    /// </summary>
    public class ServicioDePrueba<T> : DispatchProxy where T : class
    {
        /// <summary>
        /// Keyed by interface method name; calling a method with no entry throws
        /// KeyNotFoundException from the lookup in Invoke.
        /// </summary>
        public Dictionary<string, IResponseService> Respuestas = new Dictionary<string, IResponseService>();
        public List<string> Llamados = new List<string>();

        public static (T servicio, ServicioDePrueba<T> control) Crear()
        {
            // Create yields a runtime type that derives from ServicioDePrueba<T> and implements T,
            // so one object is both the controller's service and, after the cast through object,
            // the test's control.
            T servicio = Create<T, ServicioDePrueba<T>>();
            return (servicio, (ServicioDePrueba<T>)(object)servicio);
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Llamados.Add(targetMethod.Name);
            // Each call is answered with a completed Task<IResponseService>, which fits only
            // contract methods with that return type.
            return Task.FromResult(Respuestas[targetMethod.Name]);
        }
    }

    public class ControladoresPPTests
    {
        /// <summary>
        /// The error texts are appended after EstablecerRespuesta; the 400 case expects them joined
        /// as "sin conexión,tabla".
        /// </summary>
        private static IResponseService Respuesta(bool estado, object resultado, int total, params string[] errores)
        {
            var r = new ResponseService();
            r.EstablecerRespuesta(estado, resultado, total);
            r.Errores.AddRange(errores);
            return r;
        }

        // The rule every PP controller follows: Estado decides success; no result and no count is "not found";
        // otherwise the service's errors come back joined by commas in a 400.
        [Theory]
        [InlineData(true, "cargo", 1, 200)]
        [InlineData(false, null, 0, 404)]
        [InlineData(false, null, 1, 400)]
        public async Task Cargo_Obtener_responde_segun_el_estado_del_servicio(bool estado, string resultado, int total, int codigo)
        {
            var (servicio, control) = ServicioDePrueba<ICargoSe>.Crear();
            control.Respuestas["Obtener"] = Respuesta(estado, resultado, total, "sin conexión", "tabla");
            var controlador = new CargoController(servicio);

            var salida = (ObjectResult)await controlador.Obtener("01");

            Assert.Equal(codigo, salida.StatusCode);
            if (codigo == 400)
                Assert.Equal("sin conexión,tabla", controlador.ModelState["Error"].Errors[0].ErrorMessage);
        }

        [Fact]
        public async Task Cargo_Insertar_sin_cuerpo_es_400_InvalidModel_sin_llamar_al_servicio()
        {
            var (servicio, control) = ServicioDePrueba<ICargoSe>.Crear();
            var controlador = new CargoController(servicio);

            // No reply is loaded, so reaching the service would throw in Invoke; an empty Llamados
            // shows the null body was rejected first.
            var salida = await controlador.Insertar(null);

            Assert.IsType<BadRequestObjectResult>(salida);
            Assert.True(controlador.ModelState.ContainsKey("InvalidModel"));
            Assert.Empty(control.Llamados);
        }

        // SSO: an active employee gets the portal address with the new token appended; an inactive one gets a
        // message and no token is generated.
        [Theory]
        [InlineData(true, "http://127.0.0.1:5080/Ingresar.aspx?Ent=E1&token=TK")]
        [InlineData(false, "Empleado no activo para ingresar por SSO")]
        public async Task Empleado_SSO_arma_la_direccion_del_portal_con_el_token(bool activo, string mensaje)
        {
            var (servicio, control) = ServicioDePrueba<IEmpleadoSe>.Crear();
            // The active-check result is the bool under test; the token and update replies are
            // loaded for both cases so either branch can run.
            control.Respuestas["LGValidarEmpleadoActivoSSO"] = Respuesta(true, activo, 1);
            control.Respuestas["LGGenerarcionTokenSingleSignOnAplicacion"] = Respuesta(true, "TK", 1);
            control.Respuestas["LGActualizarEmpleadoCodigoSSO"] = Respuesta(true, null, 1);
            var configuracion = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string> { ["HumanoConfig:UrlBaseHumanoEL"] = "http://127.0.0.1:5080" })
                .Build();
            var controlador = new EmpleadoController(configuracion, servicio);

            // With the configured base URL and Entidad E1, the active case expects the address
            // ending Ingresar.aspx?Ent=E1&token=TK, TK being the token reply's result.
            var salida = Assert.IsType<OkObjectResult>(await controlador.SSO(new EmpleadoSingleSignOnModel { Usuario = "U1", Entidad = "E1", Email = "u@127.0.0.1" }));

            Assert.Equal(mensaje, salida.Value.GetType().GetProperty("Mensaje").GetValue(salida.Value));
            Assert.Equal(activo, control.Llamados.Contains("LGGenerarcionTokenSingleSignOnAplicacion"));
        }

        [Theory]
        [InlineData(true, "Error API controlado: Trámite no existe.")]
        [InlineData(false, "Error ADO.NET. No se pudo abrir la conexión")]
        public void ExceptionHandler_da_el_mensaje_que_el_servicio_devuelve(bool controlada, string mensaje)
        {
            // An ApplicationException gives "Error API controlado: " plus its message; the other
            // case expects the outer message and the inner one joined by a space, without the
            // inner's final period.
            Exception ex = controlada
                ? new ApplicationException("Trámite no existe.")
                : new Exception("Error ADO.NET.", new Exception("No se pudo abrir la conexión."));

            Assert.Equal(mensaje, new ExceptionHandler(new LogService()).GetMessage(ex));
        }
    }
}
