/*
 * Runs VacacionesInterrumpidasPrc with no database server: Filtrar has to reach SQL Server and
 * fail there, while TotalDiasCalendario counts days without a server.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // VacacionesInterrumpidasPrc interrupts taken vacations (CL/VacacionesInterrumpidas screens, SS absences). Its data
    // comes from VacacionesInterrumpidasBD.
    public class VacacionesInterrumpidasPrcTests
    {
        [Fact]
        public void Filtrar_lee_las_interrupciones_en_la_BD()
        {
            using (var prc = new VacacionesInterrumpidasPrc(SinServidor.NuevoMotor()))
            {
                // A filter with only NUMVINCULACION set still queries the database, so the error
                // text names SQL Server.
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Filtrar(new VacacionesInterrumpidas_MCL { NUMVINCULACION = 1 }));
                Assert.Contains("SQL Server", ex.ToString());
            }
        }

        /// <summary>
        /// Both end dates are counted: 27 Feb to 1 Mar 2024 covers the 27th, 28th, 29th and 1 Mar,
        /// which gives 4.
        /// </summary>
        [Theory]
        [InlineData("2024-03-05", "2024-03-05", 1)]   // both ends count
        [InlineData("2024-02-27", "2024-03-01", 4)]   // calendar days: the leap 29th counts
        public void TotalDiasCalendario_cuenta_los_dias_calendario_incluidos_los_extremos(string ini, string fin, decimal dias)
        {
            using (var prc = new VacacionesInterrumpidasPrc(SinServidor.NuevoMotor()))
                Assert.Equal(dias, prc.TotalDiasCalendario(DateTime.Parse(ini), DateTime.Parse(fin)));
        }
    }
}
