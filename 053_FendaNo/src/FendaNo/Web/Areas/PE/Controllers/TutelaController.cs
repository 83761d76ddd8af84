/*
 * Runs the web flow for tutela cases. The flow covers a multi-step request form, filtering and
 * assignment of existing cases, phase-by-phase review, and the management of documents and their
 * observations. Each action passes its work to a PrestacionTutelaPrc built from the shared Motor,
 * and returns a view, a partial view, a redirect or a JSON object with success and message.
 * Between posts of the request form, the process codes it creates are kept in the memory cache
 * under keys tied to the current user. Document files are stored, read and deleted through
 * PrestacionDocumentoNasPrc, while their records are kept through the process object. Dropdown
 * data is loaded concurrently into ViewBag before the views that need it are rendered.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.IO.Compression;

using System.Xml.Linq;

using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.AH;



namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// Every action of this controller is routed under the PE area and requires the named
    /// authorization policy.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class TutelaController : FendaNo.Web.Controllers.BaseController
    {
        /// <summary>
        /// Each controller instance builds its own process object from the motor, and all data
        /// reads and writes of the actions go through it.
        /// </summary>
        private readonly PrestacionTutelaPrc _prc;

        /// <summary>
        /// The memory cache is shared by all requests, so keys for one user's data are built
        /// through ClaveCache.
        /// </summary>
        private readonly IMemoryCache _cache;
        

        public TutelaController(Motor motor, IMemoryCache cache) : base(motor)
        {
            _prc = new PrestacionTutelaPrc(motor);
            _cache = cache;
        }

        /// <summary>
        /// Appends the signed-in user name so that users do not overwrite each other's entries; for
        /// example "CodProceso" for user "u1" becomes "CodProceso_u1". When the name is null, the
        /// key ends with the underscore alone.
        /// </summary>
        private string ClaveCache(string clave)
        {
            return clave + "_" + User.Identity?.Name;
        }

        #region Métodos


        [HttpGet]
        public ActionResult SolicitudTutela()
        {
           return View(new SolicitudTutelaViewModel());
        }

        /// <summary>
        /// Acts on the button value in accion. "Solicitud" loads the request data, "Siguiente"
        /// creates the process once and lists its documents, and "Crear" registers the case and
        /// clears the cached codes. Any other value only shows the posted model again.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> SolicitudTutela(SolicitudTutelaViewModel modelo, string accion)
        {
            try
            {
                // Both codes come from per-user cache entries written in the "Siguiente"
                // branch and removed after "Crear". A missing entry reads as null, which means no
                // process has been created yet.
                modelo.CodPrestacionTutela = _cache.Get<decimal?>(ClaveCache("CodTramiteTutela"));
                modelo.CodProceso = _cache.Get<decimal?>(ClaveCache("CodProceso"));
                
                if (accion == "Solicitud")
                {
                    // CargarListasSolicitud fills the ViewBag dropdowns that the request view
                    // reads.
                    modelo = _prc.CargarSolicitudTutela(modelo);
                    await CargarListasSolicitud();
                }
                if (accion == "Siguiente")
                {
                    // A prestación must be chosen before a process can be created for it.
                    if (!modelo.CodPrestacion.HasValue) throw new ApplicationException("Por favor seleccione una prestacion antes de continuar.");

                    await CargarListasSolicitud();
                    ViewBag.EsGestion = false;

                    // Cached codes mean that an earlier "Siguiente" post already created the
                    // process. The stored codes are reused so that a second process is not created
                    // when the form is posted again.
                    if (modelo.CodPrestacionTutela != null || modelo.CodProceso != null)
                    {
                        // Sólo recargar los datos necesarios y mostrar la lista de documentos
                        modelo.EsValido = true;
                        modelo.EsCargaDocumentos = true;

                        modelo.Prestaciones = _prc.CargarListaPrestacion(modelo.CodEmpleado);
                        // Phase 0 is passed to CargarDocumentos for the request stage, the same
                        // value used right after the process is created.
                        modelo.Documentos = _prc.CargarDocumentos(modelo.CodPrestacionTutela.Value, 0);

                        return View(modelo);
                    }
                    
                    // Crear el proceso y mostrar la lista de documentos
                    modelo = await _prc.CrearProcesoTutela(modelo);

                    modelo.EsCargaDocumentos = true;
                    modelo.Documentos = _prc.CargarDocumentos(modelo.CodPrestacionTutela.Value, 0);

                    // These entries are set with no expiration here, so they stay until "Crear"
                    // removes them or the cache evicts them.
                    _cache.Set(ClaveCache("CodTramiteTutela"), modelo.CodPrestacionTutela.Value);
                    _cache.Set(ClaveCache("CodProceso"), modelo.CodProceso.Value);
                }
                if(accion == "Crear")
                {
                    // The default DateTime value is taken to mean that no filing date was chosen.
                    if (modelo.FechaRadicado == DateTime.MinValue)
                    {
                        throw new ApplicationException("Por favor seleccione una fecha de radicado antes de continuar.");
                    }

                    await _prc.CrearTramiteTutela(modelo);

                    AgregarMensaje(EnumModoMensaje.Insertar);

                    // Removing both codes lets the next "Siguiente" post start a new process
                    // instead of reusing this one.
                    _cache.Remove(ClaveCache("CodTramiteTutela"));
                    _cache.Remove(ClaveCache("CodProceso"));

                    return RedirectToAction("Filtro");
                    
                }

            }
            catch(ApplicationException e)
            {
                // Both exception kinds go through AgregarMensaje, and the method then falls
                // through to show the same model again with the message.
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);
        }

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            // The filter dropdowns, including the states list, must be in ViewBag before the empty
            // filter view is rendered.
            await CargarListasFiltro();
            return View(new TutelaFiltroViewModel());
        }

        /// <summary>
        /// Metodo de Filtrar las prestaciones preexistentes.
        /// </summary>
        /// <param name="modelo">Modelo de Filtro</param>
        [HttpPost]
        public async Task<ActionResult> Filtro(TutelaFiltroViewModel modelo)
        {
            try
            {
                await CargarListasFiltro();
                modelo.FiltroLista = await _prc.CargarFiltroListaAsync(modelo);
                // Cantidad and Total both receive the count of the same result list.
                ViewBag.Cantidad = modelo.FiltroLista.Count();
                ViewBag.Total = modelo.FiltroLista.Count();

            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(modelo);

        }

        [HttpGet]
        public ActionResult Editar(decimal codTutela, string modo = "validacionDoc")
        {
            // The mode checks are separate ifs on exact strings. An unknown modo leaves this empty
            // model, which is still rendered through the Editar view.
            SolicitudTutela_M modelo = new SolicitudTutela_M();

            try
            {
                // Finaliza defaults to "N", and only the "finalizar" and "consulta" modes set it
                // to "S".
                ViewBag.Finaliza = "N";

                if (modo.Equals("validacionDoc"))
                {
                    modelo = _prc.CargarValidacionDocumentos(codTutela);
                    // Each review mode loads only the documents of its own phase, identified by
                    // the FasesEnum id.
                    modelo.Documentos = _prc.CargarDocumentos(codTutela, FasesEnum.ValidacionDocumentos.Id);
                    ViewBag.EsGestion = true;
                }
                if (modo.Equals("sustanciacion"))
                {
                    modelo = _prc.CargarSustanciacion(codTutela);
                    modelo.Documentos = _prc.CargarDocumentos(codTutela, FasesEnum.Sustanciacion.Id);
                    ViewBag.EsGestion = true;
                }
                if (modo.Equals("finalizar"))
                {
                    modelo = _prc.CargarFinalizacion(codTutela);
                    modelo.Modo = 4;
                    ViewBag.Finaliza = "S";
                }
                if (modo.Equals("consulta"))
                {
                    // Consultation shows the case read-only: EsGestion is false and Finaliza is
                    // "S".
                    modelo = _prc.CargarConsultar(codTutela);
                    ViewBag.Finaliza = "S";
                    ViewBag.EsGestion = false;
                }
                if (modo.Equals("consultaExt"))
                {
                    modelo = _prc.CargarTutelaXPrestacionSolicitud(codTutela);
                    ViewBag.EsGestion = false;
                }

            }
            catch(ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View("Editar", modelo);
        }

        [HttpPost]
        public async Task<ActionResult> Editar(SolicitudTutela_M modelo)
        {
            try
            {
                // Respuesta names the button that was pressed. Each value runs one workflow step
                // on the process object, and an unknown value runs none but still records an
                // update message.
                if (modelo.Respuesta == "aprobarValidacionDoc")
                {
                    await _prc.AprobarValidacionDocumentos(modelo);
                }
                if (modelo.Respuesta == "aprobarSustanciacion")
                {
                    await _prc.AprobarSustanciacion(modelo);
                }
                if (modelo.Respuesta == "finalizar")
                {
                    await _prc.AprobarFinalizacion(modelo);
                }
                if(modelo.Respuesta == "devolverSustanciacion")
                {
                    await _prc.devolverSustanciacion(modelo);
                }
                if (modelo.Respuesta == "cerrarTramite")
                {
                    await _prc.rechazarSustanciacion(modelo);
                }
                AgregarMensaje(EnumModoMensaje.Actualizar);
                // Success and failure both end in a permanent redirect to Filtro. On failure, the
                // error message is the one recorded by AgregarMensaje.
                return RedirectToActionPermanent("Filtro");
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return RedirectToActionPermanent("Filtro");
        }


        #region REPARTO DE TUTELAS


        [HttpGet]
        public async Task<IActionResult> RepartoTutela()
        {
            // The view is built inside Task.Run only to satisfy the async signature, and no data
            // is loaded for the empty filter.
            return await Task.Run(() =>
            {
                return View(new TutelaFiltroViewModel());
            });
        }

        [HttpPost]
        public async Task<IActionResult> RepartoTutela(TutelaFiltroViewModel filtro)
        {
            try
            {
                // The assignment screen uses its own filter query, separate from
                // CargarFiltroListaAsync used by Filtro.
                filtro.FiltroLista = await _prc.CargarFiltroRepartoTutelaAsync(filtro);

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
                var mensajeError = await _prc.AsignarMasivo(prestaciones, usuarioAsig);

                // AsignarMasivo returns an empty string when every assignment worked, and any
                // other text is sent back as the failure message.
                return mensajeError == "" ? Json(new { success = true }) : Json(new { success = false, message = mensajeError });
            }
            catch (ApplicationException e)
            {
                return Json(new { success = false, message = e.Message });
            }
            catch (Exception e)
            {
                return Json(new { success = false, message = e.Message });
            }
        }

        #endregion REPARTO DE TUTELA

        #region Documentos

        [HttpPost]
        public ActionResult ValidarDoc(decimal codPrestacion)
        {
            try
            {
                // The process object checks the documents of the prestación. A check that fails is
                // expected to throw, and its message is returned in the JSON.
                _prc.ValidarDocumentos(codPrestacion);

                return Json(new { success = true });
            }
            catch (ApplicationException e)
            {
                return Json(new { success = false, message = e.Message });
            }
            catch (Exception e)
            {
                return Json(new { success = false, message = e.Message });
            }
        }

        /// <summary>
        ///  Método para guardar el documento en la base de datos e insertar el prd_tram_pre_doc
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoST()
        {
            try
            {
                // Only the first uploaded file is ever read, and a post with no file is answered
                // with a failure before any form value is parsed.
                if (Request.Form.Files.Count == 0)
                    return Json(new { success = false, message = "No selecciono ningún archivo" });

                string nombreArchivo = "";
                // The limit is 5,120,000 bytes. A file of exactly that size is accepted, and one
                // byte more is rejected with the "5 Mb" message.
                if (Request.Form.Files[0].Length > 5120000)
                {
                    return Json(new { success = false, message = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }
                //Verificando el navegador para tomar el nombre del documento
                var uagent = this.HttpContext.Request.Headers["User-Agent"].ToString();
                if (uagent.Contains("MSIE") || uagent.Contains("Trident"))
                {
                    string[] archivo = Request.Form.Files[0].FileName.Split(new string[] { "\\" }, StringSplitOptions.None);
                    // Here the file name arrives as a full client path, so only the part after the
                    // last backslash is kept; for example "C:\docs\acta.pdf" becomes "acta.pdf".
                    nombreArchivo = archivo[archivo.Length - 1];
                }
                else
                {
                    nombreArchivo = Request.Form.Files[0].FileName;
                }

                // CodTramite and CodTipoDocumento come from plain form fields posted along with
                // the file.
                decimal codTramite = Convert.ToDecimal(Request.Form["CodTramite"]);
                decimal codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                // The stored name is built from the case and document type, and the original name
                // is kept separately for later downloads.
                string nuevoNombre = _prc.ObtenerNuevoNombreArchivo(nombreArchivo, codTramite, codTipoDocumento);
                PrestacionDocumentoNasPrc _PrestacionDocumentoProceso = new PrestacionDocumentoNasPrc(Motor);
                // The file is written to the Tutela folder before the database record is saved,
                // and both the new name and the original name go into that record.
                _PrestacionDocumentoProceso.CargarDocumento(codTramite, EnumPECarpeta.Tutela, Request.Form.Files[0].OpenReadStream(), nuevoNombre);

                _prc.GuardarDocumento(codTramite, codTipoDocumento, nombreArchivo, nuevoNombre, EnumPESharepointCarpeta.PE_TUTELA.ToString());

                return Json(new { success = true });
            }
            catch (Exception ex)
            {
                return Json(new { success = false, message = "Error cargando el documento: " + ex.Message });
            }
        }

        /// <summary>
        /// Elimina un documento de la Solicitud de Tutela en el Formulario y en NAS.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumentoST(decimal codTramite, decimal codTipoDocumento)
        {
            try
            {
                // The record is read first because its stored NOMBRE is what locates the file to
                // delete after the record is removed.
                var documento = _prc.BuscarDocumento(codTramite, codTipoDocumento);

                if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codTramite} con código {codTipoDocumento}");

                // The database record is removed before the file. If the file deletion throws, the
                // record is already gone and the JSON reports the failure.
                _prc.EliminarDocumento(codTramite, codTipoDocumento);

                PrestacionDocumentoNasPrc _PrestacionDocumentoProceso = new PrestacionDocumentoNasPrc(Motor);
                _PrestacionDocumentoProceso.EliminarDocumento(codTramite, EnumPECarpeta.Tutela, documento.NOMBRE);

                return Json(new { success = true });
            }
            catch (Exception e)
            {
                return Json(new { success = false, message = e.Message });
            }
        }


        /// <summary>
        /// Carga la lista de documentos asociados a un trámite de Tutela.
        /// </summary>
        /// <param name="codTramite">Código de la Tutela/Prestación.</param>
        /// <param name="fase">Fase donde se ubica el documento</param>
        /// <param name="esGestion">Si es gestión lista para agregar observaciones, sino solo ver</param>
        /// <param name="finaliza">Si finaliza el tramite o no.</param>
        public ActionResult CargarDocumentosTutela(decimal codTramite, decimal fase = 0, string esGestion = "S", string finaliza = "N")
        {
            // If loading fails, this empty list is still rendered, and the partial view gets the
            // error text through ViewBag.MensajeError.
            var ListaDocumentos = new List<TutelaDocumento>();
            try
            {
                // A fase of 0 is the default, the same value the request form passes for its
                // document list.
                ListaDocumentos = _prc.CargarDocumentos(codTramite, fase);
                // Only the exact value "S" enables management mode, and any other text gives
                // read-only mode.
                ViewBag.EsGestion = esGestion == "S" ? true : false;
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + e.Message;
            }
            return PartialView("_TutelaDocumentos", ListaDocumentos);
        }

        /// <summary>
        /// Descarga un documento asociado a un formulario de Tutela.
        /// </summary>
        public ActionResult CargarDocumentoST(decimal codTramite, decimal codTipoDocumento)
        {
            try
            {
                var documento = _prc.BuscarDocumento(codTramite, codTipoDocumento);

                if (documento == null) throw new ApplicationException($"No se encontró un documento de la prestación {codTramite} con código {codTipoDocumento}");

                PrestacionDocumentoNasPrc _PrestacionDocumentoProceso = new PrestacionDocumentoNasPrc(Motor);
                // The file is read from the Tutela folder by its stored name.
                var documentoStream = _PrestacionDocumentoProceso.DescargarDocumento(codTramite, EnumPECarpeta.Tutela, documento.NOMBRE);

                //Tipo MIME del documento
                var extension = MimeTypes.GetContentType(documento.NOMBRE);

                return File(documentoStream, extension, documento.NOMBREORIGINAL);
            }
            catch (Exception e)
            {
                // On failure, the error goes back as plain text content, not as a file.
                return Content("Error: " + e.Message);
            }
        }

        /// <summary>
        /// Método que a través de parámetros, realiza el cargue de todos las observaciones cargadas al documento en la Base de Datos.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult> MostrarObservacionesTutelaAsync(decimal codTramite, decimal codTipoDocumento)
        {
            TutelaDocumentoObservacionViewModel observaciones = new TutelaDocumentoObservacionViewModel();
            try
            {
                // This partial gets an observation view model, while CargarObservacionesST renders
                // the same partial with a plain list of observations.
                observaciones = await _prc.CargarObservacionesBaseAsync(codTramite, codTipoDocumento);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }
            return PartialView("_TutelaDocumentoObs", observaciones);
        }

        /// <summary>
        /// Agrega observaciones a un documento de la Solicitud de Tutela seleccionado en el Formulario.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservacionesST(TutelaDocumentoObservacion modelo)
        {
            try
            {
                // Success is reported whenever InsertarObservaciones returns without throwing.
                _prc.InsertarObservaciones(modelo);

                return Json(new { success = true });
            }
            catch (Exception e)
            {
                return Json(new { success = false, message = e.Message });
            }
        }

        /// <summary>
        /// Carga la lista de observaciones realizadas sobre un documento de la Solicitud de Tutela seleccionado en el Formulario.
        /// </summary>
        public ActionResult CargarObservacionesST(decimal codTramite, decimal codTipoDocumento)
        {
            var ObservacionesDocumento = new List<TutelaDocumentoObservacion>();
            try
            {
                // Like the async variant, any failure still renders the partial, with an empty
                // list and an error in ViewBag.
                ObservacionesDocumento = _prc.CargarObservaciones(codTramite, codTipoDocumento);
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + e.Message;
            }
            return PartialView("_TutelaDocumentoObs", ObservacionesDocumento);
        }

        /// <summary>
        /// Acción para aprobar el documento agregado en la solicitud de la Tutela por parte de gestión dfitrual
        /// </summary>
        public JsonResult ActualizarDocumentoTutela(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool cumple)
        {
            try
            {
                // The bool cumple is sent to the process as "S" or "N". The message returned by
                // GuardarDocumentoCriterio is passed back even on success, so the page can show
                // it.
                var mensaje = _prc.GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple ? "S" : "N"); ;
                return Json(new { success = true, message = mensaje });
            }
            catch (ApplicationException e)
            {
                return Json(new { success = false, message = e.Message });
            }
            catch (Exception e)
            {
                return Json(new { success = false, message = e.Message });
            }
        }

        #endregion Documentos

        #region Cargar listas

        public async Task CargarListasSolicitud()
        {
            // The three loads run concurrently on the same process object, and each one writes a
            // different ViewBag key.
            await Task.WhenAll(
                CargarListaTipoTermino(),
                CargarListaTipoInstancia(),
                CargarListaJuzgados()
                );
        }
        public async Task CargarListasFiltro()
        {
            // Same as the request lists plus the prestación states, which only the filter screens
            // show.
            await Task.WhenAll(
                CargarListaTipoTermino(),
                CargarListaTipoInstancia(),
                CargarListaJuzgados(),
                CargarListaEstados());
        }
        public async Task CargarListaTipoTermino()
        {
            List<TipoTerminoTutela_MPE> lsSel = new List<TipoTerminoTutela_MPE>();
            lsSel = await _prc.CargarListaTipoTermino();
             
            // Keys are the codes as text and values are the display names. ToDictionary throws
            // ArgumentException if two rows share a code.
            Dictionary<string, string> diccionario = lsSel.ToDictionary(x => x.CODTIPOTERMINO.ToString(), x => x.TIPOTERMINO.ToString());
            ViewBag.ListaTipoTermino = DataSourceASelectList(diccionario, "(Seleccionar)");
        }
        public async Task CargarListaEstados()
        {
            List<EstadoPrestacionTutela_MPE> lsSel = new List<EstadoPrestacionTutela_MPE>();
            lsSel = await _prc.CargarListaEstados();

            // The states list is stored under ListaEstadoSolicitud, the name the filter view
            // reads.
            Dictionary<string, string> diccionario = lsSel.ToDictionary(x => x.CODESTADOPRESTACION.ToString(), x => x.ESTADOPRESTACION.ToString());
            ViewBag.ListaEstadoSolicitud = DataSourceASelectList(diccionario, "(Seleccionar)");
        }
        public async Task CargarListaTipoInstancia()
        {
            List<TipoInstanciaTutela_MPE> lsSel = new List<TipoInstanciaTutela_MPE>();
            lsSel = await _prc.CargarListaTipoInstancia();

            // Instance types are turned into dropdown items the same way as the term types.
            Dictionary<string, string> diccionario = lsSel.ToDictionary(x => x.CODTIPOINSTANCIA.ToString(), x => x.TIPOINSTANCIA.ToString());
            ViewBag.ListaTipoInstancia = DataSourceASelectList(diccionario, "(Seleccionar)");
        }
        public async Task CargarListaJuzgados()
        {
            List<JuzgadoTutela_MPE> lsSel = new List<JuzgadoTutela_MPE>();
            lsSel = await _prc.CargarListaJuzgados();

            // Courts are keyed by CODJUZGADO, and that code is the value the dropdown posts back.
            Dictionary<string, string> diccionario = lsSel.ToDictionary(x => x.CODJUZGADO.ToString(), x => x.JUZGADO.ToString());
            ViewBag.ListaJuzgados = DataSourceASelectList(diccionario, "(Seleccionar)");
        }

        /// <summary>
        /// When valorInicial is not blank, it is added first with an empty value so that picking it
        /// posts no code. For example {"1":"A"} with "(Seleccionar)" gives two items: "" and then
        /// "1". The rest follow the dictionary's enumeration order.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> items = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                items.Add(new SelectListItem { Value = "", Text = valorInicial });
            foreach (var dato in diccionario)
            {
                items.Add(new SelectListItem { Value = dato.Key, Text = dato.Value });
            }

            return items;
        }

        #endregion Cargar listas

        #endregion Métodos
    }
}
