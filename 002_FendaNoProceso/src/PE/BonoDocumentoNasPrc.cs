/*
 * Stores, reads, deletes and checks the files of a bonus on a network share, under the folder
 * <server>\Bonos\<codBono>\<carpeta>, where the enum value becomes its name in the path. Every
 * public operation opens a ConnectToSharedFolder session with credentials from the settings.
 * Upload, download and delete first call ValidarCarpeta, which creates the folder in a separate
 * session. ValidarExisteArchivo does not create it. CombinarRuta resolves the file name against
 * that folder and rejects any name that ends up outside it.
 */
using FendaNo.BD;
using FendaNo.Comun;
using System.Net;

namespace FendaNo.Proceso.PE
{
    public class BonoDocumentoNasPrc : BasePrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public BonoDocumentoNasPrc(Motor motor) : base(motor)
        {
            string? usuario = motor.Settings.NASUsuario;
            string? clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(usuario, clave);
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file of the same name. Copying starts at the
        /// stream's current position, and the caller keeps ownership of the stream.
        /// </summary>
        public void CargarDocumento(decimal codBono, EnumPECarpeta carpeta, Stream stream, string nombreArchivo)
        {
            string carpetaServidor = ValidarCarpeta(codBono, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaServidor = CombinarRuta(carpetaServidor, nombreArchivo);
                using (FileStream fs = new FileStream(carpetaServidor, FileMode.Create))
                {
                    stream.CopyTo(fs);
                }
            }
        }

        /// <summary>
        /// Copies the whole file into memory in 1024-byte chunks. The loop stops when Read returns
        /// 0, after a final zero-byte write. File.OpenRead throws if the file is missing. The
        /// caller owns the returned stream.
        /// </summary>
        public Stream DescargarDocumento(decimal codBono, EnumPECarpeta carpeta, string nombreArchivo)
        {
            string carpetaServidor = ValidarCarpeta(codBono, carpeta);
            MemoryStream retStream = new MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaServidor = CombinarRuta(carpetaServidor, nombreArchivo);
                using (FileStream fs = File.OpenRead(carpetaServidor))
                {
                    int length = 1024;
                    int bytesRead;
                    byte[] buffer = new byte[length];
                    do
                    {
                        bytesRead = fs.Read(buffer, 0, length);
                        retStream.Write(buffer, 0, bytesRead);
                    } while (bytesRead > 0);
                }
            }
            // Rewinds the stream so the caller reads it from the first byte, not from the end
            // where the writes left it.
            retStream.Seek(0, SeekOrigin.Begin);
            return retStream;
        }

        /// <summary>
        /// Deleting a file that does not exist does nothing and raises no error.
        /// </summary>
        public void EliminarDocumento(decimal codBono, EnumPECarpeta carpeta, string nombreArchivo)
        {
            string carpetaServidor = ValidarCarpeta(codBono, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaServidor = CombinarRuta(carpetaServidor, nombreArchivo);
                if (File.Exists(carpetaServidor))
                {
                    File.Delete(carpetaServidor);
                }
            }
        }

        private string ValidarCarpeta(decimal codBono, EnumPECarpeta carpeta)
        {
            string carpetaServidor = $"{_servidor}\\Bonos\\{codBono}\\{carpeta}";
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                bool existe = Directory.Exists(carpetaServidor);
                if (!existe)
                {
                    Directory.CreateDirectory(carpetaServidor);
                }
            }
            return carpetaServidor;
        }

        /// <summary>
        /// The prefix always ends in a separator, so a sibling such as "...\12\CarpetaX" cannot
        /// pass as "...\12\Carpeta". A name like "..\otro.pdf" resolves to the parent folder, fails
        /// the prefix check and throws ArgumentException.
        /// </summary>
        private static string CombinarRuta(string carpetaServidor, string nombreArchivo)
        {
            string baseCompleta = Path.GetFullPath(carpetaServidor);
            string ruta = Path.GetFullPath(Path.Combine(baseCompleta, nombreArchivo));
            string prefijo = Path.EndsInDirectorySeparator(baseCompleta) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Nombre de archivo no válido.", nameof(nombreArchivo));
            }
            return ruta;
        }

        /// <summary>
        /// A name that resolves outside the folder throws instead of returning false. A missing
        /// folder gives false, since nothing is created here.
        /// </summary>
        public bool ValidarExisteArchivo(decimal codBono, EnumPECarpeta carpeta, string nombreArchivo) 
            {
                using (new ConnectToSharedFolder(_servidor, _credenciales))
                {
                    bool existe = File.Exists(CombinarRuta($"{_servidor}\\Bonos\\{codBono}\\{carpeta}", nombreArchivo));
                    return existe;
                }
            }
    }
}
