/*
 * Serves the MVC screens and JSON endpoints that filter, create, edit and delete prestación
 * formulas, handing each data operation to a PrestacionFormulaPrc that is built from the base
 * controller's Motor and disposed after one call. Every screen action first fills ViewBag
 * drop-down lists: the liquidation types, and for the editor also fixed catalogs of variables and
 * functions. Those lists are filled before the process call, so the view can still render when
 * that call fails. Screen actions split failures into ApplicationException, queued in Mensajes as
 * an informational message, and any other exception, passed straight to MostrarMensajes. The JSON
 * endpoints instead answer with Error = 0 and the exception text. Successful inserts and updates
 * redirect and carry TempData["IDMM"] along, while CargarListaTipoPrestacion lets the page rebuild
 * the prestación-type and trámite lists for a chosen liquidation type.
 */
using System.Web.Mvc;
using System.Collections.Generic;
using System.Linq;

using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using PrestacionFormulaFiltro_M = FendaNo.Modelo.PE.PrestacionFormulaFiltro_M;
using PrestacionFormula_M = FendaNo.Modelo.PE.PrestacionFormula_M;
using PrestacionFuncion_M = FendaNo.Modelo.PE.PrestacionFuncion_M;
using PrestacionVariable_M = FendaNo.Modelo.PE.PrestacionVariable_M;
using TipoOTXTipoTramite_MPE = FendaNo.Modelo.PE.TipoOTXTipoTramite_MPE;
using TipoPrestacionLiq_MPE = FendaNo.Modelo.PE.TipoPrestacionLiq_MPE;
using TipoTramiteOT_MPE = FendaNo.Modelo.PE.TipoTramiteOT_MPE;

namespace EvbeLio.PE.Web.Controllers
{
    /// <summary>
    /// Declares no fields of its own, so nothing is kept between requests here except what travels
    /// through ViewBag, TempData and the posted models. It relies on members inherited from
    /// PEBaseController: Motor, Mensajes, CargarListaPE, CargarSelectList, ConfigurarBotones and
    /// MostrarMensajes.
    /// </summary>
    public class PrestacionFormulaController : PEBaseController
    {
        #region MVC
        /// <summary>
        /// Evento que se ejecuta cuando inicia la acción.
        /// </summary>
        /// <param name="filterContext"></param>
        protected override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // The base controller's per-action setup runs before the button flags are set. All
            // five flags are passed as true, so every action of this controller enables each
            // option named in the comment below.
            base.OnActionExecuting(filterContext);
            //-VentanaEditar, VentanaCrear, VentanaEliminar, VentanaConsultar, Mostrar
            base.ConfigurarBotones(true, true, true, true, true);
        }

        /// <summary>
        /// Metodo para cargar datos del filtro
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Filtro()
        {
            // The filter screen needs only the liquidation-type list. If loading it fails, a
            // message is shown but the page is still returned.
            try
            {
                //Cargar tipo prestacion liq
                CargarListaTipoPrestacionLiq();

            }
            catch (System.ApplicationException exNeg)
            {
                // ApplicationException is treated as a business message: its text is queued in
                // Mensajes with the informational type and then displayed. This clause must stay
                // ahead of the general catch, because ApplicationException derives from Exception.
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                // Any other exception is handed whole to MostrarMensajes instead of being added to
                // Mensajes first.
                base.MostrarMensajes(ex);
            }
            // Reached on both the success and the failure path, so the GET filter screen always
            // starts from a new, empty PrestacionFormulaFiltro_M.
            return View(new PrestacionFormulaFiltro_M());
        }

        /// <summary>
        /// Metodo para cargar datos del filtro pasando el modelo
        /// </summary>
        /// <param name="modelo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Filtro(PrestacionFormulaFiltro_M modelo)
        {
            // The posted filter is both input and output. CargarFiltro receives this same modelo
            // instance, and the view at the end renders that instance whether or not CargarFiltro
            // finished.
            try
            {
                // The drop-down is refilled on every post because ViewBag does not survive from
                // one request to the next. Loading it before the process call keeps the list
                // available even when filtering throws.
                CargarListaTipoPrestacionLiq();
                // A new process object is made for each request from Motor, and the using block
                // disposes it as soon as CargarFiltro returns or throws.
                using (PrestacionFormulaPrc Proc = new PrestacionFormulaPrc(Motor))
                {
                    // se invoca el método de filtrado.
                    Proc.CargarFiltro(modelo);
                }
            }
            catch (System.ApplicationException exNeg)
            {
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                base.MostrarMensajes(ex);
            }
            return View(modelo);
        }
        #endregion


        #region CRUD
        /// <summary>
        /// Mostrar ventana para crear
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Crear()
        {
            // Loads the three lists the Editar view binds to; the create screen reuses that view
            // rather than having its own.
            try
            {
                CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();
            }
            catch (System.ApplicationException exNeg)
            {
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                base.MostrarMensajes(ex);
            }
            // Modo is set to "I", the same code later passed to AgregarExitoso after an insert.
            // The new, empty model is rendered through the shared Editar view.
            return View("Editar", new PrestacionFormula_M { Modo = "I" });
        }

        /// <summary>
        /// Inserta un registro.
        /// </summary>
        /// <param name="modelo"> objeto a insertar.</param>
        /// <returns>Resulado de la inserción.</returns>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Crear(PrestacionFormula_M modelo)
        {
            // ValidateInput(false) on this action turns off ASP.NET request validation, so formula
            // text containing angle brackets, as in templates such as Basico(<Fecha>), can be
            // posted. The lists are loaded before Insertar so that both catch branches can return
            // the Editar view with its drop-downs filled; if list loading itself throws, Insertar
            // is never reached.
            try
            {
                CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();

                using (PrestacionFormulaPrc Proc = new PrestacionFormulaPrc(Motor))
                {
                    // The posted model goes straight to Insertar. Anything it rejects surfaces
                    // here as an exception and is handled by the catches below.
                    Proc.Insertar(modelo);
                }
                //agregar mensaje exitoso
                Mensajes.AgregarExitoso("I");
                // On success the message is shown first, and then the browser is redirected to a
                // fresh Crear form carrying IDMM from TempData and Modo "I". Because the response
                // is a redirect followed by a GET, reloading the page does not resend the insert.
                base.MostrarMensajes(Mensajes);
                return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], Modo = "I" });
            }
            catch (System.ApplicationException exNeg)
            {
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
                // On failure there is no redirect. The posted model is rendered again in the
                // Editar view, so the user keeps what was typed.
                return View("Editar", modelo);
            }
            catch (System.Exception ex)
            {
                // The same redisplay applies to unexpected exceptions, after MostrarMensajes has
                // received the exception.
                base.MostrarMensajes(ex);
                return View("Editar", modelo);
            }
        }

        /// <summary>
        /// Obtener prestacion formula para editar
        /// </summary>
        /// <param name="codTipoPrestacionLiq">Identificador de tipo prestacion</param>
        /// <returns>Prestacion formula para editar</returns>
        [HttpGet]
        public ActionResult Editar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // Starts as an empty model so that, if list loading or the lookup throws, the view
            // still receives this object instead of the record.
            PrestacionFormula_M prestacionFormula_M = new PrestacionFormula_M();
            try
            {
                CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();

                using (PrestacionFormulaPrc prestacionFormulaProc = new PrestacionFormulaPrc(Motor))
                {
                    // codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite and codFactor
                    // together select one record; Eliminar takes the same four values. The lookup
                    // runs only after all three lists have loaded without error.
                    prestacionFormula_M = prestacionFormulaProc.SeleccionarParaEditar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
                }
            }
            catch (System.ApplicationException exNeg)
            {
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
            }
            catch (System.Exception ex)
            {
                base.MostrarMensajes(ex);
            }
            // Returned on every path, so an error leaves the editor showing the empty model along
            // with the message.
            return View(prestacionFormula_M);
        }

        /// <summary>
        /// Actualiza un registro
        /// </summary>
        /// <param name="modelo">prestacion formula a actualizar</param>
        /// <returns>Resultado de seleccionar registro para actualizar</returns>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Editar(PrestacionFormula_M modelo)
        {
            // Same order as Crear: the lists are loaded first and then the process call is made,
            // so the failure branches can redisplay the form with its drop-downs.
            try
            {
                CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();

                using (PrestacionFormulaPrc prestacionFormulaProc = new PrestacionFormulaPrc(Motor))
                {
                    // Actualizar receives the posted model as it arrived. That model includes the
                    // formula text accepted because of ValidateInput(false).
                    prestacionFormulaProc.Actualizar(modelo);
                }
                //agregar mensaje exitoso
                Mensajes.AgregarExitoso("U");
                base.MostrarMensajes(Mensajes);
                // After a successful update the user is sent back to the filter screen, not the
                // editor, again passing IDMM from TempData and Modo "I".
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], Modo = "I" });
            }
            catch (System.ApplicationException exNeg)
            {
                Mensajes.Agregar(exNeg.Message, Tipo: EVROLIN.HG.Comun.ExcepcionTipo.Informacion);
                base.MostrarMensajes(Mensajes);
                // Failures render the Editar view with the posted values, so the user's edits are
                // not lost.
                return View(modelo);
            }
            catch (System.Exception ex)
            {
                base.MostrarMensajes(ex);
                return View(modelo);
            }
        }

        /// <summary>
        /// Eliminar un registro.
        /// </summary>
        /// <param name="codTipoPrestacionLiq">Identificador de tipo prestacion liq</param>
        /// <returns>Resultado de la eliminación.</returns>
        [HttpPost]
        public JsonResult Eliminar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // Answers with JSON instead of a view. Unlike the screen actions it has no separate
            // ApplicationException branch, so every failure becomes the same error shape carrying
            // the exception text.
            try
            {
                using (PrestacionFormulaPrc prestacionFormulaPrc = new PrestacionFormulaPrc(Motor))
                {
                    prestacionFormulaPrc.Eliminar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
                    // The JSON result is built inside the using block, and the process object is
                    // disposed as the method returns. Success is reported as Exito = 1 and failure
                    // as Error = 0, so a caller tells them apart by which property is present.
                    return Json(new { Exito = 1 });
                }
            }
            catch (System.Exception ex)
            {
                return Json(new { Error = 0, Mensaje = ex.Message });
            }
        }
        #endregion

        #region Servicios
        /// <summary>
        /// Carga la lista de tipo prestacion de ordenes de trabajo
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult CargarListaTipoPrestacion(decimal codTipoPrestacionLiq)
        {
            // Rebuilds the prestación-type and trámite lists for one liquidation type. Every
            // exception in this block, including the ApplicationException thrown for an unknown
            // type, is returned as JSON with Error = 0 and its message.
            try
            {
                //crear listas
                List<TipoOTXTipoTramite_MPE> tipoOTXTipoTramite = (List<TipoOTXTipoTramite_MPE>)CargarListaPE<TipoOTXTipoTramite_MPE>();
                // This empty list is replaced by the filtered load after the switch.
                // tipoOTXTipoTramite above holds every prestación-to-trámite link. The explicit
                // List casts there and at that later load throw InvalidCastException if
                // CargarListaPE returns another collection type, and the catch turns that into an
                // error response.
                List<TipoPrestacionOT_MPE> TipoPrestacionOT = new List<TipoPrestacionOT_MPE>();
                // Seeded with an entry built in code, code 99 "Tramite Normal", which does not
                // come from CargarListaPE. It only survives the final filter when 99 is in
                // listaCodTR.
                List<TipoTramiteOT_MPE> TipoTramiteOT = new List<TipoTramiteOT_MPE>()
                {
                   new TipoTramiteOT_MPE(){ CODTIPOTRAMITE = 99, TIPOTRAMITE = "Tramite Normal" }
                };
                // Collects the trámite codes allowed for the chosen liquidation type; the final
                // trámite list keeps only entries whose code appears here.
                List<decimal> listaCodTR = new List<decimal>();

                //declarar variables
                decimal codTipoPrestacionPadre = new decimal();
                //filtrar con base al codigo del prestacion liq
                switch (codTipoPrestacionLiq)
                {
                    // Maps the liquidation type to the CODTIPOPRESTACIONPADRE used to select child
                    // prestación types: 1→2, 2→3, 3→4, 4→5, 5→6. Only types 1 and 2 pre-add code
                    // 99, so only they can show Tramite Normal unless 99 also comes from the
                    // links.
                    case 1:
                        codTipoPrestacionPadre = 2;
                        listaCodTR.Add(99);
                        break;
                    case 2:
                        codTipoPrestacionPadre = 3;
                        listaCodTR.Add(99);
                        break;
                    case 3:
                        codTipoPrestacionPadre = 4;
                        break;
                    case 4:
                        codTipoPrestacionPadre = 5;
                        break;
                    case 5:
                        codTipoPrestacionPadre = 6;
                        break;
                    default:
                        // Any other value, for example 0 or 6, throws before anything is filtered,
                        // and the catch below returns this message as JSON.
                        throw new System.ApplicationException(string.Format("Tipo Prestación Liq desconocido. Valor: {0}", codTipoPrestacionLiq));
                }

                // Loads only the prestación types whose parent code matches. For example,
                // codTipoPrestacionLiq = 3 selects those with CODTIPOPRESTACIONPADRE = 4.
                TipoPrestacionOT = (List<TipoPrestacionOT_MPE>)CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
                // Each type becomes a valor/texto pair. valor is CODHOMOLOGO's text when that text
                // is neither empty nor whitespace, and otherwise CODTIPOPRESTACION's text. texto
                // is always TIPOPRESTACION.
                List<FendaNo.Modelo.PE.TipoPrestacionLista_M> TipoPrestacionLista_M = TipoPrestacionOT.Select(x => new FendaNo.Modelo.PE.TipoPrestacionLista_M
                {
                    valor = string.IsNullOrWhiteSpace((x.CODHOMOLOGO).ToString()) ? x.CODTIPOPRESTACION.ToString() : (x.CODHOMOLOGO).ToString(),
                    texto = x.TIPOPRESTACION
                }
                ).ToList();

                //filtrar tipo o tramite con respecto a la lista de tipos prestacion
                tipoOTXTipoTramite = tipoOTXTipoTramite.FindAll(x => TipoPrestacionOT.Select(y => y.CODTIPOPRESTACION).Contains(x.CODTIPOPRESTACION));
                //agregar tramite a la lista de tramite
                listaCodTR.AddRange(tipoOTXTipoTramite.GroupBy(g => new { g.CODTIPOTRAMITE }).Select(s => s.Key.CODTIPOTRAMITE).ToList());
                //filtrar lista de tramite
                TipoTramiteOT.AddRange(CargarListaPE<TipoTramiteOT_MPE>());
                // The steps just above keep only the links whose CODTIPOPRESTACION is among the
                // loaded types and add their CODTIPOTRAMITE values to listaCodTR, one per code
                // thanks to the GroupBy. They also append the catalog trámites after the seeded
                // entry. This line then keeps the trámites whose code is listed. Example: for type
                // 3 with links to trámites 10 and 12, listaCodTR is {10, 12} and entry 99 is
                // dropped; for type 1 it is {99, 10, 12}, so Tramite Normal stays.
                TipoTramiteOT = TipoTramiteOT.FindAll(x => listaCodTR.Contains(x.CODTIPOTRAMITE));
                //cargar lista para que se muestre en la interfaz la lista de Tipos de trámite.
                ViewBag.ListaTramite = CargarSelectList<TipoTramiteOT_MPE>(TipoTramiteOT, "CODTIPOTRAMITE", "TIPOTRAMITE", true, false, false, false);

                int ValorRespuesta = 1;//Al ser un combobox, para que aparezca el option --SELECCIONE--
                // AllowGet is required because ASP.NET MVC refuses by default to return JSON to a
                // GET request. The trámite select list is stored in ViewBag and is also sent in
                // the response next to the prestación list.
                return Json(new { ValorRespuesta = ValorRespuesta, ListaTipoPrestacion = TipoPrestacionLista_M, ListaTramite = ViewBag.ListaTramite }, JsonRequestBehavior.AllowGet);

            }
            catch (System.Exception ex)
            {
                // Uses the same error shape as Eliminar; AllowGet is repeated here so the error
                // itself can reach a GET caller.
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Validar formula 
        /// </summary>
        /// <param name="formulaFuente">Cadena de la formula fuente</param>
        /// <returns>resultado de compilar la formula</returns>
        [HttpGet]
        [ValidateInput(false)]
        public JsonResult ValidarFormula(string formulaFuente)
        {
            // ValidateInput(false) lets the query string carry the < and > characters used in the
            // formula templates. The text is passed unchanged to the process's ValidarFormula.
            try
            {
                using (PrestacionFormulaPrc prestacionFormulaPrc = new PrestacionFormulaPrc(Motor))
                {
                    prestacionFormulaPrc.ValidarFormula(formulaFuente);
                    // Exito = 1 means ValidarFormula returned without throwing. Nothing else is
                    // returned, so the process signals a bad formula only by throwing.
                    return Json(new { Exito = 1 }, JsonRequestBehavior.AllowGet);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from ValidarFormula is returned with its message, and that message
                // is the only way the caller learns why the formula was refused.
                return Json(new { Error = 0, Mensaje = ex.Message }, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Cargar la lista de Tipo prestacion liq
        /// </summary>
        private void CargarListaTipoPrestacionLiq()
        {
            //Requerir Lista de Tipo de prestaciones Liq
            var listaTipoPrestacionLiq = CargarListaPE<TipoPrestacionLiq_MPE>();

            //Cargar listas
            ViewBag.ListaTipoPrestacionLiq = CargarSelectList(listaTipoPrestacionLiq, "CODTIPOPRESTACIONLIQ", "TIPOPRESTACIONLIQ", true, false, false, false);
        }

        /// <summary>
        /// Carga la lista de variables
        /// </summary>
        public void CargarListaVariables()
        {
            //Se declara una lista de la clase prestacionVariable_M
            List<PrestacionVariable_M> prestacionVariable_M = new List<PrestacionVariable_M>()
            {
                new PrestacionVariable_M(){ CodVariable= "Basico", Variable = "Basico"},
                new PrestacionVariable_M(){ CodVariable= "CesantiasFechaFinLiq", Variable = "CesantiasFechaFinLiq"},
                new PrestacionVariable_M(){ CodVariable= "CesantiasMontoSolicitado", Variable = "CesantiasMontoSolicitado"},
                new PrestacionVariable_M(){ CodVariable= "CesantiasTiempoServicio", Variable = "CesantiasTiempoServicio"},
                new PrestacionVariable_M(){ CodVariable= "FechaActual", Variable = "FechaActual"},
                new PrestacionVariable_M(){ CodVariable= "FechaFinLiquidacion", Variable = "FechaFinLiquidacion"},
                new PrestacionVariable_M(){ CodVariable= "PresentoRecurso", Variable = "PresentoRecurso"},
                new PrestacionVariable_M(){ CodVariable= "RegimenCesantias", Variable = "RegimenCesantias"},
                new PrestacionVariable_M(){ CodVariable= "TieneFechaRetiro", Variable = "TieneFechaRetiro"}
            };
            //declarar variable
            List<SelectListItem> NuevaListaPrestacionVariable_M = new List<SelectListItem>();
            //recorrer la lista de prestacionVariable_M, para agregar cada variable en una nueva lista de la clase SelectListItem
            foreach (var item in prestacionVariable_M)
            {
                // Builds the editor's variable drop-down from a fixed in-code list of nine names,
                // each with identical value and text. The list is rebuilt in the same order on
                // every call and is stored in ViewBag.ListaVariables, replacing any earlier value
                // for this request.
                SelectListItem ListaAuxiliar = new SelectListItem();
                ListaAuxiliar.Value = item.CodVariable;
                ListaAuxiliar.Text = item.Variable;
                NuevaListaPrestacionVariable_M.Add(ListaAuxiliar);
            }
            //cargar la lista
            ViewBag.ListaVariables = NuevaListaPrestacionVariable_M;
        }

        /// <summary>
        /// Carga la lista de funciones
        /// </summary>
        public void CargarListaFunciones()
        {
            //Se declara una lista de la clase prestacionFuncion_M
            List<PrestacionFuncion_M> prestacionFuncion_M = new List<PrestacionFuncion_M>()
            {
                new PrestacionFuncion_M(){ CodFuncion = "AniosServicioAdicional(AnioBase)", Funcion = "AniosServicioAdicional(AnioBase)"},
                new PrestacionFuncion_M(){ CodFuncion = "Basico(<Fecha>)", Funcion = "Basico(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "BasicoPensionado(<FechaCorte>)", Funcion = "BasicoPensionado(<FechaCorte>)"},
                new PrestacionFuncion_M(){ CodFuncion = "BasicoPromedio()", Funcion = "BasicoPromedio()"},
                new PrestacionFuncion_M(){ CodFuncion = "Bonipeg(MesesAtras, \"CodConceptoBase\")", Funcion = "Bonipeg(MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "BonipegModo(MesesAtras, \"CodConceptoBase\", Modo)", Funcion = "BonipegModo(MesesAtras, \"CodConceptoBase\", Modo)"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasAnticipos()", Funcion = "CesantiasAnticipos()"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasAnualizadas()", Funcion = "CesantiasAnualizadas()"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasBasicoPromedio()", Funcion = "CesantiasBasicoPromedio()"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasFNA()", Funcion = "CesantiasFNA()"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasNovedadGalbedex()", Funcion = "CesantiasNovedadGalbedex()"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasNovedadGalbedexFactor(\"CodFactor\")", Funcion = "CesantiasNovedadGalbedexFactor(\"CodFactor\")"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasNovPeriodica(\"CodConcepto\")", Funcion = "CesantiasNovPeriodica(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasNovPeriodicaUltima(\"CodConcepto\")", Funcion = "CesantiasNovPeriodicaUltima(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasUltimoValor(\"CodConcepto\")", Funcion = "CesantiasUltimoValor(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasValor(\"CodConcepto\", <FechaIni>, <FechaFin>)", Funcion = "CesantiasValor(\"CodConcepto\", <FechaIni>, <FechaFin>)"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasValorColeccion(\"CodColeccion\")", Funcion = "CesantiasValorColeccion(\"CodColeccion\")"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasValorPromedio(\"CodConcepto\", <TipoPromedio>)", Funcion = "CesantiasValorPromedio(\"CodConcepto\", <TipoPromedio>)"},
                new PrestacionFuncion_M(){ CodFuncion = "CesantiasValorPromedioFechas(\"CodConcepto\", <TipoPromedio>, <FechaIni>, <FechaFin>, <Incluir/Excluir>)", Funcion = "CesantiasValorPromedioFechas(\"CodConcepto\", <TipoPromedio>, <FechaIni>, <FechaFin>, <Incluir/Excluir>)"},
                new PrestacionFuncion_M(){ CodFuncion = "CuotaParteDias()", Funcion = "CuotaParteDias()"},
                new PrestacionFuncion_M(){ CodFuncion = "CuotaParteValor()", Funcion = "CuotaParteValor()"},
                new PrestacionFuncion_M(){ CodFuncion = "CuotaPartePorcentaje()", Funcion = "CuotaPartePorcentaje()"},
                new PrestacionFuncion_M(){ CodFuncion = "Dia(<Fecha>)", Funcion = "Dia(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "DiferenciaDias(<FechaIni>, <FechaFin>, <Tipo>)", Funcion = "DiferenciaDias(<FechaIni>, <FechaFin>, <Tipo>)"},
                new PrestacionFuncion_M(){ CodFuncion = "DiferenciaDiasMetodo(<FechaIni>, <FechaFin>, <Metodo>)", Funcion = "DiferenciaDiasMetodo(<FechaIni>, <FechaFin>, <Metodo>)"},
                new PrestacionFuncion_M(){ CodFuncion = "DiferenciaDiasH(<FechaIni>, <FechaFin>)", Funcion = "DiferenciaDiasH(<FechaIni>, <FechaFin>)"},
                new PrestacionFuncion_M(){ CodFuncion = "DTF(<FechaIni>, <FechaFin>, <Valor>)", Funcion = "DTF(<FechaIni>, <FechaFin>, <Valor>)"},
                new PrestacionFuncion_M(){ CodFuncion = "Edad(<Fecha>)", Funcion = "Edad(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "Fecha(Anio, Mes, Dia)", Funcion = "Fecha(Anio, Mes, Dia)"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaAtras(<Fecha>, \"Unidad\", Cantidad)", Funcion = "FechaAtras(<Fecha>, \"Unidad\", Cantidad)"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaFormato(<Fecha>, \"Formato\")", Funcion = "FechaFormato(<Fecha>, \"Formato\")"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaPresentoRecurso()", Funcion = "FechaPresentoRecurso()"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaRetiro()", Funcion = "FechaRetiro()"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaEmisionAA()", Funcion = "FechaEmisionAA()"},
                new PrestacionFuncion_M(){ CodFuncion = "FechaNotificaRecurso()", Funcion = "FechaNotificaRecurso()"},
                new PrestacionFuncion_M(){ CodFuncion = "IBC(<FechaIni>, <FechaFin>, <Valor>)", Funcion = "IBC(<FechaIni>, <FechaFin>, <Valor>)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndemnizacionMeses(Porcentaje)", Funcion = "IndemnizacionMeses(Porcentaje)"},
                new PrestacionFuncion_M(){ CodFuncion = "Indemnizacion(\"CodConcepto\", \"CodConceptoBase\", Porcentaje)", Funcion = "Indemnizacion(\"CodConcepto\", \"CodConceptoBase\", Porcentaje)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndemnizacionColeccion(\"CodColeccion\", \"CodConceptoBase\", Porcentaje)", Funcion = "IndemnizacionColeccion(\"CodColeccion\", \"CodConceptoBase\", Porcentaje)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndemnizacionBonipeg(\"CodConceptoBase\")", Funcion = "IndemnizacionBonipeg(\"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "IndemnizacionBonipegModo(\"CodConceptoBase\", Modo)", Funcion = "IndemnizacionBonipegModo(\"CodConceptoBase\", Modo)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndemnizacionBonipegPorcentaje(\"CodConceptoBase\", <Porcentaje>)", Funcion = "IndemnizacionBonipegPorcentaje(\"CodConceptoBase\", <Porcentaje>)"},
                new PrestacionFuncion_M(){ CodFuncion = "Indexa(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)", Funcion = "Indexa(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndiceFinal(<Fecha>)" , Funcion= "IndiceFinal(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "IndiceInicial()", Funcion = "IndiceInicial()"},
                new PrestacionFuncion_M(){ CodFuncion = "IndiceInicialFecha(<Fecha>)", Funcion = "IndiceInicialFecha(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "InteresAcumulado_1_5(\"ConceptoCaso\", \"ConceptoValor\")" , Funcion = "InteresAcumulado_1_5(\"ConceptoCaso\", \"ConceptoValor\")"},
                new PrestacionFuncion_M(){ CodFuncion = "InteresAcumuladoCorriente(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoCorriente(\"ConceptoCaso\", \"ConceptoValor\")"},
                new PrestacionFuncion_M(){ CodFuncion = "InteresAcumuladoCorriente6Meses(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoCorriente6Meses(\"ConceptoCaso\", \"ConceptoValor\")"},
                new PrestacionFuncion_M(){ CodFuncion = "InteresAcumuladoDTF(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoDTF(\"ConceptoCaso\", \"ConceptoValor\")"},
                new PrestacionFuncion_M(){ CodFuncion = "Mes(<Fecha>)" , Funcion = "Mes(<Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "MesadasAtrasadas(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)", Funcion = "MesadasAtrasadas(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionAuxilio(\"Columna\")", Funcion = "PrestacionAuxilio(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionPension(\"Columna\")", Funcion = "PrestacionPension(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionOTAuxilio(\"Columna\")", Funcion = "PrestacionOTAuxilio(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionOTCesantia(\"Columna\")", Funcion = "PrestacionOTCesantia(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionOTPension(\"Columna\")", Funcion = "PrestacionOTPension(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionCesantias(\"Columna\")", Funcion = "PrestacionEconomica(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "PrestacionFallo(\"Columna\", \"Tipo:<SM|PEN>\")", Funcion = "PrestacionFallo(\"Columna\", \"Tipo:<SM|PEN>\")"},
                new PrestacionFuncion_M(){ CodFuncion = "Redondeo(<Valor>, <Metodo>, <AproxEntero>)" , Funcion= "Redondeo(<Valor>, <Metodo>, <AproxEntero>)"},
                new PrestacionFuncion_M(){ CodFuncion = "SemanasServicioAdicional(SemanaBase)", Funcion = "SemanasServicioAdicional(SemanaBase)"},
                new PrestacionFuncion_M(){ CodFuncion = "Si(<Condicion>, <ValorVerdadero>, <ValorFalso>)", Funcion = "Si(<Condicion>, <ValorVerdadero>, <ValorFalso>)"},
                new PrestacionFuncion_M(){ CodFuncion = "SalarioOtrosFondos()", Funcion = "SalarioOtrosFondos()"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaFactorSalarial(\"CodColeccion\", MesesAtras)", Funcion = "SumaFactorSalarial(\"CodColeccion\", MesesAtras)"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaDias30(<Fecha>, Dias)", Funcion = "SumaDias30(<Fecha>, Dias)"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaDiasHabiles(<FechaIni>, DiasHabiles)", Funcion = "SumaDiasHabiles(<FechaIni>, DiasHabiles)"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaPromedioDias(\"CodColeccion\", MesesAtras)", Funcion = "SumaPromedioDias(\"CodColeccion\", MesesAtras)"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaPromedioDiasBase(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")", Funcion = "SumaPromedioDiasBase(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaPromedioDiasIPC(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")", Funcion = "SumaPromedioDiasIPC(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "SumaPromedioTipo(\"CodColeccion\", MesesAtras, \"CodConceptoBase\", Tipo)", Funcion = "SumaPromedioTipo(\"CodColeccion\", MesesAtras, \"CodConceptoBase\", Tipo)"},
                new PrestacionFuncion_M(){ CodFuncion = "TablaAjuste(CodTablaAjuste, Periodo, Mes)" , Funcion = "TablaAjuste(CodTablaAjuste, Periodo, Mes)"},
                new PrestacionFuncion_M(){ CodFuncion = "TiempoServicio(<Tipo>)", Funcion = "TiempoServicio(<Tipo>)"},
                new PrestacionFuncion_M(){ CodFuncion = "TiempoServicioIndemnizacion(<Tipo>)", Funcion = "TiempoServicioIndemnizacion(<Tipo>)"},
                new PrestacionFuncion_M(){ CodFuncion = "TiempoServicioRetiro(<Tipo>)"  , Funcion = "TiempoServicioRetiro(<Tipo>)"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoBasico()", Funcion = "UltimoBasico()"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoBasicoPensionado()", Funcion = "UltimoBasicoPensionado()"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimaMesada()", Funcion = "UltimaMesada()"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoValor(\"CodConcepto\")", Funcion = "UltimoValor(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoValorFecha(\"CodConcepto\", <Fecha>)", Funcion = "UltimoValorFecha(\"CodConcepto\", <Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoValorFechas(\"CodConcepto\", <FechaIni>, <FechaFin>, <Incluir/Excluir>)", Funcion = "UltimoValorFechas(\"CodConcepto\", <FechaIni>, <FechaFin>, <Incluir/Excluir>)"},
                new PrestacionFuncion_M(){ CodFuncion = "UltimoValorLiquidado(\"CodConcepto\")" , Funcion = "UltimoValorLiquidado(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorFecha(\"CodConcepto\", <Fecha>)", Funcion = "ValorFecha(\"CodConcepto\", <Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedio(\"CodConcepto\", ModoPromedio)", Funcion = "ValorPromedio(\"CodConcepto\", ModoPromedio)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioDias(\"CodConcepto\", MesesAtras)", Funcion = "ValorPromedioDias(\"CodConcepto\", MesesAtras)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioDiasBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" , Funcion = "ValorPromedioDiasBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)" , Funcion = "ValorPromedioTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioTipoFechas(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo, <FechaIni>, <FechaFin>, <Incluir/Excluir>)", Funcion = "ValorPromedioTipoFechas(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo, <FechaIni>, <FechaFin>, <Incluir/Excluir>)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioAnios(\"CodConcepto\", MesesAtras)" , Funcion = "ValorPromedioAnios(\"CodConcepto\", MesesAtras)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioAniosBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioAniosBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioAniosIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" , Funcion = "ValorPromedioAniosIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorPromedioAniosTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)" , Funcion = "ValorPromedioAniosTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorProyectadoIPC(Valor, PeriodoIni, PeriodoFin)", Funcion = "ValorProyectadoIPC(Valor, PeriodoIni, PeriodoFin)"},
                new PrestacionFuncion_M(){ CodFuncion = "ValorRef(\"CodConcepto\")", Funcion = "ValorRef(\"CodConcepto\")"},
                new PrestacionFuncion_M(){ CodFuncion = "Variable(\"CodVariable\")" , Funcion = "Variable(\"CodVariable\")"},
                new PrestacionFuncion_M(){ CodFuncion = "VariableFecha(\"CodVariable\", <Fecha>)", Funcion = "VariableFecha(\"CodVariable\", <Fecha>)"},
                new PrestacionFuncion_M(){ CodFuncion = "VinculacionDet(\"Columna\")", Funcion = "VinculacionDet(\"Columna\")"},
                new PrestacionFuncion_M(){ CodFuncion = "Year(<Fecha>)", Funcion = "Year(<Fecha>)"}
            };
            //declarar variable
            List<SelectListItem> NuevaListaPrestacionFuncion_M = new List<SelectListItem>();
            //recorrer la lista de prestacionFuncion_M, para agregar cada funcion en una nueva lista de la clase SelectListItem
            foreach (var item in prestacionFuncion_M)
            {
                // Same conversion for the function catalog: each template string, with
                // placeholders such as <Fecha> or "CodConcepto", becomes a SelectListItem in list
                // order. Value comes from CodFuncion and Text from Funcion. Because these are set
                // from separate fields, an entry can display different text from what it submits,
                // as the PrestacionCesantias entry does. Editing only one of the two fields
                // changes only the label or only the submitted value.
                SelectListItem ListaAuxiliar = new SelectListItem();
                ListaAuxiliar.Value = item.CodFuncion;
                ListaAuxiliar.Text = item.Funcion;
                NuevaListaPrestacionFuncion_M.Add(ListaAuxiliar);
            }
            //cargar la lista
            ViewBag.ListaFunciones = NuevaListaPrestacionFuncion_M;
        }
        #endregion
    }
}
