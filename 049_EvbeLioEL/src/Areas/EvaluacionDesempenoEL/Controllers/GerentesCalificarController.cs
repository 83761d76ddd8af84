/*
 * Serves the pages and AJAX calls that rate a manager's evaluation commitments, with one set of
 * actions for managerial commitments and one for common commitments. Each GET action first fills a
 * ViewBag dropdown, then loads its view model through EvaluacionCalificarPrc. Each POST action
 * refills the same dropdown, saves, and on success redirects to the matching GET; on failure it
 * re-renders the posted model with the error shown. The JSON actions load commitment and conduct
 * data or delete a commitment, reporting success with esValido 1 or failure with esValido 0 and
 * the exception message. Every action is keyed by codEvaluacion, codEmpleado and secuencia, and
 * the inherited Motor is handed to every process object it creates.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    /// <summary>
    /// Holds no state of its own; each action builds its process objects per call inside using
    /// blocks, so nothing carries over between requests except through the base class.
    /// </summary>
    public class GerentesCalificarController : GerentesBaseController
    {
        /// <summary>
        /// Builds the managerial commitments page for one evaluation, identified by the three keys
        /// in the query string.
        /// </summary>
        [HttpGet]
        public ActionResult CompromisosGerenciales(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            CompromisosGerencialesViewModel compromisosGerencialesViewModel;
            try
            {
                // The dropdown is loaded before the model because the view needs
                // ViewBag.ListaCompromisosGerenciales; if this throws, the catch blocks below
                // still return a usable empty model.
                CargarListasCompromisosGerenciales(codEvaluacion, codEmpleado, secuencia);
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    compromisosGerencialesViewModel = evaluacionCalificarPrc.CargarCompromisosGerenciales(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex) 
            { 
                compromisosGerencialesViewModel = new CompromisosGerencialesViewModel();
                // The fallback model still carries the three keys so the rendered page keeps its
                // identity and can post back for the same evaluation.
                compromisosGerencialesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex) 
            {
                compromisosGerencialesViewModel = new CompromisosGerencialesViewModel();
                compromisosGerencialesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
                MostrarMensajes(ex);
            }
            return View(compromisosGerencialesViewModel);
        }

        /// <summary>
        /// A posted model with a null EvaluacionGerenteAtributo throws on the first line of the try
        /// and lands in the general catch, which then re-renders that model.
        /// </summary>
        [HttpPost]
        public ActionResult CompromisosGerenciales(CompromisosGerencialesViewModel compromisosGerencialesViewModel)
        {
            try
            {
                // The list is reloaded here because the failure path at the end returns the view,
                // and the view depends on the ViewBag dropdown.
                CargarListasCompromisosGerenciales(compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEvaluacion, compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEmpleado, compromisosGerencialesViewModel.EvaluacionGerenteAtributo.Secuencia);
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    evaluacionCalificarPrc.EditarCompromisosGerenciales(compromisosGerencialesViewModel);
                }
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                // Redirecting to the GET with the same three keys makes the page reload from
                // stored data, so a browser refresh does not resubmit the form.
                return RedirectToAction("CompromisosGerenciales", new {
                    codEvaluacion = compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEvaluacion,
                    codEmpleado = compromisosGerencialesViewModel.EvaluacionGerenteAtributo.CodEmpleado,
                    secuencia = compromisosGerencialesViewModel.EvaluacionGerenteAtributo.Secuencia
                });
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            // Reached only when saving failed; the user sees the values they posted rather than
            // the stored ones.
            return View(compromisosGerencialesViewModel);
        }

        /// <summary>
        /// Same pattern as the managerial GET, but it loads common commitments and the
        /// ViewBag.ListaCompromisosComunes dropdown.
        /// </summary>
        [HttpGet]
        public ActionResult CompromisosComunes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            CompromisosComunesViewModel compromisosComunesViewModel;
            try
            {
                CargarListasCompromisosComunes(codEvaluacion, codEmpleado, secuencia);
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    compromisosComunesViewModel = evaluacionCalificarPrc.CargarCompromisosComunes(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex) 
            { 
                compromisosComunesViewModel = new CompromisosComunesViewModel();
                compromisosComunesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
                Mensajes.Agregar(ex.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex) 
            {
                compromisosComunesViewModel = new CompromisosComunesViewModel();
                compromisosComunesViewModel.EvaluacionGerenteAtributo = new EvaluacionGerenteAtributo() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia };
                MostrarMensajes(ex);
            }
            return View(compromisosComunesViewModel);
        }
        
        /// <summary>
        /// Conduct ratings are read by hand from indexed form fields and not through model binding,
        /// and the save is awaited.
        /// </summary>
        [HttpPost]
        public async System.Threading.Tasks.Task<ActionResult> CompromisosComunes(CompromisosComunesViewModel compromisosComunesViewModel, FormCollection formCollection)
        {
            try
            {
                CargarListasCompromisosComunes(compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacion, compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEmpleado, compromisosComunesViewModel.EvaluacionGerenteAtributo.Secuencia);

                List<EvaCalEmpRolConducta_MED> evaCalEmpRolConductaLista = new List<EvaCalEmpRolConducta_MED>();
                int i = 0;
                // Reads conducta[0], conducta[1] and so on, stopping at the first index whose
                // conducta[i] field is missing or blank; with fields for 0, 1 and 3, only 0 and 1
                // are read.
                while (!String.IsNullOrWhiteSpace(formCollection["conducta[" + i + "]"]))
                {
                    // A blank or missing rating stays zero, since new decimal() is 0.
                    decimal calificacion = new decimal();
                    if (!String.IsNullOrWhiteSpace(formCollection["conducta[" + i + "].calificacion"])) calificacion = Convert.ToDecimal(formCollection["conducta[" + i + "].calificacion"]);

                    evaCalEmpRolConductaLista.Add(new EvaCalEmpRolConducta_MED()
                    {
                        CODEVACALEMPROLCONDUCTA = Convert.ToDecimal(formCollection["conducta[" + i + "].codevacalemprolconducta"]),
                        CODCONDUCTA = Convert.ToDecimal(formCollection["conducta[" + i + "].codconducta"]),
                        CALIFICACION1 = calificacion
                    });

                    i++;
                }
                // Replaces whatever list model binding may have put in this property, so only the
                // parsed conducts are saved.
                compromisosComunesViewModel.EvaCalEmpRolConductaLista = evaCalEmpRolConductaLista;

                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    // The await sits inside the using, so the process object is disposed only
                    // after the save completes.
                    await evaluacionCalificarPrc.EditarCompromisosComunes(compromisosComunesViewModel);
                }
                Mensajes.AgregarExitoso("U");
                MostrarMensajes(Mensajes);

                return RedirectToAction("CompromisosComunes", new
                {
                    codEvaluacion = compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEvaluacion,
                    codEmpleado = compromisosComunesViewModel.EvaluacionGerenteAtributo.CodEmpleado,
                    secuencia = compromisosComunesViewModel.EvaluacionGerenteAtributo.Secuencia
                });
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(compromisosComunesViewModel);
        }

        /// <summary>
        /// Has no verb attribute, so it answers GET too, which is why AllowGet is passed to Json;
        /// it uses the overload that also takes codAtributo to load one attribute's concertation.
        /// </summary>
        public JsonResult CargarConcertacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            try
            {
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    CompromisosGerencialesViewModel compromisosGerencialesViewModel = evaluacionCalificarPrc.CargarCompromisosGerenciales(codEvaluacion, codEmpleado, secuencia, codAtributo);
                    // Marks the model as valid so the client can tell it apart from the error
                    // object returned by the catch.
                    compromisosGerencialesViewModel.EsValido = 1;
                    return Json(compromisosGerencialesViewModel, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var result = new { esValido = 0, mensaje = ex.Message };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the conducts for one attribute together with the attribute's current rating, its
        /// observations and the previous rating, all from one call.
        /// </summary>
        public JsonResult CargarConductasAtributo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo, decimal codEvaluacionRol, decimal codEmpleadoRol)
        {
            try
            {
                using (EvaluacionConcertarPrc evaluacionConcertarPrc = new EvaluacionConcertarPrc(Motor, true))
                {
                    using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                    {
                        List<EvaCalEmpRolConducta> evaCalEmpRolConductaLista = evaluacionCalificarPrc.CargarConductasAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo, codEvaluacionRol, codEmpleadoRol);
                        // A null result means no rating is stored yet; calificacionAtributo and
                        // observaciones then stay null and serialize as null.
                        EvaCalAtributo_MED evaCalAtributo = evaluacionConcertarPrc.SeleccionarEvaCalAtributo(codEvaluacion, codEmpleado, secuencia, codAtributo, false);
                        // The column name string selects which stored rating
                        // ObtenerCalificacionAnterior reads back for this attribute.
                        decimal? calificacionAnterior = evaluacionCalificarPrc.ObtenerCalificacionAnterior(codEvaluacion, codEmpleado, codAtributo, "calificacionatributo1");
                        decimal? calificacionAtributo = null;
                        string observaciones = null;
                        if (evaCalAtributo != null)
                        {
                            calificacionAtributo = evaCalAtributo.CALIFICACION1;
                            observaciones= evaCalAtributo.OBSERVACIONES;
                        }
                        var result = new { calificacionAnterior = calificacionAnterior, calificacionAtributo = calificacionAtributo, observaciones= observaciones, evaCalEmpRolConductaLista = evaCalEmpRolConductaLista, esValido = 1 };
                        return Json(result, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception ex)
            {
                var result = new { esValido = 0, mensaje = ex.Message };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes one managerial commitment; any exception's message goes back to the client in
        /// the JSON with esValido 0 instead of an error status.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarCompromisoGerencial(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionEmpleadoRol, decimal codAtributo)
        {
            try
            {
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    evaluacionCalificarPrc.EliminarCompromisoGerencial(codEvaluacion, codEmpleado, secuencia, codEvaluacionEmpleadoRol, codAtributo);
                }
                var result = new { esValido = 1 };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var result = new { esValido = 0, mensaje = ex.Message };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Works like EliminarCompromisoGerencial but calls the common-commitment delete with the
        /// same five keys.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarCompromisoComun(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvaluacionEmpleadoRol, decimal codAtributo)
        {
            try
            {
                using (EvaluacionCalificarPrc evaluacionCalificarPrc = new EvaluacionCalificarPrc(Motor, true))
                {
                    evaluacionCalificarPrc.EliminarCompromisoComun(codEvaluacion, codEmpleado, secuencia, codEvaluacionEmpleadoRol, codAtributo);
                }
                var result = new { esValido = 1 };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var result = new { esValido = 0, mensaje = ex.Message };
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Fills the managerial dropdown with the attributes concerted for this evaluation,
        /// filtered by the managerial commitment type code read from EvaluacionEmpleado3Prc.
        /// </summary>
        private void CargarListasCompromisosGerenciales(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor, true))
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                LsSel lsSel;

                // The four boolean flags are passed positionally, so their order must match
                // CargarListaGerenteAtributoConcertados's signature.
                lsSel = clasesGeneralesPrc.CargarListaGerenteAtributoConcertados
                (
                    codEvaluacion, codEmpleado, secuencia, evaluacionEmpleado3Prc.CodAtributoTipoCompromisosGerenciales,
                    false, true, false, true
                );

                // Converts the list's data source into a SelectList for the view; it must run
                // before the view renders.
                ViewBag.ListaCompromisosGerenciales = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Unlike the managerial list, this one comes from CargarListaAtributo, which takes only
        /// the common commitment type code and flags, so the evaluation keys do not filter it.
        /// </summary>
        private void CargarListasCompromisosComunes(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(Motor, true))
            {
                ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
                LsSel lsSel;

                lsSel = clasesGeneralesPrc.CargarListaAtributo
                (
                    evaluacionEmpleado3Prc.CodAtributoTipoCompromisosComunes,
                    false, true, false, true
                );

                // Stored under its own ViewBag key, which the common commitments view reads when
                // it builds its dropdown.
                ViewBag.ListaCompromisosComunes = DataSourceASelectList(lsSel.DataSource);
            }
        }
    }
}
