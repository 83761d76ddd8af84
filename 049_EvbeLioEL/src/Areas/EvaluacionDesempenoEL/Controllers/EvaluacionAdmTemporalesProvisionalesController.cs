using EvbeLio.ED.Modelo;
using EvbeLio.ED.Proceso;
using EvbeLio.EL.Areas.EvaluacionDesempenoEL.Models;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EOProceso;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Controllers
{
    /// <summary>
    /// Controller for the area. Mensajes, MostrarMensajes and Motor are used without being declared
    /// here, so they come from HGBaseController or its ancestors. Motor.Certificado.Usuario is
    /// treated as the current user's code: it is compared as text with creator fields such as
    /// UsuarioCrea and UsuarioCreacion, and converted to decimal where it stands for an employee
    /// code. Holds no fields of its own; all per-user state lives in Session and in the process
    /// classes.
    /// </summary>
    public class EvaluacionAdmTemporalesProvisionalesController : HGBaseController
    {

        /// <summary>
        /// Evaluator permission flag read from Session. A missing entry reads as false. The stored
        /// object is cast directly to bool, so any value of another type under this key throws
        /// InvalidCastException at the first read.
        /// </summary>
        private bool EsEvaluadorAdmTempProv
        {
            get
            {
                return Session["EsEvaluadorAdmTempProv"] != null && (bool)Session["EsEvaluadorAdmTempProv"];
            }
        }

        /// <summary>
        /// Evaluated-employee permission flag, read from Session with the same rule as
        /// EsEvaluadorAdmTempProv. A user may hold both flags; ModoUsuarioAdmTempProv then relies
        /// on the mode picked through SeleccionarModoEL to tell the two roles apart.
        /// </summary>
        private bool EsEvaluadoAdmTempProv
        {
            get
            {
                return Session["EsEvaluadoAdmTempProv"] != null && (bool)Session["EsEvaluadoAdmTempProv"];
            }
        }

        /// <summary>
        /// Stores the requested access mode in Session and sends the user to the filter page. It
        /// only stores a mode whose matching permission flag is set. ModoUsuarioAdmTempProv
        /// rechecks the flag on every later read, so clearing a flag removes the mode even if it is
        /// still stored.
        /// </summary>
        [HttpGet]
        public ActionResult SeleccionarModoEL(string modo)
        {
            try
            {
                // Normalizes the query value so that case and surrounding spaces do not matter.
                // For example " evaluado " becomes "EVALUADO", and a null or missing parameter
                // becomes an empty string that falls into the invalid-mode branch.
                modo = (modo ?? string.Empty).Trim().ToUpperInvariant();

                if (modo == "EVALUADOR")
                {
                    if (!EsEvaluadorAdmTempProv) throw new ApplicationException("No tiene permisos para acceder como evaluador.");
                    Session["ModoAdmTempProvSeleccionado"] = "EVALUADOR";
                }
                else if (modo == "EVALUADO")
                {
                    if (!EsEvaluadoAdmTempProv) throw new ApplicationException("No tiene permisos para acceder como evaluado.");
                    Session["ModoAdmTempProvSeleccionado"] = "EVALUADO";
                }
                else
                {
                    throw new ApplicationException("Modo de acceso inválido.");
                }

                // Redirects to the GET FiltroEL, which reads the mode just stored and builds the
                // filter page for that role.
                return RedirectToAction("FiltroEL");
            }
            catch (ApplicationException exApp)
            {
                // ApplicationException carries the user-facing text raised above, so it is queued
                // as a message. Any other exception goes to MostrarMensajes in the next catch.
                // Both paths leave the area and redirect to Home/Index.
                Mensajes.Agregar(exApp.Message);
                MostrarMensajes(Mensajes);
                return RedirectToAction("Index", "Home");
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return RedirectToAction("Index", "Home");
            }
        }


        /// <summary>
        /// Builds the initial filter page. An evaluated employee gets a model already bound to
        /// their own employee code with the employee field locked. An evaluator gets the evaluation
        /// list for the evaluator role and an empty model. SIN_PERMISO and any failure end in an
        /// empty model carrying the messages.
        /// </summary>
        [HttpGet]
        public ActionResult FiltroEL()
        {
            try
            {
                // ViewBag.ModoAdmTempProv is set before the permission check, so the view receives
                // the mode even when SIN_PERMISO raises the exception below.
                string modo = ModoUsuarioAdmTempProv();
                ViewBag.ModoAdmTempProv = modo;

                if (modo == "SIN_PERMISO")
                    throw new ApplicationException("No tiene permisos para acceder a esta opción.");

                //EVALUADO: no debe ver filtros (como evaluador)
                if (modo == "EVALUADO")
                {
                    //Igual cargamos listas evaluado por su código
                    CargarListasFiltro(false);
                    ViewBag.BloquearEmpleado = true;

                    // The evaluated employee's filter is fixed to their own code.
                    // Motor.Certificado.Usuario must therefore convert to a decimal; otherwise
                    // Convert.ToDecimal throws and the generic catch shows the error.
                    EvaluacionEmpleadoFiltroEL modelo = new EvaluacionEmpleadoFiltroEL();
                    modelo.CodEmpleadoFiltro = Convert.ToDecimal(Motor.Certificado.Usuario);

                    ClasesGeneralesPrc clases = new ClasesGeneralesPrc(Motor);
                    // ValidarEmpleado is called with false as its second argument, as in the POST
                    // action, and its result fills the locked employee field shown in the view.
                    modelo.EmpleadoFiltro = clases.ValidarEmpleado(Motor.Certificado.Usuario, false);

                    return View(modelo);
                }

                // Evaluator path: the employee field stays editable and the evaluation list is
                // loaded for the evaluator role. Execution then continues past the try block to
                // the empty model at the end.
                ViewBag.BloquearEmpleado = false;
                CargarListasFiltro(true);
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached by the evaluator path and by both catch blocks, so every outcome except the
            // evaluated-employee branch renders a blank filter model.
            return View(new EvaluacionEmpleadoFiltroEL());
        }

        // EJECUCIÓN FILTROS (Evaluador)
        [HttpPost]
        public ActionResult FiltroEL(EvaluacionEmpleadoFiltroEL evaluacionEmpleadoFiltroEL)
        {
            try
            {
                // Clears any validation messages kept in TempData from an earlier request before
                // this search runs.
                TempData["VALIDACION_MENSAJES"] = null;
                // The mode is recomputed from Session on each post rather than taken from the
                // form, so a posted model cannot switch roles.
                string modo = ModoUsuarioAdmTempProv();
                ViewBag.ModoAdmTempProv = modo;

                if (modo == "SIN_PERMISO")
                    throw new ApplicationException("No tiene permisos para acceder a esta opción.");

                using (EvaluacionAdmProvisionalELPrc evaluacionAdmProvisionalELPrc = new EvaluacionAdmProvisionalELPrc(Motor))
                {
                    // CodEvaluador is always overwritten with the current user, in both modes, so
                    // a value posted by the client for it is never used.
                    evaluacionEmpleadoFiltroEL.CodEvaluador = Convert.ToDecimal(Motor.Certificado.Usuario);

                    bool esEvaluador;
                    List<EvaluacionEmpleadoFiltroResultadoTyPEL> filtro;

                    // An evaluated employee's search runs by evaluated employee (esEvaluador
                    // false) and CodEmpleadoFiltro is replaced with their own code. Whatever
                    // employee the form posted is discarded, and the field is locked again for the
                    // redisplayed view.
                    if (modo == "EVALUADO")
                    {
                        esEvaluador = false; // busca por evaluado
                        CargarListasFiltro(false);

                        evaluacionEmpleadoFiltroEL.CodEmpleadoFiltro = Convert.ToDecimal(Motor.Certificado.Usuario);
                        ClasesGeneralesPrc clases = new ClasesGeneralesPrc(Motor);
                        evaluacionEmpleadoFiltroEL.EmpleadoFiltro = clases.ValidarEmpleado(Motor.Certificado.Usuario, false);

                        ViewBag.BloquearEmpleado = true;
                    }
                    else
                    {
                        ViewBag.BloquearEmpleado = false;
                        esEvaluador = true;
                        CargarListasFiltro(true);
                    }

                    // The process class receives the adjusted model and the role flag and returns
                    // the matching assignments. They go into ViewBag.Filtro and the posted model
                    // is returned so the form keeps its values.
                    filtro = evaluacionAdmProvisionalELPrc.CargarFiltroTemporalesyProvisionales(evaluacionEmpleadoFiltroEL, esEvaluador);
                    ViewBag.Filtro = filtro;

                    // An empty result is not an error. It adds an informative message saying the
                    // employee is not assigned to this evaluation and still renders the view.
                    if (filtro.Count == 0)
                    {
                        Mensajes.Agregar("El empleado referido no ha sido asignado a esta evaluación", null, ExcepcionTipo.Informativo);
                        MostrarMensajes(Mensajes);
                    }
                }
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(evaluacionEmpleadoFiltroEL);
        }

        /// <summary>
        /// Fills ViewBag.ListaEvaluacion with the evaluations available to the current user.
        /// esEvaluador selects whether the list is built for the evaluator or the evaluated role.
        /// Called by both FiltroEL actions before rendering.
        /// </summary>
        void CargarListasFiltro(bool esEvaluador)
        {
            ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor);
            // The current user code is converted to decimal, so a non-numeric user code throws
            // here. The three trailing boolean arguments are passed exactly as shown.
            LsSel listaEvaluacion = clasesGeneralesPrc.CargarListaEvaluacionTemporalesProvisionales(
                Convert.ToDecimal(Motor.Certificado.Usuario),
                esEvaluador,
                false, true, false
            );
            ViewBag.ListaEvaluacion = DataSourceASelectList(listaEvaluacion.DataSource);
        }

        /// <summary>
        /// Turns a DataTable into dropdown items. The table must contain columns named Codigo and
        /// Descripcion, or the indexer throws ArgumentException. A null or empty table gives an
        /// empty list.
        /// </summary>
        List<SelectListItem> DataSourceASelectList(DataTable dataSource)
        {
            List<SelectListItem> listaSelect = new List<SelectListItem>();

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem itemSelect = new SelectListItem();
                    // Each row becomes one item in table order, with ToString applied to both
                    // cells. A DBNull cell therefore becomes an empty string rather than null.
                    itemSelect.Value = dataSource.Rows[i]["Codigo"].ToString();
                    itemSelect.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    listaSelect.Add(itemSelect);
                }
            }

            return listaSelect;
        }

        /// <summary>
        /// Returns the stage calendar of an evaluation as the _CalendarioEtapas partial. It
        /// performs no mode check and has no try block, so a failure in the query propagates to the
        /// caller.
        /// </summary>
        [HttpGet]
        public PartialViewResult CalendarioEtapas(decimal codEvaluacion)
        {
            var etapas = ObtenerCalendarioEtapas(codEvaluacion);
            return PartialView("_CalendarioEtapas", etapas);
        }

        private List<EtapaFechaItem> ObtenerCalendarioEtapas(decimal codEvaluacion)
        {
            using (EvaluacionPrc evalPrc = new EvaluacionPrc(Motor))
            {
               var calendario = evalPrc.SeleccionarCalendario(codEvaluacion);
               // A null calendario is replaced with an empty list, so the partial view always
               // receives a list it can iterate.
               return calendario ?? new List<EtapaFechaItem>();
            }
        }

        // =========================================================
        #region CONCERTACIÓN EL
        // =========================================================

        [HttpGet]
        public JsonResult ValidarInicioConcertacion(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Tells the client whether opening the concertation needs user confirmation. When
            // SeleccionarActiva finds an active record, requiereConfirmacion is false. Otherwise
            // it is true and the message warns that continuing starts the process. This works with
            // ConcertarCompromisos, which redirects away when no active record exists unless
            // confirmarInicio is true. Any exception gives ok=false with a fixed message.
            try
            {
                EvaluacionConcertacionPrc concPrc = new EvaluacionConcertacionPrc(Motor);

                bool existe = false;

                // Lookup by the triple evaluation, employee and sequence, which identifies a
                // concertation throughout this controller.
                EvaluacionConcertacionItem act = concPrc.SeleccionarActiva(
                    codEvaluacion,
                    codEmpleado,
                    secuencia
                );

                if (act != null)
                    existe = true;

                if (existe)
                {
                    return Json(new
                    {
                        ok = true,
                        requiereConfirmacion = false,
                        mensaje = string.Empty
                    }, JsonRequestBehavior.AllowGet);
                }

                return Json(new
                {
                    ok = true,
                    requiereConfirmacion = true,
                    mensaje = "La concertación no ha sido iniciada. Si continúa, usted iniciará la concertación y se generará el registro inicial del proceso. ¿Desea continuar?"
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception)
            {
                return Json(new
                {
                    ok = false,
                    mensaje = "Se presentó un error al validar el inicio de la concertación."
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the concertation page. It checks access, refuses to open a concertation that
        /// does not exist yet unless the start was confirmed, then loads the detail, catalogues and
        /// adjustment history. It derives the role flags that decide which buttons the view enables
        /// and serializes the active commitments to JSON for the client-side editor.
        /// </summary>
        [HttpGet]
        public ActionResult ConcertarCompromisos(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            bool confirmarInicio = false)
        {
            string modoAcceso = ModoUsuarioAdmTempProv();
            // SIN_PERMISO is refused, and an evaluated employee may only open their own
            // concertation. For example, mode EVALUADO with user "1234" and codEmpleado 5678
            // redirects to FiltroEL with the error held in TempData.
            if (modoAcceso == "SIN_PERMISO" ||
                (modoAcceso == "EVALUADO" && codEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario)))
            {
                TempData["MensajeError"] = "No tiene permisos para acceder a esta opción.";
                return RedirectToAction("FiltroEL");
            }

            using (EvaluacionConcertacionPrc concertacionPrcValidacion = new EvaluacionConcertacionPrc(Motor))
            {
                bool existeConcertacion = false;

                var concertacionActualValidacion = concertacionPrcValidacion.SeleccionarActiva(
                    codEvaluacion,
                    codEmpleado,
                    secuencia
                );

                if (concertacionActualValidacion != null)
                    existeConcertacion = true;

                // If no active concertation exists and confirmarInicio is false, the user returns
                // to the filter. The detail load further down is therefore only reached when a
                // concertation exists or the start was confirmed.
                if (!existeConcertacion && !confirmarInicio)
                {
                    TempData["MensajeError"] = "La concertación no ha sido iniciada. Debe confirmar el inicio del proceso.";
                    return RedirectToAction("FiltroEL");
                }
            }

            // Keys put in ViewBag so the view can build later requests such as the save, delete
            // and evidence calls.
            ViewBag.CodEvaluacion = codEvaluacion;
            ViewBag.CodEmpleado = codEmpleado;
            ViewBag.Secuencia = secuencia;

            //Info general simple
            var info = CargarInfoGeneralEvaluado(codEvaluacion, codEmpleado, secuencia);

            //Catálogos
            List<EOProceso.MetaItem> metas = CargarMetasPorDependencia(info.CodDependencia) ?? new List<EOProceso.MetaItem>();
            // The out parameter receives the behavioural-attribute table used both for attribute
            // names in vmComp and for the full catalogue in the view model.
            DataTable dtComp; CargarAtributosPorGrupo(out dtComp);

            using (EvaluacionConcertacionPrc concertacionPrc = new EvaluacionConcertacionPrc(Motor))
            {
                // The header of the returned detail supplies the code, flow state, creator,
                // agreement flags and filing numbers used by every flag below.
                EvaluacionConcertacionDetalle detalle = concertacionPrc.ObtenerOCrearDetalle(codEvaluacion, codEmpleado, secuencia);
                EvaluacionConcertacionItem concertacion = detalle.Cabecera;

                // Active adjustment, if any. Its reason, observation and formatted change detail
                // fill the adjustment fields of the view; with no active adjustment, the reason
                // becomes 0 and the texts become empty.
                var ajusteActivo = concertacionPrc.SeleccionarAjusteActivo(concertacion.CodConcertacion);

                string detalleCambiosFormateado = string.Empty;

                string ajusteTextField = null;
                string ajusteValueField = null;
                // The process class returns the adjustment-reason table together with the names of
                // its value and text columns through out parameters. These are passed on to
                // DataTableToOpcionList in value-then-text order.
                DataTable dtMotivos = concertacionPrc.SeleccionarMotivosAjuste(out ajusteTextField, out ajusteValueField);
                List<OpcionItem> listaMotivosAjuste = DataTableToOpcionList(dtMotivos, ajusteValueField, ajusteTextField);

                if (ajusteActivo != null && !string.IsNullOrWhiteSpace(ajusteActivo.DetalleCambios))
                {
                    detalleCambiosFormateado = concertacionPrc.FormatearDetalleCambiosHistorico(ajusteActivo.DetalleCambios);
                }

                string historicoCambiosDesacuerdoFormateado = string.Empty;
                EvaluacionConcertacionAjusteItem ultimoAjuste = null;

                // Only in states CO and AP is the last historic adjustment looked up, so its
                // formatted changes can be shown after the concertation has been confirmed. In
                // every other state HistoricoCambiosDesacuerdo stays empty.
                if (string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(concertacion.EstadoFlujo, "AP", StringComparison.OrdinalIgnoreCase))
                {
                    ultimoAjuste = concertacionPrc.SeleccionarUltimoAjusteHistorico(concertacion.CodConcertacion);

                    if (ultimoAjuste != null && !string.IsNullOrWhiteSpace(ultimoAjuste.DetalleCambios))
                    {
                        historicoCambiosDesacuerdoFormateado = concertacionPrc.FormatearDetalleCambiosHistorico(ultimoAjuste.DetalleCambios);
                    }
                }

                // Only rows with Estado "A" are shown, ordered by Orden with null treated as 0.
                // metaText is looked up in the dependency's goal list and stays null when the
                // row's CodMeta is not in that list.
                var vmLab = (detalle.CompromisosLaborales ?? new List<EvaluacionCompromisoLabItem>())
                    .Where(x => x.Estado == "A")
                    .OrderBy(x => x.Orden ?? 0)
                    .Select(x => new CompromisoLaboralDto
                    {
                        codCompromisoLab = x.CodCompromisoLab,
                        codMeta = x.CodMeta,
                        compromiso = x.Compromiso,
                        peso = x.Peso,
                        orden = x.Orden,
                        metaText = metas.FirstOrDefault(m => m.CodMeta == x.CodMeta)?.Meta
                    })
                    .ToList();

                // The same filter and order are applied to competencies. The attribute name comes
                // from the first row of dtComp whose CodAtributo matches, and observacion is
                // always sent as null to the client.
                var vmComp = (detalle.CompetenciasComportamentales ?? new List<EvaluacionCompetenciaCompItem>())
                    .Where(x => x.Estado == "A")
                    .OrderBy(x => x.Orden ?? 0)
                    .Select(x => new CompetenciaComportamentalDto
                    {
                        codCompetencia = x.CodCompetencia,
                        codAtr = x.CodAtributo,
                        observacion = null,
                        orden = x.Orden,
                        atrText = dtComp?.AsEnumerable().FirstOrDefault(r => Convert.ToDecimal(r["CodAtributo"]) == x.CodAtributo)?["Atributo"]?.ToString()
                    })
                    .ToList();

               var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                //Modo y flags de acuerdo
                var modo = ModoUsuarioAdmTempProv();
                // The mode is recomputed here and drives every role flag below and ModoUsuario in
                // the view model.
                ViewBag.ModoAdmTempProv = modo;

                // Editing, rejecting and agreeing are only possible in flow states BO, DE and RE,
                // compared case-insensitively. The JSON actions check the same three states on the
                // server.
                bool estadoEditable =
                    string.Equals(concertacion.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(concertacion.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(concertacion.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase);

                // Initiator means the user whose code is stored in UsuarioCrea, compared as text.
                // Every other user who reaches this page, including the counterpart, is treated as
                // reviewer.
                bool esIniciador = concertacion.UsuarioCrea == Motor.Certificado.Usuario;
                bool esRevisor = !esIniciador;

                // Agreement flags are "S" for agreed, and null counts as "N". The same comparison
                // is repeated in every JSON action, so the page and the server agree on who has
                // formalized.
                bool acuerdoEvaluador = string.Equals(
                                                                concertacion.AcuerdoEvaluador ?? "N",
                                                                "S",
                                                                StringComparison.OrdinalIgnoreCase);
                bool acuerdoEvaluado = string.Equals(
                                                                concertacion.AcuerdoEvaluado ?? "N",
                                                                "S",
                                                                StringComparison.OrdinalIgnoreCase);

                bool ambosDeAcuerdo = acuerdoEvaluador && acuerdoEvaluado;
                bool hayAcuerdoRegistrado = acuerdoEvaluador || acuerdoEvaluado;

                //Regla base: de 3 a 5 ítems válidos en cada sección
                bool toleranciaVacia =
                    (vmLab.Count >= 3 && vmLab.Count <= 5) &&
                    (vmComp.Count >= 3 && vmComp.Count <= 5) &&
                    (vmLab.Sum(x => x.peso ?? 0) == 100m) &&
                    (vmComp.Select(x => x.codAtr).Distinct().Count() == vmComp.Count);

                //Cuál rol ya formalizó
                bool yaFormalizoActual =
                    (modo == "EVALUADOR" && acuerdoEvaluador) ||
                    (modo == "EVALUADO" && acuerdoEvaluado);

                // Mirror of yaFormalizoActual: an evaluator looks at the evaluated employee's flag
                // and an evaluated employee looks at the evaluator's. Any other mode leaves both
                // values false.
                bool yaFormalizoContraparte =
                    (modo == "EVALUADOR" && acuerdoEvaluado) ||
                    (modo == "EVALUADO" && acuerdoEvaluador);

                // Only the initiator may edit, only in an editable state, and only before
                // formalizing their own agreement. GuardarCompromisos and EliminarDetalle enforce
                // the same three conditions on the server.
                bool puedeEditar =
                    estadoEditable &&
                    esIniciador &&
                    !yaFormalizoActual;

                // The reviewer may reject only after the counterpart has formalized and before
                // formalizing themselves, which matches the checks in RechazarAcuerdo.
                bool puedeRechazar =
                    estadoEditable &&
                    esRevisor &&
                    !yaFormalizoActual &&
                    yaFormalizoContraparte;

                // Uses the same condition as puedeRechazar. The two values are exposed to the view
                // as separate properties.
                bool puedeRechazarPreConcertacion =
                    estadoEditable &&
                    esRevisor &&
                    !yaFormalizoActual &&
                    yaFormalizoContraparte;

                // Marking agreement also needs toleranciaVacia: 3 to 5 active commitments and 3 to
                // 5 competencies, weights summing exactly to 100, and no repeated attribute.
                // Example: weights 40, 30 and 30 with three distinct attributes pass; 40, 30 and
                // 20 sum to 90 and fail. The initiator marks first, while the counterpart has not;
                // the reviewer marks after the counterpart has, which matches MarcarAcuerdo.
                bool puedeMarcarAcuerdo =
                    estadoEditable &&
                    toleranciaVacia &&
                    !yaFormalizoActual &&
                    ((esIniciador && !yaFormalizoContraparte) || (esRevisor && yaFormalizoContraparte));

                // Final confirmation is offered only to the evaluator, in an editable state, once
                // both flags are "S". The Concertar action checks the same conditions.
                bool puedeConcertar =
                    estadoEditable &&
                    modo == "EVALUADOR" &&
                    ambosDeAcuerdo;

                // Radicado shows the first non-blank value among the general, evaluated and
                // evaluator filing numbers. In PuedeGuardarRadicado, && binds tighter than ||, so
                // the first part reads (both agreed) or state CO or AP. Each role may file only
                // while its own filing number is still blank. Example: state CO, mode EVALUADO,
                // RadicadoEvaluado empty gives true.
                var vm = new ConcertarCompromisosVM
                {
                    InfoGeneral = info,
                    Metas = metas.Select(x => new SelectListItem { Value = x.CodMeta.ToString(), Text = x.Meta }).ToList(),
                    AtributosComportamentalesFull = dtComp.AsEnumerable()
                        .Select(r => new AtributoCompVM
                        {
                            CodAtributo = Convert.ToDecimal(r["CodAtributo"]),
                            Atributo = Convert.ToString(r["Atributo"]),
                            Definicion = r["Definicion"] == DBNull.Value ? "" : Convert.ToString(r["Definicion"]),
                            Conducta = r["Conducta"] == DBNull.Value ? "" : Convert.ToString(r["Conducta"])
                        })
                        .ToList(),
                    CodConcertacion = concertacion.CodConcertacion,
                    EstadoFlujo = concertacion.EstadoFlujo,
                    JsonCompromisosLaborales = serializer.Serialize(vmLab),
                    JsonCompromisosComportamentales = serializer.Serialize(vmComp),
                    PuedeEditar = puedeEditar,
                    PuedeConcertar = puedeConcertar,

                    MotivoDevolucion = concertacion.MotivoDevolucion,

                    Radicado = !string.IsNullOrWhiteSpace(concertacion.Radicado)
                        ? concertacion.Radicado
                        : (!string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado)
                            ? concertacion.RadicadoEvaluado
                            : concertacion.RadicadoEvaluador),
                    RadicadoEvaluador = concertacion.RadicadoEvaluador,
                    FechaRadicadoEvaluador = concertacion.FechaRadicadoEvaluador,
                    UsuarioRadicadoEvaluador = concertacion.UsuarioRadicadoEvaluador,
                    RadicadoEvaluado = concertacion.RadicadoEvaluado,
                    FechaRadicadoEvaluado = concertacion.FechaRadicadoEvaluado,
                    UsuarioRadicadoEvaluado = concertacion.UsuarioRadicadoEvaluado,
                    PuedeGuardarRadicado =
                        (acuerdoEvaluador && acuerdoEvaluado ||
                         string.Equals(concertacion.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase) ||
                         string.Equals(concertacion.EstadoFlujo, "AP", StringComparison.OrdinalIgnoreCase)) &&
                        ((modo == "EVALUADOR" && string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluador)) ||
                         (modo == "EVALUADO" && string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado))),

                    YaRegistroRadicadoEvaluador = !string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluador),
                    YaRegistroRadicadoEvaluado = !string.IsNullOrWhiteSpace(concertacion.RadicadoEvaluado),

                    CodMotivoAjuste = ajusteActivo != null
                        ? ajusteActivo.CodMotivo
                        : 0m,
                    ObservacionAjuste = ajusteActivo != null
                        ? ajusteActivo.Observacion
                        : string.Empty,
                    DetalleCambiosAjuste = detalleCambiosFormateado,
                    MotivosAjuste = listaMotivosAjuste,
                    HistoricoCambiosDesacuerdo = historicoCambiosDesacuerdoFormateado,
                    PuedeRechazar = puedeRechazar,
                    PuedeMarcarAcuerdo = puedeMarcarAcuerdo,

                    PuedeRechazarPreConcertacion = puedeRechazarPreConcertacion,

                    EstaDeAcuerdoEvaluador = acuerdoEvaluador,
                    EstaDeAcuerdoEvaluado = acuerdoEvaluado,
                    AmbosDeAcuerdo = ambosDeAcuerdo,

                    ModoUsuario = modo,

                    EsIniciador = esIniciador,
                    EsRevisor = esRevisor,

                    UsuarioCreaConcertacion = concertacion.UsuarioCrea
                };

                // The placeholder with an empty value is inserted after the goal list is built, so
                // it always occupies index 0 of the dropdown.
                vm.Metas.Insert(0, new SelectListItem { Value = "", Text = "Seleccione..." });

                return View(vm);
            }
        }

        /// <summary>
        /// Saves the draft commitments of a concertation. The current record is read first and
        /// checked for an editable state, for the initiator, and for the caller not yet having
        /// formalized. The posted JSON is then parsed and validated with the draft rules, saved,
        /// and returned re-serialized so the client can refresh its tables.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarCompromisos(GuardarCompromisosRequest req)
        {
            try
            {
                if (req == null)
                    throw new ApplicationException("No se recibió la información a guardar.");

                // Any mode other than EVALUADOR or EVALUADO is refused, which covers SIN_PERMISO.
                var modo = ModoUsuarioAdmTempProv();
                if (modo != "EVALUADOR" && modo != "EVALUADO")
                    throw new ApplicationException("No tiene permisos para guardar la concertación.");

                EvaluacionConcertacionItem conc;

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    // The record is reached by evaluation, employee and sequence. A null result is
                    // still checked before the state is read.
                    conc = concPrc.ObtenerOCrear(req.codEvaluacion, req.codEmpleado, req.secuencia);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    if (!string.Equals(conc.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya no se permite editar.");
                    }

                    var usuarioActual = Motor.Certificado.Usuario;
                    // Only the creator may save, whatever the mode. A reviewer gets an error even
                    // while the state is editable.
                    bool esIniciador = conc.UsuarioCrea == usuarioActual;

                    if (!esIniciador)
                        throw new ApplicationException("Solo el usuario que inició la concertación puede guardar cambios.");

                    bool evaluadorForm = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    bool evaluadoForm = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    // Formalized is judged against the caller's own role. An evaluator who already
                    // set AcuerdoEvaluador to "S" can no longer save, even if the evaluated
                    // employee has not agreed yet.
                    bool yaFormalizo =
                        (modo == "EVALUADOR" && evaluadorForm) ||
                        (modo == "EVALUADO" && evaluadoForm);

                    if (yaFormalizo)
                        throw new ApplicationException("No puede guardar cambios porque usted ya formalizó la concertación.");
                }

                // Blank JSON gives empty lists. These pass the draft rules, so an empty save is
                // accepted.
                var lab = ParseLaborales(req.jsonLab);
                var comp = ParseComportamentales(req.jsonComp);

                // Draft rules cap the weight total at 100 rather than requiring exactly 100. Any
                // rule break throws ApplicationException, which the catch returns as ok=false with
                // its text.
                ValidarReglasFrontBorrador(lab, comp);

                // Rows without a code are new and are sent as CodCompromisoLab 0. A missing weight
                // is sent as 0, although the draft validation above already rejects a missing
                // weight.
                var listaLab = lab.Select(x => new EvaluacionCompromisoLabItem
                {
                    CodCompromisoLab = x.codCompromisoLab ?? 0,
                    CodConcertacion = conc.CodConcertacion,
                    CodMeta = x.codMeta,
                    Compromiso = x.compromiso,
                    Peso = x.peso ?? 0,
                    Orden = x.orden
                }).ToList();

                var listaComp = comp.Select(x => new EvaluacionCompetenciaCompItem
                {
                    CodCompetencia = x.codCompetencia ?? 0,
                    CodConcertacion = conc.CodConcertacion,
                    CodAtributo = x.codAtr,
                    Observacion = x.observacion,
                    Orden = x.orden
                }).ToList();

                // The save uses a second process instance. conc still holds the state read in the
                // first block, so the RE check below uses the state from before the save.
                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    concPrc.GuardarDetalleBorrador(
                        conc.CodConcertacion,
                        listaLab,
                        listaComp,
                        req.codEvaluacion,
                        req.codEmpleado,
                        req.secuencia
                    );

                    // Only in state RE, and only when the client sent change text, is that text
                    // appended to the adjustment log, tagged with the caller's mode and the action
                    // GUARDAR.
                    if (string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase) &&
                        !string.IsNullOrWhiteSpace(req.detalleCambios))
                    {
                        concPrc.AnexarDetalleCambioAjuste(
                            conc.CodConcertacion,
                            req.detalleCambios,
                            modo,
                            "GUARDAR"
                        );
                    }
                }

                // The response lists are rebuilt from the items passed to GuardarDetalleBorrador
                // and ordered by Orden with null as 0, so the client receives the saved set in
                // display order.
                var vmLabDespues = listaLab
                    .OrderBy(x => x.Orden ?? 0)
                    .Select(x => new CompromisoLaboralDto
                    {
                        codCompromisoLab = x.CodCompromisoLab,
                        codMeta = x.CodMeta,
                        compromiso = x.Compromiso,
                        peso = x.Peso,
                        orden = x.Orden
                    })
                    .ToList();

                var vmCompDespues = listaComp
                    .OrderBy(x => x.Orden ?? 0)
                    .Select(x => new CompetenciaComportamentalDto
                    {
                        codCompetencia = x.CodCompetencia,
                        codAtr = x.CodAtributo,
                        observacion = x.Observacion,
                        orden = x.Orden
                    })
                    .ToList();

                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                return Json(new
                {
                    ok = true,
                    mensaje = "Guardado exitoso.",
                    jsonLab = serializer.Serialize(vmLabDespues),
                    jsonComp = serializer.Serialize(vmCompDespues)
                });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                // Any exception other than ApplicationException, including malformed JSON from the
                // serializer, is reported with a fixed generic message, and its details are not
                // sent to the client.
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al guardar." });
            }
        }

        /// <summary>
        /// Deletes one commitment or competency row from a concertation. It applies the same mode,
        /// state, initiator and not-yet-formalized checks as GuardarCompromisos before calling
        /// EliminarDetalle in the process class.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarDetalle(
            decimal codEvaluacion,
            decimal codEmpleado,
            decimal secuencia,
            string seccion,
            decimal codigo)
        {
            try
            {
                var modo = ModoUsuarioAdmTempProv();
                if (modo != "EVALUADOR" && modo != "EVALUADO")
                    throw new ApplicationException("No tiene permisos para eliminar registros de la concertación.");

                EvaluacionConcertacionItem conc;

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    conc = concPrc.ObtenerOCrear(codEvaluacion, codEmpleado, secuencia);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    if (!string.Equals(conc.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya no permite eliminar registros.");
                    }

                    var usuarioActual = Motor.Certificado.Usuario;

                    bool esIniciador = conc.UsuarioCrea == usuarioActual;

                    if (!esIniciador)
                        throw new ApplicationException("Solo el usuario que inició la concertación puede eliminar registros.");

                    bool evaluadorYaFormalizo = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    bool evaluadoYaFormalizo = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

                    bool yaFormalizoActual =
                        (modo == "EVALUADOR" && evaluadorYaFormalizo) ||
                        (modo == "EVALUADO" && evaluadoYaFormalizo);

                    if (yaFormalizoActual)
                        throw new ApplicationException("No puede eliminar registros porque usted ya formalizó la concertación.");

                    // seccion is passed through unchanged once it is non-blank. Which values name
                    // a section is decided inside EliminarDetalle.
                    if (string.IsNullOrWhiteSpace(seccion))
                        throw new ApplicationException("Debe indicar la sección del registro a eliminar.");

                    // Codes of 0 or below are refused, because unsaved rows are sent with code 0
                    // and have nothing stored to delete.
                    if (codigo <= 0)
                        throw new ApplicationException("Debe indicar un registro válido para eliminar.");

                    concPrc.EliminarDetalle(codEvaluacion, codEmpleado, secuencia, seccion, codigo);
                }

                return Json(new { ok = true, mensaje = "Registro eliminado." });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al eliminar." });
            }
        }

        /// <summary>
        /// Confirms the concertation. Only the evaluator may call it, only in an editable state,
        /// and only once both agreement flags are "S". The posted lists must meet the stricter
        /// concertation rules; they are saved as final detail, optionally logged as an RE change,
        /// and then Confirmar is called.
        /// </summary>
        [HttpPost]
        public JsonResult Concertar(GuardarCompromisosRequest req)
        {
            try
            {
                var modo = ModoUsuarioAdmTempProv();
                // The mode check comes before the null check on req, so an evaluated employee is
                // refused even when nothing was posted.
                if (modo != "EVALUADOR")
                    throw new ApplicationException("No tiene permisos para realizar la concertación definitiva.");

                if (req == null)
                    throw new ApplicationException("No se recibió la información de la concertación.");

                EvaluacionConcertacionItem conc;

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    conc = concPrc.ObtenerOCrear(req.codEvaluacion, req.codEmpleado, req.secuencia);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    if (!string.Equals(conc.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya no se puede concertar nuevamente.");
                    }

                    bool evaluadorYaFormalizo = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    bool evaluadoYaFormalizo = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

                    // Both parties must have formalized. For example, AcuerdoEvaluador "S" with
                    // AcuerdoEvaluado null is refused.
                    if (!evaluadorYaFormalizo || !evaluadoYaFormalizo)
                        throw new ApplicationException("Solo se puede concertar cuando evaluador y evaluado hayan formalizado el acuerdo.");

                    if (string.Equals(conc.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(conc.EstadoFlujo, "AP", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya fue confirmada previamente.");
                    }
                }

                var lab = ParseLaborales(req.jsonLab);
                var comp = ParseComportamentales(req.jsonComp);

                // Requires 3 to 5 rows in each section and weights summing exactly to 100, besides
                // every draft rule.
                ValidarReglasFrontConcertacion(lab, comp);

                var listaLab = lab.Select(x => new EvaluacionCompromisoLabItem
                {
                    CodCompromisoLab = x.codCompromisoLab ?? 0,
                    CodConcertacion = conc.CodConcertacion,
                    CodMeta = x.codMeta,
                    Compromiso = x.compromiso,
                    Peso = x.peso ?? 0,
                    Orden = x.orden
                }).ToList();

                var listaComp = comp.Select(x => new EvaluacionCompetenciaCompItem
                {
                    CodCompetencia = x.codCompetencia ?? 0,
                    CodConcertacion = conc.CodConcertacion,
                    CodAtributo = x.codAtr,
                    Observacion = x.observacion,
                    Orden = x.orden
                }).ToList();

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    // Order matters: the detail is saved and the RE change text appended before
                    // Confirmar runs, all on the same process instance.
                    concPrc.GuardarDetalleConcertacion(
                        conc.CodConcertacion,
                        listaLab,
                        listaComp
                    );

                    if (string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase) &&
                        !string.IsNullOrWhiteSpace(req.detalleCambios))
                    {
                        concPrc.AnexarDetalleCambioAjuste(
                            conc.CodConcertacion,
                            req.detalleCambios,
                            modo,
                            "CONCERTAR"
                        );
                    }

                    concPrc.Confirmar(
                        conc.CodConcertacion,
                        req.codEvaluacion,
                        req.codEmpleado,
                        req.secuencia
                    );
                }

                return Json(new { ok = true, mensaje = "Concertación confirmada." });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al concertar." });
            }
        }

        /// <summary>
        /// Records the reviewer's rejection of the initiator's agreement. It needs a reason code
        /// above 0, a non-blank observation, an editable state, a caller who is not the creator, a
        /// caller who has not formalized, and a counterpart who has. The rejection and change text
        /// go to RechazarAcuerdo in the process class with the caller's mode.
        /// </summary>
        [HttpPost]
        public JsonResult RechazarAcuerdo(RechazarConcertacionRequest req)
        {
            try
            {
                var modo = ModoUsuarioAdmTempProv();
                if (modo != "EVALUADOR" && modo != "EVALUADO")
                    throw new ApplicationException("No tiene permisos para rechazar el acuerdo de concertación.");

                if (req == null)
                    throw new ApplicationException("No se recibió la información del rechazo.");

                // Input is checked before any database read, so a missing code, reason or
                // observation is reported without loading the record.
                if (req.codConcertacion <= 0)
                    throw new ApplicationException("No se encontró la concertación.");

                if (req.codMotivo <= 0)
                    throw new ApplicationException("Debe seleccionar el motivo del ajuste.");

                if (string.IsNullOrWhiteSpace(req.observacion))
                    throw new ApplicationException("Debe ingresar la observación del ajuste.");

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    // The record is found by its own code here rather than by the evaluation,
                    // employee and sequence triple.
                    var conc = concPrc.SeleccionarPorCodigo(req.codConcertacion);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    if (!string.Equals(conc.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya no permite registrar rechazo.");
                    }

                    var usuarioActual = Motor.Certificado.Usuario;

                    bool esIniciador = conc.UsuarioCrea == usuarioActual;
                    bool esRevisor = !esIniciador;

                    // Only someone other than the creator may reject, so an initiator can never
                    // reject their own proposal.
                    if (!esRevisor)
                        throw new ApplicationException("Solo la contraparte que revisa la concertación puede rechazarla.");

                    var evaluadorActualForm = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    var evaluadoActualForm = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

                    bool yaFormalizoActual =
                        (modo == "EVALUADOR" && evaluadorActualForm) ||
                        (modo == "EVALUADO" && evaluadoActualForm);

                    if (yaFormalizoActual)
                        throw new ApplicationException("No puede rechazar la concertación porque usted ya formalizó.");

                    bool contraparteYaFormalizo =
                        (modo == "EVALUADOR" && evaluadoActualForm) ||
                        (modo == "EVALUADO" && evaluadorActualForm);

                    // Rejection is only possible once the other party has agreed. For example, an
                    // evaluated reviewer can reject after AcuerdoEvaluador becomes "S".
                    if (!contraparteYaFormalizo)
                        throw new ApplicationException("Solo puede rechazar cuando el usuario iniciador ya haya formalizado la concertación.");

                    bool ambosFormalizados = evaluadorActualForm && evaluadoActualForm;

                    if (ambosFormalizados)
                        throw new ApplicationException("No puede rechazar la concertación porque ambas partes ya registraron su acuerdo.");

                    concPrc.RechazarAcuerdo(
                        req.codConcertacion,
                        req.codMotivo,
                        req.observacion,
                        req.detalleCambios,
                        modo
                    );
                }

                return Json(new
                {
                    ok = true,
                    mensaje = "El rechazo fue registrado correctamente. La concertación quedó habilitada nuevamente para modificación."
                });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al registrar el ajuste." });
            }
        }

        /// <summary>
        /// Stores the caller's filing number once the concertation is agreed. Both flags must be
        /// "S", or the state must be CO or AP. Each role may file only once, and the value goes to
        /// GuardarRadicado in the process class with the caller's mode.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarRadicado(decimal codConcertacion, string radicado)
        {
            try
            {
                var modo = ModoUsuarioAdmTempProv();
                if (modo != "EVALUADOR" && modo != "EVALUADO")
                    throw new ApplicationException("No tiene permisos para registrar el radicado.");

                if (codConcertacion <= 0)
                    throw new ApplicationException("No se encontró la concertación.");

                // The number is trimmed before the blank check, so input made only of spaces is
                // refused and stored values never carry surrounding spaces.
                radicado = (radicado ?? string.Empty).Trim();

                if (string.IsNullOrWhiteSpace(radicado))
                    throw new ApplicationException("Debe ingresar el número de radicado.");

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    var conc = concPrc.SeleccionarPorCodigo(codConcertacion);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    bool evaluadorForm = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    bool evaluadoForm = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

                    // Either agreement by both parties or state CO or AP is enough. Unlike the
                    // edit actions, there is no BO, DE or RE state check here.
                    if (!(evaluadorForm && evaluadoForm) &&
                        !string.Equals(conc.EstadoFlujo, "CO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "AP", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("El radicado solo se puede registrar cuando evaluador y evaluado estén de acuerdo.");
                    }

                    // The existing number is checked for the caller's own role only. An evaluator
                    // can still file when only the evaluated employee has filed.
                    if (modo == "EVALUADOR" && !string.IsNullOrWhiteSpace(conc.RadicadoEvaluador))
                        throw new ApplicationException("El evaluador ya registró el radicado y no puede modificarlo nuevamente.");

                    if (modo == "EVALUADO" && !string.IsNullOrWhiteSpace(conc.RadicadoEvaluado))
                        throw new ApplicationException("El evaluado ya registró el radicado y no puede modificarlo nuevamente.");

                    concPrc.GuardarRadicado(codConcertacion, radicado, modo);
                }

                return Json(new
                {
                    ok = true,
                    mensaje = "Radicado guardado correctamente."
                });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Records the caller's agreement. It requires an editable state and a caller who has not
        /// yet formalized. The initiator must agree first and the reviewer second. On success,
        /// MarcarAcuerdo in the process class records the mode.
        /// </summary>
        [HttpPost]
        public JsonResult MarcarAcuerdo(decimal codConcertacion)
        {
            try
            {
                var modo = ModoUsuarioAdmTempProv();
                if (modo != "EVALUADOR" && modo != "EVALUADO")
                    throw new ApplicationException("No tiene permisos para marcar el acuerdo de concertación.");

                if (codConcertacion <= 0)
                    throw new ApplicationException("No se encontró la concertación.");

                using (var concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    var conc = concPrc.SeleccionarPorCodigo(codConcertacion);
                    if (conc == null)
                        throw new ApplicationException("No se encontró la concertación.");

                    if (!string.Equals(conc.EstadoFlujo, "BO", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "DE", StringComparison.OrdinalIgnoreCase) &&
                        !string.Equals(conc.EstadoFlujo, "RE", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new ApplicationException("La concertación ya no permite registrar acuerdo.");
                    }

                    var usuarioActual = Motor.Certificado.Usuario;

                    bool esIniciador = conc.UsuarioCrea == usuarioActual;
                    bool esRevisor = !esIniciador;

                    bool evaluadorForm = string.Equals(conc.AcuerdoEvaluador ?? "N", "S", StringComparison.OrdinalIgnoreCase);
                    bool evaluadoForm = string.Equals(conc.AcuerdoEvaluado ?? "N", "S", StringComparison.OrdinalIgnoreCase);

                    bool yaFormalizoActual =
                        (modo == "EVALUADOR" && evaluadorForm) ||
                        (modo == "EVALUADO" && evaluadoForm);

                    if (yaFormalizoActual)
                        throw new ApplicationException("Usted ya formalizó la concertación.");

                    bool contraparteYaFormalizo =
                        (modo == "EVALUADOR" && evaluadoForm) ||
                        (modo == "EVALUADO" && evaluadorForm);

                    // Order of agreement: the initiator may mark only while the counterpart has
                    // not, and the reviewer only after the counterpart has. Example: an evaluator
                    // starts the concertation and marks, so AcuerdoEvaluador becomes "S"; the
                    // evaluated reviewer then marks, and both flags are "S", which enables
                    // Concertar.
                    if (esIniciador)
                    {
                        if (contraparteYaFormalizo)
                            throw new ApplicationException("No puede formalizar nuevamente porque la contraparte ya registró su acuerdo.");
                    }
                    else if (esRevisor)
                    {
                        if (!contraparteYaFormalizo)
                            throw new ApplicationException("Solo puede formalizar cuando el usuario iniciador ya haya formalizado la concertación.");
                    }

                    concPrc.MarcarAcuerdo(codConcertacion, modo);
                }

                return Json(new { ok = true, mensaje = "Acuerdo registrado correctamente." });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al registrar el acuerdo." });
            }
        }

        /// <summary>
        /// Partial view with the evaluated employee's general data. It has no mode check and no try
        /// block.
        /// </summary>
        [HttpGet]
        public PartialViewResult InfoGeneralEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var info = CargarInfoGeneralEvaluado(codEvaluacion, codEmpleado, secuencia);
            return PartialView("_InfoGeneralEvaluado", info);
        }

        #endregion

        /// <summary>
        /// Loads the evaluated employee's general data for the page and the partial. A null result
        /// becomes an empty EvaluadoInfoGeneralEL, so callers can read its properties without a
        /// null check.
        /// </summary>
        private EvaluadoInfoGeneralEL CargarInfoGeneralEvaluado(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            using (EvaluacionAdmProvisionalELPrc prc = new EvaluacionAdmProvisionalELPrc(Motor))
            {
                var info = prc.CargarDatosEvaluado(codEvaluacion, codEmpleado, secuencia);
                return info ?? new EvaluadoInfoGeneralEL();
            }
        }

        // Catálogos CONCERTACION
        private List<EOProceso.MetaItem> CargarMetasPorDependencia(string codDependencia)
        {
            // Returns the process result as it is, which may be null. ConcertarCompromisos
            // replaces a null with an empty list.
            using (EOProceso.MetaPrc proc = new EOProceso.MetaPrc(Motor))
            {
                    return proc.SeleccionarMetasPorDependencia(codDependencia);
            }
        }

        private void CargarAtributosPorGrupo(out DataTable itemsComportamental)
        {
            // Two settings are read through Motor.LeerConfiguracion with "10" and "11" as second
            // arguments and converted to decimal, so a non-numeric setting throws FormatException.
            // The first value is passed as the group code to SeleccionarAtributosPorGrupo.
            decimal comportamental = Convert.ToDecimal(Motor.LeerConfiguracion(9438, "10"));
            decimal itemManual = Convert.ToDecimal(Motor.LeerConfiguracion(9439, "11"));

            using (EOProceso.AtributoPrc proc = new EOProceso.AtributoPrc(Motor))
            {
                itemsComportamental = proc.SeleccionarAtributosPorGrupo(comportamental);
            }
        }

        /// <summary>
        /// Builds dropdown items from any DataTable using the given column names. A null table
        /// gives an empty list, and a missing column throws ArgumentException.
        /// </summary>
        private List<SelectListItem> DataTableToSelectList(DataTable dt, string valueField, string textField)
        {
            var lista = new List<SelectListItem>();
            if (dt == null) return lista;

            foreach (DataRow r in dt.Rows)
            {
                lista.Add(new SelectListItem
                {
                    Value = r[valueField].ToString(),
                    Text = r[textField].ToString()
                });
            }

            return lista;
        }

        /// <summary>
        /// Deserializes the commitment rows sent by the client. Blank input and a null result both
        /// give an empty list. Malformed JSON makes JavaScriptSerializer throw, which the calling
        /// actions report through their generic error message.
        /// </summary>
        private List<CompromisoLaboralDto> ParseLaborales(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new List<CompromisoLaboralDto>();
            var ser = new System.Web.Script.Serialization.JavaScriptSerializer();
            return ser.Deserialize<List<CompromisoLaboralDto>>(json) ?? new List<CompromisoLaboralDto>();
        }

        /// <summary>
        /// Same handling as ParseLaborales, but for the competency rows.
        /// </summary>
        private List<CompetenciaComportamentalDto> ParseComportamentales(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new List<CompetenciaComportamentalDto>();
            var ser = new System.Web.Script.Serialization.JavaScriptSerializer();
            return ser.Deserialize<List<CompetenciaComportamentalDto>>(json) ?? new List<CompetenciaComportamentalDto>();
        }

        /// <summary>
        /// Draft rules, shared by GuardarCompromisos and, through ValidarReglasFrontConcertacion,
        /// by Concertar. Every commitment needs a goal, text and a weight above 0 and at most 100.
        /// The weight total may not exceed 100, and orders may not repeat. Every competency needs
        /// an attribute, attributes may not repeat, and their orders may not repeat. Empty lists
        /// pass.
        /// </summary>
        private void ValidarReglasFrontBorrador(List<CompromisoLaboralDto> lab, List<CompetenciaComportamentalDto> comp)
        {
            foreach (var x in lab)
            {
                if (x.codMeta <= 0)
                    throw new ApplicationException("Compromisos Laborales: debe seleccionar una meta en todos los registros.");

                if (string.IsNullOrWhiteSpace(x.compromiso))
                    throw new ApplicationException("Compromisos Laborales: debe diligenciar el compromiso en todos los registros.");

                if (!x.peso.HasValue || x.peso.Value <= 0 || x.peso.Value > 100)
                    throw new ApplicationException("Compromisos Laborales: el peso debe estar entre 1 y 100.");
            }

            // The cap applies to the total. For example, weights 50, 30 and 30 pass the per-row
            // check but sum to 110 and are refused.
            decimal totalPesos = lab.Sum(x => x.peso ?? 0);
            if (totalPesos > 100m)
                throw new ApplicationException("La suma de los pesos en Compromisos Laborales no puede superar 100%.");

            // Only rows with an order count, so two rows without one are accepted. Orders 1, 2 and
            // 2 give 3 values and 2 distinct ones and are refused.
            var ordenLab = lab.Where(x => x.orden.HasValue).Select(x => x.orden.Value).ToList();
            if (ordenLab.Count != ordenLab.Distinct().Count())
                throw new ApplicationException("Compromisos Laborales: no se permite repetir el orden.");

            foreach (var x in comp)
            {
                if (x.codAtr <= 0)
                    throw new ApplicationException("Competencias Comportamentales: debe seleccionar un atributo en todos los registros.");
            }

            // Duplicate attributes are found by comparing the count with the distinct count. For
            // example, attributes 7, 9 and 7 give 3 against 2.
            var atrCods = comp.Select(x => x.codAtr).ToList();
            if (atrCods.Count != atrCods.Distinct().Count())
                throw new ApplicationException("Competencias Comportamentales: no se permite repetir el atributo.");

            var ordenComp = comp.Where(x => x.orden.HasValue).Select(x => x.orden.Value).ToList();
            if (ordenComp.Count != ordenComp.Distinct().Count())
                throw new ApplicationException("Competencias Comportamentales: no se permite repetir el orden.");
        }

        /// <summary>
        /// Stricter rules for final confirmation. Each section must hold 3 to 5 rows, every draft
        /// rule must hold, and the weights must sum to exactly 100.
        /// </summary>
        private void ValidarReglasFrontConcertacion(List<CompromisoLaboralDto> lab, List<CompetenciaComportamentalDto> comp)
        {
            if (lab.Count < 3 || lab.Count > 5)
                throw new ApplicationException("Compromisos Laborales: debe registrar mínimo 3 y máximo 5.");

            if (comp.Count < 3 || comp.Count > 5)
                throw new ApplicationException("Competencias Comportamentales: debe registrar mínimo 3 y máximo 5.");

            // The draft rules run first, so a total above 100 gets the draft message. Only totals
            // below 100 reach the exact-sum check; for example 40, 30 and 20 give 90 and are
            // refused here.
            ValidarReglasFrontBorrador(lab, comp);

            decimal totalPesos = lab.Sum(x => x.peso ?? 0);
            if (totalPesos != 100m)
                throw new ApplicationException("La suma de los pesos en Compromisos Laborales debe ser 100%.");
        }

        // =========================================================
        #region EVIDENCIAS EL
        // =========================================================

        [HttpGet]
        public ActionResult EvidenciasCompromisos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // Renders the evidence page for a concertation. It loads the active evidence with a
            // per-row ownership flag, the commitments and competencies that evidence can refer to,
            // and the evidence types. It also reads the allowed file extensions from the same
            // setting that ValidarArchivoEvidencia checks. Failures render an empty view model
            // with the messages.
            try
            {
                ViewBag.CodEvaluacion = codEvaluacion;
                ViewBag.CodEmpleado = codEmpleado;
                ViewBag.Secuencia = secuencia;

                var info = CargarInfoGeneralEvaluado(codEvaluacion, codEmpleado, secuencia);

                List<EvidenciaDto> evidencias;
                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    // esPropietario compares the creator with the current user in the same way as
                    // ValidarPropietarioEvidencia, so the client can offer edit and delete only
                    // where the server will allow them.
                    evidencias = evidPrc.SeleccionarActivas(codEvaluacion, codEmpleado, secuencia)
                        .Select(x => new EvidenciaDto
                        {
                            codEvidencia = x.CodEvidencia,
                            tipoRegistro = x.TipoRegistro,
                            codCompromisoLab = x.CodCompromisoLab,
                            codCompetencia = x.CodCompetencia,
                            codEvidenciaTipo = x.CodEvidenciaTipo,
                            ubicacion = x.Ubicacion,
                            evidencia = x.Evidencia,
                            nombreArchivo = x.NombreArchivo,
                            tieneArchivo = !string.IsNullOrWhiteSpace(x.NombreArchivo),
                            codUsuarioCrea = x.UsuarioCreacion,
                            esPropietario = x.UsuarioCreacion == Motor.Certificado.Usuario
                        })
                        .ToList();
                }

                List<OpcionItem> compromisos;
                List<OpcionItem> competencias;

                using (EvaluacionConcertacionPrc concPrc = new EvaluacionConcertacionPrc(Motor))
                {
                    DataTable dtComp = concPrc.SeleccionarCompromisosParaEvidencia(codEvaluacion, codEmpleado, secuencia);

                    // These result columns are read by upper-case names. Commitment text is cut to
                    // 100 characters for the list, and FullText keeps the whole text.
                    compromisos = dtComp.AsEnumerable()
                        .Select(r => new OpcionItem
                        {
                            Value = r["CODCOMPROMISOLAB"].ToString(),
                            Text = AcortarTexto(Convert.ToString(r["COMPROMISO"]), 100),
                            FullText = Convert.ToString(r["COMPROMISO"])
                        })
                        .ToList();

                    DataTable dtComps = concPrc.SeleccionarCompetenciasParaEvidencia(codEvaluacion, codEmpleado, secuencia);

                    competencias = dtComps.AsEnumerable()
                        .Select(r => new OpcionItem
                        {
                            Value = r["CODCOMPETENCIA"].ToString(),
                            Text = AcortarTexto(Convert.ToString(r["ATRIBUTO"]), 100),
                            FullText = Convert.ToString(r["ATRIBUTO"])
                        })
                        .ToList();
                }

                List<OpcionItem> tiposEvidencia;

                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    // The type table comes with its text and value column names through out
                    // parameters, which are passed on to DataTableToOpcionList.
                    DataTable dt = evidPrc.SeleccionarEvidenciaTipo(out string textField, out string valueField);
                    tiposEvidencia = DataTableToOpcionList(dt, valueField, textField);
                }

                var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();

                var vm = new EvidenciasCompromisosVM
                {
                    InfoGeneral = info,
                    Compromisos = compromisos,
                    Competencias = competencias,
                    TiposEvidencia = tiposEvidencia,
                    JsonEvidencias = serializer.Serialize(evidencias),
                    PuedeEditar = true,
                    ExtensionesPermitidas = Motor.LeerConfiguracion(9450, ".pdf")
                };

                // A placeholder with an empty value is added at index 0 of each list after the
                // view model is built.
                vm.Compromisos.Insert(0, new OpcionItem { Value = "", Text = "Seleccione..." });
                vm.Competencias.Insert(0, new OpcionItem { Value = "", Text = "Seleccione..." });
                vm.TiposEvidencia.Insert(0, new OpcionItem { Value = "", Text = "Seleccione..." });

                return View(vm);
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(new EvidenciasCompromisosVM());
        }

        /// <summary>
        /// Creates or updates an evidence record. The request is validated first. An existing code
        /// (above 0) also requires that the current user created it; a missing or 0 code means a
        /// new record and skips that check. The response carries item.CodEvidencia as read after
        /// Guardar returns.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarEvidencia(GuardarEvidenciaRequest req)
        {
            try
            {
                if (req == null)
                    throw new ApplicationException("No se recibió información de la evidencia.");

                // Validation comes before the ownership query, so malformed requests are rejected
                // without a database read.
                ValidarReglasFrontEvidencia(req);

                decimal codEvidencia;

                if (req.codEvidencia.HasValue && req.codEvidencia.Value > 0)
                    ValidarPropietarioEvidencia(req.codEvidencia.Value);

                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    // A null codEvidencia is stored as 0, the same value that skips the ownership
                    // check above.
                    EvaluacionEvidencia2Item item = new EvaluacionEvidencia2Item
                    {
                        CodEvidencia = req.codEvidencia ?? 0,
                        CodEvaluacion = req.codEvaluacion,
                        CodEmpleado = req.codEmpleado,
                        Secuencia = req.secuencia,
                        TipoRegistro = req.tipoRegistro,
                        CodCompromisoLab = req.codCompromisoLab,
                        CodCompetencia = req.codCompetencia,
                        CodEvidenciaTipo = req.codEvidenciaTipo,
                        Ubicacion = req.ubicacion,
                        Evidencia = req.evidencia
                    };

                    evidPrc.Guardar(item);
                    codEvidencia = item.CodEvidencia;
                }

                return Json(new
                {
                    ok = true,
                    mensaje = "Evidencia guardada correctamente.",
                    codEvidencia = codEvidencia
                });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al guardar la evidencia." });
            }
        }

        /// <summary>
        /// Removes an evidence record the current user created. The removal goes through Historizar
        /// in the process class, with the evaluation, employee and sequence passed along.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarEvidencia(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                ValidarPropietarioEvidencia(codEvidencia);

                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    evidPrc.Historizar(codEvidencia, codEvaluacion, codEmpleado, secuencia);
                }

                return Json(new { ok = true, mensaje = "Evidencia eliminada." });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al eliminar la evidencia." });
            }
        }

        /// <summary>
        /// Returns the active evidence as JSON data for the client to reload its table. It uses the
        /// same mapping and ownership flag as EvidenciasCompromisos, and JSON GET is allowed.
        /// </summary>
        [HttpGet]
        public JsonResult ObtenerEvidencias(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                List<EvidenciaDto> data;
                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    data = evidPrc.SeleccionarActivas(codEvaluacion, codEmpleado, secuencia)
                        .Select(x => new EvidenciaDto
                        {
                            codEvidencia = x.CodEvidencia,
                            tipoRegistro = x.TipoRegistro,
                            codCompromisoLab = x.CodCompromisoLab,
                            codCompetencia = x.CodCompetencia,
                            codEvidenciaTipo = x.CodEvidenciaTipo,
                            ubicacion = x.Ubicacion,
                            evidencia = x.Evidencia,
                            nombreArchivo = x.NombreArchivo,
                            tieneArchivo = !string.IsNullOrWhiteSpace(x.NombreArchivo),
                            codUsuarioCrea = x.UsuarioCreacion,
                            esPropietario = x.UsuarioCreacion == Motor.Certificado.Usuario
                        })
                        .ToList();
                }

                return Json(new { ok = true, data = data }, JsonRequestBehavior.AllowGet);
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al consultar las evidencias." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Attaches a file to an evidence record. The caller must own the evidence; only the first
        /// uploaded file is used; the file must pass ValidarArchivoEvidencia. Its bytes, client
        /// file name and content type then go to GuardarArchivo in the process class.
        /// </summary>
        [HttpPost]
        public JsonResult SubirArchivoEvidencia(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                ValidarPropietarioEvidencia(codEvidencia);

                if (Request.Files == null || Request.Files.Count == 0)
                    throw new ApplicationException("Debe seleccionar un archivo.");

                HttpPostedFileBase archivo = Request.Files[0];
                if (archivo == null || archivo.ContentLength <= 0)
                    throw new ApplicationException("El archivo seleccionado no es válido.");

                // Size and extension are checked before the stream is read, so the upload copied
                // into memory below is at most 10 MB.
                ValidarArchivoEvidencia(archivo);

                byte[] bytes;
                using (var ms = new MemoryStream())
                {
                    archivo.InputStream.CopyTo(ms);
                    bytes = ms.ToArray();
                }

                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    // Path.GetFileName keeps only the last part of the name the client sent. For
                    // example, "C:\docs\acta.pdf" is stored as "acta.pdf".
                    evidPrc.GuardarArchivo(
                        codEvidencia,
                        codEvaluacion,
                        codEmpleado,
                        secuencia,
                        Path.GetFileName(archivo.FileName),
                        bytes,
                        archivo.ContentType
                    );
                }

                return Json(new
                {
                    ok = true,
                    mensaje = "Archivo cargado correctamente.",
                    nombreArchivo = Path.GetFileName(archivo.FileName)
                });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al cargar el archivo." });
            }
        }

        /// <summary>
        /// Sends an evidence file. The record is loaded first because the permission check needs
        /// its employee code: SIN_PERMISO is refused, and an evaluated employee may only download
        /// evidence of their own employee code. Errors push a message and redirect to FiltroEL.
        /// </summary>
        [HttpGet]
        public ActionResult DescargarArchivoEvidencia(decimal codEvidencia)
        {
            try
            {
                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    var item = evidPrc.SeleccionarPorCodigo(codEvidencia);

                    if (item == null)
                        throw new ApplicationException("No se encontró la evidencia.");

                    string modoDescarga = ModoUsuarioAdmTempProv();
                    if (modoDescarga == "SIN_PERMISO" ||
                        (modoDescarga == "EVALUADO" && item.CodEmpleado != Convert.ToDecimal(Motor.Certificado.Usuario)))
                        throw new ApplicationException("No tiene permisos para descargar esta evidencia.");

                    if (item.Archivo == null || item.Archivo.Length == 0)
                        throw new ApplicationException("La evidencia no tiene archivo adjunto.");

                    // A blank stored name defaults to "archivo", and a blank content type to
                    // application/octet-stream. File with a download name sends the bytes as an
                    // attachment with that name.
                    string nombreArchivo = string.IsNullOrWhiteSpace(item.NombreArchivo) ? "archivo" : item.NombreArchivo;
                    string contentType = string.IsNullOrWhiteSpace(item.ContentType) ? "application/octet-stream" : item.ContentType;

                    return File(item.Archivo, contentType, nombreArchivo);
                }
            }
            catch (ApplicationException exApp)
            {
                Mensajes.Agregar(exApp.Message);
                MostrarMensajes(Mensajes);
                return RedirectToAction("FiltroEL");
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
                return RedirectToAction("FiltroEL");
            }
        }

        /// <summary>
        /// Removes the file from an evidence record the current user created. The record stays, and
        /// ObtenerEvidencias will then report tieneArchivo as false when NombreArchivo is blank.
        /// </summary>
        [HttpPost]
        public JsonResult EliminarArchivoEvidencia(decimal codEvidencia, decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            try
            {
                ValidarPropietarioEvidencia(codEvidencia);

                using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
                {
                    evidPrc.EliminarArchivo(codEvidencia, codEvaluacion, codEmpleado, secuencia);
                }

                return Json(new { ok = true, mensaje = "Archivo eliminado correctamente." });
            }
            catch (ApplicationException ex)
            {
                return Json(new { ok = false, mensaje = ex.Message });
            }
            catch
            {
                return Json(new { ok = false, mensaje = "Ocurrió un error inesperado al eliminar el archivo." });
            }
        }

        /// <summary>
        /// Checks an uploaded file. It needs a non-empty body, a name of 1 to 255 characters after
        /// the path is dropped, a size of at most 10 * 1024 * 1024 = 10,485,760 bytes, and an
        /// extension from the configured list.
        /// </summary>
        private void ValidarArchivoEvidencia(HttpPostedFileBase archivo)
        {
            if (archivo == null || archivo.ContentLength <= 0)
                throw new ApplicationException("Debe seleccionar un archivo válido.");

            string nombreArchivo = Path.GetFileName(archivo.FileName);

            if (string.IsNullOrWhiteSpace(nombreArchivo))
                throw new ApplicationException("El archivo no tiene un nombre válido.");

            if (nombreArchivo.Length > 255)
                throw new ApplicationException("El nombre del archivo no puede superar 255 caracteres.");

            if (archivo.ContentLength > 10 * 1024 * 1024)
                throw new ApplicationException("El archivo no puede superar 10 MB.");

            // The extension is compared in lower case with its dot. For example, "Informe.PDF"
            // gives ".pdf", while a name without an extension gives an empty string, which matches
            // no list entry.
            string extension = Path.GetExtension(nombreArchivo)?.ToLowerInvariant();

            // The list is read from setting 9450 with ".pdf" as the second argument, and a blank
            // result is replaced with ".pdf".
            string extensionesPermitidasConfiguradas = Motor.LeerConfiguracion(9450, ".pdf");

            if (string.IsNullOrWhiteSpace(extensionesPermitidasConfiguradas))
                extensionesPermitidasConfiguradas = ".pdf";

            // Commas and semicolons both separate entries, and each entry is trimmed and
            // lower-cased. For example, ".pdf; .DOCX" gives ".pdf" and ".docx".
            List<string> extensionesPermitidas = extensionesPermitidasConfiguradas
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim().ToLowerInvariant())
                .ToList();

            if (!extensionesPermitidas.Contains(extension))
            {
                throw new ApplicationException(
                    "El tipo de archivo no es permitido. Extensiones permitidas: " + string.Join(", ", extensionesPermitidas));
            }
        }

        /// <summary>
        /// Checks an evidence request before saving. The type must be L or C. Type L needs a
        /// commitment and no competency, and type C needs a competency and no commitment. An
        /// evidence type above 0 is required, and location and description must be non-blank and at
        /// most 500 characters after trimming.
        /// </summary>
        private void ValidarReglasFrontEvidencia(GuardarEvidenciaRequest req)
        {
            // The type is compared trimmed and upper-cased. For example, " l " counts as "L", and
            // a null value becomes empty and is refused.
            string tipo = (req.tipoRegistro ?? string.Empty).Trim().ToUpperInvariant();

            if (tipo != "L" && tipo != "C")
                throw new ApplicationException("Debe seleccionar un tipo de registro válido.");

            if (tipo == "L")
            {
                if (!req.codCompromisoLab.HasValue || req.codCompromisoLab.Value <= 0)
                    throw new ApplicationException("Debe seleccionar el compromiso laboral.");

                if (req.codCompetencia.HasValue && req.codCompetencia.Value > 0)
                    throw new ApplicationException("Para evidencias laborales no debe seleccionar competencia comportamental.");
            }

            if (tipo == "C")
            {
                if (!req.codCompetencia.HasValue || req.codCompetencia.Value <= 0)
                    throw new ApplicationException("Debe seleccionar la competencia comportamental.");

                if (req.codCompromisoLab.HasValue && req.codCompromisoLab.Value > 0)
                    throw new ApplicationException("Para evidencias comportamentales no debe seleccionar compromiso laboral.");
            }

            if (req.codEvidenciaTipo <= 0)
                throw new ApplicationException("Debe seleccionar el tipo de evidencia.");

            if (string.IsNullOrWhiteSpace(req.ubicacion))
                throw new ApplicationException("Debe ingresar la ubicación de la evidencia.");

            // The length limit is measured after trimming, so surrounding spaces do not count
            // toward the 500 characters.
            if (req.ubicacion.Trim().Length > 500)
                throw new ApplicationException("La ubicación no puede superar los 500 caracteres.");

            if (string.IsNullOrWhiteSpace(req.evidencia))
                throw new ApplicationException("Debe ingresar la descripción de la evidencia.");

            if (req.evidencia.Trim().Length > 500)
                throw new ApplicationException("La descripción de la evidencia no puede superar los 500 caracteres.");
        }

        /// <summary>
        /// Builds OpcionItem entries from a DataTable using column names chosen by the caller,
        /// usually the names returned through out parameters by the process classes. A null table
        /// gives an empty list, and FullText is left unset.
        /// </summary>
        private List<OpcionItem> DataTableToOpcionList(DataTable dt, string valueField, string textField)
        {
            List<OpcionItem> lista = new List<OpcionItem>();

            if (dt == null) return lista;

            foreach (DataRow r in dt.Rows)
            {
                lista.Add(new OpcionItem
                {
                    Value = r[valueField].ToString(),
                    Text = r[textField].ToString()
                });
            }

            return lista;
        }

        /// <summary>
        /// Shortens text for lists. Null or blank text gives an empty string. The rest is trimmed,
        /// and anything longer than max is cut to max characters plus "...". For example, 130
        /// characters with max 100 give 103 characters.
        /// </summary>
        private string AcortarTexto(string texto, int max)
        {
            if (string.IsNullOrWhiteSpace(texto)) return string.Empty;

            texto = texto.Trim();
            return texto.Length <= max ? texto : texto.Substring(0, max) + "...";
        }

        /// <summary>
        /// Throws unless the evidence exists and its UsuarioCreacion equals the current user,
        /// compared as text. Used before updating, deleting, uploading or removing a file.
        /// </summary>
        private void ValidarPropietarioEvidencia(decimal codEvidencia)
        {
            var usuarioActual = Motor.Certificado.Usuario;

            using (EvaluacionEvidencia2Prc evidPrc = new EvaluacionEvidencia2Prc(Motor))
            {
                var item = evidPrc.SeleccionarPorCodigo(codEvidencia);

                if (item == null)
                    throw new ApplicationException("No se encontró la evidencia.");

                if (item.UsuarioCreacion != usuarioActual)
                    throw new ApplicationException("Solo se permite modificar o eliminar evidencias registradas por el mismo usuario.");
            }
        }

        #endregion
        // =========================================================

        private string ModoUsuarioAdmTempProv()
        {
            // Resolves the caller's effective role. The mode stored in Session wins when its
            // matching flag is still set. Otherwise a user with exactly one flag gets that role,
            // and everyone else gets SIN_PERMISO. The stored value is trimmed and upper-cased
            // before comparison.
            var modoSel = Convert.ToString(Session["ModoAdmTempProvSeleccionado"] ?? string.Empty).Trim().ToUpperInvariant();

            if (modoSel == "EVALUADOR" && EsEvaluadorAdmTempProv)
                return "EVALUADOR";

            if (modoSel == "EVALUADO" && EsEvaluadoAdmTempProv)
                return "EVALUADO";

            // Compatibilidad hacia atrás si entran directo sin modo
            if (EsEvaluadorAdmTempProv && !EsEvaluadoAdmTempProv)
                return "EVALUADOR";

            if (EsEvaluadoAdmTempProv && !EsEvaluadorAdmTempProv)
                return "EVALUADO";

            // Reached when neither flag is set, or when both are set and no valid mode was chosen
            // through SeleccionarModoEL.
            return "SIN_PERMISO";
        }

    }
}
