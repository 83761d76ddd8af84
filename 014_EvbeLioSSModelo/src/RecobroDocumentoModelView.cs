using FendaNo.Comun;
using System;

namespace EvbeLio.SS.Modelo
{
    public class RecobroDocumentoModelView
    {
        public decimal? SecuenciaDocumento { get; set; }
        public string NombreDocumento { get; set; }
        public string DocumentoBase64 { get; set; }
        /// <summary>
        /// The getter is private, so outside code can only supply bytes. They are read back only
        /// through TransformarArrByteToBase64.
        /// </summary>
        public byte[] DocumentoBytes { private get; set; }

        /// <summary>
        /// Transforma la información del array de byte a información de tipo base64
        /// </summary>
        public void TransformarArrByteToBase64()
        {
            // With null bytes, DocumentoBase64 is left as it was.
            if (DocumentoBytes == null) return;

            // The content type comes from the file name, so NombreDocumento must be set first.
            var contentType = MimeTypes.GetContentType(NombreDocumento);

            // This builds a data URI of the form "data:<type>;base64,<payload>". Empty bytes give
            // an empty payload after the comma.
            DocumentoBase64 = "data:" + contentType + ";base64," + Convert.ToBase64String(DocumentoBytes, 0, DocumentoBytes.Length);
        }

        /// <summary>
        /// Transforma la información de tipo base64 en array de byte
        /// </summary>
        public byte[] TransformarBase64ToArrByte()
        {
            // Null, empty or whitespace text returns null instead of throwing.
            if (string.IsNullOrWhiteSpace(DocumentoBase64)) return null;

            // Only the text after the last comma is decoded. That accepts both a full data URI and
            // bare base64. Bad base64 makes Convert throw FormatException.
            var documentos = DocumentoBase64.Split(',');
            return Convert.FromBase64String(documentos.Length == 0 ? documentos[0] : documentos[documentos.Length - 1]);            
        }
    }
}
