/*
 * Saves, reads and deletes files in a shared folder whose root, user and password come from
 * Motor.Settings. Each public method first calls ValidarCarpeta, which resolves the folder under
 * the root and creates it if it is absent. The method then opens a ConexionDocumentos_TO scope
 * with the stored credentials and appends the file name through CombinarRuta. CombinarRuta throws
 * ApplicationException for any result that resolves outside the root.
 */
using FendaNo.BD;
using FendaNo.Comun;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using ConexionDocumentos_TO = FendaNo.Comun.ConnectToSharedFolder;

namespace FendaNo.Proceso.HG.TO
{
    public partial class RepositorioNASPrc : BasePrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public IConfiguration ConfigurationManager { get; }

        public RepositorioNASPrc(Motor motor) : base(motor)
        {
            string user = motor.Settings.NASUsuario;
            string password = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;

            _credenciales = new NetworkCredential(user, password);
        }

        /// <summary>
        /// Path.GetFullPath resolves "." and ".." segments, and Path.Combine returns ruta alone
        /// when ruta is rooted; comparing the resolved path with the root catches both cases.
        /// Example: root "/data/nas" and ruta "../otros" resolve to "/data/otros", which fails the
        /// check. The trailing separator in prefijo stops "/data/nas2" from passing as a child of
        /// "/data/nas". The test is always against _servidor, not carpetaBase.
        /// </summary>
        private string CombinarRuta(string carpetaBase, string ruta)
        {
            string combinada = Path.Combine(carpetaBase, ruta);
            // An empty server setting is treated as the current directory.
            string baseCompleta = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(_servidor) ? "." : _servidor));
            string completa = Path.TrimEndingDirectorySeparator(Path.GetFullPath(string.IsNullOrEmpty(combinada) ? "." : combinada));
            string prefijo = Path.EndsInDirectorySeparator(baseCompleta) ? baseCompleta : baseCompleta + Path.DirectorySeparatorChar;
            var comparacion = OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            if (!string.Equals(completa, baseCompleta, comparacion) && !completa.StartsWith(prefijo, comparacion))
                throw new ApplicationException("La ruta especificada no es válida. Ruta: " + ruta);

            return combinada;
        }

        /// <summary>
        /// Also runs for reads and deletes, so a missing folder is created even when no file is
        /// written.
        /// </summary>
        private string ValidarCarpeta(string ruta)
        {
            string carpetaDestino = CombinarRuta(_servidor, ruta);

            using (var conexion = new ConexionDocumentos_TO(_servidor, _credenciales))
            {
                bool exists = Directory.Exists(carpetaDestino);

                if (!exists)
                    Directory.CreateDirectory(carpetaDestino);
            }

            return carpetaDestino;
        }
        public void CargarDocumento(string ruta, Stream file, string nombreArchivo)
        {
            string carpetaDestino = ValidarCarpeta(ruta);

            using (var conexion = new ConexionDocumentos_TO(_servidor, _credenciales))
            {
                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);

                // FileMode.Create replaces an existing file of the same name; copying starts at
                // the source stream's current position.
                using (FileStream fileToSave = new FileStream(carpetaDestino, FileMode.Create))
                {
                    file.CopyTo(fileToSave);
                }
            }
        }

        public Stream DescargarDocumento(string ruta, string nombreArchivo)
        {
            string carpetaDestino = ValidarCarpeta(ruta);

            // The caller owns the returned stream and must dispose it.
            MemoryStream memoryStream = new MemoryStream();

            using (var conexion = new ConexionDocumentos_TO(_servidor, _credenciales))
            {
                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);

                //si el archivo existe lo abre
                if (File.Exists(carpetaDestino))
                {
                    using (FileStream inputStream = File.OpenRead(carpetaDestino))
                    {
                        byte[] buffer = new byte[1024];

                        int bytesleidos;
                        do
                        {
                            // A zero-byte read ends the loop; writing zero bytes on that last pass
                            // adds nothing.
                            bytesleidos = inputStream.Read(buffer, 0, buffer.Length);
                            memoryStream.Write(buffer, 0, bytesleidos);

                        } while (bytesleidos > 0);
                    }
                }
                else throw new ApplicationException("No se encontró el documento en la ruta especificada. " +
                                                    "Ruta: " + ruta + ", Documento: " + nombreArchivo);
            }
            // Rewound so the caller reads from the first byte.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;

        }

        public void EliminarDocumento(string ruta, string nombreArchivo)
        {
            string carpetaDestino = ValidarCarpeta(ruta);

            using (var conexion = new ConexionDocumentos_TO(_servidor, _credenciales))
            {
                carpetaDestino = CombinarRuta(carpetaDestino, nombreArchivo);

                // Como en NovedadDocumentoNasPrc, un archivo que no existe no es error.
                if (File.Exists(carpetaDestino))
                    File.Delete(carpetaDestino);
            }
        }
    }
}
