using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the schedule payment jobs of benefits, other procedures, aids, bonds and transfers, which FendaNo's PagoPrc
    /// (PFM: ProcesoFM.Clase) and ReportePrc (AFM: PeticionFM.Clase) queue and the EP creates by class name with a Motor.
    /// Parameters as those queue them: position 0 the schedule, then the user (or the schedule date for the query).
    /// No SQL Server listens on 127.0.0.1, so each job stops at its first database call.
    /// </summary>
    public class PagoPrestacionFMTests
    {
        [Theory]
        [InlineData("AsignacionPagoPrestacionPrc", "C", "humano")]
        [InlineData("PagoPrestacionPrc", "C", "humano")]
        [InlineData("ConsultarPagoPrestacionPrc", "F", "20240331")]
        [InlineData("AsignacionPagoOTPrc", "C", "humano")]
        [InlineData("PagoOTPrc", "C", "humano")]
        [InlineData("AsignacionPagoAuxiliosPrc", "C", "humano")]
        [InlineData("PagoAuxiliosPrc", "C", "humano")]
        [InlineData("PagoBonoPrc", "C", "humano")]
        [InlineData("PagoTrasladoPrc", "C", "humano")]
        public void Proceso_de_pago_llega_a_la_BD(string clase, string tipo, string valor)
        {
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                var prc = (IProcesoFM)Activator.CreateInstance(typeof(IProcesoFM).Assembly.GetType("EvbeLio.FM.Proceso." + clase), NuevoMotor());
                prc.Inicializar(7, new List<ProcesoFMParametro>
                {
                    new ProcesoFMParametro { Posicion = 0, Tipo = "C", Valor = "202403AB1" },
                    new ProcesoFMParametro { Posicion = 1, Tipo = tipo, Valor = valor }
                });
                prc.Ejecutar();
            });

            Assert.Contains("SQL Server", ex.ToString());
        }

        [Theory]
        [InlineData("PagoPrestacionArchivoPrc")]
        [InlineData("PagoOTArchivoPrc")]
        [InlineData("PagoAuxiliosArchivoPrc")]
        [InlineData("PagoTrasladoArchivoPrc")]
        public void Archivo_de_pago_llega_a_la_BD(string clase)
        {
            Exception ex = Assert.ThrowsAny<Exception>(() =>
            {
                var prc = (IArchivoFM)Activator.CreateInstance(typeof(IArchivoFM).Assembly.GetType("EvbeLio.FM.Proceso." + clase), NuevoMotor());
                prc.Inicializar(7, new List<PeticionFMParametro> { new PeticionFMParametro { Posicion = 0, Tipo = "C", Valor = "202403AB1" } }, false, false);
                prc.Ejecutar();
            });

            Assert.Contains("SQL Server", ex.ToString());
        }
    }
}
