/*
 * Calls the Util validation probe and the member lookup through their controllers with a Motor
 * that cannot reach its database, and checks that each answers 400 with one error naming SQL
 * Server. The prefix argument tells the two apart: the probe's message must begin with "Error EF:
 * ", the lookup's is not checked for a prefix.
 */
using EvbeLio.GALBEDEX.API.Controllers;
using EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
using EvbeLio.GALBEDEX.Recursos;
using EvbeLio.GALBEDEX.Recursos.Utilidades;
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    public class ServiciosTests
    {
        // The Motor that Startup builds, with SQL Server on 127.0.0.1 where no server listens.
        private static Motor MotorSinBD()
        {
            // The one-second connect timeout keeps the failing connection from stalling the test.
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            // Only the AH and FM contexts are set on this Motor, and its Settings_M is a separate
            // instance from the one in the audit info.
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = new Settings_M() };
            return new Motor
            {
                AHContexto = new AHContexto(new DbContextOptionsBuilder<AHContexto>().UseSqlServer(cadena).Options, auditoria),
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = new Settings_M(),
                Usuario = "humano"
            };
        }

        [Theory]
        [InlineData("Util/Validar", "Error EF: ")]          // the probe names the step that failed
        [InlineData("Afiliado/SeleccionarAfiliado", "")]
        public async Task Sin_base_de_datos_el_servicio_responde_400_con_el_error(string accion, string prefijo)
        {
            var manejador = new ExceptionHandler(new LogService());
            var respuesta = new ResponseService();
            // Any accion other than Util/Validar selects the member lookup for code 1.
            ActionResult resultado = accion == "Util/Validar"
                ? await new UtilController(new UtilService(MotorSinBD(), respuesta, manejador)).Validar()
                : await new AfiliadoController(new AfiliadoService(MotorSinBD(), respuesta, manejador)).SeleccionarAfiliado(1);
            Assert.IsType<BadRequestObjectResult>(resultado);
            Assert.False(respuesta.Estado);
            var error = Assert.Single(respuesta.Errores);
            // With the empty prefix StartsWith holds for any text, so the lookup case rests on the
            // SQL Server check alone.
            Assert.StartsWith(prefijo, error);
            Assert.Contains("SQL Server", error);
        }
    }
}
