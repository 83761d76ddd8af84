/*
 * Serves the FM garnishment pages through one EmbargoPrc, which is built from the injected Motor
 * and does all data work, while the controller fills view models, ViewData dropdown lists and
 * status replies. Full-page actions catch errors, pass them to AgregarMensaje and render a view
 * anyway. The AJAX endpoints for deletion, documents, notes and subtypes instead answer with an
 * object whose Estado is 1 on success, or 0 with a Mensaje. Saving stamps the connection code and
 * the current user from Motor before calling the process layer.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    /// <summary>
    /// Garnishment screens: search, create/edit, delete, supporting documents with notes, and
    /// lookup by person. Every action requires the "GalbedexAuthorization" policy.
    /// </summary>
    [Area("FM")]
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "GalbedexAuthorization")]
    public class EmbargoController : BaseController
    {
        /// <summary>
        /// Built from the same Motor that is handed to BaseController, so the process layer and the
        /// base class work from one Motor.
        /// </summary>
        public readonly EmbargoPrc _embargoPrc;
        public EmbargoController(Motor motor) : base(motor)
        {
            _embargoPrc = new EmbargoPrc(motor);
        }
        public IActionResult Filtro()
        {
            // The GET shows an empty filter with no results; searching happens only in the POST
            // overload.
            return View(new EmbargoFiltro());
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(EmbargoFiltro filtro)
        {
            try
            {
                // On failure the posted criteria are rendered again together with the error
                // message.
                filtro.ResultadoFiltro = await _embargoPrc.CargarFiltro(filtro);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(filtro);
        }

        // Cargar los embargos de la prestación respectiva
        public async Task<IActionResult> FiltroXPrestacion(decimal codPrestacionEconomica)
        {
            EmbargoFiltro filtro = new EmbargoFiltro();
            try
            {
                // Uses a fresh, empty filter, so only codPrestacionEconomica narrows the search;
                // the result is shown with the shared Filtro view.
                filtro.ResultadoFiltro = await _embargoPrc.CargarFiltro(filtro, codPrestacionEconomica);

                // A null result and an empty result both show the "no garnishments" note; if the
                // load throws, this check is skipped and the error is shown instead.
                if (filtro.ResultadoFiltro == null || !filtro.ResultadoFiltro.Any())
                    ViewData["FiltroMensaje"] = "El docente no tiene embargos asociados";
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View("Filtro", filtro);
        }

        public async Task<IActionResult> Crear()
        {
            try
            {
                // If one list load throws, the later ones are skipped, but the Editar view is
                // still returned with the error message.
                await CargarListaTipoDocumento();
                await CargarListaBanco();
                await CargarListaCuentaTipo();
                await CargarListaEmbargoTipo();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Mode "I" marks the form as an insert; the POST Editar branches on this value.
            return View("Editar", new EmbargoEditar { Modo = "I" });
        }

        public async Task<IActionResult> Editar(decimal codEmbargo)
        {
            EmbargoEditar embargoEditar = new EmbargoEditar();
            try
            {
                await CargarListaTipoDocumento();
                await CargarListaBanco();
                await CargarListaCuentaTipo();
                await CargarListaEmbargoTipo();
                // If anything above throws, the view gets the blank EmbargoEditar created earlier
                // rather than a loaded record.
                embargoEditar = await _embargoPrc.CargarEmbargo(codEmbargo);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(embargoEditar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(EmbargoEditar embargoEditar)
        {
            try
            {
                // The lists are loaded before saving so that, if the save fails and the view is
                // rendered again, its dropdowns are still filled.
                await CargarListaTipoDocumento();
                await CargarListaBanco();
                await CargarListaCuentaTipo();
                await CargarListaEmbargoTipo();

                // Invalid model state is turned into an exception so that it takes the same error
                // path as a failed save.
                if (!ModelState.IsValid)
                    throw new ApplicationException("Modelo Incorrecto");

                if (embargoEditar.Modo == "I")
                {
                    // An insert stamps the connection, the creator and the modifier; the update
                    // branch sets only the connection and the modifier.
                    embargoEditar.Embargo.CODCONEXION = Motor.Settings.FMCodConexion;
                    embargoEditar.Embargo.USUARIOCREACION = Motor.Usuario;
                    embargoEditar.Embargo.USUARIOMODIFICACION = Motor.Usuario;
                    decimal codEmbargo = await _embargoPrc.CrearEmbargo(embargoEditar.Embargo, embargoEditar);

                    AgregarMensaje(EnumModoMensaje.Insertar);
                    // Redirecting to the GET editor for the new key means a browser refresh does
                    // not post the form again.
                    return RedirectToAction("Editar", new { codEmbargo = codEmbargo });
                }
                else
                {
                    // Any Modo other than "I" is saved as an update.
                    embargoEditar.Embargo.CODCONEXION = Motor.Settings.FMCodConexion;
                    embargoEditar.Embargo.USUARIOMODIFICACION = Motor.Usuario;
                    await _embargoPrc.EditarEmbargo(embargoEditar.Embargo, embargoEditar);

                    AgregarMensaje(EnumModoMensaje.Actualizar);
                    return RedirectToAction("Filtro");
                }
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
                // Only a failed "U" save redirects, which reloads the stored record and drops the
                // posted values; a failed insert falls through and renders the posted form again.
                if (embargoEditar.Modo == "U")
                {
                    return RedirectToAction("Editar", new { codEmbargo = embargoEditar.Embargo.CODEMBARGO });
                }
            }
            return View(embargoEditar);
        }
        [HttpPost]
        public async Task<IActionResult> EliminarEmbargo(decimal codEmbargo)
        {
            try
            {
                await _embargoPrc.EliminarEmbargoAsync(codEmbargo);
                // Both outcomes return HTTP 200, so the caller must read Estado: 1 for success, or
                // 0 with the exception message.
                return Ok(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Estado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Each of these helpers binds a list to a SelectList that uses the code column as value
        /// and the name column as text, under a fixed ViewData key the views read.
        /// </summary>
        private async Task CargarListaTipoDocumento()
        {
            var lista = await CargarListaPE<TipoDocumento_MPP>();
            ViewData["TipoDocumentoLista"] = new SelectList(lista, "CODTIPODOCUMENTO", "TIPODOCUMENTO");
        }
        private async Task CargarListaEmbargoTipo()
        {
            var lista = await CargarListaFM<EmbargoTipo_MFM>();
            ViewData["EmbargoTipoLista"] = new SelectList(lista, "CODEMBARGOTIPO", "EMBARGOTIPO");
        }
        private async Task CargarListaBanco()
        {
            var lista = await CargarListaFM<Banco_MFM>();
            ViewData["BancoLista"] = new SelectList(lista, "CODBANCO", "BANCO");
        }

        private async Task CargarListaCuentaTipo()
        {
            var lista = await CargarListaPE<CuentaTipo_MPP>();
            ViewData["CuentaTipoLista"] = new SelectList(lista, "CODCUENTATIPO", "CUENTATIPO");
        }

        [HttpGet]
        public async Task<ActionResult> CargarDocumentoEmbargo(decimal codEmbargo)
        {
            // The key is set before loading so the partial still knows its garnishment even if
            // loading the document list fails.
            DocumentoEmbargo_M modelo = new DocumentoEmbargo_M()
            {
                CodEmbargo = codEmbargo
            };
            try
            {
                // Document types for the upload dropdown inside the partial.
                var lista = await CargarListaFM<TipoDocumentoEmbargo_MFM>();
                ViewData["TipoDocumentoEmbargoLista"] = new SelectList(lista, "CODTIPODOCUMENTOEMBARGO", "TIPODOCUMENTOEMBARGO");

                modelo.DocumentoEmbargoItemLista = await _embargoPrc.CargarDocumentoEmbargoLista(codEmbargo);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                // Errors go into ViewData for the partial rather than through AgregarMensaje,
                // because this action returns a page fragment.
                ViewData["MensajeErrorDocumentoEmbargo"] = mensaje ?? "";
            }
            return PartialView("_DocumentoEmbargo", modelo);
        }

        [HttpPost]
        public async Task<JsonResult> GuardarDocumentoEmbargo()
        {
            try
            {
                // The file is read from the raw form instead of a bound parameter; only the first
                // file is stored and any others are ignored.
                if (Request.Form.Files.Count == 0)
                    return Json(new { Estado = 0, Mensaje = "No selecciono ningún archivo" });
                string nombreActual = "";

                IFormFile file = Request.Form.Files[0];


                // The limit is 5,120,000 bytes, so a file of exactly that size is accepted.
                if (file.Length > 5120000)
                    return Json(new { Estado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                Stream stream = file.OpenReadStream();
                nombreActual = file.FileName;

                // A missing field converts to 0, while non-numeric text throws a FormatException
                // that the catch below returns as Estado 0.
                decimal codEmbargo = Convert.ToDecimal((string)Request.Form["codEmbargo"]);
                decimal codTipoDocumento = Convert.ToDecimal((string)Request.Form["codTipoDocumento"]);

                // The original file name and the open stream are passed on, and the process layer
                // does the storing.
                await _embargoPrc.InsertarDocumentoEmbargo(codEmbargo, codTipoDocumento, nombreActual, stream);
                return Json(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);

                return Json(new { Estado = 0, Mensaje = "Error cargando el documento: " + mensaje });
            }
        }

        [HttpPost]
        public async Task<JsonResult> EliminarDocumentoEmbargo(decimal codEmbargo, decimal consecutivo)
        {
            try
            {
                // One document is identified by codEmbargo together with consecutivo.
                await _embargoPrc.EliminarDocumentoEmbargo(codEmbargo, consecutivo);
                return Json(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { Estado = 0, Mensaje = "Error eliminando el documento: " + mensaje });
            }
        }

        [HttpGet]
        public async Task<ActionResult> CargarDocumentoEmbargoDet(decimal codEmbargo)
        {
            // Starts as an empty list so the partial still renders, with the error in ViewBag,
            // when loading fails.
            List<DocumentoEmbargoItem_M> lista = new List<DocumentoEmbargoItem_M>();
            try
            {
                lista = await _embargoPrc.CargarDocumentoEmbargoLista(codEmbargo);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeErrorDocumentoEmbargo = "Error cargando los documentos: " + mensaje;
            }
            return PartialView("_DocumentoEmbargoDet", lista);
        }

        [HttpGet]
        public async Task<IActionResult> EmbargoDetalle(decimal codTipoDocumento, string numeroDocumento)
        {
            EmbargoDetalle_M modelo = new EmbargoDetalle_M()
            {
                CodTipoDocumento = codTipoDocumento,
                NumeroDocumento = numeroDocumento
            };

            try
            {
                await CargarListaTipoDocumento();

                // A non-positive type code or a blank number skips the lookup and returns the
                // entered values with a message; otherwise the process layer's model replaces this
                // one entirely.
                if (codTipoDocumento <= 0 || string.IsNullOrWhiteSpace(numeroDocumento))
                    modelo.Mensaje = "No ha seleccionado un tipo y número de documento para realizar la busqueda";
                else
                    modelo = await _embargoPrc.CargarEmbargoDetalle(codTipoDocumento, numeroDocumento);
            }
            catch (Exception ex)
            {
                // If the lookup throws, the view receives the initial model holding only the
                // entered values.
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public async Task<JsonResult> CargarEmbargoSubTipo(decimal codEmbargoTipo)
        {
            try
            {
                // Subtypes are filtered by the chosen parent type, so the client can refill a
                // dependent dropdown from EmbargoSubTipoLista.
                var lista = await CargarListaFM<EmbargoSubTipo_MFM>(x => x.CODEMBARGOTIPO == codEmbargoTipo);
                var embargoSubTipoLista = new SelectList(lista, "CODEMBARGOSUBTIPO", "EMBARGOSUBTIPO");
                return Json(new { Estado = 1, EmbargoSubTipoLista = embargoSubTipoLista });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { Estado = 0, Mensaje = mensaje });
            }
        }

        public async Task<ActionResult> CargarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo)
        {
            DocumentoEmbargoObs_M modelo = new DocumentoEmbargoObs_M();
            try
            {
                // codEmbargo and consecutivo together select one document and its notes.
                modelo = await _embargoPrc.SeleccionarDocumentoEmbargoObs(codEmbargo, consecutivo);

            }
            catch (Exception ex)
            {
                // This endpoint shows ex.Message directly, whereas the other document endpoints
                // use Util.ObtenerCadenaMensajeException.
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_DocumentoEmbargoObs", modelo);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarDocumentoEmbargoObs(decimal codEmbargo, decimal consecutivo, string observacion)
        {
            try
            {
                // On success the caller gets only Estado 1, so it must reload the notes itself to
                // show the new entry.
                await _embargoPrc.InsertarDocumentoEmbargoObs(codEmbargo, consecutivo, observacion);
                return Json(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);

                return Json(new { Estado = 0, Mensaje = mensaje });
            }
        }

    }
}
