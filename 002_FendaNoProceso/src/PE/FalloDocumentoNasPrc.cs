/*
 * Stores and retrieves documents for a case record on a network share, in one folder per folder
 * kind and record code. Upload, download and delete all take the same path: ValidarCarpeta creates
 * the folder if needed and returns it, then CombinarRuta joins the file name to it. The file work
 * runs inside a ConnectToSharedFolder scope built from the server and credentials read from
 * settings in the constructor.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using System;
using System.IO;
using System.Net;
using FendaNo.Comun;

namespace FendaNo.Proceso.PE
{
    public class FalloDocumentoNasPrc : BasePrc
    {
        /// <summary>
        /// Root of every path, and also the target passed to each ConnectToSharedFolder scope.
        /// </summary>
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;
        public FalloDocumentoNasPrc(Motor motor) : base(motor)
        {
            string usuario = motor.Settings.NASUsuario;
            string clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// The copy starts at the stream's current position, and the caller still owns and disposes
        /// the stream. FileMode.Create overwrites a file that already has the same name.
        /// </summary>
        public void CargarDocumento(decimal codFallo, EnumPEFalloCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            string ruta = ValidarCarpeta(codFallo, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRuta(ruta, nombreArchivo);

                using (var destino = new FileStream(ruta, FileMode.Create))
                {
                    stream.CopyTo(destino);
                }
            }
        }

        /// <summary>
        /// The whole file is buffered in memory, and the caller must dispose the returned stream.
        /// </summary>
        public Stream DescargarDocumento(decimal codFallo, EnumPEFalloCarpeta carpeta, string nombreArchivo)
        {
            string ruta = ValidarCarpeta(codFallo, carpeta);
            MemoryStream memoryStream = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {                
                ruta = CombinarRuta(ruta, nombreArchivo);

                using (var origen = File.OpenRead(ruta))
                {
                    byte[] buffer = new byte[1024];
                    int bytesRead;
                    do
                    {
                        bytesRead = origen.Read(buffer, 0, buffer.Length);
                        memoryStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }

            }
            // Rewinds the stream so readers start at its first byte rather than at its end.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public void EliminarDocumento(decimal codFallo, EnumPEFalloCarpeta carpeta, string nombreArchivo)
        {
            string ruta = ValidarCarpeta(codFallo, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRuta(ruta, nombreArchivo);

                // A missing file is skipped without an error.
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
            }
        }

        /// <summary>
        /// The enum value is written by its name, giving for example servidor\Fallo\Carpeta\12. The
        /// folder is created if absent, so callers always get one that exists.
        /// </summary>
        private string ValidarCarpeta(decimal codFallo, EnumPEFalloCarpeta carpeta)
        {
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {

                if (!Directory.Exists($"{_servidor}\\Fallo\\{carpeta}\\{codFallo}"))
                {
                    Directory.CreateDirectory($"{_servidor}\\Fallo\\{carpeta}\\{codFallo}");
                }
            }
                return $"{_servidor}\\Fallo\\{carpeta}\\{codFallo}";
        }

        private static string CombinarRuta(string carpeta, string nombreArchivo)
        {
            // The trailing separator stops base "12" from accepting sibling "120".
            string baseCompleta = Path.GetFullPath(carpeta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            // With base ...\12\, the name "..\13\a.pdf" resolves to ...\13\a.pdf, which fails this
            // prefix check and throws.
            if (!ruta.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Nombre de archivo no válido.", nameof(nombreArchivo));
            }
            return ruta;
        }
    }
}
