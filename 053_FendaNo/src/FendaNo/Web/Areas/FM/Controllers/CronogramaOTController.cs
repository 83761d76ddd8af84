/*
 * Serves the pages and AJAX endpoints for managing schedules in the FM area. Each page action
 * fills its dropdowns into ViewBag or ViewData first, from process-class queries, fixed lists or
 * comma-separated configuration values read through the Motor. The JSON actions delete, reverse,
 * apply or remove schedules through CronogramaPrc and PagoPrc. They always answer HTTP 200:
 * Respuesta 1 means success, and Respuesta 0 comes with the exception message for the client
 * script to show.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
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
    public class CronogramaOTController : BaseController
    {
        /// <summary>
        /// Answers schedule queries, state lists, deletion, reversal and the item filter used on
        /// the apply page.
        /// </summary>
        private readonly CronogramaPrc _cronogramaPrc;
        /// <summary>
        /// Assigns items to a schedule and removes them again in the apply/remove endpoints.
        /// </summary>
        private readonly PagoPrc _pagoPrc;
        private readonly PagoIntCesantiasPrc _pagoIntCesantiasPrc;

        /// <summary>
        /// All process objects share the Motor given to the base controller, so they work against
        /// the same backend context as the inherited list loaders.
        /// </summary>
        public CronogramaOTController(Motor motor) : base(motor)
        {
            _cronogramaPrc = new CronogramaPrc(motor);
            _pagoPrc = new PagoPrc(motor);
            _pagoIntCesantiasPrc = new PagoIntCesantiasPrc(motor);
        }

        #region MVC

        /// <summary>
        /// Starts with an empty filter model. If a list fails to load, the exception becomes a page
        /// message and the view still renders with whatever lists were set before the failure.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            CronogramaFiltroOTViewModel filtro = new CronogramaFiltroOTViewModel();
            try
            {
                await CargarTipoCronogramaLista();
                CargarListaTipoPrestacion();
                CargarListaEstadoCronograma();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        /// <summary>
        /// The lists are loaded again because ViewBag and ViewData do not survive across requests.
        /// The posted filter is handed back to the view unchanged.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(CronogramaFiltroOTViewModel filtro)
        {
            try
            {
                await CargarTipoCronogramaLista();
                CargarListaTipoPrestacion();
                CargarListaEstadoCronograma();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        /// <summary>
        /// Renders an empty schedule model after loading the six dropdowns the edit view uses.
        /// </summary>
        public async Task<IActionResult> Cronograma(decimal? codCronograma)
        {
            CronogramaOTViewModel cronograma = new CronogramaOTViewModel();

            try
            {
                CargarListaVigencia();
                CargarListaMeses();
                CargarListaEstadoCronograma();
                CargarListaTipoPrestacion();
                await CargarTipoCronogramaLista();
                CargarListaTipoPagoAuxilio();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(cronograma);
        }

        [HttpPost]
        public async Task<IActionResult> Cronograma(CronogramaOTViewModel cronograma)
        {
            try
            {
                CargarListaVigencia();
                CargarListaMeses();
                CargarListaEstadoCronograma();
                CargarListaTipoPrestacion();
                await CargarTipoCronogramaLista();
                CargarListaTipoPagoAuxilio();

                // A CodCronograma of 0 marks a new record, so the message mode is Insertar; any
                // other value gives Actualizar. After the message is set, the user is redirected
                // to the filter page.
                AgregarMensaje(cronograma.CodCronograma == 0 ? EnumModoMensaje.Insertar : EnumModoMensaje.Actualizar);
                return RedirectToAction(nameof(Filtro));
            }
            catch (Exception e)
            {
                // On failure the form is shown again with the posted values, so the user does not
                // lose their input.
                AgregarMensaje(e);
                return View(cronograma);
            }
        }

        /// <summary>
        /// Failures are still returned as 200 OK, so callers must check Respuesta rather than the
        /// HTTP status.
        /// </summary>
        [HttpPost]
        public IActionResult EliminarCronograma(decimal codCronograma)
        {
            try
            {
                _cronogramaPrc.EliminarCronograma(codCronograma);
                return Ok(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        [HttpPost]
        public async Task<IActionResult> ReversarCronograma(decimal codCronograma)
        {
            try
            {
                // The API call is awaited inside the try, so errors it raises reach the catch and
                // come back as Respuesta 0.
                await _cronogramaPrc.ReversarCronogramaApi(codCronograma);
                return Ok(new { Respuesta = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { Respuesta = 0, Mensaje = ex.Message });
            }
        }

        /// <summary>
        /// Loads the three ViewData lists the apply-filter form needs: parent benefit type, benefit
        /// state and requester type.
        /// </summary>
        public async Task<IActionResult> AplicarCronograma()
        {
            AplicarCronogramaOTFiltro filtro = new AplicarCronogramaOTFiltro();

            try
            {
                await CargarTipoPrestacionPadre();
                await CargarEstadoPrestacion();
                await CargarTipoSolicitante();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> AplicarCronograma(AplicarCronogramaOTFiltro filtro)
        {
            try
            {
                await CargarTipoPrestacionPadre();
                await CargarEstadoPrestacion();
                await CargarTipoSolicitante();

                // Runs the filter through the process layer. Total and Cantidad are both set to
                // the number of rows returned, for the view to display.
                filtro.FiltroLista = await _cronogramaPrc.CargarFiltroOTAsyncAPI(filtro);
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }

            return View(filtro);
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaSeleccionado(string codCronogramaTexto, IEnumerable<string> prestacionLista)
        {
            try
            {
                var cronogramaPrc = new CronogramaPrc(Motor);
                // Looks up the schedule from its text code so its type can be checked before any
                // payment is assigned.
                var cronograma = cronogramaPrc.ObtenerCronograma(codCronogramaTexto);
                // Only schedules with type code 5 are accepted. Any other type throws, and that
                // message comes back in the JSON with Respuesta 0 without calling
                // AsignarPagoOTApi.
                if (cronograma.CODTIPOCRONOGRAMA != 5)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de prestación de Otros Trámites");

                await _pagoPrc.AsignarPagoOTApi(codCronogramaTexto, prestacionLista);
                return Json(new { Respuesta = 1 });
            }
            catch (Exception e)
            {
                return Json(new { Respuesta = 0, Mensaje = e.Message });
            }
        }

        /// <summary>
        /// Unlike the apply action, removal does no schedule-type check here. Note also that its
        /// parameters come in the opposite order.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaSeleccionado(IEnumerable<string> prestacionLista, string codCronogramaTexto)
        {
            try
            {
                await _pagoPrc.RemoverPagoOTAPI(prestacionLista, codCronogramaTexto);
                return Json(new { Respuesta = 1 });
            }
            catch (Exception e)
            {
                return Json(new { Respuesta = 0, Mensaje = e.Message });
            }
        }

        #endregion

        #region viewbag
        private void CargarListaMeses()
        {
            // Keys are month numbers as text ("1" to "12"), so the posted value is the month
            // number. The empty key is the "(seleccionar)" placeholder.
            var meses = new Dictionary<string, string>
            {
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
                { "12", "Diciembre" }
            };
            ViewBag.ListaMeses = meses.Select(i => new SelectListItem { Text = i.Value, Value = i.Key }).ToList();
        }

        /// <summary>
        /// Offers a three-year window around the server clock. In year 2030, for example, the
        /// choices are 2029, 2030 and 2031, after a preselected empty placeholder.
        /// </summary>
        private void CargarListaVigencia()
        {
            List<SelectListItem> listaVigencia = new List<SelectListItem>();
            listaVigencia.Add(new SelectListItem("(seleccionar)", "", true));
            listaVigencia.Add(new SelectListItem((DateTime.Now.AddYears(-1)).Year.ToString(), (DateTime.Now.AddYears(-1)).Year.ToString()));
            listaVigencia.Add(new SelectListItem(DateTime.Now.Year.ToString(), DateTime.Now.Year.ToString()));
            listaVigencia.Add(new SelectListItem((DateTime.Now.AddYears(1)).Year.ToString(), (DateTime.Now.AddYears(1)).Year.ToString()));

            ViewBag.ListaVigencia = listaVigencia;
        }

        private void CargarListaEstadoCronograma(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            var lista = _cronogramaPrc.CargaEstadosCronograma()
                .Select(i => new SelectListItem
                {
                    Text = i.ESTADOCRONOGRAMA,
                    Value = i.CODESTADOCRONOGRAMA.ToString()
                }).ToList();

            lista.Insert(0, new SelectListItem { Text = "(todos)", Value = "" });

            ViewBag.ListaEstado = lista;
        }

        private void CargarListaTipoPrestacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false)
        {
            List<SelectListItem> listaPrestacion = new List<SelectListItem>();
            listaPrestacion.Add(new SelectListItem("(todos)", "", true));
            listaPrestacion.Add(new SelectListItem("Cesantías Definitivas", "5"));
            listaPrestacion.Add(new SelectListItem("Cesantías Parciales", "6"));
            listaPrestacion.Add(new SelectListItem("Cesantías Definitivas a Beneficiarios", "7"));

            ViewBag.ListaTipoPrestacion = listaPrestacion;
        }

        private void CargarListaTipoPagoAuxilio()
        {
            List<SelectListItem> listaTipoPago = new List<SelectListItem>();
            listaTipoPago.Add(new SelectListItem("(todos)", "", true));
            listaTipoPago.Add(new SelectListItem("Consignación", "1"));
            listaTipoPago.Add(new SelectListItem("Ventanilla", "2"));

            ViewBag.ListaTipoPagoAuxilio = listaTipoPago;
        }

        private async Task CargarTipoPrestacionPadre()
        {
            // Reads a comma-separated list of parent codes to exclude, defaulting to "0". With
            // "3,4", types whose parent is 3 or 4 are dropped. Only types with OPCIONES equal to 2
            // are kept, and they are sorted by name. A non-numeric entry makes decimal.Parse
            // throw, and the caller's catch turns that into a page message.
            List<decimal> tipoTram = Motor.LeerConfiguracion2("TIPPRESPAOT", "0").Split(',').Select(decimal.Parse).ToList();
            var lista = (await CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == 2 && !tipoTram.Contains((decimal)x.CODTIPOPRESTACIONPADRE)))
                .OrderBy(o => o.TIPOPRESTACION);
            ViewData["ListaTipoPrestacionPadre"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        /// <summary>
        /// Cascading-dropdown endpoint: returns the child types of the chosen parent as a
        /// SelectList in Datos, or Respuesta 0 with the error message.
        /// </summary>
        public async Task<IActionResult> CargarTipoPrestacion(decimal codTipoPrestacionPadre)
        {
            try
            {
                var lista = await CargarListaPE<TipoPrestacionOT_MPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre);
                ViewData["ListaTipoPrestacion"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
                return Ok(new { Respuesta = 1, Datos = ViewData["ListaTipoPrestacion"] });
            }
            catch (Exception e)
            {
                return Ok(new { Respuesta = 0, Mensaje = e.Message });
            }
        }

        public async Task<IActionResult> CargarTipoTramite(decimal codTipoPrestacion)
        {
            try
            {
                // First step: read the links from the chosen type to its procedure codes. If no
                // links exist, listId is empty and the second query returns no procedures.
                var lista1 = (await CargarListaPE<TipoOTXTipoTramite_MPE>(x => x.CODTIPOPRESTACION == codTipoPrestacion));
                var listId = lista1.Select(c => c.CODTIPOTRAMITE).ToList();
                // Second step: load only the procedures whose code appears in the linked ids.
                var lista = await CargarListaPE<TipoTramiteOT_MPE>(x => listId.Contains((decimal)x.CODTIPOTRAMITE));
                ViewData["ListaTipoTramite"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
                return Ok(new { Respuesta = 1, Datos = ViewData["ListaTipoTramite"] });
            }
            catch (Exception e)
            {
                return Ok(new { Respuesta = 0, Mensaje = e.Message });
            }
        }

        private async Task CargarEstadoPrestacion()
        {
            // Loads every state and filters in memory against the configured codes. The default is
            // "23,24,25,27" when the PREOT_FILTROCR setting is absent.
            var lista = await CargarListaPE<EstadoPrestacionOT_MPE>(); 
            var filtroEstado = Motor.LeerConfiguracion2("PREOT_FILTROCR", "23,24,25,27").Split(',').Select(decimal.Parse).ToList();
            var listaEstado = lista.Where(x => filtroEstado.Contains(x.CODESTADOPRESTACION)).ToList();
            ViewData["ListaEstadoOT"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        private async Task CargarTipoSolicitante()
        {
            // Requester types are listed unfiltered and keyed by CODTIPOSOLICITANTE.
            var lista = await CargarListaPE<TipoSolicitante_MPE>();
            ViewData["TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        private async Task CargarTipoCronogramaLista()
        {
            // Used by both the filter page and the edit page; each entry's value is the
            // CODTIPOCRONOGRAMA code.
            var lista = await CargarListaFM<TipoCronograma_MFM>();
            ViewData["TipoCronogramaLista"] = new SelectList(lista, "CODTIPOCRONOGRAMA", "TIPOCRONOGRAMA");
        }
        #endregion
    }
}
