/*
 * Runs the same act workflow as the pension controller, but for PresOT acts: it lists a benefit's
 * acts, approves one, downloads its document, and files and downloads Recurso records with an
 * uploaded file. Each action opens its own PresOTActoPrc on the inherited Motor inside a using
 * block, so nothing carries over between requests. Consultar and the Recurso GET always render
 * their view, with failures reported through Mensajes. The Recurso POST checks the upload, stores
 * it and redirects back to the GET. Approval answers JSON with intIdentificador 1 on success or 0
 * on failure.
 */
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class PresOTActoController : PrestacionBaseController
    {
        /// <summary>
        /// An empty model is the fallback, so the view renders even when loading fails. Error
        /// messages are queued before the view is returned.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacion)
        {
            PE.Modelo.PresOTActoEL_M pp_M = new PE.Modelo.PresOTActoEL_M();
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    pp_M = transaccion.CargarPresOTActoEL(codPrestacion, "S");
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(pp_M);
        }

        /// <summary>
        /// This action has no verb attribute, so it accepts any HTTP method, and AllowGet lets GET
        /// callers read the JSON. Unlike the pension approval, it runs no follow-up validation
        /// after approving.
        /// </summary>
        public ActionResult Aprobar(decimal codPrestacion, decimal codPresOTActo)
        {
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    transaccion.AprobarActo(codPrestacion, codPresOTActo);
                    return Json(new { intIdentificador = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { intIdentificador = 0, strMensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                return Json(new { intIdentificador = 0, strMensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The content type is looked up from the stored file name. A failure returns the text
        /// "Error: " plus the exception message instead of a file.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codPresOTActo)
        {
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    string nombreArchivo;
                    System.IO.Stream stream = transaccion.DescargarDocumento(codPresOTActo, out nombreArchivo);
                    string contentType = MimeTypes.GetContentType(nombreArchivo);
                    return File(stream, contentType, nombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// GET half of the Recurso form, which falls back to an empty PresOTRecurso_M when loading
        /// throws.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codPresOTActo)
        {
            PE.Modelo.PresOTRecurso_M modelo = new PE.Modelo.PresOTRecurso_M();
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    modelo = transaccion.CargarRecurso(codPrestacion, codPresOTActo);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Recurso(PE.Modelo.PresOTRecurso_M modelo)
        {
            string rutaArchivo = "";
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    // A missing file and an empty file both raise ApplicationException, and only
                    // the first posted file is used.
                    if (Request.Files.Count == 0) throw new ApplicationException("No selecciono ningún archivo");

                    string nombreArchivo = "";
                    HttpPostedFileBase postedFile = Request.Files[0];
                    if (postedFile.ContentLength == 0) throw new ApplicationException("No selecciono ningún archivo");
                    // Files over 5120000 bytes, for example 6,000,000, are refused with a JSON
                    // reply. That reply replaces the usual view or redirect.
                    if (postedFile.ContentLength > 5120000) { return Json(new { intIdentificador = 0, strMensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" }); }
                    // Under Internet Explorer only the last backslash-separated segment of the
                    // reported name is kept, so "D:\x\recurso.pdf" becomes "recurso.pdf".
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] totalRuta = postedFile.FileName.Split('\\');
                        nombreArchivo = totalRuta[totalRuta.Length - 1];
                    }
                    else
                        nombreArchivo = postedFile.FileName;

                    // The 100-character limit applies to the trimmed name, and the check runs
                    // before anything is stored.
                    if (nombreArchivo.Length > 100)
                        return Json(new { intIdentificador = 0, strMensaje = "El nombre del archivo no puede superar los 100 caracteres" });

                    // The success message is queued and the browser redirected to the GET with the
                    // same keys only after the insert succeeds.
                    transaccion.InsertarRecurso(modelo, nombreArchivo, postedFile.InputStream);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Recurso", new { codPrestacion = modelo.CodPrestacion, codPresOTActo = modelo.CodPresOTActo });
                }
            }
            catch (ApplicationException ex) {
                if (!string.IsNullOrWhiteSpace(rutaArchivo)) { if (System.IO.File.Exists(rutaArchivo)) System.IO.File.Delete(rutaArchivo); }
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes); }
            catch (Exception ex) {
                if (!string.IsNullOrWhiteSpace(rutaArchivo)) { if (System.IO.File.Exists(rutaArchivo)) System.IO.File.Delete(rutaArchivo); }
                MostrarMensajes(ex); }
            // Reached only on an exception, so the form is re-shown with the posted model and the
            // queued messages.
            return View(modelo);
        }

        /// <summary>
        /// The Recurso document is found by the benefit code and the Recurso code together, and it
        /// is served like CargarDocumento.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codPresOTRecurso)
        {
            try
            {
                using (PresOTActoPrc transaccion = new PresOTActoPrc(Motor))
                {
                    string nombreArchivo;
                    System.IO.Stream stream = transaccion.DescargarDocumentoRecurso(codPrestacion, codPresOTRecurso, out nombreArchivo);
                    string contentType = MimeTypes.GetContentType(nombreArchivo);
                    return File(stream, contentType, nombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }
    }
}
