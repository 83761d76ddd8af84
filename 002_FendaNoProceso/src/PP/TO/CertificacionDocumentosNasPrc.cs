/*
 * Stores a certification's document on the NAS share, in a folder chosen by document type and
 * certification code. CargarDocumento first has ValidarCarpeta create that folder under one
 * connection. It then opens a second connection to resolve the file name inside the folder and
 * copy the stream into it. Server and credentials are read from Motor.Settings once, at
 * construction.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PP.TO;
using System;
using System.IO;
using System.Net;

namespace FendaNo.Proceso.PP.TO
{
    /// <summary>
    /// A certification's documents on the NAS (PE CertificacionBaseController), on the FendaNo base: the logic of
    /// EvbeLio.PP.Proceso's CertificacionDocumentosNasPrc, folder {servidor}\Certificaciones\{carpeta}\{codCertificacion}.
    /// </summary>
    public class CertificacionDocumentosNasPrc : BasePrc
    {
        private readonly string _servidor;
        private readonly NetworkCredential _credenciales;

        public CertificacionDocumentosNasPrc(Motor motor) : base(motor)
        {
            _servidor = motor.Settings.NASServidor;
            _credenciales = new NetworkCredential(motor.Settings.NASUsuario, motor.Settings.NASClave);
        }

        private string ValidarCarpeta(decimal codCertificacion, EnumPPCarpeta_TO carpeta)
        {
            // Passing through Int64 drops the decimal's scale, so 15.00 gives folder "15", not
            // "15.00"; a fractional code is rounded.
            var codCert = Convert.ToDecimal(Convert.ToInt64(codCertificacion));
            var ruta = $"{_servidor}\\Certificaciones\\{carpeta}\\{codCert}";
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                if (!Directory.Exists(ruta))
                    Directory.CreateDirectory(ruta);
            }
            return ruta;
        }

        private static string CombinarRutaArchivo(string carpeta, string nombreArchivo)
        {
            // The trailing separator keeps folder ...\15 from matching a sibling ...\150 in the
            // prefix test.
            var carpetaCompleta = Path.GetFullPath(carpeta)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var rutaCompleta = Path.GetFullPath(Path.Combine(carpeta, nombreArchivo));
            // A name like ..\a.pdf, or a rooted path, resolves outside the folder and is refused
            // with ArgumentException.
            if (!rutaCompleta.StartsWith(carpetaCompleta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El nombre del archivo no es válido.", nameof(nombreArchivo));
            return rutaCompleta;
        }

        public void CargarDocumento(decimal codCertificacion, EnumPPCarpeta_TO carpeta, Stream stream, string nombreArchivo)
        {
            var ruta = ValidarCarpeta(codCertificacion, carpeta);
            using (new ConnectToSharedFolder(_servidor, _credenciales))
            {
                ruta = CombinarRutaArchivo(ruta, nombreArchivo);
                // FileMode.Create replaces an existing file of the same name; the stream is copied
                // from its current position.
                using (FileStream file = new FileStream(ruta, FileMode.Create))
                {
                    stream.CopyTo(file);
                }
            }
        }
    }
}
