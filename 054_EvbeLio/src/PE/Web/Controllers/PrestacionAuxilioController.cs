/*
 * Serves the screens and AJAX endpoints that drive auxilio prestaciones: filtering and mass
 * assignment, viewing and editing a request, beneficiaries, document criteria and observations,
 * salary history, and liquidation. Most actions open an AuxiliosPrc over the shared Motor inside a
 * using block, delegate the business work to it, and dispose it before the result is returned.
 * Page actions first fill ViewBag with dropdown lists through the private CargarLista* helpers,
 * because the views read those entries while rendering. JSON endpoints report their outcome the
 * same way: Error = 1 on success, or Error = 0 with the exception text in Mensaje. Page actions
 * instead route ApplicationException text through Mensajes as an Invalida message, and pass any
 * other exception whole to MostrarMensajes.
 */
namespace EvbeLio.PE.Web.Controllers
{
    #region Namespaces
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using AuxilioBeneficiario_MPE = FendaNo.Modelo.PE.AuxilioBeneficiario_MPE;
using EstadoPrestacionAuxilioEnum = FendaNo.Modelo.PE.EstadoPrestacionAuxilioEnum;
using HistoriaSalarialAuxilio_MPE = FendaNo.Modelo.PE.HistoriaSalarialAuxilio_MPE;
using MimeTypes = FendaNo.Comun.MimeTypes;
using PrestacionLiquidacionDet_MPE = FendaNo.Modelo.PE.PrestacionLiquidacionDet_MPE;
using TipoPrestacionAuxilioEnum = FendaNo.Modelo.PE.TO.TipoPrestacionAuxilioEnum;
    using EvbeLio.HG.BD;
    using EvbeLio.PP.Modelo;
    using EvbeLio.PP.BD;
    #endregion
    /// <summary>
    /// MVC controller for the auxilio workflow. It inherits Motor, Mensajes, MostrarMensajes,
    /// ConfigurarBotones and DataSourceASelectList from PEBaseController.
    /// </summary>
    public class PrestacionAuxilioController : PEBaseController
    {

        #region MetodosControles
        /// <summary>
        /// Runs before every action in this controller. The base hook runs first, so whatever it
        /// prepares is in place before the button configuration is applied.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);
            // Applies the same fixed button flags to every action. No action in this controller
            // overrides them.
            base.ConfigurarBotones(true, false, false, true, false);
        }

        /// <summary>
        /// Initial search page. It has no try/catch, so a failure while reading configuration or
        /// loading lists propagates out of the action.
        /// </summary>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The flag is true only when the PREECO_HABGES setting is exactly "S". A missing
            // setting falls back to "N" and disables it.
            ViewBag.HabilitarGestion = Motor.LeerConfiguracion2("PREECO_HABGES", "N") == "S";
            List<decimal> filtroEstado = new List<decimal>();
            using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
            {
                // The PREAUXLIFIESDD key selects which state codes this screen may list.
                // RepartoAuxilio uses PREAUXLIFIESRE instead.
                filtroEstado = procAux.ListaFiltroEstados("PREAUXLIFIESDD");
            }
            // Called after the using block, so the AuxiliosPrc is already disposed and the list
            // helpers open their own processors.
            CargarListasFiltro(filtroEstado);

            return View(new AuxilioFiltroViewModel());
        }

        /// <summary>
        /// Runs the search. It rebuilds the dropdowns and then hands the posted filter to
        /// CargarFiltro.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(AuxilioFiltroViewModel filtro)
        {
            try
            {
                ViewBag.HabilitarGestion = Motor.LeerConfiguracion2("PREECO_HABGES", "N") == "S";
                List<decimal> filtroEstado = new List<decimal>();
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    filtroEstado = procAux.ListaFiltroEstados("PREAUXLIFIESDD");
                    CargarListasFiltro(filtroEstado);
                    // The filtro instance passed here is the one rendered at the end, so anything
                    // CargarFiltro sets on it reaches the view. That stays true even when a later
                    // step throws.
                    procAux.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                // Any other exception goes to MostrarMensajes as a whole rather than as a queued
                // text.
                MostrarMensajes(ex);
            }
            // Whether the search worked or not, the same filter object is rendered again. The user
            // keeps the criteria they entered.
            return View(filtro);
        }

        /// <summary>
        /// Shows the process view for one prestación.
        /// </summary>
        [HttpGet]
        public ActionResult ProcesoPrestacionAuxilio(decimal codPrestacion)
        {
            ProcesoPrestacionAuxilio model = new ProcesoPrestacionAuxilio();
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // If loading throws, model keeps the empty ProcesoPrestacionAuxilio created
                    // above, and the view renders with it next to the error message.
                    model = procAux.CargarProcesoAuxilio(codPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View(model);
        }

        /// <summary>
        /// Read-only view of a request. It reuses the Editar view and switches off every action
        /// flag.
        /// </summary>
        [HttpGet]
        public ActionResult Consultar(decimal codPrestacion, string OP)
        {
            SolicitudAuxilio_M model = new SolicitudAuxilio_M();
            try
            {
                // Modo "U" is the same value both Editar actions set, so the shared view takes one
                // rendering path.
                ViewBag.Modo = "U";
                CargarListas();

                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    model = procAux.CargarSolicitudAuxilio(codPrestacion);
                    // All four permission flags are forced to false here, whatever state the
                    // request is in. Editar computes them instead.
                    model.PuedeDesistir = false;
                    model.PuedeEditar = false;
                    model.PuedeGestionar = false;
                    model.PuedeAdjuntar = false;

                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Renders "Editar" explicitly, because this action's own name would otherwise pick a
            // different view.
            return View("Editar", model);
        }

        /// <summary>
        /// Loads a request for editing. It derives the permission and control flags from the loaded
        /// data.
        /// </summary>
        [HttpGet]
        public ActionResult Editar(decimal codPrestacion, string OP)
        {
            SolicitudAuxilio_M model = new SolicitudAuxilio_M();
            try
            {
                ViewBag.Modo = "U";
                CargarListas();

                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    model = procAux.CargarSolicitudAuxilio(codPrestacion);
                    model.PuedeDesistir = false;
                    // Editing and attaching depend only on the request's current state code
                    // (Auxilio.CodEstadoPrestacion). Gestionar is checked against the prestación
                    // code instead.
                    model.PuedeEditar = procAux.PuedeEditar(model.Auxilio.CodEstadoPrestacion);
                    model.PuedeGestionar = procAux.PuedeGestionar(model.Prestacion.CodPrestacion);
                    model.PuedeAdjuntar = procAux.PuedeAdjuntar(model.Auxilio.CodEstadoPrestacion);
                    model.ControlAmparo = procAux.MostrarcontrolAmparo(codPrestacion);
                    model.ControlValidarFallecimiento = procAux.MostrarcontrolValidarFallecimiento(codPrestacion);
                    model.ControlRegimen = procAux.ValidarRegimenAuxilio(model.Prestacion.CodPrestacion);
                    // Fase comes from the state code, so two requests in the same state get the
                    // same phase.
                    model.Fase = procAux.ObtenerFase(model.Auxilio.CodEstadoPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            return View("Editar", model);
        }

        /// <summary>
        /// Saves an edited request and then redirects to the GET Editar, so a browser refresh
        /// repeats the GET and does not resend the form.
        /// </summary>
        [HttpPost]
        public ActionResult Editar(SolicitudAuxilio_M modelo)
        {
            try
            {
                ViewBag.Modo = "U";
                CargarListas();

                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // The posted changes are persisted only when the request is in
                    // SustanciacionRechazoPago or SustanciacionRechazoPagoActo. A post in any
                    // other state writes nothing and falls straight through to the reload.
                    if (modelo.Auxilio.CodEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPago.Id ||
                        modelo.Auxilio.CodEstadoPrestacion == (decimal)EstadoPrestacionAuxilioEnum.SustanciacionRechazoPagoActo.Id)
                    {
                        procAux.ActualizarPrestacionSutanciacionRechazoPago(modelo);
                    }

                    // modelo is replaced with freshly loaded data, so later steps work on stored
                    // values rather than on the posted ones.
                    modelo = procAux.CargarSolicitudAuxilio(modelo.Prestacion.CodPrestacion);
                    modelo.PuedeDesistir = false;
                    modelo.PuedeEditar = procAux.PuedeEditar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.PuedeGestionar = procAux.PuedeGestionar(modelo.Prestacion.CodPrestacion);
                    modelo.PuedeAdjuntar = procAux.PuedeAdjuntar(modelo.Auxilio.CodEstadoPrestacion);
                    modelo.ControlAmparo = procAux.MostrarcontrolAmparo(modelo.Prestacion.CodPrestacion);
                    modelo.ControlValidarFallecimiento = procAux.MostrarcontrolValidarFallecimiento(modelo.Prestacion.CodPrestacion);
                    modelo.ControlRegimen = procAux.ValidarRegimenAuxilio(modelo.Prestacion.CodPrestacion);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            // The route values come from whatever modelo holds at this point. The redirect is also
            // taken after a caught exception.
            return RedirectToAction("Editar", new
            {
                codPrestacion = modelo.Prestacion.CodPrestacion,
                OP = "Editar"
            });
        }

        /// <summary>
        /// AJAX state change for a request. It can record an optional observation first.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarSolicitud(ActualizarPrestacion_M modelo)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // Blank or whitespace-only observations are skipped, so no empty observation
                    // rows are written.
                    if (!string.IsNullOrWhiteSpace(modelo.Observacion))
                    {
                        using (PrestacionPrc procAfi = new PrestacionPrc(Motor))
                        {
                            // Written through a separate PrestacionPrc, with the flag "S", before
                            // the state update runs. The observation is therefore saved even if
                            // ActualizarSolicitud then throws.
                            procAfi.InsertarObservacion(modelo.CodPrestacion, modelo.Observacion, "S");
                        }
                    }

                    // Passes the HumanoWeb application id as the origin, together with the target
                    // step code and the actoAAA value from the form.
                    procAux.ActualizarSolicitud(modelo.CodPrestacion, modelo.CodEstadoPaso, (decimal)HumanoAppEnum.HumanoWeb.Id, modelo.actoAAA);
                    // In this controller's JSON convention, Error = 1 means success.
                    return Json(new { Error = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// AJAX trigger that requests GALBEDEX approval for one prestación. It returns only success
        /// or the failure message.
        /// </summary>
        [HttpPost]
        public JsonResult SolicitarAprobacionGALBEDEX(decimal codPrestacion)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // The JSON success result is returned only if this call does not throw.
                    procAux.SolicitarAprobacionGALBEDEX(codPrestacion);
                    return Json(new { Error = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Page for distributing requests among users. Its state dropdown is limited by the
        /// PREAUXLIFIESRE configuration key.
        /// </summary>
        [HttpGet]
        public ActionResult RepartoAuxilio()
        {
            try
            {
                List<decimal> filtroEstado = new List<decimal>();
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // Both RepartoAuxilio actions read this key, so the GET page and the posted
                    // search offer the same states.
                    filtroEstado = procAux.ListaFiltroEstados("PREAUXLIFIESRE");
                }
                CargarListasFiltro(filtroEstado);
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(new PEFiltroReparto());
        }

        /// <summary>
        /// Runs the distribution search. The posted filter is loaded and then rendered again.
        /// </summary>
        [HttpPost]
        public ActionResult RepartoAuxilio(PEFiltroReparto filtro)
        {
            try
            {
                List<decimal> filtroEstado = new List<decimal>();
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    filtroEstado = procAux.ListaFiltroEstados("PREAUXLIFIESRE");
                }
                CargarListasFiltro(filtroEstado);
                // Uses a second AuxiliosPrc instance, because the first one was disposed when the
                // state list was loaded.
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View(filtro);
        }

        /// <summary>
        /// Assigns a batch of prestaciones to one user. The anti-forgery attribute means the AJAX
        /// caller must post the token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // AsignarMasivo reports problems as a returned string rather than as an
                    // exception.
                    String mensajeError = procAux.AsignarMasivo(prestaciones, usuarioAsig);
                    // Only an exactly empty string counts as success. Any other value, null
                    // included, is sent back as Error = 0 with that value as Mensaje.
                    if (mensajeError == "")
                        return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                    else
                        return Json(new { Error = 0, Mensaje = mensajeError }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Records whether one document meets one criterion in a given phase. The call requires the
        /// anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarDocumentoAuxilio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool cumple)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // The bool is stored as "S" for true and "N" for false. Whatever message
                    // GuardarDocumentoCriterio returns is passed back next to Error = 1.
                    var mensaje = procAux.GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, (cumple ? "S" : "N"));
                    return Json(new { Error = 1, Mensaje = mensaje }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sets a beneficiary's percentage. The call requires the anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult PorcentajeBeneficiario(decimal codBeneficiario, decimal porcentaje)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.PorcentajeBeneficiario(codBeneficiario, porcentaje);
                    return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Partial list of beneficiaries. It has no verb attribute, so it also answers GET.
        /// </summary>
        public ActionResult CargarBeneficiarios(decimal codPrestacion, bool puedeGestionar)
        {
            List<AuxilioBeneficiario_L> lista = new List<AuxilioBeneficiario_L>();
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    lista = procAux.CargarBeneficiarios(codPrestacion);
                    // The loaded list is passed in for validation, and the same list is what gets
                    // rendered.
                    procAux.BeneficiarioListaValidarInconsistencias(codPrestacion, lista, puedeGestionar);
                }
            }
            catch (Exception ex)
            {
                // On failure the partial still renders. lista is still empty if loading failed,
                // and already filled if only validation failed.
                ViewBag.MensajeError = "Error cargando los beneficiarios: " + ex.Message;
            }

            return PartialView("_ListaBeneficiario", lista);
        }

        /// <summary>
        /// Shows the liquidation page for a prestación.
        /// </summary>
        [HttpGet]
        public ActionResult Liquidacion(decimal codPrestacion, string OP)
        {
            SolicitudAuxilioLiquidacion_M model = new SolicitudAuxilioLiquidacion_M();
            try
            {
                ViewBag.Modo = "U";
                CargarListas();

                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    model = procAux.CargarLiquidacion(codPrestacion);
                    // Stores the raw AUX_LIQ_SED_TO_FM setting string, "N" when unset, rather than
                    // a bool. The view must compare it as text.
                    model.MostrarLiquidacionGalbedex = Motor.LeerConfiguracion2("AUX_LIQ_SED_TO_FM", "N");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }
            return View("Liquidacion", model);
        }

        /// <summary>
        /// Finalizes the liquidation. On success it redirects to Filtro with a Correcta message
        /// queued.
        /// </summary>
        [HttpPost]
        public ActionResult Liquidacion(SolicitudAuxilioLiquidacion_M modelo)
        {
            try
            {
                ViewBag.Modo = "U";
                CargarListas();

                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // The success message is added and the redirect taken only if this call
                    // returns without throwing.
                    procAux.FinalizarLiquidacion(modelo.CodPrestacion);
                    Mensajes.Agregar("Se finalizo el proceso de liquidación de forma satisfactoria", null, ExcepcionTipo.Correcta, null);
                    return RedirectToAction("Filtro");
                }
            }
            catch (ApplicationException ex)
            {
                Mensajes.Agregar(ex.Message, null, ExcepcionTipo.Invalida, null);
                MostrarMensajes(Mensajes);
            }
            catch (Exception ex)
            {
                MostrarMensajes(ex);
            }

            // Reached only after a caught exception. It renders the posted modelo again without
            // reloading it from storage.
            return View("Liquidacion", modelo);
        }

        /// <summary>
        /// Partial list of salary history. The entity lists are loaded first so the partial can use
        /// them.
        /// </summary>
        public ActionResult CargarHistoriaSalarial(decimal codPrestacion)
        {
            List<HistoriaSalarialAuxilio_MPE> lista = new List<HistoriaSalarialAuxilio_MPE>();
            // Called outside the try, so an error here escapes the action instead of becoming
            // MensajeError.
            CargarListaEntidad();
            try
            {
                using (AuxiliosPrc prcAux = new AuxiliosPrc(Motor))
                {
                    lista = prcAux.ObtenerHistoriaSalarial(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando la historia salarial: " + ex.Message;
            }

            return PartialView("_ListaHistoriaSalarial", lista);
        }

        /// <summary>
        /// JSON form of the salary history. It has no verb attribute and uses AllowGet, so GET
        /// requests are served.
        /// </summary>
        public JsonResult CargarHistoriaSalarialView(decimal codPrestacion)
        {
            try
            {
                using (AuxiliosPrc prcAux = new AuxiliosPrc(Motor))
                {
                    List<HistoriaSalarialAuxilioView_M> lista = prcAux.ObtenerHistoriaSalarialView(codPrestacion);
                    return Json(new { Error = 1, Lista = lista }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Partial list of liquidation details. It loads the entity lists the same way
        /// CargarHistoriaSalarial does.
        /// </summary>
        public ActionResult CargarLiquidacion(decimal codPrestacion)
        {
            List<PrestacionLiquidacionDet_MPE> lista = new List<PrestacionLiquidacionDet_MPE>();
            CargarListaEntidad();
            try
            {
                using (AuxiliosPrc prcAux = new AuxiliosPrc(Motor))
                {
                    lista = prcAux.ObtenerLiquidacion(codPrestacion);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando la liquidación: " + ex.Message;
            }

            return PartialView("_ListaLiquidacion", lista);
        }

        /// <summary>
        /// Rebuilds the salary history on request and returns only success or the failure message.
        /// </summary>
        [HttpPost]
        public JsonResult RecargarHistoriaSalarial(decimal codPrestacion)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.RecargarHistoriaSalarial(codPrestacion);
                    return Json(new { Error = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Runs the liquidation calculation for a prestación and returns only success or the
        /// failure message.
        /// </summary>
        [HttpPost]
        public JsonResult CalcularLiquidacion(decimal codPrestacion)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.CalcularLiquidacion(codPrestacion);
                    return Json(new { Error = 1 });
                }
            }
            catch (ApplicationException ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Returns summary data of the recognized prestación as JSON.
        /// </summary>
        public JsonResult CargarPrestacionReconocida(decimal codPrestacion)
        {
            try
            {
                PrestacionReconocidaXAuxilio prestReco = new PrestacionReconocidaXAuxilio();
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    prestReco = procAux.CargarPrestacionReconocida(codPrestacion);
                }
                // FechaRadicado.Value throws InvalidOperationException when the date is null. That
                // case falls into the catch and comes back as Error = 0. ToShortDateString formats
                // by the current culture.
                return Json(new
                {
                    Error = 1,
                    TipoPrestacion = prestReco.TipoPrestacion,
                    NumRadicado = prestReco.NumRadicado,
                    FechaRadicado = prestReco.FechaRadicado.Value.ToShortDateString(),
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Beneficiary edit partial. It has no try/catch, so load errors propagate, and it needs
        /// the full set of dropdowns from CargarListas.
        /// </summary>
        public ActionResult EditarBeneficiario(decimal codBeneficiario)
        {
            AuxilioBeneficiario_M model = new AuxilioBeneficiario_M();
            CargarListas();
            using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
            {
                model = procAux.CargaBeneficiario(codBeneficiario);
            }
            return PartialView("_Beneficiario", model);
        }

        /// <summary>
        /// AJAX source for the bank dropdown when the payment type changes. It reuses the same
        /// private helper the page load uses.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaBanco(decimal codTipoPago = 0)
        {
            CargarListaBanco(codTipoPago);
            // Reads back the ViewBag entry CargarListaBanco just filled and serializes it. The key
            // must match the one set there.
            return Json(ViewBag.ListaListaBanco, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// AJAX source for the account-type dropdown. Without a value, codTipoPago defaults to 0,
        /// and that loads the list with an empty filter.
        /// </summary>
        [HttpGet]
        public ActionResult FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            CargarListaTipoCuenta(codTipoPago);
            return Json(ViewBag.ListaTipoCuenta, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Computes an age from a birth date string. When fechaComparar is given, the age is
        /// measured against it instead.
        /// </summary>
        [HttpGet]
        public ActionResult CalcularEdad(string fechaNacimiento, string fechaComparar = "")
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    string edad = procAux.CalcularEdad(fechaNacimiento, fechaComparar);
                    return Json(new { Error = 1, Edad = edad }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Saves beneficiary edits. It has no anti-forgery check, unlike the other beneficiary
        /// updates.
        /// </summary>
        [HttpPost]
        public JsonResult ActualizarBeneficiario(AuxilioBeneficiario_M modelo)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.ActualizarBeneficiario(modelo);
                    return Json(new { Error = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Partial list of a prestación's documents for a phase. fase defaults to 0 when the caller
        /// omits it.
        /// </summary>
        public ActionResult CargarDocumentosSA(decimal codPrestacion, decimal fase = 0)
        {
            List<AuxilioDocumento> lista = new List<AuxilioDocumento>();
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    lista = procAux.CargarDocumentos(codPrestacion, (decimal) fase, (decimal)HumanoAppEnum.HumanoWeb.Id);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message;
            }
            return PartialView("_AuxilioDocumentos", lista);
        }

        /// <summary>
        /// Downloads one stored document of a prestación.
        /// </summary>
        public ActionResult CargarDocumentoSA(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // A missing record is turned into an ApplicationException with the prestación
                    // and document-type codes, and that ends in the error content below.
                    var item = procAux.BuscarDocumento(codPrestacion, codTipoDocumento);
                    if (item == null)
                        throw new ApplicationException(string.Format("No se encontró un documento de la prestación {0} con código {1}", codPrestacion, codTipoDocumento));

                    PrestacionDocumentoNasPrc docNas = new PrestacionDocumentoNasPrc();
                    // The file is fetched by its stored name (NOMBRE) from the Auxilios folder of
                    // the prestación.
                    System.IO.Stream s = docNas.DescargarDocumentoPrestacion(codPrestacion, "Auxilios", EnumPECarpeta.Auxilios, item.NOMBRE);
                    // The content type is derived from the stored name. The user receives the file
                    // under NOMBREORIGINAL, the name shown below.
                    string mimeType = MimeTypes.GetContentType(item.NOMBRE);
                    return File(s, mimeType, item.NOMBREORIGINAL);
                }
            }
            catch (Exception ex)
            {
                // Failures come back as plain text starting with "Error: ", not as a file, so the
                // client has to check the response type.
                return Content("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Partial that shows the base observation data for one document.
        /// </summary>
        public ActionResult MostrarObservacionesSA(decimal codPrestacion, decimal codTipoDocumento)
        {
            AuxilioDocumentoBase model = new AuxilioDocumentoBase();
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    model = procAux.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_AuxilioDocumentoObs", model);
        }

        /// <summary>
        /// Adds an observation to a document and returns only success or the failure message.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarObservacionesSA(AuxilioDocumentoObservacion modelo)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    procAux.InsertarObservaciones(modelo);
                    return Json(new { Error = 1 });
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Partial with the observation history of one document.
        /// </summary>
        public ActionResult CargarObservacionesSA(decimal codPrestacion, decimal codTipoDocumento)
        {
            List<AuxilioDocumentoObservacion> lista = new List<AuxilioDocumentoObservacion>();
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    lista = procAux.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex)
            {
                ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message;
            }
            return PartialView("_AuxilioDocumentoObsDet", lista);
        }

        #endregion
        #region Metodos Privados
        /// <summary>
        /// Fills the four ViewBag dropdowns used by the Filtro and RepartoAuxilio screens. Only the
        /// state list depends on the caller's filtroEstado.
        /// </summary>
        private void CargarListasFiltro(List<decimal> filtroEstado)
        {
            CargarListaSubTipoPrestacion();
            CargarListaTipoTramite();
            CargarListaEstadoSolicitud(filtroEstado);
            CargarListaTipoSolicitante();
        }

        /// <summary>
        /// Sub-type list, limited to the Auxilios prestación type.
        /// </summary>
        private void CargarListaSubTipoPrestacion()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                // Besides the Auxilios type id, it passes an empty text, three flags and a 0 whose
                // meaning lies inside CargarListaTipoPrestacionAuxilios.
                LsSel ls = procGen.CargarListaTipoPrestacionAuxilios((decimal)TipoPrestacionAuxilioEnum.Auxilios.Id, "", true, false, false, 0);
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoTramite()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaTipoTramiteAux(true, false, false);
                ViewBag.ListaTipoTramite = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Limits the state dropdown to the given state codes.
        /// </summary>
        private void CargarListaEstadoSolicitud(List<decimal> filtroEstado)
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                // The codes are joined with commas. For example, [2, 5] becomes "2,5", and an
                // empty list becomes an empty string.
                LsSel ls = procGen.CargarListaEstadoPrestacionAuxilio(string.Join(",", filtroEstado), true, false, false);
                ViewBag.ListaEstadoSolicitud = DataSourceASelectList(ls.DataSource);
            }
        }

        private void CargarListaTipoSolicitante()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaTipoSolicitante(true, false, false);
                ViewBag.ListaTipoSolicitante = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Loads the ten dropdown groups that the edit, consult, liquidation and beneficiary views
        /// read from ViewBag. The bank and account-type lists use the default payment type 0.
        /// </summary>
        private void CargarListas()
        {
            CargarListaTipoDocumento();
            CargarListaTipoPersona();
            CargarListaParentesco();
            CargarListaParentescoTodos();
            CargarListaBanco();
            CargarListaTipoCuenta();
            CargarListaCausaFallecimiento();
            CargarListaPensionesReconocidas();
            CargarListaTipoPago();
            CargarListaCiudadColombia();
        }

        /// <summary>
        /// Fills two document-type lists: one filtered by configuration and one unfiltered
        /// (ListaTipoDocumentoTodos).
        /// </summary>
        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                string filtroLista = "";
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // The PREAUXTIPDOC alias under PREAUXCONF holds the filter. A blank value
                    // leaves filtroLista empty.
                    var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXTIPDOC");
                    if (!string.IsNullOrWhiteSpace(filtro))
                        filtroLista = filtro;
                }
                    
                LsSel ls = procGen.CargarListaTipoDocumento(filtroLista, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(ls.DataSource);

                // The overload without a filter argument supplies the unfiltered list.
                LsSel ls2 = procGen.CargarListaTipoDocumento(false, true, false);
                ViewBag.ListaTipoDocumentoTodos = DataSourceASelectList(ls2.DataSource);
            }
        }

        private void CargarListaTipoPersona()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaTipoPersona(false, true, false);
                ViewBag.ListaTipoPersona = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Relationship list filtered by the PREAUXLISPAR alias. An empty filter is passed when
        /// that alias is blank.
        /// </summary>
        private void CargarListaParentesco()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                string filtroLista = "";
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // Same lookup pattern as the document types: group PREAUXCONF, key
                    // PREAUXLISPAR.
                    var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLISPAR");
                    if (!string.IsNullOrWhiteSpace(filtro))
                        filtroLista = filtro;
                }

                LsSel ls = procGen.CargarListaTipoParentescoFiltro(filtroLista, false, true, false);
                ViewBag.ListaTipoParentesco = DataSourceASelectList(ls.DataSource);

            }
        }

        /// <summary>
        /// Unfiltered relationship list, kept under a separate ViewBag key so views can offer both
        /// lists.
        /// </summary>
        private void CargarListaParentescoTodos()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaTipoParentesco(false, true, false);
                ViewBag.ListaTipoParentescoTodos = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Builds the bank list, choosing the configuration key by payment type.
        /// </summary>
        private void CargarListaBanco(decimal codTipoPago = 0)
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                var filtroLista = string.Empty;
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // Type 1 reads PREAUXLIBACO and type 2 reads PREAUXLIBAVE. Both build an
                    // inclusion filter, so an alias value of "3,7" gives "CODBANCO IN (3,7)".
                    if (codTipoPago == 1)
                    {
                        var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBACO");
                        if (!string.IsNullOrWhiteSpace(filtro))
                            filtroLista = "CODBANCO IN (" + filtro + ")";
                    }
                    else if (codTipoPago == 2)
                    {
                        var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAVE");
                        if (!string.IsNullOrWhiteSpace(filtro))
                            filtroLista = "CODBANCO IN (" + filtro + ")";
                    }
                    else
                    {
                        // Every other payment type, 0 included, excludes the PREAUXLIBAOM banks,
                        // for example "CODBANCO NOT IN (3,7)". When the alias is blank, no filter
                        // is applied.
                        var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLIBAOM");
                        if (!string.IsNullOrWhiteSpace(filtro))
                            filtroLista = "CODBANCO NOT IN (" + filtro + ")";
                    }
                }
                LsSel ls = procGen.CargarListaBancoFiltro(filtroLista, false, true, false);
                ViewBag.ListaListaBanco = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Builds the account-type list. Types 1 and 2 use inclusion filters from PREAUXLITCCO and
        /// PREAUXLITCVE.
        /// </summary>
        private void CargarListaTipoCuenta(decimal codTipoPago = 0)
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                var filtroLista = string.Empty;
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    if (codTipoPago == 1)
                    {
                        var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLITCCO");
                        if (!string.IsNullOrWhiteSpace(filtro))
                            filtroLista = "CODCUENTATIPO IN (" + filtro + ")";
                    }
                    else if (codTipoPago == 2)
                    {
                        var filtro = procAux.CargarDatosAlias("PREAUXCONF", "PREAUXLITCVE");
                        if (!string.IsNullOrWhiteSpace(filtro))
                            filtroLista = "CODCUENTATIPO IN (" + filtro + ")";
                    }
                    else
                    {
                        // Any other payment type passes an empty filter. Unlike the bank list,
                        // there is no exclusion branch.
                        filtroLista = string.Empty;
                    }
                }
                LsSel ls = procGen.CargarListaTipoCuentaFiltro(filtroLista, false, true, false);
                ViewBag.ListaTipoCuenta = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Death-cause dropdown. It is built with the same flag pattern (true, false, false) as the
        /// filter-screen lists.
        /// </summary>
        private void CargarListaCausaFallecimiento()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaCausaFallecimiento(true, false, false);
                ViewBag.ListaCausaFallecimiento = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Loads the entity list used by the salary history and liquidation partials.
        /// </summary>
        private void CargarListaEntidad()
        {
            using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
            {
                // The list is stored under two different keys, "ListaEntidadess" and
                // ListaEntidades, so views can read either name.
                ViewData["ListaEntidadess"] = procAux.ListaEntidades();
                ViewBag.ListaEntidades = procAux.ListaEntidades();
            }
        }

        /// <summary>
        /// Recognized-pensions dropdown. It is loaded with an empty filter string.
        /// </summary>
        private void CargarListaPensionesReconocidas()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaPensionesReconocidas("", false, true, false);
                ViewBag.ListaPensionesReconocidas = DataSourceASelectList(ls.DataSource);
            }

        }

        /// <summary>
        /// Payment-type dropdown. Its values are the codTipoPago codes that drive the bank and
        /// account-type filters.
        /// </summary>
        private void CargarListaTipoPago()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaTipoPago(false, true, false);
                ViewBag.ListaTipoPago = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// City dropdown for Colombia.
        /// </summary>
        private void CargarListaCiudadColombia()
        {
            using (ClasesGeneralesPrc procGen = new ClasesGeneralesPrc(Motor))
            {
                LsSel ls = procGen.CargarListaCiudadColombia(false, true, false);
                // The ViewBag key is CargarListaCiudadColombia, the same as the method name, so
                // views must read that exact key.
                ViewBag.CargarListaCiudadColombia = DataSourceASelectList(ls.DataSource);
            }
        }

        /// <summary>
        /// Sets up the shared "Buscar" lookup partial for city codes. The parameters name the form
        /// fields it binds to and its initial values.
        /// </summary>
        public PartialViewResult BuscarCiudadColombia(String CampoCodigo = "IdCodigo", String Codigo = "", String CampoDescripcion = "IdDescripcion", String Descripcion = "", String CampoEtiqueta = "Etiqueta", Boolean EsRequerido = false, Boolean CampoDescripcionHabilitado = false)
        {
            // The lookup script is generated for the given code and description field names, so
            // those names must match the ids in the page.
            ViewBag.JsBuscar = BuscarPEJs.BuscarCiudadColombiaExt(CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Codigo;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            // Points the partial at the action that resolves a typed code into its description.
            ViewBag.NombreAccion = Url.Action("BuscarCiudadColombiaExtDescripcion");
            return PartialView("Buscar");
        }

        /// <summary>
        /// Resolves a city code into its description as plain text.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarCiudadColombiaExtDescripcion(String Codigo)
        {
            String CodigoDescripcion = String.Empty;
            try
            {
                EvbeLio.PP.Proceso.ClasesGeneralesPrc procGen = new EvbeLio.PP.Proceso.ClasesGeneralesPrc(Motor);
                // A blank code skips the lookup and returns empty content.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    CodigoDescripcion = procGen.ValidarCiudadColombiaExt(Codigo);
            }
            catch
            {
                // Any failure is hidden and returned as empty content, so the client cannot tell
                // an error apart from an unknown code.
                CodigoDescripcion = String.Empty;
            }
            return Content(CodigoDescripcion);
        }

        /// <summary>
        /// Sets up the shared "Buscar" partial for picking a user. The search is limited to users
        /// holding the GestionarAuxiliosHW role.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(String CampoCodigo = "USUARIO", String CampoDescripcion = "DESCRIPCIONUSUARIO", String Usuario = "", String Descripcion = "", String CampoEtiqueta = "UsuarioAsignado", Boolean EsRequerido = false, Boolean CampoDescripcionHabilitado = false, String Clase = "")
        {
            // The role restriction is passed as a literal filter fragment, " ROL =
            // 'GestionarAuxiliosHW'", to the script builder.
            ViewBag.JsBuscar = BuscarJs.BuscaUsuarioRol_TH(" ROL = 'GestionarAuxiliosHW'", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.Clase = Clase;
            return PartialView("Buscar");
        }

        /// <summary>
        /// Resolves a user code into its description as plain text. It has no try/catch, so errors
        /// propagate.
        /// </summary>
        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(String Codigo)
        {
            String CodigoDescripcion = String.Empty;
            using (ClasesGeneralesHGBD hgbd = new ClasesGeneralesHGBD(Motor))
            {
                // Blank codes return empty content without querying.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    CodigoDescripcion = hgbd.ValidaUsuarioRol(Codigo);
            }
            return Content(CodigoDescripcion);
        }

        /// <summary>
        /// Sets a beneficiary's no-entitlement flag. The call requires the anti-forgery token.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarNoTieneDerecho(decimal codAuxilioBeneficiario, string noTieneDerecho)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // Checks first that the beneficiary exists, so an unknown code yields a clear
                    // Error = 0 message before any update is attempted.
                    AuxilioBeneficiario_MPE benef = procAux.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
                    if (benef == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codAuxilioBeneficiario));

                    procAux.ActualizarNoTieneDerecho(codAuxilioBeneficiario, noTieneDerecho);
                    return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Sets a beneficiary's suspended flag with the same existence check and JSON reply as
        /// ActualizarNoTieneDerecho.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult ActualizarSuspendido(decimal codAuxilioBeneficiario, string suspendido)
        {
            try
            {
                using (AuxiliosPrc procAux = new AuxiliosPrc(Motor))
                {
                    // A null lookup becomes an ApplicationException naming the code. The catch
                    // returns it as Error = 0.
                    AuxilioBeneficiario_MPE benef = procAux.SeleccionarAuxilioBeneficiario(codAuxilioBeneficiario);
                    if (benef == null)
                        throw new ApplicationException(string.Format("No se encontró el beneficiario con código {0}", codAuxilioBeneficiario));

                    procAux.ActualizarSuspendido(codAuxilioBeneficiario, suspendido);
                    return Json(new { Error = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        #endregion
    }
}
