/*
 * Checks the bond and transfer NAS document classes against a temporary folder registered as
 * NASServidor. xUnit builds a new class instance for each test, so each test gets its own folder,
 * created in the constructor and removed recursively in Dispose. A test uploads through
 * CargarDocumento into a subfolder, reads back through the stream returned by DescargarDocumento,
 * and the bond test then removes the file with EliminarDocumento. The last test checks that a file
 * name climbing out of the folder with ".." is refused by both classes.
 */
using System.Configuration;
using System.IO;
using System.Text;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // The bond and contribution-transfer screens keep each request's documents on the NAS share named by
    // NASServidor; off Windows the share is read as an already mounted folder.
    public class BonoTrasladoDocumentosNasTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps folders from separate runs or tests apart.
        /// </summary>
        private readonly string _servidor = Path.Combine(Path.GetTempPath(), "nas037-" + Guid.NewGuid().ToString("N"));

        public BonoTrasladoDocumentosNasTests()
        {
            Directory.CreateDirectory(_servidor);
            // A process-wide setting; the NAS classes locate the share through this key, so each
            // test overwrites it with its own folder.
            ConfigurationManager.AppSettings.Set("NASServidor", _servidor);
        }

        public void Dispose()
        {
            // Recursive delete, so the subfolders and files the tests created go with the folder.
            Directory.Delete(_servidor, true);
        }

        [Fact]
        public void Bono_carga_descarga_y_elimina_el_documento_en_su_carpeta()
        {
            var nas = new BonoDocumentoNasPrc();

            nas.CargarDocumento(Path.Combine("Bonos", "12"), new MemoryStream(Encoding.UTF8.GetBytes("solicitud")), "PRE-BONO12-TD3.pdf");

            using (var leido = new StreamReader(nas.DescargarDocumento(Path.Combine("Bonos", "12"), "PRE-BONO12-TD3.pdf")))
                Assert.Equal("solicitud", leido.ReadToEnd());
            nas.EliminarDocumento(Path.Combine("Bonos", "12"), "PRE-BONO12-TD3.pdf");
            // After deletion the file is gone from the path built from the share, subfolder and
            // name.
            Assert.False(File.Exists(Path.Combine(_servidor, "Bonos", "12", "PRE-BONO12-TD3.pdf")));
        }

        [Fact]
        public void Traslado_carga_y_descarga_el_documento_en_su_carpeta()
        {
            var nas = new TrasladoDocumentoNasPrc();

            nas.CargarDocumento(Path.Combine("Traslados", "8"), new MemoryStream(Encoding.UTF8.GetBytes("soporte")), "8_1.pdf");

            // The upload creates the nested Traslados/8 folder under the share and writes the file
            // under its given name.
            Assert.True(File.Exists(Path.Combine(_servidor, "Traslados", "8", "8_1.pdf")));
            using (var leido = new StreamReader(nas.DescargarDocumento(Path.Combine("Traslados", "8"), "8_1.pdf")))
                Assert.Equal("soporte", leido.ReadToEnd());
        }

        [Fact]
        public void Un_nombre_que_sale_de_la_carpeta_se_rechaza()
        {
            // Both classes refuse "../../otro.pdf", but with different exception types:
            // UnauthorizedAccessException for the bond and ArgumentException for the transfer.
            Assert.Throws<UnauthorizedAccessException>(() => new BonoDocumentoNasPrc().CargarDocumento("Bonos", new MemoryStream(new byte[] { 1 }), "../../otro.pdf"));
            Assert.Throws<ArgumentException>(() => new TrasladoDocumentoNasPrc().CargarDocumento("Traslados", new MemoryStream(new byte[] { 1 }), "../../otro.pdf"));
        }
    }
}
