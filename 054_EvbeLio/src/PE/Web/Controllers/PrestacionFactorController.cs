/*
 * Handles searching, creating, editing and deleting benefit factors. Each action delegates to
 * PrestacionFactorPrc and reports the outcome through the base controller's message list. Creating
 * and editing share the "Editar" view, and the model's Modo is set to "I" for insert. A successful
 * save redirects with mm taken from TempData["IDMM"], while a failed save re-renders the form with
 * the posted model.
 */
using System;
using System.Web.Mvc;
using System.Web.SessionState;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using PrestacionFactorFiltro_M = FendaNo.Modelo.PE.PrestacionFactorFiltro_M;
using PrestacionFactor_M = FendaNo.Modelo.PE.PrestacionFactor_M;

namespace EvbeLio.PE.Web.Controllers
{
    public class PrestacionFactorController : HGBaseController
    {
        protected override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // All five button flags are switched on before every action in this controller.
            ConfigurarBotones(true, true, true, true, true);
        }

        #region Filtro

        [HttpGet]
        public ActionResult Filtro()
        {

            var modelo = new PrestacionFactorFiltro_M();
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Filtro(PrestacionFactorFiltro_M modelo)
        {
            try
            {
                using (var prestacionFctPrc = new PrestacionFactorPrc(Motor))
                {
                    // CargarFiltro fills the same model object, and that model is rendered even
                    // after an error so the search criteria the user entered stay on screen.
                    prestacionFctPrc.CargarFiltro(modelo);
                }

            }
            catch (ApplicationException e)
            {
                this.Mensajes.Agregar(e.Message);
                this.MostrarMensajes(Mensajes);

            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View(modelo);
        }

        #endregion

        #region Crear

        [HttpGet]
        public ActionResult Crear()

        {
            var modelo = new PrestacionFactor_M();
            // "I" marks insert mode for the shared Editar view.
            modelo.Modo = "I";

            return View("Editar", modelo);
        }

        [HttpPost]

        public ActionResult Crear(PrestacionFactor_M modelo)
        {
            try
            {
                using (var prestacionPrc = new PrestacionFactorPrc(Motor))
                {
                    prestacionPrc.Insertar(modelo);

                }
                this.Mensajes.AgregarExitoso("I");
                this.MostrarMensajes(Mensajes);
                // After a successful insert the browser is sent to a fresh Crear form, so a reload
                // does not post the same data again.
                return RedirectToAction("Crear", new { mm = TempData["IDMM"] ,modo = "I" });
            }
            catch (ApplicationException e)
            {
                this.Mensajes.Agregar(e.Message);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }

            // On failure the posted model goes back to the Editar view so the entered values are
            // kept.
            return View("Editar", modelo);


        }


        #endregion

        #region Editar

        [HttpGet]
        public ActionResult Editar(string codFactor)
        {
            var modelo = new PrestacionFactor_M();

            try
            {
                using (var prestacionFactorPrc = new PrestacionFactorPrc(Motor))
                {
                    modelo = prestacionFactorPrc.SeleccionarParaEditar(codFactor);
                }
            }
            catch (ApplicationException e)
            {
                this.Mensajes.Agregar(e.Message);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            // If loading fails, an empty model is rendered together with the error messages.
            return View(modelo);
        }

        [HttpPost]
        public ActionResult Editar(PrestacionFactor_M modelo)
        {
            try
            {
                using (var prestacionFacProc = new PrestacionFactorPrc(Motor))
                {
                    prestacionFacProc.Actualizar(modelo);

                }
                this.Mensajes.AgregarExitoso("U");
                this.MostrarMensajes(Mensajes);
                // After a successful update the browser returns to the search screen in insert
                // mode.
                return RedirectToAction("Filtro",new { mm = TempData["IDMM"], modo = "I" });
            }

            catch (ApplicationException e)
            {
                this.Mensajes.Agregar(e.Message);
                this.MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                this.MostrarMensajes(ex);
            }
            return View( modelo);
        }

        /// <summary>
        /// Returns Exito 1, or Exito 0 with the exception message, for client script to handle.
        /// </summary>
        [HttpPost]
        public JsonResult Eliminar(string codFactor)
        {
            try
            {
                using (var prestacionFactorPrc = new PrestacionFactorPrc(Motor))
                {
                    prestacionFactorPrc.Eliminar(codFactor);
                    return Json(new { Exito = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Exito = 0, Mensaje = ex.Message });
            }
        }
        #endregion


    }
}
