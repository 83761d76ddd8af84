/*
 * Reads, writes, deletes and checks files under a network share whose root and credentials come
 * from app settings. The folder-based methods first resolve the folder through ValidarCarpeta,
 * creating it if missing, and then open a ConnectToSharedFolder scope with the stored credentials
 * for the file operation. Every path goes through CombinarDentroDe, which rejects any result
 * outside its base folder. Downloads copy the file into a MemoryStream, so the caller's stream
 * does not depend on the connection scope.
 */
using System;
using System.IO;
using ConnectToSharedFolder = EVROLIN.HG.Proceso.ConexionDocumentos;
using System.Net;
using System.Configuration;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    public class BonoDocumentoNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public BonoDocumentoNasPrc()
        {
            string usuario = ConfigurationManager.AppSettings["NASUsuario"];
            string clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];

            // One credential object is built here and reused for every connection scope the
            // methods open.
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// Resolves both paths with GetFullPath before comparing, so ".." segments are collapsed
        /// first: with base C:\nas and relative "..\otro" the result is C:\otro, which fails the
        /// check and throws. An empty base falls back to the current directory.
        /// </summary>
        private static string CombinarDentroDe(string baseRuta, string relativa)
        {
            string raiz = Path.GetFullPath(string.IsNullOrEmpty(baseRuta) ? "." : baseRuta);
            string combinada = Path.GetFullPath(Path.Combine(raiz, relativa));
            // The trailing separator keeps a sibling such as C:\nas2 from matching the prefix
            // C:\nas.
            string raizConSeparador = raiz.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? raiz
                : raiz + Path.DirectorySeparatorChar;

            // Comparison ignores case, and the base folder itself is also accepted.
            if (!combinada.StartsWith(raizConSeparador, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(combinada, raiz, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("La ruta indicada está fuera de la carpeta base.");

            return combinada;
        }

        /// <summary>
        /// Returns the validated full path, creating the folder if absent; the connection scope
        /// closes before returning, so callers open their own.
        /// </summary>
        private string ValidarCarpeta(string ruta)
        {
            string rutaCompleta = CombinarDentroDe(_servidor, ruta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool existe = Directory.Exists(rutaCompleta);

                if (!existe)
                    Directory.CreateDirectory(rutaCompleta);
            }

            return rutaCompleta;
        }

        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {
            var rutaCompleta = ValidarCarpeta(ruta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                // The file name is checked against the folder just resolved, so a name like
                // "..\x.pdf" throws.
                rutaCompleta = CombinarDentroDe(rutaCompleta, nombreArchivo);

                // FileMode.Create replaces any existing file of the same name.
                using (var fileStream = new FileStream(rutaCompleta, FileMode.Create))
                {
                    file.CopyTo(fileStream);
                }
            }
        }
        
        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            var rutaCompleta = ValidarCarpeta(ruta);
            MemoryStream arrayStream = new MemoryStream();

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {

                rutaCompleta = CombinarDentroDe(rutaCompleta, nombreArchivo);

                using (var fileStream = File.OpenRead(rutaCompleta))
                {
                    byte[] bytesInStream = new byte[1024];
                    int readByte;
                    // Reads 1024-byte chunks; the last Read returns 0, writes nothing and ends the
                    // loop.
                    do
                    {
                        readByte = fileStream.Read(bytesInStream, 0, bytesInStream.Length);
                        arrayStream.Write(bytesInStream, 0, readByte);
                    } while (readByte > 0);
                }
            }

            // Rewound so the caller reads from the first byte.
            arrayStream.Seek(0, SeekOrigin.Begin);
            return arrayStream;
        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            var rutaCompleta = ValidarCarpeta(ruta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaCompleta = CombinarDentroDe(rutaCompleta, nombreArchivo);

                // A missing file is ignored without error.
                if (File.Exists(rutaCompleta))
                    File.Delete(rutaCompleta);
            }
        }

        public bool ValidarExisteArchivo(decimal codBono, EnumPECarpeta carpeta, string nombreArchivo)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                // Unlike DescargarDocumentoPago, this builds the same bono folder path without
                // creating it.
                string rutaArchivo = CombinarDentroDe($@"{_servidor}\Bonos\{codBono}\{carpeta}", nombreArchivo);
                bool existe = File.Exists(rutaArchivo);

                return existe;
            }
        }

        public Stream DescargarDocumentoPago(decimal codBono, EnumPECarpeta carpeta, string nombreArchivo)
        {
            // This path already starts with _servidor, so CombinarDentroDe in ValidarCarpeta still
            // checks it against the share root.
            string ruta = $@"{_servidor}\Bonos\{codBono}\{carpeta}";
            var rutaCompleta = ValidarCarpeta(ruta);
            MemoryStream arrayStream = new MemoryStream();

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {

                rutaCompleta = CombinarDentroDe(rutaCompleta, nombreArchivo);

                using (var fileStream = File.OpenRead(rutaCompleta))
                {
                    byte[] bytesInStream = new byte[1024];
                    int readByte;
                    do
                    {
                        readByte = fileStream.Read(bytesInStream, 0, bytesInStream.Length);
                        arrayStream.Write(bytesInStream, 0, readByte);
                    } while (readByte > 0);
                }
            }

            arrayStream.Seek(0, SeekOrigin.Begin);
            return arrayStream;
        }
    }
}
