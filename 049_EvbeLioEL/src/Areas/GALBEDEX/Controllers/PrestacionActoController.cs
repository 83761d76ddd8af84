/*
 * Serves the web actions for the acts of an economic benefit: viewing them, approving one, filing
 * an appeal document against one, deleting appeal documents, and downloading act, appeal and other
 * documents. Each action builds a processor from the shared Motor inside a using block, so it is
 * disposed when the action ends. Database rows hold the benefit code, the stored file name and the
 * original file name. Those three values locate the bytes in the file store that
 * PrestacionDocumentoNasPrc reads and writes, by benefit code, folder and stored name. Page
 * actions report errors through Mensajes and MostrarMensajes, JSON actions return resultado 1 or
 * 0, and download actions return plain text.
 */
using System;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EvbeLio.EL.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using PrestacionRecursoViewModel = FendaNo.Modelo.PE.TO.PrestacionRecursoViewModel_TO;

using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionActoConsultarViewModel = FendaNo.Modelo.PE.TO.PrestacionActoConsultarViewModel_TO;
using PrestacionOtroDocumentoViewModel = FendaNo.Modelo.PE.TO.PrestacionOtroDocumentoViewModel_TO;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    /// <summary>
    /// Actions here take record codes as decimal route or query values and never hold state between
    /// requests.
    /// </summary>
    public class PrestacionActoController : PrestacionBaseController
    {
        /// <summary>
        /// Resolves a process record to its economic benefit code and redirects, so both entry
        /// points end in the same listing page.
        /// </summary>
        public ActionResult Consultar(decimal codProcesoPrestacion)
        {
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                var procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                return RedirectToAction("ConsultarXPrestacion", new { codPrestacionEconomica = procesoPrestacion.CODPRESTACIONECONOMICA });
            }
        }

        /// <summary>
        /// Errors leave vm as a fresh empty model, so the page still renders and shows the
        /// collected messages instead of failing.
        /// </summary>
        public ActionResult ConsultarXPrestacion(decimal codPrestacionEconomica)
        {
            var vm = new PrestacionActoConsultarViewModel();
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(Motor))
                {
                    vm = prestacionActoPrc.CargarPrestacionActoEL(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is used for business-rule failures and shown as an alert,
                // while any other exception goes through the general handler below.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // The view name is given explicitly because this action's own name has no view of its
            // own.
            return View("Consultar", vm);
        }

        /// <summary>
        /// Returns JSON with resultado 1 on success, or resultado 0 and the exception text, so the
        /// calling script can decide what to show without a page reload.
        /// </summary>
        public ActionResult Aprobar(decimal codPrestacionActo, decimal codPrestacionEconomica)
        {
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(Motor))
                {
                    // The benefit's state is checked against the same code and flag that the
                    // appeal upload uses, before the act is read.
                    var prestacion = PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, codPrestacionEconomica, "ACCHEACT", true);
                    var prestacionActo = prestacionActoPrc.Seleccionar(codPrestacionActo);
                    if (prestacionActo == null)
                        throw new ApplicationException("No se encontro informacion del acto de la prestación");
                    // Approval makes the act available and uses the internal notification type.
                    prestacionActoPrc.GestionarActoDisponible(prestacionActo, EnumTipoNotificacion.Interna);
                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException app)
            {
                return Json(new { resultado = 0, mensaje = app.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                // Non-business errors get the same JSON shape, so the caller only has to read
                // resultado and mensaje.
                return Json(new { resultado = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the appeal form for one act and falls back to an empty model on error.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacionActo)
        {
            var modelo = new PrestacionRecursoViewModel();
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(Motor))
                {
                    modelo = prestacionActoPrc.CargarPrestacionRecurso(codPrestacionActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Recurso(PrestacionRecursoViewModel prestacionRecurso)
        {
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(Motor))
                {
                    prestacionRecurso.Empleado = prestacionActoPrc.SeleccionarEmpleado(prestacionRecurso.CodPrestacionEconomica);
                    var prestacion = PrestacionEconomicaPrc.ValidarEstadoEfecto(Motor, prestacionRecurso.CodPrestacionEconomica, "ACCHEACT", true);
                    // Only the first uploaded file is used, so an empty upload must be stopped
                    // here.
                    if (Request.Files.Count == 0)
                        throw new ApplicationException("No selecciono ningún archivo");
                    string nombreCompleto = "";
                    HttpPostedFileBase file = Request.Files[0];
                    // The limit is 5,120,000 bytes (5000 × 1024). A larger file gets a JSON reply
                    // instead of the form view.
                    if (file.ContentLength > 5120000)
                        return Json(new { resultado = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                    // Internet Explorer can send the full client path as the file name. Splitting
                    // on backslashes keeps the last segment, so "C:\docs\recurso.pdf" becomes
                    // "recurso.pdf", while other browsers already send the bare name.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] files = file.FileName.Split(new char[] { '\\' });
                        nombreCompleto = files[files.Length - 1];
                    }
                    else
                    {
                        nombreCompleto = file.FileName;
                    }
                    // The stored name comes from the processor and is tied to the benefit code.
                    // The original name is kept only so downloads can offer it back to the user.
                    var nuevoNombre = prestacionActoPrc.ObtenerNuevoNombreArchivoRecurso(nombreCompleto, prestacionRecurso.CodPrestacionEconomica);
                    var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();

                    prestacionDocumentoNasPrc.CargarDocumento(prestacionRecurso.CodPrestacionEconomica, EnumPECarpeta.Recursos, file.InputStream, nuevoNombre);
                    prestacionRecurso.Nombre = nuevoNombre;
                    prestacionRecurso.NombreOriginal = nombreCompleto;
                    // Ruta stores the folder enum's name as text.
                    prestacionRecurso.Ruta = EnumPECarpeta.Recursos.ToString();

                    prestacionActoPrc.InsertarRecurso(prestacionRecurso);

                    prestacionActoPrc.Rechazar(prestacionRecurso.CodPrestacionEconomica, prestacionRecurso.CodPrestacionActo);

                    // "U" is the success message key passed to the shared message list.
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                }
                // On success the action redirects back to the GET form so a refresh does not
                // repost the file. Errors fall through to re-render the posted model with its
                // messages.
                return RedirectToAction("Recurso", new { codPrestacionActo = prestacionRecurso.CodPrestacionActo });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(prestacionRecurso);
        }

        /// <summary>
        /// POST with an anti-forgery token because it deletes data.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarDocumento(decimal codPrestacionRecurso)
        {
            try
            {
                using (PrestacionActoPrc prestacionActoPrc = new PrestacionActoPrc(Motor))
                {
                    // The record is read first because it supplies the benefit code and stored
                    // name needed to find the file.
                    var prestacionRecurso = prestacionActoPrc.SeleccionarRecurso(codPrestacionRecurso);
                    if (prestacionRecurso == null)
                        throw new ApplicationException(string.Format("No se encontrón el recurso con código {0}", codPrestacionRecurso));
                    // The database row is removed before the stored file.
                    prestacionActoPrc.EliminarRecurso(codPrestacionRecurso);

                    var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();
                    prestacionDocumentoNasPrc.EliminarDocumento(prestacionRecurso.CODPRESTACIONECONOMICA, EnumPECarpeta.Recursos, prestacionRecurso.NOMBRE);

                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Any failure, business or not, becomes resultado 0 with the exception text.
                return Json(new { resultado = 0, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Streams an act's file from the Actos folder. The content type is worked out from the
        /// stored name, and the browser is offered the original name.
        /// </summary>
        public ActionResult CargarDocumentoActoSP(decimal codPrestacionActo)
        {
            try
            {
                using (PrestacionActoPrc actoPrc = new PrestacionActoPrc(Motor))
                {
                    var prestacionDocumento = actoPrc.Seleccionar(codPrestacionActo);
                    if (prestacionDocumento == null)
                        throw new ApplicationException(string.Format("No se encontró el acto con identificador {0}", codPrestacionActo));
                    var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();
                    var stream = prestacionDocumentoNasPrc.DescargarDocumento(prestacionDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.Actos, prestacionDocumento.NOMBRE);
                    string contentType = MimeTypes.GetContentType(prestacionDocumento.NOMBRE);
                    return File(stream, contentType, prestacionDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Errors come back as plain text rather than a page or JSON, since a download link
                // cannot show either.
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Same download flow as for acts, but it reads the appeal record and the Recursos folder.
        /// </summary>
        public ActionResult CargarDocumentoRecursoSP(decimal codPrestacionRecurso)
        {
            try
            {
                using (PrestacionActoPrc actoPrc = new PrestacionActoPrc(Motor))
                {
                    var prestacionDocumento = actoPrc.SeleccionarRecurso(codPrestacionRecurso);
                    if (prestacionDocumento == null)
                        throw new ApplicationException(string.Format("No se encontró el recurso con identificador {0}", codPrestacionRecurso));
                    var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();
                    var stream = prestacionDocumentoNasPrc.DescargarDocumento(prestacionDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.Recursos, prestacionDocumento.NOMBRE);
                    string contentType = MimeTypes.GetContentType(prestacionDocumento.NOMBRE);
                    return File(stream, contentType, prestacionDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Lists the benefit's other documents, filtered by the "Entidad" value, and puts the
        /// employee in ViewBag for the page header.
        /// </summary>
        public ActionResult OtrosDocumentos(decimal codPrestacionEconomica)
        {
            var vm = new PrestacionOtroDocumentoViewModel();
            try
            {
                using (PrestacionActoPrc actoPrc = new PrestacionActoPrc(Motor))
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    vm = prestacionDocumentoPrc.SeleccionarOtroDocumentoViewModel(codPrestacionEconomica, "Entidad");
                    ViewBag.Empleado = actoPrc.SeleccionarEmpleado(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(vm);
        }

        /// <summary>
        /// Other documents are read from the Actos folder, not a folder of their own. The download
        /// uses the same record fields as the act and appeal downloads.
        /// </summary>
        public ActionResult CargarOtroDocumento(decimal codPrestacionOtroDocumento)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    var otroDocumento = prestacionDocumentoPrc.SeleccionarOtroDocumento(codPrestacionOtroDocumento);
                    if (otroDocumento == null)
                        throw new ApplicationException(string.Format("No se encontró el archivo con código {0}", codPrestacionOtroDocumento));
                    var prestacionDocumentoNasPrc = new PrestacionDocumentoNasPrc();
                    var stream = prestacionDocumentoNasPrc.DescargarDocumento(otroDocumento.CODPRESTACIONECONOMICA, EnumPECarpeta.Actos, otroDocumento.NOMBRE);
                    string contentType = MimeTypes.GetContentType(otroDocumento.NOMBRE);
                    return File(stream, contentType, otroDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content(string.Format("Error: {0}", ex.Message));
            }
        }
    }
}
