/*
 * Serves the web screens and AJAX endpoints for auxilio benefit cases. These cover case search and
 * distribution filters, the case file view, grading of document criteria, approving or returning
 * the liquidation and administrative-act steps, observations, file downloads from the NAS
 * repository, bulk assignment of cases to a user, and a registry lookup. Each action hands its
 * work to process objects built from the shared Motor. Each action reports failures in one of
 * three ways: page views add a message and still render, JSON endpoints return an estado flag with
 * a mensaje, and downloads return plain "Error:" text. Step transitions run only after their
 * document checks pass, and screens with dropdowns load their lists first.
 */
using System;
using System.Linq;
using FendaNo.Comun;
using FendaNo.Modelo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.FM;
using System.IO;
using FendaNo.Comun.Enums;


using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Routes every action under the PE area and requires the GalbedexAuthorization policy for all
    /// of them.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AuxiliosController : FendaNo.Web.Controllers.BaseController
    {
        /// <summary>
        /// Used by almost every action for queries, validation data, observations and state changes
        /// of auxilio cases.
        /// </summary>
        private readonly PrestacionAuxilioPrc _prestacionAuxilioPrc;
        /// <summary>
        /// Used only by ConsultarPrestacionesRegistraduria.
        /// </summary>
        private readonly RegistraduriaServicioPrc _registraduriaPrc;
        private readonly EscalamientoPrc _escalamientoPrc;
        /// <summary>
        /// The process objects are created in the constructor and share the Motor received from
        /// dependency injection, which the base controller also keeps.
        /// </summary>
        public AuxiliosController(Motor motor) : base(motor)
        {
            _prestacionAuxilioPrc = new PrestacionAuxilioPrc(motor);
            _registraduriaPrc = new RegistraduriaServicioPrc(motor);
            _escalamientoPrc = new EscalamientoPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // An empty filter model is rendered on first load, so no search runs until the form is
            // posted.
            var model = new AuxiliosFiltroViewModel();
            try
            {

                await CargarListas();
                this.ViewBag.EsCoordinador = await _prestacionAuxilioPrc.EsCoordinador();
                // The flag is true only when the configuration read for key RNEC_PAUXH returns
                // exactly "S". Any other value, including the "N" passed as the second argument,
                // leaves it false.
                this.ViewBag.RegistraduriaActiva = (Motor.LeerConfiguracion2("RNEC_PAUXH", "N") == "S");
            }
            catch (Exception ex)
            {
                // A failure while loading lists or flags does not block the page; the empty model
                // is still rendered with the error message added.
                this.AgregarMensaje(ex);
            }
            return View(model);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(AuxiliosFiltroViewModel filtro)
        {
            try
            {
                await CargarListas();
                this.ViewBag.EsCoordinador = await _prestacionAuxilioPrc.EsCoordinador();
                // The posted model holds both the criteria and the results, so the result list is
                // stored back on it and the same object is rendered again.
                filtro.FiltroLista = await _prestacionAuxilioPrc.CargarFiltroAuxiliosAsyncAPI(filtro);
                // Total and Cantidad both receive the count of the loaded rows, so here they are
                // always equal.
                this.ViewBag.Total = filtro.FiltroLista.Count();
                this.ViewBag.Cantidad = filtro.FiltroLista.Count();
                this.ViewBag.RegistraduriaActiva = (Motor.LeerConfiguracion2("RNEC_PAUXH", "N") == "S");
                
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            // The posted filter is returned even after an error, so the criteria the user typed
            // stay in the form.
            return View(filtro);
        }

        [HttpGet]
        public async Task<IActionResult> DetalleExpediente(decimal codPrestacion, decimal codEntidad)
        {
            var modelo = new SolicitudAuxilio_M();
            try
            {
                // A code of zero or less is rejected before any API call. The exception is caught
                // below, and the page renders an empty SolicitudAuxilio_M with the message.
                // codEntidad is not checked.
                if (codPrestacion <= 0)
                {
                    throw new Exception("El código de prestación solicitado no es válido. Por favor, intente nuevamente.");
                }
                modelo = await _prestacionAuxilioPrc.CargarExpedienteAuxilioAPI(codPrestacion, codEntidad);
                var esCoordinador = await _prestacionAuxilioPrc.EsCoordinador();
                // Example: a coordinator gets true whoever is assigned. A non-coordinator gets
                // true only when UsuarioAsignado equals the current Motor user. Otherwise the
                // value is false, and EsConsultor below becomes true.
                var esUsuarioAsignado = esCoordinador || modelo.UsuarioAsignado == this.Motor.Usuario;

                this.ViewBag.RegistraduriaActiva = (Motor.LeerConfiguracion2("RNEC_PAUXH", "N") == "S");
                ViewBag.EsCoordinador = esCoordinador;
                ViewBag.EsConsultor = !esUsuarioAsignado;
            }
            catch (Exception ex)
            {
                // If the failure happens after loading, the loaded model is still rendered; if it
                // happens before, the empty one is.
                this.AgregarMensaje(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public async Task<JsonResult> ActualizarCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor, decimal codEntidad)
        {
            try
            {
                // The checkbox boolean is stored as the "S"/"N" flag that the criteria use.
                await _prestacionAuxilioPrc.GuardarDocumentoCriterioApi(codPrestacion, codTipoDocumento, codCriterio, fase, valor ? "S" : "N", codEntidad);

                // Documents are reloaded after saving, so the answer reflects the stored state
                // rather than the request alone.
                var documentos = await _prestacionAuxilioPrc.CargarDocumentosAuxiliosApi(codPrestacion, codEntidad, fase);
                // Keeps only the document of this case and document type; the loaded list can hold
                // other types for the same phase.
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                // True only when every criterion of the matching documents has Cumple equal to
                // "S". A null or "N" makes it false; for example, criteria S, S, N give false.
                // With no matching document, All over an empty list gives true.
                var itemsCumplen = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));

                // This endpoint and the observation endpoints report estado as 1 or 0, while the
                // approval and return endpoints use true or false.
                return Json(new { estado = 1, itemsCumplen = itemsCumplen });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = 0, mensaje = mensaje });
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProceso(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // The document check runs only when configuration AUX_APRLIQ_VALDOC reads "S".
                var validarDocumentos = Motor.LeerConfiguracion2("AUX_APRLIQ_VALDOC", "S");
                if (validarDocumentos == "S")
                {
                    var documentos = await _prestacionAuxilioPrc.CargarDocumentosAuxiliosApi(codPrestacion, codEntidad, (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id);
                    // Any() is needed because All over an empty list is true, so a case with no
                    // documents is blocked. Each document must have EsValido set, and each
                    // criterion must have some Cumple value. Graded is enough; "S" is not
                    // required. Example: two documents, one with a criterion whose Cumple is null,
                    // gives false and the exception.
                    var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                }

                // Reached only after the optional check passes; a thrown ApplicationException
                // skips the state change and goes to the JSON error reply.
                await _prestacionAuxilioPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Aprobado, codEntidad);

                return Json(new { estado = true });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = false, mensaje = mensaje });
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProceso(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // The observation is checked first, before any configuration read or document
                // load, so an empty or blank obs fails fast.
                if (string.IsNullOrWhiteSpace(obs)) throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");

                // This key is separate from the approval one, so the checks for returning and for
                // approving can be switched independently.
                var validarDocumentos = Motor.LeerConfiguracion2("AUX_DEVLIQ_VALDOC", "S");
                if (validarDocumentos == "S")
                {
                    var documentos = await _prestacionAuxilioPrc.CargarDocumentosAuxiliosApi(codPrestacion, codEntidad, (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id);
                    var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario calificar todos los criterios de los documentos para continuar con el proceso.");
                }

                await _prestacionAuxilioPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Devuelto, codEntidad);
                return Json(new { estado = true });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = false, mensaje = mensaje });
            }
        }

        /// <summary>
        /// With no HTTP verb attribute, this action answers any method. On failure the partial view
        /// gets an empty list and MensajeError.
        /// </summary>
        public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion, decimal codEntidad)
        {
            var observaciones = new List<ObservacionPE>();
            try
            {
                observaciones = await _prestacionAuxilioPrc.CargarObservacionPEApi(codPrestacion, codEntidad);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                this.ViewBag.MensajeError = "No se pudo cargar el documento: " + mensaje;
            }
            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo)
        {
            try
            {
                // The bound model is passed as received; any validation happens in the process
                // layer.
                await _prestacionAuxilioPrc.InsertarObservacionPEApi(modelo);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = 0, mensaje = mensaje });
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumento(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            try
            {
                var documento = await _prestacionAuxilioPrc.BuscarDocumentoApi(codPrestacion, codTipoDocumento, codEntidad);
                // A missing record becomes a plain-text error through the catch, not a 404.
                if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);

                // The folder path is built from the case code. The "#0" format prints a whole
                // decimal without fractional digits; for example, 1234.00 becomes "1234".
                var ruta = $"Auxilios\\{codPrestacion:#0}\\{EnumPECarpeta.Entrada}";
                // The stream goes straight into the file result, which disposes it after writing
                // the response.
                Stream stream = serviceNas.DescargarDocumento(ruta, documento.NOMBRE);
                // The MIME type comes from the stored file name, while the browser is offered the
                // original upload name.
                var contentType = MimeTypes.GetContentType(documento.NOMBRE);

                return this.File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return this.Content($"Error: {mensaje}");
            }
        }

        [HttpPost]
        public async Task<JsonResult> AprobarProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // Unlike AprobarProceso, no configuration switch applies here: the document check
                // always runs, using the same phase and rule.
                var documentos = await _prestacionAuxilioPrc.CargarDocumentosAuxiliosApi(codPrestacion, codEntidad, (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id);
                var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");

                // This moves the administrative-act step rather than the liquidation step.
                await _prestacionAuxilioPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Aprobado, codEntidad);
                return Json(new { estado = true });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = false, mensaje = mensaje });
            }
        }

        [HttpPost]
        public async Task<JsonResult> DevolverProcesoAA(decimal codPrestacion, string obs, decimal codEntidad)
        {
            try
            {
                // The documents are checked before the observation, so when both fail the user
                // sees the document message.
                var documentos = await _prestacionAuxilioPrc.CargarDocumentosAuxiliosApi(codPrestacion, codEntidad, (decimal)FasesEnum.ValidacionLiquidacionGalbedex.Id);
                var itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");

                // A return requires a non-blank observation, as in DevolverProceso.
                if (string.IsNullOrWhiteSpace(obs)) throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");

                await _prestacionAuxilioPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Devuelto, codEntidad);
                return Json(new { estado = true });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = false, mensaje = mensaje });
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoAA(decimal codAuxilioActo, decimal codEntidad)
        {
            try
            {
                // A null record, or any blank among the original name, stored name and path,
                // becomes the same error message.
                var modelo = await _prestacionAuxilioPrc.SeleccionarAuxilioActoApi(codAuxilioActo, codEntidad);
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el acto administrativo de auxilios con código {codAuxilioActo}");

                RepositorioNAS serviceNas = new RepositorioNAS(this.Motor);

                // The stored RUTA is used as is, instead of building the path from codes as
                // VerDocumento does.
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                var contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return this.Content($"Error: {mensaje}");
            }
        }

        /// <summary>
        /// With no verb attribute, this action answers any method. It renders the
        /// _AuxilioDocumentoObs partial, which gets an empty object and MensajeError on failure.
        /// </summary>
        public async Task<ActionResult> CargarObservacionesEntidad(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            var observaciones = new AuxilioDocumentoObservacion();
            try
            {
                observaciones = await _prestacionAuxilioPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                this.ViewBag.MensajeError = "No se pudo cargar el documento: " + mensaje;
            }
            return PartialView("_AuxilioDocumentoObs", observaciones);
        }

        [HttpPost]
        public async Task<JsonResult> AgregarObservacionesEntidad(ObservacionDocumento modelo)
        {
            try
            {
                // Saves the observation for a single document; AgregarObservacionPEEntidad saves
                // observations for the whole case.
                await _prestacionAuxilioPrc.InsertarObservacionesApi(modelo);
                return Json(new { estado = 1 });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = 0, mensaje = mensaje });
            }
        }

        [HttpGet]
        public async Task<IActionResult> RepartoAuxilio()
        {
            // The distribution screen loads only its dropdowns on GET; the case list comes from
            // the POST.
            var model = new PEFiltroReparto();
            try
            {
                await CargarListas();
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(model);
        }

        [HttpPost]
        public async Task<IActionResult> RepartoAuxilio(PEFiltroReparto filtro)
        {
            try
            {
                await CargarListas();
                // Uses the distribution query, not the one from the Filtro screen, and fills the
                // list on the same posted model.
                filtro.FiltroLista = await _prestacionAuxilioPrc.CargarFiltroRepartoAuxiliosAsyncAPI(filtro);
                // Total and Cantidad are both the number of loaded rows.
                this.ViewBag.Total = filtro.FiltroLista.Count();
                this.ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                this.AgregarMensaje(ex);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones, string usuarioAsig)
        {
            try
            {
                // The process returns error text instead of throwing for assignment problems.
                var mensajeError = await _prestacionAuxilioPrc.AsignarMasivo(prestaciones, usuarioAsig);

                // Only an exact empty string counts as success. Any other return, null included,
                // is sent back as estado 0 with that text.
                if (mensajeError == "")
                {
                    return Json(new { estado = 1 });
                }
                else { return Json(new { estado = 0, mensaje = mensajeError }); }

            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = 0, mensaje = mensaje });
            }
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoEdicto(decimal codPrestacion, decimal codActo, decimal codEntidad)
        {
            try
            {
                string nombre = string.Empty;
                string nombreOriginal = string.Empty;
                // Looks up the notification record of the act; its edict file names are read from
                // it.
                var auxilioArchivo = await _prestacionAuxilioPrc.ObtenerNotificacionActoApi(codPrestacion, codActo, codEntidad);
                if (auxilioArchivo == null) throw new ApplicationException("No se encontró documento");
                nombre = auxilioArchivo.EDICTOARCHIVO;
                nombreOriginal = auxilioArchivo.EDICTOORIGINAL;
                RepositorioNAS serviceNas = new RepositorioNAS(Motor);

                // The path joins the folder name from PrestacionCarpetaEnum.Auxilio, the case
                // code, the Salida folder and the act code, each printed with default formatting.
                var ruta = $"{(PrestacionCarpetaEnum.Auxilio).Nombre}\\{codPrestacion}\\{EnumPECarpeta.Salida}\\{codActo}";

                // The stored edict name is used for the download, and the original edict name is
                // offered to the browser.
                Stream stream = serviceNas.DescargarDocumento(ruta, nombre);

                var contentType = MimeTypes.GetContentType(nombre);

                return this.File(stream, contentType, nombreOriginal);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return this.Content($"Error: {mensaje}");
            }

        }

        [HttpPost]
        public async Task<JsonResult> CargarPrestacionReconocida(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                // This placeholder is replaced at once by the API result.
                var prestacion = new PrestacionReconocidaXAuxilio();
                prestacion = await _prestacionAuxilioPrc.CargarPrestacionReconocidaApi(codPrestacion, codEntidad);

                // FechaRadicado is nullable. When it is empty, .Value throws
                // InvalidOperationException, and the catch returns estado false. The date text
                // follows the current culture's short date format.
                return Json(new { estado = true, tipoPrestacion = prestacion.TipoPrestacion, numRadicado = prestacion.NumRadicado, fechaRadicado = prestacion.FechaRadicado.Value.ToShortDateString() });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { estado = false, mensaje = mensaje });
            }
        }

        /// <summary>
        /// Fills the four dropdown sources one after another. Both filter screens call it before
        /// anything else, so the lists exist even when a later step fails.
        /// </summary>
        private async System.Threading.Tasks.Task CargarListas()
        {
            await CargarSubtipoPrestacion();
            await CargarEstadoPrestacion();
            await CargarTipoTramite();
            await CargarTipoSolicitante();
        }

        private async System.Threading.Tasks.Task CargarSubtipoPrestacion()
        {
            var listaBase = await this.CargarListaPE<TipoPrestacionAuxilio_MPE>();
            // Keeps only entries with a parent type code, so the dropdown shows subtypes and
            // leaves out top-level types.
            var lista = listaBase.Where(x => x.CODTIPOPRESTACIONPADRE.HasValue).ToList();
            // The value is CODTIPOPRESTACION and the text is TIPOPRESTACION; the view reads the
            // list under this ViewData key.
            ViewData["Aux_SubtipoPrestacionLista"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async System.Threading.Tasks.Task CargarEstadoPrestacion()
        {
            var lista = await this.CargarListaPE<EstadoPrestacionAuxilio_MPE>();
            // Se filtran los estados que se mostrarán en el filtro
            var filtroEstado = _prestacionAuxilioPrc.ListaFiltroEstados("PREAUXLIFIESDD");
            // States whose code is not in the configured list are dropped. If the list is empty,
            // the dropdown is empty.
            var listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
            ViewData["Aux_EstadoPrestacionLista"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        private async System.Threading.Tasks.Task CargarTipoTramite()
        {
            var lista = await this.CargarListaPE<TipoTramiteAuxilio_MPE>();
            // The value is CODTIPOTRAMITE and the text is TIPOTRAMITE.
            ViewData["Aux_TipoTramiteLista"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async System.Threading.Tasks.Task CargarTipoSolicitante()
        {
            var lista = await this.CargarListaPE<TipoSolicitante_MPE>();
            // The value is CODTIPOSOLICITANTE and the text is TIPOSOLICITANTE.
            ViewData["Aux_TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        [HttpGet]
        public async Task<ActionResult> VerDocumentoAARecurso(decimal codRecurso, decimal codEntidad)
        {
            try
            {
                // The lookup uses the appeal code, but the message reports the act code from the
                // record.
                var modelo = await _prestacionAuxilioPrc.SeleccionarAuxilioRecursoApi(codRecurso, codEntidad);
                // The null-conditional operator keeps the message from throwing when no record was
                // found; the act code is then printed empty.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el recurso asociado al acto administrativo con código {modelo?.CODAUXILIOACTO}");

                RepositorioNAS serviceNas = new RepositorioNAS(this.Motor);

                // As in VerDocumentoAA, the stored path and stored file name locate the file on
                // the NAS.
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                var contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return this.Content($"Error: {mensaje}");
            }
        }


        #region API Registraduría

        /// <summary>
        /// The selected case codes are forwarded as strings, tagged as auxilio cases for the
        /// registry process.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ConsultarPrestacionesRegistraduria(string[] prestaciones)
        {
            try
            {
                await _registraduriaPrc.ActualizarConsultaPrestaciones(prestaciones, EnumTipoPrestacionConsulta.Auxilio);
                return Json(new { estado = true, mensaje = $"Consulta al servicio de registraduría realizada con éxito." });
            }
            catch (Exception ex)
            {
                // This catch uses ex.Message directly instead of
                // Util.ObtenerCadenaMensajeException, so only the top exception's text is
                // returned.
                return Json(new { estado = false, mensaje = ex.Message });
            }
        }

        #endregion

    }
}
