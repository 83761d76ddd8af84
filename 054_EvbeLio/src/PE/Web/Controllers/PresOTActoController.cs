/*
 * Handles the web requests for acts tied to a prestación. Each action opens a PresOTActoPrc over
 * the controller's Motor inside a using block, hands the load or change to it, and disposes it
 * before returning. Page actions return a view and report failures through Mensajes:
 * ApplicationException messages are added as plain messages, while other exceptions go straight to
 * MostrarMensajes. Ajax actions instead answer {ok:1} or {ok:0, mensaje}. File actions stream a
 * document named by the process object, with a MIME type taken from that file name. Detail edits
 * and resource uploads redirect to a GET action once they succeed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

using System.IO;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;


namespace EvbeLio.PE.Web.Controllers
{
    public class PresOTActoController : PEBaseController
    {
        #region UI

        /// <summary>
        /// Runs before every action in this controller. The base setup goes first, then the toolbar
        /// buttons are configured the same way for all pages here.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(false, false, false, false, true);
        }

        #endregion

        #region PresOTActo Cabecera

        /// <summary>
        /// Loads the header for one prestación. If the load fails, the view still gets an empty
        /// PresOTActo_M, so it can render next to the error messages.
        /// </summary>
        [HttpGet]
        public ActionResult PresOTActo(decimal codPrestacion)
        {
            var modelo = new PresOTActo_M();
            try
            {
                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    modelo = prc.CargarPresOTActo(codPrestacion);
                }
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }
        #endregion

        #region PresOTActoDet

        /// <summary>
        /// Both dropdowns are put in ViewBag before the model is loaded. That way the view has its
        /// lists even when the load throws and an empty PresOTActoDet_M is rendered.
        /// </summary>
        [HttpGet]
        public ActionResult PresOTActoDet(decimal codPresOTActo)
        {
            var modelo = new PresOTActoDet_M();

            try
            {
                CargarListaEstado();
                CargarListaAsignarA(codPresOTActo);

                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    modelo = prc.CargarPresOTActoDet(codPresOTActo);
                }
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Saves the edited detail, and both outcomes end in a redirect. Success goes to the
        /// prestación's header page. Failure goes back to the GET detail, which reloads the record
        /// from the process object rather than keeping the posted values.
        /// </summary>
        [HttpPost]
        public ActionResult PresOTActoDet(PresOTActoDet_M modelo)
        {
            try
            {
                CargarListaEstado();
                CargarListaAsignarA(modelo.CodPresOTActo);

                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    prc.EditarPresOTActoDet(modelo);
                }

                // "U" is the same mode code PresOTRespuestaController uses for updates, so the
                // success message is the one for an update.
                this.Mensajes.AgregarExitoso("U");
                this.MostrarMensajes((Exception)this.Mensajes);
                return RedirectToAction("PresOTActo", new { codPrestacion = modelo.CodPrestacion });
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return RedirectToAction("PresOTActoDet", new { codPresOTActo = modelo.CodPresOTActo });
        }

        #endregion

        #region Metodos auxiliares
        /// <summary>
        /// The first entry has a blank value and is preselected, so the state dropdown starts with
        /// no choice made. The real choices are "A" and "D".
        /// </summary>
        private void CargarListaEstado()
        {
            var items = new List<SelectListItem>();
            items.Add(new SelectListItem { Value = "", Text = "(seleccionar)", Selected = true });
            items.Add(new SelectListItem { Value = "A", Text = "Aceptar" });
            items.Add(new SelectListItem { Value = "D", Text = "Devolver" });

            ViewBag.ListaEstado = items;
        }

        /// <summary>
        /// The users returned for this act become a select list, with USUARIO as the value and
        /// DESCRIPCIONUSUARIO as the text, topped by a selection prompt.
        /// </summary>
        private void CargarListaAsignarA(decimal codPresOTActo)
        {
            using (var prc = new PresOTActoPrc(this.Motor))
            {
                var lista = prc.CargarListaAsignarA(codPresOTActo);
                ViewBag.ListaAsignarA = this.CargarSelectList<Usuario_MH>(lista, "USUARIO", "DESCRIPCIONUSUARIO", agregarItemSeleccionar: true);
            }
        }
        #endregion

        #region Recurso
        /// <summary>
        /// GET view of the resources for one act. The POST overload of the same name redirects here
        /// after a successful upload.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codPresOTActo)
        {
            var modelo = new PresOTRecurso_M();
            try
            {
                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    modelo = prc.CargarRecurso(codPrestacion, codPresOTActo);
                }
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Streams a resource's document as a download. The process object supplies the stream, and
        /// it also supplies the file name through the out parameter, which sets both the download
        /// name and the Content-Type. Errors come back as plain text starting with "Error: " rather
        /// than as a view.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codPresOTRecurso)
        {
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    string archivo;
                    System.IO.Stream filestream = prc.DescargarDocumentoRecurso(codPrestacion, codPresOTRecurso, out archivo);

                    string contentType = MimeTypes.GetContentType(archivo);
                    return File(filestream, contentType, archivo);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        #endregion

        #region Notificación

        /// <summary>
        /// Returns the _NotificacionActo partial. If loading fails, the partial still renders, with
        /// an empty model and the error text in ViewBag.MensajeError.
        /// </summary>
        public ActionResult CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M modelo = new ActoNotif_M();

            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    modelo = prc.CargarNotificacionActo(codPrestacion, codActo);
                }

            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando datos del Edicto: " + ex.Message;
            }
            return PartialView(viewName: "_NotificacionActo", model: modelo);
        }

        /// <summary>
        /// The permission check returns nothing that is used, so it can stop the request only by
        /// throwing. Any exception, that one included, becomes {ok:0, mensaje}.
        /// </summary>
        [HttpPost]
        public JsonResult ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    prc.ValidarPermisoFijacionEdicto();

                    prc.ObtenerPeticionEdicto(codPrestacion, codActo);
                }
                return Json(new { ok = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Uses the same permission gate as ObtenerPeticionEdicto, then fixes the edict with the
        /// posting and removal dates bound from the request.
        /// </summary>
        [HttpPost]
        public JsonResult FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    prc.ValidarPermisoFijacionEdicto();

                    prc.FijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
                }
                return Json(new { ok = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Consultar Aprobar

        /// <summary>
        /// Loads the data for the consult-and-approve page. An empty PresOTActoEL_M is rendered
        /// when loading fails.
        /// </summary>
        public ActionResult Consultar(decimal codPrestacion)
        {
            var modelo = new PresOTActoEL_M();
            try
            {
                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    modelo = prc.CargarPresOTActoEL(codPrestacion, "");
                }
            }
            catch (ApplicationException a_ex)
            {
                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        //Aprobar
        public ActionResult Aprobar(decimal codPrestacion, decimal codPresOTActo)
        {
            // This action returns JSON but carries no verb attribute, so AllowGet is needed for
            // GET calls. Both catch branches build the same {ok:0, mensaje} shape, so callers
            // cannot tell application errors from unexpected ones.
            try
            {
                using (var prc = new PresOTActoPrc(this.Motor))
                {
                    prc.AprobarActo(codPrestacion, codPresOTActo);
                    return Json(new { ok = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException a_ex)
            {
                return Json(new { ok = 0, mensaje = a_ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ok = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same download flow as CargarDocumentoRecurso, keyed only by the act.
        /// </summary>
        [HttpGet]
        public ActionResult CargarDocumento(decimal codPresOTActo)
        {
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    string archivo;
                    System.IO.Stream filestream = prc.DescargarDocumento(codPresOTActo, out archivo);

                    string contentType = MimeTypes.GetContentType(archivo);
                    return File(filestream, contentType, archivo);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        #endregion

        #region Funciones post
        /// <summary>
        /// Uploads a resource document, using only the first posted file. A missing file or an
        /// empty file name raises ApplicationException, which lands in the catch below and
        /// re-renders the view with the message.
        /// </summary>
        [HttpPost]
        public ActionResult Recurso(PresOTRecurso_M modelo)
        {
            string archivo = "";
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    if (Request.Files.Count == 0 || string.IsNullOrEmpty(Request.Files[0].FileName))
                        throw new ApplicationException("No selecciono ningún archivo");


                    string nombreArchivoBase = "";

                    var file = Request.Files[0];
                    // The limit is 5,120,000 bytes. A file of exactly 5,120,000 bytes passes,
                    // while one byte more gets a JSON error body instead of the view.
                    if (file.ContentLength > 5120000)
                        return Json(new { ok = 0, mensaje = "No puede cargar un archivo cuyo peso supera los 5 Mb" });

                    // Internet Explorer can post the full client path as the file name, so only
                    // the part after the last backslash is kept. For example,
                    // "C:\docs\recurso.pdf" becomes "recurso.pdf". Names from other browsers are
                    // used as sent.
                    if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                    {
                        string[] filename2 = file.FileName.Split('\\');
                        nombreArchivoBase = filename2[filename2.Length - 1];
                    }
                    else
                        nombreArchivoBase = file.FileName;

                    prc.InsertarRecurso(modelo, nombreArchivoBase, file.InputStream);

                    this.Mensajes.AgregarExitoso("U");
                    this.MostrarMensajes((Exception)this.Mensajes);

                    // Redirects to the GET Recurso, so refreshing the page does not post the file
                    // a second time.
                    return RedirectToAction("Recurso", new { codPrestacion = modelo.CodPrestacion, codPresOTActo = modelo.CodPresOTActo });
                }
            }
            catch (ApplicationException a_ex)
            {
                if (!string.IsNullOrWhiteSpace(archivo) && System.IO.File.Exists(archivo))
                    System.IO.File.Delete(archivo);

                this.Mensajes.Agregar(a_ex.Message, Codigo: null, Tipo: ExcepcionTipo.Ninguna, InnerException: null);
                this.MostrarMensajes((Exception)this.Mensajes);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(archivo) && System.IO.File.Exists(archivo))
                    System.IO.File.Delete(archivo);
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        /// <summary>
        /// Restarts the act for a petition code. Errors are flattened into one string by
        /// UtilHGPrc.ObtenerCadenaMensajeException instead of using only ex.Message. These Json
        /// calls omit AllowGet, which the HttpPost attribute makes unnecessary.
        /// </summary>
        [HttpPost]
        public JsonResult ReiniciarActo(decimal codPeticion)
        {
            try
            {
                using (PresOTActoPrc prc = new PresOTActoPrc(Motor))
                {
                    prc.ReiniciarActo(codPeticion);

                    return Json(new { ok = 1 });
                }
            }
            catch (Exception ex)
            {
                string cadenaMensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { ok = 0, mensaje = cadenaMensajeError });
            }
        }
        #endregion
    }
}
