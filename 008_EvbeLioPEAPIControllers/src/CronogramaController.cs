/*
 * Exposes five authenticated POST endpoints for payment schedule operations and hands each request
 * body to the injected ICronogramaService. Every action follows the same path: reject a null body,
 * await the matching service method, then read the returned Estado flag. When Estado is true, the
 * service's Resultado is sent back as 200 OK. Otherwise the service's Errores are joined into
 * ModelState and returned as 400 inside a fixed Respuesta envelope.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PE.Interfaces.ServiciosEntidad;
using EvbeLio.PE.Modelo;
using PagoPrestacionRequest = FendaNo.Modelo.PE.TO.PagoPrestacionRequest_TO;
using RemoverPagoPrestacionRequest = FendaNo.Modelo.PE.TO.RemoverPagoPrestacionRequest_TO;
using AsignarPagoPrestacionRequest = FendaNo.Modelo.PE.TO.AsignarPagoPrestacionRequest_TO;
using System;
using System.Threading.Tasks;

namespace EvbeLio.PE.API.Controllers
{
    /// <summary>
    /// Every action requires a bearer token. The [controller] token resolves to "Cronograma", so
    /// full routes look like api/Cronograma/V1/PagoPrestacion.
    /// </summary>
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/[controller]")]
    [ApiController]
    public class CronogramaController : ControllerBase
    {
        /// <summary>
        /// This injected service is the controller's only state and is shared by all five actions.
        /// </summary>
        private readonly ICronogramaService _cronogramaService;

        public CronogramaController(ICronogramaService cronogramaService)
        {
            _cronogramaService = cronogramaService;
        }

        /// <summary>
        /// Assigns a payment to a benefit; the result and errors come entirely from the service
        /// call.
        /// </summary>
        [HttpPost("V1/AsignarPagoPrestacion")]
        public async Task<ActionResult> AsignarPagoPrestacion([FromBody] AsignarPagoPrestacionRequest request)
        {
            // With [ApiController], an empty body may already get an automatic 400 before this
            // action runs; this check covers a null that still reaches the action.
            if (request != null)
            {
                var response = await _cronogramaService.AsignarPagoPrestacion(request);
                // Estado is the only success signal read here; on success Resultado is returned
                // unchanged.
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // The messages are joined with commas, so Errores ["A","B"] become "A,B" under
                    // the key "Error". String.Join throws if Errores is null, so the service must
                    // always supply a list when it fails.
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }

            // A null body returns the same envelope as a service failure, and callers can tell the
            // two apart only by the ModelState key "InvalidModel".
            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }

        /// <summary>
        /// Removes an assigned payment, using its own request type and the same response handling.
        /// </summary>
        [HttpPost("V1/RemoverPagoPrestacion")]
        public async Task<ActionResult> RemoverPagoPrestacion([FromBody] RemoverPagoPrestacionRequest request)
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
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }

        /// <summary>
        /// Records the response to a payment. Its request type comes from the imported model
        /// namespace rather than the aliased types.
        /// </summary>
        [HttpPost("V1/ActualizarRespuestaPago")]
        public async Task<ActionResult> ActualizarRespuestaPago([FromBody] ActualizarRespuestaPagoRequest request)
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
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }

        /// <summary>
        /// Registers a benefit payment through the service.
        /// </summary>
        [HttpPost("V1/PagoPrestacion")]
        public async Task<ActionResult> PagoPrestacion([FromBody] PagoPrestacionRequest request)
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
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }


        /// <summary>
        /// Reverses a payment. It takes the same request type as PagoPrestacion, so both endpoints
        /// accept identical bodies and only the service call differs.
        /// </summary>
        [HttpPost("V1/ReversarPagoPrestacion")]
        public async Task<ActionResult> ReversarPagoPrestacion([FromBody] PagoPrestacionRequest request)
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
                    ModelState.AddModelError("Error", String.Join(",", response.Errores));
                    return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
                }
            }

            ModelState.AddModelError("InvalidModel", "Modelo invalido");
            return BadRequest(new { Respuesta = new { Error = true, Mensaje = "Error", ModelState } });
        }
    }
}
