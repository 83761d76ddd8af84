/*
 * The controller runs the caseworker pages for contribution-transfer cases. These pages filter and
 * distribute cases, show a case's detail, record observations, mark document criteria, approve or
 * return a step and download stored files. Nearly every action delegates to the process objects
 * built in the constructor from the controller's Motor. Criteria saved through ActualizarCriterio
 * feed the approval check in AprobarProceso, which moves a case to Resuelto only when every
 * criterion of its documents reads "S". Full-page actions pass errors to AgregarMensaje and
 * re-render, while AJAX actions answer with a JSON object holding resultado and a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Caseworker screens for contribution-transfer cases. Every action requires the
    /// GalbedexAuthorization policy. Failures are reported back to the page, as JSON or as plain
    /// text, rather than thrown.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TrasladoController : BaseController
    {
        /// <summary>
        /// Both process objects are created from the same Motor that is handed to BaseController,
        /// so they work against the same engine as the base class.
        /// </summary>
        private readonly TrasladoAportePrc _trasladoAportePrc;
        private readonly TrasladoDocumentoNasPrc _trasladoDocumentoNasPrc;

        public TrasladoController(Motor motor) : base(motor)
        {
            _trasladoAportePrc = new TrasladoAportePrc(motor);
            _trasladoDocumentoNasPrc = new TrasladoDocumentoNasPrc(motor);
        }

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            // The coordinator flag is computed again on every request because ViewBag values do
            // not carry over from the GET to the POST.
            ViewBag.EsCoordinador = await _trasladoAportePrc.EsCoordinador();
            return View(new TrasladoAporteFiltroViewModel());
        }

        [HttpPost]
        public async Task<ActionResult> Filtro(TrasladoAporteFiltroViewModel filtro)
        {
            try
            {
                // After this call the action reads filtro.FiltroLista, so it relies on the load to
                // fill the list on the model it receives.
                await _trasladoAportePrc.CargarFiltroAsync(filtro);
                // Total and Cantidad get the same count, and each Count() call walks FiltroLista
                // again.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.EsCoordinador = await _trasladoAportePrc.EsCoordinador();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (ApplicationException ex)
            {
                // Both catch branches do the same thing, and the view is still returned with the
                // submitted filter so the search fields stay filled in.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleExpediente(
            decimal codPrestacion)
        {
            // The model starts as an empty instance, so the view gets a non-null model even when
            // the code check or the load fails.
            var modelo = new SolicitudTraslado_M();

            try
            {
                // Zero and negative codes are rejected before any lookup, so a request with
                // codPrestacion=0 only shows this message.
                if (codPrestacion <= 0.0m)
                {
                    throw new Exception(
                        "El codigo de prestación no es válido. Por favor, intente nuevamente.");
                }

                modelo = await _trasladoAportePrc.CargarSolicitudTrasladoAsync(codPrestacion);
                // EsConsultor is set only when the load succeeds, so a failed load leaves the flag
                // unset.
                ViewBag.EsConsultor = true;
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Renders the observations partial for a prestación. On failure the partial still renders,
        /// with an empty list and MensajeError set.
        /// </summary>
        public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion, decimal codEntidad)
        {
            var observaciones = new List<ObservacionPE>();

            try
            {
                observaciones = await _trasladoAportePrc
                    .CargarObservacionPE(codPrestacion);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"No se pudo cargar el documento: {ex.Message}";
            }

            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo)
        {
            try
            {
                // Success and failure are reported as the numbers 1 and 0 here, while the approve
                // and return actions use booleans.
                await _trasladoAportePrc.InsertarObservacionPE(modelo);
                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProceso(decimal codPrestacion, string obs, decimal fase)
        {
            try
            {
                // CargarDocumentosTraslado is called synchronously, and its result is filtered
                // again so only rows of the requested prestación count toward approval.
                var documentos = _trasladoAportePrc.CargarDocumentosTraslado(codPrestacion, fase);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                // The Count > 0 guard is needed because All is true on an empty list. Two
                // documents whose criteria are all "S" pass, but a single criterion that is null
                // or "N" fails the whole set. A document with no criteria passes its inner All.
                var itemsCumplen = documentos.Count > 0 &&
                                   documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));
                if (itemsCumplen)
                {
                    // The request and settlement are moved to Resuelto only when every criterion
                    // passes; otherwise nothing is saved and the caller gets the message below.
                    await _trasladoAportePrc.GestionarSolicitudYLiquidacion(codPrestacion, obs, EnumEstadoPaso.Resuelto);
                }

                return Json(new
                {
                    resultado = itemsCumplen,
                    mensaje = itemsCumplen
                        ? string.Empty
                        : "Es necesario aprobar todos los criterios de los documentos para continuar con el proceso."
                });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = false, mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProceso(decimal codPrestacion, string obs)
        {
            try
            {
                // The case is returned without checking obs, unlike DevolverProcesoAA, which
                // requires an observation.
                await _trasladoAportePrc.GestionarSolicitudYLiquidacion(codPrestacion, obs, EnumEstadoPaso.Devuelto);
                return Json(new { resultado = true });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = false, mensaje = ex.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> RepartoTraslado()
        {
            // The empty filter model makes the first page load show the search form with no
            // results.
            return await Task.Run(() => View(new TrasladoRepartoFiltroViewModel()));
        }

        [HttpPost]
        public async Task<IActionResult> RepartoTraslado(TrasladoRepartoFiltroViewModel filtro)
        {
            try
            {
                // Unlike Filtro, the list comes back as a return value and is assigned to the
                // model here.
                filtro.FiltroLista = await _trasladoAportePrc.CargarFiltroRepartoTrasladoAsync(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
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
                // AsignarMasivo reports problems through its returned string, and only an empty
                // string counts as success (resultado 1).
                var mensajeError = await _trasladoAportePrc.AsignarMasivo(prestaciones, usuarioAsig);
                if (mensajeError != "")
                    return Json(new { resultado = 0, error = mensajeError });
                else
                    return Json(new { resultado = 1 });
            }
            catch (ApplicationException ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult ActualizarCriterio(decimal codTraslado, decimal codTipoDocumento, decimal codCriterio,
            decimal fase,
            bool valor)
        {
            try
            {
                // The checkbox value is stored as "S" or "N", the same codes that this action and
                // AprobarProceso test for.
                _trasladoAportePrc.GuardarDocumentoCriterio(codTraslado, codTipoDocumento, codCriterio, fase,
                    valor ? "S" : "N");
                // After saving, the documents are reloaded and narrowed to this prestación and
                // document type. With no count guard, an empty match gives resultado true.
                var documentos = _trasladoAportePrc.CargarDocumentosTraslado(codTraslado, fase);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codTraslado) &&
                                                   x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                var itemsCumplen =
                    documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));
                return Json(new { resultado = itemsCumplen });
            }
            catch (ApplicationException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        [HttpGet]
        public async Task<ActionResult> CargarObservaciones(decimal codTraslado, decimal codTipoDocumento)
        {
            // An empty observation object is the fallback, so the partial always receives a model.
            var observaciones = new TrasladoDocumentoObservacion();

            try
            {
                observaciones = await _trasladoAportePrc.CargarObservaciones(codTraslado, codTipoDocumento);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = $"No se pudo cargar el documento: {ex.Message}";
            }

            return PartialView("_TrasladoDocumentoObs", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservaciones(ObservacionDocumentoTraslado modelo)
        {
            try
            {
                await _trasladoAportePrc.InsertarObservaciones(modelo);
                return Json(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message });
            }
        }

        public ActionResult CargarDocumento(decimal codTraslado, decimal codTipoDocumento)
        {
            try
            {
                // The record supplies two names: NOMBRE is the stored file name on the NAS, and
                // NOMBREORIGINAL is the name offered to the browser.
                var item = _trasladoAportePrc.Seleccionar(codTraslado, codTipoDocumento);
                if (item == null)
                    throw new ApplicationException($"No se encontró un documento del traslado {codTraslado} con código {codTipoDocumento}");
                var file = _trasladoDocumentoNasPrc.DescargarDocumento(codTraslado, EnumPECarpeta.Traslado, item.NOMBRE);
                // The content type is worked out from the stored name's extension.
                var contentType = MimeTypes.GetContentType(item.NOMBRE);
                return File(file, contentType, item.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                // Errors come back as plain text starting with "Error: " in place of the file,
                // with the default success status.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpGet]
        public async Task<JsonResult> CargarHistoriaSalarialView(decimal codPrestacion)
        {
            try
            {
                // OBTENER DATOS
                var historiaSalarialLista = await _trasladoAportePrc.ObtenerModeloHistoriaSalConsolidadaViewModel(codPrestacion);
                // Only HistoriaSalarialLista from the loaded view model is projected and sent
                // back.
                var historiaSalarial = ConvertirHistoriaSalarial(historiaSalarialLista.HistoriaSalarialLista);
                // The projected salary rows are sent under the key "fecha", with codRespuesta 1
                // marking success.
                return Json(new { codRespuesta = 1, fecha = historiaSalarial });
            }
            catch (Exception ex)
            {
                // The status is set to 500 by hand so that client-side error handlers fire, with
                // the message in the body.
                HttpContext.Response.StatusCode = 500;
                return Json(new { mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Each salary row becomes an anonymous object with camelCase keys for the page script. dia
        /// is the day of the month of FechaFin with two digits, so the 5th becomes "05".
        /// </summary>
        private object ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {
            return historia.ConvertAll(item => new
            {
                codHistoriaSalarial = item.CodHistoriaSalarial,
                codEntidad = item.CodEntidad,
                periodo = item.Periodo,
                mes = item.Mes,
                entidad = item.Entidad,
                codConcepto = item.CodConcepto,

                concepto = item.Concepto,
                valor = item.Valor,
                fechaFin = item.FechaFin,
                fechaIni = item.FechaIni,
                tipoConcepto = item.TipoConcepto,

                tipo = item.Tipo,
                estado = item.Estado,
                codEstadoHistoriaSal = item.CodEstadoHistoriaSal,
                valorTexto = item.ValorTexto,
                mesLetras = item.MesLetras,
                dia = $"{item.FechaFin:dd}"
            });
        }

        [HttpGet]
        public ActionResult VerDocumentoAA(decimal codPrestacion, decimal codTrasladoActo, decimal codEntidad)
        {
            try
            {
                // The current act is looked up by codPrestacion alone, and codTrasladoActo appears
                // only in the error message.
                var item = _trasladoAportePrc.SeleccionarTrasladoActoActual(codPrestacion);
                // A missing record or any blank name or path field is treated as "act not found"
                // and ends up as the plain-text error.
                if (item == null ||
                    string.IsNullOrWhiteSpace(item.TrasladoActo.NOMBREARCHIVOORIGINAL) ||
                    string.IsNullOrWhiteSpace(item.TrasladoActo.NOMBREARCHIVO) ||
                    string.IsNullOrWhiteSpace(item.TrasladoActo.RUTA))
                    throw new ApplicationException(
                        $"No fue posible cargar el acto administrativo de auxilios con código {codTrasladoActo}");

                // The act file is read from the RUTA and NOMBREARCHIVO stored on the record and
                // offered under NOMBREARCHIVOORIGINAL.
                var repositorioNas = new RepositorioNAS(Motor);
                var file = repositorioNas.DescargarDocumento(item.TrasladoActo.RUTA, item.TrasladoActo.NOMBREARCHIVO);
                var contentType = MimeTypes.GetContentType(item.TrasladoActo.NOMBREARCHIVO);
                return File(file, contentType, item.TrasladoActo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProcesoAA(decimal codPrestacion, string obs,
            decimal codEntidad)
        {
            try
            {
                // Approval of the administrative act goes through GestionarActoAdministrativo with
                // no criteria check of its own.
                await _trasladoAportePrc.GestionarActoAdministrativo(codPrestacion, obs,
                    EnumEstadoPaso.Resuelto);
                return Json(new
                {
                    resultado = true
                });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = false, mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProcesoAA(decimal codPrestacion, string obs,
            decimal codEntidad)
        {
            try
            {
                // A blank or whitespace-only observation stops the return before any state change
                // and reaches the client as resultado false with this text.
                if (string.IsNullOrWhiteSpace(obs))
                    throw new ApplicationException(
                        "El campo observación es requerido en caso de devolución de la prestación");
                await _trasladoAportePrc.GestionarActoAdministrativo(codPrestacion, obs, EnumEstadoPaso.Devuelto);
                return Json(new { resultado = true });
            }
            catch (Exception ex)
            {
                return Json(new { resultado = false, mensaje = ex.Message });
            }
        }
    }
}
