using System;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // CompensatorioProcesoPrc: the monthly compensatory-time run that CL/CompensatorioProcesoUC starts directly
    // (config 150 <> 'S'); Inicializar checks the user's permission first, and no SQL Server listens on 127.0.0.1.
    public class CompensatorioProcesoPrcTests
    {
        [Fact]
        public void Proceso_de_compensatorios_llega_a_la_BD()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                using (var prc = new CompensatorioProcesoPrc(SinServidor.NuevoMotor()))
                    prc.Inicializar("202403");
            });
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
