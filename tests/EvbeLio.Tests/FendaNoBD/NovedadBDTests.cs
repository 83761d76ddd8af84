using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace EvbeLio.Tests.FendaNoBD
{
    public class NovedadBDTests
    {
        // FM and PE contexts on SQL Server at 127.0.0.1, where no server listens.
        private static Motor MotorSinBD()
        {
            const string cadena = "Server=127.0.0.1,1433;Database=HUMANOFM;User Id=humano;Password=humano;TrustServerCertificate=True;Connect Timeout=1";
            var auditoria = new AuditoriaInfo_M { Usuario = "humano", CadenaConexion = "", Settings = new Settings_M() };
            return new Motor
            {
                FMContexto = new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer(cadena).Options, auditoria),
                PEContexto = new PEContexto(new DbContextOptionsBuilder<PEContexto>().UseSqlServer(cadena).Options, auditoria),
                Settings = new Settings_M { ProveedorBD = 1 },
                CadenaConexionFM = cadena,
                Usuario = "humano"
            };
        }

        // Each job builds its context's model (the novelty with its detail rows; the LQS affiliate; the benefit claim that
        // Particular/Conexion reads) and stops at the missing server.
        [Theory]
        [InlineData("novedad")]
        [InlineData("estado")]
        [InlineData("prestacion")]
        public async Task Sin_base_de_datos_llega_hasta_el_servidor(string trabajo)
        {
            Motor motor = MotorSinBD();
            Func<Task> accion = trabajo switch
            {
                "novedad" => () => new NovedadBD(motor).SeleccionarAsync(1),
                "estado" => () => new AfiliadoBD(motor).CambiasEstadoByAfiliado(new Afiliado_MFM { CODAFILIADO = 1 }, 1),
                _ => () => new PrestacionEconomicaBD(motor).SeleccionarAsync(1)
            };
            var error = await Assert.ThrowsAsync<Microsoft.Data.SqlClient.SqlException>(accion);
            Assert.Contains("SQL Server", error.Message);
        }
    }
}
