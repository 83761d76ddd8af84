using System;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // HistoricoLiquidacionPrc: CL/HistoricoLiquidacionUC records a manual historical settlement and
    // CL/HistoricoLiquidacionFltUC deletes one; its LiquidacionBD reads the configuration when built,
    // and no SQL Server listens on 127.0.0.1.
    public class HistoricoLiquidacionPrcTests
    {
        [Fact]
        public void Liquidacion_historica_llega_a_la_BD_al_crearse()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => new HistoricoLiquidacionPrc(SinServidor.NuevoMotor()));
            bool rechazada = false;
            for (Exception e = ex; e != null; e = e.InnerException)
                rechazada |= e is System.Data.SqlClient.SqlException;
            Assert.True(rechazada, ex.ToString());
        }
    }
}
