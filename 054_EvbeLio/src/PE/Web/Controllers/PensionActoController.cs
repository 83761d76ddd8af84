/*
 * MVC controller for the pension acts of a benefit ("prestación"). It shows the acts, edits an
 * act's approval detail, shows the appeal ("recurso") and downloads its document, loads and posts
 * edict ("edicto") notifications, and approves or restarts acts. Each action opens its own
 * PensionActoPrc (or PrestacionPensionPrc) over this.Motor inside a using block, so that object is
 * disposed when the action ends. Page actions add an ApplicationException to Mensajes as a logic
 * message and pass any other exception straight to MostrarMensajes. JSON actions report success as
 * res = 1, and failure as res = 0 with a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PE.BD;
using PensionActoDet_M = FendaNo.Modelo.PE.TO.PensionActoDet_M_TO;
using ActoNotif_M = FendaNo.Modelo.PE.ActoNotif_M;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PensionActoEL_M = FendaNo.Modelo.PE.TO.PensionActoEL_M_TO;
using PensionActo_M = FendaNo.Modelo.PE.TO.PensionActo_M_TO;
using PensionRecurso_M = FendaNo.Modelo.PE.TO.PensionRecurso_M_TO;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;

namespace EvbeLio.PE.Web.Controllers
{
    public class PensionActoController : PEBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs after the base setup on every action, so each action of this controller starts
            // with the same button configuration.
            base.ConfigurarBotones(false, false, false, false, true);
        }

        /// <summary>
        /// Página donde se muestran los datos del beneficiario
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult PensionActo(decimal codPrestacion)
        {
            // The model is created before the try, so the view still gets an empty model when
            // loading throws.
            PensionActo_M modelo = new PensionActo_M();

            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    modelo = prc.CargarPensionActo(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.ILogica);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// En esta pagina se muestra el acta y el proceso de aprobación de la misma
        /// </summary>
        /// <param name="codPensionActo"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult PensionActoDet(decimal codPensionActo)
        {
            PensionActoDet_M modelo = new PensionActoDet_M();

            try
            {
                // The dropdowns load before the model, so if CargarListaAsignarA throws, the
                // detail is never loaded and the view gets the empty model.
                CargarListaEstado();
                CargarListaAsignarA(codPensionActo);

                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    modelo = prc.CargarPensionActoDet(codPensionActo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.ILogica);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// Guarda la edición la PensionActo
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult PensionActoDet(PensionActoDet_M modelo)
        {
            try
            {
                CargarListaEstado();
                CargarListaAsignarA(modelo.CodPensionActo);

                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    prc.EditarPensionActoDet(modelo);
                }
                // Success message for the edit; it is queued and shown before redirecting to the
                // act list for the same benefit.
                this.Mensajes.AgregarExitoso("U");
                this.MostrarMensajes(this.Mensajes);

                return RedirectToAction(nameof(this.PensionActo), new { codPrestacion = modelo.CodPrestacion });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.ILogica);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // Reached only when the edit throws. It redirects to the GET detail for the same act,
            // so the posted values are not shown again and only the queued message remains.
            return RedirectToAction(nameof(this.PensionActoDet), new { codPensionActo = modelo.CodPensionActo });
        }
        
        /// <summary>
        /// Fixed choices for the state dropdown. The empty-valued "(seleccionar)" entry is first
        /// and preselected, so no state is chosen until the user picks "A" or "D".
        /// </summary>
        private void CargarListaEstado()
        {
            List<SelectListItem> lista = new List<SelectListItem>();
            lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
            lista.Add(new SelectListItem() { Value = "A", Text = "Aceptar" });
            lista.Add(new SelectListItem() { Value = "D", Text = "Devolver" });

            ViewBag.ListaEstado = lista;
        }

        /// <summary>
        /// The assignable users depend on the act. CargarSelectList builds the list from the
        /// USUARIO and DESCRIPCIONUSUARIO fields, with the flags passed as given.
        /// </summary>
        private void CargarListaAsignarA(decimal codPensionActo)
        {
            using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
            {
                List<Usuario_MH> lista = prc.CargarListaAsignarA(codPensionActo);
                ViewBag.ListaAsignarA = this.CargarSelectList(lista, "USUARIO", "DESCRIPCIONUSUARIO", true, false, false, false);
            }
        }

        #region Consulta/Aprobar

        /// <summary>
        /// Página donde se muestran los datos del recurso acompañado de todos los actos del estado + liquidaciones + resoluciones
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult Recurso(decimal codPrestacion, decimal codPensionActo)
        {
            PensionRecurso_M modelo = new PensionRecurso_M();

            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    modelo = prc.CargarRecurso(codPrestacion, codPensionActo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.ILogica);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codPensionRecurso)
        {
            // Filled by the out argument of DescargarDocumentoRecurso. The same value drives the
            // MIME lookup and is the download file name.
            string carpeta = "";
            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    Stream stream = prc.DescargarDocumentoRecurso(codPrestacion, codPensionRecurso, out carpeta);
                    // Despite its name, ruta_actual holds the content type that MimeTypes derives
                    // from carpeta.
                    string ruta_actual = MimeTypes.GetContentType(carpeta);
                    
                    // The FileStreamResult writes and disposes the stream when the result
                    // executes, which happens after this using block has already disposed prc.
                    return File(stream, ruta_actual, carpeta);
                }
            }
            catch (Exception ex)
            {
                // Any failure yields a plain-text body starting with "Error: " plus the message,
                // instead of a file.
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Uses PrestacionPensionPrc rather than PensionActoPrc. On failure it puts the message in
        /// ViewBag.MensajeError and still renders the partial with an empty model.
        /// </summary>
        public ActionResult CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M modelo = new ActoNotif_M();

            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(this.Motor))
                {
                    modelo = prc.CargarNotificacionActo(codPrestacion, codActo);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando datos del Edicto: " + ex.Message;
            }


            return PartialView("_NotificacionActo", modelo);
        }

        [HttpPost]
        public JsonResult ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    // The permission check runs first. If it throws, ObtenerPeticionEdicto is
                    // never called and the client gets res = 0 with the exception message.
                    prc.ValidarPermisoFijacionEdicto();
                    prc.ObtenerPeticionEdicto(codPrestacion, codActo);
                }
                return Json(new { res = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { res = 0, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    // The same permission check guards fixing the edict. The fixing and unfixing
                    // dates come from the posted request.
                    prc.ValidarPermisoFijacionEdicto();
                    prc.FijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
                }
                return Json(new { res = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { res = 0, msg = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Consulta el acto actual pendiente de aprobar
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public ActionResult Consultar(decimal codPrestacion)
        {
            PensionActoEL_M modelo = new PensionActoEL_M();

            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    // Loads the act of the benefit that is pending approval, passing "S" as given.
                    modelo = prc.CargarPensionActoEL(codPrestacion, "S");
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.ILogica);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public JsonResult Aprobar(decimal codPrestacion, decimal codPensionActo)
        {
            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    // Approves the act with true as the third argument. The JSON result is
                    // returned inside the using block, so prc is disposed after it is built.
                    prc.AprobarActo(codPrestacion, codPensionActo, true);

                    return Json(new { res = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Unlike the edict actions, the message here is built by
                // UtilHGPrc.ObtenerCadenaMensajeException instead of taking ex.Message directly.
                String msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Json(new { res = 0, msg = msg }, JsonRequestBehavior.AllowGet);
            }
        }


        [HttpPost]
        public JsonResult ReiniciarActo(decimal codPeticion)
        {
            try
            {
                using (PensionActoPrc prc = new PensionActoPrc(this.Motor))
                {
                    // Restarts by the request code alone, without a benefit or act code.
                    prc.ReiniciarActo(codPeticion);
                    // The action only accepts POST, so the JSON result is built without AllowGet.
                    return Json(new { res = 1 });
                }
            }
            catch (Exception ex)
            {
                String msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                // The anonymous object gets a member named msg from the local variable, matching
                // the shape returned by the other JSON actions.
                return Json(new { res = 0, msg });
            }
        }
        #endregion
    }
}
