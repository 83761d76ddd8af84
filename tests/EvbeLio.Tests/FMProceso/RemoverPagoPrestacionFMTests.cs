using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: removal of benefit, other-procedure and aid payments from their schedule, run by the EP for a PFM request (ProcesoFM.Clase
    /// "RemoverPagoPrestacionPrc" / "RemoverPagoOTPrc" / "RemoverPagoAuxiliosPrc"). No SQL Server listens on 127.0.0.1.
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

        [Fact]
        public void RemoverPagoOT_llega_a_la_BD()
        {
            // parameters as FendaNo's PagoPrc queues them: position 0 the schedule, 1 the user
            var prc = new RemoverPagoOTPrc(NuevoMotor());
            prc.Inicializar(1, new List<ProcesoFMParametro>
            {
                new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "202403AB1" },
                new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = "humano" }
            });
            Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Fact]
        public void RemoverPagoAuxilios_llega_a_la_BD()
        {
            var prc = new RemoverPagoAuxiliosPrc(NuevoMotor());
            prc.Inicializar(1, new List<ProcesoFMParametro>());
            Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
