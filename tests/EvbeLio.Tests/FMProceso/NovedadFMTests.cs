/*
 * Checks that the FM change-request jobs reach their first database call, and that the
 * parent-cotizante form rules reject bad input without one. The job tests use
 * SinServidor.NuevoMotor. They accept the thrown exception only if ConexionRechazada finds a
 * refused socket or a SqlException in its inner chain. The beneficiary and parent-cotizante
 * processes fail in their constructors, the filter and schedule jobs fail on their load call, and
 * ReporteMenPago fails in Inicializar. The validation theory skips the constructor, so
 * ValidarDatosBasicos runs on an object whose fields are unset.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Serialization;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EVROLIN.HG.BD;
using Xunit;
using PadreCotizanteViewModel = FendaNo.Modelo.FM.PadreCotizanteViewModel;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 003/010: the FM change-request jobs (novelty flow, beneficiary and parent-cotizante requests,
    /// pensioner schedule, an EP report) and the form rules their screens rest on. No SQL Server
    /// listens on 127.0.0.1: every job stops at its first database call.
    /// </summary>
    public class NovedadFMTests
    {
        /// <summary>
        /// There are two passes over the chain: first for a SocketException with ConnectionRefused,
        /// then for any SqlException. A SocketException with another error code, such as a timeout,
        /// counts only if a SqlException is also in the chain.
        /// </summary>
        private static bool ConexionRechazada(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return true;
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is System.Data.SqlClient.SqlException) return true;
            return false;
        }

        [Fact]
        public void Filtro_de_procesos_de_novedad_llega_a_la_BD()
        {
            using (var prc = new ProcesoNovedadPrc(NuevoMotor()))
            {
                var filtro = new ProcesoNovedadFiltroViewModel { CodTipoDocumento = 1, NumeroDocumento = "123" };
                // Only CargarProcesoNovedadFiltro sits inside ThrowsAny, so the constructor must
                // succeed without the database.
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.CargarProcesoNovedadFiltro(filtro));
                Assert.True(ConexionRechazada(ex), ex.ToString());
            }
        }

        [Fact]
        public void Afiliacion_de_beneficiario_llega_a_la_BD_al_crearse()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => new BeneficiarioAfiliacionPrc(NuevoMotor()));
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        [Fact]
        public void Novedad_de_padre_cotizante_llega_a_la_BD_al_crearse()
        {
            Exception ex = Assert.ThrowsAny<Exception>(() => new PadreCotizantePrc(NuevoMotor()));
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        [Fact]
        public void Cronograma_de_pensionados_para_asignar_llega_a_la_BD()
        {
            using (var prc = new CronogramaPensionadoPrc(NuevoMotor()))
            {
                // The failure has to come from the load call itself; the using block disposes prc
                // after the assertion.
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.CargarParaAsignarCronogramaAPensionado("N01", 3, 7));
                Assert.True(ConexionRechazada(ex), ex.ToString());
            }
        }

        [Fact]
        public void Reporte_de_mensualidades_del_EP_marca_la_peticion_en_la_BD()
        {
            var reporte = new ReporteMenPago(NuevoMotor());

            // The list is empty and both flags are false; Inicializar alone is expected to reach
            // the database here.
            Exception ex = Assert.ThrowsAny<Exception>(() => reporte.Inicializar(1, new List<PeticionFMParametro>(), false, false));
            Assert.True(ConexionRechazada(ex), ex.ToString());
        }

        // ValidarDatosBasicos on a retirement (RetiroPC) skips the city, UPC and capacity lookups, so
        // the form rules below are checked before any database call.
        [Theory]
        [InlineData("a@b.co", "otro@b.co", "3001234567", 4, 1, "Los campos Correo y Confirmación Correo deben ser iguales.")]
        [InlineData("a@b.co", "a@b.co", "300123", 4, 1, "El campo celular debe tener 10 dígitos exactos.")]
        [InlineData("a@b.co", "a@b.co", "3001234567", 2, 1, "Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'.")]
        [InlineData("a@b.co", "a@b.co", "3001234567", 4, 2, "Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'.")]
        public void Datos_basicos_de_padre_cotizante_rechazan_el_formulario(string email, string verificaEmail, string celular,
            int tipoDiscapacidad, int gradoDiscapacidad, string mensaje)
        {
            // GetUninitializedObject creates the object without running any constructor, so the
            // database call that the constructor makes in the test above never happens, and every
            // field stays at its default.
            var prc = (PadreCotizantePrc)FormatterServices.GetUninitializedObject(typeof(PadreCotizantePrc));
            // Each data row breaks one rule, checked against the others. Row three (type 2, grade
            // 1) yields the grade message, so grade 1 is "Ningún grado". Row four (type 4, grade
            // 2) yields the type message, so type 4 is "Sin Discapacidad". Rows one and two
            // therefore pair a consistent type and grade.
            var modelo = new PadreCotizanteViewModel
            {
                CODTIPONOVEDAD = (decimal)EnumTipoNovedad.RetiroPC,
                EMAIL = email,
                VERIFICAEMAIL = verificaEmail,
                TELEFONOCELULAR = celular,
                CODTIPODISCAPACIDAD = tipoDiscapacidad,
                CODGRADODISCAPACIDAD = gradoDiscapacidad
            };

            var respuesta = prc.ValidarDatosBasicos(modelo);

            // EsValido is numeric, and 0 marks the form as rejected; Mensaje must match the
            // expected text exactly.
            Assert.Equal(0, respuesta.EsValido);
            Assert.Equal(mensaje, respuesta.Mensaje);
        }
    }
}
