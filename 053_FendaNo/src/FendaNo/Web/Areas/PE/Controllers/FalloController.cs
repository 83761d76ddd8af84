/*
 * Serves the PE area's ruling (fallo) screens: search filters, the validation, payment and
 * liquidation views, and JSON endpoints for each workflow step. It also handles document
 * observations, document upload, download and deletion, criterion checks and bulk assignment. Most
 * actions follow one pattern: reject a non-positive code, call a method on _falloPrc, then return
 * a view or a JSON success flag. Page actions turn errors into a message and usually redirect to
 * Filtro. Documents use two processors: _falloDocumentoNasPrc stores the file and _falloPrc keeps
 * its record, so upload and delete both touch each of them.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action here must pass the named authorization policy, and the Area attribute places
    /// the routes under the PE area.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class FalloController : BaseController
    {
        /// <summary>
        /// Runs most business operations and lookups, and is built per controller instance from the
        /// same Motor given to the base class.
        /// </summary>
        private readonly FalloPrc _falloPrc;
        /// <summary>
        /// Stores, downloads and deletes document files by fallo and folder, while _falloPrc keeps
        /// the matching records.
        /// </summary>
        private readonly FalloDocumentoNasPrc _falloDocumentoNasPrc;

        /// <summary>
        /// Both processors are built here from the injected Motor, so they share it with the base
        /// controller.
        /// </summary>
        public FalloController(Motor motor) : base(motor)
        {
            _falloPrc = new FalloPrc(motor);
            _falloDocumentoNasPrc = new FalloDocumentoNasPrc(motor);
        }

        /// <summary>
        /// Shows the search page with an empty filter model, so the form starts blank.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // Task.Run only wraps the synchronous creation of the view.
            return await Task.Run(() =>
            {
                return View(new FalloFiltroViewModel());
            });
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(FalloFiltroViewModel modelo)
        {
            try
            {
                // Fills modelo.FiltroLista in place, and the two counts below are read from it
                // after this call.
                await _falloPrc.CargarFiltroFallos(modelo);
                ViewBag.Total = modelo.FiltroLista.Count();
                ViewBag.Cantidad = modelo.FiltroLista.Count();
                // Sets a coordinator flag the view can use to change what it shows.
                ViewBag.EsCoordinador = await _falloPrc.EsCoordinador();
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks record the message, and the view is still returned with
                // whatever the model holds.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> ValidarDocumentoFallo(decimal codFallo)
        {
            var modelo = new EditarFalloViewModel();
            try
			{
                // A zero or negative code throws here, before any lookup runs, and the catch then
                // redirects to Filtro.
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                modelo = await _falloPrc.CargarValidacionDocumentosFallo(codFallo);
                // Waits on the alias lookup through Result and passes its CODSALIDA to the view as
                // a string.
                ViewBag.EnlaceLeggis = _falloPrc.SeleccionarAliasNumero("ENLACELEGGIS", "S").Result.CODSALIDA.ToString();
                ViewBag.EsValidadorDocumentos = modelo.TienePermisos;
                ViewBag.EsCoordinador = modelo.EsCoordinador;
                // Devolver is false in the validation flow and true in GestionPagoFallo, and both
                // flows render the same Editar view.
                ViewBag.Devolver = false;
                // The shared Editar view needs both select lists, so they are loaded on every
                // successful path.
                await CargarSentenciaTipoInteres();
                await CargarTipoIndexacion();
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
        /// Returns JSON with success true or false and, on failure, the exception message.
        /// </summary>
        public async Task<JsonResult> AprobarProcesoValidacionDocumentos(decimal codFallo, decimal codPrestacion, Fallo_M model, string obs)
        {
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                // The prestacion is saved before the approval, so if saving throws, the approval
                // is never attempted.
                await _falloPrc.GuardarPrestacion(codFallo, codPrestacion);
                await _falloPrc.AprobarValidacionDocumentos(codFallo, obs, model);
            }
            catch (System.ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            return Json(new { success = true });
        }

        /// <summary>
        /// Sends the fallo back with an observation, using the same code check and JSON shape as
        /// the other workflow steps.
        /// </summary>
        public async Task<JsonResult> DevolverProceso(decimal codFallo, string obs)
        {
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                await _falloPrc.DevolverProceso(codFallo, obs);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            return Json(new { success = true });
        }

        /// <summary>
        /// Loads the payment step into the Editar view, reusing the validation flow's structure but
        /// with its own loader and permission flag.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GestionPagoFallo(decimal codFallo)
        {
            var modelo = new EditarFalloViewModel();
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                modelo = await _falloPrc.CargarGestionPagoFallo(codFallo);
                // TienePermisos means payment approver here, while the validation flow reads the
                // same property as document validator.
                ViewBag.EsAprobadorPago = modelo.TienePermisos;
                ViewBag.EsCoordinador = modelo.EsCoordinador;
                ViewBag.Devolver = true;
                await CargarSentenciaTipoInteres();
                await CargarTipoIndexacion();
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
        /// Unlike the other workflow steps, this one performs no code check before handing both
        /// models and the observation to the processor.
        /// </summary>
        public async Task<JsonResult> EnviarLiquidacionRevision(FalloLiquidacionViewModel model, Fallo_M modelFallo, string obs)
        {
            try
            {
                await _falloPrc.EnviarLiquidacionRevision(model, obs, modelFallo);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            return Json(new { success = true });
        }

        /// <summary>
        /// Confirms the liquidation with an observation, after the same non-positive code guard.
        /// </summary>
        public async Task<JsonResult> ConfirmarLiquidacion(decimal codFallo, string obs)
        {
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                await _falloPrc.ConfirmarLiquidacion(codFallo, obs);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            return Json(new { success = true });
        }

        /// <summary>
        /// Starts a reliquidation of the fallo with an observation, after the same code guard.
        /// </summary>
        public async Task<JsonResult> ReliquidarFallo(decimal codFallo, string obs)
        {
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                await _falloPrc.ReliquidarFallo(codFallo, obs);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                return Json(new { success = false, error = ex.Message });
            }
            return Json(new { success = true });
        }

        /// <summary>
        /// Returns a partial view even on failure: an empty FalloDocumentoObservacion plus an error
        /// text in ViewBag.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> CargarObservaciones(decimal codFallo, decimal codTipoDocumento)
        {
            FalloDocumentoObservacion observaciones = new FalloDocumentoObservacion();
            try
            {
                observaciones = await _falloPrc.CargarObservaciones(codFallo, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_FalloDocumentoObs", observaciones);
        }

        /// <summary>
        /// Reports success as 1 or 0, unlike the workflow endpoints, which use true or false.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(ObservacionDocumentoFallo modelo)
        {
            try
            {
                await _falloPrc.InsertarObservaciones(modelo);
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
        }

        [HttpPost]
        public async Task<IActionResult> GuardarDocente(FalloInfo_M modelo)
        {
            try
            {
                // A null or non-positive CodEmpleado throws here, and the catch below then records
                // the message.
                if (modelo.CodEmpleado == null || modelo.CodEmpleado <= 0)
                {
                    throw new ApplicationException("El codigo del empleado no es valido o esta vacío. Por favor, intente nuevamente.");
                }

                await _falloPrc.GuardarDocente(modelo);
                // Re-renders by calling ValidarDocumentoFallo with modelo.CodPrestacion as its
                // codFallo argument, so the response is the Editar view or a redirect to Filtro.
                return await ValidarDocumentoFallo(modelo.CodPrestacion);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                // On any error the message is recorded and the same re-render runs, so the user
                // stays on the editing flow.
                return await ValidarDocumentoFallo(modelo.CodPrestacion);
            }
        }


        /// <summary>
        /// Returns JSON with success 1 and the ipc value, or success 0 and the error message.
        /// </summary>
        [HttpGet]
        public async Task<JsonResult> ObtenerIPC(string fecha, decimal codEmpleado)
        {
            try
            {
                if (codEmpleado <= 0)
                {
                    throw new ApplicationException("El codigo del empleado no es valido o esta vacío. Por favor, seleccione un empleado.");
                }

                // The date must match yyyy-MM-dd exactly. A null or differently formatted string
                // throws, and the catch reports it as success 0.
                var date = DateTime.ParseExact(fecha, "yyyy-MM-dd", null);
                var ipc = await _falloPrc.ObtenerIPC(date, codEmpleado);
                return Json(new { success = 1, ipc });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// Reads the upload straight from the form: the file, plus the codFallo and
        /// CodTipoDocumento fields.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumento()
        {
            try
            {
                // Only the first posted file is handled, and any others are ignored.
                if (Request.Form.Files.Count == 0) return Json(new { success = 0, error = "No selecciono ningún archivo" });
                var file = "";
                var archivo = Request.Form.Files[0];

                // The limit is 5,120,000 bytes, which is 5000 × 1024, and a larger file is refused
                // before anything is stored.
                if (archivo.Length > 5120000)
                    return Json(new { success = 0, error = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // For user agents containing MSIE or Trident, FileName can carry the client's full
                // path. Splitting on backslash keeps only the last part, so "C:\docs\a.pdf"
                // becomes "a.pdf".
                if (HttpContext.Request.Headers["User-Agent"].ToString().Contains("MSIE") || HttpContext.Request.Headers["User-Agent"].ToString().Contains("Trident"))
                {
                    string[] filename = archivo.FileName.Split('\\');
                    file = filename[filename.Length - 1];
                }
                else
                    file = archivo.FileName;

                decimal codFallo = Convert.ToDecimal(Request.Form["codFallo"]);
                decimal CodTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                // The generated name becomes the storage key, and the original file name is kept
                // separately in the record.
                string nombreArchivo = _falloPrc.ObtenerNuevoNombreArchivo(file, codFallo, CodTipoDocumento);
                // The file is stored before its record is inserted, so a storage failure throws
                // before any record is written.
                _falloDocumentoNasPrc.CargarDocumento(codFallo, EnumPEFalloCarpeta.Documento, archivo.OpenReadStream(), nombreArchivo);

                // The folder is saved as the enum value's name, the same folder used for storage
                // above.
                _falloPrc.InsertarNuevoDocumento(codFallo, CodTipoDocumento, file, nombreArchivo, EnumPEFalloCarpeta.Documento.ToString());

                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// A delete request must carry a valid anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumento(decimal codFallo, decimal codTipoDocumento)
        {
            try
            {
                FalloDocumento_MPE documento = _falloPrc.Seleccionar(codFallo, codTipoDocumento);
                // With no matching record, the exception turns into a JSON error and nothing is
                // deleted.
                if (documento == null) throw new ApplicationException($"No se encontró un documento del fallo {codFallo} con código {codTipoDocumento}");

                // The record is removed first, then the stored file, using the NOMBRE read before
                // the record was deleted.
                _falloPrc.Eliminar(codFallo, codTipoDocumento);
                _falloDocumentoNasPrc.EliminarDocumento(codFallo, EnumPEFalloCarpeta.Documento, documento.NOMBRE);

                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// Streams a stored document. The content type comes from the stored NOMBRE, and the
        /// download is named NOMBREORIGINAL.
        /// </summary>
        public ActionResult CargarDocumento(decimal codFallo, decimal codTipoDocumento)
        {
            try
            {
                FalloDocumento_MPE documento = _falloPrc.Seleccionar(codFallo, codTipoDocumento);
                if (documento == null) throw new ApplicationException($"No se encontró un documento del fallo {codFallo} con código {codTipoDocumento}");

                Stream docByte = _falloDocumentoNasPrc.DescargarDocumento(codFallo, EnumPEFalloCarpeta.Documento, documento.NOMBRE);
                string mimeType = MimeTypes.GetContentType(documento.NOMBRE);
                return File(docByte, mimeType, documento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                // Errors come back as plain text content instead of a file.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public JsonResult ActualizarCriterio(decimal codFallo, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor)
        {
            try
            {
                // The checkbox value is saved as "S" for true and "N" for false.
                _falloPrc.GuardarDocumentoCriterio(codFallo, codTipoDocumento, codCriterio, fase, valor ? "S" : "N");

                // Reloads the documents for the phase. The decimal fase is cast to int, so any
                // fractional part is dropped.
                var documentos = _falloPrc.CargarDocumentosFallo(codFallo, FasesEnum.FilterById((int)fase));
                // Keeps only the entries whose CodPrestacion equals codFallo and whose type is the
                // one just updated.
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codFallo) &&
                                                   x.CodTipoDocumento.Equals(codTipoDocumento))
                                        .ToList();

                // Gives true only when every criterion of every remaining document has Cumple
                // equal to "S". A null or "N" gives false, and an empty list gives true.
                var documentosCumplen = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));

                var result = Json(new { success = documentosCumplen });
                return result;
            }
            catch (ApplicationException)
            {
                // Either exception type yields a null result instead of a JSON object.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the assignment search page with an empty filter model.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> RepartoFallo()
        {
            return await Task.Run(() =>
            {
                return View(new FalloRepartoFiltroViewModel());
            });
        }

        [HttpPost]
        public async Task<IActionResult> RepartoFallo(FalloRepartoFiltroViewModel filtro)
        {
            try
            {
                // The list is assigned back onto the filter, and both counts below read from it.
                filtro.FiltroLista = await _falloPrc.CargarFiltroRepartoFallonAsync(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        /// <summary>
        /// Assigns the given prestaciones to one user in a single call.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones, string usuarioAsig)
        {
            try
            {
                var mensajeError = await _falloPrc.AsignarMasivo(prestaciones, usuarioAsig);

                // An empty string from AsignarMasivo means success, and any other text is returned
                // as the error.
                if (mensajeError == "") return Json(new { success = 1 });
                return Json(new { success = 0, error = mensajeError});
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// Loads the liquidation screen and sets the two liquidator flags the Liquidar view reads.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> LiquidarFallo(decimal codFallo)
        {
            var modelo = new LiquidarFalloViewModel();
            try
            {
                if (codFallo <= 0)
                {
                    throw new ApplicationException("El codigo del fallo no es válido. Por favor, intente nuevamente.");
                }

                modelo = await _falloPrc.CargarLiquidacionFallo(codFallo);
                // This is true only with permissions and neither the coordinator nor the Inte flag
                // set. For example, TienePermisos true, EsCoordinador false and EsLiquidadorInte
                // true gives false.
                ViewBag.EsLiquidador = modelo.TienePermisos && !modelo.EsCoordinador && !modelo.EsLiquidadorInte;
                ViewBag.EsLiquidadorInte = modelo.EsLiquidadorInte;
                await CargarSentenciaTipoInteres();
                await CargarTipoIndexacion();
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

            return View("Liquidar", modelo);
        }

        /// <summary>
        /// Passes the request model to the processor and reports success as 1 or 0 with the
        /// message.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> LiquidarFactores(LiquidacionFalloReq model)
        {
            try
            {
                await _falloPrc.LiquidarFactores(model);
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// Builds a SelectList whose value is CODTIPOINTERES and whose text is TIPOINTERES, stored
        /// under the ViewData key the views read.
        /// </summary>
        private async Task CargarSentenciaTipoInteres()
        {
            var lista = await CargarListaPE<InteresesTipo_TCL>();
            ViewData["SentenciaTipoInteres"] = new SelectList(lista, "CODTIPOINTERES", "TIPOINTERES");
        }

        /// <summary>
        /// Builds the indexation list the same way, with CODTIPOINDEXACION as the value and
        /// TIPOINDEXACION as the text.
        /// </summary>
        private async Task CargarTipoIndexacion()
        {
            var lista = await CargarListaPE<TipoIndexacion_MPE>();
            ViewData["TipoIndexacion"] = new SelectList(lista, "CODTIPOINDEXACION", "TIPOINDEXACION");
        }
    }
}
