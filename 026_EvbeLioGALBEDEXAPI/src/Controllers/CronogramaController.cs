/*
 * Exposes six authenticated endpoints under api/Cronograma, and each one forwards its input to one
 * injected schedule service and turns the service's reply into HTTP. Every action has the same
 * shape: missing or invalid input gets a 400 keyed InvalidModel without calling the service.
 * Otherwise the action awaits the service and returns 200 with Resultado when Estado is true, or a
 * 400 carrying the service's Errores. The controller holds no state beyond the service reference,
 * so the actions are independent and can be called in any order.
 */
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CronogramaController : ControllerBase
    {
        private readonly ICronogramaService _cronogramaService;

        public CronogramaController(ICronogramaService cronogramaService)
        {
            _cronogramaService = cronogramaService;
        }

        #region Métodos personalizados

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(AplicarCronogramaFiltro filtro)
        {

            if (filtro is not null)
            {
                var response = await _cronogramaService.CargarFiltroAsync(filtro);
                if (response.Estado) return Ok(response.Resultado);
                // Joining with commas collapses all service errors into one ModelState message
                // under key Error, so ["x","y"] reaches the client as "x,y".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            // The 400 body wraps ModelState in an anonymous object, so the JSON nests as
            // ModelState.error, ModelState.response and ModelState.ModelState, and clients of
            // every action here parse this same shape.
            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroTotal(AplicarCronogramaFiltro filtro)
        {

            if (filtro is not null)
            {
                var response = await _cronogramaService.CargarTotalFiltroAsync(filtro);
                if (response.Estado) return Ok(response.Resultado);
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ResultadoPagoPrestacion([FromQuery] string codCronogramaTexto, decimal codEntidad)
        {

            // Both parameters are checked here in place of a null check. Blank or whitespace text,
            // or a codEntidad of zero or below (for example 0 or -5), goes straight to the
            // InvalidModel 400 without calling the service.
            if (!string.IsNullOrWhiteSpace(codCronogramaTexto) && codEntidad > decimal.Zero)
            {
                var response = await _cronogramaService.ResultadoPagoPrestacionAsync(codCronogramaTexto, codEntidad);
                if (response.Estado) return Ok(response.Resultado);
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ReversarCronograma(ReversarCronogramaRequest request)
        {

            if (request is not null)
            {
                var response = await _cronogramaService.ReversarCronograma(request);
                if (response.Estado) return Ok(response.Resultado);
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> AsignarCronogramaIntCes(RequestAsignarCronogramaIntCes request)
        {

            if (request is not null)
            {
                var response = await _cronogramaService.AsignarCronogramaIntCes(request);
                if (response.Estado) return Ok(response.Resultado);
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        /// <summary>
        /// Takes the same request type as AsignarCronogramaIntCes and calls the service's
        /// RemoverCronogramaIntCes, so one payload shape serves both the assign and the remove
        /// endpoints.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> RemoverCronogramaIntCes(RequestAsignarCronogramaIntCes request)
        {

            if (request is not null)
            {
                var response = await _cronogramaService.RemoverCronogramaIntCes(request);
                if (response.Estado) return Ok(response.Resultado);
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");

            return BadRequest(new { ModelState = new { error = true, response = "Error", ModelState } });
        }

        #endregion

    }
}
