/*
 * Serves a benefit's salary history and severance data for a given economic benefit code, as HTML
 * views and as JSON for GET requests. Each action creates its own ValidacionInformacionPrc on
 * Motor inside a using block, so the process object is disposed at the end of every request. The
 * view actions catch failures, report them through MostrarMensajes and still render the view with
 * an empty model.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;

namespace EvbeLio.PE.Web.Controllers
{
    public class HistoriaSalarialController : PEBaseController
    {
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Runs for every action after the base setup, passing false for all five
            // ConfigurarBotones flags.
            ConfigurarBotones(false, false, false, false, false);
        }
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            // Set before the lookup so the view receives the code even when the query fails.
            ViewBag.CodPrestacionEconomica = codPrestacionEconomica;

            // Empty default model lets the view render if SeleccionarHistoriaSalarialListas
            // throws.
            var oItem = new HistoriaSalarialListas();
            try
            {
                using (ValidacionInformacionPrc oValidacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                {
                    //Busca la informacion base
                    oItem = oValidacionInformacionPrc.SeleccionarHistoriaSalarialListas(codPrestacionEconomica);
                }
            }
            catch (ApplicationException ex)
            {
                // Only the message of an ApplicationException is added to the shared Mensajes
                // collection, which is then shown.
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Any other exception is handed whole to MostrarMensajes.
                MostrarMensajes(ex);
            }
            return View(oItem);
        }
        public ActionResult ConsultarCesantias(decimal codPrestacionEconomica)
        {
            ViewBag.CodPrestacionEconomica = codPrestacionEconomica;

            // Same empty-model fallback as Consultar, here for SeleccionarCesantias.
            var oItem = new HistoriaLaboralViewModel();
            try
            {
                using (ValidacionInformacionPrc oValidacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                {
                    //Busca la informacion base
                    oItem = oValidacionInformacionPrc.SeleccionarCesantias(codPrestacionEconomica);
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
            return View(oItem);
        }

        /// <summary>
        /// Callers read resultado: 1 comes with the list in oResultado, 0 with the error text in
        /// mensaje.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(Decimal codPrestacionEconomica)
        {
            try
            {
                using (ValidacionInformacionPrc oValidacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                {
                    //Busca la informacion base
                    List<HistoriaSalarial2> oItem = oValidacionInformacionPrc.ObtenerHistoriaSalarialView(codPrestacionEconomica);
                    // Returning inside the using block still disposes the process object.
                    return Json(new { resultado = 1, oResultado = oItem }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Every exception ends in a normal JSON reply, not an error status code.
                return Json(new { resultado = 0, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
