/*
 * Backs the screen for adjusting an economic benefit and managing its ruling ("fallo") documents.
 * Editing runs as a GET that loads dropdown lists and labour history, then a POST that loads and
 * saves the adjustment before redirecting. The other actions list, download, upload and delete
 * ruling files and their observations through PrestacionDocumentoPrc, each with a new processor
 * that is disposed per request. Errors are reported in three ways. Full views use
 * Mensajes/MostrarMensajes, partial views set ViewBag.MensajeError and render an empty model, and
 * JSON endpoints return ok = 0 with the exception message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;

using MimeTypes = FendaNo.Comun.MimeTypes;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class GestionarAjusteController : PrestacionBaseController
    {
        /// <summary>
        /// Lists are filled into ViewBag before the history is loaded. If either step throws, the
        /// view renders with the empty model created below.
        /// </summary>
        public ActionResult Editar(decimal codProcesoPrestacion)
        {

            GestionarAjusteViewModel TraerDatos = new GestionarAjusteViewModel();
            try
            {
                CargarListas();
                using (GestionarAjustePrc prcGestionarAjuste = new GestionarAjustePrc(Motor))
                {
                    TraerDatos = prcGestionarAjuste.CargarHistoriaLaboral(codProcesoPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages are queued in Mensajes as errors, while any other
                // exception goes straight to MostrarMensajes.
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(TraerDatos);
        }

        [HttpPost]
        public ActionResult Editar(GestionarAjusteViewModel gestionarAjuste)
        {

            try
            {
                // The lists are loaded first so the dropdowns are still available if saving fails
                // and the view is shown again.
                CargarListas();

                // Both calls receive the same posted model, CargarPrestacionAjuste before
                // GuardarAjuste, on one processor instance.
                using (GestionarAjustePrc prcGestionarAjuste = new GestionarAjustePrc(Motor))
                {
                    //Cargar PrestacionAjuste
                    prcGestionarAjuste.CargarPrestacionAjuste(gestionarAjuste);

                    //Guardar Ajuste
                    prcGestionarAjuste.GuardarAjuste(gestionarAjuste);

                    // This line is reached only when both calls succeed. It sends a permanent
                    // (301) redirect to ProcesoPrestacion with the benefit code as a route value.
                    return RedirectToActionPermanent("ProcesoPrestacion", "ProcesoPrestacion",
                        new { codPrestacionEconomica = gestionarAjuste.CodPrestacionEconomica });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, EVROLIN.HG.Comun.ExcepcionTipo.Error, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // This line is reached only after an exception, and it redisplays what the user
            // posted.
            return View(gestionarAjuste);
        }

        [HttpPost]
        public ActionResult ObtenerRadicacion(string codPrestacionEconomica)
        {
            try
            {
                using (GestionarFalloPrc prcGestionarFallo = new GestionarFalloPrc(Motor))
                {
                    // Convert.ToDecimal turns a null string into 0, and non-numeric text throws
                    // FormatException, which the catch below turns into a JSON error.
                    var prestacion = prcGestionarFallo.SeleccionarPrestacionEconomica(Convert.ToDecimal(codPrestacionEconomica));
                    // FECHANURF.Value throws when the date is null, so that case ends in the error
                    // JSON as well. In "MM/dd/yyyy" the "/" is replaced by the current culture's
                    // date separator.
                    return Json(new { Handler = prestacion.NUMERONURF, Resolucion = prestacion.FECHANURF.Value.ToString("MM/dd/yyyy") }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { error = ex.Message });
            }


        }


        /// <summary>
        /// When loading fails, the partial view still renders, with an empty list and the error
        /// text in ViewBag.
        /// </summary>
        public ActionResult CargarDocumentosFallo(decimal codPrestacionEconomica)
        {
            List<PrestacionDocumento> lstDocumentos = new List<PrestacionDocumento>();
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    lstDocumentos = prcPrestacionDocumento.CargarDocumentosFallo(codPrestacionEconomica);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = String.Format("Error cargando los documentos: {0}", ex.Message);
            }

            return PartialView("_PrestacionDocumentosFallo", lstDocumentos);
        }

        public ActionResult CargarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {

            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    // The metadata record supplies two names. NOMBRE decides the MIME type and
                    // NOMBREORIGINAL is the download name offered to the browser.
                    var datosDoc = prcPrestacionDocumento.SeleccionarFallo(codPrestacionEconomica, codTipoDocumento);

                    Stream stream = prcPrestacionDocumento.CargarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);

                    string contentType = MimeTypes.GetContentType(datosDoc.NOMBRE);

                    return File(stream, contentType, datosDoc.NOMBREORIGINAL);
                }


            }
            catch (Exception ex)
            {
                // On failure the response is plain text rather than a file.
                return Content(String.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// This expects a multipart POST with a file plus the form fields CodPrestacionEconomica
        /// and CodTipoDocumento. Only the first uploaded file is used.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarDocumentoFalloSP()
        {
            try
            {

                if (Request.Files.Count == 0) return Json(new { ok = 0, error = "No selecciono ningún archivo" });

                string strFileName = "";
                var _files = Request.Files;
                HttpPostedFileBase _hpf = _files[0];

                // Internet Explorer can send the full client path, so only the segment after the
                // last backslash is kept, e.g. "C:\docs\fallo.pdf" becomes "fallo.pdf".
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] strTesting = _hpf.FileName.Split('\\');
                    strFileName = strTesting[strTesting.Length - 1];
                }
                else
                {
                    strFileName = _hpf.FileName;
                }

                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    // Missing form fields become 0 through Convert.ToDecimal, and malformed ones
                    // throw into the catch.
                    decimal CodPrestacionEconomica = Convert.ToDecimal(Request.Form["CodPrestacionEconomica"]);
                    decimal CodTipoDocumento = Convert.ToDecimal(Request.Form["CodTipoDocumento"]);

                    // The processor derives the storage name from the client name, the benefit and
                    // the document type.
                    string nuevoNombre = prcPrestacionDocumento.ObtenerNuevoNombreArchivo(strFileName, CodPrestacionEconomica, CodTipoDocumento);

                    // The file content is stored under the new name in the PDF folder before the
                    // database record is written.
                    prcPrestacionDocumento.InsertarDocumentoSP(CodPrestacionEconomica, EnumPESharepointCarpeta.PDF, nuevoNombre, _hpf.InputStream);
                    // The record keeps both the client file name and the generated name, and
                    // nameof passes the folder as the string "PDF".
                    prcPrestacionDocumento.InsertarFallo(CodPrestacionEconomica, CodTipoDocumento, strFileName, nuevoNombre, nameof(EnumPESharepointCarpeta.PDF));
                }

                return Json(new { ok = 1 });

            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, error = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult EliminarDocumentoFalloSP(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    // The stored file is removed first and then its record, using the same two
                    // keys.
                    prcPrestacionDocumento.EliminarDocumentoFalloSP(codPrestacionEconomica, codTipoDocumento);
                    prcPrestacionDocumento.EliminarFallo(codPrestacionEconomica, codTipoDocumento);
                }

                return Json(new { ok = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This action and MostrarObservaciones do the same work, loading the same data into the
        /// same partial view.
        /// </summary>
        public ActionResult MostrarDocumento(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones lstDocObservaciones = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    lstDocObservaciones = prcPrestacionDocumento.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = String.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            return PartialView("_PrestacionDocumentoObs", lstDocObservaciones);
        }

        public ActionResult MostrarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones lstDocObservaciones = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    lstDocObservaciones = prcPrestacionDocumento.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = String.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            return PartialView("_PrestacionDocumentoObs", lstDocObservaciones);
        }

        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacion documentoObservacion)
        {
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    // The observation is saved exactly as bound from the posted form.
                    prcPrestacionDocumento.InsertarObservaciones(documentoObservacion);
                    return Json(new { ok = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, error = ex.Message });
            }
        }

        public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones observaciones = new PrestacionDocumentoObservaciones();
            try
            {
                using (var prcPrestacionDocumento = new PrestacionDocumentoPrc(Motor))
                {
                    observaciones = prcPrestacionDocumento.CargarDocumentoFallo(codPrestacionEconomica, codTipoDocumento);
                }

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = String.Format("No se pudo cargar el documento: {0}", ex.Message);
            }

            // Only the Observaciones collection of the loaded object goes to the detail partial.
            // After a failed load that is the property of the fresh object created above.
            return PartialView("_PrestacionDocumentoObsDet", observaciones.Observaciones);
        }

        #region ListarListas
        /// <summary>
        /// The previous filings of the current employee (CodEmpleado) become a
        /// code-to-filing-number map for a dropdown. ToDictionary throws ArgumentException if two
        /// rows share a CODPRESTACIONECONOMICA.
        /// </summary>
        private void CargarListaRadicacionPrevia()
        {
            using (var prcRadicar = new GestionarFalloPrc(Motor))
            {
                var lstRadicacionPrevia = prcRadicar.CargarListaRadicacionPrevia(CodEmpleado);

                var radicaciondictionary = lstRadicacionPrevia.ToDictionary(x => x.CODPRESTACIONECONOMICA.ToString(), x => x.NUMERONURF.ToString());

                ViewBag.ListaRadicacionPrevia = DataSourceASelectList(radicaciondictionary, "(Seleccionar)");
            }
        }

        /// <summary>
        /// Adjustment reasons are keyed by CODMOTIVOAJUSTE, and a duplicate code makes ToDictionary
        /// throw.
        /// </summary>
        private void CargarListaMotivo()
        {

            using (var prcMotivoAjuste = new GestionarAjustePrc(Motor))
            {
                var lstMotivo = prcMotivoAjuste.CargarListaMotivo();

                var motivodictionary = lstMotivo.ToDictionary(x => x.CODMOTIVOAJUSTE.ToString(), x => x.MOTIVOAJUSTE.ToString());

                ViewBag.ListaMotivo = DataSourceASelectList(motivodictionary, "(Seleccionar)");
            }

        }

        /// <summary>
        /// Both Editar actions call this before anything else so the views find
        /// ViewBag.ListaRadicacionPrevia and ViewBag.ListaMotivo.
        /// </summary>
        private void CargarListas()
        {
            CargarListaRadicacionPrevia();
            CargarListaMotivo();
        }

        #endregion

    }
}
