/*
 * Serves the MVC actions for the information-validation step of an economic benefit: the labor
 * history, registered inconsistencies with an optional attached file, salary and consolidated
 * labor history, and "other documents" with their stored files. Each action opens a process object
 * over the inherited Motor in a using block, does its work and reports failures in one of three
 * ways. Full views use Mensajes/MostrarMensajes, partial views set ViewBag.MensajeError, and JSON
 * actions return an object with Estado 1 or Estado 0 plus Mensaje. Labor-history and inconsistency
 * writes first call PrestacionEconomicaPrc.ValidarEstadoEfecto with "ACCHECER". Uploaded files go
 * to storage through PrestacionDocumentoNasPrc under a prefixed name, while the database row keeps
 * both the prefixed and the original name.
 */
#region Using

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
using PrestacionOtroDocumento_MPE = FendaNo.Modelo.Particular.PE.PrestacionOtroDocumento_MPE;

#endregion

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Inherits Motor, Mensajes and DataSourceASelectList from PrestacionBaseController; every
    /// action here depends on them.
    /// </summary>
    public class ValidacionInformacionElController : PrestacionBaseController
    {
        /// <summary>
        /// Renders the labor history for a process. When any step throws, the view still receives
        /// the empty HistoriaLaboralViewModel created first, together with the error messages.
        /// </summary>
        [HttpGet]
        public ActionResult HistoriaLaboral(decimal codProcesoPrestacion)
        {
            var vhl = new HistoriaLaboralViewModel();
            try
            {
                using (var navegador = new ValidacionInformacionPrc(Motor))
                {
                    // The parameter identifies a process, not a benefit. The history is loaded by
                    // the CODPRESTACIONECONOMICA of that process, so a missing process fails here
                    // before any history is read.
                    var proceso = navegador.ObtenerProcesoPrestacion(codProcesoPrestacion);
                    vhl = navegador.CargarHistoriaLaboral(proceso.CODPRESTACIONECONOMICA);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are added as error messages and shown. Any other
                // exception goes to the overload of MostrarMensajes that takes the exception.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(vhl);
        }

        /// <summary>
        /// Saves the posted labor history in a fixed order: load the posted model into the process,
        /// check the benefit state, save, then redirect. A failure at any step re-renders the
        /// posted model with the messages.
        /// </summary>
        [HttpPost]
        public ActionResult HistoriaLaboral(HistoriaLaboralViewModel historiaLaboral)
        {
            try
            {
                using (var navegador = new ValidacionInformacionPrc(Motor))
                {
                    navegador.CargarHistoriaLaboral(historiaLaboral);
                    // When the benefit is not in a state that allows "ACCHECER", this throws and
                    // the save on the next line never runs.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, historiaLaboral.CodPrestacionEconomica, "ACCHECER", true);
                    navegador.GuardarRespuestaHistoriaLaboral(historiaLaboral);
                    // Sends a permanent (301) redirect to ProcesoPrestacion, passing the benefit
                    // code as "codigo".
                    return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion", new { codigo = historiaLaboral.CodPrestacionEconomica });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(historiaLaboral);
        }

        /// <summary>
        /// Read-only view that uses the FM namespace process and EditarViewModel rather than the PE
        /// types used by the other actions here.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            var vm = new EvbeLio.FM.Modelo.EditarViewModel();
            try
            {
                using (var pc = new EvbeLio.FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    vm = pc.Cargar(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(vm);
        }

        #region Cargue de inconsistencias

        /// <summary>
        /// Fills ViewBag.ListaEntidad before loading the list, because the "_Inconsistencias"
        /// partial needs it. If either call throws, the partial is still returned, with an empty
        /// list and ViewBag.MensajeError set.
        /// </summary>
        public ActionResult CargarInconsistencias(decimal codPrestacionEconomica)
        {
            var lista = new List<Inconsistencia>();
            try
            {
                CargarListaEntidad(codPrestacionEconomica);
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    lista = pc.CargarInconsistencias(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return this.PartialView("_Inconsistencias", lista);
        }

        /// <summary>
        /// Reads a multipart form in which the file is optional. The outcome is always a JSON
        /// Estado, because every exception is logged and turned into Estado 0.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarInconsistencia()
        {
            try
            {
                var nombreArchivo = "";
                HttpFileCollectionBase HttpFileCollectionBaseobj = null;
                HttpPostedFileBase file = null;
                if (Request.Files.Count > 0)
                {
                    HttpFileCollectionBaseobj = Request.Files;
                    file = HttpFileCollectionBaseobj[0];
                    // The limit is 5,120,000 bytes. For example, a 5,200,000-byte file returns
                    // Estado 0 here, before the state check and before anything is saved.
                    if (file.ContentLength > 5120000) return Json(new { Estado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                    // Internet Explorer can send the full client path as FileName, so only the
                    // part after the last backslash is kept. For example, "C:\docs\acta.pdf"
                    // becomes "acta.pdf". Other browsers' FileName is used unchanged.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] testFiles = file.FileName.Split(new char[] { '\\' });
                        nombreArchivo = testFiles[testFiles.Length - 1];
                    }
                    else
                    {
                        nombreArchivo = file.FileName;
                    }
                }
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    // A missing form value converts to 0. A non-numeric value throws
                    // FormatException, which the catch returns as Estado 0.
                    var codPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    // The state check comes after the file is read but before any insert, so a
                    // benefit in the wrong state gets no record and no stored file.
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHECER", true);
                    var codEntidadInconsistencia = Convert.ToDecimal(Request.Form["CodEntidadInconsistencia"]);
                    var descripcion = Request.Form["DescripcionInconsistencia"];
                    var observaciones = Request.Form["ObservacionesInconsistencia"];
                    // The record must be saved first, because its generated CODINCONSISTENCIA is
                    // part of the prefixed file name built below.
                    var inconsistencia = pc.GuardarInconsistencia(codPrestacionEconomica, codEntidadInconsistencia, descripcion, observaciones);
                    // nombreArchivo is non-blank only when a file was posted with a name, so file
                    // is non-null inside this block.
                    if (!String.IsNullOrWhiteSpace(nombreArchivo))
                    {
                        var nas = new PrestacionDocumentoNasPrc();
                        var nombrePrefijado = pc.ObtenerNuevoNombreArchivo(nombreArchivo, codPrestacionEconomica, inconsistencia.CODINCONSISTENCIA);
                        // The stream is stored under the prefixed name in the PRESTACION folder.
                        // The record is then updated with the folder name, the original name and
                        // the prefixed name.
                        nas.CargarDocumento(codPrestacionEconomica, EnumPECarpeta.PRESTACION, file.InputStream, nombrePrefijado);
                        pc.ActualizarInconsistenciaArchivo(inconsistencia.CODINCONSISTENCIA, EnumPESharepointCarpeta.PRESTACION.ToString(), nombreArchivo, nombrePrefijado);
                    }
                }
                return Json(new { Estado = 1 });
            }
            catch (Exception ex)
            {
                // The exception is recorded through UtilHGPrc.EventoCatch with these two labels
                // before its message is returned.
                UtilHGPrc.EventoCatch(Motor, ex, "EL", "ValidacionInformacion");
                return Json(new { Estado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Loads the inconsistency first, because its benefit code is needed for the state check
        /// and its file data for removal. An unknown code becomes an ApplicationException returned
        /// as Estado 0.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarInconsistencia(decimal codInconsistencia)
        {
            try
            {
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    var i = pc.CargarInconsistencia(codInconsistencia);
                    if (i == null) throw new ApplicationException(String.Format("No se encontró la inconsistencia con código {0}", codInconsistencia));
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, i.CODPRESTACIONECONOMICA, "ACCHECER", true);
                    // The row is deleted before the stored file. If the file deletion then throws,
                    // the response is Estado 0 even though the row is already gone.
                    pc.EliminarInconsistencia(codInconsistencia);

                    // A file is removed only when RUTA is non-blank, meaning a file was attached
                    // when the inconsistency was saved.
                    if (!String.IsNullOrWhiteSpace(i.RUTA))
                    {
                        var nas = new PrestacionDocumentoNasPrc();
                        nas.EliminarDocumento(i.CODPRESTACIONECONOMICA, EnumPECarpeta.PRESTACION, i.NOMBREARCHIVO);
                    }
                    return Json(new { Estado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same loading steps as CargarInconsistencias, but renders the "_InconsistenciasConsulta"
        /// partial and does no state check.
        /// </summary>
        public ActionResult CargarInconsistenciasConsulta(decimal codPrestacionEconomica)
        {
            var lista = new List<Inconsistencia>();
            try
            {
                CargarListaEntidad(codPrestacionEconomica);
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    lista = pc.CargarInconsistencias(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return this.PartialView("_InconsistenciasConsulta", lista);
        }

        /// <summary>
        /// Returns only the observations of one inconsistency. If CargarInconsistencia returns
        /// null, reading OBSERVACIONES throws NullReferenceException, which is returned as Estado
        /// 0.
        /// </summary>
        [HttpGet]
        public JsonResult MostrarInconsistenciaObservaciones(decimal codInconsistencia)
        {
            try
            {
                using (var pc = new EvbeLio.FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    var i = pc.CargarInconsistencia(codInconsistencia);

                    return Json(new
                    {
                        Estado = 1,
                        Observacion = i.OBSERVACIONES
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Estado = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the applied adjustment and its observations for one inconsistency, wrapped in
        /// the same Estado envelope.
        /// </summary>
        [HttpGet]
        public JsonResult CargarInconsistenciaRespuesta(decimal codInconsistencia)
        {
            try
            {
                using (var pc = new EvbeLio.FM.Proceso.ValidacionInformacionPrc(Motor))
                {
                    var i = pc.CargarInconsistencia(codInconsistencia);

                    return Json(new
                    {
                        Estado = 1,
                        Ajuste = i.AJUSTEAPLICADO,
                        Observaciones = i.OBSERVACIONESAJUSTE
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Estado = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Builds the entity drop-down for the inconsistency partials, with "&lt;Seleccionar&gt;"
        /// as the placeholder entry. Callers must run this before rendering, because the partials
        /// read ViewBag.ListaEntidad.
        /// </summary>
        private void CargarListaEntidad(decimal codPrestacionEconomica)
        {
            using (var vic = new ValidacionInformacionPrc(Motor))
            {
                var ListaEntidad = vic.CargarListaEntidad(codPrestacionEconomica);
                var SelectListItemListaEntidad = DataSourceASelectList(ListaEntidad, "<Seleccionar>");
                ViewBag.ListaEntidad = SelectListItemListaEntidad;
            }

        }
        #endregion

        #region Historia salarial
        /// <summary>
        /// Returns the salary history as Lista with Estado 1, or the exception message with Estado
        /// 0. GET is allowed explicitly.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacionEconomica)
        {
            try
            {
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    var lista = pc.ObtenerHistoriaSalarialView(codPrestacionEconomica);
                    return Json(new
                    {
                        Estado = 1,
                        Lista = lista
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new
                {
                    Estado = 0,
                    Mensaje = e.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
        #region Otros documentos
        /// <summary>
        /// tipo is only passed on to the partial through ViewBag.Tipo. The view model is always
        /// selected with "Docente", whatever tipo holds.
        /// </summary>
        [HttpGet]
        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica, string tipo)
        {
            var vmOtroDocumento = new PrestacionOtroDocumentoViewModel();
            ViewBag.Tipo = tipo;

            try
            {
                using (var pdc = new PrestacionDocumentoPrc(Motor))
                {
                    vmOtroDocumento = pdc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Docente");
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return this.PartialView("_OtrosDocumentos", vmOtroDocumento);
        }

        /// <summary>
        /// Uploads an "other document". Posting no file raises an ApplicationException, so the
        /// caller receives Estado 0 with that message.
        /// </summary>
        [HttpPost]
        public JsonResult OtrosDocumentos()
        {
            try
            {
                if (Request.Files.Count == 0) throw new ApplicationException("No selecciono ningún archivo");
                var nombreArchivo = "";
                var file = Request.Files[0];
                // Same 5,120,000-byte limit and Internet Explorer path trimming as
                // GuardarInconsistencia.
                if (file.ContentLength > 5120000) return Json(new { Estado = 0, Mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testFiles = file.FileName.Split(new char[] { '\\' });
                    nombreArchivo = testFiles[testFiles.Length - 1];
                }
                else
                {
                    nombreArchivo = file.FileName;
                }
                using (var pac = new PrestacionActoPrc(Motor))
                using (var pdc = new PrestacionDocumentoPrc(Motor))
                {
                    var nas = new PrestacionDocumentoNasPrc();
                    // Request[...] looks the key up in the query string, the form, cookies and
                    // server variables, so the benefit code may arrive by any of these.
                    var otroDocumento = new PrestacionOtroDocumento_MPE() { CODPRESTACIONECONOMICA = Convert.ToDecimal(Request["codPrestacionEconomica"]) };
                    var nombrePrefijado = pac.ObtenerNuevoNombreOtroDocumento(nombreArchivo, otroDocumento.CODPRESTACIONECONOMICA);
                    // The file is stored before the record is inserted. The stored NOMBRE must
                    // equal the prefixed name used here, because download and delete look the file
                    // up by NOMBRE.
                    nas.CargarDocumento(otroDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.PRESTACION, file.InputStream, nombrePrefijado);
                    otroDocumento.DESCRIPCION = Request["descripcion"];
                    otroDocumento.OBSERVACIONES = Request["observaciones"];
                    otroDocumento.NOMBRE = nombrePrefijado;
                    otroDocumento.NOMBREORIGINAL = nombreArchivo;
                    otroDocumento.RUTA = EnumPECarpeta.PRESTACION.ToString();
                    pdc.InsertarOtroDocumento(otroDocumento, false);
                    return Json(new { Estado = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Streams a stored document back to the browser. The content type is chosen from the
        /// prefixed stored name, and the download is offered under the original name. Any error is
        /// returned as plain text instead of a file.
        /// </summary>
        [HttpGet]
        public ActionResult DescargarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (var pdc = new PrestacionDocumentoPrc(Motor))
                {
                    var otroDocumento = pdc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);
                    if (otroDocumento == null) throw new ApplicationException(String.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    var nas = new PrestacionDocumentoNasPrc();
                    Stream stream = nas.DescargarDocumento(otroDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.PRESTACION, otroDocumento.NOMBRE);
                    var contentType = MimeTypes.GetContentType(otroDocumento.NOMBRE);
                    return File(stream, contentType, otroDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Deletes the record and then the stored file by NOMBRE. Unlike inconsistency deletion,
        /// there is no RUTA check and no state validation.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (var pdc = new PrestacionDocumentoPrc(Motor))
                {
                    var otroDocumento = pdc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);
                    if (otroDocumento == null) throw new ApplicationException(String.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));

                    pdc.EliminarOtroDocumento(codPrestacionOtroDocumento);

                    var nas = new PrestacionDocumentoNasPrc();
                    nas.EliminarDocumento(otroDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.PRESTACION, otroDocumento.NOMBRE);
                    return Json(new { Estado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
        #region Historia Laboral Consolidada
        /// <summary>
        /// Returns the consolidated labor history as Lista with Estado 1, or Estado 0 with the
        /// exception message.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaLabConsolidada(decimal codPrestacionEconomica)
        {
            try
            {
                using (var pc = new ValidacionInformacionPrc(Motor))
                {
                    var lista = pc.ObtenerHistoriaLabConsolidadaView(codPrestacionEconomica);
                    return Json(new
                    {
                        Estado = 1,
                        Lista = lista
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new
                {
                    Estado = 0,
                    Mensaje = e.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
