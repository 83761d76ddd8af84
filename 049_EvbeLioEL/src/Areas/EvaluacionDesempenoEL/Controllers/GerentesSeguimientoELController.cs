/*
 * Loads and saves an EvaluacionSeguimientoViewModel through EvaluacionSeguimientoPrc. Both the GET
 * and the POST first fill two ViewBag dropdown lists through CargarListaSeguimiento, so the view
 * can render after either request. The GET action builds the model from the stored follow-up and
 * then overwrites CodAtributo, Atributo and Origen with its own arguments. The POST action saves
 * the model and uses Origen to choose the page it redirects back to. SeleccionarValor returns the
 * follow-up types as JSON.
 */
using EvbeLio.ED.Modelo;
using System;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class GerentesSeguimientoELController : GerentesBaseController
    {
        [HttpGet]
        public ActionResult Editar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo, decimal origen, decimal? codEvaluacionSeguimiento)
        {
            var evaluacionSeguimientoViewModel = new EvaluacionSeguimientoViewModel();
            try
            {
                // The lists are loaded before the model. If loading them throws, the view gets the
                // new, empty model.
                CargarListaSeguimiento(codEvaluacion, codEmpleado, secuencia);
                using (var evaluacionSeguimiento = new EvbeLio.ED.Proceso.EvaluacionSeguimientoPrc(Motor))
                {
                    evaluacionSeguimientoViewModel = evaluacionSeguimiento.CargarEvaluacionSeguimientoViewModel(
                        codEvaluacion, codEmpleado, secuencia, codEvaluacionSeguimiento);
                    // The model loaded from storage is overridden here with the attribute from the
                    // request, and ValidarAtributo receives it as a string together with true.
                    evaluacionSeguimientoViewModel.CodAtributo = codAtributo;
                    evaluacionSeguimientoViewModel.Atributo = new EvbeLio.ED.Proceso.ClasesGeneralesPrc(Motor)
                            .ValidarAtributo(codAtributo.ToString(), true);
                    // Origen goes into the view model so that the POST can use it to pick its
                    // redirect target.
                    evaluacionSeguimientoViewModel.Origen = origen;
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

            return View(evaluacionSeguimientoViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> Editar(EvaluacionSeguimientoViewModel evaluacionSeguimientoViewModel)
        {
            try
            {
                // ViewBag does not survive between requests, so the lists are rebuilt from the
                // posted keys in case the view has to be shown again.
                CargarListaSeguimiento(evaluacionSeguimientoViewModel.CodEvaluacion, evaluacionSeguimientoViewModel.CodEmpleado, evaluacionSeguimientoViewModel.Secuencia);
                using (var evaluacionSegPrc = new EvbeLio.ED.Proceso.EvaluacionSeguimientoPrc(Motor))
                {
                    await evaluacionSegPrc.EditarSeguimiento(evaluacionSeguimientoViewModel);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // Origen 1 goes to Concertar and 2 to Formalizar, both on GerentesConcertar,
                    // and 3 goes to CompromisosGerenciales on GerentesCalificar. Each passes
                    // CodEvaluacion, CodEmpleado and Secuencia as route values. Any other value,
                    // such as 0, leaves the chain after the save and falls through to render the
                    // view.
                    if (evaluacionSeguimientoViewModel.Origen == 1)
                        return RedirectToAction("Concertar", "GerentesConcertar", new
                        {
                            evaluacionSeguimientoViewModel.CodEvaluacion,
                            evaluacionSeguimientoViewModel.CodEmpleado,
                            evaluacionSeguimientoViewModel.Secuencia
                        });
                    else if (evaluacionSeguimientoViewModel.Origen == 2)
                        return RedirectToAction("Formalizar", "GerentesConcertar", new
                        {
                            evaluacionSeguimientoViewModel.CodEvaluacion,
                            evaluacionSeguimientoViewModel.CodEmpleado,
                            evaluacionSeguimientoViewModel.Secuencia
                        });
                    else if (evaluacionSeguimientoViewModel.Origen == 3)
                        return RedirectToAction("CompromisosGerenciales", "GerentesCalificar", new
                        {
                            evaluacionSeguimientoViewModel.CodEvaluacion,
                            evaluacionSeguimientoViewModel.CodEmpleado,
                            evaluacionSeguimientoViewModel.Secuencia
                        });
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
            // Reached after an exception, or after a successful save whose Origen is not 1, 2 or
            // 3.
            return View(evaluacionSeguimientoViewModel);
        }

        /// <summary>
        /// Opens EvaluacionEmpleado3Prc only to read CodAtributoTipoCompromisosGerenciales, which
        /// selects the attribute type for the list of agreed items. Both lists are converted to
        /// select lists from their DataSource.
        /// </summary>
        public void CargarListaSeguimiento(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (var evaluacionEmpleado = new EvbeLio.ED.Proceso.EvaluacionEmpleado3Prc(Motor, true))
            {
                var proceso = new EvbeLio.ED.Proceso.ClasesGeneralesPrc(Motor);
                var ls = proceso.CargarListaGerenteAtributoConcertados(codEvaluacion, codEmpleado, secuencia,
                    evaluacionEmpleado.CodAtributoTipoCompromisosGerenciales, false, true, false, true);
                ViewBag.ListaCompromisos = DataSourceASelectList(ls.DataSource);

                // The same ls variable is reused, since the first list has already been copied
                // into ViewBag.
                ls = proceso.CargarListaTipoSeguimiento(false, true, false);
                ViewBag.ListaTipoSeguimiento = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Always returns JSON. On any exception the list is still empty, so an empty array is sent
        /// instead of an error.
        /// </summary>
        JsonResult SeleccionarValor()
        {
            var tipoSeguimiento = new System.Collections.Generic.List<TipoSeguimiento_MED>();
            try
            {
                using (var evaluacionSeguimiento = new EvbeLio.ED.Proceso.EvaluacionSeguimientoPrc(Motor))
                    tipoSeguimiento = evaluacionSeguimiento.CargarListaTipoSeguimiento();
                // In ASP.NET MVC, JsonRequestBehavior.AllowGet is needed for Json to answer GET
                // requests.
                return Json(tipoSeguimiento, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(tipoSeguimiento, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
