/*
 * Checks how RecobroDocumentoModelView converts a document between bytes and base64 text. One
 * direction builds a data URI whose media type comes from the file name's extension. The other
 * decodes the text after the last comma back into bytes. Each test sets the properties directly,
 * calls the conversion, then checks the result property or the return value.
 */
using EvbeLio.SS.Modelo;
using Xunit;

namespace EvbeLio.Tests.SS
{
    public class RecobroDocumentoModelViewTests
    {
        [Theory]
        [InlineData("incapacidad.pdf", "data:application/pdf;base64,AQID")]
        [InlineData("SOPORTE.PNG", "data:image/png;base64,AQID")]   // the extension is matched without case
        [InlineData("acta.odt", "data:application/odt;base64,AQID")] // an unknown extension gives application/<ext>
        public void TransformarArrByteToBase64_arma_data_uri_con_el_tipo_del_nombre(string nombre, string esperado)
        {
            // Bytes 1, 2, 3 are the 24 bits 000000 010000 001000 000011, which are the base64
            // letters A, Q, I, D, so every expected string ends in "AQID".
            var documento = new RecobroDocumentoModelView { NombreDocumento = nombre, DocumentoBytes = new byte[] { 1, 2, 3 } };

            documento.TransformarArrByteToBase64();

            Assert.Equal(esperado, documento.DocumentoBase64);
        }

        [Theory]
        [InlineData("data:application/pdf;base64,AQID", new byte[] { 1, 2, 3 })]
        [InlineData("AQID", new byte[] { 1, 2, 3 })]   // bare base64 is accepted too
        [InlineData("   ", null)]                       // blank text gives null instead of an error
        public void TransformarBase64ToArrByte_lee_lo_que_sigue_a_la_ultima_coma(string base64, byte[] esperado)
        {
            var documento = new RecobroDocumentoModelView { DocumentoBase64 = base64 };

            // xUnit compares the two byte arrays element by element, so a fresh array with the
            // same bytes passes.
            Assert.Equal(esperado, documento.TransformarBase64ToArrByte());
        }
    }
}
