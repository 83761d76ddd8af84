/*
 * Exposes three POST endpoints that each await a single call on the injected util service and turn
 * its reply into an HTTP result. When Estado is true the service's Resultado is returned with 200;
 * otherwise its Errores are merged into model state and returned with 400 inside a fixed error
 * envelope.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Modelo;

namespace EvbeLio.FM.API.Controllers
{
    /// <summary>
    /// Every action here is refused unless the request carries a valid token for the "Bearer"
    /// scheme, so the service is never reached anonymously.
    /// </summary>
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/[controller]")]
    [ApiController]
    public class UtilController : ControllerBase
    {
        private readonly IUtilService _utilService;
        public UtilController(IUtilService utilService)
        {
            _utilService = utilService;
        }

        [HttpPost("V1/Validar")]
        public async Task<ActionResult> Validar()
        {
            var response = await _utilService.Validar();
            if (response.Estado)
                return Ok(response.Resultado);
            else
            {
                // All Errores are joined with commas into one entry under the key "Error"; for
                // example, "a" and "b" become "a,b".
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                // The 400 body holds Error=true, a constant Mensaje and the whole ModelState.
                return BadRequest(new
                {
                    Error = true,
                    Mensaje = "Error",
                    ModelState
                });
            }
        }

        [HttpPost("V1/ValidarAfiliacionEstadisticas")]
        public async Task<ActionResult> ValidarAfiliacionEstadisticas(ValidarAfiliacionRequest_M request)
        {
            var response = await _utilService.ValidarAfiliacionEstadisticas(request);
            if (response.Estado)
                return Ok(response.Resultado);
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new
                {
                    Error = true,
                    Mensaje = "Error",
                    ModelState
                });
            }
        }

        [HttpPost("V1/ValidarAfiliacionComparar")]
        public async Task<ActionResult> ValidarAfiliacionComparar(ValidarAfiliacionRequest_M request)
        {
            // Same success and failure mapping as the statistics endpoint; only the service method
            // called differs.
            var response = await _utilService.ValidarAfiliacionComparar(request);
            if (response.Estado)
                return Ok(response.Resultado);
            else
            {
                ModelState.AddModelError("Error", string.Join(",", response.Errores));
                return BadRequest(new
                {
                    Error = true,
                    Mensaje = "Error",
                    ModelState
                });
            }
        }
    }
}
