using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the certificate, bond payment and severance-interest payment file jobs that the EP runs for an AFM request (PeticionFM.Clase). No SQL Server listens on 127.0.0.1.
    /// </summary>
    public class ArchivoCertFMTests
    {
        private static List<PeticionFMParametro> Parametros(params string[] valores)
        {
            var lista = new List<PeticionFMParametro>();
            for (int i = 0; i < valores.Length; i++)
                lista.Add(new PeticionFMParametro { Posicion = i, Tipo = "C", Valor = valores[i] });
            return lista;
        }

        [Fact]
        public void Certificado_de_ingresos_y_retenciones_llega_a_la_BD()
        {
            // person type 1 (teacher): entity, employee, vigencia; the entity's Motor is read from the database
            var prc = new ArchivoCertIngRetPrc(NuevoMotor());
            Exception ex = Assert.ThrowsAny<Exception>(() => prc.Inicializar(1, Parametros("1", "1", "7", "2024"), false, false));
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Fact]
        public void Certificado_de_cesantias_e_intereses_llega_a_la_BD()
        {
            var prc = new ArchivoCertCesantiasIntPrc(NuevoMotor());
            Exception ex = Assert.ThrowsAny<Exception>(() => prc.Inicializar(1, Parametros("1", "7"), false, false));
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Fact]
        public void Archivo_de_pago_de_bonos_llega_a_la_BD()
        {
            // the general schema's Motor is read from the database before the request is marked as running
            Exception ex = Assert.ThrowsAny<Exception>(() => new PagoBonoArchivoPrc(NuevoMotor()).Inicializar(1, Parametros("1"), false, false));
            Assert.Contains("SQL Server", ex.ToString());
        }

        [Fact]
        public void Archivo_de_pago_de_intereses_de_cesantias_llega_a_la_BD()
        {
            // as FendaNo's ReportePrc queues it: schedule text code and the first consecutive; the request is marked as running first
            var parametros = new List<PeticionFMParametro>
            {
                new PeticionFMParametro { Posicion = 0, Tipo = "C", Valor = "202412A" },
                new PeticionFMParametro { Posicion = 1, Tipo = "N", Valor = "1" }
            };
            Exception ex = Assert.ThrowsAny<Exception>(() => new PagoIntCesantiasArchivoPrc(NuevoMotor()).Inicializar(1, parametros, true, false));
            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
