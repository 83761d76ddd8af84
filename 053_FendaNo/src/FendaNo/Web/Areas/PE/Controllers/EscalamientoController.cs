/*
 * Serves the escalation screens of the PE area. It filters escalations, builds and submits new
 * escalation requests and edits an escalation to a final state. It saves adjustment data and
 * manages an escalation's documents. Each action passes form or query values to EscalamientoPrc
 * and returns a view, partial view, JSON or a file. The Cargar* helpers fill ViewData dropdown
 * lists that the views read, and these must be reloaded on every request that renders a view.
 * Document uploads write the file to NAS storage before recording it in the database, while
 * deletes remove the database record first and the NAS file after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// The area and the authorization policy apply to every action in the controller, including the
    /// JSON lookups and the document endpoints.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class EscalamientoController : BaseController
    {
       
        /// <summary>
        /// Every data read and write for escalations goes through this object, apart from the
        /// document-specific calls.
        /// </summary>
        private readonly EscalamientoPrc _escalamientoPrc;
        /// <summary>
        /// Handles document records in the database: listing, lookup, stored-name generation,
        /// insert and delete.
        /// </summary>
        private readonly EscalamientoDocumentoPrc _escalamientoDocumentoPrc;
        /// <summary>
        /// Reads, writes and deletes document files in the escalation's Documento folder on NAS
        /// storage, addressed by escalation code and stored file name.
        /// </summary>
        private readonly EscalamientoDocumentoNas _escalamientoDocumentoNas;


        /// <summary>
        /// All three helpers are built from the same Motor given to the base controller, so they
        /// share its configuration and connection context.
        /// </summary>
        public EscalamientoController(Motor motor) : base(motor)
        {
            _escalamientoPrc = new EscalamientoPrc(motor);
            _escalamientoDocumentoPrc = new EscalamientoDocumentoPrc(motor);
            _escalamientoDocumentoNas = new EscalamientoDocumentoNas(motor);
        }

        #region Edicion de Escalamiento

        [HttpGet]
        public async Task<ActionResult> Filtro()
        {
            
           // The view gets no model here, so it must cope with a null model on first load; only
           // the dropdown lists are supplied.
           await CargarListas();
                return View();
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(FiltroEscalamientoViewModel filtro)
        {
            // ViewData does not survive between requests, so the lists are loaded again before the
            // results are attached to the posted filter; returning the same model keeps the user's
            // filter values in the form.
            await CargarListas();
            filtro.Lista = await _escalamientoPrc.CargarFiltro(filtro);
            return View(filtro);
        }
        
        
        [HttpGet]
        public async Task<PartialViewResult> CargarSolicitudEscalamiento(decimal codTipoOrigenEscalamiento, decimal codAreaSolicitud, string ref1, string ref2, string ref3, string ref4, string ref5)
        {
            // The five references keep their positions in the array, so an omitted ref2 still
            // leaves ref3 at index 2.
            var codReferencias = new[] {ref1, ref2, ref3, ref4, ref5};
            // This call is synchronous; the two awaited loads after it fill ListaAreaEscalar and
            // ListaTipoEscalamiento, which the partial view reads from ViewData.
            var modelo = _escalamientoPrc.CargarVistaSolicitudEscalamiento(codTipoOrigenEscalamiento, codAreaSolicitud, codReferencias );
            await CargarListaAreasAEscalar(codAreaSolicitud);
            await CargarListaTipoEscalamiento();
            return PartialView("SolicitudEscalamiento", modelo);
        }
        
        [HttpPost]
        public async Task<JsonResult> SolicitarEscalamiento(NuevoEscalamientoViewModel modelo)
        {
            // The client tells outcomes apart by Resultado: 1 with the new code on success, 0 with
            // the message on an ApplicationException; other exceptions are not caught here.
            try
            {
                var codEscalamiento = await _escalamientoPrc.CrearSolicitudEscalamiento(modelo);
                return Json(new { Resultado = 1,    codEscalamiento = codEscalamiento});
            }
            catch (ApplicationException e)
            {
                return Json(new {Resultado = 0, Mensaje = e.Message});
            }
        }

        [HttpGet]
        public async Task<IActionResult> Editar(decimal codEscalamiento, string entidad, bool externo = false)
        {
            // Starting from an empty model lets the view still render, with the error message,
            // when loading fails.
            var editar = new EditarEscalamientoViewModel();

            try
            {

                    editar = await _escalamientoPrc.CargarEditarApi(codEscalamiento, entidad);
                    // EsGestion is checked against the code in the loaded model rather than the
                    // parameter; if loading throws, neither EsGestion nor Externo is set.
                    ViewBag.EsGestion = await _escalamientoPrc.PuedeGestionarEscalamientoGalbedexApi(editar.CodEscalamiento, entidad);
                    ViewBag.Externo = externo;

            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
            }
            catch (Exception e)
            {
                // Both handlers only record the message, so any failure ends by rendering the
                // empty model.
                AgregarMensaje(e);
            }
            return View(editar);
        }

        [HttpPost]
        public async Task<IActionResult> Editar(EditarEscalamientoViewModel modelo)
        {
            try
            {
                // The pressed submit button decides the new state: guardar gives Completado,
                // devolver gives Devuelto, rechazar gives Rechazado, checked in that order. If
                // none is present, nothing is saved, yet the update message and redirect still
                // happen.
                if (!String.IsNullOrEmpty(Request.Form["guardar"]))
                {
                    await _escalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Completado);
                }
                else if (!String.IsNullOrEmpty(Request.Form["devolver"]))
                {
                    await _escalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Devuelto);
                }
                else if (!String.IsNullOrEmpty(Request.Form["rechazar"]))
                {
                    await _escalamientoPrc.Editar(modelo, EnumEstadoEscalamiento.Rechazado);
                }
                AgregarMensaje(EnumModoMensaje.Actualizar);
                // Reading TempData["IDMM"] here marks it for removal at the end of the request.
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"],  M = "I"});
            }
            catch (ApplicationException e)
            {
                AgregarMensaje(e);
                // Only the code is passed back, so the GET Editar reached this way gets a null
                // entidad and externo false.
                return RedirectToAction("Editar", new {codEscalamiento = modelo.CodEscalamiento});
            }
        }

        public PartialViewResult CargarModeloAjuste(decimal codMotivo, string ModeloAjuste)
        {
            // CargarModeloAjustes is synchronous; the result is cast with as, so a null or any
            // type other than ModeloDatosBasicos renders a new empty ModeloDatosBasicos.
            var model = _escalamientoPrc.CargarModeloAjustes(codMotivo, ModeloAjuste);

            return PartialView("_AjusteDatosBasicos", model as ModeloDatosBasicos ?? new ModeloDatosBasicos());
        }

        [HttpPost]
        public JsonResult GuardarTramiteAjustes(decimal codEscalamiento, ModeloReferenciaAjustable modelo)
        {
            try
            {
                // On any exception the status becomes 500 and the message goes back as JSON, so
                // the client must read the body even on error status.
                _escalamientoPrc.ActualizarAjustesGestionEscalamiento(codEscalamiento, modelo);
                return Json(new {Mensaje = "Tramite Guardado con exito"});
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = 0, Mensaje = e.Message });
            }
        }

        /// <summary>
        /// Consulta la configuración del cálculo del valor de la prestación y la existencia de procesos de escalamientos para esa prestación
        /// Se agrega con el fin de validar, en la criticidad de la prestación, si ya existe un proceso de escalamiento activo para una prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="configuracion"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<JsonResult> ValidarProcesoEscalamientoPrestacionActivo(decimal codPrestacion, string configuracion)
        {
           
            try
            {
                
                // The configuration key comes from the caller, with "N" as the default; only an
                // exact "S" counts as active.
                var activa = Motor.LeerConfiguracion2(configuracion, "N") == "S" ? true : false;
               

                // When inactive, the response carries only Resultado false, a different shape from
                // the active case.
                if (!activa)
                    return Json(new {Resultado = false});

                var proceso = await _escalamientoPrc.TieneProcesoEscalamientoPrestacion(codPrestacion);

                // A null process means no active escalation exists for the benefit; otherwise its
                // value is returned as CodigoContextoNegocio, with the property name Configruacion
                // spelled as it stands.
                return Json(new {Configruacion = true, Escalamiento = proceso != null, CodigoContextoNegocio = proceso});
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = false, Mensaje = e.Message });
            }
            

            
        }

        #endregion

        #region Métodos auxiliares

        

        /// <summary>
        /// Each call fills its own ViewData key: ListaAreas, ListaEstadoEsc, ListaTipoConsulta and
        /// ListaTipoEscalamiento.
        /// </summary>
        protected async Task CargarListas()
        {
            await CargarListaAreas();
            await CargarListaEstados();
            CargarListaTipoConsulta();
            await CargarListaTipoEscalamiento();
        }

        protected async Task CargarListaAreas()
        {
            var estadoLista = await _escalamientoPrc.CargarListaAreas();
            // When the list is null or empty the ViewData key is never set, so the view sees a
            // missing entry rather than an empty list.
            if (estadoLista != null && estadoLista.Any())
            {
                // The "#0" format writes the decimal code with no decimals, for example 5m becomes
                // "5"; ToDictionary throws if two rows format to the same key.
                var diccionario = estadoLista.ToDictionary(x => x.CODAREAESC.ToString("#0"), x => x.AREA);
                ViewData["ListaAreas"] = DataSourceASelectList(diccionario, "(Todos)");
            }
        }

        protected async Task CargarListaEstados()
        {
            var estadoLista = await _escalamientoPrc.CargarListaEstados();
            if (estadoLista != null && estadoLista.Any())
            {
                var diccionario = estadoLista.ToDictionary(x => x.CODESTADOESC.ToString("#0"), x => x.ESTADOESCALAMIENTO);
                ViewData["ListaEstadoEsc"] = DataSourceASelectList(diccionario, "(Todos)");
            }
        }

        protected void CargarListaTipoConsulta()
        {
            var tipoConsulta = new List<SelectListItem>();
            tipoConsulta.Add(new SelectListItem {Value = "T", Text = "Todos" });
            // Gestionar is preselected, so the first filter defaults to escalations the user can
            // manage.
            tipoConsulta.Add(new SelectListItem {Value = "G", Text = "Gestionar", Selected = true });
            tipoConsulta.Add(new SelectListItem { Value = "C", Text = "Consultar" });
            ViewData["ListaTipoConsulta"] = tipoConsulta;
        }
        
        public async Task CargarListaAreasAEscalar(decimal codAreaSolicitud)
        {
            var areaLista = await _escalamientoPrc.CargarListaAreasAEscalar(codAreaSolicitud);
            if (areaLista != null && areaLista.Any())
            {
                // The "(Seleccionar)" placeholder, with an empty value, heads the list so no area
                // is chosen by default.
                var diccionario = areaLista.ToDictionary(x => x.CODAREAESC.ToString("#0"), x => x.AREA);
                ViewData["ListaAreaEscalar"] = DataSourceASelectList(diccionario, "(Seleccionar)");
            }
        }

        public async Task CargarListaTipoEscalamiento()
        {
            var tipoLista = await _escalamientoPrc.CargarListaTipoEscalamiento();
            if (tipoLista != null && tipoLista.Any())
            {
                var diccionario = tipoLista.ToDictionary(x => x.CODTIPOESC.ToString("#0"), x => x.TIPOESCALAMIENTO);
                ViewData["ListaTipoEscalamiento"] = DataSourceASelectList(diccionario, "(Seleccionar)");
            }
        }

        public async Task<JsonResult> ObtenerTipoTramite(decimal codMotivo)
        {
            try
            {
                var modelo = await _escalamientoPrc.ObtenerTipoTramite(codMotivo);
                // Only TIPOTRAMITE is returned; a null result throws, and the catch turns that
                // into a 500 response.
                return Json(modelo.TIPOTRAMITE);
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = 0, Mensaje = e.Message });
            }

        }

        public async Task<JsonResult> ObtenerMotivosEscalamiento(decimal codSubArea)
        {
            try
            {
                var lista = await _escalamientoPrc.ObtenerMotivosEscalamiento(codSubArea);

                // Rows are projected to Codigo and Motivo pairs and returned as a bare array.
                return Json(lista.Select(x => new {Codigo = x.CODMOTIVOESC, Motivo = x.MOTIVOESCALAMIENTO}).ToList());
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = 0, Mensaje = e.Message });
            }
        }

        public async Task<JsonResult> ObtenerSubAreasAEscalar(decimal codArea)
        {
            try
            {
                var lista = await _escalamientoPrc.ObtenerSubAreasAEscalar(codArea);

                return Json(lista.Select(x => new { Codigo = x.CODSUBAREA, SubArea = x.SUBAREA }).ToList());
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = 0, Mensaje = e.Message });
            }
        }

        public async Task<JsonResult> ObtenerAreasAEscalar(decimal codArea)
        {
            try
            {
                var lista = await _escalamientoPrc.ObtenerAreasAEscalar(codArea);

                // Unlike the two lookups above, this list is wrapped in an AreaLista property, so
                // the client must unwrap it.
                return Json(new { AreaLista = lista.Select(x => new { Codigo = x.CODAREAESC, Area = x.AREA }).ToList() });
            }
            catch (Exception e)
            {
                HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                return Json(new { Resultado = 0, Mensaje = e.Message });
            }

        }

        /// <summary>
        /// Expects "Codigo" and "Descripcion" columns and adds no placeholder; a null or row-less
        /// table gives an empty list.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> valores = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem selectListItem = new SelectListItem();
                    selectListItem.Value = dataSource.Rows[i]["Codigo"].ToString();
                    selectListItem.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    valores.Add(selectListItem);
                }
            }
            return valores;
        }

        protected List<SelectListItem> DataSourceASelectList(Dictionary<string, string> diccionario, string valorInicial = "")
        {
            List<SelectListItem> valores = new List<SelectListItem>();
            if (!string.IsNullOrWhiteSpace(valorInicial))
                valores.Add(new SelectListItem { Value = string.Empty, Text = valorInicial });

            foreach (var item in diccionario)
            {
                valores.Add(new SelectListItem { Value = item.Key, Text = item.Value });
            }

            return valores;
        }

        /// <summary>
        /// esGestion arrives as text and only "S" enables management in the partial view; on error
        /// the empty list is rendered with MensajeError, and the ViewBag flags may be unset.
        /// </summary>
        public async Task<ActionResult> CargarDocumentosSP(decimal codEscalamiento, string esGestion, bool esApi = false
        )
        {
            List<EscalamientonDocumento> lista = new List<EscalamientonDocumento>();
            try
            {
                lista = await _escalamientoDocumentoPrc.CargarDocumentosApi(codEscalamiento, esApi);
                ViewBag.EsGestion = esGestion == "S";
                ViewBag.EsEntidadApi = esApi;

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_EscalamientoDocumentos", lista);
        }

        public async Task<ActionResult> CargarDocumentoSP(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi)
        {
            try
            {

                // The database record supplies NOMBRE, the stored name used to find the file on
                // NAS, and NOMBREORIGINAL, the name the browser receives.
                var escalamientoDocumento = await _escalamientoDocumentoPrc.CargarDocumentoApi(codEscalamiento, codTipoDocumento, esEntidadApi);
                if (escalamientoDocumento == null)
                    throw new ApplicationException($"No se encontró un documento del escalamiento {codEscalamiento} con código {codTipoDocumento}");

                var stream = _escalamientoDocumentoNas.DescargarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Documento, escalamientoDocumento.NOMBRE);
                // The content type is derived from the stored name's extension.
                string contentType = MimeTypes.GetContentType(escalamientoDocumento.NOMBRE);
                return File(stream, contentType, escalamientoDocumento.NOMBREORIGINAL);
            }
            catch (Exception ex)
            {
                // Failures return plain text with a success status, not JSON, so the download link
                // shows the message as content.
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public async Task<JsonResult> GuardarDocumento()
        {
            try
            {
                // Only the first posted file is used; any further files are ignored.
                if (Request.Form.Files.Count == 0)
                    return Json(new
                        { Resultado = 0, Mensaje = "No selecciono ningún archivo" });

                #region Obtener nombre completo del archivo seleccionado
                string nombreActual = "";
                var file = Request.Form.Files[0];

                // The limit is 5120000 bytes, which is 5000 KiB; a larger file is rejected before
                // anything is stored.
                if (file.Length > 5120000)
                    return Json(new
                        { Resultado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                //nombre del archivo 
                var userAgent = HttpContext.Request.Headers["User-Agent"].ToString();
                // These user agents can send the full client path as the file name, so only the
                // last backslash segment is kept, for example "C:\docs\a.pdf" becomes "a.pdf".
                if (userAgent.Contains("MSIE") || userAgent.Contains("Trident"))
                {
                    string[] testfiles = (file.FileName).Split('\\');
                    nombreActual = testfiles[testfiles.Length - 1];
                }
                else
                {
                    nombreActual = file.FileName;
                }
                #endregion

                // Conversion failures on these form values throw and end in the catch below with
                // Resultado 0.
                var codEscalamiento = Convert.ToDecimal(Request.Form["codEscalamiento"]);
                var codTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);
                var esEntidadApi = Convert.ToBoolean(Request.Form["EsEntidadApi"]);
                // The stored name is built from the original name, the escalation and the document
                // type; the original name is kept only in the database record.
                var nuevoNombre = _escalamientoDocumentoPrc.ObtenerNuevoNombreArchivo(nombreActual, codEscalamiento, codTipoDocumento);

                // The file reaches NAS before the database insert, so an insert failure returns
                // Resultado 0 after the file has been written.
                _escalamientoDocumentoNas.CargarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Documento, file.OpenReadStream(), nuevoNombre);


                await _escalamientoDocumentoPrc.InsertarApi(codEscalamiento, codTipoDocumento, nombreActual, nuevoNombre,
                    EnumHGEscalamientoCarpeta.Documento.ToString(), esEntidadApi);


                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = "Error cargando el documento: " + ex.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> EliminarDocumento(decimal codEscalamiento, decimal codTipoDocumento, bool esEntidadApi = false)
        {
            try
            {
                // The record is read first because its NOMBRE is needed to delete the NAS file
                // after the database row is gone; a missing record stops the delete before either
                // step.
                var escalamientoDocumento = await _escalamientoDocumentoPrc.CargarDocumentoApi(codEscalamiento, codTipoDocumento, esEntidadApi);
                if (escalamientoDocumento == null)
                    throw new ApplicationException($"No se encontró un documento del escalamiento {codEscalamiento} con código {codTipoDocumento}");

                //eliminar de la bd
                await _escalamientoDocumentoPrc.EliminarApi(codEscalamiento, codTipoDocumento, esEntidadApi);

                //eliminar del nas
                _escalamientoDocumentoNas.EliminarDocumento(codEscalamiento, EnumHGEscalamientoCarpeta.Documento, escalamientoDocumento.NOMBRE);

                // Resultado 1 is returned only after both the database and the NAS deletion finish
                // without throwing.
                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message });
            }
        }


        #endregion
    }
}
