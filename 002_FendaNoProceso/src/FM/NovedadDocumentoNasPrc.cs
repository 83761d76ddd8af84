/*
 * Stores, reads and deletes novelty documents on a network share, using the server path and
 * credentials taken from motor.Settings. Each public method first calls ValidarCarpeta, which
 * makes sure the folder exists under its own share connection. The method then opens a second
 * connection for the file operation itself. Before any file is touched, CombinarRuta checks the
 * file name against that folder.
 */
using FendaNo.Comun;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace FendaNo.Proceso.FM
{
    public class NovedadDocumentoNasPrc : BasePrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public NovedadDocumentoNasPrc(FendaNo.BD.Motor motor) : base(motor)
        {
            var user = motor.Settings.NASUsuario;
            var key = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(user, key);
        }
        /// <summary>
        /// Builds the path as server\Novedades\codNovedad\carpeta, with the enum written as its
        /// name, and creates the folder if it is absent. Download and delete therefore also create
        /// an empty folder when none existed.
        /// </summary>
        private string ValidarCarpeta(decimal codNovedad, EnumNovedadCarpeta carpeta)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool exists = Directory.Exists($@"{_servidor}\Novedades\{codNovedad}\{carpeta}");
                if (!exists)
                {
                    Directory.CreateDirectory($@"{_servidor}\Novedades\{codNovedad}\{carpeta}");
                }
            }
            return $@"{_servidor}\Novedades\{codNovedad}\{carpeta}";
        }

        /// <summary>
        /// Normalizes both paths and requires the result to lie inside the folder, compared
        /// case-insensitively. For example, "..\otro.pdf" from ...\15\X resolves to
        /// ...\15\otro.pdf, which fails the check and throws. The added separator keeps a sibling
        /// folder such as X2 from matching prefix X.
        /// </summary>
        private static string CombinarRuta(string carpeta, string nombreArchivo)
        {
            string baseCompleta = Path.GetFullPath(carpeta);
            string ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            string prefijo = Path.EndsInDirectorySeparator(baseCompleta) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("El nombre del archivo no es válido", nameof(nombreArchivo));
            }
            return ruta;
        }

        public void CargarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta,Stream stream,string nombreArchivo)
        {
            var ruta=ValidarCarpeta(codNovedad, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta =  CombinarRuta(ruta,nombreArchivo);
                // FileMode.Create overwrites any existing file with the same name.
                using (FileStream file = new FileStream(ruta, FileMode.Create))
                {
                    // Copies from the stream's current position, so the caller must position it
                    // first.
                    stream.CopyTo(file);
                }

            }
        }
        /// <summary>
        /// Reads the whole file into memory while the share is connected. The returned stream stays
        /// readable after the connection is disposed, and the caller owns it.
        /// </summary>
        public Stream DescargarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codNovedad, carpeta);
            MemoryStream stream = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRuta(ruta, nombreArchivo);
                using (FileStream file = File.OpenRead(ruta))
                {
                    byte[] buffer = new byte[1024];
                    int bytesRead;
                    do
                    {
                        bytesRead = file.Read(buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }
            }
            // Rewinds so the caller reads from the first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }
        public void EliminarDocumento(decimal codNovedad, EnumNovedadCarpeta carpeta, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codNovedad, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRuta(ruta, nombreArchivo);
                // A missing file is ignored rather than reported.
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
            }
        }
    }
}
