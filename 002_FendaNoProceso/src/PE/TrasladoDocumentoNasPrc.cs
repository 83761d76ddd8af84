/*
 * Stores, streams back and deletes files on the NAS share, under
 * {servidor}\Traslados\{codTraslado}\{carpeta}. Each operation first makes sure that folder
 * exists, then opens a share connection with the NAS user and key from Motor settings and resolves
 * the file name inside the folder. Names that would leave the folder are rejected before any file
 * is touched.
 */
using FendaNo.BD;
using FendaNo.Comun;
using System.IO;
using System.Net;
using System;

namespace FendaNo.Proceso.PE
{
    public class TrasladoDocumentoNasPrc : BasePrc
    {
        private readonly static string UbicacionRaiz = "Traslados";

        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public TrasladoDocumentoNasPrc(Motor motor) : base(motor)
        {
            string usuario = motor.Settings.NASUsuario;
            string clave = motor.Settings.NASClave;

            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// FileMode.Create replaces any file already stored under the same name in that folder.
        /// </summary>
        public void CargarDocumento(decimal codTraslado, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            string carpetaExiste = ValidarCarpeta(codTraslado, carpeta);

            using (_ = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaExiste = CombinarEnCarpeta(carpetaExiste, nombreArchivo);

                using (FileStream fs = new FileStream(carpetaExiste, FileMode.Create))
                {
                    stream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// The whole file is copied into memory, so the returned stream stays readable after the
        /// share connection is disposed.
        /// </summary>
        public Stream DescargarDocumento(decimal codTraslado, EnumPECarpeta carpeta, string nombreArchivo)
        {
            string carpetaExiste = ValidarCarpeta(codTraslado, carpeta);
            MemoryStream ms = new MemoryStream();

            using (_ = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaExiste = CombinarEnCarpeta(carpetaExiste, nombreArchivo);

                using (FileStream fs = File.OpenRead(carpetaExiste))
                {
                    byte[] buffer = new byte[1024];
                    int bytesLeidos;

                    // Reads 1 KB at a time until Read returns 0; writing that final zero-length
                    // chunk has no effect.
                    do
                    {
                        bytesLeidos = fs.Read(buffer, 0, buffer.Length);
                        ms.Write(buffer, 0, bytesLeidos);
                    } while (bytesLeidos > 0);
                }
            }

            // Resetear cursor al inicio
            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }

        /// <summary>
        /// Deleting a file that is not there is silently ignored.
        /// </summary>
        public void EliminarDocumento(decimal codTraslado, EnumPECarpeta carpeta, string nombreArchivo)
        {
            string carpetaExiste = ValidarCarpeta(codTraslado, carpeta);

            using (_ = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaExiste = CombinarEnCarpeta(carpetaExiste, nombreArchivo);

                if (File.Exists(carpetaExiste))
                {
                    File.Delete(carpetaExiste);
                }
            }
        }

        /// <summary>
        /// Resolves the full path and accepts it only if it lies under the folder. For example,
        /// "..\otro.pdf" resolves outside the folder and throws ArgumentException. The trailing
        /// separator added to the prefix stops a sibling such as "Actas2" from passing as inside
        /// "Actas". The comparison ignores case.
        /// </summary>
        private static string CombinarEnCarpeta(string carpeta, string nombreArchivo)
        {
            string baseCompleta = Path.GetFullPath(carpeta);
            string rutaCompleta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            string prefijo = Path.EndsInDirectorySeparator(baseCompleta) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;

            if (!rutaCompleta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Nombre de archivo no válido.", nameof(nombreArchivo));
            }

            return rutaCompleta;
        }

        /// <summary>
        /// Opens its own share connection to create the folder if needed. The calling method then
        /// opens a second connection for the file work.
        /// </summary>
        private string ValidarCarpeta(decimal codTraslado, EnumPECarpeta carpeta)
        {
            using (_ = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool carpetaExiste = Directory.Exists($@"{_servidor}\{UbicacionRaiz}\{codTraslado}\{carpeta}");

                if (!carpetaExiste)
                {
                    Directory.CreateDirectory($@"{_servidor}\{UbicacionRaiz}\{codTraslado}\{carpeta}");
                }
            }

            return $@"{_servidor}\{UbicacionRaiz}\{codTraslado}\{carpeta}";
        }
    }
}
