using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the SXM liquidation that the EP runs for a PFM request (ProcesoFM.Clase "LiquidarSXMPrc"). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class LiquidarSXMFMTests
    {
        [Fact]
        public void LiquidarSXM_llega_a_la_BD()
        {
            // parameters as the SXM screen queues them: position 0 the claim, 1 the entity
            var parametros = new List<ProcesoFMParametro>
            {
                new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = "1234" },
                new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = "7" }
            };
            using (var prc = new LiquidarSXMPrc(NuevoMotor()))
            {
                prc.Inicializar(1, parametros);
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
                Assert.Contains("SQL Server", ex.ToString());
            }
        }
    }
}
