/*
 * Stores, retrieves and deletes certification documents on a network share whose root and
 * credentials come from the NASServidor, NASUsuario and NASClave app settings. Each public method
 * first resolves the folder {server}\Certificaciones\{carpeta}\{code}, creating it when missing.
 * It then opens a ConexionDocumentos with the same credentials, joins the file name under that
 * folder with a containment check, and does its file work while the connection is open.
 */
using System;
using System.IO;
using System.Net;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using ConfigurationManager = System.Configuration.ConfigurationManager;

namespace EvbeLio.PP.Proceso
{
    public class CertificacionDocumentosNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public CertificacionDocumentosNasPrc()
        {
            var auth = ConfigurationManager.AppSettings["NASUsuario"];
            var key = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(auth, key);
        }

        private string ValidarCarpeta(decimal codCertificacion, EnumPPCarpeta carpeta)
        {
            // Round-tripping through Int64 drops the decimal scale, so the folder name has no
            // fraction digits: 123.00m would print as "123.00" but becomes "123". Convert.ToInt64
            // also rounds, so 12.6m gives 13.
            var codCert = Convert.ToDecimal(Convert.ToInt64(codCertificacion));
            // The existence check and folder creation use their own connection, which is closed
            // before the path is returned; the callers then open a second one for the file work.
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                var carpetaExiste = Directory.Exists($"{_servidor}\\Certificaciones\\{carpeta}\\{codCert}");
                if (!carpetaExiste)
                {
                    Directory.CreateDirectory($"{_servidor}\\Certificaciones\\{carpeta}\\{codCert}");
                }
            }
            return  $"{_servidor}\\Certificaciones\\{carpeta}\\{codCert}";
        }

        private static string CombinarRutaArchivo(string carpeta, string nombreArchivo)
        {
            // Both paths are resolved with GetFullPath, and the folder gets exactly one trailing
            // separator. This keeps the prefix test from accepting a sibling such as ...\1234 when
            // the folder is ...\123.
            var carpetaCompleta = Path.GetFullPath(carpeta)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var rutaCompleta = Path.GetFullPath(Path.Combine(carpeta, nombreArchivo));
            // A name with ..\ segments or an absolute path resolves outside the folder and is
            // rejected; for example, "..\otro.pdf" ends one level up and throws ArgumentException.
            if (!rutaCompleta.StartsWith(carpetaCompleta, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("El nombre del archivo no es válido.", nameof(nombreArchivo));
            }
            return rutaCompleta;
        }

        /// <summary>
        /// Funcion para cargar documento al documental
        /// </summary>
        /// <param name="carpeta">Carpeta a la cual se enviara el documento</param>
        /// <param name="stream">Documento en stream que se enviara</param>
        /// <param name="nombreArchivo">Nombre con el que se guardara el documento</param>
        public void CargarDocumento(decimal codCertificacion, EnumPPCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codCertificacion, carpeta);
           
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                ruta = CombinarRutaArchivo(ruta, nombreArchivo);
                // FileMode.Create overwrites an existing file of the same name. The input stream
                // is copied from its current position and is left open for the caller.
                using (FileStream file = new FileStream(ruta, FileMode.Create))
                {
                    stream.CopyTo(file);
                }
            }
        }
          /// <summary>
        /// Funcion para descargar documento al documental
        /// </summary>
        /// <param name="carpeta">Carpeta del cual se descargara el documento</param>
        /// <param name="nombreArchivo">Nombre del documento a descargar</param>
        /// <returns>Devuelve un stream con el documento descargado</returns>
        public Stream DescargarDocumento(decimal codCertificacion, EnumPPCarpeta carpeta, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codCertificacion, carpeta);
            MemoryStream stream = new MemoryStream();
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                ruta = CombinarRutaArchivo(ruta, nombreArchivo);

                // File.OpenRead throws when the file is not there, even though ValidarCarpeta has
                // already created the folder by then.
                using (FileStream outfile = File.OpenRead(ruta))
                {
                    byte[] buffer = new byte[1024];
                    int bytesRead;
                    do
                    {
                        // The loop copies 1024 bytes at a time and ends after a read returns 0,
                        // which writes nothing.
                        bytesRead = outfile.Read(buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }

            }

            // Rewinding lets the caller read the copy from the start; the returned MemoryStream
            // belongs to the caller.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Funcion para eliminar documento del documental
        /// </summary>
        /// <param name="carpeta">Carpeta del cual se eliminara</param>
        /// <param name="nombreArchivo">Nombre del documento a eliminar</param>
        public void EliminarDocumento(decimal codCertificacion, EnumPPCarpeta carpeta, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codCertificacion, carpeta);
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                ruta = CombinarRutaArchivo(ruta, nombreArchivo);
                // A missing file is not an error: the method returns without deleting anything.
                if (!File.Exists(ruta)) return;
                File.Delete(ruta);
            }
        }
    }
}
