/*
 * Serves the web screens and AJAX calls for handling pension bond benefits: the search filters,
 * the distribution (reparto) filter, bulk user assignment, document validation of the request,
 * liquidation, the bond documents and their observations, salary history, the process view and the
 * service times view. Most actions open a BonoPensionalPrc on the controller's Motor inside a
 * using block, so each request gets its own processing object and releases it before the response
 * is written. Page actions add an ApplicationException's message to Mensajes and pass any other
 * exception to MostrarMensajes, then still render their view. JSON actions report the outcome in
 * an Estado field, with Mensaje on failure. Drop-down lists reach the views through ViewBag and
 * are filled by the private CargarLista helpers before a view is returned.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.HG.BD;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ActualizarPrestacionBono_M = FendaNo.Modelo.PE.ActualizarPrestacionBono_M;
using BonoDocumentoObservacion = EvbeLio.PE.Modelo.BonoDocumentoObservacion;
using BonoPensionalFiltroViewModel = FendaNo.Modelo.PE.BonoPensionalFiltroViewModel;
using CalculoPrestacionBono_MPE = FendaNo.Modelo.PE.CalculoPrestacionBono_MPE;
using HistoriaSalConsolidada = FendaNo.Modelo.PE.HistoriaSalConsolidada;
using BonoDocumento = FendaNo.Modelo.PE.BonoDocumento;
using BonoDocumento_MPE = FendaNo.Modelo.PE.BonoDocumento_MPE;
using EstadoPrestacionBono_MPE = FendaNo.Modelo.PE.EstadoPrestacionBono_MPE;
using HistoriaSalConsolidadaViewModel = EvbeLio.PP.Modelo.HistoriaSalConsolidadaViewModel;
using LiquidacionBono_M = FendaNo.Modelo.PE.LiquidacionBono_M;
using MimeTypes = FendaNo.Comun.MimeTypes;
using ProcesoPrestacionBono = FendaNo.Modelo.PE.ProcesoPrestacionBono;
using SolicitudBono_M = FendaNo.Modelo.PE.SolicitudBono_M;
using TiemposDeServicioViewModel = FendaNo.Modelo.PE.TiemposDeServicioViewModel;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Every action here inherits Motor, Mensajes, MostrarMensajes and the list helpers from
    /// PEBaseController.
    /// </summary>
    public class BonoPensionalController : PEBaseController
    {
        /// <summary>
        /// The base handler runs first, so ConfigurarBotones(true) is applied after it for every
        /// action of this controller.
        /// </summary>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            base.OnActionExecuting(filterContext);

            ConfigurarBotones(true);
        }

        [HttpGet]
        public ActionResult Filtro()
        {
            // This runs outside any try block, unlike the other page actions, so a failure while
            // loading the lists is not turned into a message and escapes the action.
            CargarListasFiltro();
            return View(new BonoPensionalFiltroViewModel());
        }

        /// <summary>
        /// The same filtro instance passed to CargarFiltro is the one handed to the view, so
        /// whatever the search produces must be set on that object to be shown.
        /// </summary>
        [HttpPost]
        public ActionResult Filtro(BonoPensionalFiltroViewModel filtro)
        {
            try
            {
                using (BonoPensionalPrc pensionP = new BonoPensionalPrc(Motor))
                {
                    // The lists are loaded after the Prc is created. If loading them throws,
                    // CargarFiltro is skipped and the view renders the submitted filter as it was
                    // sent.
                    CargarListasFiltro();
                    pensionP.CargarFiltro(filtro);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(filtro);
        }

        [HttpGet]
        public ActionResult RepartoBono()
        {
            // The try block lets a failure while loading the lists show as a message on an empty
            // form instead of escaping the action.
            try
            {
                CargarListasFiltro();
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(new BonoPensionalFiltroViewModel());
        }

        /// <summary>
        /// This follows the same pattern as the POST Filtro but calls CargarFiltroReparto. The
        /// lists are loaded before the Prc is created, so a list failure prevents the Prc from
        /// being opened at all.
        /// </summary>
        [HttpPost]
        public ActionResult RepartoBono(BonoPensionalFiltroViewModel filtro)
        {
            try 
            {
                CargarListasFiltro();
                using (BonoPensionalPrc pensionP = new BonoPensionalPrc(Motor))
                {
                    pensionP.CargarFiltroReparto(filtro);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(filtro);
        }

        #region Asignar usuario
        /// <summary>
        /// Every outcome returns JSON with HTTP success. Callers must read Estado: 1 means done, 0
        /// means failed with the text in Mensaje. Only POST reaches it.
        /// </summary>
        [HttpPost]
        public JsonResult AsignarUsuarios(List<decimal> prestaciones, string usuarioAsig)
        {
            try
            {
                using (BonoPensionalPrc pensionP = new BonoPensionalPrc(Motor))
                {
                    // A single call applies usuarioAsig to the whole prestaciones list. The
                    // success JSON is built only after that call returns without throwing.
                    pensionP.AsignarMasivo(prestaciones, usuarioAsig);
                    return Json(new { Estado = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
        }

        /// <summary>
        /// Builds the shared "Buscar" lookup partial for picking a user. The parameters name the
        /// form fields and the label the view binds to, and the defaults produce fields USUARIO and
        /// DESCRIPCIONUSUARIO. There is no verb attribute, so both GET and POST reach it.
        /// </summary>
        public PartialViewResult BuscarUsuarioTH(string CampoCodigo = "USUARIO", string CampoDescripcion = "DESCRIPCIONUSUARIO", string Usuario = "",
            string Descripcion = "", string CampoEtiqueta = "UsuarioAsignado", bool EsRequerido = false, bool CampoDescripcionHabilitado = false, string Clase = "")
        {
            // The lookup script comes from BuscarJs.BuscaUsuario_TH with an empty first argument
            // and the same two field names the view uses, so the script and the markup point at
            // the same inputs.
            ViewBag.JsBuscar = BuscarJs.BuscaUsuario_TH("", CampoCodigo, CampoDescripcion);
            ViewBag.CampoCodigo = CampoCodigo;
            ViewBag.CampoDescripcion = CampoDescripcion;
            ViewBag.Codigo = Usuario;
            ViewBag.Descripcion = Descripcion;
            ViewBag.CampoEtiqueta = CampoEtiqueta;
            ViewBag.EsRequerido = EsRequerido;
            // The view calls this URL to turn a typed user code into its description, through
            // BuscarUsuarioDescripcion below.
            ViewBag.NombreAccion = Url.Action("BuscarUsuarioDescripcion");
            ViewBag.CampoDescripcionHabilitado = CampoDescripcionHabilitado;
            ViewBag.Clase = Clase;

            return PartialView("Buscar");
        }

        [HttpPost]
        public ContentResult BuscarUsuarioDescripcion(string Codigo)
        {
            string desc = string.Empty;
            using (ClasesGeneralesHGBD claseHG = new ClasesGeneralesHGBD(Motor))
            {
                // A null, empty or blank code skips the database lookup, and the response is an
                // empty string. There is no try/catch, so a failure inside ValidaUsuario escapes
                // the action.
                if (!string.IsNullOrWhiteSpace(Codigo))
                    desc = claseHG.ValidaUsuario(Codigo);
            }
            return Content(desc);
        }
        #endregion

        #region Solicitud
        /// <summary>
        /// Loads the request's data for document validation. The view always receives a model, and
        /// if a call throws before the assignment below, it is the empty instance created first.
        /// </summary>
        [HttpGet]
        public ActionResult Solicitud(decimal codPrestacion)
        {
            SolicitudBono_M modelo = new SolicitudBono_M();

            try
            {
                CargarListaTipoDocumento();

                using (BonoPensionalPrc prcPen = new BonoPensionalPrc(Motor))
                {
                    modelo = prcPen.CargarSolicitudBono(codPrestacion);
                    // Editing is allowed only while the bond is in state 1. Any other state code
                    // makes the screen read-only.
                    modelo.PuedeEditar = modelo.Bono.CodEstadoPrestacionBono == 1;
                    ViewBag.TipoGestion = "EnValidaciónDocumental";
                    // Whether the benefit may be managed is decided by the Prc from the same state
                    // code, not by a fixed value here.
                    modelo.PuedeGestionar = prcPen.PuedeGestionarPrestacion(modelo.Bono.CodEstadoPrestacionBono);

                    //Validaciones
                    BonoDocumentoNasPrc nasPrc = new BonoDocumentoNasPrc();
                    // Checks the Bonos folder of the file store for the payment PDF. For
                    // codPrestacion 125 the name checked is "BON-125-PAGO.pdf", which is the same
                    // name CargarDocumentoPago downloads.
                    modelo.ExisteDocPago = nasPrc.ValidarExisteArchivo(codPrestacion, EnumPECarpeta.Bonos, string.Format("BON-{0}-PAGO.pdf", codPrestacion));
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(modelo);
        }

        [HttpPost]
        public JsonResult ActualizarSolicitud(ActualizarPrestacionBono_M modelo)
        {
            try
            {
                using (BonoPensionalPrc prcPen = new BonoPensionalPrc(Motor))
                {
                    // A blank observation is skipped. A non-blank one is stored through a separate
                    // PrestacionPrc before the state change, so it is already written when
                    // ActualizarSolicitud runs.
                    if (!string.IsNullOrWhiteSpace(modelo.Observacion))
                    {
                        using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
                        {
                            prestacionPrc.InsertarObservacion(modelo.CodPrestacion, modelo.Observacion);
                        }
                    }

                    // The requested step state is applied together with the HumanoWeb application
                    // id, which is recorded as the actor of the change.
                    prcPen.ActualizarSolicitud(modelo.CodPrestacion, modelo.CodEstadoPaso, (decimal)HumanoAppEnum.HumanoWeb.Id);
                    return Json(new { Estado = 1 });
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
        }
        #endregion

        #region Liquidación
        /// <summary>
        /// Loads the liquidation screen together with the document type list the view needs.
        /// </summary>
        [HttpGet]
        public ActionResult Liquidacion(decimal codPrestacion)
        {
            LiquidacionBono_M modelo = new LiquidacionBono_M();

            try
            {
                CargarListaTipoDocumento();

                using (BonoPensionalPrc prcPen = new BonoPensionalPrc(Motor))
                {
                    modelo = prcPen.CargarLiquidacionBono(codPrestacion);
                    // Managing the liquidation is enabled only when the bond is in state 7.
                    modelo.PuedeGestionar = modelo.Bono.CodEstadoPrestacionBono == 7;
                }

            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(modelo);
        }

        /// <summary>
        /// Moves the liquidation to the given step state, recorded with the HumanoWeb id. The
        /// caller reads Estado, and Mensaje on failure.
        /// </summary>
        [HttpPost]
        public JsonResult GestionarLiquidacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            try
            {
                using (BonoPensionalPrc prcPen = new BonoPensionalPrc(Motor))
                {
                    prcPen.GestionarLiquidacion(codPrestacion, codEstadoPaso, (decimal)HumanoAppEnum.HumanoWeb.Id);
                    return Json(new { Estado = 1 });
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
        }

        /// <summary>
        /// The form posts the recalculated values, which model binding maps into
        /// CalculoPrestacionBono_MPE. The whole model is passed unchanged to
        /// ModificarLiquidacionBono.
        /// </summary>
        [HttpPost]
        public JsonResult ModificarLiquidacion(CalculoPrestacionBono_MPE modelo)
        {
            try
            {
                using (BonoPensionalPrc prcPen = new BonoPensionalPrc(Motor))
                {
                    prcPen.ModificarLiquidacionBono(modelo);
                    return Json(new { Estado = 1 });
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
        }

        #endregion

        /// <summary>
        /// This is a GET JSON endpoint, so every Json call passes AllowGet, because ASP.NET MVC
        /// refuses JSON responses to GET requests otherwise. If HistoriaSalarialLista is null,
        /// ConvertAll throws and the generic catch returns Estado 0.
        /// </summary>
        [HttpGet]
        public JsonResult CargarHistoriaSalarialView(decimal codEmpleado)
        {
            try
            {

                using (var prcTH = new ValidacionInformacionCertificacionPrc(Motor))
                {
                    HistoriaSalConsolidadaViewModel historiasSalariales = prcTH.ObtenerModeloHistoriaSalConsolidadaViewModel(codEmpleado);

                    return Json(new

                    {
                        Estado = 1,
                        ValoresHistoriaSalarial = ConvertirHistoriaSalarial(historiasSalariales.HistoriaSalarialLista)
                    }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
        }

        #region Documentos

        /// <summary>
        /// When fase is omitted it defaults to 0. On any failure the partial is still rendered with
        /// an empty list, and the error text is placed in ViewBag.MensajeError for the view to
        /// show.
        /// </summary>
        public ActionResult CargarDocumentos(decimal codPrestacion, decimal fase = 0)
        {
            List<BonoDocumento> modelo = new List<BonoDocumento>();

            try
            {
                using (BonoPensionalPrc prestacionP = new BonoPensionalPrc(Motor))
                {
                    modelo = prestacionP.CargarDocumentos(codPrestacion, fase, (decimal)HumanoAppEnum.HumanoWeb.Id);
                }
            }
            catch (Exception ex) { ViewBag.MensajeError = "Error cargando los documentos: " + ex.Message; }

            return PartialView("_BonoDocumentos", modelo);
        }

        public ActionResult CargarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            try
            {
                using (BonoPensionalPrc pPrc = new BonoPensionalPrc(Motor))
                {
                    // A missing record is turned into an ApplicationException with both codes, so
                    // the reply names the document that was not found.
                    BonoDocumento_MPE modeloBD = pPrc.BuscarDocumento(codPrestacion, codTipoDocumento);
                    if (modeloBD == null)
                        throw new ApplicationException($"No se encontró un documento de la prestación {codPrestacion} con código {codTipoDocumento}");

                    PrestacionDocumentoNasPrc nasPrc = new PrestacionDocumentoNasPrc();
                    // The file is read from the Bonos folder under the stored name NOMBRE. The
                    // MIME type is taken from that name's extension, while the browser is offered
                    // NOMBREORIGINAL as the download name.
                    var stream = nasPrc.DescargarDocumentoPrestacion(codPrestacion, "Bonos", EnumPECarpeta.Bonos, modeloBD.NOMBRE);
                    var contentType = MimeTypes.GetContentType(modeloBD.NOMBRE);

                    return File(stream, contentType, modeloBD.NOMBREORIGINAL);
                }
            }
            catch (Exception ex) { return Content("Error: " + ex.Message); }
        }

        #endregion

        #region Observaciones Documentos
        /// <summary>
        /// Lists the observations recorded for one document of the benefit. On failure the partial
        /// receives an empty list and the error text in ViewBag.
        /// </summary>
        public ActionResult CargarObservacionesDoc(decimal codPrestacion, decimal codTipoDocumento)
        {
            List<BonoDocumentoObservacion> objectoModeloBD = new List<BonoDocumentoObservacion>();

            try
            {
                using (BonoPensionalPrc prcProceso = new BonoPensionalPrc(Motor))
                {
                    objectoModeloBD = prcProceso.CargarObservaciones(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex) { ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message; }

            return PartialView("_BonoDocumentoObsDet", objectoModeloBD);
        }

        [HttpPost]
        public JsonResult AgregarObservacionesDoc(BonoDocumentoObservacion modelo)
        {
            try
            {
                using (BonoPensionalPrc prcProceso = new BonoPensionalPrc(Motor))
                {
                    // The bound observation is stored as it was received. The client gets Estado
                    // 1, or Estado 0 with the exception message.
                    prcProceso.InsertarObservaciones(modelo);
                    return Json(new { Estado = 1 });
                }
            }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }); }
        }
        #endregion

        #region Mostrar Observacion

        /// <summary>
        /// Loads a single observation record through CargarObservacionesBase for the
        /// "_BonoDocumentoObs" partial. On failure the partial gets a new empty record.
        /// </summary>
        public ActionResult MostrarObservacionesDoc(decimal codPrestacion, decimal codTipoDocumento)
        {
            BonoDocumentoObservacion modeloBD = new BonoDocumentoObservacion();

            try
            {
                using (BonoPensionalPrc prcProceso = new BonoPensionalPrc(Motor))
                {
                    modeloBD = prcProceso.CargarObservacionesBase(codPrestacion, codTipoDocumento);
                }
            }
            catch (Exception ex) { ViewBag.MensajeError = "No se pudo cargar el documento: " + ex.Message; }

            return PartialView("_BonoDocumentoObs", modeloBD);
        }
        #endregion

        /// <summary>
        /// Records whether one criterion of a document is met. The returned EstadoFinal is the
        /// status string that GuardarDocumentoCriterio gives back after saving. There is no verb
        /// attribute, so AllowGet is what lets GET callers receive the JSON.
        /// </summary>
        public JsonResult ActualizarDocumentoBono(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, bool cumple)
        {
            try
            {
                using (BonoPensionalPrc prestacionP = new BonoPensionalPrc(Motor))
                {
                    // The bool is stored as a one-letter flag: true becomes "S" and false becomes
                    // "N".
                    string estadoFinal = prestacionP.GuardarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase, cumple ? "S" : "N");
                    return Json(new { Estado = 1, EstadoFinal = estadoFinal }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (ApplicationException ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
            catch (Exception ex) { return Json(new { Estado = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet); }
        }

        public ActionResult CargarDocumentoPago(decimal codPrestacion)
        {
            try
            {
                // No Prc or Motor is used here. The file is read directly from the Bonos folder by
                // its fixed name.
                BonoDocumentoNasPrc nasPrc = new BonoDocumentoNasPrc();
                var stream = nasPrc.DescargarDocumentoPago(codPrestacion, EnumPECarpeta.Bonos, string.Format("BON-{0}-PAGO.pdf", codPrestacion));
                // The same "BON-{0}-PAGO.pdf" name is built three times: for reading, for the MIME
                // lookup (a .pdf extension) and as the download name. For code 125 all three are
                // "BON-125-PAGO.pdf".
                var contentType = MimeTypes.GetContentType(string.Format("BON-{0}-PAGO.pdf", codPrestacion));
                return File(stream, contentType, string.Format("BON-{0}-PAGO.pdf", codPrestacion));
            }
            catch (Exception ex) { return Content("Error: " + ex.Message); }
        }
        #region Cargar Parametros      

        /// <summary>
        /// Fills the three ViewBag lists that both filter screens bind to: subtype, procedure type
        /// and state.
        /// </summary>
        private void CargarListasFiltro()
        {
            CargarListaSubTipoPrestacion();
            CargarListaTipoTramite();
            CargarListaEstado();
        }

        private void CargarListaSubTipoPrestacion()
        {
            using (ClasesGeneralesPrc claseGralP = new ClasesGeneralesPrc(Motor))
            {
                LsSel listResult = claseGralP.CargarListaTipoPrestacionBonos(1m, "", true, false, false);
                // The list's DataSource is converted into a SelectList for the drop-down.
                ViewBag.ListaSubTipoPrestacion = DataSourceASelectList(listResult.DataSource);
            }
        }

        private void CargarListaTipoTramite()
        {
            using (ClasesGeneralesPrc claseGralP = new ClasesGeneralesPrc(Motor))
            {
                LsSel listResult = claseGralP.CargarListaTipoTramiteBono(true);
                ViewBag.ListaTipoTramite = DataSourceASelectList(listResult.DataSource);
            }
        }

        private void CargarListaTipoDocumento()
        {
            using (ClasesGeneralesPrc claseGralP = new ClasesGeneralesPrc(Motor))
            {
                // Only document type codes 1 through 12 are offered, passed as a single
                // comma-separated string.
                string tipoDoc = "1,2,3,4,5,6,7,8,9,10,11,12";
                LsSel listResult = claseGralP.CargarListaTipoDocumento(tipoDoc, false, true, false);
                ViewBag.ListaTipoDocumento = DataSourceASelectList(listResult.DataSource);
            }
        }

        private void CargarListaEstado()
        {
            // The filter offers only bond states 2 and 3. CargarListaPE loads every state and the
            // Where keeps those two in memory.
            List<decimal> listaEstados = new List<decimal>() { 2, 3 };
            var listaEstado = CargarListaPE<EstadoPrestacionBono_MPE>().Where(x => listaEstados.Contains(x.CODESTADOPRESTACIONBONO));
            ViewBag.ListaEstado = CargarSelectList(listaEstado, "CODESTADOPRESTACIONBONO", "ESTADOPRESTACIONBONO");
        }
        #endregion

        /// <summary>
        /// Metodo para converitr una lista HistoriaSalConsolidada en HistoriaSalConsolidadaView_M.
        /// </summary>
        /// <param name="historia"></param>
        /// <returns></returns>
        private List<HistoriaSalConsolidadaView_M> ConvertirHistoriaSalarial(List<HistoriaSalConsolidada> historia)
        {

            // ConvertAll maps item by item, so the result has the same count and order as the
            // input. FechaTexto keeps only the two-digit day of FechaFin, so the fifth of a month
            // gives "05".
            var lstHistoriaSal = historia.ConvertAll(item => new HistoriaSalConsolidadaView_M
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
                FechaTexto = string.Format("{0:dd}", item.FechaFin)
            });
            return lstHistoriaSal;

        }


        #region ProcesoTH

        [HttpGet]
        public ActionResult ProcesoPrestacionBono(decimal codPrestacion)
        {
            ProcesoPrestacionBono modeloVM = new ProcesoPrestacionBono();
            try
            {
                // The code is set on the initial model so that, if CargarProcesoBono throws, the
                // view still receives the requested benefit code. On success the whole model is
                // replaced.
                modeloVM.CodPrestacion = codPrestacion;

                using (BonoPensionalPrc bonoCms = new BonoPensionalPrc(Motor))
                {
                    modeloVM = bonoCms.CargarProcesoBono(codPrestacion);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return View(modeloVM);
        }

        #endregion

        /// <summary>
        /// Unlike the other page actions, this returns its view only on success. After either catch
        /// it redirects to the Filtro screen instead of rendering an empty model.
        /// </summary>
        public ActionResult TiempoServicio(decimal codPrestacion)
        {
            TiemposDeServicioViewModel modeloVM = new TiemposDeServicioViewModel();
            try
            {
                using (BonoPensionalPrc prcPension = new BonoPensionalPrc(Motor))
                {
                    modeloVM = prcPension.ObtenerModeloTiemposDeServicio(codPrestacion);
                    return View(modeloVM);
                }
            }
            catch (ApplicationException ex) { Mensajes.Agregar(ex.Message); MostrarMensajes(Mensajes); }
            catch (Exception ex) { MostrarMensajes(ex); }

            return RedirectToAction("Filtro");
        }
    }
}
