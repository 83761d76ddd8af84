/*
 * Serves the document part of the auxilios area: it lists a benefit's documents and observations
 * as partial views, streams one stored file back, accepts an upload and deletes a document. Each
 * action first resolves metadata through AuxiliosPrc, then reads, writes or removes the file
 * through PrestacionDocumentoNasPrc under the "Auxilios" folder, with 0 as the third argument.
 * Uploads store the file before recording it, while deletes remove the record before the file.
 * Errors become ViewBag messages, plain text or JSON with codigo 0, so no action lets an exception
 * escape.
 */
using FendaNo.Web.Controllers;
using FendaNo.Proceso.PE;
using FendaNo.Proceso.PE.TO;
using FendaNo.Modelo.PE.TO;
using FendaNo.BD;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using FendaNo.Comun;
using Microsoft.Net.Http.Headers;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    public class AuxiliosBaseController : BaseController
    {
        /// <summary>
        /// Both processors are built from the injected Motor, so they work with the same Motor
        /// instance as the base controller.
        /// </summary>
        readonly AuxiliosPrc _auxiliosPrc;
        private readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor;
        private readonly PrestacionDocumentoNasPrc _PrestacionDocumentoNasPrc;

        public AuxiliosBaseController(Motor motor, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor)
            : base(motor)
        {
            _auxiliosPrc = new AuxiliosPrc(motor);
            _httpContextAccessor = httpContextAccessor;
            _PrestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);

        }

        /// <summary>
        /// Caches the employee code, and 0 doubles as the "not loaded yet" marker.
        /// </summary>
        protected decimal _codEmpleado;
        public decimal CodEmpleado
        {
            get
            {
                // Converts Motor.Usuario on first read; if the user value converts to 0, the
                // conversion repeats on every access.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Motor.Usuario);

                return _codEmpleado;
            }
        }

        #region CargaDetalle
        /// <summary>
        /// Renders the documents of one prestación; on failure the partial still gets an empty list
        /// and the error travels in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarDocumentosSP(decimal codPrestacion)
        {
            var lista = new List<AuxilioDocumento_TO>();
            try
            {
                lista = _auxiliosPrc.CargarDocumentos(codPrestacion, 0, 0);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_AuxilioDocumentos", lista);
        }

        /// <summary>
        /// The record supplies the stored name NOMBRE, which locates the file, and NOMBREORIGINAL,
        /// which becomes the download file name.
        /// </summary>
        public ActionResult CargarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                var documento = _auxiliosPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                if (documento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                var procPrestacionDocumento = new PrestacionDocumentoNasPrc(this.Motor);
                var stream = procPrestacionDocumento.DescargarDocumentoPrestacion(codPrestacion, "Auxilios", 0, documento.NOMBRE);
                // The content type comes from the stored name's extension.
                var contentType = MimeTypes.GetContentType(documento.NOMBRE);
                return File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                // Errors come back as plain text rather than a file, so the caller must inspect
                // the response.
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Expects a multipart form with the file plus CodPrestacion and CodTipoDocumento fields,
        /// and only the first file is used; it returns JSON with codigo 1 on success and codigo 0
        /// with Mensaje otherwise.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoSP()
        {
            try
            {
                var archivosSubidos = HttpContext.Request.Form.Files;
                if (archivosSubidos.Count == 0)
                    return Json(new { codigo = 0, Mensaje = "No selecciono ningún archivo" });

                var nombreArchivoActual = "";
                var archivoGuardar = archivosSubidos[0];
                // The limit is 5,120,000 bytes, so a file of exactly that size is accepted.
                if (archivoGuardar.Length > 5120000)
                    return Json(new { codigo = 0, Mensaje = $"No puede cargar un archivo cuyo peso supera los 5 Mb" });

                var userAgent = _httpContextAccessor.HttpContext!.Request.Headers[HeaderNames.UserAgent].ToString();
                // Some browsers send the full client path as the file name, so only the text after
                // the last backslash is kept; for example, C:\docs\acta.pdf becomes acta.pdf.
                if (EsInternetExplorer(userAgent))
                {
                    string[] partesArchivo = archivoGuardar.FileName.Split('\\');
                    nombreArchivoActual = partesArchivo[partesArchivo.Length - 1];
                }
                else
                    nombreArchivoActual = archivoGuardar.FileName;

                // Convert.ToDecimal throws on non-numeric text, which lands in the generic catch.
                var codPrestacion = Convert.ToDecimal(this.Request.Form["CodPrestacion"]);
                var codTipoDocumento = Convert.ToDecimal(this.Request.Form["CodTipoDocumento"]);
                // The stored name comes from AuxiliosPrc, so the storage file and the saved record
                // use the same name.
                var nuevoNombreArchivo = _auxiliosPrc.ObtenerNuevoNombreArchivo(nombreArchivoActual, codPrestacion, codTipoDocumento);

                // The file is written to storage before the record is saved, so if the save fails
                // the file stays in storage without a record.
                _PrestacionDocumentoNasPrc.CargarDocumentoPrestacion(codPrestacion, "Auxilios", 0, archivoGuardar.OpenReadStream(), nuevoNombreArchivo);
                _auxiliosPrc.GuardarDocumento(codPrestacion, codTipoDocumento, nombreArchivoActual, nuevoNombreArchivo, EnumPESharepointCarpeta.Auxilios.ToString());

                return Json(new { codigo = 1 });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { codigo = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { codigo = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Detection is by substring: "Trident" matches Internet Explorer 11 and "MSIE" matches
        /// older versions.
        /// </summary>
        private bool EsInternetExplorer(string userAgent)
        {
            return userAgent.Contains("Trident") || userAgent.Contains("MSIE");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoSP(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                // The record is read before deletion because its NOMBRE is needed to remove the
                // stored file once the row is gone.
                var documento = _auxiliosPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                if (documento == null)
                    throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                // If the storage delete fails after this step, the response reports codigo 0
                // although the record is already deleted.
                _auxiliosPrc.EliminarDocumento(codPrestacion, codTipoDocumento);
                _PrestacionDocumentoNasPrc.EliminarDocumentoPrestacion(codPrestacion, "Auxilios", 0, documento.NOMBRE);
                return Json(new { codigo = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { codigo = 0, Mensaje = ex.Message});
            }
        }

        /// <summary>
        /// On failure the partial receives an empty AuxilioDocumentoBase_TO, with the error in
        /// ViewBag.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var Doc = new AuxilioDocumentoBase_TO();
            try
            {
                Doc = _auxiliosPrc.CargarObservacionesBase(codPrestacion, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_AuxilioDocumentoObs_TO", Doc);
        }

        /// <summary>
        /// Loads the observation detail rows for one document, falling back to an empty list with
        /// the error in ViewBag.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            var lista = new List<AuxilioDocumentoObservacion_TO>();
            try
            {
                lista = _auxiliosPrc.CargarObservaciones(codPrestacion, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_AuxilioDocumentoObsDet", lista);
        }
        #endregion
    }
}
