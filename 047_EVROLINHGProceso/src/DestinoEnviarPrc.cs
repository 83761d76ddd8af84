/*
 * Uploads a stored request file to an FTP destination. The destination's address, user, password
 * and SSL flag come first from DestinoEnviarBD, then the file's bytes from PeticionBD into memory,
 * and only then is a single FTP upload opened with those settings.
 */
using System.IO;
using System.Net;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Envía el archivo guardado de una petición (PeticionArchivo_TH) al destino FTP configurado (DestinoFTP_TH),
    /// con el nombre dado, debajo de la ruta del servidor del destino.
    /// </summary>
    public class DestinoEnviarPrc : BasePrc
    {
        public DestinoEnviarPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        public void DestinoEnviar(long CodPeticion, string NombreArchivo, decimal CodDestino)
        {
            // These empty defaults are filled in by CargarDatosDestino through its ref parameters.
            string RutaServidorFtp = string.Empty, UsuarioFtp = string.Empty, ClaveFtp = string.Empty;
            bool UsarSSL = false;
            using (DestinoEnviarBD bdDestino = new DestinoEnviarBD(Motor))
                bdDestino.CargarDatosDestino(CodDestino, ref RutaServidorFtp, ref UsuarioFtp, ref ClaveFtp, ref UsarSSL);

            byte[] Contenido;
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            using (MemoryStream msArchivo = new MemoryStream())
            {
                bdPeticion.LeerArchivo(msArchivo, CodPeticion);
                // The whole file is held in memory so ContentLength can be set before the upload
                // stream opens.
                Contenido = msArchivo.ToArray();
            }

            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(RutaServidorFtp.TrimEnd('/') + "/" + NombreArchivo);
            request.Credentials = new NetworkCredential(UsuarioFtp, ClaveFtp);
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.EnableSsl = UsarSSL;
            request.UseBinary = true;
            request.ContentLength = Contenido.Length;
            using (Stream reqStream = request.GetRequestStream())
                reqStream.Write(Contenido, 0, Contenido.Length);
            // Getting the response finishes the upload, and a server rejection is thrown here as a
            // WebException.
            using (FtpWebResponse response = (FtpWebResponse)request.GetResponse()) { }
        }
    }
}
