/*
 * Handles the web screens and AJAX calls for pension benefit cases: search filters, case
 * processing, service times, liquidation, user assignment, cuotas partes and payroll reversals.
 * Each action opens a short-lived processing object (mostly PrestacionPensionPrc) on the shared
 * Motor, calls it, and disposes it before the response is sent. Page actions catch errors and turn
 * them into on-screen messages, then render or redirect. JSON actions instead return Result 1 on
 * success, or Result 0 with the exception message in ex. Drop-down lists go into ViewBag through
 * the private CargarLista helpers, which must run before the view that reads them is rendered.
 */
using System;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using EvbeLio.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web.Controllers;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Web;
using EVROLIN.HG.Web;
using FiltroPensionViewModel = FendaNo.Modelo.PE.FiltroPensionViewModel;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using MimeTypes = FendaNo.Comun.MimeTypes;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using ProcesoPrestacionPensionViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionPensionViewModel_TO;
using TiemposDeServicioViewModel = FendaNo.Modelo.PE.TiemposDeServicioViewModel;
using TipoPension_MPE = FendaNo.Modelo.PE.TipoPension_MPE;
using TipoTramitePension_MPE = FendaNo.Modelo.PE.TipoTramitePension_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// MVC controller for pension benefit cases. It uses Motor, Mensajes, MostrarMensajes and the
    /// select-list helpers that come from PEBaseController.
    /// </summary>
    public class PrestacionPensionController : PEBaseController
    {
        /// <summary>
        /// Runs before every action of this controller. The base setup runs first, then the toolbar
        /// buttons are set with the same five flags for all actions.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, true, true);
        }

        #region Filtro

        /// <summary>
        /// Shows an empty search screen with its four drop-down lists loaded. An
        /// ApplicationException becomes an error message, and any other exception is passed whole
        /// to MostrarMensajes. In both cases the view is still rendered.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    CargarListaTipoConsulta();
                    CargarListaEstadoSolicitud();
                    CargarListaTipoSolicitante();
                    CargarListaTipoPension();
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View();
        }

        /// <summary>
        /// Runs the search the user posted and shows the same filter object again. Any results are
        /// whatever CargarFiltro writes into it, because its return value is not used.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(FiltroPensionViewModel filtro)
        {
            // This configuration read sits outside the try, so an exception here skips the message
            // handling below and leaves the action.
            filtro.ActivarReversar = Motor.LeerConfiguracion(9101, "N");
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    // The lists are loaded before CargarFiltro, so the drop-downs are already in
                    // ViewBag if the search throws and the view is shown with only an error.
                    CargarListaTipoConsulta();
                    CargarListaEstadoSolicitud();
                    CargarListaTipoSolicitante();
                    CargarListaTipoPension();
                    prc.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);
        }

        #endregion

        #region ProcesosPension

        /// <summary>
        /// Opens the processing screen for one case. If loading fails, the view gets the fresh
        /// model holding only CodPrestacion, along with the error.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacionPension(decimal codPrestacion)
        {
            ProcesoPrestacionPensionViewModel modelo = new ProcesoPrestacionPensionViewModel();
            try
            {
                modelo.CodPrestacion = codPrestacion;
                using (ProcesoPrestacionPensionPrc procesoPensionPrc = new ProcesoPrestacionPensionPrc(Motor))
                {
                    // Takes the model back from CargarProcesoPension rather than relying on it to
                    // fill the passed instance in place.
                    modelo = procesoPensionPrc.CargarProcesoPension(modelo);
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(modelo);
        }

        /// <summary>
        /// Shows service times for a case. Unlike the screens above, an error does not render this
        /// view; it redirects to Filtro.
        /// </summary>
        public ActionResult TiempoServicio(decimal codPrestacionPension)
        {
            TiemposDeServicioViewModel tiemposDeServicioViewModel = new TiemposDeServicioViewModel();
            try
            {
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    tiemposDeServicioViewModel = prestacionPensionPrc.ObtenerModeloTiemposDeServicio(codPrestacionPension);
                    // The success path returns from inside the using block, so the processing
                    // object is disposed after the view result is created.
                    return View(tiemposDeServicioViewModel);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // Reached only when an exception was caught.
            return RedirectToAction("Filtro");
        }

        #endregion

        #region Liquidacion Pension

        /// <summary>
        /// Loads the liquidation screen for a case. Any error sends the user back to Filtro instead
        /// of showing a partial screen.
        /// </summary>
        public ActionResult LiquidacionPension(decimal codPrestacion)
        {
            HistoriaSalarialPensionListas modelo = new HistoriaSalarialPensionListas();
            try
            {
                using (PrestacionPensionPrc prcP = new PrestacionPensionPrc(Motor))
                using (LiquidacionPrestacionProcesoPrc prcLiq = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    // The base model comes from the pension process; the liquidation detail rows
                    // and the two flags are added to it below.
                    modelo = prcP.ObtenerLiquidacionPension(codPrestacion);
                    modelo.ListaLiquidacion = prcLiq.SeleccionarLiquidacionDet(codPrestacion);
                    // A case counts as liquidated only when detail rows exist. Both a null list
                    // and an empty list give false.
                    modelo.Liquidado = modelo.ListaLiquidacion != null && modelo.ListaLiquidacion.Any();
                    // Cuotas partes mode depends only on the stored flag being exactly "S". Any
                    // other value, including a lowercase "s", counts as no.
                    modelo.EsCuotasPartes = prcP.SeleccionarPrestacionPension(codPrestacion).ESCUOTAPARTE == "S";
                }
                return View(modelo);
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// Handles the liquidation buttons. Only the button that was pressed arrives non-empty, and
        /// the checks run in this order: calcular, then asignar, aceptar, devolver, rechazar. If
        /// several were non-empty, the first one wins. calcular stays on the page; the other four
        /// redirect to Filtro on success. Any error shows this view again with the model reloaded
        /// from the store.
        /// </summary>
        [HttpPost]
        public ActionResult LiquidacionPension(HistoriaSalarialPensionListas historiasalarialpensionlistas, string calcular, string asignar, string aceptar, string rechazar, string devolver)
        {
            try
            {
                using (PrestacionPensionPrc prcP = new PrestacionPensionPrc(Motor))
                using (LiquidacionPrestacionProcesoPrc prcLiq = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    decimal codPrestacion = historiasalarialpensionlistas.CodPrestacion;
                    bool cuotaPartes = historiasalarialpensionlistas.EsCuotasPartes;

                    // Logging is switched on only when a factor code was posted. The log then
                    // traces that single factor and is written to "Archivo"; a blank code passes a
                    // null log to Calcular.
                    string codFactorLog = historiasalarialpensionlistas.CodFactorLog;
                    Log_M log = string.IsNullOrWhiteSpace(codFactorLog) ? null : new Log_M { EscribirLog = true,
                        CodFactorLista = new List<string> { codFactorLog }, Salida = "Archivo" };

                    // Reloads the model from the store, dropping any other posted fields. The two
                    // values saved just above are written back so the choices from the form
                    // survive the reload.
                    historiasalarialpensionlistas = prcP.ObtenerLiquidacionPension(historiasalarialpensionlistas.CodPrestacion);
                    historiasalarialpensionlistas.EsCuotasPartes = cuotaPartes;
                    historiasalarialpensionlistas.CodFactorLog = codFactorLog;

                    // Calculation keeps the user on the page, with the new detail rows and the
                    // path of the log file that Calcular returned.
                    if (!string.IsNullOrEmpty(calcular))
                    {
                        // Every action first checks whether it is allowed for this case, each
                        // under its own validation code. A failure throws before anything changes.
                        PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCALLIQ");
                        historiasalarialpensionlistas.ArchivoLog = prcLiq.Calcular(codPrestacion, log);
                        // A failed calculation is reported by throwing its ErrorCalculo text. The
                        // catch below turns that into an error message on the redisplayed view.
                        if (prcLiq.CalculoExitoso)
                        {
                            historiasalarialpensionlistas.ListaLiquidacion = prcLiq.SeleccionarLiquidacionDet(codPrestacion);
                            historiasalarialpensionlistas.Liquidado = true;
                            Mensajes.Agregar("Liquidación exitosa, revise los resultados", null, ExcepcionTipo.Exitoso);
                        }     
                        else                       
                            throw new ApplicationException(prcLiq.ErrorCalculo);
                        // The success message is shown here because this branch returns before the
                        // shared MostrarMensajes call further down.
                        MostrarMensajes(Mensajes);
                        return View(historiasalarialpensionlistas);
                    }
                    // Hands the liquidation on. For cuotas partes cases it moves the case one step
                    // forward and resets its cuotas partes. Otherwise AsignarLiquidacionAFOMAG
                    // assigns it to another user.
                    if (!string.IsNullOrEmpty(asignar))
                    {
                        PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCFOMLIQ");
                        // This flag comes from the posted form, as written back after the reload,
                        // not from the stored case.
                        if (historiasalarialpensionlistas.EsCuotasPartes)
                        {
                            prcP.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Aceptar);
                            // The step move comes before the reset.
                            prcP.ResetearCuotasPartes(codPrestacion);
                            Mensajes.Agregar("El proceso paso a liquidación de cuotas partes", null, ExcepcionTipo.Exitoso);
                        }
                        else
                        {
                            prcP.AsignarLiquidacionAFOMAG(codPrestacion);
                            Mensajes.Agregar("El proceso fue asignado exitosamente al usuario de GALBEDEX", null, ExcepcionTipo.Exitoso);
                        }
                    }
                    else if (!string.IsNullOrEmpty(aceptar))
                    {
                        // Accept, return and reject all call MoverASiguientePaso with a different
                        // EnumEstadoPaso value, each after its own validation code.
                        PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCCONLIQ");
                        prcP.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Aceptar);
                        Mensajes.AgregarExitoso();
                    }
                    else if (!string.IsNullOrEmpty(devolver))
                    {
                        PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "VALACCDEVLIQ");
                        prcP.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Devolver);
                        Mensajes.AgregarExitoso();
                    }
                    else if (!string.IsNullOrEmpty(rechazar))
                    {
                        PrestacionPensionPrc.ValidarAccionXPrestacion(Motor, codPrestacion, "ESTCUOPAR_REC");
                        prcP.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Rechazar);
                        Mensajes.AgregarExitoso();
                    }
                    else
                        throw new ApplicationException("Acción desconocida");
                    // Reached only after asignar, aceptar, devolver or rechazar succeeded. A
                    // request with no known button throws "Acción desconocida" before this point
                    // and lands in the catch.
                    MostrarMensajes(Mensajes);
                    // TempData["IDMM"] is passed on in the route values of the redirect to Filtro,
                    // together with accion "I".
                    return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], accion = "I" });
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            // Reached only after an exception. The model shown is the reloaded one if the reload
            // had already happened, otherwise the one that was posted.
            return View(historiasalarialpensionlistas);
        }

        /// <summary>
        /// AJAX source for the salary history grid. AllowGet is needed because MVC refuses to
        /// return JSON to a GET request by default.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                using (ValidacionInformacionCertificacionPrc prcInfoCert = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    // The case is looked up only to get its employee code. The salary history
                    // belongs to the employee, not to the case.
                    Prestacion_MPE miprestacion = prestacionPrc.Seleccionar(codPrestacion);
                    var filtro = prcInfoCert.ObtenerModeloHistoriaSalConsolidadaViewModel(miprestacion.CODEMPLEADO);
                    // Result 1 carries the rows already mapped by ConvertirHistoriaSalarial. Any
                    // exception, including one from a missing case, becomes Result 0 with the
                    // message.
                    return Json(new
                    {
                        Result = 1,
                        Lista = ConvertirHistoriaSalarial(filtro.HistoriaSalarialLista)
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Reparto de prestaciones de pension

        /// <summary>
        /// Opens the screen for sharing out cases among users, with all its lists loaded and an
        /// empty filter.
        /// </summary>
        [HttpGet]
        public ActionResult RepartoPension()
        {
            try
            {
                CargarListaEstado();
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(new PEFiltroReparto());
        }

        /// <summary>
        /// The view gets back the same filter object, so whatever CargarFiltroReparto puts into it
        /// is what gets shown.
        /// </summary>
        [HttpPost]
        public ActionResult RepartoPension(PEFiltroReparto filtro)
        {
            try
            {
                CargarListaEstado();
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(filtro);
        }

        /// <summary>
        /// Assigns all the given case codes to one user in a single call. Both catch blocks produce
        /// the same Result 0 shape, with the exception message in ex.
        /// </summary>
        [HttpPost]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Loads the five drop-down lists that the sharing-out screen reads from ViewBag.
        /// </summary>
        private void CargarListaEstado()
        {
            CargarListaTipoPension();
            CargarListaTipoTramite();
            CargarListaEstadoSolicitud();
            CargarListaTipoSolicitante();
            CargarListaEstadoReparto();
        }

        #endregion

        #region Métodos privados

        /// <summary>
        /// Maps the consolidated salary history to the view rows one to one, keeping their order.
        /// Each field is copied as is, except FechaTexto.
        /// </summary>
        private List<HistoriaSalConsolidadaView_M> ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {
            // FechaTexto keeps only the two-digit day, so an end date of 7 March gives "07", and
            // no end date gives "". A failure here is reported by CargarHistoriaSalarialView as
            // Result 0.
            List<HistoriaSalConsolidadaView_M> lista = historia.ConvertAll(item => new HistoriaSalConsolidadaView_M
            {
                CodHistoriaSalarial = item.CodHistoriaSalarial,
                CodEntidad = item.CodEntidad,
                Periodo = item.Periodo,
                Mes = item.Mes,
                Entidad = item.Entidad,
                CodConcepto = item.CodConcepto,
                Concepto = item.Concepto,
                Valor = item.Valor,
                FechaFin = item.FechaFin,
                FechaIni = item.FechaIni,
                TipoConcepto = item.TipoConcepto,
                Tipo = item.Tipo,
                Estado = item.Estado,
                CodEstadoHistoriaSal = item.CodEstadoHistoriaSal,
                ValorTexto = item.ValorTexto,
                MesLetras = item.MesLetras,
                FechaTexto = $"{item.FechaFin:dd}"
            });
            return lista;
        }

        #endregion

        #region Cuotas partes

        /// <summary>
        /// Shows the cuotas partes of a case. If loading fails, an empty model is rendered with the
        /// error message.
        /// </summary>
        [HttpGet]
        public ActionResult CuotasPartes(decimal codPrestacionPension)
        {
            CuotasPartesViewModel modelo = new CuotasPartesViewModel();
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    modelo = prc.CuotasPartes(codPrestacionPension);
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(modelo);
        }

        /// <summary>
        /// Returns the "_Entidad" partial for one fund's share of a case, whether loading worked or
        /// not. The error travels inside the model rather than through Mensajes.
        /// </summary>
        public ActionResult GestionarCoutaParte(decimal CodFondo, decimal CodPrestacion)
        {
            CuotasPartesEntidadReporte model = new CuotasPartesEntidadReporte();
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    model = prc.CuotaParte(CodFondo, CodPrestacion);
                }
                // The list of states for the partial depends on the share's current Estado. This
                // runs outside the using, after the process object is disposed.
                CargarListaCuotasPartes(model.Estado.Value);
            }
            catch (Exception exc)
            {
                // On any failure, Error carries the message and Estado is set to 0, so the partial
                // can show the error without throwing.
                model.Error = exc.Message;
                model.Estado = default(decimal);
            }
            return PartialView("_Entidad", model);
        }

        /// <summary>
        /// Saves the edits to one fund's share, as posted by the partial. No AllowGet is passed,
        /// because POST responses do not need it.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarCoutaParte(CuotasPartesEntidadReporte modelo)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.ActualizarCoutaParte(modelo);
                }
                return Json(new
                {
                    Result = 1
                });
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                });
            }
        }

        /// <summary>
        /// Updates the cuotas partes request of a case with a new state and an observation.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarSolicitudCuotaParte(decimal codPrestacion, decimal estado, string observacionCuotaParte)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.ActualizarSolicitudCuotaParte(codPrestacion, estado, observacionCuotaParte);
                }
                return Json(new
                {
                    Result = 1
                });
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                });
            }
        }

        /// <summary>
        /// Asks the process to generate the cuotas partes template for a case. The JSON carries
        /// only success or the error message, never the document.
        /// </summary>
        [HttpGet]
        public JsonResult GenerarPlantilla(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.GenerarPlantillaCuotasPartes(codPrestacion);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Same pattern as GenerarPlantilla, using the process's GenerarPlantillaSilencioAdmin
        /// call.
        /// </summary>
        [HttpGet]
        public JsonResult GenerarPlantillaSilencioAdmin(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.GenerarPlantillaSilencioAdmin(codPrestacion);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Attaches the generated template to the case.
        /// </summary>
        [HttpGet]
        public JsonResult AdjuntarPlantillaAProceso(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.AdjuntarPlantillaAProceso(codPrestacion);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sets or clears the prescription date. A null date is passed through unchanged. The
        /// action has no verb attribute, so it accepts GET, and AllowGet lets it answer one.
        /// </summary>
        public JsonResult ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.ActualizarFechaPrescripcion(codPrestacion, fechaPrescripcion);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Reloads service times for a case and reports only whether the call succeeded.
        /// </summary>
        [HttpGet]
        public JsonResult RecargarTiempos(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    // LogTiempos calls the same method with the two flags swapped, (false, true),
                    // and sends back its result. This call passes (true, false) and discards it.
                    prc.RecargarTiempos(codPrestacion, true, false);
                    return Json(new
                    {
                        Result = 1
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns what RecargarTiempos produces with flags (false, true), under the key Log.
        /// </summary>
        [HttpGet]
        public JsonResult LogTiempos(decimal codPrestacion)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    var result = prc.RecargarTiempos(codPrestacion, false, true);
                    return Json(new
                    {
                        Result = 1,
                        Log = result
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion

        #region Metodos privados

        /// <summary>
        /// Fills the request-state list from two comma-separated code lists, each defaulting to
        /// "0". They are joined with a comma, so "1,2" and "5" give "1,2,5".
        /// </summary>
        private void CargarListaEstadoSolicitud()
        {
            using (ClasesGeneralesPrc clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                // Split followed by string.Join gives back the same text, so each configured value
                // is passed on as it was read.
                var codConsulta = Motor.LeerAliasNumero("PREPENCONF", "ESTCON", "0").Split(',');
                var codGestion = Motor.LeerAliasNumero("PREPENCONF", "ESTGES", "0").Split(',');
                LsSel selectEstado = clasesPrc.CargarListaEstadoPrestacionPension(string.Join(",", codConsulta) + "," + string.Join(",", codGestion), true, false);
                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(selectEstado.DataSource);
            }
        }

        /// <summary>
        /// Fills the sharing-out state list from one configured list of state codes, which defaults
        /// to "0".
        /// </summary>
        private void CargarListaEstadoReparto()
        {
            using (ClasesGeneralesPrc clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                var codEstado = Motor.LeerAliasNumero("PREPENCONF", "PREPENLIFIESRE", "0").Split(',');
                LsSel selectEstado = clasesPrc.CargarListaEstadoPrestacionPension(string.Join(",", codEstado) ?? "", true, false);
                ViewBag.ListaEstadoReparto = DataSourceASelectList(selectEstado.DataSource);
            }
        }

        /// <summary>
        /// Fills the applicant-type list.
        /// </summary>
        private void CargarListaTipoSolicitante()
        {
            using (ClasesGeneralesPrc clasesPrc = new ClasesGeneralesPrc(Motor))
            {
                LsSel selectEntregaPor = clasesPrc.CargarListaTipoSolicitante(true, false, false);
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(selectEntregaPor.DataSource);
            }
        }

        /// <summary>
        /// Builds the pension-type list using CODTIPOPENSION as the value and TIPOPENSION as the
        /// text.
        /// </summary>
        private void CargarListaTipoPension()
        {
            using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
            {
                var modelo = CargarListaPE<TipoPension_MPE>();
                ViewBag.ListaTipoPension = CargarSelectList(modelo, "CODTIPOPENSION", "TIPOPENSION", false, true);
            }
        }

        /// <summary>
        /// Builds the procedure-type list using CODTIPOTRAMITEPENSION as the value and
        /// TIPOTRAMITEPENSION as the text.
        /// </summary>
        private void CargarListaTipoTramite()
        {
            using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
            {
                var modelo = CargarListaPE<TipoTramitePension_MPE>();
                ViewBag.ListaTipoTramite = CargarSelectList(modelo, "CODTIPOTRAMITEPENSION", "TIPOTRAMITEPENSION", false, true);
            }
        }

        #endregion

        /// <summary>
        /// Renders the shared "Buscar" partial as a user lookup. All its settings travel through
        /// ViewBag, and the optional parameters let a caller rename the code, description and label
        /// fields.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(
            string CampoCodigo = "USUARIO",
            string CampoDescripcion = "DESCRIPCIONUSUARIO",
            string Usuario = "",
            string Descripcion = "",
            string CampoEtiqueta = "UsuarioAsignado",
            bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false,
            string Clase = "")
        {
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Gives the partial the URL of BuscarUsuarioDescripcion on this controller.
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns the description for a user code as plain text. A blank code gives an empty
        /// string with no lookup. There is no try block, so an error from the lookup is not caught
        /// here.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string respuesta = string.Empty;
            using (ClasesGeneralesHGBD prc = new ClasesGeneralesHGBD(Motor))
            {
                // Empty strings and strings of only whitespace both skip the lookup.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    respuesta = prc.ValidaUsuario(Codigo);
            }
            return Content(respuesta);
        }

        #region Reversos prestacion pension

        /// <summary>
        /// Reverses a case back to the substantiation stage for a given payroll reversal, with an
        /// observation and the employee code.
        /// </summary>
        [HttpPost]
        public JsonResult ReversarASustanciacion(decimal codPrestacion, decimal codReversoNomina, string observacionCuotaParte, decimal codEmpleado)
        {
            try
            {
                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    prc.ReversarASustanciacion(codPrestacion, codReversoNomina, observacionCuotaParte, codEmpleado);
                }
                return Json(new
                {
                    Result = 1

                });
            }

            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                });
            }

        }

        /// <summary>
        /// Opens the payroll reversal screen. If loading fails, an empty model is shown with the
        /// error.
        /// </summary>
        [HttpGet]
        public ActionResult ReversoPrestacionPension(decimal codReversoNomina)
        {
            ReversoProcesoPensionViewModel modelo = new ReversoProcesoPensionViewModel();
            try
            {
                using (PrestacionPensionPrc procesoPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    modelo = procesoPensionPrc.ReversoPension(codReversoNomina);
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            return View(modelo);
        }

        /// <summary>
        /// Returns the "_ListaObservaciones" partial with the observations for a case. The list is
        /// empty when the query fails.
        /// </summary>
        [HttpGet]
        public ActionResult VerObservaciones(decimal CodPrestacion)
        {
            var listObservaciones = new List<ObservacionReversarNomina>();
            try
            {
                using (PrestacionPensionPrc procesoPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    listObservaciones = procesoPensionPrc.ConsultarListaObservacionesNomina(CodPrestacion);
                }
            }
            catch (ApplicationException exc)
            {
                Mensajes.Agregar(exc.Message, null, ExcepcionTipo.Error);
                MostrarMensajes(Mensajes);
            }
            catch (Exception exc)
            {
                MostrarMensajes(exc);
            }
            // The partial is returned even after an error, so the caller always receives markup.
            return PartialView("_ListaObservaciones", listObservaciones);
        }

        /// <summary>
        /// Downloads the document stored for a payroll reversal. On any error, including no stored
        /// record, the response is plain text starting with "Error: " instead of a file.
        /// </summary>
        public ActionResult CargarDocumentoNominaReveso(decimal codReversoNomina)
        {
            try
            {
                using (var prc = new PrestacionPensionPrc(Motor))
                {
                    var objDocumento = prc.ObtenerDocReversoNomina(codReversoNomina);

                    // Without this check, the objDocumento.NOMBRE reads below would fail on a null
                    // record.
                    if (objDocumento == null)
                        throw new ApplicationException("No se encontró documento");

                    var prcDoc = new PrestacionDocumentoNasPrc();
                    var swDocumento = prcDoc.DescargarDocumentoPrestacion(codReversoNomina, "ReversoNomina", EnumPECarpeta.ReversoNomina, objDocumento.NOMBRE);
                    // The content type comes from the stored file name, while the browser is
                    // offered NOMBREORIGINAL as the download name.
                    var contentType = MimeTypes.GetContentType(objDocumento.NOMBRE);
                    return File(swDocumento, contentType, objDocumento.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a payroll reversal with a required observation and an optional attached file.
        /// The size is checked before anything changes. Then the return is recorded, and the file
        /// is stored in the case's folder and registered against the case.
        /// </summary>
        [HttpPost]
        public JsonResult DevolverNominaReverso()
        {
            try
            {
                // Only the first uploaded file is ever looked at.
                if (Request.Files.Count != 0)
                {
                    var archivo = Request.Files[0];
                    // The limit is 5,120,000 bytes, checked against ContentLength before anything
                    // is written.
                    if (archivo.ContentLength > 5120000)
                        return Json(new { Result = 0, ex = "No puede cargar un archivo cuyo peso supera los 5 Mb" });
                }
                // Convert.ToDecimal turns a missing form value into 0, and Convert.ToString keeps
                // it null, which the check below rejects.
                decimal codReversoNomina = Convert.ToDecimal(Request.Form["codReversoNomina"]);
                string observacion = Convert.ToString(Request.Form["observacion"]);
                decimal codPrestacion = 0;

                if (string.IsNullOrEmpty(observacion))
                    throw new ApplicationException("La observación no puede ir vacía.");

                using (var prcPre = new PrestacionPensionPrc(Motor))
                {
                    // The return comes before the upload, because the case code it returns is
                    // needed to name and store the file.
                    codPrestacion = prcPre.DevolverNominaReverso(codReversoNomina, observacion);
                }

                // With no file, nothing more needs doing once the return is recorded.
                if (Request.Files.Count == 0)
                    return Json(new { Result = 1 });

                string[] fileFullName;
                string fileName = "";

                HttpFileCollectionBase files = Request.Files;
                HttpPostedFileBase file = files[0];

                // For these two browser names the posted FileName is split on backslashes and only
                // the last part is kept, so "C:\docs\acta.pdf" becomes "acta.pdf". Other browsers
                // keep FileName as posted.
                if (Request.Browser.Browser.ToUpper() == "IE" || Request.Browser.Browser.ToUpper() == "INTERNETEXPLORER")
                {
                    fileFullName = file.FileName.Split('\\');
                    fileName = fileFullName[fileFullName.Length - 1];
                }
                else
                {
                    fileName = file.FileName;
                }

                using (PrestacionPensionPrc prc = new PrestacionPensionPrc(Motor))
                {
                    // The name used for storage comes from the process. The client's name is kept
                    // separately, so downloads can offer the original name.
                    var nameDocumentPe = prc.ObtenerNombreArchivoReverso(fileName, codPrestacion);
                    var prcDocumentoNas = new PrestacionDocumentoNasPrc();
                    prcDocumentoNas.CargarDocumentoPrestacion(codPrestacion, "ReversoNomina", EnumPECarpeta.ReversoNomina, file.InputStream, nameDocumentPe);
                    // The record stores both names plus the Pension folder name, which
                    // CargarDocumentoNominaReveso later reads back.
                    prc.GuardarDocReversoNom(codPrestacion, nameDocumentPe, fileName, EnumPESharepointCarpeta.Pension.ToString());
                }
                return Json(new
                {
                    Result = 1
                });
            }
            catch (Exception exc)
            {
                return Json(new
                {
                    Result = 0,
                    ex = exc.Message
                });
            }
        }

        #endregion
    }
}
