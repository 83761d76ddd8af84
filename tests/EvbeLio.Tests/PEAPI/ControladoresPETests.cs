/*
 * Exercises the prestaciones API controllers by giving each one a DispatchProxy-built
 * implementation of its service interface, which returns a preset IResponseService and records the
 * name of every method called. Fallo builds a response from error strings, the test runs one
 * controller action, and EsErrorDelServicio checks for a 400 whose ModelState "Error" entry holds
 * those errors joined into one string. The Llamados list lets a test prove whether the action
 * reached the service at all, as in the missing-body and zero-employee cases.
 */
using System.Reflection;
using EvbeLio.PE.API.Controllers;
using EvbeLio.PE.Interfaces;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Recursos;
using Microsoft.AspNetCore.Mvc;
using Xunit;

namespace EvbeLio.Tests.PEAPI
{
    /// <summary>
    /// Servicio de prueba del API de prestaciones: cada método del contrato devuelve la respuesta asignada y anota su nombre.
    /// </summary>
    public class ServicioPEDePrueba<T> : DispatchProxy where T : class
    {
        /// <summary>
        /// Shared by every call on the proxy; Crear assigns it after creation because DispatchProxy
        /// builds the instance itself and takes no constructor arguments.
        /// </summary>
        public IResponseService Respuesta;
        public List<string> Llamados = new List<string>();

        /// <summary>
        /// Create&lt;T, ServicioPEDePrueba&lt;T&gt;&gt; returns an object implementing T that is
        /// also this proxy class, so casting it through object reaches Respuesta and Llamados on
        /// the same instance.
        /// </summary>
        public static (T servicio, ServicioPEDePrueba<T> control) Crear(IResponseService respuesta)
        {
            T servicio = Create<T, ServicioPEDePrueba<T>>();
            var control = (ServicioPEDePrueba<T>)(object)servicio;
            control.Respuesta = respuesta;
            return (servicio, control);
        }

        /// <summary>
        /// Every contract method lands here: its arguments are ignored, its name is appended, and a
        /// completed Task&lt;IResponseService&gt; holding Respuesta is returned, matching methods
        /// that return that type.
        /// </summary>
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Llamados.Add(targetMethod.Name);
            return Task.FromResult(Respuesta);
        }
    }

    /// <summary>
    /// The 008 controllers (EvbeLio.PE.API): each action hands the body to its 023 service; Estado decides 200 with
    /// Resultado or 400 with the service's errors joined by commas under "Error"; a missing body is a 400 "InvalidModel"
    /// that never reaches the service.
    /// </summary>
    public class ControladoresPETests
    {
        /// <summary>
        /// A response carrying the given errors; with no arguments it is only used where the
        /// service must never be reached.
        /// </summary>
        private static IResponseService Fallo(params string[] errores)
        {
            var r = new ResponseService();
            r.Errores.AddRange(errores);
            return r;
        }

        /// <summary>
        /// Only the first ModelState error under "Error" is read, so several service errors must
        /// arrive as one comma-joined message, e.g. "sin conexión,cronograma".
        /// </summary>
        private static void EsErrorDelServicio(ActionResult salida, ControllerBase controlador, string errores)
        {
            Assert.IsType<BadRequestObjectResult>(salida);
            Assert.Equal(errores, controlador.ModelState["Error"].Errors[0].ErrorMessage);
        }

        [Fact]
        public async Task Cronograma_AsignarPagoPrestacion_devuelve_los_errores_del_servicio()
        {
            // Two errors show the join: a comma with no space between them.
            var (servicio, control) = ServicioPEDePrueba<ICronogramaService>.Crear(Fallo("sin conexión", "cronograma"));
            var controlador = new CronogramaController(servicio);

            var salida = await controlador.AsignarPagoPrestacion(new FendaNo.Modelo.PE.TO.AsignarPagoPrestacionRequest_TO());

            EsErrorDelServicio(salida, controlador, "sin conexión,cronograma");
            // Exactly one call, to the service method named like the action.
            Assert.Equal(new[] { "AsignarPagoPrestacion" }, control.Llamados);
        }

        [Fact]
        public async Task CronogramaAuxilios_PagoPrestacion_devuelve_los_errores_del_servicio()
        {
            var (servicio, _) = ServicioPEDePrueba<ICronogramaAuxilioService>.Crear(Fallo("sin conexión"));
            var controlador = new CronogramaAuxiliosController(servicio);

            var salida = await controlador.PagoPrestacion(new EvbeLio.PE.Modelo.PagoAuxilioRequest { CodPrestacion = 5, CodAuxilioBeneficiario = -1 });

            EsErrorDelServicio(salida, controlador, "sin conexión");
        }

        [Fact]
        public async Task CronogramaOT_GestionarPagoOT_devuelve_el_item_del_servicio()
        {
            var exito = new ResponseService();
            // The test expects the Ok body to be the item set here ("pago"), not the whole
            // response object.
            exito.EstablecerRespuesta(true, "pago", 1);
            var (servicio, _) = ServicioPEDePrueba<ICronogramaOTService>.Crear(exito);
            var controlador = new CronogramaOTController(servicio);

            var salida = (OkObjectResult)await controlador.GestionarPagoOT(new EvbeLio.FM.Modelo.PagoOTRequest { CodPrestacion = 5 });

            Assert.Equal("pago", salida.Value);
        }

        [Fact]
        public async Task Pension_UltimaAfiliacion_sin_cuerpo_es_InvalidModel_sin_llamar_al_servicio()
        {
            var (servicio, control) = ServicioPEDePrueba<IPensionService>.Crear(Fallo());
            var controlador = new PensionController(servicio);

            // With a null body the action answers before calling the service, so Llamados stays
            // empty.
            var salida = await controlador.UltimaAfiliacion(null);

            Assert.IsType<BadRequestObjectResult>(salida);
            Assert.True(controlador.ModelState.ContainsKey("InvalidModel"));
            Assert.Empty(control.Llamados);
        }

        [Fact]
        public async Task Prestacion_CargarHistoriaLaboral_devuelve_los_errores_del_servicio()
        {
            var (servicio, _) = ServicioPEDePrueba<IPrestacionService>.Crear(Fallo("sin conexión"));
            var controlador = new PrestacionController(servicio);

            var salida = await controlador.CargarHistoraLaboral(new EvbeLio.PE.Modelo.CargarHistoriaLaboralRequest { CodPrestacionEconomica = 5, CodEmpleado = 7 });

            EsErrorDelServicio(salida, controlador, "sin conexión");
        }

        // CargarHistoriaSalarial takes only the employee code: a code of 0 is refused like a missing body.
        [Theory]
        [InlineData(0, "InvalidModel", 0)]
        [InlineData(7, "Error", 1)]
        public async Task Certificacion_CargarHistoriaSalarial_rechaza_el_empleado_cero(int codEmpleado, string clave, int llamados)
        {
            // The failing response lets code 7 reach the service and come back as a 400 under
            // "Error" with one call, while code 0 stops at "InvalidModel" with none.
            var (servicio, control) = ServicioPEDePrueba<ICertificacionService>.Crear(Fallo("sin conexión"));
            var controlador = new CertificacionController(servicio);

            var salida = await controlador.CargarHistoriaSalarial(new EvbeLio.PP.Modelo.CargarHistoriaSalarialCertRequest { CodEmpleado = codEmpleado });

            Assert.IsType<BadRequestObjectResult>(salida);
            Assert.True(controlador.ModelState.ContainsKey(clave));
            Assert.Equal(llamados, control.Llamados.Count);
        }
    }
}
