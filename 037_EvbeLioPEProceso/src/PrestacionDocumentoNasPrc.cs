/*
 * Saves, reads and deletes files in a shared folder whose server, user and password come from
 * appSettings. Each public method builds a relative folder path from its codes and folder enum,
 * then hands it to Cargar, Descargar or Eliminar. Those three first call ValidarCarpeta, which
 * puts the server value in front of the path and creates the folder if it is absent. They then
 * resolve the file name with CombinarRuta, which refuses any name that resolves outside that
 * folder. Every file system step runs inside a using block of ConnectToSharedFolder built from the
 * same server and credentials.
 */
using System;
using System.IO;
using System.Net;
using System.Configuration;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Documentos de las prestaciones en la carpeta compartida (NAS) que nombran NASServidor, NASUsuario y NASClave:
    /// los de una prestacion economica (Prestaciones\codigo\carpeta), los de un tramite de pension, otros tramites,
    /// auxilios, bonos o traslados (tramite\codigo\carpeta), los soportes de cuotas partes por fondo y los edictos
    /// por acto. Es la contraparte en EvbeLio de FendaNo.Proceso.PE.PrestacionDocumentoNasPrc, con la misma forma de
    /// ruta y los metodos que llaman las pantallas PE/FM y los procesos de actos.
    /// </summary>
    public class PrestacionDocumentoNasPrc
    {
        /// <summary>
        /// Read once in the constructor. Every path built here starts with this value, followed by
        /// a backslash and the relative folder.
        /// </summary>
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public PrestacionDocumentoNasPrc()
        {
            // AppSettings returns null for a key that is absent from configuration; the three
            // values are stored as read.
            string usuario = ConfigurationManager.AppSettings["NASUsuario"];
            string clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];

            _credenciales = new NetworkCredential(usuario, clave);
        }

        #region Metodos Privados

        /// <summary>
        /// Crea la carpeta si no existe y la devuelve.
        /// </summary>
        private string ValidarCarpeta(string ruta)
        {
            // The full path is built before the using block, so the same string serves both the
            // existence check and the return value.
            string rutaCompleta = $"{_servidor}\\{ruta}";
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                // This also runs for downloads and deletes, so reading a missing file still leaves
                // its folder behind. CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(rutaCompleta))
                    Directory.CreateDirectory(rutaCompleta);
            }

            return rutaCompleta;
        }

        /// <summary>
        /// Une la carpeta y el nombre del archivo; un nombre que sale de la carpeta no es valido.
        /// </summary>
        private static string CombinarRuta(string carpeta, string nombreArchivo)
        {
            // GetFullPath collapses . and .. segments, so the prefix test below compares resolved
            // paths rather than raw text.
            string carpetaCompleta = Path.GetFullPath(carpeta);
            string rutaCompleta = Path.GetFullPath(Path.Combine(carpetaCompleta, nombreArchivo));
            // The trailing separator stops a sibling folder from passing. For folder ...\Docs, the
            // name ..\Docs2\a.pdf resolves to ...\Docs2\a.pdf, which starts with ...\Docs but not
            // with ...\Docs\ and is refused.
            string prefijo = carpetaCompleta.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? carpetaCompleta
                : carpetaCompleta + Path.DirectorySeparatorChar;
            // This also catches rooted names, because Path.Combine returns the second part alone
            // when it is rooted. The comparison ignores case.
            if (!rutaCompleta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre de archivo no es válido", nameof(nombreArchivo));

            return rutaCompleta;
        }

        private void Cargar(string ruta, Stream stream, string nombreArchivo)
        {
            // ValidarCarpeta opens and disposes its own ConnectToSharedFolder. Each upload
            // therefore uses two in sequence, the second one around the write.
            string destino = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                destino = CombinarRuta(destino, nombreArchivo);
                // FileMode.Create replaces an existing file of the same name. The copy starts at
                // the stream's current position, and the caller keeps ownership of stream.
                using (var outputStream = new FileStream(destino, FileMode.Create))
                {
                    stream.CopyTo(outputStream);
                }
            }
        }

        private Stream Descargar(string ruta, string nombreArchivo)
        {
            string origen = ValidarCarpeta(ruta);
            // The whole file is buffered in memory so the returned stream stays usable after the
            // using blocks close the file.
            MemoryStream outputStream = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                origen = CombinarRuta(origen, nombreArchivo);
                // File.OpenRead throws FileNotFoundException when the folder holds no file of that
                // name.
                using (var inputStream = File.OpenRead(origen))
                {
                    inputStream.CopyTo(outputStream);
                }
            }

            // Rewinds so the caller reads from the first byte. The caller owns and disposes the
            // MemoryStream.
            outputStream.Seek(0, SeekOrigin.Begin);
            return outputStream;
        }

        private void Eliminar(string ruta, string nombreArchivo)
        {
            string destino = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                destino = CombinarRuta(destino, nombreArchivo);
                // A name with no file behind it is a no-op, not an error.
                if (File.Exists(destino))
                    File.Delete(destino);
            }
        }

        #endregion

        #region Prestacion Economica

        public void CargarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // Decimals are formatted with the current culture and keep their scale. 12m gives
            // Prestaciones\12\ followed by the carpeta value, while 12.0m would give a 12.0
            // folder. The enum prints its member name, or its number when the value has no name.
            Cargar($"Prestaciones\\{codPrestacionEconomica}\\{carpeta}", stream, nombreArchivo);
        }

        public Stream DescargarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta, string nombreArchivo)
        {
            return Descargar($"Prestaciones\\{codPrestacionEconomica}\\{carpeta}", nombreArchivo);
        }

        public void EliminarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta, string nombreArchivo)
        {
            Eliminar($"Prestaciones\\{codPrestacionEconomica}\\{carpeta}", nombreArchivo);
        }

        #endregion

        #region Prestacion por tramite (Pension, OtrosTramites, Auxilios, Bonos, Traslados, ReversoNomina)

        public void CargarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // Same three-level layout as above, but the caller chooses the root folder:
            // prestacionCarpeta, then codPrestacion, then carpeta.
            Cargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}", stream, nombreArchivo);
        }

        public Stream DescargarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            return Descargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}", nombreArchivo);
        }

        public void EliminarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            Eliminar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}", nombreArchivo);
        }

        #endregion

        #region Cuotas partes (una carpeta por fondo)

        public void CargarDocumentoCuotaParte(decimal codPrestacion, decimal codFondo, string prestacionCarpeta, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // Adds codFondo as a fourth level, so each fund's files sit in their own folder under
            // the carpeta folder.
            Cargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codFondo}", stream, nombreArchivo);
        }

        public Stream DescargarDocumentoCuotaParte(decimal codPrestacion, decimal codFondo, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            return Descargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codFondo}", nombreArchivo);
        }

        public void EliminarDocumentoCuotaParte(decimal codPrestacion, decimal codFondo, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            Eliminar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codFondo}", nombreArchivo);
        }

        #endregion

        #region Edictos (una carpeta por acto)

        public void CargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // Adds codActo as a fourth level: one folder per act under the carpeta folder,
            // following the same decimal formatting as the other codes.
            Cargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codActo}", stream, nombreArchivo);
        }

        public Stream DescargarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            return Descargar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codActo}", nombreArchivo);
        }

        public void EliminarDocumentoEdicto(decimal codPrestacion, decimal codActo, string prestacionCarpeta, EnumPECarpeta carpeta, string nombreArchivo)
        {
            Eliminar($"{prestacionCarpeta}\\{codPrestacion}\\{carpeta}\\{codActo}", nombreArchivo);
        }

        #endregion
    }
}
