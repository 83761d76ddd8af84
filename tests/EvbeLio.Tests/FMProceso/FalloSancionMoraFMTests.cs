/*
 * Checks that three FM processes get as far as a database call when no server answers: the ruling
 * liquidation, the late-payment sanction legal-data file and the pensioners' garnishment payment
 * assignment. Each test builds its process with a Motor from SinServidor.NuevoMotor. A test passes
 * only if an exception is thrown and its full text mentions "SQL Server". For LiquidarFalloPrc and
 * AsignacionPagoPensionadoEmbargoPrc the calls run in order: construct, Inicializar with
 * positional parameters, then Ejecutar. ProcesoSancionMoraArchivoLegisPrc already fails in its
 * constructor.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: ruling liquidation, the legal-data file of late-payment sanctions and the pensioners' garnishment payment
    /// assignment, run by the EP for a PFM request (ProcesoFM.Clase "LiquidarFalloPrc", "ProcesoSancionMoraArchivoLegisPrc",
    /// "AsignacionPagoPensionadoEmbargoPrc"). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class FalloSancionMoraFMTests
    {
        [Fact]
        public void LiquidarFallo_llega_a_la_BD()
        {
            // parameters as FendaNo's FalloPrc.LiquidarFactores queues them
            var parametros = new List<ProcesoFMParametro>
            {
                new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = "125" },
                new ProcesoFMParametro { Posicion = 1, Tipo = "N", Valor = "7" },
                new ProcesoFMParametro { Posicion = 2, Tipo = "F", Valor = "20240331" },
                new ProcesoFMParametro { Posicion = 3, Tipo = "C", Valor = "True" },
                new ProcesoFMParametro { Posicion = 4, Tipo = "C", Valor = "F01" }
            };
            // The using block disposes the process after the assertion, and also when the
            // assertion throws.
            using (var prc = new LiquidarFalloPrc(NuevoMotor()))
            {
                prc.Inicializar(1, parametros);
                // Only Ejecutar sits inside ThrowsAny, so an exception from the constructor or
                // Inicializar fails the test instead of passing it.
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());
                // Exception.ToString includes the inner exceptions, so the text can come from any
                // level of the chain and not only from the outer message.
                Assert.Contains("SQL Server", ex.ToString());
            }
        }

        [Fact]
        public void ProcesoSancionMoraArchivoLegis_llega_a_la_BD_al_buscar_la_conexion_general()
        {
            // The constructor is the call under test here: it reaches the database before any
            // Inicializar or Ejecutar.
            Exception ex = Assert.ThrowsAny<Exception>(() => new ProcesoSancionMoraArchivoLegisPrc(NuevoMotor()));
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Fact]
        public void AsignacionPagoPensionadoEmbargo_llega_a_la_BD()
        {
            // The constructor, Inicializar and Ejecutar all run inside the lambda, so a failure at
            // any of the three steps satisfies ThrowsAny; only the text is checked below.
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                using (var prc = new AsignacionPagoPensionadoEmbargoPrc(NuevoMotor()))
                {
                    prc.Inicializar(1, new List<ProcesoFMParametro>
                    {
                        new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "202403AB1" },
                        new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = "N01-3" },
                        new ProcesoFMParametro { Posicion = 2, Tipo = "C", Valor = "A" }
                    });
                    prc.Ejecutar();
                }
            });
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
