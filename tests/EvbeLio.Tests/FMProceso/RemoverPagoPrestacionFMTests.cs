using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: removal of benefit payments from their schedule, run by the EP for a PFM request (ProcesoFM.Clase
    /// "RemoverPagoPrestacionPrc", no parameters). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class RemoverPagoPrestacionFMTests
    {
        [Fact]
        public void RemoverPagoPrestacion_llega_a_la_BD()
        {
            var prc = new RemoverPagoPrestacionPrc(NuevoMotor());
            prc.Inicializar(1, new List<ProcesoFMParametro>());
            Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
