/*
 * Loads and saves a PlanMejoraGerentesViewModel through EvaluacionPlanMejoraPrc, which each action
 * creates over the shared Motor and disposes before returning. Both actions set
 * ViewBag.EsEvaluador the same way. Any exception is caught and reported through Mensajes or
 * MostrarMensajes, and the view is then rendered with whatever model the action holds.
 */
using EvbeLio.ED.Modelo;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class GerentesPlanMejoraELController : GerentesBaseController
    {
        [HttpGet]
        public ActionResult Editar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codEvaluacionPlanMejora)
        {
            var planMejoraGerentesViewModel = new PlanMejoraGerentesViewModel();
            try
            {
                // True when the requested employee is not the certificate's user.
                // Convert.ToDecimal throws if Usuario is not numeric; that goes to the general
                // catch and leaves the empty model.
                ViewBag.EsEvaluador = (codEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario));
                using (var evaluacionPlanMejora = new EvbeLio.ED.Proceso.EvaluacionPlanMejoraPrc(Motor))
                    planMejoraGerentesViewModel = evaluacionPlanMejora.CargarPlanMejoraGerentesViewModel(
                        codEvaluacion, codEmpleado, secuencia, codEvaluacionPlanMejora);
            }
            catch (ApplicationException ax)
            {
                Mensajes.Agregar(ax.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // After an exception this is the freshly constructed, empty view model.
            return View(planMejoraGerentesViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> Editar(PlanMejoraGerentesViewModel planMejoraGerentesViewModel)
        {
            try
            {
                ViewBag.EsEvaluador = (planMejoraGerentesViewModel.CodEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario));
                using (var planMejoraPrc = new EvbeLio.ED.Proceso.EvaluacionPlanMejoraPrc(Motor))
                {
                    await planMejoraPrc.EditarPlanMejora(planMejoraGerentesViewModel);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // Reached only if EditarPlanMejora completed without throwing.
                    return RedirectToAction("FiltroEvaluador", "GerentesConcertar");
                }
            }
            catch (ApplicationException ax)
            {
                Mensajes.Agregar(ax.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // On failure the posted model is rendered again, so the user's input is kept.
            return View(planMejoraGerentesViewModel);
        }
    }
}
