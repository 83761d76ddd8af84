/*
 * Stores, reads and deletes documents on a network share under server\IntCesantias\entity\folder.
 * The server name and credentials come from appSettings keys NASServidor, NASUsuario and NASClave,
 * read once in the constructor. Each public operation first calls ValidarCarpeta, which checks the
 * folder path and creates the folder if absent. It then opens a ConexionDocumentos scope with the
 * credentials for the file operation, and keeps the file name inside that folder with RutaDentroDe
 * before touching the file.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.IO;
using System.Net;
using System.Configuration;
using System;
using ConnectToSharedFolder = EVROLIN.HG.Proceso.ConexionDocumentos;

namespace EvbeLio.CL.Proceso
{
    public class IntCesantiasDocumentoNasPrc : BasePrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public IntCesantiasDocumentoNasPrc(Motor motor) : base(motor)
        {
            var usuario = ConfigurationManager.AppSettings["NASUsuario"];
            var clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];

            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// Normalizes both paths with Path.GetFullPath and rejects any that do not start with the
        /// base plus one separator, ignoring case. The added separator stops a sibling from
        /// passing: with base C:\a, C:\ab\f does not start with C:\a\ and throws, and a name such
        /// as ..\x resolves outside the base and throws too.
        /// </summary>
        private static string RutaDentroDe(string carpetaBase, string ruta)
        {
            var baseCompleta = Path.GetFullPath(carpetaBase).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var rutaCompleta = Path.GetFullPath(ruta);
            if (!rutaCompleta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("Ruta fuera de la carpeta permitida: " + ruta);
            return rutaCompleta;
        }

        private string ValidarCarpeta(string entidadAsignado, EnumIntCesantiasCarpeta carpeta)
        {
            // The enum folder is formatted by its name, such as Galbedex. The path returned by
            // RutaDentroDe is not kept; the call only throws when the entity text leads outside
            // IntCesantias.
            var ruta = string.Format(@"{0}\IntCesantias\{1}\{2}", _servidor, entidadAsignado, carpeta);
            RutaDentroDe(string.Format(@"{0}\IntCesantias", _servidor), ruta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                var existeCarpeta = Directory.Exists(ruta);
                if (!existeCarpeta)
                {
                    Directory.CreateDirectory(ruta);
                }
            }
            return ruta;
        }

        public void CargarDocumento(string entidadAsignado, EnumIntCesantiasCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var sDirectorio = ValidarCarpeta(entidadAsignado, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                sDirectorio = RutaDentroDe(sDirectorio, Path.Combine(sDirectorio, nombreArchivo));
                // FileMode.Create replaces an existing file of the same name. The copy starts at
                // the stream's current position, and the caller keeps ownership of the stream.
                using (var fileStream = new FileStream(sDirectorio, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        /// <summary>
        /// Maps a folder name to the enum overload; any other name throws ApplicationException.
        /// </summary>
        public Stream DescargarDocumento(string entidadAsignado, string carpeta, string nombreArchivo)
        {
            // The folder name is matched ignoring case ("galbedex" and "GALBEDEX" both work).
            switch (carpeta.ToUpperInvariant())
            {
                case "GALBEDEX":
                    return DescargarDocumento(entidadAsignado, EnumIntCesantiasCarpeta.Galbedex, nombreArchivo);
                case "ENTIDAD":
                    return DescargarDocumento(entidadAsignado, EnumIntCesantiasCarpeta.Entidad, nombreArchivo);
                default:
                    throw new ApplicationException("Nombre de carpeta desconocido. Nombre: " + carpeta);
            }
        }

        public Stream DescargarDocumento(string entidadAsignado, EnumIntCesantiasCarpeta carpeta, string nombreArchivo)
        {
            var archivo = new MemoryStream();
            // Downloading also creates the folder if it is missing, and File.OpenRead below throws
            // if the file does not exist.
            var sDirectorio = ValidarCarpeta(entidadAsignado, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                sDirectorio = RutaDentroDe(sDirectorio, Path.Combine(sDirectorio, nombreArchivo));

                using (var fileStream = File.OpenRead(sDirectorio))
                {
                    var buffer = new byte[1024];
                    int length;
                    do
                    {
                        // The loop ends when Read returns 0, and that last Write copies nothing.
                        // The stream is then rewound so the caller reads from the start, and the
                        // caller must dispose it.
                        length = fileStream.Read(buffer, 0, buffer.Length);
                        archivo.Write(buffer, 0, length);
                    } while (length > 0);
                }
            }

            archivo.Seek(0, SeekOrigin.Begin);
            return archivo;
        }

        public void EliminarDocumento(string entidadAsignado, EnumIntCesantiasCarpeta carpeta, string nombreArchivo)
        {
            var sDirectorio = ValidarCarpeta(entidadAsignado, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                sDirectorio = RutaDentroDe(sDirectorio, Path.Combine(sDirectorio, nombreArchivo));

                // A missing file is not an error: nothing is deleted and no exception is raised.
                if (File.Exists(sDirectorio))
                {
                    File.Delete(sDirectorio);
                }
            }
        }
    }
}
