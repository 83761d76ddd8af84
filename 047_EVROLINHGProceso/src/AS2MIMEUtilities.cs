using System;
using System.IO;
using System.Text;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Piezas MIME del mensaje AS2 que arma AS2Prc: la parte con su contenido, la firma separada (multipart/signed
    /// con la firma PKCS#7 de AS2Encryption.Encode) y la unión de bloques de bytes.
    /// </summary>
    public static class AS2MIMEUtilities
    {
        private const string FinLinea = "\r\n";

        /// <summary>
        /// Una parte MIME: sus encabezados (Content-Disposition solo si viene), una línea en blanco y el contenido.
        /// </summary>
        public static byte[] CreateMessage(string contentType, string contentTransferEncoding, string contentDisposition, byte[][] content)
        {
            string encabezado = "Content-Type: " + contentType + FinLinea
                + "Content-Transfer-Encoding: " + contentTransferEncoding + FinLinea;
            if (!String.IsNullOrEmpty(contentDisposition))
                encabezado += "Content-Disposition: " + contentDisposition + FinLinea;
            encabezado += FinLinea;

            byte[][] partes = new byte[content.Length + 1][];
            partes[0] = Encoding.ASCII.GetBytes(encabezado);
            Array.Copy(content, 0, partes, 1, content.Length);
            return ConcatBytes(partes);
        }

        /// <summary>
        /// Firma la parte dada: devuelve el cuerpo multipart/signed (la parte y su firma en base 64) y su Content-Type.
        /// </summary>
        public static byte[] Sign(byte[] message, string signerCert, string signerPassword, out string contentType)
        {
            string limite = "_" + Guid.NewGuid().ToString("N") + "_";
            byte[] firma = new AS2Encryption().Encode(message, signerCert, signerPassword);

            contentType = "multipart/signed; protocol=\"application/pkcs7-signature\"; micalg=\"sha1\"; boundary=\"" + limite + "\"";

            string parteFirma = FinLinea + "--" + limite + FinLinea
                + "Content-Type: application/pkcs7-signature; name=\"smime.p7s\"" + FinLinea
                + "Content-Transfer-Encoding: base64" + FinLinea
                + "Content-Disposition: attachment; filename=\"smime.p7s\"" + FinLinea + FinLinea
                + Convert.ToBase64String(firma, Base64FormattingOptions.InsertLineBreaks) + FinLinea
                + "--" + limite + "--" + FinLinea;

            return ConcatBytes(new byte[][]
            {
                Encoding.ASCII.GetBytes("--" + limite + FinLinea),
                message,
                Encoding.ASCII.GetBytes(parteFirma)
            });
        }

        public static byte[] ConcatBytes(byte[][] bloques)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                foreach (byte[] bloque in bloques)
                    ms.Write(bloque, 0, bloque.Length);
                return ms.ToArray();
            }
        }
    }
}
