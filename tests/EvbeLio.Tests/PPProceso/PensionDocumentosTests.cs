/*
 * Tests the pensioner-document process in two ways. The two naming helpers are called with plain
 * inputs and compared with exact file names. Each database-bound job is handed to LlegaALaBD,
 * which passes only when the exception chain shows the unreachable SQL Server.
 */
using System.Net.Sockets;
using EvbeLio.PP.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// Pensioners' periodic documents of 017 (EL GALBEDEX PensionDocumentos, PP PensionadoDocumentosValidacion,
    /// EP continuous process ValidarPensionDocumentoPrc): file naming on the NAS and each job up to its first
    /// database call.
    /// </summary>
    public class PensionDocumentosTests
    {
        /// <summary>
        /// Any other exception fails the test with its full ToString, so the real cause is visible.
        /// </summary>
        private static void LlegaALaBD(Action trabajo)
        {
            Exception ex = Assert.ThrowsAny<Exception>(trabajo);
            // The loop walks from the outer exception through every InnerException, and the first
            // match ends the test successfully.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) return;
                if (e is System.Data.SqlClient.SqlException) return;
                if (e.Message.Contains("connection to SQL Server")) return;
            }
            Assert.Fail(ex.ToString());
        }

        [Fact]
        public void Documento_cargado_toma_nombre_por_vinculacion_y_tipo_y_su_copia_el_consecutivo()
        {
            using (var prc = new PensionDocumentoPrc(NuevoMotor(), false))
            {
                // For "acta.v2.pdf", vinculación 12 and type 3, only ".pdf" after the last dot is
                // kept, giving PENDOC-VIN12-TD3.pdf.
                Assert.Equal("PENDOC-VIN12-TD3.pdf", prc.ObtenerNombreArchivoNuevo("acta.v2.pdf", 12m, 3m));
                // The copy's name adds the consecutive 41 as a last segment before the extension.
                Assert.Equal("PENDOC-VIN12-TD3-41.pdf", prc.ObtenerNombreArchivoCopia("acta.v2.pdf", 12m, 3m, 41m));
            }
        }

        [Fact]
        public void Documentos_vencidos_se_leen_de_la_BD()
        {
            using (var prc = new PensionDocumentoPrc(NuevoMotor(), false))
                LlegaALaBD(() => prc.CargarPensionDocumentoVencidoLista(15));
        }

        [Fact]
        public void Lista_de_documentos_de_la_vinculacion_se_lee_de_la_BD()
        {
            using (var prc = new PensionDocumentoPrc(NuevoMotor(), false))
                LlegaALaBD(() => prc.CargarDocumentoLista(new EvbeLio.PP.Modelo.PensionDocumentosEditar_M { NumVinculacion = 12m }));
        }

        [Fact]
        public void Aviso_de_vencimiento_del_EP_llega_a_la_BD()
        {
            // The process is built inside the lambda, so an exception from its constructor also
            // counts.
            LlegaALaBD(() => new ValidarPensionDocumentoPrc(NuevoMotor()).Ejecutar());
        }
    }
}
