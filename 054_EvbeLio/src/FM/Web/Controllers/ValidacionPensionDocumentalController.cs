/*
 * Drives the documentary validation screens for pension claims: a filter page, three claim views
 * chosen by pension category, and partial views and JSON endpoints that edit beneficiaries and
 * private-fund history in place. SolicitudPensionIndex and Consultar take a prestación code, find
 * its latest process code, encrypt an operation literal into OP and redirect to the category view.
 * That view sets EsEditar by comparing OP with a fresh encryption of "EDITAR". Each page first
 * fills ViewBag select lists through the private Cargar* helpers, and errors are gathered in
 * Mensajes and shown through MostrarMensajes. The POST handlers check the state effect for the
 * pressed button, then save or approve. On failure they redirect back through
 * SolicitudPensionIndex or Consultar, depending on the posted EsEditar flag.
 */
using EvbeLio.FM.Web.Controllers;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;
using FiltroPensionViewModel = FendaNo.Modelo.PE.FiltroPensionViewModel;
using HistoriaFondoPrivado_M = FendaNo.Modelo.PE.HistoriaFondoPrivado_M;
using MotivoInvalidez = FendaNo.Modelo.PE.TO.MotivoInvalidez_TO;
using PensionSustitucion = FendaNo.Modelo.PE.TO.PensionSustitucion_TO;
using PrestacionInfo_MPE = FendaNo.Modelo.PE.PrestacionInfo_MPE;
using TipoPension_MPE = FendaNo.Modelo.PE.TipoPension_MPE;

namespace EvbeLio.FM.Web.Controllers
{
    /// <summary>
    /// Each action creates its own Prc objects over Motor inside using blocks and disposes them
    /// before returning. No process object outlives a request, and any state shared between actions
    /// travels in route values, TempData or the posted model.
    /// </summary>
    public class ValidacionPensionDocumentalController : EvbeLio.PE.Web.Controllers.PEBaseController
    {
        /// <summary>
        /// MVC runs this hook before every action of this controller. The base hook runs first so
        /// its setup is in place before the five button flags are applied; the same flags hold for
        /// every page here.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // The flags are positional booleans passed straight to ConfigurarBotones; changing
            // their order changes which buttons show on all of this controller's views.
            ConfigurarBotones(true, false, false, true, false);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // The loaders run in sequence. If one throws, the later ones are skipped, so some
            // ViewBag lists can be missing when the view renders.
            try
            {
                CargarListaEstadoSolicitud();
                CargarListaTipoSolicitante();
                CargarListaAlertaTerminos();
                CargarListaTipoConsulta();
                CargarListaTipoPension();
            }
            catch (ApplicationException appEx)
            {
                // Only an ApplicationException's message text is queued. Any other exception goes
                // whole to MostrarMensajes in the next catch.
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            // The GET always renders a new, empty filter model, even after a failure, so the page
            // opens with no criteria filled in.
            return View(new FiltroPensionViewModel());
        }
       /// <summary>
       /// ViewBag does not survive between requests, so the POST reloads the same five lists before
       /// filtering. The posted model is handed to CargarFiltro and then returned to the view.
       /// Whatever the process object fills on that same instance is what the page shows.
       /// </summary>
       [HttpPost]
        public ActionResult Filtro(FiltroPensionViewModel filtro)
        {
            try
            {
                CargarListaEstadoSolicitud();
                CargarListaTipoSolicitante();
                CargarListaAlertaTerminos();
                CargarListaTipoConsulta();
                CargarListaTipoPension();
                // The using block disposes the process object even when CargarFiltro throws. The
                // catch blocks below then run with the filter as it was when the error happened.
                using (var prc = new ValidacionPensionDocumentalPrc(Motor))
                {
                    prc.CargarFiltro(filtro);
                }
               
            }
            catch (ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }

            return View(filtro);
        }
        /// <summary>
        /// Metodo que carga los datos segun la categoria que tiene el tipo de pension
        /// </summary>
        /// <param name="codPrestacion">codigo de tabla prestacionpension_tpe</param>
        /// <returns>Enrutamiento al controlador segun la categoria</returns>
        [HttpGet]
        public ActionResult SolicitudPensionIndex(decimal codPrestacion)
        {
            // The result is assigned inside both using blocks and returned after them, so both
            // process objects are disposed before the redirect is sent.
            ActionResult resultado;
            using (var prcProceso = new ProcesoPrestacionPensionPrc(Motor))
            using (var prc = new PrestacionPensionPrc(Motor))
            {
                //Obtener el ultimo proceso indicado a una prestacion de pension
                var lista = prcProceso.SeleccionarProcesoPrestacion(codPrestacion);
                // Sorting by process code ascending and taking the last element picks the highest
                // code. For processes 4, 9 and 7, codProceso becomes 9.
                var codProceso = lista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;

                //Obtener el tipo de pension
                var prestacion = prc.SeleccionarPrestacionPension(codPrestacion);

                //Estados de la prestacion que corresponden a aprobacion final
                var esREST = prestacion.CODESTADOPRESTACIONPENSION == 3 ||
                             prestacion.CODESTADOPRESTACIONPENSION == 12 ||
                             prestacion.CODESTADOPRESTACIONPENSION == 17 ||
                             prestacion.CODESTADOPRESTACIONPENSION == 22 ||
                             prestacion.CODESTADOPRESTACIONPENSION == 19
                        ?"S" : "N";

                //Obtener la categoria de la pension
                var tipoPension = prc.SeleccionarTipoPension(prestacion.CODTIPOPENSION);

                // This encrypted literal travels as OP. The target views set EsEditar only when OP
                // equals Motor.Seguridad.Encriptar("EDITAR") computed again there, so both sides
                // must encrypt exactly the same literal.
                var op = Motor.Seguridad.Encriptar("EDITAR");

                // The stored category code is cast to EnumCategoriaPension, and each of the three
                // handled values has its own view action. Any other category throws
                // NotSupportedException, which nothing in this action catches.
                switch ((EnumCategoriaPension)tipoPension.CODCATEGORIAPENSION)
                {
                    case EnumCategoriaPension.VEJEZ:
                        // All three branches pass the same three route values; only the target
                        // action differs. The names must match the parameters of the GET actions
                        // below.
                        resultado = RedirectToAction("SolicitudPension", new { codProcesoPension = codProceso, esAprobacionFinal = esREST, OP = op });
                        break;
                    case EnumCategoriaPension.FALLECIDO:
                        resultado = RedirectToAction("SolicitudPensionFallecido", new { codProcesoPension = codProceso, esAprobacionFinal = esREST, OP = op });
                        break;
                    case EnumCategoriaPension.INVALIDEZ:
                        resultado = RedirectToAction("SolicitudPensionInvalidez", new { codProcesoPension = codProceso, esAprobacionFinal = esREST, OP = op });
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            return resultado;
        }

        /// <summary>
        /// Metodo que carga los datos segun la categoria que tiene el tipo de pension
        /// </summary>
        /// <param name="codPrestacion">codigo de tabla prestacionpension_tpe</param>
        /// <returns>Enrutamiento al controlador segun la categoria</returns>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            // Same routing as SolicitudPensionIndex, for read access. A prestación in state 2 is
            // sent back to the editing route instead.
            ActionResult resultado;
            using (var prcProceso = new ProcesoPrestacionPensionPrc(Motor))
            using (var prc = new PrestacionPensionPrc(Motor))
            {
                //Obtener el ultimo proceso indicado a una prestacion de pension
                var lista = prcProceso.SeleccionarProcesoPrestacion(codPrestacion);
                // Same selection as in SolicitudPensionIndex: the highest process code among the
                // prestación's processes.
                var codProceso = lista.OrderBy(x => x.CODPROCESOPRESTACIONPENSION).LastOrDefault().CODPROCESOPRESTACIONPENSION;

                //Obtener el tipo de pension
                var prestacion = prc.SeleccionarPrestacionPension(codPrestacion);

                if (prestacion.CODESTADOPRESTACIONPENSION == 2)
                {
                    // For state 2 this action only redirects. SolicitudPensionIndex then works out
                    // the approval flag and sends the encrypted "EDITAR" token.
                    resultado = RedirectToAction("SolicitudPensionIndex", new { codPrestacion });
                }
                else
                {

                    // False is sent as a bool. In the query string it becomes the text False,
                    // which never matches the "S" checks made on esAprobacionFinal in this
                    // controller.
                    var esAprobacionFinal = false;

                    //Obtener la categoria de la pension
                    var tipoPension = prc.SeleccionarTipoPension(prestacion.CODTIPOPENSION);
                    var prestacionPension = prc.SeleccionarPrestacionPension(codPrestacion);
                    var tipoTramite = (EnumTipoTramitePension)prestacionPension.CODTIPOTRAMITEPENSION;

                    // Encrypting "CONSULTAR" gives OP a value other than the encrypted "EDITAR"
                    // text the views compare against, so the opened view gets EsEditar false.
                    var op = Motor.Seguridad.Encriptar("CONSULTAR");

                    // Category routing is the same as in SolicitudPensionIndex, including the
                    // NotSupportedException for unhandled categories.
                    switch ((EnumCategoriaPension)tipoPension.CODCATEGORIAPENSION)
                    {
                        case EnumCategoriaPension.VEJEZ:
                            resultado = RedirectToAction("SolicitudPension", new { codProcesoPension = codProceso, esAprobacionFinal, OP = op });
                            break;
                        case EnumCategoriaPension.FALLECIDO:
                            resultado = RedirectToAction("SolicitudPensionFallecido", new { codProcesoPension = codProceso, esAprobacionFinal, OP = op });
                            break;
                        case EnumCategoriaPension.INVALIDEZ:
                            resultado = RedirectToAction("SolicitudPensionInvalidez", new { codProcesoPension = codProceso, esAprobacionFinal, OP = op });
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
            }
            return resultado;
        }
        /// <summary>
        /// GET view for claims in the VEJEZ category. The approval flag is put in ViewBag before
        /// the try so the view gets it even when loading fails.
        /// </summary>
        public ActionResult SolicitudPension(decimal codProcesoPension, string esAprobacionFinal, string OP)
        {
            var modelo = new SolicitudPrestacionPensionViewModel();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;
            // Accept starts enabled and is switched off only when the loaded claim carries
            // MensajeErrorRetiro.
            ViewBag.HabilitarAceptar = true;
            try
            {
                CargarListas();
                // The setting is read with default "N" and counts only when it is exactly "S", so
                // an absent setting leaves the option disabled.
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPHA_ACSUDO", "N") == "S";
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    // If this load throws, modelo stays the empty instance made above, and that
                    // empty model is what the view receives.
                    modelo = prc.CargarSolicitudPension(codProcesoPension);
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    // This runs after the claim is loaded because it needs the claim's
                    // CodTipoPension to restrict the list to that type's category.
                    CargarListaTipoPension(modelo.CodTipoPension);
                    CargarListaSubTipoPension();
                    if (!string.IsNullOrEmpty(modelo.MensajeErrorRetiro))
                    {
                        Mensajes.Agregar(modelo.MensajeErrorRetiro);
                        ViewBag.HabilitarAceptar = false;
                        MostrarMensajes(Mensajes);
                    }
                }
                
            }
            catch (ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(modelo);
        }

        /// <summary>
        /// The five string parameters carry the submit buttons; the one that is non-empty decides
        /// the flow. The state-effect check runs before any save or approval so a claim in the
        /// wrong state is rejected before anything is written.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPension(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListas();
                CargarListaTipoPension(solicitudPrestacionPension.CodTipoPension);
                CargarListaSubTipoPension();
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPHA_ACSUDO", "N") == "S";
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    // Aceptar, or devolver containing "1", is checked against effect "ACCHWSOL".
                    // If devolver contains both "1" and "2", this branch wins because it is tested
                    // first.
                    if (!string.IsNullOrEmpty(aceptar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("1")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWSOL", true);
                    }
                    else if (!string.IsNullOrEmpty(editar) || !string.IsNullOrEmpty(aprobar) || !string.IsNullOrEmpty(rechazar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("2")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWAPR", true);
                    }

                    // Editing saves the posted claim with esEditar true and returns to the
                    // referring page, so the user stays on the same claim.
                    if (!string.IsNullOrEmpty(editar))
                    {
                        prc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension, esEditar: true);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.UrlReferrer.ToString());
                    }
                    else
                    {
                        // Every other button goes to AprobarSolicitudPrestacionPension with all
                        // four values. Afterwards the user goes back to the filter with
                        // TempData["IDMM"] and MO set to "I".
                        prc.AprobarSolicitudPrestacionPension(solicitudPrestacionPension, aceptar, devolver, aprobar, rechazar);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], MO = "I" });
                    }
                }
            }
            catch (ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
                // EsEditar comes from the posted model. A request that was opened with the edit
                // token goes back through SolicitudPensionIndex, any other through Consultar, so
                // the claim is reloaded with its original access.
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
            catch (Exception e)
            {
                // Non-application exceptions follow the same redirect rule after being passed
                // whole to MostrarMensajes.
                MostrarMensajes(e);
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
        }

        /// <summary>
        /// GET view for claims in the FALLECIDO category. It follows SolicitudPension but reads its
        /// own configuration key and also loads the private-fund list.
        /// </summary>
        public ActionResult SolicitudPensionFallecido(decimal codProcesoPension, string esAprobacionFinal, string OP)
        {
            var modelo = new SolicitudPrestacionPensionViewModel();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;
            try
            {
                CargarListas();
                // This screen reads its own key, with default "N" and enabled only on "S". It can
                // be switched on separately from the other two categories.
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPFHA_ACSUDO", "N") == "S";
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    modelo = prc.CargarSolicitudPension(codProcesoPension);
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    CargarListaTipoPension(modelo.CodTipoPension);
                    CargarListaSubTipoPension();
                    CargarListaFondoPrivado(agregarItemSeleccionar: true);
                    // Pension type 7 gets the list of earlier substitution pensions not yet linked
                    // to this employee. It needs modelo.Empleado to be loaded.
                    if (modelo.CodTipoPension == 7)
                    {
                        CargarListaPensionPrevia(modelo.Empleado.CODEMPLEADO, modelo.Empleado.NUMDOCUMENTO, modelo.Empleado.CODTIPODOCUMENTO);
                    }
                    // Pension type 17 gets the list of earlier pension payments to heirs, filtered
                    // the same way. Both checks are independent, so at most one applies for a
                    // given type.
                    if (modelo.CodTipoPension == 17)
                    {
                        CargarListaPensionMesadaPrevia(modelo.Empleado.CODEMPLEADO, modelo.Empleado.NUMDOCUMENTO, modelo.Empleado.CODTIPODOCUMENTO);
                    }
                }
            }
            catch (ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(modelo);
        }

        /// <summary>
        /// POST for the FALLECIDO view. The type-dependent lists come from the posted model's
        /// CodTipoPension and Empleado, so those fields must be posted back.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPensionFallecido(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListas();
                CargarListaTipoPension(solicitudPrestacionPension.CodTipoPension);
                CargarListaSubTipoPension();
                CargarListaFondoPrivado(agregarItemSeleccionar: true);
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPFHA_ACSUDO", "N") == "S";
                if (solicitudPrestacionPension.CodTipoPension == 7)
                {
                    CargarListaPensionPrevia(solicitudPrestacionPension.Empleado.CODEMPLEADO
                                             , solicitudPrestacionPension.Empleado.NUMDOCUMENTO, solicitudPrestacionPension.Empleado.CODTIPODOCUMENTO);
                }
                if (solicitudPrestacionPension.CodTipoPension == 17)
                {
                    CargarListaPensionMesadaPrevia(solicitudPrestacionPension.Empleado.CODEMPLEADO
                                             , solicitudPrestacionPension.Empleado.NUMDOCUMENTO, solicitudPrestacionPension.Empleado.CODTIPODOCUMENTO);
                }
                
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    // Same button-to-effect mapping as SolicitudPension: aceptar or devolver "1"
                    // uses "ACCHWSOL", the rest use "ACCHWAPR".
                    if (!string.IsNullOrEmpty(aceptar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("1")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWSOL", true);
                    }
                    else if (!string.IsNullOrEmpty(editar) || !string.IsNullOrEmpty(aprobar) || !string.IsNullOrEmpty(rechazar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("2")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWAPR", true);
                    }


                    // Editing saves and returns to the referrer; every other button approves and
                    // returns to the filter.
                    if (!string.IsNullOrEmpty(editar))
                    {
                        prc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension, esEditar: true);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.UrlReferrer.ToString());
                    }
                    else
                    {
                        prc.AprobarSolicitudPrestacionPension(solicitudPrestacionPension, aceptar, devolver, aprobar, rechazar);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], MO = "I" });
                    }
                }
            }
            catch (ApplicationException appEx)
            {
                // Same error routing as SolicitudPension, keyed on the posted EsEditar flag.
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
        }

        /// <summary>
        /// GET view for claims in the INVALIDEZ category. Only the configuration key differs from
        /// SolicitudPension; no extra lists are loaded.
        /// </summary>
        public ActionResult SolicitudPensionInvalidez(decimal codProcesoPension, string esAprobacionFinal, string OP)
        {
            var modelo = new SolicitudPrestacionPensionViewModel();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;
            try
            {
                CargarListas();
                // Separate key for this category, with default "N" and enabled only on "S".
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPIHA_ACSUDO", "N") == "S";
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    modelo = prc.CargarSolicitudPension(codProcesoPension);
                    modelo.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    CargarListaTipoPension(modelo.CodTipoPension);
                    CargarListaSubTipoPension();

                }
            }
            catch (ApplicationException appEx)
            {
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(modelo);
        }

        /// <summary>
        /// POST for the INVALIDEZ view, with the same validation, save and approval flow as the
        /// other two categories.
        /// </summary>
        [HttpPost]
        public ActionResult SolicitudPensionInvalidez(SolicitudPrestacionPensionViewModel solicitudPrestacionPension, string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListas();
                CargarListaTipoPension(solicitudPrestacionPension.CodTipoPension);
                CargarListaSubTipoPension();
                ViewBag.HabilitarActualizarSuspendidoDocente = Motor.LeerConfiguracion2("PREPEN_SPIHA_ACSUDO", "N") == "S";
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                {
                   // Same button-to-effect mapping as the other POST handlers.
                   if (!string.IsNullOrEmpty(aceptar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("1")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWSOL", true);
                    }
                    else if (!string.IsNullOrEmpty(editar) || !string.IsNullOrEmpty(aprobar) || !string.IsNullOrEmpty(rechazar) || (!string.IsNullOrEmpty(devolver) && devolver.Contains("2")))
                    {
                        PrestacionPensionPrc.ValidarEstadoEfecto(Motor, solicitudPrestacionPension.CodPrestacion, "ACCHWAPR", true);
                    }

                    // Editing saves and returns to the referrer; every other button approves and
                    // returns to the filter.
                    if (!string.IsNullOrEmpty(editar))
                    {
                        prc.GuardarSolicitudPrestacionPension(solicitudPrestacionPension, esEditar: true);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return Redirect(Request.UrlReferrer.ToString());
                    }
                    else
                    {
                        prc.AprobarSolicitudPrestacionPension(solicitudPrestacionPension, aceptar, devolver, aprobar, rechazar);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], MO = "I" });
                    }
                }
            }
            catch (ApplicationException appEx)
            {
                // Errors route back by the posted EsEditar flag, as in the other POST handlers.
                Mensajes.Agregar(appEx.Message);
                MostrarMensajes(Mensajes);
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                if (solicitudPrestacionPension.EsEditar)
                    return RedirectToAction("SolicitudPensionIndex", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { codPrestacion = solicitudPrestacionPension.CodPrestacion });
            }
        }

        /// <summary>
        /// Renders the beneficiary grid as a partial view. Errors are not thrown to the caller: the
        /// message goes to ViewBag.MensajeError and the partial renders with whatever list was
        /// loaded, possibly empty.
        /// </summary>
        public ActionResult CargarPensionBeneficiarios(decimal codPrestacion, string esAprobacionFinal)
        {
            var lista = new List<PensionBeneficiario_M>();
            ViewBag.EsAprobacionFinal = esAprobacionFinal;
            try
            {
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    var prestacion = pprc.SeleccionarPrestacionPension(codPrestacion);
                    // The grid's select lists are loaded here, since a partial request does not
                    // share ViewBag with the page that contains it.
                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);
                    CargarListaCiudad();
                    // The second argument is passed as false; the list returned here is the model
                    // for the partial.
                    lista = prc.CargarPensionBeneficiarios(codPrestacion, false);
                    
                    // Inconsistencies are checked only at final approval ("S"). Any other value,
                    // including null or "False", skips the check.
                    if (esAprobacionFinal == "S")
                        prc.BeneficiarioListaValidarInconsistencias( codPrestacion, lista );
                }
            }
            catch (Exception e)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + e.Message;
            }
            return PartialView("_ListaPensionBeneficiario", lista);
        }
        /// <summary>
        /// Fills the shared "Buscar" partial for picking a city. Every parameter has a default, so
        /// a bare request uses the CodCiudad and Ciudad field names with the label "Ciudad".
        /// </summary>
        public PartialViewResult BuscarCiudadExt(
            string CampoCodigo = "CodCiudad"
            , string CampoDescripcion = "Ciudad"
            , string CodCiudad = "", string Ciudad = ""
            , string CampoEtiqueta = "Ciudad"
            , bool EsRequerido = false
            , bool CampoDescripcionHabilitado = false)
        {
            // The lookup script is built for the given code and description field names, so it
            // must use the same names as the ViewBag entries below.
            ViewBag.JsBuscar = EVROLIN.HG.Web.BuscarPPJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = CodCiudad;
            ViewBag.Descripcion = Ciudad;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            // The partial calls BuscarCiudadExtDescripcion to turn a typed code into its
            // description.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadExtDescripcion");

            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns the description as plain text. Blank or whitespace-only codes return an empty
        /// string without a lookup, and any exception also returns an empty string, so callers
        /// cannot tell an unknown code from a failure.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadExtDescripcion(string Codigo)
        {
            var resultado = string.Empty;
            try
            {
                var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                if (!string.IsNullOrWhiteSpace(Codigo))
                    resultado = prc.ValidarCiudadColombiaExt(Codigo);
            }
            catch (Exception)
            {
                resultado = string.Empty;
            }
            return Content(resultado);
        }
        /// <summary>
        /// The two configuration values are joined with a comma and passed as one filter. "3,12"
        /// and "5" become "3,12,5"; when both settings are missing the defaults give "0,0".
        /// </summary>
        private void CargarListaEstadoSolicitud()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var configFiltro = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "ESTVALDOCCON", "0");
                var configFiltroGest = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "ESTVALDOCGES", "0");

                var sel = prc.CargarListaEstadoPrestacionPension(configFiltro + "," + configFiltroGest
                                                                   , true, false, false);
                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Fixed flags (true, false, false); the list goes to ViewBag.ListaTipoSolicitante for the
        /// filter page.
        /// </summary>
        private void CargarListaTipoSolicitante()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoSolicitante(true, false, false);
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Fixed flags (true, false, false); the list goes to ViewBag.ListaAlertaTerminos.
        /// </summary>
        private void CargarListaAlertaTerminos()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTerminos(true, false, false);
                ViewBag.ListaAlertaTerminos = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Builds a fixed Yes/No list in memory, with an empty-value placeholder first, so an
        /// unselected field posts an empty string.
        /// </summary>
        private void CargarListaSeleccionSimple()
        {
            var lista = new List<SelectListItem>() { new SelectListItem() { Text = "<Seleccionar>", Value = "" }
                , new SelectListItem() { Text = "Si", Value = "S" }
                , new SelectListItem() { Text = "No", Value = "N" } };
            ViewBag.ListaSeleccionSimple = lista;
        }
        /// <summary>
        /// The caller's flag is passed as the second argument here, while CargarListaTipoCuenta and
        /// CargarListaBanco pass theirs first.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Stores the account-type list in ViewBag.ListaTipoCuenta, with the caller's flag as the
        /// first argument.
        /// </summary>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoCuenta(agregarItemSeleccionar, false, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Stores the bank list in ViewBag.ListaBanco, with the caller's flag as the first
        /// argument.
        /// </summary>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaBanco(agregarItemSeleccionar, false, false);
                ViewBag.ListaBanco = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Stores the housing-type list in ViewBag.ListaTipoVivienda, with the caller's flag as the
        /// first argument.
        /// </summary>
        private void CargarListaTipoVivienda(bool agregarItemSeleccionar)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoVivienda(agregarItemSeleccionar, false, false);
                ViewBag.ListaTipoVivienda = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// A prestación type of 7 loads the cesantías definitivas relationship list; any other
        /// value, including 0, loads the general one. Both go to the same ViewBag key.
        /// </summary>
        private void CargarListaTipoParentesco(bool agregarItemSeleccionar, decimal codTipoPrestacion)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                EVROLIN.HG.BD.LsSel sel;
                if (codTipoPrestacion != 0 && codTipoPrestacion == 7)
                    sel = prc.CargarListaTipoParentescoCesantiasDefinitivas(agregarItemSeleccionar, false, false);
                else
                    sel = prc.CargarListaTipoParentesco(agregarItemSeleccionar, false, false);
                ViewBag.ListaTipoParentesco = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// Fixed flags (false, true, false); the list goes to ViewBag.ListaCiudad for the
        /// beneficiary grid.
        /// </summary>
        private void CargarListaCiudad()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaCiudadColombia(false, true, false);
                ViewBag.ListaCiudad = DataSourceASelectList(sel.DataSource);
            }
        }
        /// <summary>
        /// The pension-specific relationship list is stored under ViewBag.ListaParentesco, with
        /// fixed flags (false, true, false).
        /// </summary>
        private void CargarListaParentesco()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoParentescoPension(false, true, false);
                ViewBag.ListaParentesco = DataSourceASelectList(sel.DataSource); ;
            }
        }

        /// <summary>
        /// Writes the same ViewBag key with the same call as CargarListaTipoDocumento, so whichever
        /// runs last sets the list.
        /// </summary>
        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaTipoDocumento(false, agregarItemSeleccionar, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// Loads every pension type for the filter page, with the flag pair (false, true). The
        /// overload below writes the same ViewBag key with a narrower list.
        /// </summary>
        private void CargarListaTipoPension()
        {
            using (var pprc = new PrestacionPensionPrc(Motor))
            {
                var lista = CargarListaPE<TipoPension_MPE>();
                ViewBag.ListaTipoPension = CargarSelectList(lista, "CODTIPOPENSION", "TIPOPENSION", false, true);
            }
        }

        /// <summary>
        /// Restricts the type list to the category of the given type and drops rows whose
        /// ESCATEGORIA is "S". A claim can then only switch to another type in its own category.
        /// </summary>
        private void CargarListaTipoPension(decimal codTipoPension)
        {
            using (var pprc = new PrestacionPensionPrc(Motor))
            {
                var tipoPension = pprc.SeleccionarTipoPension(codTipoPension);
                Expression<Func<TipoPension_MPE, bool>> predicate = x => x.CODCATEGORIAPENSION == tipoPension.CODCATEGORIAPENSION && x.ESCATEGORIA != "S";
                var lista = CargarListaPE(predicate);
                ViewBag.ListaTipoPension = CargarSelectList(lista, "CODTIPOPENSION", "TIPOPENSION", true, false);
            }
        }

        /// <summary>
        /// Loads all subtypes into ViewBag.ListaSubTipoPension, with the flag pair (true, false).
        /// </summary>
        private void CargarListaSubTipoPension()
        {
            using (var pprc = new PrestacionPensionPrc(Motor))
            {
                var lista = CargarListaPE<SubTipoPension_MPE>();
                ViewBag.ListaSubTipoPension = CargarSelectList(lista, "CODSUBTIPOPENSION", "SUBTIPOPENSION", true, false);
            }
        }

        /// <summary>
        /// The list is stored under ViewBag.MotivoInvalidez, without the Lista prefix the other
        /// helpers use.
        /// </summary>
        private void CargarListaMotivoInvalidez()
        {
            var lista = CargarListaPE<MotivoInvalidez>();
            ViewBag.MotivoInvalidez = CargarSelectList(lista, "CODMOTIVOINVALIDEZ", "MOTIVOINVALIDEZ", true, false);
        }
        /// <summary>
        /// Offers earlier substitution pensions found by document number, minus those whose
        /// NUMVINCULACION already appears among the employee's own substitution records. With
        /// earlier links 101, 102 and 103 and an existing record for 102, the list offers 101 and
        /// 103.
        /// </summary>
        private void CargarListaPensionPrevia(decimal codEmpleado, string numDocumento, decimal codTipoDocumento)
        {
            using (var prc = new PrestacionPensionPrc(Motor))
            {
                var listaSustitucion = prc.ObtenerPensionSustitucionPrevia(numDocumento, codTipoDocumento) ?? new List<PensionSustitucion>();
                var _listaSustitucion = prc.ObtenerPensionSustitucion(codEmpleado);
                var _listaNumVinculacion = _listaSustitucion?.Select(x => x.NUMVINCULACION)?.Distinct()?.ToList();
                // Both lookups may come back null; an empty exclusion list then keeps every
                // earlier pension.
                _listaNumVinculacion = _listaNumVinculacion ?? new List<decimal?>();
                listaSustitucion = listaSustitucion.Where(p => !_listaNumVinculacion.Contains(p.NUMVINCULACION)).ToList();
                ViewBag.ListaPension = CargarSelectList(listaSustitucion, "NUMVINCULACION", "NUMVINCULACION", true, false, false, true);
            }
        }

        /// <summary>
        /// Same exclusion as CargarListaPensionPrevia, for payments to heirs. The earlier list is
        /// matched on NumVinculacion and the employee's payments on NUMVINCULACION, and the result
        /// goes to ViewBag.ListaPensionMesada.
        /// </summary>
        private void CargarListaPensionMesadaPrevia(decimal codEmpleado, string numDocumento, decimal codTipoDocumento)
        {
            using (var prc = new PrestacionPensionPrc(Motor))
            {
                var listaMensadaHerederos = prc.ObtenerPensionMesadaHerederosPrevia(numDocumento, codTipoDocumento) ?? new List<PensionMesadaHerederos>();
                var _listaMensada = prc.ObtenerPensionMesada(codEmpleado);
                var _listaNumVinculacionMesada = _listaMensada?.Select(x => x.NUMVINCULACION)?.Distinct()?.ToList();
                _listaNumVinculacionMesada = _listaNumVinculacionMesada ?? new List<decimal?>();
                listaMensadaHerederos = listaMensadaHerederos.Where(p => !_listaNumVinculacionMesada.Contains(p.NumVinculacion)).ToList();
                ViewBag.ListaPensionMesada = CargarSelectList(listaMensadaHerederos, "NUMVINCULACION", "NUMVINCULACION", true, false, false, true);
            }
        }

        /// <summary>
        /// Loads the lists common to the three claim views. Bank, account type and document type
        /// get the placeholder item; the address lists and the disability reasons are loaded as
        /// well.
        /// </summary>
        public void CargarListas()
        {
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            CargarListaTipoDocumento(true);
            CargarListaParentesco();
            CargarListaDireccion();
            CargarListaMotivoInvalidez();
        }

        /// <summary>
        /// Loads the five address-part lists; each one queries a different nomenclature group.
        /// </summary>
        private void CargarListaDireccion()
        {
            CargarListaParaDireccion();
            CargarListaLiteral();
            CargarListaPrefijo();
            CargarListaSufijo();
            CargarListaOrientacion();
        }

        /// <summary>
        /// The filter text is fixed, so only active entries of group TIPOVIA are listed.
        /// </summary>
        private void CargarListaParaDireccion()
        {
            using (var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='TIPOVIA' and Activo='S'";
                var sel = prc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaDirecionNomenclatura = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// One query for the LETRA group feeds three ViewBag entries, and all three point to the
        /// same list instance.
        /// </summary>
        private void CargarListaLiteral()
        {
            using (var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='LETRA' and Activo='S'";
                var sel = prc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                var lista = DataSourceASelectList(sel.DataSource);
                ViewBag.ListaLetraViaPrincipal = lista;
                ViewBag.ListaLetraViaSecundaria = lista;
                ViewBag.ListaLetraPrefijo = lista;
            }
        }

        /// <summary>
        /// The filter text is fixed, so only active entries of group PREFIJO are listed.
        /// </summary>
        private void CargarListaPrefijo()
        {
            using (var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='PREFIJO' and Activo='S'";
                var sel = prc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaPrefijo = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// The suffix list is stored as ViewBag.ListaLetraSufijo.
        /// </summary>
        private void CargarListaSufijo()
        {
            using (var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='SUFIJO' and Activo='S'";
                var sel = prc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaLetraSufijo = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// The filter text is fixed, so only active entries of group ORIENTACION are listed.
        /// </summary>
        private void CargarListaOrientacion()
        {
            using (var prc = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                string filtro = " GrupoNomenclatura='ORIENTACION' and Activo='S'";
                var sel = prc.CargarListaDireccionNomenclatura(filtro, false, true, false);
                ViewBag.ListaOrientacion = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// Inline grid edit that requires an anti-forgery token. The beneficiary's existence is
        /// checked through one process object and the update runs through the other. The percentage
        /// text is passed on as received.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarPorcentaje(decimal codPensionBeneficiario, string porcentaje)
        {
            try
            {
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    PensionBeneficiario beneficiario = prc.SeleccionarPensionBeneficiario(codPensionBeneficiario);
                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codPensionBeneficiario));
                    pprc.ActualizarPorcentaje(codPensionBeneficiario, porcentaje);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                // Every failure gives the same JSON shape: exito 0 plus the exception message.
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same existence check and JSON contract as ActualizarPorcentaje, for the suspension flag.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendido(decimal codPensionBeneficiario, string suspendido)
        {
            try
            {
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    PensionBeneficiario beneficiario = prc.SeleccionarPensionBeneficiario(codPensionBeneficiario);
                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codPensionBeneficiario));
                    pprc.ActualizarSuspendido(codPensionBeneficiario, suspendido);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Updates the docente suspension flag on the prestación itself and fails with exito 0 when
        /// no prestación has that code.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendidoDocente(decimal codPrestacion, string suspendido)
        {
            try
            {
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    var prestacion = pprc.SeleccionarPrestacionPension(codPrestacion);
                    if (prestacion == null)
                        throw new ApplicationException(string.Format("No se encontró la prestación con código {0}", codPrestacion));
                    pprc.ActualizarSuspendidoDocente(codPrestacion, suspendido);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Reports age and duration for a birth date. The duration comes back through the out
        /// parameter and both go out in one JSON reply; any parse or process error becomes exito 0.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (var prc = new PrestacionEconomicaPrc(Motor))
                {
                    string duracion;
                    string edadBeneficiario = prc.CalcularEdad(fechaNacimiento, out duracion);
                    return Json(new { exito = 1, edad = edadBeneficiario, duracion }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Only the beneficiary percentage total is checked here. A failed check arrives as an
        /// exception and is returned as exito 0 with its message.
        /// </summary>
        public JsonResult ValidarSolicitud(decimal codPrestacion, decimal codTipoPension)
        {
            try
            {
                // Se valida que los porcentajes no superen el 100%
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    pprc.ValidarPorcentajeBeneficiario(codPrestacion);
                }
                return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Passes when ValidarAprobacion returns without throwing; a thrown exception's message is
        /// returned with exito 0.
        /// </summary>
        public JsonResult ValidarAprobacion(decimal codPrestacion)
        {
            try
            {
                // Se valida que los beneficiarios tengan aprobado documetnal.
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    pprc.ValidarAprobacion(codPrestacion);
                }
                return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Looks up one earlier substitution pension by NUMVINCULACION and returns its fields for
        /// the form. A null FECHARESOLUCION becomes an empty string; any other date uses the server
        /// culture's short date format.
        /// </summary>
        [HttpGet]
        public ActionResult ObtenerPensiones(decimal numVinculacion, string numDocumento, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    var listaSustitucion = prc.ObtenerPensionSustitucionPrevia(numDocumento, codTipoDocumento);
                    var item = listaSustitucion.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                    var lista = new
                    {
                        exito = 1,
                        item.NUMVINCULACION,
                        item.CODTIPOPRESTACION,
                        item.TIPOPRESTACION,
                        item.VINCULACIONTIPO,
                        FECHARESOLUCION = item.FECHARESOLUCION.HasValue ? item.FECHARESOLUCION.Value.ToShortDateString() : "",
                        item.NUMERORESOLUCION,
                        item.CODVINCULACIONTIPO,
                        item.IDENTIFICADOR
                    };
                    return Json(lista, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                // The error reply carries only mensaje, without an exito field, so clients cannot
                // rely on exito being present.
                return Json(new { mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same lookup as ObtenerPensiones for payments to heirs. It adds FechaStatus and
        /// FechaEfectividad, formatted the same way and empty when null.
        /// </summary>
        [HttpGet]
        public ActionResult ObtenerPensionMesadaHerederos(decimal numVinculacion, string numDocumento, decimal codTipoDocumento)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    var listaMensadaHerederos = prc.ObtenerPensionMesadaHerederosPrevia(numDocumento, codTipoDocumento);
                var item = listaMensadaHerederos.FirstOrDefault(x => x.NumVinculacion == numVinculacion);
                var lista = new
                {
                    exito = 1,
                    item.NumVinculacion,
                    item.CodTipoPrestacion,
                    item.TipoPrestacion,
                    item.VinculacionTipo,
                    FechaResolucion = item.FechaResolucion.HasValue ? item.FechaResolucion.Value.ToShortDateString() : "",
                    item.NumeroResolucion,
                    item.CodVinculacionTipo,
                    item.Identificador,
                    FechaStatus = item.FechaStatus.HasValue ? item.FechaStatus.Value.ToShortDateString() : "",
                    FechaEfectividad = item.FechaEfectividad.HasValue ? item.FechaEfectividad.Value.ToShortDateString() : ""
                };
                return Json(lista, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The query-type options are fixed in code, with "G" preselected, so the filter opens on
        /// that option.
        /// </summary>
        private void CargarListaTipoConsulta()
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var selectList = new List<SelectListItem>();
                selectList.Add(new SelectListItem { Value = "T", Text = "Todos" });
                selectList.Add(new SelectListItem { Value = "G", Text = "Gestionar", Selected = true });
                selectList.Add(new SelectListItem { Value = "C", Text = "Consultar" });
                ViewBag.ListaTipoConsulta = selectList;
            }
        }

        #region Fondo Privado - Pensiones
        /// <summary>
        /// Returns an empty history row with the fund list already loaded, ready to be filled in
        /// the partial form.
        /// </summary>
        public ActionResult AdicionarHistoriaFondoPrivado()
        {
            var modelo = new HistoriaFondoPrivado_M();
            CargarListaFondoPrivado();
            return PartialView("_HistoriaFondoPrivado", modelo);
        }

        /// <summary>
        /// Saves one private-fund history row. Information about the prestación must exist, or the
        /// save fails.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarHistoriaFondoPrivado(HistoriaFondoPrivado_M modelo)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    CargarListaFondoPrivado();
                    PrestacionInfo_MPE prestacionInfo = prc.SeleccionarPrestacionInfo(modelo.CodPrestacion);
                    if (prestacionInfo == null)
                        throw new ApplicationException("No se encontró información para validar el régimen de pensión.");

                    var codRegimenPension = prestacionInfo.CODREGIMENPENSION;
                    // Both code arrays are read through ObtenerArrayDecimal; LEY33DE1985 falls
                    // back to "202" and CODFONPRIVADO to an empty value.
                    decimal[] fondos_privados = prc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                    decimal[] ley33 = prc.ObtenerArrayDecimal("LEY33DE1985", "202");
                    // The row is rejected only when all three hold: the fund is in the
                    // private-fund list, the regime is known, and the regime is in the LEY33DE1985
                    // list. A claim with no regime code can record any fund.
                    if (fondos_privados.Contains(modelo.CodFondoPrivado) && codRegimenPension != null && ley33.Contains((decimal)codRegimenPension))
                        throw new ApplicationException("Fondo no válido.");
                    var prestacion = prc.SeleccionarPrestacionPension(modelo.CodPrestacion);
                    var fechaCorte = prestacion.FECHACORTE;
                    var codTipoPension = prestacion.CODTIPOPENSION;
                    // The cut-off date and pension type are read from the prestación, so the row
                    // is saved against the claim's current values.
                    prc.GuardarHistoriaFondoPrivado(modelo, fechaCorte, codTipoPension, true);
                }
                return Json(new { exito = 1 });
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message });
            }
        }

        /// <summary>
        /// Renders the private-fund history. At final approval it also works out total days and
        /// weeks and stores the days on the prestación. For other values of esAprobacionFinal
        /// nothing is written and the weeks total shows as 0.
        /// </summary>
        public ActionResult CargarHistoriaFondosPrivados(decimal codPrestacion, string esAprobacionFinal)
        {
            var lista = new List<HistoriaFondoPrivado_M>();
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionInfo_MPE prestacionInfo = prc.SeleccionarPrestacionInfo(codPrestacion);
                    if (prestacionInfo == null)
                        throw new ApplicationException("No se encontró información para validar el régimen de pensión.");
                    var codRegimenPension = prestacionInfo.CODREGIMENPENSION;
                    lista = prc.CargarHistoriaFondosPrivados(codPrestacion);
                    // totalDias starts as null so that an approval with no history stores null
                    // rather than zero.
                    decimal? totalDias = null;
                    var totalSemanas = 0m;
                    if (esAprobacionFinal == "S")
                    {
                        if (lista.Any())
                        {
                            decimal[] ley33 = prc.ObtenerArrayDecimal("LEY33DE1985", "202");
                            decimal[] fondosprivados = prc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                            var codFondColpensiones = PrestacionPensionPrc.CodigosFondoColpensiones(Motor);
                            // Si el regimen del empleado es de Ley 33 de 1985, se eliminan los fondos privados
                            if (codRegimenPension != null && ley33.Contains((decimal)codRegimenPension))
                                lista = lista.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                            // Mostrar lo semanas normalizadas
                            var prestacion = prc.SeleccionarPrestacionPension(codPrestacion);
                            // Rows are normalised against the prestación's cut-off date. Total
                            // days are summed from the normalised rows, while weeks below are
                            // summed from the unnormalised rows.
                            var listaNormalizada = prc.CargarHistoriaFondosNormalizadas(lista, prestacion.FECHACORTE);

                            totalDias = listaNormalizada.Sum(a => a.Dias);

                            foreach (var item in lista)
                            {
                                // Funds listed by CodigosFondoColpensiones add their stored weeks.
                                // Every other fund adds its days divided by seven, so a
                                // Colpensiones row with 52 weeks plus another row with 350 days
                                // gives 102.
                                if (codFondColpensiones.Contains(item.CodFondoPrivado))
                                    totalSemanas += item.Semanas;
                                else
                                {
                                    totalSemanas += (item.Dias / 7);
                                    // the kept HistoriaFondoPrivado_M derives Semanas from Dias (Round(Dias / 7, 2)): item.Semanas = Math.Round(item.Dias / 7, 2);
                                }
                            }
                            // The total days are stored on the prestación each time the grid is
                            // shown at final approval, so the value follows the current history.
                            prc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDias);
                        }
                        else
                        {
                            prc.ActualizarPensionDiasFondosPrivados(codPrestacion, totalDias);
                        }
                    }
                    // "#0" drops the decimals after rounding, so 102.6 weeks shows as 103.
                    ViewBag.TotalSemanas = Math.Round(totalSemanas, 2).ToString("#0");
                }
                ViewBag.EsAprobacionFinal = esAprobacionFinal;
            }
            catch (Exception e)
            {
                // Errors go to ViewBag.MensajeError and the partial still renders with the current
                // list.
                ViewBag.MensajeError = "Error cargando la historia de fondos privados: " + e.Message;
            }
            return PartialView("_ListaHistoriaFondosPrivados", lista);
        }

        /// <summary>
        /// Deletes one history row by its code. The reply is exito 1, or exito 0 with the error
        /// message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarHistoriaFondoPrivado(decimal codPensionFondoPrivado)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    prc.EliminarPrestacionPensionFondoPrivado(codPensionFondoPrivado);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Defaults to including the placeholder item. Both the history form and the FALLECIDO view
        /// read ViewBag.ListaFondoPrivado.
        /// </summary>
        private void CargarListaFondoPrivado(bool agregarItemSeleccionar = true)
        {
            using (var prc = new ClasesGeneralesPrc(Motor))
            {
                var sel = prc.CargarListaFondoPrivado(agregarItemSeleccionar, false, false);
                ViewBag.ListaFondoPrivado = DataSourceASelectList(sel.DataSource);
            }
        }

        /// <summary>
        /// Updates the salary on one history row. Errors are returned as exito 0 with the message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarHistoriaFondoPrivado(decimal codPensionFondoPrivado, decimal salario)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    prc.ActualizarHistoriaFondoPrivado(codPensionFondoPrivado, salario);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same existence check and JSON contract as ActualizarPorcentaje, for the no-entitlement
        /// flag.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarNoTieneDerecho(decimal codPensionBeneficiario, string noTieneDerecho)
        {
            try
            {
                using (var prc = new SolicitudPrestacionPensionPrc(Motor))
                using (var pprc = new PrestacionPensionPrc(Motor))
                {
                    PensionBeneficiario beneficiario = prc.SeleccionarPensionBeneficiario(codPensionBeneficiario);
                    if (beneficiario == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codPensionBeneficiario));
                    pprc.ActualizarNoTieneDerecho(codPensionBeneficiario, noTieneDerecho);
                    return Json(new { exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns a configured message when the pension type is listed in PRESTR_HAB and the claim
        /// has an initial type or a type chosen by the employee set. Otherwise it returns exito 0
        /// with no message.
        /// </summary>
        public JsonResult ObtenerMensajePensionInicial(decimal codPrestacion)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    var prestacion = prc.SeleccionarPrestacionPension(codPrestacion);
                    // The setting is split on commas and each part is parsed as a decimal, so
                    // "10,12" gives [10, 12]. A part that does not parse throws, and the catch
                    // returns its message with exito 0.
                    decimal[] ordenJuridicas = Motor.LeerConfiguracion2("PRESTR_HAB", "10").Split(',').Select(decimal.Parse).ToArray();
                    if (ordenJuridicas.Contains(prestacion.CODTIPOPENSION) 
                        && (prestacion.CODTIPOPENSIONINICIAL != null || prestacion.CODTIPOPENSIONELEGIDAEMP != null))
                    {
                        var codMensaje = "MENTR_PORINV";
                        // The message code is quoted through Motor.Sql.Cadena before being added
                        // to the query text, and the second argument carries the text naming the
                        // missing MENSAJE_TPE code.
                        string mensaje = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " 
                                                                + Motor.Sql.Cadena(codMensaje)
                                                                , "Configurar mensaje en MENSAJE_TPE, CODIGO: "
                                                                    + codMensaje).ToString();
                        return Json(new { exito = 1, mensaje }, JsonRequestBehavior.AllowGet);
                    }
                    return Json(new { exito = 0 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { exito = 0, mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion
    }
}
