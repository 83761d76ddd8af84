/*
 * Reads, writes, deletes and copies document files under a shared folder root taken from the
 * settings, with a NetworkCredential built from the NAS user and password. Each public operation
 * first passes its folder through ValidarCarpeta, which resolves it against the server root and
 * creates it if missing. It then opens a ConnectToSharedFolder scope and resolves the file name
 * through CombinarRuta before touching the file. Both path steps keep the result inside the server
 * root, so callers pass paths relative to it.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace FendaNo.Proceso.PP.TO
{
    public class PensionDocumentoNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        private readonly Settings_M _settings;

        public PensionDocumentoNasPrc(Settings_M settings)
        {
            _settings = settings;

            string usuario = settings.NASUsuario;
            string clave = settings.NASClave;

            this._servidor = settings.NASServidor;

            this._credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// Normalises the combined path and rejects it unless it is the root itself or lies below
        /// it, compared case-insensitively; an empty server falls back to the current directory as
        /// root. For example, on Windows with root C:\datos, the relative path a\b gives
        /// C:\datos\a\b, while ..\otro resolves to C:\otro and throws. Adding the separator to the
        /// prefix stops a sibling such as C:\datosX from passing.
        /// </summary>
        private string CombinarRuta(string carpetaBase, string relativa)
        {
            string raiz = Path.GetFullPath(string.IsNullOrEmpty(_servidor) ? "." : _servidor);
            string completa = Path.GetFullPath(Path.Combine(carpetaBase, relativa));
            string prefijo = Path.EndsInDirectorySeparator(raiz) ? raiz : raiz + Path.DirectorySeparatorChar;
            if (!string.Equals(completa, Path.TrimEndingDirectorySeparator(raiz), StringComparison.OrdinalIgnoreCase)
                && !completa.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException("La ruta indicada está fuera de la carpeta compartida.");
            return completa;
        }

        /// <summary>
        /// Creates the folder when it is missing, so reads, deletes and existence checks also leave
        /// the folder in place.
        /// </summary>
        private string ValidarCarpeta(string ruta)
        {
            string carpeta = CombinarRuta(_servidor, ruta);
            using (var conexion = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool rutaExiste = Directory.Exists(carpeta);
                if (!rutaExiste)
                    Directory.CreateDirectory(carpeta);
            }


            return carpeta;
        }

        /// <summary>
        /// FileMode.Create overwrites any file of that name; the input is copied from its current
        /// position and left open for the caller.
        /// </summary>
        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {
            string carpeta = ValidarCarpeta(ruta);
            using (var conexion = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpeta = CombinarRuta(carpeta, nombreArchivo);
                using (FileStream fileStream = new FileStream(carpeta, FileMode.Create))
                {
                    file.CopyTo(fileStream);
                }
            }
        }

        /// <summary>
        /// Buffers the whole file in memory in 1024-byte reads, and the caller owns the returned
        /// stream; a missing file makes File.OpenRead throw.
        /// </summary>
        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            string carpeta = ValidarCarpeta(ruta);
            MemoryStream file = new MemoryStream();
            using (var conexion = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpeta = CombinarRuta(carpeta, nombreArchivo);
                using (var fileStream = File.OpenRead(carpeta))
                {
                    byte[] dataChunk = new byte[1024];
                    int bytesRead;
                    do
                    {
                        bytesRead = fileStream.Read(dataChunk, 0, dataChunk.Length);
                        file.Write(dataChunk, 0, bytesRead);
                    } while (bytesRead > 0);
                }
            }
            // Without rewinding, the caller would start reading at the end and get no bytes.
            file.Seek(0, SeekOrigin.Begin);
            return file;
        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            var carpeta = ValidarCarpeta(ruta);
            using (var conexion = new ConnectToSharedFolder(this._servidor, this._credenciales))
            {
                carpeta = CombinarRuta(carpeta, nombreArchivo);
                // A missing file is not an error; the call then does nothing.
                if (File.Exists(carpeta))
                    File.Delete(carpeta);
            }
        }

        public bool ExisteDocumento(string ruta, string nombreArchivo)
        {
            var carpeta = ValidarCarpeta(ruta);

            using (var conexion = new ConnectToSharedFolder(this._servidor, this._credenciales))
            {
                carpeta = CombinarRuta(carpeta, nombreArchivo);
                bool archivoExiste = File.Exists(carpeta);
                return archivoExiste;
            }
        }

        /// <summary>
        /// If the source is missing, nothing is copied and no error is raised. Otherwise the file
        /// is read into memory and written to the new location, overwriting any file there, and
        /// each of those calls opens its own connection scope inside this one.
        /// </summary>
        public void CopiarDocumento(string rutaActual, string nombreArchivoActual, string rutaNueva, string nombreArchivoNuevo)
        {
            var carpeta = ValidarCarpeta(rutaActual);
            using (var conexion = new ConnectToSharedFolder(this._servidor, this._credenciales))
            {
                carpeta = CombinarRuta(carpeta, nombreArchivoActual);
                if (File.Exists(carpeta))
                {
                    var file = DescargarDocumento(rutaActual, nombreArchivoActual);
                    CargarDocumento(rutaNueva, file, nombreArchivoNuevo);
                }
            }
        }
    }
}
