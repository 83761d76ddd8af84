/*
 * Reads, writes and deletes documents on a network share whose root and credentials come from
 * motor.Settings. Every public method first resolves a folder of the form server\root\code\folder
 * through a Validar method, which creates the folder if it is missing. It then opens a
 * ConnectToSharedFolder scope and resolves the file name with CombinarRuta before touching the
 * file. One family of methods fixes the root to Prestaciones; the other takes the root from the
 * caller. Downloads return a fully buffered MemoryStream that the caller owns.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.PE.TO;
using System.Net;

namespace FendaNo.Proceso.PE;

public class PrestacionDocumentoNasPrc : BasePrc
{
    /// <summary>
    /// Used both as the target passed to ConnectToSharedFolder and as the first segment of every
    /// path built here.
    /// </summary>
    private readonly string _servidor;
    private readonly NetworkCredential _credenciales;

    /// <summary>
    /// The same credential object is reused by every connection scope this instance opens.
    /// </summary>
    public PrestacionDocumentoNasPrc(Motor motor) : base(motor)
    {
        var usuario = motor.Settings.NASUsuario;
        var clave = motor.Settings.NASClave;

        _servidor = motor.Settings.NASServidor;
        _credenciales = new NetworkCredential(usuario, clave);
    }

    #region Metodos Privados

    /// <summary>
    /// The folder is created inside a scope that is disposed before the path is returned, so
    /// callers open a second scope for the file operation. Because every public method comes
    /// through here, even downloads and deletes create the folder. The enum is interpolated by its
    /// name.
    /// </summary>
    private string ValidarCarpeta(decimal codPrestacionEconomica, EnumPECarpeta carpeta)
    {
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            var carpetaExiste = Directory.Exists($"{_servidor}\\Prestaciones\\{codPrestacionEconomica}\\{carpeta}");
            if (!carpetaExiste)
            {
                Directory.CreateDirectory($"{_servidor}\\Prestaciones\\{codPrestacionEconomica}\\{carpeta}");
            }
        }

        return $"{_servidor}\\Prestaciones\\{codPrestacionEconomica}\\{carpeta}";
    }

    /// <summary>
    /// Both paths are normalised with GetFullPath, and the result must start with the folder plus a
    /// trailing separator, compared case-insensitively. For example, a.pdf gives folder\a.pdf and
    /// passes, while ..\a.pdf resolves to the parent and throws ArgumentException. The added
    /// separator keeps a sibling such as folder2 from matching folder, and an empty name resolves
    /// to the folder itself and also throws.
    /// </summary>
    private static string CombinarRuta(string carpeta, string nombreArchivo)
    {
        var carpetaCompleta = Path.GetFullPath(carpeta);
        var rutaCompleta = Path.GetFullPath(Path.Combine(carpetaCompleta, nombreArchivo));
        var prefijo = Path.EndsInDirectorySeparator(carpetaCompleta)
            ? carpetaCompleta
            : carpetaCompleta + Path.DirectorySeparatorChar;
        if (!rutaCompleta.StartsWith(prefijo, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("El nombre de archivo no es válido", nameof(nombreArchivo));

        return rutaCompleta;
    }

    #endregion

    #region Prestacion Documento

    /// <summary>
    /// FileMode.Create overwrites an existing file, and the source is copied from its current
    /// position and is not disposed here.
    /// </summary>
    public void CargarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta, Stream stream,
        string nombreArchivo)
    {
        var destino = ValidarCarpeta(codPrestacionEconomica, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            destino = CombinarRuta(destino, nombreArchivo);
            using (var outputStream = new FileStream(destino, FileMode.Create))
            {
                stream.CopyTo(outputStream);
            }
        }
    }

    public Stream DescargarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta,
        string nombreArchivo)
    {
        var inputFullPath = ValidarCarpeta(codPrestacionEconomica, carpeta);
        // The file is buffered in memory so it stays readable after the scope closes. It is
        // rewound before returning so the caller reads from the first byte.
        var outputStream = new MemoryStream();
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            inputFullPath = CombinarRuta(inputFullPath, nombreArchivo);
            using (var inputStream = File.OpenRead(inputFullPath))
            {
                var buffer = new byte[1024];
                int read;
                // A read of 0 marks the end of the file; the zero-byte write on that pass adds
                // nothing, and the loop then exits.
                do
                {
                    read = inputStream.Read(buffer, 0, buffer.Length);
                    outputStream.Write(buffer, 0, read);
                } while (read > 0);
            }
        }

        outputStream.Seek(0, SeekOrigin.Begin);
        return outputStream;
    }

    #endregion
    
    #region MyRegion
    /// <summary>
    /// Same as DescargarDocumento, except that the root folder is prestacionCarpeta instead of
    /// Prestaciones.
    /// </summary>
    public Stream DescargarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta_TO carpeta,
        string nombreArchivo)
    {
        var inputFullPath = ValidarCarpetaPrestacion(codPrestacion, prestacionCarpeta, carpeta);
        var outputStream = new MemoryStream();
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            inputFullPath = CombinarRuta(inputFullPath, nombreArchivo);
            using (var inputStream = File.OpenRead(inputFullPath))
            {
                var buffer = new byte[1024];
                int read;
                do
                {
                    read = inputStream.Read(buffer, 0, buffer.Length);
                    outputStream.Write(buffer, 0, read);
                } while (read > 0);
            }
        }

        outputStream.Seek(0, SeekOrigin.Begin);
        return outputStream;
    }

    public void CargarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta_TO carpeta,
        Stream stream, string nombreArchivo)
    {
        var destino = ValidarCarpetaPrestacion(codPrestacion, prestacionCarpeta, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            destino = CombinarRuta(destino, nombreArchivo);
            using (var outputStream = new FileStream(destino, FileMode.Create))
            {
                stream.CopyTo(outputStream);
            }
        }
    }

    /// <summary>
    /// prestacionCarpeta is inserted as given, so any separators it contains add extra folder
    /// levels.
    /// </summary>
    private string ValidarCarpetaPrestacion(decimal codPrestacion, string prestacionCarpeta,
        EnumPECarpeta_TO carpeta)
    {
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            var carpetaExiste = Directory.Exists($"{_servidor}\\{prestacionCarpeta}\\{codPrestacion}\\{carpeta}");
            if (!carpetaExiste)
            {
                Directory.CreateDirectory($"{_servidor}\\{prestacionCarpeta}\\{codPrestacion}\\{carpeta}");
            }
        }

        return $"{_servidor}\\{prestacionCarpeta}\\{codPrestacion}\\{carpeta}";
    }
    #endregion

    #region eliminar documentos

    /// <summary>
    /// A missing file is ignored without error, but the folder is still created.
    /// </summary>
    public void EliminarDocumento(decimal codPrestacionEconomica, EnumPECarpeta carpeta, string nombreArchivo)
    {
        var destino = ValidarCarpeta(codPrestacionEconomica, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            destino = CombinarRuta(destino, nombreArchivo);
            if (System.IO.File.Exists(destino))
            {
                System.IO.File.Delete(destino);
            }
        }
    }

    public void EliminarDocumentoPrestacion(decimal codPrestacion, string prestacionCarpeta, EnumPECarpeta_TO carpeta,
        string nombreArchivo)
    {
        var destino = ValidarCarpetaPrestacion(codPrestacion, prestacionCarpeta, carpeta);
        using (new ConnectToSharedFolder(_servidor, _credenciales))
        {
            destino = CombinarRuta(destino, nombreArchivo);
            if (System.IO.File.Exists(destino))
            {
                System.IO.File.Delete(destino);
            }
        }
    }

    #endregion
}
