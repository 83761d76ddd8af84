/*
 * Exposes six HTTP endpoints under api/CronogramaOT, all requiring an authenticated caller, that
 * hand their input to an injected cronograma service and turn its IResponseService into an HTTP
 * result. Each action follows the same path: reject missing input with a 400 carrying an
 * "InvalidModel" entry; otherwise await the matching service call. It then returns 200 with
 * Resultado when Estado is true, or a 400 listing Errores. The controller keeps no state beyond
 * the service reference, so the endpoints can be called in any order.
 */
using FendaNo.Modelo.FM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    /// <summary>
    /// [controller] resolves to "CronogramaOT" and each [action] route appends the method name, so
    /// Filtro is reached at api/CronogramaOT/Filtro.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CronogramaOTController : ControllerBase
    {
        /// <summary>
        /// Assigned once by dependency injection in the constructor and only read afterwards.
        /// </summary>
        private readonly ICronogramaOTService _cronogramaService;
        public CronogramaOTController(ICronogramaOTService cronogramaService)
        {
            _cronogramaService = cronogramaService;
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> Filtro(AplicarCronogramaOTFiltro filtro)
        {
            // A null filter never reaches the service; the message goes into ModelState so the
            // client gets the same error, mensaje and modelo shape as a service failure.
            if (filtro != null)
            {
                IResponseService response = await _cronogramaService.CargarFiltroAsync(filtro);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // All service errors go under the single key "Error" as one comma-separated
                    // string, so ["A","B"] is reported as "A,B".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> FiltroTotal(AplicarCronogramaFiltro filtro)
        {
            // Same flow as Filtro, but it takes AplicarCronogramaFiltro rather than
            // AplicarCronogramaOTFiltro and calls CargarTotalFiltroAsync.
            if (filtro != null)
            {
                IResponseService response = await _cronogramaService.CargarTotalFiltroAsync(filtro);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }

        [Route("[action]")]
        [HttpGet]
        public async Task<ActionResult> ResultadoPagoPrestacion([FromQuery] string codCronogramaTexto, decimal codEntidad)
        {
            // Both values are required: empty or whitespace-only text, or a codEntidad of 0 or
            // below (for example -1), returns 400 without calling the service.
            if (!string.IsNullOrWhiteSpace(codCronogramaTexto) && codEntidad > 0)
            {
                // The text and entity code are passed through unchanged; any parsing of
                // codCronogramaTexto happens inside the service.
                IResponseService response = await _cronogramaService.ResultadoPagoPrestacionAsync(codCronogramaTexto, codEntidad);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> ReversarCronograma(ReversarCronogramaRequest request)
        {
            // Only a null request is rejected here; any further validation of its fields is left
            // to the service, whose errors come back in Errores.
            if (request != null)
            {
                IResponseService response = await _cronogramaService.ReversarCronograma(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> AsignarPagoOT(CronogramaOTRequest request)
        {
            if (request != null)
            {
                // AsignarPagoOT and RemoverPagoOT accept the same CronogramaOTRequest type, so one
                // payload shape serves both; only the service method differs.
                IResponseService response = await _cronogramaService.AsignarPagoOT(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> RemoverPagoOT(CronogramaOTRequest request)
        {
            if (request != null)
            {
                // The service is reached only for a non-null request, matching the guard used by
                // AsignarPagoOT.
                IResponseService response = await _cronogramaService.RemoverPagoOT(request);

                if (response.Estado)
                {
                    // On success the body is just Resultado, without the Estado flag, so clients
                    // tell success from failure by the HTTP status code.
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, mensaje = "Error", modelo = ModelState });
            }
        }
    }
}
