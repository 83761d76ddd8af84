/*
 * Runs three EL jobs on a motor with no reachable database and checks how each behaves without
 * one. The payslip request must throw an error that traces back to a refused connection. The
 * report check must answer false instead of throwing. A new digital-data row must carry its
 * default codes, texts and date.
 */
using System.Net.Sockets;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EVROLIN.HG.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.ELBD
{
    /// <summary>
    /// EvbeLio.EL.BD (009) and EvbeLio.EL.Proceso (006): the payslip request job and the rules that the EL screens rest on.
    /// No SQL Server listens on 127.0.0.1: every job stops at its first database call.
    /// </summary>
    public class ELBDProcesoTests
    {
        /// <summary>
        /// Walks the exception and its InnerException chain looking for a SocketException whose
        /// code is ConnectionRefused. If none is found, it still accepts the outer exception when
        /// that exception is itself a SqlException, so both a wrapped socket error and a bare SQL
        /// client error count as a refused connection.
        /// </summary>
        private static bool ConexionRechazada(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return true;
            return ex is System.Data.SqlClient.SqlException;
        }

        [Fact]
        public void Peticion_de_comprobante_llega_a_la_BD_y_reporta_el_servidor_ausente()
        {
            using (var prc = new ConsultaLiquidacionPrc(NuevoMotor()))
            {
                // ThrowsAny accepts any exception type, since whatever wraps the failed connection
                // is left to ConexionRechazada to inspect.
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.GenerarPeticion("N1", "123", "10412"));
                Assert.True(ConexionRechazada(ex), ex.ToString());
            }
        }

        [Fact]
        public void Reporte_cuya_consulta_habilitante_falla_no_queda_habilitado()
        {
            using (var bd = new SolicitarReporteBD(NuevoMotor()))
                Assert.False(bd.ReporteHabilitado("CONSULTA1", 123));
        }

        [Fact]
        public void Modelo_de_dato_digital_nace_con_codigos_menos_uno_y_textos_vacios()
        {
            var fila = new DatoDigitalXParticipantePrc(NuevoMotor(), true).CrearModelo();

            // The fields are compared as one array so a single failure shows every mismatch. The
            // literals must be -1m because a boxed int -1 does not equal a boxed decimal -1m.
            Assert.Equal(new object[] { -1m, "", -1m, "", -1m, "", DateTime.MinValue, -1m },
                new object[] { fila.CODDATODIGITALXPARTICIPANTE, fila.NUMDOCPARTICIPANTE, fila.CODEQUIPO, fila.NOMBRE, fila.KBYTES, fila.FORMATO, fila.FECHACREACION, fila.CODTIPODATODIGITAL });
            Assert.Empty(fila.ARCHIVO);
        }
    }
}
