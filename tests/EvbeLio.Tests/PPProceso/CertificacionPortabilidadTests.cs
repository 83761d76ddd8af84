using System.Net.Sockets;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// The certification review (017 ValidacionInformacionCertificacionPrc: 055 CertificacionController, 023 services, 037 settlement),
    /// and the teachers' portability import (PortabilidadPrc: 055 Portabilidad SolicitudController). No SQL Server listens on
    /// 127.0.0.1, so each job runs up to its first database call and stops there.
    /// </summary>
    public class CertificacionPortabilidadTests
    {
        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return;
                if (e is System.Data.SqlClient.SqlException) return;
                if (e.Message.Contains("connection to SQL Server")) return;
            }
            Assert.Fail(ex.ToString());
        }

        [Fact]
        public void Editar_una_certificacion_lee_la_certificacion_de_la_BD()
        {
            using (var prc = new ValidacionInformacionCertificacionPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarEditar(5m));
        }

        [Fact]
        public void La_historia_salarial_de_la_liquidacion_se_lee_de_la_BD()
        {
            // 037 LiquidacionPrestacionProcesoPrc and 023 PrestacionService read the salary history through this call.
            using (var prc = new ValidacionInformacionCertificacionPrc(NuevoMotor()))
                LlegaALaBD(() => prc.CargarHistoriaSalarialXEntidad(10412m, false));
        }

        [Fact]
        public void Procesar_una_solicitud_de_portabilidad_lee_la_solicitud_de_la_BD()
        {
            using (var prc = new PortabilidadPrc(NuevoMotor()))
                LlegaALaBD(() => prc.ProcesarSolicitud(new PortabilidadE { CodPortabilidadSolicitud = 3m }, "http://127.0.0.1/"));
        }
    }
}
