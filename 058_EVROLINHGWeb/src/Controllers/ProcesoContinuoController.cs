/*
 * Provides a page for filtering continuous processes and an endpoint that runs one of them. Filtro
 * loads a ProcesoContinuoFiltro_M through ProcesoContinuoPrc.CargarFiltro and renders it. Ejecutar
 * runs a process by code and answers with JSON resultado 1 or 0.
 */
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Web.Mvc;

namespace EVROLIN.HG.Web.Controllers
{
    public class ProcesoContinuoController : HGBaseController
    {
        #region Acciones

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Configures the page buttons with only the fifth flag set to true; this runs before
            // each action.
            this.ConfigurarBotones(false, false, false, false, true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // Created before the try block, so the view receives a model even when loading the
            // filter fails.
            ProcesoContinuoFiltro_M procesoContinuoFiltro_M = new ProcesoContinuoFiltro_M();
            try
            {
                using (ProcesoContinuoPrc procesoContinuoPrc = new ProcesoContinuoPrc(this.Motor))
                {
                    procesoContinuoPrc.CargarFiltro(procesoContinuoFiltro_M);

                }

            }
            catch (ApplicationException aplicacionException)
            {

                // Application exceptions are queued in Mensajes with the Aplicacion type and then
                // shown. Any other exception is passed straight to MostrarMensajes below.
                this.Mensajes.Agregar(aplicacionException.Message, null, ExcepcionTipo.Aplicacion);
                this.MostrarMensajes(this.Mensajes);

            }
            catch (Exception exception)
            {
                this.MostrarMensajes(exception);

            }
            return View(procesoContinuoFiltro_M);
        }

        [HttpPost]
        public JsonResult Ejecutar(decimal codProcesoContinuo)
        {
            try
            {
                using (ProcesoContinuoPrc procesoContinuoPrc = new ProcesoContinuoPrc(this.Motor))
                {
                    // Runs synchronously; resultado 1 is returned only if Ejecutar completes
                    // without throwing.
                    procesoContinuoPrc.Ejecutar(codProcesoContinuo);
                    return Json(new
                    {
                        resultado = 1
                    });
                }
            }
            catch (Exception ex)
            {
                // On failure the exception text is returned alongside resultado 0.
                return Json(new
                {
                    resultado = 0,
                    mensaje = ex.Message
                });
            }
        }

        #endregion

    }

}
