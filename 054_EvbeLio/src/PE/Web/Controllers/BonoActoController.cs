/*
 * Drives the screens for acts of a prestación: the list of acts, one act's detail with its edit
 * post, the recurso view and its document download, and the edict steps. Each action creates a
 * BonoActoPrc on Motor inside a using block, so it is disposed after the call.
 * ApplicationException messages are added to Mensajes and shown, and other exceptions go to
 * MostrarMensajes(ex). The detail views depend on ViewBag.ListaEstado and ViewBag.ListaAsignarA,
 * which are filled before the model is loaded.
 */
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using BonoActoDet_M = EvbeLio.PE.Modelo.BonoActoDet_M;
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using BonoActo_M = EvbeLio.PE.Modelo.BonoActo_M;
using MimeTypes = FendaNo.Comun.MimeTypes;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Inherits Motor, Mensajes, MostrarMensajes, ConfigurarBotones and CargarSelectList from
    /// PEBaseController.
    /// </summary>
    public class BonoActoController : PEBaseController
    {

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // The same button setup, with only the fifth flag true, is applied before every
            // action.
            ConfigurarBotones(false, false, false, false, true);
        }

        #region --- Procesos --- 
        [HttpGet]
        public ActionResult BonoActo(decimal codPrestacion)
        {
            // The empty model lets the view render even when loading throws.
            BonoActo_M modelo = new BonoActo_M();

            try
            {
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
                {
                    modelo = prc.CargarBonoActo(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult BonoActoDet(decimal codBonoActo)
        {
            BonoActoDet_M modelo = new BonoActoDet_M();

            try
            {
                // The lists are filled before the model, so the view still has its dropdowns if
                // only the model load fails.
                CargarListaEstado();
                CargarListaAsignarA(codBonoActo);
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
                {
                    modelo = prc.CargarBonoActoDet(codBonoActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// On success, the "U" success message is queued and control returns to the act list for
        /// the prestación. On any error, it redirects back to the GET detail, which reloads the
        /// stored data, so the posted values are not redisplayed.
        /// </summary>
        [HttpPost]
        public ActionResult BonoActoDet(BonoActoDet_M modelo)
        {
            try
            {
                CargarListaEstado();
                CargarListaAsignarA(modelo.CodBonoActo);
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
                {
                    prc.EditarBonoActoDet(modelo);
                }

                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                return RedirectToAction("BonoActo", new { codPrestacion = modelo.CodPrestacion });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return RedirectToAction("BonoActoDet", new { codBonoActo = modelo.CodBonoActo });
        }

        public ActionResult Recurso(decimal codPrestacion, decimal codBonoActo)
        {
            BonoRecurso_M modelo = new BonoRecurso_M();

            try
            {
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
                {
                    modelo = prc.CargarRecurso(codPrestacion, codBonoActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(modelo);
        }
        #endregion Fin procesos --- 

        #region --- Documento --- 
        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codBonoRecurso)
        {
            try
            {
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
                {
                    string nombreArchivoOriginal;
                    // The original file name comes back through the out parameter and serves both
                    // as the MIME type source and as the download name.
                    var stream = prc.DescargarDocumentoRecurso(codPrestacion, codBonoRecurso, out nombreArchivoOriginal);
                    var mimeType = MimeTypes.GetContentType(nombreArchivoOriginal);
                    return File(stream, mimeType, nombreArchivoOriginal);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }
        #endregion Fin documento --- 

        #region --- Edicto --- 

        /// <summary>
        /// On failure, the _NotificacionActo partial renders an empty model with
        /// ViewBag.MensajeError set.
        /// </summary>
        public ActionResult CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M modelo = new ActoNotif_M();
            try
            {
                using (BonoActoPrc prc = new BonoActoPrc(Motor))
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

        #endregion --- Fin Edicto --- 

        #region --- Combos --- 
        private void CargarListaEstado()
        {
            // The empty-valued first item is preselected, so no state is chosen until the user
            // picks "A" or "D".
            List<SelectListItem> lista = new List<SelectListItem>()
            {
                new SelectListItem {Value = "", Text = "(seleccionar)", Selected = true},
                new SelectListItem {Value = "A", Text = "Aceptar"},
                new SelectListItem {Value = "D", Text = "Devolver"}
            };

            ViewBag.ListaEstado = lista;
        }

        private void CargarListaAsignarA(decimal codBonoActo)
        {
            using (var prc = new BonoActoPrc(Motor))
            {
                var lista = prc.CargarListaAsignarA(codBonoActo);
                // "USUARIO" supplies each item's value and "DESCRIPCIONUSUARIO" its text.
                ViewBag.ListaAsignarA = CargarSelectList(lista, "USUARIO", "DESCRIPCIONUSUARIO", true);
            }
        }

        #endregion Fin combos --- 

        [HttpPost]
        public JsonResult ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            try
            {
                using (var prc = new BonoActoPrc(Motor))
                {
                    // No result is returned from ObtenerPeticionEdicto; the reply only reports
                    // whether the call threw.
                    prc.ObtenerPeticionEdicto(codPrestacion, codActo);
                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public JsonResult FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            try
            {
                using (var prc = new BonoActoPrc(Motor))
                {
                    // Both dates are bound from the request and passed on unchanged; any
                    // exception, including ones raised by this call, comes back as the error text
                    // with resultado 0.
                    prc.FijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
                    return Json(new { resultado = 1 }, JsonRequestBehavior.AllowGet);
                }

            }
            catch (Exception ex)
            {
                return Json(new { resultado = 0, error = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
