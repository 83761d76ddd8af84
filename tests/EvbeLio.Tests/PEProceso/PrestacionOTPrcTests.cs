using System.Net.Sockets;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PEProceso
{
    /// <summary>
    /// 037 "otros trámites" (OT) processes that the FM/PrestacionOT and PE/PresOTActo screens (054) use: the document
    /// validation filter, the allotment list, the OT answer and the administrative act. No SQL Server listens on 127.0.0.1,
    /// so each job runs up to its first database call; the checks that come before it are tested on their own. The jobs
    /// that read through PEPrestacionContexto first (step view, late-payment penalty, ruling, request conversion) stop
    /// earlier under the SQL Server settings: the first commit's PrestacionOTBase (PrestacionOTPensionado_MPE) declares
    /// Oracle column types (NUMBER, DATE) that EF6 cannot map for SQL Server, so they are not run here.
    /// </summary>
    public class PrestacionOTPrcTests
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

        [Theory]
        [InlineData("FiltroValidacionDocumental")]
        [InlineData("Reparto")]
        [InlineData("Respuesta")]
        [InlineData("Acto")]
        public void Trabajo_OT_llega_a_la_BD(string trabajo)
        {
            var motor = NuevoMotor();
            switch (trabajo)
            {
                case "FiltroValidacionDocumental":
                    using (var prc = new PrestacionOTPrc(motor)) LlegaALaBD(() => prc.CargarFiltro(new PrestacionOTFiltroViewModel { TipoConsulta = "G" }));
                    break;
                case "Reparto":
                    using (var prc = new PrestacionOTPrc(motor)) LlegaALaBD(() => prc.CargarFiltroReparto(new PEFiltroReparto()));
                    break;
                case "Respuesta":   // its constructor already opens the general schema
                    LlegaALaBD(() => { using (var prc = new PresOTRespuestaPrc(motor)) prc.SeleccionarParaEditar(1); });
                    break;
                case "Acto":
                    LlegaALaBD(() => { using (var prc = new PresOTActoPrc(motor)) prc.CargarPresOTActoEL(1); });
                    break;
            }
        }

        [Theory]
        [InlineData("acta.final.pdf", "NOM-REV15.pdf")]
        [InlineData("acta", "NOM-REV15.acta")]   // without a dot the whole name is taken as the extension
        public void Soporte_de_reverso_de_nomina_toma_la_extension_tras_el_ultimo_punto(string nombre, string esperado)
        {
            using (var prc = new PrestacionOTPrc(NuevoMotor()))
                Assert.Equal(esperado, prc.ObtenerNombreArchivoReverso(nombre, 15));
        }

        [Theory]
        [InlineData("CES", "No hay datos de la pensión")]
        [InlineData("PEN", "No hay datos de la pensión")]
        [InlineData("AUX", "No hay datos del auxilio")]
        public void Solicitud_OT_sin_datos_de_referencia_se_rechaza(string tipo, string mensaje)
        {
            using (var prc = new PrestacionOTPrc(NuevoMotor()))
            {
                var solicitud = new OTSolicitud_DTO { CesantiaReferencia = null, PensionReferencia = null, AuxilioReferencia = null };
                Action convertir = tipo == "CES" ? () => prc.ConvertAPrestacionCes(solicitud)
                    : tipo == "PEN" ? () => prc.ConvertAPrestacionPen(solicitud)
                    : () => prc.ConvertAPrestacionAux(solicitud);
                Assert.Equal(mensaje, Assert.Throws<ApplicationException>(convertir).Message);
            }
        }
    }
}
