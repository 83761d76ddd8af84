/*
 * Serves the screens for recording responses on economic benefit files in the FM area, behind the
 * "GalbedexAuthorization" policy. The filter page fills two type dropdowns through ViewData, and
 * its POST searches files through PrestacionEconomicaPrc. The detail page loads a header, the file
 * and the allowed result options. Two JSON actions hand work to RespuestaPrc. Both process objects
 * are built from the same Motor given to the base controller.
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

namespace FendaNo.Web.Areas.FM.Controllers
{
    [Area("FM")]
    [Authorize(Policy = "GalbedexAuthorization")]
    public class RespuestaController : BaseController
    {
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly RespuestaPrc _respuestaPrc;

        public RespuestaController(Motor motor) : base(motor) 
        {
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(motor);
            _respuestaPrc = new RespuestaPrc(motor);
        }

        /// <summary>
        /// On any exception the message is recorded through AgregarMensaje and the empty filter
        /// view is still returned, possibly without its dropdowns.
        /// </summary>
        public async Task<IActionResult> Filtro()
        {
            ExpedienteFiltroViewModel filtro = new ExpedienteFiltroViewModel();
            try
            {
                await CargarTipoPrestacionPadreLista();
                await CargarTipoPrestacionLista();
                // True only when the setting is exactly "S". The default "N" applies when the
                // setting is absent.
                ViewBag.HabilitarRegistraduria = Motor.LeerConfiguracion2("BTN_RNEC", "N") == "S";
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        [HttpPost]
        public async Task<IActionResult> Filtro(ExpedienteFiltroViewModel filtro)
        {
            try
            {
                // ViewData does not survive between requests, so the dropdowns are rebuilt before
                // the view is rendered again.
                await CargarTipoPrestacionPadreLista();
                await CargarTipoPrestacionLista();
                // Overwrites whatever state the client sent, so every search is limited to state
                // 35.
                filtro.CodEstadoPrestacion = 35;
                filtro.FiltroLista = await _prestacionEconomicaPrc.CargarFiltroAsyncAPI(filtro);
                ViewBag.HabilitarRegistraduria = Motor.LeerConfiguracion2("BTN_RNEC", "N") == "S";
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(filtro);
        }

        /// <summary>
        /// Replies HTTP 200 even on failure, so the caller must read id: 1 means success, 0 comes
        /// with the exception message in msg.
        /// </summary>
        [HttpPut]
        public async Task<IActionResult> RegresarAAP(decimal CodPrestacionEconomica)
        {
            try
            {
                await _respuestaPrc.RegresarAAPAPI(CodPrestacionEconomica);
                return Ok(new { id = 1 });
            }
            catch (Exception e)
            {
                return Ok(new { id = 0, msg = e.Message });
            }
        }

        [HttpGet]
        public async Task<IActionResult> DetalleRespuesta(decimal codPrestacionEconomica)
        {
            DetalleExpedienteViewModel detalle = new DetalleExpedienteViewModel();
            try
            {
                // The header is set first, so if a later step throws, the view still shows it next
                // to an empty default detail model.
                ViewData["PrestacionEncabezado"] = await CargarEncabezadoAsync(codPrestacionEconomica);
                detalle = await _prestacionEconomicaPrc.CargarExpedienteAsyncAPI(codPrestacionEconomica);
                var lista = await CargarListaPE<ResultadoPrestacion_MPE>();

                // Offers only results whose APLICAAFOMAG is "S", and leaves out result code 8.
                ViewData["ListadoRespuesta"] = new SelectList(
                    lista.Where(x => x.APLICAAFOMAG == "S" && x.CODRESULTADOPRESTACION != 8),
                    "CODRESULTADOPRESTACION", "RESULTADOPRESTACION");
            }
            catch (Exception e)
            {
                AgregarMensaje(e);
            }
            return View(detalle);
        }

        /// <summary>
        /// Uses the same reply contract as RegresarAAP: id 1 on success, or id 0 with msg.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> EditarRespuesta(RespuestaEditar respuesta)
        {
            try
            {
                await _respuestaPrc.EditarRespuestaAPI(respuesta);
                return Ok(new { id = 1 });
            }
            catch (Exception e)
            {
                return Ok(new { id = 0, msg = e.Message });
            }
        }

        /// <summary>
        /// Each helper calls CargarListaPE separately, so a filter request loads the type list
        /// twice. This one keeps types whose OPCIONES equals 2.
        /// </summary>
        private async Task CargarTipoPrestacionPadreLista()
        {
            var lista = await CargarListaPE<TipoPrestacion_MPE>();
            ViewData["TipoPrestacionPadreLista"] = new SelectList(
                lista.Where(x => x.OPCIONES == 2),
                "CODTIPOPRESTACION", "TIPOPRESTACION"
            );
        }

        private async Task CargarTipoPrestacionLista()
        {
            var lista = await CargarListaPE<TipoPrestacion_MPE>();
            // Keeps only types whose parent code is 5, 6 or 7.
            ViewData["TipoPrestacionLista"] = new SelectList(
                lista.Where(x => x.CODTIPOPRESTACIONPADRE == 5 || x.CODTIPOPRESTACIONPADRE == 6 || x.CODTIPOPRESTACIONPADRE == 7),
                "CODTIPOPRESTACION", "TIPOPRESTACION"
            );
        }
    }
}
