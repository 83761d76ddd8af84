/*
 * Runs seven PP API entity services against a context whose connection points at an unreachable
 * local SQL Server, and checks that each one catches the failure and returns it in its response
 * instead of throwing. CargoEmpresaSe is tested on its own because its failure escapes as an
 * exception. NuevoContexto has to run before each service is built, since it sets the shared
 * static HumanoDbContext.Conexion. All services share one ExceptionHandler.
 */
using EvbeLio.PP.Datos;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Negocio;
using EvbeLio.PP.Negocio.ServiciosEntidad;
using EvbeLio.PP.Recursos;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.PPAPI
{
    /// <summary>
    /// PP API services (063) on the connection that Startup leaves in HumanoDbContext.Conexion. No SQL Server
    /// listens on 127.0.0.1: each job reaches its first database call and answers Estado false with the error.
    /// </summary>
    public class ServiciosPPTests
    {
        private static HumanoDbContext NuevoContexto()
        {
            // This static assignment is shared by every test in the process, and the three-second
            // connect timeout keeps each failed open short.
            HumanoDbContext.Conexion = new Conexion("humano", "", "Data Source=127.0.0.1,1433;Connect Timeout=3", 1, 1,
                "humano", "localhost", "N", "127.0.0.1", "127.0.0.1", "1");
            // The options are empty, so the context relies on the static Conexion assigned just
            // before it.
            return new HumanoDbContext(new DbContextOptionsBuilder<HumanoDbContext>().Options);
        }

        /// <summary>
        /// One handler is built once and passed to every service in the theory and in the fact.
        /// </summary>
        private static readonly ExceptionHandler Manejador = new ExceptionHandler(new LogService());

        /// <summary>
        /// Each entry takes the context and a fresh response and returns the service's own response
        /// task, so the theory runs once per service, each with a new context.
        /// </summary>
        public static TheoryData<Func<HumanoDbContext, IResponseService, Task<IResponseService>>> Trabajos =>
            new TheoryData<Func<HumanoDbContext, IResponseService, Task<IResponseService>>>
            {
                (c, r) => new BancoTramiteSe(c, r, Manejador).InsertarTramite(1m, 1m),
                (c, r) => new FondoTramiteSe(c, r, Manejador).InsertarTramite(1m),
                (c, r) => new GccSe(c, r, Manejador).DatosBasicoServidor(10412m),
                (c, r) => new CargoEmpresaValorSe(c, r, Manejador).Obtener("01"),
                (c, r) => new CargoSe(c, r, Manejador).Obtener("01"),
                (c, r) => new PresupuestoSe(c, r, Manejador).Obtener(1m),
                (c, r) => new VinculacionTramiteSe(c, r, Manejador).InsertarTramite(1m),
            };

        [Theory]
        [MemberData(nameof(Trabajos))]
        public async Task El_trabajo_llega_a_la_BD_y_responde_el_error(Func<HumanoDbContext, IResponseService, Task<IResponseService>> trabajo)
        {
            using (HumanoDbContext contexto = NuevoContexto())
            {
                // A new ResponseService for each run keeps one service's errors out of another
                // service's assertion.
                IResponseService respuesta = await trabajo(contexto, new ResponseService());

                Assert.False(respuesta.Estado);
                // Either text is accepted, because the failure can surface as the network error or
                // as the provider's open-failure message.
                Assert.Contains(respuesta.Errores, e => e.Contains("network-related") || e.Contains("failed on Open"));
            }
        }

        [Fact]
        public async Task CargoEmpresa_Obtener_llega_a_la_BD_por_su_contexto_y_lanza_el_error()
        {
            using (HumanoDbContext contexto = NuevoContexto())
            {
                // This service lets the failure escape, so ThrowsAnyAsync awaits the task and
                // accepts any exception type.
                Exception ex = await Assert.ThrowsAnyAsync<Exception>(() => new CargoEmpresaSe(contexto, new ResponseService(), Manejador).Obtener("01"));

                // Only the outermost message is checked.
                Assert.StartsWith("The underlying provider failed on Open", ex.Message);
            }
        }
    }
}
