/*
 * Stores, reads, deletes, checks and copies files on a network share whose root and credentials
 * come from the application settings. Each public method first sends its folder through
 * ValidarCarpeta, which places it under the share root and creates it when missing. It then opens
 * a share connection for the file step and joins the file name with CombinarDentroDe, which throws
 * when the result would leave that folder. Reads are buffered whole into a memory stream, and
 * copying is a download followed by an upload.
 */
using System.IO;
using System.Net;
using EvbeLio.CL.Proceso;
using System.Configuration;
using ConnectToSharedFolder = EVROLIN.HG.Proceso.ConexionDocumentos;

namespace EvbeLio.PP.Proceso
{
    public class PensionDocumentoNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        /// <summary>
        /// Settings are read once per instance; AppSettings yields null for a missing key.
        /// </summary>
        public PensionDocumentoNasPrc()
        {
            string username = ConfigurationManager.AppSettings["NASUsuario"];
            string password = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(username, password);
        }

        /// <summary>
        /// Uses its own connection scope, so every public method, even ExisteDocumento and
        /// EliminarDocumento, creates the folder as a side effect; it returns the combined path,
        /// not a normalized one.
        /// </summary>
        private string ValidarCarpeta(string ruta)
        {
            string rutaConServidor = CombinarDentroDe(_servidor, ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                var existe = Directory.Exists(rutaConServidor);
                if (!existe) Directory.CreateDirectory(rutaConServidor);
            }
            return rutaConServidor;
        }

        /// <summary>
        /// Combines carpeta and parte, and throws when the result lies outside carpeta.
        /// </summary>
        private static string CombinarDentroDe(string carpeta, string parte)
        {
            string combinada = Path.Combine(carpeta, parte);
            // Trailing separators are trimmed on both sides so a root written with or without a
            // final slash compares equal, and the prefix test appends a separator so a sibling
            // such as docs2 is not taken as inside docs. Example: carpeta docs with parte ..\otro
            // resolves outside docs and throws; a rooted parte replaces carpeta in Path.Combine
            // and is rejected the same way unless it lies inside.
            string raiz = Path.GetFullPath(carpeta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string completa = Path.GetFullPath(combinada).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!string.Equals(completa, raiz, System.StringComparison.OrdinalIgnoreCase)
                && !completa.StartsWith(raiz + Path.DirectorySeparatorChar, System.StringComparison.OrdinalIgnoreCase))
                throw new System.ArgumentException("La ruta queda fuera de la carpeta permitida.", "parte");
            return combinada;
        }

        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {
            string rutaConNombre = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaConNombre = CombinarDentroDe(rutaConNombre, nombreArchivo);
                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream outputFileStream = new FileStream(rutaConNombre, FileMode.Create))
                {
                    file.CopyTo(outputFileStream);
                }
            }
        }

        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            string rutaConNombre = ValidarCarpeta(ruta);
            MemoryStream documento = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaConNombre = CombinarDentroDe(rutaConNombre, nombreArchivo);
                using (FileStream origen = File.OpenRead(rutaConNombre))
                {
                    byte[] bytes = new byte[1024];
                    int cantidadLeida;
                    do
                    {
                        // Copies in 1024-byte chunks; the last Read returns 0, writes nothing and
                        // ends the loop. File.OpenRead throws if the file is missing.
                        cantidadLeida = origen.Read(bytes, 0, bytes.Length);
                        documento.Write(bytes, 0, cantidadLeida);
                    } while (cantidadLeida > 0);
                }
            }
            // Rewound so the caller reads from the start; the caller owns the returned stream.
            documento.Seek(0, SeekOrigin.Begin);
            return documento;
        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            string rutaConNombre = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaConNombre = CombinarDentroDe(rutaConNombre, nombreArchivo);
                // A missing file is a no-op rather than an error.
                if (File.Exists(rutaConNombre)) File.Delete(rutaConNombre);
            }
        }

        public bool ExisteDocumento(string ruta, string nombreArchivo)
        {
            string rutaConNombre = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaConNombre = CombinarDentroDe(rutaConNombre, nombreArchivo);
                return File.Exists(rutaConNombre);
            }
        }

        public void CopiarDocumento(string rutaActual, string nombreArchivoActual, string rutaNueva, string nombreArchivoNuevo)
        {
            string rutaConNombre = ValidarCarpeta(rutaActual);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                rutaConNombre = CombinarDentroDe(rutaConNombre, nombreArchivoActual);
                // A missing source does nothing; when present, the nested calls open their own
                // connections inside this one.
                if (File.Exists(rutaConNombre))
                {
                    Stream documento = DescargarDocumento(rutaActual, nombreArchivoActual);
                    CargarDocumento(rutaNueva, documento, nombreArchivoNuevo);
                }
            }
        }

        public byte[] DescargarDocumentoByte(string ruta, string nombreArchivo)
        {
            var documento = DescargarDocumento(ruta, nombreArchivo);
            if (null == documento)
                throw new System.ArgumentNullException("documento");

            if (documento.CanSeek)
                documento.Seek(0, SeekOrigin.Begin);

            using (MemoryStream ms = new MemoryStream())
            {
                documento.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
