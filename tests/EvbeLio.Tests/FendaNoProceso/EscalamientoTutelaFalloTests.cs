using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// The tutela, aid and ruling-schedule processes joined with their BD classes: rules that act before the database,
    /// and each job up to its first database call.
    /// </summary>
    public class EscalamientoTutelaFalloTests
    {
        private static Motor MotorSinBD()
        {
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            var settings = new Settings_M { ProveedorBD = 1 };
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = settings };
            return new Motor
            {
                AHContexto = new AHContexto(new DbContextOptionsBuilder<AHContexto>().UseSqlServer(cadena).Options, auditoria),
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = settings,
                Usuario = "humano"
            };
        }

        // An assignment code of zero or less names no role: no user and no database call.
        [Fact]
        public async Task Auxilio_sin_asignacion_no_busca_usuario()
        {
            Assert.Equal(string.Empty, await new PrestacionAuxilioPrc(MotorSinBD()).ObtenerUsuario(3m, 1m, 0m, ""));
        }

        // Only items "prestacion-estado-empleado" in state SinConfigurar or ConCronograma are assigned; others are skipped
        // before the database, and an item without three fields fails.
        [Fact]
        public async Task Cronograma_de_fallos_omite_otros_estados_y_rechaza_items_mal_formados()
        {
            var prc = new CronogramaFalloPrc(MotorSinBD());
            await prc.AsignarCronogramaEmpleado("CR-1", new[] { "10-Cargado-20" });
            var ex = await Assert.ThrowsAsync<ApplicationException>(() => prc.AsignarCronogramaEmpleado("CR-1", new[] { "10-20" }));
            Assert.Contains("no contiene la información necesaria", ex.Message);
        }

        // Each job reaches its first database call: the tutela filter reads its settings; the ruling's severance list, the
        // escalation lookup, the ruling schedule, the tutela distribution list and the ruling/conciliation reparto read
        // their tables.
        [Theory]
        [InlineData("Tutela/CargarFiltroLista")]
        [InlineData("Fallo/CargarCesantiasEmpleado")]
        [InlineData("Escalamiento/TieneProcesoEscalamientoPrestacion")]
        [InlineData("CronogramaFallo/CargarFiltro")]
        [InlineData("Tutela/CargarFiltroRepartoTutela")]
        [InlineData("Fallo/ObtenerUsuariosValidacionDocumentos")]
        [InlineData("Conciliacion/ObtenerUsuariosValidacionDocumentos")]
        public async Task Llega_a_la_base_de_datos(string trabajo)
        {
            var motor = MotorSinBD();
            Func<Task> llamada = trabajo switch
            {
                "Tutela/CargarFiltroLista" => () => new PrestacionTutelaPrc(motor).CargarFiltroListaAsync(new TutelaFiltroViewModel()),
                "Fallo/CargarCesantiasEmpleado" => () => new FendaNo.BD.PE.FalloBD(motor).CargarCesantiasEmpleado(5m),
                "Escalamiento/TieneProcesoEscalamientoPrestacion" => () => new EscalamientoPrc(motor).TieneProcesoEscalamientoPrestacion(5m),
                "Tutela/CargarFiltroRepartoTutela" => () => new PrestacionTutelaPrc(motor).CargarFiltroRepartoTutelaAsync(new TutelaFiltroViewModel()),
                "Fallo/ObtenerUsuariosValidacionDocumentos" => () => Task.Run(() => new FalloPrc(motor).ObtenerUsuariosValidacionDocumentos("ValidadorDocFallo")),
                "Conciliacion/ObtenerUsuariosValidacionDocumentos" => () => Task.Run(() => new ConciliacionPrc(motor).ObtenerUsuariosValidacionDocumentos("ValidadorDocConci")),
                _ => () => new CronogramaFalloPrc(motor).CargarFiltro(new FendaNo.Modelo.FM.CronogramaFiltroFallo_M())
            };
            var ex = await Assert.ThrowsAnyAsync<Exception>(llamada);
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
