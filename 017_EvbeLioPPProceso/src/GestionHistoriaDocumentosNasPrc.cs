/*
 * Reads, writes and deletes certification files on a network share whose root and credentials come
 * from AppSettings when the object is constructed. Each public method first resolves, and creates
 * if missing, the folder for a history code, history type and folder kind. It then joins the file
 * name under that folder, rejecting names that resolve outside it. The file is touched inside a
 * ConexionDocumentos scope opened with the stored server and credentials.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using System;
using System.Configuration;
using System.IO;
using System.Net;

namespace EvbeLio.PP.Proceso
{
    public class GestionHistoriaDocumentosNasPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public GestionHistoriaDocumentosNasPrc()
        {
            string usuarioNAS = ConfigurationManager.AppSettings["NASUsuario"];
            string claveNAS = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(usuarioNAS, claveNAS);
        }

        /// <summary>
        /// Returns server\Certificaciones\{tipoHistoria}\{code}\{carpeta}, with the enums written
        /// by their names. The folder is created here even for downloads and deletions.
        /// </summary>
        private string ValidarCarpeta(decimal codHistoria, EnumPPCarpeta carpeta, EnumTipoHistoria tipoHistoria)
        {
            //Se cambiola referencia a decimal, por defecto al guardar certificaciones aparecían con 9 dígitos sin importar la cantidad existente
            decimal codHistoria_convert = Convert.ToDecimal(Convert.ToInt64(codHistoria));
            using (var conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                var existeDirectorio = Directory.Exists($@"{_servidor}\Certificaciones\{tipoHistoria}\{codHistoria_convert}\{carpeta}");
                if (!existeDirectorio)
                {
                    Directory.CreateDirectory($@"{_servidor}\Certificaciones\{tipoHistoria}\{codHistoria_convert}\{carpeta}");
                }
            }
            return $@"{_servidor}\Certificaciones\{tipoHistoria}\{codHistoria_convert}\{carpeta}";
        }

        private static string CombinarRutaArchivo(string rutaCarpeta, string nombreArchivo)
        {
            // The trailing separator keeps a sibling such as "...\\12\\Docs2" from passing the
            // prefix check against "...\\12\\Docs".
            string carpetaCompleta = Path.GetFullPath(rutaCarpeta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string rutaCompleta = Path.GetFullPath(Path.Combine(carpetaCompleta, nombreArchivo));
            // Names like "..\\x.pdf", or absolute paths that Path.Combine lets replace the folder,
            // resolve outside it and are refused.
            if (!rutaCompleta.StartsWith(carpetaCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre de archivo no es válido", nameof(nombreArchivo));
            return rutaCompleta;
        }

        public void CargarDocumento(decimal codHistoria, EnumPPCarpeta carpeta, Stream stream, string nombreArchivo, EnumTipoHistoria tipoHistoria)
        {
            var rutaCarpeta = ValidarCarpeta(codHistoria, carpeta, tipoHistoria);
            using (var conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaCarpeta = CombinarRutaArchivo(rutaCarpeta, nombreArchivo);
                // FileMode.Create overwrites an existing file of the same name. Copying starts at
                // the source stream's current position.
                using (var newFile = new FileStream(rutaCarpeta, FileMode.Create))
                {
                    stream.CopyTo(newFile);
                }
            }
        }

        public Stream DescargarDocumento(decimal codHistoria, EnumPPCarpeta carpeta, string nombreArchivo, EnumTipoHistoria tipoHistoria)
        {
            var rutaCarpeta = ValidarCarpeta(codHistoria, carpeta, tipoHistoria);
            // The whole file is buffered in memory, so the share can be released before the caller
            // reads it. The caller owns the returned stream.
            var ms = new MemoryStream();
            using (var conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaCarpeta = CombinarRutaArchivo(rutaCarpeta, nombreArchivo);
                using (var file = File.OpenRead(rutaCarpeta))
                {
                    byte[] buffer = new byte[1024];
                    int chunkSize;
                    do
                    {
                        chunkSize = file.Read(buffer, 0, buffer.Length);
                        // The last read returns 0, so this final Write adds nothing and the loop
                        // ends.
                        ms.Write(buffer, 0, chunkSize);
                    } while (chunkSize > 0);
                }
            }
            // Rewinds so the caller reads from the first byte instead of the end.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        public void EliminarDocumento(decimal codHistoria, EnumPPCarpeta carpeta, string nombreArchivo, EnumTipoHistoria tipoHistoria)
        {
            var rutaCarpeta = ValidarCarpeta(codHistoria, carpeta, tipoHistoria);
            using (var conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaCarpeta = CombinarRutaArchivo(rutaCarpeta, nombreArchivo);
                // A missing file is ignored, not reported as an error.
                if (File.Exists(rutaCarpeta))
                {
                    File.Delete(rutaCarpeta);
                }
            }
        }
    }
}
