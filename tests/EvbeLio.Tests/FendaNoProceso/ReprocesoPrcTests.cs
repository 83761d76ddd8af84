/*
 * Checks that loading a bank file schedule in the payment reprocess fails once it needs the
 * database. The check looks for the SQL Server provider's text in that failure. MotorSinBD builds
 * a fresh Motor for the test, with every context pointing at a connection that cannot open.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.FM;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// Payment reprocess (002 FM/ReprocesoPrc over the 030 Reproceso*BD classes): every operation first asks the AH
    /// database for the caller's role, which is where it stops without a server on 127.0.0.1.
    /// </summary>
    public class ReprocesoPrcTests
    {
        private static Motor MotorSinBD()
        {
            // Connect Timeout=1 limits each failed connection attempt to about a second, so the
            // test fails quickly instead of waiting out the driver's default timeout.
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            // ProveedorBD 1 matches the UseSqlServer options below. The same Settings_M instance
            // goes to the audit info, and through it to every context, and to the Motor.
            var settings = new Settings_M { ProveedorBD = 1 };
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = settings };
            return new Motor
            {
                AHContexto = new AHContexto(new DbContextOptionsBuilder<AHContexto>().UseSqlServer(cadena).Options, auditoria),
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                PensionadoContexto = new PensionadoContexto(new DbContextOptionsBuilder<PensionadoContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = settings,
                // As the GALBEDEX Startup leaves them under SQL Server (ProveedorBD 1).
                CadenaConexionFM = "",
                CadenaConexionGeneral = "",
                Usuario = "humano"
            };
        }

        [Fact]
        public async Task Cargar_archivo_del_banco_se_detiene_en_la_consulta_del_rol()
        {
            var reproceso = new ReprocesoPrc(MotorSinBD());

            // ThrowsAnyAsync accepts the exception type and any type derived from it, so the test
            // does not depend on which wrapper the process throws.
            Exception ex = await Assert.ThrowsAnyAsync<Exception>(() => reproceso.CargarDatos(new ReprocesoCronogramaFiltroViewModel { CodCronogramaTexto = "202401P1" }));

            // ToString includes inner exceptions, so the provider's message is found even when the
            // process wraps it in its own exception.
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
