/*
 * Stores and retrieves novelty documents on a network share, inside a folder tree of the form
 * {server}\Novedades\{codNovedad}\{carpeta} built from the configured server path. The constructor
 * reads the server and the credentials from AppSettings once, and every public method reuses them.
 * Each public method first ensures the target folder exists through ValidarCarpeta. It then opens
 * its own ConnectToSharedFolder scope and resolves the file name with CombinarEnCarpeta before
 * uploading, downloading or deleting.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace EvbeLio.FM.Proceso
{
    public class NovedadDocumentoNasPrc
    {
        /// <summary>
        /// Root of the share, read from the NASServidor setting; every path in this class starts
        /// with it.
        /// </summary>
        private readonly string _servidor;
        /// <summary>
        /// Built once from NASUsuario and NASClave and passed to each ConnectToSharedFolder scope.
        /// </summary>
        private readonly NetworkCredential _credenciales;

        public NovedadDocumentoNasPrc()
        {
            var usuario = ConfigurationManager.AppSettings["NASUsuario"];
            var password = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(usuario, password);
        }

        /// <summary>
        /// Creates {server}\Novedades\{codNovedad}\{carpeta} if it is missing and returns that
        /// path; Directory.CreateDirectory also creates any missing intermediate folders, so a new
        /// novelty number needs no separate step.
        /// </summary>
        private string ValidarCarpeta(decimal codNovedad, EnumNovedadCarpeta carpeta)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                var existeCarpetaNov = Directory.Exists(string.Format(@"{0}\Novedades\{1}\{2}", _servidor, codNovedad, carpeta));
                if (!existeCarpetaNov)
                {
                    Directory.CreateDirectory(string.Format(@"{0}\Novedades\{1}\{2}", _servidor, codNovedad, carpeta));
                }
            }
            return string.Format(@"{0}\Novedades\{1}\{2}", _servidor, codNovedad, carpeta);
        }

        /// <summary>
        /// Combines a folder and a file name and rejects any name whose full path leaves that
        /// folder. For example, folder \\srv\Novedades\15\X with name "..\a.pdf" resolves to
        /// \\srv\Novedades\15\a.pdf, which fails the prefix test and throws.
        /// </summary>
        private static string CombinarEnCarpeta(string carpeta, string nombreArchivo)
        {
            // The trailing separator is appended so that a sibling folder such as ...\X2 cannot
            // pass the prefix check for ...\X.
            var carpetaCompleta = Path.GetFullPath(carpeta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var rutaArchivo = Path.GetFullPath(Path.Combine(carpeta, nombreArchivo));
            if (!rutaArchivo.StartsWith(carpetaCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre de archivo no es válido.", nameof(nombreArchivo));
            return rutaArchivo;
        }

        public void CargarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var carpetaNovedad = ValidarCarpeta(codNovedad, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaNovedad = CombinarEnCarpeta(carpetaNovedad, nombreArchivo);
                // FileMode.Create overwrites any existing file of the same name; the copy starts
                // from the caller's current stream position.
                using (var fileStream = new FileStream(carpetaNovedad, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        /// <summary>
        /// Returns a MemoryStream rewound to position 0 that the caller must dispose; File.OpenRead
        /// throws if the file does not exist.
        /// </summary>
        public Stream DescargarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta, string nombreArchivo)
        {
            var carpetaNovedad = ValidarCarpeta(codNovedad, carpeta);

            var ms = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaNovedad = CombinarEnCarpeta(carpetaNovedad, nombreArchivo);
                using (FileStream sourceStream = File.OpenRead(carpetaNovedad))
                {
                    byte[] readBuffer = new byte[1024];
                    int bytesRead;
                    // Copies in 1024-byte chunks until Read returns 0; that last pass writes zero
                    // bytes.
                    do
                    {
                        bytesRead = sourceStream.Read(readBuffer, 0, readBuffer.Length);
                        ms.Write(readBuffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }
            }

            // Rewinding lets the caller read from the start without seeking first.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        public void EliminarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta, string nombreArchivo)
        {
            var carpetaNovedad = ValidarCarpeta(codNovedad, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaNovedad = CombinarEnCarpeta(carpetaNovedad, nombreArchivo);
                // A missing file is not an error; the call then does nothing.
                if (File.Exists(carpetaNovedad))
                {
                    File.Delete(carpetaNovedad);
                }
            }
        }
    }
}
