/*
 * An MVC controller for the provisional performance evaluation screens. An evaluator filters the
 * evaluations assigned to them, opens one employee's evaluation, records activities and ratings
 * for each component, edits or deletes deliverables, and views the endorsement history. Every
 * action builds an EvaluacionAdmProvisionalELPrc or ClasesGeneralesPrc on the shared Motor and
 * passes the data and the current user's numeric code to it. The page's scripts call the JSON
 * actions to fill dependent dropdowns and rating summaries. View actions report errors through
 * Mensajes and MostrarMensajes. JSON actions return an empty or partly filled result instead.
 */
using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    public class EvaluacionAdmProvisionalController : HGBaseController
    {
        #region Métodos públicos

        #region FiltroEL
        /// <summary>
        /// Shows the empty filter page with the evaluation dropdown loaded. An ApplicationException
        /// adds its message to Mensajes, while any other exception goes to MostrarMensajes whole;
        /// the view still renders in both cases.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroEL()
        {
            try
            {
                CargarListasFiltro();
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

            return View();
        }

        [HttpPost]
        public ActionResult FiltroEL(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL)
        {
            try
            {
                // The lists are loaded before the search so the dropdown is still there when the
                // search throws and the same view is shown again.
                CargarListasFiltro();

                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {                    
                    // The evaluator code is always replaced with the logged-in user's code, so the
                    // search only covers that user's evaluations. If Usuario is not numeric,
                    // Convert.ToDecimal throws and the general catch handles it.
                    evaluacionEmpleadoFiltroEL.CodEvaluador = Convert.ToDecimal(this.Motor.Certificado.Usuario);
                    ViewBag.Filtro = prc.CargarFiltro(evaluacionEmpleadoFiltroEL);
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

            return View(evaluacionEmpleadoFiltroEL);
        }
        #endregion

        #region Evaluar
        /// <summary>
        /// Loads the group dropdown and the deliverable count choices, then the model for one
        /// evaluation record. The record is keyed by evaluation, employee and sequence. If loading
        /// fails, the view gets a null model.
        /// </summary>
        [HttpGet]
        public ActionResult Evaluar(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            EvaluarViewModel evaluarViewModel = null;

            try
            {
                CargarListasEvaluar();

                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    evaluarViewModel = prc.CargarDatosEvaluar(codEvaluacion, codEmpleado, secuencia);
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

            return View(evaluarViewModel);
        }

        [HttpPost]
        public ActionResult Evaluar(EvaluarViewModel evaluarViewModel, FormCollection formCollection)
        {
            try
            {
                // The selected group code is passed so that the component type dropdown is also
                // filled for that group.
                CargarListasEvaluar(evaluarViewModel.CodComponenteGrupo);

                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    // Activities come from numbered form fields read in order: actividad[0],
                    // actividad[1], and so on. Reading stops at the first index whose text is
                    // missing or blank. With actividad[0]="A", actividad[1]="" and
                    // actividad[2]="C", only "A" is kept. A missing codactividad converts to 0,
                    // and a non-numeric one throws FormatException.
                    evaluarViewModel.ComponenteLaboral.AtributoTipoActividadLista = new List<AtributoTipoActividad>();
                    int i = 0;
                    while (!string.IsNullOrWhiteSpace(formCollection[$"actividad[{i}]"]))
                    {
                        evaluarViewModel.ComponenteLaboral.AtributoTipoActividadLista.Add(new AtributoTipoActividad {
                            CodActividad = Convert.ToDecimal(formCollection[$"actividad[{i}].codactividad"]),
                            Actividad = formCollection[$"actividad[{i}]"]
                        });
                        i++;
                    }

                    evaluarViewModel.AtributoCalificacionLista = new List<AtributoCalificacion>();
                    i = 0;
                    // Every key containing "].calificacion1" yields one rating. Take
                    // "componente[12].calificacion1": CodAtributo is 12, Atributo is read from
                    // "componente[12]", and the second rating is read from
                    // "componente[12].calificacion2". The order follows the form's key order.
                    foreach (var key in formCollection.AllKeys.Where(x => x.Contains("].calificacion1")))
                    {
                        evaluarViewModel.AtributoCalificacionLista.Add(new AtributoCalificacion
                        {
                            CodAtributo = Convert.ToDecimal(key.Replace("componente[", "").Replace("].calificacion1", "")),
                            Atributo = formCollection[key.Replace(".calificacion1", "")],
                            Calificacion1 = formCollection[key],
                            Calificacion2 = formCollection[key.Replace("calificacion1", "calificacion2")]
                        });
                    }
                                       
                    // Saves the evaluation with the user code as the author. The success message
                    // is queued only if the save does not throw.
                    prc.Evaluar(evaluarViewModel, Convert.ToDecimal(this.Motor.Certificado.Usuario));
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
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

            // Both success and failure redirect to the GET Evaluar. The page is always rebuilt
            // from stored data rather than from the posted values.
            return RedirectToAction("Evaluar", new { codEvaluacion = evaluarViewModel.CodEvaluacion, codEmpleado = evaluarViewModel.CodEmpleado, secuencia = evaluarViewModel.Secuencia });
        }
        #endregion

        #region EditarEL
        /// <summary>
        /// Before loading the edit model, this checks that a rating record exists for the component
        /// type. If there is none, the ApplicationException message is shown and the view receives
        /// a null model.
        /// </summary>
        [HttpGet]
        public ActionResult EditarEL(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoTipo)
        {
            EditarViewModel editarViewModel = null;

            try
            {
                CargarListasEditar();
                
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    EvaCalAtributoTipo_MED evaCalAtributoTipo = prc.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
                    if (evaCalAtributoTipo == null)
                        throw new ApplicationException("Debe existir el entregable para poder modificarlo");

                    editarViewModel = prc.CargarDatosEditar(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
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

            return View(editarViewModel);
        }

        [HttpPost]
        public ActionResult EditarEL(EditarViewModel editarViewModel, FormCollection formCollection)
        {
            try
            {
                // Only the change-reason list is needed for this view. It is reloaded so the form
                // can be shown again after a failed save.
                CargarListasEditar();

                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    // Same numbered-field scan as in Evaluar: it stops at the first missing or
                    // blank actividad[i] text.
                    editarViewModel.AtributoTipoActividadLista = new List<AtributoTipoActividad>();
                    int i = 0;
                    while (!string.IsNullOrWhiteSpace(formCollection[$"actividad[{i}]"]))
                    {
                        editarViewModel.AtributoTipoActividadLista.Add(new AtributoTipoActividad
                        {
                            CodActividad = Convert.ToDecimal(formCollection[$"actividad[{i}].codactividad"]),
                            Actividad = formCollection[$"actividad[{i}]"]
                        });
                        i++;
                    }

                    prc.Editar(editarViewModel, Convert.ToDecimal(this.Motor.Certificado.Usuario));
                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    // On success the user goes back to the evaluation page for the same record.
                    // Any exception falls through to the catch blocks and then shows the edit view
                    // again with the posted model.
                    return RedirectToAction("Evaluar", new { codEvaluacion = editarViewModel.CodEvaluacion, codEmpleado = editarViewModel.CodEmpleado, secuencia = editarViewModel.Secuencia });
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

            return View(editarViewModel);
        }
        #endregion

        #region EliminarEntregable
        /// <summary>
        /// The ValidateAntiForgeryToken attribute requires a valid anti-forgery token with the
        /// post. The JSON result carries Valido=1 and "Ok" on success. Any exception gives Valido=0
        /// and the exception message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarActividad(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteTipo, decimal codActividad)
        {
            Resultado resultado = new Resultado();

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    prc.EliminarActividad(codEvaluacion, codEmpleado, secuencia, codComponenteTipo, codActividad, Convert.ToDecimal(this.Motor.Certificado.Usuario));
                }

                resultado.Valido = 1;
                resultado.Mensaje = "Ok";
            }
            catch (Exception ex)
            {
                resultado.Valido = 0;
                resultado.Mensaje = ex.Message;
            }

            return Json(resultado, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Deletes a deliverable, identified by group and type, from the given evaluation record.
        /// The success message goes into Mensajes as well as into the JSON result, which follows
        /// the same 1/0 and message pattern as EliminarActividad.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarEntregable(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributoGrupo, decimal codAtributoTipo)
        {
            Resultado resultado = new Resultado();

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    prc.EliminarEntregable(codEvaluacion, codEmpleado, secuencia, codAtributoGrupo, codAtributoTipo, Convert.ToDecimal(this.Motor.Certificado.Usuario));
                    Mensajes.AgregarExitoso("D");
                    MostrarMensajes(Mensajes);
                }

                resultado.Valido = 1;
                resultado.Mensaje = "Ok";
            }
            catch (Exception ex)
            {
                resultado.Valido = 0;
                resultado.Mensaje = ex.Message;
            }

            return Json(resultado, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region HistorialRefrendacion
        /// <summary>
        /// Fills the component type dropdown for the group code stored under configuration key
        /// 6191, or "0" when unset. It then loads the history. codAtributoTipo may be null, and it
        /// is passed on as is.
        /// </summary>
        [HttpGet]
        public ActionResult HistorialRefrendacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributoTipo)
        {
            HistorialRefrendacion historialRefrendacion = null;
            try
            {
                ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor);
                Decimal codParametroAtributoTipo = Convert.ToDecimal(this.Motor.LeerConfiguracion(6191, "0"));
                LsSel lsSel = clasesGenerales.CargarListaAtributoTipo(codParametroAtributoTipo, false, true, false);
                ViewBag.ListaAtributoTipo = DataSourceASelectList(lsSel.DataSource);

                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    historialRefrendacion = prc.CargarHistorialRefrendacion(codEvaluacion, codEmpleado, secuencia, codAtributoTipo);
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

            return View(historialRefrendacion);
        }
        #endregion

        #region Listas Personalizadas
        /// <summary>
        /// The evaluation dropdown is limited to evaluations tied to the current user's code.
        /// </summary>
        private void CargarListasFiltro()
        {
            ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor);
            LsSel lsSel = clasesGenerales.CargarListaEvaluacion(Convert.ToDecimal(this.Motor.Certificado.Usuario), false, true, false);
            ViewBag.ListaEvaluacion = DataSourceASelectList(lsSel.DataSource);
        }

        /// <summary>
        /// The group list is always loaded. The type list is loaded only when a group code is
        /// given, as on the Evaluar post. On the GET, the page's scripts fill types through
        /// ObtenerComponenteTipo.
        /// </summary>
        private void CargarListasEvaluar(decimal? codAtributoGrupo = null)
        {
            ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor);
            LsSel lsSel = clasesGenerales.CargarListaAtributoGrupo(false, true, false);
            ViewBag.ListaComponenteGrupo = DataSourceASelectList(lsSel.DataSource);

            if (codAtributoGrupo.HasValue)
            {
                lsSel = clasesGenerales.CargarListaAtributoTipo(codAtributoGrupo.Value, false, true, false);
                ViewBag.ListaComponenteTipo = DataSourceASelectList(lsSel.DataSource);
            }

            ViewBag.ListaCantidadEntregables = ListaCantidadEntregables();
        }
        private void CargarListasEditar()
        {
            ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor);
            LsSel lsSel = clasesGenerales.CargarListaMotivoCambio(false, true, false);
            ViewBag.ListaMotivoCambio = DataSourceASelectList(lsSel.DataSource);
        }

        /// <summary>
        /// Fixed choices for the number of deliverables: 3, 4 and 5, each with the same value and
        /// text.
        /// </summary>
        private List<SelectListItem> ListaCantidadEntregables()
        {
            List<SelectListItem> lista = new List<SelectListItem>();

            for (int i = 3; i <= 5; i++)
            {
                lista.Add(new SelectListItem { Value = i.ToString(), Text = i.ToString() });
            }

            return lista;
        }
        #endregion

        #region ObtenerDatosViewBag
        /// <summary>
        /// Returns the component types of a group as Valor/Texto pairs for a dependent dropdown.
        /// The second flag is false here, while the list helpers in this controller pass true. Any
        /// failure returns the list built up to that point, usually empty.
        /// </summary>
        public JsonResult ObtenerComponenteTipo(decimal codComponenteGrupo)
        {
            List<TextoValor> lista = new List<TextoValor>();

            try
            {
                ClasesGeneralesPrc clasesGenerales = new ClasesGeneralesPrc(this.Motor);
                DataTable dt = clasesGenerales.CargarListaAtributoTipo(codComponenteGrupo, false, false, false).DataSource;

                // A null table or one with no rows gives an empty JSON array.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        TextoValor textoValor = new TextoValor
                        {
                            Valor = dt.Rows[i]["Codigo"].ToString(),
                            Texto = dt.Rows[i]["Descripcion"].ToString()
                        };
                        lista.Add(textoValor);
                    }
                }

                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the stored activities of one component type for the record. The list is empty if
        /// the load throws.
        /// </summary>
        public JsonResult ObtenerActividades(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteTipo)
        {
            List<AtributoTipoActividad> lista = new List<AtributoTipoActividad>();

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    lista = prc.CargarActividades(codEvaluacion, codEmpleado, secuencia, codComponenteTipo);
                }

                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the rating attributes of one component type for the record. The list is empty if
        /// the load throws.
        /// </summary>
        public JsonResult ObtenerAtributosCalificacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteTipo)
        {
            List<AtributoCalificacion> lista = new List<AtributoCalificacion>();

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    lista = prc.CargarAtributosCalificacion(codEvaluacion, codEmpleado, secuencia, codComponenteTipo);
                }

                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(lista, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Builds a summary for one component group. It holds the deliverable count from the group
        /// rating record, the approved and rejected counts, and the consolidated rating for periods
        /// 1 and 2. The properties are upper-case names that the page's scripts read.
        /// </summary>
        public JsonResult ObtenerInfoComponenteGrupo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteGrupo)
        {
            EvaCalAtributoGrupo_MED obj = null;

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    obj = prc.SeleccionarCalificacionAtributoGrupo(codEvaluacion, codEmpleado, secuencia, codComponenteGrupo);
                    int cantidadAprobada, cantidadRechazada;
                    // The approved and rejected counts come back through out parameters from a
                    // single call.
                    prc.ObtenerPorcentajeEvaluado(codEvaluacion, codEmpleado, secuencia, codComponenteGrupo, out cantidadAprobada, out cantidadRechazada);
                    string calificacionConsolidada1 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codComponenteGrupo, 1);
                    string calificacionConsolidada2 = prc.ObtenerConsolidadoGrupo(codEvaluacion, codEmpleado, secuencia, codComponenteGrupo, 2);
                    // This reads CANTIDADENTREGABLES from obj, so a null group record throws here
                    // and goes to the catch.
                    var dato = new
                    {
                        CANTIDADENTREGABLES = obj.CANTIDADENTREGABLES,
                        CANTIDADAPROBADA = cantidadAprobada,
                        CANTIDADRECHAZADA = cantidadRechazada,
                        CALIFICACIONCONSOLIDADA1 = calificacionConsolidada1,
                        CALIFICACIONCONSOLIDADA2 = calificacionConsolidada2
                    };

                    return Json(dato, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception)
            {
                // On any exception this returns obj: null if the selection did not complete,
                // otherwise the raw group record without the summary fields.
                return Json(obj, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult ObtenerInfoComponenteTipo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codComponenteGrupo, decimal codComponenteTipo)
        {
            EvaCalAtributoTipoViewModel evaCalAtributoTipoViewModel = null;

            try
            {
                using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                {
                    EvaCalAtributoTipo_MED calificacionAtributoTipo = prc.SeleccionarCalificacionAtributoTipo(codEvaluacion, codEmpleado, secuencia, codComponenteTipo);
                    // A group counts as "laboral" when its code equals the value under
                    // configuration key 6191. For example, with 6191 set to 4, group 4 is laboral
                    // and group 5 is not.
                    Boolean esLaboral = codComponenteGrupo == Convert.ToDecimal(this.Motor.LeerConfiguracion(6191, "0"));
                    evaCalAtributoTipoViewModel = new EvaCalAtributoTipoViewModel();
                    evaCalAtributoTipoViewModel.Cargar(calificacionAtributoTipo);

                    // Each consolidated rating code that is set is resolved to text. Laboral
                    // groups use the CALIFICACIONCONSOLIDADA field, others use DESCRIPCION. A null
                    // code leaves that text unset.
                    if (evaCalAtributoTipoViewModel.CodCalificacionConsolidada1.HasValue)
                    {
                        CalificacionConsolidada_MED calificacionConsolidada = prc.SeleccionarCalificacionConsolidada(evaCalAtributoTipoViewModel.CodCalificacionConsolidada1.Value);
                        if (esLaboral)
                            evaCalAtributoTipoViewModel.CalificacionConsolidada1 = calificacionConsolidada.CALIFICACIONCONSOLIDADA;
                        else
                            evaCalAtributoTipoViewModel.CalificacionConsolidada1 = calificacionConsolidada.DESCRIPCION;
                    }

                    if (evaCalAtributoTipoViewModel.CodCalificacionConsolidada2.HasValue)
                    {
                        CalificacionConsolidada_MED calificacionConsolidada = prc.SeleccionarCalificacionConsolidada(evaCalAtributoTipoViewModel.CodCalificacionConsolidada2.Value);
                        if (esLaboral)
                            evaCalAtributoTipoViewModel.CalificacionConsolidada2 = calificacionConsolidada.CALIFICACIONCONSOLIDADA;
                        else
                            evaCalAtributoTipoViewModel.CalificacionConsolidada2 = calificacionConsolidada.DESCRIPCION;
                    }

                    // Only non-laboral groups get the component type description added.
                    if (!esLaboral)
                        evaCalAtributoTipoViewModel.Descripcion = prc.ObtenerAtributoTipoDescripcion(codComponenteTipo);
                }

                return Json(evaCalAtributoTipoViewModel, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                // Returns whatever was built before the failure. That is null if the exception
                // came before the view model was created.
                return Json(evaCalAtributoTipoViewModel, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Computes the consolidated rating for the posted values only when none of them is null or
        /// blank. Otherwise the empty view model is returned. If Valores itself is null, Exists
        /// throws and the catch returns the empty model.
        /// </summary>
        [HttpPost]
        public JsonResult ObtenerCalificacionConsolidada(CalificacionColeccion calificacionColeccion)
        {
            CalificacionConsolidadaViewModel calificacionConsolidadaViewModel = new CalificacionConsolidadaViewModel();

            try
            {
                if (!calificacionColeccion.Valores.Exists(x => string.IsNullOrWhiteSpace(x)))
                {
                    using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(this.Motor))
                    {
                        calificacionConsolidadaViewModel = prc.ObtenerCalificacionConsolidada(calificacionColeccion);
                    }
                }

                return Json(calificacionConsolidadaViewModel);
            }
            catch (Exception)
            {
                return Json(calificacionConsolidadaViewModel);
            }
        }

        /// <summary>
        /// Formats each date of the evaluation that is set with ToShortDateString, so the output
        /// follows the server's current culture. Unset dates keep the view model's default value.
        /// </summary>
        public JsonResult ObtenerFechasEvaluacion(decimal codEvaluacion)
        {
            FechasEvaluacionViewModel fechasEvaluacionViewModel = new FechasEvaluacionViewModel();

            try
            {
                using (EvaluacionPrc prc = new EvaluacionPrc(this.Motor))
                {
                    Evaluacion_MED evaluacion = prc.SeleccionarModelo(codEvaluacion);
                    if (evaluacion.FECHACONCERTACION.HasValue)
                        fechasEvaluacionViewModel.FechaConcertacion = evaluacion.FECHACONCERTACION.Value.ToShortDateString();
                    if (evaluacion.FECHASEGUIMIENTO1.HasValue)
                        fechasEvaluacionViewModel.FechaSeguimiento1 = evaluacion.FECHASEGUIMIENTO1.Value.ToShortDateString();
                    if (evaluacion.FECHASEGUIMIENTO2.HasValue)
                        fechasEvaluacionViewModel.FechaSeguimiento2 = evaluacion.FECHASEGUIMIENTO2.Value.ToShortDateString();
                    if (evaluacion.FECHACALIFICACION.HasValue)
                        fechasEvaluacionViewModel.FechaCalificacion1 = evaluacion.FECHACALIFICACION.Value.ToShortDateString();
                    if (evaluacion.FECHACALIFICACION2.HasValue)
                        fechasEvaluacionViewModel.FechaCalificacion2 = evaluacion.FECHACALIFICACION2.Value.ToShortDateString();
                }

                return Json(fechasEvaluacionViewModel, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(fechasEvaluacionViewModel, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Turns a lookup table with "Codigo" and "Descripcion" columns into dropdown items, using
        /// the code as value and the description as text. A null or empty table gives an empty
        /// list. A missing column throws when the first row is read.
        /// </summary>
        private List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> lista = new List<SelectListItem>();
            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    lista.Add(item);
                }
            }

            return lista;
        }

        #endregion
    }
}
