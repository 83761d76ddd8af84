using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using FendaNo.Comun;

namespace FendaNo.Proceso.FM
{
    /// <summary>
    /// Implementación de metodos que permiten editar y/ó cargar respuestas adjuntas de la intencion de cesantias.
    /// </summary>
    public class IntCesantiasDocumentoNasPrc : BasePrc
    {
        /// <summary>
        /// Ruta principal del servidor de almacenamiento.
        /// </summary>
        private readonly string _servidor;
        /// <summary>
        /// Credenciales del servidor
        /// </summary>
        private readonly NetworkCredential _credenciales;
        /// <summary>
        /// Constructor por defecto para la clase <see cref="IntCesantiasDocumentoNasPrc"/>
        /// </summary>
        /// <param name="motor">Instancia del motor del sistema</param>
        public IntCesantiasDocumentoNasPrc(FendaNo.BD.Motor motor) : base(motor)
        {
            // The share settings are read once here and reused for every operation of this
            // instance.
            string usuario = motor.Settings.NASUsuario;
            string clave = motor.Settings.NASClave;
            _servidor = motor.Settings.NASServidor;

            _credenciales = new NetworkCredential(usuario, clave);
        }
        /// <summary>
        /// Método que valida que la carpeta exista y si no la crea.
        /// </summary>
        /// <param name="entidadAsignado">Entidad</param>
        /// <param name="carpeta">Ruta de almacenamiento</param>
        private string ValidarCarpeta(string entidadAsignado, Comun.EnumIntCesantiasCarpeta carpeta)
        {
            // Files live under {server}\IntCesantias\{entity}\{folder}. The share connection is
            // open only while the folder is checked and created.
            using (var unc = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                //verificacion si existe carpeta para la entidad, sino la crea 
                if (!Directory.Exists($@"{_servidor}\IntCesantias\{entidadAsignado}\{carpeta}"))
                {
                    Directory.CreateDirectory($@"{_servidor}\IntCesantias\{entidadAsignado}\{carpeta}");
                }
            }

            // The path is returned after the connection is closed, so every caller opens its own
            // connection to use it.
            return $@"{_servidor}\IntCesantias\{entidadAsignado}\{carpeta}";
        }
        /// <summary>
        /// Metodo que carga documento anual con la respuesta a la solicitud.
        /// </summary>
        /// <param name="entidadAsignado">Entidad</param>
        /// <param name="carpeta">Ruta de almacenamiento</param>
        /// <param name="stream">Stream del archivo</param>
        /// <param name="nombreArchivo">Nombre del archivo</param>
        public void CargarDocumento(string entidadAsignado, Comun.EnumIntCesantiasCarpeta carpeta, Stream stream, string nombreArchivo)
        {
            // ValidarCarpeta has already closed its connection, so a second one is opened for the
            // write.
            var ruta = ValidarCarpeta(entidadAsignado, carpeta);

            using (var unc = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = Path.Combine(ruta, nombreArchivo);
                // FileMode.Create overwrites an existing file with the same name.
                using (var file = new FileStream(ruta, FileMode.Create))
                {
                    // Copies from the stream's current position. The caller keeps ownership of the
                    // stream and must dispose it.
                    stream.CopyTo(file);
                }
            }
        }
        /// <summary>
        /// Maps a folder name, compared case-insensitively, to the enum. Only GALBEDEX and ENTIDAD
        /// are accepted.
        /// </summary>
        public Stream DescargarDocumento(string entidadAsignado, string carpeta, string nombreArchivo)
        {
            switch (carpeta.ToUpperInvariant())
            {
                case "GALBEDEX":
                    return DescargarDocumento(entidadAsignado, Comun.EnumIntCesantiasCarpeta.Galbedex, nombreArchivo);
                case "ENTIDAD":
                    return DescargarDocumento(entidadAsignado, Comun.EnumIntCesantiasCarpeta.Entidad, nombreArchivo);
                default:
                    throw new ApplicationException("Nombre de carpeta desconocido. Nombre: " + carpeta);
            }
        }
        /// <summary>
        /// Metodo que descarga un documento de intención de cesantías y lo retorna Stream.
        /// </summary>
        /// <param name="entidadAsignado">Entidad</param>
        /// <param name="carpeta">Ruta de almacenamiento</param>
        /// <param name="nombreArchivo">Nombre del archivo</param>
        public Stream DescargarDocumento(string entidadAsignado, Comun.EnumIntCesantiasCarpeta carpeta, string nombreArchivo)
        {
            // Downloading also creates the folder if it is missing.
            var ruta = ValidarCarpeta(entidadAsignado, carpeta);
            // The whole file is copied to memory so the result can still be read after the share
            // connection closes. The caller disposes it.
            var memoryStream = new MemoryStream();
            using (var unc = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = Path.Combine(ruta, nombreArchivo);
                using (var file = File.OpenRead(ruta))
                {
                    var bytes = new byte[1024];
                    int count;
                    do
                    {
                        count = file.Read(bytes, 0, bytes.Length);
                        memoryStream.Write(bytes, 0, count);
                    } while (count > 0);
                }
            }

            // Rewinds so the caller reads from the start.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }
        /// <summary>
        /// Método que se encarga de eliminar el documento
        /// </summary>
        /// <param name="entidadAsignado">Entidad</param>
        /// <param name="carpeta">Ruta de almacenamiento</param>
        /// <param name="nombreArchivo">Nombre del archivo</param>
        public void EliminarDocumento(string entidadAsignado, Comun.EnumIntCesantiasCarpeta carpeta, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(entidadAsignado, carpeta);

            using (var unc = new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = Path.Combine(ruta, nombreArchivo);
                // A missing file is not an error; nothing is deleted.
                if (File.Exists(ruta))
                {
                    File.Delete(ruta);
                }
            }
        }
    }
}
