/*
 * Exposes five bearer-protected POST endpoints that forward payment requests for a benefit
 * schedule to the injected service. These cover assigning, removing, paying and reversing a
 * payment, and updating a payment's response message. Every action takes the same path: a null
 * body gets a 400, and otherwise the action awaits the matching service method. The response's
 * Estado flag then picks a 200 carrying Resultado or a 400 carrying the comma-joined Errores in
 * ModelState. The controller keeps no state besides the service reference, so the endpoints need
 * no particular call order.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Recursos;
using EvbeLio.PE.Modelo;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name without the "Controller" suffix, so for
    /// example a payment call goes to api/CronogramaAuxilios/V1/PagoPrestacion.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class CronogramaAuxiliosController : ControllerBase
    {
        /// <summary>
        /// This is the only collaborator; each action delegates all business work to it and only
        /// translates the result into HTTP.
        /// </summary>
        private readonly ICronogramaAuxilioService _cronogramaService;

        public CronogramaAuxiliosController(ICronogramaAuxilioService cronogramaService)
        {
            _cronogramaService = cronogramaService;
        }

        [HttpPost("V1/AsignarPagoPrestacion")]
        public async Task<ActionResult> AsignarPagoPrestacion([FromBody] AsignarPagoAuxilioRequest request)
        {
            // This guards a body that binds to null; [ApiController] automatic validation may
            // already answer some malformed bodies with a 400 before this line.
            if (request != null)
            {
                var response = await _cronogramaService.AsignarPagoPrestacion(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Service errors are flattened into one ModelState entry under key "Error", so
                    // the errors ["a","b"] become the single message "a,b".
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Error = "Error", ModelState });
                }
            }
            else
            {
                // The separate key "InvalidModel" lets a client tell a missing body apart from a
                // failure reported by the service.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Success = true, Error = "Error", ModelState });
            }
        }

        /// <summary>
        /// Follows the same null check and Estado-to-status mapping as AsignarPagoPrestacion,
        /// delegating to the removal operation.
        /// </summary>
        [HttpPost("V1/RemoverPagoPrestacion")]
        public async Task<ActionResult> RemoverPagoPrestacion([FromBody] RemoverPagoAuxilioRequest request)
        {
            if (request != null)
            {
                var response = await _cronogramaService.RemoverPagoPrestacion(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Error = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Success = true, Error = "Error", ModelState });
            }
        }

        /// <summary>
        /// Follows the same null check and Estado-to-status mapping, passing the new payment
        /// response message to the service.
        /// </summary>
        [HttpPost("V1/ActualizarRespuestaPago")]
        public async Task<ActionResult> ActualizarRespuestaPago([FromBody] ActualizarMensajePagoAuxilioRequest request)
        {
            if (request != null)
            {
                var response = await _cronogramaService.ActualizarRespuestaPago(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Error = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Success = true, Error = "Error", ModelState });
            }
        }

        /// <summary>
        /// Follows the same null check and Estado-to-status mapping, delegating the payment itself
        /// to the service.
        /// </summary>
        [HttpPost("V1/PagoPrestacion")]
        public async Task<ActionResult> PagoPrestacion([FromBody] PagoAuxilioRequest request)
        {
            if (request != null)
            {
                var response = await _cronogramaService.PagoPrestacion(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Error = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Success = true, Error = "Error", ModelState });
            }
        }

        /// <summary>
        /// Follows the same null check and Estado-to-status mapping, delegating the reversal of a
        /// payment to the service.
        /// </summary>
        [HttpPost("V1/ReversarPagoPrestacion")]
        public async Task<ActionResult> ReversarPagoPrestacion([FromBody] ReversarPagoAuxilioRequest request)
        {
            if (request != null)
            {
                var response = await _cronogramaService.ReversarPagoPrestacion(request);

                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { Success = true, Error = "Error", ModelState });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Success = true, Error = "Error", ModelState });
            }
        }

    }


}
