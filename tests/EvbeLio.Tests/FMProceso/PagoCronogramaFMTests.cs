/*
 * Runs two payment-schedule processes started by the EP against a Motor from
 * SinServidor.NuevoMotor, with no server behind it. PagoFalloPrc must fail with an
 * ApplicationException whose own message starts with the connection-error text.
 * AsignacionPagoPensionadoPrc passes if SinServidor_ finds a SqlException or a SocketException in
 * the inner chain.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;

namespace EvbeLio.Tests.FMProceso
{
    // 010: the payment-schedule processes started by the EP (schedule text code and its parameters); they work on the
    // EvbeLio-side EvbeLio.FM.BD.CronogramaBD.
    public class PagoCronogramaFMTests
    {
        /// <summary>
        /// A member named SinServidor would hide the SinServidor class inside this class, and
        /// SinServidor.NuevoMotor() below would stop compiling.
        /// </summary>
        private static bool SinServidor_(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is System.Data.SqlClient.SqlException || e is System.Net.Sockets.SocketException) return true;
            return false;
        }

        /// <summary>
        /// Posicion comes from the tuple index: ("C", "202403AB1"), ("C", "humano") become
        /// positions 0 and 1.
        /// </summary>
        private static List<ProcesoFMParametro> Parametros(params (string tipo, string valor)[] valores)
        {
            var lista = new List<ProcesoFMParametro>();
            for (int i = 0; i < valores.Length; i++)
                lista.Add(new ProcesoFMParametro { Posicion = i, Tipo = valores[i].tipo, Valor = valores[i].valor });
            return lista;
        }

        [Fact]
        public void PagoFallo_llega_a_la_BD_al_buscar_la_conexion_general()
        {
            // ObtenerMotorGeneral reports the missing server in its own message.
            var ex = Assert.Throws<ApplicationException>(() =>
            {
                using (var prc = new PagoFalloPrc(SinServidor.NuevoMotor()))
                {
                    prc.Inicializar(7, Parametros(("C", "202403AB1"), ("C", "humano")));
                    prc.Ejecutar();
                }
            });

            // Assert.Throws needs exactly ApplicationException, not a subclass, and only the
            // message prefix is fixed; the text after it is not checked.
            Assert.StartsWith("Error estableciendo la conexión: ", ex.Message);
        }

        [Fact]
        public void AsignacionPagoPensionado_llega_a_la_BD()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                using (var prc = new AsignacionPagoPensionadoPrc(SinServidor.NuevoMotor()))
                {
                    // "1,2" is passed as one text parameter at position 3, not split.
                    prc.Inicializar(7, Parametros(("C", "202403AB1"), ("C", "N01"), ("N", "3"), ("C", "1,2")));
                    prc.Ejecutar();
                }
            });

            Assert.True(SinServidor_(ex), ex.ToString());
        }
    }
}
