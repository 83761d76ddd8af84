/*
 * MVC controller actions for auxilio acts: a consultation view, downloads of an act's document and
 * of a recurso's document, a recurso view with a file upload, and a JSON approval. Each action
 * creates its own AuxilioActoPrc over the inherited Motor inside a using block, so the process
 * object is disposed within the request. Failures are handled per action: the view actions push
 * messages through Mensajes and MostrarMensajes, the downloads return plain text, and the approval
 * returns JSON.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;

using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using AuxilioRecurso_M = FendaNo.Modelo.PE.TO.AuxilioRecurso_M_TO;
using AuxilioActoEL_M = FendaNo.Modelo.PE.TO.AuxilioActoEL_M_TO;

using MimeTypes = FendaNo.Comun.MimeTypes;
namespace EvbeLio.EL.Areas.Auxilios.Controllers
{
    public class AuxilioActoController : AuxiliosBaseController
    {
        /// <summary>
        /// Loads the act for a prestación, passing the fixed flag "S" to the process call, and
        /// renders it.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacion)
        {
            // Created up front so the view still receives a non-null, empty model when loading
            // throws.
            var modelo = new AuxilioActoEL_M();
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    modelo = prc.CargarAuxilioActoEL(codPrestacion, "S");
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException text is shown as an error message, while any other
                // exception is handed whole to MostrarMensajes.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// The file name comes back through the out parameter and serves both for the MIME type
        /// lookup and as the download name. On any exception the response is the text "Error: "
        /// plus the message, not a file.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codAuxilioActo)
        {
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    string tmpNombreArchivo;
                    var archivo = prc.DescargarDocumento(codAuxilioActo, out tmpNombreArchivo);
                    var ctipo = MimeTypes.GetContentType(tmpNombreArchivo);
                    return File(archivo, ctipo, tmpNombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Renders the recurso view for an act. It is also the redirect target after a successful
        /// upload.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codAuxilioActo)
        {
            var modelo = new AuxilioRecurso_M();
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    modelo = prc.CargarRecurso(codPrestacion, codAuxilioActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }


        /// <summary>
        /// Only the first uploaded file is used. Oversized files and over-long names get a JSON
        /// reply with respueta 0, success redirects, and other failures re-render this view, so
        /// callers must handle all three response kinds.
        /// </summary>
        [HttpPost]
        public ActionResult Recurso(AuxilioRecurso_M modelo)
        {
            var nombreArchivo = "";
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    if (Request.Files.Count == 0)
                        throw new ApplicationException("No selecciono ningún archivo");

                    var ruta = "";
                    var archivo = Request.Files[0];
                    // The limit is 5,120,000 bytes, which is 5,000 × 1,024. For example, a
                    // 5,200,000-byte file is rejected.
                    if (archivo.ContentLength > 5120000)
                        return Json(new { respueta = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                    // For these browsers FileName may hold the full client path, so only the part
                    // after the last backslash is kept. For example, "C:\docs\acta.pdf" becomes
                    // "acta.pdf".
                    if (Request.Browser.Browser.ToUpper() == "IE" ||
                        Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        var ruta_split = archivo.FileName.Split(Convert.ToChar(@"\"));
                        ruta = ruta_split[ruta_split.Length - 1];
                    }
                    else
                        ruta = archivo.FileName;

                    // The check runs after trimming, so a long client path with a short file name
                    // passes.
                    if (ruta.Length > 100)
                        return Json(new { respueta = 0, mensaje = "El nombre del archivo no puede superar los 100 caracteres" });

                    // The trimmed name and the request stream are passed on together with the
                    // posted model.
                    prc.InsertarRecurso(modelo, ruta, archivo.InputStream);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // Redirects after the post, so a browser refresh does not resend the upload.
                    // The same keys reload the recurso view.
                    return RedirectToAction("Recurso", new { codPrestacion = modelo.CodPrestacion, codAuxilioActo = modelo.CodAuxilioActo });
                }
            }
            catch (ApplicationException ex)
            {
                if (!string.IsNullOrWhiteSpace(nombreArchivo) && System.IO.File.Exists(nombreArchivo))
                    System.IO.File.Delete(nombreArchivo);

                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(nombreArchivo) && System.IO.File.Exists(nombreArchivo))
                    System.IO.File.Delete(nombreArchivo);

                MostrarMensajes(ex);
            }

            // Reached only after an exception, re-rendering the posted model with the queued
            // messages.
            return View(modelo);
        }

        /// <summary>
        /// Same download flow as CargarDocumento, keyed by prestación and recurso code.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codAuxilioRecurso)
        {
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    string tmpNombreArchivo;
                    var archivo = prc.DescargarDocumentoRecurso(codPrestacion, codAuxilioRecurso, out tmpNombreArchivo);
                    var ctipo = MimeTypes.GetContentType(tmpNombreArchivo);
                    return File(archivo, ctipo, tmpNombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Requires the anti-forgery token. The reply carries respueta 1 on success.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult Aprobar(decimal codPrestacion, decimal codAuxilioActo)
        {
            try
            {
                using (var prc = new AuxilioActoPrc(Motor))
                {
                    prc.AprobarActo(codPrestacion, codAuxilioActo, false);
                    return Json(new { respueta = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // The message text comes from UtilHGPrc, and the exception is also passed to
                // UtilHG.EventoCatch before the respueta 0 reply.
                var msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                return Json(new { respueta = 0, mensaje = msg }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
