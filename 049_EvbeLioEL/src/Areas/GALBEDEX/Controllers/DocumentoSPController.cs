/*
 * Streams a stored document back to the caller as a downloadable attachment. Any origin may call
 * it. The file name comes from the request, and the body is read from the stream that
 * DocumentoSPPrc returns for the code, path, name and document type.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Cors;
using EvbeLio.PE.Proceso;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class DocumentoSPController : ApiController
    {
        public HttpResponseMessage Get(decimal codigo, string ruta, string archivoNombre, string tipoDocumento = "P")
        {
            using (var prc = new DocumentoSPPrc())
            {
                // The processor resolves the document from all four arguments, and tipoDocumento
                // defaults to "P" when omitted.
                Stream stream = prc.CargarDocumentoSP(codigo, ruta, archivoNombre, tipoDocumento);
                HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK);

                result.Content = new StreamContent(stream);
                result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                result.Content.Headers.ContentDisposition.FileName = archivoNombre;
                // Every response is labelled application/pdf, whatever tipoDocumento or file
                // extension was requested.
                result.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");

                return result;
            }
        }
    }
}
