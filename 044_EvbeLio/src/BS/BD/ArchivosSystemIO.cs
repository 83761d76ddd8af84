using System;
using System.IO;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Archivo de log de los cargues de archivos planos (ArchivoMatriculaBD, ArchivoInstitucionesBD):
    /// CreateLog lo deja vacío y devuelve su ruta; AppendLog le agrega una línea.
    /// </summary>
    public class ArchivosSystemIO
    {
        public string CreateLog(string sRutaArchivo)
        {
            File.WriteAllText(sRutaArchivo, string.Empty);
            return sRutaArchivo;
        }

        public void AppendLog(string sTexto, string sRutaArchivo)
        {
            File.AppendAllText(sRutaArchivo, sTexto + Environment.NewLine);
        }
    }
}
