/*
 * Stores, reads and deletes escalation documents on a network share, in a folder per category and
 * escalation code under an "Escalamiento" directory of the configured server path. The constructor
 * reads the server path, user and password from the motor settings once. Each public method first
 * calls ValidarCarpeta so the target folder exists. It then opens its own ConnectToSharedFolder
 * scope with the stored credentials, resolves the file through CombinarRuta and does the write,
 * read or delete. The folder check and the file operation therefore run under two separate
 * connection scopes.
 */
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using FendaNo.Comun;

namespace FendaNo.Proceso.PE
{
    public class EscalamientoDocumentoNas : BasePrc
    {
        #region VARIABLES GLOBALES
        /// <summary>
        /// Root of the share, used both as the connection target and as the prefix of every path
        /// built here.
        /// </summary>
        private readonly string _servidor;
        /// <summary>
        /// Built once in the constructor and reused by every connection scope in this class.
        /// </summary>
        private readonly System.Net.NetworkCredential _credenciales;
        #endregion

        /// <summary>
        /// Constructor base
        /// </summary>
        /// <param name="motor"></param>
        public EscalamientoDocumentoNas(BD.Motor motor) : base(motor)
        {
            string usuario = motor.Settings.NASUsuario;
            string clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;

            _credenciales = new System.Net.NetworkCredential(usuario, clave);
        }

        #region METODOS PRIVADOS
        /// <summary>
        /// Valida si existe la carpeta, caso contrario crea la carpeta
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="carpeta"></param>
        /// <returns></returns>
        private string ValidarCarpeta(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta)
        {
            // CreateDirectory also creates any missing parents, such as Escalamiento or the
            // category folder.
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                // The path has the form server\Escalamiento\{carpeta}\{code}, with the enum
                // written by its ToString form and the decimal as text: code 42 gives
                // "...\Escalamiento\{carpeta}\42".
                bool existe = System.IO.Directory.Exists($@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}");
                if (!existe)
                {
                    System.IO.Directory.CreateDirectory($@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}");
                }
            }
            // The path is returned after the connection scope closes, so callers open a new scope
            // before they use it.
            return $@"{_servidor}\Escalamiento\{carpeta}\{codEscalamiento}";
        }

        /// <summary>
        /// Combina la carpeta con el nombre del archivo, verificando que el resultado quede dentro de la carpeta
        /// </summary>
        /// <param name="carpetaBase"></param>
        /// <param name="nombreArchivo"></param>
        /// <returns></returns>
        private static string CombinarRuta(string carpetaBase, string nombreArchivo)
        {
            // Both paths go through GetFullPath, so ".." segments are resolved before the
            // comparison.
            string baseCompleta = System.IO.Path.GetFullPath(carpetaBase);
            string ruta = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseCompleta, nombreArchivo));
            // The trailing separator stops a sibling such as "...\420" from matching the base
            // "...\42", and it rejects a name that resolves to the folder itself.
            string prefijo = System.IO.Path.TrimEndingDirectorySeparator(baseCompleta) + System.IO.Path.DirectorySeparatorChar;
            // A name like "..\43\a.pdf", or a rooted name (which Path.Combine returns unchanged),
            // resolves outside the folder and throws before any file access.
            if (!ruta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("El nombre de archivo no es válido", nameof(nombreArchivo));
            }
            return ruta;
        }
        #endregion

        /// <summary>
        /// Carga un nuevo documento de proceso
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="carpeta"></param>
        /// <param name="stream"></param>
        /// <param name="nombreArchivo"></param>
        public void CargarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, System.IO.Stream stream, string nombreArchivo)
        {
            string carpetaBase = ValidarCarpeta(codEscalamiento, carpeta);

            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                carpetaBase = CombinarRuta(carpetaBase, nombreArchivo);
                // FileMode.Create overwrites an existing file with the same name.
                using (System.IO.FileStream fs = new System.IO.FileStream(carpetaBase, System.IO.FileMode.Create))
                {
                    // Copies from the stream's current position. The caller's stream is not
                    // disposed here.
                    stream.CopyTo(fs);
                }
            }
        }
        /// <summary>
        /// Descargar documento
        /// </summary>
        /// <param name="codEscalamiento"></param>
        /// <param name="carpeta"></param>
        /// <param name="nombreArchivo"></param>
        /// <returns></returns>
        public System.IO.Stream DescargarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, string nombreArchivo)
        {
            string path = ValidarCarpeta(codEscalamiento, carpeta);
            // The caller owns and disposes the returned MemoryStream.
            var stream = new System.IO.MemoryStream();
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                path = CombinarRuta(path, nombreArchivo);
                // OpenRead throws when the file does not exist, even though the folder has just
                // been created.
                using (System.IO.FileStream fs = System.IO.File.OpenRead(path))
                {
                    byte[] buffer = new byte[1024];
                    int leidos = 0;
                    // Copies in 1024-byte blocks. The last pass reads 0 bytes, writes nothing, and
                    // ends the loop.
                    do
                    {
                        leidos = fs.Read(buffer, 0, buffer.Length);
                        stream.Write(buffer, 0, leidos);
                    }
                    while (leidos > 0);
                }
            }
            // Rewound so the caller reads from the first byte.
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// A missing file is not an error, but ValidarCarpeta still creates the folder first.
        /// </summary>
        public void EliminarDocumento(decimal codEscalamiento, EnumHGEscalamientoCarpeta carpeta, string nombreArchivo)
        {
            string path = ValidarCarpeta(codEscalamiento, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                path = CombinarRuta(path, nombreArchivo);

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            }
        }

    }
}
