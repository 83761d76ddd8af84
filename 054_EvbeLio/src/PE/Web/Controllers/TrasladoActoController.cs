/*
 * MVC controller for the transfer workflow of a prestación. It lists a prestación's transfers,
 * shows and saves one transfer's detail, shows its recurso, streams a recurso document, renders a
 * notification partial, and answers two edicto requests with JSON. Each action builds its own
 * TrasladoActoPrc from Motor inside a using block, so it is disposed before the result is
 * returned. The page actions report ApplicationException as an alert and any other exception
 * through MostrarMensajes, then still render with whatever model they hold.
 */
using ActoNotif_M = FendaNo.Modelo.PE.TO.ActoNotif_M_TO;
using MimeTypes = FendaNo.Comun.MimeTypes;
using TrasladoActo_M = FendaNo.Modelo.PE.TrasladoActo_M;
using Usuario_MH = EvbeLio.FM.Modelo.Usuario_MH;
namespace EvbeLio.PE.Web.Controllers
{
    using System;
    using System.IO;
    using System.Web.Mvc;
    using System.Collections.Generic;
    using EVROLIN.HG.Comun;

    using EvbeLio.PE.Modelo;
    using TrasladoActoDet_M = EvbeLio.PE.Modelo.TrasladoActoDet_M;    
    using EvbeLio.PE.Proceso;
    
    public class TrasladoActoController : PEBaseController
    {
		protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Runs after the base hook on every action of this controller, so this button
            // configuration applies to each page it serves.
            ConfigurarBotones(false, false, false, false, true);
        }
        
        [HttpGet]
        public ActionResult TrasladoActo(decimal codPrestacion)
        {
            // Starts as an empty model so that, if loading throws, the view still receives a
            // non-null model.
            TrasladoActo_M modelo = new TrasladoActo_M();

            try
            {
                using (TrasladoActoPrc dp = new TrasladoActoPrc(Motor))
                {
                    modelo = dp.CargarTrasladoActo(codPrestacion);                                      
                }
            }
            catch (ApplicationException ex)
            {
                // Business errors are queued as alerts and shown; the catch below handles every
                // other exception type.
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult TrasladoActoDet(decimal codTrasladoActo)
        {
            TrasladoActoDet_M modelo = new TrasladoActoDet_M();

            try
            {
                // The dropdown lists are filled before the model is loaded, so a failure in
                // CargarListaAsignarA skips the load and the view gets the empty model.
                CargarListaEstado();
                CargarListaAsignarA(codTrasladoActo);

                using (TrasladoActoPrc dp = new TrasladoActoPrc(Motor))
                {
                    modelo = dp.CargarTrasladoActoDet(codTrasladoActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpPost]
        public ActionResult TrasladoActoDet(TrasladoActoDet_M modelo)
        {
            try
            {
                // These ViewBag lists matter only if this action rendered a view; both exits below
                // redirect, and the GET action fills the lists again.
                CargarListaEstado();
                CargarListaAsignarA(modelo.CodTrasladoActo);

                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {
                    mp.EditarTrasladoActoDet(modelo);
                }

                // Reached only when EditarTrasladoActoDet returns without throwing; the "U"
                // success message is queued and the user goes back to the prestación's transfer
                // list.
                Mensajes.AgregarExitoso("U");
                this.MostrarMensajes(Mensajes);

                return RedirectToAction("TrasladoActo", new { codPrestacion = modelo.CodPrestacion });
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // On any failure the user returns to the GET detail page, which reloads the transfer
            // from CodTrasladoActo, so the values just posted are not shown again.
            return RedirectToAction("TrasladoActoDet", new { codTrasladoActo = modelo.CodTrasladoActo });
        }

        /// <summary>
        /// Has no verb attribute, so it answers both GET and POST.
        /// </summary>
        public ActionResult Recurso(decimal codPrestacion, decimal codTrasladoActo)        
        {
            TrasladoRecurso_M modelo = new TrasladoRecurso_M();

            try
            {
                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {
                    modelo = mp.CargarRecurso(codPrestacion, codTrasladoActo);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, Tipo: ExcepcionTipo.Alerta);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            return View(modelo);
        }

        [HttpGet]
        public ActionResult CargarDocumentoRecurso(decimal codPrestacion, decimal codTrasladoRecurso)
        {
            try
            {
                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {
                    string nombreArchivo = "";
                    
                    // nombreArchivo comes back through the out parameter and is used twice: to
                    // pick the MIME type from its extension and as the download name.
                    Stream ms = mp.DescargarDocumentoRecurso(codPrestacion, codTrasladoRecurso, out nombreArchivo);

                    string contentType = MimeTypes.GetContentType(nombreArchivo);

                    // The stream is handed to the File result, which writes it to the response
                    // after the action returns.
                    return File(ms, contentType, nombreArchivo);
                }
            }
            catch (Exception ex)
            {
                // Any failure answers with plain text starting with "Error: " instead of a file.
                return Content("Error: " + ex.Message);
            }
        }

        public ActionResult CargarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            ActoNotif_M modelo = new ActoNotif_M();

            try
            {
                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {
                    modelo = mp.CargarNotificacionActo(codPrestacion, codActo);
                }
            }
            catch (Exception ex)
            {
                // Failures are not thrown on; the message goes to ViewBag.MensajeError and the
                // partial is still rendered with the empty model.
                ViewBag.MensajeError = "Error cargando datos del Edicto: " + ex.Message;
            }

            return PartialView("_NotificacionActo", modelo);
        }

        #region Listas

            private void CargarListaEstado()
            {
                // The placeholder has an empty value and is preselected; "A" and "D" are the only
                // state codes offered.
                List<SelectListItem> listaEstado = new List<SelectListItem>
                {
                    new SelectListItem { Value = "", Text = "(seleccionar)", Selected = true },
                    new SelectListItem { Value = "A", Text = "Aceptar" },
                    new SelectListItem { Value = "D", Text = "Devolver" }                
                };

                ViewBag.ListaEstado = listaEstado;
            }

            private void CargarListaAsignarA(decimal codTrasladoActo)
            {
                using (TrasladoActoPrc ups = new TrasladoActoPrc(Motor))
                {
                    // The assignable users depend on the transfer, so this list is loaded per
                    // transfer.
                    List<Usuario_MH> tipos = ups.CargarListaAsignarA(codTrasladoActo);

                    // The two strings name the user fields passed to CargarSelectList to build the
                    // list stored in ViewBag.ListaAsignarA.
                    ViewBag.ListaAsignarA = CargarSelectList<Usuario_MH>(tipos, "USUARIO", "DESCRIPCIONUSUARIO");
                }
            }
            
        #endregion
        
        [HttpPost]
        public JsonResult ObtenerPeticionEdicto(decimal codPrestacion, decimal codActo)
        {
            try
            {
                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {                    
                    mp.ObtenerPeticionEdicto(codPrestacion, codActo);
                }

                // Resultado 1 means success; on failure Resultado is 0 and Mensaje carries the
                // exception text. DenyGet keeps this JSON from being served to GET requests.
                return Json(new { Resultado = 1 }, JsonRequestBehavior.DenyGet);
            }
            catch(Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }

        [HttpPost]
        public JsonResult FijarEdicto(decimal codPrestacion, decimal codActo, DateTime fechaFijacion, DateTime fechaDesfijacion)
        {
            try
            {
                using (TrasladoActoPrc mp = new TrasladoActoPrc(Motor))
                {
                    // The dates are passed through exactly as bound from the request.
                    mp.FijarEdicto(codPrestacion, codActo, fechaFijacion, fechaDesfijacion);
                }

                return Json(new { Resultado = 1 }, JsonRequestBehavior.DenyGet);
            }
            catch (Exception ex)
            {
                return Json(new { Resultado = 0, Mensaje = ex.Message }, JsonRequestBehavior.DenyGet);
            }
        }
    }
}
