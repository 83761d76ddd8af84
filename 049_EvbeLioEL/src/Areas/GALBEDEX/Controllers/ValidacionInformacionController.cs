/*
 * Serves the validation step of a prestación económica. It shows and confirms the labor history,
 * records inconsistencies with an optional attached file, handles the upload, download and removal
 * of "other documents", and returns salary and consolidated labor history as JSON. Many actions
 * first call CertificacionCesantiasPrc.EsCertificacionIndependiente to decide whether the code
 * belongs to an independent cesantías certification or to a regular prestación; that choice
 * selects the state check, the save method and the redirect target. Full-page actions report
 * errors through Mensajes and redisplay the view, partial actions put the text in
 * ViewBag.MensajeError, and JSON actions return OperacionExitosa 0 with mensajeError. Stored files
 * live in the Pendientes folder of PrestacionDocumentoNasPrc, and the database row keeps the
 * generated name next to the user's original name.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;

using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
using PrestacionOtroDocumento_MPE = FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Motor, Mensajes, MostrarMensajes and DataSourceASelectList are not declared here and come
    /// from PrestacionBaseController; process objects built with Motor are opened in using blocks
    /// so they are disposed before the action returns.
    /// </summary>
    public class ValidacionInformacionController : PrestacionBaseController
    {
        #region historiaLaboral
        [HttpGet]
        public ActionResult HistoriaLaboral(decimal codProcesoPrestacion)
        {
            // Starts as an empty model so the view still renders if loading throws.
            HistoriaLaboralViewModel hlvm = new HistoriaLaboralViewModel();

            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Loads by the process code, unlike HistoriaLaboralCes, which loads by the
                    // prestación económica code.
                    hlvm = prc.CargarHistoriaLaboralXProceso(codProcesoPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors raised as ApplicationException are shown as a warning
                // (Precaucion); this catch must stay ahead of the general Exception catch.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Precaucion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Any other exception goes to the MostrarMensajes overload that takes the
                // exception itself.
                MostrarMensajes(ex);
            }
            return View(hlvm);
        }
        #endregion

        #region Documentos
        [HttpGet]
        public ActionResult HistoriaLaboralCes(decimal codSolicitud)
        {
            HistoriaLaboralViewModel hlvm = new HistoriaLaboralViewModel();

            // The incoming solicitud code is used directly as the prestación económica code.
            decimal codPrestacionEconomica = codSolicitud;
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    hlvm = prc.CargarHistoriaLaboral(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Precaucion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // The action name differs from the view name, so the HistoriaLaboral view is named
            // explicitly and shared with the GET above.
            return View("HistoriaLaboral", hlvm);
        }

        /// <summary>
        /// Marcar que la historia laboral es correcta
        /// </summary>
        /// <param name="historiaLaboral"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult HistoriaLaboral(HistoriaLaboralViewModel historiaLaboral)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Calls the overload that takes the posted model before the branch, so it runs
                    // for both kinds of prestación.
                    prc.CargarHistoriaLaboral(historiaLaboral);
                    // Independent certifications and regular prestaciones use different state
                    // checks, save methods and follow-up screens.
                    if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, historiaLaboral.CodPrestacionEconomica))
                    {
                        // Checks the state against effect "ACCHECER" before saving; if this raises
                        // an ApplicationException, nothing is saved and the posted model is
                        // redisplayed with a warning.
                        CertificacionCesantiasPrc.ValidarEstadoEfecto(Motor, historiaLaboral.CodPrestacionEconomica, "ACCHECER", true);
                        prc.GuardarRespuestaHistoriaLaboralCes(historiaLaboral);
                        // Issues a permanent (301) redirect to the certification process screen,
                        // passing the fixed codigo "Certificacion" and the prestación code.
                        return RedirectToActionPermanent("ProcesoCertificacionCesantias", "ProcesoCertificacion", new { codigo = "Certificacion", codPrestacionEconomica=historiaLaboral.CodPrestacionEconomica });
                    }
                    else
                    {
                        // Same "ACCHECER" state check, but through PrestacionEconomicaPrc for a
                        // regular prestación.
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, historiaLaboral.CodPrestacionEconomica, "ACCHECER", true);
                        prc.GuardarRespuestaHistoriaLaboral(historiaLaboral);
                        // Here the prestación code itself is sent as codigo to the
                        // ProcesoPrestacion screen.
                        return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { codigo = historiaLaboral.CodPrestacionEconomica });
                    }
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Precaucion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only after an exception was caught; the posted data is shown again so the
            // user does not lose it.
            return View(historiaLaboral);
        }
        #endregion

        /// <summary>
        /// Acceso al módulo
        /// </summary>
        /// <param name="codSolicitud">Código de la solicitud</param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Consultar(decimal codSolicitud)
        {
            EditarViewModel cvm = new EditarViewModel();

            decimal codPrestacionEconomica = codSolicitud;
            try
            {
                // Uses the ValidacionInformacionPrc from the FM.Proceso namespace, whose CargarCes
                // and Cargar return the EditarViewModel.
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    // Independent certifications load through CargarCes, all others through
                    // Cargar.
                    if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, codPrestacionEconomica))
                        cvm = prc.CargarCes(codPrestacionEconomica);
                    else
                        cvm = prc.Cargar(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Precaucion, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(cvm);
        }

        /// <summary>
        /// Cargar los id de las inconsistencias marcadas a una prestación económica
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        public ActionResult CargarInconsistencias(decimal codPrestacionEconomica)
        {
            // Empty list so the partial still renders when loading fails.
            var lista = new List<Inconsistencia>();

            try
            {
                // Fills ViewBag.ListaEntidad for the partial's selector first; if this throws, the
                // inconsistency list is not loaded either.
                CargarListaEntidad(codPrestacionEconomica);

                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    lista = prc.CargarInconsistencias(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                // The partial is still returned, with the empty list and this error text.
                ViewBag.MensajeError = String.Format("Error cargando los documentos: {0}", ex.Message);
            }

            return PartialView("_Inconsistencias", lista);
        }

        /// <summary>
        /// Guardar un inconsistencia, incluyendo el cargue de un archivo
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult GuardarInconsistencia()
        {
            try
            {
                // Stays empty when no file is posted, which later skips the file upload.
                string nombreArchivo = "";
                HttpFileCollectionBase archivos = null;
                HttpPostedFileBase archivo = null;

                // A file is optional; an inconsistency can be saved with only its form fields.
                if (Request.Files.Count > 0)
                {
                    archivos = Request.Files;
                    archivo = archivos[0];

                    // The limit is 5,120,000 bytes, so a file of exactly 5,120,000 bytes passes
                    // and one of 5,120,001 is refused before anything is saved.
                    if(archivo.ContentLength > 5120000)
                        return Json(new { OperacionExitosa = 0, mensajeError = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                    // Internet Explorer can send the full client path as FileName; splitting on
                    // backslash and keeping the last piece turns a path ending in \informe.pdf
                    // into informe.pdf.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] archivoCompleto = archivo.FileName.Split(new Char[] { '\\' });
                        nombreArchivo = archivoCompleto[archivoCompleto.Length - 1];
                    }
                    else
                        nombreArchivo = archivo.FileName;
                }

                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Convert.ToDecimal turns a missing field (null) into 0 and throws on
                    // non-numeric text, which the catch turns into an error response.
                    var codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);

                    // Picks the state check for the prestación kind, as in the labor history POST;
                    // a failing check stops the save.
                    if (CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, codPrestacionEconomica))
                    {
                        CertificacionCesantiasPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHECER", true);
                    }
                    else
                    {
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHECER", true);
                    }

                    var codEntidadInconsistencia = Convert.ToDecimal(Request.Form["CodEntidadInconsistencia"]);
                    var descripcion = Request.Form["DescripcionInconsistencia"];
                    var observaciones = Request.Form["ObservacionesInconsistencia"];

                    // The inconsistency row is saved before the file so its new CODINCONSISTENCIA
                    // can be part of the stored file name.
                    var inconsistenciaNueva = prc.GuardarInconsistencia(codPrestacionEconomica, codEntidadInconsistencia, descripcion, observaciones);

                    if (!String.IsNullOrWhiteSpace(nombreArchivo))
                    {
                        var docum = new PrestacionDocumentoNasPrc();
                        // The stored name is built from the original name, the prestación code and
                        // the new inconsistency code.
                        var nuevoNombreArchivo = prc.ObtenerNuevoNombreArchivo(nombreArchivo, codPrestacionEconomica, inconsistenciaNueva.CODINCONSISTENCIA);
                        // The upload stream goes to the Pendientes folder under the generated
                        // name.
                        docum.CargarDocumento(codPrestacionEconomica, EnumPECarpeta.Pendientes, archivo.InputStream, nuevoNombreArchivo);
                        // Records the folder name, the user's original name and the stored name on
                        // the inconsistency row; EliminarInconsistencia later relies on RUTA and
                        // NOMBREARCHIVO.
                        prc.ActualizarInconsistenciaArchivo(inconsistenciaNueva.CODINCONSISTENCIA, EnumPESharepointCarpeta.Pendientes.ToString(), nombreArchivo, nuevoNombreArchivo);
                    }
                }

                return Json(new { OperacionExitosa = 1 });
            }
            catch (Exception ex)
            {
                // Failures are logged through UtilHGPrc.EventoCatch with area "EL" and module
                // "ValidacionInformacion" before the error JSON is returned.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Eliminar un inconsistencia, incluyendo el eliminado del archivo
        /// </summary>
        /// <param name="codInconsistencia"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarInconsistencia(decimal codInconsistencia)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Loaded before deletion because its file data and prestación code are needed
                    // after the row is removed.
                    var inc = prc.CargarInconsistencia(codInconsistencia);

                    if(inc==null)
                        throw new ApplicationException(String.Format("No se encontró la inconsistencia con código {0}", codInconsistencia));

                    // The row is removed first; if the file removal that follows throws, the
                    // response reports OperacionExitosa 0 even though the row is already gone.
                    prc.EliminarInconsistencia(codInconsistencia);

                    // Only inconsistencies saved with a file have RUTA set, so rows without a file
                    // skip storage entirely.
                    if (!String.IsNullOrWhiteSpace(inc.RUTA))
                    {
                        var docum = new PrestacionDocumentoNasPrc();
                        docum.EliminarDocumento(inc.CODPRESTACIONECONOMICA, EnumPECarpeta.Pendientes, inc.NOMBREARCHIVO);
                    }

                    return Json(new { OperacionExitosa = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Cargar los id de las inconsistencias marcadas a una prestación económica
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        public ActionResult CargarInconsistenciasConsulta(decimal codPrestacionEconomica)
        {
            var lista = new List<Inconsistencia>();

            try
            {
                // Same loading as CargarInconsistencias, including the entity list, but it renders
                // the _InconsistenciasConsulta partial.
                CargarListaEntidad(codPrestacionEconomica);

                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    lista = prc.CargarInconsistencias(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = String.Format("Error cargando los documentos: {0}", ex.Message);
            }

            return PartialView("_InconsistenciasConsulta", lista);
        }

        [HttpGet]
        public JsonResult MostrarInconsistenciaObservaciones(decimal codInconsistencia)
        {
            try
            {
                // If CargarInconsistencia returns null, reading OBSERVACIONES throws and the catch
                // returns OperacionExitosa 0.
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    var inc = prc.CargarInconsistencia(codInconsistencia);

                    return Json(new { OperacionExitosa = 1, observaciones = inc.OBSERVACIONES }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult CargarInconsistenciaRespuesta(decimal codInconsistencia)
        {
            try
            {
                using (FM.Proceso.ValidacionInformacionPrc prc = new FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    // Returns only the adjustment fields, AJUSTEAPLICADO and OBSERVACIONESAJUSTE,
                    // for the response of an inconsistency.
                    var inc = prc.CargarInconsistencia(codInconsistencia);

                    return Json(new { OperacionExitosa = 1, ajusteAplicado = inc.AJUSTEAPLICADO, observacionesAjuste = inc.OBSERVACIONESAJUSTE }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Shared by both inconsistency partials; it turns the entity list for the prestación into
        /// select items headed by the "&lt;seleccionar&gt;" entry and stores them in
        /// ViewBag.ListaEntidad.
        /// </summary>
        private void CargarListaEntidad(decimal codPrestacionEconomica)
        {
            using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
            {
                var listaGenerica = prc.CargarListaEntidad(codPrestacionEconomica);

                var lista = DataSourceASelectList(listaGenerica, "<seleccionar>");

                ViewBag.ListaEntidad = lista;
            }
        }

        #region Ajustes de la información (Antiguo validacion información)
        /// <summary>
        /// Carga el layer de la historia salarial en la vista
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // The salary history list is returned as JSON for the client-side layer, with
                    // AllowGet because this is a GET action.
                    var list = prc.ObtenerHistoriaSalarialView(codPrestacionEconomica);
                    return Json(new { OperacionExitosa = 1, historiasSalariales = list }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region OtrosDocumentos

        /// <summary>
        /// Carga el partial
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica, string tipo)
        {
            var modelo = new PrestacionOtroDocumentoViewModel();

            // tipo only reaches the view through ViewBag; the model is always loaded with the
            // fixed value "Docente".
            ViewBag.Tipo = tipo;

            try
            {
                using (PrestacionDocumentoPrc dprc = new PrestacionDocumentoPrc(Motor))
                {
                    modelo = dprc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Docente");
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders, with an empty model and the message in
                // ViewBag.
                ViewBag.MensajeError = String.Format("Error: {0}", ex.Message);
            }

            return PartialView("_OtrosDocumentos", modelo);
        }

        /// <summary>
        /// Guardar los otros documentos
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult OtrosDocumentos()
        {
            try
            {
                // Unlike inconsistencies, this upload needs a file; without one the
                // ApplicationException ends in the error JSON.
                if (Request.Files.Count == 0)
                    throw new ApplicationException("No selecciono ningún archivo");

                string nombreArchivo = "";
                HttpPostedFileBase archivo = Request.Files[0];

                // Same 5,120,000-byte limit as the inconsistency upload.
                if (archivo.ContentLength > 5120000)
                    return Json(new { OperacionExitosa = 0, mensajeError = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                // Keeps only the last part of an Internet Explorer full path, as in
                // GuardarInconsistencia.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] archivoCompleto = archivo.FileName.Split(new Char[] { '\\' });
                    nombreArchivo = archivoCompleto[archivoCompleto.Length - 1];
                }
                else
                    nombreArchivo = archivo.FileName;

                using (PrestacionActoPrc aprc = new PrestacionActoPrc(Motor))
                {
                    using (PrestacionDocumentoPrc dprc = new PrestacionDocumentoPrc(Motor))
                    {
                        var docum = new PrestacionDocumentoNasPrc();
                        PrestacionOtroDocumento_MPE od = new PrestacionOtroDocumento_MPE();
                        // Request[...] reads the value from any request collection, not only the
                        // form; a missing value becomes 0.
                        od.CODPRESTACIONECONOMICA = Convert.ToDecimal(Request["codPrestacionEconomica"]);

                        // The stored name comes from PrestacionActoPrc, based on the original name
                        // and the prestación code.
                        var nuevoNombre = aprc.ObtenerNuevoNombreOtroDocumento(nombreArchivo, od.CODPRESTACIONECONOMICA);

                        //Cargar el documento
                        docum.CargarDocumento(od.CODPRESTACIONECONOMICA, EnumPECarpeta.Pendientes, archivo.InputStream, nuevoNombre);

                        // The record is filled and inserted only after the upload call has
                        // returned.
                        od.DESCRIPCION = Request["descripcion"];
                        od.OBSERVACIONES = Request["observaciones"];
                        // NOMBRE holds the stored name used for download; NOMBREORIGINAL keeps the
                        // user's name for the download prompt.
                        od.NOMBRE = nuevoNombre;
                        od.NOMBREORIGINAL = nombreArchivo;
                        // RUTA keeps the folder name as text, matching the folder used for the
                        // upload.
                        od.RUTA = EnumPECarpeta.Pendientes.ToString();
                        dprc.InsertarOtroDocumento(od, false);

                        return Json(new { OperacionExitosa = 1 });
                    }
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message });
            }
        }

        /// <summary>
        /// Descargar un archivo de otros documentos
        /// </summary>
        /// <param name="codPrestacionOtroDocumento"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult DescargarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc dprc = new PrestacionDocumentoPrc(Motor))
                {
                    // A missing record is turned into an ApplicationException with the requested
                    // code.
                    var otrodoc = dprc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);

                    if (otrodoc == null)
                        throw new ApplicationException(String.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    var docum = new PrestacionDocumentoNasPrc();
                    // Reads the stored file from the Pendientes folder by its generated name.
                    var stream = docum.DescargarDocumento(otrodoc.CODPRESTACIONECONOMICA, EnumPECarpeta.Pendientes, otrodoc.NOMBRE);
                    // The content type is derived from the stored file's extension.
                    string tipo = MimeTypes.GetContentType(otrodoc.NOMBRE);

                    // The browser receives the file under the user's original name, not the
                    // generated one.
                    return File(stream, tipo, otrodoc.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Errors come back as plain text content instead of a file.
                return Content(String.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Anular un otro documento
        /// </summary>
        /// <param name="codPrestacionOtroDocumento"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc dprc = new PrestacionDocumentoPrc(Motor))
                {
                    // The record is loaded first so its prestación code and stored name are still
                    // known after deletion.
                    var otrodoc = dprc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);

                    if (otrodoc == null)
                        throw new ApplicationException(String.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    // The database record is removed before the stored file.
                    dprc.EliminarOtroDocumento(codPrestacionOtroDocumento);

                    var docum = new PrestacionDocumentoNasPrc();
                    docum.EliminarDocumento(otrodoc.CODPRESTACIONECONOMICA, EnumPECarpeta.Rechazados, otrodoc.NOMBRE);

                    return Json(new { OperacionExitosa = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region HistoriaLabConsolidada
        /// <summary>
        /// Carga el layer de la historia laboral consolidada en la vista
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        /// <returns></returns>
        [HttpGet]
        public JsonResult CargarHistoriaLabConsolidada(decimal codPrestacionEconomica)
        {
            try
            {
                using (ValidacionInformacionPrc prc = new ValidacionInformacionPrc(Motor))
                {
                    // Returns the consolidated labor history list as JSON for the client-side
                    // layer; any error becomes OperacionExitosa 0 with the message.
                    var list = prc.ObtenerHistoriaLabConsolidadaView(codPrestacionEconomica);
                    return Json(new { OperacionExitosa = 1, historiaLabConsolidada = list }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { OperacionExitosa = 0, mensajeError = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
