using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;

namespace EvbeLio.Tests.FMProceso
{
    // 010: the interest-on-severance processes that the EP starts by class name (IProcesoFM). No SQL Server listens on
    // 127.0.0.1: each runs to its first database call, the state it writes for its request.
    public class InteresesCesantiasFMTests
    {
        private static Motor MotorLocal()
        {
            // Connect Timeout=3 limits each failing connection attempt to about three seconds.
            return new Motor(new Certificado("humano", "", "Data Source=127.0.0.1,1433;Connect Timeout=3", EnumProveedorBD.SqlClient,
                EnumTipoBD.SqlServer, "humano", "localhost", "N", "127.0.0.1", "127.0.0.1"));
        }

        private static List<ProcesoFMParametro> Parametros(params string[] tipoValor)
        {
            // The first character becomes Tipo and the text from index 2 becomes Valor, dropping
            // the colon; for example "C:1,2" at index 3 gives Posicion 3, Tipo "C" and Valor
            // "1,2". A string shorter than two characters throws in Substring.
            return tipoValor.Select((x, i) => new ProcesoFMParametro { Posicion = i, Tipo = x.Substring(0, 1), Valor = x.Substring(2) }).ToList();
        }

        public static IEnumerable<object[]> Procesos()
        {
            yield return new object[] { "AsignarIntCesantiasPrc", new[] { "C:ENT", "C:202412A", "N:2024", "C:1,2" } };
            yield return new object[] { "LiquidarIntCesantiasPrc", new[] { "C:ENT", "N:2024", "C:1" } };
            yield return new object[] { "LiquidarSaldoIntCesantiaPrc", new[] { "N:2024", "N:1", "N:10412", "C:false" } };
            yield return new object[] { "RemoverIntCesantiasPrc", new[] { "N:2024", "C:1" } };
            yield return new object[] { "ConsultarIntCesantiasPrc", new[] { "C:202412A", "F:20241231" } };
            yield return new object[] { "ReportarIntCesantiasPrc", new[] { "C:202412A" } };
        }

        [Theory]
        [MemberData(nameof(Procesos))]
        public void Proceso_de_intereses_llega_a_la_BD_al_escribir_su_estado(string clase, string[] parametros)
        {
            // GetType returns null for an unknown class name; CreateInstance then throws outside
            // ThrowsAny, so the test fails.
            Type tipo = typeof(RemoverIntCesantiasPrc).Assembly.GetType("EvbeLio.FM.Proceso." + clase);
            // The class needs a public constructor that takes a single Motor.
            var proceso = (IProcesoFM)Activator.CreateInstance(tipo, MotorLocal());
            proceso.Inicializar(1, Parametros(parametros));

            Exception ex = Assert.ThrowsAny<Exception>(() => proceso.Ejecutar());

            bool rechazada = false;
            // The loop walks the whole inner chain, so a match at any depth sets the flag.
            for (Exception e = ex; e != null; e = e.InnerException)
                rechazada |= e is SocketException || e is System.Data.SqlClient.SqlException;
            Assert.True(rechazada, ex.ToString());
        }
    }
}
