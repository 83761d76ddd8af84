/*
 * Stores, reads and deletes files for one escalation in the share folder
 * {server}\Escalamiento\{carpeta}\{codEscalamiento}, using the server and credentials read from
 * AppSettings at construction. Each public method first calls ValidarCarpeta, which creates the
 * folder if it is missing, and then CombinarRuta, which keeps the file name inside that folder.
 * Every file-system access runs inside a ConexionDocumentos scope built from the same server and
 * credentials.
 */
namespace EVROLIN.HG.Proceso.Archivos
{
    using System;
    using System.IO;
    using System.Net;
    using System.Configuration;
    using EVROLIN.HG.Proceso;
    using EnumHGEscalamientoCarpeta = FendaNo.Modelo.PE.EnumHGEscalamientoCarpeta;

    /// <summary>
    /// Documentos de un escalamiento en el NAS, carpeta {servidor}\Escalamiento\{carpeta}\{codEscalamiento} (055 EscalamientoController);
    /// sobre la configuración NAS de este lado, como FendaNo.Proceso.PE.EscalamientoDocumentoNas y OrigenVinculacionDocumentosNasPrc.
    /// </summary>
    public class EscalamientoDocumentoNas
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public EscalamientoDocumentoNas()
        {
            var usuario = ConfigurationManager.AppSettings["NASUsuario"];
            var clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];

            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// The path is returned whether the folder already existed or not. CreateDirectory also
        /// creates the Escalamiento and carpeta levels if they are absent. The enum is written by
        /// its name, and a code of 125 gives a last folder named 125.
        /// </summary>
        private string ValidarCarpeta(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta)
        {
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                if (!Directory.Exists($@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}"))
                    Directory.CreateDirectory($@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}");
            }
            return $@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}";
        }

        /// <summary>
        /// Both paths go through GetFullPath, and the base gets a trailing separator so the prefix
        /// test compares whole folder names. With base ...\125\, the name ..\126\a.pdf resolves to
        /// ...\126\a.pdf and throws ArgumentException. A rooted name replaces the base in
        /// Path.Combine and is rejected the same way. A sibling folder such as 1250 cannot pass as
        /// 125.
        /// </summary>
        private static string CombinarRuta(string folder, string nombreArchivo)
        {
            var baseCompleta = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            if (!ruta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre del archivo no es válido", nameof(nombreArchivo));
            return ruta;
        }

        public void CargarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var folder = ValidarCarpeta(codEscalamiento, carpeta);
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                // FileMode.Create overwrites any file with the same name. The copy starts at the
                // incoming stream's current position.
                using (var fileStream = new FileStream(CombinarRuta(folder, nombreArchivo), FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        public Stream DescargarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, string nombreArchivo)
        {
            var folder = ValidarCarpeta(codEscalamiento, carpeta);
            // The whole file is buffered in memory while the scope is open, so the caller can read
            // the result after the scope ends. The Seek back to 0 lets the caller read it from the
            // start.
            var resultado = new MemoryStream();
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                using (var fileStream = File.OpenRead(CombinarRuta(folder, nombreArchivo)))
                {
                    fileStream.CopyTo(resultado);
                }
            }
            resultado.Seek(0, SeekOrigin.Begin);
            return resultado;
        }

        public void EliminarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, string nombreArchivo)
        {
            var folder = ValidarCarpeta(codEscalamiento, carpeta);
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                var ruta = CombinarRuta(folder, nombreArchivo);
                // A missing file is not an error, but ValidarCarpeta has already created the
                // folder.
                if (File.Exists(ruta))
                    File.Delete(ruta);
            }
        }
    }
}
