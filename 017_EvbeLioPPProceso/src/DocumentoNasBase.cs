using System.IO;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Documentos en el NAS agrupados por carpeta base, código y carpeta del enumerado:
    /// {carpeta base}/{código}/{carpeta}/{archivo}. La lectura y escritura la hace PensionDocumentoNasPrc.
    /// </summary>
    public abstract class DocumentoNasBase<TCarpeta> where TCarpeta : struct
    {
        protected abstract string ObtenerCarpetaBase();

        private string ObtenerRuta(decimal codigo, TCarpeta carpeta)
        {
            return Path.Combine(ObtenerCarpetaBase(), codigo.ToString(), carpeta.ToString());
        }

        public void CargarDocumento(decimal codigo, TCarpeta carpeta, Stream file, string nombreArchivo)
        {
            new PensionDocumentoNasPrc().CargarDocumento(ObtenerRuta(codigo, carpeta), file, nombreArchivo);
        }

        public Stream DescargarDocumento(decimal codigo, TCarpeta carpeta, string nombreArchivo)
        {
            return new PensionDocumentoNasPrc().DescargarDocumento(ObtenerRuta(codigo, carpeta), nombreArchivo);
        }
    }
}
