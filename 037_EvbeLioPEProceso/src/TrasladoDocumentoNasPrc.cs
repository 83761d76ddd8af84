/*
 * Stores, reads and deletes files on a network share whose root comes from the NASServidor
 * setting, using credentials from NASUsuario and NASClave that the constructor reads once. Each
 * public method first calls ValidarCarpeta, which resolves the folder under the server root and
 * creates it if it is absent. The method then opens its own ConnectToSharedFolder scope, resolves
 * the file name under that folder and does the file operation. Every path goes through
 * CombinarDentroDe, so neither the folder nor the file name can resolve outside its base.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using ConnectToSharedFolder = EVROLIN.HG.Proceso.ConexionDocumentos;



namespace EvbeLio.PE.Proceso
{
    public class TrasladoDocumentoNasPrc
    {
        private readonly string _servidor;
        private readonly System.Net.NetworkCredential _credenciales;

        //Constructor
        public TrasladoDocumentoNasPrc()
        {
            //Credenciales
            string usuario = ConfigurationManager.AppSettings["NASUsuario"];
            string clave = ConfigurationManager.AppSettings["NASClave"];
            _servidor = ConfigurationManager.AppSettings["NASServidor"];
            _credenciales = new System.Net.NetworkCredential(usuario, clave);
        }

        //Procedimientos privados
        private static string CombinarDentroDe(string carpetaBase, string relativa)
        {
            // Both paths are made absolute and stripped of trailing separators, then compared
            // case-insensitively. Example: base \\srv\docs and relativa a\b.pdf give
            // \\srv\docs\a\b.pdf, which starts with \\srv\docs\ and is returned in its combined,
            // not absolute, form. Relativa ..\x resolves to \\srv\x and throws. Appending the
            // separator to the prefix stops \\srv\docs2 from counting as inside \\srv\docs.
            string combinada = Path.Combine(carpetaBase, relativa);
            string baseCompleta = Path.GetFullPath(string.IsNullOrEmpty(carpetaBase) ? "." : carpetaBase)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string rutaCompleta = Path.GetFullPath(string.IsNullOrEmpty(combinada) ? "." : combinada)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!rutaCompleta.Equals(baseCompleta, StringComparison.OrdinalIgnoreCase) &&
                !rutaCompleta.StartsWith(baseCompleta + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("La ruta indicada queda fuera de la carpeta base.", nameof(relativa));
            return combinada;
        }

        private string ValidarCarpeta(string ruta)
        {
            string strCarpeta = CombinarDentroDe(this._servidor, ruta);
            // The folder check and creation run inside their own share connection, which is
            // disposed before returning. Callers open a second connection for the file itself.
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool folderExists = Directory.Exists(strCarpeta);
                if (!folderExists)
                    Directory.CreateDirectory(strCarpeta);
            }
            return strCarpeta;
        }

        //Procedimientos públicos
        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {            
            string strCarpeta = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                //verificar si existe el archivo, para remplazarlo            
                strCarpeta = CombinarDentroDe(strCarpeta, nombreArchivo);
                
                // FileMode.Create replaces any existing file with the same name. CopyTo reads from
                // the caller's current stream position and leaves that stream open.
                using (FileStream fileStream = new FileStream(strCarpeta, FileMode.Create))
                {
                    file.CopyTo(fileStream);
                }               
            }
        }

        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            string strCarpeta = ValidarCarpeta(ruta);
            MemoryStream streamDocumento = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                strCarpeta = CombinarDentroDe(strCarpeta, nombreArchivo);
                using (var sourceStream = File.OpenRead(strCarpeta))
                {
                    // Copies in 1024-byte blocks until Read returns 0, so the last pass writes
                    // zero bytes. The whole file is held in memory, the rewind below lets the
                    // caller read from the start, and the caller owns the returned stream.
                    byte[] bytesLeidos = new byte[1024];
                    int bytesNumReaded;
                    do
                    {
                        bytesNumReaded = sourceStream.Read(bytesLeidos, 0, bytesLeidos.Length);
                        streamDocumento.Write(bytesLeidos, 0, bytesNumReaded);
                    } while (bytesNumReaded > 0);
                }
            }
            streamDocumento.Seek(0, SeekOrigin.Begin);
            return streamDocumento;
        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            string strCarpeta = ValidarCarpeta(ruta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                strCarpeta = CombinarDentroDe(strCarpeta, nombreArchivo);
                // A missing file is ignored, though ValidarCarpeta will already have created the
                // folder if it was absent.
                if (File.Exists(strCarpeta))
                    File.Delete(strCarpeta);
            }
        }

    }
}
