/*
 * Stores, reads and deletes conciliation documents in a per-case folder on a network share, using
 * the server path and credentials from the motor settings. Each public method first ensures the
 * folder exists through ValidarCarpeta. It then joins the file name with CombinarRuta, which
 * rejects names that resolve outside that folder, and performs the file operation. Every
 * filesystem access runs inside a using scope of ConnectToSharedFolder built from the same server
 * and credentials.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Comun;

namespace FendaNo.Proceso.PE
{
    public class ConciliacionDocumentoNasPrc : BasePrc
    {  

        private readonly string _servidor;
        private readonly System.Net.NetworkCredential _credenciales;

        /// <summary>
        /// The settings are read once here, so later changes to them are not seen by this instance.
        /// </summary>
        public ConciliacionDocumentoNasPrc(Motor motor)
            : base(motor)
        {

            string usuarioNAS = motor.Settings.NASUsuario;
            string claveNAS = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new System.Net.NetworkCredential(usuarioNAS, claveNAS);
        }
        
        
        /// <summary>
        /// Builds server\Conciliacion\{enum member name}\{code}, creates it when missing and
        /// returns the same path, so the folder appears on first use, even from a download or
        /// delete.
        /// </summary>
        private string ValidarCarpeta(decimal codConciliacion, EnumPEConciliacionCarpeta carpeta)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                var existeDir = Directory.Exists($@"{_servidor}\Conciliacion\{carpeta}\{codConciliacion}");
                if (!existeDir)
                {
                    Directory.CreateDirectory($@"{_servidor}\Conciliacion\{carpeta}\{codConciliacion}");
                }
            }

            return $@"{_servidor}\Conciliacion\{carpeta}\{codConciliacion}";
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the result to start with the folder
        /// plus a trailing separator, compared case-insensitively. For example, "a.pdf" under
        /// ...\42 gives ...\42\a.pdf, while "..\43\a.pdf" or a rooted name throws
        /// ApplicationException. The separator stops a sibling such as ...\421 from matching
        /// ...\42.
        /// </summary>
        private static string CombinarRuta(string carpeta, string nombreArchivo)
        {
            var baseCompleta = Path.GetFullPath(carpeta);
            var ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            var prefijo = baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("Nombre de archivo no válido.");
            return ruta;
        }

        /// <summary>
        /// A continugación el método para cargar un documento al
        /// nas institucional
        /// </summary>
        /// <param name="codConciliacion">Se envía el código de la conciliación, la cual
        /// almacenará la carpeta para solicitud, desembolso, informe visita pago,
        /// informe visita terminacion</param>
        /// <param name="carpeta">Enumerador para saber a que dirección a guardar</param>
        /// <param name="stream">Objeto de entrada del archivo cargado</param>
        /// <param name="nombreArchivo">Nombre del archivo</param>
        public void CargarDocumento(decimal codConciliacion, EnumPEConciliacionCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            var carpetaDestino = ValidarCarpeta(codConciliacion, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {

                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);
                // FileMode.Create overwrites a file of the same name; the input is copied from its
                // current position and is not disposed here.
                using (var stm = new FileStream(carpetaDestino, FileMode.Create))
                {
                    stream.CopyTo(stm);
                }
            }
        }


        public Stream DescargarDocumento(decimal codConciliacion, EnumPEConciliacionCarpeta carpeta, string nombreArchivo)
        {
            var carpetaDestino = ValidarCarpeta(codConciliacion, carpeta);
            // The caller owns the returned stream, which is filled completely before the share
            // scope closes.
            Stream memoryStream = new MemoryStream();
            int nRead;
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);
                using (Stream fileStream = File.OpenRead(carpetaDestino))
                {
                    var data = new byte[1024];
                    while ((nRead = fileStream.Read(data, 0, data.Length)) > 0)
                    {
                        memoryStream.Write(data, 0, nRead);
                    }
                }
            }
            // Rewinds so the caller reads from the first byte rather than from where the writes
            // ended.
            memoryStream.Seek(0, SeekOrigin.Begin);

            return memoryStream;
        }


        public void EliminarDocumento(decimal codConciliacion, EnumPEConciliacionCarpeta carpeta, string nombreArchivo)
        {
            var carpetaDestino = ValidarCarpeta(codConciliacion, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);
                // A missing file is ignored, so deleting twice does not throw.
                if (File.Exists(carpetaDestino))
                {                    
                    File.Delete(carpetaDestino);
                }
            }
        }
    }
}
