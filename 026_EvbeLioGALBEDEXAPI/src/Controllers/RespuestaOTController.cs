/*
 * Exposes two authorized POST endpoints under api/RespuestaOT. Each hands its request body to an
 * injected IRespuestaOTService and turns the returned result object into an HTTP response. Both
 * actions have the same shape: a null model gives 400 with an InvalidModel entry, and a result
 * whose Estado is true gives 200 with its Resultado. Any other result gives 400 with the service's
 * Errores joined into one Error entry. The controller keeps no state beyond the service reference.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using System.Threading.Tasks;
using FendaNo.BD;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class RespuestaOTController : Controller
    {
        /// <summary>
        /// Set once through constructor injection; every action delegates its work to this service.
        /// </summary>
        private readonly IRespuestaOTService _respuestaService;

        public RespuestaOTController(IRespuestaOTService respuestaService)
        {
            _respuestaService = respuestaService;
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarRespuesta(RespuestaEditar respuesta)
        {
            if (respuesta != null)
            {
                var response = await _respuestaService.EditarRespuesta(respuesta);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Errores are flattened into one comma-separated string, so messages "a" and
                    // "b" become "a,b". The whole ModelState is then returned as the message field
                    // of the 400 body.
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
                }
            }
            else
            {
                // Reached only when no model was bound, so the service is never called in this
                // case.
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> RegresarAAP(RequestGeneric_M modelo)
        {
            if (modelo != null)
            {
                // Only Numero is forwarded from the generic request model; no other field of it is
                // read here.
                var response = await _respuestaService.RegresarAAP(modelo.Numero);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",", response.Errores));
                    return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { error = true, Error = "Error", message = ModelState }); // Error en la solicitud
            }
        }
    }
}
