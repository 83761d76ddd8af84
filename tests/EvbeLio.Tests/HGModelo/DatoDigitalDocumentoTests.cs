/*
 * Checks that DatoDigitalDocumento turns a DatoDigital_MH's file bytes and name into a base64 data
 * URI whose media type comes from the name's extension. It also checks that ObtenerDeBase64ABytes
 * recovers the same bytes from it.
 */
using EvbeLio.HG.Modelo;
using Xunit;

namespace EvbeLio.Tests.HGModelo
{
    public class DatoDigitalDocumentoTests
    {
        /// <summary>
        /// Bytes 1, 2, 3 encode to AQID in base64; an empty array gives the prefix with nothing
        /// after the comma, and still round-trips to an empty array.
        /// </summary>
        [Theory]
        [InlineData("acta.pdf", new byte[] { 1, 2, 3 }, "data:application/pdf;base64,AQID")]
        [InlineData("NOTA.TXT", new byte[] { 1, 2, 3 }, "data:text/plain;base64,AQID")]    // the extension is read without case
        [InlineData("plano.xyz", new byte[] { 1, 2, 3 }, "data:application/xyz;base64,AQID")] // an unknown extension gives application/<extension>
        [InlineData("vacio.pdf", new byte[0], "data:application/pdf;base64,")]
        public void DocumentoBase64_arma_data_uri_y_vuelve_a_los_bytes(string nombre, byte[] archivo, string esperado)
        {
            var documento = new DatoDigitalDocumento { DatoDigital = new DatoDigital_MH { NOMBRE = nombre, ARCHIVO = archivo } };

            Assert.Equal(esperado, documento.DocumentoBase64);
            Assert.Equal(archivo, documento.ObtenerDeBase64ABytes());
        }

        [Fact]
        public void Sin_archivo_no_hay_documento()
        {
            // With ARCHIVO unset there is no URI: DocumentoBase64 is empty and the byte round trip
            // gives null, not an empty array.
            var documento = new DatoDigitalDocumento { DatoDigital = new DatoDigital_MH { NOMBRE = "acta.pdf" } };

            Assert.Equal(string.Empty, documento.DocumentoBase64);
            Assert.Null(documento.ObtenerDeBase64ABytes());
        }
    }
}
