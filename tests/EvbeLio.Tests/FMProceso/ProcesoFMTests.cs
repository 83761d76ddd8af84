/*
 * Tests the rules that the FM processes' Inicializar rests on, without any database.
 * FMExtension.ValorParametro finds the parameter by Posicion and converts Valor by Tipo: "N" to
 * decimal, "C" left as text, "F" to a DateTime read as yyyyMMdd. A missing position, an unknown
 * type or an unreadable value raises ApplicationException with a fixed message prefix. It also
 * checks UtilPrc.ObtenerCadenaMensajeException and the message GestionarInstanciaPrc gives when a
 * plugin assembly is absent.
 */
using System;
using System.Collections.Generic;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;

namespace EvbeLio.Tests.FMProceso
{
    // 010: the rules that the FM processes started by the EP (AFM/PFM, IProcesoFM.Inicializar) rest on.
    public class ProcesoFMTests
    {
        private static List<ProcesoFMParametro> Parametros(string tipo, string valor)
        {
            // The single parameter sits at position 1, so a lookup at 1 finds it and a lookup at 2
            // does not.
            return new List<ProcesoFMParametro> { new ProcesoFMParametro { Posicion = 1, Tipo = tipo, Valor = valor } };
        }

        [Theory]
        [InlineData("N", "1500.5", 1500.5)]
        [InlineData("C", "ABC", "ABC")]
        public void ValorParametro_convierte_segun_el_tipo(string tipo, string valor, object esperado)
        {
            object resultado = FMExtension.ValorParametro(Parametros(tipo, valor), 1);

            // Attribute arguments cannot be decimal, so 1500.5 arrives as a double and is cast to
            // decimal before it is compared with the boxed result.
            Assert.Equal(esperado is double d ? (object)(decimal)d : esperado, resultado);
        }

        [Fact]
        public void ValorParametro_lee_las_fechas_como_yyyyMMdd()
        {
            Assert.Equal(new DateTime(2024, 3, 31), FMExtension.ValorParametro(Parametros("F", "20240331"), 1));
        }

        [Theory]
        [InlineData(2, "N", "1", "No se encuentra un parametro en la posición 2")]
        [InlineData(1, "X", "1", "Error formateando el valor del parametro: Tipo de parametro desconocido (X)")]
        [InlineData(1, "F", "31/03/2024", "Error formateando el valor del parametro: ")]
        public void ValorParametro_falla_con_ApplicationException(int posicion, string tipo, string valor, string inicioMensaje)
        {
            // The third row fails because "31/03/2024" is not yyyyMMdd; only the prefix is fixed,
            // since the rest of the message comes from the underlying parse error.
            var ex = Assert.Throws<ApplicationException>(() => FMExtension.ValorParametro(Parametros(tipo, valor), posicion));

            Assert.StartsWith(inicioMensaje, ex.Message);
        }

        [Fact]
        public void ObtenerCadenaMensajeException_une_los_mensajes_internos_sin_punto_final()
        {
            var ex = new ApplicationException("Fallo el proceso.", new InvalidOperationException("Sin conexion."));

            // The messages are joined with a space and only the last trailing period is dropped:
            // "Fallo el proceso." and "Sin conexion." give "Fallo el proceso. Sin conexion".
            Assert.Equal("Fallo el proceso. Sin conexion", UtilPrc.ObtenerCadenaMensajeException(ex));
        }

        [Fact]
        public void GestionarInstancia_sin_el_ensamblado_del_plugin_falla_con_mensaje_claro()
        {
            // The second argument is null, and the message prefix alone is checked.
            var ex = Assert.Throws<ApplicationException>(() => new GestionarInstanciaPrc().ObtenerInstanciaProceso("SincronizarDatosProcesoPrc", null));

            Assert.StartsWith("No se puede encontrar la clase EvbeLio.FM.Proceso en ", ex.Message);
        }
    }
}
