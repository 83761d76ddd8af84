/*
 * Maintains formulas keyed by liquidation type, prestación type, trámite type and factor code. It
 * offers a filter page, a create page and an edit page that share the "Editar" view, and JSON
 * endpoints the page scripts call to delete a formula, validate formula text and load dependent
 * drop-downs. Each page action first fills the ViewBag select lists its view needs, then hands the
 * data work to a PrestacionFormulaPrc built from the same Motor as the base controller. If a page
 * action fails, it passes the exception to AgregarMensaje and renders the view again with the
 * current model; if it succeeds at a write, it redirects. The JSON actions report success as Valor
 * = 1 and failure as Valor = 0 with the exception message, so callers must check Valor rather than
 * the HTTP status.
 */
using FendaNo.BD;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Web.Models;
using FendaNo.Proceso.PE;
using FendaNo.Modelo.PE;
using Microsoft.AspNetCore.Mvc.Rendering;
using FendaNo.Modelo.AH;

namespace FendaNo.Web.Areas.PE.Controllers
{
    /// <summary>
    /// All actions require the "GalbedexAuthorization" policy, including the JSON endpoints called
    /// by the page scripts.
    /// </summary>
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class PrestacionFormulaController : BaseController
    {
        /// <summary>
        /// Assigned once in the constructor and used by every action that filters, reads, inserts,
        /// updates, deletes or validates formulas.
        /// </summary>
        private readonly PrestacionFormulaPrc _prestacionFormulaPrc;

        /// <summary>
        /// The same Motor goes to the base controller and to the formula process object, so both
        /// work against one engine instance for the lifetime of the controller.
        /// </summary>
        public PrestacionFormulaController(Motor motor) : base(motor)
        {
            _prestacionFormulaPrc = new PrestacionFormulaPrc(motor);
        }

        // GET: PrestacionFormula/Filtro
        [HttpGet]
        public async Task<IActionResult> Filtro()
        {

            // The filter page needs only the liquidation-type list. If loading it throws, the
            // error is handed to AgregarMensaje and the view is still returned, without that list
            // in ViewBag.
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();
            }
            catch (ApplicationException ex)
            {
                // ApplicationException has to be caught before Exception, because C# rejects a
                // general catch placed ahead of a more specific one. Both branches currently do
                // the same thing.
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // A new filter model is built on every GET, so no earlier criteria are carried over
            // into the form.
            return View(new PrestacionFormulaFiltro_M());
        }

        // POST: PrestacionFormula/Filtro
        [HttpPost]
        public async Task<IActionResult> Filtro(PrestacionFormulaFiltro_M modelo)
        {
            // The combo is loaded before CargarFiltro, so the select list is already in ViewBag if
            // the search throws and the view is re-rendered. If the combo load itself throws,
            // CargarFiltro is skipped.
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();

                //LLAMAR A CARGAR LOS VALORES DEL FILTRO
                await _prestacionFormulaPrc.CargarFiltro(modelo);
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // The same model instance that was posted is returned, now filled by CargarFiltro. On
            // failure it still holds the posted criteria, so the form is not cleared.
            return View(modelo);
        }

        // GET: PrestacionFormula/Crear
        [HttpGet]
        public async Task<IActionResult> Crear()
        {
            // The editor view needs three lists: liquidation types from CargarListaPE, plus the
            // variable and function catalogues that are built in memory by the two private
            // helpers.
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Crear has no view of its own. It renders "Editar" with an empty model whose Modo is
            // "I", and that is the only field set here.
            return View("Editar", new PrestacionFormula_M() { Modo = "I" });
        }

        // POST: PrestacionFormula/Crear
        [HttpPost]
        public async Task<IActionResult> Crear(PrestacionFormula_M modelo)
        {
            // The lists are loaded before Insertar so that, if the insert throws, the final return
            // can show the editor with all three drop-downs present.
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();

                //LLAMAR A INSERTAR
                _prestacionFormulaPrc.Insertar(modelo);
                // The insert message is added only when Insertar returns without throwing. The
                // browser is then redirected back to Crear, carrying the IDMM value read from
                // TempData and Modo "I", so each successful insert is followed by a blank form.
                AgregarMensaje(EnumModoMensaje.Insertar);

                //VOLVER A CREAR XQ SE HA REGISTRADO CORRECTAMENTE
                return RedirectToAction("Crear", new { IDMM = TempData["IDMM"], Modo = "I" });

            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached only after an exception was caught. The posted model is shown again in
            // "Editar" together with the messages added above, so the user keeps what they typed.
            return View("Editar", modelo);
        }

        // GET: PrestacionFormula/Editar
        [HttpGet]
        public async Task<IActionResult> Editar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            // The model is created before the try. If the list loads or SeleccionarParaEditar
            // throw, the view still gets a non-null, empty model instead of the selected formula.
            var modelo = new PrestacionFormula_M();
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();
                // The four route values codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite
                // and codFactor together identify one formula and are passed unchanged to
                // SeleccionarParaEditar after the lists are in place.
                CargarListaVariables();
                CargarListaFunciones();

                //LLAMAR A CARGAR LA FORMULA QUE SE HA SELECCIONADO
                modelo = _prestacionFormulaPrc.SeleccionarParaEditar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);

            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // On success this is the model returned by SeleccionarParaEditar; on failure it is the
            // empty one created above.
            return View(modelo);
        }

        // POST: PrestacionFormula/Editar
        [HttpPost]
        public async Task<IActionResult> Editar(PrestacionFormula_M modelo)
        {
            // As in Crear, all lists are loaded before the write, so a failed Actualizar can
            // re-render the editor with every drop-down available.
            try
            {
                //LLAMAR A CARGAR LOS COMBOS
                await CargarListaTipoPrestacionLiq();
                CargarListaVariables();
                CargarListaFunciones();

                //LLAMAR A ACUTAIZAR
                _prestacionFormulaPrc.Actualizar(modelo);
                // The update message is added only after Actualizar succeeds. The user is then
                // redirected to the filter page, passing IDMM from TempData and Modo "I" as route
                // values.
                AgregarMensaje(EnumModoMensaje.Actualizar);

                //VOLVER NUEVAMENTE AL FILTRO
                return RedirectToAction("Filtro", new { IDMM = TempData["IDMM"], Modo = "I" });
            }
            catch (ApplicationException ex)
            {
                AgregarMensaje(ex);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }
            // Reached only when an exception was caught. The posted model is shown again in the
            // default Editar view along with the added messages.
            return View(modelo);
        }

        // POST: PrestacionFormula/Eliminar
        [HttpPost]
        public JsonResult Eliminar(decimal codTipoPrestacionLiq, decimal codTipoPrestacion, decimal codTipoTramite, string codFactor)
        {
            try
            {
                // Uses the same four-part key as Editar. A single catch for Exception also covers
                // ApplicationException, so every failure ends up in the JSON reply.
                _prestacionFormulaPrc.Eliminar(codTipoPrestacionLiq, codTipoPrestacion, codTipoTramite, codFactor);
                return Json(new { Valor = 1 });
            }
            catch (Exception error)
            {
                // The reply keeps the default success status code, so the calling script has to
                // read Valor (0 here) and Error to detect the failure.
                return Json(new { Valor = 0, Error = error.Message });
            }
        }

        /// <summary>
        /// Builds the two dependent drop-downs for a chosen liquidation type. It maps the type to a
        /// parent prestación code, loads the prestaciones under that parent, then keeps only the
        /// trámites linked to those prestaciones. Both lists are returned in one JSON object with
        /// Valor = 1; any failure, including an unknown type, gives Valor = 0 and the message.
        /// </summary>
        [HttpGet]
        public async Task<JsonResult> CargarListaTipoPrestacion(decimal codTipoPrestacionLiq)
        {
            try
            {
                // Loads the whole link table between prestación types and trámite types up front;
                // it is narrowed further down to the prestaciones picked for the parent. The as
                // cast gives null if CargarListaPE returns something other than a List of this
                // type.
                var TipoOTXTipoTramite = (await CargarListaPE<TipoOTXTipoTramite_MPE>()) as List<TipoOTXTipoTramite_MPE>;

                // Starts empty and is replaced wholesale by the filtered load below; nothing is
                // ever added to this first instance.
                var TipoPrestacionOT = new List<TipoPrestacionOT_MPE>();
                // Seeded with a hand-built trámite of code 99 named "Tramite Normal". Types 1 and
                // 2 add 99 to the allowed codes, so the entry is kept for them. For other types it
                // survives the final filter only if 99 also comes from the link table.
                var listaTramites = new List<TipoTramiteOT_MPE>()
                {
                    new TipoTramiteOT_MPE() { CODTIPOTRAMITE = 99, TIPOTRAMITE = "Tramite Normal" }
                };
                // Collects the trámite codes allowed in the result. It is only used through
                // Contains, so repeated codes do no harm.
                var listaCodTramites = new List<decimal>();

                // Each known liquidation type picks one parent prestación code: 1→2, 2→3, 3→4,
                // 4→5, 5→6 and 6→33. Types 1 and 2 also pre-allow trámite 99. The parent stays 0
                // only until the switch runs, because every other value throws.
                decimal codTipoPrestacionPadre = 0;
                switch (codTipoPrestacionLiq)
                {
                    case 1: 
                        codTipoPrestacionPadre = 2;
                        listaCodTramites.Add(99);
                        break;
                    case 2: 
                        codTipoPrestacionPadre = 3;
                        listaCodTramites.Add(99);
                        break;
                    case 3: codTipoPrestacionPadre = 4; break;
                    case 4: codTipoPrestacionPadre = 5; break;
                    case 5: codTipoPrestacionPadre = 6; break;
                    case 6: codTipoPrestacionPadre = 33; break;
                    default:
                        // Any value outside 1 to 6, including 0, is thrown here, caught by the
                        // catch below and returned as Valor 0 with this message.
                        throw new ApplicationException($"Tipo Prestación Liq desconocido. Valor: {codTipoPrestacionLiq}");
                }

                // Realizamos el filtro de Tipos de Prestación según el padre
                TipoPrestacionOT = (await CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre)) as List<TipoPrestacionOT_MPE>;
                // The option value sent to the page is CODHOMOLOGO, not CODTIPOPRESTACION, while
                // the trámite lookup below matches on CODTIPOPRESTACION. The two codes must not be
                // confused when the selection comes back.
                var listaTipoPrestacion = TipoPrestacionOT
                    .Select(x => new TipoPrestacionLista_M { valor = x.CODHOMOLOGO.ToString(), texto = x.TIPOPRESTACION })
                    .ToList();

                // Obtenemos los tramites para los cuales vamos a filtrar la lista total
                TipoOTXTipoTramite = TipoOTXTipoTramite.FindAll(x => TipoPrestacionOT.Select(y => y.CODTIPOPRESTACION).Contains(x.CODTIPOPRESTACION));
                // The link table is first narrowed to the loaded prestaciones, then grouped by
                // CODTIPOTRAMITE so each linked code is appended once. For example, with type 3
                // the parent is 4; if its prestaciones link to trámites 10, 10 and 12,
                // listaCodTramites becomes [10, 12] and the seeded 99 entry is dropped below.
                listaCodTramites.AddRange(TipoOTXTipoTramite.GroupBy(g => new { g.CODTIPOTRAMITE }).Select(s => s.Key.CODTIPOTRAMITE).ToList());

                // Filtramos la lista completa de trámites para pasarsela a la Vista
                listaTramites.AddRange((await CargarListaPE<TipoTramiteOT_MPE>()) as List<TipoTramiteOT_MPE>);
                // Keeps only trámites whose code was allowed above, in order: the seeded entry
                // first, then the loaded list order. An empty result is still returned with Valor
                // 1.
                listaTramites = listaTramites.FindAll(x => listaCodTramites.Contains(x.CODTIPOTRAMITE));
                
                // The SelectList goes into ViewBag and is also sent in the JSON reply, where it is
                // serialised with its items instead of being rendered by a view.
                ViewBag.ListaTramite = new SelectList(listaTramites, "CODTIPOTRAMITE", "TIPOTRAMITE");
                return Json(new { Valor = 1, lista = listaTipoPrestacion, ListaTramite = ViewBag.ListaTramite });
            }
            catch (Exception error)
            {
                return Json(new { Valor = 0, Error = error.Message });
            }
        }

        /// <summary>
        /// Script endpoint that checks formula text by calling PrestacionFormulaPrc.ValidarFormula.
        /// Success means only that the call did not throw, and it yields Valor 1; a thrown message
        /// comes back as Error with Valor 0.
        /// </summary>
        [HttpGet]
        public JsonResult ValidarFormula(string formulaFuente)
        {
            try
            {
                // A missing or empty query value can bind as null. It is turned into an empty
                // string, so ValidarFormula always receives a string.
                formulaFuente = formulaFuente == null ? string.Empty : formulaFuente;

                //LLAMAR A VALIDAR FORMULA
                _prestacionFormulaPrc.ValidarFormula(formulaFuente);
                return Json(new { Valor = 1 });
            }
            catch (Exception error)
            {
                return Json(new { Valor = 0, Error = error.Message });
            }
        }



        /// <summary>
        /// Builds the catalogue of variables offered in the formula editor from a fixed in-code
        /// list and stores it in ViewBag.ListaVariables. Every entry uses the same string as code
        /// and display name, and the list is rebuilt on each call.
        /// </summary>
        private void CargarListaVariables()
        {
            var listaVariable = new List<PrestacionVariable_M>
            {
                new PrestacionVariable_M() { CodVariable = "Basico", Variable = "Basico" },
                new PrestacionVariable_M() { CodVariable = "CesantiasFechaFinLiq", Variable = "CesantiasFechaFinLiq" },
                new PrestacionVariable_M() { CodVariable = "CesantiasMontoSolicitado", Variable = "CesantiasMontoSolicitado" },
                new PrestacionVariable_M() { CodVariable = "CesantiasTiempoServicio", Variable = "CesantiasTiempoServicio" },
                new PrestacionVariable_M() { CodVariable = "FechaIniSancionMoraGalbedex", Variable = "FechaIniSancionMoraGalbedex" },
                new PrestacionVariable_M() { CodVariable = "FechaIniSancionMoraJuez", Variable = "FechaIniSancionMoraJuez" },
                new PrestacionVariable_M() { CodVariable = "FechaActual", Variable = "FechaActual" },
                new PrestacionVariable_M() { CodVariable = "FechaFinLiquidacion", Variable = "FechaFinLiquidacion" },
                new PrestacionVariable_M() { CodVariable = "FechaPago", Variable = "FechaPago" },
                new PrestacionVariable_M() { CodVariable = "PresentoRecurso", Variable = "PresentoRecurso" },
                new PrestacionVariable_M() { CodVariable = "FechaAdmision", Variable = "FechaAdmision" },
                new PrestacionVariable_M() { CodVariable = "FechaEjecutoria", Variable = "FechaEjecutoria" },
                new PrestacionVariable_M() { CodVariable = "FechaEntradaVigencia", Variable = "FechaEntradaVigencia" },
                new PrestacionVariable_M() { CodVariable = "FechaPagoIntereses", Variable = "FechaPagoIntereses" },
                new PrestacionVariable_M() { CodVariable = "FechaSolicitudCumplimiento", Variable = "FechaSolicitudCumplimiento" },
                new PrestacionVariable_M() { CodVariable = "RegimenCesantias", Variable = "RegimenCesantias" },
                new PrestacionVariable_M() { CodVariable = "TieneFechaRetiro", Variable = "TieneFechaRetiro" },
            };

            // Each item becomes a SelectListItem whose Value and Text are CodVariable and
            // Variable, kept in the order listed above. No item is marked as selected.
            var lista = new List<SelectListItem>();
            foreach (var item in listaVariable)
            {
                var elemento = new SelectListItem();
                elemento.Value = item.CodVariable;
                elemento.Text = item.Variable;
                lista.Add(elemento);
            }
            ViewBag.ListaVariables = lista;
        }

        /// <summary>
        /// Builds the catalogue of function templates for the editor, stored in
        /// ViewBag.ListaFunciones. Each string is a call signature: angle-bracketed names are
        /// placeholders for arguments and quoted names stand for codes written as string literals.
        /// Code and display text are identical, so the selected value is the template itself.
        /// </summary>
        private void CargarListaFunciones()
        {
            var listaFuncion = new List<PrestacionFuncion_M>
            {
                new PrestacionFuncion_M() { CodFuncion = "AniosServicioAdicional(AnioBase)", Funcion = "AniosServicioAdicional(AnioBase)" },
                new PrestacionFuncion_M() { CodFuncion = "Basico(<Fecha>)", Funcion = "Basico(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "BasicoPensionado(<FechaCorte>)", Funcion = "BasicoPensionado(<FechaCorte>)" },
                new PrestacionFuncion_M() { CodFuncion = "BasicoPromedio()", Funcion = "BasicoPromedio()" },
                new PrestacionFuncion_M() { CodFuncion = "Bonipeg(MesesAtras, \"CodConceptoBase\")", Funcion = "Bonipeg(MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "BonipegModo(MesesAtras, \"CodConceptoBase\", Modo)", Funcion = "BonipegModo(MesesAtras, \"CodConceptoBase\", Modo)" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasAnticipos()", Funcion = "CesantiasAnticipos()" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasAnualizadas()", Funcion = "CesantiasAnualizadas()" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasBasicoPromedio()", Funcion = "CesantiasBasicoPromedio()" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasFNA()", Funcion = "CesantiasFNA()" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasNovedadGalbedex()", Funcion = "CesantiasNovedadGalbedex()" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasNovedadGalbedexFactor(\"CodFactor\")", Funcion = "CesantiasNovedadGalbedexFactor(\"CodFactor\")" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasNovPeriodica(\"CodConcepto\")", Funcion = "CesantiasNovPeriodica(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasNovPeriodicaUltima(\"CodConcepto\")", Funcion = "CesantiasNovPeriodicaUltima(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasUltimoValor(\"CodConcepto\")", Funcion = "CesantiasUltimoValor(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasValor(\"CodConcepto\", <FechaIni>, <FechaFin>)", Funcion = "CesantiasValor(\"CodConcepto\", <FechaIni>, <FechaFin>)" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasValorColeccion(\"CodColeccion\")", Funcion = "CesantiasValorColeccion(\"CodColeccion\")" },
                new PrestacionFuncion_M() { CodFuncion = "CesantiasValorPromedio(\"CodConcepto\", <TipoPromedio>)", Funcion = "CesantiasValorPromedio(\"CodConcepto\", <TipoPromedio>)" },
                new PrestacionFuncion_M() { CodFuncion = "CuotaParteDias()", Funcion = "CuotaParteDias()" },
                new PrestacionFuncion_M() { CodFuncion = "CuotaParteValor()", Funcion = "CuotaParteValor()" },
                new PrestacionFuncion_M() { CodFuncion = "CuotaPartePorcentaje()", Funcion = "CuotaPartePorcentaje()" },
                new PrestacionFuncion_M() { CodFuncion = "Dia(<Fecha>)", Funcion = "Dia(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "DiferenciaDias(<FechaIni>, <FechaFin>, <Tipo>)", Funcion = "DiferenciaDias(<FechaIni>, <FechaFin>, <Tipo>)" },
                new PrestacionFuncion_M() { CodFuncion = "DiferenciaDiasMetodo(<FechaIni>, <FechaFin>, <Metodo>)", Funcion = "DiferenciaDiasMetodo(<FechaIni>, <FechaFin>, <Metodo>)" },
                new PrestacionFuncion_M() { CodFuncion = "DiferenciaDiasH(<FechaIni>, <FechaFin>)", Funcion = "DiferenciaDiasH(<FechaIni>, <FechaFin>)" },
                new PrestacionFuncion_M() { CodFuncion = "DTF(<FechaIni>, <FechaFin>, <Valor>)", Funcion = "DTF(<FechaIni>, <FechaFin>, <Valor>)" },
                new PrestacionFuncion_M() { CodFuncion = "Edad(<Fecha>)", Funcion = "Edad(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "Fecha(Anio, Mes, Dia)", Funcion = "Fecha(Anio, Mes, Dia)" },
                new PrestacionFuncion_M() { CodFuncion = "FechaAtras(<Fecha>, \"Unidad\", Cantidad)", Funcion = "FechaAtras(<Fecha>, \"Unidad\", Cantidad)" },
                new PrestacionFuncion_M() { CodFuncion = "FechaFormato(<Fecha>, \"Formato\")", Funcion = "FechaFormato(<Fecha>, \"Formato\")" },
                new PrestacionFuncion_M() { CodFuncion = "FechaPresentoRecurso()", Funcion = "FechaPresentoRecurso()" },
                new PrestacionFuncion_M() { CodFuncion = "FechaRetiro()", Funcion = "FechaRetiro()" },
                new PrestacionFuncion_M() { CodFuncion = "FechaEmisionAA()", Funcion = "FechaEmisionAA()" },
                new PrestacionFuncion_M() { CodFuncion = "FechaNotificaRecurso()", Funcion = "FechaNotificaRecurso()" },
                new PrestacionFuncion_M() { CodFuncion = "IBC(<FechaIni>, <FechaFin>, <Valor>)", Funcion = "IBC(<FechaIni>, <FechaFin>, <Valor>)" },
                new PrestacionFuncion_M() { CodFuncion = "IndemnizacionMeses(Porcentaje)", Funcion = "IndemnizacionMeses(Porcentaje)" },
                new PrestacionFuncion_M() { CodFuncion = "Indemnizacion(\"CodConcepto\", \"CodConceptoBase\", Porcentaje)", Funcion = "Indemnizacion(\"CodConcepto\", \"CodConceptoBase\", Porcentaje)" },
                new PrestacionFuncion_M() { CodFuncion = "IndemnizacionColeccion(\"CodColeccion\", \"CodConceptoBase\", Porcentaje)", Funcion = "IndemnizacionColeccion(\"CodColeccion\", \"CodConceptoBase\", Porcentaje)" },
                new PrestacionFuncion_M() { CodFuncion = "IndemnizacionBonipeg(\"CodConceptoBase\")", Funcion = "IndemnizacionBonipeg(\"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "IndemnizacionBonipegModo(\"CodConceptoBase\", Modo)", Funcion = "IndemnizacionBonipegModo(\"CodConceptoBase\", Modo)" },
                new PrestacionFuncion_M() { CodFuncion = "IndemnizacionBonipegPorcentaje(\"CodConceptoBase\", <Porcentaje>)", Funcion = "IndemnizacionBonipegPorcentaje(\"CodConceptoBase\", <Porcentaje>)" },
                new PrestacionFuncion_M() { CodFuncion = "Indexa(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)", Funcion = "Indexa(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)" },
                new PrestacionFuncion_M() { CodFuncion = "IndiceFinal(<Fecha>)", Funcion = "IndiceFinal(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "IndiceInicial()", Funcion = "IndiceInicial()" },
                new PrestacionFuncion_M() { CodFuncion = "IndiceInicialFecha(<Fecha>)", Funcion = "IndiceInicialFecha(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "InteresAcumulado_1_5(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumulado_1_5(\"ConceptoCaso\", \"ConceptoValor\")" },
                new PrestacionFuncion_M() { CodFuncion = "InteresAcumuladoCorriente(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoCorriente(\"ConceptoCaso\", \"ConceptoValor\")" },
                new PrestacionFuncion_M() { CodFuncion = "InteresAcumuladoCorriente6Meses(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoCorriente6Meses(\"ConceptoCaso\", \"ConceptoValor\")" },
                new PrestacionFuncion_M() { CodFuncion = "InteresAcumuladoDTF(\"ConceptoCaso\", \"ConceptoValor\")", Funcion = "InteresAcumuladoDTF(\"ConceptoCaso\", \"ConceptoValor\")" },
                new PrestacionFuncion_M() { CodFuncion = "Mes(<Fecha>)", Funcion = "Mes(<Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "MesadasAtrasadas(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)", Funcion = "MesadasAtrasadas(<FechaIni>, <FechaFin>, <ValorInicial>, \"CodVariableIncremento\", <Mesadas>, <PorcentajeIncremento>)" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionAuxilio(\"Columna\")", Funcion = "PrestacionAuxilio(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionPension(\"Columna\")", Funcion = "PrestacionPension(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionOTAuxilio(\"Columna\")", Funcion = "PrestacionOTAuxilio(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionOTCesantia(\"Columna\")", Funcion = "PrestacionOTCesantia(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionOTPension(\"Columna\")", Funcion = "PrestacionOTPension(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionCesantias(\"Columna\")", Funcion = "PrestacionCesantias(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "PrestacionFallo(\"Columna\", \"Tipo:<SM|PEN>\")", Funcion = "PrestacionFallo(\"Columna\", \"Tipo:<SM|PEN>\")" },
                new PrestacionFuncion_M() { CodFuncion = "Redondeo(<Valor>, <Metodo>, <AproxEntero>)", Funcion = "Redondeo(<Valor>, <Metodo>, <AproxEntero>)" },
                new PrestacionFuncion_M() { CodFuncion = "SemanasServicioAdicional(SemanaBase)", Funcion = "SemanasServicioAdicional(SemanaBase)" },
                new PrestacionFuncion_M() { CodFuncion = "Si(<Condicion>, <ValorVerdadero>, <ValorFalso>)", Funcion = "Si(<Condicion>, <ValorVerdadero>, <ValorFalso>)" },
                new PrestacionFuncion_M() { CodFuncion = "SalarioOtrosFondos()", Funcion = "SalarioOtrosFondos()" },
                new PrestacionFuncion_M() { CodFuncion = "SumaFactorSalarial(\"CodColeccion\", MesesAtras)", Funcion = "SumaFactorSalarial(\"CodColeccion\", MesesAtras)" },
                new PrestacionFuncion_M() { CodFuncion = "SumaDias30(<Fecha>, Dias)", Funcion = "SumaDias30(<Fecha>, Dias)" },
                new PrestacionFuncion_M() { CodFuncion = "SumaDiasHabiles(<FechaIni>, DiasHabiles)", Funcion = "SumaDiasHabiles(<FechaIni>, DiasHabiles)" },
                new PrestacionFuncion_M() { CodFuncion = "SumaPromedioDias(\"CodColeccion\", MesesAtras)", Funcion = "SumaPromedioDias(\"CodColeccion\", MesesAtras)" },
                new PrestacionFuncion_M() { CodFuncion = "SumaPromedioDiasBase(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")", Funcion = "SumaPromedioDiasBase(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "SumaPromedioDiasIPC(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")", Funcion = "SumaPromedioDiasIPC(\"CodColeccion\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "SumaPromedioTipo(\"CodColeccion\", MesesAtras, \"CodConceptoBase\", Tipo)", Funcion = "SumaPromedioTipo(\"CodColeccion\", MesesAtras, \"CodConceptoBase\", Tipo)" },
                new PrestacionFuncion_M() { CodFuncion = "TablaAjuste(CodTablaAjuste, Periodo, Mes)", Funcion = "TablaAjuste(CodTablaAjuste, Periodo, Mes)" },
                new PrestacionFuncion_M() { CodFuncion = "TiempoServicio(<Tipo>)", Funcion = "TiempoServicio(<Tipo>)" },
                new PrestacionFuncion_M() { CodFuncion = "TiempoServicioIndemnizacion(<Tipo>)", Funcion = "TiempoServicioIndemnizacion(<Tipo>)" },
                new PrestacionFuncion_M() { CodFuncion = "TiempoServicioRetiro(<Tipo>)", Funcion = "TiempoServicioRetiro(<Tipo>)" },
                new PrestacionFuncion_M() { CodFuncion = "UltimoBasico()", Funcion = "UltimoBasico()" },
                new PrestacionFuncion_M() { CodFuncion = "UltimoBasicoPensionado()", Funcion = "UltimoBasicoPensionado()" },
                new PrestacionFuncion_M() { CodFuncion = "UltimaMesada()", Funcion = "UltimaMesada()" },
                new PrestacionFuncion_M() { CodFuncion = "UltimoValor(\"CodConcepto\")", Funcion = "UltimoValor(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "UltimoValorFecha(\"CodConcepto\", <Fecha>)", Funcion = "UltimoValorFecha(\"CodConcepto\", <Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "UltimoValorLiquidado(\"CodConcepto\")", Funcion = "UltimoValorLiquidado(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "ValorFecha(\"CodConcepto\", <Fecha>)", Funcion = "ValorFecha(\"CodConcepto\", <Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedio(\"CodConcepto\", ModoPromedio)", Funcion = "ValorPromedio(\"CodConcepto\", ModoPromedio)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioDias(\"CodConcepto\", MesesAtras)", Funcion = "ValorPromedioDias(\"CodConcepto\", MesesAtras)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioDiasBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioDiasBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)", Funcion = "ValorPromedioTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioAnios(\"CodConcepto\", MesesAtras)", Funcion = "ValorPromedioAnios(\"CodConcepto\", MesesAtras)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioAniosBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioAniosBase(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioAniosIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")", Funcion = "ValorPromedioAniosIPC(\"CodConcepto\", MesesAtras, \"CodConceptoBase\")" },
                new PrestacionFuncion_M() { CodFuncion = "ValorPromedioAniosTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)", Funcion = "ValorPromedioAniosTipo(\"CodConcepto\", MesesAtras, \"CodConceptoBase\", Tipo)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorProyectadoIPC(Valor, PeriodoIni, PeriodoFin)", Funcion = "ValorProyectadoIPC(Valor, PeriodoIni, PeriodoFin)" },
                new PrestacionFuncion_M() { CodFuncion = "ValorRef(\"CodConcepto\")", Funcion = "ValorRef(\"CodConcepto\")" },
                new PrestacionFuncion_M() { CodFuncion = "Variable(\"CodVariable\")", Funcion = "Variable(\"CodVariable\")" },
                new PrestacionFuncion_M() { CodFuncion = "VariableFecha(\"CodVariable\", <Fecha>)", Funcion = "VariableFecha(\"CodVariable\", <Fecha>)" },
                new PrestacionFuncion_M() { CodFuncion = "VinculacionDet(\"Columna\")", Funcion = "VinculacionDet(\"Columna\")" },
                new PrestacionFuncion_M() { CodFuncion = "Year(<Fecha>)", Funcion = "Year(<Fecha>)" },

            };

            // Same conversion as for variables: the template string becomes both Value and Text,
            // in declaration order, with nothing pre-selected.
            var lista = new List<SelectListItem>();
            foreach (var item in listaFuncion)
            {
                var elemento = new SelectListItem();
                elemento.Value = item.CodFuncion;
                elemento.Text = item.Funcion;
                lista.Add(elemento);
            }
            ViewBag.ListaFunciones = lista;
        }



        /// <summary>
        /// Shared by every page action. It stores a SelectList of liquidation types in
        /// ViewBag.ListaTipoPrestacionLiq, using CODTIPOPRESTACIONLIQ as value and
        /// TIPOPRESTACIONLIQ as text. Note that the switch in CargarListaTipoPrestacion recognises
        /// only the values 1 to 6 of codTipoPrestacionLiq.
        /// </summary>
        private async Task CargarListaTipoPrestacionLiq()
        {
            var lista = await CargarListaPE<TipoPrestacionLiq_MPE>();
            ViewBag.ListaTipoPrestacionLiq = new SelectList(lista, "CODTIPOPRESTACIONLIQ", "TIPOPRESTACIONLIQ");
        }

    }
}
