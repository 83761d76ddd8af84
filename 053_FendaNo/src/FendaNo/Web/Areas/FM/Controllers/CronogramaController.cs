/*
 * Serves the FM area screens for payment schedules: a schedule search, a create/edit form, delete
 * and reverse calls, and a screen that assigns schedules to benefit records or removes them. Each
 * page action first fills ViewBag or ViewData with the dropdown lists its view reads, then calls
 * process objects built from the shared Motor. ViewBag and ViewData last for one request only, so
 * the POST actions reload the same lists before they re-render. Exceptions become page messages
 * through AgregarMensaje, or JSON replies carrying a success flag of 1 or 0. The two Filtrar
 * endpoints have no catch, so their errors propagate.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Web.Controllers;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]    
    public class CronogramaController : BaseController
    {
        /// <summary>
        /// Process objects for schedules, payments and severance-interest payments, each created in
        /// the constructor from the same Motor passed to the base controller.
        /// </summary>
        private readonly CronogramaPrc _cronogramaPrc;
        private readonly PagoPrc _pagoPrc;
        private readonly PagoIntCesantiasPrc _pagoIntCesantiasPrc;

        public CronogramaController(Motor motor) : base(motor) 
        {
            _cronogramaPrc = new CronogramaPrc(motor);
            _pagoPrc = new PagoPrc(motor);
            _pagoIntCesantiasPrc = new PagoIntCesantiasPrc(motor);
        }

        /// <summary>
        /// Opens the search page with an empty filter. If a list load throws, the message is added
        /// and the view still renders with whatever lists were already set.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            var filtro = new CronogramaFiltroViewModel();

            try
            {
                await CargarTipoCronogramaLista();

                // With no arguments this resolves to the synchronous overload with default
                // parameters, which sets a fixed list, not the configuration-driven async
                // overload.
                this.CargarListaTipoPrestacion();                
                this.CargarListaEstadoCronograma();
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(filtro);
        }

        /// <summary>
        /// Runs the search and stores the results in filtro.FiltroLista. If any step throws, the
        /// view is rendered with the posted filter and no new results.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(CronogramaFiltroViewModel filtro)
        {
            try
            {
                await CargarTipoCronogramaLista();

                this.CargarListaTipoPrestacion();
                this.CargarListaEstadoCronograma();

                var modelo = await _cronogramaPrc.CargarFiltro(filtro);

                filtro.FiltroLista = modelo;
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(filtro);
        }

        /// <summary>
        /// Loads every list the form needs, then the schedule if a code is given. The order matters
        /// only in that a failure part way leaves the later lists unset.
        /// </summary>
        public async Task<IActionResult> Cronograma(decimal? codCronograma)
        {
            var modelo = new CronogramaViewModel();

            try
            {
                CargarListaVigencia();
                CargarListaMeses();
                CargarListaEstadoCronograma();
                this.CargarListaTipoPrestacion();
                await CargarTipoCronogramaLista();
                CargarListaTipoPagoAuxilio();
                await CargarListaTipoPago();
                await CargarCategoriaPagoLista();

                if (codCronograma.HasValue)
                    modelo = _cronogramaPrc.ObtenerCronograma(codCronograma.Value);

                // Chooses the mode from the code. For example, null gives a new model and "I", 0
                // still calls ObtenerCronograma(0) but gives "I", and 12 gives "U".
                modelo.Modo = (codCronograma.HasValue && codCronograma > 0) ? "U" : "I";
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(modelo);
        }

        /// <summary>
        /// The lists are loaded before saving, so a failed save can re-render the form with its
        /// dropdowns filled. A successful save redirects to the search page instead.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Cronograma(CronogramaViewModel cronograma)
        {
            try
            {
                CargarListaVigencia();
                CargarListaMeses();
                CargarListaEstadoCronograma();
                this.CargarListaTipoPrestacion();
                await CargarTipoCronogramaLista();
                CargarListaTipoPagoAuxilio();
                await CargarListaTipoPago();
                await CargarCategoriaPagoLista();

                _cronogramaPrc.GuardarCronograma(cronograma);

                // This reads CodCronograma after GuardarCronograma has run, so it sees whatever
                // value the model holds at that point.
                AgregarMensaje(cronograma.CodCronograma == 0 ? EnumModoMensaje.Insertar : EnumModoMensaje.Actualizar);

                return RedirectToAction("Filtro");
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(cronograma);
        }

        /// <summary>
        /// Both outcomes return HTTP 200, so the caller has to read the success field, not the
        /// status code. On failure only the top exception's Message is sent.
        /// </summary>
        [HttpPost]
        public IActionResult EliminarCronograma(decimal codCronograma)
        {
            try
            { 
                _cronogramaPrc.EliminarCronograma(codCronograma);

                return Ok(new { success = 1 });
            }
            catch (Exception exception)
            {
                return Ok(new { success = 0, message = exception.Message });
            }           
        }

        /// <summary>
        /// Same reply shape as the delete action, but the error text comes from
        /// Util.ObtenerCadenaMensajeException, which is given the whole exception and not just its
        /// Message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReversarCronograma(decimal codCronograma)
        {
            try
            {
                await _cronogramaPrc.ReversarCronogramaApi(codCronograma);

                return Ok(new { success = 1 });
            }
            catch (Exception exception)
            {
                var mensaje = Util.ObtenerCadenaMensajeException(exception);

                return Ok(new { success = 0, message = mensaje });
            }            
        }

        /// <summary>
        /// Opens the apply screen with an empty filter and the benefit-side catalogs loaded from
        /// the PE lists.
        /// </summary>
        public async Task<IActionResult> AplicarCronograma()
        {
            var filtro = new AplicarCronogramaFiltro();

            try
            {
                await CargarTipoPrestacionPadreLista();
                await CargarTipoPrestacionLista();
                await CargarEstadoPrestacionLista();
                await CargarTipoTramiteLista();
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(filtro);
        }

        /// <summary>
        /// Fetches the matching rows and, in a separate call with the same filter, the total shown
        /// in the view.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AplicarCronograma(AplicarCronogramaFiltro filtro)
        {
            try
            {
                await CargarTipoPrestacionPadreLista();
                await CargarTipoPrestacionLista();
                await CargarEstadoPrestacionLista();
                await CargarTipoTramiteLista();

                filtro.FiltroLista = await _cronogramaPrc.CargarFiltroAsyncAPI(filtro);

                ViewBag.Total = await _cronogramaPrc.CargarTotalFiltroAsyncAPI(filtro);
                // Cantidad is the number of rows actually returned, while Total comes from its own
                // query, so the two are computed independently.
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception exception)
            {
                AgregarMensaje(exception);
            }

            return View(filtro);
        }

        /// <summary>
        /// Looks up the schedule by its text code through a new CronogramaPrc on the base Motor,
        /// then assigns payments for the listed benefit records under that same code.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaSeleccionado(string codCronogramaTexto, IEnumerable<string> prestacionLista)
        {
            try
            {
                var cronogramaPrc = new CronogramaPrc(Motor);
                var cronograma = cronogramaPrc.ObtenerCronograma(codCronogramaTexto);

                // Only schedule type 1 may be applied here. Any other type throws, and its message
                // is returned in the JSON reply.
                if (cronograma.CODTIPOCRONOGRAMA != 1)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de prestación de cesantías");

                await _pagoPrc.AsignarPagoPrestacion(codCronogramaTexto, prestacionLista);

                return Json(new { success = 1 });
            }
            catch (Exception exception)
            {
                return Json(new { success = 0, message = exception.Message });
            }
        }

        /// <summary>
        /// Removes payments for the listed records with no schedule lookup or type check, unlike
        /// the apply action.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaSeleccionado(IEnumerable<string> prestacionLista)
        {
            try
            {
                await _pagoPrc.RemoverPagoPrestacion(prestacionLista);

                return Json(new { success = 1 });
            }
            catch (Exception exception)
            {
                return Json(new { success = 0, message = exception.Message });
            }
        }

        /// <summary>
        /// Month names keyed "1" to "12" as strings, with an empty key for the placeholder, so an
        /// unselected month posts an empty value.
        /// </summary>
        private void CargarListaMeses()
        {
            var lista = new Dictionary<string, string> {
                { "", "(seleccionar)" },
                { "1", "Enero" },
                { "2", "Febrero" },
                { "3", "Marzo" },
                { "4", "Abril" },
                { "5", "Mayo" },
                { "6", "Junio" },
                { "7", "Julio" },
                { "8", "Agosto" },
                { "9", "Septiembre" },
                { "10", "Octubre" },
                { "11", "Noviembre" },
                { "12", "Diciembre" },
            };

            ViewBag.ListaMeses = lista.Select(i => new SelectListItem(){ Text = i.Value, Value = i.Key }).ToList();
        }

        /// <summary>
        /// Offers the previous, current and next calendar year around the server's current date,
        /// with the empty placeholder preselected.
        /// </summary>
        private void CargarListaVigencia()
        {
            var lista = new List<SelectListItem>();

            lista.Add(new SelectListItem("(seleccionar)", "", true));
            lista.Add(new SelectListItem( (DateTime.Now.AddYears(-1)).Year.ToString()  , (DateTime.Now.AddYears(-1)).Year.ToString()));
            lista.Add(new SelectListItem((DateTime.Now).Year.ToString(), (DateTime.Now).Year.ToString()));
            lista.Add(new SelectListItem((DateTime.Now.AddYears(1)).Year.ToString(), (DateTime.Now.AddYears(1)).Year.ToString()));

            ViewBag.ListaVigencia = lista;
        }

        private void CargarListaEstadoCronograma(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            var lista = _cronogramaPrc.CargaEstadosCronograma()
                .Select(i => new SelectListItem()
                {
                    Text = i.ESTADOCRONOGRAMA,
                    Value = i.CODESTADOCRONOGRAMA.ToString()
                }).ToList();

            lista.Insert(0, new SelectListItem()
            {
                Text = "(todos)",
                Value = ""
            });

            ViewBag.ListaEstado = lista;
        }

        /// <summary>
        /// AJAX endpoint that fills ViewBag.ListaTipoPrestacion for the chosen schedule type and
        /// returns that same list serialized as JSON.
        /// </summary>
        public async Task<IActionResult> FiltrarListaTipoPrestacion(decimal codTipoCronograma)
        {
            await CargarListaTipoPrestacion(codTipoCronograma);

            return Json(ViewBag.ListaTipoPrestacion);
        }

        /// <summary>
        /// Type 1 reads codes from CRO_TIPPRE_CES (default "5,6,7") and type 5 from CRO_TIPPRE_OT
        /// (default "3,4,6"). Any other type leaves the list empty. Catalog rows are mapped to
        /// TipoTramite_MPE so both branches share one shape with the tramite list.
        /// </summary>
        private async Task CargarListaTipoPrestacion(decimal codTipoCronograma)
        {
            var lista = new List<TipoTramite_MPE>();

            // The cast truncates, so for example 1.7 takes the type 1 branch.
            // CargarListaTipoTramite compares the decimal directly instead.
            if ((int) codTipoCronograma == 1)
            {
                var prestacionesCesantias = Motor.LeerConfiguracion2("CRO_TIPPRE_CES", "5,6,7")
                    .Split(',')
                    .Select(x => {
                        // Entries that fail to parse are dropped. For example, "5,x,7" yields the
                        // codes 5 and 7.
                        if (decimal.TryParse(x, out decimal cod))
                            return (decimal?) cod;
                        else
                            return null;
                    })
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .ToList();

                var listaPrestacion = (await CargarListaFM<TipoPrestacion_MPE>())
                        .Where(x => prestacionesCesantias.Contains(x.CODTIPOPRESTACION))
                        .Select(x => new TipoTramite_MPE { CODTIPOTRAMITE = x.CODTIPOPRESTACION, TIPOTRAMITE = x.TIPOPRESTACION})
                        .ToList();

                lista.Add(new TipoTramite_MPE() { CODTIPOTRAMITE = 0, TIPOTRAMITE = "(Todos)" });
                lista.AddRange(listaPrestacion);
            }
            else if ((int) codTipoCronograma == 5)
            {
                var prestacionesOT = Motor.LeerConfiguracion2("CRO_TIPPRE_OT", "3,4,6")
                    .Split(',')
                    .Select(x => {
                        if (decimal.TryParse(x, out decimal cod))
                            return (decimal?) cod;
                        else
                            return null;
                    })
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .ToList();

                var listaPrestacion = (await CargarListaFM<TipoPrestacionOT_MPE>())
                        .Where(x => prestacionesOT.Contains(x.CODTIPOPRESTACION))
                        .Select(x => new TipoTramite_MPE { CODTIPOTRAMITE = x.CODTIPOPRESTACION, TIPOTRAMITE = x.TIPOPRESTACION})
                        .ToList();

                lista.Add(new TipoTramite_MPE() { CODTIPOTRAMITE = 0, TIPOTRAMITE = "(Todos)" });
                lista.AddRange(listaPrestacion);
            }

            // With every flag false, the helper returns the SelectList unchanged.
            ViewBag.ListaTipoPrestacion = this.CargarSelectList(lista, nameof(TipoTramite_MPE.CODTIPOTRAMITE), nameof(TipoTramite_MPE.TIPOTRAMITE));
        }

        /// <summary>
        /// AJAX endpoint that returns the tramite options for a schedule type and benefit type, set
        /// up the same way as the benefit-type endpoint.
        /// </summary>
        public async Task<IActionResult> FiltrarListaTipoTramite(decimal codTipoCronograma, decimal codTipoPrestacion)
        {
            await CargarListaTipoTramite(codTipoCronograma, codTipoPrestacion);

            return Json(ViewBag.ListaTipoTramite);
        }

        /// <summary>
        /// Only type 5 builds options. The configuration key includes the benefit code, so
        /// codTipoPrestacion 4 reads CRO_TIPTRA_OT_4. The default "0" matches only catalog rows
        /// whose code is 0.
        /// </summary>
        private async Task CargarListaTipoTramite(decimal codTipoCronograma, decimal codTipoPrestacion)
        {
            var lista = new List<TipoTramite_MPE>();

            if (codTipoCronograma == 5)
            {
                var tramitesOT = Motor.LeerConfiguracion2($"CRO_TIPTRA_OT_{codTipoPrestacion}", "0")
                    .Split(',')
                    .Select(x => {
                        if (decimal.TryParse(x, out decimal cod))
                            return (decimal?) cod;
                        else
                            return null;
                    })
                    .Where(x => x.HasValue)
                    .Select(x => x.Value)
                    .ToList();

                var listaTramite = (await CargarListaFM<TipoTramiteOT_MPE>())
                        .Where(x => tramitesOT.Contains(x.CODTIPOTRAMITE))
                        .Select(x => new TipoTramite_MPE { CODTIPOTRAMITE = x.CODTIPOTRAMITE, TIPOTRAMITE = x.TIPOTRAMITE})
                        .ToList();
                           
                lista.Add(new TipoTramite_MPE() { CODTIPOTRAMITE = 0, TIPOTRAMITE = "(Todos)" });
                lista.AddRange(listaTramite);
            }

            ViewBag.ListaTipoTramite = this.CargarSelectList(lista, nameof(TipoTramite_MPE.CODTIPOTRAMITE), nameof(TipoTramite_MPE.TIPOTRAMITE));
        }

        /// <summary>
        /// Fixed benefit types whose values 5, 6 and 7 match the CRO_TIPPRE_CES default. It writes
        /// the same ViewBag key as the async overload, so whichever runs last in a request sets the
        /// list.
        /// </summary>
        private void CargarListaTipoPrestacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            var lista = new List<SelectListItem>();

            lista.Add(new SelectListItem("(todos)", "", true));
            lista.Add(new SelectListItem("Cesantías Definitivas", "5"));
            lista.Add(new SelectListItem("Cesantías Parciales", "6"));
            lista.Add(new SelectListItem("Cesantías Definitivas a Beneficiarios", "7"));

            ViewBag.ListaTipoPrestacion = lista;
        }

        private void CargarListaTipoPagoAuxilio()
        {
            var lista = new List<SelectListItem>();

            lista.Add(new SelectListItem("(todos)", "", true));
            lista.Add(new SelectListItem("Consignación", "1"));
            lista.Add(new SelectListItem("Ventanilla", "2"));

            ViewBag.ListaTipoPagoAuxilio = lista;
        }

        /// <summary>
        /// Stored in ViewData as TipoPagoLista, with CODTIPOPAGO as the value and TIPOPAGO as the
        /// text.
        /// </summary>
        private async Task CargarListaTipoPago()
        {
            var lista = await CargarListaFM<TipoPago_MFM>();
            
            ViewData["TipoPagoLista"] = new SelectList(lista, nameof(TipoPago_MFM.CODTIPOPAGO), nameof(TipoPago_MFM.TIPOPAGO));
        }

        private async Task CargarTipoPrestacionPadreLista()
        {
            var lista = await CargarListaPE<TipoPrestacion_MPE>();

            // Only benefit types with OPCIONES equal to 2 are offered as parents.
            ViewData["TipoPrestacionPadreLista"] = new SelectList(lista.Where(x => x.OPCIONES == 2),
                nameof(TipoPrestacion_MPE.CODTIPOPRESTACION),
                nameof(TipoPrestacion_MPE.TIPOPRESTACION));
        }

        private async Task CargarTipoPrestacionLista()
        {
            var lista = await CargarListaPE<TipoPrestacion_MPE>();

            // Offers the child benefit types whose parent code is 5, 6 or 7.
            ViewData["TipoPrestacionLista"] = new SelectList(lista
                    .Where(x => x.CODTIPOPRESTACIONPADRE == 5 ||
                                x.CODTIPOPRESTACIONPADRE == 6 ||
                                x.CODTIPOPRESTACIONPADRE == 7),
                nameof(TipoPrestacion_MPE.CODTIPOPRESTACION),
                nameof(TipoPrestacion_MPE.TIPOPRESTACION));
        }

        private async Task CargarEstadoPrestacionLista()
        {
            var lista = await CargarListaPE<EstadoPrestacion_MPE>();

            // Only these state codes are offered. Where keeps the catalog's order, so the order
            // written here does not change the option order.
            var estadoLista = new List<decimal> {
                46,
                40,
                45,
                44
            };

            ViewData["EstadoPrestacionLista"] = new SelectList(lista.Where(x => estadoLista.Contains(x.CODESTADOPRESTACION)),
                nameof(EstadoPrestacion_MPE.CODESTADOPRESTACION),
                nameof(EstadoPrestacion_MPE.ESTADOPRESTACION));
        }

        /// <summary>
        /// Loads every tramite type from the PE catalog, with no filtering.
        /// </summary>
        private async Task CargarTipoTramiteLista()
        {
            var lista = await CargarListaPE<TipoTramite_MPE>();

            ViewData["TipoTramiteLista"] = new SelectList(lista,
                nameof(TipoTramite_MPE.CODTIPOTRAMITE),
                nameof(TipoTramite_MPE.TIPOTRAMITE));
        }

        /// <summary>
        /// Schedule types come from the FM catalog and are shared by the search page and the form.
        /// </summary>
        private async Task CargarTipoCronogramaLista()
        {
            var lista = await this.CargarListaFM<TipoCronograma_MFM>();

            ViewData["TipoCronogramaLista"] = new SelectList(lista,
                nameof(TipoCronograma_MFM.CODTIPOCRONOGRAMA),
                nameof(TipoCronograma_MFM.TIPOCRONOGRAMA));
        }

        /// <summary>
        /// Stored in ViewData as CategoriaPagoLista, used by the schedule form.
        /// </summary>
        private async Task CargarCategoriaPagoLista()
        {
            var lista = await this.CargarListaFM<CategoriaPago_MFM>();

            ViewData["CategoriaPagoLista"] = new SelectList(lista,
                nameof(CategoriaPago_MFM.CODCATEGORIAPAGO),
                nameof(CategoriaPago_MFM.CATEGORIAPAGO));
        }

        /// <summary>
        /// Builds a SelectList by reading the named value and text properties of each item, then
        /// lets the private overload optionally put a placeholder first.
        /// </summary>
        protected IEnumerable<SelectListItem> CargarSelectList<T>(IEnumerable<T> lista, string valueField, string textField, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false) where T : class
        {
            var selectList = new SelectList(lista, valueField, textField);

            return this.CargarSelectList(selectList, agregarItemSeleccionar, agregarItemTodo, agregarItemNinguno);
        }

        private IEnumerable<SelectListItem> CargarSelectList(IEnumerable<SelectListItem> selectList, bool agregarItemSeleccionar = false, bool agregarItemTodo = false, bool agregarItemNinguno = false)
        {
            if (!String.IsNullOrWhiteSpace( agregarItemSeleccionar ? "(seleccionar)" : (agregarItemTodo ? "(todo)" : (agregarItemNinguno ? "(ninguno)" : ""))  ))
            {
                var item = new List<SelectListItem>() {
                    new SelectListItem() { Value = "", Text = (agregarItemSeleccionar ? "(seleccionar)" : (agregarItemTodo ? "(todo)" : (agregarItemNinguno ? "(ninguno)" : "")))
                }
                };

                // Union yields the placeholder first and then the list's items, skipping any item
                // the default equality comparer treats as already yielded. The result is evaluated
                // lazily when it is enumerated.
                return item.Union(selectList);
            }

            return selectList;

        }

    }
}
