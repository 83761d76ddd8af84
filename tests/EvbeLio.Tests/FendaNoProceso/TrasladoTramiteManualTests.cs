using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// The contribution-transfer process (TrasladoAportePrc over TrasladoAporteBD) and the manual-procedure uploads
    /// (TramiteManualPrc over TramiteManualBD): rules that act before the database, and each job up to its first
    /// database call.
    /// </summary>
    public class TrasladoTramiteManualTests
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

        // Overlapping service periods are trimmed against the ones kept before them, and a period lying wholly inside a
        // kept one is dropped, so no day is counted twice.
        [Fact]
        public void Historia_laboral_normalizada_no_cuenta_dos_veces_los_dias()
        {
            var prc = new TrasladoAportePrc(MotorSinBD());
            var lista = new List<FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP>
            {
                new() { CODHISTORIALABCONSOLIDADA = 1, FECHAINI = new DateTime(2020, 1, 1), FECHAFIN = new DateTime(2020, 3, 31) },
                new() { CODHISTORIALABCONSOLIDADA = 2, FECHAINI = new DateTime(2020, 3, 15), FECHAFIN = new DateTime(2020, 6, 30) },
                new() { CODHISTORIALABCONSOLIDADA = 3, FECHAINI = new DateTime(2020, 2, 1), FECHAFIN = new DateTime(2020, 2, 28) },
            };

            var normalizada = prc.CargarHistoriaLabNormalizada(lista, new DateTime(2020, 12, 31));

            Assert.Equal(new[] { (1m, new DateTime(2020, 1, 1), new DateTime(2020, 3, 31)), (2m, new DateTime(2020, 4, 1), new DateTime(2020, 6, 30)) },
                normalizada.Select(x => (x.CODHISTORIALABCONSOLIDADA, x.FECHAINI, x.FECHAFIN!.Value)));
        }

        // An upload with no file is refused before anything is stored.
        [Fact]
        public async Task Tramite_manual_rechaza_documento_vacio()
        {
            var prc = new TramiteManualPrc(MotorSinBD());
            Assert.Contains("no puede venir vacio", Assert.Throws<ApplicationException>(() => prc.CargarDocumento(5m, "acta.pdf", null!)).Message);
            Assert.Contains("no puede venir vacio", (await Assert.ThrowsAsync<ApplicationException>(() => prc.CargarArchivoProcesoMasivo("lote.xlsx", null!))).Message);
        }

        // Each job reaches its first database call: the transfer request, the distribution list, a criterion answer,
        // and the next number of a manual-procedure document.
        [Theory]
        [InlineData("Traslado/CargarSolicitudTraslado")]
        [InlineData("Traslado/CargarFiltroRepartoTraslado")]
        [InlineData("Traslado/GuardarDocumentoCriterio")]
        [InlineData("TramiteManual/CargarDocumento")]
        public async Task Llega_a_la_base_de_datos(string trabajo)
        {
            var motor = MotorSinBD();
            Func<Task> llamada = trabajo switch
            {
                "Traslado/CargarSolicitudTraslado" => () => new TrasladoAportePrc(motor).CargarSolicitudTrasladoAsync(5m),
                "Traslado/CargarFiltroRepartoTraslado" => () => new TrasladoAportePrc(motor).CargarFiltroRepartoTrasladoAsync(new TrasladoRepartoFiltroViewModel { Entidad = "1" }),
                "Traslado/GuardarDocumentoCriterio" => () => Task.Run(() => new TrasladoAportePrc(motor).GuardarDocumentoCriterio(5m, 1m, 2m, 1m, "S")),
                _ => () => Task.Run(() => new TramiteManualPrc(motor).CargarDocumento(5m, "acta.pdf", new MemoryStream(new byte[] { 1 }))),
            };
            var ex = await Assert.ThrowsAnyAsync<Exception>(llamada);
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
