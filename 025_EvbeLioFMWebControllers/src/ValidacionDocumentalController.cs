/*
 * Serves the review screens for cesantías requests: a filter page, two entry actions that turn a
 * prestación code into its newest process record and redirect by benefit type, and three GET/POST
 * screen pairs (definitivas, parciales vivienda, parciales educación) that load, edit, accept,
 * return, approve or reject a request. Every action opens short-lived Prc objects over the shared
 * Motor inside using blocks. Before rendering, each action fills ViewBag lists through the
 * CargarLista helpers, because ViewBag lasts only one request. The entry actions pass OP, produced
 * by Motor.Seguridad.Encriptar. Each GET screen re-encrypts "EDITAR" and compares it with OP to
 * set ESEDITAR, which the POST later uses to decide where an error sends the user. The remaining
 * actions return partial views or JSON with Resultado 1 on success and 0 plus Error on failure,
 * for beneficiaries, document observations, age, validations and suspension flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;

using EvbeLio.FM.Proceso;
using EvbeLio.PE.Proceso;

using EVROLIN.HG.BD;
using System.Data;
using BeneficiarioPrestacion_M = FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;

namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Relies on Motor, Mensajes, MostrarMensajes, DataSourceASelectList, Mensaje and
    /// ConfigurarBotones from its base class. It declares no fields of its own, so state between
    /// requests travels only in route values, TempData, posted models or the data behind the Prc
    /// classes.
    /// </summary>
    public class ValidacionDocumentalController: FMBaseController
    {

        /// <summary>
        /// Runs before every action of this controller, including the JSON and partial-view
        /// endpoints, so each response gets the same button configuration.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            // Called after base.OnActionExecuting so the base setup is already in place; the five
            // positional flags keep whatever meaning ConfigurarBotones gives them.
            base.ConfigurarBotones(true, false, false, true, false);
        }

        /// <summary>
        /// Shows the empty filter form with its four dropdowns loaded.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            CargarListaEstadoSolicitud();
            CargarListaTipoSolicitante();
            CargarListaAlertaTerminos();

            // Independent of the three lists above; all four must be in ViewBag before the view
            // renders.
            CargarListaTipoConsulta();
            return View(new FiltroViewModel());
        }

        /// <summary>
        /// Re-runs the filter with the posted criteria. The dropdowns are loaded again first
        /// because ViewBag does not survive between requests. The same filtro instance handed to
        /// CargarFiltro is the one returned to the view, so the posted values stay on screen after
        /// both success and failure.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(FiltroViewModel filtro)
        {
            try
            {
                CargarListaEstadoSolicitud();
                CargarListaTipoSolicitante();
                CargarListaAlertaTerminos();

                CargarListaTipoConsulta();

                // The Prc is disposed as soon as CargarFiltro returns, before the view is
                // rendered.
                using (ValidacionDocumentalPrc validacionDocumentalPrc = new ValidacionDocumentalPrc(Motor))
                {
                    // Cargar la grilla filtrada
                    validacionDocumentalPrc.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException Aex)
            {
                // An ApplicationException is shown as an informational message through Mensajes,
                // and any other exception goes to MostrarMensajes(ex). Neither path rethrows, so
                // the form is always rendered again.
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// Método para manejar las solicitudes de cesantias
        /// </summary>
        /// <param name="codPrestacionEconomica"></param>
        [HttpGet]
        public ActionResult SolicitudCesantias(decimal codPrestacionEconomica)
        {
            // Entry point for working on a request in edit mode. From a prestación code it finds
            // the newest process record and reads the prestación's type and state. It then
            // redirects to the screen for that type with codProcesoPrestacion, an S/N
            // final-approval flag and an encrypted EDITAR token. It renders no view itself.
            List<ProcesoPrestacion_MPE> listaProcesosPrestacion;
            decimal codProcesoPrestacion;
            PrestacionEconomica_MPE prestacionEconomica;
            EnumTipoPrestacion tipoPrestacion;
            string esAprobacionFinal;
            string OP;

            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    // Se consulta el Proceso de Prestación y el último que retorne es el que se aproba
                    listaProcesosPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);
                    // The newest record is the one with the highest CODPROCESOPRESTACION: for
                    // codes 9, 15 and 12 the ordering gives 9, 12, 15 and LastOrDefault picks 15.
                    // An empty list yields null.
                    ProcesoPrestacion_MPE ultimoProceso = listaProcesosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    // With no process record there is nothing to open, so the user goes back to
                    // the filter with an informational message.
                    if (ultimoProceso == null)
                    {
                        Mensajes.Agregar("No se encontró el proceso de la prestación", null, ExcepcionTipo.Informacion);
                        MostrarMensajes(Mensajes);
                        // IDMM is read back from TempData and formaPago is fixed to "I"; every
                        // redirect to Filtro in this controller uses these same two route values.
                        return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], formaPago = "I" });
                    }
                    codProcesoPrestacion = ultimoProceso.CODPROCESOPRESTACION;

                    // The prestación supplies both the benefit type used by the switch and the
                    // state used for the final-approval flag.
                    prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                    tipoPrestacion = (EnumTipoPrestacion)prestacionEconomica.CODTIPOPRESTACION;

                    // Becomes "S" only when the state is EnProcesoAprobacion, ConceptoMedico or
                    // AprobacionJefe; any other state, SolicitudCargada included, gives "N". The
                    // target screen copies this value into ViewBag.EsAprobacionFinal.
                    esAprobacionFinal = prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.EnProcesoAprobacion ||
                        prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.ConceptoMedico ||
                        prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.AprobacionJefe
                        ? "S" : "N";

                    // The target screen recomputes Encriptar("EDITAR") and sets ESEDITAR true only
                    // when the result equals this value, so both sides depend on the same
                    // Motor.Seguridad call giving the same output for the same input.
                    OP = Motor.Seguridad.Encriptar("EDITAR");

                    // Seven benefit types map to three screens: two to definitivas, four to
                    // parciales vivienda and one to parciales educación. Route values are passed
                    // as anonymous-object members, so their names must match the target action's
                    // parameter names.
                    switch (tipoPrestacion)
                    {
                        case EnumTipoPrestacion.CesantiasDefinitivas:
                        case EnumTipoPrestacion.CesantiasPagoDirectoTrabajador:
                            return RedirectToAction("SolicitudCesantiasDefinitivas", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        case EnumTipoPrestacion.CesantiasParcialesVivienda:
                        case EnumTipoPrestacion.CesantiasParcialesConstruccion:
                        case EnumTipoPrestacion.CesantiasParcialesLiberacionGravamen:
                        case EnumTipoPrestacion.CesantiasParcialesMejorasVivienda:
                            return RedirectToAction("SolicitudCesantiasParcialesVivienda", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        case EnumTipoPrestacion.CesantiasParcialesEducacion:
                            return RedirectToAction("SolicitudCesantiasParcialesEducacion", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        default:
                            // Any other benefit type throws NotSupportedException, which this
                            // action does not catch.
                            throw new NotSupportedException();
                    }
                }
            }
        }

        /// <summary>
        /// Read-only counterpart of SolicitudCesantias. It resolves the newest process record the
        /// same way but sends a CONSULTAR token, so the target screen opens with ESEDITAR false. A
        /// request still in SolicitudCargada state whose tramite is not CrearSolicitud is sent to
        /// the edit entry instead.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacionEconomica)
        {
            List<ProcesoPrestacion_MPE> listaProcesosPrestacion;
            decimal codProcesoPrestacion;
            PrestacionEconomica_MPE prestacionEconomica;
            EnumTipoPrestacion tipoPrestacion;
            bool esAprobacionFinal;
            string OP;

            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    // Se consulta el Proceso de Prestación y el último que retorne es el que se aproba
                    listaProcesosPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);
                    // Same selection as in SolicitudCesantias: the highest CODPROCESOPRESTACION
                    // wins, and an empty list returns the user to the filter.
                    ProcesoPrestacion_MPE ultimoProceso = listaProcesosPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    if (ultimoProceso == null)
                    {
                        Mensajes.Agregar("No se encontró el proceso de la prestación", null, ExcepcionTipo.Informacion);
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], formaPago = "I" });
                    }
                    codProcesoPrestacion = ultimoProceso.CODPROCESOPRESTACION;

                    prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                    // Both conditions must hold. A SolicitudCargada request from the
                    // CrearSolicitud tramite stays in consult mode, while one in the same state
                    // from any other tramite goes to SolicitudCesantias and gets the EDITAR token.
                    if (prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.SolicitudCargada
                        && prestacionEconomica.CODTIPOTRAMITE != (decimal)EnumTipoTramite.CrearSolicitud)
                    {
                        return RedirectToAction("SolicitudCesantias", new
                        {
                            codPrestacionEconomica
                        });
                    }

                    tipoPrestacion = (EnumTipoPrestacion)prestacionEconomica.CODTIPOPRESTACION;
                    // This is a bool, unlike the "S"/"N" string in SolicitudCesantias. As a route
                    // value it reaches the target's string parameter as "False", so
                    // ViewBag.EsAprobacionFinal is neither "S" nor "N" unless the Desistir check
                    // there overrides it.
                    esAprobacionFinal = false;
                    // Any OP other than the encrypted EDITAR value leaves ESEDITAR false on the
                    // target screen.
                    OP = Motor.Seguridad.Encriptar("CONSULTAR");

                    switch (tipoPrestacion)
                    {
                        // Cesantías definitivas
                        case EnumTipoPrestacion.CesantiasDefinitivas:
                        case EnumTipoPrestacion.CesantiasPagoDirectoTrabajador:
                            return RedirectToAction("SolicitudCesantiasDefinitivas", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        // Cesantías Parciales Vivienda
                        case EnumTipoPrestacion.CesantiasParcialesVivienda:
                        case EnumTipoPrestacion.CesantiasParcialesConstruccion:
                        case EnumTipoPrestacion.CesantiasParcialesLiberacionGravamen:
                        case EnumTipoPrestacion.CesantiasParcialesMejorasVivienda:
                            return RedirectToAction("SolicitudCesantiasParcialesVivienda", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        // Cesantías Parciales Educación
                        case EnumTipoPrestacion.CesantiasParcialesEducacion:
                            return RedirectToAction("SolicitudCesantiasParcialesEducacion", new
                            {
                                codProcesoPrestacion,
                                esAprobacionFinal,
                                OP
                            });

                        default:
                            // Unmapped types throw NotSupportedException here as well, uncaught.
                            throw new NotSupportedException();
                    }
                }
            }
        }

        #region Solicitud Cesantías Definitivas

        /// <summary>
        /// Método para manejar las solicitudes de cesantias definitivas
        /// </summary>
        public ActionResult SolicitudCesantiasDefinitivas(decimal codProcesoPrestacion, string esAprobacionFinal, string OP)
        {
            // Starts from an empty model, so if loading fails the view still receives a non-null
            // model along with the error messages.
            SolicitudPrestacionCesantiasViewModel solicitud = new SolicitudPrestacionCesantiasViewModel();

            // Set before the try, so the flag reaches the view even when loading fails; the
            // Desistir check below may later overwrite it with "S".
            ViewBag.EsAprobacionFinal = esAprobacionFinal;

            try
            {
                // These are the same five lists the POST reloads before its own processing, and
                // the view reads them from ViewBag.
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // The loaded model replaces the empty one. Its CODPRESTACIONECONOMICA is the
                    // key for the lookup that follows.
                    solicitud = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasDefinitivas(codProcesoPrestacion, false);

                    // ESEDITAR is true only when OP matches the encrypted "EDITAR" token sent by
                    // SolicitudCesantias; the CONSULTAR token from Consultar gives false.
                    solicitud.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;

                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitud.CODPRESTACIONECONOMICA);

                        // When the prestación is not found, the desist fields keep the values the
                        // loaded model already had.
                        if (prestacionEconomica != null)
                        {
                            // A null desisting user is stored as an empty string; FECHADESISTE is
                            // copied as it is.
                            solicitud.USUARIODESISTE = prestacionEconomica.USUARIODESISTE ?? String.Empty;
                            solicitud.FECHADESISTE = prestacionEconomica.FECHADESISTE;

                            // A desisted request always opens with EsAprobacionFinal "S", whatever
                            // value the entry action sent.
                            if (prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                ViewBag.EsAprobacionFinal = "S";
                        }
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                // Informational messages and unexpected errors both appear on the same view, which
                // still renders with whatever model was assigned before the failure.
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitud);
        }

        /// <summary>
        /// Manejo de la solicitud de cesantias definitivas
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasDefinitivas(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias,
            string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            // Handles every button of the definitivas screen. aceptar or devolver run the ACCHWSOL
            // state-effect check. editar, aprobar or rechazar look up the prestación and either
            // run the ACCHWAPR check or, for a desisted request, update its state first. Then
            // editar saves and returns to the referring page, while the other buttons go through
            // AprobarSolicitudPrestacionCesantias and redirect.
            try
            {
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // If the state-effect check throws, control jumps to the catch blocks and
                    // neither the save nor the approval below runs. When no button string has
                    // content, both branches are skipped and the code goes straight to the
                    // approval call with all-empty button values.
                    if (!String.IsNullOrEmpty(aceptar) || !String.IsNullOrEmpty(devolver))
                    {
                        // CHWSOL: En Solicitud Web
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWSOL", true);
                    }
                    else if (!String.IsNullOrEmpty(editar) || !String.IsNullOrEmpty(aprobar) || !String.IsNullOrEmpty(rechazar))
                    {
                        // CHWAPR: En Aprobación de Solicitud en CHW
                        using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                        {
                            // The stored state, not the posted model, decides between the ACCHWAPR
                            // check and the desist update.
                            PrestacionEconomica_MPE prestacionEconomica_MPE = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                            if (prestacionEconomica_MPE != null)
                            {
                                // Desisted requests skip this check and get their state updated in
                                // the else branch instead.
                                if (prestacionEconomica_MPE.CODESTADOPRESTACION != (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                {
                                    // CHWAPR: En Aprobación de Solicitud en CHW
                                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWAPR", true);
                                }
                                else
                                {
                                    using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                                    {
                                        // Se consulta el Proceso de Prestación y el que retorna de estado 1 es el que se aproba
                                        List<ProcesoPrestacion_MPE> listaProcesosPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                                        // The first step with CODESTADOPASO 1 is taken. When none
                                        // exists, or the list is empty, CODPROCESOPRESTACION keeps
                                        // the value posted with the form.
                                        if (listaProcesosPrestacion.Count > 0)
                                        {
                                            ProcesoPrestacion_MPE procesoPrestacion = listaProcesosPrestacion.FirstOrDefault(x => x.CODESTADOPASO == 1);
                                            if (procesoPrestacion != null)
                                                solicitudPrestacionCesantias.CODPROCESOPRESTACION = procesoPrestacion.CODPROCESOPRESTACION;
                                        }
                                        // Runs for a desisted request even when no matching step
                                        // was found, using whatever CODPROCESOPRESTACION the model
                                        // holds at that point.
                                        solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                                    } // procesoPrestacionPrc
                                } // else
                            } // prestacionEconomica_MPE != null
                        } // prestacionEconomicaPrc
                    } // else

                    // editar returns from inside this block, so
                    // AprobarSolicitudPrestacionCesantias never runs for an edit; any desist state
                    // update above has already happened by then.
                    if (!String.IsNullOrEmpty(editar))
                    {
                        // Editar Beneficiarios Para Cesantias Definitivas
                        solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, true);

                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        // Returns to the URL in the request's Referer header rather than to a
                        // fixed action.
                        return Redirect(Request.UrlReferrer.ToString());
                    }

                    // Receives all four button strings so it can tell which action was chosen;
                    // editar is not among them because that path has already returned.
                    solicitudPrestacionCesantiasPrc.AprobarSolicitudPrestacionCesantias(solicitudPrestacionCesantias,
                        aceptar, devolver, aprobar, rechazar);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // aprobar and rechazar leave this screen for the GestionarPrestacionUC page;
                    // aceptar, devolver and the no-button case return to the filter.
                    if (!String.IsNullOrWhiteSpace(aprobar) || !String.IsNullOrWhiteSpace(rechazar))
                    {
                        // Builds an absolute address from the current request: the scheme, "://",
                        // the authority (host and port), the application root from
                        // Url.Content("~") and a Default.aspx query carrying IdMenu, IdControl and
                        // the request's code, for example CodPrestacionEconomica=123 for
                        // prestación 123.
                        return Redirect(String.Format("{0}://{1}{2}{3}",
                            Request.Url.Scheme,
                            Request.Url.Authority,
                            Url.Content("~"),
                            String.Format("Default.aspx?IdMenu={0}&IdControl={1}&CodPrestacionEconomica={2}",
                                "PEDCGL",
                                "PE/GestionarPrestacionUC",
                                solicitudPrestacionCesantias.CODPRESTACIONECONOMICA)));
                    }
                    else
                    {
                        // Back to the filter with the same IDMM and formaPago route values used by
                        // the other redirects.
                        return RedirectToAction("Filtro", new
                        {
                            IDMM = TempData["IDMM"],
                            formaPago = "I"
                        });
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);

                // Errors do not re-render this view. ESEDITAR, as posted with the form, picks the
                // re-entry action: true goes back through SolicitudCesantias in edit mode, and
                // false goes through Consultar. Both of them recompute the process record and the
                // token.
                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
            catch (Exception ex)
            {
                // Same routing as for ApplicationException, but the message is shown through
                // MostrarMensajes(ex) instead of the Mensajes collection.
                MostrarMensajes(ex);

                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
        }

        #endregion

        #region Solicitud Cesantías Educación

        /// <summary>
        /// GET screen for partial cesantías for education. It follows the same steps as the
        /// definitivas screen and differs only in using CargarSolicitudCesantiasParcialesEducacion
        /// to load the model.
        /// </summary>
        public ActionResult SolicitudCesantiasParcialesEducacion(decimal codProcesoPrestacion, string esAprobacionFinal, string OP)
        {
            SolicitudPrestacionCesantiasViewModel solicitud = new SolicitudPrestacionCesantiasViewModel();

            // Assigned before loading so the view gets it even on failure; overwritten with "S"
            // below for desisted requests.
            ViewBag.EsAprobacionFinal = esAprobacionFinal;

            try
            {
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    solicitud = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasParcialesEducacion(codProcesoPrestacion, false);

                    // Edit mode depends only on OP matching the encrypted EDITAR token.
                    solicitud.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;

                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitud.CODPRESTACIONECONOMICA);

                        if (prestacionEconomica != null)
                        {
                            solicitud.USUARIODESISTE = prestacionEconomica.USUARIODESISTE ?? String.Empty;
                            solicitud.FECHADESISTE = prestacionEconomica.FECHADESISTE;

                            // A Desistir state forces the final-approval flag to "S" regardless of
                            // the route value.
                            if (prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                ViewBag.EsAprobacionFinal = "S";
                        }
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                // Both catch paths leave the view to render with the empty or partly loaded model.
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitud);
        }

        /// <summary>
        /// Returns the add/edit form for an education beneficiary as a partial view. The view name
        /// is "_BeneficiarioEducacion" plus formulario, so the default "1" gives
        /// "_BeneficiarioEducacion1". Without codBeneficiarioSolicitud the form gets a new empty
        /// BeneficiarioEducacion; with one, the stored beneficiary is loaded for editing.
        /// </summary>
        public ActionResult AdicionarBeneficiario(decimal codTipoPrestacion = 0, string formulario = "1", decimal? codBeneficiarioSolicitud = null)
        {
            BeneficiarioEducacion editar = new BeneficiarioEducacion();

            // codTipoPrestacion filters the document-type and kinship lists; the default 0 makes
            // both helpers fall back to their general lists.
            CargarListaTipoDocumentoBeneficiario(codTipoPrestacion, true);
            CargarListaTipoParentesco(true, codTipoPrestacion);

            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaCiudad(true);

            // Only null means a new beneficiary; any value, including 0, triggers a lookup.
            if (codBeneficiarioSolicitud != null)
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    editar = solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion((decimal)codBeneficiarioSolicitud);
                }
            }

            return PartialView("_BeneficiarioEducacion" + formulario, editar);
        }

        /// <summary>
        /// Saves a beneficiary posted from the partial form after the ACCHWAPR check on its
        /// prestación; if the check throws, the save is skipped. The JSON reply is Resultado 1, or
        /// Resultado 0 with the exception message.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(BeneficiarioEducacion beneficiarioEducacion)
        {
            try
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // CHWAPR: En Aprobación de Solicitud en CHW
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, beneficiarioEducacion.CODPRESTACIONECONOMICA, "ACCHWAPR", true);

                    // Runs only after the state-effect check has returned normally.
                    solicitudPrestacionCesantiasPrc.GuardarBeneficiarioEducacion(beneficiarioEducacion);
                }

                return Json(new { Resultado = 1 });
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                });
            }
        }

        /// <summary>
        /// Reports whether the prestación has a beneficiary that passes
        /// ValidarBeneficiarioSoloDocente, along with that beneficiary's code, name and
        /// identification type. Resultado 1 means the call ran; Experiencia carries the bool result
        /// as 1 or 0.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarBeneficiarioSoloDocente(decimal codPrestacionEconomica, decimal codTipoDocumentoSeleccionado)
        {
            try
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    decimal codBeneficiarioSolicitud;
                    string nombreCompleto;
                    string tipoIdentificacion;

                    bool resultado;

                    // A positive document type selects the overload that takes it; 0 or a negative
                    // value uses the overload without it. The C# compiler requires both overloads
                    // to assign the three out values.
                    if (codTipoDocumentoSeleccionado > 0)
                        resultado = solicitudPrestacionCesantiasPrc.ValidarBeneficiarioSoloDocente(
                            codPrestacionEconomica, codTipoDocumentoSeleccionado, out codBeneficiarioSolicitud, out nombreCompleto, out tipoIdentificacion);
                    else
                        resultado = solicitudPrestacionCesantiasPrc.ValidarBeneficiarioSoloDocente(
                            codPrestacionEconomica, out codBeneficiarioSolicitud, out nombreCompleto, out tipoIdentificacion);

                    // The out values are serialized under their variable names even when
                    // Experiencia is 0. AllowGet is needed because this is a GET action, and MVC
                    // refuses to return JSON to GET requests without it.
                    return Json(new
                    {
                        Resultado = 1,
                        Experiencia = resultado ? 1 : 0,
                        codBeneficiarioSolicitud,
                        nombreCompleto,
                        tipoIdentificacion
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Turns the exception into error text with
                // UtilHGPrc.ObtenerCadenaMensajeException, unlike the ex.Message used by most
                // other JSON actions here.
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Json(new
                {
                    Resultado = 0,
                    Error = mensajeError
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same flow as the definitivas POST. The button strings choose between the state-effect
        /// check and the desist update. editar then saves and returns to the referrer, and the
        /// other buttons go through AprobarSolicitudPrestacionCesantias before redirecting.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasParcialesEducacion(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias,
            string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // The state-effect check runs before any write; when it throws, the catch
                    // blocks below redirect and nothing is saved.
                    if (!String.IsNullOrEmpty(aceptar) || !String.IsNullOrEmpty(devolver))
                    {
                        // CHWSOL: En Solicitud Web
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWSOL", true);
                    }
                    else if (!String.IsNullOrEmpty(editar) || !String.IsNullOrEmpty(aprobar) || !String.IsNullOrEmpty(rechazar))
                    {
                        // CHWAPR: En Aprobación de Solicitud en CHW
                        using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                        {
                            PrestacionEconomica_MPE prestacionEconomica_MPE = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                            if (prestacionEconomica_MPE != null)
                            {
                                // The prestación's stored state, not the posted one, decides
                                // between the ACCHWAPR check and the desist update.
                                if (prestacionEconomica_MPE.CODESTADOPRESTACION != (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                {
                                    // CHWAPR: En Aprobación de Solicitud en CHW
                                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWAPR", true);
                                }
                                else
                                {
                                    using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                                    {
                                        // Se consulta el Proceso de Prestación y el que retorna de estado 1 es el que se aproba
                                        List<ProcesoPrestacion_MPE> listaProcesosPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                                        // If no process record has CODESTADOPASO 1, the posted
                                        // CODPROCESOPRESTACION is kept, and
                                        // ActualizarEstadoPrestacion still runs with it.
                                        if (listaProcesosPrestacion.Count > 0)
                                        {
                                            ProcesoPrestacion_MPE procesoPrestacion = listaProcesosPrestacion.FirstOrDefault(x => x.CODESTADOPASO == 1);
                                            if (procesoPrestacion != null)
                                                solicitudPrestacionCesantias.CODPROCESOPRESTACION = procesoPrestacion.CODPROCESOPRESTACION;
                                        }
                                        solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                                    } // procesoPrestacionPrc
                                } // else
                            } // prestacionEconomica_MPE != null
                        } // prestacionEconomicaPrc
                    } // else

                    // An edit ends here after saving. The approval step below runs only for the
                    // other buttons, or when no button string has content.
                    if (!String.IsNullOrEmpty(editar))
                    {
                        // Editar Beneficiarios Para Cesantias Parciales Educación
                        solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, true);

                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes); 
                        return Redirect(Request.UrlReferrer.ToString());
                    }

                    // Called with the four non-edit button strings; which one has content tells
                    // the approval routine what to do.
                    solicitudPrestacionCesantiasPrc.AprobarSolicitudPrestacionCesantias(solicitudPrestacionCesantias,
                        aceptar, devolver, aprobar, rechazar);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);
                    
                    // Only aprobar and rechazar leave for the Default.aspx page; the other cases
                    // return to the filter.
                    if (!String.IsNullOrWhiteSpace(aprobar) || !String.IsNullOrWhiteSpace(rechazar))
                    {
                        return Redirect(String.Format("{0}://{1}{2}{3}",
                            Request.Url.Scheme,
                            Request.Url.Authority,
                            Url.Content("~"),
                            String.Format("Default.aspx?IdMenu={0}&IdControl={1}&CodPrestacionEconomica={2}",
                                "PEDCGL",
                                "PE/GestionarPrestacionUC",
                                solicitudPrestacionCesantias.CODPRESTACIONECONOMICA)));
                    }
                    else
                    {
                        return RedirectToAction("Filtro", new
                        {
                            IDMM = TempData["IDMM"],
                            formaPago = "I"
                        });
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);

                // The posted ESEDITAR picks the re-entry action after an error, which reloads the
                // request in edit or consult mode.
                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);

                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
        }

        #endregion

        #region Cesantía Parcial Vivienda

        /// <summary>
        /// GET screen for the four housing-related partial cesantías types. It matches the other
        /// two screens except that CargarSolicitudCesantiasParcialesVivienda loads the model.
        /// </summary>
        public ActionResult SolicitudCesantiasParcialesVivienda(decimal codProcesoPrestacion, string esAprobacionFinal, string OP)
        {
            SolicitudPrestacionCesantiasViewModel solicitud = new SolicitudPrestacionCesantiasViewModel();

            ViewBag.EsAprobacionFinal = esAprobacionFinal;

            try
            {
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    solicitud = solicitudPrestacionCesantiasPrc.CargarSolicitudCesantiasParcialesVivienda(codProcesoPrestacion, false);

                    // Edit mode is granted only by the encrypted EDITAR token from
                    // SolicitudCesantias.
                    solicitud.ESEDITAR = Motor.Seguridad.Encriptar("EDITAR") == OP;

                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(solicitud.CODPRESTACIONECONOMICA);

                        if (prestacionEconomica != null)
                        {
                            solicitud.USUARIODESISTE = prestacionEconomica.USUARIODESISTE ?? String.Empty;
                            solicitud.FECHADESISTE = prestacionEconomica.FECHADESISTE;

                            // A desisted request overrides the incoming flag with "S".
                            if (prestacionEconomica.CODESTADOPRESTACION == (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                ViewBag.EsAprobacionFinal = "S";
                        }
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(solicitud);
        }

        /// <summary>
        /// Handles the buttons of the housing screen in the same order of steps as the other two
        /// POST actions: first the state check or desist update, then a save for editar or the
        /// approval call for the rest, then a redirect.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudCesantiasParcialesVivienda(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias, 
            string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListaBanco(true);
                CargarListaTipoCuenta(true);
                CargarListaTipoDocumento(true);
                CargarListaTipoVivienda(true);

                CargarListaSeleccionSimple();

                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    // aceptar and devolver share the ACCHWSOL check; an exception here ends in the
                    // catch redirects.
                    if (!String.IsNullOrEmpty(aceptar) || !String.IsNullOrEmpty(devolver))
                    {
                        // CHWSOL: En Solicitud Web
                        PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWSOL", true);
                    }
                    else if (!String.IsNullOrEmpty(editar) || !String.IsNullOrEmpty(aprobar) || !String.IsNullOrEmpty(rechazar))
                    {
                        // CHWAPR: En Aprobación de Solicitud en CHW
                        using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                        {
                            PrestacionEconomica_MPE prestacionEconomica_MPE = prestacionEconomicaPrc.Seleccionar(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

                            if (prestacionEconomica_MPE != null)
                            {
                                // Reads the stored state to decide whether a desisted request
                                // needs its state updated instead of the ACCHWAPR check.
                                if(prestacionEconomica_MPE.CODESTADOPRESTACION != (decimal)EnumPrestacionEconomicaEstado.Desistir)
                                {
                                    // CHWAPR: En Aprobación de Solicitud en CHW
                                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "ACCHWAPR", true);
                                }
                                else
                                {
                                    using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                                    {
                                        // Se consulta el Proceso de Prestación y el que retorna de estado 1 es el que se aproba
                                        List<ProcesoPrestacion_MPE> listaProcesosPrestacion = procesoPrestacionPrc.SeleccionarProcesoPrestacion(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                                        // With no step in state 1, the model keeps its posted
                                        // CODPROCESOPRESTACION.
                                        if (listaProcesosPrestacion.Count > 0)
                                        {
                                            ProcesoPrestacion_MPE procesoPrestacion = listaProcesosPrestacion.FirstOrDefault(x => x.CODESTADOPASO == 1);
                                            if (procesoPrestacion != null)
                                                solicitudPrestacionCesantias.CODPROCESOPRESTACION = procesoPrestacion.CODPROCESOPRESTACION;
                                        }
                                        solicitudPrestacionCesantiasPrc.ActualizarEstadoPrestacion(solicitudPrestacionCesantias);
                                    } // procesoPrestacionPrc
                                } // else
                            } // prestacionEconomica_MPE != null
                        } // prestacionEconomicaPrc
                    } // else

                    // The save uses the whole posted model; after it the user returns to the
                    // referring page and no approval happens.
                    if (!String.IsNullOrEmpty(editar))
                    {
                        // Editar información especifica de cesantia parcial vivienda y beneficiario educación
                        solicitudPrestacionCesantiasPrc.GuardarSolicitudPrestacionCesantias(solicitudPrestacionCesantias, true);

                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.UrlReferrer.ToString());
                    }

                    // Reached for aceptar, devolver, aprobar, rechazar, or when no button string
                    // has content.
                    solicitudPrestacionCesantiasPrc.AprobarSolicitudPrestacionCesantias(solicitudPrestacionCesantias,
                        aceptar, devolver, aprobar, rechazar);

                    Mensajes.AgregarExitoso("U");
                    MostrarMensajes(Mensajes);

                    // Whitespace-only values count as empty in this test.
                    if (!String.IsNullOrWhiteSpace(aprobar) || !String.IsNullOrWhiteSpace(rechazar))
                    {
                        return Redirect(String.Format("{0}://{1}{2}{3}",
                            Request.Url.Scheme,
                            Request.Url.Authority,
                            Url.Content("~"),
                            String.Format("Default.aspx?IdMenu={0}&IdControl={1}&CodPrestacionEconomica={2}",
                                "PEDCGL",
                                "PE/GestionarPrestacionUC",
                                solicitudPrestacionCesantias.CODPRESTACIONECONOMICA)));
                    }
                    else
                    {
                        return RedirectToAction("Filtro", new
                        {
                            IDMM = TempData["IDMM"],
                            formaPago = "I"
                        });
                    }
                }
            }
            catch (ApplicationException Aex)
            {
                Mensajes.Agregar(Aex.Message, null, ExcepcionTipo.Informacion);
                MostrarMensajes(Mensajes);

                // ESEDITAR from the form decides whether the error brings the user back through
                // the edit or the consult entry.
                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);

                if (solicitudPrestacionCesantias.ESEDITAR)
                {
                    return RedirectToAction("SolicitudCesantias", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
                else
                {
                    return RedirectToAction("Consultar", new { codPrestacionEconomica = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA });
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills ViewBag.ListaEstadoSolicitud for the filter. The states are sent as a
        /// comma-separated string: with the single SolicitudCargada value it is just that number,
        /// and adding a second state would give two numbers joined by a comma.
        /// </summary>
        private void CargarListaEstadoSolicitud()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                List<decimal> listaEstado = new List<decimal>() { (decimal)EnumPrestacionEconomicaEstado.SolicitudCargada };

                LsSel lsSel = clasesGeneralesPrc.CargarListaEstadoPrestacion(string.Join(",", listaEstado), true, false);

                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaTipoSolicitante with the select item included.
        /// </summary>
        private void CargarListaTipoSolicitante()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaTipoSolicitante(true);

                ViewBag.ListaTipoSolicitante = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaAlertaTerminos with the select item included.
        /// </summary>
        private void CargarListaAlertaTerminos()
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaTerminos(true);

                ViewBag.ListaAlertaTerminos = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Builds a fresh S/N list on every call. The first entry has an empty value, so leaving
        /// the dropdown on "&lt;Seleccionar&gt;" posts an empty string rather than S or N.
        /// </summary>
        private void CargarListaSeleccionSimple()
        {
            List<SelectListItem> listaSN = new List<SelectListItem>()
            {
                new SelectListItem()
                {
                    Text = "<Seleccionar>",
                    Value = ""
                },
                new SelectListItem()
                {
                    Text = "Si",
                    Value = "S"
                },
                new SelectListItem()
                {
                    Text = "No",
                    Value = "N"
                }
            };

            ViewBag.ListaSeleccionSimple = listaSN;
        }

        /// <summary>
        /// The first argument to CargarListaTipoDocumento is always false here; only the
        /// select-item flag varies.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Writes the same ViewBag.ListaTipoDocumento key as CargarListaTipoDocumento, so whichever
        /// runs last in a request wins. A positive codTipoPrestacion uses the per-type list; 0 or
        /// less gives the same list as CargarListaTipoDocumento.
        /// </summary>
        private void CargarListaTipoDocumentoBeneficiario(decimal codTipoPrestacion, bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel;

                if (codTipoPrestacion > 0)
                    lsSel = clasesGeneralesPrc.CargarListaTipoDocumentoBeneficiario(codTipoPrestacion, false, agregarItemSeleccionar);
                else
                    lsSel = clasesGeneralesPrc.CargarListaTipoDocumento(false, agregarItemSeleccionar);

                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Each list helper opens and disposes its own ClasesGeneralesPrc, so a screen that loads
        /// five lists creates five instances.
        /// </summary>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaTipoCuenta(agregarItemSeleccionar);

                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaBanco; the flag controls whether the select item is added.
        /// </summary>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaBanco(agregarItemSeleccionar);

                ViewBag.ListaBanco = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Unlike the document, account and bank helpers, the select-item flag has no default here
        /// and must be passed.
        /// </summary>
        private void CargarListaTipoVivienda(bool agregarItemSeleccionar)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaTipoVivienda(agregarItemSeleccionar);

                ViewBag.ListaTipoVivienda = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Only CesantiasDefinitivas gets its own kinship list; every other code, including 0, uses
        /// the general one.
        /// </summary>
        private void CargarListaTipoParentesco(bool agregarItemSeleccionar, decimal codTipoPrestacion)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel;

                if(codTipoPrestacion != 0 && codTipoPrestacion == (decimal)EnumTipoPrestacion.CesantiasDefinitivas)
                    lsSel = clasesGeneralesPrc.CargarListaTipoParentescoCesantiasDefinitivas(agregarItemSeleccionar);
                else
                    lsSel = clasesGeneralesPrc.CargarListaTipoParentesco(agregarItemSeleccionar);

                ViewBag.ListaTipoParentesco = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fills ViewBag.ListaCiudad, used by the beneficiary form and the beneficiary list
        /// partial.
        /// </summary>
        private void CargarListaCiudad(bool agregarItemSeleccionar)
        {
            using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = clasesGeneralesPrc.CargarListaCiudad(agregarItemSeleccionar);

                ViewBag.ListaCiudad = DataSourceASelectList(lsSel.DataSource);
            }
        }

        #endregion

        #region Métodos que permiten cargar las listas de la información de los beneficiarios del parcial de educación

        /// <summary>
        /// Returns the partial list of education beneficiaries for a prestación. The lists are
        /// loaded without a select item, and the kinship list follows the prestación's type. On any
        /// error the partial still renders, with an empty list and ViewBag.MensajeError set, and
        /// EsAprobacionFinal is not copied to ViewBag.
        /// </summary>
        public ActionResult CargarBeneficiariosEducacion(decimal codPrestacionEconomica, string EsAprobacionFinal)
        {
            List<BeneficiarioPrestacion_M> listaBeneficiariosEducacion = new List<BeneficiarioPrestacion_M>();

            try
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                    {
                        // The prestación is read only for its CODTIPOPRESTACION, which picks the
                        // kinship list.
                        PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);

                        CargarListaTipoDocumento();
                        CargarListaTipoParentesco(false, prestacionEconomica.CODTIPOPRESTACION);
                        CargarListaCiudad(false);

                        // Assigned last inside the try, so a failure anywhere leaves the initial
                        // empty list.
                        listaBeneficiariosEducacion = solicitudPrestacionCesantiasPrc.CargarBeneficiariosEducacion(codPrestacionEconomica);
                    }
                }

                ViewBag.EsAprobacionFinal = EsAprobacionFinal;
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }

            return PartialView("_ListaBeneficiarioEducacion", listaBeneficiariosEducacion);
        }

        /// <summary>
        /// Deletes an education beneficiary. The beneficiary is loaded first because the
        /// state-effect check needs its CODPRESTACIONECONOMICA. An unknown code raises an
        /// ApplicationException, which the catch turns into Resultado 0 with that message. If the
        /// check throws, the delete is skipped.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarBeneficiario(decimal codBeneficiarioSolicitud)
        {
            try
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    BeneficiarioEducacion beneficiario = solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud);
                    if (beneficiario == null)
                        throw new ApplicationException(String.Format("No se encontró el beneficiario con código {0}", codBeneficiarioSolicitud));
                    // CHWAPR: En Aprobación de Solicitud en CHW
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, beneficiario.CODPRESTACIONECONOMICA, "ACCHWAPR", true);

                    solicitudPrestacionCesantiasPrc.EliminarBeneficiarioEducacion(codBeneficiarioSolicitud);
                }

                return Json(new
                {
                    Resultado = 1
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Observaciones

        /// <summary>
        /// Returns the document with its observations to the _PrestacionDocumentoObs partial; on
        /// failure the partial gets an empty PrestacionDocumentoObservaciones and the error in
        /// ViewBag.MensajeError.
        /// </summary>
        public ActionResult MostrarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones prestacionDocumento = new PrestacionDocumentoObservaciones();

            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionDocumento = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoObs", prestacionDocumento);
        }

        /// <summary>
        /// Loads the same document as MostrarObservaciones but passes only its Observaciones to the
        /// detail partial.
        /// </summary>
        public ActionResult CargarObservaciones(decimal codPrestacionEconomica, decimal codTipoDocumento)
        {
            PrestacionDocumentoObservaciones prestacionDocumento = new PrestacionDocumentoObservaciones();

            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionDocumento = prestacionDocumentoPrc.CargarDocumento(codPrestacionEconomica, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }

            return PartialView("_PrestacionDocumentoObsDet", prestacionDocumento.Observaciones);
        }

        /// <summary>
        /// Inserts the posted observation and answers Resultado 1, or Resultado 0 with the
        /// exception message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservaciones(DocumentoObservacion documentoObservacion)
        {
            try
            {
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    prestacionDocumentoPrc.InsertarObservaciones(documentoObservacion);

                    return Json(new
                    {
                        Resultado = 1
                    });
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                });
            }
        }

        #endregion

        #endregion

        #region Eventos

        /// <summary>
        /// Changes a beneficiary's percentage after the ACCHWAPR check. The beneficiary is found
        /// through PrestacionEconomicaPrc.SeleccionarBeneficiario to get its prestación, whereas
        /// the delete and suspend actions use the SolicitudPrestacionCesantiasPrc lookup.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarPorcentaje(decimal codBeneficiarioSolicitud, decimal porcentaje)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    BeneficiarioEducacion beneficiario = prestacionEconomicaPrc.SeleccionarBeneficiario(codBeneficiarioSolicitud);
                    if (beneficiario == null)
                        throw new ApplicationException(String.Format("No se encontró el beneficiario con código {0}", codBeneficiarioSolicitud));
                    // CHWAPR: En Aprobación de Solicitud en CHW
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, beneficiario.CODPRESTACIONECONOMICA, "ACCHWAPR", true);

                    // Runs only when the beneficiary exists and the state-effect check returned
                    // normally.
                    prestacionEconomicaPrc.ActualizarPorcentaje(codBeneficiarioSolicitud, porcentaje);

                    return Json(new
                    {
                        Resultado = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        /// <summary>
        /// Delegates the age calculation. The returned string goes out as EdadBeneficiario and the
        /// out text as EdadTexto. fechaNacimiento is passed on as the raw string, so parsing is
        /// left to CalcularEdad.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    string textoEdad;
                    string fechaBase = prestacionEconomicaPrc.CalcularEdad(fechaNacimiento, out textoEdad);

                    return Json(new
                    {
                        Resultado = 1,
                        EdadBeneficiario = fechaBase,
                        EdadTexto = textoEdad
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #region Validaciones

        /// <summary>
        /// Success is the absence of an exception: when ValidarSolicitud returns normally the reply
        /// is Resultado 1, and any exception's message becomes Error with Resultado 0.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacionEconomica)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.ValidarSolicitud(codPrestacionEconomica);
                }

                return Json(new
                {
                    Resultado = 1
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same exception-based reporting as ValidarSolicitud, applied to ValidarAprobacion.
        /// </summary>
        public JsonResult ValidarAprobacion(decimal codPrestacionEconomica)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.ValidarAprobacion(codPrestacionEconomica);
                }

                return Json(new
                {
                    Resultado = 1
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Resultado is 1 whenever the lookup runs, and Confirmar tells whether the matrícula
        /// already exists. With Confirmar 1 the reply also carries the text Mensaje returns for
        /// CONMATINM. Resultado 0 comes only from an exception.
        /// </summary>
        public JsonResult ConfirmarSolicitudMatricula(decimal codPrestacionEconomica, string matriculaInmobiliaria)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    bool existe = prestacionEconomicaPrc.ExisteMatriculaInmobiliaria(codPrestacionEconomica, matriculaInmobiliaria);
                    if (existe)
                        return Json(new
                        {
                            Resultado = 1,
                            Confirmar = 1,
                            Mensaje = Mensaje("CONMATINM")
                        }, JsonRequestBehavior.AllowGet);

                    return Json(new
                    {
                        Resultado = 1,
                        Confirmar = 0
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Listas y Datos

        /// <summary>
        /// Builds the three fixed query-type options with values T, G and C; G is the one flagged
        /// Selected.
        /// </summary>
        private void CargarListaTipoConsulta()
        {
            using (new ClasesGeneralesPrc(Motor))
            {
                List<SelectListItem> listaTipoConsulta = new List<SelectListItem>();

                listaTipoConsulta.Add(new SelectListItem()
                {
                    Value = "T",
                    Text = "Todos"
                });

                listaTipoConsulta.Add(new SelectListItem()
                {
                    Value = "G",
                    Text = "Gestionar",
                    Selected = true
                });

                listaTipoConsulta.Add(new SelectListItem()
                {
                    Value = "C",
                    Text = "Consultar"
                });

                ViewBag.ListaTipoConsulta = listaTipoConsulta;
            }
        }

        #endregion

        #region Otros

        /// <summary>
        /// Calls RecargarPrestacionInformacion for the prestación and reports only success or
        /// failure; errors are formatted with UtilHGPrc.ObtenerCadenaMensajeException.
        /// </summary>
        [HttpGet]
        public JsonResult RecargarPrestacionInformacion(decimal codPrestacionEconomica)
        {
            try
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    prestacionEconomicaPrc.RecargarPrestacionInformacion(codPrestacionEconomica);
                    return Json(new
                    {
                        Resultado = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                return Json(new
                {
                    Resultado = 0,
                    Error = mensajeError
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sets a beneficiary's suspended value after the same lookup-then-check sequence as
        /// EliminarBeneficiario. The lookup supplies the prestación code for the ACCHWAPR check,
        /// and suspendido is passed through as received.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendido(decimal codBeneficiarioSolicitud, string suspendido)
        {
            try
            {
                using (SolicitudPrestacionCesantiasPrc solicitudPrestacionCesantiasPrc = new SolicitudPrestacionCesantiasPrc(Motor))
                {
                    BeneficiarioEducacion beneficiario = solicitudPrestacionCesantiasPrc.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud);
                    if (beneficiario == null)
                        throw new ApplicationException(String.Format("No se encontró el beneficiario con código {0}", codBeneficiarioSolicitud));
                    // CHWAPR: En Aprobación de Solicitud en CHW
                    PrestacionEconomicaPrc.ValidarEstadoEfecto(this.Motor, beneficiario.CODPRESTACIONECONOMICA, "ACCHWAPR", true);

                    solicitudPrestacionCesantiasPrc.ActualizarSuspendido(codBeneficiarioSolicitud, suspendido);
                    return Json(new
                    {
                        Resultado = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Resultado = 0,
                    Error = ex.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
