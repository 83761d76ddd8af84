/*
 * Serves the pension-act screens of a benefit: it lists the acts, approves one, downloads an act's
 * document, and files and downloads Recurso records that carry an uploaded file. Each action
 * builds its own PensionActoPrc on the inherited Motor inside a using block, so the process object
 * lasts only for that request and no state is shared between actions. The Recurso form is a
 * GET/POST pair, and a successful POST redirects back to the GET. Approval answers JSON, and the
 * download actions answer either a file or a plain error text.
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
using PensionActoEL_M = FendaNo.Modelo.PE.TO.PensionActoEL_M_TO;
using PensionRecurso_M = FendaNo.Modelo.PE.TO.PensionRecurso_M_TO;

namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class PensionActoController : PrestacionBaseController
    {
        /// <summary>
        /// pp_M starts as an empty model, so the view still gets a non-null model when loading
        /// throws. An ApplicationException is queued as an application message, and any other
        /// exception goes whole to MostrarMensajes.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacion)
        {
            PensionActoEL_M pp_M = new PensionActoEL_M();
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    pp_M = transaccion.CargarPensionActoEL(codPrestacion, "S");
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(pp_M);
        }

        /// <summary>
        /// After approval, the flag returned by ValidarHacerPasoANomina goes back as
        /// strPasoANomina. Only a flag of exactly "N" makes it read the PREP_N_PAN text from
        /// MENSAJE_TH; otherwise strMensajeCodMensaje is empty. Any exception yields
        /// intIdentificador 0 with a strMensaje built by UtilHGPrc, and the exception is also
        /// passed to EventoCatch.
        /// </summary>
        [HttpPost]
        public JsonResult Aprobar(decimal codPrestacion, decimal codPensionActo)
        {
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    transaccion.AprobarActo(codPrestacion, codPensionActo, false);
                    string existeActaPendiente = transaccion.ValidarHacerPasoANomina(codPrestacion);
                    string mensajeCodMensaje = string.Empty;
                    if(existeActaPendiente == "N")
                        mensajeCodMensaje = Motor.LeerEscalar(string.Format("SELECT MENSAJE FROM MENSAJE_TH WHERE CODMENSAJE = {0}",Motor.Sql.Cadena("PREP_N_PAN")), "Configurar mensaje PREP_N_PAN").ToString();

                    return Json(new { intIdentificador = 1 , strPasoANomina = existeActaPendiente , strMensajeCodMensaje = mensajeCodMensaje }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                return Json(new { intIdentificador = 0, strMensaje = mensaje }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The stored file name sets both the content type and the download name. Any failure
        /// returns a plain-text "Error: ..." body instead of a file.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codPensionActo)
        {
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    string nombreArchivo;
                    System.IO.Stream stream = transaccion.DescargarDocumento(codPensionActo, out nombreArchivo);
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
        /// GET half of the Recurso form, with the same empty-model fallback as Consultar.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codPensionActo)
        {
            PensionRecurso_M modelo = new PensionRecurso_M();
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    modelo = transaccion.CargarRecurso(codPrestacion, codPensionActo);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Recurso(PensionRecurso_M modelo)
        {
            string rutaArchivo = "";
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    // A request with no file and a zero-length file both raise
                    // ApplicationException, so the message appears on the re-rendered form.
                    if (Request.Files.Count == 0) throw new ApplicationException("No selecciono ningún archivo");

                    string nombreArchivo = "";
                    HttpPostedFileBase postedFile = Request.Files[0];
                    if (postedFile.ContentLength == 0) throw new ApplicationException("No selecciono ningún archivo");
                    // The limit is 5120000 bytes (5000 × 1024), so a 5,200,000-byte file is
                    // refused. This check and the name-length check answer JSON with
                    // intIdentificador 0 instead of the view.
                    if (postedFile.ContentLength > 5120000) { return Json(new { intIdentificador = 0, strMensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" }); }
                    // Internet Explorer can report the full client path, and keeping the part
                    // after the last backslash turns "C:\docs\acta.pdf" into "acta.pdf".
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] totalRuta = postedFile.FileName.Split('\\');
                        nombreArchivo = totalRuta[totalRuta.Length - 1];
                    }
                    else
                        nombreArchivo = postedFile.FileName;

                    if (nombreArchivo.Length > 100)
                        return Json(new { intIdentificador = 0, strMensaje = "El nombre del archivo no puede superar los 100 caracteres" });

                    // The success message and the redirect happen only after the insert succeeds,
                    // and the redirect keeps a browser refresh from resending the upload.
                    transaccion.InsertarRecurso(modelo, nombreArchivo, postedFile.InputStream);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Recurso", new { codPrestacion = modelo.CodPrestacion, codPensionActo = modelo.CodPensionActo });
                }
            }
            catch (ApplicationException ex)
            {
                if (!string.IsNullOrWhiteSpace(rutaArchivo)) { if (System.IO.File.Exists(rutaArchivo)) System.IO.File.Delete(rutaArchivo); }
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.AppException); MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(rutaArchivo)) { if (System.IO.File.Exists(rutaArchivo)) System.IO.File.Delete(rutaArchivo); }
                MostrarMensajes(ex);
            }
            // Reached only after an exception, so the form is shown again with the posted values.
            return View(modelo);
        }

        /// <summary>
        /// Works like CargarDocumento, but the Recurso document is found by both the benefit code
        /// and the Recurso code.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codPensionRecurso)
        {
            try
            {
                using (PensionActoPrc transaccion = new PensionActoPrc(Motor))
                {
                    string nombreArchivo;
                    System.IO.Stream stream = transaccion.DescargarDocumentoRecurso(codPrestacion, codPensionRecurso, out nombreArchivo);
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
