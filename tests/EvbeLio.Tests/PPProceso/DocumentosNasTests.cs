using System.Configuration;
using System.IO;
using System.Text;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using Xunit;

namespace EvbeLio.Tests.PPProceso
{
    // The certification screens (PP web, EL) keep each certification's documents on the NAS share
    // named by NASServidor; off Windows the share is read as an already mounted folder.
    public class DocumentosNasTests : IDisposable
    {
        private readonly string _servidor = Path.Combine(Path.GetTempPath(), "nas017-" + Guid.NewGuid().ToString("N"));

        public DocumentosNasTests()
        {
            Directory.CreateDirectory(_servidor);
            ConfigurationManager.AppSettings.Set("NASServidor", _servidor);
        }

        public void Dispose()
        {
            // the certification folders are written with '\\', which off Windows gives a sibling of _servidor
            foreach (var carpeta in Directory.GetDirectories(Path.GetTempPath(), Path.GetFileName(_servidor) + "*"))
                Directory.Delete(carpeta, true);
        }

        [Fact]
        public void Certificacion_carga_y_descarga_el_documento_en_su_carpeta()
        {
            var nas = new CertificacionDocumentosNasPrc();

            nas.CargarDocumento(123.00m, EnumPPCarpeta.Docente, new MemoryStream(Encoding.UTF8.GetBytes("acta")), "acta.pdf");

            using (var leido = new StreamReader(nas.DescargarDocumento(123m, EnumPPCarpeta.Docente, "acta.pdf")))
                Assert.Equal("acta", leido.ReadToEnd());
            // the code is written without decimals in the folder name
            Assert.True(File.Exists(Path.Combine(_servidor + "\\Certificaciones\\Docente\\123", "acta.pdf")));
        }

        [Theory]
        [InlineData("../otro.pdf")]
        [InlineData("/tmp/otro.pdf")]
        public void Certificacion_rechaza_un_nombre_que_sale_de_su_carpeta(string nombre)
        {
            var nas = new CertificacionDocumentosNasPrc();

            Assert.Throws<ArgumentException>(() => nas.CargarDocumento(5m, EnumPPCarpeta.Entidad, new MemoryStream(new byte[] { 1 }), nombre));
        }

        [Fact]
        public void Acrecimiento_guarda_bajo_su_codigo_y_carpeta()
        {
            var nas = new PensionadoAcrecimientoNas();

            nas.CargarDocumento(7m, EnumCarpetaAcrecimiento.Documentos, new MemoryStream(Encoding.UTF8.GetBytes("soporte")), "7_1.pdf");

            Assert.True(File.Exists(Path.Combine(_servidor, "Acrecimiento", "7", "Documentos", "7_1.pdf")));
            using (var leido = new StreamReader(nas.DescargarDocumento(7m, EnumCarpetaAcrecimiento.Documentos, "7_1.pdf")))
                Assert.Equal("soporte", leido.ReadToEnd());
        }
    }
}
