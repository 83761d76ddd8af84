/*
 * Serves the improvement-plan screen of a provisional performance evaluation. Each request is
 * keyed by evaluation, employee and sequence. The GET action loads the view model, and the POST
 * action saves it and redirects back to the GET. The JSON actions supply the page's dependent
 * data: group grades, attributes, attribute types, improvement actions and the detail of one
 * action. Each action creates its own process object over the inherited Motor and disposes it
 * before returning. Both page actions fill the same ViewBag dropdowns through
 * CargarListasPlanMejora.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class ProvisionalPlanMejoraController : HGBaseController
    {
        [HttpGet]
        public ActionResult PlanMejora(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            PlanMejoraViewModel planMejoraViewModel = null;
            try
            {
                // The dropdowns are loaded before the model so the view still gets its lists if
                // loading the model throws. In that case the view is rendered with a null model.
                CargarListasPlanMejora();
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                    planMejoraViewModel = prc.CargarDatosPlanMejora(codEvaluacion, codEmpleado, secuencia);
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
            return View(planMejoraViewModel);
        }

        [HttpPost]
        public ActionResult PlanMejora(PlanMejoraViewModel planMejoraViewModel)
        {
            try
            {
                // The lists are reloaded because a failed save re-renders this same view, which
                // reads them from ViewBag. On success the redirect leaves them unused.
                CargarListasPlanMejora();
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    prc.EditarPlanMejora(planMejoraViewModel);
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // Redirects to the GET action with the same three keys, so reloading the page
                    // after a save does not post the form again.
                    return RedirectToAction("PlanMejora", new
                    {
                        codEvaluacion = planMejoraViewModel.CodEvaluacion,
                        codEmpleado = planMejoraViewModel.CodEmpleado,
                        secuencia = planMejoraViewModel.Secuencia
                    });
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
            // This is reached only when loading lists or saving throws. The posted model is
            // returned so the user's input stays in the form.
            return View(planMejoraViewModel);
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraGrupoInfo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo)
        {
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    // Returns the grade of one attribute group for this evaluation, employee and
                    // sequence.
                    var calificacionGrupo =  prc.SeleccionarCalificacionAtributoGrupo(codEvaluacion,
                        codEmpleado, secuencia, codAtributoGrupo);

                    // A missing grade becomes an empty instance, so the client always receives an
                    // object of the same shape instead of null.
                    if (calificacionGrupo == null)
                        calificacionGrupo = new EvaCalAtributoGrupo_MED();
                    return Json(calificacionGrupo, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Failures still return a normal JSON response, an object with only ErrorMessage.
                // The client has to check for that property rather than rely on the HTTP status.
                return Json(new { ErrorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraAtributos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoGrupo)
        {
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    List<TextoValor> listaAtributos = prc.CargarListaPlanMejoraAtributos(
                        codEvaluacion, 
                        codEmpleado,
                        secuencia,
                        codAtributoGrupo);

                    // A null list is turned into an exception whose message reaches the client as
                    // ErrorMessage through the catch below. A non-null empty list is returned as
                    // an empty array.
                    if (listaAtributos == null)
                        throw new ApplicationException("Al momento no presenta ninguna calificación que requiera mejora");
                    return Json(listaAtributos, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { ErrorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraTipos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoGrupo)
        {
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    // This works like ObtenerPlanMejoraAtributos, but it lists the attribute types
                    // of the group.
                    List<TextoValor> listaAtributoTipos = prc.CargarListaPlanMejoraAtributoTipos(
                        codEvaluacion, 
                        codEmpleado,
                        secuencia,
                        codAtributoGrupo);

                    if (listaAtributoTipos == null)
                        throw new ApplicationException("Al momento no presenta ninguna calificación que requiera mejora");
                    return Json(listaAtributoTipos, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { ErrorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraAccionesAT(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoTipo, int validarExistencia = 0)
        {
            try
            {
                List<TextoValor> listaAccionesMejora = new List<TextoValor>();
                ClasesGeneralesPrc prcGen =
                    new ClasesGeneralesPrc(Motor);
                // The catalog of improvement actions is filtered by attribute type. Its rows are
                // read through the Codigo and Descripcion columns.
                DataTable dt = prcGen.CargarListaAccionesMejoraAT(codAtributoTipo, false, false, false).DataSource;

                // A null or empty table yields an empty JSON array, not an error.
                if (dt != null && dt.Rows.Count > 0)
                {
                    using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            //Evalúa si la descripción supera los 100 caractéres y lo recorta
                            string descripcion = dt.Rows[i]["Descripcion"].ToString();
                            // Long descriptions are shortened for display. For example, a
                            // 130-character description becomes its first 100 characters plus
                            // "...", 103 characters in all. A description of exactly 100
                            // characters is left unchanged.
                            if (descripcion.Length > 100)
                                descripcion = descripcion.Substring(0, 100) + "...";

                            TextoValor textoValor = new TextoValor
                            {
                                Valor = dt.Rows[i]["Codigo"].ToString(),
                                Texto = descripcion
                            };

                            // With validarExistencia equal to 1, only actions that already have a
                            // plan record for this evaluation, employee and sequence are kept, at
                            // one query per catalog row. Any other value keeps every row. A Codigo
                            // that is not numeric makes Convert.ToDecimal throw, and the whole
                            // call returns ErrorMessage.
                            if (validarExistencia == 1)
                            {
                                EvaluacionPlanMejora_MED registro =
                                    prc.SeleccionarEvaluacionPlanMejoraXAccion(codEvaluacion, codEmpleado, secuencia,
                                        Convert.ToDecimal(textoValor.Valor));

                                if (registro == null)
                                    continue;
                            }

                            listaAccionesMejora.Add(textoValor);
                        }
                    }
                }
                // The list keeps the catalog's row order.
                return Json(listaAccionesMejora, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ErrorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraAcciones(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributo, int validarExistencia = 0)
        {
            try
            {
                List<TextoValor> listaAccionesMejora = new List<TextoValor>();
                ClasesGeneralesPrc prcGen =
                    new ClasesGeneralesPrc(Motor);
                // This is the same construction as ObtenerPlanMejoraAccionesAT, with the same
                // truncation and existence filter. The only difference is that the catalog is
                // filtered by a single attribute instead of an attribute type.
                DataTable dt = prcGen.CargarListaAccionesMejora(codAtributo, false, false, false).DataSource;

                if (dt != null && dt.Rows.Count > 0)
                {
                    using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            //Evalúa si la descripción supera los 100 caractéres y lo recorta
                            string descripcion = dt.Rows[i]["Descripcion"].ToString();
                            if (descripcion.Length > 100)
                                descripcion = descripcion.Substring(0, 100) + "...";

                            TextoValor textoValor = new TextoValor
                            {
                                Valor = dt.Rows[i]["Codigo"].ToString(),
                                Texto = descripcion
                            };

                            // The record is looked up by the action code parsed from the row, so a
                            // row is kept only if that action is already in the plan.
                            if (validarExistencia == 1)
                            {
                                EvaluacionPlanMejora_MED registro =
                                    prc.SeleccionarEvaluacionPlanMejoraXAccion(codEvaluacion, codEmpleado, secuencia,
                                        Convert.ToDecimal(textoValor.Valor));

                                if (registro == null)
                                    continue;
                            }

                            listaAccionesMejora.Add(textoValor);
                        }
                    }
                }
                return Json(listaAccionesMejora, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { ErrorMessage = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public JsonResult ObtenerPlanMejoraAccionInfo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAccionMejora)
        {
            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    // Loads the stored plan record for one improvement action. Whatever the lookup
                    // returns is passed straight into the EvaluacionPlanMejoraInfo wrapper.
                    var evaluacionMejora =  prc.SeleccionarEvaluacionPlanMejoraXAccion(codEvaluacion,
                        codEmpleado, secuencia, codAccionMejora);

                    EvaluacionPlanMejoraInfo evaluacionMejoraInfo = new EvaluacionPlanMejoraInfo(evaluacionMejora);
                    ClasesGeneralesPrc prcGen =
                        new ClasesGeneralesPrc(Motor);
                    // The action's catalog data comes from a separate call keyed by the code as a
                    // string. It is attached to the wrapper so that one response carries both the
                    // plan record and the action.
                    evaluacionMejoraInfo.AccionMejora =
                        prcGen.ValidarAccionMejora(codAccionMejora.ToString(), false);

                    return Json(evaluacionMejoraInfo, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new {ErrorMessage = ex.Message}, JsonRequestBehavior.AllowGet);
            }
        }

        private void CargarListasPlanMejora()
        {
            // Fills the three ViewBag lists the PlanMejora view uses. Callers need no order
            // between them because each list comes from its own query.
            ClasesGeneralesPrc prcGen = new ClasesGeneralesPrc(Motor);
            LsSel _ls = prcGen.CargarListaAtributoGrupo(false, true, false);
            ViewBag.ListaAtributoGrupo = DataSourceASelectList(_ls.DataSource);
            // CargarListaSeguimiento is called with 1 and with 2. The results are kept apart as
            // the start (Ini) and end (Fin) follow-up lists.
            _ls = prcGen.CargarListaSeguimiento(1, false, true, false);
            ViewBag.ListaSeguimientoIni = DataSourceASelectList(_ls.DataSource);
            _ls = prcGen.CargarListaSeguimiento(2, false, true, false);
            ViewBag.ListaSeguimientoFin = DataSourceASelectList(_ls.DataSource);
        }

        private List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            // Converts a catalog table into dropdown items, using Codigo as the value and
            // Descripcion as the text. A null or empty table gives an empty list, and no item is
            // marked selected.
            List<SelectListItem> listaSelect = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem _itm = new SelectListItem();
                    _itm.Value = dataSource.Rows[i]["Codigo"].ToString();
                    _itm.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    listaSelect.Add(_itm);
                }
            }
            return listaSelect;
        }
    }
}
