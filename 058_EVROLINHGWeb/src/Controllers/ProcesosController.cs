/*
 * Builds a page listing processes and requests. Index loads both lists and renders the full view.
 * ListaProcesos and ListaPeticiones each reload one list for a partial refresh. Lists are fetched
 * with an empty model through ProcesoPrc.Buscar("5") and PeticionPrc.Buscar("6"). They are passed
 * to the views through ViewBag.Proceso and ViewBag.Peticion rather than as the view model. Index
 * has no error handling, so a failure in either search propagates, while the partial actions store
 * an error message in ViewBag.ErrorMensaje and still render.
 */
using EVROLIN.HG.Proceso;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.PRC.MD;
using System.Collections.Generic;

namespace EVROLIN.HG.Web.Controllers
{
    public class ProcesosController : HGBaseController
    {
        #region Acciones

        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            NoImplementaNavegacion();
        }

        public async Task<ActionResult> Index()
        {
            using (ProcesoPrc ProcesoPrc = new ProcesoPrc(Motor))
            {
                ViewBag.Proceso = null;

                ProcesoMD Modelo = new ProcesoMD();
                List<ProcesoMD> lista = new List<ProcesoMD>();

                // The model is empty, so no search criteria are set beyond the code "5".
                lista = await ProcesoPrc.Buscar("5", Modelo);

                ViewBag.Proceso = lista;
            }

            using (PeticionPrc PeticionPrc = new PeticionPrc(Motor))
            {
                ViewBag.Peticion = null;

                PeticionMD Modelo = new PeticionMD();
                List<PeticionMD> lista = new List<PeticionMD>();

                // The request list is loaded only after the process list has completed, because
                // the awaits run in sequence.
                lista = await PeticionPrc.Buscar("6", Modelo);

                ViewBag.Peticion = lista;
            }
            return View();
        }

        [HttpPost]
        public async Task<PartialViewResult> ListaPeticiones()
        {
            try
            {
                using (PeticionPrc PeticionPrc = new PeticionPrc(Motor))
                {
                    // Cleared before the search, so if Buscar throws, the partial sees a null list
                    // together with ErrorMensaje.
                    ViewBag.Peticion = null;

                    PeticionMD Modelo = new PeticionMD();
                    List<PeticionMD> lista = new List<PeticionMD>();

                    lista = await PeticionPrc.Buscar("6", Modelo);

                    ViewBag.Peticion = lista;
                }
            }
            catch (Exception ex)
            {
                ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ProcesosController");
            }

            // No model is passed; the partial reads ViewBag.Peticion and ViewBag.ErrorMensaje.
            return PartialView("_Peticion");

        }

        [HttpPost]
        public async Task<PartialViewResult> ListaProcesos()
        {
            try
            {
                using (ProcesoPrc ProcesoPrc = new ProcesoPrc(Motor))
                {
                    ViewBag.Proceso = null;

                    ProcesoMD Modelo = new ProcesoMD();
                    List<ProcesoMD> lista = new List<ProcesoMD>();

                    lista = await ProcesoPrc.Buscar("5", Modelo);

                    ViewBag.Proceso = lista;
                }
            }
            catch (Exception ex)
            {
                ViewBag.ErrorMensaje = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ProcesosController");
            }

            // Likewise renders from ViewBag.Proceso, which stays null if the search failed.
            return PartialView("_Proceso");

        }
        #endregion
    }

}
