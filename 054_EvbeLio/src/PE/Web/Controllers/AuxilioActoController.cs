/*
 * Serves the pages and AJAX endpoints for an auxilio's administrative acts: the act list, act
 * detail editing, recurso viewing and document download, edicto notification and fixing, the
 * MotorEL view and act restart. Each action creates a short-lived AuxilioActoPrc (AuxiliosPrc for
 * the notification partial) on the controller's Motor and disposes it through using. Page actions
 * catch ApplicationException and add its message to Mensajes, and show any other exception through
 * MostrarMensajes. They still render the view, with an empty model if loading failed. JSON actions
 * answer result 1 on success, or result 0 with a message.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using AuxilioActoDet_M = FendaNo.Modelo.PE.TO.AuxilioActoDet_M_TO;
using ActoNotif_M = FendaNo.Modelo.PE.ActoNotif_M;
using AuxilioActoEL_M = FendaNo.Modelo.PE.TO.AuxilioActoEL_M_TO;
using AuxilioActo_M = FendaNo.Modelo.PE.TO.AuxilioActo_M_TO;
using AuxilioRecurso_M = FendaNo.Modelo.PE.TO.AuxilioRecurso_M_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;

namespace EvbeLio.PE.Web.Controllers
{
    #region Usings


    #endregion Usings

    public class AuxilioActoController : PEBaseController
    {
        #region Controles Generales
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Runs before every action of this controller, after the base setup, so every page
            // gets the same button configuration.
            ConfigurarBotones(false, false, false, false, true);
        }

        #endregion Controles Generales

        #region Filtros

        #endregion Filtros

        #region Listas Desplegables

        [HttpGet]
        public ActionResult AuxilioActo(decimal codPrestacion)
        {
            // Starts as an empty model so the view still receives a non-null model when
            // CargarAuxilioActo throws.
            AuxilioActo_M auxilio = new AuxilioActo_M();
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    auxilio = processPE.CargarAuxilioActo(codPrestacion);
                }                
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(auxilio);
        }

        [HttpGet]
        public ActionResult AuxilioActoDet(decimal codAuxilioActo)
        {
            AuxilioActoDet_M modelo = new AuxilioActoDet_M();
            try
            {
                // The dropdown lists are loaded inside the try before the model, so a failure here
                // skips CargarAuxilioActoDet and the empty model is rendered.
                this.CargarListaEstado();
                this.CargarListaAsignarA(codAuxilioActo);

                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    modelo = processPE.CargarAuxilioActoDet(codAuxilioActo);
                }

            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        [HttpPost]
        public ActionResult AuxilioActoDet(AuxilioActoDet_M modelo)
        {
            try
            {
                // A failure loading these lists stops the edit before EditarAuxilioActoDet runs,
                // and control falls through to the redirect back to the detail page.
                this.CargarListaEstado();
                this.CargarListaAsignarA(modelo.CodAuxilioActo);

                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    processPE.EditarAuxilioActoDet(modelo);
                }

                this.Mensajes.AgregarExitoso("U");
                this.MostrarMensajes(this.Mensajes);
                // On success goes back to the act list of the prestación carried in the posted
                // model.
                return RedirectToAction("AuxilioActo", new { codPrestacion = modelo.CodPrestacion });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            // Every failure redirects to the GET detail page, which reloads the record, so the
            // posted edits are not shown again; the messages were already queued above.
            return RedirectToAction("AuxilioActoDet", new { codAuxilioActo = modelo.CodAuxilioActo });
        }

        #endregion Listas Desplegables

        #region Listas para Filtros

        private void CargarListaEstado()
        {
            var lista = new List<SelectListItem>();
            // The empty-value item is preselected so the form starts with no state chosen; "A" and
            // "D" are the codes posted back.
            lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
            lista.Add(new SelectListItem() { Value = "A", Text = "Aceptar" });
            lista.Add(new SelectListItem() { Value = "D", Text = "Devolver" });
            ViewBag.ListaEstado = lista;
        }

        private void CargarListaAsignarA(decimal codAuxilioActo)
        {
            using (var processPE = new AuxilioActoPrc(this.Motor))
            {
                var lista = processPE.CargarListaAsignarA(codAuxilioActo);
                // USUARIO becomes each option's value and DESCRIPCIONUSUARIO its visible text.
                ViewBag.ListaAsignarA = this.CargarSelectList<Usuario_MH>(lista, "USUARIO", "DESCRIPCIONUSUARIO");
            }
        }

        #endregion Listas para Filtros


        #region Recurso

        /// <summary>
        /// Has no HTTP verb attribute, so it answers any verb.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codAuxilioActo)
        {
            AuxilioRecurso_M auxilio = new AuxilioRecurso_M();
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    auxilio = processPE.CargarRecurso(codPrestacion, codAuxilioActo);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(auxilio);
        }

        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codAuxilioRecurso)
        {
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    string nombreArchivo;
                    // The out parameter supplies the file name, used both for the content-type
                    // lookup and as the download name.
                    var stream = processPE.DescargarDocumentoRecurso(codPrestacion, codAuxilioRecurso, out nombreArchivo);
                    var contentType = MimeTypes.GetContentType(nombreArchivo);
                    // Passing a download name makes MVC send the stream as an attachment with that
                    // file name.
                    return File(stream, contentType, nombreArchivo);
                }
            }
            catch (Exception ex)
            {
                // Any failure, ApplicationException included, returns plain text with the message
                // instead of a file.
                return Content("Error: " + ex.Message);
            }
        }

        #endregion Recurso

        #region Notificación Acto Administrativo de resolución / Fijación de Edictos

        /// <summary>
        /// Errors go to ViewBag.MensajeError rather than Mensajes, and the _NotificacionActo
        /// partial still renders with the empty model.
        /// </summary>
        public ActionResult CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M actNot = new ActoNotif_M();
            try
            {
                using (var processPE = new AuxiliosPrc(this.Motor))
                {
                    actNot = processPE.CargarNotificacionActo(codPrestacion, codActo);
                }
            }
            catch (Exception ex)
            {
                this.ViewBag.MensajeError = "Error cargando datos del Edicto: " + ex.Message;
            }
            return PartialView("_NotificacionActo", actNot);
        }

        [HttpPost]
        public JsonResult ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    // The permission check runs first; if it throws, ObtenerPeticionEdicto never
                    // runs and the caller gets result 0 with the message.
                    processPE.ValidarPermisoFijacionEdicto();
                    processPE.ObtenerPeticionEdicto(codPrestacion, codActo);
                }
                return Json(new { result = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, message = ex.Message });
            }
        }

        [HttpPost]
        public JsonResult FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    processPE.ValidarPermisoFijacionEdicto();
                    // The dates arrive as bound from the request and are passed on without any
                    // check here.
                    processPE.FijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
                }

                return Json(new { result = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { result = 0, message = ex.Message });
            }
        }
        #endregion Notificación Acto Administrativo de resolución / Fijación de Edictos

        #region MotorEL
        public ActionResult Consultar(decimal codPrestacion)
        {
            AuxilioActoEL_M modelo = new AuxilioActoEL_M();
            try
            {
                using (var processPE = new AuxilioActoPrc(this.Motor))
                {
                    // "S" is passed as the second argument as it stands.
                    modelo = processPE.CargarAuxilioActoEL(codPrestacion, "S");
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }
        #endregion MotorEL

        #region Reinicio de Actos

        [HttpPost]
        public JsonResult ReiniciarActo(decimal codPeticion)
        {
            try
            {
                using (var prc = new AuxilioActoPrc(this.Motor))
                {
                    prc.ReiniciarActo(codPeticion);
                    // Returning inside the using block still disposes prc when the method exits.
                    return Json(new { result = 1 });
                }
            }
            catch (Exception ex)
            { 
                // Unlike the other JSON actions, the message is built by
                // UtilHGPrc.ObtenerCadenaMensajeException instead of taken from ex.Message.
                var msj = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { result = 0, message = msj });
            }
        }
        #endregion Reinicio de Actos
    }
}
