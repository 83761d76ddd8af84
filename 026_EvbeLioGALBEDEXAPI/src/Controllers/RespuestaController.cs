/*
 * Exposes two authenticated POST endpoints backed by IRespuestaService, with the same envelope
 * handling as ProcesoNovedadController. A null body gives 400 under "InvalidModel", a true Estado
 * gives 200 with Resultado, and a false Estado joins Errores into a 400 model-state response.
 */
using FendaNo.Modelo.FM;
using FendaNo.Modelo.HG;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;

namespace EvbeLio.GALBEDEX.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class RespuestaController : Controller
    {
        private readonly IRespuestaService _respuestaService;

        /// <summary>
        /// Receives the service from dependency injection; the controller holds no other state.
        /// </summary>
        public RespuestaController(IRespuestaService respuestaService)
        {
            _respuestaService = respuestaService;
        }

        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> EditarRespuesta(RespuestaEditar respuesta)
        {
            if (respuesta != null)
            {
                // The full RespuestaEditar object is passed on, and this controller checks none of
                // its fields itself.
                var response = await _respuestaService.EditarRespuesta(respuesta);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }

        /// <summary>
        /// Takes a generic request model but forwards only its Numero, so any other fields it
        /// carries are ignored here.
        /// </summary>
        [Route("[action]")]
        [HttpPost]
        public async Task<ActionResult> RegresarAAP(RequestGeneric_M modelo)
        {
            // Only a null model is rejected; a non-null model is forwarded whatever its Numero
            // holds.
            if (modelo != null)
            {
                var response = await _respuestaService.RegresarAAP(modelo.Numero);
                if (response.Estado)
                {
                    return Ok(response.Resultado);
                }
                else
                {
                    // Errores are joined by commas, so a single error appears unchanged and two
                    // errors "X" and "Y" become "X,Y".
                    ModelState.AddModelError("Error", string.Join(",",response.Errores));
                    return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
                }
            }
            else
            {
                ModelState.AddModelError("InvalidModel", "Modelo invalido");
                return BadRequest(new { Respuesta = new { Estado = true, Mensaje = "Error", ModelState } });
            }
        }
    }
}
