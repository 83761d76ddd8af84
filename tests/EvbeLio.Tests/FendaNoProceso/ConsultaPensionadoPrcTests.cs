using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.Pensionado;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Pensionado;
using FendaNo.Proceso.Pensionado;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// Pensioner lookup (002 Pensionado/ConsultaPensionadoPrc over 030 ConsultaPensionadoBD): no server listens on 127.0.0.1.
    /// </summary>
    public class ConsultaPensionadoPrcTests
    {
        /// <summary>
        /// All four contexts share one connection string and one AuditoriaInfo_M. The Motor and the
        /// audit info hold the same Settings_M instance.
        /// </summary>
        private static Motor MotorSinBD()
        {
            // Connect Timeout=1 keeps each failed connection attempt to about one second.
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            var settings = new Settings_M { ProveedorBD = 1 };
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = settings };
            return new Motor
            {
                AHContexto = new AHContexto(new DbContextOptionsBuilder<AHContexto>().UseSqlServer(cadena).Options, auditoria),
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                PensionadoContexto = new PensionadoContexto(new DbContextOptionsBuilder<PensionadoContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = settings,
                CadenaConexionFM = "",
                CadenaConexionGeneral = "",
                Usuario = "humano"
            };
        }

        // The search first reads the state lists of alias CONPENAUXCONF, where it stops.
        [Fact]
        public async Task La_busqueda_se_detiene_en_los_estados_de_la_configuracion()
        {
            var prc = new ConsultaPensionadoPrc(MotorSinBD());

            // The message is searched in ex.ToString(), which also includes inner exceptions, so a
            // wrapped SQL Server error still matches.
            Exception ex = await Assert.ThrowsAnyAsync<Exception>(() => prc.CargarFiltroAsync(new ConsultarPensionadoFiltro_M { CodTipoDocumento = 1, NumDocumento = "123" }));

            Assert.Contains("SQL Server", ex.ToString());
        }

        // The queries written over the kept model are translated and reach the database (they fail on connecting, not on
        // translating).
        [Theory]
        [InlineData("Filtro")]
        [InlineData("Pension")]
        [InlineData("Auxilio")]
        [InlineData("DatosPersonales")]
        [InlineData("BeneficiariosPension")]
        [InlineData("BeneficiariosAuxilio")]
        public async Task Las_consultas_llegan_a_la_base(string consulta)
        {
            var bd = new ConsultaPensionadoBD(MotorSinBD());
            // One list serves as both state arguments of the filter and as the state list of the
            // benefit queries.
            var estados = new List<decimal> { 1 };

            // The discard arm serves the BeneficiariosAuxilio case.
            Func<Task> llamada = consulta switch
            {
                "Filtro" => () => bd.CargarFiltroAsync(1, "123", estados, estados),
                "Pension" => () => bd.ConsultarPrestacionPension(1, estados),
                "Auxilio" => () => bd.ConsultarPrestacionAuxilio(1, estados),
                "DatosPersonales" => () => bd.ConsultarDatosPersonales(1),
                "BeneficiariosPension" => () => bd.ConsultarBeneficiariosPension(1),
                _ => () => bd.ConsultarBeneficiariosAuxilio(1)
            };

            var ex = await Assert.ThrowsAnyAsync<Exception>(llamada);
            // The exception must itself be a DbException rather than a wrapper, which shows the
            // query was built and failed only at the connection.
            Assert.IsAssignableFrom<System.Data.Common.DbException>(ex);
        }
    }
}
