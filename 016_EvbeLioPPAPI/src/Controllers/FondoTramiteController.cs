/*
 * Accepts a tramite code by POST behind Bearer authentication and passes it to the injected
 * service. On success it returns the result together with TotalItems, and on failure it returns
 * the service errors inside ModelState with a 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.PP.Interfaces;
using System;
using System.Threading.Tasks;
using EvbeLio.PP.API.Models;

namespace EvbeLio.PP.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    public class FondoTramiteController : ControllerBase
    {
        private readonly IFondoTramiteSe _service;

        public FondoTramiteController(IFondoTramiteSe service)
        {
            _service = service;
        }

        /// <summary>
        /// Inserta Fondos por tramite.
        /// </summary>
        /// <param name="param">Solicitud con el codigo de tramite.</param>
        /// <returns>ActionResult</returns>
        [HttpPost("V1/InsertarTramite")]
        public async Task<ActionResult> InsertarTramite([FromBody] TramiteRequest param)
        {
            // No exception handling surrounds this call, so service exceptions propagate out of
            // the action.
            var response = await _service.InsertarTramite(param.CodTramite);
            if (response.Estado)
            {
                return Ok(new { Resultado = (object)response.Resultado, response.TotalItems });
            }
            else
            {
                // Service errors are comma-joined under the "Error" key, the same failure shape
                // the fund controller uses.
                ModelState.AddModelError("Error", String.Join(",", response.Errores));
                return BadRequest(new { Respuesta = new { Error = true, Message = "Error", ModelState } });
            }
        }
    }
}
