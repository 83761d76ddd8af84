/*
 * Drives a manager evaluation workflow in three stages: filter screens, an edit screen that saves
 * either a not-applicable flag or a list of activities, and a formalization screen whose result
 * text decides the message shown. Filter screens list evaluations for the signed-in user, whose
 * certificate user name is converted to a decimal code, either as the employee or as the
 * evaluator. Most actions open an EvaluacionConcertarPrc in a using block for a single call. Form
 * actions show an ApplicationException's text as a warning and hand any other exception whole to
 * MostrarMensajes. JSON actions instead return Valido 1, or Valido 0 with Mensaje, for every
 * exception type.
 */
using System;
using System.Web.Mvc;
using System.Threading.Tasks;
using System.Collections.Generic;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class GerentesConcertarController : GerentesBaseController
    {
        #region FiltroEmpleado

        /// <summary>
        /// The optional mensaje is shown as an informational message only when it has visible text;
        /// null, empty or whitespace adds nothing.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroEmpleado(string mensaje)
        {
            try
            {
                // Loading the list first means a failure here skips the mensaje step and jumps
                // straight to the catch blocks, but the view is still returned.
                this.CargarListasFiltroEmpleado();
                if (!String.IsNullOrWhiteSpace(mensaje))
                {
                    this.Mensajes.Agregar(mensaje, null, ExcepcionTipo.Informacion, null);
                    this.MostrarMensajes(this.Mensajes);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            return View();
        }

        [HttpPost]
        public ActionResult FiltroEmpleado(GerenteFiltro gerenteFiltro)
        {
            try
            {
                // Overwrites any posted employee code with the signed-in user's code, so this
                // filter can only query the caller as employee. A non-numeric user name makes
                // Convert.ToDecimal throw a FormatException, which lands in the general catch.
                gerenteFiltro.CodEmpleado = Convert.ToDecimal(this.Motor.Certificado.Usuario);
                // Lists are reloaded on every post because ViewBag does not survive between
                // requests, and the redisplayed view needs the evaluation dropdown.
                this.CargarListasFiltroEmpleado();

                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    // Results are loaded into the passed gerenteFiltro rather than returned, so
                    // the same object is handed to the view below.
                    prc.CargarGerentesFiltro(gerenteFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            // Runs after either catch as well, so the view always receives the posted filter,
            // whether or not loading succeeded.
            return View(gerenteFiltro);
        }

        #endregion

        #region FiltroEvaluador

        [HttpGet]
        public ActionResult FiltroEvaluador()
        {
            try
            {
                this.CargarListasFiltroEvaluador();
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            return View();
        }

        [HttpPost]
        public ActionResult FiltroEvaluador(GerenteFiltro gerenteFiltro)
        {
            try
            {
                // Same binding as the employee filter, but the signed-in user's code fills
                // CodEvaluador, so this screen queries the caller as evaluator.
                gerenteFiltro.CodEvaluador = Convert.ToDecimal(this.Motor.Certificado.Usuario);
                this.CargarListasFiltroEvaluador();

                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    prc.CargarGerentesFiltro(gerenteFiltro);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            return View(gerenteFiltro);
        }

        #endregion

        #region Concertar

        /// <summary>
        /// Loads one evaluation record identified by the triple evaluation code, employee code and
        /// sequence. The same triple keys every other action here.
        /// </summary>
        [HttpGet]
        public ActionResult Concertar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Stays null if loading throws, so the view must cope with a null model after an error
            // message.
            GerenteConcertacionViewModel gerenteConcertacionViewModel = null;
            try
            {
                // The commitments dropdown is loaded before the model, so a failure here leaves
                // both the list and the model unset.
                this.CargarListasConcertacion();

                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    gerenteConcertacionViewModel = prc.CargarConcertacionGerentesInicial(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            return View(gerenteConcertacionViewModel);
        }

        [HttpPost]
        public ActionResult Concertar(GerenteConcertacionViewModel gerenteConcertacionViewModel, FormCollection formCollection)
        {
            try
            {
                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    // A not-applicable submission skips reading activities entirely; only the view
                    // model is passed on.
                    if (gerenteConcertacionViewModel.NoAplica)
                    {
                        prc.EditarConcertacionGerenteNoAplica(gerenteConcertacionViewModel);
                    }
                    else
                    {
                        // Activities come from indexed form fields rather than model binding:
                        // actividad[i] holds the text and actividad[i].codactividad its code.
                        var listaActividad = new List<EvaCalAtributoActividad_MED>();
                        var i = 0;
                        // Reading stops at the first index whose text is missing or blank. With
                        // actividad[0] and actividad[1] filled and actividad[2] empty, two items
                        // are collected, and any filled entries after a gap are ignored.
                        while (!String.IsNullOrWhiteSpace(formCollection[$"actividad[{i}]"]))
                        {
                            // A missing codactividad field yields null, which Convert.ToDecimal
                            // turns into 0. Non-numeric text throws and is caught by the general
                            // catch, so nothing is saved.
                            listaActividad.Add(new EvaCalAtributoActividad_MED()
                            {
                                CODEVACALATRIBUTOACTIVIDAD = Convert.ToDecimal(formCollection[$"actividad[{i}].codactividad"]),
                                ACTIVIDAD = formCollection[$"actividad[{i}]"]
                            });
                            i++;
                        }

                        prc.EditarConcertacionGerente(gerenteConcertacionViewModel, listaActividad);
                    }

                    // The success message is added only when the chosen edit call returned without
                    // throwing.
                    this.Mensajes.AgregarExitoso("U");
                    this.MostrarMensajes(this.Mensajes);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            // Redirects back to the GET Concertar with the posted record's keys, so a refresh does
            // not resubmit the form. The messages added above are what the redirect carries to the
            // next page.
            return RedirectToAction("Concertar", new { codEvaluacion = gerenteConcertacionViewModel.EvaCalAtributo_MED.CODEVALUACION, codEmpleado = gerenteConcertacionViewModel.EvaCalAtributo_MED.CODEMPLEADO, secuencia = gerenteConcertacionViewModel.EvaCalAtributo_MED.SECUENCIA });
        }

        /// <summary>
        /// Awaited so the request thread is freed during the call. The JSON result reports success
        /// as Valido 1 or failure as Valido 0 with the exception text.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> SolicitarFormalizacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                using (var evaluacionConcertarPrc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    await evaluacionConcertarPrc.SolicitarFormalizacion(codEvaluacion, codEmpleado, secuencia);
                }

                var resultado = new { Valido = 1 };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var resultado = new { Valido = 0, Mensaje = ex.Message };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Formalizar

        /// <summary>
        /// Loads the same lists and model as the Concertar GET; only the view that renders them
        /// differs.
        /// </summary>
        [HttpGet]
        public ActionResult Formalizar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            GerenteConcertacionViewModel gerenteConcertacionViewModel = null;
            try
            {
                this.CargarListasConcertacion();

                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    gerenteConcertacionViewModel = prc.CargarConcertacionGerentesInicial(codEvaluacion, codEmpleado, secuencia);
                }
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            return View(gerenteConcertacionViewModel);
        }

        [HttpPost]
        public async Task<ActionResult> Formalizar(GerenteConcertacionViewModel gerenteConcertacionViewModel)
        {
            try
            {
                // Lists are loaded before saving because a failure falls through to return View
                // below, which needs the dropdown again.
                this.CargarListasConcertacion();

                using (var evaluacionConcertarPrc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    // The returned text selects the message: empty or whitespace gives the
                    // standard update success. Numeric text such as "1234" is read as a request
                    // number and reported informationally. Any other text is appended to the saved
                    // notice as a warning.
                    var codPeticionMensaje = await evaluacionConcertarPrc.FormalizarGerente(gerenteConcertacionViewModel);

                    if (string.IsNullOrWhiteSpace(codPeticionMensaje))
                    {
                        this.Mensajes.AgregarExitoso("U");
                    }
                    else if (Validar.EsNumero(codPeticionMensaje))
                    {
                        this.Mensajes.Agregar($"La información se guardó correctamente. Se generó el anexo 1 con la petición {codPeticionMensaje}.", null, ExcepcionTipo.Informacion, null);
                    }
                    else
                    {
                        this.Mensajes.Agregar($"La información se guardó correctamente. {codPeticionMensaje}.", null, ExcepcionTipo.Advertencia, null);
                    }
                }
                // On success, messages are handed over and the user is sent to the evaluator
                // filter screen; the route values travel with the redirect.
                this.MostrarMensajes(this.Mensajes);
                return RedirectToAction("FiltroEvaluador", new { codEvaluacion = gerenteConcertacionViewModel.EvaCalAtributo_MED.CODEVALUACION, codEmpleado = gerenteConcertacionViewModel.EvaCalAtributo_MED.CODEMPLEADO, secuencia = gerenteConcertacionViewModel.EvaCalAtributo_MED.SECUENCIA });
            }
            catch (ApplicationException ex)
            {
                this.Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Advertencia, null);
                this.MostrarMensajes(this.Mensajes);
            }
            catch (Exception exc)
            {
                this.MostrarMensajes(exc);
            }
            // Reached only after an exception. It resets CODATRIBUTO on the posted model to zero
            // before redisplaying the form, checking for a null model or attribute record first.
            if (gerenteConcertacionViewModel != null && gerenteConcertacionViewModel.EvaCalAtributo_MED != null) gerenteConcertacionViewModel.EvaCalAtributo_MED.CODATRIBUTO = 0;
            return View(gerenteConcertacionViewModel);
        }
        #endregion

        /// <summary>
        /// Returns the data for one attribute of the evaluation record as JSON. Valido is set to 1
        /// on the returned model itself, so that type must expose that property.
        /// </summary>
        public JsonResult CargarConcertacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            try
            {
                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    var vistaModelo = prc.CargarConcertacionGerentes(codEvaluacion, codEmpleado, secuencia, codAtributo);
                    vistaModelo.Valido = 1;

                    return Json(vistaModelo, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var resultado = new { Valido = 0, Mensaje = ex.Message };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes a single activity identified by the record triple plus codActividad. It reports
        /// success as Valido 1, and any exception type as Valido 0 with its text.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codActividad)
        {
            try
            {
                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    prc.EliminarActividadGerente(codEvaluacion, codEmpleado, secuencia, codActividad);
                }

                var resultado = new { Valido = 1 };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var resultado = new { Valido = 0, Mensaje = ex.Message };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult ObtenerFechasEvaluacion(decimal codEvaluacion)
        {
            try
            {
                // Uses EvaluacionPrc rather than the concertation process, since only the
                // evaluation header is needed.
                using (var prc = new EvaluacionPrc(this.Motor))
                {
                    Evaluacion_MED evaluacion_MED = prc.SeleccionarModelo(codEvaluacion);
                    // A missing evaluation is turned into an ApplicationException, so the caller
                    // gets Valido 0 with a message naming the code instead of a null dereference.
                    if (evaluacion_MED == null) throw new ApplicationException($"No existe la evaluación con identificador {codEvaluacion}");

                    // Dates are formatted with ToShortDateString, so the text follows the server's
                    // current culture, not a fixed pattern.
                    var resultado = new { Valido = 1, FechaIni = evaluacion_MED.FECHAINI.ToShortDateString(), FechaFin = evaluacion_MED.FECHAFIN.ToShortDateString(), FechaCierre = evaluacion_MED.FECHACIERRE.ToShortDateString() };
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var resultado = new { Valido = 0, Mensaje = ex.Message };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult ObtenerAvancePonderado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                using (var prc = new EvaluacionConcertarPrc(this.Motor, true))
                {
                    // The weighted progress arrives as an int and is returned unchanged under
                    // AvancePonderado.
                    int avancePonderado = prc.ObtenerAvancePonderadoGerentes(codEvaluacion, codEmpleado, secuencia);

                    var resultado = new { Valido = 1, AvancePonderado = avancePonderado };
                    return Json(resultado, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                var resultado = new { Valido = 0, Mensaje = ex.Message };
                return Json(resultado, JsonRequestBehavior.AllowGet);
            }
        }

        #region "Cargar lista de acciones"

        /// <summary>
        /// Fills ViewBag.ListaEvaluacion with the evaluations in which the signed-in user is the
        /// employee. The class and type codes are read from an EvaluacionEmpleado3Prc, which is
        /// disposed once the list is built.
        /// </summary>
        private void CargarListasFiltroEmpleado()
        {
            using (var ed_Prc = new EvaluacionEmpleado3Prc(this.Motor, true))
            {
                var codMedEmpleado = Convert.ToDecimal(this.Motor.Certificado.Usuario);
                var clasesGeneralesPrc = new ClasesGeneralesPrc(this.Motor);

                LsSel ls_Sel = clasesGeneralesPrc.CargarListaEvaluacionEmpleado(ed_Prc.CodEvaluacionClaseGerentes, ed_Prc.CodEvaluacionTipoGerentes, codMedEmpleado, true, false, false);
                ViewBag.ListaEvaluacion = DataSourceASelectList(ls_Sel.DataSource);
            }
        }

        /// <summary>
        /// Builds the evaluator-side evaluation list for the signed-in user plus a second dropdown
        /// of evaluation states. Both are read while the same EvaluacionEmpleado3Prc is open.
        /// </summary>
        private void CargarListasFiltroEvaluador()
        {
            using (var ed_Prc = new EvaluacionEmpleado3Prc(this.Motor, true))
            {
                var codMedEmpleado = Convert.ToDecimal(this.Motor.Certificado.Usuario);
                var clasesGeneralesPrc = new ClasesGeneralesPrc(this.Motor);

                LsSel ls_Sel = clasesGeneralesPrc.CargarListaEvaluacionEvaluador(ed_Prc.CodEvaluacionClaseGerentes, ed_Prc.CodEvaluacionTipoGerentes, codMedEmpleado, true, false, false);
                ViewBag.ListaEvaluacion = DataSourceASelectList(ls_Sel.DataSource);

                // The state list is requested with the literal 1 as its first argument, unlike the
                // other lists, which take codes from ed_Prc.
                ls_Sel = clasesGeneralesPrc.CargarListaEvaluacionEstado(1, true, false, false);
                ViewBag.ListaEvaluacionEstado = DataSourceASelectList(ls_Sel.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaCompromisosGerenciales from the attribute list for the commitment
        /// type code exposed by ed_Prc. The Concertar and Formalizar actions call this before
        /// building their views.
        /// </summary>
        private void CargarListasConcertacion()
        {
            using (var ed_Prc = new EvaluacionEmpleado3Prc(this.Motor, true))
            {
                var clasesGeneralesPrc = new ClasesGeneralesPrc(this.Motor);

                LsSel ls_Sel = clasesGeneralesPrc.CargarListaAtributo(ed_Prc.CodAtributoTipoCompromisosGerenciales, false, true, false, true);
                ViewBag.ListaCompromisosGerenciales = DataSourceASelectList(ls_Sel.DataSource);
            }
        }

        #endregion
    }
}
