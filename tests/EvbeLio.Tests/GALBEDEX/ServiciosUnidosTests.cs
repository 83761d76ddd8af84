/*
 * Runs eight actions of the certificate, novelty, schedule and parent-contributor controllers
 * against a Motor whose contexts and connection strings point at a SQL Server the test expects to
 * fail. It requires each action to answer 400 with exactly one error that names SQL Server. Every
 * case gets a fresh Motor and fresh services. All of them share the one ExceptionHandler and
 * ResponseService made per run, and the assertions read the failure from that ResponseService.
 */
using EvbeLio.GALBEDEX.API.Controllers;
using EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
using EvbeLio.GALBEDEX.Recursos;
using EvbeLio.GALBEDEX.Recursos.Utilidades;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.FM;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SL.FendaNo.Negocio.ServiciosEntidad;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    /// <summary>
    /// Services joined to the API, each through its own first DB call: the certificate requests read the
    /// CIR_CODREP setting, the appointment search reads the entities before it opens each entity's database.
    /// </summary>
    public class ServiciosUnidosTests
    {
        /// <summary>
        /// All three contexts and both connection strings share one string, so whichever one an
        /// action opens first yields the same SQL Server error.
        /// </summary>
        private static Motor MotorSinBD()
        {
            // Connect Timeout=1 bounds each failed connection attempt to one second.
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            // The same Settings_M goes into the audit info and onto the Motor.
            var settings = new Settings_M { ProveedorBD = 1 };
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = settings };
            return new Motor
            {
                AHContexto = new AHContexto(new DbContextOptionsBuilder<AHContexto>().UseSqlServer(cadena).Options, auditoria),
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = settings,
                CadenaConexionFM = cadena,
                CadenaConexionGeneral = cadena,
                Usuario = "humano"
            };
        }

        /// <summary>
        /// The values are only switch keys; the appointments key keeps the method's own spelling,
        /// FitroNombramientos.
        /// </summary>
        [Theory]
        [InlineData("CertificadoIngRet/V1/CargarPeticiones")]
        [InlineData("BeneficiarioNovedad/FitroNombramientos")]
        [InlineData("ProcesoNovedad/SeleccionarProcesoNovedad")]
        [InlineData("Cronograma/Filtro")]
        [InlineData("Cronograma/AsignarCronogramaIntCes")]
        [InlineData("Cronograma/RemoverCronogramaIntCes")]
        [InlineData("Novedad/Filtro")]
        [InlineData("PadreCotizanteNovedad/Filtro")]
        public async Task Sin_base_de_datos_responde_400_con_el_error_del_servidor(string accion)
        {
            var manejador = new ExceptionHandler(new LogService());
            var respuesta = new ResponseService();
            // The assignment request carries a schedule code as text and one selected item, and
            // the removal request carries the same item without a code. Novedad/Filtro, the last
            // key, is the one reached through the discard arm.
            ActionResult resultado = accion switch
            {
                "CertificadoIngRet/V1/CargarPeticiones" => await new CertificadoIngRetController(new CertificadoIngRetService(MotorSinBD(), respuesta, manejador)).ObtenerPeticiones(),
                "BeneficiarioNovedad/FitroNombramientos" => await new BeneficiarioNovedadController(new BeneficiarioNovedadService(MotorSinBD(), respuesta, manejador))
                    .FitroNombramientos(new NombramientosFiltroViewModel { CodEmpleado = 1 }),
                "ProcesoNovedad/SeleccionarProcesoNovedad" => await new ProcesoNovedadController(new ProcesoNovedadService(MotorSinBD(), respuesta, manejador))
                    .SeleccionarProcesoNovedad(new SeleccionarProcesoNovedadRequest()),
                "PadreCotizanteNovedad/Filtro" => await new PadreCotizanteNovedadController(new PadreCotizanteNovedadService(MotorSinBD(), respuesta, manejador))
                    .Filtro(new PadreCotizanteFiltro()),
                "Cronograma/Filtro" => await new CronogramaController(new CronogramaService(MotorSinBD(), respuesta, manejador)).Filtro(new AplicarCronogramaFiltro()),
                "Cronograma/AsignarCronogramaIntCes" => await new CronogramaController(new CronogramaService(MotorSinBD(), respuesta, manejador))
                    .AsignarCronogramaIntCes(new RequestAsignarCronogramaIntCes { CodCronogramaTexto = "1", Lista = [new IntCesantiasSeleccionado { CodEntidad = 1, CodAsignado = 1 }] }),
                "Cronograma/RemoverCronogramaIntCes" => await new CronogramaController(new CronogramaService(MotorSinBD(), respuesta, manejador))
                    .RemoverCronogramaIntCes(new RequestAsignarCronogramaIntCes { Lista = [new IntCesantiasSeleccionado { CodEntidad = 1, CodAsignado = 1 }] }),
                _ => await new NovedadController(new NovedadService(MotorSinBD(), respuesta, manejador)).Filtro(new NovedadFiltro())
            };
            // The await returned instead of throwing, so each controller turned the service's
            // failure into a BadRequestObjectResult.
            Assert.IsType<BadRequestObjectResult>(resultado);
            // Estado false is the failed state the service leaves in the shared ResponseService.
            Assert.False(respuesta.Estado);
            // Assert.Single also fails if the service records more than one error, so a second
            // failing step after the first would break these cases.
            Assert.Contains("SQL Server", Assert.Single(respuesta.Errores));
        }
    }
}
