/*
 * Tests ReporteRuafPrc in two ways: Ejecutar fails at its first database call, and FormatoNumero
 * formats a numeric string with a pattern. Ejecutar is given, in positions 0 to 3, the annex, the
 * output file name and the start and end dates of the period. The first test accepts the failure
 * if any exception in the inner chain is a SqlException or a SocketException.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;

namespace EvbeLio.Tests.FMProceso
{
    // 010 ReporteRuafPrc: the RUAF annex files (process started by the EP with annex, file name and period).
    public class ReporteRuafTests
    {
        [Fact]
        public void Ejecutar_llega_a_la_BD_al_abrir_el_estado_del_proceso()
        {
            using (var prc = new ReporteRuafPrc(SinServidor.NuevoMotor()))
            {
                prc.Inicializar(7, new List<ProcesoFMParametro>
                {
                    new ProcesoFMParametro { Posicion = 0, Tipo = "N", Valor = "1" },
                    new ProcesoFMParametro { Posicion = 1, Tipo = "C", Valor = "ruaf.txt" },
                    new ProcesoFMParametro { Posicion = 2, Tipo = "F", Valor = "20240101" },
                    new ProcesoFMParametro { Posicion = 3, Tipo = "F", Valor = "20240131" }
                });

                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Ejecutar());

                bool sinServidor = false;
                // The loop walks the whole chain, so the match can come from any level.
                for (Exception e = ex; e != null; e = e.InnerException)
                    sinServidor |= e is System.Data.SqlClient.SqlException || e is System.Net.Sockets.SocketException;
                Assert.True(sinServidor, ex.ToString());
            }
        }

        /// <summary>
        /// A null value returns the pattern itself, so null with "00" gives "00". The other rows
        /// read the value as a number and format it with a decimal point: "12" with "0.0" gives
        /// "12.0".
        /// </summary>
        [Theory]
        [InlineData(null, "00", "00")]
        [InlineData("0", "0.00000", "0.00000")]
        [InlineData("12", "0.0", "12.0")]
        public void FormatoNumero_devuelve_el_formato_sin_valor_y_usa_punto_decimal(string valor, string formato, string esperado)
        {
            // A new process is built and disposed for each data row; FormatoNumero needs no
            // Inicializar first.
            using (var prc = new ReporteRuafPrc(SinServidor.NuevoMotor()))
            {
                Assert.Equal(esperado, prc.FormatoNumero(valor, formato));
            }
        }
    }
}
