/*
 * Serves the pages and JSON endpoints for the PE conciliation workflow: it creates conciliations
 * from an uploaded report, filters and distributes them, and opens one conciliation in the shared
 * "Editar" view for either document validation or payment management. It also approves or returns
 * a conciliation, manages its documents, evaluates document criteria and stores observations.
 * Documents live in two places: the file content goes through ConciliacionDocumentoNasPrc and the
 * database record through ConciliacionPrc. Upload, delete and download must touch both, in the
 * order each action sets. View actions report errors with AgregarMensaje, while JSON actions
 * return a success flag plus a message.
 */
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action in this controller requires the "GalbedexAuthorization" policy and is routed
    /// under the "PE" area.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class ConciliacionController : BaseController
    {
        /// <summary>
        /// The three process objects are built in the constructor from the same motor that is
        /// handed to the base controller, and they are used by all requests this controller
        /// instance serves.
        /// </summary>
        private readonly ConciliacionPrc _conciliacionPrc;
        private readonly ProcesoConciliacionPrc _procesoConciliacion;
        private readonly ConciliacionDocumentoNasPrc _conciliacionDocumentoNasPrc;

        public ConciliacionController(FendaNo.BD.Motor motor) : base(motor)
        {
            _conciliacionPrc = new ConciliacionPrc(motor);
            _procesoConciliacion = new ProcesoConciliacionPrc(motor);
            _conciliacionDocumentoNasPrc = new ConciliacionDocumentoNasPrc(motor);
        }

        [HttpGet]
        public IActionResult SolicitudConciliacion()
        {
            return View(new ConciliacionSolicitudViewModel());
        }

        [HttpPost]
        public async Task<JsonResult> CrearProcesoConciliacion(IFormFile ReporteArchivo)
        {
            try
            {

                // A missing or zero-length upload is rejected before the process is called, so the
                // process always receives a file with content.
                if (ReporteArchivo == null || ReporteArchivo.Length == 0)
                {
                    return Json(new { success = 0, message = "Debe seleccionar un archivo." });
                }

                await _procesoConciliacion.CrearConciliacionesYFallosPorReporte(ReporteArchivo);
                return Json(new { success = 1 });

            }
            catch (Exception ex)
            {
                // Any failure inside the process, not just validation errors, is turned into a
                // message through Util and returned with success 0 instead of surfacing as an HTTP
                // error.
                var mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { success = 0, message = mensaje });
            }
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // Task.Run only wraps building an empty view model, so the page starts with no filter
            // applied and no results.
            return await Task.Run((Func<ViewResult>)(() => View(new ConciliacionFiltroViewModel())));
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ConciliacionFiltroViewModel modelo)
        {
            try
            {
                // The process fills modelo.FiltroLista in place, which is why the counts below are
                // read from the same model that is posted back to the view.
                await _conciliacionPrc.CargarFiltroConciliaciones(modelo);
                // Total and Cantidad are both set to the full list count, so the view receives the
                // same number twice.
                ViewBag.Total = modelo.FiltroLista.Count();
                ViewBag.Cantidad = modelo.FiltroLista.Count();
                ViewBag.EsCoordinador = await _conciliacionPrc.EsCoordinador();
            }
            catch (ApplicationException ex)
            {
                // Both catch branches just record the message, so the view is still rendered with
                // whatever the model held when the error occurred.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> ValidarDocumentoConciliacion(decimal codConciliacion)
        {
            EditarConciliacionViewModel modelo = new EditarConciliacionViewModel();

            try
            {
                // A code of zero or less is rejected up front, and the catch below turns that into
                // a message and a redirect back to Filtro.
                if (codConciliacion <= 0)
                    throw new ApplicationException("El codigo de conciliacion no es válido. Por favor, intente nuevamente.");
                modelo = await _conciliacionPrc.CargarValidacionDocumentosConciliacion(codConciliacion);

                // TienePermisos comes from the loaded model, and Devolver false tells the shared
                // Editar view it is in validation mode rather than payment mode.
                ViewBag.EsValidadorDocumentos = modelo.TienePermisos;
                ViewBag.Devolver = false;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return RedirectToAction("Filtro");
            }

            return View("Editar", modelo);
        }

        [HttpGet]
        public async Task<IActionResult> GestionPagoConciliacion(decimal codConciliacion)
        {
            EditarConciliacionViewModel modelo = new EditarConciliacionViewModel();

            try
            {
                if (codConciliacion <= 0)
                    throw new ApplicationException("El codigo de conciliacion no es válido. Por favor, intente nuevamente.");
                // The same Editar view is used, but the payment loader decides the permissions and
                // Devolver is set to true, unlike ValidarDocumentoConciliacion.
                modelo = await _conciliacionPrc.CargarGestionPagoConciliacion(codConciliacion);

                ViewBag.EsAprobadorPago = modelo.TienePermisos;
                ViewBag.Devolver = true;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return RedirectToAction("Filtro");
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return RedirectToAction("Filtro");
            }

            return View("Editar", modelo);
        }

        /// <summary>
        /// Unlike the 0/1 flags used elsewhere, this endpoint returns success as a boolean; the
        /// error message is both recorded with AgregarMensaje and sent back in the JSON.
        /// </summary>
        public async Task<JsonResult> AprobarProcesoValidacionDocumentos(decimal codConciliacion, string obs)
        {
            try
            {
                if (codConciliacion <= 0)
                    throw new ApplicationException("El codigo de conciliacion no es válido. Por favor, intente nuevamente.");

                await _conciliacionPrc.AprobarValidacionDocumentos(codConciliacion,obs);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, message = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, message = ex.Message });
            }

            return Json(new { success = true });
        }

        public async Task<JsonResult> DevolverProceso(decimal codConciliacion, string obs)
        {
            try
            {
                if (codConciliacion <= 0)
                    throw new ApplicationException("El codigo del conciliacion no es válido. Por favor, intente nuevamente.");

                // The observation text obs is passed to the process with the code, the same way as
                // in the approval endpoint.
                await _conciliacionPrc.DevolverProceso(codConciliacion, obs);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, message = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, message = ex.Message });
            }

            return Json(new { success = true });
        }

        [HttpPost]
        public JsonResult GuardarDocumento()
        {
            try {
                // Only the first file of the multipart form is processed; any others are ignored.
                if (Request.Form.Files.Count == 0) return Json(new { success = 0, message = "No selecciono ningún archivo" });
                string fileName = "";
                var file = Request.Form.Files[0];
                // The limit is 5,120,000 bytes, so a 5,120,001-byte file is rejected while one of
                // exactly 5,120,000 bytes passes.
                if (file.Length > 5120000)
                {
                    return Json(new { success = 0, message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }
                var headerValues = HttpContext.Request.Headers["User-Agent"];
                // In this branch the name is cut to its last backslash-separated segment, so
                // "C:\docs\a.pdf" is stored as "a.pdf".
                if (headerValues.Contains("MSIE") || headerValues.Contains("Trident"))
                {
                    fileName = file.FileName.Split('\\')[file.FileName.Split('\\').Length - 1];
                }
                else
                    fileName = file.FileName;

                // Both codes come from extra form fields sent with the file; a non-numeric value
                // throws here and is reported by the catch as a loading error.
                decimal codConciliacion = Convert.ToDecimal(Request.Form["codConciliacion"]);

                decimal CodTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                // The name used in storage is generated by the process from the original name and
                // both codes, while the original name is kept separately in the record.
                string nuevoNombreArchivo = _conciliacionPrc.ObtenerNuevoNombreArchivo(fileName, codConciliacion, CodTipoDocumento);

                // The content is stored first and the database record is inserted only afterwards,
                // so a failed upload leaves no record pointing to a missing file.
                _conciliacionDocumentoNasPrc.CargarDocumento(codConciliacion, EnumPEConciliacionCarpeta.Externa, file.OpenReadStream(), nuevoNombreArchivo);

                // The folder is saved as the enum's name text, which matches the folder used for
                // the upload just above.
                _conciliacionPrc.InsertarNuevoDocumento(codConciliacion, CodTipoDocumento, fileName, nuevoNombreArchivo, EnumPEConciliacionCarpeta.Externa.ToString());

            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = "Error cargando el documento: " + ex.Message});
            }
            
            return Json(new { success = 1 });
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            try
            {
                // The record is read before anything is deleted, because its stored NOMBRE is
                // needed to remove the file after the record is gone.
                ConciliacionDocumento_MPE documento = _conciliacionPrc.Seleccionar(codConciliacion, codTipoDocumento);

                if (documento == null)
                    throw new ApplicationException($"No se encontró un documento del conciliacion {codConciliacion} con código {codTipoDocumento}");

                // The record is deleted before the file, so if the file deletion throws, the
                // record is already removed and the client still receives success 0.
                _conciliacionPrc.Eliminar(codConciliacion, codTipoDocumento);

                _conciliacionDocumentoNasPrc.EliminarDocumento(codConciliacion, EnumPEConciliacionCarpeta.Externa, documento.NOMBRE);

            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message });
            }

            return Json(new { success = 1 });
        }

        [HttpGet]
        public async Task<ActionResult> CargarObservaciones(decimal codConciliacion, decimal codTipoDocumento)
        {
            // A default object is created first so the partial view always has a model to render;
            // on error it stays empty and ViewBag.MensajeError carries the reason.
            ConciliacionDocumentoObservacion observaciones = new ConciliacionDocumentoObservacion();

            try
            {
                observaciones = await _conciliacionPrc.CargarObservaciones(codConciliacion, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_ConciliacionDocumentoObs", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(ObservacionDocumentoConciliacion modelo)
        {
            try
            {
                await _conciliacionPrc.InsertarObservaciones(modelo);

                return Json(new { success = 1 });

            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult ActualizarCriterio(decimal codConciliacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor)
        {
            try
            {
                // The boolean from the client is stored as "S" or "N", which is the form the check
                // below compares against.
                _conciliacionPrc.GuardarDocumentoCriterio(codConciliacion, codTipoDocumento, codCriterio, fase, valor ? "S" : "N");
                // After saving, the documents for the phase are reloaded; the decimal phase is
                // converted to int to look up the FasesEnum entry.
                List<DocumentoConciliacion> documentos = _conciliacionPrc.CargarDocumentosConciliacion(codConciliacion, FasesEnum.FilterById((int)fase));
                documentos = documentos.Where(x => x.CodConciliacion.Equals(codConciliacion) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                // success is true only if every criterion of the matching document has Cumple
                // equal to "S"; a null or "N" value makes it false, and no matching document at
                // all yields true.
                bool estado = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));
                return Json(new { success = estado });
            }
            catch (ApplicationException)
            {

                // On any error the action returns null instead of JSON, so the client receives an
                // empty response rather than a success flag.
                return null;
            }

            catch (Exception)
            {
                return null;
            }

        }

        [HttpGet]
        public ActionResult VerDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            try
            {
                ConciliacionDocumento_MPE documento = _conciliacionPrc.BuscarDocumento(codConciliacion, codTipoDocumento);

                if (documento == null)
                {
                    // A missing record is answered with a 404 status and a plain-text message
                    // instead of a file.
                    HttpContext.Response.StatusCode = 404; // 404 Not Found
                    return Content($"No se encontró un documento de la prestación {codConciliacion} con código {codTipoDocumento}");
                }

                // A separate process instance is built from the base Motor just for this download,
                // rather than reusing the field.
                ConciliacionDocumentoNasPrc _documentoNasPrc = new ConciliacionDocumentoNasPrc(Motor);
                Stream fileContent = _documentoNasPrc.DescargarDocumento(codConciliacion, EnumPEConciliacionCarpeta.Externa, documento.NOMBRE);

                // The content type is inferred from the stored name, while the browser is offered
                // the original name as the download file name.
                string contentType = MimeTypes.GetContentType(documento.NOMBRE);
                return File(fileContent, contentType, documento.NOMBREORIGINAL);

            }
            catch (Exception ex)
            {
                // Any failure while finding or reading the document becomes a 500 status with a
                // plain-text message.
                HttpContext.Response.StatusCode = 500;
                return Content("Ocurrió un error al buscar el documento: " + ex.Message);
            }
        }

        public async Task<JsonResult> CargarPrestacionesEmpleado(decimal codEmpleado)
        {
            try
            {
                List<PrestacionEconomicaInfo_M> lista = await _conciliacionPrc.CargarPrestaciones(codEmpleado);

                // Only the code and type of each record are projected, under camel-case keys, for
                // the client.
                return Json(lista.Select(x => new { codPrestacion = x.CODPRESTACION, tipoPrestacion = x.TIPOPRESTACION }).ToList());
                
            }
            catch (Exception ex)
            {
                // Errors set status 500 and return a JSON object with only a message, unlike the
                // list shape returned on success.
                HttpContext.Response.StatusCode = 500;
                return Json(new { message = ex.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> RepartoConciliacion()
        {
            return await Task.Run((Func<ViewResult>)(() => View(new ConciliacionRepartoFiltroViewModel())));
        }

        [HttpPost]
        public async Task<IActionResult> RepartoConciliacion(ConciliacionRepartoFiltroViewModel filtro)
        {
            try
            {
                // Here the process returns the list and it is assigned to the model, unlike
                // Filtro, where the process fills the model itself.
                filtro.FiltroLista = await _conciliacionPrc.CargarFiltroRepartoConciliacionAsync(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch(Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones, string usuarioAsig)
        {
            try
            {
                // The process reports a problem by returning text; only an exact empty string
                // counts as success, and any other value, including null, goes back to the client
                // as the message.
                string mensajeError = await _conciliacionPrc.AsignarMasivo(prestaciones, usuarioAsig);

                if (mensajeError == "")
                    return Json(new { success = 1 });
                else
                    return Json(new { success = 0, message = mensajeError });
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = 0, message = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message });
            }
        }
    }
}
