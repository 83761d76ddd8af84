/*
 * Drives the escalation and aid-schedule controllers against a Motor whose contexts and connection
 * strings all point at a SQL Server the test expects to fail, and checks that each action answers
 * 400. Each case builds fresh services around one ExceptionHandler and one ResponseService. After
 * the call the test reads the failed state and the error list from that same ResponseService.
 */
using EvbeLio.GALBEDEX.API.Controllers;
using EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
using EvbeLio.GALBEDEX.Recursos;
using EvbeLio.GALBEDEX.Recursos.Utilidades;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using SL.FendaNo.Negocio.ServiciosEntidad;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    /// <summary>
    /// The escalation and aid-schedule services, each through its controller down to its first DB call: the escalation
    /// filter and edit load read the cases over the kept model (EscalamientoBD), the aid filter runs its stored procedure.
    /// </summary>
    public class EscalamientoAuxiliosTests
    {
        /// <summary>
        /// The AH, FM and PE contexts and both connection strings share one string, so whichever
        /// one an action opens first fails with the same SQL Server error.
        /// </summary>
        private static Motor MotorSinBD()
        {
            // Connect Timeout=1 makes a failed connection give up after one second, which keeps
            // each case short.
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            // This one Settings_M instance goes into the audit info and onto the Motor, so the
            // contexts and the services read the same settings.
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
        /// Each value is the route of the action under test; it only picks an arm of the switch
        /// below.
        /// </summary>
        [Theory]
        [InlineData("Escalamiento/V1/CargarFiltro")]
        [InlineData("Escalamiento/V1/CargarEditar")]
        [InlineData("CronogramaAuxilios/Filtro")]
        public async Task Sin_base_de_datos_responde_400_con_el_error_del_servidor(string accion)
        {
            var manejador = new ExceptionHandler(new LogService());
            var respuesta = new ResponseService();
            // The aid-schedule arm builds its own service with a second Motor but the same
            // respuesta and manejador, so all three cases assert on the same objects.
            var escalamiento = new EscalamientoController(new EscalamientoService(MotorSinBD(), respuesta, manejador));
            // Every accion other than the two escalation routes reaches the aid-schedule filter
            // through the discard arm.
            ActionResult resultado = accion switch
            {
                "Escalamiento/V1/CargarFiltro" => await escalamiento.CargarFiltro(new FiltroEscalamientoViewModel { TipoConsulta = "G" }),
                "Escalamiento/V1/CargarEditar" => await escalamiento.CargarEditar(7m),
                _ => await new CronogramaAuxiliosController(new CronogramaAuxiliosService(MotorSinBD(), respuesta, manejador))
                    .Filtro(new AuxiliosPagoFiltroViewModel())
            };
            // The await returned instead of throwing, so the controller turned the database
            // failure into a BadRequestObjectResult.
            Assert.IsType<BadRequestObjectResult>(resultado);
            Assert.False(respuesta.Estado);
            // Exactly one error is allowed, and it must mention SQL Server, which ties the failure
            // to the database connection rather than to any other check.
            Assert.Contains("SQL Server", Assert.Single(respuesta.Errores));
        }
    }
}
