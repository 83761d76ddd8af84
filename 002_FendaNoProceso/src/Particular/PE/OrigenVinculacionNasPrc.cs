/*
 * Stores, reads and deletes files for a vinculación on a network share, under
 * server\Vinculaciones\folder\number. Each public method first calls ValidarCarpeta, which
 * connects with the configured NAS credentials and creates the folder if absent, then opens a
 * second connection for the file operation itself.
 */
using FendaNo.BD;
using FendaNo.Comun;
using System;
using System.IO;
using System.Net;

namespace FendaNo.Proceso.Particular.PE;

public class OrigenVinculacionNasPrc : BasePrc
{
    readonly string _servidor;
    readonly NetworkCredential _credenciales;

    public OrigenVinculacionNasPrc(Motor motor) : base(motor)
    {
        string usuario = motor.Settings.NASUsuario;
        string clave = motor.Settings.NASClave;
        _servidor = motor.Settings.NASServidor;
        _credenciales = new NetworkCredential(usuario, clave);
    }

    /// <summary>
    /// Returns the folder path whether or not it existed; e.g. member Foo and number 15 give
    /// server\Vinculaciones\Foo\15, since the enum prints its member name and the decimal keeps any
    /// scale, so 15.0 gives 15.0.
    /// </summary>
    private string ValidarCarpeta(decimal numVinculacion, EnumOrigenVinculacionCarpeta carpeta)
    {
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            bool existeArchivo = Directory.Exists($"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}");
            if (!existeArchivo)
            {
                Directory.CreateDirectory($"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}");
            }
        }

        return $"{_servidor}\\Vinculaciones\\{carpeta}\\{numVinculacion}";
    }

    public void CargarDocumento(decimal codNovedad, EnumOrigenVinculacionCarpeta carpeta, Stream stream, string nombreArchivo)
    {
        string carpetaVinculacion = ValidarCarpeta(codNovedad, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            carpetaVinculacion = Path.Combine(carpetaVinculacion, nombreArchivo);
            // Using is used for it to be disposed before we carry on
            using (FileStream fs = new FileStream(carpetaVinculacion, FileMode.Create))
            {
                // Copies from the stream's current position to its end; FileMode.Create overwrites
                // any file with the same name.
                stream.CopyTo(fs);
            }
        }
    }

    public Stream DescargarDocumento(decimal codNovedad, EnumOrigenVinculacionCarpeta carpeta, string nombreArchivo)
    {
        // Because ValidarCarpeta runs first, reading or deleting under an unknown number still
        // creates its empty folder.
        string carpetaVinculacion = ValidarCarpeta(codNovedad, carpeta);
        var memoryStream = new MemoryStream();
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            carpetaVinculacion = Path.Combine(carpetaVinculacion, nombreArchivo);
            using (var inputStream = File.OpenRead(carpetaVinculacion))
            {
                byte[] buffer = new byte[1024];
                int bytesRead;
                do
                {
                    // The loop stops after the zero-byte read at end of file; that last
                    // zero-length write adds nothing.
                    bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                    memoryStream.Write(buffer, 0, bytesRead);
                } while (bytesRead > 0);
            }
        }

        // Rewinds so the caller reads the copy from its first byte.
        memoryStream.Seek(0, SeekOrigin.Begin);
        return memoryStream;
    }

    public void EliminarDocumento(decimal codNovedad, EnumOrigenVinculacionCarpeta carpeta, string nombreArchivo)
    {
        string carpetaVinculacion = ValidarCarpeta(codNovedad, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            carpetaVinculacion = Path.Combine(carpetaVinculacion, nombreArchivo);
            // Deleting a missing file is a silent no-op.
            if (File.Exists(carpetaVinculacion))
            {
                File.Delete(carpetaVinculacion);
            }
        }
    }
}
