/*
 * Serves the pension work-order (OT) screens: it builds the prior-pension select list, shows a
 * payroll reversal and sends it back to substantiation, records a payroll return with an
 * observation and an optional attached document, downloads that document, and loads and saves the
 * OT substantiation request. Each action opens its own process object on Motor inside a using
 * block. Failures become either an on-page message or a JSON result with valor 0 and mensaje. The
 * payroll return must be recorded first, because the code it yields is the key under which any
 * uploaded file is then stored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PensionSustitucion = FendaNo.Modelo.PE.TO.PensionSustitucion_TO;

namespace EvbeLio.FM.Web.Controllers
{
    public partial class PrestacionOTController : PE.Web.Controllers.PEBaseController
    {
        #region actualizar lista de pensiones previas
        /// <summary>
        /// Fills ViewBag.ListaPension with the person's prior substitution pensions, using
        /// NUMVINCULACION as both the value and the text of each option.
        /// </summary>
        private void CargarListaPensionPrevia(decimal codEmpleado, string numDocumento, decimal codTipoDocumento)
        {
            using (var prc = new PrestacionPensionPrc(Motor))
            {
                var lstPensionPrevia = prc.ObtenerPensionSustitucionPrevia(numDocumento, codTipoDocumento) ?? new List<PensionSustitucion>();

                // inicio: modificar solo cuando Usamos la sustitución de pensiones OT en el proceso de Sustanciación
                var tomarOrdenTrabajoWebSust =  Motor.LeerConfiguracion2("PREOT_LISSUS_HABFIL", "N");
                // The filter runs only when setting PREOT_LISSUS_HABFIL is "S" (the default is
                // "N"). For example, prior links 10, 11 and 12 with OT-origin links {11} leave
                // only 10 and 12.
                if (tomarOrdenTrabajoWebSust == "S")
                {
                    var lstPensionSustOT = prc.ObtenerPensionSustitucionOT(codEmpleado)?.Where(x => x.ORIGEN == "OT")
                        .Select(x => x.NUMVINCULACION).Distinct().ToList();
                    // The ?. chain yields null when the service returns null. The empty fallback
                    // then makes the Contains filter keep every prior pension.
                    var listaSustitucion = lstPensionSustOT ?? new List<decimal?>();

                    lstPensionPrevia = lstPensionPrevia.Where(p => !listaSustitucion.Contains(p.NUMVINCULACION)).ToList();
                }
                // fin: modificar solo cuando Usamos la sustitución de pensiones OT en el proceso de Sustanciación

                ViewBag.ListaPension = CargarSelectList(lstPensionPrevia, "NUMVINCULACION", "NUMVINCULACION", true, false, false, true);
            }
        }
        #endregion

        #region ReversoPrestacionPension
        [HttpGet]
        public ActionResult ReversoPrestacionPensionOT(decimal codReversoNomina)
        {
            // If loading throws, the view still renders with this empty model next to the message.
            var model = new ReversoProcesoPensionViewModel();

            try
            {
                using (var prc = new PrestacionOTPrc(Motor))
                {
                    model = prc.ReversoPensionOT(codReversoNomina);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is shown as an informative message. Any other exception
                // goes through the general error display at the second catch.
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informativa);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(model);
        }

        [HttpPost]
        public JsonResult ReversarASustanciacionOT(decimal codPrestacion, decimal codReversoNomina, string observacionCuotaParte, decimal codEmpleado)
        {
            try
            {
                using (var prc = new PrestacionOTPrc(Motor))
                {
                    prc.ReversarASustanciacionOT(codPrestacion, codReversoNomina, observacionCuotaParte, codEmpleado);
                }

                // The client tells the outcome apart by valor (1 for success, 0 for failure with
                // mensaje). Both outcomes come back as normal JSON responses.
                return Json(new { valor = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { valor = 0, mensaje = ex.Message });
            }
        }

        [HttpGet]
        public ActionResult VerObservaciones(decimal CodPrestacion)
        {
            var model = new List<ObservacionReversarNomina>();

            try
            {
                using (var prc = new PrestacionOTPrc(Motor))
                {
                    model = prc.ConsultarListaObservacionesNomina(CodPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informativa);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // The partial view is returned even after an error, then with an empty list.
            return PartialView("_ListaObservacionesOT", model);
        }

        public ActionResult CargarDocumentoNominaReveso(decimal codReversoNomina)
        {
            try
            {
                using (var prc = new PrestacionOTPrc(Motor))
                {
                    var documento = prc.ObtenerDocReversoNomina(codReversoNomina);

                    // A missing record becomes an exception caught below, so the caller receives
                    // the plain text "Error: ..." instead of a file.
                    if (documento == null)
                        throw new ApplicationException("No se encontró documento");

                    var documentoPrc = new PrestacionDocumentoNasPrc();
                    // The stored copy is looked up by reversal code under the "ReversoNomina" key
                    // in the Observaciones folder, using NOMBRE. The download is offered under
                    // NOMBREORIGINAL, with the MIME type taken from the stored name.
                    var stream = documentoPrc.DescargarDocumentoPrestacion(codReversoNomina, "ReversoNomina", EnumPECarpeta.Observaciones, documento.NOMBRE);
                    var mimeType = MimeTypes.GetContentType(documento.NOMBRE);

                    return File(stream, mimeType, documento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        [HttpPost]
        public JsonResult DevolverNominaReverso()
        {
            try
            {
                if (Request.Files.Count != 0)
                {
                    var file = Request.Files[0];

                    // The size limit of 5120000 bytes is checked before anything is recorded, so
                    // an oversized upload leaves no return behind.
                    if (file.ContentLength > 5120000) return Json(new { valor = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }

                var codReversoNomina = Convert.ToDecimal(Request.Form["codReversoNomina"]);
                var observacion = Convert.ToString(Request.Form["observacion"]);
                var codReversoNomDoc = default(decimal);

                // An empty or missing observation is rejected before the process is called.
                if (string.IsNullOrEmpty(observacion)) throw new ApplicationException("La observación no puede ir vacía.");

                using (var prc = new PrestacionOTPrc(Motor))
                {
                    // The returned code identifies the new return record and is reused below as
                    // the storage key and record key of the attached file.
                    codReversoNomDoc = prc.DevolverNominaReverso(codReversoNomina, observacion);
                }

                // With no file attached, recording the return alone counts as success.
                if (Request.Files.Count == 0) return Json(new { valor = 1 });

                string fileName = "";
                var filecollection = Request.Files;
                HttpPostedFileBase postedfile = filecollection[0];
                // Internet Explorer may send the full client path, so only the part after the last
                // backslash is kept: "C:\docs\a.pdf" becomes "a.pdf". Other browsers' names are
                // used as sent.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    string[] testfiles = postedfile.FileName.Split(new char[] { '\\' });
                    fileName = testfiles[testfiles.Length - 1];
                }
                else
                {
                    fileName = postedfile.FileName;
                }

                using (var prc = new PrestacionOTPrc(Motor))
                {
                    // The storage name is built from the client name and the return code. The file
                    // is written to storage before GuardarDocReversoNom records both names, so a
                    // failed upload leaves no document record.
                    var nombreArchivo = prc.ObtenerNombreArchivoReverso(fileName, codReversoNomDoc);

                    var documentoPrc = new PrestacionDocumentoNasPrc();
                    documentoPrc.CargarDocumentoPrestacion(codReversoNomDoc, "ReversoNomina", EnumPECarpeta.Observaciones, postedfile.InputStream, nombreArchivo);

                    prc.GuardarDocReversoNom(codReversoNomDoc, nombreArchivo, fileName, EnumPESharepointCarpeta.ReversoNomina.ToString());

                    return Json(new { valor = 1});
                }
            }
            catch (Exception ex)
            {
                return Json(new { valor = 0, mensaje = ex.Message });
            }
        }
        #endregion

        #region SUSTANCIACIÓN OT
        [HttpGet]
        public ActionResult OTSolicitud(decimal codPrestacion, string OP)
        {
            var solicitud = new OTSustanciacion_DTO();
            // The lists are initialized before the try block, so the view has them even if loading
            // the request fails.
            InicializarListasOT();
            try
            {
                using (var prc = new PrestacionOTPrc(Motor))
                {
                    solicitud = prc.CargarSolicitudHW(codPrestacion, OP);
                    // OP arrives encrypted. EsEditar is true only when OP equals the encryption of
                    // the EDITAR mode name.
                    solicitud.EsEditar = Motor.Seguridad.Encriptar(EnumModoOperacion.EDITAR.ToString()) == OP;
                    CargarListasOT(solicitud);

                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informativa);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitud);
        }
        [HttpPost]
        public ActionResult OTSolicitud(OTSustanciacion_DTO solicitud)
        {
            try
            {

                using (var prc = new PrestacionOTPrc(Motor))
                {
                    // The form-control data and beneficiaries are rebuilt on the server from the
                    // posted keys, with a null subtype or procedure code passed as 0. Which
                    // beneficiaries load depends on the FormOnOff.BENEFICIARIOS flag.
                    solicitud.FormCtrl = prc.DatosFormSustanciacionCtrlOT(solicitud.CodPrestacion, (solicitud.CodSubTipoPrestacion ?? 0), (solicitud.CodTipoTramite ?? 0), solicitud.CodEstadoPrestacion, solicitud.CodEmpleado, solicitud.CodSolicitante);
                    solicitud.Beneficiarios = prc.DatosBeneficiariosOT(solicitud.CodPrestacion, solicitud.FormCtrl.FormOnOff.BENEFICIARIOS);

                    // The lists are reloaded before saving, so that if the save throws, the view
                    // returned at the end still has its dropdowns.
                    CargarListasOT(solicitud);

                    prc.GuardarSustanciacionHW(solicitud);

                    // A successful save redirects to Filtro with IDMM read from TempData and mode
                    // I. Any exception instead redisplays the submitted request.
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], modo = EnumModoOperacion.I.ToString() });
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Informativa);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitud);
        }
        #endregion
    }
}
