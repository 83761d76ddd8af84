/*
 * Runs the web screens for reviewing pension beneficiaries' supporting documents. They search and
 * export document lists, show one person's documents, record the answer to a single document with
 * an optional re-uploaded file, bulk-assign documents to a user, serve stored files, keep
 * observations and school periods, and compute due dates. Each action opens a short-lived
 * PensionDocumentoPrc over the shared Motor inside a using block, so the processor is disposed
 * before the result is executed. Page actions show ApplicationException text as an informational
 * message and other exceptions through MostrarMensajes, while AJAX actions answer with a JSON
 * object whose success is 1 or 0.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;

namespace EvbeLio.PP.Web.Controllers
{
    public class PensionadoDocumentosValidacionController : PensionadoNominaBase
    {
        /// <summary>
        /// Runs before every action of this controller: base setup first, then the button
        /// configuration with fixed flags, so all views of this controller share one button set.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            base.ConfigurarBotones(true, false, false, true, false);
        }

        #region Filtro

        /// <summary>
        /// First display of the search page: it returns an empty filter with the three dropdown
        /// lists in ViewBag and runs no search.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            PensionDocumentosFiltro_M modeloFiltro = new PensionDocumentosFiltro_M();

            try
            {
                CargarListaTipoAfiliado();
                CargarListaTipoPension();
                CargarListaPensionTipoDocumento();
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modeloFiltro);
        }

        /// <summary>
        /// ViewBag does not survive between requests, so the lists are reloaded before searching.
        /// CargarFiltro then fills results into the posted model. When HG_Exportar is true, an
        /// export string is built from the same filter and handed to Exportar with "PE". The page
        /// view is still returned afterwards.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(PensionDocumentosFiltro_M modeloFiltro, bool HG_Exportar = false)
        {
            try
            {
                CargarListaTipoAfiliado();
                CargarListaTipoPension();
                CargarListaPensionTipoDocumento();

                // CargarFiltro works on modeloFiltro in place, and that same object is passed to
                // View at the end, so the results appear on the page.
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.CargarFiltro(modeloFiltro);
                }

                if (HG_Exportar)
                {
                    // The export uses a second processor instance, opened after the first is
                    // disposed, and reads the filter object as CargarFiltro left it.
                    using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                    {
                        string resultado = prc.CargarDocumentoListaExportar(modeloFiltro);
                        Exportar(resultado, "PE");
                    }
                }
            }
            catch (ApplicationException exApp)
            {
                // Business errors are shown as informational messages, and the page is redisplayed
                // with the filter as posted.
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modeloFiltro);
        }

        #endregion Filtro

        #region Posición individual

        /// <summary>
        /// Loads the document list of the person identified by numVinculacion into the model. On
        /// error the view still gets a model holding only that number.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal numVinculacion)
        {
            PensionDocumentosEditar_M modeloEditar = new PensionDocumentosEditar_M() { NumVinculacion = numVinculacion };

            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.CargarDocumentoLista(modeloEditar);
                }
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modeloEditar);
        }

        #endregion Posición individual

        #region Detalle

        /// <summary>
        /// Shows one document for review. The model built first is replaced by the result of
        /// CargarDocumentoDetalle. An ApplicationException sends the user back to Editar for the
        /// same numVinculacion rather than showing an empty detail.
        /// </summary>
        [HttpGet]
        public ActionResult Detalle(decimal numVinculacion, decimal codTipoDocumento, decimal codPensionDoc)
        {
            // This placeholder, holding only the two keys, is what the view receives when a
            // non-business exception happens before the assignment below.
            PensionDocumento_M modelo = new PensionDocumento_M() { NumVinculacion = numVinculacion, CodTipoDocumento = codTipoDocumento };

            try
            {
                // The answer-state and document-type lists go into ViewBag before loading, so they
                // are present even if loading fails.
                CargarListaEstadoRespuesta();
                CargarListaTipoDocumento();

                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    modelo = prc.CargarDocumentoDetalle(numVinculacion, codTipoDocumento, codPensionDoc);
                }
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);

                return RedirectToAction("Editar", new { numVinculacion });
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Saves the reviewer's answer. A file is required only when RecargarDocumento is 1.
        /// Otherwise nombreArchivo stays "" and inputStream stays null, and both are passed on as
        /// they are. Success redirects to Editar, so a browser refresh does not post again. Errors
        /// redisplay the form with the posted values and freshly loaded lists.
        /// </summary>
        [HttpPost]
        public ActionResult Detalle(PensionDocumento_M modelo)
        {
            try
            {
                CargarListaEstadoRespuesta();
                CargarListaTipoDocumento();

                string nombreArchivo = "";
                Stream inputStream = null;
                if (modelo.RecargarDocumento == 1)
                {
                    // Only the first uploaded file (files[0]) is used, and any extra files are
                    // ignored.
                    if (Request.Files.Count == 0)
                        throw new ApplicationException("No selecciono ningún archivo");

                    HttpFileCollectionBase files = Request.Files;
                    HttpPostedFileBase file = files[0];

                    if (file.ContentLength <= 0)
                        throw new ApplicationException("No selecciono ningún archivo");

                    // The limit is 5120000 bytes: a file of exactly 5120000 bytes passes, and
                    // 5120001 bytes is rejected with the 5 Mb message.
                    if (file.ContentLength > 5120000)
                        throw new ApplicationException("No puede cargar un archivo cuyo peso supera los 5 Mb");

                    // Internet Explorer can send the full client path as FileName. For browsers
                    // reported as "IE" or "INTERNETEXPLORER", only the part after the last
                    // backslash is kept, so "C:\docs\dni.pdf" becomes "dni.pdf", and a name
                    // without a backslash stays whole. Other browsers' names are used unchanged.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] testfiles = file.FileName.Split(new char[] { '\\' });
                        nombreArchivo = testfiles[testfiles.Length - 1];
                    }
                    else
                    {
                        nombreArchivo = file.FileName;
                    }

                    // The upload stream is passed on to the processor call below while the request
                    // is still open. This controller neither reads nor closes it.
                    inputStream = file.InputStream;
                }

                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    prc.ResponderDocumentoDetalle(modelo, nombreArchivo, inputStream);
                }

                // "U" is the code passed to AgregarExitoso for the success message shown after the
                // redirect.
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                return RedirectToAction("Editar", new { numVinculacion = modelo.NumVinculacion });
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        #endregion Detalle

        #region

        /// <summary>
        /// First display of the distribution screen: it returns an empty filter and runs no search.
        /// This screen loads no dropdown lists here.
        /// </summary>
        [HttpGet]
        public ActionResult Reparto()
        {
            FiltroRepartoPensionDocumentosViewModel filtro =
                new FiltroRepartoPensionDocumentosViewModel();

            return View(filtro);
        }

        /// <summary>
        /// CargarFiltroReparto fills the posted filter in place, and that filter is returned to the
        /// same view with its results.
        /// </summary>
        [HttpPost]
        public ActionResult Reparto(FiltroRepartoPensionDocumentosViewModel filtro)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message, null, ExcepcionTipo.Info, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// Assigns every document code in the list to usuarioAsig in one processor call and
        /// requires the anti-forgery token. Business and unexpected exceptions give the same JSON
        /// shape, success 0 with the exception message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AsignarUsuarios(List<decimal> documentos, string usuarioAsig)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    prc.AsignarMasivo(documentos, usuarioAsig);
                    return Json(new { success = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { success = 0, Message = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message });
            }
        }

        #endregion

        #region Archivos

        /// <summary>
        /// Streams a stored document to the browser. Descargar returns the content and, through the
        /// out parameter, the file name. That name picks the MIME type and is also the download
        /// name. Any failure returns plain text starting with "Error: " instead of a file.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codPensionDocumento)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    String descripcion;
                    Stream inputStream = prc.Descargar(codPensionDocumento, out descripcion);
                    // The content type is taken from the file name in descripcion, not from the
                    // file's bytes.
                    String contentType = MimeTypesUtil.GetContentType(descripcion);
                    return File(inputStream, contentType, descripcion);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        #endregion

        #region Observacion

        /// <summary>
        /// Adds the text as an observation on the document. Any exception becomes success 0 with
        /// its message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservacion(decimal codPensionDocumento, string observaciones)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.InsertarObs(codPensionDocumento, observaciones);
                    return Json(new { success = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message });
            }
        }

        /// <summary>
        /// Returns the _Observacion partial. When loading fails, the error text goes to
        /// ViewBag.MensajeError and the partial is still rendered. The list is then left as the
        /// model was constructed, with only CodPensionDocumento set.
        /// </summary>
        [HttpGet]
        public ActionResult CargarObservaciones(decimal codPensionDocumento)
        {
            PensionDocumentoObs_M pensionDocumentoObs_M = new PensionDocumentoObs_M() { CodPensionDocumento = codPensionDocumento };

            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    pensionDocumentoObs_M.PensionDocumentoObsLista = prc.SeleccionarObsLista(codPensionDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar la observación: " + ex.Message;
            }

            return PartialView("_Observacion", pensionDocumentoObs_M);
        }

        #endregion Observacion

        #region
        /// <summary>
        /// No verb attribute is set, so any HTTP method reaches this action. It returns the
        /// _EscolaridadPeriodos partial with the person's school periods.
        /// </summary>
        public ActionResult CargarPeriodosEscolaridad(decimal numVinculacion)
        {
            // The list starts empty, so a failed load still gives the partial an empty list rather
            // than null.
            List<EscolaridadPeriodos_MPP> escolaridadPeriodosLista = new List<EscolaridadPeriodos_MPP>();
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    escolaridadPeriodosLista = prc.SeleccionarEscolaridadPeriodos(numVinculacion);
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return PartialView("_EscolaridadPeriodos", escolaridadPeriodosLista);
        }


        /// <summary>
        /// Inserts the school period described by the bound model. Any exception becomes success 0
        /// with its message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPeriodoEscolaridad(EscolaridadTiemposInsertar_M modelo)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.AgregarPeriodosEscolaridad(modelo);

                    return Json(new { success = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message });
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarPeriodoEscolaridad(decimal codPeriodoEscolaridad)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.EliminarPeriodosEscolaridad(codPeriodoEscolaridad);

                    // AllowGet stays from when this action answered GET; it now takes only a POST.
                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Confirms one school period by code, with the same anti-forgery check and JSON shape as
        /// the delete action above.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ConfirmarPeriodoEscolaridad(decimal codPeriodoEscolaridad)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor, true))
                {
                    prc.ConfirmarPeriodoEscolaridad(codPeriodoEscolaridad);

                    return Json(new { success = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Each due-date action returns the computed date formatted with ToShortDateString, so the
        /// format follows the server's current culture. When the processor returns no date, the
        /// answer is still success 1 but with an empty Message, so callers must read an empty
        /// Message as "no date" rather than as a failure. AllowGet is needed because MVC refuses
        /// JSON answers to GET requests without it.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoDocumentoIdentidad(decimal numVinculacion, decimal codTipoDocumento)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoDocumentoIdentidad(numVinculacion, codTipoDocumento);

                    if (fechaVencimiento.HasValue)
                        return Json(new { success = 1, Message = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { success = 1, Message = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// fechaFinEscolaridad is passed on as a raw string, so how it is parsed and how invalid
        /// text is treated are decided by the processor.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoEscolaridad(string fechaFinEscolaridad)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoEscolaridad(fechaFinEscolaridad);

                    if (fechaVencimiento.HasValue)
                        return Json(new { success = 1, Message = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { success = 1, Message = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same pattern as the other due-date actions, with the raw fechaValoracion string as the
        /// only input.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoDictamen(string fechaValoracion)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoDictamen(fechaValoracion);

                    if (fechaVencimiento.HasValue)
                        return Json(new { success = 1, Message = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { success = 1, Message = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Both fechaIni and opcion go to the processor unchanged, and the computed date depends on
        /// their combination.
        /// </summary>
        [HttpGet]
        public JsonResult FechaVencimientoSupervivencia(string fechaIni, string opcion)
        {
            try
            {
                using (PensionDocumentoPrc prc = new PensionDocumentoPrc(Motor))
                {
                    DateTime? fechaVencimiento = prc.FechaVencimientoSupervivencia(fechaIni, opcion);

                    if (fechaVencimiento.HasValue)
                        return Json(new { success = 1, Message = fechaVencimiento.Value.ToShortDateString() }, JsonRequestBehavior.AllowGet);

                    return Json(new { success = 1, Message = "" }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { success = 0, Message = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Llenar

        /// <summary>
        /// Each Cargar loader opens its own ClasesGeneralesPrc, reads a list as LsSel and stores
        /// its DataSource in ViewBag as a select list under a fixed key that the views read.
        /// </summary>
        private void CargarListaTipoAfiliado()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = prc.CargarListaTipoPensionado();
                ViewBag.ListaTipoAfiliado = DataSourceASelectList(lsSel.DataSource);
            }
        }

        private void CargarListaTipoPension()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = prc.CargarListaTipoPrestacion();
                ViewBag.ListaTipoPension = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fixed list of answer states. The selected first entry has an empty value, so submitting
        /// without a choice posts an empty value. The codes 2 and 5 are the values sent for the
        /// entries labelled Aprobado and Devuelto.
        /// </summary>
        private void CargarListaEstadoRespuesta()
        {
            List<SelectListItem> ListaEstadoRespuesta =
                new List<SelectListItem>();
            ListaEstadoRespuesta.Add(new SelectListItem { Value = "", Text = "(seleccionar)", Selected = true });
            ListaEstadoRespuesta.Add(new SelectListItem { Value = "2", Text = "Aprobado" });
            ListaEstadoRespuesta.Add(new SelectListItem { Value = "5", Text = "Devuelto" });

            ViewBag.ListaEstadoRespuesta = ListaEstadoRespuesta;
        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // Restricts the document-type list to codes 1 and 5.
                string filtro = @"CODTIPODOCUMENTO IN (1, 5)";
                LsSel lsSel = prc.CargarListaTipoDocumento(filtro, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        private void CargarListaPensionTipoDocumento()
        {
            using (ClasesGeneralesPrc prc = new ClasesGeneralesPrc(Motor))
            {
                // The allowed codes come from the configuration key PEN_TIPDOCLIS, or from the
                // literal list when that applies. The text is put verbatim into an IN clause, so
                // it must be comma-separated codes: "1,3" yields CODPENSIONTIPODOCUMENTO IN (1,3).
                string tipDocLis = Motor.LeerConfiguracion2("PEN_TIPDOCLIS", "1,3,4,5,7,8,9");
                string filtro = $"CODPENSIONTIPODOCUMENTO IN ({tipDocLis})";
                LsSel lsSel = prc.CargarListaPensionTipoDocumento(filtro, true);
                ViewBag.ListaPensionTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        #endregion Llenar

        /// <summary>
        /// Returns as plain text the MENSAJE column of MENSAJE_TPE for the given code. The code
        /// goes through Motor.Sql.Cadena before it is appended to the query. The second argument of
        /// LeerEscalar is a label that names the code. No verb attribute is set, so any HTTP method
        /// reaches this action.
        /// </summary>
        public ActionResult Mensaje(string codmensaje)
        {
            return
                Content(
                    Motor.LeerEscalar(
                        "SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena(codmensaje),
                        "Configurar mensaje: " + codmensaje).ToString());
        }
    }
}
