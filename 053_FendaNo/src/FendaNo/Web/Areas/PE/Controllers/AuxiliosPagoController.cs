/*
 * Serves the PE area screen for choosing auxilio benefit records and attaching them to, or
 * detaching them from, a payment schedule. The GET and POST Filtro actions both fill four dropdown
 * lists into ViewData before rendering, because ViewData does not carry over between requests. The
 * POST also turns the typed schedule text into a numeric code and loads the matching records. The
 * two JSON actions take the records the user selected and hand them to PagoPrc to assign or remove
 * payment, reporting the outcome as a success or error object.
 */
using FendaNo.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using FendaNo.Web.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class AuxiliosPagoController : BaseController
    {
        /// <summary>
        /// Both process objects are created in the constructor from the same Motor that the base
        /// controller receives.
        /// </summary>
        private readonly PrestacionAuxilioPrc _prestacionAuxilioPrc;
        private readonly PagoPrc _pagoPrc;

        public AuxiliosPagoController(Motor motor) : base(motor)
        {
            _prestacionAuxilioPrc = new PrestacionAuxilioPrc(motor);
            _pagoPrc = new PagoPrc(motor);
        }

        [HttpGet]
        public async Task<IActionResult> Filtro()
        {
            // The filter opens with FiltroAsignacionPago already set to true on the first visit.
            AuxiliosPagoFiltroViewModel model = new AuxiliosPagoFiltroViewModel()
            {
                FiltroAsignacionPago = true
            };

            // If any loader throws, the loaders after it are skipped, the error is added as a
            // message and the view still renders.
            try
            {
                await CargarSubtipoPrestacion();
                await CargarEstadoPrestacion();
                await CargarTipoTramite();
                await CargarTipoSolicitante();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(model);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(AuxiliosPagoFiltroViewModel filtro)
        {
            try
            {
                await CargarSubtipoPrestacion();
                await CargarEstadoPrestacion();
                await CargarTipoTramite();
                await CargarTipoSolicitante();

                // Reset first so blank text, or text with no matching schedule (cronograma null),
                // leaves the code at 0 rather than a posted value.
                filtro.CodCronogramaFiltro = 0;

                if (!string.IsNullOrWhiteSpace(filtro.CodCronogramaTextoFiltro))
                {
                    CronogramaPrc cronogramaPrc = new CronogramaPrc(Motor);

                    Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(filtro.CodCronogramaTextoFiltro);

                    filtro.CodCronogramaFiltro = cronograma?.CODCRONOGRAMA ?? 0;
                }

                filtro.FiltroLista = await _prestacionAuxilioPrc.CargarFiltroAuxiliosPagoAsyncAPI(filtro);

                // Total and Cantidad are both set to the count of the same result list.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        private async Task CargarSubtipoPrestacion()
        {
            var lista = await this.CargarListaPE<TipoPrestacionAuxilio_MPE>();

            ViewData["Aux_SubtipoPrestacionLista"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarEstadoPrestacion()
        {
            var lista = await this.CargarListaPE<EstadoPrestacionAuxilio_MPE>();
            // Only states whose code is in ListaPuedeAsignarPago reach the dropdown, so the user
            // can pick only states where payment may be assigned.
            var listaEstado = lista.Where(x => EstadoPrestacionAuxilioEnum.ListaPuedeAsignarPago().Contains(x.CODESTADOPRESTACION)).ToList();

            ViewData["Aux_EstadoPrestacionLista"] = new SelectList(listaEstado, "CODESTADOPRESTACION", "ESTADOPRESTACION");
        }

        private async Task CargarTipoTramite()
        {
            var lista = await this.CargarListaPE<TipoTramiteAuxilio_MPE>();

            ViewData["Aux_TipoTramiteLista"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarTipoSolicitante()
        {
            var lista = await this.CargarListaPE<TipoSolicitante_MPE>();

            ViewData["Aux_TipoSolicitante"] = new SelectList(lista, "CODTIPOSOLICITANTE", "TIPOSOLICITANTE");
        }

        [HttpPost]
        public async Task<JsonResult> AplicarCronogramaSeleccionado(string codCronogramaTexto, IEnumerable<string> prestacionLista)
        {
            try
            {
                CronogramaPrc cronogramaPrc = new CronogramaPrc(Motor);
                Cronograma_MFM cronograma = cronogramaPrc.ObtenerCronograma(codCronogramaTexto);

                // Only schedules of type 3 are accepted here; any other type throws, and the catch
                // turns it into an error JSON carrying the message.
                if (cronograma.CODTIPOCRONOGRAMA != 3)
                    throw new ApplicationException("No puede ejecutar esta acción para un cronograma que no sea de auxilios");

                await _pagoPrc.AsignarPagoAuxilios(codCronogramaTexto, prestacionLista);

                // The client tells the outcomes apart by shape: Exito with 1 on success, Error
                // with 0 and the exception text on failure.
                return Json(new Exito<int>(1));
            }
            catch (Exception ex)
            {
                return Json(new Error<int, string>(0, ex.Message));
            }
        }

        [HttpPost]
        public async Task<JsonResult> RemoverCronogramaSeleccionado(IEnumerable<string> prestacionLista)
        {
            try
            {
                // Unlike assignment, removal takes no schedule, so no schedule type is checked
                // before the records are passed on.
                await _pagoPrc.RemoverPagoAuxilios(prestacionLista);

                return Json(new Exito<int>(1));
            }
            catch (Exception ex)
            {
                return Json(new Error<int, string>(0, ex.Message));
            }
        }
    }
}
