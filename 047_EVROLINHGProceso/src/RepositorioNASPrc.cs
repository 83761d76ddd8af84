/*
 * Stores, reads, deletes, zips and writes text files on a file server whose root, user and
 * password come from appSettings. Each public method builds a path under that root, checks it with
 * ValidarRuta, and does its file work inside a using block of ConexionDocumentos, which is built
 * from the same server and credential fields. Methods that take a folder first go through
 * ValidarCarpeta, which creates the folder when it is missing, so downloads and deletes can leave
 * empty folders behind. The two base64 overloads chain: the path-based one loads the bytes and
 * then calls the byte-based one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Web;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.Proceso
{
    public class RepositorioNASPrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public RepositorioNASPrc()
        {
            // Missing keys come back as null; the constructor does not check them, so any fault
            // shows up only on the first file operation.
            string usuario = System.Configuration.ConfigurationManager.AppSettings["NASUsuario"];
            string clave = System.Configuration.ConfigurationManager.AppSettings["NASClave"];
            _servidor = System.Configuration.ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(usuario, clave);
        }
        /// <summary>
        /// Both paths are made absolute and given exactly one trailing separator before the prefix
        /// test, so a root of \\srv\docs becomes \\srv\docs\ and a sibling such as \\srv\docs2\ no
        /// longer matches. A path like \\srv\docs\..\x resolves to \\srv\x\ and is rejected. An
        /// empty server or path falls back to "." (the current directory). The caller gets back its
        /// own string, not the normalized one.
        /// </summary>
        private string ValidarRuta(string rutaCompleta)
        {
            string raiz = Path.GetFullPath(string.IsNullOrEmpty(_servidor) ? "." : _servidor)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string completa = Path.GetFullPath(string.IsNullOrEmpty(rutaCompleta) ? "." : rutaCompleta)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!completa.StartsWith(raiz, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("La ruta especificada no es válida.");
            return rutaCompleta;
        }

        private string ValidarCarpeta(string ruta)
        {
            // Callers pass a path relative to the server root; the result is the absolute folder
            // path, which they then combine with a file name.
            string rutaServidor = ValidarRuta(Path.Combine(_servidor, ruta));
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                bool existeCarpeta = Directory.Exists(rutaServidor);
                if (!existeCarpeta)
                    Directory.CreateDirectory(rutaServidor);
            }
            return rutaServidor;
        }

        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {
            string rutaServidor = ValidarCarpeta(ruta);
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaServidor = ValidarRuta(Path.Combine(rutaServidor, nombreArchivo));
                // FileMode.Create replaces any existing file of the same name, and the copy starts
                // from the input stream's current position, not from its beginning.
                using (FileStream fileStream = new FileStream(rutaServidor, FileMode.Create))
                {
                    file.CopyTo(fileStream);
                }
            }
        }

        public bool ExisteDocumento(string ruta, string nombreArchivo)
        {
            // Unlike the other methods, this one does not create the folder, so a check against a
            // missing folder simply returns false.
            string path = ValidarRuta(Path.Combine(_servidor, ruta, nombreArchivo));
            using (new ConexionDocumentos(_servidor, _credenciales))
            {
                return File.Exists(path);
            }
        }

        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            string rutaServidor = ValidarCarpeta(ruta);
            MemoryStream memoryStream = new MemoryStream();
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaServidor = ValidarRuta(Path.Combine(rutaServidor, nombreArchivo));
                if (!File.Exists(rutaServidor))
                    throw new ApplicationException("No se encontró el documento en la ruta especificada. Ruta: " + ruta + ", Documento: " + nombreArchivo);

                // The loop ends on the read that returns 0; that last pass writes zero bytes, so
                // it adds nothing to the buffer.
                using (FileStream fileStream = File.OpenRead(rutaServidor))
                {
                    byte[] buffer = new byte[1024];
                    int byteRead;
                    do
                    {
                        byteRead = fileStream.Read(buffer, 0, buffer.Length);
                        memoryStream.Write(buffer, 0, byteRead);
                    } while (byteRead > 0);
                }
            }
            // Rewinding is needed so the caller reads from the first byte. The caller owns the
            // returned stream and must dispose it.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public byte[] DescargarDocumentoByteArray(string ruta, string nombreArchivo)
        {
            string rutaServidor = ValidarCarpeta(ruta);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
                {
                    rutaServidor = ValidarRuta(Path.Combine(rutaServidor, nombreArchivo));
                    if (!File.Exists(rutaServidor))
                        throw new ApplicationException("No se encontró el documento en la ruta especificada. Ruta: " + ruta + ", Documento: " + nombreArchivo);

                    using (FileStream fileStream = File.OpenRead(rutaServidor))
                    {
                        byte[] buffer = new byte[1024];
                        int byteRead;
                        do
                        {
                            byteRead = fileStream.Read(buffer, 0, buffer.Length);
                            memoryStream.Write(buffer, 0, byteRead);
                        } while (byteRead > 0);
                    }
                }

                memoryStream.Seek(0, SeekOrigin.Begin);
                // ToArray copies the whole buffer whatever the position, so the stream can be
                // disposed on return.
                return memoryStream.ToArray();
            }
        }

        public string DescargarDocumentoBase64(string ruta, string nombreArchivo)
        {
            byte[] archivo = DescargarDocumentoByteArray(ruta, nombreArchivo);
            return DescargarDocumentoBase64(archivo, nombreArchivo);
        }

        /// <summary>
        /// The result is a data URI of the form data:&lt;mime&gt;;base64,&lt;payload&gt;, and the
        /// MIME type is chosen from the file name alone. For the three bytes "ABC" the payload is
        /// QUJD.
        /// </summary>
        public string DescargarDocumentoBase64(byte[] archivo, string nombreArchivo)
        {
            string mime = MimeTypesUtil.GetContentType(nombreArchivo);
            string base64 = "data:" + mime + ";base64," + Convert.ToBase64String(archivo, 0, archivo.Length);
            return base64;
        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            string rutaServidor = ValidarCarpeta(ruta);
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                rutaServidor = ValidarRuta(Path.Combine(rutaServidor, nombreArchivo));
                // A missing file is not an error; the call returns without doing anything.
                if (File.Exists(rutaServidor))
                    File.Delete(rutaServidor);
            }
        }

        /// <summary>
        /// Crea un archivo zip que contiene una carpeta de archivos.
        /// </summary>
        public void ComprimirDocumentos(string ruta, string carpeta)
        {
            // The zip is written next to the folder, so ruta\carpeta gives ruta\carpeta.zip.
            // ZipFile.CreateFromDirectory throws if that zip already exists. A folder that did not
            // exist is created empty first, so the zip then has no entries.
            string rutaDestino = Path.Combine(ruta, carpeta);
            string rutaServidor = ValidarCarpeta(rutaDestino);
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                string rutaArchivoComprimido = ValidarRuta(rutaServidor + ".zip");
                ZipFile.CreateFromDirectory(rutaServidor, rutaArchivoComprimido);
            }
        }

        public void GuardarArchivoTexto(string ruta, List<string> datos, string encabezado, string nombreArchivo)
        {
            string rutaServidor = ValidarCarpeta(ruta);
            string rutaArchivo = ValidarRuta(Path.Combine(rutaServidor, nombreArchivo));
            using (ConexionDocumentos con = new ConexionDocumentos(_servidor, _credenciales))
            {
                // StreamWriter overwrites any existing file. The header always comes first,
                // followed by one line per item; an empty list leaves only the header.
                TextWriter writer = new StreamWriter(rutaArchivo);
                writer.WriteLine(encabezado);
                foreach (string dato in datos)
                {
                    writer.WriteLine(dato);
                }
                writer.Close();
            }
        }
    }
}
