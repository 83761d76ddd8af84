/*
 * Serves the MVC pages, JSON endpoints and file downloads for reviewing pension benefit files.
 * Most actions delegate to the shared PrestacionPensionPrc instance, then put lookup lists, flags
 * and counts in ViewBag or ViewData for the views. Approve and return actions first reload the
 * benefit's documents and require every document and criterion to be rated before moving the step
 * forward. Download actions fetch a metadata record, check its file name and path fields, and
 * stream the file from RepositorioNAS or PrestacionDocumentoNasPrc with a MIME type guessed from
 * the stored name. Errors become page messages, partial-view flags, JSON { success, message }
 * objects or a plain "Error: ..." text body, depending on the action.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action requires the "GalbedexAuthorization" policy. The controller is routed under the
    /// "PE" area.
    /// </summary>
    [Area("PE")]
    [Microsoft.AspNetCore.Authorization.Authorize(Policy = "GalbedexAuthorization")]
    public class PensionController : BaseController
    {
        /// <summary>
        /// Shared by most actions. Both helpers are built from the same Motor that the base
        /// controller receives.
        /// </summary>
        private readonly PrestacionPensionPrc _prestacionPensionPrc = null;
        /// <summary>
        /// Used only by ConsultarPrestacionesRegistraduria.
        /// </summary>
        private readonly RegistraduriaServicioPrc _registraduriaPrc = null;
        public PensionController(Motor motor) : base(motor)
        {
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _registraduriaPrc=new RegistraduriaServicioPrc(motor);
        }

        /// <summary>
        /// Renders the empty search form. The three select lists are loaded first, because the view
        /// reads them from ViewData.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            FiltroPensionViewModel modelo = new FiltroPensionViewModel();
            try
            {
                // Any failure here stops the later loads. The view is still returned with an empty
                // model and a message added through AgregarMensaje.
                await CargarTipoPension();
                await CargarEstadoPrestacion();
                await CargarTipoSolicitante();
                ViewBag.EsCoordinador = await _prestacionPensionPrc.EsCoordinador();
                // The view gets a boolean that is true only when the RNEC_PPENH setting reads "S".
                // "N" is passed as the second argument.
                ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PPENH", "N") == "S";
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
        /// Runs the search on the posted filter. The lists are reloaded because a POST re-renders
        /// the same view, which needs them again.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(FiltroPensionViewModel modelo)
        {
            try
            {
                // Stored as the raw setting string ("S", "N" or another value), not as a boolean
                // like the other flags.
                ViewBag.ActivarReversar = Motor.LeerConfiguracion2("ACTIREVERSONOM", "N");
                await CargarTipoPension();
                await CargarEstadoPrestacion();
                await CargarTipoSolicitante();
                // Fills modelo.FiltroLista in place. The count lines below depend on that list
                // being set.
                await _prestacionPensionPrc.CargarFiltroPensionApi(modelo);
                // Total and Cantidad both hold the full result count. If the search throws,
                // neither is set.
                ViewBag.Total = modelo.FiltroLista.Count();
                ViewBag.Cantidad = modelo.FiltroLista.Count();
                ViewBag.EsCoordinador = await _prestacionPensionPrc.EsCoordinador();
                ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PPENH", "N") == "S";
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
        /// Loads one benefit file for its detail page. The view learns whether the user is a
        /// coordinator and whether they may only consult the file.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> DetalleExpediente(decimal codPrestacion, decimal codEntidad)
        {
            // Starts with just CodPrestacion set, so on an error the view still gets the requested
            // code.
            var modelo = new SolicitudPrestacionPensionViewModel { CodPrestacion = codPrestacion };
            try
            {
                // A zero or negative code raises a plain Exception. The general catch below turns
                // it into a page message.
                if (codPrestacion <= 0)
                {
                    throw new Exception("El codigo de prestación no es válido. Por favor, intente nuevamente.");
                }
                modelo = await _prestacionPensionPrc.CargarExpedientePensionApi(codPrestacion,codEntidad);

                bool esCoordinador = await _prestacionPensionPrc.EsCoordinador();
                // Coordinators count as assigned to every file. Anyone else counts as assigned
                // only when the loaded UsuarioAsignado equals Motor.Usuario.
                bool esUsuarioAsignado = esCoordinador || modelo.UsuarioAsignado == Motor.Usuario;

                ViewBag.EsCoordinador = esCoordinador;
                // EsConsultor is true only for a user who is neither coordinator nor the assigned
                // user.
                ViewBag.EsConsultor = !esUsuarioAsignado;
                ViewBag.RegistraduriaActiva = Motor.LeerConfiguracion2("RNEC_PPENH", "N") == "S";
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
        /// Saves one criterion mark for one document type, then tells the caller whether all
        /// criteria for that type now pass.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> ActualizarCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool valor,decimal codEntidad)
        {
            try
            {
                // The boolean is stored as "S" for true and "N" for false.
                await _prestacionPensionPrc.GuardarDocumentoCriterioApi(codPrestacion, codTipoDocumento, codCriterio, fase, valor ? "S" : "N",codEntidad);
                var documentos = await _prestacionPensionPrc.CargarDocumentosPensionApi(codPrestacion,codEntidad);
                // The reloaded list is narrowed to the given benefit and document type, so only
                // that type decides the answer.
                documentos = documentos.Where(x => x.CodPrestacion.Equals(codPrestacion) && x.CodTipoDocumento.Equals(codTipoDocumento)).ToList();
                // A criterion passes only when Cumple is exactly "S". For example, criteria marked
                // "S", "S" and null give false. An empty filtered list gives true, because All
                // over no items is true.
                var itemsCumplen = documentos.All(x => x.Criterios.All(a => a.Cumple != null && a.Cumple.Equals("S")));

                return Json(new { success = itemsCumplen });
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

        /// <summary>
        /// Approves the current step and moves the benefit and its settlement on with
        /// EnumEstadoPaso.Aprobado.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> AprobarProceso(decimal codPrestacion,string obs,decimal codEntidad)
        {
            try
            {
                // Document validation runs unless the PEN_APRLIQ_VALDOC setting reads something
                // other than "S". "S" is passed as the second argument.
                string validarDocumentos = Motor.LeerConfiguracion2("PEN_APRLIQ_VALDOC", "S");
                if (validarDocumentos == "S")
                {
                    var documentos = await _prestacionPensionPrc.CargarDocumentosPensionApi(codPrestacion,codEntidad);
                    
                    // This counts as "rated", not "approved". Each document needs a non-null
                    // EsValido and each criterion a non-null Cumple, whatever the value. An empty
                    // list fails because of Any(). So three documents with one unrated criterion
                    // fail, and three fully rated documents with some "N" marks pass.
                    bool itemsCumplen = documentos.Any()&&documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");
                }
                await _prestacionPensionPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Aprobado,codEntidad);

                return Json(new { success = true });
            }
            catch (Exception ex)
            {
                // The message comes from Util.ObtenerCadenaMensajeException, not ex.Message. The
                // approve/return pair for the settlement step uses this helper, while the AA
                // variants use ex.Message.
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { success = false, message = mensaje });
            }
        }
        
        /// <summary>
        /// Returns the step with EnumEstadoPaso.Devuelto. An observation is required.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> DevolverProceso(decimal codPrestacion, string obs,decimal codEntidad) 
        {
            try
            {
                // The observation is checked before any documents are loaded, so an empty note
                // fails fast. The document rule is checked second.
                if(string.IsNullOrWhiteSpace(obs)) throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");

                // Uses its own setting, PEN_DEVLIQ_VALDOC, so validation for returns can be
                // switched apart from approvals.
                string validarDocumentos = Motor.LeerConfiguracion2("PEN_DEVLIQ_VALDOC", "S");
                if(validarDocumentos=="S")
                {
                    var documentos = await _prestacionPensionPrc.CargarDocumentosPensionApi(codPrestacion,codEntidad);

                    bool itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                    if (!itemsCumplen) throw new ApplicationException("Es necesario calificar todos los criterios de los documentos para continuar con el proceso.");
                }
                await _prestacionPensionPrc.GestionarSolicitudYLiquidacionApi(codPrestacion, obs, EnumEstadoPaso.Devuelto,codEntidad);

                return Json(new { success = true });
            }
            catch (Exception ex)
            {
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Json(new { success = false, message = mensaje });
            }
        }
        /// <summary>
        /// Returns the observation list partial for a benefit. On failure it renders the same
        /// partial with an empty list and ViewBag.MensajeError set.
        /// </summary>
        public async Task<ActionResult> CargarObservacionPEEntidad(decimal codPrestacion,decimal codEntidad)
        {
            var observaciones = new List<ObservacionPE>();
            try
            {
                // Builds a separate PrestacionPensionPrc rather than using the shared field. Both
                // are built from the same Motor.
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                observaciones = await prestacionPensionPrc.CargarObservacionPEApi(codPrestacion,codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_PrestacionObservacionDet", observaciones);
        }

        /// <summary>
        /// Saves a new observation from the bound model. The client gets success 1 or 0, with the
        /// exception text on failure.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> AgregarObservacionPEEntidad(ObservacionPE modelo)
        {
            try
            {
                PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor);
                await prestacionPensionPrc.InsertarObservacionPEApi(modelo);
                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message });
            }
        }

        /// <summary>
        /// Streams a supporting document of a benefit back under its original upload name.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumento(decimal codPrestacion, decimal codTipoDocumento, decimal codEntidad)
        {
            try
            {
                PrestacionDocPension_MPE documento = await _prestacionPensionPrc.BuscarDocumentoApi(codPrestacion, codTipoDocumento, codEntidad);
                // A missing record becomes an ApplicationException. The catch below shows it as
                // plain text, not as a file.
                if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");


                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                // The folder is Pension\<code>\<folder enum name>. The "#0" format drops
                // fractional digits, so 1234.00 becomes "1234". The file is looked up by the
                // stored NOMBRE, while NOMBREORIGINAL is only the name offered to the browser.
                string ruta = $"Pension\\{codPrestacion.ToString("#0")}\\{EnumPECarpeta.Documentos}";
                var stream = serviceNas.DescargarDocumento(ruta, documento.NOMBRE);
                // The content type is taken from the stored name's extension, not from the
                // original name.
                string contentType = MimeTypes.GetContentType(documento.NOMBRE);
                return File(stream, contentType, documento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Approves the administrative-act step with the same document-rating rule as
        /// AprobarProceso. Here no setting can turn the check off.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> AprobarProcesoAA(decimal codPrestacion,string obs,decimal codEntidad)
        {
            try
            {
                var documentos = await _prestacionPensionPrc.CargarDocumentosPensionApi(codPrestacion,codEntidad);
                bool itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");

                // The step change goes through GestionarActoAdministrativoApi, not the settlement
                // method used by AprobarProceso.
                await _prestacionPensionPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Aprobado,codEntidad);
                return Json(new { success = true });
            }
            catch(Exception ex)
            {
                return Json(new { success = false, message = ex.Message});
            }
        }

        /// <summary>
        /// Returns the administrative-act step. Unlike DevolverProceso, the documents are checked
        /// before the observation, so a user with both problems sees the document message first.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> DevolverProcesoAA(decimal codPrestacion, string obs,decimal codEntidad)
        {
            try
            {
                var documentos = await _prestacionPensionPrc.CargarDocumentosPensionApi(codPrestacion,codEntidad);

                bool itemsCumplen = documentos.Any() && documentos.All(x => x.EsValido != null && x.Criterios.All(a => a.Cumple != null));
                if (!itemsCumplen) throw new ApplicationException("Es necesario aprobar todos los criterios de los documentos para continuar con el proceso.");

                if (string.IsNullOrWhiteSpace(obs)) throw new ApplicationException("El campo observación es requerido en caso de devolución de la prestación");

                await _prestacionPensionPrc.GestionarActoAdministrativoApi(codPrestacion, obs, EnumEstadoPaso.Devuelto,codEntidad);

                return Json(new { success = true });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
        }

        /// <summary>
        /// Downloads the administrative act file for a benefit, using the folder and stored name
        /// saved on the act record.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoAA(decimal codPrestacion, decimal codPensionActo, decimal codEntidad)
        {
            try
            {
                PensionActo_MPE modelo = await _prestacionPensionPrc.SeleccionarPensionActoApi(codPrestacion, codPensionActo, codEntidad);
                // The original name, stored name and path must all be non-blank. Any blank field,
                // or a missing record, raises one shared error.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el acto administrativo de auxilios con código {codPensionActo}");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the per-document observation partial. On failure it renders an empty
        /// PensionDocumentoObservacion and sets ViewBag.MensajeError.
        /// </summary>
        public async Task<ActionResult> CargarObservacionesEntidad(decimal codPrestacion, decimal codTipoDocumento,decimal codEntidad)
        {
            PensionDocumentoObservacion observaciones = new PensionDocumentoObservacion();

            try
            {
                observaciones =await _prestacionPensionPrc.CargarObservacionesApi(codPrestacion, codTipoDocumento, codEntidad);
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PensionDocumentoObs", observaciones);
        }
        /// <summary>
        /// Saves a document observation and answers with success 1, or with success 0 and the
        /// exception message.
        /// </summary>
        [HttpPost]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> AgregarObservacionesEntidad(ObservacionDocumento modelo)
        {
            try
            {
                await _prestacionPensionPrc.InsertarObservacionesApi(modelo);

                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message});
            }
        }

        /// <summary>
        /// Returns the consolidated salary history as JSON. On success it sends success 1 and a
        /// flattened list of rows.
        /// </summary>
        [HttpGet]
        public async Task<Microsoft.AspNetCore.Mvc.JsonResult> CargarHistoriaSalarialView(decimal codPrestacion,decimal codEntidad)
        {
            try
            {
                HistoriaSalConsolidadaViewModel historiaSalarialLista = await _prestacionPensionPrc.ObtenerModeloHistoriaSalConsolidadaViewModelApi(codPrestacion,codEntidad);
                return Json(new { success = 1, model = ConvertirHistoriaSalarial(historiaSalarialLista.HistoriaSalarialLista) });
            }
            catch (Exception ex)
            {
                // On failure the status is set to 500 before the JSON body is written, so client
                // error handlers fire. The body then has only message, with no success field.
                HttpContext.Response.StatusCode = (int)System.Net.HttpStatusCode.InternalServerError;
                return Json(new { message = ex.Message });
            }
        }
        /// <summary>
        /// Fills the five select lists that the distribution page needs. If one load fails, the
        /// later ones are skipped.
        /// </summary>
        private async Task CargarListas()
        {
            await CargarTipoPension();
            await CargarTipoTramite();
            await CargarEstadoPrestacion();
            await CargarTipoSolicitante();
            await CargarEstadoPrestacionReparto();
        }
        /// <summary>
        /// Shows the empty distribution filter with its lists loaded.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> RepartoPension()
        {
            PEFiltroReparto model = new PEFiltroReparto();
            try
            {
                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(model);
        }
        /// <summary>
        /// Runs the distribution search. Unlike Filtro, it assigns the result list from the return
        /// value.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> RepartoPension(PEFiltroReparto filtro)
        {
            try
            {
                await CargarListas();
                filtro.FiltroLista = await _prestacionPensionPrc.CargarFiltroRepartoPensionApi(filtro);
                // Both counts hold the full result size. They stay unset if the search throws.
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
        /// Assigns many benefits to one user in a single call.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AsignarUsuarios(List<string> prestaciones,string usuarioAsig)
        {
            try
            {
                string mensajeError = await _prestacionPensionPrc.AsignarMasivo(prestaciones, usuarioAsig);
                // Only an exactly empty string means success. Any other text, null included, is
                // sent back as a failure with that text as the message.
                if(mensajeError == "")
                    return Json(new { success = 1 });

                return Json(new { success = 0, message = mensajeError });
            }
            catch (ApplicationException ex)
            {
                return Json(new  {success = 0, message = ex.Message }); 
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, message = ex.Message }); 
            }
        }

        /// <summary>
        /// Turns each salary history row into an anonymous object with the listed properties, so
        /// the JSON holds only these fields.
        /// </summary>
        private object ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {
            return historia.ConvertAll(item => new  
            {
                item.CodHistoriaSalarial,
                item.CodEntidad,
                item.Periodo, 
                item.Mes,
                item.Entidad, 
                item.CodConcepto, 
                item.Concepto, 
                item.Valor, 
                item.FechaFin, 
                item.FechaIni, 
                item.TipoConcepto, 
                item.Tipo, 
                item.Estado, 
                item.CodEstadoHistoriaSal, 
                item.ValorTexto, 
                item.MesLetras, 
                FechaPagofin=$"{item.FechaFin:dd}"               
            });
        }

        /// <summary>
        /// Downloads the edict file of a notification tied to a benefit act.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoEdicto(decimal codPrestacion, decimal codActo, decimal codEntidad)
        {
            try
            {
                string nombre = string.Empty;
                string nombreOriginal = string.Empty;
                var pensionArchivo = await _prestacionPensionPrc.ObtenerNotificacionActoApi(codPrestacion, codActo, codEntidad);
                if (pensionArchivo == null)
                    throw new ApplicationException("No se encontró documento");

                // The stored edict name locates the file, and the edict's original name is what
                // the browser receives.
                nombre = pensionArchivo.EDICTOARCHIVO;
                nombreOriginal = pensionArchivo.EDICTOORIGINAL;

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                // The path is built from the Pension folder name, the benefit code, the
                // Notificaciones folder and the act code. Here codPrestacion is formatted without
                // "#0", so its decimal scale shows as received.
                string ruta = $"{PrestacionCarpetaEnum.Pension.Nombre}\\{codPrestacion}\\{EnumPECarpeta.Notificaciones}\\{codActo}";

                var stream = serviceNas.DescargarDocumento(ruta, nombre);
                string contentType = MimeTypes.GetContentType(nombre);
                return File(stream, contentType, nombreOriginal);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Each Cargar* helper below fetches one catalogue through CargarListaPE and stores a
        /// SelectList under a fixed ViewData key. It uses the code column as the value and the name
        /// column as the text.
        /// </summary>
        private async Task CargarTipoPension()
        {
            IEnumerable<TipoPension_MPE> lista = await this.CargarListaPE<TipoPension_MPE>();
            ViewData["TipoPensionLista"] = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(lista, "CODTIPOPENSION", "TIPOPENSION");
        }

        //Tipo de tramite
        private async Task CargarTipoTramite()
        {
            IEnumerable<TipoTramitePension_MPE> lista = await this.CargarListaPE<TipoTramitePension_MPE>();
            ViewData["TipoTramiteLista"] = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(lista, "CODTIPOTRAMITEPENSION", "TIPOTRAMITEPENSION");
        }

        private async Task CargarEstadoPrestacion()
        {
            IEnumerable<EstadoPrestacionPension_MPE> lista = await this.CargarListaPE<EstadoPrestacionPension_MPE>();
            ViewData["EstadoPrestacionLista"] = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(lista, "CODESTADOPRESTACIONPENSION", "ESTADOPRESTACIONPENSION");
        }
        /// <summary>
        /// Builds the status list for the distribution page from only the statuses named in
        /// configuration.
        /// </summary>
        private async Task CargarEstadoPrestacionReparto()
        {
            IEnumerable<EstadoPrestacionPension_MPE> lista = await this.CargarListaPE<EstadoPrestacionPension_MPE>();
            // The alias value is split on commas and each part converted to a decimal. For
            // example, "2,5,9" gives [2, 5, 9]. With "0" passed as the third argument, the list is
            // likely to match no status. A non-numeric part throws, and the calling action shows
            // that as a page message.
            List<decimal> filtroEstado = Motor.LeerAliasNumeroDet("PREPENCONF", "PREPENLIFIESRE", "0").Split(",").Select(x => Convert.ToDecimal(x)).ToList();
            // Keeps catalogue order, not the order of codes in the setting.
            List<EstadoPrestacionPension_MPE> listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACIONPENSION)).ToList();
            ViewData["EstadoPrestacionRepartoLista"] = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(listaEstado, "CODESTADOPRESTACIONPENSION", "ESTADOPRESTACIONPENSION");
        }

        private async Task CargarTipoSolicitante()
        {
            IEnumerable<TipoSolicitante_MPE> lista = await this.CargarListaPE<TipoSolicitante_MPE>();
            ViewData["TipoSolicitanteLista"] = new Microsoft.AspNetCore.Mvc.Rendering.SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        /// <summary>
        /// Downloads the cuota parte file attached to the benefit, using the path and names stored
        /// on the cuota parte details.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoCuotaParte(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                // The lookup uses only codPrestacion. codEntidad plays no part in this method.
                CuotasPartesDet modelo = await _prestacionPensionPrc.ObtenerCoutasPartes(codPrestacion);

                // Original name, stored name and path must all be non-blank before the download is
                // tried.
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.CPNomArchivoOriginal) || string.IsNullOrWhiteSpace(modelo.CPNombreArchivo) || string.IsNullOrWhiteSpace(modelo.CPRuta))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.CPRuta, modelo.CPNombreArchivo);
                string contentType = MimeTypes.GetContentType(modelo.CPNombreArchivo);

                return File(stream, contentType, modelo.CPNomArchivoOriginal);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Downloads the appeal file filed against an administrative act, found by the appeal code
        /// alone.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoAARecurso(decimal codRecurso, decimal codEntidad)
        {
            try
            {
                PensionRecurso_MPE modelo  = await _prestacionPensionPrc.SeleccionarPensionRecurso(codRecurso);
                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVOORIGINAL) || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTA))
                    throw new ApplicationException($"No fue posible cargar el recurso asociado al acto administrativo con código {modelo?.CODPENSIONACTO}");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.RUTA, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                return File(stream, contentType, modelo.NOMBREARCHIVOORIGINAL);
            }
            catch (Exception ex)
            {
                // Like the approve and return pair, this builds the message with
                // Util.ObtenerCadenaMensajeException instead of ex.Message.
                string mensaje = Util.ObtenerCadenaMensajeException(ex);
                return Content("Error: " + mensaje);
            }
        }

        /// <summary>
        /// Downloads a fund's reply document for a benefit's cuota parte.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoRespuestaCuotaParte(decimal codPrestacion, decimal codFondo, decimal codEntidad)
        {
            try
            {
                CuotasPartesDet cuotasPartes = await _prestacionPensionPrc.ObtenerCoutasPartes(codPrestacion);
                // Takes the first entry whose CODFONDO matches. If several entries share a fund
                // code, only the first is served.
                CuotasPartes_M modelo = cuotasPartes.Lista.FirstOrDefault(x => x.CODFONDO == codFondo );

                if (modelo == null || string.IsNullOrWhiteSpace(modelo.SOPORTENOMBREORIGINAL) || string.IsNullOrWhiteSpace(modelo.SOPORTENOMBRE) || string.IsNullOrWhiteSpace(modelo.SOPORTERUTA))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                // The stream is located from the benefit code, fund code, "Pension" and the
                // CuotasPartes folder plus the stored name. SOPORTERUTA is checked above but not
                // passed here.
                var stream = serviceNas.DescargarDocumentoCuotaParte(codPrestacion,codFondo, "Pension", EnumPECarpeta.CuotasPartes, modelo.SOPORTENOMBRE);
                string contentType = MimeTypes.GetContentType(modelo.SOPORTENOMBRE);

                return File(stream, contentType, modelo.SOPORTENOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Downloads the administrative silence document for a benefit.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> VerDocumentoSilencio(decimal codPrestacion, decimal codEntidad)
        {
            try
            {
                PensionSilencioAdmin_MPE modelo = await _prestacionPensionPrc.ObtenerSilencioAdmonCuotaparte(codPrestacion);

                if (modelo == null || string.IsNullOrWhiteSpace(modelo.NOMBREARCHIVO) || string.IsNullOrWhiteSpace(modelo.RUTAARCHIVO))
                    throw new ApplicationException("No fue posible cargar el archivo de cuota parte");

                RepositorioNAS serviceNas = new RepositorioNAS(Motor);
                var stream = serviceNas.DescargarDocumento(modelo.RUTAARCHIVO, modelo.NOMBREARCHIVO);
                string contentType = MimeTypes.GetContentType(modelo.NOMBREARCHIVO);

                // The stored NOMBREARCHIVO doubles as the download name, because this record is
                // read only for a stored name and path.
                return File(stream, contentType, modelo.NOMBREARCHIVO);
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the chosen benefit codes to the registry lookup as pension benefits, and reports
        /// success or the exception text as JSON.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> ConsultarPrestacionesRegistraduria(string[] prestaciones)
        {
            try
            {
                await _registraduriaPrc.ActualizarConsultaPrestaciones(prestaciones,EnumTipoPrestacionConsulta.Pension);
                return Json(new { success = true, message = "Consulta al servicio de registraduría realizada con éxito." });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message});
            }
        }
        
        /// <summary>
        /// Tells the page whether to show a configured message for pensions that have an initial or
        /// employer-chosen pension type.
        /// </summary>
        [HttpGet]
        public async Task<JsonResult> ObtenerMensajePensionInicial(decimal codPrestacion)
        {
            try
            {
                var prestacionPension = await _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);
                // PRESTR_HAB lists the enabled pension type codes, separated by commas. "10" is
                // passed as the second argument. For example, "10,12" gives [10, 12].
                // decimal.Parse uses the current culture and throws on non-numeric parts, which
                // the catch reports.
                var prestacionesHabilitadas = Motor.LeerConfiguracion2("PRESTR_HAB", "10").Split(',').Select(decimal.Parse).ToArray();
                // Both conditions must hold: the type is enabled, and at least one of
                // CODTIPOPENSIONINICIAL or CODTIPOPENSIONELEGIDAEMP has a value. For example, type
                // 10 with only the employer-chosen type set returns the message.
                if(prestacionesHabilitadas.Contains(prestacionPension.CODTIPOPENSION)&&(prestacionPension.CODTIPOPENSIONINICIAL.HasValue||prestacionPension.CODTIPOPENSIONELEGIDAEMP.HasValue))
                {
                    string entrada = "MENTR_PORINV";
                    // The second argument names the table and code to configure, which the message
                    // reader receives alongside the MENTR_PORINV code.
                    var mensaje = Motor.LeerMensaje(entrada, "Configurar el mensaje TABLA: MENSAJE_TH  CODMENSAJE: "+entrada);
                    return Json(new { success = true, message = mensaje });
                }

                // When the conditions fail, success is false with no message. The client can tell
                // this apart from an error, which carries a message.
                return Json(new { success = false });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message});
            }
        }
        /// <summary>
        /// Loads the reversal record of a payroll run for its review page. On failure it shows an
        /// empty model with a message.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> ReversoPrestacionPension(decimal codReversoNomina)
        {
            ReversoProcesoPensionViewModel modelo = new ReversoProcesoPensionViewModel();
            try
            {
                modelo = await _prestacionPensionPrc.ReversoPension(codReversoNomina);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return View(modelo);
        }
        /// <summary>
        /// Returns the partial listing the reversal observations recorded for a benefit. On failure
        /// the list is empty.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> VerObservaciones(decimal CodPrestacion)
        {
            List<ObservacionReversarNomina> modelo = new List<ObservacionReversarNomina>();
            try
            {
                modelo = await _prestacionPensionPrc.ConsultarListaObservacionesNomina(CodPrestacion);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return PartialView("_ListaObservacionesReverso", modelo);
        }
        /// <summary>
        /// Streams the document attached to a payroll reversal from the ReversoNomina folder of
        /// that reversal.
        /// </summary>
        public async Task<IActionResult> CargarDocumentoNominaReveso(decimal codReversoNomina)
        {
            try
            {
                var modelo = await _prestacionPensionPrc.ObtenerDocReversoNomina(codReversoNomina);
                if (modelo == null)
                    throw new ApplicationException("No se encontró documento");

                PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
                var stream = documentoNasPrc.DescargarDocumentoPrestacion(codReversoNomina, "ReversoNomina",EnumPECarpeta_TO.DocumentosReversoNomina, modelo.NOMBRE);
                string contentType = MimeTypes.GetContentType(modelo.NOMBRE);
                return File(stream, contentType, modelo.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            return null;
        }
        /// <summary>
        /// Returns a payroll reversal using multipart form data: codReversoNomina, observacion,
        /// modulo and an optional file. Only the first file is used.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> DevolverNominaReverso()
        {
            try
            {
                if (Request.Form.Files.Count > 0)
                {
                    IFormFileCollection filesNR = Request.Form.Files;
                    IFormFile fileNR = filesNR[0];
                    // Files over 5,120,000 bytes are rejected before any other step. An oversized
                    // upload therefore leaves the reversal untouched.
                    if (fileNR.Length > 5120000)//5mb
                        return Json(new { message = "No puede cargar un archivo cuyo peso supera los 5 Mb", success = 0 });
                }
                decimal codReversoNomina = Convert.ToDecimal(Request.Form["codReversoNomina"]);
                string observacion = Convert.ToString(Request.Form["observacion"]);
                string modulo = Convert.ToString(Request.Form["modulo"]);

                // The observation is required even when a file is attached.
                if (string.IsNullOrEmpty(observacion)) throw new ApplicationException("La observación no puede ir vacía.");

                // Produces the code under which the file is stored and recorded below.
                var codReversoNominaNue = _prestacionPensionPrc.DevolverNominaReverso(codReversoNomina, observacion,modulo);

                // With no file attached, the reversal alone counts as success.
                if (Request.Form.Files.Count ==0)
                    return Json(new { success = 1 });

                string nombreActual = "";
                IFormFileCollection files = Request.Form.Files;
                IFormFile file = files[0];
                var userAgent = Request.Headers["User-Agent"].ToString();
                // Trident and MSIE agents can send the full client path as the file name. Only the
                // part after the last backslash is kept, so "C:\docs\acta.pdf" becomes "acta.pdf".
                if (userAgent.Contains("Trident") || userAgent.Contains("MSIE"))
                {
                    string[] testfiles = file.FileName.Split(new Char[] { '\\' });
                    nombreActual = testfiles[testfiles.Length - 1];
                }
                else
                {
                    nombreActual = file.FileName;
                }
                // The stored name comes from the user's name and the new reversal code. The user's
                // name is kept separately as the original.
                string nuevoNombre = _prestacionPensionPrc.ObtenerNombreArchivoReverso(nombreActual, codReversoNominaNue);

                PrestacionDocumentoNasPrc documentoNasPrc = new PrestacionDocumentoNasPrc(Motor);
                // The file is stored before its record is saved. If storing throws, no document
                // record is written, but the reversal above has already run.
                documentoNasPrc.CargarDocumentoPrestacion(codReversoNominaNue,"ReversoNomina", EnumPECarpeta_TO.DocumentosReversoNomina, file.OpenReadStream(), nuevoNombre);
                _prestacionPensionPrc.GuardarDocReversoNom(codReversoNominaNue, nuevoNombre, nombreActual, EnumPESharepointCarpeta.ReversoNomina.ToString("g"));

                return Json(new { success = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { message = ex.Message, success = 0 });
            }
        }
    }
}
