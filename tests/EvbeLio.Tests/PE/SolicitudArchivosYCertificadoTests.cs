using System;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PE
{
    // 037 jobs joined by p037a: the request files of a benefit (ArchivoSolicitudPrc) and the severance and interest
    // certificate request (CertCesantiaseInteresesPrc); no SQL Server listens on 127.0.0.1.
    public class SolicitudArchivosYCertificadoTests
    {
        private static bool EsSinServidor(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
                if (e is System.Data.SqlClient.SqlException || e is System.Net.Sockets.SocketException) return true;
            return false;
        }

        [Fact]
        public void ObtenerArchivos_llega_a_la_BD_al_validar_el_permiso()
        {
            using (var prc = new ArchivoSolicitudPrc(SinServidor.NuevoMotor()))
            {
                // the permission check reads the security settings first; SeguridadBD reports the missing server in its own words
                var ex = Assert.Throws<ApplicationException>(() => prc.ObtenerArchivos(15m));
                Assert.StartsWith("Error en leerConfiguracionSeguridad", ex.Message);
            }
        }

        [Fact]
        public void ObtenerArchivo_cambia_el_error_por_su_mensaje()
        {
            using (var prc = new ArchivoSolicitudPrc(SinServidor.NuevoMotor()))
            {
                var ex = Assert.Throws<ApplicationException>(() => prc.ObtenerArchivo(15m));
                Assert.Equal("No se pudo obtener el archivo seleccionado.", ex.Message);
            }
        }

        [Fact]
        public void IniciarProcesoCertificado_llega_a_la_BD()
        {
            using (var prc = new CertCesantiaseInteresesPrc(SinServidor.NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.IniciarProcesoCertificado(new CertCesantiaseInteresesVM { CodEmpleado = 42m }));
                Assert.True(EsSinServidor(ex), ex.ToString());
            }
        }
    }
}
