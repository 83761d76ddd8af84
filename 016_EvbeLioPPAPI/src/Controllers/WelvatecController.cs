/*
 * Serves one authenticated GET endpoint that asks the injected iWelvatec service for active
 * servers and turns its response into an HTTP result: 200 with results and count on success, 404
 * when nothing was found, 400 with the service errors otherwise.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace EvbeLio.PP.API.Controllers
{
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/[controller]")]
    [ApiController]
    public class WelvatecController : ControllerBase
    {
        private readonly iWelvatec _service;

        public WelvatecController(iWelvatec service)
        {
            _service = service;
        }

        [HttpGet("V1/ServidoresActivos")]
        public async Task<ActionResult> ServidoresActivos()
        {
            try
            {
                var response = await _service.ServidoresActivos();
                if (response.Estado)
                    return Ok(new { response.Resultado, response.TotalItems });

                // The 404 needs all three conditions; a failed response that still carries results
                // or a nonzero count falls through to 400.
                if (response.Estado == false && response.Resultado == null && response.TotalItems == 0)
                    return NotFound(new { Respuesta = new { Mensaje = "No existe información relacionada." } });

                // Service errors are comma-joined into a single model error under the key "Error".
                ModelState.AddModelError("Error", String.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { EsValido = true, Mensaje = "Error", ModelState } });
            }
            catch (Exception e)
            {
                // Exceptions whose message contains "DataNotFound" get the same 404 body as an
                // empty result.
                if (e.Message.Contains("DataNotFound")) return NotFound(new { Respuesta = new { Mensaje = "No existe información relacionada." } });
                return BadRequest(new { Respuesta = new { EsValido = true, e.Message } });
            }
        }
    }
}
