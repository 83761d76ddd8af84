/*
 * Stores, returns and deletes documents named by codLegis in per-folder subdirectories of a
 * network share whose path comes from app settings. Each public method first calls ValidarCarpeta,
 * which creates `<servidor>\SancionMora\<carpeta>` if it is absent. It then resolves the file path
 * with CombinarRuta inside a ConexionDocumentos scope. That scope is built from the server and
 * credentials, which the constructor reads once and every call shares.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;

namespace EvbeLio.PE.Proceso
{
    public class SancionMoraNasPrc
    {
        private readonly string _servidor;
        /// <summary>
        /// Built from NASUsuario and NASClave and handed to every ConexionDocumentos the class
        /// opens.
        /// </summary>
        private readonly NetworkCredential _credenciales;

        public SancionMoraNasPrc()
        {
            string usuario = ConfigurationManager.AppSettings["NASUsuario"];
            string clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// The subfolder name is the enum value's text as produced by string.Format. The same path
        /// is returned whether the folder already existed or was just created.
        /// </summary>
        private string ValidarCarpeta(EnumPEConciliacionCarpeta carpeta)
        {
            //Declaración de variables
            using (ConexionDocumentos conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                bool existeCarpeta = Directory.Exists(string.Format(@"{0}\SancionMora\{1}", _servidor, carpeta));
                if (!existeCarpeta)
                {
                    Directory.CreateDirectory(string.Format(@"{0}\SancionMora\{1}", _servidor, carpeta));
                }
            }

            return string.Format(@"{0}\SancionMora\{1}", _servidor, carpeta);
        }

        private static string CombinarRuta(string directorio, string codLegis)
        {
            string baseCompleta = Path.GetFullPath(directorio);
            // The trailing separator keeps a sibling such as "...\A2" from passing the prefix
            // check meant for "...\A".
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseCompleta += Path.DirectorySeparatorChar;
            }
            string ruta = Path.GetFullPath(Path.Combine(baseCompleta, codLegis));
            // Example: with base "\\srv\SancionMora\A\", a codLegis of "..\B\x.pdf" resolves to
            // "\\srv\SancionMora\B\x.pdf", which fails the prefix test and throws. A rooted
            // codLegis is rejected too, because Path.Combine returns it unchanged.
            if (!ruta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Nombre de documento no válido.", "codLegis");
            }
            return ruta;
        }

        public void CargarDocumento(string codLegis, EnumPEConciliacionCarpeta carpeta, Stream stream)
        {
            //Declaración de variables
            string directorio = ValidarCarpeta(carpeta);
            using (ConexionDocumentos conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                directorio = CombinarRuta(directorio, codLegis);
                // FileMode.Create overwrites any existing document with the same codLegis. Copying
                // starts at the input stream's current position.
                using (FileStream fileStream = new FileStream(directorio, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        public Stream DescargarDocumento(string codLegis, EnumPEConciliacionCarpeta carpeta)
        {
            //Declaración de variables
            string directorio = ValidarCarpeta(carpeta);
            MemoryStream memoria = new MemoryStream();
            using (ConexionDocumentos conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                directorio = CombinarRuta(directorio, codLegis);
                // Throws if the document does not exist, since File.OpenRead is not guarded by an
                // existence check.
                using (FileStream fileStream = File.OpenRead(directorio))
                {
                    byte[] buffer = new byte[1024];
                    int leer;
                    // Reads in 1024-byte chunks until Read returns 0; the final zero-length Write
                    // adds nothing.
                    do
                    {
                        leer = fileStream.Read(buffer, 0, buffer.Length);
                        memoria.Write(buffer, 0, leer);
                    } while (leer > 0);
                }
            }
            // Rewinds so the caller reads from the start; the caller receives and owns the
            // MemoryStream.
            memoria.Seek(0, SeekOrigin.Begin);
            return memoria;
        }

        public void EliminarDocumento(string codLegis, EnumPEConciliacionCarpeta carpeta)
        {
            //Declaración de variables
            string directorio = ValidarCarpeta(carpeta);
            using (ConexionDocumentos conexionDocumentos = new ConexionDocumentos(_servidor, _credenciales))
            {
                directorio = CombinarRuta(directorio, codLegis);
                // A missing document is ignored, so repeated deletes do not throw.
                if (File.Exists(directorio))
                {
                    File.Delete(directorio);
                }
            }
        }
    }
}
