/*
 * Serves the MVC screens and AJAX endpoints for the PE "OT" benefit requests: filtering and
 * assigning requests, showing one case file, reviewing document criteria, approving or returning
 * the request and its administrative act, and streaming stored files back to the browser. Each
 * action delegates its business work to PrestacionOTPrc, PrestacionPensionPrc,
 * PrestacionAuxilioPrc or RegistraduriaServicioPrc, all built from the request's Motor, which also
 * supplies configuration flags and the current user. Page actions fill ViewData SelectLists and
 * ViewBag role flags before rendering, so the dropdowns exist even when a later step throws and
 * the error is shown through AgregarMensaje. JSON actions never let an exception escape; they wrap
 * the outcome in a JSONResponse whose first value flags success. File actions read a record for
 * its stored and original names, then download the stream from RepositorioNAS or
 * PrestacionDocumentoNasPrc.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;

using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action in the PE area needs the "GalbedexAuthorization" policy. Views learn the
    /// caller's role through ViewBag flags that are set per action.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionOTController : BaseController
    {
        /// <summary>
        /// Built once per controller instance from the same Motor the base class holds, so
        /// configuration reads and the current user match.
        /// </summary>
        private readonly PrestacionOTPrc _prestacionOTPrc;
        private readonly RegistraduriaServicioPrc _registraduriaPrc;

        /// <summary>
        /// Motor comes from dependency injection and is passed to the base class before the process
        /// helpers are created from it.
        /// </summary>
        public PrestacionOTController(Motor motor) : base(motor)
        {
            _prestacionOTPrc = new PrestacionOTPrc(motor);
            _registraduriaPrc = new RegistraduriaServicioPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // A GET only needs role and configuration flags plus the three dropdowns; no search
            // runs until the form is posted.
            ViewBag.EsCoordinador = await _prestacionOTPrc.EsCoordinador();
            // Configuration values are compared with "S" to make a bool; "N" is the fallback
            // passed to LeerConfiguracion2.
            ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_POTH", "N") == "S";
            await CargarTipoPrestacionPadre();
            await CargarEstadoPrestacion();
            await CargarTipoSolicitante();
            return await Task.Run(() => View(new FiltroOTViewModel()));
        }

        /// <summary>
        /// The dropdowns are loaded before the search so that a failing search still re-renders the
        /// form with its lists and the posted values.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(FiltroOTViewModel modelo)
        {
            try
            {
                // Unlike the other flags, this one stays the raw configuration string rather than
                // a bool, so the view must compare it itself.
                ViewBag.ActivarReversar = Motor.LeerConfiguracion2("ACTIREVERSONOM", "N");
                await CargarTipoPrestacionPadre();
                await CargarEstadoPrestacion();
                await CargarTipoSolicitante();
                // Fills modelo.FiltroLista in place. If it throws, the flags set after it stay
                // unset and the view gets the model with whatever list it held.
                await _prestacionOTPrc.CargarFiltroOTApi(modelo);
                // Total and Cantidad both get the full result count; nothing here pages or trims
                // the list.
                ViewBag.Total = modelo.FiltroLista.Count();
                ViewBag.Cantidad = modelo.FiltroLista.Count();
                ViewBag.EsCoordinador = await _prestacionOTPrc.EsCoordinador();
                ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_POTH", "N") == "S";
            }
            catch (ApplicationException ae)
            {
                AgregarMensaje(ae);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleExpediente(decimal codPrestacion, decimal codEntidad, string seccion = "")
        {
            var modelo = new SolicitudPrestacionOTViewModel();
            try
            {
                // A non-positive code is rejected with a plain Exception, so the second catch
                // handles it and the view renders an empty SolicitudPrestacionOTViewModel.
                if (codPrestacion <= 0)
                {
                    throw new Exception("El codigo de prestación no es válido. Por favor, intente nuevamente.");
                }

                // Defaults are set before loading so the view has values even when loading fails;
                // EsConsultor stays false in that case.
                ViewBag.EsConsultor = false;
                ViewBag.EstadoNotificacion = "ND";
                ViewBag.Seccion = seccion;
                modelo = await _prestacionOTPrc.CargarExpedienteOTApi(codPrestacion, codEntidad);
                bool esCoordinador = await _prestacionOTPrc.EsCoordinador();
                // A coordinator sees the case as an assigned user. Otherwise only the user named
                // in UsuarioAsignado does. Example: a non-coordinator opening someone else's case
                // gets EsConsultor = true.
                var esUsuarioAsignado = esCoordinador || modelo.UsuarioAsignado == Motor.Usuario;

                ViewBag.EsCoordinador = esCoordinador;
                ViewBag.EsConsultor = !esUsuarioAsignado;
                ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_POTH", "N") == "S";
            }
            catch (ApplicationException ae)
            {
                AgregarMensaje(ae);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> LiquidarSancionMora(decimal codPrestacion, decimal codEntidad, DateTime fechaMaximaPago)
        {
            try
            {
                await _prestacionOTPrc.LiquidarSancionMora(codPrestacion, codEntidad, fechaMaximaPago);
                return Json(new Modelo.JSONResponse<int>(1));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        /// <summary>
        /// Keeps only the states whose CODESTADOPRESTACION appears in the list ObtenerListaDecimal
        /// returns for "ESTADOOTFILTRO", with "9,16" passed as the default. A state absent from
        /// that list never reaches the filter dropdown.
        /// </summary>
        private async Task CargarEstadoPrestacion()
        {
            var lista = await CargarListaPE<EstadoPrestacionOT_MPE>();
            var filtroEstado = PrestacionOTPrc.ObtenerListaDecimal(Motor, "ESTADOOTFILTRO", "9,16");
            var listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
            ViewData["ListaEstadoOT"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        /// <summary>
        /// Same filtering as CargarEstadoPrestacion but keyed on "PREOTLIFIESRE" with default "0",
        /// and stored under its own ViewData key for the Reparto screen.
        /// </summary>
        private async Task CargarEstadoPrestacionReparto()
        {
            var lista = await CargarListaPE<EstadoPrestacionOT_MPE>();
            var filtroEstado = PrestacionOTPrc.ObtenerListaDecimal(Motor, "PREOTLIFIESRE", "0");
            var listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
            ViewData["EstadoPrestacionRepartoLista"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        private async Task CargarTipoPrestacionPadre()
        {
            // Only types with OPCIONES equal to 2 count as parent types; they are sorted by
            // display name before building the SelectList.
            var lista = (await CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2)).OrderBy(o => o.TIPOPRESTACION);

            ViewData["ListaTipoPrestacionPadre"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        /// <summary>
        /// Cascading dropdown endpoint: returns the child types of the chosen parent inside the
        /// JSON payload. Errors still answer HTTP 200 with status 0 and the message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CargarTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            try
            {
                var lista = await CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
                ViewData["ListaTipoPrestacion"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
                // The SelectList is placed in ViewData and read back only to serialize it; the
                // response carries its Value/Text items.
                return Ok(new Modelo.JSONResponse<int, object>(1, ViewData["ListaTipoPrestacion"]));
            }
            catch (Exception e)
            {
                return Ok(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        [HttpPost]
        public async Task<IActionResult> CargarTipoTramite(decimal codTipoPrestacion)
        {
            try
            {
                // The configured value is a comma-separated list of procedure codes. Example:
                // "3,5" gives {3,5}. A non-numeric entry makes decimal.Parse throw, and the catch
                // turns that into a status 0 response.
                var tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();
                var prendersxm = Motor.LeerConfiguracion2("PRENDERSXM", "N");
                List<TipoOTXTipoTramite_MPE> listaTT = null;
                // When PRENDERSXM is "S", the codes from TIPOTRAMSXM are excluded from the link
                // table. Otherwise every procedure linked to the benefit type is offered.
                if(prendersxm == "S")
                {
                    listaTT = (List<TipoOTXTipoTramite_MPE>)await CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && !tipoTram.Contains(x.CODTIPOTRAMITE));
                }
                else
                {
                    listaTT = (List<TipoOTXTipoTramite_MPE>)await CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion);
                }

                // Two-step lookup: the link table supplies the procedure codes, then the procedure
                // catalog is filtered by them to get display names. An empty link list yields an
                // empty dropdown.
                var listId = listaTT.Select(c => c.CODTIPOTRAMITE).ToList();
                var lista = await CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains(x.CODTIPOTRAMITE));

                ViewData["ListaTipoTramite"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
                return Ok(new Modelo.JSONResponse<int, object>(1, ViewData["ListaTipoTramite"]));
            }
            catch (Exception e)
            {
                return Ok(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        private async Task CargarTipoSolicitante()
        {
            var lista = await CargarListaPE<TipoSolicitante_MPE>();
            ViewData["TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        /// <summary>
        /// Selects the child benefit types, those with a parent code, and stores them under the
        /// same ViewData key that CargarTipoPrestacion uses.
        /// </summary>
        private async Task CargarTipoPension()
        {
            var lista = await CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE != null);
            ViewData["ListaTipoPrestacion"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        /// <summary>
        /// Parameterless overload used by CargarListas; it loads the whole procedure catalog,
        /// unlike the public action that filters by benefit type.
        /// </summary>
        private async Task CargarTipoTramite()
        {
            var lista = await CargarListaPE<TipoTramiteOT_MPE>();
            ViewData["ListaTipoTramite"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        /// <summary>
        /// Without an entity code this goes through PrestacionAuxilioPrc. On failure the partial
        /// still renders, with an empty list and the message in ViewBag.MensajeError.
        /// </summary>
        public async Task<ActionResult> CargarObservacionPE(decimal codPrestacion)
        {
            var observaciones = new List<ObservacionPE>();
            try
            {
                var _prestacionAuxilioPrc = new PrestacionAuxilioPrc(Motor);
                observaciones = await _prestacionAuxilioPrc.CargarObservacionPE(codPrestacion);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }

            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        /// <summary>
        /// Entity-scoped variant that reads observations through PrestacionPensionPrc. It renders
        /// the same partial view as CargarObservacionPE.
        /// </summary>
        public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion, decimal codEntidad)
        {
            var observaciones = new List<ObservacionPE>();
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                observaciones = await _prestacionPensionPrc.CargarObservacionPEApi(codPrestacion, codEntidad);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }

            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        /// <summary>
        /// Loads the observations of one document type for a case and entity. An error leaves an
        /// empty PensionDocumentoObservacion and puts the message in ViewBag.
        /// </summary>
        public async Task<ActionResult> CargarObservacionesEntidad(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            var observaciones = new PensionDocumentoObservacion();
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                observaciones = await _prestacionPensionPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }

            return PartialView("_PensionDocumentoObs", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo)
        {
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                await _prestacionPensionPrc.InsertarObservacionPEApi(modelo);
                return Json(new Modelo.JSONResponse<int>(1));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionesEntidad(ObservacionDocumento modelo)
        {
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                await _prestacionPensionPrc.InsertarObservacionesApi(modelo);
                return Json(new Modelo.JSONResponse<int>(1));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        /// <summary>
        /// Same body and partial view as CargarObservacionesEntidad.
        /// </summary>
        public async Task<ActionResult> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            var observaciones = new PensionDocumentoObservacion();
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                observaciones = await _prestacionPensionPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }

            return PartialView("_PensionDocumentoObs", observaciones);
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumento(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            try
            {
                var documento = await _prestacionOTPrc.BuscarDocumentoApi(codPrestacion, codTipoDocumento, codEntidad);
                // A missing record stops here with a message that names the benefit and document
                // codes, before any storage access.
                if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                var serviceNas = new RepositorioNAS(Motor);
                // The "#0" format writes the benefit code with no decimals. Example: 42 gives
                // "OtrosTramites\42\" followed by the folder named by
                // EnumPECarpeta.PrestacionDocumento.
                var ruta = $"OtrosTramites\\{codPrestacion:#0}\\{EnumPECarpeta.PrestacionDocumento}";
                var stream = serviceNas.DescargarDocumento(ruta, documento.NOMBRE);
                // The MIME type comes from the stored file name's extension. The browser is
                // offered NOMBREORIGINAL, the name the file was uploaded with.
                string contentType = MimeTypes.GetContentType(documento.NOMBRE);

                return File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                // Download failures come back as plain text content, not as an HTTP error status.
                return Content("Error: " + e.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> ActualizarCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor, decimal codEntidad)
        {
            try
            {
                await _prestacionOTPrc.GuardarDocumentoCriterioApi(codPrestacion, codTipoDocumento, codCriterio, fase, valor ? "S" : "N", codEntidad);

                // Documents are reloaded after the save so the answer reflects the stored state,
                // then narrowed to this benefit and document type.
                var documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                // Here a criterion counts only when Cumple is exactly "S". If the narrowed list is
                // empty, All returns true.
                var itemsCumplen = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));
                // In this action 0 marks success and carries the bool, while failure uses 1 with
                // the message. That is the reverse of the status values the other JSON actions
                // return.
                return Json(new Modelo.JSONResponse<int, bool>(0, itemsCumplen));
            }
            catch (Exception e)
            {
                var mensaje = Comun.Util.ObtenerCadenaMensajeException(e);
                return Json(new Modelo.JSONResponse<int, string>(1, mensaje));
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProceso(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // Document validation runs unless OT_APRLIQ_VALDOC is set to something other than
                // "S"; its fallback is "S".
                var validarDocumentos = Motor.LeerConfiguracion2("OT_APRLIQ_VALDOC", "S");
                if (validarDocumentos == "S")
                {
                    var documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null);
                    documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                    // Passes only when at least one document exists, each has EsValido set, and
                    // every criterion has been answered with a non-null Cumple, whether it was met
                    // or not. Example: one document with a single unanswered criterion blocks
                    // approval.
                    var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                }
                // Moves the request and its settlement to the Aprobado step with the given
                // observation and entity.
                await _prestacionOTPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Aprobado, codEntidad);
                return Json(new Modelo.JSONResponse<bool>(true));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<bool, string>(false, e.Message));
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProceso(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // Uses its own flag, OT_DEVLIQ_VALDOC, so validation on return can be switched
                // separately from validation on approval.
                var validarDocumentos = Motor.LeerConfiguracion2("OT_DEVLIQ_VALDOC", "S");
                if (validarDocumentos == "S")
                {
                    var documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null);
                    documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                    var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                }
                // The observation check runs after document validation, so a document error is
                // reported first.
                if (string.IsNullOrWhiteSpace(obs))
                    throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");
                await _prestacionOTPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Devuelto, codEntidad);
                return Json(new Modelo.JSONResponse<bool>(true));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<bool, string>(false, e.Message));
            }
        }

        /// <summary>
        /// Administrative-act approval always validates the documents; no configuration flag
        /// bypasses it here.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AprobarProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                var documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                // Unlike AprobarProceso, this advances the administrative act through
                // GestionarActoAdministrativoApi, not the request and settlement.
                await _prestacionOTPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Aprobado, codEntidad);
                return Json(new Modelo.JSONResponse<bool>(true));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<bool, string>(false, e.Message));
            }
        }

        /// <summary>
        /// Mirrors DevolverProceso for the administrative act: validation always runs, and a
        /// non-blank observation is required before the Devuelto step.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> DevolverProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                var documentos = await _prestacionOTPrc.CargarDocumentosOTApi(codPrestacion, codEntidad, null, null, null);
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion)).ToList();
                var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                if (string.IsNullOrWhiteSpace(obs))
                    throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");
                await _prestacionOTPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Devuelto, codEntidad);
                return Json(new Modelo.JSONResponse<bool>(true));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<bool, string>(false, e.Message));
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoAA(decimal codPrestacion, decimal codPresOTActo, decimal codEntidad)
        {
            try
            {
                var modelo = await _prestacionOTPrc.SeleccionarActoApi(codPrestacion, codPresOTActo, codEntidad);
                // The record must carry its original name, stored name and path; if any is blank
                // the download is refused with the act code in the message.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el acto administrativo con código {codPresOTActo}");

                var serviceNas = new RepositorioNAS(Motor);
                // The act's own stored RUTA is the folder, so no path is built here.
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);
                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Returns the edict file tied to an act's notification, stored under a path built from the
        /// pension folder name, the benefit code, the ActoAdm folder and the act code.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoEdicto(decimal codPrestacion, decimal codActo, decimal codEntidad)
        {
            try
            {
                string nombre = string.Empty;
                string nombreOriginal = string.Empty;
                var pensionArchivo = await _prestacionOTPrc.ObtenerNotificacionActoApi(codPrestacion, codActo, codEntidad);
                if (pensionArchivo == null) throw new ApplicationException("No se encontró documento");

                nombre = pensionArchivo.EDICTOARCHIVO;
                nombreOriginal = pensionArchivo.EDICTOORIGINAL;

                var serviceNas = new RepositorioNAS(Motor);
                // The benefit code is interpolated without a format string here, so its text
                // depends on the decimal's stored scale, unlike the "#0" format used in
                // VerDocumento.
                var ruta = $"{PrestacionCarpetaEnum.Pension.Nombre}\\{codPrestacion}\\{EnumPECarpeta.ActoAdm}\\{codActo}";
                var stream = serviceNas.DescargarDocumento(ruta, nombre);
                string contentType = MimeTypes.GetContentType(nombre);
                return File(stream, contentType, nombreOriginal);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Fills every dropdown the Reparto view uses. Calls run one after another, so the first
        /// failure stops the rest and the later lists stay missing.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarTipoPension();
            await CargarTipoTramite();
            await CargarEstadoPrestacion();
            await CargarTipoSolicitante();
            await CargarEstadoPrestacionReparto();
        }

        [HttpGet]
        public async Task<IActionResult> Reparto()
        {
            var model = new PEFiltroReparto();
            try
            {
                // The GET only prepares the lists; the filter model starts empty and no search
                // runs.
                await CargarListas();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(model);
        }

        [HttpPost]
        public async Task<IActionResult> Reparto(PEFiltroReparto filtro)
        {
            try
            {
                await CargarListas();

                // The search result replaces FiltroLista on the posted model, so the view shows
                // the results together with the filter values the user sent.
                filtro.FiltroLista = await _prestacionOTPrc.CargarFiltroRepartoApi(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones, string usuarioAsig)
        {
            try
            {
                var mensajeError = await _prestacionOTPrc.AsignarMasivo(prestaciones, usuarioAsig);

                // Only an exact empty string counts as success; any other value is sent back as
                // the error text with status 0.
                if (mensajeError == "")
                    return Json(new Modelo.JSONResponse<int>(1));
                else
                    return Json(new Modelo.JSONResponse<int, string>(0, mensajeError));
            }
            catch (ApplicationException e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoCuotaParte(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                // The quota-share record is read by benefit code alone. Its CP* fields describe
                // the one file that this action serves.
                var modelo = await _prestacionOTPrc.ObtenerCoutasPartes(codPrestacion);

                // All three file fields must be non-blank before storage is touched.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.CPNomArchivoOriginal) || string.IsNullOrWhiteSpace(modelo.CPNombreArchivo) || string.IsNullOrWhiteSpace(modelo.CPRuta))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                var serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.CPRuta, modelo.CPNombreArchivo);
                string contentType = MimeTypes.GetContentType(modelo.CPNombreArchivo);
                return File(stream, contentType, modelo.CPNomArchivoOriginal);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoAARecurso(decimal codRecurso, decimal codEntidad)
        {
            try
            {
                // When modelo is null, the null-conditional CODPRESOTACTO leaves the act code
                // empty in the error message instead of throwing.
                var modelo = await _prestacionOTPrc.SeleccionarOTRecurso(codRecurso);
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el recurso asociado al acto administrativo con código {modelo?.CODPRESOTACTO}");

                var serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception e)
            {
                // The message comes from Comun.Util.ObtenerCadenaMensajeException instead of
                // e.Message alone.
                var mensaje = Comun.Util.ObtenerCadenaMensajeException(e);
                return Content("Error: " + mensaje);
            }
        }

        [HttpGet]
        public async Task<JsonResult> CargarHistoriaSalarialView(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);

                // Only the HistoriaSalarialLista part of the consolidated model is sent, reshaped
                // by ConvertirHistoriaSalarial.
                var historiaSalarialLista = await _prestacionPensionPrc.ObtenerModeloHistoriaSalConsolidadaViewModelApi(codPrestacion, codEntidad);
                return Json(new Modelo.JSONResponse<int, object>(1, ConvertirHistoriaSalarial(historiaSalarialLista.HistoriaSalarialLista)));

            }
            catch (Exception e)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(new Modelo.JSONResponse<string>(e.Message));
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoRespuestaCuotaParte(decimal codPrestacion, decimal codFondo, decimal codEntidad)
        {
            try
            {
                // Picks the first quota share whose fund matches codFondo. A null result from
                // ObtenerCoutasPartes makes .Lista throw, which ends in the error content.
                var cuotasPartes = await _prestacionOTPrc.ObtenerCoutasPartes(codPrestacion);
                var modelo = cuotasPartes.Lista.FirstOrDefault(x => x.CODFONDO == codFondo);

                if (modelo == null || string.IsNullOrWhiteSpace(modelo.SOPORTENOMBREORIGINAL) || string.IsNullOrWhiteSpace(modelo.SOPORTENOMBRE) || string.IsNullOrWhiteSpace(modelo.SOPORTERUTA))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                var serviceNas = new RepositorioNAS(Motor);
                // The stream is fetched by benefit, fund, the "PensionOT" label and the
                // PensionProyecto folder. SOPORTERUTA is only checked for being non-blank, not
                // used as the path.
                var stream = serviceNas.DescargarDocumentoCuotaParte(codPrestacion, codFondo, "PensionOT", EnumPECarpeta.PensionProyecto, modelo.SOPORTENOMBRE);
                string contentType = MimeTypes.GetContentType(modelo.SOPORTENOMBRE);
                return File(stream, contentType, modelo.SOPORTENOMBREORIGINAL);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Maps each salary-history row to an anonymous object with camel-cased names for the
        /// client script; the input list order is kept.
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
                fechaini = item.FechaFin?.ToString("dd")
            });
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoSilencio(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                var _prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                var modelo = await _prestacionPensionPrc.ObtenerSilencioAdmonCuotaparte(codPrestacion);

                // This record has no original-name field in use, so the stored NOMBREARCHIVO is
                // also the name offered to the browser.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTAARCHIVO))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                var serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.RUTAARCHIVO, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);
                return File(stream, contentType, modelo.NOMBREARCHIVO);
            }
            catch (Exception e)
            {
                return Content("Error: " + e.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> ConsultarPrestacionesRegistraduria(string[] prestaciones)
        {
            try
            {
                await _registraduriaPrc.ActualizarConsultaPrestaciones(prestaciones, EnumTipoPrestacionConsulta.RegistraduriaOT);
                return Json(new Modelo.JSONResponse<bool, string>(true, "Consulta al servicio de registraduría realizada con éxito."));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<bool, string>(false, e.Message));
            }
        }

        [HttpGet]
        public async Task<IActionResult> ReversoPrestacionPensionOT(decimal codReversoNomina)
        {
            var modelo = new ReversoProcesoPensionViewModel();
            try
            {
                modelo = await _prestacionOTPrc.ReversoPension(codReversoNomina);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(modelo);
        }

        [HttpGet]
        public async Task<IActionResult> VerObservaciones(decimal CodPrestacion)
        {
            var modelo = new List<ObservacionReversarNomina>();
            try
            {
                modelo = await _prestacionOTPrc.ConsultarListaObservacionesNomina(CodPrestacion);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return PartialView("_ListaObservacionesReversoOT", modelo);
        }

        /// <summary>
        /// Downloads the document attached to a payroll reversal. The folder comes from the
        /// reversal code, the "ReversoNomina" label and the ReversoNomina folder value.
        /// </summary>
        public async Task<IActionResult> CargarDocumentoNominaReveso(decimal codReversoNomina)
        {
            try
            {
                var modelo = await _prestacionOTPrc.ObtenerDocReversoNomina(codReversoNomina);
                if (modelo == null) throw new ApplicationException("No se encontró documento");

                var _prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
                var stream = _prestacionDocumentoNasPrc.DescargarDocumentoPrestacion(codReversoNomina, "ReversoNomina", EnumPECarpeta_TO.ReversoNomina, modelo.NOMBRE);
                string contentType = MimeTypes.GetContentType(modelo.NOMBRE);

                return File(stream, contentType, modelo.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            // On any failure the message is registered with AgregarMensaje and the action returns
            // null instead of a file.
            return null;
        }

        [HttpPost]
        public async Task<JsonResult> DevolverNominaReverso()
        {
            try
            {
                if (Request.Form.Files.Count > 0)
                {
                    var filesNR = Request.Form.Files;
                    var fileNR = filesNR[0];
                    // The limit is 5,120,000 bytes. A larger first file is rejected before any
                    // reversal is recorded.
                    if (fileNR.Length > 5120000)
                        return Json(new Modelo.JSONResponse<int, string>(0, "No puede cargar un archivo cuyo peso supera los 5 Mb"));
                }

                // Convert.ToDecimal throws on a missing or non-numeric value, and the catch
                // returns that as status 0.
                decimal codReversoNomina = Convert.ToDecimal(Request.Form["codReversoNomina"]);
                string observacion = Convert.ToString(Request.Form["observacion"]);

                if (string.IsNullOrEmpty(observacion))
                    throw new ApplicationException("La observación no puede ir vacía.");

                // The return step runs before the upload and gives a new reversal code. The file
                // is named and stored under that new code, not the one posted.
                decimal codReversoNominaNue = _prestacionOTPrc.DevolverNominaReverso(codReversoNomina, observacion);

                // With no file attached, the reversal is already recorded and the action ends
                // successfully.
                if (Request.Form.Files.Count == 0)
                    return Json(new Modelo.JSONResponse<int>(1));

                string nombreActual = "";
                var files = Request.Form.Files;
                var file = files[0];
                var userAgent = Request.Headers["User-Agent"].ToString();
                // Old Internet Explorer sends the full client path as the file name, so only the
                // last segment is kept. Example: "C:\docs\acta.pdf" becomes "acta.pdf".
                if (userAgent.Contains("Trident") || userAgent.Contains("MSIE"))
                {
                    string[] testfiles = file.FileName.Split(new char[] { '\\' });
                    nombreActual = testfiles[testfiles.Length - 1];
                }
                else
                {
                    nombreActual = file.FileName;
                }

                string nuevoNombre = _prestacionOTPrc.ObtenerNombreArchivoReverso(nombreActual, codReversoNominaNue);

                var documentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
                // The upload is stored before its metadata is saved; if GuardarDocReversoNom then
                // fails, the stored file remains without a record.
                documentoNasPrc.CargarDocumentoPrestacion(codReversoNominaNue, "ReversoNomina", EnumPECarpeta_TO.ReversoNomina, file.OpenReadStream(), nuevoNombre);

                // Records the generated stored name, the user's original name and the
                // ReversoNomina folder name against the new reversal code.
                _prestacionOTPrc.GuardarDocReversoNom(codReversoNominaNue, nuevoNombre, nombreActual, EnumPESharepointCarpeta.ReversoNomina.ToString());

                return Json(new Modelo.JSONResponse<int>(1));
            }
            catch (Exception e)
            {
                return Json(new Modelo.JSONResponse<int, string>(0, e.Message));
            }

        }

    }
}
