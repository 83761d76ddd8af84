namespace EvbeLio.PP.Proceso
{
    using System;
    using System.IO;
    using System.Net;
    using System.Configuration;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.Proceso;

    /// <summary>
    /// OrigenVinculacionDocumentosNasPrc
    /// </summary>
    public class OrigenVinculacionDocumentosNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        /// <summary>
        /// Constructor para la clase OrigenVinculacionDocumentosNasPrc 
        /// </summary>
        public OrigenVinculacionDocumentosNasPrc()
        {
            // Settings are read once per instance; a missing key yields null.
            var usuario = ConfigurationManager.AppSettings["NASUsuario"];
            var clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];

            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// Valida que exista la carpeta de la vinculación
        /// </summary>
        /// <param name="numVinculacion">número de la vinculación</param>
        /// <param name="carpeta">Carpeta</param>
        /// <returns>Retorna la ruta de a carpeta</returns>
        private string ValidarCarpeta(decimal numVinculacion, EnumOrigenPPCarpeta carpeta)
        {
            // Download and delete also create the folder when it is absent. The connection is
            // closed before returning, so each caller opens its own. Vinculación 125 maps to the
            // server path followed by Vinculaciones, the folder name and 125.
            using (var conn = new ConexionDocumentos(_servidor, _credenciales))
            {
                var existe = Directory.Exists($"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}");
                if (!existe)
                {
                    Directory.CreateDirectory($"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}");
                }
            }
            return $"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}";
        }

        /// <summary>
        /// Combina la carpeta con el nombre del archivo, verificando que la ruta resultante quede dentro de la carpeta
        /// </summary>
        /// <param name="folder">carpeta base</param>
        /// <param name="nombreArchivo">nombre del archivo</param>
        /// <returns>Ruta completa del archivo</returns>
        private static string CombinarRuta(string folder, string nombreArchivo)
        {
            // The trailing separator keeps a sibling such as "1250" from passing the prefix test
            // for "125". Names with ".." or rooted paths that resolve outside the folder throw
            // ArgumentException.
            var baseCompleta = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            if (!ruta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre del archivo no es válido", nameof(nombreArchivo));
            return ruta;
        }

        /// <summary>
        /// Carga un documento al NAS en la carpeta correspondiente
        /// </summary>
        /// <param name="numVinculacion">número de la vinculación</param>
        /// <param name="carpeta">carpeta</param>
        /// <param name="stream">stream del documento</param>
        /// <param name="nombreArchivo">nombre del archivo</param>
        public void CargarDocumento(decimal numVinculacion, EnumOrigenPPCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var folder = ValidarCarpeta(numVinculacion, carpeta);

            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                folder = CombinarRuta(folder, nombreArchivo);
                // FileMode.Create overwrites a file of the same name. Copying starts at the source
                // stream's current position.
                using (var fileStream = new FileStream(folder, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        /// <summary>
        /// Descarga un documento del NAS en la carpeta correspondiente
        /// </summary>
        /// <param name="numVinculacion">número de la vinculación</param>
        /// <param name="carpeta">carpeta</param>
        /// <param name="nombreArchivo">nombre del archivo</param>
        public Stream DescargarDocumento(decimal numVinculacion, EnumOrigenPPCarpeta carpeta, string nombreArchivo)
        {
            var folder = ValidarCarpeta(numVinculacion, carpeta);
            // The whole file is buffered in memory, then rewound below so the caller reads from
            // the start; the caller owns disposal.
            var fileStreamResult = new MemoryStream();

            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                folder = CombinarRuta(folder, nombreArchivo);
                using (var fileStream = File.OpenRead(folder))
                {
                    // The loop ends on a zero-byte read, and that last Write of zero bytes changes
                    // nothing.
                    var buffer = new byte[1024];
                    int bytesRead;
                    do
                    {
                        bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                        fileStreamResult.Write(buffer, 0, bytesRead);

                    } while (bytesRead > 0);
                }
            }

            fileStreamResult.Seek(0, SeekOrigin.Begin);
            return fileStreamResult;
        }

        /// <summary>
        /// Elimina un documento del NAS de la carpeta correspondiente
        /// </summary>
        /// <param name="numVinculacion">número de la vinculación</param>
        /// <param name="carpeta">carpeta</param>
        /// <param name="nombreArchivo">nombre del archivo</param>
        public void EliminarDocumento(decimal numVinculacion, EnumOrigenPPCarpeta carpeta, string nombreArchivo)
        {
            var folder = ValidarCarpeta(numVinculacion, carpeta);
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                folder = CombinarRuta(folder, nombreArchivo);
                // A missing file is ignored rather than reported.
                if (File.Exists(folder))
                {
                    File.Delete(folder);
                }
            }
        }
    }
}
