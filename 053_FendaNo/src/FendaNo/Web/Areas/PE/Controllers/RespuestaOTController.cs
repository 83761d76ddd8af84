/*
 * Serves the PE screens for searching OT responses, opening one response in detail, and changing
 * its state. The filter actions fill the dropdown lists into ViewData, and the POST filter also
 * runs the query and counts the rows. The detail action first builds the list of allowed results
 * from configuration. Every update action goes through the single PrestacionOTPrc built in the
 * constructor and replies HTTP 200 with a resultado flag of 1 or 0, plus an error message on 0.
 * Callers must read that flag, not the status code. View actions report failures through
 * AgregarMensaje and still render their view.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.PE;
using Microsoft.AspNetCore.Mvc.Rendering;
using FendaNo.Modelo;
using FendaNo.BD;
using System.Web;


namespace FendaNo.Web.Areas.PE.Controllers
{
    [Area("PE")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class RespuestaOTController : Web.Controllers.BaseController
    {
        /// <summary>
        /// Built once per controller from the same Motor passed to the base class; every query and
        /// update in this controller goes through it.
        /// </summary>
        private readonly PrestacionOTPrc _prestacionOTPrc;

        public RespuestaOTController(Motor motor) : base(motor)
        {
            _prestacionOTPrc     = new PrestacionOTPrc(motor);
        }

        /// <summary>
        /// GET: Acción del filtro de respuestas de OT
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            // Created before the try so the view always gets a non-null model, even when loading
            // the lists throws.
            RespuestaOTFiltroViewModel filtro = new();
            try
            {
                // The flag is true only when the BTN_RNEC setting read through Motor equals "S";
                // any other value leaves the button off.
                ViewBag.HabilitarRegistraduria = Motor.LeerConfiguracion2("BTN_RNEC", "N") == "S";

                await CargarListas();
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// POST: Acción del filtro de respuestas de OT
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Filtro(RespuestaOTFiltroViewModel filtro)
        {
            try
            {
                // Lists are loaded again on POST because ViewData from the GET request does not
                // carry over to this one.
                await CargarListas();

                // Results are stored back on the posted model, so one view shows both the entered
                // criteria and the matching rows.
                filtro.FiltroLista = await _prestacionOTPrc.CargarFiltroRespuestaAsyncAPI(filtro);

                // Total and Cantidad hold the same row count.
                ViewBag.Total = filtro.FiltroLista.Count();
                ViewBag.Cantidad = filtro.FiltroLista.Count();
                // If the list loading or the query above throws, this line is skipped and the view
                // gets no flag value.
                ViewBag.HabilitarRegistraduria = Motor.LeerConfiguracion2("BTN_RNEC", "N") == "S";
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(filtro);
        }

        /// <summary>
        /// GET: Acción de cargar los datos de respuesta de la OT para editar
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> DetalleRespuesta(decimal codPrestacion, decimal codEntidad)
        {
            // Starts as an empty model so the view still renders if the detail lookup fails.
            RespuestaOTViewModel modelo = new RespuestaOTViewModel();
            try
            {
                // Fills ViewData["ListadoRespuesta"] first; if the configuration value cannot be
                // parsed, the detail is never requested.
                await CargarPrestacionResultado();

                modelo = await _prestacionOTPrc.DetalleRespuestaAsyncAPI(codPrestacion, codEntidad);
            }
            catch (Exception ex)
            {
                AgregarMensaje(ex);
            }

            return View(modelo);
        }

        /// <summary>
        /// POST: Acción para actualizar los datos de la respuesta de la OT
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EditarRespuesta(RespuestaOT respuesta)
        {
            try
            {
                await _prestacionOTPrc.EditarRespuestaAsyncAPI(respuesta);

                // Success and failure both return 200; only resultado (1 or 0) tells them apart.
                return Ok(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { resultado = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// PUT: Actualizar el estado de la prestacion/linea a APROBADO para el proceso directo
        /// </summary>
        [HttpPut]
        public async Task<IActionResult> RegresarAAP(decimal CodPrestacion, decimal CodEntidad)
        {
            try
            {
                // Per its summary, sends the prestación/line back to APROBADO for the direct
                // process; the outcome is reported only through the resultado flag.
                await _prestacionOTPrc.RegresarAAPAPI(CodPrestacion, CodEntidad);
                return Ok(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { resultado = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// POST: Acción para marcar la prestación como devuelto (Sin Resultado)
        /// </summary>
        [NonAction]
        public async Task<IActionResult> DevolverRespuesta(decimal codprestacion, decimal codentidad)
        {
            try
            {
                // Marked NonAction, so it cannot be routed to and is reached only from the
                // overload below. It sends an empty observation and a result of 0 in place of
                // nulls.
                await _prestacionOTPrc.DevolverRespuestaAsyncAPI(codprestacion, codentidad, "", 0m);

                return Ok(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { resultado = 0, error = ex.Message });
            }
        }

        /// <summary>
        /// POST: Acción para marcar la prestación como pagar no pagar
        /// </summary>
        public async Task<IActionResult> DevolverRespuesta(decimal codprestacion, decimal codentidad, string observa, decimal? resultado)
        {
            // When neither field is sent, for example a request with only codprestacion=10 and
            // codentidad=3, the call becomes DevolverRespuestaAsyncAPI(10, 3, "", 0).
            if (observa == null && resultado == null)
                return await DevolverRespuesta(codprestacion, codentidad);
            try
            {
                // Otherwise the values pass through unchanged, so one of observa or resultado may
                // still be null here.
                await _prestacionOTPrc.DevolverRespuestaAsyncAPI(codprestacion, codentidad, observa, resultado);

                return Ok(new { resultado = 1 });
            }
            catch (Exception ex)
            {
                return Ok(new { resultado = 0, error = ex.Message });
            }
        }

        #region Private

        private async Task CargarListas()
        {
            // Runs one at a time; each call stores its own SelectList under a separate ViewData
            // key that the filter view reads.
            await CargarTipoPrestacion();
            await CargarSubtipoPrestacion();
            await CargarTipoTramite();
        }

        private async Task CargarTipoPrestacion()
        {
            // Only types whose OPCIONES equals 2 are kept, sorted by name; the subtype list below
            // uses the same entity with no filter and no sorting.
            var lista = (await CargarListaPE<TipoPrestacionOT_MPE>(x => x.OPCIONES == (decimal?)2))
                .OrderBy(o => o.TIPOPRESTACION);

            ViewData["OT_TipoPrestacionLista"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarSubtipoPrestacion()
        {
            var lista = await CargarListaPE<TipoPrestacionOT_MPE>();

            ViewData["OT_SubtipoPrestacionLista"] = new SelectList(lista, "CODTIPOPRESTACION", "TIPOPRESTACION");
        }

        private async Task CargarTipoTramite()
        {
            var lista = await CargarListaPE<TipoTramiteOT_MPE>();

            ViewData["OT_TipoTramiteLista"] = new SelectList(lista, "CODTIPOTRAMITE", "TIPOTRAMITE");
        }

        private async Task CargarPrestacionResultado()
        {
            // OT_RESUL_FMG holds comma-separated result codes; for example "3,5" becomes [3, 5],
            // and only results with code 3 or 5 reach the dropdown. A non-numeric entry makes
            // Convert.ToDecimal throw, and DetalleRespuesta's catch reports it.
            var resultadosGalbedex = Motor.LeerConfiguracion2("OT_RESUL_FMG", "0").Split(",").Select(x => Convert.ToDecimal(x)).ToList();

            var lista = await CargarListaPE<PrestacionResultado_MPE>();

            ViewData["ListadoRespuesta"] = new SelectList(lista.Where(x => resultadosGalbedex.Contains(x.CODPRESTACIONRESULTADO)), "CODPRESTACIONRESULTADO", "PRESTACIONRESULTADO");
        }
        #endregion
    }
}
