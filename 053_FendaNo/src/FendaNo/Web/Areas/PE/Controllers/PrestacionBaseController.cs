/*
 * Serves the stored documents of one prestación económica to derived controllers. It lists them as
 * a partial view, streams one back as a download, takes an upload and removes one. Each document
 * has a database record, reached through PrestacionDocumentoPrc, and a file in NAS storage,
 * reached through PrestacionDocumentoNasPrc; the record's NOMBRE is the stored file name that
 * links the two. Uploads and deletions first run a state check on the prestación with the code
 * "ACCHESOL" and go on only if that check does not throw. No action rethrows: failures become a
 * view message, plain text or a JSON result of 0.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using FendaNo.Proceso.PP;
using FendaNo.Proceso.PP.TO;
using PrestacionEconomicaPrc = FendaNo.Proceso.PE.TO.PrestacionEconomicaPrc;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    public class PrestacionBaseController : BaseController
    {
        /// <summary>
        /// Used only to read the User-Agent header of an upload request.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly PrestacionDocumentoNasPrc _PrestacionDocumentoNasPrc;
        private readonly PrestacionDocumentoPrc _prestacionDocumentoPrc;

        public PrestacionBaseController(Motor motor,
                                        IHttpContextAccessor httpContextAccessor
            ) : base(motor)
        {
            _httpContextAccessor = httpContextAccessor;
            _PrestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
            _prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
        }

        /// <summary>
        /// Employee code that derived controllers set once a search supplies one; it is kept only
        /// as long as this controller instance.
        /// </summary>
        public decimal CodEmpleado { get; set; }

        /// <summary>
        /// On failure the message goes into ViewBag.MensajeError and the partial still renders with
        /// an empty list, so the caller gets the partial rather than an error page.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento_TO> lst = new List<PrestacionDocumento_TO>();

            try
            {
                PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
                lst = prestacionDocumentoPrc.CargarDocumentos(codPrestacionEconomica);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentos", lst);
        }

        public ActionResult CargarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
                PrestacionDocumento_MPE_TO doc = prestacionDocumentoPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                // A missing record becomes an exception so the catch below reports it in the same
                // plain-text form as a storage failure.
                if (doc == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                // The file is fetched by its stored name, NOMBRE, from the document folder of this
                // prestación.
                Stream file = _PrestacionDocumentoNasPrc.DescargarDocumento(codPrestacionEconomica, EnumPECarpeta.PrestacionDocumento, doc.NOMBRE);
                // The MIME type comes from the stored name's extension, while the download itself
                // is named NOMBREORIGINAL.
                string contentType = MimeTypes.GetContentType(doc.NOMBRE);

                return File(file, contentType, doc.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                // Errors come back as a text response starting with "Error: " instead of a file,
                // so the client has to inspect what it received.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                var documentos = HttpContext.Request.Form.Files;
                // Only the first posted file is handled; any others in the same form are ignored.
                if (documentos.Count == 0) return Json(new { result = 0, mesaje = "No selecciono ningún archivo" });

                string nombreDocumento = "";
                var documento = documentos[0];

                // The limit is 5,120,000 bytes: a file of exactly that size is accepted, and one
                // byte more is refused before anything is stored.
                if (documento.Length > 5120000) return Json(new { result = 0, mesaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // When the header is absent this yields an empty string, so the check below is
                // false.
                var userAgent = _httpContextAccessor.HttpContext.Request.Headers["User-Agent"].ToString();
                // Verifica si es Internet Explorer
                if (EsInternetExplorer(userAgent))
                {
                    // Internet Explorer can send the full client path as the file name, for
                    // example "C:\docs\acta.pdf". Keeping the piece after the last backslash
                    // leaves "acta.pdf", and a name with no backslash is kept whole.
                    var arrNombreArchivo = documento.FileName.Split('\\');
                    nombreDocumento = arrNombreArchivo[arrNombreArchivo.Length - 1];
                }
                else nombreDocumento = documento.FileName;

                PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
                // Both codes are read from form fields rather than action parameters; text that
                // cannot be converted throws and is reported through the catch below.
                decimal codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacion"]);
                // The state check runs before naming and storing, so a prestación in the wrong
                // state ends with neither a new file nor a new record.
                prestacionDocumentoPrc.ValidarEstadoEfecto(codPrestacionEconomica, "ACCHESOL");
                decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                // The stored name is built from the uploaded name and both codes; the uploaded
                // name is still passed to the record separately.
                string nombreNuevo = prestacionDocumentoPrc.ObtenerNuevoNombreArchivo(nombreDocumento, codPrestacionEconomica, codTipoDocumento);
                // The file is written to storage first, under the new name that the record
                // inserted next will point to.
                _PrestacionDocumentoNasPrc.CargarDocumento(codPrestacionEconomica, EnumPECarpeta.PrestacionDocumento, documento.OpenReadStream(), nombreNuevo);
                prestacionDocumentoPrc.Insertar(codPrestacionEconomica, codTipoDocumento, nombreDocumento, nombreNuevo, EnumPESharepointCarpeta.PrestacionDocumento.ToString());

                return Json(new { result = 1 });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { result = 0, mesaje = "Error cargando el documento: " + ex.Message });
            }
        }

        private bool EsInternetExplorer(string userAgent)
        {
            // "Trident" is matched as well as "MSIE" because Internet Explorer 11 no longer sends
            // "MSIE"; both matches are case-sensitive.
            return userAgent.Contains("Trident") || userAgent.Contains("MSIE");
        }

        [HttpPost]
        public JsonResult EliminarDocumentoSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                // The record is read first because its NOMBRE is needed to delete the file after
                // the record is gone.
                PrestacionDocumento_MPE_TO doc = _prestacionDocumentoPrc.Seleccionar(codPrestacionEconomica, codTipoDocumento);
                if (doc == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacionEconomica} con código {codTipoDocumento}");

                PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
                // Unlike the upload, this state check goes through PrestacionEconomicaPrc, with
                // the engine passed again and a final true argument.
                prestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHESOL", true);
                // The record is removed before the file; if the state check above throws, neither
                // is touched.
                _prestacionDocumentoPrc.Eliminar(codPrestacionEconomica, codTipoDocumento);

                _PrestacionDocumentoNasPrc.EliminarDocumento(codPrestacionEconomica, EnumPECarpeta.PrestacionDocumento, doc.NOMBRE);

                return Json(new { result = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, mesaje = ex.Message });
            }
        }
    }
}
