/*
 * Stores, reads and deletes documents in named folders under a network share, authenticating with
 * the NAS credentials from settings around each file operation. Each public method first makes
 * sure the target folder exists. It then resolves the document name inside that folder, checking
 * that the result stays within it.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using FendaNo.Comun;

namespace FendaNo.Proceso.PE
{
    public class SancionMoraNasPrc : BasePrc
    {
       
        /// <summary>
        /// Root path of the share; every path is built as root\SancionMora\folder.
        /// </summary>
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;
        public SancionMoraNasPrc(Motor motor) : base(motor)
        {
            string usuario = motor.Settings.NASUsuario;
            string clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// Opens its own authenticated connection, creates the folder if missing and returns its
        /// path. Callers then open a second connection for the file work.
        /// </summary>
        private string ValidarCarpeta(EnumPEConciliacionCarpeta carpeta)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool existe = Directory.Exists($@"{_servidor}\SancionMora\{carpeta}");
                if (!existe)
                {
                    Directory.CreateDirectory($@"{_servidor}\SancionMora\{carpeta}");
                }
            }
            return $@"{_servidor}\SancionMora\{carpeta}";
        }

        /// <summary>
        /// Resolves the name against the folder and rejects any result outside it, so "..\otro.pdf"
        /// resolves to the parent folder and throws. The trailing separator keeps a folder "A" from
        /// matching a sibling folder "AB".
        /// </summary>
        private static string CombinarRutaDocumento(string carpeta, string codLegis)
        {
            string carpetaCompleta = Path.GetFullPath(carpeta);
            string ruta = Path.GetFullPath(Path.Combine(carpetaCompleta, codLegis));
            string prefijo = carpetaCompleta.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? carpetaCompleta
                : carpetaCompleta + Path.DirectorySeparatorChar;
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException("El nombre del documento no es valido.");
            return ruta;
        }

        public void CargarDocumento(String codLegis, EnumPEConciliacionCarpeta carpeta, Stream stream)
        {

            string ruta = ValidarCarpeta(carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRutaDocumento(ruta, codLegis);
                // FileMode.Create overwrites an existing file with the same name.
                using (var fileStream = new FileStream(ruta, FileMode.Create))
                {
                    stream.CopyTo(fileStream);
                }
            }
        }

        public Stream DescargarDocumento(String codLegis, EnumPEConciliacionCarpeta carpeta)
        {
            string ruta = ValidarCarpeta( carpeta);
            // The whole file is buffered in memory so it can be read after the share connection
            // closes. The caller owns the returned stream and must dispose of it.
            var memoryStream = new MemoryStream();

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRutaDocumento(ruta, codLegis);
                using (var fileStream = File.OpenRead(ruta))
                {
                    byte[] buffer = new byte[1024];
                    int bytesRead;
                    do
                    {
                        bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                        // The last pass writes zero bytes, which changes nothing and ends the
                        // loop.
                        memoryStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }

            }
            // Rewinds so the caller reads from the start.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public void EliminarDocumento(String codLegis, EnumPEConciliacionCarpeta carpeta)
        {
            string ruta = ValidarCarpeta( carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRutaDocumento(ruta, codLegis);
                // A missing file is ignored rather than reported.
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
            }
        }


    }
}
