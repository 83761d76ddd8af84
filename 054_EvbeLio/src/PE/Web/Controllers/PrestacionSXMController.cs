/*
 * Runs the web screens for SXM benefit requests (prestaciones): search, opening a request for
 * reading or editing, approval and return, beneficiaries, liquidation and determination steps,
 * bulk assignment, and embargo notes. Each action opens a process object built on the shared
 * Motor, such as SancionMoraPrc, PrestacionOTPrc or LiquidacionPrestacionProcesoPrc, inside a
 * using block, calls it, and returns a view, partial view, redirect or JSON reply. Private Cargar*
 * helpers read comma-separated configuration values and fill ViewBag dropdown lists, which the
 * views read by fixed key names. Consultar and SolicitudOT pick the latest process and redirect
 * into Solicitud with an encrypted operation token, and Solicitud tells reading apart from editing
 * by comparing that token. After a successful post, the screens return to Filtro using the ID held
 * in TempData["IDMM"].
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EvbeLio.HG.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Web.Controllers;
using EvbeLio.PP.BD;
using EvbeLio.PP.Web.Controllers;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System;
using System.Web;
using Log_M = FendaNo.Modelo.PE.TO.Log_M_TO;
using Mensaje_MPE = FendaNo.Modelo.FM.Mensaje_MPE;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Uses Motor, Mensajes, MostrarMensajes, ConfigurarBotones, CargarListaPE and
    /// CargarSelectList, none of which are declared in this class, so they come from
    /// PEBaseController or its ancestors.
    /// </summary>
    public class PrestacionSXMController : PEBaseController
    {
        /// <summary>
        /// Runs before every action in this controller. The base setup runs first, and then the
        /// same ConfigurarBotones flags are applied to every screen.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            ConfigurarBotones(true, false, false, true, false);
        }

        /// <summary>
        /// Liquidation is enabled when the SXMLIQHAB setting reads S, and a missing setting
        /// defaults to S. The method always returns a fresh filter model, even after an error, so
        /// the page still renders with any queued messages.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            try
            {
                ViewBag.HabilitarLiquidacion = Motor.LeerConfiguracion2("SXMLIQHAB", "S") == "S";
                CargarListaTipoPrestacionPadre(true);
                CargarListaEstados();
                CargarListaTipoConsulta();
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(new PrestacionSXMFiltroViewModel());
        }

        /// <summary>
        /// The dropdowns are loaded before the query runs, so a failing CargarFiltro still leaves
        /// them in ViewBag for the rerendered page. The posted filter object is passed to
        /// CargarFiltro and then rendered, so the view shows whatever that call set on it.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(PrestacionSXMFiltroViewModel filtro)
        {
            try
            {
                ViewBag.HabilitarLiquidacion = Motor.LeerConfiguracion2("SXMLIQHAB", "S") == "S";
                CargarListaTipoPrestacionPadre(true);
                CargarListaEstados();
                CargarListaTipoConsulta();
                // Disposes the process object as soon as the filter is loaded. The view gets only
                // the filter object that was filled in.
                using (var ss = new SancionMoraPrc(Motor))
                {
                    ss.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(filtro);
        }
        

        /// <summary>
        /// Opens the process with the highest CODPROCESOPRESTACION for the request. The request
        /// needs at least one process row: with none, LastOrDefault yields null and reading its
        /// code throws. There is no try block here, so lookup errors go to the MVC pipeline. A
        /// request still in the Solicitada state goes to SolicitudOT for editing, and any other
        /// state goes to Solicitud as read-only.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion)
        {
            using (var ss = new SancionMoraPrc(Motor))
            {
                var listaProcesoPrestacion = ss.SeleccionarProcesoPrestacion(codPrestacion);
                decimal codProceso = listaProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                var prestacion = ss.SeleccionarPrestacionSXM(codPrestacion);

                if (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.Solicitada)
                {
                    return RedirectToAction("SolicitudOT", new { codPrestacion });
                }
                else
                {
                    // The bool false reaches Solicitud's string parameter as the text False. That
                    // is not S, so the view treats it as something other than a final approval.
                    const bool esAprobacionFinal = false;
                    // The CONSULTAR token never equals the encrypted EDITAR text that Solicitud
                    // compares against, so the form opens without editing unless the request is
                    // Devuelta.
                    var op = Motor.Seguridad.Encriptar("CONSULTAR");
                    return RedirectToAction("Solicitud", new { codProceso, esAprobacionFinal, op });
                }
            }

        }


        /// <summary>
        /// Works like Consultar but always sends the encrypted EDITAR token, so Solicitud opens in
        /// edit mode. It also needs at least one process row for the request.
        /// </summary>
        [HttpGet]
        public ActionResult SolicitudOT(decimal codPrestacion)
        {
            using (var ss = new SancionMoraPrc(Motor))
            {
                var listaProcesoPrestacion = ss.SeleccionarProcesoPrestacion(codPrestacion);
                decimal codProceso = listaProcesoPrestacion.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
                var prestacion = ss.SeleccionarPrestacionSXM(codPrestacion);
                // Example: a request in the Rechazada or DevueltaCDP state sends S, while a
                // request in the Solicitada state sends N. Only the five listed states produce S.
                var esAprobacionFinal = (prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.Anulada
                                         || prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.Revocada
                                         || prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.Rechazada
                                         || prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.Devuelta
                                         || prestacion.CODESTADOPRESTACION == (decimal)EnumEstadoPrestacion.DevueltaCDP
                                        ) ? "S" : "N";
                var op = Motor.Seguridad.Encriptar("EDITAR");
                return RedirectToAction("Solicitud", new { codProceso, esAprobacionFinal, op });
            }
        }


        /// <summary>
        /// Builds the request form from the process code. The method parameter OP also receives the
        /// route value op, because MVC binding ignores case. If loading fails, the view renders the
        /// empty model created before the try block.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codProceso, string esAprobacionFinal, string OP)
        {
            var solicitud = new SolicitudSXMViewModel();
            try
            {
                ViewBag.EsAprobacionFinal = esAprobacionFinal;

                string configValidarTramite;
                var listaTT = new List<decimal>();
                using (var ss = new SancionMoraPrc(Motor))
                {
                    CargarListas();
                    // Replaces the empty model with the stored request. The dropdown loads that
                    // follow take their codes from it, so this call must come first.
                    solicitud = ss.CargarSolicitudHW(codProceso);
                    CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                    CargarListaRadicacionPrevia(solicitud.DatosEmpleado.CodEmpleado, solicitud.CodTipoPrestacion);
                    ViewBag.ListaPensionReconocida = new List<SelectListItem>();
                    CargarListaTipoCesantia();
                    // A null cesantía type or motive becomes 0, and that value then selects the
                    // configuration key or list used by the next three helpers.
                    CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);
                    CargarListaMotivoCambioRegimen(solicitud.CodTipoCesantia ?? 0);
                    CargarListaRegimenParcial(solicitud.CodMotivoCambioRegimen ?? 0);
                    // A returned (Devuelta) request is always editable, whatever token arrived.
                    if (solicitud.CodEstadoPrestacion == (decimal)EnumEstadoPrestacion.Devuelta)
                    {
                        solicitud.EsEditar = true;
                    }
                    else
                    {
                        // Edit mode turns on only when the incoming token matches a fresh
                        // encryption of EDITAR. That works only if Encriptar gives the same output
                        // for the same input on each call.
                        solicitud.EsEditar = Motor.Seguridad.Encriptar("EDITAR") == OP;
                    }
                }

                configValidarTramite = Motor.LeerConfiguracion2("PRESXM_REQLIQ", "N");
                solicitud.EncenderCamposCes = Motor.LeerConfiguracion2("PRESXMHABCAMP", "N") == "S";
                listaTT = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PRESXM_HABLIQ_TT", "0");
                // Example: with PRESXM_REQLIQ set to S, PRESXM_HABLIQ_TT set to "4,7" and a
                // tramite code of 7, the flag is true. With tramite code 5, or with PRESXM_REQLIQ
                // missing (default N), it is false.
                ViewBag.HabilitarActualizarLiquidar = configValidarTramite == "S" && listaTT.Contains(solicitud.CodTipoTramite);

                // A message returned by the registry lookup is shown as information, not as an
                // error, and the form still renders.
                if (!string.IsNullOrEmpty(solicitud.DatosRegistraduria.MensajeError))
                {
                    Mensajes.Agregar(solicitud.DatosRegistraduria.MensajeError, null, ExcepcionTipo.Informacion);
                    MostrarMensajes(Mensajes);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(solicitud);
        }

        /// <summary>
        /// Handles every button on the request form. Each button arrives as a string that is
        /// non-empty only when that button was pressed. Every path ends in a redirect, including
        /// the two error paths.
        /// </summary>
        [HttpPost]
        public ActionResult Solicitud(SolicitudOTViewModel solicitud, string aceptar, string devolver, string editar, string aprobar, string rechazar)
        {
            try
            {
                CargarListas();
                CargarListaMotivo(solicitud.CodTipoPrestacionPadre, solicitud.CodTipoPrestacion, solicitud.CodTipoTramite);
                CargarListaRadicacionPrevia(solicitud.DatosEmpleado.CodEmpleado, solicitud.CodTipoPrestacion);
                ViewBag.ListaPensionReconocida = new List<SelectListItem>();
                CargarListaTipoCesantia();
                CargarListaMotivoCesantia(solicitud.CodTipoCesantia ?? 0);
                CargarListaMotivoCambioRegimen(solicitud.CodTipoCesantia ?? 0);
                CargarListaRegimenParcial(solicitud.CodMotivoCambioRegimen ?? 0);
                using (var ss = new SancionMoraPrc(Motor))
                {
                    // Because && binds tighter than ||, this reads: aceptar pressed, or devolver
                    // containing 1, or rechazar containing 1. Example: rechazar="1" checks
                    // ACCHWSOL. rechazar="2" fails here and reaches the second test through the
                    // plain rechazar check, so it checks ACCHWAPR. devolver="2" also checks
                    // ACCHWAPR. A devolver value with neither 1 nor 2 skips both checks.
                    if (!string.IsNullOrEmpty(aceptar) || !string.IsNullOrEmpty(devolver) && devolver.Contains("1") || !string.IsNullOrEmpty(rechazar) && rechazar.Contains("1"))
                    {
                        ss.ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHWSOL", true);
                    }
                    else if (!string.IsNullOrEmpty(editar) || !string.IsNullOrEmpty(aprobar) || !string.IsNullOrEmpty(rechazar) || !string.IsNullOrEmpty(devolver) && devolver.Contains("2") || !string.IsNullOrEmpty(rechazar) && rechazar.Contains("2"))
                    {
                        ss.ValidarEstadoEfecto(Motor, solicitud.CodPrestacion, "ACCHWAPR", true);
                    }

                    // Editing saves the form and goes back to the edit screen. It does not advance
                    // the workflow.
                    if (!string.IsNullOrEmpty(editar))
                    {
                        ss.GuardarSolicitud(solicitud, true);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("SolicitudOT", new { solicitud.CodPrestacion });
                    }
                    else
                    {
                        // Every other post, including one where no button is set, goes to
                        // AprobarSolicitud with the raw button strings, and the outcome is decided
                        // there. The user then returns to the filter page.
                        ss.AprobarSolicitud(solicitud, aceptar, devolver, aprobar, rechazar);
                        Mensajes.AgregarExitoso("U");
                        MostrarMensajes(Mensajes);
                        return RedirectToAction("Filtro", new { ID = TempData["IDMM"], T = "I" });
                    }
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
                // Uses the EsEditar value posted back with the form to choose the return page: the
                // edit screen, or the read-only Consultar route.
                if (solicitud.EsEditar)
                    return RedirectToAction("SolicitudOT", new { solicitud.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { solicitud.CodPrestacion });
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
                if (solicitud.EsEditar)
                    return RedirectToAction("SolicitudOT", new { solicitud.CodPrestacion });
                else
                    return RedirectToAction("Consultar", new { solicitud.CodPrestacion });
            }
        }




        /// <summary>
        /// Looks up a document number in the civil registry and returns only the state, date of
        /// death and deceased flag. In these JSON replies, Error = 1 marks success and Error = 0
        /// carries the exception message.
        /// </summary>
        public JsonResult InteroperarRegistraduria(string numDocumento)
        {
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                {
                    var datosEmpleado = ss.InteroperacionRegistraduria(numDocumento);
                    return Json(new { Error = 1, datosEmpleado.Estado, datosEmpleado.FechaDefuncion, datosEmpleado.DocenteFallecido }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the computed age and its text form, both produced by one CalcularEdad call
        /// through its return value and its out parameter.
        /// </summary>
        public JsonResult CalcularEdad(string fechaNacimiento)
        {
            try
            {
                using (var ss = new PrestacionEconomicaPrc(Motor))
                {
                    string edad = ss.CalcularEdad(fechaNacimiento, out var edadCadena);
                    return Json(new { Error = 1, edad, edadCadena }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns an empty beneficiary row for the client to add. It loads the four dropdowns the
        /// _Beneficiario partial reads. This uses the unfiltered document-type list, not the
        /// configured one.
        /// </summary>
        public ActionResult AdicionarBeneficiario()
        {
            var beneficiario = new PrestacionOTBeneficiario();
            CargarListaTipoDocumentoTodos(true);
            CargarListaParentesco();
            CargarListaBanco(true);
            CargarListaTipoCuenta(true);
            return PartialView("_Beneficiario", beneficiario);
        }

        /// <summary>
        /// Renders the beneficiary grid for a request. If loading fails, it renders the partial
        /// with an empty list and puts the error text in ViewBag.MensajeError instead of throwing.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion, string esAprobacionFinal)
        {
            var beneficiarios = new List<PrestacionOTBeneficiario_M>();

            ViewBag.EsAprobacionFinal = esAprobacionFinal;

            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                using (var ps = new PrestacionOTPrc(Motor))
                {
                    var prestacion = ss.SeleccionarPrestacionOT(codPrestacion);

                    CargarListaTipoDocumentoTodos(true);
                    CargarListaParentesco();
                    CargarListaBanco(true);
                    CargarListaTipoCuenta(true);

                    beneficiarios = ps.CargarBeneficiarios(codPrestacion);
                    // Beneficiary inconsistencies are checked only when the caller passes S, that
                    // is, on the final-approval screens that SolicitudOT marks.
                    if (esAprobacionFinal == "S") ps.BeneficiarioListaValidarInconsistencias(codPrestacion, beneficiarios);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }
            
            return PartialView("_ListaBeneficiarioSXM", beneficiarios);
        }

        /// <summary>
        /// Saves a beneficiary from the posted fields. Any exception becomes an Error = 0 reply.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarBeneficiario(PrestacionOTBeneficiario beneficiario)
        {
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    ss.GuardarBeneficiario(beneficiario, "");
                }

                return Json(new { Error = 1 });
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Reads the beneficiary first so that an unknown code gives a readable message, not
        /// whatever the delete would report.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarBeneficiario(decimal codBeneficiario)
        {
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    var beneficiario = ss.SeleccionarBeneficiario(codBeneficiario);
                    // The ApplicationException is caught below and returned as Error = 0 with this
                    // message.
                    if (beneficiario == null) throw new ApplicationException($"No se encontró el beneficiario con código {codBeneficiario}");
                    ss.EliminarBeneficiario(codBeneficiario);
                }

                return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Changes the suspended flag of one beneficiary. The code must exist, which the same
        /// read-then-throw check enforces.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendido(decimal codPrestacionOTBeneficiario, string suspendido)
        {
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    var beneficiario = ss.SeleccionarBeneficiario(codPrestacionOTBeneficiario);
                    if (beneficiario == null)
                        throw new ApplicationException($"No se encontró el beneficiario con código {codPrestacionOTBeneficiario}");
                    ss.ActualizarSuspendido(codPrestacionOTBeneficiario, suspendido);

                    return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }



        /// <summary>
        /// Opens the liquidation screen with the salary history and any stored liquidation detail
        /// and reference rows. If loading fails, it redirects to Filtro instead of showing a
        /// partial screen.
        /// </summary>
        public ActionResult Liquidacion(decimal codPrestacion)
        {
            var historiaSalarialListas = new HistoriaSalarialSXMListas();
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                using (var lp = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    ss.SeleccionarHistoriaSalarialSXM(codPrestacion, historiaSalarialListas);
                    historiaSalarialListas.ListaLiquidacion = lp.SeleccionarLiquidacionDet(codPrestacion);
                    historiaSalarialListas.ListaLiquidacionRef = lp.SeleccionarLiquidacionDetRef(codPrestacion);
                    // The screen counts as liquidated only when detail rows exist. A null or empty
                    // list leaves the flag false.
                    historiaSalarialListas.Liquidado = historiaSalarialListas.ListaLiquidacion != null && historiaSalarialListas.ListaLiquidacion.Any();
                    using (var ls = new PEListaPrc(Motor))
                    {
                        // Takes the text of the first SXMLIQACEPTAR message row. The
                        // null-conditional chain tolerates a null result or no rows, and a blank
                        // result falls back to a reminder to configure that message.
                        historiaSalarialListas.MensajeAceptar = ls.ObtenerLista<Mensaje_MPE>(x => x.CODMENSAJE == "SXMLIQACEPTAR")?.FirstOrDefault()?.MENSAJE;
                        if (string.IsNullOrEmpty(historiaSalarialListas.MensajeAceptar)) historiaSalarialListas.MensajeAceptar = "Configure el mensaje SXMLIQACEPTAR";
                    }

                    return View(historiaSalarialListas);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// Handles the liquidation buttons in this order: calcular, aceptar, devolver. Any other
        /// post, including one with only asignar or rechazar, ends in the unknown-action
        /// ApplicationException.
        /// </summary>
        [HttpPost]
        public ActionResult Liquidacion(HistoriaSalarialSXMListas historiasalarialOTlistas,
            string calcular, string asignar, string aceptar, string rechazar, string devolver)
        {
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                using (var lp = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    // The code, factor log and cuotas-partes values are copied from the posted
                    // model here, because the model is replaced by the stored liquidation a few
                    // lines below.
                    var codPrestacion = historiasalarialOTlistas.CodPrestacion;
                    var factorLog = historiasalarialOTlistas.CodFactorLog;
                    var esCuotasPartes = historiasalarialOTlistas.EsCuotasPartes;
                    // A calculation log is requested only when a factor code was posted. The log
                    // covers that one factor and goes to a file. A blank code passes null.
                    var log = string.IsNullOrWhiteSpace(factorLog) ? null : new Log_M
                    {
                        EscribirLog = true,
                        CodFactorLista = new List<string> { factorLog },
                        Salida = "Archivo"
                    };

                    // Reloads the liquidation from the database and puts back the two user-entered
                    // fields, so the view shows stored data together with the user's choices.
                    historiasalarialOTlistas = ss.ObtenerLiquidacion(historiasalarialOTlistas.CodPrestacion);
                    historiasalarialOTlistas.CodFactorLog = factorLog;
                    historiasalarialOTlistas.EsCuotasPartes = esCuotasPartes;

                    // Calculating keeps the user on this screen with fresh results and the log
                    // file. It does not advance the workflow.
                    if (!string.IsNullOrEmpty(calcular))
                    {
                        historiasalarialOTlistas.ArchivoLog = lp.Calcular(codPrestacion, log);
                        if (lp.CalculoExitoso)
                        {
                            historiasalarialOTlistas.ListaLiquidacion = lp.SeleccionarLiquidacionDet(codPrestacion);
                            historiasalarialOTlistas.ListaLiquidacionRef = lp.SeleccionarLiquidacionDetRef(codPrestacion);
                            historiasalarialOTlistas.Liquidado = true;
                            Mensajes.Agregar("Liquidación exitosa, revise los resultados");
                        }
                        else
                            throw new ApplicationException(lp.ErrorCalculo);

                        MostrarMensajes(Mensajes);
                        return View(historiasalarialOTlistas);
                    }
                    else if (!string.IsNullOrEmpty(aceptar))
                    {
                        // Accepting completes the current phase. Returning (devolver) sends the
                        // request back, and both then go to the filter page.
                        ss.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.CompletarFase, false, false);
                        Mensajes.AgregarExitoso("U");
                    }
                    else if (!string.IsNullOrEmpty(devolver))
                    {
                        ss.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Devolver, false, false);
                        Mensajes.AgregarExitoso("U");
                    }
                    else
                        throw new ApplicationException("Acción desconocida");

                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro", new { ID = TempData["IDMM"], T = "I" });
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            // Reached only after an exception. It renders whatever model was last assigned: the
            // reloaded one if ObtenerLiquidacion succeeded, otherwise the posted one.
            return View(historiasalarialOTlistas);
        }


        /// <summary>
        /// Loads the same data as the liquidation screen but without the accept message, and marks
        /// the model as a determination so the shared view can behave accordingly.
        /// </summary>
        public ActionResult Determinacion(decimal codPrestacion)
        {
            var historiaSalarialListas = new HistoriaSalarialSXMListas();
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                using (var lp = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    ss.SeleccionarHistoriaSalarialSXM(codPrestacion, historiaSalarialListas);
                    
                    historiaSalarialListas.ListaLiquidacion = lp.SeleccionarLiquidacionDet(codPrestacion);
                    historiaSalarialListas.ListaLiquidacionRef = lp.SeleccionarLiquidacionDetRef(codPrestacion);
                    historiaSalarialListas.Liquidado = historiaSalarialListas.ListaLiquidacion != null && historiaSalarialListas.ListaLiquidacion.Any();
                    historiaSalarialListas.Determinacion = "S";

                    return View(historiaSalarialListas);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return RedirectToAction("Filtro");
        }

        /// <summary>
        /// Handles the determination buttons. Only aceptar and devolver move the workflow, and
        /// unlike Liquidacion the posted model is not reloaded, so an error rerenders the posted
        /// data.
        /// </summary>
        [HttpPost]
        public ActionResult Determinacion(HistoriaSalarialSXMListas historiasalarialOTlistas,
            string calcular, string asignar, string aceptar, string rechazar, string devolver)
        {
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                using (var lp = new LiquidacionPrestacionProcesoPrc(Motor))
                {
                    // Returning or rejecting needs an observation that is not blank after
                    // trimming. A rejection that passes this check still ends in the
                    // unknown-action error below.
                    if ((!string.IsNullOrWhiteSpace(devolver)
                        || !string.IsNullOrWhiteSpace(rechazar)) && string.IsNullOrWhiteSpace(historiasalarialOTlistas.Observacion?.Trim()))
                        throw new ApplicationException("Si esta devolviendo la solicitud, es obligatoria la observación");
                    var codPrestacion = historiasalarialOTlistas.CodPrestacion;
                    // soloSED is passed as true only when the posted scenario's OpcionPago is 3.
                    // Both workflow moves receive it.
                    var cierreVoluntario = historiasalarialOTlistas.DatosEscenario.OpcionPago == 3;

                    if (!string.IsNullOrEmpty(aceptar))
                    {
                        ss.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.CompletarFase, false, false, soloSED: cierreVoluntario);
                        Mensajes.AgregarExitoso("U");
                    }
                    else if (!string.IsNullOrEmpty(devolver))
                    {
                        // Only a return passes the observation along with the phase change.
                        ss.MoverASiguientePaso(codPrestacion, EnumEstadoPaso.Devolver, false, false, observacion: historiasalarialOTlistas.Observacion, soloSED: cierreVoluntario);
                        Mensajes.AgregarExitoso("U");
                    }
                    else
                        throw new ApplicationException("Acción desconocida");

                    MostrarMensajes(Mensajes);
                    return RedirectToAction("Filtro", new { ID = TempData["IDMM"], T = "I" });
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(historiasalarialOTlistas);
        }


        

        /// <summary>
        /// Renders the manual reference factors for a request. If loading fails, it renders an
        /// empty list, with the error text built by UtilHGPrc.ObtenerCadenaMensajeException.
        /// </summary>
        public ActionResult CargarFactorManualRef(decimal codPrestacion)
        {
            var factores = new List<FactorManualRef_M>();
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    factores = ss.CargarFactorManualRef(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                ViewBag.MensajeError = "Error cargando los factores manuales: " + mensajeError;
            }
            
            return PartialView("_ListaFactorManualRef", factores);

        }

        /// <summary>
        /// Returns the blank form used to add one manual reference factor.
        /// </summary>
        public ActionResult AdicionarFactorManualRef()
        {
            return PartialView("_FactorManualRef");
        }

        /// <summary>
        /// Stores a factor code and its value for the request, passing both strings through
        /// unchanged. Any failure becomes an Error = 0 reply with the composed exception text.
        /// </summary>
        [HttpPost]
        public JsonResult GuardarFactorManualRef(decimal codPrestacion, string codFactor, string valor)
        {
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    ss.GuardarFactorManualRef(codPrestacion, codFactor, valor);
                }

                return Json(new { Error = 1 });
            }
            catch (Exception ex)
            {
                var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Error = 0, Mensaje = mensajeError });
            }
        }

        /// <summary>
        /// Removes one factor, identified by the request code and the factor code together.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult EliminarFactorManualRef(decimal codPrestacion, string codFactor)
        {
            try
            {
                using (var ss = new PrestacionOTPrc(Motor))
                {
                    ss.EliminarFactorManualRef(codPrestacion, codFactor);
                }

                return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                var mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                return Json(new { Error = 0, Mensaje = mensajeError }, JsonRequestBehavior.AllowGet);
            }
        }

        
        /// <summary>
        /// Loads the six dropdowns that both Solicitud actions need. Its document-type list is the
        /// configured one, not the unfiltered one.
        /// </summary>
        private void CargarListas()
        {
            CargarListaParentesco();
            CargarListaTipoCuenta(true);
            CargarListaBanco(true);
            CargarListaTipoFallo(true);
            CargarListaTipoDocumento(true);
            CargarListaInstancia(true);
        }

        

        /// <summary>
        /// Returns the benefit types under a parent for the cascading dropdown. The helper fills
        /// ViewBag first, and the same list is then serialized as JSON.
        /// </summary>
        public ActionResult FiltrarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            CargarListaTipoPrestacion(codTipoPrestacionPadre);
            return Json(ViewBag.ListaTipoPrestacion, JsonRequestBehavior.AllowGet);
        }

        public ActionResult FiltrarTipoTramite(decimal codTipoPrestacion)
        {
            CargarListaTipoTramite(codTipoPrestacion);
            return Json(ViewBag.ListaTipoTramite, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Lists the parent benefit types with OPCIONES equal to 2 whose parent code is in
        /// TIPTRAPADSXM, sorted by name. Example: a setting of "3,5" keeps rows with parent 3 or 5.
        /// Any entry that is not a number makes decimal.Parse throw.
        /// </summary>
        private void CargarListaTipoPrestacionPadre(bool agregarItemSeleccionar = false)
        {
            var tipoTram = Motor.LeerConfiguracion2("TIPTRAPADSXM", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && tipoTram.Contains((decimal)x.CODTIPOPRESTACIONPADRE))
                        .OrderBy(o => o.TIPOPRESTACION);
            ViewBag.ListaTipoPrestacionPadre = CargarSelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private void CargarListaTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            var lista = CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
            ViewBag.ListaTipoPrestacion = CargarSelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        /// <summary>
        /// Runs in two steps. It first finds the link rows for this benefit type whose tramite is
        /// in TIPOTRAMSXM, then loads the tramite catalog rows with those codes, so only configured
        /// tramites linked to the type appear.
        /// </summary>
        private void CargarListaTipoTramite(decimal codTipoPrestacion)
        {
            var tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();
            List<TipoOTXTipoTramite_MPE> listaTipo = CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion && tipoTram.Contains(x.CODTIPOTRAMITE))
                .ToList();
            List<decimal> fff = listaTipo.Select(c => c.CODTIPOTRAMITE).ToList();
            var lista = CargarListaPE<TipoTramiteOT_MPE>(x => fff.Contains(x.CODTIPOTRAMITE));

            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }


        /// <summary>
        /// Loads every request state, unfiltered.
        /// </summary>
        private void CargarListaEstados(bool agregarItemSeleccionar = false)
        {
            var lista = CargarListaPE<EstadoPrestacionOT_MPE>();
            ViewBag.ListaEstados = CargarSelectList(lista, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        /// <summary>
        /// Builds a fixed three-option list (all, manage, consult) with Gestionar preselected. No
        /// database values are involved.
        /// </summary>
        private void CargarListaTipoConsulta()
        {
            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lista = new List<SelectListItem>();

                lista.Add(new SelectListItem() { Value = "T", Text = "Todos" });
                lista.Add(new SelectListItem() { Value = "G", Text = "Gestionar", Selected = true });
                lista.Add(new SelectListItem() { Value = "C", Text = "Consultar" });

                ViewBag.ListaTipoConsulta = lista;
            }
        }

        /// <summary>
        /// Loads requester types from the general catalog, including its select item, for the
        /// assignment (reparto) screen.
        /// </summary>
        private void CargarListaTipoSolicitante()
        {
            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = cs.CargarListaTipoSolicitante(true);
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Fills three parentesco lists: the full list, a beneficiary list without the codes in
        /// PRESXM_NOPARENTESCO (default "13,14"), and the pension parentesco grid list.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (var cs = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor))
            {
                var listaNo = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PRESXM_NOPARENTESCO", "13,14");
                var lista = CargarListaPE<ParentescoRepresentante_MPE>().ToList();

                ViewBag.ListaParentesco = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO");

                // FindAll returns a new list, so ListaParentesco, which was built from the earlier
                // list, keeps every entry.
                lista = lista.FindAll(x => !listaNo.Contains(x.CODPARENTESCO));

                ViewBag.ListaParentescoBen = CargarSelectList(lista, "CODPARENTESCO", "PARENTESCO");
            }

            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = cs.CargarListaTipoParentescoPension(false, true);
                ViewBag.ListaParentescoGrid = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Loads account types from the general catalog and passes on the flag for adding a select
        /// item.
        /// </summary>
        private void CargarListaTipoCuenta(bool agregarItemSeleccionar = false)
        {
            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = cs.CargarListaTipoCuenta(false, agregarItemSeleccionar);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Code 0 is left out of the bank list.
        /// </summary>
        private void CargarListaBanco(bool agregarItemSeleccionar = false)
        {
            var bancos = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);
            ViewBag.ListaBanco = CargarSelectList(bancos, "CODBANCO", "BANCO");
        }

        /// <summary>
        /// Loads failure types without code 0, ordered by code.
        /// </summary>
        private void CargarListaTipoFallo(bool agregarItemSeleccionar = false)
        {
            var tipo = CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            ViewBag.ListaTipoFallo = CargarSelectList(tipo, "CODTIPOFALLO", "TIPOFALLO");
        }

        /// <summary>
        /// Uses the PREPENTIPDOC setting (default "1") to choose the document types.
        /// CargarListaTipoDocumentoTodos writes the same ViewBag key, so the list a view gets
        /// depends on which helper ran last.
        /// </summary>
        private void CargarListaTipoDocumento(bool agregarItemSeleccionar = false)
        {
            string configListaTipoDoc = PrestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "PREPENTIPDOC", "1");
            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = cs.CargarListaTipoDocumento(configListaTipoDoc, false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Loads instances without code 0, ordered by code.
        /// </summary>
        private void CargarListaInstancia(bool agregarItemSeleccionar = false)
        {
            var instancia = CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            ViewBag.ListaInstancia = CargarSelectList(instancia, "CODTIPOINSTANCIA", "TIPOINSTANCIA");
        }

        /// <summary>
        /// Loads document types without the configured filter. The beneficiary endpoints use this
        /// version.
        /// </summary>
        private void CargarListaTipoDocumentoTodos(bool agregarItemSeleccionar = false)
        {
            using (var cs = new ClasesGeneralesPrc(Motor))
            {
                var lsSel = cs.CargarListaTipoDocumento(false, agregarItemSeleccionar);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(lsSel.DataSource);
            }
        }

        /// <summary>
        /// Lists only the motives whose parent type, type and tramite all match the request.
        /// </summary>
        private void CargarListaMotivo(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            IEnumerable<PrestacionOTMotivo_VPE> listaMotivo;

            listaMotivo = CargarListaPE<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                                                                    && x.CODTIPOPRESTACION == codTipoPrestacion
                                                                    && x.CODTIPOTRAMITE == codTipoTramite);

            ViewBag.ListaMotivo = CargarSelectList(listaMotivo, "CODMOTIVO", "MOTIVO");
        }

        /// <summary>
        /// Lists the employee's earlier requests of the same benefit type, shown by their
        /// RADICADOXAA text, so the form can link to an earlier filing.
        /// </summary>
        private void CargarListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            IEnumerable<PrestacionPrevias_VPE> listaPrestacion;

            listaPrestacion = CargarListaPE<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == codEmpleado
                                                                    && x.CODTIPOPRESTACION == codTipoPrestacion);

            ViewBag.ListaRadicacionPrevia = CargarSelectList(listaPrestacion, "CODPRESTACIONECONOMICA", "RADICADOXAA");
        }


        /// <summary>
        /// Loads every cesantía type, unfiltered.
        /// </summary>
        private void CargarListaTipoCesantia()
        {
            var lista = CargarListaPE<PresOTTipoCes_TPE>();
            ViewBag.ListaTipoCesantia = CargarSelectList(lista, "CODTIPOCES", "TIPOCES");
        }

        /// <summary>
        /// The setting key contains the cesantía type code, so each type has its own list of
        /// phase-1 motives. A null type arrives as 0 and reads the _0 key, whose default "0" keeps
        /// only a motive with code 0.
        /// </summary>
        private void CargarListaMotivoCesantia(decimal codTipoCesantia)
        {
            var listaTC = Motor.LeerConfiguracion2($"PRESXM_TXM_HL_{codTipoCesantia}", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = CargarListaPE<PresOTCesMotivo_TPE>(x => x.FASE == 1 && listaTC.Contains(x.CODMOTIVOCES));
            ViewBag.ListaMotivoCesantia = CargarSelectList(lista, "CODMOTIVOCES", "MOTIVO");
        }

        /// <summary>
        /// AJAX endpoint that refreshes the regime-change motives when the cesantía type changes.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaMotivoCambioRegimen(decimal codTipoCesantia)
        {
            CargarListaMotivoCambioRegimen(codTipoCesantia);
            return Json(ViewBag.ListaMotivoCambioRegimen, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Works like the cesantía motives but reads the HW key family and keeps phase-2 motives.
        /// </summary>
        private void CargarListaMotivoCambioRegimen(decimal codTipoCesantia)
        {
            var listaTC = Motor.LeerConfiguracion2($"PRESXM_TXM_HW_{codTipoCesantia}", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = CargarListaPE<PresOTCesMotivo_TPE>(x => x.FASE == 2 && listaTC.Contains(x.CODMOTIVOCES));
            ViewBag.ListaMotivoCambioRegimen = CargarSelectList(lista, "CODMOTIVOCES", "MOTIVO");
        }

        /// <summary>
        /// AJAX endpoint that refreshes the partial-regime options when the regime-change motive
        /// changes.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaRegimenParcial(decimal codMotivoCambioRegimen)
        {
            CargarListaRegimenParcial(codMotivoCambioRegimen);
            return Json(ViewBag.ListaRegimenParcial, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Always starts with an empty (seleccionar) item. Anualizado and Retroactivo are added
        /// only when the motive is in PRESXM_MXR_HW. Example: with the setting "5,8", motive 8 gets
        /// three items and motive 3 gets one. With the default "0", a null motive, passed as 0,
        /// gets all three.
        /// </summary>
        public void CargarListaRegimenParcial(decimal codMotivoCambioRegimen)
        {
            var listaMXRP = Motor.LeerConfiguracion2("PRESXM_MXR_HW", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = new List<SelectListItem>();
            lista.Add(new SelectListItem() { Value = "", Text = "(seleccionar)", Selected = true });
            if (listaMXRP.Contains(codMotivoCambioRegimen))
            {
                lista.Add(new SelectListItem() { Value = "1", Text = "Anualizado" });
                lista.Add(new SelectListItem() { Value = "2", Text = "Retroactivo" });
            }
            ViewBag.ListaRegimenParcial = lista;
        }




        /// <summary>
        /// Shows the process history of a request. If loading fails, it renders a model holding
        /// only the request code.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacion(decimal codPrestacion)
        {
            // Drops any VALIDACION_MENSAJES entry still held in TempData so that it does not show
            // up on this page.
            TempData.Remove("VALIDACION_MENSAJES");
            ProcesoPrestacionOTViewModel prestacion = new ProcesoPrestacionOTViewModel();

            try
            {
                prestacion.CodPrestacion = codPrestacion;
                using (var ss = new SancionMoraPrc(Motor))
                {
                    prestacion = ss.CargarProcesoSXM(prestacion);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(prestacion);

        }


        /// <summary>
        /// Opens the assignment screen with its five dropdowns and an empty filter.
        /// </summary>
        [HttpGet]
        public ActionResult RepartoSXM()
        {
            try
            {
                CargarListaEstado();
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(new PEFiltroReparto());
        }

        /// <summary>
        /// Reloads the dropdowns, then lets CargarFiltroReparto work on the posted filter, which
        /// the view renders afterwards.
        /// </summary>
        [HttpPost]
        public ActionResult RepartoSXM(PEFiltroReparto filtro)
        {
            try
            {
                CargarListaEstado();
                using (var ss = new SancionMoraPrc(Motor))
                {
                    ss.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException e)
            {
                Mensajes.Agregar(e.Message, null, ExcepcionTipo.Alerta);
                MostrarMensajes(Mensajes);
            }
            catch (Exception e)
            {
                MostrarMensajes(e);
            }
            return View(filtro);
        }

        /// <summary>
        /// Assigns the listed requests to one user in a single call. Both exception types give the
        /// same Error = 0 reply.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                {
                    ss.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception e)
            {
                return Json(new { Error = 0, Mensaje = e.Message }, JsonRequestBehavior.AllowGet);
            }
        }




        /// <summary>
        /// Loads the dropdowns for the assignment screen. ListaTipoPrestacion and ListaTipoTramite
        /// come from the SXM-specific helpers, not the cascading ones.
        /// </summary>
        private void CargarListaEstado()
        {
            CargarListaTipoPrestacionSXM();
            CargarListaTipoTramiteSXM();
            CargarListaEstados();
            CargarListaTipoSolicitante();
            CargarListaEstadoReparto();
        }
        /// <summary>
        /// Configures the shared Buscar partial for a user search. Every field name, label and
        /// initial value is passed through ViewBag, so callers can rename the form fields.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO",
            string Usuario = "", string Descripcion = "", string CampoEtiqueta = "UsuarioAsignado", bool EsRequerido = false,
            bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // Points the partial at BuscarUsuarioDescripcion to resolve a typed user code into its
            // description.
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Returns the description from ValidaUsuarioRol as plain text. A blank code skips the
        /// lookup and returns an empty string.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string Descripcion = string.Empty;
            using (var sp = new ClasesGeneralesHGBD(Motor))
            {
                if (!String.IsNullOrWhiteSpace(Codigo))
                    Descripcion = sp.ValidaUsuarioRol(Codigo);
            }
            return Content(Descripcion);
        }
        

        /// <summary>
        /// Uses the same filter as the parent-type list but writes ListaTipoPrestacion, so the
        /// assignment screen lists parent types under that key.
        /// </summary>
        private void CargarListaTipoPrestacionSXM()
        {
            var tipoTram = Motor.LeerConfiguracion2("TIPTRAPADSXM", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && tipoTram.Contains((decimal)x.CODTIPOPRESTACIONPADRE)).OrderBy(o => o.TIPOPRESTACION);
            ViewBag.ListaTipoPrestacion = CargarSelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        /// <summary>
        /// Lists every tramite in TIPOTRAMSXM that has at least one link row, whatever the benefit
        /// type.
        /// </summary>
        private void CargarListaTipoTramiteSXM()
        {
            var tipoTram = Motor.LeerConfiguracion2("TIPOTRAMSXM", "0").Split(',').Select(decimal.Parse).ToArray();
            var listaTipo = CargarListaPE<TipoOTXTipoTramite_MPE>(x => tipoTram.Contains(x.CODTIPOTRAMITE)).ToList();
            var fff = listaTipo.Select(c => c.CODTIPOTRAMITE).ToList();
            var lista = CargarListaPE<TipoTramiteOT_MPE>(x => fff.Contains(x.CODTIPOTRAMITE));
            ViewBag.ListaTipoTramite = CargarSelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        /// <summary>
        /// Reads the state codes from the PRESXMLIFIESRE entry under PRESXMCONF (default "0") and
        /// lists only those states for the assignment filter.
        /// </summary>
        private void CargarListaEstadoReparto(bool agregarItemSeleccionar = false)
        {
            var estadosRepartoStr = Motor.LeerAliasNumero("PRESXMCONF", "PRESXMLIFIESRE", "0")
                .Split(',').Select(x => Convert.ToDecimal(x)).ToList();
            var lista = CargarListaPE<EstadoPrestacionOT_MPE>(x => estadosRepartoStr.Contains(x.CODESTADOPRESTACION));
            ViewBag.ListaEstadoReparto = CargarSelectList(lista, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }


        /// <summary>
        /// Renders the embargo observations of a request. If loading fails, it renders an empty
        /// list with the error text in ViewBag.
        /// </summary>
        public ActionResult CargarObsEmbargo(decimal codPrestacion)
        {
            var listaObs = new List<ObservacionEmbargoSXM_MPE>();
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                {
                    listaObs = ss.SeleccionarObservacionLista(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error: " + ex.Message;
            }

            return PartialView("_ObsEmbargoDet", listaObs);

        }
        /// <summary>
        /// Adds one embargo observation to the request and returns the usual Error flag reply.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObsEmbargo(decimal codPrestacion, string observacion)
        {
            try
            {
                using (var ss = new SancionMoraPrc(Motor))
                {
                    ss.InsertarObservacionEmbargo(codPrestacion, observacion);
                    return Json(new { Error = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }


        /// <summary>
        /// Parameterless constructor, so MVC can create the controller. It does nothing beyond the
        /// base constructor.
        /// </summary>
        public PrestacionSXMController()
        {
        }
    }
}
